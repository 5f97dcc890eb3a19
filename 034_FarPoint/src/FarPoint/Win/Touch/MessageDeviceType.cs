namespace FarPoint.Win.Touch
{
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// Describes all the supported device types.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public enum MessageDeviceType
    {
        /// <summary>
        /// Mouse device.
        /// </summary>
        Mouse,
        /// <summary>
        /// Touch based device.
        /// </summary>
        Touch,
        /// <summary>
        /// Tablet PC device.
        /// </summary>
        Pen,
        /// <summary>
        /// Keyboard device.
        /// </summary>
        Keyboard
    }

    /// <summary>
    /// Defines all the supported pointer device types.
    /// <remarks>Currently FpDropDown List Supports only Touch devices, Pens are software sim.
    /// This also restricts user interaction of using pens.
    /// </remarks>
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public enum PointerDeviceType
    {
        /// <summary>
        /// Touch based device.
        /// </summary>
        Touch,
        /// <summary>
        /// Tablet based device with pen support.
        /// <remarks>Currently FpDropDown List Does not Support Pens So This Restricts user interaction of using pens.
        /// </remarks>
        /// </summary>
        Pen,
        /// <summary>
        /// A mouse, whose pointer input never pans or zooms a view.
        /// </summary>
        Mouse
    }
}
