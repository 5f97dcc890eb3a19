using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;
using COM = System.Runtime.InteropServices;
using System.ComponentModel;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Security.Permissions;
using System.Xml;
using FarPoint.Excel;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.DrawingSpace;
using System.Linq;
using FarPoint.Win.Touch;

using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using System.Drawing;
using System.IO;
using System.Data;

namespace FarPoint.Win.Spread
{
    public partial class RalraNo : System.Windows.Forms.Control, ISerializeSupport,ISerializeSettings,ISerializeStyles,ISerializeData,ISerializePresentation2,ISerializePresentation,IInternalCommunication,System.ComponentModel.ISupportInitialize,ISerializeSupport3,ISerializeStyles2,ISerializeDrawing, IWindowlessChildSupport, IHostChildControls, FarPoint.Win.Touch.IManipulationEvents, FarPoint.Win.Touch.ITouchEvents, ITouchStatusProvider,
        ISheetViewInitializer, System.ComponentModel.ICustomTypeDescriptor
    {
        #region Public Methods
        /// <summary>
        /// Print the contents of the RalraNo control on the specified Graphics object.
        /// </summary>
        /// <param name="g">The SpreadWindowGraphics instance used for printing.</param>
        /// <param name="marginBounds">The specific margin area for spread content printing.</param>
        /// <param name="sheet">The index of the sheet you want to print.</param>
        /// <param name="page">The number you want to print.</param>
        /// <param name="printLocations">A bool value that indicates whether to record the page break positions instead of drawing the page.</param>
        /// <param name="flowLayoutInfo">The OwnerPrintInfo instance whose settings are copied to the sheet's print information.</param>
        /// <include file='Doc/Func_PrintSheet2.xml' path='FarpointCOM/FarpointCOM[@name="RalraNo"]/*' />
        /// <include file='Doc/RalraNo.xml' path='RalraNo/FPUseMethod/PrintSheet2[@name="RalraNo"]/*' />
        internal void PrintSheet2(GrapeCity.Spreadsheet.Win.SpreadWindowGraphics g, System.Drawing.Rectangle marginBounds, int sheet, int page, bool printLocations, OwnerPrintInfo flowLayoutInfo)
        {
            Graphics graphics = (Graphics) g.DeviceContext;
            if (!IsValidPrintTarget(sheet, page)) return;

            printSheetIndex = sheet;
            this.PageSheetIndexes = new int[] { sheet };

            SheetView sheetView = this.Sheets[sheet];

            PageState = new PrintState();

            CapturePrintSettings();

            PageState.PrintInfo = (PrintInfo)sheetView.PrintInfo.Clone();
            printZoomOverride = sheetView.PrintInfo.PrintingZoomFactor;

            SpreadCellPainter paintContext = new SpreadCellPainter(
                g, graphics, sheetView, sheetView.RalraNo.SpreadScaleMode == ScaleMode.ZoomDpiSupport, null, false)
            {
                RightToLeft = this.RightToLeft == System.Windows.Forms.RightToLeft.Yes
            };
            paintContext.SourceSheetView = sheetView;
            paintContext.EnableDiagonalLine = sheetView.EnableDiagonalLine;
            paintContext.ZoomFactorIncludeDpi = sheetView.PrintInfo.ZoomFactor;

            paintContext.IsGrayscale = !sheetView.PrintInfo.ShowColor;

            PageState.DrawingObjects[sheet] = CollectPrintDrawings(graphics, g, sheetView);
            UpdatePageBreakRanges(sheetView, sheet, sheetView.FrozenRowCount, sheetView.FrozenColumnCount);

            if (flowLayoutInfo != null) flowLayoutInfo.CopyTo(sheetView.PrintInfo);
            else
            {
                RenderPage(graphics, marginBounds, sheetView);
                ComputePrintBounds(paintContext, sheetView);
            }
            if (sheetView.PrintInfo.PrintType == PrintType.PageRange)
            {
                // PageStart is 1-based and page is 1-based within the range, so the zero-based
                // index is their offset. Example: PageStart 3 and page 2 give index 3.
                sheetView.PrintInfo.currentPageIndex = sheetView.PrintInfo.PageStart - 1 + (page - 1);
            }
            else
            {
                sheetView.PrintInfo.currentPageIndex = page - 1;
            }

            // When a flow layout is supplied its PrintInColor value stands in as the "already
            // fits" result, so a true value skips the smart-print rules entirely.
            bool flag = flowLayoutInfo == null ? LayoutPrintPages(paintContext, false) : flowLayoutInfo.PrintInColor;

            if (sheetView.PrintInfo.UseSmartPrint && !flag)
            {
                foreach (SmartPrintRule smartPrintRule in sheetView.PrintInfo.SmartPrintRules)
                {
                    // Each rule starts from "does not fit"; the loop stops at the first rule that
                    // makes the page fit.
                    flag = false;

                    if (smartPrintRule is BestFitColumnRule)
                    {
                        if (!sheetView.PrintInfo.BestFitCols)
                        {
                            // Best-fit columns is only tried when the print settings do not
                            // already request it; otherwise this rule does nothing and the next
                            // rule runs.
                            sheetView.PrintInfo.useBestFitCols = true;
                            RenderPage(graphics, marginBounds, sheetView);
                            ComputePrintBounds(paintContext, sheetView);
                            flag = LayoutPrintPages(paintContext, true);
                            if (!flag) 
                            {
                                // Current undoes only this rule's change, so later rules run
                                // without best-fit columns; All also puts the zoom back to the
                                // print zoom, or to the sheet zoom when the print zoom is 0.
                                if (smartPrintRule.ResetOption == ResetOption.Current)
                                {
                                    sheetView.PrintInfo.useBestFitCols = false;
                                }
                                else if (smartPrintRule.ResetOption == ResetOption.All)
                                {
                                    sheetView.PrintInfo.useBestFitCols = false;
                                    printZoomOverride = sheetView.PrintInfo.ZoomFactor != 0 ? sheetView.PrintInfo.ZoomFactor : sheetView.ZoomFactor;
                                }
                            }
                        }
                    }
                    else if (smartPrintRule is ScaleRule)
                    {
                        float startFactor = ((ScaleRule) smartPrintRule).StartFactor;
                        // The zoom steps down from StartFactor by Interval until the page fits or
                        // the zoom drops below EndFactor. Example: start 1.0, end 0.5, interval
                        // 0.1 tries 1.0, 0.9 and so on down to about 0.5, though float steps may
                        // leave the last value just under 0.5 and skip it. An Interval of 0 or
                        // less never lowers the zoom, so the loop would not end while the page
                        // does not fit.
                        printZoomOverride = startFactor;
                        while (printZoomOverride >= ((ScaleRule)smartPrintRule).EndFactor && flag == false)
                        {
                            RenderPage(graphics, marginBounds, sheetView);
                            ComputePrintBounds(paintContext, sheetView);
                            flag = LayoutPrintPages(paintContext, true); 
                            if (!flag) 
                            {
                                printZoomOverride -= ((ScaleRule)smartPrintRule).Interval;
                            }
                        }
                        if (!flag)
                        {
                            if (smartPrintRule.ResetOption == ResetOption.Current)
                            {
                                printZoomOverride = sheetView.PrintInfo.ZoomFactor != 0 ? sheetView.PrintInfo.ZoomFactor : sheetView.ZoomFactor;
                            }
                            else if (smartPrintRule.ResetOption == ResetOption.All)
                            {
                                // All also drops best-fit columns that an earlier rule may have
                                // left turned on.
                                sheetView.PrintInfo.useBestFitCols = false;                                
                                printZoomOverride = sheetView.PrintInfo.ZoomFactor != 0 ? sheetView.PrintInfo.ZoomFactor : sheetView.ZoomFactor;
                            }
                        }
                    }

                    if (flag) break;
                }

                // If no rule made the page fit, best-fit is cleared and the layout is rebuilt with
                // the zoom the rules left behind, so the printed layout matches the final
                // settings.
                if (!flag)
                {
                    sheetView.PrintInfo.useBestFitCols = false;
                    RenderPage(graphics, marginBounds, sheetView);
                    ComputePrintBounds(paintContext, sheetView);
                    flag = LayoutPrintPages(paintContext, false);
                }
            }
            // record ZoomFactor for printing
            float zoomFactor = sheetView.PrintInfo.ZoomFactor;
            sheetView.PrintInfo.PrintingZoomFactor = printZoomOverride;
            printZoomOverride = zoomFactor;

            // A page past the page count draws nothing. When printLocations is set, nothing is
            // drawn at all and only the break positions are recorded.
            if (page <= sheetView.PrintInfo.printSession.Count && !printLocations)
            {
                PrintPageWithHeaderFooter(g, sheetView, null, sheetView.PrintInfo.Orientation == PrintOrientation.Landscape);
            }
            else if (printLocations)
            {
                ArrayList list = new ArrayList();
                ArrayList list2 = new ArrayList();		
                for (int i = 0; i < sheetView.PrintInfo.printSession.Count; i++)
                {
                    int item = sheetView.PrintInfo.printSession[i].StartColumn;
                    int rowItem = sheetView.PrintInfo.printSession[i].StartRow;
                    if (!list.Contains(item)) list.Add(item);
                    if (!list2.Contains(rowItem)) list2.Add(rowItem);
                }
                // The first distinct entry is where the first page starts, so it is not a break
                // line. A single page leaves empty arrays, not null.
                if (list.Count > 0) list.RemoveAt(0);
                if (list2.Count > 0) list2.RemoveAt(0);

                if (PageRangeCache == null)
                {
                    PageRangeCache = new Dictionary<int, int[]>();
                }
                else
                {
                    // Any earlier entry for this sheet is replaced so Add below cannot fail on a
                    // duplicate key.
                    PageRangeCache.Remove(sheet);
                }
                if (PageSheetCache == null)
                {
                    PageSheetCache = new Dictionary<int, int[]>();
                }
                else
                {
                    PageSheetCache.Remove(sheet);
                }
                PageRangeCache.Add(sheet, (int[])list2.ToArray(typeof(int)));
                PageSheetCache.Add(sheet, (int[])list.ToArray(typeof(int)));
            }
            
            // Everything after this line clears the layout state this pass built, so the next
            // print or page-count call starts fresh.
            sheetView.PrintInfo.PrintingZoomFactor = zoomFactor;
            sheetView.PrintInfo.currentPageIndex = 0;
            sheetView.PrintInfo.ColumnHeaderBounds = new RectangleF();
            sheetView.PrintInfo.ShapeBounds = new RectangleF();
            sheetView.PrintInfo.SpanBounds = new RectangleF();
            sheetView.PrintInfo.PrintableBounds = new RectangleF();
            sheetView.PrintInfo.HeaderAreaBounds = new RectangleF();
            sheetView.PrintInfo.FirstPageBounds = new RectangleF();
            sheetView.PrintInfo.SheetBounds = new RectangleF();

            sheetView.PrintInfo.printSession = null;

            sheetView.PrintInfo.CurrentColumn = 0;
            sheetView.PrintInfo.CurrentRow = 0;
            sheetView.PrintInfo.RowsOnPage = 0;
            sheetView.PrintInfo.ColumnsOnPage = 0;

            // In the Excel layout these bounds and totals are kept after the pass and are not
            // cleared.
            if (!IsExcelLayout)
            {
                sheetView.PrintInfo.CornerBounds = sheetView.PrintInfo.PaperBounds = sheetView.PrintInfo.PageBodyBounds = sheetView.PrintInfo.FooterAreaBounds = sheetView.PrintInfo.EvenPageBounds = sheetView.PrintInfo.HeaderBodyBounds = RectangleF.Empty;
                sheetView.PrintInfo.TotalColumns = 0;
                sheetView.PrintInfo.ContentAreaBounds = sheetView.PrintInfo.SpreadBounds = sheetView.PrintInfo.PageMarginBounds = sheetView.PrintInfo.ContentBounds = sheetView.PrintInfo.OddPageBounds = sheetView.PrintInfo.FooterBodyBounds = RectangleF.Empty;
                sheetView.PrintInfo.TotalRows = 0;
            }

            sheetView.PrintInfo.col1 = 0;
            sheetView.PrintInfo.row1 = 0;
            sheetView.PrintInfo.col2 = 0;
            sheetView.PrintInfo.row2 = 0;
            sheetView.PrintInfo.tempCol1 = 0;
            sheetView.PrintInfo.tempRow1 = 0;

            // PageState only lives for this one call.
            PageState = null;
        }

        bool IsValidPrintTarget(int a, int b)
        {
            // Returns false instead of throwing only when the error handler reports the error as
            // handled.
            if (a < 0 || a > SheetCount - 1)
            {
                Exception exception = 
                    new ArgumentOutOfRangeException(
                        "sheet", 
                        a, 
                        string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidSheetIndex"), (SheetCount - 1).ToString())
                    );

                if (!RaiseErrorWithDefaults(this.spreadView, false, default(FarPoint.Win.Spread.EditError), -1, -1, exception.Message, exception, false))
                    throw exception;
                else
                    return false;
            }
            // Only negative pages are rejected here; pages past the page count are handled when
            // the page is drawn.
            if (b < 0)
            {
                Exception exception =
                    new ArgumentOutOfRangeException(
                        "page",
                        b,
                        SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidPageIndex")
                    );

                if (!RaiseErrorWithDefaults(this.spreadView, false, default(FarPoint.Win.Spread.EditError), -1, -1, exception.Message, exception, false))
                    throw exception;
                else
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Return the count of print pages of the specified sheet.
        /// </summary>
        /// <param name="sheet">The index of the sheet you want to print.</param>
        /// <returns>an integer value indicates the count of print page.</returns>
        /// <include file='Doc/Func_GetPrintPageCount.xml' path='FarpointCOM/FarpointCOM[@name="RalraNo"]/*' />
        /// <include file='Doc/RalraNo.xml' path='RalraNo/FPUseMethod/GetPrintPageCount[@name="RalraNo"]/*' />
        public int GetPrintPageCount(int sheet)
        {
            // Resets the column cursor before a fresh count pass.
            Sheets[sheet].PrintInfo.currentCol = 0;
            return PrintSheets(sheet, true);
        }

        /// <summary>
        /// Return the positions of vertical 'page break lines'.
        /// </summary>
        /// <param name="sheet">The index of the sheet you want to print.</param>
        /// <returns>An integer array value indicates the columns positions of page break lines.</returns>
        /// <include file='Doc/RalraNo.xml' path='RalraNo/FPUseMethod/GetColumnPageBreaks[@name="RalraNo"]/*' />
        public int[] GetColumnPageBreaks(int sheet)
        {
            return GetColumnPageBreaks(sheet, true);
        }
        /// <summary>
        /// Return the positions of vertical 'page break lines'.
        /// </summary>
        /// <param name="sheet">The index of the sheet you want to print.</param>
        /// <param name="reCalc">Indicates whether spread should call <see cref="GetPrintPageCount"/> for update
        /// the value of the page break.</param>
        /// <returns>An integer array value indicates the columns positions of page break lines.</returns>
        /// <include file='Doc/RalraNo.xml' path='RalraNo/FPUseMethod/GetColumnPageBreaks[@name="RalraNo"]/*' />
        public int[] GetColumnPageBreaks(int sheet, bool reCalc)
        {
            // Without reCalc this returns whatever the last pass cached, or null if no pass has
            // run for this sheet.
            if (reCalc) PrintSheets(sheet, true);
            int[] a;
            // Array order follows first appearance in the page order, not column order.
            if (PageSheetCache != null && PageSheetCache.TryGetValue(sheet, out a)) return a;
            return null;
        }

        /// <summary>
        /// Return the positions of horizontal 'page break lines'.
        /// </summary>
        /// <param name="sheet">The index of the sheet you want to print.</param>
        /// <returns>An integer array value indicates the rows positions of page break lines.</returns>
        /// <include file='Doc/RalraNo.xml' path='RalraNo/FPUseMethod/GetRowPageBreaks[@name="RalraNo"]/*' />
        public int[] GetRowPageBreaks(int sheet)
        {
            return GetRowPageBreaks(sheet, true);
        }
        /// <summary>
        /// Return the positions of horizontal 'page break lines'.
        /// </summary>
        /// <param name="sheet">The index of the sheet you want to print.</param>
        /// <param name="reCalc">Indicates whether spread should call <see cref="GetPrintPageCount"/> for update
        /// the value of the page break.</param>
        /// <returns>An integer array value indicates the rows positions of page break lines.</returns>
        /// <include file='Doc/RalraNo.xml' path='RalraNo/FPUseMethod/GetRowPageBreaks[@name="RalraNo"]/*' />
        public int[] GetRowPageBreaks(int sheet, bool reCalc)
        {
            // Same cache rules as the column version.
            if (reCalc) PrintSheets(sheet, true);

            int[] a;
            if (PageRangeCache != null && PageRangeCache.TryGetValue(sheet, out a)) return a;
            return null;
        }
        /// <summary>
        /// Opens an Excel file and loads it into the RalraNo object.
        /// </summary>
        /// <param name="fileName">The file name of the XML file to open.</param>
        /// <returns>
        /// True if the file opened with no problems; otherwise, false;
        /// </returns> 
        /// <include file='Doc/RalraNo.xml' path='RalraNo/FPUseMethod/Open[@name="RalraNo"]/*' />
        public bool Open(string fileName)
        {
            FileStream stream = null;
            XmlDocument doc = new XmlDocument();

            try
            {
                try
                {
                    // Any load failure, such as a missing file, a non-XML file or an IO error,
                    // becomes an ArgumentException so it goes to the fallback path below.
                    doc.Load(fileName);
                }
                catch
                {
                    throw new ArgumentException();
                }
            }
            catch (ArgumentException)
            {
                ExcelFileHandler excelFileHandler = new ExcelFileHandler();
                // Non-XML content is checked for an Excel workbook first; anything else is read as
                // the native file format over the whole workbook (-1).
                if (excelFileHandler.IsExcelFile(fileName))
                {
                    if (excelFileHandler.OpeningWorkbookType == ExcelWorkbookType.OOXML) return this.OpenWithExcelHandler(fileName,excelFileHandler);
                    return this.OpenExcel(fileName);
                }
                return this.OpenSpreadFile(fileName, -1);
            }

            // check if the file is available for opening
            try
            {
                // Opening and closing the file once makes an access failure throw here, before
                // Reset clears the current workbook.
                stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                stream.Close();
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
            // Reset and the calc settings are applied before loading XML, so the loaded file sets
            // state on a clean workbook.
            LegacyBehaviors = LegacyBehaviors.All;
            Reset();
            AsWorkbook().WorkbookSet.CalculationEngine.CalcFeatures = GrapeCity.CalcEngine.CalcFeatures.None;
            if (Site!=null)
            {
                // Design-time site names are captured before loading replaces the sheets.
                sheetNames = new string[Sheets.Count];
                for (int i=0;i<Sheets.Count;i++)
                {
                    sheetNames[i] = Sheets[i].Site.Name;
                }
            }
            return FarPoint.Win.Spread.Model.SpreadSerializer.OpenXml(this, fileName);

        }
        bool OpenWithExcelHandler(string a, ExcelFileHandler _fileHandler)
        {
            return OpenExcelFileWithHandler(a, -1, null, -1, null, ExcelOpenFlags.NoFlagsSet,null,null,_fileHandler);
        }

        /// <summary>
        /// Opens a streamer and loads it into the RalraNo object.
        /// </summary>
        /// <param name="stream">A stream that contains the content of RalraNo object.</param>
        /// <returns>True if the streamer is valid; otherwise, false.</returns> 
        /// <include file='Doc/RalraNo.xml' path='RalraNo/FPUseMethod/Open1[@name="RalraNo"]/*' />
        public bool Open(Stream stream)
        {
            return Open(stream, true);
        }

        /// <summary>
        /// Opens a streamer and loads it into the RalraNo object.
        /// </summary>
        /// <param name="stream">A stream that contains the content of RalraNo object.</param>
        /// <param name="reset">Indicates whether the spread will reset to default layout before importing.</param>
        /// <returns>True if stream is valid; otherwise, false.</returns> 
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool Open(Stream stream, bool reset)
        {
            if (stream == null)
            {
                Exception exception = new ArgumentNullException("stream");
                if (!RaiseErrorWithDefaults(this.spreadView, false, default(FarPoint.Win.Spread.EditError), -1, -1, exception.Message, exception, false))
                    throw exception;
                else
                    return false;
            }

            // At design time, or when asked not to reset, only the input maps are rebuilt and the
            // existing layout is kept.
            if (!reset || Site != null)
            {
                this.spreadView.InitializeInputMaps(true);
            }
            else
            {
                Reset();
            }

            // An open cell editor is stopped so its value cannot be written into the newly loaded
            // content.
            if (this.spreadView.EditingControl != null) this.spreadView.StopCellEditing();
            if (Site != null)
            {
                sheetNames = new string[Sheets.Count];
                for (int i = 0; i < Sheets.Count; i++)
                {
                    sheetNames[i] = Sheets[i].Site.Name;
                }
            }

            bool flag = FarPoint.Win.Spread.Model.SpreadSerializer.OpenXml(this, stream);
            if(Site != null)
            {
                // Tells the designer that the component changed so the loaded state gets
                // serialized.
                var svc = (IComponentChangeService)Site.GetService(typeof(IComponentChangeService));
                if (svc != null)
                    svc.OnComponentChanged(this, null, null, null);
            }
            if (flag)
            {
                // If the volatile functions such as Rand, Today, etc are being
                // used when inserting some extra character in the formula like '
                // their values are updated. 
                ((WorkbookBase)Workbook)?.WorkbookSet?.CalculationEngine.TriggerVolatileCells();
            }
            return flag;
        }

        /// <summary>
        /// Opens an external Spread file with a given sheet name into the current Spread.
        /// </summary>
        /// <param name="fileName">A file name of the Spread file to open.</param>
        /// <param name="sheetIndex">The index of the sheet to open from the Spread file.</param>
        /// <returns>True if file opened with no problems; otherwise, false.</returns> 
        /// <include file='Doc/RalraNo.xml' path='RalraNo/FPUseMethod/OpenSpreadFile[@name="RalraNo"]/*' />
        public bool OpenSpreadFile(string fileName, int sheetIndex)
        {
            FileStream stream = null;
            bool success = false;

            // A given index loads only that one sheet and leaves the rest of the workbook as it
            // is.
            if (sheetIndex != -1)
            {
                SuspendLayout();
                
                success = Sheets[sheetIndex].OpenSpreadFile(fileName);
                
                ResumeLayout();
                
                return success;
            }
            SuspendLayout();
            try
            {
                stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                LegacyBehaviors = LegacyBehaviors.All;

                Reset();
                AsWorkbook().WorkbookSet.CalculationEngine.CalcFeatures = GrapeCity.CalcEngine.CalcFeatures.None;
                // This second SuspendLayout is matched by a ResumeLayout once the sheets are
                // loaded.
                SuspendLayout();

                GrapeCity.CalcEngine.FormulaEngine.SetExplicitCulture(CultureInfo.InvariantCulture);
                EnableCrossSheetReference = true;

                int ano = ActiveSheetIndex;
                bool autoCalc = Sheets[ano].AutoCalculation;
                // Auto calculation is switched off during the read so formulas are not
                // recalculated cell by cell.
                Sheets[ano].AutoCalculation = false;

                success = ReadSpreadFile(stream, sheetIndex);

                // Afterwards it is set back to the value it had before the read.
                Sheets[ano].AutoCalculation = autoCalc;

                for (int i = 0; i < Sheets.Count; i++)
                {
                    // Span caches may be stale after the load.
                    Sheets[i].ReleaseSpanCaches();
                }
                ActiveSheetIndex = 0;                
                ResumeLayout();

                Invalidate();

                stream.Close();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (stream != null)
                    stream.Close();

                GrapeCity.CalcEngine.FormulaEngine.RestoreDefaultCulture();
            }
            // An exception skips this ResumeLayout, so layout stays suspended after a failed load.
            ResumeLayout();
            return success;
        }

        #endregion
    }
}
