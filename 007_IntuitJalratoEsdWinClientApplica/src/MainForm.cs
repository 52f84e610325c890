/*
 * Lets the user view and edit the global settings returned by
 * ConfigurationManager.GetGlobalSettings: diagnostic upload permission, install and server logging
 * modes, and the shared-download UDP port, multicast group address and time to live. On load the
 * logging combo boxes are filled from their enums, with "Use application settings" as the first
 * entry, and the stored values are copied into the controls. Every edit handler calls
 * RegisterValueModified(true), and the shared-download handlers also set
 * mSharedDownloadsSettingModified. OK and Apply both run ValidateSettings, then ApplySettings,
 * then RestartServiceIfNecessary. OK then exits the application, while Apply clears the modified
 * state.
 */
using System;
using System.Net;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.Client.DataAccess.Portable;
using Intuit.Jalrato.Esd.Core.Specific.Installation;
using Intuit.Jalrato.Esd.WinClient.Api.Configuration;

namespace Intuit.Jalrato.Esd.WinClient.Application.ConfigUX
{
    public partial class MainForm : Form
    {
        public MainForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Prepares the controls and loads the stored values into them. Any exception while reading
        /// or showing the settings is displayed and the application exits.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            System.Drawing.Icon warningIcon = System.Drawing.SystemIcons.Warning;
            warningIconPictureBox.Image = warningIcon.ToBitmap();
            warningLabel.Font = new System.Drawing.Font(DefaultFont, System.Drawing.FontStyle.Bold);

            foreach (InstallLoggingMode mode in Enum.GetValues(typeof(InstallLoggingMode)))
                installLoggingModeComboBox.Items.Add(mode.ToString());
            // The entry is inserted after the enum names, so it sits at index 0. ApplySettings
            // turns any item that is not an enum name, including this one, into a null mode.
            installLoggingModeComboBox.Items.Insert(0, SET_IN_APP_CONFIG);

            foreach (ServerLoggingMode mode in Enum.GetValues(typeof(ServerLoggingMode)))
                serverLoggingModeComboBox.Items.Add(mode.ToString());
            serverLoggingModeComboBox.Items.Insert(0, SET_IN_APP_CONFIG);

            GlobalSettings settings;

            try
            {
                settings = ConfigurationManager.GetGlobalSettings();
                permitDiagnosticDataUploadCheckBox.Checked = settings.PermitDiagnosticDataUpload;

                // FindStringExact returns -1 when no item's text matches the stored mode, and the
                // next line then falls back to the first entry.
                installLoggingModeComboBox.SelectedIndex = installLoggingModeComboBox.FindStringExact(settings.InstallLoggingMode.ToString());
                if (installLoggingModeComboBox.SelectedIndex == -1)
                    installLoggingModeComboBox.SelectedIndex = 0;

                serverLoggingModeComboBox.SelectedIndex = serverLoggingModeComboBox.FindStringExact(settings.ServerLoggingMode.ToString());
                if (serverLoggingModeComboBox.SelectedIndex == -1)
                    serverLoggingModeComboBox.SelectedIndex = 0;

                serverUdpPortMaskedTextBox.Text = settings.SharedDownloads.ServerUdpPort.ToString();

                string address = settings.SharedDownloads.UdpGroupAddress.ToString();
                string[] addressParts = address.Split('.');

                udpGroupAddressPart1MaskedTextBox.Text = addressParts[0];
                udpGroupAddressPart2MaskedTextBox.Text = addressParts[1];
                udpGroupAddressPart3MaskedTextBox.Text = addressParts[2];
                udpGroupAddressPart4MaskedTextBox.Text = addressParts[3];

                udpTimeToLiveMaskedTextBox.Text = settings.SharedDownloads.TimeToLive.ToString();
                // Filling the controls above fires their change handlers, which mark the form as
                // modified. This call undoes that, so Apply starts disabled and no service restart
                // is pending.
                RegisterValueModified(false);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "Program Error");
                System.Windows.Forms.Application.Exit();
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Exits the whole application without calling ApplySettings.
            System.Windows.Forms.Application.Exit();
        }

