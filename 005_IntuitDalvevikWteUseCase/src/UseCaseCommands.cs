namespace Intuit.Dalvevik.Wte.UseCase
{
    /// <summary>
    /// Class containing all commands for use cases.
    /// </summary>
    public class UseCaseCommands
    {
        //Constant strings moved to a file, because, 
        //they are referrenced in other projets
        #region Constants

        /// <summary>
        /// This command needs to be implemented by the program app layer
        /// It opens a new tax return for the user
        /// </summary>
        public const string NewTaxReturn = @"Intuit.Dalvevik.Wte.UseCase.Commands.NewTaxReturn";

        /// <summary>
        /// This command needs to be implemented by the program app layer
        /// It opens a spectified tax return for the user 
        /// after presenting a dialog to initiate requesting a location.
        /// </summary>
        public const string OpenTaxReturn = @"Intuit.Dalvevik.Wte.UseCase.Commands.OpenTaxReturn";

        /// <summary>
        /// This command needs to be implemented by the program app layer
        /// It deletes a specified file name tax return 
        /// after presenting a dialog to initiate requesting a file name and location.
        /// and after a confirmation of the irreversible deletion.
        /// </summary>
        public const string DeleteTaxReturn = @"Intuit.Dalvevik.Wte.UseCase.Commands.DeleteTaxReturn";

        /// <summary>
        /// This command needs to be implemented by the program app layer
        /// It transfers a specified tax return file to another location
        ///  after a file location is presented to the user.
        /// </summary>
        public const string TransferTaxReturn = @"Intuit.Dalvevik.Wte.UseCase.Commands.TransferTaxReturn";

        /// <summary>
        /// This command needs to be implemented by the program app layer
        /// It Saves the tax return for the user
        /// </summary>
        public const string SaveTaxReturn = @"Intuit.Dalvevik.Wte.UseCase.Commands.SaveTaxReturn";

        /// <summary>
        /// This command needs to be implemented by the program domain layer
        /// It gets control when the tax return is closing
        /// </summary>
        public const string TaxReturnClosing = @"Intuit.Dalvevik.Wte.UseCase.Commands.CloseTaxReturn";

        /// <summary>
        /// This command needs to be implemented by the program domain layer
        /// It gets control when the tax return is allowed upgrade
        /// </summary> 
        public const string TaxReturnUpgrade = @"Intuit.Dalvevik.Wte.UseCase.Commands.TaxReturnUpgrade";

        /// <summary>
        /// This command needs to be implemented by the program app layer
        /// It gets control when the tax return is closed
        /// </summary>
        public const string TaxReturnClosed = @"Intuit.Dalvevik.Wte.UseCase.Commands.TaxReturnClosed";

        /// <summary>
        /// This command needs to be implemented by the program app layer
        /// It prompts user with custom alerts
        /// </summary>
        public const string AlertPrompt = @"Intuit.Dalvevik.Wte.UseCase.Commands.AlertPrompt";

        #region US 2007 ONLY Request Exit Dialog
        /// <summary>
        /// This command needs to be implemented by the program app layer
        /// It prompts user with custom dialog
        /// </summary>
        public const string DialogPrompt = @"Intuit.Dalvevik.Wte.UseCase.Commands.DialogPrompt";
        #endregion

        /// <summary>
        /// This command needs to be implemented by the program app layer
        /// It Initializes shutdown sequence when exiting the application
        /// </summary>
        public const string RequestExit = @"Intuit.Dalvevik.Wte.UseCase.Commands.RequestExit";

        /// <summary>
        /// This command should be implemented by the program publish layer
        /// It Exits the application
        /// </summary>
        public const string ExitApplication = @"Intuit.Dalvevik.Wte.UseCase.Commands.ExitApplication";

        /// <summary>
        /// This command needs to be implemented by the program app layer
        /// It gets a win32 message and resends it as a command.
        /// </summary>
        public const int WinMessageCommand = 0x111;   // WM_COMMAND

        /// <summary>
        /// This command needs to be implemented by the program app layer
        /// It gets called when the purchase states are determined
        /// </summary>
        public const string PurchaseStates = @"Intuit.Dalvevik.Wte.UseCase.Commands.PurchaseStates";

        /// <summary>
        /// This command needs to be implemented by the program app layer
        /// It gets called when the background download state has changed
        /// </summary>
        public const string BackgroundDownloadState = @"Intuit.Dalvevik.Wte.UseCase.Commands.BackgroundDownloadState";

        /// <summary>
        /// This command needs to be implemented by the program app layer
        /// It gets called upon requesting an upgrade to a higher sku
        /// </summary>
        public const string UpgradeToHigherSku = @"Intuit.Dalvevik.Wte.UseCase.Commands.UpgradeToHigherSku";

        /// <summary>
        /// This command needs to be implemented by the program app layer
        /// It gets called when the Feedback command is pressed
        /// </summary>
        public const string Feedback = @"Intuit.Dalvevik.Wte.UseCase.Commands.Feedback";

        /// <summary>
        /// Event Command to remove a form
        /// </summary>
        public const string RemoveForm = @"Intuit.Dalvevik.Wte.UseCase.Commands.RemoveForm";

        /// <summary>
        /// This command needs to be implemented by the program app layer
        /// It gets a show form async @event
        /// </summary>
        public const string ShowFormAsync = @"Intuit.Dalvevik.Wte.UseCase.Commands.ShowFormAsync";

        /// <summary>
        /// This command needs to be implemented by the program app layer
        /// It gets a switch active mode event command to switch between Interview,Form and Split View mode
        /// </summary>
        public const string SwitchActiveMode = @"Intuit.Dalvevik.Wte.UseCase.Commands.SwitchActiveMode";

        /// <summary>
        /// This command needs to be implemented by the program app layer
        /// It gets called upon requesting an update to the view menu, submitted by interview presenter.
        /// </summary>
        public const string UpdateViewMenu = @"Intuit.Dalvevik.Wte.UseCase.Commands.UpdateViewMenu";

        /// <summary>
        /// Event Command to jump to easy step
        /// </summary>
        public const string JumpToEasyStep = @"Intuit.Dalvevik.Wte.UseCase.Commands.JumpToEasyStep";

        /// <summary>
        /// This command needs to be implemented by domain layer
        /// It prints the tax return for the user
        /// </summary>        
        public const string PrintTaxReturn = @"Intuit.Dalvevik.Wte.UseCase.Commands.PrintTaxReturn";

        /// <summary>
        /// This command needs to be implemented by calculator presenter
        /// It paste values from calculator to a target control.
        /// </summary>
        public const string CalculatorPaste = "Intuit.Dalvevik.Wte.UseCase.Commands.CalculatorPaste";

        /// <summary>
        /// This command returns the live communication status.
        /// </summary>
        public const string LiveCommunityStatus = "Intuit.Dalvevik.Wte.UseCase.Commands.LiveCommunityStatus";

        #region AppCommServices
        /// <summary>
        /// This command starts the live community.
        /// </summary>
        public const string LiveCommunityStart = "Intuit.Dalvevik.Wte.UseCase.Commands.LiveCommunityStart";
        /// <summary>
        /// This command stops the live community.
        /// </summary>
        public const string LiveCommunityStop = "Intuit.Dalvevik.Wte.UseCase.Commands.LiveCommunityStop";
        /// <summary>
        /// This command opens the live community.
        /// </summary>
        public const string LiveCommunityOpen = "Intuit.Dalvevik.Wte.UseCase.Commands.LiveCommunityOpen";
        #endregion

        /// <summary>
        /// It gets a asve Tax Return PDF command to Save the Tax Return in PDF format
        /// </summary>
        public const string SaveTaxReturnPDF = UseCaseCommands.SaveTaxReturn + "PDF";

        /// <summary>
        /// Command to toggle interview display info
        /// </summary>
        public const string ToggleInterviewDisplayInfo = @"Intuit.Dalvevik.Wte.UseCase.Commands.ToggleInterviewDisplayInfo";

        /// <summary>
        /// Command to set interview tool tip
        /// </summary>
        public const string SetInterviewToolTipInfo = @"Intuit.Dalvevik.Wte.UseCase.Commands.SetInterviewToolTipInfo";
        #endregion 

    }
}
