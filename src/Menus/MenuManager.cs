/*
 * Keeps every menu in a dictionary under its name, shows one at a time, and acts on the option
 * codes the menus raise. Add subscribes menu_OnChooseMenuOption to each menu, so every choice
 * passes through one switch on Args[0]. That switch opens menus, goes back, changes settings or
 * starts play through GlobalData.GameManager and GlobalData.PlayerManager. Open pushes onto a
 * history stack that Back pops; starting a game or returning to the main menu clears it.
 * Initialize must run after the menu content has loaded, and it hooks comic completion to the
 * comicFromMenu_ flag that LOADCOMIC sets.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Camera;
using ThirtySevenDaysToDie.GamePlay;
using ThirtySevenDaysToDie.Levels;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Storyline;
using ThirtySevenDaysToDie.UI;

namespace ThirtySevenDaysToDie.Menus
{
    /// <summary>
    /// Holds every menu by its name, shows one of them, and carries out the option codes the menus
    /// raise. Menus opened from another menu remember it, so BACK returns there.
    /// </summary>
    public class MenuManager
    {
        /// <summary>
        /// Raised by the EXIT option; if nothing has subscribed, EXIT does nothing.
        /// </summary>
        public delegate void ExitHandler();
        public event ExitHandler OnExit;

        /// <summary>
        /// Kind of game being played: the campaign or one of the survival arenas.
        /// </summary>
        public static NewGameType NewGameType = NewGameType.STORY;

        /// <summary>
        /// Level files of the survival arenas, chosen by SURVIVAL1 and SURVIVAL2.
        /// </summary>
        private static readonly string[] SURVIVAL_LEVELS = { "Survival_Arena_1", "Survival_Arena_2" };

        /// <summary>
        /// Keyed by each menu's Name. Open, SetActiveMenu and GoToMain look menus up here, so an
        /// unknown name throws KeyNotFoundException.
        /// </summary>
        private Dictionary<string, Menu> menus_ = new Dictionary<string, Menu>();
        /// <summary>
        /// Menus to return to, with the one BACK reaches on top. The active menu itself is never on
        /// the stack.
        /// </summary>
        private Stack<Menu> history_ = new Stack<Menu>();
        private Menu activeMenu_;
        /// <summary>
        /// Set only by LOADCOMIC and cleared when a comic completes, so comics started by play do
        /// not bring the menus back.
        /// </summary>
        private bool comicFromMenu_;

        public MenuManager()
        {
            // Each menu is stored under its Name, which is the string the switch below opens it
            // by.
            Add(new MainMenu("Main"));
            Add(new OnePlayerMenu("OnePlayer"));
            Add(new TwoPlayerMenu("TwoPlayer"));
            Add(new MultiplayerModeMenu("MultiplayerMode"));
            Add(new DifficultyMenu("Difficulty"));
            Add(new SurvivalMenu("Survival"));
            Add(new CheckpointMenu("Checkpoints"));
            Add(new LevelsMenu("Levels"));
            Add(new ComicsMenu("Comics"));
            Add(new OptionsMenu("Options"));
            Add(new SafeAreaMenu("SafeArea"));
            Add(new HighScoresMenu("HighScores"));
            Add(new UnlockableMenu("Unlockable"));
            Add(new PauseMenu("Pause"));
            Add(new WinMenu("Win"));
            Add(new LoseMenu("Lose"));
            Add(new CreditsMenu("Credits"));

            // Main is made active directly, so it is not reloaded or loaded here as Show would do.
            activeMenu_ = menus_["Main"];
        }

        private void Add(Menu menu)
        {
            // Dictionary.Add throws on a duplicate key, so every menu needs its own name.
            menus_.Add(menu.Name, menu);
            menu.OnChooseMenuOption += new Menu.ChooseMenuOptionHandler(menu_OnChooseMenuOption);
        }

        /// <summary>
        /// Runs once the menu content has loaded.
        /// </summary>
        public void Initialize()
        {
            Menu.Initialize();
            // The comic player's event is static, so this handler hears every comic that
            // completes, wherever it was started.
            AnimComicsPlayer.OnComplete += AnimComicsPlayer_OnComplete;
        }

        /// <summary>
        /// A comic started from the comics menu returns to that menu when it ends or is skipped.
        /// </summary>
        private void AnimComicsPlayer_OnComplete(object sender, EventArgs e)
        {
            if (!comicFromMenu_)
                return;
            comicFromMenu_ = false;
            // activeMenu_ is left as it was, so the menu that started the comic is shown again as
            // the screen fades in.
            GlobalData.GlobalState = GlobalState.Menu;
            Fader.Fade = Fader.FadeType.lighten;
        }

        /// <summary>
        /// Shows the named menu as a new starting point; BACK has nowhere to return from it.
        /// </summary>
        public void SetActiveMenu(string name)
        {
            // With the stack cleared, BACK does nothing until a later Open pushes a menu.
            history_.Clear();
            Show(menus_[name]);
        }

        private void Show(Menu menu)
        {
            activeMenu_ = menu;
            // Reload runs before Load on every showing, so a menu reopened through Open, Back or
            // SetActiveMenu starts from its reset state.
            menu.Reload();
            menu.Load();
        }

        /// <summary>
        /// Opens a menu from the active one. Opening a menu that is already on the way back
        /// returns to it instead.
        /// </summary>
        private void Open(string name)
        {
            Menu menu = menus_[name];
            // Example: Main opens Options, then Options opens SafeArea, leaving [Main, Options] on
            // the stack. Opening Options from SafeArea pops until Options itself is removed,
            // leaving [Main], so BACK then goes to Main. Contains guarantees that the loop ends
            // before the stack is empty.
            if (history_.Contains(menu))
            {
                while (history_.Pop() != menu)
                {
                }
            }
            else if (menu != activeMenu_)
                history_.Push(activeMenu_);
            // If the active menu is opened again, nothing is pushed, so BACK never returns to the
            // same menu.
            Show(menu);
        }

        private void Back()
        {
            // With no history, BACK is ignored and the active menu stays.
            if (history_.Count > 0)
                Show(history_.Pop());
        }

        private void GoToMain()
        {
            history_.Clear();
            GlobalData.GlobalState = GlobalState.Menu;
            Show(menus_["Main"]);
            // The song at index 0 starts each time the main menu is reached this way.
            SongsResource.PlaySong(0);
        }

        public void ReloadMenus()
        {
            // Only Reload is called here, not Load, so the active menu keeps what it has loaded.
            foreach (Menu menu in menus_.Values)
                menu.Reload();
        }

        public void Update(GameTime time)
        {
            activeMenu_.Update(time);
        }

        public void Draw(SpriteBatch batch)
        {
            activeMenu_.Draw(batch);
        }

        /// <summary>
        /// Carries out the code in Args[0] of the chosen option. Greyed-out options, such as those
        /// closed in trial mode, do nothing.
        /// </summary>
        public void menu_OnChooseMenuOption(MenuOption menuOption, int playerID)
        {
            // Any state other than Normal, such as an option greyed out in trial mode, leaves the
            // choice without effect.
            if (menuOption.MState != MenuOptionState.Normal)
                return;

            // A code that matches no case does nothing.
            switch (menuOption.Args[0])
            {
                case "1PLAYER":
                    GlobalData.GameType = GameType.Single;
                    Open("OnePlayer");
                    // A profile is set up unless PlayerData.Name already holds exactly one entry.
                    if (GlobalData.PlayerManager.PlayerData.Name.Length != 1)
                        GlobalData.PlayerManager.BeginInitialize(0, null);
                    break;
                case "2PLAYER":
                    GlobalData.GameType = GameType.Multiplayer;
                    Open("TwoPlayer");
                    // Player two joins with a pad of their own once player one's profile is set.
                    if (!GlobalData.Input[1].Assigned || GlobalData.PlayerManager.PlayerData.Name.Length != 2)
                        GlobalData.PlayerManager.BeginInitialize(0, delegate { MessageBox.GrabControllerID(1); });
                    break;
                case "NEW":
                    NewGameType = NewGameType.STORY;
                    // Multiplayer passes through the mode choice before difficulty; single player
                    // goes straight to difficulty.
                    Open(GlobalData.GameType == GameType.Multiplayer ? "MultiplayerMode" : "Difficulty");
                    break;
                case "SURVIVAL":
                    NewGameType = NewGameType.SURVIVOR1;
                    // SURVIVOR1 is set only for now; SURVIVAL2 replaces it once an arena is
                    // chosen.
                    Open(GlobalData.GameType == GameType.Multiplayer ? "MultiplayerMode" : "Survival");
                    break;
                case "MODE_NORMAL":
                case "MODE_COLORLOCK":
                    GlobalData.MultiplayerMode = menuOption.Args[0] == "MODE_NORMAL" ? MultiplayerMode.Normal : MultiplayerMode.ColorLock;
                    // NewGameType, set earlier by NEW or SURVIVAL, decides whether the mode choice
                    // leads to difficulty or to the arenas.
                    Open(NewGameType == NewGameType.STORY ? "Difficulty" : "Survival");
                    break;
                case "EASY":
                    StartCampaign(Difficulty.Easy);
                    break;
                case "NORMAL":
                    StartCampaign(Difficulty.Normal);
                    break;
                case "HARD":
                    StartCampaign(Difficulty.Hard);
                    break;
                case "SURVIVAL1":
                    NewGameType = NewGameType.SURVIVOR1;
                    LoadSingleLevel(SURVIVAL_LEVELS[0]);
                    break;
                case "SURVIVAL2":
                    NewGameType = NewGameType.SURVIVOR2;
                    LoadSingleLevel(SURVIVAL_LEVELS[1]);
                    break;
                case "CHECKPOINTS":
                    Open("Checkpoints");
                    break;
                case "LOADGAME":
                    // The whole Args array is passed, because the save's player names follow the
                    // code.
                    LoadGame(menuOption.Args);
                    break;
                case "LOADLEVEL":
                    NewGameType = NewGameType.STORY;
                    // Args[1] holds the level file name.
                    LoadSingleLevel(menuOption.Args[1]);
                    break;
                case "LOADCOMIC":
                    comicFromMenu_ = true;
                    // Clearing the pending comic makes the game manager queue no comic of its own.
                    GlobalData.GameManager.cToDo_ = GameManager.ComicToDO.None;
                    // int.Parse throws FormatException if Args[1] is not a whole number.
                    AnimComicsPlayer.Play(int.Parse(menuOption.Args[1]));
                    break;
                case "RESUME":
                    // Only the state changes. activeMenu_ still points to the pause menu for the
                    // next pause.
                    GlobalData.GlobalState = GlobalState.Game;
                    SongsResource.Resume();
                    break;
                case "RESTART":
                    history_.Clear();
                    // The current level is reloaded here, but GlobalState is not changed by this
                    // case.
                    GlobalData.GameManager.LoadLevel(GlobalData.GameManager.LevelName, "", false);
                    break;
                case "NEXT":
                    // On the last level NEXT does nothing.
                    if (!GlobalData.GameManager.IsLastLevel)
                    {
                        // The level is not loaded here. Only the level state is marked and play
                        // resumes.
                        GlobalData.GameManager.LevelState = LevelState.PreparedToLoad;
                        GlobalData.GlobalState = GlobalState.Game;
                    }
                    break;
                case "REPLAY":
                    // During the campaign, REPLAY restarts the whole sequence with fresh player
                    // data at the same difficulty, not just the current level.
                    if (GlobalData.GameManager.IsUsingSequence)
                        StartCampaign(GlobalData.GameManager.Difficulty);
                    else
                        LoadSingleLevel(GlobalData.GameManager.LevelName);
                    break;
                case "MAIN":
                    GoToMain();
                    break;
                case "MAIN2":
                    // Leaving a level from the pause menu: the level is given up.
                    SongsResource.StopImmediate();
                    // LevelNone marks that no level is running before the main menu is shown.
                    GlobalData.GameManager.LevelState = LevelState.LevelNone;
                    GoToMain();
                    break;
                case "MAIN3":
                    // Sign-ins made on the unlockables screen did not reload the menus.
                    ReloadMenus();
                    GoToMain();
                    break;
                case "BACK":
                    Back();
                    break;
                case "BACK_AND_SAVE":
                    // The settings are written first, then the previous menu is shown.
                    SaveSettings();
                    Back();
                    break;
                case "OPTIONS":
                    Open("Options");
                    break;
                case "SAFE_AREA":
                    Open("SafeArea");
                    break;
                case "SEL_STORAGE":
                    GlobalData.Storage.ReselectStorage();
                    break;
                case "SPLITSCREEN":
                    // Only the static flag changes; it is written to the settings file by
                    // BACK_AND_SAVE.
                    Camera2D.AlwaysSplitScreen = true;
                    break;
                case "AUTOSCREEN":
                    Camera2D.AlwaysSplitScreen = false;
                    break;
                case "HS":
                    Open("HighScores");
                    break;
                case "SHOW_SCORES":
                    HighscoresViewer.Show("High Scores");
                    break;
                case "UNLOCKABLE":
                    Open("Unlockable");
                    break;
                case "CREDITS":
                    Open("Credits");
                    break;
                case "COMICS":
                    Open("Comics");
                    break;
                case "LEVELS":
                    Open("Levels");
                    break;
                case "SIGNIN1":
                    GlobalData.PlayerManager.BeginInitialize(0, null);
                    break;
                case "SIGNIN2":
                    GlobalData.PlayerManager.BeginInitialize(1, null);
                    break;
                case "BUY":
                    // The player who chose BUY is recorded before the purchase begins.
                    PlayerManager.TryBuying = true;
                    PlayerManager.BuyingPlayer = playerID;
                    PlayerManager.BuyGame();
                    break;
                case "EXIT":
                    if (OnExit != null)
                        OnExit();
                    break;
            }
        }

        /// <summary>
        /// Starts a new campaign: fresh player data with the difficulty's lives, bombs and
        /// continues, saved, then the first level of the difficulty's sequence.
        /// </summary>
        private void StartCampaign(Difficulty difficulty)
        {
            NewGameType = NewGameType.STORY;
            history_.Clear();
            GlobalData.GameManager.Difficulty = difficulty;

            // The new player data keeps the names of the profiles already signed in.
            GlobalData.PlayerManager.CreateNew(GlobalData.PlayerManager.PlayerData.Name);
            PlayerData data = GlobalData.PlayerManager.PlayerData;
            // Example: Easy gives 15 lives and 15 bombs with 3 continues, Normal gives 3 and 3
            // with 5 continues, and Hard gives 3 and 3 with none.
            int stock = (difficulty == Difficulty.Easy) ? 15 : 3;
            data.Initialize(stock, stock, difficulty, (difficulty == Difficulty.Hard) ? 0 : (difficulty == Difficulty.Normal ? 5 : 3));
            data.MultiplayerMode = GlobalData.MultiplayerMode;
            data.Checkpoint = 0;
            data.StoryChoice = 0;
            // In trial mode the fresh data is used but not saved.
            if (!Guide.IsTrialMode)
                GlobalData.PlayerManager.Save();

            GlobalData.GameManager.BeginSequence(difficulty);
        }

        /// <summary>
        /// Plays one level outside the campaign sequence, with a fresh player's lives and bombs and
        /// no continues, so losing it leads to the Lose menu.
        /// </summary>
        private void LoadSingleLevel(string levelName)
        {
            history_.Clear();
            // 15 lives and 15 bombs at the current difficulty, with zero continues.
            GlobalData.PlayerManager.PlayerData.Initialize(15, 15, GlobalData.GameManager.Difficulty, 0);
            // With the sequence flag off, REPLAY reloads this level instead of restarting the
            // campaign.
            GlobalData.GameManager.isUsingSequence_ = false;
            GlobalData.GameManager.LoadLevel(levelName, "", false);
        }

        /// <summary>
        /// Args holds LOADGAME and the player names the save was made under.
        /// </summary>
        private void LoadGame(string[] args)
        {
            // Example: Args {"LOADGAME", "P1", "P2"} gives names {"P1", "P2"}; with Args of length
            // 1, names is empty.
            string[] names = new string[args.Length - 1];
            Array.Copy(args, 1, names, 0, names.Length);
            // If the load fails, the menus, history and game state are left unchanged.
            if (!GlobalData.PlayerManager.Load(names, true))
                return;

            NewGameType = NewGameType.STORY;
            history_.Clear();
            // Difficulty and multiplayer mode are taken from the loaded save before the checkpoint
            // is loaded.
            GlobalData.GameManager.Difficulty = GlobalData.PlayerManager.PlayerData.Difficulty;
            GlobalData.MultiplayerMode = GlobalData.PlayerManager.PlayerData.MultiplayerMode;
            GlobalData.GameManager.LoadCheckpoint(false);
        }

        private void SaveSettings()
        {
            GameSettings settings = GameSettings.GetInstance();
            // Volumes are stored as whole percentages; for example, a volume of 0.756 is saved as
            // 76.
            settings.MusicVolume = (int)Math.Round(SongsResource.Volume * 100);
            settings.SoundVolume = (int)Math.Round(SoundsResource.Volume * 100);
            // The safe-area offsets are truncated to whole pixels by the casts.
            settings.SafeX = (int)UIData.SAFEAREA.X;
            settings.SafeY = (int)UIData.SAFEAREA.Y;
            settings.SplitScreen = Camera2D.AlwaysSplitScreen;
            GameSettings.Save();
        }

        public Menu ActiveMenu
        {
            get { return activeMenu_; }
        }
    }
}
