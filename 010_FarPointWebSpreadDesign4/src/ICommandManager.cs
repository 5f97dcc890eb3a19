namespace FarPoint.Web.Spread.Design4
{
    using System;

    /// <summary>
    /// Encapsulate the commands that used to command this desinger.
    /// </summary>
    internal interface ICommandManager
    {
        /// <summary>
        /// Registers a command target change handling.
        /// </summary>
        event EventHandler CommandTargetChanged;

        /// <summary>
        /// Refresh all the commands' target.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Occurs when the document changed, the command target may need to be changed too.
        /// You can also change the command's target directly.
        /// </summary>
        /// <param name="cmdNodePath">The path to command node.</param>
        void NotifyTargetChange(string cmdNodePath);

        /// <summary>
        /// Find out a command by a root node's path.
        /// </summary>
        /// <param name="cmdNodePath">The path to command node.</param>
        /// <returns>Instance of command, or null if the corresponding command does not found.</returns>
        ICommand GetCommand(string cmdNodePath);

        /// <summary>
        /// Executes a command.
        /// </summary>
        /// <param name="cmdNodePath">The path pointed to the command node.</param>
        /// <param name="parameter">The parameter passed to command.</param>
        void Execute(string cmdNodePath, params object[] parameter);
    }
}
