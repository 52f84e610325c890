using System;
using System.Text;
using System.Windows.Input;
using System.IO;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Wte.UseCase;
using Intuit.Dalvevik.Wte.Service;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Map.Base.Config;
using System.Windows.Forms;

namespace TurboTax
{
    /// <summary>
    /// An ICommand implementation to handle the command line arguments.
    /// </summary>
    class CommandLineArguments : ICommand
    {
        /// <summary>
        /// Set to null after the first Execute, which turns CanExecute false.
        /// </summary>
        private string[] myArgs;

        /// <summary>
        /// Constructor that emits the diagnostic about the command
        /// line arguments and save away the arguments for later
        /// processing.
        /// </summary>
        /// <param name="args">The command line arguments</param>
        public CommandLineArguments(string [] args)
        {
            if (Logger.Instance().IsInfoEnabled())
            {
                StringBuilder sb = new StringBuilder("Command Line Arguments: ");

                // Arguments are numbered from 1 in the info log line, for example
                // "Arg1=x;Arg2=y;".
                int i = 1;
                foreach (string arg in args)
                {
                    sb.AppendFormat("Arg{0}={1};", i++, arg);
                }
                Logger.Instance().Info(sb.ToString());
            }
            
            myArgs = args;
        }


        /// <summary>
        /// This method fires off whenever an EXE is loaded or reloaded through
        /// ClickOnce.  It must check for recovery items first.
        /// </summary>
        public void ProcessCommandLineArguments()
        {
            //
            // Check for recovered arguments
            //
            RecoveredTaxReturnProjectContext recoveryProjectContext = TaxDataModelService.Instance.GetRecoveryTaxReturnProjectContext();

            if (Logger.Instance().IsDebugEnabled())
            {
                Logger.Instance().Debug("Main_Show: Processing Command Line Arguments");

                if (recoveryProjectContext.HasRecovery)
                {
                    //
                    // Output Recovery File that was detected
                    //
                    Logger.Instance().Debug("Recovery File: " + recoveryProjectContext.RecoveryFileName);
                    Logger.Instance().Debug("Orignial File: " + recoveryProjectContext.OriginalFileName);
                }

                //
                // Output each command line parameter
                //
                foreach (string arg in myArgs)
                {
                    Logger.Instance().Debug("Command Line Argument: " + arg);
                }
            }

            //
            // Check for recovery - but only once.
            //
            if (recoveryProjectContext.HasRecovery)
            {
                // Recovery happens by default. Only a No followed by a confirming Yes skips it.
                bool doRecovery = true;

                ProgressEventArgs recoveryArgs = new ProgressEventArgs("recovery", UserPrompts.RecoveryFile);

                // Check if previous recovery failed
                IBaseConfiguration config = ConfigManager.GetConfiguration(Intuit.Dalvevik.Wte.Kernel.Config.ConfigConst.WntaPreferences);
                // The key holds success, and a missing key reads as true. The variable name states
                // the opposite.
                bool bPreviousRecoveryFailed = config.GetBoolean(AppConst.RecoverFileSuccessful, true);

                // Check if the user specified a file in the command line
                string strCmdLineArg = GetCommandLineFileArgument();
                // The user is asked only when the last recovery did not succeed, or when a file
                // was named on the command line. Otherwise recovery runs silently.
                if (bPreviousRecoveryFailed == false || String.IsNullOrEmpty(strCmdLineArg) == false)
                {
                    // The prompts name the data file ({0}) and the program ({1}, {2}).
                    string productTitle = ConfigManager.GetStringUsingXPath(Intuit.Dalvevik.Wte.Kernel.Config.ConfigConst.WntaConfiguration,
                        "Intuit.Dalvevik.Wte.UseCase.Startup.ProductResources", AppConst.ProductTitleXPath, string.Empty);
                    AlertEventArgs alertArgs = new AlertEventArgs(String.Format(UserPrompts.RecoveryFilePrompt,
                        Path.GetFileNameWithoutExtension(recoveryProjectContext.OriginalFileName), productTitle, productTitle), MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                    //
                    // Check if there is a file to be opened specified at the command line?
                    //
                    if (String.IsNullOrEmpty(strCmdLineArg) == false)
                    {
                        alertArgs.Prompt = alertArgs.Prompt + Environment.NewLine + Environment.NewLine + 
                            String.Format(UserPrompts.RecoverFileCommandLinePrompt, Path.GetFileNameWithoutExtension(strCmdLineArg), productTitle, productTitle);
                    }

                    alertArgs = UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.AlertPrompt, this, alertArgs) as AlertEventArgs;
                    
                    // A null result, such as no handler answering the prompt, is treated as
                    // consent to recover.
                    if (alertArgs != null && alertArgs.Result == DialogResult.No)
                    {
                        alertArgs = new AlertEventArgs(UserPrompts.RecoveryAreYouSurePrompt, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                        alertArgs = UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.AlertPrompt, this, alertArgs) as AlertEventArgs;

                        if (alertArgs != null && alertArgs.Result == DialogResult.Yes)
                        {
                            doRecovery = false;
                        }
                    }
                }

                // The flag is set to false and stored before the open starts, and true once the open
                // succeeds. If the open crashes, the next launch sees the failure and asks the user.
                if (doRecovery == true)
                {
                    // Invalidate previous recovery attempt
                    config.SetBoolean(AppConst.RecoverFileSuccessful, false);
                    Intuit.Dalvevik.Map.ConfigManager.Instance.StoreConfiguration(Intuit.Dalvevik.Wte.Kernel.Config.ConfigConst.WntaPreferences, config);

                    UseCaseMeditor.EventMediator.Publish(UseCaseEvents.Progress, this, recoveryArgs);
                    OpenTaxReturnEventArgs recoveryOpenTaxReturnArgs = new OpenTaxReturnEventArgs(recoveryProjectContext);
                    object opened = UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.OpenTaxReturn, this, recoveryOpenTaxReturnArgs);
                    if (opened is bool && (bool)opened)
                    {
                        config.SetBoolean(AppConst.RecoverFileSuccessful, true);
                        Intuit.Dalvevik.Map.ConfigManager.Instance.StoreConfiguration(Intuit.Dalvevik.Wte.Kernel.Config.ConfigConst.WntaPreferences, config);
                    }
                    // After a recovery the command-line file is not opened, even if one was given.
                    return;
                }
            }

