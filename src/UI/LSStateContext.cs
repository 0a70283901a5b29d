using Storyline;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using XNATweener;
using ThirtySevenDaysToDie.Menus;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Storyline;
using ThirtySevenDaysToDie.Levels;


/*
 * Namespace:       global::ThirtySevenDaysToDie.UI
 * File:            LSStateContext.cs
 * Classes:         LSWaitingOnLoadState, LSStateContext, LSIntroStateContext - State, LSLevelLoadingStateContext - State: (LSWaitingOnKeyState - State, LSReadyState - State, LSCanceState - State),  ComicsLoadingScreenState - State: (LoadingStatusReadyState - State)
 * Description:     Loading screen states used while the game start-up, a level or the comics are loading.
 */
namespace ThirtySevenDaysToDie.UI
{
    /*
     * Class:           LSStateContext : StateContext
     * Parent Class:    StateContext
     * Child Classes:   LSIntroStateContext - LSStateContext, LSLevelLoadingStateContext - LSStateContext, ComicsLoadingScreenState - LSStateContext
     */
    public class LSStateContext : StateContext
    {
        /// <summary>
        /// Every loading screen starts in the spinner state until a subclass reacts to LoadComplete
        /// or CancelLoading.
        /// </summary>
        public LSStateContext() : base(new LSWaitingOnLoadState())
        {
            // Lightening fades in from the previous screen; the later ready states switch to
            // darken and wait for the fader to reach black.
            Fader.Fade = Fader.FadeType.lighten;
            // The initial state is built without a context, so it has to be linked here before its
            // first update.
            currentState_.Context = this;
            GlobalData.GlobalState = GlobalState.Loading;
        }

        /// <summary>
        /// Empty so that a context without a cancel state just keeps showing the spinner when a
        /// load is cancelled.
        /// </summary>
        public virtual void CancelLoading()
        {
        }

        /// <summary>
        /// Subclasses override this to replace the spinner with their own follow-up state.
        /// </summary>
        public virtual void LoadComplete()
        {
        }
    }
    /*
     * End class declaration.
     */
    
    /*
     * Class:           LSWaitingOnLoadState : State
     * Parent Class:    State
     */
    internal class LSWaitingOnLoadState : State
    {
        /// <summary>
        /// Parameterless form used by the base constructor call, where no context exists yet; the
        /// context is assigned right afterwards.
        /// </summary>
        public LSWaitingOnLoadState()
        {
        }

        public LSWaitingOnLoadState(LSStateContext lssc) : base(lssc)
        {
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            LoadingAnimation.Update(time);
        }

        public override void Draw(SpriteBatch batch)
        {
            base.Draw(batch);
            LoadingAnimation.Draw(batch);
        }
    }
    /*
     * End class declaration.
     */
    
    /*
     * Class:           LSIntroStateContext : LSStateContext
     * Parent Class:    LSStateContext
     * Child Classes:   LSReadyState - State
     */
    internal class LSIntroStateContext : LSStateContext
    {
        /*
         * Class:           LSReadyState : State
         * Parent Class:    State
         */
        private class LSReadyState : State
        {
            /// <summary>
            /// Starting a darken fade here hands the switch to the menu over to the fader, which is
            /// polled in Update.
            /// </summary>
            public LSReadyState(StateContext sc) : base(sc)
            {
                Fader.Fade = Fader.FadeType.darken;
            }

            public override void Draw(SpriteBatch batch)
            {
                base.Draw(batch);
                LoadingAnimation.Draw(batch);
            }

            public override void Update(GameTime time)
            {
                base.Update(time);
                LoadingAnimation.Update(time);

                // The menu is only revealed once the screen is fully black, so the swap is hidden
                // under the fade.
                if (Fader.Fade == Fader.FadeType.black)
                {
                    // Menu input is only unlocked at this point, so presses made during the fade
                    // do not reach the menu.
                    Menu.IsInputLocked = false;
                    GlobalData.GlobalState = GlobalState.Menu;
                    Fader.Fade = Fader.FadeType.lighten;
                    SongsResource.PlaySong(0);
                }
            }
        }
        /*
         * End class declaration.
         */

        public override void LoadComplete()
        {
            base.LoadComplete();
            SetState(new LSReadyState(this));
        }

