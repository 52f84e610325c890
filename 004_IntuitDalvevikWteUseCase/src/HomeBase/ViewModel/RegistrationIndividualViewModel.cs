/*
 * Backs the individual registration screen: it collects personal details and survey answers,
 * checks the required fields, and submits them through RegistrationPresenter on a background
 * thread while a wait dialog is shown. The flow runs from SubmitRegistrationCommand to doMySubmit,
 * then StoreRegData, ShowWaitDialog and _doMySubmit. Completion, a skipped registration and
 * cancellation all end in IsReadyToChangeView, which closes the dialog and raises ActivateTRMView
 * on the UI dispatcher. mRegPresenter's RegUserData is the state shared by the UI thread and the
 * submit thread.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.Registration;
using Intuit.Dalvevik.Wte.UseCase.HomeBase.Properties;
using Intuit.Dalvevik.Wte.UseCase.HomeBase.WinForm;

namespace Intuit.Dalvevik.Wte.UseCase.HomeBase.ViewModel
{
    public class RegistrationPersonalData
    {
        /// <summary>
        /// Every string starts empty rather than null because HasMinimumInfo reads Length on each
        /// required field, and a null value there would throw.
        /// </summary>
        public RegistrationPersonalData()
        {
            FirstName = String.Empty;
            MiddleInitial = String.Empty;
            LastName = String.Empty;
            Address1 = String.Empty;
            Address2 = String.Empty;
            City = String.Empty;
            State = String.Empty;
            ZipCode = String.Empty;
            Email = String.Empty;
        }

        public string FirstName { get; set; }
        public string MiddleInitial { get; set; }
        public string LastName { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public string Email { get; set; }

        /// <summary>
        /// Returns true only when FirstName, LastName, Address1, City, State and ZipCode are all
        /// non-empty; MiddleInitial, Address2 and Email may stay empty.
        /// </summary>
        public bool HasMinimumInfo()
        {
            //first name, last name, address1, city, state, zip
            if (FirstName.Length == 0 || LastName.Length == 0 || Address1.Length == 0 || City.Length == 0 || State.Length == 0 || ZipCode.Length == 0)
                return false;
            else
                return true;
        }
    }

    public class RegistrationIndividualViewModel : HomeBaseCommonViewModel
    {
        /// <summary>
        /// Starts with an empty handler so the event can be raised without a null check even when
        /// nobody has subscribed.
        /// </summary>
        public event EventHandler<ActivateTRMViewEventArgs> ActivateTRMView = (e, g) => { };

        /// <summary>
        /// Holds the RegUserData that StoreRegData fills on the UI thread and that Submit then
        /// reads on the background thread.
        /// </summary>
        internal RegistrationPresenter mRegPresenter = new RegistrationPresenter();

        private bool myCanSubmit = true;
        private RegistrationWaitDialog myWaitDialog;
        private RelayCommand mySubmitRegistrationCommand;

        /// <summary>
        /// ReadSurvey must run before LoadSurveyItems, because LoadSurveyItems builds its items
        /// from the questions that ReadSurvey loads; the trial flag from EntitlementService is
        /// passed into that read.
        /// </summary>
        public RegistrationIndividualViewModel()
        {
            RegPersonalData = new RegistrationPersonalData();
            StateData = LoadStateData();
            mRegPresenter.RegUserData.ReadSurvey(EntitlementService.Instance.IsTrial());
            SurveyItems = LoadSurveyItems();
        }
        public RegistrationPersonalData RegPersonalData { get; set; }
        public ObservableCollection<SimpleNameValue> StateData { get; set; }

        public ObservableCollection<SurveyItem> SurveyItems { get; set; }

        /// <summary>
        /// The setter raises PropertyChanged so that bound controls see the change; doMySubmit
        /// clears it while a submit is under way.
        /// </summary>
        public bool CanSubmit
        {
            get
            {
                return myCanSubmit;
            }
            set
            {
                myCanSubmit = value;
                OnPropertyChanged("CanSubmit");
            }
        }
        
        /// <summary>
        /// Builds one item per survey question, with a leading "Select One" entry whose value is
        /// empty. Each answer pair shows its Value as the text and keeps its Key as the value, so a
        /// question with three answers gives four entries.
        /// </summary>
        private ObservableCollection<SurveyItem> LoadSurveyItems()
        {
            ObservableCollection<SurveyItem> items = new ObservableCollection<SurveyItem>();
            foreach (Question question in mRegPresenter.RegUserData.MySurveyQuestions.Questions)
            {
                SurveyItem item = new SurveyItem();
                item.Question = question.MyQuestion;
                item.QuestionID = question.MyQuestionId;
                item.Answers = new ObservableCollection<SimpleNameValue>();
                item.Answers.Add(new SimpleNameValue() { Name = "Select One", Value = "" });
                foreach (var answer in question.Answers)
                {
                    item.Answers.Add(new SimpleNameValue() { Name = answer.Value, Value = answer.Key });
                }
                items.Add(item);
            }
            return items;
        }

        /// <summary>
        /// The "Choose..." entry and both separator lines carry an empty Value. If that Value is
        /// what ends up in State, picking one counts as no state to HasMinimumInfo.
        /// </summary>
        public ObservableCollection<SimpleNameValue> LoadStateData()
        {
            var list = new ObservableCollection<SimpleNameValue>
                       	{
                       		new SimpleNameValue {Name = "Choose...", Value = ""},
                       		new SimpleNameValue {Name = "AK", Value = "AK"},
                       		new SimpleNameValue {Name = "AL", Value = "AL"},
                       		new SimpleNameValue {Name = "AR", Value = "AR"},
                       		new SimpleNameValue {Name = "AZ", Value = "AZ"},
                       		new SimpleNameValue {Name = "CA", Value = "CA"},
                       		new SimpleNameValue {Name = "CO", Value = "CO"},
                       		new SimpleNameValue {Name = "CT", Value = "CT"},
                       		new SimpleNameValue {Name = "DC", Value = "DC"},
                       		new SimpleNameValue {Name = "DE", Value = "DE"},
                       		new SimpleNameValue {Name = "FL", Value = "FL"},
                       		new SimpleNameValue {Name = "GA", Value = "GA"},
                       		new SimpleNameValue {Name = "HI", Value = "HI"},
                       		new SimpleNameValue {Name = "IA", Value = "IA"},
                       		new SimpleNameValue {Name = "ID", Value = "ID"},
                       		new SimpleNameValue {Name = "IL", Value = "IL"},
                       		new SimpleNameValue {Name = "IN", Value = "IN"},
                       		new SimpleNameValue {Name = "KS", Value = "KS"},
                       		new SimpleNameValue {Name = "KY", Value = "KY"},
                       		new SimpleNameValue {Name = "LA", Value = "LA"},
                       		new SimpleNameValue {Name = "MA", Value = "MA"},
                       		new SimpleNameValue {Name = "MD", Value = "MD"},
                       		new SimpleNameValue {Name = "ME", Value = "ME"},
                       		new SimpleNameValue {Name = "MI", Value = "MI"},
                       		new SimpleNameValue {Name = "MN", Value = "MN"},
                       		new SimpleNameValue {Name = "MO", Value = "MO"},
                       		new SimpleNameValue {Name = "MS", Value = "MS"},
                       		new SimpleNameValue {Name = "MT", Value = "MT"},
                       		new SimpleNameValue {Name = "NC", Value = "NC"},
                       		new SimpleNameValue {Name = "ND", Value = "ND"},
                       		new SimpleNameValue {Name = "NE", Value = "NE"},
                       		new SimpleNameValue {Name = "NH", Value = "NH"},
                       		new SimpleNameValue {Name = "NJ", Value = "NJ"},
                       		new SimpleNameValue {Name = "NM", Value = "NM"},
                       		new SimpleNameValue {Name = "NV", Value = "NV"},
                       		new SimpleNameValue {Name = "NY", Value = "NY"},
                       		new SimpleNameValue {Name = "OH", Value = "OH"},
                       		new SimpleNameValue {Name = "OK", Value = "OK"},
                       		new SimpleNameValue {Name = "OR", Value = "OR"},
                       		new SimpleNameValue {Name = "PA", Value = "PA"},
                       		new SimpleNameValue {Name = "RI", Value = "RI"},
                       		new SimpleNameValue {Name = "SC", Value = "SC"},
                       		new SimpleNameValue {Name = "SD", Value = "SD"},
                       		new SimpleNameValue {Name = "TN", Value = "TN"},
                       		new SimpleNameValue {Name = "TX", Value = "TX"},
                       		new SimpleNameValue {Name = "UT", Value = "UT"},
                       		new SimpleNameValue {Name = "VA", Value = "VA"},
                       		new SimpleNameValue {Name = "VT", Value = "VT"},
                       		new SimpleNameValue {Name = "WA", Value = "WA"},
                       		new SimpleNameValue {Name = "WI", Value = "WI"},
                       		new SimpleNameValue {Name = "WV", Value = "WV"},
                       		new SimpleNameValue {Name = "WY", Value = "WY"},
                       		new SimpleNameValue {Name = "------------", Value = ""},
                       		new SimpleNameValue {Name = "AA", Value = "AA"},
                       		new SimpleNameValue {Name = "AE", Value = "AE"},
                       		new SimpleNameValue {Name = "AP", Value = "AP"},
                       		new SimpleNameValue {Name = "------------", Value = ""},
                       		new SimpleNameValue {Name = "AS", Value = "AS"},
                       		new SimpleNameValue {Name = "FM", Value = "FM"},
                       		new SimpleNameValue {Name = "GU", Value = "GU"},
                       		new SimpleNameValue {Name = "MH", Value = "MH"},
                       		new SimpleNameValue {Name = "MP", Value = "MP"},
                       		new SimpleNameValue {Name = "PR", Value = "PR"},
                       		new SimpleNameValue {Name = "PW", Value = "PW"},
                       		new SimpleNameValue {Name = "VI", Value = "VI"}
                       	};


            return list;
        }

        public ICommand SubmitRegistrationCommand
        {
            get
            {
                // Created on first access and reused afterwards, so every binding gets the same
                // command instance.
                if (mySubmitRegistrationCommand == null)
                {
                    mySubmitRegistrationCommand = new RelayCommand(
                        () => ExecuteSubmitRegistration(),
                        () => CanExecuteSubmitRegistration);
                }
                return mySubmitRegistrationCommand;
            }
        }


        private bool CanExecuteSubmitRegistration
        {
            get
            {
                return CanSubmit;
            }
        }

        public void ExecuteSubmitRegistration()
        {
            Logger.Instance().Trace("ExecuteSubmitRegistration:");
            doMySubmit();
        }

        /// <summary>
        /// Copies the form into the presenter's data before the submit thread starts. This needs at
        /// least two survey items, since it indexes positions 0 and 1.
        /// </summary>
        internal void StoreRegData()
        {
            mRegPresenter.RegUserData.FirstNameValue = RegPersonalData.FirstName;
            mRegPresenter.RegUserData.MiddleInitialValue = RegPersonalData.MiddleInitial;
            mRegPresenter.RegUserData.LastNameValue = RegPersonalData.LastName;
            mRegPresenter.RegUserData.Address1Value = RegPersonalData.Address1;
            mRegPresenter.RegUserData.Address2Value = RegPersonalData.Address2;
            mRegPresenter.RegUserData.CityValue = RegPersonalData.City;
            mRegPresenter.RegUserData.StateValue = RegPersonalData.State;
            mRegPresenter.RegUserData.ZipCodeValue = RegPersonalData.ZipCode;
            mRegPresenter.RegUserData.EmailAddressValue = RegPersonalData.Email;
            // With no selection the earlier stored value stays as it is; choosing "Select One"
            // stores an empty string.
            if (SurveyItems[0].SelectedAnswer != null)
            {
                mRegPresenter.RegUserData.Question1Value = SurveyItems[0].SelectedAnswer.Value as string;
            }
            if (SurveyItems[1].SelectedAnswer != null)
            {
                // The answer to the second survey item is stored in Question3Value.
                mRegPresenter.RegUserData.Question3Value = SurveyItems[1].SelectedAnswer.Value as string;
            }
        }

        //called by main thread
        internal void ShowWaitDialog()
        {
            // A new dialog is made for each submit. The cancel handler is attached before Show so
            // that a click cannot be missed, and the modeless Show lets doMySubmit go on to start
            // the thread.
            myWaitDialog = new RegistrationWaitDialog();
            myWaitDialog.RegistrationCancelButton += RegistrationCancelButtonHandler;
            myWaitDialog.Show();
        }



        internal void doMySubmit()
        {
            bool infoOK = true;
            // Disables submitting at once so that a second click cannot start another submit while
            // this one runs.
            CanSubmit = false;
            // When required fields are missing, the user is asked through the AlertPrompt mediator
            // command. Answering No re-enables submitting and stays on the form. Any other
            // outcome, including a null reply, leaves infoOK false and goes to the else branch.
            if (!RegPersonalData.HasMinimumInfo())
            {
                infoOK = false;
                AlertEventArgs args = UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.AlertPrompt", this, new AlertEventArgs(Resources.RegistrationReminder, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question)) as AlertEventArgs;
                if (args != null && System.Windows.Forms.DialogResult.No == args.Result)
                {
                    CanSubmit = true;
                    return;
                }
            }
            if (infoOK)
            {
                // Data is stored and the dialog shown on the UI thread before the background
                // thread reads the data.
                StoreRegData();
                ShowWaitDialog();
                Thread submitThread = new Thread(_doMySubmit);
                if (submitThread != null)
                {
                    submitThread.Start();
                }
                else
                    Logger.Instance().Error("RegistrationIndividualUserControl::ContinueButton_Click(), submitThread is null");
            }
            else
                IsReadyToChangeView(false, false);
        }

        //called by separate thread
        //gives customers max chance to register automatically
        private void _doMySubmit()
        {
            // Passes IsReadyToChangeView as the completion callback, so that callback can run on
            // this background thread.
            mRegPresenter.Submit(IsReadyToChangeView, mRegPresenter.RegUserData);
        }

        delegate void IsReadyToChangeViewCallback(bool successFlag, bool errorFlag);
        /// <summary>
        /// The success flag is set on the calling thread. Closing the dialog and raising
        /// ActivateTRMView are queued onto the WPF dispatcher, because this may be called from the
        /// submit thread. If there is no Application or Dispatcher, only the flag is set.
        /// </summary>
        public void IsReadyToChangeView(bool successFlag, bool errorFlag)
        {
            if (mRegPresenter != null)
            { mRegPresenter.SetRegistrationSuccessfulFlag(successFlag); }

            if (Application.Current != null)
                if (Application.Current.Dispatcher != null)
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (myWaitDialog != null) myWaitDialog.Close();
                        ActivateTRMView(this, new ActivateTRMViewEventArgs(TRMView.Normal));
                    }), null);
        }

        /// <summary>
        /// Asks the presenter to abort its callback and then closes the dialog and changes view
        /// right away, with both success and error set to false.
        /// </summary>
        internal void RegistrationCancelButtonHandler(object sender, EventArgs args)
        {
            mRegPresenter.SetSubmitToAbortCallback(true);
            IsReadyToChangeView(false, false);
        }


    }
}
