/*
 * Builds a dialog that reads a level name typed on the keyboard and, on confirm, either saves the
 * scene's level under that name or loads that name into a new Level and swaps it into the scene.
 * The name text polls the keyboard on each update and compares it with the state kept in a field.
 * The confirm button reads that text and reports an empty name or a failed load in the message
 * text. On success it closes two menus.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameCreator.UI
{
    using GameCreator.World;

    /// <summary>
    /// Dialog pushed above the File menu that asks for a level name and saves the edited level
    /// under it, or loads the level of that name into the scene.
    /// </summary>
    class SaveLoadMenu : Menu
    {
        private Texture2D menuBackground;
        private KeyboardState oldKeyboardState;

        public SaveLoadMenu(ContentManager content, LevelEditorScene scene, MenuManager menuManager, bool isSaving)
            : base(content)
        {
            menuBackground = content.Load<Texture2D>("Images/MenuBackground");

            Add(new MenuText(3, 3, isSaving ? "SAVE LEVEL" : "LOAD LEVEL"));

            SymbolButton exit = new SymbolButton(Symbol.Back, 66, 3);
            exit.OnClick = delegate(Menu menu)
            {
                menuManager.CloseMenu();
            };
            Add(exit);

            // The typed name is kept in this text alone. Each key counts once per press.
            MenuText name = new MenuText(4, 16, "");
            name.OnUpdate = delegate(Menu menu)
            {
                KeyboardState keyboardState = Keyboard.GetState();
                foreach (Keys key in keyboardState.GetPressedKeys())
                {
                    if (oldKeyboardState.IsKeyDown(key))
                        continue;

                    // Key values map straight to characters: Keys.A gives 'A' and Keys.D7 gives
                    // '7', so names are uppercase. Backspace is ignored on an empty name, and
                    // other keys are skipped.
                    if ((key >= Keys.A && key <= Keys.Z) || (key >= Keys.D0 && key <= Keys.D9))
                        name.Text += (char)key;
                    else if (key == Keys.Back && name.Text.Length > 0)
                        name.Text = name.Text.Substring(0, name.Text.Length - 1);
                }
                // This is stored after the loop so that the next update counts only keys that were
                // up this frame, and a held key adds one character.
                oldKeyboardState = keyboardState;
            };
            Add(name);

            MenuText message = new MenuText(16, 27, "");
            Add(message);

            SymbolButton confirm = new SymbolButton(isSaving ? Symbol.Disc : Symbol.Folder, 4, 27);
            confirm.OnClick = delegate(Menu menu)
            {
                // This is checked before either branch, so neither save nor load runs with an
                // empty name.
                if (name.Text.Length == 0)
                {
                    message.Text = "ENTER A NAME";
                    return;
                }

                if (isSaving)
                {
                    scene.Level.SaveToFile(name.Text);
                }
                else
                {
                    Level level = new Level(content, 0, 0);
                    // The scene's level and player are replaced only when loading succeeds, so an
                    // unknown name leaves the edited level in place.
                    if (!level.LoadFromFile(name.Text))
                    {
                        message.Text = "NOT FOUND";
                        return;
                    }
                    scene.Level = level;
                    scene.Player = level.GetPlayer();
                }

                // Closes this dialog and the File menu beneath it, back to the editor.
                menuManager.CloseMenu();
                menuManager.CloseMenu();
                scene.WasPressed = true;
            };
            Add(confirm);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // The background is drawn before the base call so the components appear over it.
            spriteBatch.Draw(menuBackground, new Vector2(0, 0), Color.White);
            base.Draw(spriteBatch);
        }
    }
}
