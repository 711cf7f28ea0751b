// The start: loads a scene, then takes one command a line from standard input (see README.md).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public static class Runner
{
    /// <summary>Registers the scenes, seeds Random when asked, and loads the first scene.</summary>
    public static void Start(string scene, int? seed = null)
    {
        PlayerLoop.Reset();
        Scenes.Register();
        if (seed.HasValue) UnityEngine.Random.InitState(seed.Value);
        SceneManager.LoadScene(scene);
        PlayerLoop.RunFrame();
    }

    /// <summary>Carries out one command; returns what it prints.</summary>
    public static string Execute(string line)
    {
        // Runs of spaces collapse, so "down  1   2" yields three words. A blank line returns an
        // empty string without running a frame.
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        // Coordinates and seconds are parsed with the invariant culture, so "0.5" reads the same
        // under any machine locale.
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        switch (words[0])
        {
            case "down": case "move": case "up": case "cancel":
                // Maps the command word onto the touch phase it stands for; "cancel" falls through
                // to Canceled.
                var phase = words[0] == "down" ? TouchPhase.Began : words[0] == "move" ? TouchPhase.Moved : words[0] == "up" ? TouchPhase.Ended : TouchPhase.Canceled;
                Input.SetTouch(phase, Number(1), Number(2));
                break;
            case "click":
                // The rest of the line is rejoined with single spaces. The first Button in walk
                // order whose name matches exactly and that is interactable gets clicked.
                string name = string.Join(" ", words.Skip(1));
                var button = PlayerLoop.Walk().Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b != null && b.name == name && b.interactable);
                if (button == null) return "no active button named " + name;
                button.onClick.Invoke();
                break;
            case "key":
                if (!Enum.TryParse(words[1], out KeyCode key)) return "no key named " + words[1];
                Input.SetKeyDown(key);
                break;
            case "wait":
                // Advances time itself and returns before the single frame below; dump also skips
                // that frame.
                PlayerLoop.RunFor(Number(1));
                return "";
            case "dump":
                return PlayerLoop.Dump();
            default:
                return "unknown command: " + line;
        }
        // Each input command is followed by one frame, so the touch, click or key is handled
        // before the next line is read.
        PlayerLoop.RunFrame();
        return "";
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        // With no arguments, Splash loads unseeded. A second argument must parse as an integer, or
        // int.Parse throws before anything runs.
        Runner.Start(args.Length > 0 ? args[0] : "Splash", args.Length > 1 ? int.Parse(args[1]) : (int?)null);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var output = Runner.Execute(line);
            // Results are written with exactly one trailing newline, and empty results print
            // nothing.
            if (output.Length > 0) Console.Write(output.EndsWith("\n") ? output : output + "\n");
        }
    }
}
