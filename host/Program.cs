// The start: does the engine's part (Unity would load the first scene) and runs the player loop.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string target = args.Length > 0 ? args[0] : null;
            int maxFrames = args.Length > 1 ? int.Parse(args[1]) : 3000;
            SceneManager.activeSceneChanged += (from, to) => Console.WriteLine("[scene] " + to.name);
            Scenes.Start();
            bool reached = EngineLoop.RunUntil(() => target != null && SceneManager.GetActiveScene().name == target, maxFrames);
            Console.WriteLine("[host] " + (reached ? "reached " + target : "stopped after " + Time.frameCount + " frames in " + SceneManager.GetActiveScene().name));
            return target == null || reached ? 0 : 1;
        }
    }
}
