/*
 * Tracks which kinds of filing the active return has had, using marker properties named
 * "Filing.<type>" whose value is the time of the first report. ReportFirstFiling writes a marker
 * only once per type, flags the return as modified and raises ReturnFiled. GetAgencyFilings ORs
 * together the types that have markers, leaving out Electronic. With no return open, every query
 * answers false or empty and reports do nothing.
 */
using System;
using Intuit.Dalvevik.Wte.Service.Filing;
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
            // Created on the first call and reused afterwards.
            if (myInstance == null)
            {
                myInstance = new TpsFilingServiceImpl();
            }
            return myInstance;
        }

        public virtual AgencyFilingStatus GetAgencyFilings(AgencyFilingsContext context)
        {
            AgencyFilingStatus status = new AgencyFilingStatus();
            // Every value of the enum is checked; Electronic is skipped even if its marker is
            // present.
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
            // The key uses the enum value's name, as ReportFirstFiling writes it.
            return r != null && r.Properties.ContainsKey("Filing." + filingType);
        }

        public virtual void ReportFirstFiling(AgencyFilingStatus.AgencyFilingTypes filingType)
        {
            TaxReturn r = EngineApp.Current.ActiveReturn;
            // A second report of the same type changes nothing and raises no event.
            if (r != null && !r.Properties.ContainsKey("Filing." + filingType))
            {
                // Round-trip ("o") format of the local time.
                r.Properties["Filing." + filingType] = DateTime.Now.ToString("o");
                r.Modified = true;
                FireReturnFiled(filingType);
            }
        }

        public virtual void FireReturnFiled(AgencyFilingStatus.AgencyFilingTypes filingType)
        {
            // Copied to a local so the handler cannot become null between the check and the call.
            EventHandler<AgencyFilingStatusEventArgs> handler = ReturnFiled;
            TaxReturn r = EngineApp.Current.ActiveReturn;
            if (handler != null)
            {
                // The return id is null when no return is open.
                handler(this, new AgencyFilingStatusEventArgs(r == null ? null : r.Id, filingType));
            }
        }
    }
}
