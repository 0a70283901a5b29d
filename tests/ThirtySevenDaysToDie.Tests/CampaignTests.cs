using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using ThirtySevenDaysToDie.Comic_Player;
using ThirtySevenDaysToDie.GamePlay;
using ThirtySevenDaysToDie.Levels;
using ThirtySevenDaysToDie.Menus;
using ThirtySevenDaysToDie.Objects;
using ThirtySevenDaysToDie.Objects.Enemies;
using ThirtySevenDaysToDie.Objects.Gates;
using ThirtySevenDaysToDie.Objects.Player_Object;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Storyline;
using ThirtySevenDaysToDie.UI;
using Xunit;
using MessageBox = ThirtySevenDaysToDie.Menus.MessageBox;

namespace ThirtySevenDaysToDie.Tests
{
    /// <summary>
    /// The one-player campaign, pause, lose, comics, dialogs and goals, and levels by name, played
    /// with the keyboard pad (GameDriver) through the real game and the shipped level files; and
    /// the rules they rest on. Each game test starts from the main menu.
    /// </summary>
    public class CampaignTests
    {
        const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        static object Field(object owner, Type type, string name) { return type.GetField(name, Hidden).GetValue(owner); }
        static LevelData Level { get { return GameData.LEVEL.LevelData; } }
        static Player P1 { get { return Level.Players.GameObjects[0]; } }
        static LevelState LevelState { get { return GlobalData.GameManager.LevelState; } }
        static Menu ActiveMenu { get { return GlobalData.MenuManager.ActiveMenu; } }

        /// <summary>
        /// The main menu, from the intro (the sign-in prompt answered as a guest) or from whatever
        /// an earlier test left.
        /// </summary>
        static void AtMainMenu()
        {
            GameDriver.PastTheStart();
            GlobalData.GameManager.LevelState = LevelState.LevelNone;
            GlobalData.GameType = GameType.Single;
            GlobalData.GlobalState = GlobalState.Menu;
            GlobalData.MenuManager.SetActiveMenu("Main");
            Menu.IsInputLocked = false;
        }

        /// <summary>
        /// Moves the active menu's selection with the d-pad down to the label and presses A; a
        /// sign-in prompt on the way is answered as a guest.
        /// </summary>
        static void Choose(string label)
        {
            Assert.True(GameDriver.FramesUntil(() => { if (MessageBox.IsVisible) GameDriver.Press(Keys.Escape); return !MessageBox.IsVisible; }, 300));
            GameDriver.Choose(label);
        }

        /// <summary>
        /// From the loading screen of a level: A once it has loaded, then its dialog skipped
        /// with B, then the countdown, until the level runs.
        /// </summary>
        static void PlayLoadedLevel()
        {
            Assert.True(GameDriver.FramesUntil(() => GlobalData.GlobalState == GlobalState.Loading && !GameData.IsLoading, 900));
            Assert.True(GameDriver.FramesUntil(() => { GameDriver.Press(Keys.Space); return GlobalData.GlobalState == GlobalState.Game; }, 300));
            Assert.True(GameDriver.FramesUntil(() => DialogManager.IsVisible, 300));
            GameDriver.Press(Keys.Escape);
            Assert.True(GameDriver.FramesUntil(() => LevelState == LevelState.Running, 300));
        }

        /// <summary>
        /// Does the action while player one's ship is alive, until the check holds (the ship may
        /// be shot down meanwhile).
        /// </summary>
        static bool WhileAlive(Action action, Func<bool> done)
        {
            for (int i = 0; i < 20 && !done(); i++)
                if (GameDriver.FramesUntil(() => P1.isAlive && !(bool)Field(P1, typeof(Player), "dying_"), 100))
                    action();
            return done();
        }

        static void LoadLevelByName(string name)
        {
            // The option the level list (LevelsMenu) and the level-name argument both raise.
            GlobalData.MenuManager.menu_OnChooseMenuOption(new MenuOption(new string[] { "LOADLEVEL", name }), 0);
        }

