/*
 * Builds a two-option menu: one option carries the SHOW_SCORES action and one leads back to MAIN.
 * The shared HighscoresViewer is layered on top of it. Each frame the base menu updates and draws
 * first and the viewer follows, so the viewer is drawn over the menu.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.UI;

using Highscores2;

namespace ThirtySevenDaysToDie.Menus
{
    public class HighScoresMenu : Menu
    {
        public HighScoresMenu(String Name) : base(Name)
        {
            title_ = "High Scores";

            // The string array becomes the option's Args, which the code handling the choice
            // reads. The second argument is the tip text shown for the option.
            menuOptions_.Add("Show Highscores",      new MenuOption(new String[] { "SHOW_SCORES" }, "*Requires an XBOX Gold LIVE connection to view other players' scores."));
            menuOptions_.Add("Back",                 new MenuOption(new String[] { "MAIN" }, "Return to Main Menu"));

            drawBackground_ = true;
            drawTitle_ = true;

            GlobalData.Storage.NewHighscoreFound += new HighscoreEventHandler(Storage_NewHighscoreFound);

            drawBackButton = true;
        }

        public void Storage_NewHighscoreFound(object sender, HighscoreEventArgs e)
        {          
        }

        public override void Update(GameTime time)
        {
            base.Update(time);

            HighscoresViewer.Update(time);
        }

        public override void Draw(SpriteBatch batch)
        {
            base.Draw(batch);

            HighscoresViewer.Draw(batch);
        }
    }
}
