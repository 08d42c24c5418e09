/*
 * Checks MenuManager as a stack of menus: only the top menu is updated, and CloseMenu takes it
 * off. Closing or updating an empty stack must not throw.
 */
using Microsoft.Xna.Framework.Graphics;
using Xunit;
using GameCreator.UI;

namespace GameCreator.Tests
{
    [Collection("Game")]
    public class MenuManagerTests
    {
        readonly GameFixture fixture;

        public MenuManagerTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Builds a one-item menu whose text counts its own updates in updates[index], so a test
        /// can tell which menu was updated.
        /// </summary>
        Menu CountingMenu(int[] updates, int index)
        {
            var menu = new Menu(fixture.Content);
            menu.Add(new MenuText(0, 0, "X") { OnUpdate = m => updates[index]++ });
            return menu;
        }

        [Fact]
        public void OnlyTheTopMenuIsUpdatedAndClosingPopsItOff()
        {
            var updates = new int[2];
            var menuManager = new MenuManager();
            menuManager.OpenMenu(CountingMenu(updates, 0));
            menuManager.OpenMenu(CountingMenu(updates, 1));

            // The first Update reaches only the second menu. Closing it exposes the first, so each
            // count ends at 1.
            menuManager.Update();
            menuManager.CloseMenu();
            menuManager.Update();

            Assert.Equal(new[] { 1, 1 }, updates);
            // The third close finds the stack empty. It and the last Update pass by not throwing.
            menuManager.CloseMenu();
            menuManager.CloseMenu();
            Assert.Equal(0, menuManager.Count);
            menuManager.Update();
        }

        [Fact]
        public void ASymbolButtonWithNoSymbolIsUpdatedAndDrawnAsNothing()
        {
            var menuManager = new MenuManager();
            var menu = new Menu(fixture.Content);
            menu.Add(new SymbolButton(Symbol.Play, 0, 0) { Symbol = null });
            menuManager.OpenMenu(menu);
            var spriteBatch = new SpriteBatch(fixture.Game.GraphicsDevice);

            // There is no assertion: the test passes if Update and Draw handle a null Symbol
            // without throwing.
            menuManager.Update();
            spriteBatch.Begin();
            menuManager.Draw(spriteBatch);
            spriteBatch.End();
        }
    }
}
