using System;
using System.Windows.Forms;

using System.Drawing;
using System.Drawing.Imaging;

using ArcEngine.Resources;
using ArcEngine.Input;
using Tao.Platform.Windows;
using Tao.OpenGl;
using Tao.DevIl;
using ArcEngine.Forms;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using ArcEngine.Time;
using System.Threading;

namespace ArcEngine.Graphics
{
    /// <summary>
    /// Handles everything pertinent to rendering to the screen. This is a static class for your
    /// convenience.
    /// </summary>
    public static class Video
    {
        /// <summary>
        /// State mirrored from OpenGL so getters avoid querying the driver; these only stay correct
        /// if state is changed through these properties.
        /// </summary>
        static private TTFFont    font;
        static private Rectangle  viewPort    = new Rectangle();
        static private Color      clearColor;
        static private Texture    texture;
        static private bool       blending;
        /// <summary>
        /// Scissor starts false to match the OpenGL default, which the early return in the Scissor
        /// setter relies on.
        /// </summary>
        static private bool       scissor     = false;
        static private Rectangle  scissorZone = new Rectangle();
        static private Point      offset      = new Point();
        static private Color      color       = Color.White;
        static private bool       isInit      = false;
        static private bool       nonPowerOfTwoTextureSupported;

        static private bool       waitVbl;

        internal static bool      quitFlag    = false;

        #region Events
        public static event EventHandler<FrameTickArgs>      OnFrameTick;
        public static event EventHandler<QuitEventArgs>      OnClosing;
        #endregion

        #region Loading

        static IntPtr deviceContext;

        private static RenderForm formHandle = null;

        /// <summary>
		/// Initializes the display object, creates the window to be used and makes it visible to the user.
		/// </summary>
		/// <returns>
		/// True if successfully initialized
		/// </returns>
        public static bool Init()
        {
            // Repeated calls are harmless; the form, keyboard and DevIL are set up only once.
            if (IsInit)
                return true;

            formHandle = new RenderForm();

            // Initialize keyboard
            Keyboard.Init( formHandle );

            // Initialize DevIL
            Il.ilInit();

            isInit         = true;

            return true;
        }


        static bool           fullScreen = false;

        // OpenGl window initialization. This integrates creation of window/viewport and rendering context
        // Return true if successfull
        public static bool OpenRender( Size size, bool fullscreen ) 
        {
            // Requires Init to have run first, otherwise formHandle is null and this throws.
            formHandle.GlControl.Size = size;

			formHandle.Show();
			formHandle.BringToFront();

            // Default 2D state: textures on, alpha blending on, no face culling and no depth test.
            Texturing     = true;

            Blending      = true;
            ClearColor    = Color.CornflowerBlue;
            Culling       = false;
            DepthTest     = false;
            Gl.glBlendFunc( Gl.GL_SRC_ALPHA, Gl.GL_ONE_MINUS_SRC_ALPHA );

            Log.Send( new LogEventArgs( LogLevel.Info, "GL_VENDOR :" + VideoVendor, null ) );
		    Log.Send( new LogEventArgs( LogLevel.Info, "GL_RENDERER :" + VideoRenderer, null ) );
		    Log.Send( new LogEventArgs( LogLevel.Info, "GL_VERSION :" + VideoVersion, null ) );
		    Log.Send( new LogEventArgs( LogLevel.Info, "GL_SHADING_LANGUAGE_VERSION :" + ShadingLangageVersion, null ) );
		    Log.Send( new LogEventArgs( LogLevel.Info, "GL_EXTENSIONS :" + VideoExtensions, null ) );

            // Captured after the form is shown so a current GL context exists; it is null when no
            // context is current.
            deviceContext = Wgl.wglGetCurrentDC();

		    // Initialise Open GL Extensions
		    InitOpenGLExtensions();

            return true;
        }
        #endregion

        #region Unloading
        /// <summary>
		/// Hides the render window
		/// </summary>
        public static void CloseRender()
        {
            formHandle.Hide();
        }
        #endregion

