using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ThirtySevenDaysToDie.GamePlay;
using ThirtySevenDaysToDie.Levels;
using ThirtySevenDaysToDie.Menus;
using ThirtySevenDaysToDie.UI;
using Xunit;
using MessageBox = ThirtySevenDaysToDie.Menus.MessageBox;

namespace ThirtySevenDaysToDie.Tests
{
    /// <summary>
    /// Starts the real game once per test process (headless, under Xvfb) from its output folder,
    /// as the README's start command does, and steps it as its own loop does: SDL's events are
    /// pumped, then one frame runs. A key is held through the key list MonoGame fills from SDL's
    /// key events, so a press travels through the keyboard pad stand-in to GamePad.GetState as a
    /// player's does (pad one: Space = A, Escape = B, Tab = Start, WASD = left stick, arrows =
    /// right stick; pad two: N = A, P = Start).
    /// </summary>
    static class GameDriver
    {
        public static global::ThirtySevenDaysToDie.ThirtySevenDaysToDie Game;
        static object platform_;
        static MethodInfo pump_;
        static MethodInfo runUIThreadWork_;
        static List<Keys> keys_;
        static readonly FieldInfo selected_ = typeof(Menu).GetField("selectedItem_", BindingFlags.NonPublic | BindingFlags.Instance);
        static readonly FieldInfo loading_ = typeof(Menu).GetField("loading_", BindingFlags.NonPublic | BindingFlags.Instance);

        public static global::ThirtySevenDaysToDie.ThirtySevenDaysToDie Start()
        {
            if (Game != null)
                return Game;
            Environment.CurrentDirectory = AppContext.BaseDirectory;
            Game = new global::ThirtySevenDaysToDie.ThirtySevenDaysToDie();
            platform_ = typeof(Microsoft.Xna.Framework.Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
            pump_ = platform_.GetType().GetMethod("SdlRunLoop", BindingFlags.NonPublic | BindingFlags.Instance);
            runUIThreadWork_ = typeof(Microsoft.Xna.Framework.Game).Assembly.GetType("Microsoft.Xna.Framework.Threading").GetMethod("Run", BindingFlags.NonPublic | BindingFlags.Static);
            keys_ = (List<Keys>)platform_.GetType().GetField("_keys", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(platform_);
            Frames(2);
            return Game;
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                pump_.Invoke(platform_, null);
                Game.RunOneFrame();
                // Graphics work that other threads (the game's content load) hand to this thread.
                runUIThreadWork_.Invoke(null, null);
            }
        }

        /// <summary>Steps frames until the condition holds; false if it never did.</summary>
        public static bool FramesUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                    return true;
                Frames(1);
            }
            return condition();
        }

        /// <summary>
        /// Gets past the game's start as a player does (A on the intro, B on the sign-in prompt:
        /// play as guest), or, where an earlier test left the game, until no message box is open
        /// and no level is loading.
        /// </summary>
        public static void PastTheStart()
        {
            Start();
            Assert.True(FramesUntil(() =>
            {
                if (GlobalData.GlobalState == GlobalState.Intro)
                    Press(Keys.Space);
                if (MessageBox.IsVisible)
                    Press(Keys.Escape);
                // The start-up's own loading screen is the one with no level named.
                return GlobalData.GlobalState != GlobalState.Intro && UIData.MENU_BACKGROUND != null && !MessageBox.IsVisible && !GameData.IsLoading
                    && !(GlobalData.GlobalState == GlobalState.Loading && GlobalData.GameManager.LevelName == "");
            }, 1500));
        }

        /// <summary>
        /// Moves the active menu's selection with pad one's d-pad down (key 2) to the option.
        /// </summary>
        public static Menu Select(string label)
        {
            Menu menu = GlobalData.MenuManager.ActiveMenu;
            Assert.Contains(label, menu.MenuOptions.Keys);
            Assert.True(FramesUntil(() =>
            {
                if (menu.MenuOptions.Keys.ElementAt((int)selected_.GetValue(menu)) == label)
                    return true;
                Press(Keys.D2);
                return false;
            }, 400), "no " + label + " on " + menu.Name);
            return menu;
        }

        /// <summary>
        /// Selects the option and presses A once the menu takes input (not while its options fade
        /// in: a row each 200 ms, eight rows in about 110 frames).
        /// </summary>
        public static void Choose(string label)
        {
            Menu menu = Select(label);
            Assert.True(FramesUntil(() => !(bool)loading_.GetValue(menu), 300));
            Press(Keys.Space);
        }

        /// <summary>
        /// B on a level's dialog once it holds the level (not while the countdown runs).
        /// </summary>
        public static void CloseDialog()
        {
            if (DialogManager.IsVisible && GlobalData.GameManager.LevelState == LevelState.Pause && !UIManager.CountDown)
                Press(Keys.Escape);
        }

        /// <summary>
        /// Steps play until the condition holds, closing dialogs with B while it does not.
        /// </summary>
        public static bool PlayUntil(Func<bool> condition, int maxFrames)
        {
            return FramesUntil(() =>
            {
                if (condition())
                    return true;
                CloseDialog();
                return false;
            }, maxFrames);
        }

        public static void Hold(Keys key)
        {
            if (!keys_.Contains(key))
                keys_.Add(key);
        }

        public static void Release(Keys key)
        {
            keys_.Remove(key);
        }

        /// <summary>Presses and releases a key, a few frames each, as a player taps it.</summary>
        public static void Press(Keys key)
        {
            Hold(key);
            Frames(4);
            Release(key);
            Frames(4);
        }
    }
}
