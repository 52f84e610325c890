/*
 * Hosts the prior-year state transfer progress view and reports completion to the easy-step flow.
 * The constructor reads the active tax return context and picks source and target agency labels
 * from the group template's scope. It then asks the data model service whether the group copy has
 * transferred data and passes all of these values to a new progress control. That control is
 * docked to fill this one and listened to for completion, at which point the step result is set to
 * Done. A static flag, exposed through a static property, keeps one value shared by every
 * instance.
 */
using System;
using System.Windows.Forms;
using Intuit.Dalvevik.Wte.Service;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.UseCase.TaxReturn;

namespace Intuit.Dalvevik.Wte.UseCase.TaxReturn
{
    public class TransferStateManagerUserControl : EasyStepUserControl
    {
        #region Private Members 

        private ITaxDataModelService myTaxDataModelService;
        private TaxReturnPresenter myTaxReturnPresenter = new TaxReturnPresenter();
        private string myAgency = string.Empty;
        private string myAgencyName = string.Empty;
        private string mySourceAgency = string.Empty;

        private bool myPriorYearStatus;

        /// <summary>
        /// Static, so a value set through LastPriorYearStateTransferStatus outlives this instance
        /// and is seen by every other one.
        /// </summary>
        private static bool myLastPriorYearStateTransferStatus;

        private System.ComponentModel.IContainer components;

        #endregion Private Members

        #region Init/Load

        /// <summary>
        /// <see cref="TransferStateManagerUserControl"/>
        /// </summary>
        public TransferStateManagerUserControl()
        {
            InitializeComponent();

            myTaxDataModelService = TaxDataModelService.Instance;

            // With no active context, all three agency strings stay empty, the same as for Federal
            // scope.
            TaxReturnContext context = myTaxDataModelService.ActiveTaxReturnContext;
            if (context != null)
            {
                // For State scope, the source is "Federal" and the target is "State"; for City,
                // they are "State" and "City"; Federal and any other value leave both empty.
                switch (context.ActiveGroupTemplate.AgencyScope)
                {
                    case GroupTemplate.AgencyScopeType.City:
                        mySourceAgency = "State";
                        myAgency = "City";
                        break;
                    case GroupTemplate.AgencyScopeType.State:
                        mySourceAgency = "Federal";
                        myAgency = "State";
                        break;
                    case GroupTemplate.AgencyScopeType.Federal:
                    default:
                        mySourceAgency = "";
                        myAgency = "";
                        break;
                }

                myAgencyName = context.ActiveGroupTemplate.ShortName;
            }

            TaxReturnProjectContext returnContext = new TaxReturnProjectContext(myTaxDataModelService.ActiveTaxReturnProject);

            // Computed from the active project whether or not a context was found above, then
            // handed to the progress control.
            myPriorYearStatus = myTaxDataModelService.GroupCopyHasTransferredData(returnContext);

            ShowTransferStateProgressUserControl();

            // Processes pending window messages so the newly added progress control can act before
            // construction returns.
            Application.DoEvents();
        }

        public static bool LastPriorYearStateTransferStatus
        {
            get { return myLastPriorYearStateTransferStatus; }
            set { myLastPriorYearStateTransferStatus = value; }
        }

        private void ShowTransferStateProgressUserControl()
        {
            // Only the child at index 0 is removed before the new progress control is added.
            if (this.Controls.Count > 0)
            {
                this.Controls.RemoveAt(0);
            }

            TransferStateProgressUserControl progressUserControl = new TransferStateProgressUserControl(mySourceAgency, myAgency, myAgencyName, myPriorYearStatus);
            progressUserControl.Dock = DockStyle.Fill;
            progressUserControl.TransferStateProgressComplete += new EventHandler(progressUserControl_TransferStateProgressComplete);
            // The host takes the child's size, and Dock Fill then keeps the child covering the
            // host.
            this.Size = progressUserControl.Size;

            this.Controls.Add(progressUserControl);
        }

        void progressUserControl_TransferStateProgressComplete(object sender, EventArgs e)
        {
            // Completion of the child view ends this easy step with a Done result.
            EasyStepResults.SetEasyStepResult(EasyStepResultCodeType.Done);
        }
        #endregion Init/Load

        #region UserControl Overrides
        /// <summary>
        /// Performs necessary teardowns when UserControl disposes.
        /// </summary>
        /// <param name="disposing">true to release managed resources as well.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion UserControl Overrides

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TransferStateManagerUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Name = "TransferStateManagerUserControl";
            this.Size = new System.Drawing.Size(329, 280);
            this.ResumeLayout(false);
        }
    }
}
