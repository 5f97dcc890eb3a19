/*
 * Builds the dialog that protects or unprotects the active sheet of a RalraNo control, then
 * applies the change as a command through the view's UndoManager. The constructor records whether
 * the sheet is protected and whether legacy protection is on, and InitializeComponent builds the
 * controls and then calls InitializeLocalization, which picks a layout from those flags. There are
 * three layouts: a password prompt alone for unprotecting, a password plus a list of allowed
 * actions for worksheets (list hidden in legacy mode), and a rebuilt layout with a single objects
 * check box for chart sheets. On OK, OnAccept either confirms a new password or checks the old
 * one, and ProtectSheet turns the unchecked list items into a WorksheetLocks mask.
 * ProtectionOptionsList is the checked list that draws those items and steps through them with
 * Tab.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LockOption = System.Tuple<GrapeCity.Spreadsheet.WorksheetLocks, string>;

namespace FarPoint.Win.Spread.Dialogs
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ProtectSheetDialog : InputTextDialog
    {
        private MultilingualResourcesManager _resources;
        private GrapeCity.Spreadsheet.ISheet _sheet;
        /// <summary>
        /// True when the sheet's ProtectionMode is anything but Unprotected; the layout, OnShown
        /// and OnAccept all branch on it to choose between protecting and unprotecting.
        /// </summary>
        private bool _isProtected;
        /// <summary>
        /// Taken from the control's LegacyBehaviors.Protect flag; it hides the options list and
        /// skips the active-cell move that ProtectSheet otherwise does after protecting.
        /// </summary>
        private bool _legacyProtect;
        private IContainer components;
        private CheckBox _ckbProtect;
        private Label _lblOptions;
        /// <summary>
        /// The item order must match the indices passed to SetItemChecked in InitializeLocalization
        /// and tested in OnOptionItemCheck.
        /// </summary>
        private ProtectionOptionsList _lbOptions;
        /// <summary>
        /// Created only by the chart-sheet layout, and ProtectSheet reads it only for chart sheets.
        /// </summary>
        CheckBox _cbObjects;
        TableLayoutPanel _optionsLayout;

        /// <summary>
        /// The three fields must be set before InitializeComponent, because it calls
        /// InitializeLocalization, which branches on them.
        /// </summary>
        public ProtectSheetDialog(RalraNo spread)
        {
            _sheet = spread.ActiveSheet.Worksheet;
            _isProtected = !(_sheet.ProtectionMode == GrapeCity.Spreadsheet.ProtectionMode.Unprotected);
            _legacyProtect = (spread.LegacyBehaviors & LegacyBehaviors.Protect) != 0;
            InitializeComponent();
        }
        /// <summary>
        /// Loads the localized texts and arranges the controls for the current case; it runs inside
        /// InitializeComponent after every control it touches has been created.
        /// </summary>
        void InitializeLocalization()
        {
            _resources = new MultilingualResourcesManager(typeof(ProtectSheetDialog));

            if (!_isProtected)
            {
                Title = _resources.GetString("ProtectSheetDialog_TitlePasswordProtect");
                this.TextInputPrompt.Text = _resources.GetString("ProtectSheetDialog_lblPasswordProtect");

                {
                    // In legacy mode the options are hidden and all of the worksheet and chart
                    // setup below is skipped, so the designer layout stays as built.
                    _lblOptions.Visible = _lbOptions.Visible = !_legacyProtect;

                    if (!_legacyProtect)
                    {
                        // Chart sheets take the else branch, which replaces the whole form layout
                        // instead of adding the options panel.
                        if (_sheet.Type != GrapeCity.Spreadsheet.WorksheetType.Chart)
                        {
                            _lblOptions.Text = _resources.GetString("lblOptions");

                            // Each entry pairs a lock flag with its display text, and ProtectSheet
                            // reads the flag back from Item1. The list order fixes the indices 0
                            // to 14 used by SetItemChecked below and by OnOptionItemCheck.
                            List<LockOption> list = new List<LockOption>()
                            {
                                new LockOption(GrapeCity.Spreadsheet.WorksheetLocks.SelectedLockedCells, _resources.GetString("option_SelectedLockedCells")),
                                new LockOption(GrapeCity.Spreadsheet.WorksheetLocks.SelectedUnLockedCells,  _resources.GetString("option_SelectedUnLockedCells")),
                                new LockOption(GrapeCity.Spreadsheet.WorksheetLocks.FormatCells,  _resources.GetString("option_FormatCells")),
                                new LockOption(GrapeCity.Spreadsheet.WorksheetLocks.FormatColumns,  _resources.GetString("option_FormatColumns")),
                                new LockOption(GrapeCity.Spreadsheet.WorksheetLocks.FormatRows, _resources.GetString("option_FormatRows")),
                                new LockOption(GrapeCity.Spreadsheet.WorksheetLocks.InsertColumns,  _resources.GetString("option_InsertColumns")),
                                new LockOption(GrapeCity.Spreadsheet.WorksheetLocks.InsertRows,  _resources.GetString("option_InsertRows")),
                                new LockOption(GrapeCity.Spreadsheet.WorksheetLocks.InsertHyperlinks,  _resources.GetString("option_InsertHyperlinks")),
                                new LockOption(GrapeCity.Spreadsheet.WorksheetLocks.MoveColumns,  _resources.GetString("option_MoveColumns")),
                                new LockOption(GrapeCity.Spreadsheet.WorksheetLocks.MoveRows,  _resources.GetString("option_MoveRows")),
                                new LockOption(GrapeCity.Spreadsheet.WorksheetLocks.DeleteColumns,  _resources.GetString("option_DeleteColumns")),
                                new LockOption(GrapeCity.Spreadsheet.WorksheetLocks.DeleteRows,  _resources.GetString("option_DeleteRows")),
                                new LockOption(GrapeCity.Spreadsheet.WorksheetLocks.Sort,  _resources.GetString("option_Sort")),
                                new LockOption(GrapeCity.Spreadsheet.WorksheetLocks.UserAutoFilter,  _resources.GetString("option_UserAutoFilter")),
                                new LockOption(GrapeCity.Spreadsheet.WorksheetLocks.EditObjects,  _resources.GetString("option_EditObjects")),
                            };

                            var items = _lbOptions.Items;

                            for (int i = 0; i < list.Count; i++)
                            {
                                items.Add(list[i]);
                            }

                            // An item starts checked exactly when its flag is clear in the sheet's
                            // current Locks, which is the mapping ProtectSheet applies in reverse.
                            var wksht = (_sheet as GrapeCity.Spreadsheet.Worksheet);
                            var locks = wksht.Locks;
                            var objects = (locks & GrapeCity.Spreadsheet.WorksheetLocks.EditObjects) == (GrapeCity.Spreadsheet.WorksheetLocks.EditObjects);
                            var formatCells = (locks & GrapeCity.Spreadsheet.WorksheetLocks.FormatCells) == (GrapeCity.Spreadsheet.WorksheetLocks.FormatCells);
                            var formatColumns = (locks & GrapeCity.Spreadsheet.WorksheetLocks.FormatColumns) == (GrapeCity.Spreadsheet.WorksheetLocks.FormatColumns);
                            var formatRows = (locks & GrapeCity.Spreadsheet.WorksheetLocks.FormatRows) == (GrapeCity.Spreadsheet.WorksheetLocks.FormatRows);
                            var insertColumns = (locks & GrapeCity.Spreadsheet.WorksheetLocks.InsertColumns) == (GrapeCity.Spreadsheet.WorksheetLocks.InsertColumns);
                            var insertRows = (locks & GrapeCity.Spreadsheet.WorksheetLocks.InsertRows) == (GrapeCity.Spreadsheet.WorksheetLocks.InsertRows);
                            var insertHyperlinks = (locks & GrapeCity.Spreadsheet.WorksheetLocks.InsertHyperlinks) == (GrapeCity.Spreadsheet.WorksheetLocks.InsertHyperlinks);
                            var moveColumns = (locks & GrapeCity.Spreadsheet.WorksheetLocks.MoveColumns) == (GrapeCity.Spreadsheet.WorksheetLocks.MoveColumns);
                            var moveRows = (locks & GrapeCity.Spreadsheet.WorksheetLocks.MoveRows) == (GrapeCity.Spreadsheet.WorksheetLocks.MoveRows);
                            var deleteColumns = (locks & GrapeCity.Spreadsheet.WorksheetLocks.DeleteColumns) == (GrapeCity.Spreadsheet.WorksheetLocks.DeleteColumns);
                            var deleteRows = (locks & GrapeCity.Spreadsheet.WorksheetLocks.DeleteRows) == (GrapeCity.Spreadsheet.WorksheetLocks.DeleteRows);
                            var sort = (locks & GrapeCity.Spreadsheet.WorksheetLocks.Sort) == (GrapeCity.Spreadsheet.WorksheetLocks.Sort);
                            var autoFilter = (locks & GrapeCity.Spreadsheet.WorksheetLocks.UserAutoFilter) == (GrapeCity.Spreadsheet.WorksheetLocks.UserAutoFilter);
                            var selectUnlockedCells = (locks & GrapeCity.Spreadsheet.WorksheetLocks.SelectedUnLockedCells) == (GrapeCity.Spreadsheet.WorksheetLocks.SelectedUnLockedCells);
                            var selectLockedCells = (locks & GrapeCity.Spreadsheet.WorksheetLocks.SelectedLockedCells) == (GrapeCity.Spreadsheet.WorksheetLocks.SelectedLockedCells);

                            // For example, if Locks holds only FormatCells and Sort, every item
                            // except 2 and 12 starts checked.
                            _lbOptions.SetItemChecked(0, !selectLockedCells);
                            _lbOptions.SetItemChecked(1, !selectUnlockedCells);
                            _lbOptions.SetItemChecked(2, !formatCells);
                            _lbOptions.SetItemChecked(3, !formatColumns);
                            _lbOptions.SetItemChecked(4, !formatRows);
                            _lbOptions.SetItemChecked(5, !insertColumns);
                            _lbOptions.SetItemChecked(6, !insertRows);
                            _lbOptions.SetItemChecked(7, !insertHyperlinks);
                            _lbOptions.SetItemChecked(8, !moveColumns);
                            _lbOptions.SetItemChecked(9, !moveRows);
                            _lbOptions.SetItemChecked(10, !deleteColumns);
                            _lbOptions.SetItemChecked(11, !deleteRows);
                            _lbOptions.SetItemChecked(12, !sort);
                            _lbOptions.SetItemChecked(13, !autoFilter);
                            _lbOptions.SetItemChecked(14, !objects);

                            // The options panel goes into row 2 of the inherited layout across 4
                            // columns, and the form becomes resizable with a 320×216 minimum.
                            this.tblMainLayout.Controls.Add(_optionsLayout, 0, 2);
                            this.tblMainLayout.SetColumnSpan(_optionsLayout, 4);
                            this.MinimumSize = new System.Drawing.Size(320, 216);
                            this.ClientSize = new System.Drawing.Size(320, 373);
                            this.FormBorderStyle = FormBorderStyle.Sizable;
                            // Index 0 puts tblMainLayout at the front of the form's z-order.
                            this.Controls.SetChildIndex(this.tblMainLayout, 0);
                            this.tblMainLayout.TabStop = false;
                            _optionsLayout.TabStop = false;
                            // The tab order runs: prompt, password box, protect check box, options
                            // label, list, caps-lock warning, OK, Cancel.
                            this.TextInputPrompt.TabIndex = 1;
                            this.TextInputInputBox.TabIndex = 2;
                            _ckbProtect.TabIndex = 3;
                            _lblOptions.TabIndex = 4;
                            _lbOptions.TabIndex = 5;
                            this.TextInputCapsLockWarning.TabIndex = 6;
                            this.TextInputOkButton.TabIndex = 7;
                            this.TextInputCancelButton.TabIndex = 8;
                        }
                        else
                        {
                            // For chart sheets the designer controls are removed, and a new
                            // three-column layout is built from the same prompt, password box,
                            // warning and buttons, plus the objects check box.
                            SuspendLayout();
                            {
                                Controls.Clear();

                                TableLayoutPanel layout = new TableLayoutPanel();
                                layout.SuspendLayout();

                                UnderlinedLabel sheetLabel = new UnderlinedLabel();
                                sheetLabel.Width = 200;
                                sheetLabel.Text = _resources.GetString("lblProtect");
                                sheetLabel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
                                sheetLabel.Margin = new Padding(1, 3, 3, 1);
                                sheetLabel.TabIndex = 1;

                                // The box starts checked, so by default ProtectSheet adds
                                // ChartLocks.EditObjects.
                                _cbObjects = new CheckBox();
                                _cbObjects.AutoSize = true;
                                _cbObjects.Text = _resources.GetString("cbObjects");
                                _cbObjects.Margin = new Padding(9, 0, 0, 9);
                                _cbObjects.Checked = true;
                                _cbObjects.TabIndex = 3;

                                this.TextInputPrompt.AutoSize = true;
                                this.TextInputPrompt.Margin = new Padding(1, 3, 3, 1);
                                this.TextInputPrompt.Text = _resources.GetString("lblPassword");
                                this.TextInputPrompt.TabIndex = 4;

                                this.TextInputInputBox.Width = 200;
                                this.TextInputInputBox.Location = new Point(0, 0);
                                this.TextInputInputBox.Dock = DockStyle.Fill;
                                this.TextInputInputBox.Margin = new Padding(3);
                                this.TextInputInputBox.TabIndex = 5;

                                this.TextInputCapsLockWarning.AutoSize = true;
                                this.TextInputCapsLockWarning.Dock = DockStyle.Left;
                                this.TextInputCapsLockWarning.TextAlign = ContentAlignment.MiddleLeft;

                                layout.AutoSize = true;
                                layout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                                layout.ColumnCount = 3;
                                layout.ColumnStyles.Add(new ColumnStyle());
                                layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
                                layout.ColumnStyles.Add(new ColumnStyle());
                                layout.Controls.Add(sheetLabel, 0, 0);
                                layout.Controls.Add(_cbObjects, 0, 1);
                                layout.Controls.Add(this.TextInputPrompt, 0, 2);
                                layout.Controls.Add(this.TextInputInputBox, 0, 3);
                                layout.SetColumnSpan(sheetLabel, 3);
                                layout.SetColumnSpan(_cbObjects, 3);
                                layout.SetColumnSpan(this.TextInputPrompt, 3);
                                layout.SetColumnSpan(this.TextInputInputBox, 3);
                                // Row 4 holds no control. Row 5 puts the warning to the left of OK
                                // and Cancel, and the middle percent column that holds OK takes
                                // the spare width.
                                layout.Controls.Add(this.TextInputCapsLockWarning, 0, 5);
                                layout.Controls.Add(this.TextInputOkButton, 1, 5);
                                layout.Controls.Add(this.TextInputCancelButton, 2, 5);
                                layout.RowCount = 6;
                                layout.RowStyles.Add(new RowStyle());
                                layout.RowStyles.Add(new RowStyle());
                                layout.RowStyles.Add(new RowStyle());
                                layout.RowStyles.Add(new RowStyle());
                                layout.RowStyles.Add(new RowStyle());
                                layout.RowStyles.Add(new RowStyle());
                                layout.Padding = new Padding(6);
                                layout.Dock = DockStyle.Fill;
                                layout.TabIndex = 0;

                                this.TextInputOkButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                                this.TextInputOkButton.TabIndex = 6;
                                this.TextInputCancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                                this.TextInputCancelButton.TabIndex = 7;
                                // Enter and Escape are mapped to the two buttons placed in this
                                // new layout.
                                this.AcceptButton = this.TextInputOkButton;
                                this.CancelButton = this.TextInputCancelButton;

                                //
                                // ProtectSheetDialog
                                //
                                this.FormBorderStyle = FormBorderStyle.FixedSingle;
                                this.Controls.Add(layout);
                                // The form sizes itself to the layout, and OnShown leaves AutoSize
                                // on for chart sheets.
                                this.AutoSize = true;
                                this.AutoSizeMode = AutoSizeMode.GrowAndShrink;

                                layout.ResumeLayout(false);
                                ResumeLayout();
                            }
                        }
                    }
                }
            }
            else if (_isProtected || _legacyProtect)
            {
                Title = _resources.GetString("ProtectSheetDialog_TitlePasswordUnprotect");
                TextInputPrompt.Text = _resources.GetString("ProtectSheetDialog_lblPasswordUnprotect");

                TextInputInputBox.Width = 200;

                TextInputPrompt.Dock = DockStyle.Left;
                TextInputPrompt.TextAlign = ContentAlignment.MiddleLeft;

                tblMainLayout.SetColumnSpan(TextInputPrompt, 1);
                tblMainLayout.SetColumnSpan(TextInputInputBox, 3);
                tblMainLayout.SetCellPosition(TextInputInputBox, new TableLayoutPanelCellPosition(1, 0));
            }

            // This runs for every layout. _ckbProtect still exists even when the chart layout has
            // removed it from the form.
            _ckbProtect.Text = _resources.GetString("ProtectSheetDialog_ckbProtect");
            _ckbProtect.CheckedChanged += OnProtectCheckedChanged;

            _lbOptions.ItemCheck += OnOptionItemCheck;

            // This is set after the handler is attached, so the change from the default unchecked
            // state fires it and enables OK.
            _ckbProtect.Checked = true;
        }

        protected override bool CapsLockVisible
        {
            get
            {
                return true;
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // The unprotect, legacy and chart layouts put focus in the password box. The worksheet
            // options layout instead turns AutoSize off, so the resizable form is no longer fitted
            // to its contents.
            if (_isProtected || _legacyProtect || _sheet.Type == GrapeCity.Spreadsheet.WorksheetType.Chart)
            {
                ActiveControl = TextInputInputBox;
            }
            else
            {
                AutoSize = false;
            }
        }

        /// <summary>
        /// Keeps item 0 (select locked cells) from being checked while item 1 (select unlocked
        /// cells) is unchecked: checking 0 also checks 1, and unchecking 1 also unchecks 0. The
        /// nested SetItemChecked raises ItemCheck for the other item, which matches neither rule,
        /// so nothing recurses further.
        /// </summary>
        private void OnOptionItemCheck(object sender, ItemCheckEventArgs e)
        {
                if (e.Index == 0
                    && e.NewValue == CheckState.Checked)
                {
                    _lbOptions.SetItemChecked(1, true);
                }
                else if (e.Index == 1
                    && e.NewValue == CheckState.Unchecked)
                {
                    _lbOptions.SetItemChecked(0, false);
                }
        }

        private void OnProtectCheckedChanged(object sender, EventArgs e)
        {
            // OK can be pressed only while the protect check box is checked.
            this.TextInputOkButton.Enabled = _ckbProtect.Checked;
        }

        /// <summary>
        /// Lets an option's mnemonic toggle it. This applies when focus is outside the password
        /// box, or Alt is the only modifier, and Ctrl is not held. The key code is compared with
        /// the uppercased character after the first '&amp;' in each item's text; for example,
        /// "&amp;Sort" and the S key both give 83. A match toggles the item (so OnOptionItemCheck
        /// still applies), selects and focuses the list, and consumes the key. With an empty list
        /// nothing matches and base handling runs.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (ActiveControl != TextInputInputBox || (keyData & Keys.Modifiers) == Keys.Alt)
            {
                if ((keyData & Keys.Control) != Keys.Control)
                {
                    var keys = (keyData & Keys.KeyCode);

                    foreach (LockOption item in _lbOptions.Items)
                    {
                        var text = item.Item2;
                        var idx = text.IndexOf("&");

                        if (idx != -1
                            && Char.ToUpper(text[idx + 1]) == (int)keys)
                        {
                            var s = _lbOptions.Items.IndexOf(item);

                            if (s != -1)
                            {
                                _lbOptions.SetItemChecked(s, !_lbOptions.GetItemChecked(s));

                                _lbOptions.SelectedIndex = s;

                                if (!_lbOptions.Focused)
                                {
                                    _lbOptions.Focus();
                                }

                                return true;
                            }
                        }
                    }
                }
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Builds the lock mask from the dialog and runs the protect command; password is null when
        /// the box was left empty.
        /// </summary>
        private void ProtectSheet(string password)
        {
            var spread = (_sheet as global::SpreadWorksheetAdapter).ActiveView.RalraNo;
            GrapeCity.Spreadsheet.Commands.Command c = null;

            if (_sheet.Type == GrapeCity.Spreadsheet.WorksheetType.Chart)
            {
                // Chart sheets always get ProtectChartObjectsAndScenarios, plus EditObjects when
                // the objects box is checked.
                var locks = GrapeCity.Spreadsheet.ChartLocks.ProtectChartObjectsAndScenarios;
                if (_cbObjects.Checked)
                    locks |= GrapeCity.Spreadsheet.ChartLocks.EditObjects;

                c = GrapeCity.Spreadsheet.Commands.SheetActionsCommand.ProtectSheet(_sheet as GrapeCity.Spreadsheet.Charts.IChart, locks, password);
                spread.UndoManager.Execute(c);

                return;
            }

            var checkedItemsCount = _lbOptions.CheckedItems.Count;
            var itemsCount = _lbOptions.Items.Count;

            // A checked item means the action stays allowed, so its flag is left out of the mask.
            // No items checked gives All, all items checked gives None, and otherwise each
            // unchecked item's flag is ORed in. For example, with only items 0 and 1 checked out
            // of 15, the mask holds the other 13 flags.
            var wksheetLocks = checkedItemsCount == 0 ? GrapeCity.Spreadsheet.WorksheetLocks.All : GrapeCity.Spreadsheet.WorksheetLocks.None;

            if (checkedItemsCount > 0 && checkedItemsCount != itemsCount)
            {
                for (var i = 0; i < itemsCount; i++)
                {
                    if (!_lbOptions.GetItemChecked(i))
                        wksheetLocks |= ((LockOption)_lbOptions.Items[i]).Item1;
                }
            }

            //Match Desktop, force users to UsePivotTable
            wksheetLocks |= GrapeCity.Spreadsheet.WorksheetLocks.UsePivotTable;

            c = GrapeCity.Spreadsheet.Commands.SheetActionsCommand.ProtectSheet(_sheet as GrapeCity.Spreadsheet.IWorksheet, wksheetLocks, password);
            // The command runs through the UndoManager of the view that owns the sheet.
            spread.UndoManager.Execute(c);

            // Applies when the new mask forbids selecting locked cells but allows unlocked ones.
            // If the active cell is locked, it is moved one cell to the right; legacy mode skips
            // this step.
            if (!_legacyProtect
                && (wksheetLocks & GrapeCity.Spreadsheet.WorksheetLocks.SelectedUnLockedCells) == 0
                && (wksheetLocks & GrapeCity.Spreadsheet.WorksheetLocks.SelectedLockedCells) != 0)
            {
                var s = (_sheet as GrapeCity.Spreadsheet.Worksheet);
                int activeRow;
                int activeColumn;

                s.View.GetActiveCell(out activeRow, out activeColumn);

                if (s.ContainsLockedCell(activeRow, activeColumn, activeRow, activeColumn))
                {
                    GrapeCity.Spreadsheet.Commands.Command ignore;

                    (_sheet as GrapeCity.Spreadsheet.Worksheet).View.MoveOneCell(GrapeCity.Spreadsheet.Direction.Right, out ignore, true, true, true);
                }
            }
        }

        /// <summary>
        /// When protecting with a non-empty password, the form is made invisible through Opacity 0
        /// while ConfirmPassword asks for the password again. A null result brings the form back
        /// with nothing changed, false shows a mismatch warning and reselects the text, and true
        /// protects. An empty box protects with a null password.
        /// </summary>
        protected override void OnAccept()
        {
            var spread = (_sheet as global::SpreadWorksheetAdapter).ActiveView.RalraNo;

            if (!_isProtected) //protecting
            {
                if (!string.IsNullOrEmpty(TextInputInputBox.Text))
                {
                    this.Opacity = 0;

                    var valid = ConfirmPassword(this, TextInputInputBox.Text);

                    if (null == valid)
                    {
                        this.Opacity = 1;

                        return;
                    }
                    else if (!valid.Value)
                    {
                        this.Opacity = 1;

                        MessageBox.Show(_resources.GetString("ProtectSheetDialog_WarningPasswordNotIdentical"),
                            _resources.GetString("ProtectSheetDialog_TitlePasswordProtect"), MessageBoxButtons.OK, MessageBoxIcon.Warning);

                        TextInputInputBox.SelectAll();
                        TextInputInputBox.Focus();

                        return;
                    }

                    ProtectSheet(TextInputInputBox.Text);
                }
                else
                {
                    ProtectSheet(null);
                }
            }
            else //unprotecting
            {
                // Unprotecting passes the typed text as the password. If the command fails,
                // DialogResult is set to Cancel, a warning is shown, and the state update below is
                // skipped.
                GrapeCity.Spreadsheet.Commands.Command c = GrapeCity.Spreadsheet.Commands.SheetActionsCommand.UnprotectSheet(_sheet, TextInputInputBox.Text);

                if (!spread.UndoManager.Execute(c).Success)
                {
                    DialogResult = DialogResult.Cancel;

                    MessageBox.Show(_resources.GetString("ProtectSheetDialog_WarningPasswordNotCorrect"),
                        _resources.GetString("ProtectSheetDialog_TitlePasswordProtect"), MessageBoxButtons.OK, MessageBoxIcon.Warning);

                    return;
                }
            }

            // After a successful change, the UI manager gets a full-update state event (only if it
            // is a SpreadWinUIManager), and then the dialog closes with OK.
            var uiManager = this._sheet.Workbook.WorkbookSet.UIManager as SpreadWinUIManager;

            uiManager?.RaiseStateChanged(GrapeCity.Spreadsheet.UI.StateEventArgs.GetFullUpdateEventArgs(default(GrapeCity.Spreadsheet.UI.StateType)));

            DialogResult = DialogResult.OK;
        }

        private bool? ConfirmPassword(Form parent, string sendText)
        {
            // The one-element array is handed to ConfirmPasswordDialog so that dialog can write
            // its outcome. result[0] stays null unless the dialog sets it, and OnAccept treats
            // null as an abandoned confirmation.
            bool?[] result = new bool?[1];

            using (var dlg = new ConfirmPasswordDialog(_sheet, sendText, result))
            {
                dlg.ShowDialog(parent);
            }

            return result[0];
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing
                && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the option controls and sets default English texts and the '*' password mask,
        /// then calls InitializeLocalization while the form and both layouts are suspended. The
        /// localized texts and the chosen layout replace these defaults before the final resume and
        /// PerformLayout calls.
        /// </summary>
        private void InitializeComponent()
        {
            _optionsLayout = new TableLayoutPanel();
            _lbOptions = new ProtectionOptionsList();
            _ckbProtect = new CheckBox();
            _lblOptions = new Label();

            //
            // TextInputInputBox
            //
            TextInputInputBox.Width = 288;
            TextInputInputBox.PasswordChar = '*';

            TextInputPrompt.Text = "&Password to unprotect sheet:";

            _optionsLayout.SuspendLayout();
            tblMainLayout.SuspendLayout();
            SuspendLayout();

            //
            // _ckbProtect
            //
            _ckbProtect.AutoSize = true;
            _ckbProtect.Name = "ckbProtect";
            _ckbProtect.TabIndex = 2;
            _ckbProtect.Text = "Protect worksheet and &contents of locked cells";
            _ckbProtect.UseVisualStyleBackColor = true;

            //
            // _lbOptions
            //
            _lbOptions.Dock = DockStyle.Fill;
            _lbOptions.IntegralHeight = false;
            _lbOptions.Size = new System.Drawing.Size(200, 0);

            //
            // lblOptions
            //
            _lblOptions.Name = "lblOptions";
            _lblOptions.AutoSize = true;
            _lblOptions.Text = "Allow all users of this worksheet to";

            //
            // _optionsLayout
            //
            _optionsLayout.AutoSize = true;
            _optionsLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _optionsLayout.Dock = DockStyle.Fill;
            _optionsLayout.ColumnCount = 1;
            _optionsLayout.ColumnStyles.Add(new ColumnStyle());
            _optionsLayout.Controls.Add(_ckbProtect, 0, 0);
            _optionsLayout.Controls.Add(_lblOptions, 0, 1);
            _optionsLayout.Controls.Add(_lbOptions, 0, 2);
            _optionsLayout.RowCount = 3;
            _optionsLayout.RowStyles.Add(new RowStyle());
            _optionsLayout.RowStyles.Add(new RowStyle());
            _optionsLayout.RowStyles.Add(new RowStyle());
            _optionsLayout.Margin = new Padding(1);

            //
            // ProtectSheetDialog
            //
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            Name = "ProtectSheetDialog";
            ShowIcon = false;

            InitializeLocalization();

            _optionsLayout.ResumeLayout(false);
            _optionsLayout.PerformLayout();

            tblMainLayout.ResumeLayout(false);
            tblMainLayout.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}

/// <summary>
/// A checked list of LockOption items that toggles on a single click, paints each item itself, and
/// lets Tab move through the items before leaving the list.
/// </summary>
internal class ProtectionOptionsList : CheckedListBox
{
    public ProtectionOptionsList()
    {
        DoubleBuffered = true;

        CheckOnClick = true;
    }

    /// <summary>
    /// The check glyph sits in a square as high as the item, offset equally on both axes, and the
    /// text starts at x equal to the item height. For example, a 16-pixel item with a 13-pixel
    /// glyph gives an offset of (16 - 13) / 2 = 1.
    /// </summary>
    protected override void OnDrawItem(DrawItemEventArgs e)
    {
        var glyphSize = CheckBoxRenderer.GetGlyphSize(e.Graphics, System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal);
        var adjustTopPixel = (e.Bounds.Height - glyphSize.Width) / 2;
        var isChecked = GetItemChecked(e.Index);
        var item = Items[e.Index] as LockOption;
        StringFormat stringFormat = null;
        SizeF labelSize = SizeF.Empty;

        // With compatible rendering, the StringFormat shows '&' prefixes as underlines and the
        // text is measured in the width left after the glyph square. The same StringFormat is used
        // for drawing and then disposed.
        if (UseCompatibleTextRendering)
        {
            stringFormat = new StringFormat() { HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show };

            labelSize = e.Graphics.MeasureString(item.Item2, e.Font, e.Bounds.Width - e.Bounds.Height, stringFormat);
        }
        else
        {
            labelSize = TextRenderer.MeasureText(e.Graphics, item.Item2, e.Font);
        }

        // Only the measured text area is cleared to the window colour and gets the focus frame;
        // the glyph square is drawn over as is.
        var labelRectangle = new Rectangle(e.Bounds.Height, e.Bounds.Top, (int)Math.Ceiling(labelSize.Width), (int)Math.Ceiling(labelSize.Height));

        e.Graphics.FillRectangle(SystemBrushes.Window, labelRectangle);

        CheckBoxRenderer.DrawCheckBox(e.Graphics, new Point(adjustTopPixel, e.Bounds.Top + adjustTopPixel),
            isChecked ? System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal : System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal);

        if ((e.State & DrawItemState.Focus) != 0)
        {
            ControlPaint.DrawFocusRectangle(e.Graphics, labelRectangle);
        }

        if (UseCompatibleTextRendering)
        {
            e.Graphics.DrawString(item.Item2, Font, SystemBrushes.WindowText,
                new Rectangle(e.Bounds.Height, e.Bounds.Top, e.Bounds.Width - e.Bounds.Height, e.Bounds.Height), stringFormat);

            stringFormat.Dispose();
        }
        else
        {
            TextRenderer.DrawText(e.Graphics, item.Item2, Font, new Point(e.Bounds.Height, e.Bounds.Top), SystemColors.WindowText);
        }
    }

    /// <summary>
    /// Tab and Shift+Tab move the selection one item down or up and consume the key. At the last
    /// item Tab, or at the first item Shift+Tab, goes to base handling instead. With nothing
    /// selected, Tab selects item 0.
    /// </summary>
    protected override bool ProcessDialogKey(Keys keyData)
    {
        if (keyData == Keys.Tab)
        {
            if (SelectedIndex < Items.Count - 1)
            {
                SelectedIndex++;

                return true;
            }
        }
        else if (keyData == (Keys.Shift | Keys.Tab))
        {
            if (SelectedIndex > 0)
            {
                SelectedIndex--;

                return true;
            }
        }

        return base.ProcessDialogKey(keyData);
    }

    /// <summary>
    /// Entering the list forward selects the first item and entering backward selects the last, so
    /// Tab stepping starts from the matching end.
    /// </summary>
    protected override void Select(bool directed, bool forward)
    {
        base.Select(directed, forward);

        SelectedIndex = forward
            ? 0
            : Items.Count - 1;
    }
}
