namespace FarPoint.Web.Spread.Design4
{
    using System;

    /// <summary>
    /// Base of the designer's commands. The command manager makes one for each CommandAttribute of
    /// a command type, gives it the shared root and its name as Tag. A command can run while its
    /// target is available and set; a change of either is told through TargetChanged.
    /// </summary>
    internal abstract class Command : ICommand
    {
        private object _target;
        private bool _targetAvailable = true;

        public event EventHandler TargetChanged;

        /// <summary>
        /// The designer's root node.
        /// </summary>
        public Node Root { get; set; }

        /// <summary>
        /// The name the command is registered under, such as "Cell.Font".
        /// </summary>
        public object Tag { get; set; }

        public object Target
        {
            get { return _target; }
            set
            {
                if (!Equals(_target, value))
                {
                    _target = value;
                    OnTargetChanged();
                }
            }
        }

        public bool TargetAvailable
        {
            get { return _targetAvailable; }
            set
            {
                if (_targetAvailable != value)
                {
                    _targetAvailable = value;
                    OnTargetChanged();
                }
            }
        }

        public virtual bool CanExecute
        {
            get { return _targetAvailable && _target != null; }
        }

        public abstract void Execute(params object[] parameter);

        public virtual object GetStatus(params object[] parameter)
        {
            return CanExecute;
        }

        public virtual void OnTargetChanged()
        {
            if (TargetChanged != null)
            {
                TargetChanged(this, EventArgs.Empty);
            }
        }
    }
}
