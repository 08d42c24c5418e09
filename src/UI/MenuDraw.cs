/*
 * Callback shape for drawing, given the sprite batch to use.
 */
using Microsoft.Xna.Framework.Graphics;

namespace GameCreator.UI
{
    public delegate void MenuDraw(SpriteBatch spriteBatch);
}
