using System.Collections.Generic;
using System.Windows.Forms;

namespace ArcEngine.Input
{
    /// <summary>
    /// Keeps which keys are down in the render window.
    /// </summary>
    public static class Keyboard
    {
        static private HashSet<Keys> keysDown = new HashSet<Keys>();

        /// <summary>
        /// Follows the key events of the form, before its controls get them.
        /// </summary>
        public static void Init( Form form )
        {
            form.KeyPreview = true;
            form.KeyDown   += delegate( object sender, KeyEventArgs e ) { keysDown.Add( e.KeyCode ); };
            form.KeyUp     += delegate( object sender, KeyEventArgs e ) { keysDown.Remove( e.KeyCode ); };
        }

        /// <summary>
        /// Gets whether the key is down
        /// </summary>
        public static bool IsKeyPress( Keys key )
        {
            return keysDown.Contains( key );
        }
    }
}
