using UnityEngine;

public static class MiniGameScenes
{
    public static void Register()
    {
    }
}
