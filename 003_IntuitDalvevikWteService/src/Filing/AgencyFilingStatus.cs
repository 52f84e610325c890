using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.Filing
{
   /// <summary>
   /// This Class will describe the status for the current return filings to agencies.
   /// 
   /// If any item is not specified or not true then the feature is not available.
   /// </summary>
   public class AgencyFilingStatus
   {
      /// <summary>
      /// Backs CanElectronically, which reads as whether electronic filing is supported.
      /// </summary>
      bool myEfSupported;

      public bool CanElectronically
      {
         get { return this.myEfSupported; }
         set { this.myEfSupported = value; }
      }

      bool myExtensionMode;
      public bool ExtensionMode
      {
         get { return this.myExtensionMode; }
         set { this.myExtensionMode = value; }
      }

     
      /// <summary>
      /// Flags, so filing types combine; Electronic covers Transmitted, Rejected and Accepted (2 +
      /// 4 + 8 = 14). To test for any of them use (Filings &amp; Electronic) != 0, since
      /// HasFlag(Electronic) needs all three.
      /// </summary>
      [Flags]
      public enum AgencyFilingTypes
      {
         None = 0, 
         Printed = 1, 
         ElectronicTransmitted= 2, 
         ElectronicRejected = 4, 
         ElectronicAccepted = 8,
         /// <summary>
         /// This value is summation of EF types
         /// </summary>
         Electronic = 2 + 4 + 8,
         FIR1040 = 16,
         FIR1120 = 32,
         FIR1120S = 64,
         /// <summary>
         /// No filing type: resets the first reported filing.
         /// </summary>
         Invalid = 128,
         IRSEFile = 256,
         IRSPrintFile = 512,
         StateEFile = 1024,
         StatePrint = 2048,
         StatePrintFile = 4096
      }

      AgencyFilingTypes myFilings;
      

      public AgencyFilingTypes Filings
      {
         get { return this.myFilings; }
         set { this.myFilings = value; }
      }

      /// <summary>
      /// Status for each group copy, nested with the same type; it starts empty, not null.
      /// </summary>
      IDictionary<GroupCopy, AgencyFilingStatus> myGroupCopyStatus = new Dictionary<GroupCopy,AgencyFilingStatus>();

      public IDictionary<GroupCopy, AgencyFilingStatus> GroupCopyStatus
      {
         get { return this.myGroupCopyStatus; }
         set { this.myGroupCopyStatus = value; }
      }
   }
}
