// Stand-in for the Unity player's executable: reads a player's commands, one a line, from standard input.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Program
{
    const string USAGE = "options: --prefs FILE  --screen WIDTHxHEIGHT  --seed N\n" +
        "commands: wait S | click PATH | press PATH X Y | drag PATH X Y | release PATH X Y | screen | pause | resume | quit";

    public static int Main(string[] args)
    {
        string prefs = null;
        int width = 1080, height = 1920, seed = 1;
        // Options are read in pairs, so a last option with no value is skipped; an unknown option
        // prints the usage and ends the run with code 2.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--prefs": prefs = args[i + 1]; break;
                case "--screen":
                    string[] wh = args[i + 1].Split('x');
                    width = int.Parse(wh[0]);
                    height = int.Parse(wh[1]);
                    break;
                case "--seed": seed = int.Parse(args[i + 1]); break;
                default: Console.WriteLine(USAGE); return 2;
            }
        }

        var player = new GamePlayer(prefs, width, height, seed);
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine("> " + line);
            int space = line.IndexOf(' ');
            string cmd = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            bool done = true;
            switch (cmd)
            {
                case "wait": player.Wait(float.Parse(rest, CultureInfo.InvariantCulture)); break;
                case "click": done = player.Click(rest); break;
                case "press": done = Pointer(player, EventTriggerType.PointerDown, rest); break;
                case "drag": done = Pointer(player, EventTriggerType.Drag, rest); break;
                case "release": done = Pointer(player, EventTriggerType.PointerUp, rest); break;
                case "screen": Console.Write(player.Screen()); break;
                case "pause": player.Pause(); break;
                case "resume": player.Resume(); break;
                case "quit": player.Quit(); return 0;
                default: Console.WriteLine(USAGE); break;
            }
            if (!done)
            {
                Console.WriteLine("(nothing there to " + cmd + ")");
            }
        }
        // End of input quits as the quit command does, so a script without quit still sends the
        // pause before the quit.
        player.Quit();
        return 0;
    }

    /// <summary>
    /// "PATH X Y": the path may hold spaces, so the point is taken from the end; "PATH NAME" names a
    /// 3-D object instead, whose screen point is used.
    /// </summary>
    static bool Pointer(GamePlayer player, EventTriggerType kind, string rest)
    {
        string[] parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length >= 3 && float.TryParse(parts[parts.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out _)
            && float.TryParse(parts[parts.Length - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out _))
        {
            // For "press Root/Play Button 10 20" the path is "Root/Play Button" and the point is
            // "10 20".
            string path = string.Join(" ", parts, 0, parts.Length - 2);
            return player.Pointer(kind, path, parts[parts.Length - 2] + " " + parts[parts.Length - 1]);
        }
        if (parts.Length >= 2)
        {
            return player.Pointer(kind, string.Join(" ", parts, 0, parts.Length - 1), parts[parts.Length - 1]);
        }
        return false;
    }
}
