using System.Drawing;

namespace ArcEngine.Graphics
{
    /// <summary>
    /// A part of a tile set's texture.
    /// </summary>
    public class Tile
    {
        private Rectangle rectangle;

        /// <summary>
        /// Gets or sets the part of the texture
        /// </summary>
        public Rectangle Rectangle
        {
            get { return rectangle; }
            set { rectangle = value; }
        }
    }
}
