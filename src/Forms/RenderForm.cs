using System.Windows.Forms;
using Tao.Platform.Windows;
using ArcEngine.Graphics;

namespace ArcEngine.Forms
{
    /// <summary>
    /// The render window: a GL control whose size the client area follows, and a loop that
    /// updates the video while the form runs.
    /// </summary>
    public class RenderForm : Form
    {
        private SimpleOpenGlControl glControl = new SimpleOpenGlControl();
        private Timer               loop      = new Timer();

        /// <summary>
        /// Creates the window and makes its GL context current on this thread.
        /// </summary>
        public RenderForm()
        {
            glControl.SizeChanged += delegate { ClientSize = glControl.Size; };
            Controls.Add( glControl );
            glControl.InitializeContexts();

            // Ticks only while a message loop runs, that is during Video.Run.
            loop.Interval = 16;
            loop.Tick    += delegate { Video.Update(); };
            loop.Start();
        }

        /// <summary>
        /// Gets the GL control
        /// </summary>
        public SimpleOpenGlControl GlControl
        {
            get { return glControl; }
        }
    }
}
