// The program's start: boots scene 0 as the engine would, steps frames until the main menu has been reached and its
// managers initialised, then a little longer, and exits (1 if the menu was not reached or a script threw).
// Prefs persist in game.prefs between runs.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        Host.Setup(args.Length > 0 ? args[0] : Path.Combine(Host.RepoRoot, "game.prefs"));
        Host.Boot();
        bool reached = Host.StepUntil(() => GameManager.IsMainMenuLoaded() && MapsManager.findSelf != null, 60);
        EngineHost.Run(3);
        Console.WriteLine(reached ? "Main menu reached." : "The main menu was not reached.");
        if (EngineHost.Exceptions.Count > 0) Console.WriteLine(EngineHost.Exceptions.Count + " exception(s) thrown by scripts.");
        return reached && EngineHost.Exceptions.Count == 0 ? 0 : 1;
    }
}