        #region Miscallenous tasks
        public static void Run()
        {
            GameTime.Update();
            // Blocks until the form closes; frames are driven through Update from the form's loop.
            Application.Run( formHandle );
        }


        internal static void Update()
        {
            GameTime.Update();

            if( OnFrameTick != null )
            {
                // Handlers receive null for both sender and args, so they must not dereference
                // either.
                OnFrameTick( null, null );
            }
        }

        /// <summary>
		/// Notifies the closing listeners, then exits the application.
		/// </summary>
        public static void Quit()
        {
            // sends notification at first.
            if( OnClosing != null )
            {
                OnClosing( null, new QuitEventArgs() );
            }

            // Closing handlers run before Exit, so they can still use the window and GL state.
            Application.Exit();
        }

        /// <summary>
		/// Waits for speed milliseconds.
		/// </summary>
        public static void FadeToBlack( int speed )
        {
            System.Threading.Thread.Sleep( speed );
        }

        /// <summary>
		/// Waits for speed milliseconds.
		/// </summary>
        public static void FadeTo( Color col, int speed )
        {
            System.Threading.Thread.Sleep( speed );
        }

        /// <summary>
		/// Clears the render target.
		/// </summary>
        public static void ClearBuffers() 
        {
            Gl.glClear( Gl.GL_COLOR_BUFFER_BIT | Gl.GL_DEPTH_BUFFER_BIT );
        }
        
        /// <summary>
		/// Copies the following backbuffer to the front.
		/// </summary>
        public static void SwapBuffers()
        {
            formHandle.GlControl.SwapBuffers();
        }

		/// <summary>
		/// Inits OpenGL extensions.
		/// </summary>
        private static void InitOpenGLExtensions()
		{
			// Initialize OpenGL extensions
			Wgl.ReloadFunctions();
            // Queried once per render open; NonPowerOfTwoTextureSupported stays false until
            // OpenRender runs.
            nonPowerOfTwoTextureSupported = Gl.IsExtensionSupported( "GL_ARB_texture_non_power_of_two" );
			// Going through the property also calls wglSwapIntervalEXT, so it requires the
			// extensions just reloaded.
			WaitVbl = true;
		}


		/// <summary>
		/// Logs the last OpenGL error, if any.
		/// </summary>
        public static void GetGlError( string command )
		{
            int errorCode = Gl.glGetError();

            if( errorCode == Gl.GL_NO_ERROR )
                return;

            // Frame 1 is the caller of this method, so the logged file and line point at the
            // failing GL call site.
            StackFrame sf = new StackFrame( 1, true );

            string error = command + " => ";
            switch( errorCode )
            {
                case Gl.GL_INVALID_ENUM:
                    error += "GL_INVALID_ENUM";
                    break;
                case Gl.GL_INVALID_VALUE:
                    error += "GL_INVALID_VALUE";
                    break;
                case Gl.GL_INVALID_OPERATION:
                    error += "GL_INVALID_OPERATION";
                    break;
                default:
                    error += errorCode.ToString();
                    break;
            }

            Log.Send( new LogEventArgs( LogLevel.Verbose, "\"" + sf.GetFileName() + ":" + sf.GetFileLineNumber() + "\" => GL error : " + error + " (" + errorCode + ")", null ) );
		}

        public static bool ShareVideoContextWith( IntPtr context )
        {
            return false;
        }
        #endregion

        #region Software Rendering
        /// <summary>
		/// draw a rectangle on window, uses current drawing color with full alpha
		/// </summary>
        public static void Rectangle( Rectangle rect, bool fill )
        {
            // Texturing is forced back on afterwards regardless of its previous state.
            Texturing = false;

            if( fill )
                Gl.glBegin( Gl.GL_QUADS );
            else
                Gl.glBegin( Gl.GL_LINE_LOOP );

            Gl.glVertex2i( rect.X, rect.Y );
            Gl.glVertex2i( rect.X, rect.Y + rect.Height );
            Gl.glVertex2i( rect.X + rect.Width, rect.Y + rect.Height );
            Gl.glVertex2i( rect.X + rect.Width, rect.Y );
            
            Gl.glEnd();

            Texturing = true;
        }


