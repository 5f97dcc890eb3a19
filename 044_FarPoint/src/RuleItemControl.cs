/*
 * One row of the conditional formatting manager list. It shows a rule name label, a preview, an
 * applied-range text box and a Stop If True check box, placed under the columns of a DataGridView
 * header. Mouse-downs on the row or any child go through OnMouseDown into HandleSelection, which
 * works with the owning ConditionalFormatPanel to give plain, Ctrl and Shift selection. The row
 * hands editing, range validation and reordering to the ConditionalFormattingManagerForm found
 * through FindForm. The Rule property binds a ConditionalRuleState to the preview and check box. A
 * timer-driven tooltip shows the full rule name when the label is too narrow for it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

internal class RuleItemControl : Control, IComparable<RuleItemControl> 
{
    ToolTip toolTip;
    Timer toolTipTimer;
    /// <summary>
    /// Both values are in milliseconds.
    /// </summary>
    const int ToolTipDelay = 500;
    const int ToolTipDuration = 1000;
    Control ownerPanel;
    internal bool isSelected;
    Label lblRuleName;
    PreviewLabel lblPreview;
    ModelessTextBox txtAppliedCellRange;
    CheckBox chkStopTrue;

    #region event handlers
    void OnToolTipTimerTick(object sender, EventArgs e)
    {
        // The timer is not stopped here, so while the pointer stays on the label the tooltip is
        // shown again on each 500 ms tick until MouseLeave stops the timer.
        if(toolTipTimer.Interval == ToolTipDelay)
        {
            Point cursor = PointToClient(Control.MousePosition);
            // Places the tooltip 16 pixels right of and below the cursor.
            Point location = new Point(cursor.X + 16, cursor.Y + 16);
            toolTip.Show(RuleName, this, location, ToolTipDuration);
        }
    }

    void InitToolTip()
    {
        if (toolTip == null) toolTip = new ToolTip();
        if(toolTipTimer == null)
        {
            toolTipTimer = new Timer();
        }
        else
        {
            // On re-initialisation the handler is removed before being added again, so one tick
            // never runs it twice.
            toolTipTimer.Tick -= OnToolTipTimerTick;
        }
        toolTip.UseAnimation = true;
        toolTip.AutoPopDelay = ToolTipDelay;
        toolTip.AutomaticDelay = ToolTipDuration;
        toolTipTimer.Interval = ToolTipDelay;
        toolTipTimer.Tick += OnToolTipTimerTick;
    }

    void OnRuleNameMouseEnter(object sender, EventArgs e)
    {
        // Turning AutoSize on for a moment measures the full text width. Turning it back off and
        // resetting the width restores the fixed column width.
        int columnWidth = lblRuleName.Width;
        lblRuleName.AutoSize = true;
        int fullWidth = lblRuleName.Width;
        lblRuleName.AutoSize = false;
        lblRuleName.Width = columnWidth;
        if (fullWidth > columnWidth)
        {
            // The tooltip objects are created only the first time a truncated name is hovered.
            // Later hovers stop and hide the old tooltip and restart the delay.
            if (toolTip == null && toolTipTimer == null)
            {
                InitToolTip();
            }
            else
            {
                toolTipTimer.Stop();
                toolTip.Hide(this);
            }

            toolTipTimer.Interval = ToolTipDelay;
            toolTipTimer.Start();
        }
    }

    void OnRuleNameMouseLeave(object sender, EventArgs e)
    {
        if (toolTipTimer != null) toolTipTimer.Stop();
        if (toolTip != null) toolTip.Hide(this);
    }

    protected override void OnParentChanged(EventArgs e)
    {            
        base.OnParentChanged(e);
        // Each time the row is re-parented, the range text box is hooked into the hosting modeless
        // form. Before the row sits on a form, FindForm is null and nothing is hooked.
        ModelessFormBase form = (ModelessFormBase)FindForm();
        if (form != null)
        {
            form.HookRecursive(txtAppliedCellRange);
        }
    }
    #endregion

    internal ConditionalRuleState Rule 
    {
        get 
        {
            return lblPreview.FormatSource;
        }
        
        set 
        {
            lblPreview.FormatSource = value;
            lblPreview.Text = string.Empty;
            lblPreview.Invalidate();
            lblRuleName.Invalidate();
            // Only named rules change the label. For other rules the row keeps its previous name,
            // which starts as the design text.
            if(value.Rule is INamedItem)
            {
                RuleName = ((INamedItem)value.Rule).ItemName;
            }
            // The check box follows the rule. It is enabled and shows the flag for rules with
            // StopIfTrue, and is unchecked and disabled for the others.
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
        get { return lblRuleName.Text; }
        set { lblRuleName.Text = value; }
    }

    public bool StopIfTrueChecked
    {
        get { return chkStopTrue.Checked; }
        set { chkStopTrue.Checked = value; }
    }

    public void EnableStopTrue()
    {
        chkStopTrue.Enabled = true;
    }

    public void DisableStopTrue()
    {
        chkStopTrue.Enabled = false;
    }

    public string AppliedRange
    {
        get
        {
            return txtAppliedCellRange.Text;
        }
        set
        {
            // Text is always shown with a leading "=". "A1:B2" becomes "=A1:B2", and "=A1" is kept
            // as is.
            if (value.StartsWith("="))
            {
                txtAppliedCellRange.Text = value;
            }
            else
            {
                txtAppliedCellRange.Text = "=" + value;
            }
            lblPreview.Text = string.Empty;
        }
    }

    IContainer components;
    /// <summary>
    /// Gray used for a selected row while its check box or range box holds focus. Plain Highlight
    /// is used otherwise.
    /// </summary>
    Color focusedBackColor = Color.FromArgb(224, 223, 227);
    public RuleItemControl()
    {
        // This constructor leaves ownerPanel null. Selection, focus and key handling cast
        // ownerPanel, so those paths rely on the panel constructor.
        InitializeComponent();
        SetStyle(ControlStyles.Selectable, true);
        txtAppliedCellRange.AutoExcludeSheetName = true;
        txtAppliedCellRange.FormulaAsRelative = false;
        txtAppliedCellRange.SuppressEnabledText = true;          
    }

    public RuleItemControl(Control panel, string appliedRange, RalraNo spread)
    {
        InitializeComponent();
        ownerPanel = panel;
        // Setting AppliedRange writes into child controls, so it must come after
        // InitializeComponent.
        AppliedRange = appliedRange;
        txtAppliedCellRange.AutoExcludeSheetName = true;
        txtAppliedCellRange.FormulaAsRelative = false;
        txtAppliedCellRange.SuppressEnabledText = true;
        lblPreview.spread = spread;
    }

    #region event handlers
    void OnRuleNameMouseDown(object sender, MouseEventArgs e)
    {
        OnMouseDown(e);
    }

    void OnPreviewMouseDown(object sender, MouseEventArgs e)
    {
        OnMouseDown(e);
    }

    void OnAppliedRangeMouseDown(object sender, MouseEventArgs e)
    {
        OnMouseDown(e);
    }

    void OnStopTrueMouseDown(object sender, MouseEventArgs e)
    {
        OnMouseDown(e);
        // AutoCheck is off, so the box is toggled here, only by left clicks on an enabled box. The
        // new value goes into the state's RuleStopIfTrue and the form is put in CloseMode.
        if (e.Button == MouseButtons.Left && chkStopTrue.Enabled)
        {
            chkStopTrue.Checked = !chkStopTrue.Checked;
            if (Rule.Rule is IStopablePrePaintConditionalFormattingRule)
            {
                Rule.RuleStopIfTrue = chkStopTrue.Checked;
                ConditionalFormattingManagerForm form = (ConditionalFormattingManagerForm)FindForm();
                if (form != null)
                {
                    form.CloseMode = true;
                }
            }
        }
    }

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

    internal void HandleSelection(bool shift, bool control)
    {
        ConditionalFormatPanel panel = (ConditionalFormatPanel)ownerPanel;
        int selectedIndex = panel.SelectedIndex;
        int index = panel.IndexOfItem(this);
        if (shift)
        {
            //shift
            if (selectedIndex == -1) selectedIndex = index;
            int first = Math.Min(selectedIndex, index);
            int last = Math.Max(selectedIndex, index);
            for (int i = 0; i < first; i++)
            {
                ((RuleItemControl)panel.GetItemAt(i)).Deselect();
            }
            for (int i = first; i <= last; i++)
            {
                ((RuleItemControl)panel.GetItemAt(i)).Select(false, true);
            }
            for (int i = last + 1; i < panel.ItemCount; i++)
            {
                ((RuleItemControl)panel.GetItemAt(i)).Deselect();
            }
            panel.RefreshDialog();
        }
        else if (control)
        {
            //ctrl
            if (isSelected)
            {
                //click on highlight one
                bool hasOtherSelected = false;
                for (int i = 0; i < panel.ItemCount; i++)
                {
                    if (((RuleItemControl)panel.GetItemAt(i)).isSelected && i != index)
                    {
                        hasOtherSelected = true; //has more than 1 row highlighted
                        break;
                    }
                }
                if (panel.ItemCount > 1 & hasOtherSelected)
                {
                    //do not change current highlight
                    Deselect();
                    panel.FocusCheckedItem();
                }
            }
            else
            {
                // Ctrl-clicking an unselected row adds it without clearing the others.
                Select(true, false);
            }

            // Repaints the anchor row in the highlight color so it stays visible after the Ctrl
            // change.
            if (selectedIndex != index && selectedIndex != -1)
            {
                ((RuleItemControl)panel.GetItemAt(selectedIndex)).BackColor = SystemColors.Highlight;
            }
            panel.RefreshDialog();
        }
        else
        {
            // A plain click selects this row alone through the panel.
            Select(true, true);
        }
    }

    /// <summary>
    /// The new modifier hides Control.Select. notifyPanel false only marks and colors the row, and
    /// clearOthers is passed on to the panel's SelectItem.
    /// </summary>
    internal new void Select(bool notifyPanel = true, bool clearOthers = true)
    {
        isSelected = true;
        if (notifyPanel == true)
        {
            ((ConditionalFormatPanel)ownerPanel).SelectItem(clearOthers, this);
        }
        if (chkStopTrue.ContainsFocus || txtAppliedCellRange.ContainsFocus)
        {
            BackColor = focusedBackColor;
        }
        else
        {
            BackColor = SystemColors.Highlight;
        }
        // After the color change, focus goes back into the inner TextBox of the range box if that
        // box already held focus.
        if(txtAppliedCellRange.ContainsFocus)
        {
            txtAppliedCellRange.TextBox.Focus();
        }
    }

    void OnAppliedRangeTextChanged(object sender, EventArgs e)
    {
        ConditionalFormattingManagerForm form = FindForm() as ConditionalFormattingManagerForm;
        // Any user edit of the range marks the form with CloseMode.
        if (form != null) form.CloseMode = true;
    }

    protected override void OnGotFocus(EventArgs e)
    {
        // Focus colors apply only to the panel's selected item: Highlight on focus, and Control on
        // losing it.
        if(((ConditionalFormatPanel)ownerPanel).SelectedItem == this)
        {
            BackColor = SystemColors.Highlight;
        }
        base.OnGotFocus(e);
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        if (((ConditionalFormatPanel)ownerPanel).SelectedItem == this)
        {
            // Tab or Shift+Tab pressed on the row itself first moves into the range box. Returning
            // true consumes the key.
            if (keyData == Keys.Tab || keyData == (Keys.Tab | Keys.Shift))
            {
                if (Focused && !txtAppliedCellRange.ContainsFocus)
                {
                    txtAppliedCellRange.Focus();
                    return true;
                }
            }
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    protected override void OnLostFocus(EventArgs e)
    {
        if (((ConditionalFormatPanel)ownerPanel).SelectedItem == this)
        {
            BackColor = SystemColors.Control;
        }
        base.OnLostFocus(e);
    }

    internal void Deselect()
    {
        // White matches the unselected colors set in InitializeComponent.
        BackColor = Color.White;
        isSelected = false;
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        if (e.Button == MouseButtons.Left)
        {
            // Shift and Ctrl are read from the current keyboard state, not from the event.
            bool shift = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
            bool control = (Control.ModifierKeys & Keys.Control) == Keys.Control;
            Focus();
            HandleSelection(shift, control);

            ConditionalFormattingManagerForm form = (ConditionalFormattingManagerForm)FindForm();
            // The cast assumes the row is hosted in the manager form.
            form.ResetRangeSelection();

        }
    }

    protected override void OnMouseDoubleClick(MouseEventArgs e)
    {
        base.OnMouseDoubleClick(e);
        if (e.Button == MouseButtons.Left)
        {
            Focus();
            Select(true, true);

            ConditionalFormattingManagerForm form = (ConditionalFormattingManagerForm)FindForm();
            form.EditRule(Rule);
        }
    }

    void OnStopTrueEnter(object sender, EventArgs e)
    {
        Select(true, true);

        ConditionalFormattingManagerForm form = (ConditionalFormattingManagerForm)FindForm();
        if (form != null) form.EnableRangeSelecting();

    }

    void OnAppliedRangeEnter(object sender, EventArgs e)
    {
        Select(true, true);

        ConditionalFormattingManagerForm form = (ConditionalFormattingManagerForm)FindForm();
        if (form != null)
        {
            // Trim removes "=" from both ends, so "=A1:B2" is validated as "A1:B2". Range picking
            // is then enabled on the form.
            form.ValidateFormula(txtAppliedCellRange.Text.Trim(new char[] { '=' }));
            form.EnableRangeSelecting();
        }
    }

    /// <summary>
    /// Parsed ranges go to the form only when at least one was parsed and every one is valid for
    /// the selected sheet. e.Cancel is never set, so focus can leave the box either way.
    /// </summary>
    void OnAppliedRangeValidating(object sender, CancelEventArgs e)
    {
        ConditionalFormattingManagerForm form = (ConditionalFormattingManagerForm)FindForm();
        if (form != null)
        {
            bool isValid = true;

            SheetView sheet = form.SelectedSheet;
            string text = txtAppliedCellRange.Text;

            List<CellRange> ranges = new List<CellRange>();
            form.ParseRangeText(text.Trim(new char[] { '=' }), ranges);

            int count = ranges.Count;
            if (count > 0)
            {
                for (int i = 0; i < ranges.Count; i++)
                {
                    if(!ranges[i].IsValidRange(sheet))
                    {
                        isValid = false;//invalid range
                        break;
                    }
                }
                if (isValid)
                {
                    form.ForwardTextBoxEnter(text.Trim(new char[] { '=' }));
                    form.ClearFullSheetSelection();
                    form.ResetRangeSelection();
                }
            }
        }
    }

    /// <summary>
    /// Shared double-click handler for the child controls. It selects this row alone and opens it
    /// in the form's rule editor.
    /// </summary>
    void OnItemDoubleClick(object sender, MouseEventArgs e)
    {
        base.OnMouseDoubleClick(e);

        Focus();
        Select(true, true);
        ConditionalFormattingManagerForm form = (ConditionalFormattingManagerForm)FindForm();
        form.EditRule(Rule);
    }
    #endregion

    protected override bool ProcessDialogKey(Keys keyData)
    {
        ConditionalFormattingManagerForm form = (ConditionalFormattingManagerForm)FindForm();

        // Shift+Up and Shift+Down move the selection in extend mode and are consumed here, so they
        // never reach OnKeyDown.
        if (keyData == (Keys.Shift | Keys.Up))
        {
            form.MoveRuleSelection(true, true); return true;
        }

        if (keyData == (Keys.Shift | Keys.Down))
        {
            form.MoveRuleSelection(false, true); return true;
        }

        return base.ProcessDialogKey(keyData);

    }

    //[keyboard] up/down/ctrl-up/ctrl-down
    protected override void OnKeyDown(KeyEventArgs e)
    {
        ConditionalFormattingManagerForm form = (ConditionalFormattingManagerForm)FindForm();
        if (form != null)
        {
            // Ctrl+arrow, with or without Shift, moves the selected rule up or down. A plain arrow
            // only moves the selection.
            if (e.KeyData == (Keys.Up | Keys.Control) || e.KeyData == (Keys.Up | Keys.Shift | Keys.Control))
            {
                form.MoveSelectedRule(true);
            }
            else if (e.KeyData == (Keys.Down | Keys.Control) || e.KeyData == (Keys.Down | Keys.Shift | Keys.Control))
            {
                form.MoveSelectedRule(false);
            }
            else if (e.KeyData == Keys.Up)
            {
                form.MoveRuleSelection(true, false);
            }
            else if (e.KeyData == Keys.Down)
            {
                form.MoveRuleSelection(false, false);
            }
        }

        base.OnKeyDown(e);
    }

    protected override bool IsInputKey(Keys keyData)
    {
        // Claiming Up and Down as input keys sends them to OnKeyDown instead of focus navigation.
        if (keyData == Keys.Down || keyData == Keys.Up)
        {
            return true;
        }
        return base.IsInputKey(keyData);
    }

    public int CompareTo(RuleItemControl other)
    {
        // Orders by the priority of the edited clone, whereas ConditionalRuleState.CompareTo uses
        // OriginalPriority.
        if (lblPreview.FormatSource.Rule.Priority > other.Rule.Rule.Priority)
        {
            return 1;
        }
        if (lblPreview.FormatSource.Rule.Priority < other.Rule.Rule.Priority)
        {
            return -1;
        }

        return 0;
    }

    #region member

    internal void LayoutColumns(DataGridView grid, float scale)
    {
        // The children are fitted to grid columns 0–3. With widths 150, 140, 220 and 70 and
        // Padding(3), which makes Vertical 6, the name is 148 wide. The preview is at 151 and 134
        // wide, the range box at 291 and 214 wide, and the check box at 506 and 68 wide.
        lblRuleName.Width = grid.Columns[0].Width - 2;
        lblPreview.Left = grid.Columns[0].Width + 1;
        lblPreview.Width = grid.Columns[1].Width - Padding.Vertical;
        txtAppliedCellRange.Left = grid.Columns[0].Width + grid.Columns[1].Width + 1;
        txtAppliedCellRange.Width = grid.Columns[2].Width - Padding.Vertical;
        chkStopTrue.Left = txtAppliedCellRange.Location.X + txtAppliedCellRange.Width + 1;
        chkStopTrue.Width = grid.Columns[3].Width - 2;
    }

    #endregion

    protected override void Dispose(bool disposing)
    {
        // The tooltip timer is stopped, unhooked and disposed whether or not disposing is true.
        if (toolTipTimer != null)
        {
            toolTipTimer.Stop();
            toolTipTimer.Tick -= OnToolTipTimerTick;
            toolTipTimer.Dispose();
            toolTipTimer = null;
        }

        if (disposing)
        {
            if (components != null)
            {
                Font.Dispose();
                components.Dispose();
            }
        }

        base.Dispose(disposing);
    }

    #region component

    /// <summary>
    /// The children are placed at fixed design positions that LayoutColumns later replaces. After
    /// layout resumes, the row height is set to the range box height plus twice Margin.Horizontal,
    /// and the other children take the box's height. A 22-pixel box with the default 3-pixel
    /// margins gives a row of 34.
    /// </summary>
    void InitializeComponent()
    {
        Font = new Font("Meiryo UI", 9f);
        lblRuleName = new Label();
        chkStopTrue = new CheckBox();
        txtAppliedCellRange = new ModelessTextBox();
        lblPreview = new PreviewLabel();
        SuspendLayout();
        lblRuleName.BackColor = Color.White;
        lblRuleName.Location = new Point(3, 4);
        lblRuleName.Name = "lblRuleName";
        lblRuleName.Padding = new Padding(10, 0, 0, 0);
        lblRuleName.Size = new Size(150, 22);
        lblRuleName.TabIndex = 0;
        lblRuleName.Text = "Graded Color Scale";
        lblRuleName.AutoEllipsis = true;
        lblRuleName.TextAlign = ContentAlignment.MiddleLeft;
        lblRuleName.MouseDoubleClick += OnItemDoubleClick;
        lblRuleName.MouseDown += OnRuleNameMouseDown;
        lblRuleName.MouseEnter += OnRuleNameMouseEnter;
        lblRuleName.MouseLeave += OnRuleNameMouseLeave;
        chkStopTrue.CheckAlign = ContentAlignment.MiddleCenter;
        chkStopTrue.Location = new Point(544, 4);
        chkStopTrue.Name = "chkStopTrue";
        chkStopTrue.TabIndex = 3;
        chkStopTrue.TextAlign = ContentAlignment.MiddleCenter;
        chkStopTrue.UseVisualStyleBackColor = true;
        chkStopTrue.AutoCheck = false;
        chkStopTrue.Enter += OnStopTrueEnter;
        chkStopTrue.MouseDoubleClick += OnItemDoubleClick;
        chkStopTrue.MouseDown += OnStopTrueMouseDown;
        txtAppliedCellRange.DisableText = "";
        txtAppliedCellRange.IsCompact = false;
        txtAppliedCellRange.PreferModifyRangeReference = false;
        txtAppliedCellRange.LastText = "";
        txtAppliedCellRange.Location = new Point(297, 6);
        txtAppliedCellRange.Name = "txtAppliedCellRange";
        txtAppliedCellRange.Size = new Size(211, 22);
        txtAppliedCellRange.TabIndex = 2;
        txtAppliedCellRange.Enter += OnAppliedRangeEnter;
        txtAppliedCellRange.UserTextChanged += OnAppliedRangeTextChanged;
        txtAppliedCellRange.Validating += OnAppliedRangeValidating;
        txtAppliedCellRange.MouseDoubleClick += OnItemDoubleClick;
        txtAppliedCellRange.MouseDown += OnAppliedRangeMouseDown;
        lblPreview.BackColor = Color.White;
        lblPreview.Location = new Point(158, 5);
        lblPreview.Name = "lblPreview";
        lblPreview.Size = new Size(134, 21);
        lblPreview.TabIndex = 1;
        lblPreview.TextAlign = ContentAlignment.MiddleCenter;
        lblPreview.MouseDoubleClick += OnItemDoubleClick;
        lblPreview.MouseDown += OnPreviewMouseDown;
        BackColor = Color.White;
        Controls.Add(this.chkStopTrue);
        Controls.Add(this.txtAppliedCellRange);
        Controls.Add(this.lblPreview);
        Controls.Add(this.lblRuleName);
        Padding = new Padding(3);
        Size = new Size(582, 30);
        ResumeLayout(false);



        Height = txtAppliedCellRange.Height + 2 * Margin.Horizontal;
        lblRuleName.Height = chkStopTrue.Height = lblPreview.Height = txtAppliedCellRange.Height;
    }
    #endregion
}
