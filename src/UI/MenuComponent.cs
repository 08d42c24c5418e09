using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GameCreator.UI
{
    /// <summary>
    /// Base of everything a menu holds: a rectangle in menu units, plus optional callbacks that
    /// run on every Update and Draw.
    /// </summary>
    public abstract class MenuComponent
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public MenuUpdate OnUpdate { get; set; }
        public MenuDraw OnDraw { get; set; }

        public MenuComponent(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Called by Menu.Add before the component is added. Loads nothing by default.
        /// </summary>
        public virtual void Load(ContentManager content)
        {
        }

        public virtual void Update(Menu menu)
        {
            if (OnUpdate != null)
            {
                OnUpdate(menu);
            }
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
            if (OnDraw != null)
            {
                OnDraw(spriteBatch);
            }
        }
    }
}
