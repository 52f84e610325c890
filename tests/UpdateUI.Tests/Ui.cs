using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.UX;
using Intuit.Jalrato.Esd.WinClient.Api.Updates;
using Intuit.Jalrato.Esd.WinClient.Application.UX;

// Test helper: a host's dialog run in this process (006's BaseDialog starts folder 008's program
// here instead of in the updater), with a user who answers each form of the update program
// through its buttons.
sealed class HostDialog : BaseDialog
{
    public HostDialog(string applicationId, UXDialogData dialogData) : base(applicationId, dialogData) { }

    public UXDialogData Data { get { return DialogData; } }

    // Shows the dialog; answer gets each form once it is shown. Returns the forms in their order.
    public List<BaseForm> Show(UXDialogType dialogType, Action<BaseForm> answer)
    {
        var shown = new List<BaseForm>();
        DateTime deadline = DateTime.Now.AddSeconds(60);
        var timer = new Timer { Interval = 50 };
        timer.Tick += delegate
        {
            foreach (BaseForm form in System.Windows.Forms.Application.OpenForms.OfType<BaseForm>().ToArray())
            {
                if (form.Visible && !shown.Contains(form))
                {
                    shown.Add(form);
                    form.BeginInvoke((Action)(() => answer(form)));
                }
                else if (DateTime.Now > deadline)
                {
                    form.Close();
                }
            }
        };
        timer.Start();
        try
        {
            DoShowDialog(dialogType, null, false);
        }
        finally
        {
            timer.Dispose();
        }
        return shown;
    }

    public static void Click(Control form, string text)
    {
        Find<Button>(form, text).PerformClick();
    }

    public static T Find<T>(Control parent, string text) where T : Control
    {
        foreach (Control control in parent.Controls)
        {
            if (control is T && control.Text.StartsWith(text, StringComparison.Ordinal)) return (T)control;
            T found = Find<T>(control, text);
            if (found != null) return found;
        }
        return null;
    }
}
