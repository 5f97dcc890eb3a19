/*
 * Shows the conditional formatting rules of a ConditionalFormattingManagerForm as stacked RuleRow
 * controls under a header grid, whose four column widths set the row layout. RebuildRows reads the
 * form's CurrentRules, skips states marked Complete, gives each state a unique priority, builds
 * its applies-to text through FormatRange, then sorts the rows and stacks them in listPanel inside
 * scrollPanel. The selection lives in selectedIndex; SelectedIndex and SetSelectedIndex clear
 * other rows, highlight the chosen row, refresh the form's buttons and reset the form's moveIndex.
 * Delete, move and range edits change the rows and the form's rule lists together, and
 * UpdateScrollState then resizes the list and turns scrolling on or off. The form is found lazily
 * through FindForm, so most operations do nothing until the panel sits on that form.
 */
using GrapeCity.CalcEngine;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using CellRange = FarPoint.Win.Spread.Model.CellRange;
using ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle;
using RalraNo = FarPoint.Win.Spread.RalraNo;
using SheetView = FarPoint.Win.Spread.SheetView;
using IConditionalFormattingRule = FarPoint.Win.Spread.IConditionalFormattingRule;
using LegacyBehaviors = FarPoint.Win.Spread.LegacyBehaviors;
using ModelessTextBox = FarPoint.Win.Spread.ModelessTextBox;

class RuleManagerPanel : UserControl
{
    /// <summary>
    /// Index into listPanel.Controls; any value outside 0..Count-1 means no row is selected, and
    /// SelectedRow then returns null.
    /// </summary>
    int selectedIndex;
    /// <summary>
    /// Cache for the hosting form, filled on the first ManagerForm access that finds one.
    /// </summary>
    ConditionalFormattingManagerForm managerForm;
    /// <summary>
    /// Unscaled fallback row height, also used as the smallest scroll offset DeleteSelectedRows
    /// sets.
    /// </summary>
    const int RowHeight = 30;
    global::System.ComponentModel.IContainer components;
    global::System.Windows.Forms.Panel scrollPanel;
    global::System.Windows.Forms.Panel listPanel;
    global::System.Windows.Forms.DataGridView headerGrid;
    global::System.Windows.Forms.DataGridViewTextBoxColumn ruleColumn;
    global::System.Windows.Forms.DataGridViewTextBoxColumn formatColumn;
    global::System.Windows.Forms.DataGridViewTextBoxColumn appliesToColumn;
    global::System.Windows.Forms.DataGridViewTextBoxColumn stopIfTrueColumn;
    Color panelBackColor = Color.FromArgb(240, 240, 240);
    /// <summary>
    /// Selected-row background used by UpdateScrollState while a ModelessTextBox is the form's
    /// active control.
    /// </summary>
    Color inactiveHighlightColor = Color.FromArgb(224, 223, 227);
    /// <summary>
    /// Horizontal scale recorded in ScaleControl; it scales fallback row heights, border pixels and
    /// row column layout.
    /// </summary>
    float scaleFactor = 1f;

    public RuleManagerPanel()
    {
        InitializeComponent();
        BackColor = panelBackColor;
        // With no rows yet, the setter's range check fails (0 < 0 is false), so selectedIndex
        // stays at its default 0 and nothing is highlighted.
        SelectedIndex = 0;
        ApplyResources();
    }

    /// <summary>
    /// Rules that don't implement IDisplayTextProvider yield an empty string, and RebuildRows gives
    /// such rules no row.
    /// </summary>
    string GetRuleText(IConditionalFormattingRule rule)
    {
        FarPoint.Win.Spread.IDisplayTextProvider provider = rule as FarPoint.Win.Spread.IDisplayTextProvider;
        if (provider == null)
        {
            return string.Empty;
        }
        return provider.DisplayText;
    }

    /// <summary>
    /// A range that starts at column 0 and spans every column becomes a whole-row reference with -1
    /// columns, and a row of -1 there is widened to 0..RowCount-1. A range that starts at row 0 and
    /// spans every row becomes a whole-column reference with -1 rows. Example: row 2, column 0,
    /// RowCount 3 on a sheet whose ColumnCount equals the range's gives RangeReference(2, -1, 4,
    /// -1).
    /// </summary>
    string FormatRange(CellRange range, SheetView sheet)
    {
        var row = range.Row;
        var column = range.Column;
        int lastRow, lastColumn;
        if (column == 0 && range.ColumnCount == sheet.ColumnCount)
        {
            column = lastColumn = -1;
            if (row == -1)
            {
                row = 0;
                lastRow = sheet.RowCount - 1;
            }
            else
            {
                lastRow = row + range.RowCount - 1;
            }
        }
        else
        {
            lastColumn = column + range.ColumnCount - 1;
            if (row == 0 && range.RowCount == sheet.RowCount)
            {
                row = lastRow = -1;
            }
            else
            {
                lastRow = row + range.RowCount - 1;
            }
        }
        // The sheet's ReferenceStyle picks the A1 or R1C1 unparser for both the single-cell and
        // the range case.
        bool isA1 = sheet.ReferenceStyle == ReferenceStyle.A1;
        CellReference cellReference;
        // Only a concrete one-cell span becomes a CellReference; e.g. row 4, column 2 with both
        // counts 1 gives CellReference(4, 2).
        if (column >= 0 && column == lastColumn && row >= 0 && row == lastRow)
        {
            cellReference = new CellReference(row, column);
            if (!isA1)
            {
                return FormulaEngine.UnparseR1C1Reference(cellReference);
            }
            return FormulaEngine.UnparseA1Reference(cellReference);
        }
        // Every other case, including whole rows and whole columns with -1 in the open dimension,
        // goes out as a RangeReference.
        var rangeReference = new RangeReference(row, column, lastRow, lastColumn);
        if (!isA1)
        {
            return FormulaEngine.UnparseR1C1Reference(rangeReference);
        }
        return FormulaEngine.UnparseA1Reference(rangeReference);
    }

