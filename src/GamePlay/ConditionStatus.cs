/*
 * Tracks a condition as in progress, satisfied, failed or marked for deletion.
 */
namespace ThirtySevenDaysToDie.GamePlay
{
    public enum ConditionStatus
    {
        InProgress,
        Satisfied,
        Failed,
        MarkedForDeletion,
    }
}
