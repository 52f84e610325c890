using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>
    /// The signature of the test passed to IInterview.SetShowFormIfAvailableCallback. It returns
    /// true when showing a form is appropriate in the current context.
    /// </summary>
    public delegate bool TestValue();

    /// <summary>
    /// Interface into the back end, through which the UI can request back-end actions on the forms, including going to other places.
    /// </summary>
    public interface IInterview
    {
        //
        // Indirection Primitives between Navigation and UI
        //

        /// <summary>
        /// Tells back end to start the interview
        /// </summary>
        void StartEasyStep(EasyStepMode mode);

        /// <summary>
        /// Tells backend to pause EasyStep.
        /// </summary>
        void SuspendEasyStep();

        /// <summary>
        /// Tells backend to resume EasyStep.
        /// </summary>
        void ResumeEasyStep();

        /// <summary>
        /// Tell back end to jump to the indicated location in the interview.
        /// </summary>
        /// <param name="epMapId"></param>
        /// <param name="epPoint"></param>
        void JumpToEasyStep(string epMapId, string epPoint);


        /// <summary>
        /// Updates the topic list to select the displayed topic
        /// </summary>
        void ShowTopicList();


        /// <summary>
        /// Passes a reference to a test method that evaluates to true if a call to
        /// ShowFormIfAvailable is appropriate in the current context
        /// </summary>
        /// <param name="showFormCallback"></param>
        void SetShowFormIfAvailableCallback(TestValue showFormCallback);

        /// <summary>
        /// Tells backend to set the result code with the specified value.
        /// </summary>
        /// <param name="resultCode"></param>
        void SetUserControlResultCode(int resultCode);

        /// <summary>
        /// Tells backend to execute the command the specified value on the UIAction for the QA_HANDLER screen.
        /// </summary>
        /// <param name="resultCode"></param>
        void ExecuteQAHandlerCommand(int resultCode);

        /// <summary>
        /// Raised when values on screen can/should be updated.
        /// </summary>
        event EventHandler<UpdateValuesEventArgs> UpdateValuesChanged;

        //
        // Indirection Primitives between UI and engine
        //

        /// <summary>
        /// Indicates that the specified button was pushed.
        /// </summary>
        /// <param name="controlId"></param>
        /// <param name="value"></param>
        void ButtonPush(int controlId, string value);

        /// <summary>
        /// Provides a way for user controls to execute actions defined in the XML
        /// </summary>
        /// <param name="controlId">The control id for the control raising the event</param>
        /// <param name="action">The name of the action to be invoked</param>
        /// <returns>Handler may return a value to be passed in the EngineAction</returns>
		string GenericButtonAction(int controlId, string action);

        /// <summary>
        /// Tells the engine that the specified checkbox has been focused.
        /// </summary>
        /// <param name="controlId"></param>
        void SetActiveContext(int controlId);

        /// <summary>
        /// Indicates that the state of the specified checkbox has been changed by the user.
        /// </summary>
        /// <param name="checkboxId"></param>
        /// <param name="state"></param>
        void CheckboxPutState(int controlId, bool state);

        /// <summary>
        /// Gets the state of the specified checkbox.
        /// </summary>
        /// <param name="controlId"></param>
        /// <returns></returns>
        bool CheckboxGetState(int controlId);

        /// <summary>
        /// Indicates that the value of the specified list has been changed by the user.
        /// </summary>
        /// <param name="listId"></param>
        /// <param name="selectedIndex"></param>
        void ListPutSelection(int controlId, int selection);

        /// <summary>
        /// Gets the value of the specified list.
        /// </summary>
        /// <param name="controlId"></param>
        /// <returns></returns>
        int ListGetSelection(int controlId);

        /// <summary>
        /// Gets the value of the specified text.
        /// </summary>
        /// <param name="controlId"></param>
        /// <returns></returns>
        string TextGetValue(int controlId);

        /// <summary>
        /// Indicates that the value of the specified text has been changed by the user.
        /// </summary>
        /// <param name="textId"></param>
        /// <param name="value"></param>
        void TextPushFinalValue(int controlId, string finalValue);

        /// <summary>
        /// Returns the form context information for this field. 
        /// </summary>
        /// <param name="controlId"></param>
        /// <returns></returns>
        FieldContext GetFieldContext(int controlId);

        /// <summary>
        /// Indicates that the specified field is/should be shown as approxximated.
        /// </summary>
        /// <param name="controlId"></param>
        /// <returns></returns>
        void SetApproximated(int controlId, bool state);

        /// <summary>
        /// Raised when page level navigation events occur effecting enablement of UI.
        /// </summary>
        event EventHandler<TextValueEventArgs> TextValueChanged;

        /// <summary>
        /// <para>Indicates that the value of the specified text has been changed by the user.</para>
        /// <para>Used to push changes on every key stroke when editing text fields. will trigger
        /// correction in real time when appropirate</para> 
        /// </summary>
        /// <param name="textId"></param>
        /// <param name="value"></param>
        void TextPushInterimValue(int controlId, string originalString, string replacementString, int replacementRangeStart, int replacementRangeLength);

        /// <summary>
        /// Used to handle command keys, with the ability to do a special replacement when the key is pressed
        /// </summary>
        /// <param name="controlId"></param>
        /// <param name="value"></param>
        void TextProcessSpecialKey(int controlId, string originalString, bool isBackspace, int replacementRangeStart, int replacementRangeLength);

        /// <summary>
        /// Pushes the value of selected item from FiList's listing of Institutions.
        /// </summary>
        /// <param name="controlId">The id of the list control.</param>
        /// <param name="finalValue">The final value of control.  Lookup list value.</param>
        void FiListPushValue(int controlId, string finalValue);

        /// <summary>
        /// ErrorTipString returns error message for the specified controlId, as needed.
        /// </summary>
        /// <param name="controlId">The id of control</param>
        string ErrorTipString(int controlId);

        /// <summary>
        /// GetRow returns data for dynamic lookup user control.
        /// </summary>
        /// <param name="controlId">The id of control</param>
        /// <returns>C# collection of data cells.</returns>
        ICollection<Screens.Cell> DynamicLookupGetRow(int controlId);

        /// <summary>
        /// DynamicLookupGetRecordDesc retrieves a 'user friendly' record description based on the index of a record.
        /// </summary>
        /// <param name="controlId">The id of the control.</param>
        /// <param name="selectedIndex">The index of the record.</param>
        /// <returns>A user friendly description of the record.</returns>
        string DynamicLookupGetRecordDesc(int controlId, int selectedIndex);

        /// <summary>
        /// DynamicLookupDeleteRecord deletes the record at the specified index
        /// </summary>
        /// <param name="controlId">The id of the control.</param>
        /// <param name="selectedIndex">The index of the record.</param>
        /// <returns>True on success, false otherwise.</returns>
        bool DynamicLookupDeleteRecord(int controlId, int selectedIndex);

        /// <summary>
        /// AddMcuiRecord triggers (based on the specified id), adds
        /// a new record for the multiple-column user interface.
        /// </summary>
        /// <param name="controlId">The id of the control.</param>
        void AddMcuiRecord(int controlId);

        /// <summary>
        /// EditMcuiRecord, based on the specified controlId, triggers the editing of 
        /// the record at the specified index for the multiple-column user interface.
        /// </summary>
        /// <param name="controlId">The id of the control.</param>
        /// <param name="selectedIndex">The zero-based index of the record</param>
        void EditMcuiRecord(int controlId, int selectedIndex);

        /// <summary>
        /// DeleteMcuiRecord, based on the controlId, deletes the record at the
        /// specified index for the multiple-column user interface.
        /// </summary>
        /// <param name="controlId">The id of the control.</param>
        /// <param name="selectedIndex">The zero-based index of the record.</param>
        void DeleteMcuiRecord(int controlId, int selectedIndex);

        /// <summary>
        /// LandingTableVisit, based on the specified controlId, actions the 
        /// EngineButtons tag with the specified button and selected index.
        /// </summary>
        /// <param name="controlId">The id of the control.</param>
        /// <param name="selectedIndex">The zero-based selected index.</param>
        void LandingTableVisit(int controlId, int selectedIndex);


        /// <summary>
        /// GetEasyStepProperty, based on the property name return value of the requested
        /// Easy Step property.
        /// </summary>
        /// <param name="propertyName">The name of the easy step property.</param>
        /// <returns>The value of the easy step property.</returns>
        string GetEasyStepProperty(string propertyName);

        /// <summary>
        /// EasyStepAction performs the action of the specified id with the specified event name.
        /// </summary>
        /// <param name="id">The id of the action.</param>
        /// <param name="eventName">The event name of the action.</param>
        void EasyStepAction(string id, string eventName);

        /// <summary>
        /// GetEasyStepValue, based on the specified id, returns the value of that id.
        /// </summary>
        /// <param name="id">The id to query.</param>
        /// <returns>The value of the requested id.</returns>
        string GetEasyStepValue(string id);

        /// <summary>
        /// SetEasyStepValue, based on the specified id, sets the value with the specified value.
        /// </summary>
        /// <param name="id">The id of the value to set.</param>
        /// <param name="value">The new value.</param>
        void SetEasyStepValue(string id, string value);

        /// <summary>
        /// Gets the ExternalContentManager for this Interview.
        /// </summary>
        /// <returns>The ExternalContentManager.</returns>
        IExternalContent ExternalContentManager { get; set; }

        //
        // Engine to UI Navigation friendly indirection.
        // 
        // UI -> ButtonOperations - wrapper for enabling the UI dispatcher. 

        event EventHandler<System.EventArgs> Start;

        /// <summary>
        /// Engine -> UI Indirection; requests for a new view 
        /// </summary>
        event EventHandler<System.EventArgs> CreateView;
        /// <summary>
        /// Engine -> UI Indirection; requests for a view to be destroyed
        /// </summary>
        event EventHandler<System.EventArgs> DestroyView;
        /// <summary>
        /// Engine -> UI Indirection; requests for a view to react to resizing
        /// </summary>
        event EventHandler<SizeChangedEventArgs> SizeChanged;
        /// <summary>
        /// Engine -> UI Indirection; inform view that the heading text has changed
        /// </summary>
        event EventHandler<HeadingChangedEventArgs> HeadingChanged;
        /// <summary>
        /// Engine -> UI Indirection; inform view that the subheading text has changed
        /// </summary>
        event EventHandler<HeadingChangedEventArgs> SubheadingChanged;
        /// <summary>
        /// Engine -> UI Indirection; inform view that the graphic heading text has changed
        /// </summary>
        event EventHandler<HeadingChangedEventArgs> GraphicHeadingChanged;

        /// <summary>
        /// UI -> UI Indirection; inform parent that the view heading style has changed
        /// </summary>
        event EventHandler<TaxFormViewChangedEventArgs> TaxFormViewChanged;

        /// <summary>
        /// Engine -> UI Indirection; request that the view scroll the form field provider into view
        /// </summary>
        event EventHandler<ScrollViewEventArgs> ScrollIntoView;

        /// <summary>
        /// Engine -> UI Indirection; inform view that the mouse wheel has changed
        /// </summary>
        event EventHandler<MouseWheelEventArgs> MouseWheel;
        /// <summary>
        /// GetScrollPos and SetScrollPos share ScrollPosEventArgs, so a handler can tell them apart
        /// only by the event it subscribed to.
        /// </summary>
        event EventHandler<ScrollPosEventArgs> GetScrollPos;
        event EventHandler<ScrollPosEventArgs> SetScrollPos;

        /// <summary>
        /// Engine -> UI Indirection: request that a user control be created
        /// </summary>
        event EventHandler<UserControlEventArgs> CreateUserControl;
        /// <summary>
        /// Engine -> UI Indirection: request that a user control be destroyed
        /// </summary>
        event EventHandler<UserControlEventArgs> DestroyUserControl;

        /// <summary>
        /// Raised when page level navigation events occur effecting enablement of UI.
        /// </summary>
        event EventHandler<NavigationChangeEventArgs> Navigated;

        /// <summary>
        /// Raised when interview controls can be created.
        /// </summary>
        event EventHandler<InterviewControlsEventArgs> CreateInterviewControls;

        /// <summary>
        /// Raised when easy step interviews occur.
        /// </summary>
        event EventHandler<EasyStepViewEventArgs> ShowEasyStepView;
        /// <summary>
        /// Event fired when step is a GenericStep.
        /// </summary>
        event EventHandler<GenericStepEventArgs> GenericStep;
    }
}
