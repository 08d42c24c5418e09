using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Xunit;
using GameCreator.World;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GameCreator.Tests
{
    /// <summary>
    /// One Game1 for the whole run: a frame gives it its GraphicsDevice, and its ContentManager
    /// loads the placeholder content for every test.
    /// </summary>
    public class GameFixture : IDisposable
    {
        public Game1 Game { get; } = new Game1();
        public ContentManager Content => Game.Content;

        public GameFixture()
        {
            Game.RunOneFrame();
        }

        /// <summary>
        /// A level editor started the way Game1 starts it.
        /// </summary>
        internal LevelEditorScene StartEditor(SceneManager sceneManager = null)
        {
            var scene = new LevelEditorScene(new Level(Content, 64, 64));
            (sceneManager ?? new SceneManager(Content)).StartScene(scene);
            return scene;
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
