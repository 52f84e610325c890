using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.WinClient.Api;
using Intuit.Jalrato.Esd.WinClient.Api.Configuration;
using Intuit.Jalrato.Esd.WinClient.Api.Content;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.UX;
using Intuit.Jalrato.Esd.WinClient.Api.Updates;
using Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced;
using Intuit.Jalrato.Esd.WinClient.Application.UX;
using Intuit.Jalrato.Esd.WinClient.Application.Update.Properties;
using Intuit.Jalrato.Esd.Core.Specific.PlatformAdaptor.Interfaces;
using Intuit.Jalrato.Esd.Core.Specific.RestartManager;

namespace Intuit.Jalrato.Esd.WinClient.Application.Update
{
	/// <summary>
	/// The update workflow definition
	/// </summary>
	internal class UXUpdateWorkflow : BaseUXWorkflow
	{
		/// <summary>
		/// The logger item
		/// </summary>
		private static readonly ClientLogger sLogger = ClientLogger.GetInstance(
			System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		#region Variables

		/// <summary>
		/// Private variable for <see cref="RemoteDialogData">RemoteDialogData</see>
		/// </summary>
		private UXUpdateDialogData mRemoteDialogData;
		/// <summary>
		/// Private variable for <see cref="LocalDialogData"/>
		/// </summary>
		private UXUpdateDialogData mLocalDialogData;

		private Collection<UpdatePackage> mInstalledUpdates = new Collection<UpdatePackage>();

		/// <summary>
		/// Keyed by unique id. HandleEula adds to this or mAcceptedUpdates only when the id is in
		/// neither, so Dictionary.Add does not meet a duplicate key there.
		/// </summary>
		private Dictionary<string, UpdatePackage> mDeclinedUpdates = new Dictionary<string, UpdatePackage>();

		private Dictionary<string, UpdatePackage> mAcceptedUpdates = new Dictionary<string, UpdatePackage>();

		/// <summary>
		/// Maps each update's unique id to whether it may be offered again in fallback mode. False
		/// means it was already handled in this run; true means it failed and can be retried.
		/// GetUpdates in fallback mode keeps only ids that are absent or marked true.
		/// </summary>
		private Dictionary<string, bool> mProcessedUpdates = new Dictionary<string, bool>();

		/// <summary>
		/// Set from the install form when it closes.
		/// RecentUpdatesForm_InstallUpdatesCompleted_FormClosed reads it to choose between a
		/// computer restart, an application restart, or a plain exit.
		/// </summary>
		private RestartType mRequiredRestartType = RestartType.None;

		/// <summary>
		/// Set when the user gives up on connecting. It stops the "no updates" dialog so the user
		/// is not told there are none when nothing could actually be checked.
		/// </summary>
		private bool mConnectionFailed;

		/// <summary>
		/// Null means "fetch on next ProcessUpdates". InstallUpdatesForm_FormClosed clears it
		/// before a fallback round so GetUpdates runs again with the retry marks.
		/// </summary>
		private Collection<UpdatePackage> mUpdatesToInstall;

		/// <summary>
		/// Set when the user will not connect for a needed download. GetDeferredUpdateActivities
		/// then reports each partly downloaded, non-declined update as deferred.
		/// </summary>
		private bool mDownloadDeferred;

		/// <summary>
		/// Set only by the InstallInitiated event. It decides whether a finish without any restart
		/// reports InstallCompleted or UpdatesAvailableButDeferred.
		/// </summary>
		private bool mInstallInitiated;

		#endregion

		#region Properties

		/// <summary>
		/// See <see cref="BaseUXWorkflow"/>
		/// </summary>
		protected override UXDialogData LocalDialogData
		{
			get { return mLocalDialogData; }
		}

		/// <summary>
		/// See <see cref="BaseUXWorkflow"/>
		/// </summary>
		protected override UXDialogData RemoteDialogData
		{
			get { return mRemoteDialogData; }
		}

		#endregion
		#region Construction

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="remoteDialogData">
		/// The <see cref="UXUpdateDialogData">UXUpdateDialogData</see>
		/// </param>
		internal UXUpdateWorkflow(UXUpdateDialogData remoteDialogData)
		{
			sLogger.Debug("Entered UXUpdateWorkflow. StartupMode = " + remoteDialogData.StartupMode);
			mRemoteDialogData = remoteDialogData;
			mLocalDialogData = new UXUpdateDialogData(remoteDialogData);

			// Registered before any branch, including the elevated relaunch that returns early, so
			// the elevated path also knows which process to exit while updating.
			if (mLocalDialogData.ProcessToExitWhenUpdating != null)
			{
				ApplicationRecovery.CreateInstance().RegisterProcessToExitWhenUpdating(mLocalDialogData.ProcessToExitWhenUpdating.Value);
			}
			if (mLocalDialogData.RequiresAdministrator)
			{
				// Client is stopping this worklow to check for updates asynchronously and has
				// specified the RequiresAdministrator flag.  Now that we're elevated, install the updates.
				ProcessUpdates();
				return;
			}

			// In startup mode the updates are read locally and no online check is made.
			if (mLocalDialogData.StartupMode)
			{
				DisplayAvailableUpdates();
			}
			else
			{
				// Need to check for updates and display what's available
				CheckForUpdates(true, mLocalDialogData.InitiallyHidden);
			}
		}
		#endregion

		#region Workflow

		/// <summary>
		/// Figures out whether the user wants to connect to the Internet (if there is a
		/// specific option required), and then shows the CheckForUpdatesForm
		/// to make the actual connection to fetch the available updates.
		/// </summary>
		/// <param name="checkConnection">
		/// Set to <c>true</c> to check whether we're connected to the Internet
		/// otherwise, <c>false</c>
		/// </param>
		/// <param name="initiallyHidden">
		/// Indicates whether to display the CheckForUpdatesForm or not
		/// </param>
		private void CheckForUpdates(bool checkConnection, bool initiallyHidden)
		{
			sLogger.Debug("CheckForUpdates with checkConnection = " + checkConnection + " and FallbackMode = " + FallbackMode);

			bool isConnectedToInternet = OSUtilities.IsConnectedToInternet;
			sLogger.Debug("isConnectedToInternet = " + isConnectedToInternet);

			// With checkConnection false, as in the recursive call after a successful connect, the
			// connection test is skipped and the check form is shown directly.
			if (checkConnection && !isConnectedToInternet)
			{
				ApplicationDescriptor app = ApplicationDescriptor.FromDatabase(LocalDialogData.ApplicationId);
				if ((app.InternetConnectionMethod == InternetConnectionMethod.InternetClient) &&
						InternetClientNative.IsInternetClientAvailable())
				{
					sLogger.Debug("InternetConnectionMethod = InternetClient && IsInternetClientAvailable");
					bool userCanceled = false;

					// On Vista/XP we need more than just the handle.  We need a form.
					if (InternetClientNative.NeedsInternetSetup())
					{
						sLogger.Debug("Running internet setup");
						InternetClientNative.RunInternetSetup(
							GetOwner(), Properties.Resources.InternetConnectionSetupText, out userCanceled);
					}

					if (!userCanceled)
					{
						// Make a connection
						sLogger.Debug("CheckForUpdates - before ICConnect");
						InternetClientNative.Connect(GetOwner(), out userCanceled);
						sLogger.Debug("CheckForUpdates - after ICConnect");
					}

					if (userCanceled)
					{
						// Every connection failure or cancel follows the same split: fallback mode
						// ends silently with the results, and normal mode goes on offline using
						// local data with mConnectionFailed set.
						if (FallbackMode)
						{
							// Don't want to display recent Updates when fallback mode was taking place.
							// Procedure is to check for requisition collector updates in the background only.
							FinishWorkflow();
						}
						else
						{
							sLogger.Debug("User canceled.. just process local updates");
							mConnectionFailed = true;
							DisplayAvailableUpdates();
						}
					}
					else
					{
						// At this point, we should have a connection
						CheckForUpdates(false, false);
					}
				}
				else
				{
					sLogger.Debug("Use default internet connection method.. ask user to connect");
					ConnectToInternetForm connectToInternetForm = new ConnectToInternetForm();
					connectToInternetForm.FormClosed += ConnectToInternetForm_FormClosed;
					connectToInternetForm.ApplySkin(LocalDialogData);
					ShowForm(connectToInternetForm);
				}
			}
			else
			{
				sLogger.Debug("Launch CheckForUpdatesForm");
				CheckForUpdatesForm checkForUpdatesForm = new CheckForUpdatesForm();
				checkForUpdatesForm.InitiallyHidden = initiallyHidden;
				checkForUpdatesForm.CheckForUpdatesCanceling += CheckForUpdatesForm_CheckForUpdatesCanceling;
				checkForUpdatesForm.FormClosed += CheckForUpdatesForm_FormClosed;
				checkForUpdatesForm.ApplySkin(LocalDialogData);
				ShowForm(checkForUpdatesForm);
			}
		}

		private void ConnectToInternetForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			ConnectToInternetForm form = (ConnectToInternetForm)sender;
			sLogger.Debug("ConnectToInternetForm_FormClosed result = " + form.DialogResult);
			if (form.DialogResult == DialogResult.OK)
			{
				CheckForUpdates(false, false);
			}
			else
			{
				if (FallbackMode)
				{
					// Don't want to display recent Updates when fallback mode was taking place.
					// Procedure is to check for requisition collector updates in the background only.
					FinishWorkflow();
				}
				else
				{
					mConnectionFailed = true;
					DisplayAvailableUpdates();
				}
			}
		}

