/*
 * Drives the interview screen. Initialize builds the interview controller, wires its events to
 * mediator publications, wraps a WinForms panel as the workspace and subscribes to the
 * jump-to-step command. Show, Hide and Stop share a lifecycle kept in myShown and mySuspended: the
 * first Show starts the controller and rebuilds the step-by-step menu, Hide suspends it, a later
 * Show resumes it, and Stop clears both flags. Most menu commands require an active tax return and
 * switch modes by publishing SwitchActiveMode. A validation command cross-checks the EasyStep XML
 * files on disk and reports problems in one alert.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using System.Windows.Input;
using System.Xml;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.UI.WinForm;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.UseCase;
using Intuit.Dalvevik.Wte.UseCase.Interview;
using SoldaRix;
using MenuItem = System.Windows.Controls.MenuItem;
using Panel = System.Windows.Forms.Panel;
using System.Text;
using System.IO;

namespace TurboTax.ViewModel
{
    public class InterviewViewModel : ViewModelBase
    {
        /// <summary>
        /// Show checks this for null, so Show does nothing until Initialize has stored a main view.
        /// </summary>
        private IMainView myMainView;
        private IMainViewModel myMainViewModel;

        /// <summary>
        /// Created in Initialize. Most members use it without a null check; only SplitMode and Stop
        /// tolerate it being null.
        /// </summary>
        private InterviewUseCaseController myInterviewController;
        /// <summary>
        /// The same panel-backed workspace is handed to the controller on Start and on
        /// ResumeInterview, so one panel is reused across suspensions.
        /// </summary>
        private IWorkspace myInterviewWorkspace;

        private MetricsAggregator myMetricsAggregator;

        /// <summary>
        /// Together with mySuspended this tracks the lifecycle: first Show gives (true, false),
        /// Hide gives (true, true), Show again resumes and gives (true, false), and Stop gives
        /// (false, false).
        /// </summary>
        private bool myShown;
        private bool mySuspended;

        /// <summary>
        /// Replaced as a whole by UpdateStepByStepTopicList so that the setter's change
        /// notification reaches bindings.
        /// </summary>
        private ObservableCollection<MenuItem> myStepByStepMenuList;

        private RelayCommand myFinalReviewCommand;
        private RelayCommand myInterviewCommand;
        private RelayCommand myInterviewSplitCommand;
        private ICommand myStepByStepTopicCommand;
        private RelayCommand myTopicListCommand;
        /// <summary>
        /// The argument arrives as a string that is parsed as a boolean flag, not as a bool.
        /// </summary>
        private RelayCommand<string> myValidateInterviewScript;

        public void Initialize(IMainView mainView, IMainViewModel mainViewModel)
        {
            myMainView = mainView;
            myMainViewModel = mainViewModel;

            //JumpToEasyStep Command Handler
            UseCaseMeditor.CommandMediator.Subscribe("Intuit.Dalvevik.Wte.UseCase.Commands.JumpToEasyStep", JumpToEasyStepHandler);

            myStepByStepMenuList = new ObservableCollection<MenuItem>();

            //Setup IntvWorkspaceView with a Panel
            var interviewPanel = new Panel();
            // AutoScroll and Fill docking let the panel fill its host area and scroll when the
            // interview content is larger than that area.
            interviewPanel.AutoScroll = true;
            interviewPanel.Dock = DockStyle.Fill;
            interviewPanel.BackColor = global::System.Drawing.Color.Cyan;

            myInterviewController = new InterviewUseCaseController();
            // Handlers are attached here, before any Show calls Start, so events raised during
            // start-up reach them.
            myInterviewController.CreatedView += myInterviewController_CreatedView;
            myInterviewController.SwitchToInterview += myInterviewController_SwitchToInterview;
            myInterviewController.EndSplitMode += myInterviewController_EndSplitMode;
            myInterviewController.SwitchToSplitMode += myInterviewController_SwitchToSplitMode;
            myInterviewController.ShowMoreInfoHelp += myInterviewController_ShowMoreInfoHelp;
            myInterviewController.OpenLiveCommunityWindow += myInterviewController_OpenLiveCommunityWindow;
            // Only this proxy is kept; the panel itself is not stored in a field.
            myInterviewWorkspace = new PanelWorkspaceProxy(interviewPanel);

            //Set Wpf Interview View
            WpfInterviewWindowCheckedState = myInterviewController.ShowWpfInterview;

            //Load MetricsService
            try
            {
                // A missing file surfaces as FileNotFoundException, which is logged and leaves
                // myMetricsAggregator null. Any other exception propagates out of Initialize.
                myMetricsAggregator = new MetricsAggregator(myInterviewController);
            }
            catch (global::System.IO.FileNotFoundException e)
            {
                Logger.Instance().Error("Failed to Load Metric Service; Disabling..");
                Logger.Instance().Error(e);
            }
        }

        /// <summary>
        /// The interview controller; the File menu's E-File items ask it too.
        /// </summary>
        public InterviewUseCaseController Controller
        {
            get { return myInterviewController; }
        }

        public bool SplitMode
        {
            get
            {
                // Returns false before Initialize instead of throwing, and the setter likewise
                // ignores writes until the controller exists.
                return myInterviewController == null ? false : myInterviewController.SplitViewEnabled;
            }
            set
            {
                if (myInterviewController == null) return;
                myInterviewController.SplitViewEnabled = value;
            }
        }

        public void Show(TaxReturnMode mode)
        {
            // The trace string is formatted only when tracing is enabled.
            if (Logger.Instance().IsTraceEnabled())
                Logger.Instance().Trace(string.Format("myMainView = {0}; Show function; InterviewViewModel", myMainView == null ? "null" : myMainView.ToString()));
            if (myMainView != null)
            {
                // Clears the form list content before the interview takes over the main area.
                myMainView.SetFormListContent(null);

                // A suspended interview is resumed on the same workspace rather than restarted. On
                // this path the step-by-step menu is not rebuilt and the mode argument is ignored.
                if (mySuspended)
                {
                    myInterviewController.ResumeInterview(myInterviewWorkspace);
                    mySuspended = false;
                }
                else
                {
                    // Reached on the first Show, or the first Show after Stop. It starts the
                    // interview in the requested mode and rebuilds the topic menu from the current
                    // categories.
                    myInterviewController.Start(myInterviewWorkspace, mode);
                    UpdateStepByStepTopicList();

                    mySuspended = false;
                    myShown = true;
                }

                // Runs on both paths. It puts the controller's content into the main area with no
                // margin and makes the interview controller the target for name-routed commands
                // such as MoreAboutThisScreen.
                myMainViewModel.MainContent = myInterviewController.InterviewContent;
                myMainViewModel.MainMargin = new System.Windows.Thickness(0, 0, 0, 0);
                myMainViewModel.ActiveCommandController.CurrentController = myInterviewController;
            }
        }

        public void Hide()
        {
            // Suspends only an interview that has been started and is not already suspended;
            // repeated Hide calls, or a Hide before the first Show, do nothing.
            if (myShown && !mySuspended)
            {
                mySuspended = true;
                myInterviewController.SuspendInterview();
            }
        }

        public void Stop()
        {
            // Skips the controller call if Initialize has not run. Resetting both flags makes the
            // next Show call Start instead of ResumeInterview.
            if (myInterviewController != null) myInterviewController.Stop();

            myShown = mySuspended = false;
        }

        public void EnableSearch(bool state)
        {
            // Writes to the controller without a null check, so this throws if Initialize has not
            // run.
            myInterviewController.EnableSearch = state;
        }

        #region Step by Step Topic list

        /// <summary>
        /// Builds menu entries numbered from 1 in category order; for example, categories Income
        /// and Deductions produce the headers "1. Income" and "2. Deductions". Each item carries
        /// StepByStepTopicCommand with its category name as the parameter.
        /// </summary>
        private void UpdateStepByStepTopicList()
        {
            var count = 0;
            TabPresenter tabPresenter = new TabPresenter();
            var newList = new ObservableCollection<MenuItem>();

            // The current collection is emptied first, so views still bound to the old instance
            // show no items. The new list is then assigned through the setter so bindings move to
            // it.
            StepByStepMenuList.Clear();

            ICollection<OutlineItem> categories = tabPresenter.Categories;
            foreach (var category in categories)
            {
                count++;
                var menuItem = new MenuItem();
                menuItem.Name = "topic" + "1" + "MenuItem";
                menuItem.Header = count.ToString() + ". " + category.CategoryName;
                menuItem.Command = this.StepByStepTopicCommand;
                menuItem.CommandParameter = category.CategoryName;
                newList.Add(menuItem);
            }

            StepByStepMenuList = newList;
        }

        public ObservableCollection<MenuItem> StepByStepMenuList
        {
            get { return myStepByStepMenuList; }
            set
            {
                myStepByStepMenuList = value;
                OnPropertyChanged("StepByStepMenuList");
            }
        }

        #endregion

        #region FinalReview Command

        /// <summary>
        /// Returns an command that invokes Final Review.
        /// </summary>
        public ICommand FinalReviewCommand
        {
            get
            {
                if (myFinalReviewCommand == null)
                {
                    myFinalReviewCommand = new RelayCommand(
                        () => ExecuteFinalReview(),
                        () => CanExecuteFinalReview
                        );
                }
                return myFinalReviewCommand;
            }
        }

        private bool CanExecuteFinalReview
        {
            // Enabled only while the main view model reports an active tax return; the other
            // interview commands follow the same rule.
            get { return myMainViewModel.HasActiveTaxReturn; }
        }

        private void ExecuteFinalReview()
        {
            Logger.Instance().Trace("Executing FinalReview command");
            // Show runs first, so CurrentController and the main content are already set when the
            // numeric command message is posted. If the interview was suspended, Show resumes it
            // and the FullReturn mode is not applied.
            Show(TaxReturnMode.FullReturn);
            AppManager.Instance().PostCommandMessage(10021u);
            Logger.Instance().Trace("finalReviewToolStripMenuItem_Click Posted Command Message");
        }

        #endregion FinalReview Command

        #region Interview Command

        /// <summary>
        /// Returns an command that invokes Interview. 
        /// </summary>
        public ICommand InterviewCommand
        {
            get
            {
                if (myInterviewCommand == null)
                {
                    myInterviewCommand = new RelayCommand(
                        () => ExecuteInterview(),
                        () => CanExecuteInterview
                        );
                }
                return myInterviewCommand;
            }
        }

        private bool CanExecuteInterview
        {
            get { return myMainViewModel.HasActiveTaxReturn; }
        }

        private void ExecuteInterview()
        {
            Logger.Instance().Trace("Executing Interview");
            // Turns split view off on the controller and then requests interview mode through the
            // mediator; InterviewSplit does the same with split view turned on.
            myInterviewController.SplitViewEnabled = false;
            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.SwitchActiveMode", this,
                new SwitchActiveModeEventArgs(SwitchActiveModeEventArgs.Mode.Interview));
        }

        #endregion Interview Command

        #region Interview Split Command

        /// <summary>
        /// Returns an command that invokes Interview Split. 
        /// </summary>
        public ICommand InterviewSplitCommand
        {
            get
            {
                if (myInterviewSplitCommand == null)
                {
                    myInterviewSplitCommand = new RelayCommand(
                        () => ExecuteInterviewSplit(),
                        () => CanExecuteInterviewSplit
                        );
                }
                return myInterviewSplitCommand;
            }
        }

        private bool CanExecuteInterviewSplit
        {
            get { return myMainViewModel.HasActiveTaxReturn; }
        }

        private void ExecuteInterviewSplit()
        {
            Logger.Instance().Trace("Executing InterviewSplit");
            myInterviewController.SplitViewEnabled = true;
            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.SwitchActiveMode", this,
                new SwitchActiveModeEventArgs(SwitchActiveModeEventArgs.Mode.Split));
        }

        #endregion Interview Command

        #region StepByStepTopic Command

        public ICommand StepByStepTopicCommand
        {
            get
            {
                if (myStepByStepTopicCommand == null)
                {
                    // Typed as string so the menu item's CommandParameter, a category name,
                    // arrives as the topic to activate; the can-execute lambda ignores the
                    // parameter.
                    myStepByStepTopicCommand = new RelayCommand<string>(
                        (param) => ExecuteStepByStepTopic(param),
                        (param) => CanExecuteStepByStepTopic
                        );
                }
                return myStepByStepTopicCommand;
            }
        }

        private bool CanExecuteStepByStepTopic
        {
            get { return myMainViewModel.HasActiveTaxReturn; }
        }

        private void ExecuteStepByStepTopic(string param)
        {
            // Null or empty topic names are ignored.
            if (!string.IsNullOrEmpty(param))
            {
                TabPresenter tabPresenter = new TabPresenter();
                // Activates the named topic through a new TabPresenter. If the main view is
                // showing the topic list, a SwitchActiveMode publication then moves to the
                // interview screen; in any other mode the display stays as it is.
                tabPresenter.ActivateTopic(param, true);
                //If we're in Topic List view, switch to interview screen
                if (myMainViewModel.TaxReturnDisplayMode == DisplayTaxReturnMode.TopicList)
                {
                    UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.SwitchActiveMode", this,
                        new SwitchActiveModeEventArgs(SwitchActiveModeEventArgs.Mode.Interview));
                }
            }
        }

        #endregion StepByStepTopic Command

        #region Topic List Command

        /// <summary>
        /// Returns an command that invokes Topic List. 
        /// </summary>
        public ICommand TopicListCommand
        {
            get
            {
                if (myTopicListCommand == null)
                {
                    myTopicListCommand = new RelayCommand(
                        () => ExecuteTopicList(),
                        () => CanExecuteTopicList
                        );
                }
                return myTopicListCommand;
            }
        }

        private bool CanExecuteTopicList
        {
            get { return myMainViewModel.HasActiveTaxReturn; }
        }

        private void ExecuteTopicList()
        {
            Logger.Instance().Trace("Executing TopicList");
            // Unlike Interview and InterviewSplit, this calls the controller directly instead of
            // going through the mediator.
            myInterviewController.ShowTopicList();
        }

        #endregion Topic List Command

        /// <summary>
        /// Each time the controller creates its view, this publishes LiveCommunityStart with the
        /// controller's live community panel as the workspace.
        /// </summary>
        private void myInterviewController_CreatedView(object sender, EventArgs e)
        {
            //Reset Mapping for Liv Community
            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.LiveCommunityStart", this,
                new WorkspaceEventArgs(myInterviewController.LiveCommunityPanel));
        }

        /// <summary>
        /// Acts only in topic list display mode, where it turns split view off and requests
        /// interview mode through the mediator; in every other mode the event is ignored.
        /// </summary>
        private void myInterviewController_SwitchToInterview(object sender, EventArgs e)
        {
            //If we're in Topic List view, switch to interview screen
            if (myMainViewModel.TaxReturnDisplayMode == DisplayTaxReturnMode.TopicList)
            {
                myInterviewController.SplitViewEnabled = false;
                UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.SwitchActiveMode", this,
                    new SwitchActiveModeEventArgs(SwitchActiveModeEventArgs.Mode.Interview));
            }
        }

        private void myInterviewController_EndSplitMode(object sender, EventArgs e)
        {
        }

        private void myInterviewController_SwitchToSplitMode(object sender, EventArgs e)
        {
        }
        
        /// <summary>
        /// Publishes LiveCommunityOpen with the same panel that CreatedView passes to
        /// LiveCommunityStart.
        /// </summary>
        private void myInterviewController_OpenLiveCommunityWindow(object sender, EventArgs e)
        {
            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.LiveCommunityOpen", this,
                new WorkspaceEventArgs(myInterviewController.LiveCommunityPanel));
        }

        private void myInterviewController_ShowMoreInfoHelp(object sender, EventArgs e)
        {
            // Passes the event args as the command parameter to whichever controller is current,
            // using the command name that the help view model's MoreAboutThisScreen sends with
            // null.
            myMainViewModel.ActiveCommandController.CurrentController.Execute("Intuit.Dalvevik.Map.Mediator.Commands.MoreAboutThisScreen", e);
        }

        /// <summary>
        /// Backed by the controller, not a field. Initialize assigns it the controller's own value,
        /// which writes that value back and raises the change notification once.
        /// </summary>
        public bool WpfInterviewWindowCheckedState
        {
            get
            {
                return myInterviewController.ShowWpfInterview;
            }
            set
            {
                myInterviewController.ShowWpfInterview = value;
                OnPropertyChanged("WpfInterviewWindowCheckedState");
            }
        }

        #region Validate Interview Script

        /// <summary>
        /// Built without a can-execute delegate; its string parameter decides whether problems are
        /// also thrown after the alert.
        /// </summary>
        public ICommand ValidateInterviewScript
        {
            get
            {
                if (myValidateInterviewScript == null)
                {
                    myValidateInterviewScript = new RelayCommand<string>(
                        (throwOnError) => ExecuteValidateInterviewScript(throwOnError)
                        );
                }
                return myValidateInterviewScript;
            }
        }

        /// <summary>
        /// Scans &lt;exe dir&gt;\local\easystep for TP_*.xml topic lists and then EP_*.xml entry
        /// point maps, checks that each file they reference exists, and collects every problem as a
        /// line in sb. Most referenced names are resolved against &lt;exe dir&gt;\local\
        /// (wntaEzPath2 ends in a backslash), while Dialog DHTMLPage values are resolved inside the
        /// easystep folder. For example, EntryPointMapID="X.xml" is looked up as &lt;exe
        /// dir&gt;\local\X.xml.
        /// </summary>
        private void ExecuteValidateInterviewScript(string throwOnError)
        {
            StringBuilder sb = new StringBuilder();

            string wntaEzPath = PathFinder.GetCompleteExecutingAssemblyDirectory() + @"\local\easystep";
            string wntaEzPath2 = PathFinder.GetCompleteExecutingAssemblyDirectory() + @"\local\";
            
            // Directory.GetFiles throws if the easystep folder does not exist.
            foreach (string file in Directory.GetFiles(wntaEzPath, "TP_*.xml"))
            {
                XmlDocument xmlDoc = new XmlDocument();
                // With the resolver cleared, Load does not fetch external resources such as DTDs
                // that the file references.
                xmlDoc.XmlResolver = null;
                // Load sits outside the try, so a malformed XML file raises XmlException out of
                // the whole validation instead of being recorded in sb.
                xmlDoc.Load(file);
                try
                {
                    XmlNodeList nodes = xmlDoc.SelectNodes("//TopicList");
                    if (nodes == null || nodes.Count == 0)
                    {
                        // Ends the checks for this file only; the catch below records the message
                        // and the loop continues with the next file.
                        throw new ApplicationException(string.Format("{0} missing TopicList node", file));
                    }
                    foreach (XmlNode node in nodes)
                    {
                        XmlAttribute tpName = node.Attributes["name"];
                        if (tpName != null)
                        {
                            if (!File.Exists(wntaEzPath2 + tpName.Value))
                            {
                                sb.AppendLine(string.Format("File: {0}; Element: TopicList; name={1} file not found", file, tpName.Value));
                            }
                        }
                        // Each child of a TopicList is a topic entry. EntryPointMapID is preferred
                        // and NestedTopicListID is the fallback; an entry with neither is reported
                        // as missing EntryPointMapID.
                        foreach (XmlNode topicNode in node.ChildNodes)
                        {

                            XmlAttribute attr = topicNode.Attributes["EntryPointMapID"];
                            if (attr == null)
                            {
                                attr = topicNode.Attributes["NestedTopicListID"];
                            }
                            if (attr != null)
                            {
                                if (!File.Exists(wntaEzPath2 + attr.Value))
                                {
                                    sb.AppendLine(string.Format("File: {0}; Element: {1}; EntryPointMapID={2} doesn't exist", file, topicNode.Name, attr.Value));
                                }
                            }
                            else
                            {
                                sb.AppendLine(string.Format("File: {0}; Element: {1} missing EntryPointMapID attribute", file, topicNode.Name));
                            }
                        }
                    }
                    
                }
                catch (ApplicationException ae)
                {
                    sb.AppendLine(ae.Message);
                }
            }

            // The second pass checks, for each entry point map, its name and every Dialog
            // DHTMLPage, TopicReference EntryPointMapID and TargetEntryPoint EntryPointMapID for
            // an existing file.
            foreach (string epFile in Directory.GetFiles(wntaEzPath, "EP_*.xml"))
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(epFile);
                try
                {
                    XmlNodeList nodes = xmlDoc.SelectNodes("//EntryPointMap");
                    if (nodes == null || nodes.Count == 0)
                    {
                        throw new ApplicationException(string.Format("{0} missing TopicList node", epFile));
                    }
                    foreach (XmlNode node in nodes)
                    {
                        XmlAttribute ep = node.Attributes["name"];
                        if (ep != null)
                        {
                            if (!File.Exists(wntaEzPath2 + ep.Value))
                            {
                                sb.AppendLine(string.Format("File: {0}; Element: TopicList; name={1} file not found", epFile, ep.Value));
                            }
                        }
                        foreach (XmlNode dialogNode in node.SelectNodes("//Dialog"))
                        {
                            XmlAttribute attr = dialogNode.Attributes["DHTMLPage"];
                            if (attr != null)
                            {
                                if (!File.Exists(wntaEzPath + @"\" + attr.Value))
                                {
                                    sb.AppendLine(string.Format("File: {0}; Element: Dialog; DHTMLPage={1} not found", epFile, attr.Value));
                                }
                            }
                        }
                        foreach (XmlNode dialogNode in node.SelectNodes("//TopicReference"))
                        {
                            XmlAttribute attr = dialogNode.Attributes["EntryPointMapID"];
                            if (attr != null)
                            {
                                if (!File.Exists(wntaEzPath2 + attr.Value))
                                {
                                    sb.AppendLine(string.Format("File: {0}; Element: TopicReference; EntryPointMapID={1} not found", epFile, attr.Value));
                                }
                            }
                        }
                        foreach (XmlNode dialogNode in node.SelectNodes("//TargetEntryPoint"))
                        {
                            XmlAttribute attr = dialogNode.Attributes["EntryPointMapID"];
                            if (attr != null)
                            {
                                if (!File.Exists(wntaEzPath2 + attr.Value))
                                {
                                    sb.AppendLine(string.Format("File: {0}; Element: TargetEntryPoint; EntryPointMapID={1} not found", epFile, attr.Value));
                                }
                            }
                        }
                    }
                    
                }
                catch (ApplicationException ae)
                {
                    sb.AppendLine(ae.Message);
                }
            }


            bool throw2 = false;
            // TryParse accepts "true" or "false" in any case. Null or any other text leaves throw2
            // false, so the command then only shows the alert.
            Boolean.TryParse(throwOnError, out throw2);
            string result = sb.ToString();
            // Any collected line counts as failure. The full report is logged and shown in an
            // error alert through the mediator, and when requested it is also thrown as
            // ApplicationException after the alert is published.
            if (result != string.Empty)
            {
                Logger.Instance().Error("Validating EasyStep Script: " + result);
                UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.AlertPrompt", this,
                            new AlertEventArgs(result, MessageBoxButtons.OK, MessageBoxIcon.Error));
                if (throw2)
                {
                    throw new ApplicationException("Validating EasyStep Script: " + result);
                }
            }
            else
            {
                // With nothing collected, an information alert confirms that validation passed.
                Logger.Instance().Info("EasyStep scripts Validated");
                UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.AlertPrompt", this,
                            new AlertEventArgs("EasyStep Scripts Validated", MessageBoxButtons.OK, MessageBoxIcon.Information));

            }
        }

        

        #endregion

        #region UseCase Command Handlers

        /// <summary>
        /// Mediator handler for JumpToEasyStep, subscribed in Initialize. It returns false when the
        /// args are not EasyStepEventArgs; otherwise it jumps the interview presenter to the given
        /// entry point map and point and returns true.
        /// </summary>
        internal object JumpToEasyStepHandler(object sender, EventArgs args)
        {
            EasyStepEventArgs e = args as EasyStepEventArgs;
            if (e == null) return false;

            myInterviewController.InterviewPresenter.JumpToEasyStep(e.EpMapId, e.EpPoint);

            return true;
        }

        #endregion //UseCase Command Handlers
    }
}