        static void SkipComic()
        {
            // A checkpoint's save may first ask about the trial: "Ok".
            Assert.True(GameDriver.FramesUntil(() => { if (MessageBox.IsVisible) GameDriver.Press(Keys.Space); return GlobalData.GlobalState == GlobalState.Slideshow; }, 600));
            GameDriver.Press(Keys.Escape);
            GameDriver.Press(Keys.Escape);
        }

        // 1 Player, New Campaign, Easy; start comic, loading screen with its wiki entry,
        // the first level played to its goal, the win screen and the next level.
        [Fact]
        public void OnePlayerCampaignPlaysTheFirstLevelToItsGoalAndGoesOnToTheNext()
        {
            AtMainMenu();
            Choose("1 Player");
            Choose("New Campaign");
            Assert.Equal("Difficulty", ActiveMenu.Name);
            Choose("Easy");
            SkipComic();
            Assert.True(GameDriver.FramesUntil(() => GlobalData.GlobalState == GlobalState.Loading, 300));
            Assert.Equal("Arena 1", UIData.LEVELNAME);
            Assert.NotNull(Field(Field(null, typeof(LoadingScreen), "lssc_"), typeof(LSLevelLoadingStateContext), "wItem_"));
            PlayLoadedLevel();
            Assert.Equal("Arena_1", GlobalData.GameManager.LevelName);

            int spawned = 0;
            foreach (Gate g in Level.Gates.GameObjects.Where(g => g.isAlive))
                g.OnSpawn += (s, p, count) => spawned += count;
            // The player is shot at from the start: each action is tried while the ship is alive.
            Vector2 start = Vector2.Zero;
            Assert.True(WhileAlive(() => { start = P1.Position; GameDriver.Hold(Keys.A); GameDriver.Frames(4); }, () => P1.Position.X < start.X));
            GameDriver.Release(Keys.A);
            ObjectColor color = ObjectColor.none;
            Assert.True(WhileAlive(() => { color = P1.ObjectColor; GameDriver.Press(Keys.Q); }, () => P1.ObjectColor != color));
            int bombs = 0;
            Assert.True(WhileAlive(() => { bombs = P1.Bombs; GameDriver.Press(Keys.E); }, () => P1.Bombs == bombs - 1));
            Assert.True(WhileAlive(() => GameDriver.Press(Keys.E), () => Level.BOMBEXPLODES == 1));

            // Shoot around until the goal (twelve kills) is met.
            Keys[] aim = { Keys.Up, Keys.Right, Keys.Down, Keys.Left };
            int frame = 0;
            Assert.True(GameDriver.FramesUntil(() =>
            {
                foreach (Keys k in aim)
                    GameDriver.Release(k);
                GameDriver.Hold(aim[frame++ / 15 % 4]);
                return LevelState == LevelState.Win;
            }, 5000));
            foreach (Keys k in aim)
                GameDriver.Release(k);
            Assert.True(spawned > 0);
            Assert.True(Level.KILLS >= 12);
            Assert.True(Level.SCORE > 0);
            Assert.Equal(P1.Lives, GlobalData.PlayerManager.PlayerData.Lives[0]);

            // The win screen: A once the statistics have counted up, then the next level's comic.
            Assert.True(GameDriver.FramesUntil(() => LevelStatistics.Finished, 600));
            GameDriver.Press(Keys.Space);
            SkipComic();
            Assert.True(GameDriver.FramesUntil(() => GlobalData.GlobalState == GlobalState.Loading && !GameData.IsLoading, 900));
            Assert.Equal("Arena_2_tankBoss", GlobalData.GameManager.LevelName);
            Assert.Equal(GlobalData.PlayerManager.PlayerData.Lives[0], P1.Lives);
        }

