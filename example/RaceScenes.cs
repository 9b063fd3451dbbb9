/*
 * Builds the race's loading scene and the race scene. Small builders make prefab parts: road
 * pieces, traffic, the player cars and police cars. CarBody and CarParts give player and police
 * cars the same body, wheel and effect children. GameScene puts the main camera's scripts on one
 * object: CameraControl, GroundGenerator and PlayGameLogics. It fills their fields with those
 * prefabs, the lights and the effects. It then builds the HUD, results, pause, resume and settings
 * menus, each inactive, and hands their objects to PlayGameLogics. Each prefab goes through
 * Engine.MakePrefab, and the returned object is what the scripts' fields hold.
 */
using System;
using UnityEngine;

static partial class Scenes
{
    /// <summary>
    /// Handed to the loading script through tipTexts; tipText itself starts empty.
    /// </summary>
    static readonly string[] tips =
    {
        "Overtake cars closely above 150 km/h to earn bonus credits.",
        "Drive on the opposite side in two-way mode to earn more.",
        "Ram police cars at speed to eliminate them, but do not stop beside one.",
        "Upgrade speed, brake and maneuver in the garage.",
    };

    static void GameSceneLoading()
    {
        // The field names are the loading script's own, spelling included.
        var loading = Obj("GameSceneLoading").AddComponent<GameSceneLoading>();
        loading.proccessIcon = Obj("proccessIcon").transform;
        loading.loadingText = GuiText("loadingText", "Loading...");
        loading.tipTitleText = GuiText("tipTitleText", "TIP");
        loading.tipText = GuiText("tipText", "");
        loading.tipTexts = tips;
    }

    /// <summary>A straight road piece, 609 long and centred on its origin, with tall side barriers.
    /// The generator turns each piece by 180 degrees, so the left barrier is built on +x.</summary>
    static GameObject RoadPiece(string name)
    {
        var road = Obj(name);
        road.AddComponent<PlaceControl>();
        // The ground is 40 wide, 609 long and 1 thick. It is centred at y -0.5, so its top face is
        // at y 0.
        Box(Obj("ground", road.transform), new Vector3(0, -0.5f, 0), new Vector3(40, 1, 609));
        // Both barriers share this layer; their tags tell left from right.
        int sideBarrier = LayerMask.NameToLayer("sideBarrier");
        var left = Obj("leftBarrier", road.transform, 10.1f);
        left.tag = "leftSideBarrier";
        left.layer = sideBarrier;
        // A barrier box is 1 thick and 30 tall, centred at y 15, so it stands from y 0 to 30. At x
        // ±10.1 the inner faces are at ±9.6, which leaves 19.2 of road between them.
        Box(left, new Vector3(0, 15, 0), new Vector3(1, 30, 609));
        var right = Obj("rightBarrier", road.transform, -10.1f);
        right.tag = "rightSideBarrier";
        right.layer = sideBarrier;
        Box(right, new Vector3(0, 15, 0), new Vector3(1, 30, 609));
        return Engine.MakePrefab(road);
    }

    static GameObject Traffic(string name, bool big, float cruiseSpeed)
    {
        var car = Obj(name);
        car.tag = "vehicle";
        // Big and small traffic get separate layers, and their masses are 80 and 40.
        car.layer = LayerMask.NameToLayer(big ? "bigVehicle" : "vehicle");
        car.AddComponent<Rigidbody>().mass = big ? 80 : 40;
        // Both sizes sit 0.2 above the origin. The big box is 2.8 tall, centred at 1.6, and the
        // small one is 1.6 tall, centred at 1.
        Box(car, new Vector3(0, big ? 1.6f : 1, 0), big ? new Vector3(2.4f, 2.8f, 8) : new Vector3(2, 1.6f, 4.4f));
        // Each prefab keeps its own cruise speed, from 14 for the bus to 20 for the sedan.
        car.AddComponent<VehicleControl>().cruiseSpeed = cruiseSpeed;
        return Engine.MakePrefab(car);
    }

