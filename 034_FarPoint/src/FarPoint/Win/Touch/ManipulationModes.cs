namespace FarPoint.Win.Touch
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Specifies what type of manipulation should be supported in an event handler.
    /// </summary>
    [Flags]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public enum ManipulationModes
    {
        /// <summary>
        /// All manipulation modes.
        /// </summary>
        All = None | TranslateX | TranslateY | TranslateRailsX | TranslateRailsY | Rotate | Scale | TranslateInertia | RotateInertia | ScaleInertia,
        /// <summary>
        ///  No manipulation mode.
        /// </summary>
        None = 0x00000000,

        /// <summary>
        /// Horizontal translation manipulation.
        /// </summary>
        TranslateX = 0x00000001,

        /// <summary>
        /// Vertical translation manipulation.
        /// </summary>
        TranslateY = 0x00000002,

        /// <summary>
        /// Horizontal translation with rails.
        /// </summary>
        TranslateRailsX = 0x00000004,

        /// <summary>
        /// Vertical Translation with rails.
        /// </summary>
        TranslateRailsY = 0x00000008,

        /// <summary>
        /// Rotation manipulation.
        /// </summary>
        Rotate = 0x00000010,

        /// <summary>
        /// Scale (zoom) manipulation.
        /// </summary>
        Scale = 0x00000020,

        /// <summary>
        /// Translation (pan) manipulation with inertia.
        /// </summary>
        TranslateInertia = 0x00000040,

        /// <summary>
        /// Rotation manipulation with inertia.
        /// </summary>
        RotateInertia = 0x00000080,

        /// <summary>
        /// Scale (zoom) manipulation with inertia.
        /// </summary>
        ScaleInertia = 0x00000100
    }
}
