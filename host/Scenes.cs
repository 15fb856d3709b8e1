// The scenes and prefabs of the game, as builders registered with the engine stand-in. Each
// builder creates the objects that the scripts look up, with their components and inspector
// fields, in an order that lets each Awake find what it needs. Art is blank.
using System;
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        Engine.Scenes.Clear();
        Engine.Prefabs.Clear();
        TitleScenes.Register();
        MainScene.Register();
        MiniGameScenes.Register();
        ResultScenes.Register();
        GalleryHelpScenes.Register();
        TutorialScene.Register();
    }

    // A fresh start of the program at the given scene.
    public static void Start(int scene)
    {
        Engine.Reset();
        Register();
        Engine.LoadScene(scene);
    }
}

// Small helpers that the builders share.
public static class Build
{
    public static GameObject Obj(string name, Transform parent = null, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    // A UI object: its transform is a RectTransform.
    public static GameObject Ui(string name, Transform parent, params Type[] components)
    {
        var types = new Type[components.Length + 1];
        types[0] = typeof(RectTransform);
        components.CopyTo(types, 1);
        return Obj(name, parent, types);
    }

    public static Camera Camera(string name, Transform parent = null, float size = 5f)
    {
        GameObject go = Obj(name, parent, typeof(Camera));
        go.transform.localPosition = new Vector3(0f, 0f, -10f);
        Camera camera = go.GetComponent<Camera>();
        camera.orthographicSize = size;
        return camera;
    }

    public static Camera MainCamera(float size = 5f)
    {
        Camera camera = Camera("Main Camera", null, size);
        camera.gameObject.tag = "MainCamera";
        return camera;
    }

    // A SpriteStudio sprite with a blank animation of the given name and length.
    public static SsSprite Ss(string name, Transform parent, string anime, int frames = 60, int playCount = 1, bool playAtStart = true)
    {
        SsSprite sprite = Obj(name, parent, typeof(SsSprite)).GetComponent<SsSprite>();
        if (anime != null) sprite.Animation = new SsAnimation { name = anime, EndFrame = frames };
        sprite.PlayCount = playCount;
        sprite.PlayAtStart = playAtStart;
        return sprite;
    }

    public static Sprite Blank(string name) { return new Sprite(name); }

    public static SpriteRenderer Renderer(string name, Transform parent, string sprite = null)
    {
        SpriteRenderer renderer = Obj(name, parent, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        renderer.sprite = Blank(sprite ?? name);
        return renderer;
    }

    // What every scene holds: the GameManager (kept across scenes; a later copy removes itself)
    // with its Fade overlay, trick-time effect and SoundControl, the main camera and the
    // SpriteStudio database.
    public static void Common(float cameraSize = 5f)
    {
        GameObject manager = Obj("GameManager", null, typeof(SoundControl), typeof(SsFpsCounter));
        Renderer("Fade", manager.transform, "fade").gameObject.AddComponent<Fade>();
        Ss("TrickTime", manager.transform, "lift_main0000_trick_time_ssa", 60, 1, false);
        manager.AddComponent<GameManager>();
        MainCamera(cameraSize);
        Obj("SpriteStudioDatabase", null, typeof(SsAssetDatabase));
    }

    // A SpriteNumber: a row of digit renderers named Num0 upward.
    public static Transform Number(string name, Transform parent, Vector3 position, int digits)
    {
        Transform number = Obj(name, parent, typeof(SpriteNumber)).transform;
        number.localPosition = position;
        for (int i = 0; i < digits; i++)
        {
            Renderer("Num" + i, number, "number0000_0");
        }
        return number;
    }

    // A SpriteStudio button.
    public static ButtonAnimation Button(string name, Transform parent)
    {
        return Obj(name, parent, typeof(SsSprite), typeof(ButtonAnimation)).GetComponent<ButtonAnimation>();
    }
}
