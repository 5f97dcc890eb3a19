using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public partial class SheetView
    {
        public ExcelSparklineGroup GroupSparkline(CellRange[] location)
        {
            // Uses the active cell as the anchor whose sparkline group receives the sparklines
            // found in location.
            return GetSparklineGroupForRange(location, ActiveRowIndex, ActiveColumnIndex);
        }

        /// <summary>
        /// EnsureSparklineSupport(true) runs before any lookup so sparkline state exists. The
        /// sparkline at row/column is the anchor; if that cell has none, the method returns null
        /// without reading location.
        /// </summary>
        internal ExcelSparklineGroup GetSparklineGroupForRange(CellRange[] location, int row, int column)
        {
            EnsureSparklineSupport(true);
            Sparkline sparkline = GetSparkline(row, column);
            if (sparkline != null)
            {
                // Default container: grouping is handed to the worksheet engine over the
                // references built from location. The anchor's group is returned only when Group
                // reports true, and the `as` cast yields null for a group that is not an
                // ExcelSparklineGroup.
                if (SparklineContainer is DefaultSparklineContainer)
                {
                    GrapeCity.Spreadsheet.Reference[] refs = CellRange.ToReferences(location);
                    if (worksheet.Range(refs).SparklineGroups.Group(row, column))
                    {
                        return sparkline.Group as ExcelSparklineGroup;
                    }
                }
                else
                {
                    // Other containers: the anchor's group must be an ExcelSparklineGroup,
                    // otherwise the method returns null and nothing is moved.
                    ExcelSparklineGroup group = sparkline.Group as ExcelSparklineGroup;
                    if (group != null)
                    {
                        // Sparklines from every range are collected first and added to the group
                        // afterwards, so the ranges are fully scanned before the group changes.
                        // The anchor's own sparkline is included again if it lies inside location.
                        List<ISparkline> ungroupedDatas = new List<ISparkline>();
                        foreach (CellRange loc in location)
                        {
                            ungroupedDatas.AddRange(GetSparklinesInRange(loc));
                        }
                        foreach (ISparkline ungrouped in ungroupedDatas)
                        {
                            group.Add(ungrouped);
                        }
                        return group;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Moves every sparkline in one range into its own new group that carries the settings of
        /// the group it left.
        /// </summary>
        public void UngroupSparkline(CellRange location)
        {
            EnsureSparklineSupport(true);
            if (SparklineContainer is DefaultSparklineContainer)
            {
                GrapeCity.Spreadsheet.Reference reference = location.ToReference();
                // The default container ungroups through a one-reference range on the worksheet
                // engine.
                Worksheet.Range(new GrapeCity.Spreadsheet.Reference[] { reference }).SparklineGroups.Ungroup();
            }
            else
            {
                // Walks the range cell by cell over rows Row to Row+RowCount-1 and columns Column
                // to Column+ColumnCount-1. For example, Row 2 with RowCount 3 visits rows 2, 3 and
                // 4. Cells without a sparkline are skipped.
                for (int r = location.Row; r < location.Row + location.RowCount; r++)
                {
                    for (int c = location.Column; c < location.Column + location.ColumnCount; c++)
                    {
                        Sparkline sparkline = GetSparkline(r, c);
                        if (sparkline != null)
                        {
                            // The data leaves the old group before CloneSetting copies that
                            // group's settings, and the new one-member group is then registered
                            // with the container. Every sparkline found gets a new group, even one
                            // that was already alone in its group.
                            sparkline.Group.Remove(sparkline.Data);
                            ISparklineGroup newGroup = sparkline.Group.CloneSetting();
                            newGroup.Add(sparkline.Data);
                            SparklineContainer.Add(newGroup);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Array form: the default container ungroups all ranges in a single engine call. Otherwise
        /// each range goes through the single-range overload, which calls EnsureSparklineSupport
        /// again.
        /// </summary>
        public void UngroupSparkline(CellRange[] location)
        {
            EnsureSparklineSupport(true);
            if (SparklineContainer is DefaultSparklineContainer)
            {
                GrapeCity.Spreadsheet.Reference[] refs = CellRange.ToReferences(location);
                Worksheet.Range(refs).SparklineGroups.Ungroup();
            }
            else
            {
                foreach (CellRange loc in location)
                {
                    UngroupSparkline(loc);
                }
            }
        }

        /// <summary>
        /// Accepts a reference string, which FormulaSegmentParser splits into segments resolved
        /// against the first owner and this sheet.
        /// </summary>
        public void UngroupSparkline(string locationRef)
        {
            EnsureSparklineSupport(true);
            bool refersToOtherWorksheet = false;
            var locList = FormulaSegmentParser.ExtractSegment(locationRef, GetFirstOwner(), this, out refersToOtherWorksheet);
            // refersToOtherWorksheet is not consulted. Segments are ungrouped in order, and the
            // first segment that is not a CellRange throws ArgumentException after the earlier
            // segments have already been ungrouped.
            for (int c = 0, cnt = locList.Count; c < cnt; c++)
            {
                CellRange range = locList[c] as CellRange;
                if (range != null)
                {
                    UngroupSparkline(range);
                }
                else
                {
                    throw new ArgumentException(SpreadResources.Strings.GetString("Sparkline.InvalidFormula"));
                }
            }
        }

        /// <summary>
        /// Span model for the row header area. The getter returns the field. The setter keeps the
        /// field and documentModels.RowHeaderSpanModel2 on the same instance.
        /// </summary>
        internal ISheetSpanModel RowHeaderSpanModel
        {
            get
            {
                return this.rowHeaderSpanModel;
            }

            set
            {
                bool flag = false;
                // Because || short-circuits, flag is assigned only when the first test fails. It
                // is true for an exact SubDefaultSheetSpanModel and stays false for an exact
                // DefaultSheetSpanModel. Subclasses of either type skip this block and are stored
                // as given.
                if (value.GetType() == typeof(DefaultSheetSpanModel) || (flag = value.GetType() == typeof(SubDefaultSheetSpanModel)))
                {
                    DefaultSheetSpanModel model = (DefaultSheetSpanModel) value;
                    // A SubDefaultSheetSpanModel that has no owner, or is already owned by the row
                    // header sheet, is attached to that sheet and installed as it is.
                    if (flag && (model.OwnerSheet == null || ReferenceEquals(model.OwnerSheet, worksheet.RowHeaderSheet)))
                    {
                        (value as DefaultSheetSpanModel).Attach(worksheet.RowHeaderSheet as GrapeCity.Spreadsheet.Worksheet);
                        this.rowHeaderSpanModel = documentModels.RowHeaderSpanModel2 = value;
                    }
                    else
                    {
                        // Any other case outside freezing copies the value's spans into a
                        // SubDefaultSheetSpanModel bound to the row header sheet. The current
                        // model is reused if it already has that type; otherwise a new one is
                        // created with SelectionMode2.Multiple. The passed instance itself is not
                        // stored.
                        if (!isFreezing)
                        {
                            SubDefaultSheetSpanModel model2;
                            if (this.rowHeaderSpanModel.GetType() == typeof(SubDefaultSheetSpanModel))
                            {
                                model2 = (SubDefaultSheetSpanModel) this.rowHeaderSpanModel;
                            }
                            else
                            {
                                model2 = new SubDefaultSheetSpanModel(SelectionMode2.Multiple, worksheet.RowHeaderSheet as GrapeCity.Spreadsheet.Worksheet);
                            }
                            model2.CopyFrom(model);
                            this.rowHeaderSpanModel = documentModels.RowHeaderSpanModel2 = model2;
                        }
                        else
                        {
                            // While isFreezing is set, the value is stored directly, with no copy
                            // and no attach.
                            this.rowHeaderSpanModel = documentModels.RowHeaderSpanModel2 = value;
                        }
                    }
                }
                else
                {
                    // Span models of any other type are stored unchanged.
                    this.rowHeaderSpanModel = documentModels.RowHeaderSpanModel2 = value;
                }
                // Called on every path, including when the same instance is assigned again.
                this.FirePropertyChanged("RowHeaderSpanModel");
            }
        }

        /// <summary>
        /// Follows the same rules as RowHeaderSpanModel, applied to the column header sheet and
        /// documentModels.ColumnHeaderSpanModel2.
        /// </summary>
        internal ISheetSpanModel ColumnHeaderSpanModel
        {
            get
            {
                return this.columnHeaderSpanModel;
            }

            set
            {
                bool flag = false;
                if (value.GetType() == typeof(DefaultSheetSpanModel) || (flag = value.GetType() == typeof(SubDefaultSheetSpanModel)))
                {
                    DefaultSheetSpanModel model = (DefaultSheetSpanModel) value;
                    if (flag && (model.OwnerSheet == null || ReferenceEquals(model.OwnerSheet, worksheet.ColumnHeaderSheet)))
                    {
                        (value as DefaultSheetSpanModel).Attach(worksheet.ColumnHeaderSheet as GrapeCity.Spreadsheet.Worksheet);
                        this.columnHeaderSpanModel = documentModels.ColumnHeaderSpanModel2 = value;
                    }
                    else
                    {
                        if (!isFreezing)
                        {
                            SubDefaultSheetSpanModel model2;
                            if (this.columnHeaderSpanModel.GetType() == typeof(SubDefaultSheetSpanModel))
                            {
                                model2 = (SubDefaultSheetSpanModel) this.columnHeaderSpanModel;
                            }
                            else
                            {
                                // A newly created column header model uses SelectionMode2.None,
                                // where the row header uses Multiple.
                                model2 = new SubDefaultSheetSpanModel(SelectionMode2.None, worksheet.ColumnHeaderSheet as GrapeCity.Spreadsheet.Worksheet);
                            }
                            model2.CopyFrom(model);
                            this.columnHeaderSpanModel = documentModels.ColumnHeaderSpanModel2 = model2;
                        }
                        else
                        {
                            this.columnHeaderSpanModel = documentModels.ColumnHeaderSpanModel2 = value;
                        }
                    }
                }
                else
                {
                    this.columnHeaderSpanModel = documentModels.ColumnHeaderSpanModel2 = value;
                }
                this.FirePropertyChanged("ColumnHeaderSpanModel");
            }
        }

        /// <summary>
        /// Follows the same rules as RowHeaderSpanModel, applied to the column footer sheet and
        /// documentModels.ColumnFooterSpanModel2.
        /// </summary>
        internal ISheetSpanModel ColumnFooterSpanModel
        {
            get
            {
                return this.columnFooterSpanModel;
            }

            set
            {
                bool flag = false;
                if (value.GetType() == typeof(DefaultSheetSpanModel) || (flag = value.GetType() == typeof(SubDefaultSheetSpanModel)))
                {
                    DefaultSheetSpanModel model = (DefaultSheetSpanModel) value;
                    if (flag && (model.OwnerSheet == null || ReferenceEquals(model.OwnerSheet, worksheet.ColumnFooterSheet)))
                    {
                        (value as DefaultSheetSpanModel).Attach(worksheet.ColumnFooterSheet as GrapeCity.Spreadsheet.Worksheet);
                        this.columnFooterSpanModel = documentModels.ColumnFooterSpanModel2 = value;
                    }
                    else
                    {
                        if (!isFreezing)
                        {
                            SubDefaultSheetSpanModel model2;
                            if (this.columnFooterSpanModel.GetType() == typeof(SubDefaultSheetSpanModel))
                            {
                                model2 = (SubDefaultSheetSpanModel) this.columnFooterSpanModel;
                            }
                            else
                            {
                                // A newly created column footer model uses SelectionMode2.Single.
                                model2 = new SubDefaultSheetSpanModel(SelectionMode2.Single, worksheet.ColumnFooterSheet as GrapeCity.Spreadsheet.Worksheet);
                            }
                            model2.CopyFrom(model);
                            this.columnFooterSpanModel = documentModels.ColumnFooterSpanModel2 = model2;
                        }
                        else
                        {
                            this.columnFooterSpanModel = documentModels.ColumnFooterSpanModel2 = value;
                        }
                    }
                }
                else
                {
                    this.columnFooterSpanModel = documentModels.ColumnFooterSpanModel2 = value;
                }
                this.FirePropertyChanged("ColumnFooterSpanModel");
            }
        }

        /// <summary>
        /// Identifies the sender by reference against each style model the sheet holds. Only the
        /// data-area style model reacts to partial changes; the others act only when the whole
        /// model changed. Events from any other sender are ignored.
        /// </summary>
        protected void OnStyleModelChanged(object sender, SheetStyleModelEventArgs e)
        {
            if (sender == styleModel)
            {
                // ModelUpdated repaints the whole sheet and, when autoUpdateNotes is on, passes
                // (-1, -1) to UpdateNotes.
                if (e.Type == SheetStyleModelEventType.ModelUpdated)
                {
                    FireChanged();
                    if (autoUpdateNotes)
                    {
                        UpdateNotes(-1, -1);
                    }
                }
                else if (e.Type == SheetStyleModelEventType.Changed)
                {
                    // Row and Column of -1 act as wildcards. When both are -1 the sheet default
                    // changed, so the cached sheet style is cleared before RefreshDefaultStyle
                    // reads it again.
                    if (e.Row == -1 && e.Column == -1)
                    {
                        worksheet.ClearCachedSheetStyle(false);
                        RefreshDefaultStyle();
                        FireChanged();
                        if (autoUpdateNotes)
                        {
                            UpdateNotes(-1, -1);
                        }
                    }
                    else if (e.Column == -1)
                    {
                        // Column -1 means whole rows changed. Event indices are model rows and are
                        // mapped to view rows one at a time. For example, Row 4 with RowCount 2
                        // fires for the view rows of model rows 4 and 5.
                        for (int i = 0; i < e.RowCount; ++i)
                        {
                            FireRowChanged(GetViewRowFromModelRow(e.Row + i));
                        }
                    }
                    else if (e.Row == -1)
                    {
                        // Row -1 means whole columns changed; each one is mapped through
                        // GetViewColumnFromModelColumn in the same way.
                        for (int col = 0; col < e.ColumnCount; ++col)
                        {
                            FireColumnChanged(GetViewColumnFromModelColumn(e.Column + col));
                        }
                    }
                    else
                    {
                        // For a block of cells: when rowLayout and columnLayout both have
                        // UsedLength 0, one detail event covers the block using the event's
                        // indices directly. Otherwise each cell is mapped to view coordinates and
                        // fired separately.
                        if (rowLayout.UsedLength == 0 && columnLayout.UsedLength == 0)
                        {
                            FireCellChangedDetail(e.Row, e.Column, e.RowCount, e.ColumnCount);
                        }
                        else
                        {
                            for (int row = 0; row < e.RowCount; ++row)
                            {
                                for (int col = 0; col < e.ColumnCount; ++col)
                                {
                                    FireCellChanged(GetViewRowFromModelRow(e.Row + row), GetViewColumnFromModelColumn(e.Column + col));
                                }
                            }
                        }
                    }
                }
            }
            else if (sender == rowHeaderStyleModel)
            {
                // Header, footer, group and filter style models react only to a Changed event
                // covering the whole model (Row and Column both -1). Cell-level events from them
                // are dropped.
                if ((e.Type == SheetStyleModelEventType.Changed) && e.Row == -1 && e.Column == -1)
                {
                    RefreshRowHeaderStyle();
                }
            }
            else if (sender == columnHeaderStyleModel)
            {
                if ((e.Type == SheetStyleModelEventType.Changed) && e.Row == -1 && e.Column == -1)
                {
                    RefreshColumnHeaderStyle();
                }
            }
            else if (sender == columnFooterStyleModel)
            {
                if ((e.Type == SheetStyleModelEventType.Changed) && e.Row == -1 && e.Column == -1)
                {
                    RefreshColumnFooterStyle();
                }
            }
            else if (sender == groupInfos)
            {
                if ((e.Type == SheetStyleModelEventType.Changed) && e.Row == -1 && e.Column == -1)
                {
                    // A change to groupInfos repaints through FireCellChanged(-1, -1).
                    FireCellChanged(-1, -1);
                }
            }
            else if (sender == FilterStyleModel)
            {
                if ((e.Type == SheetStyleModelEventType.Changed) && e.Row == -1 && e.Column == -1)
                {
                    // A change to the filter style model refreshes the sheet corner style.
                    RefreshSheetCornerStyle();
                }
            }
        }

        /// <summary>
        /// Measures the width one row header cell needs and returns the larger of that and the
        /// width passed in, so repeated calls build a running maximum. Returns width unchanged when
        /// no renderer is found or the measured width is not positive.
        /// </summary>
        internal float MeasureRowHeaderHeight(Graphics g, int viewport, int vIndex, SpreadView skinView, Appearance app, float width, System.Drawing.Image foldPreview, System.Drawing.Image unfoldPreview, bool thumbNail)
        {
            StyleInfo info = new StyleInfo();
            Size preferredCellSize;
            int tempWidth = 0, tempHeight = 0;
            RalraNo owner = this.RalraNo;
            bool rightToLeft = owner != null ? owner.RightToLeft == RightToLeft.Yes : false;
            // vIndex is a view row, but styles are looked up by model row. vIndex modulo
            // AltRowCount is passed as the alternate index; for example, view row 7 with
            // AltRowCount 2 passes 1.
            int mIndex = this.GetModelRowFromViewRow(vIndex);
            int visibleWidth = this.RowAxisModel.GetVisible(mIndex) ? this.RowAxisModel.GetSize(mIndex) : 0;
            this.RowHeaderStyleModel.GetCompositeInfo(mIndex, viewport, vIndex % this.RowHeaderStyleModel.AltRowCount, info);
            this.ApplyConditionalFormat(mIndex, viewport, RowHeaderStyleModel, RowHeaderDataModel, info);
            SpreadSkin skin = owner?.ActiveSkin;

            // Non-empty cell padding is set to zero before the appearance is read, so padding does
            // not widen the result.
            if (!info.CellPadding.IsEmpty)
            {
                info.CellPadding.All = 0;
            }
            // The zoom factor is read once. It scales the font for measuring and also divides the
            // measured size back to unzoomed units.
            float workbookZoom = worksheet.ZoomFactor;
            info.GetAppearance(app);

            if (thumbNail)
            {
                app.ShowSelectionState = true;
            }
            app.RightToLeft = rightToLeft;
            app.DrawPrimaryButton = app.DrawSecondaryButton = true;
            // When the style has no font, the first SpreadView's owner supplies both font and
            // scale. With no views, Control.DefaultFont is used and the scale is ScaleDimensionX
            // divided by zoom; for example, 1.5 at zoom 1.25 gives 1.2.
            if (app.Font == null)
            {
                if (this.spreadViews.Count > 0)
                {
                    app.ScaleDimensionX = ((SpreadView)this.spreadViews[0]).Owner.ScaleFactor;
                    app.Font = ((SpreadView)this.spreadViews[0]).Owner.Font;
                }
                else
                {
                    app.ScaleDimensionX = this.ScaleDimensionX / workbookZoom;
                    app.Font = Control.DefaultFont;
                }
            }
            else
            {
                app.ScaleDimensionX = this.ScaleDimensionX / workbookZoom;
            }

            // The cell's own renderer takes priority, with the skin's ColumnHeaderRenderer as
            // fallback. skin is null when there is no owner.
            IRenderer customRenderer = info.Renderer;
            if (customRenderer == null)
            {
                customRenderer = skin?.ColumnHeaderRenderer;
            }
            if (customRenderer != null)
            {
                // The proposed size is unbounded, so the renderer reports its natural size.
                preferredCellSize = new Size(int.MaxValue, int.MaxValue);
                // ColumnHeaderRenderer path: the label is measured by FpButton with the
                // zoom-scaled font and the renderer's WordWrap setting. Both dimensions are then
                // divided by ScaleDimensionX and rounded up; for example, 90 at scale 1.5 gives
                // 60.
                if (customRenderer is ColumnHeaderRenderer)
                {
                    if (workbookZoom != 1f)
                    {
                        app.Font = FontScaler.Scale(app.Font, workbookZoom);
                    }
                    ColumnHeaderRenderer render = (ColumnHeaderRenderer)customRenderer;
                    preferredCellSize = FpButton.GetPreferredSize(g, preferredCellSize, app.Font,
                            this.GetRowLabel(vIndex, viewport), null,
                            ButtonTextAlign.Default, render.WordWrap, 0, unfoldPreview, foldPreview);
                    preferredCellSize.Width = DoubleMath.CeilToInt(preferredCellSize.Width / app.ScaleDimensionX);
                    preferredCellSize.Height = DoubleMath.CeilToInt(preferredCellSize.Height / app.ScaleDimensionX);

                    // Only the width is divided by zoom here. The font is disposed only in this
                    // case, because only a zoom other than 1 replaced app.Font with a FontScaler
                    // result.
                    if (workbookZoom != 1f)
                    {
                        preferredCellSize.Width = DoubleMath.CeilToInt(preferredCellSize.Width / workbookZoom);
                        app.Font.Dispose();
                    }

                    if (thumbNail)
                    {
                        preferredCellSize.Width += 16;
                    }
                }
                else
                {
                    // Other renderers get DPI scaling on the appearance and receive the zoom
                    // directly. Their result is divided by zoom on both axes, rounded up, and
                    // followed by ResetFonts.
                    app.ApplyDpiScaling();
                    preferredCellSize = customRenderer.GetPreferredSize(g, preferredCellSize, app, this.GetRowLabel(vIndex, viewport), workbookZoom);
                    if (workbookZoom != 1f)
                    {
                        preferredCellSize = new Size((int)Math.Ceiling(preferredCellSize.Width / workbookZoom),
                            (int)Math.Ceiling(preferredCellSize.Height / workbookZoom));
                    }
                    app.ResetFonts();
                }
                // A positive width goes through ComputeGridLineSize to include border and grid
                // extents. The height input is 0 and the height output is not used.
                if (preferredCellSize.Width > 0)
                {
                    this.ComputeGridLineSize(skinView, rightToLeft, info, this.RowHeaderVerticalGridLine, this.RowHeaderHorizontalGridLine, preferredCellSize.Width, 0, true, out tempWidth,
                        out tempHeight);
                    return Math.Max(tempWidth, width);
                }
            }
            return width;
        }

        /// <summary>
        /// Returns the row header width that fits the labels of view rows headerStartRow to
        /// headerEndRow. The result is clamped to maxWidth and kept at least the skin default
        /// unless maxWidth is smaller, then rounded up from the running maximum produced by
        /// MeasureRowHeaderHeight.
        /// </summary>
        internal int GetAutoFitRowHeaderWidth(int viewport, int headerStartRow, int headerEndRow, int maxWidth, bool thumbnail = false)
        {
            RalraNo worksheetView = this.RalraNo;
            SpreadSkin skin = worksheetView?.ActiveSkin;
            int defaultWidth = skin != null ? skin.DefaultRowHeaderColumnWidth : 0;

            // With no rows, or with a default wider than the limit, the smaller of the two is
            // returned; for example, default 40 with maxWidth 30 gives 30.
            if (RowCount == 0 || defaultWidth > maxWidth)
            {
                return Math.Min(defaultWidth, maxWidth);
            }

            int maxCol = this.RowHeader.ColumnCount - 1;
            // With no row header data or style, and auto text other than Letters, the start is
            // moved onto the end so only headerEndRow is measured.
            if (this.rowHeaderModel.IsEmpty() && this.rowHeaderStyleModel.IsEmpty() && HeaderAutoText.Letters != this.RowHeaderAutoText)
            {
                headerStartRow = headerEndRow;
            }

            float width2 = 0;
            StyleInfo info = new StyleInfo();

            SpreadView rootWorkbookView = worksheetView != null ? worksheetView.GetRootWorkbook() : null;
            bool worksheetViewRightToLeft = worksheetView != null ? worksheetView.RightToLeft == RightToLeft.Yes : false;
            Appearance app = new Appearance();

            Graphics graphics = null;
            System.Drawing.Image unfoldPrevImg = null, foldPrevImg = null;
            // Expand and collapse images are loaded only when the sheet has child relations,
            // scaled by ScaleDimensionX over zoom. They are disposed after measuring.
            if (ChildRelationCount > 0)
            {
                float zoomFactor = worksheet.ZoomFactor;
                foldPrevImg = SpreadView.minusBitmaps.GetBitmap(this.ScaleDimensionX / zoomFactor);
                unfoldPrevImg = SpreadView.plusBitmaps.GetBitmap(this.ScaleDimensionX / zoomFactor);
            }
#pragma warning disable
            // A Graphics for the screen, from Graphics.FromHwnd(IntPtr.Zero), is used to measure
            // text and is disposed in the finally block.
            graphics = Graphics.FromHwnd(IntPtr.Zero);
#pragma warning restore
            try
            {
                // Sparse path, used when the range is real, the auto text is not Letters and both
                // models are sub models. An enumerator over the row header worksheet visits rows
                // in the range and marks each visited row in viewRows.
                if (headerStartRow != headerEndRow && HeaderAutoText.Letters != this.RowHeaderAutoText
                    && this.rowHeaderModel is SubDefaultSheetDataModel && this.rowHeaderStyleModel is SubDefaultSheetStyleModel)
                {
                    var viewRowsEnum = new GrapeCity.Spreadsheet.Win.ColumnEnumerator(worksheet.RowHeaderSheet as GrapeCity.Spreadsheet.Worksheet, headerStartRow, headerEndRow, viewport);

                    int tempRow = -1;
                    // One flag per row in the range, indexed by row minus headerStartRow; for
                    // example, rows 10 to 19 give ten flags.
                    bool[] viewRows = new bool[Math.Abs(headerEndRow - headerStartRow + 1)];
                    while (viewRowsEnum.MoveNext())
                    {
                        tempRow = viewRowsEnum.RowIndex;
                        // defaultWidth is applied again on every step, so the running width never
                        // drops below it. Reaching maxWidth clamps the width and ends the scan.
                        width2 = Math.Max(defaultWidth, this.MeasureRowHeaderHeight(graphics, viewport, tempRow, rootWorkbookView, app, width2, unfoldPrevImg, foldPrevImg, thumbnail));
                        if (width2 >= maxWidth)
                        {
                            width2 = maxWidth;
                            break;
                        }
                        viewRows[(tempRow - headerStartRow)] = true;
                    }

                    // If the limit was not reached, the highest row the enumerator skipped is
                    // measured once and the loop stops. Skipped rows below that one are not
                    // measured.
                    if (width2 < maxWidth)
                    {
                        for (int lastViewRow = viewRows.Length - 1; lastViewRow >= 0; lastViewRow--)
                        {
                            if (!viewRows[lastViewRow])
                            {
                                width2 = Math.Max(defaultWidth, this.MeasureRowHeaderHeight(graphics, viewport, lastViewRow + headerStartRow, rootWorkbookView, app, width2, unfoldPrevImg, foldPrevImg, thumbnail));
                                if (width2 >= maxWidth)
                                    width2 = maxWidth;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Dense path: every row from headerStartRow to headerEndRow inclusive is
                    // measured, stopping early once maxWidth is reached.
                    for (int lastViewRow = headerStartRow; lastViewRow <= headerEndRow; lastViewRow++)
                    {
                        width2 = Math.Max(defaultWidth, this.MeasureRowHeaderHeight(graphics, viewport, lastViewRow, rootWorkbookView, app, width2, unfoldPrevImg, foldPrevImg, thumbnail));
                        if (width2 >= maxWidth)
                        {
                            width2 = maxWidth;
                            break;
                        }
                    }
                }

                if (foldPrevImg != null)
                {
                    foldPrevImg.Dispose();
                }

                if (unfoldPrevImg != null)
                {
                    unfoldPrevImg.Dispose();
                }

                // The float maximum is rounded up; for example, 52.3 becomes 53.
                return (int)Math.Ceiling((double)width2);
            }
            finally
            {
                graphics.Dispose();
            }
        }

        /// <summary>
        /// Style model for the data area. The setter unhooks the Changed handler from the old model
        /// and installs the new one in a way chosen by its type. It then sets up the parent and
        /// named styles, hooks the handler to the installed model, refreshes the default style and
        /// raises both notifications.
        /// </summary>
        internal ISheetStyleModel StyleModel
        {
            get
            {
                return this.styleModel;
            }

            set
            {
                // A GroupStyleModel that is not targeted is ignored entirely: no field, handler or
                // event changes.
                if (value is GroupStyleModel && !((GroupStyleModel) value).IsTargetted())
                {
                    return;
                }
                // isSpanValid is true only for a GroupStyleModel that is not mapped.
                this.isSpanValid = value is GroupStyleModel && !((GroupStyleModel) value).IsMapped();
                // The handler is removed before any replacement and later added to whichever model
                // ends up in styleModel, so it is attached to exactly one model at a time.
                this.styleModel.Changed -= new SheetStyleModelEventHandler(this.OnStyleModelChanged);
                GroupStyleModel model = this.styleModel as GroupStyleModel;
                if (model != null)
                {
                    model.DettachEvent();
                }
                WorksheetStyleModel model2 = this.styleModel as WorksheetStyleModel;
                WorksheetStyleModel target = value as WorksheetStyleModel;
                // When both are WorksheetStyleModels on different worksheets: if the new one has a
                // worksheet, its content is copied into the current model, which stays installed,
                // and documentModels.StyleModel2 is left unchanged. If it has no worksheet, it is
                // attached to this worksheet and installed.
                if (target != null && model2 != null && !ReferenceEquals(model2.worksheet, target.worksheet))
                {
                    if (target.worksheet != null)
                    {
                        model2.CopyFrom(target);
                    }
                    else
                    {
                        target.AttachWorkSheet(this.worksheet, null);
                        this.styleModel = this.documentModels.StyleModel2 = target;
                    }
                }
                else if (model2 != null && value.GetType() == typeof(DefaultSheetStyleModel))
                {
                    // A plain DefaultSheetStyleModel is attached inside the existing worksheet
                    // model instead of replacing it, and documentModels.StyleModel2 is pointed at
                    // that existing model.
                    model2.AttachModel(value as DefaultSheetStyleModel);
                    this.documentModels.StyleModel2 = this.styleModel;
                }
                else if (value is GroupStyleModel)
                {
                    // The group model itself is installed, after its target is bound to this
                    // worksheet. A DefaultSheetStyleModel target is wrapped in a new
                    // WorksheetStyleModel that shares its parent and named styles. A
                    // WorksheetStyleModel target on another worksheet is attached here again.
                    GroupStyleModel model4 = value as GroupStyleModel;
                    ISheetStyleModel innerTarget = model4.Target;
                    if (innerTarget.GetType() == typeof(DefaultSheetStyleModel))
                    {
                        DefaultSheetStyleModel model6 = innerTarget as DefaultSheetStyleModel;
                        WorksheetStyleModel model7 = new WorksheetStyleModel(this.worksheet, model6.Parent, model6.NamedStyles);
                        model7.AttachModel(model6);
                        model4.Target = model7;
                    }
                    else if (innerTarget is WorksheetStyleModel)
                    {
                        WorksheetStyleModel model8 = innerTarget as WorksheetStyleModel;
                        if (!ReferenceEquals(model8.worksheet, this.worksheet))
                        {
                            model8.AttachWorkSheet(this.worksheet, null);
                        }
                    }
                    this.styleModel = this.documentModels.StyleModel2 = model4;
                }
                else
                {
                    // Style models of any other type are installed as given.
                    this.styleModel = this.documentModels.StyleModel2 = value;
                }
                RalraNo tableview = this.GetFirstOwner();
                // flag is true only when an owner exists, it does not request legacy style
                // behavior, and the installed model is a WorksheetStyleModel; in that case no
                // parent is added. Otherwise a parent-capable model with no parent gets a new
                // DataAreaStyleModel.
                bool flag = tableview != null && (tableview.LegacyBehaviors & LegacyBehaviors.Style) == 0 && this.styleModel is WorksheetStyleModel;
                if (!flag && this.styleModel is IParentStyleModelSupport && ((IParentStyleModelSupport) this.styleModel).Parent == null)
                {
                    ((IParentStyleModelSupport)this.styleModel).Parent = new DataAreaStyleModel();
                }
                // The sheet's named styles are given to the model only when the model has none of
                // its own (null or empty), so existing named styles on the model are kept.
                if (this.NamedStyles != null && this.styleModel is INamedStyleSupport)
                {
                    if (this.namedStyles != null)
                    {
                        INamedStyleSupport support = (INamedStyleSupport)this.styleModel;
                        NamedStyleCollection namedStyleList = support.NamedStyles;
                        if ((namedStyleList == null) || (namedStyleList.Count == 0))
                        {
                            support.NamedStyles = this.NamedStyles;
                        }
                    }
                }
                this.RefreshDefaultStyle();
                this.styleModel.Changed += new SheetStyleModelEventHandler(this.OnStyleModelChanged);
                this.FireChanged();
                this.FirePropertyChanged("StyleModel");
            }
        }

        /// <summary>
        /// Performs the same parent setup as the StyleModel setter, but without checking legacy
        /// behavior or the model type.
        /// </summary>
        internal void EnsureParentStyleModel()
        {
            if (styleModel is IParentStyleModelSupport && ((IParentStyleModelSupport)styleModel).Parent == null)
            {
                ((IParentStyleModelSupport)styleModel).Parent = new DataAreaStyleModel();
            }
        }

        /// <summary>
        /// Returns the next row after startRow that holds a value, in startCol or, when startCol is
        /// -1, in any column. Returns -1 when there is none, when the sheet is empty, when startCol
        /// is out of range, or when startRow is already at or past the last row.
        /// </summary>
        internal int GetNextDataRow(int startCol, int startRow)
        {
            int attachedRow = -1;
            IOptimizedEnumerationSupport2 dataWithNonEmptyRowAndColumnIndices = dataModel as IOptimizedEnumerationSupport2;
            ISheetDataModel tempDataModel = this.dataModel;
            int rowCount = this.RowCount;
            int colCount = this.ColumnCount;
            if ((rowCount > 0) && (colCount > 0))
            {
                if ((startCol == -1) || ((startCol > -1) && (startCol < colCount)))
                {
                    if (startRow < rowCount - 1)
                    {
                        // Models that index non-empty rows are asked for the next one directly.
                        // With a specific column, rows that are non-empty elsewhere but null in
                        // startCol are skipped by asking again.
                        if (dataWithNonEmptyRowAndColumnIndices != null)
                        {
                            startRow = dataWithNonEmptyRowAndColumnIndices.NextNonEmptyRow(startRow);
                            if (startCol > -1)
                            {
                                while ((startRow != -1) && (tempDataModel.GetValue(startRow, startCol) == null))
                                {
                                    startRow = dataWithNonEmptyRowAndColumnIndices.NextNonEmptyRow(startRow);
                                }
                            }
                        }
                        else
                        {
                            // Fallback scan: a negative start is clamped to -1, so the scan begins
                            // at row 0. For example, startRow 3 checks row 4 first and continues
                            // until a value is found or the row reaches rowCount, which gives -1.
                            if (startRow < 0)
                                startRow = -1;
                            ++startRow;
                            bool blnEmpty = true;
                            do
                            {
                                // With startCol -1, a row counts as non-empty when any of its
                                // columns holds a non-null value.
                                if (startCol == -1)
                                {
                                    for (int col = 0; col < colCount; col++)
                                    {
                                        if (tempDataModel.GetValue(startRow, col) != null)
                                        {
                                            blnEmpty = false;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    blnEmpty = (tempDataModel.GetValue(startRow, startCol) == null);
                                }
                                if (blnEmpty)
                                {
                                    // Empty rows are skipped one at a time. Reaching rowCount
                                    // means no match and gives -1.
                                    ++startRow;
                                    if (startRow == rowCount)
                                    {
                                        startRow = -1;
                                        break;
                                    }
                                }
                            } while (blnEmpty);
                        }
                        attachedRow = startRow;
                    }
                }
            }

            return attachedRow;
        }

        /// <summary>
        /// Returns the first column from startCol to endCol, both inclusive, whose value in row is
        /// not null, or -1. A negative row returns -1 immediately.
        /// </summary>
        internal int GetNextNonEmptyColumnInRow(int startCol, int endCol, int row)
        {
            if (row < 0)
            {
                return -1;
            }
            IOptimizedEnumerationSupport2 nonEmptyColumnAndRowIndices = dataModel as IOptimizedEnumerationSupport2;
            int col = startCol;
            if (nonEmptyColumnAndRowIndices != null)
            {
                // The indexed lookup supplies the next column from startCol, and the result is
                // checked only against endCol; a result beyond endCol becomes -1.
                col = nonEmptyColumnAndRowIndices.NextNonEmptyColumnInRow(row, col);
                if (col > endCol)
                    col = -1;
            }
            else
            {
                col = -1;
                for (int c = startCol; c <= endCol; c++)
                {
                    if (GetValue(row, c) != null)
                    {
                        col = c;
                        break;
                    }
                }
            }

            return col;
        }

        /// <summary>
        /// Returns -1 whenever the data model lacks indexed enumeration support, without scanning,
        /// so FindNonEmptyRowInRange finds nothing on such models.
        /// </summary>
        internal int GetNextNonEmptyRow(int currentRow)
        {
            IOptimizedEnumerationSupport2 enumerationSupport = dataModel as IOptimizedEnumerationSupport2;
            if (enumerationSupport != null)
            {
                return enumerationSupport.NextNonEmptyRow(currentRow);
            }
            return -1;
        }

        /// <summary>
        /// Returns the next non-empty row after the start row that has a value in the given column range, or -1.
        /// </summary>
        internal int FindNonEmptyRowInRange(int startRow, int startCol, int rowCount, int colCount)
        {
            // Steps through non-empty rows after startRow and returns the first one with a value
            // in columns startCol to startCol+colCount, the latter passed as an inclusive end.
            // Gives -1 once a row goes past startRow+rowCount; for example, startRow 5 with
            // rowCount 10 stops after row 15.
            int row = this.GetNextNonEmptyRow(startRow);
            if (row > startRow + rowCount)
                return -1;
            while (row > -1)
            {
                int tempColumn = this.GetNextNonEmptyColumnInRow(startCol, startCol + colCount, row);
                if (tempColumn >= 0)
                    break;
                row = this.GetNextNonEmptyRow(row);
                if (row > startRow + rowCount)
                    return -1;
            }

            return row;
        }

        /// <summary>
        /// Finds the next row after row where column has its own style or a conditional format, or
        /// returns -1. Unlike the data searches, column must be a real column; -1 gives -1.
        /// </summary>
        private int GetNextRowInColumnWithData(int column, int row)
        {
            int attachedRow = -1;
            IOptimizedEnumerationSupport2 stylesWithNonEmptyRowAndColumnIndices = styleModel as IOptimizedEnumerationSupport2;
            IConditionalFormatSupport styleWithConditionalFormatSupport = styleModel as IConditionalFormatSupport;
            ISheetStyleModel tempStyleModel = this.styleModel;
            WorksheetStyleModel tempWSStyleModel = styleModel as WorksheetStyleModel;
            if (column > -1 && RowCount > 0 && ColumnCount > 0 && column < ColumnCount && row < RowCount - 1)
            {
                // A WorksheetStyleModel answers directly for the given column.
                if (tempWSStyleModel != null)
                {
                    row = tempWSStyleModel.NextNonEmptyRowInColumn(column, row);
                }
                else if (stylesWithNonEmptyRowAndColumnIndices != null)
                {
                    // Indexed models yield non-empty rows, which are filtered down to rows with a
                    // direct style in this column or a conditional format on the cell.
                    row = stylesWithNonEmptyRowAndColumnIndices.NextNonEmptyRow(row);
                    while (row != -1 && !HasDirectStyle(row, column))
                    {
                        if (styleWithConditionalFormatSupport != null
                            && styleWithConditionalFormatSupport.GetConditionalFormats(row, column) != null)
                        {
                            break;
                        }
                        row = stylesWithNonEmptyRowAndColumnIndices.NextNonEmptyRow(row);
                    }
                }
                else
                {
                    // Fallback: scans each row from row+1 and stops with -1 on reaching RowCount.
                    if (row < 0)
                        row = -1;
                    ++row;
                    int rowCount = RowCount;
                    while (!HasDirectStyle(row, column))
                    {
                        if (styleWithConditionalFormatSupport != null
                            && styleWithConditionalFormatSupport.GetConditionalFormats(row, column) != null)
                        {
                            break;
                        }
                        ++row;
                        if (row == rowCount)
                        {
                            row = -1;
                            break;
                        }
                    }
                }
                attachedRow = row;
            }

            return attachedRow;
        }

        /// <summary>
        /// Starts from the given extents and replaces both with the skin view's border-adjusted
        /// size only when a view is available. With no view, the inputs pass through unchanged.
        /// </summary>
        private void ComputeGridLineSize(SpreadView skinView, bool rightToLeft, StyleInfo info, GridLine vGrid, GridLine hGrid,
            int startExtentX, int startExtentY, bool isRowHeader, out int extentX, out int extentY)
        {
            extentX = startExtentX;
            extentY = startExtentY;
            if (skinView != null)
            {
                Size preferredSize = skinView.GetBorderAdjustedSize(this, rightToLeft, info.Border, vGrid,
                        hGrid, startExtentX, startExtentY, isRowHeader);
                extentX = preferredSize.Width;
                extentY = preferredSize.Height;
            }
        }

        #region Sizing

        /// <summary> Gets the preferred width of a given column, in pixels. </summary>
        /// <param name="column">column to get the preferred width of</param>
        /// <returns> <see cref="float"/> width of the column </returns>
        public float GetPreferredColumnWidth(int column)
        {
            // Includes headers and spans; excluding word-wrapping cells becomes the default
            // further down the overload chain.
            return GetPreferredColumnWidth(column, false, false);
        }

        /// <summary> Gets the preferred width of a given column, in pixels. </summary>
        /// <param name="column">
        /// column to get the preferred width of.</param>
        /// <param name="ignoreHeaders">
        ///     If true, the headers will not be considered.</param>
        /// <returns>
        ///     The preferred width of the column.</returns>
        public float GetPreferredColumnWidth(int column, bool ignoreHeaders)
        {
            // Passes ignoreSpans false; excludeWordWrap defaults to true in the next overload.
            return GetPreferredColumnWidth(column, ignoreHeaders, false);
        }

        /// <summary> Gets the preferred width of a given column, in pixels. </summary>
        /// <param name="column">column to get the preferred width of.</param>
        /// <param name="ignoreHeaders">whether to ignore the headers.</param>
        /// <param name="ignoreSpans">whether to ignore column spans.</param>
        /// <returns> <see cref="float"/> width of the column </returns>
        public float GetPreferredColumnWidth(int column, bool ignoreHeaders, bool ignoreSpans)
        {
            // excludeWordWrap defaults to true here.
            return GetPreferredColumnWidth(column, ignoreHeaders, ignoreSpans, true);
        }

        /// <summary> Gets the preferred width of a given column, in pixels. </summary>
        /// <param name="column">column to get the preferred width of.</param>
        /// <param name="ignoreHeaders">whether to ignore the headers.</param>
        /// <param name="ignoreSpans">whether to ignore column spans.</param>
        /// <param name="excludeWordWrap">whether to exclude cells that can wrap.</param>
        /// <returns> <see cref="float"/> width of the column </returns>
        public float GetPreferredColumnWidth(int column, bool ignoreHeaders, bool ignoreSpans,
            bool excludeWordWrap)
        {
            // ignoreTable defaults to false.
            return GetPreferredColumnWidth(column, ignoreHeaders, ignoreSpans, excludeWordWrap, false);
        }

        /// <summary> Gets the preferred width of a given column, in pixels. </summary>
        /// <param name="column">column to get the preferred width of.</param>
        /// <param name="ignoreHeaders">whether to ignore the headers.</param>
        /// <param name="ignoreSpans">whether to ignore column spans.</param>
        /// <param name="excludeWordWrap">whether to exclude cells that can wrap.</param>
        /// <param name="ignoreTable">true means that if the model is a sub data model the parent's data must be ignored.</param>
        /// <returns> <see cref="float"/> width of the column </returns>
        public float GetPreferredColumnWidth(int column, bool ignoreHeaders, bool ignoreSpans,
            bool excludeWordWrap, bool ignoreTable)
        {
            // Passes -1 as maximumCellHeight to the internal measurement.
            return GetPreferredColumnWidthInternal(column, ignoreHeaders, ignoreSpans, excludeWordWrap, ignoreTable, -1);
        }

        internal float GetPreferredColumnWidthInternal(int column, bool ignoreHeaders, bool ignoreSpans,
            bool excludeWordWrap, bool ignoreTable, int maximumCellHeight)
        {
            // Starts from IncludeAll and ORs in one exclusion flag for each true argument. For
            // example, ignoreHeaders and excludeWordWrap give IncludeAll | ExcludeHeaders |
            // ExcludeWordWrap.
            PreferredSizeColumnOptions options = PreferredSizeColumnOptions.IncludeAll;
            if (ignoreHeaders)
            {
                options |= PreferredSizeColumnOptions.ExcludeHeaders;
            }
            if (ignoreSpans)
            {
                options |= PreferredSizeColumnOptions.ExcludeSpans;
            }
            if (excludeWordWrap)
            {
                options |= PreferredSizeColumnOptions.ExcludeWordWrap;
            }

            return GetPreferredColumnWidthWithOptions(column, options, ignoreTable, maximumCellHeight);
        }

        /// <summary> Gets the preferred width of a given column, in pixels. </summary>
        /// <param name="column">column to get the preferred width of.</param>
        /// <param name="flags">options that decide which cells are measured.</param>
        /// <returns> <see cref="float"/> width of the column </returns>
        public float GetPreferredColumnWidth(int column, PreferredSizeColumnOptions flags)
        {
            // The flags overload uses ignoreTable false and maximumCellHeight -1.
            return GetPreferredColumnWidthWithOptions(column, flags, false, -1);
        }

        internal float GetPreferredColumnWidthWithOptions(int column, PreferredSizeColumnOptions flags,
            bool ignoreTable, int maximumCellHeight)
        {
            // Every option path ends here. MeasurePreferredColumnWidth receives two -1 arguments
            // ahead of the column, followed by the flags and limits unchanged.
            return MeasurePreferredColumnWidth(-1, -1, column, flags, ignoreTable, maximumCellHeight);
        }

        #endregion Sizing
    }
}
