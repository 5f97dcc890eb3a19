/*
 * Opens and saves spreadsheet workbooks for either a whole RalraNo control or a single SheetView.
 * Opening runs through OpenWorkbookCore, which checks the file and the requested Spread and Excel
 * sheets, resets the target, then calls LoadWorkbook to load into the control's workbook set. If
 * that load reports an incorrect format, it falls back to the SpreadExcelExporter's OpenFile or
 * OpenStream. Saving runs through SaveCore, which writes with Workbook.SaveAs when every sheet can
 * be saved and an Open XML flag is set, and otherwise uses the exporter. The exporter is created
 * on first need and shared by type detection, the fallback open, saving and CopyFrom. The wait
 * cursor is shown while work runs and the earlier cursor is put back when it ends.
 */
using FarPoint.Excel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Chart;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.Printing;
using GrapeCity.Spreadsheet.Win;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using Color = System.Drawing.Color;
using Image = System.Drawing.Image;
using Action = System.Action;
using LegacyBehaviors = FarPoint.Win.Spread.LegacyBehaviors;

/// <summary>
/// Each instance works on either a RalraNo (spread) or a single sheet (sheetView), depending on the
/// constructor; the other field stays null, and most methods branch on which of the two is set.
/// </summary>
internal class ExcelFileOperations
{
    /// <summary>
    /// Built lazily from spread when it is set, else from sheetView, and kept for later calls;
    /// detection and the fallback open call Reset on it before reuse instead of building a new one.
    /// </summary>
    private SpreadExcelExporter excelExporter = null;
    private FarPoint.Win.Spread.RalraNo spread = null;
    private FarPoint.Win.Spread.SheetView sheetView = null;
    private const string DoNotUseNativeZipSwitch = "Switch.System.IO.Compression.DoNotUseNativeZipLibraryForDecompression";
    private ExcelFileHandler fileHandler;
    #region Constructors

    /// <summary>
    /// Chains to the single-control constructor, so spread is assigned before the file handler is
    /// stored.
    /// </summary>
    public ExcelFileOperations(RalraNo ss, ExcelFileHandler efh)
        : this(ss)
    {
        this.fileHandler = efh;
    }

    public ExcelFileOperations(RalraNo ss)
    {
        this.spread = ss;
    }

