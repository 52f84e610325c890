using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.UI.WinForm;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Entitlement;

namespace Intuit.Dalvevik.Wte.UseCase.Startup
{
    public class StartupEventArgs : EventArgs { }

    public class StartupUseCaseController
    {
        LicenseView myLicenseScreen = null;

        public void Run(InitializeMainHandler initializeMain, System.Windows.Forms.IWin32Window splashWindow, Action<string> updateSplashStatus)
        {
            Logger.Instance().Trace("StartupUseCaseController.Run()");

            if (updateSplashStatus != null)
                updateSplashStatus("Initializing...");

            if (LicensePresenter.IsShowLicense())
            {
                myLicenseScreen = new LicenseView();

                // invoke the license screen
                InvokeLicenseAgreementDialog();
            }

            Logger.Instance().Trace("DeliveryService.Startup");
            DateTime start = DateTime.Now;
            Func<Exception> invoker = null;
            IAsyncResult result = null;
            try
            {
                var deliveryService = global::Intuit.Dalvevik.Wte.Service.Delivery.eDelivery.Instance;

                // begin update check
                deliveryService.Startup(splashWindow);

                Logger.Instance().Trace("DeliveryService.Startup -- done in " + (DateTime.Now - start).TotalSeconds + " seconds");

                // begin update maintenance
                invoker = deliveryService.PostStartupDeliveryMaintenance;
                result = invoker.BeginInvoke(e => { }, null);

                var metricsEventService = global::Intuit.Dalvevik.Wte.Service.Reporter.MetricsEventService.Instance;
                Logger.Instance().Trace("MetricsService Application ID " + metricsEventService.ApplicationId);
            }
            catch (System.IO.FileNotFoundException fnfex)
            {
                Logger.Instance().Error("Failed to load ESD: running without update");
                Logger.Instance().Error(fnfex);
            }

            // Alert service is for display of messages passed from underlying layers of code.
            var alertService = global::Intuit.Dalvevik.Wte.Service.Reporter.AlertService.Instance;
            alertService.Startup();

            var es = global::Intuit.Dalvevik.Wte.Service.Entitlement.EntitlementService.Instance;
            es.RegisterEntitlementHandler(EntitlementPresenter.EntitlmentHandler);

            if (updateSplashStatus != null)
                updateSplashStatus("Scanning Form Files...");

            Logger.Instance().Trace("Form File Scan...");
            start = DateTime.Now;

            var taxDataModel = global::Intuit.Dalvevik.Wte.Service.TaxDataModel.TaxDataModelService.Instance;

            // create startup runtime without namespace (since no tax model to use)
            taxDataModel.ActiveRuntime = taxDataModel.CreateRuntime(new global::Intuit.Dalvevik.Wte.Service.TaxDataModel.CreateRuntimeContext(true));

            Logger.Instance().Trace("Form File Scan -- done in " + (DateTime.Now - start).TotalSeconds + " seconds");

            // Control Entitlement Service
            var eser = global::Intuit.Dalvevik.Wte.Service.Entitlement.EntitlementService.Instance;
            eser.InitEntitlementService();
            eser.RegisterPurchaseHandler(EntitlementPresenter.InvokePurchaseDialog);
            eser.RegisterPurchaseStatesHandler(EntitlementPresenter.PurchaseStatesHandler);
            eser.RegisterPriceHandler(EntitlementPresenter.PriceHandler);
            eser.RegisterAllPricesHandler(EntitlementPresenter.AllPricesHandler);
            eser.RegisterSetEntitlementHandler(EntitlementPresenter.SetEntitlementHandler);
            eser.RegisterTrackFilingHandler(EntitlementPresenter.TrackFilingHandler);
            eser.RegisterTaxReturnProjectCreatedHandler(EntitlementPresenter.TaxReturnProjectCreatedHandler);
            eser.RegisterInvokeSaveEntitlementsDialogHandler(EntitlementPresenter.InvokeSaveEntitlementsDialogHandler);
            eser.RegisterGetAvailableFreeStatesHandler(EntitlementPresenter.GetAvailableFreeStatesHandler);
            eser.RegisterIsStateEntitledHandler(EntitlementPresenter.IsStateEntitled);
            eser.SetMachineId();

            UseCaseMeditor.CommandMediator.Subscribe(
                "Intuit.Dalvevik.Wte.UseCase.Commands.PurchaseStates",
                OnPurchaseState);
            UseCaseMeditor.CommandMediator.Subscribe(UseCaseCommands.UpgradeToHigherSku, OnUpgradeToHigherSku);
            ServiceMediator.CommandMediator.Subscribe(EntitlementConst.EntitlementService, (sender, ea) => eser);

            // Update the prices
            eser.GetAllPrices(false);

            if (initializeMain != null)
                initializeMain(this, new StartupEventArgs());

            if (invoker != null && result != null)
            {
                // Wait for the updater to finish if it hasn't already 
                var updateResult = invoker.EndInvoke(result);
                if (updateResult != null)
                    Logger.Instance().Error(updateResult);
            }

            Logger.Instance().Trace("StartupUseCaseController.Run() - done");
        }

