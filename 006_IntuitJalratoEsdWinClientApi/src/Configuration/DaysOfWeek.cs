using System;

namespace Intuit.Jalrato.Esd.WinClient.Api.Configuration
{
    /// <summary>
    /// Specifies one or more days of the week.  This enumeration has a <c>FlagsAttribute</c>
    /// attribute. You can use a bitwise operation such as AND, OR, or XOR
    /// to combine the enumeration members.
    /// </summary>
    /// <seealso cref="ApplicationSettings"/>
    [Flags]
    public enum DaysOfWeek
    {
        /// <summary>
        /// Specifies no day.
        /// </summary>
        None = 0,

        /// <summary>
        /// Specifies Sunday.
        /// </summary>
         Sunday = 1,

        /// <summary>
        /// Specifies Monday.
        /// </summary>
        Monday = 2,

        /// <summary>
        /// Specifies Tuesday.
        /// </summary>
        Tuesday = 4,

        /// <summary>
        /// Specifies Wednesday.
        /// </summary>
        Wednesday = 8,

        /// <summary>
        /// Specifies Thursday.
        /// </summary>
        Thursday = 16,

        /// <summary>
        /// Specifies Friday.
        /// </summary>
        Friday = 32,

        /// <summary>
        /// Specifies Saturday.
        /// </summary>
        Saturday = 64,
    };
}
