/*
 * A menu keeps its components in a list and loads each one's content as it is added. Update and
 * Draw visit them in insertion order, so later components draw over earlier ones. Each component's
 * Update receives this menu.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GameCreator.UI
{
    public class Menu
    {
        public ContentManager Content { get; private set; }
        public List<MenuComponent> Components { get; private set; }

        public Menu(ContentManager content)
        {
            Content = content;
            Components = new List<MenuComponent>();
        }

        public void Add(MenuComponent component)
        {
            component.Load(Content);
            Components.Add(component);
        }

        public virtual void Update()
        {
            foreach (var component in Components)
            {
                component.Update(this);
            }
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
            foreach (var component in Components)
            {
                component.Draw(spriteBatch);
            }
        }
    }
}
