namespace Intuit.Jalrato.Esd.WinClient.Application.Updater {
    using System;

    /// <summary>
    /// Entry point of the updater: runs the command given on the command line.
    /// </summary>
    static class Program {
        /// <summary>
        /// Returns the exit code of the executed assembly, 0 after startup, or 1 on any error.
        /// </summary>
        [STAThread]
        static int Main(string[] args) {
            try {
                Logger.LogDebug("Command line: " + String.Join(" ", args));
                CommandLineArgs commandLineArgs = new CommandLineArgs(args);
                // 006 sends "executeAssembly", so the command name is matched ignoring case.
                ProgramCommand command = (ProgramCommand)Enum.Parse(typeof(ProgramCommand), commandLineArgs.Command, true);
                if (command == ProgramCommand.Startup) {
                    ApplicationRecoverySupport.RegisterApplicationRestart("-command startup", ApplicationRestartFlags.None);
                    return 0;
                }
                return ExecuteAssembly(commandLineArgs);
            }
            catch (Exception ex) {
                Logger.LogError("Updater failed.", ex);
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
        }

        /// <summary>
        /// Runs the assembly in a new AppDomain with the given configuration file and shadow copy setting.
        /// </summary>
        static int ExecuteAssembly(CommandLineArgs commandLineArgs) {
            AppDomainSetup setup = new AppDomainSetup();
            setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
            setup.ConfigurationFile = commandLineArgs.ConfigurationFile;
            setup.ShadowCopyFiles = commandLineArgs.ShadowCopyFiles ? "true" : "false";
            AppDomain domain = AppDomain.CreateDomain(commandLineArgs.AssemblyName, null, setup);
            Logger.LogDebug("Executing " + commandLineArgs.AssemblyName);
            int exitCode = domain.ExecuteAssemblyByName(commandLineArgs.AssemblyName, commandLineArgs.PassThroughArgs);
            Logger.LogDebug("Exit code " + exitCode);
            return exitCode;
        }
    }
}
