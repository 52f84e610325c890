using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace Intuit.Jalrato.Esd.WinClient.Api.Exceptions
{
    /// <summary>
    /// Required configuration entry missing exception.  This exception is thrown
    /// when the user attempt to construct an instance of <see cref="Intuit.Jalrato.Esd.WinClient.Api.Content.DeliveryPackageDescriptor"/>,
    /// <see cref="ComponentDescriptor"/> or other configuration-related class that
    /// does not contain all required values in its initial content.  This problem
    /// can be addressed by including the required values when constructing the
    /// configuration instance.
    /// </summary>
    [Serializable]
    public class RequiredConfigEntryMissingException : BaseException
    {
        /// <summary>
        /// {0} is filled with the entry name using the invariant culture, so the text does not
        /// change with the thread culture. A null name leaves an empty quoted value.
        /// </summary>
        private const string MESSAGE_FORMAT = "The required value '{0}' is missing from the application configuration file.";

        #region Constructors

        /// <summary>
        /// This constructor is required for serialization compatibility, but should
        /// never be used directly.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RequiredConfigEntryMissingException() 
        { 
        }

        /// <summary>
        /// Initializes a new instance naming the missing configuration entry.
        /// </summary>
        /// <param name="entryName">The key for any missing values.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RequiredConfigEntryMissingException(string entryName) : base(String.Format(CultureInfo.InvariantCulture, MESSAGE_FORMAT, entryName)) { }

        /// <summary>
        /// This constructor is required for serialization compatibility, but should
        /// never be used directly.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected RequiredConfigEntryMissingException(SerializationInfo info, StreamingContext context) : base(info, context) { }
        #endregion

        /// <summary>
        /// This method is required for serialization compatibility, but should never
        /// be used directly.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // No extra fields are written because this class adds no state beyond the base
            // exception.
            base.GetObjectData(info, context);
        }
    }
}
