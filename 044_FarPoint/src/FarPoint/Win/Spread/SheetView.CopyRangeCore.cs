/*
 * Copies a block of cells, whole columns or whole rows from one place in the sheet to another.
 * Modifier flags choose which parts move: values, styles, spans, axis settings, and column filter
 * and sort options. After checking and clamping the indices, it takes one of three branches,
 * depending on whether the source is whole columns, whole rows or a cell block. Each branch first
 * tries bulk copies through the worksheet API and range-aware models, setting a success flag per
 * part. It then falls back to per-index and finally per-cell copying for any requested part still
 * not done. Views repaint the target area when the work finishes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using CellRange = FarPoint.Win.Spread.Model.CellRange;
using Exception = System.Exception;

namespace FarPoint.Win.Spread
{
	public partial class SheetView : System.ComponentModel.Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, System.Runtime.Serialization.ISerializable, System.Runtime.Serialization.IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor
	{
		/// <summary>
		/// Copies rowCount by columnCount cells from (fromRow, fromColumn) to (toRow, toColumn); a
		/// -1 row or column index means whole columns or whole rows. The fallback loops treat the
		/// indices as view positions and map each one to a model index. Shift selects data, Control
		/// styles, Alt spans and Meta axis settings. Super selects the column AllowAutoFilter
		/// setting and Hyper the column sort settings. Reserved1 and Reserved2 add worksheet
		/// options. valuesOnly narrows what moves, and includeColumnOptions adds
		/// ColumnManipulationOption to the API options.
		/// </summary>
		internal void CopyRange2(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, ModifierFlags flags, bool valuesOnly, bool reserved, out Dictionary<string, DependencyNameHelper> dependencyNames, out Dictionary<string, ITableRange> sourceTables, out Dictionary<string, ITableRange> targetTables, bool includeColumnOptions = false)
		{
			// Per-part completion flags. A flag is set once some stage has handled that part, so
			// later and slower stages skip it, and the done checks use the flags to tell whether
			// more work remains. copied holds the outcome of the most recent worksheet API or
			// CopyInternal call.
			bool copied = false;
			bool dataCopied = false;
			bool columnHeaderCopied = false;
			bool rowHeaderCopied = false;
			bool columnHeaderStyleCopied = false;
			bool filterBarCopied = false;
			bool columnHeaderSpanCopied = false;
			bool columnFooterCopied = false;
			bool columnFooterStyleCopied = false;
			bool columnFooterSpanCopied = false;
			bool columnAxisCopied = false;
			bool rowHeaderStyleCopied = false;
			bool rowHeaderSpanCopied = false;
			bool rowAxisCopied = false;
			bool styleCopied = false;
			bool spanCopied = false;
			bool sparklinesCopied = false;
			// The view-index cursors walk source and target together, one step each, and every
			// pass maps them to model indices before touching a model. Copies therefore follow the
			// order the user sees, not storage order.
			int fromModelRow, fromModelColumn, toModelRow, toModelColumn, row, column, toViewRow, toViewColumn;
			// Start, end and step for the direction-aware loops; they are set only when a fallback
			// stage is reached.
			int rowStart, toRowStart, rowEnd, rowStep, columnStart, toColumnStart, columnEnd, columnStep;
			CellRange span;
			IEditor editor;
			// A single scratch StyleInfo is reused for every style read, style write and editor
			// lookup. Its contents only matter between a Get call and the following Set call or
			// Editor read.
			StyleInfo info = new StyleInfo();

			// The out dictionaries are assigned null here, and this body does not assign them
			// again.
			sourceTables = null;
			targetTables = null;
			dependencyNames = null;
			// Every index must lie in -1 through count-1 of the data model, where -1 means a whole
			// row or column. If any index falls outside, the method does nothing: no copy, no
			// exception and no view invalidation.
			if (-1 <= fromRow && fromRow < dataModel.RowCount && -1 <= fromColumn && fromColumn < dataModel.ColumnCount && -1 <= toRow && toRow < dataModel.RowCount && -1 <= toColumn && toColumn < dataModel.ColumnCount)
			{
				// Copying a range onto itself is a no-op. Returning here also skips the view
				// invalidation at the end.
				if (fromRow == toRow && fromColumn == toColumn)
				{
					return;
				}

				// Both source indices at -1 would mean copying the whole sheet, which is rejected
				// with a localized message from the resource strings.
				if (fromRow == -1 && fromColumn == -1)
				{
					throw new InvalidOperationException(SpreadResources.Strings.GetString("RalraNo.SheetCopyAttemptDetected"));
				}

				// A whole-column source (fromRow -1) needs a whole-column target, so copying full
				// columns over part of a column throws.
				if (fromRow == -1 && toRow != -1)
				{
					throw new InvalidOperationException(SpreadResources.Strings.GetString("RalraNo.EntireColumnOverPartialColumnCopyAttemptDetected"));
				}

				// Likewise a whole-row source (fromColumn -1) needs a whole-row target.
				if (fromColumn == -1 && toColumn != -1)
				{
					throw new InvalidOperationException(SpreadResources.Strings.GetString("RalraNo.EntireRowOverPartialRowCopyAttemptDetected"));
				}

				// Clamps rowCount so neither the source nor the target runs past the last row.
				// Example: with 100 rows, fromRow 90, toRow 95 and rowCount 10, the result is
				// min(100-90, 100-95) = 5. Whole-column copies leave rowCount as passed.
				if (fromRow != -1)
				{
					if (fromRow + rowCount > dataModel.RowCount || toRow + rowCount > dataModel.RowCount)
					{
						rowCount = Math.Min(dataModel.RowCount - fromRow, dataModel.RowCount - toRow);
					}
				}
				// The same clamp for columns. Example: with 20 columns, fromColumn 4, toColumn 18
				// and columnCount 5, columnCount becomes min(16, 2) = 2. Whole-row copies leave
				// columnCount as passed.
				if (fromColumn != -1)
				{
					if (fromColumn + columnCount > dataModel.ColumnCount || toColumn + columnCount > dataModel.ColumnCount)
					{
						columnCount = Math.Min(dataModel.ColumnCount - fromColumn, dataModel.ColumnCount - toColumn);
					}
				}
                // value carries one cell's value while the per-cell fallbacks move it from source
                // to target.
                object value;
                // Builds the ManipulationOptions handed to the worksheet API, starting from All,
                // or from Values when only values are wanted.
                ManipulationOptions options = ManipulationOptions.All;
                if (valuesOnly)
                {
                    options = ManipulationOptions.Values;
                }

                // The cases compare flags with ==. Exactly Shift, or Shift with Reserved2, gives
                // ValuesAndFormats, or keeps Values when valuesOnly. Exactly Control|Alt adds
                // Styles to the starting value. Any other flags give Values|Styles when valuesOnly
                // and All otherwise. Example: Shift|Control is not equal to Shift, so with
                // valuesOnly false it yields All.
                if (flags == ModifierFlags.Shift || flags == (ModifierFlags.Shift | ModifierFlags.Reserved2))
                {
                    if (!valuesOnly)
                    {
                        options = ManipulationOptions.ValuesAndFormats;
                    }
                }
                else if (flags == (ModifierFlags.Control | ModifierFlags.Alt))
                {
                    options |= ManipulationOptions.Styles;
                }
                else if (valuesOnly)
                {
                    options |= ManipulationOptions.Styles;
                }
                else
                {
                    options = ManipulationOptions.All;
                }

                // Reserved1 adds Data on top of whatever the cases above chose, whatever the other
                // flags are.
                if ((flags & ModifierFlags.Reserved1) != 0)
                {
                    options |= ManipulationOptions.Data;
                }

                // The column-level manipulation option is added only on request; the same option
                // is also ORed into every styles-only worksheet copy below.
                if (includeColumnOptions)
                {
                    options |= ColumnManipulationOption;
                }

                // A grouped data model replaces everything chosen above with Styles alone unless
                // only values are being copied. Example: flags Shift, valuesOnly false,
                // GroupDataModel: options end as Styles, not ValuesAndFormats.
                if (!valuesOnly && dataModel is GroupDataModel)
                {
                    options = ManipulationOptions.Styles;
                }

                // worksheetModel is non-null only for a WorksheetDataModel. Its CopyInternal
                // carries the data, so many later steps mark data as copied for this model instead
                // of copying it through another model.
                WorksheetDataModel worksheetModel = dataModel as WorksheetDataModel;
                ActionResult<object> result;

                // result keeps the ActionResult of the latest API call so a failed copy can be
                // handed to ActionResultThrower.
                result = default(ActionResult<object>);

                bool isWorksheetModel = worksheetModel != null;

                // Whole-column branch. fromRow and toRow are -1, rows are not iterated, and only
                // column indices and columnCount choose what moves.
                if (fromRow == -1)
                {
                    // The done flags combine the per-part flags for each requested part.
                    // groupModel and the two saved grouping values let the data fallback suspend
                    // regrouping and restore it afterwards.
                    bool dataDone, stylesDone, spansDone, axisDone;
                    GroupDataModel groupModel;
                    bool groupsDirty, suspendGrouping;

                    // Bulk stage, taken only when the column layout's AutoProcessEnhanced is 0.
                    // Otherwise nothing has been copied when the done checks run, and the
                    // fallbacks do all requested parts.
                    if (columnLayout.AutoProcessEnhanced == 0)
                    {
                        // For a worksheet data model, Shift moves the data through CopyInternal,
                        // and any table range rules are updated over the target columns. If that
                        // did not report success and styles are wanted, the worksheet API then
                        // copies styles only.
                        if (isWorksheetModel)
                        {
                            if ((flags & ModifierFlags.Shift) == ModifierFlags.Shift)
                            {
                                worksheetModel.CopyInternal(-1, fromColumn, -1, toColumn, -1, columnCount, options, valuesOnly, out copied);
                                if (tableRanges3.Count > 0)
                                {
                                    tableRanges3.UpdateRule(-1, toColumn, -1, columnCount);
                                }
                            }

                            if (!copied && !valuesOnly)
                            {
                                copied = (bool)(result = (ActionResult<object>)((Worksheet)Worksheet).Copy(-1, fromColumn, -1, toColumn, -1, columnCount, ManipulationOptions.Styles | (includeColumnOptions ? ColumnManipulationOption : (ManipulationOptions)0)));
                            }

                            // With a worksheet data model, the data part counts as done here even
                            // when CopyInternal was not called.
                            dataCopied = true;
                        }
                        else
                        {
                            // Other data models go through the worksheet API with the full options
                            // computed above.
                            copied = (bool)(result = (ActionResult<object>)((Worksheet)Worksheet).Copy(-1, fromColumn, -1, toColumn, -1, columnCount, options));
                        }

                        // The header sheet and then the footer sheet are copied, each only if the
                        // previous call succeeded. copied ends true only when all three calls
                        // worked, and result holds the last call that was made.
                        if (copied)
                        {
                            copied = (bool)(result = (ActionResult<object>)Worksheet.ColumnHeaderSheet.Copy(-1, fromColumn, -1, toColumn, -1, columnCount, options));

                            if (copied)
                            {
                                copied = (bool)(result = (ActionResult<object>)Worksheet.ColumnFooterSheet.Copy(-1, fromColumn, -1, toColumn, -1, columnCount, options));
                            }
                        }

                        // A failure at any step is raised through ActionResultThrower using the
                        // stored result, before the models below are touched.
                        if (!copied)
                        {
                            ActionResultThrower.ThrowIfFailed(ref result);
                        }

                        // isBusy is raised while the range-aware models copy and is restored
                        // afterwards. The previous value later decides whether notes are
                        // refreshed, so a copy running inside another busy operation leaves notes
                        // alone.
                        bool wasBusy = this.isBusy;
                        this.isBusy = true;

                        // Shift without valuesOnly: header, footer and data models that support
                        // range copying each move the whole columns in one call, and their parts
                        // are marked done.
                        if ((flags & ModifierFlags.Shift) == ModifierFlags.Shift && !valuesOnly)
                        {
                            if (columnHeaderModel is IRangeSupport)
                            {
                                ((IRangeSupport) columnHeaderModel).Copy(-1, fromColumn, -1, toColumn, -1, columnCount);
                                columnHeaderCopied = true;
                            }
                            if (columnFooterDataModel is IRangeSupport)
                            {
                                ((IRangeSupport) columnFooterDataModel).Copy(-1, fromColumn, -1, toColumn, -1, columnCount);
                                columnFooterCopied = true;
                            }
                            // The data part is marked done even when the call is skipped, so no
                            // fallback copies the data again.
                            if (dataModel is IRangeSupport)
                            {
                                if (!isWorksheetModel)  // API already copies the data
                                {
                                    ((IRangeSupport) dataModel).Copy(-1, fromColumn, -1, toColumn, -1, columnCount);
                                }
                                dataCopied = true;
                            }
                        }
                        // Outline groups. Unless the range group model is the worksheet-backed
                        // one, the group structure over the source columns is copied and pasted at
                        // toColumn when it has children, and expansion state is carried across.
                        // false selects columns; the row branch passes true.
                        if (!(RangeGroupModel is WorkSheetRangeGroupModel))
                        {
                            RangeGroupInfo group = RangeGroupModel.GetCopy(fromColumn, columnCount, false);
                            if (group != null && group.HasChildren())
                            {
                                RangeGroupModel.PasteGroup(group, toColumn, false);
                            }
                            ToggleGroupExpansion(fromColumn, toColumn, columnCount, false);
                        }
                        // Alt: spans in header, footer and cells are copied with one range call
                        // per model that supports it.
                        if ((flags & ModifierFlags.Alt) == ModifierFlags.Alt)
                        {
                            if (columnHeaderSpanModel is IRangeSupport)
                            {
                                ((IRangeSupport) columnHeaderSpanModel).Copy(-1, fromColumn, -1, toColumn, -1, columnCount);
                                columnHeaderSpanCopied = true;
                            }
                            if (columnFooterSpanModel is IRangeSupport)
                            {
                                ((IRangeSupport) columnFooterSpanModel).Copy(-1, fromColumn, -1, toColumn, -1, columnCount);
                                columnFooterSpanCopied = true;
                            }
                            if (spanModel is IRangeSupport)
                            {
                                ((IRangeSupport) spanModel).Copy(-1, fromColumn, -1, toColumn, -1, columnCount);
                                spanCopied = true;
                            }
                        }
                        // Meta: column axis settings move through rowAxisModel2 when it is
                        // movable. A WorksheetAxisModel is left alone here but still marked done.
                        if ((flags & ModifierFlags.Meta) == ModifierFlags.Meta && rowAxisModel2 is IMovable)
                        {
                            if (!(rowAxisModel2 is WorksheetAxisModel))
                            {
                                ((IMovable) rowAxisModel2).Copy(fromColumn, toColumn, columnCount);
                            }
                            columnAxisCopied = true;
                        }
                        // Control covers header styles, the filter bar, footer styles, cell
                        // styles, sparklines and sticky notes. Non-worksheet data models copy the
                        // filter bar columns here. A WorksheetStyleModel skips its range copy but
                        // is still flagged.
                        if ((flags & ModifierFlags.Control) == ModifierFlags.Control)
                        {
                            if (columnHeaderStyleModel is IRangeSupport)
                            {
                                ((IRangeSupport) columnHeaderStyleModel).Copy(-1, fromColumn, -1, toColumn, -1, columnCount);
                                columnHeaderStyleCopied = true;
                            }
                            if (!isWorksheetModel)  // API filter provider already copies the filters
                            {
                                FilterBar.CopyColumns(fromColumn, toColumn, columnCount);
                            }
                            filterBarCopied = true;
                            if (columnFooterStyleModel is IRangeSupport)
                            {
                                ((IRangeSupport) columnFooterStyleModel).Copy(-1, fromColumn, -1, toColumn, -1, columnCount);
                                columnFooterStyleCopied = true;
                            }
                            if (styleModel is IRangeSupport)
                            {
                                if (!(styleModel is WorksheetStyleModel))
                                {
                                    ((IRangeSupport) styleModel).Copy(-1, fromColumn, -1, toColumn, -1, columnCount);
                                }
                                styleCopied = true;
                            }
                            // With a worksheet data model, sparklines count as done without a copy
                            // here. Otherwise the sparkline container copies them when it supports
                            // ranges.
                            if (isWorksheetModel)
                            {
                                sparklinesCopied = true;
                            }
                            else if (!sparklinesCopied && sparklineContainer is IRangeSupport)
                            {
                                ((IRangeSupport) sparklineContainer).Copy(-1, fromColumn, -1, toColumn, -1, columnCount);
                                sparklinesCopied = true;
                            }

                            // Sticky notes are copied as a block only for data models other than
                            // the worksheet one.
                            if (!isWorksheetModel)
                            {
                                CopyStickyNoteBlock(-1, fromColumn, -1, toColumn, -1, columnCount);
                            }
                        }

                        this.isBusy = wasBusy;

                        // Refreshes notes in every row of each target column. This runs only for
                        // non-worksheet models, only when Control was set, only when no outer
                        // operation is busy, and only when AutoUpdateNotes is on. Example:
                        // toColumn 3 and columnCount 2 update columns 3 and 4 across all RowCount
                        // rows.
                        if (!isWorksheetModel && (flags & ModifierFlags.Control) == ModifierFlags.Control && !this.isBusy && AutoUpdateNotes)
                        {
                            for (int noteRow = 0; noteRow < RowCount; noteRow++)
                            {
                                for (int noteColumn = toColumn; noteColumn < toColumn + columnCount; noteColumn++)
                                {
                                    UpdateNotes(noteRow, noteColumn);
                                }
                            }
                        }
                    }

                    // Super and Hyper carry column-level filter and sort settings. This runs for
                    // non-worksheet models whether or not the bulk stage ran.
                    if (!isWorksheetModel)
                    {
                        if ((flags & ModifierFlags.Super) == ModifierFlags.Super || (flags & ModifierFlags.Hyper) == ModifierFlags.Hyper)
                        {
                            // When an auto-filter sort exists, its range is read from the
                            // worksheet so the enhanced sort state can be cleared if the target
                            // covers it.
                            CellRange sortRange = null;
                            bool hasSort = HasAutoFilterSort();
                            if (hasSort)
                            {
                                sortRange = new CellRange(((Worksheet) worksheet).AutoFilter.Sort.Range);
                            }
                            // EnhancedSortInfo is cleared only when rowCount is -1, the enhanced
                            // context-menu sort and filter mode is active, a sort exists, and the
                            // target range contains the sort range. The & operators evaluate every
                            // operand.
                            if ((rowCount == -1 && AutoSortEnhancedContextMenu && this.AutoFilterMode == AutoFilterMode.EnhancedContextMenu) & hasSort)
                            {
                                CellRange targetRange = new CellRange(toRow, toColumn, rowCount, columnCount);
                                if (targetRange.Contains(sortRange))
                                {
                                    EnhancedSortInfo = null;
                                }
                            }
                            // For each column offset i, Hyper copies AllowAutoSort and
                            // ShowSortIndicator, and Super copies AllowAutoFilter, from
                            // fromColumn+i to toColumn+i.
                            for (column = 0; column < columnCount; column++)
                            {
                                if ((flags & ModifierFlags.Hyper) == ModifierFlags.Hyper)
                                {
                                    SetColumnAllowAutoSort(toColumn + column, GetColumnAllowAutoSort(fromColumn + column));
                                    SetColumnShowSortIndicator(toColumn + column, GetColumnShowSortIndicator(fromColumn + column));
                                }
                                if ((flags & ModifierFlags.Super) == ModifierFlags.Super)
                                {
                                    this.Columns[toColumn + column].AllowAutoFilter = this.Columns[fromColumn + column].AllowAutoFilter;
                                }
                            }
                        }
                    }

                    // A part is done when it was not requested, or when every piece of it has been
                    // copied. Precedence makes each line read (not requested) || (requested & flag
                    // & flag ...). Example: flags Shift|Control with only styles copied leaves
                    // dataDone false, so the fallbacks run.
                    dataDone = (flags & ModifierFlags.Shift) != ModifierFlags.Shift || (flags & ModifierFlags.Shift) == ModifierFlags.Shift & columnHeaderCopied & dataCopied & columnFooterCopied;
                    stylesDone = (flags & ModifierFlags.Control) != ModifierFlags.Control || (flags & ModifierFlags.Control) == ModifierFlags.Control & columnHeaderStyleCopied & columnFooterStyleCopied & styleCopied & sparklinesCopied & filterBarCopied;
                    spansDone = (flags & ModifierFlags.Alt) != ModifierFlags.Alt || (flags & ModifierFlags.Alt) == ModifierFlags.Alt & columnHeaderSpanCopied & columnFooterSpanCopied & spanCopied;
                    axisDone = (flags & ModifierFlags.Meta) != ModifierFlags.Meta || (flags & ModifierFlags.Meta) == ModifierFlags.Meta & columnAxisCopied;

                    // Fallback stage one: per-column copies through the same APIs. The direction
                    // is chosen so that, when source and target overlap, each source column is
                    // read before anything overwrites it.
                    if (!(dataDone & stylesDone & spansDone & axisDone))
                    {
                        // Moving right iterates from the last column down. Example: fromColumn 2,
                        // toColumn 3 and columnCount 3 visit 4→5, 3→4 and 2→3, then stop at
                        // columnEnd 1, so column 3 is read before column 2 lands on it. Moving
                        // left iterates upward from fromColumn.
                        if (fromColumn < toColumn)
                        {
                            columnStart = fromColumn + columnCount - 1;
                            toColumnStart = toColumn + columnCount - 1;
                            columnEnd = fromColumn - 1;
                            columnStep = -1;
                        }
                        else
                        {
                            columnStart = fromColumn;
                            toColumnStart = toColumn;
                            columnEnd = fromColumn + columnCount;
                            columnStep = 1;
                        }

                        // Each pass maps both view columns to model columns and copies a single
                        // column.
                        for (column = columnStart, toViewColumn = toColumnStart; column != columnEnd; column += columnStep, toViewColumn += columnStep)
                        {
                            fromModelColumn = GetModelColumnFromViewColumn(column);
                            toModelColumn = GetModelColumnFromViewColumn(toViewColumn);
                            // Same split as the bulk stage. Worksheet data models use CopyInternal
                            // for Shift and a styles-only API copy otherwise. Other models use the
                            // full-option API copy, followed in turn by the header and footer
                            // sheets.
                            if (isWorksheetModel)
                            {
                                if ((flags & ModifierFlags.Shift) == ModifierFlags.Shift)
                                {
                                    worksheetModel.CopyInternal(-1, fromModelColumn, -1, toModelColumn, -1, 1, options, valuesOnly, out copied);
                                }
                                if (!copied && !valuesOnly)
                                {
                                    copied = (bool)(ActionResult<object>)((Worksheet)Worksheet).Copy(-1, fromModelColumn, -1, toModelColumn, -1, 1, ManipulationOptions.Styles | (includeColumnOptions ? ColumnManipulationOption : (ManipulationOptions)0));
                                }
                            }
                            else
                            {
                                copied = (bool)(ActionResult<object>)((Worksheet)Worksheet).Copy(-1, fromModelColumn, -1, toModelColumn, -1, 1, options);
                            }
                            if (copied)
                            {
                                copied = (bool)(ActionResult<object>)Worksheet.ColumnHeaderSheet.Copy(-1, fromModelColumn, -1, toModelColumn, -1, 1, options);

                                if (copied)
                                {
                                    copied = (bool)(ActionResult<object>)Worksheet.ColumnFooterSheet.Copy(-1, fromModelColumn, -1, toModelColumn, -1, 1, options);
                                }
                            }

                            // Data, styles and the column axis then move through their range-aware
                            // models one column at a time. Each part's flag is set as soon as its
                            // block runs.
                            if ((flags & ModifierFlags.Shift) == ModifierFlags.Shift && !valuesOnly && !dataCopied && dataModel is IRangeSupport)
                            {
                                // API already copies the data
                                if (!isWorksheetModel)
                                {
                                    ((IRangeSupport) dataModel).Copy(-1, fromModelColumn, -1, toModelColumn, -1, 1);
                                }
                                dataCopied = true;
                            }
                            if ((flags & ModifierFlags.Control) == ModifierFlags.Control && !styleCopied && styleModel is IRangeSupport)
                            {
                                if (!(styleModel is WorksheetStyleModel))
                                {
                                    ((IRangeSupport) styleModel).Copy(-1, fromModelColumn, -1, toModelColumn, -1, 1);
                                }
                                styleCopied = true;
                            }

                            if ((flags & ModifierFlags.Meta) == ModifierFlags.Meta && !columnAxisCopied && rowAxisModel2 is IMovable)
                            {
                                if (!(rowAxisModel2 is WorksheetAxisModel))
                                {
                                    ((IMovable) rowAxisModel2).Copy(fromModelColumn, toModelColumn, 1);
                                }
                                columnAxisCopied = true;
                            }
                        }

                        // Fallback stage two for header and footer values. Each part still not
                        // done is copied column by column through its own range-aware model and
                        // then flagged.
                        if ((flags & ModifierFlags.Shift) == ModifierFlags.Shift && !valuesOnly)
                        {
                            if (!columnHeaderCopied && columnHeaderModel is IRangeSupport)
                            {
                                for (column = columnStart, toViewColumn = toColumnStart; column != columnEnd; column += columnStep, toViewColumn += columnStep)
                                {
                                    fromModelColumn = GetModelColumnFromViewColumn(column);
                                    toModelColumn = GetModelColumnFromViewColumn(toViewColumn);
                                    ((IRangeSupport) columnHeaderModel).Copy(-1, fromModelColumn, -1, toModelColumn, -1, 1);
                                }
                                columnHeaderCopied = true;
                            }

                            if (!columnFooterCopied && columnFooterDataModel is IRangeSupport)
                            {
                                for (column = columnStart, toViewColumn = toColumnStart; column != columnEnd; column += columnStep, toViewColumn += columnStep)
                                {
                                    fromModelColumn = GetModelColumnFromViewColumn(column);
                                    toModelColumn = GetModelColumnFromViewColumn(toViewColumn);
                                    ((IRangeSupport) columnFooterDataModel).Copy(-1, fromModelColumn, -1, toModelColumn, -1, 1);
                                }
                                columnFooterCopied = true;
                            }
                        }

                        // Control parts still missing are copied per column: header styles, the
                        // filter bar (non-worksheet models only), footer styles and sparklines.
                        // Worksheet models mark the filter bar and sparklines done without
                        // copying.
                        if ((flags & ModifierFlags.Control) == ModifierFlags.Control)
                        {
                            if (!columnHeaderStyleCopied && columnHeaderStyleModel is IRangeSupport)
                            {
                                for (column = columnStart, toViewColumn = toColumnStart; column != columnEnd; column += columnStep, toViewColumn += columnStep)
                                {
                                    fromModelColumn = GetModelColumnFromViewColumn(column);
                                    toModelColumn = GetModelColumnFromViewColumn(toViewColumn);
                                    ((IRangeSupport) columnHeaderStyleModel).Copy(-1, fromModelColumn, -1, toModelColumn, -1, 1);
                                }
                                columnHeaderStyleCopied = true;
                            }
                            if (!filterBarCopied)
                            {
                                if (!isWorksheetModel)
                                {
                                    for (column = columnStart, toViewColumn = toColumnStart; column != columnEnd; column += columnStep, toViewColumn += columnStep)
                                    {
                                        fromModelColumn = GetModelColumnFromViewColumn(column);
                                        toModelColumn = GetModelColumnFromViewColumn(toViewColumn);
                                        FilterBar.CopyColumns(fromModelColumn, toModelColumn, 1);
                                    }
                                }
                                filterBarCopied = true;
                            }
                            if (!columnFooterStyleCopied && columnFooterStyleModel is IRangeSupport)
                            {
                                for (column = columnStart, toViewColumn = toColumnStart; column != columnEnd; column += columnStep, toViewColumn += columnStep)
                                {
                                    fromModelColumn = GetModelColumnFromViewColumn(column);
                                    toModelColumn = GetModelColumnFromViewColumn(toViewColumn);
                                    ((IRangeSupport) columnFooterStyleModel).Copy(-1, fromModelColumn, -1, toModelColumn, -1, 1);
                                }
                                columnFooterStyleCopied = true;
                            }
                            if (isWorksheetModel)
                            {
                                sparklinesCopied = true;
                            }
                            else if (!sparklinesCopied && sparklineContainer is IRangeSupport)
                            {
                                for (column = columnStart, toViewColumn = toColumnStart; column != columnEnd; column += columnStep, toViewColumn += columnStep)
                                {
                                    fromModelColumn = GetModelColumnFromViewColumn(column);
                                    toModelColumn = GetModelColumnFromViewColumn(toViewColumn);
                                    ((IRangeSupport) sparklineContainer).Copy(-1, fromModelColumn, -1, toModelColumn, -1, 1);
                                }
                                sparklinesCopied = true;
                            }
                        }
                        // Alt parts still missing are copied column by column: header spans,
                        // footer spans and cell spans.
                        if ((flags & ModifierFlags.Alt) == ModifierFlags.Alt)
                        {
                            if (!columnHeaderSpanCopied && columnHeaderSpanModel is IRangeSupport)
                            {
                                for (column = columnStart, toViewColumn = toColumnStart; column != columnEnd; column += columnStep, toViewColumn += columnStep)
                                {
                                    fromModelColumn = GetModelColumnFromViewColumn(column);
                                    toModelColumn = GetModelColumnFromViewColumn(toViewColumn);
                                    ((IRangeSupport) columnHeaderSpanModel).Copy(-1, fromModelColumn, -1, toModelColumn, -1, 1);
                                }
                                columnHeaderSpanCopied = true;
                            }
                            if (!columnFooterSpanCopied && columnFooterSpanModel is IRangeSupport)
                            {
                                for (column = columnStart, toViewColumn = toColumnStart; column != columnEnd; column += columnStep, toViewColumn += columnStep)
                                {
                                    fromModelColumn = GetModelColumnFromViewColumn(column);
                                    toModelColumn = GetModelColumnFromViewColumn(toViewColumn);
                                    ((IRangeSupport) columnFooterSpanModel).Copy(-1, fromModelColumn, -1, toModelColumn, -1, 1);
                                }
                                columnFooterSpanCopied = true;
                            }
                            if (!spanCopied && spanModel is IRangeSupport)
                            {
                                for (column = columnStart, toViewColumn = toColumnStart; column != columnEnd; column += columnStep, toViewColumn += columnStep)
                                {
                                    fromModelColumn = GetModelColumnFromViewColumn(column);
                                    toModelColumn = GetModelColumnFromViewColumn(toViewColumn);
                                    ((IRangeSupport) spanModel).Copy(-1, fromModelColumn, -1, toModelColumn, -1, 1);
                                }
                                spanCopied = true;
                            }
                        }

                        // Rechecks completion after stage two. This styles check covers header,
                        // footer and cell styles plus the filter bar; sparklines are not part of
                        // it.
                        dataDone = (flags & ModifierFlags.Shift) != ModifierFlags.Shift || (flags & ModifierFlags.Shift) == ModifierFlags.Shift & columnHeaderCopied & dataCopied & columnFooterCopied;
                        stylesDone = (flags & ModifierFlags.Control) != ModifierFlags.Control || (flags & ModifierFlags.Control) == ModifierFlags.Control & columnHeaderStyleCopied & columnFooterStyleCopied & styleCopied & filterBarCopied;
                        spansDone = (flags & ModifierFlags.Alt) != ModifierFlags.Alt || (flags & ModifierFlags.Alt) == ModifierFlags.Alt & columnHeaderSpanCopied & columnFooterSpanCopied & spanCopied;
                        axisDone = (flags & ModifierFlags.Meta) != ModifierFlags.Meta || (flags & ModifierFlags.Meta) == ModifierFlags.Meta & columnAxisCopied;

                        // Fallback stage three: models without range support are copied value by
                        // value, style by style and span by span.
                        if (!(dataDone & stylesDone & spansDone & axisDone))
                        {
                            // Header values: for each target column, the column-level expression
                            // (row -1) is copied first, then each header row's value. Note, tag
                            // and expression are copied too unless only values are wanted.
                            if ((flags & ModifierFlags.Shift) == ModifierFlags.Shift)
                            {
                                if (!columnHeaderCopied)
                                {
                                    for (column = columnStart, toViewColumn = toColumnStart; column != columnEnd; column += columnStep, toViewColumn += columnStep)
                                    {
                                        fromModelColumn = GetModelColumnFromViewColumn(column);
                                        toModelColumn = GetModelColumnFromViewColumn(toViewColumn);
                                        if (columnHeaderModel is IExpressionSupport && !valuesOnly)
                                        {
                                            ((IExpressionSupport) columnHeaderModel).SetExpression(-1, toModelColumn, ((IExpressionSupport) columnHeaderModel).GetExpression(-1, fromModelColumn));
                                        }

                                        for (row = 0; row < columnHeaderModel.RowCount; row++)
                                        {
                                            value = columnHeaderModel.GetValue(row, fromModelColumn);
                                            if (!valuesOnly)
                                            {
                                                columnHeaderModel.SetNote(row, toModelColumn, columnHeaderModel.GetNote(row, fromModelColumn));
                                                columnHeaderModel.SetTag(row, toModelColumn, columnHeaderModel.GetTag(row, fromModelColumn));
                                                if (columnHeaderModel is IExpressionSupport)
                                                {
                                                    ((IExpressionSupport) columnHeaderModel).SetExpression(row, toModelColumn, ((IExpressionSupport) columnHeaderModel).GetExpression(row, fromModelColumn));
                                                }
                                            }
                                            // Reads the target cell's composite style to find its
                                            // editor. The third argument picks the alternating-row
                                            // style, here the header row index modulo AltRowCount.
                                            columnHeaderStyleModel.GetCompositeInfo(row, toModelColumn, row % columnHeaderStyleModel.AltRowCount, info);
                                            editor = info.Editor;
                                            // A value is written only when the target has no
                                            // editor or the editor accepts it. Exceptions from
                                            // SetValue are swallowed so one rejected cell does not
                                            // stop the rest.
                                            if (editor == null || editor.IsValid(value))
                                            {
                                                try
                                                {
                                                    columnHeaderModel.SetValue(row, toModelColumn, value);
                                                }
                                                catch { }
                                            }
                                        }
                                    }
                                }
                                // Footer values follow the same steps as header values, using the
                                // footer data and footer style models.
                                if (!columnFooterCopied)
                                {
                                    for (column = columnStart, toViewColumn = toColumnStart; column != columnEnd; column += columnStep, toViewColumn += columnStep)
                                    {
                                        fromModelColumn = GetModelColumnFromViewColumn(column);
                                        toModelColumn = GetModelColumnFromViewColumn(toViewColumn);
                                        if (columnFooterDataModel is IExpressionSupport && !valuesOnly)
                                        {
                                            ((IExpressionSupport) columnFooterDataModel).SetExpression(-1, toModelColumn, ((IExpressionSupport) columnFooterDataModel).GetExpression(-1, fromModelColumn));
                                        }
                                        for (row = 0; row < columnFooterDataModel.RowCount; row++)
                                        {
                                            value = columnFooterDataModel.GetValue(row, fromModelColumn);
                                            if (!valuesOnly)
                                            {
                                                columnFooterDataModel.SetNote(row, toModelColumn, columnFooterDataModel.GetNote(row, fromModelColumn));
                                                columnFooterDataModel.SetTag(row, toModelColumn, columnFooterDataModel.GetTag(row, fromModelColumn));
                                                if (columnFooterDataModel is IExpressionSupport)
                                                {
                                                    ((IExpressionSupport) columnFooterDataModel).SetExpression(row, toModelColumn, ((IExpressionSupport) columnFooterDataModel).GetExpression(row, fromModelColumn));
                                                }
                                            }
                                            columnFooterStyleModel.GetCompositeInfo(row, toModelColumn, row % columnFooterStyleModel.AltRowCount, info);
                                            editor = info.Editor;
                                            if (editor == null || editor.IsValid(value))
                                            {
                                                try
                                                {
                                                    columnFooterDataModel.SetValue(row, toModelColumn, value);
                                                }
                                                catch { }
                                            }
                                        }
                                    }
                                }
                            }
                            // For a grouped data model, grouping is suspended while Shift copies
                            // data cell by cell. The earlier SuspendGrouping and groupsDirty
                            // values are saved for the finally block.
                            groupModel = dataModel as GroupDataModel;
                            groupsDirty = false;
                            suspendGrouping = false;
                            if ((flags & ModifierFlags.Shift) == ModifierFlags.Shift && groupModel != null)
                            {
                                groupsDirty = groupModel.groupsDirty;
                                suspendGrouping = groupModel.SuspendGrouping;
                                groupModel.SuspendGrouping = true;
                            }
                            try
                            {
                                // Data values go row by row for each target column, with the
                                // column-level expression copied first when values-only is off.
                                if ((flags & ModifierFlags.Shift) == ModifierFlags.Shift && !dataCopied)
                                {
                                    for (column = columnStart, toViewColumn = toColumnStart; column != columnEnd; column += columnStep, toViewColumn += columnStep)
                                    {
                                        fromModelColumn = GetModelColumnFromViewColumn(column);
                                        toModelColumn = GetModelColumnFromViewColumn(toViewColumn);
                                        if (dataModel is IExpressionSupport && !valuesOnly)
                                        {
                                            ((IExpressionSupport) dataModel).SetExpression(-1, toModelColumn, ((IExpressionSupport) dataModel).GetExpression(-1, fromModelColumn));
                                        }

                                        for (row = 0; row < dataModel.RowCount; row++)
                                        {
                                            value = dataModel.GetValue(row, fromModelColumn);
                                            if (!valuesOnly)
                                            {
                                                dataModel.SetNote(row, toModelColumn, dataModel.GetNote(row, fromModelColumn));
                                                dataModel.SetTag(row, toModelColumn, dataModel.GetTag(row, fromModelColumn));
                                                if (dataModel is IExpressionSupport)
                                                {
                                                    ((IExpressionSupport) dataModel).SetExpression(row, toModelColumn, ((IExpressionSupport) dataModel).GetExpression(row, fromModelColumn));
                                                }
                                                // A grouped model also copies the cell in the row's
                                                // group footer, using the footer's own data model
                                                // with the record's Level as the row.
                                                if (dataModel is GroupDataModel)
                                                {
                                                    GroupFooterRecord footer = ((GroupDataModel) dataModel).GetFooterRow(row);
                                                    if (footer != null)
                                                    {
                                                        int footerRow = footer.Level;
                                                        ISheetDataModel footerModel = footer.Footer.DataModel;
                                                        if (footerModel is IRangeSupport)
                                                        {
                                                            ((IRangeSupport) footerModel).Copy(footerRow, fromModelColumn, footerRow, toModelColumn, 1, 1);
                                                        }
                                                    }
                                                }
                                            }
                                            // The alternating style index comes from the view row
                                            // of this model row, not from the model row itself.
                                            styleModel.GetCompositeInfo(row, toModelColumn, GetViewRowFromModelRow(row) % styleModel.AltRowCount, info);
                                            editor = info.Editor;
                                            if (editor == null || editor.IsValid(value))
                                            {
                                                try
                                                {
                                                    dataModel.SetValue(row, toModelColumn, value);
                                                }
                                                catch { }
                                            }
                                        }
                                    }
                                }
                                // Control styles still missing are copied as direct style info:
                                // first the column-level entry (row -1), then each row. The
                                // scratch info carries each entry from Get to Set.
                                if ((flags & ModifierFlags.Control) == ModifierFlags.Control)
                                {
                                    if (!columnHeaderStyleCopied)
                                    {
                                        for (column = columnStart, toViewColumn = toColumnStart; column != columnEnd; column += columnStep, toViewColumn += columnStep)
                                        {
                                            fromModelColumn = GetModelColumnFromViewColumn(column);
                                            toModelColumn = GetModelColumnFromViewColumn(toViewColumn);
                                            columnHeaderStyleModel.GetDirectInfo(-1, fromModelColumn, info);
                                            columnHeaderStyleModel.SetDirectInfo(-1, toModelColumn, info);
                                            for (row = 0; row < columnHeaderModel.RowCount; row++)
                                            {
                                                columnHeaderStyleModel.GetDirectInfo(row, fromModelColumn, info);
                                                columnHeaderStyleModel.SetDirectInfo(row, toModelColumn, info);
                                            }
                                        }
                                    }
                                    // Filter bar styles are copied at row 0 of
                                    // FilterBarInnerStyleModel for each target column.
                                    if (!filterBarCopied)
                                    {
                                        for (column = columnStart, toViewColumn = toColumnStart; column != columnEnd; column += columnStep, toViewColumn += columnStep)
                                        {
                                            fromModelColumn = GetModelColumnFromViewColumn(column);
                                            toModelColumn = GetModelColumnFromViewColumn(toViewColumn);
                                            FilterBarInnerStyleModel.GetDirectInfo(0, fromModelColumn, info);
                                            FilterBarInnerStyleModel.SetDirectInfo(0, toModelColumn, info);
                                        }
                                    }
                                    if (!columnFooterStyleCopied)
                                    {
                                        for (column = columnStart, toViewColumn = toColumnStart; column != columnEnd; column += columnStep, toViewColumn += columnStep)
                                        {
                                            fromModelColumn = GetModelColumnFromViewColumn(column);
                                            toModelColumn = GetModelColumnFromViewColumn(toViewColumn);
                                            columnFooterStyleModel.GetDirectInfo(-1, fromModelColumn, info);
                                            columnFooterStyleModel.SetDirectInfo(-1, toModelColumn, info);
                                            for (row = 0; row < columnFooterDataModel.RowCount; row++)
                                            {
                                                columnFooterStyleModel.GetDirectInfo(row, fromModelColumn, info);
                                                columnFooterStyleModel.SetDirectInfo(row, toModelColumn, info);
                                            }
                                        }
                                    }
                                    if (!styleCopied)
                                    {
                                        for (column = columnStart, toViewColumn = toColumnStart; column != columnEnd; column += columnStep, toViewColumn += columnStep)
                                        {
                                            fromModelColumn = GetModelColumnFromViewColumn(column);
                                            toModelColumn = GetModelColumnFromViewColumn(toViewColumn);
                                            styleModel.GetDirectInfo(-1, fromModelColumn, info);
                                            styleModel.SetDirectInfo(-1, toModelColumn, info);
                                            for (row = 0; row < dataModel.RowCount; row++)
                                            {
                                                styleModel.GetDirectInfo(row, fromModelColumn, info);
                                                styleModel.SetDirectInfo(row, toModelColumn, info);
                                            }
                                        }
                                    }
                                }

                                // Meta still missing: each column axis property is copied through
                                // rowAxisModel2 as a getter and setter pair, from merge policy
                                // through visibility.
                                if ((flags & ModifierFlags.Meta) == ModifierFlags.Meta && !columnAxisCopied)
                                {
                                    for (column = columnStart, toViewColumn = toColumnStart; column != columnEnd; column += columnStep, toViewColumn += columnStep)
                                    {
                                        fromModelColumn = GetModelColumnFromViewColumn(column);
                                        toModelColumn = GetModelColumnFromViewColumn(toViewColumn);
                                        rowAxisModel2.SetMergePolicy(toModelColumn, rowAxisModel2.GetMergePolicy(fromModelColumn));
                                        rowAxisModel2.SetPageBreak(toModelColumn, rowAxisModel2.GetPageBreak(fromModelColumn));
                                        rowAxisModel2.SetResizable(toModelColumn, rowAxisModel2.GetResizable(fromModelColumn));
                                        rowAxisModel2.SetSize(toModelColumn, rowAxisModel2.GetSize(fromModelColumn));
                                        rowAxisModel2.SetSortIndicator(toModelColumn, rowAxisModel2.GetSortIndicator(fromModelColumn));
                                        rowAxisModel2.SetTag(toModelColumn, rowAxisModel2.GetTag(fromModelColumn));
                                        rowAxisModel2.SetVisible(toModelColumn, rowAxisModel2.GetVisible(fromModelColumn));
                                    }
                                }

                                // Alt spans still missing are rebuilt cell by cell for the header,
                                // footer and data areas.
                                if ((flags & ModifierFlags.Alt) == ModifierFlags.Alt)
                                {
                                    if (!columnHeaderSpanCopied)
                                    {
                                        for (column = columnStart, toViewColumn = toColumnStart; column != columnEnd; column += columnStep, toViewColumn += columnStep)
                                        {
                                            fromModelColumn = GetModelColumnFromViewColumn(column);
                                            toModelColumn = GetModelColumnFromViewColumn(toViewColumn);

                                            for (row = 0; row < columnHeaderModel.RowCount; row++)
                                            {
                                                // Find gives the span for the source cell, which may
                                                // be anchored elsewhere. Any span at the target is
                                                // removed first, and a span is re-added only when
                                                // the source cell is its anchor. Example: a span
                                                // anchored at (0, 5) is added once at row 0 of the
                                                // target. The other cells it covers only clear their
                                                // targets.
                                                span = columnHeaderSpanModel.Find(row, fromModelColumn);
                                                columnHeaderSpanModel.Remove(row, toModelColumn);
                                                if (span != null && span.Row == row && span.Column == fromModelColumn)
                                                {
                                                    columnHeaderSpanModel.Add(row, toModelColumn, span.RowCount, span.ColumnCount);
                                                }
                                            }
                                        }
                                    }

                                    if (!columnFooterSpanCopied)
                                    {
                                        for (column = columnStart, toViewColumn = toColumnStart; column != columnEnd; column += columnStep, toViewColumn += columnStep)
                                        {
                                            fromModelColumn = GetModelColumnFromViewColumn(column);
                                            toModelColumn = GetModelColumnFromViewColumn(toViewColumn);

                                            for (row = 0; row < columnFooterDataModel.RowCount; row++)
                                            {
                                                span = columnFooterSpanModel.Find(row, fromModelColumn);
                                                columnFooterSpanModel.Remove(row, toModelColumn);
                                                if (span != null && span.Row == row && span.Column == fromModelColumn)
                                                {
                                                    columnFooterSpanModel.Add(row, toModelColumn, span.RowCount, span.ColumnCount);
                                                }
                                            }
                                        }
                                    }

                                    if (!spanCopied)
                                    {
                                        for (column = columnStart, toViewColumn = toColumnStart; column != columnEnd; column += columnStep, toViewColumn += columnStep)
                                        {
                                            fromModelColumn = GetModelColumnFromViewColumn(column);
                                            toModelColumn = GetModelColumnFromViewColumn(toViewColumn);

                                            for (row = 0; row < dataModel.RowCount; row++)
                                            {
                                                span = spanModel.Find(row, fromModelColumn);
                                                spanModel.Remove(row, toModelColumn);
                                                if (span != null && span.Row == row && span.Column == fromModelColumn)
                                                {
                                                    spanModel.Add(row, toModelColumn, span.RowCount, span.ColumnCount);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                // Restores the caller's SuspendGrouping, regroups with the current
                                // sort info and comparer if the copy marked groups dirty, and then
                                // puts back the saved groupsDirty value. Doing this in finally
                                // keeps grouping from staying suspended when a copy throws.
                                if ((flags & ModifierFlags.Shift) == ModifierFlags.Shift && groupModel != null)
                                {
                                    groupModel.SuspendGrouping = suspendGrouping;
                                    if (groupModel.groupsDirty)
                                    {
                                        groupModel.Group(groupModel.SortInfo, groupModel.GroupComparer);
                                    }
                                    groupModel.groupsDirty = groupsDirty;
                                }
                            }
                        }
                    }
                }
                else if (fromColumn == -1)
                {
                    bool dataDone, stylesDone, axisDone, spansDone;
                    GroupDataModel groupModel;
                    bool groupsDirty, suspendGrouping;

                    // Bulk stage, taken only when the row layout's AutoProcessEnhanced is 0.
                    if (rowLayout.AutoProcessEnhanced == 0)
                    {
                        // Worksheet data models copy rows through CopyInternal for Shift and
                        // update any table rules over the target rows. If that did not succeed, a
                        // styles-only API copy is made unless only values are wanted.
                        if (isWorksheetModel)
                        {
                            if ((flags & ModifierFlags.Shift) == ModifierFlags.Shift)
                            {
                                worksheetModel.CopyInternal(fromRow, -1, toRow, -1, rowCount, -1, options, valuesOnly, out copied);
                                if (tableRanges3.Count > 0)
                                {
                                    tableRanges3.UpdateRule(toRow, -1, rowCount, -1);
                                }
                            }

                            if (!copied && !valuesOnly)
                            {
                                copied = (bool)(result = (ActionResult<object>)((Worksheet)Worksheet).Copy(fromRow, -1, toRow, -1, rowCount, -1, ManipulationOptions.Styles | (includeColumnOptions ? ColumnManipulationOption : (ManipulationOptions)0)));
                            }

                            dataCopied = true;
                        }
                        else
                        {
                            copied = (bool)(result = (ActionResult<object>)((Worksheet)Worksheet).Copy(fromRow, -1, toRow, -1, rowCount, -1, options));
                        }

                        // The row header sheet is copied only after the main copy succeeded. Any
                        // failure is thrown from the stored result before the models run.
                        if (copied)
                        {
                            copied = (bool)(result = (ActionResult<object>)Worksheet.RowHeaderSheet.Copy(fromRow, -1, toRow, -1, rowCount, -1, options));
                        }

                        if (!copied)
                        {
                            ActionResultThrower.ThrowIfFailed(ref result);
                        }

                        // Same busy bracket as in the column branch, so nested calls skip the note
                        // refresh below.
                        bool wasBusy = this.isBusy;
                        this.isBusy = true;

                        // Shift without valuesOnly: the row header and data models each move all
                        // rows in one call.
                        if ((flags & ModifierFlags.Shift) == ModifierFlags.Shift && !valuesOnly)
                        {
                            if (rowHeaderModel is IRangeSupport)
                            {
                                ((IRangeSupport) rowHeaderModel).Copy(fromRow, -1, toRow, -1, rowCount, -1);
                                rowHeaderCopied = true;
                            }
                            if (dataModel is IRangeSupport)
                            {
                                if (!isWorksheetModel)
                                {
                                    ((IRangeSupport) dataModel).Copy(fromRow, -1, toRow, -1, rowCount, -1);
                                }
                                dataCopied = true;
                            }
                        }
                        // Outline row groups over the source rows are copied and pasted at toRow,
                        // and expansion is carried over; true selects rows.
                        if (!(this.rangeGroupModel is WorkSheetRangeGroupModel))
                        {
                            RangeGroupInfo group = this.rangeGroupModel.GetCopy(fromRow, rowCount, true);
                            if (group != null && group.HasChildren())
                            {
                                this.rangeGroupModel.PasteGroup(group, toRow, true);
                            }
                            ToggleGroupExpansion(fromRow, toRow, rowCount, true);
                        }

                        // Control covers row header styles, cell styles, sparklines and sticky
                        // notes, with the same worksheet-model skips as for columns.
                        if ((flags & ModifierFlags.Control) == ModifierFlags.Control)
                        {
                            if (rowHeaderStyleModel is IRangeSupport)
                            {
                                ((IRangeSupport) rowHeaderStyleModel).Copy(fromRow, -1, toRow, -1, rowCount, -1);
                                rowHeaderStyleCopied = true;
                            }
                            if (styleModel is IRangeSupport)
                            {
                                if (!(styleModel is WorksheetStyleModel))
                                {
                                    ((IRangeSupport) styleModel).Copy(fromRow, -1, toRow, -1, rowCount, -1);
                                }
                                styleCopied = true;
                            }
                            if (isWorksheetModel)
                            {
                                sparklinesCopied = true;
                            }
                            else if (!sparklinesCopied && sparklineContainer is IRangeSupport)
                            {
                                ((IRangeSupport) sparklineContainer).Copy(fromRow, -1, toRow, -1, rowCount, -1);
                                sparklinesCopied = true;
                            }

                            if (!isWorksheetModel)
                            {
                                CopyStickyNoteBlock(fromRow, -1, toRow, -1, rowCount, -1);
                            }
                        }

                        // Alt: row header spans and cell spans, one range call each.
                        if ((flags & ModifierFlags.Alt) == ModifierFlags.Alt)
                        {
                            if (rowHeaderSpanModel is IRangeSupport)
                            {
                                ((IRangeSupport) rowHeaderSpanModel).Copy(fromRow, -1, toRow, -1, rowCount, -1);
                                rowHeaderSpanCopied = true;
                            }
                            if (spanModel is IRangeSupport)
                            {
                                ((IRangeSupport) spanModel).Copy(fromRow, -1, toRow, -1, rowCount, -1);
                                spanCopied = true;
                            }
                        }

                        // Meta: row axis settings move through rowAxisModel when it is movable. A
                        // WorksheetAxisModel is only marked done.
                        if ((flags & ModifierFlags.Meta) == ModifierFlags.Meta && rowAxisModel is IMovable)
                        {
                            if (!(rowAxisModel is WorksheetAxisModel))
                            {
                                ((IMovable) rowAxisModel).Copy(fromRow, toRow, rowCount);
                            }
                            rowAxisCopied = true;
                        }

                        this.isBusy = wasBusy;

                        // Refreshes notes in every column of each target row, under the same
                        // conditions as the column branch. Example: toRow 10 and rowCount 2 update
                        // rows 10 and 11.
                        if (!isWorksheetModel && (flags & ModifierFlags.Control) == ModifierFlags.Control && !this.isBusy && AutoUpdateNotes)
                        {
                            for (int noteRow = toRow; noteRow < toRow + rowCount; noteRow++)
                            {
                                for (int noteColumn = 0; noteColumn < ColumnCount; noteColumn++)
                                {
                                    UpdateNotes(noteRow, noteColumn);
                                }
                            }
                        }
                    }

                    // Row parts are done when not requested or fully copied. Here styles need cell
                    // styles, row header styles and sparklines.
                    dataDone = (flags & ModifierFlags.Shift) != ModifierFlags.Shift || (flags & ModifierFlags.Shift) == ModifierFlags.Shift & dataCopied & rowHeaderCopied;
                    stylesDone = (flags & ModifierFlags.Control) != ModifierFlags.Control || (flags & ModifierFlags.Control) == ModifierFlags.Control & styleCopied & rowHeaderStyleCopied & sparklinesCopied;
                    axisDone = (flags & ModifierFlags.Meta) != ModifierFlags.Meta || (flags & ModifierFlags.Meta) == ModifierFlags.Meta & rowAxisCopied;
                    spansDone = (flags & ModifierFlags.Alt) != ModifierFlags.Alt || (flags & ModifierFlags.Alt) == ModifierFlags.Alt & rowHeaderSpanCopied & spanCopied;

                    if (!(dataDone & stylesDone & axisDone & spansDone))
                    {
                        // Same direction rule as for columns: copying downward iterates from the
                        // last row. Example: fromRow 5, toRow 7 and rowCount 4 visit 8→10, 7→9,
                        // 6→8 and 5→7, ending at rowEnd 4.
                        if (fromRow < toRow)
                        {
                            rowStart = fromRow + rowCount - 1;
                            toRowStart = toRow + rowCount - 1;
                            rowEnd = fromRow - 1;
                            rowStep = -1;
                        }
                        else
                        {
                            rowStart = fromRow;
                            toRowStart = toRow;
                            rowEnd = fromRow + rowCount;
                            rowStep = 1;
                        }

                        // Per-row API copies. Unlike the column loop, a failed row is thrown
                        // through ActionResultThrower straight away.
                        for (row = rowStart, toViewRow = toRowStart; row != rowEnd; row += rowStep, toViewRow += rowStep)
                        {
                            fromModelRow = GetModelRowFromViewRow(row);
                            toModelRow = GetModelRowFromViewRow(toViewRow);
                            if (isWorksheetModel)
                            {
                                if ((flags & ModifierFlags.Shift) == ModifierFlags.Shift)
                                {
                                    worksheetModel.CopyInternal(fromModelRow, -1, toModelRow, -1, 1, -1, options, valuesOnly, out copied);
                                }
                                if (!copied && !valuesOnly)
                                {
                                    copied = (bool)(result = (ActionResult<object>)((Worksheet)Worksheet).Copy(fromModelRow, -1, toModelRow, -1, 1, -1, ManipulationOptions.Styles | (includeColumnOptions ? ColumnManipulationOption : (ManipulationOptions)0)));
                                }
                            }
                            else
                            {
                                copied = (bool)(result = (ActionResult<object>)((Worksheet)Worksheet).Copy(fromModelRow, -1, toModelRow, -1, 1, -1, options));
                            }

                            if (copied)
                            {
                                copied = (bool)(result = (ActionResult<object>)Worksheet.RowHeaderSheet.Copy(fromModelRow, -1, toModelRow, -1, 1, -1, options));
                            }

                            if (!copied)
                            {
                                ActionResultThrower.ThrowIfFailed(ref result);
                            }

                            // Data, styles and the row axis then move through their range-aware
                            // models for each row, with each part flagged once its block runs.
                            if ((flags & ModifierFlags.Shift) == ModifierFlags.Shift && !valuesOnly && !dataCopied && dataModel is IRangeSupport)
                            {
                                if (!isWorksheetModel)    // API already copies the data
                                {
                                    ((IRangeSupport) dataModel).Copy(fromModelRow, -1, toModelRow, -1, 1, -1);
                                }
                                dataCopied = true;
                            }

                            if ((flags & ModifierFlags.Control) == ModifierFlags.Control && !styleCopied && styleModel is IRangeSupport)
                            {
                                if (!(styleModel is WorksheetStyleModel))
                                {
                                    ((IRangeSupport) styleModel).Copy(fromModelRow, -1, toModelRow, -1, 1, -1);
                                }
                                styleCopied = true;
                            }

                            if ((flags & ModifierFlags.Meta) == ModifierFlags.Meta && !rowAxisCopied && rowAxisModel is IMovable)
                            {
                                if (!(rowAxisModel is WorksheetAxisModel))
                                {
                                    ((IMovable) rowAxisModel).Copy(fromModelRow, toModelRow, 1);
                                }
                                rowAxisCopied = true;
                            }
                        }

                        // Row header values still missing move row by row through the header
                        // model's range copy.
                        if ((flags & ModifierFlags.Shift) == ModifierFlags.Shift && !valuesOnly && !rowHeaderCopied && rowHeaderModel is IRangeSupport)
                        {
                            for (row = rowStart, toViewRow = toRowStart; row != rowEnd; row += rowStep, toViewRow += rowStep)
                            {
                                fromModelRow = GetModelRowFromViewRow(row);
                                toModelRow = GetModelRowFromViewRow(toViewRow);
                                ((IRangeSupport) rowHeaderModel).Copy(fromModelRow, -1, toModelRow, -1, 1, -1);
                            }
                            rowHeaderCopied = true;
                        }

                        // Control parts still missing are copied row by row: row header styles,
                        // cell styles and, for non-worksheet models, sparklines.
                        if ((flags & ModifierFlags.Control) == ModifierFlags.Control)
                        {
                            if (!rowHeaderStyleCopied && rowHeaderStyleModel is IRangeSupport)
                            {
                                for (row = rowStart, toViewRow = toRowStart; row != rowEnd; row += rowStep, toViewRow += rowStep)
                                {
                                    fromModelRow = GetModelRowFromViewRow(row);
                                    toModelRow = GetModelRowFromViewRow(toViewRow);
                                    ((IRangeSupport) rowHeaderStyleModel).Copy(fromModelRow, -1, toModelRow, -1, 1, -1);
                                }
                                rowHeaderStyleCopied = true;
                            }
                            if (!styleCopied && styleModel is IRangeSupport)
                            {
                                for (row = rowStart, toViewRow = toRowStart; row != rowEnd; row += rowStep, toViewRow += rowStep)
                                {
                                    fromModelRow = GetModelRowFromViewRow(row);
                                    toModelRow = GetModelRowFromViewRow(toViewRow);
                                    ((IRangeSupport) styleModel).Copy(fromModelRow, -1, toModelRow, -1, 1, -1);
                                }
                                styleCopied = true;
                            }
                            if (isWorksheetModel)
                            {
                                sparklinesCopied = true;
                            }
                            else if (!sparklinesCopied && sparklineContainer is IRangeSupport)
                            {
                                for (row = rowStart, toViewRow = toRowStart; row != rowEnd; row += rowStep, toViewRow += rowStep)
                                {
                                    fromModelRow = GetModelRowFromViewRow(row);
                                    toModelRow = GetModelRowFromViewRow(toViewRow);
                                    ((IRangeSupport) sparklineContainer).Copy(fromModelRow, -1, toModelRow, -1, 1, -1);
                                }
                                sparklinesCopied = true;
                            }
                        }

                        // Alt parts still missing are copied row by row: row header spans and cell
                        // spans.
                        if ((flags & ModifierFlags.Alt) == ModifierFlags.Alt)
                        {
                            if (!rowHeaderSpanCopied && rowHeaderSpanModel is IRangeSupport)
                            {
                                for (row = rowStart, toViewRow = toRowStart; row != rowEnd; row += rowStep, toViewRow += rowStep)
                                {
                                    fromModelRow = GetModelRowFromViewRow(row);
                                    toModelRow = GetModelRowFromViewRow(toViewRow);
                                    ((IRangeSupport) rowHeaderSpanModel).Copy(fromModelRow, -1, toModelRow, -1, 1, -1);
                                }
                                rowHeaderSpanCopied = true;
                            }
                            if (!spanCopied && spanModel is IRangeSupport)
                            {
                                for (row = rowStart, toViewRow = toRowStart; row != rowEnd; row += rowStep, toViewRow += rowStep)
                                {
                                    fromModelRow = GetModelRowFromViewRow(row);
                                    toModelRow = GetModelRowFromViewRow(toViewRow);
                                    ((IRangeSupport) spanModel).Copy(fromModelRow, -1, toModelRow, -1, 1, -1);
                                }
                                spanCopied = true;
                            }
                        }

                        // Recheck after stage two. Sparklines no longer count toward stylesDone
                        // here.
                        dataDone = (flags & ModifierFlags.Shift) != ModifierFlags.Shift || (flags & ModifierFlags.Shift) == ModifierFlags.Shift & dataCopied & rowHeaderCopied;
                        stylesDone = (flags & ModifierFlags.Control) != ModifierFlags.Control || (flags & ModifierFlags.Control) == ModifierFlags.Control & styleCopied & rowHeaderStyleCopied;
                        axisDone = (flags & ModifierFlags.Meta) != ModifierFlags.Meta || (flags & ModifierFlags.Meta) == ModifierFlags.Meta & rowAxisCopied;
                        spansDone = (flags & ModifierFlags.Alt) != ModifierFlags.Alt || (flags & ModifierFlags.Alt) == ModifierFlags.Alt & rowHeaderSpanCopied & spanCopied;

                        // Stage three copies whatever the models could not copy by range.
                        if (!(dataDone & stylesDone & axisDone & spansDone))
                        {
                            // Row header values: the row-level expression (column -1) first, then
                            // each header column's value. Note, tag and expression are copied too
                            // unless only values are wanted.
                            if ((flags & ModifierFlags.Shift) == ModifierFlags.Shift && !rowHeaderCopied)
                            {
                                for (row = rowStart, toViewRow = toRowStart; row != rowEnd; row += rowStep, toViewRow += rowStep)
                                {
                                    fromModelRow = GetModelRowFromViewRow(row);
                                    toModelRow = GetModelRowFromViewRow(toViewRow);
                                    if (rowHeaderModel is IExpressionSupport && !valuesOnly)
                                    {
                                        ((IExpressionSupport) rowHeaderModel).SetExpression(toModelRow, -1, ((IExpressionSupport) rowHeaderModel).GetExpression(fromModelRow, -1));
                                    }
                                    for (column = 0; column < rowHeaderModel.ColumnCount; column++)
                                    {
                                        value = rowHeaderModel.GetValue(fromModelRow, column);
                                        if (!valuesOnly)
                                        {
                                            rowHeaderModel.SetNote(toModelRow, column, rowHeaderModel.GetNote(fromModelRow, column));
                                            rowHeaderModel.SetTag(toModelRow, column, rowHeaderModel.GetTag(fromModelRow, column));
                                            if (rowHeaderModel is IExpressionSupport)
                                            {
                                                ((IExpressionSupport) rowHeaderModel).SetExpression(toModelRow, column, ((IExpressionSupport) rowHeaderModel).GetExpression(fromModelRow, column));
                                            }
                                        }
                                        // The alternating index is the target view row, toRow +
                                        // (row - fromRow). Example: fromRow 4, toRow 10 and row 6
                                        // give 12, which with AltRowCount 2 selects index 0.
                                        rowHeaderStyleModel.GetCompositeInfo(toModelRow, column, (toRow + row - fromRow) % rowHeaderStyleModel.AltRowCount, info);
                                        editor = info.Editor;
                                        if (editor == null || editor.IsValid(value))
                                        {
                                            try
                                            {
                                                rowHeaderModel.SetValue(toModelRow, column, value);
                                            }
                                            catch { }
                                        }
                                    }
                                }
                            }
                            // Grouping is suspended during Shift copies and restored in finally,
                            // as in the column branch.
                            groupModel = dataModel as GroupDataModel;
                            groupsDirty = false;
                            suspendGrouping = false;
                            if ((flags & ModifierFlags.Shift) == ModifierFlags.Shift && groupModel != null)
                            {
                                groupsDirty = groupModel.groupsDirty;
                                suspendGrouping = groupModel.SuspendGrouping;
                                groupModel.SuspendGrouping = true;
                            }
                            try
                            {
                                // Data values, and unless values-only also notes, tags and
                                // expressions, are copied across every column of each target row.
                                if ((flags & ModifierFlags.Shift) == ModifierFlags.Shift && !dataCopied)
                                {
                                    for (row = rowStart, toViewRow = toRowStart; row != rowEnd; row += rowStep, toViewRow += rowStep)
                                    {
                                        fromModelRow = GetModelRowFromViewRow(row);
                                        toModelRow = GetModelRowFromViewRow(toViewRow);
                                        if (dataModel is IExpressionSupport && !valuesOnly)
                                        {
                                            ((IExpressionSupport) dataModel).SetExpression(toModelRow, -1, ((IExpressionSupport) dataModel).GetExpression(fromModelRow, -1));
                                        }
                                        for (column = 0; column < dataModel.ColumnCount; column++)
                                        {
                                            value = dataModel.GetValue(fromModelRow, column);
                                            if (!valuesOnly)
                                            {
                                                dataModel.SetNote(toModelRow, column, dataModel.GetNote(fromModelRow, column));
                                                dataModel.SetTag(toModelRow, column, dataModel.GetTag(fromModelRow, column));
                                                if (dataModel is IExpressionSupport)
                                                {
                                                    ((IExpressionSupport) dataModel).SetExpression(toModelRow, column, ((IExpressionSupport) dataModel).GetExpression(fromModelRow, column));
                                                }
                                            }
                                            // The editor check uses the target cell's composite
                                            // style, with the alternating index taken from the
                                            // target view row.
                                            styleModel.GetCompositeInfo(toModelRow, column, (toRow + row - fromRow) % styleModel.AltRowCount, info);
                                            editor = info.Editor;
                                            if (editor == null || editor.IsValid(value))
                                            {
                                                try
                                                {
                                                    dataModel.SetValue(toModelRow, column, value);
                                                }
                                                catch { }
                                            }
                                        }
                                    }
                                }
                                // Direct style info: the row-level entry (column -1) first, then
                                // each cell, for row headers and then cells.
                                if ((flags & ModifierFlags.Control) == ModifierFlags.Control)
                                {
                                    if (!rowHeaderStyleCopied)
                                    {
                                        for (row = rowStart, toViewRow = toRowStart; row != rowEnd; row += rowStep, toViewRow += rowStep)
                                        {
                                            fromModelRow = GetModelRowFromViewRow(row);
                                            toModelRow = GetModelRowFromViewRow(toViewRow);
                                            rowHeaderStyleModel.GetDirectInfo(fromModelRow, -1, info);
                                            rowHeaderStyleModel.SetDirectInfo(toModelRow, -1, info);
                                            for (column = 0; column < rowHeaderModel.ColumnCount; column++)
                                            {
                                                rowHeaderStyleModel.GetDirectInfo(fromModelRow, column, info);
                                                rowHeaderStyleModel.SetDirectInfo(toModelRow, column, info);
                                            }
                                        }
                                    }
                                    if (!styleCopied)
                                    {
                                        for (row = rowStart, toViewRow = toRowStart; row != rowEnd; row += rowStep, toViewRow += rowStep)
                                        {
                                            fromModelRow = GetModelRowFromViewRow(row);
                                            toModelRow = GetModelRowFromViewRow(toViewRow);
                                            styleModel.GetDirectInfo(fromModelRow, -1, info);
                                            styleModel.SetDirectInfo(toModelRow, -1, info);
                                            for (column = 0; column < dataModel.ColumnCount; column++)
                                            {
                                                styleModel.GetDirectInfo(fromModelRow, column, info);
                                                styleModel.SetDirectInfo(toModelRow, column, info);
                                            }
                                        }
                                    }
                                }

                                // Row axis properties are copied pair by pair when Meta was not
                                // handled by a movable model.
                                if ((flags & ModifierFlags.Meta) == ModifierFlags.Meta && !rowAxisCopied)
                                {
                                    for (row = rowStart, toViewRow = toRowStart; row != rowEnd; row += rowStep, toViewRow += rowStep)
                                    {
                                        fromModelRow = GetModelRowFromViewRow(row);
                                        toModelRow = GetModelRowFromViewRow(toViewRow);
                                        rowAxisModel.SetMergePolicy(toModelRow, rowAxisModel.GetMergePolicy(fromModelRow));
                                        rowAxisModel.SetPageBreak(toModelRow, rowAxisModel.GetPageBreak(fromModelRow));
                                        rowAxisModel.SetResizable(toModelRow, rowAxisModel.GetResizable(fromModelRow));
                                        rowAxisModel.SetSize(toModelRow, rowAxisModel.GetSize(fromModelRow));
                                        rowAxisModel.SetSortIndicator(toModelRow, rowAxisModel.GetSortIndicator(fromModelRow));
                                        rowAxisModel.SetTag(toModelRow, rowAxisModel.GetTag(fromModelRow));
                                        rowAxisModel.SetVisible(toModelRow, rowAxisModel.GetVisible(fromModelRow));
                                    }
                                }

                                // Row spans are rebuilt cell by cell; only a source anchor re-adds
                                // a span at the target.
                                if ((flags & ModifierFlags.Alt) == ModifierFlags.Alt)
                                {
                                    if (!rowHeaderSpanCopied)
                                    {
                                        for (row = rowStart, toViewRow = toRowStart; row != rowEnd; row += rowStep, toViewRow += rowStep)
                                        {
                                            fromModelRow = GetModelRowFromViewRow(row);
                                            toModelRow = GetModelRowFromViewRow(toViewRow);

                                            for (column = 0; column < rowHeaderModel.ColumnCount; column++)
                                            {
                                                span = rowHeaderSpanModel.Find(fromModelRow, column);
                                                rowHeaderSpanModel.Remove(toModelRow, column);
                                                if (span != null && span.Row == fromModelRow && span.Column == column)
                                                {
                                                    rowHeaderSpanModel.Add(toModelRow, column, span.RowCount, span.ColumnCount);
                                                }
                                            }
                                        }
                                    }

                                    if (!spanCopied)
                                    {
                                        for (row = rowStart, toViewRow = toRowStart; row != rowEnd; row += rowStep, toViewRow += rowStep)
                                        {
                                            fromModelRow = GetModelRowFromViewRow(row);
                                            toModelRow = GetModelRowFromViewRow(toViewRow);

                                            for (column = 0; column < dataModel.ColumnCount; column++)
                                            {
                                                span = spanModel.Find(fromModelRow, column);
                                                spanModel.Remove(toModelRow, column);
                                                if (span != null && fromModelRow == span.Row && column == span.Column)
                                                {
                                                    spanModel.Add(toModelRow, column, span.RowCount, span.ColumnCount);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                // Restores grouping state and regroups if needed, as in the column
                                // branch.
                                if ((flags & ModifierFlags.Shift) == ModifierFlags.Shift && groupModel != null)
                                {
                                    groupModel.SuspendGrouping = suspendGrouping;
                                    if (groupModel.groupsDirty)
                                    {
                                        groupModel.Group(groupModel.SortInfo, groupModel.GroupComparer);
                                    }
                                    groupModel.groupsDirty = groupsDirty;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Cell-block branch. Both dimensions are iterated; it copies data, styles,
                    // sparklines, spans and sticky notes, with no header, footer or axis parts.
                    bool dataDone, stylesDone, spansDone;
                    GroupDataModel groupModel;
                    bool groupsDirty, suspendGrouping;
					// The bulk stage needs both the row and column layouts to have
					// AutoProcessEnhanced 0.
					if (rowLayout.AutoProcessEnhanced == 0 && columnLayout.AutoProcessEnhanced == 0)
					{
						if (isWorksheetModel)
						{
							// For worksheet data models, CopyInternal runs only for Shift without
							// valuesOnly, and table rules are updated over the target block.
							// Reserved2 also calls CopyNonScData on the same rectangle.
							if ((flags & ModifierFlags.Shift) == ModifierFlags.Shift && !valuesOnly)
							{
								worksheetModel.CopyInternal(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, options, valuesOnly, out copied);
                                if (tableRanges3.Count > 0)
                                {
                                    tableRanges3.UpdateRule(toRow, toColumn, rowCount, columnCount);
                                }
								if ((flags & ModifierFlags.Reserved2) != 0)
								{
									worksheetModel.CopyNonScData(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, worksheetModel, true, false, true);
								}
							}
							// Without a successful internal copy, a styles-only API copy is made.
							// CellSpans joins it only when flags equal exactly
							// Control|Alt|Meta|Super|Hyper|Reserved1|Reserved2.
							if (!copied && !valuesOnly)
							{
								ManipulationOptions styleOptions = ManipulationOptions.Styles | (includeColumnOptions ? ColumnManipulationOption : (ManipulationOptions)0);
								if ((flags & ModifierFlags.Reserved1) != 0 && flags == (ModifierFlags.Control | ModifierFlags.Alt | ModifierFlags.Meta | ModifierFlags.Super | ModifierFlags.Hyper | ModifierFlags.Reserved1 | ModifierFlags.Reserved2))
								{
									styleOptions |= ManipulationOptions.CellSpans;
								}

								copied = (bool)(result = (ActionResult<object>)((Worksheet)Worksheet).Copy(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, styleOptions));
							}
							// Data counts as done for worksheet models unless only values were
							// requested; in that case dataDone depends on the later stages.
							if (!valuesOnly)
							{
								dataCopied = true;
							}
						}
						else
						{
							// Other data models use the API copy with the full options.
							copied = (bool)(result = (ActionResult<object>)((Worksheet)Worksheet).Copy(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, options));
						}
						// Failures are raised only when values-only is off; a values-only copy
						// goes on after a failed API call.
						if (!valuesOnly && !copied)
						{
							ActionResultThrower.ThrowIfFailed(ref result);
						}

						bool wasBusy = this.isBusy;
						this.isBusy = true;

						// Shift without valuesOnly: the data model copies the whole block in one
						// call, or only marks it done for worksheet models.
						if ((flags & ModifierFlags.Shift) == ModifierFlags.Shift && !valuesOnly && dataModel is IRangeSupport)
						{
							if (!isWorksheetModel)	 // API already copies the data
							{
								((IRangeSupport) dataModel).Copy(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
							}
							dataCopied = true;
						}

                        // Control: the style flag takes the value of copied, so after a failed or
                        // skipped API copy the styles are left for the fallbacks.
                        if ((flags & ModifierFlags.Control) == ModifierFlags.Control)
						{
							if (styleModel is IRangeSupport)
							{
								if (!(styleModel is WorksheetStyleModel))
								{
									((IRangeSupport) styleModel).Copy(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
								}
								styleCopied = copied;
							}

							if (isWorksheetModel)
							{
								sparklinesCopied = true;
							}
							else if (!sparklinesCopied && sparklineContainer is IRangeSupport)
							{
								((IRangeSupport) sparklineContainer).Copy(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
								sparklinesCopied = true;
							}
						}

						// Alt: cell spans move in one range call when the span model supports it.
						if ((flags & ModifierFlags.Alt) == ModifierFlags.Alt && spanModel is IRangeSupport)
						{
							((IRangeSupport) spanModel).Copy(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
							spanCopied = true;
						}

						// Sticky notes are copied for non-worksheet models when Control is set.
						if (!isWorksheetModel && (flags & ModifierFlags.Control) == ModifierFlags.Control)
						{
							CopyStickyNoteBlock(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
						}

						this.isBusy = wasBusy;

						// Notes are refreshed over the target block under the same busy and
						// AutoUpdateNotes conditions as the other branches. Example: toRow 2,
						// toColumn 3 and a 2x2 block update (2,3), (2,4), (3,3) and (3,4).
						if (!isWorksheetModel && (flags & ModifierFlags.Control) == ModifierFlags.Control && !this.isBusy && AutoUpdateNotes)
						{
							for (int noteRow = toRow; noteRow < toRow + rowCount; noteRow++)
							{
								for (int noteColumn = toColumn; noteColumn < toColumn + columnCount; noteColumn++)
								{
									UpdateNotes(noteRow, noteColumn);
								}
							}
						}
					}

					// Block parts are done when not requested or copied; styles need both cell
					// styles and sparklines.
					dataDone = (flags & ModifierFlags.Shift) != ModifierFlags.Shift || (flags & ModifierFlags.Shift) == ModifierFlags.Shift & dataCopied;
					stylesDone = (flags & ModifierFlags.Control) != ModifierFlags.Control || (flags & ModifierFlags.Control) == ModifierFlags.Control & styleCopied & sparklinesCopied;
					spansDone = (flags & ModifierFlags.Alt) != ModifierFlags.Alt || (flags & ModifierFlags.Alt) == ModifierFlags.Alt & spanCopied;

					// The fallbacks pick each axis's direction on its own. Example: a block moving
					// down and left iterates rows from the bottom and columns from the left.
					if (!(dataDone & stylesDone & spansDone))
					{
						if (fromRow < toRow)
						{
							rowStart = fromRow + rowCount - 1;
							toRowStart = toRow + rowCount - 1;
							rowEnd = fromRow - 1;
							rowStep = -1;
						}
						else
						{
							rowStart = fromRow;
							toRowStart = toRow;
							rowEnd = fromRow + rowCount;
							rowStep = 1;
						}
						if (fromColumn < toColumn)
						{
							columnStart = fromColumn + columnCount - 1;
							toColumnStart = toColumn + columnCount - 1;
							columnEnd = fromColumn - 1;
							columnStep = -1;
						}
						else
						{
							columnStart = fromColumn;
							toColumnStart = toColumn;
							columnEnd = fromColumn + columnCount;
							columnStep = 1;
						}

						// Stage one walks every cell pair in that order, mapping the view row once
						// per row and the view column once per cell.
						for (row = rowStart, toViewRow = toRowStart; row != rowEnd; row += rowStep, toViewRow += rowStep)
						{
							fromModelRow = GetModelRowFromViewRow(row);
							toModelRow = GetModelRowFromViewRow(toViewRow);
							for (column = columnStart, toViewColumn = toColumnStart; column != columnEnd; column += columnStep, toViewColumn += columnStep)
							{
								fromModelColumn = GetModelColumnFromViewColumn(column);
								toModelColumn = GetModelColumnFromViewColumn(toViewColumn);
								// Worksheet models run CopyInternal per cell for Shift without
								// valuesOnly, and otherwise a styles-only API copy; other models
								// use the full-option API copy. Failures throw unless only values
								// are wanted.
								if (isWorksheetModel)
								{
									if ((flags & ModifierFlags.Shift) == ModifierFlags.Shift && !valuesOnly)
									{
										worksheetModel.CopyInternal(fromModelRow, fromModelColumn, toModelRow, toModelColumn, 1, 1, options, valuesOnly, out copied);
									}
									if (!copied && !valuesOnly)
									{
										copied = (bool)(result = (ActionResult<object>)((Worksheet)Worksheet).Copy(fromModelRow, fromModelColumn, toModelRow, toModelColumn, 1, 1, ManipulationOptions.Styles | (includeColumnOptions ? ColumnManipulationOption : (ManipulationOptions)0)));
									}
								}
								else
								{
									copied = (bool)(result = (ActionResult<object>)((Worksheet)Worksheet).Copy(fromModelRow, fromModelColumn, toModelRow, toModelColumn, 1, 1, options));
								}

								if (!valuesOnly && !copied)
								{
									ActionResultThrower.ThrowIfFailed(ref result);
								}

								// Data and styles move cell by cell through their range models.
								// This block only runs for Shift without valuesOnly, so the style
								// step inside it also needs Shift.
								if ((flags & ModifierFlags.Shift) == ModifierFlags.Shift && !valuesOnly)
								{
									if (!dataCopied && dataModel is IRangeSupport)
									{
										if (!isWorksheetModel)  // API already copies the data
										{
											((IRangeSupport) dataModel).Copy(fromModelRow, fromModelColumn, toModelRow, toModelColumn, 1, 1);
										}
										dataCopied = true;
									}
                                    if ((flags & ModifierFlags.Control) == ModifierFlags.Control && !styleCopied && styleModel is IRangeSupport)
                                    {
                                        if (!(styleModel is WorksheetStyleModel))
                                        {
                                            ((IRangeSupport) styleModel).Copy(fromModelRow, fromModelColumn, toModelRow, toModelColumn, 1, 1);
                                        }
                                        styleCopied = true;
                                    }
								}
							}
						}
						// Control parts still missing are copied cell by cell: cell styles and,
						// for non-worksheet models, sparklines.
						if ((flags & ModifierFlags.Control) == ModifierFlags.Control)
						{
							if (!styleCopied && styleModel is IRangeSupport)
							{
								for (row = rowStart, toViewRow = toRowStart; row != rowEnd; row += rowStep, toViewRow += rowStep)
								{
									fromModelRow = GetModelRowFromViewRow(row);
									toModelRow = GetModelRowFromViewRow(toViewRow);
									for (column = columnStart, toViewColumn = toColumnStart; column != columnEnd; column += columnStep, toViewColumn += columnStep)
									{
										fromModelColumn = GetModelColumnFromViewColumn(column);
										toModelColumn = GetModelColumnFromViewColumn(toViewColumn);
										((IRangeSupport) styleModel).Copy(fromModelRow, fromModelColumn, toModelRow, toModelColumn, 1, 1);
									}
								}
								styleCopied = true;
							}

							if (isWorksheetModel)
							{
								sparklinesCopied = true;
							}
							else if (!sparklinesCopied && sparklineContainer is IRangeSupport)
							{
								for (row = rowStart, toViewRow = toRowStart; row != rowEnd; row += rowStep, toViewRow += rowStep)
								{
									fromModelRow = GetModelRowFromViewRow(row);
									toModelRow = GetModelRowFromViewRow(toViewRow);
									for (column = columnStart, toViewColumn = toColumnStart; column != columnEnd; column += columnStep, toViewColumn += columnStep)
									{
										fromModelColumn = GetModelColumnFromViewColumn(column);
										toModelColumn = GetModelColumnFromViewColumn(toViewColumn);
										((IRangeSupport) sparklineContainer).Copy(fromModelRow, fromModelColumn, toModelRow, toModelColumn, 1, 1);
									}
								}
								sparklinesCopied = true;
							}
						}

						// Alt spans still missing are copied cell by cell through the span model's
						// range copy.
						if ((flags & ModifierFlags.Alt) == ModifierFlags.Alt && !spanCopied && spanModel is IRangeSupport)
						{
							for (row = rowStart, toViewRow = toRowStart; row != rowEnd; row += rowStep, toViewRow += rowStep)
							{
								fromModelRow = GetModelRowFromViewRow(row);
								toModelRow = GetModelRowFromViewRow(toViewRow);
								for (column = columnStart, toViewColumn = toColumnStart; column != columnEnd; column += columnStep, toViewColumn += columnStep)
								{
									fromModelColumn = GetModelColumnFromViewColumn(column);
									toModelColumn = GetModelColumnFromViewColumn(toViewColumn);
									((IRangeSupport) spanModel).Copy(fromModelRow, fromModelColumn, toModelRow, toModelColumn, 1, 1);
								}
							}
							spanCopied = true;
						}

						// Recheck after stage two; here styles depend only on the cell-style flag.
						dataDone = (flags & ModifierFlags.Shift) != ModifierFlags.Shift || (flags & ModifierFlags.Shift) == ModifierFlags.Shift & dataCopied;
						stylesDone = (flags & ModifierFlags.Control) != ModifierFlags.Control || (flags & ModifierFlags.Control) == ModifierFlags.Control & styleCopied;
						spansDone = (flags & ModifierFlags.Alt) != ModifierFlags.Alt || (flags & ModifierFlags.Alt) == ModifierFlags.Alt & spanCopied;

						// Stage three: value-by-value copying for models without range support.
						if (!(dataDone & stylesDone & spansDone))
						{
							groupModel = dataModel as GroupDataModel;
							groupsDirty = false;
							suspendGrouping = false;
							if ((flags & ModifierFlags.Shift) == ModifierFlags.Shift && groupModel != null)
							{
								groupsDirty = groupModel.groupsDirty;
								suspendGrouping = groupModel.SuspendGrouping;
								groupModel.SuspendGrouping = true;
							}
							try
							{
								// Values are copied cell by cell, with note, tag and expression as
								// well unless only values are wanted.
								if ((flags & ModifierFlags.Shift) == ModifierFlags.Shift && !dataCopied)
								{
									for (row = rowStart, toViewRow = toRowStart; row != rowEnd; row += rowStep, toViewRow += rowStep)
									{
										fromModelRow = GetModelRowFromViewRow(row);
										toModelRow = GetModelRowFromViewRow(toViewRow);
										for (column = columnStart, toViewColumn = toColumnStart; column != columnEnd; column += columnStep, toViewColumn += columnStep)
										{
											fromModelColumn = GetModelColumnFromViewColumn(column);
											toModelColumn = GetModelColumnFromViewColumn(toViewColumn);
											value = dataModel.GetValue(fromModelRow, fromModelColumn);
											if (!valuesOnly)
											{
												dataModel.SetNote(toModelRow, toModelColumn, dataModel.GetNote(fromModelRow, fromModelColumn));
												dataModel.SetTag(toModelRow, toModelColumn, dataModel.GetTag(fromModelRow, fromModelColumn));
												if (dataModel is IExpressionSupport)
												{
													((IExpressionSupport) dataModel).SetExpression(toModelRow, toModelColumn, ((IExpressionSupport) dataModel).GetExpression(fromModelRow, fromModelColumn));
												}
											}
											// Finds the target editor from the composite style,
											// using the target view row for the alternating index.
											styleModel.GetCompositeInfo(toModelRow, toModelColumn, (toRow + row - fromRow) % styleModel.AltRowCount, info);
											editor = info.Editor;
											bool invalid = false;
											bool setValue = true;
                                            // When the editor rejects the value, edit-type and
                                            // rich-text cell types get a second try: the value's
                                            // string form is parsed and written if the result is
                                            // non-null. Other editors skip the write. In every
                                            // rejected case the cell is flagged invalid.
                                            if (editor != null && !editor.IsValid(value))
                                            {
                                                if (editor is EditBaseCellType || editor is RichTextCellType)
                                                {
                                                    // Parse receives the string itself, or ToString() of
                                                    // any other value.
                                                    value = ((BaseCellType) editor).Parse((value is string) ? (string)value : value.ToString());
                                                    invalid = true;
													if (value == null)
													{
														setValue = false;
													}
                                                }
                                                else
                                                {
                                                    setValue = false;
                                                    invalid = true;
                                                }
                                            }

                                            // After writing, an invalid flag throws so the catch
                                            // reports the cell. Exceptions from SetValue go to the
                                            // same handler.
                                            try
                                            {
												if ((flags & ModifierFlags.Shift) == ModifierFlags.Shift)
												{
                                                    if (setValue)
                                                    {
                                                        dataModel.SetValue(toModelRow, toModelColumn, value);
                                                    }

                                                    if (invalid)
                                                    {
                                                        throw new Exception();
                                                    }
												}
                                            }
                                            catch (Exception ex)
                                            {
                                                // The error goes to the first view whose owner
                                                // control has focus. With no focused view it is
                                                // dropped and the loop moves on.
                                                SpreadView activeView = null;
                                                foreach (SpreadView view in this.spreadViews)
                                                {
                                                    if (view.Owner.ContainsFocus)
                                                    {
                                                        activeView = view;
                                                        break;
                                                    }
                                                }
                                                // OnEditError gets the target view row and column;
                                                // when it returns false, ProcessEditError handles
                                                // the cell.
                                                if (activeView != null && !activeView.Owner.OnEditError(activeView, true, EditError.InvalidCellData, toViewRow, toViewColumn, "Invalid value.", ex, false))
                                                {
                                                    activeView.Owner.ProcessEditError(activeView, EditError.InvalidCellData, toViewRow, toViewColumn);
                                                }
                                            }
                                        }
									}
								}

								// Control styles still missing are copied as direct style info,
								// cell by cell.
								if ((flags & ModifierFlags.Control) == ModifierFlags.Control && !styleCopied)
								{
									for (row = rowStart, toViewRow = toRowStart; row != rowEnd; row += rowStep, toViewRow += rowStep)
									{
										fromModelRow = GetModelRowFromViewRow(row);
										toModelRow = GetModelRowFromViewRow(toViewRow);
										for (column = columnStart, toViewColumn = toColumnStart; column != columnEnd; column += columnStep, toViewColumn += columnStep)
										{
											fromModelColumn = GetModelColumnFromViewColumn(column);
											toModelColumn = GetModelColumnFromViewColumn(toViewColumn);
											styleModel.GetDirectInfo(fromModelRow, fromModelColumn, info);
											styleModel.SetDirectInfo(toModelRow, toModelColumn, info);
										}
									}
								}
							}
							finally
							{
								// Restores grouping and regroups if needed. In this branch the
								// span rebuild comes after the finally, outside the suspended
								// period.
								if ((flags & ModifierFlags.Shift) == ModifierFlags.Shift && groupModel != null)
								{
									groupModel.SuspendGrouping = suspendGrouping;
									if (groupModel.groupsDirty)
									{
										groupModel.Group(groupModel.SortInfo, groupModel.GroupComparer);
									}
									groupModel.groupsDirty = groupsDirty;
								}
							}

							// Spans are rebuilt cell by cell, and a span is re-added only when its
							// anchor is the source cell.
							if ((flags & ModifierFlags.Alt) == ModifierFlags.Alt && !spanCopied)
							{
								for (row = rowStart, toViewRow = toRowStart; row != rowEnd; row += rowStep, toViewRow += rowStep)
								{
									fromModelRow = GetModelRowFromViewRow(row);
									toModelRow = GetModelRowFromViewRow(toViewRow);
									for (column = columnStart, toViewColumn = toColumnStart; column != columnEnd; column += columnStep, toViewColumn += columnStep)
									{
										fromModelColumn = GetModelColumnFromViewColumn(column);
										toModelColumn = GetModelColumnFromViewColumn(toViewColumn);
										span = spanModel.Find(fromModelRow, fromModelColumn);
										spanModel.Remove(toModelRow, toModelColumn);
										if (span != null && span.Row == fromModelRow && span.Column == fromModelColumn)
										{
											spanModel.Add(toModelRow, toModelColumn, span.RowCount, span.ColumnCount);
										}
									}
								}
							}
						}
					}
				}

			    // Every view repaints the target area using the caller's indices and the clamped
			    // counts. -1 values pass through for whole rows or columns.
			    foreach (SpreadView view in this.spreadViews)
			    {
			        view.InvalidateCells(toRow, toColumn, rowCount, columnCount);
			    }
			}
		}
	}
}
