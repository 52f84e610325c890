using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// The various types of eterption encountered when managing a TDM.
    /// </summary>
    /// <remarks>
    /// Used in conjunction with TaxDataModelException, to describe specific errors
    /// that occur when using the TaxDataModelService. Sample usage:
    /// 
    /// <code>
    /// try
    /// {
    /// }
    /// catch (Exception e)
    /// {
    ///     throw new TaxDataModelException(ExceptionCodes.Unknown, e);
    /// }
    /// </code>
    /// </remarks>
    public enum ExceptonCodes
    {
        /// <summary>
        /// The values are implicit, from 0 to 11. None is 0 and is the default. Inserting or
        /// reordering members renumbers every member after that point.
        /// </summary>
        None,
        NoFormFiles,
        InvalidGroupTemplateId,
        InvalidGroupCopyAddress,
        InvalidContainerTemplateId,
        InvalidContainerCopyAddress,
        InvalidTaxReturnProjectId,
        GroupCopyDoesNotExist,
        ReadOnly,
        Full,
        InvalidFormat,
        /// <summary>
        /// Used when no more specific code applies.
        /// </summary>
        Unknown
    }

	/// <summary>
	/// Manages the constuction of a taxreturn's forms instance.
	/// Holds the state of the return's forms.
	/// </summary>

	public interface ITaxDataModelService
	{
        /// <summary>
        /// Settable, so callers should not keep a reference across operations that may replace it.
        /// </summary>
        TdmRuntime ActiveRuntime { get; set; }

        /// <summary>
        /// Create a standard runtime locked for read-write operations
        /// </summary>
        TdmRuntime CreateRuntime(CreateRuntimeContext args);

        /// <summary>
        /// Get notified when calculations complete.
        /// </summary>
        void CompleteCalculations();

        /// <summary>
        /// Enumerate the forms available to use in this return from the specified runtime
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        IList<GroupTemplate> EnumerateGroupTemplates(EnumerateGroupTemplatesContext context);


        /// <summary>
        /// Enumerate the container templates available to use in this return from the specified runtime
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        IList<ContainerTemplateList> EnumerateContainerTemplates(EnumerateContainerTemplatesContext context);
        
        /// <summary>
        /// Gives back the context of a return to recover.
        /// </summary>
        RecoveredTaxReturnProjectContext GetRecoveryTaxReturnProjectContext();

        /// <summary>
        /// Create a new tax return. Also initializes the ActiveTaxReturnContext.
        /// </summary>
        TaxReturnProject CreateTaxReturnProject(CreateTaxReturnProjectContext context);
        /// <summary>
        /// Transfers compatible data from one tax return project to another.
        /// </summary>
        /// <param name="context">
        /// TaxReturnProjectContext that represents the old tax return project.
        /// This object must contain a runtime.
        /// </param>
        TaxReturnProject PersistTaxReturnProject(PersistTaxReturnProjectContext context);

		/// <summary>
		/// Transfers a project through a transfer context and returns the resulting project.
		/// </summary>
		TaxReturnProject TransferTaxReturnProject(TransferTaxReturnProjectContext context);

		void DeleteTaxReturnProject(TaxReturnProjectContext context);

        /// <summary>
        /// Lists projects for the given context.
        /// </summary>
        IList<TaxReturnProject> EnumerateTaxReturnProjects(TaxDataModelContext context);
        /// <summary>
        /// Get/set the active tax return project.
        /// </summary>
        TaxReturnProject ActiveTaxReturnProject { get; set; }
        /// <summary>
        /// Signals creation of a new task return project.
        /// </summary>
        event EventHandler<TaxReturnProjectEventArgs> TaxReturnProjectCreated;

        /// <summary>
        /// From a return, list the group copies stored for that return
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        IList<GroupCopy> EnumerateGroupCopies(EnumerateGroupCopiesContext context);

        /// <summary>
        /// From a return, list the copies stored for that return
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        IList<ContainerCopyList> EnumerateContainerCopies(EnumerateContainerCopiesContext context);


        /// <summary>
        /// Operation to add a new group to the collection without passing through form flow.
        /// </summary>
        GroupCopy CreateGroupCopy(CreateGroupCopyContext context);

        /// <summary>
        /// Operation to add a new itemization to the collection without passing through form flow.
        /// </summary>
        Forms.ItemizationDisplayEventArgs CreateItemization(Forms.ItemizationDisplayEventArgs args);

        /// <summary>
        /// Takes the values as a list of strings.
        /// </summary>
        void SetNamedAttributeValues(IList<string> list);
		
        /// <summary>
		/// Update the backing store to create group copy.
		/// </summary>
		event EventHandler<GroupCopyEventArgs> GroupCopyCreated;

        /// <summary>
        /// Raised when specified field has changed on UIA.
        /// </summary>
        event EventHandler<FieldChangedEventArgs> FieldChanged;

        /// <summary>
        /// Raised when specified table has changed on UIA.
        /// </summary>
        event EventHandler<TableChangedEventArgs> TableChanged;

        /// <summary>
        /// Raised when calcs for a return have completed.
        /// </summary>
        event EventHandler<EventArgs> CalcsComplete;

        /// <summary>
        /// Raised by tdm when containers have been loaded and calc has completed.
        /// </summary>
        event EventHandler<ContainerCopyEventArgs> CalcsCompleteOnContainer;
        
        // TaxReturnProject/ContainerCopy
        CreateContainerCopyContext CreateContainerCopy(CreateContainerCopyContext context);
        /// <summary>
        /// Returns whether a container copy was removed. ContainerCopyRemoved reports removals.
        /// </summary>
        bool RemoveContainerCopy(RemoveContainerCopyContext context);

        /// <summary>
        /// Returns taxpayer associated with the input taxreturnproject
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        TaxPayerInfo GetTaxPayer(TaxReturnProjectContext context);

        /// <summary>
        /// Returns the statuses for one project context.
        /// </summary>
        IList<ReturnStatus> GetReturnStatuses(TaxReturnProjectContext context);

		/// <summary>
		/// Settable, like ActiveTaxReturnProject.
		/// </summary>
		TaxReturnContext ActiveTaxReturnContext { get; set; }

        /// <summary>
        /// Returns nothing. GroupCopyRemoved reports the removal.
        /// </summary>
        void RemoveGroupCopy(RemoveGroupCopyContext context);
        event EventHandler<GroupCopyEventArgs> GroupCopyRemoved;
        event EventHandler<ContainerCopyEventArgs> ContainerCopyRemoved;

        /// <summary>
        /// Reports, for the given project, whether its group copies hold transferred data.
        /// </summary>
        bool GroupCopyHasTransferredData(TaxReturnProjectContext context);

        IList<HelpFaqItem> GetCurrentHelpFAQList(TaxReturnProjectContext context);

		/// <summary>
		/// Raised when the backend wants to communicate changed refund status information.
		/// </summary>
		event EventHandler<RefundMonitorEventArgs> UpdateRefundMonitor;

        /// <summary>
        /// Raised when the backend wants to communicate changed predicted state values.
        /// </summary>
        event EventHandler<PredictedStateEventArgs> UpdateBackgroundDownloadStates;

    }
}


namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// Provides ability to transfer a source return (e.g. any year) to Federal 2003 runtime.
    /// </summary>
    public interface ITransferReturnService
    {
        /// <summary>
        /// Gets the id of the federal formset used as the conversion source for the specified return.
        /// </summary>
        string GetFederalSourceConversionFormsetId(TaxReturnProjectContext context);

        /// <summary>
        /// Query the service as to whether the specified return actually has some data within it
        /// from which to convert.  In some cases the source returns may not.
        /// </summary>
        /// <param name="context">Context class that represents the source return.</param>
        /// <returns>True if the source return has data, false automated conversion is not possible</returns>
        bool TransferReturn(TransferTaxReturnProjectContext context);

        /// <summary>
        /// Has the same name as ITaxDataModelService.CompleteCalculations but belongs to the
        /// transfer service.
        /// </summary>
        void CompleteCalculations();

        /// <summary>
        /// The field is named by a single string rather than the form address and index triple used
        /// in Forms.
        /// </summary>
        string GetFormFieldValue(TaxReturnProjectContext context, string formField);
    }
}
