using System.ComponentModel;
using System.Windows.Forms;

namespace FarPoint.Win.Touch
{
    /// <summary>Provides data for the event raised when inertia starts after a touch manipulation.</summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [System.ComponentModel.Browsable(false)]
    public class ManipulationInertiaStartingEventArgs : TouchRoutedEventArgs
    {
        private ManipulationDelta _cumulative;
        private ManipulationDelta _delta;
        private PointerDeviceType _pointerDeviceType;
        private ManipulationVelocities _velocities;
        private InertiaExpansionBehavior _ExpansionBehavior;
        private InertiaRotationBehavior _RotationBehavior;
        private InertiaTranslationBehavior _TranslationBehavior;

        /// <summary>Initializes a new instance of the <see cref="ManipulationInertiaStartingEventArgs" /> class.</summary>
        internal ManipulationInertiaStartingEventArgs(ManipulationDelta cumulative, ManipulationDelta delta, PointerDeviceType pointerDeviceType, ManipulationVelocities velocities, InertiaExpansionBehavior ExpansionBehavior, InertiaRotationBehavior RotationBehavior, InertiaTranslationBehavior TranslationBehavior)
        {
            this._cumulative = cumulative;
            _delta = delta;
            this._pointerDeviceType = pointerDeviceType;
            _velocities = velocities;
            this._ExpansionBehavior = ExpansionBehavior;
            this._RotationBehavior = RotationBehavior;
            this._TranslationBehavior = TranslationBehavior;
        }

        /// <summary>Gets the cumulative transfomation.</summary>    
        public ManipulationDelta Cumulative { get { return this._cumulative; } }

        /// <summary>Gets the transformation that represents the current rate of change of the manipulation at the moment the event handler is called. </summary>
        public ManipulationDelta Delta { get { return _delta; } }

        /// <summary>Gets the type of pointer device of the manipulation: mouse, stylus, or touch.</summary>
        public PointerDeviceType PointerDeviceType { get { return this._pointerDeviceType; } }

        /// <summary>Gets the projected speeds of the manipulation.</summary>  
        public ManipulationVelocities Velocities { get { return _velocities; } }

        /// <summary>Gets the behavior that can be applied to the scale and rotate transformations applied to the manipulated object.</summary>
        public InertiaExpansionBehavior ExpansionBehavior { get { return this._ExpansionBehavior; } internal set { this._ExpansionBehavior = value; } }

        /// <summary>Gets an object that represents the rotation behavior of the manipulation.</summary>
        public InertiaRotationBehavior RotationBehavior { get { return this._RotationBehavior; } internal set { this._RotationBehavior = value; } }

        /// <summary>Gets an object that represents the translation behavior of the manipulation.</summary>
        public InertiaTranslationBehavior TranslationBehavior { get { return this._TranslationBehavior; } internal set { this._TranslationBehavior = value; } }
    }
}
