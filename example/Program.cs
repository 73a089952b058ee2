// The host: plays Unity's part for Kalye Crush. It registers the scenes, starts at Splash (or at the scene
// named on the command line) and runs frames as the player types commands (see Host.Run).
using System;
using System.Text;
using UnityEngine;

public static class Program {
    public static void Main(string[] args) {
        Console.OutputEncoding = Encoding.UTF8;
        Scenes.Register();
        Engine.LoadScene(args.Length > 0 ? args[0] : "Splash");
        Console.WriteLine("Kalye Crush. Commands: look, tap NAME, block X Y, wait S, key F1, pause, quit");
        string line;
        while ((line = Console.ReadLine()) != null) {
            if (!Host.Run(line)) return;
        }
        Host.Run("quit");
    }
}
