/*
 * A spreadsheet cell editor built on a formula text box that adds a floating list of suggestions
 * under the edited text. One AutoCompleteWindow serves two lists: data-validation suggestions,
 * filtered by the current text as the user types (Tag null), and a pickup list of the column's
 * earlier entries (Tag true), opened from the context menu or a caret-placement request.
 * BeginEditWithOptions binds the worksheet, resolves style and text, and sets how arrow keys
 * behave. BeginEdit and BeginEditWithHandler raise their events and then clear the per-edit caches
 * through EndEditCore. The cell value is computed lazily and kept until the text changes, and keys
 * are routed either to the open list or to the grid.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.UI;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Controls;
using FarPoint.Win.Spread.Dialogs;
using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
using KeyPressEventArgs = System.Windows.Forms.KeyPressEventArgs;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
using Font = System.Drawing.Font;
using Color = System.Drawing.Color;
using Point = System.Drawing.Point;
using HorizontalAlignment = System.Windows.Forms.HorizontalAlignment;
using Worksheet = GrapeCity.Spreadsheet.Worksheet;
using Workbook = GrapeCity.Spreadsheet.Workbook;

internal class DropDownFormulaTextBox : FormulaTextBox, IFormulaEditor2, IRichTextEditor, ICellEditor
{
    #region Private field members
    /// <summary>
    /// Bound in BeginEditWithOptions and set to null by EndEditCore; most members cast it to
    /// SpreadWorksheetAdapter, and ShowSuggestions does nothing while it is null.
    /// </summary>
    private Worksheet worksheet;
    /// <summary>
    /// Separates "not looked up yet" from "looked up and null", so a cell without validation is
    /// queried only once per edit; EndEditCore resets it.
    /// </summary>
    private bool suggestionListLoaded;
    private IFormatter formatter;
    /// <summary>
    /// Passed to ResolveEditorStyle in ApplyStyle and assigned to ZoomFactor after text is loaded
    /// in BeginEditWithOptions.
    /// </summary>
    private float zoomFactor = 1f;
    /// <summary>
    /// Cache used by GetCellValue and filled by EnsureCellValue; it starts Invalid so the first
    /// GetCellValue call computes it.
    /// </summary>
    private CellValue cellValue;
    private bool isFormula;
    /// <summary>
    /// Cleared on every text change so the next CurrentValue, CurrentNumberFormat or IsEditing read
    /// recomputes through EnsureCellValue.
    /// </summary>
    private bool isValueCurrent;
    private NumberFormat numberFormat;
    private FarPoint.Win.VerticalAlignment verticalAlignment;
    /// <summary>
    /// When false, IsInputKey hands arrow keys to the grid unless a popup is open, and Left or
    /// Right on an open list commit the highlighted item; when true they move the caret and only
    /// close the list.
    /// </summary>
    private bool arrowKeysMoveCaret;
    /// <summary>
    /// Chooses in ApplyCellValue between storing rich text and storing plain text; set by
    /// LoadEditorText for RichText input and by WndProc for paste or format messages once editing
    /// has started.
    /// </summary>
    private bool hasRichFormatting;
    /// <summary>
    /// True only after BeginEditWithOptions finishes, so format messages sent while the editor is
    /// being set up do not mark the content as rich.
    /// </summary>
    private bool isEditingStarted;
    /// <summary>
    /// Blocks ShowSuggestions while the editor assigns its own text, so that assignment does not
    /// refilter or reopen the list.
    /// </summary>
    private bool suppressSuggestions;
    private bool wrapText;
    /// <summary>
    /// Text the validation list was last filtered with; repeating the same text while that list is
    /// open skips refiltering.
    /// </summary>
    private string lastFilterText;
    private DataValidationSuggestionList suggestionList;
    /// <summary>
    /// Null means not built yet for this edit; EndEditCore clears it.
    /// </summary>
    private DataValidationSuggestionItem[] pickupItems;
    /// <summary>
    /// Created on first use by DropDown; Tag null marks the validation list and Tag true marks the
    /// pickup list.
    /// </summary>
    private AutoCompleteWindow<DataValidationSuggestionItem> dropDown;
    /// <summary>
    /// Used as a mask in IsInputKey: the key matches only when every one of these bits is set in
    /// keyData.
    /// </summary>
    private static readonly Keys FormatCellsKeys = Keys.LButton | Keys.ShiftKey | Keys.Space | Keys.Control;
    /// <summary>
    /// Backing delegates for the Cancelled and ValueChanged events.
    /// </summary>
    private System.EventHandler cancelled;
    private System.EventHandler valueChanged;
    /// <summary>
    /// F2 toggles arrow-key behaviour only in edits that a key press started.
    /// </summary>
    private bool startedByKeyPress;

    /// <summary>
    /// Window message ids examined in WndProc; the last five are the paste and rich-edit formatting
    /// messages that mark the content as rich.
    /// </summary>
    private const int WM_CONTEXTMENU = 0x007B;
    private const int WM_PASTE = 0x0302;
    private const int EM_PASTESPECIAL = 0x0440;
    private const int EM_SETCHARFORMAT = 0x0444;
    private const int EM_SETPARAFORMAT = 0x0447;
    private const int EM_SETFONTSIZE = 0x04DF;

    #endregion

    #region Public events
    /// <summary>
    /// Subscription is lock-free: combine with a snapshot of the field, store only if the field
    /// still holds that snapshot, otherwise retry with the newer value. BeginEdit raises this
    /// event.
    /// </summary>
    public event System.EventHandler Cancelled
    {
        add
        {
            System.EventHandler eventHandler = cancelled;
            System.EventHandler eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                System.EventHandler value2 = (System.EventHandler)System.Delegate.Combine(eventHandler2, value);
                eventHandler = System.Threading.Interlocked.CompareExchange(ref cancelled, value2, eventHandler2);
            }
            while ((object)eventHandler != eventHandler2);
        }
        remove
        {
            System.EventHandler eventHandler = cancelled;
            System.EventHandler eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                System.EventHandler value2 = (System.EventHandler)System.Delegate.Remove(eventHandler2, value);
                eventHandler = System.Threading.Interlocked.CompareExchange(ref cancelled, value2, eventHandler2);
            }
            while ((object)eventHandler != eventHandler2);
        }
    }

    /// <summary>
    /// Forwards the interface event to the control's own SelectionChanged.
    /// </summary>
    event System.EventHandler IRichTextEditor.SelectionChanged
    {
        add
        {
            this.SelectionChanged += value;
        }
        remove
        {
            this.SelectionChanged -= value;
        }
    }
    /// <summary>
    /// Same compare-and-swap subscription as Cancelled; BeginEditWithHandler raises it with the
    /// DirectionHolder wrapped in ReturnEventArgs, or with null args.
    /// </summary>
    public event System.EventHandler ValueChanged
    {
        add
        {
            System.EventHandler eventHandler = this.valueChanged;
            System.EventHandler eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                System.EventHandler value2 = (System.EventHandler)System.Delegate.Combine(eventHandler2, value);
                eventHandler = System.Threading.Interlocked.CompareExchange(ref this.valueChanged, value2, eventHandler2);
            }
            while ((object)eventHandler != eventHandler2);
        }
        remove
        {
            System.EventHandler eventHandler = this.valueChanged;
            System.EventHandler eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                System.EventHandler value2 = (System.EventHandler)System.Delegate.Remove(eventHandler2, value);
                eventHandler = System.Threading.Interlocked.CompareExchange(ref this.valueChanged, value2, eventHandler2);
            }
            while ((object)eventHandler != eventHandler2);
        }
    }

    /// <summary>
    /// Mapped onto TextChanged, so subscribers are called on every text change and not only when a
    /// value is committed.
    /// </summary>
    event System.EventHandler ICellEditor.Committed
    {
        add
        {
            this.TextChanged += value;
        }
        remove
        {
            this.TextChanged -= value;
        }
    }

    #endregion

    #region Constructors
    public DropDownFormulaTextBox(float zoomFactor) : base(true, false, false)
    {
        this.zoomFactor = zoomFactor;
        // Invalid makes the first GetCellValue call compute the value instead of returning a
        // cached one.
        cellValue = CellValue.Invalid;
        base.SpreadMenuEnabled = true;
    }
    #endregion

    #region Private properties/methods
    private protected override bool ShowsAutoComplete => true;

    /// <summary>
    /// Focus handling follows whether the spread allows users to type formulas.
    /// </summary>
    private protected override bool ProcessesFocus => Spread.AllowUserFormulas;

    /// <summary>
    /// Returns the wrap-text flag read from the cell's format when editing began.
    /// </summary>
    internal bool ActiveComment => wrapText;

    private DataValidationSuggestionItem[] PickupItems
    {
        get
        {
            // Built once per edit from the column's earlier entries and sorted
            // case-insensitively for the current culture. When there are none it is an empty
            // array, never null.
            if (pickupItems == null)
            {
                var row = EditRow;
                var col = EditColumn;
                var values = UIHelper.GetPickupDropDownList(worksheet, row, col);
                if (values != null)
                {
                    // Sorts the returned list in place; for example "b", "A", "c" becomes "A",
                    // "b", "c", and each string is used as both item text and value.
                    values.Sort(StringComparer.CurrentCultureIgnoreCase);
                    var count = values.Count;
                    pickupItems = new DataValidationSuggestionItem[count];
                    for (var i = 0; i < count; i++)
                    {
                        var s = values[i];
                        pickupItems[i] = new DataValidationSuggestionItem(s, s);
                    }
                }
                else
                {
                    pickupItems = EmptyArray<DataValidationSuggestionItem>.Instance;
                }
            }
            return pickupItems;
        }
    }

    /// <summary>
    /// Looks up the data validation at the edit cell once per edit and keeps the result even when
    /// it is null.
    /// </summary>
    private DataValidationSuggestionList SuggestionList
    {
        get
        {
            if (!suggestionListLoaded)
            {
                var row = EditRow;
                var col = EditColumn;
                var dv = worksheet.DataValidations[row, col];
                suggestionList = (dv != null) ? dv.GetSuggestionList(row, col) : null;
                suggestionListLoaded = true;
            }
            return suggestionList;
        }
    }

    private bool IsDropDownVisible
    {
        get
        {
            return dropDown != null && dropDown.Visible;
        }
    }

    /// <summary>
    /// While the list is open, navigation keys drive it and Tab, Return, Left and Right can commit
    /// or apply the highlighted item; other keys are swallowed only for the pickup list. Ctrl+I,
    /// Ctrl+B and Ctrl+U then toggle italic, bold and underline on the selection.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
        if (IsDropDownVisible)
        {
            var key = e.KeyCode;
            switch (key)
            {
                case Keys.PageUp:
                case Keys.PageDown:
                case Keys.Up:
                case Keys.Down:
                    // Keys with a modifier are not forwarded but are still marked handled.
                    if (e.Modifiers == Keys.None)
                        dropDown.ForwardKeyToList(e);
                    e.Handled = true;   //さもないとテキストボックスのキャレットが移動する
                    break;
                case Keys.Left:
                case Keys.Right:
                    {
                        if (arrowKeysMoveCaret)
                        {
                            HideDropDown();
                        }
                        else
                        {
                            // Left and Right pass different Direction values, which
                            // CommitSuggestion hands on to the active view.
                            CommitSuggestion(dropDown.CurrentIndex, (e.KeyCode == Keys.Left) ? (GrapeCity.Spreadsheet.Direction)2 : (GrapeCity.Spreadsheet.Direction)4);
                        }
                        break;
                    }

                case Keys.Tab:
                    // Shift+Tab passes the same Direction as Left and plain Tab the same as Right.
                    CommitSuggestion(dropDown.CurrentIndex, (((e.Modifiers & Keys.Shift) != 0)
                        ? (GrapeCity.Spreadsheet.Direction)2 : (GrapeCity.Spreadsheet.Direction)4));
                    break;
                case Keys.Return:
                    {
                        var index = dropDown.CurrentIndex;
                        // Null Tag means the validation list, whose choice is committed to the
                        // cell at once; the pickup list only copies the item into the editor.
                        if (dropDown.Tag == null)
                        {
                            CommitSuggestion(index, (GrapeCity.Spreadsheet.Direction)1);
                            break;
                        }
                        // Keeps the text change made by ApplySuggestion from running
                        // ShowSuggestions and reopening the list.
                        suppressSuggestions = true;
                        ApplySuggestion(index);
                        HideDropDown();
                        suppressSuggestions = false;
                        e.Handled = true;  //こうしないとピックアップリストを表示させたまま改行コードを挿入する。
                        return;
                    }
                default:
                    if (IsPickupDroppedDown)
                    {
                        e.Handled = true;       //このキーコードをControlに渡さない
                        e.SuppressKeyPress = true;  //完全にこのキーを無効化してBeepを鳴らさないようにする
                        return;
                    }
                    break;
            }
        }
        switch (e.Modifiers)
        {
            case Keys.Control:
                {
                    var rte = (IRichTextEditor)this;
                    // Starts from an empty font so that only the toggled attribute is applied to
                    // the selection.
                    var font = GrapeCity.Spreadsheet.Font.Empty;
                    switch (e.KeyCode)
                    {
                        case Keys.I:
                            font.Italic = !rte.SelectionFont.Italic;
                            e.SuppressKeyPress = true;
                            break;
                        case Keys.B:
                            font.Bold = !rte.SelectionFont.Bold;
                            break;
                        case Keys.U:
                            // Any underline style other than None counts as underlined, so the
                            // toggle removes it; otherwise Single is applied.
                            font.Underline = ((rte.SelectionFont.Underline != GrapeCity.Spreadsheet.UnderlineStyle.None)
                                ? GrapeCity.Spreadsheet.UnderlineStyle.None : GrapeCity.Spreadsheet.UnderlineStyle.Single);
                            break;
                        default:
                            base.OnKeyDown(e);
                            return;
                    }
                    rte.ApplyFont(font, -1, 0);
                    return;
                }
        }
        base.OnKeyDown(e);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        // A mouse click puts arrow keys into caret mode for the rest of the edit and closes any
        // list.
        arrowKeysMoveCaret = true;
        HideDropDown();
        base.OnMouseDown(e);
    }

    protected override bool ShouldResetFormat => false;
    protected override bool AllowUndo => true;

    /// <summary>
    /// Opens the pickup list only when the column has at least one entry; an empty array leaves it
    /// closed.
    /// </summary>
    internal void ShowPickupItems()
    {
        var list = PickupItems;
        if (list.Length > 0)
        {
            ShowDropDown(list, true);
        }
    }

    public bool IsDataValidationDroppedDown
    {
        get
        {
            var dd = dropDown;
            // Null Tag identifies the validation list.
            return dd != null && dd.Visible && dd.Tag == null;
        }
    }

    public void ShowDataValidationList(string initialText)
    {
        // Checked first because ShowSuggestions closes the list when called again with unchanged
        // text while the validation list is open.
        if (IsDataValidationDroppedDown == false)
        {
            ShowSuggestions(initialText);
        }
    }

    public void HideDataValidationList()
    {
        if (IsDataValidationDroppedDown)
        {
            HideDropDown();
        }
    }

    public bool IsPickupDroppedDown
    {
        get
        {
            var dd = dropDown;
            // Non-null Tag identifies the pickup list.
            return dd != null && dd.Visible && dd.Tag != null;
        }
    }

    public void ShowPickupList()
    {
        if (!IsPickupDroppedDown)
        {
            ShowPickupItems();
        }
    }

    public void HidePickupList()
    {
        if (IsPickupDroppedDown)
        {
            HideDropDown();
        }
    }
    #endregion

    #region static private events
    /// <summary>
    /// Holds one shared delegate per event so every menu built by BuildContextMenu gets the same
    /// static handlers; they find the editor through SourceControl.
    /// </summary>
    private static class ContextMenuHandlers
    {
        public static System.Windows.Forms.ToolStripItemClickedEventHandler ItemClicked;
        public static System.ComponentModel.CancelEventHandler Opening;
    }
    /// <summary>
    /// When the base menu ends with the format-cells item, appends a pick-list item and hooks the
    /// shared handlers; otherwise the menu's last item is made visible.
    /// </summary>
    private protected override System.Windows.Forms.ContextMenuStrip BuildContextMenu(FarPoint.Win.Spread.RalraNo spread)
    {
        var cm = base.BuildContextMenu(spread);
        if (cm.Items[cm.Items.Count - 1].Name == FORMAT_CELL_CONTEXT_NAME)
        {
            cm.Items.Add(new System.Windows.Forms.ToolStripMenuItem(SpreadResources.p_ab.GetString("ContextMenu.PickDropDownList"), null, null, "PickDropDownList"));
            cm.ItemClicked += ContextMenuHandlers.ItemClicked ?? (ContextMenuHandlers.ItemClicked = new System.Windows.Forms.ToolStripItemClickedEventHandler(OnContextMenuItemClicked));
            cm.Opening += ContextMenuHandlers.Opening ?? (ContextMenuHandlers.Opening = new System.ComponentModel.CancelEventHandler(OnContextMenuOpening));
        }
        else
        {
            cm.Items[cm.Items.Count - 1].Visible = true;
        }
        return cm;
    }

    private static void OnContextMenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
    {
        var cm = (System.Windows.Forms.ContextMenuStrip)sender;
        var editor = cm.SourceControl as DropDownFormulaTextBox;
        if (editor != null)
        {
            var adapter = (SpreadWorksheetAdapter)editor.worksheet;
            var vu = adapter.ActiveView.RalraNo.ActiveView;
            // Format Cells is disabled while the current text counts as formula input for the edit
            // cell.
            cm.Items[FORMAT_CELL_CONTEXT_NAME].Enabled = !UIHelper.IsInputtedFormula(adapter, vu.ActiveEditRow, vu.ActiveEditColumn, editor.Text, null, false);
        }
    }

    private static void OnContextMenuItemClicked(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
    {
        var cm = (System.Windows.Forms.ContextMenuStrip)sender;
        var editor = cm.SourceControl as DropDownFormulaTextBox;
        if (editor != null)
        {
            switch (e.ClickedItem.Name)
            {
                case "PickDropDownList":
                    editor.ShowPickupItems();
                    break;
            }
        }
    }
    #endregion

    #region IEditor implementation

    bool IFormulaEditor2.HasSelection => false;

    public System.Windows.Forms.TextBoxBase HostTextBox => this;

    /// <summary>
    /// Always Left; the setter ignores the value.
    /// </summary>
    public FarPoint.Win.HorizontalAlignment AlignHorz
    {
        get { return FarPoint.Win.HorizontalAlignment.Left; }
        set { }
    }

    public FarPoint.Win.VerticalAlignment AlignVert
    {
        get { return this.verticalAlignment; }
        set
        {
            if (this.verticalAlignment != value)
            {
                this.verticalAlignment = value;
            }
        }
    }

    #endregion

    #region Editing-related properties/methods

    /// <summary>
    /// Requires a bound SpreadWorksheetAdapter; reads the active edit row and column from its
    /// book's active view.
    /// </summary>
    private int EditRow => ((SpreadWorksheetAdapter)worksheet).SpreadBook.ts.ActiveView2.ActiveEditRow;

    private int EditColumn => ((SpreadWorksheetAdapter)worksheet).SpreadBook.ts.ActiveView2.ActiveEditColumn;

    /// <summary>
    /// Three paths: a valid cached value is returned with its saved formula flag; if the text is
    /// unmodified and the stored cell value is RichText whose Text equals this control's Rtf
    /// string, that object is reused as non-formula; otherwise the value is built by
    /// UniversalCellType. The row and col arguments are used here, not EditRow and EditColumn.
    /// </summary>
    public CellValue GetCellValue(int row, int col, out bool isFormula)
    {
        if (cellValue.IsValid())
        {
            isFormula = this.isFormula;
            return cellValue;
        }
        string s = this.Rtf;
        if (!Modified)
        {
            var rt = ((WorksheetBase)worksheet).GetValue(row, col) as RichText;
            if (rt != null && rt.Text == s)
            {
                isFormula = false;
                cellValue.Object = rt;
                this.isFormula = isFormula;
                return cellValue;
            }
        }
        cellValue = UniversalCellType.CreateCellValue(worksheet, row, col, this, out numberFormat, out isFormula);
        this.isFormula = isFormula;
        return cellValue;
    }

    #endregion

    #region Event handlers

    /// <summary>
    /// Creates the list window on first use with this editor as owner: the list never takes focus
    /// and a click accepts an item, so clicking a validation item commits it through
    /// OnDropDownSelectionChanged.
    /// </summary>
    private AutoCompleteWindow<DataValidationSuggestionItem> DropDown
    {
        get
        {
            var dd = dropDown;
            if (dd == null)
            {
                dropDown = dd = new AutoCompleteWindow<DataValidationSuggestionItem>(this, null, null, null);
                dd.ReserveIconColumn = false;
                dd.ShowFocusRect = false;
                dd.AllowListFocus = false;
                dd.AcceptOnClick = true;
                dd.SelectionColor = Color.FromArgb(unchecked((int)0xFFD9D9D9));
                dd.HoverColor = Color.FromArgb(unchecked((int)0xFFE5F3FF));
                dd.HoverSelectionColor = Color.FromArgb(unchecked((int)0xFFCCE8FF));
                dd.FocusBorderColor = Color.FromArgb(unchecked((int)0xFF99D1FF));
                dd.SelectionChanged += OnDropDownSelectionChanged;
            }
            return dd;
        }
    }

    private void OnDropDownSelectionChanged(object sender, ItemChangedEventArgs e)
    {
        // Negative indexes are ignored; a validation choice commits with Direction 0 while a
        // pickup choice only replaces the editor text.
        if (e.Index >= 0)
        {
            if (dropDown.Tag == null)
            {
                CommitSuggestion(e.Index, (GrapeCity.Spreadsheet.Direction)0);
            }
            else
            {
                ApplySuggestion(e.Index);
            }
        }
    }

    /// <summary>
    /// Replaces the whole text with the item text by selecting all and then setting SelectedText;
    /// index must lie within the current ItemsSource.
    /// </summary>
    private void ApplySuggestion(int index)
    {
        var item = ((DataValidationSuggestionItem[])dropDown.ItemsSource)[index];
        SelectAll();
        this.SelectedText = item.Text;
    }

    #endregion

    #region Dropped-down list
    /// <summary>
    /// Cancels editing on the active view and passes the chosen item and direction to m_azh only if
    /// the view has left edit mode.
    /// </summary>
    private void CommitSuggestion(int index, GrapeCity.Spreadsheet.Direction direction)
    {
        var chosen = ((DataValidationSuggestionItem[])dropDown.ItemsSource)[index];
        var vu = ((SpreadWorksheetAdapter)worksheet).View.RalraNo.ActiveView2;
        vu.CancelCellEditing();
        if (vu.EditMode == false)
        {
            vu.m_azh(chosen, direction);
        }
    }

    private void HideDropDown()
    {
        if (IsDropDownVisible)
        {
            dropDown.HideFloating();
        }
    }

    #endregion

    /// <summary>
    /// While the list is open, a layout update only closes it and skips the base layout.
    /// </summary>
    internal override void UpdatePopupLayout(bool fireClosing, bool swallowModDown = false)
    {
        if (IsDropDownVisible)
        {
            dropDown.HideFloating();
        }
        else
        {
            base.UpdatePopupLayout(fireClosing, swallowModDown);
        }
    }
    protected override void Dispose(bool disposing)
    {
        // The list window is owned here, so it is disposed and cleared before the base control.
        if (dropDown != null)
        {
            dropDown.Dispose();
            dropDown = null;
        }
        base.Dispose(disposing);
    }

    protected override void OnLostFocus(System.EventArgs e)
    {
        HideDropDown();
        base.OnLostFocus(e);
    }

    protected override void OnTextChanged(System.EventArgs e)
    {
        // Marked stale before the base raises TextChanged, so Committed subscribers that read
        // CurrentValue get a recomputed value.
        isValueCurrent = false;
        base.OnTextChanged(e);
        // Text loaded programmatically does not refilter the validation list.
        if (this.isLoadingText == false)
        {
            ShowSuggestions(Text);
        }
    }

    /// <summary>
    /// text is the text the key would produce; when it shows suggestions, it is assigned directly
    /// and the key marked handled so the character is not inserted twice.
    /// </summary>
    private protected override void OnKeyPressHook(string text, string rtf, KeyPressEventArgs e)
    {
        var b = ShowSuggestions(text);
        if (b)
        {
            var orgLock = suppressSuggestions;   //入力補完したので選択文字を置き換えるため、イベント通知を抑止します
            suppressSuggestions = true;
            this.Text = text;
            e.Handled = true;
            suppressSuggestions = orgLock;
        }
    }

    /// <summary>
    /// Copies the accepted text into the view's formula text box, reports the edit change for the
    /// active cell and raises EditStarted.
    /// </summary>
    private protected override void OnAutoCompleteAccepted()
    {
        var sp = Spread;
        var vu = sp.ActiveView2;
        vu.FormulaTextBox?.SetTextInternal(Text, false, true);
        sp.RaiseEditChange(vu, this, vu.ActiveRow, vu.ActiveColumn);
        RaiseEditStarted();
    }

    /// <summary>
    /// Returns true only when the validation list was shown with at least one matching item. It
    /// needs a visible, focused editor, a bound worksheet and no suppression; an open pickup list
    /// is always replaced by a refiltered validation list.
    /// </summary>
    private bool ShowSuggestions(string val)
    {
        if (!suppressSuggestions && Visible && this.ContainsFocus && (worksheet != null))
        {
            var values = SuggestionList;
            if (values != null)
            {
                if (values.Count == 0)
                {
                    // An empty list is dropped while the loaded flag stays true, so SuggestionList
                    // returns null and no list appears for the rest of this edit.
                    suggestionList = null;
                    return false;
                }
                bool notYetVisible = lastFilterText != val || IsDropDownVisible == false || (dropDown.Tag != null);
                if (notYetVisible)
                {
                    lastFilterText = val;
                    var items = values.Filter(val);
                    if (items.Length > 0)
                    {
                        ShowDropDown(items, false);
                        return true;
                    }
                }
                // Reached when the filter matched nothing, or when the text is unchanged and the
                // validation list is already open; either way the list is closed.
                HideDropDown();
            }
        }
        return false;
    }

    private void ShowDropDown(DataValidationSuggestionItem[] items, bool isPickup)
    {
        var dd = DropDown;
        if (isPickup)
        {
            // Tag records which kind of list is showing; the Is*DroppedDown properties and key
            // handling test it.
            dd.Tag = true;
        }
        else
        {
            dd.Tag = null;
        }
        dd.SetItems(null, items, null);
        ((FloatingWindowBase)dd).ClientLocation = new Point(0, Height + 3);
        dd.ShowFloating(null);
    }

    #region ahp

    bool ICellEditor.IsMultiline => false;

    /// <summary>
    /// Filter2 opens the validation list with a null filter text; any other value opens the pickup
    /// list.
    /// </summary>
    void ICellEditor.SetCaretPlacement(CaretPlacement givenButton)
    {
        if (givenButton == CaretPlacement.Filter2)
        {
            ShowSuggestions(null);
        }
        else
        {
            ShowPickupItems();
        }
    }

    /// <summary>
    /// Cancelling only closes the list; text and value are left as they are.
    /// </summary>
    void ICellEditor.CancelEdit()
    {
        HideDropDown();
    }

    /// <summary>
    /// Puts the caret at index, then if GetHighlightEntries returns any entry, selects the first
    /// one starting one character after its CharIndex; an entry at 4 with length 3 gives Select(5,
    /// 3).
    /// </summary>
    void ICellEditor.SetMaxLength(int index)
    {
        this.Select(index, 0);
        var entries = GetHighlightEntries(false);
        if (entries.Count > 0)
        {
            var entry = entries[0];
            this.Select(entry.CharIndex + 1, entry.CharLength);
        }
    }

    /// <summary>
    /// Reports whether the list is open, not whether the control has keyboard focus.
    /// </summary>
    bool ICellEditor.HasFocus => IsDropDownVisible;

    /// <summary>
    /// RichText is loaded with its runs; any other value is tried as RTF and falls back to plain
    /// text when the Rtf setter throws. Null clears the content only when there is text.
    /// </summary>
    void ICellEditor.SetValue(object r)
    {
        if (r != null)
        {
            var rt = r as RichText;
            if (rt != null)
            {
                LoadRichText(worksheet.Workbook, rt);
                return;
            }
            var s = r as string ?? r.ToString();
            try
            {
                Rtf = s;
            }
            catch
            {
                Text = s;
            }
        }
        else if (Text.Length > 0)
        {
            Rtf = null;
        }
    }

    #endregion

    /// <summary>
    /// Counts the base popup and this editor's list alike.
    /// </summary>
    private protected override bool IsAutoCompleteActive => base.IsPopupVisible || IsDropDownVisible;

    /// <summary>
    /// Returning false hands the key to the grid instead of the text box.
    /// </summary>
    protected override bool IsInputKey(Keys keyData)
    {
        var inputKey = keyData & Keys.KeyCode;
        if (this.arrowKeysMoveCaret == false && !IsAutoCompleteActive &&
            ((inputKey == Keys.Left) || (inputKey == Keys.Right) || (inputKey == Keys.Up) || (inputKey == Keys.Down)))
        {
            return false;
        }
        if ((inputKey == Keys.Tab) && !IsAutoCompleteActive)
        {
            return false;
        }
        // && binds tighter than ||, so Shift+F3 is always handed on, while the format-cells
        // combination is handed on only when the text is not formula input.
        if ((keyData & (Keys.F3 | Keys.Shift)) == (Keys.F3 | Keys.Shift) ||
            ((keyData & FormatCellsKeys) == FormatCellsKeys) &&
            !UIHelper.IsInputtedFormula(worksheet, EditRow, EditColumn, Text, null, false))
        {
            return false;
        }
        return base.IsInputKey(keyData);
    }
    internal override void InsertReferences(FormulaReference[] shortcutKeys, bool disableMouseMode, bool allowSpillOver)
    {
        // Inserting references switches arrow keys to caret mode before raising EditStarted.
        arrowKeysMoveCaret = true;
        base.InsertReferences(shortcutKeys, disableMouseMode, allowSpillOver);
        RaiseEditStarted();
    }

    /// <summary>
    /// Right-click menus go through the spread's BeforeRightClick handlers when any exist. A cancel
    /// runs only the default window procedure, and a replaced menu is shown at the position taken
    /// from lParam instead of this editor's menu.
    /// </summary>
    protected override void WndProc(ref System.Windows.Forms.Message m)
    {
        switch (m.Msg)
        {
            case WM_CONTEXTMENU:
                var cm = ContextMenuStrip;
                if (cm != null)
                {
                    var spread = Spread;
                    if (spread != null && spread.HasBeforeRightClickHandlers())
                    {
                        Point point = System.Windows.Forms.Control.MousePosition;
                        point = this.PointToClient(point);
                        var ea = new MouseEventArgs(System.Windows.Forms.Control.MouseButtons, 1, point.X, point.Y, 0);
                        var e = spread.RaiseBeforeRightClick(this, ea, cm, ContextMenuType.CellEditing);
                        if (e != null)
                        {
                            if (e.Cancel)
                            {
                                // Returning here skips base.WndProc, so this editor's own menu is
                                // not shown.
                                DefWndProc(ref m);
                                return;
                            }
                            if ((object)e.ContextMenuStrip != (object)cm)
                            {
                                var lParam = (int)m.LParam;
                                var x1 = lParam >> 16;
                                var y1 = lParam & 0xffff;
                                DefWndProc(ref m);
                                var pt1 = this.PointToClient(new Point(y1, x1));
                                e.ContextMenuStrip.Show(this, pt1);
                                return;
                            }
                        }
                    }
                }
                break;
            case WM_PASTE:
            case EM_PASTESPECIAL:
            case EM_SETCHARFORMAT:
            case EM_SETPARAFORMAT:
            case EM_SETFONTSIZE:
                // Only messages arriving after editing has started mark the content as rich; the
                // flag then stays set until the next BeginEditWithOptions.
                if (!hasRichFormatting)
                {
                    if (isEditingStarted)
                    {
                        hasRichFormatting = true;
                    }
                }
                break;
        }
        base.WndProc(ref m);
    }

    #region _ahp

    bool ICellEditor.ShouldCommit(bool withFontDifferentiation)
    {
        // Commit decision comes from whether the text counts as formula input for the bound
        // worksheet.
        return FormulaTextBox.IsFormulaInputFor(worksheet, this, this.Text, withFontDifferentiation);
    }

    public CellValue CurrentValue
    {
        get
        {
            EnsureCellValue();
            return cellValue;
        }
    }

    public NumberFormat CurrentNumberFormat
    {
        get
        {
            EnsureCellValue();
            return numberFormat;
        }
    }

    /// <summary>
    /// Returns the formula flag computed with the current value.
    /// </summary>
    public bool IsEditing
    {
        get
        {
            EnsureCellValue();
            return isFormula;
        }
    }
    /// <summary>
    /// Recomputes value, number format and formula flag together at the edit cell and holds them
    /// until the next text change.
    /// </summary>
    private void EnsureCellValue()
    {
        if (!isValueCurrent)
        {
            UniversalCellType.UpdateCellValue(worksheet, EditRow, EditColumn, this, out cellValue, out numberFormat, out isFormula);
            isValueCurrent = true;
        }
    }

    /// <summary>
    /// With rich formatting the content becomes RichText, stored as plain text when it has no runs
    /// and as the object otherwise; without it, plain text is stored with newlines normalized.
    /// </summary>
    internal void ApplyCellValue(ref CellValue r)
    {
        if (hasRichFormatting)
        {
            var rt = RichTextBoxEx.ToRichText(this, false);
            if (rt.RunCount == 0)
            {
                r.Text = rt.Text;
            }
            else {
                r.Object = rt;
            }
        }
        else {
            r.Text = RichTextBoxEx.NormalizeNewlines(Text);
        }
    }

    /// <summary>
    /// Clears the started flag, raises ValueChanged with the direction data, then clears the
    /// per-edit state.
    /// </summary>
    public void BeginEditWithHandler(IWorksheet sheet, int row, int col, DirectionHolder eventData)
    {
        isEditingStarted = false;
        valueChanged?.Invoke(this, eventData == null ? null : new ReturnEventArgs<DirectionHolder>(eventData));
        EndEditCore();
    }

    /// <summary>
    /// Clears the started flag, raises Cancelled, then clears the per-edit state.
    /// </summary>
    public void BeginEdit(IWorksheet sheet, int row, int col)
    {
        isEditingStarted = false;
        cancelled?.Invoke(this, System.EventArgs.Empty);
        EndEditCore();
    }

    /// <summary>
    /// Handlers raised before this call still see the bound worksheet. Argument tips and range
    /// highlights are cleared only when the spread is not in edit mode, but the cached lists and
    /// worksheet are always dropped, so the next edit reloads them.
    /// </summary>
    private void EndEditCore()
    {
        var vu = Spread;
        if (vu != null && !vu.EditMode)
        {
            HideArgumentTip();
            vu.p_ai?.HideArgumentTip();
            var sp = vu.ActiveView;
            sp.ClearAndRefreshRanges();
        }
        worksheet = null;
        formatter = null;
        suggestionList = null;
        suggestionListLoaded = false;
        pickupItems = null;
    }

    /// <summary>
    /// Re-resolves font and colors for the bound workbook at this editor's zoom factor without
    /// reloading the text.
    /// </summary>
    public void ApplyStyle(ref StyleFormat resultFormat)
    {
        IFormatter cellFormatter;
        Font font;
        Color backColor, foreColor;
        string text;
        HorizontalAlignment alignment;
        FormattedCellEditor.ResolveEditorStyle(worksheet.Workbook, null, null, false, ref resultFormat, this.zoomFactor, out text, out font, out backColor, out foreColor, out alignment, out cellFormatter, true);
        this.formatter = cellFormatter;
        this.BackColor = backColor;
        this.ForeColor = foreColor;
        this.Font = font;
    }

    protected override bool ProcessCmdKey(ref Message m, Keys keyData)
    {
        // F2 flips caret mode only in edits a key press started; the key still reaches the base.
        if (keyData == Keys.F2 && this.startedByKeyPress)
        {
            arrowKeysMoveCaret = !arrowKeysMoveCaret;
        }
        return base.ProcessCmdKey(ref m, keyData);
    }

    /// <summary>
    /// Binds the worksheet, resolves the cell's style and editor text, and sets arrow-key mode,
    /// caret position and alignment. Output is suspended between BeginUpdate and EndUpdate, and
    /// isEditingStarted is set only at the end.
    /// </summary>
    public void BeginEditWithOptions(IWorksheet sheet, int row, int col, EditorState args)
    {
        // Collects the owner, workbook and key-press flag that LoadEditorText needs.
        EditState edit = default(EditState);
        edit.Owner = this;
        var sheetModel = (Worksheet)sheet;
        IFormatter cellFormatter = null;
        edit.Workbook = (this.worksheet = sheetModel).Workbook;
        var editorValue = args.Tag;
        CfExecutedResult renderResult;
        // format is a reference into renderResult.Format, so the normalization above is seen
        // through it.
        if (sheetModel.Workbook.Styles.GetRenderStyle(sheetModel, row, col, default(CellRenderOptions), out renderResult))
        {
            sheetModel.Workbook.Styles.Normalize(ref renderResult);
        }
        ref StyleFormat format = ref renderResult.Format;
        var cellData = args.Value;
        string editorText;
        Color editorBackColor, editorForeColor;
        HorizontalAlignment editorAlignment;
        Font font;
        FormattedCellEditor.ResolveEditorStyle(edit.Workbook, editorValue, cellData, args.IsCommitting, ref format, 1f, out editorText, out font, out editorBackColor, out editorForeColor, out editorAlignment, out cellFormatter, false);
        // Cleared before any text is loaded; LoadEditorText sets it again for RichText values.
        this.hasRichFormatting = false;
        this.wrapText = format.Alignment.WrapText;
        BeginUpdate();
        this.formatter = cellFormatter;
        this.BackColor = editorBackColor;
        this.ForeColor = editorForeColor;
        // Kept single-line while loading; WordWrap is switched on again near the end.
        this.Multiline = false;
        this.WordWrap = false;
        if (args.IsEnabled)
        {
            edit.IsKeyPressEdit = args.EventData is KeyPressEventArgs;
            this.startedByKeyPress = edit.IsKeyPressEdit;
            // No triggering event gives caret mode; a mouse start gives caret mode only if there
            // is text; a key press or any other event gives grid mode.
            if (args.EventData == null)
            {
                arrowKeysMoveCaret = true;
            }
            else if (args.EventData is MouseEventArgs)
            {
                arrowKeysMoveCaret = (editorText.Length > 0);
            }
            else
            {
                arrowKeysMoveCaret = false;
            }
        }
        else
        {
            var editType = (args.EventData as KeyPressEventArgs);
            if (editType != null)
            {
                edit.IsKeyPressEdit = true;
                arrowKeysMoveCaret = false;
            }
            else {
                edit.IsKeyPressEdit = false;
                // When not enabled, a key press gives grid mode and any other start gives caret
                // mode only if there is an editor value.
                arrowKeysMoveCaret = editorValue != null;
            }
        }
        ((IRichTextEditor)this).ApplyFont(format.Font, -2, 0);
        // When cell data and a ControlAction are given and the edit is not committing, the cell's
        // current value is loaded and the callback runs on this editor; Rtf is then reset before
        // the editor text is loaded.
        if (cellData != null && !args.IsCommitting && args.ControlAction != null)
        {
            var r = cellData as RichText;
            if (r != null)
            {
                if (format.QuotePrefix)
                {
                    // Cloned first so the apostrophe is not written into the cell's stored
                    // RichText; it gets the cell font.
                    r = r.Clone();
                    r.Overwrite(0, 0, "'");
                    r.Format(0, 1, format.Font);
                }
                LoadRichText(edit.Workbook, r);
            }
            else {
                string text;
                Color backColor, foreColor;
                HorizontalAlignment alignment;
                IFormatter valueFormatter;
                FormattedCellEditor.ResolveEditorStyle(edit.Workbook, cellData, cellData, false, ref format, 1f, out text, out font, out backColor, out foreColor, out alignment, out valueFormatter, false);
                Text = text;
            }
            args.ControlAction(this);
            Rtf = null;
        }
        LoadEditorText(editorValue, editorText, ref format, ref edit);
        ZoomFactor = this.zoomFactor;
        // Right or center alignment is applied to all text, then the selection collapses.
        if (editorAlignment == HorizontalAlignment.Right || editorAlignment == HorizontalAlignment.Center)
        {
            SelectAll();
            SelectionAlignment = editorAlignment;
            base.SelectionLength = 0;
        }
        // Read-only start: an editing start selects all; a mouse start places the caret at the
        // clicked character, clamping y to 0 and stepping past the character when the click lies
        // right of its left edge ("abc" clicked right of b's left edge gives 2); otherwise the
        // caret goes to the end.
        if (args.IsReadOnly)
        {
            if (args.IsEditing)
            {
                SelectAll();
            }
            else
            {
                int index;
                if (args.EventData is MouseEventArgs)
                {
                    Point pt = this.PointToClient(System.Windows.Forms.Control.MousePosition);
                    if (pt.Y < 0)
                    {
                        pt.Y = 0;
                    }
                    index = GetCharIndexFromPosition(pt);
                    var x = GetPositionFromCharIndex(index);
                    if (pt.X > x.X)
                    {
                        index++;
                    }
                }
                else
                {
                    index = Text.Length;
                }
                Select(index, 0);
            }
        }
        // _ao is forced true while WordWrap is switched on and then restored; if that change
        // alters Text, the editor text is loaded again.
        var wasLocked = _ao;
        _ao = true;
        var previousText = Text;
        WordWrap = true;
        if (previousText != Text)
        {
            LoadEditorText(editorValue, editorText, ref format, ref edit);
        }
        _ao = wasLocked;
        EndUpdate(false);
        // Set last so formatting and paste messages sent during setup do not mark the content as
        // rich in WndProc.
        isEditingStarted = true;
    }

    /// <summary>
    /// Clears isEditingStarted while the font is applied, so the format message it sends is not
    /// counted in WndProc, then restores it.
    /// </summary>
    private protected override void ApplyFontBase(Font font)
    {
        var locked = isEditingStarted;
        isEditingStarted = false;
        this.SelectionFont = font;
        isEditingStarted = locked;
    }

    /// <summary>
    /// True only when the text contains a newline; null or empty text gives false.
    /// </summary>
    public bool IsReadOnly
    {
        get
        {
            var text = Text;
            return !string.IsNullOrEmpty(text) && text.IndexOf('\n') >= 0;
        }
    }

    /// <summary>
    /// Calls ToggleInsertFunction for this editor's spread with a null argument.
    /// </summary>
    void ICellEditor.CommitEdit()
    {
        BuiltInDialogs.ToggleInsertFunction(this.Spread, null);
    }

    /// <summary>
    /// Same compare-and-swap subscription as Cancelled, on the editStarted field; raised after
    /// accepted autocomplete, inserted references and SelectedText assignments.
    /// </summary>
    public event EventHandler EditStarted
    {
        add
        {
            var handler = editStarted;
            EventHandler newValue;
            EventHandler oldValue;
            do
            {
                newValue = handler;
                oldValue = (EventHandler)Delegate.Combine(newValue, value);
                handler = Interlocked.CompareExchange(ref editStarted, oldValue, newValue);
            }
            while ((object)handler != newValue);
        }
        remove
        {
            var handler = editStarted;
            EventHandler newValue;
            EventHandler oldValue;
            do
            {
                newValue = handler;
                oldValue = (EventHandler)Delegate.Remove(newValue, value);
                handler = Interlocked.CompareExchange(ref editStarted, oldValue, newValue);
            }
            while ((object)handler != newValue);
        }
    }
    private EventHandler editStarted;

    private void RaiseEditStarted()
    {
        if (editStarted != null)
        {
            editStarted(this, System.EventArgs.Empty);
        }
    }

    string ICellEditor.SelectedText
    {
        get
        {
            return SelectedText;
        }
        set
        {
            // Setting the selection text through the interface counts as starting an edit.
            SelectedText = value;
            RaiseEditStarted();
        }
    }

    /// <summary>
    /// arg0 is the editor value and arg1 its resolved text. RichText is cloned, given the quote
    /// prefix and loaded as rich; otherwise arg1 is loaded as plain text. In a key-press edit the
    /// content is emptied either way, so typing replaces the old value.
    /// </summary>
    private void LoadEditorText(object arg0, string arg1, ref StyleFormat text, ref EditState edit)
    {
        var r = arg0 as RichText;
        if (r != null)
        {
            hasRichFormatting = true;
            r = r.Clone();
            if (text.QuotePrefix)
            {
                r.Overwrite(0, 0, "'");
                r.Format(0, 1, text.Font);
            }
            if (edit.IsKeyPressEdit)
            {
                r.Overwrite(0, r.Length, string.Empty);
            }
            LoadRichText(edit.Workbook, r);
        }
        else {
            if (edit.IsKeyPressEdit)
            {
                arg1 = "";
            }
            Text = arg1;
        }
    }

    /// <summary>
    /// Built and filled in BeginEditWithOptions and passed by reference to LoadEditorText.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    private struct EditState
    {
        public DropDownFormulaTextBox Owner;
        public bool IsKeyPressEdit;
        public Workbook Workbook;
    }
    #endregion
}
