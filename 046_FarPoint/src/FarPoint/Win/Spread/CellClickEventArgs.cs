/*
 * Describes a mouse click on a cell: the view, row and column, pixel position, button, which
 * header or footer area was hit, and layout indexes. Only Cancel is writable. Three constructors
 * chain to the fullest one, so every field is assigned in one place.
 */
namespace FarPoint.Win.Spread;

using System;
using System.Windows.Forms;

public class CellClickEventArgs : EventArgs
{
	private SpreadView _view;

	private int _row;

	private int _column;

	private bool _columnHeader;

	private bool _columnFooter;

	private bool _rowHeader;

	private bool _cancel;

	private int _x;

	private int _y;

	private MouseButtons _button;

	private int _actualColumnLayoutIndex;

	private int _actualRowLayoutIndex;

	public SpreadView View => _view;

	public int Row => _row;

	public int Column => _column;

	public bool ColumnHeader => _columnHeader;

	public bool ColumnFooter => _columnFooter;

	public bool RowHeader => _rowHeader;

	public bool Cancel
	{
		get
		{
			return _cancel;
		}
		set
		{
			_cancel = value;
		}
	}

	public int X => _x;

	public int Y => _y;

	public MouseButtons Button => _button;

	public int ActualColumnLayoutIndex => _actualColumnLayoutIndex;

	public int ActualRowLayoutIndex => _actualRowLayoutIndex;

	/// <summary>
	/// Chains with columnFooter false, so this form always reports a click outside the column
	/// footer.
	/// </summary>
	public CellClickEventArgs(SpreadView view, int row, int column, int x, int y, MouseButtons button, bool columnHeader, bool rowHeader)
		: this(view, row, column, x, y, button, columnHeader, rowHeader, false)
	{
	}

	/// <summary>
	/// Passes row and column again as the actual layout indexes; for example, row 4 and column 2
	/// give ActualRowLayoutIndex 4 and ActualColumnLayoutIndex 2.
	/// </summary>
	public CellClickEventArgs(SpreadView view, int row, int column, int x, int y, MouseButtons button, bool columnHeader, bool rowHeader, bool columnFooter)
		: this(view, row, column, x, y, button, columnHeader, rowHeader, columnFooter, row, column)
	{
	}

	/// <summary>
	/// The actual row index comes before the actual column index in the parameters, the reverse of
	/// the order the fields are assigned below.
	/// </summary>
	public CellClickEventArgs(SpreadView view, int row, int column, int x, int y, MouseButtons button, bool columnHeader, bool rowHeader, bool columnFooter, int actualRowLayoutIndex, int actualColumnLayoutIndex)
	{
		_view = view;
		_row = row;
		_column = column;
		_columnHeader = columnHeader;
		_rowHeader = rowHeader;
		_x = x;
		_y = y;
		_button = button;
		_columnFooter = columnFooter;
		_actualColumnLayoutIndex = actualColumnLayoutIndex;
		_actualRowLayoutIndex = actualRowLayoutIndex;
	}
}
