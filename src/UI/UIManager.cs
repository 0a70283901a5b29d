/*
 * Draws the in-game overlay for a level and runs the countdown that resumes play. Draw opens its
 * own sprite batch and renders the level name and goal. It then draws a screen chosen by the game
 * manager's level state: pause or countdown, loss, win, or game over. Last, it draws the player
 * HUD unless a dialog is showing. Update advances the countdown that the CountDown setter starts.
 * Each UIData.COUNTDOWN entry is shown for CDTMR milliseconds, with a sound cue on the first four,
 * and then the level is set to Running. Lose and Win store the message that the result screens
 * print.
 */
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Resources;
using Microsoft.Xna.Framework;
using ThirtySevenDaysToDie.Levels;
using ThirtySevenDaysToDie.Objects;
using ThirtySevenDaysToDie.GamePlay;

namespace ThirtySevenDaysToDie.UI
{
    public static class UIManager
    {
        /// <summary>
        /// This is the length of one countdown step, in milliseconds of game time, since Update
        /// adds ElapsedGameTime.Milliseconds.
        /// </summary>
        private const int CDTMR = 600;
        private static string message_;
        //-------------------------------Countdown
        private static int cdCtr_ = 0;
        /// <summary>
        /// cdStep_ indexes UIData.COUNTDOWN and COUNTDOWN_SIZE. cdCtr_ counts the milliseconds
        /// spent in the current step.
        /// </summary>
        private static int cdStep_ = 0;
        /// <summary>
        /// Read and written through CountDown. Every set also resets the step and the counter.
        /// </summary>
        private static bool countingDown_ = false;
        //-------------------------------Countdown

        private static Texture2D PIXEL;

        /// <summary>
        /// Must run before Draw, which uses PIXEL for the dimming overlays.
        /// </summary>
        public static void Initialize()
        {
            UIData.ResizeUI();
            PIXEL = ParticlesResource.getInstance.LoadPixel();
        }

        public static void Lose(string message)
        {
            // A null message picks a random entry from LOSEMESSAGES.
            message_ = message ?? UIData.LOSEMESSAGES[GlobalData.RND.Next(UIData.LOSEMESSAGES.Length)];
        }

        public static void Win(string message)
        {
            // A null message picks a random entry from WINMESSAGES.
            message_ = message == null ? UIData.WINMESSAGES[GlobalData.RND.Next(UIData.WINMESSAGES.Length)] : message;
        }

