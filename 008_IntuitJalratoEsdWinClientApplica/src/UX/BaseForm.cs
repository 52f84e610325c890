using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.WinClient.Api;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.UX;
using Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced;

namespace Intuit.Jalrato.Esd.WinClient.Application.UX
{
    /// <summary>
    /// Base of the update program's dialogs: a header, a message, a body and a row of buttons,
    /// dressed in the application's skin. The forms that are open are tracked, so that none
    /// outlives the dialog.
    /// </summary>
    public class BaseForm : Form
    {
        private static readonly List<BaseForm> sOpenForms = new List<BaseForm>();

        protected Label mHeaderLabel;
        protected Label mMessageLabel;
        protected Panel mBodyPanel;
        protected FlowLayoutPanel mButtonPanel;

        public BaseForm()
        {
            InitializeComponent();
        }

        /// <summary>Set while a failed install is retried; the forms then skip what was shown once.</summary>
        public bool FallbackMode { get; set; }

        /// <summary>The data of the dialog, given by <see cref="ApplySkin"/>.</summary>
        protected UXDialogData DialogData { get; private set; }

        /// <summary>Takes the application's name, icon, colours and font.</summary>
        public void ApplySkin(UXDialogData dialogData)
        {
            DialogData = dialogData;
            Text = dialogData.DisplayName + " - " + Text;
            UXSettingsDescriptor skin = dialogData.UXSettings;
            if (skin != null)
            {
                if (skin.BackgroundColor != null) BackColor = ColorTranslator.FromHtml(skin.BackgroundColor);
                if (skin.ForegroundColor != null) ForeColor = ColorTranslator.FromHtml(skin.ForegroundColor);
                if (skin.HighlightColor != null) mHeaderLabel.ForeColor = ColorTranslator.FromHtml(skin.HighlightColor);
                if (skin.BaseFontFamilyName != null || skin.BaseFontSizeInPoints != null)
                {
                    Font = new Font(skin.BaseFontFamilyName ?? Font.FontFamily.Name, skin.BaseFontSizeInPoints ?? Font.SizeInPoints);
                    mHeaderLabel.Font = new Font(Font.FontFamily, Font.SizeInPoints + 3, FontStyle.Bold);
                }
                if (skin.AppIconLocation != null && File.Exists(skin.AppIconLocation)) Icon = new Icon(skin.AppIconLocation);
                if (skin.BackgroundImageLocation != null && File.Exists(skin.BackgroundImageLocation))
                {
                    BackgroundImage = Image.FromFile(skin.BackgroundImageLocation);
                    BackgroundImageLayout = skin.BackgroundImageLayout ?? ImageLayout.Tile;
                }
                if (skin.BaseFlatStyle != null)
                {
                    foreach (Control button in mButtonPanel.Controls) ((ButtonBase)button).FlatStyle = skin.BaseFlatStyle.Value;
                }
            }
        }

        /// <summary>Closes the update program's forms that are still open.</summary>
        public static void CloseReentrantForms()
        {
            foreach (BaseForm form in sOpenForms.ToArray())
            {
                form.Close();
            }
        }

        /// <summary>
        /// Under Mono's WinForms a window of another process cannot own a form (the owner is looked
        /// up among the process's own controls), so there such a form is shown without an owner.
        /// </summary>
        public new void Show(IWin32Window owner)
        {
            if (owner != null && Control.FromHandle(owner.Handle) == null && Type.GetType("Mono.Runtime") != null)
            {
                base.Show();
                return;
            }
            base.Show(owner);
        }

        /// <summary>Adds a button that closes the form with the given result; the first added sits rightmost.</summary>
        protected Button AddButton(string text, DialogResult result)
        {
            Button button = new Button();
            button.Text = text;
            button.AutoSize = true;
            button.MinimumSize = new Size(88, 27);
            button.Click += delegate
            {
                DialogResult = result;
                Close();
            };
            mButtonPanel.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// Fills the body with a list of update activities and, below it, the error message of the
        /// selected one.
        /// </summary>
        protected ListView AddActivityList(string[] columns, int[] widths)
        {
            ListView list = new ListView();
            list.View = View.Details;
            list.FullRowSelect = true;
            list.HideSelection = false;
            list.Dock = DockStyle.Fill;
            for (int i = 0; i < columns.Length; i++)
            {
                list.Columns.Add(columns[i], widths[i]);
            }
            TextBox details = new TextBox();
            details.Multiline = true;
            details.ReadOnly = true;
            details.Dock = DockStyle.Bottom;
            details.Height = 60;
            list.SelectedIndexChanged += delegate
            {
                details.Text = list.SelectedItems.Count > 0
                    ? ((UpdateActivity)list.SelectedItems[0].Tag).ErrorMessage : "";
            };
            mBodyPanel.Controls.Add(list);
            mBodyPanel.Controls.Add(details);
            return list;
        }

        protected override void OnLoad(EventArgs e)
        {
            sOpenForms.Add(this);
            base.OnLoad(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            sOpenForms.Remove(this);
            base.OnFormClosed(e);
        }

        private void InitializeComponent()
        {
            this.mHeaderLabel = new System.Windows.Forms.Label();
            this.mMessageLabel = new System.Windows.Forms.Label();
            this.mBodyPanel = new System.Windows.Forms.Panel();
            this.mButtonPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // mHeaderLabel
            // 
            this.mHeaderLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.mHeaderLabel.Font = new System.Drawing.Font(this.Font.FontFamily, this.Font.SizeInPoints + 3, System.Drawing.FontStyle.Bold);
            this.mHeaderLabel.Name = "mHeaderLabel";
            this.mHeaderLabel.Padding = new System.Windows.Forms.Padding(12, 12, 12, 0);
            this.mHeaderLabel.Size = new System.Drawing.Size(484, 38);
            // 
            // mMessageLabel
            // 
            this.mMessageLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.mMessageLabel.Name = "mMessageLabel";
            this.mMessageLabel.Padding = new System.Windows.Forms.Padding(12, 6, 12, 0);
            this.mMessageLabel.Size = new System.Drawing.Size(484, 52);
            // 
            // mBodyPanel
            // 
            this.mBodyPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mBodyPanel.Name = "mBodyPanel";
            this.mBodyPanel.Padding = new System.Windows.Forms.Padding(12, 0, 12, 0);
            // 
            // mButtonPanel
            // 
            this.mButtonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.mButtonPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.mButtonPanel.Name = "mButtonPanel";
            this.mButtonPanel.Padding = new System.Windows.Forms.Padding(8);
            this.mButtonPanel.Size = new System.Drawing.Size(484, 48);
            // 
            // BaseForm
            // 
            this.ClientSize = new System.Drawing.Size(484, 300);
            this.Controls.Add(this.mBodyPanel);
            this.Controls.Add(this.mMessageLabel);
            this.Controls.Add(this.mHeaderLabel);
            this.Controls.Add(this.mButtonPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BaseForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }
    }
}
