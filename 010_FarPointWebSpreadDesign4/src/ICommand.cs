namespace FarPoint.Web.Spread.Design4
{
    using System;

    /// <summary>
    /// Represents an Javascript function, which displays as a tool bar button, menu item or something else.
    /// </summary>
    internal interface ICommand
    {
        /// <summary>
        /// Gets the status of this command.
        /// </summary>
        /// <param name="parameter">Other item's status.</param>
        /// <returns>Status.</returns>
        object GetStatus(params object[] parameter);

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="parameter">Parameter for command.</param>
        void Execute(params object[] parameter);

        /// <summary>
        /// Gets or sets the target of this command.
        /// </summary>
        object Target { get; set; }

        /// <summary>
        /// Gets or sets a value indicate whether the target is available.
        /// </summary>
        bool TargetAvailable { get; set; }

        /// <summary>
        /// Gets a value indicate whether this command can be executed.
        /// </summary>
        bool CanExecute { get; }

        /// <summary>
        /// Occurs when candidate changed.
        /// </summary>
        event EventHandler TargetChanged;
    }
}
