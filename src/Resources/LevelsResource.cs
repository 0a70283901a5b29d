/*
 * Loads the ordered list of level headers for one difficulty from an XML file and keeps it on a
 * lazily created single instance. Load must run before DATA is read, and each call replaces the
 * list. LevelHeader is the serialized record for one level.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace ThirtySevenDaysToDie.Resources {
    public class LevelsResource {
        private static LevelsResource instance_;
        public List<LevelHeader> DATA;

        public void Load(Difficulty difficulty) {
            // The file name comes from the enum member's name, so renaming a Difficulty member
            // also requires renaming its LevelSequence file.
            Stream stream = new FileStream(String.Format("Common_Content/Resources/LevelSequence{0}.xml", difficulty.ToString()), FileMode.Open, FileAccess.Read);
            XmlSerializer serializer = new XmlSerializer(typeof(List<LevelHeader>));
            // For a List<LevelHeader>, XmlSerializer expects the root element ArrayOfLevelHeader.
            DATA = (List<LevelHeader>)serializer.Deserialize(stream);
            stream.Close();
        }

        /// <summary>
        /// Created on first access. Every later access returns the same object.
        /// </summary>
        public static LevelsResource getInstance {
            get {
                if(instance_ == null) {
                    instance_ = new LevelsResource();
                }

                return instance_;
            }
        }
    }

    public class LevelHeader {
        public string Name;
        public bool IsCheckpoint;
        public int[] ComicStart;
        public int[] ComicEnd;
        public bool IsStoryBranch;
        public string WikiName;

        /// <summary>
        /// XmlSerializer needs this parameterless constructor. Fields absent from the file keep
        /// their defaults, so WikiName stays null rather than empty.
        /// </summary>
        public LevelHeader() {
        }

        public LevelHeader(string name, bool isCheckpoint, int[] comicStart, int[] comicEnd, bool isStoryBranch) {
            this.Name = name;
            this.IsCheckpoint = isCheckpoint;
            this.ComicStart = comicStart;
            this.ComicEnd = comicEnd;
            this.IsStoryBranch = isStoryBranch;
            this.WikiName = "";
        }
    }
}
