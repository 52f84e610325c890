// Stands in for Windows service control (System.ServiceProcess.ServiceController); no Windows
// services run here. A service is the file "Services/<name>.txt" under the client's data folder,
// one status per line, the last line being the current one; with no file the service is not
// installed. Stop and Start append the new status.
using System.IO;
using Intuit.Jalrato.Esd.Client.Common.Utilities;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus { Stopped = 1, Running = 4 }

    public class ServiceController
    {
        private readonly string mServiceName;

        public ServiceController(string name)
        {
            mServiceName = name;
        }

        private string StatusFile
        {
            get { return Path.Combine(Path.Combine(ClientDirectoryUtilities.GetDataDirectory(), "Services"), mServiceName + ".txt"); }
        }

        public ServiceControllerStatus Status
        {
            get
            {
                if (!File.Exists(StatusFile))
                    throw new InvalidOperationException("Service " + mServiceName + " was not found on computer '.'.");
                string[] lines = File.ReadAllLines(StatusFile);
                return (ServiceControllerStatus)Enum.Parse(typeof(ServiceControllerStatus), lines[lines.Length - 1]);
            }
        }

        public void Stop()
        {
            Control(ServiceControllerStatus.Running, ServiceControllerStatus.Stopped, "stop");
        }

        public void Start()
        {
            Control(ServiceControllerStatus.Stopped, ServiceControllerStatus.Running, "start");
        }

        private void Control(ServiceControllerStatus from, ServiceControllerStatus to, string verb)
        {
            if (Status != from)
                throw new InvalidOperationException("Cannot " + verb + " " + mServiceName + " service on computer '.'.");
            File.AppendAllText(StatusFile, to + Environment.NewLine);
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            DateTime end = DateTime.UtcNow + timeout;
            while (Status != desiredStatus)
            {
                if (DateTime.UtcNow >= end)
                    throw new System.TimeoutException("Time out has expired and the operation has not been completed.");
                System.Threading.Thread.Sleep(250);
            }
        }
    }
}
