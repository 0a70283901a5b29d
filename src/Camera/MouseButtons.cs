/*
 * Names five mouse buttons: left, middle, right and two extra buttons.
 */
namespace ThirtySevenDaysToDie.Camera
{
    public enum MouseButtons
    {
        LeftButton,
        MiddleButton,
        RightButton,
        ExtraButton1,
        ExtraButton2,
    }
}
