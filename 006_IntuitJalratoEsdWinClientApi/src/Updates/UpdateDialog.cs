using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Core.Portable.Logging;
using Intuit.Jalrato.Esd.Core.Specific.RestartManager;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.UX;
using Intuit.Jalrato.Map.Features.Metrix;
using Intuit.Jalrato.Esd.WinClient.Api.Exceptions;

namespace Intuit.Jalrato.Esd.WinClient.Api.Updates
{
    #region Public Classes

    /// <summary>
    /// This class is the interface between your application and the Electronic Software Distribution's Updates Dialog.
    /// </summary>
    public class UpdateDialog : BaseDialog
    {
        #region Constructors

        /// <summary>
        /// Creates an instance of the EsdUpdateDialog class without having to call new.
        /// This is the only way to instantiate an instance of this class and should always
        /// be done in an application that implements ESD so that this will work properly when
        /// running from com or running a test process on the .Net Framework 2.0.
        /// </summary>
        /// <param name="applicationId">
        /// Sample: "PROAPP"  The id AND name (by default) of the application as defined in your MAP Live Server.
        /// You should have this already if you have implemented other web services with your application.
        /// If you did not get an application id, you should have gotten a Configuration file, the ESD.xsd from us.
        /// This file would have the application id(s) in this format: 
        /// 		  <applicationId name="YourAppName">654</applicationId>
        /// Or
        /// 		  <applicationId name="YourAppName">DEU</applicationId>
        /// The name attribute of the applicationId element should match what the user sees in the MAP Bar/ESD Dialog.
        /// If you need to please a different value in the MAP Bar, you can construct this dialog in a couple of other ways
        /// that allow you to set that value.
        /// 
        /// If you are not using id from the XML, you should let us know what you are assigning as the ApplicationID in order
        /// to get a proper configuration and data file on the server.
        /// </param>
        private UpdateDialog(string applicationId) : base(applicationId, new UXUpdateDialogData())
        {
            // Both handlers are attached once, in the constructor, and never detached. The UX data
            // object therefore holds a reference to this dialog for as long as that object is
            // alive.
            UXUpdateDialogData.CustomMessageNavigated += OnCustomMessageNavigated;
            // The UX data object raises this event, and OnUpdateInitiating relays it to the public
            // UpdateInitiating subscribers. Without this subscription, callers could never cancel
            // before the UI appears.
            UXUpdateDialogData.UpdateInitiating += OnUpdateInitiating;
        }

