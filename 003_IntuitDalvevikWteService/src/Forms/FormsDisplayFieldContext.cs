using System;
using System.Collections.Generic;
using System.Linq;

using Intuit.Dalvevik.Wte.Service.Interview;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
	/// <summary>
	/// Describes the selected field on a form: where it lives, what the user may do with it, and
	/// its pick list.
	/// </summary>
	public class FormsDisplayFieldContext
	{
        /// <summary>
        /// Address to the form template node.
        /// </summary>
        public string FormTemplateAddress { get; set; }

        /// <summary>
        /// Address to the form copy node.
        /// </summary>
        public string FormCopyAddress { get; set; }

        /// <summary>
        /// Id of the selected field.
        /// </summary>
        public string FieldId { get; set; }

        /// <summary>
        /// Index of the field.
        /// </summary>
        public int FieldIndex { get; set; }

        /// <summary>
        /// Index of the element.
        /// </summary>
        public int ElementIndex { get; set; }

        /// <summary>
        /// The short form name.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// The dynamic link form template address.
        /// </summary>
        public string DynamicLinkFormTemplateAddress { get; set; }

        /// <summary>
        /// Indicates if the field is editable.
        /// </summary>
        public bool CanEdit { get; set; }

        /// <summary>
        /// Indicates if the field is overridable.
        /// </summary>
        public bool CanOverride { get; set; }

        /// <summary>
        /// Indicates if the field is itemizable.
        /// </summary>
        public bool CanItemize { get; set; }

        /// <summary>
        /// Indicates if the field is estimable.
        /// </summary>
        public bool CanEstimate { get; set; }

        /// <summary>
        /// If a quick zoom link is available to zoom to this field then this object
        /// will contains information about the form and field that can be zoomed to.
        /// </summary>
        public FormsDisplayEventArgs QuickZoomLink { get; set; }

        /// <summary>
        /// List of valid options.
        /// </summary>
        public System.Collections.Generic.IList<System.Collections.Generic.KeyValuePair<string, string>> PickListData
        {
            get { return this.myPickListData; }
            set { this.myPickListData = value; }
        }
        /// <summary>
        /// Starts as an empty list so callers can add options without a null check, though the
        /// setter can still assign null.
        /// </summary>
        private System.Collections.Generic.IList<System.Collections.Generic.KeyValuePair<string, string>> myPickListData = 
            new List<KeyValuePair<string, string>>();

        /// <summary>
        /// When true, the field is shown in a popup.
        /// </summary>
        public bool ShowAsPopup { get; set; }
    }
    
    /// <summary>
    /// FieldCopyContextAttributes encapsulates various readonly field context data.
    /// </summary>
	public class FieldCopyContextAttributes
	{
        /// <summary>
        /// Indicates if the field is calculated using an approximation.
        /// </summary>
        public bool IsApproximated {get; set;}

        /// <summary>
        /// Indicates if the field is calculated with an error.
        /// </summary>
        public bool IsInError { get; set; }

        /// <summary>
        /// Indicates if the field is calculated using an user entered value.
        /// </summary>
        public bool IsOverriden {get; set;}

        /// <summary>
        /// Indicates if the field is calculated from itemized values.
        /// </summary>
        public bool IsItemized {get; set;}

        /// <summary>
        /// Indicates if the field is calculated.
        /// </summary>
        public bool IsComputed {get; set;}

        /// <summary>
        /// Indicates if the field is calculated from converted values.
        /// </summary>
        public bool IsConverted {get; set;}

        /// <summary>
        /// Indicates if the field is calculated from imported values.
        /// </summary>
        public bool IsImported { get; set; }
    }

    /// <summary>
    /// QuickZoomAttributes encapsulates info needed to issue a quickzoom request.
    /// </summary>
    public class QuickZoomAttributes
    {
        /// <summary>
        /// Address to the form copy node.
        /// </summary>
        public string FormCopyAddress { get; set; }

        /// <summary>
        /// Index of the field.
        /// </summary>
        public int FieldIndex { get; set; }

        /// <summary>
        /// Index of the element.
        /// </summary>
        public int ElementIndex { get; set; }
    }

   
}
