/*
 * Abstract base for everything placed in a level. Each entity keeps an axis-aligned box in world
 * coordinates, with X and Y as its top-left corner, and a fixed reference to its level. Subclasses
 * supply the per-frame update, camera-relative drawing and whether they collide.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameCreator.World.Entities
{
    abstract class Entity
    {
        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public Level Level { get; }

        public Entity(Level level, float x, float y, float width, float height)
        {
            this.Level = level;

            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public abstract void Update(GameTime gameTime);

        public abstract void Draw(SpriteBatch spriteBatch, Camera camera);

        public abstract bool HasCollisions();
    }
}
