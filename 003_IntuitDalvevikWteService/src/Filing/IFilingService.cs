using System;
using Intuit.Dalvevik.Wte.Service.Filing;

namespace Intuit.Dalvevik.Wte.Service.Filing{

   /// <summary>
   /// This class is to be implemented by recognized clients that can retrieve filing status' about the current return.
   /// </summary>
   public interface IFilingService
   {
      /// <summary>
      /// Returns the filing status of the return's agencies for the given context.
      /// </summary>
      AgencyFilingStatus GetAgencyFilings(AgencyFilingsContext context);

      #region Return Filed Tracking Methods.

      /// <summary>
      /// Determines if a Advanced Express Worksheet is available to print to the printer.
      /// </summary>
      /// <returns>True if at least 1 transaction to print.</returns>
      bool HasWorksheetToPrint();

      /// <summary>
      /// Indicates if the filing type has been reported for this return.
      /// </summary>
      /// <param name="filingType">filing type</param>
      /// <returns>True if the filing once reported</returns>
      bool HasReportedFirstFiling(AgencyFilingStatus.AgencyFilingTypes filingType);

      /// <summary>
      /// Reports the return has been filed.
      /// </summary>
      /// <param name="filingType">the type of filing</param>
      void ReportFirstFiling(AgencyFilingStatus.AgencyFilingTypes filingType);

      /// <summary>
      /// event that fires after filing has reported
      /// </summary>
      event EventHandler<AgencyFilingStatusEventArgs> ReturnFiled;

      /// <summary>
      /// Fires the return filed event.
      /// </summary>
      /// <param name="filingType">the type of filing which was reported</param>
      void FireReturnFiled(AgencyFilingStatus.AgencyFilingTypes filingType);

      #endregion

   }
}
