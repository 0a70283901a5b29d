/*
 * Twelve level states, from Running and Win through loading, stats, choices, start and LevelNone.
 */
namespace ThirtySevenDaysToDie.Levels
{
    public enum LevelState
    {
        Running,
        Win,
        SavingGameAfterGameLoss,
        Pause,
        PreparedToLoad,
        Loading,
        GameStats,
        GameOver,
        Choice,
        ChoiceMade,
        ToStart,
        LevelNone,
    }
}
