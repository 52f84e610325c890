/*
 * Exposes Edit menu actions as bindable commands that hold no editing logic of their own; each one
 * forwards to the main view model's ActiveCommandController by a mediator command name string.
 * Initialize must run before any command is queried or executed, because every predicate and
 * action dereferences myMainViewModel. For most commands, availability is asked of
 * ActiveCommandController while execution goes to its CurrentController. The Override and Mark
 * Estimated predicates also rewrite the bound menu label text each time they are evaluated. A
 * calculator paste subscription is added in Initialize and removed in the finalizer.
 */
using System;
using System.Windows.Input;

using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.Forms;
using Intuit.Dalvevik.Wte.UseCase;


namespace TurboTax.ViewModel
{
    /// <summary>
    /// ViewModel for the Edit menu (Undo, Cut, Copy, Paste, ...)
    /// </summary>
    public class EditViewModel : ViewModelBase
    {
        private IMainView myMainView;
        /// <summary>
        /// Source of ActiveCommandController for every command below; stays null until Initialize
        /// sets it.
        /// </summary>
        private IMainViewModel myMainViewModel;

        /// <summary>
        /// Backing store for OverrideText; its only writer is CanExecuteOverride, which sets
        /// "Override" or "Cancel Override".
        /// </summary>
        private string myOverrideText;
        /// <summary>
        /// Backing store for EstimatedText; its only writer is CanExecuteMarkEstimated, which sets
        /// "Mark Estimated" or "Unmark Estimated".
        /// </summary>
        private string myEstimatedText;

        #region Initialize() - initialize references and handlers

        /// <summary>
        /// One-time initialization for this ViewModel
        /// </summary>
        public void Initialize(IMainView mainView, IMainViewModel mainViewModel)
        {
            // References are assigned before the subscription below, because the mediator may call
            // CalculatorPasteHandler at any time afterwards and that handler uses myMainViewModel.
            myMainView = mainView;
            myMainViewModel = mainViewModel;
       
            // Listen for calculator paste command
            UseCaseMeditor.CommandMediator.Subscribe("Intuit.Dalvevik.Wte.UseCase.Commands.CalculatorPaste", CalculatorPasteHandler);
        }

        /// <summary>
        /// Removes the subscription made in Initialize; the command name and handler must match
        /// those passed to Subscribe for the removal to find it.
        /// </summary>
        ~EditViewModel()
        {
            UseCaseMeditor.CommandMediator.Unsubscribe("Intuit.Dalvevik.Wte.UseCase.Commands.CalculatorPaste", CalculatorPasteHandler);
        }
        #endregion Initialize() - initialize references and handlers

        #region Data binding

        /// <summary>
        /// The setter raises change notification on every assignment, even when the value is
        /// unchanged, so the label binding refreshes each time CanExecuteOverride runs.
        /// </summary>
        public string OverrideText
        {
            get { return myOverrideText; }
            set
            {
                myOverrideText = value;
                OnPropertyChanged("OverrideText");
            }
        }

        /// <summary>
        /// Same notification pattern as OverrideText, driven by CanExecuteMarkEstimated.
        /// </summary>
        public string EstimatedText
        {
            get { return myEstimatedText; }
            set
            {
                myEstimatedText = value;
                OnPropertyChanged("EstimatedText");
            }
        }

        #endregion Data binding

        #region Undo command

        private RelayCommand myUndoCommand;
        /// <summary>
        /// The RelayCommand is created on first read and cached, so every later read returns the
        /// same instance and bindings keep a stable command object; the same lazy pattern is
        /// repeated for each command below.
        /// </summary>
        public ICommand UndoCommand
        {
            get
            {
                if (myUndoCommand == null)
                {
                    myUndoCommand = new RelayCommand(
                        () => ExecuteUndo(),
                        () => CanExecuteUndo);
                }
                return myUndoCommand;
            }
        }

