/*
 * Lists the nine kinds of form control a shape reports through IShape.FormControlType, numbered 0
 * to 8.
 */
namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>The kinds of form control shapes.</summary>
    public enum FormControl
    {
        Button = 0,
        CheckBox = 1,
        ComboBox = 2,
        GroupBox = 3,
        Label = 4,
        ListBox = 5,
        OptionButton = 6,
        ScrollBar = 7,
        Spinner = 8,
    }
}
