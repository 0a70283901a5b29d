/*
 * Lets players nudge the safe-area margins in UI.UIData.SAFEAREA while the X or Y item is
 * selected. Each Update copies the current margins into the option labels, runs the base menu,
 * then reads the left stick and D-pad of each active player. Every change is clamped and followed
 * by ResizeMenus and ResizeUI, so the layout follows the new margins at once.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ThirtySevenDaysToDie.Menus
{
    /// <summary>
    /// Menu class for adjusting safe area values
    /// </summary>
    class SafeAreaMenu : Menu
    {
        #region Constructor
        public SafeAreaMenu(string Name)
            : base(Name)
        {

            title_ = "Safe Area";

            // Args[1] is the shown value; Update overwrites it each frame with the truncated
            // margin, so 45.8 reads "45 pixels".
            menuOptions_.Add("X: ", new MenuOption(new string[] { "SAFE_AREA_X", "45 pixels" }, "Press Left/Right to adjust screen Width"));
            menuOptions_.Add("Y: ", new MenuOption(new string[] { "SAFE_AREA_Y", "30 pixels" }, "Press Left/Right to adjust screen Height"));
            menuOptions_.Add("Back", new MenuOption(new string[] { "BACK_AND_SAVE" }, "Return to previous menu"));

            drawBackground_ = true;
            drawPanel_ = true;
            drawTitle_ = true;
            drawTSAEdge_ = true;
            drawBackButton = true;
        }
        #endregion

        #region Update
        public override void Update(GameTime time)
        {
            menuOptions_["X: "].Args[1] = ((int)UI.UIData.SAFEAREA.X).ToString() + " pixels";
            menuOptions_["Y: "].Args[1] = ((int)UI.UIData.SAFEAREA.Y).ToString() + " pixels";

            base.Update(time);
            // Runs after the base update, so it acts on the item selected in this frame.
            UpdateChoice(time);
        }
        #endregion

        #region AdjustSafeArea
        private void UpdateChoice(GameTime time)
        {
            // Safe Menu Item Selected
            if (selectedItem_ == 0 || selectedItem_ == 1)
            {
                // Accept input from either player.
                for (int i = 0; i < (GlobalData.GameType == GameType.Multiplayer && GlobalData.Input[1].Assigned ? 2 : 1); ++i)
                {
                    // A small step of 0.2 up applies when the stick now reads below 0.5 after a
                    // positive reading last frame, or on every frame D-pad Right is held. X stops
                    // at 90 and Y at 50.
                    if (GlobalData.Input[i].LeftStickPosition.X < 0.5f && GlobalData.Input[i].LastGamepadState.ThumbSticks.Left.X > 0 ||
                        GlobalData.Input[i].CurrentGamepadState.DPad.Right == ButtonState.Pressed)
                    {
                        if (selectedItem_ == 0)
                            global::ThirtySevenDaysToDie.UI.UIData.SAFEAREA.X = Math.Min(global::ThirtySevenDaysToDie.UI.UIData.SAFEAREA.X + 0.2f, 90);

                        if (selectedItem_ == 1)
                            global::ThirtySevenDaysToDie.UI.UIData.SAFEAREA.Y = Math.Min(global::ThirtySevenDaysToDie.UI.UIData.SAFEAREA.Y + 0.2f, 50);

                        // Both resize calls follow every change, so menus and HUD pick up the new
                        // margins.
                        global::ThirtySevenDaysToDie.UI.UIData.ResizeMenus();
                        global::ThirtySevenDaysToDie.UI.UIData.ResizeUI();
                    }

                    // Adust X
                    if ((GlobalData.Input[i].LeftStickPosition.X > -0.5f && GlobalData.Input[i].LastGamepadState.ThumbSticks.Left.X < 0) ||
                         GlobalData.Input[i].CurrentGamepadState.DPad.Left == ButtonState.Pressed)
                    {
                        // A small step of 0.2 down applies when the stick now reads above -0.5
                        // after a negative reading last frame, or while D-pad Left is held; both
                        // margins stop at 0.
                        if (selectedItem_ == 0)
                            global::ThirtySevenDaysToDie.UI.UIData.SAFEAREA.X = Math.Max(global::ThirtySevenDaysToDie.UI.UIData.SAFEAREA.X - 0.2f, 0);

                        if (selectedItem_ == 1)
                            global::ThirtySevenDaysToDie.UI.UIData.SAFEAREA.Y = Math.Max(global::ThirtySevenDaysToDie.UI.UIData.SAFEAREA.Y - 0.2f, 0);

                        global::ThirtySevenDaysToDie.UI.UIData.ResizeMenus();
                        global::ThirtySevenDaysToDie.UI.UIData.ResizeUI();
                    }
                    else // Adust X
                        if (GlobalData.Input[i].LeftStickPosition.X > 0.5f)
                        {
                            // Reached only when the small-step-down test fails. A stick pushed
                            // past 0.5 adds a full 1.0 each frame with the same caps, so X at 89.5
                            // becomes 90, not 90.5.
                            if (selectedItem_ == 0)
                                global::ThirtySevenDaysToDie.UI.UIData.SAFEAREA.X = Math.Min(global::ThirtySevenDaysToDie.UI.UIData.SAFEAREA.X + 1.0f, 90);

                            if (selectedItem_ == 1)
                                global::ThirtySevenDaysToDie.UI.UIData.SAFEAREA.Y = Math.Min(global::ThirtySevenDaysToDie.UI.UIData.SAFEAREA.Y + 1.0f, 50);

                            global::ThirtySevenDaysToDie.UI.UIData.ResizeMenus();
                            global::ThirtySevenDaysToDie.UI.UIData.ResizeUI();
                        }
                        else // Adust X
                            if (GlobalData.Input[i].LeftStickPosition.X < -0.5f)
                            {
                                // Mirror case: a stick past -0.5 subtracts 1.0 each frame, down to
                                // 0.
                                if (selectedItem_ == 0)
                                    global::ThirtySevenDaysToDie.UI.UIData.SAFEAREA.X = Math.Max(global::ThirtySevenDaysToDie.UI.UIData.SAFEAREA.X - 1.0f, 0);

                                if (selectedItem_ == 1)
                                    global::ThirtySevenDaysToDie.UI.UIData.SAFEAREA.Y = Math.Max(global::ThirtySevenDaysToDie.UI.UIData.SAFEAREA.Y - 1.0f, 0);

                                global::ThirtySevenDaysToDie.UI.UIData.ResizeMenus();
                                global::ThirtySevenDaysToDie.UI.UIData.ResizeUI();
                            }
                }
            }
        }

        #endregion

        #region Draw
        public void Draw(SpriteBatch batch)
        {
            // Only forwards to the base menu drawing.
            base.Draw(batch);
        }
        #endregion
    }
}
