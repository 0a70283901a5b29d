namespace ThirtySevenDaysToDie.Objects.Particles
{
    /// <summary>
    /// The slots of LevelData.ParticleSystems, in the order LevelData builds them. Slots 7, 10 and
    /// 11 get their pixel texture and ranges in LevelData.Reset.
    /// </summary>
    public enum ParticleSystemSlot
    {
        Blood = 0,
        ExplosionSmoke = 1,
        Explosion = 2,
        AmbientSmokePlume = 3,
        ClusterExplosion = 4,
        SmokePlume = 5,
        PlayerTrace = 6,
        PixelSmokePlume = 7,
        SmallExplosion = 8,
        PixelDust = 9,
        SmallPixelExplosion = 10,
        PixelExplosion = 11
    }
}
