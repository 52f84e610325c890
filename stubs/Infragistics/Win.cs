// Stand-in for Infragistics.Win (the shared appearance object of the Infragistics controls).
namespace Infragistics.Win
{
    using System.Drawing;

    /// <summary>
    /// Look of a control; the controls copy its colours onto themselves when it is assigned.
    /// </summary>
    public class Appearance
    {
        public Color BackColor { get; set; }
    }
}
