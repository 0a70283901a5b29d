/*
 * Tests of the save rules, each run inside WithStorageDevice, which points XNA_STORAGE_ROOT at a
 * fresh temp folder, attaches a new storage component to the started game, and in its finally puts
 * back the previous storage, the old variable value and removes the folder. The two player tests
 * turn Guide.SimulateTrialMode off and set it back to true in a finally, so later tests again see
 * a trial copy. PlayerManager saves go into the CONTAINER folder under that root.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using ThirtySevenDaysToDie.GamePlay;
using Xunit;

namespace ThirtySevenDaysToDie.Tests
{
    /// <summary>
    /// The rules the saves rest on, through the stand-ins of stubs/GamerServices and stubs/Storage:
    /// an unpaid copy writes no campaign save until the test itself switches the trial off, and
    /// a campaign save and the settings written through the storage container read back.
    /// </summary>
    public class XboxServicesTests
    {
        /// <summary>
        /// The folder under the storage root that saves land in; the trial test expects Tester.xml
        /// directly inside it.
        /// </summary>
        const string CONTAINER = "37 Days to Die Data";

        /// <summary>
        /// Runs body with the game's storage device chosen in a fresh folder, as the game chooses
        /// it at start-up.
        /// </summary>
        static void WithStorageDevice(Action<string> body)
        {
            string root = Path.Combine(Path.GetTempPath(), "37days-saves-" + Guid.NewGuid());
            // Kept so the finally can restore it, since the environment is shared by every test in
            // the process.
            string oldRoot = Environment.GetEnvironmentVariable("XNA_STORAGE_ROOT");
            Game game = GameDriver.Start();
            Highscores2.Storage oldStorage = GlobalData.Storage;
            // Set before Attach and StartLoading so the device they choose lies in the fresh root.
            Environment.SetEnvironmentVariable("XNA_STORAGE_ROOT", root);
            try
            {
                GlobalData.Storage = Highscores2.Storage.Attach(game, true, CONTAINER);
                GlobalData.Storage.StartLoading();
                // One Update with a zero GameTime drives the loading before body runs.
                GlobalData.Storage.Update(new GameTime());
                body(root);
            }
            finally
            {
                // Removing the component stops the game from updating a storage whose folder is
                // about to be deleted.
                game.Components.Remove(GlobalData.Storage);
                GlobalData.Storage = Highscores2.Storage.Instance = oldStorage;
                Environment.SetEnvironmentVariable("XNA_STORAGE_ROOT", oldRoot);
                // The folder may not exist if body wrote nothing.
                if (Directory.Exists(root))
                    Directory.Delete(root, true);
            }
        }

        [Fact]
        public void TrialCopyWritesNoCampaignSaveUntilTheTestSwitchesTheTrialOff()
        {
            WithStorageDevice(root =>
            {
                string[] names = { "Tester" };
                string save = Path.Combine(root, CONTAINER, "Tester.xml");
                PlayerManager players = new PlayerManager();

                players.CreateNew(names);
                Assert.False(File.Exists(save));
                // No file was written, so loading the same names fails.
                Assert.False(players.Load(names, false));

                // The try/finally puts trial mode back even when an assert fails.
                Guide.SimulateTrialMode = false;
                try
                {
                    players.CreateNew(names);
                    Assert.True(File.Exists(save));
                }
                finally
                {
                    Guide.SimulateTrialMode = true;
                }
            });
        }

        [Fact]
        public void CheckpointSavedThroughTheContainerLoadsBack()
        {
            WithStorageDevice(root =>
            {
                string[] names = { "Tester", "Guest" };
                Guide.SimulateTrialMode = false;
                try
                {
                    PlayerManager players = new PlayerManager();
                    players.CreateNew(names);
                    players.PlayerData.Checkpoint = 3;
                    players.PlayerData.Continues = 2;
                    // Score[1] is the second name's entry; distinct numbers show any mix-up
                    // between fields.
                    players.PlayerData.Score[1] = 1234;
                    Assert.True(players.Save());

                    PlayerManager loaded = new PlayerManager();
                    Assert.True(loaded.Load(names, false));
                    Assert.Equal(names, loaded.PlayerData.Name);
                    Assert.Equal(3, loaded.PlayerData.Checkpoint);
                    Assert.Equal(2, loaded.PlayerData.Continues);
                    Assert.Equal(1234, loaded.PlayerData.Score[1]);
                }
                finally
                {
                    Guide.SimulateTrialMode = true;
                }
            });
        }

        [Fact]
        public void SettingsSavedThroughTheContainerLoadBack()
        {
            WithStorageDevice(root =>
            {
                GameSettings settings = GameSettings.GetInstance();
                // The settings object is shared, so its values are kept and written back in the
                // finally.
                int music = settings.MusicVolume, sound = settings.SoundVolume;
                bool split = settings.SplitScreen;
                try
                {
                    settings.MusicVolume = 17;
                    settings.SoundVolume = 42;
                    settings.SplitScreen = true;
                    GameSettings.Save();
                    // Overwriting proves that Load brings back the saved values rather than
                    // leaving them in place.
                    settings.MusicVolume = 99;
                    settings.SoundVolume = 99;
                    settings.SplitScreen = false;

                    GameSettings.Load();
                    // Read through GetInstance again, so the check holds whether Load fills the
                    // old object or supplies a new one.
                    Assert.Equal(17, GameSettings.GetInstance().MusicVolume);
                    Assert.Equal(42, GameSettings.GetInstance().SoundVolume);
                    Assert.True(GameSettings.GetInstance().SplitScreen);
                }
                finally
                {
                    GameSettings.GetInstance().MusicVolume = music;
                    GameSettings.GetInstance().SoundVolume = sound;
                    GameSettings.GetInstance().SplitScreen = split;
                }
            });
        }
    }
}
