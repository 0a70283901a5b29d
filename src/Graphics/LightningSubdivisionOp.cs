/*
 * Lightning subdivision step: jitter only, or jitter and fork.
 */
namespace ThirtySevenDaysToDie.Graphics
{
    public enum LightningSubdivisionOp
    {
        Jitter,
        JitterAndFork
    }
}
