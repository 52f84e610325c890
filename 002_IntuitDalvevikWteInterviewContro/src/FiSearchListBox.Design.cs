/*
 * Builds the layout for FiSearchListBox: a group box holding a search text box, a list box and a
 * label above each, plus a hidden "not found" link below it. The text-changed, selection-changed,
 * link-clicked and load handlers it wires up live in the other half of the class. Both labels
 * start with empty text until PopulateListBox fills them.
 */
namespace Intuit.Dalvevik.Wte.InterviewControlLibrary
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The FI SearchList control
    /// </summary>
    public partial class FiSearchListBox : System.Windows.Forms.UserControl
    {
        private IContainer components;
        private LinkLabel notFoundLink;
        private System.Windows.Forms.ListBox myFiListBox;
        private System.Collections.Generic.SortedList<string, string> myFiList;
        private System.Windows.Forms.TextBox mySearchBox;
        private Infragistics.Win.Misc.UltraGroupBox ultraGroupBox1;
        private System.Windows.Forms.Label mySearchBoxLabel;
        private System.Windows.Forms.Label myListboxLabel;
        /// <summary>
        /// Set by the search-box and list-box handlers: the id stays empty until a list entry whose
        /// text is a key in myFiList is selected.
        /// </summary>
        private string mySelectedFi;
        private string mySelectedFiName;
        
        /// <summary>
        /// Disposes of the components in this user control
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();

            notFoundLink = new System.Windows.Forms.LinkLabel();
            ultraGroupBox1 = new Infragistics.Win.Misc.UltraGroupBox();
            myFiListBox = new System.Windows.Forms.ListBox();
            mySearchBoxLabel = new System.Windows.Forms.Label();
            mySearchBox = new System.Windows.Forms.TextBox();
            myListboxLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).BeginInit();
            ultraGroupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // notFoundLink
            // 
            this.notFoundLink.AutoSize = true;
            this.notFoundLink.Font = new Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, (byte)(0));
            this.notFoundLink.Location = new System.Drawing.Point(3, 301);
            this.notFoundLink.Name = "notFoundLink";
            this.notFoundLink.Size = new System.Drawing.Size(193, 16);
            this.notFoundLink.TabIndex = 6;
            this.notFoundLink.TabStop = true;
            this.notFoundLink.Text = "Can't find your institution name?";
            this.notFoundLink.Visible = false;
            this.notFoundLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.notFoundLink_LinkClicked);
            // 
            // ultraGroupBox1
            // 
            appearance1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ultraGroupBox1.Appearance = appearance1;
            this.ultraGroupBox1.BorderStyle = Infragistics.Win.Misc.GroupBoxBorderStyle.RectangularControl;
            this.ultraGroupBox1.Controls.Add(myFiListBox);
            this.ultraGroupBox1.Controls.Add(mySearchBoxLabel);
            this.ultraGroupBox1.Controls.Add(mySearchBox);
            this.ultraGroupBox1.Controls.Add(myListboxLabel);
            this.ultraGroupBox1.Location = new System.Drawing.Point(6, 16);
            this.ultraGroupBox1.Name = "ultraGroupBox1";
            this.ultraGroupBox1.Size = new System.Drawing.Size(448, 282);
            this.ultraGroupBox1.TabIndex = 7;
            // 
            // myFiListBox
            // 
            this.myFiListBox.Font = new Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, (byte)(0));
            this.myFiListBox.FormattingEnabled = true;
            this.myFiListBox.ItemHeight = 16;
            this.myFiListBox.Location = new System.Drawing.Point(24, 117);
            this.myFiListBox.Name = "myFiListBox";
            this.myFiListBox.ScrollAlwaysVisible = true;
            this.myFiListBox.Size = new System.Drawing.Size(400, 132);
            this.myFiListBox.TabIndex = 6;
            this.myFiListBox.SelectedValueChanged += new System.EventHandler(this.myFiListBox_SelectedValueChanged);

            // **
            // mySearchBoxLabel
            this.mySearchBoxLabel.AutoSize = true;
            this.mySearchBoxLabel.Location = new System.Drawing.Point(24, 33);
            this.mySearchBoxLabel.Name = "mySearchBoxLabel";
            this.mySearchBoxLabel.Size = new System.Drawing.Size(0, 15);
            this.mySearchBoxLabel.TabIndex = 8;
            this.mySearchBoxLabel.Font = new System.Drawing.Font("Arial", 9.0F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));                       

            // 
            // mySearchBox
            // 
            this.mySearchBox.Font = new Font("Arial", 9F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, (byte)(0));
            this.mySearchBox.Location = new System.Drawing.Point(24, 55);
            this.mySearchBox.Name = "mySearchBox";
            this.mySearchBox.Size = new System.Drawing.Size(400, 21);
            this.mySearchBox.TabIndex = 5;
            this.mySearchBox.TextChanged += new System.EventHandler(this.mySearchBox_TextChanged);

            //**
            // myListboxLabel
            this.myListboxLabel.AutoSize = true;
            this.myListboxLabel.Location = new System.Drawing.Point(24, 100);
            this.myListboxLabel.Name = "myListboxLabel";
            this.myListboxLabel.Size = new System.Drawing.Size(0, 15);
            this.myListboxLabel.TabIndex = 7;
            this.myListboxLabel.Font = new System.Drawing.Font("Arial", 9.0F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));            
            
            //
            // FiSearchListBox
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.Controls.Add(ultraGroupBox1);
            this.Controls.Add(this.notFoundLink);
            this.Name = "FiSearchListBox";
            this.Size = new System.Drawing.Size(472, 328);
            this.Load += new System.EventHandler(this.FiSearchListBox_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).EndInit();
            this.ultraGroupBox1.ResumeLayout(false);
            this.ultraGroupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
