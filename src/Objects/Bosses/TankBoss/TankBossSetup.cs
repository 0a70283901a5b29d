/*
 * Two tank boss setups: the standard one and a mini one.
 */
namespace ThirtySevenDaysToDie.Objects.Bosses.TankBoss
{
    public enum TankBossSetup
    {
        standard,
        mini,
    }
}
