/*
 * Declares an internal Installer subtype that adds no members and inherits all its behavior.
 */
namespace Intuit.Jalrato.Esd.WinClient.Api.Internal.Content
{
	using Intuit.Jalrato.Esd.Core.Specific;
	using Intuit.Jalrato.Esd.WinClient.Api;
	using Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced;

	internal class CustomInstallerPackage : Installer
	{
	}
}
