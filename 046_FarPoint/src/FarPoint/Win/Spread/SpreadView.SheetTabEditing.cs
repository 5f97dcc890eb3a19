/*
 * Supports the spread view's pointer handling, sheet tab strip and in-place renaming of sheets.
 * One group of helpers hit-tests a pointer position against the edges of the current selection,
 * the corner handles and border band of a box, and the drag-fill indicator, scaling sizes by the
 * DPI factor. Other helpers build a cell's combined style and move the root workbook's active
 * viewport to the view under a point. Renaming runs through the shared FocusTarget text box:
 * ShowSheetNameEditor creates it over a tab and stores the sheet index in its Tag, and either
 * CommitSheetNameEdit (on lost focus) or OnSheetNameKeyDown applies the name and unhooks both
 * handlers. OnTabStripMouseDown adds a sheet when the extra tab past the last sheet is clicked,
 * and on right-click shows the menu that CreateTabContextMenu builds.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Rectangle = System.Drawing.Rectangle;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread.Controls;
using FarPoint.Win.Spread.Dialogs;
using FarPoint.Win.Spread.UndoRedo;

namespace FarPoint.Win.Spread
{
	public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
	{
		#region Helpers

		/// <summary>
		/// Tests whether the point lies on the edge of the newest selection range, or of the anchor
		/// cell when nothing is selected. A single-cell range is widened to its span first. A row
		/// or column of -1 means whole columns or whole rows, and is turned into 0 plus the full
		/// count before the test. For example, range (-1, 3, 0, 2) on a 100-row sheet becomes rows
		/// 0 to 99, columns 3 to 4.
		/// </summary>
		private bool IsSelectionEdgeHit(int x, int y, int row, int column, int left, int top, int width, int height)
		{
			SheetView sheet = GetSheetView();
			if (sheet == null)
			{ return false; }

			FarPoint.Win.Spread.Model.ISheetSelectionModel selection = sheet.SelectionModel;
			int rowCount = sheet.RowCount;
			int columnCount = sheet.ColumnCount;
			int selRow, selColumn, selRowCount, selColumnCount;
			Model.CellRange range;
			if (selection.Count > 0)
			{ range = selection[selection.Count - 1]; }
			else
			{ range = new Model.CellRange(selection.AnchorRow, selection.AnchorColumn, 1, 1); }

			// Spans are not looked up when rows or columns are mapped
			bool mapped = sheet.Models.IsAnyRowViewIndexSet() || sheet.Models.IsAnyColumnViewIndexSet();
			if (!mapped && range.RowCount == 1 && range.ColumnCount == 1)
			{
				Model.CellRange span = sheet.SpanModel.Find(range.Row, range.Column);
				// The span replaces the range only when it fully contains it, so a single cell
				// inside a merge takes the merge's bounds.
				if (span != null && span.Contains(range))
				{ range = span; }
			}

			selRow = range.Row;
			selColumn = range.Column;
			selRowCount = range.RowCount;
			selColumnCount = range.ColumnCount;
			if (selRow == -1)
			{ selRow = 0; selRowCount = rowCount; }
			if (selColumn == -1)
			{ selColumn = 0; selColumnCount = columnCount; }
			return IsHitOnRangeEdge(sheet, x, y, row, column, left, top, width, height, new Model.CellRange(selRow, selColumn, selRowCount, selColumnCount));
		}

		/// <summary>
		/// The cell at (row, column) spans left, top, width and height in pixels. A hit is a point
		/// inside a 3-pixel band along a side of that cell, where that side is also the matching
		/// side of the range. For example, with left=100 and x=101, the cell's leading column must
		/// equal the range's first column. Returns false for a null sheet or range, for a range
		/// whose row and column are both -1, and for grouped data.
		/// </summary>
		private bool IsHitOnRangeEdge(SheetView sheet, int x, int y, int row, int column, int left, int top, int width, int height, Model.CellRange range)
		{
			if (sheet == null || range == null)
			{ return false; }
			if ((range.Row == -1) && (range.Column == -1))
			{ return false; }

			Model.IGroupSupport groupSupport = sheet.Models.Data as Model.IGroupSupport;
			if (groupSupport != null)
			{ return false; }

			if (range.Row <= row && row < range.Row + range.RowCount && range.Column <= column && column < range.Column + range.ColumnCount)
			{
				Model.CellRange cell = new Model.CellRange(row, column, 1, 1);
				// Merged cells are ignored when rows or columns are mapped
				bool mapped = sheet.Models.IsAnyRowViewIndexSet() || sheet.Models.IsAnyColumnViewIndexSet();
				// When no mapping is set, a merged cell uses the span's bounds, so its inner sides
				// never count as range edges.
				if (!mapped)
				{
					Model.CellRange span = sheet.SpanModel.Find(cell.Row, cell.Column);
					if (span != null)
					{ cell = span; }
				}
				// In right-to-left layout the visual left side is the range's last column. So the
				// first and last columns, and the Column and Column2 sides of the cell, trade
				// places.
				bool rightToLeft = IsRightToLeftLayout();
				int firstColumn = rightToLeft ? range.Column + range.ColumnCount - 1 : range.Column;
				int lastColumn = rightToLeft ? range.Column : range.Column + range.ColumnCount - 1;
				if (x < left + 3)
				{
					if ((rightToLeft ? cell.Column2 : cell.Column) == firstColumn)
					{ return true; }
				}
				if (((left + width) - 3) <= x)
				{
					if ((rightToLeft ? cell.Column : cell.Column2) == lastColumn)
					{ return true; }
				}
				if (y < top + 3 && cell.Row == range.Row)
				{ return true; }
				if (((top + height) - 3) <= y && cell.Row2 == range.Row2)
				{ return true; }
			}
			return false;
		}

		/// <summary>
		/// Direction values -1, 0 and 1 choose which frozen boundary is checked. The method returns
		/// true only when the row or column right at that boundary has zero height or width. For
		/// example, with FrozenRowCount=2, rowDirection=0 and checkTop set, row 2 of height 0
		/// returns true. With 10 rows and 1 frozen trailing row, rowDirection=1 and checkTop test
		/// row 9.
		/// </summary>
		private bool IsAdjacentRowOrColumnHidden(SheetView sheet, int rowDirection, int columnDirection, int row, int column, bool checkLeft, bool checkTop, bool checkRight, bool checkBottom)
		{
			if (checkTop)
			{
				if (rowDirection == 0)
				{
					if (sheet.FrozenRowCount == row && sheet.GetRowHeight(row) == 0)
					{ return true; }
				}
				else if (rowDirection == 1 && ((sheet.RowCount - sheet.FrozenTrailingRowCount) == row && sheet.GetRowHeight(row) == 0))
				{ return true; }
			}
			if (checkBottom)
			{
				if (rowDirection == -1)
				{
					if (((sheet.FrozenRowCount - 1) == row && sheet.GetRowHeight(row) == 0))
					{ return true; }
				}
				else
				{
					// For bottom and right, direction 0 checks the last row or column before the
					// trailing frozen area, and direction -1 checks the last leading frozen one.
					if (rowDirection == 0 && (((sheet.RowCount - sheet.FrozenTrailingRowCount) - 1) == row && sheet.GetRowHeight(row) == 0))
					{ return true; }
				}
			}
			if (checkLeft)
			{
				if (columnDirection == 0)
				{
					if (sheet.FrozenColumnCount == column && sheet.GetColumnWidth(column) == 0)
					{ return true; }
				}
				else if (columnDirection == 1 && ((sheet.ColumnCount - sheet.FrozenTrailingColumnCount) == column && sheet.GetColumnWidth(column) == 0))
				{ return true; }
			}
			if (checkRight)
			{
				if (columnDirection == -1)
				{
					if (((sheet.FrozenColumnCount - 1) == column && sheet.GetColumnWidth(column) == 0))
					{ return true; }
				}
				else
				{
					if (columnDirection == 0 && (((sheet.ColumnCount - sheet.FrozenTrailingColumnCount) - 1) == column && sheet.GetColumnWidth(column) == 0))
					{ return true; }
				}
			}
			return false;
		}

		/// <summary>
		/// Sorts a point into one of the ChartHitKind values for the box at left/top/width/height.
		/// The four corner handles are tested first, then a 4-pixel band just inside the border.
		/// Any other point, and any handle or band whose side is disabled or borders a hidden
		/// frozen row or column, returns ChartHitKind.Header.
		/// </summary>
		private ChartHitKind GetSheetDragZone(int x, int y, int rowDirection, int columnDirection, int row, int column, int left, int top, int width, int height, bool checkLeft, bool checkTop, bool checkRight, bool checkBottom)
		{
			SheetView sheet = GetSheetView();
			// Width and height are reduced by 1 so that Right and Bottom land on the last pixel of
			// the box.
			Rectangle bounds = new Rectangle(left, top, width - 1, height - 1);
			Rectangle inner = bounds;
			inner.Inflate(-4, -4);
			float scale = DPIUtils.ScaleFactor;
			// The handle side is 6 pixels scaled and rounded up: at scale 1.5 it is 9 and halfSize
			// is 5, so each handle is centred on its corner.
			int handleSize = (int)Math.Ceiling((6f * scale));
			int halfSize = (int)Math.Ceiling(handleSize / 2.0);
			if (IsTouchStatus)
				handleSize = 16;
			bool rightToLeft = IsRightToLeftLayout();
			Rectangle topLeft = new Rectangle(bounds.Left - halfSize, bounds.Top - halfSize, handleSize, handleSize);
			Rectangle topRight = new Rectangle(bounds.Right - halfSize, bounds.Top - halfSize, handleSize, handleSize);
			if (IsTouchStatus)
			{
				topLeft = new Rectangle(bounds.Left, bounds.Top, 1, 1);
				topLeft.Inflate(handleSize, handleSize);
				topRight = new Rectangle(bounds.Right, bounds.Top, 1, 1);
				topRight.Inflate(handleSize, handleSize);
			}
			// The handles are swapped in right-to-left layout so that topLeft always stands for
			// the leading corner.
			if (rightToLeft)
			{
				Rectangle swap = topLeft;
				topLeft = topRight;
				topRight = swap;
			}
			if (topLeft.Contains(x, y))
			{

				// A corner counts only if at least one of its two sides is enabled and neither
				// enabled side borders a hidden frozen row or column.
				if ((!checkLeft && !checkTop) || IsAdjacentRowOrColumnHidden(sheet, rowDirection, columnDirection, row, column, checkLeft, checkTop, false, false))
				{ return ChartHitKind.Header; }

				if (rightToLeft == false)
				{ return ChartHitKind.Body; }
				else
				{ return ChartHitKind.Corner; }

			}
			if (topRight.Contains(x, y))
			{
				if ((!checkRight && !checkTop) || IsAdjacentRowOrColumnHidden(sheet, rowDirection, columnDirection, row, column, false, checkTop, checkRight, false))
				{ return ChartHitKind.Header; }

				if (rightToLeft == false)
				{ return ChartHitKind.Corner; }
				else
				{ return ChartHitKind.Body; }
			}

			// The bottom handles are built only after the top handles miss, and follow the same
			// size and swap rules.
			Rectangle bottomLeft = new Rectangle(bounds.Left - halfSize, bounds.Bottom - halfSize, handleSize, handleSize);
			Rectangle bottomRight = new Rectangle(bounds.Right - halfSize, bounds.Bottom - halfSize, handleSize, handleSize);
			if (IsTouchStatus)
			{
				bottomLeft = new Rectangle(bounds.Left, bounds.Bottom, 1, 1);
				bottomLeft.Inflate(handleSize, handleSize);
				bottomRight = new Rectangle(bounds.Right, bounds.Bottom, 1, 1);
				bottomRight.Inflate(handleSize, handleSize);
			}
			if (rightToLeft)
			{
				Rectangle swap = bottomLeft;
				bottomLeft = bottomRight;
				bottomRight = swap;
			}
			if (bottomLeft.Contains(x, y))
			{

				if ((!checkLeft && !checkBottom) || IsAdjacentRowOrColumnHidden(sheet, rowDirection, columnDirection, row, column, checkLeft, false, false, checkBottom))
				{ return ChartHitKind.Header; }

				if (rightToLeft == false)
				{ return ChartHitKind.Footer; }
				else
				{ return ChartHitKind.Border; }
			}
			if (bottomRight.Contains(x, y))
			{
				if ((!checkRight && !checkBottom) || IsAdjacentRowOrColumnHidden(sheet, rowDirection, columnDirection, row, column, false, false, checkRight, checkBottom))
				{ return ChartHitKind.Header; }
				if (!rightToLeft)
				{ return ChartHitKind.Border; }
				return ChartHitKind.Footer;
			}

			if (bounds.Contains(x, y) && !inner.Contains(x, y))
			{
				// In the border band, each requested side stays set only if the point is actually
				// in that side's part of the band. The left and right tests are mirrored for
				// right-to-left layout.
				checkLeft &= rightToLeft ? (x >= inner.Right) : (x <= inner.Left);
				checkTop &= (y <= inner.Top);
				checkRight &= rightToLeft ? (x <= inner.Left) : (x >= inner.Right);
				checkBottom &= y >= inner.Bottom;
				if ((!(checkLeft || checkTop || checkRight || checkBottom)) || IsAdjacentRowOrColumnHidden(sheet, rowDirection, columnDirection, row, column, checkLeft, checkTop, checkRight, checkBottom))
				{ return ChartHitKind.Header; }
				else
				{ return ChartHitKind.Scrollbar; }
			}

			return ChartHitKind.Header;
		}

		/// <summary>
		/// Returns false while a modeless form is showing, when no sheet exists, or when the data
		/// model supports grouping. Otherwise it tests the square indicator centred on (left, top).
		/// </summary>
		private bool IsDragFillIndicatorHit(int left, int top, int x, int y)
		{
			if (IsModelessFormShowing)
			{ return false; }

			SheetView sheet = GetSheetView();
			if (sheet == null)
			{ return false; }

			Model.IGroupSupport groupSupport = sheet.Models.Data as Model.IGroupSupport;
			if (groupSupport != null)
			{ return false; }

			Rectangle indicator = GetDragIndicatorBounds(left, top);
			return !indicator.IsEmpty && indicator.Contains(x, y);
		}
		/// <summary>
		/// Gets a rectangle around a point. 
		/// </summary>
		/// <param name="x">The x-coordinate of the point at the center of the rectangle.</param>
		/// <param name="y">The y-coordinate of the point at the center of the rectangle.</param>
		internal Rectangle GetDragIndicatorBounds(int x, int y)
		{
			int size = GetDragIndicatorSize();
			int half = size / 2;
			return new Rectangle(x - half, y - half, size, size);
		}
		/// <summary>
		/// At scale 1 the size is 5. Otherwise it is 4 times the scale, rounded half away from
		/// zero, but never below 5: scale 1.25 gives 5, 1.5 gives 6, and 2 gives 8.
		/// </summary>
		internal static int GetDragIndicatorSize()
		{
			float scale = DPIUtils.ScaleFactor;
			if (scale == 1f)
				return 5;
			else
			{
				int size = (int)Math.Round((4 * scale), MidpointRounding.AwayFromZero);
				return Math.Max(size, 5);
			}
		}

		private bool IsDragSuppressed(int a, int b, int c, int d, int e, int f, int g, int h)
		{
			return false;
		}
		#endregion
		#region RestoreFocusToSpread

		/// <summary>
		/// Focus is taken back only when the form already holds focus, so focus is never pulled
		/// from another window.
		/// </summary>
		private void RestoreFocusToSpread()
		{
			Form form = spreadControl.FindForm();
			if (form != null && form.ContainsFocus)
			{ spreadControl.Focus(); }
		}
		#endregion

		#region GetSheetCellStyle 
		/// <summary>
		/// This method retrieves cell style info.
		/// </summary>
		static private StyleInfo GetSheetCellStyle(SheetView sheet, int row, int column)
		{
			// The composite style takes the model row and column for the base style, but the view
			// row modulo AltRowCount for the alternating-row index.
			StyleInfo style = new StyleInfo();
			int modelRow = sheet.GetModelRowFromViewRow(row);
			int modelColumn = sheet.GetModelColumnFromViewColumn(column);
			sheet.StyleModel.GetCompositeInfo(modelRow, modelColumn, (row % sheet.StyleModel.AltRowCount), style);

			// A matching conditional format is read using the cell's current value and is merged
			// over the composite style.
			if (sheet.StyleModel is IConditionalFormatSupport)
			{
				IConditionalFormatSupport conditionalFormat = sheet.StyleModel as IConditionalFormatSupport;
				object value = sheet.GetValue(row, column);
				NamedStyle namedStyle = conditionalFormat.GetValidConditionalFormat(modelRow, modelColumn, value, sheet.DataModel);
				if (namedStyle != null)
				{ style.Merge(namedStyle, true); }
			}

			// Only when no renderer, formatter or editor came from the styles, the cell takes the
			// cell type of the table column it sits in. This applies only to flattened-style
			// workbooks and only to rows inside the table's data rows.
			if (style.Renderer == null && style.Formatter == null && style.Editor == null)
			{
				GrapeCity.Spreadsheet.Worksheet worksheet = sheet.Worksheet;
				if (worksheet.Workbook.Styles.IsFlattenStyles)
				{
					// Use the cell type of the table column that holds the cell
					GrapeCity.Spreadsheet.Table table = worksheet.Tables.Find(modelRow, modelColumn);
					if (table != null && modelRow >= table.DataRow && modelRow <= table.DataRow2)
					{
						// The table column is indexed by its offset from the table's first column.
						GrapeCity.Spreadsheet.ICellType tableCellType = table[modelColumn - table.Range.Column].CellType;
						FarPoint.Win.Spread.CellType.ICellType cellType = tableCellType as FarPoint.Win.Spread.CellType.ICellType;
						if (cellType != null)
						{ style.CellType = cellType; }
					}
				}
			}
			return style;
		}
		#endregion
		#region OnChildChangeUndoComplete

		/// <summary>
		/// Records the finished action in the undo manager when undo is allowed, then unhooks
		/// itself so that each action is handled only once.
		/// </summary>
		private void OnChildChangeUndoComplete(object sender, EventArgs e)
		{
			ChildChangeUndoAction action = sender as ChildChangeUndoAction;
			if (AllowUndoInternal && action != null)
			{ UndoManager.PerformUndoAction(action); }

			if (action != null)
			{ action.UIChangeComplete -= new EventHandler(OnChildChangeUndoComplete); }
		}

		#endregion

		#region ActivateSheetAt

		/// <summary>
		/// Makes the view under the point the root workbook's active view. If cell editing or
		/// filter-bar editing in the old view cannot be stopped, nothing changes. The old view's
		/// selection is cleared and its active cell repainted. Sheet tab editing is then attempted
		/// only for a body cell, and only if the control already had focus, contained focus, or
		/// allowRowResize is set.
		/// </summary>
		internal void ActivateSheetAt(System.Drawing.Point point)
		{
			SpreadView view = FindSpreadViewAt(point.X, point.Y);
			SpreadView root = GetRootWorkbook();
			if (view != null && view != root.activeSpreadView)
			{
				if (root.activeSpreadView != null)
				{
					if (!root.activeSpreadView.StopCellEditing())
						return;
					if (!root.activeSpreadView.StopFilterBarEditing())
						return;
					SheetView sheet = root.activeSpreadView.GetSheetView();
					if (sheet != null)
					{
						sheet.SelectionModel.ClearSelection();
						root.activeSpreadView.InvalidateCellRange(sheet.ActiveRowIndex, sheet.ActiveColumnIndex, 1, 1, true);
					}
				}
				root.activeSpreadView = view;
			}

			GridLayout2 layout = GetViewportLayout(true);
			bool canEdit = true;
			if (!spreadControl.Focused)
			{
				canEdit = allowRowResize || spreadControl.ContainsFocus;
				spreadControl.Focus();
			}

			if (canEdit && layout.ContainsBodyCell(point.X, point.Y))
				BeginSheetTabEditAt(point);
		}

		#endregion

		#region BeginSheetTabEditAt

		/// <summary>
		/// The double-click event runs first. The name editor opens only when no handler returns
		/// true and the tab clicked is the active sheet. The editor is told that editing is already
		/// stopped, because it was stopped just above.
		/// </summary>
		internal void BeginSheetTabEditAt(System.Drawing.Point point)
		{
			if (spreadControl != null)
			{
				if (!StopCellEditing())
					return;
				if (!StopFilterBarEditing())
					return;
				TabLayoutMap layout = GetDrawingLayer();
				TabLayoutBounds tab = layout.FindBarRing(point.X, point.Y);
				if (tab != null)
				{
					if (!Owner.RaiseSheetTabDoubleClick(tab.SheetIndex))
					{
						if (ActiveSheetIndex == tab.SheetIndex)
						{
							ShowSheetNameEditor(tab, true);
						}
					}
				}
			}
		}

		#endregion

		#region EditSheetNameByName

		/// <summary>
		/// Opens the name editor for the named sheet, but only if the sheet is found and shown.
		/// Nothing happens otherwise.
		/// </summary>
		internal void EditSheetNameByName(string sheetName)
		{
			SheetView sheet = Sheets.Find(sheetName);
			if (sheet != null)
			{
				if (IsSheetShown(sheet))
				{
					TabLayoutMap layout = GetDrawingLayer();
					TabLayoutBounds tab = layout.FindBarRing(Sheets.IndexOf(sheet));
					if (tab != null)
					{ ShowSheetNameEditor(tab, false); }
				}
			}
		}

		#endregion

		#region ShowSheetNameEditor

		/// <summary>
		/// The editor opens only when the tab strip is editable or the design behavior is on. A
		/// protected workbook structure shows a message instead. If editingStopped is false, cell
		/// and filter-bar editing must stop first.
		/// </summary>
		private void ShowSheetNameEditor(TabLayoutBounds tab, bool editingStopped)
		{
			if (spreadControl == null)
			{ return; }

			if (spreadControl.IsTabStripEditable() || spreadControl.IsDesignBehaviorEnabled)
			{
				if (!spreadControl.IsProtectedStructure)
				{
					if (editingStopped || (spreadControl != null && StopCellEditing() && StopFilterBarEditing()))
					{
						// Any earlier editor is disposed, so at most one FocusTarget box exists at
						// a time.
						if (FocusTarget != null)
						{ FocusTarget.Dispose(); }

						FocusTarget = new DialogKeyTextBox();
						// The box is inset 1 pixel on each side of the tab, so the tab's outline
						// stays visible around it.
						Rectangle bounds = new Rectangle(tab.X + 1, tab.Y + 1, tab.Width - 2, tab.Height - 2);
						FocusTarget.AutoSize = false;
						FocusTarget.Bounds = bounds;
						FocusTarget.BorderStyle = BorderStyle.FixedSingle;
						FocusTarget.Parent = Owner;
						FocusTarget.Text = Owner.Sheets[tab.SheetIndex].SheetName;
						// The sheet index stored in Tag is what the commit handlers later use to
						// choose the sheet to rename.
						FocusTarget.Tag = tab.SheetIndex;
						FocusTarget.SelectAll();
						FocusTarget.Visible = true;
						FocusTarget.PreviewKeyDown += new PreviewKeyDownEventHandler(OnSheetNameKeyDown);
						FocusTarget.LostFocus += new System.EventHandler(CommitSheetNameEdit);
						FocusTarget.Focus();
					}
				}
				else
				{ MessageBox.Show(SpreadResources.ResourceStrings2.GetString("RalraNo.ProtectedStructure"), Owner.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1); }
			}
		}

		#endregion

		#region CommitSheetNameEdit

		/// <summary>
		/// An empty name is ignored and the box just closes. When undo is on, the rename goes
		/// through SheetRenameUndoAction. When it is off, the name is set directly, and any
		/// exception, such as one from a rejected name, is reported through RaiseErrorWithDefaults
		/// instead of being thrown.
		/// </summary>
		private void CommitSheetNameEdit(object sender, EventArgs e)
		{
			if (FocusTarget.Text != null && FocusTarget.Text.Length != 0)
			{
				if (AllowUndoInternal)
				{ UndoManager.PerformUndoAction(new SheetRenameUndoAction(sheetViews[(int)FocusTarget.Tag], FocusTarget.Text)); }
				else if (Owner != null)
				{
					try
					{ Owner.Sheets[(int)FocusTarget.Tag].SheetName = FocusTarget.Text; }
					catch (Exception ex)
					{ Owner.RaiseErrorWithDefaults(this, false, default(EditError), -1, -1, ex.Message, ex, false); }
				}
			}

			// Both handlers are removed before the box is hidden, so hiding the box cannot run
			// this commit a second time.
			FocusTarget.PreviewKeyDown -= new PreviewKeyDownEventHandler(OnSheetNameKeyDown);
			FocusTarget.LostFocus -= new EventHandler(CommitSheetNameEdit);
			FocusTarget.Hide();
		}

		#endregion

		#region OnSheetNameKeyDown

		private void OnSheetNameKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			// Either of the two key codes closes the editor. Only the first one also commits a
			// non-empty name, using the same rename path as CommitSheetNameEdit.
			if (e.KeyCode == (Keys)SortUnsortedImageDisabled || e.KeyCode == (Keys)EnhancedSortDescendingDisabled)
			{
				if (e.KeyCode == (Keys)SortUnsortedImageDisabled && FocusTarget.Text != null && FocusTarget.Text.Length != 0)
				{
					if (AllowUndoInternal)
					{ UndoManager.PerformUndoAction(new SheetRenameUndoAction(sheetViews[(int)FocusTarget.Tag], FocusTarget.Text)); }
					else if (Owner != null)
					{
						try
						{ Owner.Sheets[(int)FocusTarget.Tag].SheetName = FocusTarget.Text; }
						catch (Exception ex)
						{ Owner.RaiseErrorWithDefaults(this, false, default(EditError), -1, -1, ex.Message, ex, false); }
					}
				}
				FocusTarget.PreviewKeyDown -= new PreviewKeyDownEventHandler(OnSheetNameKeyDown);
				FocusTarget.LostFocus -= new EventHandler(CommitSheetNameEdit);
				FocusTarget.Hide();
				// After the editor closes, focus goes back to the control, and cell editing
				// restarts when permanent edit mode is on.
				spreadControl.Focus();
				if (EditModePermanentInternal)
				{ StartCellEditing(null, CanEditFormulaAtActiveCell()); }
			}
		}

		#endregion

		#region OnTabStripMouseDown

		internal void OnTabStripMouseDown(MouseEventArgs e)
		{
			TabLayoutMap layout = GetDrawingLayer();
			TabLayoutBounds tab = layout.FindBarRing(e.X, e.Y);
			if (tab != null)
			{
				RalraNo spread = spreadControl;
				// When adding sheets is allowed, the tab whose index equals the sheet count is the
				// extra tab after the last sheet. A left click on it adds a sheet, but only when
				// no editing, structure protection or modeless form is active.
				if (canAddSheet && tab.SheetIndex == sheetViews.Count)
				{
					// Add a new sheet
					if (e.Button == MouseButtons.Left && !EditMode && !FilterBarEditMode && !spread.IsProtectedStructure && !IsModelessFormShowing)
					{
						// The formula-editor flag is cleared while the control takes focus and is
						// set again right after.
						spread.IsFormulaEditorFocused = false;
						spread.Focus();
						spread.IsFormulaEditorFocused = true;

						// Every existing sheet's tab is unselected first, so that only the new
						// sheet ends up selected once it is made active.
						int index = 0;
						for (int count = sheetViews.Count; index < count; index++)
						{
							SheetView sheet = (SheetView)sheetViews[index];
							sheet.Worksheet.View.TabSelected = false;
						}
						SheetView newSheet = spread.CreateSheetView(spread.NamedStyles);
						newSheet.renameEnabled = true;
						sheetViews.Add(newSheet);
						newSheet.ApplyLegacyBehaviors(spread.LegacyBehaviors, true);
						spread.RaiseSheetTabClick(-1);
						ActiveSheetIndex = tab.SheetIndex;
						if (spread.AnnotationHandler.IsActive)
						{ spread.AnnotationHandler.Update(true); }

						spread.RefreshState(GrapeCity.Spreadsheet.UI.StateType.Worksheet);
					}
				}
				else if (e.Button == MouseButtons.Right && !IsModelessFormShowing && (tab.SheetIndex < sheetViews.Count))
				{
					ContextMenuStrip menu = (spread.IsTabStripEditable() && CanShowTabContextMenu() == true) ?
						CreateTabContextMenu() : null;
					ContextMenuType menuType = ContextMenuType.TabStrip;

					if (spread.HasBeforeRightClickHandlers())
					{
						BeforeRightClickEventArgs args = spread.RaiseBeforeRightClick(tab, e, menu, menuType);
						if (args != null && args.Cancel)
						{ return; }
						menu = args.ContextMenuStrip as ContextMenuStrip;
					}

					if (menu == null && spreadControl != null)
					{
						SpreadContextMenuStrip spreadMenu = spreadControl.ContextMenuStrip as SpreadContextMenuStrip;
						if (spreadMenu != null)
						{
							spreadMenu.GenerateMenuItems(spreadControl, menuType, false);
							menu = spreadMenu;
						}
					}

					// An empty menu is not shown. Cell editing must stop before any menu appears.
					if (menu != null && menu.Items.Count > 0)
					{
						if (EditMode && !StopCellEditing())
						{ return; }

						ShowContextMenuAt(menu, e);
					}
				}
			}
		}

		/// <summary>
		/// Outside edit mode the menu is always allowed. In edit mode it is allowed only when there
		/// is no formula editor or it has nothing to undo.
		/// </summary>
		private bool CanShowTabContextMenu()
		{
			if (EditMode)
			{
				IFormulaEditor2 editor = FormulaEditor;
				return (editor == null || editor.CanUndo == false);
			}
			return true;
		}
		#endregion

		#region CreateTabContextMenu

		/// <summary>
		/// Each item's name is the key OnMenuItemClicked acts on. When the workbook is protected,
		/// most items are disabled, but protect or unprotect and sheet selection stay enabled.
		/// </summary>
		internal ContextMenuStrip CreateTabContextMenu()
		{
			ContextMenuStrip menu = BuiltInDialogs.GetContextMenuStrip(spreadControl, ContextMenuType.General);
			GrapeCity.Spreadsheet.Workbook workbook = spreadControl.Workbook;
			bool isRestricted = (workbook.Protection != GrapeCity.Spreadsheet.ProtectionMode.None);

			float scale = DPIUtils.ScaleFactor;
			int iconSize = (int)(16f * scale);
			Assembly assembly = typeof(FarPoint.Win.Spread.Chart.SpreadChartContextMenuStrip).Assembly;

			// Insert is offered only for flattened-style workbooks that do not use the shape
			// engine.
			if (workbook.Styles.IsFlattenStyles && workbook.CompatibleFeatures.ShapeEngine == false)
			{
				menu.Items.Add(new DropDownMenuItemEx(
					SpreadResources.ResourceStrings2.GetString("RalraNo.TabStripContextMenu.Insert"), null, null, "Insert")
				{ Enabled = !isRestricted });
			}

			Bitmap icon = DPIUtils.GetIcon(assembly,
				"FarPoint.Win.Spread.SpreadResources.Dialogs.TabStripContextMenu.DeleteSheet.ico",
				iconSize).ToBitmap();
			ToolStripMenuItem protectItem, tabColorItem;
			menu.Items.Add(new DropDownMenuItemEx(SpreadResources.ResourceStrings2.GetString("RalraNo.TabStripContextMenu.Delete"), icon, null, "Delete")
			{ Enabled = !isRestricted });

			if (spreadControl.IsTabStripEditable() || spreadControl.IsDesignBehaviorEnabled)
			{
				menu.Items.Add(new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("RalraNo.TabStripContextMenu.Rename"), null, null, "Rename")
				{ Enabled = !isRestricted });
			}

			menu.Items.Add(new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("RalraNo.TabStripContextMenu.MoveOrCopy"), null, null, "MoveOrCopy")
			{ Enabled = !isRestricted });

			icon = DPIUtils.GetIcon(assembly,
				"FarPoint.Win.Spread.SpreadResources.Dialogs.TabStripContextMenu.WorksheetProtect.ico",
				iconSize).ToBitmap();
			// The protect item's caption follows the active sheet's protection, but both captions
			// share the name "ProtectSheet". The item is disabled when more than one sheet is
			// selected.
			if (workbook.ActiveSheet.ProtectionMode == GrapeCity.Spreadsheet.ProtectionMode.None)
			{ protectItem = new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("RalraNo.TabStripContextMenu.ProtectSheet"), icon, null, "ProtectSheet"); }
			else
			{ protectItem = new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("RalraNo.TabStripContextMenu.UnprotectSheet"), icon, null, "ProtectSheet"); }

			menu.Items.Add(protectItem);
			if (workbook.SelectedSheets.Count > 1)
			{ protectItem.Enabled = false; }

			tabColorItem = new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("RalraNo.TabStripContextMenu.TabColor"), null, null, "TabColor")
			{ Enabled = !isRestricted };
			// The tab-color submenu is filled with theme and standard color items. A chosen color
			// runs OnTabColorSelected. Its other clicks, such as "NoFill", go to
			// OnMenuItemClicked.
			ContextMenuStrip colorMenu = BuiltInDialogs.GetContextMenuStrip(spreadControl, ContextMenuType.General);
			colorMenu.ShowImageMargin = false;
			tabColorItem.DropDown = colorMenu;
			colorMenu.ItemClicked += new ToolStripItemClickedEventHandler(OnMenuItemClicked);
			MultilingualResourcesManager resources = new MultilingualResourcesManager(typeof(FormatCells));
			ColorSetSelector selector = FarPoint.Win.Spread.Controls.ColorPicker.CreateColorSetSelector(tabColorItem.DropDownItems,
						workbook, new Font(tabColorItem.Font, FontStyle.Bold),
						resources.GetString("ColorPickerControl.ThemeColor"),
						resources.GetString("ColorPickerControl.StandardColor"), false);
			selector.ColorSelected += new QueryValueHandler(OnTabColorSelected);
			colorMenu.Items.Add("-");
			ToolStripItem noFillItem = colorMenu.Items.Add(resources.GetString("ColorPicker.NoColor"));
			noFillItem.TextAlign = this.spreadControl.RightToLeft == RightToLeft.Yes ? ContentAlignment.MiddleRight : ContentAlignment.MiddleLeft;
			noFillItem.Name = "NoFill";
			SpreadMenuRenderer.ApplyItemPadding(noFillItem);
			noFillItem.Paint += FarPoint.Win.Spread.Controls.ColorPicker.PaintNoFillIndicator;
			FarPoint.Win.Spread.Controls.ColorPicker.CreateMoreFillColorItems(tabColorItem.DropDownItems, true,
				resources.GetString("ColorPickerControl.MoreColor"), false);
			menu.Items.Add(tabColorItem);
			menu.Items.Add(new System.Windows.Forms.ToolStripSeparator());

			// Hide and Unhide appear only when hidden sheets are not shown anyway. Unhide is
			// enabled only if at least one worksheet is hidden.
			if (ShowHiddenSheets == false)
			{
				menu.Items.Add(new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("RalraNo.TabStripContextMenu.Hide"), null, null, "Hide")
				{ Enabled = !isRestricted });
				bool hasHiddenSheet = false;
				foreach (GrapeCity.Spreadsheet.IWorksheet worksheet in Owner.AsWorkbook().Worksheets)
				{
					if (worksheet.Visible == GrapeCity.Spreadsheet.SheetVisibility.Hidden)
					{
						hasHiddenSheet = true;
						break;
					}
				}

				menu.Items.Add(new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("RalraNo.TabStripContextMenu.Unhide"), null, null, "Unhide")
				{ Enabled = hasHiddenSheet && !isRestricted });
				menu.Items.Add(new ToolStripSeparator());
			}

			menu.Items.Add(new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("RalraNo.TabStripContextMenu.SelectAllSheets"), null, null, "SelectAllSheets"));
			// Ungroup is added only when more than one sheet is selected.
			if (Owner.Workbook.SelectedSheets.Count > 1)
			{ menu.Items.Add(new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("RalraNo.TabStripContextMenu.UngroupSheets"), null, null, "UngroupSheets")); }
			menu.Opening += this.OnContextMenuOpening;
			menu.ItemClicked += new ToolStripItemClickedEventHandler(OnMenuItemClicked);

			return menu;
		}

		/// <summary>
		/// The chosen color is applied to every selected sheet through one command in the undo
		/// manager, so a single undo reverts it.
		/// </summary>
		private void OnTabColorSelected(object sender, QueryValueEventArgs e)
		{
			RalraNo spread = spreadControl;
			spread.UndoManager.Execute(new GrapeCity.Spreadsheet.Commands.SheetActionsCommand(
				spread.Workbook.SelectedSheets, (GrapeCity.Spreadsheet.Color)e.Result));
		}
		#endregion

		/// <summary>
		/// Counts the sheets whose visibility equals SheetVisibility.Visible, and returns 0 for a
		/// workbook with no sheets.
		/// </summary>
		internal int CountHiddenSheets(GrapeCity.Spreadsheet.Workbook workbook)
		{
			int count = 0;
			foreach (GrapeCity.Spreadsheet.IWorksheet sheet in workbook.Sheets)
			{
				if (sheet.Visible == GrapeCity.Spreadsheet.SheetVisibility.Visible)
				{ count++; }
			}
			return count;
		}
	}
}
