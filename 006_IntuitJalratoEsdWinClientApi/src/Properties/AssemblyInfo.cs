using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Intuit.Jalrato.Esd.WinClient.Application.Update")]
[assembly: InternalsVisibleTo("Intuit.Jalrato.Esd.WinClient.Application.ConfigUXv2")]
[assembly: InternalsVisibleTo("Api.Tests")]
