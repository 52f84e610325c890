/*
 * Reports that a component is not registered under an application, building its message from the
 * two ids in the invariant culture. The settings code throws it when the registration check fails.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Esd.WinClient.Api.Exceptions
{
    [Serializable]
    public class ComponentNotRegisteredException : BaseException
    {
        /// <summary>
        /// The placeholders appear in reverse order in the text: {0} is the application id and {1}
        /// is the component id. So ('App1', 'CompA') gives "The component 'CompA' of application
        /// 'App1' is not registered."
        /// </summary>
        const string MESSAGE_FORMAT = "The component '{1}' of application '{0}' is not registered.";
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ComponentNotRegisteredException()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public ComponentNotRegisteredException(string message)
            : base(message)
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected ComponentNotRegisteredException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ComponentNotRegisteredException(string applicationId, string componentId,
            Exception innerException)
            : base(string.Format(CultureInfo.InvariantCulture, MESSAGE_FORMAT,
                applicationId, componentId), innerException)
        {
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ComponentNotRegisteredException(string applicationId, string componentId)
            : base(string.Format(CultureInfo.InvariantCulture, MESSAGE_FORMAT,
                applicationId, componentId))
        {
        }
    }
}
