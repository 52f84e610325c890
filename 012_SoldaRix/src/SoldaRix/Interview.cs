/*
 * Bridges the engine's interview and the UI. The UI drives the interview through the IInterview
 * and IOutline members, which mostly forward to EngineApp.Current.Interview or read and write the
 * active return. The engine calls back through IInterviewHost, whose members hand its raw pointers
 * and strings to Module1. StartEasyStep has to come first, because it makes this object the
 * engine's host before starting the engine. When a dialog's controls are built, they are recorded
 * by id and laid out in a GridLayout, and each row's distinct cells become a single screen raised
 * through CreateInterviewControls. Outline items are built fresh on each read from the engine's
 * topics and its current dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Interview.Screens;
using TaxEngine;

namespace SoldaRix
{
    /// <summary>
    /// The native interview on the managed side: the step-by-step interview service (IInterview)
    /// and its outline (IOutline) over the engine's interview. The engine's events arrive through
    /// Module1's thunks: a dialog info block holds the addresses of its controls; they are laid
    /// out in a grid and handed on as a screen.
    /// </summary>
    public class Interview : IInterview, IOutline, IInterviewHost
    {
        /// <summary>
        /// There is one shared object, created by Instance on first use; the constructor is
        /// private.
        /// </summary>
        private static Interview myInstance = null;
        /// <summary>
        /// The serializer is built once and reused for each control's markup, since every fragment
        /// is read as a Cell.
        /// </summary>
        private static readonly XmlSerializer myCellReader = new XmlSerializer(typeof(Cell));
        /// <summary>
        /// This maps each control id of the dialog now shown to its native pointer. It is cleared
        /// whenever controls are built or destroyed, so ids from an earlier dialog are no longer
        /// found.
        /// </summary>
        private Dictionary<int, IntPtr> myControls = new Dictionary<int, IntPtr>();
        /// <summary>
        /// This is set when StartEasyStep raises CreateView and cleared by FireDestroyView. It lets
        /// a later start destroy the old view first.
        /// </summary>
        private bool myViewCreated;

        public event EventHandler<EventArgs> DestroyView;
        public event EventHandler<NavigationChangeEventArgs> Navigated;
        public event EventHandler<UpdateValuesEventArgs> UpdateValuesChanged;
        public event EventHandler<InterviewControlsEventArgs> CreateInterviewControls;
        public event EventHandler<EventArgs> DestroyInterviewControls;
        public event EventHandler<EventArgs> Start;
        public event EventHandler<EventArgs> CreateView;
        public event EventHandler<Intuit.Dalvevik.Wte.Service.Interview.SizeChangedEventArgs> SizeChanged;
        public event EventHandler<HeadingChangedEventArgs> HeadingChanged;
        public event EventHandler<HeadingChangedEventArgs> SubheadingChanged;
        public event EventHandler<HeadingChangedEventArgs> GraphicHeadingChanged;
        public event EventHandler<TaxFormViewChangedEventArgs> TaxFormViewChanged;
        public event EventHandler<ScrollViewEventArgs> ScrollIntoView;
        public event EventHandler<Intuit.Dalvevik.Wte.Service.Interview.MouseWheelEventArgs> MouseWheel;
        public event EventHandler<ScrollPosEventArgs> GetScrollPos;
        public event EventHandler<ScrollPosEventArgs> SetScrollPos;
        public event EventHandler<UserControlEventArgs> CreateUserControl;
        public event EventHandler<UserControlEventArgs> DestroyUserControl;
        public event EventHandler<EasyStepViewEventArgs> ShowEasyStepView;
        public event EventHandler<GenericStepEventArgs> GenericStep;
        public event EventHandler<TextValueEventArgs> TextValueChanged;
        public event EventHandler<EventArgs> ChangedCurrentItem;

        public static Interview Instance()
        {
            if (null == myInstance)
            {
                myInstance = new Interview();
            }
            return myInstance;
        }

        private Interview()
        {
        }

        /// <summary>
        /// The engine's interview is read on every access, never cached.
        /// </summary>
        private static InterviewEngine Engine
        {
            get { return EngineApp.Current.Interview; }
        }

        public void FireDestroyView()
        {
            // The flag is cleared before the event, so the next StartEasyStep does not destroy the
            // view a second time.
            myViewCreated = false;
            Raise(DestroyView, EventArgs.Empty);
        }

        /// <summary>
        /// The dialog's own title, or the generic one when the dialog has none; the step is the
        /// engine's current dialog of its entry point map.
        /// </summary>
        internal unsafe void FireInterviewNavigation(zpString* dialogTitle, zpString* genericDialogTitle)
        {
            string title = Module1.GetString(dialogTitle);
            InterviewDialog dialog = Engine.Current;
            EZStepChangeEventArgs args = new EZStepChangeEventArgs();
            // A null or empty dialog title falls back to the generic title.
            args.Title = string.IsNullOrEmpty(title) ? Module1.GetString(genericDialogTitle) : title;
            // With no current dialog, the topic, entry point and dialog ids are null and
            // bookmarking is off.
            args.TopicId = dialog == null ? null : dialog.MapId;
            args.EntryPointId = args.DialogId = dialog == null ? null : dialog.Id;
            // Bookmarking is enabled only when the current dialog has a non-empty map id.
            args.BookmarkEnabled = dialog != null && dialog.MapId.Length > 0;
            HeadingChangedEventArgs heading = new HeadingChangedEventArgs();
            heading.Title = args.Title;
            heading.Visible = true;
            // The heading is raised first, then the navigation, then the current-item change.
            Raise(HeadingChanged, heading);
            Raise(Navigated, args);
            Raise(ChangedCurrentItem, EventArgs.Empty);
        }

        internal unsafe void CreateManagedInterviewControls(zinDialogInfo* pDialogInfo, bool bForceRequiredFormDisplay)
        {
            // Clearing first keeps the previous dialog's controls from staying reachable by id.
            myControls.Clear();
            GridLayout layout = new GridLayout();
            // The dialog info block yields the array of control pointers. When it gives null, no
            // controls are added, but an empty screen is still raised.
            foreach (IntPtr control in TaxEngine.NativeHeap.Get<IntPtr[]>((IntPtr)pDialogInfo) ?? new IntPtr[0])
            {
                zinControlBase* pControl = (zinControlBase*)control;
                // A later control with an id already seen replaces the earlier one in the map.
                myControls[pControl->id] = control;
                // Append must come before the markup is read, because the markup is added to the
                // cell that is current after the control has been placed.
                layout.Append(pControl);
                // The control's screen item (its markup on the engine's heap) goes into its cell.
                string markup = TaxEngine.NativeHeap.Get<string>(control);
                if (markup != null)
                {
                    // The markup is a run of item elements. Wrapping it in Cell tags gives the
                    // serializer one root, and the items it yields are appended to the current
                    // cell.
                    Cell item = (Cell)myCellReader.Deserialize(new StringReader("<Cell>" + markup + "</Cell>"));
                    layout.GetCurrentCell().ItemsList.AddRange(item.ItemsList);
                }
            }
            Grid grid = new Grid();
            // Rows are read in order until GetNthRow returns null.
            for (int n = 0; layout.GetNthRow(n) != null; n++)
            {
                GridRow row = layout.GetNthRow(n);
                Cell last = null;
                for (int col = 0; col < row.GetNumColumns(); col++)
                {
                    Cell cell = row.GetNthColumn(col);
                    // A cell spanning several columns appears as the same object in adjacent
                    // columns, and comparing it with the last cell added keeps one entry. For
                    // example, columns [A, A, B] give A and then B.
                    if (cell != null && cell != last)
                    {
                        // Each cell records the index of the row it was found in.
                        cell.Row = n;
                        grid.CellList.Add(cell);
                        last = cell;
                    }
                }
            }
            // The whole grid goes into a single screen, and that screen is the only one in the set
            // raised.
            Screen screen = new Screen();
            screen.Grid = grid;
            Screens screens = new Screens();
            screens.ScreenList.Add(screen);
            InterviewControlsEventArgs args = new InterviewControlsEventArgs();
            args.InterviewScreens = screens;
            Raise(CreateInterviewControls, args);
        }

        public void DestroyManagedInterviewControls()
        {
            myControls.Clear();
            Raise(DestroyInterviewControls, EventArgs.Empty);
        }

        internal unsafe void FireUpdateValues(sbyte* formName)
        {
            UpdateValuesEventArgs args = new UpdateValuesEventArgs();
            // A null pointer gives a null ChangedForm. Otherwise the bytes are read up to the
            // terminating zero as an ANSI string.
            args.ChangedForm = formName == null ? null : new string(formName);
            Raise(UpdateValuesChanged, args);
        }

        internal unsafe zinControlBase* GetPrintControlById(int controlId)
        {
            IntPtr control;
            // A control id not found in the current dialog gives a null pointer.
            return myControls.TryGetValue(controlId, out control) ? (zinControlBase*)control : null;
        }

        #region The engine's calls (native → managed, through Module1's thunks)
        unsafe void IInterviewHost.CreateControls(IntPtr dialogInfo)
        {
            Module1.CreateInterviewControls(null, (zinDialogInfo*)dialogInfo, false);
        }

        unsafe void IInterviewHost.DestroyControls()
        {
            Module1.DestroyInterviewControls(null);
        }

        unsafe void IInterviewHost.Navigated(IntPtr dialogTitle, IntPtr genericDialogTitle)
        {
            Module1.RaiseInterviewNavigation(null, (zpString*)dialogTitle, (zpString*)genericDialogTitle);
        }

        unsafe void IInterviewHost.UpdateValues(string formAddress)
        {
            // The address is copied into unmanaged ANSI memory only for the duration of the call.
            // The finally block frees it even if the call throws, so the pointer must not be kept
            // past the call.
            IntPtr name = Marshal.StringToHGlobalAnsi(formAddress);
            try
            {
                Module1.RaiseUpdateValues(null, (sbyte*)name);
            }
            finally
            {
                Marshal.FreeHGlobal(name);
            }
        }

        unsafe bool IInterviewHost.RetrieveValuation()
        {
            return Module1.RetrieveValuation(null);
        }
        #endregion

        #region IInterview
        /// <summary>
        /// A view already made for an earlier start is destroyed first; then the UI makes its view
        /// and the engine shows the step the interview is at.
        /// </summary>
        public void StartEasyStep(EasyStepMode mode)
        {
            // A second start tears down the earlier view first by raising DestroyView.
            if (myViewCreated)
            {
                FireDestroyView();
            }
            // The host is set before the engine starts, so the engine's callbacks during Start
            // reach this object.
            Engine.Host = this;
            // The events go out in this order: Start, then CreateView, and only then is the engine
            // started to show its step.
            Raise(Start, EventArgs.Empty);
            myViewCreated = true;
            Raise(CreateView, EventArgs.Empty);
            Engine.Start();
        }

        /// <summary>
        /// Nothing is done here. ResumeEasyStep sets the host again and restarts the engine.
        /// </summary>
        public void SuspendEasyStep()
        {
        }

        public void ResumeEasyStep()
        {
            Engine.Host = this;
            Engine.Start();
        }

        public void JumpToEasyStep(string epMapId, string epPoint)
        {
            Engine.JumpTo(epMapId, epPoint);
        }

        public void ShowTopicList()
        {
            Engine.ShowTopicList();
        }

        public TestValue ShowFormIfAvailableCallback { get; private set; }

        public void SetShowFormIfAvailableCallback(TestValue showFormCallback)
        {
            ShowFormIfAvailableCallback = showFormCallback;
        }

        /// <summary>
        /// A hosted control's result: true, done or enter moves on, back goes back (as does home
        /// page, the transfer wizard's back).
        /// </summary>
        public void SetUserControlResultCode(int resultCode)
        {
            // Codes other than the five listed are ignored.
            switch ((EasyStepResultCodeType)resultCode)
            {
                case EasyStepResultCodeType.True:
                case EasyStepResultCodeType.Done:
                case EasyStepResultCodeType.Enter:
                    Engine.Next();
                    break;
                case EasyStepResultCodeType.Back:
                case EasyStepResultCodeType.HomePage:
                    Engine.Back();
                    break;
            }
        }

        public void ExecuteQAHandlerCommand(int resultCode)
        {
            SetUserControlResultCode(resultCode);
        }

        public void ButtonPush(int controlId, string value)
        {
            // The pushed value is not passed on; the engine gets only the control id.
            Engine.ButtonPush(controlId);
        }

        public string GenericButtonAction(int controlId, string action)
        {
            // The engine runs the action, and the result is always an empty string.
            Engine.Do(action);
            return string.Empty;
        }

        /// <summary>
        /// This is only stored; nothing else here reads it.
        /// </summary>
        public int ActiveControlId { get; private set; }

        public void SetActiveContext(int controlId)
        {
            ActiveControlId = controlId;
        }

        /// <summary>A check box's field holds "X" when checked.</summary>
        public void CheckboxPutState(int controlId, bool state)
        {
            Engine.SetValue(controlId, state ? "X" : string.Empty);
        }

        public bool CheckboxGetState(int controlId)
        {
            // Any non-empty value counts as checked, not only "X".
            return Engine.GetValue(controlId).Length > 0;
        }

        /// <summary>A list's field holds the index of the selected item; -1 when none is.</summary>
        public void ListPutSelection(int controlId, int selection)
        {
            // The selection is stored as its decimal text, so -1 is stored as "-1".
            Engine.SetValue(controlId, selection.ToString());
        }

        public int ListGetSelection(int controlId)
        {
            int selection;
            // An empty or non-numeric value reads back as -1.
            return int.TryParse(Engine.GetValue(controlId), out selection) ? selection : -1;
        }

        public string TextGetValue(int controlId)
        {
            return Engine.GetValue(controlId);
        }

        public void TextPushFinalValue(int controlId, string finalValue)
        {
            Engine.SetValue(controlId, finalValue);
        }

        public FieldContext GetFieldContext(int controlId)
        {
            // The default context is returned when the control is unknown, has no form, or no
            // return is open.
            FieldContext context = new FieldContext();
            InterviewControl control = Engine.Control(controlId);
            TaxReturn r = EngineApp.Current.ActiveReturn;
            if (control != null && control.Form != null && r != null)
            {
                context.FormId = control.Form;
                context.FieldId = control.Field;
                context.FieldInfo.FormAddress = control.Form;
                // The field index is looked up by the field's name in the template's form.
                context.FieldInfo.FieldIndex = r.Template.FindForm(control.Form).FieldIndex(control.Field);
                context.FieldInfo.FieldName = control.Field;
                context.IsTiedToField = true;
                context.CanEdit = true;
                // Within the marks string, "A" means approximated and "O" means overridden.
                string marks = BrataNix.TpsFormInteractionModel.Marks(r, control.Form, context.FieldInfo.FieldIndex, 0);
                context.IsApproximated = marks.Contains("A");
                context.IsOverriden = marks.Contains("O");
                // Through ErrorTipString, this runs every form check on the whole return.
                context.IsInError = ErrorTipString(controlId).Length > 0;
            }
            return context;
        }

        /// <summary>The estimated mark of the control's field, as the forms show it.</summary>
        public void SetApproximated(int controlId, bool state)
        {
            InterviewControl control = Engine.Control(controlId);
            TaxReturn r = EngineApp.Current.ActiveReturn;
            if (control != null && control.Form != null && r != null)
            {
                int field = r.Template.FindForm(control.Form).FieldIndex(control.Field);
                // Every "A" is removed first and one is appended only when state is true, so
                // repeated calls never stack marks. For example, "OA" set to true gives "OA"
                // again, and set to false gives "O".
                string marks = BrataNix.TpsFormInteractionModel.Marks(r, control.Form, field, 0).Replace("A", string.Empty);
                BrataNix.TpsFormInteractionModel.SetMarks(r, control.Form, field, 0, state ? marks + "A" : marks);
            }
        }

        /// <summary>
        /// The text while it is typed: the range is replaced, the field is not written yet.
        /// </summary>
        public void TextPushInterimValue(int controlId, string originalString, string replacementString, int replacementRangeStart, int replacementRangeLength)
        {
            string text = originalString ?? string.Empty;
            // The range is clamped to the text. For "abc", a start of 5 becomes 3 and a length of
            // 2 becomes 0, so the replacement is appended. A null replacement concatenates as
            // empty.
            int start = Math.Max(0, Math.Min(replacementRangeStart, text.Length));
            int length = Math.Max(0, Math.Min(replacementRangeLength, text.Length - start));
            TextValueEventArgs args = new TextValueEventArgs();
            args.ControlId = controlId;
            args.EditValue = text.Substring(0, start) + replacementString + text.Substring(start + length);
            // The caret goes after the inserted text. For "abc" with start 1, length 1 and
            // replacement "XY", the result is "aXYc" with the insertion point at 3.
            args.InsertionPoint = start + (replacementString ?? string.Empty).Length;
            args.UpdateValue = true;
            Raise(TextValueChanged, args);
        }

        /// <summary>Backspace deletes the range or the character before it, any other key the range or the one after it.</summary>
        public void TextProcessSpecialKey(int controlId, string originalString, bool isBackspace, int replacementRangeStart, int replacementRangeLength)
        {
            int start = replacementRangeStart;
            int length = replacementRangeLength;
            // With nothing selected, backspace takes the character before the caret and any other
            // key the character after it. At the start or the end of the text, nothing is removed.
            // For example, "abc" at start 1 with backspace becomes start 0, length 1, which gives
            // "bc".
            if (length == 0)
            {
                if (isBackspace && start > 0)
                {
                    start--;
                    length = 1;
                }
                else if (!isBackspace && start < (originalString ?? string.Empty).Length)
                {
                    length = 1;
                }
            }
            // A non-empty range is deleted as given. The field itself is still not written.
            TextPushInterimValue(controlId, originalString, string.Empty, start, length);
        }

        public void FiListPushValue(int controlId, string finalValue)
        {
            Engine.SetValue(controlId, finalValue);
        }

        /// <summary>The error the control's field shows, or an empty string.</summary>
        public string ErrorTipString(int controlId)
        {
            InterviewControl control = Engine.Control(controlId);
            TaxReturn r = EngineApp.Current.ActiveReturn;
            // Each call runs the checks on the whole return and keeps the first error whose form
            // address and field name match the control's.
            FieldError error = control == null || r == null ? null : FormChecks.Check(r).FirstOrDefault(e => e.FormAddress == control.Form && e.FieldName == control.Field);
            return error == null ? string.Empty : error.Message;
        }

        /// <summary>The stand-in's script has no dynamic lookup tables, multi-column or landing tables.</summary>
        public ICollection<Cell> DynamicLookupGetRow(int controlId)
        {
            // The dynamic lookup, multi-column and landing table members return empty results or
            // do nothing.
            return new List<Cell>();
        }

        public string DynamicLookupGetRecordDesc(int controlId, int selectedIndex)
        {
            return string.Empty;
        }

        public bool DynamicLookupDeleteRecord(int controlId, int selectedIndex)
        {
            return false;
        }

        public void AddMcuiRecord(int controlId)
        {
        }

        public void EditMcuiRecord(int controlId, int selectedIndex)
        {
        }

        public void DeleteMcuiRecord(int controlId, int selectedIndex)
        {
        }

        public void LandingTableVisit(int controlId, int selectedIndex)
        {
        }

        /// <summary>The interview's properties and values live in the return ("EasyStep." keys).</summary>
        public string GetEasyStepProperty(string propertyName)
        {
            // A property is read exactly as a value of the same id.
            return GetEasyStepValue(propertyName);
        }

        public void EasyStepAction(string id, string eventName)
        {
            Engine.Do(eventName);
        }

        public string GetEasyStepValue(string id)
        {
            string value;
            TaxReturn r = EngineApp.Current.ActiveReturn;
            // Keys carry the "EasyStep." prefix. A missing key, or no open return, reads as an
            // empty string.
            return r != null && r.Properties.TryGetValue("EasyStep." + id, out value) ? value : string.Empty;
        }

        public void SetEasyStepValue(string id, string value)
        {
            TaxReturn r = EngineApp.Current.ActiveReturn;
            if (r != null)
            {
                r.Properties["EasyStep." + id] = value;
                // Marking the return as modified records that it now has changes.
                r.Modified = true;
            }
        }

        public IExternalContent ExternalContentManager { get; set; }
        #endregion

        #region IOutline
        public ICollection<OutlineItem> Categories
        {
            // Every topic is listed with index 0.
            get { return Engine.Topics.Select(Item).ToList(); }
        }

        /// <summary>The steps of the current topic.</summary>
        public ICollection<OutlineItem> SubCategories
        {
            get
            {
                InterviewTopic topic = Engine.TopicOf(Engine.Current);
                return topic == null ? new List<OutlineItem>() : topic.Dialogs.Select(Item).ToList();
            }
        }

        public ICollection<OutlineItem> TopicList
        {
            get { return Categories; }
        }

        public ICollection<OutlineItem> CurrentItemHierarchy
        {
            get
            {
                InterviewTopic topic = Engine.TopicOf(Engine.Current);
                // The hierarchy holds two levels: the current topic, then the current step.
                return topic == null ? new List<OutlineItem>() : new List<OutlineItem> { Item(topic, 0), CurrentItem };
            }
        }

        public OutlineItem CurrentItem
        {
            get { return Engine.Current == null ? null : Item(Engine.Current, 0); }
        }

        public BookmarkElement CurrentBookmark
        {
            get
            {
                InterviewDialog d = Engine.Current;
                if (d == null)
                {
                    return null;
                }
                BookmarkElement bookmark = new BookmarkElement();
                bookmark.Title = d.Title;
                bookmark.BookmarkType = BookmarkTypeElement.easystep;
                EZStepBookmarkElement step = new EZStepBookmarkElement();
                step.EntryPointMapId = d.MapId;
                step.EntryPointId = d.Id;
                step.FormSetId = string.Empty;
                bookmark.Item = step;
                return bookmark;
            }
        }

        public OutlineItem CurrentVisibleItem
        {
            get
            {
                InterviewTopic topic = Engine.TopicOf(Engine.Current);
                // This item's index is the topic's position in the engine's topic list.
                return topic == null ? null : Item(topic, Engine.Topics.IndexOf(topic));
            }
        }

        /// <summary>Every step of the script, found by its title.</summary>
        public List<SearchItem> KeywordList
        {
            get
            {
                // Every dialog of every topic is listed. Each item's index comes from the dialog's
                // position within its topic.
                return Engine.Topics.SelectMany(t => t.Dialogs).Select(d =>
                {
                    SearchItem item = new SearchItem();
                    item.Description = d.Title;
                    item.Item = Item(d, 0);
                    return item;
                }).ToList();
            }
        }

        public bool CanSearch
        {
            get { return Engine.Topics.Count > 0; }
        }

        /// <summary>A topic goes to its first step, a step to itself.</summary>
        public void GotoItem(OutlineItem item)
        {
            // The topic is matched by the item's CategoryName, and an unknown name does nothing. A
            // category item passes null as the step.
            InterviewTopic topic = Engine.Topics.FirstOrDefault(t => t.Name == item.CategoryName);
            if (topic != null)
            {
                Engine.JumpTo(topic.MapId, item.IsCategory ? null : item.Identifier);
            }
        }

        public bool GotoBookmark(BookmarkElement bookmark)
        {
            EZStepBookmarkElement step = bookmark == null ? null : bookmark.Item as EZStepBookmarkElement;
            // A missing bookmark, or one that is not an easystep bookmark, gives false. Otherwise
            // the result is whatever JumpTo returns.
            return step != null && Engine.JumpTo(step.EntryPointMapId, step.EntryPointId);
        }

        public string LoadBookmarks()
        {
            return GetEasyStepValue("Bookmarks");
        }

        public bool StoreBookmarks(string bookmarks)
        {
            SetEasyStepValue("Bookmarks", bookmarks);
            // The result is true only when a return is open to hold the bookmarks; otherwise
            // nothing was stored.
            return EngineApp.Current.ActiveReturn != null;
        }

        public void ActivateTopic(string name, bool main)
        {
            // The main flag is not used.
            Engine.ActivateTopic(name);
        }

        private OutlineItem Item(InterviewTopic topic, int index)
        {
            OutlineItem item = new OutlineItem();
            item.CategoryName = topic.Name;
            item.Description = topic.Name;
            item.Identifier = topic.MapId;
            item.IsCategory = true;
            item.Index = index;
            // A topic is active and current when it is the topic of the engine's current dialog.
            item.ActiveState = item.CurrentItem = topic == Engine.TopicOf(Engine.Current);
            return item;
        }

        private OutlineItem Item(InterviewDialog dialog, int index)
        {
            InterviewTopic topic = Engine.TopicOf(dialog);
            OutlineItem item = new OutlineItem();
            item.CategoryName = topic == null ? null : topic.Name;
            item.Description = dialog.Title;
            item.Identifier = dialog.Id;
            item.VisualDepth = 1;
            // The given index is used only when the dialog has no topic. Otherwise the dialog's
            // position within its topic is used.
            item.Index = topic == null ? index : topic.Dialogs.IndexOf(dialog);
            item.ActiveState = item.CurrentItem = dialog == Engine.Current;
            return item;
        }
        #endregion

        /// <summary>
        /// An event is raised only when it has handlers. Because the delegate is passed in by
        /// value, the handlers attached at the moment of the call are the ones invoked.
        /// </summary>
        private void Raise<T>(EventHandler<T> handler, T args) where T : EventArgs
        {
            if (handler != null)
            {
                handler(this, args);
            }
        }
    }
}
