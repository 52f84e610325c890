using System;
using System.Collections.Generic;


namespace Intuit.Dalvevik.Wte.Service.TaxDataModel {
	/// <summary>
	/// Describes the Group (this is a container) instance state in the Tax Data Model. Contained by an instance of a <see cref="TdmRuntime"/>
	/// class, a GroupState optionally does calculation or calculations. Group instances, and thus GroupStates, are containment
	/// pearents to <see cref="ContainerCopy"/> classes in many cases, but the exact nature of a group to container structure of instances
	/// is specifically undefined, and only described by the set of GroupTemplates and ContainerTemplates. Because a GroupTemplate
	/// may set the list of ContainerTemplates instead. Therefore the logical parent of any instance (GroupState or ContainerState) is left
	/// to the instance assembly process.
	/// </summary>
	public class GroupCopy {
		/// <summary>
		/// Null means a root group. Parent and Children are not linked automatically, so the two
		/// directions must be set separately.
		/// </summary>
		private GroupCopy myParent = null;
		private string myAddress = string.Empty;
		private GroupTemplate myTemplate = new GroupTemplate();
		private IList<GroupCopy> myChildren = new List<GroupCopy>();

        #region Properties
        public string Address {
			get {return myAddress;} 
			set {myAddress = value;}
		}

		public GroupTemplate Template {
			get {return myTemplate;} 
			set {myTemplate = value;}
		}

		public GroupCopy Parent {
			get {return myParent;} 
			set {myParent = value;}
		}

        public IList<GroupCopy> Children {
            get { return myChildren; } 
            set { myChildren = value; }
        }
        #endregion

        #region Overrides
		/// <summary>
		/// Equal when Address matches and the templates are equal by id and runtime. Parent and
		/// Children are ignored.
		/// </summary>
		public override bool Equals(object obj) {
			// if the object being compared is null, then the two objects cannot be the same.
			if (obj == null)
				return false;
			// if the object being compared is of a different type (this should always be a GroupCopy), then the objects are different
			if (obj.GetType() != typeof(GroupCopy))
				return false;

			// Get access to the object.
			GroupCopy compareObj = obj as GroupCopy;

			// compare the unique strings
			return myAddress.Equals(compareObj.myAddress) && myTemplate.Equals(compareObj.myTemplate);
		}
		public override int GetHashCode() {
			// This uses the template's hash, so changing the template's Id or RuntimeId also
			// changes this copy's hash.
			return myAddress.GetHashCode() + myTemplate.GetHashCode();
		}

        /// <summary>
        /// Null-safe on both sides.
        /// </summary>
        public static bool operator ==(GroupCopy obj1, GroupCopy obj2) {
            // if obj1 is null then if obj2 is null return a 'true' or else 'false' (null == null returns true)
            // else, return the result of the Equals() method.
            if (!ReferenceEquals(obj1, null)) return obj1.Equals(obj2);
            return ReferenceEquals(obj2, null);
		}

        public static bool operator !=(GroupCopy obj1, GroupCopy obj2) {
            // if obj1 is null then if obj2 is null return a 'false' or else 'true' (null != null returns false)
            // else, return the result of the Equals() method. (false != false returns false)
            if (!ReferenceEquals(obj1, null)) return !obj1.Equals(obj2);
            return !ReferenceEquals(obj2, null);
		}
        #endregion
    }
}
