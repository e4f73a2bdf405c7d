// Does Unity's part of loading the game's scene: creates its objects, components, Inspector values
// and UnityEvent wiring in code, as the scene file would. Roots stay inactive while built, then are
// activated in order (LevelManager before anything that reads Level.current).
using System.Collections.Generic;
using Hovel;
using Seltevex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Build creates every top-level object through Root, which registers it in roots and leaves it
/// inactive, so components added afterwards are not woken while their Inspector fields and
/// listeners are filled in. Children made by Child are not registered; they keep their own active
/// flag on and come alive with their root. The prefab templates hang under a root that is dropped
/// from roots, so they are never activated. The last step activates the roots in the order they
/// were created.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Top-level objects in creation order; only Root adds to it, and only the final loop of Build
    /// reads it.
    /// </summary>
    static readonly List<GameObject> roots = new List<GameObject>();

    public static void Build()
    {
        // Cleared first so that a repeated Build activates only the objects it creates itself.
        roots.Clear();
        var camera = Root("MainCamera", new Vector3(0, 0, -10)).AddComponent<Camera>();
        camera.tag = "MainCamera";
        camera.backgroundColor = new Color(0.1f, 0.1f, 0.2f);
        Root("EventSystem").AddComponent<EventSystem>();

        var bundle = Root("BundleManager").AddComponent<BundleManager>();
        bundle.bundleName = "Archery";
        bundle.bundleVersion = "1.2.0";
        bundle.bundleIdentifier = "com.example.archery";
        Root("GoogleAnalytics").AddComponent<GoogleAnalytics>().trackingIdAndroid = "UA-00000000-1";
        Root("Analytics").AddComponent<AnalyticsManager>();
        Root("FirebaseAnalytics").AddComponent<FirebaseAnalytics>();
        var remoteConfig = Root("RemoteConfig").AddComponent<RemoteConfig>();
        remoteConfig.debugMode = true;
        Root("LogEventOnGameOver").AddComponent<LogEventOnGameOver>();
        var button = Root("Button").AddComponent<UIButtonLogEvent>();
        button.category = "UI";
        button.action = "Click";
        button.label = "Play";
        button.value = 1;

        var adManager = Root("AdManager").AddComponent<AdManager>();
        adManager.enableAds = true;
        adManager.cacheInterstitialOnStart = true;
        // Each network sits on its own child of the AdManager object and, like every child here,
        // wakes only when AdManager's root is activated.
        var adMob = Child(adManager.gameObject, "Prime31AdMobNetwork").AddComponent<Prime31AdMobNetwork>();
        adMob.AndroidBannerId = "ca-app-pub-0000000000000000/1111111111";
        adMob.AndroidInterstitialId = "ca-app-pub-0000000000000000/2222222222";
        adMob.enableBanner = true;
        adMob.priority = 2;
        adMob.showInterstitialOnApplicationPause = true;
        var chartboost = Child(adManager.gameObject, "Prime31ChartboostNetwork").AddComponent<Prime31ChartboostNetwork>();
        chartboost.AndroidAppId = "000000000000000000000001";
        chartboost.AndroidSignature = "0000000000000000000000000000000000000001";
        chartboost.showInterstitialOnEscape = true;
        Child(adManager.gameObject, "AdMobNetwork").AddComponent<AdMobNetwork>();
        Child(adManager.gameObject, "ChartboostNetwork").AddComponent<ChartboostNetwork>();

        Root("GameServices").AddComponent<GameServicesManager>();
        Root("AchievementManager").AddComponent<AchievementManager>();

        var levelManager = Root("LevelManager");
        // The Level child is made before LevelManager is added to its parent; nothing wakes yet
        // because the root is still inactive.
        var level = Child(levelManager, "Level").AddComponent<Level>();
        levelManager.AddComponent<LevelManager>();
        level.id = "1";
        level.name = "Level 1";
        level.sceneName = "Game";
        level.loadOnStart = true;
        level.playOnLoaded = true;
        level.levelFailedDelay = 1;
        level.levelSucceededDelay = 1;
        // No line here adds a Leaderboard, so GetComponent returns whatever Leaderboard the Level
        // object already holds, for instance one brought in through RequireComponent when Level
        // was added.
        var leaderboard = level.GetComponent<Leaderboard>();
        leaderboard.id = "best_score";
        leaderboard.name = "Best Score";
        level.gameObject.AddComponent<GameServicesLeaderboard>();
        // OnFinished gets three listeners in all: marking the level completed, showing an
        // interstitial, and, further down, showing the game-over panel.
        level.OnFinished.AddListener(() => level.SetCompleted(true));
        level.OnFinished.AddListener(adManager.ShowInterstitial);

        var achievements = Root("Achievements");
        // Each achievement is its own child of the Achievements root with one setting: score 20, 3
        // games played, game over at 7, double score 10, or the level to complete.
        Achievement<AchievementScore>(achievements, "achievement_score_20").score = 20;
        Achievement<AchievementGamesPlayed>(achievements, "achievement_games_played_3").gamesPlayed = 3;
        Achievement<AchievementGameOverAt>(achievements, "achievement_game_over_at_7").gameOverAt = 7;
        Achievement<AchievementDoubleScore>(achievements, "achievement_double_score_10").score = 10;
        Achievement<AchievementLevelCompleted>(achievements, "achievement_level_1_completed").level = level;

        Label("ScoreText", UILevelText.Action.Score, "");
        Label("LastScoreText", UILevelText.Action.LastScore, "Last ");
        Label("BestScoreText", UILevelText.Action.BestScore, "Best ");

        var prefabs = Root("Prefabs");
        // Taken out of roots, so the final loop never activates it: the arrow, target, apple and
        // points templates below stay inactive, and none of their components wakes.
        roots.Remove(prefabs);
        var gameManager = Root("GameManager").AddComponent<GameManager>();
        gameManager.camera = camera;
        gameManager.colors = new List<Color> { new Color(0.2f, 0.6f, 0.9f), new Color(0.3f, 0.7f, 0.5f), new Color(0.9f, 0.7f, 0.3f),
            new Color(0.9f, 0.5f, 0.3f), new Color(0.8f, 0.3f, 0.5f), new Color(0.5f, 0.3f, 0.8f) };
        gameManager.targetPrefab = TargetPrefab(prefabs);
        gameManager.applePrefab = ApplePrefab(prefabs);
        gameManager.pointsPrefab = Child(prefabs, "Points");
        // The Text goes on the same object as Points and is handed to it directly.
        gameManager.pointsPrefab.AddComponent<Points>().text = gameManager.pointsPrefab.AddComponent<Text>();

        var bow = Root("Bow", new Vector3(-6, 0, 0)).AddComponent<Bow>();
        bow.bowString = Child(bow.gameObject, "BowString");
        bow.bowString.AddComponent<LineRenderer>();
        bow.helper = Child(bow.gameObject, "Helper").AddComponent<LineRenderer>();
        bow.helper.enabled = false;
        bow.arrowPrefab = ArrowPrefab(prefabs);

        // In front of the field, so that rays from the camera meet it first.
        var touchArea = Root("TouchArea", new Vector3(0, 0, -5));
        // The box is 40 by 20 units and 0.1 deep around the object, so it spans x −20 to 20 and y
        // −10 to 10.
        touchArea.AddComponent<BoxCollider>().size = new Vector3(40, 20, 0.1f);
        var touch = touchArea.AddComponent<TouchInput>();
        // Each phase of a touch is forwarded to the matching Bow method.
        touch.touchStarted.AddListener(bow.TouchStarted);
        touch.touchUpdated.AddListener(bow.TouchUpdated);
        touch.touchEnded.AddListener(bow.TouchEnded);

        // Below and beside the field: an arrow that reaches it missed.
        var missZone = Root("MissZone");
        missZone.tag = "Target";
        // Tagged like the target rings but flagged gameOver. One object carries two boxes: a floor
        // 40 wide whose top is at y −6 (centre −7, height 2), and a wall from x 10 to 12 and from
        // y −10 to 10.
        missZone.AddComponent<Target>().gameOver = true;
        Box(missZone, new Vector3(0, -7, 0), new Vector3(40, 2, 2));
        Box(missZone, new Vector3(11, 0, 0), new Vector3(2, 20, 2));

        var lives = Root("Lives").AddComponent<LifeManager>();
        var livesUI = lives.gameObject.AddComponent<LifeManagerUI>();
        livesUI.lifeManager = lives;
        livesUI.currentLivesText = Child(lives.gameObject, "LivesText").AddComponent<Text>();
        livesUI.timeRemainingText = Child(lives.gameObject, "LivesTimeText").AddComponent<Text>();
        // LifeManager's onUpdated event calls UpdateUI on the UI component beside it.
        lives.onUpdated.AddListener(livesUI.UpdateUI);

        Panel("MainMenu").showOnStart = true;
        Panel("PauseMenu").showOnPause = true;
        var gameOverMenu = Panel("GameOverMenu");
        // Only the game-over panel gets MenuPanelOptions, with a delay of 1; it is shown through
        // the OnFinished listener added next.
        gameOverMenu.gameObject.AddComponent<MenuPanelOptions>().delay = 1;
        level.OnFinished.AddListener(gameOverMenu.Show);

        var background = Root("Background");
        background.AddComponent<Image>();
        background.AddComponent<ImageColor>().target = camera.gameObject;
        // The Bow root sits at y 0, so the shadow's local y of −4.5 is also its world height, the
        // same value given to Shadow.y.
        Child(bow.gameObject, "BowShadow", new Vector3(0, -4.5f, 0)).AddComponent<Shadow>().y = -4.5f;
        var risingText = Root("RisingText", new Vector3(0, 3, 0));
        risingText.AddComponent<Renderer>();
        risingText.AddComponent<RisingText>();
        var logo = Root("Logo").AddComponent<PlayAnimationOnStart>();
        logo.animation = logo.gameObject.AddComponent<Animation>();
        logo.clip = new AnimationClip { name = "LogoIntro" };
        logo.delay = 0.5f;
        var storeBadge = Root("StoreBadge").AddComponent<ActivateOS>();
        storeBadge.target = Child(storeBadge.gameObject, "GooglePlayBadge");
        // The badge child is switched off itself, so it stays inactive even after its root is
        // activated.
        storeBadge.target.SetActive(false);
        Root("Persistent").AddComponent<DontDestroyOnLoad>();
        Root("UIasd").AddComponent<UIasd>();

        // Activating a root also activates those children whose own flag is on. The order follows
        // the Root calls, so the camera comes first and UIasd last.
        foreach (var root in roots) root.SetActive(true);
    }

    /// <summary>A menu panel whose Animator takes its Show and Hide triggers; its raycaster takes clicks.</summary>
    static MenuPanel Panel(string name)
    {
        var panel = Root(name);
        panel.AddComponent<Animator>();
        panel.AddComponent<GraphicRaycaster>();
        return panel.AddComponent<MenuPanel>();
    }

    static T Achievement<T>(GameObject parent, string id) where T : AchievementMono
    {
        var achievement = Child(parent, typeof(T).Name).AddComponent<T>();
        achievement.id = id;
        achievement.name = id;
        return achievement;
    }

    /// <summary>
    /// An object may hold several boxes; MissZone uses two.
    /// </summary>
    static BoxCollider Box(GameObject go, Vector3 center, Vector3 size)
    {
        var box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        return box;
    }

    static GameObject ArrowPrefab(GameObject prefabs)
    {
        var arrow = Child(prefabs, "Arrow").AddComponent<Arrow>();
        // The arrow's box is 1 long and centred 0.8 ahead, so it spans x 0.3 to 1.3 and ends where
        // the ArrowHead child sits.
        arrow.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        Box(arrow.gameObject, new Vector3(0.8f, 0, 0), new Vector3(1, 0.1f, 1));
        arrow.spriteRenderer = arrow.gameObject.AddComponent<SpriteRenderer>();
        arrow.arrowHead = Child(arrow.gameObject, "ArrowHead", new Vector3(1.3f, 0, 0));
        arrow.spriteRendererArrowHead = arrow.arrowHead.AddComponent<SpriteRenderer>();
        return arrow.gameObject;
    }

    /// <summary>Rings tagged Target, 10 in the middle, then 5, then 1, that play one emitter.</summary>
    static GameObject TargetPrefab(GameObject prefabs)
    {
        var target = Child(prefabs, "Target");
        var emitter = Child(target, "Emitter").AddComponent<ParticleSystem>();
        // All three rings are centred on the target with heights 0.5, 1.5 and 2.5, so their boxes
        // nest: a point 0.5 above the centre lies inside the 5 and 1 rings but not the 10.
        foreach (int score in new[] { 10, 5, 1 })
        {
            var ring = Child(target, "Ring" + score);
            ring.tag = "Target";
            var t = ring.AddComponent<Target>();
            t.score = score;
            t.emitter = emitter;
            Box(ring, Vector3.zero, new Vector3(1, score == 10 ? 0.5f : score == 5 ? 1.5f : 2.5f, 1));
        }
        return target;
    }

    static GameObject ApplePrefab(GameObject prefabs)
    {
        var apple = Child(prefabs, "Apple").AddComponent<Apple>();
        // Body and leaf each get a SpriteFadeOut with its own SpriteRenderer, and both are listed
        // in the Apple's fadeOuts.
        foreach (var part in new[] { "AppleBody", "AppleLeaf" })
        {
            var fadeOut = Child(apple.gameObject, part).AddComponent<SpriteFadeOut>();
            fadeOut.sprite = fadeOut.gameObject.AddComponent<SpriteRenderer>();
            apple.fadeOuts.Add(fadeOut);
        }
        return apple.gameObject;
    }

    static GameObject Root(string name, Vector3 position = default)
    {
        var go = new GameObject(name);
        // Deactivated before any component is added. AddComponent wakes a component only on an
        // active object, so every field set afterwards is in place when the final loop activates
        // the root.
        go.SetActive(false);
        go.transform.position = position;
        roots.Add(go);
        return go;
    }

    static GameObject Child(GameObject parent, string name, Vector3 localPosition = default)
    {
        var go = new GameObject(name);
        // The parent is set first, which keeps the new object's world position at the origin, and
        // localPosition then overrides it. The child's own active flag stays on, so it follows its
        // root.
        go.transform.parent = parent.transform;
        go.transform.localPosition = localPosition;
        return go;
    }

    static UILevelText Label(string name, UILevelText.Action action, string prefix)
    {
        var go = Root(name);
        go.AddComponent<Text>();
        var label = go.AddComponent<UILevelText>();
        label.action = action;
        label.prefix = prefix;
        return label;
    }
}
