/*
 * Handles clipboard work for a sheet. Cell ranges are pasted either from a command object or from
 * a serialized stream; on a protected sheet with locked cells the stream is pasted one unlocked
 * cell at a time. Table views from the clipboard are cloned, shifted by the paste offset, renamed
 * and added, and tables that do not fit are returned by name so they can be pasted as static text.
 * Charts and shapes are copied to and pasted from the Windows Forms clipboard, charts as UTF-8 XML
 * bytes and other shapes as a ShapeClipboardObject. Pasted charts must be in the shape collection
 * before their z-order is restored, and a cut copies the shape before removing it. Edit-mode,
 * locking and small property helpers follow the clipboard code.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.DrawingSpace.Internal;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using GcExcel = GrapeCity.Spreadsheet;
using GcWin = GrapeCity.Spreadsheet.Win;

namespace FarPoint.Win.Spread
{
    public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, System.Runtime.Serialization.ISerializable, System.Runtime.Serialization.IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor
    {
        /// <summary>
        /// Flag values cast from integers. ResolvePasteOptions and ExecuteClipboardCommand OR them
        /// into the option set handed to ProcessStream.
        /// </summary>
        private static readonly GcExcel.ManipulationOptions pasteFormulasOption = (GcExcel.ManipulationOptions)8;
        private static readonly GcExcel.ManipulationOptions pasteValuesExtraOption = (GcExcel.ManipulationOptions)256;
        /// <summary>
        /// Added to the option set only when the stream path runs as an undo.
        /// </summary>
        private static readonly GcExcel.ManipulationOptions undoPasteOption = (GcExcel.ManipulationOptions)0x40000000;
        /// <summary>
        /// Added when the target range has Row or Column equal to -1, meaning whole rows or whole
        /// columns.
        /// </summary>
        private static readonly GcExcel.ManipulationOptions fullAxisPasteOption = (GcExcel.ManipulationOptions)0x2000000;
        private static readonly GcExcel.ManipulationOptions additionalPasteOption = (GcExcel.ManipulationOptions)0x10000000;
        internal static readonly string addNewItemErrorMessage = "Exception adding new item to data source";
        /// <summary>
        /// Read from the resources once, when the type is initialized.
        /// </summary>
        private static readonly string defaultPivotTableStyleName = SpreadResources.ResourceStrings2.GetString("DefaultPivotTableStyleName");
        private static readonly string defaultTableStyleName = SpreadResources.ResourceStrings2.GetString("DefaultTableStyleName");
        /// <summary>
        /// Default option sets that ResolvePasteOptions picks from when the caller passes zero
        /// options.
        /// </summary>
        private static readonly GcExcel.ManipulationOptions pasteAllOptions = (GcExcel.ManipulationOptions)2047;
        private static readonly GcExcel.ManipulationOptions pasteFormattingOptions = (GcExcel.ManipulationOptions)240;
        private static readonly GcExcel.ManipulationOptions pasteValuesOptions = (GcExcel.ManipulationOptions)48;

        /// <summary>
        /// Runs once before any SheetView is used, so the base style defaults exist before any
        /// sheet builds its styles.
        /// </summary>
        static SheetView()
        {
            StyleInfo.InitializeBaseDefaults();
        }

        /// <summary>
        /// Explicit options win over the paste format; the format only picks the default set when
        /// options is zero. Formatting and All keep their own option sets, and any other format
        /// takes fallback.
        /// </summary>
        private static GcExcel.ManipulationOptions ResolvePasteOptions(GcExcel.ManipulationOptions options, ClipboardPasteOptions pasteFormat, GcExcel.ManipulationOptions fallback)
        {
            // Example: with options 0 and pasteFormat Formatting, the result is
            // pasteFormattingOptions. With any non-zero options, those options come back unchanged
            // whatever the format.
            return (options != 0) ? options : (pasteFormat == ClipboardPasteOptions.Formatting) ? pasteFormattingOptions : (pasteFormat == ClipboardPasteOptions.All) ? pasteAllOptions : fallback;
        }

        /// <summary>
        /// Works in three ways. A command is undone or executed. Otherwise a stream is pasted into
        /// range. With neither, nothing happens. Both stream paths return Succeed whatever
        /// ProcessStream did.
        /// </summary>
        private GrapeCity.Spreadsheet.Commands.CommandResult ExecuteClipboardCommand(GrapeCity.Spreadsheet.Commands.Command command, MemoryStream mstream, bool undo, Spread.Model.CellRange range, ClipboardPasteOptions pasteFormat, bool enableAutoFit, GcExcel.ManipulationOptions options)
        {
            // A command takes precedence, and the stream, range, format, auto-fit flag and options
            // are then ignored.
            if (command != null)
            {
                if (undo)
                    return command.Undo(true);

                return command.Execute(worksheet.WorkbookImpl);
            }

            if (mstream != null)
            {
                // The cell-by-cell path runs only for a real paste (not an undo) on a protected
                // sheet whose target range holds at least one locked cell.
                if (!undo && Protect && IsRangeLocked(range))
                {
                    int rowStart, columnStart, rowEnd, columnEnd;

                    // Row -1 means whole columns, so the rows expand to the full sheet. Example:
                    // on a 100-row sheet, rows 0 to 99.
                    if (range.Row == -1) { rowStart = 0; rowEnd = RowCount - 1; }
                    else { rowStart = range.Row; rowEnd = range.Row2; }

                    if (range.Column == -1) { columnStart = 0; columnEnd = ColumnCount - 1; }
                    else { columnStart = range.Column; columnEnd = range.Column2; }

                    // In the locked path any other format falls back to values plus formulas.
                    var clipOptions = ResolvePasteOptions(options, pasteFormat, pasteValuesOptions | pasteFormulasOption);

                    // ProcessStream returns a worksheet that is fed back into the next call. Its
                    // workbook is closed once, after the loop.
                    GcExcel.Worksheet wsTemp = null;

                    for (int r = rowStart; r <= rowEnd; r++)
                    {
                        for (int c = columnStart; c <= columnEnd; c++)
                        {
                            // Each unlocked cell is pasted as its own 1x1 target. Example: a 3x2
                            // range with one locked cell makes five ProcessStream calls.
                            if (!IsBoundsLocked(r, c, r, c))
                                wsTemp = GcWin.CommandExtension.ProcessStream(worksheet, r, c, r, c, clipOptions, mstream, wsTemp, enableAutoFit, false);
                        }
                    }

                    // wsTemp is still null when every cell was locked, so there is nothing to
                    // close.
                    if (wsTemp != null)
                        wsTemp.Workbook.Close(false, null, true);
                }
                else
                {
                    // Here any other format falls back to values plus formulas with the extra
                    // values option.
                    var clipOptions = ResolvePasteOptions(options, pasteFormat, pasteValuesOptions | pasteFormulasOption | pasteValuesExtraOption);

                    // The -1 row or column is passed through unchanged to ProcessStream below.
                    // This flag marks that the paste covers a full axis.
                    if (range.Row == -1 || range.Column == -1)
                        clipOptions |= fullAxisPasteOption;

                    // For an undo, the paste is flagged as such and opened as an undo operation.
                    // EndOperation is called after the paste in either case.
                    if (undo)
                    {
                        clipOptions |= undoPasteOption;
                        worksheet.BeginUndoOperation();
                    }

                    // The whole range is pasted in a single call, and the returned worksheet's
                    // workbook is closed straight away.
                    GcWin.CommandExtension.ProcessStream(worksheet, range.Row, range.Column, range.Row2, range.Column2, clipOptions, mstream, null, enableAutoFit, false).Workbook.Close(false, null, true);

                    worksheet.EndOperation();
                }
            }

            return GrapeCity.Spreadsheet.Commands.CommandResult.Succeed;
        }

        //<Summary>
        //Add a table view based on clipBoardInfo to the sheet
        //</Summary>
        //<param name="clipboardinfo">data represening a Table onVeiw</param>
        //<param name="dict">dictionary to map the oldName of the table to the cloned table</param>
        //<param name="row"> the index to paste the first row of table range</param>
        //<param name="column">the index to paste the first columm of table range</param>
        //<param name="sameFile">whether paste within the same Sheetview</param>
        //<param name="dictTable">out param mapping the old cloned table to the new cloned table</param>
        //<param name="shiftToTop">whether insert data from clipboard to top or bottom</param>
        //<param name="tablesToPaste">out param containing the cleint info of tables wheich will insert to GCS excel layer</param>
        private void PasteTables(TableViewClipboardInfo clipboardinfo, ref Dictionary<string, ITableRange> dict, int row, int column, bool sameFile, out Dictionary<ITableRange, ITableRange> dictTable, bool shiftToTop, out List<TableView> tablesToPaste)
        {
            // The out collections are created first, so callers get non-null results even when no
            // table is pasted.
            tablesToPaste = new List<TableView>();
            dictTable = new Dictionary<ITableRange, ITableRange>();
            var layout = worksheet.Layout;
            //mark the rows which wills be inserted so RalraNo will update its preferedHeight
            int deltaRow = row - clipboardinfo.BaseRow;
            int deltaCol = column - clipboardinfo.BaseColumn;

            SpreadWorkbookImpl workbook = worksheet.WorkbookImpl;

            foreach (TableView table in clipboardinfo.tables)
            {
                //ignore if whole table Range(ExceptionRow, first column to last column) is out of Sheetview
                if (TableViewManager.IsInSheetRange(table.HeaderRowVisible ? table.FirstRowIndex + deltaRow : -1, -1, table.FirstColumnIndex + deltaCol, table.LastColumnIndex + deltaCol))
                {
                    // A paste from another file prepares the workbook once for each table it
                    // pastes.
                    if (!sameFile)
                        workbook.PrepareInfoForPastingClipboardTable(workbook);

                    // The clone is moved and renamed, which leaves the clipboard's table
                    // untouched.
                    TableView clonedTable = (TableView)((ICloneable)table).Clone();
                    
                    int tableRow = clonedTable.FirstRowIndex;
                    int newRow = tableRow + deltaRow;
                    // shiftToTop is honoured only for a paste from another file. A same-file paste
                    // always passes false.
                    clonedTable.MoveToInternal(newRow, clonedTable.FirstColumnIndex + deltaCol, sameFile ? false : shiftToTop);

                    // The smaller index is always passed first. Example: tableRow 11 with deltaRow
                    // -8 gives newRow 3, so rows 3 to 11 are marked.
                    if (deltaRow < 0)
                    {
                        layout.MarkRowRangeDirty(newRow, tableRow);
                    }
                    else
                    {
                        layout.MarkRowRangeDirty(tableRow, newRow);
                    }

                    //ignore if Clonedtable's range(excluding exception row) is out of Sheetview
                    if (!TableViewManager.IsRowOverflow(clonedTable) && !TableViewManager.IsColumnOverflow(clonedTable) && clonedTable.LastRowIndex < this.RowCount && clonedTable.LastColumnIndex < this.ColumnCount)
                    {
                        // Only a table from another file gets a generated name. Same-file name
                        // clashes are resolved below by renaming the table already on the sheet.
                        if (!sameFile)
                        {
                            //reset unique name for generate name uniquely
                            string name = clonedTable.Name;
                            // The suffix counter is increased before the name is generated from
                            // the sheet's existing tables.
                            workbook.IncreaseTableGeneratedSuffixNumber();
                            string newName = GcWin.TableCommonExtensions.GetGeneratedTableName(((GcExcel.Worksheet)worksheet).Tables, name, true);
                            clonedTable.Name = newName;
                        }

                        tablesToPaste.Add(clonedTable);
                    }
                    else
                    {
                        //paste overflow tables as static text
                        if (dict == null)
                            dict = new Dictionary<string, ITableRange>(StringComparer.Create(System.Globalization.CultureInfo.CurrentCulture, true));

                        // The original clipboard table, not the clone, is recorded under its name.
                        dict.Add(table.Name, table);
                    }
                }
                else
                {
                    // Tables whose header-row and column span falls outside the sheet are recorded
                    // the same way.
                    if (dict == null)
                        dict = new Dictionary<string, ITableRange>(StringComparer.Create(System.Globalization.CultureInfo.CurrentCulture, true));

                    dict.Add(table.Name, table);
                }
            }

            // The static parser flag is forced on while the tables are added. The finally block
            // restores the previous value even if adding throws.
            var oldValue = Parser.LocalSupport.ignoreLocalSupport;
            Parser.LocalSupport.ignoreLocalSupport = true;

            try
            {
                object tablePropertyChangedUtility = null;

                foreach (var table in tablesToPaste)
                {
                    // clear headers if necessary
                    if (table.HeaderRowVisible)
                        ClearRange(table.HeaderRowIndex, table.FirstColumnIndex, 1, table.TableColumns.Count, false);
                    if (table.TotalRowVisible)
                        ClearRange(table.TotalRowIndex, table.FirstColumnIndex, 1, table.TableColumns.Count, false);

                    // The token returned here must be handed back to ResumePropertyNotification
                    // after the table is added.
                    tablePropertyChangedUtility = table.SuspendPropertyNotification();

                    // current table (overlaping with another table)
                    TableHandle curCell = workbook.FindTable(table.Name) as TableHandle;

                    if (curCell != null)
                    {
                        var curTable = curCell.TableView;

                        // rename current table
                        string filler = string.Format("tbl____{0}", DateTime.Now.Ticks);
                        curTable.originalName = curTable.Name;
                        curTable.Name = filler;

                        // map cloned table with current table
                        dictTable.Add(table, curTable);
                    }

                    // The clash is resolved by the rename above before the clone is added under
                    // the shared name.
                    this.AddTable(table);

                    table.ResumePropertyNotification(tablePropertyChangedUtility);
                }
            }
            finally
            {
                Parser.LocalSupport.ignoreLocalSupport = oldValue;
            }
        }

        // Class : SheetView
        // Info  : Adds the charts of the Clipboard to the sheet at the given cell.
        // Method: PasteCharts
        // Param : 1. clipboard info 2. view row index 3. view column index 4. original charts
        // Return: void
        internal void PasteCharts(SpreadChartClipboardInfo clipboardInfo, int viewRowIndex, int viewColumnIndex, List<SpreadChart> originalObjectData)
        {
            // ralraNo is dereferenced later without a null check, so this method relies on the
            // drawing container having an RalraNo parent.
            RalraNo ralraNo = (RalraNo)this.DrawingContainer.Parent;
            
            // No paste when a modeless form is showing
            if (ralraNo != null && ralraNo.ActiveView.IsModelessFormShowing)
            {
                return;
            }

            // The view comes from the drawing container, or from the control's active view when
            // the container has none.
            SpreadView fpView = this.DrawingContainer.SpreadView;
            if(fpView==null)
            {
                fpView = ralraNo.ActiveView;
            }

            // Because of 9693 
            int rowPane = this.ViewportInfo.ActiveRowPane;
            int colPane = this.ViewportInfo.ActiveColumnPane;

            // Bounds are recomputed only for a fresh paste. During a redo or an undo, the charts
            // keep the bounds they already carry.
            var notUndoManagerOperation = fpView.UndoManager.IsRedoAction;

            // An index of -1 (a whole row or column) is mapped to 0, so the rectangle is taken
            // from the first cell.
            if (viewRowIndex==-1)
                viewRowIndex = 0;
            if (viewColumnIndex==-1)
                viewColumnIndex =0;


            // rectangle of clipboard paste
            Rectangle cellRect = fpView.GetCellRectangle(rowPane, colPane, viewRowIndex, viewColumnIndex);

            List<SpreadChart> notSheetCharts = null;
            List<SpreadChart> notSheetChartsOriginalObject = null;
            var inResotreOperation = fpView.UndoManager.IsUndoAction;

            if (clipboardInfo.Charts != null)
            {
                for (int i = 0, m = clipboardInfo.Charts.Count; i < m; ++i)
                {
                    SpreadChart shape = clipboardInfo.Charts[i];
                    
                    // Each chart is placed relative to the same target cell rectangle.
                    if (!notUndoManagerOperation && !inResotreOperation)
                    {
                        // Same shape be paste to every Viewport.
                        Rectangle temp = cellRect;

                        //
                        // adjusted to compensate for the fact the chart will be drawn with an offset
                        //
                        if (ralraNo.RightToLeft == RightToLeft.Yes)
                        {
                            // In right-to-left layout, X moves to the right edge of the cell.
                            temp.X += temp.Width;
                        }

                        // An empty container gets its viewport reset before it is updated for the
                        // active panes.
                        if (DrawingContainer.Count == 0)
                            DrawingContainer.ResetViewport = true;

                        DrawingContainer.UpdateViewport(null, rowPane, colPane, true, true);

                        // The viewport point is divided by the zoom to get unzoomed sheet
                        // coordinates, and then the chart's clipboard offset is added. Example:
                        // zoom 2 and point (200,100) give (100,50).
                        PointF t = DrawingContainer.AdjustPointForViewport(temp.Location);
                        float zoomFactor = worksheet.ZoomFactor;

                        if (zoomFactor != 1f)
                        {
                            t.X /= zoomFactor;
                            t.Y /= zoomFactor;
                        }

                        t.X += shape.ClipboardOffset.X;
                        t.Y += shape.ClipboardOffset.Y;
                        shape.SetBounds(new RectangleF(t, shape.Rectangle.Size));
                    }

                    // New name will be assigned when add to sheet
                    // because name conflict when paste clipboard shape to same sheet 
                    if (GetShape(shape.Name) != null)
                    {
                        if (notSheetCharts == null)
                        {
                            notSheetCharts = new List<SpreadChart>();

                            // During an undo, a parallel list keeps each colliding chart's
                            // original object at the same position as in notSheetCharts.
                            if (inResotreOperation)
                                notSheetChartsOriginalObject = new List<SpreadChart>();
                        }

                        shape.Name = ElementWindowless.DYNAMICNAME;
                        notSheetCharts.Add(shape);

                        if (inResotreOperation)
                            notSheetChartsOriginalObject.Add(originalObjectData[i]);
                    }
                    else
                    {
                        // During an undo, the original object at the same clipboard index is added
                        // in place of the clipboard copy.
                        Charts.Add(inResotreOperation? originalObjectData[i]: shape);
                        shape.SheetView = this;
                        // Sheet references in the chart's cell ranges are resolved against the
                        // control.
                        SpreadChartExtension.Instance.FindSheetViewForSheetCellRanges(shape, ralraNo);
                    }
                }
            }
            
            // Charts whose names collided are added last, after every non-colliding chart.
            if (notSheetCharts != null)
            {
                for (int i = 0, m = notSheetCharts.Count; i < m; ++i)
                {
                    SpreadChart shape = notSheetCharts[i];
                    Charts.Add(inResotreOperation? notSheetChartsOriginalObject[i]: shape);
                    shape.SheetView = this;
                    SpreadChartExtension.Instance.FindSheetViewForSheetCellRanges(shape, ralraNo);
                }
            }

            // keep z order: this should be done after adding chart to shapecollection
            // because InsertToZorderedList will use DrawingContainer.ZOrderList which will calculate base on shape collection
            if (clipboardInfo.ChartIndexes != null && clipboardInfo.Charts != null)
            {
                // Each chart with a recorded index of 0 or more is removed and reinserted at that
                // index. ChartIndexes is read in step with Charts. A copy made by
                // ClipboardCopyShape records -1, so it is skipped.
                for (int i = clipboardInfo.Charts.Count - 1; i >= 0; i--)
                {
                    int index = clipboardInfo.ChartIndexes[i];
                    if (index >= 0)
                    {
                        SpreadChart chart = clipboardInfo.Charts[i];
                        SpreadChart realAddedChart = chart;

                        // index in clipboard may change if contains shape not in sheet when readded clipboard to sheet
                        if (inResotreOperation)
                        {
                            // During an undo, the chart actually added is looked up by name in the
                            // original objects. The clipboard chart is used when no name matches.
                            realAddedChart = FindChartByName(chart.Name, originalObjectData);
                            if (realAddedChart == null)
                            {
                                realAddedChart = chart;
                            }
                        }

                        DrawingContainer.ContainedObjects.Remove(realAddedChart);

                        // Count is read after the removal, so an index past the end is clamped to
                        // an append. Example: index 7 with 3 objects inserts at 3.
                        if (index > DrawingContainer.Count)
                            index = DrawingContainer.Count;

                        DrawingContainer.ContainedObjects.Insert(index, realAddedChart);
                    }
                }
            }

            // Only a single-chart paste with ReActivate set switches to the chart's root sheet and
            // makes the chart the active object.
            if (clipboardInfo.ReActivate && clipboardInfo.Charts.Count == 1)
            {
                SpreadChart chart = clipboardInfo.Charts[0];
                SheetView sheetView = chart.SheetView.GetRootSheet();
                
                if (ralraNo.ActiveSheet != sheetView)
                {
                    ralraNo.ActiveSheet = sheetView;
                }
               
                ralraNo.ActiveWindowlessObject = chart;
            }
        }

        /// <summary>
        /// Searches linearly and returns the first chart whose name is equal by ordinal string
        /// comparison, or null. The list must not be null. PasteCharts calls this only during an
        /// undo.
        /// </summary>
        private SpreadChart FindChartByName(string shapeName, List<SpreadChart> originalObjectData)
        {
            foreach (SpreadChart chart in originalObjectData)
            {
                if (chart.Name == shapeName)
                {
                    return chart;
                }
            }

            return null;
        }

        // Class : SheetView
        // Info  : Copies the selected shape to the Clipboard.
        // Method: ClipboardCopyShape
        // Param : 1. void
        // Return: void
        public void ClipboardCopyShape()
        {
            // Only the first view's owner is consulted. With no views, nothing is copied.
            if (spreadViews.Count > 0)
            {
                SpreadView fpView = (SpreadView)spreadViews[0];
                RalraNo ralraNo = fpView.Owner;
                ElementWindowless elementNoneCell = ralraNo.ActiveWindowlessObject;

                // A chart is always handled here and the method then returns. A locked chart
                // therefore copies nothing and never reaches the shape branch.
                if (elementNoneCell is Chart.SpreadChart)
                {
                    Chart.SpreadChart chartShape = (Chart.SpreadChart)elementNoneCell;
                    if (!chartShape.IsLockObject)
                    {
                        // DataFormats.GetFormat registers the format name with Windows if it is
                        // new.
                        DataFormats.Format clipformat = DataFormats.GetFormat(typeof(SpreadChartClipboardInfo).FullName);

                        SpreadChartClipboardInfo clipboardInfo = new SpreadChartClipboardInfo();
                        // A zero offset makes the pasted chart land exactly at the target cell's
                        // corner.
                        chartShape.ClipboardOffset = new Point(0, 0);
                        clipboardInfo.Charts = new List<SpreadChart>();
                        clipboardInfo.ChartIndexes = new List<int>();
                        // The flag is set only around Clone and then restored to its earlier
                        // value.
                        bool oldInClipboardOperation = chartShape.InClipboardOperation;
                        chartShape.InClipboardOperation = true;
                        clipboardInfo.Charts.Add((SpreadChart)chartShape.Clone());
                        chartShape.InClipboardOperation = oldInClipboardOperation;
                        
                        // Index -1 makes PasteCharts skip the z-order step. ReActivate makes it
                        // select the chart after pasting.
                        clipboardInfo.ChartIndexes.Add(-1);
                        clipboardInfo.ReActivate = true;
                        using (MemoryStream memStream = new MemoryStream(1024))
                        {
                            XmlTextWriter xmlWriter = new XmlTextWriter(memStream, System.Text.Encoding.UTF8);
                            clipboardInfo.Serialize(xmlWriter);
                            xmlWriter.Flush();
                            // Copy the streamed chart information to the Clipboard.
                            DataObject cChartObject = new DataObject();
                            // Update the stream information from the previously saved position.
                            memStream.Position = 0;
                            cChartObject.SetData(typeof(SpreadChartClipboardInfo).FullName, memStream.ToArray());
                            try
                            {
                                // Clipboard.SetDataObject can throw when another process holds the
                                // clipboard. The exception is swallowed, so the copy then has no
                                // effect.
                                Clipboard.SetDataObject(cChartObject);
                            }
                            catch
                            {
                            }
                        }
                    }
                    return;
                }
                
                // Any other shape qualifies, except cell notes and data validation notes.
                if (elementNoneCell != null
                    && elementNoneCell is FarPoint.Win.Spread.DrawingSpace.PSShape
                    && !(elementNoneCell is FarPoint.Win.Spread.DrawingSpace.Internal.CellNote)
                    && !(elementNoneCell is DataValidationNote))
                {
                    // Every view that has an owner raises ClipboardChanging before the clipboard
                    // is replaced.
                    foreach (SpreadView sView in SpreadViews)
                    {
                        if (sView.Owner != null)
                        {
                            sView.Owner.RaiseClipboardChanging();
                        }
                    }

                    DataFormats.Format clipformat = DataFormats.GetFormat("FarPoint.Win.Spread.ShapeClipboardObject");
                    ShapeClipboardObject clipboardInfo = new ShapeClipboardObject();
                    // A round trip through XML makes a detached copy of the same runtime type as
                    // the selected shape.
                    string xml = Serializer.GetObjectXml((ISerializeSupport)elementNoneCell, "shapeClipObject");
                    PSShape shape = (PSShape)Serializer.LoadObjectXml(elementNoneCell.GetType(), xml, "shapeClipObject");
                    if (elementNoneCell is FarPoint.Win.Spread.DrawingSpace.SpreadCameraShape
                        && shape is FarPoint.Win.Spread.DrawingSpace.SpreadCameraShape)
                    {
                        FarPoint.Win.Spread.DrawingSpace.SpreadCameraShape camera = (FarPoint.Win.Spread.DrawingSpace.SpreadCameraShape)shape;
                        // A camera shape with a formula gets the image captured from the live
                        // shape cached on the copy, so the copy carries the picture shown at copy
                        // time.
                        if (!string.IsNullOrEmpty(camera.Formula))
                        {
                            camera.SetCachedImage(((FarPoint.Win.Spread.DrawingSpace.SpreadCameraShape)elementNoneCell).CaptureImage());
                        }
                    }
                    // The dynamic name lets the sheet assign a name on paste. Position and size
                    // are stored in the clipboard object.
                    shape.Name = ElementWindowless.DYNAMICNAME;
                    clipboardInfo.Top = shape.Top;
                    clipboardInfo.Left = shape.Left;
                    clipboardInfo.Height = shape.Height;
                    clipboardInfo.Width = shape.Width;
                    clipboardInfo.Shape = shape;
                    DataObject data = new DataObject();
                    // The clipboard object is stored as an object under the string format name,
                    // not as serialized bytes.
                    data.SetData("FarPoint.Win.Spread.ShapeClipboardObject", clipboardInfo);
                    try
                    {
                        Clipboard.SetDataObject(data);
                    }
                    catch
                    {
                    }
                }
            }
        }

        // Class : SheetView
        // Info  : Copies the selected shape to the Clipboard and deletes.
        // Method: ClipboardCutShape
        // Param : 1. void
        // Return: void
        public void ClipboardCutShape()
        {
            if (spreadViews.Count > 0)
            {
                // The control comes from the first owner spread. It is null-checked only for the
                // modeless-form test.
                RalraNo ralraNo = GetFirstOwnerSpread();
                
                // no cut when a modeless form is showing
                if (ralraNo != null && ralraNo.ActiveView.IsModelessFormShowing)
                {
                    return;
                }

                ElementWindowless elementNoneCell = ralraNo.ActiveWindowlessObject;

                // A locked chart is not cut.
                if (elementNoneCell is FarPoint.Win.Spread.Chart.ChartShape chartShape && chartShape.IsLockObject)
                {
                    return;
                }

                if (elementNoneCell != null
                    && elementNoneCell is FarPoint.Win.Spread.DrawingSpace.PSShape
                    && !(elementNoneCell is FarPoint.Win.Spread.DrawingSpace.Internal.CellNote)
                    && !(elementNoneCell is DataValidationNote))
                {
                    // The copy must come first, because it reads ActiveWindowlessObject, which the
                    // removal below changes.
                    ClipboardCopyShape();

                    // If the chart is currently selected then change the selection to
                    // the object before the one being deleted.
                    int index = DrawingContainer.ContainedObjects.IndexOf(elementNoneCell);

                    if (index != -1)
                    {
                        // The native focus object will automatically be set to null so release its
                        // reference as well by update to null here.
                        elementNoneCell.Update();

                        DrawingContainer.RemoveShape(elementNoneCell.Name);

                        if (DrawingContainer.ContainedObjects.Count != 0)
                        {
                            // The index was taken before the removal, so index - 1 is the previous
                            // neighbour. Example: removing index 2 selects the new index 1, and
                            // removing index 0 selects the last object.
                            ralraNo.ActiveWindowlessObject = (ElementWindowless)((index == 0) ? DrawingContainer.ContainedObjects[DrawingContainer.ContainedObjects.Count - 1] : DrawingContainer.ContainedObjects[index - 1]);
                        }
                        else
                        {
                            ralraNo.ActiveWindowlessObject = null;
                        }

                        // The newly selected object is updated so it redraws.
                        if (ralraNo.ActiveWindowlessObject != null)
                        {
                            ralraNo.ActiveWindowlessObject.Update();
                        }
                    }
                }
            }
        }

        // Class : SheetView
        // Info  : Adds the contents of the Clipboard of shapes to the current selection.
        // Method: ClipboardPasteShape
        // Param : Nothing
        // Return: void
        public void ClipboardPasteShape()
        {
            IDataObject clipData = Clipboard.GetDataObject();

            // Chart data is pasted at the active cell with no original objects, meaning not as an
            // undo. Shape pasting below still runs afterwards.
            if (clipData.GetDataPresent(typeof(SpreadChartClipboardInfo).FullName))
            {
                SpreadChartClipboardInfo clipboardInfo = SpreadChartClipboardInfo.GetFromClipboard();
                PasteCharts(clipboardInfo, ActiveRowIndex, ActiveColumnIndex, null);
            }
            
            // With the enhanced shape engine and the Excel internal shape format present, the
            // paste runs as an undoable action through the UndoManager when AllowUndo is set.
            // Otherwise it runs directly on the root workbook.
            if (this.RalraNo.Features.EnhancedShapeEngine && GrapeCity.Spreadsheet.UI.Clipboard.IsAvailable("Excel 2007 Internal Shape"))
            {
                Action cmd = new SpreadClipboardPasteAction();
                UndoManager undoManager = this.RalraNo.UndoManager;
                if (this.RalraNo.AllowUndo && cmd is UndoAction)
                    undoManager.PerformUndoAction((UndoAction)cmd);
                else
                    cmd.PerformAction(this.RalraNo.GetRootWorkbook());
            }
            else
            {
                // Otherwise the ShapeClipboardObject format is read. GetData returns null when
                // that format is absent, and the overload then does nothing.
                var shapeInfo = (ShapeClipboardObject)clipData.GetData("FarPoint.Win.Spread.ShapeClipboardObject");
                ClipboardPasteShape(shapeInfo);
            }
        }

        // Class : SheetView
        // Info  : Adds the given clipboard shape to the sheet.
        // Method: ClipboardPasteShape
        // Param : 1. shapeInfo
        // Return: void
        public void ClipboardPasteShape(ShapeClipboardObject shapeInfo)
        {
            // Nothing happens without a clipboard object that carries a shape.
            if (shapeInfo != null && shapeInfo.Shape != null)
            {
                // The control's PasteClipboardWithBehavior gets the first chance. When it returns
                // true, the shape is not added here.
                if (spreadViews.Count > 0 && ((SpreadView)spreadViews[0]).Owner != null
                    && ((SpreadView)spreadViews[0]).Owner.PasteClipboardWithBehavior(ClipboardBehavior.Unknown, DrawingContainer, null))
                {
                    return;
                }

                hasDrawingContainer = false;
                shapePasted = false;
                int clip_num = 1;
                string clip_info = "";
                // Tries Name, then Name_1, Name_2 and so on until unused. Example: with "Rect" and
                // "Rect_1" taken, the loop ends with "_2" and clip_num 3.
                while (GetShape(shapeInfo.Shape.Name + clip_info) != null)
                {
                    clip_info = "_" + clip_num.ToString();
                    clip_num += 1;
                }
                shapeInfo.Shape.Name = shapeInfo.Shape.Name + clip_info;
                // Each name collision shifts the shape 5 units right and down. Example: clip_num 3
                // gives an offset of 10, and no collision keeps the copied position.
                shapeInfo.Shape.SetBounds(shapeInfo.Left + 5 * (clip_num - 1), shapeInfo.Top + 5 * (clip_num - 1), shapeInfo.Width, shapeInfo.Height);
                this.AddShape(shapeInfo.Shape);
                RalraNo ralraNo = null;

                if (spreadViews.Count > 0)
                {
                    ralraNo = ((SpreadView)spreadViews[0]).Owner;
                }

                if (ralraNo != null)
                {
                    ralraNo.ActiveWindowlessObject = shapeInfo.Shape;
                }
                // ClipboardPasted is raised with the All option and the current clipboard object.
                // Only then is shapePasted set.
                if (spreadViews.Count > 0 && ((SpreadView)spreadViews[0]).Owner != null)
                {
                    ((SpreadView)spreadViews[0]).Owner.RaiseClipboardPasted(this, ClipboardPasteOptions.All, null, Clipboard.GetDataObject());
                    shapePasted = true;
                }
            }
        }
        
        /// <summary>
        /// Changes only styles whose Locked value has not been explicitly set. With allowUserFormat
        /// true, nothing changes. Otherwise the styles are unlocked when editing is allowed and
        /// locked when it is not. With point true, only the header, footer and corner styles
        /// change, and the default and filter bar styles are left alone.
        /// </summary>
        internal void SetStylesLocked(bool allowUserFormat, bool allowUserEdit, bool point = false)
        {
            if (allowUserEdit)
            {
                if (!allowUserFormat)
                {
                    if (!ColumnHeader.DefaultStyle.IsLockedSet()) ColumnHeader.DefaultStyle.Locked = false;
                    if (!ColumnFooter.DefaultStyle.IsLockedSet()) ColumnFooter.DefaultStyle.Locked = false;
                    if (!RowHeader.DefaultStyle.IsLockedSet()) RowHeader.DefaultStyle.Locked = false;
                    if (!SheetCornerStyle2.IsLockedSet()) SheetCornerStyle2.Locked = false;
                    if (!ColumnFooterSheetCornerStyle2.IsLockedSet()) ColumnFooterSheetCornerStyle2.Locked = false;
                    if (!point)
                    {
                        if (!DefaultStyle.IsLockedSet()) DefaultStyle.Locked = false;
                        if (!FilterBarHeaderStyle2.IsLockedSet()) FilterBarHeaderStyle2.Locked = false;
                        // The filter bar's default style may be null and is then skipped.
                        if (FilterBar.DefaultStyle != null && !FilterBar.DefaultStyle.IsLockedSet()) FilterBar.DefaultStyle.Locked = false;
                    }
                }
            }
            else
            {
                if (!allowUserFormat)
                {
                    if (!ColumnHeader.DefaultStyle.IsLockedSet()) ColumnHeader.DefaultStyle.Locked = true;
                    if (!ColumnFooter.DefaultStyle.IsLockedSet()) ColumnFooter.DefaultStyle.Locked = true;
                    if (!RowHeader.DefaultStyle.IsLockedSet()) RowHeader.DefaultStyle.Locked = true;
                    if (!SheetCornerStyle2.IsLockedSet()) SheetCornerStyle2.Locked = true;
                    if (!ColumnFooterSheetCornerStyle2.IsLockedSet()) ColumnFooterSheetCornerStyle2.Locked = true;
                    if (!point)
                    {
                        if (!DefaultStyle.IsLockedSet()) DefaultStyle.Locked = true;
                        if (!FilterBarHeaderStyle2.IsLockedSet()) FilterBarHeaderStyle2.Locked = true;
                        if (FilterBar.DefaultStyle != null && !FilterBar.DefaultStyle.IsLockedSet()) FilterBar.DefaultStyle.Locked = true;
                    }
                }
            }
        }

        internal void ApplyEditMode(bool excelUIMode, bool allowUserFormat, bool allowUserEdit, int excelOptions = 0x0)
        {
            // Worksheet protection is applied from allowUserEdit unless hasProtectOverride is set.
            if (!hasProtectOverride)
            {
                if (allowUserEdit)
                    ApplyWorksheetProtection(worksheet, true, true);
                else
                    ApplyWorksheetProtection(worksheet, false, true);
            }

            SetStylesLocked(allowUserFormat, allowUserEdit);

            if (excelUIMode)
            {
                // Bit 0x2 of excelOptions keeps the current SelectionPolicy and bit 0x1 keeps the
                // current AutoFilterMode. The default 0 changes both.
                if ((excelOptions & 0x2) == 0x0)
                    SelectionPolicy = FarPoint.Win.Spread.Model.SelectionPolicy.Range;
                if ((excelOptions & 0x1) == 0x0)
                    AutoFilterMode = Spread.AutoFilterMode.FilterGadget;
            }
            else
            {
                if ((excelOptions & 0x2) == 0x0)
                    SelectionPolicy = FarPoint.Win.Spread.Model.SelectionPolicy.MultiRange;

                if ((excelOptions & 0x1) == 0x0)
                    AutoFilterMode = Spread.AutoFilterMode.EnhancedContextMenu;
            }

            // A 1x1 selection at the active cell is added only when editing is allowed, Excel UI
            // mode is off and this sheet has no parent sheet.
            if (allowUserEdit)
            {
                if (!excelUIMode && this.parentSheet == null)
                {
                    this.AddSelection(ActiveRowIndex, ActiveColumnIndex, 1, 1);
                }
            }
        }

        private IRowFilter rowFilter
        {
            get
            {
                // Returns null while the data model reports IsGroup(0), so no row filter applies
                // then. The setter stores the value regardless.
                if (dataModel is IGroupSupport groupSupport && groupSupport.IsGroup(0))
                    return null;

                return rowFilterValue;
            }
            set
            {
                rowFilterValue = value;
            }
        }

        internal ExcelDataHelper ExcelData
        {
            get
            {
                // Created on first read. Assigning null makes the next read create a new helper.
                if (excelData == null)
                    excelData = new ExcelDataHelper(this);

                return excelData;
            }
            set
            {
                excelData = value;
            }
        }

        internal event EventHandler SheetViewEndReset
        {
            // Subscriptions are forwarded to deserializedHandler.
            add { deserializedHandler += value; }
            remove { deserializedHandler -= value; }
        }

        internal Dictionary<int, float> GetCachedColumnWidths()
        {
            // Returns ColumnWidths only when hasRowCache is set. Otherwise it returns a new empty
            // dictionary, so the result is never null.
            if (hasRowCache)
                return ColumnWidths;

            return new Dictionary<int, float>();
        }

        internal event StatusHandler RemovedFromSpread
        {
            // Subscriptions are forwarded to removedFromSpreadHandler.
            add { removedFromSpreadHandler += value; }
            remove { removedFromSpreadHandler -= value; }
        }

        [Category("Appearance")]
        [DefaultValue(false)]
        [FpDescription("SheetView.EnableDiagonalLine")]
        public bool EnableDiagonalLine
        {
            get
            {
                return EnableDiagonalLine2;
            }
            set
            {
                // Only a real change raises the property-changed notification and records the new
                // value through UpdatePropArray.
                if (EnableDiagonalLine2 != value)
                {
                    EnableDiagonalLine2 = value;
                    FirePropertyChanged("EnableDiagonalLine");
                    UpdatePropArray("EnableDiagonalLine", EnableDiagonalLine);
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SheetCorner SheetCorner
        {
            get
            {
                // Created on first access and bound to this sheet.
                if (sheetCorner == null)
                    sheetCorner = new SheetCorner(this);

                return sheetCorner;
            }
        }

        bool IImportState.Importing
        {
            get
            {
                // The getter reads only the cell data model, and the result is false when that
                // model does not implement IImportState.
                IImportState state = dataModel as IImportState;
                return state != null && state.Importing;
            }
            // The setter pushes the flag to every one of the six models that implements
            // IImportState and skips the others.
            set
            {
                IImportState state = dataModel as IImportState;
                if (state != null)
                    state.Importing = value;

                state = rowHeaderDataModel as IImportState;
                if (state != null)
                    state.Importing = value;

                state = columnHeaderDataModel as IImportState;
                if (state != null)
                    state.Importing = value;

                state = ColumnFooterDataModel2 as IImportState;
                if (state != null)
                    state.Importing = value;

                state = SheetCornerDataModel2 as IImportState;
                if (state != null)
                    state.Importing = value;

                state = spanModel as IImportState;
                if (state != null)
                    state.Importing = value;
            }
        }

        [Category("Appearance")]
        [DefaultValue(GcExcel.SheetViewType.Normal)]
        [FpDescription("SheetView.View")]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public GcExcel.SheetViewType View
        {
            get
            {
                // Reads and writes the worksheet's view type directly. No property-changed
                // notification is raised.
                return ((GcExcel.Worksheet)worksheet).View.Type;
            }
            set
            {
                ((GcExcel.Worksheet)worksheet).View.Type = value;
            }
        }

        [Category("Appearance")]
        [DefaultValue(false)]
        [FpDescription("SheetView.AllowTableCorner")]
        public bool AllowTableCorner
        {
            get
            {
                return this.AllowTableCorner2;
            }
            set
            {
                // Raises the property-changed notification on every assignment, with no equality
                // check.
                this.AllowTableCorner2 = value;
                FirePropertyChanged("AllowTableCorner");
            }
        }

        /// <summary>
        /// Reset to false at the start of ClipboardPasteShape(ShapeClipboardObject). Set to true
        /// only after ClipboardPasted is raised.
        /// </summary>
        private bool shapePasted;
    }
}
