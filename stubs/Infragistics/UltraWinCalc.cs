// Stand-in for Infragistics.Win.UltraWinEditors.UltraWinCalc (the calculator control), on a WinForms
// UserControl with a display and a key pad.
namespace Infragistics.Win.UltraWinEditors.UltraWinCalc
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;

    /// <summary>
    /// A four-function calculator. Text is the display as shown, e.g. "0." or "12.5".
    /// </summary>
    public class UltraCalculator : UserControl, ISupportInitialize
    {
        private static readonly string[] Keys = { "7", "8", "9", "/", "C", "4", "5", "6", "*", "CE", "1", "2", "3", "-", "", "0", ".", "=", "+", "" };

        private readonly Label display = new Label();
        private string entry;
        private double accumulator;
        private string pendingOperator;

        public UltraCalculator()
        {
            display.Dock = DockStyle.Top;
            display.Height = 32;
            display.TextAlign = ContentAlignment.MiddleRight;
            display.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            display.BackColor = Color.White;
            display.Text = "0.";

            TableLayoutPanel pad = new TableLayoutPanel();
            pad.Dock = DockStyle.Fill;
            pad.ColumnCount = 5;
            pad.RowCount = 4;
            for (int c = 0; c < pad.ColumnCount; c++)
                pad.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
            for (int r = 0; r < pad.RowCount; r++)
                pad.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            for (int i = 0; i < Keys.Length; i++)
            {
                if (Keys[i].Length == 0)
                    continue;
                Button key = new Button();
                key.Text = Keys[i];
                key.Dock = DockStyle.Fill;
                key.Click += (sender, e) => Press(((Button)sender).Text);
                pad.Controls.Add(key, i % 5, i / 5);
            }
            Controls.Add(pad);
            Controls.Add(display);
        }

        /// <summary>
        /// The display. Setting it shows the value and starts a new calculation from it.
        /// </summary>
        public override string Text
        {
            get { return display.Text; }
            set
            {
                double v;
                double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out v);
                entry = null;
                pendingOperator = null;
                accumulator = v;
                display.Text = value;
            }
        }

        /// <summary>
        /// Acts as a click on the key with this caption (digits, ".", + - * /, =, C, CE).
        /// </summary>
        private void Press(string key)
        {
            switch (key)
            {
                case "C":
                    accumulator = 0;
                    pendingOperator = null;
                    entry = null;
                    Show(0);
                    return;
                case "CE":
                    entry = null;
                    Show(0);
                    return;
                case "=":
                    accumulator = Apply(pendingOperator, accumulator, Current);
                    pendingOperator = null;
                    entry = null;
                    Show(accumulator);
                    return;
                case "+":
                case "-":
                case "*":
                case "/":
                    // A second operator without a new number only replaces the pending one.
                    if (entry != null || pendingOperator == null)
                        accumulator = pendingOperator == null ? Current : Apply(pendingOperator, accumulator, Current);
                    pendingOperator = key;
                    entry = null;
                    Show(accumulator);
                    return;
                case ".":
                    if (entry == null || entry.Length == 0)
                        entry = "0";
                    if (entry.IndexOf('.') < 0)
                        entry += ".";
                    break;
                default:
                    entry = (entry == null || entry == "0") ? key : entry + key;
                    break;
            }
            display.Text = entry.IndexOf('.') < 0 ? entry + "." : entry;
        }

        private double Current
        {
            get
            {
                double v;
                double.TryParse(entry == null ? display.Text : entry, NumberStyles.Float, CultureInfo.InvariantCulture, out v);
                return v;
            }
        }

        private static double Apply(string op, double left, double right)
        {
            switch (op)
            {
                case "+": return left + right;
                case "-": return left - right;
                case "*": return left * right;
                case "/": return left / right;
                default: return right;
            }
        }

        private void Show(double value)
        {
            string text = value.ToString("R", CultureInfo.InvariantCulture);
            display.Text = text.IndexOf('.') < 0 && text.IndexOf('E') < 0 ? text + "." : text;
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
