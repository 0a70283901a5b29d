using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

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
