using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using Intuit.Dalvevik.Map.Factory;

namespace Intuit.Dalvevik.Wte.Service.Forms.Forms.WPF
{
    /// <summary>
    /// Hands out form viewers (WpfFormView) to views that show a form of their own, at a zoom; a
    /// viewer made to close with its form is closed when the form is. The instance registers
    /// itself as the program's forms service (WPF only).
    /// </summary>
    public class FormsService : IFormsService
    {
        private static FormsService myInstance;
        private readonly List<WpfFormView> myAutoClose = new List<WpfFormView>();

        public event EventHandler<EventArgs> CloseFormView;

        public static FormsService Instance
        {
            get
            {
                if (myInstance == null)
                {
                    myInstance = new FormsService();
                    Ioc.Register(myInstance);
                }
                return myInstance;
            }
        }

        public UserControl GetFormViewer(string formAddress, int fieldIndex, int elementIndex, double initialZoom, bool autoClose)
        {
            WpfFormView viewer = new WpfFormView(formAddress, fieldIndex, elementIndex, null, null, formAddress);
            SetZoomLevel(viewer, initialZoom);
            if (autoClose)
            {
                myAutoClose.Add(viewer);
            }
            return viewer;
        }

        /// <summary>Shows another place in the viewer: another form is another viewer, so only the field moves.</summary>
        public void SetContext(UserControl formViewer, string formAddress, int fieldIndex, int elementIndex)
        {
            ((WpfFormView)formViewer).SetActiveFieldElementFocus(fieldIndex, elementIndex);
        }

        public void DisposeViewer(UserControl formViewer)
        {
            myAutoClose.Remove((WpfFormView)formViewer);
            ((WpfFormView)formViewer).Dispose();
        }

        public void SetZoomLevel(UserControl formViewer, double zoomLevel)
        {
            formViewer.LayoutTransform = new ScaleTransform(zoomLevel, zoomLevel);
        }

        public void CloseForm(string formAddress)
        {
            foreach (WpfFormView viewer in myAutoClose.Where(v => v.FormAddress == formAddress).ToList())
            {
                DisposeViewer(viewer);
                EventHandler<EventArgs> handler = CloseFormView;
                if (handler != null)
                {
                    handler(viewer, EventArgs.Empty);
                }
            }
        }
    }
}
