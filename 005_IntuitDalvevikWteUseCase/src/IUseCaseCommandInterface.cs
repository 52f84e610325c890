using System;

namespace Intuit.Dalvevik.Wte.UseCase
{
    /// <summary>
    /// Place holder command interface for use cases.
    /// </summary>
    public interface IUseCaseCommandInterface
    {
        /// <summary>
        /// CanExecute tells the caller whether a nammed control can be execued.
        /// </summary>
        /// <param name="messageKey">Specifies which control to look up.</param>
        /// <param name="args">Any additional arguments needed for executing the command.</param>
        /// <returns>True if the command can execute, otherwise false if it can not.</returns>
        bool CanExecute(string messageKey, EventArgs args);

        /// <summary>
        /// Execute is the interface a view can call to perform a command on the attached controller/app layer.
        /// </summary>
        /// <param name="messageKey">Specifies which control to look up.</param>
        /// <param name="args">Any additional arguments needed for executing the command.</param>
        /// <returns>True if it was performed, otherwise false.</returns>
        bool Execute(string messageKey, EventArgs args);

    }
}
