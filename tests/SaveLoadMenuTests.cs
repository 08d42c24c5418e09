/*
 * Runs the save and load dialog the way a user would. Confirm stacks a FileMenu and a SaveLoadMenu
 * on a fresh MenuManager, writes the name into the text at Y 16, clicks the Disc or Folder button,
 * and returns the text at Y 27 as the dialog's message. The tests cover a level round trip, an
 * empty name, an unknown name, the back button and a truncated file. Files go under Saves,
 * relative to the working directory, and are left there afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using GameCreator.UI;
using GameCreator.World;
using GameCreator.World.Entities;

namespace GameCreator.Tests
{
    [Collection("Game")]
    public class SaveLoadMenuTests
    {
        readonly GameFixture fixture;

        public SaveLoadMenuTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Opens the dialog above the File menu, as the File menu does, types the name into its
        /// name field and clicks its confirm button.
        /// </summary>
        (MenuManager menuManager, SaveLoadMenu dialog, string message) Confirm(LevelEditorScene scene, bool isSaving, string name)
        {
            var menuManager = new MenuManager();
            menuManager.OpenMenu(new FileMenu(fixture.Content, scene, menuManager));
            var dialog = new SaveLoadMenu(fixture.Content, scene, menuManager, isSaving);
            menuManager.OpenMenu(dialog);
            var texts = dialog.Components.OfType<MenuText>().ToList();

            // The name field and the message line are found only by their Y positions, 16 and 27.
            // Moving either in SaveLoadMenu breaks this helper.
            texts.Single(t => t.Y == 16).Text = name;
            dialog.Components.OfType<SymbolButton>().Single(b => b.Symbol == (isSaving ? Symbol.Disc : Symbol.Folder)).OnClick(dialog);

            return (menuManager, dialog, texts.Single(t => t.Y == 27).Text);
        }

        [Fact]
        public void ALevelSavedThroughTheDialogLoadsBackAfterANewLevel()
        {
            // An old file from an earlier run would let the load pass even if saving failed, so it
            // is removed first.
            if (File.Exists("Saves/ROUNDTRIP.lvl"))
                File.Delete("Saves/ROUNDTRIP.lvl");
            var scene = fixture.StartEditor();
            scene.Level.SetTile(TileType.Bricks, 0, 0);
            scene.Level.SetTile(TileType.Wood, 5, 7);
            scene.Level.SetTile(TileType.Wood, 6, 7);
            scene.Level.SetTile(TileType.Grass, 127, 127);
            scene.Level.AddEntity(new FlowerEntity(scene.Level, 30, 40));
            scene.Level.AddEntity(new GoalEntity(scene.Level, 60, 16));
            scene.Player.X = 24;

            var saved = Confirm(scene, true, "ROUNDTRIP");
            // Reset stands between the save and the load, so the checks below test what the load
            // brings back.
            scene.Reset();
            var loaded = Confirm(scene, false, "ROUNDTRIP");

            // Each dialog closes the whole stack on success. The player's moved X of 24 comes back
            // with Y still 8, and (7,7) stays empty, so nothing extra was loaded.
            Assert.Equal((0, 0), (saved.menuManager.Count, loaded.menuManager.Count));
            Assert.True(scene.WasPressed);
            Assert.Equal((128, 128), (scene.Level.Width, scene.Level.Height));
            Assert.Equal(TileType.Bricks, scene.Level.GetTile(0, 0));
            Assert.Equal(TileType.Wood, scene.Level.GetTile(6, 7));
            Assert.Equal(TileType.Grass, scene.Level.GetTile(127, 127));
            Assert.Equal(TileType.None, scene.Level.GetTile(7, 7));
            Assert.Equal((30f, 40f), (scene.Level.GetEntity(31, 41).X, scene.Level.GetEntity(31, 41).Y));
            Assert.IsType<FlowerEntity>(scene.Level.GetEntity(31, 41));
            Assert.IsType<GoalEntity>(scene.Level.GetEntity(61, 17));
            Assert.Same(scene.Level.GetPlayer(), scene.Player);
            Assert.Equal((24f, 8f), (scene.Player.X, scene.Player.Y));
        }

        [Fact]
        public void AnEmptyNameSavesNothingAnUnknownNameLoadsNothingAndBackReturnsToTheFileMenu()
        {
            var scene = fixture.StartEditor();
            var level = scene.Level;

            // An empty name and an unknown name both leave the FileMenu and the dialog open, a
            // count of 2, and show a message. Neither changes the level or WasPressed.
            var empty = Confirm(scene, true, "");
            var missing = Confirm(scene, false, "MISSING");

            Assert.Equal(("ENTER A NAME", 2), (empty.message, empty.menuManager.Count));
            Assert.False(File.Exists("Saves/.lvl"));
            Assert.Equal(("NOT FOUND", 2), (missing.message, missing.menuManager.Count));
            Assert.Same(level, scene.Level);
            Assert.False(scene.WasPressed);

            // The back button closes the dialog alone, back to the File menu.
            missing.dialog.Components.OfType<SymbolButton>().Single(b => b.Symbol == Symbol.Back).OnClick(missing.dialog);
            Assert.Equal(1, missing.menuManager.Count);
        }

        [Fact]
        public void ALevelFileCutShortInAnEntityNameThrowsInsteadOfReadingOnForever()
        {
            var level = new Level(fixture.Content, 2, 2);
            level.AddEntity(new FlowerEntity(level, 3, 4));
            level.SaveToFile("CUT");
            var bytes = File.ReadAllBytes("Saves/CUT.lvl");
            // [..^20] drops the last 20 bytes, cutting the file inside the flower's entity name.
            File.WriteAllBytes("Saves/CUT.lvl", bytes[..^20]);
            var loaded = new Level(fixture.Content, 0, 0);

            // The test stays on the game's thread, which MonoGame needs for its graphics work;
            // only the load runs aside, so that without an end-of-file check the wait gives up.
            var load = Task.Run(() => loaded.LoadFromFile("CUT"));

            // A load that throws fails the task, and Wait rethrows that as an AggregateException.
            // A load that keeps reading past five seconds makes Wait return false instead, so
            // Assert.Throws fails.
            var error = Assert.Throws<AggregateException>(() => load.Wait(TimeSpan.FromSeconds(5)));
            Assert.IsType<EndOfStreamException>(error.InnerException);
        }
    }
}
