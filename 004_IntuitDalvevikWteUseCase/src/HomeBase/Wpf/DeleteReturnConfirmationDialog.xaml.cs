using System.Windows;

namespace Intuit.Dalvevik.Wte.UseCase.HomeBase.Wpf
{
    /// <summary>
    /// This partial class represents a service that confirms whether the user still wishes to proceed with the deletion of a prior year tax return.
    /// </summary>
    public partial class DeleteReturnConfirmationDialog : Window
    {
        public string TaxReturnFile { get; set; }

        public bool DeleteFile { get; set; }

        /// <param name="fileName"></param>
        public DeleteReturnConfirmationDialog(string fileName)
        {
            InitializeComponent();
            TaxReturnFile = fileName;
            // Only the file name is shown. The full path goes in the tooltip, and an ellipsis
            // trims it at the TextBlock's 360 width.
            this.staticTtextBlock.Text = "Are you sure you want to delete '" + System.IO.Path.GetFileName(TaxReturnFile) + "'?";
            this.staticTtextBlock.ToolTip = TaxReturnFile;
            this.staticTtextBlock.TextTrimming = TextTrimming.CharacterEllipsis;
        }

        internal void SetDeleteFile()
        {
            // IsChecked is a nullable bool, so false and null both keep the file. DeleteFile stays
            // false on Cancel because this runs only on OK.
            DeleteFile = this.deleteAllRadioButton.IsChecked == true;
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            SetDeleteFile();
            DialogResult = true;
        }
    }
}
