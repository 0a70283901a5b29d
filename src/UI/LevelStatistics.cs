/*
 * Animates an end-of-level tally in which score, kills and deaths count up from zero, one row
 * after another, for each player, and draws the result in columns. SetStatistics must run first:
 * it stores the target arrays, resets the counters and allocates the animated values and reusable
 * string builders that Update and Draw index. Each Update advances the current row by elapsed game
 * time, and once all three rows have reached their targets it sets Finished. Draw shows the first
 * player on the left and any other player right-aligned at the mirrored position, showing only the
 * rows reached so far.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ThirtySevenDaysToDie.UI
{
    public static class LevelStatistics
    {

        const int NUMB_OF_PARAMETERS = 3;
        /// <summary>
        /// Base duration in milliseconds. Row p lasts INCREMENT_TIME / (p + 2), so score takes 1200
        /// ms, kills 800 ms and deaths 600 ms.
        /// </summary>
        const int INCREMENT_TIME = 2400;
        /// <summary>
        /// Vertical gap between rows, in pixels.
        /// </summary>
        const int Y_INTERVAL = 60;

        /// <summary>
        /// Milliseconds spent so far on the current row.
        /// </summary>
        static int incrementCtr_ = 0;
        /// <summary>
        /// Index of the row being animated. Values 0 to 2 are rows; 3 means every row is done.
        /// </summary>
        static int currentParameter_ = 0;

        static Vector2 Title_Position = new Vector2(UIData.SAFEAREA.X + 50, UIData.SAFEAREA.Y + 150);
        static Vector2 Item_Starting_Position = new Vector2(UIData.SAFEAREA.X + 50, UIData.SAFEAREA.Y + 230);

        static string[] labels = new string[] { "SCORE:", "KILLS:", "DEATHS:" };

        /// <summary>
        /// The first index is the row (score, kills, deaths) and the second is the player. data_
        /// holds the targets and currentData_ the values currently shown.
        /// </summary>
        static int[][] data_ = new int[3][];
        static int[][] currentData_ = new int[3][];

        public static bool Finished = false;

        static System.Text.StringBuilder[][] currentDataString_ = new System.Text.StringBuilder[3][];

        public static void SetStatistics(int[] score, int[] kills, int[] deaths)
        {
            currentParameter_ = 0;
            incrementCtr_ = 0;
            Finished = false;

            data_[0] = score;
            data_[1] = kills;
            data_[2] = deaths;
            
            for (int j = 0; j < NUMB_OF_PARAMETERS; j++)
            {
                // Draw reads every row using the score array's player count, so kills and deaths
                // need at least as many entries as score.
                currentData_[j] = new int[data_[j].Length];
                currentDataString_[j] = new System.Text.StringBuilder[data_[j].Length];
                for (int i = 0; i < data_[j].Length; i++)
                {
                    currentDataString_[j][i] = new StringBuilder(50);
                }
            }
        }

        public static void Update(GameTime time)
        {
            if (currentParameter_ >= NUMB_OF_PARAMETERS)
            {
                Finished = true;
                return;
            }

            if (incrementCtr_ < (INCREMENT_TIME / (currentParameter_ + 2)))
            {
                incrementCtr_ += time.ElapsedGameTime.Milliseconds;

                int maxValue = 0;

                for (int i = 0; i < data_[currentParameter_].Length; i++)
                {
                   
                    // The value is the elapsed fraction of the row's duration times the target.
                    // For example, 400 ms into the 1200 ms score row with a target of 900 shows
                    // 300.
                    currentData_[currentParameter_][i] = (int)(((float)incrementCtr_ / (float)(INCREMENT_TIME / (currentParameter_ + 2))) * data_[currentParameter_][i]);
                                                                                                   
                    maxValue = (data_[currentParameter_][i] > maxValue ? data_[currentParameter_][i] : maxValue);
                    
                    
                }
                // When every player's target on this row is below 3, the counter jumps to 2400,
                // which exceeds any row's duration, so the next Update finishes the row at once.
                if (maxValue < 3)
                {
                    incrementCtr_ = INCREMENT_TIME;
                }

            }
            else
            {
                // Finishing a row resets the timer for the next row and snaps each value to its
                // exact target, because the truncated fraction can stop short of it.
                incrementCtr_ = 0;
                for (int i = 0; i < data_[currentParameter_].Length; i++)
                {
                    currentData_[currentParameter_][i] = data_[currentParameter_][i];
                }
                currentParameter_++;
            }
        }

        public static void Draw(SpriteBatch batch)
        {
            for (int k = 0; k < data_[0].Length; k++)
            {

                // Draw player Title. Player 1 or Player 2
                if (k == 0)
                {
                    batch.DrawString(global::ThirtySevenDaysToDie.Resources.FontsResource.TitleFont, UIData.MAINPLAYERNAMES[k], Title_Position, Color.White);
                }
                else
                {
                    float len = global::ThirtySevenDaysToDie.Resources.FontsResource.TitleFont.MeasureString(UIData.MAINPLAYERNAMES[k]).X;

                    // Other players' names use their text width as the origin, so each name ends
                    // at ScreenSize.X minus the left player's X, mirroring player 1.
                    batch.DrawString(global::ThirtySevenDaysToDie.Resources.FontsResource.TitleFont, UIData.MAINPLAYERNAMES[k], new Vector2(GlobalData.ScreenSize.X - Title_Position.X, Title_Position.Y), Color.White, 0f, new Vector2(len,0f), 1f, SpriteEffects.None, 0f);
                }

                // Draw statistic parameters
                for (int i = 0; i <= (Math.Min(currentParameter_, 2)); i++)
                {
                    // Rows up to currentParameter_ are drawn, capped at 2, so rows appear one at a
                    // time and all three stay visible once finished.
                    UIData.IntToStatusString(currentDataString_[i][k], currentData_[i][k]);

                    Vector2 labelSize = global::ThirtySevenDaysToDie.Resources.FontsResource.TitleFont.MeasureString(labels[i]);

                    if (k == 0)
                    {
                        batch.DrawString(global::ThirtySevenDaysToDie.Resources.FontsResource.TitleFont, labels[i], Item_Starting_Position + new Vector2(0f, Y_INTERVAL * i), Color.White);

                        batch.DrawString(global::ThirtySevenDaysToDie.Resources.FontsResource.TitleFont, currentDataString_[i][k], Item_Starting_Position + new Vector2(labelSize.X + 10f, Y_INTERVAL * i), Color.White);
                    }
                    else
                    {
                        // For right-aligned players, the label and value share an origin of their
                        // combined width so the pair ends at the mirrored edge. For example, a 100
                        // px label and a 50 px value give a param_size of 160, placing the label
                        // 160 px and the value 50 px left of that edge.
                        float param_size = labelSize.X + 10f + global::ThirtySevenDaysToDie.Resources.FontsResource.TitleFont.MeasureString(currentDataString_[i][k]).X;

                        batch.DrawString(global::ThirtySevenDaysToDie.Resources.FontsResource.TitleFont, labels[i], new Vector2(GlobalData.ScreenSize.X - Item_Starting_Position.X, Item_Starting_Position.Y + (Y_INTERVAL) * i), Color.White, 0f, new Vector2(param_size, 0f), 1f, SpriteEffects.None, 0f);

                        batch.DrawString(global::ThirtySevenDaysToDie.Resources.FontsResource.TitleFont, currentDataString_[i][k], new Vector2(GlobalData.ScreenSize.X - Item_Starting_Position.X + labelSize.X + 10f, Item_Starting_Position.Y + (Y_INTERVAL) * i), Color.White, 0f, new Vector2(param_size, 0f), 1f, SpriteEffects.None, 0f);

                    }

                }


            }
        }
    }
}
