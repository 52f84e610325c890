using System;
using System.Reflection;
using System.Threading;

namespace Intuit.Jalrato.Esd.WinClient.Application.UpdateService {
    /// <summary>
    /// Calls from another application domain go through a proxy to this single instance, so the
    /// plugin it holds stays in the domain that loaded it.
    /// </summary>
    public class ServiceGateway : MarshalByRefObject {

        private ServicePlugin mServicePlugin;
        private String mAssemblyName;
        private String mServicePluginTypeName;

        public override Object InitializeLifetimeService() {
            //This will give the ServiceGateway lease infitity lifetime, which means
            //that it will stay on the machine for as long as you need it for.
            return null;
        }

        public String AssemblyName 
        {
            set { this.mAssemblyName = value; }
            get { return this.mAssemblyName; }
        }

        public String ServicePluginTypeName 
        {
            set { this.mServicePluginTypeName = value; }
            get { return this.mServicePluginTypeName; }
        }

        public void Start()
        {
            if (this.mAssemblyName == null)
            {
                throw new ArgumentNullException("AssemblyName");
            }
            if (this.mServicePluginTypeName == null)
            {
                throw new ArgumentNullException("ServicePluginTypeName");
            }

            // Fifteen retries at one second each means a load that keeps failing gives up after
            // roughly sixteen attempts and fifteen seconds.
            Assembly assembly = LoadAssembly(this.mAssemblyName, 15);

            // CreateInstance uses the type's parameterless constructor; a missing type gives null,
            // and a type not deriving from ServicePlugin throws on the cast.
            mServicePlugin = (ServicePlugin)assembly.CreateInstance(this.mServicePluginTypeName);

            mServicePlugin.Start();
        }

        /// <summary>
        /// Loads the assembly specified in <see cref="mAssemblyName"/>.
        /// What this method adds that Assembly.Load(...) previous doesn't have
        /// is that it introduces retry logic if there's problem loading assemlby.
        /// This solves problem where we install updated dlls and Assembly.Load(...)
        /// fails because we replaced dll and the new library doesn't work on 
        /// regular bases.
        /// </summary>
        private Assembly LoadAssembly(String assemblyName, int retryCount) {
            int executionAttempt = 0;
            while (true)
            {
                try
                {
                    // The field is loaded, not the parameter; the parameter only appears in the
                    // timeout message.
                    Assembly assembly = Assembly.Load(mAssemblyName);
                    return assembly;
                }
                catch (Exception e) {
                    //Write exception for debug purpose.
                    Console.WriteLine(e.Message);

                    // The counter goes up before the check, so retryCount of 15 allows 16 load
                    // attempts in all.
                    executionAttempt++;

                    //Throw if number of retry is over.
                    if (executionAttempt > retryCount)
                    {
                        throw new TimeoutException("Failed to load: '" + assemblyName + "'", e);
                    }

                    //Sleep if we're going for the retry.
                    //Sleep with 1000 should be OK for 15 retries.
                    Thread.Sleep(1000); 
                }
            }
        }

        /// <summary>
        /// Safe to call before Start or after a failed Start, since the plugin field stays null
        /// then.
        /// </summary>
        public void Stop()
        {
            //If its null than it wasn't started before so we're doing nothing.
            if (mServicePlugin != null)
            {
                mServicePlugin.Stop();
            }
        }
    }
}
