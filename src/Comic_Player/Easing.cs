/*
 * Three easing curves: ease in, ease out, or both in and out.
 */
namespace ThirtySevenDaysToDie.Comic_Player
{
    public enum Easing
    {
        EaseIn,
        EaseOut,
        EaseInOut
    }
}