    /// <summary>
    /// Replaces the designer's English header texts with localized strings whose keys match the
    /// column Names set in InitializeComponent.
    /// </summary>
    void ApplyResources()
    {
        var resources = SpreadResources.ResourceStrings2;
        ruleColumn.HeaderText = resources.GetString("clRule.HeaderText");
        stopIfTrueColumn.HeaderText = resources.GetString("clStopIfTrue.HeaderText");
        formatColumn.HeaderText = resources.GetString("clFormat.HeaderText");
        appliesToColumn.HeaderText = resources.GetString("clAppliesTo.HeaderText");
    }

    /// <summary>
    /// Height that shows the header plus exactly five rows, each with the 1-pixel gap used when
    /// stacking, plus 2 scaled border pixels. With no rows, a temporary RuleRow is added only to
    /// measure its height and then cleared again. Example: header 18, row 30, scale 1 gives 18 + 31
    /// * 5 + 2 = 175.
    /// </summary>
    internal int ComputeContentHeight()
    {
        bool addedSample = false;
        if (listPanel.Controls.Count == 0)
        {
            listPanel.Controls.Add(new RuleRow());
            addedSample = true;
        }
        int rowHeight = listPanel.Controls[0].Height;
        if (addedSample)
        {
            listPanel.Controls.Clear();
        }
        // The five rows here match the count above which UpdateScrollState turns vertical
        // scrolling on.
        return headerGrid.Height + (rowHeight + 1) * 5 + (int)Math.Round(2f * scaleFactor);
    }

    /// <summary>
    /// Splits the header width 28/20/37/15 percent with integer division, so a few pixels can be
    /// lost: 583 gives 163, 116, 215 and 87, which is 581. Each row is then made 2 pixels narrower
    /// than the header and lays out its own columns to match. This is skipped until the panel has a
    /// parent, and every child of listPanel must be a RuleRow for the cast to hold.
    /// </summary>
    protected override void OnSizeChanged(EventArgs e)
    {
        base.OnSizeChanged(e);
        if (Parent != null)
        {
            headerGrid.Columns[0].Width = 28 * headerGrid.Width / 100;
            headerGrid.Columns[1].Width = 20 * headerGrid.Width / 100;
            headerGrid.Columns[2].Width = 37 * headerGrid.Width / 100;
            headerGrid.Columns[3].Width = 15 * headerGrid.Width / 100;
            var controls = listPanel.Controls;
            foreach (var control in controls)
            {
                var row = (RuleRow)control;
                row.Width = headerGrid.Width - 2;
                row.LayoutColumns(headerGrid, scaleFactor);
            }
        }
    }

    /// <summary>
    /// Makes a state's priority distinct from those already recorded in this rebuild. On a clash
    /// the search starts at the last recorded priority if it is above 0, otherwise at the rule's
    /// own priority, and counts up to the first free value. That value is written to Rule,
    /// OriginalRule and OriginalPriority. Example: recorded [1, 2] and a state at 2 gives last = 2,
    /// which is taken, so 3 is used. The state's Priority is appended whether or not it changed.
    /// </summary>
    void AssignUniquePriority(List<int> usedPriorities, ConditionalFormattingState state)
    {
        if (usedPriorities.Contains(state.Priority))
        {
            int last = usedPriorities.Count > 0 ? usedPriorities[usedPriorities.Count - 1] : -1;
            int priority = last > 0 ? last : state.Rule.Priority;
            int oldPriority = state.Rule.Priority;
            for (; usedPriorities.Contains(priority); priority++) ;
            if (oldPriority != priority)
            {
                state.Rule.Priority = priority;
                state.OriginalRule.Priority = priority;
                state.OriginalPriority = priority;
            }
        }
        usedPriorities.Add(state.Priority);
    }

