using System;
using System.Diagnostics;

namespace ArcEngine.Time
{
    /// <summary>
    /// Measures the time between frames.
    /// </summary>
    public static class GameTime
    {
        static private Stopwatch watch       = Stopwatch.StartNew();
        static private TimeSpan  elapsedTime = TimeSpan.Zero;

        /// <summary>
        /// Measures the time since the previous call.
        /// </summary>
        public static void Update()
        {
            elapsedTime = watch.Elapsed;
            watch.Restart();
        }

        /// <summary>
        /// Gets the time between the last two calls of Update
        /// </summary>
        public static TimeSpan ElapsedTime
        {
            get { return elapsedTime; }
        }
    }
}
