/*
 * Holds one current scene and forwards each frame's Update and Draw to it, doing nothing when no
 * scene is set. StartScene loads a scene with the shared content manager before making it current,
 * so no frame reaches an unloaded scene.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace GameCreator
{
    internal class SceneManager
    {
        public ContentManager Content { get; }
        public Scene Scene { get; set; }

        public SceneManager(ContentManager content)
        {
            Content = content;
        }

        public void StartScene(Scene scene)
        {
            scene.Load(Content);
            Scene = scene;
        }

        public void Update(GameTime gameTime)
        {
            if (Scene != null)
                Scene.Update(this, gameTime);
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (Scene != null)
                Scene.Draw(this, spriteBatch);
        }
    }
}
