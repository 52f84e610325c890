using System;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.UseCase
{
    /// <summary>
    /// Event Args class for the WorkSpaceEvent
    /// </summary>
    public class WorkspaceEventArgs : EventArgs
    {
       
        #region Public Properties

        /// <summary>
        /// Gets the Community Panel
        /// </summary>
        /// <value>The Panel</value>
        public Panel CommunityPanel
        {
            // The property is read-only, so the panel can be set only through the constructor.
            get
            {
                return myCommunityPanel;
            }
        }

        #endregion

        #region Private Variables
        /// <summary>
        /// Contains the panel  for the community.
        /// </summary>
        private Panel myCommunityPanel;
        #endregion
        
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the WorkspaceEventArgs class.
        /// </summary>
        /// <param name="newPanel">The Panel to attach to the LiveCommunityPresenter</param>
        public WorkspaceEventArgs(Panel newPanel)
        {
            // This reference is kept as given, with no null check. Handlers receive the same Panel
            // object that the sender passed in.
            myCommunityPanel = newPanel;
        }

        #endregion
    }
}