        /// <summary>
        /// The constructor is private, so this factory is the only way to build the dialog. Each
        /// call gets a fresh UXUpdateDialogData passed to the base constructor.
        /// </summary>
        internal static UpdateDialog CreateInstance(string applicationId)
        {
            return new UpdateDialog(applicationId);
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// This provides an interface to the UX side of this dialog which the rest of this interface is built upon.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected UXUpdateDialogData UXUpdateDialogData => (UXUpdateDialogData)DialogData;

        /// <summary>
        /// Instead of just the regular updates, install just the critical updates that need to be applied to the product.
        /// If you keep the user interface available, you can use HideCriticalUpdateLabel and OnlyShowUpdatesAvailable settings
        /// to only show the appropriate check box, or you can hide it entirely.
        /// The user can still uncheck the box if it is visible.
        /// </summary>
        public bool CriticalUpdatesOnly
        {
            get
            {
                try
                {
                    ((DotNetLogger)mLog).Method(MethodInfo.GetCurrentMethod());

                    // Every property on this class follows the same pattern. It logs the call,
                    // forwards to the UX data object, and on failure logs the error before
                    // rethrowing. A BaseException is rethrown unchanged, and any other exception
                    // is wrapped in a GeneralException that keeps the original as its inner
                    // exception.
                    return UXUpdateDialogData.CriticalUpdatesOnly;
                }
                catch (Exception exception)
                {
                    mLog.Error(exception);

                    // The wrapping means callers only ever see a BaseException-derived type from
                    // this API. If the wrap were removed, raw framework exceptions would leak out
                    // to the callers.
                    if (!(exception is BaseException))
                    {
                        throw new GeneralException(exception.Message, exception);
                    }

                    // A bare throw keeps the original stack trace of the BaseException, which
                    // "throw exception" would reset.
                    throw;
                }
            }
            set
            {
                try
                {
                    ((DotNetLogger)mLog).Method(MethodInfo.GetCurrentMethod(), value);

                    // The value is only stored here. It is read when the dialog is shown, so
                    // changes made after ShowDialog returns have no effect on that run.
                    UXUpdateDialogData.CriticalUpdatesOnly = value;
                }
                catch (Exception exception)
                {
                    mLog.Error(exception);

                    if (!(exception is BaseException))
                    {
                        throw new GeneralException(exception.Message, exception);
                    }

                    throw;
                }
            }
        }

        /// <summary>
        /// Instead of hiding the progress dialog from the customers view, allow them to see it,
        /// so that updates can be applied as the computer is starting up.
        /// You should only use this for CriticalUpdatesOnly.
        /// </summary>
        public bool StartupMode
        {
            get
            {
                try
                {
                    ((DotNetLogger)mLog).Method(MethodInfo.GetCurrentMethod());

                    return UXUpdateDialogData.StartupMode;
                }
                catch (Exception exception)
                {
                    mLog.Error(exception);

                    if (!(exception is BaseException))
                    {
                        throw new GeneralException(exception.Message, exception);
                    }

                    throw;
                }
            }
            set
            {
                try
                {
                    ((DotNetLogger)mLog).Method(MethodInfo.GetCurrentMethod(), value);

                    // No check ties this to CriticalUpdatesOnly. The two flags are stored
                    // independently, whatever the summary recommends.
                    UXUpdateDialogData.StartupMode = value;
                }
                catch (Exception exception)
                {
                    mLog.Error(exception);

                    if (!(exception is BaseException))
                    {
                        throw new GeneralException(exception.Message, exception);
                    }

                    throw;
                }
            }
        }

        /// <summary>
        /// The default is false which means that no notification would be given. 
        /// Set this true if you want to use the DbLogger exclusively and want to know 
        /// when the Repository was updated but there were no updates available, 
        /// check for the retCode of .UpToDate.
        /// </summary>
        public bool NotifyWhenNoUpdatesAvailable
        {
            get
            {
                try
                {
                    ((DotNetLogger)mLog).Method(MethodInfo.GetCurrentMethod());

                    return UXUpdateDialogData.NotifyWhenNoUpdatesAvailable;
                }
                catch (Exception exception)
                {
                    mLog.Error(exception);

                    if (!(exception is BaseException))
                    {
                        throw new GeneralException(exception.Message, exception);
                    }

                    throw;
                }
            }
            set
            {
                try
                {
                    ((DotNetLogger)mLog).Method(MethodInfo.GetCurrentMethod(), value);

                    UXUpdateDialogData.NotifyWhenNoUpdatesAvailable = value;
                }
                catch (Exception exception)
                {
                    mLog.Error(exception);

                    if (!(exception is BaseException))
                    {
                        throw new GeneralException(exception.Message, exception);
                    }

                    throw;
                }
            }
        }

        /// <summary>
        /// This setting is only valid when StartupMode is true, otherwise it is irrelelvant.
        /// The CustomCheckingForUpdatesText property allows you to supply a custom string that will be displayed by
        /// our application after InitiallyHidden=True displays automatically for a couple seconds.
        /// Use this property to override our default message with your own which
        /// applies to your application.
        /// </summary>
        public string CustomCheckingForUpdatesText
        {
            get
            {
                try
                {
                    ((DotNetLogger)mLog).Method(MethodInfo.GetCurrentMethod());

                    return UXUpdateDialogData.CustomCheckingForUpdatesText;
                }
                catch (Exception exception)
                {
                    mLog.Error(exception);

                    if (!(exception is BaseException))
                    {
                        throw new GeneralException(exception.Message, exception);
                    }

                    throw;
                }
            }
            set
            {
                try
                {
                    ((DotNetLogger)mLog).Method(MethodInfo.GetCurrentMethod(), value);

                    // The value is stored even when StartupMode is false. Null is passed through
                    // unchanged.
                    UXUpdateDialogData.CustomCheckingForUpdatesText = value;
                }
                catch (Exception exception)
                {
                    mLog.Error(exception);

                    if (!(exception is BaseException))
                    {
                        throw new GeneralException(exception.Message, exception);
                    }

                    throw;
                }
            }
        }

        /// <summary>
        /// The main header above the generic explanation of what the dialog is going to do.
        /// </summary>
        public string CustomHeaderText
        {
            get
            {
                try
                {
                    ((DotNetLogger)mLog).Method(MethodInfo.GetCurrentMethod());

                    return UXUpdateDialogData.CustomHeaderText;
                }
                catch (Exception exception)
                {
                    mLog.Error(exception);

                    if (!(exception is BaseException))
                    {
                        throw new GeneralException(exception.Message, exception);
                    }

                    throw;
                }
            }
            set
            {
                try
                {
                    ((DotNetLogger)mLog).Method(MethodInfo.GetCurrentMethod(), value);

                    UXUpdateDialogData.CustomHeaderText = value;
                }
                catch (Exception exception)
                {
                    mLog.Error(exception);

                    if (!(exception is BaseException))
                    {
                        throw new GeneralException(exception.Message, exception);
                    }

                    throw;
                }
            }
        }

        /// <summary>
        /// The second header, usually just a smaller fo
        /// </summary>
        public string CustomSubHeaderText
        {
            get
            {
                try
                {
                    ((DotNetLogger)mLog).Method(MethodInfo.GetCurrentMethod());

                    return UXUpdateDialogData.CustomSubHeaderText;
                }
                catch (Exception exception)
                {
                    mLog.Error(exception);

                    if (!(exception is BaseException))
                    {
                        throw new GeneralException(exception.Message, exception);
                    }

                    throw;
                }
            }
            set
            {
                try
                {
                    ((DotNetLogger)mLog).Method(MethodInfo.GetCurrentMethod(), value);

                    UXUpdateDialogData.CustomSubHeaderText = value;
                }
                catch (Exception exception)
                {
                    mLog.Error(exception);

                    if (!(exception is BaseException))
                    {
                        throw new GeneralException(exception.Message, exception);
                    }

                    throw;
                }
            }
        }

        /// <summary>
        /// By default, the Update Dialog prompts the user with a confirmation dialog, asking
        /// them if they are sure they want to install updates. They can perform the updates,
        /// or defer the updates to later.
        /// Previous versions of this assembly required that you either set this flag to true,
        /// the eq. to the default false value, or use a custom message that would tell
        /// the customer what the default confirmation message asks.  You could also handle 
        /// the ShowAvailablePackagesBeforeInstall event.
        /// </summary>
        public bool SkipUpdatesAvailableConfirmation
        {
            get
            {
                try
                {
                    ((DotNetLogger)mLog).Method(MethodInfo.GetCurrentMethod());

                    return UXUpdateDialogData.SkipUpdatesAvailableConfirmation;
                }
                catch (Exception exception)
                {
                    mLog.Error(exception);

                    if (!(exception is BaseException))
                    {
                        throw new GeneralException(exception.Message, exception);
                    }

                    throw;
                }
            }
            set
            {
                try
                {
                    ((DotNetLogger)mLog).Method(MethodInfo.GetCurrentMethod(), value);

                    UXUpdateDialogData.SkipUpdatesAvailableConfirmation = value;
                }
                catch (Exception exception)
                {
                    mLog.Error(exception);

                    if (!(exception is BaseException))
                    {
                        throw new GeneralException(exception.Message, exception);
                    }

                    throw;
                }
            }
        }

        /// <summary>
        /// If you want to remove the Successful Update notification dialog box that
        /// appears by default and you don't want to display the CustomTextProgress 
        /// on updates completed, set this property to True
        /// This setting simply removes it, it will come back depending on other settings,
        /// so its probably best not to remove it at all, but you can.
        /// </summary>
        public bool SkipSuccessConfirmation
        {
            get
            {
                try
                {
                    ((DotNetLogger)mLog).Method(MethodInfo.GetCurrentMethod());

                    return UXUpdateDialogData.SkipSuccessConfirmation;
                }
                catch (Exception exception)
                {
                    mLog.Error(exception);

                    if (!(exception is BaseException))
                    {
                        throw new GeneralException(exception.Message, exception);
                    }

                    throw;
                }
            }
            set
            {
                try
                {
                    ((DotNetLogger)mLog).Method(MethodInfo.GetCurrentMethod(), value);

                    UXUpdateDialogData.SkipSuccessConfirmation = value;
                }
                catch (Exception exception)
                {
                    mLog.Error(exception);

                    if (!(exception is BaseException))
                    {
                        throw new GeneralException(exception.Message, exception);
                    }

                    throw;
                }
            }
        }

        #endregion Public Properties

        #region Public Events

        /// <summary>
        /// This event occurs before actually display the ESD Dialog's UI.
        /// Thus you can still tell it to cancel and not show the dialog.
        /// </summary>
        public new event EventHandler<CancelEventArgs> UpdateInitiating
        {
            add
            {
                mUpdateInitiating += value;
            }
            remove
            {
                mUpdateInitiating -= value;
            }
        }

        /// <summary>
        /// This event occurs after custom message html was navigated to.
        /// </summary>
        public event EventHandler<WebBrowserNavigatedEventArgs> CustomMessageNavigated
        {
            add
            {
                mCustomMessageNavigated += value;
            }
            remove
            {
                mCustomMessageNavigated -= value;
            }
        }

        #endregion Public Events

        #region Public Methods

        /// <summary>
        /// This is the URI we expect you to provide us with an HTML file that can be displayed with your Custom Message Window.  
        /// The dialog will fill in placeholders in the form of keys and values every time it is displayed. 
        /// If you constantly display content that is the same, then you don't need to constantly update the file on your end. 
        /// You just need to ensure the file exits on the given path. 
        /// If a relative or invalid path is given, you will get an exception. Here is an example: 
        /// // Setting the Custom Message Uri Property
        /// EsdUpdateDialog esdUpdate = new EsdUpdateDialog(12345);
        /// esdUpdate.CustomMessageUri  = new Uri(@"C:\Program Files\MyProgram\InfoMessages\MessageTemplate.htm");
        /// // Here is an example of content of the htm file(MessageTemplate.htm);
        /// //start
        ///     &lt;html&gt;
        /// 
        ///     &lt;body&gt;
        /// 
        ///     The Udates containes: &lt;br /&gt;
        /// 
        ///     &lt;IMG src={pv_Current_Download_Component_Icon}&gt; &lt;span id="pv_Component_Title"&gt; {pv_Current_Download_Component_Title_Display} &lt;/span&gt; &lt;br /&gt;
        /// 
        ///     Summary: &lt;span id="pv_Component_Summary"&gt; {pv_Current_Download_Component_Summary} &lt;/span&gt; &lt;br /&gt;
        /// 
        ///     &lt;/body&gt;
        /// 
        ///     &lt;/html&gt;
        /// //end
        /// If this value is set to null, no html file was read and the dialog would use its built-in file.
        /// </summary>
        public Uri CustomMessageUri
        {
            // The getter returns whatever was last stored, which may be null.
            get
            {
                try
                {
                    ((DotNetLogger)mLog).Method(MethodInfo.GetCurrentMethod());

                    return UXUpdateDialogData.CustomMessageUri;
                }
                catch (Exception exception)
                {
                    mLog.Error(exception);

                    if (!(exception is BaseException))
                    {
                        throw new GeneralException(exception.Message, exception);
                    }

                    throw;
                }
            }
            set
            {
                try
                {
                    ((DotNetLogger)mLog).Method(MethodInfo.GetCurrentMethod(), value);

                    // Null is allowed and skips the check, so the stored value can be reset to
                    // null.
                    if (value != null)
                    {
                        // IsFile accepts only file: URIs, such as an absolute path like
                        // C:\dir\a.htm. An http address is rejected. A relative Uri is also
                        // refused, because Uri.IsFile throws InvalidOperationException on relative
                        // URIs. Either way, the surrounding catch turns the exception into a
                        // GeneralException.
                        if (!value.IsFile)
                        {
                            // The ArgumentException is not a BaseException, so the catch below
                            // wraps it in a GeneralException. Callers therefore never receive an
                            // ArgumentException directly.
                            throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Invalid file URI: '{0}'.", value), "CustomMessageUri");
                        }
                    }

                    UXUpdateDialogData.CustomMessageUri = value;
                }
                catch (Exception exception)
                {
                    mLog.Error(exception);

                    if (!(exception is BaseException))
                    {
                        throw new GeneralException(exception.Message, exception);
                    }

                    throw;
                }
            }
        }

        /// <summary>
        /// This method is raised from the UX side, possibly on a different thread than the one that
        /// created the calling-thread blocker form.
        /// </summary>
        private void OnUpdateInitiating(object sender, CancelEventArgs e)
        {
            // Re-affinitize dialog to correct Dispatcher (UI thread)
            if (mCallingThreadBlockerForm.InvokeRequired)
            {
                // Invoke is synchronous. The handler therefore runs on the form's thread before
                // this call returns, and any Cancel set on e is visible to the raiser afterwards.
                mCallingThreadBlockerForm.Invoke(new EventHandler<CancelEventArgs>(OnUpdateInitiating), new[] { sender, e });
                // The return stops the handler from running twice: once through Invoke and once on
                // the current thread.
                return;
            }

            mLog.Debug("Calling local OnUpdateInitiating");

            // Copying the delegate to a local means an unsubscribe between the null check and the
            // call cannot cause a null reference.
            var handler = mUpdateInitiating;

            if (handler != null)
            {
                try
                {
                    // A subscriber may set e.Cancel here to stop the dialog from showing.
                    handler(sender, e);
                }
                catch (Exception updateInitiatingException)
                {
                    // Subscriber exceptions are logged and swallowed, so a faulty handler cannot
                    // abort the update flow. Any Cancel it set before throwing still stands.
                    mLog.Error("Failed to call local OnUpdateInitiating.", updateInitiatingException);
                }
            }
        }

        /// <summary>
        /// This uses the same thread marshalling and exception swallowing as OnUpdateInitiating.
        /// </summary>
        private void OnCustomMessageNavigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            // Re-affinitize dialog to correct Dispatcher (UI thread)
            if (mCallingThreadBlockerForm.InvokeRequired)
            {
                // The array passes sender and e as the two arguments of the handler delegate.
                mCallingThreadBlockerForm.Invoke(new EventHandler<WebBrowserNavigatedEventArgs>(OnCustomMessageNavigated), new[] { sender, e });
                return;
            }

            // e.Url is read only after marshalling, on the form's thread.
            mLog.Debug("Calling local OnCustomMessageNavigated with URL '" + e.Url + "'");

            var handler = mCustomMessageNavigated;

            if (handler != null)
            {
                try
                {
                    handler(sender, e);
                }
                catch (Exception updateInitiatingException)
                {
                    mLog.Error("Failed to call local OnCustomMessageNavigated.", updateInitiatingException);
                }
            }
        }

