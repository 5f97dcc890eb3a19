/*
 * Shows the conditional formatting rules of the manager dialog's selected sheet as a stack of
 * RuleItemControl rows beneath a read-only DataGridView whose column widths each row copies.
 * RebuildItems creates the rows from the dialog's CurrentRules. The selection, delete, move and
 * range methods then change those rows and the shared rule state objects in place.
 * activeBorderIndex marks the one highlighted row, while each row's isSelected flag marks rows
 * checked for deletion or focus; SelectedIndex and SetSelectedIndex keep the two in step and ask
 * the dialog to refresh its buttons. Rows sit at y = index × (height + 1) inside plCFList, which
 * panel1 scrolls once more than five rows exist.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Collections.Generic;
using System.Windows.Forms;
using GrapeCity.CalcEngine;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using Model = FarPoint.Win.Spread.Model;



/// <summary>
/// A user control listing rule rows; most members do nothing until the control sits on a
/// ConditionalFormattingManagerForm, which is found lazily through ManagerDialog.
/// </summary>
internal class ConditionalFormatPanel : UserControl
{
    // FIELDS

    private int activeBorderIndex;
    /// <summary>
    /// Cache for the ManagerDialog property; stays null until FindForm returns a manager form.
    /// </summary>
    private ConditionalFormattingManagerForm managerDialog;

    /// <summary>
    /// Unscaled row height in pixels, used whenever no row exists to measure; callers multiply it
    /// by scaledScale where they need device pixels.
    /// </summary>
    private const int PANEL_CF_RULE_HEIGHT = 30;

    private System.ComponentModel.IContainer components;
    private Panel panel1;
    private Panel plCFList;
    private DataGridView dataGridView1;
    private DataGridViewTextBoxColumn clRule;
    private DataGridViewTextBoxColumn clFormat;
    private DataGridViewTextBoxColumn clAppliesTo;
    private DataGridViewTextBoxColumn clStopIfTrue;

    /// <summary>
    /// Normal panel colour, also applied to the whole control in the constructor.
    /// </summary>
    private Color buttonBackColor = Color.FromArgb(240, 240, 240);
    /// <summary>
    /// Colour given to the selected row instead of the highlight while the dialog's active control
    /// is a ModelessTextBox.
    /// </summary>
    private Color buttonFocusBackColor = Color.FromArgb(224, 223, 227);

    /// <summary>
    /// Last width factor passed to ScaleControl; 1 until the control is scaled, then used to size
    /// fallback row heights and scroll steps.
    /// </summary>
    private float scaledScale = 1f;

    // CONSTRUCTORS

    public ConditionalFormatPanel()
    {
        InitializeComponent();

        this.BackColor = this.buttonBackColor;

        // No rows exist yet, so this setter only changes state once rows are present; it is kept
        // so the first row is chosen when possible.
        SelectedIndex = 0;
        LocalizeComponent();
    }

    // PRIVATE METHODS

    private string GetFullFormula(IConditionalFormattingRule rule)
    {
        // Only rules that expose a name yield text; RebuildItems skips any rule for which this
        // returns an empty string.
        INamedItem n = rule as INamedItem;
        if (n == null)
        {
            return string.Empty;
        }
        return n.ItemName;
    }

    /// <summary>
    /// Turns a cell range into reference text in the sheet's reference style, widening full rows or
    /// full columns to -1 bounds. For example, a range at row 2 with 3 rows spanning every column
    /// becomes RangeReference(2, -1, 4, -1), and a range at column 1 with 2 columns spanning every
    /// row becomes RangeReference(-1, 1, -1, 2).
    /// </summary>
    private string GetString(Model.CellRange range, SheetView sheetView)
    {
        int row = range.Row;
        int column = range.Column;
        int row2;
        int column2;
        if (column == 0 && range.ColumnCount == sheetView.ColumnCount)
        {
            column = (column2 = -1);
            // A whole-sheet range arrives with row -1; it is expanded to rows 0 through RowCount-1
            // so the reference has concrete row bounds.
            if (row == -1)
            {
                row = 0;
                row2 = sheetView.RowCount - 1;
            }
            else
            {
                row2 = row + range.RowCount - 1;
            }
        }
        else
        {
            column2 = column + range.ColumnCount - 1;
            if (row == 0 && range.RowCount == sheetView.RowCount)
            {
                row = (row2 = -1);
            }
            else
            {
                row2 = row + range.RowCount - 1;
            }
        }
        bool flag = sheetView.ReferenceStyle == ReferenceStyle.A1;
        // Only a range whose start and end match on both axes with non-negative bounds is written
        // as a single cell; everything else, including whole rows or columns, goes through
        // RangeReference.
        if (column >= 0 && column == column2 && row >= 0 && row == row2)
        {
            CellReference cr = new CellReference(row, column);
            if (!flag)
            {
                return FormulaEngine.UnparseR1C1Reference(cr);
            }
            return FormulaEngine.UnparseA1Reference(cr);
        }
        else
        {
            RangeReference rr = new RangeReference(row, column, row2, column2);
            if (!flag)
            {
                return FormulaEngine.UnparseR1C1Reference(rr);
            }
            return FormulaEngine.UnparseA1Reference(rr);
        }
    }

    private void LocalizeComponent()
    {
        System.Resources.ResourceManager resources;

        resources = SpreadResources.Instance;

        // Overwrites the English header texts set in InitializeComponent with the resource
        // strings.
        clRule.HeaderText = resources.GetString("clRule.HeaderText");
        clStopIfTrue.HeaderText = resources.GetString("clStopIfTrue.HeaderText");
        clFormat.HeaderText = resources.GetString("clFormat.HeaderText");
        clAppliesTo.HeaderText = resources.GetString("clAppliesTo.HeaderText");
    }

    /// <summary>
    /// Height needed to show the grid plus five rows without scrolling. With a grid of 18, rows of
    /// 30 and scale 1, the result is 18 + 31 × 5 + 2 = 175.
    /// </summary>
    internal int CalculateRequiredHeight()
    {
        bool doRemove = false;
        // With no rows, a temporary RuleItemControl is added purely to measure its height and is
        // cleared again straight after.
        if (this.plCFList.Controls.Count == 0)
        {
            this.plCFList.Controls.Add(new RuleItemControl());
            doRemove = true;
        }

        int cfruleHeight = (this.plCFList.Controls[0]).Height;
        if (doRemove)
        {
            this.plCFList.Controls.Clear();
        }

        return dataGridView1.Height + (cfruleHeight + 1) * 5 + (int)Math.Round(2 * this.scaledScale);
    }

    protected override void OnSizeChanged(EventArgs e)
    {
        base.OnSizeChanged(e);
        // Column widths are split 26, 18, 32 and 24 percent with integer division, so a 583-pixel
        // grid gives 151, 104, 186 and 139, totalling 580. Each row then takes the grid width less
        // 2 and lays its own columns out to match.
        if(this.Parent != null)
        {
            dataGridView1.Columns[0].Width = (26 * (dataGridView1.Width)/100);
            dataGridView1.Columns[1].Width = (18 * (dataGridView1.Width)/100);
            dataGridView1.Columns[2].Width = (32 * (dataGridView1.Width)/100);
            dataGridView1.Columns[3].Width = (24 * (dataGridView1.Width)/100);
            foreach(Control ctrl in this.plCFList.Controls)
            {
                RuleItemControl rule = (RuleItemControl)ctrl;
                rule.Width = dataGridView1.Width - 2;
                rule.LayoutColumns(this.dataGridView1, this.scaledScale);
            }
        }
    }

    /// <summary>
    /// Keeps rule priorities unique while RebuildItems walks the rules. If the priority is already
    /// taken, counting starts from the last recorded value (or the rule's own priority when that is
    /// not positive) and rises until free; with recorded {1, 2} and a clash on 2, the rule, its
    /// original and OriginalPriority all become 3. The rule's RulePriority, read after any update,
    /// is then recorded.
    /// </summary>
    private void SortPriority(List<int> list, ConditionalRuleState data)
    {
        // If it already contains, update it to the next value.
        if (list.Contains(data.RulePriority))
        {
            int lastValue = list.Count > 0 ? list[list.Count - 1] : -1;
            int nextValue = lastValue > 0 ? (lastValue) : (data.Rule.Priority);
            int previousValue = data.Rule.Priority;
            while (list.Contains(nextValue))
            {
                nextValue++;
            }

            if (previousValue != nextValue)
            {
                data.Rule.Priority = nextValue;
                data.OriginalRule.Priority = nextValue;
                data.OriginalPriority = nextValue;
            }
        }

        list.Add(data.RulePriority);
    }

    /// <summary>
    /// The first Tab moves focus onto the selected row and highlights it. A Tab while focus is
    /// already inside that row leaves the panel for the dialog's next enabled control in the given
    /// direction.
    /// </summary>
    protected override bool ProcessTabKey(bool forward)
    {
        if (SelectedItem != null &&
            !SelectedItem.Focused &&
            !SelectedItem.ContainsFocus)
        {
            SelectedItem.Focus();
            SelectedItem.BackColor = SystemColors.Highlight;

            return true;
        }
        else if (SelectedItem != null &&
                SelectedItem.ContainsFocus)
        {
            RuleItemControl pane = (RuleItemControl)SelectedItem;
            pane.Select(true, true);

            Control control = this;

            do
            {
                control = ManagerDialog.GetNextControl(control, forward);
            } while (!control.Enabled); // loop until we find an enabled control

            control.Focus();

            return true;
        }

        return base.ProcessTabKey(forward);
    }

    /// <summary>
    /// Rebuilds the row's "applies to" text from its OriginalRanges. Entries are joined with the
    /// first character of the current culture's list separator, and each is prefixed with the bare
    /// sheet name and "!" only when the selected sheet differs from the start sheet.
    /// </summary>
    internal void UpdateRuleRangeText(RuleItemControl rule)
    {
        if (ManagerDialog == null)
        {
            return;
        }

        string activeSheetName = ManagerDialog.SelectedSheet.SheetName != ManagerDialog.StartSheet.SheetName ? (ManagerDialog.SelectedSheet.SheetName) : (string.Empty);
        string sheetName2 = string.Empty;

        foreach (Model.CellRange cellRange in rule.Rule.OriginalRanges)
        {
            {
                sheetName2 = (!string.IsNullOrEmpty(sheetName2) ? (sheetName2) + (CultureInfo.CurrentCulture.TextInfo.ListSeparator[0].ToString()) + ((!string.IsNullOrEmpty(activeSheetName)) ? (activeSheetName) + ("!") : (string.Empty)) + (GetString(cellRange, ManagerDialog.SelectedSheet)) : ((!string.IsNullOrEmpty(activeSheetName)) ? (activeSheetName) + ("!") : (string.Empty)) + (GetString(cellRange, ManagerDialog.SelectedSheet)));
            }
        }
        rule.AppliedRange = sheetName2;
    }

    /// <summary>
    /// Discards all rows and recreates them from the dialog's CurrentRules; every row shares one
    /// new RalraNo built with the selected sheet's legacy behaviours, or all of them when that
    /// sheet has none.
    /// </summary>
    internal void RebuildItems()
    {
        if (ManagerDialog == null)
        {
            return;
        }

        RalraNo spread = ManagerDialog.SelectedSheet.RalraNo;
        LegacyBehaviors legacyBehaviors = (LegacyBehaviors)((spread != null) ? spread.LegacyBehaviors : LegacyBehaviors.All);
        RalraNo ralraNo = new RalraNo(legacyBehaviors);
        ralraNo.AddNewSheetView(-1, null, -1, -1, true, false);

        // Rows are disposed from the end; disposing a control removes it from plCFList.Controls,
        // so counting down keeps the remaining indices valid.
        for (int i = plCFList.Controls.Count - 1; i >= 0; i--)
        {
            plCFList.Controls[i].Dispose();
        }

        // Unlike UpdateRuleRangeText, this prefix wraps the sheet name in single quotes.
        string activeSheetName = ManagerDialog.SelectedSheet.SheetName != ManagerDialog.StartSheet.SheetName ? "'" + ManagerDialog.SelectedSheet.SheetName + "'" : string.Empty;
        List<ConditionalRuleState> managerDataList = ManagerDialog.CurrentRules;
        string formula = string.Empty;
        List<RuleItemControl> list = new List<RuleItemControl>();
        List<int> list2 = new List<int>();
        for (int j = 0; j < managerDataList.Count; j++)
        {
            ConditionalRuleState ruleData = managerDataList[j];

            // Rules with ChangeKind Orientation2.Right are left out of the list and of priority
            // checking; DeleteMarkedItems gives this kind to deleted rules that must be kept in
            // CurrentRules.
            if (ruleData.ChangeKind == Orientation2.Right)
            {
                continue;
            }

            formula = GetFullFormula(ruleData.Rule);
            SortPriority(list2, ruleData);
            if (formula != string.Empty)
            {
                string sheetName2 = string.Empty;

                foreach (Model.CellRange cellRange in ruleData.OriginalRanges)
                {
                    {
                        sheetName2 = (!string.IsNullOrEmpty(sheetName2) ? (sheetName2) + (CultureInfo.CurrentCulture.TextInfo.ListSeparator[0].ToString()) + ((!string.IsNullOrEmpty(activeSheetName)) ? (activeSheetName) + ("!") : (string.Empty)) + (GetString(cellRange, ManagerDialog.SelectedSheet)) : ((!string.IsNullOrEmpty(activeSheetName)) ? (activeSheetName) + ("!") : (string.Empty)) + (GetString(cellRange, ManagerDialog.SelectedSheet)));
                    }
                }
                RuleItemControl cfRule = new RuleItemControl(this, sheetName2, ralraNo);

                cfRule.Rule = ruleData;
                cfRule.Width = dataGridView1.Width;
                cfRule.LayoutColumns(this.dataGridView1, this.scaledScale);
                list.Add(cfRule);
            }
        }
        (list as List<RuleItemControl>).Sort();
        (managerDataList as List<ConditionalRuleState>).Sort();
        SuspendLayout();
        for (int k = 0; k < list.Count; k++)
        {
            RuleItemControl cfRule2 = list[k];
            // Controls.Count equals k here, so each row lands at y = k × (height + 1), leaving a
            // 1-pixel gap: with 30-pixel rows the tops are 0, 31, 62.
            cfRule2.Location = new Point(1, this.plCFList.Controls.Count * list[k].Height + k);
            this.plCFList.Controls.Add(cfRule2);
            cfRule2.isSelected = false;
        }

        this.plCFList.Height = ((list.Count > 0) ? list[0].Height : PANEL_CF_RULE_HEIGHT) * this.plCFList.Controls.Count + this.plCFList.Controls.Count;

        SelectedIndex = 0;
        Panel_ResizeHandle();
        UpdateListState();

        ResumeLayout(true);
        // Pumps pending messages so the rebuilt rows are painted before the caller continues.
        Application.DoEvents();
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {

        // Delete is handled only when the selected row has focus or is highlighted; the key is
        // consumed even if no dialog is found.
        if (keyData == (Keys.Delete))
        {
            if ((SelectedItem != null && SelectedItem.Focused) ||
                (SelectedIndex > -1 &&
                 plCFList.Controls[SelectedIndex].BackColor == SystemColors.Highlight))
            {
                //deletes this currently selected CF
                if (this.ManagerDialog != null)
                {
                    this.ManagerDialog.ResetRules();
                }

                return true;
            }
        }

        return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>
    /// Records the horizontal factor each time the framework scales the control; the value is
    /// overwritten, not accumulated.
    /// </summary>
    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
        this.scaledScale = factor.Width;
        base.ScaleControl(factor, specified);
    }

    /// <summary>
    /// Resizes plCFList to fit every row plus 1-pixel gaps and decides whether panel1 scrolls: at
    /// five rows or fewer scrolling is switched off, above five it is switched on. It then repaints
    /// the selection and refreshes the dialog's buttons.
    /// </summary>
    private void Panel_ResizeHandle()
    {
        //FD26020 Resizing the CFManager Dialog
        if (ManagerDialog == null)
        {
            return;
        }

        int cfSelectedHeight = plCFList.Controls.Count > 0 ?
            this.plCFList.Controls[0].Height : (int)Math.Ceiling(scaledScale * PANEL_CF_RULE_HEIGHT);

        this.plCFList.BackColor = SystemColors.Control;
        this.plCFList.Height = this.plCFList.Controls.Count * cfSelectedHeight + this.plCFList.Controls.Count;

        int listCount = this.plCFList.Controls.Count;
        if (listCount <= 5)
        {
            this.panel1.AutoScroll = false;
            this.panel1.VerticalScroll.Enabled = false;
            // NPBUGS-150592 - Removing the vertical scroll still 
            // leaves visual residue of the scrollbar on the edge of the rule panel. 
            this.panel1.VerticalScroll.Visible = true;
        }
        else if(!this.panel1.AutoScroll)
        {
            // Runs only on the first change from five or fewer rows to more, setting the page step
            // to five rows plus gaps and the line step to one row.
            this.panel1.HorizontalScroll.Maximum = 0;
            this.panel1.AutoScroll = true;
            this.panel1.HorizontalScroll.Enabled = false;
            this.panel1.HorizontalScroll.Visible = false;
            this.panel1.AutoScrollMinSize = new Size(0, cfSelectedHeight);
            this.panel1.VerticalScroll.LargeChange = cfSelectedHeight * 5 + 4;
            this.panel1.VerticalScroll.SmallChange = cfSelectedHeight;
        }

        if (listCount > 5)
        {
            this.panel1.HorizontalScroll.Maximum = 0;
                
            // FP-17357
            this.panel1.AutoScroll = false;

            this.panel1.VerticalScroll.Enabled = true;
            this.panel1.HorizontalScroll.Enabled = false;
            this.panel1.HorizontalScroll.Visible = false;
            this.panel1.AutoScroll = true;
        }

        this.panel1.BackColor = Color.White;

        // While the dialog's active control is a ModelessTextBox, the selected row takes the
        // softer focus colour instead of the highlight.
        if (SelectedItem != null)
        {
            if ((ManagerDialog.ActiveControl) is ModelessTextBox)
            {
                SelectedItem.BackColor = buttonFocusBackColor;
            }
            else
            {
                SelectedItem.BackColor = SystemColors.Highlight;
            }
        }

        ManagerDialog.UpdateButtonStates();
    }

    // INTERNAL METHODS

    internal void ApplyRangeSelection(FormulaReference[] rango)
    {
        // Replaces the selected rule's ranges with every cell range that the given references
        // resolve to on the dialog's spread control. References resolving to null or no ranges add
        // nothing, and an empty array changes nothing and leaves CloseMode untouched.
        RuleItemControl cf = SelectedItem as RuleItemControl;

        if (ManagerDialog == null ||
            cf == null ||
            rango == null)
        {
            return;
        }

        int len = rango.Length;
        if (len > 0)
        {
            RalraNo spread = ManagerDialog.SpreadControl;
            cf.Rule.OriginalRanges.Clear();

            List<Model.CellRange> ranges = new List<Model.CellRange>();
            for (int i = 0; i < len; i++)
            {
                FormulaReference descriptor = rango[i];
                Model.CellRange[] cRanges = descriptor.GetCellRanges(spread);

                if (cRanges != null && cRanges.Length != 0)
                {
                    foreach (Model.CellRange r in cRanges)
                    {
                        ranges.Add(r);
                    }
                }
            }

            cf.Rule.OriginalRanges = ranges;
            // Only rules with ChangeKind Orientation2.Auto pass the new ranges on to their owner
            // at once.
            if (cf.Rule.ChangeKind == Orientation2.Auto)
            {
                cf.Rule.Owner.SetRanges(ranges, false);
            }

            // The row text is rebuilt here only when the single resulting range has every bound at
            // -1.
            if (ranges.Count == 1 &&
                ranges[0].Row == -1 && ranges[0].RowCount == -1 &&
                ranges[0].Column == -1 &&
                ranges[0].ColumnCount == -1)
            {
                UpdateRuleRangeText(cf);
            }

            ManagerDialog.CloseMode = true;
        }
    }

    /// <summary>
    /// Does nothing unless panel1 is scrolling vertically. Without moveScrollBar it scrolls back to
    /// the selected row when that row's top is above the view, using index × ceil(scale × 31): at
    /// scale 1.25 and index 4 that gives 4 × 39 = 156. With moveScrollBar it steps one row toward
    /// the dialog's pendingRuleIndex row and then scrolls that row into view.
    /// </summary>
    internal void ScrollSelectedIntoView(bool moveScrollBar = false, bool up = false)
    {
        if (this.panel1.VerticalScroll.Enabled)
        {
            if (!moveScrollBar)
            {
                if ((this.panel1.VerticalScroll.Value) > (this.plCFList.Controls[SelectedIndex].Location.Y))
                {
                    this.panel1.VerticalScroll.Value = (SelectedIndex) * ((int)Math.Ceiling(this.scaledScale * (PANEL_CF_RULE_HEIGHT + 1)));
                }
            }

            if (moveScrollBar)
            {
                if (up)
                {
                    // Scrolling up moves back one row only if the result stays positive and the
                    // pending row's top is above the view; otherwise it jumps to the top.
                    if ((this.panel1.VerticalScroll.Value - (int)Math.Ceiling(this.scaledScale * PANEL_CF_RULE_HEIGHT)) > 0 &&
                        (this.plCFList.Controls[ManagerDialog.pendingRuleIndex]).Bounds.Top <
                        this.panel1.VerticalScroll.Value)
                    {
                        this.panel1.VerticalScroll.Value -= (int)Math.Ceiling(this.scaledScale * PANEL_CF_RULE_HEIGHT);
                    }
                    else
                    {
                        this.panel1.VerticalScroll.Value = 0;
                    }
                }
                else
                {
                    // Scrolling down moves forward one row only while the pending row's bottom
                    // lies beyond panel1's height.
                    if ((this.plCFList.Controls[ManagerDialog.pendingRuleIndex]).Bounds.Bottom >
                        this.panel1.Bounds.Height)
                    {
                        this.panel1.VerticalScroll.Value += (int)Math.Ceiling(this.scaledScale * PANEL_CF_RULE_HEIGHT);
                    }
                }

                this.panel1.ScrollControlIntoView(this.plCFList.Controls[ManagerDialog.pendingRuleIndex]);
            }

            SelectedItem.Focus();
        }
    }

    internal int ItemCount
    {
        get
        {
            return plCFList.Controls.Count;
        }
    }

    /// <summary>
    /// LockList and LockList_None send the same message to panel1 with third arguments 0 and 1, and
    /// the second also refreshes panel1; DeleteMarkedItems keeps them paired around its work.
    /// </summary>
    private void LockList()
    {
        TextBoxNativeHelpers.SendMessage(this.panel1.Handle, 11, 0, 0);
    }

    private void LockList_None()
    {
        TextBoxNativeHelpers.SendMessage(this.panel1.Handle, 11, 1, 0);
        panel1.Refresh();
    }

    /// <summary>
    /// Removes every checked row and updates the rule lists, then lays out the remaining rows
    /// again, moves the selection and scrolls to it.
    /// </summary>
    internal void DeleteMarkedItems()
    {
        if (ManagerDialog == null)
        {
            return;
        }

        // Every early return after this point restores redraw on panel1 first.
        LockList();
        int selectedIndex = SelectedIndex;
        int index;
        bool flag = false;
        List<int> list = new List<int>();
        int count;
        for (int i = 0; i < ItemCount; i++)
        {
            RuleItemControl cfRule = (RuleItemControl)plCFList.Controls[i];
            if (cfRule.isSelected)
            {
                flag = true;

                // Delete happening because of the UI.
                if (cfRule.Rule.ChangeKind == Orientation2.Left)
                {
                    index = ManagerDialog.CurrentRules.IndexOf(cfRule.Rule);
                    ManagerDialog.CurrentRules[index].ChangeKind = Orientation2.Right;
                }
                else if (cfRule.Rule.ChangeKind == Orientation2.Auto)
                {
                    ManagerDialog.CurrentRules.Remove(cfRule.Rule);
                    ManagerDialog.GetRulesForSheet(ManagerDialog.StartSheet.SheetName).Remove(cfRule.Rule);
                }
                // Indices are added in ascending order, which the BinarySearch below depends on.
                list.Add(i);
            }
        }

        if (!flag)
        {
            LockList_None();
            return;
        }

        index = list.BinarySearch(selectedIndex);
        if (index < 0)
        {
            index = ~index;
        }

        if (index >= list.Count)
        {
            index = list.Count;
        }

        // The selection moves to the first surviving row after the deleted block. For example,
        // with rows 1 and 2 deleted and row 2 selected, index is 1 and list[1]-1 gives 1, the row
        // that was 3. If the selection was past every deleted row, index equals list.Count and
        // the selection shifts up by the number of deleted rows.
        selectedIndex = index < list.Count ? list[index] - index : selectedIndex - index;
        // Rows are removed from the highest index down so the stored indices stay valid.
        for (int j = list.Count - 1; j >= 0; j--)
        {
            plCFList.Controls.RemoveAt(list[j]);
        }

        count = plCFList.Controls.Count;
        for (int i = 0; i < count; i++)
        {
            // The remaining rows are packed again at y = i × (height + 1).
            this.plCFList.Controls[i].Location =
                  new Point(1, i * (this.plCFList.Controls[i].Height) + i);
        }

        if (selectedIndex >= count)
        {
            selectedIndex = count - 1;
        }

        Panel_ResizeHandle();
        SelectedIndex = selectedIndex;

        if (SelectedItem != null && this.panel1.VerticalScroll.Enabled)
        {
            // For selections past the fourth row the view scrolls to index × row height, but never
            // below 30; nearer the top it returns to the top.
            if (selectedIndex > 3)
            {
                SelectedItem.BackColor = SystemColors.Highlight;
                SelectedItem.Focus();
                //FP-12767
                int selectHeight = plCFList.Controls.Count > 0 ? plCFList.Controls[0].Height : (int)Math.Ceiling(scaledScale * PANEL_CF_RULE_HEIGHT);

                count = (SelectedIndex) * selectHeight;
                this.panel1.VerticalScroll.Value = (count < PANEL_CF_RULE_HEIGHT) ? PANEL_CF_RULE_HEIGHT : count;
            }
            else
            {
                this.panel1.VerticalScroll.Value = 0;

                SelectedItem.BackColor = SystemColors.Highlight;
                SelectedItem.Focus();
            }
        }
        ManagerDialog.CloseMode = true;
        LockList_None();
        UpdateListState();
    }

    /// <summary>
    /// With no rows the whole panel, list and grid are disabled; any row enables them again.
    /// </summary>
    private void UpdateListState()
    {
        if (plCFList.Controls.Count < 1)
        {
            Enabled = false;
            plCFList.Enabled = false;
            dataGridView1.Enabled = false;
        }
        else
        {
            Enabled = true;
            plCFList.Enabled = true;
            dataGridView1.Enabled = true;
        }
    }

    /// <summary>
    /// Returns null when activeBorderIndex is outside the current rows, for example after rows were
    /// removed. The setter goes through SetSelectedIndex with broadcasting, so a control that is
    /// not a row gives index -1 and is ignored.
    /// </summary>
    internal Control SelectedItem
    {
        get
        {
            if (activeBorderIndex <= -1 || activeBorderIndex >= plCFList.Controls.Count)
            {
                return null;
            }

            return plCFList.Controls[activeBorderIndex];
        }
        set
        {
            int index = plCFList.Controls.IndexOf(value);
            SetSelectedIndex(true, index);
        }
    }

    internal void SelectItem(bool doBroadcast, RuleItemControl rule)
    {
        int index = plCFList.Controls.IndexOf(rule);
        SetSelectedIndex(doBroadcast, index);

        if (SelectedItem != null)
        {
            SelectedItem.BackColor = SystemColors.Highlight;
        }
    }

    /// <summary>
    /// Focuses only the first checked row, scanning from the top.
    /// </summary>
    internal void FocusCheckedItem()
    {
        for (int i = 0; i < plCFList.Controls.Count; i++)
        {
            RuleItemControl crp = (RuleItemControl)this.plCFList.Controls[i];
            if (crp.isSelected)
            {
                crp.Focus();
                crp.Select(true, false);

                return;
            }
        }
    }

    internal void RefreshDialog()
    {
        if (ManagerDialog != null)
        {
            ManagerDialog.UpdateButtonStates();
        }
    }

    /// <summary>
    /// Acts when the index changes, or always when doBroadcast is true, but only for an index
    /// within the rows. Broadcasting deselects every other row; without it the earlier row keeps
    /// its state. The dialog's pendingRuleIndex is reset to -1 after every accepted change.
    /// </summary>
    internal void SetSelectedIndex(bool doBroadcast, int index)
    {
        if ((activeBorderIndex != index || doBroadcast) && index > -1 && index < plCFList.Controls.Count)
        {
            if (doBroadcast)
            {
                for (int i = 0; i < plCFList.Controls.Count; i++)
                {
                    if (i != index)
                    {
                        ((RuleItemControl)plCFList.Controls[i]).Deselect();
                    }
                }
            }
            activeBorderIndex = index;
            if (SelectedItem != null)
            {
                SelectedItem.BackColor = SystemColors.Highlight;
            }

            if (ManagerDialog != null)
            {
                ManagerDialog.UpdateButtonStates();
                ManagerDialog.pendingRuleIndex = -1;
            }
        }
    }

    /// <summary>
    /// Stops as soon as a second checked row is found.
    /// </summary>
    internal bool HasMultipleCheckedItems()
    {
        int checkedCount = 0;
        for (int i = 0; i < plCFList.Controls.Count; i++)
        {
            if (((RuleItemControl)plCFList.Controls[i]).isSelected)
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

    internal int IndexOfItem(Control control)
    {
        return plCFList.Controls.IndexOf(control);
    }

    /// <summary>
    /// The index must lie between 0 and ItemCount - 1.
    /// </summary>
    internal Control GetItemAt(int index)
    {
        return plCFList.Controls[index];
    }

    /// <summary>
    /// Reads -1 when there is no valid selection. Setting deselects only the previously active row.
    /// An out-of-range or unchanged value leaves activeBorderIndex as it is, yet the current row is
    /// still marked isSelected.
    /// </summary>
    internal int SelectedIndex
    {
        get
        {
            return plCFList.Controls.IndexOf(SelectedItem);
        }
        set
        {
            if (activeBorderIndex != value)
            {
                if (value > -1 && value < plCFList.Controls.Count)
                {
                    if (activeBorderIndex > -1 && activeBorderIndex < plCFList.Controls.Count)
                    {
                        ((RuleItemControl)this.plCFList.Controls[activeBorderIndex]).Deselect();
                    }
                    activeBorderIndex = value;
                    if (SelectedItem != null)
                    {
                        SelectedItem.BackColor = SystemColors.Highlight;
                    }

                    if (ManagerDialog != null)
                    {
                        ManagerDialog.UpdateButtonStates();
                        // FP-16208 Have to also reset pendingRuleIndex
                        ManagerDialog.pendingRuleIndex = -1;
                    }
                }
            }

            // FD25356 When deleting a CF rule between 2 rules, changing the previous rules enabled state of definite bits.
            if (SelectedItem != null)
            {
                ((RuleItemControl)SelectedItem).isSelected = true;
            }
        }
    }

    /// <summary>
    /// Looks up the hosting form on each access until it turns out to be a
    /// ConditionalFormattingManagerForm, then keeps that reference.
    /// </summary>
    private ConditionalFormattingManagerForm ManagerDialog
    {
        get
        {
            // FP-13117
            this.managerDialog = (this.managerDialog == null) ? (this.FindForm() as ConditionalFormattingManagerForm) : (this.managerDialog);
            return this.managerDialog;
        }
    }

    /// <summary>
    /// Swaps the selected row with its neighbour by exchanging the rule state and range text
    /// between the two row controls, which stay in place. Priorities stay with positions: moving
    /// row 3 (priority 4) up past row 2 (priority 3) gives the moved rule priority 3 and the other
    /// rule priority 4. Returns false at either end of the list or with no dialog.
    /// </summary>
    internal bool MoveSelectedItem(bool up)
    {
        if (ManagerDialog == null)
        {
            return false;
        }

        int selectedIndex = SelectedIndex;
        if ((up && (selectedIndex - 1 < 0)) ||
            (!up && ((selectedIndex + 1) >= (plCFList.Controls.Count))))
        {
            return false;
        }

        List<ConditionalRuleState> dataList = ManagerDialog.GetRulesForSheet(ManagerDialog.SelectedSheet.SheetName);
        ConditionalRuleState cfdata = ((RuleItemControl)this.plCFList.Controls[selectedIndex]).Rule;
        string formula = ((RuleItemControl)this.plCFList.Controls[selectedIndex]).AppliedRange;
        int newSelectedIndex = selectedIndex;
        int dataIndex = selectedIndex;
        if (up)
        {
            newSelectedIndex = (selectedIndex) - 1;
            selectedIndex--;
        }
        else
        {
            newSelectedIndex = (selectedIndex) + 1;
            selectedIndex++;
        }

        if (dataIndex != newSelectedIndex &&
            dataIndex > -1 &&
            newSelectedIndex > -1 &&
            (plCFList.Controls[newSelectedIndex]) != null &&
            (plCFList.Controls[dataIndex]) != null)
        {
            int tempOrderIndex = ((RuleItemControl)plCFList.Controls[newSelectedIndex]).Rule.RulePriority;
            ((RuleItemControl)plCFList.Controls[dataIndex]).Rule = ((RuleItemControl)plCFList.Controls[newSelectedIndex]).Rule;
            ((RuleItemControl)plCFList.Controls[dataIndex]).AppliedRange = ((RuleItemControl)plCFList.Controls[newSelectedIndex]).AppliedRange;
            ((RuleItemControl)plCFList.Controls[dataIndex]).Rule.RulePriority = cfdata.RulePriority;
            ((RuleItemControl)plCFList.Controls[newSelectedIndex]).Rule = cfdata;
            ((RuleItemControl)plCFList.Controls[newSelectedIndex]).Rule.RulePriority = tempOrderIndex;
            ((RuleItemControl)plCFList.Controls[newSelectedIndex]).AppliedRange = formula;
        }

        SelectedIndex = selectedIndex;
        if (this.panel1.VerticalScroll.Enabled)
        {
            if ((this.panel1.VerticalScroll.Value) > (this.plCFList.Controls[SelectedIndex].Location.Y))
            {
                // This scroll step includes the 1-pixel gap, unlike the step used in
                // ScrollSelectedIntoView.
                int selectedHeight = plCFList.Controls.Count > 0 ? plCFList.Controls[0].Height + 1 : (int)Math.Ceiling(scaledScale * PANEL_CF_RULE_HEIGHT);

                this.panel1.VerticalScroll.Value = (SelectedIndex) * selectedHeight;
            }
            SelectedItem.Focus();
        }


        return true;
    }

    // PROTECTED METHODS

    protected override void Dispose(bool disposing)
    {
        // The Font created in InitializeComponent is disposed together with the component
        // container, before the base class releases the child controls.
        if (disposing && (components != null))
        {
            this.Font.Dispose();

            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the layout: panel1 fills the control and holds plCFList at y = 22 so the rows start
    /// below the grid's column headers. The four fixed, unsortable columns start at 158, 134, 220
    /// and 79 pixels until OnSizeChanged sets them as percentages.
    /// </summary>
    private void InitializeComponent()
    {
        this.Font = new System.Drawing.Font("Meiryo UI", 9F);
        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
        this.plCFList = new System.Windows.Forms.Panel();
        this.panel1 = new System.Windows.Forms.Panel();
        this.dataGridView1 = new System.Windows.Forms.DataGridView();
        this.clRule = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.clFormat = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.clAppliesTo = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.clStopIfTrue = new System.Windows.Forms.DataGridViewTextBoxColumn();
        ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
        this.SuspendLayout();
        // 
        // plCFList
        // 
        this.plCFList.Location = new System.Drawing.Point(0, 22);
        this.plCFList.Margin = new System.Windows.Forms.Padding(0);
        this.plCFList.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
        this.plCFList.Name = "plCFList";
        this.plCFList.Size = new System.Drawing.Size(598, 185);
        this.plCFList.TabIndex = 5;
        // 
        // panel1
        // 
        this.panel1.Location = new System.Drawing.Point(0, 0);
        this.panel1.Margin = new System.Windows.Forms.Padding(0);
        this.panel1.Dock = DockStyle.Fill;
        this.panel1.Name = "plCFList";
        this.panel1.Size = new System.Drawing.Size(600, 178);
        this.panel1.TabIndex = 5;
        this.panel1.AutoScroll = true;
        // NPBUGS-150592 Removed scrolling and scroll bar on very first load of dialog.
        this.panel1.HorizontalScroll.Maximum = 0;
        this.panel1.Controls.Add(this.plCFList);
        // 
        // dataGridView1
        // 
        this.dataGridView1.AllowUserToAddRows = false;
        this.dataGridView1.AllowUserToDeleteRows = false;
        this.dataGridView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
        this.dataGridView1.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
        this.dataGridView1.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
        this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
        this.clRule,
        this.clFormat,
        this.clAppliesTo,
        this.clStopIfTrue});
        this.dataGridView1.Location = new System.Drawing.Point(0, 0);
        this.dataGridView1.Margin = new System.Windows.Forms.Padding(0);
        this.dataGridView1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
        this.dataGridView1.Name = "dataGridView1";
        this.dataGridView1.ReadOnly = true;
        this.dataGridView1.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
        this.dataGridView1.RowHeadersVisible = false;
        this.dataGridView1.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
        this.dataGridView1.RowTemplate.Height = 24;
        this.dataGridView1.Size = new System.Drawing.Size(583, 18);
        this.dataGridView1.TabIndex = 6;
        this.dataGridView1.BackgroundColor = Color.White;
        // 
        // clRule
        // 
        dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
        dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
        this.clRule.DefaultCellStyle = dataGridViewCellStyle1;
        this.clRule.FillWeight = 158F;
        this.clRule.Frozen = true;
        this.clRule.HeaderText = "Rule (applies in order show)";
        this.clRule.Name = "clRule";
        this.clRule.ReadOnly = true;
        this.clRule.Resizable = System.Windows.Forms.DataGridViewTriState.False;
        this.clRule.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
        this.clRule.Width = 158;
        // 
        // clFormat
        // 
        dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
        dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
        this.clFormat.DefaultCellStyle = dataGridViewCellStyle2;
        this.clFormat.FillWeight = 134F;
        this.clFormat.Frozen = true;
        this.clFormat.HeaderText = "Format";
        this.clFormat.Name = "clFormat";
        this.clFormat.ReadOnly = true;
        this.clFormat.Resizable = System.Windows.Forms.DataGridViewTriState.False;
        this.clFormat.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
        this.clFormat.Width = 134;
        // 
        // clAppliesTo
        // 
        dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
        dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
        this.clAppliesTo.DefaultCellStyle = dataGridViewCellStyle3;
        this.clAppliesTo.FillWeight = 220F;
        this.clAppliesTo.Frozen = true;
        this.clAppliesTo.HeaderText = "Applies to";
        this.clAppliesTo.Name = "clAppliesTo";
        this.clAppliesTo.ReadOnly = true;
        this.clAppliesTo.Resizable = System.Windows.Forms.DataGridViewTriState.False;
        this.clAppliesTo.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
        this.clAppliesTo.Width = 220;
        // 
        // clStopIfTrue
        // 
        dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
        dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
        this.clStopIfTrue.DefaultCellStyle = dataGridViewCellStyle4;
        this.clStopIfTrue.FillWeight = 79F;
        this.clStopIfTrue.Frozen = true;
        this.clStopIfTrue.HeaderText = "Stop If True";
        this.clStopIfTrue.Name = "clStopIfTrue";
        this.clStopIfTrue.ReadOnly = true;
        this.clStopIfTrue.Resizable = System.Windows.Forms.DataGridViewTriState.False;
        this.clStopIfTrue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
        this.clStopIfTrue.Width = 79;
        // 
        // CFManagerPanel
        // 
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
        this.AutoSize = false;
        this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.Controls.Add(this.dataGridView1);
        this.Controls.Add(this.panel1);
        this.Margin = new System.Windows.Forms.Padding(0);
        this.Name = "CFManagerPanel";
        this.Size = new System.Drawing.Size(600, 173);
        ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
        this.ResumeLayout(false);

    }
}
