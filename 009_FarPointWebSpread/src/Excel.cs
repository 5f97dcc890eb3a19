/*
 * Connects workbook files and streams to the spreadsheet's sheet objects. Each public Open, Save,
 * GetSheetNames, IsExcelFile and IsExcelStream call creates an ExcelFileHandler, passes it this
 * object and the file or stream, and returns or wraps its result. This object implements the read
 * and write interfaces whose methods, such as ExcelAddSheet, ExcelSetCustomNames and
 * ExcelSetConditionalFormat, put sheets, names and formats into either a whole workbook (spread)
 * or one SheetView (sheet). Open and Save set shared state first. The excelSheetIndex and
 * spreadSheetIndex fields choose between loading the whole workbook and loading one workbook sheet
 * into one target sheet, and IndexMap applies that choice to each sheet number the callbacks
 * receive. Init resets the parse-time lists before a full load or a save, while Finish applies
 * deferred validation data, empties the lists and clears each sheet's deserializing flag.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using FarPoint.CalcEngine;
using FarPoint.Excel;
using FarPoint.Web.Spread;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
    #region Excel file handler

    internal partial class Excel : JalneFenRead, JalneFenBiffRead, JalneFenWrite, JalneFenXml, JalneFenBiffWrite, IParseFormatHandler
    {
        private const string PRINT_AREA = "_xlnm.Print_Area";
        private const string PRINT_TITLES = "_xlnm.Print_Titles";
        /// <summary>
        /// Bit masks tested against saveFlags by IsSaveRowHeaders and IsSaveColumnHeaders; a flags
        /// value of 6 sets both bits.
        /// </summary>
        private const int SAVE_ROW_HEADERS_FLAG = 2;
        private const int SAVE_COLUMN_HEADERS_FLAG = 4;

        /// <summary>
        /// Workbook target. When it is non-null, the callbacks find their sheet through
        /// spread.Sheets; otherwise they write to the single sheet field. Each constructor that
        /// takes an argument sets exactly one of the two.
        /// </summary>
        protected RalraNo spread;
        protected SheetView sheet;
        /// <summary>
        /// These lists hold state between reader callbacks. Init clears all of them and Finish
        /// clears most of them, so a new full load or a save does not start with leftovers.
        /// </summary>
        protected ArrayList styleList = new ArrayList();
        protected ArrayList isStyleComposedList = new ArrayList();
        protected ArrayList cellStyleIndexList = new ArrayList();
        protected ArrayList cellValueList = new ArrayList();
        protected ArrayList cellFormulaList = new ArrayList();
        protected ArrayList cellNotDefaultList = new ArrayList();
        protected ArrayList colInfoList = new ArrayList();
        protected ArrayList excelExternNames = new ArrayList();
        /// <summary>
        /// ExcelSetCustomNames replaces this list with the one it receives. Formula conversion is
        /// then given the list so that it can resolve names.
        /// </summary>
        protected ArrayList customNameList = new ArrayList();
        protected ArrayList substituteNames = new ArrayList();
        protected ArrayList sheetSources = new ArrayList();
        /// <summary>
        /// A list of lists. ExcelSetExternName appends each name to the last inner list, and
        /// ExcelSetCustomNames passes the whole structure to formula conversion.
        /// </summary>
        protected ArrayList externSheetList = new ArrayList();
        private ArrayList externSheetSourceList = new ArrayList();
        protected ExcelSaveFlags saveFlags;
        protected ExcelOpenFlags openFlags;
        protected ExcelWarningList warningList = new ExcelWarningList();
        /// <summary>
        /// Created by the spread and sheet constructors for the chosen target, and cleared by both
        /// Init and Finish.
        /// </summary>
        protected SharedFormulaList sharedFormulaList;

        private int excelNamedStyleIndex;
        /// <summary>
        /// Open increments this for each single-sheet load, and Init sets it back to 0.
        /// </summary>
        private int excelSheetNamedStyleIndex = -1;
        /// <summary>
        /// -1 means the whole workbook is being loaded; any other value is the workbook sheet being
        /// loaded. Together with spreadSheetIndex it decides what IndexMap returns and whether
        /// ExcelAddSheet creates a sheet or reuses one.
        /// </summary>
        private int excelSheetIndex = -1;
        /// <summary>
        /// Target sheet in spread for a single-sheet load, or -1. Open sets it when the caller
        /// names a target, and ExcelAddSheet sets it when it appends the target sheet itself.
        /// </summary>
        private int spreadSheetIndex = -1;
        /// <summary>
        /// Default style name given to each sheet that ExcelAddSheet creates. At the end of a
        /// single-sheet Open it is also copied onto the target sheet.
        /// </summary>
        private string currentSheetDefaultStyleName;
        private string dateTimeFormatCharsString = "dDfFgGmMrRstTuUyY";
        private float defaultFontSize = 8.5f;
        private double dyPixelsPerInch = -1;
        private double dxPixelsPerInch = -1;
        ArrayList objIdList = null;
        ArrayList supBookList = null;
        /// <summary>
        /// Set by ExcelSet1904 and reset to false by Init.
        /// </summary>
        bool is1904Date = false;
        /// <summary>
        /// Sheet that ExcelAddSheet makes active as soon as the workbook has more sheets than this
        /// index.
        /// </summary>
        int activeSheetIndex = 0;
        int activePaneIndex = 0;
        bool workbookHasExternNames;
        internal Excel.ExcelVersion ExportingTo;
        private string password;

        /// <summary>
        /// Validation entries held back until Finish. Each entry is an object[] of column, row,
        /// first formula parts and second formula parts.
        /// </summary>
        ArrayList g_ValData = new ArrayList();

        private ArrayList externSources = null;
        Hashtable sharedFormulaTable = new Hashtable();

        private ArrayList columnHeaderRows;
        private ArrayList rowHeaderColumns;

        /// <summary>
        /// The field is static, so every constructor call reloads the single instance that all
        /// Excel objects share.
        /// </summary>
        internal static System.Resources.ResourceManager resourceMgr;


        #region Builder(s)
        public Excel()
        {
            // Every constructor runs this through the this() chain before it sets its target.
            resourceMgr = ExcelFileHandler.GetResources();
        }
        public Excel(RalraNo spread) : this()
        {
            this.spread = spread;
            // The shared formula list is bound to the same target that the callbacks write into.
            sharedFormulaList = new SharedFormulaList(spread);
        }
        public Excel(SheetView sheet) : this()
        {
            this.sheet = sheet;
            sharedFormulaList = new SharedFormulaList(sheet);
        }

        #endregion

        #region Public properties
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


        #region Public methodsz
        /// <summary>
        /// Returns the object to a fresh state before a full workbook load or any save. It clears
        /// every parse list and replaces the warning list, so warnings from earlier calls do not
        /// appear in the next result. Both sheet indexes go back to -1, which IndexMap reads as
        /// whole-workbook mode.
        /// </summary>
        public void Init()
        {
            saveFlags = 0;
            openFlags = 0;
            excelSheetNamedStyleIndex = 0;

            styleList.Clear();

            isStyleComposedList.Clear();
            cellStyleIndexList.Clear();
            cellValueList.Clear();
            cellFormulaList.Clear();
            cellNotDefaultList.Clear();
            colInfoList.Clear();
            excelExternNames.Clear();
            customNameList.Clear();
            substituteNames.Clear();
            externSheetList.Clear();
            externSheetSourceList.Clear();
            sheetSources.Clear();
            externSheetList.Clear();
            sharedFormulaList.Clear();
            // A new list is created rather than cleared, so a list reference that a caller
            // obtained earlier through WarningList keeps its old warnings.
            warningList = new ExcelWarningList();
            excelNamedStyleIndex = 0;
            excelSheetIndex = -1;
            spreadSheetIndex = -1;
            objIdList = null;
            supBookList = null;
            is1904Date = false;
            workbookHasExternNames = false;
        }

        public ExcelWarningList WarningList
        {
            get
            {
                return warningList;
            }
        }
        public ExcelSaveFlags SaveFlags
        {
            get
            {
                return saveFlags;
            }
            set
            {
                saveFlags = value;
            }
        }

        public ExcelOpenFlags OpenFlags
        {
            get
            {
                return openFlags;
            }
            set
            {
                openFlags = value;
            }
        }

        /// <summary>
        /// Tests the SAVE_COLUMN_HEADERS_FLAG bit. For example, saveFlags 4 or 6 gives true and 2
        /// gives false.
        /// </summary>
        protected bool IsSaveColumnHeaders()
        {
            if (((int)saveFlags & SAVE_COLUMN_HEADERS_FLAG) == SAVE_COLUMN_HEADERS_FLAG)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tests bit 2 the same way; saveFlags 2 or 6 gives true and 4 gives false.
        /// </summary>
        protected bool IsSaveRowHeaders()
        {
            if (((int)saveFlags & SAVE_ROW_HEADERS_FLAG) == SAVE_ROW_HEADERS_FLAG)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Turns a sheet number from the file into a sheet index in spread. In single-sheet mode
        /// every input maps to the one target: loading workbook sheet 2 into spread sheet 5 makes
        /// IndexMap(2), and any other value, return 5. In whole-workbook mode the number is
        /// returned unchanged.
        /// </summary>
        internal int IndexMap(int sheet)
        {
            // use the spread index to put in the value
            if (excelSheetIndex != -1)
            {
                return spreadSheetIndex;
            }
            return sheet;
        }

        /// <summary>
        /// Completes a load. Validation entries deferred in g_ValData are applied first, while the
        /// parse lists still hold their data. The lists are then emptied to free memory, and the
        /// deserializing flag is cleared on the target sheets.
        /// </summary>
        public void Finish()
        {
            if (g_ValData != null)
            {
                for (int i = 0; i < g_ValData.Count; i++)
                {
                    // Convert.ToInt32 accepts whatever numeric type the entry stored for column
                    // and row.
                    int col = Convert.ToInt32(((object[])g_ValData[i])[0]);
                    int row = Convert.ToInt32(((object[])g_ValData[i])[1]);
                    ArrayList formulaParts = (ArrayList)((object[])g_ValData[i])[2];
                    ArrayList formula2Parts = (ArrayList)((object[])g_ValData[i])[3];
                    // The third argument is passed as null for every deferred entry; only the two
                    // formula part lists are forwarded.
                    SetValidationData(col, row, formulaParts, null, formula2Parts);
                }
                // Emptying the list keeps a second Finish call from applying the same validations
                // again.
                g_ValData.Clear();
            }

            // NOTE: we cleanup some of the objects we created to parse the file
            // and other related objects to release memory
            if (styleList != null)
            {
                styleList.Clear();
            }
            if (isStyleComposedList != null)
            {
                isStyleComposedList.Clear();
            }
            if (cellStyleIndexList != null)
            {
                cellStyleIndexList.Clear();
            }
            if (cellValueList != null)
            {
                cellValueList.Clear();
            }
            if (cellFormulaList != null)
            {
                cellFormulaList.Clear();
            }
            if (colInfoList != null)
            {
                colInfoList.Clear();
            }
            if (cellNotDefaultList != null)
            {
                cellNotDefaultList.Clear();
            }
            if (customNameList != null)
            {
                customNameList.Clear();
            }
            if (externSheetList != null)
            {
                externSheetList.Clear();
            }
            if (sheetSources != null)
            {
                sheetSources.Clear();
            }
            if (sharedFormulaList != null)
            {
                sharedFormulaList.Clear();
            }
            if (supBookList != null)
            {
                supBookList.Clear();
            }

            // In workbook mode every sheet in spread leaves its loading state; otherwise only the
            // single sheet does.
            if (spread != null)
            {
                foreach (SheetView sv in spread.Sheets)
                {
                    sv.deserializing = false;
                }
            }
            else if (sheet != null)
            {
                sheet.deserializing = false;
            }
        }

        // Determines if the file is an excel file
        public bool IsExcelFile(string fileName, ref ExcelWorkbookType workbookType)
        {
            // The handler inspects the file itself. is2003 starts true and the handler may change
            // it, so true maps to BIFF and false to OOXML. A file the handler rejects gives None
            // and false.
            ExcelFileHandler handler = new ExcelFileHandler(this);
            bool is2003 = true;
            bool returnValue = handler.IsExcelFile(fileName, ref is2003);
            if (returnValue)
            {
                if (is2003)
                {
                    workbookType = ExcelWorkbookType.BIFF;
                }
                else
                {
                    workbookType = ExcelWorkbookType.OOXML;
                }

            }
            else
            {
                workbookType = ExcelWorkbookType.None;
            }
            return returnValue;
        }

        /// <summary>
        /// Opens an Excel file from an Excel stream
        /// </summary>
        /// <param name="fileName">
        /// Excel file name to open
        /// </param>
        /// <param name="spreadSheetIndex">
        /// index to the sheet within the spread workbook.  Used to support xls file containing more than one worksheet
        /// </param>
        /// <param name="excelSheetIndex">
        /// Excel index to which sheet in the workbook to load in
        /// </param>
        /// <param name="openFlags">
        /// Flags how to load the Excel File
        /// </param>
        public bool Open(string fileName, int spreadSheetIndex, int excelSheetIndex, ExcelOpenFlags openFlags)
        {
            // Both Open overloads choose the indexes the same way. Both -1 with a workbook target
            // resets everything and loads the whole file. Both -1 with a sheet target loads into
            // that sheet. A workbook sheet index alone appends that sheet. A spread sheet index
            // loads workbook sheet excelSheetIndex, or 0 when it is -1, into that existing sheet.
            ExcelFileHandler handler = new ExcelFileHandler(this);

            bool result = true;
            try
            {
                // Single-sheet mode starts without a target; only the branch with an explicit
                // spread sheet index sets one here.
                this.spreadSheetIndex = -1;
                if (spreadSheetIndex == -1)
                {
                    if (excelSheetIndex == -1)
                    {
                        if (spread != null)
                        {
                            // Init runs only for a full workbook load into spread, so single-sheet
                            // loads keep the names and lists already gathered.
                            Init();
                            this.excelSheetIndex = -1;
                        }
                        else if (sheet != null)
                        {
                            // With a single sheet target and no workbook index, the field points
                            // at the first workbook sheet.
                            excelSheetNamedStyleIndex++;
                            this.excelSheetIndex = 0;
                        }
                    }
                    else
                    {
                        excelSheetNamedStyleIndex++;
                        this.excelSheetIndex = excelSheetIndex;
                    }
                }
                else if (spreadSheetIndex != -1)
                {
                    excelSheetNamedStyleIndex++;
                    if (excelSheetIndex == -1)
                    {
                        // This reassigns the parameter itself, so the handler below also receives
                        // 0 instead of -1.
                        excelSheetIndex = 0;
                    }
                    this.excelSheetIndex = excelSheetIndex;
                    this.spreadSheetIndex = spreadSheetIndex;
                }
                else
                {
                    return false;
                }

                if (spread != null)
                {
                    spread.EnableCrossSheetReference = true;
                }

                // The local excelSheetIndex is passed, not the field. In the sheet-target branch
                // above, the field becomes 0 while the handler still receives -1.
                result = handler.Open(fileName, null, null, excelSheetIndex, openFlags, password, warningList);
            }
            catch (Exception e)
            {
                // Any failure, including one raised by a callback during parsing, reaches the
                // caller as an ApplicationException whose inner exception is the original.
                ApplicationException ae = new ApplicationException("Error Opening file", e);
                throw ae;
            }
            // This step relies on this.spreadSheetIndex being a valid sheet by now. Open sets it
            // for an explicit target, and ExcelAddSheet sets it when it appends the sheet for a
            // single-sheet load.
            if (excelSheetIndex != -1 && spread != null)
            {
                // "return" the sheet style back into the new sheet
                spread.Sheets[this.spreadSheetIndex].DefaultStyleName = currentSheetDefaultStyleName;
            }
            return result;
        }

        /// <summary>
        /// Returns an array of sheetnames within the file.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public ArrayList GetSheetNames(string fileName)
        {
            // The handler receives an empty list, a sheet index of -1 and no open flags. Whatever
            // it adds to the list is returned as the sheet names.
            ExcelFileHandler handler = new ExcelFileHandler(this);
            ArrayList result = new ArrayList();

            try
            {
                handler.Open(fileName, (Stream)null, result, -1, 0);
            }
            catch (Exception e)
            {
                ApplicationException ae = new ApplicationException("Error opening file.", e);
                throw ae;
            }

            return result;
        }

        /// <summary>
        /// Save the specified spreadsheet to the Excel file
        /// </summary>
        /// <param name="fileName">
        /// Excel file name to save to
        /// </param>
        public bool Save(string fileName)
        {
            // Zero means no save flags, so neither row nor column headers are requested.
            return Save(fileName, 0);
        }

        /// <summary>
        /// Save the specified spreadsheet to the Excel file
        /// </summary>
        /// <param name="fileName">
        /// Excel file name to save to
        /// </param>
        /// <param name="saveFlags">
        /// Flags how to save the Excel File
        /// </param>
        public bool Save(string fileName, ExcelSaveFlags saveFlags)
        {
            // Each save gets its own handler, which works against this object.
            ExcelFileHandler handler = new ExcelFileHandler(this);
            bool result = true;

            // reset all of the state values
            Init();
            // This must follow Init, because Init sets saveFlags back to 0 and the IsSave helpers
            // would then report false while the handler writes.
            this.saveFlags = saveFlags;

            result = handler.Save(fileName, saveFlags);

            return result;
        }

        public bool IsExcelStream(Stream stream, ref ExcelWorkbookType workbookType)
        {
            // Same detection as IsExcelFile, but on a stream: is2003 decides between BIFF and
            // OOXML, and rejection gives None.
            ExcelFileHandler handler = new ExcelFileHandler(this);
            bool is2003 = true;
            bool returnValue = handler.IsExcelStream(stream, ref is2003);

            if (returnValue)
            {
                if (is2003)
                {
                    workbookType = ExcelWorkbookType.BIFF;
                }
                else
                {
                    workbookType = ExcelWorkbookType.OOXML;
                }
            }
            else
            {
                workbookType = ExcelWorkbookType.None;
            }
            return returnValue;
        }

        /// <summary>
        /// Opens an Excel file from an Excel stream
        /// </summary>
        /// <param name="stream">
        /// Excel stream to open
        /// </param>
        /// <param name="spreadSheetIndex">
        /// index to the sheet within the spread workbook.  Used to support xls file containing more than one worksheet
        /// </param>
        /// <param name="excelSheetIndex">
        /// Excel index to which sheet in the workbook to load in
        /// </param>
        /// <param name="openFlags">
        /// Flags how to load the Excel File
        /// </param>
        public bool Open(Stream stream, int spreadSheetIndex, int excelSheetIndex, ExcelOpenFlags openFlags)
        {
            // The index selection below is the same as in the file overload of Open; only the
            // source passed to the handler differs.
            ExcelFileHandler handler = new ExcelFileHandler(this);
            bool result = true;

            try
            {
                this.spreadSheetIndex = -1;
                if (spreadSheetIndex == -1)
                {
                    if (excelSheetIndex == -1)
                    {
                        if (spread != null)
                        {
                            Init();
                            this.excelSheetIndex = -1;
                        }
                        else if (sheet != null)
                        {
                            excelSheetNamedStyleIndex++;
                            this.excelSheetIndex = 0;
                        }
                    }
                    else
                    {
                        excelSheetNamedStyleIndex++;
                        this.excelSheetIndex = excelSheetIndex;
                    }
                }
                else if (spreadSheetIndex != -1)
                {
                    excelSheetNamedStyleIndex++;
                    if (excelSheetIndex == -1)
                    {
                        excelSheetIndex = 0;
                    }
                    this.excelSheetIndex = excelSheetIndex;
                    this.spreadSheetIndex = spreadSheetIndex;
                }
                else
                {
                    return false;
                }

                if (spread != null)
                {
                    spread.EnableCrossSheetReference = true;
                }

                // The file name and the sheet-name list are passed as null, so the handler reads
                // only from the stream.
                result = handler.Open((string)null, stream, (ArrayList)null, excelSheetIndex, openFlags, password, warningList);
            }
            catch (Exception e)
            {
                ApplicationException ae = new ApplicationException("Error Opening file", e);
                throw ae;
            }
            if (excelSheetIndex != -1 && spread != null)
            {
                // "return" the sheet style back into the new sheet
                spread.Sheets[this.spreadSheetIndex].DefaultStyleName = currentSheetDefaultStyleName;
            }
            return result;
        }

        /// <summary>
        /// Returns an array of sheetnames within the file.
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public ArrayList GetSheetNames(Stream stream)
        {
            ExcelFileHandler handler = new ExcelFileHandler(this);
            ArrayList result = new ArrayList();

            try
            {
                // Same as the file overload, with a null file name so that the stream is read.
                handler.Open((string)null, stream, result, -1, 0);
            }
            catch (Exception e)
            {
                ApplicationException ae = new ApplicationException("Error opening file.", e);
                throw ae;
            }

            return result;
        }

        /// <summary>
        /// Save the specified spreadsheet to the Excel file
        /// </summary>
        /// <param name="stream">
        /// Excel stream to save to
        /// </param>
        public bool Save(Stream stream)
        {
            // Zero means no save flags are set.
            return Save(stream, 0);
        }

        /// <summary>
        /// Save the specified spreadsheet to the Excel file
        /// </summary>
        /// <param name="stream">
        /// Excel stream to save to
        /// </param>
        /// <param name="saveFlags">
        /// Flags how to save the Excel File
        /// </param>
        public bool Save(Stream stream, ExcelSaveFlags saveFlags)
        {
            ExcelFileHandler fileHandler = new ExcelFileHandler(this);
            bool result = true;

            // reset all of the state values
            Init();
            // This must follow Init, which zeroes saveFlags, just as in the file overload.
            this.saveFlags = saveFlags;

            result = fileHandler.Save(stream, saveFlags);

            return result;
        }
        #endregion

        #region JalneFenRead Members
        /// <summary>
        /// Records which date system the workbook uses; Init resets it to false.
        /// </summary>
        public bool ExcelSet1904(bool date1904)
        {
            is1904Date = date1904;
            return true;
        }

        /// <summary>
        /// Define a supporting workbook reference
        /// </summary>
        /// <returns>
        /// true if succeessful, false if it failed
        /// </returns>
        public bool ExcelSetExternName(string name)
        {
            // Adds a name to the last group in externSheetList. An empty list first gets one
            // group, and a null last entry is replaced by a new group. For example, with an empty
            // list the result is one group holding the name.
            short count = (short)externSheetList.Count;

            if (count == 0)
            {
                externSheetList.Add(new ArrayList());
                count = 1;
            }
            else if (externSheetList[count - 1] == null)
            {
                externSheetList[count - 1] = new ArrayList();
            }
            ((ArrayList)externSheetList[count - 1]).Add(name);

            return true;
        }
        /// <summary>
        /// Defines the conditional format for a set of blocks
        /// </summary>
        /// <param name="sheet"></param>
        /// <param name="firstRows"></param>
        /// <param name="lastRows"></param>
        /// <param name="firstCols"></param>
        /// <param name="lastCols"></param>
        /// <param name="comparisonOperator"></param>
        /// <param name="xf"></param>
        /// <param name="isFontSet"></param>
        /// <param name="fontStyle"></param>
        /// <param name="fontHeight"></param>
        /// <param name="patternStyle"></param>
        /// <param name="firstCondition"></param>
        /// <param name="lastCondition"></param>
        /// <returns>
        /// True if successful.  False if the operation failed.
        /// </returns>
        public bool ExcelSetConditionalFormat(short sheet, int[] firstRows, int[] lastRows, int[] firstCols, int[] lastCols, byte comparisonOperator,
            JalneFenXF xf, bool isFontSet, FontStyle fontStyle, int fontHeight, int patternStyle, byte[] firstCondition, byte[] lastCondition)
        {
            // Applies one conditional format to every block given in the four parallel bound
            // arrays, which must have the same length. Each cell, or each whole column or row,
            // gets its own NamedStyle built from the XF colors, border and font, with optional
            // font overrides, and is registered through IConditionalFormatSupport. A style model
            // without that support is skipped silently, and the method returns true in all cases.
            SheetView sheetView = null;

            if (spread != null)
            {
                sheetView = spread.Sheets[IndexMap(sheet)];
            }
            else
            {
                sheetView = this.sheet;
            }
            ISheetStyleModel styleModel = sheetView.StyleModel;

            if (styleModel is IConditionalFormatSupport)
            {
                NamedStyle compStyle = null;
                IConditionalFormatSupport IConditionalFormatSupport = (IConditionalFormatSupport)sheetView.StyleModel;
                Expression firstFormula;
                Expression lastFormula;
                int i = firstRows.Length;
                ComparisonOperator compOp = ComparisonOperator.IsTrue;

                // Maps the file's operator code to ComparisonOperator. Codes 0 to 8 each have a
                // case, and any other value keeps the IsTrue default.
                switch (comparisonOperator)
                {
                    // 0 -- NoComparison
                    case 0:
                        compOp = ComparisonOperator.IsTrue;
                        break;

                    // 1 -- Between
                    case 1:
                        compOp = ComparisonOperator.Between;
                        break;

                    // 2 -- NotBetween
                    case 2:
                        compOp = ComparisonOperator.NotBetween;
                        break;

                    // 3 -- Equal
                    case 3:
                        compOp = ComparisonOperator.EqualTo;
                        break;

                    // 4 -- NotEqual
                    case 4:
                        compOp = ComparisonOperator.NotEqualTo;
                        break;

                    // 5 -- GreaterThan
                    case 5:
                        compOp = ComparisonOperator.GreaterThan;
                        break;

                    // 6 -- LessThan
                    case 6:
                        compOp = ComparisonOperator.LessThan;
                        break;

                    // 7 -- GreaterThanOrEqual
                    case 7:
                        compOp = ComparisonOperator.GreaterThanOrEqualTo;
                        break;

                    // 8 -- LessThanOrEqual
                    case 8:
                        compOp = ComparisonOperator.LessThanOrEqualTo;
                        break;
                }
                StyleInfo xfStyleInfo = StyleFromXF(xf);
                // Only back color, fore color, border and font are copied from the XF style, so no
                // other property of the XF reaches the conditional style.
                StyleInfo backupStyleInfo = new StyleInfo();
                backupStyleInfo.BackColor = xfStyleInfo.BackColor;
                backupStyleInfo.ForeColor = xfStyleInfo.ForeColor;
                backupStyleInfo.Border = xfStyleInfo.Border;
                backupStyleInfo.Font = xfStyleInfo.Font;

                // Both formulas are built once, relative to the first block's top-left cell, and
                // that same pair is used for every block.
                GetConditionalFormulas(sheet, firstRows[0], lastRows[0], firstCols[0], lastCols[0], firstCondition, lastCondition, out firstFormula, out lastFormula);
                for (int i1 = 0; i1 < i; i1++)
                {
                    // The sheet grows to fit each block. deserializing is cleared only for the
                    // resize and set back afterwards, so the sheet stays in its loading state
                    // until Finish.
                    if (lastRows[i1] >= sheetView.RowCount)
                    {
                        sheetView.deserializing = false;
                        sheetView.RowCount = lastRows[i1] + 1;
                        sheetView.deserializing = true;
                    }
                    if (lastCols[i1] >= sheetView.ColumnCount)
                    {
                        sheetView.deserializing = false;
                        sheetView.ColumnCount = lastCols[i1] + 1;
                        sheetView.deserializing = true;
                    }
                    // Per the note below, rows 0 through 65535 count as an entire column, and the
                    // format is set per column with row -1.
                    if ((firstRows[i1] == 0) && (lastRows[i1] == 65535))
                    {
                        // entire column
                        for (int col = firstCols[i1]; col <= lastCols[i1]; col++)
                        {
                            // A new style is built per column. When the font is overridden, it
                            // starts from that column's composite font, so existing font settings
                            // are kept except those the flags set.
                            compStyle = new NamedStyle("", "", backupStyleInfo);
                            if (isFontSet)
                            {
                                StyleInfo colStyleinfo = styleModel.GetCompositeInfo(-1, col, -1, null);
                                compStyle.Font = colStyleinfo.Font;
                                if ((fontStyle & FontStyle.Bold) == FontStyle.Bold)
                                {
                                    compStyle.Font.Bold = true;
                                }
                                if ((fontStyle & FontStyle.Italic) == FontStyle.Italic)
                                {
                                    compStyle.Font.Italic = true;
                                }
                                if ((fontStyle & FontStyle.Strikeout) == FontStyle.Strikeout)
                                {
                                    compStyle.Font.Strikeout = true;
                                }
                                if ((fontStyle & FontStyle.Underline) == FontStyle.Underline)
                                {
                                    compStyle.Font.Underline = true;
                                }

                                // -1 means the condition sets no height, so the font size taken
                                // from the column's style is kept.
                                if (fontHeight != -1)
                                {
                                    compStyle.Font.Size = new FontUnit(fontHeight);
                                }

                                // The XF fore color is applied only when isFontSet is true,
                                // because it sits inside the font override block; otherwise the
                                // copied backup color stays.
                                if (xf.ForeColor != Color.Empty)
                                {
                                    compStyle.ForeColor = xf.ForeColor;
                                }
                            }
                            IConditionalFormatSupport.SetConditionalFormat(-1, col, compStyle, compOp, firstFormula, lastFormula);
                        }
                    }
                    else if ((firstCols[i1] == 0) && (lastCols[i1] == 255))
                    {
                        for (int row = firstRows[i1]; row <= lastRows[i1]; row++)
                        {
                            compStyle = new NamedStyle("", "", backupStyleInfo);
                            if (isFontSet)
                            {
                                StyleInfo rowStyleInfo = styleModel.GetCompositeInfo(row, -1, -1, null);
                                compStyle.Font = rowStyleInfo.Font;
                                if ((fontStyle & FontStyle.Bold) == FontStyle.Bold)
                                {
                                    compStyle.Font.Bold = true;
                                }
                                if ((fontStyle & FontStyle.Italic) == FontStyle.Italic)
                                {
                                    compStyle.Font.Italic = true;
                                }
                                if ((fontStyle & FontStyle.Strikeout) == FontStyle.Strikeout)
                                {
                                    compStyle.Font.Strikeout = true;
                                }
                                if ((fontStyle & FontStyle.Underline) == FontStyle.Underline)
                                {
                                    compStyle.Font.Underline = true;
                                }

                                if (fontHeight != -1)
                                {
                                    compStyle.Font.Size = new FontUnit(fontHeight);
                                }

                                if (xf.ForeColor != Color.Empty)
                                {
                                    compStyle.ForeColor = xf.ForeColor;
                                }
                            }
                            IConditionalFormatSupport.SetConditionalFormat(row, -1, compStyle, compOp, firstFormula, lastFormula);
                        }
                    }
                    else
                    {
                        // Any other block is formatted cell by cell, so the number of calls is
                        // rows × columns. For example, rows 2 to 4 and columns 1 to 3 make 9
                        // calls.
                        for (int row = firstRows[i1]; row <= lastRows[i1]; row++)
                        {
                            for (int col = firstCols[i1]; col <= lastCols[i1]; col++)
                            {
                                compStyle = new NamedStyle("", "", backupStyleInfo);
                                if (isFontSet)
                                {
                                    StyleInfo cellStyleInfo = styleModel.GetCompositeInfo(row, col, -1, null);
                                    compStyle.Font = cellStyleInfo.Font;
                                    if ((fontStyle & FontStyle.Bold) == FontStyle.Bold)
                                    {
                                        compStyle.Font.Bold = true;
                                    }
                                    if ((fontStyle & FontStyle.Italic) == FontStyle.Italic)
                                    {
                                        compStyle.Font.Italic = true;
                                    }
                                    if ((fontStyle & FontStyle.Strikeout) == FontStyle.Strikeout)
                                    {
                                        compStyle.Font.Strikeout = true;
                                    }
                                    if ((fontStyle & FontStyle.Underline) == FontStyle.Underline)
                                    {
                                        compStyle.Font.Underline = true;
                                    }

                                    if (fontHeight != -1)
                                    {
                                        compStyle.Font.Size = new FontUnit(fontHeight);
                                    }

                                    if (xf.ForeColor != Color.Empty)
                                    {
                                        compStyle.ForeColor = xf.ForeColor;
                                    }
                                }
                                IConditionalFormatSupport.SetConditionalFormat(row, col, compStyle, compOp, firstFormula, lastFormula);
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Decodes the condition byte arrays into expressions. The first formula is parsed relative
        /// to the given sheet and its first row and column, and uses A1 or R1C1 style to match the
        /// sheet. The second uses the simpler constructor and stays null when lastCondition is
        /// null. The method returns true in every case.
        /// </summary>
        private bool GetConditionalFormulas(short sheet, int firstRow, int lastRow, int firstCol, int lastCol, byte[] firstCondition, byte[] lastCondition,
            out Expression firstFormula, out Expression lastFormula)
        {
            bool result = true;
            CalcError calcError = null;
            MemoryStream memoryStream;
            BinaryReader binaryReader;

            memoryStream = new MemoryStream(firstCondition);
            SheetView sheetView = null;
            if (spread != null)
            {
                // The sheet number goes through IndexMap, so a single-sheet load reads the
                // reference style of the target sheet.
                sheetView = spread.Sheets[IndexMap(sheet)];
            }
            else
            {
                sheetView = this.sheet;
            }
            bool A1Style = (sheetView.ReferenceStyle != FarPoint.Web.Spread.Model.ReferenceStyle.R1C1);

            binaryReader = new BinaryReader(memoryStream);
            ExcelFormula excelFormula = new ExcelFormula(binaryReader, null, sheet, firstRow, firstCol, A1Style);
            // One calcError is shared by both conversions. Its value after the calls is not
            // inspected here.
            firstFormula = excelFormula.ToSpreadExpression(excelExternNames, customNameList, sharedFormulaList, sheetSources, false, ref calcError);
            lastFormula = null;
            binaryReader.Close();
            if (lastCondition != null)
            {
                memoryStream = new MemoryStream(lastCondition);
                binaryReader = new BinaryReader(memoryStream);

                excelFormula = new ExcelFormula(binaryReader);
                lastFormula = excelFormula.ToSpreadExpression(excelExternNames, customNameList, sharedFormulaList, sheetSources, false, ref calcError);

                binaryReader.Close();
            }
            return result;
        }
        /// <summary>
        /// Registers the workbook's defined names in the sheet's data model. A sheet value of -1
        /// means workbook scope and is treated as sheet 0. Every name is first added with no
        /// expression so that names can refer to one another. Only workbook-scoped names are then
        /// converted and stored with their expressions. For sheet-scoped names, only the
        /// placeholder step runs.
        /// </summary>
        public bool ExcelSetCustomNames(short sheet, ArrayList customNameList)
        {
            // if the scope is sheet the the sheet will be is greater than or equal to 0
            bool isScopedToSheet = false;
            Expression exp = null;
            if (sheet != -1)
            {
                isScopedToSheet = true;
            }
            else
            {
                sheet = 0;
            }

            CalcError calcError = null;
            ExcelFormula excelFormula = null;
            MemoryStream memoryStream = null;
            BinaryReader binaryReader = null;
            bool A1Style = true;

            SheetView sheetView = null;
            int len = customNameList.Count;

            // Unlike the other callbacks, this indexes spread.Sheets directly instead of going
            // through IndexMap.
            if (spread != null)
            {
                sheetView = spread.Sheets[sheet];
            }
            else
            {
                sheetView = this.sheet;
            }

            this.customNameList = customNameList;
            // The placeholder pass covers every non-null name before any expression is converted,
            // which is the reason for the two separate loops.
            for (int i = 0; i < len; i++)
            {
                object[] arrObject = (object[])customNameList[i];
                string name = (string)arrObject[0];

                // quick fixup to allow the intermediate stage to work between having a spreadsheet and excel names in the same Add call as opposed to separate calls
                // this step is required because the spreadsheet data model can fixup some of the characters before saving off another reference of the name
                if (name != null && sheetView != null && sheetView.DataModel is DefaultSheetDataModel)
                {
                    ((DefaultSheetDataModel)sheetView.DataModel).AddCustomName(name, (string)null, 0, 0);
                }
            }
            if (!isScopedToSheet)
            {
                A1Style = (sheetView.ReferenceStyle != FarPoint.Web.Spread.Model.ReferenceStyle.R1C1);

                for (int i = 0; i < len; i++)
                {
                    object[] arrObject = (object[])customNameList[i];
                    string name = (string)arrObject[0];
                    byte[] cell = (byte[])arrObject[1];
                    // The conversion below sets this to the sheet that the name refers to. It
                    // stays -1 when the name has no sheet of its own.
                    int isCustomNameSheetIndex = -1;

                    if (name != null)
                    {
                        if (cell != null)
                        {
                            if (cell.Length > 0)
                            {
                                memoryStream = new MemoryStream(cell);
                                binaryReader = new BinaryReader(memoryStream);
                            }
                        }
                        if (cell != null)
                        {
                            if (cell.Length != 0)
                            {
                                // The formula is decoded from the name's stored bytes, with A1 or
                                // R1C1 style following the sheet.
                                excelFormula = new ExcelFormula(
                                    binaryReader,
                                    null,
                                    name,
                                    A1Style
                                    );

                                exp = excelFormula.ToSpreadExpression(
                                    externSheetList,
                                    this.customNameList,
                                    sharedFormulaList,
                                    sheetSources,
                                    false,
                                    ref calcError,
                                    ref isCustomNameSheetIndex);

                                // Conversion warnings are added to the load's shared warning list,
                                // so the caller sees them in WarningList.
                                warningList.AddWarnings(excelFormula.WarningMessages);
                                binaryReader.Close();
                            }
                        }
                        // A name is stored with its expression only when it refers to no
                        // particular sheet or to the sheet being filled, which is sheet 0 here
                        // because the scope is the workbook.
                        if (isCustomNameSheetIndex == -1 || isCustomNameSheetIndex == sheet)
                        {
                            if (sheetView != null && exp != null)
                            {
                                // must add a NamedExpression for correct parenthesizing
                                // may need to check to make sure we aren't losing other work
                                if (sheetView.DataModel is DefaultSheetDataModel)
                                {
                                    try
                                    {
                                        ((DefaultSheetDataModel)sheetView.DataModel).AddCustomName(name, exp);
                                    }
                                    catch (ParseException e)
                                    {
                                        // If the data model rejects the expression, the name is
                                        // still defined as a #NAME? error so that formulas using
                                        // it resolve, and a type-mismatch warning records why.
                                        StringBuilder warning = new StringBuilder(name);
                                        warning.Append(": ");
                                        warning.Append(e.Message);
                                        warningList.AddWarning(warning.ToString(), ExcelWarningCode.TYPE_MISMATCH);
                                        ((DefaultSheetDataModel)sheetView.DataModel).AddCustomName(name, new ErrorExpression(CalcError.Name));
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (cell != null)
                            {
                                if (cell.Length > 0)
                                {
                                    memoryStream = new MemoryStream(cell);
                                    binaryReader = new BinaryReader(memoryStream);
                                }
                            }
                            // A name that refers to a different sheet is defined as a #NAME?
                            // error, and a warning carrying the name is added.
                            warningList.AddWarning("3-D references currently are not supported", ExcelWarningCode.TYPE_MISMATCH, name);
                            ((DefaultSheetDataModel)sheetView.DataModel).AddCustomName(name, new ErrorExpression(CalcError.Name));
                        }
                    }
                }
            }

            return true;
        }

        public bool ExcelSetSaveExtLinks(bool saveLinks)
        {
            return true;
        }

        /// <summary>
        /// Creates or reuses the sheet for each sheet in the file. In whole-workbook mode, or when
        /// no target sheet is set yet, a new SheetView with the current default style is appended.
        /// If a single workbook sheet is being loaded, its new index becomes spreadSheetIndex.
        /// Otherwise the existing target sheet is renamed. With a single sheet target, that sheet
        /// is renamed and unprotected. Returns true in every case.
        /// </summary>
        public bool ExcelAddSheet(string sheetName, byte hiddenState)
        {
            bool isNewSheet = true;

            if (spread != null)
            {
                SheetView sheetView = null;
                sheetView = new SheetView(spread.NamedStyles);
                sheetView.IsTrackingViewState = true;
                sheetView.DefaultStyleName = currentSheetDefaultStyleName;

                if (excelSheetIndex == -1 || spreadSheetIndex == -1)
                {
                    sheetView.SheetName = sheetName;
                    sheetView.Protect = false;
                    sheetView.Visible = (hiddenState == 0 ? true : false);
                    sheetView.SelectionModel.SelectionPolicy = SelectionPolicy.MultiRange;
                    // This second assignment overrides the first, so only hiddenState 1 hides the
                    // sheet; 0, 2 and other values leave it visible.
                    sheetView.Visible = (hiddenState == 1 ? false : true);
                    if (isNewSheet)
                    {
                        spread.Sheets.Add(sheetView);
                        if (excelSheetIndex != -1)
                        {
                            spreadSheetIndex = spread.Sheets.Count - 1;
                        }
                    }
                    // The new sheet enters its loading state once it is in the workbook, and
                    // Finish clears the flag.
                    sheetView.deserializing = true;
                    // The active sheet is set as soon as enough sheets exist, and later appends
                    // set it again to the same index.
                    if (spread.Sheets.Count > activeSheetIndex)
                    {
                        spread.ActiveSheetViewIndex = activeSheetIndex;
                    }
                }
                else
                {
                    // Reusing the target sheet keeps its contents and settings and changes only
                    // its name and visibility.
                    sheetView = spread.Sheets[spreadSheetIndex];
                    sheetView.SheetName = sheetName;
                    sheetView.Visible = (hiddenState == 1 ? false : true);
                }
            }
            else if (sheet != null)
            {
                sheet.SheetName = sheetName;
                sheet.Protect = false;
                sheet.Visible = (hiddenState == 1 ? false : true);
            }
            return true;
        }


        public bool ExcelSetCalcCount(short sheet, int iterCount)
        {
            // The iteration count is clamped to at least 1; for example, 0 or -3 becomes 1, while
            // 100 stays 100.
            iterCount = Math.Max(1, iterCount);
            if (spread != null)
            {
                // The sheet number goes through IndexMap, so in single-sheet mode the count lands
                // on the target sheet.
                spread.Sheets[IndexMap(sheet)].MaximumIterations = iterCount;
            }
            else
            {
                this.sheet.MaximumIterations = iterCount;
            }
            return true;
        }


        public bool ExcelSetCalcMode(short sheet, short autoRecalc)
        {
            return true;
        }

        /// <summary>
        /// Adds an off code for each font toggle that is still on and clears that toggle. This
        /// keeps bold, italic, strikethrough or underline from carrying over into a new section or
        /// font. For example, with bold and underline on, "/fb0/fu0" is added.
        /// </summary>
        internal void ResetFontElements(ref string s, ref bool isBold, ref bool isItalics, ref bool isStrikethrough, ref bool isUnderline)
        {
            if (isBold)
            {
                s += "/fb0";
                isBold = false;
            }
            if (isItalics)
            {
                s += "/fi0";
                isItalics = false;
            }
            if (isStrikethrough)
            {
                s += "/fk0";
                isStrikethrough = false;
            }
            if (isUnderline)
            {
                s += "/fu0";
                isUnderline = false;
            }
        }

        /// <summary>
        /// Turns a header or footer string written with ampersand codes into the slash codes used
        /// by the control. For example, "&amp;LPage &amp;P" becomes "/lPage /p". A font block such
        /// as &amp;"Arial,Bold" becomes /fn"Arial"/fb1, and the matching /fb0 is added at the next
        /// section code or font block. Null input and empty input both give null, since nothing is
        /// ever appended.
        /// </summary>
        internal string ParseToSpreadHeaderFooter(string s)
        {
            int length = 0;
            bool isCodeEnabled = false;
            bool isfontFormatEnabled = false;
            bool isFontNameEnabled = false;
            bool isBold = false;
            bool isItalics = false;
            bool isStrikethrough = false;
            bool isUnderline = false;

            string returnString = null;

            if (s == null)
            {
                return null;
            }

            length = s.Length;
            for (int i = 0; i < length; i++)
            {
                // An ampersand only marks the next character as a code. A second ampersand keeps
                // code mode on and adds nothing.
                if (s[i] == '&')
                {
                    isCodeEnabled = true;
                }
                else if (isCodeEnabled)
                {
                    switch (s[i])
                    {
                        // Section codes first close any open font toggles, so a style does not run
                        // on into the left, center or right section.
                        case 'L':
                            ResetFontElements(ref returnString, ref isBold, ref isItalics, ref isStrikethrough, ref isUnderline);
                            returnString += "/l";
                            break;

                        case 'R':
                            ResetFontElements(ref returnString, ref isBold, ref isItalics, ref isStrikethrough, ref isUnderline);
                            returnString += "/r";
                            break;

                        case 'C':
                            ResetFontElements(ref returnString, ref isBold, ref isItalics, ref isStrikethrough, ref isUnderline);
                            returnString += "/c";
                            break;

                        // Date, time, page number and page count map to /ds, /ts, /p and /pc. Font
                        // toggles stay on across these codes.
                        case 'D':
                            returnString += "/ds";
                            break;

                        case 'T':
                            returnString += "/ts";
                            break;

                        case 'P':
                            returnString += "/p";
                            break;

                        case 'N':
                            returnString += "/pc";
                            break;

                        // A quote after an ampersand starts font mode. The characters that follow
                        // are read as comma-separated font parts until the closing quote.
                        case '"':
                            isfontFormatEnabled = !isfontFormatEnabled;
                            break;

                        default:
                            // One to three digits after an ampersand are read as a font size:
                            // "&14" becomes /fz"14". Any further digit is copied as text, and an
                            // unknown non-digit code is dropped.
                            string buffer = "1234567890";
                            string numberBuffer = null;
                            int numberSize = 0;

                            if (buffer.IndexOf(s[i]) != -1)
                            {
                                numberSize++;
                                if (i + 1 < length && buffer.IndexOf(s[i + 1]) != -1)
                                {
                                    numberSize++;
                                    if (i + 2 < length && buffer.IndexOf(s[i + 2]) != -1)
                                    {
                                        numberSize++;
                                    }
                                }
                            }
                            if (numberSize > 0)
                            {
                                numberBuffer = s.Substring(i, numberSize);
                                returnString += "/fz\"" + numberBuffer + "\"";
                                // The loop's own increment then moves past the last digit.
                                i += (numberSize - 1);
                            }
                            break;
                    }
                    // Code mode always lasts for exactly one character, whatever that character
                    // turned out to be.
                    isCodeEnabled = false;
                }
                else if (isfontFormatEnabled)
                {
                    int nextComma = s.IndexOf(",", i);
                    int nextQuote = s.IndexOf("\"", i);
                    int nextIndex = -1;
                    string str = null;

                    // The first font part read after an earlier font block closes the toggles that
                    // block turned on.
                    if (isFontNameEnabled)
                    {
                        isFontNameEnabled = false;
                        ResetFontElements(ref returnString, ref isBold, ref isItalics, ref isStrikethrough, ref isUnderline);
                    }

                    // The part ends at whichever comes first, the next comma or the next quote.
                    if (nextComma != -1)
                    {
                        if (nextQuote != -1)
                        {
                            nextIndex = Math.Min(nextComma, nextQuote);
                        }
                        else
                        {
                            nextIndex = nextComma;
                        }
                    }
                    else if (nextQuote != -1)
                    {
                        nextIndex = nextQuote;
                    }
                    // Ending at the quote closes font mode. When neither a comma nor a quote
                    // remains, both values are -1, so font mode also closes and nothing is added
                    // for the current character.
                    if (nextIndex == nextQuote)
                    {
                        isfontFormatEnabled = false;
                        isFontNameEnabled = true;
                    }

                    if (nextIndex != -1)
                    {
                        // Known style words map to toggle codes and set their flags, so they can
                        // be closed later.
                        str = s.Substring(i, ((nextIndex) - (i)));
                        if (str.Equals("Bold"))
                        {
                            returnString += "/fb1";
                            isBold = true;
                        }
                        else if (str.Equals("Italic"))
                        {
                            returnString += "/fi1";
                            isItalics = true;
                        }
                        else if (str.Equals("Bold Italic"))
                        {
                            returnString += "/fb1/fi1";
                            isBold = true;
                            isItalics = true;
                        }
                        else if (str.Equals("Underline"))
                        {
                            returnString += "/fu1";
                            isUnderline = true;
                        }
                        else if (str.Equals("Strikethrough"))
                        {
                            returnString += "/fk1";
                            isStrikethrough = true;
                        }
                        else
                        {
                            try
                            {
                                // A part that parses as a 16-bit integer is a size, so "12" gives
                                // /fz"12". Any other part is taken as a font name, so "Arial"
                                // gives /fn"Arial".
                                Convert.ToInt16(str, CultureInfo.InvariantCulture);
                                returnString += "/fz\"" + str + "\"";
                            }
                            catch (FormatException)
                            {
                                returnString += "/fn\"" + str + "\"";
                            }
                            catch (InvalidCastException)
                            {
                                returnString += "/fn\"" + str + "\"";
                            }
                        }
                        // Moving to the comma or quote lets the loop's increment step past it, so
                        // the next part starts on the following character.
                        i = nextIndex;
                    }
                }
                else if (s[i] == '\n')
                {
                    // A line break becomes the /n code.
                    returnString += "/n";
                }
                else if (s[i] == '/')
                {
                    // A literal slash is doubled so that it is not read as the start of a code.
                    returnString += "//";
                }
                else
                    returnString += s[i];
            }
            return returnString;
        }

        public bool ExcelSetHeader(short sheet, string header)
        {
            return true;
        }
        #endregion
    }
    #endregion
}
