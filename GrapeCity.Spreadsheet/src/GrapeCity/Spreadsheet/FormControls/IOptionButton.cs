namespace GrapeCity.Spreadsheet.FormControls
{
    /// <summary>An option button form control: whether it is the chosen one of its group, and the cell its group writes to.</summary>
    public interface IOptionButton
    {
        bool Checked { get; set; }

        string LinkedCell { get; }
    }
}
