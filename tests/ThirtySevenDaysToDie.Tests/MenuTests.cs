using System;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using ThirtySevenDaysToDie.Camera;
using ThirtySevenDaysToDie.Levels;
using ThirtySevenDaysToDie.Menus;
using ThirtySevenDaysToDie.UI;
using Xunit;
using MessageBox = ThirtySevenDaysToDie.Menus.MessageBox;

namespace ThirtySevenDaysToDie.Tests
{
    /// <summary>
    /// Menu navigation through the real menus and the real MenuManager of the game started headless
    /// by GameDriver and brought to its main menu. Options are chosen the way a menu raises them,
    /// through the menu's own OnChooseMenuOption event.
    /// </summary>
    public class MenuTests : IDisposable
    {
        /// <summary>
        /// If the game has not yet reached its menus, goes through its start as a player does: A on
        /// pad one leaves the intro, the menu content loads, and the sign-in prompt is answered with
        /// B (play as guest). Then shows the main menu, whatever state earlier tests left.
        /// </summary>
        static MenuManager StartAtMainMenu()
        {
            GameDriver.PastTheStart();
            MessageBox.IsVisible = false;
            GlobalData.GlobalState = GlobalState.Menu;
            GlobalData.GameType = GameType.Single;
            GlobalData.MenuManager.SetActiveMenu("Main");
            return GlobalData.MenuManager;
        }

        /// <summary>
        /// Leaves the game on the main menu for whatever runs next.
        /// </summary>
        public void Dispose()
        {
            if (UIData.MENU_BACKGROUND == null)
                return;
            MessageBox.IsVisible = false;
            GlobalData.GlobalState = GlobalState.Menu;
            GlobalData.GameType = GameType.Single;
            GlobalData.MenuManager.SetActiveMenu("Main");
        }

        /// <summary>
        /// Chooses the option with this label on the active menu as pressing A on it does.
        /// </summary>
        static void Choose(MenuManager mm, string label)
        {
            typeof(Menu).GetMethod("SelectMenuOption", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(mm.ActiveMenu, new object[] { label, 0 });
            // A sign-in prompt may open over the menu; it is not part of these tests.
            MessageBox.IsVisible = false;
        }

        /// <summary>
        /// B on any menu sends BACK straight to the manager.
        /// </summary>
        static void PressB(MenuManager mm)
        {
            mm.menu_OnChooseMenuOption(new MenuOption(new string[] { "BACK" }), 0);
        }

        [Fact]
        public void ChoosingAnOptionOpensItsMenuAndBackReturns()
        {
            MenuManager mm = StartAtMainMenu();

            Choose(mm, "Options");
            Assert.Equal("Options", mm.ActiveMenu.Name);
            Choose(mm, "Safe Area");
            Assert.Equal("SafeArea", mm.ActiveMenu.Name);
            Choose(mm, "Back");
            Assert.Equal("Options", mm.ActiveMenu.Name);
            Choose(mm, "Back");
            Assert.Equal("Main", mm.ActiveMenu.Name);

            Choose(mm, "1 Player");
            Assert.Equal("OnePlayer", mm.ActiveMenu.Name);
            Assert.Equal(GameType.Single, GlobalData.GameType);
            Choose(mm, "New Campaign");
            Assert.Equal("Difficulty", mm.ActiveMenu.Name);
            Choose(mm, "Back");
            Assert.Equal("OnePlayer", mm.ActiveMenu.Name);
            PressB(mm);
            Assert.Equal("Main", mm.ActiveMenu.Name);

            Choose(mm, "Credits");
            Assert.Equal("Credits", mm.ActiveMenu.Name);
            PressB(mm);
            Assert.Equal("Main", mm.ActiveMenu.Name);
            // B on the main menu has nowhere to go.
            PressB(mm);
            Assert.Equal("Main", mm.ActiveMenu.Name);
        }

        [Fact]
        public void TwoPlayersChooseAGameModeAndItsBackReturnsToTheTwoPlayerMenu()
        {
            MenuManager mm = StartAtMainMenu();
            try
            {
                Choose(mm, "2 Players");
                Assert.Equal("TwoPlayer", mm.ActiveMenu.Name);
                Assert.Equal(GameType.Multiplayer, GlobalData.GameType);
                Choose(mm, "New Campaign");
                Assert.Equal("MultiplayerMode", mm.ActiveMenu.Name);
                Choose(mm, "Color Lock");
                Assert.Equal(MultiplayerMode.ColorLock, GlobalData.MultiplayerMode);
                Assert.Equal("Difficulty", mm.ActiveMenu.Name);
                PressB(mm);
                Assert.Equal("MultiplayerMode", mm.ActiveMenu.Name);
                // The mode menu's Back names the two-player menu: it goes back there, not forward.
                Choose(mm, "Back");
                Assert.Equal("TwoPlayer", mm.ActiveMenu.Name);
                PressB(mm);
                Assert.Equal("Main", mm.ActiveMenu.Name);
            }
            finally
            {
                GlobalData.GameType = GameType.Single;
                GlobalData.MultiplayerMode = MultiplayerMode.Normal;
            }
        }

        [Fact]
        public void OptionsOpenedFromPauseReturnToPauseAndResumeGoesBackToPlay()
        {
            MenuManager mm = StartAtMainMenu();
            mm.SetActiveMenu("Pause");

            Choose(mm, "Options");
            Assert.Equal("Options", mm.ActiveMenu.Name);
            Choose(mm, "Back");
            Assert.Equal("Pause", mm.ActiveMenu.Name);

            Choose(mm, "Resume");
            Assert.Equal(GlobalState.Game, GlobalData.GlobalState);
        }

        [Fact]
        public void StartInPlayOpensPause()
        {
            StartAtMainMenu();
            GlobalData.GlobalState = GlobalState.Game;
            // No level is loaded here, so the level is not in its Running state.
            GlobalData.GameManager.LevelState = LevelState.LevelNone;

            SetPad(GlobalData.Input[0], new GamePadState(), new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(), new GamePadButtons(Buttons.Start), new GamePadDPad()));
            try
            {
                GlobalData.GameManager.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(16)));
            }
            finally
            {
                SetPad(GlobalData.Input[0], new GamePadState(), new GamePadState());
            }

