/*
 * Records whether the last menu was the main or pause menu.
 */
namespace ThirtySevenDaysToDie.Menus
{
    public enum ELastMenuType
    {
        MAIN_MENU,
        PAUSE_MENU,
    }
}
