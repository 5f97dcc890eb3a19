namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A command a custom control of the control runs (e.g. inserting a field of a rich value): whether it
    /// can run for a parameter, and running it on the control.
    /// </summary>
    public interface ICommand
    {
        /// <summary>True when the command can run with <paramref name="parameter"/> on <paramref name="spread"/>.</summary>
        bool CanExecute(object parameter, RalraNo spread);

        /// <summary>Runs the command with <paramref name="parameter"/> on <paramref name="spread"/>.</summary>
        void Execute(object parameter, RalraNo spread);
    }
}
