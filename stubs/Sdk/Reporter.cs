// Stand-in for the in-game log viewer (Unity Logs Viewer's Reporter): DoShow prints the log lines seen since the game loaded.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class Reporter : MonoBehaviour
{
    private static readonly List<string> s_Lines = new List<string>();

    // The real viewer sits in the boot scene; here it listens from the moment the stand-ins load.
#pragma warning disable CA2255
    [ModuleInitializer]
#pragma warning restore CA2255
    internal static void Listen()
    {
        Application.logMessageReceived += (condition, stackTrace, type) =>
        {
            lock (s_Lines)
                s_Lines.Add(type == LogType.Log ? condition : type + ": " + condition);
        };
    }

    public void DoShow()
    {
        string[] lines;
        lock (s_Lines)
            lines = s_Lines.ToArray();
        Console.Out.WriteLine("[Reporter] " + lines.Length + " log lines:");
        foreach (string line in lines)
            Console.Out.WriteLine("  " + line);
    }
}
