/*
 * Handles mouse presses on the row header of a spreadsheet view and maintains the tree of parent
 * and child views that opens when a hierarchical row is expanded. A left press on the header
 * resolves, in order, to a row resize, an auto-fit or a click. A click then raises click events,
 * tests the expand/collapse button, and either toggles the row or updates the selection and the
 * anchor fields. Expanding or collapsing creates child views or removes their scroll bars. Only
 * the root view stores which view in the tree is active, and that is read through GetRootWorkbook.
 * In touch mode, the row and column hit-range helpers redirect a resize hit to the nearest row or
 * column that can actually be resized, and they cache the pane index for later span lookups.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
	public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
	{
		//
		// bool HitTestRowHeaderButton(int x, int y, CellSpanInfo span, BandRange row, ColumnSegment column, GridLine verticalLine, GridLine horizontalLine)
		//
		// Returns true if the point is located over the expand/collapse button of the parent row.  
		// When making the determination whether the point is over the expand/collapse button  some 
		// sophisticated logic is used based on the Row's RowHeader.Renderer type.
		// 
		// Parameters:
		//      x              - current mouse x position
		//      y              - current mouse y position
		//      span           - Range of cur cell possibly having a span
		//      row            - Horizontal grid-line row,
		//      column         - Vertical grid-line column,
		//      verticalLine   - Vertical grid-line
		//      horizontalLine - Horizontal grid-line
		// 
		//--
		private bool HitTestRowHeaderButton(int x, int y, CellSpanInfo span, BandRange row, ColumnSegment column, GridLine verticalLine, GridLine horizontalLine)
		{
			SheetView sheet = GetSheetView();
			int viewRow = row.Origin;
			int viewColumn = column.Index;
			// The first test needs a sheet with child relations, an expandable row, and no row
			// spans in either the cell span model or the row-header span model. If the header
			// renderer is not a ColumnHeaderRenderer, this result is returned unchanged, so any
			// point over the header cell counts as the button.
			bool hit = sheet.ChildRelationCount > 0 && sheet.GetRowExpandable(viewRow) && CheckNoRowSpans(sheet.SpanModel, 0, 0, sheet.RowCount, sheet.ColumnCount, false) && CheckNoRowSpans(sheet.RowHeaderSpanModel, 0, 0, sheet.RowCount, sheet.RowHeaderColumnCount, false);
			if (hit)
			{
				int modelRow = sheet.GetModelRowFromViewRow(viewRow);
				StyleInfo style = new StyleInfo();
				// The third argument is the alternating-row slot; view row 5 with AltRowCount 2
				// asks for slot 1. A null renderer from the composite style falls back to the
				// active skin's row header renderer.
				sheet.RowHeaderStyleModel.GetCompositeInfo(modelRow, viewColumn, viewRow % sheet.RowHeaderStyleModel.AltRowCount, style);
				if (style.Renderer == null)
				{
					style.Renderer = Owner.ActiveSkin.RowHeaderRenderer;
				}
				if (style.Renderer != null && style.Renderer is FarPoint.Win.Spread.CellType.ColumnHeaderRenderer)
				{
					int cellColumn, cellRow, cellColumnCount, cellRowCount;
					// With a span, the button is placed within the whole merged header area.
					// Otherwise the single row and column segment's start and size are used.
					if (span != null)
					{
						cellColumn = span.ViewColumn;
						cellRow = span.ViewRow;
						cellColumnCount = span.ViewColumnCount;
						cellRowCount = span.ViewRowCount;
					} else
					{
						cellColumn = column.Start;
						cellRow = row.Start;
						cellColumnCount = column.Width;
						cellRowCount = row.Count;
					}
					int autoTextIndex = sheet.RowHeader.AutoTextIndex;
					// An unset auto-text index (-1) or one at or past the row header column count
					// falls back to the last row-header data column. Auto text only replaces a
					// null value in that column, so the image box is placed as if beside that
					// text.
					if (autoTextIndex == -1 || autoTextIndex >= sheet.RowHeaderColumnCount)
					{
						autoTextIndex = sheet.RowHeaderDataModel.ColumnCount - 1;
					}
					object value = sheet.RowHeaderDataModel.GetValue(modelRow, viewColumn);
					if (value == null && viewColumn == autoTextIndex)
					{
						value = sheet.GetRowAutoText(viewRow);
					}
					IBorder border = style.Border;
					int leftInset = this.GetBorderLeftInset(border, this.IsRightToLeftLayout());
					int rightInset = this.GetBorderRightInset(border, this.IsRightToLeftLayout());
					int topInset = this.GetBorderTopInset(border);
					int bottomInset = this.GetBorderBottomInset(border);
					Rectangle cellRect = this.GetCellRectangle2(sheet, border, verticalLine, horizontalLine, cellColumn, cellRow, cellColumnCount, cellRowCount);
					int left = cellRect.X;
					int top = cellRect.Y;
					int width = cellRect.Width;
					int height = cellRect.Height;
					string text = "";
					if (value != null)
					{
						text = value.ToString();
					}
					// A graphics object for the desktop is created only to measure where the image
					// sits; it is disposed once the test is done.
					Graphics graphics = Graphics.FromHwnd(IntPtr.Zero);
					FarPoint.Win.Spread.CellType.ColumnHeaderRenderer renderer = (FarPoint.Win.Spread.CellType.ColumnHeaderRenderer)(object)style.Renderer;
					Font font = style.Font;
					if (font == null)
					{
						font = this.spreadControl.Font;
					}
					// Measurement uses the zoomed font so the image box matches the zoomed layout.
					// The scaled font is disposed further down under the same zoom test, which
					// leaves the style's own font and the control's font alone.
					if (this.spreadControl.ZoomFactor != 1.0f)
					{
						font = FontScaler.Scale(font, this.spreadControl.ZoomFactor);
					}
					// Image slot 0 is used for an expanded row and slot 2 for a collapsed one.
					Image image = this.GetImage(sheet.IsRowExpanded(viewRow) ? 0 : 2);
					ButtonTextAlign textAlign = renderer.TextAlign;
					// In right-to-left layout the text/picture order is mirrored, so the image box
					// is computed on the side where the picture appears.
					if (this.IsRightToLeftLayout() && textAlign == ButtonTextAlign.TextLeftPictRight)
					{
						textAlign = ButtonTextAlign.TextRightPictLeft;
					} else if (this.IsRightToLeftLayout() && textAlign == ButtonTextAlign.TextRightPictLeft)
					{
						textAlign = ButtonTextAlign.TextLeftPictRight;
					}
					Rectangle imageBox = renderer.GetImageBox(graphics, new Rectangle(left, top, width, height), font, this.ToHorizontalAlignment(style.HorizontalAlignment), this.ToVerticalAlignment(style.VerticalAlignment), text, textAlign, image, style.TextIndent);
					if (this.spreadControl.ZoomFactor != 1.0f)
					{
						font.Dispose();
					}
					// Only the renderer's image box counts, so a press on the header text is not
					// treated as a press on the button.
					hit = imageBox.Contains(x, y);
					if (image != null)
					{
						image.Dispose();
					}
					graphics.Dispose();
				}
			}
			return hit;
		}
		/// <summary>
		/// Tells whether a cell lies past the data area while row or column restriction is on. The
		/// counts come from the data model, or from its non-empty counts when it implements
		/// INonEmptyCells. The comparison is strict: with 10 rows, row 10 is not beyond and row 11
		/// is. With only rows restricted, the column is ignored, and the reverse also holds. The
		/// method returns false when neither restriction is set.
		/// </summary>
		private bool IsBeyondRestrictedRange(SheetView sheet, int row, int column)
		{
			if (sheet.RestrictColumnsInternal || sheet.RestrictRowsInternal)
			{
				int columnCount = sheet.DataModel.ColumnCount;
				int rowCount = sheet.DataModel.RowCount;
				if (sheet.DataModel is FarPoint.Win.Spread.Model.INonEmptyCells)
				{
					columnCount = ((FarPoint.Win.Spread.Model.INonEmptyCells)sheet.DataModel).NonEmptyColumnCount;
					rowCount = ((FarPoint.Win.Spread.Model.INonEmptyCells)sheet.DataModel).NonEmptyRowCount;
				}
				if (sheet.RestrictRowsInternal && sheet.RestrictColumnsInternal && rowCount < row && columnCount < column)
				{
					return true;
				}
				if (sheet.RestrictRowsInternal && rowCount < row)
				{
					return true;
				}
				if (sheet.RestrictColumnsInternal && columnCount < column)
				{
					return true;
				}
			}
			return false;
		}
		private bool IsSelectionModeAllowed()
		{
			// Returns false only when Control alone is held and the operation mode is none of the
			// four listed. Control combined with Shift is not equal to Keys.Control, so it still
			// allows selection.
			if (System.Windows.Forms.Control.ModifierKeys != Keys.Control || this.OperationMode == OperationMode.SingleSelect || this.OperationMode == OperationMode.RowMode || this.OperationMode == OperationMode.MultiSelect || this.OperationMode == OperationMode.ExtendedSelect)
			{
				return true;
			}
			return false;
		}
		//
		// void HandleMouseDown(int rowViewportIndex, MouseEventArgs e)
		//
		// This method actions the processing of mouse down messages on the row header column.
		// 
		// Parameters:
		//     rowViewportIndex - row viewport of the row header
		//     e                - MouseEventArgs object associated with this  mouse event
		//--
		private void HandleMouseDown(int rowViewportIndex, MouseEventArgs e)
		{
			SheetView sheet = GetSheetView();
			if (sheet == null)
			{
				return;
			}
			// A right press ends any shape editing before the header hit tests run.
			if (e.Button == MouseButtons.Right)
			{
				CancelShapeEditing();
			}
			bool isProtected = (sheet.Worksheet.WorkbookImpl.LegacyBehaviors & LegacyBehaviors.Protect) != 0;
			// Resizing is allowed when the workbook's legacy Protect flag is set, when designer
			// behavior is on, or when the worksheet is unlocked for the given lock flag. Otherwise
			// resize zones behave as plain clicks.
			bool canResize = isProtected || this.spreadControl.IsDesignerBehaviorEnabled || IsSheetUnlockedFor(sheet.Worksheet, (GrapeCity.Spreadsheet.WorksheetLocks)16);
			bool enterCell = false;
			BandRange hitRow = this.FindRowPaneSegment(rowViewportIndex, e.Y);
			ColumnSegment hitColumn = this.FindColumnPane(e.X);
			CellSpanInfo span = this.GetRowSpanRange(rowViewportIndex, e.X, e.Y);
			BandRange resizeRow = this.HitTestRowResizeInPane(rowViewportIndex, e.Y, IsTouchStatus);
			// The header-boundary resize test probes pane -1, and it runs only when the press is
			// in row viewport 0.
			BandRange headerResizeRow = (rowViewportIndex == 0) ? this.HitTestRowResizeInPane(-1, e.Y, IsTouchStatus) : null;
			// In touch mode this may swap the plain hit for a resize hit, or the reverse, and may
			// replace the span, before any branch below reads them.
			this.UpdateRowHitRange(IsTouchStatus, ((resizeRow != null) ? resizeRow : headerResizeRow), sheet, rowViewportIndex, hitColumn, ref hitRow, ref span, ref resizeRow, ref headerResizeRow);
			// Resize handles are looked for only in row viewport -1 or 0.
			BandRange resizeHandle = (rowViewportIndex == -1 || rowViewportIndex == 0) ? this.FindRowResizeHandle(e.Y) : null;
			BandRange resizeHandleAt = (rowViewportIndex == -1 || rowViewportIndex == 0) ? this.FindRowResizeHandleAt(e.Y) : null;
			int row, column;
			bool handled = false;
			GridLine horizontalLine = sheet.RowHeaderHorizontalGridLine;
			GridLine verticalLine = sheet.RowHeaderVerticalGridLine;
			bool rightToLeft = this.IsRightToLeftLayout();
			int lineSize2 = 0;
			int lineSize3 = 0;
			int lineSize1 = 0;
			int lineSize4 = 0;
			this.GetGridLineSizes(sheet, verticalLine, horizontalLine, out lineSize1, out lineSize2, out lineSize3, out lineSize4);
			int borderSize1 = 0;
			int borderSize2 = 0;
			int borderSize3 = 0;
			this.ComputeBorderSizes(lineSize2, lineSize3, lineSize4, out borderSize1, out borderSize2, out borderSize3);
			this.InvalidateHoveredHeader();
			CellSpanInfo touchSpan = span;
			// For a single left press on a resize boundary outside any span, the span at the
			// resizing row is looked up, so the touch strip opens for the merged cell.
			if (touchSpan == null && e.Button == MouseButtons.Left && e.Clicks == 1 && hitColumn != null)
			{
				if (resizeRow != null)
				{
					touchSpan = this.GetRowSpanSegment(rowViewportIndex, resizeRow.Origin, hitColumn.Index);
				} else if (headerResizeRow != null)
				{
					touchSpan = this.GetRowSpanSegment(-1, headerResizeRow.Origin, hitColumn.Index);
				}
			}
			bool processClick = false;
			// The hits are checked in priority order: resize in this pane, resize at the header
			// boundary, then the two resize handles. A non-left button in any resize zone ends the
			// press there. A right press only refreshes the touch strip, and only in touch mode
			// outside permanent edit mode.
			if (resizeRow != null)
			{
				if (e.Button != MouseButtons.Left)
				{
					if (e.Button == MouseButtons.Right)
					{
						if (this.IsTouchStatus && !this.spreadControl.GetRootWorkbook().EditModePermanentInternal)
						{
							this.UpdateTouchStripFiring(true, true);
						}
					}
					return;
				}
				// One click starts a drag resize and two clicks auto-fit the row after volatile
				// cells are refreshed. Three or more clicks do nothing. When resizing is not
				// allowed, the press falls through as an ordinary click.
				if (e.Clicks == 1)
				{
					if (canResize)
					{
						this.StartRowResize(rowViewportIndex, resizeRow.Origin, e.Y);
						this.TryOpenTouchStrip((touchSpan != null) ? touchSpan.Column : resizeRow.Origin, (hitColumn != null) ? hitColumn.Index : -1, rowViewportIndex, true, false);
					} else
					{
						processClick = true;
					}
				} else if (e.Clicks == 2)
				{
					if (canResize)
					{
						this.Owner.RefreshVolatileCells();
						this.ApplyRowAutoFit(resizeRow.Origin);
					} else
					{
						processClick = true;
					}
				}
			} else if (headerResizeRow != null)
			{
				if (e.Button != MouseButtons.Left)
				{
					if (e.Button == MouseButtons.Right)
					{
						if (this.IsTouchStatus && !this.spreadControl.GetRootWorkbook().EditModePermanentInternal)
						{
							this.UpdateTouchStripFiring(true, true);
						}
					}
					return;
				}
				if (e.Clicks == 1)
				{
					if (canResize)
					{
						this.StartRowResize(-1, headerResizeRow.Origin, e.Y);
						this.TryOpenTouchStrip((touchSpan != null) ? touchSpan.Column : headerResizeRow.Origin, (hitColumn != null) ? hitColumn.Index : -1, -1, true, false);
					} else
					{
						processClick = true;
					}
				} else if (e.Clicks == 2)
				{
					if (canResize)
					{
						this.Owner.RefreshVolatileCells();
						this.ApplyRowAutoFit(headerResizeRow.Origin);
					} else
					{
						processClick = true;
					}
				}
			} else if (resizeHandle != null)
			{
				if (e.Button != MouseButtons.Left)
				{
					return;
				}
				if (canResize)
				{
					this.StartRowResize(-2, resizeHandle.Origin, e.Y);
				} else
				{
					processClick = true;
				}
			} else if (resizeHandleAt != null)
			{
				if (e.Button != MouseButtons.Left)
				{
					return;
				}
				if (canResize)
				{
					this.StartRowResize(-3, resizeHandleAt.Origin, e.Y);
				} else
				{
					processClick = true;
				}
			} else
			{
				processClick = true;
			}
			// Click handling needs both a row segment and a column segment under the pointer.
			if (processClick && hitRow != null && hitColumn != null)
			{
				if (span != null)
				{
					// For a spanned header, the event row and column come from the span's Level
					// and Depth. Otherwise they come from the hit row origin and the column index.
					row = span.Level;
					column = span.Depth;
				} else
				{
					row = hitRow.Origin;
					column = hitColumn.Index;
				}
				if (e.Clicks > 1)
				{
					handled = this.spreadControl.RaiseCellDoubleClick(this, row, column, e.X, e.Y, e.Button, false, true, false, hitRow.Origin, hitColumn.Index);
				} else if (e.Clicks == 1)
				{
					handled = this.spreadControl.RaiseCellClick(this, row, column, e.X, e.Y, e.Button, false, true, false, hitRow.Origin, hitColumn.Index);
				}
				// A handler that marks the click or double click as handled stops all default
				// behavior, including selection and the expand toggle.
				if (handled)
				{
					return;
				}
				if (e.Button != MouseButtons.Left)
				{
					if (e.Button == MouseButtons.Right)
					{
						if (this.IsTouchStatus && !this.spreadControl.GetRootWorkbook().EditModePermanentInternal)
						{
							this.UpdateTouchStripFiring(true, true);
						}
					}
					return;
				}
				IFormulaEditor2 formulaEditor = this.FormulaEditor;
				// Cell editing is stopped only when there is no formula editor or its CanCopy is
				// false. A refused stop, or a refused stop of filter-bar editing, aborts the
				// press.
				if (formulaEditor == null || !formulaEditor.CanCopy)
				{
					if (!this.StopCellEditing())
					{
						return;
					}
				}
				if (!this.StopFilterBarEditing())
				{
					return;
				}
				// The row's first visible column becomes the target active column for the row.
				int activeColumn = this.GetVisibleColumn(0, false, false);
				bool selectionHandled = false;
				bool formulaColumnSelecting = false;
				if (sheet != null)
				{
					bool onExpandButton = this.HitTestRowHeaderButton(e.X, e.Y, span, hitRow, hitColumn, verticalLine, horizontalLine);
					// The touch strip is tried only when the press is off the expand button, edit
					// mode is not permanent, no modeless form is showing and the formula editor is
					// not in its CanCopy state. Opening the strip skips the leave-cell step and
					// the selection.
					bool touchStripOpened = !onExpandButton && !this.EditModePermanentInternal && !this.IsModelessFormShowing && (formulaEditor == null || !formulaEditor.CanCopy) && this.TryOpenTouchStrip(hitRow.Origin, hitColumn.Index, rowViewportIndex, true, false);
					if (!touchStripOpened)
					{
						FarPoint.Win.Spread.Model.CellRange paintedRange = this.GetPaintedRowRange(sheet, row, column, hitRow.Origin);
						row = paintedRange.Row;
						if (sheet.ColumnCount > 0)
						{
							// LeaveCell is raised only when the active cell would actually move,
							// and only if row selection, or a press on the expand button, allows
							// it and the whole row from the clicked column is selectable.
							// enterCell then remembers that EnterCell must follow, and a handled
							// LeaveCell cancels the press.
							if (sheet.ActiveColumnIndex != activeColumn || sheet.ActiveRowIndex != row)
							{
								if (onExpandButton || (this.SelectionBlockOptionsInternal & SelectionBlockOptions.Rows) == SelectionBlockOptions.Rows && (formulaEditor == null || !formulaEditor.CanCopy) && !this.IsModelessFormShowing)
								{
									if (!this.IsModelessFormShowing)
									{
										if (onExpandButton || !this.EditModePermanentInternal && this.IsSelectionModeAllowed())
										{
											if (this.CanSelectRange(sheet, row, column, row, sheet.ColumnCount - 1))
											{
												enterCell = true;
												handled = this.spreadControl.RaiseLeaveCell(this, sheet.ActiveRowIndex, sheet.ActiveColumnIndex, ref row, ref activeColumn);
												if (handled)
												{
													return;
												}
											}
										}
									}
								}
							}
						}
					}
					this.SetActiveViewportInternal(rowViewportIndex, 0, true);
					// A press on the expand button toggles the row and suppresses the tab-state
					// update. Otherwise the press becomes a row selection or a formula reference.
					if (onExpandButton)
					{
						this.ToggleRowExpanded(row, activeColumn);
						selectionHandled |= onExpandButton;
					} else if (this.AllowRowMoveInternal && sheet.OperationModeInternal != OperationMode.ReadOnly && !this.IsModelessFormShowing && !this.spreadControl.AnnotationHandler.IsEditing)
					{
						bool wasSelected = sheet.SelectionModel.IsSelected(row, -1);
						// While extending a selection, the anchor row stays put unless edit mode
						// is permanent, the row was already selected, the mode is RowMode or
						// SingleSelect, or row blocks are not selectable.
						if (this.isExtendingSelection)
						{
							if (this.EditModePermanentInternal | wasSelected || sheet.OperationModeInternal == OperationMode.RowMode || sheet.OperationModeInternal == OperationMode.SingleSelect || (this.SelectionBlockOptionsInternal & SelectionBlockOptions.Rows) == 0)
							{
								this.anchorRow = row;
							}
						} else
						{
							this.anchorRow = row;
						}
						this.anchorViewIndex = rowViewportIndex;
						this.anchorX = e.X;
						this.anchorY = e.Y;
						// anchorYOffset keeps the press distance from the top of the hit row; for
						// example, e.Y 130 on a row starting at 120 gives 10.
						this.anchorYOffset = e.Y - hitRow.Start;
						if (!this.EditModePermanentInternal && !touchStripOpened)
						{
							this.ProcessCellSelection(rowViewportIndex, row, activeColumn, column, hitRow.Origin);
							// In MultiSelect, a press that deselects an already selected row
							// counts as handled, so the tab state is not updated for it.
							if (wasSelected && this.OperationMode == OperationMode.MultiSelect)
							{
								selectionHandled = !sheet.SelectionModel.IsSelected(row, -1);
							}
						}
					} else if (!this.EditModePermanentInternal)
					{
						if (formulaEditor != null && formulaEditor.CanCopy)
						{
							// With inputting formulas allowed, a modeless form showing and a
							// column selection unit, the press only marks column selecting.
							// Otherwise it starts a row reference selection, passing the hit row
							// and span only in touch mode.
							if (this.AllowInputingFormulas && this.IsModelessFormShowing && formulaEditor.SelectionUnit == FarPoint.Win.Spread.Model.SelectionUnit.Column)
							{
								formulaColumnSelecting = true;
							} else
							{
								selectionHandled = true;
								this.StartFormulaMouseSelection(rowViewportIndex, -1, row, -1, null, this.IsTouchStatus ? hitRow : null, this.IsTouchStatus ? span : null);
							}
						} else if (!touchStripOpened)
						{
							bool wasSelected = sheet.SelectionModel.IsSelected(row, -1);
							this.ProcessCellSelection(rowViewportIndex, row, activeColumn, column, hitRow.Origin);
							if (wasSelected && this.OperationMode == OperationMode.MultiSelect)
							{
								selectionHandled = !sheet.SelectionModel.IsSelected(row, -1);
							}
						}
					} else if (enterCell)
					{
						sheet.SetActiveCell(row, activeColumn);
					}
				}
				// Both the tab state and EnterCell are skipped while a formula column selection is
				// pending.
				if (!formulaColumnSelecting)
				{
					if (!selectionHandled)
					{
						this.UpdateLeftTabState(sheet, hitRow.Origin, hitColumn.Index);
					}
					if (enterCell)
					{
						this.spreadControl.RaiseEnterCell(this, sheet.ActiveRowIndex, sheet.ActiveColumnIndex);
					}
				}
			}
			// In permanent edit mode the control takes focus back after the press.
			if (this.EditModePermanentInternal && !this.spreadControl.ContainsFocus)
			{
				this.spreadControl.Focus();
			}
		}
		protected virtual HorizontalAlignment ToHorizontalAlignment(CellHorizontalAlignment alignment)
		{
			// Maps the listed values one to one; any other value falls back to Center.
			switch (alignment)
			{
				case CellHorizontalAlignment.Left:
					return HorizontalAlignment.Left;

				case CellHorizontalAlignment.Center:
					return HorizontalAlignment.Center;

				case CellHorizontalAlignment.Right:
					return HorizontalAlignment.Right;

				case CellHorizontalAlignment.Justify:
					return HorizontalAlignment.Justify;

				case CellHorizontalAlignment.Distributed:
					return HorizontalAlignment.Distributed;
			}
			return HorizontalAlignment.Center;
		}
		protected virtual VerticalAlignment ToVerticalAlignment(CellVerticalAlignment alignment)
		{
			// Maps the listed values one to one; any other value falls back to Center.
			switch (alignment)
			{
				case CellVerticalAlignment.Top:
					return VerticalAlignment.Top;

				case CellVerticalAlignment.Center:
					return VerticalAlignment.Center;

				case CellVerticalAlignment.Bottom:
					return VerticalAlignment.Bottom;

				case CellVerticalAlignment.Justify:
					return VerticalAlignment.Justify;

				case CellVerticalAlignment.Distributed:
					return VerticalAlignment.Distributed;
			}
			return VerticalAlignment.Center;
		}
		//
		// void ExpandRow(int row, bool expand)
		//
		// Call SetRowExpanded to expand specific row
		//
		// Parameters:
		//     row     - row header column
		//     expand  - expand if true, else collapse
		//--
		public void ExpandRow(int row, bool expand)
		{
			// Column 0 becomes the active column of the row.
			this.SetRowExpanded(row, expand, 0);
		}
		//
		// void SetRowExpanded(int row, bool expand, int column)
		//
		// Parameters:
		//     row     - row header column
		//     expand  - expand if true, else collapse
		//     column  - column made active with the row
		//--
		private void SetRowExpanded(int row, bool expand, int column)
		{
			SheetView sheet = GetSheetView();
			if (sheet == null)
			{
				return;
			}
			// BeginDragFill runs before the relation check, so it happens even on a sheet with no
			// child relations.
			BeginDragFill(false, true);
			if (sheet.ChildRelationCount <= 0)
			{
				return;
			}
			// While some sheet view is editing, the request only cancels cell and filter-bar
			// editing and then returns without expanding.
			if (EditingSheetViewIndex != -1)
			{
				CancelCellEditing();
				CancelFilterBarEditing();
				return;
			}
			SpreadView root = this.GetRootWorkbook();
			// Editing is committed at the root of the tree; a refusal at either step aborts the
			// change.
			if (!root.StopCellEditing())
			{
				return;
			}
			if (!root.StopFilterBarEditing())
			{
				return;
			}
			bool wasExpanded = sheet.IsRowExpanded(row);
			// A row already in the requested state is left alone, and no Expand event is raised.
			if (expand == wasExpanded)
			{
				return;
			}
			// A true result from the Expand event cancels the change.
			bool cancelled = this.spreadControl.RaiseExpand(this, expand, row);
			if (cancelled)
			{
				return;
			}
			if (!IsModelessFormShowing)
			{
				// The selection of the tree's active sheet is cleared unless a modeless form is
				// showing.
				GetRootWorkbook().GetActiveWorkbook().GetSheetView().ClearSelection();
			}
			GridLayout2 layout = this.GetViewportLayout(true);
			SpreadView activeRoot;
			if (wasExpanded == true)
			{
				// On collapse, every visible child view of this row drops its scroll bars, in
				// every row and column pane of the layout. The removal recurses through that
				// view's own children.
				for (int rowPane = 0; rowPane < layout.RowCount; rowPane++)
				{
					for (int columnPane = 0; columnPane < layout.ColumnCount; columnPane++)
					{
						for (int relation = 0; relation < sheet.ChildRelationCount; relation++)
						{
							SheetView childSheet = sheet.FindChildView(row, relation);
							if (childSheet != null)
							{
								SpreadView childView = GetSpreadView(childSheet, rowPane, columnPane);
								if (childView != null && sheet.GetChildVisible(childView.GetSheetView()))
								{
									childView.DisposeScrollBars();
								}
							}
						}
					}
				}
			} else
			{
				StatusBarSkin statusSkin = this.spreadControl.StatusBar2.Skin;
				// On expand, a child view is created for each relation whose child sheet is not
				// yet found but can be obtained from the model. The status bar skin read
				// beforehand is assigned back once creation is done.
				for (int relation = 0; relation < sheet.ChildRelationCount; relation++)
				{
					SheetView childSheet = sheet.FindChildView(row, relation);
					if (childSheet == null)
					{
						childSheet = sheet.GetChildView(row, relation);
						if (childSheet != null)
						{
							this.CreateChildView(sheet, 0, 0, row, relation, 0, 0, 0, 0);
						}
					}
				}
				this.spreadControl.StatusBar.Skin = statusSkin;
			}
			// The row becomes active and this view becomes the tree's active view before the sheet
			// applies the change. Rows at or past RowCount are not passed to the sheet.
			sheet.SetActiveCell(row, column, false);
			activeRoot = GetRootWorkbook();
			activeRoot.activeSpreadView = this;
			if (row < sheet.RowCount)
			{
				sheet.ExpandRow(row, expand);
			}
		}
		//
		// void ToggleRowExpanded(int row, int column)
		//
		// Expand/collapse the selected row in the spread.
		// The row may be a child of another parent row.
		//
		// Parameters:
		//     row - The selected row
		//     column - The selected column
		//--
		private void ToggleRowExpanded(int row, int column)
		{
			SheetView sheet = GetSheetView();
			if (sheet == null)
			{
				return;
			}
			bool expanded = sheet.IsRowExpanded(row);
			// IsTouchStatus is restored in finally, so the expand path never leaves the touch flag
			// changed, even when it throws.
			bool touchStatus = this.IsTouchStatus;
			try
			{
				this.SetRowExpanded(row, !expanded, column);
			} finally
			{
				this.IsTouchStatus = touchStatus;
			}
		}
		//
		// void DisposeScrollBars()
		//
		// This function is called when a row of the RalraNo is collapsed.  
		// It removes the scrollbars of this window and of its child windows.
		//--
		private void DisposeScrollBars()
		{
			// Nothing happens while layout is suspended, while the view is disposing, or without a
			// control. Scroll bars are removed only from a view that has a parent view.
			if (this.LayoutSuspended || isDisposing)
			{
				return;
			}
			if (this.spreadControl == null)
			{
				return;
			}
			if (this.horizontalScrollBars != null && parentView2 != null)
			{
				for (int i = 0; i < this.horizontalScrollBars.Length; i++)
				{
					// The scroll handler is unhooked before the bar is removed from the control
					// and disposed, so the disposed bar keeps no handler pointing at this view.
					this.horizontalScrollBars[i].Scroll -= new ScrollEventHandler(this.OnScrollBarScroll);
					this.spreadControl.Controls.Remove(this.horizontalScrollBars[i]);
					this.horizontalScrollBars[i].Dispose();
				}
				this.horizontalScrollBars = null;
			}
			if (this.verticalScrollBars != null && parentView2 != null)
			{
				for (int i = 0; i < this.verticalScrollBars.Length; i++)
				{
					this.verticalScrollBars[i].Scroll -= new ScrollEventHandler(this.HandleVerticalScroll);
					this.spreadControl.Controls.Remove(this.verticalScrollBars[i]);
					this.verticalScrollBars[i].Dispose();
				}
				this.verticalScrollBars = null;
			}
			// hasChildViews is set, and each child view has its layout reset before recursing, so
			// scroll bars are removed through the whole subtree.
			hasChildViews = true;
			for (int i = 0; i < childViews.Count; i++)
			{
				SpreadView childView = GetParentViewAt(i);
				if (childView != null)
				{
					childView.ResetLayout();
					childView.DisposeScrollBars();
				}
			}
		}
		//
		// SpreadView GetRootWorkbook()
		//
		// Returns the root workbook object (i.e. the workbook at the top of the workbook tree)
		//--
		public SpreadView GetRootWorkbook()
		{
			SpreadView root = this;
			// Follows parentView2 links upward; a view without a parent is its own root.
			while (root.parentView2 != null)
			{
				root = root.parentView2;
			}
			return root;
		}
		//
		// SpreadView Parent
		//
		// This property returns the parent of current workbook window.
		//--
		public SpreadView Parent
		{
			get
			{
				return this.parentView2;
			}
		}
		//
		// ArrayList GetChildWorkbooks()
		//
		// Returns child workbooks for this workbook.
		//
		//--
		public ArrayList GetChildWorkbooks()
		{
			ArrayList list = new ArrayList();
			// Each childViews entry is an object array whose first element is the child view. The
			// returned list is new, so changing it does not change the tree.
			for (int count = childViews.Count, index = 0; index < count; index++)
			{
				object[] entry = (object[])childViews[index];
				SpreadView view = (SpreadView)entry[0];
				list.Add(view);
			}
			return list;
		}
		//
		// SpreadView GetActiveWorkbook()
		//
		// Returns the active workbook object (from all workbooks) of the same tree
		// The object returned will have the current focus. 
		//--
		public SpreadView GetActiveWorkbook()
		{
			// The active view is stored only on the root; when none is set, the root itself is
			// returned.
			SpreadView active = GetRootWorkbook().activeSpreadView;
			if (active != null)
			{
				return active;
			}
			return this.GetRootWorkbook();
		}
		//
		// bool SetActiveWorkbook(SpreadView workbook)
		//
		// Makes the given workbook active.
		// The given workbook should be from the same workbook tree. 
		//--
		public bool SetActiveWorkbook(SpreadView workbook)
		{
			if (workbook == null)
			{
				// A null argument makes this view the target.
				workbook = this;
			}
			SpreadView root = GetRootWorkbook();
			SpreadView previous = root.GetActiveWorkbook();
			if (workbook != previous)
			{
				SheetView worksheetView = previous.GetSheetView();
				previous.InvalidateActiveCellArea();
				if (previous != null)
				{
					// Before switching, the previous view's cell editing and filter-bar editing
					// must end; if either refuses, false is returned and the active view stays as
					// it was.
					if (!previous.StopCellEditing())
					{
						return false;
					}
					if (!previous.StopFilterBarEditing())
					{
						return false;
					}
					previous.StopCellSelecting();
				}
				// The active view is stored on the root, where GetActiveWorkbook reads it.
				root.activeSpreadView = workbook;
				worksheetView = workbook.GetSheetView();
				int rowViewportIndex = root.GetActiveRowViewportIndex();
				int columnViewportIndex = root.GetActiveColumnViewportIndex();
				SheetView activeSheet = worksheetView;
				// The loop walks from the new view's sheet up through its parent sheets. In every
				// view of each parent, the parent row is scrolled to the top and expanded if
				// collapsed, so each ancestor row is open. The active cell of the new sheet is
				// then shown.
				do
				{
					SheetView parentSheet = worksheetView.Parent;
					if (parentSheet != null)
					{
						int parentRow = parentSheet.GetViewRowFromModelRow(worksheetView.ParentRowIndex);
						foreach (SpreadView spreadView in parentSheet.SpreadViews)
						{
							spreadView.ShowRow(0, parentRow, VerticalPosition.Top);
							if (!parentSheet.IsRowExpanded(parentRow))
							{
								parentSheet.ExpandRow(parentRow, true);
							}
						}
					}
					worksheetView = parentSheet;
				} while (worksheetView != null);
				workbook.ShowCell(0, 0, activeSheet.ActiveRowIndex, activeSheet.ActiveColumnIndex, VerticalPosition.Top, HorizontalPosition.Nearest);
			}
			return true;
		}
		//
		// bool IsWorking
		//
		// This function returns true if the spread is blocked by other process (e.g. editing, busy)
		//--
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal bool IsWorking
		{
			get
			{
				// Shape activity is included in this check.
				return this.HasPendingInteraction(true);
			}
		}
		internal bool HasPendingInteraction(bool includeShapes)
		{
			SheetView sheet = GetSheetView();
			// Any active selecting, dragging, resizing, editing-lock, clipboard or chart flag
			// counts as pending. So do a windowless object interacting with this view, the column
			// group bar and the column indicator. Without any of these, shapes count only when
			// includeShapes and the enhanced shape engine are both on, and either a shape
			// interaction is running or drawing objects are selected.
			if (!this.cellSelecting && !this.SkipFooterInvalidation && !this.columnSelecting && !this.isDraggingViewport && !this.isDragging && !this.IsResizing && !this.isMouseRangeSelecting && !this.isCellEditLocked && !this.isClipboardBusy && !this.isChartLocked)
			{
				FarPoint.Win.Spread.DrawingSpace.PSObject windowlessObject = (object)this.spreadControl.ActiveWindowlessObject as FarPoint.Win.Spread.DrawingSpace.PSObject;
				if (windowlessObject == null || !windowlessObject.IsInteracting(this))
				{
					if (!this.columnGroupBar && !this.columnIndicatorActive)
					{
						return includeShapes && this.spreadControl.Features.EnhancedShapeEngine && (this.spreadControl.AnnotationHandler.CurrentInteraction != ShapeInteraction.None || (sheet != null && sheet.Worksheet.Drawing.ContainsSelectedDrawingObjects));
					}
				}
			}
			return true;
		}
		//
		// bool IsVisualStyleApplied(VisualStyles mode)
		//
		// This method checks to see if the specified VisualStyles should really be
		// used.  Checks the current OS version and the active theme.  If the OS
		// does not support the feature, acts as if mode were VisualStyles.Off.
		//--
		private bool IsVisualStyleApplied(VisualStyles mode)
		{
			PlatformID platform = Environment.OSVersion.Platform;
			Version osVersion = Environment.OSVersion.Version;
			Version minimumVersion = new Version("5.1.2600.0");
			bool applied = false;
			// Requires an NT platform at or above version 5.1.2600, an active theme, a mode other
			// than Off and a non-zero theme handle; any failure returns false.
			if (osVersion >= minimumVersion && platform == PlatformID.Win32NT)
			{
				IntPtr theme = IntPtr.Zero;
				applied = visualStyleTheme.IsThemeActive && (mode != VisualStyles.Off);
				if (applied)
				{
					theme = visualStyleTheme.hTheme;
					if (theme.Equals(IntPtr.Zero))
					{
						applied = false;
					}
				}
			}
			return applied;
		}
		private void UpdateRowHitRange(bool isTouch, BandRange rowForResizing, SheetView sv, int index, ColumnSegment currentCol, ref BandRange hitRow, ref CellSpanInfo span, ref BandRange resizeRow, ref BandRange headerResizeRow)
		{
			// sideHeader records the pane whose segments supplied the final hit, so the span
			// lookup below uses that pane.
			int sideHeader = index;
			bool recalculate = false;
			if (isTouch && rowForResizing != null && currentCol != null)
			{
				// Acts only in touch mode with a resize candidate and a column. candidateRow is
				// the resizable row for the pane that produced the resize hit, or for pane -1 when
				// the hit came from the header boundary in viewport 0, and -1 otherwise.
				int candidateRow = (resizeRow != null) ? this.GetResizableIndexAt(sv, index, true) : (index == 0) ? this.GetResizableIndexAt(sv, -1, true) : -1;
				if (rowForResizing.Origin != candidateRow)
				{
					// With no candidate, or when the resize target has a non-zero count, the press
					// is turned back into a plain hit on that row.
					if (candidateRow < 0 || rowForResizing.Count != 0)
					{
						recalculate = true;
					} else if (headerResizeRow != null && headerResizeRow.Origin == this.GetResizableIndexAt(sv, -1, true))
					{
						hitRow = null;
						resizeRow = null;
					} else
					{
						RowSegmentList segments = null;
						if (resizeRow != null)
						{
							segments = this.GetRowPane(index, true);
						} else if (index == 0)
						{
							segments = this.GetRowPane(-1, true);
							sideHeader = -1;
						}
						if (segments != null)
						{
							// The pane is searched backward from the resize target for the nearest
							// row that can take the resize. If that row is the candidate, it
							// becomes the new resize target and the plain hit is dropped.
							int position = segments.Count - 1;
							this.FindRowBoundary(segments, rowForResizing, ref position, candidateRow);
							if (position < 0)
							{
								// From viewport 0 with a zero-height header-boundary row, a failed
								// search in the pane is retried in the header pane -1.
								if (resizeRow != null && index == 0 && headerResizeRow != null && headerResizeRow.Count == 0)
								{
									segments = this.GetRowPane(-1, true);
									sideHeader = -1;
									if (segments != null)
									{
										position = segments.Count - 1;
										this.FindRowBoundary(segments, headerResizeRow, ref position, candidateRow);
										if (position < 0)
										{
											recalculate = true;
										} else if (segments[position].Origin == this.GetResizableIndexAt(sv, -1, true))
										{
											hitRow = null;
											resizeRow = null;
											headerResizeRow = segments[position];
										} else
										{
											recalculate = true;
										}
									}
								} else
								{
									recalculate = true;
								}
							} else if (segments[position].Origin == candidateRow)
							{
								hitRow = null;
								if (resizeRow != null)
								{
									resizeRow = segments[position];
								} else
								{
									headerResizeRow = segments[position];
								}
							} else
							{
								recalculate = true;
							}
						}
					}
					if (recalculate)
					{
						// Recalculation makes the resize target the plain hit row and clears both
						// resize hits, so the press is handled as a click.
						if (hitRow == null || hitRow.Origin != rowForResizing.Origin)
						{
							hitRow = rowForResizing;
						}
						if (resizeRow != null)
						{
							resizeRow = null;
						}
						if (headerResizeRow != null)
						{
							headerResizeRow = null;
						}
					}
				}
			}
			if (isTouch && currentCol != null && hitRow != null && resizeRow == null && headerResizeRow == null)
			{
				// For a remaining plain touch hit, the pane index is cached and a span at the hit
				// row is fetched. An existing span whose Column is past the hit row origin is
				// dropped.
				this.cachedColumnBoundary = (recalculate == true) ? sideHeader : index;
				if (span == null)
				{
					span = this.GetRowSpanSegment(this.cachedColumnBoundary, hitRow.Origin, currentCol.Index);
				} else if (span.Column > hitRow.Origin)
				{
					span = null;
				}
			}
		}
		//
		// void FindRowBoundary(RowSegmentList vRows, BandRange vMouseRow, ref int begin, int checkIndex)
		//
		// This function gets invoked by 'UpdateRowHitRange' method.
		//--
		private void FindRowBoundary(RowSegmentList vRows, BandRange vMouseRow, ref int begin, int checkIndex)
		{
			// Scans down from begin for the segment with the mouse row's origin and steps one past
			// it; if the origin is not found, begin is left as it was. It then skips back over
			// zero-count segments, stopping early on checkIndex when ResizeZeroIndicator is not
			// Default. For example, origins 3,4,5,6 with counts 20,0,0,20 and mouse row 6 end at
			// position 0 (origin 3), or at position 2 when checkIndex is 5. A result of -1 means
			// no row qualifies.
			int beginning = begin;
			for (int i = beginning; i >= 0; i--)
			{
				if (vRows[i].Origin == vMouseRow.Origin)
				{
					begin = i - 1;
					break;
				}
			}
			while (begin >= 0)
			{
				if (vRows[begin].Count != 0 || (this.ResizeZeroIndicator != ResizeZeroIndicator.Default && vRows[begin].Origin == checkIndex))
				{
					break;
				}
				begin = begin - 1;
			}
		}
		//
		// void FindColumnBoundary(ColumnSegmentList vCols, ColumnSegment vMouseCol, ref int begin, int checkIndex)
		//
		// This function gets invoked by 'UpdateColumnHitRange' method.
		//--
		private void FindColumnBoundary(ColumnSegmentList vCols, ColumnSegment vMouseCol, ref int begin, int checkIndex)
		{
			// Mirrors FindRowBoundary for columns: it finds the mouse column by Index, steps one
			// before it, then skips back over zero-width columns unless a column equals checkIndex
			// while ResizeZeroIndicator is not Default. A result of -1 means none was found.
			int beginning = begin;
			for (int i = beginning; i >= 0; i--)
			{
				if (vCols[i].Index == vMouseCol.Index)
				{
					begin = i - 1;
					break;
				}
			}
			while (begin >= 0)
			{
				if (vCols[begin].Width != 0 || (this.ResizeZeroIndicator != ResizeZeroIndicator.Default && vCols[begin].Index == checkIndex))
				{
					break;
				}
				begin = begin - 1;
			}
		}
		private void UpdateColumnHitRange(bool isTouch, ColumnSegment currentCol, SheetView sv, int index, BandRange rowForResizing, ref ColumnSegment hitColumn, ref CellSpanInfo span, ref ColumnSegment resizeColumn, ref ColumnSegment headerResizeColumn, bool canCheckRowResizing)
		{
			int sideHeader = index;
			bool recalculate = false;
			if (isTouch && rowForResizing != null && currentCol != null)
			{
				int candidateCol = -1;
				// A candidate is looked up only when canCheckRowResizing equals cachedValid.
				// Otherwise it stays -1 and the press is recalculated into a plain hit on
				// currentCol.
				if (canCheckRowResizing == this.cachedValid)
				{
					candidateCol = (resizeColumn != null) ? this.GetResizableIndexAt(sv, index, false) : (index == 0) ? this.GetResizableIndexAt(sv, -1, false) : -1;
				}
				if (currentCol.Index != candidateCol)
				{
					// The rules match UpdateRowHitRange with widths in place of counts: a
					// non-zero-width current column, or no candidate, forces recalculation, and
					// zero-width columns are skipped back to the candidate.
					if (candidateCol < 0 || currentCol.Width != 0)
					{
						recalculate = true;
					} else if (headerResizeColumn != null && headerResizeColumn.Index == this.GetResizableIndexAt(sv, -1, false))
					{
						hitColumn = null;
						resizeColumn = null;
					} else
					{
						ColumnSegmentList segments = null;
						if (resizeColumn != null)
						{
							segments = this.GetColumnPane(index, true);
						} else if (index == 0)
						{
							segments = this.GetColumnPane(-1, true);
							sideHeader = -1;
						}
						if (segments != null)
						{
							int position = segments.Count - 1;
							this.FindColumnBoundary(segments, currentCol, ref position, candidateCol);
							if (position < 0)
							{
								if (resizeColumn != null && index == 0 && headerResizeColumn != null && headerResizeColumn.Width == 0)
								{
									segments = this.GetColumnPane(-1, true);
									sideHeader = -1;
									if (segments != null)
									{
										position = segments.Count - 1;
										this.FindColumnBoundary(segments, headerResizeColumn, ref position, candidateCol);
										if (position < 0)
										{
											recalculate = true;
										} else if (segments[position].Index == this.GetResizableIndexAt(sv, -1, false))
										{
											hitColumn = null;
											resizeColumn = null;
											headerResizeColumn = segments[position];
										} else
										{
											recalculate = true;
										}
									}
								} else
								{
									recalculate = true;
								}
							} else if (segments[position].Index == candidateCol)
							{
								hitColumn = null;
								if (resizeColumn != null)
								{
									resizeColumn = segments[position];
								} else
								{
									headerResizeColumn = segments[position];
								}
							} else
							{
								recalculate = true;
							}
						}
					}
					if (recalculate)
					{
						if (hitColumn == null || hitColumn.Index != currentCol.Index)
						{
							hitColumn = currentCol;
						}
						if (resizeColumn != null)
						{
							resizeColumn = null;
						}
						if (headerResizeColumn != null)
						{
							headerResizeColumn = null;
						}
					}
				}
			}
			if (isTouch && rowForResizing != null && hitColumn != null && resizeColumn == null && headerResizeColumn == null)
			{
				// The pane index is cached in cachedRowBoundary. A missing span is looked up with
				// the row-oriented lookup when canCheckRowResizing is set, and an existing span
				// whose Row is past the hit column index is dropped.
				this.cachedRowBoundary = (recalculate == true) ? sideHeader : index;
				if (span == null)
				{
					span = canCheckRowResizing ? this.GetColumnSpanSegmentForRow(this.cachedRowBoundary, rowForResizing.Origin, hitColumn.Index) : this.GetColumnSpanSegment(this.cachedRowBoundary, rowForResizing.Origin, hitColumn.Index);
				} else if (span.Row > hitColumn.Index)
				{
					span = null;
				}
			}
		}
		private void ClearSelectionAnchor(int index)
		{
			// Calls with allInOne true, so only the cached column index and the resets are
			// updated; hit row, hit column and cachedValid keep their values.
			SetSelectionAnchor(GetSheetView(), index, -1, true, true);
		}
		//++
		// void SetSelectionAnchor(SheetView sheet, int index, int hitIndex, bool allInOne, bool addToSelection)
		//
		// Helper method which sets the fields for remembering rubber band start position.
		// Params:
		//      index          - row or column number of the corner button.
		//      hitIndex       - Set to -1 to ignore.
		//      allInOne       - build the selection all-in-one.
		//      addToSelection - add to selection
		//--
		private void SetSelectionAnchor(SheetView sheet, int index, int hitIndex, bool allInOne, bool addToSelection)
		{
			this.InvalidateHoveredHeader();
			// A real index, zero or more, resets the cached row index and the anchor index, and
			// sets cachedColumnBoundary to -2.
			if (index > -1)
			{
				this.cachedRowIndex = -1;
				this.anchorIndex = -1;
				this.cachedColumnBoundary = -2;
			}
			this.cachedColumnIndex = index;
			if (sheet != null)
			{
				if (sheet.SelectionModel.Count > 0)
				{
					FarPoint.Win.Spread.Model.CellRange lastRange = sheet.SelectionModel[sheet.SelectionModel.Count - 1];
					if (lastRange != null)
					{
						// When the last selection range covers whole columns (Row -1), an
						// all-cells range sets the cached index to -1. An index inside the range
						// moves to its last column: Column 3 with ColumnCount 4 turns index 5 into
						// 6.
						if (lastRange.Row == -1)
						{
							if (lastRange.Column == -1)
							{
								this.cachedColumnIndex = -1;
							} else if (this.cachedColumnIndex >= lastRange.Column && this.cachedColumnIndex <= lastRange.Column + lastRange.ColumnCount - 1)
							{
								this.cachedColumnIndex = lastRange.Column + lastRange.ColumnCount - 1;
							}
						}
					}
				}
			}
			// Unless allInOne is set, cachedValid records addToSelection. When adding, a given
			// hitIndex is stored as the hit row and the hit column is cleared; otherwise the hit
			// row is cleared and a given hitIndex is stored as the hit column.
			if (!allInOne)
			{
				if (this.cachedColumnIndex != -1)
				{
					this.cachedValid = addToSelection;
					if (this.cachedValid)
					{
						if (hitIndex > -1)
						{
							this.cachedHitRow = hitIndex;
						}
						this.cachedHitColumn = -1;
					} else
					{
						this.cachedHitRow = -1;
						if (hitIndex > -1)
						{
							this.cachedHitColumn = hitIndex;
						}
					}
				}
			}
		}
	}
}
