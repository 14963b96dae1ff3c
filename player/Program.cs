// Plays the Unity player's part and no more: builds the first scene (a GameObject holding
// GameEngine), runs the frames, and between frames reads standard input in place of the touch
// screen and the display:
//   click <path of a GameObject>   touches it (NGUI's UICamera.Click)
//   screen                         prints the open dialogs, popups, HUDs and overlays (toasts, tutorial) with their active labels
//   quit                           ends, as the Unity player's quit does (Application.Quit, then the process
//                                  ends whatever threads the game left running, e.g. the match connection's)
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        private static readonly string[] Layers = { "Huds", "Dialogs", "Popups", "OverlayCamera" };

        public static void Main(string[] args)
        {
            var input = new BlockingCollection<string>();
            new System.Threading.Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) input.Add(line);
                input.Add("quit");
            }) { IsBackground = true }.Start();

            new GameObject("GameEngine").AddComponent<GameEngine>();

            var clock = Stopwatch.StartNew();
            double last = 0;
            while (!Application.isQuitting)
            {
                double now = clock.Elapsed.TotalSeconds;
                PlayerLoop.Tick((float)(now - last));
                last = now;
                string command;
                while (!Application.isQuitting && input.TryTake(out command))
                {
                    if (!Run(command.Trim())) Application.Quit();
                }
                System.Threading.Thread.Sleep(16);
            }
            Environment.Exit(0);
        }

        private static bool Run(string command)
        {
            if (command == "quit") return false;
            if (command == "screen")
            {
                PrintScreen();
            }
            else if (command.StartsWith("click "))
            {
                string path = command.Substring(6).Trim();
                GameObject go = GameObject.Find(path);
                if (go == null) Console.WriteLine("no active GameObject at " + path);
                else UICamera.Click(go);
            }
            else if (command.Length > 0)
            {
                Console.WriteLine("commands: click <path of a GameObject> | screen | quit");
            }
            return true;
        }

        private static void PrintScreen()
        {
            foreach (string layer in Layers)
            {
                Transform root = FindLayer(UI.UIManager.inst.transform, layer);
                if (root == null) continue;
                for (int i = 0; i < root.childCount; i++)
                {
                    Transform screen = root.GetChild(i);
                    if (!screen.gameObject.activeInHierarchy) continue;
                    Console.WriteLine(layer.TrimEnd('s') + " " + PathOf(screen));
                    foreach (UILabel label in screen.GetComponentsInChildren<UILabel>())
                    {
                        if (!string.IsNullOrEmpty(label.text))
                            Console.WriteLine("  " + PathOf(label.transform).Substring(PathOf(screen).Length + 1) + ": " + label.text);
                    }
                }
            }
        }

        private static Transform FindLayer(Transform t, string name)
        {
            if (t.name == name) return t;
            for (int i = 0; i < t.childCount; i++)
            {
                Transform found = FindLayer(t.GetChild(i), name);
                if (found != null) return found;
            }
            return null;
        }

        private static string PathOf(Transform t)
        {
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }
    }
}
