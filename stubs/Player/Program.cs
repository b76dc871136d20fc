// Part of the host example (stubs/Player): starts the game and runs its frame loop in real time, reading commands from
// standard input, one a line: tree [path], click <path>, drag <path> <x> <y>, tap <x> <y>, swipe <x1> <y1> <x2> <y2>,
// back, native <callbackMethod> [text], wait <seconds>, until <path> [seconds], server stop|start (the network down or
// back), quit.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Launches the game, then steps its frames in real time while a background thread queues
    /// standard-input lines, which the loop takes one command per frame. A pending wait holds back
    /// later commands, and a pending until does too: until looks for its path each frame and
    /// reports found, or not found after its timeout (10 seconds by default). End of input queues
    /// quit.
    /// </summary>
    public static class Program
    {
        static GameHost s_oHost;

        public static int Main(string[] args)
        {
            Console.OutputEncoding = Encoding.UTF8;
            string data = "player-data";
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--data") data = args[i + 1];
            }
            s_oHost = GameHost.Launch(data);
            Console.WriteLine($"[player] server on 127.0.0.1:{s_oHost.Server.Port}, data in {s_oHost.DataDir}");

            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) lines.Add(line);
                lines.Add("quit");
            }) {
                IsBackground = true
            }.Start();

            var clock = Stopwatch.StartNew();
            double last = 0, waitUntil = 0, untilEnd = 0;
            string untilPath = null;
            while (!EngineHost.QuitRequested)
            {
                double now = clock.Elapsed.TotalSeconds;
                // The step is capped at 0.1 seconds, so after a stall of, say, 2 seconds the game
                // advances only 0.1 s in that frame.
                EngineHost.Step((float)Math.Min(now - last, 0.1));
                last = now;
                if (untilPath != null)
                {
                    if (GameHost.Find(untilPath) != null) { Console.WriteLine($"[player] found {untilPath}"); untilPath = null; }
                    else if (now > untilEnd) { Console.WriteLine($"[player] not found {untilPath}"); untilPath = null; }
                }
                else if (now >= waitUntil && lines.TryTake(out string command))
                {
                    string[] a = command.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                    if (a.Length == 0) continue;
                    try
                    {
                        switch (a[0])
                        {
                            case "quit": Console.WriteLine("[player] quit"); s_oHost.Server.Stop(); return 0;
                            case "wait": waitUntil = now + F(a[1]); break;
                            case "until": untilPath = a[1]; untilEnd = now + (a.Length > 2 ? F(a[2]) : 10); break;
                            default: Run(a, command.Trim()); break;
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine($"[player] {command}: {e.Message}");
                    }
                }
                Thread.Sleep(15);
            }
            Console.WriteLine("[player] the game quit");
            s_oHost.Server.Stop();
            return 0;
        }

        static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        static void Run(string[] a, string line)
        {
            string[] n = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (a[0])
            {
                case "tree": if (a.Length > 1) Tree(Need(a[1]).transform, 0); else Tree(null, 0); break;
                case "click": EngineHost.Click(Need(a[1])); break;
                case "drag": EngineHost.Drag(Need(n[1]), new Vector2(F(n[2]), F(n[3]))); break;
                case "tap": EngineHost.Tap(new Vector2(F(n[1]), F(n[2]))); break;
                case "swipe": EngineHost.Swipe(new Vector2(F(n[1]), F(n[2])), new Vector2(F(n[3]), F(n[4]))); break;
                case "back": EngineHost.PressBack(); break;
                case "native": s_oHost.Phone.Answer(a[1], a.Length > 2 ? a[2] : ""); break;
                case "server": if (a[1] == "stop") s_oHost.Server.Stop(); else s_oHost.Server.Start(); break;
                default: Console.WriteLine($"[player] unknown command: {a[0]}"); break;
            }
        }

        static GameObject Need(string path) => GameHost.Find(path) ?? throw new Exception("no active object at " + path);

        static void Tree(Transform t, int depth)
        {
            if (t == null)
            {
                foreach (var root in EngineHost.AllRoots().Where(r => r.activeInHierarchy)) Tree(root.transform, 0);
                return;
            }
            if (!t.gameObject.activeInHierarchy) return;
            Console.WriteLine(new string(' ', depth * 2) + t.name + " " + GameHost.Describe(t.gameObject));
            for (int i = 0; i < t.childCount; i++) Tree(t.GetChild(i), depth + 1);
        }
    }
}
