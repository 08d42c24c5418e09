/*
 * Callback for click and hold actions, given the menu being updated.
 */
namespace GameCreator.UI
{
    public delegate void MenuAction(Menu menu);
}
