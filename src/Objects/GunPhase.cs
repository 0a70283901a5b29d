/*
 * Two gun phases: on cooldown or firing.
 */
namespace ThirtySevenDaysToDie.Objects
{
    public enum GunPhase
    {
        onCoolDown,
        firing,
    }
}