        public void Stop()
        {
#if !REFERRAL_VERSION
            if (myLicenseScreen != null)
            {
                myLicenseScreen.Close();
                myLicenseScreen.Dispose();
            }
#endif
        }

        #region PurchaseState

        private object OnPurchaseState(object sender, EventArgs ea)
        {
            if (System.Windows.Forms.Application.OpenForms.Count > 0)
            {
                if (System.Windows.Forms.Application.OpenForms[0].InvokeRequired)
                {
                    System.Windows.Forms.Application.OpenForms[0].BeginInvoke((System.Windows.Forms.MethodInvoker)delegate()
                    {
                        PurchaseState(ea);
                    });
                }
                else
                {
                    PurchaseState(ea);
                }
            }
            return true;
        }

        private void PurchaseState(EventArgs ea)
        {
            List<Intuit.Dalvevik.Wte.Service.Entitlement.StateItem> stateItemList = new List<global::Intuit.Dalvevik.Wte.Service.Entitlement.StateItem>();
            Intuit.Dalvevik.Wte.Service.Delivery.StateFulfillEventArgs stateFulfillEvArgs = ea as global::Intuit.Dalvevik.Wte.Service.Delivery.StateFulfillEventArgs;
            if (stateFulfillEvArgs != null && stateFulfillEvArgs.StateList.Count > 0)
            {
                global::Intuit.Dalvevik.Wte.Service.Entitlement.StateItem stateItem;
                foreach (string st in stateFulfillEvArgs.StateList)
                {
                    stateItem = new global::Intuit.Dalvevik.Wte.Service.Entitlement.StateItem();
                    stateItem.StateId = st;
                    stateItemList.Add(stateItem);
                }
            }
            global::Intuit.Dalvevik.Wte.Service.Entitlement.EntitlementPresenter.PurchaseStatesHandler(stateItemList, false);
        }

        /// <summary>
        /// Runs the purchase of the upgrade; when it was paid, tells the listeners of the upgrade
        /// notification. Returns whether it was paid.
        /// </summary>
        private object OnUpgradeToHigherSku(object sender, EventArgs ea)
        {
            bool upgraded = EntitlementPresenter.UpgradeToHigherSku(ea as UpgradeEventArgs);
            if (upgraded)
                ServiceMediator.CommandMediator.Publish(EntitlementConst.EntitlementServiceUpgradeNotification, this, ea);
            return upgraded;
        }

        public void DownloadStates()
        {
            global::Intuit.Dalvevik.Wte.Service.Delivery.StateFulfillEventArgs stateFulfillEvArgs = new global::Intuit.Dalvevik.Wte.Service.Delivery.StateFulfillEventArgs();
            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.PurchaseStates", this, stateFulfillEvArgs);
        }

        #endregion
       
        public void InvokeLicenseAgreementDialog()
        {
#if !REFERRAL_VERSION
            if (myLicenseScreen != null)
            {
                IDialogPrompt prompt = new FormDialogPromptProxy(myLicenseScreen);
                object args = UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.DialogPrompt", prompt, new EventArgs());

                // check the result of the command
                if (args != null && System.Windows.Forms.DialogResult.OK != (System.Windows.Forms.DialogResult)args)
                {
                    throw new ApplicationException("UserRejectsLicense");
                }
            }
#endif
        }
    }
}
