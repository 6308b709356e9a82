// Stand-in for Tao.Platform.Windows' Wgl: Windows' OpenGL layer is not on these machines, so the
// called members do their work on GLX through Debian's Tao.Platform.X11.
using System;
using System.Runtime.InteropServices;
using Tao.Platform.X11;

namespace Tao.Platform.Windows
{
    /// <summary>
    /// Window system bindings of OpenGL, answered by GLX.
    /// </summary>
    public static class Wgl
    {
        [UnmanagedFunctionPointer( CallingConvention.Cdecl )]
        private delegate void SwapIntervalEXT( IntPtr display, IntPtr drawable, int interval );

        // Loaded by ReloadFunctions; null while the entry point is not known.
        static private SwapIntervalEXT swapInterval = null;

        /// <summary>
        /// Gets the drawable of the current GL context, or IntPtr.Zero when none is current.
        /// </summary>
        public static IntPtr wglGetCurrentDC()
        {
            return Glx.glXGetCurrentDrawable();
        }

        /// <summary>
        /// Looks up the extension entry points.
        /// </summary>
        public static void ReloadFunctions()
        {
            IntPtr proc = Glx.glXGetProcAddressARB( "glXSwapIntervalEXT" );
            swapInterval = proc == IntPtr.Zero ? null : (SwapIntervalEXT)Marshal.GetDelegateForFunctionPointer( proc, typeof( SwapIntervalEXT ) );
        }

        /// <summary>
        /// Sets the number of vertical blanks to wait for on each swap of the current drawable.
        /// </summary>
        /// <returns>False when the extension is not loaded</returns>
        public static bool wglSwapIntervalEXT( int interval )
        {
            if( swapInterval == null )
                return false;

            swapInterval( Glx.glXGetCurrentDisplay(), Glx.glXGetCurrentDrawable(), interval );
            return true;
        }
    }
}
