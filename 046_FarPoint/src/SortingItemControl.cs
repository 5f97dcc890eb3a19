/*
 * Builds one level of a spreadsheet sort dialog as a single row: a column chooser, a "sort on"
 * chooser (values, cell color, font color or cell icon), an icon or fill picker, and an order
 * chooser. The constructor binds the (column index, name) tuples and localizes the texts.
 * LoadSortField then fills the row from an existing sort field, or preselects a lone column.
 * Selection changes in the column and sort-on combos rerun RefreshPickerData and UpdateOrderItems,
 * which read _filterData at the position of the selected column, so _filterData must line up with
 * _columns. ApplySort turns the current choices back into a new field on a Sort, and arrow and Tab
 * keys either move focus inside the row or go to the host through NavigationRequested and named
 * form buttons.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using SheetSortOrder = GrapeCity.Spreadsheet.SortOrder;

internal class SortingItemControl : UserControl
{
    /// <summary>
    /// Column choices as (column index, display name) pairs; Item1 becomes the combo's
    /// SelectedValue and Item2 its shown text.
    /// </summary>
    private Tuple<int, string>[] _columns;
    private SheetView _sheetView;
    /// <summary>
    /// moveUp is true for Up and Left, and toEnd is true only when Ctrl is held with Up or Down.
    /// </summary>
    public delegate void NavigationHandler(object sender, bool moveUp, bool toEnd);
    public delegate void DropDownHandler(object sender);
    public event NavigationHandler NavigationRequested;
    /// <summary>
    /// Raised just before any of the three combos or the picker opens its list.
    /// </summary>
    public event DropDownHandler DropDownOpening;
    /// <summary>
    /// Per-column data, indexed by the column combo's SelectedIndex, from which the fill, font
    /// color and icon lists are built.
    /// </summary>
    private List<FilterData> _filterData;
    /// <summary>
    /// Source of the localized texts; UpdateOrderItems falls back to English literals when it is
    /// null.
    /// </summary>
    [NonSerialized]
    private System.Resources.ResourceManager _resources;
    /// <summary>
    /// Horizontal scale factor, set in the constructor and updated whenever the control is scaled.
    /// </summary>
    private float _scaleFactor;
    /// <summary>
    /// Extra row height in pixels at 96 DPI, scaled by the DPI factor in GetPreferredHeight.
    /// </summary>
    private const float VerticalPadding = 3.5f;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label _lbSortBy;
    private NameStyleComboBox _cbSortBy;
    private NameStyleComboBox _cbSortOn;
    private IconPickerItem _cbOrderBy1;
    private NameStyleComboBox _cbOrderBy2;
    private System.Windows.Forms.TableLayoutPanel _tableMain;
    private System.Windows.Forms.TableLayoutPanel _tableSortBy;
    private System.Windows.Forms.TableLayoutPanel _tableOrderBy;
    /// <summary>
    /// InitializeTexts sizes the label's column for the wider of the "Sort by" and "Then by" texts,
    /// so switching between them does not shift the row.
    /// </summary>
    public string LabelText
    {
        get { return _lbSortBy.Text; }
        set { _lbSortBy.Text = value; }
    }
    /// <summary>
    /// Records the horizontal factor before the base class scales the children, e.g. 1.5 when
    /// moving from 96 to 144 DPI.
    /// </summary>
    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
        this._scaleFactor = factor.Width;
        base.ScaleControl(factor, specified);
    }
    /// <summary>
    /// Only sets the default font; the public constructor chains here first, so children created
    /// later pick this font up as an ambient value unless they set their own.
    /// </summary>
    internal SortingItemControl()
    {
        Font = FontDefaults.GetDefaultFont();
    }
    /// <summary>
    /// Either sort and sortField are both given, to reload an existing level, or sort is null to
    /// create a blank level.
    /// </summary>
    public SortingItemControl(Tuple<int, string>[] columns, List<FilterData> filterData, Sort sort, ISortField sortField, SheetView sheetView):
        this()
    {
        if (_resources == null)
            _resources = SpreadResources.ResourceStrings2;
        // Must be set before InitializeComponent, which hands the sheet's workbook to the picker,
        // or null when there is no sheet view.
        _sheetView = sheetView;
        InitializeComponent();
        // DPI-based scale, e.g. 144 / 96 = 1.5.
        _scaleFactor = CurrentAutoScaleDimensions.Width / 96;
        SetStyle(ControlStyles.DoubleBuffer, true);
        SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        SetStyle(ControlStyles.UserPaint, true);
        // Assigned before the combo gets its data source, because the selection-change handlers
        // index into this list.
        _filterData = filterData;
        _columns = columns;
        // With ValueMember set to Item1, SelectedValue is the sheet column index that ApplySort
        // casts to int and LoadSortField matches against sortField.Key.Column.
        _cbSortBy.DataSource = new System.Windows.Forms.BindingSource(_columns, null);
        _cbSortBy.DisplayMember = "Item2";
        _cbSortBy.ValueMember = "Item1";
        // Texts are loaded before LoadSortField because reloading a field sets sort-on indices,
        // and these must refer to the localized item list.
        InitializeTexts();
        LoadSortField(sort, sortField);
    }

    private void InitializeTexts()
    {
        _cbSortOn.Items.Clear();
        // Item positions are fixed: 0 values, 1 cell color, 2 font color, 3 cell icon. ApplySort,
        // LoadSortField, RefreshPickerData and the copy constructor all switch on these indices.
        _cbSortOn.Items.AddRange(new object[] { _resources.GetString("SortingForm.Values"), _resources.GetString("SortingForm.CellColor"), _resources.GetString("SortingForm.FontColor"), _resources.GetString("SortingForm.CellIcon") });
        _cbSortOn.SelectedIndex = 0;
        // Measures "Then by" first and "Sort by" second, then keeps the wider width plus the label
        // margins. For example, widths 48 and 42 with margins of 3 and 3 give an absolute column
        // of 54 pixels, and the label is left showing "Sort by".
        _lbSortBy.Text = _resources.GetString("SortingForm.ThenBy");
        int width = _lbSortBy.PreferredWidth;
        _lbSortBy.Text = _resources.GetString("SortingForm.SortBy");
        width = Math.Max(width, _lbSortBy.PreferredWidth) + _lbSortBy.Margin.Left + _lbSortBy.Margin.Right;
        _tableSortBy.ColumnStyles[0] = new ColumnStyle(SizeType.Absolute, width);
        _tableSortBy.ColumnStyles[1] = new ColumnStyle(SizeType.Percent, 100);
    }

    /// <summary>
    /// Builds a blank level over the same columns, data and sheet, then copies the source's
    /// selections. Setting the sort-on index reruns the picker refresh, after which the picker's
    /// lists and chosen item are copied directly from the source.
    /// </summary>
    internal SortingItemControl(SortingItemControl source):
        this(source._columns, source._filterData, null, null, source._sheetView)
    {
        _cbSortBy.SelectedIndex = source._cbSortBy.SelectedIndex;
        _cbSortOn.SelectedIndex = source._cbSortOn.SelectedIndex;
        if (source._cbSortOn.SelectedIndex == 3)
        {
            _cbOrderBy1.Picker.SetIcons(source._cbOrderBy1.Picker.Icons);
            _cbOrderBy1.Picker.SelectedIcon = source._cbOrderBy1.Picker.SelectedIcon;
        }
        else if (source._cbSortOn.SelectedIndex == 1 || source._cbSortOn.SelectedIndex == 2)
        {
            // The flag is true for font color (index 2) and false for cell color, matching how
            // RefreshPickerData and LoadSortField call SetFills.
            _cbOrderBy1.Picker.SetFills(source._cbOrderBy1.Picker.Fills, source._cbSortOn.SelectedIndex == 2, source._sheetView.Worksheet.WorkbookImpl);
            _cbOrderBy1.Picker.SelectedFill = source._cbOrderBy1.Picker.SelectedFill;
        }
        // Copied last so the order texts already match the copied sort-on mode.
        _cbOrderBy2.SelectedIndex = source._cbOrderBy2.SelectedIndex;
    }

    /// <summary>
    /// Sizes the column combo's drop-down to the widest column name, measured in its font, plus the
    /// label's horizontal margins.
    /// </summary>
    protected override void OnLoad(System.EventArgs e)
    {
        base.OnLoad(e);
        int width = 0;
        foreach(var item in _cbSortBy.Items)
        {
            width = Math.Max(TextRenderer.MeasureText((item as Tuple<int,string>).Item2, _cbSortBy.Font).Width, width);
        }
        _cbSortBy.DropDownWidth= width + _lbSortBy.Margin.Left + _lbSortBy.Margin.Right;
    }

    /// <summary>
    /// Searches all nested children by Name and returns the first match, or null; the names set in
    /// InitializeComponent have no leading underscore.
    /// </summary>
    internal Control FindControlByName(string name)
    {
        Control[] found = Controls.Find(name, true);
        if (found.Length == 0)
            return null;
        return found[0];
    }

    /// <summary>
    /// Reloads the picker for the selected column and sort-on mode. With no column selected, data
    /// stays default and the picker receives null lists. In values mode (index 0) it only hides the
    /// automatic item and repaints.
    /// </summary>
    private void RefreshPickerData()
    {
        int selInd = _cbSortBy.SelectedIndex;
        bool gotSel = selInd >= 0;
        FilterData data = default(FilterData);
        SpreadWorkbookImpl workBook = _sheetView.Worksheet.WorkbookImpl;
        if (gotSel)
        {
            data = _filterData[selInd];
        }
        _cbOrderBy1.Picker.ShowAutomaticItem = false;
        if (_cbSortOn.SelectedIndex == 3)
        {
            bool hasCF;
            ConditionalFormattingIconSetIndex[] iconIndexArray = FilterHelpers.GetIconSetIndexes(data, out hasCF);
            // The automatic item shows only when a column is selected, no conditional formatting
            // is flagged, and the column's Icons array is non-empty.
            _cbOrderBy1.Picker.ShowAutomaticItem = gotSel ? (hasCF || data.Icons == null || data.Icons.Length == 0? false: true) : false;
            _cbOrderBy1.Picker.SetIcons(gotSel ? iconIndexArray : null);
        }
        else if (_cbSortOn.SelectedIndex == 2)
        {
            bool hasCF;
            Fill[] fillList= FilterHelpers.GetFontColorFills(data, out hasCF, false);
            _cbOrderBy1.Picker.SetFills(gotSel ? fillList : null, true,workBook);
        }
        else if (_cbSortOn.SelectedIndex == 1)
        {
            bool hasCF;
            Fill[] fillList = FilterHelpers.GetFills(data, out hasCF, false);
            _cbOrderBy1.Picker.SetFills(gotSel ? fillList : null,false, workBook);
            // Lets the picker autosize once to read the width it wants, then turns that into a
            // percentage of the order table widened by the same amount. For example, widths 100 →
            // 130 in a 200-pixel table give 130*100/230 = 56 by integer division, so the columns
            // become 56 and 44 percent.
            int origWidth = _cbOrderBy1.Width;
            _cbOrderBy1.AutoSize = true;
            int newWidth = _cbOrderBy1.PreferredSize.Width;
            int widthdif = newWidth - origWidth;
            int cbOrderBy1Percentage = ((newWidth * 100) / (((this._tableOrderBy.Bounds.Width) + widthdif)));
            _cbOrderBy1.AutoSize = false;
            this._tableOrderBy.ColumnStyles[0].Width = cbOrderBy1Percentage;
            this._tableOrderBy.ColumnStyles[1].Width = (100 - cbOrderBy1Percentage);
        }
        _cbOrderBy1.Invalidate(true);
    }

    /// <summary>
    /// Appends one field built from this row to sort. With no column chosen it shows a message and
    /// returns false; an unselected sort-on index also returns false, but without a message. Order
    /// index 0 maps to Ascending and anything else to Descending, so both "A to Z" and "On Top"
    /// mean Ascending.
    /// </summary>
    public bool ApplySort(Sort sort)
    {
        if (_cbSortBy.SelectedItem == null)
        {
            string message = _resources.GetString("SortingForm.ErrorInsertEmpty");
            MessageBox.Show(message, "Spread");
            return false;
        }
        switch (_cbSortOn.SelectedIndex)
        {
            case 0:
                (sort as ISort).SortFields.Add((int)this._cbSortBy.SelectedValue, SortOn.Value,
                    _cbOrderBy2.SelectedIndex == 0? SheetSortOrder.Ascending: SheetSortOrder.Descending, SortDataOption.Normal);
                return true;
            case 1:
                (sort as ISort).SortFields.Add((int)this._cbSortBy.SelectedValue, SortOn.Background, 
                    _cbOrderBy2.SelectedIndex == 0? SheetSortOrder.Ascending: SheetSortOrder.Descending, SortDataOption.Normal).SortOnValue = _cbOrderBy1.Picker.SelectedFill;
                return true;
            case 2:
                (sort as ISort).SortFields.Add((int)this._cbSortBy.SelectedValue, SortOn.Foreground,
                    _cbOrderBy2.SelectedIndex == 0? SheetSortOrder.Ascending: SheetSortOrder.Descending, SortDataOption.Normal).SortOnValue = _cbOrderBy1.Picker.SelectedFill.PatternColor;
                return true;
            case 3:
                (sort as ISort).SortFields.Add((int)this._cbSortBy.SelectedValue, SortOn.Icon,
                    _cbOrderBy2.SelectedIndex == 0? SheetSortOrder.Ascending: SheetSortOrder.Descending, SortDataOption.Normal).SortOnValue = _cbOrderBy1.Picker.SelectedIcon.ToCfIcon();
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Restores the row from an existing field, or preselects a default column when sort is null;
    /// does nothing when there are no columns.
    /// </summary>
    private void LoadSortField(Sort sort, ISortField sortField)
    {
        if (_cbSortBy.Items.Count <= 0)
            return;
        if (sort != null)
        {
            // Selects by sheet column index, not list position; sortField must be non-null
            // whenever sort is.
            _cbSortBy.SelectedValue = sortField.Key.Column;
        } 
        else
        {
            // A single column with a non-empty name is preselected; otherwise nothing is selected
            // (-1).
            int ind = _columns != null && _columns.Length == 1 && !string.IsNullOrEmpty(_columns[0].Item2)? 0:-1;
            if (ind >= -1 && ind < _cbSortBy.Items.Count)
                _cbSortBy.SelectedIndex = ind;
        }
        bool gotSel = _cbSortBy.SelectedIndex >= 0;
        FilterData data = default(FilterData);
        SpreadWorkbookImpl workBook = _sheetView.Worksheet.WorkbookImpl;
        if (gotSel)
        {
            data = _filterData[_cbSortBy.SelectedIndex];
        }
        if (sort != null)
        {
            // In each case the picker's chosen value is set after the sort-on index changes,
            // because that change runs the refresh handler, which reloads the picker lists.
            switch (sortField.SortOn)
            {
                case SortOn.Value:
                    _cbSortOn.SelectedIndex = 0;
                    break;
                case SortOn.Background:
                    bool hasCF;
                    Fill[] fillList = FilterHelpers.GetFills(data, out hasCF, false);
                    _cbOrderBy1.Picker.SetFills(fillList, false, workBook);
                    _cbSortOn.SelectedIndex = 1;
                    _cbOrderBy1.Picker.SelectedFill = ((IInterior)sortField.SortOnValue).ToFill();
                    _cbOrderBy1.Picker.Mode = IconPicker.PickerKind.Pattern;
                    break;
                case SortOn.Foreground:
                    bool hasCF2;
                    Fill[] fillList2 = FilterHelpers.GetFontColorFills(data, out hasCF2, false);
                    _cbOrderBy1.Picker.SetFills(fillList2, true, workBook);
                    _cbSortOn.SelectedIndex = 2;
                    GrapeCity.Spreadsheet.Color clr = (GrapeCity.Spreadsheet.Color)sortField.SortOnValue;
                    _cbOrderBy1.Picker.SelectedFill = new Fill(PatternType.Solid, clr, clr);
                    break;
                case SortOn.Icon:
                    _cbSortOn.SelectedIndex = 3;
                    bool hasCF1;
                    ConditionalFormattingIconSetIndex[] iconIndexArray = FilterHelpers.GetIconSetIndexes(data, out hasCF1);
                    _cbOrderBy1.Picker.SetIcons(iconIndexArray);
                    _cbOrderBy1.Picker.SelectedIcon = new ConditionalFormattingIconSetIndex((CfIcon)sortField.SortOnValue);
                    break;
            }
            if (_cbSortOn.SelectedIndex == 0)
                _cbOrderBy2.Visible = false;
            // Rebuilds the order texts for the restored mode before selecting the stored order.
            // Any Order value above zero maps to index 1, which ApplySort turns back into
            // Descending.
            UpdateOrderItems();
            _cbOrderBy2.SelectedIndex = (int)sortField.Order > 0 ? 1 : 0;
        }
    }

    /// <summary>
    /// Takes the taller of the column combo and the label, plus padding scaled for DPI and rounded
    /// up; e.g. 21 + ceil(3.5 × 1.5) = 21 + 6 = 27 at 144 DPI.
    /// </summary>
    internal int GetPreferredHeight()
    {
        return Math.Max(_cbSortBy.PreferredHeight, _lbSortBy.PreferredHeight) + (int)Math.Ceiling(VerticalPadding * DPIUtils.ScaleFactor);
    }

    /// <summary>
    /// Switches the order area between modes and keeps the previous order index across the rebuild,
    /// treating -1 as 0. Values mode shows "A to Z"/"Z to A", hides the picker and gives the order
    /// combo the whole table. Other modes show the picker and split the table evenly. The height is
    /// then recomputed.
    /// </summary>
    private void UpdateOrderItems()
    {
        if (_cbSortOn.SelectedIndex == 0)
        {
            int selectinInd = _cbOrderBy2.SelectedIndex;
            _cbOrderBy2.Items.Clear();
            _cbOrderBy2.Items.Add(_resources.GetString("SortingForm.AtoZ"));
            _cbOrderBy2.Items.Add(_resources.GetString("SortingForm.ZtoA"));
            if (_cbOrderBy2.SelectedIndex != selectinInd || _cbOrderBy2.SelectedIndex == -1)
                _cbOrderBy2.SelectedIndex = selectinInd == -1? 0 : selectinInd;
            _cbOrderBy2.Visible = true;
            _cbOrderBy1.Visible = false;
            this._tableOrderBy.ColumnStyles[0].Width = 0;
            this._tableOrderBy.ColumnStyles[1].Width = 100;
        }
        else
        {
            _cbOrderBy1.Visible = true;
            this._tableOrderBy.ColumnStyles[0].Width = 50;
            this._tableOrderBy.ColumnStyles[1].Width = 50;
            int selectinInd = _cbOrderBy2.SelectedIndex;
            _cbOrderBy2.Items.Clear();
            if (_resources != null)
            {
                _cbOrderBy2.Items.Add(_resources.GetString("SortingForm.OnTop"));
                _cbOrderBy2.Items.Add(_resources.GetString("SortingForm.OnBottom"));
            }
            else
            {
                _cbOrderBy2.Items.Add("On Top");
                _cbOrderBy2.Items.Add("On Bottom");
            }
            _cbOrderBy2.SelectedIndex = selectinInd == -1? 0 : selectinInd;
        }
        this.Height = GetPreferredHeight();
    }

    /// <summary>
    /// Acts only when NavigationRequested has a handler. Up and Down, with or without Ctrl, leave
    /// the row unless a combo has focus, in which case the combo keeps them. Left and Right step
    /// through the combos, skipping the picker when it is hidden, and swallow the key at either
    /// end. When focus is not on a combo, they raise navigation the same way Up and Down do.
    /// </summary>
    protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg,System.Windows.Forms.Keys keyData)
    {
        if (this.NavigationRequested != null)
        {
            switch (keyData)
            {
                case Keys.Control | Keys.Up:
                    if (!(ActiveControl is NameStyleComboBox))
                    {
                        this.NavigationRequested(this, true, true);
                        return true;
                    }
                    break;
                case Keys.Up:
                    if (!(ActiveControl is NameStyleComboBox))
                    {
                        this.NavigationRequested(this, true, false);
                        return true;
                    }
                    break;
                case Keys.Control | Keys.Down:
                    if (!(ActiveControl is NameStyleComboBox))
                    {
                        this.NavigationRequested(this, false, true);
                        return true;
                    }
                    break;
                case Keys.Down:
                    if (!(ActiveControl is NameStyleComboBox))
                    {
                        this.NavigationRequested(this, false, false);
                        return true;
                    }
                    break;
                case Keys.Left:
                    if (ActiveControl is NameStyleComboBox)
                    {
                        if (ActiveControl == _cbOrderBy2 && _cbOrderBy1.Visible)
                        {
                            ActiveControl = _cbOrderBy1;
                        }
                        else if (ActiveControl == _cbOrderBy2 && !_cbOrderBy1.Visible)
                        {
                            ActiveControl = _cbSortOn;
                        }
                        else if (ActiveControl == _cbSortOn)
                        {
                            ActiveControl = _cbSortBy;
                        }
                        else
                            return true;
                        ActiveControl.Focus();
                        return true;
                    }
                    else
                    {
                        this.NavigationRequested(this, true, false);
                        return true;
                    }
                case Keys.Right:
                    if (ActiveControl is NameStyleComboBox)
                    {
                        if (ActiveControl == _cbSortBy)
                        {
                            ActiveControl = _cbSortOn;
                        }
                        else if (ActiveControl == _cbSortOn && _cbOrderBy1.Visible)
                        {
                            ActiveControl = _cbOrderBy1;
                        }
                        else if (ActiveControl == _cbSortOn && !_cbOrderBy1.Visible)
                        {
                            ActiveControl = _cbOrderBy2;
                        }
                        else
                            return true;
                        ActiveControl.Focus();
                        return true;
                    }
                    else
                    {
                        this.NavigationRequested(this, false, false);
                        return true;
                    }
            }
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>
    /// Up and Down are marked as input keys so they reach the control instead of being used for
    /// dialog navigation.
    /// </summary>
    protected override bool IsInputKey(System.Windows.Forms.Keys keyData)
    {
        if (keyData == Keys.Down || keyData == Keys.Up)
        {
            return true;
        }
        return base.IsInputKey(keyData);
    }

    /// <summary>
    /// Tab clears the row highlight that is set when the label takes focus. Forward Tab from the
    /// last visible order control jumps to the form's btOk. From the label, Tab goes forward to the
    /// column combo or back to the first enabled of btMoveDown, btMoveUp and btCopyLevel. Back-Tab
    /// from the column combo focuses the label and highlights the row.
    /// </summary>
    protected override bool ProcessTabKey(bool forward)
    {
        BackColor = System.Drawing.SystemColors.Control;
        if (forward)
        {
            if ((ActiveControl == _cbOrderBy1 && !_cbOrderBy2.Visible)||
                ActiveControl == _cbOrderBy2)
            {
                var form = FindForm();
                if (form != null)
                {
                    // Controls[name] looks only among the form's direct children.
                    var ctrl = form.Controls["btOk"];
                    if (ctrl != null)
                    {
                        form.ActiveControl = ctrl;
                        return true;
                    }
                }
            }
        }
        if (ActiveControl == _lbSortBy)
        {
            if (forward)
            {
                _cbSortBy.Focus();
                ActiveControl = _cbSortBy;
                return true;
            }
            else
            {
                var form = FindForm();
                if (form != null)
                {
                    var ctrl = form.Controls["btMoveDown"];
                    var ctrl2 = form.Controls["btMoveUp"];
                    var ctrl3 = form.Controls["btCopyLevel"];
                    if (ctrl != null && ctrl.Enabled)
                    {
                        form.ActiveControl = ctrl;
                        return true;
                    }
                    else if (ctrl2 != null && ctrl2.Enabled)
                    {
                        form.ActiveControl = ctrl2;
                        return true;
                    }
                    else if (ctrl3 != null && ctrl3.Enabled)
                    {
                        form.ActiveControl = ctrl3;
                        return true;
                    }
                }
            }
        }
        else if (ActiveControl == _cbSortBy)
        {
            if (!forward)
            {
                ActiveControl = _lbSortBy;
                this.BackColor = System.Drawing.SystemColors.Highlight;
                return true;
            }
        }
        return base.ProcessTabKey(forward);
    }

    /// <summary>
    /// Wired to the label's Click. It calls base.OnClick, so the host sees a Click, but the
    /// override below that refocuses the label is skipped.
    /// </summary>
    private void _cbIcon_Click(object sender, EventArgs e)
    {
        base.OnClick(e);
    }

    /// <summary>
    /// Handles the column combo's SelectedIndexChanged: the picker is reloaded for the new column,
    /// then Click is raised for the host.
    /// </summary>
    private void _cbOrderBy1_SelectedIndexChanged(object sender, EventArgs e)
    {
        RefreshPickerData();
        base.OnClick(e);
    }

    /// <summary>
    /// Handles the sort-on combo's SelectedIndexChanged. The order texts are rebuilt before the
    /// picker refresh, so the cell-color width split from RefreshPickerData replaces the even
    /// split.
    /// </summary>
    private void _cbOrderBy2_SelectedIndexChanged(object sender, EventArgs e)
    {
        UpdateOrderItems();
        RefreshPickerData();
        base.OnClick(e);
    }

    private void _cbOrderBy_DropDown(object sender, EventArgs e)
    {
        if(this.DropDownOpening != null)
        {
            this.DropDownOpening(this);
        }
    }

    /// <summary>
    /// After any combo list closes, focus is parked on the label.
    /// </summary>
    private void _cbOrderBy_DropDownClosed(object sender, EventArgs e)
    {
        ActiveControl = _lbSortBy;
    }

    /// <summary>
    /// Handles the order combo's SelectedIndexChanged and only raises Click.
    /// </summary>
    private void _cbNextOrderBy_Click(object sender, EventArgs e)
    {
        base.OnClick(e);
    }

    /// <summary>
    /// Clicking the row raises Click, then parks focus on the label.
    /// </summary>
    protected override void OnClick(EventArgs e)
    {
        base.OnClick(e);
        ActiveControl = _lbSortBy;
    }

    /// <summary>
    /// Up or Down on a combo whose list is closed opens the list; ProcessCmdKey leaves these keys
    /// to the combo.
    /// </summary>
    private void _cbOrderBy_KeyDown(object sender, KeyEventArgs e)
    {
        if(e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
            if ((ActiveControl is NameStyleComboBox) && !(ActiveControl as NameStyleComboBox).DroppedDown)
            {
                (ActiveControl as NameStyleComboBox).ShowDropDown();
            }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// The main table splits 33/30/37 percent into a sub-table (label plus column combo), the
    /// sort-on combo, and an order sub-table (picker plus order combo). Layout is suspended while
    /// the children are configured and resumed innermost first. The handler names here do not match
    /// their sources: the column combo's change runs _cbOrderBy1_SelectedIndexChanged, and the
    /// sort-on combo's change runs _cbOrderBy2_SelectedIndexChanged.
    /// </summary>
    private void InitializeComponent()
    {
        this._lbSortBy = new System.Windows.Forms.Label();
        this._cbSortBy = new NameStyleComboBox();
        this._cbSortOn = new NameStyleComboBox();
        this._cbOrderBy1 = new IconPickerItem(this._sheetView == null ? null : this._sheetView.Worksheet.WorkbookImpl);
        this._cbOrderBy2 = new NameStyleComboBox();
        this._tableMain = new System.Windows.Forms.TableLayoutPanel();
        this._tableSortBy = new System.Windows.Forms.TableLayoutPanel();
        this._tableOrderBy = new System.Windows.Forms.TableLayoutPanel();
        this.SuspendLayout();
        this._tableMain.SuspendLayout();
        this._tableSortBy.SuspendLayout();
        this._tableOrderBy.SuspendLayout();
        // 
        // _lbSortBy
        // 
        this._lbSortBy.AutoSize = true;
        this._lbSortBy.MinimumSize = new System.Drawing.Size(0, 21);
        this._lbSortBy.Name = "lbSortBy";
        this._lbSortBy.TabIndex = 0;
        this._lbSortBy.Text = "Sort by";
        this._lbSortBy.Dock = System.Windows.Forms.DockStyle.Left;
        this._lbSortBy.Click += new System.EventHandler(this._cbIcon_Click);
        this._lbSortBy.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // _cbSortBy
        // 
        this._cbSortBy.Anchor = System.Windows.Forms.AnchorStyles.None;
        this._cbSortBy.Dock = System.Windows.Forms.DockStyle.Fill;
        this._cbSortBy.FormattingEnabled = true;
        this._cbSortBy.Name = "cbSortBy";
        this._cbSortBy.TabIndex = 1;
        this._cbSortBy.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this._cbSortBy.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
        this._cbSortBy.SelectedIndexChanged += new System.EventHandler(this._cbOrderBy1_SelectedIndexChanged);
        this._cbSortBy.KeyDown += new System.Windows.Forms.KeyEventHandler(this._cbOrderBy_KeyDown);
        this._cbSortBy.DropDownClosed += new System.EventHandler(this._cbOrderBy_DropDownClosed);
        this._cbSortBy.DropDown += new System.EventHandler(this._cbOrderBy_DropDown);
        this._cbSortBy.Size = new System.Drawing.Size(144, 21);
        // 
        // _cbSortOn
        // 
        this._cbSortOn.Anchor = System.Windows.Forms.AnchorStyles.None;
        this._cbSortOn.FormattingEnabled = true;
        this._cbSortOn.Items.AddRange(new object[] { "Values", "Cell Color", "Font Color", "Cell Icons" });
        this._cbSortOn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this._cbSortOn.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
        this._cbSortOn.SelectedIndex = 0;
        this._cbSortOn.Name = "cbSortOn";
        this._cbSortOn.TabIndex = 2;
        this._cbSortOn.Size = new System.Drawing.Size(185, 21);
        this._cbSortOn.SelectedIndexChanged += new System.EventHandler(this._cbOrderBy2_SelectedIndexChanged);
        this._cbSortOn.KeyDown += new System.Windows.Forms.KeyEventHandler(this._cbOrderBy_KeyDown);
        this._cbSortOn.DropDownClosed += new System.EventHandler(this._cbOrderBy_DropDownClosed);
        this._cbSortOn.DropDown += new System.EventHandler(this._cbOrderBy_DropDown);
        this._cbSortOn.Dock = System.Windows.Forms.DockStyle.Fill;
        // 
        // _cbOrderBy1
        // 
        this._cbOrderBy1.Anchor = System.Windows.Forms.AnchorStyles.None;
        this._cbOrderBy1.MinimumSize = new System.Drawing.Size(0, 21);
        this._cbOrderBy1.Name = "cbOrderBy1";
        this._cbOrderBy1.Size = new System.Drawing.Size(185, 21);
        this._cbOrderBy1.TabIndex = 3;
        this._cbOrderBy1.DropDownOpening += new System.EventHandler(this._cbOrderBy_DropDown);
        this._cbOrderBy1.Dock = System.Windows.Forms.DockStyle.Fill;
        this._cbOrderBy1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
        // 
        // _cbOrderBy2
        // 
        this._cbOrderBy2.Anchor = System.Windows.Forms.AnchorStyles.None;
        this._cbOrderBy2.FormattingEnabled = true;
        this._cbOrderBy2.Items.AddRange(new object[] { "On Top", "On Bottom" });
        this._cbOrderBy2.Name = "cbOrderBy2";
        this._cbOrderBy2.Size = new System.Drawing.Size(185, 21);
        this._cbOrderBy2.TabIndex = 4;
        this._cbOrderBy2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this._cbOrderBy2.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
        this._cbOrderBy2.KeyDown += new System.Windows.Forms.KeyEventHandler(this._cbOrderBy_KeyDown);
        this._cbOrderBy2.DropDownClosed += new System.EventHandler(this._cbOrderBy_DropDownClosed);
        this._cbOrderBy2.SelectedIndexChanged += new System.EventHandler(this._cbNextOrderBy_Click);
        this._cbOrderBy2.DropDown += new System.EventHandler(this._cbOrderBy_DropDown);
        this._cbOrderBy2.Dock = System.Windows.Forms.DockStyle.Fill;
        // 
        // _tableMain
        // 
        this._tableMain.Anchor = System.Windows.Forms.AnchorStyles.None;
        this._tableMain.AutoSize = true;
        this._tableMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this._tableMain.Dock = System.Windows.Forms.DockStyle.Fill;
        this._tableMain.ColumnCount = 3;
        this._tableMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33F));
        this._tableMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
        this._tableMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 37F));
        this._tableMain.Controls.Add(this._tableSortBy, 0, 0);
        this._tableMain.Controls.Add(this._cbSortOn, 1, 0);
        this._tableMain.Controls.Add(this._tableOrderBy, 2, 0);
        this._tableMain.RowCount = 1;
        this._tableMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this._tableMain.Margin = new System.Windows.Forms.Padding(0);
        // 
        // _tableSortBy
        // 
        this._tableSortBy.Anchor = System.Windows.Forms.AnchorStyles.None;
        this._tableSortBy.AutoSize = true;
        this._tableSortBy.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this._tableSortBy.Dock = System.Windows.Forms.DockStyle.Fill;
        this._tableSortBy.Margin = new System.Windows.Forms.Padding(0);
        this._tableSortBy.ColumnCount = 2;
        this._tableSortBy.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        this._tableSortBy.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 144F));
        this._tableSortBy.Controls.Add(this._lbSortBy, 0, 0);
        this._tableSortBy.Controls.Add(this._cbSortBy, 1, 0);
        this._tableSortBy.RowCount = 1;
        this._tableSortBy.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this._tableSortBy.Margin = new System.Windows.Forms.Padding(0);
        // 
        // _tableOrderBy
        // 
        this._tableOrderBy.Anchor = System.Windows.Forms.AnchorStyles.None;
        this._tableOrderBy.AutoSize = true;
        this._tableOrderBy.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this._tableOrderBy.Dock = System.Windows.Forms.DockStyle.Fill;
        this._tableOrderBy.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this._tableOrderBy.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this._tableOrderBy.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this._tableOrderBy.Dock = System.Windows.Forms.DockStyle.Fill;
        this._tableOrderBy.Controls.Add(this._cbOrderBy1, 0, 0);
        this._tableOrderBy.Controls.Add(this._cbOrderBy2, 1, 0);
        this._tableOrderBy.Margin = new System.Windows.Forms.Padding(0);
        // 
        // SortingItemControl
        // 
        this.Controls.Add(this._tableMain);
        this.Name = "SortingItemControl";
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this._tableOrderBy.ResumeLayout(false);
        this._tableOrderBy.PerformLayout();
        this._tableSortBy.ResumeLayout(false);
        this._tableSortBy.PerformLayout();
        this._tableMain.ResumeLayout(false);
        this._tableMain.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
