/*
 * A static decoration with a 5 by 8 box and one texture loaded through the level's content
 * manager. It is drawn at its world position minus the camera's, has nothing to update and reports
 * no collisions.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameCreator.World.Entities
{
    class FlowerEntity : Entity
    {
        private Texture2D flowerTexture;

        public FlowerEntity(Level level, float x, float y) :
            base(level, x, y, 5, 8)
        {
            this.flowerTexture = level.Content.Load<Texture2D>("Images/Entities/Flower");
        }

        public override void Draw(SpriteBatch spriteBatch, Camera camera)
        {
            spriteBatch.Draw(flowerTexture, new Vector2(X - camera.X, Y - camera.Y), Color.White);
        }

        public override void Update(GameTime gameTime)
        {

        }

        public override bool HasCollisions()
        {
            return false;
        }
    }
}
