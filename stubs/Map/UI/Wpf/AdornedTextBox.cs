// Stand-in for the outside framework's form-field box (…Dalvevik.Map.UI.Wpf.AdornedTextBox): a text
// box drawn on a tax form, underlined when it is a link field, whose font can shrink to fit.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    public class AdornedTextBox : UserControl
    {
        private bool myIsLinkField;
        private bool myAutoSizeFont;

        public AdornedTextBox()
        {
            InternalTextBox = new TextBox { BorderThickness = new Thickness(0), Padding = new Thickness(0) };
            InternalTextBox.TextChanged += (sender, e) => FitFont();
            SizeChanged += (sender, e) => FitFont();
            Content = InternalTextBox;
        }

        public TextBox InternalTextBox { get; private set; }

        public bool IsLinkField
        {
            get { return myIsLinkField; }
            set
            {
                myIsLinkField = value;
                InternalTextBox.TextDecorations = value ? TextDecorations.Underline : null;
            }
        }

        /// <summary>
        /// While set, the font shrinks (down to 6 points) until the text fits the box's width.
        /// </summary>
        public bool AutoSizeFont
        {
            get { return myAutoSizeFont; }
            set
            {
                myAutoSizeFont = value;
                FitFont();
            }
        }

        private void FitFont()
        {
            if (!myAutoSizeFont || double.IsNaN(Width) || string.IsNullOrEmpty(InternalTextBox.Text))
            {
                return;
            }
            double size = FontSize;
            Typeface face = new Typeface(FontFamily, FontStyle, FontWeight, FontStretch);
            while (size > 6 && Measure(face, size) > Width)
            {
                size -= 0.5;
            }
            InternalTextBox.FontSize = size;
        }

        private double Measure(Typeface face, double size)
        {
            return new FormattedText(InternalTextBox.Text, System.Globalization.CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight, face, size, Brushes.Black).WidthIncludingTrailingWhitespace;
        }
    }
}
