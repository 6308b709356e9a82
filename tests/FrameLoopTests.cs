/*
 * Checks the frame loop: Run raises OnFrameTick until a handler calls Quit, then raises OnClosing
 * exactly once and returns to the caller.
 */
using System;
using ArcEngine.Graphics;
using ArcEngine.Time;
using Xunit;

namespace Engine.Tests
{
    /// <summary>
    /// Runs last (see FrameLoopLast): Quit ends the application's windows.
    /// </summary>
    public class FrameLoopTests
    {
        [Fact]
        public void RunRaisesFrameTicksUntilQuitThenClosingOnce()
        {
            Screen.Open();
            int      frames   = 0;
            int      closings = 0;
            TimeSpan elapsed  = TimeSpan.Zero;

            Video.OnFrameTick += delegate
            {
                elapsed = GameTime.ElapsedTime;
                if( ++frames == 3 )
                    Video.Quit();
            };
            Video.OnClosing += delegate { closings++; };
            Video.Run();

            Assert.Equal( 3, frames );
            Assert.Equal( 1, closings );
            // ElapsedTime is TimeSpan.Zero until GameTime.Update first runs, so a positive value
            // shows the clock was measured before the third tick.
            Assert.True( elapsed > TimeSpan.Zero );
        }
    }
}
