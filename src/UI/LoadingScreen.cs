/*
 * Keeps a single current loading-screen context and forwards every call to it. Each Load method
 * replaces that context with a new level, intro or comics one. The other methods use the context
 * without checking it, so a Load method must run first. Draw wraps the context's drawing in its
 * own Begin and End.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.UI;

namespace ThirtySevenDaysToDie.UI
{
    public static class LoadingScreen
    {
        static LSStateContext lssc_;

        public static void LoadLevel(string levelName, string wikiName, bool checkpoint)
        {
            lssc_ = new LSLevelLoadingStateContext(levelName, wikiName, checkpoint);
        }

        public static void LoadIntro()
        {
            lssc_ = new LSIntroStateContext();
        }

        public static void LoadComics()
        {
            lssc_ = new ComicsLoadingScreenState();
        }

        public static void LoadComplete()
        {
            lssc_.LoadComplete();
        }

        public static void CancelLoading()
        {
            lssc_.CancelLoading();
        }        

        public static void Update(GameTime time)
        {
            lssc_.Update(time);
        }

        public static void Draw(SpriteBatch batch)
        {
            batch.Begin();
            lssc_.Draw(batch);
            batch.End();
        }
    }
}
