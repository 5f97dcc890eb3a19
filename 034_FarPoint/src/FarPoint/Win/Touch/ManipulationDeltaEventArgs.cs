using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Touch
{
    /// <summary>Provides data for the event raised when a touch manipulation changes.</summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [System.ComponentModel.Browsable(false)]
    public class ManipulationDeltaEventArgs : TouchRoutedEventArgs
    {
        private ManipulationDelta _cumulative;
        private ManipulationDelta _delta;
        private bool _isInertial;
        private System.Drawing.Point _position;
        private PointerDeviceType _pointerDeviceType;
        private ManipulationVelocities _velocities;

        /// <summary>Initializes a new instance of the <see cref="ManipulationDeltaEventArgs" /> class.</summary>
        internal ManipulationDeltaEventArgs(ManipulationDelta cumulative, ManipulationDelta delta, bool isInertial, System.Drawing.Point position, PointerDeviceType pointerDeviceType, ManipulationVelocities velocities)
        {
            this._cumulative = cumulative;
            _delta = delta;
            this._isInertial = isInertial;
            this._position = position;
            this._pointerDeviceType = pointerDeviceType;
            _velocities = velocities;
            IsComplete = false;
        }

        /// <summary>Gets the cumulative transfomation.</summary>
        public ManipulationDelta Cumulative { get { return this._cumulative; } }

        /// <summary>Gets the transformation that represents the current rate of change of the manipulation at the moment the event handler is called. </summary>
        public ManipulationDelta Delta { get { return _delta; } }

        /// <summary>Gets a value that indicates whether the event occurs during inertia.</summary>
        public bool IsInertial { get { return this._isInertial; } }

        /// <summary>Gets the position of the manipulation.</summary>
        public System.Drawing.Point Position { get { return this._position; } }

        /// <summary>Gets the type of pointer device of the manipulation: mouse, stylus, or touch.</summary>
        public PointerDeviceType PointerDeviceType { get { return this._pointerDeviceType; } }

        /// <summary>Gets the projected speeds of the manipulation. </summary>
        public ManipulationVelocities Velocities { get { return _velocities; } }

        /// <summary>Gets a value that indicates whether the manipulation is complete.</summary>
        public bool IsComplete { get; private set; }

        /// <summary>Provides access to the potentially updated Translation from overscroll operations.</summary>
        internal System.Nullable<System.Drawing.Point> TargetControl { get; private set; }

        /// <summary>Tells the manipulation processor that the manipulation has been completed.</summary>
        public void Complete()
        {
            IsComplete = true;
        }

        /// <summary>Instructs the manipulation processor to display visual feedback that indicates that the manipulation has reached a boundary and further movement is not possible.</summary>
        /// <param name="translation">Specifies the translation the manipulation processor should perform.</param>
        public void ReportBoundaryFeedback(System.Drawing.Point translation)
        {
            System.Drawing.Point point = translation;
            if (System.Math.Abs(point.X) < 10)
            {
                point.X = 0;
            }

            if (System.Math.Abs(point.Y) < 10)
            {
                point.Y = 0;
            }
            TargetControl = point;
        }
    }
}
