/*
 * Wraps a list of module version pairs. The constructor starts it empty, and the setter accepts
 * any IList, including null, which the getter then returns as is.
 */
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Delivery
{
    public class DeliveryServiceVersionList
    {
        private IList<DeliveryServiceVersionItem> myVersionList;

        /// <summary>
        /// Constructor
        /// </summary>
        public DeliveryServiceVersionList()
        {
            myVersionList = new List<DeliveryServiceVersionItem>();
        }
        public IList<DeliveryServiceVersionItem> VersionList
        {
            get { return myVersionList; }
            set {myVersionList = value;}
        }
    }
}
