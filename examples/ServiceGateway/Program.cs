// Example host: runs a plug-in through folder 009's ServiceGateway in a separate application
// domain, as a service host does. Arguments: [plug-in assembly name] [plug-in type name] [seconds].
using System;
using System.Threading;
using Intuit.Jalrato.Esd.WinClient.Application.UpdateService;

static class Program
{
    static int Main(string[] args)
    {
        AppDomain domain = AppDomain.CreateDomain("plug-in");
        ServiceGateway gateway = (ServiceGateway)domain.CreateInstanceAndUnwrap(
            typeof(ServiceGateway).Assembly.FullName, typeof(ServiceGateway).FullName);
        gateway.AssemblyName = args.Length > 0 ? args[0] : "ServiceGatewayPlugin";
        gateway.ServicePluginTypeName = args.Length > 1 ? args[1] : "ServiceGatewayPlugin.HeartbeatPlugin";
        int seconds = args.Length > 2 ? int.Parse(args[2]) : 1;

        Console.WriteLine("host: starting {0} from {1}", gateway.ServicePluginTypeName, gateway.AssemblyName);
        try
        {
            gateway.Start();
        }
        catch (TimeoutException e)
        {
            Console.WriteLine("host: " + e.Message);
            return 1;
        }
        Thread.Sleep(seconds * 1000);
        Console.WriteLine("host: stopping");
        gateway.Stop();
        AppDomain.Unload(domain);
        return 0;
    }
}
