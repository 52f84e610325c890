using Intuit.Jalrato.Esd.Core.Portable.Exceptions;

namespace Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced
{
   /// <summary>
   /// CheckForUpdatesActivity represents a class containing information
   /// about an update check activity instance.
   /// </summary>
   public class CheckForUpdatesActivity : UpdateActivity
   {
      internal CheckForUpdatesActivity()
      {
      }

      /// <summary>
      /// An update check has no single package to point to. DataConverter relies on this and never
      /// reads the property for check activities.
      /// </summary>
      public override UpdatePackage UpdatePackage
      {
         get { throw new EsdNotImplementedException(); }
      }

      public override MicrosoftPatchInfo MicrosoftPatchInfo
      {
         get { throw new EsdNotImplementedException(); }
      }
   }
}
