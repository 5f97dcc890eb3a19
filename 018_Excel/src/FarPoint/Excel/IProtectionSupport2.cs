/*
 * Adds overloads of the sheet protection get and set calls that carry an algorithm name, hash,
 * salt and spin count after the usual flags. With these, sheet protection can be described by a
 * hash as well as by a password.
 */
using System;
using System.ComponentModel;
using System.Security.Cryptography;

using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;

namespace FarPoint.Excel
{
    /// <summary>
    /// IProtection interface provide methods for access and change the properties for
    /// Excel protection.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public interface IProtectionSupport2 : IProtectionSupport
    {
        #region Worksheet protection
        // set worksheet protection
        bool ExcelSetSheetViewProtection(short sheetIndex, Byte[] password, bool sheet, bool objects, bool scenarios, bool formatCells,
            bool formatColumns, bool formatRows, bool insertColumns, bool insertRows, bool insertHyperlinks, bool deleteColumns,
            bool deleteRows, bool selectLockedCells, bool sort, bool autoFilter, bool pivotTables, bool selectUnlockedCells,
            // extended sheet protection
            string algorithmName, Byte[] hashValue, Byte[] saltValue, UInt32 spinCount);

        /// <summary>
        /// Gives the same ref outputs as the base getter, followed by the four hash fields in the
        /// setter's order; the base overload stays available to callers that do not need them.
        /// </summary>
        bool ExcelGetSheetViewProtection(short sheetIndex, ref Byte[] password, ref bool sheet, ref bool objects, 
            ref bool scenarios, ref bool formatCells,
            ref bool formatColumns, ref bool formatRows, ref bool insertColumns, ref bool insertRows, ref bool insertHyperlinks,
            ref bool deleteColumns,
            ref bool deleteRows, ref bool selectLockedCells, ref bool sort, ref bool autoFilter, ref bool pivotTables, 
            ref bool selectUnlockedCells,
            // extended sheet protection
            ref string algorithmName, ref Byte[] hashValue, ref Byte[] saltValue, ref UInt32 spinCount);
        #endregion

    }
}
