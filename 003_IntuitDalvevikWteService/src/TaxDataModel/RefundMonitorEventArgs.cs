using System;
using System.Collections.Generic;
namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{

  ///<summary>
  /// Holder class for containing an AFN of the template along with a bool value that says whether its Federal or not.
  /// This gives the Host a lot of control on what to display.
  /// Please refer to the Refund Monitor Brief for more information
  /// </summary>

  /// <summary>
  /// This class contains the information for the refund monitor.
  /// </summary>
  public class RefundMonitorEventArgs : System.EventArgs
  {
    /// Container for the refund monitor entries
    private IList<RefundMonitorEntry> myRefundMonitorList;

    /// <summary>
    /// Initializes an empty refund monitor list.
    /// </summary>
    public RefundMonitorEventArgs()
    {
      // Starts as an empty list; an event with no entries means nothing is shown rather than a
      // null list.
      myRefundMonitorList = new List<RefundMonitorEntry>();
    }


    /// <summary>
    /// Container for the Refundmonitor list.
    /// </summary>
    public IList<RefundMonitorEntry> RefundMonitorList
    {
      get
      {
        return myRefundMonitorList;
      }

      set
      {
        myRefundMonitorList = value;
      }
    }
  }


  /// <summary>
  /// Refund monitor fields.
  /// </summary>
  public class RefundMonitorEntry
  {
    /// Variable to hold the IsFederal bool.
    private bool myIsFederal;

    /// Variable to hold the IsResidentState bool.
    private bool myIsResidentState;

    /// Variable to hold the isTaxDue variable.
    private bool myIsTaxDue;

    /// Variable to hold the isPartOfReturn value.
    private bool myIsPartOfReturn;

    /// Variable to hold the myIsResetMonitor value.
    private bool myIsResetMonitor;

    /// Variable to hold the data for template id.
    private string myTemplateId = string.Empty;

    /// Variable to hold the data for copy.
    private string myCopyId = string.Empty;

    /// Variable to hold the data for Description.
    private string myDescription = string.Empty;

    /// Variable to hold the data for amount.
    private string myAmount = string.Empty;

    /// Variable to hold the data for postal code.
    private string myPostalCode = string.Empty;

    /// Variable to hold the MCT code for taxform.
    private string myMctCode = string.Empty;

    /// Variable to hold the TaxSummary content for taxform.
    private string myTaxSummary = string.Empty;

    /// <summary>
    /// Parameterised constructor.
    /// </summary>
    /// <param name="userIsFederal">is Federal</param>
    /// <param name="userIsResident">Is Resident state.</param>
    /// <param name="userTemplateId">Template id value</param>
    /// <param name="userCopyId">Copy id value</param>
    /// <param name="userDescription">User description</param>
    /// <param name="userAmount">amount.</param>
    /// <param name="userPostalCode">post code</param>
    /// <param name="userIsTaxDue">Istax due</param>
    /// <param name="userIsPartOfReturn">isPart of return</param>
    /// <param name="userIsResetMonitor">isReset monitor</param>
    /// <param name="userMctCode">Mct code</param>
    /// <param name="taxSummaryContent">Tax Summary Content</param>
    public RefundMonitorEntry(bool userIsFederal, bool userIsResident, string userTemplateId, string userCopyId, string userDescription
      , string userAmount, string userPostalCode, bool userIsTaxDue, bool userIsPartOfReturn, bool userIsResetMonitor, string userMctCode, string taxSummaryContent)
    {
      // All twelve values are stored without checks; a null string argument replaces the
      // empty-string default of that field.
      this.IsFederal = userIsFederal;
      this.IsResidentState = userIsResident;
      this.TemplateId = userTemplateId;
      this.CopyId = userCopyId;
      this.Description = userDescription;
      // Amount stays a string, so formatting such as currency signs or separators passes through
      // unchanged.
      this.Amount = userAmount;
      this.PostalCode = userPostalCode;
      // IsTaxDue and IsFederal are separate flags; one entry can be, for example, a state entry
      // with tax due, with IsFederal false and IsTaxDue true.
      this.IsTaxDue = userIsTaxDue;
      this.IsPartOfReturn = userIsPartOfReturn;
      // Stored per entry, so the host learns from each entry whether that monitor should be reset.
      this.IsResetMonitor = userIsResetMonitor;
      this.MctCode = userMctCode;
      this.TaxSummary = taxSummaryContent;
    }

    /// <summary>
    /// Public accessor for IsFederal value
    /// </summary>
    public bool IsFederal
    {
      get
      {
        return myIsFederal;
      }

      set
      {
        myIsFederal = value;
      }
    }

    /// <summary>
    /// Public accessor for IsResidentState value.
    /// </summary>
    public bool IsResidentState
    {
      get
      {
        return myIsResidentState;
      }

      set
      {
        myIsResidentState = value;
      }
    }

    /// <summary>
    /// Public accessor for TemplateId value
    /// </summary>
    public string TemplateId
    {
      get
      {
        return myTemplateId;
      }

      set
      {
        myTemplateId = value;
      }
    }

    /// <summary>
    /// Public accessor for the CopyId value
    /// </summary>
    public string CopyId
    {
      get
      {
        return myCopyId;
      }

      set
      {
        myCopyId = value;
      }
    }

    /// <summary>
    /// Public accessor for the Description value.
    /// </summary>
    public string Description
    {
      get
      {
        return myDescription;
      }

      set
      {
        myDescription = value;
      }
    }

    /// <summary>
    /// Public accessor for the Amount value.
    /// </summary>
    public string Amount
    {
      get
      {
        return myAmount;
      }

      set
      {
        myAmount = value;
      }
    }

    /// <summary>
    /// Public accessor for the IsTaxDue.
    /// </summary>
    public bool IsTaxDue
    {
      get
      {
        return myIsTaxDue;
      }

      set
      {
        myIsTaxDue = value;
      }
    }

    /// <summary>
    /// Public accessor for the PostalCode.
    /// </summary>
    public string PostalCode
    {
      get
      {
        return myPostalCode;
      }

      set
      {
        myPostalCode = value;
      }
    }

    /// <summary>
    /// Public accessor for the IsPartOfReturn.
    /// </summary>
    public bool IsPartOfReturn
    {
      get
      {
        return myIsPartOfReturn;
      }

      set
      {
        myIsPartOfReturn = value;
      }
    }

    /// <summary>
    /// Public accessor for the IsResetMonitor.
    /// </summary>
    public bool IsResetMonitor
    {
      get
      {
        return myIsResetMonitor;
      }

      set
      {
        myIsResetMonitor = value;
      }
    }

    /// <summary>
    /// Public accessor for the MctCode.
    /// </summary>
    public string MctCode
    {
      get
      {
        return myMctCode;
      }

      set
      {
        myMctCode = value;
      }
    }

    /// <summary>
    /// Public accessor fot the TaxSummary.
    /// </summary>
    public string TaxSummary
    {
      get
      {
        return myTaxSummary;
      }

      set
      {
        myTaxSummary = value;
      }
    }
  }
}
