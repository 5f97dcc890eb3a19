/*
 * Implements the drop-down panel of a spreadsheet auto filter as a WinForms user control. The
 * panel has a search box, a tree of checkable values, an optional multi-select toggle, and OK and
 * Cancel buttons. BuildNodes rebuilds the tree from the FilterData values, seeding each node's
 * check state from the current Filter, or from an IndexBitmap after LoadFilter has switched the
 * panel into bitmap mode. OnTreeAfterCheck pushes each check change down to descendants and up to
 * ancestors and the "root" select-all node. CloseFilter, reached from OK or Enter, turns the
 * checked tree into a new Filter, bitmap or selected index, then raises Committed. The fields
 * isSearching, selectedIndex and isUpdating are shared state that every rebuild and check handler
 * reads.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win.AutoFilter;
using System.Drawing;
using GrapeCity.CalcEngine;

internal partial class FilterPanel : UserControl, IKeyCommandHandler
{
    internal CheckableHostItem host;
    /// <summary>
    /// The tree's CheckBoxes flag doubles as the panel's mode: true means multi-select, as read by
    /// IsMultiSelect. A top-level node may carry a key ("root", "root_AddToCurrent", "blank") or an
    /// index name ("date_i", "text_i") pointing back into filterData.
    /// </summary>
    internal CheckableTreeView treeView;
    private SearchFilterBox searchBox;
    private Button okButton;
    private Button cancelButton;
    /// <summary>
    /// The filter the panel was opened with. BuildFilter replaces it on commit, and null stands for
    /// "no filtering", which checks every value.
    /// </summary>
    private Filter filter;
    /// <summary>
    /// Source of the listed values. Leaf names such as "date_3" or "text_7" are indexes into its
    /// DateValues and Texts arrays.
    /// </summary>
    private FilterData filterData;
    private Panel multiSelectPanel;
    private CheckBox multiSelectCheckBox;
    /// <summary>
    /// When true, each date gets hour, minute and second levels below its day node, and date filter
    /// items use full date-time grouping instead of date-only grouping.
    /// </summary>
    private bool showTime;
    /// <summary>
    /// True while the search box has text. The layout of the top-level nodes depends on it, and so
    /// does GetFirstValueNodeIndex.
    /// </summary>
    private bool isSearching;
    private FarPoint.Win.Spread.SheetView sheetView;
    /// <summary>
    /// Chooses the plain MultiValuesFilter and CustomFilter types. When false, the code builds
    /// ListValuesFilter and CustomFilterAdapter instances bound to sheetView instead.
    /// </summary>
    private bool useStandardFilter = false;
    private bool showSelectModeOption;
    /// <summary>
    /// Set only by LoadFilter. Once set, committing produces an index bitmap or selected index
    /// rather than a Filter, and empty texts are left out of the tree.
    /// </summary>
    private bool useIndexBitmap;
    /// <summary>
    /// One bit per Texts index marks a selected text. Null stands for "everything selected":
    /// BuildIndexBitmap stores null when the root is fully checked, and BuildNodes checks all nodes
    /// when it finds null.
    /// </summary>
    private IndexBitmap indexBitmap;
    /// <summary>
    /// Key object under which Committed handlers are kept in the control's Events list.
    /// </summary>
    private static object CommittedEventKey = new object();
    /// <summary>
    /// Raised while nodes are being checked from code, so OnTreeAfterCheck ignores the AfterCheck
    /// events that those changes fire.
    /// </summary>
    private bool isUpdating = false;
    /// <summary>
    /// Remembered selection, carried across a mode switch or commit. Values: -1 means none or
    /// unknown, -2 means "all" (or more than one value checked), and 0 or above is a Texts index.
    /// </summary>
    private int selectedIndex = -1;

    #region key input behavior
    /// <summary>
    /// Enter commits the panel, exactly as clicking OK does, but only while OK is enabled. Every
    /// other key is reported as unhandled so the caller can process it.
    /// </summary>
    bool IKeyCommandHandler.ProcessKeyCommand(KeyEventArgs e)
    {
        bool handled = false;
        if (e.KeyData == Keys.Enter && okButton.Enabled)
        {
            CloseFilter(true);
            handled = true;
        }
        return handled;
    }
    #endregion

    #region

    public GrapeCity.Spreadsheet.Filter CurrentFilter
    {
        get
        {
            return this.filter;
        }
    }

    /// <summary>
    /// Returns null in single-select mode even when a bitmap is stored. In multi-select mode, null
    /// still means every text is selected.
    /// </summary>
    public IndexBitmap ActiveIndexBitmap
    {
        get
        {
            if (!IsMultiSelect)
            {
                return null;
            }

            return this.indexBitmap;
        }
    }

    /// <summary>
    /// Switches the panel to bitmap mode and rebuilds the tree. When the mode option is shown, the
    /// handler is removed before it is added, so calling this method more than once leaves a single
    /// subscription. Without the option the tree is forced into multi-select.
    /// </summary>
    internal void LoadFilter(FilterData data, IndexBitmap bitmap, bool showOption, bool multiSelect)
    {
        this.indexBitmap = bitmap;
        this.useIndexBitmap = true;
        this.filterData = data;
        this.showSelectModeOption = showOption;
        if (showOption)
        {
            this.multiSelectPanel.Visible = true;
            this.treeView.CheckBoxes = multiSelect;
            this.multiSelectCheckBox.Checked = multiSelect;
            this.multiSelectCheckBox.CheckedChanged -= this.OnMultiSelectCheckedChanged;
            this.multiSelectCheckBox.CheckedChanged += this.OnMultiSelectCheckedChanged;
        }
        else
        {
            this.multiSelectPanel.Visible = false;
            this.treeView.CheckBoxes = true;
        }
        this.BuildNodes();
    }

    #endregion

    /// <summary>
    /// Builds the child controls in code, then fills the tree. SuspendLayout and ResumeLayout
    /// bracket the setup so docking is worked out once at the end.
    /// </summary>
    public FilterPanel(FilterData data, Filter currentFilter, bool includeTime, bool standardFilter, FarPoint.Win.Spread.SheetView view)
    {
        
        this.useStandardFilter = standardFilter;
        this.sheetView = view;

        this.filterData = data;
        this.showTime = includeTime;
        this.filter = currentFilter;
        SuspendLayout();

        // The search box is told whether any date values exist and whether times are shown. Its
        // SearchModeChanged event drives every rebuild caused by searching.
        this.searchBox = new SearchFilterBox(this, data.DateValues != null && data.DateValues.Length > 0, includeTime);
        this.searchBox.Dock = DockStyle.Top;
        this.searchBox.TabIndex = 0;
        this.searchBox.SearchModeChanged += this.OnSearchChanged;

        this.treeView = new CheckableTreeView();
        this.treeView.CheckBoxes = true;
        this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
        this.treeView.HideSelection = false;
        this.treeView.TabIndex = 1;
        // AfterCheck is the single entry point for user check changes, and it is routed to
        // OnTreeAfterCheck.
        this.treeView.AfterCheck += this.OnTreeAfterCheck;
        
        Panel buttonsPanel = new Panel();
        buttonsPanel.SuspendLayout();

        this.cancelButton = new Button();
        this.cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        this.cancelButton.Size = new Size(80, 27);
        this.cancelButton.TabIndex = 1;
        this.cancelButton.Text = ResourceStrings3.GetString("Button.Cancel");
        this.cancelButton.Click += this.OnCancelClick;
        this.okButton = new Button();
        this.okButton.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
        this.okButton.Size = this.cancelButton.Size;
        this.okButton.TabIndex = 0;
        this.okButton.Text = ResourceStrings3.GetString("Button.OK");
        this.okButton.Click += this.OnOkClick;
        
        this.multiSelectPanel = new Panel();
        this.multiSelectPanel.SuspendLayout();
        this.multiSelectPanel.Dock = DockStyle.Bottom;
        this.multiSelectPanel.Height = 35;

        this.multiSelectCheckBox = new CheckBox();
        this.multiSelectCheckBox.AutoSize = true;
        this.multiSelectCheckBox.Location = new Point(1, 6);
        this.multiSelectCheckBox.Text = ResourceStrings3.GetString("Checkbox.MultiSelectOption");
        this.multiSelectCheckBox.Size = new Size(98, 17);
        this.multiSelectCheckBox.TabIndex = 2;
        this.multiSelectCheckBox.UseVisualStyleBackColor = true;
        this.multiSelectPanel.Controls.Add(this.multiSelectCheckBox);
        this.multiSelectPanel.Visible = false;

        buttonsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
        buttonsPanel.Height = 30;
        buttonsPanel.Controls.Add(this.cancelButton);
        buttonsPanel.Controls.Add(this.okButton);
        // Cancel sits at the panel's right edge. The vertical gap, (30 - 27) / 2 = 1 pixel, is
        // used both as its top offset and its right margin; OK sits 10 pixels to the left of
        // Cancel. The Bottom and Right anchors keep both buttons in place when the panel is later
        // resized.
        this.cancelButton.Location = new Point(buttonsPanel.Right - this.cancelButton.Width - (buttonsPanel.Height - this.cancelButton.Height) / 2, (buttonsPanel.Height - this.cancelButton.Height) / 2);
        this.okButton.Location = new Point(this.cancelButton.Left - this.cancelButton.Width - 10, this.cancelButton.Top);
        // okButton.Parent is buttonsPanel here, so this gives the whole button row tab index 3,
        // after the search box, tree and mode check box.
        this.okButton.Parent.TabIndex = 3;

        // Scaling uses a 96 DPI baseline, so fixed pixel sizes such as the 80x27 buttons and the
        // 35-pixel panel grow on higher-DPI screens.
        AutoScaleDimensions = new SizeF(96F, 96F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;


        // Docking is applied in reverse of the order controls are added. The search box therefore
        // claims the top first, then the button row and the mode panel take the bottom, and the
        // tree fills whatever space is left.
        this.Controls.Add(this.treeView);
        this.Controls.Add(this.multiSelectPanel);
        this.Controls.Add(buttonsPanel);
        this.Controls.Add(this.searchBox);
        this.Size = new System.Drawing.Size(200, 200);


        this.TabStop = false;
        this.multiSelectPanel.ResumeLayout();
        buttonsPanel.ResumeLayout();
        ResumeLayout();
        // The first build runs in filter mode, seeded from currentFilter. A later LoadFilter call
        // rebuilds the tree in bitmap mode.
        BuildNodes();
    }
    #region

    /// <summary>
    /// Keeps the user's selection when the mode check box flips between single- and multi-select.
    /// It runs before ApplyCheckBoxes, so IsMultiSelect still reports the old mode while
    /// selectedIndex is being worked out, and BuildNodes then reads that value.
    /// </summary>
    private void OnMultiSelectCheckedChanged(object sender, EventArgs e)
    {
        if ((this.treeView == null || this.treeView.IsDisposed))
        {
            return;
        }
        CheckBox chk = (CheckBox)sender;
        bool c = chk.Checked;
        // Nothing to do if the tree is already in the requested mode, for example when LoadFilter
        // sets Checked to match the mode it has just applied.
        if (this.treeView.CheckBoxes == c)
        {
            return;
        }

        #region
        this.selectedIndex = -1;
        // Leaving multi-select: a single checked text survives as its index. Example: root
        // indeterminate and only "text_3" checked gives 3. A second checked node, or a root that
        // is fully checked or fully unchecked, gives -2, meaning "all". While searching, the
        // selected text node is used instead, falling back to 0.
        if (IsMultiSelect)
        {
            if (isSearching)
            {
                this.selectedIndex = Math.Max(0, this.GetSelectedTextIndex());
            }
            else
            {
                CheckableTreeNode d = this.treeView.Nodes["root"] as CheckableTreeNode;
                if (d.NodeCheckState == CheckState.Indeterminate)
                {
                    // The scan starts at 1 because node 0 is "root" whenever no search is active.
                    // Top-level date nodes are year nodes whose names lack the "text_" prefix, so
                    // they are never taken as a single selection.
                    for (int j = 1, k = this.treeView.Nodes.Count; j < k; j++)
                    {
                        CheckableTreeNode i = this.treeView.Nodes[j] as CheckableTreeNode;

                        if (i.Checked)
                        {
                            if (this.selectedIndex != -1)
                            {
                                this.selectedIndex = -2;
                                break;
                            }
                            else
                            {
                                string name = i.Name;
                                if (name.StartsWith("text_"))
                                {
                                    name = name.Substring(5);
                                    int tempIndex;
                                    if (int.TryParse(name, out tempIndex))
                                    {
                                        this.selectedIndex = tempIndex;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    this.selectedIndex = -2;
                }
            }
        }
        else
        {
            // Entering multi-select: the single selected text becomes the one checked node.
            // Selecting "All" maps to -2, which checks everything. While searching, this happens
            // only when a bitmap exists.
            if (isSearching)
            {
                if (this.indexBitmap != null)
                {
                    this.selectedIndex = GetSelectedTextIndex();
                }
            }
            else
            {
                this.selectedIndex = GetSelectedTextIndex();
            }
        }
        #endregion

        // ApplyCheckBoxes switches the tree's mode before the rebuild, so BuildNodes lays out the
        // nodes for the new mode.
        this.treeView?.ApplyCheckBoxes(c);

        this.BuildNodes();
    }

    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
        base.ScaleControl(factor, specified);
    }

    /// <summary>
    /// A change of search text or search mode resets the remembered selection, so an index picked
    /// in the old list cannot select a node in the new results.
    /// </summary>
    private void OnSearchChanged(object sender, EventArgs e)
    {
        this.isSearching = this.searchBox.Text != string.Empty;
        this.selectedIndex = -1;
        this.BuildNodes();
    }

    /// <summary>
    /// Rebuilds the whole tree. First it derives date formats from the culture and a match pattern
    /// from the search box. Then it decides whether every node starts checked or unchecked, adds
    /// date, text and blank nodes, and finally inserts the header nodes and sets OK's enabled
    /// state.
    /// </summary>
    private void BuildNodes()
    {
        // Set so AfterCheck events raised by the programmatic checks below are ignored by
        // OnTreeAfterCheck.
        this.isUpdating = true;
        this.treeView.BeginUpdate();
        // Fallback formats used when no culture format info is available. Day, year and hour nodes
        // are labelled with these.
        const string FORMAT_MONTH_DAY01 = "dd";
        const string FORMAT_YEAR_MONTH = "yyyy";
        string dayFormat = FORMAT_MONTH_DAY01;
        string yearFormat = FORMAT_YEAR_MONTH;
        const string FORMAT_TIME = "hh";
        string hourFormat = FORMAT_TIME;

        System.Globalization.DateTimeFormatInfo dtfi;
        string designator, hourSuffix;
        bool is24Hour;

        // Fills the culture's date-time format, the AM/PM designator, an hour suffix and whether
        // the clock is 24-hour. Those values can follow filterData.
        ResourceStrings3.GetDateTimeFormat(this.filterData, out dtfi, out designator, out hourSuffix, out is24Hour);

        if (dtfi != null)
        {
            // MonthDayPattern: d? M? 
            // YearMonthPattern: y? MMM
            int indexOf_d = dtfi.MonthDayPattern.IndexOf("d");
            // The day format is taken from MonthDayPattern on the side of the "d" that excludes
            // the month. Example: "MMMM d" gives Substring(5) = "d". Example: "d MMMM" gives
            // Substring(0, 2) = "d ". A lone one-character format string is read by .NET as a
            // standard format specifier, which is why "%d" is used when there is no "M".
            int indexOf_M = dtfi.MonthDayPattern.IndexOf("M");
            // Japanese culture set "Month"pattern beyond "Day", so that need to adjust substring pattern.
            dayFormat = indexOf_M < 0 ? "%d" : indexOf_d > indexOf_M ? dtfi.MonthDayPattern.Substring(indexOf_d) : dtfi.MonthDayPattern.Substring(0, indexOf_M - indexOf_d);
            // change to  "d " because we need to show the day pattern as number, not with leading zero!
            if (dayFormat == "d")
            {
                // "d " stays a custom format, whereas "d" alone would print the culture's short
                // date pattern.
                dayFormat = "d ";
            }

            indexOf_d = dtfi.YearMonthPattern.IndexOf("y");
            indexOf_M = dtfi.YearMonthPattern.IndexOf("M");
            // The year format uses the same slicing as the day format, applied to
            // YearMonthPattern; the "indexOf_d" variable now holds the position of "y". Example:
            // "MMMM yyyy" gives Substring(6) = "yyyy". Example: "yyyy MMMM" gives "yyyy ".
            if (dtfi.Calendar is System.Globalization.JapaneseCalendar)
            {
                // YearMonthPattern of Japanese always is "yyyy年M月".
                yearFormat = dtfi.LongDatePattern.Replace(dtfi.MonthDayPattern, "");
            }
            else
            {
                yearFormat = indexOf_M < 0 ? FORMAT_YEAR_MONTH : indexOf_d > indexOf_M ? dtfi.YearMonthPattern.Substring(indexOf_d) : dtfi.YearMonthPattern.Substring(0, indexOf_M - indexOf_d);
            }

            // Hour labels use "HH" on a 24-hour clock and "hh" otherwise, with the hour suffix
            // appended after a space when there is one. Example: with a suffix of "h" on a 12-hour
            // clock the format is "hh h".
            hourFormat = (is24Hour ? "HH" : "hh") +
                            (string.IsNullOrEmpty(hourSuffix) ? string.Empty : " " + hourSuffix);
        }

        string findText;
        string filterText;
        bool flag;
        bool doSearchThis;

        findText = string.Empty;
        filterText = string.Empty;
        flag = true;
        doSearchThis = false;

        if (this.isSearching)
        {
            // Text that already is a wildcard pattern, or is exactly "~", is used unchanged. Any
            // other text is lowercased and wrapped for a substring match, so "Ap" becomes "*ap*".
            // Candidates are lowercased before matching.
            findText = WildcardMatcher.IsPattern(this.searchBox.Text) || this.searchBox.Text == "~" ? this.searchBox.Text : "*" + this.searchBox.Text.ToLowerInvariant() + "*";

            // The search mode picks the format each date is rendered in before matching.
            // doSearchThis records whether text values and the blank item may match at all, which
            // only the All and Year2 modes allow. Example: in Month mode, dates are matched by
            // month name and every text value is hidden.
            switch (this.searchBox.SearchMode)
            {
                case SearchFilterBox.SearchMode2.All:
                    if (this.showTime)
                    {
                        // Without culture info, a fixed pattern built from the fallback formats is
                        // used instead.
                        filterText = dtfi != null ? dtfi.FullDateTimePattern : FORMAT_YEAR_MONTH + "MMMM" + FORMAT_MONTH_DAY01 + FORMAT_TIME + ":mm:ss";
                    }
                    else
                    {
                        filterText = dtfi != null ? dtfi.LongDatePattern : FORMAT_YEAR_MONTH + "MMMM" + FORMAT_MONTH_DAY01;
                    }
                    doSearchThis = true;
                    break;
                case SearchFilterBox.SearchMode2.Year2:
                    filterText = yearFormat;
                    doSearchThis = true;
                    break;
                case SearchFilterBox.SearchMode2.Month:
                    filterText = "MMMM";
                    break;
                case SearchFilterBox.SearchMode2.Date:
                    filterText = dayFormat;
                    break;
                case SearchFilterBox.SearchMode2.Hour:
                    filterText = hourFormat;
                    break;
                case SearchFilterBox.SearchMode2.Minute:
                    filterText = ":mm";
                    break;
                case SearchFilterBox.SearchMode2.Second:
                    filterText = ":ss";
                    break;
            }
        }

        int dateValuesLength = 0;
        MultiValuesFilter multiValuesFilter = null;

        // Null whenever the current filter is not a MultiValuesFilter, including a CustomFilter or
        // no filter at all.
        multiValuesFilter = this.filter as MultiValuesFilter;

        // A MultiValuesFilter holding no date or text items and not filtering by blank counts as
        // the blank-only case, and the CustomFilter check below is skipped.
        var itemCount = multiValuesFilter != null ? multiValuesFilter.DateGroupItemCount + multiValuesFilter.TextItemCount : 0;
        bool isCustomFilterByBlank = multiValuesFilter != null && !multiValuesFilter.FilterByBlank && itemCount == 0;

        bool isCheckAllNode = true;

        // Check CustomFilter
        // Blank " " can not add as date value or text value, so no need to check date or text.

        if (!isCustomFilterByBlank && this.filter is CustomFilter)
        {
            // Recognises a custom filter whose single criterion is "not equal to a space" (or a
            // null value). BuildFilter writes exactly this when every value except the blank item
            // is checked. Values then open fully checked unless a search is active, and the blank
            // node below stays unchecked.
            CustomFilter custom = this.filter as CustomFilter;
            isCustomFilterByBlank = custom.Criteria1.Operator != CustomFilterOperator.None
                && custom.Criteria2.Operator == CustomFilterOperator.None
                && custom.Criteria1.Operator == CustomFilterOperator.NotEqual
                && (custom.Criteria1.Value == null
                    || (custom.Criteria1.Value.ValueType == PrimitiveValueType.Text
                        && custom.Criteria1.Value.GetText(null, true).Equals(" ")));
            isCheckAllNode = this.isSearching ? true : isCustomFilterByBlank;
        }
        else if (this.useIndexBitmap)
        {
            if (this.IsMultiSelect)
            {
                if (this.selectedIndex != -1)
                {
                    isCheckAllNode = this.selectedIndex == -2;
                }
                else
                {
                    isCheckAllNode = this.isSearching || this.indexBitmap == null;
                }
            }
            else
            {
                if (this.selectedIndex != -1)
                {
                    isCheckAllNode = this.selectedIndex == -2;
                }
                else
                {
                    isCheckAllNode = this.indexBitmap == null;
                }
            }
        }
        else
        {
            // In filter mode, having no filter means every value is checked, and search results
            // always start checked.
            isCheckAllNode = this.isSearching || this.filter == null;
        }

        // Judge unchecked
        bool isUncheckAllNode = this.isSearching ? false : this.useIndexBitmap ? this.indexBitmap == null && this.selectedIndex == -1 : multiValuesFilter == null;

        // isUncheckAllNode is never true while searching. In bitmap mode it needs both no bitmap
        // and no remembered selection; in filter mode it needs the absence of a MultiValuesFilter.
        // isCheckAllNode is tested first wherever both are used. Clearing Controls also removes
        // the "no results" label left by an earlier build.
        this.treeView.Nodes.Clear();
        this.treeView.Controls.Clear();
        // Add date
        if (this.filterData.DateValues != null)
        {
            // Each date is placed under year, month and day nodes, plus hour, minute and second
            // nodes when times are shown. Intermediate nodes are keyed by their display text, so
            // values sharing a year and month share those nodes. The leaf is keyed "date_i", which
            // maps it back to DateValues.
            dateValuesLength = this.filterData.DateValues.Length;
            object val;
            string name;
            string text;
            for (int i = 0; i < dateValuesLength; i++)
            {
                val = this.filterData.DateValues[i];
                name = "date_" + i.ToString();
                if (this.isSearching)
                {
                    // When no search is active, flag keeps its initial true and every date is
                    // added. Otherwise the date rendered in the search mode's format, lowercased,
                    // must match the pattern.
                    flag = WildcardMatcher.IsMatch(WildcardMatcher.ToFilters(findText), ((GrapeCity.Spreadsheet.FilterData.DateTimeItem)val).Value.ToString(filterText, dtfi).ToLowerInvariant());
                }
                if (flag)
                {
                    // The Japanese calendar uses the extended format info to format the era year.
                    System.Globalization.DateTimeFormatInfo xItem = null;
                    // For the Japanese calendar, node labels use the helper's extended format
                    // info, so era years are shown.
                    if (dtfi != null && dtfi.Calendar is System.Globalization.JapaneseCalendar)
                    {
                        xItem = FarPoint.Win.SuperEdit.CalendarHelper.DateTimeFormatInfoEx;
                    }

                    // Otherwise use the culture format
                    if (xItem == null)
                    {
                        xItem = dtfi;
                    }

                    System.DateTime dateTimeValue = ((GrapeCity.Spreadsheet.FilterData.DateTimeItem)val).Value;
                    text = dateTimeValue.ToString(yearFormat, xItem);
                    CheckableTreeNode result = null;
                    // Year nodes are looked up by their text key at the top level, which also
                    // holds the text and blank nodes. A year label that equals some node key would
                    // therefore be reused.
                    if (!this.treeView.Nodes.ContainsKey(text))
                    {
                        this.treeView.Nodes.Add(new CheckableTreeNode(text, text));
                    }
                    result = this.treeView.Nodes[text] as CheckableTreeNode;
                    text = dateTimeValue.ToString("MMMM", xItem);
                    if (!result.Nodes.ContainsKey(text))
                    {
                        result.Nodes.Add(new CheckableTreeNode(text, text));
                    }
                    result = result.Nodes[text] as CheckableTreeNode;
                    dateTimeValue = ((GrapeCity.Spreadsheet.FilterData.DateTimeItem)val).Value;
                    text = dateTimeValue.ToString(dayFormat, xItem);
                    // The unrounded value is kept so the filter membership test below sees the
                    // stored time, not the rounded display.
                    DateTime tempVal = dateTimeValue;
                    if (!this.showTime)
                    {
                        if (!result.Nodes.ContainsKey(name))
                        {
                            result.Nodes.Add(new CheckableTreeNode(name, text));
                        }
                        result = result.Nodes[name] as CheckableTreeNode;
                    }
                    else
                    {
                        if (!result.Nodes.ContainsKey(text))
                        {
                            result.Nodes.Add(new CheckableTreeNode(text, text));
                        }
                        result = result.Nodes[text] as CheckableTreeNode;
                        text = dateTimeValue.ToString(hourFormat, xItem);
                        if (!result.Nodes.ContainsKey(text))
                        {
                            result.Nodes.Add(new CheckableTreeNode(text, text));
                        }
                        result = result.Nodes[text] as CheckableTreeNode;
                        text = dateTimeValue.ToString(":mm", xItem);

                        if (!result.Nodes.ContainsKey(text))
                        {
                            result.Nodes.Add(new CheckableTreeNode(text, text));
                        }
                        result = result.Nodes[text] as CheckableTreeNode;
                        // Seconds are shown rounded: 500 ms or more adds 999 ms before formatting,
                        // so 10:15:30.600 becomes 10:15:31.599 and is shown as ":31". Near
                        // DateTime.MaxValue the value is clamped instead, because AddMilliseconds
                        // throws when the result goes past the maximum.
                        if (dateTimeValue.Millisecond >= 500)
                        {
                            if (DateTime.MaxValue.Subtract(dateTimeValue).TotalMilliseconds >= 999)
                            {
                                dateTimeValue = dateTimeValue.AddMilliseconds(999);
                            }
                            else
                            {
                                dateTimeValue = DateTime.MaxValue;
                            }
                        }
                        text = dateTimeValue.ToString(":ss", xItem);
                        if (!result.Nodes.ContainsKey(name))
                        {
                            result.Nodes.Add(new CheckableTreeNode(name, text));
                        }
                        result = result.Nodes[name] as CheckableTreeNode;
                    }
                    // Only the leaf gets a state here. Parent year, month and day states are
                    // derived afterwards by UpdateRootState in multi-select mode. IsDateInFilter
                    // reads multiValuesFilter directly at this point.
                    result.NodeCheckState = isCheckAllNode ? CheckState.Checked : isUncheckAllNode ? CheckState.Unchecked : 
                        this.IsDateInFilter(multiValuesFilter, tempVal) ? CheckState.Checked : CheckState.Unchecked;
                }
            }
        }

        // hasExactlySelected records that a text node has already been checked and selected, so
        // single-select mode marks at most one. isPreservedMultiSelect captures the mode for the
        // rest of the build.
        bool hasExactlySelected = false;
        bool isPreservedMultiSelect = this.IsMultiSelect;

        // Add text
        if (this.filterData.Texts != null && this.filterData.Texts.Length > 0)
        {
            // dateValuesLength is reused here as the text count. The loop index j is kept in node
            // names even when empty texts are skipped, so "text_j" still matches Texts[j].
            dateValuesLength = this.filterData.Texts.Length;
            for (int j = 0; j < dateValuesLength; j++)
            {
                string text2 = this.filterData.Texts[j];
                // In bitmap mode, empty texts get no node. In filter mode they are listed like any
                // other text.
                if (!this.useIndexBitmap || !string.IsNullOrEmpty(text2))
                {
                    string name = "text_" + j.ToString();
                    object val = text2;
                    string text = val.ToString();
                    if (this.isSearching)
                    {
                        // Text values take part in a search only in the All and Year2 modes.
                        flag = doSearchThis ? WildcardMatcher.IsMatch(WildcardMatcher.ToFilters(findText), text.ToLowerInvariant()) : false;
                    }
                    if (flag)
                    {
                        CheckableTreeNode result = new CheckableTreeNode(name, text);
                        if (isCheckAllNode)
                        {
                            // With everything checked: multi-select checks each text.
                            // Single-select search checks and selects only the first match. A
                            // single-select list that is not being searched leaves texts alone and
                            // relies on the root being selected at the end.
                            if (isPreservedMultiSelect)
                            {
                                result.NodeCheckState = CheckState.Checked;
                            }
                            else if (this.isSearching && !hasExactlySelected)
                            {
                                // In single-select search mode, select the first matching item explicitly!
                                hasExactlySelected = true;
                                result.NodeCheckState = CheckState.Checked;
                                this.treeView.SelectedNode = result;
                            }
                        }
                        else if (isUncheckAllNode)
                        {
                            result.NodeCheckState = CheckState.Unchecked;
                        }
                        else if (this.useIndexBitmap)
                        {
                            // In bitmap mode with multi-select, a remembered index checks only the
                            // text at that index. With no remembered index, each text's check
                            // state comes from its bit.
                            if (isPreservedMultiSelect)
                            {
                                if (this.selectedIndex >= 0)
                                {
                                    if (this.selectedIndex == j)
                                    {
                                        hasExactlySelected = true;
                                        result.NodeCheckState = CheckState.Checked;
                                        this.treeView.SelectedNode = result;
                                    }
                                }
                                else
                                {
                                    result.NodeCheckState = this.indexBitmap.Get(j) ? CheckState.Checked : CheckState.Unchecked;
                                }
                            }
                            else
                            {
                                // Single-select from a bitmap: each text is selected in turn until
                                // one whose bit is set is checked, and that one stays selected.
                                // Example: bits {2, 5} leave text 2 checked and selected, and text
                                // 5 unchecked.
                                if (!hasExactlySelected)
                                {
                                    if (this.selectedIndex >= 0)
                                    {
                                        if (this.selectedIndex == j)
                                        {
                                            hasExactlySelected = true;
                                            result.NodeCheckState = CheckState.Checked;
                                            this.treeView.SelectedNode = result;
                                        }
                                    }
                                    else
                                    {
                                        hasExactlySelected = this.indexBitmap.Get(j);
                                        result.NodeCheckState = this.indexBitmap.Get(j) ? CheckState.Checked : CheckState.Unchecked;
                                        this.treeView.SelectedNode = result;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // In filter mode a text is checked when the filter lists it, compared
                            // case-insensitively.
                            result.NodeCheckState = this.IsTextInFilter(multiValuesFilter, val.ToString()) ? CheckState.Checked : CheckState.Unchecked;
                        }
                        this.treeView.Nodes.Add(result);
                    }


                }

            }
        }

        // Blank cells get one "blank" node after the texts. Its label comes from resources, so a
        // search matches the label, not an empty string.
        if (this.filterData.Blanks)
        {
            string name = "blank";
            string text = ResourceStrings3.GetString("ContextMenu.Blanks");
            if (this.isSearching)
            {
                flag = doSearchThis ? WildcardMatcher.IsMatch(WildcardMatcher.ToFilters(findText), text.ToLowerInvariant()) : false;
            }
            if (flag)
            {
                CheckableTreeNode result = new CheckableTreeNode(name, text);
                // With everything checked, the blank node is still left unchecked in the
                // blank-only case. Otherwise its state follows the filter's FilterByBlank flag,
                // which IsTextInFilter returns for an empty string.
                result.NodeCheckState = isCheckAllNode && !isCustomFilterByBlank ? CheckState.Checked : isUncheckAllNode ? CheckState.Unchecked : this.IsTextInFilter(multiValuesFilter, string.Empty) ? CheckState.Checked : CheckState.Unchecked;
                this.treeView.Nodes.Add(result);
            }
        }
        #region
        // A search with no matches shows a label over the tree and disables OK, since there is
        // nothing to commit.
        if (this.treeView.Nodes.Count == 0 && this.isSearching)
        {
            Label label = new Label();
            label.TextAlign = ContentAlignment.TopCenter;
            label.Dock = DockStyle.Fill;
            label.Location = new System.Drawing.Point(10, 10);
            label.Text = ResourceStrings3.GetString("ContextMenu.NoSearchResult");
            this.treeView.Controls.Add(label);
            this.okButton.Enabled = false;
        }
        else
        {
            if (this.isSearching)
            {
                // Multi-select search puts two header nodes first: "root", checked, selects all
                // results, and "root_AddToCurrent" merges the results into the existing filter.
                // This is why value nodes then start at index 2.
                if (isPreservedMultiSelect)
                {
                    CheckableTreeNode result = new CheckableTreeNode("root", ResourceStrings3.GetString("ContextMenu.SelectAllSearchResults"));
                    result.Checked = true;
                    this.treeView.Nodes.Insert(0, result);
                    result = new CheckableTreeNode("root_AddToCurrent", ResourceStrings3.GetString("ContextMenu.AddCurrentSelectionToFilter"));
                    result.Checked = false;
                    this.treeView.Nodes.Insert(1, result);
                }
            }
            else
            {
                // Outside a search, "root" always sits at index 0, labelled "All" when the mode
                // option is shown. It is checked only when values exist and everything starts
                // checked.
                CheckableTreeNode result = new CheckableTreeNode("root", ResourceStrings3.GetString(this.showSelectModeOption ? "ContextMenu.All" : "ContextMenu.SelectAll"));
                if (this.treeView.Nodes.Count > 0)
                {
                    result.Checked = isCheckAllNode;
                }
                this.treeView.Nodes.Insert(0, result);
            }
            // In single-select mode, if no text was picked, node 0 is checked and selected; that
            // node is the root, or the first result when searching. Example: a bitmap with no set
            // bits ends with "All" selected.
            if (!hasExactlySelected && !isPreservedMultiSelect && this.treeView.Nodes.Count > 0)
            {
                ((CheckableTreeNode)this.treeView.Nodes[0]).NodeCheckState = CheckState.Checked;
                this.treeView.SelectedNode = this.treeView.Nodes[0];
            }
            if (isPreservedMultiSelect)
            {
                // Multi-select derives every parent's state, and the root's, from the leaf states
                // set above.
                this.UpdateRootState();
            }

            this.isUpdating = false;
            if (!isPreservedMultiSelect)
            {
                // Single-select needs only some node to exist. Multi-select needs the root to be
                // checked or partly checked.
                this.okButton.Enabled = this.treeView.Nodes.Count > 0;
            }
            else
            {
                this.okButton.Enabled = ((CheckableTreeNode)this.treeView.Nodes["root"]).NodeCheckState != CheckState.Unchecked;
            }
        }
        #endregion

        this.treeView.EndUpdate();
    }

    /// <summary>
    /// Returns true when any date group item in the filter matches the value. Grouping is handled
    /// by IsMatchInternal, so a date-only item matches any time on that day.
    /// </summary>
    private bool IsDateInFilter(MultiValuesFilter multiFilter, DateTime value)
    {
        for (int i = 0, j = multiFilter.DateGroupItemCount; i < j; i++)
        {
            if (multiFilter.GetDateGroupItem(i).IsMatchInternal(value))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Same test as IsDateInFilter, but read from a MultiValuesFilterItem's raw array, bounded by
    /// its dateItemsLength field rather than by the array's length.
    /// </summary>
    private bool IsDateInFilterItem(FarPoint.Win.Spread.MultiValuesFilterItem item, DateTime value)
    {
        DateGroupItem[] tDateTime = item.FilterItems.dateFilterItems;
        for (int i = 0, j = item.FilterItems.dateItemsLength; i < j; i++)
        {
            if (tDateTime[i].IsMatchInternal(value))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// An empty string stands for blank cells and returns the filter's FilterByBlank flag. Any
    /// other value is compared case-insensitively against each text item, so "ABC" matches "abc".
    /// </summary>
    private bool IsTextInFilter(MultiValuesFilter multiFilter, string value)
    {
        if (value != null && value.ToString() == string.Empty)
        {
            return multiFilter.FilterByBlank;
        }

        for (int i = 0, j = multiFilter.TextItemCount; i < j; i++)
        {
            if (multiFilter.GetTextItem(i).Equals(value, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Same test as IsTextInFilter, read from a MultiValuesFilterItem. Its text array is bounded by
    /// textItemsLength, and blanks are read from FilterBlank.
    /// </summary>
    private bool IsTextInFilterItem(FarPoint.Win.Spread.MultiValuesFilterItem item, string value)
    {
        if (value != null && value.ToString() == string.Empty)
        {
            return item.FilterBlank;
        }

        string[] tText = item.FilterItems.textFilterItems;

        for (int i = 0, j = item.FilterItems.textItemsLength; i < j; i++)
        {
            if (tText[i].Equals(value, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Recomputes every value subtree bottom-up, then sets the root from the results. The root
    /// becomes Indeterminate if any subtree is partial or checked and unchecked subtrees mix,
    /// Checked if all are checked, and Unchecked otherwise, including when there are no value
    /// nodes. The code expects Nodes[0] to be the root.
    /// </summary>
    public void UpdateRootState()
    {
        this.treeView.BeginUpdate();

        bool flag = false;
        bool flag2 = false;
        bool flag3 = false;

        int count = this.treeView.Nodes.Count;
        int tIndex = this.GetFirstValueNodeIndex();

        for (int i = tIndex; i < count; i++)
        {
            CheckableTreeNode node = this.treeView.Nodes[i] as CheckableTreeNode;

            // Every subtree is recomputed even after the root's result is known, so all parent
            // states are refreshed.
            CheckState tResult = this.UpdateNodeState(ref node, true);

            if (!flag)
            {
                if (tResult == CheckState.Indeterminate)
                {
                    flag = true;
                }
                else
                {
                    if (tResult == CheckState.Checked)
                    {
                        flag2 = true;
                    }
                    else
                    {
                        flag3 = true;
                    }
                    if (flag2 && flag3)
                    {
                        flag = true;
                    }
                }
            }
        }

        if (flag)
        {
            ((CheckableTreeNode)this.treeView.Nodes[0]).NodeCheckState = CheckState.Indeterminate;
        }
        else if (flag2)
        {
            ((CheckableTreeNode)this.treeView.Nodes[0]).NodeCheckState = CheckState.Checked;
        }
        else
        {
            ((CheckableTreeNode)this.treeView.Nodes[0]).NodeCheckState = CheckState.Unchecked;
        }

        this.treeView.EndUpdate();
    }


    /// <summary>
    /// A leaf returns its Checked flag. An inner node becomes Indeterminate on any partial child or
    /// a mix of checked and unchecked, Checked if all children are checked, and Unchecked
    /// otherwise. When type is true, children are recomputed recursively. When false, their stored
    /// states are trusted and the scan stops once the result is mixed. Example: children Checked
    /// and Unchecked give Indeterminate.
    /// </summary>
    private CheckState UpdateNodeState(ref CheckableTreeNode node, bool type)
    {
        if (node.Nodes.Count == 0)
        {
            if (node.Checked)
            {
                return CheckState.Checked;
            }

            return CheckState.Unchecked;
        }

        bool flag = false;
        bool flag2 = false;
        bool flag3 = false;


        int count = node.Nodes.Count;

        for (int i = 0; i < count; i++)
        {
            CheckableTreeNode child = (CheckableTreeNode)node.Nodes[i] as CheckableTreeNode;

            CheckState tResult;
            if (type)
            {
                tResult = this.UpdateNodeState(ref child, type);
            }
            else
            {
                tResult = child.NodeCheckState;
            }
            if (!flag)
            {
                if (tResult == CheckState.Indeterminate)
                {
                    flag = true;
                }
                else
                {
                    if (tResult == CheckState.Checked)
                    {
                        flag2 = true;
                    }
                    else
                    {
                        flag3 = true;
                    }
                    if (flag2 && flag3)
                    {
                        flag = true;
                    }
                }
            }
            else
            {
                if (!type)
                {
                    break;
                }
            }
        }
        if (flag)
        {
            node.NodeCheckState = CheckState.Indeterminate;
        }
        else if (flag2)
        {
            node.NodeCheckState = CheckState.Checked;
        }
        else
        {
            node.NodeCheckState = CheckState.Unchecked;
        }

        return node.NodeCheckState;
    }

    /// <summary>
    /// After one node changes, recomputes each ancestor from its direct children only, since lower
    /// levels are already current. At the top level it recomputes the top-level value nodes and
    /// then the root (Nodes[0]), using the same aggregation rule as UpdateRootState.
    /// </summary>
    private void UpdateAncestorStates(ref CheckableTreeNode node)
    {
        CheckableTreeNode parent = node.Parent as CheckableTreeNode;
        if (parent != null)
        {
            UpdateNodeState(ref parent, false);
            this.UpdateAncestorStates(ref parent);
            return;
        }
        bool flag = false;
        bool flag2 = false;
        bool flag3 = false;
        int count = this.treeView.Nodes.Count;
        int tIndex = this.GetFirstValueNodeIndex();
        for (int i = tIndex; i < count; i++)
        {
            CheckableTreeNode child = this.treeView.Nodes[i] as CheckableTreeNode;

            CheckState tResult = UpdateNodeState(ref child, false);

            // The test comes after the recompute, so one more node past the first mixed result is
            // refreshed before the loop stops.
            if (flag)
            {
                break;
            }
            if (tResult == CheckState.Indeterminate)
            {
                flag = true;
            }
            else
            {
                if (tResult == CheckState.Checked)
                {
                    flag2 = true;
                }
                else
                {
                    flag3 = true;
                }
                if (flag2 && flag3)
                {
                    flag = true;
                }
            }
        }

        if (flag)
        {
            ((CheckableTreeNode)this.treeView.Nodes[0]).NodeCheckState = CheckState.Indeterminate;
        }
        else if (flag2)
        {
            ((CheckableTreeNode)this.treeView.Nodes[0]).NodeCheckState = CheckState.Checked;
        }
        else
        {
            ((CheckableTreeNode)this.treeView.Nodes[0]).NodeCheckState = CheckState.Unchecked;
        }
    }

    /// <summary>
    /// Sets the node and all its descendants to checked when checkParent is true and unchecked when
    /// false. The parameter is the state to apply, not a choice about the parent.
    /// </summary>
    private void SetNodeChecked(ref CheckableTreeNode node, bool checkParent)
    {
        node.NodeCheckState = checkParent ? CheckState.Checked : CheckState.Unchecked;
        int count = node.Nodes.Count;

        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                CheckableTreeNode child = (CheckableTreeNode)node.Nodes[i] as CheckableTreeNode;

                SetNodeChecked(ref child, checkParent);
            }
        }
    }
    #endregion

    /// <summary>
    /// Overriding without calling the base method means the panel never raises its own DoubleClick
    /// event.
    /// </summary>
    protected override void OnDoubleClick(EventArgs e)
    {
    }

    #region event
    /// <summary>
    /// Handles a user check change. Programmatic changes made while isUpdating is set are ignored,
    /// and the flag is raised here as well, so the cascade below does not re-enter. OK is then
    /// enabled or disabled to match the new state.
    /// </summary>
    private void OnTreeAfterCheck(object sender, TreeViewEventArgs e)
    {
        if (this.isUpdating)
        {
            return;
        }
        this.isUpdating = true;
        this.treeView.BeginUpdate();
        bool tEnabled = false;
        if (e.Node.Name == "root")
        {
            // In multi-select, toggling the root applies its state to every value node. While
            // searching, OK also stays enabled when "root_AddToCurrent" (always at index 1 in that
            // layout) is checked, so the merge can be committed with no results checked.
            if (this.IsMultiSelect)
            {
                tEnabled = e.Node.Checked;
                CheckableTreeNode root = this.treeView.Nodes["root"] as CheckableTreeNode;
                this.SetNodeChecked(ref root, tEnabled);

                for (int i = this.GetFirstValueNodeIndex(); i < this.treeView.Nodes.Count; i++)
                {
                    root = this.treeView.Nodes[i] as CheckableTreeNode;
                    this.SetNodeChecked(ref root, tEnabled);
                }

                if (this.isSearching)
                {
                    root = this.treeView.Nodes[1] as CheckableTreeNode;

                    tEnabled |= root.NodeCheckState != CheckState.Unchecked;
                }
            }
            else
            {
                // In single-select any choice, including the root, can be committed.
                tEnabled = true;
            }

        }
        else
        {
            CheckableTreeNode node = e.Node as CheckableTreeNode;
            this.SetNodeChecked(ref node, e.Node.Checked);
            // "root_AddToCurrent" is a flag, not a value, so it is kept out of the aggregation of
            // ancestors and root.
            if (e.Node.Name != "root_AddToCurrent")
            {
                this.UpdateAncestorStates(ref node);
            }
            if (this.IsMultiSelect)
            {
                // OK is enabled when any header node before the first value node (the root, plus
                // "root_AddToCurrent" when searching) is checked or partly checked. Example: a
                // search with the root unchecked and add-to-current checked leaves OK enabled.
                for (int i = this.GetFirstValueNodeIndex(), j = 0; j < i; j++)
                {
                    node = this.treeView.Nodes[j] as CheckableTreeNode;
                    tEnabled |= node.NodeCheckState != CheckState.Unchecked;
                }
            }
            else
            {
                tEnabled = true;
            }
        }
        this.okButton.Enabled = tEnabled;

        this.treeView.EndUpdate();
        this.isUpdating = false;
    }

    /// <summary>
    /// Index of the first value node after the header nodes: 2 for multi-select search ("root" and
    /// "root_AddToCurrent"), 0 for single-select search (no headers), and 1 otherwise ("root").
    /// </summary>
    private int GetFirstValueNodeIndex()
    {
        if (this.isSearching)
        {
            if (this.IsMultiSelect)
            {
                return 2;
            }
            return 0;
        }
        else
        {
            if (!this.isSearching)
            {
                return 1;
            }
            return 2;
        }
    }


    private void OnCancelClick(object sender, EventArgs e)
    {
        this.CloseFilter(false);
    }

    private void OnOkClick(object sender, EventArgs e)
    {
        this.CloseFilter(true);
    }

    /// <summary>
    /// Handlers are kept in the control's Events list under CommittedEventKey rather than in a
    /// delegate field.
    /// </summary>
    public event EventHandler Committed
    {
        add
        {
            base.Events.AddHandler(FilterPanel.CommittedEventKey, value);
        }
        remove
        {
            base.Events.RemoveHandler(FilterPanel.CommittedEventKey, value);
        }
    }
    #endregion

    /// <summary>
    /// On commit, the result is built first, so Committed handlers can read CurrentFilter,
    /// ActiveIndexBitmap or SelectedIndex. The event args are EventArgs.Empty on commit and null on
    /// cancel, which is how handlers tell the two apart.
    /// </summary>
    internal void CloseFilter(bool action)
    {
        if (action)
        {
            if (this.useIndexBitmap)
            {
                this.BuildIndexBitmap();

            }
            else
            {
                this.BuildFilter();

            }
        }
        EventHandler handler = (EventHandler)base.Events[FilterPanel.CommittedEventKey];
        if (handler != null)
        {
            handler(this, action ? EventArgs.Empty : null);
        }
    }

    /// <summary>
    /// Converts the checked tree into this.filter. Searching collects from the results, optionally
    /// merged with the current filter. Otherwise a fully checked root clears the filter, and a
    /// partial root lists the checked leaves.
    /// </summary>
    private void BuildFilter()
    {
        if (this.isSearching)
        {
            CheckableTreeNode tAddToCurrent = this.treeView.Nodes["root_AddToCurrent"] as CheckableTreeNode;
            MultiValuesFilter multiValuesFilter = null;
            int count = 0;
            // The merge starts from a copy of the existing MultiValuesFilter, minus every value
            // visible in the results. When no MultiValuesFilter existed, everything was shown, so
            // the new filter starts with every value the search hid. Either way, only the checked
            // results then decide the visible values.
            if (tAddToCurrent.NodeCheckState == CheckState.Checked)
            {
                bool isCustomFilter = this.filter is MultiValuesFilter;
                if (isCustomFilter)
                {
                    multiValuesFilter = ((MultiValuesFilter)this.filter).CloneInternal();
                }
                else
                {
                    if (this.useStandardFilter)
                    {
                        multiValuesFilter = new MultiValuesFilter();
                    }
                    else
                    {
                        // The adapter instance is handed the sheet view, which it needs.
                        multiValuesFilter = new ListValuesFilter(); //A totally new layer instance
                        ((IFilterItemProvider)multiValuesFilter).FilterItem.SheetView = this.sheetView;
                    }
                }

                string name;
                if (this.filterData.DateValues != null)
                {
                    count = this.filterData.DateValues.Length;
                    for (int i = 0; i < count; i++)
                    {
                        name = "date_" + i.ToString();
                        System.Windows.Forms.TreeNode[] node = this.treeView.Nodes.Find(name, true);
                        if (!isCustomFilter)
                        {
                            if (node == null || node.Length == 0)
                            {
                                multiValuesFilter.Add(new FarPoint.Win.Spread.FilterItemValue(this.filterData.DateValues[i].Value, this.showTime ? FarPoint.Win.Spread.DateTimeGroupingType.All : FarPoint.Win.Spread.DateTimeGroupingType.Date).ToDateGroupItem());
                            }
                        }
                        else
                        {
                            if (node != null && node.Length != 0)
                            {
                                multiValuesFilter.Remove(new FarPoint.Win.Spread.FilterItemValue(this.filterData.DateValues[i].Value, this.showTime ? FarPoint.Win.Spread.DateTimeGroupingType.All : FarPoint.Win.Spread.DateTimeGroupingType.Date).ToDateGroupItem());
                            }
                        }
                    }
                }
                if (this.filterData.Texts != null && this.filterData.Texts.Length > 0)
                {
                    count = this.filterData.Texts.Length;
                    for (int i = 0; i < count; i++)
                    {
                        name = "text_" + i.ToString();
                        System.Windows.Forms.TreeNode[] node = this.treeView.Nodes.Find(name, true);
                        if (!isCustomFilter)
                        {
                            if (node == null || node.Length == 0)
                            {
                                multiValuesFilter.Add(this.filterData.Texts[i]);
                            }
                        }
                        else
                        {
                            if (node != null && node.Length != 0)
                            {
                                multiValuesFilter.Remove(this.filterData.Texts[i]);
                            }
                        }
                    }
                }
                if (this.filterData.Blanks)
                {
                    name = "blank";
                    System.Windows.Forms.TreeNode[] node = this.treeView.Nodes.Find(name, true);
                    if (!isCustomFilter)
                    {
                        if (node == null || node.Length == 0)
                        {
                            multiValuesFilter.FilterByBlank = true;
                        }
                    }
                }
            }
            else
            {
                // Without the merge, the filter holds only the checked results.
                if (this.useStandardFilter)
                {
                    multiValuesFilter = new MultiValuesFilter();
                }
                else
                {
                    multiValuesFilter = new ListValuesFilter();
                    ((IFilterItemProvider)multiValuesFilter).FilterItem.SheetView = this.sheetView;
                }
            }

            count = this.treeView.Nodes.Count;
            // Collection starts at index 2, after the two header nodes of the multi-select search
            // layout.
            for (int i = 2; i < count; i++)
            {
                this.CollectFilterValues(this.treeView.Nodes[i] as CheckableTreeNode, ref multiValuesFilter);
            }


            int itemCount = multiValuesFilter.DateGroupItemCount + multiValuesFilter.TextItemCount;
            if (multiValuesFilter.FilterByBlank)
            {
                // A filter that keeps blanks and lists at least as many items as there are dates
                // and texts would show everything, so it becomes null, meaning no filter. Example:
                // 3 dates plus 2 texts with 5 items and blanks gives null.
                if (itemCount >= (this.filterData.DateValues != null ? this.filterData.DateValues.Length : 0) + (this.filterData.Texts != null ? this.filterData.Texts.Length : 0))
                {
                    multiValuesFilter = null;
                }
            }

            // An empty filter that does not keep blanks is not stored, which leaves the previous
            // filter in place.
            if (multiValuesFilter == null || multiValuesFilter.FilterByBlank || itemCount > 0)
            {
                this.filter = multiValuesFilter;
            }
        }
        else
        {
            CheckableTreeNode tRoot = this.treeView.Nodes["root"] as CheckableTreeNode;
            // Everything checked means no filtering, so the filter is set to null.
            if (tRoot.NodeCheckState == CheckState.Checked)
            {
                this.filter = null;
                return;
            }

            Filter tResult;
            if (this.useStandardFilter)
            {
                tResult = new MultiValuesFilter();
            }
            else
            {
                tResult = new ListValuesFilter();
                ((IFilterItemProvider)tResult).FilterItem.SheetView = this.sheetView;
            }
            // Only a partly checked root collects leaves. An unchecked root leaves tResult as an
            // empty filter.
            if (tRoot.NodeCheckState == CheckState.Indeterminate)
            {
                bool gHasNode = false;
                int count = this.treeView.Nodes.Count;

                MultiValuesFilter c = (MultiValuesFilter)tResult;

                for (int i = 1; i < count; i++)
                {
                    gHasNode |= this.CollectFilterValues(this.treeView.Nodes[i] as CheckableTreeNode, ref c);
                }

                // gHasNode is false when the only unchecked leaf is the blank item. In that case
                // the list is replaced by the simpler "not equal to a space" custom filter, which
                // BuildNodes recognises on the next open.
                if (!gHasNode)
                {
                    if (this.useStandardFilter)
                    {
                        tResult = new CustomFilter(new CustomFilterCriteria(CustomFilterOperator.NotEqual, " "));
                    }
                    else
                    {
                        tResult = new CustomFilterAdapter(new CustomFilterCriteria(CustomFilterOperator.NotEqual, " "));
                        ((IFilterItemProvider)tResult).FilterItem.SheetView = this.sheetView;
                    }
                }
            }

            this.filter = tResult;
        }
    }

    internal bool IsMultiSelect
    {
        get
        {
            return this.treeView.CheckBoxes;
        }
    }

    /// <summary>
    /// Bitmap-mode counterpart of BuildFilter. Multi-select turns checked text nodes into bits of
    /// indexBitmap, with null meaning all. Single-select stores the selected node's index in
    /// selectedIndex. Date nodes are not recorded here.
    /// </summary>
    private void BuildIndexBitmap()
    {
        if (this.IsMultiSelect)
        {

            if (this.isSearching)
            {
                CheckableTreeNode add_root = this.treeView.Nodes["root_AddToCurrent"] as CheckableTreeNode;
                IndexBitmap CurrentIndexBit = null;
                int count = 0;
                // The merge either starts from a copy of the current bitmap with the bits of every
                // visible text cleared, or, when there is no bitmap ("all selected"), sets bits
                // for every text the search hid. Either way, only the checked results then decide
                // the visible texts.
                if (add_root != null && add_root.NodeCheckState == CheckState.Checked)
                {
                    bool hasPreData = this.indexBitmap != null;
                    if (hasPreData)
                    {
                        CurrentIndexBit = this.indexBitmap.Clone();
                    }
                    else
                    {
                        CurrentIndexBit = new IndexBitmap();
                    }

                    string name = string.Empty;
                    if (this.filterData.Texts != null && this.filterData.Texts.Length > 0)
                    {
                        count = this.filterData.Texts.Length;
                        for (int i = 0; i < count; i++)
                        {
                            name = "text_" + i.ToString();
                            System.Windows.Forms.TreeNode[] node = this.treeView.Nodes.Find(name, true);
                            if (!hasPreData)
                            {
                                if (node == null || node.Length == 0)
                                {
                                    CurrentIndexBit.Set(i);
                                }
                            }
                            else
                            {
                                if (node != null && node.Length != 0)
                                {
                                    CurrentIndexBit.Clear(i);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With every text listed and the root fully checked, null is stored, meaning
                    // all selected, and the method returns early. The count excludes the two
                    // header nodes.
                    count = this.treeView.Nodes.Count;
                    // If every text is shown in the results and all are checked, the search
                    // covered every value, so a null bitmap (all selected) is stored and the
                    // method returns early.
                    if ((count - 2) == this.filterData.Texts.Length && ((CheckableTreeNode)this.treeView.Nodes["root"]).NodeCheckState == CheckState.Checked)
                    {
                        this.indexBitmap = null;
                        return;
                    }

                    if (CurrentIndexBit == null)
                    {
                        CurrentIndexBit = new IndexBitmap();
                    }
                    else
                    {
                        CurrentIndexBit.Clear();
                    }
                }

                // Resolve the current selected value
                count = this.treeView.Nodes.Count;
                // Only checked top-level "text_" nodes from index 2 onward set bits. Partly
                // checked nodes and date nodes are skipped.
                for (int i = 2; i < count; i++)
                {
                    int j;
                    if (this.TryGetCheckedTextIndex(i, out j) && !CurrentIndexBit.Get(j))
                    {
                        CurrentIndexBit.Set(j);
                    }
                }


                // An empty bitmap is not stored, so a commit that selects nothing keeps the
                // previous bitmap.
                if (CurrentIndexBit == null || (!CurrentIndexBit.IsEmpty()))
                {
                    this.indexBitmap = CurrentIndexBit;
                }

            }
            else
            {
                CheckableTreeNode root = this.treeView.Nodes["root"] as CheckableTreeNode;
                IndexBitmap CurrentIndexBit = null;
                // A fully checked root stores null, meaning all selected.
                if (root.NodeCheckState == CheckState.Checked)
                {
                    this.indexBitmap = null;
                    return;
                }

                if (CurrentIndexBit == null)
                {
                    CurrentIndexBit = new IndexBitmap();
                }
                else
                {
                    CurrentIndexBit.Clear();
                }

                // An unchecked root stores an empty bitmap. A partly checked one sets the bit of
                // each checked text from index 1, after the root.
                if (root.NodeCheckState == CheckState.Indeterminate)
                {

                    for (int i = 1, count = this.treeView.Nodes.Count; i < count; i++)
                    {
                        int j;
                        if (this.TryGetCheckedTextIndex(i, out j) && !CurrentIndexBit.Get(j))
                        {
                            CurrentIndexBit.Set(j);
                        }
                    }

                }

                this.indexBitmap = CurrentIndexBit;
            }
        }
        else
        {
            // Single-select keeps only the selected node's index, with -2 for "All", which is read
            // back through SelectedIndex.
            this.selectedIndex = this.GetSelectedTextIndex();
        }
    }

    /// <summary>
    /// Maps the selected node to a Texts index. Selecting the root gives -2 in single-select and -1
    /// in multi-select. A "text_" node gives its number, and any other node, or no selection at
    /// all, gives -1.
    /// </summary>
    private int GetSelectedTextIndex()
    {
        CheckableTreeNode tSelectedItem = this.treeView.SelectedNode as CheckableTreeNode;
        CheckableTreeNode tRootItem = this.treeView.Nodes["root"] as CheckableTreeNode;
        if (tRootItem != null && tSelectedItem == tRootItem)
        {
            if (!this.IsMultiSelect)
            {
                return -2;
            }
            return -1;
        }
        if (tSelectedItem != null)
        {
            string name = tSelectedItem.Name;
            if (name.StartsWith("text_"))
            {
                name = name.Substring(5);
                int i;
                if (int.TryParse(name, out i))
                {
                    return i;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Reports a text index only in single-select mode. Both -1 and -2 ("All") are reported as -1.
    /// </summary>
    internal int SelectedIndex
    {
        get
        {
            if (!this.IsMultiSelect && this.selectedIndex >= 0)
            {
                return this.selectedIndex;
            }
            return -1;
        }
    }

    /// <summary>
    /// Succeeds only for a fully checked top-level "text_" node, writing its parsed index out.
    /// Partly checked nodes, unchecked nodes and any other names return false with -1.
    /// </summary>
    private bool TryGetCheckedTextIndex(int nodeIndex, out int textIndex)
    {
        textIndex = -1;
        CheckableTreeNode tItem = this.treeView.Nodes[nodeIndex] as CheckableTreeNode;
        if (tItem.NodeCheckState == CheckState.Checked)
        {
            string name = tItem.Name;
            if (name.StartsWith("text_"))
            {
                name = name.Substring(5);
                if (int.TryParse(name, out textIndex))
                {
                    return true;
                }
            }
        }

        return false;
    }


    /// <summary>
    /// Adds each checked leaf under the node to the filter item, and a checked blank leaf sets
    /// FilterBlank. It returns true when some non-blank value under the node is unchecked, which
    /// tells a partial selection from one where only blanks are excluded. Unchecked branches are
    /// not walked; they simply set the result.
    /// </summary>
    private bool CollectFilterItems(CheckableTreeNode treeNode, ref FarPoint.Win.Spread.MultiValuesFilterItem filterItem)
    {
        bool retVal = false;

        if (treeNode.Nodes.Count == 0)
        {
            if (treeNode.NodeCheckState == CheckState.Checked)
            {
                int num;
                string name = treeNode.Name;

                if (treeNode.Name == "blank")
                {
                    filterItem.FilterBlank = true;
                    return retVal;
                }

                // The "date_" or "text_" prefix chooses the source array, and the rest of the name
                // is its index. Example: "date_4" reads DateValues[4].
                bool flag = ((name.Contains("date_")) ? true : false);
                if (flag)
                {
                    name = name.Replace("date_", "");
                }
                else
                {
                    name = name.Replace("text_", "");
                }
                if (int.TryParse(name, out num))
                {
                    object obj = null;
                    if (flag)
                    {
                        obj = this.filterData.DateValues[num];
                    }
                    else
                    {
                        obj = this.filterData.Texts[num];
                    }
                    if (obj is FilterData.DateTimeItem)
                    {
                        filterItem.FilterItems.Add(new FarPoint.Win.Spread.FilterItemValue((obj as FilterData.DateTimeItem).Value,
                            this.showTime ? FarPoint.Win.Spread.DateTimeGroupingType.All : FarPoint.Win.Spread.DateTimeGroupingType.Date));
                    }
                    else if (obj is string)
                    {
                        filterItem.FilterItems.Add(new FarPoint.Win.Spread.FilterItemValue(obj.ToString()));
                    }
                }

            }
            else
            {
                if (treeNode.Name != "blank")
                {
                    return true;
                }
            }
        }
        else
        {
            foreach (TreeNode node in treeNode.Nodes)
            {
                CheckableTreeNode tNode = node as CheckableTreeNode;
                if (tNode.NodeCheckState != CheckState.Unchecked)
                {
                    retVal |= this.CollectFilterItems(tNode, ref filterItem);
                }
                else
                {
                    retVal = true;
                }
            }
        }

        return retVal;
    }


    /// <summary>
    /// Same walk as CollectFilterItems, adding to a MultiValuesFilter. Dates become date group
    /// items with date-only grouping, or full grouping when times are shown. Texts are added as
    /// strings, and a checked blank leaf sets FilterByBlank. The result is true when some non-blank
    /// value under the node is unchecked. Example: a month with date_0 checked and date_1 unchecked
    /// adds date 0 and returns true.
    /// </summary>
    private bool CollectFilterValues(CheckableTreeNode treeNode, ref MultiValuesFilter multiFilter)
    {
        bool retVal = false;

        if (treeNode.Nodes.Count == 0)
        {
            if (treeNode.NodeCheckState == CheckState.Checked)
            {
                int num;
                string name = treeNode.Name;

                if (treeNode.Name == "blank")
                {
                    // The blank leaf returns false here, so BuildFilter's gHasNode ignores it.
                    multiFilter.FilterByBlank = true;
                    return retVal;
                }

                bool flag = ((name.Contains("date_")) ? true : false);
                if (flag)
                {
                    name = name.Replace("date_", "");
                }
                else
                {
                    name = name.Replace("text_", "");
                }
                if (int.TryParse(name, out num))
                {
                    object obj = null;
                    if (flag)
                    {
                        obj = this.filterData.DateValues[num];
                    }
                    else
                    {
                        obj = this.filterData.Texts[num];
                    }
                    if (obj is FilterData.DateTimeItem)
                    {
                        multiFilter.Add(new FarPoint.Win.Spread.FilterItemValue((obj as FilterData.DateTimeItem).Value,
                            this.showTime ? FarPoint.Win.Spread.DateTimeGroupingType.All : FarPoint.Win.Spread.DateTimeGroupingType.Date).ToDateGroupItem());
                    }
                    else if (obj is string)
                    {
                        multiFilter.Add(obj.ToString());
                    }
                }

            }
            else
            {
                if (treeNode.Name != "blank")
                {
                    return true;
                }
            }
        }
        else
        {
            foreach (TreeNode node in treeNode.Nodes)
            {
                CheckableTreeNode tNode = node as CheckableTreeNode;
                if (tNode.NodeCheckState != CheckState.Unchecked)
                {
                    retVal |= this.CollectFilterValues(tNode, ref multiFilter);
                }
                else
                {
                    retVal = true;
                }
            }
        }

        return retVal;
    }


    /// <summary>
    /// Removes the handlers wired in the constructor once the base disposal has run.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        if (disposing)
        {
            this.okButton.Click -= this.OnOkClick;
            this.cancelButton.Click -= this.OnCancelClick;
            this.treeView.AfterCheck -= this.OnTreeAfterCheck;
            this.searchBox.SearchModeChanged -= this.OnSearchChanged;
        }
    }

    /// <summary>
    /// Focus moves among tab stops in child controls, starting from no control and without
    /// wrapping. True therefore focuses the first tab stop and false the last.
    /// </summary>
    internal bool TabForward
    {
        set
        {
            SelectNextControl(null, value, true, true, false);
        }
    }

    /// <summary>
    /// Up and Down inside the tree move the selection normally. Only at an edge do they move focus:
    /// Up from the first node or Down from the last visible node, found by following expanded last
    /// children. Focus then goes to the previous or next tab-stop control without wrapping. If
    /// there is none, the key is handed to a parent AutoFilterMenu so focus can leave the panel.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        if (keyData == Keys.Up || keyData == Keys.Down)
        {
            Control next = this.ActiveControl;

            CheckableTreeView tTreeView = next as CheckableTreeView;
            if (tTreeView != null)
            {
                if (tTreeView.Nodes != null && tTreeView.Nodes.Count > 0 && tTreeView.SelectedNode != null)
                {
                    TreeNode tSelected = null;
                    if (keyData == Keys.Up)
                    {
                        tSelected = tTreeView.Nodes[0];
                    }
                    else
                    {
                        tSelected = tTreeView.Nodes[tTreeView.Nodes.Count - 1];
                        while (tSelected.IsExpanded && tSelected.Nodes != null && tSelected.Nodes.Count > 0)
                        {
                            tSelected = tSelected.LastNode;
                        }
                    }

                    if (tSelected != tTreeView.SelectedNode)
                    {
                        return base.ProcessCmdKey(ref msg, keyData);
                    }
                }
            }

            // Checks whether any tab-stop control exists in that direction before asking
            // SelectNextControl to move there.
            do
            {
                next = GetNextControl(next, keyData == Keys.Down);

            } while (next != null && !next.TabStop);

            if (next != null && SelectNextControl(this.ActiveControl, keyData == Keys.Down, true, true, false))
            {
                return true;
            }

            if (Parent != null && Parent is AutoFilterMenu)
            {
                ((AutoFilterMenu)Parent).SendDialogKey(keyData);
                return true;
            }

        }

        return base.ProcessCmdKey(ref msg, keyData);
    }


    /// <summary>
    /// The panel counts as focused while its active child holds focus, since the panel itself is
    /// not a tab stop.
    /// </summary>
    public override bool Focused
    {
        get
        {
            if (ActiveControl != null && ActiveControl.Focused)
            {
                return true;
            }
            return false;
        }
    }
}
