using System.Drawing;
using System.Drawing.Imaging;
using Tao.OpenGl;

namespace ArcEngine.Graphics
{
    /// <summary>
    /// How a texture fills a rectangle of another size.
    /// </summary>
    public enum TextureLayout
    {
        None,
        Tile,
        Center,
        Stretch,
        Zoom
    }

    /// <summary>
    /// An image held in an OpenGL texture.
    /// </summary>
    public class Texture
    {
        private string name     = "";
        private string fileName = "";
        private int    glId     = -1;
        private Size   size;

        /// <summary>
        /// Loads an image file into the texture.
        /// </summary>
        public void LoadImage( string fileName )
        {
            this.fileName = fileName;

            using( Bitmap bitmap = new Bitmap( fileName ) )
                LoadImage( bitmap );
        }

        /// <summary>
        /// Loads a bitmap into the texture, its top row first.
        /// </summary>
        public void LoadImage( Bitmap bitmap )
        {
            if( glId == -1 )
                Gl.glGenTextures( 1, out glId );

            size = bitmap.Size;
            BitmapData data = bitmap.LockBits( new Rectangle( Point.Empty, size ), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb );

            Gl.glBindTexture( Gl.GL_TEXTURE_2D, glId );
            // No mipmaps are made, so the default mipmap filter would leave the texture unusable.
            Gl.glTexParameteri( Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MIN_FILTER, Gl.GL_NEAREST );
            Gl.glTexParameteri( Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MAG_FILTER, Gl.GL_NEAREST );
            Gl.glTexImage2D( Gl.GL_TEXTURE_2D, 0, Gl.GL_RGBA, size.Width, size.Height, 0, Gl.GL_BGRA, Gl.GL_UNSIGNED_BYTE, data.Scan0 );

            bitmap.UnlockBits( data );

            // Rebinds the current texture, so that Video.Texture stays true.
            if( Video.Texture != null )
                Gl.glBindTexture( Gl.GL_TEXTURE_2D, Video.Texture.GlId );
        }

        /// <summary>
        /// Gets or sets the name of the texture
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Gets the file the image was loaded from
        /// </summary>
        public string FileName
        {
            get { return fileName; }
        }

        /// <summary>
        /// Gets the OpenGL texture id, -1 while there is none
        /// </summary>
        public int GlId
        {
            get { return glId; }
        }

        /// <summary>
        /// Gets the size of the texture
        /// </summary>
        public Size Size
        {
            get { return size; }
        }

        /// <summary>
        /// Gets the width of the texture
        /// </summary>
        public int Width
        {
            get { return size.Width; }
        }

        /// <summary>
        /// Gets the height of the texture
        /// </summary>
        public int Height
        {
            get { return size.Height; }
        }

        /// <summary>
        /// Gets the whole texture as a rectangle
        /// </summary>
        public Rectangle Rectangle
        {
            get { return new Rectangle( Point.Empty, size ); }
        }
    }
}
