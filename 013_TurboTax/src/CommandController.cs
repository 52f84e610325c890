/*
 * Forwards command checks and execution to whichever target is currently assigned, so callers can
 * keep one object while the active handler is swapped through CurrentController. With no target
 * set, both calls report false.
 */
using System;

using Intuit.Dalvevik.Map.Mediator;

namespace TurboTax
{
    public class CommandController : ICommandTarget
    {
        ICommandTarget myController = null;

        /// <summary>
        /// Replacing the target takes effect on the next call, because nothing about the previous
        /// target is cached.
        /// </summary>
        public ICommandTarget CurrentController
        {
            get { return myController; }
            set { myController = value; }
        }

        #region ICommandTarget Members

        public bool CanExecute(String messageKey, EventArgs args)
        {
            bool ret = false;

            if (myController != null)
            {
                ret = myController.CanExecute(messageKey, args);
            }

            return ret;
        }

        public bool Execute(String messageKey, EventArgs args)
        {
            bool ret = false;

            if (myController != null)
            {
                ret = myController.Execute(messageKey, args);
            }

            return ret;
        }

        #endregion
    }
}
