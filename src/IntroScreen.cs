using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ThirtySevenDaysToDie.Camera;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.UI;
using ThirtySevenDaysToDie.Menus;

namespace ThirtySevenDaysToDie
{
    /// <summary>
    /// Displays the company logo
    /// </summary>
    public static class IntroScreen
    {
        /// <summary>
        /// waiting counts down the logo delay, ready accepts A from any pad, fading waits for the
        /// fader to reach black.
        /// </summary>
        private enum ScreenStatus { waiting, ready, fading }
        /// <summary>
        /// Milliseconds of logo shown before any input is accepted.
        /// </summary>
        private const int TIMER = 3000; // 3 seconds

        // Variables
        private static Texture2D intro_;
        private static Rectangle introRec_;
        private static int tmr_ = 0;
        private static ScreenStatus screenStatus_ = ScreenStatus.waiting;

        /// <summary>
        /// Sets the date members
        /// </summary>
        public static void Initialize()
        {
            intro_ = GlobalData.ContentManager.Load<Texture2D>("Menu/pelsaro");

            // The image will be sized to 150 pixels less than the screen
            // height, and centered. So all of the display resolutions are treated the same

            // xScale = yScale
            float scale = ((GlobalData.ScreenSize.Y - 150) / intro_.Height);

            // x.sprite = x.sprite * scale
            int width = (int)(intro_.Width * scale);
            int height = (int)(intro_.Height * scale);

            // Center the rectangle
            introRec_ = new Rectangle(
                (int)GlobalData.ScreenCenter.X - (width / 2),
                (int)GlobalData.ScreenCenter.Y - (height / 2) - 25,
                width,
                height
                );

            // Set the size of the string that they must read to continue
            UIData.PROCEED2SIZE = FontsResource.TitleFont.MeasureString("Press    to start");

            // Set the fader at 0 transparency
            Fader.Fade = Fader.FadeType.lighten;
        }

        /// <summary>
        /// Determines whether or not the player can progress to the next
        /// screen, dependent on a timer.
        /// </summary>
        /// <param name="time"></param>
        public static void Update(GameTime time)
        {
            switch (screenStatus_)
            {
                // Timer
                case ScreenStatus.waiting:

                    if (tmr_ < TIMER)
                    {
                        // Elapsed Milliseconds is the component of the frame time, so frames of a
                        // second or longer would be undercounted.
                        tmr_ += time.ElapsedGameTime.Milliseconds;
                        break;
                    }
                    tmr_ = 0;

                    screenStatus_ = ScreenStatus.ready;
                    break;
                // Player 1 assigned sooner
                case ScreenStatus.ready:

                    // The first pad pressing A becomes logical player one, so any controller can
                    // start the game.
                    for (int i = 0; i < 4; i++)
                    {
                        if (GamePad.GetState((PlayerIndex)i).Buttons.A == ButtonState.Pressed)
                        {
                            LogicalGamer.SetPlayerIndex(LogicalGamerIndex.One, (PlayerIndex)i);
                            GlobalData.Input[0].Index = LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One);
                            GlobalData.Input[0].Assigned = true;
                            Fader.Fade = Fader.FadeType.darken;
                            screenStatus_ = ScreenStatus.fading;
                            // Exits only the for loop; the switch break below still runs.
                            break;
                        }
                    }

                    break;
                // Fading -> Menu with loading screen
                case ScreenStatus.fading:
                    // Acts only once the fader reports fully black, so the state switch and
                    // content load happen behind an opaque screen.
                    if (Fader.Fade == Fader.FadeType.black)
                    {
                        GlobalData.GlobalState = GlobalState.Menu;
                        Menu.IsInputLocked = false;
                        // Starts the threaded load; the lighten below then reveals the loading
                        // screen.
                        GraphicsData.LoadContent();
                        Fader.Fade = Fader.FadeType.lighten;
                    }
                    break;
            }
        }
        /// <summary>
        /// Draws the company logo and, afterward, sees if the player is ready to 
        /// play the game.
        /// </summary>
        /// <param name="batch"></param>
        public static void Draw(SpriteBatch batch)
        {
            GlobalData.GraphicsDevice.Clear(Color.Black);

            batch.Begin();

            // Draw the company logo
            batch.Draw(intro_, introRec_, Color.White);

            // Draw the text that says to start the game
            if (screenStatus_ == ScreenStatus.ready)
            {
                batch.DrawString(
                    FontsResource.TitleFont,
                    "Press    to start",
                    new Vector2(
                        GlobalData.ScreenCenter.X - (UIData.PROCEED2SIZE.X / 2),
                        GlobalData.ScreenSize.Y - 100),
                    UIData.TEXTOCOLOR[0]);

                batch.Draw(
                    UIData.A_BUTTON,
                    new Rectangle(
                        (int)(GlobalData.ScreenCenter.X - (UIData.PROCEED2SIZE.X / 2) + 140),
                        (int)(GlobalData.ScreenSize.Y - 95),
                        50,
                        50),
                    Color.White);
            }

            batch.End();
        }


        
    }
}
