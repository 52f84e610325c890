/*
 * Identifies a tax return project by its ID and runtime ID, which alone decide equality and the
 * hash code, so instances can serve as hash table keys. Name, persistence name and dirty flag ride
 * along without affecting identity.
 */
using System;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    public class TaxReturnProject
    {
        private bool myDirty = false;
        private string myId = string.Empty;
        private string myRuntime = string.Empty;
        private string myPersistenceName = string.Empty;
        private string myName = string.Empty;

        private TaxReturnProject()
        {
        }

        /// <summary>
        /// Reads runtime.Id, so a null runtime throws NullReferenceException before any field is
        /// set.
        /// </summary>
        public TaxReturnProject(TdmRuntime runtime, string id)
            : this(runtime.Id, id)
        {
        }

        public TaxReturnProject(string runtimeId, string id)
            : this()
        {
            this.myRuntime = runtimeId;
            this.myId = id;
            this.myPersistenceName = string.Empty;
        }

        public string Id
        {
            get { return this.myId; }
            set { this.myId = value; }
        }

        public string RuntimeId
        {
            get { return this.myRuntime; }
            set { this.myRuntime = value; }
        }

        public string PersistenceName
        {
            get { return this.myPersistenceName; }
            set { this.myPersistenceName = value; }
        }

        public bool Dirty
        {
            get { return this.myDirty; }
            set { this.myDirty = value; }
        }

        public string Name
        {
            get { return this.myName; }
            set { this.myName = value; }
        }
        #region object overrides
        /// <summary>
        /// override to allow hashtable to work.
        /// </summary>
        /// <param name="obj">obj to compare</param>
        public override bool Equals(object obj)
        {
            if (null == obj)
            {
                return false;
            }
            // Exact type check, so an instance of a derived type never equals a TaxReturnProject.
            if (obj.GetType() != typeof(TaxReturnProject))
            {
                return false;
            }
            TaxReturnProject tdm = obj as TaxReturnProject;
            // Ordinal string comparison of both keys; a null ID or runtime ID on this instance
            // throws here.
            return (this.myId.Equals(tdm.myId) && this.myRuntime.Equals(tdm.myRuntime));
        }

        public override int GetHashCode()
        {
            // Sums the two hashes, wrapping on overflow in the default unchecked context. Changing
            // Id or RuntimeId while the object is a hash table key changes its hash, and lookups
            // then miss the entry.
            return this.myId.GetHashCode() + this.myRuntime.GetHashCode();
        }

        public static bool operator ==(TaxReturnProject obj1, TaxReturnProject obj2)
        {
            // The casts to object compare references, which keeps these checks from calling the
            // overloaded operator again.
            if ((object)obj1 != null)
            {
                return obj1.Equals(obj2);
            }

            if ((object)obj2 != null)
            {
                return false;
            }

            // Both sides are null, so they count as equal.
            return true;
        }

        public static bool operator !=(TaxReturnProject obj1, TaxReturnProject obj2)
        {
            if ((object)obj1 != null)
            {
                return !obj1.Equals(obj2);
            }

            if ((object)obj2 != null)
            {
                return true;
            }

            return false;
        }
        #endregion
    }
}
