namespace GrapeCity.Native
{
    /// <summary>Window hit-test codes a drawing object answers with (as WM_NCHITTEST).</summary>
    public enum HitTestNative
    {
        Transparent = -1,
        ControlBorder = 1,
    }
}