    /// <summary>
    /// A first Tab moves focus into the selected row and highlights it. A Tab while the row holds
    /// focus activates the row and jumps to the form's next enabled control after this panel,
    /// stepping over disabled ones. Otherwise default tab handling applies.
    /// </summary>
    protected override bool ProcessTabKey(bool forward)
    {
        if (SelectedRow != null && !SelectedRow.Focused && !SelectedRow.ContainsFocus)
        {
            SelectedRow.Focus();
            SelectedRow.BackColor = SystemColors.Highlight;
            return true;
        }
        if (SelectedRow != null && SelectedRow.ContainsFocus)
        {
            ((RuleRow)SelectedRow).Activate(true, true);
            Control next = this;
            do
            {
                next = ManagerForm.GetNextControl(next, forward);
            } while (!next.Enabled);
            next.Focus();
            return true;
        }
        return base.ProcessTabKey(forward);
    }

    /// <summary>
    /// Rebuilds a row's RangeText from its rule's ranges, joined by the first character of the
    /// current culture's list separator. When the anchor sheet is not the owner spread's sheet,
    /// each range gets a "Sheet!" prefix; here the sheet name is not wrapped in quotes.
    /// </summary>
    internal void UpdateAppliesText(RuleRow row)
    {
        if (ManagerForm == null)
        {
            return;
        }
        string sheetPrefix = ManagerForm.AnchorCell.SheetName != ManagerForm.OwnerSpread.SheetName ? ManagerForm.AnchorCell.SheetName : string.Empty;
        string text = string.Empty;
        foreach (var range in row.Rule.Ranges)
        {
            string combined;
            if (string.IsNullOrEmpty(text))
            {
                combined = $"{(!string.IsNullOrEmpty(sheetPrefix) ? $"{sheetPrefix}!" : string.Empty)}{FormatRange(range, ManagerForm.AnchorCell)}";
            }
            else
            {
                combined = $"{text}{CultureInfo.CurrentCulture.TextInfo.ListSeparator[0]}{(!string.IsNullOrEmpty(sheetPrefix) ? $"{sheetPrefix}!" : string.Empty)}{FormatRange(range, ManagerForm.AnchorCell)}";
            }
            text = combined;
        }
        row.RangeText = text;
    }

    /// <summary>
    /// Discards every row and recreates rows from the form's CurrentRules. One preview spread,
    /// using the anchor workbook's legacy behaviors or All when there is none, is given one sheet
    /// and passed to every row built here.
    /// </summary>
    internal void RebuildRows()
    {
        if (ManagerForm == null)
        {
            return;
        }
        var sourceSpread = ManagerForm.AnchorCell.RalraNo;
        var legacyBehaviors = sourceSpread != null ? sourceSpread.LegacyBehaviors : LegacyBehaviors.All;
        var previewSpread = new RalraNo(legacyBehaviors);
        previewSpread.AddNewSheetView(-1, null, -1, -1, true, false);
        var controls = listPanel.Controls;
        // Disposing a control also takes it out of its parent's Controls, so going from last to
        // first keeps the remaining indices valid.
        for (int n = RowCount - 1; n >= 0; n--)
        {
            controls[n].Dispose();
        }
        // The sheet prefix is quoted here and is used only when the anchor sheet differs from the
        // owner spread's sheet.
        var sheetPrefix = ManagerForm.AnchorCell.SheetName != ManagerForm.OwnerSpread.SheetName ? $"'{ManagerForm.AnchorCell.SheetName}'" : string.Empty;
        var states = ManagerForm.CurrentRules;
        string appliesTo;
        var ruleText = string.Empty;
        var rows = new List<RuleRow>();
        var priorities = new List<int>();
        {
            int index = 0, count = states.Count;
            for (; index < count; index++)
            {
                var state = states[index];
                // Complete states are the ones DeleteSelectedRows marks as deleted; they stay in
                // the list but get no row.
                if (state.ChangeKind == Phase.Complete)
                {
                    continue;
                }
                ruleText = GetRuleText(state.Rule);
                // Priorities are fixed for every non-complete state, including those left without
                // a row because their text is empty.
                AssignUniquePriority(priorities, state);
                if (ruleText != string.Empty)
                {
                    appliesTo = string.Empty;
                    foreach (var range in state.Ranges)
                    {
                        string combined;
                        if (string.IsNullOrEmpty(appliesTo))
                        {
                            combined = $"{(!string.IsNullOrEmpty(sheetPrefix) ? $"{sheetPrefix}!" : string.Empty)}{FormatRange(range, ManagerForm.AnchorCell)}";
                        }
                        else
                        {
                            combined = $"{appliesTo}{CultureInfo.CurrentCulture.TextInfo.ListSeparator[0]}{(!string.IsNullOrEmpty(sheetPrefix) ? $"{sheetPrefix}!" : string.Empty)}{FormatRange(range, ManagerForm.AnchorCell)}";
                        }
                        appliesTo = combined;
                    }
                    var row = new RuleRow(this, appliesTo, previewSpread) { Rule = state };
                    row.Width = headerGrid.Width;
                    row.LayoutColumns(headerGrid, scaleFactor);
                    rows.Add(row);
                }
            }
        }
        // Rows and the form's states are each sorted by their element type's default comparison
        // before the rows are placed.
        rows.Sort();
        states.Sort();
        SuspendLayout();
        // listPanel is empty at this point, so Controls.Count equals position before each Add, and
        // rows are stacked with a 1-pixel gap: at height 30 the tops are 0, 31, 62.
        for (int position = 0; position < rows.Count; position++)
        {
            var row = rows[position];
            row.Location = new Point(1, listPanel.Controls.Count * rows[position].Height + position);
            listPanel.Controls.Add(row);
            row.IsSelected = false;
        }
        // Height is count * (row height + 1), using RowHeight when there are no rows.
        listPanel.Height = (rows.Count > 0 ? rows[0].Height : RowHeight) * listPanel.Controls.Count + listPanel.Controls.Count;
        // Every row was just cleared, and the setter's last step marks row 0 selected again even
        // when selectedIndex was already 0.
        SelectedIndex = 0;
        UpdateScrollState();
        UpdateEnabledState();
        ResumeLayout(true);
        // Processes pending window messages so the new rows are laid out and painted before
        // returning.
        Application.DoEvents();
    }

