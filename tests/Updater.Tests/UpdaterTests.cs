/*
 * Checks the updater's command line through CommandLineArgs, covering the parser's flags and
 * errors. It also runs the entry point in-process, which executes a probe exe and returns its exit
 * code, or 1 for bad input.
 */
using System;
using System.IO;
using Intuit.Jalrato.Esd.WinClient.Application.Updater;
using Xunit;

namespace Updater.Tests
{
    public class UpdaterTests
    {
        [Fact]
        public void ExecuteAssemblyRunsTargetWithPassThroughArgsAndReturnsItsExitCode()
        {
            // Written next to the test assemblies with offset 0, so the exit code is 7 + 10 × 2 =
            // 27 only if both pass-through arguments arrive.
            ProbeExe.Write(AppDomain.CurrentDomain.BaseDirectory, "UpdaterProbe", new Version(1, 0), 0);

            // The command line as 006's BaseDialog builds it; the pass-through part keeps flag-like text.
            int exitCode = ProbeExe.RunMain(typeof(CommandLineArgs), "-command", "executeAssembly", "-assemblyName", "UpdaterProbe",
                "-configurationFile", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "none.config"), "-passThroughArgs", "7", "-c");

            Assert.Equal(27, exitCode);
        }

        [Fact]
        public void FlagsAreCaseInsensitiveWithDashOrSlashAndPassThroughTakesTheRest()
        {
            // Mixes slash and dash prefixes and upper case; after /p every token, even -c, is a
            // pass-through argument.
            var args = new CommandLineArgs(new[] { "/C", "startup", "-A", "x", "/SC", "TRUE", "-cf", "f", "/p", "a", "-c" });

            // TRUE must parse to the boolean true despite its case.
            Assert.Equal(new object[] { "startup", "x", true, "f" }, new object[] { args.Command, args.AssemblyName, args.ShadowCopyFiles, args.ConfigurationFile });
            Assert.Equal(new[] { "a", "-c" }, args.PassThroughArgs);
        }

        [Theory]
        [InlineData(typeof(ArgumentOutOfRangeException), new[] { "stray" })]
        [InlineData(typeof(IndexOutOfRangeException), new[] { "-c" })]
        [InlineData(typeof(FormatException), new[] { "-sc", "yes" })]
        public void BadCommandLineThrowsAsTheParserSaysAndMainReturnsOne(Type expected, string[] argv)
        {
            Assert.Throws(expected, () => new CommandLineArgs(argv));
            Assert.Equal(1, ProbeExe.RunMain(typeof(CommandLineArgs), argv));
        }

        [Fact]
        public void UnknownCommandReturnsOne()
        {
            // A well-formed command flag with an unknown command also gives 1.
            Assert.Equal(1, ProbeExe.RunMain(typeof(CommandLineArgs), "-c", "install"));
        }
    }
}
