// Stand-in for the outside installation library (…Esd.Core.Specific.Installation): the Windows
// Installer (MSI) queries and install provider. Installed products and patches are recorded in
// local files under the client's data folder (Installer/products.txt, Installer/patches.txt), so
// queries compute from what was installed through this stand-in.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Xml;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;

namespace Intuit.Jalrato.Esd.Core.Specific.Installation
{
    public enum InstallLoggingMode { None, Off, VerboseFailureLogging, Disabled, Normal, Verbose }

    public enum RestartTypeInternal { None, Application, Computer }

    public enum PatchingModel { Custom, LeapFrog }

    public static class MsiHelper
    {
        public enum InstallProperty { DisplayName, InstallDate, PatchCacheFile, MoreInfoUrl, IsRemovable }

        private static string StoreFile(string name)
        {
            return Path.Combine(Path.Combine(ClientDirectoryUtilities.GetDataDirectory(), "Installer"), name);
        }

        /// Lines of "code|version" (products) or "patchCode|productCode|properties..." (patches).
        private static List<string[]> Records(string name)
        {
            var records = new List<string[]>();
            string file = StoreFile(name);
            if (File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    if (line.Length > 0) records.Add(line.Split('|'));
                }
            }
            return records;
        }

        private static bool SameCode(string a, string b)
        {
            return string.Equals(a.Trim('{', '}'), b.Trim('{', '}'), StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsProductInstalled(string productCode)
        {
            return GetProductVersion(productCode).Length > 0;
        }

        /// The installed version, or an empty string when the product is not installed.
        public static string GetProductVersion(string productCode)
        {
            foreach (string[] record in Records("products.txt"))
            {
                if (SameCode(record[0], productCode)) return record[1];
            }
            return "";
        }

        public static bool IsPatchInstalled(MsiPatchMetaInfo patch)
        {
            foreach (string[] record in Records("patches.txt"))
            {
                if (SameCode(record[0], patch.PatchCode) && SameCode(record[1], patch.ProductCode)) return true;
            }
            return false;
        }

        public static bool IsNonAdministratorPatchingSupported()
        {
            return true;
        }

        public static bool DoesProductSupportNonAdministratorPatching(string productCode)
        {
            return IsProductInstalled(productCode);
        }

        /// Patches not yet installed whose target product is installed, ordered by the version they
        /// bring the product to.
        public static List<MsiPatchMetaInfo> DeterminePatchSequence(List<MsiPatchMetaInfo> patches)
        {
            var sequence = new List<MsiPatchMetaInfo>();
            foreach (MsiPatchMetaInfo patch in patches)
            {
                if (IsProductInstalled(patch.ProductCode) && !IsPatchInstalled(patch)) sequence.Add(patch);
            }
            sequence.Sort((a, b) => (a.UpdatedVersion ?? new Version()).CompareTo(b.UpdatedVersion ?? new Version()));
            return sequence;
        }

        /// Records the product as installed in the given version.
        public static void RecordProduct(string productCode, string version)
        {
            var lines = new List<string>();
            foreach (string[] record in Records("products.txt"))
            {
                if (!SameCode(record[0], productCode)) lines.Add(string.Join("|", record));
            }
            lines.Add(productCode + "|" + version);
            Directory.CreateDirectory(Path.GetDirectoryName(StoreFile("products.txt")));
            File.WriteAllLines(StoreFile("products.txt"), lines.ToArray());
        }

        /// Records the patch as installed (its file kept in the installer's cache) and its product
        /// at the patch's updated version.
        public static void RecordPatch(MsiPatchMetaInfo patch, string file)
        {
            string cache = Path.Combine(Path.Combine(Path.GetDirectoryName(StoreFile("patches.txt")), "Cache"), patch.PatchCode.Trim('{', '}') + ".msp");
            Directory.CreateDirectory(Path.GetDirectoryName(cache));
            File.Copy(file, cache, true);
            File.AppendAllText(StoreFile("patches.txt"), string.Join("|", new[] { patch.PatchCode, patch.ProductCode,
                Path.GetFileNameWithoutExtension(patch.FileName), DateTime.Now.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture),
                cache, "", "1" }) + Environment.NewLine);
            if (patch.UpdatedVersion != null) RecordProduct(patch.ProductCode, patch.UpdatedVersion.ToString());
        }

        /// A property of an installed patch; patches.txt holds them after the two codes, in the
        /// order of <see cref="InstallProperty"/>.
        public static void GetPatchProperty(string productCode, string patchCode, InstallProperty property, out string value)
        {
            value = "";
            foreach (string[] record in Records("patches.txt"))
            {
                if (SameCode(record[0], patchCode) && SameCode(record[1], productCode) && record.Length > 2 + (int)property)
                {
                    value = record[2 + (int)property];
                }
            }
        }
    }

    public class MsiInfo
    {
        public MsiInfo(string installerFileName, string productCode, string productVersion, long fileSize, SignatureData signature)
        {
            InstallerFileName = installerFileName;
            ProductCode = productCode;
            ProductVersion = productVersion;
            FileSize = fileSize;
            Signature = signature;
            Patches = new List<MsiPatchMetaInfo>();
        }

