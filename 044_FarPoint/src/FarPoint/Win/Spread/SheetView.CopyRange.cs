using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using FarPoint.Win;
using FarPoint.Win.Spread.Model;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Permissions;
#if !SpreadSilverlight
using System.Windows.Forms.Design.Behavior;
using FarPoint.Win.Spread.Design;
#endif
using FarPoint.Win.Spread.CellType;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents a sheet in an RalraNo component with rows and columns that contain values.
	/// </summary>
	public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, ISerializable, IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor
    {
    internal void RegroupSortedRange(IGroupSupport groupSupport, int row, int rowCount, int column, int fr, int to)
        {
			if (groupSupport != null)
	        {
		        SortInfo[] sortInfoArray = groupSupport.SortInfo;
		        bool bRowOverlap = false;
		        if (sortInfoArray != null)
		        {
			        for (int i = 0; i < sortInfoArray.Length; i++)
			        {
						int v = GetViewColumnFromModelColumn(sortInfoArray[i].Index);
				        if (v >= row && v <= rowCount)
				        {
					        bRowOverlap = true;
					        break;
				        }
			        }
		        }
		        if (bRowOverlap)
		        {
			        int lineCount = 0;
			        if (column != -1)
			        {
				        IGroupFooterSupport sb = dataModel as IGroupFooterSupport;
				        for (int i = fr; i < to; i++)
				        {
					        if (sb != null)
					        {
						        int e = GetModelRowFromViewRow(i);
						        if (sb.IsGroupFooter(e) || sb.IsGroup(e))
						        {
							        lineCount++;
						        }
					        }
				        }
			        }
			        if (lineCount < (to - fr))
			        {
				        groupSupport.Group(groupSupport.SortInfo, groupSupport.GroupComparer);
			        }
		        }
			}
        }

        bool HasSpanConflict(ISheetSpanModel[] spanArray, CellRange[] fArray, CellRange[] bfArray, int fromRow, int fromColumn, bool checkCopyOrMove, bool isCopyMove)
	    {
	        if (spanArray != null)
	        {
		        for (int j = 0; j < spanArray.Length; j++)
		        {
			        ISheetSpanModel theSpan = spanArray[j];
			        IEnumerator enumerator = theSpan.GetEnumerator(-1, -1, -1, -1);
			        CellRange fromRange = fArray[j];
			        CellRange cellRange = bfArray[j];
			        while (enumerator.MoveNext())
			        {
				        var spanUnit = (CellRange)enumerator.Current;
				        if (fromRange.Contains(spanUnit))
				        {
					        if (isCopyMove && !cellRange.Contains(spanUnit) && cellRange.Intersects(spanUnit))
					        {
						        return true;
					        }
					        continue;
				        }
				        if (fromRange.Intersects(spanUnit))
				        {
					        return true;
				        }
				        if (cellRange.Contains(spanUnit) || !cellRange.Intersects(spanUnit))
				        {
					        continue;
				        }
				        if (checkCopyOrMove && ((fromRow == -1 && cellRange.Column <= spanUnit.Column) || (fromColumn == -1 && cellRange.Row <= spanUnit.Row)))
				        {
					        continue;
				        }
				        return true;
			        }
		        }
	        }
	        return false;
	    }

	    internal bool HasSpanConflictOnInsert(int r0, int c0, int r1, int c1, int rowCount, int columnCount)
	    {
	        ISheetSpanModel[] spanArray = null;
	        CellRange[] fArray = null;
	        CellRange[] bfArray = null;
	        if (r0 == -1)
	        {
		        if (c0 < c1)
		        {
			        c1++;
		        }
		        spanArray = new ISheetSpanModel[] { columnHeaderSpanModel, columnFooterSpanModel, spanModel };
		        fArray = new CellRange[] { new CellRange(0, c0, columnHeaderModel.RowCount, columnCount), new CellRange(0, c0, columnFooterDataModel.RowCount, columnCount), new CellRange(0, c0, dataModel.RowCount, columnCount) };
		        bfArray = new CellRange[] { new CellRange(0, c1, columnHeaderModel.RowCount, columnCount), new CellRange(0, c1, columnFooterDataModel.RowCount, columnCount), new CellRange(0, c1, dataModel.RowCount, columnCount) };
	        }
	        else if (c0 == -1)
	        {
		        if (r0 < r1)
		        {
			        r1++;
		        }
		        spanArray = new ISheetSpanModel[] { rowHeaderSpanModel, spanModel };
		        fArray = new CellRange[] { new CellRange(r0, 0, rowCount, rowHeaderModel.ColumnCount), new CellRange(r0, 0, rowCount, dataModel.ColumnCount) };
		        bfArray = new CellRange[] { new CellRange(r1, 0, rowCount, rowHeaderModel.ColumnCount), new CellRange(r1, 0, rowCount, dataModel.ColumnCount) };
	        }
	        return HasSpanConflict(spanArray, fArray, bfArray, r0, c0, checkCopyOrMove: true, isCopyMove: false);
	    }

		internal bool HasSpanOverlap(int row, int column, int rowCount, int columnCount)
	    {
	        ISheetSpanModel[] array = null;
	        CellRange[] bfArray = null;
	        if (row == -1)
	        {
				array = new ISheetSpanModel[] { columnHeaderSpanModel, columnFooterSpanModel, spanModel };
		        bfArray = new CellRange[] { new CellRange(0, column, columnHeaderModel.RowCount, columnCount), new CellRange(0, column, columnFooterDataModel.RowCount, columnCount), new CellRange(0, column, dataModel.RowCount, columnCount) };
	        }
	        else if (column == -1)
	        {
		        array = new ISheetSpanModel[] { rowHeaderSpanModel, spanModel };
		        bfArray = new CellRange[] { new CellRange(row, 0, rowCount, rowHeaderModel.ColumnCount), new CellRange(row, 0, rowCount, dataModel.ColumnCount) };
	        }
	        if (array != null)
	        {
		        for (int i = 0; i < array.Length; i++)
		        {
			        ISheetSpanModel theSpan = array[i];
			        IEnumerator enumerator = theSpan.GetEnumerator(-1, -1, -1, -1);
			        CellRange cellRange = bfArray[i];
			        while (enumerator.MoveNext())
			        {
				        var spanUnit = (CellRange)enumerator.Current;
				        if (cellRange.Contains(spanUnit) || !cellRange.Intersects(spanUnit))
				        {
					        continue;
				        }
				        return true;
			        }
		        }
	        }
	        return false;
	    }

		internal bool HasSpanConflictOnCopy(int r0, int c0, int r1, int c1, int rowCount, int columnCount, bool copyingType)
	    {
	        ISheetSpanModel[] array = null;
	        CellRange[] fArray = null;
	        CellRange[] bfArray = null;
	        if (r0 == -1)
	        {
				array = new ISheetSpanModel[] { columnHeaderSpanModel, columnFooterSpanModel, spanModel };
		        fArray = new CellRange[] { new CellRange(0, c0, columnHeaderModel.RowCount, columnCount), new CellRange(0, c0, columnFooterDataModel.RowCount, columnCount), new CellRange(0, c0, dataModel.RowCount, columnCount) };
		        bfArray = new CellRange[] { new CellRange(0, c1, columnHeaderModel.RowCount, columnCount), new CellRange(0, c1, columnFooterDataModel.RowCount, columnCount), new CellRange(0, c1, dataModel.RowCount, columnCount) };
	        }
	        else if (c0 == -1)
	        {
		        array = new ISheetSpanModel[] { rowHeaderSpanModel, spanModel };
		        fArray = new CellRange[] { new CellRange(r0, 0, rowCount, rowHeaderModel.ColumnCount), new CellRange(r0, 0, rowCount, dataModel.ColumnCount) };
		        bfArray = new CellRange[] { new CellRange(r1, 0, rowCount, rowHeaderModel.ColumnCount), new CellRange(r1, 0, rowCount, dataModel.ColumnCount) };
	        }
	        else
	        {
		        array = new ISheetSpanModel[] { spanModel };
		        fArray = new CellRange[] { new CellRange(r0, c0, rowCount, columnCount) };
		        bfArray = new CellRange[] { new CellRange(r1, c1, rowCount, columnCount) };
	        }
	        return HasSpanConflict(array, fArray, bfArray, r0, c0, checkCopyOrMove: false, isCopyMove: copyingType);
	    }

		/// <summary>
		/// Copies a range of cells from one location to another on the sheet.
		/// </summary>
		public void CopyRange(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, bool dataOnly)
		{
			CopyRangeWithFlags(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, dataOnly, false);
		}

		internal void CopyRangeWithFlags(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, bool dataOnly, bool avoidOverlapRange)
		{
			ModifierFlags copyingType = dataOnly ? ModifierFlags.Shift : ModifierFlags.AllModifiers;
			CopyRangeWithOptions(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, copyingType, avoidOverlapRange, false);
		}

		internal void CopyRangeWithOptions(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, ModifierFlags copyingType, bool avoidOverlapRange, bool forClipboard = false)
		{
			Dictionary<string, DependencyNameHelper> dirtyNames = null;
			Dictionary<string, ITableRange> dirtyTableRange = null;
			Dictionary<string, ITableRange> dirtyDataValidationRange = null;
			CopyRange2(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, copyingType, avoidOverlapRange, false, out dirtyNames, out dirtyTableRange, out dirtyDataValidationRange, forClipboard);
		}
  }
}
