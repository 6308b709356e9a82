// Stand-in for Tao.Platform.Windows' SimpleOpenGlControl: a control whose window gets a GLX
// context, made through Debian's Tao.Platform.X11 and libX11. Under Mono, Handle is the X window.
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Tao.Platform.X11;

namespace Tao.Platform.Windows
{
    /// <summary>
    /// A control that OpenGL renders into.
    /// </summary>
    public class SimpleOpenGlControl : UserControl
    {
        private IntPtr display = IntPtr.Zero;
        private IntPtr context = IntPtr.Zero;

        [DllImport( "libX11.so.6" )]
        private static extern IntPtr XOpenDisplay( IntPtr name );

        [DllImport( "libX11.so.6" )]
        private static extern int XDefaultScreen( IntPtr display );

        /// <summary>
        /// Creates a double buffered RGBA context with a depth buffer and makes it current.
        /// </summary>
        public void InitializeContexts()
        {
            display = XOpenDisplay( IntPtr.Zero );
            int[] attributes = { Glx.GLX_RGBA, Glx.GLX_DOUBLEBUFFER, Glx.GLX_DEPTH_SIZE, 16, 0 };
            IntPtr visual = Glx.glXChooseVisual( display, XDefaultScreen( display ), attributes );
            if( visual == IntPtr.Zero )
                throw new InvalidOperationException( "No GLX visual" );

            context = Glx.glXCreateContext( display, visual, IntPtr.Zero, true );
            if( !Glx.glXMakeCurrent( display, Handle, context ) )
                throw new InvalidOperationException( "No GLX context" );
        }

        /// <summary>
        /// Makes the GL buffers follow the new size of the window.
        /// </summary>
        protected override void OnSizeChanged( EventArgs e )
        {
            base.OnSizeChanged( e );

            // Mesa reads the window's size again on a swap.
            if( context != IntPtr.Zero )
                SwapBuffers();
        }

        /// <summary>
        /// Shows the back buffer.
        /// </summary>
        public void SwapBuffers()
        {
            Glx.glXSwapBuffers( display, Handle );
        }
    }
}
