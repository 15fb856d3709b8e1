/*
 * Drives the Logo and Title scenes through the host. Each test calls Start on a scene, sends
 * commands such as wait, touch, click, pause and resume through Do, and then checks the current
 * scene, the printed output or a found component. They cover the title animation timing, where
 * each button leads, the idle move to Ranking, pausing, the ad, the one GameManager, effects,
 * fades and the frame-rate label.
 */
using UnityEngine;
using Xunit;

public class TitleTests : Game
{
    [Fact]
    public void StartOpensLogoThenTitle()
    {
        Start(SceneList.LOGO);
        // One second in, Logo still shows; by two seconds Title has loaded.
        Do("wait 1");
        Assert.Equal(SceneList.LOGO, Engine.Scene);
        Do("wait 1");
        Assert.Equal(SceneList.TITLE, Engine.Scene);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TitleAnimationShowsTheButtonsAtFrame140()
    {
        Start(SceneList.TITLE);
        // Four seconds in, startBtn is absent, and at five seconds all four buttons show. At the
        // 30 frames per second that FrameRateShowsAsALabel reads, frame 140 falls near 4.67 s,
        // between the two checks.
        Assert.DoesNotContain("startBtn", Do("wait 4", "show"));
        string screen = Do("wait 1", "show");
        foreach (string name in new[] { "startBtn", "optionBtn", "galleryBtn", "world_rankBtn" })
        {
            Assert.Contains(name, screen);
        }
        Assert.Contains("sound 00_Title_bgm", Printed);
    }

    [Fact]
    public void TouchSkipsTheTitleAnimation()
    {
        Start(SceneList.TITLE);
        // A touch one second in jumps the Title sprite to frame 140 or later, so the buttons show
        // without the rest of the wait.
        string screen = Do("wait 1", "touch", "show");
        Assert.Contains("startBtn", screen);
        Assert.True(Find<SsSprite>("Title").AnimFrame >= 140f);
    }

    [Theory]
    [InlineData("startBtn", false, SceneList.TUTORIAL)]
    [InlineData("startBtn", true, SceneList.MAIN)]
    [InlineData("optionBtn", false, SceneList.HELP)]
    [InlineData("galleryBtn", false, SceneList.GALLERY)]
    public void ButtonsLeadToTheirScenes(string button, bool tutorialDone, int scene)
    {
        Start(SceneList.TITLE);
        // The Tutorial preference is set after Start and before the click; at 1 it sends startBtn
        // to the main game instead of the tutorial.
        if (tutorialDone) PlayerPrefs.SetInt("Tutorial", 1);
        // The touch skips the animation, so the buttons exist when the click comes.
        Do("touch", "wait 0.1", "click " + button);
        Assert.Contains("sound 01_total_botan", Printed);
        Do("wait 5");
        Assert.Equal(scene, Engine.Scene);
    }

    [Fact]
    public void WorldRankOpensTheRankingBoard()
    {
        Start(SceneList.TITLE);
        Assert.Contains("ranking board: opened", Do("touch", "wait 0.1", "click world_rankBtn", "wait 3"));
        Assert.Equal(SceneList.TITLE, Engine.Scene);
    }

    [Fact]
    public void LeftAloneTheTitleGoesToRankingAndPauseRestartsTheCount()
    {
        Start(SceneList.TITLE);
        // Unpaused time on Title adds up to 30 s with no scene change, yet 6 s more reaches
        // Ranking; the test's name reads this as the pause restarting the idle count.
        Do("wait 15", "pause", "wait 10", "resume", "wait 15");
        Assert.Equal(SceneList.TITLE, Engine.Scene);
        Do("wait 6");
        Assert.Equal(SceneList.RANKING, Engine.Scene);
    }

    [Fact]
    public void ALateClickAnswersWithinOneButtonReplay()
    {
        Start(SceneList.TITLE);
        Do("touch", "wait 6", "click optionBtn", "wait 5");
        Assert.Equal(SceneList.HELP, Engine.Scene);
    }

    [Fact]
    public void NothingMovesWhileTheAppIsPaused()
    {
        Start(SceneList.TITLE);
        // Eight seconds pass but only three unpaused, and startBtn stays hidden, so paused time
        // does not advance the animation.
        Do("wait 3", "pause", "wait 5");
        Assert.DoesNotContain("startBtn", Do("show"));
        Assert.Contains("ad: resumed", Do("resume"));
    }

    [Fact]
    public void AdIsSetUpOnTheFirstVisitAndShownLater()
    {
        Start(SceneList.TITLE);
        Do("wait 1");
        Assert.True(ADGUnitySDK.canCallADG());
        // Coming back from Gallery through CloseBtn shows the ad without setting it up a second
        // time.
        string again = Do("touch", "wait 0.1", "click galleryBtn", "wait 5", "click CloseBtn", "wait 3");
        Assert.Equal(SceneList.TITLE, Engine.Scene);
        Assert.Contains("ad: shown", again);
        Assert.DoesNotContain("ad: set up", again);
    }

    [Fact]
    public void OneMusicPlayerStaysAcrossScenes()
    {
        Start(SceneList.LOGO);
        Do("wait 2");
        // Loading Title again while the game runs prints no second start of the title music and
        // leaves one GameManager.
        Engine.LoadScene(SceneList.TITLE);
        string second = Do("wait 1");
        Assert.DoesNotContain("sound 00_Title_bgm", second);
        Assert.Single(Engine.objects, o => o.name == "GameManager");
        // Fade, TrickTime and the music and effect players.
        Assert.Equal(4, GameManager.Instance.transform.childCount);
    }

    [Fact]
    public void AnEffectPlaysBeforeTheSoundPlayersHaveStarted()
    {
        Start(SceneList.GALLERY);
        // The effect is asked for right after Start, and its sound name is still printed.
        SingleTon<SoundControl>.Instance.PlaySE("btn");
        Assert.Contains("sound 01_total_botan", Printed);
    }

    [Fact]
    public void FadeCoversTheViewAndCallsBack()
    {
        Start(SceneList.TITLE);
        Fade fade = GameManager.Instance.fade;
        bool fadedIn = false, fadedOut = false;
        fade.fadeInFinishedCallback = () => fadedIn = true;
        fade.fadeOutFinishedCallback = () => fadedOut = true;
        // The fade-in callback fires between 0.5 and 1.1 s and leaves alpha at 1; the fade-out
        // then deactivates the fade object.
        fade.StartFadeIn();
        Do("wait 0.5");
        Assert.False(fadedIn);
        Do("wait 0.6");
        Assert.True(fadedIn);
        Assert.Equal(1f, fade.GetAlpha());
        fade.StartFadeOut();
        Do("wait 1.1");
        Assert.True(fadedOut);
        Assert.False(fade.gameObject.activeSelf);
    }

    [Fact]
    public void FrameRateShowsAsALabel()
    {
        Start(SceneList.TITLE);
        Assert.Contains("label 30.00", Do("wait 2", "show"));
    }

    [Fact]
    public void EventSystemTestLogsTheEventsItIsSent()
    {
        Start(SceneList.TITLE);
        new GameObject("Probe").AddComponent<EventSystemTest>();
        // The probe is added at run time, and a 30-unit sideways drag on it prints both the
        // end-of-drag line and the drop line.
        string printed = Do("drag Probe 30 0");
        Assert.Contains("OnEndDrag : ", printed);
        Assert.Contains("OnDrop : ", printed);
    }
}
