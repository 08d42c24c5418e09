/*
 * Draws text from a glyph sheet held in static state, so Load must run before DrawString. Each
 * character's column in the sheet starts at (code minus 32) times 7, so 'A' (65) starts at 231.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GameCreator.UI
{
    static class Font
    {
        static Texture2D font;
        static bool isLoaded;

        public static void Load(ContentManager content)
        {
            if (isLoaded)
            {
                return;
            }

            font = content.Load<Texture2D>("Images/Font");

            isLoaded = true;
        }

        public static void DrawString(SpriteBatch spriteBatch, string text, int x, int y)
        {
            // The sheet's lower row is drawn for the whole string first, then the upper row over
            // it. Glyphs are 7 wide but advance 4, so neighbours overlap.
            for (int i = 0; i < text.Length; i++)
            {
                char character = text[i];
                spriteBatch.Draw(font, new Vector2(x + i * 4, y), new Rectangle((character - 32) * 7, 10, 7, 10), Color.White);
            }

            for (int i = 0; i < text.Length; i++)
            {
                char character = text[i];
                spriteBatch.Draw(font, new Vector2(x + i * 4, y), new Rectangle((character - 32) * 7, 0, 7, 10), Color.White);
            }
        }
    }
}
