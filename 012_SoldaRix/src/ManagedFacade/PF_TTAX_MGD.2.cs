using System;
using Intuit.Dalvevik.Wte.Service.Filing;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using TaxEngine;

namespace ManagedFacade
{
    /// <summary>
    /// The filings of the open return, as the engine keeps them in the return ("Filing.&lt;type&gt;").
    /// </summary>
    public partial class TpsFilingServiceImpl
    {
        public event EventHandler<AgencyFilingStatusEventArgs> ReturnFiled;

        public static IFilingService Instance()
        {
            if (myInstance == null)
            {
                myInstance = new TpsFilingServiceImpl();
            }
            return myInstance;
        }

        public virtual AgencyFilingStatus GetAgencyFilings(AgencyFilingsContext context)
        {
            AgencyFilingStatus status = new AgencyFilingStatus();
            foreach (AgencyFilingStatus.AgencyFilingTypes type in Enum.GetValues(typeof(AgencyFilingStatus.AgencyFilingTypes)))
            {
                if (type != AgencyFilingStatus.AgencyFilingTypes.Electronic && HasReportedFirstFiling(type))
                {
                    status.Filings |= type;
                }
            }
            return status;
        }

        /// <summary>
        /// True when an e-file was transmitted, which is what the worksheet records.
        /// </summary>
        public virtual bool HasWorksheetToPrint()
        {
            TaxReturn r = EngineApp.Current.ActiveReturn;
            return r != null && r.Properties.ContainsKey("EFile.Transmitted");
        }

        public virtual bool HasReportedFirstFiling(AgencyFilingStatus.AgencyFilingTypes filingType)
        {
            TaxReturn r = EngineApp.Current.ActiveReturn;
            return r != null && r.Properties.ContainsKey("Filing." + filingType);
        }

        public virtual void ReportFirstFiling(AgencyFilingStatus.AgencyFilingTypes filingType)
        {
            TaxReturn r = EngineApp.Current.ActiveReturn;
            if (r != null && !r.Properties.ContainsKey("Filing." + filingType))
            {
                r.Properties["Filing." + filingType] = DateTime.Now.ToString("o");
                r.Modified = true;
                FireReturnFiled(filingType);
            }
        }

        public virtual void FireReturnFiled(AgencyFilingStatus.AgencyFilingTypes filingType)
        {
            EventHandler<AgencyFilingStatusEventArgs> handler = ReturnFiled;
            TaxReturn r = EngineApp.Current.ActiveReturn;
            if (handler != null)
            {
                handler(this, new AgencyFilingStatusEventArgs(r == null ? null : r.Id, filingType));
            }
        }
    }

    public partial class TransferReturnServiceImpl
    {
        public static ITransferReturnService Instance()
        {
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
            int slash = formField.LastIndexOf('/');
            FormTemplate form = r == null || slash < 0 ? null : r.FindForm(formField.Substring(0, slash));
            int index = form == null ? -1 : form.FieldIndex(formField.Substring(slash + 1));
            return index < 0 ? null : r.GetValue(form.Address, index, 0);
        }
    }
}
