using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Intuit.Dalvevik.Map;

namespace Intuit.Dalvevik.Wte.Service.Reporter
{
    /// <summary>
    /// Problem reports of crashes. A crash writes its report to the outbox folder
    /// (&lt;local application data&gt;/Intuit.Dalvevik.Wte.Service/ProblemReports) at once; the next
    /// start sends the waiting reports to the problem-report web service (url configuration key
    /// "ProblemReportURL") and removes each one that arrived.
    /// </summary>
    public class ProblemReporterService
    {
        private static readonly ProblemReporterService myInstance = new ProblemReporterService();

        public static ProblemReporterService Instance
        {
            get { return myInstance; }
        }

        internal static string Outbox
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    "Intuit.Dalvevik.Wte.Service", "ProblemReports");
            }
        }

        /// <summary>
        /// Sends the reports waiting in the outbox, in the background.
        /// </summary>
        public void Initalize()
        {
            if (!Directory.Exists(Outbox))
            {
                return;
            }
            string[] reports = Directory.GetFiles(Outbox, "*.xml");
            ThreadPool.QueueUserWorkItem(state =>
            {
                foreach (string report in reports)
                {
                    try
                    {
                        ServicePost.Send("ProblemReportURL", File.ReadAllText(report));
                        File.Delete(report);
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance().Error("Problem report " + report + " not sent: " + ex.Message);
                    }
                }
            });
        }

        /// <summary>
        /// Writes the report of the exception to the outbox.
        /// </summary>
        public void ReportException(object sender, Exception exception)
        {
            Assembly program = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            XElement report = new XElement("ProblemReport",
                new XAttribute("time", DateTime.UtcNow.ToString("o")),
                new XElement("Program", program.GetName().Name),
                new XElement("Version", program.GetName().Version.ToString()),
                new XElement("OperatingSystem", Environment.OSVersion.ToString()),
                new XElement("Source", sender == null ? string.Empty : sender.GetType().FullName),
                new XElement("Exception", exception == null ? string.Empty : exception.ToString()));
            Directory.CreateDirectory(Outbox);
            string file = Path.Combine(Outbox, DateTime.UtcNow.ToString("yyyyMMddHHmmssfff") + "-" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".xml");
            report.Save(file);
            Logger.Instance().Error("Problem report written: " + file);
        }
    }
}
