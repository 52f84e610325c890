#region using directives
using System;
using System.Windows.Forms;

using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service;

#endregion

namespace Intuit.Dalvevik.Wte.UseCase.TaxReturn
{
    /// <summary>
    /// This class provides UI to edit TransferNoFilesBizUserControl. 
    /// </summary>
    public partial class TransferNoFilesBizUserControl : UserControl
    {
        private string myFormsetId;

        /// <summary>
        /// This event triggers when back button is clicked.
        /// </summary>
        public event EventHandler TransferNoFilesBizBack;
        /// <summary>
        /// This event triggers when browse button is clicked.
        /// </summary>
        public event EventHandler TransferNoFilesBizBrowse;
        /// <summary>
        /// This event triggers when continue button is clicked.
        /// </summary>
        public event EventHandler TransferNoFilesBizContinue;
        /// <summary>
        /// Initialization.
        /// </summary>
        /// <param name="formsetId">Indicates target business formset ID.</param>
        public TransferNoFilesBizUserControl(string formsetId)
        {
            myFormsetId = formsetId;

            // Must run before the visibility swap below, because the body labels are created here.
            InitializeComponent();
            string w21099FormsetId = ConfigManager.GetStringUsingXPath(ConfigConst.WntaConfiguration,
                "Intuit.Dalvevik.Wte.UseCase.HomeBase.FormsetIDEntry", "/FormSetIDList/FormSetID[@Key='W21099']", "");
            // Both body labels share one layout cell (column 0, row 2). The designer shows
            // bodyTextBiz and hides bodyTextW21099, so only a matching formset swaps them, and
            // exactly one text is visible either way.
            if(myFormsetId == w21099FormsetId)
            {
                bodyTextW21099.Visible = true;
                bodyTextBiz.Visible = false;
            }
        }

        #region EventHandler

        private void backButton_Click(object sender, EventArgs e)
        {
            // The event is null when nobody has subscribed, and invoking it then would throw.
            if (TransferNoFilesBizBack!=null)
                TransferNoFilesBizBack(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raised by the button captioned "Transfer".
        /// </summary>
        private void browseButton_Click(object sender, EventArgs e)
        {
            if (TransferNoFilesBizBrowse != null)
                TransferNoFilesBizBrowse(this, EventArgs.Empty);
        }

        private void continueButton_Click(object sender, EventArgs e)
        {
            if (TransferNoFilesBizContinue != null)
                TransferNoFilesBizContinue(this, EventArgs.Empty);
        }

        #endregion
    }
}
