namespace GrapeCity.CalcEngine
{
    /// <summary>A value a cell draws instead of its text (what IMAGE and similar functions give).</summary>
    public interface IFunctionVisualizer
    {
        /// <summary>True when the value draws itself (an image, a chart) rather than as text.</summary>
        bool IsVisual { get; }

        /// <summary>True when a cell holding <paramref name="cellValue"/> still shows the cell (its text) besides the visual.</summary>
        bool IsShowCell(object cellValue);
    }
}
