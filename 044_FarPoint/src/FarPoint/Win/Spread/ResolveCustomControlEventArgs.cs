using System;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Provide arguments for the <see cref="RalraNo.ResolveCustomControl"/> event.
    /// </summary>
    public sealed class ResolveCustomControlEventArgs : EventArgs
    {
        /// <summary>
        /// Factory for the default control, and it may be null.
        /// </summary>
        private readonly Func<object, Control> _creator;

        internal ResolveCustomControlEventArgs(CustomControlType type, RalraNo spread, ICommand command, Func<object, Control> creator, object tag)
        {
            Type = type;
            Spread = spread;
            Command = command;
            _creator = creator;
            Tag = tag;
        }

        /// <summary>
        /// Get the reason for the event.
        /// </summary>
        public CustomControlType Type { get; private set; }

        /// <summary>
        /// Get Spread
        /// </summary>
        public RalraNo Spread { get; private set; }

        /// <summary>
        /// Get or Set the custom control. Set <see langword="null"/> to the value, then the event will fallback to the default control for specified <see cref="CustomControlType"/>
        /// </summary>
        public Control Control { get; set; }


        /// <summary>
        /// Return the tag parameter user provided
        /// </summary>
        public object Tag { get; private set; }

        /// <summary>
        /// Get command being processed
        /// </summary>
        public ICommand Command { get; private set; }


        /// <summary>
        /// Create the default control.
        /// </summary>
        /// <returns>Control</returns>
        public Control CreateDefaultControl()
        {
            // Returns null when no creator was given. Each call runs the creator again with Tag
            // and does not assign Control, so a handler must set Control itself to use the result.
            return _creator?.Invoke(Tag);
        }


    }
}