        // The campaign's end and a comic after a level: the campaign's last level, once won,
        // plays its end comic and hands back to the credits and the unlock message.
        [Fact]
        public void WinningTheLastLevelPlaysItsEndComicThenTheCreditsAndTheUnlockMessage()
        {
            AtMainMenu();
            Choose("1 Player");
            Choose("New Campaign");
            Choose("Easy");
            SkipComic();
            PlayLoadedLevel();
            // As if the levels before had been won: the sequence is at its last entry.
            typeof(GameManager).GetField("currentSequence_", Hidden).SetValue(GlobalData.GameManager, LevelsResource.getInstance.DATA.Count - 1);
            Assert.True(GlobalData.GameManager.IsLastLevel);
            // ...and the trial's save prompt at their checkpoint answered "Ok, dont bug me again!".
            bool tryBuying = PlayerManager.TryBuying;
            PlayerManager.TryBuying = false;
            try
            {
                // As if twelve had been shot down: the level's goal is met.
                Level.KILLS = 12;
                Assert.True(GameDriver.FramesUntil(() => LevelState == LevelState.Win && LevelStatistics.Finished, 600));
                GameDriver.Press(Keys.Space);
                Assert.True(GameDriver.FramesUntil(() => GlobalData.GlobalState == GlobalState.Slideshow, 600));
                Assert.Equal("scene5", ((ComicPlayer)Field(null, typeof(AnimComicsPlayer), "comic_")).ComicName);
                Assert.True(GameDriver.FramesUntil(() => GlobalData.GlobalState == GlobalState.Menu, 900));
                Assert.Equal("Credits", ActiveMenu.Name);
                Assert.True(MessageBox.IsVisible);
                Assert.StartsWith("Congratulations! You unlocked the", (string)Field(null, typeof(MessageBox), "text_"));
                Assert.True(GameDriver.FramesUntil(() => { GameDriver.Press(Keys.Space); return !MessageBox.IsVisible; }, 100));
                Choose("Thanks for playing!");
                Assert.Equal("Main", ActiveMenu.Name);
            }
            finally
            {
                PlayerManager.TryBuying = tryBuying;
            }
        }

        // Start in play opens the pause menu; Resume, How to Play and Main Menu.
        [Fact]
        public void StartInPlayOpensThePauseMenuAndItsOptionsDoWhatTheySay()
        {
            AtMainMenu();
            LoadLevelByName("Arena_1");
            PlayLoadedLevel();
            GameDriver.Press(Keys.Tab);
            Assert.Equal(GlobalState.Menu, GlobalData.GlobalState);
            Assert.Equal("Pause", ActiveMenu.Name);
            int time = Level.LevelTime;
            GameDriver.Frames(10);
            Assert.Equal(time, Level.LevelTime);
            Choose("Resume");
            Assert.True(GameDriver.FramesUntil(() => Level.LevelTime > time, 60));
            Assert.Equal(GlobalState.Game, GlobalData.GlobalState);

            GameDriver.Press(Keys.Tab);
            Choose("How to Play");
            Assert.NotNull(Field(ActiveMenu, typeof(PauseMenu), "hD_"));
            GameDriver.Press(Keys.Escape);
            Assert.Null(Field(ActiveMenu, typeof(PauseMenu), "hD_"));
            Assert.Equal(GlobalState.Menu, GlobalData.GlobalState);
            GameDriver.Press(Keys.Escape);
            Assert.Equal(GlobalState.Game, GlobalData.GlobalState);

            GameDriver.Press(Keys.Tab);
            Choose("Main Menu");
            Assert.Equal("Main", ActiveMenu.Name);
            Assert.Equal(GlobalState.Menu, GlobalData.GlobalState);
            Assert.Equal(LevelState.LevelNone, LevelState);
        }

        /// <summary>
        /// The last life is lost (the others as if already gone), then A on the game-over screen.
        /// </summary>
        static void LoseTheLastLife()
        {
            P1.Lives = 1;
            Assert.True(GameDriver.FramesUntil(() => { if (MessageBox.IsVisible) GameDriver.Press(Keys.Space); return LevelState == LevelState.GameOver; }, 900));
            GameDriver.Press(Keys.Space);
            Assert.True(GameDriver.FramesUntil(() => GlobalData.GlobalState == GlobalState.Menu && ActiveMenu.Name == "Lose", 300));
        }

