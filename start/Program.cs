using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: builds the scenes, loads Menu and runs the frames. In a terminal it runs at 60 frames
/// a second and reads the keys; with standard input redirected each line is one frame, naming the
/// keys pressed in it, and the end of the input ends the run.
/// </summary>
public static class Program
{
    static readonly Dictionary<ConsoleKey, string> buttons = new Dictionary<ConsoleKey, string>
    {
        { ConsoleKey.Enter, "Submit" },
        { ConsoleKey.Escape, "Cancel" },
        { ConsoleKey.UpArrow, "PaddleNorth" },
        { ConsoleKey.DownArrow, "PaddleSouth" },
        { ConsoleKey.RightArrow, "PaddleEast" },
        { ConsoleKey.LeftArrow, "PaddleWest" },
        { ConsoleKey.S, "RotateCounterClockwise" },
        { ConsoleKey.D, "RotateClockwise" },
    };

    public static void Main()
    {
        Scenes.Register();
        Engine.Begin("Menu");
        Stopwatch clock = Stopwatch.StartNew();
        do
        {
            List<ConsoleKey> keys = new List<ConsoleKey>();
            if (Console.IsInputRedirected)
            {
                string line = Console.ReadLine();
                if (line == null)
                    return;
                foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                {
                    ConsoleKey key;
                    if (Enum.TryParse(word, out key))
                        keys.Add(key);
                }
            }
            else
            {
                Thread.Sleep(Math.Max(0, (int)(Time.time * 1000f - clock.ElapsedMilliseconds)));
                while (Console.KeyAvailable)
                    keys.Add(Console.ReadKey(true).Key);
            }
            Input.SetButtons(keys.Where(buttons.ContainsKey).Select(k => buttons[k]));
        } while (Engine.Frame());
    }
}
