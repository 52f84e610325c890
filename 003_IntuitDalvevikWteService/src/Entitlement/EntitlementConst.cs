using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Schema;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Reporter;
using Microsoft.Win32;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
  /// <summary>
  /// Entitlement constants
  /// </summary>
  public class EntitlementConst
  {
    /// <summary>
    /// GeneratedGuid
    /// </summary>
    public const string GeneratedGuid = "Intuit.Dalvevik.Wte.Service.Entitlement.GeneratedGuid";

    /// <summary>
    /// PriceUpdated
    /// </summary>
    public const string PriceUpdated = "Intuit.Dalvevik.Wte.Service.Entitlement.PriceUpdated";

    /// <summary>
    /// RegFolderKey
    /// </summary>
    public const string RegFolderKey = "UninstallInfo.RegFolder";

    /// <summary>
    /// PayPhoneDefault
    /// </summary>
    public const string PayPhoneDefault = "ReferenceStrings.PayPhoneDefault";

    /// <summary>
    /// PayPhoneAuditDefense
    /// </summary>
    public const string PayPhoneAuditDefense = "ReferenceStrings.PayPhoneAuditDefense";

    /// <summary>
    /// PayPhoneProductUpgrade
    /// </summary>
    public const string PayPhoneProductUpgrade = "ReferenceStrings.PayPhoneProductUpgrade";

    /// <summary>
    /// PayPhoneTrialVersion
    /// </summary>
    public const string PayPhoneTrialVersion = "ReferenceStrings.PayPhoneTrialVersion";

    /// <summary>
    /// PayPhoneTrialVersionDiscount
    /// </summary>
    public const string PayPhoneTrialVersionDiscount = "ReferenceStrings.PayPhoneTrialVersionDiscount";

    /// <summary>
    /// PayPhoneTrialVersionHBandBiz
    /// </summary>
    public const string PayPhoneTrialVersionHBandBiz = "ReferenceStrings.PayPhoneTrialVersionHBandBiz";

    /// <summary>
    /// PayPhonePrep
    /// </summary>
    public const string PayPhonePrep = "ReferenceStrings.PayPhonePrep";

    /// <summary>
    /// PriorityCodePath
    /// </summary>
    public const string PriorityCodePath = @"Software\Intuit\";

    /// <summary>
    /// PriorityCodeKey
    /// </summary>
    public const string PriorityCodeKey = "PriorityCode";

    /// <summary>
    /// Returns the entitled build states of the service
    /// </summary>
    public const string EntitlementServiceEntitledStates = "Intuit.Dalvevik.Wte.Service.Entitlement.IEntitlementServiceEntitledStates";

    /// <summary>
    /// State to hold value for setting the file upgrade status.
    /// </summary>
    public const string EntitlementServiceUpgradeNotification = "Intuit.Dalvevik.Wte.Service.Entitlement.IEntitlementServiceUpgradeNotification";

    /// <summary>
    /// provides the value for the map
    /// </summary>
    public const string EntitlementServiceGetMapValue = "Intuit.Dalvevik.Wte.Service.Entitlement.IEntitlementServiceGetMapValue";

    /// <summary>
    /// EntitlementService
    /// </summary>
    public const string EntitlementService = "Intuit.Dalvevik.Wte.Service.Entitlement.IEntitlementService";
  }
}
