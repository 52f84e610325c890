using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Delivery
{

    /// <summary>
    /// Prefill Service interface.
    /// </summary>
    public interface IDeliveryService
    {

        /// <summary>
        /// Get list of installed layout and state layouts.
        /// </summary>
        /// <returns>collection with state component like CA,NY. Empty if none are available</returns>
        DeliveryServiceVersionList GetInstalledList();

        /// <summary>
        /// Get list of versions embedded in WTE binary installation
        /// </summary>
        /// <returns>collection with state component like CA,NY. Empty if none are available</returns>
        DeliveryServiceVersionList GetInternalVersionDetails();

        /// <summary>
        /// Prefill state layout.  Like Forms prefill does not cause an event to be raised when the homepage is started.  It instead
        /// loads synchronously.
        /// </summary>
        /// <param name="sffea">state fulfill event args</param>
        /// <param name="register">register the state template</param>
        /// <returns>true if prefilled false if not</returns>
        bool StatePrefill(StateFulfillEventArgs sffea, bool register);

        /// <summary>
        /// Removes a prefilled state.
        /// </summary>
        /// <param name="sffea">sffea</param>
        /// <param name="removeEntitlement">flag to remove the entitlement for this state</param>
        /// <returns>bool true true if remove was successful</returns>
        bool StateRemovePrefill(StateFulfillEventArgs sffea, bool removeEntitlement);

        /// <summary>
        /// State fulfillment request event.
        /// </summary>
        /// <param name="sffea">sffea</param>
        /// <returns>bool true if fulfillment was successful</returns>
        bool StateFulfill(StateFulfillEventArgs sffea);

        /// <summary>
        /// State fulfillment request event.
        /// </summary>
        /// <param name="sffea">sffea</param>
        /// <param name="manualUpdate">flag to determine if this fulfill was initiated by the user applying an update manually</param>
        /// <returns>bool true if fulfillment was successful</returns>
        bool StateFulfill(StateFulfillEventArgs sffea, bool manualUpdate);

        /// <summary>
        /// Starts an asynchronous download and install of layout updates that were applied for this version 
        /// of WTE.  Will show prompts to user for settings, online or off.
        /// </summary>
        /// <param name="parentDialog">parent dialog</param>
        /// <returns>true if successful</returns>
        bool Startup(IWin32Window parentDialog);

        /// <summary>
        /// Runs post startup delivery maintenance
        /// </summary>
        /// <returns>async exception</returns>
        Exception PostStartupDeliveryMaintenance();

        /// <summary>
        /// Along with MinimalStartup, allows the development 
        /// </summary>
        void MinimalStartup();

        /// <summary>
        /// Sets the filename of the IIS.xml file to be used by the Delivery service.  This if for unit testing
        /// CLR3.5 support only.  Default behavior is that this file exists in avaliable layouts under Intuit/Catalog/ProductsWte directory
        /// and this value is set to null.
        /// </summary>
        /// <param name="installerConfigXmlFileName">value to set, whoever's responsibility it is to ensure this file exists.  This implementation
        /// will only attempt to load when this value is null.</param>
        void SetInstallerConfigXmlFileName(string installerConfigXmlFileName);

        /// <summary>
        /// Performs a manual update triggered by the user.
        /// </summary>
        /// <param name="parentDialog">the parent dialog</param>
        /// <param name="stateDownloadFlag">optional - false if unspecified</param>
        void ManualUpdate(IWin32Window parentDialog, bool stateDownloadFlag);

        /// <summary>
        /// Brings up the preferences triggered by the user.
        /// </summary>
        /// <param name="parentDialog">the parent dialog</param>
        void Preferences(IWin32Window parentDialog);

        /// <summary>
        /// Shows the update history triggered by the user.
        /// </summary>
        /// <param name="parentDialog">the parent dialog</param>
        void ViewUpdateHistory(IWin32Window parentDialog);

        /// <summary>
        /// Add a new Component to be monitored in the update process and register it
        /// with the WteDelivery.
        /// </summary>
        /// <param name="name">Component name</param>
        /// <param name="displayName">Report / dialog display name</param>
        /// <returns>success</returns> 
        bool AddComponentAndRegister(string name, string displayName);

        /// <summary>
        /// Display the add state dialog and add a new State to the update stream.
        /// </summary>
        /// <param name="parentDialog">The parent window for the add state dialog</param>
        /// <param name="name">Component name</param>
        /// <param name="displayName">report / dialog display name</param>
        /// <returns>bool if user has cancelled the operation</returns>
        bool AddState(IWin32Window parentDialog, string name, string displayName);

        /// <summary>
        /// Is there an update available for the given formset ID.
        /// </summary>
        /// <param name="fsid">Formset ID - must be lowercased</param>
        /// <returns>bool indicating that there is</returns>
        bool IsStateAvailable(string fsid);

        /// <summary>
        /// List of states that are currently needing to be prefilled.
        /// Implementation should resolve when the needed content is available and registered with WwFormsExchange
        /// </summary>
        IList<string> PrefillStates { get; }

        /// <summary>
        /// States that need to be entitled prior to prefill.
        /// </summary>
        IList<string> NeedEntitlementStates { get; }
     }
}
