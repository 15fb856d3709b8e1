using UnityEngine;

public static class TutorialScene
{
    public static void Register()
    {
    }
}
