using System;

namespace Intuit.Dalvevik.Wte.UseCase
{
    /// <summary>
    /// Class for storing the state of a boolean.
    /// </summary>
    public class BoolEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the state.
        /// </summary>
        /// <value>The state.</value>
        public bool State
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the BoolEventArgs class.
        /// </summary>
        /// <param name="state">if set to <c>true</c> [state].</param>
        public BoolEventArgs(bool state)
        {
            // This sets the auto-property. A handler can overwrite State, and later readers of the
            // same instance see the new value.
            State = state;
        }
    }
}