        /// <summary>
		/// Draw a line on display "from" -> "to" (uses current drawing color with full alpha)
		/// </summary>
		/// <param name="from">Coordinate of first point</param>
		/// <param name="to">Coordinate of second point</param>
        public static void Line( Point from, Point to )
        {
            Texturing = false;
            Gl.glBegin( Gl.GL_LINES );

            Gl.glVertex2i( from.X, from.Y );
            Gl.glVertex2i( to.X, to.Y );

            Gl.glEnd();

            Texturing = true;
        }


		/// <summary>
		/// Draw a point onto the display. (uses current drawing color + full alpha)
		/// </summary>
		/// <param name="point">Point to draw to</param>
        public static void Plot( Point point )
        {
            Texturing = false;
            Gl.glBegin( Gl.GL_POINTS );

            Gl.glVertex2i( point.X, point.Y );

            Gl.glEnd();

            Texturing = true;
        }
        #endregion

        #region Blits
		/// <summary>
		/// Blits a texture on to the display within the given rectangle (automatic resizing if needed)
		/// </summary>
		/// <param name="rect">Destination</param>
		/// <param name="tex">texture Source</param>
		/// <param name="mode">the layout to used if dimensions of both areas dont match</param>
        public static void Blit(Rectangle rect, Rectangle tex, TextureLayout mode)
        {
            switch( mode )
            {
                default:
                    Blit( rect, tex );
                    break;

                case TextureLayout.Stretch:
                    // Stretch, Center, Tile and Zoom ignore the tex argument and draw the whole
                    // currently bound Texture.
                    Blit( rect, Texture.Rectangle );
                    break;

                case TextureLayout.Center:
                    // Centered with integer division; a texture larger than rect gives a negative
                    // offset and spills outside.
                    Point p = new Point( ( rect.Width - Texture.Size.Width ) / 2, ( rect.Height - Texture.Size.Height ) / 2 );
                    p.Offset( rect.Location );
                    Blit( Texture, p );
                    break;
                
                case TextureLayout.Tile:
                {
                    // Tiles overrunning the right or bottom edge are clipped to rect; Scissor is
                    // always left off afterwards.
                    ScissorZone = rect;
                    Scissor     = true;

                    // A zero-height or zero-width texture makes these loops never end.
                    for( int y = rect.Location.Y; y < rect.Location.Y + rect.Height; y += Texture.Size.Height )
                        for( int x = rect.Location.X; x < rect.Location.X + rect.Width; x += Texture.Size.Width )
                            Blit( Texture, new Point( x, y ) );

                    Scissor = false;
                    } break;
                
                case TextureLayout.Zoom:
                {
                    // Grows or shrinks both sides by the same pixel count to fit the tighter axis;
                    // e.g. rect 200x100 with texture 64x32 gives delta 68 and a 132x100 quad.
                    int delta = Math.Min( rect.Width - Texture.Width, rect.Height - Texture.Height );
                    Rectangle r = new Rectangle( 0, 0, Texture.Width + delta, Texture.Height + delta );
                    r.Location = new Point( rect.X + ( rect.Width - r.Width ) / 2, rect.Y + ( rect.Height - r.Height ) / 2 );
                    Blit( r, Texture.Rectangle );
                    } break;
            }
        }


		/// <summary>
		/// Blits a texture on to the display within the given rectangle (automatic resizing if needed)
		/// </summary>
		/// <param name="rect">Destination</param>
		/// <param name="tex">texture Source</param>
        public static void Blit(Rectangle rect, Rectangle tex)
        {
            // Uses whatever texture is currently bound; nothing is bound here.
            Gl.glBegin( Gl.GL_QUADS );

            RawBlit( rect, tex );

            Gl.glEnd();
        }

