/*
 * The Player: a console host that does the engine's part and no more. It registers the scenes
 * and placeholder assets, loads Launch, runs frames, reads typed commands (one a line) from
 * standard input and prints what a player would see.
 *
 * Options: --save DIR (save folder), --lang en|ja (system language), --gyro (a gyroscope).
 * Commands: wait S | tap NAME | down [NAME] X Y | move X Y | up | key space | tilt X Y Z |
 *           type TEXT | show | quit
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Player
{
    /// <summary>
    /// Returns 2 for an unknown option before anything is built; otherwise it runs until standard
    /// input ends or a quit line, then returns 0.
    /// </summary>
    public static int Main(string[] args)
    {
        for (int i = 0; i < args.Length; i++)
        {
            // Each value option consumes the next argument; GetFullPath makes a relative folder
            // absolute against the current directory.
            if (args[i] == "--save") Application.persistentDataPath = Path.GetFullPath(args[++i]);
            else if (args[i] == "--lang") Application.systemLanguage = args[++i].StartsWith("ja") ? SystemLanguage.Japanese : SystemLanguage.English;
            else if (args[i] == "--gyro") Engine.SetGyroscope(true);
            else { Console.Error.WriteLine("usage: Player.exe [--save DIR] [--lang en|ja] [--gyro] < commands"); return 2; }
        }
        // Must come before LoadScene, which looks the builder up by name among those Register
        // added.
        Scenes.Register();
        Engine.LoadScene("Launch");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped without an echo, so a command file
            // can carry notes.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            // The echo comes before the command runs, so each result prints under the line that
            // caused it.
            Console.WriteLine("> " + line);
            if (line == "quit") break;
            // Only format, index and argument errors are caught, printed after "? " and then
            // skipped; for example "wait" with no number fails on w[1] and input continues with
            // the next line.
            try { Console.Write(Do(line)); }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) { Console.WriteLine("? " + e.Message); }
        }
        return 0;
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same on any machine locale; "0,5" throws a
    /// FormatException that Main reports.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>Carries out one command and returns what it prints.</summary>
    public static string Do(string line)
    {
        // Empty entries are dropped, so runs of spaces between words are harmless.
        var w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        switch (w[0])
        {
            // For example, wait 0.5 becomes ceil(0.5 × 60 − 0.001) = 30 frames of 1/60 s in
            // Engine.Run.
            case "wait": Engine.Run(F(w[1])); break;
            case "tap":
                var button = Find(w[1]) ?? throw new ArgumentException("no active button " + w[1]);
                Engine.PointerDown(540, 960, button); // the screen centre: its ray meets no piece off the camera's axis
                // One Step after the press and one after the release put the down and the up in
                // separate frames.
                Engine.Step();
                Engine.PointerUp();
                Engine.Step();
                break;
            case "down":
                // With four or more words the second one names the target; "down X Y" presses the
                // screen with no UI element. The coordinates are always the last two words.
                var target = w.Length > 3 ? Find(w[1]) ?? throw new ArgumentException("no active element " + w[1]) : null;
                Engine.PointerDown(F(w[w.Length - 2]), F(w[w.Length - 1]), target);
                Engine.Step();
                break;
            case "move": Engine.PointerMove(F(w[1]), F(w[2])); Engine.Step(); break;
            case "up": Engine.PointerUp(); Engine.Step(); break;
            // Whatever follows "key", the key pressed is Space.
            case "key": Engine.KeyDown(KeyCode.Space); Engine.Step(); break;
            // Angles are Euler degrees in X, Y, Z order.
            case "tilt": Engine.SetAttitude(Quaternion.Euler(F(w[1]), F(w[2]), F(w[3]))); Engine.Step(); break;
            case "type":
                // The first InputField in LiveObjects' depth-first order is the one that gets the
                // text.
                var field = Engine.LiveObjects().Select(g => g.GetComponent<InputField>()).FirstOrDefault(f => f != null) ?? throw new ArgumentException("no input field");
                // Everything after "type " is kept, inner spaces included; a bare "type" throws
                // ArgumentOutOfRangeException, an ArgumentException, so Main reports it. No frame
                // runs here.
                field.text = line.Substring(5);
                break;
            case "show": return Show();
            default: throw new ArgumentException("unknown command " + w[0]);
        }
        return string.Empty;
    }

    /// <summary>The active object called by the last part of path whose ancestors hold the other parts.</summary>
    static GameObject Find(string path)
    {
        var parts = path.Split('/');
        // Only objects with a pointer-down handler match. The earlier parts only have to appear
        // somewhere among the ancestors, in any order and at any depth: "ranking/closebtn" matches
        // a closebtn that has any ancestor named ranking.
        return Engine.LiveObjects().FirstOrDefault(g => g.name == parts.Last() && g.GetComponent<IPointerDownHandler>() != null
            && parts.Reverse().Skip(1).All(p => Ancestors(g).Any(a => a.name == p)));
    }

    static System.Collections.Generic.IEnumerable<GameObject> Ancestors(GameObject g)
    {
        // Starts at the parent, so the object itself is never one of its own ancestors.
        for (var t = g.transform.parent; t != null; t = t.parent) yield return t.gameObject;
    }

    /// <summary>What a player would see: scene, panels, texts, buttons, pieces, camera, music.</summary>
    public static string Show()
    {
        var o = new StringWriter();
        var live = Engine.LiveObjects().ToList();
        o.WriteLine("scene: " + Engine.ActiveScene);
        o.WriteLine("panels: " + string.Join(", ", live.Where(g => g.GetComponent<UI_ManagerCore>() != null).Select(g => g.name)));
        // Texts inside ranking rows are skipped here and printed once per row below.
        foreach (var g in live.Where(g => g.GetComponentInParent<RankingContent>() == null))
        {
            // A TextMeshPro text is preferred, then a legacy Text, then an InputField's text.
            var text = g.GetComponent<TextMeshProUGUI>()?.text ?? g.GetComponent<Text>()?.text ?? g.GetComponent<InputField>()?.text;
            // Newlines are written as \n so that each text stays on one output line.
            if (!string.IsNullOrEmpty(text)) o.WriteLine("text " + g.name + ": " + text.Replace("\n", "\\n"));
        }
        foreach (var row in live.Select(g => g.GetComponent<RankingContent>()).Where(r => r != null))
            o.WriteLine("ranking row: " + row.Get<TextMeshProUGUI>("rank").text + " | " + row.Get<Text>("name").text + " | " + row.Get<TextMeshProUGUI>("score").text
                + string.Concat(new[] { "icon1", "icon2", "icon3", "mybg" }.Where(k => row.Get(k).activeSelf).Select(k => " | " + k)));
        o.WriteLine("buttons: " + string.Join(", ", live.Where(g => g.GetComponent<CommonButton>() != null).Select(g => g.name)));
        // The ObjectPart sits on the object that also holds UI_Manager, so this block only prints
        // in a scene that has one.
        var ui = live.FirstOrDefault(g => g.GetComponent<UI_Manager>() != null)?.GetComponent<ObjectPart>();
        if (ui != null)
        {
            var deploy = ui.Get<Image>("deploy_btn");
            o.WriteLine("deploy button: " + (deploy.gameObject.activeInHierarchy ? "shown" : "hidden") + ", sprite " + (deploy.sprite ? deploy.sprite.name : "none") + ", colour " + deploy.color);
            o.WriteLine("ice ring: " + ui.Get<Image>("icecount").fillAmount.ToString("0.00", CultureInfo.InvariantCulture)
                + ", number " + (ui.Get("icetext").activeInHierarchy ? ui.Get<TextMeshProUGUI>("icetext").text : "hidden")
                + ", ice marker " + (ui.Get("ice").activeInHierarchy ? "shown" : "hidden"));
        }
        foreach (var m in live.Select(g => g.GetComponent<Monster>()).Where(m => m != null))
            o.WriteLine("piece " + m.name + " at " + m.transform.position + " tag " + m.tag + " colour " + m.GetComponent<SpriteRenderer>().color);
        var cam = Camera.main;
        if (cam != null) o.WriteLine("camera: height " + cam.transform.position.y.ToString("0.00", CultureInfo.InvariantCulture) + ", fov " + cam.fieldOfView);
        // Music is the first AudioSource that loops, is playing and has a volume above zero.
        var music = live.Select(g => g.GetComponent<AudioSource>()).FirstOrDefault(a => a != null && a.loop && a.isPlaying && a.volume > 0);
        o.WriteLine("music: " + (music != null && music.clip ? music.clip.name : "none"));
        return o.ToString();
    }
}
