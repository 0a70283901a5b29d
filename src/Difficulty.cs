/*
 * Three difficulty levels, ordered Easy, Normal and Hard as values zero to two.
 */
namespace ThirtySevenDaysToDie
{
    public enum Difficulty
    {
        Easy,
        Normal,
        Hard
    }
}
