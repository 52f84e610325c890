/*
 * Checks the signed-configuration check on copies of the built files in a temp folder, so the
 * changes made here leave the test's own configuration alone. The first call over untouched copies
 * must not throw; then a trailing space added to Url.Config, and later a missing
 * ProductAttributes.Config.sha256 with Url.Config restored, must each throw
 * InvalidSignatureException.
 */
using System;
using System.IO;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Security;
using Xunit;

namespace Support.Tests
{
    public class ConfigTests
    {
        /// <summary>
        /// The start-up check of the signed configuration files: it passes for the files as built
        /// and fails for a changed or an unsigned file.
        /// </summary>
        [Fact]
        public void SignedConfigurationFilesAreChecked()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
            {
                // Copies the .Config files, their .sha256 files and Program.exe.config, the file
                // the check is given.
                if (file.EndsWith(".Config") || file.EndsWith(".sha256") || file.EndsWith("Program.exe.config"))
                {
                    File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
                }
            }
            string appConfig = Path.Combine(folder, "Program.exe.config");
            ConfigManager.CacheSignedAppConfigFiles(appConfig);

            // A single trailing space is enough to change the file's content.
            File.AppendAllText(Path.Combine(folder, "Url.Config"), " ");
            Assert.Throws<InvalidSignatureException>(() => ConfigManager.CacheSignedAppConfigFiles(appConfig));

            // Url.Config is restored so the missing hash file is the only change in the next
            // check.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Url.Config"), Path.Combine(folder, "Url.Config"), true);
            File.Delete(Path.Combine(folder, "ProductAttributes.Config.sha256"));
            Assert.Throws<InvalidSignatureException>(() => ConfigManager.CacheSignedAppConfigFiles(appConfig));
            Directory.Delete(folder, true);
        }
    }
}