        #endregion Public Methods

        #region Internal Methods

        /// <summary>
        /// This property provides the ability to not show the dialog until the updates are found,
        /// since this is not acceptable in all situations, you may set the value to true which will automatically
        /// result in the UpdatesAvailableForm being hidden until the newer packages are found.
        /// The check for updates can be performed asyncronously, or in-process; it does not matter because ESD is slightly
        /// delayed getting started anyway to allow for all the component forms that need to be displayed to be constructed,
        /// this property just manages the visible property to ensure the customer does not see the thing flash to the screen.
        /// The most recent status message will be displayed and when this dialog has finished updating the updates during
        /// the startup mode, the applications MainForm will not be displayed with a WindowState of Normal (if you are using that)
        /// to ensure this is a seamless process.
        /// A good Software Update Experience is key to Customer Satisfaction.
        /// </summary>
        public bool InitiallyHidden
        {
            get
            {
                try
                {
                    ((DotNetLogger)mLog).Method(MethodInfo.GetCurrentMethod());

                    return UXUpdateDialogData.InitiallyHidden;
                }
                catch (Exception exception)
                {
                    mLog.Error(exception);

                    if (!(exception is BaseException))
                    {
                        throw new GeneralException(exception.Message, exception);
                    }

                    throw;
                }
            }
            set
            {
                try
                {
                    ((DotNetLogger)mLog).Method(MethodInfo.GetCurrentMethod(), value);

                    UXUpdateDialogData.InitiallyHidden = value;
                }
                catch (Exception exception)
                {
                    mLog.Error(exception);

                    if (!(exception is BaseException))
                    {
                        throw new GeneralException(exception.Message, exception);
                    }

                    throw;
                }
            }
        }

