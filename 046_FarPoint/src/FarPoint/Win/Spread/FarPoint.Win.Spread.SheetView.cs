/*
 * Manages a sheet's sparklines and the models behind its headers, footer and styles, and measures
 * the row header's automatic width. The sparkline methods take references or CellRange arrays.
 * When SparklineContainer is a DefaultSparklineContainer they hand the work to the worksheet's
 * range SparklineGroups API. Otherwise they move ISparkline items between ExcelSparklineGroup
 * objects directly, and GetSparklinesInRange serves as the shared step that detaches sparklines
 * from their groups. The span and style model setters keep each private field and its
 * documentModels counterpart pointing at the same instance, then raise a property change.
 * OnStyleModelChanged turns style model events into repaints of rows, columns, cells or the whole
 * sheet, and GetRowHeaderAutoWidth measures visible rows through GetRowHeaderWidthForRow until it
 * reaches a width cap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
public partial class SheetView : System.ComponentModel.Component,
    ISerializeSupport,
    ISerializeSettings,
    ISerializeStyles,
    ISerializeData,
    ISerializePresentation2,
    ISerializePresentation,
    ISerializable,
    IDeserializationCallback,
    ISupportInitialize,
    IFilterSupport,
    ISerializeDrawing,
    ICloneable,
    IRangeGroupSupport,
    IDisposable,
    ISerializeSupport3,
    ISerializeStyles2
    , IImportState
    , ICustomTypeDescriptor
{
        #region sparkline

        /// <summary>
        /// Adds a Sparkline.
        /// </summary>
        /// <param name="dataRef">Specifies the data range of Sparkline as string.</param>
        /// <param name="locationRef">Specifies the location to add as string.</param>
        /// <param name="type">The Type of Sparkline(Line, Column, Winloss).</param>
        /// <param name="setting">The setting of sparkline</param>
        /// <returns>The group of Sparkline.</returns>
        public ExcelSparklineGroup AddSparkline(string dataRef, string locationRef, SparklineType type, ExcelSparklineSetting setting)
        {
            // Support is checked before any reference is parsed, so an unsupported sheet fails
            // before it has any side effect.
            ValidateSparklineSupport(true);
            // The owning spread lets the parser resolve references to other sheets, while this
            // sheet gives unqualified references their context; selfreference is filled by each
            // parse, so only the data parse's value reaches CreateSparklineGroup.
            RalraNo owner = GetFirstOwnerSpread();
            bool selfreference = false;
            var segments = FormulaSegmentParser.Parse(locationRef, owner, this, out selfreference);
            var segsData = FormulaSegmentParser.Parse(dataRef, owner, this, out selfreference);

            // The data reference may point to any sheet, but every segment must be a cell range; a
            // name or any other segment kind is rejected with the InvalidFormula message.
            SheetCellRange[] srData = new SheetCellRange[segsData.Count];
            SheetCellRange[] srLoc = new SheetCellRange[segments.Count];
            for (int i = 0; i < segsData.Count; i++)
            {
                if (!(segsData[i] is SheetCellRange))
                    throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("Sparkline.InvalidFormula"));
                else
                    srData[i] = (SheetCellRange)segsData[i];
            }

            // Location segments must also be cell ranges and, unlike the data, must lie on this
            // sheet, because the sparklines are drawn in this sheet's cells.
            for (int i = 0; i < segments.Count; i++)
            {
                if (!(segments[i] is SheetCellRange) || ((SheetCellRange)segments[i]).SheetView != this)
                    throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("Sparkline.InvalidFormula"));
                else
                    srLoc[i] = (SheetCellRange)segments[i];
            }

            // The per-segment checks run first, so a multi-area reference such as two
            // comma-separated ranges passes them and is rejected only here; the data and the
            // location must each be a single range.
            if (segsData.Count != 1 || segments.Count != 1)
                throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("Sparkline.InvalidFormula"));

            // The as casts show CellRangeSegmentData is a reference type, so later edits through
            // data change the parsed segment itself.
            CellRangeSegmentData data = segsData[0] as CellRangeSegmentData;
            CellRangeSegmentData location = srLoc[0] as CellRangeSegmentData;

            #region R1C1 fix
            // In R1C1 style the segment parser's row and column counts for the data are replaced
            // with those of the calc engine's own parse of dataRef, which is done against every
            // sheet whose data model supports names.
            if (ReferenceStyle == ReferenceStyle.R1C1)
            {
                ArrayList sheets = new ArrayList();
                DefaultSheetDataModel model = DataModel as DefaultSheetDataModel;
                if (owner != null)
                {
                    foreach (SheetView sheetview in owner.Sheets)
                    {
                        if (sheetview.DataModel is INameSupport)
                            sheets.Add(sheetview.DataModel);
                    }
                    if (sheets.Count > 0)
                    {
                        // The parse is anchored at row 0 and column 0, so relative offsets stay
                        // unresolved here and are applied against the location below.
                        Parser p = new Parser();
                        p.Source = model;
                        // Parsed as a chart data source: references only.
                        var exp = p.ParseChartDataSource(dataRef, 0, 0, ReferenceStyle == ReferenceStyle.R1C1, null, null, sheets);
                        // A null result means the text is not a usable reference, which is
                        // reported with the same InvalidFormula message as the checks above.
                        if (exp == null)
                            throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("Sparkline.InvalidFormula"));
                        // External and local references carry their own RowCount and ColumnCount;
                        // any other expression kind leaves the segment's counts as the segment
                        // parser set them.
                        if (exp is FarPoint.CalcEngine.ExternalReferenceExpression)
                        {
                            data.RowCount = ((FarPoint.CalcEngine.ExternalReferenceExpression)exp).RowCount;
                            data.ColumnCount = ((FarPoint.CalcEngine.ExternalReferenceExpression)exp).ColumnCount;
                        }
                        else if (exp is FarPoint.CalcEngine.ReferenceExpression)
                        {
                            data.RowCount = ((FarPoint.CalcEngine.ReferenceExpression)exp).RowCount;
                            data.ColumnCount = ((FarPoint.CalcEngine.ReferenceExpression)exp).ColumnCount;
                        }
                    }
                }
            }
            #endregion

            ExcelSparklineGroup currentGroup;

            #region R1C1 fix
            // adjustingFirstSeg is the same object as data, not a copy, so the offsets below
            // change the segment that is passed on.
            CellRangeSegmentData adjustingFirstSeg = data;
            if (ReferenceStyle == ReferenceStyle.R1C1)
            {
                // A relative R1C1 row or column is an offset from the location cell. For example,
                // location row 5 with a relative data row of -2 gives data row 3; absolute parts
                // are left as they are.
                if (data.IsRelativeRow)
                    adjustingFirstSeg.Row = location.Row + data.Row;
                if (data.IsRelativeColumn)
                    adjustingFirstSeg.Column = location.Column + data.Column;
                // The final true argument is passed the same way on both branches; only the data
                // segment differs between them.
                currentGroup = CreateSparklineGroup(adjustingFirstSeg, location, type, setting, true, selfreference);
            }
            else
            #endregion
            {
                currentGroup = CreateSparklineGroup(data, location, type, setting, true, selfreference);
            }
            // The parsed segments are disposed only after CreateSparklineGroup has read them, then
            // both lists are emptied; the returned group is what the caller keeps.
            for (int i = segsData.Count - 1; i >= 0; i--)
            {
                ((CellRangeSegmentData)segsData[i]).Dispose();
            }

            for (int i = segments.Count - 1; i >= 0; i--)
            {
                ((CellRangeSegmentData)segments[i]).Dispose();
            }
            segments.Clear();
            segsData.Clear();
            return currentGroup;
        }

        /// <summary>
        /// Groups the specific Sparkline into group.
        /// </summary>
        /// <param name="location">The locations of Sparkline that are grouped.</param>
        /// <param name="type">The type of Sparkline grouped.</param>
        /// <returns>The group of Sparkline.</returns>
        public ExcelSparklineGroup GroupSparkline(CellRange[] location, SparklineType type)
        {
            // Each found sparkline is first detached from its current group by
            // GetSparklinesInRange, so it moves from its old group to the new one and never sits
            // in both.
            ValidateSparklineSupport(true);
            List<ISparkline> delList = new List<ISparkline>();
            foreach (CellRange area in location)
            {
                delList.AddRange(GetSparklinesInRange(area));
            }
            // With no sparkline, no group is made and null is returned. Any sparkline found,
            // even a single one, is placed in the new group.
            if (delList.Count > 0)
            {
                // The new group starts from default settings with only the requested type set, so
                // the settings of the sparklines' former groups are not carried over.
                ExcelSparklineGroup excelGroup = new ExcelSparklineGroup(new ExcelSparklineSetting(), type);
                foreach (var sp in delList)
                {
                    excelGroup.Add(sp);
                }
                // The group is registered in the container only after all members are added, so it
                // never appears in the container empty.
                SparklineContainer.Add(excelGroup);
                return excelGroup;
            }
            return null;
        }

        /// <summary>
        /// Clears Sparklines at the specific cell.
        /// </summary>
        /// <param name="cellRange">The range to be cleared.</param>
        public void ClearSparklines(CellRange cellRange)
        {
            // With the default container the worksheet clears every sparkline in the range through
            // its range API.
            ValidateSparklineSupport(true);
            if (SparklineContainer is DefaultSparklineContainer)
            {
                GrapeCity.Spreadsheet.Reference rng = cellRange.ToReference();
                Worksheet.Range(new GrapeCity.Spreadsheet.Reference[] { rng }).SparklineGroups.Clear();
                return;
            }
            // With any other container, collecting the range's sparklines detaches each one from
            // its group; the returned list is discarded, which leaves them in no group.
            GetSparklinesInRange(cellRange);
        }

        public void ClearSparklineGroupsInRange(CellRange cellRange)
        {
            // Unlike ClearSparklines, this removes whole groups: any group that has even one
            // sparkline in the range is removed, together with its members outside the range.
            ValidateSparklineSupport(true);
            if (SparklineContainer is DefaultSparklineContainer)
            {
                GrapeCity.Spreadsheet.Reference rng = cellRange.ToReference();
                Worksheet.Range(new GrapeCity.Spreadsheet.Reference[] { rng }).SparklineGroups.ClearGroups();
                return;
            }

            // The loop runs from the last group to the first, so removing a group does not shift
            // the groups that are still to be visited.
            for (int i = sparklineContainer.Count - 1; i >= 0; i--)
            {
                ISparklineGroup group = sparklineContainer[i];
                bool isExist = false;
                foreach (var sp in group)
                {
                    // Each sparkline occupies one cell, so its 1x1 range meets the target exactly
                    // when that cell lies inside it; the first hit is enough to mark the group.
                    CellRange sprange = new CellRange(sp.Row, sp.Column, 1, 1);
                    if (sprange.IntersectWith(cellRange) != null)
                    {
                        isExist = true;
                        break;
                    }
                }
                if (isExist)
                {
                    sparklineContainer.Remove(group);
                }
            }
        }

        /// <summary>
        /// A is the range to scan; -1 in its Row or Column marks a whole-sheet axis.
        /// </summary>
        private List<ISparkline> GetSparklinesInRange(CellRange a)
        {
            ValidateSparklineSupport(true);
            // A -1 start becomes 0 and its count becomes the sheet's full RowCount or ColumnCount.
            // For example, Row -1 and Column 3 with ColumnCount 2 scans every row in columns 3 and
            // 4. A -1 count with a real start also takes the full count.
            int startRow = a.Row != -1 ? a.Row : 0;
            int startCol = a.Column != -1 ? a.Column : 0;
            int rowCount = a.Row == -1 || a.RowCount == -1 ? this.RowCount : a.RowCount;
            int colCount = a.Column == -1 || a.ColumnCount == -1 ? this.ColumnCount : a.ColumnCount;

            List<ISparkline> list = new List<ISparkline>();

            for (int r = startRow; r < startRow + rowCount; r++)
            {
                for (int c = startCol; c < startCol + colCount; c++)
                {
                    // The scan visits every cell of the range one at a time, so its cost grows
                    // with the area even when few cells hold sparklines.
                    Sparkline sp = this.GetSparkline(r, c);
                    if (sp != null)
                    {
                        // The item is detached from its group as it is collected, so calling this
                        // always changes the groups: every caller either regroups the returned
                        // items or leaves them ungrouped.
                        list.Add(sp.Data);
                        sp.Group.Remove(sp.Data);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Groups the specific Sparkline into group.
        /// </summary>
        /// <param name="location">The location of Sparkline that are grouped.</param>
        /// <returns>The group of Sparkline.</returns>
        public ExcelSparklineGroup GroupSparkline(CellRange[] location)
        {
            // The active cell is the anchor, so the selected ranges join the group of the
            // sparkline under the current cell.
            return GroupSparklinesAtCell(location, ActiveRowIndex, ActiveColumnIndex);
        }

        /// <summary>
        /// A holds the ranges to merge, and b and c give the row and column of the anchor cell
        /// whose sparkline's group receives them.
        /// </summary>
        internal ExcelSparklineGroup GroupSparklinesAtCell(CellRange[] a, int b, int c)
        {
            ValidateSparklineSupport(true);
            // With no sparkline at the anchor there is no target group, so nothing changes and
            // null is returned.
            Sparkline sp = this.GetSparkline(b, c);
            if (sp != null)
            {
                if (this.SparklineContainer is DefaultSparklineContainer)
                {
                    var gsrg = CellRange.ToReferences(a);
                    // The worksheet API reports whether grouping succeeded; on failure the method
                    // falls through and returns null instead of a group.
                    if (worksheet.Range(gsrg).SparklineGroups.Group(b, c))
                        return sp.Group as ExcelSparklineGroup;
                }
                else if (sp.Group is ExcelSparklineGroup)
                {
                    // Only an ExcelSparklineGroup can receive the others; an anchor in any other
                    // group kind gets null.
                    var group = (ExcelSparklineGroup)sp.Group;
                    List<ISparkline> delList = new List<ISparkline>();
                    foreach (CellRange area in a)
                    {
                        // Collecting detaches each sparkline, including the anchor itself if it
                        // lies in one of the ranges, so each one is re-added to the anchor's group
                        // only once.
                        delList.AddRange(GetSparklinesInRange(area));
                    }
                    foreach (var sparkline in delList)
                    {
                        group.Add(sparkline);
                    }
                    return group;
                }
            }
            return null;
        }

        public void UngroupSparkline(CellRange location)
        {
            // Each sparkline in the range ends up alone in a new group that copies its former
            // group's settings, so its look stays the same after ungrouping.
            ValidateSparklineSupport(true);
            if (SparklineContainer is DefaultSparklineContainer)
            {
                GrapeCity.Spreadsheet.Reference gsrg = location.ToReference();
                Worksheet.Range(new GrapeCity.Spreadsheet.Reference[] { gsrg }).SparklineGroups.Ungroup();
                return;
            }
            // The loops take Row, Column and their counts as given, so this path has no -1
            // whole-axis handling like GetSparklinesInRange.
            for (int r = location.Row; r < location.Row + location.RowCount; r++)
            {
                for (int c = location.Column; c < location.Column + location.ColumnCount; c++)
                {
                    Sparkline sp = this.GetSparkline(r, c);
                    if (sp != null)
                    {
                        // The sparkline is removed before its group's settings are cloned, and
                        // sp.Group still names the old group when CloneSetting is called.
                        sp.Group.Remove(sp.Data);

                        // create a default
                        var defaultGrp = sp.Group.CloneSetting();
                        // add new sparkline to group.
                        defaultGrp.Add(sp.Data);
                        // Every sparkline found gets its own group, so ungrouping a range with n
                        // sparklines adds n groups to the container.
                        this.SparklineContainer.Add(defaultGrp);
                    }
                }
            }
        }

        public void UngroupSparkline(CellRange[] location)
        {
            ValidateSparklineSupport(true);
            if (SparklineContainer is DefaultSparklineContainer)
            {
                // The default container receives all ranges in a single call, while other
                // containers ungroup one range at a time through the single-range overload.
                var gsrg = CellRange.ToReferences(location);
                Worksheet.Range(gsrg).SparklineGroups.Ungroup();
                return;
            }

            foreach (CellRange area in location)
            {
                UngroupSparkline(area);
            }
        }

        public void UngroupSparkline(string locationRef)
        {
            ValidateSparklineSupport(true);
            bool selfreference = false;
            // Each parsed segment is ungrouped as soon as it is seen, so if a later segment is not
            // a cell range, the exception comes after the earlier ranges have already been
            // ungrouped.
            var segments = FormulaSegmentParser.Parse(locationRef, GetFirstOwnerSpread(), this, out selfreference);
            for (int i = 0, count = segments.Count; i < count; i++)
            {
                var segment = segments[i] as CellRange;
                if (segment != null)
                {
                    this.UngroupSparkline(segment);
                }
                else
                {
                    throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("Sparkline.InvalidFormula"));
                }
            }
        }
        #endregion

        #region model

        /// <summary>
        /// The three span model properties that follow share one rule: the field and its
        /// documentModels counterpart are always set to the same instance before the change is
        /// announced.
        /// </summary>
        internal FarPoint.Win.Spread.Model.ISheetSpanModel RowHeaderSpanModel
        {
            get { return rowHeaderSpanModel; }
            set
            {
                bool issubDefault = false;
                // The checks use exact types, so subclasses of either default model are stored as
                // given; issubDefault is set only when the first check fails, because of
                // short-circuiting. A null value throws at the GetType call.
                if (value.GetType() == typeof(DefaultSheetSpanModel) || (issubDefault = value.GetType() == typeof(SubDefaultSheetSpanModel)))
                {
                    var span = (DefaultSheetSpanModel)value;
                    // A sub-default model that is unattached or already bound to the row header
                    // sheet is attached there and kept as the same instance.
                    if (issubDefault && (span.Sheet == null || span.Sheet == worksheet.RowHeader))
                    {
                        (value as DefaultSheetSpanModel).Attach(worksheet.RowHeader as GrapeCity.Spreadsheet.Worksheet);
                        documentModels.RowHeaderSpanModel2 = rowHeaderSpanModel = value;
                    }
                    else if (!deserializing)
                    {
                        // Outside deserialization, any other default-type model is not kept: its
                        // content is copied into the current sub-default model if there is one, or
                        // into a new one bound to the row header sheet, so the worksheet binding
                        // is preserved.
                        SubDefaultSheetSpanModel newspan;
                        if (rowHeaderSpanModel.GetType() == typeof(SubDefaultSheetSpanModel))
                        {
                            newspan = (SubDefaultSheetSpanModel)this.rowHeaderSpanModel;
                        }
                        else
                        {
                            newspan = new SubDefaultSheetSpanModel(Side.Side2, worksheet.RowHeader as GrapeCity.Spreadsheet.Worksheet);
                        }

                        newspan.CopyFrom(span);
                        documentModels.RowHeaderSpanModel2 = this.rowHeaderSpanModel = newspan;
                    }
                    else
                    {
                        // During deserialization the given model is stored as it is, without
                        // attaching or copying, presumably so it can be bound later.
                        documentModels.RowHeaderSpanModel2 = rowHeaderSpanModel = value;
                    }

                }
                else
                {                    
                    // Model types other than the two defaults are stored directly with no
                    // worksheet binding.
                    documentModels.RowHeaderSpanModel2 = rowHeaderSpanModel = value;
                }
                FirePropertyChanged("RowHeaderSpanModel");
            }
        }

        internal FarPoint.Win.Spread.Model.ISheetSpanModel ColumnHeaderSpanModel
        {
            get { return this.columnHeaderSpanModel; }
            set
            {
                // This follows the same rules as RowHeaderSpanModel, but binds to the column
                // header sheet and creates new sub-default models with Side.Side0.
                bool issubDefault = false;
                if (value.GetType() == typeof(DefaultSheetSpanModel) || (issubDefault = value.GetType() == typeof(SubDefaultSheetSpanModel)))
                {
                    var span = (DefaultSheetSpanModel)value;
                    // A sub-default model bound to the column header sheet, or to no sheet, is
                    // attached and kept; one bound elsewhere is copied instead.
                    if (issubDefault && (span.Sheet == null || span.Sheet == worksheet.ColumnHeader))
                    {
                        (value as DefaultSheetSpanModel).Attach(worksheet.ColumnHeader as GrapeCity.Spreadsheet.Worksheet);
                        documentModels.ColumnHeaderSpanModel2 = columnHeaderSpanModel = value;
                    }
                    else if (!deserializing)
                    {
                        SubDefaultSheetSpanModel newspan;
                        if (this.columnHeaderSpanModel.GetType() == typeof(SubDefaultSheetSpanModel))
                        {
                            newspan = (SubDefaultSheetSpanModel)this.columnHeaderSpanModel;
                        }
                        else
                        {
                            newspan = new SubDefaultSheetSpanModel(Side.Side0, worksheet.ColumnHeader as GrapeCity.Spreadsheet.Worksheet);
                        } 

                        newspan.CopyFrom(span);
                        documentModels.ColumnHeaderSpanModel2 = this.columnHeaderSpanModel = newspan;
                    }
                    else
                    {
                        documentModels.ColumnHeaderSpanModel2 = columnHeaderSpanModel = value;
                    }
                    
                }
                else
                {
                    documentModels.ColumnHeaderSpanModel2 = columnHeaderSpanModel = value;
                }
                FirePropertyChanged("ColumnHeaderSpanModel");
            }
        }

        internal FarPoint.Win.Spread.Model.ISheetSpanModel ColumnFooterSpanModel
        {
            get { return columnFooterSpanModel; }
            set
            {
                // This follows the same rules as the header span models, but binds to the column
                // footer sheet and creates new sub-default models with Side.Side1.
                bool issubDefault = false;
                if (value.GetType() == typeof(DefaultSheetSpanModel) || (issubDefault = value.GetType() == typeof(SubDefaultSheetSpanModel)))
                {
                    var span = (DefaultSheetSpanModel)value;
                    // A sub-default model bound to the footer sheet, or to no sheet, is attached
                    // and kept; otherwise its spans are copied unless deserialization is in
                    // progress.
                    if (issubDefault && (span.Sheet == null || span.Sheet == worksheet.ColumnFooter))
                    {
                        (value as DefaultSheetSpanModel).Attach(worksheet.ColumnFooter as GrapeCity.Spreadsheet.Worksheet);
                        documentModels.ColumnFooterSpanModel2 = columnFooterSpanModel = value;
                    }
                    else if (!deserializing)
                    {
                        SubDefaultSheetSpanModel newspan;
                        if (this.columnFooterSpanModel.GetType() == typeof(SubDefaultSheetSpanModel))
                        {
                            newspan = (SubDefaultSheetSpanModel)this.columnFooterSpanModel;
                        }
                        else
                        {
                            newspan = new SubDefaultSheetSpanModel(Side.Side1, worksheet.ColumnFooter as GrapeCity.Spreadsheet.Worksheet);
                        }

                        newspan.CopyFrom(span);
                        documentModels.ColumnFooterSpanModel2 = this.columnFooterSpanModel = newspan;
                    }
                    else
                    {
                        documentModels.ColumnFooterSpanModel2 = columnFooterSpanModel = value;
                    }
                }
                else
                {
                    documentModels.ColumnFooterSpanModel2 = columnFooterSpanModel = value;
                }
                FirePropertyChanged("ColumnFooterSpanModel");
            }
        }

        #region StyleModel
        /// <summary>
        /// Only ModelUpdated and CellsUpdated events from the main style model cause repaints.
        /// Header, footer, group and corner models react only to whole-model updates, marked by row
        /// and column both -1.
        /// </summary>
        protected void OnStyleModelChanged(object sender, SheetStyleModelEventArgs e)
        {
            // If modified the style in other way that is not changing the reference of the style object,
            //  the control will not get notified. So the modification will not be drawn.
            if (sender == styleModel)
            {
                // A whole-model update repaints the sheet and refreshes every note position when
                // AutoUpdateNotes2 is on.
                if (e.Type == SheetStyleModelEventType.ModelUpdated)
                {

                    this.RaiseChanged();
                    if (this.AutoUpdateNotes2)
                        this.UpdateNotes(-1, -1);
                }
                else if (e.Type == SheetStyleModelEventType.CellsUpdated)
                {
                    // Row and column both -1 mean every cell changed, so the cached sheet style is
                    // dropped before the default style is rebound; otherwise the rebind could read
                    // stale cached values.
                    if (e.Row == -1 && e.Column == -1)
                    {

                        this.worksheet.ClearCachedSheetStyle(false);

                        this.BindDefaultStyle();
                        this.RaiseChanged();
                        if (this.AutoUpdateNotes2)
                            this.UpdateNotes(-1, -1);
                    }
                    else if (e.Column == -1)
                    {
                        // A row-only update (Column -1) is turned into view rows one row at a
                        // time. For example, Row 4 with RowCount 2 repaints the view rows mapped
                        // from model rows 4 and 5.
                        int index;
                        for (index = 0; index < e.RowCount; index++)
                        {
                            RaiseSingleRowChanged(GetViewRowFromModelRow(e.Row + index));
                        }
                    }
                    else if (e.Row == -1)
                    {
                        // A column-only update (Row -1) likewise repaints each affected column
                        // after mapping it from model to view.
                        int index;
                        for (index = 0; index < e.ColumnCount; index++)
                        {
                            RaiseSingleColumnChanged(GetViewColumnFromModelColumn(e.Column + index));
                        }
                    }
                    else if (RowIndexes.Count == 0 && ColumnIndexes.Count == 0)
                    {
                        // When both index lists are empty, the model coordinates are passed on
                        // unchanged as one range notification.
                        this.NotifyCellRangeChanged(e.Row, e.Column, e.RowCount, e.ColumnCount);
                    }
                    else
                    {
                        // Otherwise each cell is mapped on its own, since the view positions of a
                        // model block need not be contiguous.
                        int i, j;
                        for (i = 0; i < e.RowCount; i++)
                        {
                            for (j = 0; j < e.ColumnCount; j++)
                            {
                                NotifyCellChanged(GetViewRowFromModelRow(e.Row + i), GetViewColumnFromModelColumn(e.Column + j));
                            }
                        }
                    }
                }
            }
            else if (sender == rowHeaderStyleModel && e.Type == SheetStyleModelEventType.CellsUpdated && e.Row == -1 && e.Column == -1)
            {
                // Header, footer and corner style models only rebind their base style on
                // whole-model updates; their partial updates are ignored here.
                this.BindRowHeaderStyle();
            }
            else if (sender == columnHeaderStyleModel && e.Type == SheetStyleModelEventType.CellsUpdated && e.Row == -1 && e.Column == -1)
            {
                this.BindColumnHeaderStyle();
            }
            else if (sender == columnFooterStyleModel && e.Type == SheetStyleModelEventType.CellsUpdated && e.Row == -1 && e.Column == -1)
            {
                this.BindColumnFooterStyle();
            }
            else if (sender == GroupInfos2 && e.Type == SheetStyleModelEventType.CellsUpdated && e.Row == -1 && e.Column == -1)
            {
                // A whole-model update to the group style model repaints the entire sheet through
                // the (-1, -1) notification.
                this.NotifyCellChanged(-1, -1);
            }
            else if (sender == styleModel2 && e.Type == SheetStyleModelEventType.CellsUpdated && e.Row == -1 && e.Column == -1)
            {
                this.BindCornerStyle();
            }
        }

        internal float GetRowHeaderWidthForRow(System.Drawing.Graphics g, int row, int RowViewIndex, SpreadView viewport, Appearance je, float nWidth, System.Drawing.Image img, System.Drawing.Image img2, bool isPrinting)
        {
            // The result is the larger of the measured width for one header cell and nWidth, so
            // callers can feed the returned value back in as a running maximum.
            StyleInfo si = new StyleInfo();
            int width = 0;
            float zoomFactor;
            FarPoint.Win.Spread.RalraNo owner = this.RalraNo;
            // This is true when the owner lays out right to left; without an owner it is false.
            bool bLeftToRight = (owner != null) ? owner.RightToLeft == System.Windows.Forms.RightToLeft.Yes : false;

            // RowViewIndex is turned into a model row for the style lookup, and RowViewIndex
            // modulo AltRowCount chooses the alternating row style. Row is passed as the second
            // coordinate and, from GetRowHeaderAutoWidth, receives the start column.
            int modelRow = GetModelRowFromViewRow(RowViewIndex);
            int rowSize = RowAxisModel.GetVisible(modelRow) ? RowAxisModel.GetSize(modelRow) : 0;
            RowHeaderStyleModel.GetCompositeInfo(modelRow, row, RowViewIndex % RowHeaderStyleModel.AltRowCount, si);
            this.ApplyConditionalFormat(modelRow, row, RowHeaderStyleModel, RowHeaderDataModel, si);

            SpreadSkin skin = (owner != null) ? owner.ActiveSkin : null;
            // Padding is zeroed in the style copy before measuring, so the text size comes back
            // without it.
            if (!si.CellPadding.IsEmpty)
            {
                si.CellPadding.All = 0;
            }

            zoomFactor = this.worksheet.ZoomFactor;

            si.GetAppearance(je);

            // Printing measures the cell as merged, and both header buttons are always drawn.
            if (isPrinting)
                je.IsMerged = true;
            je.RightToLeft = bLeftToRight;

            je.DrawPrimaryButton = je.DrawSecondaryButton = true;
            // With no font in the style, the first view's owner supplies both the font and the
            // effective zoom scale; with no views the control default font is used, and the sheet
            // scale is divided by the zoom.
            if (je.Font == null)
            {
                if (spreadViews.Count > 0)
                {
                    je.ScaleDimensionX = ((SpreadView)spreadViews[0]).Owner.EffectiveZoomFactor;
                    je.Font = ((SpreadView)spreadViews[0]).Owner.Font;
                }
                else
                {
                    je.ScaleDimensionX = this.ScaleDimensionX / zoomFactor;
                    je.Font = System.Windows.Forms.Control.DefaultFont;
                }
            }
            else
            {
                je.ScaleDimensionX = this.ScaleDimensionX / zoomFactor;
            }

            // The style's renderer is used first and the skin's column header renderer second;
            // with neither available nothing is measured and nWidth is returned.
            FarPoint.Win.Spread.CellType.IRenderer cellType = si.Renderer;
            if (cellType == null)
                cellType = (skin != null) ? skin.ColumnHeaderRenderer : null;

            if (cellType != null)
            {
                System.Drawing.Size maxMeasure = new Size(int.MaxValue, int.MaxValue);
                System.Drawing.Size s;
                if (cellType is FarPoint.Win.Spread.CellType.ColumnHeaderRenderer)
                {
                    // The button measurement works in device pixels, so the font is scaled up by
                    // the zoom first and the size is later divided back. For example, 120 pixels
                    // at zoom 1.5 with a scale of 1 gives 80 unzoomed pixels.
                    if (zoomFactor != 1f)
                    {
                        je.Font = FontScaler.Scale(je.Font, zoomFactor);
                    }
                    FarPoint.Win.Spread.CellType.ColumnHeaderRenderer chcBase = (FarPoint.Win.Spread.CellType.ColumnHeaderRenderer)cellType;
                    s = FpButton.GetPreferredSize(g, maxMeasure, je.Font, GetRowLabel(RowViewIndex, row), null, FarPoint.Win.ButtonTextAlign.TextLeftPictRight, chcBase.WordWrap, 0, img2, img);
                    s.Width = DoubleMath.CeilingRounded(s.Width / je.ScaleDimensionX);
                    s.Height = DoubleMath.CeilingRounded(s.Height / je.ScaleDimensionX);

                    // The scaled font is created only when the zoom is not 1, so it is disposed
                    // only then; the unscaled appearance font is never disposed here.
                    if (zoomFactor != 1f)
                    {
                        s.Width = DoubleMath.CeilingRounded(s.Width / zoomFactor);
                        je.Font.Dispose();
                    }

                    // When printing, 16 is added to the measured text width.
                    if (isPrinting)
                        s.Width += 16;
                }
                else
                {
                    // Other renderers may change the appearance fonts while measuring, so they are
                    // backed up before the call and restored after it.
                    je.BackupFonts();
                    s = cellType.GetPreferredSize(g, maxMeasure, je, GetRowLabel(RowViewIndex, row), zoomFactor);

                    if (zoomFactor != 1f)
                    {
                        s = new Size((int)System.Math.Ceiling(s.Width / zoomFactor), (int)System.Math.Ceiling(s.Height / zoomFactor));
                    }
                    je.RestoreFonts();
                }
                // GetCellPreferredSize turns the text width into a cell width using the style and
                // the header grid lines; a zero width leaves nWidth as the result.
                if (s.Width > 0)
                {
                    this.GetCellPreferredSize(viewport, bLeftToRight, si, RowHeaderVerticalGridLine, RowHeaderHorizontalGridLine, s.Width, 0, true, out width, out _);
                    return System.Math.Max(width, nWidth);
                }
            }
            return nWidth;
        }

        internal int GetRowHeaderAutoWidth(int start, int firstRowInView, int lastRowInView, int maxWidth, bool isPrinting = false)
        {
            // The skin is dereferenced without a null check, so this expects an owner with an
            // active skin.
            RalraNo owner = this.RalraNo;
            SpreadSkin skin = owner?.ActiveSkin;
            int defaultRowHeaderColumnWidth = skin.DefaultRowHeaderColumnWidth;
            // An empty sheet, or a default width above the cap, returns the smaller of the two
            // without measuring. For example, a default of 40 with a cap of 30 returns 30.
            if (this.RowCount == 0 || defaultRowHeaderColumnWidth > maxWidth)
                return System.Math.Min(defaultRowHeaderColumnWidth, maxWidth);

            int rowHeaderColumnCount = this.RowHeader.ColumnCount - 1;
            // When the header has no data or styles and does not show letters, every label follows
            // one pattern, so only the last visible row is measured.
            if (this.rowHeaderDataModel.IsEmpty() && this.rowHeaderStyleModel.IsEmpty() && HeaderAutoText.Letters != this.RowHeaderAutoText)
                firstRowInView = lastRowInView;

            float headerWidth = 0;
            int end = start;
            StyleInfo si = new StyleInfo();
            FarPoint.Win.Spread.SpreadView root = owner != null ? owner.GetRootWorkbook() : null;
            bool isRighttoLeft = owner != null && owner.RightToLeft == RightToLeft.Yes;

            Appearance appearance = new Appearance();
            Graphics g = null;
            System.Drawing.Image img = null;
            System.Drawing.Image img0 = null;
            // Expand and collapse bitmaps are made only for sheets with child relations, scaled to
            // the sheet without zoom; they are passed in (img0, img) order and disposed after
            // measuring.
            if (this.ChildRelationCount > 0)
            {
                float zoomFactor = this.worksheet.ZoomFactor;
                img = SpreadView.minusBitmaps.GetBitmap(this.ScaleDimensionX / zoomFactor);
                img0 = SpreadView.plusBitmaps.GetBitmap(this.ScaleDimensionX / zoomFactor);
            }

            // A screen graphics context is enough for text measurement; it is released in the
            // finally block even if measuring throws.
            g = Graphics.FromHwnd(System.IntPtr.Zero);
            try
            {
                // This branch runs only with sub-default header data and style models and more
                // than one visible row, and it visits just the rows the enumerator yields for the
                // start column instead of every row.
                if (firstRowInView != lastRowInView && HeaderAutoText.Letters != this.RowHeaderAutoText && this.rowHeaderDataModel is SubDefaultSheetDataModel && this.rowHeaderStyleModel is SubDefaultSheetStyleModel)
                { // Header display modes other than letters
                    var rows = new GrapeCity.Spreadsheet.Win.ColumnEnumerator(this.worksheet.RowHeader, firstRowInView, lastRowInView, start);
                    
                    int currentModelSheetRow = -1;
                    
                    // Covered marks which visible rows have been measured, indexed from
                    // firstRowInView, so the enumerator's row indexes must fall inside the visible
                    // range.
                    bool[] covered = new bool[System.Math.Abs(lastRowInView - firstRowInView + 1)];
                    while (rows.MoveNext())
                    {
                        currentModelSheetRow = rows.RowIndex;
                        // Each measurement is raised to at least the skin default and fed back as
                        // the running maximum; reaching maxWidth caps the result and stops
                        // measuring early.
                        headerWidth = System.Math.Max(defaultRowHeaderColumnWidth, GetRowHeaderWidthForRow(g, start, currentModelSheetRow, root, appearance, headerWidth, img0, img, isPrinting));
                        if (headerWidth >= maxWidth)
                        {
                            headerWidth = maxWidth;
                            break;
                        }

                        covered[currentModelSheetRow - firstRowInView] = true;
                    }

                    // All rows the enumerator skipped share one label pattern, so only the last
                    // skipped row is measured, once, and the loop then stops.
                    if (headerWidth < maxWidth)
                    {
                        // if some rows don't have data, measure the last of them.
                        for (int i = covered.Length - 1; i >= 0; i--)
                        {
                            if (!covered[i])
                            {
                                headerWidth = System.Math.Max(defaultRowHeaderColumnWidth, GetRowHeaderWidthForRow(g, start, i + firstRowInView, root, appearance, headerWidth, img0, img, isPrinting));
                                if (headerWidth >= maxWidth)
                                {
                                    headerWidth = maxWidth;
                                }
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Here every row from firstRowInView to lastRowInView is measured in turn,
                    // keeping the running maximum and stopping at maxWidth.
                    for (int i = firstRowInView; i <= lastRowInView; i++)
                    {
                        headerWidth = System.Math.Max(defaultRowHeaderColumnWidth, GetRowHeaderWidthForRow(g, start, i, root, appearance, headerWidth, img0, img, isPrinting));
                        if (headerWidth >= maxWidth)
                        {
                            headerWidth = maxWidth;
                            break;
                        }
                    }
                }

                if (img != null)
                {
                    img.Dispose();
                }
                if (img0 != null)
                {
                    img0.Dispose();
                }

                // The float width is rounded up, so a fractional pixel never clips the label.
                return (int)System.Math.Ceiling(headerWidth);
            }
            finally
            {
                g.Dispose();
            }
        }

        /// <summary>
        /// Gets or sets the style model.
        /// </summary>
        /// <value>The style model.</value>
        /// <seealso cref="FarPoint.Win.Spread.Model.DefaultSheetStyleModel"/>
        /// <seealso cref="FarPoint.Win.Spread.Model.WorksheetStyleModel"/>
        internal FarPoint.Win.Spread.Model.ISheetStyleModel StyleModel
        {
            get { return styleModel; }
            set
            {
                // If the value is a group style model that is not targeted, skip setting 
                if (value is FarPoint.Win.Spread.Model.GroupStyleModel && ((FarPoint.Win.Spread.Model.GroupStyleModel)value).IsTargetted() == false)
                {
                    // A group style model that is not targeted is ignored entirely: the old model,
                    // its handlers and needMapToRangeGroup all stay as they were.
                    return;
                }
                // needMapToRangeGroup records whether the incoming group model still has to be
                // mapped to range groups.
                needMapToRangeGroup = value is FarPoint.Win.Spread.Model.GroupStyleModel && ((FarPoint.Win.Spread.Model.GroupStyleModel)value).IsMapped() == false ? true : false;

                // The change handler is removed from the current model before any swap, so the old
                // model can no longer trigger repaints; it is re-added to whichever model ends up
                // stored.
                StyleModel.Changed -= new FarPoint.Win.Spread.Model.SheetStyleModelEventHandler(OnStyleModelChanged);

                FarPoint.Win.Spread.Model.GroupStyleModel groupmodel = styleModel as FarPoint.Win.Spread.Model.GroupStyleModel;
                if (groupmodel != null)
                {
                    // The outgoing group model also drops its own internal event links.
                    groupmodel.DettachEvent();
                }

                FarPoint.Win.Spread.Model.WorksheetStyleModel oldStyleModel = styleModel as FarPoint.Win.Spread.Model.WorksheetStyleModel;
                FarPoint.Win.Spread.Model.WorksheetStyleModel newStyleModel = value as FarPoint.Win.Spread.Model.WorksheetStyleModel;
                // Two worksheet models on different worksheets: if the new one has a worksheet,
                // its content is copied into the old instance, which stays in place; if it has
                // none, it is attached to this sheet's worksheet and replaces the old one.
                if (newStyleModel != null && oldStyleModel != null && oldStyleModel.worksheet != newStyleModel.worksheet)
                {
                    if (newStyleModel.worksheet != null)
                        oldStyleModel.CopyFrom(newStyleModel);
                    else
                    {
                        newStyleModel.AttachWorkSheet(this.worksheet, null);
                        this.styleModel = documentModels.StyleModel2 = newStyleModel;
                    }
                }
                else if (oldStyleModel != null && value.GetType() == typeof(FarPoint.Win.Spread.Model.DefaultSheetStyleModel))
                {
                    // A plain default model given to a sheet that holds a worksheet model is
                    // wrapped by the existing model and does not replace it, so the worksheet
                    // binding survives.
                    oldStyleModel.AttachModel(value as FarPoint.Win.Spread.Model.DefaultSheetStyleModel);
                    documentModels.StyleModel2 = styleModel;
                }
                else if (value is FarPoint.Win.Spread.Model.GroupStyleModel)
                {
                    var groupSM = value as FarPoint.Win.Spread.Model.GroupStyleModel;
                    var innerSM = groupSM.Target;
                    // A group model's default inner model is wrapped in a new worksheet model
                    // bound to this worksheet, and a worksheet inner model bound elsewhere is
                    // rebound, so the group always reads through this sheet's worksheet.
                    if (innerSM.GetType() == typeof(FarPoint.Win.Spread.Model.DefaultSheetStyleModel))
                    {
                        var newinnerSM = innerSM as FarPoint.Win.Spread.Model.DefaultSheetStyleModel;
                        var newRangeSM = new FarPoint.Win.Spread.Model.WorksheetStyleModel(this.worksheet, newinnerSM.Parent, newinnerSM.NamedStyles);
                        newRangeSM.AttachModel(newinnerSM);
                        groupSM.Target = newRangeSM;
                    }
                    else if (innerSM is FarPoint.Win.Spread.Model.WorksheetStyleModel)
                    {
                        var tempSM = innerSM as FarPoint.Win.Spread.Model.WorksheetStyleModel;
                        if (tempSM.worksheet != worksheet)
                            tempSM.AttachWorkSheet(worksheet, null);
                    }
                        
                    documentModels.StyleModel2 = styleModel = groupSM;
                }
                else
                {
                    // Every other model is stored as given, including a worksheet model already
                    // bound to this worksheet.
                    styleModel = documentModels.StyleModel2 = value;
                }

                RalraNo owner = this.GetFirstOwnerSpread();
                // With an owner, no Style legacy flag and a worksheet model, the model's parent is
                // left alone; otherwise a parent-supporting model without a parent gets a
                // BuiltInStyleModel as its fallback.
                bool autoRowSize = owner != null && (owner.LegacyBehaviors & LegacyBehaviors.Style) == 0 && styleModel is FarPoint.Win.Spread.Model.WorksheetStyleModel;

                if (!autoRowSize && styleModel is FarPoint.Win.Spread.Model.IParentStyleModelSupport && ((FarPoint.Win.Spread.Model.IParentStyleModelSupport)styleModel).Parent == null)
                {
                    ((FarPoint.Win.Spread.Model.IParentStyleModelSupport)styleModel).Parent = new BuiltInStyleModel();
                }

                if (this.NamedStyles != null && styleModel is FarPoint.Win.Spread.Model.INamedStyleSupport && this.namedStyles != null)
                {
                    // Connects NamedStyles and the style models only if the style model doesn't have own NamedStyles.
                    FarPoint.Win.Spread.Model.INamedStyleSupport nsSupport = (FarPoint.Win.Spread.Model.INamedStyleSupport)styleModel;
                    // A model that already has named styles keeps them; only a null or empty
                    // collection is replaced with the sheet's collection.
                    NamedStyleCollection models = nsSupport.NamedStyles;
                    if (models == null || models.Count == 0)
                        nsSupport.NamedStyles = this.NamedStyles;
                }
                // The default style is bound before the handler is attached, so binding does not
                // set off OnStyleModelChanged for the new model.
                BindDefaultStyle();
                    styleModel.Changed += new FarPoint.Win.Spread.Model.SheetStyleModelEventHandler(OnStyleModelChanged);

                this.RaiseChanged(); // Trigger paint

                FirePropertyChanged("StyleModel");
            }
        }

        #endregion StyleModel

        #endregion model
    }
}
