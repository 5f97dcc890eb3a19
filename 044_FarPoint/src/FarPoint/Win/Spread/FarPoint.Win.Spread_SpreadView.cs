/*
 * Positions the in-cell editor control and reacts to its Enter, Leave and change events.
 * UpdateEditorBounds2 works out the editor's rectangle from the active panes, the cell span,
 * frozen rows and columns, the viewport and the cell padding, and applies it to editorControl,
 * overlayControl and every validated editor. The event handlers copy editor text and caret into
 * formulaTextBox, refresh formula references, resolve custom-source auto-complete through
 * isAutoCompleteActive and dragFillLabel, and decide when leaving the editor stops editing.
 * CommitNewRowFromEdit adds an unbound row when the user edits the new-row placeholder, then
 * restores the editor's text, selection and dropdown.
 */
namespace FarPoint.Win.Spread
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Runtime.Serialization;
	using System.Windows.Forms;
	using FarPoint.Win;
	using FarPoint.Win.Spread.CellType;
	using FarPoint.Win.Spread.Model;

	public partial class SpreadView : ISerializable, IDisposable, global::IFormulaContext
	{
		/// <summary>
		/// Ignores the passed control except when it has no form, in which case that control is
		/// returned. Otherwise it starts at the form's ActiveControl and follows
		/// IContainerControl.ActiveControl down until it reaches a non-container or a container
		/// with no active control. If the form has no active control, the result is null.
		/// </summary>
		internal System.Windows.Forms.Control GetDeepestActiveControl(System.Windows.Forms.Control control)
		{
			if (control.FindForm() == null)
			{
				return control;
			}
			control = control.FindForm().ActiveControl;
			while (true)
			{
				System.Windows.Forms.IContainerControl container = control as System.Windows.Forms.IContainerControl;
				if (container == null)
				{
					break;
				}
				if (container.ActiveControl == null)
				{
					return control;
				}
				control = container.ActiveControl;
			}
			return control;
		}
		/// <summary>
		/// Because &amp;&amp; binds tighter than ||, a GeneralEditor only joins the special list
		/// while the active editor is a MultiColumnComboBoxCellType; any control outside the list
		/// returns its Text.
		/// </summary>
		private string GetControlText(System.Windows.Forms.Control control)
		{
			if (control is FpSlider || control is FpCheckBox || control is FpButton || control is FarPoint.Win.Spread.CellType.FpList || control is FpMultiOption || control is FpCombo || control is FarPoint.Win.Spread.CellType.GeneralEditor && activeEditor is FarPoint.Win.Spread.CellType.MultiColumnComboBoxCellType)
			{
				if (control is FpCombo || control is FarPoint.Win.Spread.CellType.FpList)
				{
					return control.Text;
				}
				// An option control yields the item at its Value index, so Value 2 with a
				// three-item list returns List[2]; an index out of range falls through to the
				// final null.
				if (control is FpMultiOption)
				{
					FpMultiOption option = control as FpMultiOption;
					int index = option.Value;
					if (option != null && option.List != null && index > -1 && index < option.List.Count)
					{
						return (option.List[index]?.ToString() ?? "");
					}
				}
				else
				{
					// Slider, check box, button and the multi-column GeneralEditor take their text
					// from the cell value the active editor reports; with no active editor they
					// return null.
					if (activeEditor != null)
					{
						return (GetEditorCellValue(activeEditor, control, ActiveRow, this.ActiveColumn)?.ToString() ?? "");
					}
				}
			}
			else
			{
				return control.Text;
			}
			return null;
		}
		private void HandleEditorRefresh(object sender, System.EventArgs e)
		{
			AutoScrollToCursor();
		}
		/// <summary>
		/// Leaves the editor where it is when another sheet view is being edited, there is no
		/// editor or sheet, or the filter bar is visible. hideEditor collapses every editor to zero
		/// size instead of hiding it.
		/// </summary>
		private void UpdateEditorBounds2(bool hideEditor = false, bool scrollToCaret = false)
		{
			if (EditingSheetViewIndex != -1 && EditingSheetViewIndex != ActiveSheetIndex)
			{
				return;
			}
			if (editorControl == null)
			{
				return;
			}
			SheetView sheet = GetSheetView();
			if (sheet == null)
			{
				return;
			}
			if (sheet.isFilterBarVisible)
			{
				return;
			}
			// Any view-index mapping on rows or columns makes the code below ignore span geometry
			// and use the single active cell's segment.
			bool hasViewIndexMapping = sheet.Models.IsAnyColumnViewIndexSet() || sheet.Models.IsAnyRowViewIndexSet();
			bool hasVerticalRelations = HasVerticalChildRelations();
			bool hasHorizontalRelations = HasHorizontalChildRelations();
			int x, y, width, height;
			GridLine horizontalGridLine = sheet.HorizontalGridLine;
			GridLine verticalGridLine = sheet.VerticalGridLine;
			bool rightToLeft = IsRightToLeft();
			int lineWidth = 0;
			int lineStart = 0;
			int lineOffset = 0;
			int lineEnd = 0;
			GetGridLineSizes(sheet, verticalGridLine, horizontalGridLine, out lineOffset, out lineWidth, out lineStart, out lineEnd);
			int borderLeft = 0;
			int borderTop = 0;
			int borderRight = 0;
			this.GetCollapsedBorderSizes(lineWidth, lineStart, lineEnd, out borderLeft, out borderTop, out borderRight);
			int rowPane = this.GetActiveRowPane();
			int columnPane = this.GetActiveColumnPane();
			// The active panes may be moved for frozen trailing rows or columns before the
			// viewport and cell geometry are read from them.
			AdjustForFrozenTrailing(sheet, ref rowPane, ref columnPane);
			int viewportX = GetViewportX(columnPane);
			int viewportY = GetViewportY(rowPane);
			int viewportWidth = GetViewportWidth(columnPane, true);
			int viewportHeight = GetViewportHeight(rowPane, true);
			global::SheetSegment rowSegment = GetRowSegmentInPane(rowPane, sheet.ActiveRowIndex);
			global::AxisBand columnBand = this.GetColumnSegmentInPane(columnPane, sheet.ActiveColumnIndex);
			global::CellSpan cellSpan = this.GetCellStart(rowPane, columnPane, sheet.ActiveRowIndex, sheet.ActiveColumnIndex);
			StyleInfo style = new StyleInfo();
			if (editorControl == null)
			{
				return;
			}
			// Full bounds are computed only when the active row and column both have a visible
			// segment in their panes; otherwise the else branch zeroes everything.
			if (!hideEditor && rowSegment != null && columnBand != null)
			{
				int row, column, cellX, cellY, cellWidth, cellHeight;
				// Span geometry is used for merge kind 0, or for any kind other than 1 when edit
				// overflow is on and the span starts at the active cell.
				if (!hasViewIndexMapping && cellSpan != null && (cellSpan.MergeKind != 1 && AllowEditOverflow && cellSpan.Row == rowSegment.Index && cellSpan.Column == columnBand.Index || cellSpan.MergeKind == 0))
				{
					row = cellSpan.Row;
					column = cellSpan.Column;
					global::AxisBandList columnBands = GetColumnPane(columnPane, true);
					// Clamps the span's start to the pane's first visible band and trims the width
					// by the same amount: band start 100, span X 40, width 200 gives cellX 100 and
					// width 140 in left-to-right layout.
					cellX = IsRightToLeft() ? Math.Min(columnBands[0].Start, cellSpan.X) : Math.Max(columnBands[0].Start, cellSpan.X);
					cellY = cellSpan.Y;
					cellWidth = cellSpan.Width - (cellX - cellSpan.X);
					cellHeight = cellSpan.Height;
				}
				else
				{
					row = rowSegment.Index;
					column = columnBand.Index;
					cellX = columnBand.Start;
					cellY = rowSegment.Origin;
					cellWidth = columnBand.Size;
					cellHeight = rowSegment.Size;
				}
				int frozenRows = sheet.FrozenRowCount;
				// When the active row is frozen and the scrolling pane's top row is the first row
				// after the frozen ones, the viewport height grows by pane 0's height so the clamp
				// below does not cut the editor off.
				if (row < frozenRows)
				{
					global::SegmentList frozenRowSegments = this.GetRowPane(0, true);
					if (frozenRowSegments.Count > 0 && GetViewportTopRow(0) == frozenRows)
					{
						viewportHeight += GetViewportHeight(0, true);
					}
				}
				int frozenColumns = sheet.FrozenColumnCount;
				// Same widening for a frozen active column, using pane 0's width.
				if (column < frozenColumns)
				{
					global::AxisBandList frozenColumnBands = this.GetColumnPane(0, true);
					if (frozenColumnBands.Count > 0 && GetViewportLeftColumn(0) == frozenColumns)
					{
						viewportWidth += GetViewportWidth(0, true);
					}
				}
				// Width is clamped to the viewport's right edge and kept non-negative: viewportX
				// 0, width 500, cellX 450 and cell width 100 give 50.
				if (IsLeftToRight())
				{
					cellWidth = Math.Max(0, Math.Min(cellWidth, viewportX + viewportWidth - cellX));
				}
				else
				{
					int leftEdge = GetViewportX(columnPane);
					if (column < frozenColumns)
					{
						leftEdge = GetViewportX(0);
					}
					// In right-to-left layout the left edge is the frozen pane's X for a frozen
					// column; cellX is pushed right of it before the width is clamped.
					cellX = Math.Max(cellX, leftEdge);
					cellWidth = Math.Max(0, Math.Min(cellWidth, viewportX + viewportWidth - cellX));
				}
				cellHeight = Math.Max(0, Math.Min(cellHeight, viewportY + viewportHeight - cellY));
				// The composite style is read at model coordinates; the third argument picks the
				// alternating-row style as row modulo AltRowCount.
				sheet.StyleModel.GetCompositeInfo(sheet.GetModelRowFromViewRow(row), sheet.GetModelColumnFromViewColumn(column), row % sheet.StyleModel.AltRowCount, style);
				// Left and right padding swap in right-to-left layout so the inset mirrors the
				// cell.
				if (rightToLeft)
				{
					CellPadding padding = style.CellPadding;
					int left = padding.Left;
					padding.Left = padding.Right;
					padding.Right = left;
					style.CellPadding = padding;
				}
				Rectangle bounds;
				// With enhanced border collapse the rectangle is the raw cell less one pixel in
				// width and height, moved one pixel right in right-to-left layout; otherwise
				// GetCellBounds subtracts border and grid-line sizes.
				if (spreadControl.UsesEnhancedBorderCollapse())
				{
					bounds = new Rectangle(rightToLeft ? cellX + 1 : cellX, cellY, cellWidth - 1, cellHeight - 1);
				}
				else
				{
					IBorder border = style.Border;
					bounds = GetCellBounds(sheet, border, verticalGridLine, horizontalGridLine, cellX, cellY, cellWidth, cellHeight);
				}
				x = bounds.X;
				y = bounds.Y;
				width = bounds.Width;
				height = bounds.Height;
				// A span that crosses the frozen column or frozen row boundary is widened by the
				// layout's BottomHit or RightHit and then clamped to the viewport again.
				if (cellSpan != null)
				{
					global::GridLayout layout = GetRowHeaderPane(true);
					if (layout.BottomHit > 0 && frozenColumns > 0 && cellSpan.StartColumn < frozenColumns && frozenColumns <= cellSpan.EndColumn)
					{
						width += layout.BottomHit;
						width = Math.Max(0, Math.Min(width, viewportX + viewportWidth - cellX));
					}
					if (layout.RightHit > 0 && frozenRows > 0 && cellSpan.StartRow < frozenRows && frozenRows <= cellSpan.EndRow)
					{
						height += layout.RightHit;
						height = Math.Max(0, Math.Min(height, viewportY + viewportHeight - cellY));
					}
				}
				if (AllowEditOverflow)
				{
					AdjustEditorBounds(editorControl, ref x, ref y, ref width, ref height, false);
				}
				// Clips the top and left (or the right side in right-to-left layout) to the
				// viewport. A negative clipped size collapses to 0 at coordinate 0.
				if (frozenEdgeMode == SpreadView.DragEdge.Top || forceOverflowClip || !hasHorizontalRelations || !hasVerticalRelations)
				{
					int edge = Math.Max(y, viewportY);
					int overlap = edge - y;
					if (overlap > 0)
					{
						y = edge;
						height -= overlap;
						if (height < 0)
						{
							height = 0;
							y = 0;
						}
					}
					if (IsLeftToRight())
					{
						edge = Math.Max(x, viewportX);
						overlap = edge - x;
						if (overlap > 0)
						{
							x = edge;
							width -= overlap;
						}
					}
					else
					{
						width = Math.Min(viewportX + viewportWidth - x, width);
					}
					if (width < 0)
					{
						width = 0;
						x = 0;
					}
				}
				// With padding and an overlay, the overlay covers the whole cell and the editor is
				// inset by the padding scaled by ScaleDimensionX.
				if (!style.CellPadding.IsEmpty && overlayControl != null)
				{
					overlayControl.SetBounds(x, y, width, height);
					Rectangle paddedBounds = new Rectangle(x, y, width, height);
					paddedBounds = CellType.BaseCellType.ApplyCellPadding(style.CellPadding, paddedBounds, sheet.ScaleDimensionX);
					editorControl.SetBounds(paddedBounds.X, paddedBounds.Y, paddedBounds.Width, paddedBounds.Height);
					editorControl.Refresh();
				}
				else
				{
					if (overlayControl != null)
					{
						overlayControl.SetBounds(x, y, width, height);
					}
					editorControl.SetBounds(x, y, width, height);
					editorControl.Refresh();
				}
				// The caret scroll targets the form's deepest active control, and only when that
				// control is a TextBoxBase.
				if (scrollToCaret && editorControl.FindForm() != null)
				{
					System.Windows.Forms.Control activeControl = GetDeepestActiveControl(editorControl);
					System.Windows.Forms.TextBoxBase textBox = activeControl as System.Windows.Forms.TextBoxBase;
					if (textBox != null)
					{
						textBox.ScrollToCaret();
					}
				}
				// Each validated editor copies the final editor bounds together with the sheet
				// zoom.
				if (activeEditors != null && activeEditors.Count > 0)
				{
					foreach (global::ValidatedCellEditor editor in activeEditors)
					{
						editor.ApplyBounds(editorControl.Bounds, sheet.ZoomFactor);
					}
					return;
				}
			}
			else
			{
				if (overlayControl != null)
				{
					overlayControl.SetBounds(0, 0, 0, 0);
				}
				if (editorControl != null)
				{
					editorControl.SetBounds(0, 0, 0, 0);
				}
				if (activeEditors != null && activeEditors.Count > 0)
				{
					foreach (global::ValidatedCellEditor editor in activeEditors)
					{
						editor.SetBounds(0, 0, 0, 0);
					}
					return;
				}
			}
		}
		/// <summary>
		/// A formula editor with no selection clears the pending formula ranges; editors
		/// implementing ICellEditVeto get their overflow applied on entry.
		/// </summary>
		private void HandleEditorEnter(object sender, System.EventArgs e)
		{
			System.Windows.Forms.Control editor = editorControl;
			global::IFormulaEditor2 formulaEditor = editor as global::IFormulaEditor2;
			if (formulaEditor != null && !formulaEditor.HasSelection)
			{
				this.ClearPendingFormulaRanges();
			}
			if (editor is global::ICellEditVeto)
			{
				this.ApplyEditorOverflow(editor);
			}
		}
		/// <summary>
		/// Leaving counts only when focus has really left the editor, so focus moving between its
		/// child controls is ignored.
		/// </summary>
		private void HandleEditorLeave(object sender, System.EventArgs e)
		{
			System.Windows.Forms.Control editor = editorControl;
			if (editor == null || editor.ContainsFocus)
			{
				return;
			}
			global::IFormulaEditor2 formulaEditor = editor as global::IFormulaEditor2;
			global::IFormulaEditor2 cellEditor;
			if (formulaEditor != null && !formulaEditor.HasSelection)
			{
				this.ClearPendingFormulaRanges();
			}
			else
			{
				// Focus that has moved into the combo's dropped list, into a sub-editor, or into
				// an open dialog still belongs to the edit, so the method returns without stopping
				// editing.
				FpCombo combo = editor as FpCombo;
				BaseCellType cellType;
				ICommonDialogSupport dialogSupport;
				GeneralEditor generalEditor;
				if (combo != null)
				{
					System.Windows.Forms.ListBox droppedList = combo.GetDroppedList();
					if (droppedList != null && droppedList.Parent != null && droppedList.Parent.ContainsFocus)
					{
						return;
					}
				}
				cellType = activeEditor as BaseCellType;
				if (cellType != null && cellType.SubEditor != null)
				{
					System.Windows.Forms.Control subEditorControl = cellType.SubEditor.GetSubEditorControl();
					if (subEditorControl != null && (subEditorControl.ContainsFocus || subEditorControl.Parent != null && subEditorControl.Parent.ContainsFocus))
					{
						return;
					}
				}
				dialogSupport = activeEditor as ICommonDialogSupport;
				if (dialogSupport != null && dialogSupport.DialogShowing)
				{
					return;
				}
				generalEditor = editor as FarPoint.Win.Spread.CellType.GeneralEditor;
				if (generalEditor != null)
				{
					if (generalEditor.SubEditor != null)
					{
						ISubEditor subEditor = ((FarPoint.Win.Spread.CellType.GeneralEditor)editor).SubEditor;
						Control subControl = subEditor.GetSubEditorControl();
						if (subControl != null && (subControl.ContainsFocus || subControl.Parent != null && subControl.Parent.ContainsFocus))
						{
							return;
						}
					}
					if (generalEditor.AutoCompleteSource == AutoCompleteSource.CustomSource)
					{
						if (generalEditor.AutoCompleteMode == AutoCompleteMode.Append || generalEditor.AutoCompleteMode == AutoCompleteMode.SuggestAppend)
						{
							// Scans the custom source from the last entry down. An exact
							// case-sensitive match keeps that entry. Otherwise the last entry
							// assigned to match is the lowest-index one that equals the text or
							// starts with it, ignoring case: with entries "apple" and "apricot"
							// and text "ap", the result is "apple".
							if (generalEditor.AutoCompleteCustomSource.Count > 0 && isAutoCompleteActive)
							{
								string match = string.Empty;
								bool exactMatch = false;
								for (int i = generalEditor.AutoCompleteCustomSource.Count - 1; i >= 0; i--)
								{
									if (generalEditor.AutoCompleteCustomSource[i].Equals(generalEditor.Text, StringComparison.CurrentCulture))
									{
										generalEditor.Text = generalEditor.AutoCompleteCustomSource[i];
										exactMatch = true;
									}
									else
									{
										if (generalEditor.Text.Length > 0)
										{
											if (generalEditor.AutoCompleteCustomSource[i].Equals(generalEditor.Text, StringComparison.CurrentCultureIgnoreCase) || generalEditor.AutoCompleteCustomSource[i].Substring(0, Math.Min(generalEditor.Text.Length, generalEditor.AutoCompleteCustomSource[i].Length)).Equals(generalEditor.Text, StringComparison.CurrentCultureIgnoreCase))
											{
												match = generalEditor.AutoCompleteCustomSource[i];
											}
										}
									}
								}
								if (!exactMatch && match != string.Empty)
								{
									generalEditor.Text = match;
								}
							}
						}
					}
					// The flag is cleared on every GeneralEditor leave, even when no completion
					// ran.
					this.isAutoCompleteActive = false;
				}
			}
			// While a mouse button is down, IsMouseInFilterBar is set when the pointer, in spread
			// client coordinates, maps to both a row and a column (neither is -2) in the
			// row-header layout.
			if ((int)System.Windows.Forms.Control.MouseButtons != 0)
			{
				global::GridLayout layout = GetRowHeaderPane(true);
				int row = this.GetActiveRowPane();
				int column = this.GetActiveColumnPane();
				System.Drawing.Point mousePosition = System.Windows.Forms.Control.MousePosition;
				mousePosition = spreadControl.PointToClient(mousePosition);
				if ((row = layout.FindRowForCell(mousePosition.X, mousePosition.Y)) != -2)
				{
					if ((column = layout.FindColumnForCell(mousePosition.X, mousePosition.Y)) != -2)
					{
						this.IsMouseInFilterBar = true;
					}
				}
			}
			cellEditor = ActiveCellEditor;
			// Editing stops when there is no cell editor; or when the mouse is not in the filter
			// bar, the editor is unfocused and its caret is not at the end; or when the editor is
			// clean and neither it nor the owner holds focus.
			if (cellEditor == null || (!this.IsMouseInFilterBar && !cellEditor.Focused && !cellEditor.IsCaretAtEnd || !cellEditor.IsDirty && !Owner.Focused && !cellEditor.ContainsFocus && !Owner.ContainsFocus))
			{
				RalraNo spread = spreadControl;
				// Short-circuiting means StopCellEditing runs only when no validation error is
				// showing and the spread is not suppressing stops; lost focus is raised only if
				// the stop succeeded and the spread is unfocused.
				if (!this.IsShowingValidationError && spread != null && !spread.SuppressStopEditing && StopCellEditing() && !spread.Focused)
				{
					spread.RaiseLostFocus();
				}
			}
			// While in interactive edit mode, the formula bar's caret follows the editor's
			// selection start, read from a SuperEditBase or a TextBoxBase.
			if (IsInteractive && EditMode && formulaTextBox != null && formulaTextBox == cellEditor && !formulaTextBox.ContainsFocus)
			{
				SuperEditBase superEdit = editor as SuperEditBase;
				if (superEdit != null)
				{
					formulaTextBox.SelectionStart = superEdit.SelectionStart;
				}
				else
				{
					System.Windows.Forms.TextBoxBase textBox = editor as System.Windows.Forms.TextBoxBase;
					if (textBox != null)
					{
						formulaTextBox.SelectionStart = textBox.SelectionStart;
					}
				}
			}
			if (cellEditor != null && cellEditor.ContainsFocus)
			{
				RefreshLayoutHierarchy(true, true);
			}
		}
		/// <summary>
		/// Repaints the row headers only when the highlight actually changes.
		/// </summary>
		private void SetRowHeaderHighlight(bool highlight)
		{
			if (highlight != rowHeaderHighlight)
			{
				rowHeaderHighlight = highlight;
				InvalidateRowHeaderCells(-1, -1, -1, -1);
			}
		}
		private void HandleEditorChanged(object sender, System.EventArgs e)
		{
			// The edit-change event is raised before the null check, so listeners see it even
			// without an editor control.
			spreadControl.RaiseEditChange(this, editorControl, ActiveRow, this.ActiveColumn);
			if (editorControl == null)
			{
				return;
			}
			global::FormulaReference[] previousReferences = this.FormulaReferences;
			// The formula bar mirrors the editor's text unless IsFormulaEditing2 is set.
			// SkipListSync blocks the copy for slider, check box and combo editors, list editors
			// never copy, and formula editors use SetTextInternal instead of the Text setter.
			if (formulaTextBox != null && !IsFormulaEditing2)
			{
				if (editorControl is FpSlider)
				{
					if (!SkipListSync)
					{
						formulaTextBox.SetTextInternal(((FpSlider)editorControl).Value.ToString() ?? "", false, true);
					}
				}
				else
				{
					if (editorControl is FpCheckBox || editorControl is FpCombo)
					{
						if (!SkipListSync)
						{
							formulaTextBox.SetTextInternal(editorControl.Text, false, true);
						}
					}
					else
					{
						if (!(editorControl is FarPoint.Win.Spread.CellType.FpList))
						{
							if (editorControl is global::IFormulaEditor2)
							{
								formulaTextBox.SetTextInternal(editorControl.Text, false, true);
							}
							else
							{
								formulaTextBox.Text = editorControl.Text;
							}
						}
					}
				}
				if (editorControl is SuperEditBase)
				{
					formulaTextBox.CaretPosition = (editorControl as SuperEditBase).SelectionStart;
				}
				if (editorControl == null)
				{
					return;
				}
			}
			// The previous references are passed to RefreshRanges so it can update the highlighted
			// ranges from the old set to the new one.
			global::IFormulaEditor2 cellEditor = ActiveCellEditor;
			if (cellEditor != null)
			{
				this.FormulaReferences = cellEditor.References;
				this.RefreshRanges(previousReferences);
			}
			if (sender is GeneralEditor)
			{
				TextBox textBox = ((FarPoint.Win.Spread.CellType.GeneralEditor)editorControl).EditorTextBox;
				// Auto-complete is active only for a custom source in an Append mode, with the
				// caret at the end of the text, a non-empty source, and text different from
				// dragFillLabel. If the text equals dragFillLabel, the flag is cleared instead.
				if (!AutoCompleteSuppressed)
				{
					if (!dragFillLabel.Equals(textBox.Text))
					{
						isAutoCompleteActive = textBox.AutoCompleteSource == AutoCompleteSource.CustomSource
							&& (textBox.AutoCompleteMode == AutoCompleteMode.Append || textBox.AutoCompleteMode == AutoCompleteMode.SuggestAppend)
							&& textBox.SelectionStart == textBox.Text.Length && textBox.AutoCompleteCustomSource.Count > 0;
					}
					else
					{
						isAutoCompleteActive = false;
						dragFillLabel = textBox.Text;
					}
				}
				else
				{
					// AutoCompleteSuppressed lasts for one change only: it is reset here and the
					// current text is recorded in dragFillLabel.
					AutoCompleteSuppressed = false;
					dragFillLabel = textBox.Text;
					isAutoCompleteActive = false;
				}
			}
			if (editorControl is FpSlider)
			{
				return;
			}
			// Overflow is reapplied for ICellEditVeto editors and for editors whose type name
			// starts with "Gc", using the sender as the control.
			if (activeEditor is global::ICellEditVeto)
			{
				this.ApplyEditorOverflow((System.Windows.Forms.Control)sender);
			}
			if (activeEditor.GetType().Name.StartsWith("Gc"))
			{
				this.ApplyEditorOverflow((System.Windows.Forms.Control)sender);
			}
			SheetView sheet;
			if ((sheet = GetSheetView()) != null && sheet.ShowEditingRowSelector)
			{
				this.SetRowHeaderHighlight(true);
			}
		}
		/// <summary>
		/// Acts only when the sheet has a data source, the active view row is the unbound new-row
		/// index, that model row is not bound, and the sheet can add rows.
		/// </summary>
		private void CommitNewRowFromEdit(object sender, EditorNotifyEventArgs e)
		{
			SheetView sheet = e.View.GetSheetView();
			int viewRow = sheet.ActiveRowIndex;
			int modelRow = sheet.GetModelRowFromViewRow(viewRow);
			IUnboundRowSupport unboundSupport = sheet.Models.Data as IUnboundRowSupport;
			if (sheet.DataSource != null && viewRow == sheet.UnBoundNewRowIndex && unboundSupport != null && !unboundSupport.IsRowBound(modelRow) && sheet.CanAddNew)
			{
				// Both flags are saved here and restored in finally, which also runs on the early
				// returns below; isLoadingFormulas and isAddingUnboundRow stay true throughout.
				bool wasClipboardBusy = IsClipboardBusy;
				bool wasOverlayVisible = IsOverlayVisible;
				try
				{
					bool wasDroppedDown = false;
					string text;
					int optionValue, selectionStart, selectionLength;
					bool modified;
					int newRow;
					// The dropdown state is read before editing is cancelled so the list can be
					// reopened on the same control afterwards.
					if (e.EditingControl is FpCombo)
					{
						FpCombo combo = (FpCombo)e.EditingControl;
						wasDroppedDown = combo.DroppedDown;
					}
					else
					{
						if (e.EditingControl is FarPoint.Win.Spread.CellType.MultiColumnEditor)
						{
							FarPoint.Win.Spread.CellType.MultiColumnEditor multiColumnEditor = (FarPoint.Win.Spread.CellType.MultiColumnEditor)e.EditingControl;
							wasDroppedDown = multiColumnEditor.IsSubEditorShown;
						}
					}
					sheet.isLoadingFormulas = true;
					isAddingUnboundRow = true;
					IsClipboardBusy = false;
					IsOverlayVisible = false;
					text = string.Empty;
					optionValue = -1;
					selectionStart = 0;
					selectionLength = 0;
					modified = false;
					// Selection, text, option value and the rich-text Modified flag are saved so
					// they can be written back into the same editing control after the edit
					// restarts.
					if (e.EditingControl is FarPoint.Win.Spread.CellType.IEditorSupport)
					{
						selectionStart = ((FarPoint.Win.Spread.CellType.IEditorSupport)e.EditingControl).SelectionStart;
						selectionLength = ((FarPoint.Win.Spread.CellType.IEditorSupport)e.EditingControl).SelectionLength;
					}
					else
					{
						if (e.EditingControl is FarPoint.Win.Spread.CellType.RichTextEditor)
						{
							selectionStart = ((FarPoint.Win.Spread.CellType.RichTextEditor)e.EditingControl).SelectionStart;
							selectionLength = ((FarPoint.Win.Spread.CellType.RichTextEditor)e.EditingControl).SelectionLength;
							modified = ((FarPoint.Win.Spread.CellType.RichTextEditor)e.EditingControl).Modified;
						}
						else
						{
							SuperEditBase superEdit = e.EditingControl as SuperEditBase;
							if (superEdit != null)
							{
								selectionStart = superEdit.SelectionStart;
								selectionLength = superEdit.SelectionLength;
							}
						}
					}
					if (e.EditingControl != null)
					{
						text = e.EditingControl.Text;
					}
					if (e.EditingControl is FpMultiOption)
					{
						optionValue = ((FpMultiOption)e.EditingControl).Value;
					}
					// Editing is cancelled before the row is added; the values captured above are
					// what keep the user's input.
					this.CancelCellEditing();
					// The new row is appended after the current last row: with 10 rows it becomes
					// row 10 and the new-row index.
					newRow = sheet.DataModel.RowCount;
					unboundSupport.AddUnboundRows(newRow, 1);
					sheet.UnBoundNewRowIndex = newRow;
					sheet.lastDesignIndex = sheet.ActiveRowIndex;
					this.EditMode = true;
					if (e.EditingControl != null)
					{
						e.EditingControl.Text = text;
					}
					if (optionValue != -1)
					{
						((FpMultiOption)e.EditingControl).Value = optionValue;
					}
					if (e.EditingControl is FarPoint.Win.Spread.CellType.IEditorSupport)
					{
						((FarPoint.Win.Spread.CellType.IEditorSupport)e.EditingControl).SelectionStart = selectionStart;
						((FarPoint.Win.Spread.CellType.IEditorSupport)e.EditingControl).SelectionLength = selectionLength;
					}
					else
					{
						if (e.EditingControl is FarPoint.Win.Spread.CellType.RichTextEditor)
						{
							((FarPoint.Win.Spread.CellType.RichTextEditor)e.EditingControl).SelectionStart = selectionStart;
							((FarPoint.Win.Spread.CellType.RichTextEditor)e.EditingControl).SelectionLength = selectionLength;
							((FarPoint.Win.Spread.CellType.RichTextEditor)e.EditingControl).Modified = modified;
						}
						else
						{
							SuperEditBase restoredEdit = e.EditingControl as SuperEditBase;
							if (restoredEdit != null)
							{
								restoredEdit.SelectionStart = selectionStart;
								restoredEdit.SelectionLength = selectionLength;
							}
						}
					}
					// Combo and multi-column editors that hold text get the caret moved to the end
					// of the text.
					if (e.EditingControl is FpCombo || e.EditingControl is FarPoint.Win.Spread.CellType.MultiColumnEditor)
					{
						if (!string.IsNullOrEmpty(e.EditingControl.Text))
						{
							SuperEditBase textEdit = e.EditingControl as SuperEditBase;
							textEdit.SelectionStart = textEdit.Text.Length;
						}
					}
					// Reopens a dropdown that was open before. An editable combo, or a
					// multi-column sub-editor control, takes focus and returns; otherwise the
					// multi-column editor itself is focused.
					if (wasDroppedDown)
					{
						FpCombo droppedCombo = e.EditingControl as FpCombo;
						if (droppedCombo != null)
						{
							droppedCombo.ShowList(true);
							if (!string.IsNullOrEmpty(droppedCombo.Text))
							{
								droppedCombo.SelectionStart = droppedCombo.Text.Length;
							}
							if (droppedCombo.Editable)
							{
								droppedCombo.Focus();
								return;
							}
						}
						else
						{
							if (e.EditingControl is FarPoint.Win.Spread.CellType.MultiColumnEditor)
							{
								FarPoint.Win.Spread.CellType.MultiColumnEditor multiEditor = (FarPoint.Win.Spread.CellType.MultiColumnEditor)e.EditingControl;
								multiEditor.ShowSubEditor(true);
								if (!string.IsNullOrEmpty(multiEditor.Text))
								{
									multiEditor.SelectionStart = multiEditor.Text.Length;
								}
								System.Windows.Forms.Control subEditorControl = null;
								if (multiEditor.SubEditor != null)
								{
									if ((subEditorControl = multiEditor.SubEditor.GetSubEditorControl()) != null)
									{
										subEditorControl.Focus();
										return;
									}
								}
								multiEditor.Focus();
							}
						}
					}
				}
				finally
				{
					// Runs on every exit path and restores the state captured before the try.
					sheet.isLoadingFormulas = false;
					isAddingUnboundRow = false;
					IsClipboardBusy = wasClipboardBusy;
					IsOverlayVisible = wasOverlayVisible;
				}
			}
		}
	}
}
