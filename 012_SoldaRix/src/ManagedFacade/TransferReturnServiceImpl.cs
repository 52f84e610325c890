/*
 * Answers transfer-service questions from the active return. It gives the return's template id as
 * its form set and runs the engine's pending calculations. It also reads one field value addressed
 * as "form/field".
 */
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using TaxEngine;

namespace ManagedFacade
{
    public partial class TransferReturnServiceImpl
    {
        public static ITransferReturnService Instance()
        {
            // Created on the first call and reused afterwards.
            if (myInstance == null)
            {
                myInstance = new TransferReturnServiceImpl();
            }
            return myInstance;
        }

        /// <summary>
        /// The form set of a return is the template it was made from.
        /// </summary>
        public virtual string GetFederalSourceConversionFormsetId(TaxReturnProjectContext context)
        {
            TaxReturn r = EngineApp.Current.ActiveReturn;
            // Null when no return is open.
            return r == null ? null : r.Template.Id;
        }

        public virtual void CompleteCalculations()
        {
            EngineApp.Current.CompleteCalculations();
        }

        /// <summary>
        /// formField is "form/field" (element 0) of the open return.
        /// </summary>
        public virtual string GetFormFieldValue(TaxReturnProjectContext context, string formField)
        {
            TaxReturn r = EngineApp.Current.ActiveReturn;
            // The last slash splits the path, so "A/B/line1" means form "A/B" and field "line1".
            int slash = formField.LastIndexOf('/');
            FormTemplate form = r == null || slash < 0 ? null : r.FindForm(formField.Substring(0, slash));
            int index = form == null ? -1 : form.FieldIndex(formField.Substring(slash + 1));
            // Null when there is no return, no slash, an unknown form or an unknown field.
            return index < 0 ? null : r.GetValue(form.Address, index, 0);
        }
    }
}