        public LSIntroStateContext()
        {
        }
    }
    /*
     * End class declaration.
     */
    
    /*
     * Class:           LSLevelLoadingStateContext : LSStateContext
     * Parent Class:    LSStateContext
     * Child Classes:   LSWaitingOnKeyState - State, LSReadyState - State, LSCanceState - State
     * Description:     Loading screen shown while a level loads, with the level name, an optional checkpoint message and wiki entry.
     */
    public class LSLevelLoadingStateContext : LSStateContext
    {
        /// <summary>
        /// Milliseconds between toggles of the checkpoint text, so one on-off cycle takes about 600
        /// ms.
        /// </summary>
        private const int CHECKPOINT_TEXT_FLASH_DELAY = 300;

        /*
         * Class:           LSWaitingOnKeyState : State
         * Parent Class:    State
         */
        private class LSWaitingOnKeyState : State
        {
            private Vector2 readyTextP1Pos_, readyTextP2Pos_;
            private Vector2 startTextPos_, startTextP1Pos_, startTextP2Pos_;
            private string startText_ = "Press      to start",
                        startTextP1_ = "Player1: Press      to start",
                        startTextP2_ = "Player2: Press      to start",
                        readyTextP1_ = "Player1: Ready!",
                        readyTextP2_ = "Player2: Ready!";
            private Rectangle AButtonR_;
            private Rectangle AButtonR2_;
            private Rectangle AButtonR3_;
            
            // Set once the player has pressed A.
            private bool p1Ready_ = false;            
            private bool p2Ready_ = false;            

            /*
             * Method:           LSWaitingOnKeyState()
             * Description:      Positions the text and button images displayed on the start screen.
             * Parameters:       StateContext sc        -- Main State Context.
             */
            public LSWaitingOnKeyState(StateContext sc) : base(sc)
            {
                // Each text is centred on the screen and then pushed down; player 2's lines sit 50
                // pixels below player 1's.
                startTextPos_ = GlobalData.ScreenCenter - FontsResource.MenuFontLarge.MeasureString(startText_) / 2f + new Vector2(0f, 50f);
                startTextP1Pos_ = GlobalData.ScreenCenter - FontsResource.MenuFontLarge.MeasureString(startTextP1_) / 2f + new Vector2(0f, 50f);                
                readyTextP1Pos_ = GlobalData.ScreenCenter - FontsResource.MenuFontLarge.MeasureString(readyTextP1_) / 2f + new Vector2(0f, 50f);                
                startTextP2Pos_ = GlobalData.ScreenCenter - FontsResource.MenuFontLarge.MeasureString(startTextP2_) / 2f + new Vector2(0f, 100f);
                readyTextP2Pos_ = GlobalData.ScreenCenter - FontsResource.MenuFontLarge.MeasureString(readyTextP2_) / 2f + new Vector2(0f, 100f);

                // The button rectangles are placed by hand over the blank gaps in the "Press
                // to start" strings, so they must be moved if the font or the text changes.
                AButtonR_ = new Rectangle((int)(GlobalData.ScreenCenter.X - 34f), (int)(GlobalData.ScreenCenter.Y + 30f), 40, 40);
                AButtonR2_ = new Rectangle((int)(GlobalData.ScreenCenter.X + 20f), (int)(GlobalData.ScreenCenter.Y + 30f), 40, 40);
                AButtonR3_ = new Rectangle((int)(GlobalData.ScreenCenter.X + 21f), (int)(GlobalData.ScreenCenter.Y + 80f), 40, 40);
            }
            /*
             * Method:           Method - Update()
             * Description:      Waits for the player(s) to press A before moving on to the ready state.
             * Parameters:       GameTime time        -- Used for all xna game timing events.
             */
            public override void Update(GameTime time)
            {
                base.Update(time);

                // Game type 0 is treated as single player; every other value waits for both pads.
                if ((int)GlobalData.GameType == 0)
                {
                    // autoNext_ lets single player continue without a press, but only while
                    // Verify(0) holds.
                    if ((GlobalData.Input[0].IsNewPress(Buttons.A) || GlobalData.GameManager.autoNext_) && // Need the autoNext_ in for single player because if we reach the last level of comics and are still
                        GlobalData.PlayerManager.Verify(0))                                                // reading it in single player, when it goes to the next level it will run this method.
                    {
                        Context.SetState(new LSReadyState(Context));
                    }
                    // Return here so that single player never reads the second pad.
                    return;
                }

                if (GlobalData.Input[0].IsNewPress(Buttons.A) && GlobalData.PlayerManager.Verify(0))
                {
                    // Ready flags never reset, so each player only has to press once and the order
                    // of presses does not matter.
                    p1Ready_ = true;
                }

                if (GlobalData.Input[1].IsNewPress(Buttons.A) && GlobalData.PlayerManager.Verify(1))
                {
                    p2Ready_ = true;
                }

                // Both players must have confirmed before play starts; one ready player alone
                // keeps the screen waiting.
                if (p1Ready_ && p2Ready_)
                {
                    Context.SetState(new LSReadyState(Context));
                }
            }
            /*
             * Method:           Method - Draw()
             * Description:      Draws the start prompts, or the ready text of each player who has pressed A.
             * Parameters:       SpriteBatch batch      -- Sprite batch to draw into.
             */
            public override void Draw(SpriteBatch batch)
            {
                base.Draw(batch);
                if ((int)GlobalData.GameType == 0)
                {
                    batch.DrawString(FontsResource.MenuFontLarge, startText_, startTextPos_, Color.White);
                    batch.Draw(UIData.A_BUTTON, AButtonR_, Color.White);
                    return;
                }
                if (!p1Ready_)
                {
                    batch.DrawString(FontsResource.MenuFontLarge, startTextP1_, startTextP1Pos_, Color.Red);
                    batch.Draw(UIData.A_BUTTON, AButtonR2_, Color.White);
                }
                else
                {
                    batch.DrawString(FontsResource.MenuFontLarge, readyTextP1_, readyTextP1Pos_, Color.Red);
                }

                if (!p2Ready_)
                {
                    batch.DrawString(FontsResource.MenuFontLarge, startTextP2_, startTextP2Pos_, Color.Blue);
                    batch.Draw(UIData.A_BUTTON, AButtonR3_, Color.White);
                    // Return here so that player 2's ready text is only drawn after player 2 has
                    // pressed A.
                    return;
                }
                batch.DrawString(FontsResource.MenuFontLarge, readyTextP2_, readyTextP2Pos_, Color.Blue);
            }
        }
        /*
         * End class declaration.
         */
        
