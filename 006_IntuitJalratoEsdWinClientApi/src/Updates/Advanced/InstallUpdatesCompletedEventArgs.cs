using System;
using System.ComponentModel;

namespace Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced {
	/// <summary>
	/// Provides event information about the InstallUpdatesCompleted event.
	/// </summary>
	public class InstallUpdatesCompletedEventArgs : AsyncCompletedEventArgs {
		#region Constructors (1)
		/// <summary>
		/// The user state passed to the base is always null, which matches the hidden UserState
		/// below.
		/// </summary>
		internal InstallUpdatesCompletedEventArgs(Exception error,
			bool canceled, RestartType requiredRestartType, bool retryable)
			: base(error, canceled, null) {
			mRequiredRestartType = requiredRestartType;
			mretryable = retryable;
		}
		#endregion

		#region Methods (3)

		// Public Methods (3) 
		/// <summary>
		/// Traverse the RestartType as minimal as Shutdown, therefore up to Reboot. 
		/// If PromptUser then this should stay the same because that escalates to reboot.
		/// </summary>
		public RestartType RequiredRestartType {
			get {
				return mRequiredRestartType;
			}
		}

		/// <summary>
		/// It would be nice to know if the retryable and if you were trying to apply updates 
		/// to a specific app ID and you could not, there would be some exceptions that occur
		/// that state reboot is required and others that state a reboot is not required, but what was
		/// the default behavior?  This property allows you to do your own access and evaluate if you have
		/// more information available than ESD does.
		/// Note: You may be able to rerun the updates if you set the FilterKeySection, 
		/// or use UninstallerOnly = True mode.
		/// Warning: If retryable = true, hiding the delivered esd dialogs so that the developer
		/// and they own the interface may still not be enough to prevent the end-user from receiving
		/// failure messages.
		/// </summary>
		public bool Retryable {
			get { return mretryable; }
		}

		/// <summary>
		/// This member overrides the method of the same name on the base class so
		/// that serialization tools would not break.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		new public object UserState {
			get {
				// This hides the base member rather than overriding it. Through a variable typed
				// as AsyncCompletedEventArgs the base value is still read, and that value is null
				// as well.
				return null;
			}
		}
		#endregion

		#region Fields (2)
		private RestartType mRequiredRestartType;
		private bool mretryable;
		#endregion
	}
}