            //
            // Not recovering - ok then use the file specified by the command line
            //
            InternalProcessComandLineArguments();
        }


        /// <summary>
        /// A method to support Gateway automation scripts
        ///
        ///    Gateway /auto:filename
        ///
        /// </summary>
        /// <returns></returns>
        public string GetAutomationScript()
        {
            string autoScriptFilename = "";

            foreach (string arg in myArgs)
            {
                // The match ignores case. Substring(6) removes the six characters of "/auto:", so
                // "/AUTO:run.xml" yields "run.xml".
                if (arg.ToLower().StartsWith("/auto:") == true)
                {
                    autoScriptFilename = arg.Substring(6);
                    break;
                }
            }

            // Returns an empty string when no automation argument is present.
            return autoScriptFilename;
        }

        /// <summary>
        /// A method to return the file name specified in the command line. If a file name is not specified, then empty string is returned
        /// </summary>
        /// <returns></returns>
        private string GetCommandLineFileArgument()
        {
            foreach (string arg in myArgs)
            {
                // The first argument that names an existing file wins. Switches and paths that do
                // not exist are skipped.
                if (File.Exists(arg) == true)
                {
                    return arg;
                }
            }

            return String.Empty;
        }


        /// <summary>
        /// A method to logic of processing the command line arguments
        /// </summary>
        private void InternalProcessComandLineArguments()
        {
            string newCommandLineFile = GetCommandLineFileArgument();

            if (string.IsNullOrEmpty(newCommandLineFile) == false)
            {
                ProgressEventArgs args = new ProgressEventArgs("openreturn", UserPrompts.OpenFile, true);
                UseCaseMeditor.EventMediator.Publish(UseCaseEvents.Progress, this, args);

                OpenTaxReturnEventArgs eventArgs = new OpenTaxReturnEventArgs(newCommandLineFile);
                UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.OpenTaxReturn, this, eventArgs);
            }
        }


        /// <summary>
        /// A method to handle checking if the command can execute
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public bool CanExecute(object parameter)
        {
            // After Execute clears the arguments this returns false, so the command only runs
            // once.
            return (myArgs != null);
        }


        /// <summary>
        /// A virtual event to relay that the event execution has changed.  Since there
        /// is only one execution, this can safely be ignored.
        /// </summary>
        public event EventHandler CanExecuteChanged = delegate { };


        /// <summary>
        /// A virtual event to handle the actual execution of the command. 
        /// </summary>
        /// <param name="parameter"></param>
        public void Execute(object parameter)
        {
            //
            // Now that we have loaded the EXE for the first or subsequent
            // times, we simply need to process the remaining command line
            // arguments that are not recoveries - the recoveries are done
            // first.
            //
            ProcessCommandLineArguments();

            //
            // The CommandLineArguments logic should only happen once because
            // otherwise each time ParseCommands in TurboTaxApplication
            // would load the file.
            //
            myArgs = null;

            //
            // Done with the command, alert the command controller.
            //
            CanExecuteChanged(this, new EventArgs());
        }
    }
}
