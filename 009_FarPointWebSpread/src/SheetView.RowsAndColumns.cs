using System;
using System.Data;
using System.Text;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Web.UI;
using System.Drawing.Design;
using FarPoint.CalcEngine;
using FarPoint.Web.Spread.Model;
using FarPoint.Web.Spread.Renderer;
using FarPoint.Web.Spread.Editor;

namespace FarPoint.Web.Spread
{
    public partial class SheetView : ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation
	{
		/// <summary>
		/// Gets or sets the cursor type of the gray area.
		/// </summary>
		/// <value>The cursor type of the gray area.</value>
		[DefaultValue(CursorType.Default)]
		[Category("Appearance")]
		[FpDescription("SheetView.GrayAreaCursorType")]
		public CursorType GrayAreaCursorType
		{
			get
			{
				return grayAreaCursorType;
			}
			set
			{
				grayAreaCursorType = value;
			}
		}
		/// <summary>
		/// Gets or sets the cursor image url of the gray area.
		/// </summary>
		/// <value>The cursor image url of the gray area.</value>
		[DefaultValue("")]
		[Category("Appearance")]
		[FpDescription("SheetView.GrayAreaCursorImageUrl")]
		[UrlProperty]
		[System.ComponentModel.Editor(typeof(CursorImageUrlEditor), typeof(UITypeEditor))]
		public string GrayAreaCursorImageUrl
		{
			get
			{
				return grayAreaCursorImageUrl;
			}
			set
			{
				grayAreaCursorImageUrl = value;
			}
		}
		/// <summary>
		/// Gets or sets the spread.
		/// </summary>
		/// <value>The spread.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RalraNo RalraNo
		{
			get
			{
				// When client script is off and a child spread is active, callers get the child
				// rather than the spread this sheet was assigned to.
				if (theSpread != null && !theSpread.EnableClientScript && theSpread.ActiveChildSpread != null)
				{
					return theSpread.ActiveChildSpread;
				}
				return theSpread;
			}
			set
			{
				theSpread = value;
			}
		}
		/// <summary>
		/// Gets the data key.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <returns></returns>
		public object GetDataKey(int row)
		{
			if (dataModel is IDataKeySupport)
			{
				IDataKeySupport keySupport = (IDataKeySupport)dataModel;
				if (keySupport.UseRowIndex)
				{
					// With UseRowIndex, dataKeys holds the frozen rows first and then the rows
					// from TopRow on, so a view row maps to FrozenRowCount + row - TopRow.
					// Example: 2 frozen rows and TopRow 10 put row 12 at key index 4.
					if (row < FrozenRowCount && dataKeys != null && 0 <= row && row < dataKeys.Count)
					{
						return dataKeys[row];
					}
					// Unfrozen rows above TopRow have no key in this mode and give null.
					if (row < TopRow)
					{
						return null;
					}
					int index = FrozenRowCount + row - TopRow;
					if (dataKeys != null && 0 <= index && index < dataKeys.Count)
					{
						return dataKeys[index];
					}
				}
				else if (dataKeys != null && 0 <= row && row < dataKeys.Count)
				{
					return dataKeys[row];
				}
			}
			return null;
		}

		/// <summary>
		/// Bijective base-26 letters, so 1 is "A", 26 is "Z", 27 is "AA" and 28 is "AB"; zero or a
		/// negative index gives an empty string. Example: 28 appends 'B', then index becomes 1 and
		/// 'A' is appended, giving "BA", which is reversed to "AB".
		/// </summary>
		internal string IndexToLetters(int index)
		{
			StringBuilder sb = new StringBuilder();
			// Subtracting 1 before the modulus and the division is what stops "Z" from carrying
			// over into a zero digit.
			while (index > 0)
			{
				sb.Append((char)('A' + (index - 1) % 26));
				index = (index - 1) / 26;
			}
			// Letters are produced least significant first, so the buffer is reversed in place.
			for (int i = 0; i < sb.Length / 2; i++)
			{
				char temp = sb[i];
				sb[i] = sb[sb.Length - i - 1];
				sb[sb.Length - i - 1] = temp;
			}
			return sb.ToString();
		}
     
        /// <summary>
        /// 行を挿入
        /// </summary>
		/// <param name="row">The row.</param>
		/// <param name="count">The count.</param>
		public void AddRows(int row, int count)
		{
			if (DataModel is IRangeSupport)
			{
				if (count > 0)
				{
					// Rows are inserted at the model position of the view row, so a sorted or
					// remapped view inserts beside the row the user sees.
					int row2 = GetModelRowFromViewRow(row);
					
					IRangeSupport model = DataModel as IRangeSupport;
					model.AddRows(row2, count);
				}
			}
        }
        /// <summary>
        /// 行を削除
        /// </summary>
		/// <param name="row">The row.</param>
		/// <param name="count">The count.</param>
		public void RemoveRows(int row, int count)
		{
			if (DataModel is IRangeSupport)
			{
				if (count > 0)
				{
					IRangeSupport model = DataModel as IRangeSupport;
					// Rows go one at a time and the view row is mapped again after each removal,
					// because the view-to-model mapping can change once a row is removed.
					for (int index = 0; index < count; index++)
					{
						int row2 = GetModelRowFromViewRow(row);
						model.RemoveRows(row2, 1);
					}
				}
			}
		}
		/// <summary>
		/// 挿入行をModelに伝える(UnBound)
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="count">The count.</param>
		public void AddUnboundRows(int row, int count)
		{
			ISheetDataModel dmodel = this.DataModel;
			// Models without unbound row support ignore this call.
			if (dmodel is IUnboundRowSupport)
			{
				IUnboundRowSupport iunbound = (IUnboundRowSupport)dmodel;
                iunbound.AddUnboundRows(row, count);
			}
		}
          
