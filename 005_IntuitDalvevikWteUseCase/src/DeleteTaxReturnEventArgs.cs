using System;

namespace Intuit.Dalvevik.Wte.UseCase
{
    /// <summary>
    /// This class contains all delete tax return event argument properties.
    /// </summary>
    public class DeleteTaxReturnEventArgs : EventArgs
    {
        #region Private Variables

        /// <summary>
        /// Contains True if the target tax file should be removed from disk.
        /// </summary>
        private bool myFileDelete;

        /// <summary>
        /// Contains the filename of the tax return to be deleted. 
        /// </summary>
        private string myFileName = string.Empty;

        /// <summary>
        /// This is the Item ID of the file in the Remote list, used for delete.
        /// </summary>
        private string myTemplateId = string.Empty;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the DeleteTaxReturnEventArgs class.
        /// </summary>
        public DeleteTaxReturnEventArgs()
        {
        }

        /// <summary>
        /// Initializes a new instance of the DeleteTaxReturnEventArgs class.
        /// </summary>
        /// <param name="fileName">The fully quilified path to the file.</param>
        /// <param name="tempalteId">The unique ID of the file in the template.</param>
        /// <param name="fileDelete">Contains true if the target tax file should be removed from disk.</param>
        public DeleteTaxReturnEventArgs(string fileName, string tempalteId, bool fileDelete)
        {
            // The parameters are stored in order through the setters, with no validation. A null
            // file name or template ID replaces the empty-string default.
            this.FileName = fileName;
            this.TemplateId = tempalteId;
            this.FileDelete = fileDelete;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the file name
        /// </summary>
        /// <value>The file name. The default value is an empty string.</value>
        public string FileName
        {
            get {return myFileName;}
            // No path check is made, so any string or null is kept.
            set {myFileName = value;}
        }

        /// <summary>
        /// Gets or sets the template id
        /// </summary>
        /// <value>The template id of the tax return file to be deleted.</value>
        public string TemplateId
        {
            get { return myTemplateId; }
            set { myTemplateId = value; }
        }

        /// <summary>
        /// Gets or sets the file delete flag.
        /// </summary>
        /// <value>True or False to delete the tax file from disk.</value>
        public bool FileDelete
        {
            // This is false unless set. When it is false, the args carry no request to remove the
            // file from disk.
            get { return myFileDelete; }
            set { myFileDelete = value; }
        }

        #endregion
    }
}
