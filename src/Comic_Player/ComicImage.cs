/*
 * Builds an image comic object from a content path: its file name is the text after the last
 * backslash, its object name is that file name up to the first dot, and it starts at (640, 360)
 * with no rotation.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ThirtySevenDaysToDie.Comic_Player
{
    public class ComicImage : ComicObject
    {
        public ComicImage() { }

        public ComicImage(string filename)
        {
            Initialize();
            string[] strings = filename.Split("\\".ToCharArray());
            FileName = strings[strings.Length - 1];
            ObjectName = FileName.Split(".".ToCharArray())[0];
            ObjectImage = GlobalData.ContentManager.Load<Texture2D>(filename);
            ObjectType = ComicObjectType.Image;
            CurrentPosition = new Vector2(640, 360);
            CurrentRotation = 0.0f;
        }
    }
}
