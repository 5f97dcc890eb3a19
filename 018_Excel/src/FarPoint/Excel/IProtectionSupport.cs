/*
 * Declares get/set pairs for workbook protection (passwords plus locks for structure, windows and
 * revisions), for per-sheet protection flags, and for hash-based workbook structure protection.
 * Each getter returns its values through ref parameters in the same order as its setter, so the
 * caller passes in storage that the call fills. Every method reports its outcome as a bool.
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
    public interface IProtectionSupport
    {
        #region Document Protection
        /// <summary>
        /// Passwords are passed as byte arrays, and the three flags choose which parts of the
        /// workbook are locked.
        /// </summary>
        bool ExcelSetWorkbookProtection(byte[] workbookPassword, byte[] revisionsPassword,
            bool lockStructure, bool lockWindows, bool lockRevision);

        bool ExcelGetWorkbookProtection(ref byte[] workbookPassword, ref byte[] revisionsPassword,
            ref bool lockStructure, ref bool lockWindows, ref bool lockRevision);
        #endregion

        #region Worksheet protection
        // set worksheet protection
        bool ExcelSetSheetViewProtection(short sheetIndex, Byte[] password, bool sheet, bool objects, bool scenarios, bool formatCells,
            bool formatColumns, bool formatRows, bool insertColumns, bool insertRows, bool insertHyperlinks, bool deleteColumns,
            bool deleteRows, bool selectLockedCells, bool sort, bool autoFilter, bool pivotTables, bool selectUnlockedCells);

        /// <summary>
        /// The sheet index is the only input; the password and every permission flag come back
        /// through ref, in the same order the setter takes them.
        /// </summary>
        bool ExcelGetSheetViewProtection(short sheetIndex, ref Byte[] password, ref bool sheet, ref bool objects, ref bool scenarios, ref bool formatCells,
            ref bool formatColumns, ref bool formatRows, ref bool insertColumns, ref bool insertRows, ref bool insertHyperlinks, ref bool deleteColumns,
            ref bool deleteRows, ref bool selectLockedCells, ref bool sort, ref bool autoFilter, ref bool pivotTables, ref bool selectUnlockedCells);
        #endregion


        #region work book protection
        /// <summary>
        /// Read-only flag for whether the workbook structure is protected; the next property gives
        /// the same for windows.
        /// </summary>
        bool IsProtectedWorkbookStructure { get;}
        bool IsProtectedWorkbookWindow { get;}
        
        // set or get workbook structure
        bool ExcelSetWorkbookProtectedStructure(Byte[] hashValue, Byte[] saltValue, UInt32 spinCount, 
            bool lockStructure, string algorithmName);

        /// <summary>
        /// Returns the hash, salt, spin count and algorithm name instead of a password, in the same
        /// order the setter takes them.
        /// </summary>
        bool ExcelGetWorkbookProtectedStructure(ref Byte[] hashValue, ref Byte[] saltValue, ref UInt32 spinCount,
            ref bool lockStructure, ref string algorithmName);
        #endregion

    }
}
