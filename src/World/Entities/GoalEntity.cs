/*
 * An animated goal flag with a 13 by 16 box that reports no collisions. Its constructor cuts the
 * flag texture into four frames laid side by side, each 13 wide and starting 13 further right than
 * the last, all with the same duration of 100. Update advances the sprite sheet, and Draw renders
 * its current frame at the world position minus the camera's.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using VelviVio.Graphics;

namespace GameCreator.World.Entities
{
    class GoalEntity : Entity
    {
        private Texture2D flagTexture;
        private SpriteSheet flagSprite;

        public GoalEntity(Level level, float x, float y) :
            base(level, x, y, 13, 16)
        {
            this.flagTexture = level.Content.Load<Texture2D>("Images/Entities/GoalFlag");
            this.flagSprite = new SpriteSheet(flagTexture);
            this.flagSprite.AddFrame(new Frame(new Rectangle(0, 0, 13, 16), 100));
            this.flagSprite.AddFrame(new Frame(new Rectangle(13, 0, 13, 16), 100));
            this.flagSprite.AddFrame(new Frame(new Rectangle(26, 0, 13, 16), 100));
            this.flagSprite.AddFrame(new Frame(new Rectangle(39, 0, 13, 16), 100));
        }

        public override void Draw(SpriteBatch spriteBatch, Camera camera)
        {
            flagSprite.Draw(spriteBatch, new Vector2(X - camera.X, Y - camera.Y));
        }

        public override bool HasCollisions()
        {
            return false;
        }

        public override void Update(GameTime gameTime)
        {
            flagSprite.Update(gameTime);
        }
    }
}
