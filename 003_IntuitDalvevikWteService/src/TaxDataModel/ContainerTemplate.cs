using System;
using System.Collections.Generic;

using Intuit.Dalvevik.Wte.Service.Help;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel {
	/// <summary>
	/// Describes the template to use to construct a container instance in the <see cref="TdmRuntime"/>.
	/// Objects of this type are not to be directly associated with instances at runtime, rather they 
	/// are templates used to create and initialize the objects that the user interacts with.
	/// </summary>
	public class ContainerTemplate {
		/// <summary>
		/// Internal is not part of equality.
		/// </summary>
		private bool myInternal = false;
		private string myId = string.Empty;
		private string myRuntime = string.Empty;
		private string myLongName = string.Empty;
		private string myShortName = string.Empty;
		private string myDescription = string.Empty;
		private List<ContainerTemplate> myChildren = new List<ContainerTemplate>();

        #region Construction
        public ContainerTemplate() {
        }

        /// <summary>
        /// Throws if runtime is null.
        /// </summary>
        public ContainerTemplate(TdmRuntime runtime, string id)
            : this(runtime.Id, id) {
        }

        public ContainerTemplate(string runtimeId, string id)
            : this() {
            myId = id;
            myRuntime = runtimeId;
        }
        #endregion

        #region Properties
        public string Id {
			get {return myId;} 
			set {myId = value;}
		}
		public string RuntimeId {
			get {return myRuntime;} 
			set {myRuntime = value;}
		}
		public string LongName {
			get {return myLongName;} 
			set {myLongName = value;}
		}
		public string ShortName {
			get {return myShortName;} 
			set {myShortName = value;}
		}
		public string Description {
			get {return myDescription;} 
			set {myDescription = value;}
		}
		public bool Internal {
			get {return myInternal;} 
			set {myInternal = value;}
		}
		/// <summary>
		/// The live list is returned. Children are not compared in Equals.
		/// </summary>
		public IList<ContainerTemplate> Children {
            get { return myChildren; }
		}
        #endregion

        #region Overrides
		/// <summary>
		/// Two templates are equal when Id and RuntimeId match. Exact type only.
		/// </summary>
		public override bool Equals(object obj) {
			// if the object being compared is null, then the two objects cannot be the same.
			if (obj == null)
				return false;
			// if the object being compared is of a different type (this should always be a ContainerTemplate), then the objects are different
			if (obj.GetType() != typeof(ContainerTemplate))
				return false;

			// Get access to the object.
			ContainerTemplate compareObj = obj as ContainerTemplate;

			// compare the unique strings
			return myId.Equals(compareObj.myId) && myRuntime.Equals(compareObj.myRuntime);
		}

		/// <summary>
		/// Changing Id or RuntimeId while the template is used as a hash key will lose the entry.
		/// </summary>
		public override int GetHashCode() {
			return myId.GetHashCode() + myRuntime.GetHashCode();
		}

        /// <summary>
        /// Null-safe. null == null is true.
        /// </summary>
        public static bool operator ==(ContainerTemplate obj1, ContainerTemplate obj2) {
            // if obj1 is null then if obj2 is null return a 'true' or else 'false' (null == null returns true)
            // else, return the result of the Equals() method.
            if (!ReferenceEquals(obj1, null)) return obj1.Equals(obj2);
            return ReferenceEquals(obj2, null);
		}

        public static bool operator !=(ContainerTemplate obj1, ContainerTemplate obj2) {
            // if obj1 is null then if obj2 is null return a 'false' or else 'true' (null != null returns false)
            // else, return the result of the Equals() method. (false != false returns false)
            if (!ReferenceEquals(obj1, null)) return !obj1.Equals(obj2);
            return !ReferenceEquals(obj2, null);
		}
        #endregion
	}

    /// <summary>
    /// FAQ item
    /// </summary>
    public class HelpFaqItem {

        #region Members
        private string myScreenId = string.Empty;
        /// <summary>
        /// This defaults to the HelpType value 0 until it is set.
        /// </summary>
        private HelpType myType;
        #endregion

        #region Properties
        /// <summary>
        /// ScreenID property
        /// </summary>
        public string ScreenID {
            
            get { return myScreenId; }
            set { myScreenId = value; }
        }

        /// <summary>
        /// FAQ type index. Actual FAQ type is <see cref="HelpType"/>
        /// </summary>
        public HelpType Type {
            
            get { return myType; }
            set { myType = value; }
        }
        #endregion
    }
}
