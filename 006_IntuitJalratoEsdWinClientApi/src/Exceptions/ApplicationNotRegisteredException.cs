/*
 * Defines an exception whose message names the application ID it was given, formatted with the
 * invariant culture so the text is the same on every locale; the serialization constructor hands
 * stored state to BaseException unchanged.
 */
namespace Intuit.Jalrato.Esd.WinClient.Api.Exceptions
{
	using System;
	using System.ComponentModel;
	using System.Runtime.Serialization;

	/// <summary>
	/// This exception is thrown when a bad application ID is passed to
	/// <see cref="ESD.RegisterApplication"/> or one of its related methods.
	/// </summary>
	[Serializable]
	public class ApplicationNotRegisteredException : BaseException
	{
		/// <summary>
		/// Both ID-taking constructors fill {0} with applicationId; a null ID formats as empty,
		/// giving "The application '' is not registered."
		/// </summary>
		private const string MESSAGE_FORMAT = "The application '{0}' is not registered.";
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ApplicationNotRegisteredException()
			: base()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected ApplicationNotRegisteredException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public ApplicationNotRegisteredException(string applicationId, Exception ex)
			: base(String.Format(System.Globalization.CultureInfo.InvariantCulture, MESSAGE_FORMAT, applicationId), ex)
		{
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public ApplicationNotRegisteredException(string applicationId)
			: base(String.Format(System.Globalization.CultureInfo.InvariantCulture, MESSAGE_FORMAT, applicationId))
		{
		}
	}
}
