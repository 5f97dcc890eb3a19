using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// How a worksheet function behaves and where it is offered.
    /// </summary>
    [Flags]
    public enum FunctionAttributes
    {
        None = 0,
        ExcelFunction = 1,
        EndUserFunction = 2,
        PenetrableFunction = 4,
        Volatile = 8,
        AcceptsReferences = 16,

        /// <summary>The result depends on the cell the formula is in (ROW(), a relative name): recalculated per cell.</summary>
        ContextSensitive = 32,
    }
}
