using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Diagnostics;

using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;

namespace FarPoint.Excel
{
    /// <summary>
    /// JalneFenXml interface provide methods for access and change the XML file.
    /// </summary>
    [CLSCompliantAttribute(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public interface JalneFenXml5 : FarPoint.Excel.JalneFenXml
    {
        // set Conditional Format
        bool ExcelSetConditionalFormat(short sheet, CT_ConditionalFormatting[] cfCF,
            ArrayList themeColors, CT_RgbColor[] indexedRgbColors);

        // get Conditional Format
        bool ExcelGetConditionalFormats(short sheet, out CT_ConditionalFormatting[] cfCF);

        // set custom names
        bool ExcelSetCustomNames(ArrayList sheetIndexList, ArrayList customNameList,
            ArrayList customNameDefinitionList, List<string> commentList);
    }
}
