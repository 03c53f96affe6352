using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A launch of the example in a fresh scene, with its own PlayerPrefs file and captured log.</summary>
public class Game : IDisposable
{
    public readonly string prefs;
    public readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;
    public Host host;

    public Game(bool guideFinished = true, string prefsFile = null)
    {
        prefs = prefsFile ?? Path.GetTempFileName();
        if (prefsFile == null && guideFinished)
            File.WriteAllText(prefs, "GuideShowKey21\t2\n");
        Console.SetOut(log);
        GameManager.isGameInit = false;
        AdController.adControllerInsta = new AdController();
        host = new Host(prefs);
    }

    public GameManager gm => host.scene.gameManager;
    public GamePanel panel => gm.gamePanel;
    public string Do(string command) => host.Do(command);

    /// <summary>Launches again with the same PlayerPrefs file.</summary>
    public Game Restart()
    {
        Console.SetOut(console);
        return new Game(prefsFile: prefs);
    }

    public void Dispose() => Console.SetOut(console);
}
