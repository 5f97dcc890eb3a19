namespace GrapeCity.CalcEngine
{
    /// <summary>A cell value a function gives for a visualizer to draw (a picture, a chart in the cell), with the value it stands for.</summary>
    public class VisualizationData
    {
        public VisualizationData(IValue value)
        {
            Value = value;
        }

        /// <summary>The value behind the drawing (for a picture: an <see cref="ValueType.Image"/> value holding a <see cref="WebImage"/>).</summary>
        public IValue Value { get; }
    }
}
