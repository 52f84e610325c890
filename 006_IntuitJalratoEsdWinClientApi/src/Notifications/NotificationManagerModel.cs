using System;
using System.Collections.Generic;
using System.Text;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Collections.Specialized;

using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.DataAccess;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.DataConversion;
using Intuit.Jalrato.Esd.WinClient.Api.Exceptions;

namespace Intuit.Jalrato.Esd.WinClient.Api.Notifications
{
    /// <summary>
    /// Use this class to manage locally cached notifications.
    /// </summary>
    public class NotificationManagerModel
    {
        /// <summary>
        /// Manages cached notifications for one registered application and, optionally, a chosen
        /// set of its components.
        /// </summary>
        private static readonly ApiLogger mLog = ApiLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        private string mApplicationId;

        private bool mExcludeApplication;

        /// <summary>
        /// Null means no component filter, so every enabled component is included. An empty list
        /// means no components at all.
        /// </summary>
        private List<string> mComponentIds = new List<string>();

        /// <summary>
        /// Default cap used by the public GetNotificationsFromLocalMachine. It must stay positive.
        /// </summary>
        private int mMaxNotificationsToRetrieve = 1000;

        #region Constructors

        /// <summary>
        /// Creates an instance of the <typeparamref name="Intuit.JALRATO.Esd.WinClient.Api.Notification.NotificationManager"/> class.
        /// </summary>
        /// <param name="applicationId">The ID of the application.</param>
        public NotificationManagerModel(string applicationId)
        {
            try
            {
                this.Initialize(applicationId, null, false);
            }
            catch (Exception ex)
            {
                mLog.Error(ex);

                if (ex is BaseException == false)
                {
                    throw new GeneralException(ex.Message, ex);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Creates an instance of the <typeparamref name="Intuit.JALRATO.Esd.WinClient.Api.Notification.NotificationManager"/> class.
        /// </summary>
        /// <param name="applicationId">The ID of the application.</param>
        /// <param name="componentId">
        /// The ID of the component. Notifications targeted to other components will 
        /// not be returned by this instance.
        /// </param>
        public NotificationManagerModel(string applicationId, string componentId)
        {
            try
            {
                // The component ID is checked here, so a null or empty ID fails before
                // registration is looked up.
                ParamValidator.CheckIsNotNullOrEmptyString(componentId, "componentId");
                StringCollection componentIds = new StringCollection();
                componentIds.Add(componentId);
                this.Initialize(applicationId, componentIds, false);
            }
            catch (Exception ex)
            {
                mLog.Error(ex);

                if (ex is BaseException == false)
                {
                    throw new GeneralException(ex.Message, ex);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Creates an instance of the <typeparamref name="Intuit.JALRATO.Esd.WinClient.Api.Notification.NotificationManager"/> class.
        /// </summary>
        /// <param name="applicationId">The ID of the application.</param>
        /// <param name="componentIds">
        /// A collection of Strings that represent components. Notifications targeted to other components 
        /// will not be returned by this instance.
        /// </param>
        public NotificationManagerModel(string applicationId, StringCollection componentIds)
        {
            try
            {
                this.Initialize(applicationId, componentIds, false);
            }
            catch (Exception ex)
            {
                mLog.Error(ex);

                if (ex is BaseException == false)
                {
                    throw new GeneralException(ex.Message, ex);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Creates an instance of the <typeparamref name="Intuit.JALRATO.Esd.WinClient.Api.Notification.NotificationManager"/> class.
        /// </summary>
        /// <param name="applicationId">The ID of the application.</param>
        /// <param name="excludeApplication">
        /// Specifies that the application is to be excluded by this notification manager. If true, then
        /// this instance <b>will not</b> return any notifcations targeted to the application, but will still
        /// return notifications targeted at the components. <b>Note:</b> This parameter is ignored if the 
        /// value of <paramref name="applicationId"/> is null.
        /// </param>
        public NotificationManagerModel(string applicationId, StringCollection componentIds, bool excludeApplication)
        {
            try
            {
                this.Initialize(applicationId, componentIds, excludeApplication);
            }
            catch (Exception ex)
            {
                mLog.Error(ex);

                if (ex is BaseException == false)
                {
                    throw new GeneralException(ex.Message, ex);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Validates registration before assigning any fields. The application and every listed
        /// component must be registered, or an exception is thrown. An empty component list
        /// combined with excludeApplication is rejected because it would match nothing.
        /// </summary>
        private void Initialize(
            string applicationId,
            StringCollection componentIds, 
            bool excludeApplication)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");
            string persistentStoreDirectory = ApplicationDescriptor.GetExistingPersistentStoreDirectory(applicationId);
            DeliveryTargetDataAccessor dataAccessor = new DeliveryTargetDataAccessor(persistentStoreDirectory);

            // Checked first, so an unregistered application fails before any component is
            // examined.
            if (!dataAccessor.IsDeliveryTargetRegistered(applicationId))
            {
                throw new Exceptions.ApplicationNotRegisteredException(applicationId);
            }

            if (componentIds != null)
            {
                if (excludeApplication && (componentIds.Count == 0))
                {
                    throw new ArgumentOutOfRangeException("componentIds");
                }

                foreach (String componentId in componentIds)
                {
                    if (!dataAccessor.IsDeliveryTargetRegistered(applicationId, componentId))
                    {
                        throw new ComponentNotRegisteredException(applicationId, componentId);
                    }

                    // Components are added as they are checked, but the instance is unusable if a
                    // later one fails, because the constructor then throws.
                    this.mComponentIds.Add(componentId);
                }
            }
            else
            {
                // Replaces the list with null, which GetNotificationsFromLocalMachine treats as
                // "all enabled components".
                this.mComponentIds = null;
            }

            this.mApplicationId = applicationId;
            this.mExcludeApplication = excludeApplication;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The ID of the application targeted by this instance.
        /// </summary>
        public string ApplicationId
        {
            get
            {
                try
                {
                    return this.mApplicationId;
                }
                catch (Exception ex)
                {
                    mLog.Error(ex);

                    if (ex is BaseException == false)
                    {
                        throw new GeneralException(ex.Message, ex);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// True if the application is excluded from targeting. Notifications targeted to the 
        /// application will not be returned by this instance.
        /// </summary>
        public bool ExcludeApplication
        {
            get
            {
                try
                {
                    return this.mExcludeApplication;
                }
                catch (Exception ex)
                {
                    mLog.Error(ex);

                    if (ex is BaseException == false)
                    {
                        throw new GeneralException(ex.Message, ex);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// A list of Strings that represent components. Notifications targeted to other components 
        /// will not be returned by this instance.
        /// </summary>
        public ReadOnlyCollection<string> ComponentIds
        {
            get
            {
                try
                {
                    mLog.Method(MethodBase.GetCurrentMethod());
                    // When no component list was given, mComponentIds is null, and the enabled
                    // components of the application are returned instead.
                    List<string> componentIds = this.mComponentIds;
                    if (componentIds == null)
                    {
                        componentIds = new List<string>();
                        foreach (ComponentDescriptor component in ApplicationDescriptor.FromDatabase(this.mApplicationId).Components)
                        {
                            if (component.GetEnabled())
                            {
                                componentIds.Add(component.GetComponentId());
                            }
                        }
                    }
                    ReadOnlyCollection<string> readOnlyComponents = new ReadOnlyCollection<string>(componentIds);
                    return readOnlyComponents;
                }
                catch (Exception ex)
                {
                    mLog.Error(ex);

                    if (ex is BaseException == false)
                    {
                        throw new GeneralException(ex.Message, ex);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Get or sets the value of the maximum number of notifications to retrieve when 
        /// calling <typeparamref name="Intuit.JALRATO.Esd.WinClient.Api.Notification.NotificationManager.GetNotificationsFromLocalMachine()"/>.
        /// </summary>
        public int MaxNotificationsToRetrieve
        {
            set
            {
                try
                {
                    mLog.Method(MethodBase.GetCurrentMethod(), value);

                    // Zero and negative values are rejected. The check is skipped by the getter
                    // path, so the stored value is always at least 1.
                    if (value <= 0)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    this.mMaxNotificationsToRetrieve = value;
                }
                catch (Exception ex)
                {
                    mLog.Error(ex);

                    if (ex is BaseException == false)
                    {
                        throw new GeneralException(ex.Message, ex);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
            get
            {
                return this.mMaxNotificationsToRetrieve;
            }
        }

        /// <summary>
        /// Determines if unread notifications exists (they haven't been marked as read)
        /// </summary>
        /// <remarks>
        /// If one or more notifications are targeted to this manager then this 
        /// method will return true, otherwise it will return false.
        /// 
        /// This method is useful if you want to display a visual notification to the 
        /// user to let them know a problem may exist with an update.
        /// </remarks>
        public bool AreUnreadNotificationsAvailable
        {
            get
            {
                try
                {
                    mLog.Method(MethodBase.GetCurrentMethod());
                    // Fetching at most one notification is enough to answer yes or no.
                    ReadOnlyCollection<NotificationPackage> notifications = 
                        this.GetNotificationsFromLocalMachine(NotificationReadStatus.Unread, 1);
                    return notifications.Count > 0;
                }
                catch (Exception ex)
                {
                    mLog.Error(ex);

                    if (ex is BaseException == false)
                    {
                        throw new GeneralException(ex.Message, ex);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Determines if either unread and/or read notifications exists.
        /// </summary>
        /// <remarks>
        /// If one or more notifications are targeted to this manager then this 
        /// method will return true, otherwise it will return false.
        /// </remarks>
        public bool AreNotificationsAvailable
        {
            get
            {
                try
                {
                    mLog.Method(MethodBase.GetCurrentMethod());
                    ReadOnlyCollection<NotificationPackage> notifications = 
                        this.GetNotificationsFromLocalMachine(NotificationReadStatus.ReadOrUnread, 1);
                    return notifications.Count > 0;
                }
                catch (Exception ex)
                {
                    mLog.Error(ex);

                    if (ex is BaseException == false)
                    {
                        throw new GeneralException(ex.Message, ex);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns the current list of notifications for the specified read status targeted to the 
        /// application and components specified in this instance.
        /// </summary>
        /// <param name="notificationReadStatus">
        /// The read status of the notification that should be retunred.
        /// </param>
        public ReadOnlyCollection<NotificationPackage> GetNotificationsFromLocalMachine(
            NotificationReadStatus notificationReadStatus)
        {
            try
            {
                mLog.Method(MethodBase.GetCurrentMethod(), notificationReadStatus);

                ParamValidator.CheckIsValidEnum(notificationReadStatus, "notificationReadStatus");
                return this.GetNotificationsFromLocalMachine(notificationReadStatus, this.mMaxNotificationsToRetrieve);
            }
            catch (Exception ex)
            {
                mLog.Error(ex);

                if (ex is BaseException == false)
                {
                    throw new GeneralException(ex.Message, ex);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns the current list of notifications for the specified read status targeted to the 
        /// application and components specified in this instance.
        /// </summary>
        /// <param name="notificationReadStatus">
        /// The read status of the notification that should be retunred.
        /// </param>
        /// <param name="maxNotifications">The maximum number of notifications to return.</param>
        private ReadOnlyCollection<NotificationPackage> GetNotificationsFromLocalMachine(
            NotificationReadStatus notificationReadStatus, int maxNotifications)
        {
            // Builds the target list from the application (unless excluded) plus the enabled
            // components that pass the filter, then reads up to maxNotifications matching
            // packages. If the list is empty the call still goes to the accessor with no targets.
            try
            {
                mLog.Method(MethodBase.GetCurrentMethod(), notificationReadStatus, maxNotifications);
                List<NotificationPackage> notificationPackages = new List<NotificationPackage>();
                string persistentStoreDirectory = ApplicationDescriptor.GetExistingPersistentStoreDirectory(this.mApplicationId);
                DeliveryPackageDataAccessor packageDataAcessor = new DeliveryPackageDataAccessor(persistentStoreDirectory);
                ApplicationDescriptor applicationDescriptor = ApplicationDescriptor.FromDatabase(this.mApplicationId);

                List<DeliveryTarget> targets = new List<DeliveryTarget>();

                if ((mApplicationId != null) && (!this.mExcludeApplication))
                {
                    targets.Add(applicationDescriptor);
                }

                // Components are skipped entirely when the filter is an empty list. A non-null
                // list keeps only enabled components whose ID appears in it, and each component is
                // added at most once.
                if ((this.mComponentIds == null) || (this.mComponentIds.Count > 0))
                {
                    foreach (ComponentDescriptor component in applicationDescriptor.Components)
                    {
                        if (this.mComponentIds == null)
                        {
                            if (component.GetEnabled())
                            {
                                targets.Add(component);
                            }
                        }
                        else
                        {
                            foreach (string componentId in this.mComponentIds)
                            {
                                if ((componentId == component.GetComponentId())
                                    && (component.GetEnabled() == true))
                                {
                                    targets.Add(component);
                                    // Stops at the first matching ID so a duplicate ID in the
                                    // filter does not add the component twice.
                                    break;
                                }
                            }
                        }
                    }
                }

                DeliveryPackageData[] notifications = 
                    packageDataAcessor.GetNotifications(targets.ToArray(), notificationReadStatus, maxNotifications);
                
                foreach (DeliveryPackageData notification in notifications) 
                {
                    // Entries that fail to convert are dropped, so the result can hold fewer items
                    // than were read.
                    this.TryAddNotification(notificationPackages, notification);
                }

                ReadOnlyCollection<NotificationPackage> readOnlyNotifications = new ReadOnlyCollection<NotificationPackage>(notificationPackages);
                return readOnlyNotifications;
            }
            catch (Exception ex)
            {
                mLog.Error(ex);

                if (ex is BaseException == false)
                {
                    throw new GeneralException(ex.Message, ex);
                }
                else
                {
                    throw;
                }
            }
        }

        private void TryAddNotification(List<NotificationPackage> notificationPackages, DeliveryPackageData data)
        {
            try
            {
                // The cast throws if the converted package is not a NotificationPackage. That is
                // caught and logged, and the item is skipped.
                NotificationPackage notificationPackage = (NotificationPackage)DataConverter.Convert(data, this.mApplicationId);
                notificationPackages.Add(notificationPackage);
            }
            catch (Exception ex)
            {
                mLog.Error(ex);
            }
        }
        #endregion
    }
}
