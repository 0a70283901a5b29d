/*
 * Top-level program states: menu, game, slideshow, loading and intro.
 */
namespace ThirtySevenDaysToDie
{
    public enum GlobalState
    {
        Menu,
        Game,
        Slideshow,
        Loading,
        Intro
    }
}
