using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace EZCLRControls
{
    /// <summary>
    /// A control with built-in double-buffering
    /// </summary>
    public class zezCLRGraphicControl : System.Windows.Forms.UserControl
    {
        // Message sent when the window background must be erased
        private const int WM_ERASEBKGND = 0x0014;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        // The image this control displays
        private System.Drawing.Image m_imgLocal;

        // The path to the image this control will display.
        private string m_strFilepath;

        // Used for double-buffering
        private System.Drawing.Graphics m_OffscreenContext;
        private System.Drawing.Bitmap m_OffscreenBitmap;

        // Whether or not to repaint the offscreen image
        private bool m_bRepaint;

        /// <summary>
        /// Constructor
        /// </summary>
        public zezCLRGraphicControl()
        {
            // This call is required by the Windows.Forms Designer.
            bool constructed = false;

            try
            {
                InitializeComponent();
                                
                // Initialize variables
                m_strFilepath = "";
                m_imgLocal = null;
                m_OffscreenContext = null;
                m_OffscreenBitmap = null;
                constructed = true;
            }
            finally
            {
                // If InitializeComponent throws, the base control is disposed before the exception
                // leaves the constructor.
                if (!constructed)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Gets and sets the filepath to the requested image.
        /// </summary>
        public string ImageFilepath
        {
            get 
            { 
                return m_strFilepath;
            }
            set 
            {
                // A null or empty path is ignored and leaves both the path and the current image
                // unchanged.
                if (string.IsNullOrEmpty(value) == false)
                {
                    // Load the image (if it is not null and not empty)
                    m_strFilepath = value;
                    try
                    {
                        if (System.IO.File.Exists(m_strFilepath))
                        {
                            System.Drawing.Image localImage = System.Drawing.Image.FromFile(m_strFilepath);
                            // Setting the size here raises Resize when the size changes, which
                            // rebuilds the buffer at the new size. If the size stays the same, the
                            // existing buffer is reused, or created here if there is none yet.
                            m_imgLocal = localImage; this.Width = localImage.Width;
                            this.Height = m_imgLocal.Height;
                            if (m_OffscreenContext == null) zezCLRGraphicControl_Resize(this, EventArgs.Empty);
                            // Inform the paint handler that the image should be repainted
                            RefreshDisplay();
                        }
                        else
                        {
                            // A path to a missing file clears the image, so later paints draw
                            // nothing. The path is still stored and returned by the getter.
                            m_imgLocal = null;
                        }

                    }
                    catch (OutOfMemoryException)
                    {
                        throw;
                    }
                    catch (FileNotFoundException)
                    {
                        throw;
                    }
                    
                }
            }
        }

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                    components.Dispose();
            }
            finally
            {
                // The base is disposed even if disposing the components fails.
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            //
            // zezCLRGraphicControl
            //
            this.Name = "zezCLRGraphicControl";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.zezCLRGraphicControl_Paint);
            this.Resize += new System.EventHandler(this.zezCLRGraphicControl_Resize);

            this.ResumeLayout(false);
        }
        #endregion
                
        /// <summary>
        /// Called when this control needs repainted
        /// </summary>
        private void zezCLRGraphicControl_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            if (m_imgLocal != null)
            {
                // The image is redrawn into the buffer only after a new image or a resize;
                // ordinary repaints just copy the buffer to the screen.
                if (m_bRepaint == true)
                {
                    System.Drawing.Color color = System.Drawing.Color.White;
                    m_OffscreenContext.Clear(color);

                    // Source and destination rectangles are both the control size, so the image is
                    // drawn unscaled and clipped. For a 300x200 control, only the top-left 300x200
                    // pixels of the image are used.
                    System.Drawing.Rectangle dstRect = new System.Drawing.Rectangle(0, 0, this.Width, this.Height);
                    System.Drawing.Rectangle srcRect = new System.Drawing.Rectangle(0, 0, this.Width, this.Height);
                    m_OffscreenContext.DrawImage(m_imgLocal, dstRect, srcRect, GraphicsUnit.Pixel);
                    m_bRepaint = false;
                }

                System.Drawing.Point origin = new System.Drawing.Point(0, 0);
                // Drawing the finished buffer in one call is the double-buffering step. The buffer
                // is created in the resize handler only while an image is loaded, so this relies
                // on a resize having happened after the image was set.
                e.Graphics.DrawImage(m_OffscreenBitmap, origin);
            }
        }

        /// <summary>
        /// Called when we need resized
        /// </summary>
        private void zezCLRGraphicControl_Resize(object sender, System.EventArgs e)
        {
            // Delete any old substructures
            if (m_OffscreenContext != null)
            {
                // The context is disposed before the bitmap it draws into. Both are recreated at
                // the new client size, because a buffer smaller than the control would leave part
                // of it unpainted.
                m_OffscreenContext.Dispose();
                m_OffscreenContext = null;
            }

            if (m_OffscreenBitmap != null)
            {
                m_OffscreenBitmap.Dispose();
                m_OffscreenBitmap = null;
            }
            
            if (m_imgLocal != null)
            {
                // Create the appropriately sized structures
                m_OffscreenBitmap = new System.Drawing.Bitmap(this.ClientRectangle.Width, this.ClientRectangle.Height);
                m_OffscreenContext = System.Drawing.Graphics.FromImage(m_OffscreenBitmap);
                RefreshDisplay();
            }
            
        }
        
        /// <summary>
        /// Refresh the display (ie. redraw the image)
        /// </summary>
        protected void RefreshDisplay()
        {
            m_bRepaint = true;
            // Passing false invalidates only this control and not its child controls.
            this.Invalidate(false);
        }

        /// <summary>
        /// Overridden so that the background is not erased
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref Message m)
        {
            // Swallowing the erase-background message keeps Windows from filling the control with
            // its background color before each paint, which is what would flicker; every other
            // message goes to the base handler.
            if (m.Msg != WM_ERASEBKGND)
            {
                base.WndProc(ref m);
            }
        }
    }
}