        public string InstallerFileName { get; private set; }
        public string ProductCode { get; private set; }
        public string ProductVersion { get; private set; }
        public long FileSize { get; private set; }
        public SignatureData Signature { get; private set; }
        public string InstallCommandLineArgs { get; set; }
        public string ReinstallCommandLineArgs { get; set; }
        public List<MsiPatchMetaInfo> Patches { get; set; }
        public bool IsApplicable { get; set; }

        public long TotalSize
        {
            get
            {
                long size = FileSize;
                foreach (MsiPatchMetaInfo patch in Patches) size += patch.FileSize;
                return size;
            }
        }

        /// The files of the applicable products (and their patches) among the package's files.
        public static FileContentData GetApplicableContentData(List<MsiInfo> products, FileContentData content)
        {
            var names = new List<string>();
            foreach (MsiInfo product in products)
            {
                if (!product.IsApplicable) continue;
                names.Add(product.InstallerFileName);
                foreach (MsiPatchMetaInfo patch in product.Patches) names.Add(patch.FileName);
            }
            return MsiPatchMetaInfo.Select(content, names);
        }
    }

    /// A patch described by its patch XML: the patch code and the product and version it updates.
    public class MsiPatchMetaInfo
    {
        public MsiPatchMetaInfo(string xml, string fileName, long fileSize)
            : this(xml, fileName, fileSize, null)
        {
        }

        public MsiPatchMetaInfo(string xml, string fileName, long fileSize, SignatureData signature)
        {
            Xml = xml;
            FileName = fileName;
            FileSize = fileSize;
            Signature = signature;
            if (!string.IsNullOrEmpty(xml))
            {
                var doc = new XmlDocument();
                doc.LoadXml(xml);
                XmlElement root = doc.DocumentElement;
                PatchCode = root.GetAttribute("PatchGUID");
                XmlNode product = root.SelectSingleNode("TargetProduct");
                if (product != null)
                {
                    ProductCode = Text(product, "TargetProductCode");
                    string updated = Text(product, "UpdatedVersion");
                    UpdatedVersion = updated == null ? null : new Version(updated);
                }
            }
        }

        private static string Text(XmlNode node, string name)
        {
            XmlNode child = node.SelectSingleNode(name);
            return child == null ? null : child.InnerText;
        }

        public string Xml { get; private set; }
        public string FileName { get; private set; }
        public long FileSize { get; private set; }
        public SignatureData Signature { get; private set; }
        public string PatchCode { get; private set; }
        public string ProductCode { get; private set; }
        public Version UpdatedVersion { get; private set; }
        public bool IsApplicable { get; set; }

        public static FileContentData GetApplicableContentData(List<MsiPatchMetaInfo> patches, FileContentData content)
        {
            var names = new List<string>();
            foreach (MsiPatchMetaInfo patch in patches)
            {
                if (patch.IsApplicable) names.Add(patch.FileName);
            }
            return Select(content, names);
        }

        internal static FileContentData Select(FileContentData content, List<string> names)
        {
            var files = new List<FileReferenceData>();
            foreach (FileReferenceData file in content.FileReferences)
            {
                if (names.Contains(file.LocalPath)) files.Add(file);
            }
            return new FileContentData { ContentNetworkBaseUri = content.ContentNetworkBaseUri, FileReferences = files.ToArray() };
        }
    }

    public class MsiProductInfo
    {
        public MsiProductInfo(Guid productCode)
        {
            ProductCode = productCode;
        }

        public Guid ProductCode { get; private set; }
    }

    public class MsiProductGroupInfo
    {
        public MsiProductGroupInfo(MsiProductInfo product)
        {
            Product = product;
        }

        public MsiProductInfo Product { get; private set; }
    }

    public class InstallProgressChangedEventArgs : EventArgs
    {
        public InstallProgressChangedEventArgs(int progressPercentage, string description, bool waitingForInstallerService)
        {
            ProgressPercentage = progressPercentage;
            Description = description;
            WaitingForInstallerService = waitingForInstallerService;
        }

        public int ProgressPercentage { get; private set; }
        public string Description { get; private set; }
        public bool WaitingForInstallerService { get; private set; }
    }

    public class FilesInUseDetectedEventArgs : EventArgs
    {
        public FilesInUseDetectedEventArgs(Collection<Process> processes)
        {
            Processes = processes;
        }

        public Collection<Process> Processes { get; private set; }
    }

    public interface IInstallProvider
    {
        event EventHandler<InstallProgressChangedEventArgs> ProgressChanged;
        event EventHandler<FilesInUseDetectedEventArgs> FilesInUseDetected;
        void EnableInstallLogging(InstallLoggingMode mode, string logFile);
        void PauseAsync();
        void ResumeAsync();
        void CancelAsync();
        /// Installs; true when the computer must be restarted.
        bool Install(IntPtr ownerWindowHandle, out bool userCanceled);
    }

