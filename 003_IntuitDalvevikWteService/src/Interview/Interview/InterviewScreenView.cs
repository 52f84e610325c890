/*
 * Turns the engine's screen description into a grid of WinForms controls and keeps them in step
 * with the interview. ShowScreens merges the cells of every screen that has a grid, sizes a
 * TableLayoutPanel to them and asks Create for each item's control. Controls tied to a field are
 * remembered by control id in myBoxes. Answers go back through the interview's put and push calls:
 * checks and selections at once, text boxes when focus leaves them or before a button push. The
 * interview's TextValueChanged and UpdateValuesChanged events write values back into the boxes.
 * Dispose removes both subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.InterviewControlLibrary;
using Intuit.Dalvevik.Wte.Service.Interview.Screens;
using ScreenButton = Intuit.Dalvevik.Wte.Service.Interview.Screens.Button;
using ScreenCheckBox = Intuit.Dalvevik.Wte.Service.Interview.Screens.CheckBox;
using ScreenListBox = Intuit.Dalvevik.Wte.Service.Interview.Screens.ListBox;
using ScreenTextBox = Intuit.Dalvevik.Wte.Service.Interview.Screens.TextBox;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview
{
    /// <summary>
    /// Shows an interview screen: each cell of its grid (row, column and span as the engine's
    /// layout gave them) gets WinForms controls for its items. Values are read from the interview
    /// and answers pushed back to it by control id; the institution list is folder 002's picker,
    /// and external content is the control its assembly and name give (a WPF one through an
    /// element host), hosted in folder 002's external content control.
    /// </summary>
    public class InterviewScreenView : UserControl, IEasyStepResults
    {
        private readonly IInterview myInterview;
        private readonly TableLayoutPanel myGrid = new TableLayoutPanel();
        /// <summary>
        /// Maps each control id to the control made for it; ControlOf, CommitValues and
        /// OnUpdateValues look only here, and a later item with the same id replaces the earlier
        /// entry.
        /// </summary>
        private readonly Dictionary<int, Control> myBoxes = new Dictionary<int, Control>();

        /// <summary>
        /// Raised for each external content before it is loaded; a handler may set the control.
        /// </summary>
        public event EventHandler<ShowUserControlEventArgs> ShowUserControl;

        public InterviewScreenView(IInterview interview)
        {
            myInterview = interview;
            AutoScroll = true;
            myGrid.AutoSize = true;
            Controls.Add(myGrid);
            // Both handlers stay subscribed for the view's lifetime; Dispose removes them so the
            // interview's events do not reach a disposed view.
            myInterview.TextValueChanged += OnTextValueChanged;
            myInterview.UpdateValuesChanged += OnUpdateValues;
        }

        /// <summary>The control made for the item with this control id, or null.</summary>
        public Control ControlOf(int controlId)
        {
            Control control;
            return myBoxes.TryGetValue(controlId, out control) ? control : null;
        }

        public void Clear()
        {
            // The grid and the id map are cleared together, so no lookup finds a control from a
            // previous screen.
            myGrid.Controls.Clear();
            myBoxes.Clear();
        }

        public void ShowScreens(Screens.Screens screens)
        {
            // Layout is suspended while every control is added and the columns are sized, and it
            // runs once at ResumeLayout.
            SuspendLayout();
            Clear();
            // Cells of all screens share one grid; a screen without a grid adds nothing.
            List<Cell> cells = screens.ScreenList.Where(s => s.Grid != null).SelectMany(s => s.Grid.CellList).ToList();
            // Rows are the highest row index plus one: cells in rows 0 and 2 give three rows, with
            // row 1 left empty.
            myGrid.RowCount = cells.Count == 0 ? 0 : cells.Max(c => c.Row) + 1;
            // Columns reach the furthest cell end; a cell at column 1 with span 2 needs three
            // columns, and a span of 0 or less counts as 1, the same as SetColumnSpan below.
            myGrid.ColumnCount = cells.Count == 0 ? 0 : cells.Max(c => c.Col + Math.Max(1, c.Span));
            foreach (Cell cell in cells)
            {
                // Items that Create does not handle return null and are dropped; a cell left with
                // no controls is skipped.
                List<Control> controls = cell.ItemsList.Select(Create).Where(c => c != null).ToList();
                if (controls.Count == 0)
                {
                    continue;
                }
                Control content = controls[0];
                // A table cell holds one control, so several controls of a cell are put into one
                // auto-sized flow panel.
                if (controls.Count > 1)
                {
                    FlowLayoutPanel flow = new FlowLayoutPanel();
                    flow.AutoSize = true;
                    flow.Controls.AddRange(controls.ToArray());
                    content = flow;
                }
                myGrid.Controls.Add(content, cell.Col, cell.Row);
                myGrid.SetColumnSpan(content, Math.Max(1, cell.Span));
            }
            // Sizing runs after all controls are placed because it reads each control's cell
            // position and span from the grid.
            SizeColumns();
            ResumeLayout();
        }

        /// <summary>
        /// Each column is as wide as its widest control; a control spanning columns widens the
        /// last of them when they are narrower together.
        /// </summary>
        private void SizeColumns()
        {
            int[] widths = new int[myGrid.ColumnCount];
            // Single-column controls go first and set the base widths; controls spanning more
            // columns then add only what those columns lack.
            foreach (Control control in myGrid.Controls.Cast<Control>().OrderBy(c => myGrid.GetColumnSpan(c)))
            {
                int column = myGrid.GetCellPosition(control).Column;
                int span = myGrid.GetColumnSpan(control);
                // Auto-sized controls count the larger of their current and preferred width, and
                // margins are included.
                int width = (control.AutoSize ? Math.Max(control.Width, control.PreferredSize.Width) : control.Width) + control.Margin.Horizontal;
                int spanned = widths.Skip(column).Take(span).Sum();
                if (spanned < width)
                {
                    // For example, with widths 100 and 80, a control spanning both that needs 250
                    // finds 180 and adds 70 to the second column, which becomes 150.
                    widths[column + span - 1] += width - spanned;
                }
            }
            // Previous column styles are replaced by one absolute style per column.
            myGrid.ColumnStyles.Clear();
            foreach (int width in widths)
            {
                myGrid.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, width));
            }
        }

        /// <summary>Pushes every text box whose text differs from its field's value.</summary>
        public void CommitValues()
        {
            // Only text boxes whose text differs from the interview's value are pushed. The list
            // is built in full first, so texts rewritten during a push do not change which boxes
            // are sent.
            List<KeyValuePair<int, string>> changed = myBoxes.Where(b => b.Value is System.Windows.Forms.TextBox && b.Value.Text != myInterview.TextGetValue(b.Key))
                .Select(b => new KeyValuePair<int, string>(b.Key, b.Value.Text)).ToList();
            foreach (KeyValuePair<int, string> box in changed)
            {
                myInterview.TextPushFinalValue(box.Key, box.Value);
            }
        }

        private Control Create(object item)
        {
            if (item is TextBlock)
            {
                Label label = new Label();
                label.AutoSize = true;
                // A height of 0 leaves the height free, so long text wraps at 480 pixels instead
                // of widening the column.
                label.MaximumSize = new System.Drawing.Size(480, 0);
                label.Text = TextOf((TextBlock)item);
                return label;
            }
            if (item is ScreenTextBox)
            {
                int id = ((ScreenTextBox)item).CoreControlId;
                System.Windows.Forms.TextBox box = new System.Windows.Forms.TextBox();
                box.Width = 200;
                box.Text = myInterview.TextGetValue(id);
                // Entering a box makes its field the interview's active context; leaving it
                // commits every changed box, not only this one.
                box.Enter += delegate { myInterview.SetActiveContext(id); };
                box.Leave += delegate { CommitValues(); };
                return Keep(id, box);
            }
            if (item is ScreenCheckBox)
            {
                ScreenCheckBox check = (ScreenCheckBox)item;
                System.Windows.Forms.CheckBox box = new System.Windows.Forms.CheckBox();
                box.AutoSize = true;
                box.Text = TextOf(check.TextBlock);
                box.Checked = myInterview.CheckboxGetState(check.CoreControlId);
                // Each click is pushed at once; check boxes are not part of CommitValues.
                box.CheckedChanged += delegate { myInterview.CheckboxPutState(check.CoreControlId, box.Checked); };
                return Keep(check.CoreControlId, box);
            }
            if (item is ScreenButton)
            {
                ScreenButton button = (ScreenButton)item;
                System.Windows.Forms.Button push = new System.Windows.Forms.Button();
                push.AutoSize = true;
                push.Text = string.Concat(button.TextList);
                push.Click += delegate
                {
                    // Typed values are committed first so the button's action works on them; a
                    // missing action is sent as an empty string.
                    CommitValues();
                    myInterview.ButtonPush(button.CoreControlId, button.Action ?? string.Empty);
                };
                return Keep(button.CoreControlId, push);
            }
            if (item is RadioGroup)
            {
                RadioGroup group = (RadioGroup)item;
                FlowLayoutPanel panel = new FlowLayoutPanel();
                panel.AutoSize = true;
                panel.FlowDirection = group.Orientation == RadioGroupOrientation.Vertical ? FlowDirection.TopDown : FlowDirection.LeftToRight;
                // The radio at the selected index is checked; an index outside the list checks
                // none.
                int selected = myInterview.ListGetSelection(group.CoreControlId);
                for (int i = 0; i < group.RadioButtonList.Count; i++)
                {
                    // Each handler captures its own copy of the index, since every iteration
                    // shares the loop variable i.
                    int index = i;
                    System.Windows.Forms.RadioButton radio = new System.Windows.Forms.RadioButton();
                    radio.AutoSize = true;
                    radio.Text = TextOf(group.RadioButtonList[i].TextBlock);
                    radio.Checked = i == selected;
                    // Unchecking the previously selected radio also raises CheckedChanged, so only
                    // the radio that became checked reports its index.
                    radio.CheckedChanged += delegate { if (radio.Checked) myInterview.ListPutSelection(group.CoreControlId, index); };
                    panel.Controls.Add(radio);
                }
                return Keep(group.CoreControlId, panel);
            }
            if (item is ScreenListBox)
            {
                ScreenListBox list = (ScreenListBox)item;
                System.Windows.Forms.ListBox box = new System.Windows.Forms.ListBox();
                box.Items.AddRange((list.ListItem ?? new ListItem[0]).Select(i => (object)TextOf(i.TextBlock)).ToArray());
                // The selection is clamped to the last item: 5 with three items selects index 2,
                // while -1 or an empty list leaves nothing selected.
                box.SelectedIndex = Math.Min(myInterview.ListGetSelection(list.CoreControlId), box.Items.Count - 1);
                box.SelectedIndexChanged += delegate { myInterview.ListPutSelection(list.CoreControlId, box.SelectedIndex); };
                return Keep(list.CoreControlId, box);
            }
            if (item is FIListControl)
            {
                FIListControl list = (FIListControl)item;
                FiSearchListBox picker = new FiSearchListBox();
                picker.AutoSize = true;
                // Institutions are added first and PopulateListBox then fills the list from them;
                // a missing array adds none.
                foreach (FIListControlInstitution institution in list.Institution ?? new FIListControlInstitution[0])
                {
                    picker.AddFiInfo(institution.Value, institution.Id);
                }
                picker.PopulateListBox();
                picker.FiListBox.SelectedValueChanged += delegate
                {
                    // An empty selection is not pushed to the interview.
                    if (!string.IsNullOrEmpty(picker.SelectedFiValue))
                    {
                        myInterview.FiListPushValue(list.CoreControlId, picker.SelectedFiValue);
                    }
                };
                return Keep(list.CoreControlId, picker);
            }
            if (item is ExternalContent)
            {
                // ExternalControl records the host under the item's id itself, or returns null
                // when the content cannot be shown.
                return ExternalControl((ExternalContent)item);
            }
            if (item is Spacer)
            {
                // A spacer is an empty label that only fills its cell.
                return new Label();
            }
            return null;
        }

        /// <summary>
        /// Loads the external control by its assembly and class name; a control that takes
        /// external content gets the item's system, content and file (in that order, as setting the
        /// file builds it). A control that cannot be loaded is logged and left out.
        /// </summary>
        private Control ExternalControl(ExternalContent content)
        {
            ShowUserControlEventArgs args = new ShowUserControlEventArgs();
            args.AssemblyName = content.Assembly;
            args.ControlName = content.ControlName;
            // The handler is copied so a subscriber removed meanwhile cannot leave a null delegate
            // to call.
            EventHandler<ShowUserControlEventArgs> handler = ShowUserControl;
            if (handler != null)
            {
                handler(this, args);
            }
            try
            {
                // A control supplied by a handler is used as given; otherwise the type is created
                // by reflection.
                if (args.InterviewUserControl == null)
                {
                    // CreateInstance matches the name case-sensitively and returns null when the
                    // assembly has no such type.
                    object control = Assembly.Load(args.AssemblyName).CreateInstance(args.ControlName, false);
                    // A UserControl is used directly; any other object is wrapped as WPF content,
                    // and one that is not a UIElement throws an InvalidCastException, which is
                    // caught below.
                    args.InterviewUserControl = control == null || control is UserControl ? (UserControl)control : Hosted(control);
                }
                EasyStepUserControl step = args.InterviewUserControl as EasyStepUserControl;
                if (step != null)
                {
                    // A step control reports its result back through SetEasyStepResult on this
                    // view.
                    step.EasyStepResults = this;
                }
                IExternalContentUserControl external = args.InterviewUserControl as IExternalContentUserControl;
                if (external != null)
                {
                    external.SystemName = content.SystemName;
                    external.Content = content.Content;
                    external.FileName = content.FileName;
                    // InitializeControl runs only after all three values are set.
                    external.InitializeControl();
                }
            }
            catch (Exception e)
            {
                Logger.Instance().Error("External content " + args.ControlName + " from " + args.AssemblyName + " could not be shown: " + e.Message);
                // Returning null lets ShowScreens drop the item, so one failing control does not
                // stop the rest of the screen.
                return null;
            }
            if (args.InterviewUserControl == null)
            {
                // Reached when no type of that name was found, which throws nothing.
                return null;
            }
            ExternalContentControl host = new ExternalContentControl();
            host.SetMangedControl(args.InterviewUserControl);
            return Keep(content.CoreControlId, host);
        }

        /// <summary>
        /// WPF content (e.g. 004's transfer wizard) in a WinForms control, through an element host;
        /// the control has the external content control's designed size (490 x 373), as the WPF panes it
        /// switches between have none of their own.
        /// </summary>
        private static UserControl Hosted(object content)
        {
            UserControl control = new UserControl { Size = new System.Drawing.Size(490, 373) };
            // The element host fills the fixed-size control, so the WPF content gets the whole
            // area.
            control.Controls.Add(new System.Windows.Forms.Integration.ElementHost { Dock = DockStyle.Fill, Child = (System.Windows.UIElement)content });
            return control;
        }

        /// <summary>
        /// A hosted step's result goes to the interview, which moves on or back.
        /// </summary>
        public void SetEasyStepResult(EasyStepResultCodeType resultCode)
        {
            // The enum value is passed as its integer code.
            myInterview.SetUserControlResultCode((int)resultCode);
        }

        private Control Keep(int controlId, Control control)
        {
            // The indexer overwrites any earlier control with the same id instead of throwing.
            myBoxes[controlId] = control;
            return control;
        }

        private static string TextOf(TextBlock block)
        {
            if (block == null)
            {
                return string.Empty;
            }
            // Text of runs and hyperlinks is joined, a line break becomes a newline and other
            // inlines are dropped; Run "A", LineBreak, Run "B" gives "A" and "B" on two lines.
            return string.Concat(block.ItemsList.Select(i =>
                i is Run ? string.Concat(((Run)i).TextList) :
                i is Hyperlink ? string.Concat(((Hyperlink)i).TextList) :
                i is LineBreak ? Environment.NewLine : string.Empty));
        }

        /// <summary>The interview's own edit of the text being typed (e.g. a format it applies).</summary>
        private void OnTextValueChanged(object sender, TextValueEventArgs e)
        {
            System.Windows.Forms.TextBox box = ControlOf(e.ControlId) as System.Windows.Forms.TextBox;
            // Only text boxes are updated, and only when the event asks for it.
            if (box != null && e.UpdateValue)
            {
                box.Text = e.EditValue;
                // The caret is clamped to the new text length, so an insertion point past the end
                // puts it at the end.
                box.SelectionStart = Math.Min(e.InsertionPoint, box.Text.Length);
            }
        }

        /// <summary>Values changed elsewhere: boxes not being edited show their field's value again.</summary>
        private void OnUpdateValues(object sender, UpdateValuesEventArgs e)
        {
            // The focused box is skipped so text being typed is not overwritten; other control
            // kinds are not refreshed here.
            foreach (KeyValuePair<int, Control> box in myBoxes.Where(b => b.Value is System.Windows.Forms.TextBox && !b.Value.Focused))
            {
                box.Value.Text = myInterview.TextGetValue(box.Key);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Handlers are removed only on an explicit dispose, not from a finalizer.
            if (disposing)
            {
                myInterview.TextValueChanged -= OnTextValueChanged;
                myInterview.UpdateValuesChanged -= OnUpdateValues;
            }
            base.Dispose(disposing);
        }
    }
}
