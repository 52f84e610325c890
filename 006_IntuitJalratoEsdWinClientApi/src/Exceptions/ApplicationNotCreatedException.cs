namespace Intuit.Jalrato.Esd.WinClient.Api.Exceptions
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    /// <summary>
    /// The application cannot be located in the configuration files.
    /// </summary>
    [Serializable]
    public class ApplicationNotCreatedException : BaseException
    {
        /// <summary>
        /// Formatted with the invariant culture, so the message text does not change with the
        /// user's locale. The application id is inserted as given, and a null id leaves an empty
        /// slot rather than failing.
        /// </summary>
        private const string MESSAGE_FORMAT = "The application '{0}' could not be created.";

        /// <summary>
        /// Constructor
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ApplicationNotCreatedException()
        {
        }

        /// <summary>
        /// Constructor used for deserializing a remote exception.
        /// </summary>
        /// <param name="info">
        /// <see cref="SerializationInfo"/>.
        /// </param>
        /// <param name="context">
        /// <see cref="StreamingContext"/>.
        /// </param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected ApplicationNotCreatedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Constructs a new instance of the exception class.
        /// </summary>
        /// <param name="applicationId">
        /// The application id.
        /// </param>
        /// <param name="ex">
        /// The inner exception.
        /// </param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ApplicationNotCreatedException(string applicationId, Exception ex) : base(String.Format(CultureInfo.InvariantCulture, MESSAGE_FORMAT, applicationId), ex)
        {
        }

        /// <summary>
        /// Constructs a new instance of the exception class.
        /// </summary>
        /// <param name="applicationId">
        /// The application id.
        /// </param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ApplicationNotCreatedException(string applicationId) : base(String.Format(CultureInfo.InvariantCulture, MESSAGE_FORMAT, applicationId))
        {
        }
    }
}
