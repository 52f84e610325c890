using System;
namespace Intuit.Dalvevik.Wte.Service.Entitlement
{

    /// <summary>
    /// Entitlement Prep Type.
    /// </summary>
    public enum PrepType
    {
        /// <summary>
        /// Print.
        /// </summary>
        print,

        /// <summary>
        /// EFile.
        /// </summary>
        efile,

        /// <summary>
        /// Unknown
        /// </summary>
        unkown
    }
}
