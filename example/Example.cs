// The start: does the part of the engine and its saved scenes. It starts a scene, turns typed lines
// into touch, key, axis and button input, runs frames, and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Example
{
    /// <summary>
    /// All arguments joined by spaces name the scene, Game when there are none; reading stops at
    /// end of input or once the game quits.
    /// </summary>
    static void Main(string[] args)
    {
        Start(args.Length > 0 ? string.Join(" ", args) : "Game");
        Console.WriteLine(Screen());
        string line;
        // Redirected input is echoed before its reply so a transcript shows both; blank lines run
        // nothing.
        while (!Engine.quit && (line = Console.ReadLine()) != null)
            if (line.Trim() != "")
                Console.WriteLine((Console.IsInputRedirected ? "> " + line + "\n" : "") + Run(line));
    }

    public static void Start(string scene)
    {
        // Screen formats floats with the current culture, so this keeps dots as decimal points.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Registration must come first: Launch looks the scene up in Engine.scenes.
        Scenes.Register();
        Engine.Launch(scene);
        // This first frame runs every script's Start before the first screen is printed.
        Engine.Frame();
    }

    /// <summary>Carries out one typed command, runs its frames, and returns what the screen shows.</summary>
    public static string Run(string line)
    {
        // An empty line leaves words empty, so words[0] throws IndexOutOfRangeException and gets
        // the help reply.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float Number(int index) => float.Parse(words[index], CultureInfo.InvariantCulture);
        try
        {
            switch (words[0])
            {
                case "tap": Input.Tap(new Vector3(Number(1), Number(2))); break;
                case "key": Input.Press(Enum.Parse<KeyCode>(words[1], true)); break;
                // An axis stays held across frames until it is set again.
                case "axis": Input.Hold(words[1], Number(2)); break;
                case "slider": Object.FindObjectOfType<Slider>().value = Number(1); break;
                // A missing object, or one without a Button, does nothing, yet a frame still runs.
                case "click": Engine.Active().FirstOrDefault(o => o.name == words[1])?.GetComponent<Button>()?.onClick(); break;
                case "camera": Camera.main.transform.position = new Vector3(Number(1), Camera.main.transform.position.y, Number(2)); break;
                // wait S runs round(S / 0.02) frames in all, one of them after the switch: wait 1
                // gives 49 here and 1 below.
                case "wait":
                    for (int i = 1; i < Math.Round(Number(1) / Engine.frameTime) && !Engine.quit; i++)
                        Engine.Frame();
                    break;
                default: throw new FormatException();
            }
        }
        catch (Exception e) when (e is FormatException or IndexOutOfRangeException or ArgumentException or NullReferenceException)
        {
            // A failed command runs no frame.
            return "Can't do \"" + line + "\" here; commands: tap X Y, key escape, axis Horizontal|Vertical V, slider V, click NAME, camera X Z, wait S";
        }
        // A scene loaded at the end of the last frame is shown after its own first frame.
        if (!Engine.quit && Engine.Frame() && !Engine.quit)
            Engine.Frame();
        return Screen();
    }

    public static string Screen()
    {
        var lines = new List<string> { "Scene: " + Engine.sceneName + (Engine.quit ? " (the game has quit)" : "") };
        var labels = new Dictionary<GameObject, string>();
        // Attackers and defenders are numbered per tag in scene order by counting the labels
        // already given, so the second active attacker becomes "Attacker 2".
        foreach (GameObject obj in Engine.Active().Where(o => o.tag is "Attacker" or "Defender" or "Ball" or "Player"))
            labels[obj] = obj.tag is "Attacker" or "Defender" ? obj.tag + " " + (labels.Values.Count(l => l.StartsWith(obj.tag)) + 1) : obj.tag;
        foreach (GameObject obj in Engine.Active())
        {
            if (obj.GetComponent<Text>() is Text text)
                lines.Add(obj.name + ": " + text.text);
            // A TextMesh line is prefixed with its parent's label, so the TextMesh must sit under
            // a labelled object, as each player's Countdown does.
            if (obj.GetComponent<TextMesh>() is TextMesh mesh)
                lines.Add(labels[obj.transform.parent.gameObject] + " " + obj.name + ": " + mesh.text);
            if (obj.GetComponent<Slider>() is Slider slider)
                lines.Add(obj.name + " slider: " + slider.value);
            if (obj.GetComponent<Button>() != null)
                lines.Add("Button: " + obj.name);
            Vector3 position = obj.transform.position;
            string place = $" at ({position.x:0.00}, {position.z:0.00})";
            // Pitch(Clone) is the name Engine gives a copied pitch, so this line shows where AR
            // placement put it.
            if (obj.name is "Placement Indicator" or "Pitch(Clone)")
                lines.Add($"{obj.name}{place}, scale {obj.transform.localScale.x:0.0}");
            // A child of a labelled object is reported as held by it, for example a ball under
            // "Attacker 1".
            if (labels.TryGetValue(obj, out string label))
                lines.Add(label + place + (obj.GetComponent<MeshRenderer>()?.material?.name == "Grayscale" ? " grey" : "")
                    + (obj.transform.parent != null && labels.TryGetValue(obj.transform.parent.gameObject, out string holder) ? ", held by " + holder : ""));
        }
        if (Object.FindObjectOfType<EnergyController>() is EnergyController energy)
        {
            lines.Add("Attacker energy: " + Bars(energy.energy.attackerEnergy));
            lines.Add("Defender energy: " + Bars(energy.energy.defenderEnergy));
        }
        return string.Join("\n", lines);
    }

    /// <summary>
    /// Each bar's fill is its x scale; alpha 100 marks it as faint.
    /// </summary>
    static string Bars(Image[] bars) =>
        string.Join(" ", bars.Select(b => b.transform.localScale.x.ToString("0.00") + (b.color.a == 100 ? " (faint)" : "")));
}