            Assert.Equal(GlobalState.Menu, GlobalData.GlobalState);
            Assert.Equal("Pause", GlobalData.MenuManager.ActiveMenu.Name);
        }

        [Fact]
        public void TrialModeKeepsHighScoresClosedAndTheFullGameOpensThem()
        {
            MenuManager mm = StartAtMainMenu();
            GameTime time = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(16));
            Assert.True(Guide.IsTrialMode);

            // The main menu greys High Scores out on its update while the game is a trial.
            mm.Update(time);
            Choose(mm, "High Scores");
            Assert.Equal("Main", mm.ActiveMenu.Name);

            Guide.SimulateTrialMode = false;
            try
            {
                mm.Update(time);
                Choose(mm, "High Scores");
                Assert.Equal("HighScores", mm.ActiveMenu.Name);
            }
            finally
            {
                Guide.SimulateTrialMode = true;
            }
        }

        [Fact]
        public void SplitScreenOptionSwitchesTheCameraSetting()
        {
            MenuManager mm = StartAtMainMenu();
            bool before = Camera2D.AlwaysSplitScreen;
            try
            {
                mm.menu_OnChooseMenuOption(new MenuOption(new string[] { "SPLITSCREEN" }), 0);
                Assert.True(Camera2D.AlwaysSplitScreen);
                mm.menu_OnChooseMenuOption(new MenuOption(new string[] { "AUTOSCREEN" }), 0);
                Assert.False(Camera2D.AlwaysSplitScreen);
            }
            finally
            {
                Camera2D.AlwaysSplitScreen = before;
            }
        }

        /// <summary>
        /// Puts a pad state into an input helper as if it had been read on the last two updates.
        /// </summary>
        static void SetPad(InputHelper input, GamePadState last, GamePadState current)
        {
            typeof(InputHelper).GetField("_lastGamepadState", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(input, last);
            typeof(InputHelper).GetField("_currentGamepadState", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(input, current);
        }
    }
}
