/*
 * Turns application events into usage-metric events sent through the shared metrics service. An
 * instance built from the tax return controller reports return creation plus install-date and
 * system-profile data, while an instance built from the interview controller reports interview
 * navigation and filing results. The two share only the static current return id: the creation
 * handler sets it, and navigation events are sent only once it is known. Navigation events are
 * collapsed so that staying in the same category or topic sends nothing. Every handler first
 * checks that the service is enabled, and logs rather than rethrows the exceptions it catches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;

using Microsoft.Win32;

using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Reporter;
using Intuit.Dalvevik.Wte.Service.Filing;

using Intuit.Dalvevik.Wte.UseCase.Interview;
using Intuit.Dalvevik.Wte.UseCase.TaxReturn;

namespace TurboTax
{
    public class MetricsAggregator
    {
        /// <summary>
        /// Static so the interview-side instance can tag its events with the id recorded by the
        /// tax-return-side instance; it stays null until a return is created.
        /// </summary>
        static string m_currentTaxReturnId = null;

        /// <summary>
        /// Last outline category seen, compared ignoring case to suppress repeats; cleared when a
        /// new return is created.
        /// </summary>
        string m_lastInterviewCategory = null;
        /// <summary>
        /// Last EZ step topic that matched a filter key, used the same way for step navigation.
        /// </summary>
        string m_lastEZStepTopicID = null;

        /// <summary>
        /// Maps a substring looked for in outline identifiers and EZ step topic ids to the event
        /// name that is sent; for example, a topic id containing EP_STATE yields a "State Taxes"
        /// event.
        /// </summary>
        static Dictionary<string, string> m_eventFilterDictionary = new Dictionary<string, string>()
        {
            {"EP_STATE", "State Taxes"},
            {"EP_FILING.xml", "Finish and File"},
            {"EFCHECKSTATUS", "Check E-File Status"},
        };

        /// <summary>
        /// Every other constructor chains here, so each instance re-registers the same static
        /// filler for default event details.
        /// </summary>
        public MetricsAggregator()
        {
            // Pass default handler for PopulateDefaultMetricsEventContext while instantiating TurboTax metrics
            MetricsEventService.Instance.DefaultEventDetailsHandler = PopulateDefaultMetricsEventContext;
        }

        /// <summary>
        /// Adds the product name and version of the assembly containing this class, plus a package
        /// code read by XPath from configuration, which defaults to an empty string when absent.
        /// </summary>
        private static void PopulateDefaultMetricsEventContext(MetricsEventContext context)
        {
            Assembly assembly = Assembly.GetAssembly(typeof(MetricsAggregator));
            AssemblyName assemblyName = assembly.GetName();

            context.EventDetails["Product"] = assemblyName.Name;
            context.EventDetails["Version"] = assemblyName.Version.ToString();
            context.EventDetails["PackageCode"] = Intuit.Dalvevik.Map.ConfigManager.GetStringUsingXPath("WntaConfiguration", Intuit.Dalvevik.Map.ConfigManager.ConfigSettingsKey, "//Item[@Section='Options']/@PackageCode", "");
        }

        /// <summary>
        /// Subscribes to return creation only if the service is enabled at construction time; the
        /// handler checks again on each call.
        /// </summary>
        public MetricsAggregator(TaxReturnUseCaseController ctrllr)
            : this()
        {
            if (MetricsEventService.Instance.EnableService)
            {
                ctrllr.TaxReturnCreated += new EventHandler<TaxReturnCreatedEventArgs>(TaxReturnCreatedHandler);
            }
        }

        /// <summary>
        /// Reads an install date from a fixed key under HKEY_LOCAL_MACHINE, opened read-only, and
        /// sends it as a ProductInstalled event. A missing key, or an empty or non-string value
        /// (the as cast turns it into null), sends nothing.
        /// </summary>
        private void PostInstallationTimeMetricsEvent()
        {
            if (!MetricsEventService.Instance.EnableService)
            {
                return;
            }
            RegistryKey regKey = null;
            try
            {
                regKey = Registry.LocalMachine.OpenSubKey(string.Format(@"SOFTWARE\Intuit\{0}", "TY09"), false);
                if (regKey != null)
                {
                    string installationTime = regKey.GetValue("InstallDate", "") as string;
                    if (!string.IsNullOrEmpty(installationTime))
                    {
                        MetricsEventContext context = new MetricsEventContext("ProductInstalled");
                        context.EventDetails["InstallationDate"] = installationTime;
                        MetricsEventService.Instance.SendMetricsEvent(context);
                    }
                }
            }
            catch (FileNotFoundException ex)
            {
                Logger.Instance().Error("Metrix Service Disabled");
                Logger.Instance().Error(ex);
            }
            catch (ArgumentException ae)
            {
                Logger.Instance().Error("Failed to generate installer metrics", ae);
            }
            catch (System.Security.SecurityException se)
            {
                Logger.Instance().Error("Failed to generate installer metrics", se);
            }
            finally
            {
                // The key is closed on every path, including after a caught exception.
                if (regKey != null)
                {
                    regKey.Close();
                }
            }
        }

        private void PostSystemProfileMetricsEvent()
        {
            if (!MetricsEventService.Instance.EnableService)
            {
                return;
            }
            try
            {
                // Sent only when the singleton is the concrete MetricsEventService; any other
                // implementation is skipped without logging.
                MetricsEventService srv = MetricsEventService.Instance as MetricsEventService;
                if (srv != null)
                {
                    srv.SendSystemProfileMetrics();
                }
            }
            catch (FileNotFoundException ex)
            {
                Logger.Instance().Error("Metrix Event Service Disabled");
                Logger.Instance().Error(ex);
            }
        }

        /// <summary>
        /// Runs on every return creation and records the new id for later navigation events. Only a
        /// return with an empty name produces the TaxReturnCreated, install-date and system-profile
        /// events.
        /// </summary>
        private void TaxReturnCreatedHandler(object sender, TaxReturnCreatedEventArgs args)
        {
            if (!MetricsEventService.Instance.EnableService)
            {
                return;
            }

            try
            {
                // Reset before the null checks, so the first navigation in the new return counts
                // as a change even if it matches the previous return's last category.
                m_lastInterviewCategory = null;
                m_lastEZStepTopicID = null;

                if (args == null)
                    return;

                if (args.NewTaxReturn == null)
                    return;

                // Stored before the name check, so a named return still becomes the id that
                // navigation events are tagged with.
                m_currentTaxReturnId = args.NewTaxReturn.Id;

                if (!string.IsNullOrEmpty(args.NewTaxReturn.Name))
                    return;

                MetricsEventContext metrixContext = new MetricsEventContext("TaxReturnCreated");
                metrixContext.EventDetails["TaxReturnID"] = args.NewTaxReturn.Id;

                MetricsEventService.Instance.SendMetricsEvent(metrixContext);

                PostInstallationTimeMetricsEvent();
                PostSystemProfileMetricsEvent();
            }
            catch (FileNotFoundException ex)
            {
                Logger.Instance().Error("Metrix Event Service Disabled");
                Logger.Instance().Error(ex);
            }
            catch (ArgumentNullException ex)
            {
                Logger.Instance().Error(ex);
            }
        }
        /// <summary>
        /// Subscribes to interview navigation notifications and to filing results, again only when
        /// the service is enabled at construction.
        /// </summary>
        public MetricsAggregator(InterviewUseCaseController interviewController)
            : this()
        {
            if (MetricsEventService.Instance.EnableService)
            {
                ServiceMediator.EventMediator.Subscribe(Navigation.NavigationNotification, InterviewEventHandler);
                FilingService.Instance.ReturnFiled += new EventHandler<AgencyFilingStatusEventArgs>(Instance_ReturnFiled);
            }
        }

        private void InterviewEventHandler(object sender, EventArgs e)
        {
            if (!MetricsEventService.Instance.EnableService)
            {
                return;
            }

            try
            {
                MetricsEventContext metrixContext = null;

                if (e is InterviewNavigationEventArgs)
                {
                    InterviewNavigationEventArgs eventArgs = e as InterviewNavigationEventArgs;

                    ICollection<OutlineItem> pathItems = eventArgs.PathToCurrentItem;
                    string currentInterviewCategoryName = null;
                    // Cleared on any outline navigation, so a later EZ step visit to the same
                    // topic is reported again.
                    m_lastEZStepTopicID = null;

                    // Takes the first path item that has a category name or whose identifier
                    // contains a filter key, and within one item the category name wins. For
                    // example, an item with no category and the identifier "EP_FILING.xml" yields
                    // "Finish and File".
                    if (pathItems != null)
                    {
                        // Early index in path is preferred as it is usually more meaningful that later items and we stop at first success
                        foreach (OutlineItem candidate in pathItems)
                        {
                            if (candidate.CategoryName != null)
                            {
                                currentInterviewCategoryName = candidate.CategoryName;
                                break;
                            }
                            if (candidate.Identifier != null)
                            {
                                string identifier = candidate.Identifier;
                                IEnumerable<string> keys = m_eventFilterDictionary.Keys.Where(key => identifier.Contains(key));
                                if (keys.Count() > 0)
                                {
                                    string outlineItemName = m_eventFilterDictionary[keys.First()];
                                    currentInterviewCategoryName = outlineItemName;
                                    break;
                                }
                            }
                        }

                        // The same category as last time, ignoring case, sends nothing and leaves
                        // the state unchanged.
                        if (m_lastInterviewCategory != null && string.Compare(m_lastInterviewCategory, currentInterviewCategoryName, true) == 0)
                        {
                            return;
                        }

                        // "Print and File", with exactly this case, is still recorded as the last
                        // category below but never produces an event.
                        if (string.Compare(currentInterviewCategoryName, "Print and File") != 0)
                        {
                            metrixContext = new MetricsEventContext(currentInterviewCategoryName);
                        }

                        m_lastInterviewCategory = currentInterviewCategoryName;
                    }
                }
                else if (e is EZStepNavigationEventArgs)
                {
                    EZStepNavigationEventArgs eventArgs = e as EZStepNavigationEventArgs;

                    string currentEZStepTopicID = eventArgs.TopicId;

                    if (m_lastEZStepTopicID != null && string.Compare(m_lastEZStepTopicID, currentEZStepTopicID, true) == 0)
                    {
                        return;
                    }

                    // There is no break, so when several keys occur in the topic id, the last
                    // match in enumeration order sets the event name. The topic is remembered only
                    // on a match, so unmatched topics are never deduplicated. A null TopicId
                    // throws NullReferenceException, which the catch below logs.
                    foreach (KeyValuePair<string, string> pair in m_eventFilterDictionary)
                    {
                        if (currentEZStepTopicID.Contains(pair.Key))
                        {
                            metrixContext = new MetricsEventContext(pair.Value);

                            m_lastEZStepTopicID = currentEZStepTopicID;
                        }
                    }
                }

                // Events built before any return exists are dropped, even though the last category
                // or topic has already been updated.
                if (metrixContext != null && m_currentTaxReturnId != null)
                {
                    metrixContext.EventDetails["TaxReturnID"] = m_currentTaxReturnId;

                    MetricsEventService.Instance.SendMetricsEvent(metrixContext);
                }
            }
            catch (FileNotFoundException ex)
            {
                Logger.Instance().Error("Can't send metrix event");
                Logger.Instance().Error(ex);
            }
            catch (NullReferenceException ex)
            {
                Logger.Instance().Error(ex);
            }
        }

        /// <summary>
        /// Maps the filing type to an event name and always sends. The event is tagged with the
        /// project id from the event args rather than the stored return id.
        /// </summary>
        void Instance_ReturnFiled(object sender, AgencyFilingStatusEventArgs e)
        {
            if (!MetricsEventService.Instance.EnableService)
            {
                return;
            }

            try
            {
                MetricsEventContext metrixContext = new MetricsEventContext();

                // Cases match exact values: only the listed single flags and the one three-flag
                // combination set a name. StatePrint and any other value fall through with the
                // name left as the parameterless constructor set it.
                switch (e.Filings)
                {
                    case AgencyFilingStatus.AgencyFilingTypes.StatePrintFile:
                        metrixContext.EventName = "Print To File";
                        metrixContext.EventDetails["PrintDetails"] = "All Official Forms";
                        break;
                    case AgencyFilingStatus.AgencyFilingTypes.IRSEFile:
                    case AgencyFilingStatus.AgencyFilingTypes.IRSPrintFile:
                    case AgencyFilingStatus.AgencyFilingTypes.StateEFile:
                    case (AgencyFilingStatus.AgencyFilingTypes.IRSEFile | AgencyFilingStatus.AgencyFilingTypes.IRSPrintFile | AgencyFilingStatus.AgencyFilingTypes.StateEFile):
                        metrixContext.EventName = "Electronically Filed";
                        break;
                    case AgencyFilingStatus.AgencyFilingTypes.StatePrint:
                    default:
                        break;
                }

                metrixContext.EventDetails["TaxReturnID"] = e.TaxReturnProjectId;

                MetricsEventService.Instance.SendMetricsEvent(metrixContext);
            }
            catch (FileNotFoundException ex)
            {
                Logger.Instance().Error("Can't send metrix event");
                Logger.Instance().Error(ex);
            }
            catch (NullReferenceException ex)
            {
                Logger.Instance().Error(ex);
            }
        }
    }
}
