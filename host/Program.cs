// The program's start: does the engine's and the device's part. It registers the scene and
// prefab builders, opens scene 0 (or the scene given), then reads one command a line from
// standard input and prints what happens.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        int scene = args.Length > 0 ? int.Parse(args[0]) : SceneList.LOGO;
        Scenes.Start(scene);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Commands.Run(line)) break;
        }
        return 0;
    }
}

public static class Commands
{
    // Runs one command; false when it was quit.
    public static bool Run(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        switch (words[0])
        {
            case "wait":
                Engine.Run(Number(words[1]));
                break;
            case "click":
                Engine.Click(words[1]);
                break;
            case "touch":
                Engine.Touch();
                break;
            case "drag":
                Engine.Drag(words[1], Number(words[2]), Number(words[3]));
                break;
            case "key":
                Engine.Key(words[1]);
                break;
            case "pause":
                Engine.Pause(true);
                break;
            case "resume":
                Engine.Pause(false);
                break;
            case "show":
                Engine.Dump();
                break;
            case "quit":
                return false;
            default:
                Engine.Out.WriteLine("unknown command " + words[0]);
                break;
        }
        return true;
    }

    private static float Number(string word)
    {
        return float.Parse(word, System.Globalization.CultureInfo.InvariantCulture);
    }
}
