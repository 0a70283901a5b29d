/*
 * Three multiplayer modes: normal, color lock and random.
 */
namespace ThirtySevenDaysToDie
{
    public enum MultiplayerMode
    {
        Normal,
        ColorLock,
        Random,
    }
}
