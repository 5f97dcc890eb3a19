/*
 * Computes how wide a sheet column must be to fit its header, footer and data cells, along with
 * helpers that walk the data and style models to find non-empty or styled cells. The public
 * GetPreferredColumnWidth overloads turn their bool arguments into PreferredSizeColumnOptions
 * flags, and every overload ends in MeasurePreferredColumnWidth. That method measures the column
 * header rows, then the footer rows, then the data rows. It picks the data rows by merging
 * FindNextNonEmptyRowInColumn with FindNextStyledRowInColumn, asks each cell's renderer for a
 * preferred size, and keeps the largest border-adjusted width. One Graphics, one Appearance and
 * one StyleInfo are created per measurement, refilled for each cell, and the Graphics is disposed
 * in a finally block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents a sheet in a FarPoint.Win.Spread.RalraNo control.
	/// </summary>
	public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation, ISerializePresentation2, ISerializable, IDeserializationCallback, ISupportInitialize, ICloneable, IDisposable, IFilterSupport, ISerializeDrawing, ISerializeSupport3, ISerializeStyles2, IRangeGroupSupport, global::IImportState, ICustomTypeDescriptor
	{
		/// <summary>
		/// Gives the style model a new BuiltInStyleModel as its parent, but only when the model
		/// supports parent models and has no parent yet. An existing parent is kept, and models
		/// without the interface are left unchanged.
		/// </summary>
		internal void EnsureParentStyleModel()
		{
			if (styleModel is FarPoint.Win.Spread.Model.IParentStyleModelSupport && ((FarPoint.Win.Spread.Model.IParentStyleModelSupport)styleModel).Parent == null)
			{
				((FarPoint.Win.Spread.Model.IParentStyleModelSupport)styleModel).Parent = new BuiltInStyleModel();
			}
		}
		/// <summary>
		/// Returns the first row after row that holds a value in the given column, or in any column
		/// when column is -1. Returns -1 when there is no such row, when the sheet has no rows or
		/// columns, when column is out of range, or when row is already the last row.
		/// </summary>
		internal int FindNextNonEmptyRowInColumn(int column, int row)
		{
			int result = -1;
			FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2 enumerator = this.dataModel as FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2;
			FarPoint.Win.Spread.Model.ISheetDataModel model = this.dataModel;
			int rowCount = RowCount;
			int columnCount = ColumnCount;
			if (rowCount > 0 && columnCount > 0)
			{
				// A column of -1 means "any column"; any other negative index or an index at or
				// past ColumnCount leaves the result at -1.
				if (column == -1 || column > -1 && column < columnCount)
				{
					// When row is the last row or beyond, no later row exists, so the result stays
					// -1.
					if (row < rowCount - 1)
					{
						if (enumerator != null)
						{
							// The enumerator steps over rows that are empty in every column. For a
							// specific column, the loop keeps stepping until that column's value
							// is non-null. For column -1, the first row the enumerator returns is
							// accepted.
							row = enumerator.NextNonEmptyRow(row);
							if (column > -1)
							{
								while (row != -1 && model.GetValue(row, column) == null)
								{
									row = enumerator.NextNonEmptyRow(row);
								}
							}
						}
						else
						{
							// Without an enumerator the rows are scanned one by one. Any start
							// below -1 is first raised to -1, so the increment below begins at row
							// 0; for example, -5 becomes -1 and then 0.
							if (row < 0)
							{
								row = -1;
							}
							row++;
							// For column -1, a row counts as non-empty as soon as any column holds
							// a value. Once isEmpty turns false the do-while exits with that row.
							bool isEmpty = true;
							do {
								if (column == -1)
								{
									for (int col = 0; col < columnCount; col++)
									{
										if (model.GetValue(row, col) != null)
										{
											isEmpty = false;
											break;
										}
									}
								}
								else
								{
									isEmpty = model.GetValue(row, column) == null;
								}
								if (isEmpty)
								{
									row++;
									// Stepping onto rowCount means no later row qualified, so -1
									// is returned.
									if (row == rowCount)
									{
										row = -1;
										break;
									}
								}
							}
							while (isEmpty);
						}
						result = row;
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Returns the first column from firstColumn to lastColumn, both inclusive, whose value in
		/// row is non-null, or -1 if none. A negative row returns -1 at once.
		/// </summary>
		internal int FindNextNonEmptyColumnInRow(int firstColumn, int lastColumn, int row)
		{
			if (row < 0)
			{
				return -1;
			}
			FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2 enumerator = this.dataModel as FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2;
			int result = firstColumn;
			if (enumerator != null)
			{
				result = enumerator.NextNonEmptyColumnInRow(row, result);
				// The enumerator searches with no upper limit, so a hit past the inclusive
				// lastColumn is treated as not found.
				if (result > lastColumn)
				{
					result = -1;
				}
			}
			else
			{
				result = -1;
				// The fallback scan reads through this sheet's GetValue rather than through the
				// data model directly.
				for (int col = firstColumn; col <= lastColumn; col++)
				{
					if (GetValue(row, col) != null)
					{
						result = col;
						break;
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Answers only when the data model supports optimized enumeration. Otherwise it returns
		/// -1, which callers read as "no further row".
		/// </summary>
		internal int FindNextNonEmptyRow(int row)
		{
			FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2 enumerator = this.dataModel as FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2;
			if (enumerator != null)
			{
				return enumerator.NextNonEmptyRow(row);
			}
			return -1;
		}
		/// <summary>
		/// Walks the non-empty rows after row and returns the first one that has a value between
		/// column and column + columnCount. Returns -1 once a candidate row is greater than row +
		/// rowCount or no rows remain. For example, with row 10 and rowCount 5, rows up to 15 are
		/// accepted.
		/// </summary>
		internal int FindNonEmptyRowInRange(int row, int column, int rowCount, int columnCount)
		{
			// When FindNextNonEmptyRow has no enumerator it returns -1, so the loop never runs and
			// -1 is returned.
			int next = FindNextNonEmptyRow(row);
			if (next > row + rowCount)
			{
				return -1;
			}
			while (next > -1)
			{
				if (FindNextNonEmptyColumnInRow(column, column + columnCount, next) >= 0)
				{
					break;
				}
				next = FindNextNonEmptyRow(next);
				if (next > row + rowCount)
				{
					return -1;
				}
			}
			return next;
		}
		/// <summary>
		/// Returns the next row after row where the column carries a direct style or conditional
		/// formats, or -1. Unlike the data search, column must be 0 or greater. A
		/// WorksheetStyleModel answers through its own per-column search; otherwise an optimized
		/// enumerator is used, and failing that a linear scan.
		/// </summary>
		int FindNextStyledRowInColumn(int column, int row)
		{
			int result = -1;
			FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2 enumerator = this.styleModel as FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2;
			IConditionalFormatSupport conditionalFormats = this.styleModel as IConditionalFormatSupport;
			FarPoint.Win.Spread.Model.WorksheetStyleModel worksheetStyles = this.styleModel as FarPoint.Win.Spread.Model.WorksheetStyleModel;
			if (column > -1 && RowCount > 0 && ColumnCount > 0 && column < ColumnCount && row < RowCount - 1)
			{
				if (worksheetStyles != null)
				{
					row = worksheetStyles.NextNonEmptyRowInColumn(column, row);
				}
				else if (enumerator != null)
				{
					row = enumerator.NextNonEmptyRow(row);
					// The enumerator yields rows that have any style at all. The loop narrows this
					// to rows where this column has a direct style or returns conditional formats.
					while (row != -1 && !HasDirectStyle(row, column))
					{
						if (conditionalFormats != null && conditionalFormats.GetConditionalFormats(row, column) != null)
						{
							break;
						}
						row = enumerator.NextNonEmptyRow(row);
					}
				}
				else
				{
					// The start is normalized the same way as in the data search, so a negative
					// row begins the scan at row 0.
					if (row < 0)
					{
						row = -1;
					}
					row++;
					int rowCount = RowCount;
					// The linear scan checks each row from the start onward and returns -1 once it
					// steps onto RowCount.
					while (!HasDirectStyle(row, column))
					{
						if (conditionalFormats != null && conditionalFormats.GetConditionalFormats(row, column) != null)
						{
							break;
						}
						row++;
						if (row == rowCount)
						{
							row = -1;
							break;
						}
					}
				}
				result = row;
			}
			return result;
		}
		/// <summary>
		/// Passes a size through the view's ComputeBorderAdjustedSize, which accounts for the cell
		/// border and grid lines. With no view, the input width and height come back unchanged.
		/// Callers pass false with the cell's available size before measuring, and true with the
		/// renderer's measured width afterwards, keeping only the width of that second result.
		/// </summary>
		private void GetCellPreferredSize(SpreadView view, bool rightToLeft, StyleInfo style, GridLine verticalGridLine, GridLine horizontalGridLine, int width, int height, bool fromContent, out int resultWidth, out int resultHeight)
		{
			resultWidth = width;
			resultHeight = height;
			if (view != null)
			{
				Size size = view.ComputeBorderAdjustedSize(this, rightToLeft, style.Border, verticalGridLine, horizontalGridLine, width, height, fromContent);
				resultWidth = size.Width;
				resultHeight = size.Height;
			}
		}
		/// <summary>
		/// Gets the preferred column width.
		/// </summary>
		/// <param name="column">Index of the column in view coordinates.</param>
		/// <returns>The preferred column width.</returns>
		public float GetPreferredColumnWidth(int column)
		{
			// Includes headers and spans. Through the overload chain, word-wrapped cells are
			// excluded.
			return GetPreferredColumnWidth(column, false, false);
		}
		/// <summary>
		/// Gets the preferred column width.
		/// </summary>
		/// <param name="column">Index of the column in view coordinates.</param>
		/// <param name="ignoreHeaders">true to exclude the column, row and span headers from the calculation.</param>
		/// <returns>The preferred column width.</returns>
		public float GetPreferredColumnWidth(int column, bool ignoreHeaders)
		{
			return GetPreferredColumnWidth(column, ignoreHeaders, false);
		}
		/// <summary>
		/// Gets the preferred column width.
		/// </summary>
		/// <param name="column">Index of the column in view coordinates.</param>
		/// <param name="ignoreHeaders">true to exclude the column, row and span headers from the calculation.</param>
		/// <param name="ignoreSpans">true to exclude spanning cells in the column from the calculation.</param>
		/// <returns>The preferred column width.</returns>
		public float GetPreferredColumnWidth(int column, bool ignoreHeaders, bool ignoreSpans)
		{
			// This overload and the shorter ones above it set excludeWordWrap to true, so
			// resizable wrapped cells are skipped unless the four- or five-argument overload
			// passes false.
			return GetPreferredColumnWidth(column, ignoreHeaders, ignoreSpans, true);
		}
		/// <summary>
		/// Gets the preferred column width of the specified column.
		/// </summary>
		/// <param name="column">The index of the column in view coordinates.</param>
		/// <param name="ignoreHeaders">true to exclude the column, row and span headers from the calculation.</param>
		/// <param name="ignoreSpans">true to exclude spanning cells in the column from the calculation.</param>
		/// <param name="excludeWordWrap">true to exclude resizable cells without wordwrap for performance. false to not exclude.</param>
		/// <returns>The preferred column width.</returns>
		public float GetPreferredColumnWidth(int column, bool ignoreHeaders, bool ignoreSpans, bool excludeWordWrap)
		{
			return GetPreferredColumnWidth(column, ignoreHeaders, ignoreSpans, excludeWordWrap, false);
		}
		/// <summary>
		/// Gets the preferred column width of the specified column.
		/// </summary>
		/// <param name="column">The index of the column in view coordinates.</param>
		/// <param name="ignoreHeaders">true to exclude the column, row and span headers from the calculation.</param>
		/// <param name="ignoreSpans">true to exclude spanning cells in the column from the calculation.</param>
		/// <param name="excludeWordWrap">true to exclude resizable cells without wordwrap for performance. false to not exclude.</param>
		/// <param name="ignoreTable">true to ignore the table in the column.</param>
		/// <returns>The preferred column width.</returns>
		public float GetPreferredColumnWidth(int column, bool ignoreHeaders, bool ignoreSpans, bool excludeWordWrap, bool ignoreTable)
		{
			// A row of -1 measures every qualifying row instead of a single row.
			return GetPreferredColumnWidthFromFlags(column, ignoreHeaders, ignoreSpans, excludeWordWrap, ignoreTable, -1);
		}
		/// <summary>
		/// Starts from IncludeAll and adds one Exclude flag for each true argument. ignoreTable and
		/// row pass through unchanged.
		/// </summary>
		internal float GetPreferredColumnWidthFromFlags(int column, bool ignoreHeaders, bool ignoreSpans, bool excludeWordWrap, bool ignoreTable, int row)
		{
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
			return GetPreferredColumnWidthWithOptions(column, options, ignoreTable, row);
		}
		/// <summary>
		/// Returns the preferred column width of the specified column based on the provided criteria
		/// </summary>
		/// <param name="column">The index of the column in view coordinates.</param>
		/// <param name="flags">Bit-flag combination of the enumeration defining what should be included in the calculation.</param>
		/// <returns>The preferred column width.</returns>
		public float GetPreferredColumnWidth(int column, PreferredSizeColumnOptions flags)
		{
			// Tables are considered here and all rows are measured. These flags can also carry
			// ExcludeFooters, Off and IncludeHidden, which have no bool counterpart.
			return GetPreferredColumnWidthWithOptions(column, flags, false, -1);
		}
		internal float GetPreferredColumnWidthWithOptions(int column, PreferredSizeColumnOptions options, bool ignoreTable, int row)
		{
			// firstRow and lastRow of -1 place no limit on the data-row search.
			return MeasurePreferredColumnWidth(-1, -1, column, options, ignoreTable, row);
		}
		/// <summary>
		/// Returns the widest border-adjusted preferred width among the column's header, footer and
		/// data cells, in unzoomed units. firstRow and lastRow bound the data-row search, and a
		/// singleRow other than -1 measures only that row. If nothing yields a width and the column
		/// is visible, the default column size is returned.
		/// </summary>
		internal float MeasurePreferredColumnWidth(int firstRow, int lastRow, int column, PreferredSizeColumnOptions options, bool ignoreTable, int singleRow)
		{
			bool excludeHeaders = (options & PreferredSizeColumnOptions.ExcludeHeaders) != 0;
			bool excludeFooters = (options & PreferredSizeColumnOptions.ExcludeFooters) != 0;
			bool excludeSpans = (options & PreferredSizeColumnOptions.ExcludeSpans) != 0;
			bool excludeWordWrap = (options & PreferredSizeColumnOptions.ExcludeWordWrap) != 0;
			bool sizingOff = (options & PreferredSizeColumnOptions.Off) != 0;
			// Off forces every exclusion. The method then returns the column's current size as
			// soon as that size has been read.
			if (sizingOff)
			{
				excludeHeaders = true;
				excludeFooters = true;
				excludeSpans = true;
				excludeWordWrap = true;
				ignoreTable = true;
			}
			float width = 0;
			// These scratch objects are reused for every cell. Each cell refills them from its own
			// style before measuring.
			StyleInfo style = new StyleInfo();
			RalraNo spread = this.RalraNo;
			SpreadView rootView = (spread != null) ? spread.GetRootWorkbook() : (SpreadView)null;
			bool rightToLeft = (spread != null) ? spread.RightToLeft == System.Windows.Forms.RightToLeft.Yes : false;
			Appearance appearance = new Appearance();
			appearance.SpreadWorkbook = worksheet.WorkbookImpl;
			appearance.AutoSizeDirection = FarPoint.Win.Text.PreferredSizeDirection.Column;
			bool scaled = false;
			bool cellScaled = false;
			IRenderer renderer;
			float zoom = worksheet.ZoomFactor;
			Graphics graphics = null;
			Size preferredSize;
			bool columnVisible;
			// The header row at this index takes its value from GetColumnLabel or
			// GetColumnHeaderCell instead of the header data model. An index of -1 selects the
			// last header row; for example, 3 header rows give index 2.
			int autoTextIndex = ColumnHeaderAutoTextIndex;
			if (autoTextIndex == -1)
			{
				autoTextIndex = ColumnHeaderRowCount - 1;
			}
			int modelColumn;
			int columnWidth;
			bool hasSpans = false;
			// hasSpans is passed to ResolveRowSpan only for data rows. Header and footer rows
			// always pass false there.
			if (RowIndexes.Count > 0 || this.ColumnIndexes.Count > 0)
			{
				hasSpans = true;
			}
			int spanEnd;
			int rowHeight;
			int measuredWidth = 0;
			int measuredHeight = 0;
			// A Graphics created from a zero window handle is shared by every renderer call. The
			// finally block disposes it on every return path, including the early ones.
			graphics = Graphics.FromHwnd(IntPtr.Zero);
			global::SparseMatrix validations = ValidationsInternal?.validationGrid;
			// The validation grid may be absent. When present and non-empty, hasValidations
			// enables the per-cell lookup for an invalid-cell style.
			bool hasValidations = validations != null && validations.ElementCount > 0;
			SpreadSkin skin = spread?.ActiveSkin;
			// This is true only when a control exists and the legacy Style behavior flag is clear.
			// It selects the SubDefaultSheetStyleModel path for headers and footers, and the
			// universal cell type fallback for data cells.
			bool useDefaultStyle = spread != null && (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0;
			try
			{
				// column is a view index. It is converted here for the axis model and data
				// lookups, but the filter, sort, label and footer span checks below still use the
				// view index.
				modelColumn = GetModelColumnFromViewColumn(column);
				columnVisible = this.ColumnAxisModel.GetVisible(modelColumn);
				columnWidth = this.ColumnAxisModel.GetSize(modelColumn);
				// Returns the size exactly as stored, before any doubling for displayed formulas.
				if (sizingOff)
				{
					return columnWidth;
				}
				// When formulas are displayed the available width doubles, for example 64 becomes
				// 128. This matches the doubled default width used at the end.
				if (((GrapeCity.Spreadsheet.Worksheet)worksheet).View.DisplayFormulas)
				{
					columnWidth *= 2;
				}
				if (!excludeHeaders)
				{
					for (int headerRow = 0; headerRow < this.ColumnHeader.RowCount; headerRow++)
					{
						// When ResolveRowSpan returns true, the loop jumps to spanEnd and the for
						// increment moves past the rows it covers. When it returns false, it still
						// supplies the rowHeight and spanEnd used below.
						if (ResolveRowSpan(false, excludeSpans, true, false, headerRow, modelColumn, skin, out rowHeight, out spanEnd))
						{
							headerRow = spanEnd;
						}
						else
						{
							bool wordWrap = true;
							ISheetStyleModel headerStyleModel = ColumnHeaderStyleModel;
							// A SubDefaultSheetStyleModel reports word wrap directly. Otherwise
							// word wrap is read from the resolved renderer.
							FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel subDefaultModel = useDefaultStyle ? headerStyleModel as FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel : null;
							if (subDefaultModel != null)
							{
								subDefaultModel.GetCompositeInfo(headerRow, modelColumn, style, out wordWrap);
								renderer = style.Renderer;
								if (renderer == null)
								{
									renderer = (skin != null) ? skin.ColumnHeaderRenderer : (IRenderer)null;
								}
							}
							else
							{
								// The alternating-row index is headerRow modulo AltRowCount. For
								// example, with AltRowCount 2, rows 0 and 2 use style 0, and rows
								// 1 and 3 use style 1.
								headerStyleModel.GetCompositeInfo(headerRow, modelColumn, headerRow % ColumnHeaderStyleModel.AltRowCount, style);
								renderer = style.Renderer;
								if (renderer == null)
								{
									renderer = (skin != null) ? skin.ColumnHeaderRenderer : (IRenderer)null;
								}
								if (renderer is FarPoint.Win.Spread.CellType.ColumnHeaderRenderer)
								{
									// WordWrap2 is nullable, and an unset value counts as
									// wrapping.
									wordWrap = ((FarPoint.Win.Spread.CellType.ColumnHeaderRenderer)renderer).WordWrap2 ?? true;
								}
								else
								{
									wordWrap = renderer is IWordWrapSupport && ((IWordWrapSupport)renderer).WordWrap;
								}
							}
							// Conditional formats are applied after the composite style, so they
							// override it before padding is cleared and the appearance is built.
							ApplyConditionalFormat(headerRow, modelColumn, ColumnHeaderStyleModel, ColumnHeaderDataModel, style);
							if (!style.CellPadding.IsEmpty)
							{
								style.CellPadding.All = 0;
							}
							// Wrapped header cells are skipped only when excludeWordWrap is set;
							// non-wrapping cells are always measured. A skipped row does not
							// advance headerRow to spanEnd.
							if (!(wordWrap && excludeWordWrap))
							{
								style.GetAppearance(appearance);
								appearance.NeedsRefresh = wordWrap;
								appearance.RightToLeft = rightToLeft;
								appearance.DrawPrimaryButton = appearance.DrawSecondaryButton = true;
								// With no font in the style, the first spread view's owner font is
								// used together with its effective zoom. With no views,
								// Control.DefaultFont is used and ScaleDimensionX is divided by
								// zoom.
								if (appearance.Font == null)
								{
									if (spreadViews.Count > 0)
									{
										appearance.ScaleDimensionX = ((SpreadView)spreadViews[0]).Owner.EffectiveZoomFactor;
										appearance.Font = ((SpreadView)spreadViews[0]).Owner.Font;
									}
									else
									{
										appearance.ScaleDimensionX = ScaleDimensionX / zoom;
										appearance.Font = Control.DefaultFont;
									}
								}
								else
								{
									appearance.ScaleDimensionX = ScaleDimensionX / zoom;
								}
								// When ScaleDimensionX differs from zoom, the fonts are backed up
								// before measuring and restored afterwards, so each cell starts
								// from the same fonts.
								scaled = !(ScaleDimensionX == zoom);
								if (renderer != null)
								{
									if (GetColumnAllowFilter(column))
									{
										appearance.FilterState = FilterState.FilterInactive;
									}
									if (GetColumnAllowAutoSort(column))
									{
										appearance.SortState = SortState.Unsorted;
									}
									// Wrapped cells are limited to the column width, while
									// non-wrapping cells get 10000 so the width does not constrain
									// them. Both are zoomed and rounded up; for example,
									// columnWidth 80 at zoom 1.5 gives 120 when wrapped and 15000
									// otherwise.
									int availableWidth = global::DoubleMath.CeilingRounded((wordWrap ? columnWidth : 10000) * zoom);
									int availableHeight = global::DoubleMath.CeilingRounded(rowHeight * zoom);
									GetCellPreferredSize(rootView, rightToLeft, style, ColumnHeaderVerticalGridLine, ColumnHeaderHorizontalGridLine, availableWidth, availableHeight, false, out measuredWidth, out measuredHeight);
									// A hidden column starts from a width of 0, and only the
									// renderer can raise it.
									preferredSize = new Size(columnVisible ? measuredWidth : 0, measuredHeight);
									if (scaled)
									{
										appearance.BackupFonts();
									}
									object headerValue = null;
									if (headerRow == autoTextIndex)
									{
										headerValue = ((renderer is FarPoint.Win.Spread.CellType.ColumnHeaderRenderer) ? GetColumnLabel(headerRow, column) : GetColumnHeaderCell<object>(headerRow, column));
									}
									else
									{
										headerValue = ColumnHeaderDataModel.GetValue(headerRow, modelColumn);
										// A CalcError value is converted to the sheet's error
										// value before the renderer sees it.
										if (headerValue != null && headerValue is GrapeCity.CalcEngine.CalcError)
										{
											GrapeCity.CalcEngine.CalcError calcError = (GrapeCity.CalcEngine.CalcError)headerValue;
											headerValue = global::ValueConverter.ToFarPointError(calcError);
										}
									}
									preferredSize = renderer.GetPreferredSize(graphics, preferredSize, appearance, headerValue, zoom);
									if (zoom != 1)
									{
										// The zoomed size is converted back to unzoomed units,
										// rounding up; for example, 151 at zoom 1.5 becomes 101.
										preferredSize = new Size((int)Math.Ceiling(preferredSize.Width / (double)zoom), (int)Math.Ceiling(preferredSize.Height / (double)zoom));
									}
									if (scaled)
									{
										appearance.RestoreFonts();
									}
									// A width of 0 or less is ignored. Otherwise the result keeps
									// the maximum of this cell's border-adjusted width and the
									// width so far.
									if (preferredSize.Width > 0)
									{
										GetCellPreferredSize(rootView, rightToLeft, style, ColumnHeaderVerticalGridLine, ColumnHeaderHorizontalGridLine, preferredSize.Width, 0, true, out measuredWidth, out measuredHeight);
										width = Math.Max(measuredWidth, width);
									}
								}
								// Jumping to spanEnd lets the loop's increment resume after the
								// rows this cell covers.
								headerRow = spanEnd;
							}
						}
					}
				}
				if (!excludeFooters)
				{
					for (int footerRow = 0; footerRow < this.ColumnFooter.RowCount; footerRow++)
					{
						// A footer row is skipped only when spans are excluded, the footer span
						// model is not empty, and a span is found at the view column. Apart from
						// this check, footers follow the header steps, without filter or sort
						// state and always reading the value from the data model.
						if ((ColumnFooterSpanModel.IsEmpty() || !excludeSpans) || (ColumnFooterSpanModel.Find(footerRow, column) == null))
						{
							if (ResolveRowSpan(false, excludeSpans, false, true, footerRow, modelColumn, skin, out rowHeight, out spanEnd))
							{
								footerRow = spanEnd;
							}
							else
							{
								bool wordWrap = true;
								FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel subDefaultModel = useDefaultStyle ? ColumnFooterStyleModel as FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel : null;
								if (subDefaultModel != null)
								{
									subDefaultModel.GetCompositeInfo(footerRow, modelColumn, style, out wordWrap);
									renderer = style.Renderer;
									if (renderer == null)
									{
										renderer = (skin != null) ? skin.ColumnFooterRenderer : (IRenderer)null;
									}
								}
								else
								{
									ColumnFooterStyleModel.GetCompositeInfo(footerRow, modelColumn, footerRow % ColumnFooterStyleModel.AltRowCount, style);
									renderer = style.Renderer;
									if (renderer == null)
									{
										renderer = (skin != null) ? skin.ColumnFooterRenderer : (IRenderer)null;
									}
									if (renderer is FarPoint.Win.Spread.CellType.ColumnHeaderRenderer)
									{
										wordWrap = ((FarPoint.Win.Spread.CellType.ColumnHeaderRenderer)renderer).WordWrap2 ?? true;
									}
									else
									{
										wordWrap = renderer is IWordWrapSupport && ((IWordWrapSupport)renderer).WordWrap;
									}
								}
								ApplyConditionalFormat(footerRow, modelColumn, ColumnFooterStyleModel, ColumnFooterDataModel, style);
								if (!style.CellPadding.IsEmpty)
								{
									style.CellPadding.All = 0;
								}
								if (!(wordWrap && excludeWordWrap))
								{
									style.GetAppearance(appearance);
									appearance.NeedsRefresh = wordWrap;
									appearance.RightToLeft = rightToLeft;
									appearance.DrawPrimaryButton = appearance.DrawSecondaryButton = true;
									if (appearance.Font == null)
									{
										if (spreadViews.Count > 0)
										{
											appearance.ScaleDimensionX = ((SpreadView)spreadViews[0]).Owner.EffectiveZoomFactor;
											appearance.Font = ((SpreadView)spreadViews[0]).Owner.Font;
										}
										else
										{
											appearance.ScaleDimensionX = ScaleDimensionX / zoom;
											appearance.Font = Control.DefaultFont;
										}
									}
									else
									{
										appearance.ScaleDimensionX = ScaleDimensionX / zoom;
									}
									scaled = !(ScaleDimensionX == zoom);
									if (renderer != null)
									{
										int availableWidth = global::DoubleMath.CeilingRounded((wordWrap ? columnWidth : 10000) * zoom);
										int availableHeight = global::DoubleMath.CeilingRounded(rowHeight * zoom);
										GetCellPreferredSize(rootView, rightToLeft, style, ColumnFooterVerticalGridLine, ColumnFooterHorizontalGridLine, availableWidth, availableHeight, false, out measuredWidth, out measuredHeight);
										preferredSize = new Size(columnVisible ? measuredWidth : 0, measuredHeight);
										if (scaled)
										{
											appearance.BackupFonts();
										}
										object footerValue = ColumnFooterDataModel.GetValue(footerRow, modelColumn);
										if (footerValue != null && footerValue is GrapeCity.CalcEngine.CalcError)
										{
											GrapeCity.CalcEngine.CalcError calcError = (GrapeCity.CalcEngine.CalcError)footerValue;
											footerValue = global::ValueConverter.ToFarPointError(calcError);
										}
										preferredSize = renderer.GetPreferredSize(graphics, preferredSize, appearance, footerValue, zoom);
										if (zoom != 1)
										{
											preferredSize = new Size((int)Math.Ceiling(preferredSize.Width / (double)zoom), (int)Math.Ceiling(preferredSize.Height / (double)zoom));
										}
										if (scaled)
										{
											appearance.RestoreFonts();
										}
										if (preferredSize.Width > 0)
										{
											GetCellPreferredSize(rootView, rightToLeft, style, ColumnFooterVerticalGridLine, ColumnFooterHorizontalGridLine, preferredSize.Width, 0, true, out measuredWidth, out measuredHeight);
											width = Math.Max(measuredWidth, width);
										}
									}
									footerRow = spanEnd;
								}
							}
						}
					}
				}
				// A sheet with no rows returns the header or footer width. If that is 0 and the
				// column is visible, the default column size is returned instead.
				if (RowCount == 0)
				{
					if (width == 0 && ColumnAxisModel.GetVisible(modelColumn))
					{
						width = ColumnAxisModel.GetSize(-1);
					}
					return width;
				}
				// A direct style on the whole column with no non-empty row anywhere forces the
				// value to 0, so the row collection below still runs.
				int lastNonEmptyRow = GetLastNonEmptyRow(NonEmptyItemFlag.Data | NonEmptyItemFlag.Style);
				bool columnHasStyle = HasDirectStyle(-1, modelColumn);
				if (columnHasStyle && lastNonEmptyRow == -1)
				{
					lastNonEmptyRow = 0;
				}
				// Data rows and styled rows are merged in ascending order. For example, data rows
				// 2 and 5 with styled row 3 give currentRow 3, which flushes 2 and adds 3, then
				// currentRow 5 adds 5, leaving rows 2, 3 and 5.
				ArrayList rows = new ArrayList();
				if (singleRow == -1)
				{
					if (lastNonEmptyRow > -1)
					{
						// The searches return rows strictly after their start, so starting at
						// firstRow - 1 includes firstRow itself.
						int startRow = (firstRow >= 0) ? firstRow - 1 : -1;
						int nextDataRow = startRow;
						int nextStyledRow = startRow;
						nextDataRow = FindNextNonEmptyRowInColumn(modelColumn, nextDataRow);
						nextStyledRow = FindNextStyledRowInColumn(modelColumn, nextStyledRow);
						// A lastRow of 0 or less means the sheet's last row.
						int endRow = (lastRow > 0) ? lastRow : RowCount - 1;
						int currentRow = -1;
						while ((nextDataRow != -1 || nextStyledRow != -1) && currentRow < endRow)
						{
							// currentRow is the larger of the two pending rows, capped at endRow.
							// The loop stops once currentRow reaches endRow or both sources are
							// exhausted.
							currentRow = Math.Min(endRow, Math.Max(nextDataRow, nextStyledRow));
							if (nextDataRow >= currentRow)
							{
								// nextDataRow is at or past currentRow here, so any styled rows still
								// lagging behind it are added before currentRow.
								while (nextStyledRow != -1 && nextStyledRow < currentRow)
								{
									rows.Add(nextStyledRow);
									nextStyledRow = FindNextStyledRowInColumn(modelColumn, nextStyledRow);
								}
							}
							else
							{
								// nextStyledRow is at or past currentRow here, so pending data rows
								// earlier than it are flushed first.
								while (nextDataRow != -1 && nextDataRow < currentRow)
								{
									rows.Add(nextDataRow);
									nextDataRow = FindNextNonEmptyRowInColumn(modelColumn, nextDataRow);
								}
							}
							rows.Add(currentRow);
							// Each source that has been consumed at or before currentRow moves on,
							// so no row is added twice from the same source.
							if (nextDataRow != -1 && nextDataRow <= currentRow)
							{
								nextDataRow = FindNextNonEmptyRowInColumn(modelColumn, currentRow);
							}
							if (nextStyledRow != -1 && nextStyledRow <= currentRow)
							{
								nextStyledRow = FindNextStyledRowInColumn(modelColumn, currentRow);
							}
						}
					}
					// A direct column style must be measured even on rows that have no data or
					// style of their own, so one such row is added. The loop walks inward while
					// the list matches 0, 1, 2… at the front and RowCount-1, RowCount-2… at the
					// back. For example, RowCount 10 with rows 0, 1, 5, 9 adds 8. An empty list
					// adds 0, and a full list adds nothing.
					if (columnHasStyle)
					{
						int first = 0;
						int last = RowCount - 1;
						if (last >= 0)
						{
							if (rows.Count > 0)
							{
								if (rows.Count != RowCount)
								{
									int low = 0;
									int high = rows.Count - 1;
									for (; first == (int)rows[low] && (last == (int)rows[high] && low < high); first++, last--, low++, high--)
									{
									}
									if (first != (int)rows[low])
									{
										rows.Add(first);
									}
									else if (last != (int)rows[high])
									{
										rows.Add(last);
									}
								}
							}
							else
							{
								rows.Add(0);
							}
						}
					}
				}
				else
				{
					// The single requested row is measured whether or not it holds data.
					rows.Add(singleRow);
				}
				ExtraRendererSettings rendererSettings = null;
				List<int> filterButtonRows = new List<int>();
				// Collects the DataRange.Row of each table that touches this column, or this
				// single row, and shows both a header row and a filter button.
				if (!ignoreTable && this.TableModel.Count > 0)
				{
					List<FarPoint.Win.Spread.Model.ITableRange> tables = null;
					if (singleRow != -1)
					{
						tables = this.TableModel.Find(singleRow, modelColumn, 1, 1);
					}
					else
					{
						tables = this.TableModel.Find(-1, modelColumn, -1, 1);
					}
					if (tables != null)
					{
						for (int tableIndex = 0; tableIndex < tables.Count; tableIndex++)
						{
							TableView table = tables[tableIndex] as TableView;
							if (table != null && table.HeaderRowVisible && table.FilterButtonVisible)
							{
								filterButtonRows.Add(table.DataRange.Row);
							}
						}
						if (filterButtonRows.Count > 0)
						{
							filterButtonRows.Sort();
						}
					}
				}
				GrapeCity.Spreadsheet.AutoFilter autoFilter = ((GrapeCity.Spreadsheet.Worksheet)worksheet).AutoFilter;
				if (autoFilter != null)
				{
					GrapeCity.Spreadsheet.Reference filterRange = autoFilter.Range;
					// The auto-filter range's first row is added when the view column lies between
					// the range's first and last columns.
					if (filterRange.Column <= column && column <= filterRange.Column2)
					{
						filterButtonRows.Add(filterRange.Row);
					}
				}
				FarPoint.Win.Spread.Model.ISheetDataModel cellDataModel = this.DataModel;
				// Selects A1 or the other reference style for formula text shown while formulas
				// are displayed.
				bool useA1 = ((GrapeCity.Spreadsheet.WorkbookSet)worksheet.OwnerWorkbookSet).CalculationEngine.ReferenceStyle == GrapeCity.Spreadsheet.ReferenceStyle.A1;
				bool displayFormulas = ((GrapeCity.Spreadsheet.Worksheet)worksheet).View.DisplayFormulas;
				bool filterButtonAdded = false;
				foreach (int rowIndex in rows)
				{
					int modelRow = rowIndex;
					// Data rows covered by a span are skipped entirely instead of being jumped
					// over.
					if (ResolveRowSpan(hasSpans, excludeSpans, false, false, modelRow, modelColumn, skin, out rowHeight, out spanEnd))
					{
						continue;
					}
					// Zero-height rows are skipped unless IncludeHidden is requested.
					if (rowHeight == 0 && ((options & PreferredSizeColumnOptions.IncludeHidden) == 0))
					{
						continue;
					}
					FarPoint.Win.Spread.Model.IGroupSupport groupSupport = cellDataModel as FarPoint.Win.Spread.Model.IGroupSupport;
					// Group rows in a grouping data model are not measured.
					if (groupSupport != null && groupSupport.IsGroup(modelRow))
					{
						continue;
					}
					int viewRow = GetViewRowFromModelRow(modelRow);
					// Resolves the full cell style, including the cell's table and conditional
					// formatting. The returned cfResult supplies the renderer, the visualizer and
					// the renderer settings used below.
					style = ComputeStyleInfo(viewRow, column, style, GetTable(viewRow, column), modelRow, modelColumn, out GrapeCity.Spreadsheet.CfExecutedResult cfResult, true);
					object cellValue = null;
					bool isFormula = false;
					// With formulas displayed, a formula cell whose formula is not hidden is
					// measured by its "=" formula text. Such cells skip the visualizer check.
					if (displayFormulas)
					{
						GrapeCity.CalcEngine.Expression expression = ((GrapeCity.Spreadsheet.Worksheet)worksheet).GetExpression2(modelRow, modelColumn, out bool hideFormula);
						if (expression != null && !hideFormula)
						{
							cellValue = "=" + ((GrapeCity.Spreadsheet.Worksheet)worksheet).GetFormula(modelRow, modelColumn, expression, useA1);
							isFormula = true;
						}
					}
					if (!isFormula)
					{
						cellValue = cellDataModel.GetValue(modelRow, modelColumn);
						GrapeCity.CalcEngine.IFunctionVisualizer visualizer = cfResult.FunctionVisualizer;
						// Cells that a function visualizer chooses not to show are skipped.
						if (visualizer != null && visualizer.IsVisual && !visualizer.IsShowCell(cellValue))
						{
							continue;
						}
					}
					rendererSettings = global::CfValueConverter.GetRendererSettings(cfResult, this, modelRow, modelColumn, ref rendererSettings);
					AppearanceStyleInfo invalidCellStyle = null;
					if (hasValidations)
					{
						List<global::ValidateActionState> actions = validations[modelRow, modelColumn] as List<global::ValidateActionState>;
						if (actions != null && actions.Count > 0)
						{
							int actionCount = actions.Count;
							// The actions are scanned from the end, so the last action of that
							// kind supplies the invalid-cell style. Its set properties are copied
							// onto the cell style.
							for (int actionIndex = actionCount - 1; actionIndex >= 0; actionIndex--)
							{
								global::ValidateActionState action = actions[actionIndex];
								if (action.Kind == global::Format2.Format22)
								{
									invalidCellStyle = ((global::IInvalidCellStyleProvider)(object)action.Action).InvalidCellStyle;
									break;
								}
							}
						}
					}
					if (invalidCellStyle != null)
					{
						style.CopySetProperties(invalidCellStyle);
					}
					renderer = global::CellPainter.GetRenderer(ref cfResult.Format);
					// Only the renderer decides word wrap for data cells. Wrapped cells are
					// skipped when excludeWordWrap is set.
					if (((renderer is IWordWrapSupport && ((IWordWrapSupport)renderer).WordWrap) && excludeWordWrap))
					{
						continue;
					}
					style.GetAppearance(appearance);
					appearance.RightToLeft = rightToLeft;
					appearance.DrawPrimaryButton = true;
					appearance.DrawSecondaryButton = true;
					appearance.DisplayZero = DisplayZero;
					appearance.DrawEditButton = true;
					appearance.NullFont = NullFont;
					// Locked cells on a protected sheet use the cell's LockFont if it has one,
					// otherwise the sheet's LockFont.
					if (Protect && style.Locked)
					{
						if (style.LockFont != null)
						{
							appearance.Font = style.LockFont;
						}
						else if (LockFont != null)
						{
							appearance.Font = LockFont;
						}
					}
					appearance.SelectionFont = SelectionFont;
					if (appearance.Font == null)
					{
						if (spreadViews.Count > 0)
						{
							appearance.ScaleDimensionX = ((SpreadView)spreadViews[0]).Owner.EffectiveZoomFactor;
							appearance.Font = ((SpreadView)spreadViews[0]).Owner.Font;
						}
						else
						{
							appearance.ScaleDimensionX = ScaleDimensionX / zoom;
							appearance.Font = Control.DefaultFont;
						}
					}
					else
					{
						appearance.ScaleDimensionX = ScaleDimensionX / zoom;
					}
					cellScaled = !(ScaleDimensionX == zoom);
					scaled = cellScaled;
					// Under the non-legacy style behavior, a missing renderer falls back to the
					// universal cell type. Note that this branch also skips the CalcError
					// conversion.
					if ((renderer == null) && useDefaultStyle)
					{
						// With no renderer under the legacy style behavior, the cell is not
						// measured.
						renderer = FarPoint.Win.Spread.CellType.UniversalCellType.Instance;
					}
					else if (cellValue != null && cellValue is GrapeCity.CalcEngine.CalcError)
					{
						GrapeCity.CalcEngine.CalcError calcError = (GrapeCity.CalcEngine.CalcError)cellValue;
						cellValue = global::ValueConverter.ToFarPointError(calcError);
					}
					if (renderer != null)
					{
						// Data cells always use the column width as their available width, unlike
						// the 10000 given to non-wrapping headers.
						int availableWidth = global::DoubleMath.CeilingRounded(columnWidth * zoom);
						int availableHeight = global::DoubleMath.CeilingRounded(rowHeight * zoom);
						GetCellPreferredSize(rootView, rightToLeft, style, VerticalGridLine, HorizontalGridLine, availableWidth, availableHeight, false, out measuredWidth, out measuredHeight);
						preferredSize = new Size(columnVisible ? measuredWidth : 0, measuredHeight);
						if (scaled)
						{
							appearance.BackupFonts();
						}
						if (renderer is IEnhancedRenderer)
						{
							// The universal cell type measures through its own painter over a
							// native graphics wrapper. The width is negated before the call. When
							// ScaleDimensionX differs from zoom, both sizes are multiplied by
							// ScaleDimensionX/zoom before the call and converted back afterwards;
							// for example, -100 with ratio 2 becomes -200.
							if (renderer is FarPoint.Win.Spread.CellType.UniversalCellType)
							{
								GrapeCity.Native.WindowsGraphics cellGraphics = new GrapeCity.Spreadsheet.Win.SpreadWindowGraphics(graphics, 0);
								global::SpreadCellPainter painter = new global::SpreadCellPainter(cellGraphics, graphics, this, spread.SpreadScaleMode == ScaleMode.ZoomDpiSupport, null, false);
								painter.Column = modelColumn;
								painter.Row = modelRow;
								preferredSize.Width = -preferredSize.Width;
								if (ScaleDimensionX != zoom)
								{
									preferredSize.Width = global::DoubleMath.CeilingRounded((preferredSize.Width) * (ScaleDimensionX) / (zoom));
									preferredSize.Height = global::DoubleMath.CeilingRounded((preferredSize.Height) * (ScaleDimensionX) / (zoom));
								}
								GrapeCity.Spreadsheet.HorizontalAlignment alignment;
								preferredSize = ((FarPoint.Win.Spread.CellType.UniversalCellType)renderer).GetPreferredSize(painter, preferredSize, ref cfResult, cellValue, out alignment);
								if (ScaleDimensionX != zoom)
								{
									preferredSize.Width = global::DoubleMath.CeilingRounded((preferredSize.Width) * (zoom) / (ScaleDimensionX));
									preferredSize.Height = global::DoubleMath.CeilingRounded((preferredSize.Height) * (zoom) / (ScaleDimensionX));
								}
								// The per-cell graphics wrapper is disposed here. The shared
								// Graphics stays open until the finally block.
								cellGraphics.Dispose();
							}
							else
							{
								// Other enhanced renderers also receive the conditional-format
								// renderer settings.
								preferredSize = ((IEnhancedRenderer)renderer).GetPreferredSize(graphics, preferredSize, appearance, cellValue, zoom, rendererSettings);
							}
						}
						else
						{
							preferredSize = renderer.GetPreferredSize(graphics, preferredSize, appearance, cellValue, zoom);
						}
						if (zoom != 1)
						{
							preferredSize = new Size((int)Math.Ceiling(preferredSize.Width / (double)zoom), (int)Math.Ceiling(preferredSize.Height / (double)zoom));
						}
						if (scaled)
						{
							appearance.RestoreFonts();
						}
						if (preferredSize.Width > 0)
						{
							GetCellPreferredSize(rootView, rightToLeft, style, VerticalGridLine, HorizontalGridLine, preferredSize.Width, 0, true, out measuredWidth, out measuredHeight);
							width = Math.Max(measuredWidth, width);
						}
					}
					// A fixed 17 is added once, the first time a measured row appears in
					// filterButtonRows. Rows skipped earlier by continue never add it.
					if (!filterButtonAdded && filterButtonRows.Contains(rowIndex))
					{
						width += 17;
						filterButtonAdded = true;
					}
				}
				// When nothing yielded a width, the default column size is used, doubled while
				// formulas are displayed.
				if (width == 0 && ColumnAxisModel.GetVisible(modelColumn))
				{
					width = ColumnAxisModel.GetSize(-1) * (((GrapeCity.Spreadsheet.Worksheet)worksheet).View.DisplayFormulas ? 2 : 1);
				}
				return width;
			}
			finally
			{
				// Disposes the shared Graphics on every path, including the early Off and zero-row
				// returns.
				graphics.Dispose();
			}
		}
	}
}
