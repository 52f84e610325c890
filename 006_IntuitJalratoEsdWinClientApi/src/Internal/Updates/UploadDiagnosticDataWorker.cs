/*
 * Uploads an application's stored diagnostic activities to its metrics server on a separate
 * foreground thread. The thread first runs metrics processing. It then checks settings and
 * connectivity, gathers unsent activities for each delivery target, and may randomly skip the
 * upload. Surviving activities are sent in batches of at most 30. The constructor opens one
 * DeliveryPackageDataAccessor over the application's persistent store directory, and the code uses
 * it to read unsent activities, mark unwanted ones as ignored and mark uploaded ones as sent.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Core.Specific.Net;
using Intuit.Jalrato.Esd.WinClient.Api.Configuration;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.DataAccess;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.DataConversion;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;
using Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced;

using Intuit.Jalrato.Esd.Client.BusinessLogic.Specific;
using Intuit.Jalrato.Esd.Core.Portable.Definitions.Metrics;
using Intuit.Jalrato.Map.Features.Metrix;

namespace Intuit.Jalrato.Esd.WinClient.Api.Internal.Updates
{
    
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    internal class UploadDiagnosticDataWorker
    {
        
        private static ApiLogger mLog = ApiLogger.GetInstance(
                System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        
        /// <summary>
        /// Batch size for SendMetrics; for example, 65 activities become ceil(65/30) = 3 batches of
        /// 30, 30 and 5.
        /// </summary>
        private const int MAX_NUM_ACTIVITIES_TO_SEND = 30;
        
        private DeliveryPackageDataAccessor mDataAccessor;
        
        private string mPersistentStoreDirectory;
        
        private string mApplicationId;
        
        public UploadDiagnosticDataWorker(string applicationId)
        {
            this.mApplicationId = applicationId;
            // The directory is resolved once here; the same path backs the data accessor and is
            // passed to every SendEventsToServer call.
            this.mPersistentStoreDirectory = ApplicationDescriptor.GetExistingPersistentStoreDirectory(this.mApplicationId);
            this.mDataAccessor = new DeliveryPackageDataAccessor(this.mPersistentStoreDirectory);
        }
        
        /// <summary>
        /// When true, IsMetricsSendingAllowed also requires an Internet connection; when false,
        /// connectivity is not checked.
        /// </summary>
        public bool CheckConnection
        {
            get;
            set;
        }

        /// <summary>
        /// When true, UploadDiagnosticDataThread sends only on some runs, chosen by
        /// IsRandomNumberOK.
        /// </summary>
        public bool Randomize
        {
            get;
            set;
        }

        /// <summary>
        /// Returns as soon as the thread starts; the work runs in UploadDiagnosticDataThread with
        /// the targets passed as thread state.
        /// </summary>
        internal void UploadDiagnosticData(DeliveryTarget[] deliveryTargets)
        {
            ParameterizedThreadStart ts = new ParameterizedThreadStart(this.UploadDiagnosticDataThread);
            Thread thread = new Thread(ts);
            thread.Name = "UploadDiagnosticDataWorker Thread";
            thread.Priority = ThreadPriority.BelowNormal;
            // A foreground thread keeps the process alive until the upload finishes.
            thread.IsBackground = false;
            thread.Start(deliveryTargets);
        }
        
        /// <summary>
        /// stateInfo must be a DeliveryTarget[]; a failed cast, like any other exception here, is
        /// caught and logged by the outer catch, so nothing escapes the thread.
        /// </summary>
        internal void UploadDiagnosticDataThread(object stateInfo)
        {
            bool failedActivities;
            
            try
            {
                mLog.Debug("Entered UploadDiagnosticDataThread");

                // First, process metrics.
                try
                {
                    MetrixWorker worker = new MetrixWorker(ProcessingScope.ApplicationRunning);
                    worker.ProcessMetrixNow();
                }
                catch (Exception ex)
                {
                    // A metrics processing failure is only logged and does not stop the upload.
                    mLog.Error(ex);
                }
                
                if (!this.IsMetricsSendingAllowed())
                {
                    return;
                }
                
                Dictionary<DeliveryTarget, List<ActivityBase>> activitiesMap = new Dictionary<DeliveryTarget, List<ActivityBase>>();
                // The map is filled in place; the result is true when at least one collected
                // activity is a failure.
                failedActivities = this.GetSendableActivities(((DeliveryTarget[])(stateInfo)), activitiesMap);
                
                // The map is empty only when no target had unsent activities; a target whose
                // activities were all ignored still gets an entry with an empty list.
                if (activitiesMap.Count == 0)
                {
                    mLog.Info("There is no diagnostic data to upload.");
                    return;
                }

                // Random.Next excludes its upper bound, so (1, 3) draws 1 or 2 and sends about
                // half the time, while (1, 5) draws 1 to 4 and sends about a quarter of the time.
                if (this.Randomize)
                {
                    // Since we're sending metrics when an application is running, only send them some of the time,
                    // depending on a random number generator.

                    if (failedActivities)
                    {
                        // Here, we've got failures, which are highly valuable, so send them more often.

                        if (!this.IsRandomNumberOK(1, 3))
                        {
                            mLog.Debug("Randomly skipping upload of diagnostic data with failures");
                            return;
                        }
                    }
                    else
                    {
                        // This is the normal case where we haven't had any failures, so send the data less often.

                        if (!this.IsRandomNumberOK(1, 5))
                        {
                            mLog.Debug("Randomly skipping upload of diagnostic data");
                            return;
                        }
                    }
                }

                // An HttpException other than BadRequest is rethrown from SendMetrics and logged
                // by the catch below.
                this.SendMetrics(activitiesMap);
                
                mLog.Debug("Exiting UploadDiagnosticDataThread");
            }
            catch ( Exception ex )
            {
                mLog.Error("Unable to upload diagnostic data to server.", ex);
            }
        }
        
        /// <summary>
        /// The checks run in order, and the first one that fails logs its reason and returns false.
        /// </summary>
        internal bool IsMetricsSendingAllowed()
        {
            ApplicationSettings settings = ConfigurationManager.GetSettings(mApplicationId);

            if (settings.IsSetupRequired)
            {
                mLog.Info("Skipping upload of diagnostic data because updater preferences have not been set.");
                return false;
            }

            if (settings.PermitDiagnosticDataUpload == false)
            {
                mLog.Info("Unable to upload diagnostic data because PermitDiagnosticDataUpload in the config setting is false.");
                return false;
            }

            if (ConfigurationManager.GetGlobalSettings().PermitDiagnosticDataUpload == false)
            {
                mLog.Info("Unable to upload diagnostic data because PermitDiagnosticDataUpload registry setting is false.");
                return false;
            }

            // Because of short-circuit evaluation, IsConnectedToInternet is not evaluated when
            // CheckConnection is false.
            if (this.CheckConnection && ! OSUtilities.IsConnectedToInternet )
            {
                mLog.Info("Unable to upload diagnostic data because we are not connected to the Internet.");
                return false;
            }

            if (!settings.IsSendingEnabled)
            {
                mLog.Info("Unable to upload diagnostic data because Metrics sending is not enabled.");
                return false;
            }
            
            return true;
        }
        
        /// <summary>
        /// Repeating an equal target in deliveryTargets makes Dictionary.Add throw
        /// ArgumentException on the second occurrence.
        /// </summary>
        internal bool GetSendableActivities(
            DeliveryTarget[] deliveryTargets, 
            Dictionary<DeliveryTarget, List<ActivityBase>> activitiesMap)
        {
            mLog.Debug("Getting sendable activities");

            long failedActivitiesCount = 0;
            bool sendAllFailures = new ApplicationSettings(mApplicationId).SendAllFailures;

            foreach (DeliveryTarget target in deliveryTargets) 
            {
                List<ActivityBase> activities = this.mDataAccessor.GetUnsentActivities(target);

                if (activities.Count == 0)
                {
                    continue;
                }

                List<ActivityBase> alist = new List<ActivityBase>();

                foreach (ActivityBase activity in activities) 
                {
                    // An activity with no IsMetricsSender value is neither queued nor marked, so
                    // its stored state is left unchanged.
                    if(activity.IsMetricsSender == null)
                    {
                        mLog.Warning("Skipping activity because value hasn't been set.");
                        continue;
                    }
                    
                    // For example, a failed activity with IsMetricsSender false is queued when
                    // SendAllFailures is true; otherwise it is marked as ignored.
                    if (activity.IsMetricsSender.Value == true || (sendAllFailures && activity.IsFailure))
                    {
                        alist.Add(activity);
                        
                        if(activity.IsFailure)
                        {
                            failedActivitiesCount++; // count the failures
                        }
                    }
                    else
                    {
                        this.mDataAccessor.MarkActivityAsIgnored(activity);
                    }
                }

                activitiesMap.Add(target, alist);
            }

            return (failedActivitiesCount > 0);
        }
        
        private void SendMetrics(Dictionary<DeliveryTarget, List<ActivityBase>> activitiesMap)
        {
            mLog.Debug("Sending " + activitiesMap.Count + " activities");

            ApplicationSettings settings = new ApplicationSettings(mApplicationId);
            string metricsServerUrl = settings.MetricsServer;

            MessageManager messageManager = new MessageManager();
            
            foreach (DeliveryTarget deliveryTarget in activitiesMap.Keys) 
            {
                List<ActivityBase> activities = activitiesMap[deliveryTarget];

                // Double division with Math.Ceiling rounds partial batches up; an empty list gives
                // zero batches.
                int numBatches = (int)Math.Ceiling(((double)activities.Count) / ((double)MAX_NUM_ACTIVITIES_TO_SEND));

                for (int i = 0; i < numBatches; i++) 
                {
                    List<ActivityBase> activityBatch = new List<ActivityBase>();

                    // Each batch starts at index i * 30 and stops at the end of the list or when
                    // the batch is full.
                    for (int j = (i * MAX_NUM_ACTIVITIES_TO_SEND); 
                        (j < activities.Count) && (activityBatch.Count < MAX_NUM_ACTIVITIES_TO_SEND);
                        j++) 
                    {
                        activityBatch.Add(activities[j]);
                    }
                    
                    try 
                    {
                        Events events = DataConverter.Convert(activityBatch);

                        messageManager.SendEventsToServer(
                            this.mPersistentStoreDirectory,
                            metricsServerUrl, 
                            events, 
                            deliveryTarget.ChannelIdToServer);
                    }
                    catch (HttpException ex) 
                    {
                        // On BadRequest the batch falls through and is still marked as sent below.
                        // Any other HttpException aborts the remaining batches and targets, and
                        // batches already sent stay marked.
                        if ((ex.HttpStatusCode.HasValue == true) 
                            && (ex.HttpStatusCode.Value == System.Net.HttpStatusCode.BadRequest)) 
                        {
                            // The server is rejecting the data entirely. Mark them all 
                            // as sent since they will never be accepted by the server.

                            mLog.Error("Failed to send activities to server (bad request).", ex);
                        }
                        else 
                        {
                            throw;
                        }
                    }

                    // This runs only after a successful send or a BadRequest, so an exception from
                    // DataConverter.Convert leaves the batch unmarked.
                    foreach (ActivityBase activity in activityBatch) 
                    {
                        this.mDataAccessor.MarkActivityAsSent(activity);
                    }
                }
                
                mLog.Debug("Activities sent");
            }
        }
        
        /// <summary>
        /// Returns true only when the draw is 1, so this works only with min = 1, which gives a
        /// chance of 1 in (max - min).
        /// </summary>
        internal bool IsRandomNumberOK(int min, int max)
        {
            Random rand = new Random();
            int num = rand.Next(min, max);

            if(num == 1)
            {
                return true;
            }

            return false;
        }
    }
}
