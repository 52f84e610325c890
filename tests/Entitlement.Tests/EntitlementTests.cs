/*
 * Tests the entitlement singleton and its purchase and license dialogs end to end against a local
 * HTTP commerce server. The constructor wipes the cache under a fresh XDG_DATA_HOME, picks a free
 * loopback port, starts the server on it, writes Url.Config pointing the request and purchase URLs
 * there, and initialises the service, so each test begins as an unpaid trial. Purchases are driven
 * by a timer that clicks the dialog's buttons once it is visible, because the presenter calls
 * block while the modal dialog runs. The server's SetPaid decides whether the next purchase
 * succeeds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using CommerceStandIn;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Xunit;

namespace Entitlement.Tests
{
    /// <summary>
    /// The entitlement service and its dialogs as start-up (004) and the trial gates (004/013) call
    /// them, against the commerce stand-in on a loopback port; the cache goes to a temporary folder.
    /// </summary>
    public class EntitlementTests : IDisposable
    {
        readonly CommerceServer myServer;
        /// <summary>
        /// The service is a shared instance, so each test resets it by clearing the cache and
        /// calling InitEntitlementService again.
        /// </summary>
        readonly EntitlementService myService = EntitlementService.Instance;

        public EntitlementTests()
        {
            string data = Path.Combine(Path.GetTempPath(), "entitlement-tests");
            if (Directory.Exists(data))
                Directory.Delete(data, true);
            // The cache lives under XDG_DATA_HOME, so deleting this folder first removes
            // entitlements saved by earlier tests.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);

            // Port 0 asks the operating system for a free port, and the probe is stopped at once
            // so the server can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/commerce/";
            probe.Stop();
            myServer = new CommerceServer(url);
            myServer.Start();
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Url.Config"),
                "<Root><ProductUrl><entry key=\"EntitlementRequestURL\" value=\"" + url + "\"/>" +
                "<entry key=\"EntitlementPurchaseURL\" value=\"" + url + "\"/></ProductUrl></Root>");
            // Called only after the server is running and Url.Config is written, so the service
            // starts against that server.
            myService.InitEntitlementService();
        }

        public void Dispose()
        {
            myServer.Dispose();
        }

        /// <summary>Runs act on the dialog of type T once it is shown.</summary>
        static void WhenShown<T>(Action<T> act) where T : Form
        {
            // A WinForms Timer ticks from the message loop, which the modal dialog keeps pumping
            // while the presenter call waits.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    // The Visible check skips forms that exist but have not been shown yet.
                    if (form is T && form.Visible)
                    {
                        // The timer is stopped before act runs, so later ticks cannot act on the
                        // same dialog a second time.
                        timer.Stop();
                        act((T)form);
                        return;
                    }
                }
            };
            timer.Start();
        }

        /// <summary>Clicks Buy, and Cancel when the purchase did not go through.</summary>
        static void BuyOrCancel(PurchaseView view)
        {
            ((Button)view.AcceptButton).PerformClick();
            // A failed purchase leaves DialogResult as None with the dialog still open, and Cancel
            // closes it so that the blocking call returns.
            if (view.DialogResult == DialogResult.None)
                ((Button)view.CancelButton).PerformClick();
        }

        [Fact]
        public void StartupRegistersHandlersAndLoadsPricesFromTheService()
        {
            myService.RegisterEntitlementHandler(EntitlementPresenter.EntitlmentHandler);
            myService.InitEntitlementService();
            myService.RegisterPurchaseHandler(EntitlementPresenter.InvokePurchaseDialog);
            myService.RegisterPurchaseStatesHandler(EntitlementPresenter.PurchaseStatesHandler);
            myService.RegisterPriceHandler(EntitlementPresenter.PriceHandler);
            myService.RegisterAllPricesHandler(EntitlementPresenter.AllPricesHandler);
            myService.RegisterSetEntitlementHandler(EntitlementPresenter.SetEntitlementHandler);
            myService.RegisterTrackFilingHandler(EntitlementPresenter.TrackFilingHandler);
            myService.RegisterTaxReturnProjectCreatedHandler(EntitlementPresenter.TaxReturnProjectCreatedHandler);
            myService.RegisterInvokeSaveEntitlementsDialogHandler(EntitlementPresenter.InvokeSaveEntitlementsDialogHandler);
            myService.RegisterGetAvailableFreeStatesHandler(EntitlementPresenter.GetAvailableFreeStatesHandler);
            myService.RegisterIsStateEntitledHandler(EntitlementPresenter.IsStateEntitled);
            myService.SetMachineId();
            // Prices are fetched from the server once and then looked up per item below.
            myService.GetAllPrices(false);

            Assert.NotEqual(string.Empty, myService.MachineId);
            // Both the trial price and the Premier upgrade price come from the server's reply.
            Assert.Equal("29.95", myService.GetSingleItemPrice(new TrialItem()));
            UpgradeItem upgrade = new UpgradeItem();
            upgrade.TargetUpgrade = VariantConst.EditionNames.Premier;
            Assert.Equal("49.95", myService.GetSingleItemPrice(upgrade));
            Assert.True(myService.IsTrial());
        }

        [Fact]
        public void TrialStaysTrialUnpaidAndUnlocksOnlyWhenPaid()
        {
            Assert.True(myService.IsTrial());
            Assert.Equal(VariantConst.EditionNames.EditionTrialWorkInt, myService.EntitledEdition);
            WhenShown<PurchaseView>(BuyOrCancel);
            // Unpaid, Buy fails and Cancel closes the dialog, so the result is not entitled and
            // the service is still a trial.
            Assert.False(EntitlementPresenter.InvokePurchaseDialog(new TrialItem()).Entitled);
            Assert.True(myService.IsTrial());

            // Once the server marks tt_trial as paid, the same purchase entitles and the edition
            // becomes EasyStart.
            myServer.SetPaid("tt_trial");
            WhenShown<PurchaseView>(BuyOrCancel);
            Assert.True(EntitlementPresenter.InvokePurchaseDialog(new TrialItem()).Entitled);
            Assert.False(myService.IsTrial());
            Assert.Equal(VariantConst.EditionNames.EasyStart, myService.EntitledEdition);
            // The installed edition is the one prd.ini names; the transfer's upgrade pane asks for this one.
            string ini = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "prd.ini");
            // While prd.ini exists, the edition it names is reported in place of the purchased
            // one; the file is deleted in finally.
            File.WriteAllText(ini, "[Attributes]\r\nYearOverYear=1\r\n");
            try { Assert.Equal(VariantConst.EditionNames.YearOverYear, myService.EntitledEdition); }
            finally { File.Delete(ini); }

            // Initialising again reloads the saved entitlement, so the paid state survives.
            myService.InitEntitlementService();
            Assert.False(myService.IsTrial());
        }

        [Fact]
        public void UpgradeToHigherSkuChangesTheEditionOnlyWhenPaid()
        {
            WhenShown<PurchaseView>(BuyOrCancel);
            // An unpaid upgrade returns false and saves no edition.
            Assert.False(EntitlementPresenter.UpgradeToHigherSku(new UpgradeEventArgs(VariantConst.EditionNames.Deluxe)));
            Assert.Equal(VariantConst.EditionNames.Undefined, myService.PersistedEntitledEdition);

            myServer.SetPaid("tt_upgrade", "deluxe");
            WhenShown<PurchaseView>(BuyOrCancel);
            Assert.True(EntitlementPresenter.UpgradeToHigherSku(new UpgradeEventArgs(VariantConst.EditionNames.Deluxe)));
            // A paid upgrade returns true but leaves the trial edition in place. Only after the
            // trial is paid does the upgraded Deluxe edition show.
            Assert.Equal(VariantConst.EditionNames.EditionTrialWorkInt, myService.EntitledEdition);

            myServer.SetPaid("tt_trial");
            WhenShown<PurchaseView>(BuyOrCancel);
            EntitlementPresenter.InvokePurchaseDialog(new TrialItem());
            Assert.Equal(VariantConst.EditionNames.Deluxe, myService.EntitledEdition);
        }

        [Fact]
        public void StatePurchaseReturnsOnlyThePaidStates()
        {
            myServer.SetPaid("tt_state", "CA");
            List<StateItem> states = new List<StateItem> { new StateItem { StateId = "CA" }, new StateItem { StateId = "NY" } };
            WhenShown<PurchaseView>(view =>
            {
                // The purchase view's first control is the state checklist, and both states are
                // ticked.
                CheckedListBox list = (CheckedListBox)view.Controls[0];
                list.SetItemChecked(0, true);
                list.SetItemChecked(1, true);
                BuyOrCancel(view);
            });

            // Only CA comes back, because the server marks only CA as paid.
            IList<EntitlementItem> paid = EntitlementPresenter.PurchaseStatesHandler(states, false);

            Assert.Equal("CA", Assert.Single(paid).StateId);
            Assert.True(myService.IsStateEntitled("CA"));
            Assert.False(myService.IsStateEntitled("NY"));
        }

        [Fact]
        public void ReplyForAnotherTransactionIsRefused()
        {
            // The reply carries a transaction id that this context never issued, so it is refused
            // and the trial stays in place.
            string paidTrial = "<ttin:Response xmlns:ttin=\"urn:t\"><ttin:ControlArea><ttin:TransactionId>other</ttin:TransactionId>" +
                "<ttin:Type>purchase</ttin:Type></ttin:ControlArea><ttin:Items><Item><name>tt_trial</name>" +
                "<payment_method>CreditCard</payment_method></Item></ttin:Items></ttin:Response>";

            Assert.False(myService.ProcessResponse(paidTrial, new CommerceContext()));
            Assert.True(myService.IsTrial());
        }

        [Fact]
        public void LicenseViewReportsAcceptAndDecline()
        {
            using (LicenseView view = new LicenseView())
            {
                view.Show();
                ((Button)view.CancelButton).PerformClick();
                // Declining leaves the license still to be shown; accepting records it, so it is
                // not shown again.
                Assert.Equal(DialogResult.Cancel, view.DialogResult);
                Assert.True(LicensePresenter.IsShowLicense());
            }
            using (LicenseView view = new LicenseView())
            {
                view.Show();
                ((Button)view.AcceptButton).PerformClick();
                Assert.Equal(DialogResult.OK, view.DialogResult);
                Assert.False(LicensePresenter.IsShowLicense());
            }
        }
    }
}
