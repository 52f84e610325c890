// Stand-in for the outside framework's message box (…Dalvevik.Map.UI.WinForm.AlertDialog): shows an
// AlertEventArgs and stores the chosen button in its Result.
using System.Drawing;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Map.UI.WinForm
{
    public class AlertDialog : Form
    {
        private readonly AlertEventArgs myAlert;

        public AlertDialog(AlertEventArgs alert)
        {
            myAlert = alert;
            Text = alert.Caption ?? string.Empty;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Padding = new Padding(12);

            TableLayoutPanel layout = new TableLayoutPanel { AutoSize = true, ColumnCount = 2, Dock = DockStyle.Fill };
            Icon icon = IconOf(alert.Icon);
            if (icon != null)
            {
                layout.Controls.Add(new PictureBox { Image = icon.ToBitmap(), SizeMode = PictureBoxSizeMode.AutoSize }, 0, 0);
            }
            string text = alert.Prompt ?? string.Empty;
            if (alert.LegacyError != 0)
            {
                text += "\n\n(" + alert.LegacyError + ")";
            }
            layout.Controls.Add(new Label { Text = text, AutoSize = true, MaximumSize = new Size(420, 0), Margin = new Padding(8) }, 1, 0);

            FlowLayoutPanel buttons = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill };
            DialogResult[] results = ResultsOf(alert.Buttons);
            for (int i = results.Length - 1; i >= 0; i--)
            {
                Button button = new Button { Text = results[i].ToString(), DialogResult = results[i] };
                buttons.Controls.Add(button);
                if (i == 0)
                {
                    AcceptButton = button;
                }
                if (results[i] == DialogResult.Cancel || results.Length == 1)
                {
                    CancelButton = button;
                }
            }
            layout.Controls.Add(buttons, 1, 1);
            Controls.Add(layout);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            myAlert.Result = DialogResult;
            base.OnFormClosed(e);
        }

        private static DialogResult[] ResultsOf(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel: return new[] { DialogResult.OK, DialogResult.Cancel };
                case MessageBoxButtons.AbortRetryIgnore: return new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
                case MessageBoxButtons.YesNoCancel: return new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
                case MessageBoxButtons.YesNo: return new[] { DialogResult.Yes, DialogResult.No };
                case MessageBoxButtons.RetryCancel: return new[] { DialogResult.Retry, DialogResult.Cancel };
                default: return new[] { DialogResult.OK };
            }
        }

        private static Icon IconOf(MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Error: return SystemIcons.Error;
                case MessageBoxIcon.Question: return SystemIcons.Question;
                case MessageBoxIcon.Warning: return SystemIcons.Warning;
                case MessageBoxIcon.Information: return SystemIcons.Information;
                default: return null;
            }
        }
    }
}
