using Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced;

namespace Intuit.Jalrato.Esd.WinClient.Api.Internal.Content
{
   /// <summary>
   /// FolderSync set package which wraps FolderSync details
   /// </summary>
   internal class FolderSyncSetPackage : Installer, IFolderSyncSet
   {
   }
}
