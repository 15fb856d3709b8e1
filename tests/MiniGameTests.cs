/*
 * Runs the three mini-game scenes and checks what they share. That is the trick-time effect on
 * arrival, the ready-go, inputs ignored before the start, the OK or miss result, and the return to
 * the main game. The return leaves isMiniGameClear and miniGameBonus set in GameManager. Open
 * saves a level and starts the scene, and Play adds the 3.4 s that arrival and ready-go take.
 * Screen parses each show-dump line into a match whose groups hold name, x, y, optional rotation
 * and the rest of the line, and the other helpers read from it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MiniGameTests : Game
{
    /// <summary>
    /// The Result clone shows either the Ok or the Miss animation.
    /// </summary>
    private const string Ok = "lift_m_game0000_ok00_ssa", Miss = "lift_m_game0000_miss00_ssa", Result = "MiniGameResult(Clone)";

    private static GameManager Manager { get { return SingleTon<GameManager>.Instance; } }

    // Opens a mini game for a player whose saved level is the given one.
    private void Open(int scene, int level = 0)
    {
        SaveLoad.Save(new SaveData { level = level });
        Start(scene);
    }

    // Opens it and waits through the trick-time effect and ready-go.
    private void Play(int scene, int level = 0)
    {
        Open(scene, level);
        Do("wait 3.4");
    }

    private string Wait(float seconds)
    {
        // The invariant culture writes fractional seconds with a point whatever the machine's
        // culture.
        return Do("wait " + seconds.ToString(CultureInfo.InvariantCulture));
    }

    // The screen dump, a match a line: name, x, y, rotation, what it shows.
    private List<Match> Screen()
    {
        // The position's third number is skipped. " rot N" is optional, so group 4 does not
        // succeed on an unrotated object.
        return Do("show").Split('\n').Select(l => Regex.Match(l, @"^\s*(\S+) \((\S+), (\S+), \S+\)(?: rot (\S+))?(.*)")).Where(m => m.Success).ToList();
    }

    private Match Shown(string name)
    {
        return Screen().FirstOrDefault(m => m.Groups[1].Value == name);
    }

    private static float Number(Match m, int group)
    {
        // A group that did not match reads as 0, such as the rotation of an object without " rot".
        return m.Groups[group].Success ? float.Parse(m.Groups[group].Value, CultureInfo.InvariantCulture) : 0f;
    }

    private string Showing(string name)
    {
        Match m = Shown(name);
        // Group 5 is the rest of the line after position and rotation, which is what the object
        // displays.
        return m == null ? null : m.Groups[5].Value;
    }

    // The time left as the timer's digits show it, in hundredths of a second.
    private int TimerShown()
    {
        // This takes one digit from each Num* line in dump order, so digits 0, 5, 4, 2 read as 542
        // hundredths, or 5.42 s.
        return int.Parse(string.Concat(Screen().Where(m => m.Groups[1].Value.StartsWith("Num")).Select(m => Regex.Match(m.Value, @"number0000_(\d)").Groups[1].Value)));
    }

    // Waits until the main game opens.
    private void UntilMainGame()
    {
        // This waits up to 40 half-seconds, 20 s in all, for the main scene.
        for (int i = 0; i < 40 && Engine.Scene != SceneList.MAIN; i++) Do("wait 0.5");
        Assert.Equal(SceneList.MAIN, Engine.Scene);
        Assert.Empty(Engine.Errors);
    }

    [Theory]
    [InlineData(SceneList.MINI_GAME_B, "Arrow0")]
    [InlineData(SceneList.MINI_GAME_A, "Btn0")]
    [InlineData(SceneList.MINI_GAME_C, "Mark")]
    public void ArrivalEndsTrickTimeBringsTheBallUpAndStartsAfterReadyGo(int scene, string game)
    {
        Open(scene);
        // By 1.2 s the phase sound has played, sequenceNum is 1 and the ball sits below y -10. 0.2
        // s later trick time is over and ready-go plays with the game's objects still hidden. 2 s
        // after that they show, and the ball has come up to between -1 and 2.
        Assert.Contains("sound 04_Skii_Phase", Do("wait 1.2"));
        Assert.Equal(1, Manager.sequenceNum);
        Assert.Contains("playing", Showing("TrickTime"));
        Assert.True(Number(Shown("Ball"), 3) < -10f);
        Do("wait 0.2");
        Assert.DoesNotContain("playing", Showing("TrickTime"));
        Assert.Contains("lift_m_game0000_ready_go_ssa", Showing("StartAnim"));
        Assert.Null(Shown(game));
        Do("wait 2");
        Assert.Null(Shown("StartAnim"));
        Assert.NotNull(Shown(game));
        Assert.InRange(Number(Shown("Ball"), 3), -1f, 2f);
        Assert.Empty(Engine.Errors);
    }

    [Theory]
    [InlineData(SceneList.MINI_GAME_B, "drag Script 0 100")]
    [InlineData(SceneList.MINI_GAME_A, "click Btn0")]
    [InlineData(SceneList.MINI_GAME_C, "click Script")]
    public void InputsBeforeTheStartAreIgnored(int scene, string input)
    {
        Open(scene);
        Do("wait 2");
        // At 2 s ready-go is still on, so the input makes no sound. At 3.4 s the game has started
        // with no result, so the input was not held over.
        Assert.DoesNotContain("sound", Do(input));
        Do("wait 1.4");
        Assert.Null(Shown("StartAnim"));
        Assert.Null(Shown(Result));
    }

    [Fact]
    public void ButtonsInLetterOrderClearWithTheTimeLeftAsBonusAndShowTheTrickName()
    {
        Play(SceneList.MINI_GAME_A);
        List<Match> screen = Screen();
        foreach (char letter in "abcde")
        {
            // Each click targets whichever button's sprite shows the letter, taking its name from
            // the dump, so the letters are pressed a to e.
            Do("click " + screen.First(m => m.Value.Contains("_btn_" + letter + "_ssa")).Groups[1].Value);
        }
        int timeLeft = TimerShown();
        Assert.Contains(Ok, Showing(Result));
        Do("wait 2.1");
        Assert.Contains("lift_trick0008_trick_name08_ssa", Showing("MGameTrickNameAnim"));
        Assert.Equal(SceneList.MINI_GAME_A, Engine.Scene);
        UntilMainGame();
        Assert.True(Manager.isMiniGameClear);
        Assert.InRange(timeLeft, 500, 600);
        // Between 5 and 6 s are left, and the bonus is the hundredths times 100, so 542 shown
        // gives 54200.
        Assert.Equal(timeLeft * 100, Manager.miniGameBonus);
    }

    [Fact]
    public void WrongButtonFailsDropsTheButtonsAndLeavesNoBonus()
    {
        Play(SceneList.MINI_GAME_A);
        Manager.miniGameBonus = 1; // left from an earlier mini game
        Do("click " + Screen().First(m => m.Value.Contains("_btn_b_ssa")).Groups[1].Value);
        Assert.Contains(Miss, Showing(Result));
        Assert.Equal(0, TimerShown());
        Do("wait 1");
        // One second after the miss, the Btns group has dropped below y -6.
        Assert.True(Number(Shown("Btns"), 3) < -6f);
        UntilMainGame();
        Assert.False(Manager.isMiniGameClear);
        Assert.Equal(0, Manager.miniGameBonus);
    }

    [Theory]
    [InlineData(SceneList.MINI_GAME_A, 18, 3.5f)]
    [InlineData(SceneList.MINI_GAME_B, 18, 6f)]
    public void TimeRunningOutFails(int scene, int level, float seconds)
    {
        // At level 18 game A runs out at 3.5 s and game B at 6 s. 0.2 s before that there is no
        // result, and 0.2 s after it there is a miss.
        Play(scene, level);
        Wait(seconds - 0.2f);
        Assert.Null(Shown(Result));
        Do("wait 0.4");
        Assert.Contains(Miss, Showing(Result));
        UntilMainGame();
    }

    [Theory]
    [InlineData(8, 0)]
    [InlineData(9, 1)]
    public void FromLevelNineOneButtonShowsAQuestionMark(int level, int marks)
    {
        Play(SceneList.MINI_GAME_A, level);
        // Level 8 shows no question-mark button and level 9 shows one.
        Assert.Equal(marks, Screen().Count(m => m.Value.Contains("_btn_q_ssa")));
    }

    private static string Swipe(float rotation)
    {
        // This maps rotation to a drag: 0 up, 90 left, 180 down, 270 right. Rounding to the
        // nearest 90 and taking % 4 folds whole turns back, so 270 + 180 = 450 gives 5, then 1,
        // the left drag.
        return "drag Script " + new[] { "0 100", "-100 0", "0 -100", "100 0" }[(int)Math.Round(rotation / 90f) % 4];
    }

    [Fact]
    public void SwipingTheWayEachArrowPointsClearsWithTheTimeLeftAsBonus()
    {
        Play(SceneList.MINI_GAME_B);
        List<Match> screen = Screen();
        for (int i = 0; i < 10; i++)
        {
            Assert.Null(Shown(Result));
            // The screen is read once before the swipes, so each rotation comes from the arrow's
            // starting pose.
            Do(Swipe(Number(screen.First(m => m.Groups[1].Value == "Arrow" + i), 4)), "wait 0.3");
        }
        int timeLeft = TimerShown();
        Assert.Contains(Ok, Showing(Result));
        UntilMainGame();
        Assert.True(Manager.isMiniGameClear);
        Assert.InRange(timeLeft, 600, 1200);
        Assert.Equal(timeLeft * 100, Manager.miniGameBonus);
    }

    [Fact]
    public void WrongSwipeThrowsTheArrowOffAndFails()
    {
        Play(SceneList.MINI_GAME_B);
        Do(Swipe(Number(Shown("Arrow0"), 4) + 180f), "wait 0.3");
        Match arrow = Shown("Arrow0");
        // A thrown arrow ends beyond ±4.8 in x or ±7.2 in y.
        Assert.True(Math.Abs(Number(arrow, 2)) > 4.8f || Math.Abs(Number(arrow, 3)) > 7.2f);
        Assert.Contains(Miss, Showing(Result));
        UntilMainGame();
        Assert.False(Manager.isMiniGameClear);
    }

    private static bool IsTarget(Match m)
    {
        // TargetParent also starts with "Target", so it is excluded by name.
        return m.Groups[1].Value.StartsWith("Target") && m.Groups[1].Value != "TargetParent";
    }

    // Waits until the next target stands the given steps above the mark.
    private void WaitForTarget(int steps)
    {
        for (int i = 0; i < 300; i++)
        {
            List<Match> screen = Screen();
            float mark = Number(screen.First(m => m.Groups[1].Value == "Mark"), 3);
            // Steps are 63 units apart. This matches when the first target's y is within 1 unit of
            // the mark's y + steps × 63; with the mark at -200, steps 1 waits for -137. After 300
            // polls, about 10 s, it returns without failing.
            if (Math.Abs(Number(screen.First(IsTarget), 3) - mark - steps * 63f) < 1f) return;
            Do("wait 0.034");
        }
    }

    // Taps when the next target stands the given steps above the mark; what the grade shows.
    private string TapAt(int steps)
    {
        WaitForTarget(steps);
        Do("click Script");
        // Null means no Grade is shown.
        return Showing("Grade");
    }

    [Fact]
    public void CatchingEveryTargetClearsWithFiveThousandAGreatAndHalfAGood()
    {
        Play(SceneList.MINI_GAME_C);
        // A target on the mark is GREAT, and one step above or below is GOOD. The three targets
        // taken here close the game with OK.
        Assert.Contains("judge_great", TapAt(0));
        Assert.Contains("playing", Showing("CorrectEffect"));
        Assert.Contains("judge_good", TapAt(1));
        Assert.Null(Shown(Result));
        Assert.Contains("judge_good", TapAt(-1));
        Assert.Contains(Ok, Showing(Result));
        UntilMainGame();
        // One GREAT at 5000 and two GOODs at 2500 make 10000.
        Assert.Equal(10000, Manager.miniGameBonus);
    }

    [Fact]
    public void TapOffTheMarkFails()
    {
        Play(SceneList.MINI_GAME_C);
        // Two steps off gets no grade, and the game is lost.
        Assert.Null(TapAt(2));
        Assert.Contains(Miss, Showing(Result));
        UntilMainGame();
    }

    [Fact]
    public void TargetPassingTheMarkFails()
    {
        Play(SceneList.MINI_GAME_C);
        // A target three steps below the mark has not failed yet; 0.2 s later it has.
        WaitForTarget(-3);
        Assert.Null(Shown(Result));
        Do("wait 0.2");
        Assert.Contains(Miss, Showing(Result));
    }

    [Theory]
    [InlineData(10, 9, 4)]
    public void TargetsAndSpeedFollowTheLevel(int level, int targets, int stepsIn12Frames)
    {
        Play(SceneList.MINI_GAME_C, level);
        Assert.Equal(targets, Screen().Count(IsTarget));
        // Level 10 gives nine targets, and waiting 0.4 s prints the PiPiPi sound four times.
        Assert.Equal(stepsIn12Frames, Regex.Matches(Do("wait 0.4"), "15_Skii_PiPiPi").Count);
    }
}
