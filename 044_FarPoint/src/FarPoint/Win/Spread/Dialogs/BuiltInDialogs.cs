/*
 * Static helpers that build, position or run the spreadsheet control's dialogs. Many members
 * construct a form and hand it back unshown, so the caller decides how to display and dispose it.
 * Others show a modeless form owned by the control's TopLevelControl, or run a modal dialog and
 * apply its result through the control's UndoManager or a command. Several check the active
 * sheet's selection or active cell first and return null, or show a message box, instead of a
 * form. The insert-function and paste-name flows enter a view mode on the RalraNo control before
 * their dialogs and exit it on the failure or completion paths shown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread.Dialogs
{
    /// <summary>
    /// Has no fields, so every member works only from its arguments and the objects reachable from
    /// them, such as the active sheet, its selections and its workbook.
    /// </summary>
    public static class BuiltInDialogs
    {
        /// <summary>
        /// The dialog is created but not shown; display and disposal are left to the caller.
        /// </summary>
        public static Form CellTypes(RalraNo spread, ICellType cellType)
        {
            return new CellTypeDialog(spread, cellType);
        }

        /// <summary>
        /// All arguments go to the FillEffectForm constructor unchanged, including isFill, which is
        /// true unless the caller passes false.
        /// </summary>
        public static Form FillEffects(IWorkbook workbook, GrapeCity.Drawing.Brush brush, GrapeCity.Spreadsheet.Color defaultBackgroundFillPatternColor, GrapeCity.Spreadsheet.Color defaultBackgroundFillColor, bool isFill = true)
        {
            FillEffectForm fillEffectForm = new FillEffectForm(workbook, brush, defaultBackgroundFillPatternColor, defaultBackgroundFillColor, isFill);
            return fillEffectForm;
        }

        /// <summary>
        /// EditorBrowsableState.Never hides this member from editor member lists, but it stays
        /// public and callable.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static Form GroupFooterEditor(SheetView sheet)
        {
            return new DefaultGroupFooterEditor(sheet);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static Form ScrollBarButtonsEditor(FpScrollBarButtonCollection buttons)
        {
            return new ScrollBarButtonsEditorForm(buttons);
        }

        /// <summary>
        /// The target sheet is the workbook's active sheet at the time of the call, not a sheet
        /// passed in, so the dialog follows whichever sheet is active on the RalraNo control.
        /// </summary>
        internal static FormatCells CreateFormatCellsDialog(RalraNo spread, GrapeCity.Spreadsheet.StyleFormat styleFormat, GrapeCity.Spreadsheet.GradientFillEffect gradientFillEffect, FormatCells.FormatCellsTab activeTab, bool textOnly = false)
        {
            return new FormatCells(styleFormat, gradientFillEffect, spread.AsWorkbook().ActiveSheet, activeTab, textOnly);
        }

        /// <summary>
        /// Opens the sort dialog for the current selection. Pivot-table cells go to the pivot sort
        /// or value dialogs instead. For other cells the method reuses an existing sort definition,
        /// trying the table first, then the auto filter, then the sheet sort, and creates a new one
        /// only when none of them applies. On OK the chosen sort runs as an undoable action.
        /// </summary>
        public static void SortingForm(RalraNo spread)
        {
            SheetView view = spread.ActiveSheet;
            int start;
            int column;
            int RowCount;
            int ColumnCount;

            // Only the first selection block is read; any further blocks have no effect on the
            // sort range.
            CellRange range = view.GetSelection(0);
            start = range.Row;
            column = range.Column;
            RowCount = range.RowCount;
            ColumnCount = range.ColumnCount;
            SpreadWorksheetAdapter worksheet = view.AsWorksheet() as SpreadWorksheetAdapter;
            GrapeCity.Spreadsheet.Worksheet sheet = worksheet;
            // When the active cell lies in a pivot table, the method takes this branch and returns
            // at its end, whatever the pivot checks decide, so the generic sort code below never
            // runs for pivot cells.
            if (sheet.ActiveCell != null && sheet.ActiveCell.PivotCell != null)
            {
                // A selection larger than one cell inside a pivot table opens nothing.
                if (RowCount > 1 || ColumnCount > 1)
                {
                    return;
                }
                GrapeCity.Spreadsheet.PivotTables.IPivotTable pivotTable = sheet.ActiveCell.PivotTable;
                GrapeCity.Spreadsheet.API.PivotTables.IPivotCell pivotCell = sheet.ActiveCell.PivotCell;
                GrapeCity.Spreadsheet.API.PivotTables.PivotCellType pivotCellType = pivotCell.PivotCellType;
                GrapeCity.Spreadsheet.PivotTables.IPivotField pivotField = pivotCell.PivotField;
                // A cell with no pivot field is treated as Hidden, which fails the orientation
                // test below, so no dialog opens for it.
                GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation orientation = pivotField != null ? pivotField.Orientation : GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.Hidden;
                if (orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.RowField || orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.ColumnField || orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.DataField)
                {
                    // Only value, item, field and data-field cells reach a dialog; any other pivot
                    // cell type falls through to the return.
                    if (pivotCellType == GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.Value || pivotCellType == GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.PivotItem || pivotCellType == GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.PivotField || pivotCellType == GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.DataPivotField)
                    {
                        if (pivotCellType == GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.Value || pivotCellType == GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.DataPivotField)
                        {
                            if (pivotCellType == GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.Value)
                            {
                                // With a single data field and a row or column grand total
                                // switched on, a value cell at the last row and last column of
                                // TableRange2 opens nothing. For example, if TableRange2 ends at
                                // row 20, column 5, a value cell at (20, 5) returns here.
                                if (pivotTable.DataFields.Count == 1 && (pivotTable.RowGrand || pivotTable.ColumnGrand))
                                {
                                    GrapeCity.Spreadsheet.IRange pivotCellRange = pivotCell.Range;
                                    GrapeCity.Spreadsheet.IRange tableRange2 = pivotTable.TableRange2;
                                    if (pivotCellRange.Row == tableRange2.Row2 && pivotCellRange.Column == tableRange2.Column2)
                                    {
                                        return;
                                    }
                                }
                            }
                            // Value cells and data-field cells open the pivot cell dialog rather
                            // than the sort dialog.
                            PivotFieldContextMenu.ShowPivotCellDialog(spread, pivotTable, pivotCell);
                        }
                        else if (PivotTableHelper2.TryGetSortIndexes(pivotTable, pivotCell, pivotTable.RowFields.Count > 0 ? GrapeCity.Spreadsheet.SortOrientation.Column : GrapeCity.Spreadsheet.SortOrientation.Row, out int pivotFieldIndex, out int itemIndex, out GrapeCity.Spreadsheet.SortType sortType, out bool sortByValues))
                        {
                            // For item and field cells, the sort orientation is Column when the
                            // pivot table has row fields and Row otherwise, and the dialog opens
                            // only when TryGetSortIndexes succeeds. A negative field index selects
                            // the table's DataPivotField instead of an entry in PivotFields.
                            PivotFieldContextMenu.ShowSortDialog(spread, pivotTable, pivotFieldIndex >= 0 ? pivotTable.PivotFields[pivotFieldIndex] : pivotTable.DataPivotField, true);
                        }
                    }
                }
                return;
            }
            // The table lookup uses the raw start and column, before any -1 values are replaced
            // just below.
            GrapeCity.Spreadsheet.Table table = sheet.Tables.Find(start, column);
            GrapeCity.Spreadsheet.ISort sort = null;
            // A row of -1 means the selection has no row bound, so the range is widened to every
            // row starting at 0; the column case below works the same way for columns.
            if (start == -1)
            {
                start = 0;
                RowCount = sheet.RowCount;
            }
            if (column == -1)
            {
                column = 0;
                ColumnCount = sheet.ColumnCount;
            }
            // The Reference end points are inclusive, hence the minus one. For example, start 2
            // with RowCount 3 covers rows 2 to 4.
            GrapeCity.Spreadsheet.Reference container = new GrapeCity.Spreadsheet.Reference(start, column, start + RowCount - 1, column + ColumnCount - 1);
            // Sort definitions are chosen in a fixed order of priority: a table under the
            // selection's top-left cell, then the auto filter if its range overlaps the selection,
            // then the sheet's own sort, and last a new sort.
            if (table != null)
            {
                sort = table.Sort;
            }
            else
            {
                GrapeCity.Spreadsheet.AutoFilter autoFilter = sheet.AutoFilter;
                if (autoFilter != null)
                {
                    bool overlapped = container.IsOverlapped(autoFilter.Range.Row, autoFilter.Range.Column, autoFilter.Range.Row2, autoFilter.Range.Column2);
                    if (overlapped)
                    {
                        sort = autoFilter.Sort;
                    }
                }
            }
            if (sort == null && sheet.IsSortAvailable())
            {
                // The sheet's sort is reused only if it already has sort entries or its Header is
                // Yes, and only when its range overlaps the selection.
                if (sheet.Sort.Count != 0 || sheet.Sort.Header == GrapeCity.Spreadsheet.YesNoGuess.Yes)
                {
                    GrapeCity.Spreadsheet.Reference range2 = sheet.Sort.Range;
                    bool overlapped2 = container.IsOverlapped(range2.Row, range2.Column, range2.Row2, range2.Column2);
                    if (overlapped2)
                    {
                        sort = sheet.Sort;
                    }
                }
            }
            if (sort == null)
            {
                // When nothing could be reused, a fresh sort is taken from the workbook set's
                // factory and aimed at the selection range.
                sort = ((GrapeCity.Spreadsheet.Win.Factory)(object)worksheet.BookSet.Factory).GetSort(worksheet);
                sort.SetRange(container);
            }
            // If the chosen sort has an empty range, the method returns without showing a dialog.
            if (((GrapeCity.Spreadsheet.Sort)(object)sort).Range.IsEmpty())
            {
                return;
            }
            FarPoint.Win.Spread.Table.SortingForm form = new FarPoint.Win.Spread.Table.SortingForm(sort, true);
            // The form's Sort is turned into an undo action and performed through the UndoManager,
            // so the user can undo the sort. If CreateSortAction returns null, nothing is applied.
            if (form.ShowDialog() == DialogResult.OK)
            {
                FarPoint.Win.Spread.Action undoAction = FarPoint.Win.Spread.UndoRedo.UndoAction.CreateSortAction(spread, form.Sort);
                if (undoAction != null)
                {
                    view.RalraNo.UndoManager.Perform(undoAction);
                }
            }
        }

        /// <summary>
        /// The tab argument defaults to Number when the caller omits it.
        /// </summary>
        public static FormatCells FormatCells(GrapeCity.Spreadsheet.IRange cells, FormatCells.FormatCellsTab activeTab = FarPoint.Win.Spread.FormatCells.FormatCellsTab.Number)
        {
            return new FormatCells(cells, activeTab);
        }

        /// <summary>
        /// The field and activeFirstTab are passed straight to the form's constructor;
        /// activeFirstTab is true unless the caller says otherwise.
        /// </summary>
        public static Form PivotValueFieldSettings(RalraNo spread, GrapeCity.Spreadsheet.PivotTables.IPivotField field, bool activeFirstTab = true)
        {
            return new ConsolidateResources(spread, field, activeFirstTab);
        }

        internal static Form CreatePivotItemCalculationForm(RalraNo spread, GrapeCity.Spreadsheet.PivotTables.IPivotField field, GrapeCity.Spreadsheet.PivotTables.IPivotItem item, GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation calculation)
        {
            return new ShowValuesAsForm(spread, field, item, calculation);
        }

        /// <summary>
        /// Passes editingText as false. A null tab falls back to the control's LastFormatCellsTab,
        /// as handled by CreateCommentFormatDialog.
        /// </summary>
        public static FormatCells FormatComment(GrapeCity.Spreadsheet.IComment comment, FormatCells.FormatCellsTab? tab)
        {
            return CreateCommentFormatDialog(comment, false, tab);
        }

        internal static FormatCells CreateCommentFormatDialog(GrapeCity.Spreadsheet.IComment comment, bool editingText, FormatCells.FormatCellsTab? tab)
        {
            // Both casts assume the comment's shape is a CellNote and its worksheet a
            // SpreadWorksheetAdapter; any other type raises InvalidCastException here.
            GrapeCity.Spreadsheet.Drawing.CellNote cellNote = (GrapeCity.Spreadsheet.Drawing.CellNote)(object)comment.Shape;
            SpreadWorksheetAdapter worksheet = (SpreadWorksheetAdapter)(object)cellNote.WorksheetDrawing.Worksheet;
            return new FormatCells(worksheet, cellNote, editingText, tab ?? worksheet.SpreadBook.SpreadControl.LastFormatCellsTab);
        }

        /// <summary>
        /// The flags mark the editor as a comment editor, which gives the dialog the comment title
        /// inside FormatRichText.
        /// </summary>
        public static void FormatComment(FarPoint.Win.Spread.CellType.IRichTextEditor richTextEditor)
        {
            FormatRichText(richTextEditor, false, true);
        }

        /// <summary>
        /// The flags mark the editor as a cell editor, so the dialog keeps its default title.
        /// </summary>
        public static void FormatCells(FarPoint.Win.Spread.CellType.IRichTextEditor richTextEditor)
        {
            FormatRichText(richTextEditor, true, false);
        }

        /// <summary>
        /// Shows a Font-only Format Cells dialog for the selected text of a rich text editor and
        /// writes the chosen font back to that selection. It needs a RalraNo control, taken from a
        /// DropDownFormulaTextBox or found among the editor's parent controls. If neither yields
        /// one, the method returns without showing anything.
        /// </summary>
        internal static void FormatRichText(FarPoint.Win.Spread.CellType.IRichTextEditor richTextEditor, bool isCell = true, bool isComment = false)
        {
            RalraNo ralraNo = (richTextEditor as DropDownFormulaTextBox)?.Spread;
            if (ralraNo == null)
            {
                // The loop body is empty: the assignment inside the condition stops the walk at
                // the first ancestor that is a RalraNo, or at the top of the parent chain.
                for (Control parent = ((Control)(object)richTextEditor).Parent; parent != null && (ralraNo = parent as RalraNo) == null; parent = parent.Parent)
                {
                }

                if (ralraNo == null)
                {
                    return;
                }
            }

            FarPoint.Win.Spread.Controls.RichTextBoxEx richTextBoxEx = richTextEditor as FarPoint.Win.Spread.Controls.RichTextBoxEx;
            if (richTextBoxEx != null)
            {
                // The editor carries IsFormatDialogOpen only while the dialog is up; it is cleared
                // again after the dialog is disposed.
                richTextBoxEx.IsFormatDialogOpen = true;
            }
            RalraNo ralraNo2 = ralraNo;
            GrapeCity.Spreadsheet.StyleFormat styleFormat = default(GrapeCity.Spreadsheet.StyleFormat);
            // textOnly is true only when both isCell and isComment are false. Both public
            // overloads set one of them, so they always pass false here.
            FormatCells formatCells = CreateFormatCellsDialog(ralraNo2, styleFormat, default(GrapeCity.Spreadsheet.GradientFillEffect), FarPoint.Win.Spread.FormatCells.FormatCellsTab.Font, !isCell && !isComment);
            formatCells.IsTextFormatting = true;
            // Every tab is removed and only Font is added back, so other format pages never appear
            // for text formatting.
            formatCells.ClearTabs();
            formatCells.AddTab(FarPoint.Win.Spread.FormatCells.FormatCellsTab.Font);
            // Only the comment call (isCell false, isComment true) replaces the window title,
            // using the FormatCommentTitle resource of FormatCells.
            if (!isCell && isComment)
            {
                System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(FormatCells));
                formatCells.Text = componentResourceManager.GetString("FormatCommentTitle");
            }
            if (richTextEditor is DropDownFormulaTextBox)
            {
                formatCells.FontPage.IsDropDownEditor = true;
            }
            formatCells.StartPosition = FormStartPosition.CenterParent;
            GrapeCity.Spreadsheet.Worksheet sheet = ralraNo.ActiveSheet.Worksheet;
            GrapeCity.Spreadsheet.Workbook workbook = sheet.Workbook;
            GrapeCity.Spreadsheet.Font selectionFont = richTextEditor.SelectionFont;
            styleFormat = workbook.Styles.NormalStyle;
            GrapeCity.Spreadsheet.Font font = styleFormat.Font;
            selectionFont.Set(GrapeCity.Spreadsheet.FontAttributes.All);
            // If the selection's font matches the workbook's Normal style font, the dialog is
            // loaded with the Normal font and told so through the flag. Otherwise it is loaded
            // with the selection's own font.
            bool flag = workbook.Styles.IsSameAsNormalFont(ref selectionFont);
            formatCells.LoadFont(sheet, flag ? font : selectionFont, flag);
            if (formatCells.ShowDialog() == DialogResult.OK)
            {
                // Only the Font part of the dialog's StyleFormat is copied back to the editor's
                // selection; other style parts are not used.
                richTextEditor.SelectionFont = formatCells.StyleFormat.Font;
            }
            // This method creates and shows the dialog modally, so it also disposes it once the
            // result has been read.
            formatCells.Dispose();
            if (richTextBoxEx != null)
            {
                richTextBoxEx.IsFormatDialogOpen = false;
            }
        }

        /// <summary>
        /// Checks the selection before opening the text-to-columns wizard. There must be exactly
        /// one selection, non-empty after accessible-range narrowing, one column wide, with data
        /// inside it. On the first failed check it shows that check's message and returns null.
        /// </summary>
        public static Form TextToColumns(RalraNo spread)
        {
            GrapeCity.Spreadsheet.Reference[] selections = ((GrapeCity.Spreadsheet.Worksheet)spread.ActiveSheet.Worksheet).View.GetSelections(false);
            string text = null;
            if (selections.Length == 0)
            {
                System.Resources.ResourceManager resourceManager = new FarPoint.MultilingualResourcesManager(typeof(GoalSeekForm));
                text = resourceManager.GetString("ReferenceInvalid");
            }
            else if (selections.Length > 1)
            {
                text = SpreadResources.HelpStrings.GetString("RalraNo.MultiSelectionWarningMessage");
            }
            else
            {
                // A separate Reference is built from the selection's bounds and then narrowed; the
                // wizard still receives the unnarrowed selections[0].
                GrapeCity.Spreadsheet.Reference reference = new GrapeCity.Spreadsheet.Reference(selections[0].Row, selections[0].Column, selections[0].Row2, selections[0].Column2);
                ((GrapeCity.Spreadsheet.WorksheetBase)spread.ActiveSheet.Worksheet).RefineAccessibleRangeReference(ref reference);
                if (reference.IsEmpty())
                {
                    System.Resources.ResourceManager resourceManager2 = new FarPoint.MultilingualResourcesManager(typeof(GoalSeekForm));
                    text = resourceManager2.GetString("ReferenceInvalid");
                }
                else if (reference.ColumnCount > 1)
                {
                    System.Resources.ResourceManager resourceManager3 = new FarPoint.MultilingualResourcesManager(typeof(WizardBaseDialog));
                    text = resourceManager3.GetString("TextToColumn.NotSupportMultiColumn");
                }
                else
                {
                    // The search for data starts at the row just above the range. For example, for
                    // rows 5 to 9 the search starts at 4; if the next data row found is 12, it is
                    // outside the range and the NoData message is shown.
                    int num = spread.ActiveSheet.GetNextDataRow(selections[0].Column, reference.Row - 1);
                    if (!reference.Contains(num, selections[0].Column))
                    {
                        System.Resources.ResourceManager resourceManager4 = new FarPoint.MultilingualResourcesManager(typeof(WizardBaseDialog));
                        text = resourceManager4.GetString("TextToColumn.NoData");
                    }
                }
            }
            // A non-empty text means one of the checks failed; the message box uses the control's
            // MessageBoxCaption and no form is created.
            if (!string.IsNullOrEmpty(text))
            {
                MessageBox.Show(text, spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return null;
            }
            return new TextToColumnsForm(spread, spread.ActiveSheet, selections[0], null);
        }

        public static Form ForecastSheet(RalraNo spread)
        {
            // The forecast form receives every current selection of the active worksheet, not only
            // the first.
            return new CreateForecastForm(spread, ((GrapeCity.Spreadsheet.Worksheet)spread.ActiveSheet.Worksheet).View.GetSelections(false));
        }

        public static Form GoalSeek(RalraNo spread)
        {
            return new GoalSeekForm(spread);
        }

        public static Form DataTable(RalraNo spread)
        {
            return new DataTableForm(spread);
        }

        public static Form CreatePivotTable(RalraNo spread)
        {
            // Unlike most members, this form is already shown modeless, owned by the control's
            // TopLevelControl, when it is returned; CreateTable below does the same.
            PivotTableCreationForm form = new PivotTableCreationForm(spread);
            form.Show(spread.TopLevelControl);
            return form;
        }

        public static Form CreateTable(RalraNo spread, string tableStyleName = null, bool clearFormatting = false)
        {
            TableCreatorForm form = new TableCreatorForm(spread, tableStyleName, clearFormatting);
            form.Show(spread.TopLevelControl);
            return form;
        }

        public static bool ProtectSheet(RalraNo spread)
        {
            // True only when the dialog closes with OK; any other close gives false.
            // ProtectWorkbook follows the same rule.
            return new ProtectSheetDialog(spread).ShowDialog(spread.TopLevelControl) == DialogResult.OK;
        }

        public static bool ProtectWorkbook(RalraNo spread)
        {
            return new SheetPasswordDialog(spread).ShowDialog(spread.TopLevelControl) == DialogResult.OK;
        }

        /// <summary>
        /// Works out the range for removing duplicates and returns the form, or null when the range
        /// is unusable. A first pass widens the selection, or the active cell, with the surrounding
        /// non-empty block and requires at least two non-empty rows. A second pass finds any table
        /// under the range and settles the final range, possibly after asking whether to expand a
        /// one-column selection.
        /// </summary>
        public static Form RemoveDuplicates(RalraNo spread)
        {
            GrapeCity.Spreadsheet.Worksheet sheet = spread.ActiveSheet.Worksheet;
            GrapeCity.Spreadsheet.Reference[] selections = sheet.View.GetSelections(false);
            // More than one selection block returns null without any message.
            if (selections.Length > 1)
            {
                return null;
            }
            sheet.View.GetActiveCell(out int row, out int column);
            // With no selection, a one-cell reference at the active cell is used, and the
            // accessible-range narrowing below is skipped.
            GrapeCity.Spreadsheet.Reference reference = ((selections.Length != 0) ? selections[0] : new GrapeCity.Spreadsheet.Reference(row, column));
            if (selections.Length != 0)
            {
                ((GrapeCity.Spreadsheet.WorksheetBase)sheet).RefineAccessibleRangeReference(ref reference);
            }
            GrapeCity.Spreadsheet.Reference entireRange = reference;
            GrapeCity.Spreadsheet.SpreadsheetHelper.GetRemoveDuplicatesRange(sheet, ref entireRange, out var _, false);
            // The widened test range also takes in the non-empty block around the active cell, so
            // a single cell inside data is judged by that data.
            entireRange.Union(sheet.SelectNeighborNonEmptyCells(row, column, true));
            int row2 = entireRange.Row;
            int num = entireRange.Row2;
            // A difference of less than 1 means the range spans a single row. For example, Row 3
            // and Row2 3 give 0 and return null; an empty range also returns null.
            if (num - row2 < 1 || sheet.IsEmpty(row2, entireRange.Column, num, entireRange.Column2))
            {
                return null;
            }
            // The second pass passes true as the last argument and reports the table found, if
            // any, through table2.
            GrapeCity.Spreadsheet.SpreadsheetHelper.GetRemoveDuplicatesRange(sheet, ref reference, out var table2, true);
            row2 = reference.Row;
            if (table2 != null)
            {
                if (table2.ShowHeaders)
                {
                    // For a table with a header row, the first data row is one below the range
                    // start; the reference itself keeps the header. A table whose only rows are
                    // the header and one data row therefore fails the final check.
                    row2++;
                }
            }
            else
            {
                if (reference.RowCount == 1)
                {
                    // A one-row selection outside a table is replaced entirely by the non-empty
                    // block around the active cell.
                    reference = sheet.SelectNeighborNonEmptyCells(row, column, true);
                }
                else if (reference.ColumnCount == 1)
                {
                    GrapeCity.Spreadsheet.Reference selectNeighborNonEmptyCells = sheet.SelectNeighborNonEmptyCells(row, column, true);
                    // The expand prompt appears only when the surrounding block has more than one
                    // row and is wider than the selected column. Cancelling it returns null, and
                    // choosing to expand unions the block into the reference.
                    if (selectNeighborNonEmptyCells.RowCount > 1 && selectNeighborNonEmptyCells.ColumnCount > reference.ColumnCount)
                    {
                        RemoveDuplicatesOptionsDialog form = new RemoveDuplicatesOptionsDialog();
                        if (form.ShowDialog() != DialogResult.OK)
                        {
                            return null;
                        }
                        if (form.ExpandSelection)
                        {
                            reference.Union(selectNeighborNonEmptyCells);
                        }
                    }
                }
                // The reference may have been replaced or widened above, so the start row is read
                // again before the final check.
                row2 = reference.Row;
            }
            // The final check is the same as the first one but uses the settled reference and the
            // row after any table header.
            num = reference.Row2;
            if (num - row2 < 1 || sheet.IsEmpty(row2, reference.Column, num, reference.Column2))
            {
                return null;
            }
            return new RemoveDuplicates(sheet, reference);
        }

        public static Form NameManager(RalraNo spread)
        {
            return new NameManagerForm(spread);
        }

        public static Form FooterEditorForm(RalraNo ralraNo)
        {
            return CreateHeaderEditForm(ralraNo, HeaderEditForm.HeaderEditType.Footer);
        }

        public static Form HeaderEditorForm(RalraNo ralraNo, bool isRow)
        {
            // isRow chooses between row-header and column-header editing; the footer has its own
            // entry point above.
            return CreateHeaderEditForm(ralraNo, isRow ? HeaderEditForm.HeaderEditType.Row : HeaderEditForm.HeaderEditType.Column);
        }

        /// <summary>
        /// Builds the header editor only for exactly one selection block; otherwise it shows an
        /// error message and returns null. The selection limits IndexUpDown, and HeaderIndexUpDown
        /// spans the header or footer rows or columns of the chosen kind.
        /// </summary>
        private static Form CreateHeaderEditForm(RalraNo spread, HeaderEditForm.HeaderEditType editType)
        {
            if (spread.ActiveSheet.SelectionCount == 1)
            {
                CellRange cellRange = null;
                cellRange = spread.ActiveSheet.GetSelection(0);
                // For a selection with Row -1, RowCount is set to the sheet's row count inside the
                // condition even when that count is zero; Row becomes 0 only when the count is
                // positive. The column test below works the same way.
                if (cellRange.Row == -1 && (cellRange.RowCount = spread.ActiveSheet.RowCount) > 0)
                {
                    cellRange.Row = 0;
                }

                if (cellRange.Column == -1 && (cellRange.ColumnCount = spread.ActiveSheet.ColumnCount) > 0)
                {
                    cellRange.Column = 0;
                }

                HeaderEditForm headerEditForm = new HeaderEditForm(spread, editType);
                // For a row editor with rows 4 to 6 selected, IndexUpDown runs from 4 to 4 + 3 - 1
                // = 6 and starts at 4, while HeaderIndexUpDown runs from 0 to the row header's
                // column count minus 1.
                if (editType == HeaderEditForm.HeaderEditType.Row)
                {
                    headerEditForm.IndexUpDown.Minimum = cellRange.Row;
                    headerEditForm.IndexUpDown.Maximum = Convert.ToInt32(cellRange.Row + cellRange.RowCount) - 1;
                    headerEditForm.IndexUpDown.Value = cellRange.Row;
                    headerEditForm.HeaderIndexUpDown.Minimum = 0;
                    headerEditForm.HeaderIndexUpDown.Maximum = spread.ActiveSheet.RowHeader.Columns.Count - 1;
                    headerEditForm.HeaderIndexUpDown.Value = 0;
                }
                else if (editType == HeaderEditForm.HeaderEditType.Column)
                {
                    headerEditForm.IndexUpDown.Minimum = cellRange.Column;
                    headerEditForm.IndexUpDown.Maximum = Convert.ToInt32(cellRange.Column + cellRange.ColumnCount) - 1;
                    headerEditForm.IndexUpDown.Value = cellRange.Column;
                    headerEditForm.HeaderIndexUpDown.Minimum = 0;
                    headerEditForm.HeaderIndexUpDown.Maximum = spread.ActiveSheet.ColumnHeader.Rows.Count - 1;
                    headerEditForm.HeaderIndexUpDown.Value = 0;
                }
                else if (editType == HeaderEditForm.HeaderEditType.Footer)
                {
                    headerEditForm.IndexUpDown.Minimum = cellRange.Column;
                    headerEditForm.IndexUpDown.Maximum = Convert.ToInt32(cellRange.Column + cellRange.ColumnCount) - 1;
                    headerEditForm.IndexUpDown.Value = cellRange.Column;
                    headerEditForm.HeaderIndexUpDown.Minimum = 0;
                    headerEditForm.HeaderIndexUpDown.Maximum = spread.ActiveSheet.ColumnFooter.Rows.Count - 1;
                    headerEditForm.HeaderIndexUpDown.Value = 0;
                }
                // Removes CellTypeDescriptorProvider.Instance from the TypeDescriptor providers
                // for Cell before returning, so later TypeDescriptor queries on Cell no longer go
                // through that provider.
                TypeDescriptor.RemoveProvider(CellTypeDescriptorProvider.Instance, typeof(Cell));
                return headerEditForm;
            }
            System.Resources.ResourceManager resourceManager = SpreadResources.HelpStrings;
            // The two parts of the message are joined with two carriage returns under the
            // DesignerErrorTitle caption.
            MessageBox.Show(resourceManager.GetString("err_SingleSelectionA") + "\r\r" + resourceManager.GetString("err_SingleSelectionB"), resourceManager.GetString("DesignerErrorTitle"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return null;
        }

        public static Form NewName(RalraNo spread)
        {
            ((GrapeCity.Spreadsheet.Worksheet)spread.ActiveSheet.Worksheet).View.GetActiveCell(out var row, out var column);
            // The new-name form is seeded with the active cell of the active worksheet.
            return new EditCustomNameForm(spread, row, column);
        }

        public static Form ToggleInsertFunction(RalraNo spread, GrapeCity.CalcEngine.Function insertFunc = null)
        {
            // The public entry points pass useCellFormula as true, so outside edit mode the active
            // cell's formula is parsed.
            return CreateInsertFunctionForm(spread, true, insertFunc);
        }

        public static Form ToogleInsertFunction(RalraNo spread, GrapeCity.CalcEngine.FunctionCategory functionCategory)
        {
            return CreateInsertFunctionForm(spread, true, null, functionCategory);
        }

        /// <summary>
        /// Works as a toggle: if a modeless form is already showing, it is closed or the view mode
        /// is exited, and null is returned. Otherwise it takes the formula text before and after
        /// the caret, finds or asks for a function, enters view mode Mode1 and shows
        /// FunctionArgumentsForm modeless. Every path that returns null after Mode1 is entered
        /// exits it first.
        /// </summary>
        internal static Form CreateInsertFunctionForm(RalraNo spread, bool useCellFormula, GrapeCity.CalcEngine.Function function, GrapeCity.CalcEngine.FunctionCategory category = GrapeCity.CalcEngine.FunctionCategory.All)
        {
            SpreadView spreadView = spread.ActiveView;
            if (spreadView.IsModelessFormShowing)
            {
                // An open FunctionArgumentsForm is closed. Any other modeless form only leaves
                // Mode1, and no new form opens in either case.
                if (spreadView.FindModelessForm(null) is FunctionArgumentsForm openForm)
                {
                    openForm.Close();
                    return null;
                }
                spread.ExitViewMode(ViewMode.Mode1);
                return null;
            }
            SheetView sheet = spread.ActiveSheet;
            // Returns null when there is no active sheet or when IsCalculationSuspended is false.
            if (sheet == null || !sheet.IsCalculationSuspended)
            {
                return null;
            }
            int row = sheet.activeRow;
            int column = sheet.activeColumn;
            string text;
            string textAfter = string.Empty;
            int caret = 0;
            bool parseText = false;
            GrapeCity.CalcEngine.SyntaxHighlightEntry functionEntry = default(GrapeCity.CalcEngine.SyntaxHighlightEntry);
            // In edit mode the editor's text is split at the caret into text and textAfter.
            if (spread.EditMode)
            {
                IFormulaEditor2 formulaEditor = spreadView.ActiveCellEditor;
                if (formulaEditor != null)
                {
                    functionEntry = formulaEditor.SyntaxEntry;
                    int selectionStart = formulaEditor.SelectionStart;
                    string text2 = formulaEditor.Text;
                    // With the caret at 0, the whole text counts as before the caret. For example,
                    // "=SUM(A1)" with the caret at 4 gives text "=SUM" and textAfter "(A1)".
                    if (selectionStart > 0)
                    {
                        text = text2.Substring(0, selectionStart);
                        textAfter = text2.Substring(selectionStart, text2.Length - selectionStart);
                    }
                    else
                    {
                        text = text2;
                        textAfter = string.Empty;
                    }

                    if (!string.IsNullOrEmpty(text))
                    {
                        // Text that does not begin with one of FormulaStartChars is not treated as
                        // a formula, and nothing opens. In this branch parseText stays false and
                        // caret stays 0, so the function entry comes from the editor's own
                        // SyntaxEntry.
                        if (Array.IndexOf(FormulaTextBox.FormulaStartChars, text[0]) < 0)
                        {
                            return null;
                        }

                        if (text.StartsWith("="))
                        {
                            text = text.Substring(1);
                        }
                    }
                }
                else
                {
                    Control editingControl = spreadView.EditingControl;
                    string text3 = editingControl.Text;
                    // Editing controls that are not TextBoxBase have no caret position, so the
                    // caret is placed at the end of their text.
                    caret = ((editingControl as System.Windows.Forms.TextBoxBase)?.SelectionStart ?? text3.Length);
                    if (caret > 0)
                    {
                        text = text3.Substring(0, caret);
                        textAfter = text3.Substring(caret, text3.Length - caret);
                    }
                    else
                    {
                        text = text3;
                        textAfter = string.Empty;
                    }

                    if (!string.IsNullOrEmpty(text))
                    {
                        if (FormulaTextBox.IsFormulaText(editingControl, text))
                        {
                            if (text.StartsWith("="))
                            {
                                text = text.Substring(1);
                                // Removing the leading "=" moves every position left by one, so
                                // the caret is lowered to match. For example, "=SUM(" with the
                                // caret at 5 becomes "SUM(" with the caret at 4.
                                if (caret > 0)
                                {
                                    caret--;
                                }
                            }
                        }
                        else
                        {
                            return null;
                        }
                        parseText = true;
                    }
                }
            }
            else if (useCellFormula)
            {
                // Outside edit mode the active cell's formula is used, with the caret at its end
                // so the function around the end is found.
                text = sheet.GetFormula(row, column);
                if (!string.IsNullOrEmpty(text))
                {
                    caret = text.Length;
                    parseText = true;
                }
            }
            else
            {
                text = null;
            }
            GrapeCity.CalcEngine.SyntaxHighlight syntaxHighlight;
            if (parseText)
            {
                FormulaTextBox.HighlightFormulaStatic(text, spread, out syntaxHighlight);
                // The function entry is taken at the caret position of the parsed text. If the
                // parse reports an invalid formula, a message is shown and null is returned before
                // any view mode is entered.
                functionEntry = syntaxHighlight != null ? syntaxHighlight.GetFunctionEntry(caret, row, column, false) : default(GrapeCity.CalcEngine.SyntaxHighlightEntry);
                if (syntaxHighlight != null && !syntaxHighlight.IsValidFormula)
                {
                    MessageBox.Show(SpreadResources.HelpStrings.GetString("RalraNo.InvalidFunction"), spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return null;
                }
            }
            // Cell editing must stop and Mode1 must be entered; if either fails, nothing opens.
            if (!spreadView.StopCellEditing() || !spread.EnterViewMode(ViewMode.Mode1))
            {
                return null;
            }
            FormulaTextBox formulaTextBox = spreadView.FormulaTextBox;
            GrapeCity.CalcEngine.Function selectedFunction = functionEntry.Function;
            GrapeCity.Spreadsheet.Workbook workbook = spread.Workbook;
            int argumentIndex = 0;
            // The function picker path runs when no function surrounds the caret or when the
            // caller supplied one; an existing function at the caret skips to the overload choice
            // below.
            if (selectedFunction == null || function != null)
            {
                if (function == null)
                {
                    InsertFunctionDialog insertFunctionDialog = new InsertFunctionDialog(spread, category);
                    insertFunctionDialog.ShowDialog(spread.FindForm());
                    // Cancelling, or picking an entry of type Name rather than a function, leaves
                    // Mode1 and opens nothing.
                    if (insertFunctionDialog.DialogResult == DialogResult.Cancel || insertFunctionDialog.SelectedEntry.Type == GrapeCity.Spreadsheet.UI.IntelliSenseItems.ItemType.Name)
                    {
                        spread.ExitViewMode(ViewMode.Mode1);
                        return null;
                    }
                    argumentIndex = insertFunctionDialog.ArgumentIndex;
                    // A function the formula engine reports as not attached is looked up again
                    // through the control's CustomFunctionResolver.
                    selectedFunction = workbook.FormulaEngine.GetFunction(insertFunctionDialog.SelectedEntry.Name);
                    if (!selectedFunction.IsAttached)
                    {
                        selectedFunction = spread.CustomFunctionResolver.Resolve(insertFunctionDialog.SelectedEntry.Name);
                    }
                }
                else
                {
                    selectedFunction = function;
                }
                if (selectedFunction != null)
                {
                    GrapeCity.Spreadsheet.Worksheet worksheet = sheet.Worksheet;
                    // An empty text becomes just "NAME()". Text that parses as a formula gets
                    // "+NAME()" appended, for example "A1" with SUM gives "A1+SUM()". Other text
                    // has "NAME()" appended directly.
                    if (string.IsNullOrEmpty(text))
                    {
                        text = selectedFunction.Name + "()";
                    }
                    else if (worksheet.ParseFormula(text, 0, 0, null, false) != null)
                    {
                        text = text + "+" + selectedFunction.Name + "()";
                    }
                    else
                    {
                        text = text + selectedFunction.Name + "()";
                    }

                    if (formulaTextBox != null)
                    {
                        // The formula box text is rebuilt with the leading "=" and the original
                        // textAfter, and its caret is placed at index 2.
                        formulaTextBox.Text = "=" + text + textAfter;
                        formulaTextBox.SelectionStart = 2;
                        formulaTextBox.Select(2, 0);
                    }
                }
                FormulaTextBox.HighlightFormulaStatic(text, spread, out syntaxHighlight);
                if (syntaxHighlight != null)
                {
                    // The built text is parsed again and the function entry is read at its end. If
                    // no function is found there, Mode1 is left and null is returned.
                    functionEntry = syntaxHighlight.GetFunctionEntry(text.Length, row, column, false);
                    if (functionEntry.Function == null)
                    {
                        spread.ExitViewMode(ViewMode.Mode1);
                        return null;
                    }
                }
            }
            else
            {
                // For a function already under the caret, the argument-set picker appears only
                // when the function has more than one overload.
                int overloads = GrapeCity.Spreadsheet.Localization.LanguagePackage.GetOverloads(selectedFunction);
                if (overloads > 1)
                {
                    SelectArgumentsDialog selectArgumentsDialog = new SelectArgumentsDialog(spread, selectedFunction);
                    if (selectArgumentsDialog.ShowDialog(spread.FindForm()) != DialogResult.OK)
                    {
                        spread.ExitViewMode(ViewMode.Mode1);
                        return null;
                    }
                    argumentIndex = selectArgumentsDialog.SelectedArgumentIndex;
                }
            }
            string formula = text + textAfter;
            // The arguments form is shown modeless and returned while Mode1 is still entered; only
            // the failure paths above exit it here.
            FunctionArgumentsForm argumentsForm = new FunctionArgumentsForm(spread, formulaTextBox, functionEntry, formula, argumentIndex);
            argumentsForm.Show(spread.TopLevelControl);
            return argumentsForm;
        }

        public static MoreColors MoreColors(GrapeCity.Spreadsheet.Color color, GrapeCity.Spreadsheet.IWorkbook workbook)
        {
            return new MoreColors(color, workbook);
        }

        public static void PasteName(RalraNo spread)
        {
            GrapeCity.Spreadsheet.Workbook workbook = spread.Workbook;
            // Nothing happens unless the workbook has defined names and the list of pasteable
            // names, without hidden ones, is not null.
            if (((GrapeCity.Spreadsheet.WorkbookBase)workbook).ContainsDefinedName())
            {
                GrapeCity.Spreadsheet.IName[] pastingNameList = GrapeCity.Spreadsheet.UI.UIHelper.GetPastingNameList(workbook.ActiveSheet, GrapeCity.Spreadsheet.FilterOptions.DontShowHidden, true);
                if (pastingNameList != null)
                {
                    // Mode2 is entered only for the length of the modal paste-name dialog and
                    // exited right after it closes.
                    spread.EnterViewMode(ViewMode.Mode2);
                    PasteNameDialog pasteNameDialog = new PasteNameDialog(spread, pastingNameList);
                    pasteNameDialog.ShowDialog(spread.FindForm());
                    spread.ExitViewMode(ViewMode.Mode2);
                }
            }
        }

        public static void FormatControl(RalraNo spread, GrapeCity.Spreadsheet.Drawing.IShape shape)
        {
            // Shapes that are not ControlShape are ignored.
            if (shape is GrapeCity.Spreadsheet.FormControls.ControlShape controlShape)
            {
                FormatControl(spread, controlShape.Control);
            }
        }

        public static void FormatControl(RalraNo spread, GrapeCity.Spreadsheet.FormControls.IFormControl control)
        {
            // The dialog opens on the control's LastFormatCellsTab and is shown modeless, not
            // disposed here.
            FormatControlDialog dialog = new FormatControlDialog(spread);
            dialog.BuildTabs((GrapeCity.Spreadsheet.FormControls.Control)(object)control, spread.LastFormatCellsTab);
            dialog.Show(spread.TopLevelControl);
        }

        public static void DocumentProperties(GrapeCity.Spreadsheet.IWorkbook workbook)
        {
            DocumentPropertiesForm documentPropertiesForm = new DocumentPropertiesForm(workbook);
            // The owner is the form holding the control only when the workbook is a
            // RalraNoWorkbook; otherwise a null owner is passed.
            Form owner = ((workbook as RalraNoWorkbook)?.SpreadControl.FindForm());
            documentPropertiesForm.ShowDialog(owner);
        }

        public static void InsertSheet(RalraNo spread)
        {
            InsertSheetDialog dialog = new InsertSheetDialog();
            dialog.StartPosition = FormStartPosition.Manual;
            Rectangle rectangle = Screen.GetWorkingArea(Control.MousePosition);
            // The dialog is centred on the mouse, then clamped to the working area of the screen
            // under it. For example, with the mouse at x 50, a width of 400 and an area starting
            // at 0, x becomes max(0, 50 - 200) = 0.
            int num = Math.Max(rectangle.Left, Control.MousePosition.X - (int)Math.Round((double)dialog.Width / 2.0, MidpointRounding.AwayFromZero));
            int num2 = Math.Max(rectangle.Top, Control.MousePosition.Y - (int)Math.Round((double)dialog.Height / 2.0, MidpointRounding.AwayFromZero));
            // The clamp to the right and bottom edges comes second, so on a dialog larger than the
            // area it wins over the left and top clamp.
            num = Math.Min(num, rectangle.Right - dialog.Width);
            num2 = Math.Min(num2, rectangle.Bottom - dialog.Height);
            dialog.Location = new Point(num, num2);
            if (dialog.ShowDialog(spread.TopLevelControl) == DialogResult.OK)
            {
                GrapeCity.Spreadsheet.WorksheetType worksheetType = dialog.SelectedWorksheetType;
                // The sheet type picked in the dialog becomes an insert-sheet command, run through
                // the UndoManager so it can be undone.
                GrapeCity.Spreadsheet.Commands.Command command = GrapeCity.Spreadsheet.Commands.SheetActionsCommand.InsertSheet(spread.AsWorkbook(), worksheetType);
                spread.UndoManager.Execute(command);
            }
        }

        internal static Form CreateSelectDataSourceForm(RalraNo spread, FarPoint.Win.Spread.Chart.SpreadChart chart)
        {
            return new FarPoint.Win.Spread.Chart.ChartSelectDataSource(spread, chart);
        }

        internal static Form CreateChartAreaForm(FarPoint.Win.Chart.ChartModel model, FarPoint.Win.Chart.ChartViewType viewType)
        {
            return new FarPoint.Win.Chart.Design.FormatChartArea(model, viewType);
        }

        internal static Form CreateMoveChartForm(RalraNo spread, FarPoint.Win.Spread.Chart.SpreadChart chart)
        {
            return new FarPoint.Win.Spread.Chart.MoveChart(spread, chart);
        }

        /// <summary>
        /// Without a chart argument, exactly one selected drawing object must exist, and it must be
        /// a chart graphic frame; otherwise null is returned. In both cases the chart's
        /// AssociatedObject is cast to SpreadChart, which throws if it has another type.
        /// </summary>
        public static Form MoveChart(RalraNo spread, GrapeCity.Spreadsheet.Charts.IChart chart = null)
        {
            FarPoint.Win.Spread.Chart.SpreadChart spreadChart;
            if (chart == null)
            {
                GrapeCity.Spreadsheet.Worksheet sheet = spread.ActiveSheet.Worksheet;
                GrapeCity.Spreadsheet.Drawing.Shape[] processingDrawingObjects = sheet.Drawing.GetProcessingDrawingObjects();
                if (processingDrawingObjects == null || processingDrawingObjects.Length != 1 || !(processingDrawingObjects[0] is GrapeCity.Spreadsheet.Drawing.GraphicFrame graphicFrame) || graphicFrame.Type != GrapeCity.Spreadsheet.Drawing.ShapeType.Chart)
                {
                    return null;
                }
                spreadChart = (FarPoint.Win.Spread.Chart.SpreadChart)(object)((GrapeCity.Spreadsheet.Charts.ChartObject)(object)graphicFrame.GraphicObject).AssociatedObject;
            }
            else
            {
                spreadChart = (FarPoint.Win.Spread.Chart.SpreadChart)(object)((GrapeCity.Spreadsheet.Charts.ChartObject)(object)chart).AssociatedObject;
            }
            return CreateMoveChartForm(spread, spreadChart);
        }

        public static void MoveOrCopySheets(RalraNo spread)
        {
            // The dialog works on all currently selected sheets of the workbook, not only the
            // active one.
            MoveOrCopyDialog moveOrCopyDialog = new MoveOrCopyDialog(((GrapeCity.Spreadsheet.Workbook)spread.Workbook).SelectedSheets);
            moveOrCopyDialog.ShowDialog(spread.TopLevelControl);
        }

        public static bool UnhideSheets(RalraNo spread)
        {
            // Passes true to UnhideDialog, where ActivateSheet passes false; the result is true
            // only on OK.
            return new UnhideDialog(spread, true).ShowDialog(spread.TopLevelControl) == DialogResult.OK;
        }

        public static Form PageSetup(RalraNo spread, PageSetup.PageSetupTab activeTab = FarPoint.Win.Spread.PageSetup.PageSetupTab.Page)
        {
            // The page setup form is tied to the active sheet index.
            return new PageSetup(spread, spread.ActiveSheetIndex, true, true, activeTab);
        }

        public static void RowHeight(RalraNo spread)
        {
            // A result below 0 means the dialog was cancelled, and nothing changes. Otherwise one
            // extent is built per start and end pair and applied as one undoable resize with the
            // new size.
            int defaultHeight = PromptRowColumnSize(spread, true, out var rows, out var sheets2, out var num2);
            if (defaultHeight >= 0)
            {
                RowHeightChangeExtents[] array = new RowHeightChangeExtents[num2];
                for (int i = 0; i < num2; i++)
                {
                    array[i] = new RowHeightChangeExtents(rows[i], sheets2[i]);
                }
                spread.ActiveView.PerformUndoAction(new FarPoint.Win.Spread.UndoRedo.RowResizeUndoAction(spread.ActiveSheet, array, defaultHeight, false), false);
            }
        }

        public static void ColumnWidth(RalraNo spread)
        {
            // Same flow as RowHeight, but for columns, using ColumnWidthChangeExtents and a column
            // resize undo action.
            int num = PromptRowColumnSize(spread, false, out var columns, out var sheets2, out var num2);
            if (num >= 0)
            {
                ColumnWidthChangeExtents[] array = new ColumnWidthChangeExtents[num2];
                for (int i = 0; i < num2; i++)
                {
                    array[i] = new ColumnWidthChangeExtents(columns[i], sheets2[i]);
                }
                spread.ActiveView.PerformUndoAction(new FarPoint.Win.Spread.UndoRedo.ColumnResizeUndoAction(spread.ActiveSheet, array, num, false), false);
            }
        }

        /// <summary>
        /// Collects the affected row or column spans, prefills the size dialog with their shared
        /// size, and returns the entered size or -1 on cancel. starts and ends hold count pairs of
        /// bounds, which the callers read.
        /// </summary>
        private static int PromptRowColumnSize(RalraNo spread, bool isRow, out int[] starts, out int[] ends, out int count)
        {
            FarPoint.MultilingualResourcesManager multilingualResourcesManager = new FarPoint.MultilingualResourcesManager(typeof(RowHeightDialog));
            SpreadWorksheetAdapter worksheet = spread.ActiveSheet.Worksheet;
            GrapeCity.Spreadsheet.Worksheet sheet = worksheet;
            GrapeCity.Spreadsheet.Reference[] selections = sheet.View.GetSelections(false);
            if (selections.Length != 0)
            {
                // Selections are first narrowed to accessible ranges and then reduced by
                // GetDistinctRange to count start and end pairs along the chosen axis.
                GrapeCity.Spreadsheet.Win.WorksheetExtension.RefineAccessibleReferences(sheet, selections);
                count = GrapeCity.Spreadsheet.SpreadsheetHelper.GetDistinctRange(selections, isRow, out starts, out ends);
            }
            else
            {
                // With no selection, a single span at the active cell's row, or its column when
                // sizing columns, is used.
                int row = (isRow ? sheet.ActiveCell.Row : sheet.ActiveCell.Column);
                starts = new int[1] { row };
                ends = new int[1] { row };
                count = 1;
            }
            int num = spread.ActiveView.ComputeCommonSize(worksheet, isRow, starts, ends, count);
            string text = (isRow ? multilingualResourcesManager.GetString("RowHeight.Title") : multilingualResourcesManager.GetString("ColumnWidth.Title"));
            string promptText = (isRow ? multilingualResourcesManager.GetString("RowHeight.PromptText") : multilingualResourcesManager.GetString("ColumnWidth.PromptText"));
            // A non-negative common size is shown as the starting value; a negative one leaves the
            // input empty.
            RowHeightDialog dialog = new RowHeightDialog(spread, text, promptText, (num >= 0) ? num.ToString() : string.Empty);
            if (dialog.ShowDialog(spread.TopLevelControl) == DialogResult.OK)
            {
                // RowHeight carries the entered value for column widths as well, since both cases
                // share this dialog.
                return dialog.RowHeight;
            }
            return -1;
        }

        public static void DefaultColumnWidth(RalraNo spread)
        {
            System.Resources.ResourceManager resourceManager = new FarPoint.MultilingualResourcesManager(typeof(RowHeightDialog));
            GrapeCity.Spreadsheet.Worksheet sheet = spread.ActiveSheet.Worksheet;
            int defaultWidth = sheet.LayoutManager.DefaultColumnWidth;
            RowHeightDialog dialog = new RowHeightDialog(spread, resourceManager.GetString("DefaultWidth.Title"), resourceManager.GetString("DefaultWidth.PromptText"), defaultWidth.ToString());
            // The command runs only on OK and only when the entered value differs from the current
            // default width.
            if (dialog.ShowDialog(spread.TopLevelControl) == DialogResult.OK && defaultWidth != dialog.RowHeight)
            {
                spread.ActiveView.ExecuteCommand(GrapeCity.Spreadsheet.Commands.RowColumnActionsCommand.ChangeDefaultColumnWidth(sheet, dialog.RowHeight));
            }
        }

        public static void ActivateSheet(RalraNo spread)
        {
            // Passes false where UnhideSheets passes true. If the control is not on a form, the
            // method returns without showing the dialog.
            UnhideDialog unhideDialog = new UnhideDialog(spread, false);
            Form form = spread.FindForm();
            if (form == null)
            {
                return;
            }
            unhideDialog.StartPosition = FormStartPosition.Manual;
            int x = Cursor.Position.X;
            int y = Cursor.Position.Y;
            Size size = unhideDialog.Size;
            Rectangle bounds = Screen.FromControl(spread).Bounds;
            // This is the primary screen's height minus its working-area height, and it is kept
            // off the bottom of the control's screen.
            int num = Screen.PrimaryScreen.Bounds.Height - Screen.PrimaryScreen.WorkingArea.Height;
            // The dialog's bottom is half its height below the cursor, capped at the screen bottom
            // minus that reserved height; the top is then the bottom minus the height, but not
            // above the screen top. For example, with height 300, cursor y 900, bottom 1080 and 40
            // reserved, the bottom is 1040 and the top 740.
            int num2 = (int)Math.Round((double)Math.Min(y + size.Height / 2, bounds.Bottom - num), MidpointRounding.AwayFromZero);
            int num3 = (int)Math.Round((double)Math.Max(num2 - size.Height, bounds.Top), MidpointRounding.AwayFromZero);
            int x2;
            // The horizontal clamping is mirrored for right-to-left layout: it clamps the left
            // edge first and the right edge second, where left-to-right does the reverse.
            if (spread.RightToLeft == RightToLeft.Yes)
            {
                int num4 = (int)Math.Round((double)Math.Max(x - size.Width / 2, bounds.Left), MidpointRounding.AwayFromZero);
                x2 = (int)Math.Round((double)Math.Min(num4 + size.Width, bounds.Right), MidpointRounding.AwayFromZero) - size.Width;
            }
            else
            {
                int num5 = (int)Math.Round((double)Math.Min(x + size.Width / 2, bounds.Right), MidpointRounding.AwayFromZero);
                x2 = (int)Math.Round((double)Math.Max(num5 - size.Width, bounds.Left), MidpointRounding.AwayFromZero);
            }
            unhideDialog.Location = new Point(x2, num3);
            unhideDialog.ShowDialog(form);
        }

        public static Form TableResize(RalraNo spread)
        {
            return new TableResizeForm(spread);
        }

        public static Form GoTo(RalraNo spread)
        {
            System.Resources.ResourceManager resourceManager = SpreadResources.DialogStrings;
            // The go-to prompt is a TextInput with auto-sized labels, a prompt text and a title
            // from the dialog resources.
            FarPoint.Win.Spread.DrawingSpace.TextInput ti = new FarPoint.Win.Spread.DrawingSpace.TextInput(false);
            ti.AutoSize = (ti.TextInputPrompt.AutoSize = true);
            ti.TextInputPrompt.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
            ti.TextInputInputBox.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            ti.Text = resourceManager.GetString("GoTo");
            ti.TextInputPrompt.Text = resourceManager.GetString("GoToPrompt");
            SheetView sheet = spread.ActiveSheet;
            // The input box is prefilled with the active cell's reference only when
            // IsCalculationSuspended is true.
            if (sheet.IsCalculationSuspended)
            {
                GrapeCity.Spreadsheet.Worksheet worksheet = sheet.Worksheet;
                worksheet.View.GetActiveCell(out var row, out var column);
                GrapeCity.Spreadsheet.CellReference cellReference = new GrapeCity.Spreadsheet.CellReference(row, column);
                ti.TextInputInputBox.Text = cellReference.ToString();
            }
            // NumbersOnly is false so that cell references containing letters can be typed.
            ti.NumbersOnly = false;
            return ti;
        }

        public static Form OutlineSetting(RalraNo spread)
        {
            OutlineSettingsForm outlineSettingsForm = new OutlineSettingsForm(spread);
            return outlineSettingsForm;
        }

        public static Form SparklineDateRange(RalraNo spread)
        {
            // Passing no sparkline and no group, with true as the last argument, opens the form
            // for creating sparklines rather than editing existing ones.
            return new SparklineFormulaForm(spread, (ExcelSparkline)null, (ExcelSparklineGroup)null, true);
        }

        public static Form ChangeSparklineVerticalAxisValue(RalraNo spread, bool isMax = false, double? value = 0.0)
        {
            return new SparklineAxisValueForm(spread, isMax, value);
        }

        public static Form EditSparklines(RalraNo spread)
        {
            // Returns null when the active cell's sparkline group is not an ExcelSparklineGroup.
            if (spread.ActiveSheet.ActiveCell.Sparkline.Group is ExcelSparklineGroup group)
            {
                return new SparklineFormulaForm(spread, (ExcelSparkline)null, group, false);
            }
            return null;
        }

        public static Form EditSparklineData(RalraNo spread)
        {
            // Returns null when the active cell's sparkline data is not an ExcelSparkline.
            if (spread.ActiveSheet.ActiveCell.Sparkline.Data is ExcelSparkline sparkline)
            {
                return new SparklineFormulaForm(spread, sparkline, (ExcelSparklineGroup)null, false);
            }
            return null;
        }

        /// <summary>
        /// SheetView gives a new empty menu that takes the control's skin renderer and
        /// right-to-left setting when spread is not null. TabStrip gives the active view's
        /// tab-strip menu and needs a non-null spread. Any other type gives null.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static ContextMenuStrip GetContextMenuStrip(RalraNo spread, ContextMenuType type)
        {
            switch (type)
            {
                case ContextMenuType.SheetView:
                    {
                        FarPoint.Win.Spread.Controls.ContextMenuStripEx contextMenuStripEx = new FarPoint.Win.Spread.Controls.ContextMenuStripEx();
                        if (spread != null)
                        {
                            ToolStripRenderer contextMenuRenderer = spread.ActiveSkin.ContextMenuRenderer;
                            contextMenuStripEx.Renderer = contextMenuRenderer;
                            contextMenuStripEx.RightToLeft = spread.RightToLeft;
                        }

                        return contextMenuStripEx;
                    }
                case ContextMenuType.TabStrip:
                    return spread.ActiveView.CreateTabStripContextMenu();
                default:
                    return null;
            }
        }

        public static void PasteSpecial(RalraNo spread)
        {
            // Paste special is offered only while the workbook set is in Copy mode; in any other
            // cut or copy state nothing happens.
            if (spread.AsWorkbook().WorkbookSet.CutCopyMode == GrapeCity.Spreadsheet.CutCopyMode.Copy)
            {
                PasteSpecialForm dialog = new PasteSpecialForm(spread);
                if (dialog.ShowDialog(spread.TopLevelControl) == DialogResult.OK)
                {
                    GrapeCity.Spreadsheet.Commands.ClipboardPasteCommand pasteCommand;
                    // A linked paste ignores the paste type, operation, skip-blanks and transpose
                    // choices; otherwise all four go into the paste command. Either way the
                    // command runs through the UndoManager.
                    if (dialog.PasteLinked)
                    {
                        pasteCommand = GrapeCity.Spreadsheet.Commands.ClipboardPasteCommand.PasteLink(spread.AsWorkbook().ActiveSheet);
                    }
                    else
                    {
                        pasteCommand = GrapeCity.Spreadsheet.Commands.ClipboardPasteCommand.PasteSpecial(spread.AsWorkbook().ActiveSheet, dialog.SelectedPasteType, dialog.SelectedPasteOperation, dialog.SkipBlanks, dialog.Transpose);
                    }

                    spread.UndoManager.Execute(pasteCommand);
                }
            }
        }

        public static Form PivotTableFields(RalraNo spread, GrapeCity.Spreadsheet.PivotTables.IPivotTable pvTable)
        {
            // These pivot forms are returned unshown, with the table or field passed straight to
            // their constructors.
            return new PivotTableFieldsForm(spread, pvTable);
        }

        public static Form PivotTableOptions(RalraNo spread, GrapeCity.Spreadsheet.PivotTables.IPivotTable pivotTable)
        {
            return new PivotTableOptionsForm(spread, pivotTable);
        }

        public static Form PivotFieldSettings(RalraNo spread, GrapeCity.Spreadsheet.PivotTables.IPivotField field)
        {
            return new PivotFieldSettingsForm(spread, field);
        }
    }
}
