// The start: loads scene 0 as the engine would, then runs frames and sets input as typed commands
// say, one a line, and prints what the screen shows.
//   dotnet run --project host -- [--seed N]
// Commands: wait N | press KEY | release KEY | axis NAME VALUE | mouse X Y | touch NAME DX DY |
//           lift NAME | click NAME | look | quit
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using StandIn;

/// <summary>
/// Runs the game headless from a text script: Main reads an optional seed, Start registers the
/// scene builders and loads scene 0, and Run turns each input line into Driver calls through
/// Command. After every command, Errors prints and empties Driver.Errors. Each wait prints a Status
/// line. Watch and Status share seenTexts and newTexts: Watch records each floating text the first
/// time it is active, and Status prints the recorded texts and then empties the list. Start must
/// run before Run, because Run prints a status line at once.
/// </summary>
public static class Program
{
    /// <summary>
    /// Invariant culture, so "0.5" parses and positions print with a dot whatever the machine's
    /// locale.
    /// </summary>
    private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    /// <summary>
    /// Compared by identity, so each ShowText instance is recorded once for as long as it lives,
    /// whatever its Equals does.
    /// </summary>
    private static readonly HashSet<ShowText> seenTexts = new HashSet<ShowText>(ReferenceEqualityComparer.Instance);
    /// <summary>
    /// Texts recorded since the last Status line; Status empties it.
    /// </summary>
    private static readonly List<string> newTexts = new List<string>();

