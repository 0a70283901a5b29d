/*
 * Three draw states: normal, damaged and a custom damaged look.
 */
namespace ThirtySevenDaysToDie.Objects.Components
{
    public enum DrawState
    {
        normal,
        damaged,
        damagedCustom,
    }
}
