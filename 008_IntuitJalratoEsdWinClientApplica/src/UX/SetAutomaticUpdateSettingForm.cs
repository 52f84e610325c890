/*
 * On load, adds one radio button per supported update setting, with a day and time schedule panel
 * right after the auto-install choice, then the diagnostics and shared-downloads check boxes. The
 * starting values come from the application's settings object. The supported and recommended
 * choices come from the dialog's UX settings when they are present. The OK button's click writes
 * each choice back to that same settings object and closes with OK only if no write throws. The
 * schedule controls are enabled only while auto-install is checked, and the schedule is saved only
 * then.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.WinClient.Api;
using Intuit.Jalrato.Esd.WinClient.Api.Configuration;

namespace Intuit.Jalrato.Esd.WinClient.Application.UX
{
    /// <summary>
    /// Lets the user choose how the application is updated (with the install schedule), whether
    /// diagnostic data is sent and whether downloads are shared. OK saves the choices.
    /// </summary>
    public class SetAutomaticUpdateSettingForm : BaseForm
    {
        /// <summary>
        /// Each setting that can be offered needs an entry here, because the button text is read by
        /// indexing and a missing key throws.
        /// </summary>
        private static readonly Dictionary<AutomaticUpdateSetting, string> sSettingTexts = new Dictionary<AutomaticUpdateSetting, string>
        {
            { AutomaticUpdateSetting.Disabled, "Turn off automatic updates" },
            { AutomaticUpdateSetting.AskUserToCheck, "Ask me before checking for updates" },
            { AutomaticUpdateSetting.AutoCheck, "Check for updates, but let me choose whether to download and install them" },
            { AutomaticUpdateSetting.AutoDownload, "Download updates, but let me choose when to install them" },
            { AutomaticUpdateSetting.AutoInstall, "Install updates automatically, on these days at this time:" },
        };

        private FlowLayoutPanel mSettingsPanel;
        private readonly Dictionary<AutomaticUpdateSetting, RadioButton> mSettingButtons = new Dictionary<AutomaticUpdateSetting, RadioButton>();
        /// <summary>
        /// Filled by AddSchedule. It stays empty, and mTimePicker stays null, when auto-install is
        /// not among the supported settings.
        /// </summary>
        private readonly Dictionary<DaysOfWeek, CheckBox> mDayCheckBoxes = new Dictionary<DaysOfWeek, CheckBox>();
        private DateTimePicker mTimePicker;
        private CheckBox mDiagnosticsCheckBox;
        private CheckBox mSharedDownloadsClientCheckBox;
        private CheckBox mSharedDownloadsServerCheckBox;
        private ApplicationSettings mSettings;

        public SetAutomaticUpdateSettingForm()
        {
            Text = "Automatic Updates";
            mHeaderLabel.Text = "Choose how to get updates";
            mSettingsPanel = new FlowLayoutPanel();
            mSettingsPanel.FlowDirection = FlowDirection.TopDown;
            mSettingsPanel.WrapContents = false;
            mSettingsPanel.AutoScroll = true;
            mSettingsPanel.Dock = DockStyle.Fill;
            mBodyPanel.Controls.Add(mSettingsPanel);
            // OK is a plain button rather than one from AddButton, so clicking it does not end the
            // dialog by itself; OkButton_Click decides whether to close.
            Button okButton = new Button();
            okButton.Text = "OK";
            okButton.AutoSize = true;
            okButton.MinimumSize = new System.Drawing.Size(88, 27);
            okButton.Click += OkButton_Click;
            CancelButton = AddButton("Cancel", DialogResult.Cancel);
            mButtonPanel.Controls.Add(okButton);
            AcceptButton = okButton;
            ClientSize = new System.Drawing.Size(520, 460);
        }

        /// <summary>Hides the shared-downloads choices.</summary>
        public bool SharedDownloadsSettingsHidden { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            mSettings = ConfigurationManager.GetSettings(DialogData.ApplicationId);
            UXSettingsDescriptor skin = DialogData.UXSettings;
            AutomaticUpdateSetting? recommended = skin != null ? skin.RecommendedAutomaticUpdateSetting : null;
            // Without UX settings or a supported list, every value of the enum is offered, and
            // each of them then needs a text in sSettingTexts.
            IEnumerable<AutomaticUpdateSetting> supported = skin != null && skin.SupportedAutomaticUpdateSettings != null
                ? skin.SupportedAutomaticUpdateSettings
                : (AutomaticUpdateSetting[])Enum.GetValues(typeof(AutomaticUpdateSetting));
            mMessageLabel.Text = "How should " + DialogData.DisplayName + " get its updates?";
            foreach (AutomaticUpdateSetting setting in supported)
            {
                RadioButton button = new RadioButton();
                button.AutoSize = true;
                // A comparison with a nullable value, so with no recommendation no button gets the
                // suffix.
                button.Text = sSettingTexts[setting] + (setting == recommended ? " (recommended)" : "");
                button.CheckedChanged += delegate { EnableSchedule(); };
                mSettingButtons[setting] = button;
                mSettingsPanel.Controls.Add(button);
                if (setting == AutomaticUpdateSetting.AutoInstall)
                {
                    AddSchedule();
                }
            }
            // A first setup starts from the recommended choice, later ones from the stored one.
            AutomaticUpdateSetting current = mSettings.IsSetupRequired && recommended.HasValue ? recommended.Value : mSettings.AutoUpdateSetting;
            // If the starting setting is not offered, no button is checked. OK then keeps the
            // stored setting unless the user picks one.
            if (mSettingButtons.ContainsKey(current))
            {
                mSettingButtons[current].Checked = true;
            }
            InstallSchedule schedule = mSettings.AutoInstallSchedule;
            foreach (KeyValuePair<DaysOfWeek, CheckBox> day in mDayCheckBoxes)
            {
                // With no stored schedule, every day starts checked. Otherwise a day is checked
                // when its flag is set in the schedule's bit mask.
                day.Value.Checked = schedule == null || (schedule.DaysOfWeek & day.Key) != 0;
            }
            // Only the time of day matters, and it is put on today's date so the picker holds a
            // full date. With no schedule, the default is 3:00 in the morning.
            mTimePicker.Value = schedule != null ? DateTime.Today + schedule.TimeOfDay.TimeOfDay : DateTime.Today.AddHours(3);
            EnableSchedule();

            mDiagnosticsCheckBox = AddCheckBox("Send diagnostic data about updates", mSettings.PermitDiagnosticDataUpload);
            if (!SharedDownloadsSettingsHidden)
            {
                mSharedDownloadsClientCheckBox = AddCheckBox("Get updates from other computers on my network", mSettings.SharedDownloadsClient);
                mSharedDownloadsServerCheckBox = AddCheckBox("Share downloaded updates with other computers on my network", mSettings.SharedDownloadsServer);
            }
            base.OnLoad(e);
        }

        private void AddSchedule()
        {
            FlowLayoutPanel schedulePanel = new FlowLayoutPanel();
            schedulePanel.AutoSize = true;
            // The left padding of 16 indents the schedule under its radio button.
            schedulePanel.Padding = new Padding(16, 0, 0, 0);
            foreach (DaysOfWeek day in Enum.GetValues(typeof(DaysOfWeek)))
            {
                // None is the empty mask, so it gets no check box; every other value becomes one
                // box labelled with the first three letters of its name.
                if (day != DaysOfWeek.None)
                {
                    CheckBox dayCheckBox = new CheckBox();
                    dayCheckBox.Text = day.ToString().Substring(0, 3);
                    dayCheckBox.AutoSize = true;
                    mDayCheckBoxes[day] = dayCheckBox;
                    schedulePanel.Controls.Add(dayCheckBox);
                }
            }
            mTimePicker = new DateTimePicker();
            mTimePicker.Format = DateTimePickerFormat.Time;
            mTimePicker.ShowUpDown = true;
            mTimePicker.Width = 100;
            schedulePanel.Controls.Add(mTimePicker);
            mSettingsPanel.Controls.Add(schedulePanel);
        }

        private CheckBox AddCheckBox(string text, bool value)
        {
            CheckBox checkBox = new CheckBox();
            checkBox.Text = text;
            checkBox.AutoSize = true;
            checkBox.Checked = value;
            mSettingsPanel.Controls.Add(checkBox);
            return checkBox;
        }

        private void EnableSchedule()
        {
            // Returns early when no schedule was built. That case also has no auto-install button,
            // so the lookup below would throw.
            if (mTimePicker == null)
            {
                return;
            }
            bool autoInstall = mSettingButtons[AutomaticUpdateSetting.AutoInstall].Checked;
            mTimePicker.Enabled = autoInstall;
            foreach (CheckBox dayCheckBox in mDayCheckBoxes.Values)
            {
                dayCheckBox.Enabled = autoInstall;
            }
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Radio buttons in one container exclude each other, so at most one setting is
                // assigned. With none checked, the stored setting is kept.
                foreach (KeyValuePair<AutomaticUpdateSetting, RadioButton> setting in mSettingButtons)
                {
                    if (setting.Value.Checked)
                    {
                        mSettings.AutoUpdateSetting = setting.Key;
                    }
                }
                // The schedule is written only while the picker is enabled, which follows the
                // auto-install choice, so picking another setting keeps the stored schedule. A set
                // with no days checked is saved as DaysOfWeek.None.
                if (mTimePicker != null && mTimePicker.Enabled)
                {
                    DaysOfWeek days = DaysOfWeek.None;
                    foreach (KeyValuePair<DaysOfWeek, CheckBox> day in mDayCheckBoxes)
                    {
                        if (day.Value.Checked) days |= day.Key;
                    }
                    // The picker's date part is dropped; the chosen time is put on today's date.
                    mSettings.AutoInstallSchedule = new InstallSchedule(DateTime.Today + mTimePicker.Value.TimeOfDay, days);
                }
                mSettings.PermitDiagnosticDataUpload = mDiagnosticsCheckBox.Checked;
                // The shared-downloads values are assigned only when they changed. When the boxes
                // are hidden, their fields are null and these steps are skipped.
                if (mSharedDownloadsClientCheckBox != null && mSharedDownloadsClientCheckBox.Checked != mSettings.SharedDownloadsClient)
                {
                    mSettings.SharedDownloadsClient = mSharedDownloadsClientCheckBox.Checked;
                }
                if (mSharedDownloadsServerCheckBox != null && mSharedDownloadsServerCheckBox.Checked != mSettings.SharedDownloadsServer)
                {
                    mSettings.SharedDownloadsServer = mSharedDownloadsServerCheckBox.Checked;
                }
            }
            catch (Exception ex)
            {
                // A failed write shows its message and keeps the form open. Values assigned before
                // the failure stay set on mSettings.
                MessageBox.Show(this, "The settings could not be saved: " + ex.Message, Text);
                return;
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
