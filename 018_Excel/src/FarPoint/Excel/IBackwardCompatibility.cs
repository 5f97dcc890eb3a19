using System;

namespace FarPoint.Excel
{
    /// <summary>
    /// Tells the drawing and chart writers whether the host draws its shapes with the enhanced shape
    /// engine; when it does not, shapes are written in the older (legacy) form.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    public interface IBackwardCompatibility
    {
        bool EnhancedShapeEngine { get; }
    }
}
