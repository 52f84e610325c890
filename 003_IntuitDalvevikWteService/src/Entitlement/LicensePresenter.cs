using System;
using System.IO;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    /// <summary>
    /// The licence agreement shown at start-up: it stays to be shown until the user accepts it in
    /// this run, and it records what the user clicked.
    /// </summary>
    public class LicensePresenter
    {
        private static bool myAccepted;

        /// <summary>
        /// File beside the program that holds the licence agreement text.
        /// </summary>
        public const string LicenseFile = "License.txt";

        public static bool IsShowLicense()
        {
            return !myAccepted;
        }

        public string LicenseText
        {
            get
            {
                string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, LicenseFile);
                return File.Exists(file) ? File.ReadAllText(file) : "The licence agreement (" + LicenseFile + ") is missing from the program folder.";
            }
        }

        public DialogResult Accept()
        {
            myAccepted = true;
            return DialogResult.OK;
        }

        public DialogResult Decline()
        {
            myAccepted = false;
            return DialogResult.Cancel;
        }
    }
}
