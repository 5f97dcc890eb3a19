/*
 * Shows one rule of a conditional-formatting rule list as a single row, with a name label, a
 * preview, a formula box for the cells the rule covers and a stop-if-true check box side by side.
 * Mouse-downs on each of the four children are routed to the row's own OnMouseDown, which turns
 * Shift and Ctrl into a choice in SelectRange. SelectRange and Activate call back into the
 * RuleManagerPanel held in parentPanel and into the ConditionalFormattingManagerForm reached
 * through FindForm. The Rule setter loads the row from a ConditionalFormattingState, and the check
 * box and formula box write edits back to that state or hand them to the form. Both constructors
 * build the children in InitControl first, but only the three-argument one sets parentPanel, which
 * the selection, focus and key handlers cast to RuleManagerPanel.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

/// <summary>
/// Rows compare by the priority of their rule, so sorting a list of rows puts them in priority
/// order.
/// </summary>
internal class RuleRow : Control, IComparable<RuleRow>
{
    private IContainer components = null;
    private FarPoint.Win.Spread.ModelessTextBox txtFormula;
    private CheckBox chkStopTrue;
    private Label lblRuleName;
    private ConditionalFormatPreview lblPreview;
    private ToolTip toolTip;
    private Timer tooltipTimer;
    /// <summary>
    /// 500 ms serves both as the tooltip's AutoPopDelay and as the timer interval that
    /// tooltipTimer_Tick checks before it shows anything.
    /// </summary>
    private const int tooltipAutoPopDelay = 500;
    /// <summary>
    /// 1000 ms is both the tooltip's AutomaticDelay and how long each Show call keeps the tip
    /// visible.
    /// </summary>
    private const int tooltipAutomaticDelay = 1000;
    /// <summary>
    /// Background used instead of the highlight color while focus is inside the check box or the
    /// formula box.
    /// </summary>
    private Color BorderColor = Color.FromArgb(224, 223, 227);
    private Control parentPanel;
    /// <summary>
    /// Set by Activate and cleared by ClearSelection; SelectRange reads it on every row to tell
    /// whether this row is the only one selected.
    /// </summary>
    internal bool IsSelected;

    /// <summary>
    /// The timer is not stopped here, so the full name is shown again on each 500 ms tick, 16
    /// pixels right of and below the cursor, until MouseLeave stops it.
    /// </summary>
    private void tooltipTimer_Tick(object sender, EventArgs e)
    {
        if (this.tooltipTimer.Interval == tooltipAutoPopDelay)
        {
            Point cursor = this.PointToClient(Control.MousePosition);
            Point location = new Point(cursor.X + 16, cursor.Y + 16);
            this.toolTip.Show(RuleName, this, location, tooltipAutomaticDelay);
        }
    }

    /// <summary>
    /// Builds the tooltip and timer only when they are missing. Removing the Tick handler before
    /// adding it keeps a reused timer from calling tooltipTimer_Tick twice per tick.
    /// </summary>
    private void InitToolTip()
    {
        if (this.toolTip == null)
        {
            this.toolTip = new ToolTip();
        }
        if (this.tooltipTimer == null)
        {
            this.tooltipTimer = new Timer();
        }
        else
        {
            this.tooltipTimer.Tick -= new EventHandler(tooltipTimer_Tick);
        }
        this.toolTip.UseAnimation = true;
        this.toolTip.AutoPopDelay = tooltipAutoPopDelay;
        this.toolTip.AutomaticDelay = tooltipAutomaticDelay;
        this.tooltipTimer.Interval = tooltipAutoPopDelay;
        this.tooltipTimer.Tick += new EventHandler(tooltipTimer_Tick);
    }

    /// <summary>
    /// Toggling AutoSize measures the width the text needs, then the fixed width is restored. The
    /// tooltip starts only when the text needs more than the fixed width.
    /// </summary>
    private void lblRuleName_MouseEnter(object sender, EventArgs e)
    {
        int fixedWidth = this.lblRuleName.Width;
        this.lblRuleName.AutoSize = true;
        int preferredWidth = this.lblRuleName.Width;
        this.lblRuleName.AutoSize = false;
        this.lblRuleName.Width = fixedWidth;
        if (preferredWidth > fixedWidth)
        {
            // On the first overflowing hover both are null and get created; on later hovers a
            // running timer and any visible tip are reset so the delay starts over.
            if (this.toolTip == null && this.tooltipTimer == null)
            {
                InitToolTip();
            }
            else
            {
                this.tooltipTimer.Stop();
                this.toolTip.Hide(this);
            }
            this.tooltipTimer.Interval = tooltipAutoPopDelay;
            this.tooltipTimer.Start();
        }
    }

    /// <summary>
    /// Both checks are needed because the tooltip and timer exist only after the first hover over a
    /// name too long for the label.
    /// </summary>
    private void lblRuleName_MouseLeave(object sender, EventArgs e)
    {
        if (this.tooltipTimer != null)
        {
            this.tooltipTimer.Stop();
        }
        if (this.toolTip != null)
        {
            this.toolTip.Hide(this);
        }
    }

    /// <summary>
    /// Each time the row is re-parented the formula box is handed to the hosting form's
    /// HookRecursive. While the row is not on a form, FindForm returns null and nothing is hooked;
    /// a form of another type makes the cast throw.
    /// </summary>
    protected override void OnParentChanged(EventArgs e)
    {
        base.OnParentChanged(e);
        ModelessFormBase parentForm = (ModelessFormBase)this.FindForm();
        if (parentForm != null)
        {
            parentForm.HookRecursive(txtFormula);
        }
    }

    /// <summary>
    /// The state is stored on the preview control. The setter reads value.Rule, so value must not
    /// be null; a rule without IDisplayTextProvider leaves the previous name in place.
    /// </summary>
    internal ConditionalFormattingState Rule
    {
        get
        {
            return this.lblPreview.RuleSource;
        }
        set
        {
            this.lblPreview.RuleSource = value;
            this.lblPreview.Text = string.Empty;
            this.lblPreview.Invalidate();
            this.lblRuleName.Invalidate();
            if (value.Rule is IDisplayTextProvider)
            {
                RuleName = ((IDisplayTextProvider)value.Rule).DisplayText;
            }
            // The check box is usable only for rules that support stopping; for others it is
            // cleared and disabled, so it never shows a stale value.
            if (value.Rule is IStopablePrePaintConditionalFormattingRule)
            {
                chkStopTrue.Enabled = true;
                chkStopTrue.Checked = ((IStopablePrePaintConditionalFormattingRule)value.Rule).StopIfTrue;
            }
            else
            {
                chkStopTrue.Checked = false;
                chkStopTrue.Enabled = false;
            }
        }
    }

    public string RuleName
    {
        get
        {
            return this.lblRuleName.Text;
        }
        set
        {
            this.lblRuleName.Text = value;
        }
    }

    public bool StopChecked
    {
        get
        {
            return chkStopTrue.Checked;
        }
        set
        {
            chkStopTrue.Checked = value;
        }
    }

    public void EnableStopCheck()
    {
        chkStopTrue.Enabled = true;
    }

    public void DisableStopCheck()
    {
        chkStopTrue.Enabled = false;
    }

    /// <summary>
    /// The getter returns the text with its leading "="; the setter adds one when absent, so
    /// "A1:B2" is stored as "=A1:B2". A null value throws in StartsWith.
    /// </summary>
    public string RangeText
    {
        get
        {
            return txtFormula.Text;
        }
        set
        {
            if (value.StartsWith("="))
            {
                txtFormula.Text = value;
            }
            else
            {
                txtFormula.Text = "=" + value;
            }
            this.lblPreview.Text = string.Empty;
        }
    }

    public RuleRow()
    {
        InitControl();
        // Lets the row itself take focus, which the Focus calls in the mouse handlers and the Tab
        // handling in ProcessCmdKey depend on.
        this.SetStyle(ControlStyles.Selectable, true);
        txtFormula.AutoExcludeSheetName = true;
        txtFormula.FormulaAsRelative = false;
        txtFormula.PreserveText = true;
    }

    /// <summary>
    /// a becomes parentPanel and must be a RuleManagerPanel for the later casts; b goes through
    /// RangeText and so gains the "="; c is given to the preview's spread field.
    /// </summary>
    public RuleRow(Control a, string b, RalraNo c)
    {
        InitControl();
        this.parentPanel = a;
        this.RangeText = b;
        txtFormula.AutoExcludeSheetName = true;
        txtFormula.FormulaAsRelative = false;
        txtFormula.PreserveText = true;
        this.lblPreview.spread = c;
    }

    private void lblRuleName_MouseDown(object sender, MouseEventArgs e)
    {
        OnMouseDown(e);
    }

    private void lblPreview_MouseDown(object sender, MouseEventArgs e)
    {
        OnMouseDown(e);
    }

    private void txtFormula_MouseDown(object sender, MouseEventArgs e)
    {
        OnMouseDown(e);
    }

    /// <summary>
    /// AutoCheck is off, so this handler is what toggles the box. The row is selected first, then a
    /// left click on an enabled box flips it, stores the new value in the state's StopIfTrue and
    /// marks the form's inner text box as active.
    /// </summary>
    private void chkStopTrue_MouseDown(object sender, MouseEventArgs e)
    {
        OnMouseDown(e);
        if (e.Button == MouseButtons.Left && chkStopTrue.Enabled)
        {
            chkStopTrue.Checked = !chkStopTrue.Checked;
            if (this.Rule.Rule is IStopablePrePaintConditionalFormattingRule)
            {
                this.Rule.StopIfTrue = chkStopTrue.Checked;
                ConditionalFormattingManagerForm parentForm = (ConditionalFormattingManagerForm)this.FindForm();
                if (parentForm != null)
                    parentForm.ActiveInnerTextBox = true;
            }
        }
    }

    /// <summary>
    /// The color is passed to the name, preview and check box but not to the formula box, which
    /// keeps its own background.
    /// </summary>
    public override Color BackColor
    {
        get
        {
            return base.BackColor;
        }
        set
        {
            lblPreview.BackColor = value;
            lblRuleName.BackColor = value;
            chkStopTrue.BackColor = value;
            base.BackColor = value;
        }
    }
    /// <summary>
    /// a is the Shift state and b the Ctrl state, as OnMouseDown passes them. Shift selects from
    /// the anchor to this row, Ctrl toggles this row, and a plain click selects only this row
    /// through Activate's defaults.
    /// </summary>
    internal void SelectRange(bool a, bool b)
    {
        RuleManagerPanel parentControl = (RuleManagerPanel)this.parentPanel;
        // The anchor is the panel's current selected index; with none (-1) the clicked row is the
        // anchor.
        int startIndex = parentControl.SelectedIndex;
        int index = parentControl.IndexOfRow(this);
        if (startIndex == -1) startIndex = index;
        if (a)
        {
            int start = Math.Min(startIndex, index);
            int end = Math.Max(startIndex, index);

            for (int i = 0; i < start; i++)
            {
                RuleRow item = (RuleRow)parentControl.GetRowAt(i);
                item.ClearSelection();
            }
            for (int i = start; i <= end; i++)
            {
                RuleRow item = (RuleRow)parentControl.GetRowAt(i);
                item.Activate(false, true);
            }
            for (int i = end + 1; i < parentControl.RowCount; i++)
            {
                RuleRow item = (RuleRow)parentControl.GetRowAt(i);
                item.ClearSelection();
            }
            parentControl.RefreshRuleForm();
        }
        else
        {
            if (b)
            {
                // A Ctrl-click on a selected row deselects it only when another row is also
                // selected, so the last selected row can't be toggled off.
                if (IsSelected)
                {
                    bool b0 = false;
                    for (int i = 0; i < parentControl.RowCount; i++)
                    {
                        RuleRow item = (RuleRow)parentControl.GetRowAt(i);
                        if (item.IsSelected && i != index)
                        {
                            b0 = true;
                            break;
                        }
                    }
                    if (parentControl.RowCount > 1 && b0)
                    {
                        ClearSelection();
                        parentControl.FocusFirstChecked();
                    }
                }
                else
                {
                    Activate(true, false);
                }
                // The anchor row is painted with the highlight color again so it stays marked
                // after a Ctrl-click on another row.
                if (startIndex != index && startIndex != -1)
                {
                    ((RuleRow)parentControl.GetRowAt(startIndex)).BackColor = System.Drawing.SystemColors.Highlight;
                }
                parentControl.RefreshRuleForm();
            }
            else
            {
                Activate();
            }
        }
    }

    /// <summary>
    /// a decides whether the panel's SelectRow is called and b is passed on to it. The row then
    /// takes BorderColor while focus is inside one of its editors, otherwise the highlight color.
    /// </summary>
    internal void Activate(bool a = true, bool b = true)
    {
        this.IsSelected = true;
        if (a)
        {
            ((RuleManagerPanel)this.parentPanel).SelectRow(b, this);
        }
        if (chkStopTrue.ContainsFocus || txtFormula.ContainsFocus)
        {
            this.BackColor = BorderColor;
        }
        else
        {
            this.BackColor = System.Drawing.SystemColors.Highlight;
        }
        // Focus is put back on the inner TextBox of the formula box so typing keeps going to the
        // editor after the row repaints.
        if(txtFormula.ContainsFocus)
        {
			txtFormula.TextBox.Focus();
        }

    }

    /// <summary>
    /// Only the panel's selected row changes color: highlighted while focused, SystemColors.Control
    /// after losing focus, so it looks dimmed while focus is elsewhere.
    /// </summary>
    protected override void OnGotFocus(EventArgs e)
    {
        if (((RuleManagerPanel)this.parentPanel).SelectedRow == this)
            this.BackColor = SystemColors.Highlight;
        base.OnGotFocus(e);
    }

    /// <summary>
    /// On the selected row, Tab or Shift+Tab while the row itself has focus goes into the formula
    /// box instead of the next control; once the formula box holds focus, keys get the base
    /// handling.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, System.Windows.Forms.Keys keyData)
    {
        if ((((RuleManagerPanel)this.parentPanel).SelectedRow == this))
        {
            if (keyData == System.Windows.Forms.Keys.Tab || keyData == (System.Windows.Forms.Keys.Tab | System.Windows.Forms.Keys.Shift))
            {
                if (this.Focused && !txtFormula.ContainsFocus)
                {
                    txtFormula.Focus();
                    return true;
                }
            }
        }

        return base.ProcessCmdKey(ref msg, keyData);

    }

    protected override void OnLostFocus(EventArgs e)
    {
        if (((RuleManagerPanel)this.parentPanel).SelectedRow == this)
            this.BackColor = SystemColors.Control;
        base.OnLostFocus(e);
    }

    /// <summary>
    /// White matches the background InitControl gives the row.
    /// </summary>
    internal void ClearSelection()
    {
        this.BackColor = Color.White;
        IsSelected = false;
    }

    /// <summary>
    /// Shift and Ctrl are read from the current modifier state. EndSelecting is called without a
    /// null check, so a left click needs the row to be on a ConditionalFormattingManagerForm.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);

        if (e.Button == MouseButtons.Left)
        {
            bool isShiftPressed = ((ModifierKeys & Keys.Shift) == Keys.Shift);
            bool isCtrlPressed = ((ModifierKeys & Keys.Control) == Keys.Control);
            this.Focus();
            SelectRange(isShiftPressed, isCtrlPressed);

            ConditionalFormattingManagerForm parentForm = (ConditionalFormattingManagerForm)this.FindForm();
            parentForm.EndSelecting();
        }
    }

    /// <summary>
    /// A left double-click selects the row and opens its rule through the form's EditRule.
    /// </summary>
    protected override void OnMouseDoubleClick(MouseEventArgs e)
    {
        base.OnMouseDoubleClick(e);

        if (e.Button == MouseButtons.Left)
        {
            this.Focus();
            Activate(true, true);

            ConditionalFormattingManagerForm parentForm = (ConditionalFormattingManagerForm)this.FindForm();
            parentForm.EditRule(this.Rule);
        }
    }

    /// <summary>
    /// Wired to the formula box's Enter event. The row is selected, and the formula is checked with
    /// every leading and trailing "=" trimmed, so "=A1:B2" is passed as "A1:B2" before the form
    /// starts selecting.
    /// </summary>
    private void txtFormula_GotFocus(object sender, EventArgs e)
    {
        Activate(true, true);
        ConditionalFormattingManagerForm parentForm = (ConditionalFormattingManagerForm)this.FindForm();
        if (parentForm != null)
        {
            parentForm.ValidateFormula(txtFormula.Text.Trim('='));
            parentForm.BeginSelecting();
        }
    }

    /// <summary>
    /// The text is forwarded only when it holds at least one reference and every reference is valid
    /// on the sheet from AnchorCell; with none, or with any invalid one, nothing is forwarded.
    /// e.Cancel is never set, so focus is never held back.
    /// </summary>
    private void txtFormula_Validating(object sender, System.ComponentModel.CancelEventArgs e)
    {
        ConditionalFormattingManagerForm parentForm = (ConditionalFormattingManagerForm)this.FindForm();
        if (parentForm != null)
        {
            bool isDependsOnSelf = true;
            SheetView sheetView = parentForm.AnchorCell;
            string formula = txtFormula.Text;
            List<CellRange> cellRanges = new List<CellRange>();
            parentForm.ParseReferences(formula.Trim('='), cellRanges);
            int count = cellRanges.Count;
            if (count > 0)
            {
                for (int i = 0; i < cellRanges.Count; i++)
                {
                    if (!cellRanges[i].IsValidRange(sheetView))
                    {
                        isDependsOnSelf = false;
                        break;
                    }
                }

                if (isDependsOnSelf)
                {
                    parentForm.ForwardTextBoxEnter(formula.Trim('='));
                    parentForm.ResetSelectionRows();
                    parentForm.EndSelecting();
                }
            }
        }
    }

    /// <summary>
    /// Shared by all four children for double-clicks. base.OnMouseDoubleClick raises the row's
    /// event without running the override above, and this path opens the rule for any mouse button.
    /// </summary>
    private void lblRuleName_MouseDoubleClick(object sender, MouseEventArgs e)
    {
        base.OnMouseDoubleClick(e);

        {
            this.Focus();
            Activate(true, true);

            ConditionalFormattingManagerForm parentForm = (ConditionalFormattingManagerForm)this.FindForm();
            parentForm.EditRule(this.Rule);
        }
    }

    /// <summary>
    /// Shift+Up and Shift+Down extend the selection through MoveSelectedRule with its second
    /// argument true and are consumed here.
    /// </summary>
    protected override bool ProcessDialogKey(System.Windows.Forms.Keys keyData)
    {
        ConditionalFormattingManagerForm parentForm = (ConditionalFormattingManagerForm)this.FindForm();
        if (keyData == (System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Up))
        {
            parentForm.MoveSelectedRule(true, true);
            return true;
        }
        else if (keyData == (System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Down))
        {
            parentForm.MoveSelectedRule(false, true);
            return true;
        }

        return base.ProcessDialogKey(keyData);
    }

    /// <summary>
    /// Ctrl+Up or Ctrl+Down, with or without Shift, moves the rule itself; plain Up or Down moves
    /// the selection. Any other key is left to the base handling.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
        ConditionalFormattingManagerForm parentForm = (ConditionalFormattingManagerForm)this.FindForm();
        if (parentForm != null)
        {
            if (e.KeyData == (Keys.Control | Keys.Up) || e.KeyData == (Keys.Control | Keys.Shift | Keys.Up))
            {
                parentForm.MoveRule(true);
            }
            else if (e.KeyData == (Keys.Control | Keys.Down) || e.KeyData == (Keys.Control | Keys.Shift | Keys.Down))
            {
                parentForm.MoveRule(false);
            }
            else if (e.KeyData == (Keys.Up))
            {
                parentForm.MoveSelectedRule(true, false);
            }
            else if (e.KeyData == (Keys.Down))
            {
                parentForm.MoveSelectedRule(false, false);
            }
        }
        base.OnKeyDown(e);
    }

    /// <summary>
    /// Plain Up and Down count as input keys, so they reach OnKeyDown instead of moving focus to
    /// another control.
    /// </summary>
    protected override bool IsInputKey(Keys tabKey)
    {
        if (tabKey == Keys.Down || tabKey == Keys.Up)
        {
            return true;
        }
        return base.IsInputKey(tabKey);
    }

    /// <summary>
    /// Lower priority sorts first, and equal priorities return 0. A null other throws, since its
    /// Rule is read.
    /// </summary>
    public int CompareTo(RuleRow other)
    {
        if (this.Rule.Rule.Priority > other.Rule.Rule.Priority)
        {
            return 1;
        }
        else if (this.Rule.Rule.Priority < other.Rule.Rule.Priority)
        {
            return -1;
        }

        return 0;
    }

    private void chkStopTrue_Enter(object sender, EventArgs e)
    {
        Activate(true, true);
        ConditionalFormattingManagerForm parentForm = (ConditionalFormattingManagerForm)this.FindForm();
        if (parentForm != null)
        {
            parentForm.BeginSelecting();
        }
    }

    /// <summary>
    /// The as cast leaves edits alone when the row is on any other kind of form.
    /// </summary>
    private void txtFormula_TextEdited(object sender, EventArgs e)
    {
        ConditionalFormattingManagerForm parentForm = (object)this.FindForm() as ConditionalFormattingManagerForm;
        if (parentForm != null)
        {
            parentForm.ActiveInnerTextBox = true;
        }
    }

    /// <summary>
    /// Lines the children up with the grid's first four column widths. Example: widths 160, 140,
    /// 220 and 60 with Padding 3 on each side (Vertical 6) give a name 158 wide, a preview at 161
    /// and 134 wide, a formula box at 301 and 214 wide, and a check box at 516 and 58 wide.
    /// </summary>
    internal void LayoutColumns(DataGridView a, float b)
    {
        this.lblRuleName.Width = a.Columns[0].Width - 2;
        this.lblPreview.Left = a.Columns[0].Width + 1;
        this.lblPreview.Width = a.Columns[1].Width - Padding.Vertical;
        this.txtFormula.Left = a.Columns[0].Width + a.Columns[1].Width + 1;
        this.txtFormula.Width = a.Columns[2].Width - Padding.Vertical;
        this.chkStopTrue.Left = this.txtFormula.Location.X + this.txtFormula.Width + 1;
        this.chkStopTrue.Width = a.Columns[3].Width - 2;
    }

    /// <summary>
    /// The timer is not in components, so it is stopped, unhooked and disposed here directly,
    /// whether or not disposing is true.
    /// </summary>
    protected override void Dispose(bool disposing)
    {

        if (this.tooltipTimer != null)
        {
            this.tooltipTimer.Stop();
            this.tooltipTimer.Tick -= new EventHandler(tooltipTimer_Tick);
            this.tooltipTimer.Dispose();
            this.tooltipTimer = null;
        }

        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Sets design-time positions and sizes; LayoutColumns later replaces most widths and left
    /// edges with those of the grid columns.
    /// </summary>
    private void InitControl()
    {
        this.lblRuleName = new System.Windows.Forms.Label();
        this.chkStopTrue = new System.Windows.Forms.CheckBox();
        this.txtFormula = new FarPoint.Win.Spread.ModelessTextBox();
        this.lblPreview = new ConditionalFormatPreview();
        this.SuspendLayout();
        this.lblRuleName.BackColor = System.Drawing.Color.White;
        this.lblRuleName.Location = new System.Drawing.Point(3, 4);
        this.lblRuleName.Name = "lblRuleName";
        this.lblRuleName.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
        this.lblRuleName.Size = new System.Drawing.Size(150, 22);
        this.lblRuleName.TabIndex = 0;
        this.lblRuleName.Text = "Graded Color Scale";
        this.lblRuleName.AutoEllipsis = true;
        this.lblRuleName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.lblRuleName.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lblRuleName_MouseDoubleClick);
        this.lblRuleName.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lblRuleName_MouseDown);
        this.lblRuleName.MouseEnter += new EventHandler(lblRuleName_MouseEnter);
        this.lblRuleName.MouseLeave += new EventHandler(lblRuleName_MouseLeave);
        this.chkStopTrue.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.chkStopTrue.Location = new System.Drawing.Point(544, 4);
        this.chkStopTrue.Name = "chkStopTrue";
        this.chkStopTrue.TabIndex = 3;
        this.chkStopTrue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.chkStopTrue.UseVisualStyleBackColor = true;
        // Clicks do not toggle the box on their own; chkStopTrue_MouseDown does it so the rule's
        // StopIfTrue is updated in the same step.
        this.chkStopTrue.AutoCheck = false;
        this.chkStopTrue.Enter += new System.EventHandler(this.chkStopTrue_Enter);
        this.chkStopTrue.MouseDoubleClick += new MouseEventHandler(lblRuleName_MouseDoubleClick);
        this.chkStopTrue.MouseDown += new MouseEventHandler(chkStopTrue_MouseDown);
        this.txtFormula.DisableText = "";
        this.txtFormula.IsCompact = false;
        this.txtFormula.PreferModifyRangeReference = false;
        this.txtFormula.LastText = "";
        this.txtFormula.Location = new System.Drawing.Point(297, 6);
        this.txtFormula.Name = "txtAppliedCellRange";
        this.txtFormula.Size = new System.Drawing.Size(211, 22);
        this.txtFormula.TabIndex = 2;
        this.txtFormula.Enter += new System.EventHandler(this.txtFormula_GotFocus);
        this.txtFormula.TextEdited += new System.EventHandler(this.txtFormula_TextEdited);
        this.txtFormula.Validating += new System.ComponentModel.CancelEventHandler(this.txtFormula_Validating);
        this.txtFormula.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lblRuleName_MouseDoubleClick);
        this.txtFormula.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtFormula_MouseDown);
        this.lblPreview.BackColor = System.Drawing.Color.White;
        this.lblPreview.Location = new System.Drawing.Point(158, 5);
        this.lblPreview.Name = "lblPreview";
        this.lblPreview.Size = new System.Drawing.Size(134, 21);
        this.lblPreview.TabIndex = 1;
        this.lblPreview.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.lblPreview.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lblRuleName_MouseDoubleClick);
        this.lblPreview.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lblPreview_MouseDown);
        this.BackColor = System.Drawing.Color.White;
        this.Controls.Add(this.chkStopTrue);
        this.Controls.Add(this.txtFormula);
        this.Controls.Add(this.lblPreview);
        this.Controls.Add(this.lblRuleName);
        this.Padding = new Padding(3);
        this.Size = new Size(582, 30);
        this.ResumeLayout(false);

        // With the default Margin of 3 on each side, Horizontal is 6, so the row is the formula
        // box's height plus 12, and the children below all take the formula box's height.
        this.Height = this.txtFormula.Height + 2 * Margin.Horizontal;
        this.chkStopTrue.Height = this.lblRuleName.Height = this.lblPreview.Height = this.txtFormula.Height;
    }

}
