namespace ThirtySevenDaysToDie.Menus
{
    /// <summary>
    /// Credits screen, opened from the main menu and shown after the last level. A menu named
    /// "Credits" draws only its selected entry, so each credit line is an entry; every entry
    /// leads back to the main menu.
    /// </summary>
    public class CreditsMenu : Menu
    {
        public CreditsMenu(string Name)
            : base(Name)
        {
            title_ = "Credits";

            menuOptions_.Add("Thanks for playing!", new MenuOption(new string[] { "MAIN" }, "Return to Main Menu"));

            drawBackground_ = true;
            drawTitle_ = true;
            drawBackButton = true;
        }

        /// <summary>
        /// Starts again from the first line.
        /// </summary>
        public override void Reload()
        {
            selectedItem_ = 0;
        }
    }
}
