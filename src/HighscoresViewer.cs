/*
 * Shows a full-screen highscore overlay with one coloured tab per game mode, and moves between the
 * tabs with the stick or D-pad. Show locks menu input, rebuilds the layout, queries storage and
 * chains the ScoreTab objects into sts_. Update and Draw then do nothing until Show has set
 * visible_. Each frame, Update moves every tab outward from the selected one, and it reads input
 * only once that tab has finished growing into the Selected state. Hide clears the visibility flag
 * and releases the menu input lock.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Highscores2;
using ThirtySevenDaysToDie.Menus;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.UI;
using MessageBox = ThirtySevenDaysToDie.Menus.MessageBox;

namespace ThirtySevenDaysToDie
{
    public static class HighscoresViewer
    {
        const int X_OFFSET = 25;
        const int Y_OFFSET = 25;
        const int GUI_X_OFFSET = 80;
        const int GUI_Y_OFFSET = 40;
        const int GUI_IMAGE_SIZE = 40;
        const int TITLE_Y_OFFSET = 40;
        const float GUI_TEXT_SCALE = 1.15f;
        const float TITLE_SCALE = 2.00f;

        static Texture2D PIXEL;
        static Rectangle rB_;
        static Color cB_;
        static int optionSpacing_;

        /// <summary>
        /// Hold-to-repeat state for horizontal tab switching: tsCtr_ builds up stick deflection,
        /// and tsSingleScroll_ gates the one immediate step on the first frame a stick is pushed.
        /// </summary>
        static bool tsSingleScroll_;
        static float tsCtr_Divisor = 3.0f;
        /// <summary>
        /// The list order is the left-to-right order of the tabs, and selectedItem_ indexes into
        /// it.
        /// </summary>
        static List<ScoreTab> sts_ = new List<ScoreTab>();
        static int selectedItem_ = 0;
        static float tsCtr_ = 0.0f;

        static GUIOption[] options_;
        static string title_;
        static Vector2 titleSize_;
        static bool visible_ = false;

        public static void Initialize()
        {
            PIXEL = ParticlesResource.getInstance.LoadPixel();
            // The panel is inset by the safe area plus 25 px on every side; with a safe-area X of
            // 64 on a 1280-wide screen, X is 89 and the width is 1280 - 178 = 1102.
            rB_ = new Rectangle((int)(UIData.SAFEAREA.X + X_OFFSET), (int)(UIData.SAFEAREA.Y + Y_OFFSET), (int)(GlobalData.ScreenSize.X - (UIData.SAFEAREA.X + X_OFFSET) * 2), (int)(GlobalData.ScreenSize.Y - (UIData.SAFEAREA.Y + Y_OFFSET) * 2));
            ScoreTab.Initialize(PIXEL);

            cB_ = new Color(0.0f, 0.0f, 0.0f, 0.8f);
            options_ = new GUIOption[] { new GUIOption("Info", GUI_TEXT_SCALE, GUI_IMAGE_SIZE, UIData.A_BUTTON, FontsResource.MenuFontLarge), 
                                         new GUIOption("Navigate to Top", GUI_TEXT_SCALE, GUI_IMAGE_SIZE, UIData.Y_BUTTON, FontsResource.MenuFontLarge), 
                                         new GUIOption("Navigate to Self", GUI_TEXT_SCALE, GUI_IMAGE_SIZE, UIData.X_BUTTON, FontsResource.MenuFontLarge), 
                                         new GUIOption("Close", GUI_TEXT_SCALE, GUI_IMAGE_SIZE, UIData.B_BUTTON, FontsResource.MenuFontLarge) };
            // Dividing by one less than the option count puts the first and last options exactly
            // GUI_X_OFFSET in from the panel edges; a 1102-wide panel gives (1102 - 160) / 3 = 314
            // px between buttons.
            optionSpacing_ = (rB_.Width - GUI_X_OFFSET * 2) / (options_.Length - 1);
        }

        public static void Show(string title)
        {
            Menu.IsInputLocked = true;
            // Initialize runs on every Show, so the panel, the options and the shared ScoreTab
            // layout rectangles are rebuilt each time the viewer opens.
            Initialize();
            title_ = title;
            titleSize_ = FontsResource.MenuFontLarge.MeasureString(title);
            selectedItem_ = 0;
            // QueryHighscores clears and rebuilds the tabs, so each Show starts with the first tab
            // growing and selectedItem_ set back to 0.
            QueryHighscores();
            visible_ = true;
            // The warning box also pauses Update, which returns while any MessageBox is visible;
            // its OK action does nothing except dismiss the box.
            if (!Storage.Instance.HasLoaded)
            {
                MessageBox.Show("A storage device is not selected.", 2);
                MessageBox.AddOption(new MessageBoxOption()
                {
                    Text = "OK",
                    Image = UIData.A_BUTTON,
                    A = new MessageBoxOption.Action(delegate { })
                });
            }
        }

        public static void Hide()
        {
            visible_ = false;
            Menu.IsInputLocked = false;
        }

        private static void QueryHighscores()
        {
            ClearScores();
            Highscore[] storyE = Storage.Instance.QueryHighscores(null, "STORY Easy");
            Highscore[] storyN = Storage.Instance.QueryHighscores(null, "STORY Normal");
            Highscore[] storyH = Storage.Instance.QueryHighscores(null, "STORY Hard");
            Highscore[] arena1 = Storage.Instance.QueryHighscores(null, "SURVIVOR1");
            Highscore[] arena2 = Storage.Instance.QueryHighscores(null, "SURVIVOR2");

            // The order of these calls fixes both the tab order on screen and the index that
            // selectedItem_ refers to.
            AddScores(new ScoreTab("Campaign Easy", storyE, Color.DarkGreen));
            AddScores(new ScoreTab("Campaign Normal", storyN, Color.Olive));
            AddScores(new ScoreTab("Campaign Hard", storyH, Color.DarkRed));
            AddScores(new ScoreTab("Survivor Arena 1", arena1, Color.DarkBlue));
            AddScores(new ScoreTab("Survivor Arena 2", arena2, Color.Purple));
        }

        private static void AddScores(ScoreTab st)
        {
            // Only the first tab starts growing into the large centre rectangle; each later tab
            // stays ToRight and is linked to the one before it, so the small strips line up to the
            // right.
            if (sts_.Count == 0)
                st.Activate();
            else
            {
                ScoreTab last = sts_[sts_.Count - 1];
                st.Next = last;
            }
            sts_.Add(st);
        }

        public static void ClearScores()
        {
            sts_.Clear();
        }

        public static void Update(GameTime time)
        {
            // Nothing moves while the storage warning or a score-detail box is on screen.
            if (!visible_ || sts_.Count == 0 || MessageBox.IsVisible)
                return;

            // Tabs left of the selection link toward higher indices and tabs right of it toward
            // lower ones, so updating from the selection outward lets each tab place itself
            // against a neighbour that has already moved this frame.
            for (int i = selectedItem_; i >= 0; --i)
                sts_[i].Update(time);
            for (int i = selectedItem_ + 1; i < sts_.Count; ++i)
                sts_[i].Update(time);

            // Input is ignored while the selected tab is still growing.
            if (sts_[selectedItem_].State == ScoreTab.ScoreTabState.Selected)
                UpdateInput();
        }

        private static void UpdateInput()
        {
            int st_i = selectedItem_;

            // Controller 0 is always read; controller 1 is read as well only in a multiplayer game
            // where it is assigned.
            for (int i = 0; i < (GlobalData.GameType == GameType.Multiplayer && GlobalData.Input[1].Assigned ? 2 : 1); ++i)
            {
                // Horizontal navigation is skipped while this controller reports Is_Y_Axis_Down.
                if (!GlobalData.Input[i].Is_Y_Axis_Down())
                {
                    if (GlobalData.Input[i].LeftStickPosition.X < -0.1f || GlobalData.Input[i].RightStickPosition.X < -0.1f)
                    {
                        // The stronger leftward deflection of the two sticks is used; at full tilt
                        // (-1.0) each frame adds -0.333, so after three frames tsCtr_ reaches -1
                        // and the selection moves one tab left.
                        tsCtr_ += Math.Min(GlobalData.Input[i].LeftStickPosition.X, GlobalData.Input[i].RightStickPosition.X) / tsCtr_Divisor;
                        if (tsCtr_ <= -1.0f)
                        {
                            selectedItem_ += (int)tsCtr_;
                            tsCtr_ = 0.0f;
                        }

                        // On the first frame the stick leaves the dead zone, the selection steps
                        // once at once and the accumulator restarts.
                        if (!tsSingleScroll_)
                        {
                            selectedItem_--;
                            tsCtr_ = 0.0f;
                            tsSingleScroll_ = true;
                        }
                    }
                    else if (GlobalData.Input[i].LeftStickPosition.X > 0.1f || GlobalData.Input[i].RightStickPosition.X > 0.1f)
                    {
                        tsCtr_ += Math.Max(GlobalData.Input[i].LeftStickPosition.X, GlobalData.Input[i].RightStickPosition.X) / tsCtr_Divisor;
                        if (tsCtr_ >= 1.0f)
                        {
                            selectedItem_ += (int)tsCtr_;
                            tsCtr_ = 0.0f;
                        }

                        if (!tsSingleScroll_)
                        {
                            selectedItem_++;
                            tsCtr_ = 0.0f;
                            tsSingleScroll_ = true;
                        }
                    }
                    else
                    {
                        // The D-pad is read only when both sticks are inside the ±0.1 dead zone,
                        // and it steps only on a fresh press, not while held.
                        if (GlobalData.Input[i].CurrentGamepadState.DPad.Left == ButtonState.Pressed && GlobalData.Input[i].LastGamepadState.DPad.Left == ButtonState.Released)
                            selectedItem_--;
                        else if (GlobalData.Input[i].CurrentGamepadState.DPad.Right == ButtonState.Pressed && GlobalData.Input[i].LastGamepadState.DPad.Right == ButtonState.Released)
                            selectedItem_++;
                    }
                }

                // B closes the viewer from either controller, but the rest of the loop still runs
                // for this frame.
                if (GlobalData.Input[i].IsNewPress(Buttons.B))
                {
                    Hide();
                }
            }

            // The clamp keeps the index within the tabs, so presses past either end have no
            // effect; Activate runs only when the index really changed.
            selectedItem_ = (int)MathHelper.Clamp(selectedItem_, 0, sts_.Count - 1);
            if (selectedItem_ != st_i)
                sts_[selectedItem_].Activate();

        }

        public static void Draw(SpriteBatch batch)
        {
            if (!visible_)
                return;
            batch.Begin();
            batch.Draw(PIXEL, rB_, cB_);
            // The title is drawn at double scale around its own centre, using the size measured in
            // Show, so it stays horizontally centred on the panel.
            batch.DrawString(FontsResource.MenuFontLarge, title_, new Vector2(rB_.X + rB_.Width / 2, rB_.Y + TITLE_Y_OFFSET), Color.Gray, 0.0f, titleSize_ / 2.0f, TITLE_SCALE, SpriteEffects.None, 0.0f);
            foreach (ScoreTab st in sts_)
                st.Draw(batch);
            // The four button hints sit on one row GUI_Y_OFFSET above the panel bottom.
            for (int i = 0; i < options_.Length; ++i)
                options_[i].Draw(batch, new Vector2(rB_.X + GUI_X_OFFSET + i * optionSpacing_, rB_.Y + rB_.Height - GUI_Y_OFFSET));
            batch.End();
        }
    }
}
