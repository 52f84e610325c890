/*
 * Registers an application, then asks ApplicationRestartManager to register a restart with a
 * command line. It reads the file that ApplicationRecovery keeps for this process id and expects
 * the arguments at the end of the first line and the process id on the second.
 */
using System.Diagnostics;
using System.IO;
using Intuit.Jalrato.Esd.Core.Specific.RestartManager;
using Intuit.Jalrato.Esd.WinClient.Api;
using Xunit;

// Restart registration: the request reaches the operating system's restart registration.
public class RestartTests
{
    [Fact]
    public void RestartRegistrationReachesTheSystemWithTheArgumentsAndProcess()
    {
        Store.Register();
        int pid = Process.GetCurrentProcess().Id;

        ApplicationRestartManager.RegisterApplicationRestart("/restore last.tax", true);

        string[] lines = File.ReadAllLines(ApplicationRecovery.GetRegistrationFile(pid));
        Assert.EndsWith(" /restore last.tax", lines[0]);
        Assert.Equal(pid.ToString(), lines[1]);
    }
}
