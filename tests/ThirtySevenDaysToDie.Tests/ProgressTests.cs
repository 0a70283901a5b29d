using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Highscores2;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using ThirtySevenDaysToDie.Camera;
using ThirtySevenDaysToDie.GamePlay;
using ThirtySevenDaysToDie.Menus;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.UI;
using Xunit;
using MessageBox = ThirtySevenDaysToDie.Menus.MessageBox;

namespace ThirtySevenDaysToDie.Tests
{
    /// <summary>
    /// Through the real game started by GameDriver, played with pad
    /// one's keys (d-pad 1/2/3/4, A = Space, B = Escape), then the rules they rest on. Saves go to
    /// a fresh storage folder (XNA_STORAGE_ROOT), chosen the way Options, Select Storage chooses
    /// one. Saving, loading, high scores and unlocking are tried with the trial switched off by
    /// the test itself.
    /// </summary>
    public class ProgressTests : IDisposable
    {
        const string CONTAINER = "37 Days to Die Data";

        string root_;
        readonly string oldRoot_ = Environment.GetEnvironmentVariable("XNA_STORAGE_ROOT");

        /// <summary>
        /// Brings the game to its main menu from wherever the tests before left it.
        /// </summary>
        public ProgressTests()
        {
            GameDriver.PastTheStart();
            GlobalData.MenuManager.menu_OnChooseMenuOption(new MenuOption(new string[] { "MAIN2" }), 0);
            GlobalData.GameType = GameType.Single;
            GameDriver.Frames(2);
            Assert.Equal("Main", GlobalData.MenuManager.ActiveMenu.Name);
        }

        public void Dispose()
        {
            Guide.SimulateTrialMode = true;
            GlobalData.GameManager.autoNext_ = false;
            MessageBox.IsVisible = false;
            Menu.IsInputLocked = false;
            if (!GameData.IsLoading)
                GlobalData.MenuManager.menu_OnChooseMenuOption(new MenuOption(new string[] { "MAIN2" }), 0);
            if (root_ != null)
            {
                Environment.SetEnvironmentVariable("XNA_STORAGE_ROOT", oldRoot_);
                GlobalData.Storage.ReselectStorage();
                GameDriver.Frames(2);
                Directory.Delete(root_, true);
            }
        }

        /// <summary>
        /// Points the storage stand-in at a fresh folder and has the game choose its device again.
        /// </summary>
        void NewStorageFolder()
        {
            root_ = Path.Combine(Path.GetTempPath(), "37days-progress-" + Guid.NewGuid());
            Environment.SetEnvironmentVariable("XNA_STORAGE_ROOT", root_);
            GlobalData.Storage.ReselectStorage();
            GameDriver.Frames(2);
        }

        string SaveFile(string name)
        {
            return Path.Combine(root_, CONTAINER, name);
        }

        /// <summary>
        /// Presses B (Escape) until the active menu is left; a menu takes no input while its
        /// options fade in.
        /// </summary>
        static void PressB()
        {
            Menu menu = GlobalData.MenuManager.ActiveMenu;
            Assert.True(GameDriver.FramesUntil(() => { GameDriver.Press(Keys.Escape); return GlobalData.MenuManager.ActiveMenu != menu; }, 400));
        }

        /// <summary>
        /// Answers the message box shown with a button (A = Space, B = Escape); the box takes no
        /// input for a moment after it opens.
        /// </summary>
        static void Answer(Keys key)
        {
            Assert.True(MessageBox.IsVisible);
            Assert.True(GameDriver.FramesUntil(() => { GameDriver.Press(key); return !MessageBox.IsVisible; }, 100));
        }

        static SignedInGamer PlayerOne
        {
            get { return Gamer.SignedInGamers[LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One)]; }
        }

        /// <summary>
        /// Signs a profile in on pad one as a player does if none is yet: the sign-in option, then
        /// A on the prompt.
        /// </summary>
        static void SignInPlayerOne()
        {
            GlobalData.MenuManager.menu_OnChooseMenuOption(new MenuOption(new string[] { "SIGNIN1" }), 0);
            if (MessageBox.IsVisible)
                Answer(Keys.Space);
            Assert.NotNull(PlayerOne);
            GameDriver.Frames(2);
        }

