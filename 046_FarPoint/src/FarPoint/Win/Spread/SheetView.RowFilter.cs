using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread
{
    public partial class SheetView : System.ComponentModel.Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, System.Runtime.Serialization.ISerializable, System.Runtime.Serialization.IDeserializationCallback, System.ComponentModel.ISupportInitialize, IFilterSupport, ISerializeDrawing, System.ICloneable, IRangeGroupSupport, System.IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, System.ComponentModel.ICustomTypeDescriptor
    {
        /// <summary>
        /// Adds a shape to the sheet and places it between the specified cells and pixel offsets.
        /// </summary>
        /// <returns>The index of the added shape, or -1 if the shape was not added.</returns>
        public virtual int AddShape(Spread.DrawingSpace.PSShape shape, int fromRow, int fromColumn, int fromRowPixelOffset, int fromColumnPixelOffset, int toRow, int toColumn, int toRowPixelOffset, int toColumnPixelOffset, bool attachedToCell)
        {
            // Every failed precondition returns -1 without changing the shape or the container.
            int index = -1;
            Spread.DrawingSpace.SpreadShapesContainer container = DrawingContainer;
            if (DrawingContainer == null)
                return index;
            if (fromRow < 0 || fromRow > toRow || toRow >= RowCount)
                return index;
            if (fromColumn < 0 || fromColumn > toColumn || toColumn >= ColumnCount)
                return index;
            if (fromRowPixelOffset < 0 || toRowPixelOffset < 0)
                return index;
            // The end must lie strictly after the start: a later row, or the same row with a
            // larger offset, so a shape of zero or negative height is refused.
            if (!(toRow > fromRow || (toRow == fromRow && toRowPixelOffset > fromRowPixelOffset)))
                return index;
            if (fromColumnPixelOffset < 0 || toColumnPixelOffset < 0)
                return index;
            // Same rule across columns: a later column, or the same column with a larger offset.
            if (!(toColumn > fromColumn || (toColumn == fromColumn && toColumnPixelOffset > fromColumnPixelOffset)))
                return index;

            // The shape is reset to the origin before its bounds are computed so its previous
            // position plays no part.
            shape.Top = 0;
            shape.Left = 0;
            CellAnchor anchor = new CellAnchor();
            int left = 0;
            int top = 0;
            int width = 0;
            int height = 0;
            anchor.StartRow = fromRow;
            anchor.StartColumn = fromColumn;
            anchor.EndRow = toRow;
            anchor.EndColumn = toColumn;
            // When attached, the pixel offsets are carried inside the anchor in Order, Index,
            // RowSpanExtra and ColumnSpanExtra, and the container works out the bounds from them.
            if (attachedToCell)
            {
                anchor.Order = fromRowPixelOffset;
                anchor.Index = fromColumnPixelOffset;
                anchor.RowSpanExtra = toRowPixelOffset;
                anchor.ColumnSpanExtra = toColumnPixelOffset;
                top = container.GetCellTop(anchor);
                left = container.GetCellLeft(anchor);
                height = container.GetCellHeight(anchor);
                width = container.GetCellWidth(anchor);
            }
            else
            {
                // When not attached, the anchor only measures the cell block; offsets are applied
                // by hand. Cell block top 100, height 40, from offset 5, to offset 10 gives top
                // 105 and height 100+40+10-105 = 45.
                anchor.Order = 0;
                anchor.Index = 0;
                anchor.RowSpanExtra = 0;
                anchor.ColumnSpanExtra = 0;
                int cellTop = container.GetCellTop(anchor);
                int cellLeft = container.GetCellLeft(anchor);
                int cellBottom = cellTop + container.GetCellHeight(anchor);
                int cellRight = cellLeft + container.GetCellWidth(anchor);
                top = cellTop + fromRowPixelOffset;
                left = cellLeft + fromColumnPixelOffset;
                height = cellBottom + toRowPixelOffset - top;
                width = cellRight + toColumnPixelOffset - left;
            }

            // A shape that moves and sizes with its cells falls back to its own size for any zero
            // dimension instead of being dropped.
            if (attachedToCell && shape.DynamicMove && shape.DynamicSize)
            {
                if (width == 0)
                    width = shape.Width;
                if (height == 0)
                    height = shape.Height;
                shape.SetBounds(left, top, width, height);
            }
            else if (width > 0 && height > 0)
            {
                shape.SetBounds(left, top, width, height);
            }
            else
            {
                shape.SetBounds(left, top, shape.Width, shape.Height);
            }

            // The shape is added before the locator is built so that it exists in the container
            // when registered as anchored.
            index = DrawingContainer.AddShape(shape);

            if (attachedToCell)
            {
                // The locator is keyed by the shape's unique identifier and repeats the anchor
                // fields.
                CellAnchor locator = new CellAnchor(shape.UniqueIdentifier.ToString());
                locator.StartRow = fromRow;
                locator.StartColumn = fromColumn;
                locator.Order = fromRowPixelOffset;
                locator.Index = fromColumnPixelOffset;
                locator.EndRow = toRow;
                locator.EndColumn = toColumn;
                locator.RowSpanExtra = toRowPixelOffset;
                locator.ColumnSpanExtra = toColumnPixelOffset;
                shape.ShapeLocator = locator;
                DrawingContainer.UpdateShapesCollection(shape);
            }
            return index;
        }

        /// <summary>
        /// Gets the shape with the specified name.
        /// </summary>
        /// <param name="name">The name of the shape.</param>
        /// <returns>The shape, or null if there is none.</returns>
        public virtual Spread.DrawingSpace.PSShape GetShape(string name)
        {
            Spread.DrawingSpace.PSShape shape = null;
            if (DrawingContainer != null)
                shape = DrawingContainer.GetShape(name);
            return shape;
        }

        /// <summary>
        /// Gets or sets the container that stores the shapes of this sheet.
        /// </summary>
        [FpDescription("SheetView.DrawingContainer")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public virtual Spread.DrawingSpace.SpreadShapesContainer DrawingContainer
        {
            get { return drawingShapes; }
            set
            {
                // The old container is detached first so that only one container points back to
                // this sheet.
                if (drawingShapes != null)
                    drawingShapes.SheetView = null;
                drawingShapes = value;
                if (drawingShapes != null)
                    drawingShapes.SheetView = this;
            }
        }

        internal bool ShouldSerializeDrawingContainer()
        {
            // Assumes drawingShapes is not null when the designer asks.
            return drawingShapes.ContainedObjects.Count > 0;
        }

        /// <summary>
        /// Gets or sets the notes container containing the notes to be displayed.
        /// </summary>
        /// <value>The notes container containing the notes to be displayed.</value>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [FpDescription("SheetView.NotesContainer")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Spread.DrawingSpace.SpreadNotesContainer NotesContainer
        {
            get { return notesContainer; }
            set
            {
                this.notesContainer = value;

            }
        }

        internal bool ShouldSerializeNotesContainer()
        {
            if (notesContainer == null)
                return false;
            return notesContainer.ContainedObjects.Count > 0;
        }

        /// <summary>
        /// Sets the bounds of the note at the specified position.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        /// <param name="x">x.</param>
        /// <param name="y">y.</param>
        /// <param name="width">Width.</param>
        /// <param name="height">Height.</param>
        public void SetNoteBounds(int row, int column, int x, int y, int width, int height)
        {
            if (notesContainer != null)
            {
                // Notes are stored by model position, so view indexes are mapped first.
                int modelRow = GetModelRowFromViewRow(row);
                int modelColumn = GetModelColumnFromViewColumn(column);

                DrawingSpace.Internal.CellNote note = notesContainer.FindNoteAt(modelRow, modelColumn);
                if (note != null)
                    note.SetBounds(x, y, width, height);
            }
        }

        /// <summary>
        /// Gets the bounds of the note at the specified position.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        /// <returns>Note bounds.</returns>
        public Rectangle GetNoteBounds(int row, int column)
        {
            Rectangle res = Rectangle.Empty;
            if (notesContainer != null)
            {
                int modelRow = GetModelRowFromViewRow(row);
                int modelColumn = GetModelColumnFromViewColumn(column);
                DrawingSpace.Internal.CellNote note = notesContainer.FindNoteAt(modelRow, modelColumn);
                bool anchor = false;
                // Layout direction and scale come from the first view; without views the layout is
                // left to right at scale 1.
                if (spreadViews.Count > 0)
                {
                    anchor = ((SpreadView)spreadViews[0]).IsRightToLeftLayout();
                }

                res = ConvertNoteBounds(
                        note, anchor, spreadViews.Count > 0 ? ((SpreadView)spreadViews[0]).OwnerScaleDimension : 1f
                        );
            }
            return res;
        }

        /// <summary>
        /// Gets the bounds of the note relative to its anchor point.
        /// </summary>
        /// <param name="note">The note.</param>
        /// <param name="rightToLeft">Whether the layout is right to left.</param>
        /// <param name="scale">The scale of the view.</param>
        /// <returns>Note bounds.</returns>
        internal static Rectangle ConvertNoteBounds(DrawingSpace.Internal.CellNote note, bool rightToLeft, float scale)
        {
            Rectangle bounds = Rectangle.Empty;
            if (note != null)
            {
                if (rightToLeft)
                {
                    // Right to left measures from the anchor's x to the note's right edge, and
                    // this branch does not divide by the scale.
                    bounds = new Rectangle(note.AnchorPoint.X - note.Left - note.Width, note.Top - note.AnchorPoint.Y, note.Width, note.Height);
                }
                else
                {
                    // Offsets from the anchor and the size are divided by the scale as given
                    // (1.25 divides by 1.25), and fractions are truncated.
                    bounds = new Rectangle((int)((note.Left - note.AnchorPoint.X) / scale), (int)((note.Top - note.AnchorPoint.Y) / scale), (int)(note.Width / scale), (int)(note.Height / scale));
                }
            }
            return bounds;
        }

        /// <summary>
        /// Sets the filter used to show or hide a row.
        /// </summary>
        /// <param name="column">The column index.</param>
        /// <param name="filterBy">The filter of requested column.</param>
        /// <remarks>
        /// <para>If Value is null, the column is not filtered.</para>
        /// <para>Row filters are applied only after an additional call to InvalidateRowFilter.</para>
        /// <para>You can only set a column filter after setting the AutoFilter value.</para>
        /// <para>Use filterBy to get or set the filter criteria for this column. Default filter will 
        /// compare text value of cell with filterBy value. If text contains filterBy value cell will 
        /// be shown, in other case it will be hidden.
        /// For example, if filterBy="ap", cells with "apples" will be shown,
        /// cells with "bananas" will be hidden.
        /// Additionaly default filter contains two properties MatchCase and CellAddress,
        /// you can set this parameters according to your needs.
        /// It also possible to set custom filter, derived from DefaultFilter class and make your
        /// own filter rules by overriding method DefaultFilter.ShouldFilterOut.
        /// </para>
        /// </remarks>
        /// <seealso cref="InvalidateRowFilter"/>
        /// <seealso cref="AutoFilter"/>
        /// <overloads>
        /// <summary>
        /// Sets the filter used to show or hide a row.
        /// </summary>
        /// </overloads>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SetFilteredColumn(int column, string filterBy)
        {
            SetFilteredColumn(rowFilter, column, filterBy);
        }

        /// <summary>
        /// Sets the filter used to show or hide a row.value by the specifield IRowFilter object.
        /// </summary>
        /// <param name="rowFilter">A Worksheet.IRowFilter that defines a row filter.</param>
        /// <param name="column">The column index.</param>
        /// <param name="filterBy">The filter.</param>
        public void SetFilteredColumn(IRowFilter rowFilter, int column, string filterBy)
        {
            // A null filter makes the call do nothing; the filter is keyed by the model column.
            if (rowFilter == null) return;
            int modelColumn = GetModelColumnFromViewColumn(column);
            rowFilter.SetColumnFilterBy(modelColumn, filterBy);
        }

        /// <summary>
        /// Set filter by column from rowFilter property.
        /// </summary>
        /// <param name="column">The column.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetFilteredColumn(int column)
        {
            ClearColumnFilter(rowFilter, column);
        }

        /// <summary>
        /// Clears the filter of the column in the specified row filter.
        /// </summary>
        /// <param name="rowFilter">The row filter.</param>
        /// <param name="column">The column.</param>
        internal void ClearColumnFilter(IRowFilter rowFilter, int column)
        {
            // Clearing is skipped while the data source is being rebound.
            if (rowFilter == null || isRebindingDataSource)
                return;
            int modelColumn = GetModelColumnFromViewColumn(column);
            rowFilter.SetColumnFilterBy(modelColumn, null);
        }

        /// <summary>
        /// Invalidates the AutoFilter row filter for this sheet used to show or hide rows.
        /// </summary>
        /// <param name="clear">if set to <c>true</c> [clear].</param>
        /// <param name="forceInvalidate">if set to <c>true</c> [force invalidate].</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void InvalidateRowFilter(bool clear, bool forceInvalidate)
        {
            if (rowFilter == null) return;
            // Passing -1 as the column index refers to no single column.
            ApplyAutoFilterChanges((rowFilter as DefaultRowFilter)?.SpreadCommonAutoFilter, clear, forceInvalidate, -1);
        }

        /// <summary>
        /// Invalidates the AutoFilter row filter for this sheet used to show or hide rows.
        /// </summary>
        /// <param name="autoFilter">The auto filter.</param>
        /// <param name="clear">if set to <c>true</c> [clear].</param>
        /// <param name="forceInvalidate">if set to <c>true</c> [force invalidate].</param>
        /// <param name="autoFilterColumnIndex">Index of the auto filter column.</param>
        internal void ApplyAutoFilterChanges(AutoFilterAdapter autoFilter, bool clear, bool forceInvalidate, int autoFilterColumnIndex)
        {
            if (autoFilter == null) return;
            IRowFilter radv = autoFilter.GetExtendData();
            Model.WorksheetStyleModel worksheetStyleModel = styleModel as Model.WorksheetStyleModel;
            // The range's first row is the header row, so filtering starts one row below it.
            int startViewRow = ((GrapeCity.Spreadsheet.AutoFilter)autoFilter).Range.Row + 1;
            int endViewRow = ((GrapeCity.Spreadsheet.AutoFilter)autoFilter).Range.Row2;
            if (startViewRow < 0)
                startViewRow = 0;
            // A negative end row means the range reaches the last row of the sheet.
            if (endViewRow < 0)
                endViewRow = (this.Rows != null ? this.Rows.Count - 1 : -1);

            if (clear)
            {
                bool different = false;
                // Clearing uses the sheet's current row filter; only when it differs from the one
                // attached to the auto filter are the row styles removed row by row.
                if ((object)radv != (object)rowFilter)
                {
                    radv = rowFilter;
                    different = true;
                }
                if ((radv is StyleRowFilter) && (styleModel is FarPoint.Win.Spread.Model.IFilteredRowSupport2) && different)
                {
                    FarPoint.Win.Spread.Model.IFilteredRowSupport2 frs = (FarPoint.Win.Spread.Model.IFilteredRowSupport2)styleModel;
                    // clear all the filtered row styles
                    for (int i = startViewRow; i <= endViewRow; i++)
                        frs.RemoveFilterRowFormats(i);
                }
                else if ((radv is StyleRowFilter) && (styleModel is FarPoint.Win.Spread.Model.IFilteredRowSupport))
                {
                    FarPoint.Win.Spread.Model.IFilteredRowSupport frs = (FarPoint.Win.Spread.Model.IFilteredRowSupport)styleModel;
                    // clear all the filtered row styles
                    frs.ClearFilterRowFormats();
                }
            }
            bool dataChanged = false;

            try
            {
                // dataChanged is set before ApplyFilter, so the hidden rows and styles below are
                // refreshed whenever any filter is applied.
                if (autoFilter != null && autoFilter.IsAnyFilterApplied(-1))
                {
                    dataChanged = true;
                    ((GrapeCity.Spreadsheet.AutoFilter)autoFilter).ApplyFilter();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // The row cache is reset before the hidden-row storage is read and styles are written.
            this.CachedLinearRangeAxisManager.InvalidateCachesFor(true, false);

            if (dataChanged)
            {
                GrapeCity.Spreadsheet.IndexBitmap filteredOutStorage = this.Worksheet.Layout.AutoFilterHiddenStorage;

                if (this.Rows != null)
                {
                    // Child rows of a row that is now hidden are collapsed so they do not show
                    // under it.
                    if (this.ChildRelationCount > 0)
                    {
                        for (int viewRow = startViewRow; viewRow <= endViewRow; viewRow++)
                        {
                            int row = GetModelRowFromViewRow(viewRow);

                            if (filteredOutStorage.Get(row))
                            {
                                if (IsRowExpanded(viewRow))
                                    ExpandRow(viewRow, false);
                            }
                        }
                    }

                    if (radv is StyleRowFilter && styleModel is FarPoint.Win.Spread.Model.IFilteredRowSupport)
                    {
                        StyleRowFilter srf = (StyleRowFilter)radv;
                        // int.MinValue marks a style that is not set; rows whose style is unset
                        // are left unchanged.
                        int inValue = srf.InStyle != null ? ((NamedStyle)srf.InStyle).GetUniqueIndex() : int.MinValue;
                        int outValue = srf.OutStyle != null ? ((NamedStyle)srf.OutStyle).GetUniqueIndex() : int.MinValue;

                        for (int viewRow = startViewRow; viewRow <= endViewRow; viewRow++)
                        {
                            int row = GetModelRowFromViewRow(viewRow);
                            int styleIndex = (filteredOutStorage.Get(row)) ? outValue : inValue;
                            if (styleIndex != int.MinValue)
                            {
                                worksheetStyleModel.SetFilteredRowFormatInternal(row, styleIndex);
                                RaiseSingleRowChanged(viewRow);
                            }
                        }
                    }
                }

                // For a hiding filter the layout is reset once here, and forceInvalidate is
                // cleared so that the reset is not repeated below.
                if (radv is HideRowFilter)
                    foreach (FarPoint.Win.Spread.SpreadView pl in spreadViews)
                    {
                        if (forceInvalidate)
                        {
                            pl.ResetLayout();
                            forceInvalidate = false;
                        }
                    }
            }

            RaiseRowFilterChanged(forceInvalidate);
        }

        internal void RaiseRowFilterChanged(bool forceInvalidate)
        {
            // isNotifying blocks reentry when a handler changes the filter again; the finally
            // block resets it even if a handler throws.
            if (isNotifying) return;
            isNotifying = true;
            try
            {
                if (forceInvalidate)
                {
                    foreach (SpreadView pl in spreadViews)
                        pl.ResetLayout();
                }
                rowFilterChangedHandler?.Invoke(this, EventArgs.Empty);
            }
            finally
            {
                isNotifying = false;
            }
        }

        /// <summary>
        /// Occurs when the row filter has been changed for the line data in the spreadsheet,
        /// for example, after the auto filter button has been clicked.
        /// </summary>
        internal event EventHandler RowFilterChanged
        {
            add { rowFilterChangedHandler += value; }
            remove { rowFilterChangedHandler -= value; }
        }

        /// <summary>
        /// Adds the formatted text of one cell to the sorted drop-down list ar, or bumps its
        /// occurrence count when counts is given; empty text is never added.
        /// </summary>
        private void AddFilterListItem(int row, int column, ArrayList ar, ArrayList counts, FilterListBehavior behavior)
        {
            bool foundValue = false;
            bool foundMatchingValue = false;
            bool treatAsNumber = false;
            bool isNumber = false;
            bool hasEncounteredStoredValue = false;
            double theNumber = 0;

            string text = GetText(row, column); // gets the text as formated by column format
            if (text == null || text.Length == 0)
                return;

            // Without sorting, items keep the order of first appearance and duplicates are
            // dropped; counts is left untouched here.
            if (behavior == FilterListBehavior.SortNoSort)
            {
                if (ar.IndexOf(text) == -1)
                    ar.Add(text);
                return;
            }

            // Text that does not parse as a double is still placed, after all parsed numbers.
            if (behavior == FilterListBehavior.SortNumerically)
            {
                treatAsNumber = true;
                if (double.TryParse(text, out theNumber))
                    isNumber = true;
            }

            // The walk relies on ar already holding every number before every non-number, each
            // group in ascending order; inserting elsewhere would break the ordering later calls
            // depend on.
            for (int i = 0; i < ar.Count; i++)
            {
                // Numeric placement only runs until the first non-number is reached; after that
                // the remaining items are compared as plain strings.
                if (treatAsNumber && !hasEncounteredStoredValue)
                {
                    if (isNumber) // is new value a number?
                    {
                        double theCompNumber = 0;
                        if (double.TryParse((string)ar[i], out theCompNumber))
                        // is the "other" value a number?
                        {
                            // this and other are both numbers
                            // is this < other?
                            if (theNumber < theCompNumber)
                            {
                                ar.Insert(i, text);
                                foundValue = true;
                                break;
                            }
                            // is this = other?
                            else if (theNumber == theCompNumber)
                            {
                                // is this = other (as a string)?
                                if (text.Equals((string)ar[i]) == true)
                                {
                                    foundMatchingValue = true;
                                    break;
                                }
                                // otherwise compare the values
                                // as their string counterparts
                            }
                            // is this > other? 
                            else
                            {
                                // keep going through the list
                                continue;
                            }
                        }
                        else
                        {
                            // values are different.. this must be a number
                            // and the "other" a string
                            ar.Insert(i, text);
                            foundValue = true;
                            break;
                        }
                    }
                    else // the new value is not a number, so skip past the numbers (numbers come before strings)
                    {
                        // A non-number skips past the leading run of numbers, so "10", "2.5",
                        // "abc" keeps numbers first and strings after them.
                        double temp = 0;
                        hasEncounteredStoredValue = true;
                        // if we run out of numbers, then go to the end of the list
                        for (; i < ar.Count && double.TryParse((string)ar[i], out temp); i++) ;
                        // Every stored item was a number, so the new text goes at the end; without
                        // this the string compare below would index past the list.
                        if (i == ar.Count)
                        {
                            ar.Add(text);
                            foundValue = true;
                            break;
                        }
                    }
                }
                // just compare the values as strings
                int j = string.Compare(text, (string)ar[i]);
                if (j == 0)
                {
                    foundMatchingValue = true;
                    // counts runs parallel to ar by index, so any insert or add into ar must be
                    // matched in counts whenever counts is not null.
                    if (counts == null)
                        break;
                    counts[i] = (int)counts[i] + 1;
                    break;
                }
                else if (j < 0)
                {
                    ar.Insert(i, text);
                    foundValue = true;
                    if (counts == null)
                        break;
                    counts.Insert(i, 1);
                    break;
                }
            }

            // add the string value if it wasn't found
            if (foundValue == false && foundMatchingValue == false && text != null && text.Length > 0)
            {
                ar.Add(text);
                if (counts != null)
                {
                    counts.Add(1);
                }
            }
        }

        internal bool HasColumnMapping
        {
            get
            {
                // Mapping exists only when the index storage holds at least one populated entry.
                return ColumnViewIndexes != null && ColumnViewIndexes.PopulatedEnd > 0;
            }
        }

        internal bool HasHorizontalGridLines
        {
            get
            {
                return RowViewIndexes != null && RowViewIndexes.PopulatedEnd > 0;
            }
        }

        /// <summary>
        /// Indicates whether Row or Column indexes are mapped or not.
        /// </summary>
        /// <remarks>For internal use only. Do not use.</remarks>
        [EditorBrowsable(EditorBrowsableState.Never)] 
        public bool IsMappedIndexes() 
        {
            return HasColumnMapping || HasHorizontalGridLines;
        }

        /// <summary>
        /// Gets the list of items shown in the AutoFilter drop-down list of the specified column.
        /// </summary>
        /// <param name="viewColumn">The column whose list of filtered items is requested.</param>
        /// <returns>The list of items, or null if there are none.</returns>
        public ArrayList GetDropDownFilterItems(int viewColumn)
        {
            return GetFilterItems((AutoFilterAdapter)((GrapeCity.Spreadsheet.Worksheet)Worksheet).AutoFilter, viewColumn, false, false);
        }

        /// <summary>
        /// Builds the drop-down items: cell texts from eligible rows, then custom filter items,
        /// then the unfiltered-range entry at the top and blank/non-blank entries at the end.
        /// Returns null when the column has no filters or the list ends up empty.
        /// </summary>
        internal ArrayList GetFilterItems(AutoFilterAdapter autoFilter, int viewColumn, bool onlyVisibleItems, bool excludeBlankItems = false)
        {
            if (autoFilter == null) return null;
            int modelColumn = GetModelColumnFromViewColumn(viewColumn);
            int[] rows = autoFilter.GetRows(modelColumn, false);
            int rowCount = RowCount;
            ArrayList list = new ArrayList();
            ArrayList numbers = null;
            FilterListBehavior filterListBehavior = FilterListBehavior.SortAlphabetically;
            // AutoFilter columns are indexed relative to the filter range, so the model column is
            // offset by Range.Column; a column left of the range gives a negative index.
            GrapeCity.Spreadsheet.AutoFilterColumn flt = ((GrapeCity.Spreadsheet.AutoFilter)autoFilter)[modelColumn - ((GrapeCity.Spreadsheet.AutoFilter)autoFilter).Range.Column];
            object behavior = GrapeCity.Spreadsheet.Win.AutoFilter.AutoFilterExtensions.GetObjectExtendData(flt);
            FilterListBehavior behaviorVal = behavior == null ? FilterListBehavior.Default : ((FilterBehaviorData)behavior).ListBehavior;
            // flt is read before this check, so the lookup above must succeed even for a column
            // that ends up returning null.
            if (flt.FilterCount == 0) return null;

            // The flags are tested in this order, so when several sort flags are set the
            // most-occurrences one wins, then least, then no-sort, then numeric.
            if ((behaviorVal & FilterListBehavior.SortByMostOccurrences) == FilterListBehavior.SortByMostOccurrences)
            {
                filterListBehavior = FilterListBehavior.SortByMostOccurrences;
                numbers = new ArrayList();
            }
            else if ((behaviorVal & FilterListBehavior.SortByLeastOccurrences) == FilterListBehavior.SortByLeastOccurrences)
            {
                filterListBehavior = FilterListBehavior.SortByLeastOccurrences;
                numbers = new ArrayList();
            }
            else if ((behaviorVal & FilterListBehavior.SortNoSort) == FilterListBehavior.SortNoSort)
            {
                filterListBehavior = FilterListBehavior.SortNoSort;
            }
            else if ((behaviorVal & FilterListBehavior.SortNumerically) == FilterListBehavior.SortNumerically)
            {
                filterListBehavior = FilterListBehavior.SortNumerically;
            }
            DefaultRowFilter rf = autoFilter.GetExtendData() as DefaultRowFilter;
            int[] unfilteredRows = rf == null ? null : rf.UnfilteredRows;
            // With the blank-row behavior set, rows above SplitRow and trailing frozen rows are
            // included; otherwise only the scrolling body rows are.
            bool includeBlankRow = (((GrapeCity.Spreadsheet.Worksheet)autoFilter.Parent).Behaviors & GrapeCity.Spreadsheet.Behaviors.IncludeBlankRowInRange) != 0;

            if (!onlyVisibleItems && (behaviorVal & FilterListBehavior.DefaultFilter) == FilterListBehavior.DefaultFilter)
            {
                if (rows != null) 
                  rowCount = rows.Length;
                // When GetRows returns null the loop covers every row up to RowCount, and i itself
                // is the row index.
                for (int i = 0; i < rowCount; i++)
                {
                    int row = i; 
                    if (rows != null) row = rows[i];
                    // if unfilteredRows is null, it means no filter has been applied yet, and thus no need to check
                    // however, if it isn't null, must loop to make sure that currently unfiltered rows are collected because they 
                    // might have been hidden by other columns
                    if (unfilteredRows == null || Array.IndexOf(unfilteredRows, row) == -1)
                    {
                        if (includeBlankRow || (row >= ((GrapeCity.Spreadsheet.Worksheet)worksheet).View.SplitRow && row < RowCount - FrozenTrailingRowCount2))
                        {
                            // Rows inside a collapsed range group are left out so hidden values do
                            // not appear in the list.
                            if (!RangeGroupModel.IsCollapsed(row, true))
                                AddFilterListItem(row, viewColumn, list, numbers, filterListBehavior);
                        }
                    }
                }

                // sort list according to list behavior
                if (filterListBehavior == FilterListBehavior.SortByLeastOccurrences ||
                    filterListBehavior == FilterListBehavior.SortByMostOccurrences)
                {
                    for (int i = 1; i < list.Count; i++)
                    {
                        bool resortAll = false;
                        int j = i - 1;
                        if (filterListBehavior == FilterListBehavior.SortByMostOccurrences)
                        {
                            while (j >= 0 && (int)numbers[j] < (int)numbers[i])
                            {
                                resortAll = true;
                                j--;
                            }
                        }
                        else if (filterListBehavior == FilterListBehavior.SortByLeastOccurrences)
                        {
                            while (j >= 0 && (int)numbers[j] > (int)numbers[i])
                            {
                                resortAll = true;
                                j--;
                            }
                        }
                        if (resortAll)
                        {
                            int t = (int)numbers[i];
                            object o = list[i];
                            numbers.RemoveAt(i);
                            list.RemoveAt(i);
                            // j stops one slot before the target, so it is raised by one before
                            // inserting.
                            j++;
                            numbers.Insert(j, t);
                            list.Insert(j, o);
                        }
                    }
                    // counts are only needed for ordering and are discarded once the list is
                    // sorted.
                    if (numbers != null) 
                      numbers.Clear();
                }
            }

            // Custom filter items are appended after the cell values; those flagged to display at
            // top go to the front instead.
            for (int k = 0; k < flt.FilterCount; k++)
              AddFilterItemText(flt[k], list, modelColumn, rows);

            // The unfiltered-range entry is inserted last at index 0, so it sits above any item
            // placed at the top by AddFilterItemText.
            if (autoFilter.IsColumnFiltered(modelColumn - ((GrapeCity.Spreadsheet.AutoFilter)autoFilter).Range.Column))
            { 
                list.Insert(0, autoFilter.UnfilteredRangeMissingValue);
            }

            //add blank/nonblanks to end of list
            if (!excludeBlankItems)
            {
                if ((behaviorVal & FilterListBehavior.Blank) == FilterListBehavior.Blank)
                {
                    if (HasBlankCells(modelColumn))
                        list.Add(autoFilter.BlanksText);
                }
                if ((behaviorVal & FilterListBehavior.NonBlank) == FilterListBehavior.NonBlank)
                {
                    if (HasNonBlankCells(modelColumn))
                        list.Add(autoFilter.NonBlanksText);
                }
            }

            if (list.Count == 0) return null;
            return list;
        }

        private void AddFilterItemText(GrapeCity.Spreadsheet.Filter filter, ArrayList list, int modelColumn, int[] rows)
        {
            if (!(filter is IFilterItemProvider)) return;
            IFilterItem filterItem = ((IFilterItemProvider)filter).FilterItem;
            // The default filter item has no own drop-down entry; its values come from the cells.
            if (filterItem.GetType() == typeof(DefaultFilterItem)) return;
            if (filterItem.ShowInDropDown(modelColumn, rows))
            {
                // An item flagged for the top is still appended when the list is empty, which
                // gives the same position.
                if ((((BaseFilterItem)filterItem).DisplayAtTopOfList) && list.Count > 0)
                    list.Insert(0, filterItem.DisplayName);
                else
                    list.Add(filterItem.DisplayName);
            }
        }

        bool HasBlankFilterItem(int column)
        {
            FilterColumnDefinition d = rowFilter.GetFilterColumnDefinition(column);
            return (d.ListBehavior & FilterListBehavior.Blank) == FilterListBehavior.Blank && HasBlankCells(column);
        }

        bool HasNonBlankFilterItem(int column)
        {
            FilterColumnDefinition d = rowFilter.GetFilterColumnDefinition(column);
            return (d.ListBehavior & FilterListBehavior.NonBlank) == FilterListBehavior.NonBlank && HasNonBlankCells(column);
        }

        /// <summary>
        /// Determines whether [has column empty item] [the specified column].
        /// </summary>
        /// <param name="column">The column.</param>
        /// <returns>
        ///   <c>true</c> if [has column empty item] [the specified column]; otherwise, <c>false</c>.
        /// </returns>
        bool HasBlankCells(int column)
        {
            if (this.rowFilter == null) return false;
            if (this.Rows == null) return false;
            // Only rows passing the other columns' filters are checked; a null result means every
            // row is checked, by index.
            int[] filteredRows = rowFilter.GetIntersectedFilteredInRows(column);
            int length = rowCollection.Count;
            if (filteredRows != null) length = filteredRows.Length;
            int viewColumn = GetViewColumnFromModelColumn(column);
            for (int i = 0; i < length; i++)
            {
                int row = i;
                if (filteredRows != null)
                    row = filteredRows[i];
                // GetText takes a view column, so the model column is mapped back first.
                string text = GetText(row, viewColumn); // gets the text as formated by column format
                if (text == null || text.Length == 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Determines whether [has non empty item] [the specified column].
        /// </summary>
        /// <param name="column">The column.</param>
        /// <returns>
        ///   <c>true</c> if [has non empty item] [the specified column]; otherwise, <c>false</c>.
        /// </returns>
        bool HasNonBlankCells(int column)
        {
            if (this.rowFilter == null) return false;
            if (this.Rows == null) return false;
            int[] filteredRows = rowFilter.GetIntersectedFilteredInRows(column);
            int length = rowCollection.Count;
            if (filteredRows != null) length = filteredRows.Length;
            int viewColumn = GetViewColumnFromModelColumn(column);
            for (int i = 0; i < length; i++)
            {
                int row = i;
                if (filteredRows != null)
                    row = filteredRows[i];
                string text = GetText(row, viewColumn); // gets the text as formated by column format
                if (text != null && text.Length > 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the row filter of the sheet.
        /// </summary>
        /// <param name="rf">The row filter.</param>
        /// <param name="clearViewsFilter">if set to <c>true</c> [clear filter storage from SpreadView].</param>
        internal void SetRowFilter(IRowFilter rf, bool clearViewsFilter, bool alwaysSetRowFilter = false)
        {
            // The old filter is reset and its row styles cleared before it is detached, so its
            // hidden rows and formats do not outlive it.
            if (this.rowFilter != null)
            {
                rowFilter.ResetFilter(-1);
                InvalidateRowFilter(true, false);
            }

            if (this.rowFilter != null && this.rowFilter is FarPoint.Win.Spread.DefaultRowFilter)
            {
                FarPoint.Win.Spread.DefaultRowFilter df = (FarPoint.Win.Spread.DefaultRowFilter)this.rowFilter;

                df.DetachEventHandlers();

                if (df.SpreadCommonAutoFilter != null)
                {
                    ((DefaultRowFilter)rowFilter).DetachFromSheetView();
                }
            }

            this.rowFilter = rf;

            // A DefaultRowFilter attaches itself through ChangeSheetView; any other filter only
            // gets the back reference.
            if (rf != null)
            {
                DefaultRowFilter df = rf as DefaultRowFilter;
                if (df != null)
                    df.ChangeSheetView(this, clearViewsFilter, alwaysSetRowFilter);
                else
                    rf.SheetView = this;
            }
        }

        /// <summary>
        /// Clears the row filter of this object.
        /// </summary>
        public void ClearRowFilter()
        {
            if (rowFilter != null)
            {
                bool sendAutoFilterChangedEvent = false;
                if (rowFilter is FarPoint.Win.Spread.DefaultRowFilter)
                {
                    FarPoint.Win.Spread.DefaultRowFilter df = rowFilter as FarPoint.Win.Spread.DefaultRowFilter;
                    GrapeCity.Spreadsheet.AutoFilter filter = df.SpreadCommonAutoFilter as GrapeCity.Spreadsheet.AutoFilter;
                    // Deleting the auto filter raises its own change, so the hidden storage is
                    // cleared by hand only when there was none.
                    if (filter != null)
                    {
                        filter.Delete();
                        sendAutoFilterChangedEvent = true;
                    }
                }
                rowFilter = null;

                if (!sendAutoFilterChangedEvent)
                {
                    Worksheet.Layout.AutoFilterHiddenStorage.Clear();
                    // Every row is reported visible again once the hidden storage is cleared.
                    Worksheet.Layout.NotifyRowVisibilityChangedInternal(0, RowCount - 1, true);
                }
                foreach (FarPoint.Win.Spread.SpreadView pl in spreadViews)
                {
                    pl.ResetLayout();
                }
            }
        }

        /// <summary>
        /// Clears the row filter of this object.
        /// </summary>
        /// <param name="column">The column index.</param>
        /// <param name="columnCount">The column count.</param>
        public void ClearRowFilter(int column, int columnCount)
        {
            ClearFilteredColumns(column, columnCount, false);
        }

        internal void ClearFilteredColumns(int column, int columnCount, bool forceClear)
        {
            if (rowFilter != null)
            {
                // forceClear is always true once a row filter exists, so the parameter passed in
                // only matters through this assignment.
                forceClear = true;
                // Column -1 clears every defined column; each pass removes the first definition,
                // so the loop ends when none remain.
                if (column == -1)
                {
                    while (rowFilter.ColumnDefinitions.Count > 0)
                    {
                        ClearFilteredColumns(rowFilter.ColumnDefinitions[0].ColumnIndex, 1, forceClear);
                    }
                    return;
                }

                for (int i = column; i < column + columnCount; i++)
                {
                    ResetFilteredColumn(i);
                    if (rowFilter is DefaultRowFilter)
                        ((DefaultRowFilter)rowFilter).RemoveColumnInternal(i, forceClear);
                    else
                        rowFilter.RemoveColumn(i);

                    // Row -1 marks the whole column for repaint, refreshing its filter indicator.
                    NotifyCellChanged(-1, i);
                }
            }
        }

        /// <summary>
        /// Gets whether the AutoFilter drop-down list box is on for the specified column.
        /// </summary>
        /// <param name="column">The column index.</param>
        /// <returns>True if autofilters on the specified row/column are enabled; false, otherwise.</returns>
        public bool GetColumnAllowFilter(int column)
        {
            // The drop-down is on only for a DefaultRowFilter with indicators shown, a definition
            // for the column, and FirstRowIndex equal to -1.
            return (rowFilter != null &&
                    rowFilter.ShowFilterIndicator &&
                    rowFilter.GetColumnFilterIndexFromColumnIndex(GetModelColumnFromViewColumn(column)) != -1 &&
                    (rowFilter is DefaultRowFilter) &&
                    ((DefaultRowFilter)rowFilter).FirstRowIndex == -1);
        }

        /// <summary>
        /// Gets the AutoFilter index of the specified column.
        /// </summary>
        /// <param name="column">The index of the column.</param>
        /// <returns>Index for the column.</returns>
        public int GetColumnAutoFilterIndex(int column)
        {
            // Outside the column range, or without per-column support, the sheet-wide index is
            // returned.
            int result = autoFilterColumnIndex;

            if (columnAxisModel is FarPoint.Win.Spread.Model.IAutoFilterIndexSupport)
                if (0 <= column && column < this.ColumnCount)
                    result = ((Model.IAutoFilterIndexSupport)columnAxisModel).GetAutoFilterIndex(column);

            return result;
        }

        /// <summary>
        /// Sets the AutoFilter index of the specified column.
        /// </summary>
        /// <param name="column">The index of the column.</param>
        /// <param name="value">Index of column.</param>
        public void SetColumnAutoFilterIndex(int column, int value)
        {
            // Column -1 sets the sheet-wide value and is also passed on to the column model.
            if (column == -1)
            {
                autoFilterColumnIndex = value;
            }
            if (columnAxisModel is FarPoint.Win.Spread.Model.IAutoFilterIndexSupport)
                if ((-1 <= column && column < this.ColumnCount))
                    ((Model.IAutoFilterIndexSupport)columnAxisModel).SetAutoFilterIndex(column, value);
        }

        /// <summary>
        /// Gets the AutoSort index of the specified column.
        /// </summary>
        /// <param name="column">The view index of the column.</param>
        /// <returns>Index for the column.</returns>
        public int GetColumnAutoSortIndex(int column)
        {
            int result = autoSortColumnIndex;

            // Unlike the filter getter, -1 is passed to the column model here.
            if (columnAxisModel is FarPoint.Win.Spread.Model.IAutoSortIndexSupport)
                if (-1 <= column && column < this.ColumnCount)
                    result = ((Model.IAutoSortIndexSupport)columnAxisModel).GetAutoSortIndex(column);

            return result;
        }

        /// <summary>
        /// Sets the AutoSort index of the specified column.
        /// </summary>
        public void SetColumnAutoSortIndex(int column, int value)
        {
            if (column == -1)
            {
                autoSortColumnIndex = value;
            }

            if (columnAxisModel is FarPoint.Win.Spread.Model.IAutoSortIndexSupport)
                if (-1 <= column && column < this.ColumnCount)
                    ((Model.IAutoSortIndexSupport)columnAxisModel).SetAutoSortIndex(column, value);
        }

        internal void NotifySheetRowsChanged(int row, int column, int rowSpan, int colSpan)
        {
            foreach (FarPoint.Win.Spread.SpreadView pl in spreadViews)
            {
                if (pl.GetSheetView() == this)
                    pl.HandleActiveRangeChanged(row, column, rowSpan, colSpan);
            }

        }

        internal void NotifyVisualChanged(int row, int column, int rowSpan, int columnSpan)
        {
            RalraNo spread = this.RalraNo;

            // Visual changes reach the calculation engine only when the enhanced shape engine is
            // on.
            if (spread != null && spread.Features.EnhancedShapeEngine)
            {
                var calcEngine = spread.AsWorkbook().WorkbookSet.CalculationEngine;
                calcEngine.NotifyVisualChanged((GrapeCity.Spreadsheet.IWorksheet)worksheet, row, column, rowSpan, columnSpan);
            }
        }

        /// <summary>
        /// Automatically filters the specified column using the specified string and item index.
        /// </summary>
        /// <param name="column">The index of the column to use.</param>
        /// <param name="filterString">The filter string.</param>
        /// <param name="filterItemIndex">Index of the filter item.</param>
        public void AutoFilterColumn(int column, string filterString, int filterItemIndex)
        {
            ApplyAutoFilter(column, filterString, filterItemIndex, false);
        }

        internal void ApplyAutoFilter(int column, string filterString, int filterItemIndex, bool forceFilter)
        {
            // The trailing arguments are fixed defaults; forceFilter is the only one callers
            // choose.
            FilterColumn((AutoFilterAdapter)((GrapeCity.Spreadsheet.Worksheet)Worksheet).AutoFilter, column, filterString, filterItemIndex, forceFilter, false, false, -1, false);
        }
    }
}
