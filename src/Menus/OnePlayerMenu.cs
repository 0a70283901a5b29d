/*
 * One-player submenu offering campaign, survival, loading and a way back to the main menu. Each
 * option maps a label to the name of the menu it leads to and a description. It subscribes to
 * gamer sign-in and sign-out events, and both call Reload, which rebuilds the options and adds a
 * Sign In entry while the main player is a Guest. Each Update also disables Survival and Load Game
 * in trial mode and enables them otherwise.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.UI;
using ThirtySevenDaysToDie.Camera;

namespace ThirtySevenDaysToDie.Menus
{
    public class OnePlayerMenu : Menu
    {
        public OnePlayerMenu(String Name) : base(Name)
        {

            title_ = "1 Player";

            // Dictionary-style keys; Update looks up "Survival" and "Load Game" by these exact
            // strings.
            menuOptions_.Add("New Campaign", new MenuOption(new String[] { "NEW" }, "Start new campaign here"));
            menuOptions_.Add("Survival", new MenuOption(new String[] { "SURVIVAL" }, "Survive increasingly difficult waves of incoming aliens!"));
            menuOptions_.Add("Load Game", new MenuOption(new String[] { "CHECKPOINTS" }, "Continue where you left off"));
            menuOptions_.Add("Back", new MenuOption(new String[] { "MAIN" }, "Return to Main Menu"));

            drawBackground_ = true;
            drawTitle_ = true;

            // These handlers are static events, so they fire for any sign-in or sign-out while
            // this menu instance exists, not only while it is shown.
            SignedInGamer.SignedIn += new EventHandler<Microsoft.Xna.Framework.GamerServices.SignedInEventArgs>(SignedInGamer_SignedIn);
            SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(SignedInGamer_SignedOut);

            drawBackButton = true;
            

        }

        void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {
            Reload();
        }

        void SignedInGamer_SignedIn(object sender, SignedInEventArgs e)
        {
            Reload();
        }

        public override void Reload()
        {
            // The options are cleared first, so every rebuild starts from the same base entries.
            menuOptions_.Clear();
            menuOptions_.Add("New Campaign", new MenuOption(new String[] { "NEW" }, "Start new campaign here"));
            menuOptions_.Add("Survival", new MenuOption(new String[] { "SURVIVAL" }, "Survive increasingly difficult waves of incoming aliens!"));
            menuOptions_.Add("Load Game", new MenuOption(new String[] { "CHECKPOINTS" }, "Continue where you left off"));

            if (UIData.MAINPLAYERNAMES[0] == "Guest" && !menuOptions_.ContainsKey("Sign In"))
            {
                // A Sign In entry is only offered while the first main player name is exactly
                // "Guest".
                menuOptions_.Add("Sign In", new MenuOption(new String[] { "SIGNIN1" }));
            }
            if (UIData.MAINPLAYERNAMES[0] != "Guest" && menuOptions_.ContainsKey("Sign In"))
            {
                menuOptions_.Remove("Sign In");
            }

            // The selection is reset to the first entry, because the option list may have changed
            // length.
            selectedItem_ = 0;
            // Back is re-added after the Sign In check, so it is present on every rebuild.
            menuOptions_.Add("Back", new MenuOption(new String[] { "MAIN" }, "Return to Main Menu"));

        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            // This is checked every frame after the base update, so the option states follow trial
            // mode as soon as it changes.
            if (Guide.IsTrialMode)
            {
                menuOptions_["Survival"].MState = MenuOptionState.Disabled;
                menuOptions_["Load Game"].MState = MenuOptionState.Disabled;
            }
            else
            {
                menuOptions_["Survival"].MState = MenuOptionState.Normal;
                menuOptions_["Load Game"].MState = MenuOptionState.Normal;
            }
        }

        public void Draw(SpriteBatch batch)
        {
            base.Draw(batch);
        }

    }
}
