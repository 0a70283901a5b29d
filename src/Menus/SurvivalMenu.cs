/*
 * Builds the survival load menu. The constructor fills menuOptions_ with two arena entries and a
 * Back entry, and turns on the inherited background, panel, title and back-button drawing; Update
 * and Draw pass straight to Menu.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using ThirtySevenDaysToDie.Resources;

namespace ThirtySevenDaysToDie.Menus
{
    class SurvivalMenu : Menu
    {
        public SurvivalMenu(string Name) : base(Name)
        {
            //main
            title_ = "Load";
            // Each entry is keyed by its label. The arena entries also pass a second string, which
            // Back leaves out.
            menuOptions_.Add("Arena #1",
                new MenuOption(new string[] { "SURVIVAL1" }, "Survival Arena #1"));
            menuOptions_.Add("Arena #2",
                new MenuOption(new string[] { "SURVIVAL2" }, "Survival Arena #2"));
            menuOptions_.Add("Back",
                new MenuOption(new string[] { "MAIN" }));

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
