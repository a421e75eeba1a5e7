// Stand-in for the engine's player: the console program that runs the game (or, with "editor",
// the level editor) from its first scene and takes input lines.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        /// <summary>
        /// Frames run after each input line, so what it started can show.
        /// </summary>
        const int FramesPerLine = 10;

        public static int Main(string[] args)
        {
            Host.Init(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "tactics-game"));
            bool editor = args.Contains("editor");
            // Unity fixes the platform by the build and keeps it read-only, while here the
            // "mobile" argument makes the host report Android.
            if (args.Contains("mobile"))
                Application.HostPlatform = RuntimePlatform.Android;
            Host.Start(editor ? "Editor" : "Intro");
            if (!editor)
            {
                // The intro and the splash play through to the main menu's first screen.
                Host.RunUntil(() => Host.CurrentScene == Scenes.MainMenu, 600);
                Host.RunUntil(() => UnityEngine.Object.FindObjectsOfType<EvteLio.SpaceHulk.GUI.GUIScreen>().Length > 0, 600);
            }
            Host.RunFrames(FramesPerLine);
            Console.WriteLine(ScreenPrinter.Describe());

            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                int space = line.IndexOf(' ');
                string command = space < 0 ? line : line.Substring(0, space);
                string argument = space < 0 ? "" : line.Substring(space + 1).Trim();
                Console.WriteLine("> " + line);
                if (command == "quit")
                    break;
                // An exception the game throws while the line is delivered is logged and play goes
                // on, as the engine does with one thrown in a script's callback.
                try
                {
                    if (!Run(command, argument))
                        Console.WriteLine("?? " + line);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                Console.WriteLine(ScreenPrinter.Describe());
                if (Application.QuitRequested)
                    break;
            }
            return 0;
        }

        static bool Run(string command, string argument)
        {
            switch (command)
            {
                case "click":
                    // "click <name> <fraction>": the point along the widget, e.g. a slider's value.
                    int last = argument.LastIndexOf(' ');
                    float fraction;
                    if (Host.Find(argument) != null || last < 0 || !float.TryParse(argument.Substring(last + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out fraction))
                    {
                        last = argument.Length;
                        fraction = 0.5f;
                    }
                    if (!Host.Click(argument.Substring(0, last), fraction))
                        return false;
                    break;
                case "cheat":
                    if (SHModel.Instance == null || !SHModel.Instance.ExecuteCommand(argument))
                        return false;
                    break;
                case "key":
                    KeyCode key;
                    if (!Enum.TryParse(argument, true, out key))
                        return false;
                    Host.Key(key);
                    break;
                case "pad":
                    if (!Host.Pad(argument))
                        return false;
                    break;
                case "tap":
                    if (!Host.Tap(argument))
                        return false;
                    break;
                case "swipe":
                    string[] delta = argument.Split(' ');
                    float dx, dy;
                    if (delta.Length != 2 || !float.TryParse(delta[0], NumberStyles.Float, CultureInfo.InvariantCulture, out dx)
                        || !float.TryParse(delta[1], NumberStyles.Float, CultureInfo.InvariantCulture, out dy))
                        return false;
                    Host.Swipe(new Vector2(dx, dy));
                    break;
                case "pinch":
                    float spread;
                    if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out spread))
                        return false;
                    Host.Pinch(spread);
                    break;
                case "pads":
                    int pads;
                    if (!int.TryParse(argument, out pads))
                        return false;
                    Input.SetJoystickNames(Enumerable.Range(1, pads).Select(i => "Pad " + i).ToArray());
                    break;
                case "type":
                    Host.Type(argument);
                    break;
                case "point":
                    if (!Host.Point(argument))
                        return false;
                    break;
                case "drag":
                    int to = argument.LastIndexOf(" to ");
                    if (to < 0 || !Host.Drag(argument.Substring(0, to), argument.Substring(to + 4)))
                        return false;
                    break;
                case "hold":
                    KeyCode held;
                    if (!Enum.TryParse(argument == "Shift" ? "LeftShift" : argument == "Ctrl" ? "LeftControl" : argument, true, out held))
                        return false;
                    Host.Hold(held);
                    return true;
                case "wait":
                    int frames;
                    if (!int.TryParse(argument, out frames))
                        return false;
                    Host.RunFrames(frames);
                    return true;
                case "print":
                    return true;
                default:
                    return false;
            }
            Host.RunFrames(FramesPerLine);
            return true;
        }
    }
}
