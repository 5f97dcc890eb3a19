/*
 * Loads Excel workbooks into a RalraNo control or into a single SheetView, and saves them back
 * out, using either a file path or a stream. Opening first tries the OpenXml loader in
 * LoadOpenXml. It falls back to a SpreadExcelEngine only when the loader reports the
 * OpenXmlExcelFile reason. Saving uses Workbook.SaveAs for XLSX output when every target sheet
 * accepts the flags, and the engine otherwise. The engine field is created on first use and then
 * reused, so later calls see the state that earlier calls left in it.
 */
using System;
using System.IO;
using System.Drawing;
using System.Data;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;
using System.Text;
using FarPoint.Win;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using FarPoint.Excel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;


/// <summary>
/// An instance targets either a whole RalraNo (spread) or one SheetView, and each constructor sets
/// only one of the two. Most methods branch on which field is non-null and check spread first, so
/// spread wins if both ever become set.
/// </summary>
internal class ExcelFileOperations
{
    #region Fields
    /// <summary>
    /// Created on first use by the read, open, save or copy methods and kept afterwards. The read
    /// and legacy-open paths call engine._f() before reusing an existing engine.
    /// </summary>
    SpreadExcelEngine engine = null;

    RalraNo spread = null;
    SheetView sheetView = null;

    ExcelFileHandler excelFileHandler = null;

    /// <summary>
    /// When a save passes NoFlagsSpecified, SaveExcelCore clears these bits from the caller's
    /// flags.
    /// </summary>
    const ExcelSaveFlags DefaultExcelSaveFlags = (ExcelSaveFlags)0x47AF;
    /// <summary>
    /// When an open passes RestoreStyling, these bits are cleared from the flags in both
    /// OpenExcelFileCore and LoadOpenXml.
    /// </summary>
    const ExcelOpenFlags DefaultExcelOpenFlags = (ExcelOpenFlags)0x1E40F;
    #endregion Fields

    /// <summary>
    /// Chains to the RalraNo constructor and then also stores the given handler.
    /// </summary>
    public ExcelFileOperations(RalraNo spread, ExcelFileHandler excelFileHandler)
        : this(spread)
    {
        this.excelFileHandler = excelFileHandler;
    }

    public ExcelFileOperations(RalraNo spread)
    {
        this.spread = spread;
    }

    /// <summary>
    /// SheetView-only mode: spread stays null, so code that needs the control reaches it through
    /// sheetView.RalraNo.
    /// </summary>
    public ExcelFileOperations(SheetView sheetView)
    {
        this.sheetView = sheetView;
    }

    // SpreadIX - ExcelFileHandler
    internal void RefreshFileHandler()
    {
        // Acts only once an engine exists. It replaces the engine's eh_ with a handler built on
        // spread.an_ cast to Workbook, or on null when this instance targets a SheetView.
        if (engine != null)
        {
            engine.eh_ = new ExcelFileHandler(engine, (GrapeCity.Spreadsheet.Workbook)(spread == null ? null : spread.an_));
        }
    }

