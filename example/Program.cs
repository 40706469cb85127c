// The program's start: boots scene 0 as the engine would, steps frames until the main menu has been reached and its
// managers initialised, then a little longer, and exits (1 if the menu was not reached or a script threw).
// As Unity's editor plays the scene that is open, a scene named as the first argument (e.g. Balance) is played for 3 s
// instead. Prefs persist in game.prefs between runs (or in the file named as the second argument).
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        Host.Setup(args.Length > 1 ? args[1] : Path.Combine(Host.RepoRoot, "game.prefs"));
        if (args.Length > 0) SceneManager.LoadScene(args[0]); else Host.Boot();
        bool reached = args.Length > 0 || Host.StepUntil(() => GameManager.IsMainMenuLoaded() && MapsManager.findSelf != null, 60);
        EngineHost.Run(3);
        Console.WriteLine(reached ? (args.Length > 0 ? Host.ActiveScene + " played." : "Main menu reached.") : "The main menu was not reached.");
        if (EngineHost.Exceptions.Count > 0) Console.WriteLine(EngineHost.Exceptions.Count + " exception(s) thrown by scripts.");
        return reached && EngineHost.Exceptions.Count == 0 ? 0 : 1;
    }
}
