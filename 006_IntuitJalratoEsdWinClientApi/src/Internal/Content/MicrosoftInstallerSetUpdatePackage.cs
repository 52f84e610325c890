/*
 * Wraps a Windows Installer update as a delivery package built from a list of MsiInfo products.
 * GetProductsToInstall is the shared filter: when UseApplicableContentOnly is set it keeps only
 * products whose IsApplicable is true, otherwise it returns the whole list. Install,
 * InstallableContentSizeInBytes and, through it, CalculateTimeEstimate all read that filtered
 * list. FileContent applies the same applicability switch to the base file content.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.Core.Specific.Installation;
using Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced;

namespace Intuit.Jalrato.Esd.WinClient.Api.Internal.Content
{
   /// <summary> Describes a delivery package type that may be used to upgrade Microsoft
   /// Windows applications </summary>
   internal class MicrosoftInstallerSetUpdatePackage : UpdatePackage
   {
       private static ApiLogger mLog = ApiLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

      /// <summary>
      /// Products are installed in the order they were added through AddProduct, because Install
      /// only ever takes the element at index 0.
      /// </summary>
      internal List<MsiInfo> mProducts = new List<MsiInfo>();
      public MicrosoftInstallerSetUpdatePackage() {}

      public override bool IsAdministratorRequiredToInstall
      {
         get
         {
            mLog.Debug("IsAdministratorRequiredToInstall = true (MSI update)");
            // The answer is fixed for every MSI package, whatever products it holds.
            return true;
         }
      }

		/// <summary>
		/// Only the first product that applies gets installed. If none applies, nothing is installed.
		/// </summary>
		public override void Install(bool userSolicited, IWin32Window ownerWindow, out bool userCanceled)
      {
         userCanceled = false;

         List<MsiInfo> products = GetProductsToInstall();
         // An empty list returns with userCanceled still false, so a caller cannot tell "nothing
         // applicable" from a finished install by that flag.
         if(products.Count == 0)
         {
            mLog.Debug("No MSI product to install");
            return;
         }

         var msiInstallProvider = new MsiInstallProvider(GetFilesSubDirectory());
         // Only one product is installed. For example, with three products where only the second
         // and third apply and UseApplicableContentOnly is set, the filtered list is [second,
         // third] and the second is installed.
         msiInstallProvider.Product = products[0];

         DoInstall(msiInstallProvider, userSolicited, ownerWindow, out userCanceled);
      }

      private List<MsiInfo> GetProductsToInstall()
      {
         List<MsiInfo> products;
         if(UseApplicableContentOnly)
         {
            products = new List<MsiInfo>();
            foreach(MsiInfo product in mProducts)
            {
               if(product.IsApplicable)
               {
                  products.Add(product);
               }
            }
         }
         else
         {
            // This returns the field's own list rather than a copy, so a caller that changes the
            // result also changes mProducts.
            products = mProducts;
         }
         return products;
      }

      internal override FileContentData FileContent
      {
         get
         {
            if(UseApplicableContentOnly)
            {
               // The filtering of file content by applicability is delegated to MsiInfo, given the
               // full product list and the unfiltered base content.
               return MsiInfo.GetApplicableContentData(mProducts, base.FileContent);
            }
            else
            {
               return base.FileContent;
            }
         }
         set { base.FileContent = value; }
      }

      public override long InstallableContentSizeInBytes
      {
         get
         {
            List<MsiInfo> products = GetProductsToInstall();

            long size = 0;
            // The size adds up every product the filter keeps, not just the first one that Install
            // uses. For example, two applicable products of 10 MB and 20 MB give 30 MB.
            foreach(MsiInfo product in products)
            {
               size += product.TotalSize;
            }
            return size;
         }
      }

      public override System.Nullable<System.TimeSpan>  CalculateTimeEstimate()
      {
         // The byte count is passed as a double to the base overload, which produces the estimate.
         return CalculateTimeEstimate((double)InstallableContentSizeInBytes);
      }

      internal List<MsiInfo> Products
      {
         get { return mProducts; }
      }

      internal void AddProduct(MsiInfo product)
      {
         mProducts.Add(product);
      }
   }
}
