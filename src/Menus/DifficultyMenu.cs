/*
 * Sets up a difficulty page with three difficulty entries and a back entry, each holding a command
 * and a description line. On every update it enables or disables the harder choices depending on
 * whether the game runs in trial mode. Menu handling and drawing are left to the Menu base class.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.UI;


namespace ThirtySevenDaysToDie.Menus
{
    public class DifficultyMenu : Menu
    {


        public DifficultyMenu(string Name)
            : base(Name)
        {
            title_ = "Difficulty";

            menuOptions_.Add("Easy", new MenuOption(new string[] { "EASY" }, "Rookie heaven! Plenty of lives, easy levels, unlimited continues!"));
            menuOptions_.Add("Normal", new MenuOption(new string[] { "NORMAL" }, "Difficult levels, few lives, 5 continues"));
            menuOptions_.Add("Hard", new MenuOption(new string[] { "HARD" }, "Real gamers only! Hard levels, few lives, NO continues!"));
            menuOptions_.Add("Back", new MenuOption(new string[] { "BACK" }, "Return to previous menu"));

            drawBackground_ = true;
            drawPanel_ = true;
            drawTitle_ = true;
            drawBackButton = true;
        }

        public override void Update(GameTime time)
        {
            base.Update(time);

            // This is checked on every update rather than once in the constructor, so the Normal
            // and Hard states follow Guide.IsTrialMode whenever it changes. Easy and Back are
            // never disabled here.
            if (Guide.IsTrialMode)
            {
                menuOptions_["Normal"].MState = MenuOptionState.Disabled;
                menuOptions_["Hard"].MState = MenuOptionState.Disabled;
            }
            else
            {
                menuOptions_["Normal"].MState = MenuOptionState.Normal;
                menuOptions_["Hard"].MState = MenuOptionState.Normal;
            }
        }

        public void Draw(SpriteBatch batch)
        {
            base.Draw(batch);
        }



    }
}