    /// <summary>
    /// Delete acts only when the selected row has focus or shows the highlight color, and then
    /// hands the work to the form's ResetRules. The key is consumed in that case even when no form
    /// is found. With no selection, SelectedIndex is -1, because IndexOf(null) returns -1.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        if (keyData == Keys.Delete)
        {
            if ((SelectedRow != null && SelectedRow.Focused) || SelectedIndex > -1 && listPanel.Controls[SelectedIndex].BackColor == SystemColors.Highlight)
            {
                if (ManagerForm != null)
                {
                    ManagerForm.ResetRules();
                }
                return true;
            }
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>
    /// Records the width factor before the base class scales the child controls.
    /// </summary>
    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
        scaleFactor = factor.Width;
        base.ScaleControl(factor, specified);
    }

    /// <summary>
    /// Sizes listPanel to count * (row height + 1) and switches scrolling at the five-row limit
    /// used by ComputeContentHeight. The fallback height is ceil(scale * 30), so a scale of 1.25
    /// gives 38.
    /// </summary>
    void UpdateScrollState()
    {
        if (ManagerForm == null)
        {
            return;
        }
        int rowHeight = listPanel.Controls.Count > 0 ? listPanel.Controls[0].Height : (int)Math.Ceiling(scaleFactor * 30);
        listPanel.BackColor = SystemColors.Control;
        listPanel.Height = listPanel.Controls.Count * rowHeight + listPanel.Controls.Count;
        int count = listPanel.Controls.Count;
        // Five rows or fewer fit, so auto-scroll is off and the vertical bar stays visible but
        // disabled.
        if (count <= 5)
        {
            scrollPanel.AutoScroll = false;
            scrollPanel.VerticalScroll.Enabled = false;
            scrollPanel.VerticalScroll.Visible = true;
        }
        else if (!scrollPanel.AutoScroll)
        {
            scrollPanel.HorizontalScroll.Maximum = 0;
            scrollPanel.AutoScroll = true;
            scrollPanel.HorizontalScroll.Enabled = false;
            scrollPanel.HorizontalScroll.Visible = false;
            scrollPanel.AutoScrollMinSize = new Size(0, rowHeight);
            scrollPanel.VerticalScroll.LargeChange = 5 * rowHeight + 4;
            scrollPanel.VerticalScroll.SmallChange = rowHeight;
        }
        // Above five rows, AutoScroll is turned off, the vertical bar is enabled and horizontal
        // scrolling is hidden, and then AutoScroll is turned back on.
        if (count > 5)
        {
            scrollPanel.HorizontalScroll.Maximum = 0;
            scrollPanel.AutoScroll = false;
            scrollPanel.VerticalScroll.Enabled = true;
            scrollPanel.HorizontalScroll.Enabled = false;
            scrollPanel.HorizontalScroll.Visible = false;
            scrollPanel.AutoScroll = true;
        }
        scrollPanel.BackColor = Color.White;
        // The selected row is repainted in the inactive color while a ModelessTextBox is the
        // form's active control, and in the highlight color otherwise.
        if (SelectedRow != null)
        {
            if ((ManagerForm.ActiveControl) is ModelessTextBox)
            {
                SelectedRow.BackColor = inactiveHighlightColor;
            }
            else
            {
                SelectedRow.BackColor = SystemColors.Highlight;
            }
        }
        ManagerForm.UpdateButtonStates();
    }

