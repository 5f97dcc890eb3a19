using System;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Provide arguments for the <see cref="RalraNo.ResolveAction"/> event.
    /// </summary>
    public sealed class ResolveActionEventArgs : EventArgs
    {
        /// <summary>
        /// Type is fixed, and only Action can be replaced by a handler. The constructor is
        /// internal, so only this assembly creates these args.
        /// </summary>
        private readonly ActionType _type;

        internal ResolveActionEventArgs(Action action, ActionType type)
        {
            Action = action;
            _type = type;
        }

        /// <summary>
        /// Gets the reason for the event.
        /// </summary>
        public ActionType Type
        {
            get { return _type; }
        }

        /// <summary>
        /// Get or Set the custom action. Set <see langword="null"/> to the value, then the event will fallback to the default action for specified <see cref="ActionType"/>
        /// </summary>
        public Action Action { get; set; }

    }
}
