/*
 * Handles three kinds of popup behaviour for the sheet view. It writes a chosen data-validation
 * suggestion into the active cell, either through the open editor, through an undo action, or as a
 * direct value or formula. It shows rich-value details and field-insert popups in
 * ToolStripDropDowns, places validation overlays, and cycles the reference type of formula
 * references in the cell editor or formula editor. The popup methods share state with their
 * Closing and Closed handlers: RichValueDropDown, IsDragging, insertPopupOpen and
 * spreadControl.toolStripDropDown. Each handler resets that state when its popup goes away, so a
 * later call can open a fresh popup.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Spread {
    public partial class SpreadView : System.Runtime.Serialization.ISerializable, IDisposable, IPageLayoutMetrics {

        /// <summary>
        /// Runs once per suggestion list, because it unsubscribes itself along with the list box
        /// handlers. It expects the first item of the closing drop-down to be a
        /// ToolStripControlHost wrapping a ListBox.
        /// </summary>
        void OnSuggestionDropDownClosed(object sender, ToolStripDropDownClosedEventArgs e) {
            ToolStripControlHost host = (ToolStripControlHost)((ToolStripDropDown)sender).Items[0];
            ListBox listBox = host.Control as ListBox;
            // Detaching the list handlers keeps a closed list from sending mouse or key input back
            // into this view.
            listBox.MouseMove -= new MouseEventHandler(OnSuggestionListMouseMove);
            listBox.MouseUp -= new MouseEventHandler(OnSuggestionListMouseUp);
            listBox.KeyDown -= new KeyEventHandler(OnSuggestionListKeyDown);
            ((ToolStripDropDown)sender).Closed -= new ToolStripDropDownClosedEventHandler(OnSuggestionDropDownClosed);

            // A pending commit survives only one case: an application click made while a commit is
            // pending, landing inside the suggestion area in client coordinates. Any other close
            // reason, such as Escape or a keyboard close, clears the flag.
            if (e.CloseReason != ToolStripDropDownCloseReason.AppClicked
                || !DropDownCommitPending || spreadControl == null || !IsPointInSuggestionArea(spreadControl.PointToClient(Cursor.Position))) {
                DropDownCommitPending = false;
            }

            spreadControl.toolStripDropDown = null;
        }

        /// <summary>
        /// Writes one suggestion into the active cell. The item must be a
        /// DataValidationSuggestionItem, because the cast throws for any other type. A positive
        /// NumberFormatID also brings a number format with the value. int.MinValue asks whether the
        /// cell's current format would show the value as text.
        /// </summary>
        internal void ApplySuggestion(object item, GrapeCity.Spreadsheet.Direction direction = default(GrapeCity.Spreadsheet.Direction)) {
            SheetView sheet = GetSheetView();
            // A missing sheet, a missing control or a null item makes this a silent no-op.
            if (sheet == null || spreadControl == null || item == null) {
                return;
            }

            GrapeCity.Spreadsheet.Worksheet worksheet = sheet.Worksheet;
            GrapeCity.Spreadsheet.DataValidationSuggestionItem suggestion = (GrapeCity.Spreadsheet.DataValidationSuggestionItem)item;
            int numberFormatId = suggestion.NumberFormatID;
            int row = sheet.ActiveRowIndex;
            int column = sheet.ActiveColumnIndex;
            // Stays Empty unless the suggestion carries a positive format id. Whether it is still
            // empty decides which undo action constructor is used below.
            GrapeCity.Spreadsheet.NumberFormat numberFormat = GrapeCity.Spreadsheet.NumberFormat.Empty;
            bool formattedAsText = false;
            object value = suggestion.Value;
            GrapeCity.Spreadsheet.Styles styles;
            int modelRow;
            int modelColumn;
            int textModelRow;
            int textModelColumn;
            GrapeCity.Spreadsheet.NumberFormat cellFormat;
            if (numberFormatId > 0) {
                styles = worksheet.Workbook.Styles;
                // Worksheet cells and styles are addressed in model coordinates, while
                // ActiveRowIndex and ActiveColumnIndex are view coordinates. Both must be mapped
                // before touching the model.
                modelRow = sheet.GetModelRowFromViewRow(row);
                modelColumn = sheet.GetModelColumnFromViewColumn(column);
                numberFormat = styles.GetNumberFormat(numberFormatId);
                if (styles.IsFlattenStyles) {
                    // With undo enabled, the format is not applied here. It travels inside the
                    // CellEditUndoAction built below, so undo can restore the old format.
                    if (!AllowUndoInternal) {
                        ((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).Cells[modelRow, modelColumn].ApplyNumberFormat(numberFormat);
                    }
                } else {
                    // Without flattened styles, the format is expressed as a cell type derived
                    // from the format id, and it is set through the view-indexed Cells.
                    sheet.Cells[row, column].CellType = ChartUtility.GetCellType(numberFormatId);
                }
            } else if (suggestion.NumberFormatID == int.MinValue && activeEditor == null && worksheet.Workbook.Styles.IsFlattenStyles) {
                textModelRow = sheet.GetModelRowFromViewRow(row);
                textModelColumn = sheet.GetModelColumnFromViewColumn(column);
                cellFormat = ((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).GetNumberFormat(textModelRow, textModelColumn);
                formattedAsText = cellFormat.GetFormatter(worksheet.Workbook, worksheet.WorkbookSet.Culture).IsFormattedAsText(value);
            }

            // An open editor only receives the value. No formula detection, undo record or format
            // change happens on this path.
            if (activeEditor != null) {
                activeEditor.SetEditorValue(value);
            } else {
                bool isFormula = false;
                // When the cell format would show the value as text, the suggestion's display text
                // is stored instead of its raw value.
                if (formattedAsText) {
                    value = suggestion.Text;
                } else if (AllowUserFormulasInternal && suggestion.ValueType == GrapeCity.CalcEngine.PrimitiveValueType.Text) {
                    string formula = (string)value;
                    if (formula.Length > 1 && formula[0] == '=') {
                        isFormula = true;
                        value = formula.TrimStart('=');
                    }
                }

                if (AllowUndoInternal) {
                    FarPoint.Win.Spread.UndoRedo.CellEditUndoAction undoAction;
                    // With no format, the edit is recorded from the value and the formula flag.
                    // With a format, it is recorded from the suggestion's CellValue plus the
                    // cell's current format and the new one, so both value and format can be
                    // undone.
                    if (numberFormat.IsEmpty()) {
                        undoAction = new FarPoint.Win.Spread.UndoRedo.CellEditUndoAction(sheet, row, column, value, isFormula, null, null, null, null, false, false, direction);
                    } else {
                        int undoModelRow = sheet.GetModelRowFromViewRow(row);
                        int undoModelColumn = sheet.GetModelColumnFromViewColumn(column);
                        GrapeCity.CalcEngine.CellValue cellValue = suggestion.ToCellValue();
                        undoAction = new FarPoint.Win.Spread.UndoRedo.CellEditUndoAction(sheet, row, column, ref cellValue, false,
                            ((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).GetNumberFormat(undoModelRow, undoModelColumn), numberFormat, false, direction);
                    }

                    // If the undo manager rejects the action, the cell is cleared rather than left
                    // half-updated, and the method stops.
                    if (!UndoManager.PerformUndoAction(undoAction)) {
                        sheet.SetValue(row, column, null);
                        return;
                    }
                } else if (isFormula) {
                    // A formula the engine refuses, for example one with invalid syntax, leaves
                    // the cell empty instead of throwing out of this method.
                    try {
                        sheet.SetFormula(row, column, (string)value);
                    } catch {
                        sheet.SetValue(row, column, null);
                    }
                } else {
                    sheet.SetValue(row, column, value);
                }
            }
        }

        /// <summary>
        /// Wraps the command in a CommandAction and routes it through RunAction, so it is recorded
        /// for undo whenever that path applies.
        /// </summary>
        internal GrapeCity.Spreadsheet.Commands.CommandResult ExecuteCommand(GrapeCity.Spreadsheet.Commands.Command command) {
            return RunAction(new CommandAction(command));
        }

        /// <summary>
        /// Undoable actions go to the active view's UndoManager when undo is allowed, and its
        /// result is returned. Every other action runs directly against this view and always
        /// reports Succeed.
        /// </summary>
        internal GrapeCity.Spreadsheet.Commands.CommandResult RunAction(Action action) {
            if (AllowUndoInternal) {
                var undoAction = action as FarPoint.Win.Spread.UndoRedo.UndoAction;
                if (undoAction != null) {
                    return this.spreadControl.ActiveView.UndoManager.ExecuteAction(undoAction);
                }
            }

            action.PerformAction(this);
            return GrapeCity.Spreadsheet.Commands.CommandResult.Succeed;
        }

        /// <summary>
        /// Opens the details popup for a rich value at a location in spreadControl client
        /// coordinates. A custom control handler on the control can supply the popup content;
        /// otherwise the context's own popup is used.
        /// </summary>
        void ShowRichValueDetails(SheetView sheet, int row, int column, GrapeCity.CalcEngine.IRichValue value, System.Drawing.Point location) {
            DetailsContext context = new DetailsContext();
            context.Owner11 = this;
            context.Sheet = sheet;
            context.Value = value;

            ToolStripDropDown dropDown = RichValueDropDown;
            Control control;

            // An open details popup is never reused here. If it belongs to another cell on the
            // same sheet it is closed. In every case this call returns, and its Closed handler
            // clears RichValueDropDown for the next call.
            if (dropDown != null) {
                var key = (Tuple<SheetView, int, int>)dropDown.Tag;
                if (key != null && key.Item1 == context.Sheet) {
                    if (key.Item2 != row || key.Item3 != column) {
                        RichValueDropDown.Close();
                    }
                }
                return;
            }

            // The custom handler gets a FieldInsertCommand describing the anchor cell and target
            // range, plus CreatePopup as a default factory. A null control from the handler
            // cancels the popup.
            if (spreadControl.HasCustomControlHandlers()) {
                var detailsSheet = context.Sheet;
                int anchorRow;
                int anchorColumn;
                int startRow;
                int startColumn;
                int endRow;
                int endColumn;
                GetRichValueRange(detailsSheet, true, out anchorRow, out anchorColumn, out startRow, out startColumn, out endRow, out endColumn);
                FieldInsertCommand command = new FieldInsertCommand(anchorRow, anchorColumn, startRow, startColumn, endRow, endColumn, context.Value, true);

                control = spreadControl.CreateCustomControl(CustomControlType.RichValueDetails, command, context.CreatePopup, context.Value);
                if (control == null)
                    return;
                // The command learns its owner control only after the control exists, because the
                // control is created from the command.
                command.OwnerControl = control;
            } else {
                control = context.CreatePopup(context.Value);
            }

            // No margins or padding and no auto-sizing, so the host does not resize itself around
            // the hosted control.
            ToolStripControlHost host = new ToolStripControlHost(control) {
                Margin = Padding.Empty,
                Padding = Padding.Empty,
                AutoSize = false
            };

            if (dropDown == null) {
                ToolStripDropDown newDropDown = new ToolStripDropDown() { Padding = Padding.Empty, Margin = Padding.Empty };
                dropDown = newDropDown;
                dropDown.Closing += new ToolStripDropDownClosingEventHandler(OnRichValueDropDownClosing);
                dropDown.Closed += new ToolStripDropDownClosedEventHandler(OnRichValueDropDownClosed);
            } else {
                dropDown.Items.Clear();
            }

            dropDown.Items.Add(host);
            // The sheet, row and column recorded in Tag are what the reuse check above compares
            // against on the next request.
            dropDown.Tag = new Tuple<SheetView, int, int>(context.Sheet, row, column);
            // Set while the popup is open. OnRichValueDropDownClosed sets it back to false.
            IsDragging = true;

            RichValueDropDown = dropDown;
            // Any cell edit in progress is ended before the popup takes focus.
            EndCellEdit();

            spreadControl.Cursor = Cursors.Default;
            // The location is relative to spreadControl. ShowRichValueDetailsAtCell passes the
            // cell's top-right corner.
            dropDown.Show(spreadControl, location, ToolStripDropDownDirection.Default);
            control.Focus();
        }

        /// <summary>
        /// Keeps the details popup open when the closing click is a left-button application click
        /// on the focused control. That click must land in the viewport, on a reserved location
        /// whose payload is a rich value. Every other close goes ahead.
        /// </summary>
        void OnRichValueDropDownClosing(object sender, ToolStripDropDownClosingEventArgs e) {
            if (e.CloseReason == ToolStripDropDownCloseReason.AppClicked && !this.spreadControl.MouseProcessingSkipped && this.spreadControl.Focused
                && ((Control.MouseButtons & MouseButtons.Left) != 0)) {

                // Control.MousePosition is in screen coordinates, so it is mapped to client
                // coordinates before hit testing.
                Point point = this.spreadControl.PointToClient(Control.MousePosition);
                if (this.spreadControl.ClientRectangle.Contains(point)) {
                    HitTestInformation hitInfo = HitTestAt(point.X, point.Y, true, HitTestType.Viewport);
                    if (hitInfo.HitType == HitTestType.Viewport) {
                        ViewportHitTestInformation viewportInfo = hitInfo.ViewportHitInfo;
                        if (viewportInfo.InReservedLocation && viewportInfo.Payload is GrapeCity.CalcEngine.IRichValue) {
                            e.Cancel = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the popup state set in ShowRichValueDetails and refreshes the editor overlay of
        /// the active sheet.
        /// </summary>
        void OnRichValueDropDownClosed(object sender, ToolStripDropDownClosedEventArgs e) {
            this.IsDragging = false;
            RichValueDropDown = null;
            // If the control still holds mouse capture with the left button down, the press that
            // closed the popup continues as a drag on the sheet.
            if (spreadControl.Capture) {
                MouseButtons buttons = Control.MouseButtons;
                if ((buttons & MouseButtons.Left) != 0) {
                    spreadControl.IsMouseDragging = true;
                }
            }

            UpdateEditorOverlay(spreadControl.ActiveSheet, true, false);
        }

        /// <summary>
        /// Opens the field-insert popup under or over the active editor overlay, kept inside
        /// screenBounds. A call made while the popup is open, or when there are no fields, hides
        /// the current drop-down instead, so repeated calls toggle.
        /// </summary>
        void ShowRichValueInsertPopup(SheetView sheet, System.Drawing.Rectangle screenBounds) {
            InsertContext context = new InsertContext();
            context.Owner12 = this;
            context.Sheet = sheet;
            // Padding scales with zoom and is truncated. For example, a border width of 2 at zoom
            // 1.5 gives 3.
            context.Padding = (int)(SpreadView.FocusBorderWidth * this.spreadControl.BaseZoomFactor);

            // A pending cell edit must commit first. If it is rejected, no popup opens.
            if (EditMode && !StopCellEditing()) {
                return;
            }

            if (context.Sheet != null && ActiveEditorOverlay.HasFields && !insertPopupOpen) {
                GrapeCity.Spreadsheet.Worksheet worksheet = context.Sheet.Worksheet;
                GrapeCity.CalcEngine.IRichValue value = ActiveEditorOverlay.Value;
                // A rich value with no fields leaves nothing to insert, so nothing is shown.
                if (value == null || value.FieldCount == 0)
                    return;

                Control control;
                ToolStripControlHost host;
                ToolStripDropDown dropDown;
                int x;
                int y;

                if (spreadControl.HasCustomControlHandlers()) {
                    int anchorRow;
                    int anchorColumn;
                    int startRow;
                    int startColumn;
                    int endRow;
                    int endColumn;
                    // Passing false takes the anchor column from the overlay or the table's last
                    // column rather than from the active cell.
                    GetRichValueRange(context.Sheet, false, out anchorRow, out anchorColumn, out startRow, out startColumn, out endRow, out endColumn);
                    FieldInsertCommand command = new FieldInsertCommand(anchorRow, anchorColumn, startRow, startColumn, endRow, endColumn, value, false);

                    // Same pattern as the details popup: a null custom control cancels, and
                    // CreateRowPopup is the default factory.
                    control = spreadControl.CreateCustomControl(CustomControlType.RichValueInsert, command, context.CreateRowPopup, value);
                    if (control == null)
                        return;
                    command.OwnerControl = control;
                } else {
                    control = context.CreateRowPopup(value);
                }

                host = new ToolStripControlHost(control) {
                    Margin = Padding.Empty,
                    Padding = Padding.Empty,
                    AutoSize = false
                };
                ToolStripDropDown newDropDown = new ToolStripDropDown() { Padding = Padding.Empty, Margin = Padding.Empty };
                dropDown = newDropDown;

                var cellBounds = this.ActiveEditorOverlay.Bounds2;
                FieldListPanel panel = null;
                // Only direct children are searched. The first FieldListPanel found supplies the
                // size; without one, the whole control's preferred size is used.
                foreach (Control child in control.Controls) {
                    panel = child as FieldListPanel;
                    if (panel != null) {
                        break;
                    }
                }

                System.Drawing.Size size = panel != null ? panel.PreferredSize : control.PreferredSize;

                // In left-to-right layout the popup's left edge lines up with the cell's left
                // edge. In right-to-left layout its right edge lines up with the cell's right
                // edge.
                if (IsLeftToRight()) {
                    x = cellBounds.Left;
                } else {
                    x = cellBounds.Right - size.Width;
                }

                // x and y are client coordinates, so the client origin in screen coordinates is
                // added before comparing against screenBounds.
                Point origin = spreadControl.PointToScreen(spreadControl.ClientRectangle.Location);
                // Shifts the popup fully onto the screen horizontally. For example, origin.X 500,
                // x 10 and screenBounds.X 600 give 510 < 600, so x grows by 90 to 100 and the
                // popup's screen left becomes 600.
                if (origin.X + x < screenBounds.X) {
                    x += screenBounds.X - (origin.X + x);
                } else if (origin.X + x + size.Width > screenBounds.Right) {
                    x -= (origin.X + x + size.Width) - screenBounds.Right;
                }

                int below = cellBounds.Bottom + context.Padding;
                // If the popup would pass the bottom of screenBounds below the cell, it flips
                // above. For example, top 100, height 150, cell height 20 and padding 3 give y =
                // 100 - 150 - 20 - 6 = -76.
                if (origin.Y + below + size.Height > screenBounds.Bottom) {
                    y = cellBounds.Top - size.Height - cellBounds.Height - (2 * context.Padding);
                } else {
                    y = below;
                }

                dropDown.Items.Add(host);
                dropDown.Closed += new ToolStripDropDownClosedEventHandler(OnInsertPopupClosed);
                // Registering the drop-down here lets the toggle branch below and
                // OnInsertPopupClosed find and reset it.
                spreadControl.toolStripDropDown = dropDown;

                Point location = new Point(x, y);
                // Set before Show so the Closed handler and the next call see the popup as open.
                insertPopupOpen = true;
                dropDown.Show(spreadControl, location, ToolStripDropDownDirection.Default);
                control.Focus();
            } else {
                // Reached when there is no sheet or no fields, or when the popup is already open,
                // which closes it.
                if (spreadControl.toolStripDropDown != null && spreadControl.toolStripDropDown.Visible)
                    spreadControl.toolStripDropDown.Hide();
                insertPopupOpen = false;
            }
        }

        /// <summary>
        /// A close caused by clicking the suggestion button returns early and leaves
        /// insertPopupOpen true. The button's own click then enters the toggle branch of
        /// ShowRichValueInsertPopup and closes the popup instead of reopening it. Any other close
        /// clears the state.
        /// </summary>
        void OnInsertPopupClosed(object sender, ToolStripDropDownClosedEventArgs e) {
            if (insertPopupOpen && e.CloseReason == ToolStripDropDownCloseReason.AppClicked && spreadControl != null) {
                Point point = spreadControl.PointToClient(Cursor.Position);
                // Only clicks inside clipBounds are tested against the button. The viewport
                // indexes come from the click position.
                if (clipBounds.Contains(point)) {
                    int rowViewport = FindRowViewportAt(point.Y);
                    int columnViewport = FindColumnViewportAt(point.X);

                    if (IsPointInSuggestionButton(point, rowViewport, columnViewport))
                        return;
                }
            }

            insertPopupOpen = false;
            spreadControl.toolStripDropDown = null;
        }

        /// <summary>
        /// Finds the anchor cell and the target range for a field insert. An active editor overlay
        /// takes precedence, then a table holding a rich value, then the active cell. The range is
        /// a table's data rows in its last column, the active selection around the anchor, or the
        /// anchor cell alone.
        /// </summary>
        void GetRichValueRange(SheetView sheet, bool useActiveCell, out int row, out int column, out int startRow, out int startColumn, out int endRow, out int endColumn) {
            GrapeCity.Spreadsheet.Table table;
            GrapeCity.Spreadsheet.Worksheet worksheet = sheet.Worksheet;
            // With an overlay, the row always comes from the overlay, even when useActiveCell
            // first reads the active cell. Only the column depends on the flag.
            if (this.ActiveEditorOverlay != null && !this.ActiveEditorOverlay.IsNull) {
                if (useActiveCell) {
                    worksheet.View.GetActiveCell(out row, out column);
                } else {
                    column = this.ActiveEditorOverlay.ColumnIndex;
                }
                row = this.ActiveEditorOverlay.RowIndex;
                table = this.ActiveEditorOverlay.Table;
            } else {
                int fieldIndex;
                sheet.Worksheet.GetRichValue(out table, out fieldIndex);
                // Inside a table the anchor row is the table's top row. The column is either the
                // active cell's column or the table's last column.
                if (table != null) {
                    GrapeCity.Spreadsheet.Reference tableRange;
                    if (useActiveCell) {
                        worksheet.View.GetActiveCell(out row, out column);
                    } else {
                        tableRange = table.Location;
                        column = tableRange.Column2;
                    }
                    tableRange = table.Location;
                    row = tableRange.Row;
                } else {
                    worksheet.View.GetActiveCell(out row, out column);
                }
            }

            if (table == null) {
                GrapeCity.Spreadsheet.Reference selection = worksheet.View.ActiveSelection;
                // The selection is used only when it contains the anchor. A negative start means a
                // whole row or column selection, so the missing dimension spans the full sheet.
                // For example, a column selection with Row -1 on 1000 rows gives rows 0 to 999.
                if (selection.Contains(row, column)) {
                    startRow = selection.Row;
                    if (startRow < 0) {
                        startRow = 0;
                        endRow = worksheet.RowCount - 1;
                    } else {
                        endRow = selection.Row2;
                    }

                    startColumn = selection.Column;
                    if (startColumn < 0) {
                        startColumn = 0;
                        endColumn = worksheet.ColumnCount - 1;
                    } else {
                        endColumn = selection.Column2;
                    }

                    GrapeCity.Spreadsheet.Reference merged;
                    // When one merged cell starting at or before the selection's start covers the
                    // whole selection, the range collapses to that start cell.
                    if (worksheet.LayoutManager.FindMergedCell(startRow, startColumn, out merged)
                        && merged.Row <= startRow && merged.Column <= startColumn && merged.Row2 >= endRow && merged.Column2 >= endColumn) {
                        endRow = startRow;
                        endColumn = startColumn;
                    }
                } else {
                    endRow = startRow = row;
                    endColumn = startColumn = column;
                }
            } else {
                // Tables target their data rows only, in the column of the table's right edge.
                startRow = table.DataRow;
                endRow = table.DataRow2;
                GrapeCity.Spreadsheet.Reference tableRange = table.Location;
                startColumn = endColumn = tableRange.Column2;
            }
        }

        /// <summary>
        /// Column viewport -1 ends at the last leading frozen column, viewport 0 ends before the
        /// trailing frozen columns, and any other viewport ends at the last column. For example, 20
        /// columns with 2 trailing frozen columns give 17 for viewport 0.
        /// </summary>
        void ShowRichValueDetailsAtCell(SheetView sheet, int rowViewport, int columnViewport, int row, int column, GrapeCity.CalcEngine.IRichValue value) {
            int lastColumn = columnViewport == -1 ? sheet.FrozenColumnCount - 1 :
                columnViewport == 0 ? sheet.ColumnCount - sheet.FrozenTrailingColumnCount - 1 :
                sheet.ColumnCount - 1;

            Rectangle bounds = GetCellRectangleInternal(rowViewport, columnViewport, row, column, true, -1, lastColumn);
            ShowRichValueDetails(sheet, row, column, value, new Point(bounds.Right, bounds.Top));
        }

        /// <summary>
        /// Replaces the editors with one ValidationPopup per host, each placed by its renderer
        /// relative to the editor control's bounds at the sheet zoom.
        /// </summary>
        internal void AddOverlayControls(SheetView sheet, int row, int column, Appearance appearance, System.Collections.Generic.List<IValidateActionHost> hosts) {
            ReleaseEditors();
            if (hosts != null && hosts.Count > 0) {
                int count = hosts.Count;
                // Hosts are added in reverse and each is brought to the front, so hosts[0] ends up
                // frontmost.
                for (int index = count - 1; index >= 0; index--) {
                    IValidateActionHost host = hosts[index];
                    ValidationPopup popup = new ValidationPopup();
                    Rectangle bounds = host.Renderer.GetRenderBounds(this.editorControl.Bounds, sheet.ZoomFactor, host.ActionContext);
                    popup.SetBounds(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                    popup.ShowValidation(host.Renderer, host.ActionContext);

                    this.spreadControl.Controls.Add(popup);
                    popup.BringToFront();
                    this.validationPopups.Add(popup);
                    // Only a fully opaque appearance colour (alpha 255) is copied, so translucent
                    // colours leave the popup's default background.
                    if (appearance.BackColor.A == 255) {
                        popup.BackColor = appearance.BackColor;
                    }
                }
            }
        }

        /// <summary>
        /// Marks the current editor as changed. Editors that are neither a GeneralEditor nor a
        /// TextBoxBase are left untouched.
        /// </summary>
        internal void NotifyEditorChanged() {
            if (this.editorControl is FarPoint.Win.Spread.CellType.GeneralEditor) {
                ((FarPoint.Win.Spread.CellType.GeneralEditor)(this.editorControl)).SetDirtyState(true);
            } else if (this.editorControl is System.Windows.Forms.TextBoxBase) {
                ((System.Windows.Forms.TextBoxBase)this.editorControl).Modified = true;
            }
        }

        /// <summary>
        /// Returns the split position of a range reference and names any dotted operator. With
        /// "A1:B2" it returns 2 and leaves rangeOperator null. With "A1.:.B2" it returns 4 with
        /// ".:.". With "A1.:B2" it returns 2 with ".:". With "A1:.B2" it returns 3 with ":.". Text
        /// without ':' returns -1.
        /// </summary>
        internal int FindRangeOperator(string text, out string rangeOperator) {
            rangeOperator = null;
            int index = text.IndexOf(":");
            if (index >= 0) {
                if (index > 0 && text[index - 1] == '.') {
                    if (index < text.Length - 1 && text[index + 1] == '.') {
                        rangeOperator = ".:.";
                        return index + 1;
                    }
                    rangeOperator = ".:";
                    return index - 1;
                } else if (index < text.Length - 1 && text[index + 1] == '.') {
                    rangeOperator = ":.";
                    return index + 1;
                }
            }
            return index;
        }

        /// <summary>
        /// The editing argument is not consulted. A refresh happens only with a formula editor, a
        /// sheet and edit mode all present.
        /// </summary>
        internal void OnEditModeChanged(bool editing) {
            var sheet = GetSheetView();
            if (formulaEditor == null || sheet == null || !EditMode) {
                return;
            }

            RefreshFormulaReferences();
        }


        /// <summary>
        /// Switches the reference type of formula references in whichever editor holds the text,
        /// then reselects the rewritten text. With a bare caret and nothing marked by the editor,
        /// only the reference under the caret changes. Otherwise every reference touching the
        /// selection, or every reference the editor marks, changes, and all of them take the
        /// relation switched from the first.
        /// </summary>
        void RefreshFormulaReferences() {
            var sheet = GetSheetView();
            string text;
            int selectionStart;
            int selectionLength;
            IFormulaEditor2 editor = FormulaEditor;

            if (editor == null)
                return;

            IEditorHost editorHost = null;
            // The in-cell editor wins when it has focus, but it must implement IEditorHost.
            // Otherwise the formula editor's text is used.
            if (editorControl.ContainsFocus) {
                editorHost = editorControl as IEditorHost;
                if (editorHost == null)
                    return;
            } else if (formulaEditor == null)
                return;

            if (editorHost != null) {
                text = editorHost.Text;
                selectionStart = editorHost.SelectionStart;
                selectionLength = editorHost.SelectionLength;
            } else {
                text = formulaEditor.Text;
                selectionStart = formulaEditor.SelectionStart;
                selectionLength = formulaEditor.SelectionLength;
            }

            // A focused formula editor supplies its own selected ranges. Otherwise the text is
            // parsed, after the in-cell host accepts TryCommit(false); if the host refuses, there
            // are no references and the method stops.
            FormulaReference[] references = editor.ContainsFocus ? editor.SelectedRanges
                : editorHost == null || editorHost.TryCommit(false) ? FormulaTextBox.ParseFormulaRanges(text, this.spreadControl) : null;

            // Nothing to do without an owner, text or references. The same applies when the caret
            // sits at the very start with fewer than two characters selected.
            if (Owner == null || string.IsNullOrEmpty(text)
                || (selectionStart == 0 && selectionLength < 2) || references == null || references.Length == 0) {
                return;
            }

            // Reference offsets (Index2) count from after the leading '=', so the text and caret
            // are shifted by one to match. The '=' is put back before writing.
            text = text.Substring(1);
            selectionStart--;
            System.Collections.Generic.List<FormulaReference> selectedReferences = new System.Collections.Generic.List<FormulaReference>();
            FormulaReference current = null;
            GrapeCity.CalcEngine.RangeReference range = new GrapeCity.CalcEngine.RangeReference();
            bool hasSelection = false;

            if (selectionLength == 0) {
                foreach (FormulaReference reference in references) {
                    // The editor may mark references itself. If any are marked, the caret-only
                    // rewrite below is skipped and they go through the general loop.
                    if (editor.IsInSelection(reference)) {
                        hasSelection = true;
                        selectedReferences.Add(reference);
                    }
                }

                if (!hasSelection) {
                    foreach (FormulaReference candidate in references) {
                        // The caret matches a reference when it lies between the reference's start
                        // and its end, inclusive. For "=A1+B2" with the caret after A1, the
                        // shifted caret 2 falls in A1's span [0, 2].
                        if (selectionStart >= candidate.Index2 && selectionStart <= candidate.Index2 + candidate.Text.Length) {
                            GrapeCity.CalcEngine.RangeReference candidateRange;
                            range = candidateRange = candidate.Range;
                            if (!candidateRange.IsEmpty()) {
                                current = candidate;
                                break;
                            }
                        }
                    }
                    if (current != null) {
                        int start = current.Index2;
                        string referenceText = current.Text;
                        string rangeOperator;
                        int separator = FindRangeOperator(referenceText, out rangeOperator);
                        var currentRange = current.Range;
                        // Whole-row and whole-column ranges are rewritten as one piece, never
                        // split at their colon.
                        if (currentRange.IsWholeColumn || currentRange.IsWholeRow) {
                            separator = -1;
                        }

                        string part = referenceText;
                        string prefix = text.Substring(0, current.Index2);
                        string suffix = text.Substring(current.Index2 + referenceText.Length);
                        int partOffset = -1;
                        string replacement;
                        if (separator != -1) {
                            // A caret after the separator rewrites only the right-hand part, using
                            // the switched relation of the range's bottom-right corner. Otherwise
                            // only the left-hand part is rewritten, with the whole range's
                            // switched relation.
                            if (selectionStart > (separator + start)) {
                                partOffset = (separator + 1);
                                part = referenceText.Substring((separator + 1), referenceText.Length - separator - 1);
                                prefix = text.Substring(0, (separator + start + 1));
                                GrapeCity.CalcEngine.SyntaxHighlight highlight;
                                FormulaReference[] parsed = FarPoint.Win.Spread.FormulaTextBox.BuildHighlightedRanges(part, Owner, out highlight);
                                if (parsed == null || parsed.Length == 0) return;
                                FormulaReference first = parsed[0];
                                // The prefix now runs through the separator, so prefix +
                                // replacement + suffix keeps the left part and operator untouched.
                                replacement = BuildReferenceText(part, first, range.BottomRight.SwitchReferenceType());
                                selectionStart = start + separator + replacement.Length + 1;
                                text = (prefix + replacement + suffix);
                            } else {
                                partOffset = 0;
                                part = referenceText.Substring(0, separator);
                                // The suffix restarts at the separator, so the right part and
                                // operator follow the new left part unchanged.
                                suffix = text.Substring(separator + start);
                                GrapeCity.CalcEngine.SyntaxHighlight highlight;
                                FormulaReference[] parsed = FarPoint.Win.Spread.FormulaTextBox.BuildHighlightedRanges(part, Owner, out highlight);
                                if (parsed == null || parsed.Length == 0) {
                                    return;
                                }
                                FormulaReference first = parsed[0];
                                replacement = BuildReferenceText(part, first, range.SwitchReferenceType());
                                selectionStart = (start + replacement.Length);
                                text = (prefix + replacement + suffix);
                            }
                        } else {
                            GrapeCity.CalcEngine.SyntaxHighlight highlight;
                            FormulaReference[] parsed = FarPoint.Win.Spread.FormulaTextBox.BuildHighlightedRanges(part, Owner, out highlight);
                            if (parsed == null || parsed.Length == 0) return;
                            FormulaReference first = parsed[0];
                            replacement = BuildReferenceText(part, first, range.SwitchReferenceType());
                            selectionStart = (start + replacement.Length);
                            text = (prefix + replacement + suffix);
                        }
                        // Keeps the caret from running past the end of the rewritten right-hand
                        // part.
                        if (partOffset != -1 && selectionStart > current.Index2 + partOffset + replacement.Length) {
                            selectionStart = current.Index2 + partOffset + replacement.Length;
                        }
                        // Converts back to full-text positions and restores the '='. The new
                        // selection then covers exactly the replacement, ending where the caret
                        // now is.
                        selectionStart++;
                        text = "=" + text;

                        if (editorHost != null) {
                            editorHost.Text = text;
                            editorHost.SelectionStart = selectionStart - replacement.Length;
                            editorHost.SelectionLength = replacement.Length;
                            editorHost.Modified = true;
                        } else {
                            this.formulaEditor.Text = text;
                            this.formulaEditor.Select(selectionStart - replacement.Length, replacement.Length);
                            this.formulaEditor.Modified = true;
                        }
                    }
                    return;
                }
            }

            // References the editor marked replace the parsed list, and they are all rewritten
            // without splitting or range filtering.
            if (hasSelection) {
                references = selectedReferences.ToArray();
            }

            System.Collections.Generic.List<string> parts = new System.Collections.Generic.List<string>();
            bool relationFixed = false;
            GrapeCity.CalcEngine.CellRelation relation = default(GrapeCity.CalcEngine.CellRelation);
            int position = 0;
            // selectionEnd is inclusive. newStart and newEnd start inverted and shrink or grow to
            // span all rewritten text in the new string.
            int selectionEnd = selectionStart + selectionLength - 1;
            int newStart = text.Length - 1;
            int newEnd = 0;
            string replacementText = null;
            int length = 0;

            foreach (FormulaReference entry in references) {
                if (!entry.IsInvalid && entry.Index2 != -1) {
                    if (!hasSelection) {
                        // Without editor marks, references wholly before or after the selection,
                        // and references with empty ranges, are skipped.
                        if (entry.Index2 + entry.Text.Length < selectionStart || entry.Index2 > selectionStart + selectionLength) {
                            continue;
                        }

                        GrapeCity.CalcEngine.RangeReference candidateRange;
                        range = candidateRange = entry.Range;
                        if (candidateRange.IsEmpty())
                            continue;
                    }

                    current = entry;
                    int entryStart = current.Index2;
                    string entryText = current.Text;
                    string rangeOperator;
                    int entrySeparator = (range.IsWholeColumn || range.IsWholeRow || hasSelection) ? -1 : FindRangeOperator(entryText, out rangeOperator);
                    string entryPart = entryText;
                    if (entrySeparator != -1) {
                        // A selection that ends before the separator rewrites only the left part.
                        // Position stops at the separator, so the operator and right part are
                        // copied later as plain text.
                        if (selectionEnd < entrySeparator + entryStart) {
                            entryPart = entryText.Substring(0, entrySeparator);
                            parts.Add(text.Substring(position, entry.Index2 - position));
                            length += entry.Index2 - position;
                            GrapeCity.CalcEngine.SyntaxHighlight highlight;
                            FormulaReference[] parsed = FarPoint.Win.Spread.FormulaTextBox.BuildHighlightedRanges(entryPart, Owner, out highlight);
                            if (parsed == null || parsed.Length == 0) return;
                            FormulaReference first = parsed[0];
                            // The first rewritten reference fixes the relation. Every later
                            // reference gets the same one, so a multi-reference selection changes
                            // in lockstep.
                            if (!relationFixed) {
                                relationFixed = true;
                                range = first.Range;
                                relation = range.SwitchReferenceType();
                            }
                            replacementText = BuildReferenceText(entryPart, first, relation);
                            if (newStart > length) {
                                newStart = length;
                            }
                            parts.Add(replacementText);
                            length += replacementText.Length;

                            position = entryStart + entrySeparator;
                            if (newEnd < length - 1) {
                                newEnd = length - 1;
                            }
                        } else if (selectionStart > entrySeparator + entryStart) {
                            entryPart = entryText.Substring(entrySeparator + 1, (entryText.Length - entrySeparator - 1));
                            parts.Add(text.Substring(position, entry.Index2 + entrySeparator + 1 - position));
                            length += entry.Index2 + entrySeparator + 1 - position;
                            GrapeCity.CalcEngine.SyntaxHighlight highlight;
                            FormulaReference[] parsed = FarPoint.Win.Spread.FormulaTextBox.BuildHighlightedRanges(entryPart, Owner, out highlight);
                            if (parsed == null || parsed.Length == 0) return;
                            FormulaReference first = parsed[0];
                            if (!relationFixed) {
                                relationFixed = true;
                                range = first.Range;
                                relation = range.BottomRight.SwitchReferenceType();
                            }

                            replacementText = BuildReferenceText(entryPart, first, relation);
                            if (newStart > length) {
                                newStart = length;
                            }

                            parts.Add(replacementText);
                            length += replacementText.Length;
                            if (newEnd < length - 1) {
                                newEnd = length - 1;
                            }

                            position = entry.Index2 + entryText.Length;
                        } else {
                            parts.Add(text.Substring(position, entry.Index2 - position));
                            length += entry.Index2 - position;
                            GrapeCity.CalcEngine.SyntaxHighlight highlight;
                            FormulaReference[] parsed = FarPoint.Win.Spread.FormulaTextBox.BuildHighlightedRanges(entryPart, Owner, out highlight);
                            if (parsed == null || parsed.Length == 0) return;
                            FormulaReference first = parsed[0];
                            if (!relationFixed) {
                                relationFixed = true;
                                range = first.Range;
                                relation = range.SwitchReferenceType();
                            }
                            replacementText = BuildReferenceText(entryPart, first, relation);
                            parts.Add(replacementText);
                            if (newStart > length) {
                                newStart = length;
                            }

                            length += replacementText.Length;
                            position = entry.Index2 + entry.Text.Length;
                            if (newEnd < length - 1) {
                                newEnd = length - 1;
                            }
                        }
                    } else {
                        parts.Add(text.Substring(position, entry.Index2 - position));
                        length += entry.Index2 - position;
                        GrapeCity.CalcEngine.SyntaxHighlight highlight;
                        FormulaReference[] parsed = FarPoint.Win.Spread.FormulaTextBox.BuildHighlightedRanges(entryPart, Owner, out highlight);
                        if (parsed == null || parsed.Length == 0) return;
                        FormulaReference first = parsed[0];
                        if (!relationFixed) {
                            relationFixed = true;
                            range = first.Range;
                            relation = range.SwitchReferenceType();
                        }
                        replacementText = BuildReferenceText(entryPart, first, relation);
                        if (newStart > length) {
                            newStart = length;
                        }
                        parts.Add(replacementText);
                        length += replacementText.Length;

                        position = entry.Index2 + entry.Text.Length;
                        if (newEnd < length - 1) {
                            newEnd = length - 1;
                        }
                    }
                }
            }

            // Copies whatever follows the last rewritten reference.
            if (position < text.Length) {
                parts.Add(text.Substring(position, text.Length - position));
            }

            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.Append('=');
            for (int i = 0; i < parts.Count; i++) {
                builder.Append(parts[i]);
            }
            selectionStart = newStart;
            selectionEnd = newEnd;
            selectionStart++;
            selectionEnd++;
            // If no reference was rewritten, newStart stays at text.Length - 1 and newEnd at 0.
            // For texts longer than one character this skips the write-back.
            if (selectionStart <= selectionEnd) {
                if (editorHost != null) {
                    editorHost.Text = builder.ToString();
                    editorHost.SelectionStart = selectionStart;
                    editorHost.SelectionLength = (selectionEnd - selectionStart + 1);
                    editorHost.Modified = true;
                } else {
                    this.formulaEditor.Text = builder.ToString();
                    this.formulaEditor.SelectionStart = selectionStart;
                    this.formulaEditor.SelectionLength = (selectionEnd - selectionStart + 1);
                    this.formulaEditor.Modified = true;
                }
            }
        }


        /// <summary>
        /// Rewrites the reference found at reference.Index2 inside text with the given relation and
        /// returns the whole text with that span replaced. The result is null when the reference
        /// has no text.
        /// </summary>
        internal string BuildReferenceText(string text, FormulaReference reference, GrapeCity.CalcEngine.CellRelation relation) {
            if (reference.Text == null) {
                return null;
            }

            string result = text;
            string rangeOperator;
            // The separator only decides whether the reference is a single cell. The operator name
            // is kept for the fallback formatting below.
            int separator = FindRangeOperator(reference.Text, out rangeOperator);
            bool isSingle = (separator == -1);

            int start = reference.Index2;
            int end = start + reference.Text.Length - 1;
            string prefix = result.Substring(0, start);
            string suffix = result.Substring(end + 1);

            GrapeCity.CalcEngine.IReferenceSource source = null;
            GrapeCity.CalcEngine.IReferenceSource endSource = null;
            if (reference.Source != null) {
                source = reference.Source;
            }
            if (reference.EndSource != null) {
                endSource = reference.EndSource;
            }

            SheetView sheet = GetSheetView();

            var range = reference.Range;
            // The range is moved into the context of the reference's own cell before the relation
            // is applied.
            range = range.ToContextWithoutReorder(reference.Row, reference.Column);
            range.SwitchReferenceType(relation);
            // The sheet source is passed on only when it is a Worksheet.
            FormulaReference item = BuildReferenceItem(ref range, relation, source is GrapeCity.Spreadsheet.Worksheet ? (GrapeCity.Spreadsheet.Worksheet)source : null, reference.Marked);

            string referenceText;
            // When no ready-made item can be built, the text is formatted directly. The range
            // operator that was found is kept. IsAbsolute is the R1C1 flag: R1C1 text is written
            // from the offsets, A1 text from the range moved back onto the reference's cell.
            if (item == null) {
                GrapeCity.CalcEngine.RangeReference contextRange = range;
                range = range.ToContextWithoutReorder(-reference.Row, -reference.Column);
                GrapeCity.CalcEngine.RangeReference textRange = reference.IsAbsolute ? range : contextRange;
                string formatted;
                if (rangeOperator != null) {
                    formatted = NativeMethods.FormatRangeText(textRange.TopLeft, textRange.BottomRight, reference.IsAbsolute, rangeOperator);
                } else {
                    formatted = NativeMethods.FormatReference(textRange, source, endSource, reference.IsAbsolute, isSingle);
                }
                item = new FormulaReference(this.Owner, source, endSource, range, reference.Row, reference.Column, reference.IsAbsolute, formatted);
            }
            referenceText = item.Text;
            // Only the reference's span changes; the text around it is kept as it was.
            result = prefix + referenceText + suffix;

            return result;
        }

        /// <summary>
        /// Like RunAction but returns a bool. Undoable actions go through PerformUndoAction when
        /// undo is allowed. Any other action runs directly and reports true.
        /// </summary>
        internal bool ExecuteAction(Action action, bool clearHistory) {
            if (AllowUndoInternal) {
                var undoAction = action as FarPoint.Win.Spread.UndoRedo.UndoAction;
                if (undoAction != null) {
                    return this.spreadControl.ActiveView.UndoManager.PerformUndoAction(undoAction);
                }
            }

            // The history is cleared only on the direct path, and only when the caller asks,
            // before the action that bypasses undo is performed.
            if (clearHistory) {
                spreadControl.ActiveView.UndoManager.ClearHistory();
            }

            action.PerformAction(this);
            return true;
        }
    }
}
