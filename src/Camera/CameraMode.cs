/*
 * Lists the two camera modes: a single screen or a split screen.
 */
namespace ThirtySevenDaysToDie.Camera
{
    public enum CameraMode
    {
        SingleScreen,
        SplitScreen,
    }
}
