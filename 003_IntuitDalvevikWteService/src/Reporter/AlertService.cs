using System.Threading;
using System.Windows.Forms;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.UI.WinForm;

namespace Intuit.Dalvevik.Wte.Service.Reporter
{
    /// <summary>
    /// Shows the alerts that the lower layers raise. Alerts raised on another thread are shown on
    /// the thread that started the service (the UI thread).
    /// </summary>
    public class AlertService
    {
        private static readonly AlertService myInstance = new AlertService();
        private SynchronizationContext myUiContext;
        private Thread myUiThread;

        public static AlertService Instance
        {
            get { return myInstance; }
        }

        public void Startup()
        {
            myUiThread = Thread.CurrentThread;
            myUiContext = SynchronizationContext.Current;
        }

        /// <summary>
        /// Shows the alert modally and returns the button chosen (also stored in alert.Result).
        /// </summary>
        public DialogResult Show(AlertEventArgs alert)
        {
            if (myUiContext != null && Thread.CurrentThread != myUiThread)
            {
                myUiContext.Send(state => ShowHere(alert), null);
            }
            else
            {
                ShowHere(alert);
            }
            return alert.Result;
        }

        private static void ShowHere(AlertEventArgs alert)
        {
            using (AlertDialog dialog = new AlertDialog(alert))
            {
                alert.Result = dialog.ShowDialog();
            }
        }
    }
}
