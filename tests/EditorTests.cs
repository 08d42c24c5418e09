/*
 * Drives the level editor through its scene, level and menu objects and checks the results: tile
 * painting and neighbour joining, entity placement and picking, collisions, test runs, and
 * starting a new level. Every class in the "Game" collection shares one GameFixture. Its
 * ContentManager loads the assets, and StartEditor gives each test a fresh editor scene. Tests
 * that step the scene pass in a SceneManager of their own. TileIndex reads private tile state by
 * reflection, which ties these tests to the field names tiles and TileIndex.
 */
using System;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Xunit;
using GameCreator.UI;
using GameCreator.World;
using GameCreator.World.Entities;

namespace GameCreator.Tests
{
    [Collection("Game")]
    public class EditorTests
    {
        /// <summary>
        /// One frame at 60 per second. Update sees 1/60 s elapsed, so 120 calls cover two seconds
        /// of a test run.
        /// </summary>
        static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 60.0));
        readonly GameFixture fixture;

        public EditorTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Reads the private tiles array, then the chosen tile's private TileIndex, by reflection.
        /// If either field is renamed, GetField returns null and the call on it throws
        /// NullReferenceException.
        /// </summary>
        static int TileIndex(Level level, int x, int y)
        {
            var tiles = (Tile[,])typeof(Level).GetField("tiles", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(level);
            return (int)typeof(Tile).GetField("TileIndex", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tiles[x, y]);
        }

        [Fact]
        public void GameOpensTheLevelEditorInItsWindow()
        {
            // The game's own scene manager comes from Game1's private field, so this checks the
            // scene left open by the fixture's single RunOneFrame.
            var sceneManager = (SceneManager)typeof(Game1).GetField("sceneManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(fixture.Game);
            var scene = Assert.IsType<LevelEditorScene>(sceneManager.Scene);

            Assert.Equal((128, 128), (scene.Level.Width, scene.Level.Height));
            Assert.Same(scene.Player, scene.Level.GetPlayer());
            Assert.Equal((8f, 8f), (scene.Player.X, scene.Player.Y));
            Assert.Equal(960, fixture.Game.GraphicsDevice.PresentationParameters.BackBufferWidth);
            Assert.Equal(768, fixture.Game.GraphicsDevice.PresentationParameters.BackBufferHeight);
        }

        [Fact]
        public void TilesArePaintedAndErasedAndTheirNeighboursRejoin()
        {
            var level = new Level(fixture.Content, 4, 4);
            level.SetTile(TileType.Grass, 0, 1);
            level.SetTile(TileType.Grass, 2, 1);
            // The middle tile is painted last, so its neighbours' indices come out right only if
            // SetTile also rejoins the tiles beside it.
            level.SetTile(TileType.Grass, 1, 1);
            // x 4 is one past the last column of a 4-wide level, so this Metal tile is not stored
            // and GetTile there reads None.
            level.SetTile(TileType.Metal, 4, 1);

            Assert.Equal(TileType.Grass, level.GetTile(1, 1));
            Assert.Equal(TileType.None, level.GetTile(4, 1));
            // Joined to the right, to both sides and to the left.
            Assert.Equal((4, 5, 6), (TileIndex(level, 0, 1), TileIndex(level, 1, 1), TileIndex(level, 2, 1)));

            // Removing the right-hand tile leaves (1,1) joined only to its left, so its index
            // stays 6.
            level.RemoveTile(2, 1);

            Assert.Equal(TileType.None, level.GetTile(2, 1));
            Assert.Equal(6, TileIndex(level, 1, 1));

            // A tile joins a neighbour of its own or a lower type, never a higher one.
            level.SetTile(TileType.Bricks, 2, 1);
            // Bricks at (2,1) joins the Grass on its left and takes 6, while the Grass does not
            // join the Bricks and keeps 6.
            Assert.Equal((6, 6), (TileIndex(level, 1, 1), TileIndex(level, 2, 1)));
        }

        [Fact]
        public void EntityMenuPlacesAGoalFlagAndAFlowerAtTheCameraOffset()
        {
            var scene = fixture.StartEditor();
            var menuManager = new MenuManager();
            var menu = new EntityMenu(fixture.Content, scene, menuManager);
            // Buttons are taken in declaration order. Index 1 places the goal flag and index 2 the
            // flower, as the asserted types below show.
            var buttons = menu.Components.OfType<SymbolButton>().ToList();

            scene.Camera.X = 100;
            scene.Camera.Y = 50;
            // Each click closes the menu, so it is opened again before the second click. Both
            // placements land 40 right of and 32 below the camera: 100,50 gives 140,82 and 300,50
            // gives 340,82.
            menuManager.OpenMenu(menu);
            buttons[1].OnClick(menu);
            scene.Camera.X = 300;
            menuManager.OpenMenu(menu);
            buttons[2].OnClick(menu);

            var goal = Assert.IsType<GoalEntity>(scene.Level.GetEntity(141, 83));
            var flower = Assert.IsType<FlowerEntity>(scene.Level.GetEntity(341, 83));
            Assert.Equal((140f, 82f, 340f, 82f), (goal.X, goal.Y, flower.X, flower.Y));
            Assert.Equal(0, menuManager.Count);
            Assert.True(scene.WasPressed);
        }

        [Fact]
        public void EntitiesArePickedByPointAndRemoved()
        {
            var level = new Level(fixture.Content, 16, 16);
            var flower = new FlowerEntity(level, 20, 20);
            level.AddEntity(flower);

            // Picking tests the entity's box. (24,27) lies inside a flower at (20,20), but x 25 is
            // already past its right edge, which fits the 5-pixel width the collision test relies
            // on.
            Assert.Same(flower, level.GetEntity(24, 27));
            Assert.Null(level.GetEntity(25, 20));

            level.RemoveEntity(flower);

            Assert.Null(level.GetEntity(22, 22));
        }

        [Fact]
        public void TestRunLandsOnPaintedTilesAndEndsOnAGoalFlag()
        {
            var sceneManager = new SceneManager(fixture.Content);
            var scene = fixture.StartEditor(sceneManager);
            // Metal across columns 0 to 3 of row 4 gives the player, who starts at (8,8), a floor
            // with its top at y 32 to land on.
            for (int x = 0; x < 4; x++)
                scene.Level.SetTile(TileType.Metal, x, 4);

            scene.Play();
            // Two seconds of frames let the player fall and settle. Afterwards it overlaps nothing
            // but would collide one pixel lower, so it rests on the floor.
            for (int i = 0; i < 120; i++)
                scene.Update(sceneManager, Frame);

            Assert.True(scene.IsPlaying);
            Assert.False(scene.Level.IsColliding(scene.Player, 0, 0));
            Assert.True(scene.Level.IsColliding(scene.Player, 0, 1));

            // A goal 5 pixels to the right overlaps the player. The next frame ends the run and
            // puts the player back at its start with no velocity.
            scene.Level.AddEntity(new GoalEntity(scene.Level, scene.Player.X + 5, scene.Player.Y));
            scene.Update(sceneManager, Frame);

            Assert.False(scene.IsPlaying);
            Assert.Equal((8f, 8f, 0f), (scene.Player.X, scene.Player.Y, scene.Player.Velocity));
        }

        [Fact]
        public void FallingBelowTheLevelEndsTheTestRun()
        {
            var sceneManager = new SceneManager(fixture.Content);
            var scene = fixture.StartEditor(sceneManager);

            scene.Play();
            // The 200-frame cap keeps the loop finite if the run never ends. With no tiles, the
            // player falls out of the level and the run stops, again resetting it to (8,8).
            for (int i = 0; i < 200 && scene.IsPlaying; i++)
                scene.Update(sceneManager, Frame);

            Assert.False(scene.IsPlaying);
            Assert.Equal((8f, 8f), (scene.Player.X, scene.Player.Y));
        }

        [Fact]
        public void CollisionsAreWithTilesOnlyAndGoalsMatchTheirExactType()
        {
            var level = new Level(fixture.Content, 8, 8);
            level.SetTile(TileType.Wood, 2, 2);
            var flower = new FlowerEntity(level, 11, 16);
            var player = new PlayerEntity(level, 4, 14);
            level.AddEntity(flower);
            level.AddEntity(player);

            // The flower's right edge touches the tile at x 16: touching is no collision.
            Assert.False(level.IsColliding(flower, 0, 0));
            // Tile (2,2) spans x 16 to 24 and y 16 to 24, and these checks make the flower 5 wide
            // and 8 tall. Moved 5 right and 7.5 up, its bottom sits at 16.5 and overlaps the tile.
            // Moved 8 up, its bottom only meets y 16. At (-40,-40) it is far outside.
            Assert.True(level.IsColliding(flower, 1, 0));
            Assert.True(level.IsColliding(flower, 5, -7.5f));
            Assert.False(level.IsColliding(flower, 5, -8));
            Assert.False(level.IsColliding(flower, -40, -40));
            // Entities never block one another, and only the exact entity type is matched.
            Assert.False(level.IsColliding(player, 0, 0));
            // The player at (4,14) overlaps the flower, yet IsColliding ignores it.
            // IsCollidingWithEntity finds the flower by FlowerEntity only, not by the base Entity
            // type.
            Assert.True(level.IsCollidingWithEntity(player, typeof(FlowerEntity), 0, 0));
            Assert.False(level.IsCollidingWithEntity(player, typeof(GoalEntity), 0, 0));
            Assert.False(level.IsCollidingWithEntity(player, typeof(Entity), 0, 0));
        }

        [Fact]
        public void NewLevelClearsTilesAndEntitiesAndPutsInANewPlayer()
        {
            var scene = fixture.StartEditor();
            var oldPlayer = scene.Player;
            scene.Level.SetTile(TileType.Grass, 3, 3);
            scene.Level.AddEntity(new FlowerEntity(scene.Level, 40, 40));
            var menuManager = new MenuManager();
            var menu = new FileMenu(fixture.Content, scene, menuManager);
            menuManager.OpenMenu(menu);

            // Paper is the new-level button. One click clears the painted tile and the flower,
            // puts in a new player at (8,8) and closes the menu.
            menu.Components.OfType<SymbolButton>().Single(b => b.Symbol == Symbol.Paper).OnClick(menu);

            Assert.Equal(TileType.None, scene.Level.GetTile(3, 3));
            Assert.Null(scene.Level.GetEntity(42, 42));
            Assert.NotSame(oldPlayer, scene.Player);
            Assert.Same(scene.Player, scene.Level.GetPlayer());
            Assert.Equal((8f, 8f), (scene.Player.X, scene.Player.Y));
            Assert.Equal(0, menuManager.Count);
        }
    }
}
