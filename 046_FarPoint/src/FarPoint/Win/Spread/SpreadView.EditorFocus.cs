/*
 * Keeps the in-cell editor of a spreadsheet view placed over the active cell, in step with the
 * formula editor, and committed or kept open as focus moves. UpdateEditorBounds2 finds the
 * rectangle of the active cell or its span in the active row and column panes. It clips that
 * rectangle to the viewport, widening the limit over frozen panes where needed, applies cell
 * padding, and moves the editor, its overlay and the validation popups there, or shrinks them all
 * to zero. The enter, leave and changed handlers share the fields isAutoCompleteActive,
 * lastEditorText and autoCompleteMatched, and use them to drive custom-source autocompletion. The
 * leave handler also decides whether editing stops. CommitNewRowEdit turns an edit in a data-bound
 * sheet's new row into a real unbound row by saving the editor state, cancelling, appending a row,
 * re-entering edit mode and restoring that state.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.Win;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        /// <summary>
        /// Returns the deepest focused control under the form that holds the given control, or the
        /// control itself when it is on no form. The form's ActiveControl is followed down through
        /// nested IContainerControl instances until one has no active control or the control is not
        /// a container. For example, Form, then a UserControl whose active control is a TextBox,
        /// yields the TextBox.
        /// </summary>
        internal Control GetActiveLeafControl(Control control)
        {
            if (control.FindForm() == null)
                return control;
                        
            // The cast holds because a Form derives from ContainerControl.
            control = ((ContainerControl)control.FindForm()).ActiveControl;
            IContainerControl containerControl;

            // The loop ends at a container whose ActiveControl is null, so the result may itself
            // be a container that has no focused child.
            while((containerControl = control as IContainerControl) != null)
            {
                if (containerControl.ActiveControl == null)
                    break;
                control = containerControl.ActiveControl;
            }

            return control;
        }

        /// <summary>
        /// Produces the text the editor currently shows. Combo and list editors give their Text. A
        /// multi-option editor gives the list item at its Value index. The other listed kinds
        /// (slider, check box, button, and a general editor under a multi-column combo cell type)
        /// give the value from GetEditorCellValue as a string. Any other control gives its Text.
        /// </summary>
        private string GetEditorDisplayText(Control editControl)
        {           
            if (editControl is FpSlider || editControl is FpCheckBox || editControl is FpButton ||
                    editControl is FpList || editControl is FpMultiOption || 
                    (editControl is FpCombo) || (editControl is GeneralEditor && activeEditor is MultiColumnComboBoxCellType))
            {
                if (editControl is FpCombo || editControl is FpList)
                {
                    return editControl.Text;
                }
                if (editControl is FpMultiOption)
                {
                    FpMultiOption multioption = editControl as FpMultiOption;
                    int nValue = multioption.Value;
                    // Value must index into List, from 0 to Count - 1. A Value of -1 or one past
                    // the end falls through to the null return at the end.
                    if ((multioption != null) && multioption.List != null && nValue > -1 && nValue < multioption.List.Count)
                    {
                        // A null list item yields an empty string rather than null.
                        return multioption.List[nValue]?.ToString() ?? "";
                    }
                }
                else if (activeEditor != null)
                {
                    // A null cell value likewise becomes an empty string.
                    return GetEditorCellValue(activeEditor, editControl, editRow, editColumn)?.ToString() ?? "";
                }
            }
            else
            {
                return editControl.Text;
            }
            // Reached only for a multi-option value outside the list, or for the value-based kinds
            // when activeEditor is null.
            return null;
        }

        private void HandleSheetRefresh(object sender, EventArgs e)
        {
            // Each sheet refresh re-evaluates which note sits under the mouse cursor.
            ActivateNoteUnderCursor();
        }

        /// <summary>
        /// Puts the edit control in the cell.
        /// </summary>
        /// <param name="collapse"> 
        /// true to shrink the edit control and its companions to an empty rectangle; otherwise, false. 
        /// </param>
        /// <param name="scrollToCaret"> 
        /// true to scroll the focused text box of the edit control to its caret; otherwise, false. 
        /// </param>
        private void UpdateEditorBounds2(bool collapse = false, bool scrollToCaret = false)
        {
            // Leaves the bounds untouched when editing belongs to another sheet view, when there
            // is no editor or sheet, or while the sheet is adding an unbound row.
            if (EditingSheetViewIndex != -1 && EditingSheetViewIndex != ActiveSheetIndex) return;
            if (editorControl == null) 
                return;
            SheetView sheet = GetSheetView();
            if (sheet == null) return;
            if (sheet.isAddingUnboundRow) return;

            // When any row or column view index is set, the span path below is skipped and the
            // editor always covers just the active cell.
            bool isView = (sheet.Models.IsAnyColumnViewIndexSet() || sheet.Models.IsAnyRowViewIndexSet());
            // These two flags matter only in the clipping step further down: if either is false,
            // the rectangle is cut back to the viewport's top and left edges.
            bool inFrontOfFrozenRows = HasVerticalChildRelations(); 
            bool inFrontOfFrozenCols = HasHorizontalChildRelations();
            int x, y, width, height;
            GridLine horizontalGridLine = sheet.HorizontalGridLine;
            GridLine verticalGridLine = sheet.VerticalGridLine;
            bool isRTL = IsRightToLeftLayout();
            int gridLineOffset = 0;
            int headerPreHeight = 0;
            int headerPreWidth = 0;
            int headerScrollBarTop = 0;
            
            // Grid line sizes are computed first because ComputeBorderSizes takes them as inputs.
            GetGridLineSizes(sheet, verticalGridLine, horizontalGridLine, out headerPreWidth, out gridLineOffset, out headerPreHeight, out headerScrollBarTop);
            
            int visibleRows;
            int visibleCols;
            int visibleRowsTrailingPartial;
            ComputeBorderSizes(gridLineOffset, headerPreHeight, headerScrollBarTop, out visibleRows, out visibleCols, out visibleRowsTrailingPartial);

            int viewportIndex = GetActiveRowPaneIndex();
            int headerIndex = GetActiveColumnPaneIndex();
            // The pane indices are passed by ref and may change here. Every viewport origin, size
            // and segment lookup below uses the adjusted indices.
            TrimFrozenTrailingCells(sheet, ref viewportIndex, ref headerIndex);

            int viewportX = GetViewportX(headerIndex);
            int viewportY = GetViewportY(viewportIndex);

            int viewportWidth = GetViewportWidth(headerIndex, true);
            int viewportHeight = GetViewportHeight(viewportIndex, true);

            // These segments locate the active row and column inside the chosen panes. If either
            // is null the cell is not in view, and the editor is collapsed in the else branch at
            // the end.
            BandRange activeRowInfo = GetRowPaneSegment(viewportIndex, sheet.ActiveRowIndex);
            ColumnSegment activeColumnInfo = GetColumnPaneSegment(headerIndex, sheet.ActiveColumnIndex);


            CellSpanInfo spanData = GetSpanSegment(viewportIndex, headerIndex, sheet.ActiveRowIndex, sheet.ActiveColumnIndex);

            // Filled further down by GetCompositeInfo with the merged style of the cell being
            // edited.
            StyleInfo si = new StyleInfo();
            
            if(editorControl == null)
                return;

            // The positioned layout runs only when no collapse is asked for and both active
            // segments exist. Otherwise every editor piece is set to an empty rectangle.
            if(!collapse && (activeRowInfo != null && activeColumnInfo != null))
            {
                int nRow;
                int nCol;
                int cellLeft;
                int cellTop;
                int cellWidth;
                IBorder border;
                int cellHeight;
                Rectangle rectangle;

                // && binds tighter than ||. A span with Mode 0 is used on its own. A span with any
                // other Mode except 1 is used only when AllowEditOverflow is on and its anchor
                // (Level, Depth) is the active row and column.
                if (!isView && spanData != null
                    && (spanData.Mode != 1 && AllowEditOverflow && spanData.Level == activeRowInfo.Origin && spanData.Depth == activeColumnInfo.Index || spanData.Mode == 0))
                {
                    nRow = spanData.Level;
                    nCol = spanData.Depth;
                    ColumnSegmentList cols = GetColumnPane(headerIndex, true);
                    // The span's left edge is clamped to the first visible column segment, and the
                    // width shrinks by the amount cut off. Example, left to right: ViewColumn 40,
                    // ViewColumnCount 200, cols[0].Start 100 gives cellLeft 100 and cellWidth 200
                    // - 60 = 140. Right to left uses Min instead.
                    cellLeft = isRTL ? Math.Min(cols[0].Start, spanData.ViewColumn) : Math.Max(cols[0].Start, spanData.ViewColumn); 
                    cellTop = spanData.ViewRow;
                    cellWidth = spanData.ViewColumnCount - (cellLeft - spanData.ViewColumn);
                    cellHeight = spanData.ViewRowCount;
                }
                else
                {
                    // Without a usable span, the editor covers the single active cell. The row
                    // segment's Count serves as the cell height.
                    nRow = activeRowInfo.Origin;
                    nCol = activeColumnInfo.Index;
                    cellLeft = activeColumnInfo.Start;
                    cellTop = activeRowInfo.Start;
                    cellWidth = activeColumnInfo.Width;
                    cellHeight = activeRowInfo.Count; 
                }
                int frozenRowCount = sheet.FrozenRowCount;
                // For a frozen active row, when row pane 0 starts exactly at the frozen row count,
                // pane 0's height is added to the clipping height. This lets the editor reach into
                // the rows below.
                if (nRow < frozenRowCount)
                {
                    RowSegmentList rows = GetRowPane(0, true); 
                    if (rows.Count > 0 && GetViewportTopRow(0) == frozenRowCount)
                    {
                        viewportHeight += GetViewportHeight(0, true);
                    }

                }
                int frozenColumnCount = sheet.FrozenColumnCount;
                // The same widening is applied to the clipping width for a frozen active column
                // when column pane 0 starts at the frozen column count.
                if (nCol < frozenColumnCount)
                {
                    ColumnSegmentList cols = GetColumnPane(0, true);
                    if (cols.Count > 0 && GetViewportLeftColumn(0) == frozenColumnCount)
                    {
                        viewportWidth += GetViewportWidth(0, true);
                    }
                }

                if (IsLeftToRight())
                {
                    // Width is cut so the right edge stays inside the viewport, and never drops
                    // below 0. Example: viewportX 50, viewportWidth 300, cellLeft 320, cellWidth
                    // 100 gives Min(100, 30) = 30.
                    cellWidth = Math.Max(0, Math.Min(cellWidth, viewportX + viewportWidth - cellLeft));
                }
                else
                {
                    // Right to left, the left edge is first pushed to the column pane's X. Frozen
                    // columns use pane 0's X. The width is then clipped to the viewport's far edge
                    // in the same way.
                    int columnViewportX = GetViewportX(headerIndex);
                    if (nCol < frozenColumnCount)
                    {
                        columnViewportX = GetViewportX(0);
                    }
                    cellLeft = Math.Max(cellLeft, columnViewportX);
                    cellWidth = Math.Max(0, Math.Min(cellWidth, viewportX + viewportWidth - cellLeft));
                }
                // Height is clipped to the viewport bottom in the same way, with a floor of 0.
                cellHeight = Math.Max(0, Math.Min(cellHeight, viewportY + viewportHeight - cellTop));
                // The style is read at model coordinates. The third argument picks the alternating
                // row style by view row, for example row 5 with AltRowCount 2 gives 1.
                sheet.StyleModel.GetCompositeInfo(sheet.GetModelRowFromViewRow(nRow), sheet.GetModelColumnFromViewColumn(nCol), nRow % sheet.StyleModel.AltRowCount, si);
                // In right-to-left layout the left and right padding are swapped so the padding
                // mirrors the layout. The swapped copy is assigned back to si.CellPadding.
                if (isRTL)
                {
                    CellPadding p0 = si.CellPadding;
                    int nLeft = p0.Left;
                    p0.Left = p0.Right;
                    p0.Right = nLeft;
                    si.CellPadding = p0;
                }
                // With enhanced borders the rectangle is one pixel narrower and shorter than the
                // cell, and shifted one pixel right in right-to-left layout. Otherwise
                // GetCellRectangle2 derives it from the cell border and the grid lines.
                if (spreadControl.UsesEnhancedBorders())
                {
                    rectangle = new Rectangle(isRTL ? (cellLeft + 1) : cellLeft, cellTop, cellWidth - 1, cellHeight - 1);
                }
                else
                {
                    border = si.Border;
                    rectangle = GetCellRectangle2(sheet, border, verticalGridLine, horizontalGridLine, cellLeft, cellTop, cellWidth, cellHeight);
                }

                x = rectangle.X;
                y = rectangle.Y;
                width = rectangle.Width;
                height = rectangle.Height;
                // When the layout's IsSelectionActive is positive and the span's Row to LastRow
                // range straddles the frozen column count, that amount is added to the width. The
                // width is then clipped again to the viewport. The height does the same with
                // ActiveRow against the frozen row count.
                if (spanData != null)
                {
                    GridLayout2 viewportRelation = GetViewportLayout(true);
                    if (viewportRelation.IsSelectionActive > 0 && frozenColumnCount > 0 && spanData.Row < frozenColumnCount && frozenColumnCount <= spanData.LastRow)
                    {
                        //ensure edit box to be big enough to show hidden contents
                        width += viewportRelation.IsSelectionActive;
                        width = Math.Max(0, Math.Min(width, viewportX + viewportWidth - cellLeft));
                    }
                    if (viewportRelation.ActiveRow > 0 && frozenRowCount > 0 && spanData.Column < frozenRowCount && frozenRowCount <= spanData.LastColumn)
                    {
                        //ensure edit box to be big enough to show hidden contents
                        height += viewportRelation.ActiveRow;
                        height = Math.Max(0, Math.Min(height, viewportY + viewportHeight - cellTop));
                    }
                }

                if (AllowEditOverflow)
                {
                    // With overflow allowed, ComputeEditorBounds may move and resize the rectangle
                    // through its ref arguments before the final clipping.
                    ComputeEditorBounds(editorControl, ref x, ref y, ref width, ref height, false);
                }

                // Clips the top and left edges to the viewport. Example: y 80, viewportY 100,
                // height 30 gives y 100 and height 10. If the height turns negative it becomes 0,
                // with y reset to 0.
                if (overflowMode == Alignment2.Middle || isInitializing || !inFrontOfFrozenCols || !inFrontOfFrozenRows)
                {
                    int viewportTop = Math.Max(y, viewportY);
                    int diff = viewportTop - y;

                    if (diff > 0)
                    {
                        y = viewportTop;
                        height -= diff;
                        if (height < 0)
                        {
                            height = 0; y = 0;
                        }
                    }

                    // Left to right, the left edge is clipped. Right to left, only the width is
                    // capped so the box ends at the viewport's right edge.
                    if (IsLeftToRight())
                    {
                        viewportTop = Math.Max(x, viewportX);
                        diff = viewportTop - x;


                        if (diff > 0)
                        {
                            x = viewportTop;
                            width -= diff;
                        }
                    }
                    else
                    {
                        width = Math.Min(viewportX + viewportWidth - x, width);
                    }


                    // A negative width collapses the editor to zero width at x 0.
                    if (width < 0) 
                    {
                        width = 0;
                        x = 0;
                    }
                }
                // With padding and an overlay, the overlay fills the whole cell box. The editor is
                // set to the inner rectangle that GetInnerRectangle derives from the padding
                // scaled by ScaleDimensionX. Otherwise the overlay, if any, and the editor share
                // the full box.
                if (!si.CellPadding.IsEmpty && editorOverlay != null)
                {
                    editorOverlay.SetBounds(x, y, width, height);
                    Rectangle validatedRect = new Rectangle(x, y, width, height);
                    validatedRect = BaseCellType.GetInnerRectangle(si.CellPadding, validatedRect, sheet.ScaleDimensionX);
                    editorControl.SetBounds(validatedRect.X, validatedRect.Y, validatedRect.Width, validatedRect.Height);
                    editorControl.Refresh();
                }
                else
                {
                    if (editorOverlay != null)
                    {
                        editorOverlay.SetBounds(x, y, width, height);
                    }
                    editorControl.SetBounds(x, y, width, height);
                    editorControl.Refresh();
                }

                // Scrolling to the caret needs a form. GetActiveLeafControl finds the innermost
                // focused control, and only a TextBoxBase is scrolled.
                if (scrollToCaret && editorControl.FindForm() != null)
                {
                    Control control = GetActiveLeafControl(editorControl);

                    TextBoxBase textBox = control as TextBoxBase;
                    if (textBox != null)
                        textBox.ScrollToCaret();  
                }

                // Validation popups are repositioned from the editor's final bounds and the
                // sheet's zoom factor.
                if (validationPopups != null && validationPopups.Count > 0)
                {
                    foreach (ValidationPopup editor in validationPopups)
                        editor.ApplyZoomBounds(editorControl.Bounds, sheet.ZoomFactor);
                }
            }
            else
            {
                // Collapse path: the overlay, the editor and every validation popup get a zero
                // rectangle, so nothing stays visible.
                if (editorOverlay != null)
                {
                    editorOverlay.SetBounds(0, 0, 0, 0);
                }
                if (editorControl != null)
                {
                    editorControl.SetBounds(0, 0, 0, 0);
                }
                if (validationPopups != null && validationPopups.Count > 0)
                {
                    foreach (ValidationPopup editor in validationPopups)
                        editor.SetBounds(0, 0, 0, 0);
                }
            }
        }

        private void HandleEditorEnter(object sender, EventArgs e)
        {
            // On entering the editor, a formula editor that reports CanCut as false has its
            // pending formula ranges released. A GcCellEditor has its overflow bounds applied
            // again.
            Control editControl = editorControl; 
            IFormulaEditor2 formulaBox; 

            formulaBox = editControl as IFormulaEditor2; 
            if (formulaBox != null && !formulaBox.CanCut)
            {
                ReleasePendingFormulaRanges();
            }

            if (editControl is GcCellEditor)
            {
                ApplyOverflowBounds(editControl);
            }
        }

        /// <summary>
        /// Handles the editor losing focus. It returns early while focus is still inside the
        /// editor, its dropped list, a sub-editor or an open dialog. Otherwise it may complete
        /// autocomplete text, stop editing, and copy the caret into the formula editor.
        /// </summary>
        private void HandleEditorFocusLeave(object sender, EventArgs e)
        {
            Control editControl = editorControl; 
            // Nothing to do without an editor, or when focus only moved between the editor's own
            // child controls.
            if (editControl == null) return; 
            if (editControl.ContainsFocus) return;
           
            IFormulaEditor2 formulaBox;
            formulaBox = editControl as IFormulaEditor2;
            // A formula editor with CanCut false only releases pending ranges. All the
            // keep-editing checks and autocompletion below are then skipped.
            if (formulaBox != null && !formulaBox.CanCut)
            {
                ReleasePendingFormulaRanges();
            }
            else
            {
                FpCombo editCombo = editControl as FpCombo;
                if (editCombo != null)
                {
                    ListBox editList = editCombo.GetDroppedList();
                    // Focus moving into the combo's dropped-down list counts as staying in the
                    // editor, so the handler stops here.
                    if (editList != null && editList.Parent != null && editList.Parent.ContainsFocus)
                    {
                        return;
                    }
                }
                BaseCellType btype = activeEditor as BaseCellType;
                // The same holds when focus is in the active cell type's sub-editor control or in
                // its parent.
                if (btype != null && btype.SubEditor != null)
                {
                    Control control = btype.SubEditor.GetSubEditorControl();
                    if (control != null && (control.ContainsFocus || (control.Parent != null && control.Parent.ContainsFocus)))
                    {
                        return;
                    }
                }
                ICommonDialogSupport dialogEditor = activeEditor as ICommonDialogSupport;
                // An open common dialog owned by the cell type keeps editing alive.
                if (dialogEditor != null && dialogEditor.DialogShowing)
                {
                    return;
                }

                //with a custom autocomplete source, the typed text is
                //completed to a matching entry once the editor loses focus.
                GeneralEditor gEditor = editControl as GeneralEditor;
                // General editors repeat the sub-editor focus check against their own SubEditor
                // before autocompletion.
                if (gEditor != null)
                {
                    if (gEditor.SubEditor != null)
                    {
                        ISubEditor subEditor = ((GeneralEditor)editControl).SubEditor;
                        Control control = subEditor.GetSubEditorControl();
                        if (control != null && (control.ContainsFocus || (control.Parent != null && control.Parent.ContainsFocus)))
                        {
                            return;
                        }
                    }

                    if (gEditor.AutoCompleteSource == AutoCompleteSource.CustomSource)
                    {
                        if (gEditor.AutoCompleteMode == AutoCompleteMode.Append || gEditor.AutoCompleteMode == AutoCompleteMode.SuggestAppend)
                        {
                            // Completion runs only in Append or SuggestAppend mode with a
                            // non-empty custom source. HandleEditorChanged must have set
                            // isAutoCompleteActive.
                            if (gEditor.AutoCompleteCustomSource.Count > 0 && isAutoCompleteActive)
                            {
                                string partialMatch = string.Empty;

                                bool bMatchFound = false;
                                // Scans the source from last to first. An exact culture-sensitive
                                // match sets the text and the found flag. Otherwise a
                                // case-insensitive equality or prefix match is recorded, and later
                                // hits overwrite earlier ones, so the lowest-index match wins.
                                // Example: source ["Apple", "Apricot"] with text "ap" ends with
                                // partialMatch "Apple". Empty text never partial-matches.
                                for (int i = gEditor.AutoCompleteCustomSource.Count - 1; i >= 0; i--)
                                {
                                    if (gEditor.AutoCompleteCustomSource[i].Equals(gEditor.Text, StringComparison.CurrentCulture))
                                    {
                                        gEditor.Text = gEditor.AutoCompleteCustomSource[i];
                                        bMatchFound = true;
                                    }
                                    else
                                    {
                                        if (gEditor.Text.Length > 0)
                                        {
                                            if (gEditor.AutoCompleteCustomSource[i].Equals(gEditor.Text, StringComparison.CurrentCultureIgnoreCase)
                                                || gEditor.AutoCompleteCustomSource[i].Substring(0, Math.Min(gEditor.Text.Length, gEditor.AutoCompleteCustomSource[i].Length)).Equals(gEditor.Text, StringComparison.CurrentCultureIgnoreCase))
                                            {
                                                partialMatch = gEditor.AutoCompleteCustomSource[i];
                                            }
                                        }
                                    }
                                }
                                // The partial match is applied only when no exact match exists and
                                // one was found.
                                if (!bMatchFound && partialMatch != string.Empty)
                                {
                                    gEditor.Text = partialMatch;
                                }
                            }
                        }
                    }
                    // Every general editor that gets past the early returns leaves with
                    // autocompletion switched off.
                    isAutoCompleteActive = false;
                }
            }

            // When a mouse button is held, the pointer is hit-tested against the grid layout. If
            // both a row and a column are found (neither is -2), the click is marked as handled by
            // the worksheet. The starting pane values are overwritten by the hit test.
            if (Control.MouseButtons!=MouseButtons.None)
            {
                GridLayout2 layout = GetViewportLayout(true);
                int rowPane = GetActiveRowPaneIndex();
                int columnPane = GetActiveColumnPaneIndex();
                Point p = Control.MousePosition;
                p = spreadControl.PointToClient(p);
                rowPane = layout.FindRowOfCell(p.X, p.Y);
                if (rowPane != -2)
                {
                    columnPane = layout.FindColumnOfCell(p.X, p.Y);
                    if (columnPane != -2)
                    {
                        isHandledByWorksheet = true;
                    }
                }
            }

            // && binds tighter than ||. Editing stops when there is no formula editor, or when the
            // click was not on the worksheet and the formula editor is neither focused nor
            // CanCopy. It also stops when the formula editor is not in insert mode and neither it
            // nor Owner is focused or contains focus.
            IFormulaEditor2 formulaControl = FormulaEditor;
            if (
                 formulaControl == null
                 || (!isHandledByWorksheet
                 && !formulaControl.Focused && !formulaControl.CanCopy
                 || !formulaControl.IsInsertMode && !Owner.Focused && !formulaControl.ContainsFocus && !Owner.ContainsFocus)
                )
            {
                //stop cell editing when focus moves out of the spreadsheet.
                RalraNo spread = spreadControl;
                // Short-circuit order matters. StopCellEditing runs only when keepEditing is
                // false, the spread exists and its editor is not active. RaiseLostFocus follows
                // only if stopping succeeded and the spread itself is not focused.
                if (!keepEditing && spread != null && !spread.IsEditorActive && StopCellEditing() && !spread.Focused) spread.RaiseLostFocus();
            }

            // While editing with user formulas, if the formula editor has not taken focus, it
            // receives the cell editor's SelectionStart so both carets line up.
            if (AllowUserFormulasInternal && EditMode && formulaEditor != null
                && (object)formulaEditor == formulaControl && !formulaEditor.ContainsFocus)
            {
                SuperEditBase superEdit = editControl as SuperEditBase;

                if (superEdit != null)
                {
                    formulaEditor.SelectionStart = superEdit.SelectionStart;

                }
                else
                {
                    TextBoxBase textBoxEdit = editControl as TextBoxBase;
                    if (textBoxEdit != null)
                        formulaEditor.SelectionStart = textBoxEdit.SelectionStart;
                }
            }

            // Focus that landed in the formula editor triggers a layout refresh.
            if (formulaControl != null && formulaControl.ContainsFocus)
            {
                RefreshLayout(true, true);
            }

        }

        private void SetEditingRowSelector(bool show)
        {
            // Repaints the row header cells only when the flag actually changes, so repeated calls
            // with the same value do nothing.
            if (show != editingRowSelector)
            {
                editingRowSelector = show;
                InvalidateRowHeaderCells(-1, -1, -1, - 1);
            }
        }

        private void HandleEditorChanged(object sender, System.EventArgs e)
        {
            // The edit-change event is raised before the null check, so it fires even when no
            // editor control is set.
            spreadControl.RaiseEditChange(this, editorControl, editRow, editColumn);

            if (editorControl == null) return;

            // The old pending ranges are kept so RefreshRanges receives them once the new ranges
            // are taken from the formula box.
            FormulaReference[] tmpItems = PendingFormulaRanges; 

            // Mirrors the editor into the formula editor by kind. Sliders send their Value, and
            // check boxes and combos send Text, both only when the edit is not a formula. Lists
            // send nothing. Formula editors go through SetFormulaText, and any other control
            // assigns Text directly.
            if (formulaEditor != null && !formulaEditorDisabled)
            {
                if (editorControl is FpSlider)
                {
                    if (!editIsFormula)
                    {
                        formulaEditor.SetFormulaText(((FpSlider)editorControl).Value.ToString() ?? "", false, true);
                    }
                }
                else if (editorControl is FpCheckBox || editorControl is FpCombo)
                {
                    if (!editIsFormula)
                    {
                        formulaEditor.SetFormulaText(editorControl.Text, false, true);
                    }
                }
                else if (editorControl is FpList) { }
                else if (editorControl is IFormulaEditor2)
                {
                    formulaEditor.SetFormulaText(editorControl.Text, false, true);
                }
                else
                {
                    formulaEditor.Text = editorControl.Text;
                }
                // For SuperEditBase editors, the formula editor's caret follows the editor's
                // SelectionStart.
                if (editorControl is SuperEditBase)
                {
                    formulaEditor.CaretPosition = (editorControl as SuperEditBase).SelectionStart;
                }

                if (editorControl == null) return;

            }

            IFormulaEditor2 fBox = FormulaEditor;
            if (fBox != null)
            {
                PendingFormulaRanges = fBox.SelectedRanges; RefreshRanges(tmpItems);
            }

            // Tracks autocompletion for general editors. After a match was flagged, the flag is
            // cleared and the text recorded. When the text changed since lastEditorText,
            // completion turns active only in custom-source Append or SuggestAppend mode with the
            // caret at the end and a non-empty source. Unchanged text turns it off. lastEditorText
            // must not be null here, since Equals is called on it.
            if (sender is GeneralEditor)
            {
                // The edit box is read from editorControl, not from sender.
                TextBox txtControl = ((GeneralEditor)editorControl).EditBox;
                if (!autoCompleteMatched)
                {
                    if (!lastEditorText.Equals(txtControl.Text))
                    {
                        isAutoCompleteActive = txtControl.AutoCompleteSource == AutoCompleteSource.CustomSource
                            && (txtControl.AutoCompleteMode == AutoCompleteMode.Append || txtControl.AutoCompleteMode == AutoCompleteMode.SuggestAppend)
                            && txtControl.SelectionStart == txtControl.Text.Length && txtControl.AutoCompleteCustomSource.Count > 0;
                    }
                    else
                    {
                        isAutoCompleteActive = false;
                        lastEditorText = txtControl.Text;
                    }
                }
                else
                {
                    autoCompleteMatched = false;
                    lastEditorText = txtControl.Text;
                    isAutoCompleteActive = false;
                }
            }

            // Sliders skip the overflow sizing and the editing row selector.
            if (editorControl is FpSlider)
                return;

            // Overflow bounds are applied for a GcCellEditor, and separately for any active editor
            // whose type name starts with "Gc". activeEditor must be non-null at this point.
            if (activeEditor is GcCellEditor)
            {
                ApplyOverflowBounds((Control)sender);
            }
            if (activeEditor.GetType().Name.StartsWith("Gc"))
            {
                ApplyOverflowBounds((Control)sender);
            }
            SheetView sheetView = GetSheetView();
            // When the sheet shows an editing row selector, any change marks the row header as
            // being edited.
            if (sheetView != null && sheetView.ShowEditingRowSelector)
            {

                SetEditingRowSelector(true);
            }
        }

        /// <summary>
        /// When the active row is the sheet's unbound new row in a data-bound sheet that can add
        /// rows, this turns the edit into a real row. It saves the editor's text, selection,
        /// Modified flag, multi-option value and drop-down state, then cancels the edit. It then
        /// appends one unbound row, re-enters edit mode and restores that state onto the editing
        /// control.
        /// </summary>
        private void CommitNewRowEdit(object sender, EditorNotifyEventArgs e)
        {
            SheetView sheetView = e.View.GetSheetView();
            int viewRow = sheetView.ActiveRowIndex;
            int modelRow = sheetView.GetModelRowFromViewRow(viewRow);
            IUnboundRowSupport uRows = sheetView.Models.Data as IUnboundRowSupport;

            if (sheetView.DataSource != null && viewRow == sheetView.UnBoundNewRowIndex && uRows != null && !uRows.IsRowBound(modelRow))
            {
                // Adding is allowed only when the sheet's CanAddNew is true. Otherwise the edit
                // stays on the placeholder row.
                if (sheetView.CanAddNew)
                {

                    bool savedEditModePermanent = editModePermanent;
                    bool savedSelectAll = isSelectAllOnEdit;

                    try
                    {
                        bool droppedDown = false;

                        // The drop-down state is captured before cancelling so the list or
                        // sub-editor can be reopened afterwards.
                        if (e.EditingControl is FpCombo)
                        {
                            FpCombo control = (FpCombo)e.EditingControl;
                            droppedDown = control.DroppedDown;
                        }
                        else if (e.EditingControl is FarPoint.Win.Spread.CellType.MultiColumnEditor)
                        {
                            FarPoint.Win.Spread.CellType.MultiColumnEditor mControl = (FarPoint.Win.Spread.CellType.MultiColumnEditor)e.EditingControl;
                            droppedDown = mControl.SubEditorActive;
                        }

                        // These flags are set for the whole commit and cleared in finally.
                        // editModePermanent and isSelectAllOnEdit are forced off here and restored
                        // from the saved copies even if an exception is thrown.
                        sheetView.isLoadingFormulas = true;
                        this.isCommittingNewRow = true;

                        editModePermanent = false;
                        isSelectAllOnEdit = false;


                        string text = string.Empty;
                        int imageIndex = -1;
                        int selectionStart = 0;
                        int selectionLength = 0;
                        bool modified = false;
                        // Selection is read from the first matching kind: IEditorSupport, then
                        // RichTextEditor (which also gives Modified), then SuperEditBase. The
                        // restore below uses the same order.
                        if (e.EditingControl is IEditorSupport)
                        {
                            selectionStart = ((IEditorSupport)e.EditingControl).SelectionStart;
                            selectionLength = ((IEditorSupport)e.EditingControl).SelectionLength;
                        }
                        else if (e.EditingControl is RichTextEditor)
                        {
                            selectionStart = ((RichTextEditor)e.EditingControl).SelectionStart;
                            selectionLength = ((RichTextEditor)e.EditingControl).SelectionLength;
                            modified = ((RichTextEditor)e.EditingControl).Modified;
                        }
                        else
                        {
                            SuperEditBase edit = e.EditingControl as SuperEditBase;
                            if (edit != null)
                            {
                                selectionStart = edit.SelectionStart;
                                selectionLength = edit.SelectionLength;
                            }
                        }
                        if (e.EditingControl != null)
                        {
                            text = e.EditingControl.Text;
                        }
                        // -1 means no multi-option value to restore. A multi-option whose Value is
                        // already -1 is therefore left as it is.
                        if (e.EditingControl is FpMultiOption)
                        {
                            imageIndex = ((FpMultiOption)e.EditingControl).Value;
                        }

                        // The edit is cancelled before the row is added. The text captured above
                        // is written back once EditMode is true again.
                        CancelCellEditing();

                        // The new row goes after the last data row. For example, a RowCount of 10
                        // adds row 10, which becomes the new unbound row index.
                        int newRow = sheetView.DataModel.RowCount;
                        uRows.AddUnboundRows(newRow, 1);

                        sheetView.UnBoundNewRowIndex = newRow;

                        sheetView.AutoAddNewRowIndex = sheetView.ActiveRowIndex;
                        EditMode = true;
                        if (e.EditingControl != null)
                        {
                            e.EditingControl.Text = text;
                        }
                        if (imageIndex != -1)
                        {
                            ((FpMultiOption)e.EditingControl).Value = imageIndex;
                        }

                        if (e.EditingControl is IEditorSupport)
                        {
                            ((IEditorSupport)e.EditingControl).SelectionStart = selectionStart;
                            ((IEditorSupport)e.EditingControl).SelectionLength = selectionLength;

                        }
                        else if (e.EditingControl is RichTextEditor)
                        {
                            ((RichTextEditor)e.EditingControl).SelectionStart = selectionStart;
                            ((RichTextEditor)e.EditingControl).SelectionLength = selectionLength;
                            ((RichTextEditor)e.EditingControl).Modified = modified;
                        }
                        else
                        {
                            SuperEditBase edit = e.EditingControl as SuperEditBase;
                            if (edit != null)
                            {
                                edit.SelectionStart = selectionStart;
                                edit.SelectionLength = selectionLength;
                            }
                        }

                        // Combo-like editors with text get their caret moved to the end, after the
                        // restored selection. The control is used as a SuperEditBase here.
                        if (e.EditingControl is FpCombo || e.EditingControl is MultiColumnEditor)
                        {
                            if (!string.IsNullOrEmpty(e.EditingControl.Text))
                            {
                                SuperEditBase superEdit = e.EditingControl as SuperEditBase;
                                superEdit.SelectionStart = superEdit.Text.Length;
                            }
                        }

                        // A list that was dropped down is shown again. An editable combo gets
                        // focus, and a multi-column editor focuses its sub-editor control when one
                        // exists, or else itself.
                        if (droppedDown)
                        {
                            FpCombo newControl = e.EditingControl as FpCombo;
                            
                            if (newControl != null)
                            {
                                newControl.ShowList(true);
                                if (!string.IsNullOrEmpty(newControl.Text))
                                {
                                    ((SuperEditBase)newControl).SelectionStart = newControl.Text.Length;
                                }
                                if (newControl.Editable)
                                {
                                    newControl.Focus();
                                }
                            }
                            else if (e.EditingControl is FarPoint.Win.Spread.CellType.MultiColumnEditor)
                            {
                                FarPoint.Win.Spread.CellType.MultiColumnEditor mcCombo = (FarPoint.Win.Spread.CellType.MultiColumnEditor)e.EditingControl; 

                                mcCombo.ShowSubEditor(true);

                                if (!string.IsNullOrEmpty(mcCombo.Text))
                                {
                                    mcCombo.SelectionStart = mcCombo.Text.Length;
                                }
                                Control subEditorControl = null;
                                if (mcCombo.SubEditor != null)
                                {
                                    if ((subEditorControl = mcCombo.SubEditor.GetSubEditorControl()) != null)
                                    {
                                        subEditorControl.Focus();
                                        // Returning here still runs the finally block, so the
                                        // flags are restored.
                                        return;
                                    }
                                }
                                mcCombo.Focus();

                            }
                        }
                    }
                    finally
                    {
                        // Always clears the commit markers and puts back the saved edit-mode and
                        // select-all settings.
                        sheetView.isLoadingFormulas = false;
                        this.isCommittingNewRow = false;

                        editModePermanent = savedEditModePermanent;
                        isSelectAllOnEdit = savedSelectAll;

                    }
                }
            }
        }
    }
}
