/*
 * Launches the newest GAC-installed version of a fixed assembly inside the current application
 * domain, forwards the command-line arguments and returns that assembly's exit code. Any failure,
 * from the lookup through the execution, is shown in an error dialog and turned into exit code 1.
 */
using System;
using System.Windows.Forms;

namespace Intuit.Jalrato.Esd.WinClient.Application.AlsaRioConfig
{
    static class Program
    {
        [STAThread]
        static int Main(String[] args)
        {
            // Declared outside the try so the error message can name the assembly. It is still
            // null if the lookup itself threw.
            String assemblyToExecute = null;
            try
            {
                assemblyToExecute = GetAssemblyToExecute();
                // Runs the target's entry point in this AppDomain and returns its result as this
                // process's exit code.
                return AppDomain.CurrentDomain.ExecuteAssemblyByName(assemblyToExecute, args: args);
            }
            catch (Exception exception)
            {
                MessageBox.Show(String.Format("An error occurred while executing assembly '{0}'.\n{1}", assemblyToExecute, exception.ToString()), "Program Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return 1;
            }
        }

        private static String GetAssemblyToExecute()
        {
            String assemblySimpleName = "Intuit.Jalrato.Esd.WinClient.Application.ConfigUXv2";
            return GetLatestVersionFromGac(assemblySimpleName);
        }

        private static String GetLatestVersionFromCurrentDir(String simpleAssemblyName)
        {
            var launcherAssembly = System.Reflection.Assembly.ReflectionOnlyLoadFrom(simpleAssemblyName + ".exe");

            return launcherAssembly.GetName().FullName;
        }

        private static String GetLatestVersionFromGac(String simpleAssemblyName)
        {
            var fullNamesByVersion = GacAssemblyFinder.FindAssembliesByName(simpleAssemblyName);

            Int32 i = 0;
            foreach (var kvp in fullNamesByVersion)
            {
                if (i == fullNamesByVersion.Count - 1)
                    return kvp.Value.FullName;
                i++;
            }
            // Reached only when no GAC entry matched, since a non-empty dictionary always returns
            // from inside the loop.
            return String.Empty;
        }
    }
}
