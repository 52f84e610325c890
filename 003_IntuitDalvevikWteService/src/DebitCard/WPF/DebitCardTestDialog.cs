/*
 * A debug window that drives the debit card service by hand. Each button runs one service call,
 * then shows the shared service's Results and TransactionID, so the output always reflects the
 * call that button just made. The transaction id box and the entry lines are read fresh on every
 * click.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Wte.Service.DebitCard.WPF
{
    /// <summary>
    /// The debug dialog of the debit card service: ping, a test card setup and a test void (with
    /// the transaction id typed in and "key=value" lines), and what the service answered.
    /// </summary>
    public class DebitCardTestDialog : Window
    {
        private readonly TextBox myTransaction = new TextBox { Margin = new Thickness(4) };
        private readonly TextBox myEntries = new TextBox { Margin = new Thickness(4), Height = 80, AcceptsReturn = true };
        private readonly TextBox myResults = new TextBox { Margin = new Thickness(4), IsReadOnly = true, TextWrapping = TextWrapping.Wrap };

        public DebitCardTestDialog()
        {
            Title = "Debit card test";
            Width = 480;
            Height = 420;
            DebitCardService service = DebitCardService.Instance;
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal };
            buttons.Children.Add(Command("Ping", () => service.PingCheck()));
            // TextBox.Text is never null, so the typed text is sent as the transaction id even
            // when it is empty. The service only makes a new id when it gets null.
            buttons.Children.Add(Command("New card setup", () => service.PrepaidCardNewCardSetup_Test(myTransaction.Text, Entries)));
            // For a void, the same box holds the id of the original sale, not a new transaction
            // id.
            buttons.Children.Add(Command("Void sale", () => service.PrepaidCardVoidSalesTransaction_Test(myTransaction.Text, Entries)));
            buttons.Children.Add(Command("Close", Close));
            StackPanel form = new StackPanel();
            form.Children.Add(new Label { Content = "Transaction id" });
            form.Children.Add(myTransaction);
            form.Children.Add(new Label { Content = "Entries (key=value, one a line)" });
            form.Children.Add(myEntries);
            form.Children.Add(buttons);
            DockPanel.SetDock(form, Dock.Top);
            DockPanel panel = new DockPanel();
            panel.Children.Add(form);
            panel.Children.Add(myResults);
            Content = panel;
        }

        private IList<string> Entries
        {
            // Splitting on both CR and LF and dropping empty entries turns "a=1\r\nb=2\r\n" into
            // exactly two entries, "a=1" and "b=2". Blank lines never become entries.
            get { return myEntries.Text.Split(new[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries); }
        }

        private Button Command(string text, System.Action action)
        {
            Button button = new Button { Content = text, Margin = new Thickness(4) };
            button.Click += delegate
            {
                action();
                // This is read after the action returns. After a failed call, Results holds the
                // exception message and the id is empty.
                myResults.Text = DebitCardService.Instance.Results + "\nTransaction id: " + DebitCardService.Instance.TransactionID;
            };
            return button;
        }
    }
}
