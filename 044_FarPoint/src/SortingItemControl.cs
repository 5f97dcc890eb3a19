/*
 * Edits one level of a spreadsheet sort: which column, what to sort on (values, cell color, font
 * color or cell icon), and the order. The constructor binds the column list, localizes the combo
 * items, then loads an existing sort field. When a combo changes, UpdateOrderItems and
 * UpdateOrderPicker rebuild the order controls from the filterData entry at the selected column's
 * index. AddSortField later writes the current choices back as a new sort field. Key overrides
 * turn arrows into NavigationRequested events for the owner, move focus between the combos, and
 * hand Tab to buttons on the parent form, found by name.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using FarPoint.Win.DPISupporting;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;

class SortingItemControl : UserControl {
    /// <summary>
    /// Raised with up=true for upward moves and toEnd=true when Ctrl is held; ProcessCmdKey does no
    /// custom key handling unless a handler is attached.
    /// </summary>
    public event NavigationHandler NavigationRequested;
    public delegate void NavigationHandler(object /*SortingItemControl*/ sender, bool up, bool toEnd);

    /// <summary>
    /// Raised when any of the three combos or orderPicker opens its drop-down.
    /// </summary>
    public event DropDownHandler DropDownRequested;
    public delegate void DropDownHandler(object /*SortingItemControl*/ sender);

    /// <summary>
    /// Item1 is the column number stored as the sort key; Item2 is the text shown. The array order
    /// must match filterData, because both are indexed by sortByComboBox.SelectedIndex.
    /// </summary>
    Tuple<int, string>[] columns;
    FarPoint.Win.Spread.SheetView sheetView;
    [NonSerialized]
    ResourceManager resources;
    Label sortByLabel;
    RuleStyleComboBox sortByComboBox, sortOnComboBox;
    FindAction orderPicker;
    RuleStyleComboBox orderComboBox;
    TableLayoutPanel mainLayout;
    TableLayoutPanel sortByLayout;
    TableLayoutPanel orderLayout;

    public string LabelText {
        get { return sortByLabel.Text; }
        set { sortByLabel.Text = value; }
    }

    protected override void ScaleControl(SizeF factor, BoundsSpecified specified) {
        scaleFactor = factor.Width;
        base.ScaleControl(factor, specified);
    }

    internal SortingItemControl() {
        Font = FontFactory.CreateDefaultFont();
    }

    /// <summary>
    /// Order matters here. sheetView must be set before InitializeComponent, which builds
    /// orderPicker from the sheet's workbook. filterData must be set before the data source is
    /// bound, because binding can raise SelectedIndexChanged, and that runs UpdateOrderPicker,
    /// which indexes filterData.
    /// </summary>
    public SortingItemControl(Tuple<int, string>[] columns, List<FilterData> filterData, Sort sort, ISortField sortField, FarPoint.Win.Spread.SheetView sheetView) : this() {
        if (resources == null) {
            resources = SpreadResources.p_ao;
        }
        this.sheetView = sheetView;
        InitializeComponent();

        // Records the DPI ratio against 96; for example, 144 DPI gives 1.5.
        this.scaleFactor = this.CurrentAutoScaleDimensions.Width / 96f;
        SetStyle(ControlStyles.DoubleBuffer, true);
        SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        SetStyle(ControlStyles.UserPaint, true);


        this.filterData = filterData;
        
        this.columns = columns;
        // The combo shows Item2 and yields Item1 as SelectedValue, which AddSortField casts to
        // int.
        this.sortByComboBox.DataSource = new BindingSource(this.columns, null);
        this.sortByComboBox.DisplayMember = "Item2";
        this.sortByComboBox.ValueMember = "Item1";

        // LocalizeItems replaces the English items set by the designer; LoadSortField then picks
        // the initial selections.
        LocalizeItems();
        LoadSortField(sort, sortField);
    }

    /// <summary>
    /// The four sortOn items must stay in this order: indexes 0 to 3 stand for Value, CellColor,
    /// FontColor and Icon in AddSortField, LoadSortField and UpdateOrderPicker.
    /// </summary>
    void LocalizeItems() {
        this.sortOnComboBox.Items.Clear();
        this.sortOnComboBox.Items.AddRange(new object[]{
                                      this.resources.GetString("SortingForm.Values"),
                                      this.resources.GetString("SortingForm.CellColor"),
                                      this.resources.GetString("SortingForm.FontColor"),
                                      this.resources.GetString("SortingForm.CellIcon")
                                  });
        this.sortOnComboBox.SelectedIndex = 0;
        this.sortByLabel.Text = this.resources.GetString("SortingForm.ThenBy");
        // Measures both possible label texts and keeps the wider one, so the column does not
        // change width when LabelText switches. For example, widths 40 and 48 with margins 3 and 3
        // give 54. The label is left showing the "SortBy" text.
        int width = this.sortByLabel.PreferredWidth;
        this.sortByLabel.Text = this.resources.GetString("SortingForm.SortBy");
        width = Math.Max(width, this.sortByLabel.PreferredWidth) + this.sortByLabel.Margin.Left + this.sortByLabel.Margin.Right;
        this.sortByLayout.ColumnStyles[0] = new ColumnStyle(SizeType.Absolute, width);
        // Replaces the designer's fixed 144-pixel combo column with one that fills the rest of the
        // row.
        this.sortByLayout.ColumnStyles[1] = new ColumnStyle(SizeType.Percent, 100f);
    }

    /// <summary>
    /// Copies another row. A null sort makes LoadSortField use its default branch. Setting
    /// sortOnComboBox's index raises OnSortOnChanged, which rebuilds the picker from this row's
    /// filterData. The source's icon or fill list and its selection are then copied over that. The
    /// order index is set last because UpdateOrderItems has just repopulated the order combo.
    /// </summary>
    internal SortingItemControl(SortingItemControl source) : this(source.columns, source.filterData, null, null, source.sheetView) {
        this.sortByComboBox.SelectedIndex = source.sortByComboBox.SelectedIndex;
        this.sortOnComboBox.SelectedIndex = source.sortOnComboBox.SelectedIndex;

        if (source.sortOnComboBox.SelectedIndex == 3) { // IconSet
            this.orderPicker.p_a.SetIcons(source.orderPicker.p_a.Icons);
            this.orderPicker.p_a.SelectedIcon = source.orderPicker.p_a.SelectedIcon;
        }
        else if (source.sortOnComboBox.SelectedIndex == 1 || source.sortOnComboBox.SelectedIndex == 2) { // cellcolor or fontcolor
            // The second argument is true only for font color (index 2), matching how
            // UpdateOrderPicker calls SetFills.
            this.orderPicker.p_a.SetFills(source.orderPicker.p_a.Fills, source.sortOnComboBox.SelectedIndex == 2, this.sheetView.Worksheet.p_f);
            this.orderPicker.p_a.SelectedFill = source.orderPicker.p_a.SelectedFill;
        }

        this.orderComboBox.SelectedIndex = source.orderComboBox.SelectedIndex;
    }

    /// <summary>
    /// Widens the column drop-down to fit the longest column name plus the label's margins. For
    /// example, a 120-pixel name with margins 3 and 3 gives 126.
    /// </summary>
    protected override void OnLoad(EventArgs e) {
        base.OnLoad(e);

        int width = 0;
        foreach (Tuple<int, string> item in sortByComboBox.Items) {
            Size size = TextRenderer.MeasureText(item.Item2, this.sortByComboBox.Font);
            width = Math.Max(size.Width, width);
        }

        this.sortByComboBox.DropDownWidth = width + this.sortByLabel.Margin.Left + this.sortByLabel.Margin.Right;
    }

    /// <summary>
    /// Searches all nested child controls and returns the first one with that name, or null if none
    /// matches.
    /// </summary>
    internal Control FindControlByName(string name) {
        Control[] found = Controls.Find(name, true);
        if (found.Length != 0) {
            return found[0];
        }
        return null;
    }

    /// <summary>
    /// Maps a sortOn index to a picker mode: 1 gives Color, 2 gives Pattern, and 3 or any other
    /// value, including 0 and -1, gives Icon2.
    /// </summary>
    IconPicker.PickerMode ToPickerMode(int sortOnIndex) {
        if (sortOnIndex == 3) {
            return IconPicker.PickerMode.Icon2;
        }
        else if (sortOnIndex == 2) {
            return IconPicker.PickerMode.Pattern;
        }
        else if (sortOnIndex == 1) {
            return IconPicker.PickerMode.Color;
        }
        else {
            return IconPicker.PickerMode.Icon2;
        }
    }

    /// <summary>
    /// Refills orderPicker for the selected column and sort basis. With no column selected, an
    /// empty FilterData is used and null is passed, which clears the picker. The header shows only
    /// in icon mode, when the column has icons but hasValue is false. Index 0 just hides the header
    /// and repaints.
    /// </summary>
    void UpdateOrderPicker() {
        int index = this.sortByComboBox.SelectedIndex;
        bool hasColumn = index >= 0;
        FilterData data = new FilterData();
        RalraNoWorkbook workbook = this.sheetView.Worksheet.p_f;
        if (hasColumn) {
            data = this.filterData[index];
        }

        this.orderPicker.p_a.ShowHeader = false;
        if (this.sortOnComboBox.SelectedIndex == 3) {
            bool hasValue;
            var icons = FilterConverter.GetIconSetIndexes(data, out hasValue);
            this.orderPicker.p_a.ShowHeader = hasColumn && !hasValue && data.Icons != null && data.Icons.Length > 0;
            this.orderPicker.p_a.SetIcons(hasColumn ? icons : null);
        }
        else if (this.sortOnComboBox.SelectedIndex == 2) {
            bool hasFormatted;
            Fill[] list = FilterConverter.GetFontColorFills(data, out hasFormatted, false);
            this.orderPicker.p_a.SetFills(hasColumn ? list : null, true, workbook);
        }
        else if (this.sortOnComboBox.SelectedIndex == 1) {
            bool hasFormatted;
            Fill[] list = FilterConverter.GetFills(data, out hasFormatted, false);
            this.orderPicker.p_a.SetFills(hasColumn ? list : null, false, workbook);

            // Switches AutoSize on briefly to read the picker's natural width, then gives that
            // share of the row to the picker column. For example, a width of 100, a preferred
            // width of 140 and a layout 260 wide give 140*100/300 = 46, so the columns become 46
            // and 54. The integer division truncates.
            int i = this.orderPicker.Width;
            this.orderPicker.AutoSize = true;
            int j = this.orderPicker.PreferredSize.Width;
            int x = j - i;

            int colPercentOfCombobox = (j * 100) / (this.orderLayout.Bounds.Width + x);
            this.orderPicker.AutoSize = false;

            orderLayout.ColumnStyles[0].Width = colPercentOfCombobox;
            orderLayout.ColumnStyles[1].Width = 100 - colPercentOfCombobox;
        }
        this.orderPicker.Invalidate(true);
    }

    /// <summary>
    /// Shows an error and returns false when no column is chosen. Order index 0 is stored as
    /// Ascending and any other index as Descending, so for color and icon sorts "On Top" is stored
    /// as Ascending. SortOnValue holds the whole Fill for cell color, only its PatternColor for
    /// font color, and the converted icon for icons. An unmatched sortOn index returns false and
    /// adds nothing.
    /// </summary>
    public bool AddSortField(Sort sort) {
        if (this.sortByComboBox.SelectedItem == null) {
            string message = this.resources.GetString("SortingForm.ErrorInsertEmpty");
            MessageBox.Show(message, "Spread");
            return false;
        }

        switch (this.sortOnComboBox.SelectedIndex) {
            case 0:
                ((ISort)sort).SortFields.Add((int)this.sortByComboBox.SelectedValue, SortOn.Value, this.orderComboBox.SelectedIndex == 0 ? GrapeCity.Spreadsheet.SortOrder.Ascending : GrapeCity.Spreadsheet.SortOrder.Descending, SortDataOption.Normal);
                return true;
            case 1:
                ((ISort)sort).SortFields.Add((int)this.sortByComboBox.SelectedValue, SortOn.CellColor, this.orderComboBox.SelectedIndex == 0 ? GrapeCity.Spreadsheet.SortOrder.Ascending : GrapeCity.Spreadsheet.SortOrder.Descending, SortDataOption.Normal).SortOnValue = this.orderPicker.p_a.SelectedFill;
                return true;
            case 2:
                ((ISort)sort).SortFields.Add((int)this.sortByComboBox.SelectedValue, SortOn.FontColor, this.orderComboBox.SelectedIndex == 0 ? GrapeCity.Spreadsheet.SortOrder.Ascending : GrapeCity.Spreadsheet.SortOrder.Descending, SortDataOption.Normal).SortOnValue = this.orderPicker.p_a.SelectedFill.PatternColor;
                return true;
            case 3:
                ((ISort)sort).SortFields.Add((int)this.sortByComboBox.SelectedValue, SortOn.Icon, this.orderComboBox.SelectedIndex == 0 ? GrapeCity.Spreadsheet.SortOrder.Ascending : GrapeCity.Spreadsheet.SortOrder.Descending, SortDataOption.Normal).SortOnValue = this.orderPicker.p_a.SelectedIcon.ToCfIcon();
                return true;
        }
        return false;
    }

    /// <summary>
    /// Read by sortByComboBox.SelectedIndex, so it needs at least one entry per column.
    /// </summary>
    List<FilterData> filterData;

    /// <summary>
    /// Does nothing when there are no columns. With an existing sort, the column is chosen by its
    /// key value. Without one, a column is preselected only when there is exactly one column and it
    /// has a non-empty name; otherwise index -1 leaves the row blank.
    /// </summary>
    void LoadSortField(Sort sort, ISortField sortField) {
        if (this.sortByComboBox.Items.Count <= 0) {
            return;
        }

        if (sort != null) {
            this.sortByComboBox.SelectedValue = sortField.Key.Column;
        }
        else {
            int c = (this.columns != null && this.columns.Length == 1 && !string.IsNullOrEmpty(this.columns[0].Item2)) ? 0 : -1;
            if (c >= -1 && c < this.sortByComboBox.Items.Count) {
                this.sortByComboBox.SelectedIndex = c;
            }
        }

        bool hasColumn = this.sortByComboBox.SelectedIndex >= 0;
        FilterData data = new FilterData();
        RalraNoWorkbook workbook = this.sheetView.Worksheet.p_f;
        if (hasColumn) {
            data = this.filterData[this.sortByComboBox.SelectedIndex];
        }

        // Setting sortOnComboBox's index raises OnSortOnChanged, which refills the picker. The
        // selected fill or icon is therefore assigned after that index is set, so the list the
        // picker holds contains it. A font color is rebuilt as a solid Fill using the same color
        // for foreground and background.
        if (sort != null) {
            switch (sortField.SortOn) {
                case SortOn.Value:
                    this.sortOnComboBox.SelectedIndex = 0;
                    break;
                case SortOn.CellColor:
                    bool hasCellFormat;
                    Fill[] list = FilterConverter.GetFills(data, out hasCellFormat, false);
                    this.orderPicker.p_a.SetFills(list, false, workbook);
                    this.sortOnComboBox.SelectedIndex = 1;
                    this.orderPicker.p_a.SelectedFill = ((IInterior)sortField.SortOnValue).ToFill();
                    this.orderPicker.p_a.Mode = IconPicker.PickerMode.Pattern;
                    break;
                case SortOn.FontColor:
                    bool hasFontFormat;
                    Fill[] list2 = FilterConverter.GetFontColorFills(data, out hasFontFormat, false);
                    this.orderPicker.p_a.SetFills(list2, true, workbook);
                    this.sortOnComboBox.SelectedIndex = 2;
                    GrapeCity.Spreadsheet.Color color = (GrapeCity.Spreadsheet.Color)sortField.SortOnValue;
                    this.orderPicker.p_a.SelectedFill = new Fill(PatternType.Solid, color, color);
                    break;
                case SortOn.Icon:
                    this.sortOnComboBox.SelectedIndex = 3;
                    bool hasValue;
                    var icons = FilterConverter.GetIconSetIndexes(data, out hasValue);
                    this.orderPicker.p_a.SetIcons(icons);
                    this.orderPicker.p_a.SelectedIcon = new FarPoint.Win.Spread.ConditionalFormattingIconSetIndex((CfIcon)sortField.SortOnValue);
                    break;
            }
            if (this.sortOnComboBox.SelectedIndex == 0) {
                this.orderComboBox.Visible = false;
            }
            UpdateOrderItems();
            // Ascending selects index 0; any other order selects index 1.
            this.orderComboBox.SelectedIndex = (sortField.Order != GrapeCity.Spreadsheet.SortOrder.Ascending) ? 1 : 0;
        }
    }

    /// <summary>
    /// Takes the taller of the combo and the label, then adds 3.5 pixels scaled by
    /// DPIUtils.ScaleFactor and rounded up. For example, 21 at a factor of 1.5 gives 21 + 6 = 27.
    /// </summary>
    internal int CalculateDesiredHeight() {
        return Math.Max(sortByComboBox.PreferredHeight, sortByLabel.PreferredHeight) + (int)Math.Ceiling(LabelPadding * DPIUtils.ScaleFactor);
    }

    /// <summary>
    /// Value mode lists A-to-Z and Z-to-A, hides the picker and gives the order combo the full
    /// width. Clearing the items drops the selection to -1, so the earlier index is restored, or 0
    /// if there was none. Other modes show the picker in an even split and list On Top and On
    /// Bottom, falling back to English when resources is null. The height is recalculated at the
    /// end.
    /// </summary>
    void UpdateOrderItems() {
        if (this.sortOnComboBox.SelectedIndex == 0) {
            int selectedIndex = this.orderComboBox.SelectedIndex;
            this.orderComboBox.Items.Clear();
            this.orderComboBox.Items.Add(this.resources.GetString("SortingForm.AtoZ"));
            this.orderComboBox.Items.Add(this.resources.GetString("SortingForm.ZtoA"));
            if (this.orderComboBox.SelectedIndex != selectedIndex || this.orderComboBox.SelectedIndex == -1) {
                this.orderComboBox.SelectedIndex = ((selectedIndex == -1) ? 0 : selectedIndex);
            }
            orderComboBox.Visible = true;
            orderPicker.Visible = false;

            orderLayout.ColumnStyles[0].Width = 0;
            orderLayout.ColumnStyles[1].Width = 100;
        }
        else {
            orderPicker.Visible = true;

            orderLayout.ColumnStyles[0].Width = 50;
            orderLayout.ColumnStyles[1].Width = 50;

            int selectedIndex = this.orderComboBox.SelectedIndex;
            this.orderComboBox.Items.Clear();
            if (this.resources != null) {
                this.orderComboBox.Items.Add(this.resources.GetString("SortingForm.OnTop"));
                this.orderComboBox.Items.Add(this.resources.GetString("SortingForm.OnBottom"));
            }
            else {
                this.orderComboBox.Items.Add("On Top");
                this.orderComboBox.Items.Add("On Bottom");
            }

            this.orderComboBox.SelectedIndex = ((selectedIndex == -1) ? 0 : selectedIndex);
        }
        this.Height = CalculateDesiredHeight();
    }

    /// <summary>
    /// Up and Down, with or without Ctrl, move between rows only when focus is not on a
    /// RuleStyleComboBox, so a focused combo keeps its arrows. With a combo focused, Left and Right
    /// walk focus in this order: sortBy, sortOn, then orderPicker or orderComboBox, whichever
    /// applies. The key is swallowed at either end. With other controls focused, Left and Right act
    /// as row Up and Down.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
        if (this.NavigationRequested != null) {
            switch (keyData) {
                case Keys.Control | Keys.Up:
                    if (!(ActiveControl is RuleStyleComboBox)) {
                        this.NavigationRequested(this, true, true);
                        return true;
                    }
                    break;
                case Keys.Up:
                    if (!(ActiveControl is RuleStyleComboBox)) {
                        this.NavigationRequested(this, true, false);
                        return true;
                    }
                    break;
                case Keys.Control | Keys.Down:
                    if (!(ActiveControl is RuleStyleComboBox)) {
                        this.NavigationRequested(this, false, true);
                        return true;
                    }
                    break;
                case Keys.Down:
                    if (!(ActiveControl is RuleStyleComboBox)) {
                        this.NavigationRequested(this, false, false);
                        return true;
                    }
                    break;
                case Keys.Left:
                    if (ActiveControl is RuleStyleComboBox) {
                        if (ActiveControl == orderComboBox && orderPicker.Visible) {
                            ActiveControl = orderPicker;
                        }
                        else if (ActiveControl == orderComboBox && !orderPicker.Visible) {
                            ActiveControl = sortOnComboBox;
                        }
                        else if (ActiveControl == sortOnComboBox) {
                            ActiveControl = sortByComboBox;
                        }
                        else {
                            return true;
                        }
                        ActiveControl.Focus();
                        return true;
                    }
                    else {
                        this.NavigationRequested(this, true, false);
                        return true;
                    }
                case Keys.Right:
                    if (ActiveControl is RuleStyleComboBox) {
                        if (ActiveControl == sortByComboBox) {
                            ActiveControl = sortOnComboBox;
                        }
                        else if (ActiveControl == sortOnComboBox && orderPicker.Visible) {
                            ActiveControl = orderPicker;
                        }
                        else if (ActiveControl == sortOnComboBox && !orderPicker.Visible) {
                            ActiveControl = orderComboBox;
                        }
                        else {
                            return true;
                        }
                        ActiveControl.Focus();
                        return true;
                    }
                    else {
                        this.NavigationRequested(this, false, false);
                        return true;
                    }
            }
        }
        
        return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>
    /// Marks Up and Down as input keys so they reach this control rather than the dialog's own
    /// arrow navigation.
    /// </summary>
    protected override bool IsInputKey(Keys keyData) {
        if (keyData == Keys.Down || keyData == Keys.Up) {
            return true;
        }

        return base.IsInputKey(keyData);
    }

    /// <summary>
    /// BackColor is reset first because Highlight marks the label as the focused stop. Tab forward
    /// from the last visible order control jumps to the form's "btOk". Shift+Tab from the label
    /// goes to the first enabled button among btMoveDown, btMoveUp and btCopyLevel, checked in that
    /// order. Shift+Tab from the column combo focuses the label and highlights the row.
    /// </summary>
    protected override bool ProcessTabKey(bool forward) {
        BackColor = SystemColors.Control;

        if (forward == true) {
            if ((ActiveControl == orderPicker && !orderComboBox.Visible) || ActiveControl == orderComboBox) {
                Form parent = FindForm();
                if (parent != null) {
                    Control c = parent.Controls["btOk"];
                    if (c != null) {
                        parent.ActiveControl = c;
                        return true;
                    }
                }
            }
        }

        if (ActiveControl == sortByLabel) {
            if (forward == true) {
                sortByComboBox.Focus();
                ActiveControl = sortByComboBox;
                return true;
            }
            else {
                Form parent = FindForm();
                if (parent != null) {
                    Control c1 = parent.Controls["btMoveDown"];
                    Control c2 = parent.Controls["btMoveUp"];
                    Control c3 = parent.Controls["btCopyLevel"];

                    if (c1 != null && c1.Enabled == true) {
                        parent.ActiveControl = c1;
                        return true;
                    }
                    if (c2 != null && c2.Enabled == true) {
                        parent.ActiveControl = c2;
                        return true;
                    }
                    if (c3 != null && c3.Enabled == true) {
                        parent.ActiveControl = c3;
                        return true;
                    }
                }
            }
        }
        else {
            if (ActiveControl == sortByComboBox && forward == false) {
                ActiveControl = sortByLabel;
                BackColor = SystemColors.Highlight;
                return true;
            }
        }
        return base.ProcessTabKey(forward);
    }

    float scaleFactor;
    /// <summary>
    /// Padding in 96-DPI pixels, scaled in CalculateDesiredHeight.
    /// </summary>
    const float LabelPadding = 3.5f;

    void OnLabelClick(object sender, EventArgs e) {
        OnClick(e);
    }

    /// <summary>
    /// Rebuilds the picker for the new column, then raises Click so listeners learn that this row
    /// was used.
    /// </summary>
    void OnSortByChanged(object sender, EventArgs e) {
        UpdateOrderPicker();
        OnClick(e);
    }

    /// <summary>
    /// UpdateOrderItems runs first, so the cell-color widths worked out in UpdateOrderPicker
    /// replace its even split.
    /// </summary>
    void OnSortOnChanged(object sender, EventArgs e) {
        UpdateOrderItems();
        UpdateOrderPicker();
        OnClick(e);
    }

    void OnDropDown(object sender, EventArgs e) {
        if (DropDownRequested != null) {
            DropDownRequested(this);
        }
    }

    /// <summary>
    /// Returns focus to the label, the row's resting focus stop.
    /// </summary>
    void OnDropDownClosed(object sender, EventArgs e) {
        ActiveControl = sortByLabel;
    }

    void OnOrderChanged(object sender, EventArgs e) {
        OnClick(e);
    }

    /// <summary>
    /// After raising Click, focus rests on the label. ProcessTabKey treats the label as the row's
    /// first stop.
    /// </summary>
    protected override void OnClick(EventArgs e) {
        base.OnClick(e);
        ActiveControl = sortByLabel;
    }

    /// <summary>
    /// Up or Down on a focused combo whose list is closed calls m_c on that combo.
    /// </summary>
    void OnComboKeyDown(object sender, KeyEventArgs e) {
        if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down) {
            if (ActiveControl is RuleStyleComboBox && !((RuleStyleComboBox)ActiveControl).DroppedDown) {
                ((RuleStyleComboBox)ActiveControl).m_c();
            }
        }
    }

    IContainer components;

    protected override void Dispose(bool disposing) {
        if (disposing && components != null) {
            this.Font.Dispose();
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds three nested TableLayoutPanels. mainLayout splits the row 33/30/37 percent among
    /// sortByLayout (label and column combo), the sortOn combo and orderLayout (picker and order
    /// combo). The inner layouts are resumed before the outer ones.
    /// </summary>
    void InitializeComponent() {
        this.sortByLabel = new System.Windows.Forms.Label();
        this.sortByComboBox = new RuleStyleComboBox();
        this.sortOnComboBox = new RuleStyleComboBox();
        this.orderPicker = new FindAction(this.sheetView == null ? null : this.sheetView.Worksheet.p_f);
        this.orderComboBox = new RuleStyleComboBox();
        this.mainLayout = new TableLayoutPanel();
        this.sortByLayout = new TableLayoutPanel();
        this.orderLayout = new TableLayoutPanel();
        SuspendLayout();
        mainLayout.SuspendLayout();
        sortByLayout.SuspendLayout();
        orderLayout.SuspendLayout();
        // 
        // lbSortBy
        // 
        this.sortByLabel.AutoSize = true;
        this.sortByLabel.MinimumSize = new System.Drawing.Size(0, 21);
        this.sortByLabel.Name = "lbSortBy";
        this.sortByLabel.TabIndex = 0;
        this.sortByLabel.Text = "Sort by";
        this.sortByLabel.Dock = DockStyle.Left;
        this.sortByLabel.Click += new System.EventHandler(OnLabelClick);
        this.sortByLabel.TextAlign = ContentAlignment.MiddleLeft;

        // 
        // cbSortBy
        // 
        this.sortByComboBox.Anchor = System.Windows.Forms.AnchorStyles.None;
        this.sortByComboBox.Dock = System.Windows.Forms.DockStyle.Fill;
        this.sortByComboBox.FormattingEnabled = true;
        this.sortByComboBox.Name = "cbSortBy";
        this.sortByComboBox.TabIndex = 1;
        this.sortByComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        this.sortByComboBox.DrawMode = DrawMode.OwnerDrawFixed;
        this.sortByComboBox.SelectedIndexChanged += new System.EventHandler(OnSortByChanged);
        this.sortByComboBox.KeyDown += new System.Windows.Forms.KeyEventHandler(OnComboKeyDown);
        this.sortByComboBox.DropDownClosed += new System.EventHandler(OnDropDownClosed);
        this.sortByComboBox.DropDown += new System.EventHandler(OnDropDown);
        this.sortByComboBox.Size = new System.Drawing.Size(144, 21);

        // 
        // cbSortOn
        // 
        this.sortOnComboBox.Anchor = System.Windows.Forms.AnchorStyles.None;
        this.sortOnComboBox.FormattingEnabled = true;
        this.sortOnComboBox.Items.AddRange(new object[] { "Values", "Cell Color", "Font Color", "Cell Icons" });
        this.sortOnComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        this.sortOnComboBox.DrawMode = DrawMode.OwnerDrawFixed;
        this.sortOnComboBox.SelectedIndex = 0;
        this.sortOnComboBox.Name = "cbSortOn";
        this.sortOnComboBox.TabIndex = 2;
        this.sortOnComboBox.Size = new System.Drawing.Size(185, 21);
        this.sortOnComboBox.SelectedIndexChanged += new System.EventHandler(OnSortOnChanged);
        this.sortOnComboBox.KeyDown += new System.Windows.Forms.KeyEventHandler(OnComboKeyDown);
        this.sortOnComboBox.DropDownClosed += new System.EventHandler(OnDropDownClosed);
        this.sortOnComboBox.DropDown += new System.EventHandler(OnDropDown);
        this.sortOnComboBox.Dock = DockStyle.Fill;


        // 
        // cbOrderBy1
        // 
        this.orderPicker.Anchor = System.Windows.Forms.AnchorStyles.None;
        this.orderPicker.MinimumSize = new System.Drawing.Size(0, 21);
        this.orderPicker.Name = "cbOrderBy1";
        this.orderPicker.Size = new System.Drawing.Size(185, 21);
        this.orderPicker.TabIndex = 3;
        this.orderPicker.e_a += new System.EventHandler(OnDropDown);
        this.orderPicker.Dock = DockStyle.Fill;
        this.orderPicker.Margin = new Padding(3, 2, 3, 2);

        // 
        // cbOrderBy2
        // 
        this.orderComboBox.Anchor = System.Windows.Forms.AnchorStyles.None;
        this.orderComboBox.FormattingEnabled = true;
        this.orderComboBox.Items.AddRange(new object[] { "On Top", "On Bottom" });
        this.orderComboBox.Name = "cbOrderBy2";
        this.orderComboBox.Size = new System.Drawing.Size(185, 21);
        this.orderComboBox.TabIndex = 4;
        this.orderComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        this.orderComboBox.DrawMode = DrawMode.OwnerDrawFixed;
        this.orderComboBox.KeyDown += new System.Windows.Forms.KeyEventHandler(OnComboKeyDown);
        this.orderComboBox.DropDownClosed += new System.EventHandler(OnDropDownClosed);
        this.orderComboBox.SelectedIndexChanged += new System.EventHandler(OnOrderChanged);
        this.orderComboBox.DropDown += new System.EventHandler(OnDropDown);
        this.orderComboBox.Dock = DockStyle.Fill;

        mainLayout.Anchor = System.Windows.Forms.AnchorStyles.None;
        mainLayout.AutoSize = true;
        mainLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        mainLayout.Dock = DockStyle.Fill;
        mainLayout.ColumnCount = 3;
        mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33));
        mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30));
        mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 37));
        mainLayout.Controls.Add(sortByLayout, 0, 0);
        mainLayout.Controls.Add(sortOnComboBox, 1, 0);
        mainLayout.Controls.Add(orderLayout, 2, 0);
        mainLayout.RowCount = 1;
        mainLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
        mainLayout.Margin = new Padding(0);

        sortByLayout.Anchor = System.Windows.Forms.AnchorStyles.None;
        sortByLayout.AutoSize = true;
        sortByLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        sortByLayout.Dock = DockStyle.Fill;
        sortByLayout.Margin = new Padding(0);
        sortByLayout.ColumnCount = 2;
        sortByLayout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
        sortByLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 144));
        sortByLayout.Controls.Add(sortByLabel, 0, 0);
        sortByLayout.Controls.Add(sortByComboBox, 1, 0);
        sortByLayout.RowCount = 1;
        sortByLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
        sortByLayout.Margin = new Padding(0);

        orderLayout.Anchor = System.Windows.Forms.AnchorStyles.None;
        orderLayout.AutoSize = true;
        orderLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        orderLayout.Dock = DockStyle.Fill;
        orderLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
        orderLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
        orderLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
        orderLayout.Dock = DockStyle.Fill;
        orderLayout.Controls.Add(orderPicker, 0, 0);
        orderLayout.Controls.Add(orderComboBox, 1, 0);
        orderLayout.Margin = new Padding(0);

        // 
        // SortingItemControl
        // 
        this.Controls.Add(mainLayout);
        this.Name = "SortingItemControl";
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;

        orderLayout.ResumeLayout(false);
        orderLayout.PerformLayout();
        sortByLayout.ResumeLayout(false);
        sortByLayout.PerformLayout();
        mainLayout.ResumeLayout(false);
        mainLayout.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