        /// <summary>
        /// DataSourceに挿入行を伝える
        /// </summary>
		/// <param name="row">The row.</param>
		/// <param name="autoFillData">if set to <c>true</c> [auto fill data].</param>
		public void AddRowToDataSource(int row, bool autoFillData)
		{
			ISheetDataModel dmodel = this.DataModel;
			if (dmodel is IUnboundRowSupport)
			{
				IUnboundRowSupport iunbound = (IUnboundRowSupport)dmodel;
				int modelRow = GetModelRowFromViewRow(row);
                iunbound.AddRowToDataSource(modelRow, autoFillData);
			}
        }
        /// <summary>
        /// UnBoundMode　row column　の objectデータ　を返す
        /// </summary>
		/// <param name="row">The row.</param>
		/// <param name="column">The column.</param>
		/// <returns></returns>
		public object GetUnboundValue(int row, int column)
		{
			ISheetDataModel dmodel = this.DataModel;
			if (dmodel is IUnboundRowSupport)
			{
				IUnboundRowSupport iunbound = (IUnboundRowSupport)dmodel;
				int mrow = GetModelRowFromViewRow(row);
				int mcol = GetModelColumnFromViewColumn(column);
				return iunbound.GetUnboundValue(mrow, mcol);
			}
			return null;
		}
		/// <summary>
		/// ButBound Mode のソースと 行 の連結情報
		/// </summary>
		/// <param name="row">The row.</param>
		/// <returns>Boundあり true, UnBoundあり false</returns>
		public bool IsRowBound(int row)
		{
			// The web-based designer always reports rows as unbound.
			if (RalraNo.InWebBasedDesigner)
			{
				return false;
			}
			ISheetDataModel dmodel = this.DataModel;
			if (dmodel is IUnboundRowSupport)
			{
				IUnboundRowSupport iunbound = (IUnboundRowSupport)dmodel;
				int mrow = GetModelRowFromViewRow(row);
				return iunbound.IsRowBound(mrow);
			}
			return false;
		}

		internal bool IsGroupRow(int row)
		{
			ISheetDataModel dmodel = this.DataModel;
			if (dmodel is IGroupSupport)
			{
				IGroupSupport igroup = (IGroupSupport)dmodel;
				int mrow = GetModelRowFromViewRow(row);
				return igroup.IsGroup(mrow);
			}
			return false;
		}


		/// <summary>
		/// 列を挿入
		/// </summary>
		/// <param name="column">The column.</param>
		/// <param name="count">The count.</param>
		public void AddColumns(int column, int count)
		{
			if (DataModel is IRangeSupport)
			{
				if (count > 0)
				{
					IRangeSupport model = DataModel as IRangeSupport;

					int ncol = GetModelColumnFromViewColumn(column);

					model.AddColumns(ncol, count);
				}
			}
        }
        /// <summary>
        /// 列を削除
        /// </summary>
		/// <param name="column">The column.</param>
		/// <param name="count">The count.</param>
		public void RemoveColumns(int column, int count)
		{
			if (DataModel is IRangeSupport)
			{
				if (count > 0)
				{
					IRangeSupport model = DataModel as IRangeSupport;
					// With no column index mapping, view and model columns are the same, so the
					// whole block is removed in one call.
					if (columnIndexes == null || columnIndexes.IsEmpty)
					{
						model.RemoveColumns(column, count);
						return;
					}
					// With a column mapping, columns are removed one at a time, and the same view
					// column is mapped again after each removal.
					for (int index = 0; index < count; index++)
					{
						int ncol = GetModelColumnFromViewColumn(column);
						model.RemoveColumns(ncol, 1);
					}
				}
			}
		}

		#region Header

		/// <summary>
		/// Gets the row auto text.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <returns></returns>
		public string GetRowAutoText(int row)
		{
			if (rowHeader.AutoText == HeaderAutoText.Numbers)
			{
				// StartingRowNumber shifts the label, so with a start of 1, row 0 reads "1" or
				// "A".
				return (row + StartingRowNumber).ToString();
			}
			else if (rowHeader.AutoText == HeaderAutoText.Letters)
			{
				return IndexToLetters(row + StartingRowNumber);
			}
			return string.Empty;
		}
		/// <summary>
		/// Gets the column auto text.
		/// </summary>
		/// <param name="column">The column.</param>
		/// <returns></returns>
		public string GetColumnAutoText(int column)
		{
			if (columnHeader.AutoText == HeaderAutoText.Numbers)
			{
				return (column + StartingColumnNumber).ToString();
			}
			else if (columnHeader.AutoText == HeaderAutoText.Letters)
			{
				return IndexToLetters(column + StartingColumnNumber);
			}
			return string.Empty;
		}
		
