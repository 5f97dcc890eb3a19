/*
 * Acts as the factory and launcher for the spreadsheet control's built-in dialogs. Most public
 * methods build a form from the control, sheet or object passed in and return it unshown, so the
 * caller decides how to display it. A second group shows the dialog itself, modally or modeless,
 * and applies the result, often as an undoable action or command through the control's undo
 * manager. Many methods first inspect the active sheet's selection or active cell, and return null
 * or show a warning box instead of a dialog when the selection does not fit. The insert-function
 * flow starts a Stage1 edit before any dialog opens, and every later null return ends that edit
 * first.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.PivotTables;
using System.Drawing;
using GrapeCity.CalcEngine;
using System.ComponentModel;
using FarPoint.Excel;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread.UndoRedo;
using UndoAction = FarPoint.Win.Spread.UndoRedo.UndoAction;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.Controls;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Table;
using System.Resources;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.FormControls;
using GrapeCity.Spreadsheet.API.PivotTables;
using GrapeCity.Spreadsheet.UI;
using static GrapeCity.Spreadsheet.UI.IntelliSenseItems;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Data;

namespace FarPoint.Win.Spread.Dialogs
{
    /// <summary>
    /// Class that creates built in dialogs.  
    /// </summary>
    public static class BuiltInDialogs
    {
        /// <summary>
        /// Opens the Cell Type dialog for the specified cell type in the specified Spread display.
        /// </summary>
        /// <param name="spread">The <see cref="RalraNo"/> ultimate object containing the Cell Types dialog.</param>
        /// <param name="cellType">The cell type that the dialog will use.</param>
        /// <example>
        /// The following code example uses the CellTypes Method on the designated RalraNo1_Sheet1. In this example, the CellTypes 
        /// Method displays an integer cell type.
        /// Visual Basic
        /// Dim fl As IntegerCellType = <span class="keyword">New</span> IntegerCellType
        /// Return BuiltInDialogs.CellTypes(RalraNo1, fl)  
        /// 
        /// C#
        /// IntegerCellType fl = new IntegerCellType();
        /// return BuiltInDialogs.CellTypes(RalraNo1, fl);  
        /// </example>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId="1")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId="0")]
        public static Form CellTypes(RalraNo spread, FarPoint.Win.Spread.CellType.ICellType cellType)
        {
            // Only builds the cell type editor; it is not shown here, so the caller chooses modal
            // or modeless display and owns the returned form.
            return new CellTypeEditorForm(spread, cellType);
        }

        /// <summary>
        /// Opens the <see cref="RalraNo"/> Fill Effect dialog.
        /// </summary>
        /// <param name="workbook">The workbook that FillEffect dialog.</param>
        /// <param name="brush">Brush formatting.</param>
        /// <param name="defaultBackgroundFillPatternColor">The default pattern background color.</param>
        /// <param name="defaultBackgroundFillColor">The default foreground color.</param>
        /// <param name="isFill">Indicates to apply formatting to fill style or border style.</param>              
        public static Form FillEffects(IWorkbook workbook, GrapeCity.Drawing.Brush brush, GrapeCity.Spreadsheet.Color defaultBackgroundFillPatternColor
            , GrapeCity.Spreadsheet.Color defaultBackgroundFillColor, bool isFill = true)
        {
            // isFill is forwarded unchanged, so the choice between fill and border formatting is
            // made inside FillEffectForm; the form is returned unshown.
            return new FillEffectForm(workbook, brush, defaultBackgroundFillPatternColor, defaultBackgroundFillColor, isFill);
        }

        /// <summary>
        /// Opens the <see cref="RalraNo"/> GroupFooter dialog.
        /// </summary>        
        /// <param name="sheet">The sheet that contains the rows add to group for calculate group footer values.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId="0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static Form GroupFooterEditor(SheetView sheet)
        {
            // Builds the group footer editor bound to the given sheet and returns it without
            // showing it.
            return new DefaultGroupFooterEditorForm(sheet);
        }

        /// <summary>
        /// Opens the <see cref="RalraNo"/> ScrollBarButtons dialog.
        /// </summary>        
        /// <param name="buttons">The ScrollBarButtons that user edit.</param> 
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static Form ScrollBarButtonsEditor(FpScrollBarButtonCollection buttons)
        {
            // Builds the editor for the given scroll bar button collection and returns it unshown.
            return new ScrollBarButtonsEditorForm(buttons);
        }

        /// <summary>
        /// Builds a Format Cells form seeded with the given style and gradient objects, aimed at
        /// the active sheet of the control's workbook. FormatRichTextEditor calls it with empty
        /// StyleFormat and GradientFillEffect objects and then narrows the tabs itself.
        /// </summary>
        internal static FormatCells CreateFormatCellsForm(RalraNo spread, StyleFormat styleFormat, GradientFillEffect gradientFillEffect, FormatCells.FormatCellsTab tabToActivate, bool removeFillTab = false)
        {
            return new FormatCells(styleFormat, gradientFillEffect, spread.AsWorkbook().ActiveSheet, tabToActivate, removeFillTab);
        }

        /// <summary>
        /// Opens the Spread Sorting dialog.
        /// </summary>
        /// <param name="spread"></param>
        public static void SortingForm(RalraNo spread)
        {
            // Only the first selection range is used; any further areas of a multi-area selection
            // are ignored.
            SheetView sheet = spread.ActiveSheet;
            FarPoint.Win.Spread.Model.CellRange selection = sheet.GetSelection(0);
            // A Row or Column of -1 is treated further down as covering every row or every column
            // of the sheet.
            int row = selection.Row, column = selection.Column, rowCount = selection.RowCount, columnCount = selection.ColumnCount;
            // Pivot detection, table lookup, autofilter and sheet sort state are all read from
            // this worksheet object rather than from the SheetView.
            SpreadWorksheet2 gcSheet = sheet.AsWorksheet() as SpreadWorksheet2;
            // When the active cell lies in a pivot table, the ordinary range sort is never used:
            // this branch either opens a pivot dialog or does nothing, and it ends in a return in
            // every case.
            if (gcSheet.ActiveCell is { PivotCell: { } })
            {
                // Pivot sorting needs a single-cell selection; a 2-by-1 selection, for example,
                // returns without any dialog.
                if (rowCount > 1 || columnCount > 1)
                {
                    // dataset dialog does not support multiple selection.
                    return;
                }
                var pivotTable = gcSheet.ActiveCell.PivotTable;
                var pivotCell = gcSheet.ActiveCell.PivotCell;
                PivotCellType pivotCellType = pivotCell.PivotCellType;
                var pivotField = pivotCell.PivotField;
                // A cell with no pivot field is treated as Hidden, which skips every dialog below
                // and falls through to the return.
                var orientation = pivotField?.Orientation ?? PivotFieldOrientation.Hidden;
                // Only cells of row, column or data fields can open a dialog; cells of any other
                // orientation reach the return with nothing shown.
                if (orientation == PivotFieldOrientation.Row || orientation == PivotFieldOrientation.Column || orientation == PivotFieldOrientation.Data)
                {
                    // The <= comparison uses the enum's underlying values, so every cell type
                    // numbered up to and including PivotField qualifies, plus DataField and
                    // BlankCell.
                    if (pivotCellType <= PivotCellType.PivotField || pivotCellType == PivotCellType.DataField || pivotCellType == PivotCellType.BlankCell)
                    {
                        // Value and blank cells open the pivot cell dialog; any other qualifying
                        // cell type goes through the sort-target lookup to the sort dialog.
                        if (pivotCellType == PivotCellType.Value || pivotCellType == PivotCellType.BlankCell)
                        {
                            // Grand total shouldn't be sorted.
                            if (pivotCellType == PivotCellType.Value)
                            {
                                // With one data field and a grand total shown, the bottom-right
                                // corner of TableRange2 is skipped. For example, if TableRange2
                                // spans rows 3 to 10 and columns 1 to 4, a Value cell at row 10,
                                // column 4 returns with no dialog.
                                if (pivotTable.DataFields.Count == 1 && (pivotTable.RowGrand || pivotTable.ColumnGrand))
                                {
                                    var cellRange = pivotCell.Range;
                                    var dataRange = pivotTable.TableRange2;
                                    if (cellRange.Row == dataRange.Row2 && cellRange.Column == dataRange.Column2)
                                    {
                                        return;
                                    }
                                }
                            }


                            // Blank cells and all other Value cells get the pivot cell dialog for
                            // the active cell.
                            PivotFieldMenu.ShowPivotCellDialog(spread, pivotTable, pivotCell);
                        }
                        else
                        {
                            // The sort orientation is Rows when the table has at least one row
                            // field and Columns otherwise. The sortType and isLabelRange outputs
                            // are not used afterwards.
                            if (PivotSelectionHelper.TryGetSortTarget(pivotTable, pivotCell, pivotTable.RowFields.Count > 0 ? SortOrientation.Rows : SortOrientation.Columns, out var colIdx, out var rowIdx, out var sortType, out var isLabelRange))
                            {
                                // A negative column index from the lookup selects the data pivot
                                // field instead of an indexed field. When TryGetSortTarget fails,
                                // no dialog opens.
                                PivotFieldMenu.ShowSortDialog(spread, pivotTable, colIdx < 0 ? pivotTable.DataPivotField : pivotTable.PivotFields[colIdx], true);
                            }
                        }
                    }
                }
                return;
            }
            GrapeCity.Spreadsheet.Table tbl = null;
            // The table lookup uses the selection's starting row and column as they are, before
            // the -1 values are widened below. A table found here takes priority over the
            // autofilter and the sheet sort.
            tbl = gcSheet.Tables.Find(row, column);
            // Sort Dialog should sort AutoFilter.
            ISort sort = null;
            // A row of -1 is widened to all rows. For example, a whole-column selection on a sheet
            // of 1000 rows becomes rows 0 to 999.
            if (row == -1)
            {
                row = 0;
                rowCount = gcSheet.RowCount;
            }
            // A column of -1 is widened the same way, to columns 0 through ColumnCount - 1.
            if (column == -1)
            {
                column = 0;
                columnCount = gcSheet.ColumnCount;
            }

            // Reference takes inclusive end indices: row 2 with a rowCount of 5 ends at 2 + 5 - 1
            // = 6.
            Reference reference = new Reference(row, column, row + rowCount - 1, column + columnCount - 1);
            if (tbl != null)
                sort = tbl.Sort;
            else
            {
                // Without a table, the autofilter's sort is reused only when the filter range
                // overlaps the selection.
                AutoFilter autoFilter = gcSheet.AutoFilter;
                if (autoFilter != null)
                {
                    bool overlapped = reference.IsOverlapped(autoFilter.Range.Row, autoFilter.Range.Column, autoFilter.Range.Row2, autoFilter.Range.Column2);
                    if (overlapped)
                        sort = autoFilter.Sort;
                }
            }
            // Next the sheet's own sort is tried, but only when sorting is available and the sort
            // already has levels or a header flagged Yes, and again only when its range overlaps
            // the selection.
            if (sort == null && gcSheet.IsSortAvailable())
            {
                if (gcSheet.Sort.Count != 0 || gcSheet.Sort.Header == YesNoGuess.Yes)
                {
                    Reference sortRange = gcSheet.Sort.Range;
                    bool overlapped = reference.IsOverlapped(sortRange.Row, sortRange.Column, sortRange.Row2, sortRange.Column2);
                    if (overlapped)
                        sort = gcSheet.Sort;
                }
            }
            // When no existing sort applies, a new one is made through the workbook set's factory
            // and bound to the selection. The cast requires the factory to be the Win
            // implementation.
            if (sort == null)
            {
                sort = ((GrapeCity.Spreadsheet.Win.Factory)gcSheet.OwnerWorkbookSet.Factory).GetSort((GrapeCity.Spreadsheet.Worksheet)gcSheet);
                sort.SetRange(reference);
            }
            // The dialog is not shown when the resolved sort range is empty.
            if (((GrapeCity.Spreadsheet.Sort)sort).Range.IsEmpty())
                return;

            SortingForm sortingForm = new SortingForm(sort, true);
            if (sortingForm.ShowDialog() == DialogResult.OK)
            {
                // The sort is applied through the undo manager only after OK. A null action means
                // there is nothing to record.
                // The dialog's levels are keyed by sheet column; they are put on a sort of the
                // range, table or filter the dialog sorted.
                GrapeCity.Spreadsheet.Sort chosen = new GrapeCity.Spreadsheet.Sort(gcSheet, ((GrapeCity.Spreadsheet.Sort)sort).GetSortOwner()) { Range = ((GrapeCity.Spreadsheet.Sort)sort).GetSortOwner() is AutoFilter filter && filter.Range.Row == -1 ? new Reference(-1, filter.Sort.Range.Column, -1, filter.Sort.Range.Column2) : ((GrapeCity.Spreadsheet.Sort)sort).Range };
                // The new sort keeps the resolved sort's owner. If that owner is an autofilter
                // whose range row is -1, the range keeps row -1 and takes its columns from the
                // filter's sort range; otherwise the resolved sort's range is used. CopySort then
                // fills it from the dialog.
                SortApplier.CopySort(chosen, sortingForm.Sort, true);
                // Performing the action through the control's undo manager makes the whole sort
                // undoable as one step.
                Action action = UndoAction.CreateSortAction(spread, chosen);
                if (action != null)
                    sheet.RalraNo.UndoManager.Perform(action);
            }
        }

        /// <summary>
        /// Opens the Spread <see cref="FormatCells"/> dialog.
        /// </summary>   
        /// <param name="cells">The range to format.</param>
        /// <param name="activeTab">Specifies which tab is active.</param>
        public static FormatCells FormatCells(IRange cells, FormatCells.FormatCellsTab activeTab = FarPoint.Win.Spread.FormatCells.FormatCellsTab.Number)
        {
            // The Number tab is active unless another tab is requested; the form is returned
            // unshown.
            return new FormatCells(cells, activeTab);
        }

        /// <summary>
        /// Opens the PivotValueFieldSettings dialog box.
        /// <param name="spread">The RalraNo object.</param>
        /// </summary>
        /// <param name="field">The specified PivotTable field.</param>
        /// <param name="activeFirstTab">Whether to activate first tab.</param>
        public static Form PivotValueFieldSettings(RalraNo spread, IPivotField field, bool activeFirstTab = true)
        { 
            // activeFirstTab is forwarded; the form is built but not shown.
            return new PivotValueFieldSettingsForm(spread, field, activeFirstTab);
        }

        internal static Form CreatePivotItemCalculationForm(RalraNo spread, IPivotField pivotField, IPivotItem pivotItem, PivotFieldCalculation pivotFiledCalculation)
        {
            // Builds the Show Values As form for one pivot field, item and calculation, unshown.
            return new ShowValuesAsForm(spread, pivotField, pivotItem, pivotFiledCalculation);
        }

        /// <summary>
        /// Opens the FormatComment dialog box.
        /// </summary>
        /// <param name="comment">FormatComment Dialog object.</param>
        /// <param name="tab">The tab which will be activated.</param>
        public static FormatCells FormatComment(IComment comment, FormatCells.FormatCellsTab? tab)
        {
            // Delegates with readOnly set to false. A null tab falls back to the control's
            // LastFormatCellsTab.
            return CreateCommentFormatCells(comment, false, tab);
        }

        internal static FormatCells CreateCommentFormatCells(IComment comment, bool readOnly, FormatCells.FormatCellsTab? tab)
        {
            // Both casts require the comment's shape to be a CellNote drawn on a SpreadWorksheet2;
            // any other type throws InvalidCastException.
            var shape = (GrapeCity.Spreadsheet.Drawing.CellNote)comment.Shape;
            var sheet = (SpreadWorksheet2)shape.WorksheetDrawing.Worksheet;
            // The tab argument wins when given; otherwise the LastFormatCellsTab stored on the
            // sheet's control is used.
            return new FormatCells(sheet, shape, readOnly, tab ?? sheet.WorkbookImpl.spreadControl.LastFormatCellsTab);
        }

        /// <summary>
        /// Opens the comment Format Cells dialog which contains only one tab (Font).
        /// <param name="richTextEditor">The RichTextEditor class.</param>
        /// </summary>
        public static void FormatComment(FarPoint.Win.Spread.CellType.IRichTextEditor richTextEditor)
        {
            // Passes cellOrCommentAction false and isComment true, which gives the dialog the
            // comment title and leaves the Fill-tab removal flag off.
            FormatRichTextEditor(richTextEditor, false, true);
        }

        /// <summary>
        /// Opens the Format Cells dialog which contains only one tab (Font).
        /// </summary>
        /// <param name="richTextEditor">The RichTextEditor class.</param>
        public static void FormatCells(FarPoint.Win.Spread.CellType.IRichTextEditor richTextEditor)
        {
            // Uses the defaults, cellOrCommentAction true and isComment false, so neither the
            // comment title nor the Fill-tab removal applies.
            FormatRichTextEditor(richTextEditor);
        }

        /// <summary>
        /// Opens a Font-only Format Cells dialog for rich text selected in a cell editor or
        /// comment. Returns without a dialog when no RalraNo can be found among the control's
        /// parents.
        /// </summary>
        internal static void FormatRichTextEditor(FarPoint.Win.Spread.CellType.IRichTextEditor richTextEditor, bool cellOrCommentAction = true, bool isComment = false)
        {
            // A CellEditorTextBox exposes its control directly; for any other editor the control
            // is looked up among the editor's parents.
            var textBoxEx = richTextEditor as CellEditorTextBox;
            var spread = textBoxEx?.Spread;
            if (spread == null)
            {
                // Editors that are not CellEditorTextBox are found by walking up Control.Parent to
                // the hosting RalraNo. The cast assumes the editor is a Control.
                var parent = ((System.Windows.Forms.Control)richTextEditor).Parent;
                while (parent != null && !(parent is RalraNo))
                {
                    parent = parent.Parent;
                }
                if (parent == null)
                    return;
                // The loop stopped on a RalraNo, so this cast cannot fail.
                spread = (RalraNo) parent;
            }
            // While the dialog is open, a RichTextBoxEx has SuppressFormatting set, and it is
            // cleared again after the dialog is disposed.
            var rtsBox = richTextEditor as Controls.RichTextBoxEx;
            if (rtsBox != null)
                rtsBox.SuppressFormatting = true;

            // removeFillTab is true only when cellOrCommentAction and isComment are both false.
            var formatCells = BuiltInDialogs.CreateFormatCellsForm(spread, new StyleFormat(), new GradientFillEffect(), FarPoint.Win.Spread.FormatCells.FormatCellsTab.Font, !cellOrCommentAction && !isComment);
            // Range-format mode is set, then every tab is removed and only Font is added back, so
            // the dialog shows a single Font page.
            formatCells.IsRangeFormat = true;
            formatCells.ClearTabs();
            formatCells.AddTab(FarPoint.Win.Spread.FormatCells.FormatCellsTab.Font);
            // Only the comment variant (cellOrCommentAction false, isComment true) replaces the
            // title, using the FormatCommentTitle resource of FormatCells.
            if (!cellOrCommentAction && isComment)
            {
                var resManager = new ComponentResourceManager(typeof(FormatCells));
                formatCells.Text = resManager.GetString("FormatCommentTitle");
            }
            // Vertical effects are offered only when the editor is a cell editor text box.
            if (textBoxEx != null)
            {
                formatCells.FontEditor.ShowVerticalEffects = true;
            }
            // The dialog centres over its parent.
            formatCells.StartPosition = FormStartPosition.CenterParent;

            var worksheet = spread.ActiveSheet.Worksheet;
            var workbook = worksheet.Workbook;
            // The font of the editor's current selection is compared with the workbook's Normal
            // style font, after Set is called on it with FontAttributes.All.
            var selectedFont = richTextEditor.SelectionFont;
            var normalStyle = workbook.Styles.NormalStyle;
            var normalFont = normalStyle.Font;
            selectedFont.Set(FontAttributes.All);
            // When the selection's font matches the Normal font, the font editor is seeded with
            // the Normal font and told so through the third argument; otherwise the selection's
            // font is used.
            bool acceptFontAsNormalStyle = workbook.Styles.IsSameAsNormalFont(ref selectedFont);


            formatCells.SetFontEditor(worksheet, acceptFontAsNormalStyle ? normalFont : selectedFont, acceptFontAsNormalStyle);
            if (formatCells.ShowDialog() == DialogResult.OK)
            {
                // Only OK writes the chosen font back to the editor's selection; the form is
                // disposed on either result.
                richTextEditor.SelectionFont = formatCells.StyleFormat.Font;
            }
            formatCells.Dispose();
            if (rtsBox != null)
                rtsBox.SuppressFormatting = false;
        }

        /// <summary>
        /// Opens the Text To Columns dialog.
        /// </summary>
        /// <param name="spread"></param>
        /// <returns></returns>
        public static Form TextToColumns(RalraNo spread)
        {
            // The checks run in this order: no selection, several selections, an empty accessible
            // range, more than one column, then no data in the column. The first one that fails
            // sets the warning text.
            var selections = spread.ActiveSheet.Worksheet.View.GetSelections(false);
            string errorMessage = null;
            if (selections.Length == 0)
            {
                // No selection at all is reported with GoalSeekForm's ReferenceInvalid message.
                ResourceManager manager = new FarPoint.MultilingualResourcesManager(typeof(GoalSeekForm));
                errorMessage = manager.GetString("ReferenceInvalid");
            }
            else if (selections.Length > 1)
            {
                errorMessage = SpreadResources.ResourceStrings2.GetString("RalraNo.MultiSelectionWarningMessage");
            }
            else
            {
                Reference selection = new Reference(selections[0].Row, selections[0].Column, selections[0].Row2, selections[0].Column2);
                // The reference is trimmed to the sheet's accessible range first; an empty result
                // is reported as an invalid reference.
                spread.ActiveSheet.Worksheet.RefineAccessibleRangeReference(ref selection);
                if (selection.IsEmpty())
                {
                    ResourceManager manager = new FarPoint.MultilingualResourcesManager(typeof(GoalSeekForm));
                    errorMessage = manager.GetString("ReferenceInvalid");
                }
                else if (selection.ColumnCount > 1)
                {
                    ResourceManager manager = new FarPoint.MultilingualResourcesManager(typeof(WizardBaseDialog));
                    errorMessage = manager.GetString("TextToColumn.NotSupportMultiColumn");
                }
                else
                {
                    // The search starts from the row just above the selection, and the value it
                    // returns is used as a row index. If that row is not inside the selection,
                    // NoData is reported. For example, with rows 4 to 9 selected and row 12
                    // returned, the warning is shown.
                    int dataColumn = spread.ActiveSheet.FindNextNonEmptyRowInColumn(selections[0].Column, selection.Row - 1);
                    if (!selection.Contains(dataColumn, selections[0].Column))
                    {
                        ResourceManager manager = new FarPoint.MultilingualResourcesManager(typeof(WizardBaseDialog));
                        errorMessage = manager.GetString("TextToColumn.NoData");
                    }
                }
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                // Any failure shows a warning box with the control's MessageBoxCaption, and the
                // caller gets null instead of a form.
                MessageBox.Show(errorMessage, spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
            // The form gets the first selection as returned by the view, not the trimmed
            // reference.
            return new TextToColumnsForm(spread, spread.ActiveSheet, selections[0], null);
        }

        /// <summary>
        /// Returns a <see cref="ForecastDialog"/>.
        /// </summary>
        /// <param name="spread"></param>
        /// <returns></returns>
        public static Form ForecastSheet(RalraNo spread)
        {
            // The worksheet view's current selections are passed as they are; nothing is checked
            // in this method.
            return new ForecastDialog(spread, spread.ActiveSheet.Worksheet.View.GetSelections(false));
        }

        /// <summary>
        /// Returns a <see cref="GoalSeekForm"/>.
        /// </summary>
        /// <param name="spread"></param>
        /// <returns></returns>
        public static Form GoalSeek(RalraNo spread)
        {
            // Builds the goal seek form for the control, unshown.
            return new GoalSeekForm(spread);
        }

        /// <summary>
        /// Returns a <see cref="DataTableForm"/>.
        /// </summary>
        /// <param name="spread"></param>
        /// <returns></returns>
        public static Form DataTable(RalraNo spread)
        {
            // Builds the data table form for the control, unshown.
            return new DataTableForm(spread);
        }

        /// <summary>
        /// Returns a <see cref="PivotTableCreationForm"/>.
        /// </summary>
        /// <param name="spread"></param>
        /// <returns></returns>
        public static Form CreatePivotTable(RalraNo spread)
        {
            // Unlike most factories in this class, this one shows the form modeless, owned by the
            // control's top-level control, before returning it.
            PivotTableCreationForm dialog = new PivotTableCreationForm(spread);
            dialog.Show(spread.TopLevelControl);
            return dialog;
        }

        internal static System.Windows.Forms.Form ShowPivotTable(RalraNo spread)
        {
            // Shown modeless under the control's top-level control and returned so the caller can
            // track it.
            MovePivotTableForm form = new MovePivotTableForm(spread);
            form.Show(spread.TopLevelControl);
            return form;
        }

        /// <summary>
        /// Returns a <see cref="TableCreatorForm"/>.
        /// </summary>
        /// <param name="spread"></param>
        /// <param name="tableStyleName"></param>
        /// <param name="clearFormatting"></param>
        /// <returns></returns>
        public static Form CreateTable(RalraNo spread, string tableStyleName = null, bool clearFormatting = false)
        {
            // A null tableStyleName and a false clearFormatting are forwarded as they are. The
            // form is shown modeless before it is returned.
            TableCreatorForm form = new TableCreatorForm(spread, tableStyleName, clearFormatting);
            form.Show(spread.TopLevelControl);
            return form;
        }

        /// <summary>
        /// Opens a <see cref="ProtectSheetDialog"/>.
        /// </summary>
        /// <param name="spread"></param>
        /// <returns></returns>
        public static bool ProtectSheet(RalraNo spread)
        {
            ProtectSheetDialog dlg = new ProtectSheetDialog(spread);
            // Returns true only when the modal dialog closes with OK; any other result gives
            // false.
            return dlg.ShowDialog(spread.TopLevelControl) == DialogResult.OK;
        }

        /// <summary>
        /// Opens a <see cref="ProtectSheetDialog2"/>.
        /// </summary>
        /// <param name="spread"></param>
        /// <returns></returns>
        public static bool ProtectWorkbook(RalraNo spread)
        {
            ProtectSheetDialog2 dlg = new ProtectSheetDialog2(spread);
            // The workbook variant follows the same rule: true only on OK.
            return dlg.ShowDialog(spread.TopLevelControl) == DialogResult.OK;
        }

        /// <summary>
        /// Returns a remove duplicates dialog.
        /// </summary>
        /// <param name="spread"></param>
        /// <returns></returns>
        public static Form RemoveDuplicates(RalraNo spread)
        {
            // Null is returned in several cases: more than one selection, fewer than two rows of
            // data, an all-empty area, or a cancelled expansion prompt.
            Worksheet sheet = spread.ActiveSheet.Worksheet;
            Reference[] selections = sheet.View.GetSelections(false);
            if (selections.Length > 1)
                return null; // Can not remove duplicates with multi selection.
            int selectionRow, selectionColumn;
            // The active cell anchors the search for neighbouring non-empty cells, even when a
            // range is selected.
            sheet.View.GetActiveCell(out selectionRow, out selectionColumn);
            Reference selection;
            // With no selection, the active cell alone is the starting reference; otherwise it is
            // the first selection trimmed to the accessible range.
            if (selections.Length == 0)
                selection = new Reference(selectionRow, selectionColumn);
            else
            {
                selection = selections[0];
                sheet.RefineAccessibleRangeReference(ref selection);
            }
            Reference range = selection;
            GrapeCity.Spreadsheet.Table tbl1, tbl2;
            // First pass: the removal range for the selection (flag false) is widened by the block
            // of non-empty cells around the active cell, to check that there is anything to work
            // on.
            SpreadsheetHelper.GetRemoveDuplicatesRange(sheet, ref range, out tbl2, false);
            range.Union(sheet.SelectNeighborNonEmptyCells(selectionRow, selectionColumn, true));
            int startRow = range.Row, endRow = range.Row2;
            // Fewer than two rows, or all cells empty, ends here. A range covering only row 5, for
            // example, gives 5 - 5 = 0, which is less than 1.
            if (endRow - startRow < 1 || sheet.IsEmpty(startRow, range.Column, endRow, range.Column2))
                return null;
            // Second pass: the target itself is resolved from the selection with the flag set to
            // true, and any table it falls in is reported through tbl1.
            SpreadsheetHelper.GetRemoveDuplicatesRange(sheet, ref selection, out tbl1, true);
            startRow = selection.Row;
            if (tbl1 != null)
            {
                // For a table that shows headers, the header row is left out of the row check by
                // starting one row lower.
                if (tbl1.ShowHeaders)
                    startRow++;
            }
            else
            {
                // Outside tables, a single-row selection is replaced by the surrounding block of
                // non-empty cells.
                if (selection.RowCount == 1)
                    selection = sheet.SelectNeighborNonEmptyCells(selectionRow, selectionColumn, true);
                else if (selection.ColumnCount == 1)
                {
                    // A single-column selection inside a wider block of more than one row prompts
                    // the user. Cancel returns null, and choosing to expand unions the block into
                    // the selection.
                    Reference currentSelection = sheet.SelectNeighborNonEmptyCells(selectionRow, selectionColumn, true);
                    if (currentSelection.RowCount > 1 && currentSelection.ColumnCount > selection.ColumnCount)
                    {
                        RemoveDuplicatesOptionsDialog removeDuplicatesCheckDialog = new RemoveDuplicatesOptionsDialog();
                        if (removeDuplicatesCheckDialog.ShowDialog() != DialogResult.OK)
                            return null;
                        if (removeDuplicatesCheckDialog.ExpandSelected)
                            selection.Union(currentSelection);
                    }
                }
                startRow = selection.Row;
            }

            endRow = selection.Row2;
            // Final check on the target. For example, a table with headers resolved to rows 2 to 3
            // gives startRow 3 and endRow 3, so 3 - 3 = 0 and no form is built.
            if (endRow - startRow < 1 || sheet.IsEmpty(startRow, selection.Column, endRow, selection.Column2))
                return null;
            // The form receives the selection, which may have been expanded, and is returned
            // unshown.
            return new RemoveDuplicates(sheet, selection);
        }

        /// <summary>
        /// Returns a <see cref="NameManagerForm"/>.
        /// </summary>
        /// <param name="spread"></param>
        /// <returns></returns>
        public static Form NameManager(RalraNo spread)
        {
            // Builds the name manager form for the control, unshown.
            return new NameManagerForm(spread);
        }

        /// <summary>
        /// Returns a <see cref="HeaderEditForm"/>.
        /// </summary>
        /// <param name="ralraNo"></param>
        /// <returns></returns>
        public static Form FooterEditorForm(RalraNo ralraNo)
        {
            // Footer editing reuses the header editor form with the Footer type.
            return HeaderEditorForm(ralraNo, HeaderEditForm.HeaderEditType.Footer);
        }

        /// <summary>
        /// Returns a <see cref="HeaderEditForm"/>.
        /// </summary>
        /// <param name="ralraNo"></param>
        /// <param name="isRow"></param>
        /// <returns></returns>
        public static Form HeaderEditorForm(RalraNo ralraNo, bool isRow)
        {
            // isRow true edits the row header and false the column header.
            return HeaderEditorForm(ralraNo, isRow ? HeaderEditForm.HeaderEditType.Row : HeaderEditForm.HeaderEditType.Column);
        }

        private static Form HeaderEditorForm(RalraNo spread, HeaderEditForm.HeaderEditType type)
        {
            // Exactly one selected range is required; otherwise a warning box is shown and null is
            // returned.
            if (spread.ActiveSheet.SelectionCount == 1)
            {
                FarPoint.Win.Spread.Model.CellRange r = null;

                // Returns selection range of Active SheetPage
                r = spread.ActiveSheet.GetSelection(0);
                if (r.Row == -1)
                {
                    // The assignment happens inside the condition: RowCount becomes the sheet's
                    // row count first, and Row is set to 0 only when that count is positive. A
                    // 100-row sheet, for example, gives Row 0 and RowCount 100.
                    if ((r.RowCount = spread.ActiveSheet.RowCount) > 0)
                    {
                        r.Row = 0;
                    }
                }
                if (r.Column == -1)
                {
                    // Columns are widened the same way: ColumnCount is assigned inside the test,
                    // and Column becomes 0 only on a non-empty sheet.
                    if ((r.ColumnCount = spread.ActiveSheet.ColumnCount) > 0)
                    {
                        r.Column = 0;
                    }
                }

                // numberScrollBar walks the selected rows or columns of the sheet; indexScrollBar
                // walks the header's own rows or columns, starting at 0.
                HeaderEditForm headerEditorForm = new HeaderEditForm(spread, type);
               
                // Set scroll range of numberScrollBar
                if (type == HeaderEditForm.HeaderEditType.Row)
                {
                    // For example, Row 3 with RowCount 5 gives a range of 3 to 7 starting at 3,
                    // and the index range runs from 0 to one less than the row header's column
                    // count.
                    headerEditorForm.numberScrollBar.Minimum = r.Row;
                    headerEditorForm.numberScrollBar.Maximum = (System.Convert.ToInt32((r.Row + r.RowCount)) - 1);
                    headerEditorForm.numberScrollBar.Value = r.Row;
                    headerEditorForm.indexScrollBar.Minimum = 0;
                    headerEditorForm.indexScrollBar.Maximum = spread.ActiveSheet.RowHeader.Columns.Count - 1;
                    headerEditorForm.indexScrollBar.Value = 0;
                }
                else if (type == HeaderEditForm.HeaderEditType.Column)
                {
                    // Column headers mirror the row case, with the index range running over the
                    // column header's rows.
                    headerEditorForm.numberScrollBar.Minimum = r.Column;
                    headerEditorForm.numberScrollBar.Maximum = (System.Convert.ToInt32((r.Column + r.ColumnCount)) - 1);
                    headerEditorForm.numberScrollBar.Value = r.Column;
                    headerEditorForm.indexScrollBar.Minimum = 0;
                    headerEditorForm.indexScrollBar.Maximum = spread.ActiveSheet.ColumnHeader.Rows.Count - 1;
                    headerEditorForm.indexScrollBar.Value = 0;
                }
                else if (type == HeaderEditForm.HeaderEditType.Footer)
                {
                    // The footer uses the selected columns like the column header, but indexes the
                    // column footer's rows.
                    headerEditorForm.numberScrollBar.Minimum = r.Column;
                    headerEditorForm.numberScrollBar.Maximum = (System.Convert.ToInt32((r.Column + r.ColumnCount)) - 1);
                    headerEditorForm.numberScrollBar.Value = r.Column;
                    headerEditorForm.indexScrollBar.Minimum = 0;
                    headerEditorForm.indexScrollBar.Maximum = spread.ActiveSheet.ColumnFooter.Rows.Count - 1;
                    headerEditorForm.indexScrollBar.Value = 0;
                }
                // The type description provider registered for Cell under
                // CellDescriptionProvider.Instance is removed before the form is handed back.
                TypeDescriptor.RemoveProvider(CellDescriptionProvider.Instance, typeof(Cell));
                return headerEditorForm;
            }
            else
            {
                ResourceManager manager = SpreadResources.ResourceStrings2;
                // The two parts of the message are joined by two carriage returns and shown with
                // the designer error title.
                MessageBox.Show(manager.GetString("err_SingleSelectionA") + "\r\r" + manager.GetString("err_SingleSelectionB"), manager.GetString("DesignerErrorTitle"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return null;
            }
        }

        /// <summary>
        /// Opens the <see cref="EditCustomNameForm"/> dialog box.
        /// </summary>
        /// <param name="spread"></param>
        /// <returns></returns>
        public static Form NewName(RalraNo spread)
        {
            int actRow, actCol;
            // The new-name form is seeded with the active cell's row and column from the worksheet
            // view.
            spread.ActiveSheet.Worksheet.View.GetActiveCell(out actRow, out actCol);
            return new EditCustomNameForm(spread, actRow, actCol);
        }

        /// <summary>
        /// Opens the <see cref="InsertFunctionDialog"/> or <see cref="FunctionArgumentsForm"/> dialog box.
        /// </summary>
        /// <param name="spread"></param>
        /// <param name="insertFunc"></param>
        /// <returns></returns>
        public static Form ToggleInsertFunction(RalraNo spread, Function insertFunc = null)
        {
            // Both public entry points pass focusOnFormulaTextBox as true, so outside edit mode
            // the active cell's formula is read.
            return CreateInsertFunctionForm(spread, true, insertFunc, (FunctionCategory)0xFF);
        }

        /// <summary>
        /// Opens the <see cref="InsertFunctionDialog"/> or <see cref="FunctionArgumentsForm"/> dialog box.
        /// </summary>
        public static Form ToogleInsertFunction(RalraNo spread, FunctionCategory functionCategory)
        {
            // Same flow as ToggleInsertFunction, but with a category chosen by the caller and no
            // preset function.
            return CreateInsertFunctionForm(spread, true, null, functionCategory);
        }

        /// <summary>
        /// Either closes an open FunctionArgumentsForm, or collects the formula being edited, lets
        /// the user pick a function or an overload, and opens a FunctionArgumentsForm modeless. The
        /// returned form leaves the Stage1 edit open; every null return after TryBeginEdit succeeds
        /// calls TryEndEdit first.
        /// </summary>
        internal static Form CreateInsertFunctionForm(RalraNo spread, bool focusOnFormulaTextBox, Function insertFunc, FunctionCategory functionCategory = (FunctionCategory)0xFF)
        {
            SpreadView spreadView = spread.ActiveView;
            // Toggle behaviour: when the modeless form showing is a FunctionArgumentsForm, it is
            // closed and nothing new opens. Any other modeless form falls through to the
            // TryEndEdit at the end, with null returned.
            if (spreadView.IsModelessFormShowing)
            {
                var form = spreadView.FindModelessForm(null) as FunctionArgumentsForm;
                if (form != null)
                {
                    form.Close();
                    return null; // Don't show a new one.
                }
            }
            else
            {
                SheetView sheet = spread.ActiveSheet;
                // Only worksheet sheets are handled; a null or non-worksheet sheet returns null.
                if (sheet == null || !sheet.IsWorksheet)
                    return null;

                int activeRow = sheet.activeRow;
                int activeColumn = sheet.activeColumn;
                string formula = null;
                string followingText = "";
                int cursorPosition = 0;
                bool parseFormula = false;
                SyntaxHighlight highlight;
                SyntaxHighlightEntry entry = new SyntaxHighlightEntry();

                // In edit mode the text is split at the caret. For example, "=A1+B1" with the
                // caret at 4 gives a formula of "=A1+" and following text of "B1". A caret at 0
                // keeps the whole text as the formula.
                if (spread.EditMode)
                {
                    var formulaEditor = spreadView.FormulaEditor;
                    if (formulaEditor != null)
                    {
                        // With the formula editor, the highlight entry comes from the editor
                        // itself, and parseFormula stays false, so the text is not parsed again.
                        entry = formulaEditor.SyntaxHighlight;
                        int cursorPos = formulaEditor.SelectionStart;
                        string text = formulaEditor.Text;

                        if (cursorPos > 0)
                        {
                            formula = text.Substring(0, cursorPos);
                            followingText = text.Substring(cursorPos, text.Length - cursorPos);
                        }
                        else
                        {
                            formula = text;
                            followingText = "";
                        }

                        if (!string.IsNullOrEmpty(formula))
                        {
                            // The first character must be one of FormulaTextBox.formulaStartChars;
                            // any other start means no dialog, and no edit stage has begun yet.
                            if (Array.IndexOf(FormulaTextBox.formulaStartChars, formula[0]) < 0)
                                return null;

                            // The leading '=' is removed so the code below works on the bare
                            // expression; it is put back when the editor text is set after a
                            // function is chosen.
                            if (formula.StartsWith("="))
                                formula = formula.Substring(1);
                        }
                    }
                    else
                    {
                        var editingControl = spreadView.EditingControl;
                        string text = editingControl.Text;
                        // The caret comes from TextBoxBase.SelectionStart, or from the end of the
                        // text when the editing control is not a TextBoxBase.
                        cursorPosition = (editingControl as TextBoxBase)?.SelectionStart ?? text.Length;

                        if (cursorPosition > 0)
                        {
                            formula = text.Substring(0, cursorPosition);
                            followingText = text.Substring(cursorPosition, text.Length - cursorPosition);
                        }
                        else
                        {
                            formula = text;
                            followingText = "";
                        }

                        if (!string.IsNullOrEmpty(formula))
                        {
                            bool textOk = FormulaTextBox.IsFormulaStart(editingControl, formula);
                            if (textOk)
                            {
                                // Removing '=' moves the caret back one place so it still points
                                // at the same character. For example, "=SUM(" with the caret at 5
                                // becomes "SUM(" with the caret at 4.
                                if (formula.StartsWith("="))
                                {
                                    formula = formula.Substring(1);
                                    if (cursorPosition > 0)
                                        cursorPosition--;
                                }
                            }
                            else
                                return null;

                            parseFormula = true;
                        }
                    }
                }
                else if (focusOnFormulaTextBox)
                {
                    // Outside edit mode the active cell's formula is used, with the caret placed
                    // at its end.
                    formula = sheet.GetFormula(activeRow, activeColumn);
                    if (!string.IsNullOrEmpty(formula))
                    {
                        cursorPosition = formula.Length;
                        parseFormula = true;
                    }
                }

                if (parseFormula)
                {
                    // Parsing finds the function entry under the caret. An invalid formula shows a
                    // warning and returns null before any edit stage starts.
                    FormulaTextBox.BuildHighlightedRanges(formula, spread, out highlight);
                    entry = highlight?.GetFunctionEntry(cursorPosition, activeRow, activeColumn, false) ?? new SyntaxHighlightEntry();

                    if (highlight != null && !highlight.IsValidFormula)
                    {
                        MessageBox.Show(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidFunction"), spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return null;
                    }
                }

                // Cell editing must stop and the Stage1 edit must begin before any dialog opens.
                // If StopCellEditing fails, TryBeginEdit is never called.
                if (!spreadView.StopCellEditing() || !spread.TryBeginEdit(Step2.Stage1))
                    return null;

                FormulaTextBox editor = spreadView.FormulaTextBox;
                Function func = entry.Function;
                var workbook = spread.Workbook;
                int overloadIndex = 0;

                // A new function is picked when the caret is not inside a function or when one is
                // passed in; otherwise the function under the caret is edited.
                if (func == null || insertFunc != null)
                {
                    if (insertFunc == null)
                    {
                        var insertFunctionForm = new InsertFunctionDialog(spread, functionCategory);
                        insertFunctionForm.ShowDialog(spread.FindForm());
                        // Cancel, or picking a defined name instead of a function, ends the edit
                        // stage and returns null.
                        if (insertFunctionForm.DialogResult == DialogResult.Cancel || insertFunctionForm.SelectedEntry.Type == ItemType.DefinedName)
                        {
                            spread.TryEndEdit(Step2.Stage1);
                            return null;
                        }

                        overloadIndex = insertFunctionForm.SelectedOverload;
                        func = workbook.FormulaEngine.GetFunction(insertFunctionForm.SelectedEntry.Name);
                        // A function not attached to the formula engine is resolved by the same
                        // name through the control's CalcFunctionResolver.
                        if (!func.IsAttached)
                            func = ((IFunctionResolver)spread.CalcFunctionResolver).Resolve(insertFunctionForm.SelectedEntry.Name);
                    }
                    else
                        func = insertFunc;

                    if (func != null)
                    {
                        // Joining rules: an empty formula becomes "NAME()"; text that parses gets
                        // "+NAME()" appended, so "A1" becomes "A1+SUM()"; text that does not parse
                        // gets the name appended directly.
                        if (string.IsNullOrEmpty(formula))
                            formula = func.Name + "()";
                        else if (sheet.Worksheet.ParseFormula(formula, 0, 0) != null)
                            formula += "+" + func.Name + "()";
                        else
                            formula += func.Name + "()";

                        if (editor != null)
                        {
                            // The editor text is rebuilt with '=' and the text that followed the
                            // caret. Both the SelectionStart assignment and the zero-length Select
                            // put the caret at index 2.
                            editor.Text = "=" + formula + followingText;
                            editor.SelectionStart = 2;
                            editor.Select(2, 0);
                        }
                    }

                    // The rebuilt formula is parsed again to find the entry at its end; no
                    // function there ends the edit stage and returns null. When highlight is null,
                    // the earlier entry is kept.
                    FormulaTextBox.BuildHighlightedRanges(formula, spread, out highlight);
                    if (highlight != null)
                    {
                        entry = highlight.GetFunctionEntry(formula.Length, activeRow, activeColumn, false);
                        if (entry.Function == null)
                        {
                            spread.TryEndEdit(Step2.Stage1);
                            return null;
                        }
                    }
                }
                else
                {
                    // An existing function with more than one overload asks which overload to use,
                    // and Cancel ends the edit stage. With a single overload the index stays 0.
                    int overloadsCount = LanguagePackage.GetOverloads(func);

                    if (overloadsCount > 1)
                    {
                        SelectArgumentsDialog selectArgumentsDlg = new SelectArgumentsDialog(spread, func);

                        if (selectArgumentsDlg.ShowDialog(spread.FindForm()) != DialogResult.OK)
                        {
                            spread.TryEndEdit(Step2.Stage1);
                            return null;
                        }

                        overloadIndex = selectArgumentsDlg.FunctionOverload;
                    }
                }

                // The form receives the whole formula, both before and after the caret, and is
                // shown modeless; the Stage1 edit is not ended here.
                string fullFormula = formula + followingText;
                FunctionArgumentsForm argumentsForm = new FunctionArgumentsForm(spread, editor, entry, fullFormula, overloadIndex);
                argumentsForm.Show(spread.TopLevelControl);
                return argumentsForm;
            }

            // Reached only when a modeless form that is not a FunctionArgumentsForm is showing.
            spread.TryEndEdit(Step2.Stage1);
            return null;
        }

        /// <summary>
        /// Opens the <see cref="MoreColors"/> dialog box.
        /// </summary>
        /// <param name="color">The GrapeCity.Spreadsheet.Color object.</param>
        /// <param name="workbook">The GrapeCity.Spreadsheet.Workbook that contains the colors of the object.</param>
        /// <returns></returns>
        public static MoreColors MoreColors(GrapeCity.Spreadsheet.Color color, IWorkbook workbook)
        {
            // Builds the color picker for the given color and workbook and returns it unshown.
            return new MoreColors(color, workbook);
        }

        /// <summary>
        /// Opens the <see cref="PasteDefinedNameDialog"/> dialog box.
        /// </summary>
        /// <param name="spread"></param>
        public static void PasteName(RalraNo spread)
        {
            Workbook workbook = spread.Workbook;
            // Nothing opens when the workbook has no defined names or when the list of names to
            // paste is null.
            if (workbook.ContainsDefinedName())
            {
                IName[] names = UIHelper.GetPastingNameList(workbook.ActiveSheet, FilterOptions.DefinedNameOnly | FilterOptions.Workbook, true);
                if (names != null)
                {
                    // The modal dialog runs inside a Stage2 edit, which is ended after the dialog
                    // closes whatever its result; the value returned by TryBeginEdit is not
                    // checked.
                    spread.TryBeginEdit(Step2.Stage2);
                    PasteDefinedNameDialog form = new PasteDefinedNameDialog(spread, names);
                    form.ShowDialog(spread.FindForm());
                    spread.TryEndEdit(Step2.Stage2);
                }
            }
        }

        /// <summary>
        /// Only ControlShape shapes lead to the dialog; any other shape is ignored.
        /// </summary>
        public static void FormatControl(RalraNo spread, GrapeCity.Spreadsheet.Drawing.IShape shape)
        {
            if (shape is ControlShape sp)
            {
                FormatControl(spread, sp.Control);
            }
        }

        public static void FormatControl(RalraNo spread, IFormControl control)
        {
            FormatControlDialog formControlDialog = new FormatControlDialog(spread);
            // Tabs are built for the control using the control's LastFormatCellsTab, and the
            // dialog is shown modeless. The cast requires the concrete form-control class.
            formControlDialog.BuildTabs((GrapeCity.Spreadsheet.FormControls.Control)control, spread.LastFormatCellsTab);
            formControlDialog.Show(spread.TopLevelControl);
        }

        /// <summary>
        /// Opens the <see cref="DocumentPropertiesForm"/> dialog box.
        /// </summary>
        /// <param name="workbook"></param>
        public static void DocumentProperties(IWorkbook workbook)
        {
            DocumentPropertiesForm dialog = new DocumentPropertiesForm(workbook);
            // An owner form is found only for a SpreadWorkbookImpl; any other workbook opens the
            // dialog with no owner.
            Form owner = workbook is SpreadWorkbookImpl wb ? wb.spreadControl.FindForm() : null;
            dialog.ShowDialog(owner);
        }

        /// <summary>
        /// Opens the <see cref="InsertSheetDialog"/> dialog box.
        /// </summary>
        /// <param name="spread"></param>
        public static void InsertSheet(RalraNo spread)
        {
            InsertSheetDialog insertSheetForm = new InsertSheetDialog();
            // A Manual start position is needed for the Location computed below to take effect.
            insertSheetForm.StartPosition = FormStartPosition.Manual;

            // place the dialog near the mouse and within visible screen rect.
            Rectangle screenRect = Screen.GetWorkingArea(System.Windows.Forms.Control.MousePosition);
            // The dialog is centred on the mouse, then kept inside the working area of the screen
            // under it. With a working area 1920 wide and a dialog 400 wide, a mouse at x 100
            // gives -100, raised to 0; a mouse at x 1900 gives 1700, lowered to 1520.
            int screenX = Math.Max(screenRect.Left, System.Windows.Forms.Control.MousePosition.X - (int)Math.Round( insertSheetForm.Width / 2d, MidpointRounding.AwayFromZero));
            int screenY = Math.Max(screenRect.Top, System.Windows.Forms.Control.MousePosition.Y - (int)Math.Round(insertSheetForm.Height / 2d, MidpointRounding.AwayFromZero));

            screenX = Math.Min(screenX, screenRect.Right - insertSheetForm.Width);
            screenY = Math.Min(screenY, screenRect.Bottom - insertSheetForm.Height);
            insertSheetForm.Location = new Point(screenX, screenY);

            // On OK the chosen sheet type is inserted through a command run by the undo manager,
            // so the insertion can be undone.
            if (insertSheetForm.ShowDialog(spread.TopLevelControl) == DialogResult.OK)
            {
                WorksheetType type = insertSheetForm.SelectedWorksheetType;
                Command command = SheetActionsCommand.InsertSheet(spread.AsWorkbook(), type);
                spread.UndoManager.Execute(command);
            }
        }

        /// <summary>
        /// Opens the <see cref="ChartSelectDataSource"/> dialog box.
        /// </summary>
        internal static Form CreateChartDataSourceForm(RalraNo spread, SpreadChart chart)
        {
            // Builds the chart data source form for the given chart, unshown.
            return new ChartSelectDataSource(spread, chart);
        }

        /// <summary>
        /// Opens the Format Chart Area dialog box.
        /// </summary>
        internal static Form CreateFormatChartAreaForm(ChartModel chartModel, ChartViewType viewType)
        {
            // Builds the chart area formatting form for the chart model and view type, unshown.
            return new FarPoint.Win.Chart.Design.FormatChartArea(chartModel, viewType);
        }

        /// <summary>
        /// Opens the Move Chart dialog box.
        /// </summary>
        internal static Form CreateMoveChartForm(RalraNo spread, SpreadChart spreadChart)
        {
            // Builds the move chart form, unshown; MoveChart resolves the chart first.
            return new MoveChart(spread, spreadChart);
        }

        public static Form MoveChart(RalraNo spread, IChart chart = null)
        {
            SpreadChart spreadChart;
            // With no chart given, exactly one processing drawing object must exist and it must be
            // a chart frame; otherwise null is returned.
            if (chart == null)
            {
                var sheet = spread.ActiveSheet.Worksheet;
                var shapes = sheet.Drawing.GetProcessingDrawingObjects();
                if (shapes != null && shapes.Length == 1 && shapes[0] is GrapeCity.Spreadsheet.Drawing.GraphicFrame gf &&
                    gf.Type == GrapeCity.Spreadsheet.Drawing.ShapeType.Chart)
                {
                    // The SpreadChart is reached through the ChartObject's AssociatedObject; both
                    // casts require those exact types.
                    spreadChart = (SpreadChart)((ChartObject) gf.GraphicObject).AssociatedObject;
                }
                else
                    return null;
            }
            else
            {
                // A supplied IChart must be a ChartObject whose associated object is a
                // SpreadChart.
                spreadChart = (SpreadChart) ((ChartObject) chart).AssociatedObject;
            }

            return CreateMoveChartForm(spread, spreadChart);
        }

        /// <summary>
        /// Opens the <see cref="MoveOrCopyDialog"/> dialog box.
        /// </summary>
        /// <param name="spread"></param>
        public static void MoveOrCopySheets(RalraNo spread)
        {
            // The dialog works on the workbook's selected sheets; its result is not checked here.
            MoveOrCopyDialog dialog = new MoveOrCopyDialog(spread.Workbook.SelectedSheets);
            dialog.ShowDialog(spread.TopLevelControl);
        }

        /// <summary>
        /// Opens the <see cref="UnhideDialog"/> dialog box.
        /// </summary>
        /// <param name="spread"></param>
        /// <returns></returns>
        public static bool UnhideSheets(RalraNo spread)
        {
            // The second argument is true here and false in ActivateSheet, which shows the same
            // dialog class placed near the mouse.
            UnhideDialog dialog = new UnhideDialog(spread, true);
            return dialog.ShowDialog(spread.TopLevelControl) == DialogResult.OK;
        }

        /// <summary>
        /// Opens the <see cref="PageSetup"/> dialog box.
        /// </summary>
        /// <param name="spread"></param>
        public static Form PageSetup(RalraNo spread, PageSetup.PageSetupTab activeTab = FarPoint.Win.Spread.PageSetup.PageSetupTab.Page)
        {
            // Opens on the active sheet index with the requested tab, Page by default, and returns
            // the form unshown.
            return new PageSetup(spread, spread.ActiveSheetIndex, true, true, activeTab);
        }

        /// <summary>
        /// Opens the <see cref="RowHeightDialog"/> dialog box for the row height.
        /// </summary>
        /// <param name="spread"></param>
        public static void RowHeight(RalraNo spread)
        {
            // A negative result means the dialog was cancelled. Otherwise each position and length
            // pair becomes one extent, and all the extents are resized to the entered height as
            // one undoable action.
            int result = BuiltInDialogs.ShowSizeDialog(spread, true, out var positions, out var lengths, out var count);
            if (result >= 0)
            {
                RowHeightChangeExtents[] extents = new RowHeightChangeExtents[count];
                for (int i = 0; i < count; i++)
                {
                    extents[i] = new RowHeightChangeExtents(positions[i], lengths[i]);
                }
                spread.ActiveView.ExecuteAction(new UndoRedo.RowResizeUndoAction(spread.ActiveSheet, extents, result, false), false);
            }
        }

        /// <summary>
        /// Opens the <see cref="RowHeightDialog"/> dialog box for the column width.
        /// </summary>
        /// <param name="spread"></param>
        public static void ColumnWidth(RalraNo spread)
        {
            // Column variant of RowHeight: the same extents are built for columns and applied
            // through a single undoable resize.
            int result = BuiltInDialogs.ShowSizeDialog(spread, false, out var positions, out var lengths, out var count);
            if (result >= 0)
            {
                ColumnWidthChangeExtents[] extents = new ColumnWidthChangeExtents[count];
                for (int i = 0; i < count; i++)
                {
                    extents[i] = new ColumnWidthChangeExtents(positions[i], lengths[i]);
                }
                spread.ActiveView.ExecuteAction(new UndoRedo.ColumnResizeUndoAction(spread.ActiveSheet, extents, result, false), false);
            }
        }

        /// <summary>
        /// Returns the entered size, or -1 on cancel. storage and storage2 hold parallel arrays of
        /// count entries taken from the distinct runs of the selections.
        /// </summary>
        private static int ShowSizeDialog(RalraNo spread, bool rows, out int[] storage, out int[] storage2, out int count)
        {
            FarPoint.MultilingualResourcesManager resManager = new FarPoint.MultilingualResourcesManager(typeof(RowHeightDialog));
            var sheet = spread.ActiveSheet.Worksheet;
            Reference[] selections = sheet.View.GetSelections(false);
            if (selections.Length != 0)
            {
                // The selections are trimmed to the accessible area before the runs are worked
                // out.
                GrapeCity.Spreadsheet.Win.WorksheetExtension.RefineAccessibleReferences(sheet, selections);
                count = SpreadsheetHelper.GetDistinctRange(selections, rows, out storage, out storage2);
            }
            else
            {
                // current selection
                int index = rows ? sheet.ActiveCell.Row : sheet.ActiveCell.Column;
                storage = new int[] { index };
                storage2 = new int[] { index };
                count = 1;
            }


            // A size shared by the runs fills the text box in advance; a negative measured size
            // leaves the box empty.
            int measuredSize = spread.ActiveView.GetCommonRowOrColumnSize(sheet, rows, storage, storage2, count);
            RowHeightDialog dialog;
            if (rows)
                dialog = new RowHeightDialog(spread, resManager.GetString("RowHeight.Title"), resManager.GetString("RowHeight.PromptText"), measuredSize >= 0 ? measuredSize.ToString() : string.Empty);
            else
                dialog = new RowHeightDialog(spread, resManager.GetString("ColumnWidth.Title"), resManager.GetString("ColumnWidth.PromptText"), measuredSize >= 0 ? measuredSize.ToString() : string.Empty);
            // The dialog class is shared by rows and columns, and its RowHeight property carries
            // the entered value for both.
            if (dialog.ShowDialog(spread.TopLevelControl) == DialogResult.OK)
                return dialog.RowHeight;
            else
                return -1;
        }

        /// <summary>
        /// Opens the dialog set the sheet default column width.
        /// </summary>
        /// <param name="spread"></param>
        public static void DefaultColumnWidth(RalraNo spread)
        {
            FarPoint.MultilingualResourcesManager resManager = new FarPoint.MultilingualResourcesManager(typeof(RowHeightDialog));
            var sheet = spread.ActiveSheet.Worksheet;
            int oldDefaultColumnWidth = sheet.LayoutManager.DefaultColumnWidth;
            RowHeightDialog dialog = new RowHeightDialog(spread, resManager.GetString("DefaultWidth.Title"), resManager.GetString("DefaultWidth.PromptText"), oldDefaultColumnWidth.ToString());
            // The command runs only on OK and only when the width changed, so entering the same
            // width again executes nothing.
            if (dialog.ShowDialog(spread.TopLevelControl) == DialogResult.OK && oldDefaultColumnWidth != dialog.RowHeight)
                spread.ActiveView.ExecuteCommand(RowColumnActionsCommand.ChangeDefaultColumnWidth(sheet, dialog.RowHeight));
        }

        /// <summary>
        /// Opens <see cref="UnhideDialog"/> as a popup dialog box near specified point.
        /// </summary>
        public static void ActivateSheet(RalraNo spread)
        {
            UnhideDialog dialog = new UnhideDialog(spread, false);
            var form = spread.FindForm();
            // Without a parent form, nothing is shown.
            if (form != null)
            {
                dialog.StartPosition = FormStartPosition.Manual;
                var mousePoint = Cursor.Position;
                Size dialogSize = dialog.Size;

                // place the dialog near the mouse and within visible screen rect.
                var screenRect = Screen.FromControl(spread).Bounds;
                // The taskbar height is estimated from the primary screen's bounds minus its
                // working area, and that strip is kept clear at the bottom.
                int taskBarH = Screen.PrimaryScreen.Bounds.Height - Screen.PrimaryScreen.WorkingArea.Height;
                // The dialog's bottom edge is the mouse y plus half its height, capped at the
                // screen bottom minus the taskbar. For example, on a 1080-pixel screen with a
                // 40-pixel taskbar and a 300-pixel dialog, a mouse y of 1000 gives min(1150, 1040)
                // = 1040.
                int wy = (int)Math.Round((double)Math.Min(mousePoint.Y + dialogSize.Height / 2, screenRect.Bottom - taskBarH), MidpointRounding.AwayFromZero);

                // The top is the bottom minus the height, raised to the screen top if needed; the
                // example above gives 740.
                wy = (int)Math.Round((double)Math.Max(wy - dialogSize.Height, screenRect.Top), MidpointRounding.AwayFromZero);

                int wx;

                // Horizontal placement also centres on the mouse. In right-to-left layouts the
                // left edge is clamped first and the right edge second; in left-to-right layouts
                // the order is reversed, which decides which edge wins when space is short.
                if (spread.RightToLeft == RightToLeft.Yes)
                {
                    int tempx = (int)Math.Round((double)Math.Max(mousePoint.X - dialogSize.Width / 2, screenRect.Left), MidpointRounding.AwayFromZero);
                    wx = (int)Math.Round((double)Math.Min(tempx + dialogSize.Width, screenRect.Right), MidpointRounding.AwayFromZero) - dialogSize.Width;
                }
                else
                {
                    int tempx = (int)Math.Round((double)Math.Min(mousePoint.X + dialogSize.Width / 2, screenRect.Right), MidpointRounding.AwayFromZero);
                    wx = (int)Math.Round((double)Math.Max(tempx - dialogSize.Width, screenRect.Left), MidpointRounding.AwayFromZero);
                }

                dialog.Location = new Point(wx, wy);
                dialog.ShowDialog(form);
            }
        }

        /// <summary>
        /// Returns <seealso cref="TableResizeForm"/>.
        /// </summary>
        /// <param name="spread"></param>
        /// <returns></returns>
        public static Form TableResize(RalraNo spread)
        {
            // Builds the table resize form for the control, unshown.
            return new TableResizeForm(spread);
        }

        /// <summary>
        /// Returns <seealso cref="TextInput"/>.
        /// </summary>
        /// <param name="spread"></param>
        /// <returns></returns>
        public static Form GoTo(RalraNo spread)
        {
            ResourceManager resMan = SpreadResources.ResourceStrings2;
            // A general text input dialog is set up as a Go To prompt and returned unshown; this
            // method does not navigate anywhere.
            TextInput dlg = new TextInput(false);
            dlg.AutoSize = dlg.TextInputPrompt.AutoSize = true;
            dlg.TextInputPrompt.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            dlg.TextInputInputBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            dlg.Text = resMan.GetString("GoTo");
            dlg.TextInputPrompt.Text = resMan.GetString("GoToPrompt");
            SheetView sheet = spread.ActiveSheet;
            // On worksheets the input box is filled in advance with the active cell, written as a
            // CellReference string.
            if (sheet.IsWorksheet)
            {
                var wrk = sheet.Worksheet;
                wrk.View.GetActiveCell(out int row, out int col);
                CellReference location = new CellReference(row, col);
                dlg.TextInputInputBox.Text = location.ToString();
            }
            // NumbersOnly is cleared so the box accepts non-numeric text such as cell references.
            dlg.NumbersOnly = false;
            return dlg;
        }

        /// <summary>
        /// Opens the <see cref="OutlineSettingsDialog"/> dialog box.
        /// </summary>
        /// <param name="spread"></param>
        /// <returns></returns>
        public static Form OutlineSetting(RalraNo spread)
        {
            // Builds the outline settings dialog, unshown.
            return new OutlineSettingsDialog(spread);
        }

        /// <summary>
        /// Opens the <see cref="SparklineFormDialog"/> dialog box.
        /// </summary>
        /// <param name="spread"></param>
        /// <returns></returns>
        public static Form SparklineDateRange(RalraNo spread)
        {
            // No sparkline and no group are passed, and the final flag is true, unlike the two
            // edit methods, which pass false.
            return new SparklineFormDialog(spread, null, null, true);
        }

        /// <summary>
        /// Opens the <see cref="SparklineAxisValueDialog"/> dialog box.
        /// </summary>
        /// <param name="spread"></param>
        /// <param name="isMax"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Form ChangeSparklineVerticalAxisValue(RalraNo spread, bool isMax = false, double? value = 0)
        {
            // value defaults to 0; null is also accepted and forwarded.
            return new SparklineAxisValueDialog(spread, isMax, value);
        }

        /// <summary>
        /// Opens the <see cref="SparklineFormDialog"/> dialog box.
        /// </summary>
        /// <param name="spread"></param>
        /// <returns></returns>
        public static Form EditSparklines(RalraNo spread)
        {
            // Only an ExcelSparklineGroup qualifies; any other group type gives null.
            var group = spread.ActiveSheet.ActiveCell.Sparkline.Group as ExcelSparklineGroup;
            if (group != null)
            {
                return new SparklineFormDialog(spread, null, group, false);
            }

            return null;
        }

        /// <summary>
        /// Opens the <see cref="SparklineFormDialog"/> dialog box.
        /// </summary>
        /// <param name="spread"></param>
        /// <returns></returns>
        public static Form EditSparklineData(RalraNo spread)
        {
            // Only ExcelSparkline data qualifies; anything else gives null.
            var data = spread.ActiveSheet.ActiveCell.Sparkline.Data as ExcelSparkline;
            if (data != null)
            {
                return new SparklineFormDialog(spread, data, null, false);
            }

            return null;
        }

        /// <summary>
        /// General returns a new empty strip, styled with the skin's context menu renderer and the
        /// control's RightToLeft when a control is given. TabStrip asks the active view for its
        /// menu and needs a non-null control. Any other type gives null.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId="0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static ContextMenuStrip GetContextMenuStrip(RalraNo spread, ContextMenuType type)
        {
            switch (type)
            {
                case ContextMenuType.General:
                    {
                        ContextMenuStripEx strip = new ContextMenuStripEx();
                        if (spread != null)
                        {
                            var renderer = spread.ActiveSkin.ContextMenuRenderer;
                            strip.Renderer = renderer;
                            strip.RightToLeft = spread.RightToLeft;
                        }
                        return strip;
                    }
                case ContextMenuType.TabStrip:
                    return spread.ActiveView.CreateTabContextMenu();
            }
            return null;
        }

        /// <summary>
        /// Opens the <see cref="PasteSpecialForm"/> dialog box.
        /// </summary>
        /// <param name="spread"></param>
        public static void PasteSpecial(RalraNo spread)
        {
            // Paste Special opens only when the workbook set is in Copy mode; in any other mode
            // nothing opens.
            if (spread.AsWorkbook().WorkbookSet.CutCopyMode == CutCopyMode.Copy)
            {
                var dialog = new PasteSpecialForm(spread);
                if (dialog.ShowDialog(spread.TopLevelControl) == DialogResult.OK)
                {
                    ClipboardPasteCommand cmd;
                    // Paste Link ignores the other options. Otherwise the chosen paste type,
                    // operation, skip-blanks and transpose settings build the command, which the
                    // undo manager executes.
                    if (dialog.PasteLinkClicked)
                        cmd = ClipboardPasteCommand.PasteLink(spread.AsWorkbook().ActiveSheet);
                    else
                        cmd = ClipboardPasteCommand.PasteSpecial(spread.AsWorkbook().ActiveSheet, dialog.SelectedPasteType, dialog.SelectedOperation, dialog.SkipBlanks, dialog.Transpose);

                    spread.UndoManager.Execute(cmd);
                }
            }
        }

        /// <summary>
        /// Opens the <see cref="PivotTableFieldsForm"/> dialog box.
        /// </summary>
        /// <param name="spread"></param>
        /// <param name="pvTable"></param>
        /// <returns></returns>
        public static Form PivotTableFields(RalraNo spread, IPivotTable pvTable)
        {
            // Builds the PivotTable fields form for the given table, unshown.
            return new PivotTableFieldsForm(spread, pvTable);
        }

        /// <summary>
        /// Opens the <see cref="PivotTableOptionsForm"/> dialog box.
        /// </summary>
        /// <param name="spread"></param>
        /// <param name="pivotTable"></param>
        /// <returns></returns>
        public static Form PivotTableOptions(RalraNo spread, IPivotTable pivotTable)
        {
            // Builds the PivotTable options form for the given table, unshown.
            return new PivotTableOptionsForm(spread, pivotTable);
        }

        /// <summary>
        /// Opens the <see cref="PivotFieldSettingsForm"/> dialog box.
        /// </summary>
        /// <param name="spread"></param>
        /// <param name="field"></param>
        /// <returns></returns>
        public static Form PivotFieldSettings(RalraNo spread, IPivotField field)
        {
            // Builds the field settings form for the given pivot field, unshown.
            return new PivotFieldSettingsForm(spread, field);
        }

        /// <summary>
        /// Opens the <see cref="PivotGroupForm"/> dialog box.
        /// </summary>
        /// <param name="spread"></param>
        /// <param name="pivotField"></param>
        /// <returns></returns>
        public static Form PivotGroupField(RalraNo spread, IPivotField pivotField)
        {
            // Builds the grouping form for the given pivot field, unshown.
            return new PivotGroupForm(spread, pivotField);
        }
    }
}
