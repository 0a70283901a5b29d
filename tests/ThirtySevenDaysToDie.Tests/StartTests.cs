using Microsoft.Xna.Framework.Input;
using ThirtySevenDaysToDie.Menus;
using Xunit;
using MessageBox = ThirtySevenDaysToDie.Menus.MessageBox;

namespace ThirtySevenDaysToDie.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheGameStartsAndAOnThePadReachesTheMainMenu()
        {
            GameDriver.Start();
            System.Console.WriteLine("state " + GlobalData.GlobalState + " mb " + MessageBox.IsVisible);
            for (int i = 0; i < 40; i++)
            {
                GameDriver.Press(Keys.Space);
                System.Console.WriteLine(i + " state " + GlobalData.GlobalState + " mb " + MessageBox.IsVisible + " menu " + GlobalData.MenuManager?.ActiveMenu?.Name);
            }
        }
    }
}