		private void CheckForUpdatesForm_CheckForUpdatesCanceling(object sender, System.EventArgs e)
		{
			sLogger.Debug("CheckForUpdatesForm_CheckForUpdatesCanceling");

			// Unblock caller.  Do not return ProcessUpdateActivities since we're blocked
			// in a check for updates.  We don't want to make them wait.
			// In fallback mode, NoUpdatesAvailable will be the caller, so the return value is irrelevant.
			if (FallbackMode)
			{
				// Do not show any UI for Fallback mode. Just exit the app.
				FinishWorkflow();
				return;
			}

			try
			{
				mRemoteDialogData.UpdateDialogResult = new UpdateDialogResult(UpdateDialogStatus.Cancel, false);
				mRemoteDialogData.DialogResult = DialogResult.Cancel;
			}
			catch (Exception ex)
			{
				sLogger.Warning("Failed to set remote dialog results.", ex);
			}
		}

		private void CheckForUpdatesForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			CheckForUpdatesForm checkForUpdatesForm = (CheckForUpdatesForm)sender;
			sLogger.Debug("CheckForUpdatesForm_FormClosed with result " + checkForUpdatesForm.DialogResult);
			if (checkForUpdatesForm.DialogResult == DialogResult.OK)
			{
				if (checkForUpdatesForm.ConnectionFailed)
				{
					// Only a 407 response leads to the proxy login form. Any other failure shows
					// the generic connection failed form.
					if (checkForUpdatesForm.ConnectionFailedException.HttpStatusCode == HttpStatusCode.ProxyAuthenticationRequired &&
							checkForUpdatesForm.ConnectionFailedException.HttpStatusCode != null)
					{
						sLogger.Debug("Proxy Authentication Required ... showing ProxyLoginForm");
						ProxyLoginForm proxyLoginForm = new ProxyLoginForm();
						proxyLoginForm.Error = checkForUpdatesForm.ConnectionFailedException;
						proxyLoginForm.ProxyServerAddress = checkForUpdatesForm.ConnectionFailedException.ProxyUri;
						proxyLoginForm.ProxyAuthenticationRealm = checkForUpdatesForm.ConnectionFailedException.ProxyAuthenticationRealm;
						proxyLoginForm.FormClosed += ProxyLoginForm_FormClosed;
						proxyLoginForm.ApplySkin(LocalDialogData);
						ShowForm(proxyLoginForm);
					}
					else
					{
						sLogger.Debug("ConnectionFailed ... showing ConnectionFailedForm", checkForUpdatesForm.ConnectionFailedException);
						ConnectionFailedForm connectionFailedForm = new ConnectionFailedForm();
						connectionFailedForm.Error = checkForUpdatesForm.ConnectionFailedException;
						connectionFailedForm.FormClosed += ConnectionFailedForm_FormClosed;
						connectionFailedForm.ApplySkin(LocalDialogData);
						ShowForm(connectionFailedForm);
					}
				}
				else
				{
					sLogger.Debug("Check for updates was successful... displaying the updates");
					DisplayAvailableUpdates();
				}
			}
			else
			{
				// In fallback mode a cancel here only records nothing. The canceling handler has
				// already called FinishWorkflow.
				if (!FallbackMode)
				{
					sLogger.Debug("Exiting Thread");
					// User doesn't want to connect.
					ExitThread();
				}
			}
		}

