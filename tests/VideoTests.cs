/*
 * Drives the Video facade and reads the back buffer to check what it drew: the render window,
 * keyboard state, shapes, offset and scissor, state switches, GL error logging, every blit layout
 * and TrueType text. Each test opens the window through Screen.Open. Pixels are read before any
 * swap, so they show what was just drawn. Expected positions come from rectangles with a top-left
 * origin and exclusive right and bottom edges.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ArcEngine.Forms;
using ArcEngine.Graphics;
using ArcEngine.Input;
using Tao.OpenGl;
using Xunit;

namespace Engine.Tests
{
    public class VideoTests
    {
        /// <summary>
        /// Screen.Pixel rebuilds colors with full alpha, so these opaque named colors compare as
        /// ints; Lime is pure green.
        /// </summary>
        static readonly int Black = Color.Black.ToArgb();
        static readonly int Red   = Color.Red.ToArgb();
        static readonly int Lime  = Color.Lime.ToArgb();
        static readonly int Blue  = Color.Blue.ToArgb();

        [Fact]
        public void OpenRenderShowsTheWindowAndLogsTheDriver()
        {
            string log = Screen.Log( Screen.Open );

            // Single fails unless exactly one RenderForm is open.
            RenderForm form = Application.OpenForms.OfType<RenderForm>().Single();
            Assert.True( form.Visible );
            Assert.Equal( Screen.Size, form.ClientSize );
            Assert.Contains( "[Info] GL_VENDOR :" + Video.VideoVendor + "\n", log );
            Assert.Contains( "[Info] GL_RENDERER :" + Video.VideoRenderer + "\n", log );
            Assert.Contains( "[Info] GL_VERSION :" + Video.VideoVersion + "\n", log );
            Assert.Contains( "[Info] GL_SHADING_LANGUAGE_VERSION :" + Video.ShadingLangageVersion + "\n", log );
            Assert.Contains( "[Info] GL_EXTENSIONS :GL_", log );
            Assert.Equal( form.GlControl.Handle, Video.DeviceContext );
            // The flag must match the exact token in the space-separated list, not a substring of
            // it.
            Assert.Equal( Video.VideoExtensions.Split( ' ' ).Contains( "GL_ARB_texture_non_power_of_two" ), Video.NonPowerOfTwoTextureSupported );

            Video.WindowCaption = "Caption";
            Assert.Equal( "Caption", form.Text );
            // Video.Size sets the form's outer size, while OpenRender's size became the client
            // size.
            Video.Size = new Size( 300, 250 );
            Assert.Equal( new Size( 300, 250 ), form.Size );

            Video.CloseRender();
            Assert.False( form.Visible );
        }

        [Fact]
        public void KeyboardKeepsWhichKeysAreDownInTheWindow()
        {
            Screen.Open();
            RenderForm form = Application.OpenForms.OfType<RenderForm>().Single();
            // Invokes the form's protected OnKeyDown or OnKeyUp by reflection, which raises the
            // events Keyboard subscribes to.
            Action<string> raise = name => typeof( Control ).GetMethod( name, BindingFlags.NonPublic | BindingFlags.Instance ).Invoke( form, new object[] { new KeyEventArgs( Keys.Escape ) } );

            Assert.True( form.KeyPreview );
            raise( "OnKeyDown" );
            Assert.True( Keyboard.IsKeyPress( Keys.Escape ) );
            Assert.False( Keyboard.IsKeyPress( Keys.Space ) );
            raise( "OnKeyUp" );
            Assert.False( Keyboard.IsKeyPress( Keys.Escape ) );
        }

        [Fact]
        public void DrawingPutsThePixelsInPlace()
        {
            Screen.Open();
            Video.ClearColor = Color.Black;
            Video.ClearBuffers();
            Assert.Equal( Black, Screen.Pixel( 100, 100 ) );

            Video.Color = Color.Red;
            // The rectangle covers x and y 10 to 29; x 30 lies just past its right edge.
            Video.Rectangle( new Rectangle( 10, 10, 20, 20 ), true );
            Assert.Equal( Red, Screen.Pixel( 10, 10 ) );
            Assert.Equal( Red, Screen.Pixel( 29, 29 ) );
            Assert.Equal( Black, Screen.Pixel( 30, 15 ) );

            Video.Color = Color.Lime;
            Video.Rectangle( new Rectangle( 50, 10, 20, 20 ), false );
            // Near is used because an outline edge on a pixel border may light either neighbour;
            // the interior at 60,20 stays black.
            Assert.True( Screen.Near( 50, 20, Color.Lime ) );
            Assert.True( Screen.Near( 70, 20, Color.Lime ) );
            Assert.Equal( Black, Screen.Pixel( 60, 20 ) );

            Video.Line( new Point( 100, 10 ), new Point( 100, 40 ) );
            Assert.True( Screen.Near( 100, 25, Color.Lime ) );
            Assert.Equal( Black, Screen.Pixel( 100, 45 ) );

            Video.Plot( new Point( 120, 10 ) );
            Assert.True( Screen.Near( 120, 10, Color.Lime ) );

            Video.Offset = new Point( 0, 50 );
            Video.Rectangle( new Rectangle( 10, 10, 10, 10 ), true );
            Video.Offset = Point.Empty;
            // With Offset 0,50 the rectangle lands at y 60 to 69, so 15,65 is inside it.
            Assert.Equal( Lime, Screen.Pixel( 15, 65 ) );

            // The zone is given from the top; GL's scissor counts from the bottom.
            Video.ScissorZone = new Rectangle( 150, 10, 20, 20 );
            Video.Scissor     = true;
            Video.ClearColor  = Color.Blue;
            Video.ClearBuffers();
            Video.Scissor     = false;
            // The zone covers x 150 to 169 and y 10 to 29 from the top. Counted from the bottom of
            // the 150-pixel window it would cover y 120 to 139, which would turn 160,130 blue.
            Assert.Equal( Blue, Screen.Pixel( 160, 20 ) );
            Assert.Equal( Black, Screen.Pixel( 160, 130 ) );
            Assert.Equal( Black, Screen.Pixel( 145, 20 ) );
            Video.SwapBuffers();

            foreach( bool on in new[] { true, false } )
            {
                Video.Blending  = on;
                Video.Texturing = on;
                Video.Culling   = on;
                Video.DepthTest = on;
                // Each setter must read back the value just written, for both true and false.
                Assert.Equal( new[] { on, on, on, on }, new[] { Video.Blending, Video.Texturing, Video.Culling, Video.DepthTest } );
            }
            // Leaves blending and texturing on, with culling and depth test off.
            Video.Blending  = true;
            Video.Texturing = true;
        }

        [Fact]
        public void GetGlErrorLogsTheFailingCallSiteOnce()
        {
            Screen.Open();
            // An enum value glEnable rejects, leaving GL_INVALID_ENUM pending.
            Gl.glEnable( 0x1234 );

            // Screen.Line shares the line with the call, so its caller line number is the one the
            // log should name.
            int line = Screen.Line(); string log = Screen.Log( () => Video.GetGlError( "glEnable" ) );

            Assert.Contains( "VideoTests.cs:" + line + "\" => GL error : glEnable => GL_INVALID_ENUM (1280)", log );
            Assert.StartsWith( "[Verbose] ", log );
            // glGetError clears the flag it returns, so a second check finds nothing to log.
            Assert.Equal( "", Screen.Log( () => Video.GetGlError( "glEnable" ) ) );
        }

        [Fact]
        public void BlitsDrawTheTextureInsideTheirRectangle()
        {
            // 16x8: red left half, blue right half.
            string file = Path.Combine( Path.GetTempPath(), "engine-tests-" + Guid.NewGuid() + ".png" );
            using( Bitmap bitmap = new Bitmap( 16, 8 ) )
            using( System.Drawing.Graphics gfx = System.Drawing.Graphics.FromImage( bitmap ) )
            {
                gfx.FillRectangle( Brushes.Red, 0, 0, 8, 8 );
                gfx.FillRectangle( Brushes.Blue, 8, 0, 8, 8 );
                bitmap.Save( file, ImageFormat.Png );
            }
            Texture texture = new Texture();
            texture.LoadImage( file );
            // Deleting the file is possible here because LoadImage has already copied the pixels
            // and disposed its bitmap.
            File.Delete( file );

            Screen.Open();
            Video.ClearColor = Color.Black;
            Video.Color      = Color.White;
            Rectangle rect   = new Rectangle( 100, 60, 40, 40 );

            Video.ClearBuffers();
            Video.Blit( texture, new Point( 20, 20 ) );
            // At natural size the 16x8 image spans x 20 to 35 and y 20 to 27: red up to 27, blue
            // from 28.
            Assert.Equal( new[] { Black, Red, Red, Blue, Blue, Black }, new[] { 19, 20, 27, 28, 35, 36 }.Select( x => Screen.Pixel( x, 27 ) ) );
            Assert.Equal( Black, Screen.Pixel( 20, 28 ) );

            // The blue right half, 8x8, is stretched to 20x20, so blue runs from 40 to 59.
            Video.Blit( new Rectangle( 40, 40, 20, 20 ), new Rectangle( 8, 0, 8, 8 ) );
            Assert.Equal( new[] { Blue, Blue, Black }, new[] { 40, 59, 60 }.Select( x => Screen.Pixel( x, 59 ) ) );

            // A layout with no rule of its own draws the source into rect.
            Video.ClearBuffers();
            Video.Blit( rect, new Rectangle( 8, 0, 8, 8 ), TextureLayout.None );
            Assert.Equal( new[] { Black, Blue, Blue, Black }, new[] { 99, 100, 139, 140 }.Select( x => Screen.Pixel( x, 99 ) ) );

            Video.ClearBuffers();
            // An empty source rectangle draws the whole texture. Stretched to 40 wide, red spans
            // 100 to 119 and blue 120 to 139.
            Video.Blit( rect, Rectangle.Empty, TextureLayout.Stretch );
            Assert.Equal( new[] { Black, Red, Red, Blue, Blue, Black }, new[] { 99, 100, 119, 120, 139, 140 }.Select( x => Screen.Pixel( x, 99 ) ) );

            Video.ClearBuffers();
            Video.Blit( rect, Rectangle.Empty, TextureLayout.Center );
            // Centered at natural size: x starts at 100 + (40 - 16) / 2 = 112 and y at 60 + (40 -
            // 8) / 2 = 76. So red spans 112 to 119, blue 120 to 127, and row 75 is black.
            Assert.Equal( new[] { Black, Red, Blue, Black }, new[] { 111, 112, 127, 128 }.Select( x => Screen.Pixel( x, 76 ) ) );
            Assert.Equal( Black, Screen.Pixel( 112, 75 ) );

            Video.ClearBuffers();
            Video.Blit( rect, Rectangle.Empty, TextureLayout.Tile );
            // Tiles of 16 repeat from x 100: red at 100, 116 and 132, blue at 108 and 124. The
            // third tile is cut at 139, and nothing is drawn below row 99.
            Assert.Equal( new[] { Red, Blue, Red, Blue, Red, Black }, new[] { 100, 108, 116, 124, 139, 140 }.Select( x => Screen.Pixel( x, 99 ) ) );
            Assert.Equal( Black, Screen.Pixel( 100, 100 ) );
            // Scissor is still off after tiling.
            Assert.False( Video.Scissor );

            // 16x8 grows by 24 to 40x32, centred in rect.
            Video.ClearBuffers();
            Video.Blit( rect, Rectangle.Empty, TextureLayout.Zoom );
            // The image grows by 24 on each side, to 40x32, and is centered: y 64 to 95, x 100 to
            // 139.
            Assert.Equal( new[] { Black, Red, Blue, Black }, new[] { Screen.Pixel( 100, 63 ), Screen.Pixel( 100, 64 ), Screen.Pixel( 139, 95 ), Screen.Pixel( 139, 96 ) } );
        }

        [Fact]
        public void DrawTextDrawsEachGlyphInTheFontColorAtItsTileAdvance()
        {
            Screen.Open();
            TTFFont font  = new TTFFont();
            font.FileName = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";
            font.Size     = 20;
            font.Color    = Color.Red;
            Video.Font    = font;
            // The text must come out red even though the drawing color is white, so the font color
            // decides the glyph color.
            Video.Color   = Color.White;
            Video.ClearColor = Color.Black;

            Video.ClearBuffers();
            Video.DrawText( new Point( 10, 10 ), "H" );
            int[] one = RedColumns();

            // \u0001 has no tile: it draws nothing and does not move the pen.
            Video.ClearBuffers();
            // Generate only makes tiles for codes 32 to 255.
            Video.DrawText( new Point( 10, 10 ), "H\u0001H" );
            // The font was not generated by the test and its TileSet is null before Generate, so
            // this lookup relies on DrawText having generated it. The advance is the width of the
            // H tile, which is at most 2 × 20 = 40.
            int advance = font.TileSet.GetTile( 'H' ).Rectangle.Width;

            Assert.NotEmpty( one );
            // The second H must occupy the first one's columns shifted by exactly one advance.
            Assert.Equal( one.Concat( one.Select( x => x + advance ) ), RedColumns() );
            // DrawText must leave Video.Color as it found it.
            Assert.Equal( Color.White, Video.Color );
        }

        /// <summary>
        /// Columns of the band y 0..49 holding a pixel of the red text, and nothing but red or black.
        /// </summary>
        static int[] RedColumns()
        {
            // Rows 0 to 49 are enough: text starts at y 10 and a glyph tile is at most 40 high.
            byte[] band = Screen.Read( new Rectangle( 0, 0, Screen.Size.Width, 50 ) );
            // The green and blue bytes must be zero everywhere, so every pixel is pure red or
            // black.
            Assert.All( Enumerable.Range( 0, band.Length / 4 ), i => Assert.Equal( 0, band[ i * 4 + 1 ] + band[ i * 4 + 2 ] ) );
            // A column counts only where some red byte reaches 128, which ignores faint
            // antialiased edges. Whole columns are scanned, so the bottom-first row order does not
            // matter.
            return Enumerable.Range( 0, Screen.Size.Width ).Where( x => Enumerable.Range( 0, 50 ).Any( y => band[ ( y * Screen.Size.Width + x ) * 4 ] >= 128 ) ).ToArray();
        }
    }
}
