/*
 * Converts internal restart types to the public enum by case-insensitive name match.
 */
using System;
using Intuit.Jalrato.Esd.Core.Specific.Installation;

namespace Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced
{
    internal class RestartTypeConverter
    {
        public static RestartType FromRestartTypeInternal(RestartTypeInternal restartTypeInternal)
        {
            // A value with no name in RestartTypeInternal, or with no matching RestartType member,
            // makes Enum.Parse throw.
            return (RestartType)Enum.Parse(typeof (RestartType), Enum.GetName(typeof(RestartTypeInternal), restartTypeInternal), true);
        }
    }
}
