namespace FarPoint.Win.Touch
{
    using System.Drawing;
    using System.ComponentModel;

    /// <summary>
    /// Defines a structure that describes translation, rotation, scale, and expansion manipulation deltas.
    /// When the manipulation begins or any one of the manipulations notifies of the change in state, this structure is returned.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)] 
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public struct ManipulationDelta
    {
        /// <summary>
        /// Gets or sets the translation delta value.
        /// </summary>
        public Point Translation;

        /// <summary>
        /// Gets or sets the scale delta value.
        /// </summary>
        public float Scale;

        /// <summary>
        /// Gets or sets the rotation.
        /// </summary>
        public float Rotation;
        
        /// <summary>
        /// Gets or sets the expansion delta value.
        /// </summary>
        public float Expansion;
    }
}
