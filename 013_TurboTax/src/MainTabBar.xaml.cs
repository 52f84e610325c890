namespace TurboTax
{
    #region using
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Intuit.Dalvevik.Wte.UseCase;
    using Intuit.Dalvevik.Wte.Service.Delivery;
    using Intuit.Dalvevik.Wte.Service.TaxDataModel;
    using Intuit.Dalvevik.Wte.Service.TaxDataModel.Wpf;
    using TurboTax.ViewModel;
    #endregion

    /// <summary>
    /// Provides the main tab bar with the product banner, the refund monitor and the view, print and help buttons.
    /// </summary>
    public partial class MainTabBar : UserControl
    {		
        public MainTabBar()
        {
            this.InitializeComponent();
        }

        #region Initialize Method

        public void Initialize(MainViewModel myMainViewModel)
        {
            // The bindings in the XAML resolve against this view model, so they stay empty until
            // this is called.
            this.DataContext = myMainViewModel;
        } // End Initialize

        #endregion // End Initialize Method

        #region PurchaseStates Command

        /// <summary>
        /// Left empty so the asynchronous PurchaseStates publish has a completion callback to pass;
        /// the command's result is not used by this control.
        /// </summary>
        private void CommandResultHandler(object result) 
        {
        }

        /// <summary>
        /// Forwards the state fulfill arguments unchanged as the command payload and returns
        /// without waiting, since the publish is asynchronous.
        /// </summary>
        private void DownloadStateEventHandler(object sender, StateFulfillEventArgs e)
        {
            // Use mediator to publish PurchaseStates command.
            UseCaseMeditor.CommandMediator.AsyncPublish(
                "Intuit.Dalvevik.Wte.UseCase.Commands.PurchaseStates",
                this,
                e, 
                this.CommandResultHandler);
        }
        #endregion

        #region FederalTaxSummary Event

        private void FederalTaxSummaryEventHandler(object sender, EventArgs e)
        {
            // Published synchronously, unlike the purchase command, with this control as the
            // sender and the original event arguments passed through.
            UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Wte.UseCase.UseCaseEvents.InvokeFederalTaxSummary", this, e);
        }

        #endregion
    } // End MainTabBar
} // End namespace
