// Scenes 3 (mini game B, arrows), 4 (mini game A, buttons) and 5 (mini game C, timing), and the
// prefabs they load: the background with its camera, the OK / miss sprite and the trick name.
using UnityEngine;

public static class MiniGameScenes
{
    public static void Register()
    {
        Engine.Scenes[SceneList.MINI_GAME_B] = MiniGameB;
        Engine.Scenes[SceneList.MINI_GAME_A] = MiniGameA;
        Engine.Scenes[SceneList.MINI_GAME_C] = MiniGameC;
        Engine.Prefabs["Prefab/MiniGame/MiniGameBG"] = Background;
        Engine.Prefabs["Prefab/MiniGame/MiniGameResult"] = () => Build.Ss("MiniGameResult", null, null).gameObject;
        Engine.Prefabs["Prefab/MiniGame/TrickNameAnim"] = () => Build.Ss("TrickNameAnim", null, null).gameObject;
    }

    // What every mini game holds: the animation camera, the ball (below the view until it comes
    // up, turned so that its spinning rise ends in the middle) and the ready-go sprite.
    private static void Common()
    {
        Build.Common();
        Build.Camera("AnimationCamera");
        Transform ball = Build.Renderer("Ball", null, "ball").transform;
        ball.position = new Vector3(0f, -18.5f, 0f);
        ball.rotation = Quaternion.Euler(new Vector3(0f, 0f, -50f));
        Build.Ss("StartAnim", null, null, 60, 1, false);
    }

    // The time left, drawn with the given number of digits, two of them after the comma.
    private static void Timer(int digits)
    {
        Transform timer = Build.Number("Timer", null, new Vector3(-1f, 4f, 0f), digits);
        Build.Renderer("Comma", timer);
    }

    private static void MiniGameA()
    {
        Common();
        Build.Camera("UICamera");
        Transform btns = Build.Obj("Btns").transform;
        for (int i = 0; i < 5; i++)
        {
            Build.Button("Btn" + i, btns).transform.localPosition = new Vector3((i - 2) * 1.2f, i % 2 * -1.2f, 0f);
        }
        Timer(3);
        Build.Obj("Script", null, typeof(MiniGameAMain));
    }

    private static void MiniGameB()
    {
        Common();
        Build.Camera("UICamera");
        Transform arrows = Build.Obj("Arrows").transform;
        Build.Renderer("Arrow", arrows, "arrow");
        Timer(4);
        Build.Obj("Script", null, typeof(BoxCollider2D), typeof(MiniGameBMain));
    }

    // Mini game C is laid out in pixels: its own camera sees 960 of them from bottom to top.
    private static void MiniGameC()
    {
        Common();
        Build.Camera("Camera", null, 480f);
        Transform board = Build.Obj("Board").transform;
        Transform frames = Build.Obj("Frames", board).transform;
        Build.Renderer("Frame", frames, "frame");
        Build.Renderer("Target", board, "target");
        Build.Renderer("Mark", board, "mark");
        Build.Ss("Grade", null, null, 60, 1, false);
        Build.Ss("CorrectEffect", null, "lift_m_game0000_correct_ef_ssa", 15, 1, false);
        Build.Obj("Script", null, typeof(BoxCollider2D), typeof(MiniGameCMain));
    }

    private static GameObject Background()
    {
        GameObject bg = Build.Renderer("MiniGameBG", null, "mini_game_bg").gameObject;
        Build.Camera("BgCamera", bg.transform);
        return bg;
    }
}
