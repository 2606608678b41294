/*
 * Checks the game rules by calling GameController handlers such as OnBananaCatch, OnCoconutCatch
 * and OnBananaSplash directly, next to the same command-driven play as the end-to-end tests. Each
 * catch is worth ten times the current combo, a splash resets the combo, and bonus mode starts at
 * five. Further tests trace power-up timers, when a life is spent, which buttons may act and how
 * the rank text follows the server. Coconuts are dropped from a chosen height through DropCoconut.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules that play rests on: scoring, difficulty, power-ups, lives, what the screen offers, pause and ranking.
/// </summary>
public class RuleTests : Session
{
    /// <summary>
    /// This is the first angry monkey's coconut prefab, used to spawn coconuts and to reach its
    /// bonus prefabs.
    /// </summary>
    static Coconut CoconutPrefab => Game.angryMonkeys[0].coconutPrefab;

    /// <summary>
    /// Drops a coconut from the given height above the monkey's head.
    /// </summary>
    static void DropCoconut(float height)
    {
        // The coconut is taken from the Recycler pool above the head with physics on, and a one
        // second wait lets the hit land before the caller checks. A height of 0.5 does no harm,
        // while 3 counts as a hit.
        var coconut = Recycler.Instance.Spawn(CoconutPrefab.gameObject, Game.monkey.monkeyHead.position + new Vector3(0f, height));
        coconut.GetComponent<Rigidbody2D>().simulated = true;
        Run("wait 1");
    }

    [Fact]
    public void PointsGrowWithTheComboAndCoconutsCostFiveDownToZero()
    {
        Play();
        var basket = GameObject.Find("Basket");
        // A coconut at score 0 still shows "-5", but the score stays 0 and does not go below zero.
        Game.OnCoconutCatch(basket);
        Assert.Equal(0, Game.Score);
        Run("wait 0.1");
        Assert.Equal("-5", Text("PointsText"));

        // Combos 1, 2 and 3 give 10 + 20 + 30 = 60, and the coconut then takes 5 to reach 55.
        Game.OnBananaCatch(basket);
        Game.OnBananaCatch(basket);
        Game.OnBananaCatch(basket);
        Assert.Equal(60, Game.Score);
        Game.OnCoconutCatch(basket);
        Assert.Equal(55, Game.Score);
        // The splash resets the combo, so the next catch is worth only 10, making 65.
        Game.OnBananaSplash();
        Game.OnBananaCatch(basket);
        Assert.Equal(65, Game.Score);

        // In bonus mode neither coconuts nor splashes cost anything.
        Game.OnBananaCatch(basket);
        Game.OnBananaCatch(basket);
        Game.OnBananaCatch(basket);
        Game.OnBananaCatch(basket);
        // Combos 2 to 5 add 20 + 30 + 40 + 50 = 140 for 205, and the fifth catch starts the bonus.
        // The coconut and splash then change neither score nor combo.
        Assert.True(Game.BonusMode);
        Game.OnCoconutCatch(basket);
        Game.OnBananaSplash();
        Assert.Equal((205, 5), (Game.Score, Game.Combo));
    }

    [Fact]
    public void DifficultyRisesWithTheScore()
    {
        Play();
        Assert.True(Until(() => Tagged("Banana").Length > 0));
        // At score 0, bananas fall with gravity scale 0.25, and the first monkey attacks every 30
        // to 40 seconds.
        Assert.Equal(0.25f, Tagged("Banana")[0].GetComponent<Rigidbody2D>().gravityScale);
        Assert.Equal((30f, 40f), (Game.angryMonkeys[0].attackTime.Min, Game.angryMonkeys[0].attackTime.Max));

        // Ten rounds of four catches and a splash make 1000 points without a bonus.
        for (int i = 0; i < 50; i++)
        {
            // Every fifth step is a splash, so each round scores 10 + 20 + 30 + 40 = 100 and the
            // combo never reaches 5; ten rounds make 1000.
            if (i % 5 == 4)
            {
                Game.OnBananaSplash();
            }
            else
            {
                Game.OnBananaCatch(GameObject.Find("Basket"));
            }
        }

        Assert.Equal(1000, Game.Score);
        // At 1000 points, the second monkey's attack window is 22 to 32 seconds.
        Assert.Equal((22f, 32f), (Game.angryMonkeys[1].attackTime.Min, Game.angryMonkeys[1].attackTime.Max));
        // Current bananas are destroyed so the next one spawned shows the new gravity scale of 1.
        Tagged("Banana").ToList().ForEach(Object.Destroy);
        Run("wait 0.02");
        Assert.True(Until(() => Tagged("Banana").Length > 0, 5f));
        Assert.Equal(1f, Tagged("Banana")[0].GetComponent<Rigidbody2D>().gravityScale);
    }

    [Fact]
    public void PeelsSlipTheRunningMonkeyUnlessItWearsBoots()
    {
        Play();
        var peel = Game.bananaSpawners[0].bananaPrefab.peelPrefab;
        // A peel under a monkey standing still leaves it happy.
        Object.Instantiate(peel, new Vector3(0f, -3.8f), Quaternion.identity);
        Run("wait 0.1");
        Assert.Contains("happy", Game.monkey.face.sprite.name);

        // Running into a peel 2 units ahead slips the monkey: the face turns scared, it slides
        // about 2 units in half a second, then turns happy again.
        Object.Instantiate(peel, new Vector3(2f, -3.8f), Quaternion.identity);
        Run("down RightArrow", "wait 0.3", "up RightArrow", "wait 0.1");
        Assert.Contains("scared", Game.monkey.face.sprite.name);
        float x = Monkey.position.x;
        Run("wait 0.5");
        Assert.InRange(Monkey.position.x - x, 1.9f, 2.1f);
        Run("wait 0.5");
        Assert.Contains("happy", Game.monkey.face.sprite.name);

        // With boots on, running over a peel does not change the happy face.
        Run("down X", "up X", "wait 0.1");
        Object.Instantiate(peel, Monkey.position + new Vector3(-1.5f, -0.8f), Quaternion.identity);
        Run("down LeftArrow", "wait 0.5", "up LeftArrow", "wait 0.1");
        Assert.Contains("happy", Game.monkey.face.sprite.name);
    }

    [Fact]
    public void HeadphonesTakeDeadlyHitsBlinkingBeforeTheyBreak()
    {
        Play();
        Run("down Z", "up Z", "wait 0.1");
        var headphones = Get<SpriteRenderer>("Headphones");

        // A slow coconut does no harm.
        DropCoconut(0.5f);
        Assert.Equal("headphones-1", headphones.sprite.name);
        DropCoconut(3f);
        // Each hit advances the sprite. After one hit the headphones are still opaque; after two
        // they blink with alpha below 1.
        Assert.Equal(("headphones-2", 1f), (headphones.sprite.name, headphones.color.a));
        DropCoconut(3f);
        Assert.Equal("headphones-3", headphones.sprite.name);
        Assert.True(headphones.color.a < 1f);

        // Picking them up again clears the hits.
        Run("down Z", "up Z", "wait 0.1");
        DropCoconut(3f);
        DropCoconut(3f);
        // After the headphones are picked up again, two hits leave them on and a third breaks
        // them. The monkey lives, and the in-game music returns.
        Assert.True(Game.monkey.HeadphonesEnabled);
        DropCoconut(3f);
        Assert.False(Game.monkey.HeadphonesEnabled);
        Assert.True(Game.monkey.IsAlive());
        Assert.Contains("play ingame-music", Output.Split("headphones-music").Last());
    }

    [Fact]
    public void PowerUpTimersRestartWhenPickedAgainAndLivesAreSavedAtOnce()
    {
        Play();
        Run("down C", "up C", "wait 10");
        var basket = Get<SpriteRenderer>("ExtraBasket");
        // The extra basket is still opaque after 10 s, then starts blinking within the next half
        // second.
        Assert.Equal(1f, basket.color.a);
        Assert.True(Until(() => basket.color.a < 0.9f, 0.5f));

        // Picking it again restarts the timer: 10 s later it is still on, and 5.1 s more ends it
        // and hides it.
        Run("down C", "up C", "wait 10");
        Assert.True(Game.monkey.ExtraBasketEnabled);
        Run("wait 5.1");
        Assert.False(Game.monkey.ExtraBasketEnabled || Shown("ExtraBasket"));

        // bonuses[2] adds one life, and the new count is written to the prefs file at once.
        Object.Instantiate(CoconutPrefab.bonuses[2], Monkey.position, Quaternion.identity);
        Run("wait 0.1");
        Assert.Equal(1, IAPManager.Instance.Lifes);
        Assert.Contains("\"iap_lifes\":\"1\"", File.ReadAllText(PlayerPrefs.Path));
    }

    [Fact]
    public void ALifeIsSpentOnlyAfterTheHideAnimationAndTheGameGoesOn()
    {
        UnityPurchasing.ApprovePurchase("life_5x");
        Play();
        Die();
        Run("wait 3.1");
        // With five lives bought, Revive is offered instead of BuyLife.
        Assert.True(Shown("Revive") && !Shown("BuyLife"));

        // At 0.4 s the life is not yet spent and the state is still GameOver. By 0.6 s, after the
        // hide animation, lives drop to 4, are saved, and play resumes.
        Run("press Revive", "wait 0.4");
        Assert.Equal((5, GameController.GameState.GameOver), (IAPManager.Instance.Lifes, Game.State));
        Run("wait 0.2");
        Assert.Equal((4, GameController.GameState.InGame), (IAPManager.Instance.Lifes, Game.State));
        Assert.Contains("\"iap_lifes\":\"4\"", File.ReadAllText(PlayerPrefs.Path));
        Assert.True(Game.monkey.IsAlive() && !Shown("DizzyStars"));
        Assert.Contains("play ingame-music", Output.Split("game-over-music").Last());
        Assert.True(Until(() => Tagged("Banana").Length > 0, 6f));
    }

    [Fact]
    public void BuyingALifeOnGameOverWaitsForTheStore()
    {
        Play();
        Die();
        // BuyLife only starts the purchase; the buttons swap once the store approves, and
        // LifesLeft then shows 5x.
        Run("wait 3.1", "press BuyLife");
        Assert.True(Shown("BuyLife") && !Shown("Revive"));

        UnityPurchasing.ApprovePurchase("life_5x");
        Assert.True(Shown("Revive") && !Shown("BuyLife"));
        Assert.Equal("5x", Text("LifesLeft"));
    }

    [Fact]
    public void OnlyWhatTheScreenOffersCanBeUsed()
    {
        // A press on a button not on screen, an unreadable value and a directly sent handler all
        // leave the menu unchanged, with no link opened and no purchase tried.
        Run("press StudioSite", "press Boots 5x", "set Music maybe", "send MainScreen OnPlayBtnClick", "wait 0.1");
        Assert.DoesNotMatch("open http|PaymentDeclined", Output);
        Assert.Contains("no StudioSite button to press on screen", Output);
        Assert.Contains("can't read: set Music maybe", Output);
        Assert.True(Get<Toggle>("Music").isOn && Shown("MainPage"));

        Play();
        // In play, GetBonus is not on screen, and UseBoots with none owned turns nothing on.
        Run("press GetBonus", "press Pause", "press UseBoots");
        Assert.Equal((false, "0x"), (Game.monkey.BootsEnabled, Text("BootsCount")));
        Run("press Resume", "wait 0.6");
        Die();
        // Revive with no lives does nothing and shows no ad, so the game stays over.
        Run("wait 3.1", "press Revive", "wait 0.6");
        Assert.Equal((0, GameController.GameState.GameOver), (IAPManager.Instance.Lifes, Game.State));
        Assert.DoesNotContain("ad rewarded video shown", Output);
    }

    [Fact]
    public void PauseComesOnlyFromPlayAndResumeOnlyAfterTheHide()
    {
        Play();
        // Boots are already on when the package arrives, so after pausing UseBoots is disabled
        // while UseBasket stays enabled.
        Run("down X", "up X", "wait 0.1");
        UnityPurchasing.ApprovePurchase("package_all_5x");
        // Resume is pressed at once: 0.4 s later the game is still paused with time stopped, and
        // by 0.6 s play and time resume.
        Run("press Pause", "press Resume", "wait 0.4");
        Assert.Equal((GameController.GameState.Pause, 0f), (Game.State, Time.timeScale));
        Assert.False(Get<Button>("UseBoots").interactable);
        Assert.True(Get<Button>("UseBasket").interactable);
        Run("wait 0.2");
        Assert.Equal((GameController.GameState.InGame, 1f), (Game.State, Time.timeScale));

        Die();
        // After death, losing focus neither pauses the game nor shows the pause form.
        Run("send GameController OnApplicationFocus false");
        Assert.Equal(GameController.GameState.GameOver, Game.State);
        Assert.False(Get<Animator>("PauseForm").GetBool("Show"));
    }

    [Theory]
    [InlineData(0, "You are 1st in global ranking!")]
    [InlineData(1, "You are 2nd in global ranking!")]
    [InlineData(2, "You are 3rd in global ranking!")]
    [InlineData(3, "You are 4th in global ranking!")]
    [InlineData(100, "You are out of global ranking :(")]
    public void RankTextFollowsTheServersAnswer(int better, string text)
    {
        StartServer();

        // Each post beats the player's zero score, so `better` posts put the player at rank better
        // + 1. With 100 posts the player falls out of the ranking.
        for (int i = 0; i < better; i++)
        {
            Post("Ace", 1000 + i, "device-" + i);
        }

        Play();
        Die();
        Run("wait 3.1");
        Assert.Equal(text, Text("Position"));
        Assert.True(Shown("Ranking"));
    }
}