        // Lives run out, the lose menu: Play Again, then Main Menu.
        [Fact]
        public void WhenTheLivesRunOutTheLoseMenuPlaysAgainOrGoesToTheMainMenu()
        {
            AtMainMenu();
            LoadLevelByName("Arena_1");
            PlayLoadedLevel();
            LoseTheLastLife();
            Choose("Play Again");
            Assert.True(GameDriver.FramesUntil(() => GlobalData.GlobalState == GlobalState.Loading && !GameData.IsLoading, 900));
            Assert.Equal("Arena_1", GlobalData.GameManager.LevelName);
            Assert.Equal(15, P1.Lives);
            PlayLoadedLevel();
            LoseTheLastLife();
            Choose("Main Menu");
            Assert.Equal("Main", ActiveMenu.Name);
        }

        // The comics menu plays the chosen scene through and returns to the menu.
        [Fact]
        public void TheComicsMenuPlaysTheChosenSceneThroughAndReturns()
        {
            AtMainMenu();
            Choose("Comics");
            Assert.Equal("Comics", ActiveMenu.Name);
            Choose("Scene 3");
            Assert.True(GameDriver.FramesUntil(() => GlobalData.GlobalState == GlobalState.Slideshow, 600));
            Assert.Equal("scene3", ((ComicPlayer)Field(null, typeof(AnimComicsPlayer), "comic_")).ComicName);
            Assert.True(GameDriver.FramesUntil(() => GlobalData.GlobalState == GlobalState.Menu, 900));
            Assert.Equal("Comics", ActiveMenu.Name);
        }

        // A level's dialog shows and holds the level, A goes through it; the level's clock goal,
        // run out, loses the level with its message.
        [Fact]
        public void ALevelsDialogHoldsTheLevelUntilReadAndItsFailedGoalLosesTheLevel()
        {
            AtMainMenu();
            LoadLevelByName("Arena_1");
            Assert.True(GameDriver.FramesUntil(() => GlobalData.GlobalState == GlobalState.Loading && !GameData.IsLoading, 900));
            Assert.True(GameDriver.FramesUntil(() => { GameDriver.Press(Keys.Space); return GlobalData.GlobalState == GlobalState.Game; }, 300));
            Assert.True(GameDriver.FramesUntil(() => DialogManager.IsVisible, 300));
            Assert.Equal(LevelState.Pause, LevelState);
            int time = Level.LevelTime;
            GameDriver.Frames(10);
            Assert.True(DialogManager.IsVisible);
            Assert.Equal(time, Level.LevelTime);
            // A (Next) goes through its three speeches, then the dialog closes.
            GameDriver.Press(Keys.Space);
            Assert.True(DialogManager.IsVisible);
            Assert.True(GameDriver.FramesUntil(() => { GameDriver.Press(Keys.Space); return !DialogManager.IsVisible; }, 300));
            Assert.True(GameDriver.FramesUntil(() => LevelState == LevelState.Running, 300));

            // As if its five minutes had run down.
            var goals = (System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, ConditionNode>>)Field(Level.LevelGoal, typeof(LevelGoal), "conditions_");
            goals[0]["Clock"].Conditions[0].Counter = 1;
            Assert.True(GameDriver.FramesUntil(() => LevelState != LevelState.Running && LevelState != LevelState.Pause, 300));
            Assert.Equal("The landing zone was overrun.", Field(null, typeof(UIManager), "message_"));
            Assert.True(GameDriver.FramesUntil(() => LevelState == LevelState.GameOver, 300));
        }

