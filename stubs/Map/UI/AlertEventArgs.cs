// Stand-in for the outside framework's alert request (…Dalvevik.Map.UI.AlertEventArgs): the text,
// caption, buttons and icon of a message box, and the button the user chose.
using System;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Map.UI
{
    public class AlertEventArgs : EventArgs
    {
        public AlertEventArgs(string prompt)
            : this(prompt, MessageBoxButtons.OK, MessageBoxIcon.None)
        {
        }

        public AlertEventArgs(string prompt, MessageBoxButtons buttons)
            : this(prompt, buttons, MessageBoxIcon.None)
        {
        }

        public AlertEventArgs(string prompt, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            Prompt = prompt;
            Caption = string.Empty;
            Buttons = buttons;
            Icon = icon;
            Result = DialogResult.None;
        }

        public string Prompt { get; set; }
        public string Caption { get; set; }
        public MessageBoxButtons Buttons { get; set; }
        public MessageBoxIcon Icon { get; set; }
        public DialogResult Result { get; set; }

        /// <summary>
        /// Number of the message in the older error catalogue; 0 when none.
        /// </summary>
        public int LegacyError { get; set; }
    }
}