    /// <summary>
    /// Replaces the selected row's ranges with those resolved from the references against the
    /// form's StartSheet; references that resolve to null or to nothing add no ranges. A null or
    /// empty array leaves the rule untouched. Only Initial-phase rules also push the ranges into
    /// their Formatting.
    /// </summary>
    internal void SetRowRanges(FormulaReference[] references)
    {
        var row = SelectedRow as RuleRow;
        if (ManagerForm == null || row == null || references == null)
        {
            return;
        }
        int count = references.Length;
        if (count > 0)
        {
            var spread = ManagerForm.StartSheet;
            row.Rule.Ranges.Clear();
            var ranges = new List<CellRange>();
            for (int index = 0; index < count; index++)
            {
                var reference = references[index];
                var cellRanges = reference.ToCellRanges(spread);
                if (cellRanges != null && cellRanges.Length != 0)
                {
                    foreach (var range in cellRanges)
                    {
                        ranges.Add(range);
                    }
                }
            }
            row.Rule.Ranges = ranges;
            if (row.Rule.ChangeKind == Phase.Initial)
            {
                row.Rule.Formatting.SetRanges(ranges, false);
            }
            // The applies-to text is rebuilt here only when the result is a single range whose
            // four fields are all -1.
            if (ranges.Count == 1 && ranges[0].Row == -1 && ranges[0].RowCount == -1 && ranges[0].Column == -1 && ranges[0].ColumnCount == -1)
            {
                UpdateAppliesText(row);
            }
            ManagerForm.ActiveInnerTextBox = true;
        }
    }

    /// <summary>
    /// Works only while vertical scrolling is enabled. Without moving, a selected row above the
    /// viewport is scrolled to index * ceil(scale * 31), one 30-pixel row plus its gap per index.
    /// When moving, the row at the form's moveIndex drives scrolling: up steps back one row only if
    /// the result stays above 0 and the row's top is above the offset, and otherwise jumps to the
    /// top; down steps one row when the row's bottom passes the panel's height.
    /// </summary>
    internal void ScrollToSelected(bool moving = false, bool up = false)
    {
        if (scrollPanel.VerticalScroll.Enabled)
        {
            if (!moving && scrollPanel.VerticalScroll.Value > listPanel.Controls[SelectedIndex].Location.Y)
            {
                scrollPanel.VerticalScroll.Value = SelectedIndex * (int)Math.Ceiling(scaleFactor * 31);
            }
            else if (moving)
            {
                if (up)
                {
                    if (scrollPanel.VerticalScroll.Value - (int)Math.Ceiling(scaleFactor * 30) > 0 && listPanel.Controls[ManagerForm.moveIndex].Bounds.Top < scrollPanel.VerticalScroll.Value)
                    {
                        scrollPanel.VerticalScroll.Value -= (int)Math.Ceiling(scaleFactor * 30);
                    }
                    else
                    {
                        scrollPanel.VerticalScroll.Value = 0;
                    }
                }
                else if (listPanel.Controls[ManagerForm.moveIndex].Bounds.Bottom > scrollPanel.Bounds.Height)
                {
                    scrollPanel.VerticalScroll.Value += (int)Math.Ceiling(scaleFactor * 30);
                }
                scrollPanel.ScrollControlIntoView(listPanel.Controls[ManagerForm.moveIndex]);
            }
            SelectedRow.Focus();
        }
    }

    internal int RowCount => listPanel.Controls.Count;

    /// <summary>
    /// Pairs with ResumeRedraw, which sends the same message with 1 and then refreshes scrollPanel.
    /// </summary>
    void SuspendRedraw()
    {
        NativeMethods.SendMessage(scrollPanel.Handle, 11, 0, 0);
    }

    void ResumeRedraw()
    {
        NativeMethods.SendMessage(scrollPanel.Handle, 11, 1, 0);
        scrollPanel.Refresh();
    }