        /// <summary>
        /// Provides the ability to override entire parts of the slesect by component id and have full controll of what they display.
        /// By default we display the titles from the dbfiles depending on the currently createdprojectid user has installed,
        /// if the developer test button was presed in repository manager the title is NOT reflected when repository data is queried
        /// you can set this to have full control of what the dialog displays or is affected by, like if a restart is needed to the softare pacakge.
        /// </summary>
        /// <param name="componentId"></param>
        /// <param name="displayTitle"></param>
        /// <param name="summary"></param>
        /// <param name="releaseNotesLinkVisible"></param>
        public void OverridePackageDisplayProperties(string componentId, string displayTitle, string summary, bool releaseNotesLinkVisible)
        {
            try
            {
                ((DotNetLogger)mLog).Method(MethodInfo.GetCurrentMethod(), componentId, displayTitle, summary, releaseNotesLinkVisible);

                UXUpdateDialogData.OverridePackageDisplayProperties(componentId, displayTitle, summary, releaseNotesLinkVisible);
            }
            catch (Exception exception)
            {
                mLog.Error(exception);

                if (!(exception is BaseException))
                {
                    throw new GeneralException(exception.Message, exception);
                }

                throw;
            }
        }

        /// <summary>
        /// Provides the ability to set or override the icon for a specific component with runtime rather than design time information.
        /// </summary>
        /// <param name="componentId"></param>
        /// <param name="icon"></param>
        public void SetDeliveryPackageIcon(string componentId, Icon icon)
        {
            try
            {
                ((DotNetLogger)mLog).Method(MethodInfo.GetCurrentMethod(), componentId, icon);

                UXUpdateDialogData.SetDeliveryPackageIcon(componentId, icon);
            }
            catch (Exception exception)
            {
                mLog.Error(exception);

                if (!(exception is BaseException))
                {
                    throw new GeneralException(exception.Message, exception);
                }

                throw;
            }
        }

