/*
 * Draws one highscore table that animates between a large centred panel and a narrow side strip,
 * and scrolls its rows while it is the selected tab. All tabs share the three layout rectangles
 * that Initialize sets, so Initialize must run before any tab is built. Each small tab keeps a
 * next_ link to the neighbour it is placed against. Activate on one tab calls Deactivate on its
 * linked neighbour, which starts both 250 ms resize animations and flips that neighbour to the
 * opposite side. Update then moves the rectangles by state, and it passes input to the row list
 * only in the Selected state.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Highscores2;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Menus;
using ThirtySevenDaysToDie.UI;
using MessageBox = ThirtySevenDaysToDie.Menus.MessageBox;

namespace ThirtySevenDaysToDie
{
    public class ScoreTab
    {
        /// <summary>
        /// Length in milliseconds of one grow or shrink animation.
        /// </summary>
        const int ZOOM_DELAY = 250;  //millis;
        const int SMALL_WIDTH = 50;
        const int LABEL_Y_OFFSET = 40;
        const int ITEM_X_OFFSET = 30;
        const int ITEM_TOP_OFFSET = 40;
        const int ITEM_BOTTOM_OFFSET = 40;
        const int Y_OFFSET_TOP = 100;
        const int Y_OFFSET_BOTTOM = 150;
        const float MULTIPLIER_RATE = 0.01f;
        const float LABEL_SIZE = 1.2f;

        /// <summary>
        /// The vertical scroll accumulation is divided by tsCtr_Divisor and then multiplied by
        /// multiplier_; with both at their starting values, full deflection adds one third of a row
        /// per frame.
        /// </summary>
        float tsCtr_Divisor = 3.0f;
        float multiplier_ = 1.0f;
        public enum ScoreTabState { ToLeft, ToRight, Selected, Diminshing, Growing}

        /// <summary>
        /// These are shared by every tab: rL_ is the large centre panel, and rSL_ and rSR_ are the
        /// small strips just left and right of it.
        /// </summary>
        static Rectangle rSL_, rSR_, rL_;
        float tsCtr_;
        int zoomCtr_;
        int selectedItem_;
        int topItem_;
        static Texture2D PIXEL;
        Highscore[] data_;
        Color cl_;
        string label_;
        bool tsSingleScroll_;
        /// <summary>
        /// stateNext_ is the state the tab takes when its current Growing or Diminishing animation
        /// ends.
        /// </summary>
        ScoreTabState state_, stateNext_;
        /// <summary>
        /// rO_ is where the animation started, rT_ is its target and rC_ is the rectangle drawn
        /// this frame.
        /// </summary>
        Rectangle rO_, rC_, rT_;
        /// <summary>
        /// next_ is the neighbour this tab is placed against; it is null while the tab is the
        /// selected one.
        /// </summary>
        ScoreTab next_;
        Vector2 labelSizeL_, labelSizeS_;
        Vector2[] scoreSizes_;

        public static void Initialize(Texture2D pixel)
        {
            // On a 1280x720 screen, rL_ is 426x470 at (427,100); rSL_ is 50x235 at (377,218); and
            // rSR_ starts at x = 853.
            Vector2 screenSize = GlobalData.ScreenSize;
            rL_.Width = (int)(screenSize.X / 3);
            rL_.Height = (int)(screenSize.Y - Y_OFFSET_TOP - Y_OFFSET_BOTTOM);
            rL_.X = (int)(screenSize.X / 2 - rL_.Width / 2);
            rL_.Y = Y_OFFSET_TOP;

            rSL_.Width = SMALL_WIDTH;
            rSL_.Height = rL_.Height / 2;
            rSL_.X = rL_.X - rSL_.Width;
            rSL_.Y = rL_.Y + rL_.Height / 2 - rSL_.Height / 2;

            rSR_.Width = rSL_.Width;
            rSR_.Height = rSL_.Height;
            rSR_.X = rL_.X + rL_.Width;
            rSR_.Y = rSL_.Y;

            PIXEL = pixel;
        }

        public ScoreTab(string label, Highscore[] data, Color cl)
        {
            label_ = label;
            data_ = data;
            cl_ = cl;
            next_ = null;
            state_ = ScoreTabState.ToRight; // Start on the right side on the screen (which is a small box).

            labelSizeL_ = FontsResource.MenuFontLarge.MeasureString(label);
            labelSizeS_ = FontsResource.MenuFontSmall.MeasureString(label);
            scoreSizes_ = new Vector2[data.Length];
            // The scan runs from last to first, so when the main player appears more than once,
            // the best-ranked entry is the one selected; if the name is missing, the selection and
            // the top row stay at 0.
            for (int i = data.Length - 1; i > -1; --i)
            {
                scoreSizes_[i] = FontsResource.MenuFontSmall.MeasureString(data[i].Score.ToString());
                if (data[i].Gamertag == UIData.MAINPLAYERNAMES[0])
                {
                    selectedItem_ = i;
                    // Scrolling back five rows shows the player's entry as the sixth visible line,
                    // or nearer the top when it ranks in the first five.
                    topItem_ = Math.Max(i - 5, 0);
                }
            }

            // Only the size of the small strip matters here; the first Update in the ToRight state
            // moves the rectangle beside its neighbour.
            rC_ = rSL_;
        }

        public ScoreTab Next
        {
            get { return next_; }
            set { next_ = value; }
        }

        /*
         * Link score tabs in a linked list.
         */
        public void Add(ScoreTab st, ScoreTabState state)
        {
            // Links the given tab to this one and sets its side; unlike the Next setter, it also
            // sets the state.
            st.next_ = this;
            st.state_ = state;
        }

        public ScoreTabState State
        {
            get { return state_; }
        }

        /*
         * Activate this class, meaning it will expand its size.
         */
        public void Activate()
        {
            // A tab that is already selected or growing is left alone, so repeated calls do not
            // restart the animation.
            if (state_ == ScoreTabState.Selected || state_ == ScoreTabState.Growing)
                return;

            // The tab this one was placed against is the one that was selected before; passing
            // this tells it which side to shrink to.
            if (next_ != null)
                next_.Deactivate(this);

            state_ = ScoreTabState.Growing;
            stateNext_ = ScoreTabState.Selected;
            rT_ = rL_;
            rO_ = rC_;
            // The selected tab anchors the chain, so it holds no neighbour link.
            next_ = null;
        }

        /*
         * Deactivate this class, meaning it will enter small mode, and if the row below is also in its small mode, it will reorder that too.
         */
        public void Deactivate(ScoreTab next)
        {
            // Tabs that are already small are not touched, so only the tab that was selected
            // before changes.
            if (state_ == ScoreTabState.Selected || state_ == ScoreTabState.Growing)
            {
                state_ = ScoreTabState.Diminshing; //change state of this one

                // The shrinking tab goes to the side opposite the one the new tab came from: a tab
                // arriving from the left sends it to the right strip. A new tab in any state other
                // than ToLeft or ToRight makes this throw.
                if (next.state_ == ScoreTabState.ToLeft)
                {
                    stateNext_ = ScoreTabState.ToRight;
                    rT_ = rSR_;
                }
                else if (next.state_ == ScoreTabState.ToRight)
                {
                    stateNext_ = ScoreTabState.ToLeft;
                    rT_ = rSL_;
                }
                else
                    throw new Exception();

                rO_ = rC_;
                // From now on this tab is placed against the newly activated tab.
                next_ = next;
            }
        }

        public void Update(GameTime time)
        {
            switch (state_)
            {
                case ScoreTabState.Diminshing:
                case ScoreTabState.Growing:
                    if (zoomCtr_ < ZOOM_DELAY)
                    {
                        // zoomCtr_ is increased before the fraction is taken, so the last
                        // interpolated frame can reach or pass the target; at 16 ms a frame, 16
                        // frames give 256 ms.
                        zoomCtr_ += time.ElapsedGameTime.Milliseconds;

                        // The fraction grows from 0 to about 1 over ZOOM_DELAY; for example, 125
                        // ms gives 0.5, halfway between rO_ and rT_.
                        float mult = (1.0f / ZOOM_DELAY) * zoomCtr_;
                        rC_ = GlobalFunctions.LinearInterpolateRectangle(rO_, rT_, mult);
                    }
                    else
                    {
                        // The frame after the time runs out snaps to the target, switches to
                        // stateNext_ and resets the counter for the next animation.
                        zoomCtr_ = 0;
                        state_ = stateNext_;
                        rC_ = rT_;
                    }
                    break; 
                case ScoreTabState.ToLeft:
                    // A left-side strip touches the left edge of its neighbour, and its Y follows
                    // the shared strip row.
                    rC_.X = next_.X - rC_.Width;
                    rC_.Y = rSL_.Y;
                    break;
                case ScoreTabState.ToRight:
                    // A right-side strip starts where its neighbour ends.
                    rC_.X = next_.X + next_.Width;
                    rC_.Y = rSR_.Y;
                    break;
                case ScoreTabState.Selected:
                    UpdateInput();
                    break;
            }

            // While shrinking, the size and Y still interpolate, but X is forced to follow the
            // neighbour, so the strip stays attached to the growing tab's moving edge.
            if (state_ == ScoreTabState.Diminshing && stateNext_ == ScoreTabState.ToLeft)
                rC_.X = next_.X - rC_.Width;
            else if (state_ == ScoreTabState.Diminshing && stateNext_ == ScoreTabState.ToRight)
                rC_.X = next_.X + next_.Width;
        }

        private void UpdateInput()
        {
            // This mirrors the viewer's tab switching on the vertical axis, and it is skipped
            // while the controller reports Is_X_Axis_Down.
            for (int i = 0; i < (GlobalData.GameType == GameType.Multiplayer && GlobalData.Input[1].Assigned ? 2 : 1); ++i)
            {
                if (!GlobalData.Input[i].Is_X_Axis_Down())
                {
                    if (GlobalData.Input[i].LeftStickPosition.Y < -0.1f || GlobalData.Input[i].RightStickPosition.Y < -0.1f)
                    {
                        // Division binds before the multiplier; a stick Y of -0.6 adds -0.2 per
                        // frame, so one row is stepped every five frames.
                        tsCtr_ += Math.Min(GlobalData.Input[i].LeftStickPosition.Y, GlobalData.Input[i].RightStickPosition.Y) / tsCtr_Divisor*multiplier_;
                        if (tsCtr_ <= -1.0f)
                        {
                            selectedItem_ += (int)tsCtr_;
                            tsCtr_ = 0.0f;
                        }

                        if (!tsSingleScroll_)
                        {
                            selectedItem_--;
                            tsCtr_ = 0.0f;
                            tsSingleScroll_ = true;
                        }
                    }
                    else if (GlobalData.Input[i].LeftStickPosition.Y > 0.1f || GlobalData.Input[i].RightStickPosition.Y > 0.1f)
                    {
                        tsCtr_ += Math.Max(GlobalData.Input[i].LeftStickPosition.Y, GlobalData.Input[i].RightStickPosition.Y) / tsCtr_Divisor*multiplier_;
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
                        if (GlobalData.Input[i].CurrentGamepadState.DPad.Up == ButtonState.Pressed && GlobalData.Input[i].LastGamepadState.DPad.Up == ButtonState.Released)
                            selectedItem_--;
                        else if (GlobalData.Input[i].CurrentGamepadState.DPad.Down == ButtonState.Pressed && GlobalData.Input[i].LastGamepadState.DPad.Down == ButtonState.Released)
                            selectedItem_++;
                    }
                }

                // Y jumps to the first row and scrolls the list to the top.
                if (GlobalData.Input[i].IsNewPress(Buttons.Y))
                {
                    selectedItem_ = 0;
                    topItem_ = 0;
                }
                // X repeats the constructor's search, placing the main player's best-ranked entry
                // on the sixth visible row.
                if (GlobalData.Input[i].IsNewPress(Buttons.X))
                 {
                    for (int k = data_.Length - 1; k > -1; --k)
                    {
                        if (data_[k].Gamertag == UIData.MAINPLAYERNAMES[0])
                        {
                            selectedItem_ = k;
                            topItem_ = Math.Max(k - 5, 0);
                        }
                    }
                }
                // The index is clamped before the A check, so the detail box always reads a row
                // that exists; the Length check stops an empty table from opening one.
                selectedItem_ = (int)MathHelper.Clamp((float)selectedItem_, 0, data_.Length - 1);
                if (GlobalData.Input[i].IsNewPress(Buttons.A) && data_.Length > 0)
                {
                    // The score is shown with group separators (12345 as 12,345); the survivor
                    // modes leave out the arena line.
                    MessageBox.Show("Name:  " + data_[selectedItem_].Gamertag + "\nScore:  " + data_[selectedItem_].Score.ToString("#,0") + "\nDate/Time:  " + data_[selectedItem_].Date +
                        "\n" + (data_[selectedItem_].Gametype == "SURVIVOR1" || data_[selectedItem_].Gametype == "SURVIVOR2" ? "" : "Highest Arena Played:  " + data_[selectedItem_].Statistic), 2);
                    MessageBox.AddOption(new MessageBoxOption()
                    {
                        Text = "Close",
                        Image = UIData.A_BUTTON,
                        A = new MessageBoxOption.Action(delegate 
                        { 
                            // Choosing Close sets the menu input lock again, the same lock that
                            // Show sets and Hide clears.
                            Menu.IsInputLocked = true;
                        })
                    });
                }
            }

            selectedItem_ = (int)MathHelper.Clamp((float)selectedItem_, 0, data_.Length - 1);
            // The visible window is ten rows; if the selection moves to 14 with the top row at 3,
            // the top row becomes 5 so the selection is the last visible row.
            if (selectedItem_ > (topItem_ + 9))
                topItem_ = selectedItem_ - 9;
            else if (selectedItem_ < topItem_)
                topItem_ = selectedItem_;
        }

        public void Draw(SpriteBatch batch)
        {
            // The background is the tab colour at 40% opacity, in every state.
            batch.Draw(PIXEL, rC_, cl_ * 0.4f);

            // A growing tab draws only its background, a selected tab draws its rows, and a small
            // or shrinking tab draws its label turned a quarter turn down the strip.
            if (state_ == ScoreTabState.Selected)
            {
                batch.DrawString(FontsResource.MenuFontLarge, label_, new Vector2(rC_.X + rC_.Width / 2, rC_.Y + LABEL_Y_OFFSET), Color.LightGray, 0.0f, labelSizeL_ / 2.0f, LABEL_SIZE, SpriteEffects.None, 0.0f);
                int ty = rC_.Y + ITEM_TOP_OFFSET + LABEL_Y_OFFSET;
                // Ten equal row slots fill the space between the label and the bottom margin; a
                // height of 470 gives (470 - 120) / 10 = 35 px per row.
                int space = (rC_.Height - ITEM_TOP_OFFSET - LABEL_Y_OFFSET - ITEM_BOTTOM_OFFSET) / 10; //10 is hardcoded

                for (int i = topItem_; i < Math.Min(topItem_ + 10, data_.Length); ++i)
                {
                    Color cl = Color.Gray;
                    if (data_[i].Gamertag == UIData.MAINPLAYERNAMES[0])
                        cl = Color.White;
                    // Red for the selection is set last, so it wins over white for the main
                    // player's own entry.
                    if (i == selectedItem_)
                        cl = Color.Red;
                    int y = ty + (i-topItem_) * space;
                    batch.DrawString(FontsResource.MenuFontSmall, (i + 1).ToString(), new Vector2(rC_.X + ITEM_X_OFFSET, y), cl);
                    batch.DrawString(FontsResource.MenuFontSmall, data_[i].Gamertag, new Vector2(rC_.X + ITEM_X_OFFSET*2, y), cl);
                    // Using the measured width as the origin right-aligns each score against the
                    // panel's inner right margin.
                    batch.DrawString(FontsResource.MenuFontSmall, data_[i].Score.ToString(), new Vector2(rC_.X + rC_.Width - ITEM_X_OFFSET, y), cl, 0.0f, new Vector2(scoreSizes_[i].X,0 ), 1.0f, SpriteEffects.None, 0.0f);
                }
            }
            else if (state_ != ScoreTabState.Growing)
                batch.DrawString(FontsResource.MenuFontSmall, label_, new Vector2(rC_.X + rC_.Width / 2, rC_.Y+rC_.Height/2), Color.LightGray, MathHelper.PiOver2, labelSizeS_ / 2.0f, LABEL_SIZE, SpriteEffects.None, 0.0f);
        }

        /// <summary>
        /// These accessors let a neighbouring tab read this tab's current rectangle when it places
        /// itself in Update.
        /// </summary>
        private int X
        {
            get { return rC_.X; }
        }

        private int Width
        {
            get { return rC_.Width; }
        }
    }
}
