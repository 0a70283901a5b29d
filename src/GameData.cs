/*
 * Holds the level being played and loads a new one on a background thread. Load works out a
 * display code from the file name, shows it on the loading screen, stops music, then starts
 * LoadingFunction. That thread releases the previous level, builds and initializes a new ASLevel,
 * hooks its win and lose events, unlocks menu input and ends the loading screen. IsLoading stays
 * true from the start of Load until that thread finishes. Update and Draw use LEVEL directly, so
 * they need a level to be loaded.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Levels;
using ThirtySevenDaysToDie.UI;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Menus;
using System.Threading;

namespace ThirtySevenDaysToDie
{
    public static class GameData
    {
        // data of level.
        public static ASLevel LEVEL = null;
        private static string filename_;

        // indicates whether level is loading at the moment.
        private static bool isLoading_;

        public static void Load(string filename, string wikiName, bool checkpoint)
        {
            isLoading_ = true;
            filename_ = filename;

            // determine level code.
            string[] splitted = filename.Split('/');
            string code = splitted[splitted.Length-1];

            // The file name must contain "Arena" and at least one underscore after it; for example
            // "Levels/Arena_3_b.xml" gives "Arena_3_b.xml", then "Arena_3_b" once the last four
            // characters are dropped, then "Arena 3".
            int start = code.IndexOf("Arena");
            code = code.Substring(start, code.Length - start);
            code = code.Substring(0, code.Length - 4);
            
            string[] codeArr = code.Split('_');
            code = codeArr[0] + " " + codeArr[1];

            UIData.LEVELNAME = code;
            
            LoadingScreen.LoadLevel(code, wikiName, checkpoint);
            SongsResource.StopImmediate();

            // IsBackground keeps the loading thread from holding the process open if the game
            // exits mid-load.
            new Thread(LoadingFunction) { IsBackground = true }.Start();
        }

        private static void LoadingFunction()
        {
            // The old level's resources are released before the new level is built.
            Reset();

            LEVEL = new ASLevel();

            LEVEL.Initialize(filename_);
            LEVEL.OnLose += GlobalData.GameManager.LEVEL_OnLose;
            LEVEL.OnWin += GlobalData.GameManager.LEVEL_OnWin;

            Menu.IsInputLocked = false;
            LoadingScreen.LoadComplete();

            // Collects garbage left by the discarded level before loading is reported finished.
            GC.Collect();
            // Cleared last, so IsLoading reads true until every step above has run.
            isLoading_ = false;
        }

        public static void Reset()
        {
            // delete old data.
            if (LEVEL != null)
            {
                LEVEL.Data.ReleaseResources();
                LEVEL = null;
            }

            // reset numbers.
            UIData.SetScore(0, 0);
            UIData.SetScore(0, 1);
        }

        public static void Update(GameTime time)
        {
            LEVEL.Update(time);
        }

        /// <summary>
        /// Draws the level content.
        /// </summary>
        public static void Draw(SpriteBatch batch)
        {
            if (Camera.Camera2D.CameraMode == Camera.CameraMode.SingleScreen)
                LEVEL.Draw(batch, (int) Camera.Camera2D.Camera.SHARED);
            else
            {
                // In split-screen mode the level is drawn twice, once for each player's camera.
                LEVEL.Draw(batch, (int) Camera.Camera2D.Camera.PLAYER_ONE);
                LEVEL.Draw(batch, (int) Camera.Camera2D.Camera.PLAYER_TWO);
            }
        }

        /// <summary>
        /// Gets whether level is loading at the moment.
        /// </summary>
        public static bool IsLoading
        {
            get
            {
                return isLoading_;
            }
        }

        public static int HighScoreAchieved { get; set; }
    }
}
