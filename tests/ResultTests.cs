/*
 * Drives the Result and Ranking scenes from figures left in GameManager. Score and combo count up
 * to a total, which pours into the experience gauge. Level-ups show their message and any new
 * trick, and a best total offers to send it. The run is then saved and placed on the ranking
 * board. Finish reaches Result as a run does, writing the figures only after Title's first frame;
 * Ranking loads straight into Ranking. Ok clicks OK and waits out its animation, and each click
 * skips to the next stage. The gauge figures imply 50 exp per frame at level 0, 100 at level 1 and
 * 200 at level 2.
 */
using UnityEngine;
using Xunit;

public class ResultTests : Game
{
    private const string Shoulder = "Level up! You are now level 2.\nNew trick: Shoulder Roll!";
    private const string ShoulderText = "Shoulder Roll: clear the first or second mini game with over 10,000 points. Level 2 and up.";

    // A saved board from earlier runs.
    private static void Board(params int[] ranking)
    {
        // Each test starts in a fresh temporary save folder, so tests that never call Board have
        // no saved board.
        SaveLoad.Save(new SaveData { ranking = ranking });
    }

    // A finished run: the main game leaves its figures in GameManager, fades in and loads Result.
    // (Title starts a new game on its first frame, so the figures are set after it.)
    private void Finish(int score, int combo, int level = 0, int exp = 0)
    {
        Start(SceneList.TITLE);
        Do("wait 1");
        GameManager manager = GameManager.Instance;
        manager.score = score;
        manager.comboScore = combo;
        manager.level = level;
        manager.exp = exp;
        // The fade-in is given 1.5 s to finish before Result loads.
        manager.fade.StartFadeIn();
        Do("wait 1.5");
        Engine.LoadScene(SceneList.RESULT);
    }

    // A run whose Result is over: Ranking comes next.
    private void Ranking(int score)
    {
        Start(SceneList.TITLE);
        Do("wait 1");
        GameManager.Instance.score = score;
        // Only the score is set, and Ranking is loaded at once.
        Engine.LoadScene(SceneList.RANKING);
    }

    private static int Shown(string name) { return Find<SpriteNumber>(name).GetShowValue(); }

    private static string Text { get { return Find<TextMesh>("LevelUpText").text; } }

    /// <summary>
    /// Rounded to 3 places so frames compare exactly. At level 0, 1000 exp is frame 20, and a 2000
    /// total fills it to 60.
    /// </summary>
    private static float Gauge { get { return (float)System.Math.Round(Find<SsSprite>("ExpGage").AnimFrame, 3); } }

    // The OK button acts once its pressed animation (60 blank frames) has played.
    private string Ok() { return Do("click OkBtnAnim", "wait 2"); }

