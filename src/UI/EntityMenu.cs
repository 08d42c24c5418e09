/*
 * Builds the level editor's entity picker: a title, a back button and one button for each
 * placeable entity. Each placement button closes the menu, adds a new entity to the scene's level
 * at a fixed offset from the camera position, and then sets the scene's WasPressed flag. Draw
 * paints the full-screen background before the base menu draws its items.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GameCreator.UI
{
    using GameCreator.World.Entities;

    class EntityMenu : Menu
    {
        private Texture2D menuBackground;

        public EntityMenu(ContentManager content, LevelEditorScene scene, MenuManager menuManager) : base(content)
        {
            menuBackground = content.Load<Texture2D>("Images/MenuBackground");
            
            Add(new MenuText(3, 3, "ENTITIES"));
            
            SymbolButton exit = new SymbolButton(Symbol.Back, 66, 3);
            exit.OnClick = delegate(Menu menu)
            {
                menuManager.CloseMenu();
                // Set after the menu closes, so the scene ignores the same click until the button
                // is released instead of placing or removing things with it.
                scene.WasPressed = true;
            };
            Add(exit);

            SymbolButton goalFlag = new SymbolButton(new Symbol(new Rectangle(0, 28, 12, 14)), 3, 15);
            goalFlag.OnClick = delegate(Menu menu)
            {
                menuManager.CloseMenu();
                // The new entity goes 40 right of and 32 below the camera's X and Y, so with the
                // camera at (100, 50) the flag lands at (140, 82); the flower below uses the same
                // offset.
                scene.Level.AddEntity(new GoalEntity(scene.Level, scene.Camera.X + 40, scene.Camera.Y + 32));
                scene.WasPressed = true;
            };
            Add(goalFlag);

            SymbolButton flower = new SymbolButton(new Symbol(new Rectangle(12, 28, 7, 10)), 18, 15);
            flower.OnClick = delegate (Menu menu)
            {
                menuManager.CloseMenu();
                scene.Level.AddEntity(new FlowerEntity(scene.Level, scene.Camera.X + 40, scene.Camera.Y + 32));
                scene.WasPressed = true;
            };
            Add(flower);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // The background is drawn first, at the origin, so the items drawn by the base class
            // appear on top of it.
            spriteBatch.Draw(menuBackground, new Vector2(0, 0), Color.White);
            base.Draw(spriteBatch);
        }
    }
}
