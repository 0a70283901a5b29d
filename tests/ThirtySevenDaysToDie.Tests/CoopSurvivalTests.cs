using System;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using ThirtySevenDaysToDie.Camera;
using ThirtySevenDaysToDie.GamePlay;
using ThirtySevenDaysToDie.Levels;
using ThirtySevenDaysToDie.Menus;
using ThirtySevenDaysToDie.Objects.Player_Object;
using ThirtySevenDaysToDie.UI;
using Xunit;
using MessageBox = ThirtySevenDaysToDie.Menus.MessageBox;

namespace ThirtySevenDaysToDie.Tests
{
    /// <summary>
    /// Through the real game started by GameDriver: the two-player campaign with pad
    /// two (N = A, J/L = stick left/right), and the survival arenas; then the rules they rest on.
    /// </summary>
    public class CoopSurvivalTests : IDisposable
    {
        static readonly FieldInfo boxPlayer_ = typeof(MessageBox).GetField("playerID_", BindingFlags.NonPublic | BindingFlags.Static);

        /// <summary>
        /// Brings the game to its main menu from wherever the tests before left it (a level is
        /// left as the pause menu's Main Menu leaves it).
        /// </summary>
        static void ToMainMenu()
        {
            GameDriver.PastTheStart();
            GlobalData.MenuManager.menu_OnChooseMenuOption(new MenuOption(new string[] { "MAIN2" }), 0);
            GlobalData.GameType = GameType.Single;
            Fader.Fade = Fader.FadeType.clear;
            GameDriver.Frames(2);
            Assert.Equal("Main", GlobalData.MenuManager.ActiveMenu.Name);
        }

        public void Dispose()
        {
            Guide.SimulateTrialMode = true;
            MessageBox.IsVisible = false;
            if (GlobalData.MenuManager != null && !GameData.IsLoading)
                GlobalData.MenuManager.menu_OnChooseMenuOption(new MenuOption(new string[] { "MAIN2" }), 0);
            GlobalData.GameType = GameType.Single;
        }

        /// <summary>
        /// Moves the selection with pad one's d-pad down (key 2) to the option and presses A.
        /// </summary>
        static void ChooseWithPadOne(string label)
        {
            Menu menu = GameDriver.Select(label);
            Assert.True(GameDriver.FramesUntil(() => { GameDriver.Press(Keys.Space); return GlobalData.MenuManager.ActiveMenu != menu || MessageBox.IsVisible || GlobalData.GlobalState != GlobalState.Menu; }, 400));
        }

        /// <summary>
        /// Answers the sign-in and controller prompts as the players do: each box is answered with
        /// A on the pad of the player it asks (pad one Space, pad two N), so both sign in.
        /// </summary>
        static void AnswerPromptsWithA()
        {
            Assert.True(GameDriver.FramesUntil(() =>
            {
                if (MessageBox.IsVisible)
                    GameDriver.Press((int)boxPlayer_.GetValue(null) == 1 ? Keys.N : Keys.Space);
                else
                    GameDriver.Frames(10);
                return !MessageBox.IsVisible;
            }, 400));
        }

        /// <summary>
        /// Goes from the loading screen to play: A on each player's pad, B on the level's dialog.
        /// </summary>
        static void PlayFromTheLoadingScreen()
        {
            Assert.True(GameDriver.FramesUntil(() =>
            {
                if (GlobalData.GlobalState == GlobalState.Slideshow)
                    GameDriver.Press(Keys.Escape);
                if (GlobalData.GlobalState == GlobalState.Loading && !GameData.IsLoading)
                {
                    GameDriver.Press(Keys.Space);
                    GameDriver.Press(Keys.N);
                }
                GameDriver.CloseDialog();
                return GlobalData.GlobalState == GlobalState.Game && GlobalData.GameManager.LevelState == LevelState.Running && !DialogManager.IsVisible;
            }, 3000), GlobalData.GlobalState + " " + GlobalData.GameManager.LevelState + " " + GameData.IsLoading + " " + MessageBox.IsVisible + " " + DialogManager.IsVisible + " " + UIManager.CountDown + " " + Fader.Fade);
        }

        static bool BothAlive()
        {
            return GlobalData.GameManager.LevelState == LevelState.Running && Players.All(p => p.isAlive && !p.isDying);
        }

