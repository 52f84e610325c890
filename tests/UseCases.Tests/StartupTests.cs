/*
 * Runs one start-up controller twice, first declining and then accepting the licence, and checks
 * what has happened by the time its callback runs.
 */
using System;
using System.Windows.Forms;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.UseCase.Startup;
using Intuit.Jalrato.Esd.WinClient.Api;
using Xunit;

namespace UseCases.Tests
{
    [Collection("program")]
    public class StartupTests
    {
        private readonly Program myProgram;

        public StartupTests(Program program)
        {
            myProgram = program;
        }

        [Fact]
        public void DeclinedLicenceStopsStartupAndAcceptedRunsUpdateCheckEntitlementAndRuntimeBeforeTheCallback()
        {
            // Gives this run its own data folder, apart from the one Program.Start uses; the trial
            // and a null runtime are then restored so each assertion shows what this run did.
            Environment.SetEnvironmentVariable("ESD_DATA_DIR", myProgram.PathOf("esd-startup"));
            myProgram.Unpaid();
            TaxDataModelService.Instance.ActiveRuntime = null;
            // Called so the run below shows the licence view, which the timer then answers.
            new LicensePresenter().Decline();
            StartupUseCaseController startup = new StartupUseCaseController();
            bool called = false;

            Program.WhenShown<LicenseView>(view => Program.Click((Button)view.CancelButton));
            // Declining throws with this message before the callback runs and before any runtime
            // is set.
            ApplicationException declined = Assert.Throws<ApplicationException>(() => startup.Run((s, e) => called = true, null, null));
            Assert.Equal("UserRejectsLicense", declined.Message);
            Assert.False(called);
            Assert.Null(TaxDataModelService.Instance.ActiveRuntime);

            Program.WhenShown<LicenseView>(view => Program.Click((Button)view.AcceptButton));
            // The assertions inside the callback show that registration, the trial price and the
            // runtime are all in place before it is called.
            startup.Run((s, e) =>
            {
                called = true;
                Assert.True(RegistrationManager.IsRegistered("wte2009"));
                Assert.Equal("29.95", EntitlementService.Instance.GetSingleItemPrice(new TrialItem()));
                Assert.NotNull(TaxDataModelService.Instance.ActiveRuntime);
            }, null, null);
            Assert.True(called);
            // Accepting the licence buys nothing, so the entitlement stays the trial.
            Assert.True(EntitlementService.Instance.IsTrial());
        }
    }
}
