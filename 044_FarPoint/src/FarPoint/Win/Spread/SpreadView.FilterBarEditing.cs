/*
 * Edits and paints the filter bar of a sheet view. A left mouse down on the filter bar goes
 * through HandleFilterBarMouseDown, which finds the clicked column, raises the click events and
 * checks the lock and focus rules. It then calls ActivateFilterBarEditor, which builds an editor
 * control from that column's composite filter-bar style. The editor is sized to the cell minus its
 * padding, placed over an overlay control inside spreadControl, and receives the key or mouse
 * event that started the edit. The editor state is shared through fields such as filterBarControl,
 * activeEditor2, overlayControl, FilterBarEditColumn and HoverFilterBarColumn. ApplyImeMode calls
 * ResolveImeSentenceMode, which reads and updates the sentence-mode state held on spreadControl,
 * and PaintFilterBarHeader draws the filter bar's header cell.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.Win;
namespace FarPoint.Win.Spread
{
    public partial class SpreadView
    {
        /// <summary>
        /// Starts, refocuses or repositions the filter-bar editor for a view column in pane
        /// viewportIndex. A negative column means the column already being edited. With force true,
        /// the focus, lock, editor-creation and input-forwarding steps are skipped: only the
        /// overlay and the existing filterBarControl are given new bounds. Callers can use this to
        /// move an open editor after a layout change.
        /// </summary>
        internal void ActivateFilterBarEditor(System.EventArgs e, int column, int viewportIndex, Boolean force = false)
        {
            // No filter-bar editing starts while a modeless form is showing.
            if (this.IsModelessFormShowing)
            {
                return;
            }
            // Activation is refused while an edit is being stopped, when there is no
            // spreadControl, or while a windowless object is active on it.
            if (this.IsStoppingEdit || spreadControl == null || spreadControl != null && spreadControl.ActiveWindowlessObject != null)
            {
                return;
            }
            SheetView v = GetSheetView();
            // Needs a sheet in FilterBar auto-filter mode with a visible, positive-height filter
            // bar and column visibility data. Otherwise there is no cell to edit.
            if (v == null || this.formClosing || v.AutoFilterMode != AutoFilterMode.FilterBar || v.FilterBar.Height <= 0 || !v.IsColumnVisibleAvailable)
            {
                return;
            }
            // A negative column falls back to FilterBarEditColumn. If that is also negative, no
            // filter-bar column is in edit and the call does nothing.
            if (column < 0)
            {
                column = this.FilterBarEditColumn;
            }
            if (column < 0)
            {
                return;
            }
            if (!force)
            {
                // A repeat request for the column and pane already in edit does not rebuild the
                // editor, so its typed text survives. Focus just goes back to the existing
                // control. A KeyPressEventArgs is excluded so that the character still reaches a
                // freshly started editor.
                if (!(e is KeyPressEventArgs) && !force && FilterBarEditMode && FilterBarEditColumn == column && GetActiveColumnPane() == viewportIndex)
                {
                    if (!this.filterBarControl.ContainsFocus && this.filterBarControl.CanFocus)
                    {
                        this.filterBarControl.Focus();
                    }
                    else
                    {
                        // When the editor already has focus or cannot take it and the Owner cannot
                        // focus either, a window message is posted to the Owner's handle instead
                        // of calling Focus.
                        if (!this.Owner.CanFocus)
                        {
                            PostMessage(Owner.Handle, 7u, 0, 0);

                        }
                    }
                    return;
                }
                // isFocusingEditor is true only during the spreadControl.Focus() call below. Any
                // activation that arrives during that focus change returns at once instead of
                // nesting.
                if (this.isFocusingEditor)
                {
                    return;
                }
                this.isFocusingEditor = true;
                spreadControl.Focus();
                this.isFocusingEditor = false;
                // In overflow-edit mode the editor is only built once spreadControl really holds
                // focus.
                if (!spreadControl.ContainsFocus && EffectiveAllowEditOverflow) return;
            }
            GridLine headerHorizontalGridLine = v.FilterBarHorizontalGridLine;
            GridLine headerVerticalGridLine = v.FilterBarVerticalGridLine;
            bool isRightToLeft = IsRightToLeft();
            int viewportLeft = 0, viewportColumns = 0, headerx = 0, headerWidth = 0;
            GetGridLineSizes(v, headerVerticalGridLine, headerHorizontalGridLine, out headerx, out viewportLeft, out viewportColumns, out headerWidth);

            int leftFreezingWidth = 0, rightFreezingWidth = 0, freezingWidth = 0;
            GetCollapsedBorderSizes(viewportLeft, viewportColumns, headerWidth, out leftFreezingWidth, out rightFreezingWidth, out freezingWidth);


            OperationMode operationMode = this.OperationMode;
            GridLayout viewport = GetRowHeaderPane(true);
            int viewportOffsetX = GetViewportX(viewportIndex);
            // The filter-bar row sits directly under the column header. Its top is the header
            // bottom plus the header height, and its height comes from the row-header pane's
            // ExtraHeight.
            int viewportOffsetY = GetColumnHeaderBottom() + GetColumnHeaderHeight();
            int viewportWidth = GetViewportWidth(viewportIndex, true);
            int viewportHeight = viewport.ExtraHeight;

            // designMode holds the negation of v.DesignMode, so a sheet in design mode never gets
            // a filter-bar editor.
            bool designMode = !v.DesignMode;
            if (!designMode)
            {
                return;
            }

            int viewIndex, x, y, width, height;
            SpreadViewportInfo viewportInfo = GetActiveViewportInfo();

            // When the target is the leftmost column of a pane that is scrolled by a positive left
            // offset, that column is partly hidden. Its left edge, from
            // contentHorizonLayoutEngine, is scrolled into view before the cell bounds are read.
            if (!force && 0 <= viewportIndex && viewportIndex < viewportInfo.ColumnPaneCount && column == viewportInfo.LeftColumn[viewportIndex])
            {
                int leftOffset = GetViewportLeftOffset(viewportIndex);
                if (leftOffset != 0 && leftOffset > 0)
                {
                    int cw = contentHorizonLayoutEngine.GetItemBounds(column).Left;
                    ScrollTouchSelectionIntoView(0, viewportIndex, cw, false, true);
                }
            }

            // hitInfo is null when the column has no segment in this pane. In that case no editor
            // is built and only the FilterBarEditMode repaint at the end runs.
            AxisBand hitInfo = GetColumnSegmentInPane(viewportIndex, column);
            StyleInfo filterBarCellStyleInfo = new StyleInfo();
            Appearance appearance = new Appearance();
            viewIndex = -1;
            if (hitInfo != null)
            {
                if (!force)
                {
                    // The open filter-bar editor and any cell editor must both stop first. If
                    // either stop returns false, activation is abandoned and the current editor
                    // stays.
                    if (this.filterBarControl != null && !StopFilterBarEditing())
                    {
                        return;
                    }
                    if (this.editorControl != null && !StopCellEditing())
                    {
                        return;
                    }
                    // Selection borders are repainted because editing moves focus away from the
                    // cell selection. In touch mode the selection gripper is hidden first.
                    if (IsTouchStatus)
                    {
                        touchSelectionGripperShouldBePainted = false;
                        GetActiveWorkbook().UpdateSelectionBorders();
                    }
                    else if (PaintSelectionBorder)
                    {
                        GetActiveWorkbook().UpdateSelectionBorders();
                    }
                    SetActivePane(GetActiveRowPane(), viewportIndex, true);
                }
                // x, y, width and height now describe the filter-bar cell in control coordinates,
                // before clipping and borders.
                viewIndex = hitInfo.Index;
                x = hitInfo.Start;
                y = viewportOffsetY;
                width = hitInfo.Size;
                height = viewportHeight;
                int frozenColumnCount = v.FrozenColumnCount;
                // For a frozen column, the frozen pane and pane 0 may be contiguous, with the last
                // frozen column index + 1 equal to pane 0's first index (for example 2 + 1 == 3).
                // Pane 0's width is then added, so an editor on a frozen column may extend into
                // pane 0.
                if (viewIndex < frozenColumnCount)
                {
                    AxisBandList leftFrozenHeaderCells = GetColumnPane(viewportIndex, true);
                    AxisBandList headerCells = GetColumnPane(0, true);
                    if (headerCells.Count > 0 && leftFrozenHeaderCells[leftFrozenHeaderCells.Count - 1].Index + 1 == headerCells[0].Index)
                    {
                        viewportWidth += GetViewportWidth(0, true);
                    }
                }

                if (IsLeftToRight())
                {
                    // Clips the right side to the pane. With x=180, viewportOffsetX=100 and
                    // viewportWidth=150, the pane ends at 250, so width becomes at most 70 and
                    // never below 0.
                    width = Math.Max(0, Math.Min(width, viewportOffsetX + viewportWidth - x));
                }
                else
                {
                    // Right-to-left clips the left side first. With x=90, width=50 and
                    // viewportX=100, width becomes 40 and x becomes 100. The right side is then
                    // clipped as in left-to-right. Frozen columns measure from pane 0's X.
                    int viewportX = GetViewportX(viewportIndex);
                    if (viewIndex < frozenColumnCount)
                    {
                        viewportX = GetViewportX(0);
                    }
                    if (x < viewportX)
                    {
                        width = ((x + width) - viewportX);
                        x = viewportX;
                    }
                    width = Math.Max(0, Math.Min(width, viewportOffsetX + viewportWidth - x));
                }

                // The style model is indexed by model column, so the view column is mapped first.
                // Row 0 of the filter-bar style model holds the filter-bar cells.
                DefaultSheetStyleModel defaultSheetStyleModel = v.FilterBarInnerStyleModel;
                if (defaultSheetStyleModel != null)
                {
                    int modelColumnIndex = v.GetModelColumnFromViewColumn(viewIndex);
                    defaultSheetStyleModel.GetCompositeInfo(0, modelColumnIndex, -1, filterBarCellStyleInfo);
                }

                if (!force)
                {
                    // Locking is only checked when the workbook's LegacyBehaviors include Protect
                    // or the style sets Locked explicitly. A locked cell on a protected sheet
                    // raises CellIsLocked. If RaiseEditError returns false, ReportEditError is
                    // also called, and no editor is created.
                    if ((v.Worksheet.Workbook.LegacyBehaviors & LegacyBehaviors.Protect) != 0 || (filterBarCellStyleInfo.IsLockedSet()))
                    {
                        if (filterBarCellStyleInfo.Locked && v.Protect)
                        {
                            if (!spreadControl.RaiseEditError(this, true, EditError.CellIsLocked, this.editingRowIndex, viewIndex, ResourceHolder.Resources.GetString("EditError.CellIsLocked"), null, false))
                            {
                                this.spreadControl.ReportEditError(this, EditError.CellIsLocked, this.editingRowIndex, viewIndex);
                            }
                            return;
                        }
                    }
                    // The editor comes from the cell style. Without one the column cannot be
                    // edited, and an editor whose IStaticSupport.Static is true is rejected as
                    // locked.
                    this.activeEditor2 = filterBarCellStyleInfo.Editor;
                    if (this.activeEditor2 == null)
                    {
                        return;
                    }
                    if (this.activeEditor2 is IStaticSupport && ((IStaticSupport)this.activeEditor2).Static)
                    {
                        if (!spreadControl.RaiseEditError(this, true, EditError.CellIsLocked, this.editingRowIndex, viewIndex, ResourceHolder.Resources.GetString("EditError.CellIsLocked"), null, false))
                        {
                            this.spreadControl.ReportEditError(this, EditError.CellIsLocked, this.editingRowIndex, viewIndex);
                        }
                        return;
                    }
                }
                // Builds the editor's appearance from the normalized style. A missing font falls
                // back to the control font.
                filterBarCellStyleInfo.CellPadding.Normalize();
                filterBarCellStyleInfo.GetAppearance(appearance); if (appearance.Font == null) appearance.Font = spreadControl.Font;

                // Visual styles resolve in this order: the appearance's own value, then the
                // sheet's if not Auto, then defaultVisualStyles.
                VisualStyles visualStyles = defaultVisualStyles;
                if (v != null && v.VisualStyles != VisualStyles.Auto)
                    visualStyles = v.VisualStyles;

                appearance.VisualStyles = appearance.VisualStyles == VisualStyles.Auto ? visualStyles : appearance.VisualStyles;
                IFilterItem filterBarInfo = v.GetRowFilterItem(viewIndex);

                // General alignment is replaced by what the renderer reports for this column's
                // filter item. The editor then lines its text up the same way the painted cell
                // does.
                if (appearance.HorizontalAlignment == CellHorizontalAlignment.General && filterBarCellStyleInfo.Renderer is IRenderAlignment)
                {
                    appearance.HorizontalAlignment = ((IRenderAlignment)filterBarCellStyleInfo.Renderer).GetHorizontalAlignment(filterBarInfo);
                }

                if (!force)
                {
                    // The previous editor is released before a new control is requested.
                    // IReuseEditorControl editors also receive spreadControl so they can supply
                    // their control.
                    ReleaseFilterBarEditor();
                    appearance.TouchDropDownScale = TouchDropDownScale;

                    if (!IsLeftToRight())
                    {
                        appearance.RightToLeft = true;
                    }

                    if (activeEditor2 is IReuseEditorControl)
                    {
                        filterBarControl = ((IReuseEditorControl)activeEditor2).GetEditorControl(spreadControl, appearance, this.ScaleDimensionX);
                    }
                    else
                    {
                        filterBarControl = this.activeEditor2.GetEditorControl(appearance, this.ScaleDimensionX);
                    }

                    // An editor may yield no control, in which case activation ends without
                    // changing further state.
                    if (this.filterBarControl == null)
                    {
                        return;
                    }
                    // A FilterBarEditor control is told its sheet and view column, so it knows
                    // which filter item it edits.
                    if (this.filterBarControl is FilterBarEditor)
                    {
                        ((FilterBarEditor)this.filterBarControl).SheetView = v;
                        ((FilterBarEditor)this.filterBarControl).ColumnIndex = viewIndex;
                    }

                    // Handlers are attached before the value is loaded. filterBarControl is
                    // checked again after SetEditorValue, because it can be null once that call
                    // returns.
                    AttachEditorEvents();
                    filterBarControl.CausesValidation = spreadControl.CausesValidation;
                    this.editorAlignment = appearance.HorizontalAlignment;
                    this.activeEditor2.SetEditorValue(filterBarInfo);
                    if (this.filterBarControl == null)
                    {
                        return;
                    }

                    // IME modes are applied only when applyImeSettings is on. Input scope is
                    // applied every time.
                    if (this.applyImeSettings)
                    {
                        ApplyImeMode(filterBarCellStyleInfo, this.filterBarControl);
                    }

                    ApplyInputScope(filterBarCellStyleInfo, this.filterBarControl);
                }

                IBorder border = filterBarCellStyleInfo.Border;

                // GetCellBounds takes the cell's border and the filter-bar grid lines into account
                // when computing the drawable cell rectangle.
                Rectangle rect = GetCellBounds(v, border, headerVerticalGridLine, headerHorizontalGridLine, x, y, width, height);
                int left = rect.X;
                int top = rect.Y;
                int w = rect.Width;
                int h = rect.Height;
                // paint background color

                if (appearance.BackColor.A == (byte)255)
                {
                    // The overlay only takes the style's back color when it is fully opaque.
                    // Otherwise it keeps whatever color it already has.
                    overlayControl.BackColor = appearance.BackColor;
                }

                // The overlay covers the whole cell, while the editor sits inside it after
                // padding. The overlay is only added to spreadControl on a real activation.
                overlayControl.SetBounds(left, top, w, h);
                overlayControl.TabStop = false;

                if (!force)
                {
                    spreadControl.Controls.Add(overlayControl);
                }

                // set for padding
                left += (int)((((float)appearance.CellPadding.Left) * v.ScaleDimensionX) + 0.5);
                // Padding is scaled by ScaleDimensionX and rounded. With Left=2, Right=3 and scale
                // 1.5, left moves by 3 (3.0+0.5) and the width shrinks by 8 (7.5+0.5).
                top += (int)((((float)appearance.CellPadding.Top) * v.ScaleDimensionX) + 0.5);
                w -= (int)((((float)(appearance.CellPadding.Left + appearance.CellPadding.Right)) * v.ScaleDimensionX) + 0.5);
                h -= (int)((((float)(appearance.CellPadding.Top + appearance.CellPadding.Bottom)) * v.ScaleDimensionX) + 0.5);

                filterBarControl.SetBounds(left, top, w, h);

                // The force path stops here, having only updated the overlay and editor bounds.
                if (force)
                {
                    return;
                }

                filterBarControl.Visible = true;
                AttachFilterBarHandlers();

                // Mouse capture is released so the new editor can receive input. Whether it was
                // held decides later whether the mouse down is replayed.
                bool capture = Owner.Capture;
                if (capture)
                {
                    Owner.Capture = false;
                }

                this.IsCancelled = false;
                spreadControl.Controls.Add(filterBarControl);

                // The overlay goes behind the editor so it only fills the padding area.
                overlayControl.SendToBack();
                // StartEditing can end the edit, so filterBarControl is checked again afterwards.
                this.activeEditor2.StartEditing(e, IsOverlayVisible, ShowRowHeaders);

                if (this.filterBarControl == null)
                {
                    return;
                }

                this.overlayControl.Invalidate();
                
                this.filterBarControl.Invalidate();

                overlayControl.Update();

                // A FilterBarCellType editor gets its active and normal drop-down button images
                // and its date-picker button image from GetImage.
                if (this.activeEditor2 != null && this.activeEditor2 is FilterBarCellType)
                {
                    FilterBarCellType cellType = this.activeEditor2 as FilterBarCellType;
                    cellType.customDropDownButtonImageActive = GetImage(16);
                    cellType.customDropDownButtonImage = GetImage(17);
                    cellType.customDatePickerButtonImage = GetImage(18);
                }

                this.filterBarControl.Update();

                // Drag state and the sheet's cell selection are cleared while a filter-bar cell is
                // being edited.
                ResetDragState();
                
                v.SelectionModel.ClearSelection();

                // Outside FilterBarEditMode the editor is shown, but the column is not recorded
                // and the triggering input is not replayed.
                if (!this.FilterBarEditMode)
                {
                    return;
                }
                // Removing the handler before adding it keeps a single Validating subscription
                // when the same control is activated again.
                this.filterBarControl.Validating -= new CancelEventHandler(this.OnFilterBarEditorValidating);
                this.filterBarControl.Validating += new CancelEventHandler(this.OnFilterBarEditorValidating);


                // Recording the column lets later calls with a negative column, and the
                // same-column check above, find this edit. The column's filter-bar cell is then
                // repainted.
                FilterBarEditColumn = viewIndex;
                InvalidateFilterBarColumns(FilterBarEditColumn, 1, true);

                // The triggering event is replayed into the editor. A key down is sent only
                // outside overflow mode, a key press always, and a mouse down only if capture had
                // been held. Otherwise the editor just takes focus.
                if (e is KeyEventArgs)
                {
                    if (this.filterBarControl != null && !this.EffectiveAllowEditOverflow)
                    {
                        this.filterBarControl.Focus();
                        SendKeyDownMessage(this.filterBarControl, (KeyEventArgs)e);
                    }
                }
                else if (e is KeyPressEventArgs)
                {
                    if (this.filterBarControl != null)
                    {
                        this.filterBarControl.Focus();
                        SendKeyPressMessage(this.filterBarControl, (KeyPressEventArgs)e);
                    }
                }
                else if (e is MouseEventArgs && capture)
                {
                    if (!this.filterBarControl.Focused)
                    {
                        // A GeneralEditor with its sub-editor shown is not given focus, so focus
                        // stays in the sub-editor.
                        if (!(this.filterBarControl is GeneralEditor) || !((GeneralEditor)this.filterBarControl).IsSubEditorShown)
                        {
                            this.filterBarControl.Focus();
                        }
                    }
                    if (this.filterBarControl != null)
                    {
                        SendMouseDownMessage(this.filterBarControl, (MouseEventArgs)e);
                    }
                }
                else if (this.EffectiveAllowEditOverflow)
                {
                    if (this.filterBarControl is GeneralEditor)
                    {
                        // In overflow mode a GeneralEditor gets a window message posted to its
                        // handle rather than a direct Focus call.
                        PostMessage(this.filterBarControl.Handle, 7u, 0, 0);
                    }
                    else
                    {
                        this.filterBarControl.Focus();
                    }
                }
                else
                {
                    this.filterBarControl.Focus();
                }

            }

            // In FilterBarEditMode the header is repainted even when no editor was built. Any
            // active windowless object is cleared, so filter-bar editing and shape editing never
            // both stay active.
            if (this.FilterBarEditMode)
            {
                InvalidateFilterBarHeader();
                if (this.spreadControl.ActiveWindowlessObject != null)
                {
                    this.spreadControl.ActiveWindowlessObject = null;
                    // With the enhanced shape engine, shape text editing is stopped and shapes are
                    // deselected before the control is repainted.
                    if (spreadControl.Features.EnhancedShapeEngine)
                    {
                        ((GrapeCity.Spreadsheet.Worksheet)v.Worksheet).Drawing.StopEditingShape();
                        ((GrapeCity.Spreadsheet.Worksheet)v.Worksheet).Drawing.Deselect((GrapeCity.Spreadsheet.Drawing.Shape)null, false, true, true);
                    }
                    this.spreadControl.Invalidate();
                    this.spreadControl.Update();
                }
            }
        }

        /// <summary>
        /// Picks the input scope for the filter-bar editor. The style's InputScope wins when it is
        /// set; otherwise GetActiveInputScope() is used. The result is only pushed to controls that
        /// implement IInputScopeSupport, and nothing happens while spreadControl.IsInitialized2 is
        /// true.
        /// </summary>
        private void ApplyInputScope(StyleInfo info, Control c)
        {
            if (spreadControl.IsInitialized2)
            {
                return;
            }
            InputScopeNameValue inputScope = spreadControl.InputScope;
            if (info.InputScope != InputScopeNameValue.NotSet)
            {
                inputScope = info.InputScope;
            }
            else
            {
                inputScope = GetActiveInputScope();
            }
            if (this.filterBarControl is IInputScopeSupport)
            {
                ((IInputScopeSupport)this.filterBarControl).InputScope(inputScope);
            }
        }

        /// <summary>
        /// Sets the editor control's IME mode and sentence mode. ImeMode is the control's effective
        /// mode unless the style gives a non-Inherit value. The requested sentence mode is the
        /// style's if specific, else the active cell's if specific, else NoControl.
        /// ResolveImeSentenceMode then combines it with spreadControl's setting.
        /// </summary>
        private void ApplyImeMode(StyleInfo info, Control c)
        {
            if (spreadControl.IsInitialized2)
            {
                return;
            }
            System.Windows.Forms.ImeMode ime = spreadControl.GetEffectiveImeMode();
            ImeSentenceMode ims = spreadControl.ImeSentenceMode;
            ImeSentenceMode ims2 = ImeSentenceMode.NoControl;
            SheetView activeSheet = spreadControl.ActiveSheet;

            if (info.ImeMode != System.Windows.Forms.ImeMode.Inherit)
            {
                ime = info.ImeMode;
            }
            if (info.ImeSentenceMode != ImeSentenceMode.Inherit
                && info.ImeSentenceMode != ImeSentenceMode.NoControl)
            {
                ims2 = info.ImeSentenceMode;
            }
            else
            {
                // The active cell's extended data is only a fallback and may be null, in which
                // case the request stays NoControl.
                CellStyleInfo cell = activeSheet.GetCellExtendData(activeSheet.ActiveRowIndex,
                                                activeSheet.ActiveColumnIndex);
                if (cell != null)
                {
                    if (cell.ImeSentenceMode != ImeSentenceMode.Inherit &&
                        cell.ImeSentenceMode != ImeSentenceMode.NoControl)
                    {
                        ims2 = cell.ImeSentenceMode;
                    }
                }
            }
			
			// ims enters holding spreadControl.ImeSentenceMode and leaves holding the mode to
			// apply.
			this.ResolveImeSentenceMode(ims2, ref ims);

			// The handle's sentence mode is only written when a mode is chosen and it differs from
			// the current one. ImeMode is assigned last in every case.
			if (ims != ImeSentenceMode.NoControl)
			{
                if (ims != spreadImeHelper.GetImeSentenceMode(c.Handle))
				{
					spreadImeHelper.SetImeSentenceMode(c.Handle, ims);
				}
			}
			c.ImeMode = ime;
		}

        /// <summary>
        /// Decides the effective sentence mode from the requested mode and state kept on
        /// spreadControl. Inherit serves as the unset marker for CurrentImeMode and
        /// LastSentenceMode, and each branch saves or restores them. Two paths return early; all
        /// others apply ims to spreadControl and to an open cell editor.
        /// </summary>
        private void ResolveImeSentenceMode(ImeSentenceMode mode, ref ImeSentenceMode ims)
        {
            // When the control has its own specific mode and nothing specific is requested, a mode
            // saved in CurrentImeMode is used once and then cleared.
            if (this.spreadControl.ImeSentenceMode != ImeSentenceMode.NoControl &&
                this.spreadControl.ImeSentenceMode != ImeSentenceMode.Inherit &&
                mode == ImeSentenceMode.NoControl)
            {
                if (this.spreadControl.CurrentImeMode != ImeSentenceMode.Inherit)
                {
                    ims = this.spreadControl.CurrentImeMode;
                    this.spreadControl.CurrentImeMode = ImeSentenceMode.Inherit;
                    if (this.spreadControl.LastSentenceMode == ImeSentenceMode.Inherit)
                        this.spreadControl.LastSentenceMode = this.spreadControl.CurrentSentenceMode;
                }
                else
                {
                    // With nothing saved, the current sentence mode is remembered in
                    // LastSentenceMode, CurrentSentenceMode is reset to Inherit, and nothing is
                    // applied.
                    if (this.spreadControl.LastSentenceMode == ImeSentenceMode.Inherit)
                        this.spreadControl.LastSentenceMode = this.spreadControl.CurrentSentenceMode;

                    this.spreadControl.CurrentSentenceMode = ImeSentenceMode.Inherit;
                    return;
                }
            }
            else if (mode != ImeSentenceMode.Inherit &&
                     mode != ImeSentenceMode.NoControl)
            {
                // When the mode setting is something specific other than inherit or no control:
                if (this.spreadControl.CurrentImeMode == ImeSentenceMode.Inherit && this.spreadControl.Focused)
                {
                    // A specific request wins. If the focused control has no saved mode, its
                    // current sentence mode is stored first so it can be restored later through
                    // LastSentenceMode.
                    this.spreadControl.CurrentImeMode = this.spreadControl.CurrentSentenceMode;
                }
                ims = mode;

                if (this.spreadControl.LastSentenceMode == ImeSentenceMode.Inherit)
                    this.spreadControl.LastSentenceMode = this.spreadControl.CurrentSentenceMode;
            }
            else if (this.spreadControl.LastSentenceMode != ImeSentenceMode.Inherit)
            {
                // A mode saved by an earlier specific request is restored when the control is
                // focused or has its own specific mode; otherwise NoControl is used. The saved
                // value is cleared either way.
                if (this.spreadControl.Focused ||
                    (this.spreadControl.ImeSentenceMode != ImeSentenceMode.NoControl &&
                     this.spreadControl.ImeSentenceMode != ImeSentenceMode.Inherit))
                {
                    ims = this.spreadControl.LastSentenceMode;
                }
                else
                {
                    ims = ImeSentenceMode.NoControl;
                }
                this.spreadControl.LastSentenceMode = ImeSentenceMode.Inherit;

                // A focused control without its own specific mode also drops its CurrentImeMode,
                // so the restored state is not applied again.
                if (this.spreadControl.Focused &&
                  (this.spreadControl.ImeSentenceMode == ImeSentenceMode.NoControl ||
                   this.spreadControl.ImeSentenceMode == ImeSentenceMode.Inherit))
                    this.spreadControl.CurrentImeMode = ImeSentenceMode.Inherit;
            }
            else if (this.spreadControl.CurrentImeMode != ImeSentenceMode.Inherit &&
                     this.spreadControl.Focused &&
                     (this.spreadControl.ImeSentenceMode == ImeSentenceMode.NoControl ||
                      this.spreadControl.ImeSentenceMode == ImeSentenceMode.Inherit))
            {
                // A focused control without its own mode uses a pending CurrentImeMode once and
                // then clears it.
                ims = this.spreadControl.CurrentImeMode;
                this.spreadControl.CurrentImeMode = ImeSentenceMode.Inherit;
            }
            else
            {
                // Last case: a focused control with its own mode and no saved value first records
                // the handle's live sentence mode. CurrentSentenceMode is then applied, unless it
                // is NoControl, in which case nothing changes.
                if (this.spreadControl.ImeSentenceMode != ImeSentenceMode.NoControl &&
					this.spreadControl.ImeSentenceMode != ImeSentenceMode.Inherit &&
					this.spreadControl.CurrentImeMode == ImeSentenceMode.Inherit && this.spreadControl.Focused)
                {
                    this.spreadControl.CurrentImeMode = spreadImeHelper.GetImeSentenceMode(this.spreadControl.Handle);
                }

                if (this.spreadControl.CurrentSentenceMode != ImeSentenceMode.NoControl)
                {
                    ims = this.spreadControl.CurrentSentenceMode;
                }
                else
                {
                    return;
                }
            }
            // Inform the owner spread.
            this.spreadControl.ApplyImeSentenceMode(ims);

            // The chosen mode is also pushed into an open cell editor, but only while IME is
            // enabled, focus is inside the control and EditMode is on.
            if (this.spreadControl.GetEffectiveImeMode() != System.Windows.Forms.ImeMode.Disable &&
                this.spreadControl.ContainsFocus &&
                this.editorControl != null &&
                this.EditMode)
            {
                // NoControl falls back to CurrentImeMode. A NoControl result is never written to
                // the editor.
                ImeSentenceMode cellims = ims == ImeSentenceMode.NoControl
                                          ? this.spreadControl.CurrentImeMode : ims;

                if (cellims != ImeSentenceMode.NoControl)
                {
                    // Editors that implement IEditorImeSenteceModeSupport set the mode themselves.
                    // Others have it written to their window handle.
                    if (this.editorControl is IEditorImeSenteceModeSupport)
                        ((IEditorImeSenteceModeSupport)this.editorControl).ImeSentenceMode = cellims;
                    else
                        spreadImeHelper.SetImeSentenceMode(this.editorControl.Handle, cellims);
                }
            }
        }
        #region mouse events


        // NOTE: built solely to handle the mouse down event:
        private void HandleFilterBarMouseDown(int viewportIndex, MouseEventArgs e)
        {
            // Only left-button presses on an existing spreadControl are handled.
            if (e.Button != MouseButtons.Left || spreadControl == null)
            {
                return;
            }

            SheetView v = GetSheetView();
            if (v == null)
            {
                return;
            }

            GridLayout viewport = GetRowHeaderPane(true);
            // The clicked column is looked up in pane viewportIndex at the mouse X. It is null
            // when column visibility data is unavailable or no column lies under the pointer.
            AxisBand hitInfo = (v.IsColumnVisibleAvailable) ? GetColumnSegmentByViewport(viewportIndex, e.X) : null;
            int viewIndex, x, y, width, height;
            bool editing = false;
            bool filterItemEditing = false;
            // In overflow-edit mode the control takes focus before anything else, so the editor
            // can later receive it.
            if (EffectiveAllowEditOverflow && !spreadControl.ContainsFocus)
            {
                spreadControl.Focus();
            }
            if (hitInfo != null)
            {
                viewIndex = hitInfo.Index;
                // Segments past the sheet's ColumnCount do not belong to a real column and are
                // ignored.
                if (viewIndex >= v.ColumnCount)
                {
                    return;
                }

                // Multi-click presses raise the filter-bar double-click event, and single clicks
                // raise the click event. A true result ends handling here.
                if (e.Clicks > 1)
                {
                    editing = spreadControl.RaiseFilterBarDoubleClick(this, viewIndex, e.X, e.Y, e.Button);
                }
                else if (e.Clicks == 1)
                {
                    editing = spreadControl.RaiseFilterBarClick(this, viewIndex, e.X, e.Y, e.Button);
                }

                if (editing)
                {
                    return;
                }
                if ((this.formulaTextBox != null && !this.formulaTextBox.IsReferenceInsertPoint) || this.editorControl != null)
                {
                    // Stop editing.  Don't move the cursor because we want to know
                    // which cell is being clicked on first.
                    if (!StopCellEditing())
                    {
                        return;
                    }
                }

                StyleInfo info = new StyleInfo();
                DefaultSheetStyleModel filterbarHeaderInfo = v.FilterBarInnerStyleModel;
                if (filterbarHeaderInfo != null)
                {
                    int modelColumnIndex = v.GetModelColumnFromViewColumn(viewIndex);
                    filterbarHeaderInfo.GetCompositeInfo(0, modelColumnIndex, -1, info);
                }

                // The click is refused with a CellIsLocked error, and any filter-bar edit is
                // stopped, when the style cannot take focus. Under overflow mode it is also
                // refused for a locked cell on a protected sheet or a cell with no editor.
                if (!info.CanFocus || (info.Locked && v.Protect && EffectiveAllowEditOverflow) || (info.Editor == null && EffectiveAllowEditOverflow))
                {
                    if (!spreadControl.RaiseEditError(this, true, EditError.CellIsLocked, this.editingRowIndex, viewIndex, ResourceHolder.Resources.GetString("EditError.CellIsLocked"), null, false))
                    {
                        this.spreadControl.ReportEditError(this, EditError.CellIsLocked, this.editingRowIndex, viewIndex);
                    }
                    StopFilterBarEditing();
                    return;
                }
                // Cell bounds are found the same way ActivateFilterBarEditor finds them, so the
                // reserved-location test below uses the rectangle the editor will occupy.
                x = hitInfo.Start;
                y = GetColumnHeaderBottom() + GetColumnHeaderHeight();
                width = hitInfo.Size;
                height = viewport.ExtraHeight;
                Appearance appearance = info.GetAppearance(null);
                if (appearance.Font == null)
                {
                    appearance.Font = spreadControl.Font;
                }

                bool isRightToLeft = IsRightToLeft();
                appearance.RightToLeft = isRightToLeft;
                GridLine headerHorizontalGridLine = v.FilterBarHorizontalGridLine;
                GridLine headerVerticalGridLine = v.FilterBarVerticalGridLine;
                Rectangle rect = GetCellBounds(v, info.Border, headerVerticalGridLine, headerHorizontalGridLine, x, y, width, height);
                int left = rect.X;
                int top = rect.Y;
                int w = rect.Width;
                int h = rect.Height;

                IFilterItem filterBarInfo = v.GetRowFilterItem(viewIndex);

                IEditor editor = info.Editor;
                // filterItemEditing starts from EffectiveAllowSheetTabEdit. It stays true only if
                // the editor returns a non-null object from IsReservedLocation for the click
                // point. The Graphics object exists only for that test and is disposed right
                // after.
                if (e.Clicks >= 1)
                {
                    filterItemEditing = EffectiveAllowSheetTabEdit;
                    if (filterItemEditing && editor != null)
                    {
                        object check = null;
                        Graphics g = spreadControl.CreateGraphics();

                        check = editor.IsReservedLocation(g, e.X, e.Y, new Rectangle(left, top, w, h), appearance, filterBarInfo, ScaleDimensionX);
                        filterItemEditing &= (check != null);

                        g.Dispose();
                    }
                }

                // Editing starts only for a click inside the cell that has an editor. On top of
                // that, one must hold: overflow mode, a double click with EditingSheetViewIndex at
                // -1, or a click on a reserved location.
                if (x <= e.X && e.X < (x + width) && y <= e.Y && e.Y < (y + height) && editor != null)
                {
                    if (this.EffectiveAllowEditOverflow || (e.Clicks == 2 && EditingSheetViewIndex == -1) || (e.Clicks >= 1 & filterItemEditing))
                    {
                        if (!IsModelessFormShowing)
                        {
                            // A reserved-location click while EditingSheetViewIndex is set cancels
                            // that edit first.
                            if (filterItemEditing && EditingSheetViewIndex != -1)
                            {
                                EditingSheetViewIndex = -1;
                                CancelFilterBarEditing();
                            }

                            // Worked out before activation, because ActivateFilterBarEditor
                            // releases Owner.Capture. It decides whether the mouse down is
                            // replayed into the new editor.
                            bool filterBarEditing = e.Clicks >= 1 && this.EffectiveAllowEditOverflow && (this.FilterBarEditMode || !Owner.Capture);
                            // hide the drop down and start editing the header cell
                            try
                            {
                            // A sheet without a row filter gets a HideRowFilter covering this
                            // column, so the edited filter item has a filter to act on.
                            if (v.RowFilter == null)
                            {
                                v.RowFilter = new HideRowFilter(v);
                                v.RowFilter.AddColumn(viewIndex);
                            }

                            ActivateFilterBarEditor(e.Clicks >= 1 ? e : (System.EventArgs)null, viewIndex, viewportIndex, false);
                            if (filterBarEditing && this.filterBarControl != null)
                            {
                                SendMouseDownMessage(this.filterBarControl, e);
                            }
                            }
                            catch (Exception ex)
                            {
                                // If an exception gets thrown in the row filter there may be no rows
                                // visible at all. So we want to remove the filter if there
                                // is an exception.
                                v.RowFilter = null;
                                // Besides removing the filter, the edit index is reset, the edit
                                // is cancelled, and an Undefined edit error carrying the exception
                                // is raised.
                                EditingSheetViewIndex = -1;
                                CancelFilterBarEditing();

                                Owner.RaiseEditError(this, false, EditError.Undefined, -1, viewIndex, ex.Message, ex, false);
                            }
                            return;
                        }
                    }
                }

                // Clicks that do not start editing clear drag state and selection, and put focus
                // back on the control unless the edit was cancelled. Any filter-bar edit is then
                // stopped.
                ResetDragState();
                v.SelectionModel.ClearSelection();
                if (!this.spreadControl.Focused && !this.IsCancelled)
                {
                    this.spreadControl.Focus();
                }
                this.StopFilterBarEditing();
            }
        }



        //--------------------------------------------
        /// <summary>
        /// Processes the mouse move event over the filter bar.
        /// </summary>
        internal void HandleFilterBarMouseMove(int id, MouseEventArgs e)
        {
            SheetView v = GetSheetView();
            if (v == null)
            {
                return;
            }

            // id is the pane index. A change of pane or sheet offset hides the tip shown with the
            // action button.
            if (this.currentSheetIndex != HitTestHorizontalOffset || this.currentColumnIndex != id)
            {
                if (this.ActionButton.Visible)
                {
                    HideTip();
                }
            }
            UpdatePanelState(false);

            AxisBand hitInfo = GetColumnSegmentByViewport(id, e.X);
            if (hitInfo != null)
            {
                int viewIndex = hitInfo.Index;
                // When the hovered column changes, the old and new columns are both invalidated,
                // so their hover drawing is updated. Over a column the cursor is the arrow.
                if (this.HoverFilterBarColumn != -1 && viewIndex != this.HoverFilterBarColumn)
                {
                    InvalidateFilterBar(this.HoverFilterBarColumn, 1);
                }
                if (viewIndex != this.HoverFilterBarColumn)
                {
                    InvalidateFilterBar(viewIndex, 1);
                }
                this.HoverFilterBarColumn = viewIndex;
                spreadControl.Cursor = this.arrowCursor != null ? this.arrowCursor : Cursors.Arrow;
                return;
            }
            else if (clipRegion.IsVisible(e.Location))
            {
                // Off the columns, the cursor is the default cursor inside clipRegion and the
                // arrow elsewhere.
                spreadControl.Cursor = this.defaultCursor2 != null ? this.defaultCursor2 : Cursors.Default;
            }
            else
            {
                spreadControl.Cursor = this.arrowCursor != null ? this.arrowCursor : Cursors.Arrow;
            }

            // Leaving the columns repaints the last hovered column and sets HoverFilterBarColumn
            // to -1, the no-hover marker tested above.
            InvalidateFilterBar(this.HoverFilterBarColumn, 1);
            this.HoverFilterBarColumn = -1;
        }
        #endregion
        #region Paint
        /// <summary>
        /// Paints the header cell of the filter-bar row, which lies at the row-header position
        /// under the column header. It does nothing unless the sheet is in FilterBar mode or when
        /// the cell lies outside the clip area.
        /// </summary>
        private void PaintFilterBarHeader(Graphics g)
        {
            SheetView v = GetSheetView();
            if (v == null || v.AutoFilterMode != AutoFilterMode.FilterBar)
            {
                return;
            }

            GridLine headerHorizontalGridLine = v.FilterBarHeaderHorizontalGridLine;
            GridLine headerVerticalGridLine = v.FilterBarHeaderVerticalGridLine;
            VisualStyles filterBarHeaderVisualStyles = defaultVisualStyles;
            System.Drawing.Drawing2D.GraphicsState gs = null;
            StyleInfo filterBarHeaderStyleInfo = new StyleInfo();
            filterBarHeaderStyleInfo = v.ResolveFilterBarHeaderStyle(filterBarHeaderStyleInfo);
            Appearance appearance = new Appearance();

            if (v != null && v.VisualStyles != VisualStyles.Auto)
            {
                filterBarHeaderVisualStyles = v.VisualStyles;
            }

            IntPtr hdc = g.GetHdc();
            // The HDC is only borrowed to read a device capability into appearance.State. It is
            // released before any GDI+ drawing, since the Graphics object cannot draw while its
            // HDC is held.
            appearance.State = (SpanKind)(VisualStyle.GetDeviceCaps(hdc, 0x02));
            g.ReleaseHdc(hdc);

            // When State equals SpanKind.One and visual styles are active, the header style's own
            // VisualStyles setting is used. Any resulting style other than On removes the header
            // grid lines.
            bool printing = appearance.State == SpanKind.One;
            VisualStyles styles = filterBarHeaderVisualStyles;
            if (printing)
            {
                if (VisualStyle.UseVisualStyles(System.Windows.Forms.Application.VisualStyleState, filterBarHeaderVisualStyles))
                {
                    filterBarHeaderStyleInfo.GetAppearance(appearance);
                    styles = appearance.VisualStyles == VisualStyles.Auto ? filterBarHeaderVisualStyles : appearance.VisualStyles;
                }
            }
            if (styles != VisualStyles.On)
            {
                headerHorizontalGridLine = new GridLine(GridLineType.None);
                headerVerticalGridLine = new GridLine(GridLineType.None);
            }

            bool isRightToLeft = IsRightToLeft();
            int viewportLeft, viewportColumns, headerx, headerWidth;
            GetGridLineSizes(v, headerVerticalGridLine,
                   headerHorizontalGridLine,
                   out headerx,
                   out viewportLeft,
                   out viewportColumns,
                   out headerWidth);

            int leftFreezingWidth, rightFreezingWidth, freezingWidth;
            GetCollapsedBorderSizes(viewportLeft, viewportColumns, headerWidth,
                    out leftFreezingWidth,
                    out rightFreezingWidth,
                    out freezingWidth);


            int x = 0, y = 0, width = 0, height = 0;
            object value = null;
            GridLayout viewport = GetRowHeaderPane(true);
            Rectangle filterbarHeaderRect = new Rectangle(GetRowHeaderRight(), GetColumnHeaderBottom() + GetColumnHeaderHeight(), GetRowHeaderWidth(), viewport.ExtraHeight);
            Rectangle clipRectangle = Rectangle.Truncate(g.ClipBounds);
            // The clip test is widened by the collapsed freezing border widths, so a border poking
            // past the header still triggers a repaint.
            Rectangle ptPaint = new Rectangle(clipRectangle.X - rightFreezingWidth, clipRectangle.Y, clipRectangle.Width + leftFreezingWidth + rightFreezingWidth, clipRectangle.Height + freezingWidth);
            if (!filterbarHeaderRect.IntersectsWith(ptPaint))
            {
                return;
            }
            bool focusInSpread = IsFillHandleVisible();
            // Clipping is narrowed to the header, and the saved state is restored at the end of
            // the method.
            gs = g.Save();
            g.IntersectClip(filterbarHeaderRect);

            x = filterbarHeaderRect.X;
            y = filterbarHeaderRect.Y;
            width = filterbarHeaderRect.Width;
            height = filterbarHeaderRect.Height;
            if (width > 0 && height > 0)
            {
                if (!filterBarHeaderStyleInfo.CellPadding.IsEmpty)
                {
                    // The header cell is drawn without padding, whatever its style says.
                    filterBarHeaderStyleInfo.CellPadding.All = 0;
                }
                IBorder border = filterBarHeaderStyleInfo.Border;
                filterBarHeaderStyleInfo.GetAppearance(appearance);
                appearance.DisplayZero = true;
                if (appearance.Font == null)
                {
                    appearance.Font = spreadControl.Font;
                }
                appearance.VisualStyles = appearance.VisualStyles == VisualStyles.Auto ? filterBarHeaderVisualStyles : appearance.VisualStyles;

                if (!IsLeftToRight())
                {
                    appearance.RightToLeft = true;
                }

                Rectangle rect = GetCellBounds(v, filterBarHeaderStyleInfo.Border, headerVerticalGridLine, headerHorizontalGridLine, x, y, width, height);
                int cellX = rect.X;
                int cellY = rect.Y;
                int cellWidth = rect.Width;
                int cellHeight = rect.Height;

                // set selection background color to sheet's 
                bool entireHeaderSelected = v.IsSelected(-1, -1);
                // Selection colors always come from the sheet. Lock colors and font come from the
                // sheet only when the style leaves them unset.
                appearance.SelectionBackColor = v.SelectionBackColor;
                appearance.SelectionForeColor = v.SelectionForeColor;
                if (appearance.LockBackColor == Color.Empty) appearance.LockBackColor = v.LockBackColor;
                if (appearance.LockForeColor == Color.Empty) appearance.LockForeColor = v.LockForeColor;
                if (appearance.LockFont == null) appearance.LockFont = v.LockFont;

                IRenderer headerRenderer = filterBarHeaderStyleInfo.Renderer;
                if (cellWidth > 0 && cellHeight > 0 && headerRenderer != null)
                {
                    // Renderers that implement IRenderCellGridLine get the whole header rectangle
                    // and draw its grid line themselves. Other renderers get the inner rectangle,
                    // after the bevel has been drawn here.
                    Rectangle r = new Rectangle(cellX, cellY, cellWidth, cellHeight);
                    // Let the focus renderer draw the background
                    if (headerRenderer is IRenderCellGridLine)
                    {
                        // but let it draw the outer grid line and context menu button
                        r = new Rectangle(filterbarHeaderRect.X, filterbarHeaderRect.Y, filterbarHeaderRect.Width, filterbarHeaderRect.Height);
                    }
                    else
                    {
                        DrawGridLineBevel(g, filterbarHeaderRect.X, filterbarHeaderRect.Y, filterbarHeaderRect.Width, filterbarHeaderRect.Height, headerHorizontalGridLine, headerVerticalGridLine, appearance.BackColor, isRightToLeft, appearance.IsGrayscale);
                    }

                    // Hover comes from the current cursor position. Renderers that implement
                    // ISpecialSelectionRenderer show whole-sheet selection through ShowActive and
                    // get no hover.
                    Point mousePoint = spreadControl.PointToClient(Control.MousePosition);
                    appearance.MouseOver = (r.Contains(mousePoint)) && IsMouseActive;
                    if (filterBarHeaderStyleInfo.Renderer is ISpecialSelectionRenderer)
                    {
                        appearance.ShowActive = v.SelectionModel.IsSelected(-1, -1);
                        appearance.MouseOver = false;
                    }

                    appearance.isBackColorSet = true;
                    appearance.isForeColorSet = true;
                    appearance.isFontSet = true;
                    appearance.isContainsSelectionSet = true;

                    // When ScaleDimensionX differs from ZoomFactor, fonts are DPI-scaled for this
                    // paint and reset afterwards, so the shared appearance keeps its unscaled
                    // fonts.
                    bool scaleChanged = (ScaleDimensionX != ZoomFactor);
                    appearance.ScaleDimensionX = spreadControl.ScaleFactor;
                    if (scaleChanged)
                    {
                        appearance.ApplyDpiScaling();
                    }

                    // On a protected sheet, locked is the style's Locked value if set and
                    // BaseStyleInfo.LOCKED_INITVALUE otherwise. A disabled control always paints
                    // as locked.
                    bool locked = v.Protect;
                    if (locked)
                    {
                        locked = filterBarHeaderStyleInfo.IsLockedSet() ? filterBarHeaderStyleInfo.Locked : BaseStyleInfo.LOCKED_INITVALUE;
                    }

                    if ((spreadControl != null && !spreadControl.Enabled))
                    {
                        locked = true;
                    }

                    // The selected flag is passed as false only when a SelectionRenderer exists
                    // and the sheet's selection style uses it. That renderer draws the header
                    // selection after the border instead.
                    if (focusInSpread && entireHeaderSelected)
                    {
                        if (v.SelectionStyle == SelectionStyles.SelectionRenderer || v.SelectionStyle == SelectionStyles.Both)
                        {
                            if (SelectionRenderer != null)
                            {
                                headerRenderer.PaintCell(g, r, appearance, value, false, locked || (spreadControl != null && !spreadControl.Enabled), ScaleDimensionX);
                            }
                            else
                            {
                                headerRenderer.PaintCell(g, r, appearance, value, focusInSpread && entireHeaderSelected, locked, ScaleDimensionX);
                            }
                        }
                        else
                        {
                            headerRenderer.PaintCell(g, r, appearance, value, focusInSpread && entireHeaderSelected, locked, ScaleDimensionX);
                        }
                    }
                    else
                    {
                        headerRenderer.PaintCell(g, r, appearance, value, focusInSpread && entireHeaderSelected, locked, ScaleDimensionX);
                    }

                    // In FilterBarEditMode a cell of at least 14x14 gets an edit icon of 12x11 at
                    // scale 1, placed 17 from the right edge and centered. For r=(0,0,40,20) the
                    // icon is at (23,5).
                    if (FilterBarEditMode && r.Width >= 14 && r.Height >= 14)
                    {
                        Rectangle cell = new Rectangle(r.Left + r.Width - (int)(17f * ScaleDimensionX), r.Top + r.Height / 2 -
                        (int)(5f * ScaleDimensionX), (int)(12f * ScaleDimensionX), (int)(11f * ScaleDimensionX));
                        dragFillState.DrawHeaderIcon(g, cell);
                    }

                    if (scaleChanged)
                        appearance.ResetFonts();
                }
                try
                {
                    // The border is widened by the freezing widths. Any exception from it is
                    // ignored, so the selection and the state restore still run.
                    PaintBorder(g, x - leftFreezingWidth, y - freezingWidth, width + leftFreezingWidth + rightFreezingWidth, height + freezingWidth, border, isRightToLeft, appearance.IsGrayscale, false);
                }
                catch
                {
                }
                // Only here does SelectionRenderer draw the whole-sheet selection. Renderers that
                // implement ISelectionPainter get the filter-bar-header specific method.
                if (focusInSpread && entireHeaderSelected && (v.SelectionStyle == SelectionStyles.SelectionRenderer || v.SelectionStyle == SelectionStyles.Both) && SelectionRenderer != null)
                {
                    if (SelectionRenderer is ISelectionPainter)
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
                // A header with no width or height is filled as gray area instead of being
                // rendered.
                PaintGrayArea(g, filterbarHeaderRect.X, filterbarHeaderRect.Y, filterbarHeaderRect.Width, filterbarHeaderRect.Height);
            }

            g.Restore(gs);
        }

        #endregion Paint
    }
}