        static string State()
        {
            return GlobalData.GlobalState + " " + GlobalData.GameManager.LevelState + " " + MessageBox.IsVisible + " " + DialogManager.IsVisible + " " + UIManager.CountDown + " "
                + string.Join(",", Players.Select(p => p.isAlive + "/" + p.isDying + "/" + p.Lives));
        }

        static Player[] Players
        {
            get { return GameData.LEVEL.LevelData.Players.GameObjects; }
        }

        /// <summary>
        /// Scores for a player as the level does for each of his kills.
        /// </summary>
        static void AddScore(int score, int id)
        {
            typeof(ASLevel).GetMethod("AddScore", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(GameData.LEVEL, new object[] { score, Players[id].Position, id });
        }

        /// <summary>
        /// Puts a player on its last life and kills it; the level goes on while it dies.
        /// </summary>
        static void LoseLastLife(Player p)
        {
            p.Lives = 1;
            Assert.True(GameDriver.PlayUntil(() => p.isAlive && !p.isDying, 600));
            p.Kill();
        }

        /// <summary>
        /// Main Menu, 2 Players; player one's A signs in, pad two's A takes the controller box and
        /// signs player two in; New Campaign, Normal, Easy; both press A on the loading screen.
        /// </summary>
        static void StartCoopCampaign()
        {
            ChooseWithPadOne("2 Players");
            Assert.Equal(GameType.Multiplayer, GlobalData.GameType);
            AnswerPromptsWithA();
            Assert.Equal("TwoPlayer", GlobalData.MenuManager.ActiveMenu.Name);
            Assert.True(GlobalData.Input[1].Assigned);
            Assert.Equal(PlayerIndex.Two, GlobalData.Input[1].Index);

            ChooseWithPadOne("New Campaign");
            ChooseWithPadOne("Normal");
            ChooseWithPadOne("Easy");
            PlayFromTheLoadingScreen();
        }

        /// <summary>
        /// Main Menu, 2 Players; player one's A signs in, pad two's A takes the controller
        /// box and signs player two in; New Campaign, Normal, Easy; both press A on the loading
        /// screen and play under the shared camera on the dummy between them, each with his own
        /// lives, score and stick. When both lose their last life the co-op name goes into the
        /// high scores (the trial, which keeps high scores closed, is switched off for that).
        /// </summary>
        [Fact]
        public void TwoPlayersJoinWithPadTwoAndPlayTheCampaignUnderTheSharedCamera()
        {
            ToMainMenu();
            bool split = Camera2D.AlwaysSplitScreen;
            Camera2D.AlwaysSplitScreen = false;
            try
            {
                StartCoopCampaign();
                string tag1 = Gamer.SignedInGamers[PlayerIndex.One].Gamertag;
                string tag2 = Gamer.SignedInGamers[PlayerIndex.Two].Gamertag;
                Assert.Equal(new string[] { tag1, tag2 }, GlobalData.PlayerManager.PlayerData.Name);
                Assert.Equal(2, Players.Length);
                Assert.Equal(CameraMode.SingleScreen, Camera2D.CameraMode);
                Assert.Same(GameData.LEVEL.LevelData.CameraDummy, GlobalData.Camera[2].TrackingBody);
                Assert.Equal(new int[] { 15, 15 }, Players.Select(p => p.Lives).ToArray());

                // Pad two's stick moves player two only; the dummy stays between them.
                Vector2 one = Players[0].Position, two = Players[1].Position;
                GameDriver.Hold(Keys.J);
                GameDriver.Frames(20);
                GameDriver.Release(Keys.J);
                GameDriver.Frames(1);
                Assert.True(Players[1].Position.X < two.X - 20, "player two did not move left");
                Assert.True(Vector2.Distance(one, Players[0].Position) < 1f, "player one moved");
                Assert.True(Vector2.Distance((Players[0].Position + Players[1].Position) / 2, GameData.LEVEL.LevelData.CameraDummy.Position) < 1f);

                // Scores and lives are kept per player, each in his own HUD panel.
                int score0 = Players[0].Score;
                AddScore(300, 1);
                Assert.Equal(score0, Players[0].Score);
                Assert.Equal(Players[1].Score.ToString(), UIData.SCORE[1].ToString());
                Assert.True(GameData.LEVEL.LevelData.SCORE >= 300);

                // B on both pads in one frame closes the pause menu's How to Play once.
                Assert.True(GameDriver.PlayUntil(() => BothAlive(), 600), State());
                GameDriver.Press(Keys.Tab);
                Assert.Equal("Pause", GlobalData.MenuManager.ActiveMenu.Name);
                GameDriver.Choose("How to Play");
                Assert.True(Menu.IsInputLocked);
                GameDriver.Hold(Keys.Escape);
                GameDriver.Hold(Keys.M);
                GameDriver.Frames(4);
                GameDriver.Release(Keys.Escape);
                GameDriver.Release(Keys.M);
                GameDriver.Frames(4);
                Assert.False(Menu.IsInputLocked);
                GameDriver.Press(Keys.Escape);
                Assert.Equal(GlobalState.Game, GlobalData.GlobalState);

                // Both out of lives: the game is lost and the score saved under both names.
                Func<int> saved = () => Highscores2.Storage.Instance.QueryHighscores(tag1 + " & " + tag2, "STORY Easy").Count(h => h.Score >= 300);
                int before = saved();
                Guide.SimulateTrialMode = false;
                LoseLastLife(Players[0]);
                Assert.True(GameDriver.PlayUntil(() => !Players[0].isAlive, 600), State());
                Assert.Equal(LevelState.Running, GlobalData.GameManager.LevelState);
                Assert.Equal("0", UIData.LIVES[0].ToString());
                Assert.True(Players[1].Lives > 0);
                Assert.Equal(Players[1].Lives.ToString(), UIData.LIVES[1].ToString());
                LoseLastLife(Players[1]);
                Assert.True(GameDriver.PlayUntil(() => GlobalData.GameManager.LevelState == LevelState.GameOver, 1200));
                Assert.Equal(before + 1, saved());
            }
            finally
            {
                Guide.SimulateTrialMode = true;
                Camera2D.AlwaysSplitScreen = split;
            }
        }

        /// <summary>
        /// The camera mode choice in a two-player level: the shared camera on the dummy between
        /// the players while both live, the two player cameras when the Split Screen option is on,
        /// and the shared camera on the survivor when one is down; one player has the shared one.
        /// </summary>
        [Fact]
        public void TheCameraIsSharedOnTheDummySplitByTheOptionAndOnTheSurvivorWhenOneIsDown()
        {
            ToMainMenu();
            bool split = Camera2D.AlwaysSplitScreen;
            try
            {
                Camera2D.AlwaysSplitScreen = false;
                StartCoopCampaign();
                Assert.True(GameDriver.PlayUntil(() => BothAlive() && Camera2D.CameraMode == CameraMode.SingleScreen
                    && GlobalData.Camera[2].TrackingBody == GameData.LEVEL.LevelData.CameraDummy, 600), State());

                GlobalData.MenuManager.menu_OnChooseMenuOption(new MenuOption(new string[] { "SPLITSCREEN" }), 0);
                Assert.True(GameDriver.PlayUntil(() => BothAlive() && Camera2D.CameraMode == CameraMode.SplitScreen, 600), State());
                Assert.Same(Players[0], GlobalData.Camera[0].TrackingBody);
                Assert.Same(Players[1], GlobalData.Camera[1].TrackingBody);

                LoseLastLife(Players[1]);
                Assert.True(GameDriver.PlayUntil(() => !Players[1].isAlive, 600));
                Assert.Equal(CameraMode.SingleScreen, Camera2D.CameraMode);
                Assert.Same(Players[0], GlobalData.Camera[2].TrackingBody);

                // A one-player level after a split two-player one has the shared camera.
                GlobalData.MenuManager.menu_OnChooseMenuOption(new MenuOption(new string[] { "MAIN2" }), 0);
                GlobalData.MenuManager.menu_OnChooseMenuOption(new MenuOption(new string[] { "1PLAYER" }), 0);
                AnswerPromptsWithA();
                GlobalData.MenuManager.menu_OnChooseMenuOption(new MenuOption(new string[] { "LOADLEVEL", "Arena_1" }), 0);
                PlayFromTheLoadingScreen();
                GameDriver.Frames(2);
                Assert.Equal(CameraMode.SingleScreen, Camera2D.CameraMode);
                Assert.Same(Players[0], GlobalData.Camera[2].TrackingBody);
            }
            finally
            {
                Camera2D.AlwaysSplitScreen = split;
            }
        }

        /// <summary>
        /// 1 Player, Survival stays closed in the trial; with the trial off (this test's
        /// own switch) Arena #1 and Arena #2 each load their arena level and run.
        /// </summary>
        [Fact]
        public void SurvivalArenasLoadTheirLevelsAndRunOutsideTheTrial()
        {
            ToMainMenu();
            ChooseWithPadOne("1 Player");
            AnswerPromptsWithA();
            GameDriver.Frames(100);
            GameDriver.Select("Survival");
            GameDriver.Press(Keys.Space);
            Assert.Equal("OnePlayer", GlobalData.MenuManager.ActiveMenu.Name);

            Guide.SimulateTrialMode = false;
            try
            {
                string[] arenas = { "Arena #1", "Arena #2" };
                for (int i = 0; i < 2; i++)
                {
                    GameDriver.Frames(2);
                    ChooseWithPadOne("Survival");
                    Assert.Equal("Survival", GlobalData.MenuManager.ActiveMenu.Name);
                    ChooseWithPadOne(arenas[i]);
                    PlayFromTheLoadingScreen();
                    Assert.Equal("Survival_Arena_" + (i + 1), GlobalData.GameManager.LevelName);
                    Assert.Equal(i == 0 ? NewGameType.SURVIVOR1 : NewGameType.SURVIVOR2, MenuManager.NewGameType);
                    Assert.Single(Players);

                    // The arena plays on: three seconds of level time go by.
                    float start = GameData.LEVEL.LevelData.LevelTime;
                    Assert.True(GameDriver.PlayUntil(() => GameData.LEVEL.LevelData.LevelTime > start + 3000, 600), State());
                    Assert.Equal(GlobalState.Game, GlobalData.GlobalState);

                    GlobalData.MenuManager.menu_OnChooseMenuOption(new MenuOption(new string[] { "MAIN2" }), 0);
                    GameDriver.Frames(2);
                    ChooseWithPadOne("1 Player");
                    AnswerPromptsWithA();
                }
            }
            finally
            {
                Guide.SimulateTrialMode = true;
            }
        }

        /// <summary>
        /// The survival end: an arena has no goal, so a death with lives left goes on; the last
        /// life ends the run, its score goes into the arena's table, and A on the game over goes
        /// to the Lose menu though the campaign's continues would allow going on.
        /// </summary>
        [Fact]
        public void ASurvivalRunEndsOnlyWithTheLastLifeKeepsTheScoreAndGoesToTheLoseMenu()
        {
            ToMainMenu();
            Guide.SimulateTrialMode = false;
            try
            {
                GlobalData.MenuManager.menu_OnChooseMenuOption(new MenuOption(new string[] { "SURVIVAL2" }), 0);
                PlayFromTheLoadingScreen();
                Player p = Players[0];

                p.Lives = 2;
                p.Kill();
                Assert.True(GameDriver.PlayUntil(() => p.isAlive && !p.isDying, 600));
                Assert.Equal(LevelState.Running, GlobalData.GameManager.LevelState);
                Assert.Equal(1, p.Lives);

                AddScore(1234, 0);
                int score = GameData.LEVEL.LevelData.SCORE;
                Assert.True(score >= 1234);
                Func<int> saved = () => Highscores2.Storage.Instance.QueryHighscores(null, "SURVIVOR2").Count(h => h.Score >= score);
                int before = saved();
                LoseLastLife(p);
                Assert.True(GameDriver.PlayUntil(() => GlobalData.GameManager.LevelState == LevelState.GameOver, 1200));
                Assert.Equal(before + 1, saved());

                Assert.True(GlobalData.PlayerManager.PlayerData.Continues > 0);
                Assert.True(GameDriver.FramesUntil(() =>
                {
                    GameDriver.Press(Keys.Space);
                    return GlobalData.GlobalState == GlobalState.Menu && GlobalData.MenuManager.ActiveMenu.Name == "Lose";
                }, 600));
            }
            finally
            {
                Guide.SimulateTrialMode = true;
            }
        }
    }
}
