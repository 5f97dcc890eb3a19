/*
 * Repeats the seed values in order across the fill. SetCellStyle copies each seed cell's content
 * instead of writing a computed value.
 */
using FarPoint.Win.Spread;
using System;
using System.Collections.Generic;
using System.Drawing;

internal class ListSeries : FillSeriesBase
{
	List<Object> _list;
	
	public ListSeries(SheetView sheet, List<Object> seedDates, List<Point> selReg, bool isForm, SeriesOptions opt) 
		: base(sheet, selReg, isForm, opt)
	{
		_list = new List<object>(seedDates);
	}
	
	public override object GetCellValue(int index)
	{
		object val = null;
		// The index wraps, so with three seeds position 4 reads seed 1. Null seeds yield an empty
		// string, and an empty list throws DivideByZeroException.
		val = _list[index % _list.Count];
		if (val != null)
			return val.ToString();
		return string.Empty;
	}

	public override int Count
	{
		get { return _list.Count; }
	}
	
	public override void SetCellStyle(int row, int column, int pos, ModifierFlags flag)
	{
		int col = Sheet.GetViewColumnFromModelColumn(column);
		int iViewRow = Sheet.GetViewRowFromModelRow(row);

		int dataPos = pos % _list.Count;
		Point fillPoint = GetCellLocation(dataPos);
		Sheet.CopyRangeWithFlags(fillPoint.X, fillPoint.Y, iViewRow, col, 1, 1, flag, isSuppressed, false);
	}
}
