/*
 * A text label that sizes itself from its string and can report clicks. Each character adds 4
 * units of width plus 3 overall, so "MENU" gives 19, and Height stays fixed at 9.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameCreator.UI
{
    class MenuText : MenuComponent
    {
        public MenuAction OnClick { get; set; }
        public MenuAction OnPressing { get; set; }

        string text;
        public string Text
        {
            get
            {
                return text;
            }

            set
            {
                text = value;
                Width = text.Length * 4 + 3;
            }
        }

        bool isPressed;

        public MenuText(int x, int y, string text)
            : base(x, y, text.Length * 4 + 3, 9)
        {
            Text = text;
        }

        public override void Update(Menu menu)
        {
            base.Update(menu);

            // Mouse pixels are divided by 12 to get menu units, so a cursor at pixel 50 lands on
            // unit 4.
            int mouseX = Mouse.GetState().X / 12;
            int mouseY = Mouse.GetState().Y / 12;

            if (Mouse.GetState().LeftButton == ButtonState.Pressed)
            {
                if (mouseX >= X && mouseX < X + Width && mouseY >= Y && mouseY < Y + Height)
                {
                    // OnClick fires only on the first frame the button is down over the label,
                    // while OnPressing fires every frame it stays down there. isPressed is set
                    // whenever the button is down, even off the label, so sliding onto it while
                    // held does not count as a click.
                    if (!isPressed)
                    {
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

            Font.DrawString(spriteBatch, Text, X, Y);
        }
    }
}
