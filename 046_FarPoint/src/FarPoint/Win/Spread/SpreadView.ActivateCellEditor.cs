/*
 * Runs the filter bar of a SpreadView: opening an editor on a filter-bar cell, giving that editor
 * its input scope and IME settings, tracking mouse down and hover over the filter bar, and
 * painting the filter-bar header cell. A left click goes through HandleFilterBarMouseDown, which
 * raises the click events, checks the column's filter-bar style, creates a HideRowFilter when the
 * sheet has none, and then calls ActivateCellEditor. ActivateCellEditor stops any other editor,
 * builds a control from the style's editor, places it inside editorOverlay and forwards the key or
 * mouse event that started editing. The editor is kept in the shared fields activeEditor2 and
 * activeEditorControl, the edited column in FilterBarActiveRow and the hovered column in
 * hoverFilterBarRow. ApplyImeMode relies on ResolveImeSentenceMode, which carries saved sentence
 * modes from one call to the next in the control's CurrentImeSentenceMode, ActiveImeSentenceMode
 * and CurrentSentenceMode.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.Win;


namespace FarPoint.Win.Spread
{
	public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
	{
        /// <summary>
        /// Opens an editor on the filter-bar cell of a column in a column pane. With layoutOnly
        /// set, it only recomputes and reapplies the bounds of editorOverlay and
        /// activeEditorControl, without stopping editors, raising errors or moving focus. A
        /// negative column falls back to FilterBarActiveRow. The method returns quietly at each
        /// gate: a modeless form, locked focus, an active windowless object, no visible filter bar,
        /// design mode, a locked or static editor, or a null editor or control. The event e is
        /// forwarded to the new control, so the key or click that started editing reaches it.
        /// </summary>
        internal void ActivateCellEditor(EventArgs e, int column, int columnPane, bool layoutOnly = false)
        {
            if (IsModelessFormShowing) { return; }
            // A null spreadControl or an active windowless object on it blocks editing, as does
            // focusLocked.
            if ((focusLocked) || (spreadControl == null) || ((spreadControl != null) && (spreadControl.ActiveWindowlessObject != null)))
            {
                return;
            }
            SheetView sheet = GetSheetView();
            // Editing needs a sheet in FilterBar auto-filter mode with a filter bar taller than
            // zero, usable column visibility, and a filter bar that is not suppressed.
            if (((sheet == null) || (isFilterBarSuppressed == true)) || (((sheet.AutoFilterMode != AutoFilterMode.FilterBar) || (sheet.FilterBar.Height <= 0)) || (sheet.IsColumnVisibleAvailable == false)))
            {
                return;
            }
            // FilterBarActiveRow holds the column index of the filter cell being edited (it is set
            // from filterColumn further down), so passing -1 targets that cell again. If nothing
            // is being edited, it is also negative and the method stops at the next check.
            if (column < 0)
            {
                column = FilterBarActiveRow;
            }

            if (column < 0)
            {
                return;
            }

            if (layoutOnly == false)
            {
                // If this same cell in the same pane already has an editor and e is not a key
                // press, focus is only restored and nothing is rebuilt. A KeyPressEventArgs skips
                // this shortcut, so the typed character goes to a freshly started editor.
                if (((!(e is System.Windows.Forms.KeyPressEventArgs)) && (FilterBarEditMode) && (FilterBarActiveRow == column) && (GetActiveColumnPaneIndex() == columnPane)))
                {
                    if (((activeEditorControl.ContainsFocus == false) && (activeEditorControl.CanFocus)))
                    {
                        activeEditorControl.Focus();
                        return;
                    }
                    if (((Owner.CanFocus == false)))
                    {
                        // When the owner cannot take focus through Control.Focus, a message is
                        // posted to its window handle instead, and the method returns.
                        PostMessage(Owner.Handle, 7u, 0, 0);
                    }
                    return;
                }

                // isFocusingSpread guards against re-entry, since focusing spreadControl can raise
                // events that call back into this method. The flag is set only around the Focus
                // call.
                if ((isFocusingSpread))
                {
                    return;
                }
                isFocusingSpread = true;
                this.spreadControl.Focus();
                isFocusingSpread = false;

                // In permanent edit mode, an editor is not opened if spreadControl could not get
                // focus.
                if (((this.spreadControl.ContainsFocus == false) && (this.EditModePermanentInternal == true)))
                {
                    return;
                }
            }

            GridLine horizontalGridLine = sheet.FilterBarHorizontalGridLine;
            GridLine verticalGridLine = sheet.FilterBarVerticalGridLine;
            bool rightToLeft = IsRightToLeftLayout();
            int gridTop = 0;
            int gridRight = 0;
            int gridLeft = 0;
            int gridBottom = 0;
            // The grid-line thicknesses of the filter bar feed ComputeBorderSizes.
            GetGridLineSizes(sheet, verticalGridLine, horizontalGridLine, out gridLeft, out gridTop, out gridRight, out gridBottom);
            int borderLeft = 0;
            int borderRight = 0;
            int borderTop = 0;
			ComputeBorderSizes(gridTop, gridRight, gridBottom, out borderLeft, out borderRight, out borderTop);

            OperationMode operationMode = this.OperationMode;
            GridLayout2 layout = GetViewportLayout(true);
            int viewportX = GetViewportX(columnPane);
            // The filter-bar row starts right below the laid-out content above it. For example,
            // TopEdge 0 and ContentHeight 40 put the editor's cell at y = 40.
            int filterBarY = layout.TopEdge + layout.ContentHeight;
            int viewportWidth = GetViewportWidth(columnPane, true);
            // layout.Flags is read as the filter-bar row height here, as it is in
            // HandleFilterBarMouseDown and PaintFilterBarHeader.
            int filterBarHeight = layout.Flags;

            // A sheet in design mode never opens a filter-bar editor, and this check applies in
            // layoutOnly mode as well.
            bool canEdit = (sheet.DesignMode == false);
			if ((!(canEdit)))
			{
				return;
			}

			int editorX, editorY, editorWidth, editorHeight;
			SpreadViewportInfo viewportInfo = GetCurrentViewportInfo();
			// When the column is the pane's leftmost column and is partly scrolled off (left
			// offset above zero), it is scrolled fully into view first, so the segment measured
			// next starts at its real left edge. This is skipped in layoutOnly mode.
			if ((((!(layoutOnly)) && ((((((0 <= columnPane) && (columnPane < viewportInfo.ColumnPaneCount)) 
			 && (column == viewportInfo.LeftColumn[columnPane])) && ((GetViewportLeftOffset(columnPane) > 0))))))))
			{
				int itemLeft=contentHorizonLayoutEngine.GetItemBounds(column).Left;
				ScrollLayoutCellIntoView(0, columnPane, itemLeft, false, true);
			}

			// A null segment (the column is not in this pane) skips all editor work and goes
			// straight to the FilterBarEditMode block at the end.
			ColumnSegment segment = GetColumnPaneSegment(columnPane, column);
			StyleInfo style = new StyleInfo();
			Appearance appearance = new Appearance();
			int filterColumn = -1;
			if (segment != null)
			{
				if ((layoutOnly == false))
				{
					// An open filter-bar editor and then an open cell editor are stopped first. If
					// either refuses to stop, the method returns and the old editor stays.
					if (((activeEditorControl != null)))
					{
						bool filterStopped=StopFilterBarEditing();
                        if ((!(filterStopped)))
                        {
							return;
						}
					}
					if ((editorControl != null))
					{
						bool editStopped=StopCellEditing();
                        if ((!(editStopped)))
                        {
							return;
						}
					}
					// The selection is repainted before the viewport changes. In touch mode the
					// selection gripper is also turned off.
					if ((IsTouchStatus))
					{
						touchSelectionGripperShouldBePainted = false;
						GetActiveWorkbook().RefreshSelectionPaint();
					}
					else if (PaintSelectionBorder == true)
					{
						GetActiveWorkbook().RefreshSelectionPaint();
					}
					int rowPane = GetActiveRowPaneIndex();
					// The pane that holds the filter cell becomes the active viewport, paired with
					// the current row pane.
					this.SetActiveViewportInternal(rowPane, columnPane, true);
				}
				filterColumn = segment.Index;
				int cellX = segment.Start;
				int cellY = filterBarY;
				int cellWidth = segment.Width;
				int cellHeight = filterBarHeight;
				int frozenColumnCount = sheet.FrozenColumnCount;
				// For a frozen column, when this pane's last column is directly followed by the
				// first column of pane 0, pane 0's width is added to viewportWidth. The width
				// clamp below then lets the cell run into pane 0.
				if (filterColumn < frozenColumnCount)
				{
					ColumnSegmentList paneSegments = this.GetColumnPane(columnPane, true);
					ColumnSegmentList frozenSegments = this.GetColumnPane(0, true);
					if (((frozenSegments.Count > 0) && (paneSegments[paneSegments.Count - 1].Index + 1 == frozenSegments[0].Index)))
					{
						viewportWidth += this.GetViewportWidth((0), true);
					}
				}

				// In left-to-right layout, the width is cut at the viewport's right edge and never
				// drops below zero. For example, viewportX 40, viewportWidth 300, cellX 300 and
				// cellWidth 100 give min(100, 340 - 300) = 40.
				if ((IsLeftToRight() == true))
				{
					cellWidth = System.Math.Max(0, System.Math.Min(cellWidth, (viewportX + viewportWidth) - cellX));
				}
				else
				{
					// Frozen columns measure their left edge against pane 0 instead of this pane.
					int paneX = GetViewportX(columnPane);
					if (filterColumn < frozenColumnCount)
					{
						paneX = GetViewportX(0);
					}
					// A cell that starts left of the pane is trimmed to the pane edge. For
					// example, cellX 30, cellWidth 80 and paneX 50 give cellX 50 and cellWidth 60;
					// the right-edge clamp then applies as in the left-to-right case.
					if ((cellX < paneX))
					{
						cellWidth = (cellX + cellWidth) - paneX;
						cellX = paneX;
					}
					cellWidth = System.Math.Max(0, System.Math.Min(cellWidth, (viewportX + viewportWidth) - cellX));
				}

                // The style comes from the filter-bar inner style model at row 0. The view column
                // is converted to a model column before the lookup.
                DefaultSheetStyleModel filterStyleModel = sheet.FilterBarInnerStyleModel;
				if ((filterStyleModel != null))
				{
					int modelColumn = sheet.GetModelColumnFromViewColumn(filterColumn);
					((BaseSheetStyleModel)filterStyleModel).GetCompositeInfo(0, modelColumn, -1, style);
				}

				if (!layoutOnly)
				{
					// The lock check runs when the workbook's legacy Protect behavior flag is set
					// or the style sets Locked explicitly. A cell that is locked on a protected
					// sheet raises CellIsLocked. RaiseEditError runs only when
					// RaiseErrorWithDefaults returns false.
					if (((((sheet.Worksheet.WorkbookImpl.LegacyBehaviors & LegacyBehaviors.Protect) != 0)) | (style.IsLockedSet())))
					{
						if ((((style.Locked) && (sheet.Protect))))
						{
							if (!this.spreadControl.RaiseErrorWithDefaults(this, true, EditError.CellIsLocked, activeEditorRow, filterColumn, SpreadResources.ResourceStrings2.GetString("EditError.CellIsLocked"), null, false))
							{
								this.spreadControl.RaiseEditError(this, EditError.CellIsLocked, activeEditorRow, filterColumn);
							}
							return;
						}
					}
					// activeEditor2 keeps the style's editor for the rest of the edit. A style
					// with no editor cannot be edited.
					activeEditor2 = style.Editor;
					if ((activeEditor2 == null))
					{
						return;
					}
					// An editor that reports itself as static is refused with the same
					// CellIsLocked error as a locked cell.
					if (((activeEditor2 is IStaticSupport) && ((((IStaticSupport)activeEditor2).Static == true))))
					{
						if (!this.spreadControl.RaiseErrorWithDefaults(this, true, EditError.CellIsLocked, activeEditorRow, filterColumn, SpreadResources.ResourceStrings2.GetString("EditError.CellIsLocked"), null, false))
						{
							this.spreadControl.RaiseEditError(this, EditError.CellIsLocked, activeEditorRow, filterColumn);
						}
						return;
					}
				}
					// Appearance is rebuilt in layoutOnly mode too, because the bounds below
					// depend on its padding, and a fresh control is built only outside that mode.
					style.CellPadding.Reset();
					style.GetAppearance(appearance);
					if ((appearance.Font == null))
					{
						// A style with no font uses spreadControl's font.
						appearance.Font = this.spreadControl.Font;
					}
					VisualStyles visualStyles = defaultVisualStyles;

					// Visual styles resolve in order: the appearance's own value, then the sheet's
					// value unless it is Auto, then defaultVisualStyles.
					if (((sheet != null) && (sheet.VisualStyles != VisualStyles.Auto)))
					{
						visualStyles = sheet.VisualStyles;
					}

					appearance.VisualStyles = (appearance.VisualStyles == VisualStyles.Auto ? visualStyles : appearance.VisualStyles);
					IFilterItem filterItem = sheet.GetColumnFilterItem(filterColumn);

					// General alignment is resolved by the renderer, when it implements
					// IRenderAlignment, from the column's filter item.
					if (appearance.HorizontalAlignment == CellHorizontalAlignment.General)
					{
						if ((style.Renderer != null && style.Renderer is FarPoint.Win.Spread.IRenderAlignment))
						{
							appearance.HorizontalAlignment = ((FarPoint.Win.Spread.IRenderAlignment)style.Renderer).GetHorizontalAlignment(filterItem);
						}
					}

					if ((!layoutOnly))
					{
						// The previous filter-bar editor control is removed before the new control
						// is requested.
						RemoveFilterBarEditor();

						appearance.TouchDropDownScale = TouchDropDownScale;

						if ((!(IsLeftToRight())))
						{
							appearance.RightToLeft = true;
						}

						// An editor that implements IReuseEditorControl is handed spreadControl
						// when the control is requested; other editors get only the appearance and
						// scale.
						if ((activeEditor2 is FarPoint.Win.Spread.CellType.IReuseEditorControl))
						{
							activeEditorControl = ((FarPoint.Win.Spread.CellType.IReuseEditorControl)activeEditor2).GetEditorControl(spreadControl, appearance, ScaleDimensionX);
						}
						else
						{
							activeEditorControl = activeEditor2.GetEditorControl(appearance, ScaleDimensionX);
						}

						if ((activeEditorControl == null))
						{
							return;
						}
						// A FilterBarEditor is told which sheet and filter column it serves.
						if ((activeEditorControl is FarPoint.Win.Spread.CellType.FilterBarEditor))
						{
							((FarPoint.Win.Spread.CellType.FilterBarEditor)activeEditorControl).sheetView = sheet;
							((FarPoint.Win.Spread.CellType.FilterBarEditor)activeEditorControl).filterColumn = filterColumn;
						}
						// Events are attached and the alignment is recorded before SetEditorValue
						// loads the column's filter item into the editor.
						AttachEditorEvents();
						activeEditorControl.CausesValidation = this.spreadControl.CausesValidation;
						cellAlignment = appearance.HorizontalAlignment;
						activeEditor2.SetEditorValue(filterItem);
						// The control is checked again after SetEditorValue; a null control ends
						// the method.
						if ((activeEditorControl == null))
						{
							return;
						}
						// The IME mode is applied only when autoImeEnabled is set; the input scope
						// is applied in every case.
						if ((autoImeEnabled == true))
						{
							this.ApplyImeMode(style, activeEditorControl);
						}
						this.ApplyInputScope(style, activeEditorControl);
					}

					IBorder border = style.Border;
					// The cell rectangle is narrowed by the style's border and the filter-bar grid
					// lines.
					Rectangle bounds = this.GetCellRectangle2(sheet, border, verticalGridLine, horizontalGridLine, cellX, cellY, cellWidth, cellHeight);
					editorX = bounds.X;
					editorY = bounds.Y;
					editorWidth = bounds.Width;
					editorHeight = bounds.Height;
					// The overlay takes the cell's back color only when it is fully opaque (alpha
					// 255); otherwise it keeps its current color.
					if ((appearance.BackColor.A == 255))
					{
						editorOverlay.BackColor = appearance.BackColor;
					}
					editorOverlay.TabStop = false;
					// The overlay covers the whole cell. The control set inside it is shrunk by
					// the padding, so the padding area shows the overlay.
					editorOverlay.SetBounds(editorX, editorY, editorWidth, editorHeight);

					if (!layoutOnly)
					{
						this.spreadControl.Controls.Add(editorOverlay);
					}

					// Padding is scaled and rounded to the nearest pixel. For example, left
					// padding 2, right padding 3 and scale 1.5 move x by (int)(3 + 0.5) = 3 and
					// shrink the width by (int)(7.5 + 0.5) = 8. The vertical values also use
					// ScaleDimensionX.
					editorX += (int)((appearance.CellPadding.Left * sheet.ScaleDimensionX) + 0.5f);
                    editorY += (int)((appearance.CellPadding.Top * sheet.ScaleDimensionX) + 0.5f);
                    editorWidth -= (int)(((appearance.CellPadding.Left + appearance.CellPadding.Right) * sheet.ScaleDimensionX) + 0.5f);
                    editorHeight -= (int)(((appearance.CellPadding.Top + appearance.CellPadding.Bottom) * sheet.ScaleDimensionX) + 0.5f);
                    activeEditorControl.SetBounds(editorX, editorY, editorWidth, editorHeight);

					// A layoutOnly call ends here, after repositioning.
					if ((layoutOnly))
					{
						return;
					}
					activeEditorControl.Visible = true;
					this.AttachFilterBarEvents();
					// Mouse capture is released so the new control can take mouse input.
					// hadCapture remembers whether it was held, which decides later whether a
					// mouse event is forwarded.
					bool hadCapture=Owner.Capture;
					if ((hadCapture))
					{
						Owner.Capture = false;
					}
					// cancelRequested is cleared for this edit; HandleFilterBarMouseDown reads it
					// when deciding whether to refocus the spread.
					cancelRequested = false;
					this.spreadControl.Controls.Add(activeEditorControl);
					// The overlay is sent behind the new control, so the control is drawn on top.
					editorOverlay.SendToBack();

					// StartEditing receives the triggering event and the select-all and clipboard
					// settings.
					activeEditor2.StartEditing(e, isSelectAllOnEdit, AutoClipboardInternal);

					if ((activeEditorControl == null))
					{
						return;
					}
					// Invalidate followed by Update repaints the overlay and the control at once
					// instead of waiting for the next paint message.
					editorOverlay.Invalidate();
					activeEditorControl.Invalidate();
					editorOverlay.Update();
					// A FilterBarCellType receives the images for its drop-down and date-picker
					// buttons.
					if (((activeEditor2 != null) && (activeEditor2 is FarPoint.Win.Spread.CellType.FilterBarCellType)))
					{
						FarPoint.Win.Spread.CellType.FilterBarCellType filterBarCellType = (activeEditor2 as FarPoint.Win.Spread.CellType.FilterBarCellType);
						filterBarCellType.customDropDownButtonImageActive = GetImage(16);
						filterBarCellType.customDropDownButtonImage = GetImage(17);
						filterBarCellType.customDatePickerButtonImage = GetImage(18);
					}

					activeEditorControl.Update();
					ResetMouseState();
					// The sheet's cell selection is cleared while a filter cell is being edited.
					sheet.SelectionModel.ClearSelection();
					// Unless FilterBarEditMode is on, the method stops before hooking validation
					// and before recording FilterBarActiveRow.
					if (!FilterBarEditMode)
					{
						return;
					}
					// Removing the handler before adding it keeps exactly one Validating
					// subscription if this control already had one.
					activeEditorControl.Validating -= new CancelEventHandler(HandleEditorValidating);
					activeEditorControl.Validating += new CancelEventHandler(HandleEditorValidating);
					// The edited column is recorded and redrawn, and a later call with column -1
					// resolves to it.
					FilterBarActiveRow = filterColumn;
					this.InvalidateColumnRange(FilterBarActiveRow, 1, true);

					// A KeyEventArgs is forwarded only outside permanent edit mode, while a
					// KeyPressEventArgs is always forwarded, so the typed character lands in the
					// editor.
					if ((e is KeyEventArgs))
					{
						if ((activeEditorControl != null && EditModePermanentInternal == false))
						{
							activeEditorControl.Focus();
							this.ForwardKeyDown(activeEditorControl, (KeyEventArgs)e);
						}
					}
					else if ((e is KeyPressEventArgs))
					{
						if ((activeEditorControl != null))
						{
							activeEditorControl.Focus();
							this.ForwardKeyPress(activeEditorControl, (KeyPressEventArgs)e);
						}
					}
					else if (((e is MouseEventArgs) && (hadCapture)))
					{
						{
							// A mouse event is forwarded only if capture was held before. A
							// GeneralEditor with an active sub-editor is not refocused, so focus
							// stays with the sub-editor.
							if (!activeEditorControl.Focused)
							{
								if (!(activeEditorControl is FarPoint.Win.Spread.CellType.GeneralEditor &&
									((FarPoint.Win.Spread.CellType.GeneralEditor)activeEditorControl).SubEditorActive))
									{
									activeEditorControl.Focus();
								}
							}
						}
						if ((activeEditorControl != null))
						{
                            ForwardMouseEvent(activeEditorControl, (MouseEventArgs)e);
                        }
					}
					else if ((EditModePermanentInternal == true))
					{
						// With no forwardable event in permanent edit mode, a GeneralEditor gets
						// focus through a posted message to its handle, and other controls through
						// Focus.
						if ((activeEditorControl is FarPoint.Win.Spread.CellType.GeneralEditor))
						{
							PostMessage(activeEditorControl.Handle, 7u, 0, 0);
						}
						else
						{
							activeEditorControl.Focus();
						}
					}
					else
					{
						activeEditorControl.Focus();
					}
			}


			// In filter-bar edit mode, the header is redrawn and any active windowless object is
			// dropped. With the enhanced shape engine, shape editing is also stopped and the shape
			// deselected before the control repaints at once.
			if ((FilterBarEditMode))
			{
				InvalidateFilterBarHeader();

				if ((spreadControl.ActiveWindowlessObject != null))
				{
					spreadControl.ActiveWindowlessObject = null;
					if (spreadControl.Features.EnhancedShapeEngine)
					{

						((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).Drawing.StopEditingShape();

						((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).Drawing.Deselect((GrapeCity.Spreadsheet.Drawing.Shape)null, false, true, true);
					}
					spreadControl.Invalidate();
					spreadControl.Update();
				}
			}
			return;
		}


		/// <summary>
		/// Passes an input scope to activeEditorControl when it implements IInputScopeSupport. The
		/// scope is the style's own value unless it is Inherit; otherwise it comes from
		/// GetActiveInputScope. The method does nothing when spreadControl.IsInitialized is true.
		/// </summary>
		void ApplyInputScope(StyleInfo style, Control control)
		{
			if (this.spreadControl.IsInitialized)
			{
				return;
			}

			InputScopeNameValue inputScope = this.spreadControl.InputScope;

			if (style.InputScope != InputScopeNameValue.Inherit)
			{
				inputScope = style.InputScope;
			}
			else
			{
				inputScope = GetActiveInputScope();
			}

			if (activeEditorControl is IInputScopeSupport)
			{
				((IInputScopeSupport)activeEditorControl).InputScope(inputScope);
			}
		}

		/// <summary>
		/// Sets the IME mode and IME sentence mode on control. The IME mode is the style's value
		/// unless it is NoControl, else the control's effective mode. The requested sentence mode
		/// comes from the style, then from the active cell's StyleExtendData, and otherwise stays
		/// NoControl; ResolveImeSentenceMode turns it into the final mode. Like ApplyInputScope, it
		/// does nothing when spreadControl.IsInitialized is true.
		/// </summary>
		void ApplyImeMode(StyleInfo style, Control control)
		{
			if (this.spreadControl.IsInitialized)
			{
				return;
			}

			ImeMode imeMode = this.spreadControl.GetEffectiveImeMode();
			ImeSentenceMode sentenceMode = this.spreadControl.ImeSentenceMode;
			ImeSentenceMode requestedMode = ImeSentenceMode.NoControl;
			SheetView activeSheet = this.spreadControl.ActiveSheet;
			if ((style.ImeMode != ImeMode.NoControl))
			{
				imeMode = style.ImeMode;
			}

			if ((style.ImeSentenceMode != ImeSentenceMode.Inherit) && (style.ImeSentenceMode != ImeSentenceMode.NoControl))
			{
				requestedMode = style.ImeSentenceMode;
			}
			else
			{
				StyleExtendData extendData = activeSheet.GetCellStyle(activeSheet.ActiveRowIndex, activeSheet.ActiveColumnIndex);
				if ((extendData != null) && (extendData.ImeSentenceMode != ImeSentenceMode.Inherit) && (extendData.ImeSentenceMode != ImeSentenceMode.NoControl))
				{
					requestedMode = extendData.ImeSentenceMode;
				}
			}

			this.ResolveImeSentenceMode(requestedMode, ref sentenceMode);

			// The sentence mode is written to the window only when it is set and differs from the
			// mode the handle already has.
			if ((sentenceMode != ImeSentenceMode.NoControl) && (sentenceMode != spreadImeHelper.GetImeSentenceMode(control.Handle)))
			{
				spreadImeHelper.SetImeSentenceMode(control.Handle, sentenceMode);
			}

			control.ImeMode = imeMode;
		}

		/// <summary>
		/// Decides the sentence mode to apply, using Inherit in the control's
		/// CurrentImeSentenceMode and ActiveImeSentenceMode to mean nothing saved. In most branches
		/// it then calls ApplySentenceMode and pushes the mode to an open cell editor. Two paths
		/// return early without applying anything: the clear at the end of the first else, and a
		/// CurrentSentenceMode of NoControl in the last branch.
		/// </summary>
		void ResolveImeSentenceMode(ImeSentenceMode requested, ref ImeSentenceMode mode)
		{
			// First branch: the control has an explicit sentence mode and the cell requests none.
			// A saved CurrentImeSentenceMode is restored and cleared. Otherwise
			// CurrentSentenceMode is kept in ActiveImeSentenceMode (if that is empty),
			// CurrentSentenceMode is cleared, and the method returns.
			if (((this.spreadControl.ImeSentenceMode != ImeSentenceMode.NoControl) 
							&& (this.spreadControl.ImeSentenceMode != ImeSentenceMode.Inherit)) 
							&& (requested == ImeSentenceMode.NoControl))
			{
				if ((this.spreadControl.CurrentImeSentenceMode != ImeSentenceMode.Inherit))
				{
					mode = this.spreadControl.CurrentImeSentenceMode;
					this.spreadControl.CurrentImeSentenceMode = ImeSentenceMode.Inherit;

					if ((this.spreadControl.ActiveImeSentenceMode == ImeSentenceMode.Inherit))
					{
						this.spreadControl.ActiveImeSentenceMode = this.spreadControl.CurrentSentenceMode;
					}
				}
				else
				{
					if ((this.spreadControl.ActiveImeSentenceMode == ImeSentenceMode.Inherit))
					{
						this.spreadControl.ActiveImeSentenceMode = this.spreadControl.CurrentSentenceMode;
					}

					this.spreadControl.CurrentSentenceMode = ImeSentenceMode.Inherit;
					return;
				}
			}
			else if (((requested != ImeSentenceMode.Inherit) && (requested != ImeSentenceMode.NoControl)))
			{
				// Second branch: the cell requests an explicit mode. Before it is used, the mode
				// in effect is saved into CurrentImeSentenceMode (only while focused and if
				// nothing is saved) and into ActiveImeSentenceMode (if empty), so later calls can
				// restore it.
				if ((this.spreadControl.CurrentImeSentenceMode == ImeSentenceMode.Inherit) && (this.spreadControl.Focused))
				{
					this.spreadControl.CurrentImeSentenceMode = this.spreadControl.CurrentSentenceMode;
				}

				mode = requested;

				if ((this.spreadControl.ActiveImeSentenceMode == ImeSentenceMode.Inherit))
				{
					this.spreadControl.ActiveImeSentenceMode = this.spreadControl.CurrentSentenceMode;
				}
			}
			else if ((this.spreadControl.ActiveImeSentenceMode != ImeSentenceMode.Inherit))
			{
				// Third branch: no explicit request, but an ActiveImeSentenceMode is saved. It is
				// restored if the control is focused or has its own explicit mode, and NoControl
				// is used otherwise. The saved value is then cleared in every case.
				if (this.spreadControl.Focused || this.spreadControl.ImeSentenceMode != ImeSentenceMode.NoControl && this.spreadControl.ImeSentenceMode != ImeSentenceMode.Inherit)
				{
					mode = this.spreadControl.ActiveImeSentenceMode;
				}
				else
				{
					mode = ImeSentenceMode.NoControl;
				}
				this.spreadControl.ActiveImeSentenceMode = ImeSentenceMode.Inherit;

				if (this.spreadControl.Focused && (this.spreadControl.ImeSentenceMode == ImeSentenceMode.NoControl || this.spreadControl.ImeSentenceMode == ImeSentenceMode.Inherit))
				{
					this.spreadControl.CurrentImeSentenceMode = ImeSentenceMode.Inherit;
				}
			}
			else
			{
				// Last branch: a saved CurrentImeSentenceMode is restored and cleared when the
				// control is focused and has no explicit mode of its own. Otherwise, for a focused
				// control with an explicit mode, the window's present mode is read into
				// CurrentImeSentenceMode, and CurrentSentenceMode is applied unless it is
				// NoControl.
				if (((this.spreadControl.CurrentImeSentenceMode != ImeSentenceMode.Inherit) && (this.spreadControl.Focused)
					&& (this.spreadControl.ImeSentenceMode == ImeSentenceMode.NoControl || this.spreadControl.ImeSentenceMode == ImeSentenceMode.Inherit)))
				{
					mode = this.spreadControl.CurrentImeSentenceMode;
					this.spreadControl.CurrentImeSentenceMode = ImeSentenceMode.Inherit;
				}
				else
				{
					if ((this.spreadControl.ImeSentenceMode != ImeSentenceMode.NoControl) && (this.spreadControl.ImeSentenceMode != ImeSentenceMode.Inherit)
						 && (this.spreadControl.CurrentImeSentenceMode == ImeSentenceMode.Inherit) && (this.spreadControl.Focused))
					{
						this.spreadControl.CurrentImeSentenceMode = spreadImeHelper.GetImeSentenceMode(this.spreadControl.Handle);
					}

					if ((this.spreadControl.CurrentSentenceMode != ImeSentenceMode.NoControl))
					{
						mode = this.spreadControl.CurrentSentenceMode;
					}
					else
					{
						return;
					}
				}
			}
			this.spreadControl.ApplySentenceMode(mode);
			// An open cell editor in edit mode (with the IME not disabled and focus inside the
			// control) gets the same mode. When mode is NoControl, the saved
			// CurrentImeSentenceMode is used; the editor is set through
			// IEditorImeSenteceModeSupport if it implements it, and through its window handle
			// otherwise.
			if ((this.spreadControl.GetEffectiveImeMode() != ImeMode.Disable && this.spreadControl.ContainsFocus && editorControl != null && EditMode))
			{
				ImeSentenceMode editorMode = mode == ImeSentenceMode.NoControl ? this.spreadControl.CurrentImeSentenceMode : mode;
				if (editorMode != ImeSentenceMode.NoControl)
				{
					if (editorControl is IEditorImeSenteceModeSupport)
					{
						((IEditorImeSenteceModeSupport)editorControl).ImeSentenceMode = editorMode;
					}
					else
					{
						spreadImeHelper.SetImeSentenceMode(editorControl.Handle, editorMode);
					}
				}
			}
		}
		/// <summary>
		/// Handles a left click on the filter bar of a column pane. One click raises FilterBarClick
		/// and more than one raises FilterBarDoubleClick; a handler returning true ends the method.
		/// Editing starts only inside the cell's bounds: in permanent edit mode, on a double click
		/// while EditingSheetViewIndex is -1, or on a click at one of the editor's reserved
		/// locations. Every other click clears the selection and stops filter-bar editing.
		/// </summary>
		void HandleFilterBarMouseDown(int columnPane, MouseEventArgs e)
		{
			if (((e.Button != MouseButtons.Left) || (this.spreadControl == null)))
			{
				return;
			}
			SheetView sheet = GetSheetView();
			if ((sheet == null))
			{
				return;
			}
			GridLayout2 layout = GetViewportLayout(true);
			ColumnSegment segment = sheet.IsColumnVisibleAvailable ? FindColumnPaneSegment(columnPane, e.X) : null;
			int column, cellX, cellY, cellWidth, cellHeight;
			bool handled = false;
			bool reservedLocation = false;
			if ((EditModePermanentInternal && this.spreadControl.ContainsFocus == false))
			{
				this.spreadControl.Focus();
			}
			if ((segment != null))
			{
				column = segment.Index;
				// A segment past the sheet's column count is ignored.
				if ((column >= sheet.ColumnCount))
				{
					return;
				}
				if ((e.Clicks > 1))
				{
					handled = this.spreadControl.RaiseFilterBarDoubleClick(this, column, e.X, e.Y, e.Button);
				}
				else if ((e.Clicks == 1))
				{
					handled = this.spreadControl.RaiseFilterBarClick(this, column, e.X, e.Y, e.Button);
				}
				if ((handled == true))
				{
					return;
				}
				// An open cell editor, or a formula editor whose caret is not in a formula
				// reference, is stopped first. If it refuses, the click is dropped.
				if (((formulaEditor != null && formulaEditor.IsCaretInFormulaReference == false) || (editorControl != null)))
				{
					if ((this.StopCellEditing() == false))
					{
						return;
					}
				}

				StyleInfo style = new StyleInfo();
				DefaultSheetStyleModel filterStyleModel = sheet.FilterBarInnerStyleModel;
				if ((filterStyleModel != null))
				{
					int modelColumn = sheet.GetModelColumnFromViewColumn(column);
					filterStyleModel.GetCompositeInfo(0, modelColumn, -1, style);
				}

				// A style that cannot take focus is refused with CellIsLocked, and so are a locked
				// cell on a protected sheet or a null editor in permanent edit mode. Refusing also
				// ends any filter-bar edit.
				if ((((style.CanFocus == false)) | ((((style.Locked && sheet.Protect) && EditModePermanentInternal)) | ((((style.Editor == null)) && EditModePermanentInternal)))))
				{
					if ((this.spreadControl.RaiseErrorWithDefaults(this, true, EditError.CellIsLocked, activeEditorRow, column, SpreadResources.ResourceStrings2.GetString("EditError.CellIsLocked"), null, false) == false))
					{
						this.spreadControl.RaiseEditError(this, EditError.CellIsLocked, activeEditorRow, column);
					}
					StopFilterBarEditing();
					return;
				}
				cellX = segment.Start;
				// The top of the filter-bar cell is GetRowHeaderTotalWidth plus
				// GetColumnHeaderHeight, the same sum PaintFilterBarHeader uses for the header's
				// top.
				cellY = GetRowHeaderTotalWidth() + GetColumnHeaderHeight();
				cellWidth = segment.Width;
				cellHeight = layout.Flags;
				Appearance appearance = style.GetAppearance(null);
				if ((appearance.Font == null))
				{
					appearance.Font = this.spreadControl.Font;
				}

				bool rightToLeft = IsRightToLeftLayout();
				appearance.RightToLeft = rightToLeft;
				GridLine horizontalGridLine = sheet.FilterBarHorizontalGridLine;
				GridLine verticalGridLine = sheet.FilterBarVerticalGridLine;
				Rectangle bounds = this.GetCellRectangle2(sheet, style.Border, verticalGridLine, horizontalGridLine, cellX, cellY, cellWidth, cellHeight);
				int boundsX = bounds.X;
				int boundsY = bounds.Y;
				int boundsWidth = bounds.Width;
				int boundsHeight = bounds.Height;
				IFilterItem filterItem = sheet.GetColumnFilterItem(column);
				IEditor editor = style.Editor;
				// A non-null IsReservedLocation result marks the point as one of the editor's
				// reserved locations, which lets a single click start editing. The temporary
				// Graphics is disposed right after the test.
				if ((e.Clicks >= 1))
				{
					reservedLocation = this.AllowEditorReservedLocationsInternal;
					if ((((reservedLocation) && (editor != null))))
					{
						object location = null;
						Graphics graphics = this.spreadControl.CreateGraphics();
                        location = editor.IsReservedLocation(graphics, e.X, e.Y, new Rectangle(boundsX, boundsY, boundsWidth, boundsHeight), appearance, filterItem, ScaleDimensionX);
						reservedLocation = reservedLocation & (location != null);
						graphics.Dispose();
					}
				}
				bool editStarted = false;
				// The point must fall inside the unadjusted cell, including its left and top edges
				// but excluding its right and bottom edges. A cell with no editor never starts
				// editing.
				if (((((cellX <= e.X) && (e.X < cellX + cellWidth)) && (cellY <= e.Y)) && (e.Y < cellY + cellHeight)) && (editor != null))
				{
					if (((EditModePermanentInternal) || ((((e.Clicks == 2) && (EditingSheetViewIndex == -1)) || (((e.Clicks >= 1) & reservedLocation))))))
					{
						if ((IsModelessFormShowing == false))
						{
							editStarted = true;

							// A reserved-location click while another sheet view is editing
							// cancels that edit first.
							if ((reservedLocation && EditingSheetViewIndex != -1))
							{
								EditingSheetViewIndex = -1;
								CancelFilterBarEditing();
							}

							// forwardMouse is computed before ActivateCellEditor because that call
							// can release Owner.Capture, which this test reads.
							bool forwardMouse = e.Clicks >= 1 && EditModePermanentInternal && (FilterBarEditMode || ((Owner.Capture == false)));
							try
							{
								// The first filter edit on a sheet without a row filter creates a
								// HideRowFilter that includes this column.
								if ((sheet.RowFilter == null))
								{
									sheet.RowFilter = new HideRowFilter(sheet);
									sheet.RowFilter.AddColumn(column);
								}
								// The event is passed only when Clicks is at least one; otherwise
								// the editor starts with no triggering event.
								ActivateCellEditor(e.Clicks >= 1 ? e : null, column, columnPane, false);
								if (forwardMouse && activeEditorControl != null)
								{
									this.ForwardMouseEvent(activeEditorControl, e);
								}
							}
							catch (System.Exception ex)
							{
								// On any exception, the row filter is dropped, the editing state
								// is reset and the filter edit is cancelled. The exception's
								// message is then raised as an error instead of being rethrown.
								sheet.RowFilter = null;
								EditingSheetViewIndex = -1;
								CancelFilterBarEditing();
								Owner.RaiseErrorWithDefaults(this, false, 0, -1, column, ex.Message, ex, false);
							}
						}
					}
				}
				// When no edit started, mouse state and selection are cleared. The spread is
				// focused unless an edit cancel was requested, and any filter-bar edit is stopped.
				if (!editStarted)
				{
					ResetMouseState();
					sheet.SelectionModel.ClearSelection();
					if (!spreadControl.Focused && cancelRequested == false)
					{
						this.spreadControl.Focus();
					}
					StopFilterBarEditing();
				}
			}
		}

        /// <summary>
        /// Tracks the hovered filter-bar column in hoverFilterBarRow (-1 when none) and sets the
        /// cursor. Only the old and new columns are redrawn. For example, moving from column 3 to
        /// column 5 invalidates 3 and 5 and stores 5, while staying on 5 invalidates nothing.
        /// </summary>
        internal void HandleFilterBarMouseMove(int columnPane, MouseEventArgs e)
        {
            SheetView sheet = GetSheetView();
            if ((sheet == null))
            {
                return;
            }

            // The tooltip is hidden when the last hover was not over this pane's header region.
            if (((hoverRowIndex != HeaderRegionMarker) | (hoverColumnIndex != columnPane)))
            {
                if ((toolTip.Visible == true))
                {
                    HideTextTip();
                }
            }
            UpdateSplitBoxes(false);

            ColumnSegment segment = FindColumnPaneSegment(columnPane, e.X);
            if (segment != null)
            {
                int column = segment.Index;
                if (hoverFilterBarRow != -1 && column != hoverFilterBarRow)
                {
                    InvalidateFilterBar(hoverFilterBarRow, 1);
                }

                if (column != hoverFilterBarRow)
                {
                    InvalidateFilterBar(column, 1);
                }

                hoverFilterBarRow = column;
                spreadControl.Cursor = (defaultCursor3 != (Cursor)null ? defaultCursor3 : Cursors.Arrow);
            }
            else
            {
                // Off any filter cell, the cursor is DefaultCellCursor inside the visible region
                // and defaultCursor3 outside it, each falling back to a system cursor when null.
                // The previous hover column is then redrawn and cleared.
                if ((VisibleRegion.IsVisible(e.Location)))
                {
                    this.spreadControl.Cursor = (DefaultCellCursor != (Cursor)null ? DefaultCellCursor : Cursors.Default);
                }
                else
                {
                    this.spreadControl.Cursor = (defaultCursor3 != (Cursor)null ? defaultCursor3 : Cursors.Arrow);
                }

                InvalidateFilterBar(hoverFilterBarRow, 1);
                hoverFilterBarRow = -1;
            }
        }

		/// <summary>
		/// Paints the single header cell where the row-header column meets the filter bar. It draws
		/// the style's renderer and, in filter-bar edit mode, a filter icon, then the border and,
		/// when selected, a selection overlay. Nothing is drawn unless the sheet is in FilterBar
		/// auto-filter mode and the cell meets the clip region.
		/// </summary>
		void PaintFilterBarHeader(Graphics g)
		{
			SheetView sheet = GetSheetView();
			if ((((sheet == null) || (sheet.AutoFilterMode != AutoFilterMode.FilterBar))))
			{
				return;
			}

			GridLine horizontalGridLine = sheet.FilterBarHeaderHorizontalGridLine;
			GridLine verticalGridLine = sheet.FilterBarHeaderVerticalGridLine;
			VisualStyles visualStyles = defaultVisualStyles;
			GraphicsState state = null;
			StyleInfo style = new StyleInfo();
			style = sheet.ResolveFilterBarHeaderStyle(style);
			Appearance appearance = new Appearance();

			if ((sheet != null) && (sheet.VisualStyles != VisualStyles.Auto))
			{
				visualStyles = sheet.VisualStyles;
			}

			// The device capability read from the HDC decides appearance.Style. The HDC is
			// released right away, before any GDI+ drawing on g.
			IntPtr hdc = g.GetHdc();
			appearance.Style = (LevelKind)VisualStyle.GetDeviceCaps(hdc, 2);
			g.ReleaseHdc(hdc);
			bool isRasterDisplay = appearance.Style == LevelKind.Level1;
			VisualStyles effectiveStyles = visualStyles;

			// When appearance.Style is Level1 and visual styles are in use, the style's appearance
			// is resolved early to learn its effective visual styles. Any effective value other
			// than Off suppresses the header grid lines.
			if (((isRasterDisplay) && VisualStyle.UseVisualStyles(Application.VisualStyleState, visualStyles)))
			{
				style.GetAppearance(appearance);
				effectiveStyles = appearance.VisualStyles == VisualStyles.Auto ? visualStyles : appearance.VisualStyles;
			}

			if (effectiveStyles != VisualStyles.Off)
			{
				horizontalGridLine = new GridLine(GridLineType.None);
				verticalGridLine = new GridLine(GridLineType.None);
			}

			bool rightToLeft = IsRightToLeftLayout();
			int gridTop = 0;
			int gridRight = 0;
			int gridLeft = 0;
			int gridBottom = 0;
			GetGridLineSizes(sheet, verticalGridLine, horizontalGridLine, out gridLeft, out gridTop, out gridRight, out gridBottom);
			int borderLeft = 0;
			int borderRight = 0;
			int borderTop = 0;
			ComputeBorderSizes(gridTop, gridRight, gridBottom, out borderLeft, out borderRight, out borderTop);
			int x = 0;
			int y = 0;
			int width = 0;
			int height = 0;

			object value = null;
			GridLayout2 layout = GetViewportLayout(true);
			// X comes from GetRowHeaderAreaHeight and Y from GetRowHeaderTotalWidth plus
			// GetColumnHeaderHeight; the width is the row-header width and the height is
			// layout.Flags.
			Rectangle headerRect = new Rectangle(this.GetRowHeaderAreaHeight(), this.GetRowHeaderTotalWidth() + GetColumnHeaderHeight(), GetRowHeaderWidth(), layout.Flags);
			Rectangle clip = Rectangle.Truncate(g.ClipBounds);
			// The clip is widened by the border sizes, so a border that crosses the clip edge
			// still causes a repaint. For example, clip (100, 50, 200, 80) with borders 1, 1 and 1
			// becomes (99, 50, 202, 81).
			Rectangle inflatedClip = new Rectangle((clip.X - borderRight), clip.Y, (clip.Width + borderLeft + borderRight), (clip.Height + borderTop));
			if (((!(headerRect.IntersectsWith(inflatedClip)))))
			{
				return;
			}

			bool canPaintSelection = CanPaintSelectionBlock();
			// The graphics state is saved before clipping to the header and restored at the end,
			// so later painting is not limited to this cell.
			state = g.Save();
			g.IntersectClip(headerRect);
			x = headerRect.X;
			y = headerRect.Y;
			width = headerRect.Width;
			height = headerRect.Height;
			if (((width > 0) && (height > 0)))
			{
				if ((style.CellPadding.IsEmpty == false))
				{
					// Padding is zeroed so the renderer fills the whole header cell.
					style.CellPadding.All = 0;
				}

				IBorder border = style.Border;

				style.GetAppearance(appearance);
				appearance.DisplayZero = true;
				if ((appearance.Font == null))
				{
					appearance.Font = this.spreadControl.Font;
				}
				appearance.VisualStyles = (appearance.VisualStyles == VisualStyles.Auto ? visualStyles : appearance.VisualStyles);

				if ((!(IsLeftToRight())))
				{
					appearance.RightToLeft = true;
				}

				Rectangle cellRect = this.GetCellRectangle2(sheet, style.Border, verticalGridLine, horizontalGridLine, x, y, width, height);
				int cellX = cellRect.X;
				int cellY = cellRect.Y;
				int cellWidth = cellRect.Width;
				int cellHeight = cellRect.Height;
				bool selected = sheet.IsSelected(-1, -1);

				appearance.SelectionBackColor = sheet.SelectionBackColor;
				appearance.SelectionForeColor = sheet.SelectionForeColor;

				// Lock colors and font that the style leaves unset are taken from the sheet.
				if (appearance.LockBackColor == Color.Empty)
				{
					appearance.LockBackColor = sheet.LockBackColor;
				}

				if (appearance.LockForeColor == Color.Empty)
				{
					appearance.LockForeColor = sheet.LockForeColor;
				}

				if (appearance.LockFont == null)
				{
					appearance.LockFont = sheet.LockFont;
				}

				IRenderer renderer = style.Renderer;
				if ((((cellWidth > 0) && (cellHeight > 0)) && (renderer != null)))
				{
					Rectangle paintRect = new Rectangle(cellX, cellY, cellWidth, cellHeight);
					// A renderer that implements IRenderCellGridLine draws its own grid lines and
					// gets the full rectangle. Other renderers get the inner rectangle after
					// DrawGridLines paints the lines.
					if ((renderer is IRenderCellGridLine))
					{
						paintRect = new Rectangle(x, y, width, height);
					}
					else
					{
						DrawGridLines(g, x, y, width, height, horizontalGridLine, verticalGridLine, appearance.BackColor, rightToLeft, appearance.IsGrayscale);
					}

					System.Drawing.Point mouse=spreadControl.PointToClient(Control.MousePosition);
					// Hover shows only when the mouse is inside the painted rectangle and
					// IsMouseActive is set. A range-selection renderer shows active state from the
					// sheet's selection instead of hover.
					appearance.MouseOver = paintRect.Contains(mouse) && IsMouseActive;
					if ((style.Renderer is IRangeSelectionRenderer))
					{
						appearance.ShowActive = sheet.SelectionModel.IsSelected(-1, -1);
						appearance.MouseOver = false;
					}

					appearance.IsLocked = true;
					appearance.IsReadOnly = true;
					appearance.IsHovered = true;
					appearance.IsSelected = true;
					// When ScaleDimensionX differs from ZoomFactor, fonts are backed up before
					// painting at EffectiveZoomFactor and restored afterwards.
					bool scaled=(this.ScaleDimensionX!=ZoomFactor);
					appearance.ScaleDimensionX=this.spreadControl.EffectiveZoomFactor;
					if((scaled))
					appearance.BackupFonts();
					// The cell is drawn locked only on a protected sheet, using the style's Locked
					// value or the default when it is unset. A disabled control always draws it
					// locked.
					bool locked=sheet.Protect;
					if ((locked))
					{
						locked = style.IsLockedSet() ? style.Locked : GrapeCity.Spreadsheet.Win.BaseStyleInfo.LOCKED_INITVALUE;
					}

					if ((this.spreadControl != null && this.spreadControl.Enabled == false))
					{
						locked = true;
					}

					if ((canPaintSelection && selected))
					{
						if (((sheet.SelectionStyle == SelectionStyles.SelectionRenderer) 
									|| (sheet.SelectionStyle == SelectionStyles.Both)))
						{
							// With a SelectionRenderer and a selection style that uses it, the
							// cell is painted unselected. The selection is then drawn over it at
							// the end of this method.
							if ((SelectionRenderer != null))
							{
								renderer.PaintCell(g, paintRect, appearance, value, false, ((this.spreadControl != null && this.spreadControl.Enabled == false) || locked), ScaleDimensionX);
							}
							else
							{
								renderer.PaintCell(g, paintRect, appearance, value, canPaintSelection && selected, locked, ScaleDimensionX);
							}
						}
						else
						{
							renderer.PaintCell(g, paintRect, appearance, value, canPaintSelection && selected, locked, ScaleDimensionX);
						}
					}
					else
					{
						renderer.PaintCell(g, paintRect, appearance, value, canPaintSelection & selected, locked, ScaleDimensionX);
					}

					//this is for a filter button drawing
					if ((this.FilterBarEditMode) && paintRect.Width >= 14 && paintRect.Height >= 14)
					{
						// The icon is 12 by 11 scaled pixels, its left edge 17 pixels from the
						// right and vertically centred. For example, at scale 1 a rectangle (0, 0,
						// 60, 20) gives (43, 5, 12, 11), and rectangles under 14 by 14 get no
						// icon.
						Rectangle iconRect = new Rectangle(paintRect.Left + paintRect.Width - (int)(17 * ScaleDimensionX), paintRect.Top + paintRect.Height / 2 - (int)(5 * ScaleDimensionX), (int)(12 * ScaleDimensionX), (int)(11 * ScaleDimensionX));
						filterBarGlyphPainter.DrawFilterIcon(g, iconRect);
					}

					//end of filterbutton drawing
					if ((scaled))
					appearance.RestoreFonts();
				}

				try
				{
					// Exceptions from PaintBorder are caught and ignored, so the selection overlay
					// and g.Restore still run.
					this.PaintBorder(g, x - borderLeft, y - borderTop, width + borderLeft + borderRight, height + borderTop, border, rightToLeft, appearance.IsGrayscale, AllowGrayscaleGridLines);
				}
				catch
				{
				}



				// The overlay is drawn only for a selected header under a SelectionRenderer or
				// Both selection style with a SelectionRenderer set. An ISelectionPainter gets the
				// filter-bar-specific call.
				if ((((canPaintSelection && selected) && ((((sheet.SelectionStyle == SelectionStyles.SelectionRenderer) 
										|| (sheet.SelectionStyle == SelectionStyles.Both)) && (SelectionRenderer != null))))))
				{
					if ((SelectionRenderer is ISelectionPainter))
					{
						((ISelectionPainter)SelectionRenderer).PaintFilterBarHeaderSelection(g, x, y, width, height);
					}
					else
					{
						SelectionRenderer.PaintSelection(g, x, y, width, height);
					}
				}
			}
			else
			{
				// A header rectangle with no width or height is filled as gray area instead.
				PaintGrayArea(g, headerRect.X, headerRect.Y, headerRect.Width, headerRect.Height);
			}
			g.Restore(state);
		}

	}


}
