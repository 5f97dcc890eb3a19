/*
 * Maps row and column indexes between the sheet's view order and its data model order, reports and
 * sets header and footer visibility, builds automatic header text, and reacts to data model change
 * notifications. Each axis keeps two sparse maps that are written together: rowLayout/columnLayout
 * go from view index to model index, and rowAxisState/columnAxisState go from model index to view
 * index. An empty map or a null entry means the index maps to itself. OnDataModelChanged
 * dispatches on the event type and sender, resizes the layouts, clamps viewport scroll positions,
 * and then raises row or column notifications using the view mapping. While RalraNo reports design
 * mode, several internal properties return fixed values, so the designer shows both headers, cell
 * selection and normal operation.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Data;
using System.Windows.Forms;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Internal;
using FarPoint.Win.Spread.Internal.NumericFormat;

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

using GrapeCity.Spreadsheet.Resources;
using GrapeCity.Win.Spread.Internal;
using GrapeCity.Win.Spread.Internal.Operation;
using GrapeCity.Spreadsheet;
using static FarPoint.Win.Spread.SheetView;
using GrapeCity.Win.Editors;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents a worksheet that contains data to be viewed in the control.
	/// </summary>
	public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, ISerializable, IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor
	{
        /// <summary>
        /// Turns a column label such as "AB" into a zero-based index by reading the letters as a
        /// base-26 number whose digits run from 1 to 26, with no zero digit.
        /// </summary>
        private int ColumnLabelToIndex(string label)
        {
            int position = 0;
            int index;
            // Upper-casing with the invariant culture lets lowercase labels match the alphabet
            // string. A null label becomes empty, so the loop is skipped and the method returns
            // -1.
            string upper = label != null ? label.ToUpper(System.Globalization.CultureInfo.InvariantCulture) : "";
            string letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            index = 0;
            position = upper.Length - 1;
            // Walks from the rightmost character and weights each letter by 26 raised to its
            // distance from the right. For "AB", B adds 2×1 and A adds 1×26, giving 28.
            for (; position >= 0; position--)
            {
                // A character outside A–Z has IndexOf -1, so its digit becomes 0 and it adds
                // nothing to the total.
                index += (letters.IndexOf(upper[position]) + 1) * (int)System.Math.Pow(26d, (double)(upper.Length - 1 - position));
            }
            // Shifts the one-based total to zero-based: "A" gives 0, "Z" gives 25, "AA" gives 26
            // and "AB" gives 27.
            index--;
            return index;
        }

        /// <summary>
        /// Returns automatic row header text.
        /// </summary>
        /// <param name="row">The row for automatic text.</param>
        /// <returns>The automatic text.</returns>
        public string GetRowAutoText(int row)
		{
			// The add-new row shows "*" in place of a number. That happens when new rows are
			// allowed, the model row behind this view row is not bound, and the row is not
			// lastDesignIndex. OnDataModelChanged resets lastDesignIndex to -1 on a full model
			// update.
			if(CanAddNew && !((Model.IUnboundRowSupport)dataModel).IsRowBound(GetModelRowFromViewRow(row))
				&& row != lastDesignIndex)
				return "*";
			// Numbering adds StartingRowNumber to the zero-based view row. For example, row 0 with
			// StartingRowNumber 1 shows "1".
			if(rowHeaderAutoText == HeaderAutoText.Numbers)
			{
				return (row + StartingRowNumber).ToString();
			}
			else if(rowHeaderAutoText == HeaderAutoText.Letters)
			{
				// Letter mode passes the same offset row number to GetColumnLetters, which is also
				// used for column headers.
				return GetColumnLetters(row + StartingRowNumber);
			}
			// Any other auto-text setting leaves the header text empty.
			return string.Empty;
		}

		/// <summary>
		/// Returns automatic column header text.
		/// </summary>
		/// <param name="column">The column for automatic text.</param>
		/// <returns>The automatic text.</returns>
		public string GetColumnAutoText(int column)
		{
			// Builds column header text the same way as the row version, but columns have no
			// add-new marker. Column 0 with StartingColumnNumber 1 gives "1" in Numbers mode.
			if(columnHeaderAutoText == HeaderAutoText.Numbers)
			{
				return (column + StartingColumnNumber).ToString();
			}
			else if(columnHeaderAutoText == HeaderAutoText.Letters)
			{
				return GetColumnLetters(column + StartingColumnNumber);
			}
			return string.Empty;
		}


		/// <summary>
		/// Outside design mode this returns the hasPendingConditionalFormats field. In design mode
		/// it always returns false.
		/// </summary>
		internal bool IsColumnDataRestricted
		{
			get
			{
				// The design-mode test needs RalraNo to be non-null and its DesignerBehaviors to
				// include the DesignMode flag. The Effective* properties below repeat the same
				// test.
				if(RalraNo != null && (RalraNo.DesignerBehaviors & DesignerBehaviors.DesignMode) != 0)
					return false;
				return hasPendingConditionalFormats;
			}
		}

		/// <summary>
		/// Outside design mode this returns isSelectionLocked. In design mode it returns false.
		/// </summary>
		internal bool RuntimeAllowFlag
		{
			get
			{
				if(RalraNo != null && (RalraNo.DesignerBehaviors & DesignerBehaviors.DesignMode) != 0)
					return false;
				return isSelectionLocked;
			}
		}

		/// <summary>
		/// Outside design mode this reports DataAllowAddNew. In design mode it is false, so no
		/// unbound new row is offered while designing. OnDataModelChanged reads it before adding
		/// such a row.
		/// </summary>
		internal bool AllowsUnboundNewRow
		{
			get
			{
				if(RalraNo != null && (RalraNo.DesignerBehaviors & DesignerBehaviors.DesignMode) != 0)
					return false;
				bool temp = DataAllowAddNew;
				return temp;
			}
		}

		/// <summary>
		/// In design mode, selection is forced to MultiRange whatever policy the selection model
		/// holds.
		/// </summary>
		internal Model.SelectionPolicy EffectiveSelectionPolicy
		{
			get
			{
				if(RalraNo != null && (RalraNo.DesignerBehaviors & DesignerBehaviors.DesignMode) != 0)
					return Model.SelectionPolicy.MultiRange;
				return selectionModel.SelectionPolicy;
			}
		}

		/// <summary>
		/// In design mode, the selection unit is forced to single cells.
		/// </summary>
		internal Model.SelectionUnit EffectiveSelectionUnit
		{
			get
			{
				if(RalraNo != null && (RalraNo.DesignerBehaviors & DesignerBehaviors.DesignMode) != 0)
					return Model.SelectionUnit.Cell;
				return SelectionUnit;
			}
		}

		/// <summary>
		/// In design mode, the operation mode is forced to Normal.
		/// </summary>
		internal OperationMode EffectiveOperationMode
		{
			get
			{
				if(RalraNo != null && (RalraNo.DesignerBehaviors & DesignerBehaviors.DesignMode) != 0)
					return OperationMode.Normal;
				return OperationMode;
			}
		}

		/// <summary>
		/// In design mode, the row header counts as visible even when RowHeaderVisible is false.
		/// </summary>
		internal bool EffectiveRowHeaderVisible
		{
			get
			{
				if(RalraNo != null && (RalraNo.DesignerBehaviors & DesignerBehaviors.DesignMode) != 0)
					 return true;
				return RowHeaderVisible;
			}
		}

		/// <summary>
		/// In design mode, the column header counts as visible even when ColumnHeaderVisible is
		/// false.
		/// </summary>
		internal bool EffectiveColumnHeaderVisible
		{
			get
			{
				if(RalraNo != null && (RalraNo.DesignerBehaviors & DesignerBehaviors.DesignMode) != 0)
					 return true;
				return ColumnHeaderVisible;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to display the column header.
		/// </summary>
		/// <value>true to display the column header; otherwise, false.</value>
		/// <seealso cref="RowHeaderVisible"/>
		/// <seealso cref="ColumnFooterVisible"/>
		[Category("Layout"), DefaultValue(true)]
		[FpDescription("SheetView.ColumnHeaderVisible")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ColumnHeaderVisible
		{
			// The getter reads the header from the worksheet cast to Worksheet and reports false
			// when no header object exists.
			get
			{
				GrapeCity.Spreadsheet.IColumnHeader header = ((GrapeCity.Spreadsheet.Worksheet)worksheet).ColumnHeader;
				return header != null && header.Visible;
			}
			set
			{
				// The setter goes through ColumnHeaderCore and uses the header it returns without
				// a null check.
				GrapeCity.Spreadsheet.IColumnHeader header = (GrapeCity.Spreadsheet.IColumnHeader)(object)worksheet.ColumnHeaderCore;
				// Assigning the current value does nothing, so no property-changed notification or
				// property-array update is raised.
				if (header.Visible != value)
				{
					header.Visible = value;

					FirePropertyChanged("ColumnHeaderVisible");
					// Passes the value re-read through the getter, so the recorded property state
					// matches what callers will read back.
					UpdatePropArray("ColumnHeaderVisible", ColumnHeaderVisible);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to display the column footer.
		/// </summary>
		/// <value>true to display the column footer; otherwise, false.(Default)</value>
		/// <seealso cref="RowHeaderVisible"/>
		/// <seealso cref="ColumnFooterVisible"/>
		[Category("Layout"), DefaultValue(false)]
		[FpDescription("SheetView.ColumnFooterVisible")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ColumnFooterVisible
		{
			// The footer is hidden by default. A missing footer object also reads as not visible.
			get
			{
				GrapeCity.Spreadsheet.IColumnFooter footer = ((GrapeCity.Spreadsheet.Worksheet)worksheet).ColumnFooter;
				return footer != null && footer.Visible;
			}
			set
			{
				// Writes through ColumnFooterCore, follows the same compare-then-notify pattern as
				// the column header, and fires nothing when the value is unchanged.
				GrapeCity.Spreadsheet.IColumnFooter footer = (GrapeCity.Spreadsheet.IColumnFooter)(object)worksheet.ColumnFooterCore;
				if (footer.Visible != value)
				{
					footer.Visible = value;

					FirePropertyChanged("ColumnFooterVisible");
					UpdatePropArray("ColumnFooterVisible", ColumnFooterVisible);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to display the row header.
		/// </summary>
		/// <value>true to display the row header; otherwise, false.</value>
		/// <seealso cref="ColumnHeaderVisible"/>
		/// <seealso cref="ColumnFooterVisible"/>
		[Category("Layout"), DefaultValue(true)]
		[FpDescription("SheetView.RowHeaderVisible")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool RowHeaderVisible
		{
			get
			{
				// A missing row header object reads as hidden.
				GrapeCity.Spreadsheet.IRowHeader rowHeader = ((GrapeCity.Spreadsheet.Worksheet)worksheet).RowHeader;
				return rowHeader != null && rowHeader.Visible;
			}
			set
			{
				// Writes through RowHeaderCore. Only a real change fires RowHeaderVisible and
				// updates the property array.
				GrapeCity.Spreadsheet.IRowHeader rowHeader = (GrapeCity.Spreadsheet.IRowHeader)(object)worksheet.RowHeaderCore;
				if (rowHeader.Visible != value)
				{
					rowHeader.Visible = value;

					FirePropertyChanged("RowHeaderVisible");
					UpdatePropArray("RowHeaderVisible", RowHeaderVisible);
				}
			}
		}

		/// <summary>
		/// Design mode here is taken from the component's Site. Without a site, the sheet is never
		/// in design mode.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal bool DesignMode
		{
			get
			{
				return (Site != null) && Site.DesignMode;
			}
		}

        /// <summary>
        /// Obtains the spread view row index for the specified model row index.
        /// </summary>
        /// <param name="modelrow">The model index of the row.</param>
        /// <returns>The specified spread view row index. If the specified model row index isn't in the model range then returns -1.</returns>
        public virtual int GetViewRowFromModelRow(int modelrow)
        {
            // The public lookup passes true, so a model row outside 0..dataModel.RowCount-1 gives
            // -1 instead of being echoed back.
            return MapModelRowToView(modelrow, true);
        }

        /// <summary>
        /// Reads the model-to-view map. With bResetRow false, an index at or past the used part of
        /// the map is returned unchanged, and the count check against the data model is skipped.
        /// </summary>
        private int MapModelRowToView(int modelrow, bool bResetRow)
        {
            // Indexes past the used part of rowAxisState have no stored entry, so the unchecked
            // path treats them as unmapped without reading the map.
            if (!bResetRow && modelrow >= rowAxisState.UsedLength)
			{
				return modelrow;
			}
			// Negative indexes, including -1, fall through to -1 on both paths.
			if (0 <= modelrow)
			{
				if (!bResetRow || bResetRow && modelrow < dataModel.RowCount)
				{
					// An empty map means no row has been moved, so every row maps to itself.
					if (rowAxisState.UsedLength == 0)
					{
						return modelrow;
					}
					// A stored entry holds the boxed view index. For example, after
					// SetModelRowInternal(2, 5), rowAxisState[5] is 2, so model row 5 is shown at
					// view row 2.
					object obj = rowAxisState[modelrow];
					if (obj == null)
					{
						// A null entry means this model row was never reassigned and keeps its own
						// position.
						return modelrow;
					}
					return (int)obj;
				}
			}
            // Reached for a negative index, or for an index at or past the data model's row count
            // when bounds checking is on.
            return -1;
        }

        /// <summary>
        /// Obtains the spread view column index for the specified model column index.
        /// </summary>
        /// <param name="modelcolumn">The model index of the column.</param>
        /// <returns>The specified spread view column index. If the specified model column index isn't in the model range then returns -1.</returns>
        public virtual int GetViewColumnFromModelColumn(int modelcolumn)
        {
            // Passes true, so the column must lie in 0..dataModel.ColumnCount-1 or the result is
            // -1.
            return MapModelColumnToView(modelcolumn, true);
        }

        /// <summary>
        /// The column counterpart of MapModelRowToView. It uses columnAxisState and the data
        /// model's column count with the same rules: the unchecked path echoes indexes past the
        /// used part, and a null entry maps to itself.
        /// </summary>
        private int MapModelColumnToView(int modelcolumn, bool bResetColumn)
        {
            if (!bResetColumn && modelcolumn >= columnAxisState.UsedLength)
			{
				return modelcolumn;
			}
			if (0 <= modelcolumn)
			{

				if (!bResetColumn || bResetColumn && modelcolumn < dataModel.ColumnCount)
				{
					if (columnAxisState.UsedLength == 0)
					{
						return modelcolumn;
					}
					// After SetModelColumnInternal(1, 4), columnAxisState[4] holds 1, so model
					// column 4 maps to view column 1.
					object obj = columnAxisState[modelcolumn];
					if (obj == null)
					{
						return modelcolumn;
					}
					return(int)obj;
				}
            }
            return -1;
        }

        /// <summary>
        /// Obtains the model row index for the specified spread view row index.
        /// </summary>
        /// <param name="row">The spread view index of the row.</param>
        /// <returns>The model row index for the specified view row index. If the specified view row index isn't in the view row range then returns -1.</returns>
        public virtual int GetModelRowFromViewRow(int row)
        {
            // Passes true, so the view row is checked against dataModel.RowCount before the
            // view-to-model map is read.
            return MapViewRowToModel(row, true);
        }

        /// <summary>
        /// Reads rowLayout, the view-to-model map. GetRowAutoText and SetModelRowInternal use it to
        /// find which model row sits at a view position.
        /// </summary>
        private int MapViewRowToModel(int row, bool bResetRow)
        {
			if (!bResetRow && row >= rowLayout.UsedLength)
			{
				return row;
			}
            if (0 <= row)
			{
				if (!bResetRow || bResetRow && row < dataModel.RowCount)
				{
					if (rowLayout.UsedLength == 0)
					{
						return row;
					}
					// After SetModelRowInternal(2, 5), rowLayout[2] is 5, so view row 2 shows
					// model row 5. A null entry returns the same index.
					object obj = rowLayout[row];
					if (obj == null)
					{
						return row;
					}
					return (int)obj;
				}
            }
            return -1;
        }

        /// <summary>
        /// Sets the model row index of the data model for the specified row of the sheet view.
        /// </summary>
        /// <param name="viewRow">The position of the row.</param>
        /// <param name="modelRow">The index of the row.</param>
        /// <returns>If viewRow is not equal to -1, this method returns the old value of the index.</returns>
        /// <exception cref="System.NotSupportedException">A table exists in the specified worksheet.</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">The index or position is out of the range.</exception>
        public virtual int SetModelRowForViewRow(int viewRow, int modelRow)
        {
            // Both arguments are checked against the sheet's RowCount, and -1 is allowed as a
            // wildcard. With 10 rows, the valid range is -1 to 9, and the message reports 9 as the
            // upper bound.
            int rowCount = RowCount;
            if (viewRow < -1 || rowCount <= viewRow)
			{
				throw new ArgumentOutOfRangeException("viewRow", viewRow, SpreadResources.Strings.GetString("RalraNo.InvalidColumnRowIndex") + (rowCount - 1).ToString());
			}
			if (modelRow < -1 || rowCount <= modelRow)
			{
				throw new ArgumentOutOfRangeException("modelRow", modelRow, SpreadResources.Strings.GetString("RalraNo.InvalidColumnRowIndex") + (rowCount - 1).ToString());
			}
            // A view row of -1 applies the change to all rows and always returns -1, because there
            // is no single previous value.
            if (viewRow == -1)
            {
                if (modelRow == -1)
                {
                    // Clearing both maps puts every row back at its own position in one step. The
                    // table and array-formula checks are not made on this path.
                    rowLayout.Clear();
                    rowAxisState.Clear();
                }
                else
                {
                    // Points every view row at modelRow. Each pass rewrites
                    // rowAxisState[modelRow], so the reverse entry keeps only the last write of
                    // the loop.
                    for (int i=0; i < rowCount; i++)
                    {
                        SetModelRowInternal(i, modelRow);
                    }

                }
                return -1;
            }
            // For a single row, the result is the model row that was shown at viewRow before the
            // change.
            return SetModelRowInternal(viewRow, modelRow);
        }

        internal int SetModelRowInternal(int viewRow, int modelRow)
        {
            // Moving rows is refused while the sheet holds any table range, and nothing is written
            // before the exception.
            if (tableRanges3.Count > 0)
			{
				throw new NotSupportedException(SpreadResources.Strings.GetString("SheetView.SetModelRowForViewRow.HaveTableNotSupport"));
            }
            // Moving rows is also refused when the worksheet contains an array formula.
            if (GrapeCity.Spreadsheet.Win.WorksheetExtension.ContainArrayFormula((GrapeCity.Spreadsheet.Worksheet)Worksheet))
            {
                throw new NotSupportedException(SpreadResources.Strings.GetString("SheetView.MoveColumn.HaveFormulaArrayNotSupportMoveIndex"));
            }
			// The previous model row is read through the public mapping before either map is
			// written, so the caller gets the mapping as it was.
			int oldindex = GetModelRowFromViewRow(viewRow);
            // Mapping a row to itself, or to -1, stores nulls in both maps instead of an explicit
            // self-mapping, which keeps the maps sparse. A null entry already reads as identity.
            if (modelRow == -1 || modelRow == viewRow)
            {
                rowLayout[viewRow] = rowAxisState[modelRow] = null;
            }
            else
            {
                // Writes both directions so the forward and reverse lookups agree for this pair.
                // For example, (2, 5) sets rowLayout[2] = 5 and rowAxisState[5] = 2.
                rowLayout[viewRow] = modelRow;
                rowAxisState[modelRow] = viewRow;
            }
            return oldindex;
        }

        /// <summary>
        /// Obtains the model column index for the specified spread view column index.
        /// </summary>
        /// <param name="column">The spread view index of the column.</param>
        /// <returns>The model column index for the specified view column index. If the specified view column index isn't in the view column range then returns -1.</returns>
        public virtual int GetModelColumnFromViewColumn(int column)
        {
            // Passes true, so the view column must be below dataModel.ColumnCount or the result is
            // -1.
            return MapViewColumnToModel(column, true);
        }

        /// <summary>
        /// The column counterpart of MapViewRowToModel, reading columnLayout. On the unchecked
        /// path, columns at or past the used part are returned unchanged.
        /// </summary>
        private int MapViewColumnToModel(int column, bool bResetColumn)
        {
			if (!bResetColumn && column >= columnLayout.UsedLength)
			{
				return column;
			}
			if (0 <= column)
			{
				if (!bResetColumn || bResetColumn && column < dataModel.ColumnCount)
				{
					if (columnLayout.UsedLength == 0)
					{
						return column;
					}
					// Checks the index against columnLayout.Length before reading, so a column
					// past the stored length is treated as a null entry and maps to itself.
					object obj = (0 <= column && column < columnLayout.Length) ? columnLayout[column] : null;
					if (obj == null)
					{
						return column;
					}
					return (int)obj;
				}
			}

			return -1;
        }

		/// <summary>
		/// Searches columnLayout from column - 1 with GetNextNonNull and reports whether the
		/// position found lies between column and column2, both inclusive.
		/// </summary>
		internal bool IsModelColumnSpanWithin(int column, int column2)
		{
			int nextViewColumn = columnLayout.GetNextNonNull(column - 1);
			return (nextViewColumn >= column && nextViewColumn <= column2);
		}

		/// <summary>
		/// The row version searches rowLayout from row - 1 and tests the found position against
		/// row..row2, both inclusive.
		/// </summary>
		internal bool IsModelRowSpanWithin(int row, int row2)
		{
			int nextViewRow = rowLayout.GetNextNonNull(row - 1);
			return (nextViewRow >= row && nextViewRow <= row2);
		}

        /// <summary>
        /// Sets the model column index of the data model for the specified column of the sheet view.
        /// </summary>
        /// <param name="viewColumn">The position of the column.</param>
        /// <param name="modelColumn">The index of the column.</param>
        /// <returns>If viewColumn is not equal -1, this method returns the old value of the index.</returns>
        /// <exception cref="System.NotSupportedException">A table exists in the specified worksheet.</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">The index or position is out of the range.</exception>
        public virtual int SetModelColumnForViewColumn(int viewColumn, int modelColumn)
        {
            // Both arguments are checked against ColumnCount, with -1 allowed. For 8 columns, the
            // valid range is -1 to 7.
            int columnCount = ColumnCount;
            if (viewColumn < -1 || columnCount <= viewColumn)
			{
				throw new ArgumentOutOfRangeException("viewColumn", viewColumn, SpreadResources.Strings.GetString("RalraNo.InvalidColumnRowIndex") + (columnCount - 1).ToString());
			}
			if (modelColumn < -1 || columnCount <= modelColumn)
			{
				throw new ArgumentOutOfRangeException("modelColumn", modelColumn, SpreadResources.Strings.GetString("RalraNo.InvalidColumnRowIndex") + (columnCount - 1).ToString());
			}
            // A view column of -1 either clears both column maps, when modelColumn is also -1, or
            // points every view column at modelColumn. Either way it returns -1.
            if (viewColumn == -1)
            {
                if (modelColumn == -1)
                {
                    columnLayout.Clear();
                    columnAxisState.Clear();
                }
                else
                {
                    // As with rows, each pass overwrites columnAxisState[modelColumn], so only the
                    // last assignment survives.
                    for (int i=0; i < columnCount; i++)
                    {
                        SetModelColumnInternal(i, modelColumn);
                    }
                }
                return -1;
            }
            return SetModelColumnInternal(viewColumn, modelColumn);
        }

        internal int SetModelColumnInternal(int viewColumn, int modelColumn)
        {
            // Refused while any table range exists, using a column-specific message. The
            // array-formula check that follows uses the same rule as rows.
            if (tableRanges3.Count > 0)
			{
				throw new NotSupportedException(SpreadResources.Strings.GetString("SheetView.SetModelColumnForViewColumn.HaveTableNotSupport"));
            }
            if (GrapeCity.Spreadsheet.Win.WorksheetExtension.ContainArrayFormula((GrapeCity.Spreadsheet.Worksheet)Worksheet))
            {
                throw new NotSupportedException(SpreadResources.Strings.GetString("SheetView.MoveColumn.HaveFormulaArrayNotSupportMoveIndex"));
            }
            // The old model column is captured before the maps change, so it can be returned to
            // the caller.
            int oldindex = GetModelColumnFromViewColumn(viewColumn);
            // Identity or -1 clears both entries. Any other value links the view and model columns
            // in both maps, for example (1, 4) gives columnLayout[1] = 4 and columnAxisState[4] =
            // 1.
            if (modelColumn == -1 || modelColumn == viewColumn)
            {
                columnLayout[viewColumn] = columnAxisState[modelColumn] = null;
            }
            else
            {
                columnLayout[viewColumn] = modelColumn;
                columnAxisState[modelColumn] = viewColumn;
            }
            return oldindex;
        }

        /// <summary>
        /// Handles a change of the data model and updates the sheet and its views as required.
        /// </summary>
        /// <param name="sender">
        /// The <see cref="FarPoint.Win.Spread.Model.IDataModel"/>.
        /// </param>
        /// <param name="e">
        /// The <see cref="FarPoint.Win.Spread.Model.SheetDataModelEventArgs"/>.
        /// </param>
        public void OnDataModelChanged(object sender, FarPoint.Win.Spread.Model.SheetDataModelEventArgs e)
		{
            int rowCount;
            int columnCount;
            int axisCount;
            // The add and remove cases force isGroupingEnabled to true while they work. They
            // switch it back off afterwards only if it was off on entry, so a true value is never
            // lowered here.
            bool wasGroupingEnabled = isGroupingEnabled;
            bool autoFillDataModel = false;
            // While the sheet is freezing, change events are dropped entirely. No layout, viewport
            // or notification work happens, and HandleModelDataChanged is not called.
            if (isFreezing)
            {
                return;
            }
            // Group footer visibility is copied from a GroupDataModel before any case runs, so row
            // handling in the cases sees the model's current setting.
            FarPoint.Win.Spread.Model.GroupDataModel gdm = dataModel as FarPoint.Win.Spread.Model.GroupDataModel;
            if (gdm != null)
            {
                groupFooterVisible = gdm.GroupFooterVisible;
            }
            switch (e.Type)
            {
                case FarPoint.Win.Spread.Model.SheetDataModelEventType.AggregationUpdate:
                    {
                        // An aggregation update repaints only the visible rows whose group footer
                        // is the same object as the one carried by the event.
                        FarPoint.Win.Spread.Model.SheetGroupDataModelEventArgs saggregation = e as FarPoint.Win.Spread.Model.SheetGroupDataModelEventArgs;
                        foreach (SpreadView view in spreadViews)
                        {
                            RalraNo owner = view.Owner;
                            if (owner == null)
                            {
                                continue;
                            }
                            // Viewports run from -1 to the viewport count inclusive. The -1 slot
                            // and the extra trailing slot stand for the leading and trailing
                            // frozen areas.
                            for (int viewport = -1, viewportCount = view.GetRowViewportCount(); viewport <= viewportCount; viewport++)
                            {
                                // The leading slot is skipped when the worksheet has no split row.
                                // The trailing slot is skipped when there are no trailing frozen
                                // rows.
                                if (viewport == -1 && ((GrapeCity.Spreadsheet.Worksheet)worksheet).View.SplitRow == 0 || viewport == viewportCount && frozenTrailingRowCount == 0)
                                {
                                    continue;
                                }
                                int viewportTopRow = owner.GetViewportTopRow(viewport);
                                int viewportBottomRow = owner.GetViewportBottomRow(viewport);
                                FarPoint.Win.Spread.Model.IGroupFooterSupport model = DataModel as FarPoint.Win.Spread.Model.IGroupFooterSupport;
                                // Rows are scanned from the viewport's top row up to, but not
                                // including, its bottom row. A matching row has one cell redrawn
                                // in the event's column.
                                for (int row = viewportTopRow; row < viewportBottomRow; row++)
                                {
                                    object groupFooter = model.GetGroupFooter(row);
                                    if (groupFooter == (object)saggregation.GroupFooter)
                                    {
                                        OnCellChanged(row, e.Column, 1, 1);
                                    }
                                }
                            }
                        }
                        break;
                    }
                case FarPoint.Win.Spread.Model.SheetDataModelEventType.CellsUpdated:
                    {
                        if (sender == dataModel)
                        {
                            // A row of -1 also passes this test, so whole-column updates reach
                            // OnCellChanged with e.Row as -1.
                            if (e.Row < RowCount)
                            {
                                OnCellChanged(e.Row, e.Column, e.RowCount, e.ColumnCount);
                            }
                            // A row of -1 means whole columns changed, so column-level detail
                            // listeners are told.
                            if (e.Row == -1)
                            {
                                FireColumnChangedDetail(e.Column, e.ColumnCount);
                            }
                            // A column of -1 means whole rows changed, so row-level detail
                            // listeners are told.
                            if (e.Column == -1)
                            {
                                FireRowChangedDetail(e.Row, e.RowCount);
                            }
                        }
                        // When a bound data source reports a column-wide change, auto-formatting
                        // is reapplied. It targets the single column given, or every sheet column
                        // when the column is -1.
                        if (sender is FarPoint.Win.Spread.Model.IDataSourceSupport && e.Row == -1 && ((FarPoint.Win.Spread.Model.IDataSourceSupport)sender).DataSource != null)
                        {
                            if (e.Column >= 0)
                            {
                                ApplyColumnAutoFormat(e.Column);
                            }
                            else
                            {
                                int sheetColumnCount = ColumnCount;
                                for (int column = 0; column < sheetColumnCount; column++)
                                {
                                    ApplyColumnAutoFormat(column);
                                }
                            }
                        }
                        break;
                    }
                case FarPoint.Win.Spread.Model.SheetDataModelEventType.ColumnsAdded:
                    {
                        isGroupingEnabled = true;
                        if (sender == dataModel)
                        {
                            // The active cell is repaired here unless the row axis model supports
                            // the optimized axis interface.
                            if (!(rowAxisModel2 is FarPoint.Win.Spread.Model.IOptimizedSheetAxisModelSupport))
                            {
                                EnsureActiveCell();
                            }

                            // Views on this sheet have their left columns raised to at least the
                            // frozen column count, so added columns cannot leave a scrolled pane
                            // inside the frozen area.
                            foreach (SpreadView view in spreadViews)
                            {
                                if (view.GetSheetView() == this)
                                {
                                    SpreadViewportInfo viewPortInfo = ViewportInfo;
                                    viewPortInfo.UpdatedViewportVirtualY(this);
                                    int frozenColumnCount = FrozenColumnCount;
                                    for (int pane = 0; pane < viewPortInfo.ColumnPaneCount; pane++)
                                    {
                                        viewPortInfo.LeftColumn[pane] = System.Math.Max(frozenColumnCount, viewPortInfo.LeftColumn[pane]);
                                    }
                                }
                            }
                            autoFillDataModel = true;
                            // If columnLayout already has as many entries as the sheet has
                            // columns, only the added event is raised. Otherwise OnAddColumns also
                            // grows the layout.
                            if (columnLayout != null && columnLayout.Length == ColumnCount)
                            {
                                RaiseColumnAdded(e.Column, e.ColumnCount);
                            }
                            else
                            {
                                OnAddColumns(e.Column, e.ColumnCount);
                            }
                        }
                        else if (sender == rowHeaderModel)
                        {
                            // Columns added to the row header model or the corner model are routed
                            // to their own handlers, and the main layout is left alone.
                            OnAddRowHeaderColumns(e.Column, e.ColumnCount);
                        }
                        else if (sender == cornerModel)
                        {
                            FillCornerCellAddColumn(e.Column, e.ColumnCount);
                        }
                        if (!wasGroupingEnabled)
                        {
                            isGroupingEnabled = false;
                        }
                        break;
                    }
                case FarPoint.Win.Spread.Model.SheetDataModelEventType.RowsAdded:
                    {
                        isGroupingEnabled = true;
                        if (sender == dataModel)
                        {
                            // Row additions follow the same pattern as column additions, using the
                            // row axis and frozen rows.
                            if (!(rowAxisModel2 is FarPoint.Win.Spread.Model.IOptimizedSheetAxisModelSupport))
                            {
                                EnsureActiveCell();
                            }
                            foreach (SpreadView view in spreadViews)
                            {
                                if (view.GetSheetView() == this)
                                {
                                    SpreadViewportInfo viewportInfo = ViewportInfo;
                                    int frozenRow = FrozenRowCount;
                                    for (int pane = 0; pane < viewportInfo.RowPaneCount; pane++)
                                    {
                                        // Each row pane's top row is raised to at least
                                        // FrozenRowCount. For example, with 2 frozen rows a top
                                        // row of 0 becomes 2.
                                        viewportInfo.TopRow[pane] = System.Math.Max(frozenRow, viewportInfo.TopRow[pane]);
                                    }
                                }
                            }
                            autoFillDataModel = true;

                            // A layout that already matches RowCount only raises the added event.
                            // A shorter one is extended through OnAddRows.
                            if (rowLayout != null && rowLayout.Length == RowCount)
                            {
                                RaiseRowAdded(e.Row, e.RowCount);
                            }
                            else
                            {
                                OnAddRows(e.Row, e.RowCount);
                            }

                        }
                        else if (sender == columnHeaderModel)
                        {
                            OnAddColumnHeaderRows(e.Row, e.RowCount);
                        }
                        else if (sender == cornerModel)
                        {
                            FillCornerCellAddRow(e.Row, e.RowCount);
                        }
                        else if (sender == columnFooterDataModel)
                        {
                            OnAddColumnFooterRows(e.Row, e.RowCount);
                        }
                        if (!wasGroupingEnabled)
                        {
                            isGroupingEnabled = false;
                        }
                        break;
                    }
                case FarPoint.Win.Spread.Model.SheetDataModelEventType.ColumnsRemoved:
                    {
                        isGroupingEnabled = true;
                        if (sender == dataModel)
                        {
                            if (!(rowAxisModel2 is FarPoint.Win.Spread.Model.IOptimizedSheetAxisModelSupport))
                            {
                                EnsureActiveCell();
                            }
                            autoFillDataModel = true;
                            // The columns are removed before the count is read, so
                            // remainingColumns is the count after removal.
                            OnRemoveColumns(e.Column, e.ColumnCount);
                            int remainingColumns = ColumnCount;
                            foreach (SpreadView view in spreadViews)
                            {
                                if (view.GetSheetView() != this)
                                {
                                    continue;
                                }
                                for (int pane = 0; pane < ViewportInfo.ColumnPaneCount; pane++)
                                {
                                    int leftColumn = ViewportInfo.LeftColumn[pane];
                                    // A pane whose left column now lies past the end is moved to
                                    // the last remaining column. For example, 10 columns less 4
                                    // leaves 6, and a left column of 8 becomes 5. With no columns
                                    // left it becomes 0.
                                    if (remainingColumns <= leftColumn)
                                    {
                                        int newLeftColumn = System.Math.Max(0, remainingColumns - 1);
                                        // The stored left column is zeroed before
                                        // SetViewportLeftColumn is called with the new value.
                                        ViewportInfo.LeftColumn[pane] = 0;
                                        view.SetViewportLeftColumn(pane, newLeftColumn, false);
                                    }
                                }
                            }
                        }
                        else if (sender == rowHeaderModel)
                        {
                            OnRemoveRowHeaderColumns(e.Column, e.ColumnCount);
                        }
                        else if (sender == cornerModel)
                        {
                            RemoveColumnCornerCell(e.Column, e.ColumnCount);
                        }
                        if (!wasGroupingEnabled)
                        {
                            isGroupingEnabled = false;
                        }
                        break;
                    }
                case FarPoint.Win.Spread.Model.SheetDataModelEventType.RowsRemoved:
                    {
                        isGroupingEnabled = true;
                        if (sender == dataModel)
                        {
                            if (!(rowAxisModel2 is FarPoint.Win.Spread.Model.IOptimizedSheetAxisModelSupport))
                            {
                                EnsureActiveCell();
                            }
                            autoFillDataModel = true;
                            // Rows are removed first, so remainingRows is the count after removal,
                            // and panes scrolled past the end move to the last row.
                            OnRemoveRows(e.Row, e.RowCount);
                            int remainingRows = RowCount;
                            foreach (SpreadView view in spreadViews)
                            {
                                if (view.GetSheetView() != this)
                                {
                                    continue;
                                }
                                for (int pane = 0; pane < ViewportInfo.RowPaneCount; pane++)
                                {
                                    int topRow = ViewportInfo.TopRow[pane];
                                    if (remainingRows <= topRow)
                                    {
                                        int newTopRow = System.Math.Max(0, remainingRows - 1);
                                        // The stored top row is zeroed before SetViewportTopRow is
                                        // called with the new row.
                                        ViewportInfo.TopRow[pane] = 0;
                                        view.SetViewportTopRow(pane, newTopRow, false);
                                    }
                                }
                            }
                        }
                        else if (sender == columnHeaderModel)
                        {
                            OnRemoveColumnHeaderRows(e.Row, e.RowCount);
                        }
                        else if (sender == cornerModel)
                        {
                            RemoveRowCornerCell(e.Row, e.RowCount);
                        }
                        else if (sender == columnFooterDataModel)
                        {
                            OnRemoveColumnFooterRows(e.Row, e.RowCount);
                        }
                        if (!wasGroupingEnabled)
                        {
                            isGroupingEnabled = false;
                        }
                        break;
                    }
                case FarPoint.Win.Spread.Model.SheetDataModelEventType.ModelUpdated:
                    {
                        if (sender == dataModel)
                        {
                            // A full model update invalidates every cached linear range and clears
                            // lastDesignIndex, which ends the add-new exemption used by
                            // GetRowAutoText.
                            CachedLinearRangeAxisManager.ResetAllRange();
                            lastDesignIndex = -1;

                            // A child sheet whose model no longer has a parent row detaches from
                            // its parent, stops listening to model events and announces
                            // ParentRowRemoved. It then returns early, skipping the layout work
                            // and the notifications at the end of the method.
                            if (Parent != null && DataModel is FarPoint.Win.Spread.Model.IChildModelSupport && ((FarPoint.Win.Spread.Model.IChildModelSupport)DataModel).ParentRowIndex < 0)
                            {
                                Parent.childViews.Remove(this);
                                DetachModelEvents();
                                FirePropertyChanged("ParentRowRemoved");
                                return;
                            }
                            // The model's counts are kept separate from the sheet's view counts.
                            // They are compared with the layout lengths further down to decide how
                            // far to grow or shrink.
                            rowCount = dataModel.RowCount;
                            columnCount = dataModel.ColumnCount;
                            isGroupingEnabled = true;
                            int viewRowCount = RowCount;
                            int viewColumnCount = ColumnCount;
                            int frozenRowCount = FrozenRowCount;
                            int frozenColumnCount = FrozenColumnCount;
                            foreach (SpreadView view in spreadViews)
                            {
                                if (view.GetSheetView() != this)
                                {
                                    continue;
                                }
                                SpreadViewportInfo viewportInfo = ViewportInfo;
                                // Each row pane's top row is first raised to the frozen count and
                                // then lowered to the last row. For example, with 2 frozen rows
                                // and 50 rows, 0 becomes 2 and 60 becomes 49. If there are fewer
                                // rows than frozen rows, the lower limit wins.
                                for (int pane = 0; pane < viewportInfo.RowPaneCount; pane++)
                                {
                                    int viewportTopRow = view.GetViewportTopRow(pane);
                                    int topRow = viewportTopRow;
                                    if (topRow < frozenRowCount)
                                    {
                                        topRow = frozenRowCount;
                                    }
                                    if (viewRowCount <= topRow)
                                    {
                                        topRow = System.Math.Max(0, viewRowCount - 1);
                                    }
                                    if (topRow != viewportTopRow)
                                    {
                                        // The viewport is moved only when clamping changed the
                                        // value. The stored top row is zeroed before the setter is
                                        // called.
                                        ViewportInfo.TopRow[pane] = 0;
                                        view.SetViewportTopRow(pane, topRow, false);
                                    }
                                }
                                // Column panes are clamped the same way, between FrozenColumnCount
                                // and the last column, and touched only when the value changes.
                                for (int pane = 0; pane < viewportInfo.ColumnPaneCount; pane++)
                                {
                                    int viewportLeftColumn = view.GetViewportLeftColumn(pane);
                                    int leftColumn = viewportLeftColumn;
                                    if (leftColumn < frozenColumnCount)
                                    {
                                        leftColumn = frozenColumnCount;
                                    }
                                    if (viewColumnCount <= leftColumn)
                                    {
                                        leftColumn = System.Math.Max(0, viewColumnCount - 1);
                                    }
                                    if (leftColumn != viewportLeftColumn)
                                    {
                                        ViewportInfo.LeftColumn[pane] = 0;
                                        view.SetViewportLeftColumn(pane, leftColumn, false);
                                    }
                                }
                            }
                            // The active cell is fixed after the viewports, and every column and
                            // row range of the axis manager is marked dirty.
                            EnsureActiveCell();
                            worksheet.AxisManager.MarkColumnRangeDirty(-1, -1);
                            Worksheet.AxisManager.MarkRowRangeDirty(-1, -1);
                            autoFillDataModel = true;
                            // For group-supporting models, isInvalidated is held true during the
                            // resize and cleared once drawing is refreshed.
                            if (sender is FarPoint.Win.Spread.Model.IGroupSupport)
                            {
                                isInvalidated = true;
                            }

                            // isRecalcPending is raised while the layouts are resized and then
                            // restored to its earlier value, not simply cleared.
                            bool wasRecalcPending = isRecalcPending;
                            isRecalcPending = true;
                            // These flags record whether the layout lengths differed from the
                            // model before resizing, because after resizing they match.
                            bool bChangedRows = rowCount != rowLayout.Length;
                            bool bChangedColumns = columnCount != columnLayout.Length;
                            // Grows or shrinks the row layout to the model's row count. For
                            // example, with 100 model rows and a layout of 80, OnAddRows(80, 20)
                            // runs. With 60 model rows, rows 60 to 79 are removed both from the
                            // sheet and from the layout.
                            if (rowCount > rowLayout.Length)
                            {
                                OnAddRows(rowLayout.Length, rowCount - rowLayout.Length);
                            }
                            else if (rowCount < rowLayout.Length)
                            {
                                int nremovefrom = rowLayout.Length - rowCount;
                                OnRemoveRows(rowCount, nremovefrom);
                                RemoveRowsFromLayout(rowCount, nremovefrom);
                            }

                            // Columns are resized in the same way, comparing against
                            // columnLayout.Length.
                            if (columnCount > columnLayout.Length)
                            {
                                OnAddColumns(columnLayout.Length, columnCount - columnLayout.Length);
                            }
                            else if (columnCount < columnLayout.Length)
                            {
                                int ncolfrom = columnLayout.Length - columnCount;
                                OnRemoveColumns(columnCount, ncolfrom);
                                RemoveColumnsFromLayout(columnCount, ncolfrom);
                            }

                            isRecalcPending = wasRecalcPending;

                            // Drawings are synced to the trailing frozen area only on an axis
                            // whose count changed and that has trailing frozen items. They are
                            // then refreshed unless drawing updates are skipped.
                            if (!SkipDrawingUpdates && DrawingContainer != null)
                            {
                                if (bChangedColumns && frozenTrailingColumnCount > 0)
                                {
                                    DrawingContainer.SyncTrailingFrozen(false);
                                }
                                if (bChangedRows && frozenTrailingRowCount > 0)
                                {
                                    DrawingContainer.SyncTrailingFrozen(true);
                                }
                                DrawingContainer.Refresh(true);
                            }
                            if (sender is FarPoint.Win.Spread.Model.IGroupSupport)
                            {
                                isInvalidated = false;
                            }
                            if (!wasGroupingEnabled)
                            {
                                isGroupingEnabled = false;
                            }
                            isModelsChanged = false;
                            // UpdateColumnLayout is skipped only when the model is a
                            // WorksheetDataModel with change events suspended.
                            if (!(dataModel is FarPoint.Win.Spread.Model.WorksheetDataModel) || (dataModel != null && !((FarPoint.Win.Spread.Model.WorksheetDataModel)dataModel).ChangeEventsSuspended))
                            {
                                UpdateColumnLayout(e.Column, e.ColumnCount);
                            }
                            FireChanged();
                            FirePropertyChanged("DataModel");
                            // Notes are refreshed everywhere only when automatic note updates are
                            // on and the sheet is not busy.
                            if (autoUpdateNotes && !isBusy)
                            {
                                UpdateNotes(-1, -1);
                            }

                            // An unbound new row is added when new rows are allowed, the model
                            // supports unbound rows, and the sheet is not initializing. One more
                            // condition must hold: the current new-row index is past the visible
                            // rows, is -1, or now sits on a bound row.
                            if (CanAddNew && AllowsUnboundNewRow && dataModel is FarPoint.Win.Spread.Model.IUnboundRowSupport && !isInitializing
                                && (UnBoundNewRowIndex > rowVisibleCount - 1 || IsRowBound(GetModelRowFromViewRow(UnBoundNewRowIndex)) || UnBoundNewRowIndex == -1))
                            {
                                // If the new-row position holds a bound row, the unbound row is
                                // inserted at that index. Otherwise it is appended after the last
                                // row.
                                if (IsRowBound(GetModelRowFromViewRow(UnBoundNewRowIndex)))
                                {
                                    AddUnboundRow(UnBoundNewRowIndex);
                                }
                                else
                                {
                                    AddUnboundRow(RowCount);
                                }
                            }
                        }
                        else if (sender == columnHeaderModel && columnAxisModel is FarPoint.Win.Spread.Model.IMovable)
                        {
                            // For a movable column header axis, the axis is resized to the header
                            // model's row count. For example, 3 model rows against 2 axis entries
                            // adds one header row at index 2.
                            rowCount = columnHeaderModel.RowCount;
                            axisCount = ((FarPoint.Win.Spread.Model.IMovable)columnAxisModel).Count;
                            if (rowCount > axisCount)
                            {
                                OnAddColumnHeaderRows(axisCount, rowCount - axisCount);
                            }
                            else if (rowCount < axisCount)
                            {
                                OnRemoveColumnHeaderRows(rowCount, axisCount - rowCount);
                            }
                            FirePropertyChanged("ColumnHeaderDataModel");
                        }
                        else if (sender == columnFooterDataModel && columnFooterAxisModel is FarPoint.Win.Spread.Model.IMovable)
                        {
                            // The column footer axis is synced to the footer model's row count in
                            // the same way.
                            rowCount = columnFooterDataModel.RowCount;
                            axisCount = ((FarPoint.Win.Spread.Model.IMovable)columnFooterAxisModel).Count;
                            if (rowCount > axisCount)
                            {
                                OnAddColumnFooterRows(axisCount, rowCount - axisCount);
                            }
                            else if (rowCount < axisCount)
                            {
                                OnRemoveColumnFooterRows(rowCount, axisCount - rowCount);
                            }
                            FirePropertyChanged("ColumnFooterDataModel");
                        }
                        else if (sender == rowHeaderModel && rowHeaderAxisModel is FarPoint.Win.Spread.Model.IMovable)
                        {
                            // The row header axis is synced to the row header model's column
                            // count.
                            columnCount = rowHeaderModel.ColumnCount;
                            axisCount = ((FarPoint.Win.Spread.Model.IMovable)rowHeaderAxisModel).Count;
                            if (columnCount > axisCount)
                            {
                                OnAddRowHeaderColumns(axisCount, columnCount - axisCount);
                            }
                            else if (columnCount < axisCount)
                            {
                                OnRemoveRowHeaderColumns(columnCount, axisCount - columnCount);
                            }
                            FirePropertyChanged("RowHeaderDataModel");
                        }
                        else if (sender == cornerModel && rowHeaderAxisModel is FarPoint.Win.Spread.Model.IMovable && columnAxisModel is FarPoint.Win.Spread.Model.IMovable)
                        {
                            // Corner rows are matched against the column header axis count and
                            // corner columns against the row header axis count, so both header
                            // areas are resized from the corner model's shape.
                            rowCount = cornerModel.RowCount;
                            axisCount = ((FarPoint.Win.Spread.Model.IMovable)columnAxisModel).Count;
                            if (rowCount > axisCount)
                            {
                                isRowHeaderVisible = true;
                                OnAddColumnHeaderRows(axisCount, rowCount - axisCount);
                            }
                            else if (rowCount < axisCount)
                            {
                                isGridVisible = true;
                                OnRemoveColumnHeaderRows(rowCount, axisCount - rowCount);
                            }
                            columnCount = cornerModel.ColumnCount;
                            axisCount = ((FarPoint.Win.Spread.Model.IMovable)rowHeaderAxisModel).Count;
                            if (columnCount > axisCount)
                            {
                                columnHeaderSuspended = true;
                                OnAddRowHeaderColumns(axisCount, columnCount - axisCount);
                            }
                            else if (columnCount < axisCount)
                            {
                                isScrollable = true;
                                OnRemoveRowHeaderColumns(columnCount, axisCount - columnCount);
                            }
                            FirePropertyChanged("SheetCornerDataModel");
                        }
                        break;
                    }
            }
            // Column additions and removals from the data model report the affected view column.
            // An empty sheet, or a start column at or past the end, reports -1 instead.
            if (sender == dataModel &&
                (e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.ColumnsAdded ||
                 e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.ColumnsRemoved))
            {
                if (ColumnCount == 0 || e.Column >= ColumnCount)
                {
                    FireColumnChanged(-1);
                }
                else
                {
                    // The model column is mapped to its view position. A negative result means the
                    // column is not shown, and no event is fired.
                    int nAutoColumn = GetViewColumnFromModelColumn(e.Column);
                    if (nAutoColumn >= 0)
                    {
                        FireColumnChanged(nAutoColumn);
                    }
                }
            }
            else if (sender == dataModel &&
                (e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.RowsAdded ||
                 e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.RowsRemoved))
            {
                // Row additions and removals report the mapped view row the same way, or -1 when
                // no valid row is left.
                if (RowCount == 0 || e.Row >= RowCount)
                {
                    FireRowChanged(-1);
                }
                else
                {
                    int nAutoRow = GetViewRowFromModelRow(e.Row);
                    if (nAutoRow >= 0)
                    {
                        FireRowChanged(nAutoRow);
                    }
                }
            }
            else if (autoFillDataModel == false && e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.ModelUpdated)
            {
                // A model update that did not come from the data model still repairs the active
                // cell, since the data model path has already done so.
                EnsureActiveCell();
            }
            // Every data model event that gets past the early returns also reaches
            // HandleModelDataChanged, after the notifications above.
            if (sender == dataModel)
            {
                HandleModelDataChanged(e);
            }
		}

        internal void EnsureActiveCell()
        {
            // Only the first attached SpreadView is used to find visible rows and columns. With no
            // view, index 0 is used.
            SpreadView spreadView = ((spreadViews == null || spreadViews.Count == 0) ? null : ((SpreadView)spreadViews[0]));
			int nactiveRow = activeRow;
            int nactiveColumn = activeColumn;
            bool bchange = false;
            // A negative active row is replaced only when visible rows are available, using the
            // first visible row found forward from row 0.
            if (nactiveRow < 0 && IsRowVisibleAvailable)
            {
                nactiveRow = ((spreadView == null) ? 0 : spreadView.FindVisibleRowForward(0, false));
                bchange = true;
            }
            // A negative active column is replaced in the same way, by the first visible column
            // from column 0.
            if (nactiveColumn < 0 && IsColumnVisibleAvailable)
            {
                nactiveColumn = ((spreadView == null) ? 0 : spreadView.GetVisibleColumnIndex(0, false, false));
                bchange = true;
            }
            // The worksheet's active cell is written only if a coordinate was replaced. Existing
            // non-negative positions are kept as they are.
            if (bchange)
            {
                ((GrapeCity.Spreadsheet.Worksheet)worksheet).View.SetActiveCell(nactiveRow, nactiveColumn, false, false);
            }
		}

		internal event FarPoint.Win.Spread.Model.TableChangedEventHandler TableChanged;
		/// <summary>
		/// Table changes are not raised while the sheet is initializing or when there are no
		/// subscribers.
		/// </summary>
		internal void RaiseTableChanged(FarPoint.Win.Spread.Model.TableChangedEventArgs e)
		{
			if (TableChanged != null && isInitializing == false)
			{
				TableChanged(this, e);
			}
		}

		internal event CustomNameEventHandle CustomNameChanged;
		/// <summary>
		/// Custom name changes are suppressed during initialization in the same way as table
		/// changes.
		/// </summary>
		internal void RaiseCustomNameChanged(CustomNameChangedEventArgs e)
		{
			if (CustomNameChanged != null && isInitializing == false)
			{
				CustomNameChanged(this, e);
			}
		}

		/// <summary>
		/// Forwards a custom name change from the source that raised it to this sheet's own
		/// listeners, subject to the initialization check.
		/// </summary>
		private void HandleCustomNameChanged(object sender,CustomNameChangedEventArgs e)
		{
			RaiseCustomNameChanged(e);
		}

		public event FarPoint.Win.Spread.Model.ReferenceStyleEventHandle ReferenceStyleChanged;
		/// <summary>
		/// Unlike the table and custom name events, reference style changes are raised even during
		/// initialization.
		/// </summary>
		private void RaiseReferenceStyleChanged(System.EventArgs e)
		{
			if (ReferenceStyleChanged != null)
			{
				ReferenceStyleChanged(this,e);
			}
		}
		/// <summary>
		/// Forwards a reference style change, substituting this sheet as the sender.
		/// </summary>
		private void HandleReferenceStyleChanged(object sender, System.EventArgs e)
		{
			RaiseReferenceStyleChanged(e);
		}
	}
}
