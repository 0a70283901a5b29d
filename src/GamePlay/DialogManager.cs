/*
 * Plays timed dialogs one at a time during a level. AddDialog keeps a shared static queue ordered
 * by StartTime. Update takes the front dialog, waits until the level clock passes its start time,
 * starts it and pauses a running level. It then updates the dialog through its animation and
 * playing states, and calls StopDialog once the dialog reports completed. StopDialog drops every
 * queued dialog, not only the active one, and leaves the level paused with the UI countdown flag
 * set. Draw renders whichever dialog is active.
 */
namespace ThirtySevenDaysToDie.GamePlay
{
    using global::ThirtySevenDaysToDie.Levels;
    using global::ThirtySevenDaysToDie.Resources;
    using global::ThirtySevenDaysToDie.UI;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Input;
    using System.Collections.Generic;
    using System.Linq;
    public static class DialogManager
    {
        static Queue<Dialog> dialogs_ = new Queue<Dialog>();
        static Dialog activeDialog_ = null;

        static bool dialogRunning_ = false;
        static bool isVisible_ = false;

        public static void Initialize()
        {
            Dialog.Initialize();
        }

        public static void AddDialog(Dialog dialog)
        {
            dialogs_.Enqueue(dialog);
            // Re-sorting after each enqueue keeps the earliest StartTime at the front; OrderBy is
            // stable, so dialogs added at 5 then 5 keep their insertion order.
            dialogs_ = new Queue<Dialog>(dialogs_.OrderBy(x => x.StartTime));
        }

        public static void Update(GameTime time)
        {
            // With nothing queued and nothing active, Update does no work.
            if (dialogs_.Count == 0 && activeDialog_ == null)
                return;

            // The dialog is dequeued before its start time is checked, so it stays active and
            // blocks later dialogs until it completes or StopDialog runs.
            if(activeDialog_ == null)
                activeDialog_ = dialogs_.Dequeue();

            // The comparison is strict: a dialog with StartTime 10 starts on the first update
            // where LevelTime is above 10, not at 10 itself.
            if (activeDialog_.StartTime < GameData.LEVEL.LevelData.LevelTime)
            {
                switch (activeDialog_.GetStatus)
                {
                    case (Dialog.Status.waiting):
                        {
                            activeDialog_.Start();
                            isVisible_ = true;

                            // The level is paused only if it is Running, so other states such as
                            // Win or GameOver are left alone.
                            if (GlobalData.GameManager.LevelState == LevelState.Running)
                                GlobalData.GameManager.LevelState = LevelState.Pause;
                        }
                        break;
                    case Dialog.Status.showAnim:
                    case Dialog.Status.playing:
                    case Dialog.Status.hiding:
                    case Dialog.Status.hideAnim:
                        {
                            activeDialog_.Update(time);
                            dialogRunning_ = true;
                        
                            // Button input advances the dialog only while it is in the playing
                            // state and the system Guide overlay is hidden.
                            if (activeDialog_.GetStatus == Dialog.Status.playing && !Guide.IsVisible)
                            {
                                // A second gamer is polled only in multiplayer when input slot 1
                                // is assigned. If both gamers press A in the same frame, Next is
                                // called twice.
                                int localGamerCount = (GlobalData.GameType == GameType.Multiplayer && GlobalData.Input[1].Assigned) ? 2 : 1;

                                for (int i = 0; i < localGamerCount; i++)
                                {
                                    if (GlobalData.Input[i].IsNewPress(Buttons.A))
                                        activeDialog_.Next();
                                }
                            }
                        }
                        break;
                    case Dialog.Status.completed:
                        {
                            StopDialog();
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        public static void StopDialog()
        {
            // dialogRunning_ becomes true only after Update has reached the animating or playing
            // branch, so Stop is called only on a dialog that has been updated.
            if (dialogRunning_)
                activeDialog_.Stop();

            SongsResource.PlaySong(-1);
            UIManager.CountDown = true;
            // The level is set to Pause whatever state it was in before.
            GlobalData.GameManager.LevelState = LevelState.Pause;

            dialogs_.Clear();
            activeDialog_ = null;
            dialogRunning_ = false;
            isVisible_ = false;
        }

        public static void Draw(SpriteBatch batch)
        {
            // Nothing is drawn when no dialog is active.
            if (activeDialog_ != null)
                activeDialog_.Draw(batch);
        }

        public static Dialog ActiveDialog { get { return activeDialog_; } }
        public static bool IsVisible { get { return isVisible_; } }
    }
}
