/*
 * Shows one modal box at a time, shared by the whole game through static state. Show or
 * GrabControllerID set the text, the owner and the options, then Update and Draw run each frame
 * while IsVisible is true. Setting IsVisible also locks menu input, so the box keeps the
 * controller until an option fires. Update waits LOAD_DELAY milliseconds. It then either maps a
 * face-button press to an option index or, in controller-grab mode, polls every gamepad for a
 * second player. Options must be added after Show, because Show and GrabControllerID clear the
 * list.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ThirtySevenDaysToDie.Camera;

namespace ThirtySevenDaysToDie.Menus
{
    /// <summary>
    /// Message box option.
    /// </summary>
    public class MessageBoxOption
    {
        /// <summary>
        /// Delegate for which option to execute.
        /// </summary>
        public delegate void Action();

        /// <summary>
        /// Label drawn to the right of the option's icon.
        /// </summary>
        public string Text;
        /// <summary>
        /// Icon drawn at 25 by 25 beside the label; Draw reads its Height, so every option needs
        /// one.
        /// </summary>
        public Texture2D Image;
        /// <summary>
        /// Run by Update once this option is chosen, after the box has already been hidden.
        /// </summary>
        public Action A;
    }

    /// <summary>
    /// Message Box.  Attach to players for multiplayer support.
    /// </summary>
    public static class MessageBox
    {
        #region Enums
        /// <summary>
        /// Default maps face buttons to options; ControllerGrab waits for an A press on any gamepad
        /// not owned by the first logical player.
        /// </summary>
        enum MessageBoxType
        {
            Default,
            ControllerGrab
        }
        #endregion

        #region Constants
        /// <summary>
        /// Milliseconds of game time Update lets pass after a show call before any input is read.
        /// </summary>
        private const int LOAD_DELAY = 100;
        private const int X_OFFSET = 15;
        private const int Y_OFFSET = 25;
        /// <summary>
        /// Vertical gap between the message text and the first option row; with OPTION_Y_SPACING
        /// per extra row it also sets the box height in Resize.
        /// </summary>
        private const int OPTION_Y_OFFSET = 100;
        private const int OPTION_Y_SPACING = 30;
        private const int OPTION_SIZE = 25;
        private const int OPTION_X_SPACING = 5;
        #endregion

        #region Variables
        private static MessageBoxType type_;
        private static bool isVisible_ = false;

        private static string text_;
        private static Texture2D PIXEL; 

        private static Vector2 textSize_;

        private static List<MessageBoxOption> options_ = new List<MessageBoxOption>();

        /// <summary>
        /// Owner of the box: 0 or 1 reads only that player's input, while 2 lets either player
        /// answer.
        /// </summary>
        private static int playerID_;
        /// <summary>
        /// Input slot that GetInput last examined, so after a choice it holds the player who
        /// pressed.
        /// </summary>
        private static int playerClicked_;
        /// <summary>
        /// Milliseconds gathered since the box was shown; both show methods reset it to zero.
        /// </summary>
        private static int loadCtr_;

        /// <summary>
        /// Box rectangle computed by Resize and used by Draw for the backdrop and the text layout.
        /// </summary>
        private static Rectangle rB_;
        private static Color cB_;
        #endregion

        #region Properties
        public static int PlayerClicked
        {
            get { return playerClicked_; }
        }
        #endregion

        #region Initialize
        public static void Initialize()
        {
            PIXEL = Resources.ParticlesResource.getInstance.LoadPixel();

            // Black at 80% opacity, tinting the single-pixel texture stretched over rB_.
            cB_ = new Color(0,0,0,0.8f);
        }
        #endregion

        #region IsVisible
        public static bool IsVisible
        {
            get
            {
                return isVisible_;
            }

            set
            {
                isVisible_ = value;
                // Menus read this lock, so while the box is up they ignore controller input.
                Menu.IsInputLocked = value;
            }
        }
        #endregion

        #region Show
        public static void Show(string text, int playerID)
        {
            playerID_ = playerID;
            type_ = MessageBoxType.Default;
            text_ = text;
            textSize_ = Resources.FontsResource.MenuFontSmall.MeasureString(text);
            // Old options are dropped here, so callers add theirs with AddOption only after
            // calling Show.
            options_.Clear();
            IsVisible = true;
            // Restarting the counter makes Update wait LOAD_DELAY again before reading a choice.
            loadCtr_ = 0;

            Resize();
        }
        #endregion

        #region GrabControllerID
        public static void GrabControllerID(int playerID)
        {
            playerID_ = playerID;
            type_ = MessageBoxType.ControllerGrab;
            // playerID is zero-based, so player index 1 is shown as "Player 2".
            text_ = string.Format("Player {0} choose your controller", playerID+1);
            textSize_ = Resources.FontsResource.MenuFontSmall.MeasureString(text_);
            options_.Clear();
            IsVisible = true;

            AddOption(new MessageBoxOption()
            {
                Text = "Select Controller",
                Image = UI.UIData.A_BUTTON,
                A = delegate
                {
                    // Starts setup for the chosen player once the private GrabControllerID has
                    // bound input slot 1.
                    GlobalData.PlayerManager.BeginInitialize(playerID, null);
                    return;
                }
            });

            loadCtr_ = 0;

            Resize();
        }
        #endregion

        #region Resize
        /// <summary>
        /// Forces the message box to resize based on the amount of options and text size
        /// </summary>
        private static void Resize()
        {
            // Width is text width plus 30 with a floor of 400. Height adds 50 under the text,
            // OPTION_Y_OFFSET and 30 for each option after the first, with a floor of 200.
            // Example: text 200 by 20 with three options gives 400 by 20+50+100+60 = 230; with no
            // options the sum is 140, so the floor gives 200.
            int width = (int)Math.Max(400, textSize_.X + 30);
            int height = (int)Math.Max(200, (textSize_.Y + 50) + OPTION_Y_OFFSET + (OPTION_Y_SPACING * (options_.Count - 1)));

            // Centers the box on GlobalData.ScreenCenter.
            rB_ = new Rectangle((int)(GlobalData.ScreenCenter.X - width / 2), (int)(GlobalData.ScreenCenter.Y - height / 2), width, height);
        }
        #endregion

        #region AddOption
        public static void AddOption(MessageBoxOption option)
        {
            // Each added option grows the box through Resize.
            options_.Add(option);
            Resize();
        }
        #endregion

        #region Get Input
        private static int GetInput()
        {
            // Owner 2 accepts either controller: slot 0 always, and slot 1 only in a multiplayer
            // game with that input assigned. Slot 0 is checked first, and within a slot A wins
            // over B, X and Y.
            if (playerID_ == 2)
            {
                // Accept input from either player.
                for (int i = 0; i < (GlobalData.GameType == GameType.Multiplayer && GlobalData.Input[1].Assigned ? 2 : 1); ++i)
                {
                    // Set before testing, so it names the slot whose press is returned.
                    playerClicked_ = i;
                    if (GlobalData.Input[i].IsNewPress(Buttons.A))
                    {
                        return 0;
                    }
                    if (GlobalData.Input[i].IsNewPress(Buttons.B))
                    {
                        return 1;
                    }
                    if (GlobalData.Input[i].IsNewPress(Buttons.X))
                    {
                        return 2;
                    }
                    if (GlobalData.Input[i].IsNewPress(Buttons.Y))
                    {
                        return 3;
                    }
                }
            }
            else
            {
                playerClicked_ = playerID_;
                // A, B, X and Y map to option indices 0 through 3.
                if (GlobalData.Input[playerID_].IsNewPress(Buttons.A))
                {
                    return 0;
                }
                if (GlobalData.Input[playerID_].IsNewPress(Buttons.B))
                {
                    return 1;
                }
                if (GlobalData.Input[playerID_].IsNewPress(Buttons.X))
                {
                    return 2;
                }
                if (GlobalData.Input[playerID_].IsNewPress(Buttons.Y))
                {
                    return 3;
                }
            }

            // 5 signals that no face button was newly pressed; Update acts only on indices below
            // options_.Count.
            return 5;
        }

        #endregion

        #region GrabControllerID
        /// <summary>
        /// Search all 4 gamepads for a button press.  Use this to reassign player 2!
        /// </summary>
        private static bool GrabControllerID()
        {
            // Check every gamepad for an A press
            for (int i = 0; i < 4; ++i)
            {
                // Reads raw gamepad state, so a held A counts, not just a new press. Pads are
                // scanned from 0 to 3 and the first that fits wins.
                if (GamePad.GetState((PlayerIndex)i).Buttons.A == ButtonState.Pressed)
                {
                    // We don't want to accidentally assign the same index
                    if (LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One) != (PlayerIndex)i)
                    {
                        // Binds the pad to logical player two and points input slot 1 at it,
                        // marking the slot assigned for the either-player loops.
                        LogicalGamer.SetPlayerIndex(LogicalGamerIndex.Two, (PlayerIndex)i);
                        GlobalData.Input[1].Index = LogicalGamer.GetPlayerIndex(LogicalGamerIndex.Two);
                        GlobalData.Input[1].Assigned = true;
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #region Draw
        /// <summary>
        /// Draw the message box and options
        /// </summary>
        public static void Draw(SpriteBatch batch)
        {
            // Y of the first option row: 25 pixels of top padding, the text height, then
            // OPTION_Y_OFFSET; each later row steps down by OPTION_Y_SPACING.
            int Y_J = (int)(rB_.Y + 25 + textSize_.Y + (OPTION_Y_OFFSET));
            int X_J = (int)(rB_.X + X_OFFSET);

            batch.Begin();
            batch.Draw(PIXEL, rB_, cB_);
            // An origin at half the text width centers the message horizontally on the screen.
            batch.DrawString(Resources.FontsResource.MenuFontSmall, text_, new Vector2(GlobalData.ScreenCenter.X, rB_.Y + Y_OFFSET), Color.White, 0, new Vector2(textSize_.X / 2, 0), 1.0f, SpriteEffects.None, 0);
            for (int i = 0; i < options_.Count; ++i)
            {
                // The icon's origin is half its source height, so it centers vertically on the row
                // line, as the label does through half its measured height in the next call.
                batch.Draw(options_[i].Image, new Rectangle(X_J, Y_J + (OPTION_Y_SPACING * i), 25, 25), null, Color.White, 0, new Vector2(0, options_[i].Image.Height / 2), SpriteEffects.None, 0);
                batch.DrawString(Resources.FontsResource.MenuFontSmall, options_[i].Text, new Vector2(X_J + OPTION_SIZE + OPTION_X_SPACING, Y_J + (OPTION_Y_SPACING * i)), Color.White, 0, new Vector2(0, Resources.FontsResource.MenuFontSmall.MeasureString(options_[i].Text).Y / 2), 1.0f, SpriteEffects.None, 0);
            }
            batch.End();
        }
        #endregion

        #region Update
        public static void Update(GameTime time)
        {
            // While the delay runs only the counter moves, adding each frame's elapsed
            // milliseconds until LOAD_DELAY is reached.
            if (loadCtr_ < LOAD_DELAY)
            {
                loadCtr_ += time.ElapsedGameTime.Milliseconds;
                return;
            }
            switch (type_)
            {
                case MessageBoxType.Default:
                    int i;
                    if ((i = GetInput()) < options_.Count)
                    {
                        // Hiding comes before the action, so an action that calls Show again
                        // leaves the new box visible.
                        IsVisible = false;
                        options_[i].A();
                    }
                    break;
                case MessageBoxType.ControllerGrab:
                    if (GrabControllerID())
                    {
                        IsVisible = false;
                        // ControllerGrab mode is set up with one option, so index 0 is its action.
                        options_[0].A(); // there is only 1 option... "select"
                    }
                    break;
            }
        }
        #endregion
    }
}
