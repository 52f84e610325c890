/*
 * Tests the return manager view-model over the shared Program fixture. Each test instance starts
 * the program if needed, requests exit with the alert answered No, and drops back to the unpaid
 * trial. The tests then list saved returns per view, start a new return, or run the upgrade
 * purchase.
 */
using System;
using System.Linq;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.UseCase;
using Intuit.Dalvevik.Wte.UseCase.HomeBase;
using Intuit.Dalvevik.Wte.UseCase.HomeBase.ViewModel;
using Xunit;

namespace UseCases.Tests
{
    /// <summary>
    /// The return manager page's view-model over the tax return controller and the start-up's
    /// purchase handler, in the unpaid trial.
    /// </summary>
    [Collection("program")]
    public class HomePageTests
    {
        private readonly Program myProgram;

        public HomePageTests(Program program)
        {
            myProgram = program;
            program.Start();
            // The first alert during the exit request is answered No; Clear drops the answer if no
            // alert took it, so later alerts get the default OK.
            program.AlertAnswers.Enqueue(System.Windows.Forms.DialogResult.No);
            TaxReturnTests.Publish(UseCaseCommands.RequestExit, EventArgs.Empty);
            program.AlertAnswers.Clear();
            // Deletes the cached entitlement and re-initialises, so each test begins in the trial.
            program.Unpaid();
        }

        /// <summary>
        /// Builds a new view-model per call, so each list reflects the files saved so far.
        /// </summary>
        private static string[] Files(TRMView view)
        {
            return new TaxReturnManagerViewModel(view).FileData.Select(f => f.FullFileName).ToArray();
        }

        [Fact]
        public void ListsReturnsAmendAndExtendListTheFederalOnesAndNewStartsAReturn()
        {
            string federal = myProgram.PathOf("Fed.tax14");
            string state = myProgram.PathOf("State.tax14");
            TaxReturnTests.SaveReturn("S2009US1040PER", federal, "FirstName", "Bo");
            TaxReturnTests.SaveReturn("S2009STRES", state, "Name", "Bo");

            Assert.Contains(federal, Files(TRMView.Normal));
            Assert.Contains(state, Files(TRMView.Normal));
            Assert.Contains(federal, Files(TRMView.Amend));
            // Amend and Extend list only the federal return, while Normal lists both.
            Assert.DoesNotContain(state, Files(TRMView.Amend));
            Assert.Contains(federal, Files(TRMView.Extend));
            Assert.DoesNotContain(state, Files(TRMView.Extend));

            new TaxReturnManagerViewModel(TRMView.Normal).StartNewReturnCommand.Execute(null);
            // Running the new-return command must leave an active return on the controller.
            Assert.NotNull(myProgram.Controller.ActiveTaxReturn);
        }

        [Fact]
        public void UpgradeRunsThePurchaseAndStaysOnThePageUnpaid()
        {
            TaxReturnManagerViewModel page = new TaxReturnManagerViewModel(TRMView.Normal);
            bool purchaseShown = false;
            bool postPayment = false;
            page.ActivateTRMView += (s, e) => postPayment = true;
            // BuyOrCancel clicks Buy and, if the view's DialogResult is still None, Cancel, so the
            // modal purchase view closes either way.
            Program.WhenShown<PurchaseView>(view => { purchaseShown = true; Program.BuyOrCancel(view); });
            page.UpgradeToBasicCommand.Execute(null);
            Assert.True(purchaseShown);
            // The post-payment view switch must not run, and the entitlement must still be the
            // trial.
            Assert.False(postPayment);
            Assert.True(EntitlementService.Instance.IsTrial());
        }
    }
}
