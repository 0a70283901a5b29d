/*
 * Makes a comic sound object from a content path. It seeds the default two-point path, loads the
 * SoundEffect through the shared ContentManager and derives FileName and ObjectName from the path.
 * The sound is excluded from XML.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace ThirtySevenDaysToDie.Comic_Player
{
    public class ComicSound : ComicObject
    {
        private SoundEffect theSound;

        [XmlIgnore]
        public SoundEffect Sound
        {
            get { return theSound; }
            set { theSound = value; }
        }

        /// <summary>
        /// Parameterless constructor used by XmlSerializer, which needs one.
        /// </summary>
        public ComicSound()
        {
        }

        public ComicSound(string filename, int numberSoundObjectsOnscreen)
        {
            Initialize();

            theSound = GlobalData.ContentManager.Load<SoundEffect>(filename);
            // The file name is the last backslash segment and the object name is the text before
            // its first dot. For example, "Sfx\\boom.wav" gives "boom.wav" and "boom".
            string[] filenames = filename.Split("\\".ToCharArray());
            FileName = filenames[filenames.Length - 1];
            ObjectName = FileName.Split(".".ToCharArray())[0];
            ObjectType = ComicObjectType.Sound;
        }

        private void PlaySound()
        {
            if (theSound != null)
            {
                theSound.Play();
            }
        }
    }
}
