/*
 * Tells whether a comic object is an image or a sound.
 */
namespace ThirtySevenDaysToDie.Comic_Player
{
    public enum ComicObjectType
    {
        Image,
		Sound,
    }
}
