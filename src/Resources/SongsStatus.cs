/*
 * Song playback status: active, off or paused.
 */
namespace ThirtySevenDaysToDie.Resources
{
    public enum SongsStatus
    {
        Active,
        Off,
        Paused,
    }
}