    static Transform CarBody(GameObject car, out Transform shadow, out Transform[] wheels)
    {
        // The body is raised 0.3. The shadow is a child of the car and not of the body, so it does
        // not follow the body's own offset.
        var body = Obj("carBody", car.transform, 0, 0.3f);
        body.AddComponent<Renderer>();
        var shade = Obj("shadow", car.transform);
        shade.AddComponent<Renderer>();
        shadow = shade.transform;
        // The order is front-right, front-left, rear-right, rear-left, and CarParts reads the
        // array by that index. The wheels sit at x ±0.8 and z ±1.3, 0.1 above the body, so 0.4
        // above the car's origin.
        wheels = new[] { Obj("frWheel", body.transform, 0.8f, 0.1f, 1.3f).transform, Obj("flWheel", body.transform, -0.8f, 0.1f, 1.3f).transform,
            Obj("rrWheel", body.transform, 0.8f, 0.1f, -1.3f).transform, Obj("rlWheel", body.transform, -0.8f, 0.1f, -1.3f).transform };
        return body.transform;
    }

    /// <summary>The body, wheels and effects that the player's and the police car's scripts name alike.</summary>
    static void CarParts(dynamic control, GameObject car)
    {
        Transform shadow;
        Transform[] wheels;
        control.carBody = CarBody(car, out shadow, out wheels);
        control.shadow = shadow;
        control.frWheel = wheels[0];
        // The field is named flWeel, and the assignment has to use that spelling.
        control.flWeel = wheels[1];
        control.rrWheel = wheels[2];
        control.rlWheel = wheels[3];
        // The wheel colliders hang from the car root and not the body, at the same x and z as the
        // visible wheels. At height 0.4 with radius 0.4, their lowest point is the car's origin,
        // and their centres match the visible wheels' height.
        control.frWheelCollider = Wheel("frWheelCollider", car.transform, 0.8f, 1.3f);
        control.flWheelCollider = Wheel("flWheelCollider", car.transform, -0.8f, 1.3f);
        control.rrWheelCollider = Wheel("rrWheelCollider", car.transform, 0.8f, -1.3f);
        control.rlWheelCollider = Wheel("rlWheelCollider", car.transform, -0.8f, -1.3f);
        control.LF_smoke = Particles("LF_smoke", car.transform);
        control.RF_smoke = Particles("RF_smoke", car.transform);
        control.RL_smoke = Particles("RL_smoke", car.transform);
        control.RR_smoke = Particles("RR_smoke", car.transform);
        control.FL_water = Particles("FL_water", car.transform);
        control.FR_water = Particles("FR_water", car.transform);
        control.RL_water = Particles("RL_water", car.transform);
        control.RR_water = Particles("RR_water", car.transform);
    }

