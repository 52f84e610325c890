/*
 * Writes probe builds of the settings program at versions 1.0, 2.1 and 1.5, then runs the launcher
 * with one argument.
 */
using System;
using System.IO;
using Intuit.Jalrato.Esd.WinClient.Application.AlsaRioConfig;
using Xunit;

namespace Updater.Tests
{
    public class LauncherTests
    {
        [Fact]
        public void LauncherRunsNewestInstalledSettingsProgramWithItsArgs()
        {
            string cache = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "gac");
            foreach (var version in new[] { new Version(1, 0), new Version(2, 1), new Version(1, 5) })
                ProbeExe.Write(Path.Combine(cache, version.ToString()), "Intuit.Jalrato.Esd.WinClient.Application.ConfigUXv2", version, version.Major * 100);

            // Only 2.1 gives 5 + 10 × 1 + 200 = 215, while both 1.x builds give 115.
            Assert.Equal(215, ProbeExe.RunMain(typeof(FusionComApiInterop), "5"));
        }
    }
}