        /// <summary>
        /// Runs the game with its own autopilot (autoNext_: each level is won as its countdown
        /// ends, dialogs, comics and loading screens go on by themselves) until the condition holds.
        /// </summary>
        static void Autopilot(Func<bool> condition, int maxFrames)
        {
            GlobalData.GameManager.autoNext_ = true;
            Assert.True(GameDriver.FramesUntil(condition, maxFrames));
            GlobalData.GameManager.autoNext_ = false;
        }

        [Fact]
        public void ReachingACheckpointSavesAndLoadGameContinuesFromIt()
        {
            NewStorageFolder();
            SignInPlayerOne();
            string save = SaveFile(PlayerManager.CreateFileName(new[] { PlayerOne.Gamertag }));

            // In the trial Load Game stays closed.
            GameDriver.Choose("1 Player");
            GameDriver.Frames(2);
            Assert.Equal(MenuOptionState.Disabled, GlobalData.MenuManager.ActiveMenu.MenuOptions["Load Game"].MState);
            PressB();

            Guide.SimulateTrialMode = false;
            PlayerManager.TryBuying = true;
            GameDriver.Choose("1 Player");
            GameDriver.Choose("New Campaign");
            GameDriver.Choose("Easy");
            // Arena_1 is won; the next level, Arena_2_tankBoss, is Easy's checkpoint: reaching it
            // saves the campaign.
            Autopilot(() => File.Exists(save) && File.ReadAllText(save).Contains("<Checkpoint>1</Checkpoint>"), 1500);
            PlayerData saved;
            using (Stream s = File.OpenRead(save))
                saved = (PlayerData)new System.Xml.Serialization.XmlSerializer(typeof(PlayerData)).Deserialize(s);
            Assert.Equal(Difficulty.Easy, saved.Difficulty);
            Assert.Equal(GlobalData.PlayerManager.PlayerData.Score, saved.Score);

            // The player goes on into Arena_2 and leaves it for the main menu (pause, Main Menu).
            Autopilot(() => GlobalData.GameManager.LevelName == "Arena_2_tankBoss" && GameData.LEVEL != null && !GameData.IsLoading, 1500);
            GlobalData.MenuManager.menu_OnChooseMenuOption(new MenuOption(new string[] { "MAIN2" }), 0);
            object left = GameData.LEVEL;

            // 1 Player, Load Game lists the save; choosing it continues at the checkpoint level.
            GameDriver.Choose("1 Player");
            GameDriver.Choose("Load Game");
            Assert.Equal("Checkpoints", GlobalData.MenuManager.ActiveMenu.Name);
            Assert.Equal(new[] { PlayerOne.Gamertag, "Back" }, GlobalData.MenuManager.ActiveMenu.MenuOptions.Keys);
            GameDriver.Choose(PlayerOne.Gamertag);
            Autopilot(() => GameData.LEVEL != null && GameData.LEVEL != left && !GameData.IsLoading, 1500);
            Assert.Equal("Arena_2_tankBoss", GlobalData.GameManager.LevelName);
            Assert.Equal(Difficulty.Easy, GlobalData.GameManager.Difficulty);
            Assert.Equal(saved.Score, GlobalData.PlayerManager.PlayerData.Score);
        }