    /// <summary>
    /// For each selected row, a Running rule stays in CurrentRules but is marked Complete, so
    /// RebuildRows will skip it. An Initial rule is removed from CurrentRules and from the owner
    /// sheet's rule list. The row itself is removed in every phase. If no row is selected, redraw
    /// is resumed and nothing else changes.
    /// </summary>
    internal void DeleteSelectedRows()
    {
        if (ManagerForm == null)
        {
            return;
        }
        SuspendRedraw();
        int newIndex = SelectedIndex, position;
        bool anyChecked = false;
        var removed = new List<int>();
        int count;
        for (int index = 0; index < RowCount; index++)
        {
            var row = (RuleRow)listPanel.Controls[index];
            if (row.IsSelected)
            {
                anyChecked = true;
                if (row.Rule.ChangeKind == Phase.Running)
                {
                    position = ManagerForm.CurrentRules.IndexOf(row.Rule);
                    ManagerForm.CurrentRules[position].ChangeKind = Phase.Complete;
                }
                else if (row.Rule.ChangeKind == Phase.Initial)
                {
                    ManagerForm.CurrentRules.Remove(row.Rule);
                    ManagerForm.FindRulesForSheet(ManagerForm.OwnerSpread.SheetName).Remove(row.Rule);
                }
                removed.Add(index);
            }
        }
        if (!anyChecked)
        {
            ResumeRedraw();
            return;
        }
        // removed is in ascending order, so a binary search gives the old selection's slot, and
        // the complement gives the insertion point when the selection itself was kept. Example:
        // selection 2 and removed [1, 2, 4] gives slot 1, so newIndex = 2 - 1 = 1, which is old
        // row 3 once rows 1 and 2 are gone.
        position = removed.BinarySearch(newIndex);
        if (position < 0)
        {
            position = ~position;
        }
        if (position >= removed.Count)
        {
            position = removed.Count - 1;
        }
        newIndex = removed[position] - position;
        // Removing from the highest index down keeps the lower indices valid.
        for (int k = removed.Count - 1; k >= 0; k--)
        {
            listPanel.Controls.RemoveAt(removed[k]);
        }
        count = listPanel.Controls.Count;
        // Restacks the remaining rows with the same 1-pixel gap that RebuildRows uses.
        for (int l = 0; l < count; l++)
        {
            listPanel.Controls[l].Location = new Point(1, l * listPanel.Controls[l].Height + l);
        }
        // When every row was removed, newIndex becomes -1, which the SelectedIndex setter ignores.
        if (newIndex >= count)
        {
            newIndex = count - 1;
        }
        UpdateScrollState();
        SelectedIndex = newIndex;
        if (SelectedRow != null && scrollPanel.VerticalScroll.Enabled)
        {
            // Past index 3 the list scrolls to index * row height, but never less than RowHeight:
            // index 6 at height 30 gives 180. Otherwise it scrolls to the top.
            if (newIndex > 3)
            {
                SelectedRow.BackColor = SystemColors.Highlight;
                SelectedRow.Focus();
                int rowHeight = listPanel.Controls.Count > 0 ? listPanel.Controls[0].Height : (int)Math.Ceiling(scaleFactor * 30);
                count = SelectedIndex * rowHeight;
                scrollPanel.VerticalScroll.Value = count < RowHeight ? RowHeight : count;
            }
            else
            {
                scrollPanel.VerticalScroll.Value = 0;
                SelectedRow.BackColor = SystemColors.Highlight;
                SelectedRow.Focus();
            }
        }
        ManagerForm.ActiveInnerTextBox = true;
        ResumeRedraw();
        UpdateEnabledState();
    }

    /// <summary>
    /// An empty list disables the panel, the list and the header together.
    /// </summary>
    void UpdateEnabledState()
    {
        if (RowCount < 1)
        {
            Enabled = false;
            listPanel.Enabled = false;
            headerGrid.Enabled = false;
            return;
        }
        Enabled = true;
        listPanel.Enabled = true;
        headerGrid.Enabled = true;
    }

    /// <summary>
    /// Returns null whenever selectedIndex is out of range, for example after rows are removed. The
    /// setter turns a control that is not in the list into -1, which SetSelectedIndex ignores.
    /// </summary>
    internal Control SelectedRow
    {
        get
        {
            if (selectedIndex <= -1 || selectedIndex >= listPanel.Controls.Count)
            {
                return null;
            }
            return listPanel.Controls[selectedIndex];
        }
        set
        {
            int index = listPanel.Controls.IndexOf(value);
            SetSelectedIndex(true, index);
        }
    }

    internal void SelectRow(bool clearOthers, RuleRow row)
    {
        int index = listPanel.Controls.IndexOf(row);
        SetSelectedIndex(clearOthers, index);
        if (SelectedRow != null)
        {
            SelectedRow.BackColor = SystemColors.Highlight;
        }
    }

    /// <summary>
    /// Focuses and activates only the first selected row; nothing happens if no row is selected.
    /// </summary>
    internal void FocusFirstChecked()
    {
        for (int index = 0; index < listPanel.Controls.Count; index++)
        {
            var row = (RuleRow)listPanel.Controls[index];
            if (row.IsSelected)
            {
                row.Focus();
                row.Activate(true, false);
                return;
            }
        }
    }

    internal void RefreshRuleForm()
    {
        if (ManagerForm != null)
        {
            ManagerForm.UpdateButtonStates();
        }
    }

    /// <summary>
    /// `|` binds tighter than `&amp;&amp;`, so this acts when the index changed or clearOthers is
    /// set, and only if the index is in range. With clearOthers true it reapplies even for the same
    /// index, clearing every other row. Unlike the SelectedIndex setter, it does not set IsSelected
    /// on the target row.
    /// </summary>
    internal void SetSelectedIndex(bool clearOthers, int index)
    {
        if (!(selectedIndex == index) | clearOthers && index > -1 && index < listPanel.Controls.Count)
        {
            if (clearOthers)
            {
                for (int other = 0; other < listPanel.Controls.Count; other++)
                {
                    if (other != index)
                    {
                        ((RuleRow)listPanel.Controls[other]).ClearSelection();
                    }
                }
            }
            selectedIndex = index;
            if (SelectedRow != null)
            {
                SelectedRow.BackColor = SystemColors.Highlight;
            }
            if (ManagerForm != null)
            {
                ManagerForm.UpdateButtonStates();
                ManagerForm.moveIndex = -1;
            }
        }
    }

