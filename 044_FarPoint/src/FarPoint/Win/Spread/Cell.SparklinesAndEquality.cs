/*
 * Handles a cell's sparkline grouping, positional equality, location strings, parse-format
 * settings, serialization checks and style resets. Each public Reset method hands off to an
 * internal virtual Core method. The Core method and each ShouldSerialize check branch on
 * useExtendData. When it is set they work through ExtendDataStore records keyed by GetStyleId().
 * When it is not set they load the direct style into the shared styleInfo field, act on it, and
 * save it back. The reset loops cover the view range from (viewrow, viewcolumn) to (viewrow2,
 * viewcolumn2) inclusive. The parse-format accessors work only when the style model implements
 * IParseFormatSupport.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;


using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Commands;
using System.Globalization;


namespace FarPoint.Win.Spread
{
	public partial class Cell
	{
		#region Property

		#region IGridCell
		/// <summary>
		/// Groups this cell with the specified one into a sparkline group.
		/// </summary>
		/// <param name="cell">The Cell object to group with this one.</param>
		public void GroupSparkline(Cell cell)
		{
			// The other cell must belong to the same sheet view, compared with !=. If it does not,
			// an ArgumentException with a localized resource message is thrown and no grouping
			// takes place.
			if (cell.OwningSheetView != sheetView)
			{
				System.Resources.ResourceManager resources = global::SpreadResources.Strings;
				throw new ArgumentException(resources.GetString("GroupVSSparkLine.CannotGroup"));
			}
			// Grouping goes to the row/column overload with the other cell's view coordinates.
			this.GroupSparkline(cell.viewrow, cell.viewcolumn);
		}

		/// <summary>
		/// Ungroups the sparkline in the specified cell from the group of this cell's sparkline.
		/// </summary>
		/// <param name="row">The row of the cell to ungroup.</param>
		/// <param name="column">The column of the cell to ungroup.</param>
		public void UnGroupSparkline(int row, int column)
		{
			if (ValidateRowColumn(row, column))
			{
				// The group is read from this cell's own sparkline. With no sparkline the
				// null-conditional gives null, DetachSparkline returns at once, and the call does
				// nothing.
				ISparklineGroup sparklineGroup = this.Sparkline?.Group;
				this.DetachSparkline(row, column, sparklineGroup);
			}
		}

		/// <summary>
		/// Moves the sparkline at (row, column) out of the given group into a new group of its own.
		/// It does nothing when group is null, when no sparkline exists there, or when that
		/// sparkline's group does not Equal the given one. Cells in other groups are therefore left
		/// untouched.
		/// </summary>
		private void DetachSparkline(int row, int column, ISparklineGroup group)
		{
			if (group == null)
			{
				return;
			}
			Sparkline sparkLine = OwningSheetView.GetSparkline(row, column);
			if (sparkLine != null && sparkLine.Group != null && sparkLine.Group.Equals(group))
			{
				// Both copies are made before Remove is called: the group settings through
				// CloneSetting and the data through ICloneable. The new group therefore takes the
				// old group's settings, and the sparkline keeps its data.
				ISparklineGroup sparklineGroup = sparkLine.Group.CloneSetting();
				ISparkline data = (ISparkline)((ICloneable)sparkLine.Data).Clone();
				sparkLine.Group.Remove(sparkLine.Data);
				sparklineGroup.Add(data);
				// Registering the new group with the sheet's SparklineContainer is what makes the
				// detached sparkline part of the sheet again. Every cell detached this way ends up
				// alone in a separate group.
				sheetView.SparklineContainer.Add(sparklineGroup);
			}
		}

		/// <summary>
		/// Ungroups a specified range of cells in a sheet.
		/// </summary>
		/// <param name="cellRange">The cell range to ungroup.</param>
		public void UnGroupSparkline(FarPoint.Win.Spread.Model.CellRange cellRange)
		{
			// The group is captured once, before the loops. Even if this cell lies inside the
			// range and gets detached, later cells are still compared against the original group.
			ISparklineGroup sparklineGroup = this.Sparkline?.Group;
			if (sparklineGroup == null)
			{
				return;
			}
			// The bounds are half-open. Row 2 with RowCount 3 visits rows 2, 3 and 4, and a
			// RowCount or ColumnCount of 0 visits nothing.
			for (int i = cellRange.Row; i < cellRange.Row + cellRange.RowCount; i++)
			{
				for (int j = cellRange.Column; j < cellRange.Column + cellRange.ColumnCount; j++)
				{
					this.DetachSparkline(i, j, sparklineGroup);
				}
			}
		}

		/// <summary>
		/// Ungroups the specified cell from the group of this cell's sparkline.
		/// </summary>
		/// <param name="cell">A cell in the group to ungroup.</param>
		public void UnGroupSparkline(Cell cell)
		{
			// When the target cell fails its own IsValid check, the call does nothing.
			if (cell.IsValid(cell.viewrow, cell.viewcolumn))
			{
				this.UnGroupSparkline(cell.rowField, cell.columnField);
			}
		}

		internal NamedStyleCollection NamedStyles => sheetView.NamedStyles;

		/// <summary>
		/// Determines whether the specified object is a <see cref="Cell"/> with equal data.
		/// </summary>
		/// <param name="o">One object to compare. <see langword="null"/> is accepted.</param>
		/// <returns><see langword="true"/> if <paramref name="o"/> is a <see cref="Cell"/> with equal data; <see langword="false"/> otherwise.</returns>
		public override bool Equals(object o)
		{
			// Equality is purely positional. Two Cell objects match when the sheet view, both
			// range corners and all four header, corner and footer flags agree. A null or non-Cell
			// argument gives false. For example, a row-header Cell and a data Cell at the same
			// coordinates differ because rowheader differs.
			if (o is Cell cell)
			{
				return sheetView == cell.sheetView
					&& viewrow == cell.viewrow
					&& viewcolumn == cell.viewcolumn
					&& viewrow2 == cell.viewrow2
					&& viewcolumn2 == cell.viewcolumn2
					&& rowheader == cell.rowheader
					&& columnheader == cell.columnheader
					&& sheetCorner == cell.sheetCorner
					&& columnFooter == cell.columnFooter;
			}
			return false;
		}

		/// <summary>
		/// Gets the hash code for this instance.
		/// </summary>
		/// <returns>The hash code</returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Returns a string that identifies the cell's location in the current
		/// reference style.
		/// </summary>
		/// <returns>A string that identifies the cell's location in the current
		/// reference style.</returns>
		public override string ToString()
		{
			// Uses whatever reference style the owning sheet currently has.
			return ToString(sheetView.ReferenceStyle);
		}

		/// <summary>
		/// Returns a string that identifies the cell's location in the specified
		/// reference style.
		/// </summary>
		/// <param name="referenceStyle">The reference style in which to identify the
		/// current cell.</param>
		/// <returns>A string that identifies the cell's location in the specified
		/// reference style.</returns>
		public string ToString(FarPoint.Win.Spread.Model.ReferenceStyle referenceStyle)
		{
			// Row header, column header and column footer objects have no cell address, so they
			// yield an empty string.
			if (rowheader || columnheader || columnFooter)
			{
				return string.Empty;
			}

			FarPoint.Win.Spread.Model.ISheetDataModel dataModel = GetDataModel();

			System.Text.StringBuilder returnBuffer = new System.Text.StringBuilder();

			// A reference style other than A1 or R1C1 matches no case, and the empty buffer is
			// returned.
			switch (referenceStyle)
			{
				case FarPoint.Win.Spread.Model.ReferenceStyle.A1:
					// The A1 form is absolute: a $ comes before the column letters and before the
					// row. The row is viewrow + 1, so viewrow 4 gives 5. The letters come from
					// GetColumnLetters(viewcolumn + 2 - StartingColumnNumber); with
					// StartingColumnNumber 1 and viewcolumn 0 the argument is 1.
					returnBuffer.Append("$");
					returnBuffer.Append(sheetView.GetColumnLetters(viewcolumn + 2 - sheetView.StartingColumnNumber));
					returnBuffer.Append("$");
					returnBuffer.Append((viewrow + 1).ToString(System.Globalization.CultureInfo.InvariantCulture));
					// The second corner is added only when the cell spans more than one position.
					// A single cell gives one absolute address; a block gives two addresses joined
					// by a colon.
					if (viewrow != viewrow2 || viewcolumn != viewcolumn2)
					{
						returnBuffer.Append(":$");
						returnBuffer.Append(sheetView.GetColumnLetters(viewcolumn2 + 2 - sheetView.StartingColumnNumber).ToString(System.Globalization.CultureInfo.InvariantCulture));
						returnBuffer.Append("$");
						returnBuffer.Append((viewrow2 + 1).ToString(System.Globalization.CultureInfo.InvariantCulture));
					}
					break;
				case FarPoint.Win.Spread.Model.ReferenceStyle.R1C1:
					// R1C1 numbers are 1-based, and invariant culture keeps the digits
					// culture-independent. Viewrow 2 and viewcolumn 3 give R3C4. A block from
					// (2,3) to (4,5) gives R3C4:R5C6.
					returnBuffer.Append("R");
					returnBuffer.Append((viewrow + 1).ToString(System.Globalization.CultureInfo.InvariantCulture));
					returnBuffer.Append("C");
					returnBuffer.Append((viewcolumn + 1).ToString(System.Globalization.CultureInfo.InvariantCulture));
					if (viewrow != viewrow2 || viewcolumn != viewcolumn2)
					{
						returnBuffer.Append(":R");
						returnBuffer.Append((viewrow2 + 1).ToString(System.Globalization.CultureInfo.InvariantCulture));
						returnBuffer.Append("C");
						returnBuffer.Append((viewcolumn2 + 1).ToString(System.Globalization.CultureInfo.InvariantCulture));
					}
					break;
			}
			return returnBuffer.ToString();
		}

		/// <summary>
		/// Returns a string that identifies the cell's location in the current
		/// reference style.  When the reference style is R1C1, the
		/// returned string will be relative to another cell.  This method is
		/// used by the CellReferenceConverter class, which provides the GUI
		/// editor with the value when the reference style is R1C1.
		/// </summary>
		/// <param name="relativeTo">The cell to which this cell's location
		/// will be considered relative.</param>
		/// <returns>A string that identifies the cell's location in the current
		/// reference style.</returns>
		public string ToString(Cell relativeTo)
		{
			// Uses the sheet's current reference style; relativeTo matters only when that style is
			// R1C1.
			return ToString(relativeTo, sheetView.ReferenceStyle);
		}

		/// <summary>
		/// Returns a string that identifies the cell's location in the specified
		/// reference style.
		/// </summary>
		/// <param name="relativeTo">The cell to which this cell's location
		/// will be considered relative. This parameter is used only when
		/// the <paramref name="referenceStyle" /> is <i>R1C1</i>.</param>
		/// <param name="referenceStyle">The reference style in which to identify the
		/// current cell.</param>
		/// <returns>A string that identifies the cell's location in the specified
		/// reference style.</returns>
		public string ToString(Cell relativeTo, FarPoint.Win.Spread.Model.ReferenceStyle referenceStyle)
		{
			// Header and footer objects give an empty string here as well, before relativeTo is
			// checked.
			if (rowheader || columnheader || columnFooter)
			{
				return string.Empty;
			}

			FarPoint.Win.Spread.Model.ISheetDataModel dataModel = GetDataModel();

			System.Text.StringBuilder returnBuffer = new System.Text.StringBuilder();

			switch (referenceStyle)
			{
				case FarPoint.Win.Spread.Model.ReferenceStyle.A1:
					// This A1 form has no $ signs and never reads relativeTo, so a null relativeTo
					// is accepted in A1. The row number goes through the parameterless ToString,
					// which formats with the current culture.
					returnBuffer.Append(sheetView.GetColumnLetters(viewcolumn + 2 - sheetView.StartingColumnNumber));
					returnBuffer.Append((viewrow + 1).ToString());
					if (viewrow != viewrow2 || viewcolumn != viewcolumn2)
					{
						returnBuffer.Append(":");
						returnBuffer.Append(sheetView.GetColumnLetters(viewcolumn2 + 2 - sheetView.StartingColumnNumber));
						returnBuffer.Append((viewrow2 + 1).ToString());
					}
					break;
				case FarPoint.Win.Spread.Model.ReferenceStyle.R1C1:
					// R1C1 output needs a reference cell. A null one raises ArgumentNullException
					// with a localized message, before anything is appended.
					if (relativeTo == null)
					{
						throw new ArgumentNullException(nameof(relativeTo), global::SpreadResources.Strings.GetString("RalraNo.NullRelativeCell"));
					}
					// Offsets are this cell's view position minus relativeTo's. A zero offset
					// writes a bare R or C. For example, (5,2) relative to (3,2) gives R[2]C, and
					// (1,4) relative to (3,2) gives R[-2]C[2].
					returnBuffer.Append("R");
					if (viewrow - relativeTo.viewrow != 0)
					{
						returnBuffer.Append("[");
						returnBuffer.Append((viewrow - relativeTo.viewrow).ToString());
						returnBuffer.Append("]");
					}
					returnBuffer.Append("C");
					if (viewcolumn - relativeTo.viewcolumn != 0)
					{
						returnBuffer.Append("[");
						returnBuffer.Append((viewcolumn - relativeTo.viewcolumn).ToString());
						returnBuffer.Append("]");
					}
					// The second corner is also measured from relativeTo, not from the first
					// corner. For example, a block (3,2)-(4,5) relative to (3,2) gives
					// RC:R[1]C[3].
					if (viewrow != viewrow2 || viewcolumn != viewcolumn2)
					{
						returnBuffer.Append(":R");
						if (viewrow2 - relativeTo.viewrow != 0)
						{
							returnBuffer.Append("[");
							returnBuffer.Append((viewrow2 - relativeTo.viewrow).ToString());
							returnBuffer.Append("]");
						}
						returnBuffer.Append("C");
						if (viewcolumn2 - relativeTo.viewcolumn != 0)
						{
							returnBuffer.Append("[");
							returnBuffer.Append((viewcolumn2 - relativeTo.viewcolumn).ToString());
							returnBuffer.Append("]");
						}
					}
					break;
			}
			return returnBuffer.ToString();
		}

		/// <summary>
		/// Returns or sets a format string that controls how the cell data is parsed.
		/// </summary>
		[
			DefaultValue(""),
			Browsable(false)
		]
		public string ParseFormatString
		{
			get
			{
				// The format is read only for a valid cell that is not a row header, column header
				// or sheet corner, and whose style model implements IParseFormatSupport. Otherwise
				// the getter returns an empty string. fmt and provider start as null and are
				// filled by reference.
				FarPoint.Win.Spread.Model.ISheetStyleModel styleModel = GetStyleModel();
				if (!rowheader && !columnheader && styleModel is FarPoint.Win.Spread.Model.IParseFormatSupport && IsValid(viewrow, viewcolumn) && !sheetCorner)
				{
					FarPoint.Win.Spread.Model.IParseFormatSupport cell = (FarPoint.Win.Spread.Model.IParseFormatSupport)styleModel;
					string fmt = null;
					IFormatProvider provider = null;
					cell.GetParseFormat(rowField, columnField, ref fmt, ref provider);
					return fmt;
				}
				return string.Empty;
			}
			set
			{
				FarPoint.Win.Spread.Model.ISheetStyleModel model = GetStyleModel();
				if (!rowheader && !columnheader && model is FarPoint.Win.Spread.Model.IParseFormatSupport && IsValid(viewrow, viewcolumn) && !sheetCorner)
				{
					FarPoint.Win.Spread.Model.IParseFormatSupport cell = (FarPoint.Win.Spread.Model.IParseFormatSupport)model;
					string fmt = null;
					IFormatProvider provider = null;
					// The stored provider is read first so the setter can write the new format
					// string while passing the existing provider back unchanged. When the guards
					// reject the cell, the assignment is silently ignored.
					cell.GetParseFormat(rowField, columnField, ref fmt, ref provider);
					cell.SetParseFormat(rowField, columnField, value, provider);
				}
			}
		}

		/// <summary>
		/// Returns or sets the cultural-specific formatting information used to
		/// parse a cell string.
		/// </summary>
		[
			Browsable(false),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
			DefaultValue(null)
		]
		public System.IFormatProvider ParseFormatInfo
		{
			get
			{
				FarPoint.Win.Spread.Model.ISheetStyleModel styleModel = GetStyleModel();
				// The guards match the format property's and also exclude column footers. A
				// rejected cell returns null.
				if (!rowheader && !columnheader && styleModel is FarPoint.Win.Spread.Model.IParseFormatSupport && IsValid(viewrow, viewcolumn) && !sheetCorner && !columnFooter)
				{
					FarPoint.Win.Spread.Model.IParseFormatSupport cell = (FarPoint.Win.Spread.Model.IParseFormatSupport)styleModel;
					string fmt = null;
					IFormatProvider provider = null;
					cell.GetParseFormat(rowField, columnField, ref fmt, ref provider);
					// During code-DOM serialization, a NumberFormatInfo or DateTimeFormatInfo
					// provider is returned as a Clone. The serializer therefore receives a
					// different instance from the one the style model holds. Other provider types,
					// and reads outside serialization, return the stored instance itself.
					if (IsInCodeDomSerialize && provider is System.Globalization.NumberFormatInfo)
					{
						return (System.Globalization.NumberFormatInfo)((System.Globalization.NumberFormatInfo)provider).Clone();
					}
					else if (IsInCodeDomSerialize && provider is System.Globalization.DateTimeFormatInfo)
					{
						return (System.Globalization.DateTimeFormatInfo)((System.Globalization.DateTimeFormatInfo)provider).Clone();
					}
					return provider;
				}
				return null;
			}
			set
			{
				FarPoint.Win.Spread.Model.ISheetStyleModel model = GetStyleModel();
				if (!rowheader && !columnheader && model is FarPoint.Win.Spread.Model.IParseFormatSupport && IsValid(viewrow, viewcolumn) && !sheetCorner && !columnFooter)
				{
					FarPoint.Win.Spread.Model.IParseFormatSupport cell = (FarPoint.Win.Spread.Model.IParseFormatSupport)model;
					string fmt = null;
					IFormatProvider provider = null;
					// The current format string is fetched so that only the provider changes when
					// SetParseFormat writes both.
					cell.GetParseFormat(rowField, columnField, ref fmt, ref provider);
					cell.SetParseFormat(rowField, columnField, fmt, value);
				}
			}
		}

		/// <summary>
		/// Uses the ShouldSerialize&lt;Property&gt; naming that component-model property
		/// descriptors look up by reflection to decide whether a property's value is written. A
		/// cell with a style name writes nothing. A null name also fails the != string.Empty test.
		/// In extend-data mode, the CellStyleInfo record for the style id decides. Otherwise the
		/// direct style is loaded and IsPropertySet decides.
		/// </summary>
		internal bool ShouldSerializeNoteIndicatorColor()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}
			if (this.useExtendData)
			{
				// A missing record, or one that is not a CellStyleInfo, counts as not set.
				if (ExtendDataStore.TryGetExtendData(GetStyleId(), out GrapeCity.Spreadsheet.Win.SpreadWinExtendData extendData))
				{
					global::CellStyleInfo cellStyle = extendData as global::CellStyleInfo;
					if (cellStyle != null)
					{
						return cellStyle.HasNoteIndicatorColor();
					}
				}
				return false;
			}
			// LoadDirectStyle has to run before the check so that styleInfo reflects this cell's
			// direct style and not leftover state.
			LoadDirectStyle();
			return this.styleInfo.IsPropertySet(SheetStyleProperty.NoteIndicatorColor);
		}

		internal bool ShouldSerializeNoteIndicatorSize()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}
			if (this.useExtendData)
			{
				if (ExtendDataStore.TryGetExtendData(GetStyleId(), out GrapeCity.Spreadsheet.Win.SpreadWinExtendData extendData))
				{
					global::CellStyleInfo cellStyle = extendData as global::CellStyleInfo;
					if (cellStyle != null)
					{
						return cellStyle.HasNoteIndicatorSize();
					}
				}
				return false;
			}
			LoadDirectStyle();
			return this.styleInfo.IsPropertySet(SheetStyleProperty.NoteIndicatorSize);
		}

		internal bool ShouldSerializeTextIndent()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}
			if (this.useExtendData)
			{
				// In extend-data mode the result depends only on whether TryGetAlignment finds an
				// alignment record for the style id; the record itself is discarded.
				return ExtendDataStore.TryGetAlignment(GetStyleId(), out _);
			}
			LoadDirectStyle();
			return this.styleInfo.IsPropertySet(SheetStyleProperty.TextIndent);
		}

		internal bool ShouldSerializeNoteIndicatorPosition()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}
			if (this.useExtendData)
			{
				if (ExtendDataStore.TryGetExtendData(GetStyleId(), out GrapeCity.Spreadsheet.Win.SpreadWinExtendData extendData))
				{
					global::CellStyleInfo cellStyle = extendData as global::CellStyleInfo;
					if (cellStyle != null)
					{
						return cellStyle.HasNoteIndicatorPosition();
					}
				}
				return false;
			}
			LoadDirectStyle();
			return this.styleInfo.IsPropertySet(SheetStyleProperty.NoteIndicatorPosition);
		}

		internal bool ShouldSerializeCanFocus()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}
			if (this.useExtendData)
			{
				if (ExtendDataStore.TryGetExtendData(GetStyleId(), out GrapeCity.Spreadsheet.Win.SpreadWinExtendData extendData))
				{
					global::CellStyleInfo cellStyle = extendData as global::CellStyleInfo;
					if (cellStyle != null)
					{
						return cellStyle.HasCanFocus();
					}
				}
				return false;
			}
			LoadDirectStyle();
			return this.styleInfo.IsPropertySet(SheetStyleProperty.CanFocus);
		}

		internal bool ShouldSerializeTabStop()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}
			if (this.useExtendData)
			{
				if (ExtendDataStore.TryGetExtendData(GetStyleId(), out GrapeCity.Spreadsheet.Win.SpreadWinExtendData extendData))
				{
					global::CellStyleInfo cellStyle = extendData as global::CellStyleInfo;
					if (cellStyle != null)
					{
						return cellStyle.HasTabStop();
					}
				}
				return false;
			}
			LoadDirectStyle();
			return this.styleInfo.IsPropertySet(SheetStyleProperty.TabStop);
		}

		internal bool ShouldSerializeVisualStyles()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}
			if (this.useExtendData)
			{
				if (ExtendDataStore.TryGetExtendData(GetStyleId(), out GrapeCity.Spreadsheet.Win.SpreadWinExtendData extendData))
				{
					global::CellStyleInfo cellStyle = extendData as global::CellStyleInfo;
					// Same outcome as the sibling checks, written as one expression: no
					// CellStyleInfo record means false.
					return cellStyle != null && cellStyle.HasVisualStyles();
				}
				return false;
			}
			LoadDirectStyle();
			return this.styleInfo.IsPropertySet(SheetStyleProperty.VisualStyles);
		}

		internal bool ShouldSerializeImeMode()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}
			if (this.useExtendData)
			{
				if (ExtendDataStore.TryGetExtendData(GetStyleId(), out GrapeCity.Spreadsheet.Win.SpreadWinExtendData extendData))
				{
					global::CellStyleInfo cellStyle = extendData as global::CellStyleInfo;
					if (cellStyle != null)
					{
						return cellStyle.HasImeMode();
					}
				}
				return false;
			}
			LoadDirectStyle();
			return this.styleInfo.IsPropertySet(SheetStyleProperty.ImeMode);
		}

		internal bool ShouldSerializeImeSentenceMode()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}
			if (this.useExtendData)
			{
				if (ExtendDataStore.TryGetExtendData(GetStyleId(), out GrapeCity.Spreadsheet.Win.SpreadWinExtendData extendData))
				{
					global::CellStyleInfo cellStyle = extendData as global::CellStyleInfo;
					if (cellStyle != null)
					{
						return cellStyle.HasImeSentenceMode();
					}
				}
				return false;
			}
			LoadDirectStyle();
			return this.styleInfo.IsPropertySet(SheetStyleProperty.ImeSentenceMode);
		}

		internal bool ShouldSerializeInputScope()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}
			if (this.useExtendData)
			{
				if (ExtendDataStore.TryGetExtendData(GetStyleId(), out GrapeCity.Spreadsheet.Win.SpreadWinExtendData extendData))
				{
					global::CellStyleInfo cellStyle = extendData as global::CellStyleInfo;
					if (cellStyle != null)
					{
						return cellStyle.HasInputScope();
					}
				}
				return false;
			}
			LoadDirectStyle();
			return this.styleInfo.IsPropertySet(SheetStyleProperty.InputScope);
		}

		internal bool ShouldSerializeBackColor()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}
			if (this.useExtendData)
			{
				// Back color, like fore color, font, border, the alignments and Locked, is checked
				// through a dedicated ExtendDataStore lookup rather than the CellStyleInfo record.
				// Only the success flag is used.
				return ExtendDataStore.TryGetBackColor(GetStyleId(), out _);
			}
			LoadDirectStyle();
			return this.styleInfo.IsPropertySet(SheetStyleProperty.BackColor);
		}

		internal bool ShouldSerializeLockBackColor()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}
			if (this.useExtendData)
			{
				if (ExtendDataStore.TryGetExtendData(GetStyleId(), out GrapeCity.Spreadsheet.Win.SpreadWinExtendData extendData))
				{
					global::CellStyleInfo cellStyle = extendData as global::CellStyleInfo;
					if (cellStyle != null)
					{
						return cellStyle.HasLockBackColor();
					}
				}
				return false;
			}
			LoadDirectStyle();
			return this.styleInfo.IsPropertySet(SheetStyleProperty.LockBackColor);
		}

		internal bool ShouldSerializeLockForeColor()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}
			if (this.useExtendData)
			{
				if (ExtendDataStore.TryGetExtendData(GetStyleId(), out GrapeCity.Spreadsheet.Win.SpreadWinExtendData extendData))
				{
					global::CellStyleInfo cellStyle = extendData as global::CellStyleInfo;
					if (cellStyle != null)
					{
						return cellStyle.HasLockForeColor();
					}
				}
				return false;
			}
			LoadDirectStyle();
			return this.styleInfo.IsPropertySet(SheetStyleProperty.LockForeColor);
		}

		internal bool ShouldSerializeLockFont()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}
			if (this.useExtendData)
			{
				if (ExtendDataStore.TryGetExtendData(GetStyleId(), out GrapeCity.Spreadsheet.Win.SpreadWinExtendData extendData))
				{
					global::CellStyleInfo cellStyle = extendData as global::CellStyleInfo;
					if (cellStyle != null)
					{
						return cellStyle.HasLockFont();
					}
				}
				return false;
			}
			LoadDirectStyle();
			return this.styleInfo.IsPropertySet(SheetStyleProperty.LockFont);
		}

		internal bool ShouldSerializeForeColor()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}
			if (this.useExtendData)
			{
				return ExtendDataStore.TryGetForeColor(GetStyleId(), out _);
			}
			LoadDirectStyle();
			return this.styleInfo.IsPropertySet(SheetStyleProperty.ForeColor);
		}

		internal bool ShouldSerializeBorder()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}
			if (this.useExtendData)
			{
				return ExtendDataStore.HasBorder(GetStyleId(), out _);
			}
			LoadDirectStyle();
			return this.styleInfo.IsPropertySet(SheetStyleProperty.Border);
		}

		internal bool ShouldSerializeFont()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}
			if (this.useExtendData)
			{
				return ExtendDataStore.TryGetFont(GetStyleId(), out _);
			}
			LoadDirectStyle();
			return this.styleInfo.IsPropertySet(SheetStyleProperty.Font);
		}

		internal bool ShouldSerializeHorizontalAlignment()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}
			if (this.useExtendData)
			{
				return ExtendDataStore.TryGetHorizontalAlignment(GetStyleId(), out _);
			}
			LoadDirectStyle();
			return this.styleInfo.IsPropertySet(SheetStyleProperty.HorizontalAlignment);
		}

		internal bool ShouldSerializeVerticalAlignment()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}
			if (this.useExtendData)
			{
				return ExtendDataStore.TryGetVerticalAlignment(GetStyleId(), out _);
			}
			LoadDirectStyle();
			return this.styleInfo.IsPropertySet(SheetStyleProperty.VerticalAlignment);
		}

		internal bool ShouldSerializeNoteStyle()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}
			if (this.useExtendData)
			{
				if (ExtendDataStore.TryGetExtendData(GetStyleId(), out GrapeCity.Spreadsheet.Win.SpreadWinExtendData extendData))
				{
					global::CellStyleInfo cellStyle = extendData as global::CellStyleInfo;
					if (cellStyle != null)
					{
						return cellStyle.HasNoteStyle();
					}
				}
				return false;
			}
			LoadDirectStyle();
			return this.styleInfo.IsPropertySet(SheetStyleProperty.NoteStyle);
		}

		internal bool ShouldSerializeErrorText()
		{
			// Error text is written whenever it is non-null and non-empty; a style name does not
			// suppress it.
			return !string.IsNullOrEmpty(ErrorText);
		}

		internal bool ShouldSerializeLocked()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}
			if (this.useExtendData)
			{
				return ExtendDataStore.TryGetLocked(GetStyleId(), out _);
			}
			LoadDirectStyle();
			return this.styleInfo.IsPropertySet(SheetStyleProperty.Locked);
		}

		internal bool ShouldSerializeCellType()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}
			if (this.useExtendData)
			{
				// In extend-data mode a cell type counts as present when GetCellTypeAt returns
				// non-null for the style id.
				return GetCellTypeAt(GetStyleId()) != null;
			}
			LoadDirectStyle();
			return this.styleInfo.IsPropertySet(SheetStyleProperty.CellType);
		}

		private bool ShouldSerializeParentStyleName()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}
			// The parent style name is written only when the cell has no style name and the parent
			// name is not the empty string.
			return !ParentStyleName.Equals("");
		}

		private bool ShouldSerializeText()
		{
			// Text serialization is decided by the virtual hook below.
			return ShouldSerializeTextInternal();
		}

		internal virtual bool ShouldSerializeTextInternal()
		{
			// Returns false here, so Text is not written unless an override returns true.
			return false;
		}

		private bool ShouldSerializeValue()
		{
			// Value is read once. A cell with a formula or an array formula never writes its
			// value. Without either, only a non-null value is written.
			object value = Value;
			return string.IsNullOrEmpty(FormulaArray) && string.IsNullOrEmpty(Formula) && value != null;
		}

		internal bool ShouldSerializeCellPadding()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}
			if (this.useExtendData)
			{
				if (ExtendDataStore.TryGetExtendData(GetStyleId(), out GrapeCity.Spreadsheet.Win.SpreadWinExtendData extendData))
				{
					global::CellStyleInfo cellStyle = extendData as global::CellStyleInfo;
					if (cellStyle != null)
					{
						return cellStyle.HasCellPadding();
					}
				}
				return false;
			}
			LoadDirectStyle();
			return this.styleInfo.IsPropertySet(SheetStyleProperty.CellPadding);
		}

		/// <summary>
		/// Resets the color of the cell note indicator.
		/// </summary>
		public void ResetNoteIndicatorColor()
		{
			ResetNoteIndicatorColorCore();
		}

		/// <summary>
		/// Extend-data mode runs once per view position in the inclusive range; for example,
		/// viewrow 2 to viewrow2 4 gives three passes, and IsValid skips rejected positions. A
		/// record holding the setting is cloned and reset on the clone. The result of
		/// ResetExtendData then goes to the worksheet's m_o call with the style model and
		/// forceRefresh. The stored record is never edited in place, and m_o is not called when the
		/// setting is absent.
		/// </summary>
		internal virtual void ResetNoteIndicatorColorCore()
		{
			if (this.useExtendData)
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					for (int j = viewcolumn; j <= viewcolumn2; j++)
					{
						if (IsValid(i, j))
						{
							int key = GetStyleId();
							GrapeCity.Spreadsheet.Win.SpreadWinExtendData extendData;
							if (ExtendDataStore.TryGetExtendData(key, out extendData))
							{
								global::CellStyleInfo cellStyle = extendData as global::CellStyleInfo;
								if (cellStyle != null && cellStyle.HasNoteIndicatorColor())
								{
									cellStyle = cellStyle.CloneInternal() as global::CellStyleInfo;
									cellStyle.ResetNoteIndicatorColor();
									sheetView.Worksheet.m_o(rowField, columnField, key, ExtendDataStore.ResetExtendData(key, cellStyle, false), GetStyleModel(), forceRefresh, 8192, false, false, true);
								}
							}
						}
					}
				}
				// Returning here keeps the direct-style branch from running as well in extend-data
				// mode.
				return;
			}
			for (int k = viewrow; k <= viewrow2; k++)
			{
				for (int l = viewcolumn; l <= viewcolumn2; l++)
				{
					if (IsValid(k, l))
					{
						// Load, reset, save is repeated for each pass. Without SaveDirectStyle the
						// reset would stay only in the styleInfo field.
						LoadDirectStyle();
						this.styleInfo.ResetNoteIndicatorColor();
						SaveDirectStyle();
					}
				}
			}
		}

		/// <summary>
		/// Resets the size of the cell note indicator.
		/// </summary>
		public void ResetNoteIndicatorSize()
		{
			ResetNoteIndicatorSizeCore();
		}

		/// <summary>
		/// Follows the same two-mode pattern as the note indicator color reset: clone, reset and
		/// hand on through m_o when a record holds the setting, or load, reset and save in direct
		/// mode.
		/// </summary>
		internal virtual void ResetNoteIndicatorSizeCore()
		{
			if (this.useExtendData)
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					for (int j = viewcolumn; j <= viewcolumn2; j++)
					{
						if (IsValid(i, j))
						{
							int key = GetStyleId();
							GrapeCity.Spreadsheet.Win.SpreadWinExtendData extendData;
							if (ExtendDataStore.TryGetExtendData(key, out extendData))
							{
								global::CellStyleInfo cellStyle = extendData as global::CellStyleInfo;
								if (cellStyle != null && cellStyle.HasNoteIndicatorSize())
								{
									cellStyle = cellStyle.CloneInternal() as global::CellStyleInfo;
									cellStyle.ResetNoteIndicatorSize();
									sheetView.Worksheet.m_o(rowField, columnField, key, ExtendDataStore.ResetExtendData(key, cellStyle, false), GetStyleModel(), forceRefresh, 131072, false, false, true);
								}
							}
						}
					}
				}
				return;
			}
			for (int k = viewrow; k <= viewrow2; k++)
			{
				for (int l = viewcolumn; l <= viewcolumn2; l++)
				{
					if (IsValid(k, l))
					{
						LoadDirectStyle();
						this.styleInfo.ResetNoteIndicatorSize();
						SaveDirectStyle();
					}
				}
			}
		}

		/// <summary>
		/// Resets the indent of the cell.
		/// </summary>
		public void ResetTextIndent()
		{
			ResetTextIndentCore();
		}

		internal virtual void ResetTextIndentCore()
		{
			if (this.useExtendData)
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					for (int j = viewcolumn; j <= viewcolumn2; j++)
					{
						if (IsValid(i, j))
						{
							int key = GetStyleId();
							// Indent has no existence check. ResetAlignment with the TextIndent
							// attribute runs for every valid position, and its result is passed to
							// m_o.
							sheetView.Worksheet.m_o(rowField, columnField, key, ExtendDataStore.ResetAlignment(key, GrapeCity.Spreadsheet.AlignmentAttributes.TextIndent, false), GetStyleModel(), forceRefresh, -1, false, false, true);
						}
					}
				}
				return;
			}
			for (int k = viewrow; k <= viewrow2; k++)
			{
				for (int l = viewcolumn; l <= viewcolumn2; l++)
				{
					if (IsValid(k, l))
					{
						LoadDirectStyle();
						this.styleInfo.ResetTextIndent();
						SaveDirectStyle();
					}
				}
			}
		}

		/// <summary>
		/// Resets the position of the cell note indicator.
		/// </summary>
		public void ResetNoteIndicatorPosition()
		{
			ResetNoteIndicatorPositionCore();
		}

		internal virtual void ResetNoteIndicatorPositionCore()
		{
			// This method uses if/else instead of an early return, so the InvalidateNote call
			// after both branches runs in either mode.
			if (this.useExtendData)
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					for (int j = viewcolumn; j <= viewcolumn2; j++)
					{
						if (IsValid(i, j))
						{
							int key = GetStyleId();
							GrapeCity.Spreadsheet.Win.SpreadWinExtendData extendData;
							if (ExtendDataStore.TryGetExtendData(key, out extendData))
							{
								global::CellStyleInfo cellStyle = extendData as global::CellStyleInfo;
								if (cellStyle != null && cellStyle.HasNoteIndicatorPosition())
								{
									cellStyle = cellStyle.CloneInternal() as global::CellStyleInfo;
									cellStyle.ResetNoteIndicatorPosition();
									sheetView.Worksheet.m_o(rowField, columnField, key, ExtendDataStore.ResetExtendData(key, cellStyle, false), GetStyleModel(), forceRefresh, 524288, false, false, true);
								}
							}
						}
					}
				}
			}
			else
			{
				for (int k = viewrow; k <= viewrow2; k++)
				{
					for (int l = viewcolumn; l <= viewcolumn2; l++)
					{
						if (IsValid(k, l))
						{
							LoadDirectStyle();
							this.styleInfo.ResetNoteIndicatorPosition();
							SaveDirectStyle();
						}
					}
				}
			}
			// The note is invalidated once after the loops, whichever storage mode was used.
			InvalidateNote();
		}

		/// <summary>
		/// Resets whether the cell can gain the focus.
		/// </summary>
		public void ResetCanFocus()
		{
			ResetCanFocusCore();
		}

		/// <summary>
		/// Same two-mode reset, acting on the CanFocus setting through HasCanFocus and
		/// ResetCanFocus.
		/// </summary>
		internal virtual void ResetCanFocusCore()
		{
			if (this.useExtendData)
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					for (int j = viewcolumn; j <= viewcolumn2; j++)
					{
						if (IsValid(i, j))
						{
							int key = GetStyleId();
							GrapeCity.Spreadsheet.Win.SpreadWinExtendData extendData;
							if (ExtendDataStore.TryGetExtendData(key, out extendData))
							{
								global::CellStyleInfo cellStyle = extendData as global::CellStyleInfo;
								if (cellStyle != null && cellStyle.HasCanFocus())
								{
									cellStyle = cellStyle.CloneInternal() as global::CellStyleInfo;
									cellStyle.ResetCanFocus();
									sheetView.Worksheet.m_o(rowField, columnField, key, ExtendDataStore.ResetExtendData(key, cellStyle, false), GetStyleModel(), forceRefresh, 16384, false, false, true);
								}
							}
						}
					}
				}
				return;
			}
			for (int k = viewrow; k <= viewrow2; k++)
			{
				for (int l = viewcolumn; l <= viewcolumn2; l++)
				{
					if (IsValid(k, l))
					{
						LoadDirectStyle();
						this.styleInfo.ResetCanFocus();
						SaveDirectStyle();
					}
				}
			}
		}

		/// <summary>
		/// Resets how the cell notes are displayed.
		/// </summary>
		public void ResetNoteStyle()
		{
			ResetNoteStyleCore();
		}

		internal virtual void ResetNoteStyleCore()
		{
			// AutoUpdateNotes is read once before the loops, so every position follows the same
			// choice.
			bool autoUpdateNotes = sheetView.AutoUpdateNotes;
			if (this.useExtendData)
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					for (int j = viewcolumn; j <= viewcolumn2; j++)
					{
						if (IsValid(i, j))
						{
							int key = GetStyleId();
							GrapeCity.Spreadsheet.Win.SpreadWinExtendData extendData;
							if (ExtendDataStore.TryGetExtendData(key, out extendData))
							{
								global::CellStyleInfo cellStyle = extendData as global::CellStyleInfo;
								if (cellStyle != null && cellStyle.HasNoteStyle())
								{
									cellStyle = cellStyle.CloneInternal() as global::CellStyleInfo;
									cellStyle.ResetNoteStyle();
									sheetView.Worksheet.m_o(rowField, columnField, key, ExtendDataStore.ResetExtendData(key, cellStyle, false), GetStyleModel(), forceRefresh, 2048, false, false, true);
								}
							}
							// The notes container is looked up with model coordinates converted
							// from the view position. If the sheet's active windowless object is
							// that CellNote, it is cleared. This and the note update run for every
							// valid position, even when no record held a note style.
							if (sheetView.RalraNo.ActiveWindowlessObject is DrawingSpace.Internal.CellNote && sheetView.RalraNo.ActiveWindowlessObject == sheetView.NotesContainer.m_aa(sheetView.GetModelRowFromViewRow(i), sheetView.GetModelColumnFromViewColumn(j)))
							{
								sheetView.RalraNo.ActiveWindowlessObject = null;
							}
							if (autoUpdateNotes)
							{
								// With automatic note updates on, the note at this view position
								// is refreshed right after its style is reset.
								sheetView.UpdateNotes(i, j, true);
							}
						}
					}
				}
				return;
			}
			for (int k = viewrow; k <= viewrow2; k++)
			{
				for (int l = viewcolumn; l <= viewcolumn2; l++)
				{
					if (IsValid(k, l))
					{
						LoadDirectStyle();
						this.styleInfo.ResetNoteStyle();
						SaveDirectStyle();
						// The direct-style branch clears the active note and updates notes in the
						// same way, after the reset has been saved.
						if (sheetView.RalraNo.ActiveWindowlessObject is DrawingSpace.Internal.CellNote && sheetView.RalraNo.ActiveWindowlessObject == sheetView.NotesContainer.m_aa(sheetView.GetModelRowFromViewRow(k), sheetView.GetModelColumnFromViewColumn(l)))
						{
							sheetView.RalraNo.ActiveWindowlessObject = null;
						}
						if (autoUpdateNotes)
						{
							sheetView.UpdateNotes(k, l, true);
						}
					}
				}
			}
		}

		/// <summary>
		/// Resets the name of the parent style of the cell.
		/// </summary>
		public void ResetParentStyleName()
		{
			ResetParentStyleNameCore();
		}

		internal virtual void ResetParentStyleNameCore()
		{
			if (this.useExtendData)
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					for (int j = viewcolumn; j <= viewcolumn2; j++)
					{
						if (IsValid(i, j))
						{
							int key = GetStyleId();
							GrapeCity.Spreadsheet.Win.SpreadWinExtendData extendData;
							if (ExtendDataStore.TryGetExtendData(key, out extendData))
							{
								global::CellStyleInfo cellStyle = extendData as global::CellStyleInfo;
								// Reuses the clone-and-reset pattern for the parent style link,
								// checking it with HasParent and clearing it with ResetParent.
								if (cellStyle != null && cellStyle.HasParent())
								{
									cellStyle = cellStyle.CloneInternal() as global::CellStyleInfo;
									cellStyle.ResetParent();
									sheetView.Worksheet.m_o(rowField, columnField, key, ExtendDataStore.ResetExtendData(key, cellStyle, false), GetStyleModel(), forceRefresh, 1024, false, false, true);
								}
							}
						}
					}
				}
				return;
			}
			for (int k = viewrow; k <= viewrow2; k++)
			{
				for (int l = viewcolumn; l <= viewcolumn2; l++)
				{
					if (IsValid(k, l))
					{
						LoadDirectStyle();
						// In direct mode the parent link is cleared on the loaded styleInfo and
						// kept only after SaveDirectStyle.
						this.styleInfo.ResetParent();
						SaveDirectStyle();
					}
				}
			}
		}

		/// <summary>
		/// Resets the VisualStyles of the cell.
		/// </summary>
		public void ResetVisualStyles()
		{
			ResetVisualStylesCore();
		}

		internal virtual void ResetVisualStylesCore()
		{
			if (this.useExtendData)
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					for (int j = viewcolumn; j <= viewcolumn2; j++)
					{
						if (IsValid(i, j))
						{
							int key = GetStyleId();
							GrapeCity.Spreadsheet.Win.SpreadWinExtendData extendData;
							if (ExtendDataStore.TryGetExtendData(key, out extendData))
							{
								global::CellStyleInfo cellStyle = extendData as global::CellStyleInfo;
								// The visual styles reset follows the same pattern, keyed on
								// HasVisualStyles.
								if (cellStyle != null && cellStyle.HasVisualStyles())
								{
									cellStyle = cellStyle.CloneInternal() as global::CellStyleInfo;
									cellStyle.ResetVisualStyles();
									sheetView.Worksheet.m_o(rowField, columnField, key, ExtendDataStore.ResetExtendData(key, cellStyle, false), GetStyleModel(), forceRefresh, 32768, false, false, true);
								}
							}
						}
					}
				}
				return;
			}
			for (int k = viewrow; k <= viewrow2; k++)
			{
				for (int l = viewcolumn; l <= viewcolumn2; l++)
				{
					if (IsValid(k, l))
					{
						LoadDirectStyle();
						this.styleInfo.ResetVisualStyles();
						SaveDirectStyle();
					}
				}
			}
		}

		/// <summary>
		/// Resets the padding of the cell.
		/// </summary>
		public void ResetCellPadding()
		{
			ResetCellPadding2();
		}
#endregion
		#endregion
	}
}
