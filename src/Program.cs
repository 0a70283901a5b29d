#region Using Directives

using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace ThirtySevenDaysToDie
{
    /// <summary>
    /// The main class.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // The first argument, if given, is stored in GlobalData.ToLoad; any further arguments
            // are ignored.
            if (args.Length > 0)
            {
                GlobalData.ToLoad = args[0];
            }


            try
            {
                using (ThirtySevenDaysToDie game = new ThirtySevenDaysToDie())
                {
                    game.Run();
                }
            }
            catch (Exception e)
            {
                // Any exception that escapes the game is shown in a separate crash window instead
                // of ending the process. The game has already been disposed by the time this runs.
                // MonoGame (DesktopGL) leaves the disposed game's GL context queued for deletion in the
                // next game's loop, after SDL has closed that context's display, where deleting it
                // kills the process; the stale handle is dropped so the crash window can run.
                ((List<IntPtr>)typeof(GraphicsDevice).GetField("_disposeContexts", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
                using (CrashDebugger cd = new CrashDebugger(e))
                {
                    cd.Run();
                }
            }
        }
    }
}
