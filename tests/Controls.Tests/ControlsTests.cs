/*
 * Drives the picker controls through their public child controls. Names with ids are added, the
 * control is populated, text is typed into its search box, and the resulting id and status label
 * are read back. One test polls the open forms on a timer to answer the modal not-found dialog,
 * because the call that shows it does not return until the dialog closes. The last test checks
 * that the external content host docks a managed control.
 */
using System.Linq;
using System.Windows.Forms;
using Intuit.Dalvevik.Wte.InterviewControlLibrary;
using Xunit;

// Folder 002's picker controls; WinForms, so run under Xvfb.
public class ControlsTests
{
    static FiSearchBox SearchBox()
    {
        var box = new FiSearchBox();
        box.AddFiInfo("First National Bank", "101");
        box.AddFiInfo("Harbor Credit Union", "102");
        // Populating comes after every AddFiInfo call, so the searches below see all the entries.
        box.PopulateSearchBox();
        return box;
    }

    [Fact]
    public void SearchBoxGivesIdOfExactName()
    {
        var box = SearchBox();
        // Only the exact full name yields an id.
        box.SearchBox.Text = "Harbor Credit Union";
        Assert.Equal("102", box.GetFiKey());
        Assert.Equal("", box.NotFoundLabel.Text);
    }

    [Theory]
    [InlineData("first nat", "")]
    [InlineData("Zeta Bank", "No match found.")]
    [InlineData("", "")]
    public void SearchBoxGivesNoIdOtherwiseAndFlagsUnknownNames(string typed, string message)
    {
        var box = SearchBox();
        box.SearchBox.Text = typed;
        Assert.Equal("", box.GetFiKey());
        Assert.Equal(message, box.NotFoundLabel.Text);
    }

    [Fact]
    public void ListBoxFiltersAsYouTypeAndGivesIdOfPickedName()
    {
        var list = new FiSearchListBox();
        list.AddFiInfo("First National Bank", "101");
        list.AddFiInfo("Harbor Credit Union", "102");
        list.AddFiInfo("Summit Savings Bank", "103");
        list.PopulateListBox();

        // Matching ignores case and looks for the text anywhere in a name: "BANK" keeps the two
        // bank names in the order they were added. Index 1 of that filtered list is therefore the
        // third entry, id 103.
        list.SearchBox.Text = "BANK";
        Assert.Equal(new object[] { "First National Bank", "Summit Savings Bank" }, list.FiListBox.Items.Cast<object>());
        list.FiListBox.SelectedIndex = 1;
        Assert.Equal("103", list.SelectedFiValue);

        list.SearchBox.Text = "Zeta";
        // With no match, the list shows only the message and selection is turned off, so
        // SelectedFiValue is empty.
        Assert.Equal(new object[] { "No match found." }, list.FiListBox.Items.Cast<object>());
        Assert.Equal(SelectionMode.None, list.FiListBox.SelectionMode);
        Assert.Equal("", list.SelectedFiValue);
    }

    [Fact]
    public void NotFoundDialogReturnsTypedName()
    {
        var box = SearchBox();
        string[] labels = null;
        // A WinForms Timer ticks from the message loop, which the modal dialog keeps pumping while
        // GetNotFoundFiName waits for it.
        var timer = new Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            foreach (Form open in Application.OpenForms)
            {
                var dialog = open as FiNotFound;
                if (dialog == null) continue;
                timer.Stop();
                // The array holds two entries, for the link labels whose text is asserted
                // non-empty below.
                labels = new string[2];
                int i = 0;
                foreach (Control c in dialog.Controls)
                {
                    if (c is LinkLabel) labels[i++] = c.Text;
                    if (c is TextBox) c.Text = "Corner Bank";
                }
                // Every button on the dialog is clicked to dismiss it, after which
                // GetNotFoundFiName returns the text typed into its box.
                foreach (Control c in dialog.Controls) if (c is Button) ((Button)c).PerformClick();
                return;
            }
        };
        timer.Start();

        Assert.Equal("Corner Bank", box.GetNotFoundFiName());
        Assert.All(labels, text => Assert.False(string.IsNullOrEmpty(text)));
    }

    [Fact]
    public void ExternalContentControlHostsControlFilled()
    {
        var host = new ExternalContentControl();
        var hosted = new UserControl { Size = new System.Drawing.Size(300, 200) };
        // The host becomes the control's parent, fills it into its area and takes on its size.
        host.SetMangedControl(hosted);
        Assert.Same(host, hosted.Parent);
        Assert.Equal(DockStyle.Fill, hosted.Dock);
        Assert.Equal(hosted.Size, host.Size);
    }
}