        /*
         * Class:           LSReadyState : State
         * Parent Class:    State
         */
        private class LSReadyState : State
        {
            private string readyText_;
            private Vector2 readyTextSize_, readyTextPos_;

            public LSReadyState(StateContext sc) : base(sc)
            {
                readyText_ = "Ready!";
                readyTextSize_ = FontsResource.MenuFontLarge.MeasureString(readyText_);
                readyTextPos_ = GlobalData.ScreenCenter - readyTextSize_ / 2f + new Vector2(0f, 50f);
                // The darken fade started here is what Update waits on before play begins.
                Fader.Fade = Fader.FadeType.darken;
            }

            public override void Draw(SpriteBatch batch)
            {
                base .Draw(batch);
                batch.DrawString(FontsResource.MenuFontLarge, readyText_, readyTextPos_, Color.White);
            }

            public override void Update(GameTime time)
            {
                base.Update(time);

                // The level starts running only at full black, and the lighten fade then reveals
                // it.
                if (Fader.Fade == Fader.FadeType.black)
                {
                    GlobalData.GlobalState = GlobalState.Game;
                    GlobalData.GameManager.LevelState = LevelState.Running;
                    Fader.Fade = Fader.FadeType.lighten;
                }
            }
        }
        /*
         * End class declaration.
         */
        
        /*
         * Class:           LSCanceState : State
         * Parent Class:    State
         */
        private class LSCanceState : State
        {
            public LSCanceState(StateContext sc) : base(sc)
            {
                // Cancelling also waits for full black before returning to the main menu, so the
                // switch stays hidden.
                Fader.Fade = Fader.FadeType.darken;
            }

