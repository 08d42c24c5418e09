/*
 * Callback shape that takes a menu, the same signature as MenuAction.
 */
namespace GameCreator.UI
{
    public delegate void MenuUpdate(Menu menu);
}
