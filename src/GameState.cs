/*
 * Three overall game states: running, paused or none.
 */
namespace ThirtySevenDaysToDie
{
    public enum GameState
    {
        GameRunning,
        GamePaused,
        GameNone
    }
}
