/*
 * Declares an internal update package type that adds nothing to UpdatePackage.
 */
using Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced;

namespace Intuit.Jalrato.Esd.WinClient.Api.Internal.Content
{
   internal class CustomInstallerUpdatePackage : UpdatePackage
   {
   }
}
