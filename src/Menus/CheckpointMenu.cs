/*
 * Builds a "Load Game" menu from the current profile's saves, with one option per save and a
 * trailing Back entry. Reload asks the player manager for save names. A null result sends a BACK
 * choice straight back to the menu manager; an empty array shows a message box whose Ok does the
 * same. Otherwise each underscore-joined save name becomes a LOADGAME option whose data carries
 * the name's parts. Sign-in and sign-out events rebuild the list, but only while this menu is the
 * active one. Update enables or disables every option except Back on each frame, following trial
 * mode.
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

namespace ThirtySevenDaysToDie.Menus
{
    class CheckpointMenu : Menu
    {
        /// <summary>
        /// Save names from the most recent Reload; each name's underscore-separated parts become
        /// the data of its menu option.
        /// </summary>
        string[] savedGames_;

        public CheckpointMenu(string Name)
            : base(Name)
        {
            title_ = "Load Game";
            drawBackground_ = true;
            drawPanel_ = true;
            drawTitle_ = true;
            // A profile change can change which saves exist, so both handlers rebuild the list;
            // their guard means changes while another menu is showing are ignored.
            SignedInGamer.SignedIn += new EventHandler<SignedInEventArgs>(SignedInGamer_SignedIn);
            SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(SignedInGamer_SignedOut);
        }

        void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {
            if (GlobalData.MenuManager.ActiveMenu == this)
            {
                this.Reload();
            }
        }

        void SignedInGamer_SignedIn(object sender, SignedInEventArgs e)
        {
            if (GlobalData.MenuManager.ActiveMenu == this)
            {
                this.Reload();
            }
        }

        public override void Reload()
        {
            // Returning early leaves the existing options untouched when Reload is called on a
            // menu that is not showing.
            if (GlobalData.MenuManager.ActiveMenu != this)
                return;
            menuOptions_.Clear();

            savedGames_ = GlobalData.PlayerManager.RetrieveSaves();

            // With no save list at all the menu leaves at once by sending the same BACK option the
            // Back entry carries, and the options stay cleared.
            if (savedGames_ == null)
            {
                GlobalData.MenuManager.menu_OnChooseMenuOption(new MenuOption(new string[] { "BACK" }), 0);
                return;
            }

            // The message box is shown but execution continues, so the loop adds nothing and the
            // Back entry is still added below.
            if (savedGames_.Length == 0)
            {
                MessageBox.Show("No saved games found for this proflie", 0);
                MessageBox.AddOption(new MessageBoxOption()
                {
                    Text = "Ok",
                    Image = UIData.A_BUTTON,
                    A = delegate()
                    {
                        GlobalData.MenuManager.menu_OnChooseMenuOption(new MenuOption(new string[] { "BACK" }), 0);
                    }
                });
            }
            foreach (string savegame in savedGames_)
            {
                // Example: "Alpha_Beta" gives tokens {"Alpha","Beta"}, data
                // {"LOADGAME","Alpha","Beta"} and the label "Alpha vs Beta".
                string[] tokens = savegame.Split('_');
                string[] data = new string[tokens.Length + 1];
                data[0] = "LOADGAME";
                tokens.CopyTo(data, 1);
                string text = savegame.Replace("_", " vs ");
                menuOptions_.Add(text, new MenuOption(data));
            }

            // The key must stay exactly "Back", because Update compares against that text to keep
            // this entry enabled.
            menuOptions_.Add("Back", new MenuOption(new string[] { "BACK" }, "Return to previous menu"));
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            // This check runs on every frame, so leaving trial mode re-enables the save entries on
            // the next Update without a Reload.
            if (Guide.IsTrialMode)
            {
                foreach (string text in menuOptions_.Keys)
                {
                    if (text != "Back")
                    {
                        menuOptions_[text].MState = MenuOptionState.Disabled;
                    }
                }
            }
            else
            {
                foreach (string text in menuOptions_.Keys)
                {
                    if (text != "Back")
                    {
                        menuOptions_[text].MState = MenuOptionState.Normal;
                    }
                }
            }
        }

    }
}
