/*
 * Defines three menus and the option record they share. Each menu fills the inherited menuOptions_
 * collection, keyed by the label text, with MenuOption entries whose first argument is a command
 * token, and sets the base draw flags. Each Update then reshapes the entries from live state:
 * WinMenu from trial mode, OptionsMenu from the volume and split-screen settings, and
 * TwoPlayerMenu from trial mode. OptionsMenu also changes the music and sound volumes from
 * controller 1 and replays a sample so the new sound level can be heard. TwoPlayerMenu rebuilds
 * its list when a gamer signs in or out while it is the active menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace ThirtySevenDaysToDie.Menus
{
    /// <summary>
    /// Menus of winning!
    /// </summary>
    public class WinMenu : Menu
    {
        /// <summary>
        /// Builds the five post-win entries; Update may later insert a purchase entry before Exit.
        /// </summary>
        public WinMenu(string Name)
            : base(Name)
        {
            title_ = "Game Menu";

            menuOptions_.Add("Next Level", new MenuOption(new string[] { "NEXT" }, "Continue on to the next arena"));
            menuOptions_.Add("Restart", new MenuOption(new string[] { "RESTART" }, "Retry this arena"));
            menuOptions_.Add("Options", new MenuOption(new string[] { "OPTIONS" }, "Change game settings"));
            menuOptions_.Add("Main Menu", new MenuOption(new string[] { "MAIN" }, "Return to Main Menu"));
            menuOptions_.Add("Exit", new MenuOption(new string[] { "EXIT" }, "Exit THIS game? But you're on a winning streak..."));

            drawBackground_ = true;
            drawPanel_ = true;
            drawTitle_ = true;
        }

        public override void Update(GameTime time)
        {
            base.Update(time);

            // Runs on every Update after the base update. The Contains check means the swap
            // happens only once per trial session rather than every frame.
            if (Guide.IsTrialMode)
            {
                if (!menuOptions_.Keys.Contains("Buy Full Game"))
                {
                    // Exit is removed and added again after Buy Full Game, so it is inserted after
                    // that entry; when trial mode ends, only Buy Full Game is removed and Exit
                    // keeps its later position.
                    menuOptions_.Remove("Exit");
                    menuOptions_.Add("Buy Full Game", new MenuOption(new string[] { "BUY" }, "Of course we've reserved a copy just for you"));
                    menuOptions_.Add("Exit", new MenuOption(new string[] { "EXIT" }, "Exit THIS game? But you're on a winning streak..."));
                }
            }
            else
            {
                if (menuOptions_.Keys.Contains("Buy Full Game"))
                    menuOptions_.Remove("Buy Full Game");
            }
        }

        public override void Draw(SpriteBatch batch)
        {
            base.Draw(batch);
        }
    }


    /// <summary>
    /// Menus of options!
    /// </summary>
    public class OptionsMenu : Menu
    {
        public OptionsMenu(string Name) : base(Name)
        {
            title_ = "Options";

            // Args[1] is only a starting display value; Update overwrites it every frame with the
            // current volume percentage.
            menuOptions_.Add("Music Vol: ", new MenuOption(new string[] { "MUSIC_VOLUME", "100%" }, "Adjust in-game music : Press Left/Right to adjust"));
            menuOptions_.Add("Sound Vol: ", new MenuOption(new string[] { "SOUND_VOLUME", "100%" }, "Adjust in-game sound effects : Press Left/Right to adjust"));
            menuOptions_.Add("Safe Area", new MenuOption(new string[] { "SAFE_AREA" }, "Adjust viewable screen boundaries"));
            menuOptions_.Add("Select Storage", new MenuOption(new string[] { "SEL_STORAGE" }, "Save and load to a new location"));
            menuOptions_.Add("Split Screen", new MenuOption(new string[] { "SPLITSCREEN" }, "Always split screen in multiplayer"));
            menuOptions_.Add("Back", new MenuOption(new string[] { "BACK_AND_SAVE" }, "Return to previous menu"));

            drawBackground_ = true;
            drawPanel_ = true;
            drawTitle_ = true;
            drawBackButton = true;
        }

        /// <summary>
        /// adjustingSoundEffects marks a pending sample replay. currentSFXTimer counts seconds
        /// toward soundEffectAdjustmentTimer, the 0.7 s gap between replays. autoSplitScreen_ is
        /// true while the "Split Screen" entry is shown and false while "Auto Screen" is shown.
        /// </summary>
        private bool adjustingSoundEffects = false;
        private float currentSFXTimer = 0.7f;
        private float soundEffectAdjustmentTimer = 0.7f;
        private bool autoSplitScreen_ = true;

        public override void Update(GameTime time)
        {
            // The cast truncates, so a volume of 0.5 shows as "50%".
            menuOptions_["Music Vol: "].Args[1] = ((int)(Resources.SongsResource.Volume * 100)).ToString() + "%";
            menuOptions_["Sound Vol: "].Args[1] = ((int)(Resources.SoundsResource.Volume * 100)).ToString() + "%";

            // Swaps only when the camera setting and the entry shown disagree. Each change of
            // Camera2D.AlwaysSplitScreen therefore causes exactly one remove-and-add, and
            // autoSplitScreen_ records which entry is now present.
            if (Camera.Camera2D.AlwaysSplitScreen && autoSplitScreen_)
            {
                autoSplitScreen_ = false;
                MenuOptions.Remove("Split Screen");
                MenuOptions.Add("Auto Screen", new MenuOption(new string[] { "AUTOSCREEN" }, "Automatically decide when to split screen in multiplayer"));
            }
            else if (!Camera.Camera2D.AlwaysSplitScreen && !autoSplitScreen_)
            {
                autoSplitScreen_ = true;
                MenuOptions.Remove("Auto Screen");
                MenuOptions.Add("Split Screen", new MenuOption(new string[] { "SPLITSCREEN" }, "Always split screen in multiplayer"));
            }

            // While idle, the timer is held at 0.7, so the first adjustment is heard on the very
            // next Update. After a replay the timer restarts from 0, and with the control still
            // held the flag is set again each frame, so a sample sounds about every 0.7 s.
            // Milliseconds is the millisecond component of the frame time, e.g. 16 ms adds 0.016.
            if (adjustingSoundEffects)
            {
                currentSFXTimer += time.ElapsedGameTime.Milliseconds * 0.001f;
                if (currentSFXTimer >= soundEffectAdjustmentTimer)
                {
                    Resources.SoundsResource.Play(Resources.SoundsList.ONE, Microsoft.Xna.Framework.Vector2.Zero, 1.0f);
                    currentSFXTimer = 0f;
                    adjustingSoundEffects = false;
                }
            }
            else
            {
                currentSFXTimer = soundEffectAdjustmentTimer;
            }

            // UpdateChoice runs after base.Update, so it reads selectedItem_ as it stands after
            // the base update.
            base.Update(time);

            //Update which option is being chosen
            UpdateChoice(time);
        }

        /// <summary>
        /// Acts only when entry 0 (music) or 1 (sound) is selected. A D-pad press, or the stick
        /// easing back from a push in that direction, moves the volume by 1 point. Convert.ToInt32
        /// rounds to nearest, and the result is kept within 0..100, e.g. 0.73 → 73 → 74 → 0.74,
        /// while 1.0 stays at 100.
        /// </summary>
        private void UpdateChoice(GameTime time)
        {
            //SELECTED LEFT/RIGHT, increase or decrease volume for respective items - music or sound effects
            if (selectedItem_ == 0 || selectedItem_ == 1) {    //Music & SFX
                // The stick half of this test is true when this frame's X is below 0.5 while last
                // frame's X was positive; the D-pad half fires every frame the button is held.
                if ((GlobalData.Input[0].LeftStickPosition.X < 0.5f && GlobalData.Input[0].LastGamepadState.ThumbSticks.Left.X > 0) || GlobalData.Input[0].CurrentGamepadState.DPad.Right == ButtonState.Pressed)
                { //right
                    if (selectedItem_ == 0) Resources.SongsResource.Volume = Math.Min(Convert.ToInt32(Resources.SongsResource.Volume * 100f) + 1, 100) / 100f;
                    if (selectedItem_ == 1) {   //sound effect - Volume is handled by the resources manager, just needs to be played again to hear the update
                        Resources.SoundsResource.Volume = Math.Min(Convert.ToInt32(Resources.SoundsResource.Volume * 100f) + 1, 100) / 100f;
                        if (!adjustingSoundEffects)
                        {
                            adjustingSoundEffects = true;
                        }
                    }
                }
                if ((GlobalData.Input[0].LeftStickPosition.X > -0.5f && GlobalData.Input[0].LastGamepadState.ThumbSticks.Left.X < 0) || GlobalData.Input[0].CurrentGamepadState.DPad.Left == ButtonState.Pressed)
                { //left
                    if (selectedItem_ == 0) Resources.SongsResource.Volume = Math.Max(Convert.ToInt32(Resources.SongsResource.Volume * 100f) - 1, 0) / 100f;
                    if (selectedItem_ == 1) {  //sound effect
                        Resources.SoundsResource.Volume = Math.Max(Convert.ToInt32(Resources.SoundsResource.Volume * 100f) - 1, 0) / 100f;
                        if(!adjustingSoundEffects)
                        {
                            adjustingSoundEffects = true;
                        }
                    }
                }

                //Now trying joysticks:
                //Pressed Right
                else if (GlobalData.Input[0].LeftStickPosition.X > 0.5f)
                {
                    //right
                    if (selectedItem_ == 0) Resources.SongsResource.Volume = Math.Min((int)((Resources.SongsResource.Volume * 100f) + 2), 100) / 100f;
                    if (selectedItem_ == 1)
                    {  //sound effect
                        Resources.SoundsResource.Volume = Math.Min((int)((Resources.SoundsResource.Volume * 100) + 2), 100) / 100f;
                        if (!adjustingSoundEffects)
                        {
                            adjustingSoundEffects = true;
                            return; //Don't want to hear the sample while going by 1.  Just take the first one.
                        }
                    }
                }
                else if(GlobalData.Input[0].LeftStickPosition.X < -0.5f)
                {
                    //left
                    if (selectedItem_ == 0) Resources.SongsResource.Volume = Math.Max((int)((Resources.SongsResource.Volume * 100f) - 2), 0) / 100f;
                    if (selectedItem_ == 1)
                    {  //sound effect
                        Resources.SoundsResource.Volume = Math.Max((int)((Resources.SoundsResource.Volume * 100) - 2), 0) / 100f;
                        if (!adjustingSoundEffects)
                        {
                            adjustingSoundEffects = true;
                        }
                    }
                }
            }
            //end if
        }

        public override void Draw(SpriteBatch batch)
        {
            base.Draw(batch);
        }
    }

    /// <summary>
    /// Args[0] is the command token; later items are extra display values, such as the volume
    /// percentage. The one-argument constructor leaves Tip null, and both constructors start in the
    /// Normal state.
    /// </summary>
    public class MenuOption
    {
        public string[] Args;
        public String Tip;
        public MenuOptionState MState;

        public MenuOption(string[] args)
        {
            Args = args;
            MState = MenuOptionState.Normal;
        }
        public MenuOption(string[] args, string tip)
        {
            Args = args;
            MState = MenuOptionState.Normal;
            Tip = tip;
        }
    }

    /// <summary>
    /// MENUS OF TWO PLAYERS
    /// </summary>
    public class TwoPlayerMenu : Menu
    {
        /// <summary>
        /// Subscribes to the static sign-in and sign-out events, whose handlers rebuild the list
        /// only while this menu is the active one.
        /// </summary>
        public TwoPlayerMenu(string Name)
            : base(Name)
        {
            title_ = "2 Players";

            menuOptions_.Add("New Campaign", new MenuOption(new string[] { "NEW" }, "Start new campaign here"));
            menuOptions_.Add("Survival", new MenuOption(new string[] { "SURVIVAL" }, "Survive increasingly difficult waves of incoming aliens!"));
            menuOptions_.Add("Load Game", new MenuOption(new string[] { "CHECKPOINTS" }, "Continue where you left off"));
            menuOptions_.Add("Back", new MenuOption(new string[] { "MAIN" }, "Return to Main Menu"));


            drawBackground_ = true;
            drawTitle_ = true;

            //Handle Gamer Sign in/out to modify the menu
            SignedInGamer.SignedIn += new EventHandler<SignedInEventArgs>(SignedInGamer_SignedIn);
            SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(SignedInGamer_SignedOut);

            drawBackButton = true;
        }


        /// <summary>
        ///  Gamer Sign OUT/IN
        ///  Add/Remove the Survival and Checkpoint options
        /// </summary>
        private void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {
            // Other menus ignore the event here; this menu's list is rebuilt through Reload only
            // if it is currently shown.
            if (GlobalData.MenuManager.ActiveMenu == this)
            {
                 // Update our Menu options
                this.Reload();
            }
        }

        /// <summary>
        /// Gamer Sign OUT/IN
        /// Add/Remove the Survival and Checkpoint options
        /// </summary>
        private void SignedInGamer_SignedIn(object sender, SignedInEventArgs e)
        {
            if (GlobalData.MenuManager.ActiveMenu == this)
            {
                 // Update our Menu options
                this.Reload();
            }
        }


        /// <summary>
        /// Clears and rebuilds every entry. Because the collection was just cleared, a sign-in
        /// entry is added exactly when that player's name is "Guest", and the removal tests cannot
        /// match. Back is added last, and the selection returns to the first entry, New Campaign.
        /// </summary>
        public override void Reload()
        {
            menuOptions_.Clear();
            menuOptions_.Add("New Campaign", new MenuOption(new string[] { "NEW" }, "Start new campaign here"));
            menuOptions_.Add("Survival", new MenuOption(new string[] { "SURVIVAL" }, "Survive increasingly difficult waves of incoming aliens!"));
            menuOptions_.Add("Load Game", new MenuOption(new string[] { "CHECKPOINTS" }, "Continue where you left off"));

            //Add/Remove joining players based on if they are signed in.
            if (UI.UIData.MAINPLAYERNAMES[0] == "Guest" && !menuOptions_.ContainsKey("Player1 Sign In"))
                menuOptions_.Add("Player1 Sign In", new MenuOption(new string[] { "SIGNIN1" }, "Player 1 Sign In"));
            if (UI.UIData.MAINPLAYERNAMES[0] != "Guest" && menuOptions_.ContainsKey("Player1 Sign In"))
                menuOptions_.Remove("Player1 Sign In");

            if (UI.UIData.MAINPLAYERNAMES[1] == "Guest" && !menuOptions_.ContainsKey("Player2 Sign In"))
                menuOptions_.Add("Player2 Sign In", new MenuOption(new string[] { "SIGNIN2" }, "Player 2 Sign In"));
            if (UI.UIData.MAINPLAYERNAMES[1] != "Guest" &&  menuOptions_.ContainsKey("Player2 Sign In"))
                menuOptions_.Remove("Player2 Sign In");

            menuOptions_.Add("Back", new MenuOption(new string[] { "MAIN" }, "Return to Main Menu"));

            selectedItem_ = 0;
        }

        /// <summary>
        /// Every frame, the Survival and Load Game entries are disabled in trial mode and
        /// re-enabled otherwise. The constructor and Reload both create these two keys, so the
        /// indexer finds them.
        /// </summary>
        public override void Update(GameTime time)
        {
            base.Update(time);

            //KEEP IN MIND - We want to make sure custom levels still get the Checkpoint menu item, but they won't have any checkpoints since they are using their own ExitFlag Trigger!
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

        /// <summary>
        /// Passes straight through to the base menu drawing.
        /// </summary>
        public void Draw(SpriteBatch batch)
        {
            base.Draw(batch);
        }

    }//end TwoPlayerMenu
}