        /// <summary>
        /// Checks only that the text can be parsed: the port and time to live as Int32, and the
        /// joined four parts as an IPAddress. The first failure shows a message and returns false,
        /// and no range is checked. An empty box makes Int32.TryParse fail.
        /// </summary>
        private bool ValidateSettings()
        {
            int number;
            bool success = Int32.TryParse(serverUdpPortMaskedTextBox.Text, out number);
            if (!success)
            {
                MessageBox.Show("Server UDP Port value must be a number", "Validation Error");
                return false;
            }
            // The address is rebuilt exactly as ApplySettings rebuilds it, so text that passes
            // here also parses there.
            string address = udpGroupAddressPart1MaskedTextBox.Text + "." + udpGroupAddressPart2MaskedTextBox.Text + "." +
                             udpGroupAddressPart3MaskedTextBox.Text + "." + udpGroupAddressPart4MaskedTextBox.Text;
            IPAddress ipAddress;
            success = IPAddress.TryParse(address, out ipAddress);
            if (!success)
            {
                MessageBox.Show("UDP Group Address must be a valid address", "Validation Error");
                return false;
            }
            success = Int32.TryParse(udpTimeToLiveMaskedTextBox.Text, out number);
            if (!success)
            {
                MessageBox.Show("Time to Live value must be a number", "Validation Error");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the current GlobalSettings and overwrites each field from the controls. It depends
        /// on ValidateSettings having passed first, because Int32.Parse and IPAddress.Parse throw
        /// on text that cannot be parsed. Such exceptions reach the catch in the calling button
        /// handler.
        /// </summary>
        private void ApplySettings()
        {
            GlobalSettings settings = ConfigurationManager.GetGlobalSettings();
            settings.PermitDiagnosticDataUpload = permitDiagnosticDataUploadCheckBox.Checked;

            // The "Use application settings" entry is not a defined enum name, so IsDefined is
            // false for it and the setting becomes null.
            if (Enum.IsDefined(typeof(InstallLoggingMode), installLoggingModeComboBox.SelectedItem.ToString()))
                settings.InstallLoggingMode =
                    (InstallLoggingMode)Enum.Parse(typeof(InstallLoggingMode), installLoggingModeComboBox.SelectedItem.ToString());
            else
                settings.InstallLoggingMode = null;

            if (Enum.IsDefined(typeof(ServerLoggingMode), serverLoggingModeComboBox.SelectedItem.ToString()))
                settings.ServerLoggingMode =
                    (ServerLoggingMode)Enum.Parse(typeof(ServerLoggingMode), serverLoggingModeComboBox.SelectedItem.ToString());
            else
                settings.ServerLoggingMode = null;

            settings.SharedDownloads.ServerUdpPort = Int32.Parse(serverUdpPortMaskedTextBox.Text);
            string address = udpGroupAddressPart1MaskedTextBox.Text + "." + udpGroupAddressPart2MaskedTextBox.Text + "." +
                             udpGroupAddressPart3MaskedTextBox.Text + "." + udpGroupAddressPart4MaskedTextBox.Text;
            settings.SharedDownloads.UdpGroupAddress = IPAddress.Parse(address);
            settings.SharedDownloads.TimeToLive = Int32.Parse(udpTimeToLiveMaskedTextBox.Text);
        }

        /// <summary>
        /// If validation fails, the form stays open with the user's edits kept. An exception from
        /// applying the settings or restarting the service is shown, and the form also stays open.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            try
            {
                bool success = ValidateSettings();
                if (!success)
                    return;

                ApplySettings();
                RestartServiceIfNecessary();
                System.Windows.Forms.Application.Exit();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "Program Error");
            }
        }

