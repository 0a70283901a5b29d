// Replacement for the outside highscore library Highscores2 (not served by any registry): a small
// stand-in written from this game's callers, with only the members they use. The highscore tables
// are kept in memory and saved for real, as Highscores.xml (XmlSerializer, an array of Highscore)
// in the named container of the chosen Microsoft.Xna.Framework.Storage device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;

namespace Highscores2
{
    /// <summary>
    /// The game's storage device and its highscore tables. Attached to the game as a component:
    /// the device chooser is started by StartLoading or ReselectStorage, and its answer is taken in
    /// Update, on the game thread, where the tables are read and the events raised.
    /// </summary>
    public class Storage : GameComponent
    {
        const string FILE_NAME = "Highscores.xml";

        public delegate void StorageSelected(bool deviceSelected);

        public static Storage Instance;

        /// <summary>
        /// Flags kept here for the game, which sets and reads them; the library only sets
        /// StorageEnabled from Attach.
        /// </summary>
        public static bool StorageEnabled;
        public static bool SelectingStorage;
        public static bool SavingHighscores;

        /// <summary>
        /// Raised when a device choice ends, chosen or not.
        /// </summary>
        public static event StorageSelected OnStorageSelected;
        /// <summary>
        /// Raised, before OnStorageSelected, when the choice ends without a device.
        /// </summary>
        public static event EventHandler UserRefusedStorage;

        public event EventHandler HighscoresChanged;
        /// <summary>
        /// Raised when an added score is the best of its table.
        /// </summary>
        public event HighscoreEventHandler NewHighscoreFound;

        string containerName_;
        StorageDevice device_;
        IAsyncResult selecting_;
        bool hasLoaded_;
        /// <summary>
        /// All tables in one list, best score first; an equal score goes below the older one.
        /// </summary>
        List<Highscore> highscores_ = new List<Highscore>();
        XmlSerializer serializer_ = new XmlSerializer(typeof(Highscore[]));

        private Storage(Game game, string containerName) : base(game)
        {
            containerName_ = containerName;
        }

        /// <summary>
        /// Makes the one instance, adds it to the game's components and sets StorageEnabled.
        /// </summary>
        public static Storage Attach(Game game, bool storageEnabled, string containerName)
        {
            Instance = new Storage(game, containerName);
            StorageEnabled = storageEnabled;
            game.Components.Add(Instance);
            return Instance;
        }

        /// <summary>
        /// The chosen device, or null before one is chosen or after the choice was refused.
        /// </summary>
        public StorageDevice StorageDevice
        {
            get { return device_; }
        }

        /// <summary>
        /// True once the tables were read from a chosen device.
        /// </summary>
        public bool HasLoaded
        {
            get { return hasLoaded_; }
        }

        /// <summary>
        /// Starts choosing the device the tables are read from.
        /// </summary>
        public void StartLoading()
        {
            ReselectStorage();
        }

        /// <summary>
        /// Starts choosing a device again, unless a choice is already under way; the tables are
        /// then read again from the new device.
        /// </summary>
        public void ReselectStorage()
        {
            if (selecting_ == null)
                selecting_ = StorageDevice.BeginShowSelector(null, null);
        }

        public override void Update(GameTime gameTime)
        {
            if (selecting_ != null && selecting_.IsCompleted)
            {
                device_ = StorageDevice.EndShowSelector(selecting_);
                selecting_ = null;
                if (device_ != null)
                    Load();
                else
                {
                    hasLoaded_ = false;
                    if (UserRefusedStorage != null)
                        UserRefusedStorage(this, EventArgs.Empty);
                }
                if (OnStorageSelected != null)
                    OnStorageSelected(device_ != null);
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Opens a container of the device and waits until it is open.
        /// </summary>
        public static StorageContainer OpenContainer(StorageDevice device, string containerName)
        {
            IAsyncResult result = device.BeginOpenContainer(containerName, null, null);
            result.AsyncWaitHandle.WaitOne();
            StorageContainer container = device.EndOpenContainer(result);
            result.AsyncWaitHandle.Close();
            return container;
        }

        /// <summary>
        /// Puts the score in its place in its table and, when save is set, writes the tables to
        /// the device. Returns false, leaving the tables as they were, when the write cannot be
        /// done (no device, device gone, or a file error).
        /// </summary>
        public bool AddHighscore(Highscore highscore, bool save)
        {
            int rank = 0;
            while (rank < highscores_.Count && highscores_[rank].Score >= highscore.Score)
                rank++;
            highscores_.Insert(rank, highscore);
            if (save && !Save())
            {
                highscores_.RemoveAt(rank);
                return false;
            }

            bool best = true;
            for (int i = 0; i < rank; i++)
                if (highscores_[i].Gametype == highscore.Gametype)
                    best = false;
            if (best && NewHighscoreFound != null)
                NewHighscoreFound(this, new HighscoreEventArgs(highscore));
            if (HighscoresChanged != null)
                HighscoresChanged(this, EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// The table of one game type, best first; with a gamertag, only that player's entries.
        /// </summary>
        public Highscore[] QueryHighscores(string gamertag, string gametype)
        {
            List<Highscore> table = new List<Highscore>();
            foreach (Highscore h in highscores_)
                if (h.Gametype == gametype && (gamertag == null || h.Gamertag == gamertag))
                    table.Add(h);
            return table.ToArray();
        }

        void Load()
        {
            highscores_.Clear();
            StorageContainer container = OpenContainer(device_, containerName_);
            if (container.FileExists(FILE_NAME))
            {
                using (Stream stream = container.OpenFile(FILE_NAME, FileMode.Open))
                    highscores_.AddRange((Highscore[])serializer_.Deserialize(stream));
            }
            container.Dispose();
            hasLoaded_ = true;
            if (HighscoresChanged != null)
                HighscoresChanged(this, EventArgs.Empty);
        }

        bool Save()
        {
            if (device_ == null || !device_.IsConnected)
                return false;
            try
            {
                StorageContainer container = OpenContainer(device_, containerName_);
                using (Stream stream = container.CreateFile(FILE_NAME))
                    serializer_.Serialize(stream, highscores_.ToArray());
                container.Dispose();
            }
            catch (IOException)
            {
                return false;
            }
            return true;
        }
    }
}
