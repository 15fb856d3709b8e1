// Scenes 6 (Result) and 7 (Ranking), and the prefabs they load: the send-score buttons and the
// NEW mark.
using UnityEngine;

/// <summary>
/// Builds the Result and Ranking scenes and their two prefabs.
/// </summary>
public static class ResultScenes
{
    // Digits of each score row.
    private const int Digits = 7;

    public static void Register()
    {
        Engine.Scenes[SceneList.RESULT] = Result;
        Engine.Scenes[SceneList.RANKING] = Ranking;
        Engine.Prefabs["Prefab/YesNoBtn"] = YesNoBtn;
        Engine.Prefabs["Prefab/RankingNew"] = RankingNew;
    }

    private static void Result()
    {
        // An orthographic size of 480 makes the camera's half-height 480 units, so every position
        // below is in pixels.
        Build.Common(480f);
        Build.Camera("AnimationCamera", null, 480f);
        Build.Number("ScoreSprite", null, new Vector3(-64f, 250f), Digits);
        Build.Number("ComboSprite", null, new Vector3(-64f, 150f), Digits);
        // The three rows of the Result scene sit 100 apart in one column at x -64.
        Build.Number("TotalScoreSprite", null, new Vector3(-64f, 50f), Digits);
        // The gauge's frame is the share of the level's experience, 0..100.
        Build.Ss("ExpGage", null, "lift_result0000_gage_ssa", 100, 1, false);
        Build.Ss("LevelUp", null, "lift_result0000_level_up_ssa", 90, 1, false);
        Build.Ss("Window", null, "lift_result0000_window_ssa", 15, 1, false);
        Build.Obj("LevelUpText", null, typeof(TextMesh));
        // The two buttons are mirrored about the centre, 240 apart.
        Build.Button("OkBtnAnim", null).transform.localPosition = new Vector3(-120f, -380f);
        Build.Button("TweetBtn", null).transform.localPosition = new Vector3(120f, -380f);
        // The script is built after every object it may look up.
        Build.Obj("Script", null, typeof(global::Result));
    }

    private static void Ranking()
    {
        Build.Common(480f);
        Build.Ss("BG", null, "lift_ranking0000_bg_ssa", 60);
        for (int i = 0; i < 3; i++)
        {
            // Each row slides left for about 11 frames before the script sets it at x -128.
            Build.Number("Rank" + i, null, new Vector3(-55f, 247f - 130f * i), Digits);
        }
        Transform scoreBase = Build.Renderer("ScoreBase", null).transform;
        scoreBase.localPosition = new Vector3(0f, -200f);
        // This row is local to ScoreBase, so it ends up at (-128, -200).
        Build.Number("ThisTimeScore", scoreBase, new Vector3(-128f, 0f), Digits);
        Build.Button("OKBtn", null).transform.localPosition = new Vector3(0f, -380f);
        Build.Obj("Script", null, typeof(global::Ranking));
    }

    private static GameObject YesNoBtn()
    {
        GameObject root = Build.Obj("YesNoBtn");
        foreach (string name in new[] { "Yes", "No" })
        {
            // The lowercase name goes into the animation: Yes gives lift_result0000_yes_btn_ssa.
            // The sprite does not play at start.
            SsSprite sprite = Build.Ss(name + "Btn", root.transform, "lift_result0000_" + name.ToLower() + "_btn_ssa", 60, 0, false);
            sprite.gameObject.AddComponent<ButtonAnimation>();
            // Yes sits on the left and No on the right, 240 apart.
            sprite.transform.localPosition = new Vector3(name == "Yes" ? -120f : 120f, 0f);
        }
        return root;
    }

    private static GameObject RankingNew()
    {
        // A 30-frame sprite with play count 0, moved to x 200.
        SsSprite sprite = Build.Ss("RankingNew", null, "lift_ranking0000_new_ssa", 30, 0);
        sprite.transform.localPosition = new Vector3(200f, 0f);
        return sprite.gameObject;
    }
}