        /// <summary>
        /// Runs only when a shared-download field has changed since the last clean state, and only
        /// when the service is running. The service is stopped, given up to 30 seconds to reach
        /// Stopped, and then started. WaitForStatus throws if the timeout passes, and the catch
        /// below asks the user to restart the machine instead.
        /// </summary>
        private void RestartServiceIfNecessary()
        {
            try
            {
                if (mSharedDownloadsSettingModified)
                {
                    System.ServiceProcess.ServiceController serviceController = new System.ServiceProcess.ServiceController("AlsaRioService");
                    if (serviceController.Status == System.ServiceProcess.ServiceControllerStatus.Running)
                    {
                        // The cursor is saved here and restored in the finally block, so the wait
                        // cursor is cleared even if Stop, WaitForStatus or Start throws.
                        System.Windows.Forms.Cursor defaultCursor = System.Windows.Forms.Cursor.Current;
                        try
                        {
                            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                            serviceController.Stop();
                            serviceController.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Stopped, new System.TimeSpan(0, 0, 30));
                            serviceController.Start();
                        }
                        finally
                        {
                            System.Windows.Forms.Cursor.Current = defaultCursor;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to restart AlsaRioService. Please restart your machine in order for your changes to take effect. " + ex.ToString(), "Program Error");
            }
        }

        /// <summary>
        /// Works like OK but leaves the form open. Afterwards it disables Apply, re-enables
        /// Discover Peers and clears the restart flag.
        /// </summary>
        private void applyButton_Click(object sender, EventArgs e)
        {
            try
            {
                bool success = ValidateSettings();
                if (!success)
                    return;

                ApplySettings();
                RestartServiceIfNecessary();
                RegisterValueModified(false);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "Program Error");
            }
        }

        /// <summary>
        /// Puts fixed default values into the controls. Each assignment that changes a value fires
        /// that control's change handler, so the form becomes modified. If any shared-download
        /// value differs, the next OK or Apply restarts the service.
        /// </summary>
        private void setDefaultsButton_Click(object sender, EventArgs e)
        {
            permitDiagnosticDataUploadCheckBox.Checked = true;
            installLoggingModeComboBox.SelectedIndex = installLoggingModeComboBox.FindString(SET_IN_APP_CONFIG);
            serverLoggingModeComboBox.SelectedIndex = serverLoggingModeComboBox.FindString(SET_IN_APP_CONFIG);
            serverUdpPortMaskedTextBox.Text = "54434";
            udpGroupAddressPart1MaskedTextBox.Text = "233";
            udpGroupAddressPart2MaskedTextBox.Text = "1";
            udpGroupAddressPart3MaskedTextBox.Text = "10";
            udpGroupAddressPart4MaskedTextBox.Text = "210";
            udpTimeToLiveMaskedTextBox.Text = "1";
        }

        //whenever the value is modified
        private void serverUdpPortMaskedTextBox_TextChanged(object sender, EventArgs e)
        {
            // Setting the flag marks this change as needing a service restart when the settings
            // are applied.
            RegisterValueModified(true);
            mSharedDownloadsSettingModified = true;
        }

        /// <summary>
        /// Discover Peers can only be used while there are no unapplied edits. Passing false also
        /// clears the restart flag, which the shared-download handlers set again on their next
        /// change.
        /// </summary>
        private void RegisterValueModified(bool dirty)
        {
            applyButton.Enabled = dirty;
            mDiscoverPeersButton.Enabled = !dirty;
            if (!dirty)
                mSharedDownloadsSettingModified = false;
        }

        private void udpGroupAddressPart1MaskedTextBox_TextChanged(object sender, EventArgs e)
        {
            RegisterValueModified(true);
            mSharedDownloadsSettingModified = true;
        }

        private void udpGroupAddressPart2MaskedTextBox_TextChanged(object sender, EventArgs e)
        {
            RegisterValueModified(true);
            mSharedDownloadsSettingModified = true;
        }

        private void udpGroupAddressPart3MaskedTextBox_TextChanged(object sender, EventArgs e)
        {
            RegisterValueModified(true);
            mSharedDownloadsSettingModified = true;
        }

        private void udpGroupAddressPart4MaskedTextBox_TextChanged(object sender, EventArgs e)
        {
            RegisterValueModified(true);
            mSharedDownloadsSettingModified = true;
        }

        /// <summary>
        /// Like the other shared-download handlers, this sets the restart flag as well as the
        /// modified state.
        /// </summary>
        private void udpTimeToLiveMaskedTextBox_TextChanged(object sender, EventArgs e)
        {
            RegisterValueModified(true);
            mSharedDownloadsSettingModified = true;
        }

        /// <summary>
        /// This does not set the restart flag, so changing only this option never restarts the
        /// service.
        /// </summary>
        private void permitDiagnosticDataUploadCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            RegisterValueModified(true);
        }

        /// <summary>
        /// Shows the dialog modally, owned by this form, and ignores its result.
        /// </summary>
        private void mDiscoverPeersButton_Click(object sender, EventArgs e)
        {
            DiscoverPeersForm discoverPeersForm = new DiscoverPeersForm();
            discoverPeersForm.ShowDialog(this);
        }

        /// <summary>
        /// Also runs during MainForm_Load when the stored mode is selected. It compares the
        /// selected text with the enum names to choose the explanation, so the leading "Use
        /// application settings" entry falls through to the last branch.
        /// </summary>
        private void installLoggingModeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            RegisterValueModified(true);

            if (installLoggingModeComboBox.SelectedItem.ToString() == InstallLoggingMode.Verbose.ToString())
                installLoggingModeLabel.Text =
                    "Update installation logging of warning messages, error messages, installer actions, user actions, with extended information about handle creation.";
            else if (installLoggingModeComboBox.SelectedItem.ToString() == InstallLoggingMode.Normal.ToString())
                installLoggingModeLabel.Text = "Update installation logging of warning messages, error messages, installer actions and user requests.";
            else if (installLoggingModeComboBox.SelectedItem.ToString() == InstallLoggingMode.Disabled.ToString())
                installLoggingModeLabel.Text = "No installation logging occurs.";
            else
                installLoggingModeLabel.Text = "The application setting is used instead.";
        }

        /// <summary>
        /// Works like the install logging handler. The explanation text is chosen by comparing the
        /// selected item with ServerLoggingMode names, and any other entry uses the last branch.
        /// </summary>
        private void serverLoggingModeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            RegisterValueModified(true);

            if (serverLoggingModeComboBox.SelectedItem.ToString() == ServerLoggingMode.Verbose.ToString())
                serverLoggingModeLabel.Text = "Internet response headers are logged during Check for Updates, preinstall file downloading, and content downloading.";
            else if (serverLoggingModeComboBox.SelectedItem.ToString() == ServerLoggingMode.Normal.ToString())
                serverLoggingModeLabel.Text = "Internet response headers are logged during Check for Updates and preinstall file downloading.";
            else if (serverLoggingModeComboBox.SelectedItem.ToString() == ServerLoggingMode.Disabled.ToString())
                serverLoggingModeLabel.Text = "No logging of internet response headers occurs.";
            else
                serverLoggingModeLabel.Text = "The application setting is used instead.";
        }
    }
}
