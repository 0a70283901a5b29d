/*
 * Object colors: red, blue, or none.
 */
namespace ThirtySevenDaysToDie.Objects
{
    public enum ObjectColor
    {
        red,
        blue,
        none,
    }
}
