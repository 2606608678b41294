// The host's scenes: Menu (build index 0) and Gameplay (1), built in code with every field and widget wired.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Each builder runs inside the engine's scene load with loading set, so no script gets OnEnable
/// until the whole scene exists. Then every new root gets OnEnable at once, and Start comes on the
/// next frame.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // The order sets the build index: Menu is 0 and Gameplay 1. LoadScene by name looks the
        // name up in this list, so Register must run before any load; an unknown name gives -1 and
        // nothing loads.
        SceneManager.AddScene("Menu", Menu);
        SceneManager.AddScene("Gameplay", Gameplay);
    }

    /// <summary>
    /// Builds a tagged object at a local position, where x and y are relative to the parent and z
    /// is always 0. For example, Head at (0, 1.5) under the monkey body at (0, -3) sits at world y
    /// -1.5, with no rotation or scale in between.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, string tag = "Untagged", float x = 0f, float y = 0f)
    {
        var g = new GameObject(name) { tag = tag };
        // Parenting comes first so the position is taken as local to the new parent; SetParent
        // keeps the world position, so setting localPosition first would shift it.
        g.transform.SetParent(parent?.transform);
        g.transform.localPosition = new Vector3(x, y);
        return g;
    }

    /// <summary>
    /// The engine skips an inactive object and all its children: no Start, Update, coroutine or
    /// clip event, and Physics2D ignores their boxes. Clones copy activeSelf, so a hidden child of
    /// a prefab stays hidden in each copy.
    /// </summary>
    static GameObject Hidden(GameObject g)
    {
        g.SetActive(false);
        return g;
    }

    /// <summary>
    /// Engine.Prefab takes the new root out of the scene's roots and marks it as a template, so the
    /// frame loop and Physics2D never reach it; only its copies run. Children added later with
    /// Obj(name, prefab) hang under the template and stay out of the scene with it.
    /// </summary>
    static GameObject Prefab(string name, string tag) => Engine.Prefab(Obj(name, null, tag));

    static T Add<T>(GameObject g) where T : Component, new() => g.AddComponent<T>();

    static Text Label(string name, GameObject parent, string text = "")
    {
        var label = Add<Text>(Obj(name, parent));
        label.text = text;
        return label;
    }

    /// <summary>
    /// A button whose press calls the target's method, with the argument if one is given.
    /// </summary>
    static Button Button(string name, GameObject parent, Component target, string method, object argument = null)
    {
        var button = Add<Button>(Obj(name, parent));
        // The listener is persistent, and Engine.Clone copies UnityEvents, so a button inside a
        // prefab keeps its wiring in every copy.
        button.onClick.AddPersistentListener(target, method, argument);
        return button;
    }

    /// <summary>
    /// A toggle whose change calls the target's method with its new state.
    /// </summary>
    static Toggle Toggle(string name, GameObject parent, Component target, string method)
    {
        var toggle = Add<Toggle>(Obj(name, parent));
        toggle.onValueChanged.AddPersistentListener(target, method);
        return toggle;
    }

    /// <summary>
    /// Assets carry only a name, and every call makes a new object, so two clips or sprites built
    /// from the same name are never the same reference.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name };

    static AudioClip[] Clips(params string[] names) => names.Select(Clip).ToArray();

    static Sprite[] Sprites(params string[] names) => names.Select(n => new Sprite { name = n }).ToArray();

    /// <summary>
    /// Each call adds another SpriteRenderer, so two calls on one object leave it with two
    /// renderers.
    /// </summary>
    static SpriteRenderer Renderer(GameObject g, string sprite)
    {
        var renderer = Add<SpriteRenderer>(g);
        renderer.sprite = new Sprite { name = sprite };
        return renderer;
    }

    /// <summary>
    /// Physics2D.Step centres the box on the object's position: a 30 by 1 box at y -4.5 spans y -5
    /// to -4. If either box of a pair is a trigger, both sides get OnTriggerEnter2D with the other
    /// collider instead of a collision.
    /// </summary>
    static BoxCollider2D Box(GameObject g, float width, float height, bool trigger = false)
    {
        var box = Add<BoxCollider2D>(g);
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// A form slides in and out: its animator's Show parameter says whether it is on screen.
    /// </summary>
    static Animator Form(string name)
    {
        var form = Add<Animator>(Obj(name, null, "Panel"));
        // On a new animator Show already reads false, so this call changes nothing and queues no
        // event.
        form.SetBool("Show", false);
        // The hide event fires 0.5 s after Show turns from true to false and reaches every script
        // on the form's object. Its delay runs on unscaled time, so it still arrives while
        // Time.timeScale is 0.
        form.AddClipEvent("Show=false", 0.5f, "OnHideAnimationEnd");
        return form;
    }

    /// <summary>
    /// A page's hidden content with its bar and back button animators; the back button goes to main.
    /// </summary>
    static GameObject Page(string name, MenuScreen screen, MenuController menu, out Animator bar, out Animator backBtn)
    {
        // The page starts hidden under its screen's object. The main page is built without Hidden,
        // so it is the only one shown at first.
        var content = Hidden(Obj(name, screen.gameObject, "Panel"));
        bar = Add<Animator>(Obj("Bar", content));
        // Button returns the Button, so the Animator goes on the button's own object.
        backBtn = Add<Animator>(Button("Back", content, menu, "NavigateTo", "main").gameObject);
        return content;
    }

    /// <summary>
    /// A scroll view whose container keeps a header as its first child, and the slider beside it;
    /// each moves the screen's other.
    /// </summary>
    static Transform List(MenuScreen screen, GameObject content, string header, out Slider slider, out ScrollRect scrollRect)
    {
        slider = Add<Slider>(Obj("Slider", content));
        scrollRect = Add<ScrollRect>(Obj("ScrollView", content));
        // This is set before the listeners are added, so setting it cannot call UpdateSliderValue.
        // In Unity, 1 is the top of a vertical scroll view.
        scrollRect.verticalNormalizedPosition = 1f;
        slider.onValueChanged.AddPersistentListener(screen, "UpdateScrollRectPosition");
        scrollRect.onValueChanged.AddPersistentListener(screen, "UpdateSliderValue");
        var container = Obj("Container", scrollRect.gameObject);
        Label("Header", container, header);
        return container.transform;
    }

    static void Menu()
    {
        // All five managers share one object, so a SendMessage to "Managers" reaches each of them.
        // The AudioSource is the only one on that object.
        var managers = Obj("Managers");
        Add<AudioSource>(managers);
        Add<SoundManager>(managers);
        Add<IAPManager>(managers);
        Add<LeaderboardManager>(managers);
        Add<AdManager>(managers);

        // Every screen is given this one Image, so they all hold the same reference.
        var background = Add<Image>(Obj("Background"));
        var menu = Add<MenuController>(Obj("MenuController"));
        menu.menuMusic = Clip("menu-music");

        var main = Add<MainScreen>(Obj("MainScreen"));
        main.background = background;
        main.content = Obj("MainPage", main.gameObject, "Panel");
        main.musicBtn = Toggle("Music", main.content, main, "OnMusicBtnClick");
        main.soundFxBtn = Toggle("SoundFx", main.content, main, "OnSoundFxBtnClick");
        main.controlBtn = Toggle("AltControl", main.content, main, "OnControlBtnClick");
        main.bottomButtons = Add<Animator>(Obj("BottomButtons", main.content));
        // Show goes from the default false to true, so the animator plays "Show=true". No clip
        // event is registered for it, so nothing is queued.
        main.bottomButtons.SetBool("Show", true);
        Button("Play", main.bottomButtons.gameObject, main, "OnPlayBtnClick");

        // Each button's object keeps the page name, while NavigateTo gets it in lower case: "Shop"
        // becomes "shop".
        foreach (var page in new[] { "Leaderboards", "Shop", "Credits" })
        {
            Button(page, main.bottomButtons.gameObject, menu, "NavigateTo", page.ToLower());
        }

        menu.main = main;
        menu.current = main;

        var leaderboards = Add<LeaderboardsScreen>(Obj("LeaderboardsScreen"));
        leaderboards.background = background;
        // Page writes bar and backBtn straight into the screen's fields through out, before
        // content is assigned.
        leaderboards.content = Page("LeaderboardsPage", leaderboards, menu, out leaderboards.bar, out leaderboards.backBtn);
        leaderboards.scoreItemsContainer = List(leaderboards, leaderboards.content, "Rank | Nick | Score | Flag", out leaderboards.slider, out leaderboards.scrollRect);
        // The row is a prefab and never runs itself. The screen holds only its ScoreItemUI, whose
        // labels and flag are children of the row.
        var row = Prefab("ScoreItem", "ScoreItemUI");
        var scoreItem = Add<ScoreItemUI>(row);
        scoreItem.position = Label("Position", row);
        scoreItem.nick = Label("Nick", row);
        scoreItem.score = Label("Score", row);
        scoreItem.countryImage = Add<Image>(Obj("Flag", row));
        leaderboards.scoreItemPrefab = scoreItem;
        // The nick bar starts hidden under the leaderboards screen, with the nick field and the
        // country dropdown inside it.
        leaderboards.nickBar = Hidden(Obj("NickBar", leaderboards.gameObject));
        // OnNickChanged runs when editing ends, not on every keystroke.
        Add<InputField>(Obj("NickField", leaderboards.nickBar)).onEndEdit.AddPersistentListener(leaderboards, "OnNickChanged");
        // The country dropdown's listener is added by LeaderboardsScreen.Start.
        leaderboards.countrySelect = Add<Dropdown>(Obj("Country", leaderboards.nickBar));
        menu.leaderboards = leaderboards;

        var shop = Add<ShopScreen>(Obj("ShopScreen"));
        shop.background = background;
        shop.content = Page("ShopPage", shop, menu, out shop.bar, out shop.backBtn);
        shop.iapItemsContainer = List(shop, shop.content, "Item | Description | Price | Icon", out shop.slider, out shop.scrollRect);
        var item = Prefab("IAPItem", "IAPItemUI");
        var iapItem = Add<IAPItemUI>(item);
        iapItem.title = Label("Title", item);
        iapItem.description = Label("Description", item);
        iapItem.price = Label("Price", item);
        iapItem.icon = Add<Image>(Obj("Icon", item));
        // Each row is a button that buys its own item.
        Add<Button>(item).onClick.AddPersistentListener(iapItem, "Click");
        shop.iapItemPrefab = iapItem;
        shop.bootsCount = Label("Boots", shop.content);
        shop.helmetsCount = Label("Headphones", shop.content);
        shop.basketsCount = Label("Baskets", shop.content);
        shop.lifesCount = Label("Lifes", shop.content);
        menu.shop = shop;

        var credits = Add<CreditsScreen>(Obj("CreditsScreen"));
        credits.background = background;
        credits.content = Page("CreditsPage", credits, menu, out credits.bar, out credits.backBtn);
        Label("Authors", credits.content, "Made by the studio: code, art and music.");
        Button("StudioSite", credits.content, credits, "OnPelveRioGamesBtnClick");
        menu.credits = credits;

        var rate = Add<RateController>(Obj("RateController"));
        // The rate window has no parent. Its text and buttons are children of the animator's
        // object.
        rate.animator = Form("RateWindow");
        Label("RateText", rate.animator.gameObject, "Do you like the game? Rate it!");
        // This button has two listeners: HideRateWindow on the rate controller and OnRateBtnClick
        // on the main screen. Later only hides the window.
        Button("Rate", rate.animator.gameObject, rate, "HideRateWindow").onClick.AddPersistentListener(main, "OnRateBtnClick");
        Button("Later", rate.animator.gameObject, rate, "HideRateWindow");
    }

    static void Gameplay()
    {
        // The Recycler is the first root built, so it is the first to get OnEnable and the first
        // asked for Start and Update each frame.
        Add<Recycler>(Obj("Recycler"));
        Add<Camera>(Obj("MainCamera", null, "MainCamera"));
        Add<ParallaxEffect>(Renderer(Obj("Hills", null, "Untagged", 0f, 2f), "hills").gameObject).multiplier = 0.5f;
        // The ground has no Rigidbody2D, so Physics2D.Step never moves it and skips its pairs with
        // other bodiless boxes. A falling box meets it once that box's bottom passes y -4.
        Box(Obj("Ground", null, "Ground", 0f, -4.5f), 30f, 1f);

        var game = Add<GameController>(Obj("GameController"));
        game.requiredBonusCombo = 5;
        game.bonusTime = 10;
        game.ingameMusic = Clip("ingame-music");
        game.gameOverMusic = Clip("game-over-music");
        game.bonusMusic = Clip("bonus-music");
        game.bonusActivated = Clip("bonus-activated");
        game.headphonesMusic = Clip("headphones-music");
        // The keyboard input drives the same Monkey the controller holds.
        game.monkey = Monkey();
        Add<MonkeyKeyboardInput>(Obj("KeyboardInput")).monkey = game.monkey;

        var peel = Prefab("BananaPeel", "BananaPeel");
        // The peel's trigger box is 0.8 by 0.3. A peel copy made during play gets OnEnable at once
        // from Engine.Clone.
        Box(peel, 0.8f, 0.3f, true);
        Renderer(peel, "peel");
        Add<Destructor>(peel).destructionDelay = 5f;
        var splash = Add<SoundRandomizer>(peel);
        splash.sounds = Clips("splash-1", "splash-2");
        splash.playOnEnable = true;

        var banana = Prefab("Banana", "Banana");
        // With gravity -9.81 and scale 1, a 0.5 box falling from rest at y 6 touches the ground
        // when its centre reaches -3.75. That is a 9.75 drop, which takes about 1.4 s.
        Add<Rigidbody2D>(banana);
        Box(banana, 0.5f, 0.5f);
        // This renderer has no sprite; the SpriteRandomizer's list holds three named sprites.
        Add<SpriteRenderer>(banana);
        Add<SpriteRandomizer>(banana).sprites = Sprites("banana-1", "banana-2", "banana-3");
        var bananaScript = Add<Banana>(banana);
        bananaScript.peelPrefab = peel.transform;

        // Five spawners stand at y 6, from x -8 to 8 in steps of 4, and all share the one banana
        // prefab.
        game.bananaSpawners = new[] { -8f, -4f, 0f, 4f, 8f }.Select(x =>
        {
            var spawner = Add<BananaSpawner>(Obj("BananaSpawner", null, "Untagged", x, 6f));
            spawner.bananaPrefab = bananaScript;
            return spawner;
        }).ToArray();

        // The cracked coconut has no collider, so it only falls: Physics2D.Step never pairs it
        // with anything.
        var cracked = Prefab("CrackedCoconut", "CrackedCoconut");
        Add<Rigidbody2D>(cracked);
        Renderer(cracked, "cracked-coconut");
        var piecesDestructor = Add<Destructor>(cracked);
        piecesDestructor.destructionDelay = 2f;
        piecesDestructor.useRecycler = true;

        var coconut = Prefab("Coconut", "Coconut");
        Add<Rigidbody2D>(coconut);
        Box(coconut, 0.5f, 0.5f);
        Renderer(coconut, "coconut");
        var coconutScript = Add<Coconut>(coconut);
        coconutScript.hitSounds = Clips("coconut-hit-1", "coconut-hit-2");
        coconutScript.splitSound = Clip("coconut-split");
        coconutScript.crackedCoconutPrefab = cracked.transform;
        coconutScript.defaultMaterial = new Material { name = "sprites-default" };
        // Each bonus prefab uses one string as its tag, object name and sprite name, for example
        // "LifeBonus".
        coconutScript.bonuses = new[] { "HelmetBonus", "BootsBonus", "LifeBonus", "BasketBonus" }.Select(tag =>
        {
            var bonus = Prefab(tag, tag);
            Box(bonus, 0.6f, 0.6f, true);
            Renderer(bonus, tag);
            return bonus.transform;
        }).ToArray();

        // The left monkey's coconuts reach the ground near x = -2.3, the right one's near x = 3.7.
        game.angryMonkeys = new[] { (-9f, 5f), (9f, -4f) }.Select(m =>
        {
            var angryMonkey = Add<AngryMonkey>(Obj("AngryMonkey", null, "Untagged", m.Item1, 5f));
            Renderer(angryMonkey.gameObject, "angry-monkey");
            angryMonkey.coconutPrefab = coconutScript;
            angryMonkey.throwVelocity = new Vector2(m.Item2, 0f);
            return angryMonkey;
        }).ToArray();

        var hud = Obj("HUD", null, "Panel");
        var hudController = Add<HUDController>(hud);
        hudController.scoreText = Label("Score", hud, "0");
        var meter = Obj("ComboMeter", hud);
        Add<RectTransform>(meter);
        hudController.comboMeter = Add<ComboMeter>(meter);
        hudController.comboMeter.bar = Add<Image>(Obj("ComboBar", meter));
        // The combo bar starts empty.
        hudController.comboMeter.bar.fillAmount = 0f;
        Button("Pause", hud, game, "Pause", true);
        game.hud = hud;
        game.DPad = DPad("DPad", hud);
        // Both pads live under the HUD. The alternative pad starts hidden, so only DPad is on
        // screen at first.
        game.altDPad = Hidden(DPad("AltDPad", hud));

        var points = Prefab("Points", "Points");
        var pointsAnimator = Add<Animator>(points);
        // Both events send OnAnimationEnd one unscaled second after their state is played.
        // Engine.Clone copies the clipEvents array, so every copy's animator has them too.
        pointsAnimator.AddClipEvent("PointsShow", 1f, "OnAnimationEnd");
        pointsAnimator.AddClipEvent("PenaltyPointsShow", 1f, "OnAnimationEnd");
        Label("PointsText", points);
        Add<Destructor>(points).useRecycler = true;
        Add<WorldSpaceHUDController>(Obj("WorldSpaceHUD")).pointsPrefab = points;

        // GameOverScreen goes on the form's own object, so the OnHideAnimationEnd sent to every
        // script there reaches it if it defines that method.
        var gameOver = Add<GameOverScreen>(Form("GameOverForm").gameObject);
        var form = gameOver.gameObject;
        gameOver.form = form.GetComponent<Animator>();
        gameOver.score = Label("FinalScore", form);
        gameOver.best = Label("Best", form);
        gameOver.lifesLeft = Label("LifesLeft", form);
        gameOver.positionText = Label("Position", form);
        gameOver.reviveBtn = Button("Revive", form, gameOver, "OnReviveBtnClick");
        gameOver.buyLifeBtn = Button("BuyLife", form, gameOver, "OnBuyBtnClick");
        // Only the ranking button is stored as its GameObject rather than as a Button.
        gameOver.rankingBtn = Button("Ranking", form, gameOver, "OnRankingBtnClick").gameObject;
        Button("Retry", form, gameOver, "OnRetryBtnClick");
        gameOver.bonusPanel = Obj("AdBonus", form);
        Label("AdBonusText", gameOver.bonusPanel, "Watch a video for a free life!");
        Button("GetBonus", gameOver.bonusPanel, gameOver, "OnGetBonusBtnClick");
        game.gameOverScreen = gameOver;

        var pause = Add<PauseScreen>(Form("PauseForm").gameObject);
        // The form variable is reused for the pause form, which gets the same layout as the
        // game-over form.
        form = pause.gameObject;
        pause.form = form.GetComponent<Animator>();
        // The pause screen holds the same Monkey as the game controller.
        pause.monkey = game.monkey;
        pause.bootsCount = Label("BootsCount", form);
        pause.headphonesCount = Label("HeadphonesCount", form);
        pause.basketsCount = Label("BasketsCount", form);
        pause.bootsBtn = Button("UseBoots", form, pause, "UseBootsBtnClick");
        pause.headphonesBtn = Button("UseHeadphones", form, pause, "UseHeadphonesBtnClick");
        pause.basketBtn = Button("UseBasket", form, pause, "UseBasketBtnClick");
        Button("Resume", form, pause, "OnResumeBtnClick");
        Button("Menu", form, pause, "OnMenuBtnClick");
        game.pauseScreen = pause;
    }

    /// <summary>
    /// Called twice, so DPad and AltDPad are separate objects, each with its own three buttons.
    /// </summary>
    static GameObject DPad(string name, GameObject hud)
    {
        // The arrow keys play the pad's buttons.
        var pad = Obj(name, hud, "Panel");
        Add<Button>(Obj("Left", pad));
        Add<Button>(Obj("Right", pad));
        Add<Button>(Obj("Jump", pad));
        return pad;
    }

    static Monkey Monkey()
    {
        var body = Obj("Monkey", null, "Untagged", 0f, -3f);
        // Being kinematic, the body gets no gravity from Physics2D.Step. It stays simulated,
        // though, so its boxes still take part in pairs.
        Add<Rigidbody2D>(body).isKinematic = true;
        // The body's own collider picks up bonuses and meets peels.
        Box(body, 1f, 1.8f);
        // One unscaled second after Dead turns true, OnDeadAnimationComplete goes to every script
        // on the body.
        Add<Animator>(body).AddClipEvent("Dead=true", 1f, "OnDeadAnimationComplete");
        Add<AudioSource>(body).clip = Clip("steps");

        var monkey = Add<Monkey>(body);
        monkey.moveSpeed = 5f;
        monkey.jumpAmplitude = 2f;
        monkey.jumpSpeed = 4f;
        monkey.slideSpeed = 4f;
        monkey.slideTime = 1f;
        monkey.happyFaces = Sprites("happy-1", "happy-2");
        monkey.sadFaces = Sprites("sad-1", "sad-2");
        monkey.scaredFaces = Sprites("scared-1", "scared-2");
        monkey.angryFaces = Sprites("angry-1", "angry-2");
        monkey.deadFaces = Sprites("dead-1");
        monkey.slideSound = Clips("slide-1", "slide-2");
        monkey.catchSound = Clip("catch");
        monkey.jumpSound = Clip("jump");
        monkey.hitSound = Clip("hit");
        monkey.bonusPick = Clip("bonus-pick");

        // Boxes on child objects find the body's Rigidbody2D through attachedRigidbody.
        // Physics2D.Step therefore never pairs them with the body's box or with each other, and
        // their enter messages also go to the body's scripts.
        var head = Obj("Head", body, "MonkeyHead", 0f, 1.5f);
        Box(head, 0.8f, 0.8f);
        monkey.monkeyHead = head.transform;
        // This sprite is a fresh object named happy-1, not the same reference as happyFaces[0].
        monkey.face = Renderer(Obj("Face", head), "happy-1");
        // The basket sits at (0.9, 0.6) from the body, which is world (0.9, -2.4); the extra
        // basket mirrors it at x -0.9.
        Box(Obj("Basket", body, "BasketTarget", 0.9f, 0.6f), 1.2f, 0.4f);

        var headphones = Add<Headphones>(body);
        // A disabled script gets no Start or Update from the engine until it is enabled; the same
        // holds for Boots and ExtraBasket below.
        headphones.enabled = false;
        // The helmet object is hidden, so its 1.2 box meets nothing until it is activated.
        var helmet = Hidden(Obj("Headphones", head, "Helmet"));
        Box(helmet, 1.2f, 1.2f);
        headphones.headphones = Renderer(helmet, "headphones-1");
        headphones.sprites = Sprites("headphones-1", "headphones-2", "headphones-3");
        headphones.hitLimit = 3;
        headphones.hitSound = Clip("headphones-hit");
        // The note prefab is a root template. The renderer and Destructor added after Prefab are
        // part of each copy.
        headphones.notePrefab = Prefab("Note", "Note");
        Renderer(headphones.notePrefab, "note");
        var noteDestructor = Add<Destructor>(headphones.notePrefab);
        noteDestructor.destructionDelay = 1f;
        noteDestructor.useRecycler = true;

        var boots = Add<Boots>(body);
        boots.enabled = false;
        boots.workTime = 15f;
        boots.boots = Renderer(Hidden(Obj("Boots", body)), "boots");

        var extraBasket = Add<ExtraBasket>(body);
        extraBasket.enabled = false;
        extraBasket.workTime = 15f;
        var basket = Hidden(Obj("ExtraBasket", body, "BasketTarget", -0.9f, 0.6f));
        Box(basket, 1.2f, 0.4f);
        extraBasket.basket = Renderer(basket, "basket");

        // All four stars sit at the prefab's origin, so only their parent's transform places them.
        var stars = Prefab("DizzyStars", "Untagged");
        Add<SpinningStars>(stars).dizzySound = Clip("dizzy");

        for (int i = 0; i < 4; i++)
        {
            Renderer(Obj("Star", stars), "star");
        }

        monkey.dizzyStarsPrefab = stars.transform;

        // The tail and the ear sit on the vertices of the body's baked mesh.
        var puppet = Obj("Puppet", body);
        Add<SkinnedMeshRenderer>(puppet).sharedMesh = new Mesh { name = "body", vertices = new[] { new Vector3(-0.6f, -0.5f), new Vector3(0.3f, 1.9f) } };
        Add<Puppet2D_Bakedmesh>(puppet);
        Renderer(Obj("Tail", puppet), "tail");
        Renderer(Obj("Ear", puppet), "ear");
        return monkey;
    }
}
