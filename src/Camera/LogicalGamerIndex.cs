/*
 * Numbers up to four local gamers, One through Four, as values zero to three.
 */
namespace ThirtySevenDaysToDie.Camera
{
    public enum LogicalGamerIndex
    {
        One,
        Two,
        Three,
        Four
    }
}
