// The start: does Unity's part and no more. Registers the scenes, loads "StartGame", runs frames
// and reads typed commands, one a line, printing what the screen shows after each:
//   click PATH | hover PATH | key NAME | mouse X Y | type PATH TEXT | wait SECONDS | show | quit
// After an input it runs half a second of frames, a player's pace; it prints the screen's lines that
// are new since the last command, and the whole screen for `show`.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using UnityEngine;

public static class Host
{
    public static void Boot()
    {
        // Cleared so that, after a reboot, every line of the first screen counts as new.
        shown.Clear();
        Engine.Reset();
        Engine.RegisterScene("StartGame", typeof(StartSceneController));
        Engine.RegisterScene("Story", typeof(StoryController));
        Engine.RegisterScene("Strategy", typeof(StrategyController), "StrategyController");
        Engine.RegisterScene("Battle", typeof(BattleController), "Board");
        Engine.RegisterScene("Collection", typeof(CollectionController));
        Engine.LoadScene("StartGame");
        Engine.Wait(1f);
    }

    /// <summary>
    /// Holds the lines of the previous screen. ScreenLines swaps in the whole current screen on
    /// every call, so a "new" line is one missing from the last screen, not one never printed
    /// before.
    /// </summary>
    static HashSet<string> shown = new HashSet<string>();

    // Runs one command; returns the screen's new lines after it (all of them for `show`), or an error line.
    public static string Run(string line)
    {
        // At most three parts, so the TEXT of `type PATH TEXT` keeps its inner spaces as one word.
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        // A blank line acts like `show` and runs no frames.
        if (words.Length == 0) return ScreenLines(true);
        switch (words[0])
        {
            case "click":
            case "hover":
            case "type":
                GameObject target = words.Length > 1 ? Engine.Find(words[1]) : null;
                // An unknown path runs no frames and leaves `shown` as it was.
                if (target == null) return "no active object: " + (words.Length > 1 ? words[1] : "");
                if (words[0] == "click") Engine.Click(target);
                else if (words[0] == "hover") Engine.Hover(target);
                else Engine.Type(target, words.Length > 2 ? words[2] : "");
                Engine.Wait(0.5f);
                break;
            // The `when` guards send a missing or non-numeric argument to the default case, which
            // prints the usage line.
            case "key" when words.Length > 1:
                Engine.PressButton(words[1]);
                Engine.Wait(0.5f);
                break;
            case "mouse" when words.Length > 2 && Number(words[1], out float x) && Number(words[2], out float y):
                Engine.SetMouse(x, y);
                Engine.Wait(0.5f);
                break;
            // `wait` runs exactly the given seconds, with no extra half second.
            case "wait" when words.Length > 1 && Number(words[1], out float seconds):
                Engine.Wait(seconds);
                break;
            case "show":
                return ScreenLines(true);
            default:
                return "commands: click PATH | hover PATH | key NAME | mouse X Y | type PATH TEXT | wait SECONDS | show | quit";
        }
        return ScreenLines(false);
    }

    static string ScreenLines(bool all)
    {
        string[] lines = Engine.Show().Split('\n', StringSplitOptions.RemoveEmptyEntries);
        // A line that leaves the screen and comes back is printed again. Repeated identical lines
        // on one screen collapse into one entry in `shown`.
        string[] result = all ? lines : lines.Where(l => !shown.Contains(l)).ToArray();
        shown = new HashSet<string>(lines);
        return "[" + Engine.CurrentScene + "]\n" + string.Join("\n", result);
    }

    /// <summary>
    /// Invariant culture, so "0.5" parses the same on any system locale. AllowThousands reads
    /// "1,000" as 1000.
    /// </summary>
    static bool Number(string text, out float value) =>
        float.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value);

    static void Main()
    {
        Boot();
        Console.WriteLine(ScreenLines(true));
        string line;
        // Stops at end of input, at a typed `quit` (which is not echoed), or when the game asks to
        // quit.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.WriteLine("> " + line);
            Console.WriteLine(Run(line));
        }
    }
}
