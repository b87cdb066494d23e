/*
 * Starts the launcher under mono as a child process, from a temporary copy of its run folder, and
 * checks its upgrade dialog and its watchdog, which restarts the main program and applies a
 * pending patch. The constructor copies the launcher's assemblies and data files into top/app and
 * rewrites the config so the main program's name becomes a random per-test name, whose .exe there
 * is a copy of /bin/sleep. Tests find the main program's runs by scanning /proc command lines and
 * find windows through xwininfo. Dispose kills the launcher and every process of that name, then
 * deletes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Tests.Launcher
{
    // Runs out/BriteTro.exe from a private copy of the run folder, as the launcher is started on the appliance.
    public class LauncherTests : IDisposable
    {
        /// <summary>
        /// The run folder's parent; the patch test expects Application files copied here, one level
        /// above app.
        /// </summary>
        private readonly string top = Path.Combine(Path.GetTempPath(), "launcher-" + Guid.NewGuid().ToString("N").Substring(0, 8));
        private readonly string app;
        /// <summary>
        /// A random name, so Dispose can kill the main program by name without touching other
        /// processes.
        /// </summary>
        private readonly string target = "wd" + Guid.NewGuid().ToString("N").Substring(0, 6);
        private Process launcher;
        private readonly System.Text.StringBuilder output = new System.Text.StringBuilder();

        public LauncherTests()
        {
            app = Path.Combine(top, "app");
            Directory.CreateDirectory(Path.Combine(app, "logs"));
            string bin = Path.GetDirectoryName(typeof(BriteTro.SystemLauncher.HyDRALauncher).Assembly.Location);
            foreach (string f in Directory.GetFiles(bin, "*.dll").Concat(new[] { Path.Combine(bin, "BriteTro.exe"), Path.Combine(bin, "ver.hydra"), Path.Combine(bin, "HyDRA_AdditionalArgs.hrd") }))
                File.Copy(f, Path.Combine(app, Path.GetFileName(f)));
            File.WriteAllText(Path.Combine(app, "BriteTro.exe.config"),
                File.ReadAllText(Path.Combine(bin, "BriteTro.exe.config")).Replace("BriteTro_Main", target));
            File.Copy("/bin/sleep", Path.Combine(app, target + ".exe")); // a native program stands as the main program
        }

        private void Start(string args)
        {
            // The working directory is top, not app.
            var psi = new ProcessStartInfo("mono", Path.Combine(app, "BriteTro.exe") + " " + args) { UseShellExecute = false, WorkingDirectory = top, RedirectStandardOutput = true };
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            launcher = Process.Start(psi);
            launcher.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); }; // the main program writes here too
            launcher.BeginOutputReadLine();
        }

        private static bool WaitFor(Func<bool> condition)
        {
            // Up to 60 checks 250 ms apart, about 15 seconds.
            for (int i = 0; i < 60 && !condition(); i++) Thread.Sleep(250);
            return condition();
        }

        private string[] TargetCommandLines()
        {
            // Each process's cmdline holds its arguments separated by NUL characters, joined here
            // with spaces. Entries that are not processes, or whose process has gone, read as
            // empty.
            return Directory.GetDirectories("/proc").Select(d => { try { return File.ReadAllText(Path.Combine(d, "cmdline")).Replace('\0', ' ').Trim(); } catch { return ""; } })
                .Where(c => c.StartsWith(Path.Combine(app, target + ".exe"))).ToArray();
        }

        [Fact]
        public void UpgradeDialogShowsTheCurrentVersion()
        {
            // The dialog must show while no main program runs.
            Start("true false false");
            Assert.True(WaitFor(() => RunX("xwininfo", "-root -tree").Contains("System Upgrade Options(Current Version : 1.0.0)")));
            Assert.False(launcher.HasExited);
            Assert.Empty(TargetCommandLines());
        }

        [Fact]
        public void WatchdogAppliesThePendingPatchAndRestartsTheMainProgramWithItsArguments()
        {
            // The args file holds "30", so a main program restarted with it sleeps 30 seconds and
            // stays listed.
            File.WriteAllText(Path.Combine(app, "HyDRA_AdditionalArgs.hrd"), "30\n");
            string patch = Path.Combine(app, "HyDRATemp", "20240101_fix");
            Directory.CreateDirectory(Path.Combine(patch, "Application", "sub"));
            Directory.CreateDirectory(Path.Combine(patch, "Data"));
            File.WriteAllText(Path.Combine(patch, "Application", "sub", "new.txt"), "new");
            // The patch's own copy of the launcher must not be applied, as the check on
            // top/BriteTro.exe below shows.
            File.WriteAllText(Path.Combine(patch, "Application", "BriteTro.exe"), "not copied");
            File.WriteAllText(Path.Combine(patch, "Data", "t.MYD"), "data"); // its target is the MySQL data folder named in the registry (Windows only)
            // submit.hydra names the patch folder for the launcher to apply.
            File.WriteAllText(Path.Combine(app, "HyDRATemp", "submit.hydra"), patch);

            // started without arguments, the stand-in exits at once; the watchdog then finds it gone
            Start("true false true");
            // The main program runs again, with the argument taken from the args file.
            Assert.True(WaitFor(() => TargetCommandLines().Contains(Path.Combine(app, target + ".exe") + " 30")));
            Assert.Equal("new", File.ReadAllText(Path.Combine(top, "sub", "new.txt")));
            Assert.False(File.Exists(Path.Combine(top, "BriteTro.exe")));
            // The temp folder is removed once the patch has been applied.
            Assert.False(Directory.Exists(Path.Combine(app, "HyDRATemp")));
            string log = File.ReadAllText(Directory.GetFiles(Path.Combine(app, "logs"), "SystemLauncherMonitor_*.log").Single());
            Assert.Contains("Main Process is missing.", log);
        }

        [Fact]
        public void WatchdogRestartsASuiteProgramAsShipped_WhichLoadsItsReferencesFromTheRunFolder()
        {
            // a suite program as the main program (it prints once NorreVio.Common.dll loads), the args file as shipped
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(BriteTro.SystemLauncher.HyDRALauncher).Assembly.Location), "..", "..", "out", "NorreVioCommonExample.exe"), Path.Combine(app, target + ".exe"), true);
            Start("true false true");
            // At least two lines mean the program printed, exited and was started again.
            Assert.True(WaitFor(() => { lock (output) return Regex.Matches(output.ToString(), "device vs saved").Count >= 2; })); // started, gone, started again
        }

        private static string RunX(string file, string args)
        {
            using (var p = Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                // All output is read before WaitForExit, so a full pipe cannot block the child.
                string s = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return s;
            }
        }

        public void Dispose()
        {
            if (launcher != null && !launcher.HasExited) { launcher.Kill(); launcher.WaitForExit(); }
            // Kills every main program the watchdog restarted, by the random name.
            foreach (var p in Process.GetProcessesByName(target)) { p.Kill(); p.WaitForExit(); }
            Process.Start("rm", "-rf " + top).WaitForExit(); // the patch's Data step made a folder named data\\avm600system, which MONO_IOMAP cannot delete
        }
    }
}
