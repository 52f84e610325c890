using System;
using System.Collections.Generic;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.DataAccess;

namespace Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced
{
    /// <summary>
    /// The update engine of one registered application: which updates are available, and what
    /// was installed recently.
    /// </summary>
    public partial class UpdateManagerModel
    {
        private readonly string mApplicationId;

        public UpdateManagerModel(string applicationId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");
            // Throws when the application is not registered.
            ApplicationDescriptor.GetExistingPersistentStoreDirectory(applicationId);
            mApplicationId = applicationId;
        }

        public string ApplicationId
        {
            get { return mApplicationId; }
        }

        /// <summary>The application and its enabled components.</summary>
        internal DeliveryTarget[] GetDeliveryTargets()
        {
            ApplicationDescriptor application = ApplicationDescriptor.FromDatabase(mApplicationId);
            List<DeliveryTarget> targets = new List<DeliveryTarget>();
            targets.Add(application);
            foreach (ComponentDescriptor component in application.Components)
            {
                if (component.GetEnabled())
                {
                    targets.Add(component);
                }
            }
            return targets.ToArray();
        }

        /// <summary>Whether installs have finished that the user has not yet seen.</summary>
        public bool AreRecentUpdateActivitiesAvailable
        {
            get
            {
                DeliveryPackageDataAccessor accessor = new DeliveryPackageDataAccessor(
                    ApplicationDescriptor.GetExistingPersistentStoreDirectory(mApplicationId));
                return accessor.GetUnacknowledgedInstallActivities(GetDeliveryTargets()).Count > 0;
            }
        }

        /// <summary>Whether updates meant for the application's start are available.</summary>
        public bool AreStartupUpdatesAvailable
        {
            get { throw new NotImplementedException("The update check belongs to the update engine."); }
        }
    }
}
