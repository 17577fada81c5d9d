using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

namespace Host
{
    // The player: builds the boot scene, runs frames at 60 per second and takes the device's commands from
    // standard input, one a line, until Application.Quit or the end of the input.
    public static class Program
    {
        public static void Main()
        {
            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            Scenes.BuildBoot();
            var device = new Device(Console.Out);
            while (!EngineLoop.QuitRequested)
            {
                if (lines.TryTake(out var line)) device.Run(line);
                else if (lines.IsCompleted) break;
                else Player.Frame();
            }
        }
    }
}
