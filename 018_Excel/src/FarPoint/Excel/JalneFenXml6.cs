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
    public interface JalneFenXml6 : FarPoint.Excel.JalneFenXml
    {
        // get offset
        int ExcelGetOffset(short sheet, int index, double offset, bool isRowOffset);
    }
}
