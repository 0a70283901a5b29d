using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ThirtySevenDaysToDie.UI;
using Xunit;
using Xunit.Abstractions;
using MessageBox = ThirtySevenDaysToDie.Menus.MessageBox;

[assembly: TestCollectionOrderer("ThirtySevenDaysToDie.Tests.StartTestsFirst", "ThirtySevenDaysToDie.Tests")]

namespace ThirtySevenDaysToDie.Tests
{
    /// <summary>
    /// Runs StartTests before every other test class: the game starts once per test process, so
    /// only the first class to use GameDriver sees its real start.
    /// </summary>
    public class StartTestsFirst : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
        {
            // The rest by name, so every machine runs them in the same order.
            return testCollections.OrderBy(c => c.DisplayName.EndsWith(".StartTests") ? 0 : 1).ThenBy(c => c.DisplayName, System.StringComparer.Ordinal);
        }
    }

    public class StartTests
    {
        /// <summary>
        /// The window opens at 1280x720 on the intro, A on pad one (Space) binds player one
        /// and leaves it, the loading screen loads the menu content, the sign-in prompt (no profile
        /// is signed in) is answered with B (play as guest) and the main menu shows.
        /// </summary>
        [Fact]
        public void TheGameStartsAndAOnThePadReachesTheMainMenu()
        {
            Assert.Null(GameDriver.Game);
            GameDriver.Start();
            Assert.Equal(1280, GameDriver.Game.GraphicsDevice.PresentationParameters.BackBufferWidth);
            Assert.Equal(720, GameDriver.Game.GraphicsDevice.PresentationParameters.BackBufferHeight);
            Assert.Equal(GlobalState.Intro, GlobalData.GlobalState);

            // The intro takes A only after its 3 seconds of logo.
            Assert.True(GameDriver.FramesUntil(() => { GameDriver.Press(Keys.Space); return GlobalData.Input[0].Assigned; }, 60));
            Assert.Equal(PlayerIndex.One, GlobalData.Input[0].Index);
            Assert.True(GameDriver.FramesUntil(() => GlobalData.GlobalState == GlobalState.Loading, 200));

            Assert.True(GameDriver.FramesUntil(() => MessageBox.IsVisible, 1200));
            Assert.True(GameDriver.FramesUntil(() => { GameDriver.Press(Keys.Escape); return !MessageBox.IsVisible; }, 20));
            Assert.True(GameDriver.FramesUntil(() => GlobalData.GlobalState == GlobalState.Menu, 200));
            Assert.False(MessageBox.IsVisible);
            Assert.NotNull(UIData.MENU_BACKGROUND);
            Assert.Equal("Main", GlobalData.MenuManager.ActiveMenu.Name);
            Assert.Equal("Guest", UIData.MAINPLAYERNAMES[0]);
        }

        /// <summary>
        /// The start as the README gives it: `dotnet run --project src` runs the game in the folder
        /// its build file names, which must be the output folder that holds the game and the
        /// Common_Content it reads with relative paths.
        /// </summary>
        [Fact]
        public void DotnetRunStartsTheGameInItsOutputFolder()
        {
            string project = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../src/ThirtySevenDaysToDie.csproj"));
            string configuration = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
            Process msbuild = Process.Start(new ProcessStartInfo("dotnet", $"msbuild \"{project}\" -p:Configuration={configuration} -getProperty:RunWorkingDirectory") { RedirectStandardOutput = true });
            string folder = msbuild.StandardOutput.ReadToEnd().Trim();
            msbuild.WaitForExit();
            Assert.True(File.Exists(Path.Combine(folder, "ThirtySevenDaysToDie.dll")), folder);
            Assert.True(Directory.Exists(Path.Combine(folder, "Common_Content", "Levels")), folder);
        }
    }
}
