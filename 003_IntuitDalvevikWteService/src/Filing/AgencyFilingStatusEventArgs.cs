using System;

namespace Intuit.Dalvevik.Wte.Service.Filing
{
   /// <summary>
   /// This class will represent event args when agencies are filed.  Currently this only can be filed state at a time but need for federal could come up in future
   /// so as long as the agency id is indicated - we are fine.
   /// </summary>
   public class AgencyFilingStatusEventArgs : EventArgs
   {
      /// <summary>
      /// Initializes the agency filings status
      /// </summary>
      /// <param name="projectId">project  which has filing reported</param>
      /// <param name="filings">filings enumeration state filed the dor for first time status</param>
      public AgencyFilingStatusEventArgs(string projectId, AgencyFilingStatus.AgencyFilingTypes filings)
      {
         // Only the project id and the filing flags are recorded; the project is not looked up
         // here.
         this.TaxReturnProjectId = projectId;
         this.Filings = filings;
      }
      public AgencyFilingStatus.AgencyFilingTypes Filings { get; set; }

      public string TaxReturnProjectId { get; set; }
   }
}