		/// <summary>
		/// Blits a texture at given position on the display
		/// </summary>
		/// <param name="tex">texture</param>
		/// <param name="pos">position</param>
        public static void Blit(Texture tex, Point pos )
        {
            if( tex == null )
                return;

            Texture = tex;
            
            Gl.glBegin(Gl.GL_QUADS);

            RawBlit( new Rectangle( pos.X, pos.Y, tex.Width, tex.Height ), tex.Rectangle );

            Gl.glEnd();
        }


		/// <summary>
		/// Emits the vertices of a textured quad, without glBegin / glEnd
		/// </summary>
		/// <param name="rect">destination</param>
		/// <param name="tex">source</param>
        public static void RawBlit( Rectangle rect, Rectangle tex )
        {
            // Texture coordinates are in pixels; the texture matrix set by the Texture setter
            // scales them to the 0..1 range.
            Gl.glTexCoord2i( tex.X, tex.Y );                
            Gl.glVertex2i( rect.X, rect.Y );

            Gl.glTexCoord2i( tex.X, tex.Y + tex.Height );
            Gl.glVertex2i( rect.X, rect.Y + rect.Height );
            
            Gl.glTexCoord2i( tex.X + tex.Width, tex.Y + tex.Height );
            Gl.glVertex2i( rect.X + rect.Width, rect.Y + rect.Height );
            
            Gl.glTexCoord2i( tex.X + tex.Width, tex.Y);
            Gl.glVertex2i( rect.X + rect.Width, rect.Y );
        }
        #endregion

        #region Text
        /// <summary>
		/// Draws text on the display using current font
		/// </summary>
		/// <param name="pos">Position</param>
		/// <param name="text">text</param>
        public static void DrawText( Point pos, string text )
        {
            if( Font == null || Font.TileSet == null )
                return;
            
            // store current color
            Color color = Video.color;

            Color = Font.Color;

            TileSet set = Font.TileSet;

            foreach( Char c in text )
            {
                // Each char code is treated as a tile id; a char with no tile draws nothing and
                // does not advance the pen.
                set.Draw( c, pos );

                Tile t = set.GetTile( c );
                if( t != null )
                    pos.X += t.Rectangle.Width;
            }

            // restore color
            Color = color;
        }
        #endregion

        #region Rendering parameters
		/// <summary>
		/// Gets or sets the current font (can throw if not generated, you may want to call TTFFont::Generate manually first)
		/// </summary>
        public static TTFFont Font
        {
            set
            {
                font = value;

                // Setting null throws here; generating on demand means assigning an ungenerated
                // font may be slow.
                if( font.IsGenerated == false )
                    font.Generate( font.FileName, font.Size, font.Style );
            }
            get
            {
                return font;
            }
        }

		/// <summary>
		/// Gets or sets the current user viewport
		/// </summary>
        public static Rectangle ViewPort
        {
            set
            {
                viewPort = value;

                Gl.glViewport( 0, 0, viewPort.Width, viewPort.Height );
                Gl.glMatrixMode( Gl.GL_PROJECTION );
                Gl.glLoadIdentity();
                // Top-left origin with y growing downward; bottom is Height and right is Width,
                // not Left+Width.
                Gl.glOrtho( viewPort.Left, viewPort.Width, viewPort.Height, viewPort.Top, -1, 1 );

                Gl.glMatrixMode( Gl.GL_MODELVIEW );
                // Resetting the modelview discards any Offset; reapply Offset after changing the
                // viewport.
                Gl.glLoadIdentity();
            }
            get
            {
                return viewPort;
            }
        }


		/// <summary>
		/// Gets or sets the current clear color
		/// </summary>
        public static Color ClearColor
        {
            set
            {
                clearColor = value;
                // OpenGL expects components in 0..1, so each byte is divided by 255; 128 becomes
                // about 0.502.
                Gl.glClearColor( clearColor.R / 255.0f, clearColor.G / 255.0f, clearColor.B / 255.0f, clearColor.A / 255.0f );
            }
            get
            {
                return clearColor;
            }
        }


