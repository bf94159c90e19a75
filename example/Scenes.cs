/*
 * Builds the menu and game scenes entirely in code. Register names layers 8 to 18, sets which
 * layer pairs never collide, creates the Easy and Hard settings, and maps scene indices 0 and 1 to
 * BuildMenu and BuildGame, so it must run before either scene is built. Each builder starts with
 * Globals, then assembles objects through small helpers (Ui, Label, Layout, AddButton, Drifter,
 * Curve and others) that add and wire components. AddButton stores every button in Buttons under
 * its object name, so a later button with the same name replaces the earlier entry. Sprites are
 * 1x1 textures and sound clips are one-second blank clips.
 */
using System.Collections.Generic;
using BansheeGz.BGSpline.Components;
using BansheeGz.BGSpline.Curve;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the game's two scenes in code, as the engine would load them: 0 the menu, 1 the game.
/// Art and sound are blank placeholders. The tests build their scenes with this same code.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The values are consecutive from 8 to 18; Register gives names[i] the layer Player + i, so
    /// this order and the names array must match.
    /// </summary>
    public const int Player = 8, DeathObstacle = 9, BumpObstacle = 10, FireObstacle = 11, DamagedPlayer = 12,
        ShieldedPlayer = 13, SpeedPotion = 14, Shield = 15, Bonus = 16, Ground = 17, Magnet = 18;

    /// <summary>The scenes' UI buttons by name, for the host's click command.</summary>
    public static readonly Dictionary<string, Button> Buttons = new Dictionary<string, Button>();

    /// <summary>
    /// Null until Register runs; Globals, the menu's level buttons and the drop chance helper all
    /// read them.
    /// </summary>
    public static LevelSettings Easy, Hard;

    /// <summary>Registers the scenes, the layers and their ignored pairs; call after Host.Reset.</summary>
    public static void Register()
    {
        // Index i maps to layer 8 + i, e.g. "Ground" at index 9 gets layer 17, matching the
        // constant.
        var names = new[] { "Player", "DeathObstacle", "BumpObstacle", "FireObstacle", "DamagedPlayer",
            "ShieldedPlayer", "SpeedPotion", "Shield", "Bonus", "Ground", "Magnet" };
        // Layers 1 to 7 get no name; only Default and the eleven game layers are mapped.
        Host.LayerNames["Default"] = 0;
        for (int i = 0; i < names.Length; i++)
            Host.LayerNames[names[i]] = Player + i;
        // Damaged and shielded players pass through all three obstacle layers, while the plain
        // Player layer still hits them.
        foreach (var obstacle in new[] { DeathObstacle, BumpObstacle, FireObstacle })
        {
            Physics2D.IgnoreLayerCollision(DamagedPlayer, obstacle);
            Physics2D.IgnoreLayerCollision(ShieldedPlayer, obstacle);
        }
        // Checked over all 32 layers: Shield (15) keeps collisions only with layers 9 to 11, the
        // obstacles, and Magnet (18) only with Bonus (16) and SpeedPotion (14); each also ignores
        // its own layer.
        for (int layer = 0; layer < 32; layer++)
        {
            if (layer < DeathObstacle || layer > FireObstacle)
                Physics2D.IgnoreLayerCollision(Shield, layer);
            if (layer != Bonus && layer != SpeedPotion)
                Physics2D.IgnoreLayerCollision(Magnet, layer);
        }

        // Hard differs from Easy in a faster horizontal speed (-5 against -3), a bonus chance of
        // 30 against 40, an obstacle chance of 70 against 60, and 10 instead of 20 for
        // timeToSpawnMore.
        Easy = Level("Easy", -3f, 40, 60, 20f);
        Hard = Level("Hard", -5f, 30, 70, 10f);
        Host.RegisterScene(0, "Menu", BuildMenu);
        Host.RegisterScene(1, "Game", BuildGame);
    }

    /// <summary>
    /// All other fields are shared by both levels, including feather thresholds of 10, 20, 30 and
    /// 40.
    /// </summary>
    static LevelSettings Level(string name, float speed, int bonusChance, int obstacleChance, float timeToSpawnMore)
    {
        var level = ScriptableObject.CreateInstance<LevelSettings>();
        level.name = name;
        level.objectHorSpeed = speed;
        level.speedPotionIncreaseSpeed = -3f;
        level.speedPotionIncreaseTime = 3f;
        level.playerOffset = 3f;
        level.timeToContinue = 5f;
        level.timeToSpawnMore = timeToSpawnMore;
        level.magnetSpeed = 8f;
        level.bonusChance = bonusChance;
        level.obstacleChance = obstacleChance;
        level.feathersToLevelTwo = 10;
        level.feathersToLevelThree = 20;
        level.feathersToLevelFour = 30;
        level.feathersToLevelFive = 40;
        return level;
    }

    // The objects that live across scene loads; each scene has them, and a later copy destroys itself.
    static void Globals()
    {
        var global = new GameObject("GlobalController").AddComponent<GlobalController>();
        // Easy is the default; the menu's Easy and Hard buttons replace it through
        // changeLevelSettings.
        global.levelSettings = Easy;
        global.publish = new Publish { applicationId = "com.example.birdgame" };

        var audio = new GameObject("AudioManager");
        var library = audio.AddComponent<SoundLibrary>();
        library.mainTheme = Clip("mainTheme");
        library.menuTheme = Clip("menuTheme");
        library.click = Clip("click");
        library.buy = Clip("buy");
        library.notEnough = Clip("notEnough");
        library.collectBonus = Clip("collectBonus");
        library.ground = Clip("ground");
        library.deathObstacle = Clip("deathObstacle");
        library.balZepObstacle = Clip("balZepObstacle");
        library.fireLaserObstacle = Clip("fireLaserObstacle");
        library.nest = Clip("nest");
        // The library is handed over directly; AudioManager's Awake would otherwise look for a
        // SoundLibrary on the same object.
        audio.AddComponent<AudioManager>().library = library;
        audio.AddComponent<MusicManager>();
    }

    static void BuildMenu()
    {
        Globals();
        // Ui places objects by absolute position, so a full-screen canvas is 1920x1080 centred at
        // (960, 540).
        var canvas = Ui("MenuCanvas", null, 960, 540, 1920, 1080);
        var menu = canvas.AddComponent<MainMenu>();
        menu.mainCanvas = Ui("MainCanvas", canvas, 960, 540, 1920, 1080);
        Label("Title", menu.mainCanvas, "Bird", 960, 900);
        menu.shopCanvas = Ui("ShopCanvas", canvas, 960, 540, 1920, 1080);
        menu.shopPanel = Layout(Ui("ShopPanel", menu.shopCanvas, 960, 540, 1200, 800), new Color(0.2f, 0.3f, 0.5f, 1f));
        menu.shopGraphicsSLayout = new[]
        {
            Layout(Ui("ShopNest", menu.shopPanel.gameObject, 700, 540, 200, 200), new Color(0.8f, 0.6f, 0.2f, 1f)),
            Layout(Ui("ShopShield", menu.shopPanel.gameObject, 960, 540, 200, 200), new Color(0.2f, 0.6f, 0.9f, 1f)),
            Layout(Ui("ShopMagnet", menu.shopPanel.gameObject, 1220, 540, 200, 200), new Color(0.9f, 0.2f, 0.2f, 1f)),
        };
        // The shop starts hidden; the Back button calls toggleShop and then toggleMain to swap
        // back.
        menu.shopCanvas.SetActive(false);
        menu.shopGoButton = Layout(Ui("ShopGoButton", menu.mainCanvas, 1700, 150, 200, 120), Color.white);
        menu.fader = Fader(canvas);
        AddButton(menu.shopGoButton.gameObject, menu, menu.OpenShop);
        // Scene 1 is the game scene registered in Register.
        AddButton(Ui("Play", menu.mainCanvas, 960, 600, 300, 120), menu, () => menu.FadeToLevel(1));
        AddButton(Ui("Rate", menu.mainCanvas, 200, 150, 200, 100), menu, menu.Rate);
        AddButton(Ui("Store", menu.mainCanvas, 450, 150, 200, 100), menu, menu.Store);
        AddButton(Ui("Information", menu.mainCanvas, 700, 150, 200, 100), menu, menu.Information);
        AddButton(Ui("Easy", menu.shopPanel.gameObject, 760, 300, 200, 100), menu, () => menu.changeLevelSettings(Easy));
        AddButton(Ui("Hard", menu.shopPanel.gameObject, 1160, 300, 200, 100), menu, () => menu.changeLevelSettings(Hard));
        AddButton(Ui("Back", menu.shopPanel.gameObject, 960, 850, 200, 100), menu, () => { menu.toggleShop(); menu.toggleMain(); });

        var character = new GameObject("MenuCharacter");
        // The Animator sits on the same object as MainMenuCharacter.
        character.AddComponent<MainMenuCharacter>().character = character.AddComponent<Animator>();

        var ads = Ui("NativeAds", canvas, 960, 300, 900, 300);
        var native = ads.AddComponent<NativeAdScript>();
        native.App1 = AdSlot("App1", ads, 660);
        native.App2 = AdSlot("App2", ads, 960);
        native.App3 = AdSlot("App3", ads, 1260);
        var server = ads.AddComponent<ServerInfo>();
        // Slots 1 to 3 report their own number to ServerInfo; the promoted game reports 4.
        AddButton(native.App1, menu, () => server.Click(1));
        AddButton(native.App2, menu, () => server.Click(2));
        AddButton(native.App3, menu, () => server.Click(3));
        AddButton(Ui("PromotedGame", ads, 1560, 300, 200, 250), menu, () => server.Click(4));
        canvas.AddComponent<AdsScriptAppodeal>().AppId = "example-app-key";

        // The grid is a 300x300 child of a panel of the same size and place.
        var grid = Ui("ShopGrid", Ui("ShopGridPanel", menu.shopPanel.gameObject, 960, 540, 300, 300), 960, 540, 300, 300);
        grid.AddComponent<GridLayoutGroup>().spacing = new Vector2(30, 30);
        grid.AddComponent<GridScaler>();
        var evoBackground = Ui("EvoBackground", menu.mainCanvas, 960, 540, 600, 600);
        evoBackground.AddComponent<EvoBGRotation>().speed = 20f;
        Ui("MovedPanel", menu.mainCanvas, 960, 100, 400, 100).AddComponent<CanvasMover>();
    }

    static void BuildGame()
    {
        Globals();

        var camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        // An orthographic size of 5 shows 10 world units vertically; the mover keeps it between
        // minSize 4 and maxSize 6.
        camera.AddComponent<Camera>().orthographicSize = 5f;
        var mover = camera.AddComponent<CameraMover>();
        mover.freeZone = new Vector2(10, 2);
        mover.freeZoneSpeed = 1f;
        mover.speed = 3f;
        mover.cameraZone = new Vector2(40, 16);
        mover.minSize = 4f;
        mover.maxSize = 6f;
        mover.sizeChangeSpeed = 1f;
        camera.AddComponent<CamShake>().shakeDuration = 0.5f;
        new GameObject("Moon").AddComponent<MoonSetter>();

        // The player, with its shield and magnet children.
        var player = new GameObject("Player");
        player.tag = "Player";
        player.layer = Player;
        player.transform.position = new Vector3(0, -3, 0);
        player.AddComponent<SpriteRenderer>();
        // Kinematic, so scripts and curves move the player rather than gravity.
        player.AddComponent<Rigidbody2D>().isKinematic = true;
        player.AddComponent<CircleCollider2D>().radius = 0.5f;
        var playerAnim = player.AddComponent<Animator>();
        // The CreateStartCurve event is attached to the "start" clip at time 0.5.
        playerAnim.AddEvent("start", 0.5f, "CreateStartCurve");
        var controller = player.AddComponent<PlayerController>();
        controller.vertForce = 30f;
        controller.maxVelY = 6f;
        controller.minVelY = -8f;
        controller.normalSprite = Art("birdNormal");
        controller.flapSprite = Arts("birdFlap", 3);
        controller.maxFlapTime = 0.2f;
        controller.minFlapTime = 0.1f;
        controller.returnSpeed = 1f;
        // Layers 9, 10 and 11 give the mask 512 + 1024 + 2048 = 3584.
        controller.obstaclesLayers = (1 << DeathObstacle) | (1 << BumpObstacle) | (1 << FireObstacle);
        var curves = player.AddComponent<PlayerCurveController>();
        curves.respawnCurveSpeed = 6f;
        curves.xOffsetFromHitCurveEnd = 0f;
        curves.yOffsetFromGround = 3f;
        // The hit curve starts and ends at the origin, looping out to x 3 and back; its cursor
        // speed in the prefab is 0.
        curves.hitCurve = Curve("HitCurve", 0f, new Vector3(0, 0, 0), new Vector3(1.5f, 1.5f, 0),
            new Vector3(3, 0.5f, 0), new Vector3(3, 0, 0), new Vector3(0, 0, 0));
        curves.minHitCurveSpeed = 2f;
        curves.maxHitCurveSpeed = 8f;
        curves.hitCurveSpeedModifier = 0.5f;
        curves.bumpCurve = Curve("BumpCurve", 0f, new Vector3(0, 0, 0), new Vector3(-0.5f, 0.8f, 0));
        curves.bumpCurveSpeed = 6f;
        var fire = player.AddComponent<FireBerries>();
        fire.timeToCheck = 1f;
        fire.offsetY = 1f;
        fire.padding = 0.5f;
        fire.moveSpeed = 10f;

        // The trigger radius 0.8 is wider than the player's 0.5, and Register leaves the Shield
        // layer touching only obstacles.
        var shield = Child("Shield", player, Shield);
        var shieldCollider = shield.AddComponent<CircleCollider2D>();
        shieldCollider.radius = 0.8f;
        shieldCollider.isTrigger = true;
        var shieldPrefab = Host.Prefab("ShieldBubble");
        shieldPrefab.AddComponent<SpriteRenderer>();
        shieldPrefab.AddComponent<Animator>().AddEvent("shieldEnd", 0.5f, "DestroyShield");
        shieldPrefab.AddComponent<ShieldEnd>().rotationSpeed = 90f;
        shield.AddComponent<PlayerShield>().shield = shieldPrefab;

        // A radius of 3 reaches bonuses and speed potions, the only layers Magnet collides with.
        var magnet = Child("Magnet", player, Magnet);
        var magnetCollider = magnet.AddComponent<CircleCollider2D>();
        magnetCollider.radius = 3f;
        magnetCollider.isTrigger = true;
        magnet.AddComponent<PlayerMagnet>().magnet = Host.Prefab("MagnetWave");

        // The ground: a contact spends a nest or ends the run.
        var ground = new GameObject("Ground");
        ground.layer = Ground;
        ground.transform.position = new Vector3(0, -8.5f, 0);
        // A 400x1 box at y -8.5 puts the ground's top edge at y -8.
        ground.AddComponent<BoxCollider2D>().size = new Vector2(400, 1);
        var death = ground.AddComponent<PlayerDeath>();
        death.explosionPrefab = Effect("Explosion");
        death.grave = Host.Prefab("Grave");
        // The grave prefab starts at y -10, below the ground's top edge.
        death.grave.transform.position = new Vector3(0, -10, 0);
        death.graveSpeed = 4f;
        death.nest = Host.Prefab("Nest");
        // The nest shares the Ground layer, so it meets the player like the ground does.
        death.nest.layer = Ground;
        death.nest.AddComponent<BoxCollider2D>().size = new Vector2(2, 1);
        death.nest.AddComponent<Animator>().AddEvent("hit", 0.5f, "DestroyNest");
        death.nest.AddComponent<Nest>();

        // The spawner and what it spawns.
        var spawnerObject = new GameObject("Spawner");
        spawnerObject.AddComponent<BoxCollider2D>().isTrigger = true;
        var spawner = spawnerObject.AddComponent<Spawner>();
        spawner.offsetFromRight = 3f;
        // Normal drop chances add to 40 + 30 + 30 = 100; in delayed mode 30 + 25 + 25 plus the
        // potion's 20 also make 100.
        spawner.obstacles = new[]
        {
            Obstacle("DeathObstacle", DeathObstacle, 40, 30),
            Obstacle("BumpObstacle", BumpObstacle, 30, 25),
            Obstacle("FireObstacle", FireObstacle, 30, 25),
        };
        // The speed potion has a drop chance of 0 in the normal list and appears only through the
        // delayed chances.
        spawner.delayedObstacles = new[] { Obstacle("SpeedPotion", SpeedPotion, 0, 20) };
        // The fire berry is not in the bonus list; FireController holds it, and its drop chance is
        // 0.
        var fireBerry = BonusPrefab("FireBerry", bonusEffect.TargetType.star, 0);
        var fireBonus = Drifter("FireBonus", Bonus);
        fireBonus.AddComponent<BonusChanceSetup>().dropChance = 20;
        var fireController = fireBonus.AddComponent<FireController>();
        fireController.bonus = fireBerry;
        fireController.destructionEffect = Effect("FireDestruction");
        fireController.destructionEffect.AddComponent<FireEffectFinish>();
        // Bonus chances add to 50 + 30 + 20 = 100.
        spawner.bonuses = new[]
        {
            BonusPrefab("Feather", bonusEffect.TargetType.feather, 50),
            BonusPrefab("Berry", bonusEffect.TargetType.star, 30),
            fireBonus,
        };

        // The HUD, the continue offer, the tap prompt, game over and evolution.
        var ui = Ui("GameCanvas", null, 960, 540, 1920, 1080);
        // GameMenu and GamePresenter share the canvas object.
        var menu = ui.AddComponent<GameMenu>();
        ui.AddComponent<GamePresenter>();
        ui.AddComponent<AdsScriptAppodeal>().AppId = "example-app-key";
        menu.fader = Fader(ui);
        var points = Ui("PointsCanvas", ui, 960, 540, 1920, 1080);
        menu.pointPanel = points;
        menu.featherText = Label("FeatherText", points, "0", 150, 1000);
        // The HUD starts transparent: the intro fades it in.
        menu.featherS = Layout(menu.featherText.gameObject, new Color(1, 1, 1, 0));
        menu.berriesText = Label("BerriesText", points, "0", 350, 1000);
        menu.berryS = Layout(menu.berriesText.gameObject, new Color(1, 1, 1, 0));

        var icons = Ui("IconsCanvas", ui, 960, 540, 1920, 1080);
        menu.iconsCanvas = icons;
        // Icons sit at x 1500, 1650 and 1800 on y 1000; each amount label is a child at x + 40, y
        // 960.
        menu.nestIcon = Icon("NestIcon", icons, 1500, out menu.nestAmountText);
        menu.shieldIcon = Icon("ShieldIcon", icons, 1650, out menu.shieldAmountText);
        menu.magnetIcon = Icon("MagnetIcon", icons, 1800, out menu.magnetAmountText);

        var continueCanvas = Ui("ContinueCanvas", ui, 960, 540, 1920, 1080);
        menu.continuePanel = Layout(Ui("ContinuePanel", continueCanvas, 960, 540, 600, 400), Color.white);
        menu.continueCountdown = Ui("ContinueCountdown", menu.continuePanel.gameObject, 960, 540, 200, 200).AddComponent<Image>();
        AddButton(Ui("Continue", menu.continuePanel.gameObject, 960, 400, 300, 100), menu, menu.ContinueButton);
        // The canvas is built active so its children can be created and wired, then hidden.
        continueCanvas.SetActive(false);
        var tapCanvas = Ui("TapCanvas", ui, 960, 540, 1920, 1080);
        menu.tapPanel = Layout(Label("TapPrompt", tapCanvas, "Tap!", 960, 700).gameObject, Color.white);
        tapCanvas.SetActive(false);

        menu.gameOverCanvas = Layout(Ui("GameOverCanvas", ui, 960, 540, 1920, 1080), Color.clear);
        var gameOver = menu.gameOverCanvas.gameObject;
        menu.levelStrip = Ui("LevelStrip", gameOver, 960, 800, 800, 40).AddComponent<Image>();
        menu.featherIcon = Layout(Ui("FeatherIcon", gameOver, 500, 800, 80, 80), Color.white);
        menu.berryIcon = Layout(Ui("BerryIcon", gameOver, 500, 600, 80, 80), Color.white);
        menu.gameOverBerryText = Label("GameOverBerryText", gameOver, "0", 700, 600);
        menu.gameOverTotalBerryText = Label("GameOverTotalBerryText", gameOver, "0", 1100, 600);
        var doublePoints = Ui("DoublePointsButton", gameOver, 800, 300, 300, 120);
        menu.doublePointsButton = AddButton(doublePoints, menu, menu.DoublePointsButton);
        menu.doublePointsButtonS = Layout(doublePoints, new Color(1f, 0.8f, 0.2f, 1f));
        var playAgain = Ui("PlayAgainButton", gameOver, 1200, 300, 300, 120);
        // Play again starts non-interactable, so the host's click command reports it until
        // something enables it.
        AddButton(playAgain, menu, () => menu.FadeToLevel(1)).interactable = false;
        menu.playAgainButton = Layout(playAgain, Color.white);
        // Scene 0 is the menu.
        AddButton(Ui("Menu", gameOver, 1600, 300, 200, 120), menu, () => menu.LoadScene(0));
        gameOver.SetActive(false);
        menu.featherEffect = UiMover("FeatherMover");
        menu.berryEffect = UiMover("BerryMover");
        menu.oneTransferTime = 0.3f;
        menu.pointsAnimationTime = 1f;
        // Timing and effect count for the game over point transfer.
        menu.pointAmountForEffect = 5;

        menu.evolutionCanvas = Layout(Ui("EvolutionCanvas", ui, 960, 540, 1920, 1080), Color.white);
        menu.evoPanel = Layout(Ui("EvoPanel", menu.evolutionCanvas.gameObject, 960, 540, 800, 800), Color.white);
        var evoCharacter = Ui("EvoCharacter", menu.evoPanel.gameObject, 960, 540, 300, 300);
        menu.evoCharacter = evoCharacter.AddComponent<Image>();
        evoCharacter.AddComponent<Animator>();
        menu.evoEffect = Effect("EvoEffect");
        menu.timeToShowCurrentLevel = 1f;
        menu.timeToShowEvo = 1f;
        // Evolution is built like the other overlays and hidden until used.
        menu.evolutionCanvas.gameObject.SetActive(false);

        // The intro: logo, start prompt and the start jump.
        var intro = ui.AddComponent<PlayerSetAndAnim>();
        intro.startAnim = new GameObject("Branch").AddComponent<Animator>();
        intro.pointsCanvas = points;
        intro.iconsCanvas = icons;
        intro.logo = Layout(Label("Logo", ui, "Bird", 960, 800).gameObject, Color.white);
        intro.start = Layout(Label("StartText", ui, "Tap to start", 960, 400).gameObject, Color.white);
        intro.info = Layout(Label("Info", ui, "Hold to fly", 960, 300).gameObject, Color.white);
        intro.camMover = mover;
        intro.offsetFromPlayer = 3f;
        intro.startOrtSize = 4f;
        intro.animSpeed = 1f;
        intro.startJumpCurve = Curve("StartJumpCurve", 4f, new Vector3(0, 0, 0), new Vector3(0, 3, 0));
        // Rises linearly from 4 at time 0 to 6 at time 1.
        intro.curveSpeed = AnimationCurve.Linear(0, 4, 1, 6);
        intro.timeToBreathe = 1f;
        intro.gameAnimation = new RuntimeAnimatorController();
        intro.level1NormalSprite = Art("level1");
        intro.level1FlapSprite = Arts("level1Flap", 3);
        intro.level2NormalSprite = Art("level2");
        intro.level2FlapSprite = Arts("level2Flap", 3);
        intro.level3NormalSprite = Art("level3");
        intro.level3FlapSprite = Arts("level3Flap", 3);
        intro.level4NormalSprite = Art("level4");
        intro.level4FlapSprite = Arts("level4Flap", 3);
        intro.level5NormalSprite = Art("level5");
        intro.level5FlapSprite = Arts("level5Flap", 3);
        intro.playerCon = controller;
        intro.anim = playerAnim;

        var helper = Ui("DropChanceText", ui, 200, 200, 400, 400);
        var chances = helper.AddComponent<DropChanceSetupHelper>();
        chances.text = helper.AddComponent<Text>();
        chances.levelSettings = Easy;
        // ConvertAll keeps the spawner's order, so chances.obstacles[i] belongs to
        // spawner.obstacles[i]; every bonus, including fireBonus, has a BonusChanceSetup.
        chances.obstacles = System.Array.ConvertAll(spawner.obstacles, o => o.GetComponent<ObstacleChanceSetup>());
        chances.delayedObstacles = System.Array.ConvertAll(spawner.delayedObstacles, o => o.GetComponent<ObstacleChanceSetup>());
        chances.bonuses = System.Array.ConvertAll(spawner.bonuses, o => o.GetComponent<BonusChanceSetup>());
        // The drop chance display is built but hidden.
        helper.SetActive(false);
    }

    static GameObject Child(string name, GameObject parent, int layer)
    {
        var child = new GameObject(name);
        child.layer = layer;
        // Passing false keeps the child's zero local position, so it sits exactly on its parent.
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    static GameObject Ui(string name, GameObject parent, float x, float y, float width, float height)
    {
        var go = new GameObject(name);
        var rect = go.AddComponent<RectTransform>();
        // SetParent without false keeps world position, so x and y set below are absolute,
        // whatever the parent.
        if (parent != null)
            rect.SetParent(parent.transform);
        rect.position = new Vector3(x, y, 0);
        rect.sizeDelta = new Vector2(width, height);
        return go;
    }

    static Text Label(string name, GameObject parent, string text, float x, float y)
    {
        // Every label is 300x80.
        var label = Ui(name, parent, x, y, 300, 80).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static SLayout Layout(GameObject go, Color color)
    {
        // Text is itself a Graphic, so a label gets no extra Image and keeps its text.
        if (go.GetComponent<Graphic>() == null)
            go.AddComponent<Image>();
        var layout = go.AddComponent<SLayout>();
        layout.color = color;
        return layout;
    }

    static GameObject Icon(string name, GameObject parent, float x, out Text amount)
    {
        // The icon image starts fully transparent.
        var icon = Layout(Ui(name, parent, x, 1000, 100, 100), new Color(1, 1, 1, 0)).gameObject;
        amount = Label(name + "Amount", icon, "0", x + 40, 960);
        return icon;
    }

    /// <summary>A UI button: a tap plays the click sound, then runs the handler.</summary>
    static Button AddButton(GameObject go, UIPresenter presenter, UnityAction handler)
    {
        var button = go.AddComponent<Button>();
        // The click listener is added first, so the click sound plays before the handler runs.
        button.onClick.AddListener(presenter.Click);
        button.onClick.AddListener(handler);
        // Rebuilding a scene overwrites the entries for same-named buttons with the new objects.
        Buttons[go.name] = button;
        return button;
    }

    static GameObject AdSlot(string name, GameObject parent, float x)
    {
        var slot = Ui(name, parent, x, 300, 280, 250);
        slot.AddComponent<Image>();
        return slot;
    }

    static GameObject Fader(GameObject parent)
    {
        var fader = Ui("Fader", parent, 960, 540, 1920, 1080);
        fader.AddComponent<Image>().color = Color.clear;
        // The fade image starts clear; the FadeOut clip gets an OnFadeComplete event at time 1,
        // handled on this object where LevelChanger is added.
        fader.AddComponent<Animator>().AddEvent("FadeOut", 1f, "OnFadeComplete");
        fader.AddComponent<LevelChanger>();
        return fader;
    }

    static GameObject UiMover(string name)
    {
        var prefab = Host.Prefab(name);
        prefab.AddComponent<RectTransform>();
        prefab.AddComponent<BonusMoverUI>().sprite = Art(name);
        return prefab;
    }

    static GameObject Effect(string name)
    {
        var effect = Host.Prefab(name);
        // Every effect is a particle prefab lasting 1 second.
        effect.AddComponent<ParticleSystem>().duration = 1f;
        return effect;
    }

    /// <summary>A spawned object: it drifts with BallonMover and meets others through its trigger.</summary>
    static GameObject Drifter(string name, int layer)
    {
        var prefab = Host.Prefab(name);
        prefab.layer = layer;
        prefab.AddComponent<SpriteRenderer>().sprite = Art(name);
        // A kinematic body with a trigger box reports contacts as triggers without any physics
        // response.
        prefab.AddComponent<Rigidbody2D>().isKinematic = true;
        var box = prefab.AddComponent<BoxCollider2D>();
        box.size = new Vector2(1, 1);
        box.isTrigger = true;
        var drift = prefab.AddComponent<BallonMover>();
        // Each drifter's vertical speed ranges from -0.2 to 0.2.
        drift.minVertSpeed = -0.2f;
        drift.maxVertSpeed = 0.2f;
        return prefab;
    }

    static GameObject Obstacle(string name, int layer, int dropChance, int withDelayedDropChance)
    {
        var prefab = Drifter(name, layer);
        // Only bump obstacles get an Animator.
        if (layer == BumpObstacle)
            prefab.AddComponent<Animator>();
        var chance = prefab.AddComponent<ObstacleChanceSetup>();
        chance.dropChance = dropChance;
        chance.withDelayedDropChance = withDelayedDropChance;
        return prefab;
    }

    static GameObject BonusPrefab(string name, bonusEffect.TargetType target, int dropChance)
    {
        var prefab = Drifter(name, Bonus);
        prefab.AddComponent<BonusChanceSetup>().dropChance = dropChance;
        var bonus = prefab.AddComponent<bonusEffect>();
        // Two frames, e.g. "Feather0" and "Feather1", shown for 0.1 each.
        bonus.sprites = Arts(name, 2);
        bonus.frameTime = 0.1f;
        bonus.timeToMove = 0.5f;
        bonus.effect = Effect(name + "Trail");
        bonus.targetType = target;
        return bonus.gameObject;
    }

    /// <summary>A curve prefab whose cursor stops at its end and carries an object along it.</summary>
    static GameObject Curve(string name, float speed, params Vector3[] points)
    {
        var prefab = Host.Prefab(name);
        var curve = prefab.AddComponent<BGCurve>();
        // Points lie in the XY plane, each with symmetric Bezier handles 0.5 to either side on x.
        curve.Mode2D = BGCurve.Mode2DEnum.XY;
        foreach (var point in points)
            curve.AddPoint(new BGCurvePoint(curve, point, BGCurvePoint.ControlTypeEnum.BezierSymmetrical,
                new Vector3(-0.5f, 0, 0), new Vector3(0.5f, 0, 0)));
        prefab.AddComponent<BGCcMath>().Fields = BGCurveBaseMath.Fields.PositionAndTangent;
        prefab.AddComponent<BGCcCursor>();
        var change = prefab.AddComponent<BGCcCursorChangeLinear>();
        change.Speed = speed;
        // Stop ends the cursor's movement at the last point instead of wrapping around.
        change.OverflowControl = BGCcCursorChangeLinear.OverflowControlEnum.Stop;
        prefab.AddComponent<BGCcCursorObjectTranslate>();
        prefab.AddComponent<BGCcCursorObjectRotate>();
        return prefab;
    }

    static AudioClip Clip(string name)
    {
        // 44100 samples at 44100 Hz on one channel make a one-second clip.
        return AudioClip.Create(name, 44100, 1, 44100, false);
    }

    static Sprite Art(string name)
    {
        // A 1x1 texture with its pivot at the centre.
        var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    static Sprite[] Arts(string name, int count)
    {
        var sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
            sprites[i] = Art(name + i);
        return sprites;
    }
}
