/*
 * Five floating text kinds: score, lives, bombs, weap and mult.
 */
namespace ThirtySevenDaysToDie.Objects.Effect_Objects
{
    public enum FloatingTextType
    {
        score,
        lives,
        bombs,
        weap,
        mult,
    }
}