    /// <summary>
    /// Stops at the second selected row it finds.
    /// </summary>
    internal bool HasMultipleChecked()
    {
        int checkedCount = 0;
        for (int index = 0; index < listPanel.Controls.Count; index++)
        {
            if (((RuleRow)listPanel.Controls[index]).IsSelected)
            {
                if (checkedCount > 0)
                {
                    return true;
                }
                checkedCount++;
            }
        }
        return false;
    }

    internal int IndexOfRow(Control row)
    {
        return listPanel.Controls.IndexOf(row);
    }

    internal Control GetRowAt(int index)
    {
        return listPanel.Controls[index];
    }

    /// <summary>
    /// The getter is -1 when there is no selected row.
    /// </summary>
    internal int SelectedIndex
    {
        get
        {
            return listPanel.Controls.IndexOf(SelectedRow);
        }
        set
        {
            // The change applies only for a new, in-range value: it clears the old row's
            // selection, highlights the new row, refreshes the form's buttons and resets
            // moveIndex.
            if (selectedIndex != value && value > -1 && value < listPanel.Controls.Count)
            {
                if (selectedIndex > -1 && selectedIndex < listPanel.Controls.Count)
                {
                    ((RuleRow)listPanel.Controls[selectedIndex]).ClearSelection();
                }
                selectedIndex = value;
                if (SelectedRow != null)
                {
                    SelectedRow.BackColor = SystemColors.Highlight;
                }
                if (ManagerForm != null)
                {
                    ManagerForm.UpdateButtonStates();
                    ManagerForm.moveIndex = -1;
                }
            }
            // Runs even when the value was rejected, so the current row is always marked selected
            // again.
            if (SelectedRow != null)
            {
                ((RuleRow)SelectedRow).IsSelected = true;
            }
        }
    }

    /// <summary>
    /// Stays null, and is looked up again on each access, until the panel is hosted on a
    /// ConditionalFormattingManagerForm.
    /// </summary>
    ConditionalFormattingManagerForm ManagerForm
    {
        get
        {
            managerForm = managerForm == null ? FindForm() as ConditionalFormattingManagerForm : managerForm;
            return managerForm;
        }
    }

    /// <summary>
    /// Swaps the selected row's rule and range text with its neighbor's, while each position keeps
    /// its priority value. Example: moving up, with rule A (priority 5) at row 2 and rule B
    /// (priority 4) at row 1, leaves B at row 2 with priority 5 and A at row 1 with priority 4.
    /// Returns false at either end of the list or without a form.
    /// </summary>
    internal bool MoveSelection(bool up)
    {
        if (ManagerForm == null)
        {
            return false;
        }
        int index = SelectedIndex;
        if (up && index - 1 < 0 || !up && index + 1 >= listPanel.Controls.Count)
        {
            return false;
        }
        var rules = ManagerForm.FindRulesForSheet(ManagerForm.AnchorCell.SheetName);
        var movedState = ((RuleRow)listPanel.Controls[index]).Rule;
        string movedText = ((RuleRow)listPanel.Controls[index]).RangeText;
        int target = index;
        int source = index;
        if (up)
        {
            target = index - 1;
            index--;
        }
        else
        {
            target = index + 1;
            index++;
        }
        if (source != target && source > -1 && target > -1 && listPanel.Controls[target] != null && listPanel.Controls[source] != null)
        {
            int targetPriority = ((RuleRow)listPanel.Controls[target]).Rule.Priority;
            ((RuleRow)listPanel.Controls[source]).Rule = ((RuleRow)listPanel.Controls[target]).Rule;
            ((RuleRow)listPanel.Controls[source]).RangeText = ((RuleRow)listPanel.Controls[target]).RangeText;
            ((RuleRow)listPanel.Controls[source]).Rule.Priority = movedState.Priority;
            ((RuleRow)listPanel.Controls[target]).Rule = movedState;
            ((RuleRow)listPanel.Controls[target]).Rule.Priority = targetPriority;
            ((RuleRow)listPanel.Controls[target]).RangeText = movedText;
        }
        // The selection follows the moved rule; if that row is now above the viewport, the list
        // scrolls to index * (row height + 1).
        SelectedIndex = index;
        if (scrollPanel.VerticalScroll.Enabled)
        {
            if (scrollPanel.VerticalScroll.Value > listPanel.Controls[SelectedIndex].Location.Y)
            {
                int rowHeight = listPanel.Controls.Count > 0 ? listPanel.Controls[0].Height + 1 : (int)Math.Ceiling(scaleFactor * 30);
                scrollPanel.VerticalScroll.Value = SelectedIndex * rowHeight;
            }
            SelectedRow.Focus();
        }
        return true;
    }

