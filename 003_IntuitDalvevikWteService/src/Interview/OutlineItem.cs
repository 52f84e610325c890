using System;
using System.Collections.Generic;
using System.Collections;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>
    /// Serializable; every field, including the signature bytes, is carried along when serialized.
    /// </summary>
    [Serializable()]
    public class OutlineItem
    {
        /// <summary>
        /// category this outline item belongs to
        /// </summary>
        public string CategoryName
        {
            get { return myCategoryname; }
            set { myCategoryname = value; }
        }
        private string myCategoryname;

        /// <summary>
        /// true if this item is disabled
        /// </summary>
        public bool ActiveState
        {
            get { return myActiveState; }
            set { myActiveState = value; }
        }
        private bool myActiveState;

        /// <summary>
        /// true if this item has been marked as done
        /// </summary>
        public bool MarkedAsDone
        {
            get { return myMarkedAsDone; }
            set { myMarkedAsDone = value; }
        }
        private bool myMarkedAsDone;

        /// <summary>
        /// description
        /// </summary>
        public string Description
        {
            get { return myDescription; }
            set { myDescription = value; }
        }
        private string myDescription;
        
        /// <summary>
        /// true if this is the current item indictaing the current visiting state
        /// </summary>
        public bool CurrentItem
        {
            get { return myCurrentItem; }
            set { myCurrentItem = value; }
        }
        private bool myCurrentItem;

        /// <summary>
        /// true if this item is visually represent a category
        /// </summary>
        public bool IsCategory
        {
            get { return myIsCategory; }
            set { myIsCategory = value; }
        }
        private bool myIsCategory = false;

        /// <summary>
        /// the visual depth of the item in the tree
        /// </summary>
        public int VisualDepth
        {
            get { return myVisualDepth; }
            set { myVisualDepth = value; }
        }
        private int myVisualDepth = 0;
        
        /// <summary>
        /// index of the item within the UDM
        /// </summary>
        public int Index
        {
            get { return myIndex; }
            set { myIndex = value; }
        }
        private int myIndex;
        
        /// <summary>
        /// identifier for this item in the UDM
        /// </summary>
        public string Identifier
        {
            get { return myIdentifier; }
            set { myIdentifier = value; }
        }
        private string myIdentifier;

        /// <summary>
        /// Stores the array reference itself, so later changes to the caller's array show through
        /// Signature.
        /// </summary>
        public void SetSignature(byte[] sig)
        {
            mySig = sig;
        }

        /// <summary>
        /// Null until SetSignature is called; a byte array exposed as ICollection still rejects Add
        /// and Remove.
        /// </summary>
        public ICollection<byte> Signature
        {
            get
            {
                return mySig;
            }
        }

        private byte[] mySig = null;

    }
}
