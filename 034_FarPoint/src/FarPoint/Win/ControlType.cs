namespace FarPoint.Win
{
    /// <summary>
    /// How an edit control takes input: editable, read-only, static (no focus) or with its
    /// buttons usable but its text not editable.
    /// </summary>
    public enum ControlType
    {
        Normal,
        ReadOnly,
        Static,
        ButtonEdit
    }
}
