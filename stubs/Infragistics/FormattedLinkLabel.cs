// Stand-in for Infragistics.Win.FormattedLinkLabel (label showing formatted text), on the WinForms LinkLabel.
namespace Infragistics.Win.FormattedLinkLabel
{
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    /// <summary>
    /// A link label that shows its Value as plain text (formatting tags are dropped).
    /// </summary>
    public class UltraFormattedLinkLabel : LinkLabel
    {
        private object value;
        private Infragistics.Win.Appearance appearance;

        public Infragistics.Win.Appearance Appearance
        {
            get { return appearance; }
            set { appearance = Infragistics.Win.Appearance.ApplyTo(value, this); }
        }

        public object Value
        {
            get { return value; }
            set
            {
                this.value = value;
                this.Text = value == null ? string.Empty : Regex.Replace(value.ToString(), "<[^>]*>", string.Empty);
                this.LinkArea = new LinkArea(0, 0);
            }
        }
    }

    /// <summary>
    /// Data of a click on a link of the formatted text.
    /// </summary>
    public class LinkClickedEventArgs : System.EventArgs
    {
    }
}
