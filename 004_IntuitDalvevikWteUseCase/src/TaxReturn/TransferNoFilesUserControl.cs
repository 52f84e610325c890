using System;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.UseCase.TaxReturn
{
    /// <summary>
    ///  This class represents the user interface when the transfer page
    ///  where no files are found
    /// </summary>
    public partial class TransferNoFilesUserControl : UserControl
    {

        #region Private Data

        private string myProductVariant = "";

        #endregion


        #region TransferNoFilesUserControl methods

        /// <summary>
        ///  default constructor
        /// </summary>
        public TransferNoFilesUserControl()
        {
            // Both explanation texts start hidden. The designer checks neither radio button, so
            // each text stays hidden until its radio button is chosen.
            InitializeComponent();
            yesText.Visible = false;
            noText.Visible = false;
        }

        #endregion
        
        #region Transfer Search Dialog CustomEventArgs Event Handlers

        /// <summary>
        /// Event is raised when Back button is clicked
        /// </summary>
        public event EventHandler TranferNoFilesBack;

        /// <summary>
        /// Event is raised when Browse button is clicked
        /// </summary>
        public event EventHandler TransferNoFilesBrowse;

        /// <summary>
        /// Event is raised when SkipTransfer button is clicked
        /// </summary>
        public event EventHandler TransferNoFilesSkipTransfer;

        /// <summary>
        /// Event is raised when ExplainThis button is clicked
        /// </summary>
        public event EventHandler TransferNoFilesExplainThis;

        /// <summary>
        /// Event is raised when Transfer button is clicked
        /// </summary>
        public event EventHandler<TransferFileEventArgs> TransferFilesTransfer;

        #endregion
         

           #region Event Handlers

        public void SetProductVariant(string variant)
        {
            this.myProductVariant = variant;
        }

        /// <summary>
        /// The back button will call the delegate to the TransferPresenter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void backButton_Click(object sender, EventArgs e)
        {

            // An event with no subscribers is null. Raising it unchecked would throw a
            // NullReferenceException, so each raise is guarded.
            if (TranferNoFilesBack != null)
            {
                this.TranferNoFilesBack(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// The browse button will call the delegate to the TransferPresenter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void browseButton_Click(object sender, EventArgs e)
        {

            if (TransferNoFilesBrowse != null)
            {
                this.TransferNoFilesBrowse(this, EventArgs.Empty);
            }

        }
        /// <summary>
        /// The skip transfer button will call the delegate to the TransferPresenter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void skipTransferButton_Click(object sender, EventArgs e)
        {
            // Continue acts on the current choice. "Yes" raises the browse event. Anything else,
            // including no choice at all, raises the skip event.
            if (this.yesSelection.Checked)
            {
                if (TransferNoFilesBrowse != null)
                {
                    this.TransferNoFilesBrowse(this, EventArgs.Empty);
                }
              
            }
            else if (TransferNoFilesSkipTransfer != null)
            {
                this.TransferNoFilesSkipTransfer(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// The explain this button will call the delegate to the TransferPresenter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bodyLabel_LinkClicked(object sender, Infragistics.Win.FormattedLinkLabel.LinkClickedEventArgs e)
        {
            if (this.TransferNoFilesExplainThis!= null)
            {
                this.TransferNoFilesExplainThis(this, EventArgs.Empty);
            }
        }
        
        
        #endregion

        private void yesSelection_CheckedChanged(object sender, EventArgs e)
        {
            // Both radio buttons share one container, so checking one unchecks the other. That
            // raises both CheckedChanged handlers, and only the chosen option's text ends up
            // visible.
            this.yesText.Visible = this.yesSelection.Checked;
        }

        private void noSelection_CheckedChanged(object sender, EventArgs e)
        {
            this.noText.Visible = this.noSelection.Checked;
        }



    }
}
