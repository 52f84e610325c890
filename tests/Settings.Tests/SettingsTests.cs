/*
 * Drives the update-service settings window, MainForm, end to end. Each test sets the service
 * state file, opens the window on its own STA thread through Run, clicks and types inside the
 * Shown handler, and then checks what the window showed, the message it raised, or the lines left
 * in the service file. The static constructor points the registry path and data folder at a unique
 * temp folder through environment variables before any window exists. ClickModal copes with modal
 * windows by polling the open forms with a timer while the click blocks.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.WinClient.Application.ConfigUX;
using Xunit;

// The machine-wide update-service settings through folder 007's settings window, run as its Program runs it; WinForms, so under Xvfb.
public class SettingsTests
{
    /// <summary>
    /// The GUID makes the data folder unique to this run.
    /// </summary>
    static readonly string Data = Path.Combine(Path.GetTempPath(), "SettingsTests-" + Guid.NewGuid());
    static readonly string Service = Path.Combine(Data, "Services", "AlsaRioService.txt");

    /// <summary>
    /// A static constructor runs before the class is first used, so the variables are set before
    /// any MainForm reads them.
    /// </summary>
    static SettingsTests()
    {
        // This run's own machine registry (where GlobalSettings lives) and client data folder.
        Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Data, "registry"));
        Environment.SetEnvironmentVariable("ESD_DATA_DIR", Data);
        Directory.CreateDirectory(Path.GetDirectoryName(Service));
    }

    // Shows the window in its own message loop, lets the user act, waits until OK or Cancel ends the loop.
    static void Run(Action<MainForm> user)
    {
        // failure carries an exception from the UI thread back to the test thread;
        // Application.Exit ends the message loop so Join returns instead of waiting for OK or
        // Cancel.
        Exception failure = null;
        var thread = new Thread(() =>
        {
            var form = new MainForm();
            form.Shown += delegate
            {
                try { user(form); }
                catch (Exception ex) { failure = ex; System.Windows.Forms.Application.Exit(); }
            };
            System.Windows.Forms.Application.Run(form);
        });
        // WinForms windows need a single-threaded apartment thread.
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        // If the window is still open after 60 seconds the test fails with this message.
        Assert.True(thread.Join(TimeSpan.FromSeconds(60)), "window still open");
        if (failure != null) throw new Exception("user action failed", failure);
    }

    static T Get<T>(Form form, string name) where T : Control
    {
        // Find with true searches nested controls as well; [0] throws if no control has the name,
        // and the cast throws if it has another type.
        return (T)form.Controls.Find(name, true)[0];
    }

    static void Click(Form form, string button)
    {
        Get<Button>(form, button).PerformClick();
    }

    // Clicks a button that opens a modal window; 'answer' sees that window until it returns true, then it is closed.
    static void ClickModal(Form form, string button, Func<Form, bool> answer)
    {
        // A WinForms timer ticks on the UI thread, and a modal window runs its own message loop,
        // so ticks keep arriving while Click below is blocked.
        var timer = new System.Windows.Forms.Timer { Interval = 100 };
        timer.Tick += delegate
        {
            // The modal window is taken to be the first visible open form other than the main
            // window.
            Form modal = System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form && f.Visible);
            // answer can return false to keep polling, such as while a dialog is still filling in.
            if (modal != null && answer(modal))
            {
                timer.Stop();
                modal.Close();
            }
        };
        timer.Start();
        Click(form, button);
        // Stops the timer again in case the click returned without any window being answered.
        timer.Stop();
    }

    static string ClickForMessage(Form form, string button)
    {
        string message = null;
        ClickModal(form, button, box =>
        {
            // The message text is read through reflection from the message box's non-public
            // msgbox_text field.
            message = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
            return true;
        });
        return message;
    }

    static void SharedDownloads(Form form, string port, string address, string ttl)
    {
        // The shared download fields are on the second tab, index 1.
        Get<TabControl>(form, "tabControl1").SelectedIndex = 1;
        string[] parts = address.Split('.');
        for (int i = 0; i < 4; i++)
            Get<MaskedTextBox>(form, "udpGroupAddressPart" + (i + 1) + "MaskedTextBox").Text = parts[i];
        Get<MaskedTextBox>(form, "serverUdpPortMaskedTextBox").Text = port;
        Get<MaskedTextBox>(form, "udpTimeToLiveMaskedTextBox").Text = ttl;
    }

    static string[] Shown(Form form)
    {
        // Check boxes are reported as "True" or "False" and the other controls by their text, in
        // the order that the asserts list them.
        return new[] { "permitDiagnosticDataUploadCheckBox", "installLoggingModeComboBox", "serverLoggingModeComboBox", "serverUdpPortMaskedTextBox",
                "udpGroupAddressPart1MaskedTextBox", "udpGroupAddressPart4MaskedTextBox", "udpTimeToLiveMaskedTextBox" }
            .Select(name => Get<Control>(form, name) is CheckBox box ? box.Checked.ToString() : Get<Control>(form, name).Text).ToArray();
    }

    [Fact]
    public void SavedSettingsShowOnNextStartAndRestoreDefaultsSavesDefaults()
    {
        File.WriteAllText(Service, "Running\n");
        Run(form =>
        {
            Get<CheckBox>(form, "permitDiagnosticDataUploadCheckBox").Checked = false;
            Get<ComboBox>(form, "installLoggingModeComboBox").SelectedItem = "Verbose";
            Get<ComboBox>(form, "serverLoggingModeComboBox").SelectedItem = "Normal";
            SharedDownloads(form, "54500", "233.1.10.211", "2");
            Click(form, "okButton");
        });
        string[] shown = null;
        Run(form =>
        {
            shown = Shown(form);
            Click(form, "setDefaultsButton");
            Click(form, "okButton");
        });
        // The second window shows what the first saved: False, Verbose, Normal, port 54500,
        // address parts 1 and 4 as 233 and 211, and time to live 2.
        Assert.Equal(new[] { "False", "Verbose", "Normal", "54500", "233", "211", "2" }, shown);
        Run(form =>
        {
            shown = Shown(form);
            Click(form, "cancelButton");
        });
        // After Restore Defaults and OK, the third window shows the defaults, which differ from
        // the saved values in every field except the first address part.
        Assert.Equal(new[] { "True", "Use application settings", "Use application settings", "54434", "233", "210", "1" }, shown);
    }

    [Theory]
    [InlineData("", "233.1.10.210", "1", "Server UDP Port value must be a number")]
    [InlineData("54434", "999.1.10.210", "1", "UDP Group Address must be a valid address")]
    [InlineData("54434", "233.1.10.210", "", "Time to Live value must be a number")]
    public void OkRefusesValuesThatDoNotParse(string port, string address, string ttl, string expected)
    {
        string message = null;
        bool stillOpen = false;
        Run(form =>
        {
            SharedDownloads(form, port, address, ttl);
            message = ClickForMessage(form, "okButton");
            // Visible is read after the message box has been closed; it must still be true,
            // showing OK did not close the window after the error.
            stillOpen = form.Visible;
            Click(form, "cancelButton");
        });
        Assert.Equal(expected, message);
        Assert.True(stillOpen);
    }

    [Fact]
    public void ChangedSharedDownloadsRestartTheService()
    {
        File.WriteAllText(Service, "Running\n");
        Run(form =>
        {
            SharedDownloads(form, "54435", "233.1.10.210", "1");
            Click(form, "okButton");
        });
        // The file gains Stopped and then Running after the first Running line, a stop and a start
        // caused by the changed port.
        Assert.Equal(new[] { "Running", "Stopped", "Running" }, File.ReadAllLines(Service));
    }

    [Fact]
    public void FailedRestartTellsUserToRestartTheMachine()
    {
        // With no service file the restart fails, which is what produces the restart-the-machine
        // message.
        File.Delete(Service);
        string message = null;
        Run(form =>
        {
            SharedDownloads(form, "54434", "233.1.10.210", "4");
            message = ClickForMessage(form, "okButton");
        });
        Assert.StartsWith("Failed to restart AlsaRioService. Please restart your machine", message);
    }

    [Fact]
    public void DiscoverPeersListsPeerThatAnswersOnSavedAddressAndPort()
    {
        File.WriteAllText(Service, "Running\n");
        // Binding to port 0 lets the system pick a free loopback port, which the test then types
        // into the settings.
        using (var peer = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
        {
            string request = null;
            var answering = new Thread(() =>
            {
                IPEndPoint from = null;
                // Receive blocks until the discovery request arrives; the peer then sends its
                // six-byte name back to the sender's endpoint.
                request = Encoding.UTF8.GetString(peer.Receive(ref from));
                peer.Send(Encoding.UTF8.GetBytes("peer-1"), 6, from);
            });
            answering.Start();
            string[] peers = null;
            Run(form =>
            {
                SharedDownloads(form, ((IPEndPoint)peer.Client.LocalEndPoint).Port.ToString(), "127.0.0.1", "1");
                // Apply saves the settings without closing the window, so discovery uses the saved
                // loopback address and the peer's port.
                Click(form, "applyButton");
                Get<TabControl>(form, "tabControl1").SelectedIndex = 1;
                ClickModal(form, "mDiscoverPeersButton", dialog =>
                {
                    peers = Get<ListBox>(dialog, "peersListBox").Items.Cast<string>().ToArray();
                    // Polling goes on until a peer is listed or the status label ends with
                    // "found.", and the dialog is closed on the first true.
                    return peers.Length > 0 || Get<Label>(dialog, "statusLabel").Text.EndsWith("found.");
                });
                Click(form, "cancelButton");
            });
            // peers holds the list as it was when the dialog was closed, in the dialog's own
            // address-and-name format.
            Assert.Equal(new[] { "127.0.0.1  peer-1" }, peers);
            Assert.Equal("DISCOVER", request);
        }
    }
}