        private bool CanExecuteUndo
        {
            // Asks ActiveCommandController itself, while ExecuteUndo sends the command to its
            // CurrentController.
            get { return myMainViewModel.ActiveCommandController.CanExecute("Intuit.Dalvevik.Map.Mediator.Commands.EditUndo", null); }
        }

        private void ExecuteUndo()
        {
            myMainViewModel.ActiveCommandController.CurrentController.Execute("Intuit.Dalvevik.Map.Mediator.Commands.EditUndo", null);
        }
        #endregion Undo command

        #region Cut command

        private RelayCommand myCutCommand;
        public ICommand CutCommand
        {
            get
            {
                if (myCutCommand == null)
                {
                    myCutCommand = new RelayCommand(
                        () => ExecuteCut(),
                        () => CanExecuteCut);
                }
                return myCutCommand;
            }
        }

        private bool CanExecuteCut
        {
            get { return myMainViewModel.ActiveCommandController.CanExecute("Intuit.Dalvevik.Map.Mediator.Commands.EditCut", null); }
        }

        private void ExecuteCut()
        {
            // The trace entry is written before the command is forwarded, so it is logged even if
            // the controller then fails.
            Logger.Instance().Trace("Executing Cut command");
            myMainViewModel.ActiveCommandController.CurrentController.Execute("Intuit.Dalvevik.Map.Mediator.Commands.EditCut", null);
        }
        #endregion Cut command

        #region Copy command

        private RelayCommand myCopyCommand;
        public ICommand CopyCommand
        {
            get
            {
                if (myCopyCommand == null)
                {
                    myCopyCommand = new RelayCommand(
                        () => ExecuteCopy(),
                        () => CanExecuteCopy);
                }
                return myCopyCommand;
            }
        }

        private bool CanExecuteCopy
        {
            get { return myMainViewModel.ActiveCommandController.CanExecute("Intuit.Dalvevik.Map.Mediator.Commands.EditCopy", null); }
        }

        private void ExecuteCopy()
        {
            Logger.Instance().Trace("Executing Copy command");
            myMainViewModel.ActiveCommandController.CurrentController.Execute("Intuit.Dalvevik.Map.Mediator.Commands.EditCopy", null);
        }
        #endregion Copy command

        #region Paste command

        private RelayCommand myPasteCommand;
        public ICommand PasteCommand
        {
            get
            {
                if (myPasteCommand == null)
                {
                    myPasteCommand = new RelayCommand(
                        () => ExecutePaste(),
                        () => CanExecutePaste);
                }
                return myPasteCommand;
            }
        }

        private bool CanExecutePaste
        {
            get { return myMainViewModel.ActiveCommandController.CanExecute("Intuit.Dalvevik.Map.Mediator.Commands.EditPaste", null); }
        }

        private void ExecutePaste()
        {
            Logger.Instance().Trace("Executing Paste command");
            myMainViewModel.ActiveCommandController.CurrentController.Execute("Intuit.Dalvevik.Map.Mediator.Commands.EditPaste", null);
        }
        #endregion Paste command

        #region Calculator paste handler

        /// <summary>
        /// Handles the mediator's calculator paste message in two modes selected by the event args.
        /// With IsCommandExecute true it forwards the paste and returns null. Otherwise it acts as
        /// a query and returns a boxed 1 when the current controller can paste, or null when it
        /// cannot. Example: a query while pasting is allowed yields 1; an execute request yields
        /// null whatever the outcome. Args of any other type also yield null.
        /// </summary>
        private object CalculatorPasteHandler(object sender, EventArgs args)
        {
            CalculatorPasteEventArgs calPasteEventArgs = args as CalculatorPasteEventArgs;
            if (calPasteEventArgs == null)
            {
                return null;
            }
            if (calPasteEventArgs.IsCommandExecute == true )
            {
                // The event args are passed through, so the controller receives the paste details
                // rather than null.
                myMainViewModel.ActiveCommandController.CurrentController.Execute("Intuit.Dalvevik.Map.Mediator.Commands.CalculatorPaste", calPasteEventArgs);
            }
            else
            {
				// The query goes to CurrentController.CanExecute with null arguments, unlike the
				// menu predicates, which ask ActiveCommandController.
				if (myMainViewModel.ActiveCommandController.CurrentController.CanExecute("Intuit.Dalvevik.Map.Mediator.Commands.CalculatorPaste", null) == true)
                {
                    return 1;
                }
            }
            return null;

        }

