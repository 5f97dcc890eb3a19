/*
 * Provides the drop-down list of a multi-column editor, drawn as a single-sheet spreadsheet in
 * single-select mode. Hovering moves the selection without choosing a row, and typed characters
 * search the display column. A real selection change stores the chosen row in clickedRow and
 * raises ActiveRowChanged, then ValueChanged. A cell click or Tab then raises CloseUp. GetValue
 * and GetCurrentCellValue read clickedRow, and SetValue sets it. The value and display columns can
 * be given by index or by name; names are resolved through the data model and re-resolved when
 * DataSource or DataMember changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

[Serializable]
internal class ListSubEditor : RalraNo, ISubEditor, ISubEditorParentInfo
{
	private int displayColumn;

	private int valueColumn;

	private Control editorControl;

	private bool insideCellDoubleClick;

	private int parentLeft;

	private ListAlignment parentLocation;

	private string valueColumnName;

	private string displayColumnName;

	private bool suppressSelectionEvent;

	private int heightLimit = 8;

	private int widthLimit = -1;

	/// <summary>
	/// Row the user has chosen, or -1 when none; GetValue, GetCurrentCellValue and SetValue all
	/// depend on it.
	/// </summary>
	private int clickedRow = -1;

	private AutoSearch autoSearch = AutoSearch.SingleCharacter;

	/// <summary>
	/// Search text built up by ProcessSearchKey; it is cleared on every selection change and, in
	/// single-character modes, after each key.
	/// </summary>
	internal string searchText = string.Empty;

	/// <summary>
	/// Row under the mouse at the last move, so hover work runs only when the pointer enters a new
	/// row.
	/// </summary>
	private int lastHotRow = -1;

	private ListResizeColumns resizeColumns = ListResizeColumns.ByDataType;

	public event EventHandler ValueChanged;

	public event EventHandler CloseUp;

	public event EventHandler ActiveRowChanged;

	public ListSubEditor()
	{
		// Creates the single sheet that Sheets[0] and ActiveSheet refer to throughout this class.
		AddNewSheetView(-1, null, -1, -1, true, true);
		CellClick += HandleCellClick;
		MouseMove += HandleMouseMove;
		CellDoubleClick += HandleCellDoubleClick;
		KeyUp += HandleKeyUp;
		SelectionChanged += HandleSelectionChanged;
		KeyPress += HandleKeyPress;
		ActiveSheet.OperationMode = OperationMode.SingleSelect;
		HorizontalScrollBarPolicy = ScrollBarPolicy.AsNeeded;
		VerticalScrollBarPolicy = ScrollBarPolicy.AsNeeded;
		ColumnSplitBoxPolicy = SplitBoxPolicy.Never;
		RowSplitBoxPolicy = SplitBoxPolicy.Never;
		base.Sheets[0].RowHeaderVisible = false;
		base.Sheets[0].DataAutoSizeColumns = true;
		base.Sheets[0].DataAutoHeadings = true;
		base.Sheets[0].DataAutoCellTypes = true;
		// Mapping Tab and Shift+Tab to no action stops the sheet from moving between cells, so
		// HandleKeyUp can treat Tab as closing the list.
		GetInputMap(InputMapMode.WhenAncestorOfFocused).Put(new Keystroke(Keys.Tab, Keys.None), SpreadActions.None);
		GetInputMap(InputMapMode.WhenAncestorOfFocused).Put(new Keystroke(Keys.Tab, Keys.Shift), SpreadActions.None);
		GetInputMap(InputMapMode.WhenFocused).Put(new Keystroke(Keys.Tab, Keys.None), SpreadActions.None);
		GetInputMap(InputMapMode.WhenFocused).Put(new Keystroke(Keys.Tab, Keys.Shift), SpreadActions.None);
	}

	private void HandleMouseMove(object sender, MouseEventArgs e)
	{
		int rowViewportIndexFromY = GetRowViewportIndexFromY(e.Y);
		int columnViewportIndexFromX = GetColumnViewportIndexFromX(e.X);
		FarPoint.Win.Spread.Model.CellRange cellFromPixel = GetCellFromPixel(rowViewportIndexFromY, columnViewportIndexFromX, e.X, e.Y);
		if (cellFromPixel.Row != lastHotRow)
		{
			lastHotRow = cellFromPixel.Row;
			// The hover selection is set with suppressSelectionEvent on, so HandleSelectionChanged
			// does not treat it as a choice and clickedRow is left unchanged.
			if (cellFromPixel.Row != -1 && (cellFromPixel.Row != ActiveSheet.ActiveRowIndex || ActiveSheet.SelectionCount == 0))
			{
				suppressSelectionEvent = true;
				ActiveSheet.SetActiveCell(cellFromPixel.Row, 0, false);
				ActiveSheet.SelectionModel.SetSelection(cellFromPixel.Row, -1, 1, -1);
				suppressSelectionEvent = false;
			}
		}
	}

	private void HandleKeyUp(object sender, KeyEventArgs e)
	{
		// Marks every key-up as handled, not only Tab.
		e.Handled = true;
		if (e.KeyCode == Keys.Tab && this.CloseUp != null)
		{
			this.CloseUp(this, EventArgs.Empty);
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	protected virtual void OnActiveRowChanged(EventArgs e)
	{
		if (this.ActiveRowChanged != null)
		{
			this.ActiveRowChanged(this, e);
		}
	}

	/// <summary>
	/// Matches case-insensitively on the first text.Length characters of each cell in rows startRow
	/// to endRow-1. The loop only runs while foundRow is -1, so callers must pass -1. In
	/// SingleCharacterGreater mode, the first cell that sorts at or after the text also matches:
	/// with "b" and rows "apple", "cherry", row 1 is chosen.
	/// </summary>
	private void FindRow(string text, int startRow, int column, int endRow, ref int foundRow)
	{
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		for (int i = startRow; foundRow == -1 && i < endRow; i++)
		{
			string cellText = ActiveSheet.Cells[i, column].Text;
			if (cellText != null && cellText.Length != 0)
			{
				cellText = cellText.ToUpper();
			}
			if (cellText != null && cellText.Length != 0)
			{
				int num = string.Compare(text.ToUpper(), 0, cellText, 0, text.Length, true);
				if (num == 0 || (num <= 0 && autoSearch == AutoSearch.SingleCharacterGreater))
				{
					foundRow = i;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Selects the first matching row from the top without raising ActiveRowChanged or
	/// ValueChanged.
	/// </summary>
	internal void SelectMatchingRow(string text)
	{
		if (!string.IsNullOrEmpty(text))
		{
			int foundRow = -1;
			int startRow = 0;
			int column = GetDisplayColumnIndex();
			FindRow(text, startRow, column, ActiveSheet.RowCount, ref foundRow);
			if (foundRow != -1)
			{
				ActiveSheet.SetActiveCell(foundRow, 0, false);
				ActiveSheet.SelectionModel.SetSelection(foundRow, -1, 1, -1);
				clickedRow = foundRow;
			}
		}
	}

	internal void ProcessKeyPress(KeyPressEventArgs e, bool initialSearch)
	{
		ProcessSearchKey(e, initialSearch, true);
	}

	internal void ProcessSearchKey(KeyPressEventArgs e, bool initialSearch, bool showActiveCell)
	{
		int column = GetDisplayColumnIndex();
		if (autoSearch == AutoSearch.None || column >= ActiveSheet.ColumnCount)
		{
			return;
		}
		int foundRow = -1;
		// Printable characters extend the search text, and backspace (8) removes its last
		// character. HandleKeyPress only forwards printable characters, so backspace arrives only
		// through direct callers.
		if (!initialSearch && e != null)
		{
			if (!char.IsControl(e.KeyChar))
			{
				searchText += e.KeyChar.ToString();
			}
			else
			{
				int keyChar = e.KeyChar;
				if (keyChar == 8 && searchText != null && searchText.Length > 0)
				{
					searchText = searchText.Substring(0, searchText.Length - 1);
				}
			}
		}
		FarPoint.Win.Spread.Model.CellRange selection = ActiveSheet.GetSelection(0);
		int startRow = 0;
		// Except in MultipleCharacter mode, the search starts after the current selection, so
		// repeated keys cycle. With rows "Apple", "Avocado", "Banana" and row 0 selected, 'a'
		// selects Avocado.
		if (autoSearch != AutoSearch.MultipleCharacter)
		{
			startRow = ((selection != null && !initialSearch) ? (selection.Row + 1) : 0);
		}
		FindRow(searchText, startRow, column, ActiveSheet.RowCount, ref foundRow);
		if (foundRow != -1)
		{
			ActiveSheet.SetActiveCell(foundRow, 0, false);
			ActiveSheet.SelectionModel.SetSelection(foundRow, -1, 1, -1);
			clickedRow = foundRow;
			OnActiveRowChanged(EventArgs.Empty);
			// With no ValueChanged subscriber, the display text is pushed straight into the owning
			// MultiColumnEditor. An initial search only refreshes it and does not write a value.
			if (this.ValueChanged == null)
			{
				try
				{
					if (!initialSearch)
					{
						((MultiColumnEditor)EditorControl).Value = GetValue();
					}
				}
				catch
				{
				}
				if (EditorControl != null)
				{
					((MultiColumnEditor)EditorControl).Update();
				}
			}
			else
			{
				this.ValueChanged(this, EventArgs.Empty);
			}
		}
		else if (ActiveSheet.ActiveRowIndex != 0)
		{
			FindRow(searchText, 0, column, ActiveSheet.ActiveRowIndex, ref foundRow);
			if (foundRow != -1)
			{
				clickedRow = foundRow;
				ActiveSheet.SetActiveCell(foundRow, 0, false);
				ActiveSheet.SelectionModel.SetSelection(foundRow, -1, 1, -1);
				OnActiveRowChanged(EventArgs.Empty);
				if (this.ValueChanged == null)
				{
					try
					{
						clickedRow = foundRow;
						if (!initialSearch)
						{
							((MultiColumnEditor)EditorControl).Value = GetValue();
						}
					}
					catch
					{
					}
					if (EditorControl != null)
					{
						((MultiColumnEditor)EditorControl).Update();
					}
				}
				else
				{
					this.ValueChanged(this, EventArgs.Empty);
				}
			}
		}
		if (foundRow != -1)
		{
			if (showActiveCell)
			{
				ShowActiveCell(VerticalPosition.Nearest, HorizontalPosition.Nearest);
			}
		}
		else if (initialSearch)
		{
			clickedRow = -1;
			ActiveSheet.SelectionModel.ClearSelection();
		}
		// Single-character modes drop the text after each key, so every keystroke starts a fresh
		// one-character search.
		if (autoSearch == AutoSearch.SingleCharacter || autoSearch == AutoSearch.SingleCharacterGreater)
		{
			searchText = string.Empty;
		}
	}

	private void HandleKeyPress(object sender, KeyPressEventArgs e)
	{
		if (!char.IsControl(e.KeyChar))
		{
			ProcessKeyPress(e, false);
		}
	}

	private void HandleSelectionChanged(object sender, SelectionChangedEventArgs e)
	{
		bool flag = false;
		// Ignores hover-driven changes and re-selection of the chosen row. Only a real change
		// updates clickedRow and raises the events.
		if (clickedRow != e.Range.Row && !suppressSelectionEvent)
		{
			flag = true;
			clickedRow = e.Range.Row;
			OnActiveRowChanged(EventArgs.Empty);
		}
		searchText = string.Empty;
		// The click flag is read before ValueChanged handlers run, so CloseUp follows only a
		// selection that came from a click.
		bool flag2 = insideCellDoubleClick;
		if (flag && this.ValueChanged != null)
		{
			this.ValueChanged(this, EventArgs.Empty);
		}
		if (flag2)
		{
			insideCellDoubleClick = false;
			if (this.CloseUp != null)
			{
				this.CloseUp(this, EventArgs.Empty);
			}
		}
	}

	/// <summary>
	/// Gets and sets resizeColumns.
	/// </summary>
	public ListResizeColumns IsDirty
	{
		get
		{
			return resizeColumns;
		}
		set
		{
			resizeColumns = value;
		}
	}

	/// <summary>
	/// Gets and sets the auto-search mode that ProcessSearchKey and FindRow use.
	/// </summary>
	public AutoSearch Workbook
	{
		get
		{
			return autoSearch;
		}
		set
		{
			autoSearch = value;
		}
	}

	/// <summary>
	/// Horizontal offset that GetLocation applies to the list position.
	/// </summary>
	public int IsInitialized2
	{
		get
		{
			return parentLeft;
		}
		set
		{
			parentLeft = value;
		}
	}

	public ListAlignment ActiveView
	{
		get
		{
			return parentLocation;
		}
		set
		{
			parentLocation = value;
		}
	}

	public Control EditorControl
	{
		get
		{
			return editorControl;
		}
		set
		{
			editorControl = value;
		}
	}

	/// <summary>
	/// Maximum number of rows GetPreferredSize sizes the list for; more rows bring in the vertical
	/// scroll bar.
	/// </summary>
	public int Core
	{
		get
		{
			return heightLimit;
		}
		set
		{
			heightLimit = value;
		}
	}

	/// <summary>
	/// Width rule for GetPreferredSize: -1 keeps the editor width, 0 fits the columns plus 5, and a
	/// positive value is used as given.
	/// </summary>
	public int HasActiveWorkbook
	{
		get
		{
			return widthLimit;
		}
		set
		{
			widthLimit = value;
		}
	}

	public int DisplayColumnIndex
	{
		get
		{
			return displayColumn;
		}
		set
		{
			// Negative indexes are ignored. If a display column name is set and there is no data
			// source, the index is left unchanged.
			if (value < 0)
			{
				return;
			}
			if (displayColumnName == null || displayColumnName.Length == 0 || EditorControl2 != null)
			{
				displayColumn = value;
			}
		}
	}

	public string IsDesignLoaded
	{
		get
		{
			return valueColumnName;
		}
		set
		{
			valueColumnName = value;
			UpdateValueColumn();
		}
	}

	public string StatusBar2
	{
		get
		{
			return displayColumnName;
		}
		set
		{
			displayColumnName = value;
			UpdateDisplayColumn();
		}
	}

	/// <summary>
	/// Returns the value column index. When a name is set, it is resolved through the data model,
	/// and UpdateValueColumn treats a -1 result as not found.
	/// </summary>
	public int SyncCompatibleFeatures()
	{
		if (valueColumnName != null && valueColumnName.Length > 0)
		{
			return ((FarPoint.Win.Spread.Model.DefaultSheetDataModel)ActiveDataModel).GetColumnIndex(valueColumnName);
		}
		return valueColumn;
	}

	/// <summary>
	/// Returns the display column index, resolved by name in the same way as the value column.
	/// </summary>
	public int GetDisplayColumnIndex()
	{
		if (displayColumnName != null && displayColumnName.Length > 0)
		{
			return ((FarPoint.Win.Spread.Model.DefaultSheetDataModel)ActiveDataModel).GetColumnIndex(displayColumnName);
		}
		return displayColumn;
	}

	public int ActiveView2
	{
		get
		{
			return valueColumn;
		}
		set
		{
			if (value < 0)
			{
				return;
			}
			// Negative indexes are ignored. If a value column name is set and a data source
			// exists, the index is left unchanged.
			if (valueColumnName == null || valueColumnName.Length == 0 || EditorControl2 == null)
			{
				valueColumn = value;
			}
		}
	}

	private void HandleCellDoubleClick(object sender, CellClickEventArgs e)
	{
		insideCellDoubleClick = true;
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	private void HandleCellClick(object sender, CellClickEventArgs e)
	{
		// A single click sets the same flag as a double click, so either one makes the next
		// selection change raise CloseUp.
		insideCellDoubleClick = true;
	}

	/// <summary>
	/// Returns the raw cell Value from the value column of the chosen row, or null when no row is
	/// chosen or the index is out of range.
	/// </summary>
	internal object GetCurrentCellValue()
	{
		int num = SyncCompatibleFeatures();
		if (num < ActiveSheet.ColumnCount)
		{
			if (clickedRow != -1)
			{
				if (num >= 0)
				{
					return ActiveSheet.Cells[clickedRow, num].Value;
				}
				return null;
			}
			return null;
		}
		return null;
	}

	/// <summary>
	/// Returns the display text rather than the cell value, taken from the display column of the
	/// chosen row.
	/// </summary>
	public object GetValue()
	{
		int num = GetDisplayColumnIndex();
		if (num < ActiveSheet.ColumnCount)
		{
			if (clickedRow != -1)
			{
				if (num >= 0)
				{
					return ActiveSheet.Cells[clickedRow, num].Text;
				}
				return null;
			}
			return null;
		}
		return null;
	}

	public void SetValue(object value)
	{
		int previousRow = clickedRow;
		int valueColumnIndex = SyncCompatibleFeatures();
		int displayColumnIndex = GetDisplayColumnIndex();
		// Copies the parent's skin while keeping this list's own VisualStyles, so the drop-down
		// matches the grid that hosts the editor.
		if (EditorControl != null && EditorControl.Parent is RalraNo)
		{
			VisualStyles visualStyles = VisualStyles;
			try
			{
				Skin = ((RalraNo)EditorControl.Parent).Skin?.m_g(true) as SpreadSkin;
			}
			finally
			{
				VisualStyles = visualStyles;
			}
		}
		insideCellDoubleClick = false;
		searchText = string.Empty;
		if (value != null && valueColumnIndex < ActiveSheet.ColumnCount && displayColumnIndex < ActiveSheet.ColumnCount)
		{
			int foundRow = -1;
			int foundColumn = -1;
			// Looks up the value's text in the display column only, not in the value column,
			// across every row.
			Search(0, value.ToString(), false, true, false, false, true, false, false, true, 0, displayColumnIndex, ActiveSheet.RowCount - 1, displayColumnIndex, ref foundRow, ref foundColumn);
			if (foundRow != -1)
			{
				ActiveSheet.ActiveRowIndex = foundRow;
				ActiveSheet.SelectionModel.AddSelection(foundRow, -1, 1, -1);
				ShowCell(GetActiveRowViewportIndex(), GetActiveColumnViewportIndex(), foundRow, 0, VerticalPosition.Nearest, HorizontalPosition.Left);
				clickedRow = foundRow;
			}
			else
			{
				clickedRow = -1;
				ActiveSheet.ActiveRowIndex = -1;
				ActiveSheet.SelectionModel.ClearSelection();
			}
		}
		else
		{
			clickedRow = -1;
			ActiveSheet.ActiveRowIndex = -1;
			ActiveSheet.SelectionModel.ClearSelection();
		}
		// ActiveRowChanged is raised only when the chosen row actually changes, while ValueChanged
		// is never raised here.
		if (clickedRow != previousRow)
		{
			OnActiveRowChanged(EventArgs.Empty);
		}
	}

	public Control GetSubEditorControl()
	{
		return this;
	}

	public Size GetPreferredSize()
	{
		// The starting width is the editor width, which stays in place when widthLimit is -1.
		Size result = new Size(editorControl.Width, 0);
		int num = ((base.Sheets[0].RowCount < heightLimit) ? base.Sheets[0].RowCount : heightLimit);
		int defaultColumnHeaderRowHeight = ActiveSkin.DefaultColumnHeaderRowHeight;
		// Height is the header height plus 6, plus the first min(RowCount, heightLimit) rows. With
		// a 20px header, 20 rows of 20px each, heightLimit 8 and zoom 1, the height is 26 + 160 =
		// 186.
		result.Height = (base.Sheets[0].ColumnHeaderVisible ? ((int)(base.Sheets[0].m_gj(0, defaultColumnHeaderRowHeight) * ZoomFactor) + 6) : 6);
		for (int i = 0; i < num; i++)
		{
			result.Height += (int)(base.Sheets[0].Rows[i].Height * ZoomFactor);
		}
		int num2 = 0;
		for (int j = 0; j < base.Sheets[0].ColumnCount; j++)
		{
			num2 += (int)(base.Sheets[0].Columns[j].Width * ZoomFactor);
		}
		// Adds vertical scroll bar width to the content width when more rows exist than the list
		// shows.
		if ((Core < base.Sheets[0].RowCount && VerticalScrollBarPolicy == ScrollBarPolicy.AsNeeded) || VerticalScrollBarPolicy == ScrollBarPolicy.Always)
		{
			num2 += ((VerticalScrollBarWidth == -1) ? ((int)(ActiveSkin.xkh(SystemInformation.VerticalScrollBarWidth, ScaleFactor) * ZoomFactor)) : ((int)(VerticalScrollBarWidth * ZoomFactor)));
		}
		num2++;
		if (widthLimit == 0)
		{
			result.Width = num2 + 5;
		}
		else if (widthLimit > 0)
		{
			result.Width = widthLimit;
		}
		// Adds horizontal scroll bar height when the chosen width is narrower than the columns.
		if ((result.Width < num2 && HorizontalScrollBarPolicy == ScrollBarPolicy.AsNeeded) || HorizontalScrollBarPolicy == ScrollBarPolicy.Always)
		{
			result.Height += ((HorizontalScrollBarHeight == -1) ? ((int)(ActiveSkin.otu(SystemInformation.HorizontalScrollBarHeight, ScaleFactor, false) * ZoomFactor)) : ((int)(HorizontalScrollBarHeight * ZoomFactor)));
		}
		return result;
	}

	public Point GetLocation(Rectangle bounds)
	{
		Point result = default(Point);
		Rectangle rectangle = EditorControl.RectangleToScreen(EditorControl.ClientRectangle);
		// Y is left at -1, so vertical placement is decided by the caller.
		result.Y = -1;
		if (parentLocation == ListAlignment.AlignRightEdge)
		{
			// Right-edge alignment lines up the list's right edge with the editor's. With the
			// editor at x=100, width 200, a list 300 wide and an offset of 0, X is 0.
			result.X = rectangle.X - parentLeft + (rectangle.Width - Width);
		}
		else
		{
			result.X = rectangle.X + parentLeft;
		}
		return result;
	}

	public object EditorControl2
	{
		get
		{
			return DataSource;
		}
		set
		{
			// Re-resolving happens only on a real change, so names keep being looked up against
			// the current source.
			if (DataSource != value)
			{
				DataSource = value;
				UpdateValueColumn();
				UpdateDisplayColumn();
			}
		}
	}

	public string ComplexDataSource
	{
		get
		{
			return DataMember;
		}
		set
		{
			if (DataMember != value)
			{
				DataMember = value;
				UpdateValueColumn();
				UpdateDisplayColumn();
			}
		}
	}

	private void UpdateValueColumn()
	{
		if (EditorControl2 != null)
		{
			valueColumn = SyncCompatibleFeatures();
			// A name that cannot be found falls back to column 0 and drops the name, so later
			// lookups use the index.
			if (valueColumn == -1)
			{
				valueColumn = 0;
				valueColumnName = null;
			}
		}
	}

	private void UpdateDisplayColumn()
	{
		if (EditorControl2 != null)
		{
			displayColumn = GetDisplayColumnIndex();
			if (displayColumn == -1)
			{
				displayColumn = 0;
				displayColumnName = null;
			}
		}
	}
}
