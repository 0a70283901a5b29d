namespace ThirtySevenDaysToDie.Menus
{
    // for menu options that the user can select...it includes normal as well as options that can't
    // be selected or numbers you can't go past, like Difficulty Level being limited to a certain number
    // the shortest is what will be displayed as the option value...making the difference clear...
    public enum MenuOptionState
    {
        /// <summary>
        /// Whether a menu option can be chosen, is greyed out, or is locked at a limit.
        /// </summary>
        Normal,
        Disabled,
        Locked,
    }
}
