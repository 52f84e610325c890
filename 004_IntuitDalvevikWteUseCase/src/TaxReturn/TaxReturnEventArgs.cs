#region

using Intuit.Dalvevik.Wte.Service.TaxDataModel;

#endregion

namespace Intuit.Dalvevik.Wte.UseCase.TaxReturn
{
    /// <summary>
    /// Event Argument to use for the TaxReturnCreated event
    /// </summary>
    public class TaxReturnCreatedEventArgs : System.EventArgs
    {
        #region Data Members

        /// <summary>
        /// Backing field for Mode. The property only stores and returns it.
        /// </summary>
        private TaxReturnMode myMode;

        #endregion

        /// <summary>
        /// Parameterized constructor
        /// </summary>
        /// <param name="newTaxReturn">Tax Return Project that is created</param>
        /// <param name="displayMode">Display mode to use for the created Tax Project</param>
        /// <param name="oldTaxReturn">Tax Return Project that was replaced by the new one</param>
        /// <param name="mode">Mode using which the tax return project had been opened</param>
        public TaxReturnCreatedEventArgs(TaxReturnProject newTaxReturn, DisplayTaxReturnMode displayMode, TaxReturnProject oldTaxReturn, TaxReturnMode mode)
        {
            // Stores the arguments as given. Neither project is checked for null, so handlers
            // cannot rely on either one being set.
            this.NewTaxReturn = newTaxReturn;
            this.DisplayMode = displayMode;
            this.OldTaxReturn = oldTaxReturn;
            Mode = mode;
        }

        /// <summary>
        /// Parameterized constructor
        /// </summary>
        /// <param name="newTaxReturn">Tax Return Project that is created</param>
        /// <param name="displayMode">Display mode to use for the created Tax Project</param>
        /// <param name="oldTaxReturn">Tax Return Project that was replaced by the new one</param>
        /// <param name="mode">Mode using which the tax return project had been opened</param>
        /// <param name="groupTemplateId">Group Template Id</param>
        public TaxReturnCreatedEventArgs(TaxReturnProject newTaxReturn, DisplayTaxReturnMode displayMode, TaxReturnProject oldTaxReturn, TaxReturnMode mode,string groupTemplateId)
            :this(newTaxReturn, displayMode, oldTaxReturn, mode)
        {
            // Runs after the four-argument constructor, so this is the only value added. When the
            // shorter constructor is used, GroupTemplateId stays null.
            this.GroupTemplateId = groupTemplateId;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the Group Template Id
        /// </summary>
        public string GroupTemplateId { get; set; }
        
        /// <summary>
        /// Gets or sets the display mode
        /// </summary>
        public DisplayTaxReturnMode DisplayMode { get; set; }

        /// <summary>
        /// Gets or sets the new tax return project
        /// </summary>
        public TaxReturnProject NewTaxReturn { get; set; }

        /// <summary>
        /// Gets or sets the old tax return project
        /// </summary>
        public TaxReturnProject OldTaxReturn { get; set; }

        /// <summary>
        /// Gets or sets the mode in which the tax return project opened
        /// </summary>
        public TaxReturnMode Mode
        {
            // Every property has a public setter, so a handler can change values that later
            // handlers of the same event will see.
            get
            {
                return myMode;
            }
            set
            {
                myMode = value;
            }
        }
        #endregion
    }

    /// <summary>
    /// Event Argument to use for the TaxReturnTransfer event
    /// </summary>
    public class TaxReturnTransferEventArgs : System.EventArgs
    {
        #region Data Members

        /// <summary>
        /// Backing fields for DisplayMode and TaxReturn. The properties only store and return them.
        /// </summary>
        private DisplayTaxReturnMode myDisplayMode;
        private TaxReturnProject myTaxReturn;

        #endregion

        /// <summary>
        /// Parameterized constructor
        /// </summary>
        /// <param name="taxReturn">Tax Return Project that is created</param>
        /// <param name="displayMode">Display mode to use for the created Tax Project</param>
        public TaxReturnTransferEventArgs(TaxReturnProject taxReturn, DisplayTaxReturnMode displayMode)
        {
            // Stored as given, with no null check on the project.
            this.TaxReturn = taxReturn;
            this.DisplayMode = displayMode;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the display mode
        /// </summary>
        public DisplayTaxReturnMode DisplayMode
        {
            get
            {
                return myDisplayMode;
            }
            set
            {
                myDisplayMode = value;
            }
        }

        /// <summary>
        /// Gets or sets the new tax return project
        /// </summary>
        public TaxReturnProject TaxReturn
        {
            get
            {
                return myTaxReturn;
            }
            set
            {
                myTaxReturn = value;
            }
        }

        #endregion
    }

    /// <summary>
    /// Event Argument to use for the TaxReturnSaved event
    /// </summary>
    public class TaxReturnSavedEventArgs : System.EventArgs
    {
        #region Data Members

        /// <summary>
        /// Backing field for TaxReturn. The property only stores and returns it.
        /// </summary>
        private TaxReturnProject myTaxReturnProject;

        #endregion

        /// <summary>
        /// Paramterized constructor
        /// </summary>
        /// <param name="taxReturn">Tax Return Project that is saved</param>
        public TaxReturnSavedEventArgs(TaxReturnProject taxReturn)
        {
            // Stored as given. A null project reaches handlers unchanged.
            this.TaxReturn = taxReturn;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the tax return project
        /// </summary>
        public TaxReturnProject TaxReturn
        {
            get
            {
                return myTaxReturnProject;
            }
            set
            {
                myTaxReturnProject = value;
            }
        }

        #endregion
    }

    /// <summary>
    /// Event Argument for the TransferFilesTransfer event of the transfer pane
    /// </summary>
    public class TransferFileEventArgs : System.EventArgs
    {
    }
}
