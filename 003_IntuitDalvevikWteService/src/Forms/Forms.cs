using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
    /// <summary>
    /// Interface through which the form views push values and request field and table operations.
    /// </summary>
    public interface IFormInteractionModel
    {
        /// <summary>
        /// Form fields are addressed by the triple of form address, field index and element index.
        /// Every per-field member of this interface takes the same triple.
        /// </summary>
        void PushFinalValue(string formAddress, int fieldIndex, int elementIndex, string finalValue);
        /// <summary>
        /// This overload takes a boolean final value, so a call with a bool argument binds here
        /// rather than to the string overload.
        /// </summary>
        void PushFinalValue(string formAddress, int fieldIndex, int elementIndex, bool finalValue);

        /// <summary>
        /// Raised when the value of a form field has changed.
        /// </summary>
        event EventHandler<FormFieldValueEventArgs> FieldValueChanged;

        /// <summary>
        /// The replaced range is given as a start and an end. IInterview.TextPushInterimValue gives
        /// it as a start and a length, so values cannot be passed between the two unchanged.
        /// </summary>
        void PushInterimValue(string formAddress, int fieldIndex, int elementIndex, string originalString, string replacementString, int replacementRangeStart, int replacementRangeEnd);
        /// <summary>
        /// Takes a WPF Key rather than the backspace flag used by IInterview.TextProcessSpecialKey,
        /// so callers must convert between the two forms.
        /// </summary>
        void ProcessSpecialKey(string formAddress, int fieldIndex, int elementIndex, string originalString, System.Windows.Input.Key specialKey, int replacementRangeStart, int replacementRangeEnd);
        void RequestValueUpdate(FormFieldValueEventArgs valueArgs);
        /// <summary>
        /// Uses the same address triple as the push methods.
        /// </summary>
        void SetActiveContext(string formAddress, int fieldIndex, int elementIndex);

        /// <summary>
        /// Pairs with ExecuteDataSource. The interface itself does not make callers check this
        /// first.
        /// </summary>
        bool CanExecuteDataSource();
        void ExecuteDataSource();

        /// <summary>
        /// Takes a row index, so it pairs with the three-argument InsertTableRow. No query is
        /// paired with the overload that has no row index.
        /// </summary>
        bool CanInsertTableRow(string formAddress, int tableIndex, int rowIndex);
        /// <summary>
        /// Returns bool, unlike DeleteTableRow and SortTable, so callers can see whether an insert
        /// took place.
        /// </summary>
        bool InsertTableRow(string formAddress, int tableIndex, int rowIndex);
        int GetNumberTableRows(string formAddress, int tableIndex);
        /// <summary>
        /// This overload takes no row index, so the caller does not choose the position.
        /// </summary>
        bool InsertTableRow(string formAddress, int tableIndex);
        void DeleteTableRow(string formAddress, int tableIndex, int rowIndex);
        /// <summary>
        /// Pairs with DeleteTableRow. The interface itself does not make callers check this first.
        /// </summary>
        bool CanDeleteTableRow(string formAddress, int tableIndex, int rowIndex);
        void SortTable(string formAddress, int tableIndex);
        /// <summary>
        /// Pairs with SortTable.
        /// </summary>
        bool CanSortTable(string formAddress, int tableIndex);

        /// <summary>
        /// The field's place and what the Forms menu can do with it (its link, its quick zoom).
        /// </summary>
        FormsDisplayFieldContext GetFieldContext(string formAddress, int fieldIndex, int elementIndex);

        FieldCopyContextAttributes GetEditFieldAttributes(string formAddress, int fieldIndex, int elementIndex);
        /// <summary>
        /// Takes the attributes first and the field triple after, which is the reverse of the order
        /// GetEditFieldAttributes uses.
        /// </summary>
        void SetEditFieldAttributes(FieldCopyContextAttributes copyAttributes, string formAddress, int fieldIndex, int elementIndex);

        List<FieldDescriptor> GetFormFields(string formAddress);
        FieldDescriptor GetFirstField(string formAddress);
        /// <summary>
        /// Walks relative to a descriptor the caller already holds, usually one from GetFirstField
        /// or GetFormFields.
        /// </summary>
        FieldDescriptor GetNextField(string formAddress, FieldDescriptor startingPoint);
        FieldDescriptor GetPreviousField(string formAddress, FieldDescriptor startingPoint);

        /// <summary>
        /// Pairs with ExecuteGuideMe.
        /// </summary>
        bool CanExecuteGuideMe();
        void ExecuteGuideMe();
    }

    /// <summary>
    /// Interface into the back end, through which the UI can request back-end actions on the forms, including going to other places.
    /// </summary>
    
    public interface IForms
    {
        //
        // Temporary items.
        //
        TaxHistoryData TaxHistory { get; set; }
        /// <summary>
        /// Read-only, unlike TaxHistory.
        /// </summary>
        TaxSummaryData TaxSummary { get; }
        /// <summary>Indicates whether collapsible worksheets should be shown.</summary>
        bool ShowCollapsibleWorksheets { get; set; }
        /// <summary>Indicates whether copy group errors exist.</summary>
        ICollection<GroupCopyErrorItem> GroupCopyErrors { get; }

        /// <summary>
        /// Indicates whether form has at least 1 non-Header
        /// or Instruction field to debug enabled. 
        /// </summary>
        /// <param name="FormAddress"></param>
        /// <returns>Returns true to enable Debug menu fill features.</returns>
        bool EnableDebugMenuFillAll(string FormAddress);

        /// <summary>
        /// If requested, prompts user (via dialog) and then Automatically clears form for debugging purpose.    
        /// </summary>
        /// <param name="PrintCheckboxFlag"></param>
        /// <param name="FormAddress"></param>
        void DebugMenuFillAllFields(bool PrintCheckboxFlag, string FormAddress);

        /// <summary>
        /// These events are raised by the back end and handled by the UI.
        /// </summary>
        event EventHandler<FormsDisplayEventArgs> DisplayForm;
        event EventHandler<EventArgs> CloseAllOpenedForms;
        event EventHandler<ItemizationDisplayEventArgs> DisplayItemization;

        /// <summary>
        /// Raised when refresh of form errors needed.
        /// </summary>
        event EventHandler<EventArgs> RefreshFormErrors;

        /// <summary>
        /// Raised when the user should be prompted for the debug menu fill.
        /// </summary>
        event EventHandler<EventArgs> DebugMenuPromptUser;
    }

    /// <summary>
    /// Provides form viewers to the UI.
    /// </summary>
    public interface IFormsService
    {
        /// <summary>
        /// Each viewer is returned as a WPF UserControl. The same instance must be passed back to
        /// SetContext, SetZoomLevel and DisposeViewer.
        /// </summary>
        System.Windows.Controls.UserControl GetFormViewer(string formAddress, int fieldIndex, int elementIndex, double initialZoom, bool autoClose);
        void SetContext(System.Windows.Controls.UserControl formViewer, string formAddress, int fieldIndex, int elementIndex);
        /// <summary>
        /// Must be called for every viewer obtained from GetFormViewer once it is no longer shown.
        /// </summary>
        void DisposeViewer(System.Windows.Controls.UserControl formViewer);
        void SetZoomLevel(System.Windows.Controls.UserControl formViewer, double zoomLevel);
        /// <summary>
        /// Acts by form address rather than by viewer instance.
        /// </summary>
        void CloseForm(string formAddress);

        /// <summary>
        /// Raised when a form view should be closed.
        /// </summary>
        event EventHandler<EventArgs> CloseFormView;
    }

    /// <summary>
    /// Operations on itemizations attached to form fields.
    /// </summary>
    public interface IItemization
    {
        /// <summary>
        /// Uses the same address triple as the form field methods.
        /// </summary>
        void RemoveItemization(string formAddress, int fieldIndex, int elementIndex);
        /// <summary>
        /// Can be checked before RemoveItemization to tell whether user-entered data would be lost.
        /// </summary>
        bool HasUserData(string formAddress, int fieldIndex, int elementIndex);
    }

    /// <summary>
    /// Provides the sources of tax data and navigation to their interview.
    /// </summary>
    public interface ITaxDataService
    {
        ICollection<TaxDataItem> TaxDataSourceList { get; }
        /// <summary>
        /// Takes an item from TaxDataSourceList.
        /// </summary>
        void GoToInterview(TaxDataItem taxDataEntry);
    }
}