        /// <summary>
        /// Shows the ESD dialog modally.
        /// </summary>
        /// <param name="owner">
        /// The Win32 window that will own this dilaog.
        /// This setting was just created to work more correctly with a C/C++ program that is trying to use ESD within itself.
        /// If you provide an owner window you will need that security managed code permission to create a dialog.
        /// This was done in ESD v1.5.102 because to work with C/C++ programs correctly, you need to provide the hWnd of the 
        /// executing C/C++ form.
        /// </param>
        /// <returns>
        /// Returns an UpdateDialogResult which indicates whether dialog completed successfully and provides access to UpdateDialogResult object.
        /// The object holds the data that was returned from the updating operation that was performed including whether a restart is required
        /// and the user's preferred method of restart Shutdown, Reboot, or PromptUser. Please use these results to allow the user to perform
        /// the next step necessary teh complete the process.  Please provide your own dialog for doing this, because by default ESD kills your
        /// main window when updates are installed to ensure there the software is not loaded when an update is being installed.
        /// </returns>
        public UpdateDialogResult ShowDialog(IWin32Window owner)
        {
            try
            {
                ((DotNetLogger)mLog).Method(MethodInfo.GetCurrentMethod(), owner);

                // Need to set this on the data object DialogData.GetValuesFromCaller() is actually called
                UXUpdateDialogData.ProcessToExitWhenUpdating = ApplicationRecovery.ProcessToExitWhenUpdating;

                // The first pass runs without elevation. The UX data object reports through
                // RequiresAdministrator whether a second, elevated pass is needed.
                var dialogResult = DoShowDialog(UXDialogType.Update, owner, true);

                // if we need admnistrator show the dialog again with RunAs.
                if (UXUpdateDialogData.RequiresAdministrator)
                {
                    // show the dialog again with RunAs.
                    dialogResult = DoShowDialog(UXDialogType.Update, owner, true, runAs: true);

                    // A cancel of the elevated pass returns right away as deferred. That skips the
                    // result normalization and the usage event below.
                    if (dialogResult == DialogResult.Cancel)
                    {
                        // This new result is not stored on the UX data object. The finally block
                        // therefore still looks at the earlier result, if there was one.
                        return new UpdateDialogResult(UpdateDialogStatus.UpdatesAvailableButDeferred, false);
                    }
                }

                // Any non-OK outcome keeps the status recorded by the UX side and sets the second
                // UpdateDialogResult constructor argument to true. If the UX side recorded
                // nothing, Cancel is used. For example, Abort with no recorded result becomes
                // (Cancel, true).
                if (dialogResult != DialogResult.OK)
                {
                    // Cancel is only the fallback, used when the UX side left no result.
                    var status = UpdateDialogStatus.Cancel;
                    if (UXUpdateDialogData.UpdateDialogResult != null)
                        status = UXUpdateDialogData.UpdateDialogResult.Status;

                    UXUpdateDialogData.UpdateDialogResult = new UpdateDialogResult(status, true);
                }

                // This is reached after an OK with no recorded result. It guarantees a non-null
                // result for the usage event and the return.
                if (UXUpdateDialogData.UpdateDialogResult == null)
                {
                    // Unlike the non-OK path above, the second constructor argument here is false.
                    UXUpdateDialogData.UpdateDialogResult = new UpdateDialogResult(UpdateDialogStatus.Cancel, false);
                }

                // Recording the usage event never throws to the caller, because that helper
                // catches everything.
                SaveUpdateDialogResultStatusAsMetrixEvent(UXUpdateDialogData.UpdateDialogResult.Status);
                mLog.Debug("Returning " + UXUpdateDialogData.UpdateDialogResult);

                return UXUpdateDialogData.UpdateDialogResult;
            }
            catch (Exception exception)
            {
                mLog.Error(exception);

                if (!(exception is BaseException))
                {
                    throw new GeneralException(exception.Message, exception);
                }

                throw;
            }
            finally
            {
                // The finally runs on every path, including exceptions. It skips refocusing when
                // the result asks for ExitNow, or when no result was recorded.
                if (UXUpdateDialogData.UpdateDialogResult != null && !UXUpdateDialogData.UpdateDialogResult.ExitNow)
                {
                    // MainWindowHandle can be zero when the process has no visible main window.
                    // That handle is passed to BringWindowToForeground as is.
                    OSUtilities.BringWindowToForeground(Process.GetCurrentProcess().MainWindowHandle);
                }
            }
        }

