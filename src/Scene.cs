/*
 * Defines what the scene manager runs: content loading once, then per-frame Update and Draw calls
 * that receive the owning manager.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace GameCreator
{
    internal abstract class Scene
    {
        public abstract void Load(ContentManager content);
        public abstract void Update(SceneManager sceneManager, GameTime gameTime);
        public abstract void Draw(SceneManager sceneManager, SpriteBatch spriteBatch);
    }
}
