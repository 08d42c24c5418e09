/*
 * Builds the editor's top-level menu: a title, a close button, and rows that pair a symbol button
 * with a text label for new, save, load and exit. Each button's click delegate captures the scene
 * and menu manager given to the constructor. Save and load push a SaveLoadMenu on top of this one,
 * so closing that menu returns here. Close and new level pop this menu off the manager's stack.
 * Draw paints the background first so the components appear over it.
 */
using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GameCreator.UI
{
    class FileMenu : Menu
    {
        Texture2D menuBackground;
        
        public FileMenu(ContentManager content, LevelEditorScene scene, MenuManager menuManager)
            : base(content)
        {
            menuBackground = content.Load<Texture2D>("Images/MenuBackground");

            Add(new MenuText(3, 3, "MENU"));

            // Buttons sit in column 4 and labels in column 16, with rows 11 units apart (16, 27,
            // 38, 49).
            var closeButton = new SymbolButton(Symbol.Back, 66, 3);
            closeButton.OnClick = delegate(Menu x)
            {
                menuManager.CloseMenu();
                scene.WasPressed = true;
            };
            Add(closeButton);

            var newLevelButton = new SymbolButton(Symbol.Paper, 4, 16);
            newLevelButton.OnClick = delegate(Menu x)
            {
                scene.Reset();
                menuManager.CloseMenu();
                scene.WasPressed = true;
            };
            Add(newLevelButton);

            Add(new MenuText(16, 16, "NEW LEVEL"));

            var saveButton = new SymbolButton(Symbol.Disc, 4, 27);
            saveButton.OnClick = delegate(Menu x)
            {
                // The last argument is true here and false for the load button, which is the only
                // difference between the two menus.
                menuManager.OpenMenu(new SaveLoadMenu(content, scene, menuManager, true));
            };
            Add(saveButton);

            Add(new MenuText(16, 27, "SAVE LEVEL"));

            var loadButton = new SymbolButton(Symbol.Folder, 4, 38);
            loadButton.OnClick = delegate(Menu x)
            {
                menuManager.OpenMenu(new SaveLoadMenu(content, scene, menuManager, false));
            };
            Add(loadButton);

            Add(new MenuText(16, 38, "LOAD LEVEL"));

            var exitButton = new SymbolButton(Symbol.Exit, 4, 49);
            // Environment.Exit ends the process at once with exit code 0.
            exitButton.OnClick = delegate(Menu x) { Environment.Exit(0); };
            Add(exitButton);

            Add(new MenuText(16, 49, "EXIT"));
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(menuBackground,
                new Microsoft.Xna.Framework.Vector2(0, 0),
                Microsoft.Xna.Framework.Color.White);

            base.Draw(spriteBatch);
        }
    }
}
