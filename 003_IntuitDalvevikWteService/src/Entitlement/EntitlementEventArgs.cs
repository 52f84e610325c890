using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    /// <summary>
    /// Event arguments for entitlement
    /// </summary>
    public class EntitlementEventArgs : EventArgs
    {
        /// <summary>
        /// Backing store for states to use State(s) property
        /// </summary>
        private IList<KeyValueMap> myStateMapList;

        /// <summary>
        /// Constructor for event arguments
        /// </summary>
        public EntitlementEventArgs()
        {
            // Starts as an empty list so handlers can add mappings without a null check; the
            // setter can still replace it with null.
            myStateMapList = new List<KeyValueMap>();
        }

        /// <summary>
        /// Gets or sets state mapping from user's return to product states
        /// </summary>
        public IList<KeyValueMap> StateMapList
        {
            get { return myStateMapList; }
            set { myStateMapList = value; }
        }
    }
}
