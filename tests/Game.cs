using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the program as the host does, with its saves in a temporary folder, and keeps what it
// prints. The engine stand-in is static, so tests run one at a time.
public abstract class Game : IDisposable
{
    private readonly StringWriter output = new StringWriter();
    protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "liftgame-tests-" + Guid.NewGuid().ToString("N"));

    protected Game()
    {
        Engine.Out = output;
        Application.persistentDataPath = SaveFolder;
        UnityEngine.Random.InitState(7);
    }

    public void Dispose()
    {
        Engine.Out = Console.Out;
        if (Directory.Exists(SaveFolder)) Directory.Delete(SaveFolder, true);
    }

    protected void Start(int scene)
    {
        Scenes.Start(scene);
    }

    // Runs host commands, one a line, and returns what they printed.
    protected string Do(params string[] commands)
    {
        int from = output.GetStringBuilder().Length;
        foreach (string command in commands) Commands.Run(command);
        return output.ToString().Substring(from);
    }

    protected string Printed { get { return output.ToString(); } }

    protected static T Find<T>(string name) where T : Component
    {
        GameObject go = GameObject.Find(name);
        return go == null ? null : go.GetComponent<T>();
    }
}
