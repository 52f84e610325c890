using System;

namespace Intuit.Jalrato.Esd.WinClient.Application.UpdateService
{
    /// <summary>
    /// Instances may be copied by serialization rather than referenced, so subclasses must keep
    /// their fields serializable.
    /// </summary>
    [Serializable] //VERY IMPORTANT
    //ABSTRACT because we want a single entity for naming, purpose, methods, etc...
    public abstract class ServicePlugin {

        private String mName;

        /// <summary>
        /// The name is stored as given; null is not rejected, so PluginName may return null.
        /// </summary>
        public ServicePlugin(String name) {
            this.mName = name;
        }

        public String PluginName {
            get {
                return this.mName;
            }
        }

        /// <summary>
        /// Called when the service is started.
        /// </summary>
        public abstract void Start();

        /// <summary>
        /// Called when the service is stopped.
        /// </summary>
        public abstract void Stop();

    }
}
