namespace GrapeCity.Spreadsheet
{
    /// <summary>A cell type whose borders turn with its rotated text.</summary>
    public interface IBorderRotationSupport
    {
        /// <summary>True when the cell paints its borders turned with its rotated text.</summary>
        bool IsBorderRotated { get; }
    }
}
