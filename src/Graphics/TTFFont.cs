using System;
using System.Drawing;
using System.Drawing.Text;

namespace ArcEngine.Graphics
{
    /// <summary>
    /// A TrueType font rendered into a tile set, one tile per character code.
    /// </summary>
    public class TTFFont
    {
        private string    fileName = "";
        private int       size     = 12;
        private FontStyle style    = FontStyle.Regular;
        private Color     color    = Color.White;
        private TileSet   tileSet  = null;

        /// <summary>
        /// Renders the glyphs of the codes 32 to 255 of a TTF file into the tile set.
        /// </summary>
        /// <param name="fileName">TTF file</param>
        /// <param name="size">Height of the font in pixels</param>
        /// <param name="style">Style</param>
        public void Generate( string fileName, int size, FontStyle style )
        {
            this.fileName = fileName;
            this.size     = size;
            this.style    = style;

            TileSet set  = new TileSet();
            int     cell = 2 * size;

            using( PrivateFontCollection collection = new PrivateFontCollection() )
            {
                collection.AddFontFile( fileName );

                // Mono's libgdiplus draws no glyph of a private family, only of an installed family
                // of the same name: the font file must be installed there.
                using( Font font = new Font( collection.Families[ 0 ].Name, size, style, GraphicsUnit.Pixel ) )
                using( StringFormat format = new StringFormat( StringFormat.GenericTypographic ) )
                using( Bitmap bitmap = new Bitmap( 16 * cell, 14 * cell ) )
                {
                    using( System.Drawing.Graphics gfx = System.Drawing.Graphics.FromImage( bitmap ) )
                    {
                        format.FormatFlags   |= StringFormatFlags.MeasureTrailingSpaces;
                        gfx.TextRenderingHint = TextRenderingHint.AntiAlias;

                        // 16 cells a row; glyphs are white so that the drawing color tints them.
                        for( int code = 32; code < 256; code++ )
                        {
                            string glyph    = ( (char)code ).ToString();
                            Point  location = new Point( ( code % 16 ) * cell, ( code / 16 - 2 ) * cell );
                            SizeF  measure  = gfx.MeasureString( glyph, font, location, format );

                            gfx.DrawString( glyph, font, Brushes.White, location, format );
                            set.AddTile( code, new Rectangle( location, new Size( Math.Min( (int)Math.Ceiling( measure.Width ), cell ), Math.Min( (int)Math.Ceiling( measure.Height ), cell ) ) ) );
                        }
                    }

                    set.Texture.LoadImage( bitmap );
                }
            }

            tileSet = set;
        }

        /// <summary>
        /// Gets or sets the TTF file
        /// </summary>
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        /// <summary>
        /// Gets or sets the height in pixels
        /// </summary>
        public int Size
        {
            get { return size; }
            set { size = value; }
        }

        /// <summary>
        /// Gets or sets the style
        /// </summary>
        public FontStyle Style
        {
            get { return style; }
            set { style = value; }
        }

        /// <summary>
        /// Gets or sets the color the text is drawn in
        /// </summary>
        public Color Color
        {
            get { return color; }
            set { color = value; }
        }

        /// <summary>
        /// Gets whether the glyphs are rendered
        /// </summary>
        public bool IsGenerated
        {
            get { return tileSet != null; }
        }

        /// <summary>
        /// Gets the tile set of the glyphs, null before Generate
        /// </summary>
        public TileSet TileSet
        {
            get { return tileSet; }
        }
    }
}
