namespace GrapeCity.Native
{
    /// <summary>Window hit-test codes a drawing object answers with (as WM_NCHITTEST).</summary>
    public enum HitTestNative
    {
        Transparent = -1,
        ControlBorder = 1,
        /// <summary>The point is on the object (its area, or near a line).</summary>
        Inside = 2,
    }
}
