/*
 * Builds, in its constructor, every object the game's scripts look up: the main camera, one Game
 * object carrying the managers, the player, the track with two themes of prefab pieces, the level
 * map, the counter and HUD, booster buttons, flashing images, back-button menus and an inactive
 * autopilot. Objects built through Make are kept in objects under their name, which is how Program
 * finds targets for click, on and off; theme prefabs bypass Make and are not listed. The public
 * fields hand Show the components it reports. Positions and sizes are derived from SlotDistance,
 * the width of one lane.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Plugins.SmartLevelsMap.Scripts;

/// <summary>
/// Builds the scene that the game's scripts expect, as the game's scene would hold it, from the
/// game's real classes with blank art. The scripts wake at the first frame.
/// </summary>
public class Scene
{
    /// <summary>
    /// Lanes sit at x = -2, 0 and 2. The generator receives the same value, so the colliders and
    /// the lanes line up.
    /// </summary>
    public const float SlotDistance = 2f;

    /// <summary>
    /// Keyed by name; a later Make with the same name replaces the earlier entry.
    /// </summary>
    public readonly Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();
    public Camera mainCamera;
    public PlayerController player;
    public InfiniteObjectManager track;
    public MapInteraction map;
    public MapLevel[] levels;
    public BoosterButton[] boosters;
    public Image[] images;

    public Scene()
    {
        Host.Reset();
        Screen.width = 1080;
        Screen.height = 1920;
        // A fixed seed makes the generator's random picks of platforms, scenes and obstacle lanes
        // repeat from run to run.
        Random.InitState(7);
        // ProductManager spends from this balance. The Magnet's three levels cost 500 + 1200 +
        // 3000 = 4700, so all of them can be bought with 300 left.
        PlayerPrefs.SetInt("Coins", 5000);

        GameObject cameraObject = Make("Main Camera");
        cameraObject.tag = "MainCamera";
        // Set before the first frame, when CameraShake records this position as its rest position.
        cameraObject.transform.position = new Vector3(0f, 3f, -10f);
        mainCamera = cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<CameraShake>();
        GlowEffect glow = cameraObject.AddComponent<GlowEffect>();

        GameObject game = Make("Game");
        GameManager gameManager = game.AddComponent<GameManager>();
        GUIManager guiManager = game.AddComponent<GUIManager>();
        game.AddComponent<TimeEffectManager>();
        ProductManager products = game.AddComponent<ProductManager>();
        // These names must equal the booster buttons' product names, since ProductManager finds
        // products by m_name. The length of each cost array is that product's max level, 3 here.
        products.m_products = new[]
        {
            new Product { m_name = "Magnet", m_costs = new[] { 500, 1200, 3000 } },
            new Product { m_name = "Shield", m_costs = new[] { 800, 1600, 2400 } }
        };
        game.AddComponent<AdMobManager>();
        AndroidBackButton backButton = game.AddComponent<AndroidBackButton>();
        InputController input = game.AddComponent<InputController>();
        input.swipeToMoveHorizontally = true;
        input.enabled = false;

        GameObject playerObject = Make("Player");
        playerObject.tag = "Player";
        player = playerObject.AddComponent<PlayerController>();
        PlayerAnimation playerAnimation = playerObject.AddComponent<PlayerAnimation>();
        Animation clips = playerObject.AddComponent<Animation>();
        // The clip names come from PlayerAnimation's fields, which PlayerController plays on slide
        // and attack. The slide clip's 0.8 s matches PlayerController's default slideDuration.
        clips.AddClip(new AnimationClip { length = 0.8f }, playerAnimation.runSlideAnimationName);
        clips.AddClip(new AnimationClip { length = 0.5f }, playerAnimation.attackAnimationName);

        GameObject trackObject = Make("Track");
        AssetsUnlocker unlocker = trackObject.AddComponent<AssetsUnlocker>();
        track = trackObject.AddComponent<InfiniteObjectManager>();
        // The generator puts laid pieces under these three parents, and Show counts their
        // children.
        track.platformParent = Make("Platforms", trackObject);
        track.obstacleParent = Make("Obstacles", trackObject);
        track.sceneParent = Make("Scenes", trackObject);
        // PlayerController reads the generator's slotDistance as its lane width.
        trackObject.AddComponent<InfiniteObjectGenerator>().slotDistance = SlotDistance;
        trackObject.AddComponent<InfiniteObjectHistory>();
        unlocker.m_skyboxMat = new Material();
        unlocker.m_glowEffect = glow;
        // Two themes, whose order must match the map levels in MapLeveling.m_maps.
        unlocker.m_AssetsLevel = new[] { Theme(1, new Color(0.5f, 0.7f, 0.9f)), Theme(2, new Color(0.9f, 0.5f, 0.3f)) };

        // The map object built here is handed to both the back button and the GUI manager, which
        // show and hide it.
        BuildMap(backButton, guiManager);

        GameObject counterObject = Make("Counter");
        CounterBehavior counter = counterObject.AddComponent<CounterBehavior>();
        // The end event calls onEnd on the counter object when the 3 s clip finishes.
        Clip(counterObject, "Count", 3f, "onEnd");
        GameObject hud = Make("HUD");
        Clip(hud, "HudShow", 0.5f, null);
        // The counter's UIPlayAnimation targets the HUD's clip, not its own.
        counterObject.AddComponent<UIPlayAnimation>().target = hud.GetComponent<Animation>();
        // GameManager.startGame starts the run through this counter.
        gameManager.m_counter = counter;

        boosters = new[] { Booster("Magnet"), Booster("Shield") };
        images = new[] { Make("Image 1").AddComponent<Image>(), Make("Image 2").AddComponent<Image>() };
        FlashGUIImage flash = Make("Flash").AddComponent<FlashGUIImage>();
        flash.targetImages = images;
        flash.timeOn = 0.5f;
        flash.timeOff = 0.3f;
        flash.colorOn = new Color(1f, 1f, 1f);
        flash.colorOff = new Color(1f, 0f, 0f);
        // Made inactive, so VolumeOff does not wake with the rest on the first frame.
        Make("SoundOff").AddComponent<VolumeOff>().gameObject.SetActive(false);

        backButton.m_endGame = Menu("End Game");
        backButton.m_options = Menu("Options");
        backButton.m_pause = Menu("Pause");
        backButton.m_resume = Menu("Resume");

        BuildAutopilot();
    }

    /// <summary>
    /// Creates an object, optionally as a child placed at its parent's origin, and registers it
    /// under its name.
    /// </summary>
    public GameObject Make(string name, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            // Assigning parent keeps the world position, so localPosition is reset to put the
            // child on the parent.
            go.transform.parent = parent.transform;
            go.transform.localPosition = Vector3.zero;
        }
        objects[name] = go;
        return go;
    }

    /// <summary>
    /// Puts the object on the named layer and adds a box collider, returning the collider so that
    /// callers can make it a trigger.
    /// </summary>
    static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, string layer = "Default")
    {
        go.layer = LayerMask.NameToLayer(layer);
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        return box;
    }

    /// <summary>
    /// Adds an Animation holding one clip of the given length and sets it as the default clip. A
    /// non-null endEvent calls that method on the object at the clip's last moment. For example,
    /// Clip(hud, "HudShow", 0.5f, null) gives a 0.5 s clip with no event.
    /// </summary>
    static Animation Clip(GameObject go, string name, float length, string endEvent)
    {
        AnimationClip clip = new AnimationClip { length = length };
        if (endEvent != null)
            clip.AddEvent(new AnimationEvent { time = length, functionName = endEvent });
        Animation animation = go.AddComponent<Animation>();
        animation.AddClip(clip, name);
        animation.clip = clip;
        return animation;
    }

    /// <summary>
    /// A menu starts inactive, with a 0.3 s show clip that its UIPlayAnimation targets.
    /// </summary>
    GameObject Menu(string name)
    {
        GameObject menu = Make(name);
        menu.AddComponent<UIPlayAnimation>().target = Clip(menu, name + " Show", 0.3f, null);
        menu.SetActive(false);
        return menu;
    }

    /// <summary>
    /// Makes templates for Instantiate. They are built with new GameObject rather than Make, so
    /// they stay out of objects, and they are passed to Host.Prefab before the component is added.
    /// </summary>
    static T Prefab<T>(string name, string layer) where T : InfiniteObject, new()
    {
        GameObject go = new GameObject(name);
        go.layer = LayerMask.NameToLayer(layer);
        Host.Prefab(go);
        return go.AddComponent<T>();
    }

    static PlatformObject Platform(string name)
    {
        PlatformObject platform = Prefab<PlatformObject>(name, "Default");
        // The top face is at y = 0. The width of 3 × SlotDistance = 6 covers the lanes at -2, 0
        // and 2 with 1 to spare on each side. The generator takes the 10 along z as the platform's
        // length.
        Box(platform.gameObject, new Vector3(0f, -0.5f, 0f), new Vector3(3f * SlotDistance, 1f, 10f));
        return platform;
    }

    static ObstacleObject Obstacle(string name, E_ObstacleType type)
    {
        ObstacleObject obstacle = Prefab<ObstacleObject>(name, "Obstacle");
        obstacle.obstacleType = type;
        return obstacle;
    }

    /// <summary>
    /// A theme's pieces: a plain, a turn and a coin platform, an obstacle of each type (the Duck
    /// one with its collider on an ObstacleTrigger child) and a tree.
    /// </summary>
    static AssetsEnvironement Theme(int index, Color fog)
    {
        PlatformObject turn = Platform("Turn Platform " + index);
        turn.isTurnPlatform = true;
        PlatformObject coinPlatform = Platform("Coin Platform " + index);
        GameObject coin = new GameObject("Coin");
        coin.transform.parent = coinPlatform.transform;
        // The coin sits over the right lane (x = 2), 0.5 above the platform's top.
        coin.transform.localPosition = new Vector3(SlotDistance, 0.5f, 0f);
        Box(coin, Vector3.zero, new Vector3(0.5f, 0.5f, 0.5f)).isTrigger = true;
        coin.AddComponent<CoinObject>();

        ObstacleObject jump = Obstacle("Jump Obstacle " + index, E_ObstacleType.Jump);
        // Spans heights 0 to 0.5.
        Box(jump.gameObject, new Vector3(0f, 0.25f, 0f), new Vector3(1.5f, 0.5f, 0.5f), "Obstacle");
        ObstacleObject duck = Obstacle("Duck Obstacle " + index, E_ObstacleType.Duck);
        GameObject trigger = new GameObject("Trigger");
        trigger.transform.parent = duck.transform;
        // The collider spans heights 1 to 2 and sits on a child, leaving the space below it open.
        // ObstacleTrigger marks that the ObstacleObject is on the parent.
        Box(trigger, new Vector3(0f, 1.5f, 0f), new Vector3(1.5f, 1f, 0.5f), "Obstacle");
        trigger.AddComponent<ObstacleTrigger>();
        ObstacleObject big = Obstacle("Big Obstacle " + index, E_ObstacleType.Big);
        // Spans heights 0 to 3, too tall to jump over with the default jumpHeight of 2.
        Box(big.gameObject, new Vector3(0f, 1.5f, 0f), new Vector3(1.5f, 3f, 1f), "Obstacle");

        // The generator's queue hands out obstacles in this order: jump, duck, big, then again.
        return new AssetsEnvironement
        {
            m_platformObject = new[] { Platform("Platform " + index), turn, coinPlatform },
            m_obstacleObject = new[] { jump, duck, big },
            m_sceneObject = new[] { Prefab<SceneObject>("Tree " + index, "Default") },
            m_skybox = new Texture2D(1, 1) { name = "Sky " + index },
            m_fogColor = fog
        };
    }

    /// <summary>
    /// The map, far to the side of the track: a tall background and two levels under its own
    /// camera, all on layer 5, the avatar with its trail, and the clip that the back key plays.
    /// </summary>
    void BuildMap(AndroidBackButton backButton, GUIManager guiManager)
    {
        GameObject cameraObject = Make("Map Camera");
        // At x = 100 the map's camera and objects are well away from the track near x = 0.
        cameraObject.transform.position = new Vector3(100f, 0f, -10f);
        Camera mapCamera = cameraObject.AddComponent<Camera>();

        GameObject mapObject = Make("Map");
        mapObject.transform.position = new Vector3(100f, 0f, 0f);
        GameObject background = Make("Background", mapObject);
        // The background, 4 wide and 30 tall on the UI layer, becomes MapInteraction's map
        // collider.
        BoxCollider mapCollider = Box(background, Vector3.zero, new Vector3(4f, 30f, 0.1f), "UI");

        levels = new MapLevel[2];
        MapLeveling leveling = mapObject.AddComponent<MapLeveling>();
        leveling.m_maps = new Maps[2];
        for (int i = 0; i < 2; ++i)
        {
            GameObject level = Make("Level " + (i + 1), mapObject);
            // Levels sit at local heights -12 and -6 (for i = 0 and 1), 0.5 nearer the camera than
            // the background.
            level.transform.localPosition = new Vector3(0f, -12f + 6f * i, -0.5f);
            Box(level, Vector3.zero, new Vector3(1f, 1f, 0.1f), "UI");
            levels[i] = level.AddComponent<MapLevel>();
            // Index i must be the theme's index in AssetsUnlocker, since
            // MapLeveling.PlayerArrayLevel returns this position.
            leveling.m_maps[i] = new Maps { m_map = levels[i] };
        }
        GameObject avatar = Make("Avatar", mapObject);
        // The avatar starts at Level 1's height, 1 in front of the background.
        avatar.transform.localPosition = new Vector3(0f, -12f, -1f);
        avatar.AddComponent<TrailRenderer>();

        EndResetAnim reset = mapObject.AddComponent<EndResetAnim>();
        reset.m_GameOver = Make("Game Over", mapObject).AddComponent<UISprite>();
        reset.m_GameOverShadow = Make("Game Over Shadow", mapObject).AddComponent<UISprite>();
        reset.m_Map = Make("Map Title", mapObject).AddComponent<UISprite>();
        reset.m_MapShadow = Make("Map Title Shadow", mapObject).AddComponent<UISprite>();
        reset.m_endGameR = Make("End Game Panel", mapObject).AddComponent<UIPanel>();
        reset.m_MapR = Make("Map Panel", mapObject).AddComponent<UIPanel>();
        // When the 0.5 s clip ends, it calls OnMapEndAnimations on the map object.
        mapObject.AddComponent<UIPlayAnimation>().target = Clip(mapObject, "Map Show", 0.5f, "OnMapEndAnimations");

        map = mapObject.AddComponent<MapInteraction>();
        map.m_renderCam = mapCamera;
        map.m_mapLeveling = leveling;
        map.m_mapCollider = mapCollider;
        map.m_mapSystemTr = mapObject.transform;
        map.m_avatar = avatar.transform;
        backButton.m_map = mapObject;
        guiManager.m_map = mapObject;
    }

    BoosterButton Booster(string product)
    {
        // Gives names such as MagnetBooster, with children Progress Magnet and Price Magnet whose
        // sprite and label Show reads.
        GameObject go = Make(product + "Booster");
        BoosterButton booster = go.AddComponent<BoosterButton>();
        booster.m_productName = product;
        booster.m_progressBar = Make("Progress " + product, go).AddComponent<UISprite>();
        booster.m_priceLabel = Make("Price " + product, go).AddComponent<UILabel>();
        return booster;
    }

    /// <summary>
    /// The autopilot, inactive at start, with a detector over each lane from the player forward.
    /// </summary>
    void BuildAutopilot()
    {
        GameObject go = Make("Autopilot");
        Autopilot autopilot = go.AddComponent<Autopilot>();
        DetectorTrigger[] detectors = new DetectorTrigger[3];
        // slot runs -1, 0, 1, and detectors[slot + 1] stores the detectors at indices 0, 1 and 2,
        // left to right.
        for (int slot = -1; slot <= 1; ++slot)
        {
            // Each box sits over its lane at x = slot × 2 and spans z 0 to 20 ahead and heights 0
            // to 2. Its width of 1.6 leaves 0.4 between neighbouring boxes.
            GameObject lane = Make("Detector " + (SlotPosition)slot, go);
            // Raycasts pass through the detectors, as they would through a trigger zone.
            Box(lane, new Vector3(slot * SlotDistance, 1f, 10f), new Vector3(SlotDistance * 0.8f, 2f, 20f), "Ignore Raycast").isTrigger = true;
            detectors[slot + 1] = lane.AddComponent<DetectorTrigger>();
            detectors[slot + 1].m_slot = (SlotPosition)slot;
        }
        autopilot.m_detectorLeft = detectors[0];
        autopilot.m_detectorMiddle = detectors[1];
        autopilot.m_detectorRight = detectors[2];
        // Deactivated after setup, so the Autopilot and its detectors do not wake on the first
        // frame.
        go.SetActive(false);
    }
}
