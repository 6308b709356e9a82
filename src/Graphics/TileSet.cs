using System.Collections.Generic;
using System.Drawing;

namespace ArcEngine.Graphics
{
    /// <summary>
    /// A texture cut into tiles, each known by an id.
    /// </summary>
    public class TileSet
    {
        private Texture                texture = new Texture();
        private Dictionary<int, Tile>  tiles   = new Dictionary<int, Tile>();

        /// <summary>
        /// Adds or replaces the tile of that id
        /// </summary>
        public void AddTile( int id, Rectangle rectangle )
        {
            Tile tile = new Tile();
            tile.Rectangle = rectangle;
            tiles[ id ] = tile;
        }

        /// <summary>
        /// Gets the tile of that id
        /// </summary>
        /// <returns>null when there is none</returns>
        public Tile GetTile( int id )
        {
            Tile tile;
            tiles.TryGetValue( id, out tile );
            return tile;
        }

        /// <summary>
        /// Blits a tile at its size on the display
        /// </summary>
        public void Draw( int id, Point location )
        {
            Tile tile = GetTile( id );
            if( tile == null )
                return;

            Video.Texture = texture;
            Video.Blit( new Rectangle( location, tile.Rectangle.Size ), tile.Rectangle );
        }

        /// <summary>
        /// Gets the texture holding the tiles
        /// </summary>
        public Texture Texture
        {
            get { return texture; }
        }
    }
}
