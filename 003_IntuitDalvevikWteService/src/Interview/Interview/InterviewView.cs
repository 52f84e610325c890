/*
 * Builds the WinForms interview page and keeps it in step with the interview taken from the
 * presenter. The interview's Navigated event sets the heading, remembers the step's dialog id for
 * Help and rebuilds the topic buttons from the tab presenter. Its CreateInterviewControls event
 * hands the new screens to the screen view. Buttons and search results pass user actions on to the
 * presenters, and the static helpers that find the focused text box and run the edit commands are
 * shared with the WPF view.
 */
using System;
using System.Windows.Forms;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview
{
    /// <summary>
    /// The legacy WinForms interview view: the topic tabs, the step's heading, the keyword search,
    /// the step's screen, and the buttons for help, the topic list and the live community (whose
    /// panel it holds).
    /// </summary>
    public class InterviewView : UserControl, ICommandTarget
    {
        private readonly InterviewPresenter myPresenter;
        private readonly KeywordSearchPresenter mySearch;
        private readonly TabPresenter myTabs;
        private readonly IInterview myInterview;
        private readonly FlowLayoutPanel myTopics = new FlowLayoutPanel();
        private readonly Label myHeading = new Label();
        private readonly Panel mySearchPanel = new Panel();
        private readonly System.Windows.Forms.TextBox mySearchBox = new System.Windows.Forms.TextBox();
        private readonly System.Windows.Forms.ListBox mySearchResults = new System.Windows.Forms.ListBox();
        private readonly System.Windows.Forms.Button myCommunityButton = new System.Windows.Forms.Button();
        /// <summary>
        /// Dialog id of the current step, passed on by the Help button. It is null until the first
        /// navigation, and after any navigation whose arguments are not a step change.
        /// </summary>
        private string myScreenId;

        public InterviewView(InterviewPresenter presenter, KeywordSearchPresenter searchPresenter, TabPresenter tabPresenter, IControlAccessor controlAccessor)
        {
            myPresenter = presenter;
            mySearch = searchPresenter;
            myTabs = tabPresenter;
            ControlAccessor = controlAccessor;
            myInterview = presenter.Interview;

            ScreenView = new InterviewScreenView(myInterview);
            ScreenView.Dock = DockStyle.Fill;
            myTopics.Dock = DockStyle.Top;
            myTopics.AutoSize = true;
            myHeading.Dock = DockStyle.Top;
            myHeading.AutoSize = true;
            myHeading.Font = new System.Drawing.Font(Font.FontFamily, 12, System.Drawing.FontStyle.Bold);

            mySearchBox.Dock = DockStyle.Top;
            mySearchBox.KeyDown += OnSearchKey;
            mySearchResults.Dock = DockStyle.Fill;
            // The list shows each SearchItem by its Description property, the same text the search
            // matches against.
            mySearchResults.DisplayMember = "Description";
            mySearchResults.DoubleClick += delegate
            {
                // A double click on empty space leaves no selection, so it is ignored.
                if (mySearchResults.SelectedItem != null)
                {
                    mySearch.GotoResult((SearchItem)mySearchResults.SelectedItem);
                }
            };
            mySearchPanel.Dock = DockStyle.Right;
            mySearchPanel.Width = 200;
            mySearchPanel.Visible = false;
            // The panel stays hidden until EnableSearch turns it on. The results are added before
            // the box because WinForms docks the last-added control first, so the box takes the
            // top and the list fills what is left.
            mySearchPanel.Controls.Add(mySearchResults);
            mySearchPanel.Controls.Add(mySearchBox);

            LiveCommunityPanel = new Panel();
            LiveCommunityPanel.Dock = DockStyle.Bottom;
            // At zero height the community panel takes no room until its height is set through
            // LiveCommunityPanel.
            LiveCommunityPanel.Height = 0;
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.AutoSize = true;
            buttons.Controls.Add(Command("Help", delegate { myPresenter.RequestHelp(myScreenId); }));
            buttons.Controls.Add(Command("Topic list", delegate { myPresenter.ShowTopicList(); }));
            myCommunityButton.Text = "Live community";
            myCommunityButton.AutoSize = true;
            myCommunityButton.Click += delegate { myPresenter.RequestLiveCommunity(); };
            buttons.Controls.Add(myCommunityButton);

            // The order matters because WinForms docks from the last control added back to the
            // first. The community panel takes the bottom edge, the buttons sit above it, the
            // topics take the top with the heading under them, the search panel takes the right
            // side and the screen view fills the rest.
            Controls.Add(ScreenView);
            Controls.Add(mySearchPanel);
            Controls.Add(myHeading);
            Controls.Add(myTopics);
            Controls.Add(buttons);
            Controls.Add(LiveCommunityPanel);

            // Dispose removes these handlers. FillTopics runs now so the tabs show before the
            // first navigation.
            myInterview.Navigated += OnNavigated;
            myInterview.CreateInterviewControls += OnCreateInterviewControls;
            FillTopics();
        }

        public IControlAccessor ControlAccessor { get; private set; }

        public InterviewScreenView ScreenView { get; private set; }

        public Panel LiveCommunityPanel { get; private set; }

        public string Heading
        {
            get { return myHeading.Text; }
        }

        public bool LiveCommunityButtonVisibility
        {
            get { return myCommunityButton.Visible; }
            set { myCommunityButton.Visible = value; }
        }

        /// <summary>The split view shows a form beside the interview; this view only keeps the setting.</summary>
        public bool SplitViewEnabled { get; set; }

        public void SetInterviewAssets(InterviewAssets assets)
        {
            BackgroundImage = assets.MainBackground;
            myTopics.BackgroundImage = assets.SubBackground;
            LiveCommunityPanel.BackgroundImage = assets.BottomPanelBackground;
        }

        public void EnableSearch(bool enable)
        {
            mySearchPanel.Visible = enable;
        }

        public void Activate()
        {
            Select();
        }

        /// <summary>
        /// Rebuilds every topic button from the tab presenter's categories, with the active one in
        /// bold. It runs at construction and after each navigation, so the bold follows the current
        /// topic.
        /// </summary>
        private void FillTopics()
        {
            myTopics.Controls.Clear();
            foreach (OutlineItem topic in myTabs.Categories)
            {
                // name is declared inside the loop, so each button's delegate keeps its own
                // category name.
                string name = topic.CategoryName;
                System.Windows.Forms.Button tab = Command(name, delegate { myPresenter.ActivateTopic(name); });
                tab.Font = new System.Drawing.Font(tab.Font, topic.ActiveState ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular);
                myTopics.Controls.Add(tab);
            }
        }

        private void OnNavigated(object sender, NavigationChangeEventArgs e)
        {
            myHeading.Text = e.Title;
            EZStepChangeEventArgs step = e as EZStepChangeEventArgs;
            // Only a step change carries a dialog id; any other navigation clears it, so Help then
            // gets null.
            myScreenId = step == null ? null : step.DialogId;
            FillTopics();
        }

        private void OnCreateInterviewControls(object sender, InterviewControlsEventArgs e)
        {
            ScreenView.ShowScreens(e.InterviewScreens);
        }

        private void OnSearchKey(object sender, KeyEventArgs e)
        {
            // Only Enter runs a search. The list is emptied first so it holds just the newest
            // results, in the order the search presenter returns them.
            if (e.KeyCode == Keys.Enter)
            {
                mySearchResults.Items.Clear();
                foreach (SearchItem item in mySearch.Search(mySearchBox.Text))
                {
                    mySearchResults.Items.Add(item);
                }
            }
        }

        private static System.Windows.Forms.Button Command(string text, EventHandler click)
        {
            System.Windows.Forms.Button button = new System.Windows.Forms.Button();
            button.Text = text;
            button.AutoSize = true;
            button.Click += click;
            return button;
        }

        #region ICommandTarget
        /// <summary>The clipboard and undo commands act on the text box that has the focus.</summary>
        public bool CanExecute(string messageKey, EventArgs args)
        {
            // Passing a null box makes EditCommand only report whether the key is an edit command,
            // so this check changes no text.
            return FocusedBox(this) != null && EditCommand(messageKey, null);
        }

        public bool Execute(string messageKey, EventArgs args)
        {
            TextBoxBase box = FocusedBox(this);
            return box != null && EditCommand(messageKey, box);
        }

        /// <summary>
        /// Returns true for the copy, cut, paste and undo keys and false for any other key. Given a
        /// box, it also carries out that action, so EditPaste with a box pastes into it and returns
        /// true.
        /// </summary>
        internal static bool EditCommand(string messageKey, TextBoxBase box)
        {
            switch (messageKey)
            {
                case "Intuit.Dalvevik.Map.Mediator.Commands.EditCopy": if (box != null) box.Copy(); return true;
                case "Intuit.Dalvevik.Map.Mediator.Commands.EditCut": if (box != null) box.Cut(); return true;
                case "Intuit.Dalvevik.Map.Mediator.Commands.EditPaste": if (box != null) box.Paste(); return true;
                case "Intuit.Dalvevik.Map.Mediator.Commands.EditUndo": if (box != null) box.Undo(); return true;
                default: return false;
            }
        }

        /// <summary>The text box that has the focus inside the control (also the WPF view's screen).</summary>
        internal static TextBoxBase FocusedBox(Control control)
        {
            // Follows ActiveControl down through nested containers to the innermost focused
            // control. That control is returned only if it is a text box; otherwise, as when a
            // button has the focus, the result is null.
            while (control is ContainerControl && ((ContainerControl)control).ActiveControl != null)
            {
                control = ((ContainerControl)control).ActiveControl;
            }
            return control as TextBoxBase;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // While these handlers stay attached, the interview keeps this view referenced and
                // keeps calling into it after disposal.
                myInterview.Navigated -= OnNavigated;
                myInterview.CreateInterviewControls -= OnCreateInterviewControls;
            }
            base.Dispose(disposing);
        }
    }
}
