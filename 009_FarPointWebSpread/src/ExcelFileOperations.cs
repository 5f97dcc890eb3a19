using System;
using System.IO;
using System.Collections;
using System.Globalization;
using System.Drawing.Design;
using System.Drawing.Printing;
using FarPoint.Web.Spread;
using FarPoint.Web.Spread.Model;
using FarPoint.Excel;

namespace FarPoint.Web.Spread
{
    /// <summary>
    /// Wraps one FarPoint Excel reader/writer for either a whole RalraNo or a single SheetView.
    /// Import and export problems reported as ExcelException become entries in the caller's warning
    /// list. Other failures are rethrown as ApplicationException, with the cause kept as the inner
    /// exception.
    /// </summary>
    internal class ExcelFileOperations
    {
        /// <summary>
        /// Created on first use and kept for later calls. A kept instance is reset with Init before
        /// it checks or opens anything again.
        /// </summary>
        Excel excel;
        RalraNo spread;
        SheetView sheet;
        string password;

        #region Initialize

        /// <summary>
        /// Initializes a new instance of the ExcelFileOperations class with the specified RalraNo object.
        /// </summary>
        /// <param name="spread">The RalraNo object.</param>
        public ExcelFileOperations(RalraNo spread)
        {
            this.spread = spread;
        }

        /// <summary>
        /// Initializes a new instance of the ExcelFileOperations class with the specified SheetView object.
        /// </summary>
        /// <param name="sheet">The SheetView object.</param>
        public ExcelFileOperations(SheetView sheet)
        {
            this.sheet = sheet;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the password for the excel file.
        /// </summary>
        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                password = value;
            }
        }

        #endregion

        #region VerifyFile

