using System;
using System.Windows.Threading;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;

namespace TurboTax
{
    /// <summary>
    /// What App gets from WPF's Application (not loadable under Mono), as members that do nothing,
    /// and a Main: "start" runs the logger set-up of a start and prints whether it logs verbosely
    /// (and opens the live community); "crash" starts so, then goes down through the program's
    /// unhandled-exception handler with an exception whose message is the second argument.
    /// </summary>
    public partial class App
    {
        public event DispatcherUnhandledExceptionEventHandler DispatcherUnhandledException
        {
            add { }
            remove { }
        }

        public System.Windows.Window MainWindow
        {
            set { }
        }

        public void Shutdown()
        {
        }

        public static void Main(string[] args)
        {
            InitializeLogger();
            if (args[0] == "start")
            {
                SideBarStatePersistence.LiveCommunityVisible = true;
                Console.WriteLine(Logger.Instance().IsTraceEnabled() ? "verbose" : "normal");
                return;
            }
            UniversalUnhandledExpectionHandler(null, new InvalidOperationException(args[1]));
        }
    }
}