        // The level list (the files of Common_Content/Levels) and a level name given at
        // start each load that level.
        [Fact]
        public void ALevelChosenFromTheListOrNamedAtStartLoadsStraightAway()
        {
            AtMainMenu();
            // The level list is closed in the trial.
            Assert.Equal(MenuOptionState.Disabled, ActiveMenu.MenuOptions["Load Level"].MState);
            Guide.SimulateTrialMode = false;
            try
            {
                GameDriver.Frames(1);
                Choose("Load Level");
            }
            finally
            {
                Guide.SimulateTrialMode = true;
            }
            Assert.Equal(Directory.GetFiles("Common_Content/Levels").Select(Path.GetFileNameWithoutExtension).OrderBy(n => n),
                ActiveMenu.MenuOptions.Keys.Where(k => k != "Back").OrderBy(n => n));
            Choose("Arena_5");
            Assert.True(GameDriver.FramesUntil(() => GlobalData.GlobalState == GlobalState.Loading && !GameData.IsLoading, 900));
            Assert.Equal("Arena_5", GlobalData.GameManager.LevelName);

            // Program.Main keeps the first argument in ToLoad; the sign-in that ends the start-up
            // (the player manager as the start leaves it) loads it.
            AtMainMenu();
            typeof(PlayerManager).GetField("playerNames_", Hidden).SetValue(GlobalData.PlayerManager, new string[] { "Guest", "" });
            GlobalData.ToLoad = "Arena_1";
            GlobalData.PlayerManager.BeginInitialize(0, null);
            Assert.True(GameDriver.FramesUntil(() => { if (MessageBox.IsVisible) GameDriver.Press(Keys.Escape); return GlobalData.GlobalState == GlobalState.Loading && !GameData.IsLoading; }, 900));
            Assert.Equal("Arena_1", GlobalData.GameManager.LevelName);
            Assert.Null(GlobalData.ToLoad);
        }

        // Rules: a level goal is won when every order of its conditions is met (a fail-type
        // condition left running counts as met), and lost when a condition fails.
        [Fact]
        public void ALevelGoalIsWonWhenItsConditionsAreMetInOrderAndLostWhenOneFails()
        {
            GameDriver.Start();
            ASLevel level = GameData.LEVEL;
            GameData.LEVEL = new ASLevel();
            GameData.LEVEL.LevelData = new LevelData();
            try
            {
                string won = null, lost = null;
                LevelGoal goal = new LevelGoal();
                goal.OnWin += m => won = m;
                goal.OnLose += m => lost = m;
                goal.OnUpdate += m => { };
                goal.AddCondition(new Condition(ConditionType.KillCountSatisfied, "Main", 0) { Counter = 2, Message = "wave" }, 0);
                goal.AddCondition(new Condition(ConditionType.TimerFailed, "Clock", 0) { Counter = 60000, Message = "late" }, 0);
                goal.AddCondition(new Condition(ConditionType.KillTypeSatisfied, "Main", 1) { Counter = 1, Argument = "Brains", Message = "brains" }, 1);
                GameTime step = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(500));
                Action run = () => { for (int i = 0; i < 10; i++) goal.Update(step); };
                run();
                GameData.LEVEL.LevelData.KILLS = 2;
                run();
                Assert.Null(won);
                GameData.LEVEL.LevelData.KILLS_BRAINS = 1;
                run();
                Assert.Equal("brains", won);
                Assert.Null(lost);

                // An order is left only when all its goals are met.
                won = null;
                goal = new LevelGoal();
                goal.OnWin += m => won = m;
                goal.OnUpdate += m => { };
                goal.AddCondition(new Condition(ConditionType.KillCountSatisfied, "Main", 0) { Counter = 2, Message = "wave" }, 0);
                goal.AddCondition(new Condition(ConditionType.RescueSatisfied, "Side", 0) { Counter = 1, Message = "rescue" }, 0);
                run();
                Assert.Null(won);
                GameData.LEVEL.LevelData.RESCUES = 1;
                run();
                Assert.Equal("rescue", won);

                // A later order's kill-type goal counts kills of its own type from its start.
                won = null;
                goal = new LevelGoal();
                goal.OnWin += m => won = m;
                goal.OnUpdate += m => { };
                goal.AddCondition(new Condition(ConditionType.KillTypeSatisfied, "Main", 0) { Counter = 1, Argument = "Elites", Message = "elites" }, 0);
                goal.AddCondition(new Condition(ConditionType.KillTypeSatisfied, "Main", 1) { Counter = 1, Argument = "UFOs", Message = "ufos" }, 1);
                run();
                GameData.LEVEL.LevelData.KILLS_ELITES = 1;
                run();
                GameData.LEVEL.LevelData.KILLS_UFOS = 1;
                run();
                Assert.Equal("ufos", won);

                goal = new LevelGoal();
                goal.OnLose += m => lost = m;
                goal.OnUpdate += m => { };
                goal.AddCondition(new Condition(ConditionType.TimerFailed, "Clock", 0) { Counter = 2000, Message = "late" }, 0);
                run();
                run();
                Assert.Equal("late", lost);
            }
            finally
            {
                GameData.LEVEL = level;
            }
        }