    /// <summary>
    /// Disposes the designer's component container, then runs the base disposal.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// The header grid only shows the column headers: it has no rows, is read-only and its columns
    /// can't be sorted or resized. listPanel sits inside scrollPanel, which fills the control. The
    /// widths set here are replaced in OnSizeChanged, and the header texts are replaced in
    /// ApplyResources.
    /// </summary>
    void InitializeComponent()
    {
        var ruleCellStyle = new DataGridViewCellStyle();
        var formatCellStyle = new DataGridViewCellStyle();
        var appliesToCellStyle = new DataGridViewCellStyle();
        var stopIfTrueCellStyle = new DataGridViewCellStyle();
        listPanel = new Panel();
        scrollPanel = new Panel();
        headerGrid = new DataGridView();
        ruleColumn = new DataGridViewTextBoxColumn();
        formatColumn = new DataGridViewTextBoxColumn();
        appliesToColumn = new DataGridViewTextBoxColumn();
        stopIfTrueColumn = new DataGridViewTextBoxColumn();
        ((System.ComponentModel.ISupportInitialize)(headerGrid)).BeginInit();
        SuspendLayout();
        listPanel.Location = new Point(0, 22);
        listPanel.Margin = new Padding(0);
        listPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        listPanel.Name = "plCFList";
        listPanel.Size = new Size(598, 185);
        listPanel.TabIndex = 5;
        scrollPanel.Location = new Point(0, 0);
        scrollPanel.Margin = new Padding(0);
        scrollPanel.Dock = DockStyle.Fill;
        scrollPanel.Name = "plCFList";
        scrollPanel.Size = new Size(600, 178);
        scrollPanel.TabIndex = 5;
        scrollPanel.AutoScroll = true;
        scrollPanel.HorizontalScroll.Maximum = 0;
        scrollPanel.Controls.Add(listPanel);
        headerGrid.AllowUserToAddRows = false;
        headerGrid.AllowUserToDeleteRows = false;
        headerGrid.BorderStyle = BorderStyle.None;
        headerGrid.CellBorderStyle = DataGridViewCellBorderStyle.None;
        headerGrid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
        headerGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        headerGrid.Columns.AddRange(new DataGridViewColumn[] { ruleColumn, formatColumn, appliesToColumn, stopIfTrueColumn });
        headerGrid.Location = new Point(0, 0);
        headerGrid.Margin = new Padding(0);
        headerGrid.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        headerGrid.Name = "dataGridView1";
        headerGrid.ReadOnly = true;
        headerGrid.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
        headerGrid.RowHeadersVisible = false;
        headerGrid.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
        headerGrid.RowTemplate.Height = 24;
        headerGrid.Size = new Size(583, 18);
        headerGrid.TabIndex = 6;
        headerGrid.BackgroundColor = Color.White;
        ruleCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
        ruleCellStyle.WrapMode = DataGridViewTriState.False;
        ruleColumn.DefaultCellStyle = ruleCellStyle;
        ruleColumn.FillWeight = 158f;
        ruleColumn.Frozen = true;
        ruleColumn.HeaderText = "Rule (applies in order show)";
        ruleColumn.Name = "clRule";
        ruleColumn.ReadOnly = true;
        ruleColumn.Resizable = DataGridViewTriState.False;
        ruleColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
        ruleColumn.Width = 158;
        formatCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
        formatCellStyle.WrapMode = DataGridViewTriState.False;
        formatColumn.DefaultCellStyle = formatCellStyle;
        formatColumn.FillWeight = 134f;
        formatColumn.Frozen = true;
        formatColumn.HeaderText = "Format";
        formatColumn.Name = "clFormat";
        formatColumn.ReadOnly = true;
        formatColumn.Resizable = DataGridViewTriState.False;
        formatColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
        formatColumn.Width = 134;
        appliesToCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
        appliesToCellStyle.WrapMode = DataGridViewTriState.False;
        appliesToColumn.DefaultCellStyle = appliesToCellStyle;
        appliesToColumn.FillWeight = 220f;
        appliesToColumn.Frozen = true;
        appliesToColumn.HeaderText = "Applies to";
        appliesToColumn.Name = "clAppliesTo";
        appliesToColumn.ReadOnly = true;
        appliesToColumn.Resizable = DataGridViewTriState.False;
        appliesToColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
        appliesToColumn.Width = 220;
        stopIfTrueCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
        stopIfTrueCellStyle.WrapMode = DataGridViewTriState.False;
        stopIfTrueColumn.DefaultCellStyle = stopIfTrueCellStyle;
        stopIfTrueColumn.FillWeight = 79f;
        stopIfTrueColumn.Frozen = true;
        stopIfTrueColumn.HeaderText = "Stop If True";
        stopIfTrueColumn.Name = "clStopIfTrue";
        stopIfTrueColumn.ReadOnly = true;
        stopIfTrueColumn.Resizable = DataGridViewTriState.False;
        stopIfTrueColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
        stopIfTrueColumn.Width = 79;
        AutoScaleMode = AutoScaleMode.Inherit;
        AutoSize = false;
        BorderStyle = BorderStyle.FixedSingle;
        Controls.Add(headerGrid);
        Controls.Add(scrollPanel);
        Margin = new Padding(0);
        Name = "CFManagerPanel";
        Size = new Size(600, 173);
        ((System.ComponentModel.ISupportInitialize)(headerGrid)).EndInit();
        ResumeLayout(false);
    }
}
