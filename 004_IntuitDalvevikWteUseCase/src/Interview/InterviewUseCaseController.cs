/*
 * Hosts the tax interview for a host window. Start creates or reuses the interview, keyword search
 * and tab presenters, subscribes mediator commands and presenter events, builds the WPF interview
 * control and its view model, and starts the presenter in a mode mapped from TaxReturnMode. The
 * presenter's CreateView and DestroyView events create and tear down a WinForms InterviewView
 * inside a tool window whose visibility is a stored preference. Most other presenter events are
 * passed on as this controller's own events or as mediator commands. Command routing follows WPF
 * focus inside the interview control. Stop detaches what Start attached and releases the view,
 * form and view model.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.UI.WinForm;
using Intuit.Dalvevik.Map.UI.Wpf;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service;
using Intuit.Dalvevik.Wte.Service.DeductionValuation;
using Intuit.Dalvevik.Wte.Service.Filing;
using Intuit.Dalvevik.Wte.Service.Forms.Forms.WPF;
using Intuit.Dalvevik.Wte.Service.Help;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Interview.Interview;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF;
using Intuit.Dalvevik.Wte.Service.Reporter;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.UseCase.Interview
{
    /// <summary>
    /// As an ICommandTarget it sends menu commands to whichever part of the interview holds WPF
    /// focus; as an IDisposable it disposes only the WinForms view.
    /// </summary>
    public class InterviewUseCaseController : IDisposable, ICommandTarget
    {
        /// <summary>
        /// Tool window around the WinForms view. Created in CreateView and closed in DestroyView
        /// and Stop; when the user closes it, it is only hidden.
        /// </summary>
        private Form myInterviewForm;
        /// <summary>
        /// WPF interview control published through InterviewContent and used as the focus root for
        /// command routing; null before Start and after Stop.
        /// </summary>
        private System.Windows.Controls.UserControl myInterviewUC;
        /// <summary>
        /// View model bound as the control's DataContext; released in Stop.
        /// </summary>
        private InterviewViewModel myInterviewVM;
        /// <summary>
        /// Kept so that a view created later still receives the assets.
        /// </summary>
        private InterviewAssets myInterviewAssets;
        /// <summary>
        /// True once the presenter has asked for split mode automatically; EndSplitMode uses it,
        /// and turning split view off clears it.
        /// </summary>
        private bool mySwitchToSplitMode;
        private bool mySplitViewEnabled;
        /// <summary>
        /// Starts as true and is reapplied to every new view in CreateView.
        /// </summary>
        private bool myEnableSearch = true;
        private IWorkspace myDialogWorkspace;        
        /// <summary>
        /// WinForms view; null except between the presenter's CreateView and DestroyView, Stop or
        /// Dispose.
        /// </summary>
        private InterviewView myInterviewView;
        /// <summary>
        /// May be supplied through the InterviewPresenter setter; Start creates one only when this
        /// is still null.
        /// </summary>
        private InterviewPresenter myInterviewPresenter;
        private KeywordSearchPresenter mySearchPresenter;
        private TabPresenter myTabPresenter;
        /// <summary>
        /// Handed to each InterviewView constructor; it has no effect on a view that already
        /// exists.
        /// </summary>
        private IControlAccessor myControlAccessor;

        #region Event Section

        /// <summary>
        /// Preference key under WntaPreferences that holds whether the WinForms view window is
        /// shown; read and written by ShowWpfInterview.
        /// </summary>
        private string myShowWpfInterview = "Intuit.Dalvevik.Wte.UseCase.Interview.InterviewUseCaseController.ShowWpfInterview";

        #endregion Event Section

        #region Constructors

        /// <summary>
        /// Builds nothing. Start must run before members that use the presenter or the WPF control,
        /// such as SuspendInterview and the command methods.
        /// </summary>
        public InterviewUseCaseController()
        {
        
        }

        #endregion Constructors

        /// <summary>
        /// Set by Start to the WPF interview control so the host can place it in its layout.
        /// </summary>
        public object InterviewContent { get; set; }

        public void Start(IWorkspace dialogWorkspace, TaxReturnMode mode)
        {
            // The check runs before any state changes, so a null workspace leaves the controller
            // untouched.
            if (dialogWorkspace == null)
            {
                throw new ArgumentNullException("dialogWorkspace");
            }

            myDialogWorkspace = dialogWorkspace;

            // Presenters given through the setters are kept. Only newly created interview and
            // search presenters are registered in Ioc; the tab presenter is not registered.
            if (myInterviewPresenter == null)
            {
                myInterviewPresenter = new InterviewPresenter();
                // Copies the current search flag so the new presenter matches any value set before
                // Start.
                myInterviewPresenter.EnableSearch = EnableSearch;

                Ioc.Register(myInterviewPresenter);
            }

            if (mySearchPresenter == null)
            {
                mySearchPresenter = new KeywordSearchPresenter();

                Ioc.Register(mySearchPresenter);
            }

            if (myTabPresenter == null)
            {
                myTabPresenter = new TabPresenter();
            }
           
            // Live community state changes update the view's community button; the two commands
            // change the presenter's debug display.
            UseCaseMeditor.EventMediator.Subscribe("Intuit.Dalvevik.Wte.UseCase.UseCaseEvents.LiveCommunityStateChanged", myLiveCommunity_StateChanged);

            UseCaseMeditor.CommandMediator.Subscribe("Intuit.Dalvevik.Wte.UseCase.Commands.ToggleInterviewDisplayInfo", ToggleInterviewDisplayInfo);

            UseCaseMeditor.CommandMediator.Subscribe("Intuit.Dalvevik.Wte.UseCase.Commands.SetInterviewToolTipInfo", SetInterviewToolTipInfo);
            
            // Each Start adds these handlers again and Stop removes one copy of each, so calls to
            // Start and Stop should be paired.
            myInterviewPresenter.CreateView += myInterviewPresenter_CreateView;
            myInterviewPresenter.DestroyView += myInterviewPresenter_DestroyView;
            myInterviewPresenter.SendKeywordSearchFeedback += myInterviewPresenter_SendKeywordSearchFeedback;
            myInterviewPresenter.OpenLiveCommunity += myInterviewPresenter_OpenLiveCommunity;
            myInterviewPresenter.ShowMoreInfoHelp += myInterviewPresenter_ShowMoreInfoHelp;
            myInterviewPresenter.SwitchToInterview += myInterviewPresenter_SwitchToInterview;
            myInterviewPresenter.ShowSplitMode += myInterviewPresenter_ShowSplitMode;
            myInterviewPresenter.EndSplitMode += myInterviewPresenter_EndSplitMode;
            myInterviewPresenter.DisplayHelp += myInterviewPresenter_DisplayHelp;
            myInterviewPresenter.GoToFormsMode +=myInterviewPresenter_GoToFormsMode;

            // Deduction valuation retrieval will call back into InvokeDeudctionsValuationDialog;
            // Stop registers null in its place.
            DeductionsValuationService.Instance.RegisterValuationRetrievalHandler(InvokeDeudctionsValuationDialog);

            // this is a great workaround to address this race condition where we are getting the FirstFilingType which
            // gets assigned to the dialog
            FilingService.Instance.HasReportedFirstFiling( AgencyFilingStatus.AgencyFilingTypes.Invalid );

            // Any mode other than EasyStep or FullReturn starts in Normal mode.
            EasyStepMode easyStepMode = EasyStepMode.Normal;
            Service.DebitCard.DebitCardService.Instance.Start();
            // Example: TaxReturnMode.FullReturn leaves the switch with easyStepMode set to
            // EasyStepMode.FullReturn.
            switch (mode)
            {
                case TaxReturnMode.EasyStep:
                    {
                        easyStepMode = EasyStepMode.EasyStep;
                        break;
                    }
                case TaxReturnMode.FullReturn:
                    {
                        easyStepMode = EasyStepMode.FullReturn;
                        break;
                    }
            }
      
            // A fresh control and view model are built on every Start; Stop drops both.
            myInterviewUC = new InterviewViewUC();

            // handle the viewmodel for me.
            myInterviewVM = new InterviewViewModel(null);
            // The view model is bound before the control is published, and both happen before the
            // presenter starts, so the host gets a control that is already bound.
            myInterviewUC.DataContext = myInterviewVM;

            InterviewContent = myInterviewUC;
           
            // show interview
            myInterviewPresenter.StartEasyStep(easyStepMode);
        }

        /// <summary>
        /// Command handler that flips the presenter's debug display flag and returns null. Without
        /// a presenter it does nothing.
        /// </summary>
        private Object ToggleInterviewDisplayInfo(object sender, EventArgs e)
        {
            if (myInterviewPresenter != null)
            {
                myInterviewPresenter.ShowDebugInfo = !myInterviewPresenter.ShowDebugInfo;
            }

            return null;
        }

        /// <summary>
        /// Sets the tooltip debug flag from a BoolEventArgs. Any other argument type, or no
        /// presenter, leaves the flag as it is.
        /// </summary>
        private object SetInterviewToolTipInfo(object sender, EventArgs e)
        {
            if (myInterviewPresenter != null)
            {
                BoolEventArgs args = e as BoolEventArgs;
                if (args != null)
                {
                    myInterviewPresenter.ShowDebugToolTipInfo = args.State;
                }
            }
            return null;
        }

        /// <summary>
        /// The presenter's request is published again as the SwitchActiveMode command, with the
        /// Forms mode.
        /// </summary>
        void myInterviewPresenter_GoToFormsMode(object sender, EventArgs e)
        {
            // We want to go back to forms mode
            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.SwitchActiveMode",
                                                    this,
                                                    new SwitchActiveModeEventArgs(SwitchActiveModeEventArgs.Mode.Forms));
        }

        /// <summary>
        /// When called off the view's thread, it queues itself on that thread through BeginInvoke
        /// and returns. The second null and IsDisposed check handles a view destroyed before the
        /// queued call runs. Button visibility follows AllowOpen; other argument types are ignored.
        /// </summary>
        void myLiveCommunity_StateChanged(object sender, EventArgs e)
        {
            if (myInterviewView == null) return;

            if (myInterviewView.InvokeRequired)
            {
                myInterviewView.BeginInvoke(new EventHandler<EventArgs>(myLiveCommunity_StateChanged), new object[] { sender, e });
                return;
            }

            if ((myInterviewView != null) && (!(myInterviewView.IsDisposed)))
            {
                LiveCommunityStatusEventArgs args = e as LiveCommunityStatusEventArgs;
                if (args != null)
                {
                    myInterviewView.LiveCommunityButtonVisibility = args.AllowOpen;
                }
            }
        }

        /// <summary>
        /// A new HelpService is made for each request and given the presenter's help type, screen
        /// id and popup flag.
        /// </summary>
        void myInterviewPresenter_DisplayHelp(object sender, DisplayHelpEventArgs e)
        {
            HelpService helpSvc = new HelpService();
            if (helpSvc != null)
            {
                helpSvc.DisplayHelp(e.Type, e.ScreenId, e.PopupHelp);
            }
        }

        /// <summary>
        /// Raised when the presenter asks for split mode while split view is not already enabled.
        /// </summary>
        public event EventHandler SwitchToSplitMode = delegate { };
        /// <summary>
        /// Example: with SplitViewEnabled false and AutomaticMode true, the flag is set and
        /// SwitchToSplitMode fires; with SplitViewEnabled true, the request is dropped.
        /// </summary>
        void myInterviewPresenter_ShowSplitMode(object sender, SwitchToSplitModeEventArgs e)
        {
            // do not allow if we are splitViewenabled
            if (!SplitViewEnabled)
            {
                if (e.AutomaticMode)
                {
                    mySwitchToSplitMode = true;
                }

                SwitchToSplitMode(this, EventArgs.Empty);
            }
        }

        public event EventHandler EndSplitMode = delegate { };
        /// <summary>
        /// The end is passed on when split mode was entered automatically or when the end request
        /// is not automatic. Example: after a manual switch, an automatic end is ignored and the
        /// split the user chose stays open.
        /// </summary>
        void myInterviewPresenter_EndSplitMode(object sender, SwitchToSplitModeEventArgs e)
        {
            if (mySwitchToSplitMode || !e.AutomaticMode)
            {
                EndSplitMode(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Passed on with this controller as the sender.
        /// </summary>
        public event EventHandler SwitchToInterview = delegate { };
        void myInterviewPresenter_SwitchToInterview(object sender, EventArgs e)
        {
            SwitchToInterview(this, EventArgs.Empty);
        }

        /// <summary>
        /// Passed on with this controller as the sender.
        /// </summary>
        public event EventHandler ShowMoreInfoHelp = delegate { };
        void myInterviewPresenter_ShowMoreInfoHelp(object sender, EventArgs e)
        {
            ShowMoreInfoHelp(this, EventArgs.Empty);
        }

        /// <summary>
        /// Passed on with this controller as the sender and new empty arguments.
        /// </summary>
        public event EventHandler OpenLiveCommunityWindow = delegate { };
        void myInterviewPresenter_OpenLiveCommunity(object sender, EventArgs e)
        {
            OpenLiveCommunityWindow(this, new EventArgs());
        }

        /// <summary>
        /// Needs a presenter from Start or the setter. It hides only the view; the visibility of
        /// the hosting form is left unchanged.
        /// </summary>
        public void SuspendInterview()
        {
            myInterviewPresenter.SuspendEasyStep();

            if (myInterviewView != null)
            {
                myInterviewView.Visible = false;
            }
        }

        public event EventHandler CreatedView = delegate { };
        public void ResumeInterview(IWorkspace dialogWorkspace)
        {
            myInterviewPresenter.ResumeEasyStep();
            // Forms mode stopped the live community; the host starts it again as for a new view.
            CreatedView(this, EventArgs.Empty);
        }

        public Panel LiveCommunityPanel
        {
            get
            {
                // The side bar beside the shown interview holds the community. Without one, the
                // legacy view's: null until the presenter has raised CreateView, and after DestroyView.
                ISideBarHost sideBarHost = Ioc.TryResolve<ISideBarHost>();
                if (sideBarHost != null) return sideBarHost.LiveCommunityPanel;
                if (myInterviewView == null) return null;
                return myInterviewView.LiveCommunityPanel;
            }
        }

        /// <summary>
        /// When no view exists yet, the stored assets are applied later in CreateView.
        /// </summary>
        public void SetInterviewAssets(Intuit.Dalvevik.Wte.Service.Interview.InterviewAssets assets)
        {
            myInterviewAssets = assets;
            if (myInterviewView != null)
            {
                myInterviewView.SetInterviewAssets(assets);
            }
        }

        /// <summary>
        /// The setter pushes the value to any existing view. Turning split view off also clears the
        /// automatic flag, so later automatic end requests are ignored.
        /// </summary>
        public bool SplitViewEnabled
        {
            get
            {
                return mySplitViewEnabled;
            }
            set
            {
                mySplitViewEnabled = value;
                if (myInterviewView != null)
                {
                    myInterviewView.SplitViewEnabled = SplitViewEnabled;
                }

                if (!mySplitViewEnabled)
                {
                    mySwitchToSplitMode = false;
                }
            }
        }

        /// <summary>
        /// Does nothing when no view exists.
        /// </summary>
        public void Activate()
        {
            if (myInterviewView != null)
            {
                myInterviewView.Activate();
            }
        }

        /// <summary>
        /// DisposeDialogControl acts only when the sender is the current view, so the view passes
        /// itself. The FormClosing handler is removed before Close; otherwise it would cancel the
        /// close and only hide the form.
        /// </summary>
        private void myInterviewPresenter_DestroyView(object sender, EventArgs e)
        {
            if (myInterviewView != null)
            {
                DisposeDialogControl(myInterviewView, new EventArgs());
                myInterviewView = null;
            }

            if (myInterviewForm != null)
            {
                myInterviewForm.FormClosing -= OnInterviewFormFormClosing;
                myInterviewForm.Close();
                myInterviewForm.Dispose();
                myInterviewForm = null;
            }
        }

        /// <summary>
        /// Builds a new view from the presenters and the accessor, applies stored assets and flags,
        /// raises CreatedView, then places the view in a new tool window.
        /// </summary>
        private void myInterviewPresenter_CreateView(object sender, EventArgs e)
        {
            myInterviewView = new InterviewView(myInterviewPresenter, mySearchPresenter, myTabPresenter, myControlAccessor);
            if (myInterviewAssets != null)
            {
                myInterviewView.SetInterviewAssets(myInterviewAssets);
            }
            // Uses the property rather than the field, so the stored flag reaches both the new
            // view and the presenter.
            EnableSearch = myEnableSearch;

            // Set the initial size first so the browser constructor knows its actual expended size.
            // This will solve the scroll bar problem
            myInterviewView.Size = new System.Drawing.Size(600, 800);
            // Gives the new view the controller's current split view state.
            myInterviewView.SplitViewEnabled = SplitViewEnabled;


            // We should fire the event first. Most of time this will be coming AFTER the FormView object has been created and the call back from User Control
            // will already added. But we use this to make sure anyway. Because this event sets WPF which must be done after UI object is created, 
            // So we want it to set after active form is created
            CreatedView(this, EventArgs.Empty);


            // setup the form
            myInterviewForm = new Form();
            // Tool window; its FormClosing handler keeps it alive when the user closes it.
            myInterviewForm.Text = "Legacy Interview View";
            myInterviewForm.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            myInterviewForm.FormClosing += OnInterviewFormFormClosing;
            myInterviewForm.Width = 600;
            myInterviewForm.Height = 600;
            // Fill docking makes the view follow the form's client area instead of the 600 by 800
            // size set earlier.
            myInterviewView.Dock = DockStyle.Fill;

            myInterviewForm.Controls.Add(myInterviewView);

            // Visibility follows the stored preference read through ShowWpfInterview.
            if (ShowWpfInterview)
            {
                myInterviewForm.Show();
            }
            else
            {
                myInterviewForm.Hide();
            }
        }

        /// <summary>
        /// The user's close is cancelled and the form hidden, so the view inside survives. Only
        /// DestroyView and Stop, which remove this handler first, really close it.
        /// </summary>
        private void OnInterviewFormFormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = true;
            myInterviewForm.Hide();
        }

        /// <summary>
        /// Publishes the Feedback command with the SearchResults start context; it is also reached
        /// through the presenter's feedback event.
        /// </summary>
        public void SendKeywordSearchFeedback()
        {
            FeedbackEventArgs args = new FeedbackEventArgs(FeedbackEventArgs.FeedbackStartContext.SearchResults);
            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.Feedback", this, args);
        }

        void myInterviewPresenter_SendKeywordSearchFeedback(object sender, EventArgs e)
        {
            SendKeywordSearchFeedback();
        }

        /// <summary>
        /// Undoes Start: clears the valuation handler, releases the workspace, detaches presenter
        /// handlers, disposes the view, clears keywords, closes the form and releases the view
        /// model. The presenters are kept, so a later Start reuses them and attaches handlers
        /// again.
        /// </summary>
        public void Stop()
        {
            DeductionsValuationService.Instance.RegisterValuationRetrievalHandler(null);
            
            if (myDialogWorkspace != null)
            {
                myDialogWorkspace.UnregisterWorkspaceControlRemoved(DisposeDialogControl);
                myDialogWorkspace = null;
            }

            if (myInterviewPresenter != null)
            {
                myInterviewPresenter.CreateView -= myInterviewPresenter_CreateView;
                myInterviewPresenter.DestroyView -= myInterviewPresenter_DestroyView;
                myInterviewPresenter.SendKeywordSearchFeedback -= myInterviewPresenter_SendKeywordSearchFeedback;
                myInterviewPresenter.OpenLiveCommunity -= myInterviewPresenter_OpenLiveCommunity;
                myInterviewPresenter.ShowMoreInfoHelp -= myInterviewPresenter_ShowMoreInfoHelp;
                myInterviewPresenter.SwitchToInterview -= myInterviewPresenter_SwitchToInterview;
                myInterviewPresenter.ShowSplitMode -= myInterviewPresenter_ShowSplitMode;
                myInterviewPresenter.EndSplitMode -= myInterviewPresenter_EndSplitMode;
                myInterviewPresenter.DisplayHelp -= myInterviewPresenter_DisplayHelp;
				myInterviewPresenter.GoToFormsMode -= myInterviewPresenter_GoToFormsMode;

                // Passing the view as sender makes DisposeDialogControl dispose it; a null view is
                // ignored there.
                DisposeDialogControl(myInterviewView, new EventArgs());
            }

            if (mySearchPresenter != null)
            {
                mySearchPresenter.ClearKeywords();
            }
            if (myInterviewForm != null)
            {
                myInterviewForm.FormClosing -= OnInterviewFormFormClosing;
                myInterviewForm.Close();
                myInterviewForm.Dispose();
                myInterviewForm = null;
            }

            // Just kill the interview VM
            myInterviewUC = null;

            // The control reference is dropped first; the view model is released before its
            // reference is cleared.
            if (myInterviewVM != null)
            {
                myInterviewVM.Release();
            }
            myInterviewVM = null;
        }

        /// <summary>
        /// Does nothing before a presenter exists.
        /// </summary>
        public void ShowTopicList()
        {
            if (myInterviewPresenter != null)
            {
                myInterviewPresenter.ShowTopicList();
            }
        }

        /// <summary>
        /// The setter applies the value to any existing view and presenter and stores it so
        /// CreateView can apply it again.
        /// </summary>
        public bool EnableSearch
        {
            get
            {
                return myEnableSearch;
            }
            set
            {
                if (myInterviewView != null)
                {
                    myInterviewView.EnableSearch(value);
                }

                if (myInterviewPresenter != null)
                {
                    myInterviewPresenter.EnableSearch = value;
                }

                myEnableSearch = value;
            }
        }
       
        /// <summary>
        /// Has the shape of an event handler. It disposes and clears the view only when the sender
        /// is that same view; any other sender is ignored.
        /// </summary>
        private void DisposeDialogControl(object sender, EventArgs args)
        {
            if ((myInterviewView != null) && (myInterviewView == sender))
            {
                myInterviewView.Dispose();
                myInterviewView = null;
            }
        }

        /// <summary>
        /// Lets a host supply its own presenter before Start, which then creates one only when none
        /// is set.
        /// </summary>
        public InterviewPresenter InterviewPresenter
        {
            get
            {
                return myInterviewPresenter;
            }
            set
            {
                myInterviewPresenter = value;
            }
        }

        /// <summary>
        /// Write-only; a presenter set before Start replaces the one Start would create.
        /// </summary>
        public KeywordSearchPresenter SearchPresenter
        {
            set
            {
                mySearchPresenter = value;
            }
        }

        public TabPresenter TabPresenter
        {
            set
            {
                myTabPresenter = value;
            }
        }
        /// <summary>
        /// Read only in CreateView, so a change affects only views created afterwards.
        /// </summary>
        public IControlAccessor ControlAccessor
        {
            set
            {
                myControlAccessor = value;
            }
        }

        /// <summary>
        /// Invokes the deductions valuation dialog.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>True if the dialog was accepted, False otherwise.</returns>
        internal bool InvokeDeudctionsValuationDialog( DeductionsValuationContext context )
        {
            // Wraps the import dialog in a prompt proxy and publishes it through the DialogPrompt
            // command. The mediator's return value is read as a DialogResult: only OK gives true,
            // and a null result gives false.
            DeductionsImportDialog dlg = new DeductionsImportDialog();
            IDialogPrompt dialog = new FormDialogPromptProxy( dlg );
            object result = UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.DialogPrompt", dialog, new EventArgs());

            if (result != null && DialogResult.OK == (DialogResult)result)
			{
				return true;
			}
			
			return false;
        }

        #region ICommandTarget Members

        /// <summary>
        /// Relies on myInterviewUC, so Start must have run. The first matching target in the focus
        /// order decides the answer.
        /// </summary>
        public bool CanExecute(string messageKey, EventArgs args)
        {
            // Focus is looked up within the WPF control's focus scope. A focused WpfFormView
            // ancestor takes priority. The shown interview view answers when the focus lies inside
            // it (its screen's focused box). Anything else yields false.
            Visual focusedElement = FocusManager.GetFocusedElement(FocusManager.GetFocusScope(myInterviewUC)) as Visual;
            if (focusedElement != null)
            {
                WpfFormView formView = VisualTreeHelpers.GetAncestorByType(focusedElement, typeof(WpfFormView)) as WpfFormView;
                if (formView != null)
                {
                    return formView.CanExecute(messageKey);
                }
                else if (myInterviewUC.IsAncestorOf(focusedElement))
                {
                    return (myInterviewUC as ICommandTarget).CanExecute(messageKey, args);
                }
            }

            return false;
        }

        /// <summary>
        /// MoreAboutThisScreen is handled here whatever has focus: it shows interview help with an
        /// empty screen id and no popup. Other commands follow the focus order of CanExecute; a
        /// WpfFormView executes and always reports true.
        /// </summary>
        public bool Execute(string messageKey, EventArgs args)
        {
            if (messageKey == "Intuit.Dalvevik.Map.Mediator.Commands.MoreAboutThisScreen")
            {
                // Interview forms mode have a different more about this
                HelpService svc = new HelpService();
                if (svc != null)
                {
                    svc.DisplayHelp( HelpType.Interview, "", false );
                }
                return true;
            }

            Visual focusedElement = FocusManager.GetFocusedElement(FocusManager.GetFocusScope(myInterviewUC)) as Visual;
            if (focusedElement != null)
            {
                WpfFormView formView = VisualTreeHelpers.GetAncestorByType(focusedElement, typeof(WpfFormView)) as WpfFormView;
                if (formView != null)
                {
                    formView.Execute(messageKey);
                    return true;
                }
                else if (myInterviewUC.IsAncestorOf(focusedElement))
                {
                    return (myInterviewUC as ICommandTarget).Execute(messageKey, args);
                }
            }

            return false;
        }

        #endregion

        /// <summary>
        /// The item is disabled first and enabled per command from the active project's agency
        /// filings. With no active project, or a command not listed below, it stays disabled.
        /// </summary>
        public void CanExecuteFilingCommand(string filingCommand, IMenuItem menuItem)
        {
            TaxReturnProject captTaxReturnProject = TaxDataModelService.Instance.ActiveTaxReturnProject;
            menuItem.Enabled = false;
            if( captTaxReturnProject == null )
            {
                // ignore
                return;
            }

            AgencyFilingStatus agencyFilingStatus = FilingService.Instance.GetAgencyFilings(new AgencyFilingsContext(captTaxReturnProject));

            switch( filingCommand )
            {
                case FilingCommands.FilingElectronically:
                case FilingCommands.CheckElectronicStatus:
                    {
                        menuItem.Enabled= agencyFilingStatus.CanElectronically;

                        break;
                    }
                // Example: a return with only a 1120 filing passes the mask, but a federal
                // template whose id lacks US1040 then disables the item. If no federal template is
                // listed, the mask result stands.
                case FilingCommands.PrintElectronicPostmark:
                    {
                        // can only print 1040, 1120 and 1120S BPFs...
                        // anything else we disable.
                        menuItem.Enabled = ((agencyFilingStatus.Filings & ( 
                                  AgencyFilingStatus.AgencyFilingTypes.FIR1040 
                                | AgencyFilingStatus.AgencyFilingTypes.FIR1120 
                                | AgencyFilingStatus.AgencyFilingTypes.FIR1120S )) != 0);

                        // check to see if 1040 is here otherwise disable
                        if ( menuItem.Enabled )
                        {
                            EnumerateGroupTemplatesContext context =  
                              new EnumerateGroupTemplatesContext(
                                TaxDataModelService.Instance.ActiveRuntime.Id) {TaxReturnProjectId = captTaxReturnProject.Id  };
                        
                            IList<GroupTemplate> displayedTemplates = TaxDataModelService.Instance.EnumerateGroupTemplates(context);
                            foreach (GroupTemplate groupTemplate in displayedTemplates)
                            {
                              // Only the first federal template decides; the loop stops there.
                              if( groupTemplate.AgencyScope == GroupTemplate.AgencyScopeType.Federal )
                              {
                                menuItem.Enabled = groupTemplate.Id.Contains("US1040");
                                break;
                              }
                            }
                        }

                        break;
                    }
                // Enabled when any of the 1040, 1120 or 1120S filing bits is set.
                case FilingCommands.ElectronicStatusHistory:
                case FilingCommands.ElectronicCustomerServiceMessage:
                    {
                        menuItem.Enabled = ((agencyFilingStatus.Filings &
                                       (AgencyFilingStatus.AgencyFilingTypes.FIR1040
                                         | AgencyFilingStatus.AgencyFilingTypes.FIR1120
                                         | AgencyFilingStatus.AgencyFilingTypes.FIR1120S)) != 0);
                        break;
                    }
                case FilingCommands.PrintElectronicPaperwork:
                    {
                        menuItem.Enabled = FilingService.Instance.HasWorksheetToPrint();

                        break;

                    }
				// Enabled only when the FIR1040 bit is set; the other filing types play no part.
				case FilingCommands.AlternateElectronicFilingStatus:
					{
						menuItem.Enabled = ((agencyFilingStatus.Filings & AgencyFilingStatus.AgencyFilingTypes.FIR1040)
						                    == AgencyFilingStatus.AgencyFilingTypes.FIR1040);

						break;

					}

            }
        }

		public void ExecuteFilingCommand(string filingCommand)
        {
        }

        /// <summary>
        /// The getter defaults to False; a stored value that does not parse also gives false,
        /// because TryParse sets result to false. The setter stores True or False and at once shows
        /// or hides any existing form.
        /// </summary>
        public bool ShowWpfInterview
        {
            get
            {
                bool result = false;
                Boolean.TryParse(ConfigManager.GetString(ConfigConst.WntaPreferences, myShowWpfInterview, bool.FalseString), out result);
                return result;
            }
            set
            {
                bool result = value;
                ConfigManager.SetString(ConfigConst.WntaPreferences, myShowWpfInterview, result ? bool.TrueString : bool.FalseString);            
                if (result)
                {
                    if (myInterviewForm != null)
                    {
                        myInterviewForm.Show();
                    }
                }
                else
                {
                    if (myInterviewForm != null)
                    {
                        myInterviewForm.Hide();
                    }
                }
            }
        }

        /// <summary>
        /// Set once Dispose has run, through either the public Dispose or the finalizer.
        /// </summary>
        internal bool IsDisposed
        {
            get { return disposed; }
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The managed view is disposed only on the Dispose path; the finalizer path touches no
        /// other objects. The form, view model and presenters are left to Stop.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // dispose reference types.
                    if (myInterviewView != null)
                    {
                        myInterviewView.Dispose();
                        myInterviewView = null;
                    }
                }
            }
            disposed = true;
        }

        /// <summary>
        /// Runs only when Dispose was not called, since Dispose suppresses finalization.
        /// </summary>
        ~InterviewUseCaseController()
        {
            Dispose(false);
        }

        #endregion

        /// <summary>
        /// Keeps the view from being disposed a second time by repeated Dispose calls.
        /// </summary>
        private bool disposed;
    }
}