		/// <summary>
		/// Gets or sets culling
		/// </summary>
        public static bool Culling
        {
            get { return Gl.glIsEnabled( Gl.GL_CULL_FACE ); }
            set
            {
                if( value == true )
                    Gl.glEnable( Gl.GL_CULL_FACE );
                else
                    Gl.glDisable( Gl.GL_CULL_FACE );
            }
        }


		/// <summary>
		/// Gets or sets depth sorting
		/// </summary>
        public static bool DepthTest
        {
            get { return Gl.glIsEnabled( Gl.GL_DEPTH_TEST ); }
            set
            {
                if( value == true )
                    Gl.glEnable( Gl.GL_DEPTH_TEST );
                else
                    Gl.glDisable( Gl.GL_DEPTH_TEST );
            }
        }


		/// <summary>
		/// Gets or sets current texture to be used when rendering
		/// </summary>
        public static Texture Texture
        {
            get
            {
                return texture;
            }
            set
            {
                // Null is ignored, so the previous texture stays bound and there is no way to
                // unbind through this property.
                if( value == null )
                    return;

                texture = value;

                // A GlId of -1 means no GL texture exists; the call below still binds using that
                // value.
                if( texture.GlId == -1 )
                    Log.Send(new LogEventArgs(LogLevel.Warning, "Texture \"" + texture.Name + "\" (@\"" + texture.FileName + "\") cache miss", null) );
                
                Gl.glBindTexture( Gl.GL_TEXTURE_2D, texture.GlId );

                Gl.glMatrixMode( Gl.GL_TEXTURE );
                Gl.glLoadIdentity();
                // Scales pixel texture coordinates to normalized ones; a 256-wide texture maps x
                // 128 to 0.5.
                Gl.glScalef( 1.0f / texture.Size.Width, 1.0f/ texture.Size.Height, 1.0f );
            }
        }

        
		/// <summary>
		/// Gets or sets blending (texture (alpha) + current drawing color)
		/// </summary>
        public static bool Blending
        {
            set
            {
                blending = value;

                if( value == true )
                {
                    Gl.glEnable( Gl.GL_BLEND );
                }
                else
                {
                    Gl.glDisable( Gl.GL_BLEND );
                }
                // The blend function is reset on every call, so any other function set directly is
                // lost.
                Gl.glBlendFunc(Gl.GL_SRC_ALPHA,Gl.GL_ONE_MINUS_SRC_ALPHA);
            }
            get
            {
                return blending;
            }
        }


		/// <summary>
		/// Gets or sets texturing (all drawing colors are univsersal)
		/// </summary>
        public static bool Texturing
        {
            get { return Gl.glIsEnabled( Gl.GL_TEXTURE_2D ); }
            set
            {
                if( value == true )
                    Gl.glEnable( Gl.GL_TEXTURE_2D );
                else
                    Gl.glDisable( Gl.GL_TEXTURE_2D );
            }
        }


		/// <summary>
		/// Gets or sets the current drawing color
		/// </summary>
        public static Color Color
        {
            set
            {
                color = value;
                Gl.glColor4ub( color.R, color.G, color.B, color.A );
            }
            get
            {
                return color;
            }
        }


		/// <summary>
		/// Gets or sets scissor clipping
		/// </summary>
        public static bool Scissor
        {
            get
            {
                return scissor;
            }
            set
            {
                // Skips redundant GL calls; this only works while the cached flag matches GL
                // state.
                if( value == scissor )
                    return;

                scissor = value;

                if( scissor == true )
                {
                    Gl.glEnable( Gl.GL_SCISSOR_TEST );
                }
                else
                {
                    Gl.glDisable( Gl.GL_SCISSOR_TEST );
                }
            }
        }


        /// <summary>
		/// Gets or sets scissor zone.
		/// All rendering while scissor is enabled will only draw within this zone...
		/// </summary>
        public static Rectangle ScissorZone
        {
            set
            {
                scissorZone = value;

                // GL scissor origin is bottom-left, so y is flipped: viewport height 600 with a
                // zone at Top 100, Height 50 gives y 450. Set ViewPort before this.
                Gl.glScissor(   value.X,
                                viewPort.Height - value.Top - value.Height,
                                value.Width,
                                value.Height );
            }
            get
            {
                return scissorZone;
            }
        }


