using System;
using FarPoint.Web.Spread;

namespace FarPoint.Web.Spread.Design4.Editor
{
    /// <summary>
    /// Action used to update formula.
    /// </summary>
    /// <param name="cell">Selected cell.</param>
    internal delegate void UpdateCellFormula(Cell cell);
}
