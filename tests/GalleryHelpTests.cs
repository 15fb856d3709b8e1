/*
 * Drives the Gallery and Help scenes through host commands and checks what they show. The Gallery
 * tests cover which trick buttons a saved level unlocks, the pop-up pager a trick opens, paging by
 * drag, springing back and closing. The Help tests cover a category's pages and arrow buttons, and
 * the back step. Gallery saves a level before starting the scene, so the scene reads it. The
 * helpers read sprite names off Image components and find the pager page that sits centred. Most
 * tests end by asserting that the engine logged no errors.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GalleryHelpTests : Game
{
    // Opens the Gallery with the given saved level.
    private void Gallery(int level = 0)
    {
        // The save comes before Start so the scene sees this level; TricksOpenByLevel shows that
        // levels 1 and 19 give different buttons.
        SaveLoad.Save(new SaveData { level = level });
        Start(SceneList.GALLERY);
        Do("wait 0.5");
    }

    private static string Sprite(string name)
    {
        // Find returns null when no object has this name, and reading .sprite then throws, so
        // callers only ask for objects the scene must show.
        return Find<Image>(name).sprite.name;
    }

    // The pop-up page in the middle of the pager, and its description.
    private static string Shown()
    {
        // Pages are the children of Content, and the one shown is the active page whose world x is
        // within 1 unit of 0. Null is returned when no page is centred, for example in the middle
        // of a slide.
        foreach (Transform page in GameObject.Find("Content").transform)
        {
            // Both checks are needed: an active page off to one side fails the position test, and
            // an inactive page is skipped even at x 0.
            if (page.gameObject.activeSelf && Mathf.Abs(page.position.x) < 1f) return page.FindChild("PopUpText").GetComponent<Text>().text;
        }
        return null;
    }

    [Theory]
    [InlineData(1, "02", "00 01 06 07 08 09 lock lock lock 13 lock lock")]
    [InlineData(19, "20", "00 01 06 07 08 09 10 11 12 13 14 15")]
    public void TricksOpenByLevel(int level, string shown, string buttons)
    {
        Gallery(level);
        // Num0 and Num1 are two digit sprites, and stripping their shared prefix leaves the
        // digits. Saved level 1 shows "02" and level 19 shows "20", the saved level plus one.
        Assert.Equal(shown, string.Concat(Sprite("Num0"), Sprite("Num1")).Replace("number0000_", ""));
        // This reads the twelve buttons Btn0 to Btn11.
        string names = string.Join(" ", Enumerable.Range(0, 12).Select(i => Sprite("Btn" + i)));
        // "trick_name" has to be removed before "trick_", or an open button such as trick_name06
        // would read "name06" instead of "06".
        Assert.Equal(buttons, names.Replace("trick_name", "").Replace("trick_", ""));
        // The list ends at Btn11, so no thirteenth button may exist.
        Assert.Null(GameObject.Find("Btn12"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LockedTrickBeeps()
    {
        Gallery();
        // At level 0 Btn5 is locked, though at level 1 it opens as trick 09. Clicking it plays
        // only the beep and opens no pop-up.
        Assert.Contains("sound 03_total_beep", Do("click Btn5"));
        Assert.Null(GameObject.Find("PopUp"));
    }

    [Fact]
    public void OpenTrickShowsPopUpAndDisablesList()
    {
        Gallery();
        // Btn2 holds trick 06 and opens the pager on the third of its six pages. The wait lets the
        // pop-up come in.
        Do("click Btn2", "wait 0.5");
        Assert.Equal("3 / 6", Find<Text>("PageNum").text);
        Assert.StartsWith("One Leg Flick:", Shown());
        // The show dump prints each object's name, its position and what it displays; the title
        // sits at y 250 with trick 06's name image.
        Assert.Contains("PopUpTitle (0.00, 250.00, 0.00) | image trick_name06", Do("show"));
        Assert.Equal("lift_trick0006_trick06_ssa", Find<SsSprite>("PlayerAnim").Animation.name);
        Assert.False(Find<ScrollRect>("Scroll").enabled);
        Assert.False(Find<Scrollbar>("Scrollbar").enabled);
        // While the pop-up is open the list neither scrolls nor reacts, so even the locked Btn5
        // makes no beep and the page stays at 3 / 6.
        Assert.DoesNotContain("sound", Do("click Btn5", "click Btn3"));
        Assert.Equal("3 / 6", Find<Text>("PageNum").text);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// A left drag of 200 turns to the next page and a right drag of 200 to the one before. A drag
    /// of 150 is too short, so the page springs back to 3. Btn0 dragged right ends on page 1 and
    /// Btn9 dragged left ends on page 6.
    /// </summary>
    [Theory]
    [InlineData("Btn2", -200, "4 / 6", "One Leg Heel Pop:")]
    [InlineData("Btn2", 200, "2 / 6", "Heel Pop:")]
    [InlineData("Btn2", -150, "3 / 6", "One Leg Flick:")]
    [InlineData("Btn0", 200, "1 / 6", "Side Flick:")]
    [InlineData("Btn9", -200, "6 / 6", "Sit Down Lift:")]
    public void DragTurnsPageOrSpringsBack(string button, float dx, string page, string text)
    {
        Gallery();
        Do("click " + button, "wait 0.5", "drag PopUpScroll " + dx + " 0", "wait 1");
        Assert.Equal(page, Find<Text>("PageNum").text);
        Assert.StartsWith(text, Shown());
        // Whatever page it ends on, the player animation settles back at x 0.
        Assert.Equal(0f, GameObject.Find("PlayerAnim").transform.position.x, 2);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PopUpCloseEnablesList()
    {
        Gallery();
        // After closing, the list works again: the locked Btn5 beeps and Btn1 opens the pager on
        // page 2.
        Do("click Btn2", "wait 0.5", "click PopUpClose");
        Assert.Null(GameObject.Find("PopUp"));
        Assert.True(Find<ScrollRect>("Scroll").enabled && Find<Scrollbar>("Scrollbar").enabled);
        Assert.Contains("sound 03_total_beep", Do("click Btn5"));
        Do("click Btn1", "wait 0.5");
        Assert.Equal("2 / 6", Find<Text>("PageNum").text);
        Assert.StartsWith("Heel Pop:", Shown());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PopUpClosedWhileAPageSlidesStillTurnsPagesWhenOpenedAgain()
    {
        Gallery();
        // The pop-up is closed while the dragged page is still sliding. On reopening, the pager
        // must still turn from page 3 to page 4.
        Do("click Btn2", "wait 0.5", "drag PopUpScroll -200 0", "click PopUpClose");
        Do("click Btn2", "wait 0.5", "drag PopUpScroll -200 0", "wait 1");
        Assert.Equal("4 / 6", Find<Text>("PageNum").text);
        Assert.StartsWith("One Leg Heel Pop:", Shown());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CloseBtnGoesToTitle()
    {
        Gallery();
        // The 2.1 s wait gives the scene change time to finish before the scene is checked.
        Do("click CloseBtn", "wait 2.1");
        Assert.Equal(SceneList.TITLE, Engine.Scene);
        Assert.Empty(Engine.Errors);
    }

    private static bool Shows(string name)
    {
        return GameObject.Find(name) != null;
    }

    // A category opens at its first page; the arrows turn its pages and hide at its ends.
    [Fact]
    public void HelpCategoryPages()
    {
        // These are indexes into HelpTextData's entries, and this category runs from 13 to 17.
        // That makes four RightBtn clicks from its first page to its last.
        const int first = 13, last = 17;
        CustomText[] pages = ((TextData)Resources.Load("Data/HelpTextData", typeof(TextData))).data;
        Start(SceneList.HELP);
        Do("wait 0.5", "click HowToTrick", "wait 2.1");
        // With a category open, the category list's Animation object is no longer shown.
        Assert.False(Shows("Animation"));
        Assert.Equal(pages[first].text, Find<TextMesh>("HelpText").text);
        Assert.True(Shows("RightBtn") && !Shows("LeftBtn"));
        for (int i = first; i < last; i++) Do("click RightBtn", "wait 2.1");
        Assert.Equal(pages[last].text, Find<TextMesh>("HelpText").text);
        // The image animation's name is built from the page id plus one, in two digits; an id of 4
        // gives lift_help0000_page_05_ssa.
        Assert.Equal("lift_help0000_page_" + (pages[last].id + 1).ToString("D2") + "_ssa", Find<SsSprite>("Image").Animation.name);
        Assert.True(!Shows("RightBtn") && Shows("LeftBtn"));
        Do("click LeftBtn", "wait 2.1");
        Assert.Equal(pages[last - 1].text, Find<TextMesh>("HelpText").text);
        Assert.True(Shows("RightBtn"));
        // One LeftBtn click already went back to entry 16, so this loop clicks 3 more times (i
        // from 14 to 16) to reach 13.
        for (int i = first + 1; i < last; i++) Do("click LeftBtn", "wait 2.1");
        Assert.Equal(pages[first].text, Find<TextMesh>("HelpText").text);
        Assert.True(Shows("RightBtn") && !Shows("LeftBtn"));
        Assert.Empty(Engine.Errors);
    }

    [Theory]
    [InlineData("click BackBtn")]
    [InlineData("key Escape")]
    public void HelpBackGoesToCategoriesThenTitle(string back)
    {
        Start(SceneList.HELP);
        // Moving to the second page checks that back works from inside a category. The first back
        // returns to the category list, still in HELP, and the second goes to Title; BackBtn and
        // Escape are tested alike.
        Do("wait 0.5", "click HowToTrick", "wait 2.1", "click RightBtn", "wait 2.1", back, "wait 2.1");
        Assert.Equal(SceneList.HELP, Engine.Scene);
        Assert.True(Shows("Animation") && !Shows("HelpText") && !Shows("RightBtn") && !Shows("LeftBtn"));
        Do(back, "wait 2.1");
        Assert.Equal(SceneList.TITLE, Engine.Scene);
        Assert.Empty(Engine.Errors);
    }
}