		/// <summary>
		/// Gets or sets current offset used to render all textures / colors
		/// </summary>
        public static Point Offset
        {
            set
            {
                offset = value;

                Gl.glMatrixMode(Gl.GL_MODELVIEW);

                Gl.glLoadIdentity();
                // Replaces the whole modelview matrix, so offsets do not accumulate.
                Gl.glTranslatef( offset.X, offset.Y, 0f );
            }
            get
            {
                return offset;
            }
        }

		/// <summary>
		/// Gets a boolean telling apps if the video has been sucessfully initialized yet.
		/// </summary>
        public static bool IsInit
        {
            get { return isInit; }
        }


        /// <summary>
		/// Gets a boolean telling if non power of textures are supported by hardware.
		/// </summary>
        public static bool NonPowerOfTwoTextureSupported
        {
            get { return nonPowerOfTwoTextureSupported; }
        }
        #endregion

        #region Open GL Version Informations
        /// <summary>
		/// Gets a string representing video card vendor
		/// </summary>
        public static string VideoVendor
        {
            get
            {
                return Gl.glGetString( Gl.GL_VENDOR );
            }
        }


		/// <summary>
		/// Gets a string representing video card renderer
		/// </summary>
        public static string VideoRenderer
        {
            get
            {
                return Gl.glGetString( Gl.GL_RENDERER );
            }
        }


		/// <summary>
		/// Gets a string representing driver version
		/// </summary>
        public static string VideoVersion
        {
            get
            {
                return Gl.glGetString( Gl.GL_VERSION );
            }
        }


        public static string ShadingLangageVersion
        {
            get
            {
                return Gl.glGetString( Gl.GL_SHADING_LANGUAGE_VERSION );
            }
        }
        
		/// <summary>
		/// Gets all OpenGl extensions
		/// </summary>
        public static string VideoExtensions
        {
            get
            {
                return Gl.glGetString( Gl.GL_EXTENSIONS );
            }
        }
        #endregion

        #region Other Video Params
        internal static RenderForm Form
        {
            get { return formHandle; }
        }
        /// <summary>
		/// Gets a boolean value specifying if renderer is active
		/// </summary>
        public static bool IsActive
        {
            get { return true; }
        }


		/// <summary>
		/// Gets a calling context to this video context (used to get openGL win32api calls such as wglGetProc)
		/// </summary>
        public static IntPtr DeviceContext
        {
            get { return deviceContext; }
        }


		/// <summary>
		/// Gets or sets window caption
		/// </summary>
        public static String WindowCaption
        {
            get { return formHandle.Text; }
            set { formHandle.Text = value; }
        }


		/// <summary>
		/// Gets or sets window size
		/// </summary>
        public static Size Size
        {
            set
            {
                formHandle.Size = value;
            }
            get { return formHandle.Size; }
        }


		/// <summary>
		/// Gets or sets fullscreen or windowed mode
		/// </summary>
        public static bool FullScreen
        {
            set
            {
                if( fullScreen == value )
                    return;

                fullScreen = value;
            }
            get { return fullScreen; }
        }


        /// <summary>
        /// Gets or sets VSync
        /// </summary>
        public static bool WaitVbl
        {
            set
            {
                waitVbl  = value;

                if( waitVbl == true )
                {
                    // An interval of 1 waits for vertical blank on each swap; 0 swaps immediately.
                    // Needs a current context and loaded extensions.
                    Wgl.wglSwapIntervalEXT( 1 );
                }
                else
                {
                    Wgl.wglSwapIntervalEXT( 0 );
                }
            }
            get
            {
                return waitVbl;
            }
        }
        #endregion
    }

    public class QuitEventArgs : EventArgs
    {
        public QuitEventArgs() { }
    }

    public class FrameTickArgs : EventArgs
    {
        public FrameTickArgs() { }
    }
}
