using System;
using System.ComponentModel;
using System.Security.Cryptography;

using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;

namespace FarPoint.Excel
{
    /// <summary>
    /// JalneFenXml interface provide methods for access and change the XML file.
    /// </summary>
    [CLSCompliantAttribute(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public interface JalneFenXml4 : FarPoint.Excel.JalneFenXml
    {
        // set Row Info
        bool ExcelSetRowInfo(short sheet, int row, int colFirstDef, int colLastDefPlus1, int styleIndex,
            double height,
            bool hidden, byte outlineLevel, bool collapsed, bool customHeight);
    }
}
