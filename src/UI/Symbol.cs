/*
 * Names rectangles in the symbol atlas, one icon's source area per static field. SymbolButton
 * takes its hit size from the same rectangle, so Back, which covers pixels 27 to 37 across and 7
 * to 15 down, makes an 11 by 9 button. These instances are shared, so setting one's Bounds changes
 * every button that uses it.
 */
using Microsoft.Xna.Framework;

namespace GameCreator.UI
{
    public class Symbol
    {
        public Rectangle Bounds { get; set; }

        public static readonly Symbol Play = new Symbol(new Rectangle(0, 0, 7, 9));
        public static readonly Symbol Pause = new Symbol(new Rectangle(7, 0, 7, 7));
        public static readonly Symbol ToolBar = new Symbol(new Rectangle(14, 0, 50, 7));
        public static readonly Symbol TileSelector = new Symbol(new Rectangle(0, 18, 10, 10));
        public static readonly Symbol Exit = new Symbol(new Rectangle(0, 9, 7, 9));
        public static readonly Symbol Menu = new Symbol(new Rectangle(7, 7, 11, 11));
        public static readonly Symbol Cross = new Symbol(new Rectangle(18, 7, 9, 9));
        public static readonly Symbol Back = new Symbol(new Rectangle(27, 7, 11, 9));
        public static readonly Symbol Folder = new Symbol(new Rectangle(38, 7, 10, 9));
        public static readonly Symbol Disc = new Symbol(new Rectangle(48, 7, 8, 9));
        public static readonly Symbol Paper = new Symbol(new Rectangle(56, 7, 8, 9));

        public Symbol(Rectangle bounds)
        {
            Bounds = bounds;
        }
    }
}
