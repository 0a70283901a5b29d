/*
 * Target selection rule: pick the closest target or a random one.
 */
namespace ThirtySevenDaysToDie.Objects.Components
{
    public enum TargetSelection
    {
        Closest,
        Random,
    }
}
