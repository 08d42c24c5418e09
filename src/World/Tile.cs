/*
 * Represents one occupied grid cell: its type, the tileset texture and which 8 by 8 shape to draw.
 * Connect turns the types of the eight surrounding cells into a column index in the tileset, and
 * Draw uses that column together with the type, which selects the row. Load must run before Draw,
 * because the texture is assigned only there. Level calls Load and then Connect whenever a tile is
 * placed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GameCreator.World
{
    class Tile
    {
        private Texture2D tileset;
        /// <summary>
        /// Column in the tileset for this tile's shape, chosen by Connect. It stays 0 until Connect
        /// runs, and Connect leaves it unchanged when it returns early.
        /// </summary>
        private int TileIndex;
        public TileType TileType { get; set; }

        public Tile(TileType tileType)
        {
            TileType = tileType;
        }

        public void Load(ContentManager content)
        {
            tileset = content.Load<Texture2D>("Images/Tiles");
        }

        public void Connect(TileType[] sides)
        {
            // sides must hold eight entries in the order up, up-right, right, down-right, down,
            // down-left, left, up-left; any other length leaves the shape as it was.
            if(sides.Length != 8)
            {
                return;
            }

            // Get a simpler expression
            bool[] simpleSides = new bool[8];
            // A neighbour joins when its type value is non-zero and not greater than this tile's
            // own value; a higher value leaves the slot false. For a tile of value 2, neighbours
            // of value 1 or 2 join and one of value 3 does not, so the rule depends on the numeric
            // order of TileType.
            for (int i = 0; i < sides.Length; i++)
            {
                int checkType = (int)sides[i];
                if (checkType == 0)
                {
                    simpleSides[i] = false;
                }
                else if (checkType <= (int)TileType)
                {
                    simpleSides[i] = true;
                }
            }

            // up, right, down, left
            if (!simpleSides[0]
                     && simpleSides[2]
                     && simpleSides[4]
                     && !simpleSides[6])
            {
                // Open above and on the left, joined on the right and below. If down-right is also
                // joined, no later test matches and the column stays 0. If down-right is open, the
                // test for 25 further down replaces it.
                TileIndex = 0;
            }
            // The tests are not chained with else, so every matching test runs and the last match
            // decides. This first group looks only at the four sides. The group after it also
            // checks corners and overwrites the result in the cases it covers.
            if (!simpleSides[0] 
                     && simpleSides[2] 
                     && simpleSides[4] 
                     && simpleSides[6])
            {
                TileIndex = 1;
            }
            if (!simpleSides[0]
                     && !simpleSides[2] 
                     && simpleSides[4] 
                     && simpleSides[6])
            {
                TileIndex = 2;
            }
            if (!simpleSides[0] 
                     && !simpleSides[2] 
                     && simpleSides[4] 
                     && !simpleSides[6])
            {
                TileIndex = 3;
            }
            if (!simpleSides[0] 
                     && simpleSides[2] 
                     && !simpleSides[4] 
                     && !simpleSides[6])
            {
                TileIndex = 4;
            }
            if (!simpleSides[0] 
                     && simpleSides[2] 
                     && !simpleSides[4] 
                     && simpleSides[6])
            {
                TileIndex = 5;
            }
            if (!simpleSides[0] 
                     && !simpleSides[2] 
                     && !simpleSides[4] 
                     && simpleSides[6])
            {
                TileIndex = 6;
            }

            if (simpleSides[0] 
                     && simpleSides[2] 
                     && simpleSides[4] 
                     && !simpleSides[6])
            {
                TileIndex = 15;
            }
            if (simpleSides[0] 
                     && simpleSides[2] 
                     && simpleSides[4] 
                     && simpleSides[6])
            {
                // When all eight sides are joined, no later test matches and the column stays 16.
                // With only up-left open, the test for 35 below takes over.
                TileIndex = 16;
            }
            if (simpleSides[0] 
                     && !simpleSides[2] 
                     && simpleSides[4] 
                     && simpleSides[6])
            {
                TileIndex = 17;
            }
            if (simpleSides[0] 
                     && !simpleSides[2] 
                     && simpleSides[4] 
                     && !simpleSides[6])
            {
                TileIndex = 18;
            }
            if (!simpleSides[0]
                     && !simpleSides[2] 
                     && !simpleSides[4] 
                     && !simpleSides[6])
            {
                TileIndex = 19;
            }
            if (simpleSides[0] 
                     && simpleSides[2] 
                     && !simpleSides[4] 
                     && !simpleSides[6])
            {
                TileIndex = 30;
            }
            if (simpleSides[0]
                     && simpleSides[2]
                     && !simpleSides[4]
                     && simpleSides[6])
            {
                TileIndex = 31;
            }
            if (simpleSides[0]
                     && !simpleSides[2]
                     && !simpleSides[4]
                     && simpleSides[6])
            {
                TileIndex = 32;
            }
            if (simpleSides[0] 
                     && !simpleSides[2] 
                     && !simpleSides[4] 
                     && !simpleSides[6])
            {
                TileIndex = 33;
            }
            if (!simpleSides[0]
                     && !simpleSides[2]
                     && !simpleSides[4]
                     && !simpleSides[6])
            {
                TileIndex = 46;
            }

            // up, up-right, right, down-right, down, down-left, left, up-left
            if (simpleSides[0] 
                     && !simpleSides[1]
                     && simpleSides[2] 
                     && simpleSides[3]
                     && simpleSides[4] 
                     && simpleSides[5]
                     && simpleSides[6] 
                     && !simpleSides[7])
            {
                TileIndex = 7;
            }
            if (simpleSides[0]
                     && simpleSides[1]
                     && simpleSides[2]
                     && !simpleSides[3]
                     && simpleSides[4]
                     && !simpleSides[5] 
                     && simpleSides[6] 
                     && simpleSides[7])
            {
                TileIndex = 8;
            }
            // This test leaves out down-right and down-left, so it matches whatever those two
            // cells hold. Each later test that lists fewer than eight slots works the same way.
            if (simpleSides[0] 
                     && !simpleSides[1] 
                     && simpleSides[2] 
                     && !simpleSides[4] 
                     && simpleSides[6] 
                     && !simpleSides[7])
            {
                TileIndex = 9;
            }
            if (!simpleSides[0] 
                     && simpleSides[2] 
                     && !simpleSides[3] 
                     && simpleSides[4] 
                     && !simpleSides[5] 
                     && simpleSides[6])
            {
                TileIndex = 10;
            }
            if (simpleSides[0]
                     && !simpleSides[1]
                     && simpleSides[2]
                     && !simpleSides[3]
                     && simpleSides[4]
                     && !simpleSides[5]
                     && simpleSides[6]
                     && !simpleSides[7])
            {
                TileIndex = 11;
            }
            if (simpleSides[0]
                     && simpleSides[1]
                     && simpleSides[2]
                     && !simpleSides[3]
                     && simpleSides[4]
                     && simpleSides[5]
                     && simpleSides[6]
                     && !simpleSides[7])
            {
                TileIndex = 12;
            }
            if (simpleSides[0]
                     && !simpleSides[1]
                     && simpleSides[2]
                     && simpleSides[3]
                     && simpleSides[4]
                     && !simpleSides[5]
                     && simpleSides[6]
                     && simpleSides[7])
            {
                TileIndex = 13;
            }
            if (simpleSides[0] 
                     && !simpleSides[1] 
                     && simpleSides[2] 
                     && !simpleSides[3] 
                     && simpleSides[4] 
                     && !simpleSides[6])
            {
                TileIndex = 14;
            }

            if (simpleSides[0]
                     && simpleSides[1]
                     && simpleSides[2]
                     && !simpleSides[3]
                     && simpleSides[4]
                     && simpleSides[5]
                     && simpleSides[6]
                     && simpleSides[7])
            {
                TileIndex = 19;
            }
            if (simpleSides[0]
                     && simpleSides[1]
                     && simpleSides[2]
                     && simpleSides[3]
                     && simpleSides[4]
                     && !simpleSides[5]
                     && simpleSides[6]
                     && simpleSides[7])
            {
                TileIndex = 20;
            }
            if (simpleSides[0]
                     && simpleSides[1]
                     && simpleSides[2]
                     && !simpleSides[3]
                     && simpleSides[4]
                     && !simpleSides[6])
            {
                TileIndex = 21;
            }
            if (simpleSides[0]
                     && !simpleSides[2]
                     && simpleSides[4]
                     && !simpleSides[5]
                     && simpleSides[6]
                     && simpleSides[7])
            {
                TileIndex = 22;
            }
            if (!simpleSides[0]
                     && simpleSides[2]
                     && !simpleSides[3]
                     && simpleSides[4]
                     && simpleSides[5]
                     && simpleSides[6])
            {
                TileIndex = 23;
            }
            if (!simpleSides[0]
                     && simpleSides[2]
                     && simpleSides[3]
                     && simpleSides[4]
                     && !simpleSides[5]
                     && simpleSides[6])
            {
                TileIndex = 24;
            }
            if (!simpleSides[0]
                     && simpleSides[2]
                     && !simpleSides[3]
                     && simpleSides[4]
                     && !simpleSides[6])
            {
                TileIndex = 25;
            }
            // Down and left joined with up and right open gives column 2 in the first group. When
            // the down-left cell is also open, this test turns it into 26, and no later test needs
            // the up side, so 26 stands.
            if (!simpleSides[0]
                     && !simpleSides[2]
                     && simpleSides[4]
                     && !simpleSides[5]
                     && simpleSides[6])
            {
                TileIndex = 26;
            }
            if (simpleSides[0]
                     && !simpleSides[1]
                     && simpleSides[2]
                     && !simpleSides[3]
                     && simpleSides[4]
                     && simpleSides[5]
                     && simpleSides[6]
                     && !simpleSides[7])
            {
                TileIndex = 27;
            }
            if (simpleSides[0]
                     && !simpleSides[1]
                     && simpleSides[2]
                     && simpleSides[3]
                     && simpleSides[4]
                     && !simpleSides[5]
                     && simpleSides[6]
                     && !simpleSides[7])
            {
                TileIndex = 28;
            }
            if (simpleSides[0]
                     && !simpleSides[2]
                     && simpleSides[4]
                     && !simpleSides[5]
                     && simpleSides[6]
                     && !simpleSides[7])
            {
                TileIndex = 29;
            }

            if (simpleSides[0]
                     && !simpleSides[1]
                     && simpleSides[2]
                     && simpleSides[3]
                     && simpleSides[4]
                     && simpleSides[5]
                     && simpleSides[6]
                     && simpleSides[7])
            {
                TileIndex = 34;
            }
            if (simpleSides[0]
                     && simpleSides[1]
                     && simpleSides[2]
                     && simpleSides[3]
                     && simpleSides[4]
                     && simpleSides[5]
                     && simpleSides[6]
                     && !simpleSides[7])
            {
                TileIndex = 35;
            }
            if (simpleSides[0]
                     && !simpleSides[1]
                     && simpleSides[2]
                     && simpleSides[3]
                     && simpleSides[4]
                     && !simpleSides[6])
            {
                TileIndex = 36;
            }
            if (simpleSides[0]
                     && !simpleSides[2]
                     && simpleSides[4]
                     && simpleSides[5]
                     && simpleSides[6]
                     && !simpleSides[7])
            {
                TileIndex = 37;
            }
            if (simpleSides[0]
                     && !simpleSides[1]
                     && simpleSides[2]
                     && !simpleSides[4]
                     && simpleSides[6]
                     && simpleSides[7])
            {
                TileIndex = 38;
            }
            if (simpleSides[0]
                     && simpleSides[1]
                     && simpleSides[2]
                     && !simpleSides[4]
                     && simpleSides[6]
                     && !simpleSides[7])
            {
                TileIndex = 39;
            }
            // Up and right joined with down and left open gives column 30 in the first group. When
            // the up-right cell is also open, this test replaces it with 40 whatever up-left
            // holds, and every later test needs down joined or right open, so 40 stands.
            if (simpleSides[0]
                     && !simpleSides[1]
                     && simpleSides[2]
                     && !simpleSides[4]
                     && !simpleSides[6])
            {
                TileIndex = 40;
            }
            if (simpleSides[0]
                     && !simpleSides[2]
                     && !simpleSides[4]
                     && simpleSides[6]
                     && !simpleSides[7])
            {
                TileIndex = 41;
            }
            if (simpleSides[0]
                     && simpleSides[1]
                     && simpleSides[2]
                     && !simpleSides[3]
                     && simpleSides[4]
                     && !simpleSides[5]
                     && simpleSides[6]
                     && !simpleSides[7])
            {
                TileIndex = 42;
            }
            if (simpleSides[0]
                     && !simpleSides[1]
                     && simpleSides[2]
                     && !simpleSides[3]
                     && simpleSides[4]
                     && !simpleSides[5]
                     && simpleSides[6]
                     && simpleSides[7])
            {
                TileIndex = 43;
            }
            if (simpleSides[0]
                     && simpleSides[1]
                     && simpleSides[2]
                     && simpleSides[3]
                     && simpleSides[4]
                     && !simpleSides[5]
                     && simpleSides[6]
                     && !simpleSides[7])
            {
                TileIndex = 44;
            }
            if (simpleSides[0]
                     && !simpleSides[1]
                     && simpleSides[2]
                     && !simpleSides[3]
                     && simpleSides[4]
                     && simpleSides[5]
                     && simpleSides[6]
                     && simpleSides[7])
            {
                TileIndex = 45;
            }
        }

        /// <summary>
        /// The source is column TileIndex and row TileType, in 8-unit steps, and the destination is
        /// the cell's world corner minus the camera. For cell (3, 5) with TileIndex 16, a type
        /// value of 2 and the camera at (10, 0), the 8 by 8 block at (128, 16) is drawn at (14,
        /// 40).
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Camera camera, int x, int y)
        {
            spriteBatch.Draw(tileset, new Vector2(x * 8 - camera.X, y * 8 - camera.Y), new Rectangle(TileIndex * 8, (int)TileType * 8, 8, 8), Color.White);
        }
    }
}
