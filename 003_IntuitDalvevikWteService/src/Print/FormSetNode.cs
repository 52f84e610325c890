using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Print
{
    /// <summary>
    /// A tree containing formset and printing possibilities.
    /// </summary>
    public class FormSetNode
    {
        /// <summary>
        /// The fields are set only by the constructors. There are no setters, so only the children
        /// list can change after construction.
        /// </summary>
        private string myDescription;
        private List<FormSetNode> myChildren;
        private PrintBundle mySetID;
        #region Properties
        /// <summary>
        /// Get the description of the node.  To be used for printing selection
        /// </summary>
        public String Description {
            get { return myDescription; }
        }

        /// <summary>
        /// Get the child nodes.
        /// </summary>
        public List<FormSetNode> Children {
            get { return myChildren; }
        }

        /// <summary>
        /// Get the ID of the node.
        /// </summary>
        public PrintBundle SetID {
            get { return mySetID; }
        }

        /// <summary>
        /// Check to see if this formset type has miniworksheet printing options.
        /// </summary>
        public bool HasMiniWorksheets {
            get {
                // Miniworksheet options apply to three bundles. Any other value, including None,
                // reports false.
                switch (SetID) {
                    case PrintBundle.TaxReturnAllWorksheets:
                    case PrintBundle.SpecificFormOnly:
                    case PrintBundle.SpecificFormAndSupporting:
                        return true;
                    default: return false;
                }
            }
        }

        /// <summary>
        /// This is a narrower set than HasMiniWorksheets. TaxReturnAllWorksheets has miniworksheets
        /// but is not user-modifiable.
        /// </summary>
        public bool CanUserModify {
            get {
                switch (SetID) {
                    case PrintBundle.SpecificFormOnly:
                    case PrintBundle.SpecificFormAndSupporting:
                        return true;
                    default: return false;
                }
            }
        }
        #endregion

        #region Construction
        /// <summary>
        /// Construct an empty printable bundle
        /// </summary>
        public FormSetNode() : this("") { }

        /// <summary>
        /// Construct a description with no formset id.
        /// </summary>
        /// <param name="description">The description of the node.</param>
        public FormSetNode(string description) : this(description, PrintBundle.None) { }

        /// <summary>
        /// Construct a description with a formset id.
        /// </summary>
        /// <param name="description">The description for the node.</param>
        /// <param name="id">The formset ID</param>
        public FormSetNode(string description, PrintBundle id) : this(description, id, new List<FormSetNode>()) { }

        /// <summary>
        /// The list passed in is stored as is, not copied. Changes the caller makes later show
        /// through Children, and a null list makes AddChild throw.
        /// </summary>
        public FormSetNode(string description, PrintBundle id, List<FormSetNode> children) {
            myDescription = description;
            mySetID = id;
            myChildren = children;
        }
        #endregion

        /// <summary>
        /// Add a child to the printable node
        /// </summary>
        /// <param name="child"></param>
        public void AddChild(FormSetNode child) {
            // Duplicates are not checked, so the same child can be added more than once.
            myChildren.Add(child);
        }

        /// <summary>
        /// Check if this node is equal to another node.
        /// </summary>
        /// <param name="node">The other node to check.</param>
        /// <returns>True if the nodes are equal.</returns>
        public bool Equals(FormSetNode node) {
            // Equality looks only at SetID, not at Description or Children. A null node throws
            // NullReferenceException. This overload does not override object.Equals, so
            // collections keep reference equality.
            bool result = SetID == node.SetID;
            return result;
        }
    }
}