        [Fact]
        public void FinishingTheLastLevelSavesTheScoreAndUnlocksTheDifficultysImage()
        {
            NewStorageFolder();
            SignInPlayerOne();
            Guide.SimulateTrialMode = false;
            PlayerManager.TryBuying = true;
            // A campaign saved at Easy's last level, Arena_4_mothership (its index 3).
            PlayerManager players = GlobalData.PlayerManager;
            players.CreateNew(new[] { PlayerOne.Gamertag });
            players.PlayerData.Checkpoint = 3;
            Assert.True(players.Save());

            GameDriver.Choose("1 Player");
            GameDriver.Choose("Load Game");
            GameDriver.Choose(PlayerOne.Gamertag);
            Autopilot(() => GlobalData.GlobalState == GlobalState.Menu && GlobalData.MenuManager.ActiveMenu.Name == "Credits", 2000);

            // The game's end: the score is saved in Easy's table, with the level reached, and
            // Easy's image is unlocked.
            Answer(Keys.Space);
            Highscore score = Assert.Single(Storage.Instance.QueryHighscores(null, "STORY Easy"));
            Assert.Equal(PlayerOne.Gamertag, score.Gamertag);
            Assert.Equal(4, score.Statistic);
            Assert.Contains("<Gamertag>" + PlayerOne.Gamertag + "</Gamertag>", File.ReadAllText(SaveFile("Highscores.xml")));
            GameProgressData progress;
            using (Stream s = File.OpenRead(SaveFile("GameProgressData.xml")))
                progress = (GameProgressData)new System.Xml.Serialization.XmlSerializer(typeof(GameProgressData)).Deserialize(s);
            Assert.True(progress.UnlockEasy);
            Assert.False(progress.UnlockNormal || progress.UnlockHard);

            // High Scores shows the new entry in the Campaign Easy table; B closes it.
            GameDriver.Choose("Thanks for playing!");
            GameDriver.Choose("High Scores");
            GameDriver.Choose("Show Highscores");
            FieldInfo visible = typeof(HighscoresViewer).GetField("visible_", BindingFlags.NonPublic | BindingFlags.Static);
            Assert.True((bool)visible.GetValue(null));
            IList tabs = (IList)typeof(HighscoresViewer).GetField("sts_", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Assert.Equal("Campaign Easy", typeof(ScoreTab).GetField("label_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tabs[0]));
            Assert.Contains(score, (Highscore[])typeof(ScoreTab).GetField("data_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tabs[0]));
            // The viewer reads B once its tab has opened.
            Assert.True(GameDriver.FramesUntil(() => { GameDriver.Press(Keys.Escape); return !(bool)visible.GetValue(null); }, 100));
            PressB();

            // Unlockables: Easy's image is open and shows, the others stay locked.
            GameDriver.Choose("Unlockables");
            Menu unlockables = GlobalData.MenuManager.ActiveMenu;
            FieldInfo display = typeof(UnlockableMenu).GetField("uD_", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.Equal(MenuOptionState.Normal, unlockables.MenuOptions["Julie"].MState);
            Assert.Equal(MenuOptionState.Locked, unlockables.MenuOptions["Kim"].MState);
            Assert.Equal(MenuOptionState.Locked, unlockables.MenuOptions["Kim and Julie"].MState);
            GameDriver.Choose("Kim");
            Assert.Null(display.GetValue(unlockables));
            GameDriver.Choose("Julie");
            Assert.NotNull(display.GetValue(unlockables));
            GameDriver.Press(Keys.Escape);
            Assert.Null(display.GetValue(unlockables));
        }

        [Fact]
        public void OptionsChangeWhatPlaysMoveTheEdgesAndAreSavedWhereStorageWasSelected()
        {
            float music = SongsResource.Volume, sound = SoundsResource.Volume;
            Vector2 safeArea = UIData.SAFEAREA;
            try
            {
                GameDriver.Choose("Options");
                // Storage chosen again: the device is now the new folder.
                root_ = Path.Combine(Path.GetTempPath(), "37days-progress-" + Guid.NewGuid());
                Environment.SetEnvironmentVariable("XNA_STORAGE_ROOT", root_);
                GameDriver.Select("Select Storage");
                GameDriver.Press(Keys.Space);
                Assert.True(Directory.Exists(Path.Combine(root_, CONTAINER)));

                // Music: d-pad right raises the volume of the song playing.
                GameDriver.Select("Music Vol: ");
                SongsResource.Volume = 0.5f;
                HoldUntil(Keys.D4, () => SongsResource.Volume > 0.5f);
                Assert.InRange(SongsResource.Volume, 0.51f, 0.9f);
                Assert.Equal(SongsStatus.Active, SongsResource.Status);
                Assert.Equal(SongsResource.Volume, MediaPlayer.Volume);

                // Sound: d-pad left lowers the XACT volume, so a cue plays quieter.
                GameDriver.Select("Sound Vol: ");
                SoundsResource.Volume = 1f;
                float loud = PlayedCueVolume();
                HoldUntil(Keys.D3, () => SoundsResource.Volume < 1f);
                Assert.InRange(SoundsResource.Volume, 0.5f, 0.99f);
                Assert.InRange(PlayedCueVolume(), loud * SoundsResource.Volume * 0.9f, loud * SoundsResource.Volume * 1.1f);

                // Safe area: d-pad right on X moves the edges inward.
                GameDriver.Choose("Safe Area");
                Assert.Equal("SafeArea", GlobalData.MenuManager.ActiveMenu.Name);
                Rectangle edge = UIData.TSAEDGE_REC_LT;
                HoldUntil(Keys.D4, () => (int)UIData.SAFEAREA.X > (int)safeArea.X);
                Assert.Equal((int)UIData.SAFEAREA.X, UIData.TSAEDGE_REC_LT.X);
                Assert.True(UIData.TSAEDGE_REC_LT.X > edge.X);

                // Back from each menu saves; the file is in the folder selected above.
                GameDriver.Choose("Back");
                GameDriver.Choose("Back");
                Assert.Equal("Main", GlobalData.MenuManager.ActiveMenu.Name);
                GameSettings saved;
                using (Stream s = File.OpenRead(SaveFile("GameSettings.xml")))
                    saved = (GameSettings)new System.Xml.Serialization.XmlSerializer(typeof(GameSettings)).Deserialize(s);
                Assert.Equal((int)Math.Round(SongsResource.Volume * 100), saved.MusicVolume);
                Assert.Equal((int)Math.Round(SoundsResource.Volume * 100), saved.SoundVolume);
                Assert.Equal((int)UIData.SAFEAREA.X, saved.SafeX);

                // Read back as the start reads it.
                GameSettings.GetInstance().MusicVolume = 1;
                GameSettings.Load();
                Assert.Equal(saved.MusicVolume, GameSettings.GetInstance().MusicVolume);
                Assert.Equal(saved.SafeX, GameSettings.GetInstance().SafeX);
            }
            finally
            {
                SongsResource.Volume = music;
                SoundsResource.Volume = sound;
                UIData.SAFEAREA = safeArea;
                UIData.ResizeMenus();
                UIData.ResizeUI();
            }
        }

        /// <summary>
        /// Holds a key until the condition holds (a held d-pad steps a setting on each update).
        /// </summary>
        static void HoldUntil(Keys key, Func<bool> condition)
        {
            GameDriver.Hold(key);
            Assert.True(GameDriver.FramesUntil(condition, 60));
            GameDriver.Release(key);
            GameDriver.Frames(2);
        }

        /// <summary>
        /// Plays the options menu's sample cue through the game's sound bank and returns the volume
        /// its sound is played at.
        /// </summary>
        static float PlayedCueVolume()
        {
            SoundBank bank = (SoundBank)typeof(SoundsResource).GetField("sb_", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Cue cue = bank.GetCue(SoundsList.ONE);
            cue.Play();
            object sound = typeof(Cue).GetField("_curSound", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cue);
            SoundEffectInstance wave = (SoundEffectInstance)sound.GetType().GetField("_wave", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sound);
            float volume = wave.Volume;
            cue.Stop(AudioStopOptions.Immediate);
            return volume;
        }

        [Fact]
        public void HowToPlayOverlayClosesOnBAndCreditsShow()
        {
            FieldInfo overlay = typeof(MainMenu).GetField("hD_", BindingFlags.NonPublic | BindingFlags.Instance);
            Menu main = GlobalData.MenuManager.ActiveMenu;
            GameDriver.Choose("How to Play");
            Assert.NotNull(overlay.GetValue(main));
            Assert.True(Menu.IsInputLocked);

            GameDriver.Press(Keys.Escape);
            Assert.Null(overlay.GetValue(main));
            Assert.False(Menu.IsInputLocked);
            Assert.Same(main, GlobalData.MenuManager.ActiveMenu);

            GameDriver.Choose("Credits");
            Assert.Equal("Credits", GlobalData.MenuManager.ActiveMenu.Name);
            PressB();
            Assert.Same(main, GlobalData.MenuManager.ActiveMenu);
        }

        [Fact]
        public void SignInShowsTheProfileNameAndBuyingKeepsTheTrial()
        {
            // The stand-in has no sign-out: the test starts with nobody signed in and puts the
            // profiles back at its end.
            IList signedIn = (IList)typeof(Gamer).GetField("signedIn_", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            object[] before = signedIn.Cast<object>().ToArray();
            signedIn.Clear();
            try
            {
                // Play as Guest on the sign-in prompt.
                GlobalData.MenuManager.menu_OnChooseMenuOption(new MenuOption(new string[] { "SIGNIN1" }), 0);
                Answer(Keys.Escape);
                Assert.Equal("Guest", UIData.MAINPLAYERNAMES[0]);

                // 1 Player, Sign In, A on the prompt: a local profile signs in and its name shows.
                GameDriver.Choose("1 Player");
                GameDriver.Choose("Sign In");
                Answer(Keys.Space);
                Assert.NotNull(PlayerOne);
                Assert.False(PlayerOne.IsGuest);
                Assert.Equal(PlayerOne.Gamertag, UIData.MAINPLAYERNAMES[0]);
                Assert.DoesNotContain("Sign In", GlobalData.MenuManager.ActiveMenu.MenuOptions.Keys);
                PressB();

                // Buy Full Game opens the marketplace (no prompt) and the game stays a trial.
                GameDriver.Choose("Buy Full Game");
                GameDriver.Frames(2);
                Assert.False(MessageBox.IsVisible);
                Assert.True(Guide.IsTrialMode);
                Assert.Equal("Main", GlobalData.MenuManager.ActiveMenu.Name);
                Assert.Contains("Buy Full Game", GlobalData.MenuManager.ActiveMenu.MenuOptions.Keys);
                Assert.Equal(MenuOptionState.Disabled, GlobalData.MenuManager.ActiveMenu.MenuOptions["High Scores"].MState);
            }
            finally
            {
                signedIn.Clear();
                foreach (object gamer in before)
                    signedIn.Add(gamer);
            }
        }

        [Fact]
        public void SaveFileIsNamedByItsPlayersAndLoadGameListsOnlyThePlayersOwn()
        {
            Assert.Equal("Ann.xml", PlayerManager.CreateFileName(new[] { "Ann" }));
            Assert.Equal("Ann_Bob.xml", PlayerManager.CreateFileName(new[] { "Ann", "Bob" }));

            NewStorageFolder();
            SignInPlayerOne();
            string tag = PlayerOne.Gamertag;
            foreach (string name in new[] { tag + ".xml", tag + "_Bob.xml", "Bob.xml", "GameSettings.xml", "GameProgressData.xml" })
                File.WriteAllText(SaveFile(name), "");
            // One player: the save named by the profile alone, without its extension.
            Assert.Equal(new[] { tag }, GlobalData.PlayerManager.RetrieveSaves());
        }

        [Fact]
        public void FinishingADifficultySetsOnlyItsUnlockFlagAndTheFlagsAddUp()
        {
            NewStorageFolder();
            SignInPlayerOne();
            MethodInfo unlock = typeof(GameManager).GetMethod("UnlockContent", BindingFlags.NonPublic | BindingFlags.Instance);
            Difficulty difficulty = GlobalData.GameManager.Difficulty;
            try
            {
                // The trial makes no progress file, so every image stays locked.
                Assert.Null(GlobalData.PlayerManager.LoadGPD());
                Assert.False(File.Exists(SaveFile("GameProgressData.xml")));

                Guide.SimulateTrialMode = false;
                GlobalData.GameManager.Difficulty = Difficulty.Hard;
                unlock.Invoke(GlobalData.GameManager, null);
                Answer(Keys.Space);
                GameProgressData data = GlobalData.PlayerManager.LoadGPD();
                Assert.Equal(new[] { false, false, true }, new[] { data.UnlockEasy, data.UnlockNormal, data.UnlockHard });

                GlobalData.GameManager.Difficulty = Difficulty.Easy;
                unlock.Invoke(GlobalData.GameManager, null);
                Answer(Keys.Space);
                data = GlobalData.PlayerManager.LoadGPD();
                Assert.Equal(new[] { true, false, true }, new[] { data.UnlockEasy, data.UnlockNormal, data.UnlockHard });
            }
            finally
            {
                GlobalData.GameManager.Difficulty = difficulty;
            }
        }
    }
}