        /// <summary>
        /// Opens the file read-only and closes it at once, only to prove it can be read. Any
        /// failure to open, including a missing file, comes out as ApplicationException rather than
        /// as a false result.
        /// </summary>
        internal bool VerifyFile(string fileName)
        {
            FileStream stream = null;
            bool exists = true;
            try
            {
                stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            }
            catch (System.Exception ex)
            {
                ApplicationException appEx = new ApplicationException("Error Verifying file", ex);
                throw appEx;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                    exists = true;
                }
                else
                {
                    exists = false;
                }
            }
            return exists;
        }


        #endregion

        #region IsExcelFile

        /// <summary>
        /// Determines whether the specific file is an Excel file.
        /// </summary>
        /// <param name="fileName">
        /// The full name of the file.
        /// </param>
        /// <param name="workbookType">
        /// Returns the workbook type.
        /// </param>
        public bool IsExcelFile(string fileName, ref FarPoint.Excel.ExcelWorkbookType workbookType)
        {
            bool isExcelFile = false;

            // This check runs outside the try below, so an unreadable file throws instead of
            // returning false.
            if (VerifyFile(fileName) == false)
            {
                return false;
            }

            try
            {
                if (excel == null)
                {
                    // The spread takes precedence when both are set. If neither is set, excel
                    // stays null and the call below fails into the catch, giving false.
                    if (spread != null)
                    {
                        excel = new Excel(spread);
                    }
                    else if (sheet != null)
                    {
                        excel = new Excel(sheet);
                    }
                }
                else
                {
                    excel.Init();
                }

                isExcelFile = excel.IsExcelFile(fileName, ref workbookType);
            }
            catch (Exception)
            {
                // Any failure, including a malformed file, reports false. The caller cannot tell
                // it apart from "not Excel".
                isExcelFile = false;
            }
            return isExcelFile;
        }

        #endregion

        /// <summary>
        /// The function opens an Excel file.
        /// </summary>
        /// <param name="fileName">
        /// The full path name of the file.
        /// </param>
        /// <param name="stream">
        /// The stream containing the Excel data. 
        /// </param>
        /// <param name="spreadSheetIndex">
        /// The Spread sheet index. A -1 value specifies that all sheets be opened.
        /// </param>
        /// <returns>
        /// If the function succeeds, the return value is true; 
        /// otherwise false.
        /// </returns>
        #region Open Excel
        public bool OpenExcel(string fileName, Stream stream, int spreadSheetIndex, string spreadSheetName, int excelSheetIndex, string excelSheetName, ExcelOpenFlags openFlags, FarPoint.Excel.ExcelWarningList warningList)
        {
            ArrayList excelSheetNames = null;
            // Stays 1 when this instance was built from a single SheetView.
            int spreadSheetCount = 1;
            bool openedSheet = true;
            bool useFileName = true;

            // An empty or null file name means the data comes from the stream.
            if (fileName == null || fileName.Length == 0)
            {
                useFileName = false;
            }

            if (spread != null)
            {
                spreadSheetCount = spread.Sheets.Count;
            }

            if (useFileName)
            {
                try
                {
                    if (VerifyFile(fileName) == false)
                    {
                        return false;
                    }
                }
                catch (System.Exception ex)
                {
                    ApplicationException appEx = new ApplicationException("Error Opening file", ex);
                    throw appEx;
                }
            }

            if (spreadSheetIndex != -1)
            {
                // The range is 0 to count-1. For example, with 3 sheets, index 3 throws
                // SpreadSheetIndexNotValid.
                if (spreadSheetIndex < -1 || spreadSheetIndex > spreadSheetCount - 1)
                {
                    string error = "The specified Spread sheet index: ";
                    error += spreadSheetIndex.ToString(CultureInfo.InvariantCulture);
                    error += " is not between 0 and " + (spreadSheetCount - 1).ToString(CultureInfo.InvariantCulture);
                    FarPoint.Excel.ExcelException ex = new FarPoint.Excel.ExcelException(error, FarPoint.Excel.ExcelExceptionCode.SpreadSheetIndexNotValid);
                    throw ex;
                }

                // Swaps a blank sheet into the target slot so the other sheets keep their
                // positions.
                spread.Sheets.RemoveAt(spreadSheetIndex);
                SheetView sheet = new SheetView();
                spread.Sheets.Insert(spreadSheetIndex, sheet);
            }
            else if (spreadSheetName != null && spreadSheetName.Length > 0)
            {
                // The name match ignores case (invariant upper-casing). The first sheet with a
                // matching name wins.
                string sheetName14 = spreadSheetName.ToUpper(CultureInfo.InvariantCulture);
                for (int i = 0; i < spreadSheetCount; i++)
                {
                    if (spread.Sheets[i].SheetName.ToUpper(CultureInfo.InvariantCulture).Equals(sheetName14))
                    {
                        spreadSheetIndex = i;
                        break;
                    }
                }

                if (spreadSheetIndex == -1)
                {
                    string error = "The specified Spread sheet name: " + spreadSheetName + " is not valid.";
                    FarPoint.Excel.ExcelException ex = new FarPoint.Excel.ExcelException(error, FarPoint.Excel.ExcelExceptionCode.SpreadSheetNameNotValid);
                    throw ex;
                }

                spread.Sheets.RemoveAt(spreadSheetIndex);
                SheetView sheet = new SheetView();
                spread.Sheets.Insert(spreadSheetIndex, sheet);
            }

            // The workbook's sheet names are read here only to validate the requested Excel index
            // or name.
            if (excelSheetIndex != -1 || (excelSheetName != null && excelSheetName.Length > 0))
            {
                if (excelSheetIndex < -1)
                {
                    string error = "The specified Excel sheet index: " + excelSheetIndex.ToString(CultureInfo.InvariantCulture);
                    error += " is invalid.";
                    FarPoint.Excel.ExcelException ex = new FarPoint.Excel.ExcelException(error, FarPoint.Excel.ExcelExceptionCode.ExcelSheetIndexNotValid);
                    throw ex;
                }

                try
                {
                    if (useFileName)
                    {
                        excelSheetNames = new ArrayList(GetExcelSheetNames(fileName));
                    }
                    else
                    {
                        excelSheetNames = new ArrayList(GetExcelSheetNames(stream));
                    }
                }
                catch (FarPoint.Excel.ExcelException ex)
                {
                    // A readable-but-invalid workbook becomes a warning and a false result, not an
                    // exception. Only ExcelFileNotValid keeps its own code; every other code is
                    // reported as None.
                    if (warningList != null)
                    {
                        FarPoint.Excel.ExcelWarningCode code = FarPoint.Excel.ExcelWarningCode.General;
                        switch (ex.Code)
                        {
                            case FarPoint.Excel.ExcelExceptionCode.ExcelFileNotValid:
                                code = FarPoint.Excel.ExcelWarningCode.CannotOpen;
                                break;
                        }
                        warningList.AddWarning(ex.Message, code);
                    }
                    openedSheet = false;
                }
                catch (System.Exception ex)
                {
                    ApplicationException appEx = new ApplicationException("Error Opening file", ex);
                    throw appEx;
                }

                // Null or no names also means nothing is opened. No exception is raised in that
                // case.
                if (excelSheetNames == null || excelSheetNames.Count == 0)
                {
                    openedSheet = false;
                }
                else
                {
                    int excelSheetCount = excelSheetNames.Count;

                    if (excelSheetIndex != -1)
                    {
                        // With 2 Excel sheets, index 2 or more throws ExcelSheetIndexNotValid.
                        if (excelSheetIndex > excelSheetCount - 1)
                        {
                            string error = "The specified Excel sheet index: ";
                            error += excelSheetIndex.ToString(CultureInfo.InvariantCulture);
                            error += " is not between 0 and " + (excelSheetCount - 1).ToString(CultureInfo.InvariantCulture);
                            FarPoint.Excel.ExcelException ex = new FarPoint.Excel.ExcelException(error, FarPoint.Excel.ExcelExceptionCode.ExcelSheetIndexNotValid);
                            throw ex;
                        }
                    }
                    else
                    {
                        // The name is replaced by its upper-cased form, so the error below shows
                        // it in capitals.
                        excelSheetName = excelSheetName.ToUpper(CultureInfo.InvariantCulture);
                        for (int i = 0; i < excelSheetCount; i++)
                        {
                            if (((string)excelSheetNames[i]).ToUpper(CultureInfo.InvariantCulture).Equals(excelSheetName))
                            {
                                excelSheetIndex = i;
                                break;
                            }
                        }

                        if (excelSheetIndex == -1)
                        {
                            string error = "The specified Excel sheet name: " + excelSheetName + " is not valid.";
                            FarPoint.Excel.ExcelException ex = new FarPoint.Excel.ExcelException(error, FarPoint.Excel.ExcelExceptionCode.ExcelSheetNameNotValid);
                            throw ex;
                        }
                    }
                }
            }

            // No Excel sheet chosen and no Spread sheet chosen means every workbook sheet is
            // loaded. The grid's named styles and sheets are cleared first. If only a Spread sheet
            // was chosen, the first Excel sheet (0) is loaded into it.
            if (openedSheet && excelSheetIndex == -1 && spread != null)
            {
                if (spreadSheetIndex == -1)
                {
                    spread.NamedStyles.Clear();
                    spread.Sheets.Clear();
                }
                else
                {
                    excelSheetIndex = 0;
                }
            }
            else
            {
                // A specific Excel sheet was chosen. It goes into the chosen Spread sheet, or into
                // sheet 0 when none was chosen. With no sheets present there is nowhere to load
                // it, so nothing is opened.
                if (spreadSheetCount == 0)
                {
                    openedSheet = false;
                }
                if (spreadSheetIndex == -1)
                {
                    spreadSheetIndex = 0;
                }
                if (openedSheet)
                {
                    // The fresh sheet shares the spread's named styles and starts unprotected so
                    // the import can write to it.
                    spread.Sheets[spreadSheetIndex] = new SheetView(spread.NamedStyles);
                    spread.Sheets[spreadSheetIndex].Protect = false;
                }
            }

            if (openedSheet)
            {
                // The spread's style-change handler is detached for the whole import. The styles
                // the import adds then do not call OnNamedStylesChanged one by one. It is attached
                // again after the load.
                spread.NamedStyles.Changed -= new NamedStyleCollectionEventHandler(spread.OnNamedStylesChanged);

                if (excel == null)
                {
                    if (spread != null)
                    {
                        excel = new Excel(spread);
                    }
                    else if (sheet != null)
                    {
                        excel = new Excel(sheet);
                    }
                }
                else
                {
                    excel.Init();
                }

                // The password is copied onto the reader before every open, so a change between
                // calls takes effect.
                excel.Password = password;
                try
                {
                    if (useFileName)
                    {
                        openedSheet = excel.Open(fileName, spreadSheetIndex, excelSheetIndex, openFlags);
                    }
                    else
                    {
                        openedSheet = excel.Open(stream, spreadSheetIndex, excelSheetIndex, openFlags);
                    }

                    if (warningList != null)
                    {
                        // Warnings the reader collected are appended to the caller's list even
                        // when the open succeeded.
                        excel.WarningList.CopyTo(warningList);
                    }
                }
                catch (FarPoint.Excel.ExcelException ex)
                {
                    if (warningList != null)
                    {
                        FarPoint.Excel.ExcelWarningCode code = FarPoint.Excel.ExcelWarningCode.General;
                        switch (ex.Code)
                        {
                            case FarPoint.Excel.ExcelExceptionCode.ExcelFileNotValid:
                                code = FarPoint.Excel.ExcelWarningCode.CannotOpen;
                                break;
                        }
                        warningList.AddWarning(ex.Message, code);
                    }
                    openedSheet = false;
                }
                catch (System.Exception ex)
                {
                    ApplicationException appEx = new ApplicationException("Error Opening file", ex);
                    throw appEx;
                }

                spread.NamedStyles.Changed += new NamedStyleCollectionEventHandler(spread.OnNamedStylesChanged);
                // Records one style-info version change for the whole import.
                NamedStyleCollection.IncreaseStyleInfoVersion();
            }
          
            return openedSheet;
        }
        #endregion

        #region GetExcelSheetNames
        /// <summary>
        /// The function gets the sheet names from an Excel file.
        /// </summary>
        /// <param name="fileName">
        /// The full path name of the Excel file.
        /// </param>
        /// <returns>
        /// If the function succeeds, the return value is an array of strings with
        /// one string entry per Excel sheet; otherwise a null value is returned.
        /// </returns>
        public static string[] GetExcelSheetNames(string fileName)
        {
            Excel excel = new Excel();
            ArrayList list = null;
            string[] sheetNames = null;
            FileStream stream = null;

            try
            {
                // Opening and closing first turns an unreadable path into ApplicationException
                // before the workbook is parsed.
                stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                stream.Close();
            }
            catch (System.Exception ex)
            {
                ApplicationException appEx = new ApplicationException("Error Getting Excel Sheet", ex);
                throw appEx;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }

            list = excel.GetSheetNames(fileName);
            // A null list from the reader is passed on as a null array, not an empty one.
            if (list != null)
            {
                sheetNames = new string[list.Count];
                list.CopyTo(sheetNames);
            }

            return sheetNames;

        }
        #endregion

        #region SaveExcel

        /// <summary>
        /// The function save the control contents to an Excel file.
        /// </summary>
        /// <param name="fileName">
        /// The full path name of the file.
        /// </param>
        /// <returns>
        /// If the function succeeds, the return value is true; 
        /// otherwise false.
        /// </returns>
        public bool SaveExcel(string fileName, IncludeHeaders includeHeaders, FarPoint.Excel.ExcelWarningList warningList)
        {
            return SaveExcel(fileName, null, includeHeaders, warningList);
        }

        private bool SaveExcel(string fileName, Stream stream, IncludeHeaders includeHeaders, ExcelWarningList warningList)
        {
            ExcelSaveFlags saveFlags = ExcelSaveFlags.NoFlagsSet;
            // Only the three custom-only choices set header flags. BothCustomOnly sets both. Any
            // other choice saves with no flags.
            if (includeHeaders == IncludeHeaders.RowHeadersCustomOnly)
            {
                saveFlags = ExcelSaveFlags.SaveCustomRowHeaders;
            }
            else if (includeHeaders == IncludeHeaders.ColumnHeadersCustomOnly)
            {
                saveFlags = ExcelSaveFlags.SaveCustomColumnHeaders;
            }
            else if (includeHeaders == IncludeHeaders.BothCustomOnly)
            {
                saveFlags = ExcelSaveFlags.SaveCustomRowHeaders | ExcelSaveFlags.SaveCustomColumnHeaders;
            }

            return SaveExcel(fileName, stream, saveFlags, warningList);
        }
        #endregion

        #region SaveExcel2
        /// <summary>
        /// The function saves the control contents to an Excel file.
        /// </summary>
        /// <param name="fileName">
        /// The full path name of the file.
        /// </param>
        /// <returns>
        /// If the function succeeds, the return value is true; 
        /// otherwise false.
        /// </returns>
        public bool SaveExcel(string fileName, ExcelSaveFlags saveFlags, FarPoint.Excel.ExcelWarningList warningList)
        {
            return SaveExcel(fileName, null, saveFlags, warningList);
        }

        private bool SaveExcel(string fileName, Stream stream, ExcelSaveFlags saveFlags, FarPoint.Excel.ExcelWarningList warningList)
        {
            bool isSuccess = true;

            // isSuccess also picks the target. True saves to fileName; false (no name given) saves
            // to the stream.
            if (fileName == null || fileName.Length == 0)
            {
                isSuccess = false;
            }

            try
            {
                if (excel == null)
                {
                    excel = new Excel(spread);
                }
                // UseOOXMLFormat (bit 0x0010) selects the Excel 2007 format. Without it, the 2003
                // format is written.
                if ((saveFlags & ExcelSaveFlags.UseOOXMLFormat) == ExcelSaveFlags.UseOOXMLFormat)
                {
                    //exporting to Excel 2007
                    excel.ExportingTo = Excel.ExcelVersion.Excel2007;
                }
                else
                {
                    excel.ExportingTo = Excel.ExcelVersion.Excel2003;
                }

                // A spread with no sheets is never saved, whichever target was given. The reason
                // goes into the warning list.
                if (spread.Sheets.Count <= 0)
                {
                    excel.WarningList.AddWarning("Spread must contain at least one sheet to save to an Excel format file.", ExcelWarningCode.General);
                    isSuccess = false;
                }
                else if (isSuccess)
                {
                    // At least one visible sheet is required only for file saves. Stream saves
                    // skip this check.
                    bool haveVisibleSheet = false;
                    for (int i = 0; i < spread.Sheets.Count; i++)
                    {
                        if (spread.Sheets[i].Visible)
                        {
                            haveVisibleSheet = true;
                            break;
                        }
                    }

                    if (haveVisibleSheet)
                    {
                        isSuccess = excel.Save(fileName, saveFlags);
                    }
                    else
                    {
                        excel.WarningList.AddWarning("Spread must contain at least one visible sheet to save to an Excel format file.", ExcelWarningCode.General);
                        isSuccess = false;
                    }
                }
                else
                {
                    isSuccess = excel.Save(stream, saveFlags);
                }

                // Copied even after a failed save, so the caller sees the "at least one sheet"
                // warnings added above.
                if (warningList != null)
                {
                    excel.WarningList.CopyTo(warningList);
                }
            }
            catch (System.Exception ex)
            {
                ApplicationException appEx = new ApplicationException("Error saving Excel file", ex);
                throw appEx;
            }
            return isSuccess;
        }
        #endregion

        #region IsExcelStream

        /// <summary>
        /// Determines whether the specific stream is an Excel file stream.
        /// </summary>
        /// <param name="stream">
        /// The stream to check.
        /// </param>
        /// <param name="workbookType">
        /// Returns the workbook type.
        /// </param>
        public bool IsExcelStream(Stream stream, ref FarPoint.Excel.ExcelWorkbookType workbookType)
        {
            bool isExcelFile = false;

            try
            {
                if (excel == null)
                {
                    if (spread != null)
                    {
                        excel = new Excel(spread);
                    }
                    else if (sheet != null)
                    {
                        excel = new Excel(sheet);
                    }
                }
                else
                {
                    excel.Init();
                }

                // Any exception, including one from a null reader, reports false.
                isExcelFile = excel.IsExcelStream(stream, ref workbookType);
            }
            catch
            {
                isExcelFile = false;
            }
            return isExcelFile;
        }

        #endregion

        #region GetExcelSheetNames

        /// <summary>
        /// The function gets the sheet names from a stream.
        /// </summary>
        /// <param name="stream">
        /// The stream containing the Excel data.
        /// </param>
        /// <returns>
        /// If the function succeeds, the return value is an array of strings with
        /// one string entry per Excel sheet; otherwise a null value is returned.
        /// </returns>
        public static string[] GetExcelSheetNames(Stream stream)
        {
            Excel excel = new Excel();
            ArrayList list = null;
            string[] sheetNames = null;

            // Unlike the file overload, no readability check runs first. Errors come straight from
            // the reader.
            list = excel.GetSheetNames(stream);
            if (list != null)
            {
                sheetNames = new string[list.Count];
                list.CopyTo(sheetNames);
            }

            return sheetNames;
        }
        #endregion

        #region SaveExcel

        /// <summary>
        /// The function save the control contents to an Excel file.
        /// </summary>
        /// <param name="stream">
        /// The stream that will contain the Excel data. 
        /// </param>
        /// <param name="saveFlags">
        /// The save options to use. 
        /// </param>
        /// <returns>
        /// If the function succeeds, the return value is true; 
        /// otherwise false.
        /// </returns>
        public bool SaveExcel(Stream stream, ExcelSaveFlags saveFlags, FarPoint.Excel.ExcelWarningList warningList)
        {
            return SaveExcel((string)null, stream, saveFlags, warningList);
        }
        #endregion

    }
}