    /// <summary>
    /// With this constructor spread stays null, and the open path reaches the control through
    /// sheetView.RalraNo.
    /// </summary>
    public ExcelFileOperations(FarPoint.Win.Spread.SheetView sv)
    {
        this.sheetView = sv;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Gives the existing exporter a new ExcelFileHandler built from that exporter and the
    /// control's workbook, or a null workbook when there is no control. It does nothing when no
    /// exporter has been created yet.
    /// </summary>
    internal void InitializeFileHandler()
    {
        if (excelExporter != null) excelExporter.FileHandler = new ExcelFileHandler(excelExporter, spread == null ? null : spread.Workbook);
    }

    /// <summary>
    /// Opens the file read-only with ReadWrite sharing, so a file another process holds open for
    /// writing can still be checked, and then closes it at once. Any open failure is rethrown as an
    /// ApplicationException with a resource message and the original error as inner exception.
    /// Because the FileStream constructor either returns a stream or throws, the method in practice
    /// returns true or throws.
    /// </summary>
    internal bool VerifyFileReadable(string excelFileFullName)
    {
        FileStream f1 = null;
        bool result = true;

        try
        {
            f1 = new FileStream(excelFileFullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        }
        catch (System.Exception x)
        {
            System.ApplicationException ex = new System.ApplicationException(SpreadResources.ResourceStrings2.GetString("RalraNo.VerifyingFileError"), x);
            throw ex;
        }
        finally
        {
            if (f1 != null)
            {
                f1.Close();
                result = true;
            }
            else
                result = false;
        }
        return result;
    }

    /// <summary>
    /// The readability check sits outside the try, so a missing or locked file throws instead of
    /// returning false. Inside the try, the exporter is created or reset and then asked for the
    /// format and password state. Any exception from detection turns into a false result with
    /// isPasswordProtected left false.
    /// </summary>
    public bool TryReadWorkbookType(string fileName, ref ExcelWorkbookType fileFormat, out bool isPasswordProtected)
    {
        bool isOK = false;
        isPasswordProtected = false;

        if (!VerifyFileReadable(fileName)) return false;

        try
        {
            if (excelExporter == null)
            {
                if (spread != null) excelExporter = new SpreadExcelExporter(spread);
                else if (sheetView != null) excelExporter = new SpreadExcelExporter(sheetView);
            }
            else excelExporter.Reset();
            isOK = excelExporter.DetectWorkbookType(fileName, ref fileFormat, out isPasswordProtected);
        }
        catch
        {
            isOK = false;
        }

        return isOK;
    }
    /// <summary>
    /// Public entry point that always passes true for suspendFpl.
    /// </summary>
    public bool OpenWorkbook(string fileName, Stream stream, int sheetIndex, string sheetName, int excelSheetIndex, string excelSheetName, ExcelOpenFlags openFlags, ExcelWarningList warningList, string password)
    {
        return OpenWorkbookCore(fileName, stream, sheetIndex, sheetName, excelSheetIndex, excelSheetName, openFlags, warningList, password, true);
    }
    /// <summary>
    /// Selects the target Spread sheet by index or name and the source Excel sheet by index or
    /// name, then loads. Index -1 with an empty name means "none given". When no Excel sheet is
    /// chosen, the whole control is reset and the whole workbook is loaded; otherwise only the
    /// target sheet is reset. Validation errors throw ExcelException, while problems reading the
    /// source become warnings and a false result.
    /// </summary>
    public bool OpenWorkbookCore(string fileName, Stream stream, int sheetIndex, string sheetName,
        int excelSheetIndex, string excelSheetName, ExcelOpenFlags openFlags, ExcelWarningList warningList,
        string password, bool suspendFpl)
    {
        // When LegacyExcelCompatibility is set, the bits in LegacyOpenFlagsMask are cleared.
        // LoadWorkbook repeats the same masking, so the flags are trimmed on either route.
        if ((openFlags & ExcelOpenFlags.LegacyExcelCompatibility) != 0)
            openFlags &= ~LegacyOpenFlagsMask;

        bool successfulOpen = true;
        ArrayList excelSheetNames = null;
        // Stays 1 when only a sheetView is known, so index 0 is the only valid Spread sheet index
        // in that case.
        int sheetCount = 1;
        bool isFileName = true;
        if (fileName == null || fileName.Length == 0) isFileName = false;

        if (spread != null) sheetCount = spread.Sheets.Count;
        Cursor oldCursor = Cursor.Current;
        // The cursor is only switched when it is not already the wait cursor; oldCursor is
        // restored before each validation exception below.
        if (oldCursor != Cursors.WaitCursor) Cursor.Current = Cursors.WaitCursor;

        // fileName OK?
        if (isFileName)
        {
            try
            {
                // VerifyFileReadable throws rather than returning false, so in practice this catch
                // handles unreadable files by wrapping them with the OpenFileError resource
                // string.
                if (VerifyFileReadable(fileName) == false) return false;
            }
            catch (System.Exception ex)
            {
                Cursor.Current = oldCursor;
                System.ApplicationException appEx = new System.ApplicationException(SpreadResources.ResourceStrings2.GetString("RalraNo.OpenFileError"), ex);
                throw appEx;
            }
        }

        if (sheetIndex != -1)
        {
            // index OK
            if (sheetIndex < -1 || sheetIndex > sheetCount - 1)
            {
                string msg = "The specified Spread sheet index: " + sheetIndex.ToString(CultureInfo.InvariantCulture) + " is not between 0 and " + (sheetCount - 1).ToString(CultureInfo.InvariantCulture);
                ExcelException ex = new ExcelException(msg, ExcelExceptionCode.SpreadSheetIndexNotValid);
                Cursor.Current = oldCursor;
                throw ex;
            }
            else
            {
                SheetView sv = spread.AddNewSheetView(sheetIndex, null, -1, -1, false, true);
            }
        }
        else
        {
            // try to map sheetName to sheetIndex value.
            if (sheetName != null && sheetName.Length > 0)
            {
                // Names are compared case-insensitively through invariant upper-casing. The loop
                // stops at the first match, so if names repeat, the lowest index wins.
                string sName = sheetName.ToUpper(CultureInfo.InvariantCulture);
                int index;
                for (index = 0; index < sheetCount; index++)
                {
                    if (spread.Sheets[index].SheetName.ToUpper(CultureInfo.InvariantCulture).Equals(sName))
                    {
                        sheetIndex = index;
                        break;
                    }
                }
                // sheetIndex is still -1 only when no sheet name matched, because the loop leaves
                // it untouched unless it finds a match.
                if (sheetIndex == -1)
                {
                    // oops - couldn't map sheetName to index.
                    string msg = "The specified Spread sheet name: " + sheetName + " is not valid.";
                    ExcelException ex = new ExcelException(msg, ExcelExceptionCode.SpreadSheetNameNotValid);
                    Cursor.Current = oldCursor;
                    throw ex;
                }
                else
                {
                    SheetView sv = spread.AddNewSheetView(sheetIndex, null, -1, -1, false, true);
                }
            }
        }

        // Excel-side validation only runs when the caller named an Excel sheet by index or by
        // name; otherwise excelSheetIndex stays -1 and the whole workbook is loaded.
        if (excelSheetIndex != -1 || (excelSheetName != null && excelSheetName.Length > 0))
        {

            if (excelSheetIndex < -1)
            {
                string msg = "The specified Excel sheet index: " + excelSheetIndex.ToString(CultureInfo.InvariantCulture) + " is invalid.";
                ExcelException ex = new ExcelException(msg, ExcelExceptionCode.ExcelSheetIndexNotValid);
                Cursor.Current = oldCursor;
                throw ex;
            }

            // determine sheet name/index by excelSheetIndex vs excelSheetName
            try
            {
                // A non-null fileName selects the file reader; otherwise the names are read from
                // the caller's stream.
                if (fileName != null)
                    excelSheetNames = new ArrayList(GetSheetNamesFromFile(fileName, password));
                else
                    excelSheetNames = new ArrayList(GetSheetNamesFromStream(stream, password));
            }
            catch (ExcelException ex)
            {
                // An ExcelException while reading sheet names does not abort the call. It becomes
                // a warning (FileProtected is kept, anything else becomes General), and
                // successfulOpen is set to false, which skips the load further down.
                if (warningList != null)
                {
                    ExcelWarningCode code = ExcelWarningCode.General;
                    switch (ex.Code)
                    {
                        case ExcelExceptionCode.FileProtected:
                            code = ExcelWarningCode.FileProtected;
                            break;
                    }

                    warningList.AddWarning(ex.Message, code);
                }
                successfulOpen = false;
            }
            catch (System.Exception ex)
            {
                Cursor.Current = oldCursor;
                System.ApplicationException appEx = new System.ApplicationException(SpreadResources.ResourceStrings2.GetString("RalraNo.OpenFileError"), ex);
                throw appEx;
            }

            // A null or empty name list means the source exposed no sheets, so the open is marked
            // as failed without throwing.
            if (excelSheetNames == null || excelSheetNames.Count == 0)
            {
                successfulOpen = false;
            }
            else
            {
                int listCount = excelSheetNames.Count;

                // Valid Input?
                if (excelSheetIndex != -1)
                {
                    // Example: a workbook with 4 Excel sheets accepts indices 0 to 3; an index of
                    // 4 throws ExcelSheetIndexNotValid.
                    if (excelSheetIndex > listCount - 1)
                    {
                        // Out of Range
                        string msg = "The specified Excel sheet index: " + excelSheetIndex.ToString(CultureInfo.InvariantCulture) + " is not between 0 and " + (listCount - 1).ToString(CultureInfo.InvariantCulture);
                        ExcelException ex = new ExcelException(msg, ExcelExceptionCode.ExcelSheetIndexNotValid);
                        Cursor.Current = oldCursor;
                        throw ex;
                    }
                }
                else
                {
                    // try to map excelSheetName to excelSheetIndex value.
                    excelSheetName = excelSheetName.ToUpper(CultureInfo.InvariantCulture);
                    for (int i = 0; i < listCount; i++)
                    {
                        if (((string)excelSheetNames[i]).ToUpper(CultureInfo.InvariantCulture).Equals(excelSheetName))
                        {
                            excelSheetIndex = i;
                            break;
                        }
                    }
                    // The first case-insensitive match sets the index, so -1 here means no Excel
                    // sheet carried the requested name.
                    if (excelSheetIndex == -1)
                    {
                        // oops - couldn't map excelSheetName to index.
                        string msg = "The specified Excel sheet name: " + excelSheetName + " is not valid.";
                        ExcelException ex = new ExcelException(msg, ExcelExceptionCode.ExcelSheetNameNotValid);
                        Cursor.Current = oldCursor;
                        throw ex;
                    }

                } // if (excelSheetIndex >
            }
        }

        // The whole-workbook case resets the entire control. It goes through Invoke when called
        // from a thread other than the control's UI thread.
        if (successfulOpen && excelSheetIndex == -1 && spread != null)
        {
            if (spread.InvokeRequired == true)
                spread.Invoke(new Action(() => spread.ResetInternal(false, suspendFpl, false)));
            else
                spread.ResetInternal(false, suspendFpl, false);
        }
        else
        {
            // With zero Spread sheets there is no target to load into. A sheetIndex still at -1
            // defaults to the first sheet.
            if (sheetCount == 0) successfulOpen = false;

            // set default values for invalid arguements
            if (sheetIndex == -1) sheetIndex = 0;

            // Clear out the cell values of the target sheet if everything is find up to this point
            if (successfulOpen == true)
            {
                // Only the target sheet is reset; the other sheets in the control keep their
                // contents.
                if (spread != null)
                    spread.Sheets[sheetIndex].Reset();
                else if (sheetView != null)
                    sheetView.Reset();
            }
        }

        // Layout is deferred for the duration of the load and released again by
        // UpdateSheetsAfterLoad, or by the finally block of the fallback route.
        if (successfulOpen == true)
        {
            // Start Loading
            if (spread != null)
                spread.LayoutDeferred = true;
            else if (sheetView != null && sheetView.RalraNo != null)
                sheetView.RalraNo.LayoutDeferred = true;

            bool closeStream = false;
            // When a file name is given, any stream argument is replaced by a FileStream owned by
            // this method and disposed in the finally block. A stream supplied by the caller is
            // never disposed here.
            if (!String.IsNullOrEmpty(fileName))
            {
                stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                if (stream != null)
                    closeStream = true;
            }

            OpenResult openResult = OpenResult.Failed;
            bool useLegacyOpen = false;
            try
            {
                // For an instance built on a sheetView, the index passed on is that sheet's
                // position in its owning control's Sheets, not the validated sheetIndex.
                openResult = LoadWorkbook(stream, this.sheetView != null ? this.sheetView.RalraNo.Sheets.IndexOf(this.sheetView) : sheetIndex, sheetName, excelSheetIndex, excelSheetName, password, openFlags, warningList, suspendFpl);
                // IncorrectFormat is not treated as an error; it sends the call to the
                // exporter-based open after the finally block runs.
                if (openResult.Reason == Reason.IncorrectFormat)
                {
                    useLegacyOpen = true;
                }
                else if (openResult.Reason != Reason.None && warningList != null)
                {
                    // Other failure reasons are converted to an ExcelException only when a warning
                    // list exists, and the catch just below turns that exception into warnings.
                    // Without a warning list such a reason simply leads to a false return.
                    string msg = String.Empty;
                    ExcelExceptionCode code;
                    switch (openResult.Reason)
                    {
                        case Reason.Encrypted:
                        case Reason.IncorrectPassword:
                            msg = FarPoint.Excel.ExcelFileHandler.GetResources().GetString("errExcelIncorrectPassword");
                            code = ExcelExceptionCode.ExternalFileProtectionIncorrectKey;
                            break;
                        default:
                            code = ExcelExceptionCode.FileProtected;
                            msg = SpreadResources.ResourceStrings2.GetString("RalraNo.OpenFileError");
                            break;
                    }
                    throw new ExcelException(msg, code);
                }
            }
            catch (FarPoint.Excel.ExcelException excelEx)
            {

                if (warningList != null)
                {
                    ExcelWarningCode code = ExcelWarningCode.General;
                    switch (excelEx.Code)
                    {
                        case FarPoint.Excel.ExcelExceptionCode.FileProtected:
                            code = ExcelWarningCode.FileProtected;
                            break;
                        case ExcelExceptionCode.ExternalFileProtectionIncorrectKey:
                            code = ExcelWarningCode.InvalidPassword;
                            break;
                    }

                    // Walks the inner-exception chain and records each message with the same
                    // warning code, so nested causes are kept as separate warnings.
                    for (Exception ex = excelEx; ex != null && ex.Message != null; ex = ex.InnerException)
                    {
                        warningList.AddWarning(ex.Message, code);
                    }
                }
            }
            catch (System.Exception ex)
            {

                // A non-Excel exception still falls back to the exporter if the load had already
                // reported IncorrectFormat. An exception whose message is exactly
                // "PasswordProtected" is passed on unchanged; others are wrapped with the
                // OpenFileError resource.
                if (openResult.Reason == Reason.IncorrectFormat)
                {
                    useLegacyOpen = true;
                }
                else
                {
                    if (ex.Message == "PasswordProtected")
                        throw ex;
                    else
                    {
                        System.ApplicationException appEx = new System.ApplicationException(SpreadResources.ResourceStrings2.GetString("RalraNo.OpenFileError"), ex);
                        throw appEx;
                    }
                }

            }
            finally
            {
                // Runs on success and on failure: restores the cursor, disposes the stream this
                // method opened, and applies header/footer resources and layout on the control's
                // thread.
                Cursor.Current = oldCursor;
                if (closeStream)
                    stream.Dispose();

                if (spread != null && spread.InvokeRequired)
                    spread.Invoke(new Action(() => UpdateSheetsAfterLoad()));
                else
                    UpdateSheetsAfterLoad();

            }

            // On the library loader route, the result is true only when the load reported no
            // failure reason.
            if (!useLegacyOpen)
                return (openResult.Reason == Reason.None);

            // The fallback route switches the control to legacy style behaviour before the
            // exporter loads into it.
            if (spread != null)
                spread.LegacyBehaviors |= LegacyBehaviors.Style;

            try
            {
                if (excelExporter == null)
                {
                    // This assignment stays in the sheetView field, so later calls on this
                    // instance take the branches that check for a non-null sheetView.
                    if (sheetView == null && sheetIndex != -1)
                    {
                        sheetView = spread.Sheets[sheetIndex];
                    }

                    if (spread != null)
                        excelExporter = new SpreadExcelExporter(spread);
                    else if (sheetView != null)
                        excelExporter = new SpreadExcelExporter(sheetView);
                }
                else excelExporter.Reset();

                // Open from either a file, or a stream
                if (isFileName)
                    successfulOpen = excelExporter.OpenFile(fileName, sheetIndex, excelSheetIndex, openFlags, password);
                else
                    successfulOpen = excelExporter.OpenStream(stream, sheetIndex, excelSheetIndex, openFlags, password);

                // Exporter warnings are copied to the caller's list and then cleared, so a later
                // operation on the same exporter does not report them again.
                if (warningList != null && excelExporter != null && excelExporter.Warnings != null)
                {
                    excelExporter.Warnings.CopyTo(warningList);
                    excelExporter.Warnings.WarningList.Clear();
                }

            }
            catch (FarPoint.Excel.ExcelException ex)
            {

                // Same warning mapping as the loader route: FileProtected and InvalidPassword are
                // kept, anything else becomes General, and each message in the inner-exception
                // chain is added.
                if (warningList != null)
                {
                    ExcelWarningCode code = ExcelWarningCode.General;
                    switch (ex.Code)
                    {
                        case FarPoint.Excel.ExcelExceptionCode.FileProtected:
                            code = ExcelWarningCode.FileProtected;
                            break;
                        case ExcelExceptionCode.ExternalFileProtectionIncorrectKey:
                            code = ExcelWarningCode.InvalidPassword;
                            break;
                    }

                    for (Exception e = ex; e != null && e.Message != null; e = e.InnerException)
                    {
                        warningList.AddWarning(e.Message, code);
                    }
                }

                successfulOpen = false;
            }
            catch (System.Exception ex)
            {
                if (ex.Message == "PasswordProtected")
                    throw ex;
                else
                {
                    System.ApplicationException appEx = new System.ApplicationException(SpreadResources.ResourceStrings2.GetString("RalraNo.OpenFileError"), ex);
                    throw appEx;
                }
            }
            finally
            {
                // End Loading (in finally clause to close off even with exception
                Cursor.Current = oldCursor;

                // Layout deferral is ended here even when the exporter throws, so the control does
                // not stay in deferred layout.
                if (spread != null)
                {
                    spread.LayoutDeferred = false;
                    spread.ActiveView.ResetAllLayouts(false);
                }
                else if (sheetView != null && sheetView.RalraNo != null)
                {
                    sheetView.RalraNo.LayoutDeferred = false;
                    sheetView.RalraNo.ActiveView.ResetAllLayouts(false);
                }
            }
            // Only reached on the fallback route, because the loader route returns earlier; it
            // bumps the named-style change count after the exporter has loaded.
            NamedStyleCollection.IncrementChangeCount();
        }
        // Also returns false without loading when validation above had already marked the open as
        // failed.
        return successfulOpen;

    }

    /// <summary>
    /// Rebuilds header/footer colours and images for every sheet of the control, or for the single
    /// sheetView, and then finishes the deferred layout.
    /// </summary>
    private void UpdateSheetsAfterLoad()
    {
        if (spread != null)
        {
            foreach (SheetView view in spread.Sheets)
            {
                ApplyHeaderFooterResources(view);
            }

            CompleteLoading(spread);
        }
        else if (sheetView != null)
        {
            ApplyHeaderFooterResources(sheetView);

            if (sheetView.RalraNo != null)
                CompleteLoading(sheetView.RalraNo);
        }
    }

    /// <summary>
    /// The parameter shadows the spread field, so a sheetView-based instance can pass its owning
    /// control. The status bar is only invalidated while it is visible.
    /// </summary>
    private void CompleteLoading(RalraNo spread)
    {
        spread.LayoutDeferred = false;
        spread.ActiveView.ResetAllLayouts(false);
        if (spread.StatusBarVisible)
            spread.StatusBar2.Invalidate();
        spread.ActiveView.Invalidate();
    }

    /// <summary>
    /// Handles the default, first-page and even-page header/footer sets in turn, each with fresh
    /// lists. A PrintInfo array is only replaced when its list is non-empty, so existing arrays
    /// survive a page setup that yields nothing.
    /// </summary>
    private void ApplyHeaderFooterResources(SheetView view)
    {
        var worksheet = view.Worksheet;
        var colors = new List<Color>();
        var images = new List<Image>();

        CollectHeaderFooterResources(view, worksheet.PageSetup, colors, images);
        if (colors.Count > 0) view.PrintInfo.Colors = colors.ToArray();
        if (images.Count > 0) view.PrintInfo.Images = images.ToArray();

        colors = new List<Color>();
        images = new List<Image>();
        CollectHeaderFooterResources(view, worksheet.PageSetup.FirstPage, colors, images);
        if (colors.Count > 0) view.PrintInfo.FirstColors = colors.ToArray();
        if (images.Count > 0) view.PrintInfo.FirstImages = images.ToArray();

        colors = new List<Color>();
        images = new List<Image>();
        CollectHeaderFooterResources(view, worksheet.PageSetup.EvenPage, colors, images);
        if (colors.Count > 0) view.PrintInfo.EvenColors = colors.ToArray();
        if (images.Count > 0) view.PrintInfo.EvenImages = images.ToArray();
    }

    /// <summary>
    /// Joins the three header sections into one code string, converts it with header set to true,
    /// then does the same for the footer with false. Both passes append to the same colours and
    /// images lists.
    /// </summary>
    private void CollectHeaderFooterResources(SheetView view, IPageSetup pageSetup, List<Color> colors, List<Image> images)
    {
        var sb = new System.Text.StringBuilder();

        // Example: LeftHeader "Page", an empty CenterHeader and RightHeader "Total" build
        // "&LPage&RTotal".
        AppendHeaderFooterSection(sb, pageSetup.LeftHeader, "&L");
        AppendHeaderFooterSection(sb, pageSetup.CenterHeader, "&C");
        AppendHeaderFooterSection(sb, pageSetup.RightHeader, "&R");
        var headerFooterString = sb.ToString();
        SpreadExcelExporter.ConvertHeaderFooterCodes(headerFooterString, pageSetup, true, colors, images, false);

        sb.Clear();
        AppendHeaderFooterSection(sb, pageSetup.LeftFooter, "&L");
        AppendHeaderFooterSection(sb, pageSetup.CenterFooter, "&C");
        AppendHeaderFooterSection(sb, pageSetup.RightFooter, "&R");
        headerFooterString = sb.ToString();
        SpreadExcelExporter.ConvertHeaderFooterCodes(headerFooterString, pageSetup, false, colors, images, false);
    }

    /// <summary>
    /// A null or empty section adds neither its token nor its text, so missing sections leave no
    /// empty "&amp;C" marker.
    /// </summary>
    private void AppendHeaderFooterSection(System.Text.StringBuilder sb, string str, string token)
    {
        if (!String.IsNullOrEmpty(str))
        {
            sb.Append(token);
            sb.Append(str);
        }
    }

    /// <summary>
    /// Builds a WorkbookImportContext with a 96-unit converter, the import request, a flag that is
    /// true when legacy style behaviour is off, a lazily read password (null when none was given)
    /// and suspendFpl. It then maps open flags to import options and loads the stream into the
    /// workbook set. Exceptions are caught and reported as OpenResult.Failed instead of being
    /// thrown.
    /// </summary>
    private OpenResult LoadWorkbook(Stream stream, int sheetIndex, string sheetName, int excelSheetIndex, string excelSheetName, string password, ExcelOpenFlags openFlags, ExcelWarningList warningList, bool suspendFpl)
    {
        if ((openFlags & ExcelOpenFlags.LegacyExcelCompatibility) != 0)
            openFlags &= ~LegacyOpenFlagsMask;

        bool successfulOpen = false;
        // Start Loading
        Cursor default_Cursor = Cursor.Current;
        if (default_Cursor != Cursors.WaitCursor)
            Cursor.Current = Cursors.WaitCursor;

        // For a sheetView-based instance the control comes from the sheet's owner, and the request
        // uses the sheet's own name instead of sheetName.
        var spread = this.spread != null ? this.spread : sheetView.RalraNo;
        var context = new WorkbookImportContext(
            new UnitConverter(96),
            new ImportRequest(spread, sheetView,
            sheetIndex, sheetView == null ? sheetName : sheetView.SheetName, excelSheetIndex, excelSheetName, openFlags, warningList),
            (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0,
            password == null ? null : new Func<string>(() => password), suspendFpl);
        // Each of these checks copies a single open flag onto the matching import option of the
        // context.
        if ((openFlags & ExcelOpenFlags.PreferSharedStrings) != 0)
            ((ImportContext)context).Options |= ImportOptions.PreferSharedStrings;

        switch(openFlags & ( ExcelOpenFlags.IgnoreExtendedCellFormat | ExcelOpenFlags.IgnoreExtendedFont))
        {
            case ExcelOpenFlags.IgnoreExtendedFont:
                ((ImportContext)context).Options |= ImportOptions.IgnoreExtendedCellFormat;
                break;
            case ExcelOpenFlags.IgnoreExtendedCellFormat:
                ((ImportContext)context).Options |= ImportOptions.IgnoreExtendedFont;
                break;
        }

        if ((openFlags & ExcelOpenFlags.PreferCachedFormulaValues) != 0)
            ((ImportContext)context).Options |= ImportOptions.PreferCachedFormulaValues;

        if ((openFlags & ExcelOpenFlags.SkipHiddenRowCol) != 0)
            ((ImportContext)context).Options |= ImportOptions.SkipHiddenRowCol;

        if ((openFlags & ExcelOpenFlags.LegacyExcelCompatibility) != 0)
            ((ImportContext)context).Options |= ImportOptions.LegacyExcelCompatibility;

        var sourceStream = stream;

        // With ShareExternalLinks, the rest of the source stream is copied into memory and the
        // copy is rewound, so the loader reads the copy while the caller's stream is left at its
        // end.
        if ((openFlags & ExcelOpenFlags.ShareExternalLinks) == ExcelOpenFlags.ShareExternalLinks)
        {
            var copyStream = new MemoryStream();

            stream.CopyTo(copyStream);
            copyStream.Seek(0, SeekOrigin.Begin);

            sourceStream = copyStream;
        }

        WorkbookSet workbookSet = null;
        // A whole-workbook load (sheetIndex -1) uses the control's workbook set; a single-sheet
        // load through a sheetView uses the set that owns that sheet's worksheet.
        if (this.spread != null && sheetIndex == -1)
            workbookSet = this.spread.Workbook.WorkbookSet;
        else if (sheetView != null && sheetIndex != -1)
            workbookSet = sheetView.Worksheet.OwnerWorkbookSet;

        OpenResult openResult = OpenResult.Failed;
        var spreadWorkbookSet = (SpreadWorkbookSet)workbookSet;
        try
        {
            if (this.spread != null)
            {
                // These control settings are changed before loading and are not restored, even
                // when the load fails.
                this.spread.AllowCellOverflow = true;

                if (this.spread.BorderCollapse == BorderCollapse.Separate)
                    this.spread.BorderCollapse = BorderCollapse.Collapse;

                this.spread.ButtonDrawMode = ButtonDrawModes.CurrentCell;
                this.spread.AllowUserFormulas = true;
                this.spread.AllowSheetMove = true;
            }

            string orgWorkbookName = null;
            // UI-manager processing is suspended for the whole load and resumed in the finally
            // block.
            spreadWorkbookSet.UIManager.SuspendProcessUIManager();

            // The control's workbook gets a fresh GUID name; the loop draws another GUID for as
            // long as a workbook with that name already exists in the set. The original name is
            // kept so it can be restored.
            if (this.spread != null)
            {
                orgWorkbookName = this.spread.Workbook.Name;
                var tempWorkbookName = Guid.NewGuid().ToString();
                var wbs = spreadWorkbookSet;
                while (wbs.Workbooks[tempWorkbookName] != null)
                {
                    tempWorkbookName = Guid.NewGuid().ToString();
                }
                this.spread.Workbook.Name = tempWorkbookName;
            }

            openResult =  spreadWorkbookSet.Load(sourceStream, context, false);

            // On a failure reason, the original workbook name is restored and the control is reset
            // with true as the third argument, through Invoke when off the UI thread.
            if (openResult.Reason != Reason.None)
            {
                successfulOpen = false;

                if (this.spread != null)
                {
                    this.spread.Workbook.Name = orgWorkbookName;

                    if (this.spread.InvokeRequired == true)
                        this.spread.Invoke(new Action(()=>this.spread.ResetInternal(false, suspendFpl, true)));
                    else
                        this.spread.ResetInternal(false, suspendFpl, true);
                }
            }
            else 
            {
                // On success, the original name is restored only when neither the caller's stream
                // nor the copied stream is a FileStream; with a file source the name is left as
                // the load set it.
                if (this.spread != null && !(sourceStream is FileStream) && !(stream is FileStream))
                {
                    this.spread.Workbook.Name = orgWorkbookName;
                }
                // A load that reports no failure still counts as unsuccessful when the context
                // holds no sheets.
                successfulOpen = context.HasSheets;
            }

        }
        catch (System.Exception)
        {
            // Any exception resets the control and returns Failed; the finally block still runs
            // before the return.
            if (this.spread != null)
            {
                if (this.spread.InvokeRequired == true)
                    this.spread.Invoke(new Action(() => this.spread.ResetInternal(false, suspendFpl, true)));
                else
                    this.spread.ResetInternal(false, suspendFpl, true);
            }

            return OpenResult.Failed;
        }
        finally
        {
            // Validations are refreshed whether or not the load succeeded.
            if (this.spread != null)
                this.spread.RefreshSheetValidations();
            else if (sheetView != null)
                sheetView.EnsureDataValidationNote();

            // After a successful load into a control, the charts on every sheet are updated when
            // the import options enable data binding or pivot tables.
            if (openResult.Reason == Reason.None)
            {
                var importOption = ((ImportContext)context).Options;
                bool isEnableDataBinding = (importOption & ImportOptions.EnableDataBinding) != 0;
                bool isEnablePivotTable = (importOption & ImportOptions.EnablePivotTable) != 0;
                if ((isEnableDataBinding || isEnablePivotTable) && this.spread != null)
                {

                    var sheets = this.spread.Sheets;
                    foreach (SheetView sheet in sheets)
                    {
                        if (sheet.ChartList != null && sheet.ChartList.Count > 0)
                        {
                            foreach (SpreadChart chart in sheet.ChartList)
                                chart.UpdateChartData();
                        }
                    }
                }
            }

            spreadWorkbookSet.UIManager.ResumeProcessUIManager();

        }
        return openResult;
    }

    private bool IsCompoundFileSignature(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        ulong headerSignature = reader.ReadUInt64();
        bool readSupported = false;
        ulong byteArray = 16220472316735377360;

        if (headerSignature == byteArray)
            readSupported = true;

        reader.BaseStream.Seek(0, SeekOrigin.Begin);

        return readSupported;
    }

    /// <summary>
    /// Opens and closes the file only to confirm it can be read, wrapping any failure with the
    /// GetSheetNameError resource. It then reads the sheet names with a new exporter and copies
    /// them into an array. Returns null when the reader returns no list.
    /// </summary>
    public static string[] GetSheetNamesFromFile(string file, string password)
    {
        SpreadExcelExporter xlOp = new SpreadExcelExporter();
        ArrayList excelSheetNames = null;
        string[] ret = null;

        FileStream f1 = null;
        try
        {
            f1 = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            f1.Close();
        }
        catch (System.Exception ex)
        {
            System.ApplicationException appEx = new System.ApplicationException(SpreadResources.ResourceStrings2.GetString("RalraNo.GetSheetNameError"), ex);
            throw appEx;
        }
        finally
        {
            if (f1 != null) f1.Close();
        }

        excelSheetNames = xlOp.ReadFileInfo(file, password);

        if (excelSheetNames != null)
        {
            ret = new string[excelSheetNames.Count];
            excelSheetNames.CopyTo(ret);
        }
        return ret;
    }

    public bool SaveWithHeaders(string excelFileFullName, FarPoint.Win.Spread.Model.IncludeHeaders headerFlags, ExcelWarningList warningList)
    {
        return SaveWithHeadersCore(excelFileFullName, null, headerFlags, warningList);
    }

    /// <summary>
    /// Maps the custom-only header choices to save flags: row, column or both. Any other value
    /// saves with NoFlagsSet. No password is passed.
    /// </summary>
    private bool SaveWithHeadersCore(string fileName, Stream stream, FarPoint.Win.Spread.Model.IncludeHeaders headerFlags, ExcelWarningList warningList)
    {
        ExcelSaveFlags saveFlags = ExcelSaveFlags.NoFlagsSet;

        if (headerFlags == FarPoint.Win.Spread.Model.IncludeHeaders.RowHeadersCustomOnly)
            saveFlags = ExcelSaveFlags.SaveCustomRowHeaders;

        else if (headerFlags == FarPoint.Win.Spread.Model.IncludeHeaders.ColumnHeadersCustomOnly)
            saveFlags = ExcelSaveFlags.SaveCustomColumnHeaders;

        else if (headerFlags == FarPoint.Win.Spread.Model.IncludeHeaders.BothCustomOnly)
            saveFlags = ExcelSaveFlags.SaveCustomRowHeaders | ExcelSaveFlags.SaveCustomColumnHeaders;

        return SaveCore(fileName, stream, saveFlags, warningList, null);
    }

    public bool SaveAsFile(string excelFileFullName, ExcelSaveFlags saveFlags, ExcelWarningList warningList, string password)
    {
        return SaveCore(excelFileFullName, null, saveFlags, warningList, password);
    }

    /// <summary>
    /// Chooses between the Open XML writer and the exporter. The writer is used only when every
    /// sheet passes CanSaveAsExcel and UseOOXMLFormat or SaveAsStrictOpenXml is set; everything
    /// else goes to the exporter. Failures on either route are rethrown as ApplicationException
    /// with the SaveExcelFileError resource.
    /// </summary>
    private bool SaveCore(string fileName, Stream stream, ExcelSaveFlags saveFlags, ExcelWarningList warningList, string password)
    {
        // Same masking as on open: with LegacyExcelCompatibility set, the bits in
        // LegacySaveFlagsMask are cleared from the save flags.
        if ((saveFlags & ExcelSaveFlags.LegacyExcelCompatibility) != 0)
            saveFlags &= ~LegacySaveFlagsMask;

        bool isFileName = true;
        bool successfulSave = true;
        bool addWorksheet = false;

        if (fileName == null || fileName.Length == 0) isFileName = false;

        // Start Save
        Cursor saveCursor = Cursor.Current;
        if (saveCursor != Cursors.WaitCursor) Cursor.Current = Cursors.WaitCursor;

        Stream saveStream = null;

        // A control with no sheets can only go on with a legacy-compatible save; otherwise the
        // method returns false.
        if (spread.Sheets.Count <= 0 && (saveFlags & ExcelSaveFlags.LegacyExcelCompatibility) == 0) return false;

        // Stays true only if every sheet (or the single sheetView) reports that it can be saved
        // with these flags; the first sheet that cannot stops the scan.
        bool allBookHaveGrid = true;
        if (spread != null)
        {
            foreach (SheetView sheet in spread.Sheets)
            {
                if (!sheet.CanSaveAsExcel(saveFlags))
                {
                    allBookHaveGrid = false;
                    break;
                }
            }
        }
        else if (sheetView != null)
        {
            allBookHaveGrid = sheetView.CanSaveAsExcel(saveFlags);
        }

        if (allBookHaveGrid && (saveFlags & (ExcelSaveFlags.UseOOXMLFormat | ExcelSaveFlags.SaveAsStrictOpenXml)) != 0)
        {
            // The password is only applied when it is non-empty and shorter than 256 characters.
            // Example: a 300-character password leaves passwordExtractor null, so the workbook is
            // written without it.
            bool isSavePrevent = !String.IsNullOrEmpty(password) && password.Length < 256;
            try
            {
                // Camera drawings are refreshed before writing, and all shapes are refreshed again
                // after a successful write.
                if (spread != null)
                {
                    foreach (SheetView sheet in spread.Sheets)
                    {
                        if (sheet.DrawingContainer != null) sheet.DrawingContainer.RefreshCamera();
                    }
                }

                // FileMode.Create truncates an existing file, and FileShare.None blocks other
                // readers while writing. Only a stream opened here is disposed in the finally
                // block; a caller's stream stays open.
                if (isFileName)
                    saveStream = File.Open(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
                else
                    saveStream = stream;

                // SaveAsStrictOpenXml selects the strict format; UseOOXMLFormat alone writes a
                // regular Open XML workbook.
                var fileFormat = (saveFlags & ExcelSaveFlags.SaveAsStrictOpenXml) != 0 ? FileFormat.StrictOpenXml : FileFormat.OpenXMLWorkbook;
                var passwordExtractor = isSavePrevent ? new Func<string>(() => password) : null;
                if (spread != null)
                {
                    var context = new ExportContextImpl(null, saveFlags, passwordExtractor, !spread.Features.EnhancedShapeEngine);
                    context.spread = spread;
                    // Text-preferring export is only enabled when PreferTextOnExport is set and
                    // Style is not. Example: Style and PreferTextOnExport both set gives a masked
                    // value that is not equal to PreferTextOnExport, so the option stays off.
                    if ((spread.LegacyBehaviors & (LegacyBehaviors.Style | LegacyBehaviors.PreferTextOnExport)) == LegacyBehaviors.PreferTextOnExport)
                        context.Options |= ExportOptions.PreferTextOnExport;
                    
                    // The tiny-footprint option needs both memory-saving flags; one of them alone
                    // does not enable it.
                    if ((saveFlags & (ExcelSaveFlags.MemoryFootPrintSaving | ExcelSaveFlags.EnablePerformanceMemorySavingMode)) == (ExcelSaveFlags.MemoryFootPrintSaving | ExcelSaveFlags.EnablePerformanceMemorySavingMode))
                        context.Options |= ExportOptions.TinyFootprintLoadMode;

                    successfulSave = spread.Workbook.SaveAs(saveStream, fileFormat, null, context);
                }
                else if (sheetView != null && sheetView.RalraNo != null)
                {
                    var context = new ExportContextImpl(null, saveFlags, passwordExtractor, !spread.Features.EnhancedShapeEngine);
                    context.spread = sheetView.RalraNo;
                    if ((context.spread.LegacyBehaviors & (LegacyBehaviors.Style | LegacyBehaviors.PreferTextOnExport)) == LegacyBehaviors.PreferTextOnExport)
                        context.Options |= ExportOptions.PreferTextOnExport;

                    if ((saveFlags & (ExcelSaveFlags.MemoryFootPrintSaving | ExcelSaveFlags.EnablePerformanceMemorySavingMode)) == (ExcelSaveFlags.MemoryFootPrintSaving | ExcelSaveFlags.EnablePerformanceMemorySavingMode))
                        context.Options |= ExportOptions.TinyFootprintLoadMode;

                    successfulSave = sheetView.RalraNo.Workbook.SaveAs(saveStream, fileFormat, null, context);
                }

                if (spread != null)
                {
                    foreach (SheetView sheet in spread.Sheets)
                    {
                        if (sheet.DrawingContainer != null) sheet.DrawingContainer.RefreshAllShapes();
                    }
                }
            }
            catch (System.Exception ex)
            {
                System.ApplicationException appEx = new System.ApplicationException(SpreadResources.ResourceStrings2.GetString("RalraNo.SaveExcelFileError"), ex);
                throw appEx;
            }
            finally
            {
                // Background images on the saved sheets are disposed after every Open XML save
                // attempt, whether it succeeded or failed.
                if (isFileName)
                    saveStream?.Dispose();

                if (spread != null)
                {
                    foreach (SheetView sheet in spread.Sheets)
                    {
                        sheet.DisposeBackgroundImage();
                    }
                }
                else if (sheetView != null)
                    sheetView.DisposeBackgroundImage();

                Cursor.Current = saveCursor;
            }

            return successfulSave;
        }

        // Exporter route: an Open XML flag was not set, or at least one sheet could not be saved
        // by the writer above.
        try
        {
            if (excelExporter == null) excelExporter = new SpreadExcelExporter(spread);

            // UseOOXMLFormat selects the exporter's Optimized mode; every other flag combination
            // uses Standard.
            if ((saveFlags & ExcelSaveFlags.UseOOXMLFormat) == ExcelSaveFlags.UseOOXMLFormat)
                excelExporter.ExportMode = SpreadExcelExporter.ExportMode2.Optimized;
            else
                excelExporter.ExportMode = SpreadExcelExporter.ExportMode2.Standard;

            if (spread.Sheets.Count <= 0)
            {
                excelExporter.Warnings.AddWarning("Spread must contain at least one sheet to save to an Excel format file.", ExcelWarningCode.General);
                successfulSave = false;
            }
            else
            {
                if (isFileName)
                {
                    // The exporter is only called when at least one sheet is visible; otherwise a
                    // General warning is added and the save reports false.
                    addWorksheet = HasVisibleSheet();
                    if (addWorksheet)
                    {
                        successfulSave = excelExporter.SaveFileWithOptions(fileName, saveFlags, password);
                    }
                    else
                    {
                        excelExporter.Warnings.AddWarning("Spread must contain at least one visible sheet to save to an Excel format file.", ExcelWarningCode.General);
                        successfulSave = false;
                    }
                        
                }
                else
                {
                    addWorksheet = HasVisibleSheet();
                    if (addWorksheet)
                    {
                        successfulSave = excelExporter.SaveStreamWithOptions(stream, saveFlags, password);
                    }
                    else
                    {
                        excelExporter.Warnings.AddWarning("Spread must contain at least one visible sheet to save to an Excel format file.", ExcelWarningCode.General);
                        successfulSave = false;
                    }
                }
            }

            // The exporter's warnings, including the ones added above, are copied to the caller
            // and then cleared from the shared exporter.
            if (warningList != null)
            {
                excelExporter.Warnings.CopyTo(warningList);
                excelExporter.Warnings.WarningList.Clear();
            }
        }
        catch (System.Exception ex)
        {
            System.ApplicationException appEx = new System.ApplicationException(SpreadResources.ResourceStrings2.GetString("RalraNo.SaveExcelFileError"), ex);
            throw appEx;
        }
        finally
        {
            Cursor.Current = saveCursor;
        }

        return successfulSave;
    }

    /// <summary>
    /// Stops at the first visible sheet and returns false for a control with no sheets.
    /// </summary>
    private bool HasVisibleSheet()
    {
        bool ret = false;
        for (int i = 0; i < spread.Sheets.Count; i++)
        {
            if (spread.Sheets[i].Visible == true)
            {
                ret = true;
                break;
            }
        }

        return ret;
    }
    /// <summary>
    /// Stream counterpart of TryReadWorkbookType without the file readability check. Any exception
    /// from creating or resetting the exporter, or from detection, becomes a false result.
    /// </summary>
    public bool TryReadWorkbookTypeFromStream(Stream stream, ref ExcelWorkbookType fileFormat, out bool isPasswordProtected)
    {
        bool isOK = false;
        isPasswordProtected = false;
        try
        {
            if (excelExporter == null)
            {
                if (spread != null) excelExporter = new SpreadExcelExporter(spread);
                else if (sheetView != null) excelExporter = new SpreadExcelExporter(sheetView);
            }
            else excelExporter.Reset();
            isOK = excelExporter.DetectExcelStream(stream, ref fileFormat, out isPasswordProtected);
        }
        catch
        {
            isOK = false;
        }

        return isOK;
    }

    /// <summary>
    /// Reads the sheet names from the stream with a new exporter. Exceptions are not wrapped, and a
    /// null list from the reader gives a null result.
    /// </summary>
    public static string[] GetSheetNamesFromStream(Stream stream, string password)
    {
        SpreadExcelExporter xlOp = new SpreadExcelExporter();
        ArrayList excelSheetNames = null;
        string[] ret = null;
        excelSheetNames = xlOp.ReadStreamInfo(stream, password);

        if (excelSheetNames != null)
        {
            ret = new string[excelSheetNames.Count];
            excelSheetNames.CopyTo(ret);
        }
        return ret;
    }
    public bool SaveToStream(Stream stream, ExcelSaveFlags saveFlags, ExcelWarningList warningList, string password)
    {
        return SaveCore(null, stream, saveFlags, warningList, password);
    }

    /// <summary>
    /// A null argument throws. If the source control's workbook has document caching, this control
    /// takes the same cache object and nothing else is copied. Otherwise, when the source has an
    /// exporter, this instance creates its own if needed and copies the opening-file information
    /// from the source's file handler.
    /// </summary>
    public void CopyFrom(ExcelFileOperations excelFileOperations)
    {
        if (excelFileOperations == null)
        {
            throw new System.ArgumentNullException("excelFileOperations");
        }
        
        if (excelFileOperations.spread != null && excelFileOperations.spread.Workbook.documentCaching != null)
        {
            if (spread != null)
            {
                spread.Workbook.documentCaching = excelFileOperations.spread.Workbook.documentCaching;
            }
            return;
        }

        if (excelFileOperations.excelExporter == null)
        {
            return;
        }

        if (excelExporter == null)
        {
            if (spread != null)
            {
                excelExporter = new SpreadExcelExporter(spread);
            }
            else if (sheetView != null)
            {
                excelExporter = new SpreadExcelExporter(sheetView);
            }
        }
        excelExporter.FileHandler.CopyOpeningExcelFilesFrom(excelFileOperations.excelExporter.FileHandler);
    }

    #endregion

    #region Private Fields
    /// <summary>
    /// Flag bits removed from the save or open flags when LegacyExcelCompatibility is requested.
    /// </summary>
    private const ExcelSaveFlags LegacySaveFlagsMask = (ExcelSaveFlags)0x47AF;

    private const ExcelOpenFlags LegacyOpenFlagsMask = (ExcelOpenFlags)0x1E40F;
    #endregion

    private class SupportedProductProvider : ISupportedProduct
    {
        SupportedProduct ISupportedProduct.Product
        {
            get { return SupportedProduct.SpreadWin; }
        }
    }
}