        public static void Draw(SpriteBatch batch)
        {
            batch.Begin();
            batch.DrawString(FontsResource.MenuFontSmall, UIData.LEVELNAME, UIData.LEVELNAME_POS, UIData.TEXTOCOLOR[0]);
            GameData.LEVEL.LevelData.LevelGoal.Draw(batch);
            // States without a case here draw only the level header and the HUD.
            switch (GlobalData.GameManager.LevelState)
            {
                case LevelState.Pause:
                    // The countdown shares the Pause state, so the plain pause text appears only
                    // when no countdown is running.
                    if (!countingDown_)
                    {
                        batch.DrawString(FontsResource.TitleFont, "Game Paused...", GlobalData.ScreenCenter - UIData.PAUSESIZE/2, UIData.TEXTOCOLOR[0]);
                    }
                    else
                    {
                        // The scale shrinks from 10 toward 2 over each step. At cdCtr_ 0 it is 10,
                        // at 300 of 600 it is 5, and from 480 on it clamps at 2.
                        float tmrStrength = MathHelper.Clamp(10f * (1 - ((float)cdCtr_ / (float)CDTMR)), 2f, 10f);
                        // The alpha factor rises from 0 at the start of a step to 1 halfway
                        // through (300 ms), so each number fades in.
                        float alphaStrength = ((float)cdCtr_ * 2/ (float)CDTMR);
                        // The origin is zero, so half of the scaled text size is subtracted to
                        // keep the number centred while it shrinks.
                        batch.DrawString(FontsResource.TitleFont, UIData.COUNTDOWN[cdStep_], GlobalData.ScreenCenter - UIData.COUNTDOWN_SIZE[cdStep_] * tmrStrength / 2f, UIData.TEXTOCOLOR[0] * alphaStrength, 0f, Vector2.Zero, tmrStrength, SpriteEffects.None, 0);
                    }
                    break;
                case LevelState.GameStats:
                    batch.Draw(PIXEL, new Rectangle(0, 0, (int)GlobalData.ScreenSize.X, (int)GlobalData.ScreenSize.Y), new Color(0, 0, 0, 170));
                    batch.DrawString(FontsResource.MenuFontLarge, "You have lost.", new Vector2(GlobalData.ScreenCenter.X - UIData.LOSE1SIZE.X/2, UIData.SAFEAREA.Y + 10), UIData.TEXTOCOLOR[0]);
                    // Measured every frame, because Lose or Win may replace message_ at any time.
                    UIData.LOSE2SIZE = FontsResource.DialogFont.MeasureString(message_);
                    // The message line sits one message height plus 20 below the safe-area top.
                    batch.DrawString(FontsResource.DialogFont, message_, new Vector2(GlobalData.ScreenCenter.X - UIData.LOSE2SIZE.X / 2, UIData.SAFEAREA.Y + UIData.LOSE2SIZE.Y + 20), UIData.TEXTOCOLOR[0]);
                    LevelStatistics.Draw(batch);
                    break;
                case LevelState.Win:
                    batch.Draw(PIXEL, new Rectangle(0, 0, (int)GlobalData.ScreenSize.X, (int)GlobalData.ScreenSize.Y), new Color(0, 0, 0, 170));
                    batch.DrawString(FontsResource.MenuFontLarge, "Victory!", new Vector2(GlobalData.ScreenCenter.X - UIData.WIN1SIZE.X/2, UIData.SAFEAREA.Y + 10), UIData.TEXTOCOLOR[0]);
                    UIData.WIN2SIZE = FontsResource.DialogFont.MeasureString(message_);
                    batch.DrawString(FontsResource.DialogFont, message_, new Vector2(GlobalData.ScreenCenter.X - UIData.WIN2SIZE.X / 2, UIData.SAFEAREA.Y + UIData.WIN2SIZE.Y + 20), UIData.TEXTOCOLOR[0]);
                    LevelStatistics.Draw(batch);
                    // The continue prompt appears only once the statistics have finished drawing.
                    if (LevelStatistics.Finished)
                    {
                        if (!GlobalData.GameManager.IsLastLevel)
                        {
                            // The blank space in the prompt leaves room for the button icon drawn
                            // next. The icon is placed 73 px right of the text's left edge, 5 px
                            // higher, at 40 by 40.
                            batch.DrawString(FontsResource.MenuFontLarge, "Press      to proceed to next level", new Vector2(GlobalData.ScreenCenter.X - UIData.PROCEEDSIZE.X / 2, GlobalData.ScreenSize.Y - UIData.SAFEAREA.Y - UIData.PROCEEDSIZE.Y - 100), UIData.TEXTOCOLOR[0]);
                            batch.Draw(UIData.A_BUTTON, new Rectangle((int)(GlobalData.ScreenCenter.X - UIData.PROCEEDSIZE.X / 2 + 73), (int)(GlobalData.ScreenSize.Y - UIData.SAFEAREA.Y - UIData.PROCEEDSIZE.Y - 105), 40, 40), Color.White);
                        }
                        else
                        {
                            batch.DrawString(FontsResource.MenuFontLarge, "Press      to return to menu", new Vector2(GlobalData.ScreenCenter.X - UIData.PROCEEDENDSIZE.X / 2, GlobalData.ScreenSize.Y - UIData.SAFEAREA.Y - UIData.PROCEEDENDSIZE.Y - 100), UIData.TEXTOCOLOR[0]);
                            batch.Draw(UIData.A_BUTTON, new Rectangle((int)(GlobalData.ScreenCenter.X - UIData.PROCEEDENDSIZE.X / 2 + 73), (int)(GlobalData.ScreenSize.Y - UIData.SAFEAREA.Y - UIData.PROCEEDENDSIZE.Y - 105), 40, 40), Color.White);
                            
                        }
                    }
                    break;
                // Loading and GameOver share the same dimmed screen.
                case LevelState.Loading:
                case LevelState.GameOver:
                    batch.Draw(PIXEL, new Rectangle(0, 0, (int)GlobalData.ScreenSize.X, (int)GlobalData.ScreenSize.Y), Color.Black * 0.5f);
                    LevelStatistics.Draw(batch);
                    // A checkpoint reload is offered only when continues remain and a level
                    // sequence is in use. Otherwise the prompt leads back to the menu.
                    if (GlobalData.PlayerManager.PlayerData.Continues > 0 && GlobalData.GameManager.IsUsingSequence)
                    {
                        batch.DrawString(FontsResource.MenuFontLarge, "Press      to reload from last checkpoint", new Vector2(GlobalData.ScreenCenter.X - UIData.RESTARTSIZE.X / 2, GlobalData.ScreenSize.Y - UIData.SAFEAREA.Y - UIData.RESTARTSIZE.Y - 200), UIData.TEXTOCOLOR[0]);
                        batch.Draw(UIData.A_BUTTON, new Rectangle((int)(GlobalData.ScreenCenter.X - UIData.RESTARTSIZE.X / 2 + 73), (int)(GlobalData.ScreenSize.Y - UIData.SAFEAREA.Y - UIData.RESTARTSIZE.Y - 205), 40, 40), Color.White);
                    }
                    else
                    {
                        batch.DrawString(FontsResource.MenuFontLarge, "Press      to return to menu", new Vector2(GlobalData.ScreenCenter.X - UIData.PROCEEDENDSIZE.X / 2, GlobalData.ScreenSize.Y - UIData.SAFEAREA.Y - UIData.PROCEEDENDSIZE.Y - 140), UIData.TEXTOCOLOR[0]);
                        batch.Draw(UIData.A_BUTTON, new Rectangle((int)(GlobalData.ScreenCenter.X - UIData.PROCEEDENDSIZE.X / 2 + 73), (int)(GlobalData.ScreenSize.Y - UIData.SAFEAREA.Y - UIData.PROCEEDENDSIZE.Y - 145), 40, 40), Color.White);
                    }
                    // The CONTINUES text is optional. When set, it is measured each frame and
                    // drawn in the second text colour.
                    if (UIData.CONTINUES != null)
                    {
                        UIData.CONTINUESSIZE = FontsResource.MenuFontLarge.MeasureString(UIData.CONTINUES);
                        batch.DrawString(FontsResource.MenuFontLarge, UIData.CONTINUES, new Vector2(GlobalData.ScreenCenter.X - UIData.CONTINUESSIZE.X / 2, GlobalData.ScreenSize.Y - UIData.SAFEAREA.Y - UIData.LOSE1SIZE.Y / 2 - 110), UIData.TEXTOCOLOR[1]);
                    }
                    break;
            }

            // The whole HUD is hidden while a dialog is visible.
            if (!DialogManager.IsVisible)
            {
                // pvp is multiplayer in any mode except ColorLock, which adds a second HUD. clm is
                // ColorLock multiplayer, where player one's tab shows the locked image.
                bool pvp = GlobalData.GameType == GameType.Multiplayer && GlobalData.MultiplayerMode != MultiplayerMode.ColorLock;
                bool clm = GlobalData.GameType == GameType.Multiplayer && GlobalData.MultiplayerMode == MultiplayerMode.ColorLock;
                if (!clm)
                {
                    if (GameData.LEVEL.LevelData.Players.GameObjects[0].isAlive)
                    {
                        // An ObjectColor of 0 selects the red tab and any other value the blue
                        // one. A dead player gets the grey tab.
                        batch.Draw((int)GameData.LEVEL.LevelData.Players.GameObjects[0].ObjectColor == 0 ? UIData.RedTab : UIData.BlueTab, UIData.TAB_REC[0], null, UIData.PLACEHOLDERCOLOR[0]);
                    }
                    else
                    {
                        batch.Draw(UIData.GrayTab, UIData.TAB_REC[0], null, UIData.PLACEHOLDERCOLOR[0]);
                    }
                }
                else
                {
                    batch.Draw(UIData.LockedTab, UIData.TAB_REC[0], null, UIData.PLACEHOLDERCOLOR[0]);
                }
                // Player one's lives, bombs, score and multiplier are always drawn, in the first
                // text colour.
                batch.Draw(UIData.Player1Placeholder, UIData.LIVES_REC[0], null, UIData.PLACEHOLDERCOLOR[1]);
                batch.DrawString(FontsResource.GUIFont, UIData.LIVES[0], UIData.LIVES_POS[0], UIData.TEXTOCOLOR[0]);
                batch.Draw(UIData.BombPlaceholder, UIData.BOMBS_REC[0], null, UIData.PLACEHOLDERCOLOR[1]);
                batch.DrawString(FontsResource.GUIFont, UIData.BOMBS[0], UIData.BOMBS_POS[0], UIData.TEXTOCOLOR[0]);

                batch.DrawString(FontsResource.GUIFont, UIData.SCORE_TAG, UIData.SCORE_TAG_POS[0], UIData.TEXTOCOLOR[0]);
                batch.DrawString(FontsResource.GUIFont, UIData.SCORE[0], UIData.SCORE_POS[0], UIData.TEXTOCOLOR[0]);
                batch.DrawString(FontsResource.GUIFont, UIData.MULTIPLIER_TAG, UIData.MULT_TAG_POS[0], UIData.TEXTOCOLOR[0]);
                batch.DrawString(FontsResource.GUIFont, UIData.MULTIPLIER[0], UIData.MULT_POS[0], UIData.TEXTOCOLOR[0]);

                // The second player's block mirrors the first, with the tab flipped horizontally
                // and text in the second colour.
                if (pvp)
                {
                    if (GameData.LEVEL.LevelData.Players.GameObjects[1].isAlive)
                    {
                        batch.Draw((int)GameData.LEVEL.LevelData.Players.GameObjects[1].ObjectColor == 0 ? UIData.RedTab : UIData.BlueTab, UIData.TAB_REC[1], null, UIData.PLACEHOLDERCOLOR[0], 0, Vector2.Zero, SpriteEffects.FlipHorizontally, 0);
                    }
                    else
                    {
                        batch.Draw(UIData.GrayTab, UIData.TAB_REC[1], null, UIData.PLACEHOLDERCOLOR[0], 0, Vector2.Zero, SpriteEffects.FlipHorizontally, 0);
                    }
                    batch.Draw(UIData.Player2Placeholder, UIData.LIVES_REC[1], null, UIData.PLACEHOLDERCOLOR[1]);
                    batch.DrawString(FontsResource.GUIFont, UIData.LIVES[1], UIData.LIVES_POS[1], UIData.TEXTOCOLOR[1]);
                    batch.Draw(UIData.BombPlaceholder, UIData.BOMBS_REC[1], null, UIData.PLACEHOLDERCOLOR[1]);
                    batch.DrawString(FontsResource.GUIFont, UIData.BOMBS[1], UIData.BOMBS_POS[1], UIData.TEXTOCOLOR[1]);

                    batch.DrawString(FontsResource.GUIFont, UIData.SCORE_TAG, UIData.SCORE_TAG_POS[1], UIData.TEXTOCOLOR[1]);
                    batch.DrawString(FontsResource.GUIFont, UIData.SCORE[1], UIData.SCORE_POS[1], UIData.TEXTOCOLOR[1]);
                    batch.DrawString(FontsResource.GUIFont, UIData.MULTIPLIER_TAG, UIData.MULT_TAG_POS[1], UIData.TEXTOCOLOR[1]);
                    batch.DrawString(FontsResource.GUIFont, UIData.MULTIPLIER[1], UIData.MULT_POS[1], UIData.TEXTOCOLOR[1]);
                }
            }
            
            batch.End();
        }

