/*
 * Static holder for five sprite fonts, filled by Load from the given content manager. The fields
 * stay null until Load runs, so it must run before any font is used.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;


namespace ThirtySevenDaysToDie.Resources
{
    public static class FontsResource
    {
        public static SpriteFont DialogFont;
        public static SpriteFont GUIFont;
        public static SpriteFont MenuFontLarge;
        public static SpriteFont MenuFontSmall;
        public static SpriteFont TitleFont;

        public static void Load(ContentManager content)
        {
            MenuFontLarge = content.Load<SpriteFont>("Fonts/MenuFontLarge");
            MenuFontSmall = content.Load<SpriteFont>("Fonts/MenuFontSmall");
            GUIFont = content.Load<SpriteFont>("Fonts/GUIFont");
            TitleFont = content.Load<SpriteFont>("Fonts/TitleFont");
            DialogFont = content.Load<SpriteFont>("Fonts/DialogFont");
        }
    }
}
