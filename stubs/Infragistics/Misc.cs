// Stand-in for Infragistics.Win.Misc (group box), on the WinForms GroupBox.
namespace Infragistics.Win.Misc
{
    using System.ComponentModel;
    using System.Windows.Forms;

    public enum GroupBoxBorderStyle
    {
        Default,
        RectangularControl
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
            set
            {
                appearance = value;
                if (value != null)
                {
                    this.BackColor = value.BackColor;
                }
            }
        }

        public GroupBoxBorderStyle BorderStyle { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
