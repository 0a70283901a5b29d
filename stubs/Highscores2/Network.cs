// Stand-in for the Xbox LIVE part of the outside highscore library Highscores2 (not served by any
// registry): it would swap highscores with other players over LIVE. There is no LIVE here, so it
// shares nothing.
using Microsoft.Xna.Framework;

namespace Highscores2
{
    public class Network
    {
        public static Network Attach(Game game)
        {
            return new Network();
        }

        /// <summary>
        /// Shares nothing: there is no network session to share over.
        /// </summary>
        public void ShareSomeHighscores()
        {
        }
    }
}
