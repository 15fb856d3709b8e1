using UnityEngine;
using Xunit;

// The end of a run as one whole: the last sequence of the main game finishes into Result, Result
// into Ranking, Ranking back to Title, and the next start of the program reads what was saved.
public class WholeGameTests : Game
{
    private void Until(int scene, string step, float seconds)
    {
        for (int i = 0; i < seconds * 2 && Engine.Scene != scene; i++) Do(step, "wait 0.5");
        Assert.Equal(scene, Engine.Scene);
    }

    [Fact]
    public void ARunFinishesThroughResultAndRankingToTitleAndIsSaved()
    {
        Start(SceneList.MAIN);
        GameManager manager = GameManager.Instance;
        manager.sequenceNum = 3;
        manager.score = 4000;
        manager.comboScore = 1000;
        Engine.LoadScene(SceneList.MAIN);

        Until(SceneList.RESULT, "click Touch", 15);
        Assert.Contains("sound 18_Result_all", Do("wait 5", "click OkBtnAnim", "wait 3"));
        for (int i = 0; i < 10 && Engine.Scene == SceneList.RESULT; i++)
        {
            Do(GameObject.Find("NoBtn") != null ? "click NoBtn" : "click OkBtnAnim", "wait 2.5");
        }
        Assert.Equal(SceneList.RANKING, Engine.Scene);
        Until(SceneList.TITLE, "click OKBtn", 10);
        Assert.Empty(Engine.Errors);

        Start(SceneList.TITLE);
        Assert.Equal(5000, GameManager.Instance.data.ranking[0]);
        Assert.Equal(1, GameManager.Instance.level);
    }
}