		private void ProxyLoginForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			ProxyLoginForm form = (ProxyLoginForm)sender;
			sLogger.Debug("ProxyLoginForm_FormClosed result = " + form.DialogResult);
			if (form.DialogResult == DialogResult.OK)
			{
				// Retries with the connection check on, so if the machine went offline meanwhile
				// the user is asked to connect again.
				CheckForUpdates(true, false);
			}
			else
			{
				if (FallbackMode)
				{
					// Don't want to display recent Updates when fallback mode was taking place.
					// Procedure is to check for requisition collector updates in the background only.
					FinishWorkflow();
				}
				else
				{
					mConnectionFailed = true;
					DisplayAvailableUpdates();
				}
			}
		}

		private void ConnectionFailedForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			ConnectionFailedForm form = (ConnectionFailedForm)sender;
			sLogger.Debug("ConnectionFailedForm_FormClosed result = " + form.DialogResult);
			if (form.DialogResult == DialogResult.OK)
			{
				CheckForUpdates(true, false);
			}
			else
			{
				if (FallbackMode)
				{
					// Don't want to display recent Updates when fallback mode was taking place.
					// Procedure is to check for requisition collector updates in the background only.
					FinishWorkflow();
				}
				else
				{
					mConnectionFailed = true;
					DisplayAvailableUpdates();
				}
			}
		}

		private void DisplayAvailableUpdates()
		{
			// If we're in fallback mode, then we already called the actual OnNoUpdatesAvailable and OnUpdatesAvailable
			// methods the first time, so we don't want to call them again.
			if (FallbackMode)
			{
				ProcessUpdates();
				return;
			}

			Collection<UpdatePackage> updates = GetUpdates();
			sLogger.Debug("Processing " + updates.Count + " updates");
			if (updates.Count > 0)
			{
				sLogger.Debug("Launching UpdatesAvailableForm");
				UpdatesAvailableForm updatesAvailableForm = new UpdatesAvailableForm(
					mLocalDialogData.SkipUpdatesAvailableConfirmation);
				updatesAvailableForm.AvailableUpdates = updates;
				updatesAvailableForm.ShowRemindMeLaterOption = mLocalDialogData.StartupMode;
				updatesAvailableForm.FormClosed += UpdatesAvailableForm_FormClosed;
				updatesAvailableForm.ApplySkin(LocalDialogData);
				ShowForm(updatesAvailableForm);
			}
			else
			{
				// All three conditions must hold for the "no updates" dialog: the caller asked for
				// it, this is not startup mode, and the check really reached the server. Otherwise
				// the workflow exits quietly.
				if (mLocalDialogData.NotifyWhenNoUpdatesAvailable &&
						!mLocalDialogData.StartupMode &&
						!mConnectionFailed)
				{
					sLogger.Debug("Launching NoUpdatesAvailableForm");
					NoUpdatesAvailableForm noUpdatesAvailableForm = new NoUpdatesAvailableForm();
					noUpdatesAvailableForm.CriticalOnly = mLocalDialogData.CriticalUpdatesOnly;
					noUpdatesAvailableForm.FormClosed += NoUpdatesAvailableForm_FormClosed;
					noUpdatesAvailableForm.ApplySkin(LocalDialogData);
					ShowForm(noUpdatesAvailableForm);
				}
				else
				{
					sLogger.Debug("Exiting with status = " + UpdateDialogStatus.NoUpdatesAvailable);
					Exit(UpdateDialogStatus.NoUpdatesAvailable, false);
					System.Environment.Exit(0); // prevents Microsoft bug w/DPI environment
				}
			}
		}

		/// <summary>
		/// Returns a collection of updates depending on the current state
		/// </summary>
		/// <returns>Collection of <see cref="UpdatePackage">UpdatePackage</see></returns>
		private Collection<UpdatePackage> GetUpdates()
		{
			UpdateManagerModel updateManagerModel = new UpdateManagerModel(LocalDialogData.ApplicationId);
			if (FallbackMode)
			{
				sLogger.Debug("Getting fallback updates (FallbackMode = true)");
				Collection<UpdatePackage> fallbackUpdates = new Collection<UpdatePackage>();
				// get all updates, then just use the new and retryable ones
				Collection<UpdatePackage> allFallbackUpdates = updateManagerModel.GetAvailableUpdates();
				// An update is kept if it was never seen in this workflow or it was marked
				// retryable. For example, with ids A (false), B (true) and a new C, only B and C
				// are returned.
				foreach (UpdatePackage update in allFallbackUpdates)
				{
					if (!mProcessedUpdates.ContainsKey(update.GetUniqueId()) ||
							mProcessedUpdates[update.GetUniqueId()])
					{
						fallbackUpdates.Add(update);
					}
				}
				return fallbackUpdates;
			}
			else if (mLocalDialogData.StartupMode)
			{
				sLogger.Debug("Getting available startup updates (StartupMode = true)");
				return updateManagerModel.GetAvailableStartupUpdates();
			}
			else
			{
				// Fine, we're online 
				if (mLocalDialogData.CriticalUpdatesOnly)
				{
					sLogger.Debug("Getting critical updates (CriticalUpdatesOnly = true)");
					Collection<UpdatePackage> updates = updateManagerModel.GetAvailableUpdates();
					Collection<UpdatePackage> criticalUpdates = new Collection<UpdatePackage>();
					foreach (UpdatePackage update in updates)
					{
						// Only Critical importance passes. Every other importance is filtered out
						// even though it was downloaded into the available list.
						if (update.Importance == UpdateImportance.Critical)
						{
							criticalUpdates.Add(update);
						}
					}
					sLogger.Debug("criticalUpdates Count = " + criticalUpdates.Count);
					return criticalUpdates;
				}
				else
				{
					sLogger.Debug("Getting available updates");
					return updateManagerModel.GetAvailableUpdates();
				}
			}
		}

		private void NoUpdatesAvailableForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			sLogger.Debug("NoUpdatesAvailableForm_FormClosed");
			Exit(UpdateDialogStatus.NoUpdatesAvailable, false);
		}

		private void UpdatesAvailableForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			UpdatesAvailableForm form = (UpdatesAvailableForm)sender;
			sLogger.Debug("UpdatesAvailableForm_FormClosed. Result = " + form.DialogResult +
				". UpdateNow = " + form.UpdateNow);
			if (form.DialogResult == DialogResult.OK && form.UpdateNow)
			{
				// user wants to update
				if (form.RequiresAdministratorToUpdate)
				{
					sLogger.Debug("Setting RequiresAdministrator and exiting");
					// User wants to update, but requires elevation. We can't install the updates
					// here because the Client doesn't have elevation rights.  Instead, tell
					// the Client to relaunch itself as an administrator and call us back.
					mRemoteDialogData.RequiresAdministrator = true;
					ExitThread();
				}
				else
				{
					// user wants to install, and doesn't require elevation.
					mUpdatesToInstall = form.AvailableUpdates;
					sLogger.Debug("UpdatesToInstall Count = " + mUpdatesToInstall.Count);
					ProcessUpdates();
				}
			}
			else
			{
				sLogger.Debug("Setting status to UpdatesAvailableButDeferred and exiting");
				// remind me later
				Exit(UpdateDialogStatus.UpdatesAvailableButDeferred, false);
			}
		}
		#endregion

		#region EULA

		/// <summary>
		/// Processes the updates by first handling any EULAs that may be embedded in the package.
		/// </summary>
		private void ProcessUpdates()
		{
			// Null on the elevated relaunch and on fallback rounds. After a user choice it already
			// holds the chosen updates.
			if (mUpdatesToInstall == null)
			{
				mUpdatesToInstall = GetUpdates();
			}

			// Each queued update is recorded as handled (false) without overwriting a true retry
			// mark, so a later fallback round does not offer it again unless it fails and becomes
			// retryable.
			foreach (UpdatePackage update in mUpdatesToInstall)
			{
				if (!mProcessedUpdates.ContainsKey(update.GetUniqueId()))
				{
					mProcessedUpdates.Add(update.GetUniqueId(), false);
				}
			}

			HandleEula( 0 );
		}

		/// <summary>
		/// Process the EULAs serially. Once the user accepts/declines the EULA, then it will use recursion
		/// in the FormClosed event to process the next EULA.
		/// </summary>
		/// <param name="index"></param>
		private void HandleEula(int index)
		{
			sLogger.Debug("Handling EULAs");

			// Only one EULA form is open at a time. The loop stops at the first update still
			// needing an answer and returns, and the form's close handler resumes from the next
			// index. Updates without a EULA, or already answered in an earlier round, are passed
			// over.
			while (index < mUpdatesToInstall.Count)
			{
				UpdatePackage update = mUpdatesToInstall[index];
				string key = update.GetUniqueId();

				// Process only if it's not explicitly declined or accepted
				if (update.HasEndUserLicenseAgreement && !mAcceptedUpdates.ContainsKey(key) && !mDeclinedUpdates.ContainsKey(key))
				{
					sLogger.Debug("Launching EulaForm for " + key);
					EulaForm eulaForm = new EulaForm();
					// The anonymous handler captures this iteration's update, key and index, so
					// each form records its answer against its own package.
					eulaForm.FormClosed +=
						delegate(object sender, FormClosedEventArgs e)
						{
							sLogger.Debug("EulaForm_FormClosed with result = " + eulaForm.DialogResult);

							if (eulaForm.DialogResult != DialogResult.OK)
							{
								// User declined this EULA. Add this update to our declined updates.
								mDeclinedUpdates.Add(key, update);
							}
							else
							{
								// User accepted this Eula; add to the accepted updates.
								mAcceptedUpdates.Add(key, update);
							}

							// Recursively call using the next EULA in the list
							HandleEula(++index);
						};
					eulaForm.UpdatePackage = update;
					eulaForm.ApplySkin(LocalDialogData);
					ShowForm(eulaForm);
					return;
				}
				index++;
			}

			sLogger.Debug("DeclinedUpdates Count = " + mDeclinedUpdates.Count);
			sLogger.Debug("AcceptedUpdates Count = " + mAcceptedUpdates.Count);
			sLogger.Debug("UpdatesToInstall Count = " + mUpdatesToInstall.Count);

			// In fallback mode no custom message is shown and declined EULAs do not end the
			// workflow early. Install runs if anything is queued.
			if (FallbackMode)
			{
				if (mUpdatesToInstall.Count <= 0)
				{
					// Fallback mode but there are no updates to install
					sLogger.Debug("There are no updates to install, but we're in Fallback Mode.. just showing results");
					FinishWorkflow();
				}
				else
				{
					HandleDownloadAndInstall(true);
				}
			}
			else
			{
				// Only need to check for More.. (aka Custom Message) if 1) The app descriptor requests it AND
				// 2) There are updates to install (as opposed to simply downloading them).
				if (mDeclinedUpdates.Count == mUpdatesToInstall.Count)
				{
					sLogger.Debug("All EULAs were declined and there are no other updates to process.. showing RecentUpdatesForm");
					FinishWorkflow();
				}
				else if (mLocalDialogData.CustomMessageUri != null)
				{
					HandleCustomMessage();
				}
				else
				{
					// Install the updates
					HandleDownloadAndInstall(true);
				}
			}
		}

		private void HandleCustomMessage()
		{
			sLogger.Debug("Launching CustomMessageForm with CustomMessageUri = " + mLocalDialogData.CustomMessageUri);
			CustomMessageForm customMessageForm = new CustomMessageForm();
			customMessageForm.CustomMessageNavigated += CustomMessageForm_CustomMessageNavigated;
			customMessageForm.CustomMessageUri = mLocalDialogData.CustomMessageUri;
			customMessageForm.FormClosed += CustomMessageForm_FormClosed;
			customMessageForm.ApplySkin(LocalDialogData);
			ShowForm(customMessageForm);
		}

		private void CustomMessageForm_CustomMessageNavigated(object sender, WebBrowserNavigatedEventArgs e)
		{
			try
			{
				sLogger.Debug("Calling remote OnCustomMessageNavigated with URL '" + e.Url + "'");

				CustomMessageForm form = (CustomMessageForm)sender;
				long hwnd = form.Handle.ToInt64();
				mRemoteDialogData.OnCustomMessageNavigated(hwnd, e.Url);
			}
			catch (Exception ex)
			{
				sLogger.Error("Failed to call remote OnCustomMessageNavigated.", ex);
			}
		}

		private void CustomMessageForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			CustomMessageForm form = (CustomMessageForm)sender;
			sLogger.Debug("CustomMessageForm_FormClosed with result = " + form.DialogResult);
			// Closing the custom message without OK defers all updates rather than installing.
			if (form.DialogResult != DialogResult.OK)
			{
				Exit(UpdateDialogStatus.UpdatesAvailableButDeferred, false);
			}
			else
			{
				HandleDownloadAndInstall(true);
			}
		}

		private void HandleDownloadAndInstall(bool checkConnection)
		{
			sLogger.Debug("HandleDownloadAndInstall with checkConnection = " + checkConnection);
			if (checkConnection)
			{
				bool isConnectedToInternet = OSUtilities.IsConnectedToInternet;
				sLogger.Debug("isConnectedToInternet = " + isConnectedToInternet);
				// Asks to connect only when some non-declined update is not fully downloaded and
				// the machine is offline.
				if (IsDownloadNeeded() && !isConnectedToInternet)
				{
					ApplicationDescriptor app = ApplicationDescriptor.FromDatabase(LocalDialogData.ApplicationId);
					if ((app.InternetConnectionMethod == InternetConnectionMethod.InternetClient) &&
							InternetClientNative.IsInternetClientAvailable())
					{
						sLogger.Debug("InternetConnectionMethod = InternetClient && IsInternetClientAvailable");
						bool userCanceled = false;

						// On Vista/XP we need more than just the handle.  We need a form.
						if (InternetClientNative.NeedsInternetSetup())
						{
							sLogger.Debug("Running internet setup");
							InternetClientNative.RunInternetSetup(
								GetOwner(), Properties.Resources.InternetConnectionSetupText, out userCanceled);
						}

						if (!userCanceled)
						{
							// Make a connection
							sLogger.Debug("CheckForUpdates - before ICConnect");
							InternetClientNative.Connect(GetOwner(), out userCanceled);
							sLogger.Debug("CheckForUpdates - after ICConnect");
						}

						if (userCanceled)
						{
							sLogger.Debug("User canceled.. ");
							mDownloadDeferred = true;
							// When at least one non-declined update is fully downloaded, the
							// cancel does not end the workflow. Control falls through to the
							// install form, and mDownloadDeferred makes the remaining updates show
							// as deferred.
							if (!AreAnyFullyDownloadedUpdatesReadyToInstall())
							{
								if (FallbackMode)
								{
									// Don't install anything when fallback mode was taking place.
									// Procedure is to check for requisition collector updates in the background only.
									FinishWorkflow();
									return;
								}
								else
								{
									sLogger.Debug("Exiting with status UpdatesAvailableButDeferred ");
									// We're somewhat in the middle of the updates workflow, let's just bail out completely.
									Exit(UpdateDialogStatus.UpdatesAvailableButDeferred, false);
									return;
								}
							}
						}
					}
					else
					{
						sLogger.Debug("Use default internet connection method.. ask user to connect");
						ConnectToInternetForm connectToInternetForm = new ConnectToInternetForm();
						connectToInternetForm.FormClosed += ConnectToInternetForm_DownloadUpdates_FormClosed;
						connectToInternetForm.ApplySkin(LocalDialogData);
						ShowForm(connectToInternetForm);
						// The connect form's close handler continues this method with the
						// connection check off.
						return;
					}
				}
			}

			// Must reset this to IntPtr.Zero or the form doesn't show (it thinks it's already a child somewhere).
			// Keep in mind we don't need this handle anymore because this is the end of the workflow (either the install
			// will proceed or it's cancelled).
			LocalDialogData.OwnerHandle = System.IntPtr.Zero;

			// We're already connected or don't need it.. kick off the update
			sLogger.Debug("Launching InstallUpdatesForm");
			// Takes a snapshot of the declined and deferred activities now, at the point the
			// install form is created.
			InstallUpdatesForm form = new InstallUpdatesForm(
				GetDeferredUpdateActivities());
			form.FormClosed += InstallUpdatesForm_FormClosed;

			// The remote callbacks are wired only on the first pass, so the caller is not notified
			// a second time during a fallback retry.
			if (FallbackMode)
			{
				sLogger.Debug("Skipping hook events since we're in Fallback Mode -  we already called them");
			}
			else
			{
				sLogger.Debug("Hooking up custom event handlers");
				form.InstallInitiated += InstallUpdatesForm_InstallInitiated;
				// These custom messages are only shown once so skip for Fallback
				form.UpdateInitiating += InstallUpdatesForm_UpdateInitiating;
			}

			form.UpdatesToInstall = mUpdatesToInstall;
			form.ApplySkin(LocalDialogData);
			ShowForm(form);
			// Not sure it's reasonable to assume that we're already "connected" by this time.
			// We're not in the main app context.  However, for conistency, keep it this way.
			sLogger.Debug("Calling BringWindowToForeground");
			OSUtilities.BringWindowToForeground(form.Handle);
		}

		private void ConnectToInternetForm_DownloadUpdates_FormClosed(object sender, FormClosedEventArgs e)
		{
			ConnectToInternetForm form = (ConnectToInternetForm)sender;
			sLogger.Debug("ConnectToInternetForm_DownloadUpdates_FormClosed with result = " + form.DialogResult);
			if (form.DialogResult != DialogResult.OK)
			{
				// The user declined to connect, so the download is deferred.
				mDownloadDeferred = true;
				if (!AreAnyFullyDownloadedUpdatesReadyToInstall())
				{
					if (FallbackMode)
					{
						// Don't install anything when fallback mode was taking place.
						// Procedure is to check for requisition collector updates in the background only.
						FinishWorkflow();
						return;
					}
					else
					{
						sLogger.Debug("Exiting with status of UpdatesAvailableButDeferred");
						// We're somewhat in the middle of the updates workflow, let's just bail out completely.
						Exit(UpdateDialogStatus.UpdatesAvailableButDeferred, false);
						return;
					}
				}
			}
			// Called with false so the user is not asked to connect again after answering the form
			// once.
			HandleDownloadAndInstall(false);
		}

		private void InstallUpdatesForm_InstallInitiated(object sender, System.EventArgs e)
		{
			try
			{
				// Set before calling the remote side so the local flag holds even if the remote
				// assignment throws.
				mInstallInitiated = true;

				// In this case the app may self-terminate, so we're setting this flag
				// because the user has initiated the update.
				UpdateDialogStatus status = UpdateDialogStatus.InstallInitiated;
				mRemoteDialogData.UpdateDialogResult =
					new UpdateDialogResult(status, false);

				sLogger.Debug("InstallUpdatesForm_InstallInitiated with result = " + status);
			}
			catch (Exception ex)
			{
				sLogger.Warning("Failed to set remote update dialog result.", ex);
			}
		}

		private void InstallUpdatesForm_UpdateInitiating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				sLogger.Debug("Calling remote OnUpdateInitiating");

				InstallUpdatesForm form = (InstallUpdatesForm)sender;
				long hwnd = form.Handle.ToInt64();
				// Update initiating in the sense that it's about to actually execute an install - not just download
				e.Cancel = mRemoteDialogData.OnUpdateInitiating(hwnd);
			}
			catch (Exception ex)
			{
				sLogger.Error("Failed to call remote OnUpdateInitiating.", ex);
			}
		}

		private void InstallUpdatesForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			InstallUpdatesForm form = (InstallUpdatesForm)sender;

			sLogger.Debug("InstallUpdatesForm_FormClosed with result " + form.DialogResult);
			if (form.DialogResult != DialogResult.OK)
			{
				// Don't install anything when fallback mode was taking place.
				// Procedure is to check for requisition collector updates in the background only.
				if (FallbackMode)
				{
					FinishWorkflow();
					return;
				}
				else
				{
					// The cancel button was likely clicked.
					ExitThread();
					return;
				}
			}

			// Add the updates that we installed to our collection of installed updates.  We pass this data back - there is one
			// corner case where if you install application A and it gets updated to A+B and B is not listed in Manage Programs,
			// we cannot track the fact that it was updated so we need this workaround.
			foreach (UpdatePackage update in mUpdatesToInstall)
			{
				mInstalledUpdates.Add(update);
			}
			
			InstallUpdatesForm.SetRequiredRestartType(form.RequiredRestartType, ref mRequiredRestartType);

			// A failed install with nothing retryable goes straight to the results. Otherwise the
			// retryable ids are marked and the whole check runs again in fallback mode.
			if (form.InstallFailed && (form.RetryableUpdates.Count > 0))
			{
				sLogger.Warning("At least one update failed. Falling back.");
				foreach (UpdatePackage update in form.RetryableUpdates)
				{
					mProcessedUpdates[update.GetUniqueId()] = true;
				}

				// These resets must come before CheckForUpdates, which reads them: a fresh fetch,
				// no offline shortcut, no leftover deferral.
				mUpdatesToInstall = null; // Null this out so it can be re-fetched!!
				mConnectionFailed = false;
				mDownloadDeferred = false;
				FallbackMode = true;
				CheckForUpdates(true, false);
				return;
			}

			FinishWorkflow(form.TransientActivities);
		}

		private bool IsDownloadNeeded()
		{
			foreach (UpdatePackage update in mUpdatesToInstall)
			{
				string key = update.GetUniqueId();

				if (mDeclinedUpdates.ContainsKey(key))
				{
					sLogger.Debug("Skipping " + key + " because it's declined");
					continue;
				}

				DeliveryPackageDownloadPhase phase = update.DownloadPhase;
				// Any phase other than DownloadCompleted, for a non-declined update, means a download is still
				// needed. An empty or fully declined list needs none.
				if (phase != DeliveryPackageDownloadPhase.DownloadCompleted)
				{
					sLogger.Debug("Download needed - " + key + " has a phase of " + phase);
					return true;
				}
			}
			sLogger.Debug("Download not needed");
			return false;
		}

		/// <summary>
		/// <para>
		/// We need to return true if there is at least one update fully downloaded and ready to install.
		/// However
		/// </para>
		/// <para>
		/// If the user cancels out of an install and there was one package that was completely downloaded and some
		/// other packages that were not completely downloaded, we want to offer the install.  If the user happens to
		/// cancel out at this point, we should just bail out and tell the caller that the user deferred the updates
		/// (this is in the if !AreAnyFullyDownloadedUpdatesReadyToInstall() but inside the !FallbackMode check).
		/// </para>
		/// <para>
		/// Let's just pretend that the partially downloaded updates aren't there at all so if offering the install
		/// to the user with some "full" phase updates in which they decline to download the rest of it, we don't
		/// end up with a cancel condition that we honor which would then cause updates to be deferred
		/// (this is in the if IsDownloadNeeded() && !isConnectedToInternet check).
		/// </para>
		/// </summary>
		/// <returns></returns>
		private bool AreAnyFullyDownloadedUpdatesReadyToInstall()
		{
			foreach (UpdatePackage updatePackage in mUpdatesToInstall)
			{
				string key = updatePackage.GetUniqueId();

				if (!mDeclinedUpdates.ContainsKey(key) &&
					updatePackage.DownloadPhase == DeliveryPackageDownloadPhase.DownloadCompleted)
				{
					sLogger.Debug(key + " has been fully download and is ready to install ");
					return true;
				}
			}
			sLogger.Debug("Nothing is fully downloaded and ready to install. Sigh.");
			return false;
		}

		private void FinishWorkflow()
		{
			// Get the latest deferred updates and just tell the caller that there were no updates available.
			ReadOnlyCollection<UpdateActivity> localDeferredUpdateActivities = GetDeferredUpdateActivities();

			// Used when no install form ran, so only declined and deferred activities plus the
			// stored recent ones are shown.
			FinishWorkflow(
				new ReadOnlyCollection<UpdateActivity>(localDeferredUpdateActivities));
		}

		private void FinishWorkflow(ReadOnlyCollection<UpdateActivity> updateActivities)
		{
			sLogger.Debug("Launching recentUpdatesForm");
			ReadOnlyCollection<UpdateActivity> allUpdateActivities =
				AppendUnacknowledgedActivities(updateActivities);
			// The success confirmation may be skipped only when every merged activity succeeded.
			// One failure forces the form to be shown.
			bool failedActivity = false;
			foreach (UpdateActivity updateActivity in allUpdateActivities)
			{
				if (!updateActivity.IsSuccessful)
				{
					failedActivity = true;
					break;
				}
			}
			RecentUpdatesForm recentUpdatesForm = new RecentUpdatesForm(
				mLocalDialogData.SkipSuccessConfirmation &&
				!failedActivity);
			recentUpdatesForm.IsCurrent = true;
			recentUpdatesForm.RecentUpdates =
				RecentUpdatesForm.SortRecentUpdates(allUpdateActivities);
			// Matching counts are taken to mean that every activity shown is a declined EULA.
			// Closing then reports deferred and asks for no restart.
			if (!FallbackMode && (allUpdateActivities.Count == mDeclinedUpdates.Count))
			{
				recentUpdatesForm.FormClosed += RecentUpdatesForm_AllEulasDeclined_FormClosed;
			}
			else
			{
				recentUpdatesForm.FormClosed += RecentUpdatesForm_InstallUpdatesCompleted_FormClosed;
			}
			recentUpdatesForm.ApplySkin(LocalDialogData);
			ShowForm(recentUpdatesForm);
		}

		/// <summary>
		/// Merges the given transient activities with the recent update activities of the application,
		/// keeping one activity per version independent package id.
		/// </summary>
		/// <param name="transientActivities">The activities of this workflow</param>
		/// <returns>The merged activities</returns>
		protected ReadOnlyCollection<UpdateActivity> AppendUnacknowledgedActivities(ReadOnlyCollection<UpdateActivity> transientActivities)
		{
			// Keyed by version independent id, so two versions of one package collapse to a single
			// entry. SortedList also returns the values ordered by that id.
			SortedList<string, UpdateActivity> activities = new SortedList<string, UpdateActivity>();
			foreach (UpdateActivity activity in transientActivities)
			{
				string key = activity.UpdatePackage.VersionIndependentId;
				if (activities.ContainsKey(key))
				{
					activities[key] = Compare(activities[key], activity);
				}
				else
				{
					activities[key] = activity;
				}
			}

			UpdateManagerModel updateManagerModel = new UpdateManagerModel(LocalDialogData.ApplicationId);
			ReadOnlyCollection<UpdateActivity> recentActivities = updateManagerModel.RecentUpdateActivities;
			// Stored recent activities are merged after this run's, and Compare picks the survivor
			// when an id appears in both.
			foreach (UpdateActivity activity in recentActivities)
			{
				string key = activity.UpdatePackage.VersionIndependentId;
				if (activities.ContainsKey(key))
				{
					activities[key] = Compare(activities[key], activity);
				}
				else
				{
					activities[key] = activity;
				}
			}
			return new ReadOnlyCollection<UpdateActivity>(activities.Values);
		}

		/// <summary>
		/// Picks the more relevant of two activities: the later one, unless it was canceled
		/// and the earlier one was not.
		/// </summary>
		private UpdateActivity Compare(UpdateActivity activity1, UpdateActivity activity2)
		{
			UpdateActivity earlier = activity1;
			UpdateActivity later = activity2;
			// The order of the arguments does not matter, only EndDateTime. On equal times,
			// activity1 is the earlier one.
			if (earlier.EndDateTime > later.EndDateTime)
			{
				earlier = activity2;
				later = activity1;
			}

			// A cancel is replaced by the other activity. If both are canceled, the later one
			// wins. For example, a success at 10:00 and a cancel at 11:00 yield the success, and a
			// cancel at 10:00 and a success at 11:00 also yield the success.
			if (earlier.IsCancel)
			{
				return later;
			}
			if (later.IsCancel)
			{
				return earlier;
			}
			return later;
		}

		private void RecentUpdatesForm_AllEulasDeclined_FormClosed(object sender, FormClosedEventArgs e)
		{
			sLogger.Debug("RecentUpdatesForm_AllEulasDeclined_FormClosed");
			Exit(UpdateDialogStatus.UpdatesAvailableButDeferred, false);
		}

		private void RecentUpdatesForm_InstallUpdatesCompleted_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Now handle restart
			if (mRequiredRestartType == RestartType.Forced)
			{
				// We have to restart the computer
				sLogger.Debug("Launching RestartRequiredForm");
				RestartRequiredForm restartRequiredForm = new RestartRequiredForm();
				restartRequiredForm.FormClosed += RestartRequiredForm_FormClosed;
				restartRequiredForm.ApplySkin(LocalDialogData);
				ShowForm(restartRequiredForm);
			}
			else if (mRequiredRestartType == RestartType.Application)
			{
				// Just restart the applications
				sLogger.Debug("Launching RestartApplicationsForm");
				RestartApplicationsForm restartApplicationsForm = new RestartApplicationsForm();
				restartApplicationsForm.FormClosed += RestartApplicationsForm_FormClosed;
				restartApplicationsForm.InstalledUpdates = mInstalledUpdates;
				// Kept on top so the prompt is not hidden behind the applications it asks to
				// restart.
				restartApplicationsForm.TopMost = true;
				restartApplicationsForm.ApplySkin(LocalDialogData);
				ShowForm(restartApplicationsForm);
			}
			else
			{
				// if we installed updates we need to indicate that it's ok to exit!
				if (mInstallInitiated)
				{
					sLogger.Debug("mInstallInitiated = true. Exiting with status InstallCompleted.");
					Exit(UpdateDialogStatus.InstallCompleted, false);
				}
				else
				{
					sLogger.Debug("mInstallInitiated = false. Exiting with status UpdatesAvailableButDeferred.");
					Exit(UpdateDialogStatus.UpdatesAvailableButDeferred, false);
				}
			}
		}

		private void RestartApplicationsForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			sLogger.Debug("RestartApplicationsForm_FormClosed");
			Exit(UpdateDialogStatus.InstallCompleted, false);
		}

		private void RestartRequiredForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			RestartRequiredForm form = (RestartRequiredForm)sender;
			sLogger.Debug("RestartRequiredForm_FormClosed with result = " + form.DialogResult);
			if (form.DialogResult == DialogResult.OK)
			{
				try
				{
					UpdateManagerModel.RestartComputer();
				}
				catch (Exception)
				{
					// The status below is still InstallCompleted with exitNow, even if the restart
					// call failed.
					MessageBox.Show(Resources.TellUserManuallyRestartComputerText);
				}
			}
			// This is the only exit that asks the caller to exit now. It applies whether or not
			// the user agreed to restart.
			Exit(UpdateDialogStatus.InstallCompleted, true);
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Combines deferred update activities that must be carried over between update checks within
		/// this one workflow (i.e. if the user declines to download a 150MB update, we prompt them again
		/// with the same update later on so need to combine those deferred updates).
		/// </summary>
		/// <returns></returns>
		private ReadOnlyCollection<UpdateActivity> GetDeferredUpdateActivities()
		{
			sLogger.Debug("Entered GetDeferredUpdateActivities with mDownloadDeferred = " + mDownloadDeferred + " and mDeclinedUpdates count = " + mDeclinedUpdates.Count);
			List<UpdateActivity> deferredUpdateActivities = new List<UpdateActivity>();

			// Each declined EULA is reported as a Postponed install with the declined-licence
			// message.
			foreach (UpdatePackage update in mDeclinedUpdates.Values)
			{
				InstallUpdateActivity activity = new InstallUpdateActivity();
				activity.SetResultCode(ActivityStatus.Postponed);
				activity.SetErrorMessage(
					Intuit.Jalrato.Esd.WinClient.Application.Update.Properties.Resources.DeclinedLicenseAgreementText);
				activity.SetUpdatePackage(update);
				sLogger.Debug("Adding activity for deferred package: " + update.GetUniqueId());
				deferredUpdateActivities.Add(activity);
			}
			
			sLogger.Debug("deferredUpdateActivities count after mDeclinedUpdates processing = " + deferredUpdateActivities.Count);

			if (mDownloadDeferred)
			{
				// Need to go through each update and find any of the phases that were not completely
				// done (or modified, which is not applicable to a deferred condition since deferring
				// a modify makes no sense - we just halt the modify operation at the point in which we
				// gave the user the opportunity to halt the operation and in this case
				// there is no applicable post-processing left to do).
				foreach (UpdatePackage update in mUpdatesToInstall)
				{
					string key = update.GetUniqueId();

					// A declined update is already reported above, so it is not listed a second
					// time as a deferred download.
					if (mDeclinedUpdates.ContainsKey(key))
					{
						continue;
					}
					else if (update.DownloadPhase != DeliveryPackageDownloadPhase.DownloadCompleted)
					{
						DownloadUpdateActivity activity = new DownloadUpdateActivity();
						activity.SetErrorMessage(Resources.DownloadRequiredNoInternetText);
						activity.SetUpdatePackage(update);
						sLogger.Debug("Adding deferred activity for : " + key);
						deferredUpdateActivities.Add(activity);
					}
				}
			}

			sLogger.Debug("total deferredUpdateActivities count = " + deferredUpdateActivities.Count);
			return new ReadOnlyCollection<UpdateActivity>(deferredUpdateActivities);
		}

		private void Exit(UpdateDialogStatus status, bool exitNow)
		{
			UpdateDialogResult results = new UpdateDialogResult(status, exitNow);
			try
			{
				// A failure to set the remote result is logged, and the local dialog still closes.
				mRemoteDialogData.UpdateDialogResult = results;
			}
			catch (Exception ex)
			{
				sLogger.Warning("Failed to set remote update dialog result.", ex);
			}

			sLogger.Debug("Exiting workflow with result '" + results.ToString() + "'");
			Exit(DialogResult.OK);
		}

		#endregion
	}
}
