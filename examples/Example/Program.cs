/*
 * Opens a 640x480 render window, loads a string table and an image from the executable's folder,
 * and sets a 24-pixel yellow TrueType font taken from the first argument. Video.Run then drives
 * the program, calling Draw on each frame tick. Draw quits on Escape; otherwise it clears the
 * buffer, draws shapes, blits the image in each layout, writes one string and swaps.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using ArcEngine;
using ArcEngine.Graphics;
using ArcEngine.Input;
using ArcEngine.Resources;

namespace Example
{
    /// <summary>
    /// Draws with the engine as a game would, until Escape is pressed.
    /// </summary>
    static class Program
    {
        static private Texture     texture = new Texture();
        static private StringTable strings = new StringTable( "example" );

        /// <summary>
        /// Usage: Example.exe font.ttf
        /// </summary>
        [STAThread]
        static void Main( string[] args )
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;

            Video.Init();
            Video.OpenRender( new Size( 640, 480 ), false );
            Video.ViewPort      = new Rectangle( 0, 0, 640, 480 );
            Video.WindowCaption = "Example";

            XmlDocument doc = new XmlDocument();
            doc.Load( System.IO.Path.Combine( folder, "strings.xml" ) );
            strings.Load( doc.DocumentElement );

            TTFFont font  = new TTFFont();
            // With no argument, args[0] throws IndexOutOfRangeException before the window shows
            // anything.
            font.FileName = args[ 0 ];
            font.Size     = 24;
            font.Color    = Color.Yellow;
            Video.Font    = font;

            // LoadImage makes GL calls, so it comes after OpenRender has opened the window.
            texture.LoadImage( System.IO.Path.Combine( folder, "image.png" ) );

            Video.OnFrameTick += Draw;
            Video.OnClosing   += delegate { Log.Send( new LogEventArgs( LogLevel.Info, "Example closes", null ) ); };
            Video.Run();
        }

        /// <summary>
        /// Draws one frame.
        /// </summary>
        static void Draw( object sender, FrameTickArgs e )
        {
            // IsKeyPress stays true for as long as the key is held, not just for one frame.
            if( Keyboard.IsKeyPress( Keys.Escape ) )
            {
                Video.Quit();
                // Returning here skips the clear and the swap, so no frame is drawn after Quit.
                return;
            }

            Video.ClearBuffers();

            Video.Color = Color.Red;
            Video.Rectangle( new Rectangle( 20, 20, 100, 60 ), true );
            Video.Color = Color.Lime;
            Video.Rectangle( new Rectangle( 140, 20, 100, 60 ), false );
            Video.Line( new Point( 260, 20 ), new Point( 360, 80 ) );
            Video.Plot( new Point( 380, 50 ) );

            // White leaves the texels unchanged; any other color would tint them.
            Video.Color = Color.White;
            Video.Blit( texture, new Point( 20, 120 ) );
            Video.Blit( new Rectangle( 80, 120, 96, 64 ), texture.Rectangle, TextureLayout.Stretch );
            Video.Blit( new Rectangle( 200, 120, 96, 64 ), texture.Rectangle, TextureLayout.Center );
            Video.Blit( new Rectangle( 320, 120, 96, 64 ), texture.Rectangle, TextureLayout.Tile );
            Video.Blit( new Rectangle( 440, 120, 96, 64 ), texture.Rectangle, TextureLayout.Zoom );

            Video.DrawText( new Point( 20, 240 ), strings.GetString( "hello" ) );

            Video.SwapBuffers();
        }
    }
}
