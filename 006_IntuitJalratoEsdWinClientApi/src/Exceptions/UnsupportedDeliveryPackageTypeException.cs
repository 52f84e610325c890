namespace Intuit.Jalrato.Esd.WinClient.Api.Exceptions
{
	using System;
	using System.ComponentModel;
	using System.Globalization;
	using System.Runtime.Serialization;
	using System.Security.Permissions;
	

	/// <summary>
	/// <para>
	/// This exception is thrown when a <see cref="DeliveryPackage"/> is not of the
	/// <see cref="DeliveryPackageType.TopLevelPackage"/> type.
	/// </para>
	/// <para>
	/// This exception usually results from using a newly introduced package type from a
	/// service side that your client doesn't yet know anything about.  Therefore, to avoid
	/// this exception from escaping into your application when using newly introduced
	/// package types from the service, you can catch and ignore this type of exception
	/// in your exception event handlers (<see cref="Application.ExceptionOccurred"/>
	/// or <see cref="RegisteredApplication.ExceptionOccurred"/>).
	/// </para>
	/// <para>
	/// Packages like newly introduced dependency package types should be passed through to
	/// the <see cref="DeliveryPackage.StartDelivery(bool)"/> method regardless of whether this
	/// exception is thrown (as the SDK will know what to do with them at that time).
	/// </para>
	/// </summary>
	[Serializable]
	public class UnsupportedDeliveryPackageTypeException : BaseException
	{
		/// <summary>
		/// The type name is formatted with the invariant culture, so the text does not vary with
		/// the user's locale.
		/// </summary>
		private const string MESSAGE_FORMAT = "Unsupported DeliveryPackageType encountered: '{0}'.";
		
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public UnsupportedDeliveryPackageTypeException()
			: base()
		{
		}
		
		/// <summary>
		/// Required so the exception can be rebuilt after crossing a serialization or app-domain
		/// boundary.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected UnsupportedDeliveryPackageTypeException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
		
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public UnsupportedDeliveryPackageTypeException(string deliveryType)
			: base(String.Format(CultureInfo.InvariantCulture, MESSAGE_FORMAT, deliveryType))
		{
		}
	}
}
