// Stand-in for the outside framework's progress indicator (…Dalvevik.Map.UI.ProgressManager): a
// small window with the prompt, a bar and, when allowed, a Cancel button.
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Map.UI
{
    public class ProgressManager
    {
        private static readonly ProgressManager ourInstance = new ProgressManager();
        private readonly Stopwatch myShown = new Stopwatch();
        private Form myWindow;
        private Label myPrompt;
        private ProgressBar myBar;
        private Button myCancel;
        private bool myEnding;

        public static ProgressManager Instance
        {
            get { return ourInstance; }
        }

        /// <summary>
        /// Milliseconds an indicator stays up at least once started.
        /// </summary>
        public int MinimumDisplayTime { get; set; }
        public bool ShowingProgress { get; private set; }
        public bool Cancelled { get; private set; }

        public void StartProgress(ProgressEventArgs args)
        {
            TerminateProgress();
            Cancelled = false;
            myWindow = new Form
            {
                FormBorderStyle = FormBorderStyle.FixedDialog, ControlBox = false, ShowInTaskbar = false,
                StartPosition = FormStartPosition.CenterScreen, Width = 360, Height = 130, TopMost = true
            };
            myPrompt = new Label { Dock = DockStyle.Top, Height = 36 };
            myBar = new ProgressBar { Dock = DockStyle.Top };
            myCancel = new Button { Text = "Cancel", Dock = DockStyle.Bottom };
            myCancel.Click += (sender, e) => { Cancelled = true; myCancel.Enabled = false; };
            myWindow.Controls.AddRange(new Control[] { myCancel, myBar, myPrompt });
            if (args.UseTransition)
            {
                myWindow.Opacity = 0.85;
            }
            SetProgress(args);
            ShowingProgress = true;
            myShown.Restart();
            myWindow.Show();
            myWindow.Refresh();
        }

        public void SetProgress(ProgressEventArgs args)
        {
            if (myWindow == null)
            {
                return;
            }
            myPrompt.Text = args.Prompt;
            myCancel.Visible = args.CanCancel;
            if (args.TotalIncrement > 0)
            {
                myBar.Style = ProgressBarStyle.Continuous;
                myBar.Maximum = args.TotalIncrement;
                myBar.Value = Math.Min(Math.Max(args.CurrentIncrement, 0), args.TotalIncrement);
            }
            else
            {
                myBar.Style = ProgressBarStyle.Marquee;
            }
            myWindow.Refresh();
        }

        /// <summary>
        /// Closes the indicator once it has been up for the minimum display time.
        /// </summary>
        public void EndProgress()
        {
            if (myWindow == null || myEnding)
            {
                return;
            }
            long remaining = MinimumDisplayTime - myShown.ElapsedMilliseconds;
            if (remaining <= 0)
            {
                TerminateProgress();
                return;
            }
            myEnding = true;
            Form window = myWindow;
            Timer timer = new Timer { Interval = (int)remaining };
            timer.Tick += (sender, e) =>
            {
                timer.Dispose();
                if (myWindow == window)
                {
                    TerminateProgress();
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Closes the indicator at once.
        /// </summary>
        public void TerminateProgress()
        {
            if (myWindow != null)
            {
                myWindow.Close();
                myWindow.Dispose();
                myWindow = null;
            }
            ShowingProgress = false;
            myEnding = false;
        }
    }
}
