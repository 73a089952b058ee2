/*
 * Gives each test a fresh start: it resets the engine and the game's static state, then loads a
 * scene as the host does. Run feeds host commands through Host.Run and returns what they print.
 * Tests run one at a time because they share this static state and the console.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game from nothing as the host does, and runs the player's typed commands.
static class Game {
    public const string PastTutorial = "wait 3.5;tap TutorialContinue;wait 0.3";
    /// <summary>
    /// Each block is tapped twice, first to select it and then to crush it, with waits for the
    /// falling. Each coordinate refers to the board as it stands after the crushes before it.
    /// </summary>
    public const string WinLevelOne = PastTutorial + ";block 0 1;block 0 1;wait 1;block 1 1;block 1 1;wait 1;block 2 0;block 2 0;wait 1.5;block 1 0;block 1 0;wait 1.5;block 0 0;block 0 0";

    public static void Start(string scene, int level = 1, Action before = null) {
        Engine.Reset();
        foreach (string name in new[] { "playerProperties", "gameSettings" }) {
            // Clears GameCore's private static fields so that no player or settings state carries
            // over from an earlier test.
            typeof(GameCore).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
        typeof(KCDebugger).GetProperty("instance").SetValue(null, null);
        // The level number and the before hook are set before the scene loads, so the scene sees
        // them.
        CollapseCore.currentLevelNumber = level;
        if (before != null) before();
        Scenes.Register();
        Engine.LoadScene(scene);
    }

    // Runs commands separated by ';' and returns what they print.
    public static string Run(string commands) {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try {
            foreach (string command in commands.Split(';')) Host.Run(command);
        } finally {
            // The console is restored even if a command throws.
            Console.SetOut(console);
        }
        // Any engine error during the commands fails the test.
        Assert.Empty(Engine.Errors);
        return output.ToString();
    }

    public static T Find<T>() where T : UnityEngine.Object {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    public static GameObject Named(string name) {
        // Returns the first object in scene order with that exact name, or null when there is
        // none.
        foreach (GameObject go in Engine.SceneObjects()) {
            if (go.name == name) return go;
        }
        return null;
    }
}
