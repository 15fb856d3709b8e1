using UnityEngine;

public static class GalleryHelpScenes
{
    public static void Register()
    {
    }
}
