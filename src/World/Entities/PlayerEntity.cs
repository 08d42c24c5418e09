/*
 * Player character driven by the keyboard. Each Update first moves it one unit left or right
 * wherever the level reports no collision for the shifted box, and picks a walking or idle
 * animation. It then applies gravity, jumping and ceiling stops through look-ahead collision
 * checks on Velocity. After the vertical move it steps up one unit at a time until it no longer
 * overlaps anything.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using VelviVio.Graphics;

namespace GameCreator.World.Entities
{
    class PlayerEntity : Entity
    {
        /// <summary>
        /// GRAVITY is added to Velocity on each airborne update, and a jump starts at
        /// -JUMP_IMPULSE. Velocity then runs -2.2, -2.1 and so on down to -0.1 over 22 updates, so
        /// the player rises about 0.1 × (1 + 2 + ... + 22) = 25.3 units, a little over three 8-unit
        /// tiles.
        /// </summary>
        public static readonly float GRAVITY = .1f;
        public static readonly float JUMP_IMPULSE = 2.2f;

        private Texture2D playerTexture;
        private SoundEffect soundEffect;
        private float velocity;

        private SpriteSheet playerSprite;

        public float Velocity
        {
            get
            {
                return velocity;
            }

            set
            {
                this.velocity = value;
            }
        }

        public PlayerEntity(Level level, int x, int y) :
            base(level, x, y, 10, 10)
        {
            playerTexture = level.Content.Load<Texture2D>("Images/Entities/Player");
            soundEffect = level.Content.Load<SoundEffect>("Sounds/Jump");

            playerSprite = new SpriteSheet(playerTexture);
            // The numbers in each frame tag line up with the order of the AddFrame calls that
            // follow: idle covers frames 0 to 1, walking_r 2 to 5 and walking_l 6 to 9. Each frame
            // is the next 10 by 10 cell to the right in the texture.
            playerSprite.AddFrameTag(new FrameTag("idle", 0, 1));
            playerSprite.AddFrame(new Frame(new Rectangle(0, 0, 10, 10), 1000));
            playerSprite.AddFrame(new Frame(new Rectangle(10, 0, 10, 10), 130));
            playerSprite.AddFrameTag(new FrameTag("walking_r", 2, 5));
            playerSprite.AddFrame(new Frame(new Rectangle(20, 0, 10, 10), 100));
            playerSprite.AddFrame(new Frame(new Rectangle(30, 0, 10, 10), 100));
            playerSprite.AddFrame(new Frame(new Rectangle(40, 0, 10, 10), 100));
            playerSprite.AddFrame(new Frame(new Rectangle(50, 0, 10, 10), 100));
            playerSprite.AddFrameTag(new FrameTag("walking_l", 6, 9));
            playerSprite.AddFrame(new Frame(new Rectangle(60, 0, 10, 10), 100));
            playerSprite.AddFrame(new Frame(new Rectangle(70, 0, 10, 10), 100));
            playerSprite.AddFrame(new Frame(new Rectangle(80, 0, 10, 10), 100));
            playerSprite.AddFrame(new Frame(new Rectangle(90, 0, 10, 10), 100));
        }

        public override void Draw(SpriteBatch spriteBatch, Camera camera)
        {
            this.playerSprite.Draw(spriteBatch, new Vector2(X - camera.X, Y - camera.Y));
        }

        public override bool HasCollisions()
        {
            return false;
        }

        public override void Update(GameTime gameTime)
        {
            bool moving = false;

            if (Keyboard.GetState().IsKeyDown(Keys.A) || Keyboard.GetState().IsKeyDown(Keys.Left))
            {
                if(!Level.IsColliding(this, -1, 0))
                {
                    X -= 1;
                    moving = true;
                    this.playerSprite.SelectFrameTag("walking_l");
                }
            }
            // Holding both keys moves left and then right, for no net movement, and walking_r is
            // the tag chosen last.
            if (Keyboard.GetState().IsKeyDown(Keys.D) || Keyboard.GetState().IsKeyDown(Keys.Right))
            {
                if(!Level.IsColliding(this, 1, 0))
                {
                    X += 1;
                    moving = true;
                    this.playerSprite.SelectFrameTag("walking_r");
                }
            }

            if(!moving)
            {
                this.playerSprite.SelectFrameTag("idle");
            }

            // Gravity
            if ((Velocity >= 0 && Level.IsColliding(this, 0, Velocity + GRAVITY)) || (Velocity < 0 && Level.IsColliding(this, 0, Velocity)))
            {
                // Make sure that we are only jumping if falling down
                if (Velocity >= 0)
                {
                    // This branch is reached only when the next downward step of Velocity +
                    // GRAVITY would hit something, that is, when the player is standing. Because
                    // of that look-ahead, a grounded player keeps Velocity at 0 instead of sinking
                    // into the floor.
                    if (Keyboard.GetState().IsKeyDown(Keys.Space))
                    {
                        soundEffect.Play();
                        Velocity = -JUMP_IMPULSE;
                    }
                    else
                    {
                        Velocity = 0;
                    }
                }
                else
                {
                    // The player was rising and the box at the current upward speed would overlap
                    // something, so the upward motion is cancelled.
                    Velocity = 0;
                }
            }
            else
            {
                Velocity += GRAVITY;
            }

            Y += Velocity;

            // Any overlap left after Y += Velocity is resolved by lifting one unit per pass. A
            // bottom edge sunk 2.5 units into a tile takes three passes and ends 0.5 above it.
            while (Level.IsColliding(this, 0, 0))
            {
                Velocity = 0;
                Y -= 1;
            }

            playerSprite.Update(gameTime);
        }
    }
}