    [Fact]
    public void ScoresCountUpOneAfterAnother()
    {
        // The score counts first, then the combo, then the total 3000 + 3000 = 6000.
        Finish(3000, 3000);
        Do("wait 1.5");
        Assert.InRange(Shown("ScoreSprite"), 100, 2900);
        Assert.Equal(0, Shown("ComboSprite"));
        Do("wait 1");
        Assert.Equal(3000, Shown("ScoreSprite"));
        Assert.InRange(Shown("ComboSprite"), 100, 2900);
        Assert.Equal(0, Shown("TotalScoreSprite"));
        Do("wait 3");
        Assert.Equal(6000, Shown("TotalScoreSprite"));
        Assert.Contains("sound 05_Result", Printed);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TotalPoursIntoTheGauge()
    {
        Finish(2000, 0, 0, 1000);
        // 1000 exp starts the gauge at frame 20. As the 2000 total pours in, the shown total falls
        // toward 0 and the gauge rises to 60.
        Assert.Equal(20f, Gauge);
        Do("wait 4.5");
        Assert.InRange(Gauge, 21f, 59f);
        Assert.InRange(Shown("TotalScoreSprite"), 1, 1999);
        Do("wait 1.5");
        Assert.Equal(60f, Gauge);
        Assert.Equal(0, Shown("TotalScoreSprite"));
        Assert.Contains("sound 17_Result_score", Printed);
    }

    [Fact]
    public void LevelUpShowsTheMessageThenTheTrick()
    {
        // A 6000 total with no exp levels up from stored level 0 to 1, shown as level 2, and
        // unlocks Shoulder Roll.
        Finish(4000, 2000);
        Do("wait 17");
        Assert.Equal(Shoulder, Text);
        Assert.Contains("sound 18_Result_all", Printed);
        Ok();
        Do("wait 7");
        Assert.Equal(ShoulderText, Text);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LevelUpWithoutTrickGoesOnWithTheGauge()
    {
        Board(20000, 0, 0);
        Finish(11000, 0, 1);
        Do("wait 13.5");
        Assert.Equal("Level up! You are now level 3.", Text);
        Ok();
        Do("wait 1");
        Assert.Null(GameObject.Find("Window"));
        // At level 1, 11000 levels up with 1000 over, which is frame 5 at level 2.
        Assert.Equal(5f, Gauge);
    }

    [Fact]
    public void SkippingLevelUpWithoutTrickStillShowsItsMessage()
    {
        Finish(11000, 0, 1);
        Do("wait 6");
        Ok();
        // OK stops the level-up animation early, but its message still comes.
        Assert.False(Find<SsSprite>("LevelUp").IsPlaying());
        Do("wait 3");
        Assert.Equal("Level up! You are now level 3.", Text);
        Ok();
        Do("wait 1");
        Assert.Equal(5f, Gauge);
    }

    [Fact]
    public void BestScoreOffersToSendIt()
    {
        Finish(2000, 0);
        Do("wait 9");
        Assert.Equal("New best score! Send it to the ranking?", Text);
        Assert.Null(GameObject.Find("OkBtnAnim"));
        // With no saved board, 2000 is a new best and no OK button shows. YES prints the send
        // line, then the failure text shows and OK returns.
        Assert.Contains("ranking: send 2000 to FSF_RNK", Do("click YesBtn", "wait 4"));
        Assert.Equal("Could not send your score. Please try again later.", Text);
        Assert.Null(GameObject.Find("YesNoBtn"));
        Ok();
        Assert.Equal(SceneList.RANKING, Engine.Scene);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void NoTakesTheOfferAwayToRanking()
    {
        Finish(2000, 0);
        Do("wait 9", "click NoBtn");
        Assert.Equal(SceneList.RANKING, Engine.Scene);
        Assert.DoesNotContain("ranking: send", Printed);
    }

    [Fact]
    public void TotalBelowTheBestIsNotOffered()
    {
        Board(9000, 0, 0);
        Finish(2000, 0);
        Do("wait 9");
        Assert.Null(GameObject.Find("YesNoBtn"));
        Assert.NotNull(GameObject.Find("OkBtnAnim"));
    }

    [Fact]
    public void TweetSharesTheTotal()
    {
        Finish(3000, 1500);
        // The shared text carries the total, 3000 + 1500 = 4500.
        Assert.Contains("share: I scored 4500 points lifting the ball! Can you beat me?", Do("wait 1", "click TweetBtn"));
    }

    [Fact]
    public void OkSkipsEachStageThenSavesAndGoesToRanking()
    {
        // The 9000 on the board keeps 6000 from being a best, so no send offer comes between the
        // stages. The OK clicks finish the counts, then the pour (gauge 100, 1000 left in the
        // total), stop the level-up, and open the window with the message and the trick text.
        // Frame 10 then shows the 1000 carried over, and the last OK moves on to Ranking.
        Board(9000, 0, 0);
        Finish(4000, 2000);
        Do("wait 1.2");
        Ok();
        Assert.Equal(4000, Shown("ScoreSprite"));
        Assert.Equal(2000, Shown("ComboSprite"));
        Assert.True(Find<SsSprite>("ExpGage").IsPlaying());
        Ok();
        Assert.Equal(100f, Gauge);
        Assert.Equal(1000, Shown("TotalScoreSprite"));
        Assert.True(Find<SsSprite>("LevelUp").IsPlaying());
        Ok();
        Assert.False(Find<SsSprite>("LevelUp").IsPlaying());
        Assert.NotNull(GameObject.Find("Window"));
        Ok();
        Assert.Equal(Shoulder, Text);
        Ok();
        Ok();
        Assert.Equal(ShoulderText, Text);
        Ok();
        Do("wait 1");
        Assert.Equal(10f, Gauge);
        Assert.Equal(SceneList.RESULT, Engine.Scene);
        Ok();
        Assert.Equal(SceneList.RANKING, Engine.Scene);
        Assert.Equal(1, GameManager.Instance.level);
        Assert.Equal(1000, GameManager.Instance.exp);
        Assert.Equal(new[] { 1, 1000 }, new[] { SaveLoad.Load().level, SaveLoad.Load().exp });
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TopLevelKeepsTheGaugeFull()
    {
        Board(9000, 0, 0);
        Finish(3000, 0, 19);
        // At stored level 19 the gauge stays full and the total is not poured into it.
        Assert.Equal(100f, Gauge);
        Do("wait 6");
        Assert.Equal(100f, Gauge);
        Assert.Equal(3000, Shown("TotalScoreSprite"));
        Ok();
        Assert.Equal(SceneList.RANKING, Engine.Scene);
        Assert.Equal(19, SaveLoad.Load().level);
    }

    [Fact]
    public void RunTakesItsPlaceOnTheBoard()
    {
        // 4000 fits between 5000 and 3000, and 1000 drops off. The rows slide in to x -128 one
        // after another, the ad shows once the third row is in, and the New mark sits at y 117
        // beside row 1.
        Board(5000, 3000, 1000);
        Ranking(4000);
        Assert.Equal(new[] { 5000, 4000, 3000 }, SaveLoad.Load().ranking);
        Assert.Equal(4000, Shown("Rank1"));
        Assert.Null(GameObject.Find("ScoreBase"));
        Do("wait 0.5");
        Assert.Equal(-128f, GameObject.Find("Rank0").transform.position.x);
        Assert.True(GameObject.Find("Rank1").transform.position.x > -128f);
        Assert.DoesNotContain("ad: shown", Do("wait 1.4"));
        Assert.Equal(-128f, GameObject.Find("Rank2").transform.position.x);
        Assert.Contains("ad: shown", Do("wait 0.2"));
        Assert.Equal(117f, GameObject.Find("RankingNew(Clone)").transform.position.y);
        Assert.Equal(4000, Shown("ThisTimeScore"));
        Assert.Contains("ad: paused", Do("wait 1", "pause"));
        Assert.Contains("ad: resumed", Do("resume"));
        Assert.Equal(1f, Find<SpriteRenderer>("ScoreBase").color.a);
        Do("click OKBtn", "wait 2");
        Assert.Equal(SceneList.TITLE, Engine.Scene);
        Assert.Empty(Engine.Errors);
    }

    [Theory]
    [InlineData(6000, 0)]
    [InlineData(500, -1)]
    public void NewMarksTheRunsPlaceOnlyOnTheBoard(int score, int place)
    {
        Board(5000, 3000, 1000);
        Ranking(score);
        Assert.Equal(place, System.Array.IndexOf(SaveLoad.Load().ranking, score));
        Do("wait 2.2");
        GameObject mark = GameObject.Find("RankingNew(Clone)");
        Assert.Equal(place < 0, mark == null);
        // The mark sits at y 247 for place 0, 117 for place 1 and -13 for place 2, and a score off
        // the board gets no mark.
        if (mark != null) Assert.Equal(247f - 130f * place, mark.transform.position.y);
    }

    [Fact]
    public void SavedBoardAndLevelAreReadOnTheNextStart()
    {
        Board(20000, 0, 0);
        Finish(14000, 0, 2, 2000);
        Do("wait 1.2");
        Ok();
        Ok();
        Assert.Equal(0, Shown("TotalScoreSprite"));
        Assert.Equal(80f, Gauge);
        Ok();
        Assert.Equal(SceneList.RANKING, Engine.Scene);
        // Starting Ranking again brings back the board, level 2, and exp 16000 (2000 + 14000),
        // which is frame 80 at level 2.
        Scenes.Start(SceneList.RANKING);
        Assert.Equal(new[] { 20000, 14000, 0 }, new[] { Shown("Rank0"), Shown("Rank1"), Shown("Rank2") });
        Assert.Equal(2, GameManager.Instance.level);
        Assert.Equal(16000, GameManager.Instance.exp);
    }
}
