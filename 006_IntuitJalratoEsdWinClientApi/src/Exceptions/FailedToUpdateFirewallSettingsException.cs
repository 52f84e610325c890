/*
 * Exception raised when firewall settings cannot be updated. It derives from BaseException, so the
 * catch blocks across this API rethrow it unchanged instead of wrapping it in a GeneralException.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Intuit.Jalrato.Esd.WinClient.Api.Exceptions
{
    [Serializable()]
    public class FailedToUpdateFirewallSettingsException: BaseException
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        public FailedToUpdateFirewallSettingsException(string message, Exception innerException) : base (message, innerException) {}

        [EditorBrowsable(EditorBrowsableState.Never)]
        public FailedToUpdateFirewallSettingsException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Gets additional information about this exception.
        /// </summary>
        /// <param name="info">The SerializationInfo object.</param>
        /// <param name="context">The StreamingContext object.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
        override public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // This type adds no fields of its own, so serialization is left entirely to the base
            // class.
            base.GetObjectData(info, context);
        }
    }
}
