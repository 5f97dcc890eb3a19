using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.IO.OpenXml
{
    /// <summary>A host that writes some cells itself when a workbook is saved.</summary>
    public interface ICellExporter
    {
        /// <summary>Writes a cell itself; false leaves it to the default writer.</summary>
        bool Export(ExportContext context, int colIndex, int rowIndex, object cellValue, Expression formula, int funcId, IPrimitiveValue computedValue);
    }
}
