/*
 * A WinForms panel showing the live community page in a WebBrowser below a 24-pixel title bar. It
 * follows the assigned presenter's PageChanged and navigates only when panel and browser are
 * visible and the presenter's URL is non-empty and differs from the one shown. The title bar
 * buttons only raise Close, Maximized and Minimized; the owner decides what follows, for example
 * MinimizeService and MaximizeService, which collapse the panel to its title bar and restore the
 * remembered height.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.Service.Community
{
    /// <summary>
    /// The live community panel: a title bar with minimize, maximize and close buttons over the
    /// page that the presenter names.
    /// </summary>
    public class ControllerView : UserControl
    {
        /// <summary>
        /// Script errors of the page are suppressed so they raise no error dialogs.
        /// </summary>
        private readonly WebBrowser myBrowser = new WebBrowser { Dock = DockStyle.Fill, ScriptErrorsSuppressed = true };
        private readonly Panel myTitleBar = new Panel { Dock = DockStyle.Top, Height = 24 };
        private LiveCommunityPresenter myPresenter;
        /// <summary>
        /// Height before the last minimize; zero until the first one.
        /// </summary>
        private int myFullHeight;

        public ControllerView()
        {
            Button minimize = TitleButton("_");
            Button maximize = TitleButton("+");
            Button close = TitleButton("X");
            close.Click += (sender, e) => Raise(Close);
            maximize.Click += (sender, e) => Raise(Maximized);
            minimize.Click += (sender, e) => Raise(Minimized);
            // The label fills whatever width the right-docked buttons leave.
            myTitleBar.Controls.Add(new Label { Text = "Live Community", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft });
            // The title bar is added last so it docks first and takes the top; the browser then
            // fills the rest.
            Controls.Add(myBrowser);
            Controls.Add(myTitleBar);
        }

        public event EventHandler Close;
        public event EventHandler Minimized;
        public event EventHandler Maximized;

        /// <summary>
        /// The presenter whose page is shown; the view follows its page changes.
        /// </summary>
        public LiveCommunityPresenter Presenter
        {
            get { return myPresenter; }
            set
            {
                // Detaching from the old presenter stops its page changes from reaching this view.
                if (myPresenter != null)
                {
                    myPresenter.PageChanged -= OnPageChanged;
                }
                myPresenter = value;
                if (myPresenter != null)
                {
                    myPresenter.PageChanged += OnPageChanged;
                }
            }
        }

        public void SetVisibility(bool visible)
        {
            Visible = visible;
            if (visible)
            {
                // ShowPage does nothing while hidden, so becoming visible loads any page that
                // changed meanwhile.
                ShowPage();
            }
        }

        /// <summary>
        /// Shrinks the panel to its title bar.
        /// </summary>
        public void MinimizeService()
        {
            if (myBrowser.Visible)
            {
                // The height is saved only on the step from full to minimized, so repeated calls
                // keep the first saved height.
                myFullHeight = Height;
                myBrowser.Visible = false;
                Height = myTitleBar.Height;
            }
        }

        public void MaximizeService()
        {
            if (!myBrowser.Visible)
            {
                myBrowser.Visible = true;
                // Math.Max keeps at least the title bar's height when maximizing with no earlier
                // minimize, where the saved height is 0.
                Height = Math.Max(myFullHeight, myTitleBar.Height);
                ShowPage();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clearing Presenter unsubscribes from PageChanged, so the presenter holds no
                // reference to this disposed view.
                Presenter = null;
            }
            base.Dispose(disposing);
        }

        private void OnPageChanged(object sender, EventArgs e)
        {
            // PageChanged arrives on whatever thread called the presenter, so a call from another
            // thread is passed to the control's thread.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(ShowPage));
            }
            else
            {
                ShowPage();
            }
        }

        private void ShowPage()
        {
            string url = myPresenter == null ? string.Empty : myPresenter.UriInstance;
            // Comparing with the browser's current Url avoids reloading the page already shown; an
            // empty URL, as during silent monitoring, leaves the last page in place.
            if (Visible && myBrowser.Visible && url.Length > 0 && (myBrowser.Url == null || myBrowser.Url.ToString() != url))
            {
                myBrowser.Navigate(url);
            }
        }

        private Button TitleButton(string text)
        {
            // Flat 24-pixel buttons docked right, matching the title bar's 24-pixel height.
            Button button = new Button { Text = text, Dock = DockStyle.Right, Width = 24, FlatStyle = FlatStyle.Flat };
            myTitleBar.Controls.Add(button);
            return button;
        }

        private void Raise(EventHandler handler)
        {
            // An event with no subscribers is skipped.
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
