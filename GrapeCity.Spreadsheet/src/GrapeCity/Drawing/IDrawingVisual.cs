namespace GrapeCity.Drawing
{
    /// <summary>A painted picture of shapes kept to paint again.</summary>
    public interface IDrawingVisual
    {
        /// <summary>Drops what was painted, to paint again.</summary>
        void Reset();

        /// <summary>A drawing context painting into this picture (at <paramref name="scale"/>; 0: the host's zoom), colours resolved by <paramref name="workbook"/>.</summary>
        IDrawingContext RenderOpen(Spreadsheet.IWorkbook workbook, double scale = 0);
    }
}
