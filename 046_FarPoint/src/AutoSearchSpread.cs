/*
 * Provides a drop-down list, drawn as a single spreadsheet, that a MultiColumnEditor uses as its
 * sub-editor to choose one row. Typed keys build `searchText`, and `FindMatchingRow` looks for it
 * as a case-insensitive prefix in the value column. A matching row becomes the selection and
 * `currentRow`; the matched text is then either pushed into the editor or reported through
 * `ValueChanged`. Mouse hover moves the highlight and sets `suppressSelectionEvents` so that
 * `HandleSelectionChanged` keeps `currentRow` and raises no events. Clicks set `closePending`, and
 * the next selection change turns that flag into a `CloseUp` event. Binding names are resolved to
 * column indexes through the sheet's data model, and those indexes are re-synced whenever the data
 * source or member changes.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win;

// Make type internal to avoid official doc generate.
[Serializable]
internal class AutoSearchSpread : RalraNo, ISubEditor, ISubEditorParentInfo
{

    #region Private Members
    /// <summary>
    /// Column that typed searches and `SetValue` look in and whose cell Text `GetValue` returns. It
    /// is used only when no value binding name resolves it.
    /// </summary>
    private int valueColumnIndex;
    /// <summary>
    /// Column whose raw cell Value `GetRawValue` returns. It is used only when no text binding name
    /// resolves it.
    /// </summary>
    private int textColumnIndex;
    private Control editorControl;
    /// <summary>
    /// Set by a cell click or double-click; consumed by the next `HandleSelectionChanged`, which
    /// raises `CloseUp` once and clears it.
    /// </summary>
    private bool closePending;
    private int displayLeft;
    private ListAlignment listAlignment;
    private string textBinding;
    private string valueBinding;
    /// <summary>
    /// While true, `HandleSelectionChanged` leaves `currentRow` alone and raises no `SearchMatched`
    /// or `ValueChanged`, so hovering only highlights a row.
    /// </summary>
    private bool suppressSelectionEvents;
    /// <summary>
    /// Upper limit on the number of rows `GetPreferredSize` sizes the list for; longer lists
    /// scroll.
    /// </summary>
    private int dropDownRows = 8;
    /// <summary>
    /// The chosen row, or -1 for none. With -1, `GetValue` and `GetRawValue` return null.
    /// </summary>
    private int currentRow = -1;
    /// <summary>
    /// -1 keeps the editor's width, 0 fits all columns plus 5 pixels, and a positive value is used
    /// as the width (see `GetPreferredSize`).
    /// </summary>
    private int dropDownWidth = -1;
    private AutoSearch autoSearch = AutoSearch.SingleCharacter;
    /// <summary>
    /// Search prefix typed so far. `MultiColumnEditor.OnEditKeyPress` also overwrites it with the
    /// edited text before calling `ApplyTypedKey`.
    /// </summary>
    internal string searchText = string.Empty;
    /// <summary>
    /// Row last seen under the mouse, so hover work is redone only when the pointer crosses into
    /// another row.
    /// </summary>
    private int hoverRow = -1;
    private ListResizeColumns resizeColumns = ListResizeColumns.ByDataType;
    #endregion

    #region Events
    /// <include file='CodeDoc/VisualListBoxSheet.xml' path='doc/event[@type="FarPoint_Win_Spread_VisualListBoxSheet_ValueChanged"]/*'/>
    public event EventHandler ValueChanged;

    /// <include file='CodeDoc/VisualListBoxSheet.xml' path='doc/event[@type="FarPoint_Win_Spread_VisualListBoxSheet_CloseUp"]/*'/>
    public event EventHandler CloseUp;

    /// <summary>
    /// Occurs when typed input selects a matching row.
    /// </summary>
    public event EventHandler SearchMatched;
    #endregion

    #region Constructor
    /// <summary>
    /// Constructor
    /// </summary>
    public AutoSearchSpread()
    {
        // Creates the sheet that holds the list; everything below reads it as `Sheets[0]` and
        // `ActiveSheet`.
        AddNewSheetView(-1, null, -1, -1, true, true);
        this.CellClick += new CellClickEventHandler(this.HandleCellClick);
        this.MouseMove += new MouseEventHandler(this.HandleMouseMove);
        this.CellDoubleClick += new CellClickEventHandler(this.HandleCellDoubleClick);
        this.KeyUp += new KeyEventHandler(this.HandleKeyUp);
        this.SelectionChanged += new SelectionChangedEventHandler(this.HandleSelectionChanged);
        this.KeyPress += new KeyPressEventHandler(this.HandleKeyPress);
        // Only one row can be selected, which the whole-row selections set elsewhere depend on.
        this.ActiveSheet.OperationMode = OperationMode.SingleSelect;
        this.HorizontalScrollBarPolicy = ScrollBarPolicy.AsNeeded;
        this.VerticalScrollBarPolicy = ScrollBarPolicy.AsNeeded;
        this.ColumnSplitBoxPolicy = SplitBoxPolicy.Never;
        this.RowSplitBoxPolicy = SplitBoxPolicy.Never;

        // Columns, headings and cell types are generated from the bound data, so a new data source
        // needs no column setup.
        this.Sheets[0].RowHeaderVisible = false;
        this.Sheets[0].DataAutoSizeColumns = true;
        this.Sheets[0].DataAutoHeadings = true;
        this.Sheets[0].DataAutoCellTypes = true;

        // Tab and Shift+Tab are mapped to no action so the sheet does not move its active cell;
        // `HandleKeyUp` turns Tab into `CloseUp` instead.
        this.GetInputMap(InputMapMode.WhenAncestorOfFocused).Put(new Keystroke(Keys.Tab, Keys.None), SpreadActions.None);
        this.GetInputMap(InputMapMode.WhenAncestorOfFocused).Put(new Keystroke(Keys.Tab, Keys.Shift), SpreadActions.None);
        this.GetInputMap(InputMapMode.WhenFocused).Put(new Keystroke(Keys.Tab, Keys.None), SpreadActions.None);
        this.GetInputMap(InputMapMode.WhenFocused).Put(new Keystroke(Keys.Tab, Keys.Shift), SpreadActions.None);
    }
    #endregion

    #region Event Handlers

    /// <include file='CodeDoc/VisualListBoxSheet.xml' path='doc/event[@type="FarPoint_Win_Spread_VisualListBoxSheet_MouseMove"]/*'/>
    private void HandleMouseMove(Object sender, MouseEventArgs e)
    {
        // Converts the mouse position to a cell; `Row` is -1 when the pointer is not over a row.
        int nRowViewportIndex = this.GetRowViewportIndexFromY(e.Y);
        int nColViewportIndex = this.GetColumnViewportIndexFromX(e.X);
        FarPoint.Win.Spread.Model.CellRange cell = this.GetCellFromPixel(nRowViewportIndex, nColViewportIndex, e.X, e.Y);
        if (cell.Row != this.hoverRow)
        {
            this.hoverRow = cell.Row;
            if (cell.Row != -1)
            {
                // Moves the highlight only if it is elsewhere or nothing is selected. The flag
                // around the change keeps this from counting as a user choice.
                if (cell.Row != this.ActiveSheet.ActiveRowIndex || this.ActiveSheet.SelectionCount == 0)
                {
                    this.suppressSelectionEvents = true;
                    this.ActiveSheet.SetActiveCell(cell.Row, 0, false);
                    this.ActiveSheet.SelectionModel.SetSelection(cell.Row, -1, 1, -1);
                    this.suppressSelectionEvents = false;
                }
            }
        }
    }

    /// <include file='CodeDoc/VisualListBoxSheet.xml' path='doc/event[@type="FarPoint_Win_Spread_VisualListBoxSheet_KeyUp"]/*'/>
    private void HandleKeyUp(Object sender, KeyEventArgs e)
    {
        // Every key-up is marked handled, so the base control does no processing of its own on
        // key-up.
        e.Handled = true;
        if (e.KeyCode == Keys.Tab && this.CloseUp != null)
        {
            this.CloseUp(this, System.EventArgs.Empty);
        }
    }

    /// <exclude/>
    [EditorBrowsable(EditorBrowsableState.Never)]
    protected virtual void RaiseSearchMatched(EventArgs e)
    {
        if (this.SearchMatched != null)
            this.SearchMatched(this, e);
    }


    #endregion

    /// <summary>
    /// Writes into `result` the first row in [`row`, `rowCount`) whose `dataColumn` text starts
    /// with `text`, ignoring case. Rows with empty text are skipped. Under SingleGreaterThan, the
    /// first row whose prefix sorts after `text` also counts. For example, with text "b" and rows
    /// "Apple","Cherry", row 1 matches because "B" &lt; "C". `result` is left unchanged when `text`
    /// is empty or nothing matches. Callers pass -1 in; the loop only runs while `result` is -1.
    /// </summary>
    private void FindMatchingRow(string text, int row, int dataColumn, int rowCount, ref int result)
    {
        if (string.IsNullOrEmpty(text)) return;
        int rowIndex;
        for (rowIndex = row; result == -1 && rowIndex < rowCount; rowIndex++)
        {
            string val = this.ActiveSheet.Cells[rowIndex, dataColumn].Text;
            if (val != null && val.Length != 0)
                val = val.ToUpper();

            if (val != null && val.Length != 0)
            {
                // Compares at most `text.Length` characters of each string. Text "ca" against
                // "CAT" gives 0; against "CA" it also gives 0; against "C" it is positive, so a
                // shorter cell never matches.
                int comp = String.Compare(text.ToUpper(), 0, val, 0, text.Length, true);
                if (comp == 0 ||
                    comp < 0 && this.autoSearch == AutoSearch.SingleGreaterThan)
                {
                    result = rowIndex;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Selects the first row whose value column starts with `strText`, searching from row 0, and
    /// records it in `currentRow`. It raises no events and does not scroll; `ShowSubEditor` calls
    /// `ShowActiveCell` itself afterwards.
    /// </summary>
    internal void SelectFirstMatch(string strText)
    {
        if (!string.IsNullOrEmpty(strText))
        {
            int result = -1;
            int rowStart = 0;
            int pos = this.GetValueDataIndex();
            this.FindMatchingRow(strText, rowStart, pos, this.ActiveSheet.RowCount, ref result);
            if (result != -1)
            {
                this.ActiveSheet.SetActiveCell(result, 0, false);
                this.ActiveSheet.SelectionModel.SetSelection(result, -1, 1, -1);
                this.currentRow = result;
            }
        }
    }

    internal void ProcessKeyInput(KeyPressEventArgs e, bool isReadOnly)
    {
        this.ApplyTypedKey(e, isReadOnly, true);
    }

    internal void ApplyTypedKey(KeyPressEventArgs e, bool isReadOnly, bool IsVisible)
    {
        // Searching runs only with auto-search on and a value column that exists in the sheet;
        // otherwise the key is ignored here.
        int textIndex = this.GetValueDataIndex();
        string text;
        if (this.autoSearch != AutoSearch.Off && textIndex < this.ActiveSheet.ColumnCount)
        {
            int result = -1;
            int rowStart;

            // Only a writable call with a key updates the prefix: printable characters are
            // appended and backspace (8) drops the last one. A read-only call searches with
            // `searchText` as already set by the caller.
            if (!isReadOnly && e != null)
            {
                if (!char.IsControl(e.KeyChar))
                {
                    this.searchText += e.KeyChar;
                }
                else if (e.KeyChar == 8)
                {
                    if (this.searchText != null && this.searchText.Length > 0)
                    {
                        this.searchText = this.searchText.Substring(0, this.searchText.Length - 1);
                    }
                }
            }

            // Chooses where the search starts. MultipleCharacter always starts at row 0 so the
            // growing prefix finds its first match. The single modes start after the current
            // selection, so repeating a key cycles through rows. For example, with rows
            // "Apple","Avocado","Banana" and row 0 selected, typing "a" selects row 1.
            FarPoint.Win.Spread.Model.CellRange range = this.ActiveSheet.GetSelection(0);
            rowStart = 0;
            if (this.autoSearch != AutoSearch.MultipleCharacter)
                rowStart = range != null && !isReadOnly ? range.Row + 1 : 0;
            this.FindMatchingRow(this.searchText, rowStart, textIndex, this.ActiveSheet.RowCount, ref result);

            // On a match the row is selected and `SearchMatched` raised. Without a `ValueChanged`
            // subscriber the matched text is written straight into the editor. Any exception from
            // that write is swallowed, and the editor is refreshed if present.
            if (result != -1)
            {
                this.ActiveSheet.SetActiveCell(result, 0, false);
                this.ActiveSheet.SelectionModel.SetSelection(result, -1, 1, -1);
                this.currentRow = result;
                this.RaiseSearchMatched(System.EventArgs.Empty);
                if (this.ValueChanged == null)
                {
                    try
                    {
                        if (!isReadOnly)
                        {
                            text = (string)this.GetValue();
                            (this.editorControl as MultiColumnEditor).Value = text;
                        }
                    }
                    catch { }
                    MultiColumnEditor editor = (MultiColumnEditor)this.editorControl;
                    if (editor != null)
                        editor.Update();
                }
                else
                {
                    this.ValueChanged(this, System.EventArgs.Empty);
                }
            }
            else
            {
                // No match after the start row, so the search wraps to rows above the active row.
                // Continuing the example, typing "a" again with row 1 active finds nothing in row
                // 2 and wraps to row 0.
                if (this.ActiveSheet.ActiveRowIndex != 0)
                {
                    this.FindMatchingRow(this.searchText, 0, textIndex, this.ActiveSheet.ActiveRowIndex, ref result);
                    if (result != -1)
                    {
                        this.currentRow = result;
                        this.ActiveSheet.SetActiveCell(result, 0, false);
                        this.ActiveSheet.SelectionModel.SetSelection(result, -1, 1, -1);
                        this.RaiseSearchMatched(System.EventArgs.Empty);

                        if (this.ValueChanged == null)
                        {
                            try
                            {
                                this.currentRow = result;
                                if (!isReadOnly)
                                {
                                    text = (string)this.GetValue();
                                    (this.editorControl as MultiColumnEditor).Value = text;
                                }
                            }
                            catch
                            {
                            }
                            MultiColumnEditor editor = (MultiColumnEditor)this.editorControl;
                            if (editor != null)
                                editor.Update();
                        }
                        else
                        {
                            this.ValueChanged(this, System.EventArgs.Empty);
                        }
                    }
                }
            }
            // Scrolls the match into view only when the list is visible. A read-only search that
            // fails clears both the selection and `currentRow`.
            if (result != -1)
            {
                if (IsVisible)
                {
                    this.ShowActiveCell(VerticalPosition.Nearest, HorizontalPosition.Nearest);
                }
            }
            else
            {
                if (isReadOnly)
                {
                    this.currentRow = -1;
                    this.ActiveSheet.SelectionModel.ClearSelection();
                }
            }

            // The single modes discard the prefix after every key, so each key is a fresh
            // one-character search; MultipleCharacter keeps accumulating it.
            if (this.autoSearch == AutoSearch.SingleCharacter || this.autoSearch == AutoSearch.SingleGreaterThan)
            {
                this.searchText = string.Empty;
            }
        }
    }

    private void HandleKeyPress(object sender, KeyPressEventArgs e)
    {
        // Control characters such as backspace are not passed on from the list's own key presses;
        // only printable keys reach the search, as writable input.
        if (!char.IsControl(e.KeyChar))
        {
            ProcessKeyInput(e, false);
        }
    }

    private void HandleSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        bool bPosChanged = false;
        // A selection change moves `currentRow` and raises `SearchMatched` only when it lands on
        // another row and is not a hover change.
        if (this.currentRow != e.Range.Row && !this.suppressSelectionEvents)
        {
            bPosChanged = true;
            this.currentRow = e.Range.Row;
            this.RaiseSearchMatched(System.EventArgs.Empty);
        }
        // Any selection change ends the current typed prefix.
        this.searchText = string.Empty;

        // The pending close is read before `ValueChanged` runs, so listeners see the new value
        // first and `CloseUp` comes last.
        bool fireCloseEvent = this.closePending;
        if (bPosChanged && this.ValueChanged != null)
            this.ValueChanged(this, System.EventArgs.Empty);
        if (fireCloseEvent)
        {
            // Cleared before `CloseUp` is raised so one click closes the list only once.
            this.closePending = false;
            if (this.CloseUp != null)
                this.CloseUp(this, System.EventArgs.Empty);
        }
    }

    #region Properties
    /// <summary>
    /// Gets or sets how the subeditor values are displayed
    /// </summary>
    /// <value>
    /// The display style.
    /// </value>
    public ListResizeColumns ResizeColumns
    {
        get { return this.resizeColumns; }
        set { this.resizeColumns = value; }
    }

    /// <include file='CodeDoc/VisualListBoxSheet.xml' path='doc/prop[@name="DisplayAutoSearch"]/*'/>
    public AutoSearch DisplayAutoSearch
    {
        get { return this.autoSearch; }
        set { this.autoSearch = value; }
    }

    /// <include file='CodeDoc/VisualListBoxSheet.xml' path='doc/prop[@name="DisplayLeft"]/*'/>
    public int DisplayLeft
    {
        get { return this.displayLeft; }
        set { this.displayLeft = value; }
    }

    /// <include file='CodeDoc/VisualListBoxSheet.xml' path='doc/prop[@name="DisplayListAlign"]/*'/>
    public ListAlignment DisplayListAlign
    {
        get { return this.listAlignment; }
        set { this.listAlignment = value; }
    }

    /// <include file='CodeDoc/VisualListBoxSheet.xml' path='doc/prop[@name="DropDownControl"]/*'/>
    public Control EditorControl
    {
        get { return this.editorControl; }
        set { this.editorControl = value; }
    }

    /// <include file='CodeDoc/VisualListBoxSheet.xml' path='doc/prop[@name="DropDownRows"]/*'/>
    public int DropDownRows
    {
        get { return this.dropDownRows; }
        set { this.dropDownRows = value; }
    }

    /// <include file='CodeDoc/VisualListBoxSheet.xml' path='doc/prop[@name="DropDownWidth"]/*'/>
    public int DropDownWidth
    {
        get { return this.dropDownWidth; }
        set { this.dropDownWidth = value; }
    }

    /// <include file='CodeDoc/VisualListBoxSheet.xml' path='doc/prop[@name="ItemData"]/*'/>
    /// <exclude/>
    public int ValueDataIndex
    {
        get { return this.valueColumnIndex; }
        set
        {
            // Negative indexes are ignored. The index is stored only when no value binding name is
            // set or a data source is attached.
            if (value >= 0)
            {
                if (this.valueBinding == null || this.valueBinding.Length == 0 || this.DataSourceList != null)
                    this.valueColumnIndex = value;
            }
        }
    }

    /// <include file='CodeDoc/VisualListBoxSheet.xml' path='doc/prop[@name="TextBinding"]/*'/>
    public string TextBinding
    {
        get { return this.textBinding; }
        set
        {
            this.textBinding = value;
            this.SyncTextColumnIndex();
        }
    }

    /// <include file='CodeDoc/VisualListBoxSheet.xml' path='doc/prop[@name="ValueBinding"]/*'/>
    public string ValueBinding
    {
        get { return this.valueBinding; }
        set
        {
            this.valueBinding = value;
            this.SyncValueColumnIndex();
        }
    }
    /// <exclude/>
    public int GetTextDataIndex()
    {
        // A non-empty binding name is looked up as a column in the sheet's data model. The stored
        // index is the fallback when no name is set.
        if (this.textBinding != null && this.textBinding.Length > 0)
        {
            return ((DefaultSheetDataModel)this.SheetDataModel).GetColumnIndex(this.textBinding);
        }
        return this.textColumnIndex;
    }

    /// <exclude/>
    public int GetValueDataIndex()
    {
        if (this.valueBinding != null && this.valueBinding.Length > 0)
        {
            return ((DefaultSheetDataModel)this.SheetDataModel).GetColumnIndex(this.valueBinding);
        }
        return this.valueColumnIndex;
    }
    /// <include file='CodeDoc/VisualListBoxSheet.xml' path='doc/prop[@name="TextDataIndex"]/*'/>
    public int TextDataIndex
    {
        get { return this.textColumnIndex; }
        set
        {
            if (value >= 0)
            {
                // Negative indexes are ignored. The index is stored only when no text binding name
                // is set or no data source is attached.
                if (this.textBinding == null || this.textBinding.Length == 0 || this.DataSourceList == null)
                    this.textColumnIndex = value;
            }
        }
    }

    #endregion

    private void HandleCellDoubleClick(Object sender, FarPoint.Win.Spread.CellClickEventArgs e)
    {
        this.closePending = true;
    }

    /// <exclude/>
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    private void HandleCellClick(Object sender, FarPoint.Win.Spread.CellClickEventArgs e)
    {
        this.closePending = true;
    }

    /// <summary>
    /// Returns the typed cell Value of the text column in the chosen row. The bounds checks return
    /// null for no row or for a column index outside the sheet, such as one that no longer exists
    /// after a data change.
    /// </summary>
    internal object GetRawValue()
    {
        int column = this.GetTextDataIndex();
        if (column < this.ActiveSheet.ColumnCount && this.currentRow != -1 && column >= 0)
        {
            return this.ActiveSheet.Cells[this.currentRow, column].Value;
        }
        return null;
    }


    /// <include file='CodeDoc/VisualListBoxSheet.xml' path='doc/method[@name="GetValue"]/*'/>
    public Object GetValue()
    {

        // Returns the displayed Text of the value column in the chosen row, or null under the same
        // conditions as `GetRawValue`.
        int column = this.GetValueDataIndex();
        if (column < this.ActiveSheet.ColumnCount && this.currentRow != -1 && column >= 0)
        {
            return this.ActiveSheet.Cells[this.currentRow, column].Text;
        }
        return null;
    }

    /// <include file='CodeDoc/VisualListBoxSheet.xml' path='doc/method[@name="SetValue"]/*'/>
    public void SetValue(Object value)
    {
        // `original` lets the method raise `SearchMatched` only when the chosen row actually
        // changes; for example, setting a value that is already on row 3 raises nothing.
        int original = this.currentRow;
        int columnIndex = this.GetTextDataIndex();
        int columnDisplayIndex = this.GetValueDataIndex();

        // When hosted in a parent control of this kind, the list takes a copy of the parent's
        // skin. `VisualStyles` is saved and restored in `finally`, so it is put back even if the
        // copy fails.
        if (this.EditorControl != null && this.EditorControl.Parent is RalraNo)
        {
            VisualStyles vstyle = this.VisualStyles;
            try
            {
                this.Skin = ((RalraNo)this.EditorControl.Parent).Skin?.CloneWithRenderers(true) as SpreadSkin;
            }
            finally
            {
                this.VisualStyles = vstyle;
            }

        }

        // Clears state left over from a previous drop-down, so an old click cannot close the list
        // and an old prefix cannot steer the next search.
        this.closePending = false;
        this.searchText = string.Empty;
        if (value != null && columnIndex < this.ActiveSheet.ColumnCount && columnDisplayIndex < this.ActiveSheet.ColumnCount)
        {
            int unused = -1;
            int found = -1;
            // Looks for `value.ToString()` in the value column over rows 0 to `RowCount - 1` and
            // reports the hit row in `found`.
            this.Search(0, value.ToString(), false, true, false, false,
                true, false, false, true, 0, columnDisplayIndex, ActiveSheet.RowCount - 1,
                columnDisplayIndex, ref found, ref unused);
            // A hit becomes the active, selected and scrolled-to row. A miss, or a null value,
            // leaves no row chosen and no selection.
            if (found != -1)
            {
                this.ActiveSheet.ActiveRowIndex = found;
                this.ActiveSheet.SelectionModel.AddSelection(found, -1, 1, -1);
                ShowCell(this.GetActiveRowViewportIndex(), this.GetActiveColumnViewportIndex(), found, 0, VerticalPosition.Nearest, HorizontalPosition.Left);
                this.currentRow = found;
            }
            else
            {
                this.currentRow = -1;
                this.ActiveSheet.ActiveRowIndex = -1;
                this.ActiveSheet.SelectionModel.ClearSelection();
            }
        }
        else
        {
            this.currentRow = -1;
            this.ActiveSheet.ActiveRowIndex = -1;
            this.ActiveSheet.SelectionModel.ClearSelection();
        }
        if (this.currentRow != original)
        {
            RaiseSearchMatched(System.EventArgs.Empty);
        }
    }

    /// <include file='CodeDoc/VisualListBoxSheet.xml' path='doc/method[@name="GetSubEditorControl"]/*'/>
    public Control GetSubEditorControl()
    {
        return this;
    }

    /// <include file='CodeDoc/VisualListBoxSheet.xml' path='doc/method[@name="GetPreferredSize"]/*'/>
    public Size GetPreferredSize()
    {
        // Requires `EditorControl` to be set. The list starts as wide as the editor and as tall as
        // the column header plus 6 pixels plus the visible rows.
        Size size = new Size(this.editorControl.Width, 0);
        // Shows at most `dropDownRows` rows. For example, 20 rows of 20 pixels at zoom 1 with a
        // 20-pixel header give 26 + 8×20 = 186.
        int rows = this.Sheets[0].RowCount < this.dropDownRows ? this.Sheets[0].RowCount : this.dropDownRows;
        int colheaderheight = this.ActiveSkin.DefaultColumnHeaderRowHeight;
        size.Height = (this.Sheets[0].ColumnHeaderVisible ? (int)(this.Sheets[0].GetColumnHeaderRowHeightOrDefault(0, colheaderheight) * this.ZoomFactor) : 0) + 6;
        for (int i = 0; i < rows; i++)
        {
            size.Height += (int)(this.Sheets[0].Rows[i].Height * this.ZoomFactor);
        }

        int columnWidth = 0;
        for (int i = 0; i < this.Sheets[0].ColumnCount; i++)
        {
            columnWidth += (int)(this.Sheets[0].Columns[i].Width * this.ZoomFactor);
        }
        // A vertical scrollbar is counted when rows exceed `dropDownRows` under AsNeeded, or
        // always under Always. For example, columns of 100 and 80 plus a 17-pixel bar give 197.
        if ((this.dropDownRows < this.Sheets[0].RowCount && this.VerticalScrollBarPolicy == ScrollBarPolicy.AsNeeded) ||
            this.VerticalScrollBarPolicy == ScrollBarPolicy.Always)
        {
            columnWidth += this.VerticalScrollBarWidth == -1 ? (int)(this.ActiveSkin.ScaleScrollBarWidth(SystemInformation.VerticalScrollBarWidth, this.EffectiveZoomFactor) * this.ZoomFactor) : (int)(this.VerticalScrollBarWidth * this.ZoomFactor);
        }

        // Continuing the example, this gives 198; with `dropDownWidth` 0 the width becomes 203.
        columnWidth++; // for borderline
        if (this.dropDownWidth == 0)
        {
            size.Width = columnWidth + 5;
        }
        else if (this.dropDownWidth > 0)
        {
            size.Width = this.dropDownWidth;
        }

        // Reads as (too narrow && AsNeeded) || Always. For example, a 150-pixel-wide editor with
        // `dropDownWidth` -1 is under 198, so a horizontal scrollbar's height is added.
        if (size.Width < columnWidth && this.HorizontalScrollBarPolicy == ScrollBarPolicy.AsNeeded ||
            this.HorizontalScrollBarPolicy == ScrollBarPolicy.Always)
        {
            size.Height += this.HorizontalScrollBarHeight == -1 ? (int)(this.ActiveSkin.ScaleScrollBarHeight(SystemInformation.HorizontalScrollBarHeight, this.EffectiveZoomFactor, false) * this.ZoomFactor) : (int)(this.HorizontalScrollBarHeight * this.ZoomFactor);
        }
        return size;
    }

    /// <include file='CodeDoc/VisualListBoxSheet.xml' path='doc/method[@name="GetLocation"]/*'/>
    public Point GetLocation(Rectangle rect)
    {
        Point lowerright = new Point();
        lowerright.X = 0;
        lowerright.Y = 0;
        // Positions are in screen coordinates, taken from the editor's client area.
        Rectangle limit = editorControl.RectangleToScreen(this.editorControl.ClientRectangle);
        lowerright.Y = -1;
        // Right alignment puts the list's right edge on the editor's right edge, shifted left by
        // `displayLeft`. For example, X 100, editor width 200 and list width 300 give 0. Left
        // alignment starts at the editor's X plus `displayLeft`.
        if (this.listAlignment == ListAlignment.Right)
        {
            lowerright.X = limit.X - this.displayLeft + (limit.Width - this.Width);
        }
        else
        {
            lowerright.X = limit.X + this.displayLeft;
        }
        return lowerright;
    }

    public Object DataSourceList
    {
        get { return base.DataSource; }
        set
        {
            // Only a real change rebinds. Both binding names are then re-resolved against the new
            // columns.
            if (base.DataSource != value)
            {
                base.DataSource = value;
                this.SyncTextColumnIndex();
                this.SyncValueColumnIndex();
            }
        }
    }

    public string DataMemberList
    {
        get { return base.DataMember; }
        set
        {
            if (base.DataMember != value)
            {
                base.DataMember = value;
                this.SyncTextColumnIndex();
                this.SyncValueColumnIndex();
            }
        }
    }

    private void SyncTextColumnIndex()
    {
        // Without a data source nothing changes. An unknown text binding name falls back to column
        // 0 and is dropped.
        if (this.DataSourceList != null)
        {
            this.textColumnIndex = this.GetTextDataIndex();
            // -1 is what the data model lookup gives for a name it does not hold.
            if (this.textColumnIndex == -1)
            {
                this.textColumnIndex = 0;
                this.textBinding = null;
            }
        }
    }

    private void SyncValueColumnIndex()
    {
        if (this.DataSourceList != null)
        {
            this.valueColumnIndex = this.GetValueDataIndex();
            if (this.valueColumnIndex == -1)
            {
                this.valueColumnIndex = 0;
                this.valueBinding = null;
            }
        }
    }
}
