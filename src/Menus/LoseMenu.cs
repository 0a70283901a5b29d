/*
 * Builds the game-over menu, with the title "Game Over" and four options: replay, options, main
 * menu and exit. Input handling and drawing are left entirely to the Menu base class.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using ThirtySevenDaysToDie.Resources;

namespace ThirtySevenDaysToDie.Menus
{
    public class LoseMenu:Menu
    {        
        #region Constructor
        public LoseMenu(String Name)
            : base(Name)
        {
            title_ = "Game Over";

            // Each entry is keyed by its visible label and passes MenuOption a one-element string
            // array plus a help description.
            menuOptions_.Add("Play Again", new MenuOption(new string[] { "REPLAY" }, "Start anew and try again! Real gamers never give up!"));
            menuOptions_.Add("Options", new MenuOption(new string[] { "OPTIONS" }, "Change game settings"));
            menuOptions_.Add("Main Menu", new MenuOption(new string[] { "MAIN" }, "Return to Main Menu"));
            menuOptions_.Add("Exit", new MenuOption(new string[] { "EXIT" }, "Exit THIS game? Impossible!"));

            // These flags tell the base Draw to render the background, panel and title for this
            // screen.
            drawBackground_ = true;
            drawPanel_ = true;
            drawTitle_ = true;
        }
        #endregion

        #region Update and Draw
        /// <summary>
        /// Update and Draw add nothing and only delegate to Menu.
        /// </summary>
        public override void Update(GameTime time)
        {                      
            base.Update(time);
        }

        public override void Draw(SpriteBatch batch)
        {             
            base.Draw(batch);
        }
        #endregion
    }
}
