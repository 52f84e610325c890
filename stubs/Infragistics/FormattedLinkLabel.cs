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
}
