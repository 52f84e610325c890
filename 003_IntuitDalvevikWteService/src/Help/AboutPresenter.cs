using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Service.Delivery;
using Intuit.Dalvevik.Wte.Service.Reporter;

namespace Intuit.Dalvevik.Wte.Service.Help
{
    /// <summary>
    /// Data of the about window: the copyright and licence texts and the privacy notice shipped
    /// beside the program (Copyright.txt, License.txt, Privacy.rtf), the versions of the installed
    /// updates and of the program's own files, and the switch that allows sending metrics.
    /// </summary>
    public class AboutPresenter
    {
        public string CopyrightText { get; private set; }
        public string LicenseText { get; private set; }
        public DeliveryServiceVersionList ExternalVersionDetails { get; private set; }
        public DeliveryServiceVersionList InternalVersionDetails { get; private set; }

        public bool ToggleMetricsSendingSwitch
        {
            get { return MetricsEventService.Instance.EnableService; }
            set { MetricsEventService.Instance.EnableService = value; }
        }

        public void ReadCopyrightFile()
        {
            CopyrightText = ReadText("Copyright.txt");
        }

        public void ReadLicenseFile()
        {
            LicenseText = ReadText("License.txt");
        }

        /// <summary>
        /// Loads the RTF notice into the box; a missing file leaves the box empty.
        /// </summary>
        public void LoadPrivacyInfoFile(RichTextBox box)
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Privacy.rtf");
            if (!File.Exists(file))
            {
                Logger.Instance().Error("The privacy notice " + file + " is missing.");
                return;
            }
            using (FileStream stream = File.OpenRead(file))
            {
                new TextRange(box.Document.ContentStart, box.Document.ContentEnd).Load(stream, DataFormats.Rtf);
            }
        }

        public void GatherExternalVersionDetails()
        {
            ExternalVersionDetails = eDelivery.Instance.GetInstalledList();
        }

        public void GatherInternalVersionDetails()
        {
            InternalVersionDetails = eDelivery.Instance.GetInternalVersionDetails();
        }

        private static string ReadText(string name)
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
            if (!File.Exists(file))
            {
                Logger.Instance().Error("The file " + file + " is missing.");
                return string.Empty;
            }
            return File.ReadAllText(file);
        }
    }
}