        #endregion Calculator paste handler

        #region SortTable command

        private RelayCommand mySortTableCommand;
        public ICommand SortTableCommand
        {
            get
            {
                if (mySortTableCommand == null)
                {
                    mySortTableCommand = new RelayCommand(
                        () => ExecuteSortTable(),
                        () => CanExecuteSortTable);
                }
                return mySortTableCommand;
            }
        }

        private bool CanExecuteSortTable
        {
            get { return myMainViewModel.ActiveCommandController.CanExecute("Intuit.Dalvevik.Map.Mediator.Commands.EditSortTable", null); }
        }

        private void ExecuteSortTable()
        {
            myMainViewModel.ActiveCommandController.CurrentController.Execute("Intuit.Dalvevik.Map.Mediator.Commands.EditSortTable", null);
        }
        #endregion SortTable command

        #region DeleteTableRow command

        private RelayCommand myDeleteTableRowCommand;
        public ICommand DeleteTableRowCommand
        {
            get
            {
                if (myDeleteTableRowCommand == null)
                {
                    myDeleteTableRowCommand = new RelayCommand(
                        () => ExecuteDeleteTableRow(),
                        () => CanExecuteDeleteTableRow);
                }
                return myDeleteTableRowCommand;
            }
        }

        private bool CanExecuteDeleteTableRow
        {
            get { return myMainViewModel.ActiveCommandController.CanExecute("Intuit.Dalvevik.Map.Mediator.Commands.EditDeleteTableRow", null); }
        }

        private void ExecuteDeleteTableRow()
        {
            myMainViewModel.ActiveCommandController.CurrentController.Execute("Intuit.Dalvevik.Map.Mediator.Commands.EditDeleteTableRow", null);
        }
        #endregion DeleteTableRow command


        #region InsertTableRow command

        private RelayCommand myInsertTableRowCommand;
        public ICommand InsertTableRowCommand
        {
            get
            {
                if (myInsertTableRowCommand == null)
                {
                    myInsertTableRowCommand = new RelayCommand(
                        () => ExecuteInsertTableRow(),
                        () => CanExecuteInsertTableRow);
                }
                return myInsertTableRowCommand;
            }
        }

        private bool CanExecuteInsertTableRow
        {
            get { return myMainViewModel.ActiveCommandController.CanExecute("Intuit.Dalvevik.Map.Mediator.Commands.EditInsertTableRow", null); }
        }

        private void ExecuteInsertTableRow()
        {
            myMainViewModel.ActiveCommandController.CurrentController.Execute("Intuit.Dalvevik.Map.Mediator.Commands.EditInsertTableRow", null);
        }
        #endregion InsertTableRow command


        #region Override command

        private RelayCommand myOverrideCommand;
        /// <summary>
        /// Sends one command name, EditOverride, whether the menu reads "Override" or "Cancel
        /// Override".
        /// </summary>
        public ICommand OverrideCommand
        {
            get
            {
                if (myOverrideCommand == null)
                {
                    myOverrideCommand = new RelayCommand(
                        () => ExecuteOverride(),
                        () => CanExecuteOverride);
                }
                return myOverrideCommand;
            }
        }

