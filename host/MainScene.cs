// Scene 2 (the main game) and the prefab of its finish animation.
// Spaces: the ball, its start ball, spotlight and hit effect live in world units (Ball.cs aims
// around y -1); the player and the target frame sit under "Stage", a parent scaled to pixels
// (Player moves itself to local x -42/22; the frame's spots are at local y -145 and -93.2); the UI
// lives in pixel world units, as its gauges are laid 63 world units apart.
using UnityEngine;
using UnityEngine.UI;

public static class MainScene
{
    public static void Register()
    {
        Engine.Scenes[SceneList.MAIN] = Game;
        Engine.Prefabs["Prefab/FinishAnimation"] = () =>
            Build.Ss("FinishAnimation", null, "lift_main0000_finish_ssa").gameObject;
    }

    // The player's animations that the game times against the ball get a length: the opening kick
    // (which meets the ball at frame 12) and a kick (played from frame 9) must end before the ball
    // falls back, as the next kick waits for them; a stance switch must end before the ball comes
    // down from a high lift. Others keep the placeholder's length.
    private static readonly string[] Kicks =
    {
        "lift_trick0004_anime_1_ssa", "defo_0002_kick_r00_ssa", "defo_0002_kick_l00_ssa",
        "defo_0000new_anime_1_ssa", "lift_trick0002_kick00_ssa", "defo_0002_kickout00_ssa",
    };

    private static void Game()
    {
        Build.Common(4.8f);
        SsAssetDatabase db = GameObject.Find("SpriteStudioDatabase").GetComponent<SsAssetDatabase>();
        foreach (string name in Kicks) db.GetAnime(name).EndFrame = 24;
        db.GetAnime("lift_trick0002_trick02_ssa").EndFrame = 30;
        db.GetAnime("lift_trick0002_trick02_02_ssa").EndFrame = 30;

        foreach (string name in new[] { "BGCamera", "PlayerCamera", "AnimationCamera" })
        {
            Build.Camera(name, null, 4.8f);
        }
        Build.Camera("SpriteCamera", null, 480f);

        // The player's side. The player's SsSprite comes before Player, whose Update must see a
        // finished play on its last frame before the finish handler moves on.
        Transform stage = Build.Obj("Stage").transform;
        stage.localScale = new Vector3(0.01f, 0.01f, 1f);
        Build.Ss("SubPlayer", stage, null, 60, 1, false).transform.localPosition = new Vector3(-42f, -240f, 0f);
        Obj(stage, "Player", -42f, -240f, typeof(SsSprite), typeof(Player));
        Build.Renderer("Frame", stage, "frame").transform.localPosition = new Vector3(22.7f, -145f, -1f);
        Build.Ss("TrickName", null, null, 60, 1, false);
        GameObject ball = Build.Obj("Ball", null,
            typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Ball));
        ball.GetComponent<SpriteRenderer>().sprite = Build.Blank("ball");
        ball.GetComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.4f);
        ball.GetComponent<Ball>().ballRigidbody = ball.GetComponent<Rigidbody2D>();
        Build.Renderer("StartBall", null, "ball").transform.position = new Vector3(0.7f, -2.2f, 0f);
        Build.Renderer("SpotLight", null, "spot_light");
        Build.Ss("HitEffect", null, "lift_main0000_hit_ef_ssa", 15, 1, false);

        // The UI, in pixels.
        Build.Renderer("StartText", null, "start_text").transform.position = new Vector3(0f, 100f, 0f);
        Build.Number("ScoreSprite", null, new Vector3(-200f, 420f, 0f), 7);
        Build.Ui("AddScoreSprite", null, typeof(Text));
        Build.Ss("Effect", null, null, 60, 1, false).transform.position = new Vector3(0f, 420f, 0f);
        Transform combo = Build.Renderer("Combo", null, "combo").transform;
        combo.position = new Vector3(160f, 300f, 0f);
        Build.Number("ComboSprite", combo, Vector3.zero, 3);
        Build.Ss("ComboEffect", null, null, 60, 1, false).transform.position = combo.position;
        Build.Ss("MirrorBall", null, null, 60, 0).transform.position = new Vector3(0f, 380f, 0f);
        Transform gauges = Obj(null, "Gauge", -280f, 360f).transform;
        Build.Ss("gauge", gauges, null, 60, 0, false);
        Build.Ss("Judge", null, null, 60, 1, false).transform.position = new Vector3(0f, 200f, 0f);
        Build.Obj("Animation");

        // The scene script, whose box is the floor below the kick area; then the screen input.
        BoxCollider2D floor = Build.Obj("Script", null, typeof(GameMain), typeof(GameMainUI), typeof(BoxCollider2D))
            .GetComponent<BoxCollider2D>();
        floor.size = new Vector2(20f, 1f);
        floor.offset = new Vector2(0f, -2.9f);
        Build.Obj("Touch", null, typeof(TouchWTap));
    }

    private static GameObject Obj(Transform parent, string name, float x, float y, params System.Type[] components)
    {
        GameObject go = Build.Obj(name, parent, components);
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }
}
