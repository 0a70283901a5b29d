/*
 * Pause screen built on the shared Menu. The constructor registers five options keyed by label,
 * each with a command code in Args[0], and a handler opens an inline How to Play panel for the
 * HOWTOPLAY code. While that panel exists it holds the input lock and is updated and drawn over
 * the menu each frame. Pressing B closes it through its OnClose event, which releases its asset
 * and unlocks input. Outside the panel, B from any active player resumes the game.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ThirtySevenDaysToDie.Objects;

namespace ThirtySevenDaysToDie.Menus
{
    /// <summary>
    /// Class for Pause Menu display
    /// </summary>
    public class PauseMenu: Menu
    {
        /// <summary>
        /// Non-null only while the How to Play panel is open; Update and Draw test it each frame.
        /// </summary>
        private HowToPlayDisplay hD_;

        #region Constructor
        public PauseMenu(string Name)
            : base(Name)
        {
            title_ = "Pause Menu";

            // Keys are the shown labels, which SelectMenuOption uses to find options; Args[0] is
            // the code the handler compares against.
            menuOptions_.Add("Resume", new MenuOption(new string[] { "RESUME" }, "Return to battle."));
            menuOptions_.Add("Options", new MenuOption(new string[] { "OPTIONS" }, "Change game settings."));
            menuOptions_.Add("How to Play", new MenuOption(new string[] { "HOWTOPLAY" }, "Alien shooting for dummies!"));
            menuOptions_.Add("Main Menu", new MenuOption(new string[] { "MAIN2" }, "Return to main menu.  ALL GAME PROGRESS WILL BE LOST!"));
            menuOptions_.Add("Exit", new MenuOption(new string[] { "EXIT" }, "Exit game to dashboard... Don't you dare!"));

            drawBackground_ = true;
            drawPanel_ = true;
            drawTitle_ = true;

            // Runs whenever an option is chosen; only the HOWTOPLAY code is handled here.
            OnChooseMenuOption += new ChooseMenuOptionHandler(PauseMenu_OnChooseMenuOption);

        }

        #endregion

        #region HowToView
        void PauseMenu_OnChooseMenuOption(MenuOption menuOption, int playerID)
        {
            // Show How To Play screen
            if (menuOption.Args[0] == "HOWTOPLAY")
            {
                Texture2D image = Resources.UnlockablesResource.getInstance.LoadAsset("HOWTO", "HOWTO");

                hD_ = new HowToPlayDisplay(image);
                hD_.OnClose += new EventHandler(hD__OnClose);
                // The lock stops the base menu and the B-to-resume check in Update from reacting
                // while the panel is open.
                Menu.IsInputLocked = true;
            }
        }

        void hD__OnClose(object sender, EventArgs e)
        {
            // The panel's asset is released before the reference is cleared, so nothing is left
            // holding it.
            hD_.Release();
            hD_ = null;
            Menu.IsInputLocked = false;
        }
        #endregion

        #region Update
        public override void Update(GameTime time)
        {
            // B resumes only while input is unlocked, except in a won or lost level, where it
            // resumes even under the lock.
            if (!IsInputLocked || GlobalData.GameManager.LevelState == Levels.LevelState.Win || GlobalData.GameManager.LevelState == Levels.LevelState.GameOver)
            {
                // Accept input from either player.
                for (int i = 0; i < (GlobalData.GameType == GameType.Multiplayer && GlobalData.Input[1].Assigned ? 2 : 1); ++i)
                {
                    // Resume game
                    if (GlobalData.Input[i].IsNewPress(Buttons.B))
                    {
                        SelectMenuOption("Resume", i);
                    }
                }
            }

            // The panel updates after the resume check, so the B press that closes it fails the
            // locked check first and does not also resume the game.
            base.Update(time);

            if (hD_ != null)
                hD_.Update(time);
        }
        #endregion

        #region Draw
        public override void Draw(SpriteBatch batch)
        {
            // The panel is drawn after the menu so that it covers it.
            base.Draw(batch);
            if (hD_ != null)
                hD_.Draw(batch);
        }
        #endregion

        #region How To Play Class
        /// <summary>
        /// Full-screen How to Play overlay: a dark panel inside the safe area, the image, and a B
        /// button icon beside a "Close" label.
        /// </summary>
        private class HowToPlayDisplay
        {
            #region Variables
            private Texture2D image_, pixel_;

            private Rectangle rPanel_, rImage_, rButton_;
            private Vector2 txt1Size_, txt1Pos_;
            #endregion

            #region Public Variables
            private string txt1_ = "Close";
            public event EventHandler OnClose;
            #endregion

            #region Constructor
            public HowToPlayDisplay(Texture2D image)
            {
                image_ = image;
                
                // The panel fills the screen minus the safe-area margin on every side.
                rPanel_ = new Rectangle((int)UI.UIData.SAFEAREA.X,
                                        (int)UI.UIData.SAFEAREA.Y,
                                        (int)(GlobalData.ScreenSize.X - UI.UIData.SAFEAREA.X*2),
                                        (int)(GlobalData.ScreenSize.Y - UI.UIData.SAFEAREA.Y * 2));
                // The image is inset 50 pixels left and right, 20 from the top and 80 from the
                // bottom, leaving room for the Close row.
                rImage_ = new Rectangle(rPanel_.X + 50,
                                        rPanel_.Y + 20,
                                        rPanel_.Width - 100,
                                        rPanel_.Height - 100);

                txt1Size_ = Resources.FontsResource.MenuFontLarge.MeasureString(txt1_);

                // The Close label ends at the image's right edge, 25 pixels below it.
                txt1Pos_ = new Vector2(rImage_.X + rImage_.Width - txt1Size_.X,
                                       rImage_.Y + rImage_.Height + 25);

                // A 40 by 40 button icon sits 60 pixels left of the label, centered on the label's
                // height.
                rButton_ = new Rectangle((int)(txt1Pos_.X - 60), (int)(txt1Pos_.Y + txt1Size_.Y/2 - 20), 40, 40);

                pixel_ = Resources.ParticlesResource.getInstance.LoadPixel();
            }
            #endregion

            #region Update
            public void Update(GameTime time)
            {
                for (int i = 0; i < (GlobalData.GameType == GameType.Multiplayer && GlobalData.Input[1].Assigned ? 2 : 1); ++i)
                {
                    if ((GlobalData.Input[i].IsNewPress(Buttons.B)))
                    {
                        // Raised on the first B press from any active player; the break makes one
                        // press close the panel only once.
                        OnClose(this, null);
                        break;
                    }
                }

                
            }
            #endregion
            #region Draw
            public void Draw(SpriteBatch batch)
            {
                batch.Begin();
                batch.Draw(pixel_, rPanel_, new Color(0, 0, 0, 0.8f));
                batch.Draw(image_, rImage_, Color.White);
                batch.Draw(UI.UIData.B_BUTTON, rButton_, Color.White);
                batch.DrawString(Resources.FontsResource.MenuFontLarge, txt1_, txt1Pos_, Color.White);
                batch.End();
            }

            public void Release()
            {
                // Releases the "PIXEL" asset once, pairing with the single LoadPixel call in the
                // constructor.
                Resources.ParticlesResource.getInstance.ReleaseObject("PIXEL", 1);
            }
            #endregion
        }
        #endregion
    }
}