        #endregion Internal Methods

        #region Private Properties

        private EventHandler<CancelEventArgs> mUpdateInitiating;

        private EventHandler<WebBrowserNavigatedEventArgs> mCustomMessageNavigated;

        /// <summary>
        /// Static, so one logger is shared by all dialog instances.
        /// </summary>
        private static readonly ApiLogger mLog = ApiLogger.GetInstance(MethodInfo.GetCurrentMethod().DeclaringType);

        #endregion Private Properties

        /// <summary>
        /// Without a Metrix configuration id, the event is skipped and only logged at info level.
        /// </summary>
        private void SaveUpdateDialogResultStatusAsMetrixEvent(UpdateDialogStatus updateDialogStatus)
        {
            try
            {
                if (!MetrixConfiguration.CurrentApplicationConfigurationId.HasValue)
                {
                    mLog.Info("Unable to log updateDialogStatus as Metrix event. MetrixConfiguration.CurrentApplicationConfigurationId has no value.");

                    return;
                }

                // EsdVersion is this assembly's version, not the host application's.
                var metrixEvent = new MetrixEvent
                {
                    EventName = "Esd.CheckForUpdatesInteraction",
                    AdditionalProperties =
                    {
                        ["Status"] = updateDialogStatus.ToString(),
                        ["EsdVersion"] = Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                    }
                };

                // Queueing failures are caught and logged, so reporting never affects the dialog
                // result.
                metrixEvent.AddToSendQueue();
                mLog.Info("Added 'Esd.CheckForUpdatesInteraction' metrix event with status '" + updateDialogStatus + "'");
            }
            catch (Exception e)
            {
                mLog.Error(e);
            }
        }

        /// <summary>
        /// Nothing in this file subscribes this handler to AddToSendQueueCompleted.
        /// </summary>
        private void MetrixEvent_AddToSendQueueCompleted(object sender, AddToSendQueueCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                mLog.Error(e.Error);
                return;
            }

            mLog.Info("Received AddToSendQueueCompleted event.");
        }
    }

    #endregion Public Classes
}
