/// <summary>
/// What a form control on a sheet keeps while the mouse works it (held in its Data, made when the
/// first press comes and dropped again when it is back to default): whether it is pressed, and for a
/// list box the item a Shift-click range starts from.
/// </summary>
internal class InteractionState
{
    /// <summary>Whether the left button went down on the control and is not released yet.</summary>
    internal bool IsPressed;

    /// <summary>The list item the last click released on; a Shift-click selects from it (the first item at first).</summary>
    internal int AnchorIndex;

    /// <summary>Whether nothing is kept any more (not pressed, anchor on the first item).</summary>
    internal bool IsDefault()
    {
        return !this.IsPressed && this.AnchorIndex == 0;
    }
}
