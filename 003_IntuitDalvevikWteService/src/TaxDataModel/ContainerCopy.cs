using System;


namespace Intuit.Dalvevik.Wte.Service.TaxDataModel {
	/// <summary>
	/// Describes the Container instance state in the Tax Data Model. Contained by an instance of a <see cref="TdmRuntime"/>
	/// class, a ContainerCopy optionally computed on, and their values referenced by a calling provider. ContainerState instances
	/// are commonly parented to GroupState instances, as can be seen by the persitence mechanism (which on writes the group and
	/// container nodes of the active DOM to XML), but the exact nature of a group to container structure of instances is specifically
	/// undefined, and only described by the set of <see cref="ContainerTemplate"/>s. Because a GroupTemplate may set the list of ContainerTemplates
	/// instead. Therefore the logical parent of any instance (<see cref="GroupCopy"/> or <see cref="ContainerCopy"/>) is left to the instance assembly process.
	/// </summary>
	public class ContainerCopy {
		/// <summary>
		/// The state flags all start false and take no part in equality.
		/// </summary>
		private bool myUsed = false;
		private bool myDone = false;
		private bool myPartOfReturn = false;
		private bool myHidden = false;
		private string myAddress = string.Empty;
		private string myShortName = string.Empty;
		private string myLongName = string.Empty;	
		private string myRuntime = string.Empty;

        #region Construction
        public ContainerCopy() {
        }

        /// <summary>
        /// Throws if runtime is null.
        /// </summary>
        public ContainerCopy(TdmRuntime runtime, string address)
            : this(runtime.Id, address) {
        }

        public ContainerCopy(string runtimeId, string address)
            : this() {
            myAddress = address;
            myRuntime = runtimeId;
        }
        #endregion

        #region Properties
        public string Address {
            get { return myAddress; } 
			set {myAddress = value;}
		}
		public string ShortName {
			get {return myShortName;} 
			set {myShortName = value;}
		}
		public string LongName {
			get {return myLongName;} 
			set {myLongName = value;}
		}
        public bool Used {
            get { return myUsed; } 
            set { myUsed = value; }
        }
        public bool Done {
            get { return myDone; } 
            set { myDone = value; }
        }
        public bool PartOfReturn {
            get { return myPartOfReturn; } 
            set { myPartOfReturn = value; }
        }
        public string RuntimeId {
            get { return myRuntime; } 
            set { myRuntime = value; }
        }
        public bool Hidden {
            get { return myHidden; } 
            set { myHidden = value; }
        }
        #endregion

        #region Overrides
		/// <summary>
		/// Identity is Address plus RuntimeId. Names and flags are ignored.
		/// </summary>
		public override bool Equals(object obj) {
			// if the object being compared is null, then the two objects cannot be the same.
			if (obj == null)
				return false;
			// if the object being compared is of a different type (this should always be a ContainerCopy), then the objects are different
			if (obj.GetType() != typeof(ContainerCopy))
				return false;

			// Get access to the object.
			ContainerCopy compareObj = obj as ContainerCopy;

			// compare the unique strings
			return myAddress.Equals(compareObj.myAddress) && myRuntime.Equals(compareObj.myRuntime);
		}
		/// <summary>
		/// Consistent with Equals. A null Address or RuntimeId set through a property makes this
		/// throw.
		/// </summary>
		public override int GetHashCode() {
			return myAddress.GetHashCode() + myRuntime.GetHashCode();
		}

        /// <summary>
        /// Null-safe. null == null is true.
        /// </summary>
        public static bool operator ==(ContainerCopy obj1, ContainerCopy obj2) {
            // if obj1 is null then if obj2 is null return a 'true' or else 'false' (null == null returns true)
            // else, return the result of the Equals() method.
            if (!ReferenceEquals(obj1, null)) return obj1.Equals(obj2);
            return ReferenceEquals(obj2, null);
		}

        public static bool operator !=(ContainerCopy obj1, ContainerCopy obj2) {
            // if obj1 is null then if obj2 is null return a 'false' or else 'true' (null != null returns false)
            // else, return the result of the Equals() method. (false != false returns false)
            if (!ReferenceEquals(obj1, null)) return !obj1.Equals(obj2);
            return !ReferenceEquals(obj2, null);
		}
        #endregion
	}
}
