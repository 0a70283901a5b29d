/*
 * Builds a menu page listing seven comic scenes and a back entry. Each entry carries a command
 * array that the Menu base class handles, and updating and drawing pass straight to the base.
 */
using System.IO;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.UI;

namespace ThirtySevenDaysToDie.Menus
{
    public class ComicsMenu : Menu
    {
        FileInfo[] comics_;

        public ComicsMenu(string Name)
            : base(Name)
        {
            title_ = "Comics Menu";
            // Runs i = 1 through 7, so the keys read "Scene 1" to "Scene 7" and the same number
            // goes in as the command argument.
            for (int i = 1; i <= 7; i++)
            {
                menuOptions_.Add("Scene " + i, new MenuOption(new string[] { "LOADCOMIC", i.ToString() }));
            }

            menuOptions_.Add("Back", new MenuOption(new string[] { "MAIN" }));

            drawBackground_ = true;
            drawPanel_ = true;
            drawTitle_ = true;
            drawBackButton = true;
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
        }



        public void Draw(SpriteBatch batch)
        {
            base.Draw(batch);
        }



    }
}
