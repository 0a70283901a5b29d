/*
 * Lists every file in Common_Content/Levels as a menu option, in the order GetFiles returns them,
 * and ends with a Back option that leads to MAIN. Each level option carries LOADLEVEL and the file
 * name without its last four characters.
 */
using System;

using System.IO;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using ThirtySevenDaysToDie.UI;
using ThirtySevenDaysToDie.Objects;

namespace ThirtySevenDaysToDie.Menus
{
    class LevelsMenu : Menu
    {
        private const Int32 UPDATE_MAX = 1000;

        FileInfo[] levels_;

        public LevelsMenu(String Name) : base(Name)
        {
            title_ = "Load";

            DirectoryInfo dInfo = new DirectoryInfo("Common_Content/Levels");
            levels_ = dInfo.GetFiles();

            for (int i = 0; i < levels_.Length; ++i)
            {
                // Drops the last four characters, so a file named Swamp.lvl becomes the option and
                // argument Swamp.
                String lName = levels_[i].Name.Substring(0, levels_[i].Name.Length - 4);
                menuOptions_.Add(lName, new MenuOption(new String[] { "LOADLEVEL", lName }));
            }

            menuOptions_.Add("Back", new MenuOption(new String[] { "MAIN" }));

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
