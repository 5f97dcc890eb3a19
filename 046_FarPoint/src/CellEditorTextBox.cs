/*
 * Edits one spreadsheet cell in place as a formula text box, adding a data-validation suggestion
 * list, a sorted pickup list from UIHelper.GetPickupDropDownList, Ctrl+B/I/U font toggles and
 * context-menu hooks. LeaveCell binds the worksheet and loads the cell's style, text and caret
 * position. EnterCell and BeginEdit raise events and call ResetEditor, which drops the worksheet
 * and the lazily built lists. Worksheet-dependent members therefore work only between LeaveCell
 * and the next reset. Both lists share one popup whose Tag marks the kind: null for validation
 * suggestions, true for pickup items. The edited value is read back through ResolveCellValue, the
 * CurrentValue family, or WriteEditedValue.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Dialogs;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.UI;
using RichTextBoxEx = FarPoint.Win.Spread.Controls.RichTextBoxEx;

// セル編集用のTextBox
internal class CellEditorTextBox : FormulaTextBox, IFormulaEditor2, IRichTextEditor, IEditorHost
{
    /// <summary>
    /// Ctrl+1; IsInputKey returns false for it unless the editor text is a formula, so the text box
    /// does not take it as input.
    /// </summary>
    private static readonly Keys FormatCellsShortcut = Keys.Control | Keys.D1;

    private Worksheet worksheet;
    /// <summary>
    /// Separates "not yet queried" from "queried, no list", because suggestionList is legitimately
    /// null when the cell has no validation rule.
    /// </summary>
    private bool suggestionListLoaded;
    private GrapeCity.Spreadsheet.IFormatter formatter;
    /// <summary>
    /// Starts as CellValue.Invalid. ResolveCellValue returns it unchanged once it is valid, and
    /// EnsureCellValue overwrites it.
    /// </summary>
    private CellValue cellValue;
    private bool needsUpdate;
    /// <summary>
    /// Cleared on every text change, so the next CurrentValue, NumberFormatInfo or IsEditing read
    /// recomputes the value once.
    /// </summary>
    private bool cellValueResolved;
    private GrapeCity.Spreadsheet.NumberFormat numberFormat;
    private FarPoint.Win.VerticalAlignment alignVert;
    /// <summary>
    /// When true, arrow keys stay in the editor as caret moves, and Left/Right close the suggestion
    /// popup instead of committing an item.
    /// </summary>
    private bool caretNavigation;
    /// <summary>
    /// Chooses the rich-text branch of WriteEditedValue. It is set by SetEditText for RichText cell
    /// values, or by paste and format messages in WndProc while inputTracking is on.
    /// </summary>
    private bool richTextInput;
    /// <summary>
    /// Off while LeaveCell loads content and while ApplyFont2 runs, so that programmatic formatting
    /// does not flip richTextInput.
    /// </summary>
    private bool inputTracking;
    private bool suppressSuggestions;
    private bool wrapText;
    /// <summary>
    /// Filter last applied to the validation list; ShowSuggestions refilters only when the filter
    /// changes or the list is not already showing.
    /// </summary>
    private string lastFilter;
    private DataValidationSuggestionList suggestionList;
    /// <summary>
    /// Null means not built yet; an empty array means the cell has no pickup values.
    /// </summary>
    private DataValidationSuggestionItem[] pickupItems;
    /// <summary>
    /// Created on first use by SuggestionPopup and shared by both lists; its Tag tells which list
    /// is showing.
    /// </summary>
    private AutoCompleteList<DataValidationSuggestionItem> suggestionPopup;
    /// <summary>
    /// Set only when LeaveCell runs in the locked state; ProcessCmdKey lets F2 toggle caret
    /// navigation only when it is true.
    /// </summary>
    private bool startedByKey;
    /// <summary>
    /// Used by ApplyStyleFormat and assigned to ZoomFactor in LeaveCell, while LeaveCell itself
    /// computes styles at a zoom of 1.
    /// </summary>
    private float zoomFactor = 1F;

    public new event EventHandler SelectionChanged;

    public event EventHandler FormatChanged;

    public event EventHandler ValidationChanged;

    public CellEditorTextBox(float zoomFactor) : base(true, false, false) {
        this.zoomFactor = zoomFactor;
        // Invalid so that the first ResolveCellValue builds the value instead of returning a stale
        // one.
        this.cellValue = CellValue.Invalid;
        base.ShowFormatMenu = true;
    }

    private protected override bool AcceptsEnterKey {
        get {
            return true;
        }
    }

    private protected override bool TracksTextChanges {
        get {
            // Formula text tracking follows the spread's AllowUserFormulas setting.
            return this.Spread.AllowUserFormulas;
        }
    }

    internal bool PendingComment {
        get { return this.wrapText; }
    }

    /// <summary>
    /// Pickup リストの要素を返します。
    /// </summary>
    private DataValidationSuggestionItem[] PickupItems {
        // Built once per cell, sorted case-insensitively in the current culture, with each string
        // passed as both arguments of its item; for example "pear", "Apple", "fig" becomes Apple,
        // fig, pear.
        get {
            if (this.pickupItems == null) {
                int row = this.EditingRow, column = this.EditingColumn;
                var strings = UIHelper.GetPickupDropDownList(this.worksheet, row, column);
                if (strings != null) {
                    strings.Sort(StringComparer.CurrentCultureIgnoreCase);
                    int length = strings.Count;
                    this.pickupItems = new DataValidationSuggestionItem[length];
                    for (int i = 0; i < length; i++) {
                        string item = strings[i];
                        this.pickupItems[i] = new DataValidationSuggestionItem(item, item);
                    }
                }
                else {
                    // Caches the empty result so a cell without pickup values is not queried
                    // again.
                    this.pickupItems = EmptyArray<DataValidationSuggestionItem>.Instance;
                }
            }
            return this.pickupItems;
        }
    }

    private DataValidationSuggestionList SuggestionList {
        get {
            // Looks up the validation rule at the editing cell once; the ?. leaves the list null
            // when there is no rule, and the flag still stops further lookups.
            if (this.suggestionListLoaded == false) {
                int row = this.EditingRow, column = this.EditingColumn;
                GrapeCity.Spreadsheet.DataValidation validation = this.worksheet.DataValidations[row, column];
                this.suggestionList = validation?.GetSuggestionList(row, column);
                this.suggestionListLoaded = true;
            }
            return this.suggestionList;
        }
    }

    private bool IsSuggestionListVisible {
        get { return this.suggestionPopup != null && this.suggestionPopup.Visible; }
    }

    protected override void OnKeyDown(KeyEventArgs e) {
        bool checkShortcuts = true;
        // While a popup is open, navigation and commit keys go to it before the editor or the
        // shortcuts see them.
        if (this.IsSuggestionListVisible) {
            switch (e.KeyCode) {
                case Keys.PageUp:
                case Keys.PageDown:
                case Keys.Up:
                case Keys.Down:
                    // Modified vertical keys are not forwarded, but they are still marked handled
                    // so the caret does not move under the open list.
                    if (e.Modifiers == Keys.None) {
                        this.suggestionPopup.ForwardKeyDown(e);
                    }
                    e.Handled = true;
                    checkShortcuts = false;
                    break;
                case Keys.Left:
                case Keys.Right:
                    // In caret navigation mode Left/Right only close the list; otherwise they
                    // commit the current item and move to the neighbouring cell.
                    if (this.caretNavigation) {
                        this.HideSuggestionList();
                    }
                    else {
                        this.ApplySuggestionItem(this.suggestionPopup.CurrentIndex, e.KeyCode == Keys.Left ? GrapeCity.Spreadsheet.Direction.Left : GrapeCity.Spreadsheet.Direction.Right);
                    }
                    checkShortcuts = false;
                    break;
                case Keys.Tab:
                    // Shift+Tab commits and moves left, plain Tab moves right.
                    this.ApplySuggestionItem(this.suggestionPopup.CurrentIndex, (e.Modifiers & Keys.Shift) != 0 ? GrapeCity.Spreadsheet.Direction.Left : GrapeCity.Spreadsheet.Direction.Right);
                    checkShortcuts = false;
                    break;
                case Keys.Enter:
                    int index = this.suggestionPopup.CurrentIndex;
                    // A Tag of null means the validation list is showing: its item is committed
                    // and the selection moves down.
                    if (this.suggestionPopup.Tag == null) {
                        this.ApplySuggestionItem(index, GrapeCity.Spreadsheet.Direction.Down);
                        checkShortcuts = false;
                        break;
                    }
                    // The pickup item replaces the text, which raises TextChanged; suppression
                    // keeps that change from reopening the validation list.
                    this.suppressSuggestions = true;
                    this.ApplyPickupItem(index);
                    this.HideSuggestionList();
                    this.suppressSuggestions = false;
                    e.Handled = true;
                    return;
                default:
                    // Any other key is swallowed while the pickup list is open, so typing cannot
                    // change the text under it.
                    if (this.IsPickupDroppedDown) {
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                        return;
                    }
                    break;
            }
        }

        // Only Ctrl on its own qualifies, so Ctrl+Shift+B falls through to the base handling. The
        // font carries just the toggled attribute: a bold selection gets Bold false from Ctrl+B.
        if (checkShortcuts && e.Modifiers == Keys.Control) {
            IRichTextEditor editor = this;
            GrapeCity.Spreadsheet.Font font = GrapeCity.Spreadsheet.Font.Empty;
            bool apply = true;
            switch (e.KeyCode) {
                case Keys.I:
                    font.Italic = !editor.SelectionFont.Italic;
                    e.SuppressKeyPress = true;
                    break;
                case Keys.B:
                    font.Bold = !editor.SelectionFont.Bold;
                    break;
                case Keys.U:
                    font.Underline = editor.SelectionFont.Underline != UnderlineStyle.None ? UnderlineStyle.None : UnderlineStyle.Single;
                    break;
                default:
                    apply = false;
                    break;
            }
            // A handled shortcut returns without calling the base, so the key gets no other
            // processing.
            if (apply) {
                editor.ApplyFont(font, -1, 0);
                return;
            }
        }

        base.OnKeyDown(e);
    }

    protected override void OnMouseDown(MouseEventArgs e) {
        // After a click, arrow keys move the caret rather than leaving the cell.
        this.caretNavigation = true;
        this.HideSuggestionList();
        base.OnMouseDown(e);
    }

    protected override bool ShouldResetFormat {
        get {
            return false;
        }
    }

    protected override bool AllowUndo {
        get {
            return true;
        }
    }

    internal void ShowPickupItems() {
        DataValidationSuggestionItem[] items = this.PickupItems;
        // An empty pickup list opens no popup.
        if (items.Length != 0) {
            this.ShowSuggestionPopup(items, true);
        }
    }

    public bool IsDataValidationDroppedDown {
        get {
            var popup = this.suggestionPopup;
            // Tag null marks the validation list; IsPickupDroppedDown tests the opposite.
            return popup != null && popup.Visible && popup.Tag == null;
        }
    }

    public void ShowDataValidationList(string filter) {
        // Guarded so that a second call cannot reach ShowSuggestions with an unchanged filter,
        // which would close the open list.
        if (this.IsDataValidationDroppedDown == false) {
            this.ShowSuggestions(filter);
        }
    }

    public void HideDataValidationList() {
        if (this.IsDataValidationDroppedDown) {
            this.HideSuggestionList();
        }
    }

    public bool IsPickupDroppedDown {
        get {
            var popup = this.suggestionPopup;
            return popup != null && popup.Visible && popup.Tag != null;
        }
    }

    public void ShowPickupList() {
        if (this.IsPickupDroppedDown == false) {
            this.ShowPickupItems();
        }
    }

    public void HidePickupList() {
        if (this.IsPickupDroppedDown) {
            this.HideSuggestionList();
        }
    }

    private protected override ContextMenuStrip BuildContextMenu(RalraNo owner) {
        var contextMenu = base.BuildContextMenu(owner);
        // If the base menu still ends with the Format Cells entry, the pick-list entry is appended
        // and the handlers are attached once. Otherwise the last entry, which after an earlier
        // call is that pick-list entry, is set visible.
        if (contextMenu.Items[contextMenu.Items.Count - 1].Name == FORMAT_CELL_CONTEXT_NAME) {
            contextMenu.Items.Add(new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("ContextMenu.PickDropDownList"), null, null, "PickDropDownList"));
            contextMenu.ItemClicked += OnContextMenuItemClicked;
            contextMenu.Opening += OnContextMenuOpening;
        }
        else {
            contextMenu.Items[contextMenu.Items.Count - 1].Visible = true;
        }
        return contextMenu;
    }

    /// <summary>
    /// Static handlers find their editor through SourceControl, so one handler serves every
    /// instance that shares the menu.
    /// </summary>
    private static void OnContextMenuOpening(object sender, CancelEventArgs e) {
        var cm = (ContextMenuStrip)sender;
        var tb = cm.SourceControl as CellEditorTextBox;
        if (tb != null) {
            var worksheet = (SpreadWorksheet2)tb.worksheet;
            var view = worksheet.SheetView.RalraNo.ActiveView;

            // Format Cells is disabled while the editor text counts as a formula for the editing
            // cell.
            cm.Items[FORMAT_CELL_CONTEXT_NAME].Enabled =
                !UIHelper.IsInputtedFormula(worksheet, view.EditingRowModelIndex, view.EditingColumnModelIndex, tb.Text, null, false);
        }
    }

    private static void OnContextMenuItemClicked(object sender, ToolStripItemClickedEventArgs e) {
        var cm = (ContextMenuStrip)sender;
        var tb = cm.SourceControl as CellEditorTextBox;
        if (tb != null) {
            if (e.ClickedItem.Name == "PickDropDownList") {
                tb.ShowPickupItems();
            }
        }
    }

    bool IFormulaEditor2.CanCut {
        get {
            return false;
        }
    }

    public TextBoxBase EditorTextBox {
        get {
            return this;
        }
    }

    public FarPoint.Win.HorizontalAlignment AlignHorz { get => FarPoint.Win.HorizontalAlignment.Left; set { } }

    public FarPoint.Win.VerticalAlignment AlignVert {
        get {
            return this.alignVert;
        }
        set {
            if (this.alignVert != value) {
                this.alignVert = value;
            }
        }
    }

    private int EditingRow {
        get {
            var ws = (SpreadWorksheet2)this.worksheet;
            // Model index of the cell being edited in the active view; needs worksheet set by
            // LeaveCell and a SpreadWorksheet2 instance.
            return ws.SheetView.RalraNo.ActiveView2.EditingRowModelIndex;
        }
    }

    private int EditingColumn {
        get {
            var ws = (SpreadWorksheet2)this.worksheet;
            return ws.SheetView.RalraNo.ActiveView2.EditingColumnModelIndex;
        }
    }

    public CellValue ResolveCellValue(int row, int col, out bool needUpdate) {
        // A valid cached value is returned with the update flag saved when it was built.
        if (this.cellValue.IsValid()) {
            needUpdate = this.needsUpdate;
            return this.cellValue;
        }

        string editorText = this.Text;
        RichText current = null;

        // When the user has not modified the text and the cell already holds RichText with the
        // same plain text, that object is reused and no update is reported.
        if (this.Modified == false) {
            RichText text = this.worksheet.GetValue(row, col) as RichText;
            if (text != null
                && text.Text == editorText) {
                current = text;
            }
        }

        if (current != null) {
            needUpdate = false;
            this.cellValue.Object = current;
        }
        else {
            // Otherwise the value is built from the editor, also filling numberFormat and the
            // update flag.
            this.cellValue = UniversalCellType.CreateCellValue(this.worksheet, row, col, this, out this.numberFormat, out needUpdate);
        }

        this.needsUpdate = needUpdate;
        return this.cellValue;
    }

    private AutoCompleteList<DataValidationSuggestionItem> SuggestionPopup {
        get {
            var list = this.suggestionPopup;
            if (list == null) {
                // Created on first use, with ItemChosen wired once; Dispose releases it.
                this.suggestionPopup = list = new AutoCompleteList<DataValidationSuggestionItem>(this, null, null, null);
                list.ReserveIconSpace = false;
                list.ShowFocusRectangle = false;
                list.PreserveFocus = false;
                list.SelectOnMouseUp = true;
                list.SelectedBackColor = System.Drawing.Color.FromArgb(217, 217, 217);
                list.HoverBackColor = System.Drawing.Color.FromArgb(229, 243, 255);
                list.HoverSelectedBackColor = System.Drawing.Color.FromArgb(204, 232, 255);
                list.FocusBorderColor = System.Drawing.Color.FromArgb(153, 209, 255);
                list.ItemChosen += this.OnSuggestionItemChosen;
            }
            return list;
        }
    }

    private void OnSuggestionItemChosen(object sender, IntelliSenseItemEventArgs e) {
        int index = e.Position;
        // A negative position means no item was chosen.
        if (index >= 0) {
            if (this.suggestionPopup.Tag == null) {
                this.ApplySuggestionItem(index, GrapeCity.Spreadsheet.Direction.None);
                return;
            }
            this.ApplyPickupItem(index);
        }
    }

    private void ApplyPickupItem(int index) {
        // Replaces the whole editor text with the item text while editing stays open.
        DataValidationSuggestionItem item = ((DataValidationSuggestionItem[])this.suggestionPopup.ItemSource)[index];
        base.SelectAll();
        this.SelectedText = item.Text;
    }

    private void ApplySuggestionItem(int index, GrapeCity.Spreadsheet.Direction direction) {
        // Editing is cancelled first, and the view applies the item and moves only if it actually
        // left edit mode. Mouse choices pass Direction.None.
        DataValidationSuggestionItem item = ((DataValidationSuggestionItem[])this.suggestionPopup.ItemSource)[index];
        var spread = ((SpreadWorksheet2)this.worksheet).SheetView.RalraNo.ActiveView2;
        spread.CancelCellEditing();
        if (spread.EditMode == false) {
            spread.ApplySuggestion(item, direction);
        }
    }

    private void HideSuggestionList() {
        if (this.IsSuggestionListVisible) {
            this.suggestionPopup.HideWindow();
        }
    }

    internal override void UpdatePopupPositions(bool exceptNotFocused, bool hideOnly = false) {
        // A visible suggestion popup is hidden instead of moved, and the base repositioning is
        // skipped in that case.
        if (this.IsSuggestionListVisible) {
            this.suggestionPopup.HideWindow();
            return;
        }
        base.UpdatePopupPositions(exceptNotFocused, hideOnly);
    }

    protected override void Dispose(bool disposing) {
        if (this.suggestionPopup != null) {
            this.suggestionPopup.Dispose();
            this.suggestionPopup = null;
        }
        base.Dispose(disposing);
    }

    protected override void OnLostFocus(EventArgs e) {
        this.HideSuggestionList();
        base.OnLostFocus(e);
    }

    protected override void OnTextChanged(EventArgs ev) {
        // The text changed, so the next CurrentValue-style read must rebuild the cell value.
        this.cellValueResolved = false;
        base.OnTextChanged(ev);
        // No filtering during IME composition; the list is refreshed from a later text change.
        if (this.isComposing == false) {
            this.ShowSuggestions(this.Text);
        }
    }

    private protected override void OnAutoCompleteKey(string newText, string oldText, KeyPressEventArgs e) {
        // When suggestions open for the new text, the text is set directly and the key marked
        // handled. The previous suppression value is restored rather than false, so an outer
        // caller's suppression is kept.
        if (this.ShowSuggestions(newText)) {
            var backup = this.suppressSuggestions;
            this.suppressSuggestions = true;
            this.Text = newText;
            e.Handled = true;
            this.suppressSuggestions = backup;
        }
    }

    private protected override void OnAutoCompleteChanged() {
        var spread = this.Spread;
        var sv = spread.ActiveView2;
        // Mirrors the text into the formula bar, raises the spread's edit-change event, then
        // ValidationChanged.
        sv.FormulaTextBox?.SetFormulaText(this.Text, false, true);
        spread.RaiseEditChange(sv, this, sv.editRow, sv.editColumn);
        this.OnValidationChanged();
    }

    private bool ShowSuggestions(string filter) {
        // Returns true only when a popup was shown. It needs a visible, focused editor bound to a
        // worksheet and no suppression.
        if (!this.suppressSuggestions && base.Visible && base.ContainsFocus && this.worksheet != null) {
            var list = this.SuggestionList;
            if (list != null) {
                // An empty list is dropped; since the loaded flag stays set, later calls skip it
                // and return false without a query.
                if (list.Count == 0) {
                    this.suggestionList = null;
                    return false;
                }
                // Rebuilds when the filter changed, the list is hidden, or the pickup list is
                // showing. Typing "ap" then "app" refilters; the same filter while the validation
                // list is open closes it.
                if (this.lastFilter != filter || this.IsSuggestionListVisible == false || this.suggestionPopup.Tag != null) {
                    this.lastFilter = filter;
                    var filteredList = list.Filter(filter);
                    if (filteredList.Length != 0) {
                        this.ShowSuggestionPopup(filteredList, false);
                        return true;
                    }
                }
                // Also reached when the filter matches nothing, closing a list left from the
                // previous filter.
                this.HideSuggestionList();
            }
        }
        return false;
    }

    private void ShowSuggestionPopup(DataValidationSuggestionItem[] filteredList, bool pickup) {
        var list = this.SuggestionPopup;
        if (pickup) {
            // Tag records which list the popup holds, for the key and click handlers.
            list.Tag = true;
        }
        else {
            list.Tag = null;
        }
        list.SetItems(null, filteredList, null);
        ((AnchoredFloatingForm)list).AnchorLocation = new System.Drawing.Point(0, base.Height + 3);
        list.ShowAnchored(null);
    }

    bool IEditorHost.IsMultiline {
        get {
            return false;
        }
    }

    void IEditorHost.ApplyStyle(Sign2 sign) {
        // Sign2.Positive opens the validation list unfiltered (null filter); any other value opens
        // the pickup list.
        if (sign == Sign2.Positive) {
            this.ShowSuggestions(null);
            return;
        }
        this.ShowPickupItems();
    }

    void IEditorHost.Refresh() {
        this.HideSuggestionList();
    }

    void IEditorHost.SetCaretPosition(int start) {
        // Collapses the selection at start; if a syntax entry exists, its span is selected from
        // one character after its CharIndex.
        base.Select(start, 0);

        // Highlight any range already typed (by keyboard)
        SyntaxHighlightEntry e = this.GetSyntaxEntry(false);
        if (e.Count > 0) {
            e = e[0];
            base.Select(e.CharIndex + 1, e.CharLength);
        }
    }

    bool IEditorHost.IsDirty {
        get {
            // Reports whether a suggestion popup is visible.
            return this.IsSuggestionListVisible;
        }
    }

    void IEditorHost.SetValue(object value) {
        // RichText is loaded with its runs. Other values are stringified and tried as RTF, falling
        // back to plain text when the RichTextBox rejects the string.
        if (value != null) {
            RichText rt = value as RichText;
            if (rt != null) {
                this.LoadRichText(this.worksheet.Workbook, rt);
                return;
            }

            string text = value as string;
            if (text == null) {
                text = value.ToString();
            }

            try {
                this.Rtf = text;
            }
            catch {
                this.Text = text;
            }
        }
        else if (this.Text.Length != 0) {
            this.Rtf = null;
        }
    }

    private protected override bool IsAnyPopupVisible {
        get {
            // Covers both the base IntelliSense popup and this editor's suggestion popup.
            return base.IsIntelliSenseVisible || this.IsSuggestionListVisible;
        }
    }

    protected override bool IsInputKey(Keys keyData) {
        Keys key = keyData & Keys.KeyCode;

        // The cell editor should be dismissed when pressing arrow keys
        if (this.caretNavigation == false
            && this.IsAnyPopupVisible == false) {
            if (key >= Keys.Left && key <= Keys.Down) {
                return false;
            }
        }

        // Tab goes to the host unless a popup is open, where OnKeyDown uses it to commit.
        if (key == Keys.Tab
            && this.IsAnyPopupVisible == false) {
            return false;
        }

        // Shift+F3, and Ctrl+1 when the text is not a formula, are handed to the host.
        if ((keyData & (Keys.Shift | Keys.F3)) == (Keys.Shift | Keys.F3)
            || ((keyData & FormatCellsShortcut) == FormatCellsShortcut
                && UIHelper.IsInputtedFormula(this.worksheet, this.EditingRow, this.EditingColumn, this.Text, null, false) == false)) {
            return false;
        }

        return base.IsInputKey(keyData);
    }

    internal override void ReplaceSelection(FormulaReference[] references, bool select, bool notify) {
        // After references are inserted, arrow keys move within the text.
        this.caretNavigation = true;
        base.ReplaceSelection(references, select, notify);
        this.OnValidationChanged();
    }

    protected override void WndProc(ref Message msg) {
        switch (msg.Msg) {
            case 0x007B /* WM_CONTEXTMENU */:
                var contextMenu = this.ContextMenuStrip;
                if (contextMenu != null) {
                    var spread = this.Spread;
                    // Only when BeforeRightClick handlers exist is the event raised, with the
                    // mouse position in client coordinates.
                    if (spread != null && spread.HasBeforeRightClickHandlers()) {
                        System.Drawing.Point location = Control.MousePosition;
                        location = base.PointToClient(location);
                        var args = new MouseEventArgs(Control.MouseButtons, 1, location.X, location.Y, 0);
                        BeforeRightClickEventArgs e = spread.RaiseBeforeRightClick(this, args, contextMenu, ContextMenuType.CellEditing);
                        if (e != null) {
                            // Cancelled: the message goes to the default procedure only, and
                            // base.WndProc, which would show this editor's menu, is skipped.
                            if (e.Cancel) {
                                this.DefWndProc(ref msg);
                                return;
                            }
                            else if (e.ContextMenuStrip != contextMenu) {
                                // ContextMenuStripが他のものに変更されたら、右クリックをキャンセルして、あらためて表示する。

                                const int Shift = 16;
                                const int LowWordMask = 0xFFFF;

                                // The lParam of WM_CONTEXTMENU holds screen coordinates, x in the
                                // low word and y in the high word; they are converted to client
                                // coordinates for the replacement menu.
                                int pos = (int)msg.LParam;
                                int y = pos >> Shift;
                                int x = pos & LowWordMask;
                                this.DefWndProc(ref msg);
                                System.Drawing.Point point = base.PointToClient(new System.Drawing.Point(x, y));
                                e.ContextMenuStrip.Show(this, point);
                                return;
                            }
                        }
                    }
                }
                break;
            case 0x0302 /* WM_PASTE */:
            case 0x0440 /* EM_PASTESPECIAL */:
            case 0x0444 /* EM_SETCHARFORMAT */:
            case 0x0447 /* EM_SETPARAFORMAT */:
            case 0x04DF:
                // Pasted or reformatted content may carry formatting. Once input tracking is on,
                // these messages switch the commit path to rich text, and the flag stays set until
                // the next LeaveCell.
                if (this.richTextInput == false && this.inputTracking == true) {
                    this.richTextInput = true;
                }
                break;
        }
        base.WndProc(ref msg);
    }

    bool IEditorHost.TryCommit(bool fullEdit) {
        // Commit is decided by FormulaTextBox.IsFormulaForWorksheet for the current text.
        return FormulaTextBox.IsFormulaForWorksheet(this.worksheet, this, this.Text, fullEdit);
    }

    public CellValue CurrentValue {
        get {
            // Uses the editing cell, unlike ResolveCellValue, which takes its cell from the
            // caller.
            this.EnsureCellValue();
            return this.cellValue;
        }
    }

    public GrapeCity.Spreadsheet.NumberFormat NumberFormatInfo {
        get {
            this.EnsureCellValue();
            return this.numberFormat;
        }
    }

    public bool IsEditing {
        get {
            this.EnsureCellValue();
            return this.needsUpdate;
        }
    }

    private void EnsureCellValue() {
        if (this.cellValueResolved == false) {
            // Rebuilds value, number format and update flag together, once per text change.
            UniversalCellType.UpdateCellValue(this.worksheet, this.EditingRow, this.EditingColumn, this, out this.cellValue, out this.numberFormat, out this.needsUpdate);
            this.cellValueResolved = true;
        }
    }

    internal void WriteEditedValue(ref CellValue value) {
        if (this.richTextInput == true) {
            RichText rt = RichTextBoxEx.GetRichText(this, false);
            // Rich text without runs is stored as plain text; otherwise the RichText object is
            // stored.
            if (rt.RunCount == 0) {
                value.Text = rt.Text;
            }
            else {
                value.Object = rt;
            }
        }
        else {
            // Plain text is stored with newlines normalized by RichTextBoxEx.
            value.Text = RichTextBoxEx.NormalizeNewlines(this.Text);
        }
    }

    public void EnterCell(IWorksheet worksheet, int row, int col, DirectionHolder direction) {
        // Tracking stays off until the next LeaveCell finishes loading.
        this.inputTracking = false;
        // The direction is wrapped in event args only when one is given; otherwise null args are
        // sent.
        this.FormatChanged?.Invoke(this, direction == null ? null : new ReturnEventArgs<DirectionHolder>(direction));
        this.ResetEditor();
    }

    public void BeginEdit(IWorksheet worksheet, int row, int col) {
        this.inputTracking = false;
        this.SelectionChanged?.Invoke(this, EventArgs.Empty);
        this.ResetEditor();
    }

    private void ResetEditor() {
        RalraNo fp = this.Spread;
        // Argument tips are hidden and pending ranges cleared only once the spread has left edit
        // mode.
        if (fp != null && fp.EditMode == false) {
            this.HideArgumentTip();
            fp.FormulaEditor?.HideArgumentTip();
            fp.ActiveView.ClearPendingRanges();
        }

        // Drops the worksheet and the cached lists, so the next cell queries its own validation
        // and pickup values.
        this.worksheet = null;
        this.formatter = null;
        this.suggestionList = null;
        this.suggestionListLoaded = false;
        this.pickupItems = null;
    }

    public void ApplyStyleFormat(ref StyleFormat format) {
        // Styles the editor at the stored zoom factor and keeps the resulting formatter, colors
        // and font.
        CellEditor.ApplyCellStyle(this.worksheet.Workbook, null, null, false, ref format, this.zoomFactor,
            out string _, out System.Drawing.Font font, out System.Drawing.Color backColor, out System.Drawing.Color foreColor,
            out System.Windows.Forms.HorizontalAlignment _, out GrapeCity.Spreadsheet.IFormatter cellFormatter, true);
        this.formatter = cellFormatter;
        this.BackColor = backColor;
        this.ForeColor = foreColor;
        this.Font = font;
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
        // F2 switches between caret and cell navigation, but only when editing began with a
        // keypress.
        if (keyData == Keys.F2 && this.startedByKey) {
            this.caretNavigation = !this.caretNavigation;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    public void LeaveCell(IWorksheet worksheet, int row, int col, EditorState2 state) {
        Worksheet sheet = (Worksheet)worksheet;
        this.worksheet = sheet;
        Workbook workbook = sheet.Workbook;
        bool byKey;
        object value = state.Tag;

        CfExecutedResult result;
        // The render style is normalized only when GetRenderStyle reports success; format is a ref
        // into result, so it sees that normalization.
        if (sheet.Workbook.Styles.GetRenderStyle(sheet, row, col, CellRenderOptions.None, out result)) {
            sheet.Workbook.Styles.Normalize(ref result);
        }
        ref StyleFormat format = ref result.Format;
        object editValue = state.State;

        // Display text, colors and alignment are computed at zoom 1, and the zoom is applied later
        // through ZoomFactor.
        CellEditor.ApplyCellStyle(workbook, value, editValue, state.IsActive, ref format, 1F,
            out string text, out System.Drawing.Font _, out System.Drawing.Color backColor, out System.Drawing.Color foreColor,
            out System.Windows.Forms.HorizontalAlignment halign, out GrapeCity.Spreadsheet.IFormatter cellFormatter, false);

        // Reset before loading; SetEditText sets it again for RichText values.
        this.richTextInput = false;
        this.wrapText = format.Alignment.WrapText;
        // Paired with EndUpdate(false) at the end of the method.
        this.BeginUpdate();
        this.formatter = cellFormatter;
        this.BackColor = backColor;
        this.ForeColor = foreColor;
        // Loaded single-line with wrapping off; word wrap is turned on only after the text and
        // caret are set.
        this.Multiline = false;
        base.WordWrap = false;

        // In the locked state: no event args means caret navigation, a mouse start enables it only
        // when there is text, and anything else disables it.
        if (state.IsLocked) {
            byKey = state.EventArguments is KeyPressEventArgs;
            this.startedByKey = byKey;
            if (state.EventArguments == null) {
                this.caretNavigation = true;
            }
            else if (state.EventArguments is MouseEventArgs) {
                this.caretNavigation = text.Length > 0;
            }
            else {
                this.caretNavigation = false;
            }
        }
        else if (state.EventArguments is KeyPressEventArgs) {
            byKey = true;
            this.caretNavigation = false;
        }
        else {
            byKey = false;
            this.caretNavigation = value != null;
        }

        ((IRichTextEditor)this).ApplyFont(format.Font, -2, 0);

        // Runs the control action on the edit value. A RichText value is cloned before a quote
        // prefix is added, the apostrophe gets the cell font, and Rtf is cleared afterward.
        if (editValue != null && state.IsActive == false && state.ControlAction != null) {
            RichText rt = editValue as RichText;
            if (rt != null) {
                if (format.QuotePrefix) {
                    rt = rt.Clone();
                    rt.Overwrite(0, 0, "'");
                    rt.Format(0, 1, format.Font);
                }
                this.LoadRichText(workbook, rt);
            }
            else {
                CellEditor.ApplyCellStyle(workbook, editValue, editValue, false, ref format, 1F,
                    out string formattedText, out System.Drawing.Font _, out System.Drawing.Color _, out System.Drawing.Color _,
                    out System.Windows.Forms.HorizontalAlignment _, out GrapeCity.Spreadsheet.IFormatter _, false);
                this.Text = formattedText;
            }
            state.ControlAction.Invoke(this);
            this.Rtf = null;
        }

        SetEditText(value, text, ref format);
        this.ZoomFactor = this.zoomFactor;

        // Right or center alignment is applied to all text, then the selection is collapsed again.
        if (halign == System.Windows.Forms.HorizontalAlignment.Right || halign == System.Windows.Forms.HorizontalAlignment.Center) {
            base.SelectAll();
            this.SelectionAlignment = halign;
            base.SelectionLength = 0;
        }

        if (state.IsEnabled) {
            // A busy state selects all text; otherwise the caret goes to the clicked character or
            // the end of the text.
            if (state.IsBusy) {
                base.SelectAll();
            }
            else {
                int index;
                if (state.EventArguments is MouseEventArgs) {
                    System.Drawing.Point position = base.PointToClient(Control.MousePosition);
                    // Clamped so a pointer above the control maps to the first line.
                    if (position.Y < 0) {
                        position.Y = 0;
                    }
                    index = this.GetCharIndexFromPosition(position);
                    System.Drawing.Point position2 = this.GetPositionFromCharIndex(index);
                    // GetPositionFromCharIndex gives a character's left edge. If character 3
                    // starts at x 35 and the pointer is at x 40, the caret goes to index 4.
                    if (position.X > position2.X) {
                        index++;
                    }
                }
                else {
                    index = this.Text.Length;
                }
                base.Select(index, 0);
            }
        }

        bool oldSuppress = this.suppressSelectionSync;
        // Selection sync is suppressed while word wrap is turned on; if that changes Text, the
        // content is loaded again.
        this.suppressSelectionSync = true;
        string stored = this.Text;
        base.WordWrap = true;
        if (stored != this.Text) {
            SetEditText(value, text, ref format);
        }
        this.suppressSelectionSync = oldSuppress;
        this.EndUpdate(false);
        // Only from here do paste and format messages mark rich-text input.
        this.inputTracking = true;

        // Local helper that loads the text box from the cell value, capturing workbook and byKey.
        void SetEditText(object cellData, string displayText, ref StyleFormat style) {
            RichText richText = cellData as RichText;
            if (richText != null) {
                this.richTextInput = true;
                // The clone keeps the quote prefix and the clearing from altering the cell's own
                // RichText.
                richText = richText.Clone();
                if (style.QuotePrefix) {
                    richText.Overwrite(0, 0, "'");
                    richText.Format(0, 1, style.Font);
                }
                // Typing into the cell starts from empty content.
                if (byKey) {
                    richText.Overwrite(0, richText.Length, string.Empty);
                }
                this.LoadRichText(workbook, richText);
                return;
            }
            if (byKey) {
                displayText = "";
            }
            this.Text = displayText;
        }
    }

    private protected override void ApplyFont2(System.Drawing.Font font) {
        bool b = this.inputTracking;
        // Suspends tracking so that setting SelectionFont, which sends a character-format message,
        // does not mark rich-text input; the previous state is then restored.
        this.inputTracking = false;

        this.SelectionFont = font;

        this.inputTracking = b;
    }

    public bool IsReadOnly {
        get {
            string text = this.Text;
            // True only for non-empty text containing a line feed.
            return !string.IsNullOrEmpty(text) && text.IndexOf('\n') >= 0;
        }
    }

    void IEditorHost.Reset2() {
        // Toggles the spread's Insert Function dialog with no argument.
        BuiltInDialogs.ToggleInsertFunction(this.Spread, null);
    }

    private void OnValidationChanged() {
        this.ValidationChanged?.Invoke(this, EventArgs.Empty);
    }

    string IEditorHost.SelectedText {
        get {
            return base.SelectedText;
        }
        // Changing the selection text through the host also raises ValidationChanged.
        set {
            base.SelectedText = value;
            this.OnValidationChanged();
        }
    }

    /// <summary>
    /// The public SelectionChanged declared with new is a separate event raised by BeginEdit;
    /// IRichTextEditor subscribers instead get the base text box's event.
    /// </summary>
    event EventHandler IRichTextEditor.SelectionChanged {
        add { base.SelectionChanged += value; }
        remove { base.SelectionChanged -= value; }
    }

    event EventHandler IEditorHost.TextChanged {
        add { base.TextChanged += value; }
        remove { base.TextChanged -= value; }
    }
}
