/*
 * Condition kinds, with None and then a Satisfied and a Failed variant for each of eight measures:
 * timer, kill count, rescue, named kill, score, enemies alive, color changes and kill type.
 */
namespace ThirtySevenDaysToDie.GamePlay
{
    public enum ConditionType
    {
        None,
        TimerSatisfied,
        TimerFailed,
        KillCountSatisfied,
        KillCountFailed,
        RescueSatisfied,
        RescueFailed,
        KillNamedSatisfied,
        KillNamedFailed,
        ScoreSatisfied,
        ScoreFailed,
        EnemiesAliveSatisfied,
        EnemiesAliveFailed,
        ColorChangesSatisfied,
        ColorChangesFailed,
        KillTypeSatisfied,
        KillTypeFailed,
    }
}
