using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A launch of the example in a fresh scene, with its own PlayerPrefs file and captured log.</summary>
public class Game : IDisposable
{
    public const string GuideDone = "GuideShowKey21\t2\n";
    public readonly string prefs;
    public readonly StringWriter log = new StringWriter();
    static readonly TextWriter console = Console.Out;
    public readonly Host host;

    /// <summary>A first launch with these saved PlayerPrefs lines ("key\tvalue").</summary>
    public Game(string savedPrefs = GuideDone) : this(Path.GetTempFileName(), savedPrefs) { }

    Game(string prefsFile, string savedPrefs)
    {
        prefs = prefsFile;
        if (savedPrefs != null)
            File.WriteAllText(prefs, savedPrefs);
        Console.SetOut(log);
        GameManager.isGameInit = false;
        AdController.adControllerInsta = new AdController();
        host = new Host(prefs);
    }

    public GameManager gm => host.scene.gameManager;
    public GamePanel panel => gm.gamePanel;
    public AudioSource effects => gm.audioManager.clipAudioSource;
    public string Do(string command) => host.Do(command);

    /// <summary>Launches again with the same PlayerPrefs file.</summary>
    public Game Restart()
    {
        Dispose();
        return new Game(prefs, null);
    }

    public void Tap(MahjongInformation tile)
    {
        Vector3 p = host.VisibleTiles().First(v => v.tile == tile).point;
        Do($"tap {p.x} {p.y}");
    }

    /// <summary>Taps every visible tile of one kind.</summary>
    void TapKind(int kind)
    {
        foreach ((MahjongInformation tile, Vector3 p) in host.VisibleTiles())
            if (tile.thisMeshRenderIndex == kind && tile.gameObject.activeSelf)
                Do($"tap {p.x} {p.y}");
    }

    /// <summary>Clears the cube as a player would: one kind at a time, turning it with adjust.</summary>
    public void Solve()
    {
        int kind = -1;
        bool Remains(int k) => panel.mahjongList.Exists(t => t.thisMeshRenderIndex == k);
        for (int view = 0; view < 60 && panel.mahjongList.Count > 0; view++)
        {
            TapKind(kind);
            if (!Remains(kind))
            {
                var visible = host.VisibleTiles().Select(v => v.tile).ToList();
                foreach (int k in visible.Select(t => t.thisMeshRenderIndex).Distinct().ToList())
                    if (panel.mahjongList.Where(t => t.thisMeshRenderIndex == k).All(visible.Contains))
                        TapKind(k);
                kind = host.VisibleTiles().Select(v => v.tile.thisMeshRenderIndex).DefaultIfEmpty(-1).First();
                TapKind(kind);
            }
            if (panel.mahjongList.Count > 0)
            {
                Do("click adjust");
                Do("wait 0.6");
            }
        }
    }

    public void Dispose() => Console.SetOut(console);
}