    /// <summary>
    /// Opens the file read-only with FileShare.ReadWrite, so a file another process holds open for
    /// writing still passes, and closes it at once. Returns true when the open succeeds. Any
    /// failure is rethrown as an ApplicationException that carries the VerifyingFileError resource
    /// text and the original exception as its inner exception.
    /// </summary>
    internal bool VerifyFileReadable(string strDest)
    {
        FileStream fs = null;
        bool verified = true;
        try
        {
            fs = new FileStream(strDest, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        }
        catch (Exception exp)
        {
            ApplicationException exc = new ApplicationException(SpreadResources._aa.GetString("RalraNo.VerifyingFileError"), exp);
            throw exc;
        }
        finally
        {
            // This block also runs while an exception propagates, but in that case the value it
            // sets never reaches the return.
            if (fs != null)
            {
                fs.Close();
                verified = true;
            }
            else
            {
                verified = false;
            }
        }

        return verified;
    }

    /// <summary>
    /// Fills workbookType and zip with what engine._l reads from the file, and returns false on any
    /// exception from creating the engine or from _l. The readability check sits outside the try,
    /// so a missing or locked file throws ApplicationException rather than returning false.
    /// </summary>
    public bool TryReadWorkbookInfo(string strDest, ref ExcelWorkbookType workbookType, out bool zip)
    {
        bool retVal = false;
        zip = false;
        if (!this.VerifyFileReadable(strDest))
        {
            return false;
        }
        try
        {
            // Builds the engine from whichever target is set. A reused engine gets _f() first
            // instead.
            if (this.engine == null)
            {
                if (this.spread != null)
                {
                    this.engine = new SpreadExcelEngine(this.spread);
                }
                else if (this.sheetView != null)
                {
                    this.engine = new SpreadExcelEngine(this.sheetView);
                }
            }
            else
            {
                this.engine._f();
            }
            retVal = this.engine._l(strDest, ref workbookType, out zip);
        }
        catch
        {
            retVal = false;
        }

        return retVal;
    }

    /// <summary>
    /// Public entry that always passes true for updateStyle.
    /// </summary>
    public bool OpenExcelFile(string strFilename, Stream excelFileStream, int sheetNo, string sheetName,
        int xlSheetNo, string xlSheetName, ExcelOpenFlags flags, ExcelWarningList warningList, string password)
    {
        return OpenExcelFileCore(strFilename, excelFileStream, sheetNo, sheetName,
        xlSheetNo, xlSheetName, flags, warningList, password, true);
    }

    /// <summary>
    /// Validates the Spread sheet and the Excel sheet, prepares the control, and then calls
    /// LoadOpenXml. When the loader reports OpenXmlExcelFile, it loads again through the engine: _r
    /// for a path, _z for a stream. Bad indexes or names throw ExcelException. ExcelException
    /// failures while reading become warnings and a false result.
    /// </summary>
    public bool OpenExcelFileCore(string strFilename, Stream excelFileStream, int sheetNo, string sheetName,
        int xlSheetNo, string xlSheetName, ExcelOpenFlags flags, ExcelWarningList warningList, string password,
        bool updateStyle)
    {
        // With RestoreStyling set, the DefaultExcelOpenFlags bits are cleared from the flags that
        // the rest of the method and LoadOpenXml receive.
        if ((flags & ExcelOpenFlags.RestoreStyling) != 0) flags &= ~DefaultExcelOpenFlags;

        bool retStatus = true;
        ArrayList alSheetNames = null;
        // Stays 1 for a SheetView target, so the range check below accepts only index 0 there.
        int nSheetCnt = 1;
        var hasFileName = true;
        if (strFilename == null || strFilename.Length == 0)
            hasFileName = false;
        if (spread != null)
            nSheetCnt = spread.Sheets.Count;

        //SpreadIX - WaitCursor
        Cursor preCursor = Cursor.Current;
        // The previous cursor is kept in preCursor. The throws and finally blocks below put it
        // back.
        if (preCursor != Cursors.WaitCursor) Cursor.Current = Cursors.WaitCursor;

        #region File name null
        // Do validation:
        if (hasFileName)
        {
            try
            {
                // A failure is wrapped a second time, now with the OpenFileError text, after the
                // cursor has been restored.
                if (!this.VerifyFileReadable(strFilename))
                    return false;
            }
            catch (Exception exp)
            {
                Cursor.Current = preCursor;
                ApplicationException exc = new ApplicationException(SpreadResources._aa.GetString("RalraNo.OpenFileError"), exp);
                throw exc;
            }
        }
        #endregion File name null

        #region Extract Excelsheet
        // An explicit Spread sheet index wins over sheetName, and -1 means no index was given.
        // With three sheets, index 3 throws SpreadSheetIndexOutOfRange with the message "between 0
        // and 2".
        if (sheetNo != -1)
        {
            if (sheetNo < -1 || sheetNo > nSheetCnt - 1)
            {
                string msg = "The specified Spread sheet index: " + sheetNo.ToString(CultureInfo.InvariantCulture) + " is not between 0 and " + (nSheetCnt - 1).ToString(CultureInfo.InvariantCulture);
                ExcelException exc = new ExcelException(msg, ExcelExceptionCode.SpreadSheetIndexOutOfRange);
                //SpreadIX - WaitCursor
                Cursor.Current = preCursor;
                throw exc;
            }
            else
            {
                // The returned SheetView is not used further.
                SheetView spreadSheet = spread.AddNewSheetView(sheetNo, null, -1, -1, false, true);
            }
        }
        else if (sheetName != null && sheetName.Length > 0)
        {
            // The match is case-insensitive under the invariant culture, so "sheet1" finds a sheet
            // named "Sheet1". The first match wins.
            string sheetNameU = sheetName.ToUpper(CultureInfo.InvariantCulture);
            int i;
            for (i = 0; i < nSheetCnt; i++)
            {
                if (spread.Sheets[i].SheetName.ToUpper(CultureInfo.InvariantCulture).Equals(sheetNameU))
                {
                    sheetNo = i;
                    break;
                }
            }
            // sheetNo is still -1 only when the loop found no match.
            if (sheetNo == -1)
            {
                string msg = "The specified Spread sheet name: " + sheetName + " is not valid.";
                ExcelException exc = new ExcelException(msg, ExcelExceptionCode.SpreadSheetNameNotValid);
                //SpreadIX - WaitCursor
                Cursor.Current = preCursor;
                throw exc;
            }
            else
            {
                SheetView spreadSheet = spread.AddNewSheetView(sheetNo, null, -1, -1, false, true);
            }
        }

        // The Excel-side selection is checked only when an index or a non-empty name is given. The
        // workbook's sheet names are read first so the index can be range-checked and the name
        // resolved to an index.
        if (xlSheetNo != -1 || (xlSheetName != null && xlSheetName.Length > 0))
        {
            // An index below -1 is rejected before the file is read. The upper bound needs the
            // sheet count, which is read below.
            if (xlSheetNo < -1)
            {
                string msg = "The specified Excel sheet index: " + xlSheetNo.ToString(CultureInfo.InvariantCulture) + " is invalid.";
                ExcelException exc = new ExcelException(msg, ExcelExceptionCode.ExcelSheetIndexOutOfRange);
                //SpreadIX - WaitCursor
                Cursor.Current = preCursor;
                throw exc;
            }
            else
            {
                try
                {
                    // A null file name means the input comes from the stream.
                    if (strFilename != null)
                    {
                        alSheetNames = new ArrayList(GetSheetNamesFromFile(strFilename, password));
                    }
                    else
                    {
                        alSheetNames = new ArrayList(GetSheetNamesFromStream(excelFileStream, password));
                    }
                }
                catch (ExcelException exp)
                {
                    // A read failure reported as ExcelException does not abort the method. It
                    // becomes one warning, with the ExcelFileNotFound code only for a missing file
                    // and the enum's zero value otherwise. It also sets retStatus to false, which
                    // skips the load below and makes the method return false.
                    if (warningList != null)
                    {
                        ExcelWarningCode warningCode = 0;
                        switch (exp.Code)
                        {
                            case ExcelExceptionCode.ExcelFileNotFound:
                                warningCode = ExcelWarningCode.ExcelFileNotFound;
                                break;
                        }
                        warningList.AddWarning(exp.Message, warningCode);
                    }

                    retStatus = false;
                }
                catch (Exception exp)
                {
                    //SpreadIX - WaitCursor
                    Cursor.Current = preCursor;
                    ApplicationException exc = new ApplicationException(SpreadResources._aa.GetString("RalraNo.OpenFileError"), exp);
                    throw exc;
                }

                // A missing or empty list of names also fails the open without throwing.
                if (alSheetNames == null || alSheetNames.Count == 0)
                {
                    retStatus = false;
                }
                else
                {
                    int cnt = alSheetNames.Count;

                    // With five Excel sheets, index 5 throws ExcelSheetIndexOutOfRange with the
                    // message "between 0 and 4".
                    if (xlSheetNo != -1)
                    {
                        if (xlSheetNo > cnt - 1)
                        {
                            string msg = "The specified Excel sheet index: " + xlSheetNo.ToString(CultureInfo.InvariantCulture) + " is not between 0 and " + (cnt - 1).ToString(CultureInfo.InvariantCulture);
                            ExcelException exc = new ExcelException(msg, ExcelExceptionCode.ExcelSheetIndexOutOfRange);
                            //SpreadIX - WaitCursor
                            Cursor.Current = preCursor;
                            throw exc;
                        }
                    }
                    else
                    {
                        // The name is upper-cased in place, so LoadOpenXml later receives the
                        // upper-case form.
                        xlSheetName = xlSheetName.ToUpper(CultureInfo.InvariantCulture);

                        for (int i = 0; i < cnt; i++)
                        {
                            if (((string)alSheetNames[i]).ToUpper(CultureInfo.InvariantCulture).Equals(xlSheetName))
                            {
                                xlSheetNo = i;
                                break;
                            }
                        }
                        if (xlSheetNo == -1)
                        {
                            string msg = "The specified Excel sheet name: " + xlSheetName + " is not valid.";
                            ExcelException exc = new ExcelException(msg, ExcelExceptionCode.ExcelSheetNameNotValid);
                            //SpreadIX - WaitCursor
                            Cursor.Current = preCursor;
                            throw exc;
                        }
                    }
                }
            }
        }
        #endregion Extract Excelsheet

        // With no Excel sheet chosen, the whole control is prepared through _ao, called on the UI
        // thread via Invoke when needed. Otherwise only the one target sheet is Reset, and sheet 0
        // is used when no Spread sheet was given.
        if (xlSheetNo == -1 && this.spread != null)   // Excluding xls sheet name
        {
            if (spread.InvokeRequired)
                spread.Invoke(new Action(delegate() { spread._ao(false, updateStyle, false); }));
            else
                spread._ao(false, updateStyle, false);
        }
        else
        {
            // A control with no sheets has nowhere to put the chosen Excel sheet.
            if (nSheetCnt == 0)
                retStatus = false;
            if (sheetNo == -1) sheetNo = 0;
            if (retStatus)
            {
                if (this.spread != null)
                    this.spread.Sheets[sheetNo].Reset();
                else if (this.sheetView != null)
                    this.sheetView.Reset();
            }
        }

        if (retStatus)
        {
            if (this.spread != null)
            {
                // brl stays true while loading. FinishLoading and the legacy finally block set it
                // back to false.
                this.spread.brl = true;
            }
            else if (this.sheetView != null && this.sheetView.RalraNo != null)
            {
                this.sheetView.RalraNo.brl = true;
            }

            bool hasActualStream = false;
            // A path is opened as a stream for LoadOpenXml. hasActualStream marks that stream as
            // owned here so it is disposed below, while a stream supplied by the caller is left
            // open.
            if (!string.IsNullOrEmpty(strFilename))
            {
                excelFileStream = new System.IO.FileStream(strFilename, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
                if (excelFileStream != null)
                {
                    hasActualStream = true;
                }
            }

            bool legacyLoad = false;
            GrapeCity.Spreadsheet.IO.OpenXml.OpenResult result = GrapeCity.Spreadsheet.IO.OpenXml.OpenResult.Failed;
            try
            {
                // For a SheetView target, the index passed is that sheet's position in its owning
                // control, not sheetNo.
                result = LoadOpenXml(excelFileStream,
                        sheetView != null ? sheetView.RalraNo.Sheets.IndexOf(sheetView) : sheetNo,
                        sheetName,
                        xlSheetNo,
                        xlSheetName,
                        password,
                        flags,
                        warningList,
                        updateStyle);
                // OpenXmlExcelFile is the only reason that sends the open on to the engine path.
                // Any other non-None reason becomes an ExcelException, caught just below, when a
                // warning list exists. Without a list, nothing is thrown and the method returns
                // false further down.
                if (result.Reason == GrapeCity.Spreadsheet.IO.OpenXml.Reason.OpenXmlExcelFile)
                    legacyLoad = true;
                else if (warningList != null)
                {
                    if (result.Reason != GrapeCity.Spreadsheet.IO.OpenXml.Reason.None)
                    {
                        string reasonMessage = string.Empty;
                        ExcelExceptionCode code;
                        switch (result.Reason)
                        {
                            // Both password reasons map to the incorrect-password text and code.
                            // Every other reason is reported as file-not-found with the generic
                            // open-error text.
                            case GrapeCity.Spreadsheet.IO.OpenXml.Reason.PasswordModify:
                            case GrapeCity.Spreadsheet.IO.OpenXml.Reason.PasswordOpen:
                                reasonMessage = ExcelFileHandler.GetResources().GetString("errExcelIncorrectPassword");
                                code = ExcelExceptionCode.ExcelIncorrectPassword;
                                break;
                            default:
                                code = ExcelExceptionCode.ExcelFileNotFound;
                                reasonMessage = SpreadResources._aa.GetString("RalraNo.OpenFileError");
                                break;
                        }
                        throw new ExcelException(reasonMessage, code);
                    }
                }
            }
            catch (ExcelException exp)
            {
                // Populate warning list

                if (warningList != null)
                {
                    ExcelWarningCode warningCode = 0;
                    switch (exp.Code)
                    {
                        case ExcelExceptionCode.ExcelFileNotFound:
                            warningCode = ExcelWarningCode.ExcelFileNotFound;
                            break;
                        case ExcelExceptionCode.ExcelIncorrectPassword:
                            warningCode = ExcelWarningCode.ExcelIncorrectPassword;
                            break;
                    }
                    // One warning is added for each exception in the InnerException chain, all
                    // with the same code, stopping at the first null message.
                    for (Exception ex = exp; ex != null && ex.Message != null; ex = ex.InnerException)
                    {
                        warningList.AddWarning(ex.Message, warningCode);
                    }
                }
            }
            catch (Exception exp)
            {
                // An unexpected exception still falls through to the engine if the loader had
                // already reported OpenXmlExcelFile. Otherwise, an exception whose message is
                // "PasswordProtected" passes through unchanged, and any other is wrapped with the
                // OpenFileError text.
                if (result.Reason == GrapeCity.Spreadsheet.IO.OpenXml.Reason.OpenXmlExcelFile)
                    legacyLoad = true;
                else
                {
                    // If password failure exception, send
                    if (exp.Message == "PasswordProtected")
                        throw exp;
                    ApplicationException exc = new ApplicationException(SpreadResources._aa.GetString("RalraNo.OpenFileError"), exp);
                    throw exc;
                }
            }
            finally
            {
                // Cursor Restore
                Cursor.Current = preCursor;

                // Only a stream opened above from strFilename is disposed here.
                if (hasActualStream)
                    excelFileStream.Dispose();

                // ReconnectSheets works on the control, so it is marshalled to the UI thread when
                // needed. It runs whether or not the load succeeded.
                if (this.spread != null && this.spread.InvokeRequired)
                    spread.Invoke(new Action(ReconnectSheets));
                else
                    this.ReconnectSheets();          // Connect again
            }

            // Without the fallback, the result is just whether the loader reported no problem, and
            // the engine is not touched.
            if (!legacyLoad)
                return result.Reason == GrapeCity.Spreadsheet.IO.OpenXml.Reason.None;

            if (this.spread != null)
            {
                // Sets the Style legacy bit. LoadOpenXml reads this bit when it builds the import
                // context on later opens.
                this.spread.LegacyBehaviors |= LegacyBehaviors.Style;
            }

            try
            {
                if (this.engine == null)
                {
                    // Gives the engine a sheet reference when none is set. After this, the
                    // instance has both spread and sheetView set.
                    if (this.sheetView == null && sheetNo != -1)
                    {
                        this.sheetView = spread.Sheets[sheetNo];
                    }
                    if (this.spread != null)
                    {
                        this.engine = new SpreadExcelEngine(this.spread);
                    }
                    else if (this.sheetView != null)
                    {
                        this.engine = new SpreadExcelEngine(this.sheetView);
                    }
                }
                else
                {
                    this.engine._f();
                }

                // A path is passed to _r by name, because the stream opened from it has already
                // been disposed. A caller's stream goes to _z instead.
                if (hasFileName)
                {
                    retStatus = this.engine._r(strFilename, sheetNo, xlSheetNo, flags, password);
                }
                else
                {
                    retStatus = this.engine._z(excelFileStream, sheetNo, xlSheetNo, flags, password);
                }
                // Engine warnings are copied out and then cleared, so a reused engine does not
                // report them again on the next call.
                if (warningList != null && this.engine != null && this.engine._cm != null)
                {
                    this.engine._cm.CopyTo(warningList);
                    this.engine._cm.WarningList.Clear();
                }
            }
            catch (ExcelException exp)
            {
                // Populate warning list

                if (warningList != null)
                {
                    ExcelWarningCode warningCode = 0;
                    switch (exp.Code)
                    {
                        case ExcelExceptionCode.ExcelFileNotFound:
                            warningCode = ExcelWarningCode.ExcelFileNotFound;
                            break;
                        case ExcelExceptionCode.ExcelIncorrectPassword:
                            warningCode = ExcelWarningCode.ExcelIncorrectPassword;
                            break;
                    }
                    for (Exception ex = exp; ex != null && ex.Message != null; ex = ex.InnerException)
                    {
                        warningList.AddWarning(ex.Message, warningCode);
                    }
                }

                // Unlike the first stage, an ExcelException here always makes the result false,
                // with or without a warning list.
                retStatus = false;
            }
            catch (Exception exp)
            {
                // If password failure exception, send
                if (exp.Message == "PasswordProtected")
                    throw exp;
                ApplicationException exc = new ApplicationException(SpreadResources._aa.GetString("RalraNo.OpenFileError"), exp);
                throw exc;
            }
            finally
            {
                // Cursor Restore
                Cursor.Current = preCursor;
                // Clears brl and calls ap_._acr(false) on the owning control, the same steps
                // FinishLoading takes after the first stage.
                if (this.spread != null)
                {
                    this.spread.brl = false;
                    this.spread.ap_._acr(false);
                }
                else if (this.sheetView != null && this.sheetView.RalraNo != null)
                {
                    this.sheetView.RalraNo.brl = false;
                    this.sheetView.RalraNo.ap_._acr(false);
                }
            }
            // Runs only after the engine stage, never on the OpenXml-only return above.
            NamedStyleCollection._a();
        }
        return retStatus;
    }


    /// <summary>
    /// Rebuilds the print header and footer colors and images for every sheet of the control, or
    /// for the single target sheet, from the worksheet's page setup, and then finishes loading on
    /// the owning control. A SheetView with no owning RalraNo gets only the print info update.
    /// </summary>
    private void ReconnectSheets()
    {
        if (this.spread != null)
        {
            foreach (SheetView sheet in spread.Sheets)
            {
                UpdateHeaderFooterPrintInfo(sheet);
            }

            FinishLoading(spread);
        }
        else if (this.sheetView != null)
        {
            UpdateHeaderFooterPrintInfo(this.sheetView);
            if (this.sheetView.RalraNo != null)
            {
                FinishLoading(this.sheetView.RalraNo);
            }
        }
    }

    /// <summary>
    /// Ends the loading state that OpenExcelFileCore started by setting brl. au_ is invalidated
    /// only when StatusBarVisible is true, and ap_._jm() runs last.
    /// </summary>
    private void FinishLoading(RalraNo spread)
    {
        // Finished opening Excel file:
        spread.brl = false;
        spread.ap_._acr(false);
        if (spread.StatusBarVisible) spread.au_.Invalidate();
        spread.ap_._jm();
    }

    /// <summary>
    /// Collects colors and images three times, from the default page setup, FirstPage and EvenPage,
    /// each time into fresh lists, and stores each result in the matching PrintInfo pair. An array
    /// is assigned only when its list is non-empty, so a page setup with no colors or images leaves
    /// the existing PrintInfo values in place.
    /// </summary>
    private void UpdateHeaderFooterPrintInfo(SheetView sheet)
    {
        GrapeCity.Spreadsheet.IWorksheet ws = sheet.Worksheet;

        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        List<Color> colors = new List<Color>();
        List<Image> images = new List<Image>();
        this.CollectHeaderFooterInfo(sheet, ws.PageSetup, colors, images);

        if (colors.Count > 0)
        {
            sheet.PrintInfo.Colors = colors.ToArray();
        }
        if (images.Count > 0)
        {
            sheet.PrintInfo.Images = images.ToArray();
        }

        // New lists keep the first-page entries from mixing with the default ones.
        colors = new List<Color>();
        images = new List<Image>();
        this.CollectHeaderFooterInfo(sheet, ws.PageSetup.FirstPage, colors, images);

        if (colors.Count > 0)
        {
            sheet.PrintInfo.FirstColors = colors.ToArray();
        }
        if (images.Count > 0)
        {
            sheet.PrintInfo.FirstImages = images.ToArray();
        }

        colors = new List<Color>();
        images = new List<Image>();
        this.CollectHeaderFooterInfo(sheet, ws.PageSetup.EvenPage, colors, images);

        if (colors.Count > 0)
        {
            sheet.PrintInfo.EvenColors = colors.ToArray();
        }
        if (images.Count > 0)
        {
            sheet.PrintInfo.EvenImages = images.ToArray();
        }
    }

    /// <summary>
    /// Joins the three header sections into one tagged string and passes it to
    /// SpreadExcelEngine._ai with true, then does the same for the footer with false. Both calls
    /// add to the same colors and images lists, so header and footer entries from one page setup
    /// end up in one array.
    /// </summary>
    private void CollectHeaderFooterInfo(SheetView sheet, GrapeCity.Spreadsheet.Printing.IPageSetup pageSetup, List<Color> colors, List<Image> images)
    {
        var worksheet = sheet.AsWorksheet();
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        // With LeftHeader "A", an empty CenterHeader and RightHeader "B", the resulting string is
        // "&LA&RB".
        this.AppendSection(sb, pageSetup.LeftHeader, "&L");
        this.AppendSection(sb, pageSetup.CenterHeader, "&C");
        this.AppendSection(sb, pageSetup.RightHeader, "&R");
        string spreadHeader = sb.ToString();

        SpreadExcelEngine._ai(spreadHeader, pageSetup, true, colors, images, false);

        // The builder is cleared and reused for the footer.
        sb.Clear();
        this.AppendSection(sb, pageSetup.LeftFooter, "&L");
        this.AppendSection(sb, pageSetup.CenterFooter, "&C");
        this.AppendSection(sb, pageSetup.RightFooter, "&R");
        spreadHeader = sb.ToString();
        SpreadExcelEngine._ai(spreadHeader, pageSetup, false, colors, images, false);
    }

    /// <summary>
    /// Writes the section tag followed by its text. Null or empty text is skipped, so an absent
    /// section leaves no tag behind.
    /// </summary>
    private void AppendSection(System.Text.StringBuilder sb, string partial, string appendix)
    {
        if (!string.IsNullOrEmpty(partial))
        {
            sb.Append(appendix);
            sb.Append(partial);
        }
    }

    /// <summary>
    /// Builds an ExcelImportContext from the flags and the target, temporarily renames the workbook
    /// to a fresh GUID, and loads the stream into the workbook set. Any exception is swallowed and
    /// reported as OpenResult.Failed after the control is reset through _ao.
    /// </summary>
    private GrapeCity.Spreadsheet.IO.OpenXml.OpenResult LoadOpenXml(Stream excelFileStream, int sheetNo, string sheetName, int xlSheetNo, string xlSheetName, string password, ExcelOpenFlags flags, ExcelWarningList warningList, bool updateStyle)
    {
        if ((flags & ExcelOpenFlags.RestoreStyling) != 0) flags &= ~DefaultExcelOpenFlags;

        bool streamLoaded = false;

        System.Windows.Forms.Cursor preCursor = System.Windows.Forms.Cursor.Current;
        if (preCursor != System.Windows.Forms.Cursors.WaitCursor) System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

        // fpSheet is the owning control for either kind of target. For a SheetView target, that
        // sheet's own SheetName replaces the sheetName argument.
        var fpSheet = this.spread != null ? this.spread : this.sheetView.RalraNo;
        // The third argument is true only while the Style legacy bit is clear. The password is
        // passed as a delegate only when one was given.
        var ctx = new ExcelImportContext(new GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter(96),
                new ExcelSheetSource(fpSheet,
                this.sheetView,
                sheetNo,
                this.sheetView == null ? sheetName : this.sheetView.SheetName,
                xlSheetNo,
                xlSheetName,
                flags,
                warningList),
                (fpSheet.LegacyBehaviors & LegacyBehaviors.Style) == 0,
                password == null ? null : new Func<string>(() => password),
                updateStyle);
        if ((flags & ExcelOpenFlags.CopyTextOnly) != 0) ctx.Options |= GrapeCity.Spreadsheet.IO.OpenXml.ImportOptions.CopyTextOnly;
        // Only the BinaryOpen and ExportFont bits decide this. BinaryOpen alone adds BinaryExport
        // and ExportSizes, both together add only ExportSizes, and ExportFont alone or neither
        // adds nothing.
        switch (flags & (ExcelOpenFlags.BinaryOpen | ExcelOpenFlags.ExportFont))
        {
            case ExcelOpenFlags.BinaryOpen: ctx.Options |= GrapeCity.Spreadsheet.IO.OpenXml.ImportOptions.BinaryExport | GrapeCity.Spreadsheet.IO.OpenXml.ImportOptions.ExportSizes; break;
            case ExcelOpenFlags.BinaryOpen | ExcelOpenFlags.ExportFont: ctx.Options |= GrapeCity.Spreadsheet.IO.OpenXml.ImportOptions.ExportSizes; break;
        }
        if ((flags & ExcelOpenFlags.ColumnHeaderAutoText) != 0) ctx.Options |= GrapeCity.Spreadsheet.IO.OpenXml.ImportOptions.ColumnHeaderAutoText;
        if ((flags & ExcelOpenFlags.RowHeaderAutoText) != 0) ctx.Options |= GrapeCity.Spreadsheet.IO.OpenXml.ImportOptions.RowHeaderAutoText;
        // Restore styling
        if ((flags & ExcelOpenFlags.RestoreStyling) != 0) ctx.Options |= GrapeCity.Spreadsheet.IO.OpenXml.ImportOptions.MergeTable;

        Stream input = excelFileStream;
        // For FileIsUntrusted input, the rest of the stream from its current position is copied
        // into memory, and the loader reads that copy from its start. The original stream is left
        // at its end.
        if ((flags & ExcelOpenFlags.FileIsUntrusted) == ExcelOpenFlags.FileIsUntrusted)
        {
            var ms = new System.IO.MemoryStream();
            excelFileStream.CopyTo(ms);
            ms.Seek(0, System.IO.SeekOrigin.Begin);
            input = ms;
        }

        GrapeCity.Spreadsheet.WorkbookSet wbSet = null;
        // The workbook set comes from the control's workbook, or from the target sheet's worksheet
        // when a sheet index is known.
        if (this.spread != null)
        {
            wbSet = ((GrapeCity.Spreadsheet.Workbook)this.spread.an_).WorkbookSet;
        }
        else if (this.sheetView != null && sheetNo != -1)
        {
            wbSet = this.sheetView.Worksheet._x;
        }

        GrapeCity.Spreadsheet.IO.OpenXml.OpenResult result = GrapeCity.Spreadsheet.IO.OpenXml.OpenResult.Failed;
        var wsSet = (GrapeCity.Spreadsheet.Win.SpreadWorkbookSet)wbSet;
        try
        {
            // These control settings are applied before loading, whether or not the load later
            // succeeds.
            if (this.spread != null)
            {
                this.spread.AllowCellOverflow = true;

                // Only Separate is switched to Collapse; any other value stays.
                if (this.spread.BorderCollapse == FarPoint.Win.Spread.BorderCollapse.Separate)
                    this.spread.BorderCollapse = BorderCollapse.Collapse;

                this.spread.ButtonDrawMode = FarPoint.Win.Spread.ButtonDrawModes.CurrentCell;
                this.spread.AllowUserFormulas = true;
                this.spread.AllowSheetMove = true;
            }
            string hookName = null;
            wsSet.UIManager.SuspendProcessUIManager();
            // The workbook is renamed to a GUID not already used in the set, retrying on a
            // collision. The old name is kept in hookName so it can be restored.
            if (this.spread != null)
            {
                hookName = ((GrapeCity.Spreadsheet.Workbook)this.spread.an_).Name;
                string workbookName = System.Guid.NewGuid().ToString();
                var workbooks = ((GrapeCity.Spreadsheet.WorkbookSet)wsSet).Workbooks;
                while (workbooks[workbookName] != null)
                    workbookName = System.Guid.NewGuid().ToString();
                ((GrapeCity.Spreadsheet.Workbook)this.spread.an_).Name = workbookName;
            }

            result = wsSet.Load(input, ctx, false);
            // On a failed load, the old name is put back and _ao is called with true as its last
            // argument, matching the exception path.
            if (result.Reason != GrapeCity.Spreadsheet.IO.OpenXml.Reason.None)
            {
                streamLoaded = false;
                // The load of the .xlsx failed.

                if (this.spread != null)
                {
                    ((GrapeCity.Spreadsheet.Workbook)this.spread.an_).Name = hookName;
                    if (this.spread.InvokeRequired)
                        spread.Invoke(new Action(() => spread._ao(false, updateStyle, true)));
                    else
                        spread._ao(false, updateStyle, true);
                }
            }
            else
            {
                // The load of the .xlsx succeeded.
                if (!(input is System.IO.FileStream))
                {
                    var f = excelFileStream as System.IO.FileStream;
                    if (f == null && this.spread != null)
                    {
                        ((GrapeCity.Spreadsheet.Workbook)this.spread.an_).Name = hookName;
                    }
                }
                streamLoaded = ctx._j;
            }
        }
        catch (Exception)
        {
            // Any exception is reported as Failed rather than rethrown. The finally block runs
            // before this return.
            if (this.spread != null)
            {
                if (this.spread.InvokeRequired)
                    spread.Invoke(new Action(() => spread._ao(false, updateStyle, true)));
                else
                    spread._ao(false, updateStyle, true);
            }
            return GrapeCity.Spreadsheet.IO.OpenXml.OpenResult.Failed;
        }
        finally
        {
            if (this.spread != null)
            {
                this.spread._mp();
            }
            else if (this.sheetView != null)
            {
                this.sheetView._rd();
            }
            // After a successful load with column or row header auto text, _r() is called on every
            // chart of every sheet of the control.
            if (result.Reason == GrapeCity.Spreadsheet.IO.OpenXml.Reason.None)
            {
                var options = ctx.Options;
                var showName = (options & GrapeCity.Spreadsheet.IO.OpenXml.ImportOptions.ColumnHeaderAutoText) != 0;
                var showLabel = (options & GrapeCity.Spreadsheet.IO.OpenXml.ImportOptions.RowHeaderAutoText) != 0;
                if ((showName || showLabel) && this.spread != null)
                {
                    var sheets = this.spread.Sheets;
                    foreach (SheetView sv in sheets)
                    {
                        if (sv.fn != null && sv.fn.Count > 0)
                        {
                            foreach (FarPoint.Win.Spread.Chart.SpreadChart sc in sv.fn)
                            {
                                sc._r();
                            }
                        }
                    }
                }
            }
            // Runs on every exit from the try, pairing with the suspend call above.
            wsSet.UIManager.ResumeProcessUIManager();
        }

        return result;
    }

    /// <summary>
    /// Determines whether the stream points to a file in the legacy format
    /// </summary>
    /// <param name="excelFileStream"></param>
    /// <returns></returns>
    bool IsLegacyOleFile(Stream excelFileStream)
    {
        // The reader is not disposed, since disposing a BinaryReader would close the caller's
        // stream. The stream must be seekable and hold at least eight bytes, or ReadUInt64 throws.
        BinaryReader br = new BinaryReader(excelFileStream);
        // The first eight bytes are read as a little-endian value and compared with the signature
        // constant.
        ulong sig1 = br.ReadUInt64();
        bool flagOleDocFile = false;
        const UInt64 sig2 = 0xE11AB1A1E011CFD0;

        if (sig1 == sig2) flagOleDocFile = true;

        // Rewinds to position 0 whatever the result, so the caller reads from the first byte even
        // if the stream started elsewhere.
        br.BaseStream.Seek(0, SeekOrigin.Begin);

        return flagOleDocFile;
    }

    #region Static methods
    /// <summary>
    /// Checks that the path can be opened for reading, then reads the sheet names with a temporary
    /// SpreadExcelEngine bound to no control. Returns null when _u returns null. An unreadable path
    /// throws ApplicationException with the GetSheetNameError text.
    /// </summary>
    public static string[] GetSheetNamesFromFile(string strFilename, string password)
    {
        SpreadExcelEngine excelFileHandlerTemp = new SpreadExcelEngine();
        ArrayList alst = null;
        string[] strs = null;

        FileStream fs = null;
        try
        {
            fs = new FileStream(strFilename, FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
            fs.Close();
        }
        catch (Exception exp)
        {
            ApplicationException exc = new ApplicationException(SpreadResources._aa.GetString("RalraNo.GetSheetNameError"), exp);
            throw exc;
        }
        finally
        {
            if (fs != null)
            {
                fs.Close();
            }
        }

        alst = excelFileHandlerTemp._u(strFilename, password);
        if (alst != null)
        {
            // The ArrayList is copied into a string array, and CopyTo throws if it holds anything
            // other than strings.
            strs = new string[alst.Count];
            alst.CopyTo(strs);
        }

        return strs;
    }

    /// <summary>
    /// Saves to a path with header flags only and no password. With no XLSX flag set, SaveExcelCore
    /// takes the engine route.
    /// </summary>
    public bool SaveToExcel(string strFilename, IncludeHeaders includeHeader, ExcelWarningList warningList)
    {
        return SaveWithHeaders(strFilename, null, includeHeader, warningList);
    }

    private bool SaveWithHeaders(string strFilename, Stream excelFileStream, IncludeHeaders includeHeader, ExcelWarningList warningList)
    {
        ExcelSaveFlags saveFlags = 0;
        // Maps the custom-only header choices to save flags. BothCustomOnly sets both bits, and
        // any other value leaves the flags at 0.
        if (includeHeader == IncludeHeaders.RowHeadersCustomOnly) saveFlags = ExcelSaveFlags.UseRowHeadersCustomOnly;
        else if (includeHeader == IncludeHeaders.ColumnHeadersCustomOnly) saveFlags = ExcelSaveFlags.UseColumnHeadersCustomOnly;
        else if (includeHeader == IncludeHeaders.BothCustomOnly) saveFlags = ExcelSaveFlags.UseRowHeadersCustomOnly | ExcelSaveFlags.UseColumnHeadersCustomOnly;
        return SaveExcelCore(strFilename, excelFileStream, saveFlags, warningList, null);
    }

    public bool SaveExcelAs(string strFilename, ExcelSaveFlags saveFlags, ExcelWarningList warningList, string password)
    {
        return SaveExcelCore(strFilename, null, saveFlags, warningList, password);
    }

    /// <summary>
    /// Chooses between two save routes. When every target sheet accepts the flags through _nn and
    /// an XLSX or template flag is set, the workbook writes itself through SaveAs. Otherwise the
    /// SpreadExcelEngine writes the file or stream. Exceptions on either route are rethrown as
    /// ApplicationException with the SaveExcelFileError text.
    /// </summary>
    private bool SaveExcelCore(string strFilename, Stream excelFileStream, ExcelSaveFlags saveFlags, ExcelWarningList warningList, string password)
    {
        if ((saveFlags & ExcelSaveFlags.NoFlagsSpecified) != 0) saveFlags &= ~DefaultExcelSaveFlags;
        bool retVal = true;
        bool hasVisibleSheet = false;
        var hasFileName = true;
        if (strFilename == null || strFilename.Length == 0)
            hasFileName = false;

        //SpreadIX - WaitCursor
        Cursor preCursor = Cursor.Current;
        if (preCursor != Cursors.WaitCursor) Cursor.Current = Cursors.WaitCursor;

        // Do validation: sheet count must be > 0
        Stream os = null;
        // A control with no sheets returns false here unless saveFlags, after the masking above,
        // still contains NoFlagsSpecified.
        if (spread != null && spread.Sheets.Count <= 0 && (saveFlags & ExcelSaveFlags.NoFlagsSpecified) == 0)
            return false;

        // SaveFlags should be qulified for save flags: none or loose.
        bool qualified = true;

        if (this.spread != null)
        {
            foreach (SheetView sv in spread.Sheets)
            {
                // A single sheet that rejects the flags sends the whole save to the engine route.
                if (!(sv._nn(saveFlags)))
                {
                    qualified = false; // Breacking the loop
                    break;
                }
            }
        }
        else if (this.sheetView != null)
        {
            qualified = this.sheetView._nn(saveFlags);
        }

        if (qualified && (saveFlags & (ExcelSaveFlags.XLSXFileFormat | ExcelSaveFlags.XLSXTemplate)) != 0)
        {
            // A password is applied only when it is non-empty and shorter than 256 characters. An
            // empty or longer password saves without one.
            var createImpl = !string.IsNullOrEmpty(password) && password.Length < 256;
            try
            {
                // SpreadIX
                // Make gFormat clear -> Make Consistency
                if (this.spread != null)
                {
                    // Each drawing container gets _ch() before the write and _cg() after it. _cg()
                    // is skipped if the write throws.
                    foreach (SheetView sv in spread.Sheets)
                    {
                        if (sv.DrawingContainer != null) sv.DrawingContainer._ch();
                    }
                }

                // A path is created or overwritten and opened with FileShare.None while saving. A
                // caller's stream is written as it is and left open.
                if (hasFileName)
                    os = File.Open(strFilename, FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None);
                else
                    os = excelFileStream;

                // XLSXTemplate selects the template format even when XLSXFileFormat is also set.
                bool saveAsTemplate = (saveFlags & ExcelSaveFlags.XLSXTemplate) != 0;
                var fileFormat = saveAsTemplate ? GrapeCity.Spreadsheet.IO.FileFormat.OpenXmlTemplate : GrapeCity.Spreadsheet.IO.FileFormat.OpenXmlWorkbook;
                Func<string> password2 = createImpl ? new Func<string>(() => password) : null;

                if (this.spread != null)
                {
                    ExcelExportContext vpec = new ExcelExportContext(null, saveFlags,
                            password2,
                            !spread.Features.EnhancedShapeEngine
                            );
                    // Text-only export follows when PreferTextOnExport is set and Style is not.
                    // With both bits set, the masked value no longer equals PreferTextOnExport, so
                    // styles are exported.
                    vpec._i = this.spread;

                    // ExportStyle
                    if ((spread.LegacyBehaviors & (LegacyBehaviors.Style | LegacyBehaviors.PreferTextOnExport)) == LegacyBehaviors.PreferTextOnExport)
                        vpec.Options |= GrapeCity.Spreadsheet.IO.OpenXml.ExportOptions.CopyTextOnly;
                    // Custom headers are used only when both the column and row custom-header
                    // flags are set; either one alone adds nothing.
                    if ((saveFlags & (ExcelSaveFlags.SaveCustomColumnHeaders | ExcelSaveFlags.SaveCustomRowHeaders)) ==
                        (ExcelSaveFlags.SaveCustomColumnHeaders | ExcelSaveFlags.SaveCustomRowHeaders))
                        vpec.Options |= GrapeCity.Spreadsheet.IO.OpenXml.ExportOptions.UseCustomHeaders;
                    retVal = ((GrapeCity.Spreadsheet.Workbook)spread.an_).SaveAs(os, fileFormat, null, vpec);
                }
                else if (this.sheetView != null && this.sheetView.RalraNo != null)
                {
                    // Same export setup as above, but SaveAs is called on the workbook of the
                    // SheetView's owning control.
                    ExcelExportContext vpec = new ExcelExportContext(null, saveFlags,
                            password2,
                            !this.sheetView.RalraNo.Features.EnhancedShapeEngine
                            );
                    vpec._i = this.sheetView.RalraNo;
                    // ExportStyle
                    if ((vpec._i.LegacyBehaviors & (LegacyBehaviors.Style | LegacyBehaviors.PreferTextOnExport)) == LegacyBehaviors.PreferTextOnExport)
                        vpec.Options |= GrapeCity.Spreadsheet.IO.OpenXml.ExportOptions.CopyTextOnly;
                    if ((saveFlags & (ExcelSaveFlags.SaveCustomColumnHeaders | ExcelSaveFlags.SaveCustomRowHeaders)) ==
                        (ExcelSaveFlags.SaveCustomColumnHeaders | ExcelSaveFlags.SaveCustomRowHeaders))
                        vpec.Options |= GrapeCity.Spreadsheet.IO.OpenXml.ExportOptions.UseCustomHeaders;
                    retVal = ((GrapeCity.Spreadsheet.Workbook)this.sheetView.RalraNo.an_).SaveAs(os, fileFormat, null, vpec);
                }

                // SpreadIX
                // Reapply gFormat setting -> Make Consistency
                if (this.spread != null)
                {
                    foreach (SheetView sv in spread.Sheets)
                    {
                        if (sv.DrawingContainer != null) sv.DrawingContainer._cg();
                    }
                }
            }
            catch (Exception exp)
            {
                ApplicationException exc = new ApplicationException(SpreadResources._aa.GetString("RalraNo.SaveExcelFileError"), exp);
                throw exc;
            }
            finally
            {
                // Reestablishing connection of Spread with ExcelFileHandler
                if (hasFileName && os != null)
                    os.Dispose();
                // _na() runs on each target sheet after every XLSX save attempt, whether it
                // succeeded or failed.
                if (this.spread != null)
                {
                    foreach (SheetView sv in spread.Sheets)
                        sv._na();
                }
                else if (this.sheetView != null)
                {
                    this.sheetView._na();
                }
                // Cursor Restore
                Cursor.Current = preCursor;
            }

            // Returns SaveAs's result; the engine route below is not tried.
            return retVal;
        }

        try
        {
            if (this.engine == null)
            {
                // Created here without _f() when missing. The save mode dqi is chosen from the
                // XLSX flag on each call.
                this.engine = this.spread != null ? new SpreadExcelEngine(this.spread) : new SpreadExcelEngine(this.sheetView);
            }
            // This route also handles the XLSX flag when some sheet rejected the flags, and dqi is
            // then set to b.
            if ((saveFlags & ExcelSaveFlags.XLSXFileFormat) == ExcelSaveFlags.XLSXFileFormat)
                this.engine.dqi = SpreadExcelEngine.SaveMode.b;
            else
                this.engine.dqi = SpreadExcelEngine.SaveMode.a;

            // Reachable with no sheets only when NoFlagsSpecified skipped the early return above.
            if (spread != null && spread.Sheets.Count <= 0)
            {
                this.engine._cm.AddWarning("Spread must contain at least one sheet to save to an Excel format file.", ExcelWarningCode.ExcelFileNotFound);
                retVal = false;
            }
            else if (hasFileName)
            {
                // Saving needs at least one visible sheet. Otherwise a warning with the
                // ExcelFileNotFound code is recorded and the result is false.
                hasVisibleSheet = HasVisibleSheet();
                if (hasVisibleSheet)
                {
                    retVal = this.engine._x(strFilename, saveFlags, password);
                }
                else
                {
                    this.engine._cm.AddWarning("Spread must contain at least one visible sheet to save to an Excel format file.", ExcelWarningCode.ExcelFileNotFound);
                    retVal = false;
                }
            }
            else
            {
                hasVisibleSheet = HasVisibleSheet();
                if (hasVisibleSheet)
                {
                    retVal = this.engine._ad(excelFileStream, saveFlags, password);
                }
                else
                {
                    this.engine._cm.AddWarning("Spread must contain at least one visible sheet to save to an Excel format file.", ExcelWarningCode.ExcelFileNotFound);
                    retVal = false;
                }
            }
            // Recorded warnings reach the caller only through this copy. Without a list, they stay
            // in the engine.
            if (warningList != null)
            {
                this.engine._cm.CopyTo(warningList);
                this.engine._cm.WarningList.Clear();
            }
        }
        catch (Exception exp)
        {
            ApplicationException exc = new ApplicationException(SpreadResources._aa.GetString("RalraNo.SaveExcelFileError"), exp);
            throw exc;
        }
        finally
        {
            // Cursor Restore
            Cursor.Current = preCursor;
        }

        return retVal;
    }

    #region private
    /// <summary>
    /// For a SheetView target, the answer is that sheet's Visible flag. For a control, it is true
    /// once any sheet is visible and false when the control has no sheets.
    /// </summary>
    private bool HasVisibleSheet()
    {
        bool hasVisibleSheet = false;
        if (spread == null)
            return this.sheetView != null && this.sheetView.Visible;
        for (int i = 0; i < spread.Sheets.Count; i++)
        {
            if (spread.Sheets[i].Visible)
            {
                hasVisibleSheet = true;
                break;
            }
        }
        return hasVisibleSheet;
    }
    #endregion private

    #region SpreadIX
    // Overloaded for Stream
    public bool TryReadWorkbookInfoFromStream(Stream s, ref ExcelWorkbookType workbookType, out bool zip)
    {
        // Stream counterpart of TryReadWorkbookInfo, without the readability check. Any exception
        // from creating the engine or from _y yields false.
        bool retVal = false;
        zip = false;

        try
        {
            if (this.engine == null)
            {
                if (this.spread != null)
                {
                    this.engine = new SpreadExcelEngine(this.spread);
                }
                else if (this.sheetView != null)
                {
                    this.engine = new SpreadExcelEngine(this.sheetView);
                }
            }
            else
            {
                this.engine._f();
            }

            retVal = this.engine._y(s, ref workbookType, out zip);
        }
        catch
        {
            retVal = false;
        }

        return retVal;
    }

    /// <summary>
    /// Reads sheet names from a stream through a temporary engine with no control. There is no
    /// pre-check, so errors from _aa propagate as thrown. Returns null when _aa returns null.
    /// </summary>
    public static string[] GetSheetNamesFromStream(Stream s, string password)
    {
        SpreadExcelEngine excelFileHandlerTemp = new SpreadExcelEngine();
        ArrayList alst = null;
        string[] strs = null;
        alst = excelFileHandlerTemp._aa(s, password);
        if (alst != null)
        {
            strs = new string[alst.Count];
            alst.CopyTo(strs);
        }

        return strs;
    }

    /// <summary>
    /// The caller keeps ownership of the stream, since SaveExcelCore disposes only streams it
    /// opened from a path.
    /// </summary>
    public bool SaveExcelToStream(Stream s, ExcelSaveFlags saveFlags, ExcelWarningList warningList, string password)
    {
        return SaveExcelCore(null, s, saveFlags, warningList, password);
    }
    #endregion SpreadIX



    #endregion Static methods

    // Establish relationship between this and another Excelfilehandler
    public void CopyFileOperationsFrom(ExcelFileOperations excelFileOperations)
    {
        // A null source throws ArgumentNullException before anything is copied.
        if (excelFileOperations == null)
        {
            throw new ArgumentNullException("excelFileOperations");
        }
        // When the source's control has documentCaching, only that reference is copied, and only
        // if this instance has a control; the engines are left alone.
        if (excelFileOperations.spread != null && excelFileOperations.spread.an_.documentCaching != null)
        {
            if (this.spread != null)
            {
                this.spread.an_.documentCaching = excelFileOperations.spread.an_.documentCaching;
            }
            return;
        }
        else if (excelFileOperations.engine == null)
        {
            return;
        }
        // Otherwise, this instance's engine is created if needed, and its eh_ copies the source
        // engine's opening files.
        if (this.engine == null)
        {
            if (this.spread != null)
            {
                this.engine = new SpreadExcelEngine(this.spread);
            }
            else if (this.sheetView != null)
            {
                this.engine = new SpreadExcelEngine(this.sheetView);
            }
        }
        this.engine.eh_.CopyOpeningExcelFilesFrom(excelFileOperations.engine.eh_);
    }

    /// <summary>
    /// Reports the default value of SupportedProduct through the explicitly implemented
    /// ISupportedProduct.Product.
    /// </summary>
    private class DefaultSupportedProduct : ISupportedProduct
    {
        SupportedProduct ISupportedProduct.Product
        {
            get { return default(SupportedProduct); }
        }
    }
}
