using GrapeCity.Spreadsheet.FormControls;

/// <summary>
/// The mouse on a check box form control. Everything is the common control handling: a left
/// press on an unselected, enabled check box presses it, and releasing the button over it runs its
/// action, which for a check box turns it on or off (CheckBox.PerformAction); a selected check
/// box, or a press with Ctrl, goes to shape selection instead.
/// </summary>
internal sealed class CheckBoxInteraction : ControlInteraction<CheckBox>
{
    private CheckBoxInteraction()
    {
    }

    /// <summary>The one handler the shape editor hands every check box to.</summary>
    internal static readonly CheckBoxInteraction Instance = new CheckBoxInteraction();
}
