// Stand-in for the Tao.DevIl binding: only the member this engine calls, bound to Debian's DevIL
// library (libdevil1c2).
using System.Runtime.InteropServices;

namespace Tao.DevIl
{
    /// <summary>
    /// DevIL image library entry points.
    /// </summary>
    public static class Il
    {
        /// <summary>
        /// Initializes DevIL.
        /// </summary>
        [DllImport( "libIL.so.1" )]
        public static extern void ilInit();
    }
}
