/*
 * Serializable record of the current position in the tax data: the active group copy and container
 * copy addresses as strings, and the form line and element addresses as integers.
 */
using System;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    [Serializable()]
    public class ActiveGroupContext
    {
        /// <summary>
        /// Currently selected group copy
        /// </summary>
        public string ActiveGroupCopyAddress
        {
            get { return this.myActiveGroupCopyAddress; }
            set { this.myActiveGroupCopyAddress = value; }
        }
        private string myActiveGroupCopyAddress;

        /// <summary>
        /// Currently selected container copy
        /// </summary>
        public string ActiveContainerCopyAddress
        {
            get { return this.myActiveContainerCopyAdress; }
            set { this.myActiveContainerCopyAdress = value; }
        }
        private string myActiveContainerCopyAdress;

        /// <summary>
        /// form line address
        /// </summary>
        public int ActiveFormLineAddress
        {
            get { return this.myActiveFormLineAddress; }
            set { this.myActiveFormLineAddress = value; }
        }
        /// <summary>
        /// Integer addresses default to 0 and string addresses to null, so a form line address of 0
        /// reads the same as one never set.
        /// </summary>
        private int myActiveFormLineAddress;

        /// <summary>
        /// element address
        /// </summary>
        public int ActiveElementAddress
        {
            get { return this.myActiveElementAddress; }
            set { this.myActiveElementAddress = value; }
        }
        private int myActiveElementAddress;
    }
}
