/*
 * Entry point runs the main form's message loop on an STA thread.
 */
using System;

namespace Intuit.Jalrato.Esd.WinClient.Application.ConfigUX
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            System.Windows.Forms.Application.Run(new MainForm());
        }
    }
}
