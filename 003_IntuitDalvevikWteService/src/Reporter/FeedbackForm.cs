/*
 * Builds the feedback dialog: a 1–5 rating spinner across the top, a comment box filling the
 * middle, and Send, Cancel and a status label along the bottom. Send turns the start context,
 * rating and comment into a Feedback XML element and adds a Help child when the context has help
 * data. It then posts the element synchronously through ServicePost.Send. When that returns,
 * mySent is set and the dialog closes with OK. When it throws, the error is logged, the status
 * label explains it, and the dialog stays open for another try. Result reads mySent afterwards, so
 * it is false after Cancel or after failed sends only.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Linq;
using Intuit.Dalvevik.Map;

namespace Intuit.Dalvevik.Wte.Service.Reporter
{
    /// <summary>
    /// Asks the user to rate the help or the program (1 to 5) and to comment, and sends the answer
    /// with where the request started to the feedback web service (url configuration key
    /// "FeedbackURL"). Result() tells whether the feedback was sent.
    /// </summary>
    public class FeedbackForm : Form, IFeedbackForm
    {
        private readonly FeedbackEventArgs myContext;
        /// <summary>
        /// The spinner holds the rating in the range 1 to 5 and starts at 3. Its decimal Value is
        /// cast to int when sent.
        /// </summary>
        private readonly NumericUpDown myRating = new NumericUpDown { Minimum = 1, Maximum = 5, Value = 3, Width = 50 };
        private readonly TextBox myComment = new TextBox { Multiline = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical };
        private readonly Label myStatus = new Label { Dock = DockStyle.Fill, ForeColor = Color.DarkRed };
        private bool mySent;

        /// <summary>
        /// A null context counts as feedback started from the help.
        /// </summary>
        public FeedbackForm(FeedbackEventArgs context)
        {
            myContext = context ?? new FeedbackEventArgs(FeedbackEventArgs.FeedbackStartContext.Help);
            Text = "Send Feedback";
            Size = new Size(420, 320);
            StartPosition = FormStartPosition.CenterParent;
            // One chained assignment sets all three flags to false.
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;

            FlowLayoutPanel top = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 32 };
            top.Controls.Add(new Label { Text = "How helpful was this (1 = not at all, 5 = very)?", AutoSize = true, Margin = new Padding(3, 6, 3, 0) });
            top.Controls.Add(myRating);
            Button send = new Button { Text = "Send" };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            send.Click += OnSend;
            // Right-to-left flow puts the first control added, Cancel, at the right edge, with
            // Send and then the status label to its left.
            FlowLayoutPanel bottom = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
            bottom.Controls.Add(cancel);
            bottom.Controls.Add(send);
            bottom.Controls.Add(myStatus);
            // The Fill comment box is added before the docked panels so that it docks last and
            // takes only the space between them. Adding it after them would let it dock first and
            // sit under the panels.
            Controls.Add(myComment);
            Controls.Add(top);
            Controls.Add(bottom);
            AcceptButton = send;
            CancelButton = cancel;
        }

        public bool Result()
        {
            return mySent;
        }

        private void OnSend(object sender, EventArgs e)
        {
            // For example, a rating of 4 started from the help gives a rating attribute of "4" and
            // a context attribute of the enum's name "Help".
            XElement feedback = new XElement("Feedback",
                new XAttribute("context", myContext.StartContext.ToString()),
                new XAttribute("rating", (int)myRating.Value),
                new XElement("Comment", myComment.Text));
            // The Help element is added only when help details exist. Feedback started elsewhere
            // carries just context, rating and comment.
            if (myContext.HelpContext != null)
            {
                feedback.Add(new XElement("Help",
                    new XAttribute("screenId", myContext.HelpContext.HelpScreenId),
                    new XAttribute("screenType", myContext.HelpContext.ScreenType),
                    new XAttribute("search", myContext.HelpContext.HelpSearchString)));
            }
            try
            {
                // Send blocks the UI thread until the reply arrives or the request times out, so
                // the wait cursor shows the form is busy.
                Cursor = Cursors.WaitCursor;
                ServicePost.Send("FeedbackURL", feedback.ToString());
                // Success means only that Send returned without throwing; the reply text is not
                // checked.
                mySent = true;
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("Feedback not sent: " + ex.Message);
                myStatus.Text = "Not sent: the feedback service cannot be reached.";
            }
            finally
            {
                // Runs on success and on failure, so the cursor is never left as the wait cursor.
                Cursor = Cursors.Default;
            }
        }
    }
}
