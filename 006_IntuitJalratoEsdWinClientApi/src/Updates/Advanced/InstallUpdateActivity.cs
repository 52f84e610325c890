
namespace Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced
{
    /// <summary>
    /// Represents a install process for updating an application.
    /// </summary>
    public class InstallUpdateActivity : UpdateActivity
    {
        #region Constructors

        /// <summary>
        /// Only the library creates instances; callers read the state through the getters, while
        /// the internal setters update it as the install proceeds.
        /// </summary>
        internal InstallUpdateActivity()
        {
        }

        #endregion

        #region RequiredRestartType

        /// <summary>
        /// Gets the restart type required to successfully complete the install process.
        /// </summary>
        /// <value>A <see cref="RestartType"/> that specifies the type of restart required.</value>
        /// <seealso cref="InstallUpdateActivity"/>
        public RestartType RequiredRestartType
        {
            get { return mRequiredRestartType; }
        }
        /// <summary>
        /// Defaults to the enum's zero value until SetRequiredRestartType is called.
        /// </summary>
        private RestartType mRequiredRestartType;

        /// <summary>
        /// Sets the restart type required to successfully complete the install process.
        /// </summary>
        /// <param name="value">A <see cref="RestartType"/> that specifies the type of restart required.</param>
        internal void SetRequiredRestartType(RestartType value)
        {
            mRequiredRestartType = value;
        }

        #endregion

        #region FallbackMode

        /// <summary>
        /// Gets a value that indicates whether the download is being performed using the fallback
        /// address.
        /// </summary>
        /// <value>
        /// true if the download is being performed using the fallback address;
        /// false if the download is being performed using the primary address.
        /// </value>
        public bool FallbackMode
        {
            get { return mFallbackMode; }
        }
        /// <summary>
        /// False until SetFallbackMode is called, meaning the primary address is in use.
        /// </summary>
        private bool mFallbackMode;

        /// <summary>
        /// Sets a value that indicates whether the download is being performed using the fallback
        /// address.
        /// </summary>
        /// <param name="value">
        /// true if the download is being performed using the fallback address;
        /// false if the download is being performed using the primary address.
        /// </param>
        internal void SetFallbackMode(bool value)
        {
            mFallbackMode = value;
        }

        #endregion

        #region FallbackTrigger
        /// <summary>
        /// The http error code that triggered the fallback mode, or null if <see cref="FallbackMode"/> is false.
        /// </summary>
        public int? FallbackTrigger
        {
            get { return mFallbackTrigger; }
        }
        /// <summary>
        /// This setter does not check FallbackMode, so the caller must keep the trigger null when
        /// FallbackMode is false.
        /// </summary>
        private int? mFallbackTrigger;
        /// <summary>
        /// Sets the FallbackTrigger.
        /// </summary>
        /// <param name="fallbackTrigger">The http error code that triggered the fallback mode.</param>
        internal void SetFallbackTrigger(int? fallbackTrigger)
        {
            mFallbackTrigger = fallbackTrigger;
        }
        #endregion
    }
}
