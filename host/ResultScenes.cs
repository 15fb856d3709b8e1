using UnityEngine;

public static class ResultScenes
{
    public static void Register()
    {
    }
}