    static GameObject PlayerCar(int i, GameObject popup, GameObject spark, GameObject explosion, GameObject smallExplosion)
    {
        // Index i gives the names playerCar1, playerCar2 and so on, and carIndex keeps the
        // zero-based index.
        var car = Obj("playerCar" + (i + 1));
        car.tag = "Player";
        car.layer = LayerMask.NameToLayer("player");
        car.AddComponent<Rigidbody>().mass = 20;
        // The collision box spans y 0.3 to 1.7 and is 4.4 long.
        Box(car, new Vector3(0, 1, 0), new Vector3(2, 1.4f, 4.4f));
        // The trigger is 8 wide against the car's 2, so it reaches 3 past each side and covers
        // cars driving alongside.
        Box(Obj("overtakeTrigger", car.transform), new Vector3(0, 1, 0), new Vector3(8, 2, 5), true);
        var control = car.AddComponent<PlayerCarControl>();
        control.carIndex = i;
        control.flyingScoreTextPrefab = popup;
        control.sparkEffectPrefab = spark;
        control.carExplosionEffectPrefab = explosion;
        control.smallExplosionEffectPrefab = smallExplosion;
        // Runs after the prefab fields are set, so the body, wheels and effects are added as
        // children of the same car.
        CarParts(control, car);
        // Each player car gets new body, wheel and stop-light materials, not shared with the other
        // cars.
        control.bodyColorMat = new Material { name = "body" };
        control.wheelMat = new Material { name = "wheels" };
        control.stopLightMat = new Material { name = "stopLights" };
        control.skidMarkLeft = Obj("skidMarkLeft", car.transform);
        control.skidMarkRight = Obj("skidMarkRight", car.transform);
        control.nitro = Obj("nitro", car.transform);
        control.leftStopLight = Obj("leftStopLight", car.transform).AddComponent<Light>();
        control.rightStopLight = Obj("rightStopLight", car.transform).AddComponent<Light>();
        control.crashClip = Clip("crash");
        control.motorClip = Clip("motor");
        control.brakeClip = Clip("brake");
        control.comboClip = Clip("combo");
        control.smallCrashClip = Clip("smallCrash");
        control.sparkClip = Clip("spark");
        return Engine.MakePrefab(car);
    }

    /// <summary>
    /// name and layer let one builder make both police prefabs: "policeCar" on layer police for
    /// CameraControl, and "policeCar2" on layer police2 for VehicleGenerator.
    /// </summary>
    static GameObject PoliceCar(string name, string layer, GameObject explosion, GameObject smallExplosion)
    {
        var car = Obj(name);
        car.tag = "police";
        car.layer = LayerMask.NameToLayer(layer);
        // The siren clip sits on the car's own AudioSource, and Snapshot lists it while it plays.
        car.AddComponent<AudioSource>().clip = Clip("siren");
        car.AddComponent<Rigidbody>().mass = 20;
        Box(car, new Vector3(0, 1, 0), new Vector3(2, 1.4f, 4.4f));
        var control = car.AddComponent<PoliceControl>();
        CarParts(control, car);
        // The police livery: the screen lists the car while it is in the scene.
        control.carBody.renderer.sharedMaterial = new Material { name = name, mainTexture = Tex(name) };
        control.backLights = Obj("backLights", car.transform);
        control.carExplosionEffectPrefab = explosion;
        control.smallExplosionEffectPrefab = smallExplosion;
        // The route point is 2.6 ahead of the origin, 0.4 past the front of the 4.4-long box.
        control.routeObj = Obj("route", car.transform, 0, 0, 2.6f).transform;
        control.crashClip = Clip("crash");
        control.smallCrashClip = Clip("smallCrash");
        return Engine.MakePrefab(car);
    }

