namespace Intuit.Dalvevik.Wte.Service.Reporter
{
    /// <summary>
    /// Shows an alert from the engine and returns the button the user chose.
    /// </summary>
    public delegate System.Windows.Forms.DialogResult ShowAlertHandler(string prompt, System.Windows.Forms.MessageBoxButtons buttons, System.Windows.Forms.MessageBoxIcon icon);
}
