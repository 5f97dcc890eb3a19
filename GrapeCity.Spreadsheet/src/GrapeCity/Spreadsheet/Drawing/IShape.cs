namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>A shape on a sheet as programs use it.</summary>
    public interface IShape : IShapeBase
    {
        string AlternativeText { get; set; }

        string Formula { get; set; }

        FormControl FormControlType { get; }

        Placement Placement { get; set; }

        bool Selected { get; set; }

        bool IsEditingText { get; set; }

        IThreeDFormat ThreeD { get; }
    }
}
