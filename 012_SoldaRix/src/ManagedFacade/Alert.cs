/*
 * Holds one process-wide alert callback: RegisterAlertPrompt stores the handler in a public static
 * field, replacing any earlier one, and a null argument clears it.
 */
using System.Windows.Forms;

using Intuit.Dalvevik.Wte.Service.Infrastructure;      
using Intuit.Dalvevik.Wte.Service.Experimentation;
using Intuit.Dalvevik.Wte.Service.Reporter;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using ManagedFacade;


namespace ManagedFacade
{
    public class Alert
    {
        public static ShowAlertHandler myShowAlertHandler = null;

        public static void RegisterAlertPrompt(Intuit.Dalvevik.Wte.Service.Reporter.ShowAlertHandler callback)
        {
            myShowAlertHandler = callback;
        }
    }
}
