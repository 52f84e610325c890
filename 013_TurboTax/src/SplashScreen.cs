/*
 * Shows a borderless, centred start-up window and draws a status line over it. The background
 * image is picked from integer entries in an entitlement INI file. The constructor builds the
 * controls, chooses the image and forces an immediate paint. Callers later push text through
 * UpdateStatusText, whose Refresh makes the Paint handler draw that text in white, because the
 * text box holding it is created hidden. INI reads go through kernel32 on Windows NT and through a
 * line-by-line parser on other platforms.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace TurboTax
{
    /// <summary>
    /// Summary description for SplashScreen.
    /// </summary>
    public class SplashScreen : System.Windows.Forms.Form
    {

        /// <summary>
        /// Returns the entry's integer value, or nDefault when the entry is missing; ReadIni passes
        /// 0, so an absent entry and a zero entry both mean off.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern uint GetPrivateProfileInt(string lpAppName, string lpKeyName, int nDefault, string lpFileName);

        public SplashScreen()
        {
            //
            // Required for Windows Form Designer support.
            //
            this.InitializeComponent();

            // The image is chosen before Show, so the first paint already uses it.
            this.SetProductBackground();

            this.Show();
            // Refresh repaints synchronously, so the window is drawn at once rather than when
            // queued paint messages are next handled.
            this.Refresh();

        }


        private void SetProductBackground()
        {
            string entitlementFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
                    + "\\Contoso\\TurboTax\\TY09\\Entitlement_TTWin.ini";

            // The common-data file comes first; the program-folder prd.ini is used only when that
            // file is absent.
            if (!System.IO.File.Exists(entitlementFile))
            {
                // eDelivery removed the Entitlement_TTWin.ini file - the preference file is now in the program folder per v12 release 1
                entitlementFile = System.AppDomain.CurrentDomain.BaseDirectory + "prd.ini";
            }

            if (System.IO.File.Exists(entitlementFile))
            {
                string SectionName = "Attributes";

                // Entries are tested in this fixed order and the first nonzero one wins. With
                // Premier=1 and Deluxe=1 both set, the premier image is used. A file with none of
                // them set, or no file at all, gives the easy-start image.
                if (ReadIni(entitlementFile, SectionName, "SmallBusiness"))
                {
                    this.BackgroundImage = TurboTax.Properties.Resources.ttwin_business_splash;
                }
                else if (ReadIni(entitlementFile, SectionName, "HomeAndBusiness"))
                {
                    this.BackgroundImage = TurboTax.Properties.Resources.ttwin_homebiz_splash;
                }
                else if (ReadIni(entitlementFile, SectionName, "Premier"))
                {
                    this.BackgroundImage = TurboTax.Properties.Resources.ttwin_premier_splash;
                }
                else if (ReadIni(entitlementFile, SectionName, "Deluxe"))
                {
                    this.BackgroundImage = TurboTax.Properties.Resources.ttwin_deluxe_splash;
                }
                else if (ReadIni(entitlementFile, SectionName, "Basic"))
                {
                    this.BackgroundImage = TurboTax.Properties.Resources.ttwin_basic_splash;
                }
                else
                {
                    this.BackgroundImage = TurboTax.Properties.Resources.ttwin_easystart_splash;
                }
            }
            else
            {
                this.BackgroundImage = TurboTax.Properties.Resources.ttwin_easystart_splash;
            }
        }

        /// <summary>
        /// Only SplashScreen_Paint makes this text visible, so the repaint is what shows it.
        /// </summary>
        public void UpdateStatusText(string text)
        {
            this.statusText.Text = text;
            this.Refresh();
        }

        /// <summary>
        /// True only when the entry holds a nonzero integer. A missing entry, a zero or, on the
        /// fallback path, a non-number all read as false.
        /// </summary>
        private bool ReadIni(string file, string section, string entry)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return ReadIniValue(file, section, entry) != 0;
            }
            uint ret = GetPrivateProfileInt(section, entry, 0, file);
            return ret != 0;
        }

        /// <summary>
        /// The same read without kernel32 (other systems): the entry's integer value in the
        /// section, 0 when the entry is missing or not a number.
        /// </summary>
        private static int ReadIniValue(string file, string section, string entry)
        {
            bool inSection = false;
            // The whole file is read on every call, so one SetProductBackground pass can read it
            // up to five times.
            foreach (string raw in System.IO.File.ReadAllLines(file))
            {
                string line = raw.Trim();
                // Every bracketed line ends the current section. It starts the wanted one only
                // when it equals "[section]" exactly after trimming, ignoring case.
                if (line.StartsWith("["))
                {
                    inSection = string.Equals(line, "[" + section + "]", StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                int eq = line.IndexOf('=');
                int value;
                // A non-empty key must come before '='. Key and value are trimmed, so "  premier =
                // 1 " under [Attributes] returns 1. A matching key whose value does not parse is
                // skipped, and the scan goes on to later lines.
                if (inSection && eq > 0 && string.Equals(line.Substring(0, eq).Trim(), entry, StringComparison.OrdinalIgnoreCase)
                    && int.TryParse(line.Substring(eq + 1).Trim(), out value))
                {
                    return value;
                }
            }
            return 0;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Created hidden; it only holds the text and supplies the font and bounds that the Paint
        /// handler uses.
        /// </summary>
        private System.Windows.Forms.TextBox statusText;
        private System.ComponentModel.IContainer components;

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SplashScreen));
            this.statusText = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // statusText
            // 
            this.statusText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.statusText.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.statusText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.statusText.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.statusText.ForeColor = System.Drawing.SystemColors.WindowText;
            this.statusText.Location = new System.Drawing.Point(8, 226);
            this.statusText.Name = "statusText";
            this.statusText.ReadOnly = true;
            this.statusText.Size = new System.Drawing.Size(400, 14);
            this.statusText.TabIndex = 0;
            this.statusText.Text = "Loading...";
            this.statusText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.statusText.Visible = false;
            // 
            // SplashScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.CausesValidation = false;
            this.ClientSize = new System.Drawing.Size(418, 250);
            this.ControlBox = false;
            this.Controls.Add(this.statusText);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "SplashScreen";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "TurboTax";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.SplashScreen_Paint);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private void SplashScreen_Paint(object sender, PaintEventArgs e)
        {
			// The text is drawn in white inside the hidden box's bounds, (8,226) and 400×14,
			// starting from the left edge because of StringAlignment.Near.
			Rectangle rt = new Rectangle(statusText.Location, statusText.Size);
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;
            e.Graphics.DrawString(statusText.Text, statusText.Font, System.Drawing.Brushes.White,rt,format);
        }


    }
}
