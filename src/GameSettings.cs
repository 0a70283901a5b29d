/*
 * Keeps one shared set of player settings and stores it as GameSettings.xml in a storage
 * container. Load and Save each open the container, return without doing anything if no storage
 * device is present or connected, and dispose the container when done. XmlSerializer writes and
 * reads the public fields, and the constructor's defaults apply when there is no file yet or the
 * file cannot be read.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;
using System.Xml.Serialization;
using Highscores2;

namespace ThirtySevenDaysToDie
{
    public class GameSettings
    {
        private static GameSettings instance_ = null;

        public int SoundVolume;
        public int MusicVolume;
        public int SafeX, SafeY;
        public bool SplitScreen;

        // constructor
        public GameSettings()
        {
            this.SoundVolume = 100;
            this.MusicVolume = 50;
            this.SafeX = 32;
            this.SafeY = 18;
            this.SplitScreen = false;
        }

        private static StorageContainer container_;

        private static bool OpenContainer()
        {
            if (GlobalData.Storage.StorageDevice == null)
                return false;

            if (!GlobalData.Storage.StorageDevice.IsConnected)
                return false; 

            container_ = Storage.OpenContainer(GlobalData.Storage.StorageDevice, "37 Days to Die Data");
            return true;
        }

        public static void Load()
        {
            if (!OpenContainer())
                return;

            // If there is no saved file, the current instance is kept unchanged.
            if (!container_.FileExists("GameSettings.xml"))
            {
                container_.Dispose();
                return;
            }

            GameSettings data = GetInstance();
            Stream stream = container_.OpenFile("GameSettings.xml", FileMode.Open);
            XmlSerializer serializer = new XmlSerializer(typeof(GameSettings));

            try
            {
                data = (GameSettings)serializer.Deserialize(stream);
            }
            catch (Exception) // corrupted storage.
            {
                stream.Close();
                container_.DeleteFile("GameSettings.xml");
                data = new GameSettings();
            }

            stream.Close();
            container_.Dispose();
            instance_ = data;
        }

        public static void Save()
        {
            if (!OpenContainer())
                return;

            // FileMode.Create replaces any earlier settings file.
            Stream stream = container_.OpenFile("GameSettings.xml", FileMode.Create);
            XmlSerializer serializer = new XmlSerializer(typeof(GameSettings));

            serializer.Serialize(stream, GetInstance());
            stream.Close();
            container_.Dispose();
        }

        /// <summary>
        /// Creates the default settings on first use, so callers always get an instance, even
        /// before Load has run or when storage is unavailable.
        /// </summary>
        public static GameSettings GetInstance()
        {
            if (instance_ == null)
            {
                instance_ = new GameSettings();
            }

            return instance_;
        }
    }
}
