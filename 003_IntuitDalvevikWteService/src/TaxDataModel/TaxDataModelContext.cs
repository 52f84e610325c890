/*
 * Defines the base request data shared by tax data model calls, which is a runtime id plus
 * credentials, and a small options object for runtime creation whose only setting is a debug trace
 * flag.
 */
using Intuit.Dalvevik.Wte.Service.Authentication;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    //tax return projects can be created in various scenerios, this class helps
    //distinguish the differences in creating the new projects
    public class CreateRuntimeContext
    {
        public CreateRuntimeContext(bool showDebugTrace)
        {
            ShowDebugTrace = showDebugTrace;
        }

        /// <summary>
        /// Defaults to no debug trace.
        /// </summary>
        public CreateRuntimeContext()
            : this(false)
        {
        }

        public bool ShowDebugTrace { get; set; }
    }

    public class TaxDataModelContext
    {
        /// <summary>
        /// Leaves RuntimeId null, so derived contexts that use this constructor must assign
        /// RuntimeId themselves.
        /// </summary>
        protected TaxDataModelContext()
        {
        }

        public TaxDataModelContext(TdmRuntime runtime) : this(runtime.Id)
        {
        }

        public TaxDataModelContext(string runtimeId)
        {
            RuntimeId = runtimeId;
        }

        private string myRuntime;
        public string RuntimeId
        {
            get { return myRuntime; }
            set { myRuntime = value; }
        }

        /// <summary>
        /// Each context gets its own new credentials object unless one is assigned.
        /// </summary>
        private AuthenticationCredentialsData myCredentials = new AuthenticationCredentialsData();
        public AuthenticationCredentialsData Credentials
        {
            get { return myCredentials; }
            set { myCredentials = value; }
        }
    }
}
