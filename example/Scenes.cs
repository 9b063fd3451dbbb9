/*
 * Builds the four scenes in code and registers each builder with the engine under the name that
 * Engine.LoadScene takes. Small helpers do the repeated work: making named, positioned objects,
 * name-only textures and clips, and inactive menu objects. They also make GUI texts and textures,
 * box colliders, particle objects, effect prefabs and wheel colliders. The race builders use them
 * too. The garage builder makes the main camera with GarageCameraControl and the car stand. It
 * adds one garage car prefab per car index, each with its own materials, and the garage menus.
 * Last come the boards for the mode and place menus, which "tap" targets by name.
 */
using System;
using UnityEngine;

/// <summary>
/// Builds the game's four scenes in code, as the scene files would hold them: every object that a
/// script's fields name, with the tags, layers, names and colliders the scripts look for. Missing
/// art is a blank placeholder.
/// </summary>
static partial class Scenes
{
    /// <summary>
    /// Has to run before the first Engine.LoadScene; each name maps to its builder.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("GarageSceneLoading", GarageSceneLoading);
        Engine.RegisterScene("GarageScene", GarageScene);
        Engine.RegisterScene("GameSceneLoading", GameSceneLoading);
        Engine.RegisterScene("GameScene", GameScene);
    }

    // ---- helpers

    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        // The local position is set after parenting, so x, y and z are relative to the parent;
        // with no parent they are world coordinates.
        if (parent != null) go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// These carry only a name, which is what Snapshot prints for textures and clips.
    /// </summary>
    static Texture Tex(string name) { return new Texture { name = name }; }
    static AudioClip Clip(string name) { return new AudioClip { name = name }; }

    static T Menu<T>(string name) where T : Component
    {
        var go = Obj(name);
        // The object is made inactive before the component is added. Unity then holds off the
        // component's Awake and OnEnable until the menu is activated, so a BaseMenuControl records
        // the game state at that time.
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    static EasyFontTextMesh TextMesh(string name, Transform parent, float x = 0, float y = 0)
    {
        // Text meshes sit at local z 1 under their parent, with a Renderer beside the text
        // component.
        var go = Obj(name, parent, x, y, 1);
        go.AddComponent<Renderer>();
        return go.AddComponent<EasyFontTextMesh>();
    }

    static GUIText GuiText(string name, string text)
    {
        var t = Obj(name).AddComponent<GUIText>();
        t.text = text;
        return t;
    }

    static GUITexture GuiTexture(string name, float vx, float vy, float w, float h)
    {
        var t = Obj(name, null, vx, vy).AddComponent<GUITexture>();
        t.texture = Tex(name);
        // The inset is centred on the object's position: w 64 and h 64 give Rect(-32, -32, 64,
        // 64).
        t.pixelInset = new Rect(-w / 2, -h / 2, w, h);
        return t;
    }

    static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger = false)
    {
        var box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        // Colliders are solid unless trigger is passed as true.
        box.isTrigger = trigger;
        return box;
    }

    static ParticleSystem Particles(string name, Transform parent)
    {
        return Obj(name, parent).AddComponent<ParticleSystem>();
    }

    static GameObject Effect(string name)
    {
        var go = Obj(name);
        go.AddComponent<ParticleSystem>();
        return Engine.MakePrefab(go);
    }

    static WheelCollider Wheel(string name, Transform parent, float x, float z)
    {
        // With y 0.4 and radius 0.4, the wheel's lowest point is at the parent's origin.
        var w = Obj(name, parent, x, 0.4f, z).AddComponent<WheelCollider>();
        w.radius = 0.4f;
        return w;
    }

    // ---- garage

    static void GarageSceneLoading()
    {
        var loading = Obj("GarageSceneLoading").AddComponent<GarageSceneLoading>();
        loading.proccessIcon = Obj("proccessIcon").transform;
        loading.loadingText = GuiText("loadingText", "Loading...");
    }

    /// <summary>
    /// Both the garage and the race scene call this, and each call makes a new menu object.
    /// </summary>
    static GameObject SettingsMenuObject()
    {
        var settings = Menu<SettingsMenu>("SettingsMenu");
        settings.titleTexture = Tex("titleTexture");
        settings.sliderBgTexture = Tex("sliderBgTexture");
        settings.windowBg = Tex("windowBg");
        return settings.gameObject;
    }

    static void GarageScene()
    {
        // The camera at (0, 2, -10) looks toward the boards, which stand at z 0.
        var cam = Obj("Main Camera", null, 0, 2, -10);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        var garage = cam.AddComponent<GarageCameraControl>();

        // Snapshot finds the stand by this tag and prints its rotation.
        Obj("carStand").tag = "carStand";

        garage.garageCarPrefabs = new GameObject[GarageCameraControl.PLAYERCAR_LENGTH];
        for (int i = 0; i < garage.garageCarPrefabs.Length; i++)
        {
            var car = Obj("garageCar" + (i + 1));
            car.tag = "Player";
            var gui = car.AddComponent<PlayerCarGuiControl>();
            gui.carIndex = i;
            gui.bodyColorMat = new Material { name = "body" };
            gui.wheelMat = new Material { name = "wheels" };
            // Each renderer shares its car's material object, so a colour or wheel change through
            // the script shows on the renderer.
            Obj("body", car.transform).AddComponent<Renderer>().sharedMaterial = gui.bodyColorMat;
            Obj("wheels", car.transform).AddComponent<Renderer>().sharedMaterial = gui.wheelMat;
            // Sized by GarageCameraControl.PLAYERCAR_LENGTH, the same count the race scene uses
            // for its player cars.
            garage.garageCarPrefabs[i] = Engine.MakePrefab(car);
        }

        var main = Menu<MainMenu>("MainMenu");
        main.logoTexture = Tex("logoTexture");
        garage.mainMenu = main.gameObject;

        var select = Menu<SelectCar>("SelectCar");
        select.titleTexture = Tex("titleTexture");
        select.procBarBg = Tex("procBarBg");
        select.procBarActive = Tex("procBarActive");
        select.creditTexture = Tex("creditTexture");
        select.windowBg = Tex("windowBg");
        select.newTexture = Tex("newTexture");
        garage.selectCar = select.gameObject;

        var wheel = Menu<SelectCarWheel>("SelectCarWheel");
        wheel.titleTexture = Tex("titleTexture");
        wheel.creditTexture = Tex("creditTexture");
        garage.selectCarWheel = wheel.gameObject;

        var color = Menu<SelectCarColor>("SelectCarColor");
        color.titleTexture = Tex("titleTexture");
        color.creditTexture = Tex("creditTexture");
        garage.selectCarColor = color.gameObject;

        var upgrade = Menu<UpgradeCar>("UpgradeCar");
        upgrade.titleTexture = Tex("titleTexture");
        upgrade.procBarBg = Tex("procBarBg");
        upgrade.procBarPassive = Tex("procBarPassive");
        upgrade.procBarActive = Tex("procBarActive");
        upgrade.creditTexture = Tex("creditTexture");
        garage.upgradeCar = upgrade.gameObject;

        var mode = Menu<SelectGameMode>("SelectGameMode");
        mode.titleTexture = Tex("titleTexture");
        var texts = Obj("modeTexts");
        // Holding the mode texts under one inactive parent keeps all eight hidden together.
        texts.SetActive(false);
        mode.texts = texts;
        mode.oneWayTitle = TextMesh("oneWayTitle", texts.transform);
        mode.oneWayScore = TextMesh("oneWayScore", texts.transform);
        mode.twoWayTitle = TextMesh("twoWayTitle", texts.transform);
        mode.twoWayScore = TextMesh("twoWayScore", texts.transform);
        mode.wrongWayTitle = TextMesh("wrongWayTitle", texts.transform);
        mode.wrongWayScore = TextMesh("wrongWayScore", texts.transform);
        mode.policeTitle = TextMesh("policeTitle", texts.transform);
        mode.policeScore = TextMesh("policeScore", texts.transform);
        garage.selectGameMode = mode.gameObject;

        garage.settingsMenu = SettingsMenuObject();

        var place = Menu<SelectPlace>("SelectPlace");
        place.titleTexture = Tex("titleTexture");
        garage.selectPlace = place.gameObject;

        // The boards that game mode and place select are tapped on.
        string[] modes = { "oneway", "twoway", "wrongway", "onewayPolice" };
        for (int i = 0; i < modes.Length; i++)
            Box(Obj(modes[i], null, -4.5f + 3 * i, 4.5f, 0), Vector3.zero, new Vector3(2.5f, 2, 0.5f));
        for (int i = 0; i < 3; i++)
            Box(Obj("place" + (i + 1), null, -3 + 3 * i, -1.5f, 0), Vector3.zero, new Vector3(2.5f, 2, 0.5f));
    }
}
