namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Specifics input device types.
    /// </summary>
    public enum InputDeviceType
    {
        /// <summary>
        /// Mouse.
        /// </summary>
        Mouse,

        /// <summary>
        /// Touch.
        /// </summary>
        Touch,

        /// <summary>
        /// Keyboard.
        /// </summary>
        Keyboard
    }
}
