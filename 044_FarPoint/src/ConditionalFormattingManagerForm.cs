/*
 * Runs a modeless dialog that lists a spreadsheet control's conditional formatting rules, either
 * for the current selection or for a sheet, and lets the user add, duplicate, edit, delete and
 * reorder them before committing. SetSheetsInformation fills the combo box with RuleGroup entries,
 * and each entry lazily wraps its sheet's formatting model in ConditionalRuleState objects. The
 * panel rebuilds its rows from the selected entry's rules, and edits only change those state
 * objects while CloseMode marks them as pending. ApplyRuleChanges writes the pending states into
 * the sheet models, records one undo action per changed sheet, then reloads every entry. Creating
 * and editing rules hide this form while a RuleEditorContext dialog is open and show it again from
 * that dialog's FormClosed handler.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using SCConditionFormattingExtensions = GrapeCity.Spreadsheet.Win.ConditionalFormatting.SCConditionFormattingExtensions;


/// <summary>
/// Adds rule management on top of the modeless form base and raises INotifyDataChanged.Changed once
/// for each sheet whose rules a commit changed.
/// </summary>
internal class ConditionalFormattingManagerForm : ModelessFormBase, INotifyDataChanged
{
    #region private fields

    /// <summary>
    /// Label of the first combo entry. RuleGroup compares keys against this text and the next one
    /// to tell the two start-sheet entries apart from entries keyed by a real sheet name.
    /// </summary>
    private static string CURRENT_SELECTION_STRING = LocalizedText.Localize("CFManagerForm.CurrentSelectionString");
    private static string THIS_WORKSHEET_STRING = LocalizedText.Localize("CFManagerForm.ThisWorksheetString");
    /// <summary>
    /// Width of the fixed minimum size that MinimumSize returns in compact mode.
    /// </summary>
    private const int DLG_WIDTH = 745;
    /// <summary>
    /// Filled at the end of the constructor. In compact mode, or while IsSettingValue is true,
    /// MinimumSize returns this size and MaximumSize uses its height as the height cap.
    /// </summary>
    private Size _rDlgSizeMin;
    /// <summary>
    /// Cached rule list of the selected combo entry. CurrentRules refills it when it is null or
    /// empty, the combo change handler reassigns it, and ResetRules clears it.
    /// </summary>
    private List<ConditionalRuleState> rules;
    private ToolTip toolTip1;
    /// <summary>
    /// Delays the move up/down tooltip. Its interval is set by each hover handler, and a tick only
    /// shows the tip while a hover is still pending.
    /// </summary>
    private Timer ToolTipTimer;
    /// <summary>
    /// Despite its name, this means "a tooltip is pending". It is set when the pointer reaches an
    /// arrow button and cleared once the tip has been shown or the pointer leaves the panel.
    /// </summary>
    private bool mouseDown = false;
    private string mouseOnTipString = string.Empty;
    /// <summary>
    /// Which arrow button the pointer was last seen over: -1 none, 0 up, 1 down. The mouse-move
    /// handler uses it so that moving within the same button does not restart the timer.
    /// </summary>
    private int _mouseOn = -1;
    /// <summary>
    /// Used both as the timer interval before the tip appears and as the ToolTip AutoPopDelay.
    /// </summary>
    private const int Tip_AutoPopDelay = 1000;
    /// <summary>
    /// How long, in milliseconds, ToolTip.Show keeps the arrow tip visible.
    /// </summary>
    private const int Tip_AutomaticDelay = 1500;
    private Form _parentForm;
    private EventHandler _cfChangedHandler;
    /// <summary>
    /// State being edited in the rule editor. cfEdit_FormClosed reads it back when the editor
    /// closes with OK.
    /// </summary>
    private ConditionalRuleState cfRuleProxyForEditingRule;
    /// <summary>
    /// Shared rule editor dialog. It is created when null or disposed, and both closed handlers
    /// dispose it, so each open builds a new one.
    /// </summary>
    private RuleEditorContext dlg;
    /// <summary>
    /// Height of pnMain saved by SaveLayoutState and put back by RestoreLayoutState.
    /// </summary>
    private int savedPanelHeight;
    /// <summary>
    /// Backing field of CloseMode; true means uncommitted changes exist and Apply is enabled.
    /// </summary>
    private bool _applys = true;
    private float _dbscale = 1f;
    /// <summary>
    /// Both texts are replaced by localized strings in ChangeUIResource. CloseMode then shows
    /// cancelText while changes are pending and closeText otherwise.
    /// </summary>
    private string cancelText = "C&nlose";
    private string closeText = "C&ancel";
    /// <summary>
    /// Tooltip texts for the arrow buttons, replaced by localized strings in ChangeUIResource.
    /// </summary>
    private string moveDownTip = "Move Down (Ctrl + Down Arrow)";
    private string moveUpTip = "Move Up (Ctrl + Up Arrow)";
    /// <summary>
    /// Far end of a keyboard range selection in MoveRuleSelection; -1 means no range extension has
    /// started.
    /// </summary>
    internal int pendingRuleIndex = -1;

    private IContainer components;
    private Button cancelButton;
    private Button okButton;
    private Label showRuleLabel;
    private RuleStyleComboBox showRuleCbox;
    private TableLayoutPanel pnMain;
    private Button btnDown;
    private Button btnUp;
    private Button deleteCFRuleButton;
    private Button editCFRuleButton;
    private Button newCFRuleButton;
    private Button applyCFButton;
    private ConditionalFormatPanel conditionFormattingPanel;
    private SplitContainer splitContainer;
    private Button duplicateRuleButton;

    #endregion


    //------------------------------------------------------------

    #region constructor


    public ConditionalFormattingManagerForm(RalraNo sp, SheetView sheet)
        : base(sp)
    {
        if (sp == null)
            this.Close();
        InitializeComponent();
        // Stops any in-cell edit, remembers the active sheet and cell so OnClosed can restore the
        // sheet on cancel, and sets CloseMode false so Apply starts disabled.
        if (spread != null)
        {
            spread.StopCellEditing();
            startSheet = sp.ActiveSheet;
            base.StartCell = startSheet.ActiveCell;
            CloseMode = false;
        }

        #region ResizeDialog
        // Makes the rule panel fit its required height. For example, if the panel needs 260 px and
        // Panel2 is 200 px, diff is 60 and both the minimum height and the height grow by 60; a
        // negative diff lowers them instead.
        if (splitContainer.Panel2.Height != this.conditionFormattingPanel.CalculateRequiredHeight())
        {
            int diff = this.conditionFormattingPanel.CalculateRequiredHeight() - splitContainer.Panel2.Height;
            this.MinimumSize = new Size(this.MinimumSize.Width, this.Height + diff);
            this.Height = this.MinimumSize.Height;
        }
        #endregion

        // Fills the combo box. Selecting index 0 there fires SelectedValueChanged, which builds
        // the panel rows and button states.
        SetSheetsInformation();
        visibleWhenDisableControlList.Add(this.applyCFButton);
        visibleWhenDisableControlList.Add(this.deleteCFRuleButton);
        visibleWhenDisableControlList.Add(this.editCFRuleButton);
        // Replaces the designer's texts with localized resources; the one-argument constructor
        // calls it again.
        ChangeUIResource();

        // Fits the layout panel to the client area minus a margin scaled by the factor that
        // ScaleControl recorded. At a factor of 1.5 the margin is 36 px, and the rule panel is 2
        // px narrower still.
        if (this.pnMain != null && !CompactMode)
        {
            this.pnMain.Width = this.ClientSize.Width - (int)Math.Ceiling(_dbscale * 24);
            this.conditionFormattingPanel.Width = this.pnMain.Width - 2;
        }

        // Non-client height (caption plus borders). The compact minimum height fits exactly one
        // text box plus the form padding, for example 39 + 23 + 0 + 0 = 62.
        int maxInsHeight = this.Height - this.ClientSize.Height;
        int intH = new ModelessTextBox().Height;
        _rDlgSizeMin = new System.Drawing.Size(DLG_WIDTH, maxInsHeight + intH + base.Padding.Top + base.Padding.Bottom);

        this.TextChanged += new EventHandler(CFManagerForm_TextChanged);
    }

    /// <summary>
    /// Any change of the form's Text marks changes as pending. If the active reference box holds
    /// text, it is tokenized against the spreadsheet control and any ranges found are passed to the
    /// panel.
    /// </summary>
    void CFManagerForm_TextChanged(object sender, EventArgs e)
    {
        CloseMode = true;
        var tb = ActiveTextBox?.TextBox;
        if (tb != null)
        {
            var r = tb.TokenizeFormula(tb.Text, SpreadControl);
            if (r != null && r.Length > 0) this.conditionFormattingPanel.ApplyRangeSelection(r);
        }
    }

    /// <summary>
    /// Delegates to the main constructor with no sheet, then reloads the localized texts.
    /// </summary>
    public ConditionalFormattingManagerForm(RalraNo sp)
        : this(sp, null)
    {
        ChangeUIResource();
    }

    #endregion


    //------------------------------------------------------------

    #region properties

    internal bool CloseMode
    {
        get
        {
            return _applys;
        }
        // Acts only on a real change and keeps the Apply button's Enabled state equal to the flag,
        // so Apply is clickable exactly while changes are pending.
        set
        {
            if (_applys != value)
            {
                _applys = this.applyCFButton.Enabled = value;
                if (_applys)
                {
                    this.cancelButton.Text = cancelText;
                    return;
                }
                this.cancelButton.Text = closeText;
            }
        }
    }

    /// <summary>
    /// Shows the pending tip 16 px below and to the right of the pointer. Clearing mouseDown makes
    /// later ticks of the still-running timer do nothing until the next hover.
    /// </summary>
    private void ToolTipTimer_Tick(object sender, EventArgs e)
    {
        if (this.ToolTipTimer.Interval == Tip_AutoPopDelay && this.mouseDown)
        {
            Point client = this.PointToClient(Control.MousePosition);
            Point tipLocation = new Point(client.X + 16, client.Y + 16);
            this.toolTip1.Show(this.mouseOnTipString, this, tipLocation, Tip_AutomaticDelay);
            this.mouseDown = false;
        }
    }

    /// <summary>
    /// Created lazily on the first hover; the callers set the timer interval before starting it.
    /// </summary>
    private void InitToolTip()
    {
        this.toolTip1 = new ToolTip();
        this.ToolTipTimer = new Timer();
        this.toolTip1.UseAnimation = true;
        this.toolTip1.AutoPopDelay = Tip_AutoPopDelay;
        this.toolTip1.AutomaticDelay = Tip_AutomaticDelay;
        this.ToolTipTimer.Tick += new EventHandler(ToolTipTimer_Tick);
    }

    /// <summary>
    /// Tracks hovering over the arrow buttons through the layout panel's own mouse moves. Bounds
    /// and pointer are compared in screen coordinates, and _mouseOn makes only the first move onto
    /// a given button start a new tip.
    /// </summary>
    private void pnMain_MouseMove(object sender, MouseEventArgs e)
    {
        Rectangle upBounds = this.pnMain.RectangleToScreen(this.btnUp.Bounds);
        Rectangle downBounds = this.pnMain.RectangleToScreen(this.btnDown.Bounds);
        Point location = this.pnMain.PointToScreen(e.Location);
        if (upBounds.Contains(location) && this._mouseOn != 0)
        {
            this.mouseOnTipString = this.moveUpTip;
            this.mouseDown = true;
            this._mouseOn = 0;
        }
        else if (downBounds.Contains(location) && this._mouseOn != 1)
        {
            this.mouseOnTipString = this.moveDownTip;
            this.mouseDown = true;
            this._mouseOn = 1;
        }
        // Restarts the delay. Stopping the timer and hiding any visible tip first means the new
        // tip appears one full Tip_AutoPopDelay after this hover began.
        if (this.mouseDown)
        {
            if (this.toolTip1 == null)
            {
                InitToolTip();
            }
            this.ToolTipTimer.Stop();
            this.toolTip1.Hide(this);
            this.ToolTipTimer.Interval = Tip_AutoPopDelay;
            this.ToolTipTimer.Start();
        }
    }

    /// <summary>
    /// Forgetting the last button lets the next entry onto either arrow start a tip again.
    /// </summary>
    private void pnMain_MouseLeave(object sender, EventArgs e)
    {
        this._mouseOn = -1;
        this.mouseDown = false;
    }

    /// <summary>
    /// Same restart sequence as the panel mouse-move handler, triggered when the pointer enters the
    /// down button itself.
    /// </summary>
    private void btnDown_MouseEnter(object sender, EventArgs e)
    {
        if (this.toolTip1 == null)
        {
            InitToolTip();
        }
        this.mouseOnTipString = this.moveDownTip;
        this.mouseDown = true;
        this.ToolTipTimer.Stop();
        this.toolTip1.Hide(this);
        this.ToolTipTimer.Interval = Tip_AutoPopDelay;
        this.ToolTipTimer.Start();
    }

    /// <summary>
    /// Counterpart of the down-button handler for the up button.
    /// </summary>
    private void btnUp_MouseEnter(object sender, EventArgs e)
    {
        if (this.toolTip1 == null)
        {
            InitToolTip();
        }
        this.mouseOnTipString = this.moveUpTip;
        this.mouseDown = true;
        this.ToolTipTimer.Stop();
        this.toolTip1.Hide(this);
        this.ToolTipTimer.Interval = Tip_AutoPopDelay;
        this.ToolTipTimer.Start();
    }

    /// <summary>
    /// Explicit interface event stored in _cfChangedHandler; OnCFChanged raises it.
    /// </summary>
    event EventHandler INotifyDataChanged.Changed
    {
        add { _cfChangedHandler += value; }
        remove { _cfChangedHandler -= value; }
    }

    /// <summary>
    /// Called from ApplyRuleChanges after each sheet's undo action has been performed.
    /// </summary>
    void OnCFChanged()
    {
        if (_cfChangedHandler != null)
        {
            _cfChangedHandler(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Records the horizontal scale factor for the constructor's width calculation and scales the
    /// fixed splitter distance with it, for example 32 × 1.5 = 48.
    /// </summary>
    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
        _dbscale = factor.Width;
        base.ScaleControl(factor, specified);

        if (this.splitContainer != null)
            this.splitContainer.SplitterDistance = (int)Math.Round(this.splitContainer.SplitterDistance * _dbscale);
    }

    internal RalraNo SpreadControl { get { return spread; } }

    /// <summary>
    /// Exposes the base text-box entry handling to ValidateFormula.
    /// </summary>
    internal void ForwardTextBoxEnter(string value)
    {
        base.OnActivatingTextBoxEnter(value);
    }

    /// <summary>
    /// モデルレスフォームのオーナフォームを参照/設定します。
    /// </summary>
    internal Form OwnerForm
    {
        get
        {
            return _parentForm;
        }
        set
        {
            // Assigns only when the reference differs; the owner form is later passed to the
            // editor dialog's Show call.
            if (_parentForm != value)
            {
                _parentForm = value;
            }
        }
    }

    #endregion

    /// <summary>
    /// After the base refresh, and only while this form is visible, activates the sheet of the
    /// selected combo entry and hands the active text box's reference tokens to the panel.
    /// </summary>
    internal override void RefreshSheetState()
    {
        base.RefreshSheetState();
        if (!this.IsDisposed && this.Visible)
        {
            spread.ActiveSheet = SelectedSheet;
            this.conditionFormattingPanel.ApplyRangeSelection(ActiveTextBox?.TextBox.ReferenceTokenArray);
        }
    }

    /// <summary>
    /// For each selection entry that spans rows 0 through RowCount with Column and ColumnCount of
    /// -1, sets Row and RowCount to -1 so both axes use the -1 "whole" form. For a 500-row sheet,
    /// (0, -1, 500, -1) becomes (-1, -1, -1, -1).
    /// </summary>
    internal void ClearFullSheetSelection()
    {
        spread.ActiveSheet = SelectedSheet;
        for (int i = 0; i < spread.ActiveSheet.SelectionModel.Count; i++)
        {
            if (spread.ActiveSheet.SelectionModel[i].Row == 0 &&
                spread.ActiveSheet.SelectionModel[i].RowCount == spread.ActiveSheet.RowCount &&
                spread.ActiveSheet.SelectionModel[i].Column == -1 &&
                spread.ActiveSheet.SelectionModel[i].ColumnCount == -1)
            {
                spread.ActiveSheet.SelectionModel[i].Row = -1;
                spread.ActiveSheet.SelectionModel[i].RowCount = -1;
            }
        }
        this.conditionFormattingPanel.ApplyRangeSelection(ActiveTextBox?.TextBox.ReferenceTokenArray);
    }

    /// <summary>
    /// Delegates to the panel, which recomputes the range text of that row.
    /// </summary>
    internal void InsertRuleRow(RuleItemControl item)
    {
        this.conditionFormattingPanel.UpdateRuleRangeText(item);
    }

    /// <summary>
    /// Moves focus to the active text box before the base reacts to a compact-mode switch.
    /// </summary>
    protected override void OnPropertyChanged(PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "CompactMode")
        {
            ActiveTextBox.Focus();
        }
        base.OnPropertyChanged(e);
    }



    #region private method
    /// <summary>
    /// Rebuilds the combo entries. With no sheets the combo stays empty and nothing is selected.
    /// Otherwise entries 0 and 1 start as the two placeholder strings and become RuleGroup objects
    /// only when the start sheet is among the listed sheets. A sheet is listed only when its
    /// IsCalculationSuspended flag is true.
    /// </summary>
    private void SetSheetsInformation()
    {
        if (spread != null)
        {
            this.showRuleCbox.Items.Clear();
            int intSheetCount = spread.Sheets.Count;
            if (intSheetCount <= 0)
            {
                return;
            }
            this.showRuleCbox.Items.AddRange(new object[] { CURRENT_SELECTION_STRING, THIS_WORKSHEET_STRING });

            startSheet = (startSheet == null) ? spread.ActiveSheet : startSheet;
            //Item[0] is current selection,Item[1] is ThisWorksheet,other items is just sheet info

            RuleGroup objsheetinfo2 = null;


            if (intSheetCount >= 1)
            {
                for (int i = 0; i < intSheetCount; i++)
                {
                    SheetView _sheetView = spread.Sheets[i];
                    if (_sheetView.IsCalculationSuspended)
                    {
                        if (_sheetView.SheetName == startSheet.SheetName)
                        {
                            // The whole-sheet entry is keyed by the localized label and loads its
                            // rules lazily. The selection entry built next reads that entry's
                            // Rules, which triggers the load, and keeps only the rules touching
                            // the start sheet's selected ranges.
                            objsheetinfo2 = new RuleGroup(this, spread, startSheet, THIS_WORKSHEET_STRING);
                            this.showRuleCbox.Items[1] = objsheetinfo2;
                            CellRange[] sheetSelections = startSheet.GetSelections();
                            RuleGroup objsheetinfo = new RuleGroup(objsheetinfo2, sheetSelections);
                            // The copying constructor takes the base entry's key, so the selection
                            // key has to be set afterwards.
                            objsheetinfo.SheetKey = CURRENT_SELECTION_STRING;
                            this.showRuleCbox.Items[0] = objsheetinfo;
                        }
                        else
                        {
                            // Entries for other sheets are keyed by sheet name, so GetSheetName
                            // returns that name even though the start sheet is passed as their
                            // sheet.
                            objsheetinfo2 = new RuleGroup(this, spread, startSheet, _sheetView.SheetName);
                            this.showRuleCbox.Items.Add(objsheetinfo2);
                        }
                    }
                }
            }
            // Selecting index 0 raises SelectedValueChanged, which rebuilds the panel from the
            // selection entry.
            this.showRuleCbox.SelectedIndex = 0;
        }
    }



    private void ChangeUIResource()
    {
        ResourceManager CFResources = null;
        CFResources = SpreadResources.ConditionalFormattingManager;

        this.applyCFButton.Text = CFResources.GetString("btApplies.Text");
        this.deleteCFRuleButton.Text = CFResources.GetString("btDeleteRule.Text");
        this.editCFRuleButton.Text = CFResources.GetString("btEditRule.Text");
        this.newCFRuleButton.Text = CFResources.GetString("btNewRule.Text");
        this.duplicateRuleButton.Text = CFResources.GetString("btDuplicateRule.Text");

        // The chained assignment shows the close text right away, which matches CloseMode being
        // false after construction.
        this.cancelButton.Text = this.closeText = CFResources.GetString("Button.Close");
        this.cancelText = CFResources.GetString("Button.Cancel");
        this.showRuleLabel.Text = CFResources.GetString("lbFormattingRule.Text");

        this.Text = CFResources.GetString("this.Text");

        moveDownTip = CFResources.GetString("cfManager_bt_down");
        moveUpTip = CFResources.GetString("cfManager_bt_up");
    }


    /// <summary>
    /// Rebuilds the rows against the sheet active at show time and then clears that sheet's
    /// selection; the selection entry keeps the ranges captured during construction. The three
    /// bottom buttons get the widest preferred width, for example 75, 88 and 80 give 88 each. Any
    /// exception is reported in a message box.
    /// </summary>
    protected override void OnShown(EventArgs e)
    {
        try
        {
            startSheet = spread.ActiveSheet;
            this.conditionFormattingPanel.RebuildItems();
            this.spread.ActiveView.Sheet.ClearSelection();
            int Buttonwidth = Math.Max(applyCFButton.PreferredSize.Width, Math.Max(this.cancelButton.PreferredSize.Width, this.okButton.PreferredSize.Width));
            applyCFButton.Width = Buttonwidth;
            this.cancelButton.Width = Buttonwidth;
            this.okButton.Width = Buttonwidth;
            base.OnShown(e);
            this.spread.ActiveView.IsModelessFormShowing = true;
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message, Text);
        }
    }

    /// <summary>
    /// Commits pending rule states to the sheet models, but only while CloseMode is true. Entry 0
    /// is skipped because it holds the same state objects as the start sheet's entry, so each state
    /// is written once. When the library's Style legacy flag is clear, the highlight rule branches
    /// copy each state's style and gradient into the rule's differential format.
    /// </summary>
    internal void ApplyRuleChanges()
    {
        if (!this.CloseMode) return;

        ConditionalFormattingUndoAction undoAction = null;
        int intSheetIndex = 1;
        RuleGroup objSheetInfo = null;
        string strSheetToCommitRules = string.Empty;

        // Remembered so the combo selection and the panel row can be restored after every entry is
        // rebuilt at the end.
        int selectedIndex = this.showRuleCbox.SelectedIndex;
        int currentRowIndex = this.conditionFormattingPanel.SelectedIndex;
        bool hasChanges = false;

        bool legacyStyle = ((this.spread.LegacyBehaviors & LegacyBehaviors.Style) == 0);

        for (intSheetIndex = 1; intSheetIndex < this.showRuleCbox.Items.Count; intSheetIndex++)
        {
            objSheetInfo = this.showRuleCbox.Items[intSheetIndex] as RuleGroup;
            strSheetToCommitRules = objSheetInfo.GetSheetName();
            // May be null when the model is not the concrete type; in that case the new-rule
            // branch uses the interface's Add instead.
            var cfModel = spread.Sheets[strSheetToCommitRules].Models.ConditionalFormatting as ConditionalFormattingModel;
            objSheetInfo = this.showRuleCbox.Items[intSheetIndex] as RuleGroup;

            #region foreach rule in Rules
            for (int pIndex = 0; (pIndex < objSheetInfo.Rules.Count); pIndex++)
            {
                // Existing rules whose state reports HasChanges always end this iteration with
                // continue, so only unchanged states reach the add and remove checks below.
                if ((objSheetInfo.Rules[pIndex].ChangeKind == Orientation2.Left) || objSheetInfo.Rules[pIndex].IsChanged)
                {
                    if (objSheetInfo.Rules[pIndex].HasChanges)
                    {
                        // The rule moves to a new formatting object built from the state's
                        // OriginalRanges. The state at this index is replaced by a wrapper around
                        // it, so the checks that follow read that new state.
                        if (objSheetInfo.Rules[pIndex].RangesChanged)
                        {
                            objSheetInfo.Rules[pIndex].Owner.Remove(objSheetInfo.Rules[pIndex].OriginalRule);
                            var para = new ConditionalFormatting((IEnumerable<CellRange>)objSheetInfo.Rules[pIndex].OriginalRanges);
                            para.ResetCommit(objSheetInfo.Rules[pIndex].Rule, true);
                            var editedProxy = new ConditionalRuleState(spread.Sheets[strSheetToCommitRules], objSheetInfo.Rules[pIndex], para);
                            objSheetInfo.Rules[pIndex] = editedProxy;
                            spread.Sheets[strSheetToCommitRules].Models.ConditionalFormatting.Add(para);
                            var r = objSheetInfo.Rules[pIndex].Rule;
                            if (r is HighlightConditionalFormattingRule && legacyStyle)
                            {
                                var odf = (GrapeCity.Spreadsheet.ClassicCfRule)((HighlightConditionalFormattingRule)r).InnerRule;
                                var style = objSheetInfo.Rules[pIndex].StyleFormat;
                                var gf = objSheetInfo.Rules[pIndex].GradientFill;
                                if (SCConditionFormattingExtensions.GetFormatConditions(odf) != null)
                                    ConditionalFormattingUtils.CopyToDifferentialFormat(spread.Workbook, odf.Formatting, ref style, ref gf);
                            }
                            hasChanges = true;
                        }

                        // Swaps the rule inside its owner. The old rule's formatting is read into
                        // a backup first; after the state's style has been written into the new
                        // rule, the backup is stored back into the state.
                        if (objSheetInfo.Rules[pIndex].RuleReplaced && objSheetInfo.Rules[pIndex].ChangeKind == Orientation2.Left)
                        {
                            var backupRule = objSheetInfo.Rules[pIndex].OriginalRule;
                            var backupStyle = GrapeCity.Spreadsheet.StyleFormat.Empty;
                            var backupGf = GrapeCity.Spreadsheet.GradientFillEffect.Empty;
                            if (backupRule is HighlightConditionalFormattingRule && legacyStyle)
                            {
                                var odf = (GrapeCity.Spreadsheet.ClassicCfRule)((HighlightConditionalFormattingRule)backupRule).InnerRule;
                                if (SCConditionFormattingExtensions.GetFormatConditions(odf) != null)
                                    ConditionalFormattingUtils.CopyFromDifferentialFormat(spread.Workbook, odf.Formatting, ref backupStyle, ref backupGf);
                            }
                            objSheetInfo.Rules[pIndex].Owner.Remove(objSheetInfo.Rules[pIndex].OriginalRule);
                            objSheetInfo.Rules[pIndex].Owner.ResetCommit(objSheetInfo.Rules[pIndex].Rule, true);
                            var replacedRule = objSheetInfo.Rules[pIndex].Rule;
                            if (replacedRule is HighlightConditionalFormattingRule && legacyStyle)
                            {
                                var odf = (GrapeCity.Spreadsheet.ClassicCfRule)((HighlightConditionalFormattingRule)replacedRule).InnerRule;
                                var style = objSheetInfo.Rules[pIndex].StyleFormat;
                                var gf = objSheetInfo.Rules[pIndex].GradientFill;

                                if (SCConditionFormattingExtensions.GetFormatConditions(odf) != null)
                                {
                                    ConditionalFormattingUtils.CopyToDifferentialFormat(spread.Workbook, odf.Formatting, ref style, ref gf);
                                    objSheetInfo.Rules[pIndex].StyleFormat = backupStyle;
                                    objSheetInfo.Rules[pIndex].GradientFill = backupGf;
                                }
                            }


                            hasChanges = true;
                            continue;
                        }
                        // The owner is emptied and receives only the replacing rule, so any other
                        // rules of that formatting object are dropped from it.
                        if (objSheetInfo.Rules[pIndex].RuleReplaced)
                        {
                            objSheetInfo.Rules[pIndex].Owner.Clear();
                            objSheetInfo.Rules[pIndex].Owner.Add(objSheetInfo.Rules[pIndex].Rule);
                            var newRule = objSheetInfo.Rules[pIndex].Rule;

                            if (newRule is HighlightConditionalFormattingRule && legacyStyle)
                            {
                                var odf = (GrapeCity.Spreadsheet.ClassicCfRule)((HighlightConditionalFormattingRule)newRule).InnerRule;
                                var style = objSheetInfo.Rules[pIndex].StyleFormat;
                                var gf = objSheetInfo.Rules[pIndex].GradientFill;

                                if (SCConditionFormattingExtensions.GetFormatConditions(odf) != null)
                                    ConditionalFormattingUtils.CopyToDifferentialFormat(spread.Workbook, odf.Formatting, ref style, ref gf);
                            }

                            hasChanges = true;
                            continue;
                        }
                        if (objSheetInfo.Rules[pIndex].PriorityChanged)
                        {
                            objSheetInfo.Rules[pIndex].OriginalRule.Priority = objSheetInfo.Rules[pIndex].RulePriority;
                            hasChanges = true;
                        }
                        // The original rule must implement the stop-if-true interface; otherwise
                        // the cast throws and the calling click handler shows the message.
                        if (!objSheetInfo.Rules[pIndex].StopIfTrueChanged)
                        {
                            continue;
                        }
                        ((IStopablePrePaintConditionalFormattingRule)objSheetInfo.Rules[pIndex].OriginalRule).StopIfTrue = objSheetInfo.Rules[pIndex].RuleStopIfTrue;
                        hasChanges = true;
                        continue;
                    }
                }

                // New rules from New or Duplicate. IsChanged is set first, so a later Apply takes
                // the edited-rule path and does not add the rule a second time.
                if ((objSheetInfo.Rules[pIndex].ChangeKind == Orientation2.Auto) && !objSheetInfo.Rules[pIndex].IsChanged)
                {
                    objSheetInfo.Rules[pIndex].IsChanged = true;
                    objSheetInfo.Rules[pIndex].Owner.Clear();
                    IConditionalFormattingRule rule = objSheetInfo.Rules[pIndex].Rule;
                    objSheetInfo.Rules[pIndex].Owner.Add(rule);
                    if (cfModel != null)
                    {
                        cfModel.AddInternal(false, objSheetInfo.Rules[pIndex].Owner, true);
                    }
                    else
                    {
                        // The rule's priority is read before the public Add and written back
                        // afterwards, so it ends as it was before the call.
                        var priorityBackup = rule.Priority;
                        spread.Sheets[strSheetToCommitRules].Models.ConditionalFormatting.Add(objSheetInfo.Rules[pIndex].Owner);
                        rule.Priority = priorityBackup;
                    }
                    if (rule is HighlightConditionalFormattingRule && legacyStyle)
                    {
                        var odf = (GrapeCity.Spreadsheet.ClassicCfRule)((HighlightConditionalFormattingRule)rule).InnerRule;
                        var style = objSheetInfo.Rules[pIndex].StyleFormat;
                        var gf = objSheetInfo.Rules[pIndex].GradientFill;

                        if (SCConditionFormattingExtensions.GetFormatConditions(odf) != null)
                            ConditionalFormattingUtils.CopyToDifferentialFormat(spread.Workbook, odf.Formatting, ref style, ref gf);
                    }

                    hasChanges = true;
                }
                else if (objSheetInfo.Rules[pIndex].ChangeKind == Orientation2.Right)
                {
                    objSheetInfo.Rules[pIndex].Owner.Remove(objSheetInfo.Rules[pIndex].OriginalRule);
                    hasChanges = true;
                }
            }
            #endregion

            // One undo action per changed sheet, built from every state of that sheet. Both
            // modeless flags are false while the action runs; the showing flag is then restored,
            // and the selecting flag stays false.
            if (hasChanges)
            {
                undoAction = new ConditionalFormattingUndoAction(objSheetInfo.Rules.ToArray());
                hasChanges = false;
                bool isModelessFormShowing = spread.ActiveView.IsModelessFormShowing;
                spread.ActiveView.IsModelessFormShowing = false;
                spread.ActiveView.IsModelessSelecting = false;
                spread.UndoManager.PerformUndoAction(undoAction);
                OnCFChanged();
                spread.ActiveView.IsModelessFormShowing = isModelessFormShowing;
            }
        }

        // Reloads every entry from the updated models, which also drops all committed states, then
        // puts the user's combo choice and row back and focuses that row.
        this.SetSheetsInformation();

        this.showRuleCbox.SelectedIndex = selectedIndex;
        this.conditionFormattingPanel.SelectedIndex = currentRowIndex;
        if (this.conditionFormattingPanel.SelectedItem != null)
        {
            ((RuleItemControl)this.conditionFormattingPanel.SelectedItem).Focus();
        }
    }

    /// <summary>
    /// Compares the four fields exactly without treating -1 as "whole", so (-1, -1, -1, -1) and (0,
    /// 0, 500, 26) count as different.
    /// </summary>
    internal bool AreRangesDifferent(CellRange original, CellRange target)
    {
        if (original.Row != target.Row ||
            original.Column != target.Column ||
            original.RowCount != target.RowCount ||
            original.ColumnCount != target.ColumnCount)
            return true;
        return false;
    }

    /// <summary>
    /// Compares exact runtime types, so a derived rule type counts as different from its base type.
    /// </summary>
    internal bool HasDifferentRuleType(IConditionalFormattingRule originalRule, IConditionalFormattingRule targetRule)
    {
        return (originalRule.GetType() != targetRule.GetType());
    }

    /// <summary>
    /// Activates the start sheet and opens the editor on the state's rule, style and gradient. This
    /// form is hidden until the editor closes. The closed handler is attached on every call and
    /// removes itself when it runs.
    /// </summary>
    internal void EditRule(ConditionalRuleState activedProxyTag)
    {
        this.cfRuleProxyForEditingRule = activedProxyTag;
        spread.ActiveSheet = StartSheet;
        if (dlg == null || dlg.IsDisposed)
        {
            dlg = new RuleEditorContext(spread, activedProxyTag.Rule, activedProxyTag.StyleFormat, activedProxyTag.GradientFill);
        }
        dlg.ReadProxy = true;

        dlg.FormClosed += new FormClosedEventHandler(cfEdit_FormClosed);
        this.Hide();
        dlg.Show(this.OwnerForm);
    }

    /// <summary>
    /// On OK, the edited rule keeps the old priority so the order does not change. A clone is
    /// stored because the dialog is disposed below. Afterwards focus returns to the selected row
    /// and then moves to the next tab stop, and this form is shown again.
    /// </summary>
    void cfEdit_FormClosed(object sender, FormClosedEventArgs e)
    {
        dlg.FormClosed -= cfEdit_FormClosed;

        var cfRuleDialog = (RuleEditorContext)sender;
        if (cfRuleDialog.DialogResult == DialogResult.OK)
        {
            cfRuleDialog.InitRule.Priority = this.cfRuleProxyForEditingRule.Rule.Priority;
            this.cfRuleProxyForEditingRule.Rule = (IConditionalFormattingRule)cfRuleDialog.InitRule.Clone();
            this.cfRuleProxyForEditingRule.GradientFill = cfRuleDialog.GradientFillEffect;
            this.cfRuleProxyForEditingRule.StyleFormat = cfRuleDialog.StyleFormat;
            ((RuleItemControl)this.conditionFormattingPanel.SelectedItem).Rule = cfRuleProxyForEditingRule;
            this.conditionFormattingPanel.Update();
            CloseMode = true;
        }

        dlg.ReadProxy = false;
        cfRuleDialog.Dispose();

        if (this.conditionFormattingPanel.SelectedItem != null)
        {
            this.ActiveControl = (RuleItemControl)this.conditionFormattingPanel.SelectedItem;
            ((RuleItemControl)this.conditionFormattingPanel.SelectedItem).Focus();
            this.SelectNextControl(this.conditionFormattingPanel.SelectedItem, true, true, true, true);
        }

        base.Show();
    }

    /// <summary>
    /// Resolves the combo selection to a sheet by name; both placeholder entries resolve to the
    /// start sheet.
    /// </summary>
    internal SheetView SelectedSheet { get { return spread.Sheets[((RuleGroup)showRuleCbox.SelectedItem).GetSheetName()]; } }

    internal SheetView StartSheet { get { return startSheet; } }

    /// <summary>
    /// isShift true moves toward row 0. With isFocus true, the first call selects the current row
    /// as anchor and its neighbour, then later calls move the far end. Moving back toward the
    /// anchor deselects the current far end, and moving away selects one row more. For example,
    /// anchor 2 and two downward calls give pending 3 and then 4; an upward call then deselects 4
    /// and leaves pending at 3.
    /// </summary>
    internal void MoveRuleSelection(bool isShift, bool isFocus)
    {
        int num = isShift ? -1 : 1;
        int selectedRuleNo = this.conditionFormattingPanel.SelectedIndex;
        if (isFocus)
        {
            if (this.pendingRuleIndex == -1)
            {
                ((RuleItemControl)this.conditionFormattingPanel.GetItemAt(selectedRuleNo)).Select(true, true);
                if (isShift)
                {
                    // At the top or bottom row no neighbour exists, so pendingRuleIndex stays -1
                    // and the next call starts over.
                    if (selectedRuleNo > 0)
                    {
                        ((RuleItemControl)this.conditionFormattingPanel.GetItemAt(selectedRuleNo - 1)).Select(false, false);
                        this.pendingRuleIndex = selectedRuleNo - 1;
                    }
                }
                else if (selectedRuleNo < this.conditionFormattingPanel.ItemCount - 1)
                {
                    ((RuleItemControl)this.conditionFormattingPanel.GetItemAt(selectedRuleNo + 1)).Select(false, false);
                    this.pendingRuleIndex = selectedRuleNo + 1;
                }
            }
            else
            {
                if (isShift)
                {
                    if (this.pendingRuleIndex > 0)
                    {
                        if (this.pendingRuleIndex > selectedRuleNo)
                        {
                            ((RuleItemControl)this.conditionFormattingPanel.GetItemAt(this.pendingRuleIndex--)).Deselect();
                        }
                        else
                        {
                            ((RuleItemControl)this.conditionFormattingPanel.GetItemAt(--this.pendingRuleIndex)).Select(false, false);
                        }
                    }
                }
                else if (this.pendingRuleIndex < this.conditionFormattingPanel.ItemCount - 1)
                {
                    if (this.pendingRuleIndex < selectedRuleNo)
                    {
                        ((RuleItemControl)this.conditionFormattingPanel.GetItemAt(this.pendingRuleIndex++)).Deselect();
                    }
                    else
                    {
                        ((RuleItemControl)this.conditionFormattingPanel.GetItemAt(++this.pendingRuleIndex)).Select(false, false);
                    }
                }
            }
        }
        else
        {
            // Without isFocus, the single selection simply moves one row in the chosen direction.
            this.conditionFormattingPanel.SelectedIndex = selectedRuleNo + num;

        }
        this.conditionFormattingPanel.ScrollSelectedIntoView(isFocus, isShift);

        UpdateButtonStates();
    }



    /// <summary>
    /// Trims '=' from both ends and parses the text in the selected sheet's formula context at cell
    /// (0, 0), using A1 style when the workbook set uses A1 references. Only text that produces an
    /// expression is forwarded to the text-box entry handling; parse exceptions are swallowed.
    /// </summary>
    internal void ValidateFormula(string str)
    {
        if (spread != null && !CompactMode)
        {
            GrapeCity.Spreadsheet.Worksheet w = SelectedSheet.Worksheet;
            GrapeCity.CalcEngine.FormulaEngine formula = null;
            if (w != null)
            {
                formula = w.Workbook.FormulaEngine;
                formula.EnterContext(w, 0, 0, w.WorkbookSet.CalculationEngine.ReferenceStyle == GrapeCity.Spreadsheet.ReferenceStyle.A1);
            }

            try
            {
                GrapeCity.CalcEngine.Expression exp = null;
                formula.Parse(str.Trim('='), out exp, false);
                if (w != null) formula.ExitContext();
                if (exp != null)
                {
                    this.ForwardTextBoxEnter(str.Trim('='));
                }
            }
            catch
            {
                //do nothing
            }
        }
    }

    /// <summary>
    /// Called from outside this form, for example by the panel, to set the up arrow state.
    /// </summary>
    internal void SetMoveUpEnabled(bool flag)
    {
        this.btnUp.Enabled = flag;
    }

    internal void SetMoveDownEnabled(bool flag)
    {
        this.btnDown.Enabled = flag;
    }

    /// <summary>
    /// Starts at index 1 so that entry 0's filtered list is never returned. The list is returned
    /// live, so inserts into it change that entry; the result is null when no entry matches.
    /// </summary>
    internal List<ConditionalRuleState> GetRulesForSheet(string sheetName)
    {
        for (var i = 1; i < showRuleCbox.Items.Count; i++)
        {
            if (((RuleGroup)showRuleCbox.Items[i]).GetSheetName() == sheetName)
                return ((RuleGroup)showRuleCbox.Items[i]).Rules;
        }
        return null;
    }
    #endregion

    /// <summary>
    /// Falls back to the selected entry's list whenever the cache is null or empty, so an empty
    /// cache is re-read on each access.
    /// </summary>
    internal List<ConditionalRuleState> CurrentRules
    {
        get
        {
            if (rules == null || rules.Count == 0)
            {
                rules = ((RuleGroup)showRuleCbox.SelectedItem).Rules;
            }
            return rules;
        }
    }

    /// <summary>
    /// Ignored in compact mode; otherwise lets selections made on the sheet feed this modeless
    /// form.
    /// </summary>
    internal void EnableRangeSelecting()
    {
        if (spread != null && !CompactMode)
        {
            spread.ActiveView.IsModelessSelecting = true;
        }
    }

    internal void ResetRangeSelection()
    {
        if (spread != null && !CompactMode)
        {
            spread.ActiveView.Sheet.ClearSelection();
            spread.ActiveView.IsModelessSelecting = false;
        }
    }

    /// <summary>
    /// Works from the selected entry's count of rules not marked deleted. With 0 rules every button
    /// is off. With 1 rule edit, delete and duplicate are on and the arrows are off. With 2 or
    /// more, up is off only on the first row, down is off only on the last row, and edit is off
    /// while several rows are checked.
    /// </summary>
    internal void UpdateButtonStates()
    {

        //if the condition formatting is emptry,disable all direction button
        int currentSheet = ((RuleGroup)showRuleCbox.SelectedItem).VisibleRuleCount;

        if (CurrentRules == null || currentSheet <= 1)
        {
            this.duplicateRuleButton.Enabled = false;
            this.editCFRuleButton.Enabled = false;
            this.deleteCFRuleButton.Enabled = false;
            if (currentSheet == 1)
            {
                this.editCFRuleButton.Enabled = true;
                this.deleteCFRuleButton.Enabled = true;
                this.duplicateRuleButton.Enabled = true;
                this.conditionFormattingPanel.Enabled = true;
            }
            this.btnUp.Enabled = false;
            this.btnDown.Enabled = false;
            return;
        }

        this.deleteCFRuleButton.Enabled = true;
        this.duplicateRuleButton.Enabled = true;

        if (this.conditionFormattingPanel.SelectedIndex > 0)
            this.btnUp.Enabled = true;
        else
            this.btnUp.Enabled = false;

        if (this.conditionFormattingPanel.SelectedIndex < this.conditionFormattingPanel.ItemCount - 1)
            this.btnDown.Enabled = true;
        else
            this.btnDown.Enabled = false;

        if (this.conditionFormattingPanel.HasMultipleCheckedItems())
        {
            this.editCFRuleButton.Enabled = false;
        }
        else
        {
            this.editCFRuleButton.Enabled = true;
        }
    }

    /// <summary>
    /// Disables every rule button first, so they stay off if the rebuild throws; then it re-caches
    /// the entry's rules, clears the sheet selection and rebuilds the rows.
    /// </summary>
    private void cbFormattingRules_SelectedValueChanged(object sender, EventArgs e)
    {
        try
        {
            this.editCFRuleButton.Enabled = false;
            this.deleteCFRuleButton.Enabled = false;
            this.duplicateRuleButton.Enabled = false;
            this.btnUp.Enabled = false;
            this.btnDown.Enabled = false;
            this.rules = ((RuleGroup)showRuleCbox.SelectedItem).Rules;

            this.ResetRangeSelection();

            this.conditionFormattingPanel.RebuildItems();
            UpdateButtonStates();
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message, Text);
        }
    }


    /// <summary>
    /// Runs the grow-only resize on every layout pass.
    /// </summary>
    protected override void OnLayout(LayoutEventArgs e)
    {
        base.OnLayout(e);
        this.ResizeDialog();
    }
    /// <summary>
    /// Only grows the form: a panel needing 300 px inside a 240 px Panel2 raises the minimum height
    /// and the height by 60, while a surplus is left as is.
    /// </summary>
    private void ResizeDialog()
    {
        if (this.splitContainer.Panel2.Height < this.conditionFormattingPanel.CalculateRequiredHeight())
        {
            int diff = this.conditionFormattingPanel.CalculateRequiredHeight() - this.splitContainer.Panel2.Height;
            this.MinimumSize = new Size(this.MinimumSize.Width, this.Height + diff);
            this.Height = this.MinimumSize.Height;
        }
    }
    /// <summary>
    /// Commits, refreshes and closes with OK. If the commit throws, the message is shown and the
    /// form stays open.
    /// </summary>
    private void okButton_Click(object sender, EventArgs e)
    {
        try
        {
            this.ApplyRuleChanges();
            spread.Refresh();
            DialogResult = DialogResult.OK;
            this.Close();
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message, Text);
        }
    }

    private void CancelButton_Click(object sender, EventArgs e)
    {
        this.DialogResult = DialogResult.Cancel;
        this.Close();
    }

    /// <summary>
    /// On any close without OK, the start sheet becomes active again if it still exists and is not
    /// already active, and sheet selections are cleared. Rules committed earlier through Apply stay
    /// in place. The modeless flags are reset in every case, and the editor and event handlers are
    /// released.
    /// </summary>
    protected override void OnClosed(EventArgs e)
    {
        if (spread != null)
        {
            if (DialogResult != System.Windows.Forms.DialogResult.OK)
            {
                if (startSheet != null && spread.Sheets.Contains(startSheet) && startSheet != spread.ActiveSheet)
                {
                    spread.ActiveSheet = startSheet;
                }
            }

            if (DialogResult != System.Windows.Forms.DialogResult.OK)
            {
                this.ClearSelectionInSheets(spread);
            }
            spread.ActiveView.IsModelessFormShowing = false;
            spread.ActiveView.IsModelessSelecting = false;
            spread.Invalidate();
        }

        if (dlg != null) dlg.Dispose();
        if (ToolTipTimer != null)
            ToolTipTimer.Tick -= new EventHandler(this.ToolTipTimer_Tick);

        TextChanged -= new EventHandler(CFManagerForm_TextChanged);
        base.OnClosed(e);

    }

    /// <summary>
    /// Lets the panel delete the checked rows and drops the cached list, so CurrentRules reads it
    /// again; the change stays pending until committed.
    /// </summary>
    internal void ResetRules()
    {
        try
        {
            this.conditionFormattingPanel.DeleteMarkedItems();
            this.rules = null;
            CloseMode = true;
            UpdateButtonStates();
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message, Text);
        }
    }

    internal void OnDeleteRuleClicked(object sender, EventArgs e)
    {
        this.ResetRules();
    }

    /// <summary>
    /// Commits without closing, then sets CloseMode false, which disables Apply and switches the
    /// cancel button to its close text.
    /// </summary>
    private void btApplies_Click(object sender, EventArgs e)
    {
        try
        {
            this.ApplyRuleChanges();
            spread.Refresh();
            CloseMode = false;
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message, Text);
        }
    }

    /// <summary>
    /// Hides this form while the editor is open; the closed handler shows it again.
    /// </summary>
    private void NewCFRule_Click(object sender, EventArgs e)
    {
        if (dlg == null || dlg.IsDisposed)
        {
            dlg = new RuleEditorContext(spread);
            dlg.ReadProxy = true;
        }

        dlg.FormClosed += new System.Windows.Forms.FormClosedEventHandler(HighlightRuleDialog_FormClosed);
        this.Hide();
        dlg.Show(this.OwnerForm);
    }

    /// <summary>
    /// On OK, the new rule covers the start sheet's current selections; with no selection nothing
    /// is added. A priority-1 clone goes to the front of the start sheet's list and of the list
    /// shown in the panel, marked Auto so that ApplyRuleChanges adds it to the model. Style and
    /// gradient are kept only for highlight rules when the Style legacy flag is clear.
    /// </summary>
    private void HighlightRuleDialog_FormClosed(object sender, FormClosedEventArgs e)
    {
        dlg.FormClosed -= HighlightRuleDialog_FormClosed;

        var diag = (RuleEditorContext)sender;
        if (diag.DialogResult == DialogResult.OK && diag.InitRule != null)
        {
            CellRange[] cellRanges = startSheet.GetSelections();
            if (cellRanges.Length != 0)
            {
                string sheetName = startSheet.SheetName;
                var cf = new ConditionalFormatting((IEnumerable<CellRange>)cellRanges);
                var rule = (IConditionalFormattingRule)diag.InitRule.Clone();
                cf.Add(rule);
                rule.Priority = 1;
                var cfRulesProxy = GetRulesForSheet(sheetName);
                GrapeCity.Spreadsheet.StyleFormat style = GrapeCity.Spreadsheet.StyleFormat.Empty;
                GrapeCity.Spreadsheet.GradientFillEffect gf = GrapeCity.Spreadsheet.GradientFillEffect.Empty;
                if ((spread.LegacyBehaviors & LegacyBehaviors.Style) == 0 && rule is HighlightConditionalFormattingRule)
                {
                    style = diag.StyleFormat;
                    gf = diag.GradientFillEffect;
                }

                if (cfRulesProxy != null)
                {
                    // Switching to the selection entry may rebuild the panel; the state is then
                    // also put at the front of that entry's own list so the new row appears there.
                    this.showRuleCbox.SelectedIndex = 0;
                    var proxy = new ConditionalRuleState(startSheet, cf, rule, Orientation2.Auto, style, gf);
                    cfRulesProxy.Insert(0, proxy);
                    CurrentRules.Insert(0, proxy);
                    this.conditionFormattingPanel.RebuildItems();
                    CloseMode = true;
                    this.conditionFormattingPanel.SelectedItem.Focus();
                    this.ResizeDialog();
                }
            }
        }
        // Runs whatever the dialog result was, so the buttons, the editor flag and this form's
        // visibility are always restored.
        UpdateButtonStates();
        dlg.ReadProxy = false;
        diag.Dispose();
        diag = null;

        base.Show();
    }

    private void btnEditRule_Click(object sender, EventArgs e)
    {
        try
        {
            if (this.conditionFormattingPanel.SelectedItem != null)
            {
                // The row's Rule is the ConditionalRuleState that EditRule edits and
                // cfEdit_FormClosed writes back.
                EditRule(((RuleItemControl)this.conditionFormattingPanel.SelectedItem).Rule);
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message, Text);
        }
    }

    private void btnUp_MouseClick(object sender, EventArgs e)
    {
        try
        {
            this.MoveSelectedRule(true);
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message, Text);
        }
    }

    private void btnDown_MouseClick(object sender, EventArgs e)
    {
        try
        {
            this.MoveSelectedRule(false);
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message, Text);
        }
    }

    /// <summary>
    /// Detaches its own click handler while running and reattaches it at the end. Each checked row
    /// is cloned into a new formatting object over the row's OriginalRanges with priorities 1, 2,
    /// 3… in row order. Each clone goes to the front of the sheet's list, so checked rows A then B
    /// end up as B (2), A (1).
    /// </summary>
    private void duplicateRuleButton_Click(object sender, EventArgs e)
    {
        duplicateRuleButton.Click -= new EventHandler(duplicateRuleButton_Click);
        int strPriority = 1;
        string strSheetName = ((RuleGroup)showRuleCbox.SelectedItem).GetSheetName();
        var sheetToApplyDuplicateRules = spread.Sheets[strSheetName];
        List<ConditionalRuleState> cfRulesProxy = GetRulesForSheet(strSheetName);

        bool hasRuleDuplicated = false;
        for (int controlIndex = 0; controlIndex < this.conditionFormattingPanel.ItemCount; controlIndex++)
        {
            var tmpControl = (RuleItemControl)this.conditionFormattingPanel.GetItemAt(controlIndex);
            if (!tmpControl.isSelected) continue;

            hasRuleDuplicated = true;
            ConditionalRuleState cfRuleProxy = tmpControl.Rule;

            var newCondtionalFormatting = new ConditionalFormatting((IEnumerable<CellRange>)cfRuleProxy.OriginalRanges);
            IConditionalFormattingRule newRule =
            (IConditionalFormattingRule)cfRuleProxy.Rule.Clone();
            newCondtionalFormatting.Add(newRule);
            newRule.Priority = strPriority++;
            GrapeCity.Spreadsheet.StyleFormat style = GrapeCity.Spreadsheet.StyleFormat.Empty;
            GrapeCity.Spreadsheet.GradientFillEffect gf = GrapeCity.Spreadsheet.GradientFillEffect.Empty;
            if ((spread.LegacyBehaviors & LegacyBehaviors.Style) == 0 && newRule is HighlightConditionalFormattingRule)
            {
                style = cfRuleProxy.StyleFormat;
                gf = cfRuleProxy.GradientFill;
            }
            if (cfRulesProxy != null)
            {
                var proxy = new ConditionalRuleState(sheetToApplyDuplicateRules, newCondtionalFormatting, newRule, Orientation2.Auto, style, gf);
                cfRulesProxy.Insert(0, proxy); //add into real collection
                // For other entries, the selected entry's list is the one just inserted into, so
                // only the separate selection list needs the extra insert.
                if (this.showRuleCbox.SelectedIndex == 0)
                {
                    CurrentRules.Insert(0, proxy);
                }

            }
        }

        // The panel is rebuilt and changes marked pending only when at least one row was checked.
        if (hasRuleDuplicated)
        {
            this.conditionFormattingPanel.RebuildItems();
            CloseMode = true;
            this.conditionFormattingPanel.SelectedItem.Focus();
            this.UpdateButtonStates();
        }

        duplicateRuleButton.Click += new EventHandler(duplicateRuleButton_Click);
    }

    /// <summary>
    /// Buttons and CloseMode change only when the panel reports that it moved the selection.
    /// </summary>
    internal void MoveSelectedRule(bool isUp)
    {
        if (this.conditionFormattingPanel.MoveSelectedItem(isUp))
        {
            UpdateButtonStates();
            CloseMode = true;
        }
    }

    /// <summary>
    /// In compact mode, or while IsSettingValue is true, the fixed compact size is used; together
    /// with MaximumSize the height is locked and only the width can change.
    /// </summary>
    public override Size MinimumSize
    {
        get
        {
            if (CompactMode || IsSettingValue)
            {
                return this._rDlgSizeMin;
            }
            return base.MinimumSize;
        }
        set
        {
            base.MinimumSize = value;
        }
    }

    /// <summary>
    /// The maximum height matches the compact minimum height, which pins the height while the width
    /// stays free.
    /// </summary>
    public override Size MaximumSize
    {
        get
        {
            if (CompactMode || IsSettingValue)
            {
                return new Size(int.MaxValue, this._rDlgSizeMin.Height);
            }
            return base.MaximumSize;
        }
        set
        {
            base.MaximumSize = value;
        }
    }

    /// <summary>
    /// Saves the layout panel height along with the base layout so it can be put back later.
    /// </summary>
    internal override void SaveLayoutState()
    {
        this.savedPanelHeight = this.pnMain.Height;
        base.SaveLayoutState();
    }

    internal override void RestoreLayoutState()
    {
        base.RestoreLayoutState();
        this.pnMain.Height = this.savedPanelHeight;
    }

    /// <summary>
    /// Also disposes the form font that InitializeComponent created.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.Font.Dispose();
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the controls. The layout panel has six columns: the label and the combo, which spans
    /// five columns, in row 0; the split container across all six columns in row 1; OK, Cancel and
    /// Apply in columns 3 to 5 of row 2. Column 2 takes the leftover width, which pushes the
    /// buttons right, and the fixed 32 px top pane holds the rule buttons above the rule panel.
    /// </summary>
    private void InitializeComponent()
    {
        this.Font = new System.Drawing.Font("Meiryo UI", 9f);
        this.okButton = new System.Windows.Forms.Button();
        this.cancelButton = new System.Windows.Forms.Button();
        this.showRuleCbox = new RuleStyleComboBox();
        this.showRuleLabel = new System.Windows.Forms.Label();
        this.applyCFButton = new System.Windows.Forms.Button();
        this.pnMain = new System.Windows.Forms.TableLayoutPanel();
        this.splitContainer = new System.Windows.Forms.SplitContainer();
        this.duplicateRuleButton = new System.Windows.Forms.Button();
        this.newCFRuleButton = new System.Windows.Forms.Button();
        this.editCFRuleButton = new System.Windows.Forms.Button();
        this.btnDown = new System.Windows.Forms.Button();
        this.deleteCFRuleButton = new System.Windows.Forms.Button();
        this.btnUp = new System.Windows.Forms.Button();
        this.conditionFormattingPanel = new ConditionalFormatPanel();
        this.pnMain.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)this.splitContainer).BeginInit();
        this.splitContainer.Panel1.SuspendLayout();
        this.splitContainer.Panel2.SuspendLayout();
        this.splitContainer.SuspendLayout();
        this.SuspendLayout();
        // 
        // okButton
        // 
        this.okButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        this.okButton.Location = new System.Drawing.Point(417, 291);
        this.okButton.Name = "OK";
        this.okButton.TabIndex = 7;
        this.okButton.Text = "&OK";
        this.okButton.UseVisualStyleBackColor = true;
        this.okButton.Click += new System.EventHandler(this.okButton_Click);
        // 
        // cancelButton
        // 
        this.cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.cancelButton.Location = new System.Drawing.Point(520, 291);
        this.cancelButton.Name = "Cancel";
        this.cancelButton.TabIndex = 8;
        this.cancelButton.Text = "C&ancel";
        this.cancelButton.UseVisualStyleBackColor = true;
        this.cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
        // 
        // showRuleCbox
        // 
        this.showRuleCbox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
        this.showRuleCbox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.showRuleCbox.FormattingEnabled = true;
        this.showRuleCbox.Items.AddRange(new object[] { "Current Selection", "This WorkSheet" });
        this.showRuleCbox.Location = new System.Drawing.Point(191, 5);
        this.showRuleCbox.Margin = new System.Windows.Forms.Padding(4);
        this.showRuleCbox.Name = "cbFormattingRules";
        this.showRuleCbox.Size = new System.Drawing.Size(208, 24);
        this.showRuleCbox.TabIndex = 1;
        this.showRuleCbox.SelectedValueChanged += new System.EventHandler(this.cbFormattingRules_SelectedValueChanged);
        // 
        // showRuleLabel
        // 
        this.showRuleLabel.AutoSize = true;
        this.showRuleLabel.Location = new System.Drawing.Point(11, 9);
        this.showRuleLabel.Dock = System.Windows.Forms.DockStyle.Left;
        this.showRuleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.showRuleLabel.Name = "lbFormattingRule";
        this.showRuleLabel.Size = new System.Drawing.Size(166, 15);
        this.showRuleLabel.TabIndex = 0;
        this.showRuleLabel.Text = "&Show formatting rules for: ";
        // 
        // applyCFButton
        // 
        this.applyCFButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        this.applyCFButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.applyCFButton.Location = new System.Drawing.Point(623, 291);
        this.applyCFButton.Name = "btApplies";
        this.applyCFButton.TabIndex = 9;
        this.applyCFButton.Text = "&Apply";
        this.applyCFButton.UseVisualStyleBackColor = true;
        this.applyCFButton.Click += new System.EventHandler(this.btApplies_Click);
        // 
        // pnMain
        // 
        this.pnMain.Dock = System.Windows.Forms.DockStyle.Fill;
        this.pnMain.Controls.Add(this.showRuleLabel, 0, 0);
        this.pnMain.Controls.Add(this.showRuleCbox, 1, 0);
        this.pnMain.Controls.Add(this.splitContainer, 0, 1);
        this.pnMain.Controls.Add(this.applyCFButton, 5, 2);
        this.pnMain.Controls.Add(this.cancelButton, 4, 2);
        this.pnMain.Controls.Add(this.okButton, 3, 2);
        this.pnMain.SetColumnSpan(this.showRuleCbox, 5);
        this.pnMain.SetColumnSpan(this.splitContainer, 6);
        this.pnMain.Location = new System.Drawing.Point(0, 0);
        this.pnMain.Name = "pnMain";
        this.pnMain.ColumnCount = 6;
        this.pnMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        this.pnMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        this.pnMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
        this.pnMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        this.pnMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        this.pnMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        this.pnMain.RowCount = 3;
        this.pnMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
        this.pnMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100f));
        this.pnMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
        this.pnMain.Size = new System.Drawing.Size(709, 245);
        this.pnMain.TabIndex = 2;
        this.pnMain.MouseLeave += new System.EventHandler(this.pnMain_MouseLeave);
        this.pnMain.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pnMain_MouseMove);
        this.pnMain.Margin = new System.Windows.Forms.Padding(6, 6, 6, 9);
        // 
        // splitContainer
        // 
        this.splitContainer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
        this.splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
        this.splitContainer.IsSplitterFixed = true;
        this.splitContainer.Location = new System.Drawing.Point(0, 0);
        this.splitContainer.Margin = new System.Windows.Forms.Padding(0);
        this.splitContainer.Name = "splitContainer1";
        this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
        this.splitContainer.Panel1.Controls.Add(this.duplicateRuleButton);
        this.splitContainer.Panel1.Controls.Add(this.newCFRuleButton);
        this.splitContainer.Panel1.Controls.Add(this.editCFRuleButton);
        this.splitContainer.Panel1.Controls.Add(this.btnDown);
        this.splitContainer.Panel1.Controls.Add(this.deleteCFRuleButton);
        this.splitContainer.Panel1.Controls.Add(this.btnUp);
        this.splitContainer.Panel2.Controls.Add(this.conditionFormattingPanel);
        this.splitContainer.Size = new System.Drawing.Size(709, 245);
        this.splitContainer.SplitterDistance = 32;
        this.splitContainer.SplitterWidth = 1;
        this.splitContainer.TabIndex = 6;
        // 
        // duplicateRuleButton
        // 
        this.duplicateRuleButton.Location = new System.Drawing.Point(353, 4);
        this.duplicateRuleButton.Size = new System.Drawing.Size(110, 24);
        this.duplicateRuleButton.Name = "btnDuplicateRule";
        this.duplicateRuleButton.TabIndex = 3;
        this.duplicateRuleButton.Text = "Dupli&cate Rule";
        this.duplicateRuleButton.UseVisualStyleBackColor = true;
        this.duplicateRuleButton.Click += new System.EventHandler(this.duplicateRuleButton_Click);
        // 
        // newCFRuleButton
        // 
        this.newCFRuleButton.Size = new System.Drawing.Size(110, 24);
        this.newCFRuleButton.Location = new System.Drawing.Point(1, 4);
        this.newCFRuleButton.Margin = new System.Windows.Forms.Padding(4);
        this.newCFRuleButton.Name = "btNewRule";
        this.newCFRuleButton.TabIndex = 0;
        this.newCFRuleButton.Text = "&New Rule...";
        this.newCFRuleButton.UseVisualStyleBackColor = true;
        this.newCFRuleButton.Click += new System.EventHandler(this.NewCFRule_Click);
        // 
        // editCFRuleButton
        // 
        this.editCFRuleButton.Location = new System.Drawing.Point(119, 4);
        this.editCFRuleButton.Size = new System.Drawing.Size(110, 24);
        this.editCFRuleButton.Margin = new System.Windows.Forms.Padding(4);
        this.editCFRuleButton.Name = "btEditRule";
        this.editCFRuleButton.TabIndex = 1;
        this.editCFRuleButton.Text = "&Edit Rule...";
        this.editCFRuleButton.UseVisualStyleBackColor = true;
        this.editCFRuleButton.Click += new System.EventHandler(this.btnEditRule_Click);
        // 
        // btnDown
        // 
        this.btnDown.Font = new System.Drawing.Font("Meiryo UI", 8.26f);
        this.btnDown.Location = new System.Drawing.Point(500, 4);
        this.btnDown.Margin = new System.Windows.Forms.Padding(4);
        this.btnDown.Name = "btDown";
        this.btnDown.Size = new System.Drawing.Size(24, 24);
        this.btnDown.TabIndex = 5;
        this.btnDown.Text = "▼";
        this.btnDown.UseVisualStyleBackColor = true;
        this.btnDown.Click += new System.EventHandler(this.btnDown_MouseClick);
        this.btnDown.MouseEnter += new System.EventHandler(this.btnDown_MouseEnter);
        // 
        // deleteCFRuleButton
        // 
        this.deleteCFRuleButton.Location = new System.Drawing.Point(236, 4);
        this.deleteCFRuleButton.Size = new System.Drawing.Size(110, 24);
        this.deleteCFRuleButton.Margin = new System.Windows.Forms.Padding(4);
        this.deleteCFRuleButton.Name = "btDeleteRule";
        this.deleteCFRuleButton.TabIndex = 2;
        this.deleteCFRuleButton.Text = "&Delete Rule";
        this.deleteCFRuleButton.UseVisualStyleBackColor = true;
        this.deleteCFRuleButton.Click += new System.EventHandler(this.OnDeleteRuleClicked);
        // 
        // btnUp
        // 
        this.btnUp.Font = new System.Drawing.Font("Meiryo UI", 8.26f);
        this.btnUp.Location = new System.Drawing.Point(470, 4);
        this.btnUp.Margin = new System.Windows.Forms.Padding(4);
        this.btnUp.Name = "btUp";
        this.btnUp.Size = new System.Drawing.Size(24, 24);
        this.btnUp.TabIndex = 4;
        this.btnUp.Text = "▲";
        this.btnUp.UseVisualStyleBackColor = true;
        this.btnUp.Click += new System.EventHandler(this.btnUp_MouseClick);
        this.btnUp.MouseEnter += new System.EventHandler(this.btnUp_MouseEnter);
        // 
        // conditionFormattingPanel
        // 
        this.conditionFormattingPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.conditionFormattingPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.conditionFormattingPanel.Location = new System.Drawing.Point(0, 0);
        this.conditionFormattingPanel.Margin = new System.Windows.Forms.Padding(0);
        this.conditionFormattingPanel.Name = "CFPanel";
        this.conditionFormattingPanel.TabIndex = 6;
        // 
        // ConditionalFormattingManagerForm
        // 
        this.AcceptButton = this.okButton;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.CancelButton = this.cancelButton;
        this.Size = new System.Drawing.Size(850, 330);
        this.Controls.Add(this.pnMain);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
        this.MinimumSize = new System.Drawing.Size(850, 330);
        this.Name = "CFManagerForm";
        this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
        this.Text = "Conditional Formatting Rules Manager";
        this.pnMain.ResumeLayout(false);
        this.splitContainer.Panel1.ResumeLayout(false);
        this.splitContainer.Panel2.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)this.splitContainer).EndInit();
        this.splitContainer.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    /// <summary>
    /// One combo entry: either the start sheet under a placeholder key, its selection-filtered
    /// view, or another sheet keyed by name. Its list of rule states is loaded from the sheet's
    /// formatting model on first use.
    /// </summary>
    private class RuleGroup
    {
        private List<ConditionalRuleState> ruleList;
        /// <summary>
        /// Set only by the four-argument constructor; selection-filtered entries leave it null and
        /// fall back to sheet in GetSheetName.
        /// </summary>
        private ConditionalFormattingManagerForm owner;
        internal RalraNo spreadControl;
        internal SheetView sheet;
        private string sheetKey = string.Empty;

        /// <summary>
        /// Loads eagerly only for the current-selection key; other keys wait until Rules is first
        /// read.
        /// </summary>
        public RuleGroup(ConditionalFormattingManagerForm form, RalraNo spread, SheetView sheetView, string key)
        {
            this.owner = form;
            this.sheetKey = key;
            this.spreadControl = spread;
            this.sheet = sheetView;
            if (SheetKey == CURRENT_SELECTION_STRING)
            {
                LoadRules();
            }
        }

        /// <summary>
        /// With null selections, the base entry's list is shared. Otherwise a new list collects,
        /// for each selected range in order, the base states whose ranges intersect it, merged by
        /// MergeRules.
        /// </summary>
        public RuleGroup(RuleGroup baseGroup, CellRange[] selections)
        {
            this.sheetKey = baseGroup.SheetKey;
            this.spreadControl = baseGroup.spreadControl;
            this.sheet = baseGroup.sheet;
            if (selections == null && baseGroup != null)
            {
                ruleList = baseGroup.Rules;
                return;
            }
            if (ruleList == null)
            {
                ruleList = new List<ConditionalRuleState>();
            }
            else
            {
                ruleList.Clear();
            }
            for (int i = 0; i < selections.Length; i++)
            {
                List<ConditionalRuleState> matched = FilterByRange(baseGroup.Rules, selections[i]);
                MergeRules(ruleList, matched);
            }
        }

        /// <summary>
        /// Drops from additions, which it changes, every state whose Owner already appears in
        /// target, then appends the rest unless null. Duplicates are removed only against target,
        /// so two states of one formatting object matched by the same range are both added.
        /// </summary>
        private void MergeRules(List<ConditionalRuleState> target, List<ConditionalRuleState> additions)
        {
            for (int i = 0; i < target.Count; i++)
            {
                ConditionalRuleState existing = target[i];
                for (int j = additions.Count - 1; j > -1; j--)
                {
                    if (additions[j].Owner == existing.Owner)
                    {
                        additions.Remove(additions[j]);
                    }
                }
            }
            for (int i = 0; i < additions.Count; i++)
            {
                if (additions[i] != null)
                {
                    target.Add(additions[i]);
                }
            }
        }

        /// <summary>
        /// Both placeholder keys resolve to the start sheet through the owner form, or to the
        /// stored sheet when there is no owner; any other key is the sheet name itself.
        /// </summary>
        internal string GetSheetName()
        {
            if (SheetKey == CURRENT_SELECTION_STRING || SheetKey == THIS_WORKSHEET_STRING)
            {
                if (this.owner != null)
                {
                    return this.owner.StartSheet.SheetName;
                }
                if (this.sheet != null)
                {
                    return this.sheet.SheetName;
                }
            }
            return SheetKey;
        }

        /// <summary>
        /// Keeps the states with at least one range touching range, in their original order.
        /// </summary>
        private List<ConditionalRuleState> FilterByRange(List<ConditionalRuleState> states, CellRange range)
        {
            List<ConditionalRuleState> result = new List<ConditionalRuleState>();
            ConditionalRuleState state = null;
            for (int i = 0, count = states.Count; i < count; i++)
            {
                state = states[i];
                bool intersects = false;
                foreach (CellRange ruleRange in state.OriginalRanges)
                {
                    if (RangesIntersect(ruleRange, range))
                    {
                        intersects = true;
                        break;
                    }
                }
                if (intersects)
                {
                    result.Add(state);
                }
            }
            return result;
        }

        /// <summary>
        /// Replaces -1 ("whole row or column") with explicit bounds: (-1, 3, -1, 1) on a 100-row
        /// sheet becomes (0, 3, 100, 1).
        /// </summary>
        private CellRange NormalizeRange(CellRange range)
        {
            int row = range.Row == -1 ? 0 : range.Row;
            int column = range.Column == -1 ? 0 : range.Column;
            int rowCount = range.RowCount == -1 ? this.sheet.RowCount : range.RowCount;
            int columnCount = range.ColumnCount == -1 ? this.sheet.ColumnCount : range.ColumnCount;
            return new CellRange(row, column, rowCount, columnCount);
        }

        /// <summary>
        /// Both ranges are normalized first, so whole-row or whole-column ranges compare correctly
        /// with explicit ones; IntersectWith yields null when they do not overlap.
        /// </summary>
        private bool RangesIntersect(CellRange first, CellRange second)
        {
            return NormalizeRange(first).IntersectWith(NormalizeRange(second)) != null;
        }

        /// <summary>
        /// If the sheet cannot be found or has no formatting model, the list stays as it was, which
        /// may be null.
        /// </summary>
        private void LoadRules()
        {
            SheetView sheetView = this.spreadControl == null ? null : this.spreadControl.Sheets[GetSheetName()];
            if (sheetView != null && sheetView.Models.ConditionalFormatting != null)
            {
                if (ruleList == null)
                {
                    ruleList = new List<ConditionalRuleState>();
                }
                else
                {
                    ruleList.Clear();
                }
                ruleList.AddRange(CreateRuleStates(sheetView.Models.ConditionalFormatting));
            }
        }

        /// <summary>
        /// Wraps every rule of every formatting object in model order. Classic rules also get their
        /// style and gradient read out of their differential format, and other rules get empty
        /// ones.
        /// </summary>
        private List<ConditionalRuleState> CreateRuleStates(IConditionalFormattingModel model)
        {
            List<ConditionalRuleState> result = new List<ConditionalRuleState>();
            if (model != null)
            {
                SheetView sheetView = model.SheetView;
                RalraNoWorkbook workbook = sheetView.Worksheet.SpreadWorkbook;
                foreach (ConditionalFormatting formatting in model)
                {
                    int ruleCount = formatting.GetRuleLength();
                    GrapeCity.Spreadsheet.CfRule[] commonRules = formatting.SpreadCommonRules;
                    for (int i = 0; i < ruleCount; i++)
                    {
                        IConditionalFormattingRule rule = ((IRuleProvider)commonRules[i]).Rule;
                        GrapeCity.Spreadsheet.StyleFormat style = GrapeCity.Spreadsheet.StyleFormat.Empty;
                        GrapeCity.Spreadsheet.GradientFillEffect gf = GrapeCity.Spreadsheet.GradientFillEffect.Empty;
                        ConditionalRuleState state;
                        if (commonRules[i] is GrapeCity.Spreadsheet.ClassicCfRule)
                        {
                            GrapeCity.Spreadsheet.DifferentialFormat differentialFormat = ((GrapeCity.Spreadsheet.ClassicCfRule)commonRules[i]).Formatting;
                            ConditionalFormattingUtils.CopyFromDifferentialFormat(workbook, differentialFormat, ref style, ref gf);
                        }
                        state = new ConditionalRuleState(sheetView, formatting, rule, style, gf);
                        result.Add(state);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Loads on first access; it stays null when LoadRules found nothing to load.
        /// </summary>
        public List<ConditionalRuleState> Rules
        {
            get
            {
                if (ruleList == null)
                {
                    LoadRules();
                }
                return ruleList;
            }
        }

        /// <summary>
        /// Counts the states not marked Right, meaning rules still shown, which UpdateButtonStates
        /// uses.
        /// </summary>
        public int VisibleRuleCount
        {
            get
            {
                int count = Rules.Count;
                int visible = 0;
                for (int i = 0; i < count; i++)
                {
                    visible += !(Rules[i].ChangeKind == Orientation2.Right) ? 1 : 0;
                }
                return visible;
            }
        }

        public string SheetKey
        {
            get
            {
                return this.sheetKey;
            }
            set
            {
                if (this.sheetKey != value)
                {
                    this.sheetKey = value;
                }
            }
        }

        /// <summary>
        /// Returns the key, so the text form of an entry is the placeholder label or the sheet
        /// name.
        /// </summary>
        public override string ToString()
        {
            return SheetKey;
        }
    }
}
