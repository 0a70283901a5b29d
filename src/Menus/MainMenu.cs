/*
 * Builds the main menu's option table, handles one choice itself and keeps the table in step with
 * trial mode on every frame. Choosing the option whose code is HOWTO loads an image, opens a
 * private HowToPlayDisplay overlay and locks the menu's input. The overlay's close event releases
 * it, clears the field and unlocks input again. While the overlay exists, Update and Draw forward
 * to it after the base menu, so it is updated and painted on top. Update also adds or removes a
 * purchase option and disables or re-enables two options, depending on Guide.IsTrialMode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Menus;
using ThirtySevenDaysToDie.UI;
using ThirtySevenDaysToDie.Resources;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;


namespace ThirtySevenDaysToDie.Menus
{
    /// <summary>
    /// Class <see cref="MainMenu"/>
    /// Main Menu class. Displays all of the main-menu options
    /// </summary>
    public class MainMenu : Menu
    {
        /// <summary>
        /// Main constructor of the class
        /// </summary>
        /// <param name="Name">OPTIONAL: Name - Sets the name of the <see cref="Menu"/> - normally not used</param>
        public MainMenu(string Name)
            : base(Name)
        {

            title_ = "Main Menu";

            // Keys are the on-screen labels. Update looks up "High Scores", "Load Level", "Buy Full Game" and
            // "Exit" by these exact strings, so renaming a label means changing those lookups too.
            // Args[0] is the code that the choose handler tests.
            menuOptions_.Add("1 Player",
                new MenuOption(new String[] { "1PLAYER" }, "Single player campaign"));

            menuOptions_.Add("2 Players",
                new MenuOption(new String[] { "2PLAYER" }, "Cooperative campaign"));

            menuOptions_.Add("Unlockables", new MenuOption(new String[] { "UNLOCKABLE" }, "Complete the game challenges to unlock more cool stuff!"));
            menuOptions_.Add("Options",
                new MenuOption(new String[] { "OPTIONS" }, "Change game settings"));
            menuOptions_.Add("High Scores", new MenuOption(new String[] { "HS" }, "View local and online highscores"));

            menuOptions_.Add("How to Play",
                new MenuOption(new String[] { "HOWTO" }, "Alien shooting for dummies!"));

            menuOptions_.Add("Credits", new MenuOption(new String[] { "CREDITS" }, "Check out the guys who made this cool game!"));

            // The comics and level lists (ComicsMenu, LevelsMenu) lead back here.
            menuOptions_.Add("Comics", new MenuOption(new String[] { "COMICS" }, "Watch the story scenes again"));
            menuOptions_.Add("Load Level", new MenuOption(new String[] { "LEVELS" }, "Play any level of the game"));

            menuOptions_.Add("Exit", new MenuOption(new String[] { "EXIT" }, "Press this and your XBOX will detonate!"));

            drawBackground_ = true;
            drawTitle_ = true;
            drawBackButton = false;

            // Only the HOWTO code does anything in this handler; every other code passes through
            // it with no effect.
            OnChooseMenuOption += new ChooseMenuOptionHandler(MainMenu_OnChooseMenuOption);

        }

        void MainMenu_OnChooseMenuOption(MenuOption menuOption, int playerID)
        {
            if (menuOption.Args[0] == "HOWTO")
            {
                Texture2D t = UnlockablesResource.getInstance.LoadAsset("HOWTO", "HOWTO");

                hD_ = new HowToPlayDisplay(t);
                hD_.OnClose += hD__OnClose;

                
                // Stays locked until hD__OnClose clears it, which happens when the overlay is
                // closed.
                IsInputLocked = true;
            }
        }

        void hD__OnClose(object sender, EventArgs e)
        {
            // Runs from inside hD_.Update when a player presses B. Once the field is nulled, the
            // display is no longer updated or drawn.
            hD_.Release();
            hD_ = null;


            IsInputLocked = false;
        }

        /// <summary>
        /// Null whenever no overlay is open; Update and Draw both test it before use.
        /// </summary>
        HowToPlayDisplay hD_;

        /// <see cref="Menu.Update">Update method</see>
        /// Updates the menu-time
        public override void Update(GameTime time)
        {
            base.Update(time);

            // The overlay's own Update may fire OnClose and null this field, so Draw tests it
            // again rather than relying on this check.
            if (hD_ != null)
                hD_.Update(time);

            #region Trial Mode Implementation
            // Update size of menu and menu availability for trial mode
            if (Guide.IsTrialMode)
            {
                // Reapplied on every frame in trial mode, just as the else branch reapplies Normal
                // on every frame outside it.
                menuOptions_["High Scores"].MState = MenuOptionState.Disabled;
                menuOptions_["Load Level"].MState = MenuOptionState.Disabled;
                if (!menuOptions_.Keys.Contains("Buy Full Game"))
                {
                    // Exit is removed and added again after the purchase option, so it goes in
                    // after it. The Contains check limits this to one insertion, however many
                    // frames trial mode lasts.
                    menuOptions_.Remove("Exit");
                    menuOptions_.Add("Buy Full Game", new MenuOption(new String[] { "BUY" }, "Of course we've reserved a copy just for you"));
                    menuOptions_.Add("Exit", new MenuOption(new String[] { "EXIT" }, "Press this and your XBOX will detonate!"));
                }
            }
            else
            {
                // Remove the "Buy Game" item if it exists
                if (menuOptions_.Keys.Contains("Buy Full Game"))
                {
                    menuOptions_.Remove("Buy Full Game");

                    // Protect the selected item from null reference
                    if (selectedItem_ >= maxItems_)
                    {
                        // Leaving trial mode shrinks the list by one option. If the selection
                        // index is at or past maxItems_, it moves to the last remaining option;
                        // for example, ten options left gives index 9.
                        selectedItem_ = menuOptions_.Count - 1;
                    }
                }
                // Reset menu-option state
                menuOptions_["High Scores"].MState = MenuOptionState.Normal;
                menuOptions_["Load Level"].MState = MenuOptionState.Normal;
            }
            #endregion
        }

        /// <see cref="Menu.Draw">Draw method</see>
        public override void Draw(SpriteBatch batch)
        {
            // The base menu is drawn first so that the overlay covers it.
            base.Draw(batch);

            if (hD_ != null)
                hD_.Draw(batch);
        }

        private class HowToPlayDisplay
        {
            private Texture2D image_;
            private Texture2D pixel_;

            public event EventHandler OnClose;

            private Rectangle rPanel_;
            private Rectangle rImage_;
            private Rectangle rButton_;

            private Vector2 txt1Size_;
            private Vector2 txt1Pos_;

            private string txt1_ = "Close";

            public HowToPlayDisplay(Texture2D image)
            {
                image_ = image;

                // The panel fills the screen inside the safe-area margin on every side. For
                // example, a 1280 x 720 screen with a 64 x 36 margin gives a 1152 x 648 panel at
                // (64, 36).
                rPanel_ = new Rectangle((int)UI.UIData.SAFEAREA.X, (int)UI.UIData.SAFEAREA.Y, (int)(GlobalData.ScreenSize.X - UI.UIData.SAFEAREA.X * 2), (int)(GlobalData.ScreenSize.Y - UI.UIData.SAFEAREA.Y * 2));

                // The image is inset 50 px at the left and right and 20 px at the top, which
                // leaves 80 px beneath it for the Close row.
                rImage_ = new Rectangle(rPanel_.X + 50, rPanel_.Y + 20, rPanel_.Width - 100, rPanel_.Height - 100);

                txt1Size_ = FontsResource.MenuFontLarge.MeasureString(txt1_);
                // The text is right-aligned to the image's right edge and sits 25 px below the
                // image.
                txt1Pos_ = new Vector2(rImage_.X + rImage_.Width - txt1Size_.X, rImage_.Y + rImage_.Height + 25);

                // A 40 x 40 button icon whose right edge is 20 px left of the text and whose
                // centre is level with the text's vertical middle.
                rButton_ = new Rectangle((int)(txt1Pos_.X - 60), (int)(txt1Pos_.Y + txt1Size_.Y / 2 - 20), 40, 40);

                // Release gives PIXEL back to this same resource, so each display is released when
                // it closes.
                pixel_ = ParticlesResource.getInstance.LoadPixel();
            }

            public void Update(GameTime time)
            {
                // Player 1's input is always read; player 2's input is read only in a multiplayer
                // game where that input is assigned.
                for (int i = 0, l = (GlobalData.GameType == GameType.Multiplayer && GlobalData.Input[1].Assigned ? 2 : 1); i < l; i++)
                {

                    if (GlobalData.Input[i].IsNewPress(Buttons.B))
                    {
                        // The handler releases the display and nulls the owner's reference. The
                        // break stops a second player's B press in the same frame from firing the
                        // event again.
                        OnClose(this, null);
                        break;
                    }
                }
            }

            public void Draw(SpriteBatch batch)
            {
                // Opens and ends its own batch pass, so the caller must not be inside a Begin when
                // it calls this.
                batch.Begin();

                // The single pixel is stretched over the panel at 80 percent black to dim the menu
                // behind it.
                batch.Draw(pixel_, rPanel_, new Color(0f, 0f, 0f,0.8f));

                batch.Draw(image_, rImage_, Color.White);

                batch.Draw(UIData.B_BUTTON,rButton_,Color.White);
                batch.DrawString(global::ThirtySevenDaysToDie.Resources.FontsResource.MenuFontLarge, txt1_, txt1Pos_, Color.White);
                batch.End();
            }

            public void Release()
            {
                // Gives PIXEL back, with a count of one, to the resource that LoadPixel drew from
                // in the constructor.
                ParticlesResource.getInstance.ReleaseObject("PIXEL", 1);
            }
            
        }
        
    }

}
