using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TurboTax
{
    /// <summary>
    /// Interaction logic for DebugProgressDialogTest.xaml
    /// </summary>
    public partial class DebugProgressDialogTest : Window
    {
        public DebugProgressDialogTest()
        {
            InitializeComponent();
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Each typed chunk must parse as a positive integer, or as zero after an existing digit.
        /// So a leading "0", "-" and letters are rejected, while "10" is accepted one digit at a time.
        /// </summary>
        private void duration_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!String.IsNullOrEmpty(e.Text))
            {
                int value = -1;

                if (Int32.TryParse(e.Text, out value))
                {
                    TextBox box = sender as TextBox;
                    if (value > 0 || (value == 0 && box != null && box.CaretIndex > 0))
                    {
                        base.OnPreviewTextInput(e);
                        return;
                    }
                }
            }

            // Marking the input handled drops the rejected text. Paste is not covered by this
            // handler.
            e.Handled = true;
        }
    }
}
