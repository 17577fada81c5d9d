using System.Diagnostics;
using System.Threading;
using UnityEngine;

namespace Host
{
    // One frame of the player, paced at 1/60 s of wall time, so game time and the server's time agree.
    public static class Player
    {
        private static readonly Stopwatch _clock = Stopwatch.StartNew();
        private static double _next;

        public static void Frame()
        {
            var wait = _next - _clock.Elapsed.TotalSeconds;
            if (wait > 0) Thread.Sleep(System.TimeSpan.FromSeconds(wait));
            _next = System.Math.Max(_next, _clock.Elapsed.TotalSeconds - 0.1) + EngineLoop.DefaultFrameTime;
            EngineLoop.Frame();
        }
    }
}
