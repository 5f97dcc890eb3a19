namespace FarPoint.Win
{
    /// <summary>
    /// The state of a check box. The order False, True, Indeterminate is the order a click
    /// cycles through.
    /// </summary>
    public enum CheckValue
    {
        False,
        True,
        Indeterminate
    }
}
