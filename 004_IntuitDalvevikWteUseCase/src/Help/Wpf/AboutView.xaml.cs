using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using System.Diagnostics;
using Intuit.Dalvevik.Wte.Service.Help;
using Intuit.Dalvevik.Wte.Service.Delivery;
using System.ComponentModel;

using Intuit.Dalvevik.Map;
using System.Windows.Controls.Primitives;

namespace Intuit.Dalvevik.Wte.UseCase.Help.Wpf
{
    /// <summary>
    /// Interaction logic for AboutView.xaml
    /// </summary>
    public partial class AboutView : Window 
    {
        /// <summary>
        /// Created once in the constructor; every public property reads through it.
        /// </summary>
        private AboutPresenter myPresenter;

        /// <summary>
        /// Constructor.
        /// </summary>
        public AboutView()
        {
            InitializeComponent();
            myPresenter = new AboutPresenter();
            myPresenter.ReadCopyrightFile();
            myPresenter.ReadLicenseFile();
            myPresenter.LoadPrivacyInfoFile(myPrivacyRichTextBox);
            myPresenter.GatherExternalVersionDetails();
            myPresenter.GatherInternalVersionDetails();
            // Set only after all presenter loads, because the window raises no change
            // notifications and bindings read each property when this is set.
            DataContext = this;
            // Attached after LoadPrivacyInfoFile, so it hooks whatever document that call left in
            // the box and catches RequestNavigate as it bubbles up from any of its hyperlinks.
            myPrivacyRichTextBox.Document.AddHandler(Hyperlink.RequestNavigateEvent, new RequestNavigateEventHandler(HandleHyperlinkClick));
        }

        /// <summary>
        /// This is the license or end user license agreement text.
        /// </summary>
        public string LicenseText { get { return myPresenter.LicenseText; } }

        /// <summary>
        /// Copyright text.
        /// </summary>
        public string CopyrightText { get { return myPresenter.CopyrightText; } }

        /// <summary>
        /// Two-way pass-through: a write from the UI goes straight to the presenter's
        /// ToggleMetricsSendingSwitch.
        /// </summary>
        public bool PrivacyInfoEnabled
        {
            get { return myPresenter.ToggleMetricsSendingSwitch; }
            set { myPresenter.ToggleMetricsSendingSwitch = value; }
        }

        public IList<DeliveryServiceVersionItem> VersionList { get { return myPresenter.ExternalVersionDetails.VersionList; } }
        
        public IList<DeliveryServiceVersionItem> ComponentList { get { return myPresenter.InternalVersionDetails.VersionList; } }

        private void listView_Loaded(object sender, RoutedEventArgs e)
        {
            ListView listView = sender as ListView;
            if (listView == null)
                return;

			GridView gridView = listView.View as GridView;
			if (gridView != null && gridView.Columns.Count >= 2)
			{
				// Half the width minus the left border. For example, ActualWidth 400 with a
				// 1-pixel border gives two 199-pixel columns, and any further columns keep their
				// widths.
				double newColumnWidth = listView.ActualWidth * 0.5 - listView.BorderThickness.Left;
				if (newColumnWidth > 0)
				{
					gridView.Columns[0].Width = newColumnWidth;
					gridView.Columns[1].Width = newColumnWidth;
				}
			}
        }
		
		private void HandleHyperlinkClick(object sender, RequestNavigateEventArgs args)
        {
            try
            {
                Process.Start(new ProcessStartInfo(args.Uri.AbsoluteUri));
            }
			catch (InvalidOperationException)
			{ 
				// Don't do anything.  If the hyperlink doesn't work, don't error... just skip.
			}
            catch (Win32Exception)
            {
                // Don't do anything.  If the hyperlink doesn't work, don't error... just skip.
            }
            // Marked handled whether or not the launch worked, so routing stops here; launch
            // failures are swallowed above.
            args.Handled = true;
        }

    }
}
