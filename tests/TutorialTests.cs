/*
 * Plays the Tutorial through the host with scripted gestures. Walk holds the commands stage by
 * stage, and Play(n) starts the scene and replays the first n stages, so each test begins where
 * the tutorial waits for stage n's gesture. The helpers read the pop-up text, the current
 * animation of a named SsSprite, the alpha of each picture, and whether an object is present.
 * Expected text comes from the TutorialTextData resource, so the checks follow the data rather
 * than fixed strings.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The Tutorial (scene 10), played through the host as a new user would.
public class TutorialTests : Game
{
    // The walk, stage by stage: each stage ends where the tutorial waits for the next gesture.
    private static readonly string[][] Walk =
    {
        // the opening, the first pop-up: show all, next text, close
        new[] { "wait 3", "click Touch", "click Touch", "wait 1.5", "click Touch" },
        // tap kicks off; pop-up; the ball comes down to the foot
        new[] { "click Touch", "wait 3", "click Touch", "click Touch", "wait 1.5", "click Touch", "wait 1.5" },
        // tap lifts; pop-up; its close shows the gauge arrow
        new[] { "click Touch", "wait 2", "click Touch", "click Touch", "wait 1.5", "click Touch" },
        // the arrow goes; pop-up; the ball comes down
        new[] { "wait 3.5", "click Touch", "wait 1.5" },
        // flick up; pop-up; the ball comes down
        new[] { "drag Touch 0 100", "wait 2", "click Touch", "click Touch", "wait 2", "click Touch", "wait 2.5" },
        // flick right: the trick, a high lift, pop-up
        new[] { "drag Touch 100 0", "wait 6.5", "click Touch" },
        // double tap; pop-up; the big lift; the pictures fade in with a pop-up
        new[] { "click Touch", "click Touch", "wait 2", "click Touch", "click Touch", "wait 1.5", "click Touch", "wait 5" },
        // the pictures fade out one by one, each with its pop-up
        new[] { "click Touch", "click Touch", "wait 2", "click Touch", "wait 2.5", "click Touch", "wait 2.5", "click Touch", "click Touch", "wait 2", "click Touch" },
        // the last trick; the last pop-up closes into the main game
        new[] { "wait 8", "click Touch", "click Touch", "wait 1.5", "click Touch", "wait 1" },
    };

    /// <summary>
    /// Each call starts with Start on the Tutorial scene and then replays Walk[0] up to Walk[stages
    /// - 1]; Play(0) stops right after Start.
    /// </summary>
    private void Play(int stages)
    {
        Start(SceneList.TUTORIAL);
        for (int i = 0; i < stages; i++) Do(Walk[i]);
    }

    /// <summary>
    /// Reads line id from the same TutorialTextData resource that holds the tutorial's pop-up text.
    /// </summary>
    private static string Line(int id) { return Resources.Load<TextData>("Data/TutorialTextData").data[id].text; }
    private static string Text { get { return Find<TextMesh>("Text").text; } }
    /// <summary>
    /// Null when the sprite has no animation set.
    /// </summary>
    private static string Anim(string name) { return Find<SsSprite>(name).Animation?.name; }
    private static float Alpha(int picture) { return Find<Image>("Minigame" + picture).color.a; }
    /// <summary>
    /// GameObject.Find returns only active objects, so an inactive or destroyed object counts as
    /// not shown.
    /// </summary>
    private static bool Shown(string name) { return GameObject.Find(name) != null; }

    [Fact]
    public void PopUpTypesOutATapShowsAllTheNextGoesOnOrCloses()
    {
        Play(0);
        Do("wait 2.5");
        Assert.True(Shown("SkipBtn"));
        Assert.StartsWith(Text, Line(0));
        Assert.NotEqual(Line(0), Text);
        Do("click Touch");
        Assert.Equal(Line(0), Text);
        Do("click Touch", "wait 1.5");
        Assert.Equal(Line(1), Text);
        Do("click Touch");
        Assert.Equal("", Text);
        Assert.False(Shown("SkipBtn"));
        Assert.Equal("lift_tutorial00_tap_ssa", Anim("InputNavi"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TapKicksOff()
    {
        Play(1);
        Do("click Touch", "wait 1");
        Assert.Equal("lift_trick0004_anime_1_ssa", Anim("Player"));
        Assert.True(Find<Transform>("Ball").position.y > 2f);
        Do("wait 2");
        Assert.Equal(Line(2), Text);
    }

    [Fact]
    public void TapLiftsTheBallOnlyOnceItHasComeDownAndTheGaugeFills()
    {
        Play(1);
        // Walk[1] has seven commands, and the first six leave out its closing wait 1.5. So the
        // ball has not yet come down when the next tap is sent.
        Do(Walk[1][..6]);
        Do("click Touch");
        Assert.False(Shown("gauge0"));
        // Once the ball is down, the tap plays the kick sound, and each of gauge0 to gauge9 plays
        // its own animation, lift_main0000_gauge00_ssa to lift_main0000_gauge09_ssa.
        Assert.Contains("sound 05_main_minikick", Do("wait 1.5", "click Touch"));
        for (int i = 0; i < 10; i++) Assert.Equal("lift_main0000_gauge0" + i + "_ssa", Anim("gauge" + i));
        Do("wait 1.5");
        Assert.Equal(Line(4), Text);
    }

    [Fact]
    public void GaugeArrowShowsForAWhile()
    {
        Play(3);
        // The arrow is there when stage 2 ends and gone 3 s later, inside the 3.5 s wait that
        // Walk[3] begins with.
        Assert.True(Shown("TutorialGageArrow(Clone)"));
        Do("wait 3");
        Assert.False(Shown("TutorialGageArrow(Clone)"));
        Assert.Equal(Line(6), Text);
    }

    [Fact]
    public void FlickUpLiftsHighUnderTheSpotlight()
    {
        Play(4);
        Do("drag Touch 0 100");
        Assert.True(Shown("SpotLight"));
        Do("wait 1.5");
        Assert.True(Find<Transform>("DummyBall").position.y > 2f);
        Assert.Equal(Line(7), Text);
    }

    [Fact]
    public void FlickRightPlaysTheTrickWithItsName()
    {
        Play(5);
        // The trick name plays at once, the trick itself by 3 s, and its pop-up line by 6.5 s,
        // which matches the wait 6.5 in Walk[5].
        Assert.Contains("sound 12_Skii_Phase", Do("drag Touch 100 0"));
        Assert.Equal("lift_trick0000_trick_name00_ssa", Anim("TrickName"));
        Do("wait 3");
        Assert.Equal("lift_trick0000_trick00_ssa", Anim("Player"));
        Do("wait 3.5");
        Assert.Equal(Line(9), Text);
    }

    [Fact]
    public void DoubleTapSwitchesStance()
    {
        Play(6);
        // Two clicks with no wait between them count as the double tap.
        Do("click Touch", "click Touch");
        Assert.Equal("lift_trick0002_trick02_ssa", Anim("Player"));
        Do("wait 2");
        Assert.Equal(Line(10), Text);
    }

    [Fact]
    public void MiniGamePicturesFadeInAndOutWithTheirPopUps()
    {
        Play(7);
        Assert.Equal(new[] { 1f, 1f, 1f }, new[] { Alpha(1), Alpha(2), Alpha(3) });
        Assert.Equal(Line(12), Text);
        // Each picture's fade leaves its alpha at 0 while the later pictures stay at 1.
        Do("click Touch", "click Touch", "wait 2", "click Touch", "wait 2.5");
        Assert.Equal(new[] { 0f, 1f, 1f }, new[] { Alpha(1), Alpha(2), Alpha(3) });
        Assert.Equal(Line(14), Text);
        Do("click Touch", "wait 2.5");
        Assert.Equal(new[] { 0f, 0f, 1f }, new[] { Alpha(1), Alpha(2), Alpha(3) });
        Assert.Equal(Line(15), Text);
    }

    [Fact]
    public void LastTrickPlaysAndTheEndLeadsIntoTheMainGame()
    {
        Play(8);
        Do("wait 4.5");
        Assert.Equal("lift_trick0015_trick15_ssa", Anim("Player"));
        Do("wait 3.5", "click Touch", "click Touch", "wait 1.5");
        Assert.Equal(Line(18), Text);
        // The host prints "scene 2" as the main game loads, and finishing the tutorial stores 1
        // under the Tutorial preference.
        Assert.Contains("scene 2", Do("click Touch"));
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SkipGoesToTheMainGameAtOnce()
    {
        Play(0);
        Do("wait 3");
        Assert.Contains("scene 2", Do("click SkipBtn"));
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));
    }

    [Fact]
    public void TitleStartGoesToTheMainGameOnceTheTutorialIsDoneAlsoAfterARestart()
    {
        // The preference set by skipping outlasts the second Start, so the same start commands
        // then lead to scene 2 instead of scene 10.
        string[] start = { "touch", "wait 0.2", "click startBtn", "wait 3" };
        Start(SceneList.TITLE);
        Assert.Contains("scene 10", Do(start));
        Do("wait 3", "click SkipBtn");
        Start(SceneList.TITLE);
        Assert.Contains("scene 2", Do(start));
        Assert.Empty(Engine.Errors);
    }

    // A gesture that a step does not want leaves the step waiting with its hint shown.
    [Theory]
    [InlineData(1, "drag Touch 0 100", "lift_tutorial00_tap_ssa")]
    [InlineData(4, "click Touch", "lift_tutorial00_swaip02_ssa")]
    [InlineData(5, "drag Touch 0 100", "lift_tutorial00_swaip03_ssa")]
    [InlineData(6, "click Touch", "lift_tutorial00_w_tap_ssa")]
    public void GestureTheStepDoesNotWantChangesNothing(int stages, string gesture, string hint)
    {
        Play(stages);
        // The player's animation is noted before the gesture so the check below can show that the
        // gesture left it unchanged.
        string player = Anim("Player");
        Do(gesture, "wait 1");
        Assert.Equal(hint, Anim("InputNavi"));
        Assert.Equal(player, Anim("Player"));
        Assert.Equal("", Text);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DoubleTapsCountOnlyAtTheStanceStep()
    {
        Play(1);
        // At stage 1 a single tap already kicks off.
        Do("click Touch");
        Assert.Equal("lift_trick0004_anime_1_ssa", Anim("Player"));
        Play(6);
        // Taps 0.5 s apart count as two single taps: the double-tap hint stays and the stance does
        // not change.
        Do("click Touch", "wait 0.5", "click Touch", "wait 0.5");
        Assert.Equal("lift_tutorial00_w_tap_ssa", Anim("InputNavi"));
        Do("click Touch", "click Touch");
        Assert.Equal("lift_trick0002_trick02_ssa", Anim("Player"));
    }
}
