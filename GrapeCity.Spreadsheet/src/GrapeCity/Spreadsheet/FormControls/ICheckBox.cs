namespace GrapeCity.Spreadsheet.FormControls
{
    /// <summary>A check box form control: checked, unchecked or mixed.</summary>
    public interface ICheckBox
    {
        CheckState CheckState { get; set; }
    }
}