    static void GameScene()
    {
        var popupObj = Obj("flyingScoreText");
        // FlyingScoreText.Start reads the EasyFontTextMesh and its renderer from the same object,
        // so the popup needs all three components.
        popupObj.AddComponent<Renderer>();
        popupObj.AddComponent<EasyFontTextMesh>();
        popupObj.AddComponent<FlyingScoreText>();
        var popup = Engine.MakePrefab(popupObj);
        // One spark and two explosion prefabs serve every player car and both police cars.
        var spark = Effect("sparkEffect");
        var explosion = Effect("carExplosionEffect");
        var smallExplosion = Effect("smallExplosionEffect");

        var cam = Obj("Main Camera");
        // The tag makes this the object that Camera.main returns, which ObjectPoint and
        // FlyingScoreText rely on.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<AudioSource>();
        cam.AddComponent<Vignetting>();
        cam.AddComponent<MotionBlur>().enabled = false;
        var statics = cam.AddComponent<InGameStatics>();
        statics.scoreTimeOut = 2f;
        statics.comboTimeOut = 3f;

        var camera = cam.AddComponent<CameraControl>();
        camera.vehicleMat = new Material { name = "vehicle" };
        // Sized by the same constant as the garage's car array, so a carIndex chosen in the garage
        // finds its car here.
        camera.playerCarPrefab = new GameObject[GarageCameraControl.PLAYERCAR_LENGTH];
        for (int i = 0; i < camera.playerCarPrefab.Length; i++)
            camera.playerCarPrefab[i] = PlayerCar(i, popup, spark, explosion, smallExplosion);
        camera.policeCarPrefab = PoliceCar("policeCar", "police", explosion, smallExplosion);
        var backCam = Obj("backCam");
        backCam.AddComponent<Camera>();
        camera.backCamPrefab = Engine.MakePrefab(backCam);
        // The rain is a child of the camera, and Snapshot lists it while emission is on.
        camera.rainPs = Particles("rain", cam.transform);
        camera.sunLight = Obj("sunLight").AddComponent<Light>();
        camera.sunLightRoad = Obj("sunLightRoad").AddComponent<Light>();
        camera.sunLightColor1 = new Color(1, 0.95f, 0.85f);
        camera.sunLightColor2 = new Color(0.6f, 0.65f, 0.7f);
        camera.sunLightRoadColor1 = new Color(1, 1, 1);
        camera.sunLightRoadColor2 = new Color(1, 0.8f, 0.6f);
        camera.camSunEffect = Obj("camSunEffect", cam.transform);
        camera.camSunEffect.AddComponent<Renderer>();
        camera.sunEffect = Obj("sunEffect");
        camera.sunEffect.AddComponent<Renderer>();

        var ground = cam.AddComponent<GroundGenerator>();
        // Each of the three locations gets a single road piece. All share one layout and differ
        // only in name.
        ground.location1placesPrefab = new[] { RoadPiece("place1Road") };
        ground.location2placesPrefab = new[] { RoadPiece("place2Road") };
        ground.location3placesPrefab = new[] { RoadPiece("place3Road") };

        var logics = cam.AddComponent<PlayGameLogics>();

        // The generator stands at (0, 10, 150), 150 ahead of the origin and 10 up.
        var generator = Obj("VehicleGenerator", null, 0, 10, 150);
        generator.AddComponent<Renderer>();
        var vehicles = generator.AddComponent<VehicleGenerator>();
        // Five traffic prefabs, the first two of them big.
        vehicles.vehiclePrefabs = new[]
        {
            Traffic("truck", true, 15), Traffic("bus", true, 14),
            Traffic("sedan", false, 20), Traffic("hatchback", false, 18), Traffic("van", false, 17),
        };
        vehicles.policePrefab = PoliceCar("policeCar2", "police2", explosion, smallExplosion);

        // The HUD.
        var hud = Menu<InGameMenu>("InGameMenu");
        logics.inGameMenu = hud.gameObject;
        Transform h = hud.transform;
        // Local positions under the HUD: speed, distance and score sit at x 0.1, 0.5 and 0.9, each
        // title 0.05 above its value.
        hud.combo = Obj("combo", h, 0.5f, 0.8f);
        hud.comboText = TextMesh("comboText", hud.combo.transform);
        hud.comboTitleText = TextMesh("comboTitleText", hud.combo.transform);
        hud.speedText = TextMesh("speedText", h, 0.1f, 0.1f);
        hud.speedTitleText = TextMesh("speedTitleText", h, 0.1f, 0.15f);
        hud.distanceText = TextMesh("distanceText", h, 0.5f, 0.1f);
        hud.distanceTitleText = TextMesh("distanceTitleText", h, 0.5f, 0.15f);
        hud.scoreText = TextMesh("scoreText", h, 0.9f, 0.1f);
        hud.scoreTitleText = TextMesh("scoreTitleText", h, 0.9f, 0.15f);
        // ButtonClickEvent hit-tests the guiTexture of its own object, so it has to be added to
        // the GUITexture's object. The button is parented to the HUD only after it is built.
        hud.cameraBtn = GuiTexture("cameraBtn", 0.8f, 0.88f, 64, 64).gameObject;
        hud.cameraBtn.AddComponent<ButtonClickEvent>();
        hud.cameraBtn.transform.parent = h;
        hud.pauseBtn = GuiTexture("pauseBtn", 0.93f, 0.88f, 64, 64).gameObject;
        hud.pauseBtn.AddComponent<ButtonClickEvent>();
        hud.pauseBtn.transform.parent = h;
        // These icons are plain GUITextures without ButtonClickEvent.
        hud.wrongWayIcon = GuiTexture("wrongWayIcon", 0.5f, 0.6f, 128, 64);
        hud.highSpeedIcon = GuiTexture("highSpeedIcon", 0.5f, 0.5f, 128, 64);
        hud.whiteBg = GuiTexture("whiteBg", 0.5f, 0.5f, 800, 480);
        hud.mirrorBg = GuiTexture("mirrorBg", 0.5f, 0.9f, 200, 80);
        foreach (GUITexture icon in new[] { hud.wrongWayIcon, hud.highSpeedIcon, hud.whiteBg, hud.mirrorBg })
            icon.transform.parent = h;
        hud.steeringModeTiltManuel = Obj("steeringModeTiltManuel", h);
        hud.steeringModeTiltAuto = Obj("steeringModeTiltAuto", h);
        hud.steeringModeTouchManuel = Obj("steeringModeTouchManuel", h);
        hud.steeringModeTouchAuto = Obj("steeringModeTouchAuto", h);
        hud.swipeModeTouchManuel = Obj("swipeModeTouchManuel", h);
        hud.swipeModeTouchAuto = Obj("swipeModeTouchAuto", h);
        hud.keyboardButtons = Obj("keyboardButtons", h);
        hud.steer1 = Obj("steer1", h).transform;
        hud.steer2 = Obj("steer2", h).transform;
        hud.tipLabelBg2 = Tex("tipLabelBg2");

        var results = Menu<GameOverMenu>("GameOverMenu");
        logics.gameOverMenu = results.gameObject;
        Transform r = results.transform;
        results.titleTexture = Tex("titleTexture");
        results.collectCreditClip = Clip("collectCredit");
        results.closeOverTakeTitleText = TextMesh("closeOverTakeTitleText", r);
        results.closeOverTakeText = TextMesh("closeOverTakeText", r);
        results.closeOverTakeEarnedText = TextMesh("closeOverTakeEarnedText", r);
        results.highSpeedTitleText = TextMesh("highSpeedTitleText", r);
        results.highSpeedText = TextMesh("highSpeedText", r);
        results.highSpeedEarnedText = TextMesh("highSpeedEarnedText", r);
        results.oppositeTitleText = TextMesh("oppositeTitleText", r);
        results.oppositeText = TextMesh("oppositeText", r);
        results.oppositeEarnedText = TextMesh("oppositeEarnedText", r);
        results.scoreTitleText = TextMesh("scoreTitleText", r);
        results.scoreText = TextMesh("scoreText", r);
        results.totalTitleText = TextMesh("totalTitleText", r);
        results.totalText = TextMesh("totalText", r);
        results.highScoreContainer = Obj("highScoreContainer", r);
        // The container starts inactive, so the high-score text inside it is hidden along with it.
        results.highScoreContainer.SetActive(false);
        results.highScoreText = TextMesh("highScoreText", results.highScoreContainer.transform);

        var pause = Menu<PauseMenu>("PauseMenu");
        pause.titleTexture = Tex("titleTexture");
        logics.pauseMenu = pause.gameObject;

        var resume = Menu<ResumeMenu>("ResumeMenu");
        resume.titleTexture = Tex("titleTexture");
        resume.countText = TextMesh("countText", resume.transform);
        logics.resumeMenu = resume.gameObject;

        // The same builder that the garage uses makes a separate settings menu object for this
        // scene.
        logics.settingsMenu = SettingsMenuObject();
    }
}