    /// A failed install, with the Windows Installer error code it stands for.
    [Serializable]
    public class MsiInstallException : Exception, Intuit.Jalrato.Map.Features.Reporter.IReportErrorOverride
    {
        public MsiInstallException(int errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }

        protected MsiInstallException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        public int ErrorCode { get; set; }
        public bool Handled { get; set; }
        public string ProductName { get; set; }
        public string SubProductName { get; set; }
        public string Release { get; set; }
        public string Version { get; set; }
    }

    /// Installs the product (with its patches) or the patches from the package's files folder into
    /// the installer record files: each file must be there and match its signature (a SHA-256 or
    /// other digest in hex); a patch needs its target product installed and brings it to the
    /// patch's updated version.
    public class MsiInstallProvider : IInstallProvider
    {
        private readonly ManualResetEvent mResumed = new ManualResetEvent(true);
        private volatile bool mCancel;
        private string mLogFile;

        public MsiInstallProvider(string filesDirectory)
        {
            FilesDirectory = filesDirectory;
        }

        public string FilesDirectory { get; private set; }
        public MsiInfo Product { get; set; }
        public List<MsiPatchMetaInfo> Patches { get; set; }
        public string InstallCommandLine { get; set; }

        public event EventHandler<InstallProgressChangedEventArgs> ProgressChanged;
        public event EventHandler<FilesInUseDetectedEventArgs> FilesInUseDetected;

        public void EnableInstallLogging(InstallLoggingMode mode, string logFile)
        {
            bool logging = mode == InstallLoggingMode.VerboseFailureLogging || mode == InstallLoggingMode.Normal || mode == InstallLoggingMode.Verbose;
            mLogFile = logging ? logFile : null;
        }

        public void PauseAsync() { mResumed.Reset(); }
        public void ResumeAsync() { mResumed.Set(); }
        public void CancelAsync() { mCancel = true; }

        public bool Install(IntPtr ownerWindowHandle, out bool userCanceled)
        {
            userCanceled = false;
            List<MsiPatchMetaInfo> patches = Product != null ? Product.Patches : Patches ?? new List<MsiPatchMetaInfo>();
            int steps = patches.Count + (Product != null ? 1 : 0);

            // The process that the update was asked to end holds the program's files.
            int? holder = RestartManager.ApplicationRecovery.ProcessToExitWhenUpdating;
            if (holder.HasValue && holder.Value != Process.GetCurrentProcess().Id && FilesInUseDetected != null)
            {
                try
                {
                    FilesInUseDetected(this, new FilesInUseDetectedEventArgs(new Collection<Process> { Process.GetProcessById(holder.Value) }));
                }
                catch (ArgumentException)
                {
                    // That process has already ended.
                }
            }

            for (int step = 0; step < steps; step++)
            {
                mResumed.WaitOne();
                if (mCancel)
                {
                    userCanceled = true;
                    return false;
                }
                bool isProduct = Product != null && step == 0;
                MsiPatchMetaInfo patch = isProduct ? null : patches[step - (Product != null ? 1 : 0)];
                string file = Path.Combine(FilesDirectory, isProduct ? Product.InstallerFileName : patch.FileName);
                Report(step * 100 / steps, "Installing " + Path.GetFileName(file));
                Verify(file, isProduct ? Product.Signature : patch.Signature);
                if (isProduct)
                {
                    MsiHelper.RecordProduct(Product.ProductCode, Product.ProductVersion);
                }
                else
                {
                    if (!MsiHelper.IsProductInstalled(patch.ProductCode))
                    {
                        throw new MsiInstallException(1642, "The product that " + patch.FileName + " patches is not installed.");
                    }
                    MsiHelper.RecordPatch(patch, file);
                }
            }
            Report(100, "Installed");
            return false;
        }

        private void Report(int percent, string description)
        {
            if (mLogFile != null) File.AppendAllText(mLogFile, description + Environment.NewLine);
            var handler = ProgressChanged;
            if (handler != null) handler(this, new InstallProgressChangedEventArgs(percent, description, false));
        }

        private static void Verify(string file, SignatureData signature)
        {
            if (!File.Exists(file))
            {
                throw new MsiInstallException(1619, "The installation package " + file + " could not be opened.");
            }
            if (signature == null || string.IsNullOrEmpty(signature.Value)) return;
            using (var algorithm = System.Security.Cryptography.HashAlgorithm.Create(signature.Algorithm ?? "SHA256"))
            using (Stream stream = File.OpenRead(file))
            {
                string digest = BitConverter.ToString(algorithm.ComputeHash(stream)).Replace("-", "");
                if (!string.Equals(digest, signature.Value, StringComparison.OrdinalIgnoreCase))
                {
                    throw new Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.Oip.InvalidSignatureException("The signature of " + file + " does not match.", file);
                }
            }
        }
    }
}

namespace Intuit.Jalrato.Esd.Core.Specific.Installation.Fix1612
{
    using System.Collections.ObjectModel;

    /// Repairs the installer's source list for error 1612. There is no installer source list on
    /// this host, so there is nothing to repair.
    public class Fix1612
    {
        public void Fix(Collection<MsiProductGroupInfo> productGroups)
        {
        }
    }
}
