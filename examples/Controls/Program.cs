// Example: FiSearchBox, FiSearchListBox and ExternalContentControl filled with a few institutions.
// Interactive: type a name and press Enter in the top box (prints its id), pick one in the list
// (prints its id), or click the link to open the not-found dialog (prints the typed name).
// "--demo" does the same by code and exits.
using System;
using System.Drawing;
using System.Windows.Forms;
using Intuit.Dalvevik.Wte.InterviewControlLibrary;

static class Program
{
    static readonly string[,] Institutions =
    {
        { "First National Bank", "101" }, { "Harbor Credit Union", "102" },
        { "Summit Savings Bank", "103" }, { "Valley Trust", "104" },
    };

    [STAThread]
    static void Main(string[] args)
    {
        var form = new Form { Text = "Institution picker", ClientSize = new Size(1120, 480) };
        var searchBox = new FiSearchBox { Location = new Point(0, 0) };
        var listBox = new FiSearchListBox { Location = new Point(0, 140) };
        var host = new ExternalContentControl { Location = new Point(640, 0) };
        for (int i = 0; i < Institutions.GetLength(0); i++)
        {
            searchBox.AddFiInfo(Institutions[i, 0], Institutions[i, 1]);
            listBox.AddFiInfo(Institutions[i, 0], Institutions[i, 1]);
        }
        searchBox.PopulateSearchBox();
        listBox.PopulateListBox();
        var hosted = new UserControl { Size = new Size(460, 120) };
        hosted.Controls.Add(new Label { Text = "A control hosted by ExternalContentControl", AutoSize = true, Location = new Point(10, 10) });
        host.SetMangedControl(hosted);
        form.Controls.AddRange(new Control[] { searchBox, listBox, host });

        searchBox.SearchBox.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) Console.WriteLine("picked id: \"" + searchBox.GetFiKey() + "\" " + searchBox.NotFoundLabel.Text); };
        listBox.FiListBox.SelectedValueChanged += (s, e) => Console.WriteLine("picked id: \"" + listBox.SelectedFiValue + "\" (" + listBox.SelectedFiName + ")");
        searchBox.FiNameLink.LinkClicked += (s, e) => Console.WriteLine("not-found name: \"" + searchBox.GetNotFoundFiName() + "\"");
        if (Array.IndexOf(args, "--demo") >= 0)
        {
            form.Shown += (s, e) => Demo(form, searchBox, listBox, host);
        }
        System.Windows.Forms.Application.Run(form);
    }

    // Types into the controls by code and prints what they give, then closes the window.
    static void Demo(Form form, FiSearchBox searchBox, FiSearchListBox listBox, ExternalContentControl host)
    {
        foreach (string name in new[] { "Harbor Credit Union", "Summit", "Zeta Bank" })
        {
            searchBox.SearchBox.Text = name;
            Console.WriteLine("search box \"" + name + "\": id \"" + searchBox.GetFiKey() + "\" " + searchBox.NotFoundLabel.Text);
        }
        listBox.SearchBox.Text = "bank";
        Console.WriteLine("list filtered by \"bank\": " + listBox.FiListBox.Items.Count + " items");
        listBox.FiListBox.SelectedIndex = 1;
        Console.WriteLine("hosted controls: " + host.Controls.Count);

        // Fills in the not-found dialog once it is open and presses its Submit button.
        var timer = new Timer { Interval = 200 };
        timer.Tick += (s, e) =>
        {
            foreach (Form open in System.Windows.Forms.Application.OpenForms)
            {
                var dialog = open as FiNotFound;
                if (dialog == null) continue;
                timer.Stop();
                dialog.FiName.Text = "Corner Bank";
                foreach (Control c in dialog.Controls) if (c is Button) ((Button)c).PerformClick();
                return;
            }
        };
        timer.Start();
        Console.WriteLine("not-found name: \"" + searchBox.GetNotFoundFiName() + "\"");
        form.Close();
    }
}
