/*
 * Runs a sequence of levels and their comics. BeginSequence or LoadCheckpoint chooses a position
 * in the sequence data, StartLevelOrComic either plays an opening comic or loads the level, and
 * the win and lose callbacks move a level state machine that Update advances on every frame. When
 * a comic completes, the event returns through AnimComicsPlayer_OnComplete, which acts on cToDo_,
 * so cToDo_ has to be set whenever a comic starts. Many steps wait for the fader to reach black,
 * so the usual way to schedule the next one is to darken the fader and set a level state. Lives,
 * bombs and scores pass from level to level through the player manager's saved data.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Threading;

using ThirtySevenDaysToDie.Camera;
using ThirtySevenDaysToDie.GamePlay;
using ThirtySevenDaysToDie.Levels;
using ThirtySevenDaysToDie.Menus;
using ThirtySevenDaysToDie.Objects;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.UI;
using ThirtySevenDaysToDie.Storyline;

using XNATweener;
using MessageBox = ThirtySevenDaysToDie.Menus.MessageBox;

namespace ThirtySevenDaysToDie
{
    /// <summary>
    /// Holds a run's position in the sequence, its level state and its difficulty; Initialize has
    /// to be called once so that finished comics lead on to the next step.
    /// </summary>
    public class GameManager
    {
        public LevelsResource SequenceList = new LevelsResource();
        /// <summary>
        /// Set to true by BeginSequence and LoadCheckpoint; while it is false, IsLastLevel returns
        /// true, so a win goes straight to the credits.
        /// </summary>
        public bool isUsingSequence_ = false;
        /// <summary>
        /// Index into LevelsResource.getInstance.DATA; LoadNext advances it, LoadCheckpoint
        /// restores it from the saved checkpoint, and the highscore records it plus one as the
        /// level reached.
        /// </summary>
        private int currentSequence_ = 0; // this should be a pointer in the sequence!

        /// <summary>
        /// When set, every visible dialog is stopped on each Update, and the win screen moves on
        /// once the fader has cleared, without an A press.
        /// </summary>
        public bool autoNext_ = false; // all it does is autoskip the dialog
        private GameState gameState_ = GameState.GameNone;        
        /// <summary>
        /// The value that Update switches on every frame; most of the flow is driven by writing to
        /// it.
        /// </summary>
        private global::ThirtySevenDaysToDie.Levels.LevelState levelState_ = global::ThirtySevenDaysToDie.Levels.LevelState.LevelNone;
        
        /// <summary>
        /// Holds the bare level name, without folder or extension, and is exposed through
        /// LevelName.
        /// </summary>
        private string currentLevel_ = "";
        /// <summary>
        /// Defaults to Normal and is read for unlocks, the highscore label, the count of continues
        /// and restarts after a game over; BeginSequence does not change it.
        /// </summary>
        private Difficulty difficulty_ = Difficulty.Normal;

        /// <summary>
        /// Tells the next comic-completion event what to do, and StartLevelOrComic resets it to
        /// None so that an action from an earlier comic cannot fire again.
        /// </summary>
        public ComicToDO cToDo_ = ComicToDO.None;
        public enum ComicToDO { Start, End, None, Last, Choice };

        /// <summary>
        /// Each call adds another subscription, and each one would run the completion handler again
        /// for every comic.
        /// </summary>
        public void Initialize()
        {
            AnimComicsPlayer.OnComplete += AnimComicsPlayer_OnComplete;
        }
        /// <summary>
        /// Start loads the current sequence entry's level, End runs the win actions, and Choice
        /// shows a box with two options. Each option saves StoryChoice as 0 or 1, returns to the
        /// game, darkens the fader and sets ChoiceMade, so Update calls ManageWinActions once the
        /// screen is black.
        /// </summary>
        private void AnimComicsPlayer_OnComplete(object sender, EventArgs e)
        {
            switch (cToDo_)
            {
                case ComicToDO.Start:
                    LoadLevel(LevelsResource.getInstance.DATA[currentSequence_].Name, LevelsResource.getInstance.DATA[currentSequence_].WikiName, LevelsResource.getInstance.DATA[currentSequence_].IsCheckpoint);
                    break;
                case ComicToDO.End:
                    ManageWinActions();
                    break;
                case ComicToDO.Choice:
                    MessageBox.Show("Who will die: Kraw or Julie?  Make your decision...", 2);
                    MessageBox.AddOption(new MessageBoxOption()
                    {
                        Text = "Fight Kraw.  Let Julie live.",
                        Image = global::ThirtySevenDaysToDie.UI.UIData.A_BUTTON,
                        A = () =>
                        {
                            // StoryChoice later indexes the comic lists modulo their length, so
                            // with two entries the values 0 and 1 pick different comics.
                            GlobalData.PlayerManager.PlayerData.StoryChoice = 0;
                            GlobalData.PlayerManager.Save();
                            GlobalData.GlobalState = GlobalState.Game;
                            Fader.Fade = Fader.FadeType.darken;
                            levelState_ = LevelState.ChoiceMade;
                        }
                    });
                    MessageBox.AddOption(new MessageBoxOption()
                    {
                        Text = "Save Kraw.  Allow Julie to die",
                        Image = global::ThirtySevenDaysToDie.UI.UIData.B_BUTTON,
                        A = () =>
                        {
                            GlobalData.PlayerManager.PlayerData.StoryChoice = 1;
                            GlobalData.PlayerManager.Save();
                            GlobalData.GlobalState = GlobalState.Game;
                            Fader.Fade = Fader.FadeType.darken;
                            levelState_ = LevelState.ChoiceMade;
                        }
                    });
                    break;
                default:
                    break;
            }
        }
        // Creates the sequence

        public void BeginSequence(Difficulty difficulty)
        {
            LevelsResource.getInstance.Load(difficulty);
            isUsingSequence_ = true;
            currentSequence_ = 0;
            StartLevelOrComic();
        }
        /// <summary>
        /// Picks a start comic by StoryChoice modulo the list length, where -1 means no comic. For
        /// example, with ComicStart {3, -1} and StoryChoice 1, index 1 holds -1 and the level loads
        /// at once; with StoryChoice 0, comic 3 plays and the level loads when the comic completes.
        /// </summary>
        private void StartLevelOrComic()
        {
            cToDo_ = ComicToDO.None;
            int sl = LevelsResource.getInstance.DATA[currentSequence_].ComicStart.Length;
            if (sl > 0)
            { // if there are comics in start, pick one by the story choice
                int cPick = LevelsResource.getInstance.DATA[currentSequence_].ComicStart[GlobalData.PlayerManager.PlayerData.StoryChoice % sl];
                if (cPick == -1)
                { // No Comic
                    LoadLevel(LevelsResource.getInstance.DATA[currentSequence_].Name, LevelsResource.getInstance.DATA[currentSequence_].WikiName, LevelsResource.getInstance.DATA[currentSequence_].IsCheckpoint);
                }
                else
                {
                    // The level is released before the comic plays, so GameData.LEVEL stays null
                    // until LoadLevel runs from the completion handler.
                    if (GameData.LEVEL != null)
                    { // so memory wont build up!
                        GameData.LEVEL.LevelData.ReleaseResources();
                        GameData.LEVEL = null;
                    }
                    AnimComicsPlayer.Play(cPick);
                    cToDo_ = ComicToDO.Start;
                }
            }
            else LoadLevel(LevelsResource.getInstance.DATA[currentSequence_].Name, LevelsResource.getInstance.DATA[currentSequence_].WikiName, LevelsResource.getInstance.DATA[currentSequence_].IsCheckpoint);
        }
        /// <summary>
        /// Works like StartLevelOrComic but reads the entry's ComicEnd list. When DATA is null,
        /// there are no end comics, or the pick is -1, it goes straight to ManageWinActions;
        /// otherwise the comic's completion runs the win actions, or, on a story branch level in
        /// story mode, it shows the choice box.
        /// </summary>
        private void EndLevelOrComic(int lvlID)
        {
            if (LevelsResource.getInstance.DATA != null)
            {
                LevelHeader mInfo = LevelsResource.getInstance.DATA[lvlID];
                int sl = mInfo.ComicEnd.Length;
                if (sl > 0)
                { // there are end comics
                    int cPick = LevelsResource.getInstance.DATA[lvlID].ComicEnd[GlobalData.PlayerManager.PlayerData.StoryChoice % sl];
                    if (cPick == -1)
                    {
                        ManageWinActions();
                    }
                    else
                    {
                        if (GameData.LEVEL != null)
                        {// so memory wont build up!
                            GameData.LEVEL.LevelData.ReleaseResources();
                            GameData.LEVEL = null;
                        }
                        // Plays the same comic as cPick, because the index expression is the same.
                        AnimComicsPlayer.Play(LevelsResource.getInstance.DATA[lvlID].ComicEnd[GlobalData.PlayerManager.PlayerData.StoryChoice % sl]);
                        // check if choice should be made
                        if (MenuManager.NewGameType == NewGameType.STORY && mInfo.IsStoryBranch)
                        {
                            cToDo_ = ComicToDO.Choice;
                            // Setting the Choice state leaves this level with no case in Update's
                            // switch until an option sets ChoiceMade.
                            LevelState = LevelState.Choice;
                        }
                        else cToDo_ = ComicToDO.End;
                    }
                }
                else ManageWinActions();
            }
            else ManageWinActions();
        }

        
        /**
         * Next by pointers in the sequence
         */
        public bool LoadNext()
        { // for the sequence list

            currentSequence_++;
            if (LevelsResource.getInstance.DATA[currentSequence_].IsCheckpoint)
            {
                GlobalData.PlayerManager.PlayerData.Checkpoint = currentSequence_;
                if (!GlobalData.PlayerManager.Save())
                {
                    currentSequence_--;// save failed, (check "area" for lack of space)
                    return false;
                }
            }
            // Update's ToStart case waits for the darkening fade to reach black before it starts
            // the entry.
            levelState_ = LevelState.ToStart;
            Fader.Fade = Fader.FadeType.darken;
            return true;
        }

        /// <summary>
        /// If the player data cannot be reloaded under the current names, this returns false, after
        /// resetting the stats when asked. Otherwise it reloads the level list for the saved
        /// difficulty, jumps to the saved checkpoint and starts it. A reset gives each named player
        /// 15 lives and 15 bombs on Easy, 3 and 3 on other difficulties, and zeroes both score
        /// counters.
        /// </summary>
        public bool LoadCheckpoint(bool resetStats)//resetStats used to reset score, bombs and lives on continue screen
        {
            if (!GlobalData.PlayerManager.Load(GlobalData.PlayerManager.PlayerData.Name, false))
            {
                if (resetStats)
                {
                    for (int i = 0; i < GlobalData.PlayerManager.PlayerData.Name.Length; i++)
                    {
                        if (GlobalData.PlayerManager.PlayerData.Difficulty == Difficulty.Easy)
                        {
                            GlobalData.PlayerManager.PlayerData.Lives[i] = 15;
                            GlobalData.PlayerManager.PlayerData.Bombs[i] = 15;
                        }
                        else
                        {
                            GlobalData.PlayerManager.PlayerData.Lives[i] = 3;
                            GlobalData.PlayerManager.PlayerData.Bombs[i] = 3;
                        }

                        GlobalData.PlayerManager.PlayerData.ScoreToNextBomb[i] = 0;
                        GlobalData.PlayerManager.PlayerData.ScoreToNextLife[i] = 0;
                    }
                }
                return false;
            }
            LevelsResource.getInstance.Load(GlobalData.PlayerManager.PlayerData.Difficulty);
            currentSequence_ = GlobalData.PlayerManager.PlayerData.Checkpoint;
            isUsingSequence_ = true;
            if (resetStats)
                for (int i = 0; i < GlobalData.PlayerManager.PlayerData.Name.Length; i++)
                {
                    if (GlobalData.PlayerManager.PlayerData.Difficulty == Difficulty.Easy)
                    {
                        GlobalData.PlayerManager.PlayerData.Lives[i] = 15;
                        GlobalData.PlayerManager.PlayerData.Bombs[i] = 15;
                    }
                    else
                    {
                        GlobalData.PlayerManager.PlayerData.Lives[i] = 3;
                        GlobalData.PlayerManager.PlayerData.Bombs[i] = 3;
                    }
                    GlobalData.PlayerManager.PlayerData.ScoreToNextBomb[i] = 0;
                    GlobalData.PlayerManager.PlayerData.ScoreToNextLife[i] = 0;
                }
            StartLevelOrComic();
            // Set after StartLevelOrComic so that the state leaves GameOver even when a comic
            // plays first, and the A press is not handled again.
            levelState_ = LevelState.Loading;
            return true;
        }
        // Loads the level

        public void LoadLevel(string filename, string wikiName, bool checkpoint)
        {
            UIManager.CountDown = false;
            levelState_ = LevelState.Loading;
            currentLevel_ = filename;
            filename += ".xml";
            filename = "Common_Content/Levels/" + filename;
            GameData.Load(filename, wikiName, checkpoint);
        }

        // An Event Delegate
        public void LEVEL_OnWin(string message)
        {
            SongsResource.StopImmediate();
            LevelState = LevelState.Win;
            int[] score = new int[GameData.LEVEL.LevelData.Players.GameObjects.Length];
            int[] kills = new int[GameData.LEVEL.LevelData.Players.GameObjects.Length];
            int[] deaths = new int[GameData.LEVEL.LevelData.Players.GameObjects.Length];
            
            for (int i = 0; i < kills.Length; i++)
            {
                score[i] = GameData.LEVEL.LevelData.Players.GameObjects[i].Score;
                kills[i] = GameData.LEVEL.LevelData.Players.GameObjects[i].Kills;
                deaths[i] = GameData.LEVEL.LevelData.Players.GameObjects[i].Deaths;
            }
            LevelStatistics.SetStatistics(score, kills, deaths);
            // save stats for next level
            int plCountStat = GlobalData.PlayerManager.PlayerData.Name.Length; // this should be 1 or 2
            // Loops once per player name, so there must be at least as many player objects as
            // names.
            for (int i = 0; i < plCountStat; i++)
            {
                // A player who finishes with zero lives is given 1, so the next level starts with
                // the player alive.
                GlobalData.PlayerManager.PlayerData.Lives[i] = (GameData.LEVEL.LevelData.Players.GameObjects[i].Lives == 0) ? 1 : GameData.LEVEL.LevelData.Players.GameObjects[i].Lives;
                GlobalData.PlayerManager.PlayerData.Bombs[i] = GameData.LEVEL.LevelData.Players.GameObjects[i].Bombs;
                GlobalData.PlayerManager.PlayerData.Score[i] = GameData.LEVEL.LevelData.Players.GameObjects[i].Score;
                GlobalData.PlayerManager.PlayerData.ScoreToNextLife[i] = GameData.LEVEL.LevelData.Players.GameObjects[i].ScoreToNextLife;
                GlobalData.PlayerManager.PlayerData.ScoreToNextBomb[i] = GameData.LEVEL.LevelData.Players.GameObjects[i].ScoreToNextBomb;
                GlobalData.PlayerManager.PlayerData.KillCounter[i] = GameData.LEVEL.LevelData.Players.GameObjects[i].KillsToNextMultiplier;
            }

            UIManager.Win(message);

        }

        /// <summary>
        /// Does not save here: the SavingGameAfterGameLoss state makes Update retry Save on each
        /// frame until it succeeds, then move on to GameStats and then GameOver.
        /// </summary>
        public void LEVEL_OnLose(string message)
        {
            SongsResource.StopImmediate();
            LevelState = LevelState.SavingGameAfterGameLoss;
            GameState = GameState.GamePaused;
            UIManager.Lose(message);
            int[] score = new int[GameData.LEVEL.LevelData.Players.GameObjects.Length];
            int[] kills = new int[GameData.LEVEL.LevelData.Players.GameObjects.Length];
            int[] deaths = new int[GameData.LEVEL.LevelData.Players.GameObjects.Length];
            for (int i = 0; i < kills.Length; i++)
            {
                score[i] = GameData.LEVEL.LevelData.Players.GameObjects[i].Score;
                kills[i] = GameData.LEVEL.LevelData.Players.GameObjects[i].Kills;
                deaths[i] = GameData.LEVEL.LevelData.Players.GameObjects[i].Deaths;
            }

            LevelStatistics.SetStatistics(score, kills, deaths);

            if (!Guide.IsTrialMode)
            {
                SaveHighscores();

                // load last player
                GlobalData.PlayerManager.Load(GlobalData.PlayerManager.PlayerData.Name.ToArray(), false);
                // remove a try
                if (difficulty_ == Difficulty.Normal && MenuManager.NewGameType == NewGameType.STORY)
                {
                    // Only Normal difficulty in story mode uses up continues; for example 2
                    // becomes 1 and shows the one-continue text, and 1 becomes 0 and shows the
                    // game-over text.
                    GlobalData.PlayerManager.PlayerData.Continues--;
                    if (GlobalData.PlayerManager.PlayerData.Continues == 1)
                    {
                        UIData.CONTINUES = "You have 1 continue remaining.";
                    }
                    else if (GlobalData.PlayerManager.PlayerData.Continues < 1)
                    {
                        UIData.CONTINUES = "You have no more continues.  The game is over.";
                    }
                    else
                    {
                        UIData.CONTINUES = "You have " + GlobalData.PlayerManager.PlayerData.Continues + " continues left.";
                    }
                }
            }
        }

        /// <summary>
        /// Writes a score only when player one is signed in, the game is single player or the
        /// second name is not "Guest", and the game is not a trial. The label is the game type,
        /// plus the difficulty in story mode. In multiplayer each gamertag is cut to 12 characters
        /// and the two are joined with " &amp; ".
        /// </summary>
        private void SaveHighscores()
        {
            // save highscore
            if (Gamer.SignedInGamers[LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One)] != null)
            {
                if(GlobalData.GameType == GameType.Single || GlobalData.PlayerManager.PlayerData.Name[1] != "Guest")
                    if (!Guide.IsTrialMode)
                {
                    string lvl;
                    if (MenuManager.NewGameType == NewGameType.STORY)
                        lvl = MenuManager.NewGameType + " " + difficulty_;
                    else
                        lvl = "" + MenuManager.NewGameType;

                    string name;
                    if (GlobalData.GameType == GameType.Multiplayer)
                        name = Gamer.SignedInGamers[LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One)].Gamertag.Substring(0, Math.Min(12, Gamer.SignedInGamers[LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One)].Gamertag.Length))
                        + " & " + Gamer.SignedInGamers[LogicalGamer.GetPlayerIndex(LogicalGamerIndex.Two)].Gamertag.Substring(0, Math.Min(12, Gamer.SignedInGamers[LogicalGamer.GetPlayerIndex(LogicalGamerIndex.Two)].Gamertag.Length));
                    else
                        name = Gamer.SignedInGamers[LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One)].Gamertag;
                    Highscores2.Highscore newScore = new Highscores2.Highscore(DateTime.Now,
                                                           name,
                                                           lvl,
                                                           global::ThirtySevenDaysToDie.GameData.HighScoreAchieved, currentSequence_ + 1, "");
                    GlobalData.PlayerManager.SaveHighscores(newScore);
                }
            }
        }
        /// <summary>
        /// Runs in this order each frame: dialogs, then pause and skip input, then the automatic
        /// skip, then the level state switch, and finally the UI unless a level is loading.
        /// </summary>
        public void Update(GameTime time)
        {



            if (levelState_ == LevelState.Running ||levelState_ == LevelState.Pause)
            {
                if (!UIManager.CountDown)
                {
                    DialogManager.Update(time);
                }
            }

            if (GlobalData.Input[0].IsNewPress(Buttons.Start) ||
                (GlobalData.Input[1].IsNewPress(Buttons.Start) && GlobalData.GameType == GameType.Multiplayer) ||
                GlobalData.Input[0].IsNewPress(Buttons.B) ||
                (GlobalData.Input[1].IsNewPress(Buttons.B) && GlobalData.GameType == GameType.Multiplayer))
            {

                // Start or B opens the pause menu and pauses the music when the level is not in
                // Pause and no countdown runs; otherwise it closes the current dialog, as long as
                // the system guide is hidden.
                if (levelState_ != LevelState.Pause && !UIManager.CountDown)
                {
                    gameState_ = GameState;
                    GlobalData.GlobalState = GlobalState.Menu;
                    Menu.IsInputLocked = false;
                    GlobalData.MenuManager.SetActiveMenu("Pause");
                    SongsResource.Pause();
                }
                else
                    if (!UIManager.CountDown && !Guide.IsVisible)
                    {
                       DialogManager.StopDialog();
                    }

            }

            if (DialogManager.IsVisible && autoNext_)
            {
               DialogManager.StopDialog();
            }

            switch (levelState_)
            {
                case LevelState.Running:
                    GameData.HighScoreAchieved = GameData.LEVEL.LevelData.SCORE;
                    GameData.Update(time);
                    break;
                case LevelState.Pause:
                    // Back only sets gameState_ to running; levelState_ stays at Pause.
                    if (GlobalData.Input[0].IsNewPress(Buttons.Back) ||
                        ((GlobalData.Input[1].IsNewPress(Buttons.Back) && GlobalData.GameType == GameType.Multiplayer)))
                        if (!Guide.IsVisible && !UIManager.CountDown && !DialogManager.IsVisible)
                        {
                            gameState_ = GameState.GameRunning;
                        }
                    break;
                // Works in two steps once the statistics are finished: A, or autoNext_ with the
                // fader clear, starts darkening; a later frame that finds the fader black ends the
                // level and lightens again.
                case LevelState.Win:
                    if (LevelStatistics.Finished)
                    {
                        if (GlobalData.Input[0].IsNewPress(Buttons.A) ||
                            ((GlobalData.Input[1].IsNewPress(Buttons.A) && GlobalData.GameType == GameType.Multiplayer)) ||
                            (autoNext_ && Fader.Fade == Fader.FadeType.clear))
                        {
                            if (Fader.Fade == Fader.FadeType.clear)
                            {
                                SongsResource.StopImmediate();
                                Fader.Fade = Fader.FadeType.darken;
                            }
                        }
                        else if (Fader.Fade == Fader.FadeType.black)
                        {
                            // The score is read before EndLevelOrComic, because that call may
                            // release the level.
                            GameData.HighScoreAchieved = GameData.LEVEL.LevelData.SCORE;
                            EndLevelOrComic(currentSequence_);
                            Fader.Fade = Fader.FadeType.lighten;
                        }
                    }

                    LevelStatistics.Update(time);

                    break;

                // When LoadNext fails, the state stays PreparedToLoad, so the checkpoint save is
                // tried again on the next frame.
                case LevelState.PreparedToLoad:
                    if (!LoadNext())
                    {
                        LevelState = LevelState.PreparedToLoad;
                    }
                    break;

                case LevelState.SavingGameAfterGameLoss:
                    if (GlobalData.PlayerManager.Save())
                        LevelState = LevelState.GameStats;
                    break;

                case LevelState.GameStats:
                    LevelStatistics.Update(time);
                    if (LevelStatistics.Finished)
                    {
                        LevelState = LevelState.GameOver;
                    }
                    break;
                // With no continues left, or outside story mode, a background thread fades to the
                // Lose menu, and the return skips the UI update for this frame. Otherwise the
                // checkpoint is reloaded; if there is no save to reload, new player data is
                // created and the sequence starts again from the beginning.
                case LevelState.GameOver:
                    if (GlobalData.Input[0].IsNewPress(Buttons.A) ||
                        ((GlobalData.Input[1].IsNewPress(Buttons.A) && GlobalData.GameType == GameType.Multiplayer)))
                    {
                        GameData.HighScoreAchieved = GameData.LEVEL.LevelData.SCORE;
                        SongsResource.StopImmediate();
                        if ((GlobalData.PlayerManager.PlayerData.Continues <= 0) || (MenuManager.NewGameType != NewGameType.STORY))
                        {
                            LevelState = LevelState.Loading;
                            GameState = GameState.GamePaused;
                            new Thread(LoadingFunction) { IsBackground = true }.Start();
                            return;
                        }
                        else
                        {
                            if (!LoadCheckpoint(true))
                            {
                                GlobalData.PlayerManager.CreateNew(GlobalData.PlayerManager.PlayerData.Name.ToArray());
                                if (isUsingSequence_)
                                {
                                    BeginSequence(difficulty_);
                                }
                            }
                        }
                    }
                    break;
                // The choice options darken the fader, and the win actions run here once it
                // reaches black.
                case LevelState.ChoiceMade:
                    if (Fader.Fade == Fader.FadeType.black)
                        ManageWinActions();
                    break;
                case LevelState.ToStart:
                    if (Fader.Fade == Fader.FadeType.black)
                    {
                        StartLevelOrComic();
                        levelState_ = LevelState.Loading;
                    }
                    break;
            }

            // The UI is not updated while GameData is loading a level.
            if (!GameData.IsLoading)
                UIManager.Update(time);

        }
        /// <summary>
        /// Runs on a background thread: it darkens, waits one second, switches to the Lose menu and
        /// lightens again.
        /// </summary>
        private void LoadingFunction()
        {
            Fader.Fade = Fader.FadeType.darken;
            Thread.Sleep(1000);
            GlobalData.GlobalState = GlobalState.Menu;
            Menu.IsInputLocked = false;
            GlobalData.MenuManager.SetActiveMenu("Lose");
            Fader.Fade = Fader.FadeType.lighten;
        }

        /// <summary>
        /// If this is not the last level, it sets PreparedToLoad so that Update calls LoadNext; on
        /// the last level it saves the highscore, unlocks content and opens a freshly reloaded
        /// credits menu.
        /// </summary>
        private void ManageWinActions()
        {
            global::ThirtySevenDaysToDie.GamePlay.PlayerManager.IsBuying = false;
            if (!IsLastLevel)
            {
                LevelState = LevelState.PreparedToLoad;
                GlobalData.GlobalState = GlobalState.Game;
            }
            else
            {
                SaveHighscores();
                UnlockContent();
                GameState = GameState.GamePaused;
                GlobalData.GlobalState = GlobalState.Menu;
                Menu.IsInputLocked = false;
                GlobalData.MenuManager.SetActiveMenu("Credits");
                ((CreditsMenu)GlobalData.MenuManager.ActiveMenu).Reload();
                Fader.Fade = Fader.FadeType.lighten;
            }
        }
        /// <summary>
        /// Sets the flag for the current difficulty in the progress data and saves it; if that data
        /// is null, the message still shows, with an empty difficulty name.
        /// </summary>
        private void UnlockContent()
        {
            string mDif = "";
            GameProgressData data = GlobalData.PlayerManager.LoadGPD();
            if (data != null)
            {
                switch (difficulty_)
                {
                    case Difficulty.Easy: mDif = "EASY"; data.UnlockEasy = true; break;
                    case Difficulty.Normal: mDif = "NORMAL"; data.UnlockNormal = true; break;
                    case Difficulty.Hard: mDif = "HARD"; data.UnlockHard = true; break;
                    default: break;
                }
                GlobalData.PlayerManager.SaveGPD(data);
            }

            MessageBox.Show("Congratulations! You unlocked the " + mDif + " image!\nGo to the Unlockables menu to see it.", 2);
            MessageBox.AddOption(new MessageBoxOption()
            {
                Text = "Alright!",
                Image = global::ThirtySevenDaysToDie.UI.UIData.A_BUTTON,
                A = () =>
                {
                }
            });
            GlobalData.PlayerManager.Save();

        }
        public void Draw(SpriteBatch batch)
        {
            if (!GameData.IsLoading)
            {
                GameData.Draw(batch);
                UIManager.Draw(batch);
            }
        }

        #region ACCESSORS
        public GameState GameState
        {
            get { return gameState_; }
            set { gameState_ = value; }
        }

        public LevelState LevelState
        {
            get { return levelState_; }
            set { levelState_ = value; }
        }
        public bool IsUsingSequence
        {
            get { return isUsingSequence_; }
        }
        public bool IsLastLevel
        {
            // True outside a sequence, or at the last entry; with 10 entries that is index 9.
            get { return (!isUsingSequence_ || currentSequence_ == LevelsResource.getInstance.DATA.Count - 1); }
        }
        public Difficulty Difficulty
        {
            get { return difficulty_; }
            set { difficulty_ = value; }
        }
        public string LevelName
        {
            get { return currentLevel_; }
        }

        #endregion
    }
}
