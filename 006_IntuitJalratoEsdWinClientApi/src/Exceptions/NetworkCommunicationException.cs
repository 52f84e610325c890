namespace Intuit.Jalrato.Esd.WinClient.Api.Exceptions
{
	using System;
	using System.ComponentModel;
	using System.Net;
	using System.Runtime.Serialization;
	using System.Security.Permissions;
	using Intuit.Jalrato.Esd.Core.Specific.Net;
	using Intuit.Jalrato.Map.Features.Reporter;

	/// <summary>
	/// This exception is thrown when there is some sort of exception during any server
	/// communication made by the SDK.
	/// </summary>
	[Serializable]
	public class NetworkCommunicationException : BaseException, IReportErrorOverride
	{
		/// <summary>
		/// Offset added to WebExceptionStatus values to form error codes; it must match between
		/// ErrorCode and the int constructor.
		/// </summary>
		private const int WEB_EXCEPTION_STATUS_ERROR_RANGE_BASE = 42000;
		
		#region Constructors
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public NetworkCommunicationException() : base() { }

		internal NetworkCommunicationException(HttpStatusCode httpStatusCode, string message) : base(message)
		{
			mHttpStatusCode = httpStatusCode;
			// A received HTTP status implies the protocol-level failure status, so both properties
			// are populated.
			mWebExceptionStatus = System.Net.WebExceptionStatus.ProtocolError;
		}

		internal NetworkCommunicationException(WebExceptionStatus webExceptionStatus, string message) : base(message)
		{
			mWebExceptionStatus = webExceptionStatus;
		}

		internal NetworkCommunicationException(int problemReportErrorCode, string message) : base(message)
		{
			// Inverse of the ErrorCode mapping: a reported code of 42007 becomes
			// WebExceptionStatus value 7. The HTTP status code stays null, so ErrorCode falls
			// through to the WebExceptionStatus branch and returns the same 42007.
			mWebExceptionStatus = (WebExceptionStatus)(problemReportErrorCode - WEB_EXCEPTION_STATUS_ERROR_RANGE_BASE);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected NetworkCommunicationException(SerializationInfo info, StreamingContext context)
			: base(info, context) {
			mHttpStatusCode = (HttpStatusCode?)info.GetValue("mHttpStatusCode", typeof(HttpStatusCode?));
			mWebExceptionStatus = (WebExceptionStatus?)info.GetValue("mWebExceptionStatus", typeof(WebExceptionStatus?));
			mUrl = (Uri)info.GetValue("mUrl", typeof(Uri));
			mProxyUri = (Uri)info.GetValue("mProxyUri", typeof(Uri));
			mProxyAuthenticationRealm = (string)info.GetValue("mProxyAuthenticationRealm", typeof(string));
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public NetworkCommunicationException(string message) : base(message) { }

		[EditorBrowsable(EditorBrowsableState.Never)]
		public NetworkCommunicationException(string message, Exception innerException) : base(message, innerException) { }
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public NetworkCommunicationException(string message, HttpException httpException)
			: base(message, httpException)
		{
			// Reading the members dereferences httpException, so a null argument throws here.
			mHttpStatusCode = httpException.HttpStatusCode;
			mWebExceptionStatus = httpException.WebExceptionStatus;
			mUrl = httpException.Url;
			mProxyUri = httpException.ProxyUri;
			mProxyAuthenticationRealm = httpException.ProxyAuthenticationRealm;
		}
		
		#endregion Constructors

		#region Properties
		
		/// <summary>
		/// Gets the <see cref="System.Net.HttpStatusCode"/> value received from a
		/// server if one was received, or null otherwise.
		/// </summary>
		public HttpStatusCode? HttpStatusCode
		{
			get { return mHttpStatusCode; }
		}
		
		/// <summary>
		/// Gets the <see cref="System.Net.WebExceptionStatus"/> value received from a
		/// server if one was received, or null otherwise.
		/// </summary>
		public WebExceptionStatus? WebExceptionStatus
		{
			get { return mWebExceptionStatus; }
		}
		
		/// <summary>
		/// Gets the URI of the target of the HTTP requests or responses that caused this
		/// exception to be thrown.
		/// </summary>
		public Uri Url
		{
			get { return mUrl; }
		}

		/// <summary>
		/// Gets the proxy URI involved with the HTTP requests or responses that caused this
		/// exception to be thrown.
		/// </summary>
		public Uri ProxyUri
		{
			get { return mProxyUri; }
		}

		/// <summary>
		/// Gets the proxy authentication realm, if any, provided by the proxy while interacting
		/// with the SDK which resulted in this exception.
		/// </summary>
		public string ProxyAuthenticationRealm
		{
			get { return mProxyAuthenticationRealm; }
		}
		
		#endregion Properties

		#region Data members
		
		private Uri mUrl;
		private Uri mProxyUri;
		private string mProxyAuthenticationRealm;

		private HttpStatusCode? mHttpStatusCode = null;
		private WebExceptionStatus? mWebExceptionStatus = null;
		#endregion Data members

		[EditorBrowsable(EditorBrowsableState.Never)]
		[System.Security.Permissions.SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The key names here must match the ones read by the serialization constructor, or the
			// values come back null after a round trip.
			info.AddValue("mHttpStatusCode", mHttpStatusCode);
			info.AddValue("mWebExceptionStatus", mWebExceptionStatus);
			info.AddValue("mUrl", mUrl);
			info.AddValue("mProxyUri", mProxyUri);
			info.AddValue("mProxyAuthenticationRealm", mProxyAuthenticationRealm);
			base.GetObjectData(info, context);
		}

		#region IReportErrorOverride Implementation
		
		bool IReportErrorOverride.Handled
		{
			// Always claims the error as handled; the setter ignores any attempt to change this.
			get { return true; }
			set { }
		}

		string IReportErrorOverride.ProductName { get; set; }
		string IReportErrorOverride.Release { get; set; }
		string IReportErrorOverride.SubProductName { get; set; }
		string IReportErrorOverride.Version { get; set; }

		int IReportErrorOverride.ErrorCode
		{
			get 
			{
				// The HTTP status wins over WebExceptionStatus. Constructors that take an
				// HttpStatusCode also set ProtocolError, so that status is never reported when a
				// status code exists.
				if (mHttpStatusCode != null)
				{
					return (int)mHttpStatusCode;
				}
				else if (mWebExceptionStatus != null)
				{
					// Offsetting by 42000 keeps WebExceptionStatus codes apart from HTTP status
					// codes: for example, status value 2 is reported as 42002.
					return (WEB_EXCEPTION_STATUS_ERROR_RANGE_BASE + (int)mWebExceptionStatus);
				}
				// Zero is reported only when neither a status code nor a WebExceptionStatus was
				// set, as with the message-only constructors.
				return 0;
			}
			set { }
		}
		
		#endregion IReportErrorOverride Implementation
	}
}
