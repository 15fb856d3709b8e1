// Stand-in for the share plug-in: prints the text it would post.
using UnityEngine;

public static class ShareManager
{
    public static void SendTweet(string text) { Engine.Out.WriteLine("share: " + text); }
}
