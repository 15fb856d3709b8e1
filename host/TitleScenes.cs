// Scenes 0 (Logo) and 1 (Title).
using UnityEngine;
using UnityEngine.UI;

public static class TitleScenes
{
    public static void Register()
    {
        Engine.Scenes[SceneList.LOGO] = Logo;
        Engine.Scenes[SceneList.TITLE] = Title;
    }

    private static void Logo()
    {
        Build.Common();
        Build.Ui("Canvas", null, typeof(AspectRatioFitter));
        Build.Renderer("LogoImage", null, "logo");
        Build.Obj("Script", null, typeof(global::Logo));
    }

    // Title replays the buttons every 3.5 s from frame 10, once or twice: their animation gets a
    // length with which two plays end within that period (40 + 50 frames).
    private static void Title()
    {
        Build.Common();
        SsAssetDatabase db = GameObject.Find("SpriteStudioDatabase").GetComponent<SsAssetDatabase>();
        Build.Ss("Title", null, "lift_tit0000_title_ssa", 210, 0);
        foreach (string name in new[] { "start", "option", "gallery", "world_rank" })
        {
            db.GetAnime("lift_tit0000_" + name + "_ssa").EndFrame = 50;
            Build.Button(name + "Btn", null);
        }
        Build.Obj("Script", null, typeof(global::Title));
    }
}
