/*
 * Exercises ServiceGateway, which finds a plug-in assembly by name, creates the named
 * ServicePlugin type and passes Start and Stop on to it. LoadAttempts hooks
 * AppDomain.AssemblyResolve so that a test decides how many load attempts fail before this test
 * assembly is returned, and it counts those attempts. CountingPlugin's static counters record
 * Start and Stop calls. The tests compare the counters before and after a call rather than
 * expecting zero, because the counts carry over from one test to the next.
 */
using System;
using System.Reflection;
using Intuit.Jalrato.Esd.WinClient.Application.UpdateService;
using Xunit;

// Folder 009: the gateway loads a plug-in assembly by name (retrying while it can't), creates the
// plug-in type and starts and stops it.
public class GatewayTests
{
    [Serializable]
    public class CountingPlugin : ServicePlugin
    {
        /// <summary>
        /// These are static so the counts survive whichever instance the gateway creates; the tests
        /// only check how much they change.
        /// </summary>
        public static int Starts, Stops;
        public CountingPlugin() : base("counting") { }
        public override void Start() { Starts++; }
        public override void Stop() { Stops++; }
    }

    // Answers a load of `name` with this test assembly once `failures` attempts have failed.
    static int LoadAttempts(string name, int failures, Action run)
    {
        int attempts = 0;
        ResolveEventHandler resolve = (s, e) =>
        {
            // Any other assembly resolved during run is left to the normal lookup by returning
            // null.
            if (new AssemblyName(e.Name).Name != name) return null;
            // With failures = 1, the first call returns null (attempts = 1) and the second returns
            // the assembly (attempts = 2), which is the 2 asserted later.
            return ++attempts > failures ? typeof(CountingPlugin).Assembly : null;
        };
        AppDomain.CurrentDomain.AssemblyResolve += resolve;
        try { run(); }
        finally { AppDomain.CurrentDomain.AssemblyResolve -= resolve; }
        return attempts;
    }

    [Fact]
    public void StartsAndStopsAPluginFromItsAssembly()
    {
        var gateway = new ServiceGateway();
        gateway.Stop();                                   // not started: nothing to stop
        // Start needs both names: it throws ArgumentNullException with neither set, and again with
        // only the assembly name set.
        Assert.Throws<ArgumentNullException>(() => gateway.Start());
        gateway.AssemblyName = typeof(CountingPlugin).Assembly.FullName;
        Assert.Throws<ArgumentNullException>(() => gateway.Start());
        gateway.ServicePluginTypeName = typeof(CountingPlugin).FullName;
        int starts = CountingPlugin.Starts, stops = CountingPlugin.Stops;
        gateway.Start();
        gateway.Stop();
        Assert.Equal(starts + 1, CountingPlugin.Starts);
        Assert.Equal(stops + 1, CountingPlugin.Stops);
        Assert.Null(gateway.InitializeLifetimeService());
    }

    [Fact]
    public void RetriesTheLoadUntilTheAssemblyIsThere()
    {
        var gateway = new ServiceGateway { AssemblyName = "ReplacedPlugin", ServicePluginTypeName = typeof(CountingPlugin).FullName };
        int starts = CountingPlugin.Starts;
        // One failed attempt and then a success make two attempts in total and exactly one plug-in
        // start.
        Assert.Equal(2, LoadAttempts("ReplacedPlugin", 1, gateway.Start));
        Assert.Equal(starts + 1, CountingPlugin.Starts);
    }

    [Fact]
    public void GivesUpAfterFifteenRetries()
    {
        var gateway = new ServiceGateway { AssemblyName = "MissingPlugin", ServicePluginTypeName = "Nothing" };
        TimeoutException error = null;
        // int.MaxValue makes every attempt fail. The 16 attempts are the first try plus 15
        // retries, after which Start throws a TimeoutException that wraps the last load failure.
        int attempts = LoadAttempts("MissingPlugin", int.MaxValue, () => error = Assert.Throws<TimeoutException>(() => gateway.Start()));
        Assert.Equal(16, attempts);
        Assert.Equal("Failed to load: 'MissingPlugin'", error.Message);
        Assert.NotNull(error.InnerException);
    }
}
