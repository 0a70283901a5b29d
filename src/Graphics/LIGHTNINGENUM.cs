namespace ThirtySevenDaysToDie.Graphics
{
    /// <summary>
    /// First of the three lightning descriptors of each laser colour (beam, warning bolt,
    /// charging bolt), as the mothership lays them out.
    /// </summary>
    public enum LIGHTNINGENUM
    {
        YELLOW = 0,
        RED = 3,
        BLUE = 6
    }
}