        // Rules: a shot kill scores the enemy's score times the multiplier, a bomb kill half of it;
        // a death costs a life; a won level carries lives (at least one), bombs and score on.
        [Fact]
        public void KillsScoreByTheMultiplierADeathCostsALifeAndAWinCarriesThemOn()
        {
            AtMainMenu();
            LoadLevelByName("Arena_1");
            Assert.True(GameDriver.FramesUntil(() => GlobalData.GlobalState == GlobalState.Loading && !GameData.IsLoading, 900));
            Eye eye = Level.Eyes.GameObjects.First(e => e.isAlive);
            P1.Multiplier = 3;
            int score = P1.Score;
            GameData.LEVEL.Enemy_OnDying(eye, Level.PlayerProjectiles.GameObjects[0]);
            Assert.Equal(score + eye.SCORE * 3, P1.Score);
            GameData.LEVEL.Enemy_OnDying(eye, Level.Bombs.GameObjects[0]);
            Assert.Equal(score + eye.SCORE * 3 + eye.SCORE / 2 * 3, P1.Score);
            Assert.Equal(P1.Score, Level.SCORE);
            // A dying enemy hit again is not scored again.
            eye.TakeDamage(eye.HPMax, Level.PlayerProjectiles.GameObjects[0]);
            score = P1.Score;
            eye.TakeDamage(1, Level.PlayerProjectiles.GameObjects[0]);
            Assert.Equal(score, P1.Score);

            int lives = P1.Lives;
            P1.Kill();
            Assert.Equal(lives - 1, P1.Lives);
            P1.Lives = 0;
            GlobalData.GameManager.LEVEL_OnWin(null);
            PlayerData data = GlobalData.PlayerManager.PlayerData;
            Assert.Equal(1, data.Lives[0]);
            Assert.Equal(P1.Bombs, data.Bombs[0]);
            Assert.Equal(P1.Score, data.Score[0]);
        }

        // Rules: the shipped Easy sequence steps level by level; only its last level ends the
        // campaign, as does a level played outside a sequence.
        [Fact]
        public void TheEasySequenceStepsLevelByLevelAndItsLastLevelEndsTheCampaign()
        {
            GameDriver.Start();
            LevelsResource.getInstance.Load(Difficulty.Easy);
            var levels = LevelsResource.getInstance.DATA;
            Assert.Equal("Arena_1", levels[0].Name);
            Assert.Equal(new[] { 1 }, levels[0].ComicStart);
            Assert.Single(levels, l => l.IsCheckpoint);
            Assert.NotEmpty(levels[levels.Count - 1].ComicEnd);

            GameManager gm = new GameManager { isUsingSequence_ = true };
            // Past the checkpoint entry, whose step saves.
            typeof(GameManager).GetField("currentSequence_", Hidden).SetValue(gm, levels.Count - 3);
            Assert.False(gm.IsLastLevel);
            Assert.True(gm.LoadNext());
            Assert.Equal(LevelState.ToStart, gm.LevelState);
            Assert.Equal(Fader.FadeType.darken, Fader.Fade);
            Assert.False(gm.IsLastLevel);
            Assert.True(gm.LoadNext());
            Assert.True(gm.IsLastLevel);
            Assert.True(new GameManager().IsLastLevel);
            Fader.Fade = Fader.FadeType.lighten;
        }
    }
}
