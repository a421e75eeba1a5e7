// Stand-in for the engine's player: the console program that runs the game (or, with "editor",
// the level editor) from its first scene and takes input lines.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Host.Init(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "tactics-game"));
            bool editor = args.Contains("editor");
            Host.Start(editor ? "Editor" : "Intro");
            Host.RunFrames(5);
            Console.WriteLine(ScreenPrinter.Describe());
            return 0;
        }
    }
}
