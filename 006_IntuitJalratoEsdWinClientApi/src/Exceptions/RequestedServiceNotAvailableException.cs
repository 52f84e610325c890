namespace Intuit.Jalrato.Esd.WinClient.Api.Exceptions
{
	using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

	/// <summary>
	/// The requested service is not available.
	/// </summary>
	/// <remarks>
	/// This exception is an expected exception for when the requested service already exists
	/// i.e. for a task that has already been executed. The service is considered unavailable.
	/// </remarks>
	[Serializable]
	public class RequestedServiceNotAvailableException : BaseException
	{
        /// <summary>
        /// Constructor
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RequestedServiceNotAvailableException() : base("The requested service is not available")
        {
        }
		
        /// <summary>
        /// Constructor
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RequestedServiceNotAvailableException(string message) : base(message)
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
		protected RequestedServiceNotAvailableException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>
		/// When overridden in a derived class, sets the <see cref="SerializationInfo"/> with 
		/// information about the exception.
		/// </summary>
		/// <param name="info">
		/// The <see cref="SerializationInfo"/> that holds the serialized 
		/// object data about the exception being thrown.
		/// </param>
		/// <param name="context">
		/// The <see cref="StreamingContext"/> that contains contextual information 
		/// about the source or destination.
		/// </param>
        [EditorBrowsable(EditorBrowsableState.Never)]
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// This only defers to the base implementation. It is kept so the serialization
			// permission demand on this override applies whenever the exception is serialized.
			base.GetObjectData(info, context);
		}
	}
}
