/*
 * A clickable icon drawn from a shared symbol atlas. Its hit area is the size of its Symbol's
 * atlas rectangle. Load fetches the atlas and a select sound. Update turns mouse state into click
 * and hold callbacks, and Draw tints the icon gray while the cursor is over it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameCreator.UI
{
    public class SymbolButton : MenuComponent
    {
        Texture2D symbolAtlas;
        SoundEffect selectSound;

        public Symbol Symbol { get; set; }
        public MenuAction OnClick { get; set; }
        public MenuAction OnPressing { get; set; }

        /// <summary>
        /// Because this starts true, a press already held when the button appears cannot click it
        /// until the mouse is released, so the click that opened a menu does not also trigger a
        /// button inside it.
        /// </summary>
        bool isPressed = true;

        public SymbolButton(Symbol symbol, int x, int y)
            : base(x, y, symbol.Bounds.Width, symbol.Bounds.Height)
        {
            Symbol = symbol;
        }

        public override void Load(ContentManager content)
        {
            symbolAtlas = content.Load<Texture2D>("Images/Symbols");
            selectSound = content.Load<SoundEffect>("Sounds/Select");
        }

        public override void Update(Menu menu)
        {
            base.Update(menu);

            if (Symbol == null)
            {
                return;
            }

            // Positions are in menu units, which are pixels divided by 12. For an 11 by 9 symbol
            // at (66, 3), the hit area spans units 66 to 76 across and 3 to 11 down.
            int mouseX = Mouse.GetState().X / 12;
            int mouseY = Mouse.GetState().Y / 12;
            var bounds = Symbol.Bounds;

            if (Mouse.GetState().LeftButton == ButtonState.Pressed)
            {
                if (mouseX >= X && mouseX < X + bounds.Width && mouseY >= Y && mouseY < Y + bounds.Height)
                {
                    // Only the first frame of a press inside the bounds plays the sound and fires
                    // OnClick, while OnPressing repeats on every held frame.
                    if (!isPressed)
                    {
                        selectSound.Play();

                        if (OnClick != null)
                        {
                            OnClick(menu);
                        }
                    }

                    if (OnPressing != null)
                    {
                        OnPressing(menu);
                    }
                }

                // This is set for any press, inside the bounds or not, so dragging onto the button
                // while holding does not click it.
                isPressed = true;
            }
            else
            {
                isPressed = false;
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);

            if (Symbol != null)
            {
                int mouseX = Mouse.GetState().X / 12;
                int mouseY = Mouse.GetState().Y / 12;
                var bounds = Symbol.Bounds;

                // This uses the same hit test as Update, so the gray hover tint matches where a
                // click would land.
                if (mouseX >= X && mouseX < X + bounds.Width && mouseY >= Y && mouseY < Y + bounds.Height)
                {
                    spriteBatch.Draw(symbolAtlas, new Vector2(X, Y), Symbol.Bounds, Color.Gray);
                }
                else
                {
                    spriteBatch.Draw(symbolAtlas, new Vector2(X, Y), Symbol.Bounds, Color.White);
                }
            }
            else
            {
                // With no symbol there is nothing to draw, as Update ignores the button too.
            }
        }
    }
}