        public static void Update(GameTime time)
        {
            if (countingDown_)
            {
                // The level gets one Update on the very first tick of a countdown (step 0, counter
                // 0).
                if (cdStep_ == 0 && cdCtr_ == 0)
                {
                    GameData.LEVEL.Update(time);
                }
                // While the step has time left and no automatic advance is set, the counter grows.
                // With autoNext_ set, each call skips straight to the next step.
                if (cdCtr_ < CDTMR && !GlobalData.GameManager.autoNext_)
                {
                    // The cue plays once per step, when the counter is 0, and only for steps 0 to
                    // 3.
                    if (cdCtr_ == 0 && cdStep_ < 4)
                    {
                        SoundsResource.Play(SoundsResource.CountDownCueNames[cdStep_], Vector2.Zero, 1f);
                    }
                    // The check runs before the increment, so a step lasts at least CDTMR. At 16
                    // ms per frame, the counter reaches 608 after 38 increments and the next call
                    // moves on.
                    cdCtr_ += time.ElapsedGameTime.Milliseconds;
                }
                else
                {
                    cdCtr_ = 0;
                    cdStep_++;
                    // After the last entry the countdown ends, play resumes, and cdStep_ returns
                    // to 0 for the next countdown.
                    if (cdStep_ == UIData.COUNTDOWN.Length)
                    {
                        countingDown_ = false;
                        GlobalData.GameManager.LevelState = LevelState.Running;
                        // With autoNext_ set, the level is won at once with a fixed message.
                        if (GlobalData.GameManager.autoNext_)
                        {
                            GlobalData.GameManager.LEVEL_OnWin("Forced win");
                        }
                        cdStep_ = 0;
                    }
                }
            }
        }

        public static bool CountDown
        {
            get
            {
                return countingDown_;
            }
            // Setting either true or false restarts the countdown at step 0, counter 0.
            set
            {
                countingDown_ = value;
                cdStep_ = 0;
                cdCtr_ = 0;
            }
        }
    }
}
