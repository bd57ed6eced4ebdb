// Starts the game as example/ does, each test on a fresh prefs file; the engine is one static world,
// so the tests run one at a time.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Host : IDisposable
{
    readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

    protected Host()
    {
        PlayerPrefs.path = prefs;
        Scenes.Start();
    }

    /// <summary>Starts the host again on the same prefs file, as a later run of the example would.</summary>
    protected static void Restart() => Scenes.Start();

    protected static void Wait(float seconds) => Engine.Run(seconds);

    /// <summary>What the stand-ins and scripts print while the action runs.</summary>
    protected static string Output(Action action)
    {
        TextWriter old = Console.Out;
        StringWriter text = new StringWriter();
        Console.SetOut(text);
        try { action(); }
        finally { Console.SetOut(old); }
        return text.ToString();
    }

    public void Dispose()
    {
        File.Delete(prefs);
        Time.timeScale = 1f;
    }
}
