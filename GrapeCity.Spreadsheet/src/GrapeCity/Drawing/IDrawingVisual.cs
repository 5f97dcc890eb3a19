namespace GrapeCity.Drawing
{
    /// <summary>A painted picture of shapes kept to paint again.</summary>
    public interface IDrawingVisual
    {
        /// <summary>Drops what was painted, to paint again.</summary>
        void Reset();
    }
}
