/*
 * Tests command-line processing against the shared Program: a file argument with an /AUTO script,
 * and the recovery path that reopens an unsaved return at start. Each test saves returns through
 * the engine into the fixture's folder and reads the first-name field of the active return's first
 * form to tell which return ended up open. The constructor, as in MenuTests, exits with one No
 * queued and then clears both queued answers and recorded alerts, so each test counts only its own
 * prompts.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.UseCase;
using TaxEngine;
using TurboTax;
using Xunit;

namespace Shell.Tests
{
    /// <summary>
    /// The program's command line, as MainWin processes it once the window has loaded.
    /// </summary>
    [Collection("program")]
    public class StartTests
    {
        private readonly Program myProgram;

        public StartTests(Program program)
        {
            myProgram = program;
            program.AlertAnswers.Enqueue(DialogResult.No);
            UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.RequestExit, null, EventArgs.Empty);
            program.AlertAnswers.Clear();
            program.Alerts.Clear();
        }

        /// <summary>A return saved by an earlier session, whose first name is the given one.</summary>
        private string SavedReturn(string name, string firstName)
        {
            // The return is created, given the first name, saved under Folder with the .tax14
            // extension, and stays the active return.
            string file = myProgram.PathOf(name + ".tax14");
            TaxReturn r = EngineApp.Current.NewReturn(null);
            r.SetValue(r.Template.Forms[0].Address, r.Template.Forms[0].FieldIndex("FirstName"), 0, firstName);
            EngineApp.Current.SaveReturn(file);
            return file;
        }

        private static string FirstName()
        {
            TaxReturn r = EngineApp.Current.ActiveReturn;
            return r.GetValue(r.Template.Forms[0].Address, r.Template.Forms[0].FieldIndex("FirstName"), 0);
        }

        [Fact]
        public void FileArgumentOpensTheReturnOnceAndAutoNamesTheScript()
        {
            string file = SavedReturn("Args", "Ann");
            EngineApp.Current.CloseReturn();
            // The missing file comes before the saved one, and the saved return still ends up
            // open, so a missing path does not stop the arguments after it.
            CommandLineArguments args = new CommandLineArguments(new[] { "/AUTO:run.txt", myProgram.PathOf("missing.tax14"), file });

            // The /AUTO: prefix is stripped from the script name; with no such argument the result
            // is empty.
            Assert.Equal("run.txt", args.GetAutomationScript());
            Assert.Equal(string.Empty, new CommandLineArguments(new[] { file }).GetAutomationScript());
            args.Execute(null);
            Assert.Equal(Path.GetFullPath(file), myProgram.Controller.ActiveTaxReturn.PersistenceName);
            Assert.Equal("Ann", FirstName());
            // After Execute, CanExecute is false, so the same arguments cannot open the return
            // again.
            Assert.False(args.CanExecute(null));
        }

        [Fact]
        public void RecoveryRunsSilentlyAndAfterAFailedOneAsksFirstWhereDecliningTwiceOpensTheNamedFile()
        {
            // Crashed is saved and stays active; its first name is then changed without saving and
            // written as a recovery file, whose text is kept for the second half.
            SavedReturn("Crashed", "Bo");
            TaxReturn open = EngineApp.Current.ActiveReturn;
            open.SetValue(open.Template.Forms[0].Address, open.Template.Forms[0].FieldIndex("FirstName"), 0, "Unsaved");
            open.SaveRecovery(EngineApp.Current.RecoveryPath);
            string recovery = File.ReadAllText(EngineApp.Current.RecoveryPath);
            // A new EngineApp over the same folder acts as the next session.
            EngineApp.Current = new EngineApp(myProgram.PathOf("engine"));
            // The flag set to true marks the last recovery as successful, so this recovery must
            // run without any alert.
            ConfigManager.SetBoolean(ConfigConst.WntaPreferences, AppConst.RecoverFileSuccessful, true);

            new CommandLineArguments(new string[0]).ProcessCommandLineArguments();
            Assert.Empty(myProgram.Alerts);
            // The unsaved name shows the recovery file was loaded, not the saved file.
            Assert.Equal("Unsaved", FirstName());
            Assert.True(ConfigManager.GetBoolean(ConfigConst.WntaPreferences, AppConst.RecoverFileSuccessful, false));

            // A recovery that ended the program left the flag false: the next one asks, naming the file and the program.
            myProgram.AlertAnswers.Enqueue(DialogResult.No);
            // Closes the recovered return, the first alert getting No.
            UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.RequestExit, null, EventArgs.Empty);
            string named = SavedReturn("Named", "Cy");
            EngineApp.Current.CloseReturn();
            // The kept recovery text of Crashed is put back and the flag set false, so the next
            // start must ask before recovering.
            File.WriteAllText(EngineApp.Current.RecoveryPath, recovery);
            ConfigManager.SetBoolean(ConfigConst.WntaPreferences, AppConst.RecoverFileSuccessful, false);
            myProgram.Alerts.Clear();
            myProgram.AlertAnswers.Clear();
            // The first alert, naming both files and the product title, gets No; the second, the
            // are-you-sure prompt, gets Yes, after which the named file opens instead of the
            // recovery.
            myProgram.AlertAnswers.Enqueue(DialogResult.No);
            myProgram.AlertAnswers.Enqueue(DialogResult.Yes);

            new CommandLineArguments(new[] { named }).ProcessCommandLineArguments();
            // The product title is read from configuration by XPath so the first prompt can be
            // checked for it in quotes.
            string title = ConfigManager.GetStringUsingXPath(ConfigConst.WntaConfiguration, "Intuit.Dalvevik.Wte.UseCase.Startup.ProductResources", AppConst.ProductTitleXPath, null);
            Assert.Equal(2, myProgram.Alerts.Count);
            Assert.Contains("\"Crashed\"", myProgram.Alerts[0].Prompt);
            Assert.Contains("\"Named\"", myProgram.Alerts[0].Prompt);
            Assert.Contains("\"" + title + "\"", myProgram.Alerts[0].Prompt);
            Assert.Equal(UserPrompts.RecoveryAreYouSurePrompt, myProgram.Alerts[1].Prompt);
            Assert.Equal(Path.GetFullPath(named), myProgram.Controller.ActiveTaxReturn.PersistenceName);
            Assert.Equal("Cy", FirstName());
        }
    }
}
