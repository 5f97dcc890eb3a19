/*
 * Shared cell logic for fill series. Positions index into the selected cell points and are counted
 * from the end when the fill runs backward. SetCellStyle writes a subclass's GetCellValue result
 * into one target cell. Subclasses override GetCellValue, and some also override Count or
 * SetCellStyle.
 */
using FarPoint.Win.Spread;
using System;
using System.Collections.Generic;
using System.Drawing;

internal abstract class FillSeriesBase : ICellGridAccessor
{
	List<Point> points;
	internal SheetView Sheet;
	protected bool isSuppressed;
	protected SeriesOptions options;

	public FillSeriesBase(SheetView sheet, List<Point> selReg, bool isForm, SeriesOptions opt)
	{
		Sheet = sheet;
		points = selReg;
		isSuppressed = isForm;
		options = opt;
	}


	public virtual Point GetCellLocation(int position)
	{
		// With 3 points, a backward position 0 maps to index 2. Positions outside the list give
		// (-1, -1).
		position = options.IsForward ? position : points.Count - 1 - position; //for reverse case
		if (position >= 0 && position < points.Count)
			return points[position];
		else
			return new Point(-1, -1);
	}

	public virtual Object GetCellValue(int position)
	{
		return null;
	}

	public virtual int Count
	{
		get { return points.Count; }
	}

	public virtual void SetCellStyle(int row, int column, int pos, ModifierFlags flag)
	{
		int col = Sheet.GetViewColumnFromModelColumn(column);
		int iViewRow = Sheet.GetViewRowFromModelRow(row);

		// Flags other than plain Shift or None first copy the seed cell at pos modulo the point
		// count, with Shift cleared, and then the value is written.
		if (flag != ModifierFlags.Shift && flag != ModifierFlags.None)
		{
			int dataPos = pos % points.Count;
			Point fillPoint = GetCellLocation(dataPos);
			ModifierFlags flag1 = flag & ~ModifierFlags.Shift;
			Sheet.CopyRangeWithFlags(fillPoint.X, fillPoint.Y, iViewRow, col, 1, 1, flag1, false,false);
		}
		object obj = GetCellValue(pos);

		try
		{
			StyleInfo style = new StyleInfo();
			style = Sheet.StyleModel.GetCompositeInfo(row, column, 0, style);
			if (style.CellType is FarPoint.Win.Spread.CellType.TextCellType && !style.CellType.IsValid(obj) && obj is string)
			{
				object tobj = ((FarPoint.Win.Spread.CellType.TextCellType)style.CellType).Parse((string)obj);
				Sheet.SetValue(iViewRow, col, tobj);
				// After the parsed text is stored, the throw moves control to the catch block, so
				// the edit error is raised.
				throw new Exception();
			}
			else if (obj != null)
			{
				if (style.CellType != null && (style.CellType.IsValid(obj) == false))
					throw new Exception();
				Sheet.SetValue(iViewRow, col, obj);
			}
			else
				Sheet.SetValue(iViewRow, col, obj);
		}
		catch (Exception ex)
		{
			// The error goes to the first view whose owner holds focus; if no view is focused,
			// nothing is raised. RaiseEditError runs only when RaiseErrorWithDefaults returns
			// false.
			SpreadView focusedView = null;
			foreach (SpreadView spv in Sheet.SpreadViews)
			{
				if (spv.Owner.ContainsFocus)
				{
					focusedView = spv;
					break;
				}
			}
			if (focusedView != null && !focusedView.Owner.RaiseErrorWithDefaults(focusedView, true, EditError.InvalidCellData, iViewRow, col, "Invalid value.", ex, false))
				focusedView.Owner.RaiseEditError(focusedView, EditError.InvalidCellData, iViewRow, col);
		}
	}
}