    public static int Main(string[] args)
    {
        // UTF-8 without a byte-order mark, so the output does not start with stray bytes and
        // non-ASCII text passes through intact.
        Console.OutputEncoding = new UTF8Encoding(false);
        Console.InputEncoding = new UTF8Encoding(false);
        int seed = 1;
        // Any argument other than a well-formed "--seed N" pair, such as "--seed x" or a lone
        // "--seed", prints the usage and returns 2.
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--seed" && i + 1 < args.Length && int.TryParse(args[i + 1], NumberStyles.Integer, Inv, out int s))
            {
                seed = s;
                // Skips the value just consumed.
                i++;
            }
            else
            {
                Console.Error.WriteLine("usage: Host [--seed N]");
                return 2;
            }
        }
        Start(seed);
        Run(Console.In, Console.Out);
        return 0;
    }

    // Registers the scenes, starts over with the seed and loads scene 0.
    public static void Start(int seed)
    {
        Scenes.Register();
        Driver.Reset(seed);
        // Clearing here means a second Start in the same process does not carry texts over from
        // the earlier run.
        seenTexts.Clear();
        newTexts.Clear();
        Driver.Load(0);
    }

    // Prints the first status line, then runs commands until quit, Application.Quit or the end of
    // the input; the last line is "quit".
    public static void Run(TextReader input, TextWriter output)
    {
        // Errors raised while scene 0 loaded are shown before the first status line.
        Errors(output);
        output.WriteLine(Status());
        string line;
        // Driver.Quit is checked before each read, so once the game quits during a wait, the
        // remaining input is left unread.
        while (!Driver.Quit && (line = input.ReadLine()) != null)
        {
            // A null separator splits on any whitespace, so "  wait   3 " gives ["wait", "3"] and
            // a blank line gives no words.
            string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#"))
            {
                continue;
            }
            // "quit" with extra words does not stop the loop; it reaches Command and is reported
            // as unknown.
            if (w[0] == "quit" && w.Length == 1)
            {
                break;
            }
            string problem;
            try
            {
                problem = Command(w, output);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException)
            {
                problem = e.Message;
            }
            if (problem != null)
            {
                output.WriteLine("bad command: " + line.Trim() + " (" + problem + ")");
            }
            // Errors the command raised are printed after its bad-command line, if there is one.
            Errors(output);
        }
        output.WriteLine("quit");
        output.Flush();
    }

    // Carries out one command; returns what is wrong with it, or null.
    private static string Command(string[] w, TextWriter output)
    {
        switch (w[0])
        {
            case "wait":
                if (w.Length != 2)
                {
                    return "wait N";
                }
                // A count of zero or less steps no frames but still prints the status line; the
                // loop also stops early once the game quits.
                int frames = int.Parse(w[1], Inv);
                for (int i = 0; i < frames && !Driver.Quit; i++)
                {
                    Driver.Step();
                    // Watching after every frame catches a text that appears and goes away within
                    // one long wait.
                    Watch();
                }
                Errors(output);
                output.WriteLine(Status());
                return null;
            case "press":
            case "release":
                if (w.Length != 2)
                {
                    return w[0] + " KEY";
                }
                // Matching ignores case, so "space" works. Numeric strings are refused, because
                // Enum.TryParse accepts numbers such as "32" as keys. The word is never empty,
                // because empty entries were removed.
                if (!Enum.TryParse(w[1], true, out KeyCode key) || !Enum.IsDefined(typeof(KeyCode), key) || char.IsDigit(w[1][0]))
                {
                    return "no key " + w[1];
                }
                Driver.Key(key, w[0] == "press");
                return null;
            case "axis":
                // The name may have spaces: "axis Mouse ScrollWheel 1".
                if (w.Length < 3)
                {
                    return "axis NAME VALUE";
                }
                // Every word between the command and the last word forms the name, joined by
                // single spaces, so runs of spaces in the name collapse to one.
                Driver.Axis(string.Join(" ", w, 1, w.Length - 2), float.Parse(w[w.Length - 1], Inv));
                return null;
            case "mouse":
                if (w.Length != 3)
                {
                    return "mouse X Y";
                }
                Driver.Mouse(float.Parse(w[1], Inv), float.Parse(w[2], Inv));
                return null;
            case "touch":
            case "lift":
            case "click":
                // touch takes a name and two numbers (four words), lift and click only a name (two
                // words).
                if (w.Length != (w[0] == "touch" ? 4 : 2))
                {
                    return w[0] == "touch" ? "touch NAME X Y" : w[0] + " NAME";
                }
                GameObject target = Driver.FindAny(w[1]);
                if (target == null)
                {
                    return "no object named " + w[1];
                }
                if (w[0] == "touch")
                {
                    Driver.Touch(target, float.Parse(w[2], Inv), float.Parse(w[3], Inv));
                }
                else if (w[0] == "lift")
                {
                    Driver.Lift(target);
                }
                else
                {
                    Driver.Click(target);
                }
                return null;
            case "look":
                output.WriteLine(Look());
                return null;
            default:
                return "unknown";
        }
    }

    private static void Errors(TextWriter output)
    {
        // Only the first line of each error is printed, without a trailing carriage return, so
        // stack traces stay out of the log; the list is then emptied so each error is shown once.
        foreach (string e in Driver.Errors)
        {
            output.WriteLine("error: " + e.Split('\n')[0].TrimEnd('\r'));
        }
        Driver.Errors.Clear();
    }

    // Notes the floating texts that appeared since the last look, so a long wait keeps them all.
    private static void Watch()
    {
        // Drops entries that now test false, so texts whose objects were destroyed leave the set.
        seenTexts.RemoveWhere(t => !t);
        foreach (ShowText t in Driver.All<ShowText>())
        {
            // Add returns false for a text already seen, so a text that stays up over many frames
            // is listed once; an inactive one is not recorded until it becomes active.
            if (t.gameObject.activeInHierarchy && seenTexts.Add(t))
            {
                newTexts.Add(t.text);
            }
        }
    }

    /// <summary>
    /// Joins the sprite names of count renderers starting at from, stopping at the array's end. A
    /// missing renderer or sprite shows "-". With the digit sprites named "0".."9", the renderers
    /// showing 1, 2, 0 give "120".
    /// </summary>
    private static string Digits(SpriteRenderer[] r, int from, int count)
    {
        StringBuilder s = new StringBuilder();
        for (int i = from; i < from + count && i < r.Length; i++)
        {
            s.Append(r[i] == null || r[i].sprite == null ? "-" : r[i].sprite.name);
        }
        return s.ToString();
    }

    private static T Find<T>() where T : Component
    {
        // Only an active one counts, so the gun HUDs that start inactive are passed over.
        return Driver.All<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy);
    }

    // One line of what the screen shows now; the floating texts and sounds since the last line.
    public static string Status()
    {
        // Watch first, so texts shown in the current frame are included; sounds and texts are
        // emptied on every call, so the next line shows only what came after.
        Watch();
        string sounds = "sounds: " + (Driver.Sounds.Count == 0 ? "-" : string.Join(", ", Driver.Sounds));
        Driver.Sounds.Clear();
        string texts = "texts: " + (newTexts.Count == 0 ? "-" : string.Join(", ", newTexts));
        newTexts.Clear();
        GameManager gm = GameManager.singleton;
        // Outside scene 2, or with no player, the line holds only the scene and the sounds; the
        // texts gathered above are dropped.
        if (Driver.Scene != 2 || gm == null || gm.player == null || gm.player.Length == 0 || gm.player[0] == null)
        {
            return "scene " + Driver.Scene + " | " + sounds;
        }
        Player p = gm.player[0];
        List<string> parts = new List<string>();
        parts.Add("scene 2" + (gm.isPaused ? " paused" : "") + (p.isDead ? " dead" : ""));
        UI_Score score = Find<UI_Score>();
        parts.Add(score == null || score.score == null ? "no score" : score.score.text);
        UI_Health health = Find<UI_Health>();
        UI_ZhiShiXueBao pack = Find<UI_ZhiShiXueBao>();
        // hp and armour count enabled pips; pack reads "on" only when its colour is exactly white,
        // and it starts grey, so a new game shows "off".
        parts.Add("hp " + (health == null ? "-" : health.h.Count(r => r.enabled).ToString()) +
                  " armour " + (health == null ? "-" : health.p.Count(r => r.enabled).ToString()) +
                  " pack " + (pack == null ? "-" : pack.spriteRenderer.color == Color.white ? "on" : "off"));
        UI_Gun_0 a = Find<UI_Gun_0>();
        UI_Gun_1 b = Find<UI_Gun_1>();
        UI_Gun_2 c = Find<UI_Gun_2>();
        // Whichever gun HUD is active sets the format: UI_Gun_0 gives three digits and a reload
        // flag at index 4, and UI_Gun_1 gives its icon's sprite name at 6, then "ddd/ddd", then a
        // flag at 7. For example: "ammo smg 030/120 reloading".
        if (a != null)
        {
            parts.Add("ammo " + Digits(a.spriteRenderer, 0, 3) + (a.spriteRenderer[4].enabled ? " reloading" : ""));
        }
        else if (b != null)
        {
            parts.Add("ammo " + Digits(b.spriteRenderer, 6, 1) + " " + Digits(b.spriteRenderer, 0, 3) + "/" + Digits(b.spriteRenderer, 3, 3) + (b.spriteRenderer[7].enabled ? " reloading" : ""));
        }
        else if (c != null)
        {
            parts.Add("ammo " + Digits(c.spriteRenderer, 0, 3));
        }
        else
        {
            parts.Add("ammo -");
        }
        UI_Boom boom = Find<UI_Boom>();
        UI_Drum drum = Find<UI_Drum>();
        UI_Kill kill = Find<UI_Kill>();
        // Two digits each; for the grenade and drum counters, the third renderer is the icon and
        // is left out.
        parts.Add("grenade " + (boom == null ? "-" : Digits(boom.spriteRenderer, 0, 2)) +
                  " drum " + (drum == null ? "-" : Digits(drum.spriteRenderer, 0, 2)) +
                  " kill " + (kill == null ? "-" : Digits(kill.spriteRenderer, 0, 2)));
        Vector3 pos = p.transform.position;
        parts.Add("player (" + pos.x.ToString("0.00", Inv) + ", " + pos.y.ToString("0.00", Inv) + ")");
        // Live zombies other than the prefab under the "Prefabs" root; "awake" counts those whose
        // Zombie component is enabled.
        Zombie[] zombies = Driver.All<Zombie>().Where(z => z.hp > 0 && z.transform.root.name != "Prefabs").ToArray();
        parts.Add("zombies " + zombies.Length + " awake " + zombies.Count(z => z.enabled));
        parts.Add(texts);
        parts.Add(sounds);
        return string.Join(" | ", parts);
    }

    // What lies in the camera's view, each kind by name with its count: the scene's own objects,
    // the clones of prefabs and the ground and wall tiles (not the parts inside them, nor the HUD).
    public static string Look()
    {
        Camera cam = Camera.main;
        SortedDictionary<string, int> count = new SortedDictionary<string, int>(StringComparer.Ordinal);
        foreach (GameObject go in Driver.Objects)
        {
            if (go == null || !go.activeInHierarchy)
            {
                continue;
            }
            Transform t = go.transform;
            // Counts root objects, prefab clones, and ground and wall tiles; every other child is
            // skipped.
            bool wanted = t.parent == null || go.name.EndsWith("(Clone)") || go.name == "GroundSprite" || go.name == "WallSprite";
            if (!wanted)
            {
                continue;
            }
            if (cam != null)
            {
                // Anything under the camera, such as the HUD and menus, is left out.
                if (UnderCamera(t, cam.transform))
                {
                    continue;
                }
                Vector3 d = t.position - cam.transform.position;
                float h = cam.orthographicSize;
                // The view's half height is orthographicSize and its half width is that times the
                // aspect ratio: size 5 on a 1920x1080 screen gives about 8.89. Only the object's
                // position is tested, not its size. With no camera, everything wanted is counted.
                if (Math.Abs(d.y) > h || Math.Abs(d.x) > h * Screen.width / Screen.height)
                {
                    continue;
                }
            }
            // A missing name leaves n at 0, so the first sighting stores 1.
            count.TryGetValue(go.name, out int n);
            count[go.name] = n + 1;
        }
        // Ordinal sorting keeps the order stable from run to run, with capitals before lower case.
        return "look: " + (count.Count == 0 ? "-" : string.Join(", ", count.Select(kv => kv.Key + " " + kv.Value)));
    }

    private static bool UnderCamera(Transform t, Transform cam)
    {
        // Walks up the parents, starting with t itself.
        for (; t != null; t = t.parent)
        {
            if (t == cam)
            {
                return true;
            }
        }
        return false;
    }
}
