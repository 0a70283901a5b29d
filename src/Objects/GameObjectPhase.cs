/*
 * Object phases: p1, p2 and p3, followed by dying and dead.
 */
namespace ThirtySevenDaysToDie.Objects
{
    public enum GameObjectPhase
    {
        p1,
        p2,
        p3,
        dying,
        dead,
    }
}