        /// <summary>
        /// Evaluating this predicate updates OverrideText as a side effect. The label reads "Cancel
        /// Override" only when EditOverride is available and the current controller also reports
        /// EditIsCancelOverride; every other case resets it to "Override". Example: override
        /// allowed and cancel query false gives "Override" with the command enabled. Only the
        /// EditOverride answer decides the enabled state.
        /// </summary>
        private bool CanExecuteOverride
        {
            get 
            {
                bool canExecute = myMainViewModel.ActiveCommandController.CanExecute("Intuit.Dalvevik.Map.Mediator.Commands.EditOverride", null); 

                // The && short-circuits, so EditIsCancelOverride is queried only when override is
                // already available.
                if (canExecute && myMainViewModel.ActiveCommandController.CurrentController.CanExecute("Intuit.Dalvevik.Map.Mediator.Commands.EditIsCancelOverride", null))
                {
                    OverrideText = "Cancel Override";
                }
                else
                {
                    OverrideText = "Override";
                }

                return canExecute;
            }
        }

        private void ExecuteOverride()
        {
            // The same EditOverride command is sent in both label states.
            myMainViewModel.ActiveCommandController.CurrentController.Execute("Intuit.Dalvevik.Map.Mediator.Commands.EditOverride", null);
        }
        #endregion Override command

        #region Supporting Details command

        private RelayCommand mySupportingDetailsCommand;
        public ICommand SupportingDetailsCommand
        {
            get
            {
                if (mySupportingDetailsCommand == null)
                {
                    mySupportingDetailsCommand = new RelayCommand(
                        () => ExecuteSupportingDetails(),
                        () => CanExecuteSupportingDetails);
                }
                return mySupportingDetailsCommand;
            }
        }

        private bool CanExecuteSupportingDetails
        {
            // The Supporting Details menu item maps to the EditItemize command name.
            get { return myMainViewModel.ActiveCommandController.CanExecute("Intuit.Dalvevik.Map.Mediator.Commands.EditItemize", null); }
        }

        private void ExecuteSupportingDetails()
        {
            myMainViewModel.ActiveCommandController.CurrentController.Execute("Intuit.Dalvevik.Map.Mediator.Commands.EditItemize", null);
        }
        #endregion Supporting Details command

        #region Mark Estimated command

        private RelayCommand myMarkEstimatedCommand;
        public ICommand MarkEstimatedCommand
        {
            get
            {
                if (myMarkEstimatedCommand == null)
                {
                    myMarkEstimatedCommand = new RelayCommand(
                        () => ExecutemyMarkEstimated(),
                        () => CanExecuteMarkEstimated);
                }
                return myMarkEstimatedCommand;
            }
        }

        /// <summary>
        /// Updates EstimatedText as a side effect, then returns the enabled state. The two label
        /// queries go to CurrentController, but the returned value comes from a separate
        /// ActiveCommandController query, so label and enabled state rest on different calls.
        /// </summary>
        private bool CanExecuteMarkEstimated
        {
            get 
            {
                bool canExecute = myMainViewModel.ActiveCommandController.CurrentController.CanExecute("Intuit.Dalvevik.Map.Mediator.Commands.EditEstimate", null); 

                bool canExecuteIfMarked = myMainViewModel.ActiveCommandController.CurrentController.
                    CanExecute("Intuit.Dalvevik.Map.Mediator.Commands.EditIsUnmarkEstimated", null); 

                // With both values declared bool, this test matches canExecute &&
                // canExecuteIfMarked. Example: true and true gives "Unmark Estimated"; any false
                // gives "Mark Estimated".
                if (canExecute && (canExecuteIfMarked != false))
                {
                    EstimatedText = "Unmark Estimated";
                }
                else
                {
                    EstimatedText = "Mark Estimated";
                }
                // A fresh query is made here instead of returning canExecute, so the enabled state
                // follows the ActiveCommandController answer.
                return myMainViewModel.ActiveCommandController.CanExecute("Intuit.Dalvevik.Map.Mediator.Commands.EditEstimate", null);
            }
        }

        /// <summary>
        /// Sends EditEstimate whether the menu currently reads "Mark Estimated" or "Unmark
        /// Estimated".
        /// </summary>
        private void ExecutemyMarkEstimated()
        {
            myMainViewModel.ActiveCommandController.CurrentController.Execute("Intuit.Dalvevik.Map.Mediator.Commands.EditEstimate", null);
        }
        #endregion Mark Estimated command
    }
}
