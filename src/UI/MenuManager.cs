/*
 * Keeps open menus on a stack and forwards Update and Draw only to the topmost one, so menus
 * beneath it are frozen and hidden until the ones above close. Closing with an empty stack does
 * nothing, and Update and Draw do nothing when no menu is open.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace GameCreator.UI
{
    class MenuManager
    {
        readonly Stack<Menu> menus;

        public int Count { get { return menus.Count; } }

        public MenuManager()
        {
            menus = new Stack<Menu>();
        }

        public void OpenMenu(Menu menu)
        {
            menus.Push(menu);
        }

        public void CloseMenu()
        {
            if (menus.Count > 0)
            {
                menus.Pop();
            }
        }

        public void CloseAllMenus()
        {
            menus.Clear();
        }

        public void Update()
        {
            if (menus.Count > 0)
            {
                menus.Peek().Update();
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (menus.Count > 0)
            {
                menus.Peek().Draw(spriteBatch);
            }
        }
    }
}
