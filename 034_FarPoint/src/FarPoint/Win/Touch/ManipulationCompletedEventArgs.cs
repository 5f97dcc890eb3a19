using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Touch
{
    /// <summary>Provides data for the event raised when a touch manipulation completes.</summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [System.ComponentModel.Browsable(false)]
    public class ManipulationCompletedEventArgs : TouchRoutedEventArgs
    {
        private ManipulationDelta _cumulative;
        private bool _isInertial;
        private System.Drawing.Point _position;
        private PointerDeviceType _pointerDeviceType;
        private ManipulationVelocities _velocities;

        /// <summary>Initializes a new instance of the <see cref="ManipulationCompletedEventArgs" /> class.</summary>
        internal ManipulationCompletedEventArgs(ManipulationDelta cumulative, bool isInertial, System.Drawing.Point position, PointerDeviceType pointerDeviceType, ManipulationVelocities velocities)
        {
            this._cumulative = cumulative;
            this._isInertial = isInertial;
            this._position = position;
            this._pointerDeviceType = pointerDeviceType;
            _velocities = velocities;
        }

        /// <summary>Gets the cumulative transfomation.</summary>
        public ManipulationDelta Cumulative { get { return this._cumulative; } }

        /// <summary>Gets a value that indicates whether the ManipulationCompleted event is the result of inertia.</summary>
        public bool IsInertial { get { return this._isInertial; } }

        /// <summary>Gets the position of the manipulation.</summary>
        public System.Drawing.Point Position { get { return this._position; } }

        /// <summary>Gets the type of pointer device of the manipulation: mouse, stylus, or touch.</summary>
        public PointerDeviceType PointerDeviceType { get { return this._pointerDeviceType; } }

        /// <summary>Gets the projected speeds of the manipulation. </summary>
        public ManipulationVelocities Velocities { get { return _velocities; } }
    }
}
