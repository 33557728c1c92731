/*
 * Drives the game without a window. It starts the engine on a save folder and a scene taken from
 * the command line, then reads commands from standard input until input ends, a quit line arrives
 * or the game asks to quit. Each command is run, one frame is stepped after it, and then a text
 * dump of the screen is printed. Click and Type find objects by partial hierarchy path with
 * Matches. Screen lists only what Clickable accepts, so every listed button can be clicked by the
 * name printed for it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The game's start. Plays Unity's part: loads the scene named on the command line, runs frames, and
/// reads typed commands (click, type, press, wait, quit); after each it prints what the screen shows.
/// </summary>
public static class Program
{
    /// <summary>
    /// Any argument other than --save names the scene, and the last one wins. For example, "--save
    /// /tmp/s Main" saves under /tmp/s and opens Main; with no arguments the run uses a temp folder
    /// and Logo.
    /// </summary>
    public static int Main(string[] args)
    {
        string save = Path.Combine(Path.GetTempPath(), "cardfighters-save");
        string scene = "Logo";
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--save") save = args[++i];
            else scene = args[i];
        }
        Start(save, scene);
        Console.WriteLine(Screen());
        string line;
        // Blank lines and lines starting with # are skipped without echo, so a command script can
        // hold comments.
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "" || line.StartsWith("#")) continue;
            if (line == "quit") break;
            Console.WriteLine("> " + line);
            Console.WriteLine(Command(line));
            if (Application.quitRequested) break;
        }
        return 0;
    }

    /// <summary>Sets the save folder, registers the scene builders and loads the first scene.</summary>
    public static void Start(string saveFolder, string scene)
    {
        // The engine is reset before anything else. The save folder is created and set as
        // persistentDataPath before the scenes are registered and the first scene loads, so
        // loading code sees the folder. One frame then runs so the first screen reflects the
        // loaded scene.
        Engine.Reset();
        Directory.CreateDirectory(saveFolder);
        Application.persistentDataPath = saveFolder;
        Scenes.Register(new GameAssets());
        SceneManager.LoadScene(scene);
        Engine.Frame(Step);
    }

    /// <summary>
    /// Frame length in seconds: at a target of 60 frames it is 1/60; with no positive target it is
    /// 1/30.
    /// </summary>
    static float Step => Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 30;

    /// <summary>Runs one typed command and a frame after it; returns what the screen then shows.</summary>
    public static string Command(string line)
    {
        // Splits into at most three words, so typed text keeps its spaces: "type frameRate 60 fps"
        // gives the field "frameRate" and the text "60 fps".
        string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        string error = null;
        try
        {
            switch (words[0])
            {
                case "click": error = Click(words[1]); break;
                case "type": error = Type(words[1], words.Length > 2 ? words[2] : ""); break;
                // The player number is followed by a ButtonPress name that ignores case, as in
                // "press 1 button1".
                case "press": UFE.PressButton(int.Parse(words[1]), (ButtonPress)Enum.Parse(typeof(ButtonPress), words[2], true)); break;
                // Seconds are parsed in the invariant culture, so "0.5" is read the same under
                // every locale.
                case "wait": Engine.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture), Step); break;
                default: error = "unknown command: click NAME, type FIELD TEXT, press 1|2 BUTTON, wait SECONDS, quit"; break;
            }
        }
        catch (Exception e)
        {
            // A bad command, such as a missing word or an unparsable number, becomes a report
            // shown in this command's screen instead of ending the run. Only the first stack line
            // is kept.
            Engine.Report("exception: " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());
        }
        // A frame is stepped even after an error or exception, so the screen always shows at least
        // one frame after the command.
        Engine.Frame(Step);
        return (error == null ? "" : error + "\n") + Screen();
    }

    static string PathOf(GameObject go)
    {
        List<string> names = new List<string>();
        // Walks up through the parents and inserts each name at the front, giving a path from the
        // root, such as "Canvas/menuWindow/shop".
        for (Transform t = go.transform; t != null; t = t.parent) names.Insert(0, t.gameObject.name);
        return string.Join("/", names);
    }

    /// <summary>An object whose path ends with the name's last part and holds its other parts in order.</summary>
    static bool Matches(GameObject go, string name)
    {
        // The last parts must be equal, and the other wanted parts must appear along the path in
        // order, with gaps allowed. For "menuWindow/shop" against "Canvas/menuWindow/shop", Canvas
        // is skipped and menuWindow matches, so the result is true. A one-part name matches any
        // object of that name.
        string[] want = name.Split('/'), path = PathOf(go).Split('/');
        if (path.Last() != want.Last()) return false;
        int at = 0;
        foreach (string part in path) if (at < want.Length - 1 && part == want[at]) at++;
        return at == want.Length - 1;
    }

    /// <summary>As in Unity, a click reaches a button or toggle only through a graphic of its object that takes raycasts.</summary>
    static bool Clickable(Behaviour b) =>
        b.isActiveAndEnabled && (!(b is Button button) || button.interactable) && b.GetComponent<Graphic>() is Graphic g && g.enabled && g.raycastTarget;

    static string Click(string name)
    {
        // Takes the first object, in Engine.AllObjects order, whose path matches and that passes
        // Clickable. On one object a Button is preferred over a Toggle.
        Behaviour target = Engine.AllObjects.Where(g => Matches(g, name))
            .Select(g => (Behaviour)g.GetComponent<Button>() ?? g.GetComponent<Toggle>()).FirstOrDefault(b => b != null && Clickable(b));
        // A button fires its onClick listeners; a toggle has its isOn flipped.
        if (target is Button button) button.onClick.Invoke();
        else if (target is Toggle toggle) toggle.isOn = !toggle.isOn;
        else return "nothing clickable named " + name;
        return null;
    }

    static string Type(string name, string text)
    {
        // Only the first active and enabled field whose path matches is used.
        InputField field = Engine.AllObjects.Where(g => Matches(g, name)).Select(g => g.GetComponent<InputField>()).FirstOrDefault(f => f != null && f.isActiveAndEnabled);
        if (field == null) return "no input field named " + name;
        // The text is set while the field is focused, as typing would set it. The field is then
        // unfocused and onEndEdit is fired with the same text, which is where Scenes hooks the
        // frame rate field to Cheats.
        field.isFocused = true;
        field.text = text;
        field.isFocused = false;
        field.onEndEdit.Invoke(text);
        return null;
    }

    /// <summary>The object's parent and name, and the card it is on, if any.</summary>
    static string Short(GameObject go)
    {
        // The label is the parent and the object's name, and it is prefixed with the nearest
        // CardUiInfo object found from the grandparent up. A card's buy button thus shows as
        // "Card/shopInfo/buy", which tells apart the same names on different cards.
        string name = go.transform.parent ? go.transform.parent.gameObject.name + "/" + go.name : go.name;
        Transform card = go.transform.parent ? go.transform.parent.parent : null;
        while (card && card.GetComponent<CardUiInfo>() == null) card = card.parent;
        return card ? card.gameObject.name + "/" + name : name;
    }

    /// <summary>The loaded scenes, the visible texts, the clickable buttons and toggles, the fight and what was reported.</summary>
    public static string Screen()
    {
        // Lines come in a fixed order: the scenes, the texts and icons of active objects, the
        // buttons, the input fields, the fighters and spells during a fight, and the reports.
        List<string> lines = new List<string> { "[scenes] " + string.Join(", ", SceneManager.LoadedNames) };
        List<GameObject> visible = Engine.AllObjects.Where(g => g.activeInHierarchy).ToList();
        foreach (GameObject go in visible)
        {
            Text text = go.GetComponent<Text>();
            // Legacy texts appear only when enabled and not empty, with line breaks shown as " |
            // ". TextMesh texts appear even when empty.
            if (text != null && text.enabled && !string.IsNullOrEmpty(text.text)) lines.Add("  " + Short(go) + ": " + text.text.Replace("\n", " | "));
            TextMeshPro tmp = go.GetComponent<TextMeshPro>();
            if (tmp != null && !string.IsNullOrEmpty(tmp.text)) lines.Add("  " + Short(go) + ": " + tmp.text);
            TextMesh mesh = go.GetComponent<TextMesh>();
            if (mesh != null) lines.Add("  " + Short(go) + " (TextMesh): " + mesh.text);
            Image icon = go.GetComponent<Image>();
            // Images appear only for objects whose names start with "icon" and that have a sprite;
            // the map marker iconPlayer also shows its position.
            if (icon != null && icon.enabled && go.name.StartsWith("icon") && icon.sprite) lines.Add("  " + Short(go) + " = " + icon.sprite.name + (go.name == "iconPlayer" ? " at " + go.transform.position : ""));
        }
        // Uses the same Clickable test as Click, and toggles show [on] or [off].
        IEnumerable<string> buttons = visible.Select(g => (Behaviour)g.GetComponent<Button>() ?? g.GetComponent<Toggle>())
            .Where(b => b != null && Clickable(b)).Select(b => Short(b.gameObject) + (b is Toggle t ? (t.isOn ? "[on]" : "[off]") : ""));
        lines.Add("[buttons] " + string.Join(", ", buttons));
        InputField[] fields = visible.Select(g => g.GetComponent<InputField>()).Where(f => f != null).ToArray();
        if (fields.Length > 0) lines.Add("[fields] " + string.Join(", ", fields.Select(f => f.name + "=" + f.text)));
        // Fighter stats appear only while a game runs and player 1 exists. "0.#" keeps at most one
        // decimal, so 87.0 prints as 87 and 87.5 as 87.5.
        if (UFE.gameRunning && UFE.GetPlayer1() != null)
        {
            foreach (CharacterInfo c in new[] { UFE.GetPlayer1(), UFE.GetPlayer2() })
                lines.Add("[fighter] " + c.characterName + " life " + c.currentLifePoints.ToString("0.#") + "/" + c.lifePoints + " gauge " + c.currentGaugePoints.ToString("0.#") + "/" + c.maxGaugePoints);
            // A spell is shown as dimmed when its colour alpha is below 1.
            foreach (ControlFreak2.TouchButtonSpriteAnimator spell in visible.Select(g => g.GetComponent<ControlFreak2.TouchButtonSpriteAnimator>()).Where(s => s != null))
                lines.Add("[spell] " + spell.name + (spell.color.a < 1 ? " dimmed" : " ready"));
        }
        foreach (string report in Engine.Reports) lines.Add("[reported] " + report);
        // Reports are cleared once printed, so each appears in exactly one screen.
        Engine.Reports.Clear();
        return string.Join("\n", lines);
    }
}
