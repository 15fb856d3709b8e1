// Stand-in for the ad network's SDK: no ads here. It remembers that it was set up and prints a
// line for each request.
using UnityEngine;

public static class ADGUnitySDK
{
    private static bool initialized;

    public static void initADG()
    {
        initialized = true;
        Engine.Out.WriteLine("ad: set up");
    }

    public static bool canCallADG() { return initialized; }

    public static void showADG() { Engine.Out.WriteLine("ad: shown"); }

    public static void hideADG() { Engine.Out.WriteLine("ad: hidden"); }

    public static void pauseADG() { Engine.Out.WriteLine("ad: paused"); }

    public static void resumeADG() { Engine.Out.WriteLine("ad: resumed"); }
}
