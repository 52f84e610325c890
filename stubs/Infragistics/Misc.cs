// Stand-in for Infragistics.Win.Misc (group box, label, button), on the WinForms GroupBox, Label and Button.
namespace Infragistics.Win.Misc
{
    using System.ComponentModel;
    using System.Windows.Forms;

    public enum GroupBoxBorderStyle
    {
        Default,
        RectangularControl,
        Rounded4
    }

    /// <summary>
    /// A group box whose Appearance sets its colours.
    /// </summary>
    public class UltraGroupBox : GroupBox, ISupportInitialize
    {
        private Infragistics.Win.Appearance appearance;

        public Infragistics.Win.Appearance Appearance
        {
            get { return appearance; }
            set { appearance = Infragistics.Win.Appearance.ApplyTo(value, this); }
        }

        public GroupBoxBorderStyle BorderStyle { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    /// <summary>
    /// A label whose Appearance sets its colours, background image, font size and text alignment.
    /// </summary>
    public class UltraLabel : Label
    {
        private Infragistics.Win.Appearance appearance;

        public Infragistics.Win.Appearance Appearance
        {
            get { return appearance; }
            set
            {
                appearance = Infragistics.Win.Appearance.ApplyTo(value, this);
                if (value != null)
                {
                    this.TextAlign = value.TextAlign;
                }
            }
        }
    }

    /// <summary>
    /// A push button; ShowOutline and StyleSetName only choose its look.
    /// </summary>
    public class UltraButton : Button
    {
        public bool ShowOutline { get; set; }

        public string StyleSetName { get; set; }

        /// <summary>
        /// Space between the border and the text: Width on the left and right, Height above and below.
        /// </summary>
        public new System.Drawing.Size Padding
        {
            get { return new System.Drawing.Size(base.Padding.Left, base.Padding.Top); }
            set { base.Padding = new System.Windows.Forms.Padding(value.Width, value.Height, value.Width, value.Height); }
        }
    }
}
