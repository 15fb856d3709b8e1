// Scene 10 (Tutorial) and the gauge arrow prefab it shows.
using UnityEngine;
using UnityEngine.UI;

public static class TutorialScene
{
    public static void Register()
    {
        Engine.Scenes[SceneList.TUTORIAL] = Tutorial;
        Engine.Prefabs["Prefab/Tutorial/TutorialGageArrow"] = GageArrow;
    }

    private static void Tutorial()
    {
        Build.Common();
        // The player's camera sees the ball in world units; the others see sprites placed in pixels.
        Build.Camera("PlayerCamera");
        foreach (string name in new[] { "AnimationCamera", "SpriteCamera", "PopUpCamera" })
        {
            Build.Camera(name, null, 480f);
        }

        // The ball, its target frame (at the right foot's GREAT spot, in pixels as Ball sets it)
        // and hit effect; built before the Script so that Ball's Awake runs before Tutorial hides it.
        Build.Renderer("Frame", null, "frame").transform.localPosition = new Vector3(22.7f, -145f, -1f);
        Build.Ss("HitEffect", null, "lift_main0000_hit_ef_ssa", 10, 1, false);
        GameObject ball = Build.Renderer("Ball", null, "ball").gameObject;
        ball.AddComponent<Rigidbody2D>();
        ball.AddComponent<Ball>();
        Build.Renderer("DummyBall", null, "ball");

        Build.Ss("Player", null, null, 60, 0, false);
        Build.Ss("TrickName", null, null, 60, 1, false);
        Build.Ss("SpotLight", null, "lift_main0000_spot_light_ssa", 60, 0);
        Build.Ss("InputNavi", null, null, 60, 0, false);
        Build.Ss("gauge", null, null, 60, 0, false);
        Build.Ss("StartAnim", null, "lift_tutorial00_start_ssa", 60, 1, false);

        Transform popUp = Build.Obj("PopUp").transform;
        Build.Ss("Window", popUp, "lift_tutorial00_window_ssa", 10, 1, false);
        Build.Obj("Text", popUp, typeof(TextMesh));
        Build.Ss("SendBtn", popUp, "lift_tutorial00_send_ssa", 30, 0);
        Build.Button("SkipBtn", null).GetComponent<SsSprite>().Animation = new SsAnimation { name = "lift_tutorial00_skip_ssa" };

        Transform images = Build.Ui("MinigameImage", null, typeof(AspectRatioFitter)).transform;
        var minigameSS = new Image[3];
        for (int i = 0; i < minigameSS.Length; i++)
        {
            minigameSS[i] = Build.Ui("Minigame" + (i + 1), images, typeof(Image)).GetComponent<Image>();
            minigameSS[i].sprite = Build.Blank("lift_tutorial00_minigame" + (i + 1));
        }

        Build.Obj("Script", null, typeof(global::Tutorial)).GetComponent<global::Tutorial>().minigameSS = minigameSS;
        Build.Obj("Touch", null, typeof(TutorialTouch));
    }

    // The arrow that points at the trick gauge, looping.
    private static GameObject GageArrow()
    {
        SsSprite arrow = Build.Ss("TutorialGageArrow", null, "lift_tutorial00_arrow_ssa", 30, 0);
        arrow.transform.localPosition = new Vector3(283.5f, 60f, 0f);
        return arrow.gameObject;
    }
}
