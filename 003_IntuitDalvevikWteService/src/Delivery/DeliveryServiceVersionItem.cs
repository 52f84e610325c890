/*
 * Holds one module name and its version string as a mutable pair; the constructor fills both and
 * the properties can change them later.
 */
namespace Intuit.Dalvevik.Wte.Service.Delivery
{
    public class DeliveryServiceVersionItem
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DeliveryServiceVersionItem(string moduleName, string version)
        {
            myModuleName = moduleName;
            myModuleVersion = version;
        }

        public string ModuleName
        {
            get { return myModuleName; }
            set { myModuleName = value; }
        }
        /// <summary>
        /// The only constructor overwrites this default, so a null argument leaves the name null
        /// rather than empty.
        /// </summary>
        private string myModuleName = "";

        public string ModuleVersion
        {
            get { return myModuleVersion; }
            set { myModuleVersion = value; }
        }
        private string myModuleVersion = "";
    }
}