            public override void Update(GameTime time)
            {
                base.Update(time);
                if (Fader.Fade == Fader.FadeType.black)
                {
                    GlobalData.GlobalState = GlobalState.Menu;
                    GlobalData.MenuManager.SetActiveMenu("Main");
                    Fader.Fade = Fader.FadeType.lighten;
                    Menu.IsInputLocked = false;
                    SongsResource.PlaySong(0);
                }
            }
        }
        /*
         * End class declaration.
         */



        private int cpFlashCtr_ = 0;
        private string levelName_, checkpointText_ = "Checkpoint Reached!";
        private bool checkpoint_, checkpointShow_;
        private DrawableWEItem wItem_;
        private Vector2 levelNamePos_, checkpointTextPos_;

        public LSLevelLoadingStateContext(string levelName, string wikiName, bool checkpoint)
        {
            checkpoint_ = checkpoint;
            levelName_ = levelName;
            // An empty wiki name means no wiki panel; wItem_ then stays null and is skipped in
            // Update and Draw.
            if (wikiName != "")
            {
                wItem_ = new DrawableWEItem(WikiData.Find(wikiName));
            }
            levelNamePos_ = GlobalData.ScreenCenter - FontsResource.TitleFont.MeasureString(levelName_) / 2f - new Vector2(0f, 100f);
            checkpointTextPos_ = new Vector2(GlobalData.ScreenCenter.X - FontsResource.MenuFontLarge.MeasureString(checkpointText_).X / 2f, GlobalData.ScreenCenter.Y - 70f);
        }

        public override void LoadComplete()
        {
            base.LoadComplete();
            SetState(new LSWaitingOnKeyState(this));
        }

        public override void CancelLoading()
        {
            base.CancelLoading();
            SetState(new LSCanceState(this));
        }

        public override void Update(GameTime time)
        {
            base.Update(time);

            if (wItem_ != null)
            {
                wItem_.Update(time);
            }

            // Flash the checkpoint message.
            if (checkpoint_)
            {
                if (cpFlashCtr_ < CHECKPOINT_TEXT_FLASH_DELAY)
                {
                    // Counts real elapsed milliseconds, so the flash rate does not depend on frame
                    // rate; going past the delay only adds lag to that single toggle.
                    cpFlashCtr_ += time.ElapsedGameTime.Milliseconds;
                }
                else
                {
                    // The toggle frame adds no time, which makes every half-cycle one frame longer
                    // than the delay.
                    cpFlashCtr_ = 0;
                    checkpointShow_ = !checkpointShow_;
                }
            }
        }

        public override void Draw(SpriteBatch batch)
        {
            base.Draw(batch);

            // Show the level's name
            batch.DrawString(FontsResource.TitleFont, levelName_, levelNamePos_, Color.White);

            // Show the checkpoint message
            if (checkpointShow_)
            {
                batch.DrawString(FontsResource.MenuFontLarge, checkpointText_, checkpointTextPos_, Color.White);
            }

            // Show the wiki section.
            if (wItem_ != null)
            {
                wItem_.Draw(batch);
            }
        }
    }
    /*
     * End class declaration.
     */
    
    /*
     * Class:           ComicsLoadingScreenState : LSStateContext
     * Parent Class:    LSStateContext
     * Child Classes:   LoadingStatusReadyState - State
     */
    public class ComicsLoadingScreenState : LSStateContext
    {
        /*
         * Class:           LoadingStatusReadyState : State
         * Parent Class:    State
         */
        private class LoadingStatusReadyState : State
        {
            public LoadingStatusReadyState(StateContext sc) : base(sc)
            {
                // Fading to black hides the switch to the comics player.
                Fader.Fade = Fader.FadeType.darken;
            }

            public override void Draw(SpriteBatch batch)
            {
                base.Draw(batch);
                LoadingAnimation.Draw(batch);
            }

            public override void Update(GameTime time)
            {
                base.Update(time);
                LoadingAnimation.Update(time);

                if (Fader.Fade == Fader.FadeType.black)
                {
                    // Play is called on the first black frame, and the lighten fade in the same
                    // step ensures it only runs once.
                    Fader.Fade = Fader.FadeType.lighten;
                    AnimComicsPlayer.Play();
                }
            }
        }
        /*
         * End class declaration.
         */
        
        public override void LoadComplete()
        {
            base.LoadComplete();
            SetState(new LoadingStatusReadyState(this));
        }
    }
    /*
     * End class declaration.
     */
}
