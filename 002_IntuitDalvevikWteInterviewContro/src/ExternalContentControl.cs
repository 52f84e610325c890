namespace Intuit.Dalvevik.Wte.InterviewControlLibrary
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The ExternalContentControl control class.
    /// </summary>
    public partial class ExternalContentControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Constructor for the ExternalContentControl control.
        /// </summary>
        public ExternalContentControl()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Method for placing the control onto the user control.
        /// </summary>
        /// <param name="newControl">The new control</param>
        public void SetMangedControl(UserControl newControl)
        {
            // Set External Content control's dock to fill the parent user control.
            newControl.Dock = DockStyle.Fill;

            // Set the size of the External Content control to fit the new control.
            this.Size = newControl.Size;
            
            // Add the new control to the parent user control.
            this.Controls.Add(newControl);
        }

        private void ExternalContentControl_Load(object sender, EventArgs e)
        {

        }
    }
}
