namespace Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced
{
	using System.ComponentModel;

	/// <summary>
	/// Defines the base class for all update activity versions, including warnings and errors.
	/// </summary>
	public abstract class UpdateActivity : ActivityBase
	{
		private UpdatePackage mUpdatePackage;
		private MicrosoftPatchInfo mMicrosoftPatchInfo;
		private bool mUserSolicited;

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected UpdateActivity()
			: base()
		{
		}

		/// <summary>
		/// Gets the <see cref="ESD.WinClient.Api.UpdatePackage"/> object associated with this version.
		/// </summary>
		public virtual UpdatePackage UpdatePackage
		{
			get { return mUpdatePackage; }
		}

		/// <summary>
		/// Internal, so the package can be attached only from within the SDK; consumers see a
		/// read-only property.
		/// </summary>
		internal void SetUpdatePackage(UpdatePackage value)
		{
			mUpdatePackage = value;
		}

		/// <summary>
		/// When <see cref="SuperType"/> = <see cref="ActivityBase.ActivityType.Microsoft"/>, contains
		/// Microsoft Patch Information (KB number, release date, and KB description) for process/activity
		/// metrics.  If <see cref="SuperType"/> != <see cref="ActivityBase.ActivityType.Microsoft"/>, this
		/// property's value will always be null.
		/// </summary>
		public virtual MicrosoftPatchInfo MicrosoftPatchInfo
		{
			get { return mMicrosoftPatchInfo; }
		}

		/// <summary>
		/// It stays null unless the SDK sets it, which matches the documented null for
		/// non-Microsoft activities.
		/// </summary>
		internal void SetMicrosoftPatchInfo(MicrosoftPatchInfo value)
		{
			mMicrosoftPatchInfo = value;
		}

		/// <summary>
		/// Internal flag with no effect inside this class; it stays false until it is set.
		/// </summary>
		internal bool UserSolicited
		{
			get { return mUserSolicited; }
			set { mUserSolicited = value; }
		}
	}
}
