using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// An object that gives an export form of itself (for example the Excel entity of a rule).
    /// </summary>
    internal interface JalneFenExporter
    {
        bool CanExportTo(Type type);

        object ExportTo(Type type);
    }
}
