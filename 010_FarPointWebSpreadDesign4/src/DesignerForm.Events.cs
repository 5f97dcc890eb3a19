/*
 * Handles the designer window's events: edits, selection changes and active-cell changes reported
 * by the embedded web page, property grid edits, the formula bar, saved startup settings, and
 * toolbar and menu clicks. Most shared state lives in the node tree under webBasedDesigner1.Root,
 * read and written through Util and Node, and most actions are sent by name to the CommandManager.
 * After a batch of TargetAvailable changes the code runs "NotifyAllCommands" so the toolbars and
 * menus pick them up. The selection handler fills the property grid and sets the view combo box,
 * and the combo box handler can call back into it. The formula bar works on _formulaTargetCell,
 * which UpdateFormulaEditor(row, col) sets and the apply, cancel and dialog paths read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Web.Spread;

using System.Reflection;
using System.Web.UI.WebControls;

using System.Web.Script.Serialization;
using FarPoint.Web.Spread.Design4.Editor;
using System.Web;
using System.Globalization;

namespace FarPoint.Web.Spread.Design4
{
    /// <summary>
    /// Defines a simple spread UI
    /// </summary>
    public partial class DesignerForm : Form
    {
        #region Private Events Framework

        /// <summary>
        /// Undoes the lockdown done by WindowExternal_ClientEditStart: it re-enables the property
        /// grid and every command in the Cell, Row, Column, SheetView and RalraNo groups, then runs
        /// a single notify so the UI catches up once rather than once per group.
        /// </summary>
        private void WindowExternal_ClientEditStopped(object sender, ClientEditStoppedEventArgs e)
        {
            this.propertyGrid1.Enabled = true;
            Node.ForEachValue<ICommand>(webBasedDesigner1.Root["Commands.Cell"], cmd => cmd.TargetAvailable = true);
            Node.ForEachValue<ICommand>(webBasedDesigner1.Root["Commands.Row"], cmd => cmd.TargetAvailable = true);
            Node.ForEachValue<ICommand>(webBasedDesigner1.Root["Commands.Column"], cmd => cmd.TargetAvailable = true);
            Node.ForEachValue<ICommand>(webBasedDesigner1.Root["Commands.SheetView"], cmd => cmd.TargetAvailable = true);
            Node.ForEachValue<ICommand>(webBasedDesigner1.Root["Commands.RalraNo"], cmd => cmd.TargetAvailable = true);
            webBasedDesigner1.CommandManager.Execute("NotifyAllCommands");
            // With no cell in the event, the active cell is read back from the "ClientActiveCell"
            // node. For a cell range it is replayed through the active-cell handler, which
            // refreshes the formula bar and the Freeze command.
            if (e.Cell == null)
            {
                Range range = Util.GetValue<Range>(webBasedDesigner1.Root, "ClientActiveCell");
                if (range.Type == "Cell")
                    WindowExternal_ClientActiveCellChanged(null, new ClientActiveCellChangedEventArgs(null, range.ClientRow, range.ClientCol, range.Row, range.Col));
            }
        }

        /// <summary>
        /// Any edit start marks the document dirty. Only editors with a validator lock down the
        /// rest of the UI, so a plain edit leaves every command and the property grid as they were.
        /// </summary>
        private void WindowExternal_ClientEditStart(object sender, ClientEditStartEventArgs e)
        {
            Util.CreateNode(webBasedDesigner1.Root, "Dirty", true);

            if (!e.HasValidator)
                return;

            this.propertyGrid1.Enabled = false;
            // The whole RalraNo group is disabled first and the six commands below are re-enabled
            // afterwards. Swapping these two steps would leave those six disabled as well.
            Node.ForEachValue<ICommand>(webBasedDesigner1.Root["Commands.RalraNo"], cmd => cmd.TargetAvailable = false);
            string[] commands = new string[]
            {
                "RalraNo.Update",
                "RalraNo.Apply",
                "RalraNo.Save",
                "RalraNo.SaveAs",
                "RalraNo.Open",
				"RalraNo.Reset"
            };
            foreach (string command in commands)
                webBasedDesigner1.CommandManager.GetCommand(command).TargetAvailable = true;
            // The sheet, column, row and cell groups are disabled in full.
            // WindowExternal_ClientEditStopped turns them all back on.
            Node.ForEachValue<ICommand>(webBasedDesigner1.Root["Commands.SheetView"], cmd => cmd.TargetAvailable = false);
            Node.ForEachValue<ICommand>(webBasedDesigner1.Root["Commands.Column"], cmd => cmd.TargetAvailable = false);
            Node.ForEachValue<ICommand>(webBasedDesigner1.Root["Commands.Row"], cmd => cmd.TargetAvailable = false);
            Node.ForEachValue<ICommand>(webBasedDesigner1.Root["Commands.Cell"], cmd => cmd.TargetAvailable = false);

            webBasedDesigner1.CommandManager.Execute("NotifyAllCommands");
        }

        /// <summary>
        /// Runs whenever a command's target changes. The command goes to _uiManager first; after
        /// that, while a range is stored and the command can execute, the toggle buttons and menu
        /// checks are synced to the target's current style.
        /// </summary>
        private void CommandManager_CommandTargetChanged(object sender, EventArgs e)
        {
            // The sender is cast directly, so it must be a Command.
            Command command = (Command) sender;
            _uiManager.ProcessCommandUI(command);
            Range? range = Util.GetRange(webBasedDesigner1.Root);
            if (!range.HasValue || !command.CanExecute)
                return;
            Range r = range.Value;
            // The Tag holds "<range type>.<aspect>". For example, with a "Cell" range and Tag
            // "Cell.FontStyle", StartsWith matches and Substring(4 + 1) yields "FontStyle". Tags
            // for a different range type fall through to the SizeMode check.
            string cmd = (string) command.Tag;
            if (cmd.StartsWith(r.Type, StringComparison.Ordinal))
            {
                StyleWrapper style = new StyleWrapper(command.Target);
                switch (cmd.Substring(r.Type.Length + 1))
                {
                    case "FontStyle":
                        boldButton.Checked = style.Font.Bold;
                        italicButton.Checked = style.Font.Italic;
                        underlineButton.Checked = style.Font.Underline;
                        break;
                    case "Alignment":
                        HorizontalAlign hAlign = style.HorizontalAlign;
                        VerticalAlign vAlign = style.VerticalAlign;
                        hAlignLeftButton.Checked = hAlign == HorizontalAlign.Left;
                        hAlignCenterButton.Checked = hAlign == HorizontalAlign.Center;
                        hAlignRightButton.Checked = hAlign == HorizontalAlign.Right;
                        hAlignJustifyButton.Checked = hAlign == HorizontalAlign.Justify; 
                        toolStripButtonVAlignTop.Checked = vAlign == VerticalAlign.Top;
                        toolStripButtonVAlignMiddle.Checked = vAlign == VerticalAlign.Middle;
                        toolStripButtonVAlignBottom.Checked = vAlign == VerticalAlign.Bottom;
                        break;
                    case "Span":
                        // The span button is checked when the target cell spans more than one row
                        // or column. For example, RowSpan 2 with ColumnSpan 1 checks it, while 1
                        // and 1 clears it.
                        spanButton.Checked = ((Cell)(command.Target)).RowSpan > 1 || ((Cell)(command.Target)).ColumnSpan > 1;
                        // The context menu item and the main menu item copy the toolbar button's
                        // state so all three agree.
                        contextSpan.Checked = spanToolStripMenuItem.Checked = spanButton.Checked;
                        break;
                    case "CellType":
                        // The cell type's runtime class name, e.g. "CurrencyCellType", drives
                        // three differently named sets of items. With no cell type it stays null
                        // and every item below is cleared.
                        string fullCellType = null;
                        if (style.CellType != null) fullCellType = style.CellType.GetType().Name;
                        foreach (ToolStripItem item in cellTypeToolStrip.Items)
                        {
                            ToolStripButton toolStripButton = item as ToolStripButton;
                            if (toolStripButton != null)
                            {
                                // Toolbar buttons are found by the exact, case-sensitive name
                                // "toolStripButton" + class name, e.g.
                                // "toolStripButtonCurrencyCellType".
                                if (fullCellType != null && (item.Name.Equals("toolStripButton" + fullCellType)))
                                {
                                    toolStripButton.Checked = true;
                                }
                                else
                                {
                                    toolStripButton.Checked = false;
                                }
                            }
                        }
                        foreach (ToolStripItem item in contextCellType.DropDownItems)
                        {
                            ToolStripMenuItem toolStripMenuItem = item as ToolStripMenuItem;
                            if (toolStripMenuItem != null)
                            {
                                // Context menu items use "context" + class name, compared ignoring
                                // case.
                                if (fullCellType != null && (item.Name.Equals("context" +fullCellType,StringComparison.OrdinalIgnoreCase)))
                                {
                                    toolStripMenuItem.Checked = true;
                                }
                                else
                                {
                                    toolStripMenuItem.Checked = false;
                                }
                            }
                        }
                        if (!String.IsNullOrEmpty(fullCellType))
                        {
                            // The main menu matches on the name without the "CellType" suffix, so
                            // "CurrencyCellType" becomes "Currency".
                            fullCellType = fullCellType.Replace("CellType", "");
                        }
                        foreach (ToolStripItem item in cellTypesToolStripMenuItem.DropDownItems)
                        {
                            ToolStripMenuItem toolStripMenuItem = item as ToolStripMenuItem;
                            if (toolStripMenuItem != null)
                            {
                                // This is a prefix test, so any item whose name starts with the
                                // shortened type name, in any case, is checked.
                                if (fullCellType != null && (item.Name.StartsWith(fullCellType, StringComparison.OrdinalIgnoreCase)))
                                {
                                    toolStripMenuItem.Checked = true;
                                }
                                else
                                {
                                    toolStripMenuItem.Checked = false;
                                }
                            }
                        }
                        break;
                    // The lock state of the target style is copied to the toolbar button, the main
                    // menu item and the context menu item.
                    case "Lock":
                        toolStripButtonLock.Checked = style.Locked;
                        lockToolStripMenuItem.Checked = style.Locked;
                        contextLock.Checked = style.Locked;
                        break;
                }
            }
            else if (cmd == "RalraNo.SizeMode")
            {
                // The size mode button shows the saved CustomSizeMode setting, not the command
                // target.
                sizeModeButton.Checked = _designerSettings.CustomSizeMode;
            }
        }

        /// <summary>
        /// Runs when the browser reports a new selection and again, with a null sender, when the
        /// combo box asks for a refresh. In order, it updates the status bar text, the property
        /// grid's selected objects, the context menu, and the combo box mode.
        /// </summary>
        private void WindowExternal_ClientSelectionChanged(object sender, ClientSelectionChangedEventArgs e)
        {
            #region Some direct/somewhat hacky logic related to commands that needs to be disabled when the Sheet Editor

            Node NODE_SHEETSEDITOR = webBasedDesigner1.Root["InSheetsEditor"];
            // While the "InSheetsEditor" node is true, selection changes are ignored entirely. The
            // node's value is cast to bool, so it must hold one.
            if (NODE_SHEETSEDITOR != null && (bool)NODE_SHEETSEDITOR.Value)
            {
                return;
            }

            #endregion
            RalraNo spread = Util.GetSpread(webBasedDesigner1.Root);
            Range range = e.Range;

            string text;
            // A cell range at (-1, -1) means nothing is selected.
            if (range.Type == "Cell" && range.Col == -1 && range.Row == -1)
            {
                text = "(none)";
            }
            else if (range.Type == "Cell" && range.Col == -2 && range.Row == -2)
            {
                SheetView sheetView = spread.ActiveSheetView;
                if (sheetView.Parent != null) sheetView = sheetView.Parent;
                text = string.Format("ChildView : {0}, {1}", range.RowCount, sheetView.GetChildRelation(range.ColCount));
            }
            else if (range.Type == "Table")
            {
                text = "SheetView";
            }
            else
            {
                // The invariant culture keeps the numbers free of locale formatting, e.g. "Cell :
                // 2, 1, 3, 4" for row 2, column 1, three rows, four columns.
                text = string.Format(CultureInfo.InvariantCulture, "{0} : {1}, {2}, {3}, {4}",
                    range.Type, range.Row, range.Col, range.RowCount, range.ColCount);
                // The column must be non-negative before Columns is indexed. A DataField of
                // "(none)" counts as unbound.
                string dataField = range.Col >= 0 ? spread.Columns[range.Col].DataField : null;
                if (range.Col >= 0 && !string.IsNullOrEmpty(dataField) && dataField != "(none)")
                {
                    text += "  (DataBind)";
                }
            }
            toolStripStatusLabel1.Text = text;

            // The status text is already updated at this point, so with no active sheet only the
            // grid and combo box updates are skipped.
            if (spread.ActiveSheetView == null)
                return;

            // This should be at the top, but ActiveSheetView could change by propertygrid operation.
            if (_propertyGridChanging || (sender != null && this.webBasedDesigner1.Updating))
                return;

            object target = null;
            _selection.Clear();

            // Clamps the range to the sheet's size. For example, Row 8 with RowCount 5 on a 10-row
            // sheet gives lastRow = Min(13, 10) - 1 = 9 and rowCount = 2, so no index passes the
            // last row.
            int lastRow = Math.Min(range.Row + range.RowCount, spread.Rows.Count) - 1;
            int lastCol = Math.Min(range.Col + range.ColCount, spread.Columns.Count) - 1;
            int rowCount = lastRow - range.Row + 1;
            int colCount = lastCol - range.Col + 1;
            SheetView sheet = spread.ActiveSheetView;
            if (range.Type == "Cell")
            {
                // No selection shows the whole sheet in the grid. A child-view range at (-2, -2)
                // matches neither branch, so the grid ends up with a null object.
                if (range.Row == -1 && range.Col == -1)
                {
                    target = spread.ActiveSheetView;
                    if (target == null)
                        target = spread;
                }
                else if (range.Row >= 0 && range.Col >= 0 && rowCount > 0 && colCount > 0)
                {
                    for (int row = range.Row; row < range.Row + rowCount; ++row)
                        for (int col = range.Col; col < range.Col + colCount; ++col)
                            _selection.Add(sheet.Cells[row, col]);
                }
            }
            else if (range.Type == "Column")
            {
                for (int col = range.Col; col < range.Col + colCount; ++col)
                    _selection.Add(sheet.Columns[col]);
            }
            else if (range.Type == "Row")
            {
                for (int row = range.Row; row < range.Row + rowCount; ++row)
                    _selection.Add(sheet.Rows[row]);
            }
            else if (range.Type == "Table")
            {
                // A whole-table selection points the formula bar at the first cell, but only when
                // the sheet has at least one row and one column.
                target = sheet;
                if (spread.ActiveSheetView.RowCount > 0 && spread.ActiveSheetView.ColumnCount > 0)
                    UpdateFormulaEditor(0, 0);
            }
            else
            {
                target = null;
            }

            // Table selections get contextMenuStrip2; every other kind of selection gets
            // contextMenuStrip1.
            webBasedDesigner1.Browser.ContextMenuStrip = (range.Type == "Table") ? this.contextMenuStrip2 : this.contextMenuStrip1;

            // Several cells, rows or columns go in as SelectedObjects, which makes the grid show
            // the properties they share. Otherwise the single target, possibly null, is shown.
            if (_selection.Count > 0)
            {
                propertyGrid1.SelectedObjects = _selection.ToArray();
            }
            else
            {
                propertyGrid1.SelectedObject = target;
            }

            // Combo box index 1 means the sheet view and index 2 means the selection. Table
            // selections and empty selections choose 1, everything else 2, and index 0 is never
            // chosen here.
            int mode = (range.Type == "Table") ? 1 : 2;
            if (range.Type == "Cell" && range.Row == -1 && range.Col == -1)
                mode = 1;
            if (this.comboBox1.SelectedIndex != mode)
            {
                // The handler is detached while the index is set. Otherwise
                // comboBox1_SelectedIndexChanged would run, and at index 2 it would call back into
                // this method.
                this.comboBox1.SelectedIndexChanged -= new System.EventHandler(this.comboBox1_SelectedIndexChanged);
                this.comboBox1.SelectedIndex = mode;
                this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);

                // Because the handler was skipped, its command updates are repeated here: cell,
                // row and column commands are available only in selection mode (index 2 or above).
                Node.ForEachValue<ICommand>(webBasedDesigner1.Root["Commands.Cell"], cmd => cmd.TargetAvailable = (comboBox1.SelectedIndex >= 2));
                Node.ForEachValue<ICommand>(webBasedDesigner1.Root["Commands.Row"], cmd => cmd.TargetAvailable = (comboBox1.SelectedIndex >= 2));
                Node.ForEachValue<ICommand>(webBasedDesigner1.Root["Commands.Column"], cmd => cmd.TargetAvailable = (comboBox1.SelectedIndex >= 2));
                webBasedDesigner1.CommandManager.Execute("NotifyAllCommands");
            }
        }

        /// <summary>
        /// Points the property grid at the spread (index 0), the top-level sheet (index 1) or the
        /// current selection (index 2), then enables cell, row and column commands only for index 2
        /// and above.
        /// </summary>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            RalraNo spread = Util.GetSpread(webBasedDesigner1.Root);
            // Without any sheets only the spread view makes sense, so the index is forced to 0.
            // WinForms raises this handler again for that change, and the nested call also takes
            // the index-0 path.
            if (spread.Sheets.Count <= 0 && comboBox1.SelectedIndex != 0)
            {
                comboBox1.SelectedIndex = 0;
            }
            if (comboBox1.SelectedIndex == 0)
            {
                this.propertyGrid1.SelectedObject = spread;
            }
            else if (comboBox1.SelectedIndex == 1)
            {
                SheetView sheetView = spread.ActiveSheetView;
                // Climbs every parent link, so child views show their top-level sheet.
                while (sheetView != null && sheetView.Parent != null)
                    sheetView = sheetView.Parent;
                this.propertyGrid1.SelectedObject = sheetView;
            }
            else if (comboBox1.SelectedIndex == 2)
                WindowExternal_ClientSelectionChanged(null, (ClientSelectionChangedEventArgs) Util.GetRange(webBasedDesigner1.Root).Value);

            Node.ForEachValue<ICommand>(webBasedDesigner1.Root["Commands.Cell"], cmd => cmd.TargetAvailable = (comboBox1.SelectedIndex >= 2));
            Node.ForEachValue<ICommand>(webBasedDesigner1.Root["Commands.Row"], cmd => cmd.TargetAvailable = (comboBox1.SelectedIndex >= 2));
            Node.ForEachValue<ICommand>(webBasedDesigner1.Root["Commands.Column"], cmd => cmd.TargetAvailable = (comboBox1.SelectedIndex >= 2));
            webBasedDesigner1.CommandManager.Execute("NotifyAllCommands");
        }

        /// <summary>
        /// The flag stays set for the whole update and is cleared in finally, even if an update
        /// throws. While it is set, the selection handler leaves the grid alone.
        /// </summary>
        private void propertyGrid1_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            _propertyGridChanging = true;
            try
            {
                PropertyDescriptor desc = e.ChangedItem.PropertyDescriptor;
                // IsAssignableFrom is true when the property is declared on RalraNo or one of its
                // base types. In custom size mode, its Width and Height are copied into the
                // "SpreadWidth" and "SpreadHeight" nodes.
                if (_designerSettings != null && _designerSettings.CustomSizeMode 
                    && desc.ComponentType.IsAssignableFrom(typeof(RalraNo)))
                {
                    if (desc.Name == "Width")
                    {
                        Util.CreateNode(webBasedDesigner1.Root, "SpreadWidth", e.ChangedItem.Value);
                    }
                    else if (desc.Name == "Height")
                    {
                        Util.CreateNode(webBasedDesigner1.Root, "SpreadHeight", e.ChangedItem.Value);
                    }
                }
                PropertyFilter.FpDesignPropertyDescriptor fpDesc = desc as PropertyFilter.FpDesignPropertyDescriptor;
                // Most properties rebuild the spread view right away. Descriptors flagged
                // RedirectTarget only mark the document dirty.
                if (fpDesc == null || !fpDesc.RedirectTarget)
                {
                    Util.UpdateSpread(webBasedDesigner1.Root);
                }
                else
                {
                    Util.CreateNode(webBasedDesigner1.Root, "Dirty", true);
                }
            }
            finally
            {
                _propertyGridChanging = false;
            }
        }

        /// <summary>
        /// Points the formula bar at the new active cell. SheetView.Freeze is available only past
        /// the first row or column: (0, 0) disables it, while (3, 0) enables it.
        /// </summary>
        private void WindowExternal_ClientActiveCellChanged(object sender, ClientActiveCellChangedEventArgs e)
        {
            UpdateFormulaEditor(e.Row, e.Col);
            webBasedDesigner1.CommandManager.GetCommand("SheetView.Freeze").TargetAvailable = (e.Row > 0 || e.Col > 0);
            webBasedDesigner1.CommandManager.NotifyTargetChange("SheetView.Freeze");
        }
        #endregion

        #region Private Formula Editor Operation
        /// <summary>
        /// Clears the target before checking, so an out-of-range or negative position leaves no
        /// target and an empty cell reference. Valid positions get a reference label in the sheet's
        /// ReferenceStyle.
        /// </summary>
        private void UpdateFormulaEditor(int row, int col)
        {
            _formulaTargetCell = null;
            RalraNo spread = Util.GetSpread(webBasedDesigner1.Root);
            if (spread.ActiveSheetView != null)
            {
                if (row < 0 || row >= spread.ActiveSheetView.RowCount || col < 0 || col >= spread.ActiveSheetView.ColumnCount)
                {
                    cellRefButton.Text = "";
                    return;
                }
                _formulaTargetCell = spread.ActiveSheetView.Cells[row, col];
                cellRefButton.Text = Util.GetFormulaLetter(row, col, spread.ActiveSheetView.ReferenceStyle);
                UpdateFormulaEditor(_formulaTargetCell);
            }

            // With no active sheet, the target stays null and the text box keeps its old text.
            applyValueButton.Enabled = false;
            cancelValueButton.Enabled = false;
        }

        /// <summary>
        /// The text box is written with _formulaWorking set, so the TextChanged handler treats it
        /// as a programmatic change and keeps apply and cancel off.
        /// </summary>
        private void UpdateFormulaEditor(Cell cell)
        {
            if (cell == null)
                return;
            _formulaWorking = true;

            // A cell with a formula shows it with a leading "=": Formula "SUM(A1:A3)" appears as
            // "=SUM(A1:A3)". Otherwise the cell's display text is shown.
            if (string.IsNullOrEmpty(cell.Formula))
                _formulaTextBox.Text = cell.Text;
            else
                _formulaTextBox.Text = "=" + cell.Formula;
            _formulaWorking = false;
        }

        /// <summary>
        /// Only text the user types enables apply and cancel, and only when a target cell exists.
        /// </summary>
        private void _formulaTextBox_TextChanged(object sender, EventArgs e)
        {
            if (_formulaWorking)
                return;

            if (_formulaTargetCell != null)
            {
                applyValueButton.Enabled = true;
                cancelValueButton.Enabled = true;
            }
        }


        /// <summary>
        /// Cancel reloads the text from the target cell, or clears it when there is no target, then
        /// turns both buttons off.
        /// </summary>
        private void cancelValueButton_Click(object sender, EventArgs e)
        {
            if (_formulaTargetCell != null)
            {
                UpdateFormulaEditor(_formulaTargetCell);
            }
            else
            {
                _formulaTextBox.Text = string.Empty;
            }
            applyValueButton.Enabled = false;
            cancelValueButton.Enabled = false;
        }

        private void applyValueButton_Click(object sender, EventArgs e)
        {
            if (_formulaTargetCell != null)
            {
                FormulaEditorApplyValue();
            }
        }

        /// <summary>
        /// Text starting with "=" becomes a formula and anything else becomes plain text. For
        /// example, "=A1+1" sets Formula to "A1+1", while "12" clears Formula and sets Text to
        /// "12".
        /// </summary>
        private void FormulaEditorApplyValue()
        {
            if (_formulaTargetCell == null)
                return;
            if (_formulaTextBox.Text.StartsWith("="))
            {
                // The old text and formula are saved first so a formula the cell rejects can be
                // undone. Text is cleared before the new formula is assigned.
                string t = _formulaTargetCell.Text;
                _formulaTargetCell.Text = string.Empty;
                string f = _formulaTargetCell.Formula;
                try
                {
                    _formulaTargetCell.Formula = _formulaTextBox.Text.Substring(1);
                }
                catch
                {
                    // On failure the old formula goes back, and the old text is restored only if
                    // there was no formula before.
                    _formulaTargetCell.Formula = f;
                    if (string.IsNullOrEmpty(f))
                        _formulaTargetCell.Text = t;
                    _formulaTextBox.Text = "=" + f;
                }
            }
            else
            {
                _formulaTargetCell.Formula = string.Empty;
                _formulaTargetCell.Text = _formulaTextBox.Text;
            }
            // Reloads the text box from the cell, so it always ends up showing what the cell
            // actually holds, then pushes the change to the spread view.
            UpdateFormulaEditor(_formulaTargetCell);
            applyValueButton.Enabled = false;
            cancelValueButton.Enabled = false;
            Util.UpdateSpread(webBasedDesigner1.Root);
        }

        /// <summary>
        /// Enter in the formula box applies the value, exactly as the apply button does.
        /// </summary>
        private void _formulaTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Return)
            {
                applyValueButton_Click(null, null);
            }
        }

        /// <summary>
        /// The formula dialog is created once and reused. Its callback refreshes the formula bar
        /// and the spread view after it edits a cell.
        /// </summary>
        private void formulaButton_Click(object sender, EventArgs e)
        {
            if (_formulaEditor == null)
            {
                _formulaEditor = new FormulaEditor(_funcList,
                    new UpdateCellFormula(cell =>
                    {
                        UpdateFormulaEditor(cell);
                        Util.UpdateSpread(webBasedDesigner1.Root);
                    })
                );
            }
            // The target is set again before each modal show and may be null when no cell is
            // selected.
            _formulaEditor._cell = _formulaTargetCell;
            _formulaEditor.ShowDialog();
        }

        #endregion

        /// <summary>
        /// Rebuilds the recent-file submenu. When the list is empty nothing happens, and the
        /// existing items and visibility stay as they are.
        /// </summary>
        private void UpdateRecentFilesMenu()
        {
            if (_designerSettings.RecentFilesList.Count > 0)
            {
                int count = 0;
                openToolStripMenuItem1.DropDownItems.Clear();
                foreach (string recentFile in _designerSettings.RecentFilesList)
                {
                    ToolStripMenuItem item = new ToolStripMenuItem(recentFile);
                    openToolStripMenuItem1.DropDownItems.Add(item);
                    item.Click += new EventHandler(recentFileToolStripMenuItem_Click);
                    count++;
                    // The check comes after the item is added, so with "RecentFilesCount" at 5 up
                    // to six entries are listed.
                    if(count > Convert.ToInt32(_designerSettings.StartupSettings["RecentFilesCount"]))
                    {
                        break;
                    }
                }
                openToolStripMenuItem1.Visible = true;
            }
        }

        /// <summary>
        /// Loads saved settings and applies them to the window. Each toolbar flag sets both the
        /// bar's visibility and its menu check, and every key read here must be present in
        /// StartupSettings.
        /// </summary>
        private void LoadSettings()
        {
            _designerSettings.LoadSettings();

            // Stores the settings object in the "DesignerSettings" node of the shared tree.
            Util.CreateNode(webBasedDesigner1.Root, "DesignerSettings", _designerSettings);

            IDictionary<string, object> settings = _designerSettings.StartupSettings;
            object value;
            value = settings["ShowStartupScreen"];
            showStartUpScreenToolStripMenuItem.Checked = Convert.ToBoolean(value);
            value = settings["GeneralToolStrip"];
            this.generalVisibleToolStripMenuItem.Checked = generalToolStrip.Visible = Convert.ToBoolean(value);
            value = settings["CellTypeToolStrip"];
            this.cellTypeVisibleToolStripMenuItem.Checked = cellTypeToolStrip.Visible = Convert.ToBoolean(value);
            value = settings["StyleToolStrip"];
            this.styleVisibleToolStripMenuItem.Checked = styleToolStrip.Visible = Convert.ToBoolean(value);
            value = settings["FormulaToolStrip"];
            this.formulaBarToolStripMenuItem.Checked = formulaToolStrip.Visible = Convert.ToBoolean(value);
            value = settings["StatusStrip"];
            this.statusBarToolStripMenuItem.Checked = statusStrip1.Visible = Convert.ToBoolean(value);
            value = settings["MinablePanel"];
            // The panel's Minimum flag is the inverse of the property grid menu check.
            minablePanel1.Minimum = Convert.ToBoolean(value);
            this.propertyGridToolStripMenuItem.Checked = !minablePanel1.Minimum; 

            value = settings["DoubleClickToHideToolbars"];
            this.doubleClickToHideToolbarsToolStripMenuItem.Checked =  Convert.ToBoolean(value);
            value = settings["AutoLaunchDesigner"];
            this.autoLaunchDesignerToolStripMenuItem.Checked = Convert.ToBoolean(value);
         
            // Custom load setting within LoadSettings method.
            value = settings["BaseUrl"];
            string baseUrl = Convert.ToString(value);
            // An empty BaseUrl keeps the handler's current value. SaveSettings writes "" when the
            // URL is null, and this check skips it.
            if (!string.IsNullOrEmpty(baseUrl))
                FpDesignProtocolHandler.BaseUrl = baseUrl;
            
            value = settings["CustomSizeMode"];
            // Custom size mode also turns on the browser's scrollbars.
            bool custom=Convert.ToBoolean(value);
            this.sizeModeButton.Checked = custom;
            webBasedDesigner1.Browser.ScrollBarsEnabled = custom;
          
            // Recent Files

            IList<string> recentFiles = _designerSettings.RecentFilesList;
            if (recentFiles.Count == 0)
            {
                openToolStripMenuItem1.Visible = false;
            }
            else
            {
                // The startup list is capped by MaximumRecentFiles, whereas UpdateRecentFilesMenu
                // caps by the "RecentFilesCount" setting.
                for (int i = 0; i < recentFiles.Count && i < _designerSettings.MaximumRecentFiles; ++i)
                {
                    ToolStripMenuItem item = new ToolStripMenuItem(recentFiles[i]);
                    openToolStripMenuItem1.DropDownItems.Add(item);
                    item.Click += new EventHandler(recentFileToolStripMenuItem_Click);
                }
                openToolStripMenuItem1.Visible = true;
            }
        }

        /// <summary>
        /// Copies the current toolbar, status bar, panel, menu option and BaseUrl state back into
        /// StartupSettings under the same keys LoadSettings reads, then persists them.
        /// </summary>
        private void SaveSettings()
        {
            IDictionary<string, object> settings = _designerSettings.StartupSettings;
            settings["ShowStartupScreen"] = showStartUpScreenToolStripMenuItem.Checked;

            settings["GeneralToolStrip"] = this.generalToolStrip.Visible;

            settings["CellTypeToolStrip"] = this.cellTypeToolStrip.Visible;

            settings["StyleToolStrip"] = this.styleToolStrip.Visible;

            settings["FormulaToolStrip"] = this.formulaToolStrip.Visible;

            settings["StatusStrip"] = this.statusStrip1.Visible;

            settings["MinablePanel"] = this.minablePanel1.Minimum;

            settings["DoubleClickToHideToolbars"] = this.doubleClickToHideToolbarsToolStripMenuItem.Checked;

            settings["AutoLaunchDesigner"] = this.autoLaunchDesignerToolStripMenuItem.Checked;
           
            if (FpDesignProtocolHandler.BaseUrl != null)
                settings["BaseUrl"] = FpDesignProtocolHandler.BaseUrl;
            else
                settings["BaseUrl"] = "";

            _designerSettings.SaveSettings();
        }

        #region Toolbar & Menu & Context Menu Handlers
        #region InsertRowColumn/DeleteRowColumn Variation
        /// <summary>
        /// A single menu item sends both the column and row insert commands, column first.
        /// </summary>
        private void insertToolStripMenuItem_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("Column.Insert");
            webBasedDesigner1.CommandManager.Execute("Row.Insert");
        }

        /// <summary>
        /// Likewise sends the column delete and then the row delete.
        /// </summary>
        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("Column.Delete");
            webBasedDesigner1.CommandManager.Execute("Row.Delete");
        }
        #endregion

        /// <summary>
        /// Hides a double-clicked toolbar only when the option is checked. The menu check is
        /// cleared only for the general, cell type and style strips, matched by their exact Name.
        /// </summary>
        private void toolStrip_DoubleClick(object sender, EventArgs e)
        {
            ToolStrip toolStrip = (ToolStrip)sender;
            if (doubleClickToHideToolbarsToolStripMenuItem.Checked)
            {
                toolStrip.Visible = false;
                if (toolStrip.Name == "generalToolStrip")
                {
                    this.generalVisibleToolStripMenuItem.Checked = false;
                }
                else if (toolStrip.Name == "cellTypeToolStrip")
                {
                    this.cellTypeVisibleToolStripMenuItem.Checked = false;
                }
                else if (toolStrip.Name == "styleToolStrip")
                {
                    this.styleVisibleToolStripMenuItem.Checked = false;
                }
            }
        }
        /// <summary>
        /// The recent-file menu is rebuilt after opening or saving.
        /// </summary>
        private void openButton_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("RalraNo.Open");
            UpdateRecentFilesMenu();
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("RalraNo.Save");
            UpdateRecentFilesMenu();
        }

        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("RalraNo.SaveAs");
            UpdateRecentFilesMenu();
        }

        /// <summary>
        /// Applies the design using both _spread and _externalSpread as arguments.
        /// </summary>
        private void applyButton_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute(
                "RalraNo.Apply",
                this._spread,
                this._externalSpread);
        }

        /// <summary>
        /// Asks for an update with the Navigate flag.
        /// </summary>
        private void refreshButton_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute(
                "RalraNo.Update",
                UpdateFlag.Navigate);
        }

        private void toolStripButtonPrint_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("RalraNo.Print");
        }

        private void toolStripButtonPrintPreview_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("RalraNo.PrintPreview");
        }

        private void columnsButton_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("SheetView.Columns");
        }

        private void altRowButton_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("SheetView.AltRow");
        }

        /// <summary>
        /// Sends the opposite of the button's current state. The grid is refreshed when it is
        /// showing _spread, so values the mode change affects are re-read.
        /// </summary>
        private void sizeModeButton_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("RalraNo.SizeMode", !sizeModeButton.Checked);
            if (propertyGrid1.SelectedObject == _spread)
                propertyGrid1.Refresh();
        }
        #region Cell Type Menu and Toolbar Click Handler
        /// <summary>
        /// Each cell type handler below sends the same "Style" command through "StyleEditor" and
        /// "CellType", and differs only in the cell type class it passes.
        /// </summary>
        private void toolStripButtonButtonCellType_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("Style", "StyleEditor", "CellType", typeof(ButtonCellType));
        }

        private void toolStripButtonCheckBoxCellType_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("Style", "StyleEditor", "CellType", typeof(CheckBoxCellType));
        }

        private void toolStripButtonComboBoxCellType_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("Style", "StyleEditor", "CellType", typeof(ComboBoxCellType));
        }

        private void toolStripButtonCurrencyCellType_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("Style", "StyleEditor", "CellType", typeof(CurrencyCellType));
        }

        private void toolStripButtonDateTimeCellType_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("Style", "StyleEditor", "CellType", typeof(DateTimeCellType));
        }

        private void toolStripButtonDoubleCellType_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("Style", "StyleEditor", "CellType", typeof(DoubleCellType));
        }

        private void toolStripButtonEmptyCellType_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("Style", "StyleEditor", "CellType", typeof(EmptyCellType));
        }

        private void toolStripButtonGeneralCellType_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("Style", "StyleEditor", "CellType", typeof(GeneralCellType));
        }

        private void toolStripButtonHyperLinkCellType_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("Style", "StyleEditor", "CellType", typeof(HyperLinkCellType));
        }

        private void toolStripButtonImageCellType_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("Style", "StyleEditor", "CellType", typeof(ImageCellType));
        }

        private void toolStripButtonIntegerCellType_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("Style", "StyleEditor", "CellType", typeof(IntegerCellType));
        }

        private void toolStripButtonLabelCellType_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("Style", "StyleEditor", "CellType", typeof(LabelCellType));
        }

        private void toolStripButtonListBoxCellType_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("Style", "StyleEditor", "CellType", typeof(ListBoxCellType));
        }

        private void toolStripButtonMultiColumnComboBoxCellType_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("Style", "StyleEditor", "CellType", typeof(MultiColumnComboBoxCellType));
        }

        private void toolStripButtonPercentCellType_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("Style", "StyleEditor", "CellType", typeof(PercentCellType));
        }

        private void toolStripButtonRadioButtonListCellType_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("Style", "StyleEditor", "CellType", typeof(RadioButtonListCellType));
        }

        private void toolStripButtonRegExpCellType_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("Style", "StyleEditor", "CellType", typeof(RegExpCellType));
        }

        private void toolStripButtonTagCloudCellType_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("Style", "StyleEditor", "CellType", typeof(TagCloudCellType));
        }

        /// <summary>
        /// Same pattern as the other cell type handlers, passing TextCellType.
        /// </summary>
        private void toolStripButtonTextCellType_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("Style", "StyleEditor", "CellType", typeof(TextCellType));
        }
        #endregion
        #endregion
    }
}
