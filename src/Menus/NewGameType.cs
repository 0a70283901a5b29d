/*
 * Three new-game types: story and two survivor variants.
 */
namespace ThirtySevenDaysToDie.Menus
{
    public enum NewGameType
    {
        STORY,
        SURVIVOR1,
        SURVIVOR2,
    }
}
