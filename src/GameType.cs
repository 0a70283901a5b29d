/*
 * Distinguishes a single-player game from a multiplayer one.
 */
namespace ThirtySevenDaysToDie
{
    public enum GameType
    {
        Single,
        Multiplayer
    }
}
