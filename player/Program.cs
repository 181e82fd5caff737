using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Does the engine's part for the game's code: registers the scenes, loads the first one and
/// runs frames of 1/60 s, reading one command a line from standard input until `quit` or the
/// end of input.
/// </summary>
public static class Program {

    public static int Main(string[] args) {
        // The game's save files go under the local application data folder, which the game's
        // own platform always has; here it is made when missing.
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
        EngineHost.Reset();
        Scenes.Register();
        if (Scenes.All.ContainsKey("Init")) {
            SceneManager.LoadScene("Init");
        }
        EngineHost.Frame();

        Commands commands = new Commands(Console.Out);
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null) {
            if (!commands.Run(line)) {
                break;
            }
        }
        return 0;
    }
}
