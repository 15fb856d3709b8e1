/*
 * Plays the main scene through host commands and reads its state back from the show dump with
 * regular expressions. The values read are the ball's height, the score digits, the gauge count
 * and each object's animation. OnBeat polls the ball in 0.034 s steps and fires a gesture once the
 * ball is falling through the GREAT window, so lifts are timed by the ball rather than by fixed
 * waits. Kickoff gives a fresh start, and BackFrom returns from a mini game with GameManager
 * fields preset. The tests then check judging, combo, gauge, tricks, misses and the ways on to the
 * mini game and Result.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The main game (scene 2), played through the full-screen Touch object: taps timed by the ball's
// height in the screen dump, swipes and double taps.
public class MainGameTests : Game
{
    // The dump line of an active object ("" when it is not shown).
    private string Shown(string name)
    {
        // The pattern anchors a whole dump line that starts with optional indent, then the name
        // and a space, so Ball does not match a longer name. Regex.Escape keeps names like
        // FinishAnimation(Clone) literal. A failed match has Value "", which is what "not shown"
        // means here.
        return Regex.Match(Do("show"), "^ *" + Regex.Escape(name) + " .*$", RegexOptions.Multiline).Value;
    }

    // The ball's height as the screen shows it; NaN while it is hidden.
    private float BallY()
    {
        // This takes the second number in the position brackets, so "Ball (0.10, -1.30, 0.00)"
        // gives -1.30. It is parsed with the invariant culture so the decimal point reads alike on
        // every machine culture.
        Match m = Regex.Match(Shown("Ball"), @"\([^,]+, ([^,]+),");
        return m.Success ? float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture) : float.NaN;
    }

    // The score the screen shows (digits of ScoreSprite).
    private int Score()
    {
        // This joins the digit of each number0001_N sprite, in dump order, into one number, so
        // digits 1, 0, 0 read as 100. With no digits shown, int.Parse("") throws.
        return int.Parse(string.Concat(Regex.Matches(Do("show"), @"number0001_(\d)").Select(m => m.Groups[1].Value)));
    }

    /// <summary>
    /// This counts dump lines for objects named gauge plus one digit, one line per gauge point
    /// shown; two GREAT lifts show 2.
    /// </summary>
    private int Gauges() { return Regex.Matches(Do("show"), @"^ *gauge\d ", RegexOptions.Multiline).Count; }

    // Waits for the falling ball to come into the GREAT window (y -1.6..-1.12 holds for either
    // target spot), then does the gesture. Swipes of 300 fire at their first step.
    private string OnBeat(string gesture = "click Touch")
    {
        float last = BallY();
        for (int i = 0; i < 200; i++)
        {
            Do("wait 0.034");
            float y = BallY();
            // A GREAT needs a falling ball, so the gesture fires only when y dropped since the
            // last sample and lies strictly between -1.6 and -1.12. A hidden ball gives NaN, which
            // fails every comparison, so hidden frames never fire.
            if (y < last && y > -1.6f && y < -1.12f) return Do(gesture);
            last = y;
        }
        // After 200 steps, about 6.8 s, the test fails. Assert.Fail throws, so the return is never
        // reached.
        Assert.Fail("the ball never fell into the window");
        return null;
    }

    // Starts the game with a tap and lifts the ball the given times on the beat.
    private void Kickoff(int lifts = 0)
    {
        Start(SceneList.MAIN);
        // The half-second wait lets the scene reach StartText, and the tap then starts play.
        Do("wait 0.5", "click Touch");
        for (int i = 0; i < lifts; i++) OnBeat();
    }

    // Comes back to the game as a finished mini game of the given sequence leaves it.
    private void BackFrom(int sequence, bool clear, int combo = 10)
    {
        // Start runs the scene once so GameManager.Instance exists. Its fields are then set and
        // the scene reloaded, so the new scene reads them as a finished mini game would leave
        // them.
        Start(SceneList.MAIN);
        GameManager manager = GameManager.Instance;
        manager.sequenceNum = sequence;
        manager.isMiniGameClear = clear;
        manager.combo = combo;
        manager.score = 5000;
        manager.miniGameBonus = 700;
        Engine.LoadScene(SceneList.MAIN);
    }

    private string WaitFor(string text, float seconds)
    {
        string printed = "";
        // This polls in 0.1 s steps, at most seconds × 10 of them, and stops once the text has
        // appeared. It returns all the output so far, so a timeout shows as a failed Contains in
        // the caller.
        for (int i = 0; i < seconds * 10 && !printed.Contains(text); i++) printed += Do("wait 0.1");
        return printed;
    }

    [Fact]
    public void StartTextShowsAndATapKicksOff()
    {
        Start(SceneList.MAIN);
        Assert.Contains("sound 01_Main_sequence1", Printed);
        Assert.NotEmpty(Shown("StartText"));
        // The tap plays the cut-in sound. By 0.6 s later StartText is gone, the player kicks, and
        // the ball is above -1.1, out of the GREAT window.
        Assert.Contains("sound 04_main_cutin", Do("click Touch", "wait 0.6"));
        Assert.Empty(Shown("StartText"));
        Assert.Contains("lift_trick0004_anime_1_ssa", Shown("Player"));
        Assert.True(BallY() > -1.1f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void GreatLiftsScoreCountTheComboAndFillTheGauge()
    {
        Kickoff(1);
        Assert.Contains("judge_great", Shown("Judge"));
        Do("wait 0.6");
        // The score counts up after the judge, and 0.6 s later one GREAT shows 100. No combo shows
        // after the first lift; the second lift shows combo 2 and 200 points.
        Assert.Equal(100, Score());
        Assert.Contains("\"+ 100\"", Shown("AddScoreSprite"));
        Assert.Contains("score_ef_03_ssa", Shown("Effect"));
        Assert.Empty(Shown("ComboSprite"));
        OnBeat();
        Do("wait 0.6");
        Assert.Equal(200, Score());
        Assert.Contains("combo_number0000_2", Do("show"));
        Assert.Equal(2, Gauges());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void FlickUpLiftsHighUnderTheSpotlight()
    {
        Kickoff(1);
        // A flick up (drag 0 300) on the beat lifts the ball high and turns on the spotlight; a
        // second later the ball is above y 4.
        OnBeat("drag Touch 0 300");
        Assert.NotEmpty(Shown("SpotLight"));
        Do("wait 1");
        Assert.True(BallY() > 4f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TapOutOfTheAreaKicksOutAndLiftsNothing()
    {
        Kickoff(1);
        OnBeat("drag Touch 0 300");
        Do("wait 0.6");
        // While the ball is high, a tap plays the kick-out animation instead of lifting: there is
        // no minikick sound and the ball stays above 4.
        string tap = Do("click Touch", "wait 0.4");
        Assert.DoesNotContain("minikick", tap);
        Assert.Contains("defo_0002_kickout00_ssa", Shown("Player"));
        Assert.True(BallY() > 4f);
    }

    /// <summary>
    /// Four GREATs leave four gauge points, and the gauge shown afterwards is four less the trick's
    /// cost: 0 after S, 1 after XS. A left flick plays trick S and a right flick plays XS.
    /// </summary>
    [Theory]
    [InlineData(-300, "0001_trick_name01", "lift_trick0001_trick01_ssa", 0, 800)] // trick S costs 4
    [InlineData(300, "0000_trick_name00", "lift_trick0000_trick00_ssa", 1, 500)]  // trick XS costs 3
    public void FlickSidewaysFromAHighLiftPlaysATrick(int dx, string name, string trick, int gauges, int score)
    {
        Kickoff(4);
        OnBeat("drag Touch 0 300");
        OnBeat("drag Touch " + dx + " 0");
        Assert.Contains(name, Shown("TrickName"));
        Do("wait 2.2");
        Assert.Contains(trick, Shown("Player"));
        Assert.Contains(trick, Shown("SubPlayer"));
        // At this point the trick's points are not yet added. The 500 is five lifts at 100: four
        // taps plus the flick up.
        Assert.Equal(500, Score());
        Do("wait 2");
        Assert.Equal(500 + score, Score());
        Assert.Equal(gauges, Gauges());
        // Once the trick is over, the ball comes down again to be lifted as usual.
        Assert.Contains("minikick", OnBeat());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DoubleTapWhileHighSwitchesToOneLeg()
    {
        Kickoff(1);
        OnBeat("drag Touch 0 300");
        // Two quick taps on the high ball switch to the one-leg stance. The next GREAT from one
        // leg scores 150, so the total is 100 + 100 + 150.
        Do("wait 0.6", "click Touch", "click Touch");
        Assert.Contains("lift_trick0002_trick02_ssa", Shown("Player"));
        OnBeat();
        Do("wait 0.6");
        Assert.Contains("lift_trick0002_kick00_ssa", Shown("Player"));
        Assert.Equal(100 + 100 + 150, Score());
        Assert.Empty(Engine.Errors);
    }

    // While a switch is allowed, a flick is no tap: no kick follows it on its own.
    [Fact]
    public void FlickOnTheHighBallIsNotFollowedByAKick()
    {
        Kickoff(1);
        OnBeat("drag Touch 0 300");
        // After 1.6 s the ball is coming down between y 1 and 3. A downward flick there must not
        // be taken as a tap and kick.
        Do("wait 1.6");
        Assert.InRange(BallY(), 1f, 3f);
        Assert.DoesNotContain("minikick", Do("drag Touch 0 -300", "wait 0.5"));
    }

    [Fact]
    public void BallOnTheFloorIsAMissAndTheGameStartsAgain()
    {
        // Two lifts and no more: combo 2 shows, then the ball lands. The bounce sound plays, the
        // judge shows a miss and the combo returns to 0; 3 s later the start state is back and a
        // tap starts again.
        Kickoff(2);
        Do("wait 0.6");
        Assert.NotEmpty(Shown("ComboSprite"));
        Assert.Contains("sound 13_Skii_bound", Do("wait 1"));
        Assert.Contains("judge_miss", Shown("Judge"));
        Assert.Empty(Shown("ComboSprite"));
        Assert.Equal(0, GameManager.Instance.combo);
        Do("wait 3");
        Assert.NotEmpty(Shown("StartText"));
        Assert.Contains("lift_wait0000_anime_1_ssa", Shown("Player"));
        Assert.Contains("sound 04_main_cutin", Do("click Touch"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheTwentyNinthLiftLeadsToTheMiniGame()
    {
        // The 28th tap makes the next lift, the 29th, a mini-game lift that the player does by itself.
        Kickoff(27);
        Assert.Equal(10, Gauges());
        OnBeat();
        Assert.Contains("sound 10_main_wind", WaitFor("wind", 4));
        Assert.Contains("playing", Shown("TrickTime"));
        Assert.Contains("scene 3", Do("wait 1.1"));
        // The 28 tapped GREATs at 100 each make 2800 before scene 3, the mini game, loads.
        Assert.Equal(2800, GameManager.Instance.score);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BackFromAClearedMiniGameTheEarnedTrickAddsItsBonus()
    {
        // Sequence 1 cleared with combo 49 skips StartText and shows the earned trick 08. The
        // score becomes 5000 preset + 3000 for the trick + 700 mini-game bonus.
        BackFrom(1, true, 49);
        string shown = Do("wait 1.5", "show");
        Assert.DoesNotContain("StartText", shown);
        Assert.Contains("lift_trick0008_trick_name08_ssa", shown);
        Assert.Contains("jubilation", WaitFor("jubilation", 3));
        Do("wait 0.6");
        Assert.Equal(5000 + 3000 + 700, Score());
        Assert.NotEmpty(Shown("MirrorBall"));
        Assert.NotEmpty(Shown("ComboEffect"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BackFromAFailedMiniGameTheComboIsZeroAndPlayGoesOn()
    {
        // A failed return from sequence 2 plays sequence 3's music, starts lifting by itself and
        // zeroes the combo that was preset to 10.
        BackFrom(2, false);
        Assert.Contains("sound 03_Main_sequence3", Printed);
        Assert.Contains("minikick", WaitFor("minikick", 2));
        Assert.Equal(0, GameManager.Instance.combo);
        OnBeat();
        Assert.Contains("judge_great", Shown("Judge"));
        Assert.Empty(Engine.Errors);
    }

    [Theory]
    [InlineData(false)] // the next miss
    [InlineData(true)]  // the end of the earned trick's score effect
    public void TheLastSequenceFinishesIntoResult(bool clear)
    {
        BackFrom(3, clear);
        // This allows up to 10 s for the finish sound. The first tap after the finish animation
        // keeps scene 2, and the second moves on to scene 6.
        Assert.Contains("sound 16_main_Finish", WaitFor("Finish", 10));
        Assert.Contains("lift_main0000_finish_ssa", Shown("FinishAnimation(Clone)"));
        Do("click Touch", "wait 1.2");
        Assert.Equal(SceneList.MAIN, Engine.Scene);
        Assert.Contains("scene 6", Do("wait 1", "click Touch", "wait 1.2"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SingleTapTouchSendsTheSameActions()
    {
        Start(SceneList.MAIN);
        GameObject touch = GameObject.Find("Touch");
        // This swaps the double-tap touch handler for the single-tap one. With it, an 80-unit
        // upward drag already lifts high, and two taps on the high ball make the player kick out.
        Object.Destroy(touch.GetComponent<TouchWTap>());
        touch.AddComponent<Touch>();
        Assert.Contains("cutin", Do("wait 0.5", "click Touch"));
        OnBeat();
        Assert.Contains("judge_great", Shown("Judge"));
        OnBeat("drag Touch 0 80");
        Assert.NotEmpty(Shown("SpotLight"));
        Do("wait 0.6", "click Touch", "click Touch");
        Assert.Contains("kickout", Shown("Player"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ScoreLevelAndExperienceStayInGameManagerAcrossScenes()
    {
        // The save gives GameManager level 4 and exp 900. After a scene reload the score, level
        // and exp are unchanged, and the dump holds exactly one GameManager line.
        SaveLoad.Save(new SaveData { level = 4, exp = 900 });
        Kickoff(1);
        Do("wait 0.6");
        Engine.LoadScene(SceneList.MAIN);
        Do("wait 0.1");
        Assert.Equal(100, Score());
        Assert.Equal(4, GameManager.Instance.level);
        Assert.Equal(900, GameManager.Instance.exp);
        Assert.Single(Regex.Matches(Do("show"), "^GameManager ", RegexOptions.Multiline));
    }

    // Rules the jobs rest on.

    [Fact]
    public void TapsAreIgnoredWhileThePlayerIsNotReady()
    {
        Start(SceneList.MAIN);
        Do("click Touch", "wait 0.1");
        // Taps 0.1 s after the start tap, or 0.1 s after a GREAT, make no minikick, because the
        // player takes no tap until it is ready.
        Assert.DoesNotContain("minikick", Do("click Touch", "wait 0.2"));
        OnBeat();
        Assert.DoesNotContain("minikick", Do("wait 0.1", "click Touch"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TapInTheAreaButOffTheBeatLiftsWithoutScore()
    {
        Kickoff(1);
        Do("wait 0.6");
        // 0.6 s after the first lift the ball is between -1.08 and 0, above the GREAT window. A
        // tap there still lifts, but adds no score and no gauge point.
        Assert.InRange(BallY(), -1.08f, 0f);
        Assert.Contains("minikick", Do("click Touch", "wait 0.6"));
        Assert.Equal(100, Score());
        Assert.Equal(1, Gauges());
        OnBeat();
        Assert.Contains("defo_0000new_anime_1_ssa", Shown("Player"));
    }

    [Fact]
    public void LegsAndTargetSpotsAlternateAfterTwoGreats()
    {
        Kickoff(1);
        Assert.Contains("kick_r00", Shown("Player"));
        // The first kick uses the right leg with the target frame at x -0.22, and the next uses
        // the left leg with the frame at x 0.23.
        Assert.Contains("Frame (-0.22, -1.45", Do("show"));
        OnBeat();
        Assert.Contains("kick_l00", Shown("Player"));
        Assert.Contains("Frame (0.23, -1.45", Do("show"));
    }

    [Fact]
    public void AfterAHighLiftTheBeatIsAtTheHigherSpot()
    {
        Kickoff(1);
        OnBeat("drag Touch 0 300");
        // After a high lift the target frame moves to (1.30, -0.93).
        Assert.Contains("Frame (1.30, -0.93", Do("show"));
        float last = BallY();
        // This waits until the ball is falling and below -0.6. A tap there, still above the usual
        // window, is judged GREAT.
        while (!(BallY() < last && BallY() < -0.6f)) { last = BallY(); Do("wait 0.034"); }
        Assert.InRange(BallY(), -1.08f, -0.6f);
        Do("click Touch");
        Assert.Contains("judge_great", Shown("Judge"));
    }

    [Fact]
    public void SidewaysFlickWithoutGaugePointsIsANormalLift()
    {
        Kickoff(1);
        OnBeat("drag Touch 0 300");
        // One gauge point is less than any trick costs (XS costs 3), so a sideways flick is a
        // plain lift and shows no trick name.
        Assert.Contains("minikick", OnBeat("drag Touch -300 0"));
        Assert.DoesNotContain("trick_name", Shown("TrickName"));
    }

    [Fact]
    public void SecondSwitchReturnsToTwoFeetOncePerHighLift()
    {
        Kickoff(1);
        OnBeat("drag Touch 0 300");
        // Four taps on one high lift leave the one-leg trick02 animation. On the next high lift
        // two taps play trick02_02, and the player is then back at kick_r00 frame 0 of 24.
        Do("wait 0.6", "click Touch", "click Touch", "click Touch", "click Touch");
        Assert.Contains("trick02_ssa", Shown("Player"));
        Do("wait 1.2");
        OnBeat("drag Touch 0 300");
        Do("wait 0.6", "click Touch", "click Touch");
        Assert.Contains("trick02_02_ssa", Shown("Player"));
        Do("wait 1.1");
        Assert.Contains("kick_r00_ssa frame 0/24", Shown("Player"));
        Assert.Contains("minikick", OnBeat());
        Assert.Contains("defo_0002_kick", Shown("Player"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AfterAMissATapRestartsOnlyOnceThePlayerHasFallen()
    {
        Kickoff();
        WaitFor("bound", 3);
        // Both parts must be empty: just after the bounce StartText is not shown and a tap prints
        // nothing. Two seconds later a tap brings StartText back.
        Assert.Empty(Shown("StartText") + Do("click Touch"));
        Do("wait 2");
        Do("click Touch");
        Assert.NotEmpty(Shown("StartText"));
        Assert.Empty(Engine.Errors);
    }
}
