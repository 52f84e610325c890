/*
 * Runs the crash host as a separate Mono process against a throwaway home folder, so the crash
 * ends only that process and leaves files the test can read. Run starts the host with HOME and the
 * XDG data and config folders pointed inside that home, captures its trimmed standard output, and
 * turns a nonzero exit into "ended N". The test calls it three times in order: a clean start, a
 * crash, then another start, so each run sees the files the one before it left.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Shell.Tests
{
    /// <summary>
    /// The crash handling of the program, its App code run in CrashHost.exe, whose process
    /// the handler ends.
    /// </summary>
    public class CrashTests
    {
        private static string Run(string home, params string[] args)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", "CrashHost.exe " + string.Join(" ", args))
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            // HOME and both XDG variables point into the given folder, so the host's data and
            // config files land under the test's folder, where it can check and delete them.
            start.EnvironmentVariables["HOME"] = home;
            start.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine(home, "data");
            start.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(home, "config");
            using (Process process = Process.Start(start))
            {
                // Output is read to the end before WaitForExit, since waiting first can block once
                // the child fills the redirected pipe.
                string output = process.StandardOutput.ReadToEnd().Trim();
                process.WaitForExit();
                // A nonzero exit returns "ended " plus the code in place of the output, e.g. exit
                // code 1 gives "ended 1"; the crash assertion checks only the prefix.
                return process.ExitCode == 0 ? output : "ended " + process.ExitCode;
            }
        }

        [Fact]
        public void CrashIsReportedClosesTheCommunityAndTheNextStartLogsVerbosely()
        {
            // On this system the level file's Windows path ends up beside the home folder, inside root.
            string root = Path.Combine(Path.GetTempPath(), "shell-crash-" + Guid.NewGuid().ToString("N"));
            string home = Path.Combine(root, "home");
            Directory.CreateDirectory(home);
            try
            {
                // The first start, before any crash, must log at the normal level.
                Assert.Equal("normal", Run(home, "start"));

                Assert.StartsWith("ended ", Run(home, "crash", "crash-marker"));
                string report = Assert.Single(Directory.GetFiles(Path.Combine(home, "data", "Intuit.Dalvevik.Wte.Service", "ProblemReports")));
                Assert.Contains("System.InvalidOperationException: crash-marker", File.ReadAllText(report));
                Assert.Contains("LiveCommunityVisible\" value=\"False\"", File.ReadAllText(Path.Combine(home, "config", "TTWin", "WntaPreferences.Config")));

                // The start after the crash reads the state the crash left behind and must log
                // verbosely.
                Assert.Equal("verbose", Run(home, "start"));
            }
            finally
            {
                // root, not home, is deleted, since the level file lands beside home inside root.
                Directory.Delete(root, true);
            }
        }
    }
}
