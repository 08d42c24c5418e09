/*
 * Holds one level: a width by height grid of 8-unit tiles, a list of entities and a background
 * image, plus the queries that entities use to move. SetTile stores a tile and recomputes the
 * connection shape of that tile and of each occupied neighbour. The hit tests compare axis-aligned
 * boxes against entities and tile cells. Update and Draw walk the entities through the shared
 * currentIndex, which RemoveEntity adjusts so that removal during a pass skips no entity.
 * SaveToFile and LoadFromFile write and read a text format of fixed-width hex numbers with
 * run-length encoded tiles.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Linq;
using System.IO;

namespace GameCreator.World
{
    using GameCreator.World.Entities;

    class Level
    {
        private int width;
        private int height;
        private List<Entity> entities;
        /// <summary>
        /// The grid is indexed [x, y], and a null cell is empty.
        /// </summary>
        private Tile[,] tiles;
        /// <summary>
        /// Position of the entity currently being updated or drawn; Update, Draw and RemoveEntity
        /// all share it.
        /// </summary>
        private int currentIndex;
        public ContentManager Content { get; }
        private Texture2D mountains;
        
        public int Width
        {
            get
            {
                return width;
            }
        }

        public int Height
        {
            get
            {
                return height;
            }
        }

        public Level(ContentManager content, int width, int height)
        {
            this.Content = content;

            this.width = width;
            this.height = height;

            mountains = Content.Load<Texture2D>("Images/Mountains");

            entities = new List<Entity>();
            tiles = new Tile[width, height];
        }
        
        /// <summary>
        /// Coordinates outside the grid are ignored. The cell is written first, so the neighbours
        /// reconnected below already see the new tile, or see the empty cell when the tile is
        /// cleared.
        /// </summary>
        public void SetTile(TileType tile, int x, int y)
        {
            if(x < 0 || x >= Width || y < 0 || y >= Height)
            {
                return;
            }

            if (tile == TileType.None)
            {
                tiles[x, y] = null;
            }
            else
            {
                tiles[x, y] = new Tile(tile);
                tiles[x, y].Load(Content);
            }
            
            // The slots run clockwise from above: 0 up, 1 up-right, 2 right, 3 down-right, 4 down,
            // 5 down-left, 6 left, 7 up-left, where a smaller y is up. Slots for empty or off-grid
            // cells keep the enum's zero value, which Tile.Connect reads as no neighbour.
            TileType[] sides = new TileType[8];

            if (x >= 0 && x < Width && y - 1 >= 0 && y - 1 < Height && tiles[x, y - 1] != null)
            {
                sides[0] = tiles[x, y - 1].TileType;
                // Each occupied neighbour recomputes its own shape, because the cell beside it has
                // just changed. For example, placing a tile to the right of a lone tile turns on
                // that tile's right side.
                UpdateSides(x, y - 1);
            }
            if (x + 1 >= 0 && x + 1 < Width && y - 1 >= 0 && y - 1 < Height && tiles[x + 1, y - 1] != null)
            {
                sides[1] = tiles[x + 1, y - 1].TileType;
                UpdateSides(x + 1, y - 1);
            }
            if (x + 1 >= 0 && x + 1 < Width && y >= 0 && y < Height && tiles[x + 1, y] != null)
            {
                sides[2] = tiles[x + 1, y].TileType;
                UpdateSides(x + 1, y);
            }
            if (x + 1 >= 0 && x + 1 < Width && y + 1 >= 0 && y + 1 < Height && tiles[x + 1, y + 1] != null)
            {
                sides[3] = tiles[x + 1, y + 1].TileType;
                UpdateSides(x + 1, y + 1);
            }
            if (x >= 0 && x < Width && y + 1 >= 0 && y + 1 < Height && tiles[x, y + 1] != null)
            {
                sides[4] = tiles[x, y + 1].TileType;
                UpdateSides(x, y + 1);
            }
            if (x - 1 >= 0 && x - 1 < Width && y + 1 >= 0 && y + 1 < Height && tiles[x - 1, y + 1] != null)
            {
                sides[5] = tiles[x - 1, y + 1].TileType;
                UpdateSides(x - 1, y + 1);
            }
            if (x - 1 >= 0 && x - 1 < Width && y >= 0 && y < Height && tiles[x - 1, y] != null)
            {
                sides[6] = tiles[x - 1, y].TileType;
                UpdateSides(x - 1, y);
            }
            if (x - 1 >= 0 && x - 1 < Width && y - 1 >= 0 && y - 1 < Height && tiles[x - 1, y - 1] != null)
            {
                sides[7] = tiles[x - 1, y - 1].TileType;
                UpdateSides(x - 1, y - 1);
            }

            // A cleared cell has no tile to connect; its neighbours were already updated above.
            if (tile != TileType.None)
            {
                tiles[x, y].Connect(sides);
            }
        }

        public void RemoveTile(int x, int y)
        {
            SetTile(TileType.None, x, y);
        }
        
        /// <summary>
        /// Out-of-range cells and empty cells both report TileType.None, so callers can probe past
        /// the edges without bounds checks.
        /// </summary>
        public TileType GetTile(int x, int y)
        {
            if(x < 0 || x >= Width || y < 0 || y >= Height)
            {
                return TileType.None;
            }

            if(tiles[x, y] != null)
            {
                return tiles[x, y].TileType;
            }

            return TileType.None;
        }

        public void AddEntity(Entity entity)
        {
            entities.Add(entity);
        }

        /// <summary>
        /// Only the first reference-equal match is removed. Lowering currentIndex when the removed
        /// slot is at or before it keeps a running Update or Draw pass in step. With [A, B, C] and
        /// B updating at index 1, removing A or B drops the index to 0, the loop's increment brings
        /// it back to 1, and C, now at index 1, is still visited.
        /// </summary>
        public void RemoveEntity(Entity entity)
        {
            for(int i = 0; i < entities.Count; i++)
            {
                if(entities[i] == entity)
                {
                    entities.RemoveAt(i);
                    if (currentIndex >= i)
                        currentIndex--;
                    break;
                }
            }
        }

        // Collides with everything
        public bool IsColliding(Entity entity, float xOffset, float yOffset)
        {
            float x = entity.X + xOffset;
            float y = entity.Y + yOffset;

            foreach(Entity e in entities)
            {
                if(e != entity && entity.HasCollisions())
                {
                    if (x < e.X + e.Width &&
                        x + entity.Width > e.X &&
                        y < e.Y + e.Height &&
                        entity.Height + y > e.Y)
                    {
                        return true;
                    }
                }
            }

            // Only a 5 by 5 block of cells is tested, from one cell left and above to three cells
            // right and below the cell holding the shifted top-left corner. That covers boxes up
            // to 24 units wide or high. For x = 13 the cell is column 1, so columns 0 to 4 are
            // checked.
            for(int i = -1; i < 4; i++)
            {
                for(int j = -1; j < 4; j++)
                {
                    if((int)x / 8 + i >= 0 && (int)y / 8 + j >= 0 && (int)x / 8 + i < Width && (int)y / 8 + j < Height && tiles[(int)x / 8 + i, (int)y / 8 + j] != null)
                    {
                        // The inequalities are strict, so touching edges do not count. A 10-high
                        // box at y = 6 ends at 16 and does not collide with a tile in row 2, whose
                        // top is at 16.
                        if (x < (int)x / 8 * 8 + i * 8 + 8 &&
                            x + entity.Width > (int)x / 8 * 8 + i * 8 &&
                            y < (int)y / 8 * 8 + j * 8 + 8 &&
                            entity.Height + y > (int)y / 8 * 8 + j * 8)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Only entities whose runtime type equals type exactly are matched, so subclasses of it
        /// are not found, and tiles are ignored.
        /// </summary>
        public bool IsCollidingWithEntity(Entity entity, Type type, float xOffset, float yOffset)
        {
            float x = entity.X + xOffset;
            float y = entity.Y + yOffset;

            foreach(Entity e in entities)
            {
                if(e != entity && e.GetType().Equals(type))
                {
                    if (x < e.X + e.Width &&
                        x + entity.Width > e.X &&
                        y < e.Y + e.Height &&
                        entity.Height + y > e.Y)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The point is treated as a 1 by 1 box, and the first entity in list order that it
        /// overlaps is returned, or null if there is none. The point (12.5, 3) hits a flower at
        /// (10, 0), since 12.5 &lt; 15, 13.5 &gt; 10, 3 &lt; 8 and 4 &gt; 0.
        /// </summary>
        public Entity GetEntity(float x, float y)
        {
            foreach(Entity e in entities)
            {
                if(x < e.X + e.Width &&
                    x + 1 > e.X &&
                    y < e.Y + e.Height &&
                    y + 1 > e.Y)
                {
                    return e;
                }
            }
            return null;
        }

        /// <summary>
        /// Uses an exact type match and returns the first PlayerEntity in list order, or null when
        /// the level has none.
        /// </summary>
        public PlayerEntity GetPlayer()
        {
            foreach(Entity e in entities)
            {
                if(e.GetType() == typeof(PlayerEntity))
                {
                    return (PlayerEntity)e;
                }
            }

            return null;
        }

        /// <summary>
        /// Count is read again before each entity, so entities added during an update are also
        /// updated in the same pass.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            currentIndex = 0;
            while (currentIndex < entities.Count)
            {
                entities[currentIndex].Update(gameTime);
                currentIndex++;
            }
        }

        public void DrawBackground(SpriteBatch spriteBatch, Camera camera)
        {
            // The background scrolls at a tenth of the camera's X, wrapped to a 50-unit repeat.
            // For camera.X = 620 the offset is 62 - 50 = 12, so the four copies start at x = -62,
            // -12, 38 and 88. Vertically it moves at a hundredth of the camera's Y.
            float offset = (camera.X * 0.1f) - (int)(camera.X * 0.1f) / 50 * 50;

            for (int i = 0; i < 4; i++)
            {
                spriteBatch.Draw(mountains, new Vector2(-50 - offset + i * 50, 10 - camera.Y * 0.01f), Color.White);
            }
        }

        public void Draw(SpriteBatch spriteBatch, Camera camera)
        {
            // Draw the tiles
            for(int i = 0; i < Width; i++)
            {
                for(int j = 0; j < Height; j++)
                {
                    if (tiles[i, j] != null)
                        tiles[i, j].Draw(spriteBatch, camera, i, j);
                }
            }

            // Entities are drawn after all tiles so they appear on top, and currentIndex is reused
            // here just as in Update.
            currentIndex = 0;
            while (currentIndex < entities.Count)
            {
                entities[currentIndex].Draw(spriteBatch, camera);
                currentIndex++;
            }
        }

        /// <summary>
        /// The width and height are kept; only the contents are dropped.
        /// </summary>
        public void Clear()
        {
            tiles = new Tile[Width, Height];
            entities.Clear();
        }

        /// <summary>
        /// Writes Saves/path.lvl as text and creates the folder if needed. Each number is uppercase
        /// hex, left-padded with zeros to 8 digits, so a width of 20 becomes 00000014. The order is
        /// width, height, tile runs, entity count, then each entity.
        /// </summary>
        public void SaveToFile(string path)
        {
            if(!Directory.Exists("Saves/"))
            {
                Directory.CreateDirectory("Saves/");
            }

            StreamWriter stream = new StreamWriter("Saves/" + path + ".lvl");
            
            // current is the tile id of the run being built, held as a char with '\0' for empty
            // cells, and occurences is that run's length. Cells are visited row by row with x
            // changing fastest. Each change of id writes the finished run as one id char followed
            // by its 8-digit count.
            char current = '\0';
            int occurences = 0;
            string s;

            // Write the dimensions of the level
            s = Width.ToString("X");
            for (int j = 0; j < 8 - s.Length; j++)
            {
                stream.Write('0');
            }
            stream.Write(s);

            s = Height.ToString("X");
            for (int j = 0; j < 8 - s.Length; j++)
            {
                stream.Write('0');
            }
            stream.Write(s);

            // Write the tiles
            for (int y = 0; y < Height; y++)
            {
                for (int x = 0; x < Width; x++)
                {
                    Tile t = tiles[x, y];
                    if (t == null)
                    {
                        // An empty cell extends the run only if the open run is also empty;
                        // otherwise the tile run is written and a new empty run of 1 starts.
                        if (current == 0)
                        {
                            occurences++;
                        }
                        else
                        {
                            stream.Write(current);
                            s = occurences.ToString("X");
                            for (int j = 0; j < 8 - s.Length; j++)
                            {
                                stream.Write('0');
                            }
                            stream.Write(s);

                            current = '\0';
                            occurences = 1;
                        }
                    }
                    else
                    {
                        if ((UInt16)t.TileType == current)
                        {
                            occurences++;
                        }
                        else
                        {
                            // If the level's first cell holds a tile, this writes an empty run of
                            // length 0. LoadFromFile reads that run and places nothing for it.
                            stream.Write(current);
                            s = occurences.ToString("X");
                            for (int j = 0; j < 8 - s.Length; j++)
                            {
                                stream.Write('0');
                            }
                            stream.Write(s);

                            current = (char)t.TileType;
                            occurences = 1;
                        }
                    }
                }
            }

            // The last run is still open when the loops end, so it is written here.
            stream.Write(current);
            s = occurences.ToString("X");
            for (int j = 0; j < 8 - s.Length; j++)
            {
                stream.Write('0');
            }
            stream.Write(s);

            // Write out the entities
            s = entities.Count.ToString("X");
            for (int j = 0; j < 8 - s.Length; j++)
            {
                stream.Write('0');
            }
            stream.Write(s);

            foreach (Entity e in entities)
            {
                // Each entity is written as its full type name ended by a NUL char, then X and Y
                // truncated to whole numbers, so a flag at 140.7 is saved at 140. LoadFromFile
                // resolves the name back to a type.
                stream.Write(e.GetType().ToString());
                stream.Write('\0');

                s = ((int)e.X).ToString("X");
                for (int j = 0; j < 8 - s.Length; j++)
                {
                    stream.Write('0');
                }
                stream.Write(s);

                s = ((int)e.Y).ToString("X");
                for (int j = 0; j < 8 - s.Length; j++)
                {
                    stream.Write('0');
                }
                stream.Write(s);
            }

            // Close Stream
            stream.Close();
        }

        /// <summary>
        /// Returns false only when the file is missing. Malformed hex, an unknown entity type, or a
        /// file cut short all throw.
        /// </summary>
        public bool LoadFromFile(string path)
        {
            // Creating the folder first means a missing level surfaces as a FileNotFoundException,
            // the one case the catch below turns into false.
            if (!Directory.Exists("Saves/"))
            {
                Directory.CreateDirectory("Saves/");
            }

            try
            {
                using StreamReader reader = new StreamReader("Saves/" + path + ".lvl");

                char[] c = new char[8];
                
                // Get the dimensions of the level
                reader.ReadBlock(c, 0, 8);
                // Assigning the fields directly makes Width and Height report the loaded size from
                // here on.
                width = int.Parse(new string(c), System.Globalization.NumberStyles.HexNumber);
                reader.ReadBlock(c, 0, 8);
                height = int.Parse(new string(c), System.Globalization.NumberStyles.HexNumber);

                // Create the tile array
                tiles = new Tile[width, height];

                List<char> tileIDs = new List<char>();
                List<int> numTiles = new List<int>();

                int readTiles = 0;
                // Runs are read until their counts cover every cell; a zero-length run adds
                // nothing.
                do
                {
                    char id = (char)reader.Read();
                    reader.ReadBlock(c, 0, 8);
                    int amount = int.Parse(new string(c), System.Globalization.NumberStyles.HexNumber);
                    tileIDs.Add(id);
                    numTiles.Add(amount);
                    readTiles += amount;
                } while (readTiles < Width * Height);

                // Get X and Y as we are generating tiles
                int x = 0;
                int y = 0;
                // Runs are replayed in the same row-by-row order they were written. Each SetTile
                // call also reconnects the neighbours already placed, so once all runs are
                // replayed every tile's shape reflects all eight of its neighbours.
                for (int i = 0; i < tileIDs.Count; i++)
                {
                    for (int j = 0; j < numTiles[i]; j++)
                    {
                        // Id 0 marks empty cells, which the fresh array already leaves null.
                        if (tileIDs[i] != 0)
                        {
                            SetTile((TileType)tileIDs[i], x, y);   
                        }
                        x++;
                        if (x >= Width)
                        {
                            x = 0;
                            y++;
                        }
                    }
                }

                // Get a list of entities
                reader.ReadBlock(c, 0, 8);
                int numEntities = int.Parse(new string(c), System.Globalization.NumberStyles.HexNumber);
                for (int i = 0; i < numEntities; i++)
                {
                    string entityType = "";
                    int character;
                    // A type name can be any length, so it is read one char at a time up to the
                    // NUL separator.
                    while ((character = reader.Read()) != '\0')
                    {
                        if (character == -1)
                        {
                            throw new EndOfStreamException("Level file ends inside an entity type name: " + entityType);
                        }
                        entityType += (char)character;
                    }
                    reader.ReadBlock(c, 0, 8);
                    x = int.Parse(new string(c), System.Globalization.NumberStyles.HexNumber);
                    reader.ReadBlock(c, 0, 8);
                    y = int.Parse(new string(c), System.Globalization.NumberStyles.HexNumber);
                    // The name must resolve to a concrete Entity subclass in the same assembly as
                    // Entity. The new instance is built by a constructor that receives this level
                    // and the two coordinates just read.
                    Type entityClass = typeof(Entity).Assembly.GetType(entityType);
                    if (entityClass == null || entityClass.IsAbstract || !typeof(Entity).IsAssignableFrom(entityClass))
                    {
                        throw new InvalidDataException("Unknown entity type in level file: " + entityType);
                    }
                    Entity entity = (Entity)Activator.CreateInstance(entityClass, this, x, y);
                    entities.Add(entity);
                }

                reader.Close();

                return true;
            }
            catch (FileNotFoundException)
            {
                return false;
            }
        }

        /// <summary>
        /// Recomputes the shape of the tile at (x, y) from its eight neighbours, using the same
        /// slot order as SetTile. The cell must hold a tile, and SetTile calls this only for
        /// occupied cells.
        /// </summary>
        private void UpdateSides(int x, int y)
        {
            TileType[] sides = new TileType[8];

            if (x >= 0 && x < Width && y - 1 >= 0 && y - 1 < Height && tiles[x, y - 1] != null)
            {
                sides[0] = tiles[x, y - 1].TileType;
            }
            if (x + 1 >= 0 && x + 1 < Width && y - 1 >= 0 && y - 1 < Height && tiles[x + 1, y - 1] != null)
            {
                sides[1] = tiles[x + 1, y - 1].TileType;
            }
            if (x + 1 >= 0 && x + 1 < Width && y >= 0 && y < Height && tiles[x + 1, y] != null)
            {
                sides[2] = tiles[x + 1, y].TileType;
            }
            if (x + 1 >= 0 && x + 1 < Width && y + 1 >= 0 && y + 1 < Height && tiles[x + 1, y + 1] != null)
            {
                sides[3] = tiles[x + 1, y + 1].TileType;
            }
            if (x >= 0 && x < Width && y + 1 >= 0 && y + 1 < Height && tiles[x, y + 1] != null)
            {
                sides[4] = tiles[x, y + 1].TileType;
            }
            if (x - 1 >= 0 && x - 1 < Width && y + 1 >= 0 && y + 1 < Height && tiles[x - 1, y + 1] != null)
            {
                sides[5] = tiles[x - 1, y + 1].TileType;
            }
            if (x - 1 >= 0 && x - 1 < Width && y >= 0 && y < Height && tiles[x - 1, y] != null)
            {
                sides[6] = tiles[x - 1, y].TileType;
            }
            if (x - 1 >= 0 && x - 1 < Width && y - 1 >= 0 && y - 1 < Height && tiles[x - 1, y - 1] != null)
            {
                sides[7] = tiles[x - 1, y - 1].TileType;
            }

            tiles[x, y].Connect(sides);
        }
    }
}