		/// <summary>
		/// Gets the height of the row.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <returns></returns>
		public int GetRowHeight(int row)
		{
			int mRow = GetModelRowFromViewRow(row);
			// A hidden row reports a height of 0 whatever size is stored.
			if (!RowAxisModel.GetVisible(mRow))
			{
				return 0;
			}
			return RowAxisModel.GetSize(mRow);
		}
		/// <summary>
		/// Sets the height of the row.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="value">The value.</param>
		public void SetRowHeight(int row, int value)
		{
			int mRow = GetModelRowFromViewRow(row);
			// Heights below 0 or above sizeLimit are ignored, not clamped, so the old height
			// stays.
			if (value >= 0 && value <= sizeLimit)
			{
				RowAxisModel.SetSize(mRow, value);
			}
		}
		/// <summary>
		/// Gets the row label.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="column">The column.</param>
		/// <returns></returns>
		public string GetRowLabel(int row, int column)
		{
			int mRow = GetModelRowFromViewRow(row);
			if (this.RowHeaderDataModel.GetValue(mRow, column)!=null)
			{
				return FormatHeaderLabel(mRow, column, this.RowHeaderDataModel.GetValue(mRow, column), false, this.RowHeaderStyleModel.GetDirectInfo(mRow, column, null));
			}
			else if (this.RowHeader.AutoTextIndex == column || (this.RowHeader.AutoTextIndex < firstCol && column == this.RowHeader.ColumnCount - 1))
			{
				return this.GetRowAutoText(row);
			}
			return null;
		}
		/// <summary>
		/// Sets the row label.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="column">The column.</param>
		/// <param name="value">The value.</param>
		public void SetRowLabel(int row, int column, String value)
		{
			int mRow = GetModelRowFromViewRow(row);
            this.RowHeaderDataModel.SetValue(mRow, column, value);
		}
		/// <summary>
		/// Gets a value indicating whether [row sizeable].
		/// </summary>
		/// <param name="row">The row.</param>
		/// <returns>
		/// 	<c>true</c> if [row sizeable]; otherwise, <c>false</c>.
		/// </returns>
		public bool GetRowSizeable(int row)
		{
			int mRow = GetModelRowFromViewRow(row);
			return RowAxisModel.GetResizable(mRow);
		}
		/// <summary>
		/// Sets the row sizeable.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="sizeable">if set to <c>true</c> [sizeable].</param>
		public void SetRowSizeable(int row, bool sizeable)
		{
			int mRow = GetModelRowFromViewRow(row);
			RowAxisModel.SetResizable(mRow, sizeable);
		}
		/// <summary>
		/// Gets a value indicating whether [row visible].
		/// </summary>
		/// <param name="row">The row.</param>
		/// <returns>
		/// 	<c>true</c> if [row visible]; otherwise, <c>false</c>.
		/// </returns>
		public bool GetRowVisible(int row)
		{
			int mRow = GetModelRowFromViewRow(row);
			IGroupSupport igroup = DataModel as IGroupSupport;
			
			if (igroup != null)
			{
				// Group lookups use the view row, while the axis visibility below uses the model
				// row.
				Group current = igroup.GetGroup(row);
				if (current == null)
				{
					GroupFooter gf = igroup.GetGroupFooter(row);
					if (gf != null)
					{
						current = gf.Group;
					}
				}

				

				if (current != null)
				{
					bool visible = true;
					// A grouped row is hidden as soon as any ancestor group is collapsed.
					for (Group current2 = current.Parent; current2 != null; current2 = current2.Parent)
					{
						if (!current2.Expanded)
						{
							visible = false;
							break;
						}
					}
					if (igroup.IsGroupFooter(row))
					{
						return (visible && GroupFooterVisible);
					}
					// A group's own heading row shows while its ancestors are expanded; its other
					// rows also need the group itself to be expanded.
					return visible && (igroup.IsGroup(row) || current.Expanded);
					
				}
			}
            bool sheetVisible = this.GetVisible(RowAxisModel, mRow);
			// Group rows return above, so the hide filter applies only to ordinary rows, and only
			// to rows that are otherwise visible.
			if (sheetVisible && this.rowFilter!=null && this.rowFilter is HideRowFilter)
			{
				int[] filteredInRows = this.rowFilter.GetIntersectedFilteredInRows();
				// A null filtered-in list leaves row visibility unchanged.
				if (filteredInRows == null)
				{
					return sheetVisible;
				}
				return (-1 != Array.IndexOf(filteredInRows, row));
			}

			return sheetVisible;
		}
		/// <summary>
		/// Sets the row visible.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="visible">if set to <c>true</c> [visible].</param>
		public void SetRowVisible(int row, bool visible)
		{
			int mRow = GetModelRowFromViewRow(row);
			RowAxisModel.SetVisible(mRow, visible);
		}
		/// <summary>
		/// Gets the row merge.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <returns></returns>
		public MergePolicy GetRowMerge(int row)
		{
			int mRow = GetModelRowFromViewRow(row);
			return RowAxisModel.GetMergePolicy(mRow);
		}
		/// <summary>
		/// Sets the row merge.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="value">The value.</param>
		public void SetRowMerge(int row, MergePolicy value)
		{
			int mRow = GetModelRowFromViewRow(row);
			RowAxisModel.SetMergePolicy(mRow, value);
		}
		/// <summary>
		/// Gets the column merge.
		/// </summary>
		/// <param name="column">The column.</param>
		/// <returns></returns>
		public MergePolicy GetColumnMerge(int column)
		{
			int mCol = GetModelColumnFromViewColumn(column);
			return ColumnAxisModel.GetMergePolicy(mCol);
		}
		/// <summary>
		/// Sets the column merge.
		/// </summary>
		/// <param name="column">The column.</param>
		/// <param name="value">The value.</param>
		public void SetColumnMerge(int column, MergePolicy value)
		{
			int mCol = GetModelColumnFromViewColumn(column);
			ColumnAxisModel.SetMergePolicy(mCol, value);
		}
		/// <summary>
		/// Gets the width of the column.
		/// </summary>
		/// <param name="column">The column.</param>
		/// <returns></returns>
		public int GetColumnWidth(int column)
		{
			int mCol = GetModelColumnFromViewColumn(column);

			// Hidden columns report a width of 0.
			int modWidth = columnAxisModel.GetVisible(mCol) ? columnAxisModel.GetSize(mCol) : 0;

			// With cell spacing, a hidden or zero-width column still reports a width of at least
			// 1.
			if (CellSpacing > 0)
				return Math.Max(modWidth, 1);
			else
				return modWidth;
		}
		/// <summary>
		/// Sets the width of the column.
		/// </summary>
		/// <param name="column">The column.</param>
		/// <param name="value">The value.</param>
		public void SetColumnWidth(int column, int value)
		{
			// Negative widths are ignored; zero is raised to 1 and values above sizeLimit are
			// clamped.
			if (value < 0)
				return;
			int mCol = GetModelColumnFromViewColumn(column);
			//Width zero makes it worst experience for developers, so if app sets zero we make it 1
			if (value == 0) value = 1;
			if (value > sizeLimit)
				value = sizeLimit;

			// Outside the classic layout the width is stored on the row template's layout column
			// axis, not on the sheet's column axis.
			if (LayoutMode == LayoutModeType.CellLayoutMode)
			{
                columnAxisModel.SetSize(mCol, value);
            }
            else
            {
				RowTemplate.LayoutColumnAxisModel.SetSize(mCol, value);
			}
		}
		/// <summary>
		/// Header values are formatted only when the style sets a formatter directly; otherwise the
		/// value's ToString is returned. v must not be null.
		/// </summary>
		internal string FormatHeaderLabel(int row, int col, Object v, bool columnHeader,  StyleInfo style)
		{			
			FarPoint.Web.Spread.Renderer.IFormatter formatter=null;
			ICellType cellType = null;

            if (style != null && style.IsPropertySet(SheetStyleProperty.Formatter))
			{
				formatter = style.Formatter;
				cellType = style.CellType;
			}
			FarPoint.Web.Spread.Model.ISheetStyleModel styleModel = columnHeader ? ColumnHeaderStyleModel : RowHeaderStyleModel;
			int rowCount = columnHeader ? ColumnHeader.RowCount : RowCount;
			int colCount = columnHeader ? ColumnCount : RowHeader.ColumnCount;
				
			if (formatter != null && v != null)
			{
				try
				{
					if (0 <= row && row < rowCount && 0 <= col && col < colCount)
					{
						if (cellType!=null && cellType is IParseFormatSupport && styleModel is IParseFormatSupport)
						{
							IParseFormatSupport cellTypeSupport = (IParseFormatSupport)cellType;
							IParseFormatSupport modelSupport = (IParseFormatSupport) styleModel;

							String fmt = string.Empty;
							IFormatProvider provider = null;

							// A parse format from the style model is pushed into the cell type
							// only when it is not a GeneralCellType that carries its own non-empty
							// format string.
							bool changeParseFormat = ((!(cellType is GeneralCellType) || ((GeneralCellType)cellType).FormatString == null) || ((GeneralCellType)cellType).FormatString.Length == 0);
							
							if (changeParseFormat)
							{
								modelSupport.GetParseFormat(row, col, ref fmt, ref provider);
								cellTypeSupport.SetParseFormat(row, col, fmt, provider);
							}

							v = formatter.Format(v);

							// The pushed parse format is cleared after formatting so that it does
							// not stay on the shared cell type.
							if (changeParseFormat)
							{
								cellTypeSupport.SetParseFormat(row, col, null, null);
							}
						}
						else
						{
							v = formatter.Format(v);
						}
					}
					else
					{
						v = formatter.Format(v);
					}
				}
				catch (ArgumentException)
				{
				}
				catch (OverflowException)
				{
				}
				catch (FormatException)
				{
				}
			}
			return v.ToString();
		}
		/// <summary>
		/// Gets the column label.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="column">The column.</param>
		/// <returns></returns>
		public string GetColumnLabel(int row, int column)
		{
			int mCol = GetModelColumnFromViewColumn(column);
			if (this.ColumnHeaderDataModel.GetValue(row, mCol) != null)
			{
				return this.FormatHeaderLabel(row, mCol, this.ColumnHeaderDataModel.GetValue(row, mCol), true, this.ColumnHeaderStyleModel.GetDirectInfo(row, mCol, null));
			}
			else if (this.ColumnHeader.AutoTextIndex == row || (this.ColumnHeader.AutoTextIndex < firstRow && row == this.ColumnHeader.RowCount - 1))
			{
				if (DataModel is IDataSourceSupport && ((IDataSourceSupport)DataModel).DataSource != null && ((IDataSourceSupport)DataModel).IsColumnBound(mCol))
				{
					// GetDataColumnCaption is looked up by reflection on the concrete model. When
					// it exists, a caption that is not a string gives null and does not fall back
					// to the column name.
					MethodInfo methodInfo = DataModel.GetType().GetMethod("GetDataColumnCaption", new Type[] { typeof(int) });

					if(methodInfo != null)
					{
						object caption = methodInfo.Invoke(DataModel, new object[] { mCol });
						if ((caption is string))
						{
							return ((string)caption);
						}
						return null;
					}
					return ((IDataSourceSupport)DataModel).GetDataColumnName(mCol);
				}
				else if (DataModel is IGroupSupport)
				{
					string text = ((IGroupSupport)DataModel).GetColumnName(mCol);

					// An empty group column name falls through to the auto text.
					if (text != null && text != string.Empty)
					{
						return text;
					}
				}

				return this.GetColumnAutoText(column);
			}
			return null;
		}
		/// <summary>
		/// Gets the type of the column sort indicator.
		/// </summary>
		/// <param name="column">The column.</param>
		/// <returns></returns>
		public SortIndicator GetColumnSortIndicator(int column)
		{
			int mCol = GetModelColumnFromViewColumn(column);
			return ColumnAxisModel.GetSortIndicator(mCol);
		}
		/// <summary>
		/// Sets the type of the column sort indicator.
		/// </summary>
		/// <param name="column">The column.</param>
		/// <param name="order">The order.</param>
		public void SetColumnSortIndicator(int column, SortIndicator order)
		{
			int mCol = GetModelColumnFromViewColumn(column);
			ColumnAxisModel.SetSortIndicator(mCol, order);
		}
		/// <summary>
		/// Sets the column label.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="column">The column.</param>
		/// <param name="value">The value.</param>
		public void SetColumnLabel(int row, int column, string value)
		{
			int mCol = GetModelColumnFromViewColumn(column);
			ColumnHeaderDataModel.SetValue(row, mCol,value);
		}
		/// <summary>
		/// Sets the column sizeable.
		/// </summary>
		/// <param name="column">The column.</param>
		/// <param name="sizeable">if set to <c>true</c> [sizeable].</param>
		public void SetColumnSizeable(int column, bool sizeable)
		{
			int mCol = GetModelColumnFromViewColumn(column);
			ColumnAxisModel.SetResizable(mCol,sizeable);
		}
		/// <summary>
		/// Gets a value indicating whether [column sizeable].
		/// </summary>
		/// <param name="column">The column.</param>
		/// <returns>
		/// 	<c>true</c> if [column sizeable]; otherwise, <c>false</c>.
		/// </returns>
		public bool GetColumnSizeable(int column)
		{
			int mCol = GetModelColumnFromViewColumn(column);
			return ColumnAxisModel.GetResizable(mCol);
		}
		/// <summary>
		/// Gets a value indicating whether [column visible].
		/// </summary>
		/// <param name="column">The column.</param>
		/// <returns>
		/// 	<c>true</c> if [column visible]; otherwise, <c>false</c>.
		/// </returns>
		public bool GetColumnVisible(int column)
		{
			int mCol = GetModelColumnFromViewColumn(column);
			return GetVisible(ColumnAxisModel, mCol);
		}
		/// <summary>
		/// Sets the column visible.
		/// </summary>
		/// <param name="column">The column.</param>
		/// <param name="visible">if set to <c>true</c> [visible].</param>
		public void SetColumnVisible(int column, bool visible)
		{
			int mCol = GetModelColumnFromViewColumn(column);
			ColumnAxisModel.SetVisible(mCol, visible);
		}
		/// <summary>
		/// Gets the formatter.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="column">The column.</param>
		/// <returns></returns>
		public virtual IFormatter GetFormatter(int row, int column)
		{
			StyleInfo stype = this.GetStyleInfo(row, column);
			if (stype!=null && stype.IsPropertySet(SheetStyleProperty.Formatter))
			{
				return stype.Formatter;
			}
			return null;
		}
		#endregion Header
		/// <summary>
		/// Gets or sets the calc reference style.
		/// </summary>
		/// <value>The calc reference style.</value>
		[FpDescription("SheetView.ReferenceStyle")]
		[DefaultValue(typeof(FarPoint.Web.Spread.Model.ReferenceStyle), "A1")]
		public FarPoint.Web.Spread.Model.ReferenceStyle ReferenceStyle
		{
			get
			{
				if (DataModel is IExpressionSupport)
				{
					return ((IExpressionSupport)DataModel).ReferenceStyle;
				}
				return FarPoint.Web.Spread.Model.ReferenceStyle.A1;
			}
			set
			{
				if (DataModel is IExpressionSupport)
				{
					((IExpressionSupport)DataModel).ReferenceStyle = value;
				}
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether [auto calculation].
		/// </summary>
		/// <value><c>true</c> if [auto calculation]; otherwise, <c>false</c>.</value>
		[FpDescription("SheetView.AutoCalculation")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(true)]
		public bool AutoCalculation
		{
			get
			{
				if (DataModel is ICalculationSupport)
				{
					return ((ICalculationSupport)DataModel).AutoCalculation;
				}
				return true;
			}
			set
			{
				if (DataModel is ICalculationSupport)
				{
					((ICalculationSupport)DataModel).AutoCalculation = value;
				}
			}
		}
		/// <summary>
		/// Recalculates the expressions.
		/// </summary>
		public void Recalculate()
		{
			if (DataModel is ICalculationSupport)
			{
				((ICalculationSupport)DataModel).Recalculate();
			}
		}
		/// <summary>
		/// Recalculates all the expressions.
		/// </summary>
		public void RecalculateAll()
		{
			if (DataModel is ICalculationSupport)
			{
				((ICalculationSupport)DataModel).RecalculateAll();
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="SheetView"/> is iteration.
		/// </summary>
		/// <value><c>true</c> if iteration; otherwise, <c>false</c>.</value>
		[FpDescription("SheetView.Iteration")]
		[DefaultValue(false)]
		public bool Iteration
		{
			get
			{
				return DataModel is IIterationSupport && ((IIterationSupport)DataModel).Iteration;
			}
			set
			{
				if (DataModel is IIterationSupport)
				{
					((IIterationSupport)DataModel).Iteration = value;
				}
			}
		}
		/// <summary>
		/// Gets or sets the maximum iterations.
		/// </summary>
		/// <value>The maximum iterations.</value>
		[DefaultValue(1)]
		[FpDescription("SheetView.MaximumIterations")]
		public int MaximumIterations
		{
			get
			{
				if (DataModel is IIterationSupport)
				{
					return ((IIterationSupport)DataModel).MaximumIterations;
				}
				return 1;
			}
			set
			{
				if (DataModel is IIterationSupport)
				{
					((IIterationSupport)DataModel).MaximumIterations = value;
				}
			}
		}
		/// <summary>
		/// Gets or sets the maximum change.
		/// </summary>
		/// <value>The maximum change.</value>
		[FpDescription("SheetView.MaximumChange")]
		[DefaultValue(0.001)]
		public double MaximumChange
		{
			get
			{
				if (DataModel is IIterationSupport)
				{
					return ((IIterationSupport)DataModel).MaximumChange;
				}
				return 0.001;
			}
			set
			{
				if (DataModel is IIterationSupport)
				{
					((IIterationSupport)DataModel).MaximumChange = value;
				}
			}
		}

		/// <summary>
		/// Gets the formula.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="column">The column.</param>
		/// <returns></returns>
		public virtual string GetFormula(int row, int column)
		{
			if (dataModel is IExpressionSupport)
			{
				int mRow = GetModelRowFromViewRow(row);
				int mCol = GetModelColumnFromViewColumn(column);
				object e = ((IExpressionSupport)dataModel).GetFormula(mRow, mCol);
				if (e == null)
				{
					return "";
				}
				String str = e.ToString();
				if ((str == null) || (str.Length == 0))
				{
					return "";
				}
				return str;
			}
			return "";
		}

		/// <summary>
		/// Gets the editor.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="column">The column.</param>
		/// <returns></returns>
		public virtual IEditor GetEditor(int row, int column)
		{
			StyleInfo info = GetStyleInfo(row, column);
			if (info != null && info.IsPropertySet(SheetStyleProperty.Editor))
			{
				return info.Editor;
			}
			return null;
		}
		/// <summary>
		/// Gets the renderer.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="column">The column.</param>
		/// <returns></returns>
		public virtual IRenderer GetRenderer(int row, int column)
		{
			StyleInfo info = GetStyleInfo(row, column);
            if (info != null && info.IsPropertySet(SheetStyleProperty.Renderer))
			{
				return info.Renderer;
			}
			return null;
		}
		/// <summary>
		/// Gets the type of the cell.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="column">The column.</param>
		/// <returns></returns>
		public virtual ICellType GetCellType(int row, int column)
		{
			StyleInfo info = GetStyleInfo(row, column);
			if (info != null)
			{
				return info.CellType;
			}
			return null;
		}
		/// <summary>
		/// Gets the style info.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="column">The column.</param>
		/// <returns></returns>
		public virtual StyleInfo GetStyleInfo(int row, int column)
		{
			StyleInfo info = new StyleInfo();
			int mRow = GetModelRowFromViewRow(row);
			int mCol = GetModelColumnFromViewColumn(column);
			if (StyleModel != null)
			{
				// The alternating-row style index comes from the view row, while the style itself
				// is looked up by model row.
				StyleModel.GetCompositeInfo(mRow, mCol, row % StyleModel.AltRowCount, info);
			}
			IGroupSupport igroup = this.DataModel as IGroupSupport;
			// Group rows always draw with the default renderer and take no formatter or editor,
			// whatever style the cell has.
			if (igroup!=null && igroup.IsGroup(row))
                {
                    info.Renderer = this.defaultRenderer;
                    info.Formatter = null;
                    info.Editor = null;
                }

			return info;
		}
		/// <summary>
		/// Sets the style info.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="column">The column.</param>
		/// <param name="info">The info.</param>
		public virtual void SetStyleInfo(int row, int column, StyleInfo info)
		{
			int mRow = GetModelRowFromViewRow(row);
			int mCol = GetModelColumnFromViewColumn(column);
			if (StyleModel != null)
			{
				StyleModel.SetDirectInfo(mRow, mCol, info);
			}
		}
		/// <summary>
		/// 指定位置のマージ情報を取得
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="column">The column.</param>
		/// <returns></returns>
		public virtual CellRange GetSpanCell(int row, int column)
		{
			// Span lookups use view coordinates directly, with no model mapping.
			CellRange range = SpanModel.Find(row, column);
			if (range != null)
			{
				return range;
			}
			// A cell that is not merged is returned as its own 1x1 range.
			return new CellRange(row, column, 1, 1);
		}
		/// <summary>
		/// マージボタン操作用
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="column">The column.</param>
		/// <param name="rowCount">The row count.</param>
		/// <param name="columnCount">The column count.</param>
		public void AddSpanCell(int row, int column, int rowCount, int columnCount)
		{
			SpanModel.Add(row, column, rowCount, columnCount);
		}
		/// <summary>
		/// マージボタン操作用
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="column">The column.</param>
		public void RemoveSpanCell(int row, int column)
		{
			SpanModel.Remove(row, column);
		}

		/// <summary>
		/// Gets the note.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="column">The column.</param>
		/// <returns></returns>
		public virtual string GetNote(int row, int column)
		{
			int mRow = GetModelRowFromViewRow(row);
			int mCol = GetModelColumnFromViewColumn(column);
			return DataModel.GetNote(mRow, mCol);
		}
		/// <summary>
		/// Sets the note.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="column">The column.</param>
		/// <param name="note">The note.</param>
		public void SetNote(int row, int column, String note)
		{
			int mRow = GetModelRowFromViewRow(row);
			int mCol = GetModelColumnFromViewColumn(column);
			DataModel.SetNote(mRow, mCol, note);
		}
		/// <summary>
		/// Gets the default editor.
		/// </summary>
		/// <returns></returns>
		public IEditor GetDefaultEditor()
		{
			return defaultEditor;
		}
		/// <summary>
		/// Gets the default renderer.
		/// </summary>
		/// <returns></returns>
		public IRenderer GetDefaultRenderer()
		{
			return defaultRenderer;
		}

		internal IRenderer GetHeaderRender()
		{
			// The header and footer renderers are shared, so they are reset on every call to clear
			// settings left by the previous caller.
			if (headerRender == null)
			{
				headerRender = new ImageCellType();
			}
			headerRender.TextOnRight = false;
			headerRender.ImageUrl = null;
			return headerRender;
		}
		internal IRenderer GetFooterRender()
		{
			if (footerRender == null)
			{
				footerRender = new ImageCellType();
			}
			footerRender.TextOnRight = false;
			footerRender.ImageUrl = null;
			return footerRender;
		}
		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="column">The column.</param>
		/// <returns></returns>
		public virtual Object GetValue(int row, int column)
		{
			int mRow = GetModelRowFromViewRow(row);
			int mCol = GetModelColumnFromViewColumn(column);
			return dataModel.GetValue(mRow, mCol);
		}
		/// <summary>
		/// Sets the value.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="column">The column.</param>
		/// <param name="value">The value.</param>
		public void SetValue(int row, int column, Object value)
		{
			int mRow = GetModelRowFromViewRow(row);
			int mCol = GetModelColumnFromViewColumn(column);
			dataModel.SetValue(mRow, mCol, value);
		}
		/// <summary>
		/// Gets the text.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="column">The column.</param>
		/// <returns></returns>
		public string GetText(int row, int column)
		{
			Object value = GetValue(row, column);
			StyleInfo info = GetStyleInfo(row, column);
			if (value != null && info.Formatter != null)
			{
				return info.Formatter.Format(value);
			}
			else if (value != null)
			{
				return value.ToString();
			}
			return null;
		}
		/// <summary>
		/// Sets the text.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="column">The column.</param>
		/// <param name="value">The value.</param>
		public void SetText(int row, int column, String value)
		{
			StyleInfo info = GetStyleInfo(row, column);
			object o = value;
			// Text is parsed through the cell's formatter when one is set; otherwise the raw
			// string is stored as the value.
			if (value != null && info.Formatter != null)
			{
				o = info.Formatter.Parse(value);
			}
			SetValue(row, column, o);
		}
		/// <summary>
		/// Sets the formula.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="column">The column.</param>
		/// <param name="value">The value.</param>
		public void SetFormula(int row, int column, String value)
		{
			if (dataModel is IExpressionSupport)
			{
				int mRow = GetModelRowFromViewRow(row);
				int mCol = GetModelColumnFromViewColumn(column);
				((IExpressionSupport)dataModel).SetFormula(mRow, mCol, value);
			}
		}
		/// <summary>
		/// Gets the expression.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="column">The column.</param>
		/// <returns></returns>
		public Expression GetExpression(int row, int column)
		{
			// -1 is allowed for a row or column, and the bounds are checked against the data
			// model's counts before the index is mapped.
			if (row < -1 || dataModel.RowCount <= row)
			{
				throw new ArgumentOutOfRangeException("row", row, "Invalid row index specified (must be between -1 and " + (dataModel.RowCount - 1) + ").");
			}
			if (column < -1 || dataModel.ColumnCount <= column)
			{
				throw new ArgumentOutOfRangeException("column", column, "Invalid column index specified (must be between -1 and " + (dataModel.ColumnCount - 1) + ").");
			}
			if (dataModel is IExpressionSupport)
			{

				return ((IExpressionSupport)dataModel).GetExpression(GetModelRowFromViewRow(row), GetModelColumnFromViewColumn(column));
			}
			return null;
		}
		/// <summary>
		/// Sets the expression.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="column">The column.</param>
		/// <param name="value">The value.</param>
		public void SetExpression(int row, int column, Expression value)
		{
			// A row or column may be -1, but not both.
			if (row == -1 && column == -1)
			{
				throw new ArgumentOutOfRangeException();
			}
			if (row < -1 || RowCount <= row)
			{
				throw new ArgumentOutOfRangeException("row");
			}
			if (column < -1 || ColumnCount <= column)
			{
				throw new ArgumentOutOfRangeException("column");
			}
			if (dataModel is IExpressionSupport)
			{
				((IExpressionSupport)dataModel).SetExpression(GetModelRowFromViewRow(row), GetModelColumnFromViewColumn(column), value);
			}
		}
		#region ISerializable メンバ
		#region 保存

		internal string GetXMLData()
		{
			string state = "<data></data><state>";
			//...<colinfo start
			state = state + "<colinfo>";
			state = state + "</colinfo>";
			//end...

            //...<rowinfo start
			state = state + "<rowinfo>";
			state = state + "</rowinfo>";
			//end...

			//...<selection start
			state = state + "<selection>";
			for (int i = 0; i < SelectionModel.Count; i++)
			{
			
				CellRange r = SelectionModel[i] ;
                // Only selection ranges that overlap the shown rows, from TopRow to the last
                // visible row, are written. The designer also keeps ranges that fall in frozen
                // rows from row 0.
                if( ( r.Intersects(this.TopRow, 0, this.GetLastVisibleRow(), this.ColumnCount) && r.Intersects(0, 0, this.RowCount, this.ColumnCount))
                    ||( RalraNo.InWebBasedDesigner  && FrozenRowCount > 0 && r.Intersects(0, 0, this.GetLastVisibleRow(), this.ColumnCount)))
                {
                    state = state + "<range row=\"" + r.Row + "\" col=\"" + r.Column + "\" " + "rowcount=\"" + r.RowCount + "\" colcount=\"" + r.ColumnCount + "\"></range>";
                }
			}
			state = state + "</selection>";
			//end...

			state = state + "<cellinfo>";
			state = state + "</cellinfo>";

			state = state + "<activeRow>" + ActiveRow + "</activeRow>";
			state = state + "<activeColumn>" + ActiveColumn + "</activeColumn>";

			state = state + "</state>";

			return state;
		}
		#endregion 保存
		/// <summary>
		/// Returns one past the last row on the current page. When paging is on it counts PageSize
		/// visible rows from TopRow, with hidden rows skipped and not counted. The result never
		/// exceeds RowCount.
		/// </summary>
		internal int GetLastVisibleRow()
        {
		    int maxRow = RowCount;
            if (AllowPage)
            {
                maxRow = this.TopRow;
                int visRowCount = 0;
                while (visRowCount < PageSize)
                {
                    if (maxRow >= RowCount)
                        break;
                    if (GetRowVisible(maxRow))
                        visRowCount++;
                    maxRow++;
                }
            }

            return Math.Min(maxRow, RowCount);
        }
		#endregion
	}
}
