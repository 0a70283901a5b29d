#region Using Directives

using System;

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
                using (CrashDebugger cd = new CrashDebugger(e))
                {
                    cd.Run();
                }
            }
        }
    }
}
