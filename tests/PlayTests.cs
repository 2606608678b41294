/*
 * Drives the game end to end through the shared Session helpers. Each test issues text commands
 * such as press, set, down, up and wait, then checks scene objects, saved prefs and the logged
 * Output. Output gathers sounds, music, opened links and purchase failures as text lines, so many
 * checks are substring searches. Store items arrive only through UnityPurchasing.ApprovePurchase,
 * while pressing a buy button logs PaymentDeclined. Ranking data comes from StartServer and Post,
 * and Restart checks what survives a relaunch.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test for each thing the game does, played through the example's scenes.
/// </summary>
public class PlayTests : Session
{
    [Fact]
    public void StartKeepsOneSetOfManagersAndThePrefs()
    {
        Assert.Contains("play menu-music", Output);
        Assert.True(Shown("MainPage"));
        // The nick is read before the trip into gameplay so it can be compared after both the
        // return to the menu and a Restart.
        string nick = LeaderboardManager.Instance.Nick;
        Run("set Music off");
        Play();
        Run("press Pause", "press Menu", "wait 0.1");

        // After going to gameplay and back to the menu, exactly one Managers object may be live,
        // and it must still carry the SoundManager instance.
        Assert.Single(Engine.Live(), g => g.name == "Managers");
        Assert.Same(SoundManager.Instance, Get<SoundManager>("Managers"));
        Restart();
        // Music was switched off before playing, so the toggle still reading off after Restart
        // shows the setting was stored and not only held in memory.
        Assert.False(Get<Toggle>("Music").isOn);
        Assert.Equal(nick, LeaderboardManager.Instance.Nick);
    }

    [Fact]
    public void MenuNavigatesAndEscapeGoesBackThenQuits()
    {
        Run("press Leaderboards", "wait 0.1");
        Assert.True(Shown("LeaderboardsPage") && Shown("NickBar") && !Shown("MainPage"));
        // Escape is sent as a down then up pair; from a sub page this returns to the main page and
        // hides the leaderboard page.
        Run("down Escape", "up Escape", "wait 0.1");
        Assert.True(Shown("MainPage") && !Shown("LeaderboardsPage"));

        // Setting LoadPage from outside opens the shop without a button press once a short wait
        // has passed.
        MenuController.LoadPage = "shop";
        Run("wait 0.1");
        Assert.True(Shown("ShopPage"));
        // The first Escape leaves the shop for the main page, and the second, from the main page,
        // asks the engine to quit.
        Run("down Escape", "up Escape", "wait 0.1", "down Escape", "up Escape", "wait 0.1");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void SettingsMuteSilenceAndPickTheDPad()
    {
        // All three settings change before Play, so the gameplay scene has to read them when it
        // loads.
        Run("set Music off", "set SoundFx off", "set AltControl on");
        Play();
        Run("down UpArrow", "wait 0.5");

        // With music off, the in-game track is still started but marked muted, while sound effects
        // are dropped entirely, so the jump from UpArrow logs no sound.
        Assert.Contains("play ingame-music (muted)", Output);
        Assert.DoesNotContain("sound jump", Output);
        Assert.True(Shown("AltDPad") && !Shown("DPad"));
        Restart();
        // After Restart, all three toggles must hold the values set above, in that order.
        Assert.Equal(new[] { false, false, true }, new[] { "Music", "SoundFx", "AltControl" }.Select(t => Get<Toggle>(t).isOn));
    }

    [Fact]
    public void RateWindowShowsEveryFourthStartUntilRated()
    {
        // The window stays hidden on the first start; the three restarts make this the fourth
        // start, when it must show.
        Assert.False(Get<Animator>("RateWindow").GetBool("Show"));
        Restart();
        Restart();
        Restart();
        Assert.True(Get<Animator>("RateWindow").GetBool("Show"));

        // Rating opens the store page and hides the window. The four restarts then reach the
        // eighth start, a multiple of four, yet the window must stay hidden.
        Run("press Rate");
        Assert.Contains("open market://details?id=example.studio.game", Output);
        Assert.False(Get<Animator>("RateWindow").GetBool("Show"));
        Restart();
        Restart();
        Restart();
        Restart();
        Assert.False(Get<Animator>("RateWindow").GetBool("Show"));
    }

    [Fact]
    public void CreditsShowAndOpenTheStudio()
    {
        // StudioSite can be pressed right after Credits because the credits page is already on
        // screen.
        Run("press Credits", "press StudioSite");

        Assert.True(Shown("CreditsPage"));
        Assert.Contains("open http://studio.example", Output);
        Run("press Back");
        Assert.True(Shown("MainPage") && !Shown("CreditsPage"));
    }

    [Fact]
    public void ShopListsItemsAndGrantsOnlyApprovedPurchases()
    {
        // The shop is opened twice with Back in between, so the list must not be filled a second
        // time and still holds seven rows.
        Run("press Shop", "wait 0.1", "press Back", "press Shop", "wait 0.1");
        var rows = Tagged("IAPItemUI");
        Assert.Equal(7, rows.Length);
        // In a row, the first Text child holds the title, child 2 holds the price and child 3
        // holds the icon image.
        Assert.Equal("Basket 5x", rows[0].GetComponentInChildren<Text>().text);
        Assert.Equal("$0.99", rows[0].transform.GetChild(2).GetComponent<Text>().text);
        Assert.Equal("basket", rows[0].transform.GetChild(3).GetComponent<Image>().sprite.name);

        // A declined purchase logs the product and reason, and the boots count stays at 0x.
        Run("press Boots 5x");
        Assert.Contains("Product: 'boots_5x', PurchaseFailureReason: PaymentDeclined", Output);
        Assert.Equal("0x", Text("Boots"));
        // Approving the all-items package grants five of each: Boots shows 5x, and the lives count
        // of 5 is already in the prefs file.
        UnityPurchasing.ApprovePurchase("package_all_5x");
        Assert.Equal("5x", Text("Boots"));
        Assert.Contains("\"iap_lifes\":\"5\"", File.ReadAllText(PlayerPrefs.Path));

        // Slider and scroll view are linked inversely, so a slider value of 0.25 puts the list at
        // 1 - 0.25 = 0.75.
        Run("set Slider 0.25");
        Assert.Equal(0.75f, Get<ScrollRect>("ScrollView").verticalNormalizedPosition);
    }

    [Fact]
    public void LeaderboardsListScoresAndSaveNickAndCountry()
    {
        // A score from another device is posted before the player's own score is sent, giving two
        // rows ordered by score.
        StartServer();
        Post("Ace", 500, "other-device");
        LeaderboardManager.Instance.SendScore(120);
        Run("wait 0.1", "press Leaderboards", "wait 0.1");

        string nick = LeaderboardManager.Instance.Nick;
        // Rows lists rank, nick, score and country per entry. The player's row is second and is
        // drawn in yellow, and the country dropdown offers 40 options.
        Assert.Equal($"1 Ace 500 Spain\n2 {nick} 120 Unknown", Rows());
        Assert.Equal(Color.yellow, Tagged("ScoreItemUI")[1].GetComponentInChildren<Text>().color);
        Assert.Equal(40, Get<Dropdown>("Country").options.Count);

        // A nick with quotes and braces reaches the server as typed.
        Run("set NickField Bo\"b}", "wait 0.1", "set Country Spain", "wait 0.1");
        Assert.Equal("1 Ace 500 Spain\n2 Bo\"b} 120 Spain", Rows());
        // Choosing Spain saves the country name to prefs, and the same choice shows as dropdown
        // index 34 after the page is reopened.
        Assert.Equal("Spain", PlayerPrefs.GetString("country"));
        Run("press Back", "press Leaderboards", "wait 0.1");
        Assert.Equal("1 Ace 500 Spain\n2 Bo\"b} 120 Spain", Rows());
        Assert.Equal(("Bo\"b}", 34), (Get<InputField>("NickField").text, Get<Dropdown>("Country").value));
        // Index 34 must be logged exactly once across choosing it and reopening the page.
        Assert.Single(Output.Split("\n"), "log 34");

        // The inverse link also works from the list side: scrolling to 0.25 moves the slider to
        // 0.75.
        Run("set ScrollView 0.25");
        Assert.Equal(0.75f, Get<Slider>("Slider").value);

        // A saved country with no flag is kept, and the player's row can still be patched.
        PlayerPrefs.SetString("country", "Vietnam");
        Restart();
        Run("press Leaderboards", "wait 0.1", "set NickField Cuong", "wait 0.1", "press Back", "press Leaderboards", "wait 0.1");
        Assert.Equal("Vietnam", PlayerPrefs.GetString("country"));
        // The saved Vietnam value is kept although no option matches it, and the player's row
        // shows the new nick with an empty country.
        Assert.Equal("1 Ace 500 Spain\n2 Cuong 120 ", Rows());
    }

    [Fact]
    public void PlayLoadsGameplayAndBananasFall()
    {
        Play();

        Assert.Contains("play ingame-music", Output);
        // Default controls show the DPad, and a video ad is ready as soon as play starts.
        Assert.True(Shown("DPad") && AdManager.Instance.IsVideoAdReady);
        // The first banana must appear within six seconds of play starting.
        Assert.True(Until(() => Tagged("Banana").Length > 0, 6f));
        var banana = Tagged("Banana")[0].transform.position;
        // Bananas spawn in one of five lanes, 4 units apart from -8 to 8, and must have dropped
        // after half a second.
        Assert.Contains(banana.x, new[] { -8f, -4f, 0f, 4f, 8f });
        Run("wait 0.5");
        Assert.True(Tagged("Banana")[0].transform.position.y < banana.y);
    }

    [Fact]
    public void ArrowsMoveAndJumpAndKeysTurnOnPowerUps()
    {
        Play();
        // One second of RightArrow moves the monkey about 5 units, so it walks at about 5 units
        // per second.
        Run("down RightArrow", "wait 1");
        Assert.InRange(Monkey.position.x, 4.8f, 5.2f);
        // Three seconds would reach about 15, but x is held at 10. A jump then reaches a height
        // between -1.1 and -1 after 0.4 s and lands back on y = -3.
        Run("wait 2", "up RightArrow", "down UpArrow", "wait 0.4");
        Assert.Equal(10f, Monkey.position.x);
        Assert.InRange(Monkey.position.y, -1.1f, -1f);
        Run("wait 0.5");
        Assert.Equal(-3f, Monkey.position.y);

        // Z, X and C turn on the headphones, boots and extra basket respectively.
        Run("down Z", "up Z", "down X", "up X", "down C", "up C", "wait 0.1");
        Assert.True(Game.monkey.HeadphonesEnabled && Game.monkey.BootsEnabled && Game.monkey.ExtraBasketEnabled);
        // With boots on, one second left moves the monkey from 10 to about 2.5. That is 7.5 units,
        // one and a half times the normal speed.
        Run("down LeftArrow", "wait 1");
        Assert.InRange(Monkey.position.x, 2.3f, 2.7f);
    }

    [Fact]
    public void CaughtBananaScoresAndSplashedOneBreaksTheCombo()
    {
        Play();
        CatchBanana();
        Run("wait 0.1");

        // The first catch, at a combo of one, is worth 10 points and turns the face happy.
        Assert.Equal(10, Game.Score);
        Assert.Contains("happy", Get<SpriteRenderer>("Face").sprite.name);
        Assert.Equal("+10", Text("PointsText"));
        // The score text is scaled up while it changes and reads "10" after 1.5 s.
        Assert.True(Get<Text>("Score").transform.localScale.x > 1f);
        Run("wait 1.5");
        Assert.Equal("10", Text("Score"));
        // One catch fills a fifth of the combo bar, matching the five catches the bonus needs.
        Assert.InRange(Get<Image>("ComboBar").fillAmount, 0.19f, 0.21f);
        var meter = Get<RectTransform>("ComboMeter");
        Assert.True(Until(() => meter.anchoredPosition.x > 0f, 1f) && Until(() => meter.anchoredPosition.y > 0f, 1f));

        // With no more catches, a splashed banana resets the combo, turns the face sad and leaves
        // exactly one peel.
        Assert.True(Until(() => Game.Combo == 0));
        Assert.Contains("sad", Get<SpriteRenderer>("Face").sprite.name);
        Assert.Single(Tagged("BananaPeel"));
    }

    [Fact]
    public void FiveCatchesInARowStartTheBonusForItsTime()
    {
        Play();

        for (int i = 0; i < 5; i++)
        {
            CatchBanana();
        }

        // The fifth catch in a row starts bonus mode, logging the bonus sound directly before the
        // bonus music.
        Assert.True(Game.BonusMode);
        Assert.Contains("sound bonus-activated\nplay bonus-music", Output);
        // Peels appear during the bonus, yet the combo stays at 5.
        Assert.True(Until(() => Tagged("BananaPeel").Length > 0, 3f));
        Assert.Equal(5, Game.Combo);
        // The bonus ends within ten seconds, and the in-game track must be started after the last
        // bonus music.
        Assert.True(Until(() => !Game.BonusMode, 10f));
        Assert.Contains("play ingame-music", Output.Split("bonus-music").Last());
        // The combo starts again, so a catch just after the bonus does not bring it back.
        Game.OnBananaCatch(GameObject.Find("Basket"));
        Assert.Equal((false, 1), (Game.BonusMode, Game.Combo));
    }

    [Fact]
    public void CoconutsCostPointsInTheBasketAndSplitIntoBonuses()
    {
        Play();
        // While the monkey waits at x = 3.34, a visible "-5" text must appear, and the monkey
        // stays alive.
        MoveTo(3.34f);
        Assert.True(Until(() => Engine.Live().Any(g => g.GetComponent<Text>()?.text == "-5" && g.activeInHierarchy)));
        Assert.True(Game.monkey.IsAlive());

        // Coconuts thrown onto the ground until one splits and drops a bonus.
        var prefab = GameObject.Find("AngryMonkey").GetComponent<AngryMonkey>().coconutPrefab.gameObject;

        // Pooled coconuts are spawned at ground height with physics switched on until one cracks.
        while (Tagged("CrackedCoconut").Length == 0)
        {
            Recycler.Instance.Spawn(prefab, new Vector3(-6f, -3f)).GetComponent<Rigidbody2D>().simulated = true;
            Run("wait 0.5");
        }

        // A split coconut leaves two halves and exactly one object whose tag ends in Bonus.
        Assert.Equal(2, Tagged("CrackedCoconut").Length);
        var bonus = Engine.Live().Single(g => g.tag.EndsWith("Bonus"));
        MoveTo(bonus.transform.position.x);
        Run("wait 0.1");
        // Unity treats a destroyed object as false, so this checks the bonus was picked up and
        // removed, with its sound logged.
        Assert.False(bonus);
        Assert.Contains("sound bonus-pick", Output);
    }

    [Fact]
    public void HeadphonesShieldAndBootsAndBasketRunForTheirTime()
    {
        Play();
        // All three power-ups are turned on at once; the headphones start their own music and emit
        // notes.
        Run("down Z", "up Z", "down X", "up X", "down C", "up C", "wait 1");
        Assert.Contains("play headphones-music", Output);
        Assert.True(Tagged("Note").Length > 0);

        // The monkey stands at x = -3.24 while the headphones run out within 130 seconds. It must
        // still be alive, and boots and basket must have ended by then.
        MoveTo(-3.24f);
        Assert.True(Until(() => !Game.monkey.HeadphonesEnabled, 130f));
        Assert.True(Game.monkey.IsAlive());
        Assert.False(Game.monkey.BootsEnabled || Game.monkey.ExtraBasketEnabled);
    }

    [Fact]
    public void DeathShowsTheGameOverScreenWithRankAndEscapeGoesToMenu()
    {
        StartServer();
        Play();
        Die();
        Assert.Contains("dead", Get<SpriteRenderer>("Face").sprite.name);
        Run("wait 1.1");
        // The first dizzy star lies on the ellipse x² + 4y² = 1, that is 1 across and 0.5 up,
        // checked to three decimals.
        var star = Get<SpinningStars>("DizzyStars").transform.GetChild(0).localPosition;
        Assert.Equal(1f, star.x * star.x + star.y * star.y * 4f, 3);
        Run("wait 2");

        // About three seconds after death, the game over form shows a zero score and best padded
        // to six digits, plus no lives.
        Assert.True(Get<Animator>("GameOverForm").GetBool("Show"));
        Assert.Equal(("000000", "000000", "0x"), (Text("FinalScore"), Text("Best"), Text("LifesLeft")));
        // With no lives, BuyLife is offered instead of Revive, and the ad bonus is offered as
        // well.
        Assert.True(Shown("BuyLife") && !Shown("Revive") && Shown("AdBonus"));
        // On an empty server, the zero score ranks first.
        Assert.Equal("You are 1st in global ranking!", Text("Position"));
        Assert.Contains("play game-over-music", Output);
        Run("down Escape", "up Escape", "wait 0.1");
        Assert.True(Shown("MainPage"));
    }

    [Fact]
    public void AdBonusRevivesAndRetryAndRankingLeave()
    {
        StartServer();
        Play();
        Die();
        // The life purchase is declined, then the rewarded ad revives the monkey without spending
        // a life, so lives stay at 0.
        Run("wait 3.1", "press BuyLife", "press GetBonus", "wait 0.6");

        Assert.Contains("Product: 'life_5x', PurchaseFailureReason: PaymentDeclined", Output);
        Assert.Contains("ad rewarded video shown", Output);
        Assert.Equal(GameController.GameState.InGame, Game.State);
        Assert.True(Game.monkey.IsAlive() && Shown("HUD"));
        Assert.Equal(0, IAPManager.Instance.Lifes);
        Assert.True(Until(() => Tagged("Banana").Length > 0, 6f));

        Die();
        // From game over, Retry starts a new round, and Ranking opens the leaderboards page.
        Run("wait 3.1", "press Retry", "wait 0.1");
        Assert.Equal(GameController.GameState.InGame, Game.State);
        Die();
        Run("wait 3.1", "press Ranking", "wait 0.1");
        Assert.True(Shown("LeaderboardsPage"));
    }

    [Fact]
    public void PauseStopsTimeAndUsesPowerUps()
    {
        Play();
        // Approving boots_5x during play gives five boots to use from the pause form.
        UnityPurchasing.ApprovePurchase("boots_5x");
        Run("down Escape", "up Escape", "wait 1");

        // Escape pauses: time scale drops to 0 and the score is saved.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Get<Animator>("PauseForm").GetBool("Show"));
        Assert.Equal(("5x", "0x"), (Text("BootsCount"), Text("HeadphonesCount")));
        // The headphones button is disabled because none are owned.
        Assert.False(Get<Button>("UseHeadphones").interactable);
        Assert.Contains("log Saving score", Output);
        // Using boots takes one, so the count reads 4x, and its button turns off.
        Run("press UseBoots");
        Assert.Equal("4x", Text("BootsCount"));
        Assert.False(Get<Button>("UseBoots").interactable);

        // Escape resumes once the form has hidden, with boots active.
        Run("down Escape", "up Escape", "wait 0.6");
        Assert.Equal(GameController.GameState.InGame, Game.State);
        Assert.True(Game.monkey.BootsEnabled);
        // Losing focus during play pauses the game, and Menu from there reaches the main page with
        // time scale back at 1.
        Run("send GameController OnApplicationFocus false", "press Menu", "wait 0.1");
        Assert.True(Shown("MainPage") && Time.timeScale == 1f);
    }

    [Fact]
    public void EffectsRandomizeFollowAndClearUp()
    {
        Play();
        Get<Camera>("MainCamera").transform.position = new Vector3(0f, 2f);
        Run("wait 0.1");
        // Moving the camera to y = 2 puts the hills at y = 1, half the camera's offset.
        Assert.Equal(1f, GameObject.Find("Hills").transform.position.y);
        Assert.Equal(new Vector3(-0.6f, -3.5f), GameObject.Find("Tail").transform.position);

        Assert.True(Until(() => Tagged("Banana").Length > 0));
        Run("wait 0.1");
        // Banana sprites come from a set named banana-*, and splash sounds likewise from splash-*.
        Assert.StartsWith("banana-", Tagged("Banana")[0].GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(Until(() => Tagged("BananaPeel").Length > 0));
        Assert.Contains("sound splash-", Output);
        var peel = Tagged("BananaPeel")[0];
        // A peel is removed about five seconds after it appears.
        Run("wait 5.1");
        Assert.False(peel);

        Game.OnBananaCatch(GameObject.Find("Basket"));
        Run("wait 0.1");
        // The points popup is taken from the Recycler pool. After a second it is deactivated and
        // placed back under the Recycler.
        var popup = GameObject.Find("Points");
        Run("wait 1");
        Assert.False(popup.activeSelf);
        Assert.Same(Recycler.Instance.transform, popup.transform.parent);
    }
}
