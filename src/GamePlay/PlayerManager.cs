/*
 * Tracks which profiles the one or two local players are signed in as, and reads and writes their
 * save data through an XNA storage container. Sign-in prompts record a SignInStage so that the
 * SignedIn event can resume the step that asked for it: finishing initialization, re-verifying a
 * player, or retrying a purchase. Each load or save opens the shared container_ with OpenContainer
 * and disposes it when done, directly or through CloseStream. Storage problems and trial mode are
 * shown as message boxes. Their flags (StorageEnabled, SelectingStorage, SavingHighscores and the
 * static buying flags) control whether later saves run, pause or quietly succeed.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using Microsoft.Xna.Framework.GamerServices;
using System.Xml.Serialization;

using Highscores2;

using ThirtySevenDaysToDie.Menus;
using ThirtySevenDaysToDie.Camera;
using ThirtySevenDaysToDie.UI;

namespace ThirtySevenDaysToDie.GamePlay
{
    public class PlayerManager
    {
        /// <summary>
        /// Records why a sign-in prompt is open, so that SignedInGamer_SignedIn and CancelSignIn
        /// know which flow to resume or undo; none means no prompt is pending.
        /// </summary>
        enum SignInStage
        {
            none,
            initializing,
            verifying,
            buying
        }

        SignInStage signInStage_ = SignInStage.none;
        bool isMultiplayer_ = false;

        /// <summary>
        /// One entry per player slot, holding each player's gamertag or "Guest". FinishInitialize
        /// resizes it to one or two entries to match the game mode, and it is the key for save file
        /// names.
        /// </summary>
        string[] playerNames_ = new string[]{ "Guest", "" };
        PlayerData playerData_ = new PlayerData(new string[]{ "Guest", "" });
        /// <summary>
        /// Set by OpenContainer and disposed by whichever method opened it, so it is only valid
        /// between those two calls.
        /// </summary>
        StorageContainer container_ = null;
        /// <summary>
        /// Logical slot of the player currently being initialized or verified; FinishInitialize
        /// writes the name into this slot.
        /// </summary>
        int playerID_;
        Action initializeA_;
        
        /// <summary>
        /// These are static and so shared by every instance. TryBuying false means the player
        /// declined the trial upsell, and Save and SaveGPD then return true without saving.
        /// IsBuying means an upsell prompt is already showing.
        /// </summary>
        public static bool IsBuying = false;
        public static bool TryBuying = true;
        public static int BuyingPlayer = 0;

        public PlayerManager()
        {
            // Handlers are attached for the object's lifetime; the sign-in handlers continue the
            // prompts raised below, and the storage handlers finish a pending highscore save.
            Microsoft.Xna.Framework.GamerServices.SignedInGamer.SignedIn += new EventHandler<Microsoft.Xna.Framework.GamerServices.SignedInEventArgs>(SignedInGamer_SignedIn);
            Microsoft.Xna.Framework.GamerServices.SignedInGamer.SignedOut += new EventHandler<Microsoft.Xna.Framework.GamerServices.SignedOutEventArgs>(SignedInGamer_SignedOut);
            Highscores2.Storage.OnStorageSelected += new Highscores2.Storage.StorageSelected(Storage_OnStorageSelected);
            Highscores2.Storage.UserRefusedStorage += new EventHandler(Storage_UserRefusedStorage);
        }

        /// <summary>
        /// Runs when the player declines to pick a storage device: saving is switched off and any
        /// pending highscore save is dropped, so OpenContainer stops refusing work.
        /// </summary>
        void Storage_UserRefusedStorage(object sender, EventArgs e)
        {
            Highscores2.Storage.StorageEnabled = false;
            if (GlobalData.Input[0].Assigned)
                NotifySave();
            Highscores2.Storage.SavingHighscores = false;
        }

        /// <summary>
        /// A highscore that SaveHighscores parked while a device was being chosen is submitted
        /// again here. SelectingStorage is cleared first so that the retry reaches AddHighscore
        /// instead of parking again.
        /// </summary>
        void Storage_OnStorageSelected(bool deviceSelected)
        {
            Highscores2.Storage.SelectingStorage = false;
            if (Highscores2.Storage.SavingHighscores)
            {
                SaveHighscores(lastHs_);
                lastHs_ = null;
            }
            Highscores2.Storage.SavingHighscores = false;
        }

        /// <summary>
        /// For each of the two main player slots, a name that matches no gamertag in SignedInGamers
        /// falls back to "Guest". The isSignedOut flag is set when a match is found, which keeps
        /// that name.
        /// </summary>
        void SignedInGamer_SignedOut(object sender, Microsoft.Xna.Framework.GamerServices.SignedOutEventArgs e)
        {
            for (int i = 0; i < 2; i++)
            {
                bool isSignedOut = false;
                for (int j = 0; j < Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers.Count; j++)
                {
                    if (Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[j].Gamertag == UIData.MAINPLAYERNAMES[i])
                    {
                        isSignedOut = true;
                        break;
                    }
                }
                if (!isSignedOut)
                    UIData.MAINPLAYERNAMES[i] = "Guest";
            }
        }

        /// <summary>
        /// Continues whichever prompt set signInStage_. For initializing, the player who just
        /// signed in is mapped from their PlayerIndex to a logical slot and initialization restarts
        /// with the saved callback.
        /// </summary>
        void SignedInGamer_SignedIn(object sender, Microsoft.Xna.Framework.GamerServices.SignedInEventArgs e)
        {
            switch (signInStage_)
            {
                case SignInStage.initializing:
                    BeginInitialize(LogicalGamer.GetLogicIndex(e.Gamer.PlayerIndex), initializeA_);
                    break;
                case SignInStage.verifying:
                    Verify(playerID_);
                    break;
                case SignInStage.buying:
                    // Re-arms the purchase flow and refreshes player one's name before trying the
                    // Marketplace again.
                    TryBuying = true;
                    IsBuying = false;
                    playerNames_[0] = GetGamerTag(LogicalGamerIndex.One);
                    BuyGame();
                    break;
            }
        }

        /// <summary>
        /// Checks run from most basic to most specific, and the first failure picks the message.
        /// Returns true when the Marketplace is shown or when the player has already declined
        /// buying (TryBuying false). Returns false when an error prompt is shown or the Guide is
        /// already visible.
        /// </summary>
        public static bool BuyGame()
        {
            if (!TryBuying)
                return true;
            bool success = true;
            string message = "";
            if (GetGamerTag(LogicalGamerIndex.One) == null)
            {
                success = false;
                message = "You must be signed in to a LIVE\nprofile to purchase the game.";
            }
            else if (GetGamerTag((LogicalGamerIndex)PlayerManager.BuyingPlayer) == "Guest" ||
                PlayerManager.IsGamerAGuest((LogicalGamerIndex)PlayerManager.BuyingPlayer))
            {
                success = false;
                message = "You must be signed in to a LIVE\nprofile (not as a Guest) to\npurchase the game.";
            }
            else if (PlayerManager.GetGamerIndex((LogicalGamerIndex)PlayerManager.BuyingPlayer) == -1)
            {
                success = false;
                message = "You must be signed in with XBox LIVE\nto purchase the game.";
            }
            else if (Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers.Count <=
                PlayerManager.GetGamerIndex((LogicalGamerIndex)PlayerManager.BuyingPlayer))
            {
                success = false;
                message = "You must be signed in with XBox LIVE\nto purchase the game.";
            }
            else if (!Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[PlayerManager.GetGamerIndex(
                (LogicalGamerIndex)PlayerManager.BuyingPlayer)].IsSignedInToLive)
            {
                success = false;
                message = "You must be signed in with XBox LIVE\nto purchase the game.";
            }
            else if (!Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[PlayerManager.GetGamerIndex(
                (LogicalGamerIndex)PlayerManager.BuyingPlayer)].Privileges.AllowPurchaseContent)
            {
                success = false;
                message = "You must be signed in to a LIVE\nprofile that allows purchasing content.";
            }
            if (!success)
            {
                MessageBox.Show(message, PlayerManager.BuyingPlayer);
                // ShowSignIn(1, true) opens one sign-in pane limited to online profiles, because a
                // purchase needs LIVE; Cancel sets TryBuying false, which stops later trial
                // prompts.
                MessageBox.AddOption(new MessageBoxOption
                {
                    Text = "Sign In",
                    Image = UIData.A_BUTTON,
                    A = delegate
                    {
                        IsBuying = false;
                        if (!Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
                            Microsoft.Xna.Framework.GamerServices.Guide.ShowSignIn(1, true);
                    }
                });
                MessageBox.AddOption(new MessageBoxOption
                {
                    Text = "Cancel",
                    Image = UIData.B_BUTTON,
                    A = delegate
                    {
                        TryBuying = false;
                        IsBuying = false;
                    }
                });
                return false;
            }
            // The Guide cannot be opened while it is already visible, so the Marketplace call is
            // skipped and the attempt reports false.
            if (!Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
            {
                Microsoft.Xna.Framework.GamerServices.Guide.ShowMarketplace(
                    LogicalGamer.GetPlayerIndex((LogicalGamerIndex)PlayerManager.BuyingPlayer));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true and finishes at once when the slot already has a signed-in gamer. Otherwise
        /// it disables storage, keeps A and shows a sign-in prompt. The prompt returns false, and
        /// the SignedIn event or the Guest choice completes the work later. For example, playerID 0
        /// shows "Player 1 sign in to enable game saving".
        /// </summary>
        public bool BeginInitialize(int playerID, Action A)
        {
            playerID_ = playerID;
            signInStage_ = SignInStage.none;
            int index = GetGamerIndex((LogicalGamerIndex)playerID);
            string newPlayerName = "Guest";
            if (index > -1)
            {
                newPlayerName = Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[index].Gamertag;
                Highscores2.Storage.StorageEnabled = true;
            }
            else
            {

                signInStage_ = SignInStage.initializing;
                // Kept for the sign-in event, which finishes this initialization.
                initializeA_ = A;
                Highscores2.Storage.StorageEnabled = false;
                MessageBox.Show(string.Format("Player {0} sign in to enable game saving", playerID + 1), playerID);

                MessageBox.AddOption(new MessageBoxOption
                {
                    Text = "Sign In",
                    Image = UIData.A_BUTTON,
                    A = delegate 
                    {
                        // When the Guide is already showing, no sign-in pane can open, so the
                        // prompt falls back to the Guest path.
                        if(!Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
                            Microsoft.Xna.Framework.GamerServices.Guide.ShowSignIn(1, false);
                        else
                            CancelSignIn();
                    }
                });
                MessageBox.AddOption(new MessageBoxOption
                {
                    Text = "Play as Guest",
                    Image = UIData.B_BUTTON,
                    A = delegate
                    {
                        // CancelSignIn sees the initializing stage and finishes as "Guest" with no
                        // callback, so A is called here instead.
                        CancelSignIn();
                        if (A != null) A();
                    }
                });
                return false;
            }
            FinishInitialize(newPlayerName, A);
            return true;
        }

        /// <summary>
        /// Menus are reloaded so that they show the new name, except while the "Unlockable" menu is
        /// active during a pending sign-in. This reads the stage from the global
        /// GlobalData.PlayerManager instance.
        /// </summary>
        private void FinishInitialize(string newPlayerName, Action A)
        {
            UIData.MAINPLAYERNAMES[playerID_] = newPlayerName;
            if (GlobalData.MenuManager.ActiveMenu.Name != "Unlockable" ||
                GlobalData.PlayerManager.signInStage_ != SignInStage.initializing)
                GlobalData.MenuManager.ReloadMenus();

            bool isMultiplayer = GlobalData.GameType == GameType.Multiplayer;
            // The same real gamertag in the same slot and game mode keeps the current playerData_,
            // so progress already loaded is not replaced by a blank record.
            if (playerNames_ != null &&
                isMultiplayer == isMultiplayer_ &&
                playerNames_[playerID_] == newPlayerName &&
                newPlayerName != "Guest")
            {
                if (A != null) A();
                return;
            }

            isMultiplayer_ = isMultiplayer;
            // Slot 0 starts a fresh array sized for the mode, so a single-player game holds one
            // name and a multiplayer game holds two; slot 1 writes into the array slot 0 created.
            if (playerID_ == 0 || playerNames_ == null)
            {
                if (isMultiplayer_) playerNames_ = new string[2];
                else playerNames_ = new string[1];
            }
            playerNames_[playerID_] = newPlayerName;
            playerData_ = new PlayerData(playerNames_);

            // A level queued in GlobalData.ToLoad, waiting for sign-in, is started now through the
            // menu's LOADLEVEL option and then cleared so that it runs only once.
            if (GlobalData.ToLoad != null)
            {
                GlobalData.MenuManager.menu_OnChooseMenuOption(new MenuOption(new string[] { "LOADLEVEL", GlobalData.ToLoad }), 0);
                GlobalData.ToLoad = null;
            }
            if (A != null) A();
        }

        /// <summary>
        /// Returns true when the slot still belongs to the profile the save was made with, or when
        /// the stored name is Guest, null or empty. Otherwise it asks that profile to sign in and
        /// returns false; the SignedIn event calls Verify again.
        /// </summary>
        public bool Verify(int playerID)
        {
            signInStage_ = SignInStage.none;
            playerID_ = playerID;
            if (GetGamerTag((LogicalGamerIndex)playerID) != playerNames_[playerID] &&
                playerNames_[playerID] != "Guest" &&
                playerNames_[playerID] != null && playerNames_[playerID] != "")
            {
                signInStage_ = SignInStage.verifying;

                MessageBox.Show(playerNames_[playerID] + " must sign in to play", playerID);
                MessageBox.AddOption(new MessageBoxOption
                {
                    Text = "Sign In",
                    Image = UIData.A_BUTTON,
                    A = delegate
                    {
                        if (!Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
                            Microsoft.Xna.Framework.GamerServices.Guide.ShowSignIn(1, false);
                    }
                });
                MessageBox.AddOption(new MessageBoxOption
                {
                    Text = "Return to menu",
                    Image = UIData.B_BUTTON,
                    A = new MessageBoxOption.Action(this.CancelSignIn)
                });
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stage none has no effect. initializing falls back to a guest player, and verifying
        /// cancels the load that needed the missing profile.
        /// </summary>
        private void CancelSignIn()
        {
            switch (signInStage_)
            {
                case SignInStage.initializing:
                    FinishInitialize("Guest", null);
                    break;
                case SignInStage.verifying:
                    LoadingScreen.CancelLoading();
                    break;
            }
        }

        /// <summary>
        /// SelectingStorage guards against stacking a second device prompt while one is already in
        /// progress.
        /// </summary>
        public void RetryStorage()
        {
            if (Highscores2.Storage.SelectingStorage)
                return;
            MessageBox.Show("Please select storage device", 2);

            MessageBox.AddOption(new MessageBoxOption
            {
                Text = "Select Storage",
                Image = UIData.A_BUTTON,
                A = delegate
                {
                    // Storage is turned back on only when every player needed by the mode is a
                    // real profile: player 0 always, and player 1 only in multiplayer.
                    if (playerNames_[0] != "Guest" && (isMultiplayer_ ? playerNames_[1] != "Guest" : true))
                        Highscores2.Storage.StorageEnabled = true;
                    Highscores2.Storage.SelectingStorage = true;
                    GlobalData.Storage.ReselectStorage();
                }
            });
            MessageBox.AddOption(new MessageBoxOption
            {
                Text = "Cancel",
                Image = UIData.B_BUTTON,
                A = delegate
                {
                    // Cancelling disables saving and clears SavingHighscores, so a parked
                    // highscore is dropped and OpenContainer accepts work again.
                    Highscores2.Storage.StorageEnabled = false;
                    if(GlobalData.MenuManager.ActiveMenu.Name != "Unlockable")
                        NotifySave();
                    Highscores2.Storage.SavingHighscores = false;
                }
            });
        }

        public void NotifySave()
        {
            MessageBox.Show("Game saves have been disabled.", 2);
            MessageBox.AddOption(new MessageBoxOption
            {
                Text = "OK",
                Image = UIData.A_BUTTON,
                A = delegate{}
            });
        }

        /// <summary>
        /// Highscore that is waiting to be saved; Storage_OnStorageSelected resubmits it once a
        /// device is chosen.
        /// </summary>
        Highscores2.Highscore lastHs_ = null;
        /// <summary>
        /// Returns false when the save is deferred, either during device selection or after a
        /// failed write that reopens the device prompt. Setting SavingHighscores makes
        /// OpenContainer refuse other file work until the prompt is resolved. Disabled storage
        /// counts as success.
        /// </summary>
        public bool SaveHighscores(Highscores2.Highscore hs)
        {
            lastHs_ = hs;
            if (Highscores2.Storage.SelectingStorage)
            {
                Highscores2.Storage.SavingHighscores = true;
                return false;
            }
            if (!Highscores2.Storage.StorageEnabled)
                return true;
            bool s = Highscores2.Storage.Instance.AddHighscore(hs, true);
            if (!s)
            {
                Highscores2.Storage.SavingHighscores = true;
                RetryStorage();
                return false;
            }
            Highscores2.Storage.SavingHighscores = false;
            return true;
        }

        /// <summary>
        /// Returns null when it stops to ask for a sign-in or the container can't open. A corrupt
        /// GameProgressData.xml is deleted and replaced with a fresh default, and so is a missing
        /// one. The fresh default may itself be null when CreateNewGP's guards fail.
        /// </summary>
        public GameProgressData LoadGPD()
        {
            if (!Highscores2.Storage.StorageEnabled)
            {
                // The prompt only blocks when storage is off and player one is missing or a Guest;
                // when storage is off but player one is signed in, the code goes on to
                // OpenContainer.
                if (PlayerManager.GetGamerTag(LogicalGamerIndex.One) == null
                    || PlayerManager.GetGamerTag(LogicalGamerIndex.One) == "Guest")
                {
                    // Points playerID_ at the first guest slot, the slot FinishInitialize writes
                    // into if the sign-in flow later finishes.
                    if (UIData.MAINPLAYERNAMES[0] == "Guest")
                        playerID_ = (int)LogicalGamerIndex.One;
                    else if (UIData.MAINPLAYERNAMES[1] == "Guest")
                        playerID_ = (int)LogicalGamerIndex.Two;

                    MessageBox.Show("Sign in to access this feature", 2);
                    MessageBox.AddOption(new MessageBoxOption
                    {
                        Text = "Sign In",
                        Image = UIData.A_BUTTON,
                        A = delegate
                        {
                            if (!Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
                                Microsoft.Xna.Framework.GamerServices.Guide.ShowSignIn(1, false);
                            else
                                CancelSignIn();
                        }
                    });
                    MessageBox.AddOption(new MessageBoxOption
                    {
                        Text = "Cancel",
                        Image = UIData.B_BUTTON,
                        A = new MessageBoxOption.Action(this.CancelSignIn)
                    });
                    return null;
                }
            }
            if (!OpenContainer())
                return null;
            GameProgressData gp;
            string fileName = "GameProgressData.xml";
            if (container_.FileExists(fileName))
            {
                Stream stream = container_.OpenFile(fileName, FileMode.Open);
                XmlSerializer serializer = new XmlSerializer(typeof(GameProgressData));
                gp = new GameProgressData();
                try
                {
                    gp = (GameProgressData)serializer.Deserialize(stream);
                    CloseStream(stream);
                }
                catch (Exception)
                {
                    stream.Close();
                    container_.DeleteFile(fileName);
                    container_.Dispose();
                    gp = CreateNewGP();
                }
                container_.Dispose();
            }
            else
            {
                container_.Dispose();
                gp = CreateNewGP();
            }
            return gp;
        }

        /// <summary>
        /// Lists save names without the extension, using the same sign-in gate as LoadGPD.
        /// Multiplayer saves match "Tag1_*.xml" and single-player saves match "Tag1.xml", following
        /// CreateFileName. For example, "Tag1_Tag2.xml" is returned as "Tag1_Tag2".
        /// </summary>
        public string[] RetrieveSaves()
        {
            if (!Highscores2.Storage.StorageEnabled)
            {
                if (PlayerManager.GetGamerTag(LogicalGamerIndex.One) == null
                    || PlayerManager.GetGamerTag(LogicalGamerIndex.One) == "Guest")
                {
                    if (UIData.MAINPLAYERNAMES[0] == "Guest")
                        playerID_ = (int)LogicalGamerIndex.One;
                    else if (UIData.MAINPLAYERNAMES[1] == "Guest")
                        playerID_ = (int)LogicalGamerIndex.Two;

                    MessageBox.Show("Sign in to access this feature", 2);
                    MessageBox.AddOption(new MessageBoxOption
                    {
                        Text = "Sign In",
                        Image= UIData.A_BUTTON,
                        A = delegate
                        {
                            if (!Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
                                Microsoft.Xna.Framework.GamerServices.Guide.ShowSignIn(1, false);
                            else
                                CancelSignIn();
                        }
                    });
                    MessageBox.AddOption(new MessageBoxOption
                    {
                        Text = "Cancel",
                        Image = UIData.B_BUTTON,
                        A = new MessageBoxOption.Action(this.CancelSignIn)
                    });
                    return null;
                }
            }
            if (!OpenContainer())
                return null;
            
            string[] files;
            if (isMultiplayer_)
            {
                files = container_.GetFileNames(playerNames_[0] + "_*.xml");
            }
            else
            {
                files = container_.GetFileNames(playerNames_[0] + ".xml");
            }

            for (int i = 0; i < files.Length; i++)
                files[i] = files[i].Split('.')[0];
            container_.Dispose();
            return files;
        }

        /// <summary>
        /// Returns true when a save was read or a default was created, and false in trial mode,
        /// with storage off, with no container, or with no continues left. A missing file leaves
        /// stream null, which makes Deserialize throw and takes the same path as a corrupt file.
        /// </summary>
        public bool Load(string[] playerNames, bool loadingFromMenu)
        {
            if (Guide.IsTrialMode)
                return false;
            if (!Highscores2.Storage.StorageEnabled)
                return false;
            if (!OpenContainer())
                return false;
            string fileName = CreateFileName(playerNames);
            Stream stream;
            try
            {
                stream = container_.OpenFile(fileName, FileMode.Open);
            }
            catch (Exception)
            {
                stream = null;
            }
            XmlSerializer serializer = new XmlSerializer(typeof(PlayerData));
            PlayerData newData = new PlayerData();
            string[] newNames = null;
 
            bool defaultLoaded = false;

            try
            {
                newData = (PlayerData)serializer.Deserialize(stream);
                newNames = newData.Name.ToArray<string>();
                CloseStream(stream);
            }
            catch (Exception)
            {
                if (stream != null)
                    stream.Close();
                // The unreadable file is replaced by CreateNew, which writes a new record and sets
                // playerData_ itself; defaultLoaded then stops the blank newData from overwriting
                // it.
                container_.DeleteFile(fileName);
                container_.Dispose();
                this.CreateNew(playerNames);
                defaultLoaded = true;
            }
            container_.Dispose();

            // This check runs on newData even after a default was created, so its outcome for a
            // new campaign depends on PlayerData's parameterless constructor. The message appears
            // only when the load started from the menu.
            if (newData.Continues < 1)
            {
                if (loadingFromMenu)
                {
                    MessageBox.Show("There are no continues remaining in this campaign.\n\n" +
						"Start a new campaign.", 2);
                    MessageBox.AddOption(new MessageBoxOption
                    {
                        Text = "OK",
                        Image = UIData.A_BUTTON,
                        A = delegate
                        {
                        }
                    });
                }
                return false;
            }
            if (!defaultLoaded)
            {
                playerData_ = newData;
                playerNames_ = newNames;
            }
            return true;
        }

        /// <summary>
        /// Reads a save for display only; playerData_ and playerNames_ are left unchanged. gameName
        /// is used as the exact file name, and a file that fails to deserialize gives null.
        /// </summary>
        public PlayerData LoadToView(string gameName)
        {
            if (!Highscores2.Storage.StorageEnabled)
            {
                return null;
            }
            if (!OpenContainer())
                return null;
            Stream stream = container_.OpenFile(gameName, FileMode.Open);
            XmlSerializer serializer = new XmlSerializer(typeof(PlayerData));
            PlayerData newData = null;
            try
            {
                newData = (PlayerData)serializer.Deserialize(stream);
            }
            catch (Exception) { }
            CloseStream(stream);
            return newData;
        }

        /// <summary>
        /// Overwrites any existing file for these names with a fresh PlayerData, which also becomes
        /// the current playerData_. The method does nothing when any guard fails.
        /// </summary>
        public void CreateNew(string[] playerNames)
        {
            if (Guide.IsTrialMode)
                return;
            if (!Highscores2.Storage.StorageEnabled)
                return;
            if (GlobalData.Storage.StorageDevice == null)
                return;
            if (!OpenContainer())
                return;
            Stream stream = container_.CreateFile(CreateFileName(playerNames));
            XmlSerializer serializer = new XmlSerializer(typeof(PlayerData));
            playerData_ = new PlayerData(playerNames);
            serializer.Serialize(stream, playerData_);
            CloseStream(stream);
            container_.Dispose();
        }

        /// <summary>
        /// Writes and returns a default progress record, or returns null in trial mode, with
        /// storage off or with no device.
        /// </summary>
        public GameProgressData CreateNewGP()
        {
            if (Guide.IsTrialMode)
                return null;
            if (!Highscores2.Storage.StorageEnabled)
                return null;
            if (GlobalData.Storage.StorageDevice == null)
                return null;
            if (!OpenContainer())
                return null;
            string filename = "GameProgressData.xml";
            Stream stream = container_.CreateFile(filename);
            XmlSerializer serializer = new XmlSerializer(typeof(GameProgressData));
            GameProgressData gp = new GameProgressData();
            serializer.Serialize(stream, gp);
            CloseStream(stream);
            return gp;
        }

        /// <summary>
        /// For example, { "Tag1", "Tag2" } gives "Tag1_Tag2.xml" and { "Tag1" } gives "Tag1.xml";
        /// only the first two names are used.
        /// </summary>
        public static string CreateFileName(string[] playerNames)
        {
            return playerNames[0] + (playerNames.Length > 1 ? "_" + playerNames[1] : "") + ".xml";
        }

        /// <summary>
        /// On true, container_ holds a newly opened container that the caller must dispose. A
        /// missing or disconnected device reopens the device prompt and returns false. A pending
        /// highscore save also returns false without a prompt.
        /// </summary>
        public bool OpenContainer()
        {
            if (Highscores2.Storage.SavingHighscores)
                return false;
            if (GlobalData.Storage.StorageDevice == null)
            {
                RetryStorage();
                return false;
            }
            if (!GlobalData.Storage.StorageDevice.IsConnected)
            {
                RetryStorage();
                return false;
            }
            container_ = Highscores2.Storage.OpenContainer(GlobalData.Storage.StorageDevice, "37 Days to Die Data");
            return true;
        }

        /// <summary>
        /// Disabled storage and a declined upsell both return true, so callers go on as though the
        /// save had worked. Trial mode returns false after showing a prompt. The file name comes
        /// from playerData_.Name, so the record is written under the names it holds.
        /// </summary>
        public bool Save()
        {
            if (!Highscores2.Storage.StorageEnabled)
                return true;
            if (!TryBuying)
                return true;
            lock (this)
            {
                if (Guide.IsTrialMode)
                {
                    // The full upsell shows only the first time. While it is active (IsBuying), a
                    // later save gets a short OK prompt instead, which clears IsBuying.
                    if (!IsBuying)
                    {
                        IsBuying = true;
                        MessageBox.Show("Saving is disabled in trial mode!", 2);
                        MessageBox.AddOption(new MessageBoxOption
                        {
                            Text = "Ok, dont bug me again!",
                            Image = UIData.A_BUTTON,
                            A = delegate
                            {
                                TryBuying = false;
                            }
                        });
                        MessageBox.AddOption(new MessageBoxOption
                        {
                            Text = "Buy Full Game",
                            Image = UIData.B_BUTTON,
                            A = delegate
                            {
                                // Records which player pressed the button, so BuyGame checks and
                                // opens the Marketplace for that profile.
                                BuyingPlayer = MessageBox.PlayerClicked;
                                BuyGame();
                            }
                        });
                    }
                    else
                    {
                        MessageBox.Show("Press OK to continue", 2);
                        MessageBox.AddOption(new MessageBoxOption
                        {
                            Text = "OK",
                            Image = UIData.A_BUTTON,
                            A = delegate
                            {
                                IsBuying = false;
                            }
                        });
                    }
                    return false;
                }
                if (playerData_ == null)
                    return true;
                if (!OpenContainer())
                    return false;
                Stream stream = container_.CreateFile(
                    CreateFileName(playerData_.Name.ToArray<string>()));
                XmlSerializer serializer = new XmlSerializer(typeof(PlayerData));
                serializer.Serialize(stream, playerData_);
                CloseStream(stream);
                return true;
            }
        }

        /// <summary>
        /// Follows the same gating as Save but shows no trial prompt; it overwrites
        /// GameProgressData.xml with gp.
        /// </summary>
        public bool SaveGPD(GameProgressData gp)
        {
            if (!Highscores2.Storage.StorageEnabled)
                return true;
            if (!TryBuying)
                return true;
            lock (this)
            {
                if (Guide.IsTrialMode)
                    return false;
                if (!OpenContainer())
                    return false;
                string filename = "GameProgressData.xml";
                Stream stream = container_.CreateFile(filename);
                XmlSerializer serializer = new XmlSerializer(typeof(GameProgressData));
                serializer.Serialize(stream, gp);
                CloseStream(stream);
                return true;
            }
        }

        /// <summary>
        /// Closing the stream and disposing container_ together ends the open-use-dispose cycle
        /// that OpenContainer began.
        /// </summary>
        private void CloseStream(Stream stream)
        {
            stream.Close();
            container_.Dispose();
        }
        #region Property
        public PlayerData PlayerData
        {
            get { return playerData_; }
        }
        #endregion

        #region Statics
        /// <summary>
        /// Returns the position in SignedInGamers of the gamer on this logical slot's controller,
        /// or -1 when none is signed in there.
        /// </summary>
        public static int GetGamerIndex(LogicalGamerIndex index)
        {
            for (int i = 0; i < Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers.Count; i++)
                if (Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[i].PlayerIndex ==
                    LogicalGamer.GetPlayerIndex(index))
                    return i;
            return -1;
        }

        public static int GetGamerIndex(Microsoft.Xna.Framework.PlayerIndex index)
        {
            for (int i = 0; i < Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers.Count; i++)
                if (Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[i].PlayerIndex == index)
                    return i;
            return -1;
        }

        /// <summary>
        /// Matches by exact gamertag, so a name stored as "Guest" or from a signed-out profile
        /// gives -1.
        /// </summary>
        public static int GetGamerIndex(string tag)
        {
            for (int i = 0; i < Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers.Count; i++)
                if (Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[i].Gamertag == tag)
                    return i;
            return -1;
        }

        /// <summary>
        /// Returns null when no gamer is signed in on that slot's controller; callers treat null
        /// and "Guest" alike as not signed in.
        /// </summary>
        public static string GetGamerTag(LogicalGamerIndex index)
        {
            for (int i = 0; i < Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers.Count; i++)
                if (Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[i].PlayerIndex ==
                    LogicalGamer.GetPlayerIndex(index))
                    return Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[i].Gamertag;
            return null;
        }

        /// <summary>
        /// Returns false when nobody is signed in on the slot, so callers check GetGamerTag as well
        /// to catch that case.
        /// </summary>
        public static bool IsGamerAGuest(LogicalGamerIndex index)
        {
            for (int i = 0; i < Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers.Count; i++)
                if (Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[i].PlayerIndex ==
                    LogicalGamer.GetPlayerIndex(index))
                    return Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[i].IsGuest;
            return false;
        }
        #endregion
    }


}
