// The Unity player's part: loads the scene, runs frames at 60 per second as commands need them, and
// turns typed commands into the touches and button presses that Unity's event system would deliver.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Drives one built scene from typed commands: the constructor builds and loads it, Do turns each
/// command into a button handler call or pointer events plus frame runs, and Screenshot reports the
/// active panels, the UI texts and images, and the tiles a tap could hit.
/// </summary>
public class Host
{
    public readonly Scene scene;
    GameManager gm => scene.gameManager;

    /// <summary>Builds the scene, loads it and runs its first frame.</summary>
    public Host(string prefsFile)
    {
        // Player is reset and PlayerPrefs pointed at the given file before the scene is built, so
        // the loaded scene's scripts use that file.
        Player.Reset();
        PlayerPrefs.filePath = prefsFile;
        scene = Scene.Build();
        Player.LoadScene();
        Player.Frame();
    }

    public static void Main(string[] args)
    {
        // The prefs path is the first argument if one is given, otherwise player.prefs in the
        // current directory.
        Host host = new Host(args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "player.prefs"));
        string line;
        // Input ends at end of stream or at a line that reads quit once trimmed.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                Console.Write(host.Do(line));
            }
            catch (Exception e)
            {
                // Any exception is printed and the loop goes on, so a bad command such as "wait"
                // with no number or "wait x" ends only that command.
                Console.WriteLine("Error: " + e);
            }
        }
    }

    /// <summary>
    /// The guide blocks input only while its background is both active and a raycast target; Scene
    /// builds it with raycastTarget false, so it blocks nothing until that flag is set.
    /// </summary>
    bool GuideBlocks => gm.guidePanel.guideBgImg.raycastTarget && gm.guidePanel.guideBgImg.gameObject.activeInHierarchy;

    /// <summary>Runs one command; returns what it shows (the screen, or why nothing happened).</summary>
    public string Do(string command)
    {
        // Runs of spaces count as one: "click   level  3" gives ["click", "level", "3"].
        string[] w = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
            return "";
        // Parsing with the invariant culture means decimals are always written with a dot, as in
        // "wait 1.5".
        float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        switch (w[0])
        {
            case "click":
                // Button names may hold spaces, so every word after the first is joined back:
                // "click level 12" looks up "level 12".
                string name = string.Join(" ", w, 1, w.Length - 1);
                if (!scene.buttons.TryGetValue(name, out var button))
                    return "no button " + name + "\n";
                if (!button.go.activeInHierarchy)
                    return name + " is not on the screen\n";
                // While the guide blocks, guide-start is the only button that gets through.
                if (GuideBlocks && name != "guide-start")
                    return "the guide covers " + name + "\n";
                button.onClick();
                // One frame runs after the handler so that changes made in Update show in the next
                // screen.
                Player.Frame();
                return "";
            case "tap":
                if (GuideBlocks || gm.gameOverPanel.gameObject.activeInHierarchy)
                    return "the tap hits a panel on top\n";
                // The tap goes to the game panel while it is active, otherwise to the start panel,
                // and only a handler on that object receives it.
                GameObject target = gm.gamePanel.gameObject.activeInHierarchy ? gm.gamePanel.gameObject : gm.startPanel.gameObject;
                Input.mousePosition = new Vector3(F(1), F(2), 0);
                // Down and up are sent on separate frames, so the press lasts one frame.
                Send<IPointerDownHandler>(target, h => h.OnPointerDown(new PointerEventData { position = Input.mousePosition }));
                Player.Frame();
                Send<IPointerUpHandler>(target, h => h.OnPointerUp(new PointerEventData { position = Input.mousePosition }));
                Player.Frame();
                return "";
            case "drag":
                if (!gm.gamePanel.gameObject.activeInHierarchy)
                    return "no game on the screen\n";
                // The drag is split into five equal steps: "drag 100 -50" gives a step of (20,
                // -10) and ends 100 right and 50 down from the centre.
                Vector3 step = new Vector3(F(1), F(2), 0) / 5;
                // Every drag starts at the screen centre.
                Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
                Send<IBeginDragHandler>(gm.gamePanel.gameObject, h => h.OnBeginDrag(new PointerEventData()));
                for (int i = 0; i < 5; i++)
                {
                    Input.mousePosition += step;
                    Player.Frame();
                    // Each step moves the pointer and runs a frame before OnDrag reports the new
                    // position.
                    Send<IDragHandler>(gm.gamePanel.gameObject, h => h.OnDrag(new PointerEventData { position = Input.mousePosition }));
                }
                Send<IEndDragHandler>(gm.gamePanel.gameObject, h => h.OnEndDrag(new PointerEventData()));
                return "";
            case "hold":
                // Any word other than enlarge picks the narrow button; the third word is how long
                // the button is held.
                MonoBehaviour point = w[1] == "enlarge" ? scene.enlargePoint : scene.narrowPoint;
                if (!point.gameObject.activeInHierarchy)
                    return "no " + w[1] + " button on the screen\n";
                Send<IPointerDownHandler>(point.gameObject, h => h.OnPointerDown(new PointerEventData()));
                Player.Run(F(2));
                Send<IPointerUpHandler>(point.gameObject, h => h.OnPointerUp(new PointerEventData()));
                return "";
            case "wait":
                Player.Run(F(1));
                return "";
            case "screen":
                return Screenshot();
        }
        return "unknown command: " + command + "\n";
    }

    /// <summary>
    /// If the object has no component implementing T, the event is dropped without a message.
    /// </summary>
    static void Send<T>(GameObject target, Action<T> call) where T : class
    {
        T handler = target.GetComponent<T>();
        if (handler != null)
            call(handler);
    }

    /// <summary>The renderer's stand-in: what a player would see, as text.</summary>
    public string Screenshot()
    {
        StringBuilder sb = new StringBuilder();
        foreach (MonoBehaviour panel in new MonoBehaviour[] { gm.startPanel, gm.gamePanel, gm.settingPanel, gm.gameOverPanel, gm.guidePanel })
            if (panel.gameObject.activeInHierarchy)
                sb.Append("panel " + panel.GetType().Name + "\n");
        // The prompt text is a child of the canvas root, so describing its parent walks the whole
        // UI tree.
        Describe(gm.promptText.transform.parent, sb);
        foreach ((MahjongInformation tile, Vector3 p) in VisibleTiles())
        {
            // Each material in the list has its own red value, so matching the tile's material
            // colour on red finds the kind; if nothing matches, the name prints empty.
            Material m = gm.gamePanel.mahjongMaterialList.Find(x => x.color.r == tile.thisMeshRender.material.color.r);
            sb.Append($"tile {tile.name} {m?.name} {p.x} {p.y}\n");
        }
        return sb.ToString();
    }

    /// <summary>Each tile that a tap on its own screen point would hit, with that point.</summary>
    public List<(MahjongInformation tile, Vector3 point)> VisibleTiles()
    {
        List<(MahjongInformation, Vector3)> list = new List<(MahjongInformation, Vector3)>();
        if (!gm.gamePanel.gameObject.activeInHierarchy)
            return list;
        foreach (MahjongInformation tile in gm.gamePanel.mahjongList)
        {
            Vector3 p = Camera.main.WorldToScreenPoint(tile.transform.position);
            // Rounding to whole pixels gives coordinates that can be typed straight back into a
            // tap command.
            p = new Vector3((float)Math.Round(p.x), (float)Math.Round(p.y), p.z);
            // A tile counts only if it is in front of the camera, its point lies on screen, and a
            // ray from that rounded point hits this tile first, so tiles hidden behind others are
            // left out.
            if (p.z > 0 && p.x >= 0 && p.y >= 0 && p.x <= Screen.width && p.y <= Screen.height
                && Physics.Raycast(Camera.main.ScreenPointToRay(p), out RaycastHit hit) && hit.transform == tile.transform)
                list.Add((tile, p));
        }
        return list;
    }

    /// <summary>
    /// An inactive object hides its whole subtree; a fill is shown only below 1, with two decimals,
    /// so 0.5 prints as "fill 0.50".
    /// </summary>
    static void Describe(Transform t, StringBuilder sb)
    {
        if (!t.gameObject.activeInHierarchy)
            return;
        Text text = t.GetComponent<Text>();
        if (text != null)
            sb.Append($"text {t.name}: {text.text}\n");
        Image image = t.GetComponent<Image>();
        if (image != null)
            sb.Append($"image {t.name}: {image.sprite?.name}" + (image.fillAmount < 1 ? $" fill {image.fillAmount:F2}" : "") + "\n");
        for (int i = 0; i < t.childCount; i++)
            Describe(t.GetChild(i), sb);
    }
}
