/*
 * Tests WinForms controls by building them directly and clicking their buttons. All walks a
 * control tree depth-first, so nested buttons and labels can be found by type and text. The class
 * itself serves as the IEasyStepResults sink of an EasyStep control, so the test can read the
 * result code that the control reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Wte.Service;
using Intuit.Dalvevik.Wte.Service.Forms;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.UseCase;
using Intuit.Dalvevik.Wte.UseCase.Forms;
using Intuit.Dalvevik.Wte.UseCase.TaxReturn;
using Xunit;

namespace UseCases.Tests
{
    [Collection("program")]
    public class WinFormsTests : IEasyStepResults
    {
        private readonly Program myProgram;
        /// <summary>
        /// Stays null until the hosted step reports a result, which ends the polling loop in the
        /// state-transfer test.
        /// </summary>
        private EasyStepResultCodeType? myResult;

        public WinFormsTests(Program program)
        {
            myProgram = program;
        }

        void IEasyStepResults.SetEasyStepResult(EasyStepResultCodeType resultCode)
        {
            myResult = resultCode;
        }

        internal static IEnumerable<Control> All(Control parent)
        {
            // Yields each child before that child's own descendants, recursing through every
            // level.
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        [Fact]
        public void CalculatorComputesAndPastesTheResult()
        {
            string pasted = null;
            CommandHandler paste = (s, e) =>
            {
                CalculatorPasteEventArgs args = (CalculatorPasteEventArgs)e;
                // Records the value only when IsCommandExecute is set, and returns true in every
                // case.
                if (args.IsCommandExecute)
                {
                    pasted = args.PasteValue;
                }
                return true;
            };
            UseCaseMeditor.CommandMediator.Subscribe("Intuit.Dalvevik.Wte.UseCase.Commands.CalculatorPaste", paste);
            try
            {
                using (Calculator calculator = new Calculator())
                {
                    calculator.Show();
                    Button[] keys = All(calculator).OfType<Button>().ToArray();
                    // The keys compute 12.5 × 4 = 50, then 50 − 10 = 40, and Paste publishes the
                    // result, which the calculator formats as "40.".
                    foreach (string key in new[] { "1", "2", ".", "5", "*", "4", "-", "1", "0", "=", "Paste" })
                    {
                        keys.First(b => b.Text == key).PerformClick();
                    }
                }
            }
            finally
            {
                UseCaseMeditor.CommandMediator.Unsubscribe("Intuit.Dalvevik.Wte.UseCase.Commands.CalculatorPaste", paste);
            }
            Assert.Equal("40.", pasted);
        }

        [Fact]
        public void StateTransferStepShowsTheTransferAndFinishesTheStep()
        {
            myProgram.Start();
            // The queued No answers a prompt raised while the state return is being created, and
            // clearing the queue afterwards discards the answer if no prompt came.
            myProgram.AlertAnswers.Enqueue(DialogResult.No);
            TaxReturnTests.Publish(UseCaseCommands.NewTaxReturn, new NewTaxReturnEventArgs("S2009STRES"));
            myProgram.AlertAnswers.Clear();
            using (Form host = new Form())
            {
                TransferStateManagerUserControl step = new TransferStateManagerUserControl { EasyStepResults = this };
                host.Controls.Add(step);
                host.Show();
                Label title = All(step).OfType<Label>().First();
                Assert.StartsWith("Transferring Your Federal Info to Your", title.Text);
                // Pumps Windows messages for up to 200 × 20 ms, about 4 seconds, until the step
                // reports a result. The title label is then expected to read "Transfer Complete."
                // and the result to be Done.
                for (int i = 0; i < 200 && myResult == null; i++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(20);
                }
                Assert.Equal("Transfer Complete.", title.Text);
            }
            Assert.Equal(EasyStepResultCodeType.Done, myResult);
        }
    }
}
