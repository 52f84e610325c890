using System;


namespace Intuit.Dalvevik.Wte.Service.TaxDataModel {
	/// <summary>
	/// TdmRuntime contains no functionality, other than that contained in element <see cref="GroupTemplate"/>.
	/// </summary>
	public class TdmRuntime {

        /// <summary>
        /// Id starts empty but the constructor sets it. A null id makes Equals and GetHashCode
        /// throw.
        /// </summary>
        private string myId = string.Empty;
        private string myTaxYear = string.Empty;

        #region Properties
        public string Id {
            get { return myId; }
            set { myId = value; }
        }

        public string TaxYear {
            get { return myTaxYear; }
            set { myTaxYear = value; }
        }
        #endregion

        public TdmRuntime(string id) {
            Id = id;
        }

        #region Overrides
        /// <summary>
        /// Identity is the Id alone and TaxYear is ignored. The exact type check means subclasses
        /// never compare equal.
        /// </summary>
        public override bool Equals(object obj) {
            // if the object being compared is null, then the two objects cannot be the same.
            if (obj == null)
                return false;

            // if the object being compared is of a different type (this should always be a TdmRuntime), then the objects are different
            if (obj.GetType() != typeof(TdmRuntime))
                return false;

            // convert to a 'TdmRuntime'
            TdmRuntime compareObj = obj as TdmRuntime;

            // compare the unique strings
            return myId.Equals(compareObj.myId);
        }
        /// <summary>
        /// This matches Equals by hashing only Id. Changing Id while the object sits in a hash set
        /// or dictionary key will lose it.
        /// </summary>
        public override int GetHashCode() {
            return myId.GetHashCode();
        }
        /// <summary>
        /// Null is handled on both sides, so null == null is true without calling Equals.
        /// </summary>
        public static bool operator ==(TdmRuntime obj1, TdmRuntime obj2) {
            // if obj1 is null then if obj2 is null return a 'true' or else 'false' (null == null returns true)
            // else, return the result of the Equals() method.
            if (!ReferenceEquals(obj1, null)) return obj1.Equals(obj2);
            return ReferenceEquals(obj2, null);
        }
        public static bool operator !=(TdmRuntime obj1, TdmRuntime obj2) {
            // if obj1 is null then if obj2 is null return a 'false' or else 'true' (null != null returns false)
            // else, return the result of the Equals() method. (false != false returns false)
            if (!ReferenceEquals(obj1, null)) return !obj1.Equals(obj2);
            return !ReferenceEquals(obj2, null);
        }
        #endregion
    }
}
