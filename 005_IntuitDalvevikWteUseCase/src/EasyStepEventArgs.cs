using System;

namespace Intuit.Dalvevik.Wte.UseCase
{
    /// <summary>
    /// This class contains the jump to easy step event argument properties.
    /// </summary>
    public class EasyStepEventArgs : EventArgs
    {
        #region Private Variables

        /// <summary>
        /// Contains the EpMap ID.
        /// </summary>
        private string myEpMapId;

        /// <summary>
        /// Contains the EpPoint.
        /// </summary>
        private string myEpPoint;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the EasyStepEventArgs class.
        /// </summary>
        /// <param name="epMapId">The EpMap Id.</param>
        /// <param name="epPoint">The EpPoint.</param>
        public EasyStepEventArgs(string epMapId, string epPoint)
        {
            // Both values are stored without checks, so either one may be null. The setters below
            // can change them after construction.
            myEpMapId = epMapId;
            myEpPoint = epPoint;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the EpMap ID.
        /// </summary>
        public string EpMapId
        {
            // This has a public setter, so a handler can change the target before later handlers
            // read it.
            get { return myEpMapId; }
            set { myEpMapId = value; }
        }

        /// <summary>
        /// Gets or sets the EpPoint.
        /// </summary>
        public string EpPoint
        {
            get { return myEpPoint; }
            set { myEpPoint = value; }
        }

        #endregion
    }
}
