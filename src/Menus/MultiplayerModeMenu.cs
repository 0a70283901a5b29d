using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using ThirtySevenDaysToDie.Graphics;

namespace ThirtySevenDaysToDie.Menus
{
    /// <summary>
    /// Class that contains the game mode selection menu
    /// </summary>
    public class MultiplayerModeMenu : Menu
    {
        /// <summary>
        /// constructor for the menu.
        /// </summary>
        public MultiplayerModeMenu(string Name)
            : base(Name)
        {
            this.title_ = "Game Mode";

            // Key is the label shown, the string array holds the target for selection, and the
            // last argument is the help text.
            this.menuOptions_.Add("Normal", new MenuOption(new string[] { "MODE_NORMAL" }, "Both players can change their ship color"));
            this.menuOptions_.Add("Color Lock", new MenuOption(new string[] { "MODE_COLORLOCK" }, "Players can't change their ship color. To survive you MUST cooperate!"));
            // Back returns to the 2PLAYER menu.
            this.menuOptions_.Add("Back", new MenuOption(new string[] { "2PLAYER" }, "Back to previous menu"));

            this.drawBackground_ = true;
            this.drawPanel_ = true;
            this.drawTitle_ = true;
        }

        /// <summary>
        /// updates the menu
        /// </summary>
        /// <param name="time">The game's current time</param>
        public override void Update(GameTime time)
        {
            base.Update(time);
        }

        /// <summary>
        /// draws the menu to the screen
        /// </summary>
        public new void Draw(SpriteBatch batch)
        {
            base.Draw(batch);
        }

    }
}
