// Replacement for the outside highscore library Highscores2 (not served by any registry): a small
// stand-in written from this game's callers, with only the members they use.
using System;

namespace Highscores2
{
    /// <summary>
    /// One entry of a highscore table. Gametype names the table ("STORY Easy", "SURVIVOR1", ...).
    /// Public fields, so the tables are saved with XmlSerializer.
    /// </summary>
    public class Highscore
    {
        public DateTime Date;
        public string Gamertag;
        public string Gametype;
        public int Score;
        /// <summary>
        /// A number kept with the score; the game stores the furthest level played.
        /// </summary>
        public int Statistic;
        public string Comment;

        public Highscore()
        {
        }

        public Highscore(DateTime date, string gamertag, string gametype, int score, int statistic, string comment)
        {
            Date = date;
            Gamertag = gamertag;
            Gametype = gametype;
            Score = score;
            Statistic = statistic;
            Comment = comment;
        }
    }

    public class HighscoreEventArgs : EventArgs
    {
        private Highscore highscore_;

        public HighscoreEventArgs(Highscore highscore)
        {
            highscore_ = highscore;
        }

        public Highscore Highscore
        {
            get { return highscore_; }
        }
    }

    public delegate void HighscoreEventHandler(object sender, HighscoreEventArgs e);
}
