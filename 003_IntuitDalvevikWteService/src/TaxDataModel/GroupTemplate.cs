using System;
using System.Collections;


namespace Intuit.Dalvevik.Wte.Service.TaxDataModel {
	/// <summary>
	/// Describes the Group (this is a container) template in the Tax Data Model. Contained by an instance of a <see cref="TdmRuntime"/>
	/// instance, a GroupTemplate does no mathematical calculation, but may have validation rules that test all constituents in a group. 
	/// Managed components are the containers that are governed by Groups in the Document Object Model (DOM).
	/// </summary>
	public class GroupTemplate {
        /// <summary>
        /// An enumeration used to limit a group's scope according to who may share forms in a 
        /// group (federal forms with IRS forms for e-file or state with accompanying state forms).
        /// </summary>
        [FlagsAttribute]
        public enum AgencyScopeType : int {
            /// <summary>
            /// No agencies are in scope.
            /// </summary>
            None = 0,
            /// <summary>
            /// IRS (federal agency) forms can be in scope.
            /// </summary>
            Federal = 1,
            /// <summary>
            /// State tax agency forms can be in scope.
            /// The form set is unique to the identified state filing tax return.
            /// </summary>
            State = 2,
            /// <summary>
            /// Local tax agency forms can be in scope.
            /// The form set is unique to the identified city filing local tax return.
            /// </summary>
            City = 4,
        }

        /// <summary>
        /// Indicates the capabilities that the GroupTemplate is expected to
        /// be able to support for a call to SupportsFeature().
        /// </summary>
        public enum Feature : int {
            /// <summary>
            /// Fixed value element in all GroupTemplate instances.
            /// </summary>
            TopicSearch,
            /// <summary>
            /// Indicates whether a user may see a line item summary on the TaxWorksheet.
            /// </summary>
            TaxSummary,
            /// <summary>
            /// Indicates whether a user may see a tax history (prior year data) on the TaxWorksheet.
            /// </summary>
            TaxHistory,
            /// <summary>
            /// Indicates that a group supports a pie graph for tax summary.
            /// </summary>
            TaxSummaryGraph,
            /// <summary>
            /// Indicates that a group supports a graph for tax history.
            /// </summary>
            TaxHistoryGraph,
        }

		/// <summary>
		/// An empty group starts with no agency scope, version 0 and empty strings.
		/// </summary>
		private AgencyScopeType myAgencyScope = AgencyScopeType.None;
		private ushort myVersion = 0;
		private string myId = string.Empty;
		private string myRuntime = string.Empty;
		private string myTitle = string.Empty;
		private string myLongName = string.Empty;
		private string myShortName = string.Empty;
		private string myTaxYear = string.Empty;
        private string myReturnType = string.Empty;
		/// <summary>
		/// Sixteen bits cover the Feature values. A new feature at index 16 or higher would throw
		/// on access.
		/// </summary>
		private BitArray myFeatures = new BitArray(16);

        #region Construction
        /// <summary>
        /// The parameterless constructor leaves every feature bit false, unlike the id constructor.
        /// </summary>
        public GroupTemplate() {
        }

        /// <summary>
        /// Throws if runtime is null.
        /// </summary>
        public GroupTemplate(TdmRuntime runtime, string id)
            : this(runtime.Id, id) {
        }

        public GroupTemplate(string runtimeId, string id)
            : this() {
            myId = id;
            myRuntime = runtimeId;
            // Groups built with ids default to search, summary and history on and both graphs off.
            myFeatures[(int)GroupTemplate.Feature.TopicSearch] = true;
            myFeatures[(int)GroupTemplate.Feature.TaxSummary] = true; // default to first release value
            myFeatures[(int)GroupTemplate.Feature.TaxHistory] = true;
            myFeatures[(int)GroupTemplate.Feature.TaxSummaryGraph] = false;
            myFeatures[(int)GroupTemplate.Feature.TaxHistoryGraph] = false;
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
		public string Title {
			get {return myTitle;} 
			set {myTitle = value;}
		}
		public string LongName {
			get {return myLongName;} 
			set {myLongName = value;}
		}
		public string ShortName {
			get {return myShortName;} 
			set {myShortName = value;}
		}
		public string TaxYear {
			get {return myTaxYear;} 
			set {myTaxYear = value;}
		}
		public string ReturnType {
			get {return myReturnType;} 
			set {myReturnType = value;}
		}

		public AgencyScopeType AgencyScope {
			get {return myAgencyScope;} 
			set {myAgencyScope = value;}
		}

		public ushort Version {
			get {return myVersion;} 
			set {myVersion = value;}
		}
        #endregion

        /// <summary>
        /// An out-of-range cast value throws ArgumentOutOfRangeException from BitArray.
        /// </summary>
        public bool SupportsFeature(GroupTemplate.Feature testFeature) {
            return myFeatures[(int)testFeature];
        }

        public void SetFeatureSupport(GroupTemplate.Feature testFeature, bool state) {
            myFeatures[(int)testFeature] = state;
        }

        #region Overrides
		/// <summary>
		/// Identity is Id plus RuntimeId. Titles, scope, version and features do not affect
		/// equality.
		/// </summary>
		public override bool Equals(object obj) {
			// if the object being compared is null, then the two objects cannot be the same.
			if (obj == null)
				return false;
			// if the object being compared is of a different type (this should always be a GroupTemplate), then the objects are different
			if (obj.GetType() != typeof(GroupTemplate))
				return false;

			// Get access to the object.
			GroupTemplate compareObj = obj as GroupTemplate;

			// compare the unique strings
			return myId.Equals(compareObj.myId) && myRuntime.Equals(compareObj.myRuntime);
		}
		public override int GetHashCode() {
			// A sum of the two hashes is consistent with Equals. Null strings set through the
			// properties make this throw.
			return myId.GetHashCode() + myRuntime.GetHashCode();
		}

        /// <summary>
        /// Null-safe on both sides. A non-null left operand defers to Equals.
        /// </summary>
        public static bool operator ==(GroupTemplate obj1, GroupTemplate obj2) {
            // if obj1 is null then if obj2 is null return a 'true' or else 'false' (null == null returns true)
            // else, return the result of the Equals() method.
            if (!ReferenceEquals(obj1, null)) return obj1.Equals(obj2);
            return ReferenceEquals(obj2, null);
		}

        public static bool operator !=(GroupTemplate obj1, GroupTemplate obj2) {
            // if obj1 is null then if obj2 is null return a 'false' or else 'true' (null != null returns false)
            // else, return the result of the Equals() method. (false != false returns false)
            if (!ReferenceEquals(obj1, null)) return !obj1.Equals(obj2);
            return !ReferenceEquals(obj2, null);
		}
        #endregion
    }
}
