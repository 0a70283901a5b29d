/*
 * Shows three unlockable images as menu options. Each option is locked or unlocked from saved game
 * progress, a thumbnail of the selected one is drawn beside the menu, and unlocked images can be
 * opened full screen. Reload runs only while this menu is active, and again whenever a storage
 * device is selected while it is active; it loads the thumbnails and sets each option's state and
 * tip from GameProgressData. Choosing an unlocked option opens an UnlockDisplay and locks menu
 * input. Pressing B raises OnClose, whose handler releases the display and unlocks input. While
 * the display exists, Draw shows it instead of the thumbnail.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.GamePlay;
using ThirtySevenDaysToDie.UI;
using Highscores2;

namespace ThirtySevenDaysToDie.Menus
{
    public class UnlockableMenu : Menu
    {
        /// <summary>
        /// Thumbnails in option order: 0 easy, 1 normal, 2 hard. Draw indexes this array with
        /// selectedItem_, which lines up because the three image options are added first.
        /// </summary>
        private Texture2D[] miniImages_;
        /// <summary>
        /// Screen rectangle for the selected thumbnail; Reload computes it from the easy
        /// thumbnail's size.
        /// </summary>
        private Rectangle miniRec_;
        /// <summary>
        /// The open full-image viewer, or null when none is shown. Update and Draw check it to
        /// switch into viewer mode.
        /// </summary>
        private UnlockDisplay uD_;

        public UnlockableMenu(String Name) : base(Name)
        {
            title_ = "Unlockables";

            menuOptions_.Add("Julie",         new MenuOption(new String[] { "PIC1" }, "Complete the game on Easy to unlock this image."));
            menuOptions_.Add("Kim",           new MenuOption(new String[] { "PIC2" }, "Complete the game on Normal to unlock this image."));
            menuOptions_.Add("Kim and Julie", new MenuOption(new String[] { "PIC3" }, "Complete the game on Hard to unlock this image."));
            menuOptions_.Add("Back",          new MenuOption(new String[] { "MAIN3" }, "Return to previous menu"));

            drawBackground_ = true;
            drawPanel_ = true;
            drawTitle_ = true;

            OnChooseMenuOption += new ChooseMenuOptionHandler(UnlockableMenu_OnChooseMenuOption);
            // Reloading on device selection makes the lock states follow the progress data of the
            // newly selected device.
            Storage.OnStorageSelected += new Storage.StorageSelected(Storage_OnStorageSelected);

            drawBackButton = true;
        }

        void Storage_OnStorageSelected(bool deviceSelected)
        {
            // Only the active menu reloads, which matches the guard at the top of Reload.
            if (GlobalData.MenuManager.ActiveMenu == this)
                Reload();
        }


        void UnlockableMenu_OnChooseMenuOption(MenuOption menuOption, int playerID)
        {
            // Locked options fall through this check, so choosing one opens nothing.
            if (menuOption.MState == MenuOptionState.Normal)
            {
                Texture2D cImage = null;
                // An argument that matches no case, such as Back's MAIN3, leaves cImage null, so
                // no viewer opens here.
                switch (menuOption.Args[0])
                {
                    case "PIC1": cImage = UnlockablesResource.getInstance.LoadAsset("EASY", "IMAGE"); break;
                    case "PIC2": cImage = UnlockablesResource.getInstance.LoadAsset("NORMAL", "IMAGE"); break;
                    case "PIC3": cImage = UnlockablesResource.getInstance.LoadAsset("HARD", "IMAGE"); break;
                }
                
                if (cImage != null)
                {
                    uD_ = new UnlockDisplay(cImage);
                    uD_.OnClose += new EventHandler(uD__OnClose);
                    // Menu input stays locked while the viewer is up; uD__OnClose is the place
                    // that clears the lock.
                    Menu.IsInputLocked = true;
                }
            }
        }

        void uD__OnClose(object sender, EventArgs e)
        {
            // Release hands the PIXEL asset back through ParticlesResource before the viewer
            // reference is dropped.
            uD_.Release();
            uD_ = null;
            Menu.IsInputLocked = false;
        }

        public override void Reload()
        {
            if (GlobalData.MenuManager.ActiveMenu != this)
                return;

            // Builds a fresh array on every reload. Its order must match the option order that
            // Draw relies on.
            miniImages_ = new Texture2D[3];
            miniImages_[0] = UnlockablesResource.getInstance.LoadAsset("EASY",   "IMAGEB");
            miniImages_[1] = UnlockablesResource.getInstance.LoadAsset("NORMAL", "IMAGEB");
            miniImages_[2] = UnlockablesResource.getInstance.LoadAsset("HARD",   "IMAGEB");

            // Places the thumbnail 25 pixels left of the menu items' X, with its bottom edge 40
            // pixels above the bottom safe-area margin. The easy thumbnail's size is used for all
            // three images.
            miniRec_ = new Rectangle((int)(UIData.ITEMSPOSITION.X - 25), (int)(GlobalData.ScreenSize.Y - UIData.SAFEAREA.Y - miniImages_[0].Height - 40), miniImages_[0].Width, miniImages_[0].Height);

            Boolean e_ = false;
            Boolean n_ = false;
            Boolean h_ = false;

            // Every option is first reset to locked with its difficulty hint. If the progress data
            // comes back null, all three stay locked.
            menuOptions_["Julie"].MState = MenuOptionState.Locked;
            menuOptions_["Julie"].Tip = "Complete the game on Easy to unlock this image.";

            menuOptions_["Kim"].MState = MenuOptionState.Locked;
            menuOptions_["Kim"].Tip = "Complete the game on Normal to unlock this image.";

            menuOptions_["Kim and Julie"].MState = MenuOptionState.Locked;
            menuOptions_["Kim and Julie"].Tip = "Complete the game on Hard to unlock this image.";

            // A null result leaves e_, n_ and h_ false.
            GameProgressData gData = GlobalData.PlayerManager.LoadGPD();

            if (gData != null)
            {
                e_ = gData.UnlockEasy   | e_;
                n_ = gData.UnlockNormal | n_;
                h_ = gData.UnlockHard   | h_;
            }

            // Each flag picks the option's state, and the tip follows that state. Unlocked options
            // say the image is unlocked; locked ones keep the difficulty hint.
            menuOptions_["Julie"].MState = (e_) ? MenuOptionState.Normal : MenuOptionState.Locked;
            menuOptions_["Julie"].Tip =    (menuOptions_["Julie"].MState == MenuOptionState.Normal) ?
                                                   "This image has been unlocked." : "Complete the game on Easy to unlock this image.";
            
            menuOptions_["Kim"].MState = (n_) ? MenuOptionState.Normal : MenuOptionState.Locked;
            menuOptions_["Kim"].Tip = (menuOptions_["Kim"].MState == MenuOptionState.Normal) ?
                                                   "This image has been unlocked." : "Complete the game on Normal to unlock this image.";

            menuOptions_["Kim and Julie"].MState = (h_) ? MenuOptionState.Normal : MenuOptionState.Locked;
            menuOptions_["Kim and Julie"].Tip = (menuOptions_["Kim and Julie"].MState == MenuOptionState.Normal) ?
                                                   "This image has been unlocked." : "Complete the game on Hard to unlock this image.";
        }

        public override void Update(GameTime time)
        {
            base.Update(time);

            if (uD_ != null)
                uD_.Update(time); 
        }

        public override void Draw(SpriteBatch batch)
        {
            base.Draw(batch);

            if (uD_ != null)
                uD_.Draw(batch);
            else
            {
                // Skips the thumbnail when Back is selected, because its index 3 is past the three
                // thumbnails.
                if (selectedItem_ < miniImages_.Length)
                {
                    batch.Begin();

                    batch.Draw(miniImages_[selectedItem_], miniRec_, Color.White);

                    // The label is centred on the thumbnail by subtracting half its measured size
                    // from the rectangle's centre. For example, a centre of (300,500) and text of
                    // 120x40 draw it at (240,480).
                    if (menuOptions_.Values.ElementAt(selectedItem_).MState != MenuOptionState.Normal)
                    {
                        String s = "LOCKED";
                        Vector2 t = new Vector2(FontsResource.TitleFont.MeasureString(s).X, FontsResource.TitleFont.MeasureString(s).Y);
                        batch.DrawString(FontsResource.TitleFont, s, new Vector2(miniRec_.Center.X, miniRec_.Center.Y) - t / 2, Color.Red);
                    }
                    else if (menuOptions_.Values.ElementAt(selectedItem_).MState == MenuOptionState.Normal)
                    {
                        String s = "UNLOCKED";
                        Vector2 t = new Vector2(FontsResource.TitleFont.MeasureString(s).X, FontsResource.TitleFont.MeasureString(s).Y);
                        batch.DrawString(FontsResource.TitleFont, s, new Vector2(miniRec_.Center.X, miniRec_.Center.Y) - t / 2, Color.Green);
                    }
                    
                    batch.End();
                }
            }

        }

        /// <summary>
        /// Full-screen viewer for one unlocked image: a dark translucent panel, the image, and a
        /// B-button Close prompt. It does not remove itself; it signals closing through OnClose and
        /// leaves cleanup to the subscriber.
        /// </summary>
        private class UnlockDisplay
        {
            private String txt1_ = "Close";

            private Texture2D image_;
            private Texture2D pixel_;

            private Rectangle rPanel_;
            private Rectangle rImage_;
            private Rectangle rButton_;

            private Vector2 txt1Size_;
            private Vector2 txt1Pos_;

            public event EventHandler OnClose;

            public UnlockDisplay(Texture2D image)
            {
                image_ = image;

                rPanel_ = new Rectangle((int)UIData.SAFEAREA.X, (int)UIData.SAFEAREA.Y,
                                        (int)(GlobalData.ScreenSize.X - UIData.SAFEAREA.X * 2),
                                        (int)(GlobalData.ScreenSize.Y - UIData.SAFEAREA.Y * 2));

                // The image sits 50 pixels in from each side and 20 below the panel's top. That
                // leaves 80 pixels under it for the Close prompt.
                rImage_ = new Rectangle(rPanel_.X + 50, rPanel_.Y + 20, rPanel_.Width - 100, rPanel_.Height - 100);

                txt1Size_ = FontsResource.MenuFontLarge.MeasureString(txt1_);

                // The Close text is right-aligned to the image's right edge, 25 pixels below the
                // image.
                txt1Pos_ = new Vector2(rImage_.X + rImage_.Width - txt1Size_.X, rImage_.Y + rImage_.Height + 25);

                // The B icon is a 40-pixel square, vertically centred on the text and starting 60
                // pixels to its left, which leaves a 20-pixel gap.
                rButton_ = new Rectangle((int)(txt1Pos_.X - 60), (int)(txt1Pos_.Y + txt1Size_.Y / 2 - 20), 40, 40);

                pixel_ = ParticlesResource.getInstance.LoadPixel();
            }

            public void Update(GameTime time)
            {
                // Checks the first input, and also the second when the game is multiplayer and
                // that input is assigned. The loop stops at the first new B press, so OnClose
                // fires at most once per update.
                for (int i = 0; i < ((GlobalData.GameType == GameType.Multiplayer && GlobalData.Input[1].Assigned) ? 2 : 1); ++i)
                {
                    if (GlobalData.Input[i].IsNewPress(Buttons.B))
                    {
                        // OnClose is invoked directly, so a subscriber must be attached before
                        // Update runs; the menu attaches uD__OnClose right after construction.
                        OnClose(this, null);
                        break;
                    }
                }
            }

            public void Draw(SpriteBatch batch)
            {
                batch.Begin();

                // The one-pixel texture, stretched over the panel at 0.8 alpha, darkens the menu
                // behind it.
                batch.Draw(pixel_, rPanel_, new Color(0, 0, 0, 0.8f));
                batch.Draw(image_, rImage_, Color.White);

                batch.Draw(UIData.B_BUTTON, rButton_, Color.White);

                batch.DrawString(FontsResource.MenuFontLarge, txt1_, txt1Pos_, Color.White);

                batch.End();
            }

            public void Release()
            {
                ParticlesResource.getInstance.ReleaseObject("PIXEL", 1);
            }
        }
    }
}
