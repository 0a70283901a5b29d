/*
 * Plays a scripted conversation in an animated panel at the bottom of the screen, with up to two
 * character portraits standing above its left and right edges. Script lines are parsed into Speech
 * objects, each pairing a Character with a preferred side and wrapped text. Update moves them from
 * a parsed queue into a staged reference, then into the left or right slot, while a second queue
 * decides whose text is shown and whose portrait is highlighted. The panel opens in two 300 ms
 * stages and plays until every speech is finished. It then fades the portraits, closes in two
 * stages and ends as completed. The static Initialize must run before any Dialog is built, because
 * the character table, panel texture and render targets it creates are shared by every instance;
 * Draw renders each layer into render targets and leaves the composed frame in GetRT.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.UI;

namespace ThirtySevenDaysToDie.GamePlay
{
    /// <summary>
    /// Instance fields hold one conversation's queues and animation. Everything static, including
    /// the panel rectangle and label positions, is shared, so a Resize on one dialog moves all of
    /// them.
    /// </summary>
    public class Dialog
    {
        /// <summary>
        /// Horizontal inset of the panel from the safe area. It is also reused as the height of the
        /// button row's baseline above the panel bottom and as the gap between the Next label and
        /// the B button.
        /// </summary>
        private const int X_OFFSET = 50;
        private const int Y_OFFSET = 20;
        private const int HEIGHT = 250;
        /// <summary>
        /// Duration in milliseconds of each of the two open and close stages, so opening or closing
        /// takes about 600 ms in total.
        /// </summary>
        private const int ANIM_CTR = 300;
        /// <summary>
        /// Keyed by the upper-case names used in script lines; filled once by CreateCharacters.
        /// </summary>
        private static Dictionary<string, Character> characters_ = new Dictionary<string, Character>();
        private static Texture2D panel_;
        private static Texture2D pixel_;

        private static string toGameLabel_ = "To Game!";
        private static string nextLabel_ = "Next";
        private static Rectangle panelRec_;
        private static Vector2 toGameLabelSize_;
        private static Vector2 nextLabelSize_;
        private static Vector2 toGameLabelPos_;
        private static Vector2 nextLabelPos_;

        private static bool charsCreated_ = false;

        /// <summary>
        /// The panel's on-screen rectangle during animation; it starts as a 4x4 square at the panel
        /// centre and grows to panelRec_.
        /// </summary>
        private Rectangle dispRec_ ;
        private Rectangle AButtonR_;
        private Rectangle BButtonR_;
        
        private int startTime_;
        /// <summary>
        /// Milliseconds into the current open or close stage.
        /// </summary>
        private int ctr_;
        /// <summary>
        /// 0 while the height changes, 1 while the width changes; it stays 1 after opening, so
        /// closing begins with the width.
        /// </summary>
        private int animStage_;
        /// <summary>
        /// Parsed speeches not yet staged.
        /// </summary>
        private Queue<Speech> speeches_;
        /// <summary>
        /// Staged speeches waiting to become current_, in script order.
        /// </summary>
        private Queue<Speech> speechesToShow_;

        /// <summary>
        /// Slot 0 (left) and slot 1 (right); each holds the speech whose portrait occupies that
        /// side.
        /// </summary>
        private Speech left_;
        private Speech right_;
        /// <summary>
        /// The staged speech waiting for a slot that accepts its side.
        /// </summary>
        private Speech next_;
        /// <summary>
        /// The speech whose text is shown and whose character is highlighted; it can lag behind the
        /// slots.
        /// </summary>
        private Speech current_;

        private Status status_;

        /// <summary>
        /// Composed dialog frame returned by GetRT.
        /// </summary>
        private static RenderTarget2D dialogRT_;
        private static RenderTarget2D finalRT_;

        /// <summary>
        /// Per-side text targets and per-side composites of portrait plus text.
        /// </summary>
        private static RenderTarget2D textRT_R_;
        private static RenderTarget2D finalRTS_R_;
        private static RenderTarget2D textRT_L_;
        private static RenderTarget2D finalRTS_L_;

        /// <summary>
        /// Status starts as waiting, so nothing is updated or drawn until Start. Initialize must
        /// already have run, since AddSpeeches looks names up in the character table and the
        /// dictionary indexer throws KeyNotFoundException for a missing name.
        /// </summary>
        public Dialog(int startTime, List<string> speeches)
        {
            startTime_ = startTime;

            speeches_ = new Queue<Speech>();
            speechesToShow_ = new Queue<Speech>();

            status_ = Status.waiting;

            // Measured before Resize because the button row is laid out right to left from these
            // widths.
            toGameLabelSize_ = FontsResource.MenuFontLarge.MeasureString(toGameLabel_);
            nextLabelSize_ = FontsResource.MenuFontLarge.MeasureString(nextLabel_);

            Resize();
            AddSpeeches(speeches);
        }

        /// <summary>
        /// Builds the fixed cast once; the guard matters because Dictionary.Add throws
        /// ArgumentException on a repeated key if Initialize runs again. Each Character allocates
        /// three back-buffer-sized render targets, and KRAW/ANNOUNCER and TB/MS are separate
        /// objects sharing a portrait texture.
        /// </summary>
        private static void CreateCharacters()
        {
            if (charsCreated_) return;
            characters_.Add("KIM",          new Character("Kim"            ,GlobalData.ContentManager.Load<Texture2D>("UI/Dialog/kim")   , Color.Pink));
            characters_.Add("JULIE",        new Character("Julie"          ,GlobalData.ContentManager.Load<Texture2D>("UI/Dialog/Julie") , Color.LightBlue));
            characters_.Add("KRAW",         new Character("Kraw"           ,GlobalData.ContentManager.Load<Texture2D>("UI/Dialog/kraw")  , Color.White));
            characters_.Add("ANNOUNCER",    new Character("Announcer"      ,GlobalData.ContentManager.Load<Texture2D>("UI/Dialog/kraw")  , Color.White));
            characters_.Add("SB",           new Character("The Forgotten"  ,GlobalData.ContentManager.Load<Texture2D>("UI/Dialog/spider"), Color.LightGreen));
            characters_.Add("TB",           new Character("Robomash"       ,GlobalData.ContentManager.Load<Texture2D>("UI/Dialog/tank")  , Color.Blue));
            characters_.Add("MS",           new Character("Mothership"     ,GlobalData.ContentManager.Load<Texture2D>("UI/Dialog/tank")  , Color.Blue));
            charsCreated_ = true;

        }

        /// <summary>
        /// For resizing, please call it after UIData resizes.
        /// </summary>
        public void Resize()
        {
            // The panel sits Y_OFFSET above the safe area's bottom, is inset X_OFFSET from the
            // safe area on both sides and is always HEIGHT tall. Example with a 1280x720 screen
            // and a safe area of (64, 36): X = 114, Y = 720 - 36 - 20 - 250 = 414, width = 1280 -
            // 228 = 1052.
            panelRec_ = new Rectangle((int)(UIData.SAFEAREA.X + X_OFFSET), (int)(GlobalData.ScreenSize.Y - UIData.SAFEAREA.Y - Y_OFFSET - HEIGHT),
                                      (int)(GlobalData.ScreenSize.X - 2 * (UIData.SAFEAREA.X + X_OFFSET)), HEIGHT);
            // Text band limits depend on panelRec_, so they are refreshed after it is recomputed.
            // Portrait rectangles are set only in Character.Initialize and are not recomputed
            // here.
            Speech.Initialize();

            // Resets the animated rectangle to a 4x4 square at the panel centre, (638, 537) in the
            // example above, so the opening animation grows from a point.
            dispRec_ = new Rectangle(panelRec_.Center.X - 2, panelRec_.Center.Y - 2, 4, 4);

            // The button row is laid out right to left from a baseline X_OFFSET above the panel
            // bottom. The To Game label sits 100 px in from the right edge, the 40x40 B button 50
            // px left of it, the Next label X_OFFSET further left, then the A button 50 px left of
            // that; labels sit 5 px below the button tops.
            int y = panelRec_.Y + panelRec_.Height - X_OFFSET;
            toGameLabelPos_ = new Vector2(panelRec_.X + panelRec_.Width - 100 - toGameLabelSize_.X, y + 5);
            BButtonR_ = new Rectangle((int)(toGameLabelPos_.X - 50), y, 40, 40);
            nextLabelPos_ = new Vector2(BButtonR_.X - X_OFFSET - nextLabelSize_.X, y + 5);
            AButtonR_= new Rectangle((int)(nextLabelPos_.X - 50), y, 40, 40);

        }

        /// <summary>
        /// Must run after the content manager, graphics device and screen size are ready and before
        /// any Dialog is constructed. It can run again: each shared render target is disposed if
        /// live and recreated at the current back-buffer size, while the character table is kept.
        /// </summary>
        public static void Initialize()
        {
            panel_ = GlobalData.ContentManager.Load<Texture2D>("UI/Dialog/dialog");

            // Computed here as well as in Resize because Character.Initialize below reads it to
            // place portraits.
            panelRec_ = new Rectangle((int)(UIData.SAFEAREA.X + X_OFFSET), (int)(GlobalData.ScreenSize.Y - UIData.SAFEAREA.Y - Y_OFFSET - HEIGHT),
                                      (int)(GlobalData.ScreenSize.X - 2 * (UIData.SAFEAREA.X + X_OFFSET)), HEIGHT);
            CreateCharacters();
            // Re-running this loop recomputes every portrait rectangle from the current panel.
            foreach (Character character in characters_.Values)
            {
                character.Initialize();
            }
            // A single white texel that Draw stretches and tints into the dimming overlay.
            pixel_ = new Texture2D(GlobalData.GraphicsDevice, 1, 1, false, SurfaceFormat.Color);
            pixel_.SetData(new[] { Color.White });

            if (dialogRT_ != null && !dialogRT_.IsDisposed)
            {
                dialogRT_.Dispose();
            }
            dialogRT_ = new RenderTarget2D(GlobalData.GraphicsDevice, GlobalData.GraphicsDevice.PresentationParameters.BackBufferWidth, GlobalData.GraphicsDevice.PresentationParameters.BackBufferHeight);

            if (finalRT_ != null && !finalRT_.IsDisposed)
            {
                finalRT_.Dispose();
            }
            finalRT_ = new RenderTarget2D(GlobalData.GraphicsDevice, GlobalData.GraphicsDevice.PresentationParameters.BackBufferWidth, GlobalData.GraphicsDevice.PresentationParameters.BackBufferHeight);

            if (textRT_R_ != null && !textRT_R_.IsDisposed)
            {
                textRT_R_.Dispose();
            }
            textRT_R_ = new RenderTarget2D(GlobalData.GraphicsDevice, GlobalData.GraphicsDevice.PresentationParameters.BackBufferWidth, GlobalData.GraphicsDevice.PresentationParameters.BackBufferHeight);

            if (finalRTS_R_ != null && !finalRTS_R_.IsDisposed)
            {
                finalRTS_R_.Dispose();
            }
            finalRTS_R_ = new RenderTarget2D(GlobalData.GraphicsDevice, GlobalData.GraphicsDevice.PresentationParameters.BackBufferWidth, GlobalData.GraphicsDevice.PresentationParameters.BackBufferHeight);

            if (textRT_L_ != null && !textRT_L_.IsDisposed)
            {
                textRT_L_.Dispose();
            }
            textRT_L_ = new RenderTarget2D(GlobalData.GraphicsDevice, GlobalData.GraphicsDevice.PresentationParameters.BackBufferWidth, GlobalData.GraphicsDevice.PresentationParameters.BackBufferHeight);


            if (finalRTS_L_ != null && !finalRTS_L_.IsDisposed)
            {
                finalRTS_L_.Dispose();
            }
            finalRTS_L_ = new RenderTarget2D(GlobalData.GraphicsDevice, GlobalData.GraphicsDevice.PresentationParameters.BackBufferWidth, GlobalData.GraphicsDevice.PresentationParameters.BackBufferHeight);


            

        }

        /// <summary>
        /// The format is %character speech
        /// speeches - a list of strings in the format described above.
        /// </summary>
        public void AddSpeeches(List<string> speeches)
        {
            string[] arr;
            int id;
            foreach (string speech in speeches)
            {
                // Example: "%Kim%0%Hello" splits to [Kim, 0, Hello] and pins the speech to slot 0,
                // while "%Julie%Hi" splits to [Julie, Hi] and keeps id 2. Empty entries are
                // dropped, so the leading percent sign gives no empty first part; a percent sign
                // inside the text changes the split, so text must not contain one.
                arr = speech.Split(new char[] { '%' }, StringSplitOptions.RemoveEmptyEntries);
                // 2 means no preferred side; Speech.Show then takes whichever slot the dialog
                // offers.
                id = 2;
                if (arr.Length == 3)
                {
                    // int.Parse throws FormatException when the middle part is not a number.
                    id = int.Parse(arr[1]);
                }
                // The name is matched through ToUpper, and an unknown name throws
                // KeyNotFoundException; the last part is taken as the text.
                speeches_.Enqueue(new Speech(characters_[arr[0].ToUpper()], id, arr[arr.Length - 1]));
            }
        }

        /// <summary>
        /// Starts fading both portraits out and moves to hiding. Update then waits for both slots
        /// to report disposed before closing the panel.
        /// </summary>
        private void Hide()
        {
            if (left_ != null)
            {
                left_.Hide();
            }
            if (right_ != null)
            {
                right_.Hide();
            }
            status_ = Status.hiding;
        }

        /// <summary>
        /// Call to start the dialog
        /// </summary>
        public void Start()
        {
            // Begins the two-stage opening; speeches start only once it finishes and status
            // becomes playing.
            status_ = Status.showAnim;
        }

        /// <summary>
        /// Call to skip text.
        /// </summary>
        public void Next()
        {
            // Only acts on the speech whose text is shown. It skips to completed while text
            // scrolls, at the end wait, or in the start wait once the portrait is fully
            // highlighted; && binds tighter than ||, so the character check applies only to
            // startWait. A speech waits at endWait until this is called, since ForceComplete is
            // the only way a speech reaches completed.
            if (current_ != null)
            {
                if (current_.GetStatus == Speech.Status.scrolling || 
                    current_.GetStatus == Speech.Status.startWait && current_.GetCharacter.GetAStatus == Character.ActivationStatus.active ||
                    current_.GetStatus == Speech.Status.endWait)
                {
                    current_.ForceComplete();
                }
            }
        }

        public void Stop()
        {
            // Closes early through the same hiding path the natural end uses.
            Hide();
        }

        /// <summary>
        /// Advances the dialog by one frame according to status_; waiting and completed do nothing.
        /// Call it every frame while the dialog is shown, because text scrolling and glow phase
        /// advance per call rather than per elapsed time.
        /// </summary>
        public void Update(GameTime time)
        {
            switch (status_)
            {
                case Status.playing:
                    // Stages one parsed speech at a time. It stays in next_ until a slot takes it
                    // and is also queued to have its text shown once the current speaker finishes.
                    if (next_ == null)
                    {
                        if (speeches_.Count > 0)
                        {
                            next_ = speeches_.Dequeue();
                            speechesToShow_.Enqueue(next_);
                        }
                    }

                    // Shown text moves on only after the previous speech is deactivated or
                    // disposed, that is, once its character has lost the highlight or faded out.
                    // ShowText then highlights the new speaker and starts its wait.
                    if (current_ == null)
                    {
                        if (speechesToShow_.Count > 0)
                        {
                            current_ = speechesToShow_.Dequeue();
                            current_.ShowText();
                        }
                    }
                    else if (current_.GetStatus == Speech.Status.disposed || current_.GetStatus == Speech.Status.deactive)
                    {
                        current_ = null;
                    }

                    // Left is updated first, so a staged speech with no preferred side goes left
                    // when both slots can take it; a speech pinned to side 1 is never placed left.
                    UpdateSpeech(ref left_, ref next_, 0, time);
                    UpdateSpeech(ref right_, ref next_, 1, time);

                    // Natural end: nothing is parsed or staged and both slots are empty or idle,
                    // so both portraits start fading out.
                    if (next_ == null &&
                        speeches_.Count == 0 &&
                        (IsSpeechFinished(left_) && IsSpeechFinished(right_)))
                    {
                        Hide();
                    }
                    // When both slots are empty, for example with an empty script, the dialog
                    // completes at once without the closing animation.
                    if (left_ == null && right_ == null)
                    {
                        status_ = Status.completed;
                    }


                    break;

                case Status.hiding:
                    // Keeps updating each fading speech and frees its slot once its character is
                    // hidden; when both are gone the panel starts closing.
                    if (left_ != null)
                    {
                        left_.Update(time);
                        if (left_.GetStatus == Speech.Status.disposed)
                        {
                            left_ = null;
                        }
                    }
                    if (right_ != null)
                    {
                        right_.Update(time);
                        if (right_.GetStatus == Speech.Status.disposed)
                        {
                            right_ = null;
                        }
                    }
                    if (left_ == null && right_ == null)
                    {
                        status_ = Status.hideAnim;
                    }
                    break;

                case Status.showAnim:
                    {
                        // The first stage grows the height about the panel centre, the second
                        // grows the width. Example with 16 ms frames: ctr_ 16 gives scale 0.053
                        // and a height of 13 of 250 px. The counter is clamped, and the stage ends
                        // on the next frame.
                        if (ctr_ < ANIM_CTR)
                        {
                            ctr_ += time.ElapsedGameTime.Milliseconds;
                            if (ctr_ > ANIM_CTR)
                            {
                                ctr_ = ANIM_CTR;
                            }
                            float scale = ctr_ / (float)ANIM_CTR;

                            if (animStage_ == 0)
                            {
                                dispRec_.Height = (int)(panelRec_.Height * scale);
                                dispRec_.Y = panelRec_.Center.Y - dispRec_.Height / 2;
                            }
                            else
                            {
                                dispRec_.Width = (int)(panelRec_.Width * scale);
                                dispRec_.X = panelRec_.Center.X - dispRec_.Width / 2;
                            }
                        }
                        else
                        {
                            // Stage ends snap to exact panel edges to remove rounding from the int
                            // casts; after the width stage animStage_ stays 1, which the closing
                            // animation relies on.
                            ctr_ = 0;
                            if (animStage_ == 0)
                            {
                                dispRec_.Height = panelRec_.Height;
                                dispRec_.Y = panelRec_.Y;
                                animStage_ = 1;
                            }
                            else
                            {
                                dispRec_.Width = panelRec_.Width;
                                dispRec_.X = panelRec_.X;
                                status_ = Status.playing;
                            }
                        }
                        break;
                    }
                case Status.hideAnim:
                    {
                        // Runs the opening in reverse: animStage_ is 1 on entry, so the width
                        // shrinks first, then the height, and the dialog completes at a 4x4
                        // square.
                        if (ctr_ < ANIM_CTR)
                        {
                            ctr_ += time.ElapsedGameTime.Milliseconds;
                            float scale = 1 - ctr_ / (float)ANIM_CTR;

                            if (animStage_ == 0)
                            {
                                dispRec_.Height = (int)(panelRec_.Height * scale);
                                dispRec_.Y = panelRec_.Center.Y - dispRec_.Height / 2;
                            }
                            else
                            {
                                dispRec_.Width = (int)(panelRec_.Width * scale);
                                dispRec_.X = panelRec_.Center.X - dispRec_.Width / 2;
                            }
                        }
                        else
                        {
                            ctr_ = 0;
                            if(animStage_ == 0)
                            {
                                dispRec_.Height = 4;
                                dispRec_.Y = panelRec_.Center.Y - 2;
                                status_ = Status.completed;
                            }
                            else
                            {
                                dispRec_.Width = 4;
                                dispRec_.X = panelRec_.Center.X - 2;
                                animStage_ = 0;
                            }
                        }
                        break;
                    }
                


            }
        }

        /// <summary>
        /// Updates one slot (id 0 left, 1 right) and decides when it hands over to the staged
        /// speech. A staged speech fits this slot when its ID is not the opposite side, so for the
        /// left slot IDs 0 and 2 fit and 1 does not. Both references are passed by ref so the
        /// caller's fields are cleared or filled here.
        /// </summary>
        private static void UpdateSpeech(ref Speech speech, ref Speech next, int id, GameTime time)
        {
            Character previous = null;
            if (speech != null)
            {
                speech.Update(time);
                switch (speech.GetStatus)
                {
                    // A finished speech keeps its portrait, greyed, when nothing fitting waits or
                    // the same character speaks next here, so that character can reappear without
                    // a fade. A different character gets the slot only after the current portrait
                    // fades out.
                    case Speech.Status.completed:
                        if (next == null || (next != null && next.ID == (1 - id)))
                        {
                            speech.Deactivate();
                        }
                        else
                        {
                            if (next.GetCharacter == speech.GetCharacter)
                            {
                                speech.Deactivate();
                            }
                            else
                            {
                                speech.Hide();
                            }
                        }
                        break;
                    case Speech.Status.disposed:
                        speech = null;
                        break;
                    case Speech.Status.deactive:
                        // The slot is given up only to a staged speech that may take it.
                        if (next != null && next.ID != (1 - id))
                        {
                            // Remembering the outgoing character lets Speech.Show pick ShowInstant
                            // when the same character continues in this slot.
                            previous = speech.GetCharacter;
                            speech = null;
                        }
                        break;
                }
                
            }
            // Places the staged speech in a free slot; clearing next lets Update stage the
            // following one.
            if (speech == null)
            {
                if (next != null)
                {
                    if (next.ID != (1 - id))
                    {
                        speech = next;
                        speech.Show(id, previous);
                        next = null;
                    }
                }
                else
                {
                    speech = null;
                }
            }
        }

        /// <summary>
        /// An empty slot or a speech that is deactive or disposed counts as finished. Completed
        /// does not, so the end waits for each finished speech to be deactivated first.
        /// </summary>
        private static bool IsSpeechFinished(Speech speech)
        {
            if (speech == null)
            {
                return true;
            }
            if (speech.GetStatus == Speech.Status.disposed || speech.GetStatus == Speech.Status.deactive)
            {
                return true;
            }
            return false;
        }

      

        /// <summary>
        /// Renders in dependency order: current text into its side's text target, each slot's
        /// portrait and text into its side's composite, then everything into dialogRT_. Each pass
        /// calls SpriteBatch.Begin and switches render targets, so this must not run inside an
        /// active Begin/End pair. Nothing is drawn while waiting or completed.
        /// </summary>
        public void Draw(SpriteBatch batch)
        {
            if (status_ == Status.playing || status_ == Status.hiding || status_ == Status.showAnim || status_ == Status.hideAnim)
            {
                if (current_ != null)
                {
                    // The text target is chosen by comparing with the left slot; any other current
                    // speech, including one not yet in a slot, uses the right target.
                    current_.DrawSpeech(batch, current_ == left_ ? textRT_L_ : textRT_R_);
                }
                if (left_ != null)
                {
                    left_.Draw(batch, finalRTS_L_);
                }
                if (right_ != null)
                {
                    right_.Draw(batch, finalRTS_R_);
                }

                GlobalData.GraphicsDevice.SetRenderTarget(dialogRT_);
                GlobalData.GraphicsDevice.Clear(ClearOptions.Target, Color.Transparent, 1.0f, 0);
                batch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
                // Dims the whole screen to 80% black behind the panel.
                batch.Draw(pixel_, new Rectangle(0, 0, (int)GlobalData.ScreenSize.X, (int)GlobalData.ScreenSize.Y), new Color(0, 0, 0, 0.8f));
                batch.Draw(panel_, dispRec_, Color.White);

                // Button prompts appear only while playing, not during opening, hiding or closing.
                if (status_ == Status.playing)
                {
                    GlobalFunctions.DrawTextWithBorder(toGameLabel_, batch, FontsResource.MenuFontLarge, 1,
                                                    Color.White, Color.Black, toGameLabelPos_);
                    batch.Draw(UIData.B_BUTTON, BButtonR_, Color.White);

                    GlobalFunctions.DrawTextWithBorder(nextLabel_, batch, FontsResource.MenuFontLarge, 1,
                                                    Color.White, Color.Black, nextLabelPos_);
                    batch.Draw(UIData.A_BUTTON, AButtonR_, Color.White);
                }


                // Slot composites are full-screen targets, so they are drawn at the origin.
                if (left_ != null)
                {
                    batch.Draw(left_.GetRT, Vector2.Zero, Color.White);
                }
                if (right_ != null)
                {
                    batch.Draw(right_.GetRT, Vector2.Zero, Color.White);
                }


                batch.End();
                // Restores the back buffer; the caller presents the result through GetRT.
                GlobalData.GraphicsDevice.SetRenderTarget(null);
            }
            
        }

        public int StartTime
        {
            get { return startTime_; }
        }

        public Status GetStatus
        {
            get { return status_; }
        }

        /// <summary>
        /// Lifecycle: waiting until Start, then showAnim, playing, hiding, hideAnim and completed.
        /// </summary>
        public enum Status
        {
            showAnim,
            waiting,
            playing,
            hiding,
            completed,
            hideAnim
        }

        /// <summary>
        /// The target is static, so it holds the most recently drawn dialog.
        /// </summary>
        public RenderTarget2D GetRT
        {
            get { return dialogRT_; }
        }



        /// <summary>
        /// Portrait of one speaker with two separate state machines: visibility (hidden, fading in,
        /// visible, fading out) and highlight (deactive, activating, active, deactivating). A
        /// single ctr_ times whichever transition is running; highlighted portraits are drawn white
        /// with a glow, others grey.
        /// </summary>
        private class Character
        {
            /// <summary>
            /// Fade and highlight transitions last 250 ms.
            /// </summary>
            private const int FADE_CD = 250;
            /// <summary>
            /// Glow phase advance in radians per Update call, about 628 calls per full cycle.
            /// </summary>
            private const float PHASE_SHIFT = 0.01f;
            private const float MAX_GLOW_STRENGTH = 30f;
            private string name_;
            private Texture2D image_;
            /// <summary>
            /// Slot index into recs_: 0 left, 1 right.
            /// </summary>
            private int id_;
            private int ctr_;
            private Status status_;
            private ActivationStatus aStatus_ = ActivationStatus.deactive;
            private Color portraitCl_;
            private Color textCl_;

            private RenderTarget2D charRT_;
            private RenderTarget2D backlightRT_;
            private RenderTarget2D finalRT_;
            /// <summary>
            /// Portrait rectangles for the left and right slots, set by Initialize.
            /// </summary>
            private Rectangle[] recs_ = new Rectangle[2];

            private float phase_;
            private float strength_;

            /// <summary>
            /// Starts hidden, as the default status_, and deactive with a transparent tint. The
            /// three render targets are sized to the back buffer at construction.
            /// </summary>
            public Character(string name, Texture2D image, Color textCl)
            {
                name_ = name;
                image_ = image;
                textCl_ = textCl;
                portraitCl_ = new Color(0, 0, 0, 0);
                charRT_ = new RenderTarget2D(GlobalData.GraphicsDevice, GlobalData.GraphicsDevice.PresentationParameters.BackBufferWidth, GlobalData.GraphicsDevice.PresentationParameters.BackBufferHeight);
                backlightRT_ = new RenderTarget2D(GlobalData.GraphicsDevice, GlobalData.GraphicsDevice.PresentationParameters.BackBufferWidth, GlobalData.GraphicsDevice.PresentationParameters.BackBufferHeight);
                finalRT_ = new RenderTarget2D(GlobalData.GraphicsDevice, GlobalData.GraphicsDevice.PresentationParameters.BackBufferWidth, GlobalData.GraphicsDevice.PresentationParameters.BackBufferHeight);
            }

            public void Initialize()
            {
                    // Height is the smaller of the image width and the space from the panel top to
                    // the safe-area bottom, and width keeps the image's aspect ratio. Example:
                    // that space is 270 (Y_OFFSET + HEIGHT by the panel formula); a 300x400 image
                    // gives h = 270, w = 270 / 400 * 300 = 202. The left portrait stands on the
                    // panel's left edge, the right one right-aligned.
                    int h = (int)Math.Min(image_.Width, GlobalData.ScreenSize.Y - UIData.SAFEAREA.Y - panelRec_.Y);
                    int w = (int)((float)h / image_.Height * image_.Width);
                    recs_[0] = new Rectangle(panelRec_.X, panelRec_.Y - h, w, h);
                    recs_[1] = new Rectangle(panelRec_.X + panelRec_.Width - w, panelRec_.Y - h, w, h);
         
            }

            /// <summary>
            /// Fades in from transparent into slot id; if Activate is called during the fade, it
            /// ends highlighted instead of grey.
            /// </summary>
            public void Show(int id)
            {
                id_ = id;
                status_ = Status.fadingIn;
                portraitCl_ = new Color(0, 0, 0, 0);
            }

            /// <summary>
            /// Skips the fade and appears grey at once; used when the same character stays in a
            /// slot.
            /// </summary>
            public void ShowInstant(int id)
            {
                id_ = id;
                status_ = Status.visible;
                portraitCl_ = Color.Gray;
            }

            public void Activate()
            {
                // Ignored while already active or activating.
                if (aStatus_ == ActivationStatus.deactive || aStatus_ == ActivationStatus.deactivating)
                {
                    aStatus_ = ActivationStatus.activating;
                }
            }

            public void Deactivate()
            {
                // Only a fully active highlight starts fading; one still activating is left alone.
                if (aStatus_ == ActivationStatus.active)
                {
                    aStatus_ = ActivationStatus.deactivating;
                }
            }

            public void Hide()
            {
                // Repeated calls do not restart the fade. A highlighted portrait also drops its
                // highlight, so the glow fades with the image.
                if (status_ != Status.fadingOut)
                {
                    status_ = Status.fadingOut;
                    if (aStatus_ != ActivationStatus.deactive)
                    {
                        aStatus_ = ActivationStatus.deactivating;
                    }
                }
            }

            /// <summary>
            /// Advances whichever transition status_ and aStatus_ call for, then the glow phase.
            /// </summary>
            public void Update(GameTime time)
            {
                float scale = 0f;
                switch (status_)
                {
                    case Status.fadingIn:
                        // Example with 16 ms frames: ctr_ 16 gives 0.064 of full tint. Once ctr_
                        // reaches 256 the next frame settles at grey, or at white, active and full
                        // glow if activating.
                        if (ctr_ < FADE_CD)
                        {
                            ctr_ += time.ElapsedGameTime.Milliseconds;
                            scale = ctr_ / (float)FADE_CD;

                            if (aStatus_ == ActivationStatus.activating)
                            {
                                strength_ = MAX_GLOW_STRENGTH * scale;
                                portraitCl_ = Color.White * (ctr_ / (float)FADE_CD);
                            }
                            else
                            {
                                portraitCl_ = Color.Gray * (ctr_ / (float)FADE_CD);
                            }
                        }
                        else
                        {
                            ctr_ = 0;
                            status_ = Status.visible;
                            portraitCl_ = Color.Gray;
                            if (aStatus_ == ActivationStatus.activating)
                            {
                                strength_ = MAX_GLOW_STRENGTH;
                                aStatus_ = ActivationStatus.active;
                                portraitCl_ = Color.White;
                            }
                        }
                        break;

                    case Status.fadingOut:
                        // At the end the portrait is hidden, transparent and deactive whatever its
                        // highlight was, which Speech waits for before reporting disposed.
                        if (ctr_ < FADE_CD)
                        {
                            ctr_ += time.ElapsedGameTime.Milliseconds;
                            scale = 1 - ctr_ / (float)FADE_CD;
                            if (aStatus_ == ActivationStatus.deactivating)
                            {
                                strength_ = MAX_GLOW_STRENGTH * scale;
                                portraitCl_ = Color.White * scale;
                            }
                            else
                            {
                                portraitCl_ = Color.Gray * scale;
                            }
                        }
                        else
                        {
                            ctr_ = 0;
                            status_ = Status.hidden;
                            aStatus_ = ActivationStatus.deactive;
                            strength_ = 0;
                            portraitCl_ = new Color(0, 0, 0, 0);

                        }
                        break;

                    case Status.visible:
                        // Highlight changes on a visible portrait blend between grey and white;
                        // other combinations need no work.
                        switch (aStatus_)
                        {
                            case ActivationStatus.activating:
                                if (ctr_ < FADE_CD)
                                {
                                    ctr_ += time.ElapsedGameTime.Milliseconds;
                                    scale = ctr_ / (float)FADE_CD;
                                    portraitCl_ = GlobalFunctions.LerpRGB(Color.Gray, Color.White, scale);
                                    strength_ = MAX_GLOW_STRENGTH * scale;
                                }
                                else
                                {
                                    ctr_ = 0;
                                    portraitCl_ = Color.White;
                                    strength_ = MAX_GLOW_STRENGTH;
                                    aStatus_ = ActivationStatus.active;
                                }
                                break;

                            case ActivationStatus.deactivating:
                                if (ctr_ < FADE_CD)
                                {
                                    ctr_ += time.ElapsedGameTime.Milliseconds;
                                    scale = 1 - ctr_ / (float)FADE_CD;
                                    portraitCl_ = GlobalFunctions.LerpRGB(Color.Gray, Color.White, scale);
                                    strength_ = MAX_GLOW_STRENGTH * scale;
                                }
                                else
                                {
                                    ctr_ = 0;
                                    portraitCl_ = Color.Gray;
                                    strength_ = 0;
                                    aStatus_ = ActivationStatus.deactive;
                                }
                                break;
                        }
                        break;

                }
                // Advances on every Update call regardless of elapsed time, so glow speed follows
                // frame rate.
                phase_ = (phase_ + PHASE_SHIFT) % MathHelper.TwoPi;
            }




            /// <summary>
            /// Draws the character image along with its glow effect.
            /// This method must be called after calling the update method for the character.
            /// When drawing to a render target, call this method before drawing the text.
            /// </summary>
            /// <param name="batch"> The spritebatch that might need to be active. </param>
            /// <param name="isTalking">Whether the character is talking</param>
            public void Draw(SpriteBatch batch, bool isTalking)
            {
                if (status_ == Status.hidden) return;
               
                // Effect parameters are normalized to screen size, with centre and size taken from
                // the rectangle of the current slot.
                EffectsResource.RayEffect.Parameters["strength"].SetValue(strength_);
                EffectsResource.RayEffect.Parameters["center"].SetValue(new Vector2(recs_[id_].Center.X, recs_[id_].Center.Y) / GlobalData.ScreenSize);
                EffectsResource.RayEffect.Parameters["imageSize"].SetValue(new Vector2((float)recs_[id_].Width / GlobalData.ScreenSize.X, (float)recs_[id_].Height / GlobalData.ScreenSize.Y));
                EffectsResource.RayEffect.Parameters["phase"].SetValue(phase_);




                // The portrait alone goes into charRT_ first because both the glow and the final
                // composite are built from it.
                GlobalData.GraphicsDevice.SetRenderTarget(charRT_);
                GlobalData.GraphicsDevice.Clear(ClearOptions.Target, Color.Transparent, 1.0f, 0);
                batch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
                batch.Draw(image_, recs_[id_], portraitCl_);
                batch.End();
                GlobalData.GraphicsDevice.SetRenderTarget(null);

                // Only a talking character gets the glow: charRT_ is drawn through RayEffect into
                // backlightRT_, which is then passed as both source and destination to
                // GraphicsData.PPGLOW.ApplyEffect.
                if(isTalking)
                {
                    GlobalData.GraphicsDevice.SetRenderTarget(backlightRT_);
                    GlobalData.GraphicsDevice.Clear(ClearOptions.Target, Color.Transparent, 1.0f, 0);
                    batch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
                    EffectsResource.RayEffect.Techniques[0].Passes[0].Apply();
                    batch.Draw(charRT_, Vector2.Zero, Color.White);
                    batch.End();
                    GlobalData.GraphicsDevice.SetRenderTarget(null);

                    GraphicsData.PPGLOW.ApplyEffect(backlightRT_, backlightRT_, 1.0f);
                    GlobalData.GraphicsDevice.BlendState = BlendState.Additive;
                }


               
                // The glow is drawn additively first and the portrait alpha-blended over it, so
                // the glow shows around the portrait rather than over it.
                GlobalData.GraphicsDevice.SetRenderTarget(finalRT_);
                GlobalData.GraphicsDevice.Clear(ClearOptions.Target, Color.Transparent, 1.0f, 0);

                if (isTalking)
                {
                    batch.Begin(SpriteSortMode.Immediate, BlendState.Additive);
                    batch.Draw(backlightRT_, Vector2.Zero, Color.White);
                    batch.End();
                }

                batch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
                batch.Draw(charRT_, Vector2.Zero, Color.White);
                batch.End();
                GlobalData.GraphicsDevice.SetRenderTarget(null);
            }




            public enum Status
            {
                hidden,
                visible,
                fadingIn,
                fadingOut,
            }

            public enum ActivationStatus
            {
                active,
                activating,
                deactivating,
                deactive
            }

            public Color TextColor
            {
                get { return textCl_; }
            }



            public Status GetStatus
            {
                get { return status_; }
            }

            public ActivationStatus GetAStatus
            {
                get { return aStatus_; }
            }

            public RenderTarget2D GetRT
            {
                get { return finalRT_; }
            }
            
        }



        /// <summary>
        /// One script line: a character, a side preference (0 left, 1 right, 2 either) and wrapped
        /// text. Its status runs startWait, scrolling, endWait and completed, then either
        /// deactivating to deactive or hiding to disposed; it forwards highlight and visibility
        /// changes to its character.
        /// </summary>
        private class Speech
        {
            private const int Y_INNER_BORDER_TOP = 30;
            private const int Y_INNER_BORDER_BOTTOM = 80;
            private const int X_INNER_BORDER = 20;
            /// <summary>
            /// Wait per line before scrolling, for up to three lines.
            /// </summary>
            private const int START_DELAY = 2000;
            private const int END_DELAY = 2000;
            /// <summary>
            /// Scroll step in pixels per Update call.
            /// </summary>
            private const float SCROLL_SPEED = 0.2f;

            private Character character_;
            private int id_;
            private int ctr_;
            /// <summary>
            /// Line count filled in by WrapText through ref.
            /// </summary>
            private int numOfLines_;
            private float scrollPos_;
            private string text_;
            private Vector2 textSize_;
            private bool isTalking_;
            private Status status_;

            private RenderTarget2D textRT_;
            private RenderTarget2D finalRT_;

            public Speech(Character character, int id, string text)
            {
                character_ = character;
                id_ = id;
                // Text is wrapped to the panel width minus twice X_INNER_BORDER, so panelRec_ must
                // already be set; its measured height later decides how far the text scrolls.
                text_ = GlobalFunctions.WrapText(FontsResource.DialogFont, text, panelRec_.Width - 40, ref numOfLines_);
                textSize_ = FontsResource.DialogFont.MeasureString(text_);
 
            }

            /// <summary>
            /// Must be initialized after the dialog rectangle is initialized.
            /// </summary>
            public static void Initialize()
            {
                // Top and bottom of the text band as fractions of screen height. Example with
                // panel Y 414 on a 720 px screen: (414 + 30) / 720 = 0.617 and (414 + 250 - 80) /
                // 720 = 0.811, a band 250 - 30 - 80 = 140 px tall.
                Vector2 limits = new Vector2((float)(panelRec_.Y + Y_INNER_BORDER_TOP) / GlobalData.ScreenSize.Y,
                    (float)(panelRec_.Y + panelRec_.Height - Y_INNER_BORDER_BOTTOM) / GlobalData.ScreenSize.Y);

                EffectsResource.TextEffect.Parameters["limits"].SetValue(limits);
                // 20 px expressed as a fraction of screen height.
                EffectsResource.TextEffect.Parameters["border"].SetValue(20f / GlobalData.ScreenSize.Y);

            }

            public void Show(int id, Character previous)
            {
                // An id_ of 2 takes the slot the dialog offers, while a pinned speech keeps its
                // own side. The slot's previous speaker reappears at once; other characters fade
                // in.
                if (character_ != previous)
                {
                    character_.Show(id_ == 2 ? id : id_);
                }
                else
                {
                    character_.ShowInstant(id_ == 2 ? id : id_);
                }
               
            }

            public void ShowText()
            {
                // Starts the highlight and the start wait; isTalking_ turns the glow on in Draw.
                character_.Activate();
                status_ = Status.startWait;
                ctr_ = 0;
                isTalking_ = true;
            }

            public void Hide()
            {
                character_.Hide();
                status_ = Status.hiding;
            }

            public void Deactivate()
            {
                character_.Deactivate();
                status_ = Status.deactivating;
            }

            public void ForceComplete()
            {
                // Jumps to completed from any state and turns the glow off; the dialog then
                // deactivates or hides the speech.
                ctr_ = 0;
                status_ = Status.completed;
                isTalking_ = false;
            }

            public void Update(GameTime time)
            {
                switch (status_)
                // =========== Update Text Scroll ==============
                {
                    case Status.startWait:
                        // The wait counts only once the portrait is fully highlighted. Example: 2
                        // lines wait 4000 ms and 5 lines wait 6000 ms, because the line count is
                        // capped at 3.
                        if (character_.GetAStatus == Character.ActivationStatus.active)
                        {
                            if (ctr_ < START_DELAY * Math.Min(3, numOfLines_))
                            {
                                ctr_ += time.ElapsedGameTime.Milliseconds;
                            }
                            else
                            {
                                ctr_ = 0;
                                status_ = Status.scrolling;
                            }
                        }
                        break;

                    case Status.scrolling:
                        // Scrolls until the text bottom reaches the 140 px band. Example: 300 px
                        // of text stops near scrollPos_ 160 after about 800 updates; text 140 px
                        // or shorter goes straight to endWait.
                        if (scrollPos_ < textSize_.Y - 140)
                        {
                            scrollPos_ += SCROLL_SPEED;
                        }
                        else
                        {
                            status_ = Status.endWait;
                        }
                        break;

                    case Status.deactivating:
                        // Waits for the character's highlight or visibility fade to end before
                        // reporting deactive or disposed, which the dialog treats as finished.
                        if (character_.GetAStatus == Character.ActivationStatus.deactive)
                        {
                            status_ = Status.deactive;
                        }
                        break;

                    case Status.hiding:
                        if (character_.GetStatus == Character.Status.hidden)
                        {
                            status_ = Status.disposed;
                        }
                        break;
                }

                // The character is updated in every state, so its fades continue while the speech
                // waits.
                character_.Update(time);
            }

            public void Draw(SpriteBatch batch, RenderTarget2D finalRT)
            {
                // Stores the target for GetRT, renders the character, copies it in and, only while
                // the character is fully highlighted, overlays the text target through TextEffect
                // tinted with the character's text colour. textRT_ is assigned by DrawSpeech, so
                // that must run first.
                finalRT_ = finalRT;
                character_.Draw(batch, isTalking_);

                GlobalData.GraphicsDevice.SetRenderTarget(finalRT_);
                GlobalData.GraphicsDevice.Clear(ClearOptions.Target, Color.Transparent, 1.0f, 0);
                batch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
                batch.Draw(character_.GetRT, Vector2.Zero, Color.White);
                batch.End();
                if (character_.GetAStatus == Character.ActivationStatus.active)
                {
                    EffectsResource.TextEffect.Parameters["textColor"].SetValue(character_.TextColor.ToVector4());
                    batch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
                    EffectsResource.TextEffect.Techniques[0].Passes[0].Apply();
                    batch.Draw(textRT_, Vector2.Zero, Color.White);
                    batch.End();
                }
                
                GlobalData.GraphicsDevice.SetRenderTarget(null);
            }

            public void DrawSpeech(SpriteBatch batch, RenderTarget2D textRT)
            {
                // Draws the whole wrapped text from the band top, shifted up by scrollPos_; the
                // band limits set in Initialize go to TextEffect when Draw composites this target.
                textRT_ = textRT;
                GlobalData.GraphicsDevice.SetRenderTarget(textRT_);
                GlobalData.GraphicsDevice.Clear(ClearOptions.Target, Color.Transparent, 1.0f, 0);
                batch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
                batch.DrawString(FontsResource.DialogFont, text_, new Vector2(panelRec_.X + X_INNER_BORDER, panelRec_.Y + Y_INNER_BORDER_TOP - scrollPos_), character_.TextColor);
                batch.End();
                GlobalData.GraphicsDevice.SetRenderTarget(null);
            }


            public Status GetStatus
            {
                get { return status_; }
            }

            public bool IsHiding
            {
                // True on either exit path.
                get { return status_ == Status.hiding || status_ == Status.deactivating; }
            }

            public int ID
            {
                get { return id_; }
            }

            public Character GetCharacter
            {
                get { return character_; }
            }

            public RenderTarget2D GetRT
            {
                get { return finalRT_; }
            }

            public enum Status
            {
                hidden,
                startWait,
                scrolling,
                endWait,
                completed,
                hiding,
                deactivating,
                disposed,
                deactive
            }
        }
        

        
    }
}
