using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace ThirtySevenDaysToDie.Tests
{
    public class CrashTests
    {
        /// <summary>
        /// The game runs as its own process (Program.Main; one Game per process) from a copy
        /// of its output that lacks the intro's logo, so the content load throws as the game starts
        /// and the exception escapes Run. Program's crash window then shows at its 853x480 size,
        /// Back on pad one (the ` key, pressed with xdotool) closes it and the process ends cleanly.
        /// </summary>
        [Fact]
        public void AnExceptionEscapingTheGameOpensTheCrashWindowAndBackClosesIt()
        {
            string dir = Path.Combine(Path.GetTempPath(), "crash-" + Guid.NewGuid().ToString("N"));
            foreach (string file in Directory.GetFiles(AppContext.BaseDirectory, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(dir, Path.GetRelativePath(AppContext.BaseDirectory, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            File.Delete(Path.Combine(dir, "Common_Content", "Menu", "pelsaro.xnb"));

            Process game = Process.Start(new ProcessStartInfo("dotnet", "ThirtySevenDaysToDie.dll") { WorkingDirectory = dir });
            try
            {
                // The game fails before it shows its window, so the process's one window shown is
                // the crash window.
                Assert.Contains("Geometry: 853x480", XDoTool("search --sync --all --onlyvisible --pid " + game.Id + " --name . getwindowgeometry windowfocus --sync"));
                XDoTool("keydown grave sleep 0.5 keyup grave");
                Assert.True(game.WaitForExit(30000));
                Assert.Equal(0, game.ExitCode);
            }
            finally
            {
                if (!game.HasExited)
                    game.Kill();
                Directory.Delete(dir, true);
            }
        }

        static string XDoTool(string arguments)
        {
            Process xdotool = Process.Start(new ProcessStartInfo("xdotool", arguments) { RedirectStandardOutput = true });
            bool done = xdotool.WaitForExit(30000);
            if (!done)
                xdotool.Kill();
            Assert.True(done && xdotool.ExitCode == 0);
            return xdotool.StandardOutput.ReadToEnd();
        }
    }
}
