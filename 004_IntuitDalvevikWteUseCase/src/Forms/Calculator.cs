/*
 * Hosts an Infragistics calculator and a Paste button in a fixed tool window that stays on top.
 * Pressing Paste publishes the calculator's displayed text through the command mediator under the
 * CalculatorPaste command. Each time the form is activated it publishes the same command as a
 * probe, and it enables Paste only when the mediator returns a non-null result.
 */
namespace Intuit.Dalvevik.Wte.UseCase.Forms
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using Intuit.Dalvevik.Map.Mediator;
    using Intuit.Dalvevik.Wte.Service.Forms;

    /// <summary>
    /// Calculator form Class 
    /// </summary>
    public class Calculator : System.Windows.Forms.Form
    {
        

        #region Windows Forms Controls

        private System.ComponentModel.IContainer components;
        private Infragistics.Win.UltraWinEditors.UltraWinCalc.UltraCalculator calculatorControl;
        private System.Windows.Forms.Panel panel3;
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                // Dispose checks for null because InitializeComponent as written never assigns
                // components.
                if( components != null )
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.calculatorControl = new Infragistics.Win.UltraWinEditors.UltraWinCalc.UltraCalculator();
            this.panel3 = new System.Windows.Forms.Panel();
            this.pasteButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.calculatorControl)).BeginInit();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // calculatorControl
            // 
            this.calculatorControl.Location = new System.Drawing.Point(5, 5);
            this.calculatorControl.Margin = new Padding(5);
            this.calculatorControl.Name = "calculatorControl";
            this.calculatorControl.Size = new System.Drawing.Size(256, 216);
            this.calculatorControl.TabIndex = 0;
            this.calculatorControl.Text = "0.";
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.panel3.Controls.Add(this.pasteButton);
            this.panel3.Controls.Add(this.calculatorControl);
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Margin = new System.Windows.Forms.Padding(0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(268, 272);
            this.panel3.TabIndex = 3;
            // 
            // pasteButton
            // 
            this.pasteButton.BackColor = System.Drawing.SystemColors.Control;
            this.pasteButton.Location = new System.Drawing.Point(81, 230);
            this.pasteButton.Name = "pasteButton";
            this.pasteButton.Size = new System.Drawing.Size(106, 30);
            this.pasteButton.TabIndex = 1;
            this.pasteButton.Text = "Paste";
            this.pasteButton.UseVisualStyleBackColor = false;
            this.pasteButton.Click += new System.EventHandler(this.pasteButton_Click);
            // 
            // Calculator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(262, 271);
            this.Controls.Add(this.panel3);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Calculator";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Calculator";
            this.TopMost = true;
            this.Activated += new System.EventHandler(this.Calculator_Activated);
            ((System.ComponentModel.ISupportInitialize)(this.calculatorControl)).EndInit();
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        private Button pasteButton;

        /// <summary>
        /// Initializes a new instance of the <see cref="Calculator"/> class.
        /// </summary>
        public Calculator()
        {
            this.InitializeComponent();
        }

        private void pasteButton_Click(object sender, EventArgs e)
        {
            // The true flag marks a real paste request, unlike the false probe sent from
            // Calculator_Activated.
            CalculatorPasteEventArgs args = new CalculatorPasteEventArgs(true);
            // The value is the display text exactly as shown, for example "0." on a fresh control,
            // not a parsed number.
            args.PasteValue = this.calculatorControl.Text;
            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.CalculatorPaste", this, args);
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void Calculator_Activated(object sender, EventArgs e)
        {
            // Publishing with false works as a query: a non-null return means something answered
            // the command. The check runs again on every activation, so Paste follows the current
            // state whenever the window regains focus.
            bool canPaste = ((UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.CalculatorPaste", this, new CalculatorPasteEventArgs(false))) != null);
            if (canPaste)
            {
                this.pasteButton.Enabled = true;
            }
            else
            {
                this.pasteButton.Enabled = false;
            }
        }
    }
}
