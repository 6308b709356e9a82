using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using ArcEngine.Graphics;
using Tao.OpenGl;
using Xunit;
using Xunit.Abstractions;

// The GL context is current on the thread that called Video.Init only.
[assembly: CollectionBehavior( DisableTestParallelization = true )]
[assembly: TestCollectionOrderer( "Engine.Tests.FrameLoopLast", "Engine.Tests" )]

namespace Engine.Tests
{
    /// <summary>
    /// Runs the frame loop's collection last: Video.Quit closes the render window for good.
    /// </summary>
    public class FrameLoopLast : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections( IEnumerable<ITestCollection> collections )
        {
            return collections.OrderBy( c => c.DisplayName.Contains( "FrameLoop" ) );
        }
    }

    /// <summary>
    /// The render window of the tests, and what they read back of it.
    /// </summary>
    static class Screen
    {
        public static readonly Size Size = new Size( 200, 150 );

        /// <summary>
        /// Opens the window, with the viewport on it.
        /// </summary>
        public static void Open()
        {
            Video.Init();
            Video.OpenRender( Size, false );
            Video.ViewPort = new Rectangle( Point.Empty, Size );
        }

        /// <summary>
        /// Reads the back buffer's RGBA bytes of a zone given with a top-left origin, bottom row first.
        /// </summary>
        public static byte[] Read( Rectangle zone )
        {
            byte[] pixels = new byte[ zone.Width * zone.Height * 4 ];
            Gl.glReadPixels( zone.X, Size.Height - zone.Bottom, zone.Width, zone.Height, Gl.GL_RGBA, Gl.GL_UNSIGNED_BYTE, pixels );
            return pixels;
        }

        /// <summary>
        /// Gets the color of a pixel as ARGB.
        /// </summary>
        public static int Pixel( int x, int y )
        {
            byte[] p = Read( new Rectangle( x, y, 1, 1 ) );
            return Color.FromArgb( p[ 0 ], p[ 1 ], p[ 2 ] ).ToArgb();
        }

        /// <summary>
        /// Tells whether one of the 2x2 pixels whose corner is (x, y) has the color: a line or
        /// point on a pixel border may light either side.
        /// </summary>
        public static bool Near( int x, int y, Color color )
        {
            return new[] { Pixel( x - 1, y - 1 ), Pixel( x, y - 1 ), Pixel( x - 1, y ), Pixel( x, y ) }.Contains( color.ToArgb() );
        }

        /// <summary>
        /// Gets what the action writes to the log.
        /// </summary>
        public static string Log( Action action )
        {
            TextWriter output = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut( log );
            try
            {
                action();
            }
            finally
            {
                Console.SetOut( output );
            }
            return log.ToString();
        }

        public static int Line( [CallerLineNumber] int line = 0 )
        {
            return line;
        }
    }
}
