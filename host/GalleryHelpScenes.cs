// Scenes 8 (Gallery) and 9 (Help), and the trick animations that the Gallery's pop-up plays.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the Gallery and Help scenes, and registers one trick-animation prefab for each entry of
/// the trick text data.
/// </summary>
public static class GalleryHelpScenes
{
    public static void Register()
    {
        Engine.Scenes[SceneList.GALLERY] = Gallery;
        Engine.Scenes[SceneList.HELP] = Help;
        // Tricks is read both here and in Gallery, so the prefabs and the name sprites come from
        // the same list in the same order.
        foreach (CustomText trick in Tricks())
        {
            // The name is declared inside the loop, so each prefab builder captures its own name.
            // For id 3 it is lift_trick0003_trick03_ssa, because D2 pads the id to two digits.
            string anime = "lift_trick00" + trick.id.ToString("D2") + "_trick" + trick.id.ToString("D2") + "_ssa";
            Engine.Prefabs["Prefab/TrickAnimation/" + anime] = () => Build.Ss(anime, null, anime, 60, 0).gameObject;
        }
    }

    // The Gallery's tricks, one a pop-up page, as its text data lists them.
    private static CustomText[] Tricks()
    {
        return ((TextData)Resources.Load("Data/TrickTextData", typeof(TextData))).data;
    }

    private static void Gallery()
    {
        // The shared GameManager, main camera and database come first, before any object that
        // looks them up.
        Build.Common();

        // The pop-up first: its pager and pages wake before Gallery hides it.
        GameObject popUp = Build.Ui("PopUp", null);
        Build.Camera("PlayerAnimCamera", popUp.transform);
        Place(Build.Ui("PageNum", popUp.transform, typeof(Text)), 0f, -300f);
        Place(Build.Ui("PopUpClose", popUp.transform, typeof(Image), typeof(Button)), 250f, 380f);
        GameObject pager = Place(Build.Ui("PopUpScroll", popUp.transform, typeof(GalleryPopUpScroll)), -400f, 0f);
        GameObject content = Build.Ui("Content", pager.transform);
        // Only three pages exist, and the pager reuses them as it scrolls.
        var pages = new GalleryPopUp[3];
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i] = Build.Ui("PopUp" + i, content.transform, typeof(GalleryPopUp)).GetComponent<GalleryPopUp>();
            Place(Build.Ui("PopUpTitle", pages[i].transform, typeof(Image)), 0f, 250f);
            Place(Build.Ui("PopUpText", pages[i].transform, typeof(Text)), 0f, -200f);
        }
        for (int i = 0; i < pages.Length; i++)
        {
            // The pages form a ring, and (i + 2) % 3 is i - 1 without going negative. Page 0 gets
            // page 2 as prev and page 1 as next.
            pages[i].prev = pages[(i + 2) % 3];
            pages[i].next = pages[(i + 1) % 3];
        }
        var names = new List<Sprite>();
        foreach (CustomText trick in Tricks())
        {
            names.Add(Build.Blank("trick_name" + trick.id.ToString("D2")));
        }
        // The lock sprite goes after every trick name, so with N tricks it sits at index N.
        names.Add(Build.Blank("trick_lock"));
        GalleryPopUpScroll scroll = pager.GetComponent<GalleryPopUpScroll>();
        scroll.trickNameSprite = names.ToArray();
        // Content was made by Build.Ui, so its transform is a RectTransform and the cast holds.
        scroll.content = (RectTransform)content.transform;

        // The list: a column of trick buttons that Gallery fills from Btn0, and its scroll bar.
        GameObject list = Build.Ui("Scroll", null, typeof(ScrollRect));
        Place(Build.Ui("List", list.transform), 0f, 300f);
        // GetChild(0) is the List object made just above, so Btn0 becomes the first row of the
        // list.
        Build.Ui("Btn0", list.transform.GetChild(0), typeof(Image), typeof(Button));
        Place(Build.Ui("Scrollbar", null, typeof(Scrollbar)), 300f, 0f);

        GameObject level = Place(Build.Ui("LevelNumber", null, typeof(ImageNumber)), 150f, 420f);
        Build.Ui("Num0", level.transform, typeof(Image));
        Build.Ui("Num1", level.transform, typeof(Image));
        Place(Build.Button("CloseBtn", null).gameObject, -250f, 420f);

        // The method Gallery hides the component type of the same name, so global:: is needed to
        // name the type.
        global::Gallery gallery = Build.Obj("Script", null, typeof(global::Gallery)).GetComponent<global::Gallery>();
        gallery.popUpObj = popUp;
        gallery.popUpScroll = scroll;
    }

    private static void Help()
    {
        Build.Common();
        Place(Build.Button("RightBtn", null).gameObject, 250f, -380f);
        Place(Build.Button("LeftBtn", null).gameObject, -250f, -380f);
        GameObject group = Build.Obj("Animation");
        string[] categories = { "BaseOperation", "GameFlow", "HowToTrick", "GetTrick" };
        for (int i = 0; i < categories.Length; i++)
        {
            // The buttons are 160 apart from the top: y is 240, 80, -80 and -240.
            Place(Build.Button(categories[i], group.transform).gameObject, 0f, 240f - 160f * i);
        }
        Place(Build.Button("BackBtn", null).gameObject, -250f, 420f);

        // The page: Help hides and shows the parent of HelpText.
        GameObject page = Build.Obj("Page");
        Place(Build.Obj("HelpText", page.transform, typeof(TextMesh)), 0f, -200f);
        Place(Build.Ss("Image", page.transform, null, 60, 0).gameObject, 0f, 100f);
        // Built last, after every object that the Help script may look up.
        Build.Obj("Script", null, typeof(global::Help));
    }

    /// <summary>
    /// Sets the local position with z 0 and returns the object, so a call can be wrapped around a
    /// build call.
    /// </summary>
    private static GameObject Place(GameObject go, float x, float y)
    {
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }
}
