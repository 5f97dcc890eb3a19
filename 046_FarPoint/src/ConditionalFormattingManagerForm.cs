/*
 * Runs a modeless Windows Forms dialog that lists a spreadsheet's conditional formatting rules,
 * grouped as the current selection, the start sheet and each other worksheet. The user can add,
 * duplicate, edit, delete and reorder those rules, and pending changes are written back to the
 * sheet models. LoadRuleGroups fills the combo box with RuleGroup items whose Rules lists hold
 * ConditionalFormattingState objects; the rule panel and buttons change those states in memory and
 * set the pending-change flag ActiveInnerTextBox. CommitRules, run by OK and Apply, walks the
 * groups from index 1, applies each state's change to the sheet's formatting containers, performs
 * one undo action per changed group and then reloads every group. New and Edit hide this form,
 * show a ConditionalFormatEditForm and act on its result in FormClosed handlers before showing
 * this form again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;
using ConditionalFormatting = FarPoint.Win.Spread.ConditionalFormatting;
using IConditionalFormattingRule = FarPoint.Win.Spread.IConditionalFormattingRule;
using StyleFormat = GrapeCity.Spreadsheet.StyleFormat;
using GradientFillEffect = GrapeCity.Spreadsheet.GradientFillEffect;
using ClassicCfRule = GrapeCity.Spreadsheet.ClassicCfRule;
using CfRule = GrapeCity.Spreadsheet.CfRule;
using DifferentialFormat = GrapeCity.Spreadsheet.DifferentialFormat;
using ReferenceStyle = GrapeCity.Spreadsheet.ReferenceStyle;
using WorkbookBase = GrapeCity.Spreadsheet.WorkbookBase;
using LegacyBehaviors = FarPoint.Win.Spread.LegacyBehaviors;

internal class ConditionalFormattingManagerForm : ModelessFormBase, INotifyDataChanged
{
	/// <summary>
	/// Width of compactSize, the fixed size used in compact mode.
	/// </summary>
	private const int CompactFormWidth = 745;
	/// <summary>
	/// Used both as the tooltip timer interval and as the ToolTip AutoPopDelay; MyTimer_Tick also
	/// checks the interval against it.
	/// </summary>
	private const int TooltipDelay = 1000;
	/// <summary>
	/// How long a move-button tooltip stays visible once MyTimer_Tick shows it; also used as the
	/// ToolTip AutomaticDelay.
	/// </summary>
	private const int TooltipDuration = 1500;

	/// <summary>
	/// Pending-change flag behind ActiveInnerTextBox. The constructor starts it at true, so its
	/// later assignment of false really runs the setter and updates the Apply and cancel buttons.
	/// </summary>
	private bool hasChanges;
	private Size compactSize;
	/// <summary>
	/// Cached rule list of the selected group, read through CurrentRules; cleared by ResetRules and
	/// replaced on every combo selection change.
	/// </summary>
	private List<ConditionalFormattingState> applyingCFCmds;
	private ToolTip toolTip;
	private System.Windows.Forms.Timer myTimer;
	/// <summary>
	/// Set when a move-button tooltip has been scheduled, and cleared when it is shown or when the
	/// mouse leaves pnMain.
	/// </summary>
	private bool toolTipPending;
	private string ToolTipMsg;
	/// <summary>
	/// Which move button last scheduled a tooltip from pnMain_MouseMove: 0 up, 1 down, -1 none.
	/// </summary>
	private int ToolTipIndex;
	private Form ownerForm;
	private float scaleFactor;
	private string cancelText;
	private string closeText;
	private string toolTipMovedown;
	private string toolTipMoveUp;
	/// <summary>
	/// The state being edited, read back by StyleCellCtrlForm_Closed after the edit form closes.
	/// </summary>
	private ConditionalFormattingState formattingItem;
	/// <summary>
	/// Far end of an extended multi-row selection in MoveSelectedRule; -1 means the extension has
	/// not started.
	/// </summary>
	internal int moveIndex;
	/// <summary>
	/// Edit form shared by New and Edit. Both close handlers dispose it, so the next open builds a
	/// fresh one.
	/// </summary>
	private ConditionalFormatEditForm cellStyleCtrl;
	/// <summary>
	/// pnMain height saved on entering compact mode and restored on leaving it.
	/// </summary>
	private int mainPanelHeight;

	/// <summary>
	/// Reads and writes the pending-change flag. Setting a new value also enables or disables Apply
	/// and switches the cancel button between cancelText (changes pending) and closeText; setting
	/// the same value does nothing.
	/// </summary>
	internal new bool ActiveInnerTextBox
	{
		get
		{
			return this.hasChanges;
		}
		set
		{
			if (this.hasChanges != value)
			{
				// One assignment keeps the flag and the Apply button's Enabled state equal.
				this.hasChanges = this.btApplies.Enabled = value;
				if (this.hasChanges)
				{
					this.cancelButton.Text = this.cancelText;
					return;
				}
				this.cancelButton.Text = this.closeText;
			}
		}
	}

	/// <summary>
	/// Fires once per interval after a button was entered, and shows the pending message 16 pixels
	/// right of and below the pointer. Ticks after that do nothing, because the pending flag is
	/// cleared.
	/// </summary>
	private void MyTimer_Tick(object sender, EventArgs e)
	{
		if (myTimer.Interval == TooltipDelay && this.toolTipPending)
		{
			Point client = this.PointToClient(Control.MousePosition);
			Point location = new Point(client.X + 16, client.Y + 16);
			this.toolTip.Show(this.ToolTipMsg, this, location, TooltipDuration);
			this.toolTipPending = false;
		}
	}

	/// <summary>
	/// Creates the tooltip and its timer lazily, on the first hover over a move button; the timer
	/// is started by the callers, not here.
	/// </summary>
	private void InitializeToolTip()
	{
		this.toolTip = new ToolTip();
		myTimer = new System.Windows.Forms.Timer();
		this.toolTip.UseAnimation = true;
		this.toolTip.AutoPopDelay = TooltipDelay;
		this.toolTip.AutomaticDelay = TooltipDuration;
		myTimer.Tick += new EventHandler(MyTimer_Tick);
	}

	/// <summary>
	/// Maps both move-button bounds and the pointer through pnMain to screen coordinates before
	/// comparing them. The ToolTipIndex check restarts the delay only when the pointer reaches a
	/// different button than last time, so moving across one button does not keep resetting it.
	/// </summary>
	private void pnMain_MouseMove(object sender, MouseEventArgs e)
	{
		Rectangle upBounds = this.pnMain.RectangleToScreen(this.btUp.Bounds);
		Rectangle downBounds = this.pnMain.RectangleToScreen(this.btDown.Bounds);
		Point point = this.pnMain.PointToScreen(e.Location);
		if (upBounds.Contains(point) && this.ToolTipIndex != 0)
		{
			this.ToolTipMsg = this.toolTipMoveUp;
			this.toolTipPending = true;
			this.ToolTipIndex = 0;
		}
		else if (downBounds.Contains(point) && this.ToolTipIndex != 1)
		{
			this.ToolTipMsg = this.toolTipMovedown;
			this.toolTipPending = true;
			this.ToolTipIndex = 1;
		}
		if (this.toolTipPending)
		{
			if (this.toolTip == null)
			{
				InitializeToolTip();
			}
			// Stop, hide, reset and start, so a tooltip appears one full TooltipDelay after the
			// latest trigger and any older one is removed first.
			myTimer.Stop();
			this.toolTip.Hide(this);
			myTimer.Interval = TooltipDelay;
			myTimer.Start();
		}
	}

	/// <summary>
	/// Resets the index so re-entering either button schedules a tooltip again, and cancels one
	/// that has not appeared yet.
	/// </summary>
	private void pnMain_MouseLeave(object sender, EventArgs e)
	{
		this.ToolTipIndex = -1;
		this.toolTipPending = false;
	}

	/// <summary>
	/// Schedules the move-down hint each time the pointer enters the button, with no index check.
	/// </summary>
	private void btDown_MouseEnter(object sender, EventArgs e)
	{
		if (this.toolTip == null)
		{
			InitializeToolTip();
		}
		this.ToolTipMsg = this.toolTipMovedown;
		this.toolTipPending = true;
		myTimer.Stop();
		this.toolTip.Hide(this);
		myTimer.Interval = TooltipDelay;
		myTimer.Start();
	}

	private void btUp_MouseEnter(object sender, EventArgs e)
	{
		if (this.toolTip == null)
		{
			InitializeToolTip();
		}
		this.ToolTipMsg = this.toolTipMoveUp;
		this.toolTipPending = true;
		myTimer.Stop();
		this.toolTip.Hide(this);
		myTimer.Interval = TooltipDelay;
		myTimer.Start();
	}

	/// <summary>
	/// Returns the spread field that the rest of the form works on.
	/// </summary>
	internal new RalraNo StartSheet
	{
		get
		{
			return spread;
		}
	}

	/// <summary>
	/// Hands text to the base class handler; ValidateFormula calls it only after a formula parses.
	/// </summary>
	internal void ForwardTextBoxEnter(string text)
	{
		base.OnActivatingTextBoxEnter(text);
	}

	/// <summary>
	/// Owner form passed to the edit form's Show; setting the same form again has no effect.
	/// </summary>
	internal new Form SyncTextOnSelectionEnabled
	{
		get
		{
			return this.ownerForm;
		}
		set
		{
			if (this.ownerForm != value)
			{
				this.ownerForm = value;
			}
		}
	}

	/// <summary>
	/// Builds the controls, remembers the active sheet as startSheet, sizes the form to its rule
	/// panel, loads the groups and computes the compact size.
	/// </summary>
	public ConditionalFormattingManagerForm(RalraNo spread, SheetView activeSheet)
		: base(spread)
	{
		hasChanges = true;
		ToolTipMsg = string.Empty;
		ToolTipIndex = -1;
		scaleFactor = 1f;
		cancelText = "C&nlose";
		closeText = "C&ancel";
		toolTipMovedown = ("Move Down (Ctrl + Down Arrow)");
		toolTipMoveUp = ("Move Up (Ctrl + Up Arrow)");
		moveIndex = -1;
		if (spread == null)
		{
			this.Close();
		}
		InitializeComponent();
		if (this.spread != null)
		{
			// Ends any cell edit before the active sheet and active cell are read.
			this.spread.StopCellEditing();
			this.startSheet = spread.ActiveSheet;
			base.AnchorCell = this.startSheet.ActiveCell;
			// Clears the pending flag set just above, which disables Apply and shows the close
			// text.
			this.ActiveInnerTextBox = false;
		}
		// Grows the form so the lower split panel fits the rule panel's content; for example
		// content 300 and panel 200 raise the minimum height by 100.
		if (this.splitContainer.Panel2.Height != this.CFPanel.ComputeContentHeight())
		{
			double diff = this.CFPanel.ComputeContentHeight() - this.splitContainer.Panel2.Height;
			this.MinimumSize = new Size(this.MinimumSize.Width, this.Height + (int)diff);
			this.Height = this.MinimumSize.Height;
		}
		this.LoadRuleGroups();
		this.visibleWhenDisableControlList.Add(this.btApplies);
		this.visibleWhenDisableControlList.Add(this.btDeleteRule);
		this.visibleWhenDisableControlList.Add(this.btEditRule);
		// Replaces the designer texts and the default button captions with resource strings.
		this.SetLocalizedString();
		if (this.pnMain != null && !CompactMode)
		{
			// Leaves a 24 pixel margin scaled by the last ScaleControl factor, and keeps the rule
			// panel 2 pixels narrower than pnMain.
			pnMain.Width = this.ClientSize.Width - (int)Math.Ceiling(this.scaleFactor * 24);
			this.CFPanel.Width = this.pnMain.Width - 2;
		}
		// The compact height is the caption and border height plus one ModelessTextBox and the
		// form's vertical padding.
		int captionHeight = this.Height - this.ClientSize.Height;
		int textboxHeight = new FarPoint.Win.Spread.ModelessTextBox().Height;
		this.compactSize = new Size(CompactFormWidth, captionHeight + textboxHeight + this.Padding.Top + this.Padding.Bottom);
		this.TextChanged += M_TextChanged;
	}
	/// <summary>
	/// Any change of the form's text marks the rules as changed. When the active text box parses to
	/// at least one range on the spread, those ranges go to the rule panel; a null or empty result
	/// leaves the panel as it was.
	/// </summary>
	private void M_TextChanged(object sender, EventArgs e)
	{
		ActiveInnerTextBox = true;
		FormulaTextBox ftb = ActiveTextBox != null ? ActiveTextBox.TextBox : null;
		if (ftb != null)
		{
			var res = ftb.ParseFormulaRanges(ftb.Text, this.StartSheet);
			if (res != null && res.Length != 0)
			{
				this.CFPanel.SetRowRanges(res);
			}
		}
	}
	/// <summary>
	/// Delegates to the main constructor and applies the resource strings once more.
	/// </summary>
	public ConditionalFormattingManagerForm(RalraNo spread) : this(spread, null) { this.SetLocalizedString(); }

	#region INotifyDataChanged Member
	/// <summary>
	/// Backing delegate for the explicit INotifyDataChanged.Changed event.
	/// </summary>
	private EventHandler DataChanged;
	event EventHandler INotifyDataChanged.Changed
	{
		add
		{
			DataChanged += value;
		}

		remove
		{
			DataChanged -= value;
		}
	}
	#endregion
	/// <summary>
	/// Called by CommitRules once for each group it wrote to the sheets.
	/// </summary>
	void RaiseDataChanged()
	{
		if (DataChanged != null)
		{
			DataChanged(this, EventArgs.Empty);
		}
	}
	/// <summary>
	/// RuleGroup compares display names to this resource string and the next one to recognise the
	/// two special groups, so each must stay equal to the name given to its group.
	/// </summary>
	private static readonly string currentSelectionString = SpreadResources.ResourceStrings2.GetString("CFManagerForm.CurrentSelectionString");

	private static readonly string thisWorksheetString = SpreadResources.ResourceStrings2.GetString("CFManagerForm.ThisWorksheetString");

	/// <summary>
	/// Stores the horizontal scale for the constructor's width math and scales the fixed top
	/// splitter panel by it; at factor 1.5 the distance 32 becomes 48.
	/// </summary>
	protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
	{
		scaleFactor = factor.Width;
		base.ScaleControl(factor, specified);
		if (splitContainer != null)
		{
			splitContainer.SplitterDistance = (int)Math.Round(splitContainer.SplitterDistance * this.scaleFactor);
		}
	}
	/// <summary>
	/// When the form is visible again, activates the sheet of the selected group and passes the
	/// text box's formula ranges to the rule panel.
	/// </summary>
	internal override void ResetSettingValue()
	{
		base.ResetSettingValue();
		if (!IsDisposed && Visible)
		{
			this.spread.ActiveSheet = AnchorCell;
			this.CFPanel.SetRowRanges(this.ActiveTextBox?.TextBox.FormulaRanges);
		}
	}
	/// <summary>
	/// Activates the selected group's sheet and rewrites whole-sheet selections: one that starts at
	/// row 0, spans RowCount rows and has Column and ColumnCount -1 gets Row and RowCount -1 too,
	/// so all four are -1. Then it passes the formula ranges to the panel.
	/// </summary>
	internal void ResetSelectionRows()
	{
		this.spread.ActiveSheet = AnchorCell;
		for (int i = 0; i < this.spread.ActiveSheet.SelectionModel.Count; i++)
		{
			if (this.spread.ActiveSheet.SelectionModel[i].Row == 0 && this.spread.ActiveSheet.SelectionModel[i].RowCount == this.spread.ActiveSheet.RowCount && this.spread.ActiveSheet.SelectionModel[i].Column == -1 && this.spread.ActiveSheet.SelectionModel[i].ColumnCount == -1)
			{
				this.spread.ActiveSheet.SelectionModel[i].Row = -1;
				this.spread.ActiveSheet.SelectionModel[i].RowCount = -1;
			}
		}
		this.CFPanel.SetRowRanges(this.ActiveTextBox?.TextBox.FormulaRanges);
	}

	internal void AddRuleRow(RuleRow row)
	{
		this.CFPanel.UpdateAppliesText(row);
	}

	/// <summary>
	/// Gives the active text box focus whenever compact mode is switched, before the base raises
	/// the change.
	/// </summary>
	protected override void OnPropertyChanged(PropertyChangedEventArgs e)
	{
		if (e.PropertyName == "CompactMode")
		{
			this.ActiveTextBox.Focus();
		}
		base.OnPropertyChanged(e);
	}
	/// <summary>
	/// Rebuilds the combo items: index 0 is the current-selection group, index 1 the start sheet's
	/// group, then one group per other worksheet in sheet order. Non-worksheet sheets are skipped,
	/// and with no sheets the combo is left empty.
	/// </summary>
	private void LoadRuleGroups()
	{
		if (this.spread != null)
		{
			this.cbFormattingRules.Items.Clear();
			int sheetSize = this.spread.Sheets.Count;
			if (sheetSize <= 0)
				return;
			// Placeholders that keep indexes 0 and 1 free until the start sheet is met in the
			// loop.
			this.cbFormattingRules.Items.AddRange(new object[] { currentSelectionString, thisWorksheetString });
			if (this.startSheet == null)
			{
				this.startSheet = this.spread.ActiveSheet;
			}

			if (sheetSize >= 1)
			{
				RuleGroup item = null;
				for (int i = 0; i < sheetSize; i++)
				{
					SheetView sheet = this.spread.Sheets[i];
					if (sheet.IsWorksheet)
					{
						if (sheet.SheetName == this.startSheet.SheetName)
						{
							item = new RuleGroup(this, spread, this.startSheet, thisWorksheetString);
							this.cbFormattingRules.Items[1] = item;
							CellRange[] ranges = this.startSheet.GetSelections();
							// Builds the selection group from the sheet group's rules and the
							// start sheet's selections. It holds the same state objects, so edits
							// made through index 0 reach index 1, which CommitRules processes.
							RuleGroup crtunitem = new RuleGroup(item, ranges);
							crtunitem.DisplayName = currentSelectionString;
							this.cbFormattingRules.Items[0] = crtunitem;
						}
						else
						{
							item = new RuleGroup(this, spread, this.startSheet, sheet.SheetName);
							this.cbFormattingRules.Items.Add(item);
						}
					}
				}
			}
			// Selecting index 0 raises SelectedValueChanged, which caches that group's rules and
			// rebuilds the panel rows.
			this.cbFormattingRules.SelectedIndex = 0;
		}
	}
	private void SetLocalizedString()
	{
		ResourceManager resources = null;
		resources = SpreadResources.ResourceStrings2;
		this.btApplies.Text = resources.GetString("btApplies.Text");
		this.btDeleteRule.Text = resources.GetString("btDeleteRule.Text");
		this.btEditRule.Text = resources.GetString("btEditRule.Text");
		this.btNewRule.Text = resources.GetString("btNewRule.Text");
		this.btnDuplicateRule.Text = resources.GetString("btDuplicateRule.Text");
		// The cancel button starts with the close caption, matching the cleared pending flag.
		this.cancelButton.Text = this.closeText = resources.GetString("Button.Close");
		this.cancelText = resources.GetString("Button.Cancel");
		this.okButton.Text = resources.GetString("Button.OK");
		this.lbFormattingRule.Text = resources.GetString("lbFormattingRule.Text");
		this.Text = resources.GetString("this.Text");
		this.toolTipMovedown = resources.GetString("cfManager_bt_down");
		this.toolTipMoveUp = resources.GetString("cfManager_bt_up");
	}
	/// <summary>
	/// Makes the current active sheet the start sheet, rebuilds the rows, clears modeless
	/// selections and gives OK, Cancel and Apply the width of the widest one. Any exception is
	/// shown in a message box.
	/// </summary>
	protected override void OnShown(EventArgs e)
	{
		try
		{
			this.startSheet = this.spread.ActiveSheet;
			this.CFPanel.RebuildRows();
			// Clear Selection
			this.spread.ActiveView.ModelessFormSelections.ClearSelection();
			int ButtonWidth = Math.Max(this.btApplies.PreferredSize.Width, Math.Max(this.cancelButton.PreferredSize.Width, this.okButton.PreferredSize.Width));
			okButton.Width = cancelButton.Width = btApplies.Width = ButtonWidth;
			base.OnShown(e);
			this.spread.ActiveView.IsModelessFormShowing = true;
		}
		catch (Exception ex)
		{
			MessageBox.Show(ex.Message, this.Text);
		}
	}
	/// <summary>
	/// Writes pending rule changes from every group except index 0 into the sheet models, groups
	/// each sheet's changes into one undo action, raises Changed, then reloads the groups and
	/// restores the combo and row selection.
	/// </summary>
	internal void CommitRules()
	{
		// Nothing is pending, so the sheets are left untouched.
		if (!ActiveInnerTextBox)
			return;
		ConditionalFormattingUndoAction undoCFAction = null;
		// Used as the combo item index of the group being processed.
		int priority = 1;
		RuleGroup dataitem = null;
		string sheetName = string.Empty;
		int selectedIndex = this.cbFormattingRules.SelectedIndex;
		int cfFocusIndex = this.CFPanel.SelectedIndex;
		bool changed = false;
		// True when the Style legacy flag is clear; only then are style and gradient copied into a
		// highlight rule's differential format.
		bool compatible = ((this.spread.LegacyBehaviors & LegacyBehaviors.Style) == 0);//legacy behavior flag  
		#region find used cf commands  
		priority = 1;
		for (; priority < this.cbFormattingRules.Items.Count; priority++)
		{
			dataitem = this.cbFormattingRules.Items[priority] as RuleGroup;
			sheetName = dataitem.GetSheetName();
			// May be null when the sheet's model is of another type; the new-rule branch below
			// then falls back to the interface's Add.
			ConditionalFormattingModel targetModel = spread.Sheets[sheetName].Models.ConditionalFormatting as ConditionalFormattingModel;
			dataitem = this.cbFormattingRules.Items[priority] as RuleGroup;
			for (int i = 0; i < dataitem.Rules.Count; i++)
			{
				// Running or modified states go through the checks in order: ranges, replaced
				// while running, replaced, priority, stop-if-true. Only states with HasChanges
				// act.
				if (dataitem.Rules[i].ChangeKind == Phase.Running || dataitem.Rules[i].IsModified)
				{
					if (dataitem.Rules[i].HasChanges)
					{
						// Moves the rule out of its old container into a new one over the new
						// ranges and swaps in a state wrapping it. There is no continue here, so
						// the replacement state is then checked by the branches below.
						if (dataitem.Rules[i].RangesChanged)
						{
							//remove from old cf container  
							dataitem.Rules[i].Formatting.Remove(dataitem.Rules[i].OriginalRule);
							ConditionalFormatting cf = new ConditionalFormatting(dataitem.Rules[i].Ranges);
							cf.AddRuleInternal(dataitem.Rules[i].Rule, true);
							ConditionalFormattingState olddata = new ConditionalFormattingState(spread.Sheets[sheetName], dataitem.Rules[i], cf);
							dataitem.Rules[i] = olddata;
							//put new cf into the sheet  
							(spread.Sheets[sheetName].Models.ConditionalFormatting).Add(cf);

							IConditionalFormattingRule cfcmd = dataitem.Rules[i].Rule;
							#region 3.1 adjust dxf format
							if ((cfcmd is HighlightConditionalFormattingRule) && compatible)
							{
								// Pushes the state's style and gradient into the rule's
								// differential format when it has format conditions.
								var r = (ClassicCfRule)((HighlightConditionalFormattingRule)cfcmd).InnerRule;
								StyleFormat copiedStyle = dataitem.Rules[i].Style;
								GradientFillEffect gradientFill = dataitem.Rules[i].Gradient;
								if (r.GetFormatConditions() != null)
								{
									ConditionalFormattingUtils.CopyToDifferentialFormat(this.spread.Workbook, r.Formatting, ref copiedStyle, ref gradientFill);
								}
							}
							#endregion
							changed = true;
						}
						// For a rule replaced while running, the old rule's style is read first,
						// the rules are swapped inside the same container and the new style is
						// written; the state then keeps the style read from the old rule.
						if (dataitem.Rules[i].RuleReplaced && dataitem.Rules[i].ChangeKind == Phase.Running)
						{
							IConditionalFormattingRule oldcfcmd = dataitem.Rules[i].OriginalRule;
							StyleFormat oldScf = StyleFormat.Empty;
							GradientFillEffect oldSgf = GradientFillEffect.Empty;
							#region 3.2.1 cache old dxf
							if ((oldcfcmd is HighlightConditionalFormattingRule) && compatible)
							{
								var oldr = (ClassicCfRule)((HighlightConditionalFormattingRule)oldcfcmd).InnerRule;
								if (oldr.GetFormatConditions() != null)
								{
									ConditionalFormattingUtils.CopyFromDifferentialFormat(this.spread.Workbook, oldr.Formatting, ref oldScf, ref oldSgf);
								}
							}

							#endregion
							#region 3.2.2 update dxf refer to the status of conditional formatting

							dataitem.Rules[i].Formatting.Remove(dataitem.Rules[i].OriginalRule);
							dataitem.Rules[i].Formatting.AddRuleInternal(dataitem.Rules[i].Rule, true);
							IConditionalFormattingRule cfcmd = dataitem.Rules[i].Rule;
							if ((cfcmd is HighlightConditionalFormattingRule) && compatible)
							{
								var r = (ClassicCfRule)((HighlightConditionalFormattingRule)cfcmd).InnerRule;
								StyleFormat copiedStyle = dataitem.Rules[i].Style;
								GradientFillEffect gradientFill = dataitem.Rules[i].Gradient;
								if (r.GetFormatConditions() != null)
								{
									ConditionalFormattingUtils.CopyToDifferentialFormat(this.spread.Workbook, r.Formatting, ref copiedStyle, ref gradientFill);
									dataitem.Rules[i].Style = oldScf;
									dataitem.Rules[i].Gradient = oldSgf;
								}
							}
							#endregion
							changed = true;
							// Skips the priority, stop-if-true and new-rule checks for this state.
							continue;
						}
						if (dataitem.Rules[i].RuleReplaced)
						{
							#region 3.3 Apply command to all
							// The container is emptied and then holds only the replacement rule.
							dataitem.Rules[i].Formatting.Clear();
							dataitem.Rules[i].Formatting.Add(dataitem.Rules[i].Rule);
							IConditionalFormattingRule rule = dataitem.Rules[i].Rule;
							if ((rule is HighlightConditionalFormattingRule) && compatible)
							{
								var r = (ClassicCfRule)((HighlightConditionalFormattingRule)rule).InnerRule;
								StyleFormat copiedStyle = dataitem.Rules[i].Style;
								GradientFillEffect gradientFill = dataitem.Rules[i].Gradient;
								if (r.GetFormatConditions() != null)
								{
									ConditionalFormattingUtils.CopyToDifferentialFormat(this.spread.Workbook, r.Formatting, ref copiedStyle, ref gradientFill);
								}
							}
							changed = true;
							continue;
							#endregion
						}
						if (dataitem.Rules[i].PriorityChanged)
						{
							#region 3.4 cf priority
							// Copies the edited priority onto the rule already stored in the
							// sheet.
							dataitem.Rules[i].OriginalRule.Priority = dataitem.Rules[i].Priority;

							changed = true;
							#endregion
						}
						if (!dataitem.Rules[i].StopIfTrueChanged)
						{
							continue;
						}
						#region 3.5 StopIfTrue
						((IStopablePrePaintConditionalFormattingRule)
						dataitem.Rules[i].OriginalRule).StopIfTrue = dataitem.Rules[i].StopIfTrue;

						changed = true;
						#endregion
						continue;
					}
				}
				// States created by New or Duplicate (Initial, not yet modified) are marked
				// modified, reduced to a container holding only their rule and added to the sheet
				// model.
				if (dataitem.Rules[i].ChangeKind == Phase.Initial && !dataitem.Rules[i].IsModified)
				{
					#region 3.6  apply old command to all
					dataitem.Rules[i].IsModified = true;
					dataitem.Rules[i].Formatting.Clear();
					IConditionalFormattingRule oldoCmd = dataitem.Rules[i].Rule;
					dataitem.Rules[i].Formatting.Add(oldoCmd);
					if (targetModel != null)
					{
						targetModel.AddFormatting(false, dataitem.Rules[i].Formatting, true);
					}
					else
					{
						// The priority is saved before Add and written back after it.
						int oriIndex = oldoCmd.Priority;
						(spread.Sheets[sheetName].Models.ConditionalFormatting).Add(dataitem.Rules[i].Formatting);
						oldoCmd.Priority = oriIndex;
					}

					if ((oldoCmd is HighlightConditionalFormattingRule) && compatible)
					{
						var r = (ClassicCfRule)((HighlightConditionalFormattingRule)oldoCmd).InnerRule;
						StyleFormat copiedStyle = dataitem.Rules[i].Style;
						GradientFillEffect gradientFill = dataitem.Rules[i].Gradient;
						if (r.GetFormatConditions() != null)
						{
							ConditionalFormattingUtils.CopyToDifferentialFormat(this.spread.Workbook, r.Formatting, ref copiedStyle, ref gradientFill);
						}
					}
					changed = true;
					#endregion
				}
				else if (dataitem.Rules[i].ChangeKind == Phase.Complete)
				{
					dataitem.Rules[i].Formatting.Remove(dataitem.Rules[i].OriginalRule);
					changed = true;
				}
			}
			if (changed)
			{
				// One undo action per changed group, built from all of its states. Modeless
				// display is switched off while it runs and then restored, and changed is reset
				// for the next group.
				undoCFAction = new ConditionalFormattingUndoAction(dataitem.Rules.ToArray());
				changed = false;
				bool isModelessFormShowing = spread.ActiveView.IsModelessFormShowing;
				spread.ActiveView.IsModelessFormShowing = false;
				spread.ActiveView.IsModelessSelecting = false;
				spread.UndoManager.PerformUndoAction(undoCFAction);
				RaiseDataChanged();
				spread.ActiveView.IsModelessFormShowing = isModelessFormShowing;
			}
		}
		#endregion
		// Reloading discards the edited states in favour of what the sheets now hold; setting the
		// combo index again rebuilds the panel before the old row index is restored.
		this.LoadRuleGroups();
		this.cbFormattingRules.SelectedIndex = selectedIndex;
		this.CFPanel.SelectedIndex = cfFocusIndex;
		if (this.CFPanel.SelectedRow != null)
		{
			((RuleRow)this.CFPanel.SelectedRow).Focus();
		}
	}
	/// <summary>
	/// Compares the four fields as given, without resolving -1, so (-1, 0, -1, 5) and (0, 0,
	/// RowCount, 5) count as different.
	/// </summary>
	internal bool RangesDiffer(CellRange oldRange, CellRange newRange)
	{
		if (oldRange.Row != newRange.Row ||
							oldRange.Column != newRange.Column ||
							oldRange.RowCount != newRange.RowCount ||
							oldRange.ColumnCount != newRange.ColumnCount)
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// Compares runtime types only; two rules of one type with different settings count as the
	/// same.
	/// </summary>
	internal bool RuleTypesDiffer(IConditionalFormattingRule oldStyle, IConditionalFormattingRule newStyle)
	{
		return oldStyle.GetType() != newStyle.GetType();
	}
	/// <summary>
	/// Activates the start sheet and opens the edit form. A new form is seeded with the state's
	/// rule, style and gradient; an existing undisposed one is reused as it is. The close handler
	/// is attached on every call and removes itself when it runs.
	/// </summary>
	internal void EditRule(ConditionalFormattingState item)
	{
		this.formattingItem = item;
		spread.ActiveSheet = OwnerSpread;
		if (this.cellStyleCtrl == null || this.cellStyleCtrl.IsDisposed)
		{
			this.cellStyleCtrl = new ConditionalFormatEditForm(this.spread, item.Rule, item.Style, item.Gradient);
		}
		this.cellStyleCtrl.StartSheet = true;
		this.cellStyleCtrl.FormClosed += new FormClosedEventHandler(this.StyleCellCtrlForm_Closed);
		this.Hide();
		this.cellStyleCtrl.Show(this.SyncTextOnSelectionEnabled);
	}
	/// <summary>
	/// On OK, the new rule gets the old priority before it is cloned so it keeps its place. The
	/// state takes the clone together with the gradient and style exposed by the edit form, and the
	/// selected row shows it. In every case the edit form is disposed, focus returns to the row and
	/// this form is shown again.
	/// </summary>
	private void StyleCellCtrlForm_Closed(object sender, FormClosedEventArgs e)
	{
		this.cellStyleCtrl.FormClosed -= new FormClosedEventHandler(this.StyleCellCtrlForm_Closed);
		ConditionalFormatEditForm styleCtrlForm = (ConditionalFormatEditForm)sender;
		if (styleCtrlForm.DialogResult == DialogResult.OK)
		{
			styleCtrlForm.OwnerSpread.Priority = this.formattingItem.Rule.Priority;
			this.formattingItem.Rule = (IConditionalFormattingRule)styleCtrlForm.OwnerSpread.Clone();
			this.formattingItem.Gradient = styleCtrlForm.AnchorCell;
			this.formattingItem.Style = styleCtrlForm.SyncTextOnSelectionEnabled;
			((RuleRow)this.CFPanel.SelectedRow).Rule = this.formattingItem;
			this.CFPanel.Update();
			this.ActiveInnerTextBox = true;
		}
		this.cellStyleCtrl.StartSheet = false;
		styleCtrlForm.Dispose();
		if (this.CFPanel.SelectedRow != null)
		{
			this.ActiveControl = (RuleRow)this.CFPanel.SelectedRow;
			((RuleRow)this.CFPanel.SelectedRow).Focus();
			this.SelectNextControl(this.CFPanel.SelectedRow, true, true, true, true);
		}
		Show();
	}
	/// <summary>
	/// The sheet named by the selected group; for indexes 0 and 1 this is the start sheet.
	/// </summary>
	internal new SheetView AnchorCell
	{
		get
		{
			return this.spread.Sheets[((RuleGroup)this.cbFormattingRules.SelectedItem).GetSheetName()];
		}
	}
	internal new SheetView OwnerSpread
	{
		get
		{
			return this.startSheet;
		}
	}
	/// <summary>
	/// With isAll, grows or shrinks a multi-row selection around the current row; otherwise moves
	/// the selection by one row. Example: at row 2 with moveIndex -1, going up activates rows 2 and
	/// 1 (moveIndex 1); up again activates row 0; then down clears row 0 and sets moveIndex to 1.
	/// </summary>
	internal void MoveSelectedRule(bool isPre, bool isAll)
	{
		int direction = (isPre) ? -1 : 1;
		int tmp = this.CFPanel.SelectedIndex;
		if (isAll)
		{
			if (this.moveIndex == -1)
			{
				((RuleRow)this.CFPanel.GetRowAt(tmp)).Activate(true, true);
				if (isPre)
				{
					if (tmp > 0)
					{
						((RuleRow)this.CFPanel.GetRowAt(tmp - 1)).Activate(false, false);
						moveIndex = tmp - 1;
					}
				}
				else
				{
					if (tmp < this.CFPanel.RowCount - 1)
					{
						((RuleRow)this.CFPanel.GetRowAt(tmp + 1)).Activate(false, false);
						moveIndex = tmp + 1;
					}
				}
			}
			else
			{
				if (isPre)
				{
					if (moveIndex > 0)
					{
						// When the far end is below the anchor, moving up shrinks the block by
						// clearing that row; otherwise it extends the block one row further up.
						if (moveIndex > tmp)
						{
							((RuleRow)this.CFPanel.GetRowAt(moveIndex--)).ClearSelection();
						}
						else
						{
							((RuleRow)this.CFPanel.GetRowAt(--moveIndex)).Activate(false, false);
						}
					}
				}
				else
				{
					if (moveIndex < this.CFPanel.RowCount - 1)
					{
						if (moveIndex < tmp)
						{
							((RuleRow)this.CFPanel.GetRowAt(moveIndex++)).ClearSelection();
						}
						else
						{
							((RuleRow)this.CFPanel.GetRowAt(++moveIndex)).Activate(false, false);
						}
					}
				}
			}
		}
		else
		{
			this.CFPanel.SelectedIndex = tmp + direction;
		}
		// Scrolls the moved end into view and updates the move and edit buttons to the new
		// position.
		this.CFPanel.ScrollToSelected(isAll, isPre);
		// change button status.  
		this.UpdateButtonStates();
	}
	/// <summary>
	/// Parses the formula, with leading and trailing '=' trimmed, in the context of cell (0, 0) on
	/// the selected group's sheet, using A1 or R1C1 as the calculation engine is set. A formula
	/// that parses is forwarded to the base text handler; a parse error is swallowed.
	/// </summary>
	internal void ValidateFormula(string formula)
	{
		if (spread != null && !CompactMode)
		{
			var sheet = this.AnchorCell.Worksheet;
			GrapeCity.CalcEngine.FormulaEngine engine = null;
			if (sheet != null)
			{
				engine = sheet.Workbook.FormulaEngine;
				engine.EnterContext(sheet, 0, 0, sheet.WorkbookSet.CalculationEngine.ReferenceStyle == ReferenceStyle.A1);
			}
			try
			{
				GrapeCity.CalcEngine.Expression expr = null;
				try
				{
					engine.Parse(formula.Trim('='), out expr, false);
				}
				finally
				{
					if (sheet != null)
					{
						engine.ExitContext();
					}
				}
				if (expr != null)
				{
					this.ForwardTextBoxEnter(formula.Trim('='));
				}
			}
			catch { }
		}
	}
	internal void SetMoveUpEnabled(bool isEnabled)
	{
		this.btUp.Enabled = isEnabled;
	}
	internal void SetMoveDownEnabled(bool isEnabled)
	{
		this.btDown.Enabled = isEnabled;
	}
	/// <summary>
	/// Starts at index 1, so the current-selection group is never returned; for the start sheet
	/// this finds index 1. Returns null when no group has the name.
	/// </summary>
	internal List<ConditionalFormattingState> FindRulesForSheet(string sheetName)
	{
		for (int i = 1; i < this.cbFormattingRules.Items.Count; i++)
		{
			if (((RuleGroup)this.cbFormattingRules.Items[i]).GetSheetName() == sheetName)
			{
				return ((RuleGroup)this.cbFormattingRules.Items[i]).Rules;
			}
		}
		return null;
	}
	/// <summary>
	/// Caches the selected group's list; a null or empty cache is read again on each call.
	/// </summary>
	internal List<ConditionalFormattingState> CurrentRules
	{
		get
		{
			if (this.applyingCFCmds == null || this.applyingCFCmds.Count == 0)
			{
				this.applyingCFCmds = ((RuleGroup)this.cbFormattingRules.SelectedItem).Rules;
			}
			return this.applyingCFCmds;
		}
	}
	/// <summary>
	/// Selecting in the spread for this form is switched on only outside compact mode; EndSelecting
	/// clears what was picked.
	/// </summary>
	internal void BeginSelecting()
	{
		if (spread != null && !CompactMode)
		{
			spread.ActiveView.IsModelessSelecting = true;
		}
	}
	internal void EndSelecting()
	{
		if (spread != null && !CompactMode)
		{
			spread.ActiveView.ModelessFormSelections.ClearSelection();
			spread.ActiveView.IsModelessSelecting = false;
		}
	}
	/// <summary>
	/// Deleted (Complete) rules are not counted. With none visible, every rule button is off; with
	/// one, edit, delete and duplicate are on and move is off; with more, up is off on the first
	/// row, down is off on the last, and edit is off when several rows are checked.
	/// </summary>
	internal void UpdateButtonStates()
	{
		int visibleCount = ((RuleGroup)this.cbFormattingRules.SelectedItem).VisibleRuleCount;
		if (this.CurrentRules == null || visibleCount <= 1)
		{
			this.btnDuplicateRule.Enabled = false;
			this.btEditRule.Enabled = false;
			this.btDeleteRule.Enabled = false;
			if (visibleCount == 1)
			{
				this.btEditRule.Enabled = true;
				this.btDeleteRule.Enabled = true;
				this.btnDuplicateRule.Enabled = true;
				this.CFPanel.Enabled = true;
			}
			this.btUp.Enabled = false;
			this.btDown.Enabled = false;
		}
		else
		{
			this.btDeleteRule.Enabled = true;
			this.btnDuplicateRule.Enabled = true;
			if (this.CFPanel.SelectedIndex > 0)
			{
				this.btUp.Enabled = true;
			}
			else
			{
				this.btUp.Enabled = false;
			}
			if (this.CFPanel.SelectedIndex < this.CFPanel.RowCount - 1)
			{
				this.btDown.Enabled = true;
			}
			else
			{
				this.btDown.Enabled = false;
			}
			if (this.CFPanel.HasMultipleChecked())
			{
				this.btEditRule.Enabled = false;
			}
			else
			{
				this.btEditRule.Enabled = true;
			}
		}
	}
	/// <summary>
	/// Disables the rule buttons, switches the cache to the new group, ends any selecting, rebuilds
	/// the rows and works the buttons out again.
	/// </summary>
	private void cbFormattingRules_SelectedValueChanged(object sender, EventArgs e)
	{
		try
		{
			this.btEditRule.Enabled = false;
			this.btDeleteRule.Enabled = false;
			this.btnDuplicateRule.Enabled = false;
			this.btUp.Enabled = false;
			this.btDown.Enabled = false;

			this.applyingCFCmds = ((RuleGroup)this.cbFormattingRules.SelectedItem).Rules;
			EndSelecting();
			this.CFPanel.RebuildRows();
			UpdateButtonStates();

		}
		catch (Exception ex)
		{
			MessageBox.Show(ex.Message, this.Text);
		}
	}
	protected override void OnLayout(LayoutEventArgs levent)
	{
		base.OnLayout(levent);
		this.EnsurePanelHeight();
	}
	/// <summary>
	/// Only raises the minimum height when the lower panel is shorter than the rule panel's
	/// content; it never shrinks the form.
	/// </summary>
	private void EnsurePanelHeight()
	{
		if (this.splitContainer.Panel2.Height < this.CFPanel.ComputeContentHeight())
		{
			double diff = this.CFPanel.ComputeContentHeight() - this.splitContainer.Panel2.Height;
			this.MinimumSize = new Size(this.MinimumSize.Width, this.Height + (int)diff);
			this.Height = this.MinimumSize.Height;
		}
	}
	/// <summary>
	/// Commits, repaints and closes with OK; on an exception the message is shown and the form
	/// stays open.
	/// </summary>
	private void okButton_Click(object sender, EventArgs e)
	{
		try
		{
			CommitRules();
			spread.Refresh();
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
		catch (Exception ex)
		{
			MessageBox.Show(ex.Message, this.Text);
		}
	}
	private void cancelButton_Click(object sender, EventArgs e)
	{
		this.DialogResult = DialogResult.Cancel;
		this.Close();
	}
	/// <summary>
	/// When the form closes without OK, the start sheet is reactivated if it still exists and is
	/// not active, and sheet selections are cleared. In every case the modeless flags are reset,
	/// the spread is repainted, the edit form is disposed and the timer and text handlers are
	/// detached.
	/// </summary>
	protected override void OnClosed(EventArgs e)
	{
		if (spread != null)
		{
			if (this.DialogResult != DialogResult.OK)
			{
				if (startSheet != null && spread.Sheets.Contains(startSheet) && startSheet != spread.ActiveSheet)
				{
					spread.ActiveSheet = startSheet;
				}
			}
			if (this.DialogResult != DialogResult.OK)
			{
				ClearSelectionInSheets(spread);
			}
			spread.ActiveView.IsModelessFormShowing = false;
			spread.ActiveView.IsModelessSelecting = false;
			spread.Invalidate();
		}
		if (this.cellStyleCtrl != null)
		{
			this.cellStyleCtrl.Dispose();
		}
		if (this.myTimer != null)
		{
			this.myTimer.Tick -= new System.EventHandler(this.MyTimer_Tick);
		}
		this.TextChanged -= M_TextChanged;
		base.OnClosed(e);
	}
	/// <summary>
	/// Removes the selected rows from the panel, drops the cached list so CurrentRules reads it
	/// again and marks changes pending.
	/// </summary>
	internal void ResetRules()
	{
		try
		{
			this.CFPanel.DeleteSelectedRows();
			this.applyingCFCmds = null;
			this.ActiveInnerTextBox = true;
			this.UpdateButtonStates();
		}
		catch (Exception ex)
		{
			MessageBox.Show(ex.Message, this.Text);
		}
	}
	internal void OnDeleteClicked(object sender, EventArgs e)
	{
		ResetRules();
	}
	/// <summary>
	/// Commits and repaints but keeps the form open, clearing the pending flag afterwards.
	/// </summary>
	private void applyButton_Click(object sender, EventArgs e)
	{
		try
		{
			CommitRules();
			this.spread.Refresh();
			this.ActiveInnerTextBox = false;
		}
		catch (Exception ex)
		{
			MessageBox.Show(ex.Message, this.Text);
		}
	}
	/// <summary>
	/// Reuses or creates the edit form for a new rule, hides this form and waits for
	/// AddCondition_FormClosed.
	/// </summary>
	private void NewRuleButton_Click(object sender, EventArgs e)
	{
		if (this.cellStyleCtrl == null || this.cellStyleCtrl.IsDisposed)
		{
			this.cellStyleCtrl = new ConditionalFormatEditForm(this.spread);
			this.cellStyleCtrl.StartSheet = true;
		}
		this.cellStyleCtrl.FormClosed += new FormClosedEventHandler(this.AddCondition_FormClosed);
		this.Hide();
		this.cellStyleCtrl.Show(this.SyncTextOnSelectionEnabled);
	}

	/// <summary>
	/// On OK, wraps a clone of the new rule in a container over the start sheet's current
	/// selections, with priority 1. Its state goes to the top of the start sheet's group and of the
	/// current list after switching to the selection view. With no selection, or no group for the
	/// sheet, nothing is added.
	/// </summary>
	private void AddCondition_FormClosed(object sender, FormClosedEventArgs e)
	{
		this.cellStyleCtrl.FormClosed -= new FormClosedEventHandler(this.AddCondition_FormClosed);
		ConditionalFormatEditForm styleCtrlForm = (ConditionalFormatEditForm)sender;
		if (styleCtrlForm.DialogResult == DialogResult.OK && styleCtrlForm.OwnerSpread != null)
		{
			CellRange[] ranges = startSheet.GetSelections();

			if (ranges.Length != 0)
			{
				string sheetName = startSheet.SheetName;
				ConditionalFormatting cf = new ConditionalFormatting(ranges);
				IConditionalFormattingRule rule = (IConditionalFormattingRule)styleCtrlForm.OwnerSpread.Clone();
				cf.Add(rule);
				rule.Priority = 1;
				List<ConditionalFormattingState> dataitem = this.FindRulesForSheet(sheetName);
				StyleFormat copiedStyle = StyleFormat.Empty;
				GradientFillEffect gradientFill = GradientFillEffect.Empty;
				// Style and gradient are kept only for highlight rules and only without the Style
				// legacy flag, as in CommitRules.
				if (((this.spread.LegacyBehaviors & LegacyBehaviors.Style) == 0) && (rule is HighlightConditionalFormattingRule))
				{
					copiedStyle = styleCtrlForm.SyncTextOnSelectionEnabled;
					gradientFill = styleCtrlForm.AnchorCell;
				}
				if (dataitem != null)
				{
					this.cbFormattingRules.SelectedIndex = 0;
					ConditionalFormattingState cdfitem = new ConditionalFormattingState(startSheet, cf, rule, Phase.Initial, copiedStyle, gradientFill);
					dataitem.Insert(0, cdfitem);
					this.CurrentRules.Insert(0, cdfitem);
					this.CFPanel.RebuildRows();
					ActiveInnerTextBox = true;
					this.CFPanel.SelectedRow.Focus();
					this.EnsurePanelHeight();
				}
			}
		}
		UpdateButtonStates();
		this.cellStyleCtrl.StartSheet = false;
		styleCtrlForm.Dispose();
		Show();
	}
	private void EditRuleButton_Click(object sender, EventArgs e)
	{
		try
		{
			if (this.CFPanel.SelectedRow != null)
			{
				EditRule(((RuleRow)this.CFPanel.SelectedRow).Rule);
			}
		}
		catch (Exception ex)
		{
			MessageBox.Show(ex.Message, this.Text);
		}
	}
	private void MoveUpButton_Click(object sender, EventArgs e)
	{
		try
		{
			MoveRule(true);
		}
		catch (Exception ex)
		{
			MessageBox.Show(ex.Message, this.Text);
		}
	}
	private void MoveDownButton_Click(object sender, EventArgs e)
	{
		try
		{
			MoveRule(false);
		}
		catch (Exception ex)
		{
			MessageBox.Show(ex.Message, this.Text);
		}
	}
	/// <summary>
	/// Copies each selected row's rule into a new container over the same ranges, with priorities
	/// 1, 2, 3 in row order. Each copy is inserted at index 0, so with rows A and B selected the
	/// list starts B', A'. The click handler is detached while this runs and attached again at the
	/// end.
	/// </summary>
	private void DuplicateButton_Click(object sender, EventArgs e)
	{
		this.btnDuplicateRule.Click -= DuplicateButton_Click;
		int operateIndex = 1;
		string sheetName = ((RuleGroup)this.cbFormattingRules.SelectedItem).GetSheetName();
		SheetView sheetView = spread.Sheets[sheetName];
		List<ConditionalFormattingState> cfitem = this.FindRulesForSheet(sheetName);
		bool changed = false;
		for (int i = 0; i < this.CFPanel.RowCount; i++)
		{
			RuleRow controlItem = (RuleRow)this.CFPanel.GetRowAt(i);
			if (controlItem.IsSelected)
			{
				changed = true;
				ConditionalFormattingState cfitm = controlItem.Rule;
				ConditionalFormatting cf = new ConditionalFormatting(cfitm.Ranges);
				IConditionalFormattingRule rule = (IConditionalFormattingRule)cfitm.Rule.Clone();
				cf.Add(rule);
				rule.Priority = operateIndex++;
				StyleFormat copiedStyle = StyleFormat.Empty;
				GradientFillEffect gradientFill = GradientFillEffect.Empty;
				if (((this.spread.LegacyBehaviors & LegacyBehaviors.Style) == 0) && (rule is HighlightConditionalFormattingRule))
				{
					copiedStyle = cfitm.Style;
					gradientFill = cfitm.Gradient;
				}
				if (cfitem != null)
				{
					ConditionalFormattingState cdfitem = new ConditionalFormattingState(sheetView, cf, rule, Phase.Initial, copiedStyle, gradientFill);
					cfitem.Insert(0, cdfitem);
					// In the selection view the panel's list is separate from the sheet group's
					// list; in any other view it is the same list, so inserting again would add
					// the copy twice.
					if (this.cbFormattingRules.SelectedIndex == 0)
					{
						this.CurrentRules.Insert(0, cdfitem);
					}
				}

			}
		}
		if (changed)
		{
			this.CFPanel.RebuildRows();
			ActiveInnerTextBox = true;
			this.CFPanel.SelectedRow.Focus();
			UpdateButtonStates();
		}
		this.btnDuplicateRule.Click += DuplicateButton_Click;
	}

	/// <summary>
	/// Marks changes pending only when the panel actually moved the selection.
	/// </summary>
	internal void MoveRule(bool up)
	{
		if (this.CFPanel.MoveSelection(up))
		{
			UpdateButtonStates();
			ActiveInnerTextBox = true;
		}
	}

	/// <summary>
	/// In compact mode or while a value is being set, the form may not shrink below compactSize.
	/// </summary>
	public override Size MinimumSize
	{
		get
		{
			if (this.CompactMode || IsSettingValue)
			{
				return this.compactSize;
			}

			return base.MinimumSize;
		}
		set
		{
			base.MinimumSize = value;
		}
	}

	/// <summary>
	/// In compact mode or while a value is being set, the height is held at the compact height and
	/// the width is unlimited.
	/// </summary>
	public override Size MaximumSize
	{
		get
		{
			if (this.CompactMode || IsSettingValue)
			{
				return new Size(Int32.MaxValue, this.compactSize.Height);
			}

			return base.MaximumSize;
		}
		set
		{
			base.MaximumSize = value;
		}
	}

	internal override void EnterCompactMode()
	{
		mainPanelHeight = pnMain.Height;
		base.EnterCompactMode();
	}

	internal override void ExitCompactMode()
	{
		base.ExitCompactMode();
		pnMain.Height = mainPanelHeight;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}
	#region Windows Form Designer generated code

	/// <summary>
	/// Lays out a six-column table: row 0 holds the label and combo, row 1 a split container with
	/// the rule buttons in a fixed 32 pixel top panel and the rule panel below, row 2 OK, Cancel
	/// and Apply in columns 3 to 5. Texts and combo items are replaced later by SetLocalizedString
	/// and LoadRuleGroups.
	/// </summary>
	private void InitializeComponent()
	{
		this.okButton = new System.Windows.Forms.Button();
		this.cancelButton = new System.Windows.Forms.Button();
		this.cbFormattingRules = new NameStyleComboBox();
		this.lbFormattingRule = new System.Windows.Forms.Label();
		this.btApplies = new System.Windows.Forms.Button();
		this.pnMain = new System.Windows.Forms.TableLayoutPanel();
		this.splitContainer = new System.Windows.Forms.SplitContainer();
		this.btnDuplicateRule = new System.Windows.Forms.Button();
		this.btNewRule = new System.Windows.Forms.Button();
		this.btEditRule = new System.Windows.Forms.Button();
		this.btDown = new System.Windows.Forms.Button();
		this.btDeleteRule = new System.Windows.Forms.Button();
		this.btUp = new System.Windows.Forms.Button();
		this.CFPanel = new RuleManagerPanel();
		this.pnMain.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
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
		this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
		// 
		// cbFormattingRules
		// 
		this.cbFormattingRules.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
		this.cbFormattingRules.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cbFormattingRules.FormattingEnabled = true;
		this.cbFormattingRules.Items.AddRange(new object[] {
		"Current Selection",
		"This WorkSheet"});
		this.cbFormattingRules.Location = new System.Drawing.Point(191, 5);
		this.cbFormattingRules.Margin = new System.Windows.Forms.Padding(4);
		this.cbFormattingRules.Name = "cbFormattingRules";
		this.cbFormattingRules.Size = new System.Drawing.Size(208, 24);
		this.cbFormattingRules.TabIndex = 1;
		this.cbFormattingRules.SelectedValueChanged += new System.EventHandler(this.cbFormattingRules_SelectedValueChanged);
		// 
		// lbFormattingRule
		// 
		this.lbFormattingRule.AutoSize = true;
		this.lbFormattingRule.Location = new System.Drawing.Point(11, 9);
		this.lbFormattingRule.Dock = System.Windows.Forms.DockStyle.Left;
		this.lbFormattingRule.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.lbFormattingRule.Name = "lbFormattingRule";
		this.lbFormattingRule.Size = new System.Drawing.Size(166, 15);
		this.lbFormattingRule.TabIndex = 0;
		this.lbFormattingRule.Text = "&Show formatting rules for: ";
		// 
		// btApplies
		// 
		this.btApplies.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
		this.btApplies.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.btApplies.Location = new System.Drawing.Point(623, 291);
		this.btApplies.Name = "btApplies";
		this.btApplies.TabIndex = 9;
		this.btApplies.Text = "&Apply";
		this.btApplies.UseVisualStyleBackColor = true;
		this.btApplies.Click += new System.EventHandler(this.applyButton_Click);
		// 
		// pnMain
		// 
		this.pnMain.Dock = System.Windows.Forms.DockStyle.Fill;
		this.pnMain.Controls.Add(this.lbFormattingRule, 0, 0);
		this.pnMain.Controls.Add(this.cbFormattingRules, 1, 0);
		this.pnMain.Controls.Add(this.splitContainer, 0, 1);
		this.pnMain.Controls.Add(this.btApplies, 5, 2);
		this.pnMain.Controls.Add(this.cancelButton, 4, 2);
		this.pnMain.Controls.Add(this.okButton, 3, 2);
		this.pnMain.SetColumnSpan(this.cbFormattingRules, 5);
		this.pnMain.SetColumnSpan(this.splitContainer, 6);
		this.pnMain.Location = new System.Drawing.Point(0, 0);
		this.pnMain.Name = "pnMain";
		this.pnMain.ColumnCount = 6;
		this.pnMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
		this.pnMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
		this.pnMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.pnMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
		this.pnMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
		this.pnMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
		this.pnMain.RowCount = 3;
		this.pnMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
		this.pnMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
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
		this.splitContainer.Panel1.Controls.Add(this.btnDuplicateRule);
		this.splitContainer.Panel1.Controls.Add(this.btNewRule);
		this.splitContainer.Panel1.Controls.Add(this.btEditRule);
		this.splitContainer.Panel1.Controls.Add(this.btDown);
		this.splitContainer.Panel1.Controls.Add(this.btDeleteRule);
		this.splitContainer.Panel1.Controls.Add(this.btUp);
		this.splitContainer.Panel2.Controls.Add(this.CFPanel);
		this.splitContainer.Size = new System.Drawing.Size(709, 245);
		this.splitContainer.SplitterDistance = 32;
		this.splitContainer.SplitterWidth = 1;
		this.splitContainer.TabIndex = 6;
		// 
		// btnDuplicateRule
		// 
		this.btnDuplicateRule.Location = new System.Drawing.Point(323, 4);
		this.btnDuplicateRule.Size = new System.Drawing.Size(100, 24);
		this.btnDuplicateRule.Name = "btnDuplicateRule";
		this.btnDuplicateRule.TabIndex = 3;
		this.btnDuplicateRule.Text = "Dupli&cate Rule";
		this.btnDuplicateRule.UseVisualStyleBackColor = true;
		this.btnDuplicateRule.Click += new System.EventHandler(this.DuplicateButton_Click);
		// 
		// btNewRule
		// 
		this.btNewRule.Size = new System.Drawing.Size(100, 24);
		this.btNewRule.Location = new System.Drawing.Point(1, 4);
		this.btNewRule.Margin = new System.Windows.Forms.Padding(4);
		this.btNewRule.Name = "btNewRule";
		this.btNewRule.TabIndex = 0;
		this.btNewRule.Text = "&New Rule...";
		this.btNewRule.UseVisualStyleBackColor = true;
		this.btNewRule.Click += new System.EventHandler(this.NewRuleButton_Click);
		// 
		// btEditRule
		// 
		this.btEditRule.Size = new System.Drawing.Size(100, 24);
		this.btEditRule.Location = new System.Drawing.Point(109, 4);
		this.btEditRule.Margin = new System.Windows.Forms.Padding(4);
		this.btEditRule.Name = "btEditRule";
		this.btEditRule.TabIndex = 1;
		this.btEditRule.Text = "&Edit Rule...";
		this.btEditRule.UseVisualStyleBackColor = true;
		this.btEditRule.Click += new System.EventHandler(this.EditRuleButton_Click);
		// 
		// btDown
		// 
		this.btDown.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.26F);
		this.btDown.Location = new System.Drawing.Point(462, 4);
		this.btDown.Margin = new System.Windows.Forms.Padding(4);
		this.btDown.Name = "btDown";
		this.btDown.Size = new System.Drawing.Size(24, 24);
		this.btDown.TabIndex = 5;
		this.btDown.Text = "▼";
		this.btDown.UseVisualStyleBackColor = true;
		this.btDown.Click += new System.EventHandler(this.MoveDownButton_Click);
		this.btDown.MouseEnter += new System.EventHandler(this.btDown_MouseEnter);
		// 
		// btDeleteRule
		// 
		this.btDeleteRule.Location = new System.Drawing.Point(216, 4);
		this.btDeleteRule.Size = new System.Drawing.Size(100, 24);
		this.btDeleteRule.Margin = new System.Windows.Forms.Padding(4);
		this.btDeleteRule.Name = "btDeleteRule";
		this.btDeleteRule.TabIndex = 2;
		this.btDeleteRule.Text = "&Delete Rule";
		this.btDeleteRule.UseVisualStyleBackColor = true;
		this.btDeleteRule.Click += new System.EventHandler(this.OnDeleteClicked);
		// 
		// btUp
		// 
		this.btUp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.26F);
		this.btUp.Location = new System.Drawing.Point(430, 4);
		this.btUp.Margin = new System.Windows.Forms.Padding(4);
		this.btUp.Name = "btUp";
		this.btUp.Size = new System.Drawing.Size(24, 24);
		this.btUp.TabIndex = 4;
		this.btUp.Text = "▲";
		this.btUp.UseVisualStyleBackColor = true;
		this.btUp.Click += new System.EventHandler(this.MoveUpButton_Click);
		this.btUp.MouseEnter += new System.EventHandler(this.btUp_MouseEnter);
		// 
		// CFPanel
		// 
		this.CFPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		this.CFPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		this.CFPanel.Location = new System.Drawing.Point(0, 0);
		this.CFPanel.Margin = new System.Windows.Forms.Padding(0);
		this.CFPanel.Name = "CFPanel";
		this.CFPanel.TabIndex = 6;
		// 
		// form
		// 
		this.AcceptButton = this.okButton;
		this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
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
		((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
		this.splitContainer.ResumeLayout(false);
		this.ResumeLayout(false);
		this.PerformLayout();
	}

	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.Button okButton;
	private System.Windows.Forms.Button cancelButton;
	private System.Windows.Forms.Label lbFormattingRule;
	private NameStyleComboBox cbFormattingRules;
	private System.Windows.Forms.Button btApplies;
	private System.Windows.Forms.TableLayoutPanel pnMain;
	private System.Windows.Forms.Button btnDuplicateRule;
	private System.Windows.Forms.Button btNewRule;
	private System.Windows.Forms.Button btEditRule;
	private System.Windows.Forms.Button btDown;
	private System.Windows.Forms.Button btDeleteRule;
	private System.Windows.Forms.Button btUp;
	private RuleManagerPanel CFPanel;
	private System.Windows.Forms.SplitContainer splitContainer;

	#endregion

	/// <summary>
	/// One combo entry: a list of rule states loaded from a sheet's model, or filtered from another
	/// group by ranges. For per-sheet groups the display name doubles as the sheet name.
	/// </summary>
	private class RuleGroup
	{
		private List<ConditionalFormattingState> rules;
		private ConditionalFormattingManagerForm owner;
		internal RalraNo spread;
		internal SheetView sheet;
		private string displayName = string.Empty;

		/// <summary>
		/// Loads eagerly only when the display name equals the current-selection string; otherwise
		/// Rules loads on first access.
		/// </summary>
		public RuleGroup(ConditionalFormattingManagerForm owner, RalraNo spread, SheetView sheet, string text)
		{
			this.owner = owner;
			this.displayName = text;
			this.spread = spread;
			this.sheet = sheet;
			if (DisplayName == currentSelectionString)
			{
				LoadRules();
			}
		}

		/// <summary>
		/// Copies name, spread and sheet but not owner, so GetSheetName resolves through the sheet.
		/// With null ranges it shares the source's list; otherwise it collects the source rules
		/// that intersect any of the ranges.
		/// </summary>
		public RuleGroup(RuleGroup source, CellRange[] ranges)
		{
			this.displayName = source.DisplayName;
			this.spread = source.spread;
			this.sheet = source.sheet;
			if (ranges == null && source != null)
			{
				rules = source.Rules;
				return;
			}
			if (rules == null)
			{
				rules = new List<ConditionalFormattingState>();
			}
			else
			{
				rules.Clear();
			}
			for (int i = 0; i < ranges.Length; i++)
			{
				List<ConditionalFormattingState> found = FindIntersectingRules(source.Rules, ranges[i]);
				MergeRules(rules, found);
			}
		}

		/// <summary>
		/// Removes from items every state whose container is already in target, then appends the
		/// rest except nulls. Rules are therefore deduplicated by container, and the items list
		/// passed in is changed.
		/// </summary>
		private void MergeRules(List<ConditionalFormattingState> target, List<ConditionalFormattingState> items)
		{
			for (int i = 0; i < target.Count; i++)
			{
				ConditionalFormattingState existing = target[i];
				for (int j = items.Count - 1; j > -1; j--)
				{
					if (items[j].Formatting == existing.Formatting)
					{
						items.Remove(items[j]);
					}
				}
			}
			for (int k = 0; k < items.Count; k++)
			{
				if (items[k] != null)
				{
					target.Add(items[k]);
				}
			}
		}

		/// <summary>
		/// The two special groups resolve to the owner's start sheet, or to their own sheet when
		/// they have no owner; every other group returns its display name.
		/// </summary>
		internal string GetSheetName()
		{
			if (DisplayName == currentSelectionString || DisplayName == thisWorksheetString)
			{
				if (this.owner != null)
				{
					return this.owner.OwnerSpread.SheetName;
				}
				if (this.sheet != null)
				{
					return this.sheet.SheetName;
				}
			}
			return DisplayName;
		}

		/// <summary>
		/// A state is kept when any one of its ranges overlaps the given range.
		/// </summary>
		private List<ConditionalFormattingState> FindIntersectingRules(List<ConditionalFormattingState> items, CellRange range)
		{
			List<ConditionalFormattingState> result = new List<ConditionalFormattingState>();
			ConditionalFormattingState item = null;
			for (int i = 0, count = items.Count; i < count; i++)
			{
				item = items[i];
				bool intersects = false;
				foreach (CellRange itemRange in item.Ranges)
				{
					if (RangesIntersect(itemRange, range))
					{
						intersects = true;
						break;
					}
				}
				if (intersects)
				{
					result.Add(item);
				}
			}
			return result;
		}

		/// <summary>
		/// Replaces -1 markers with the full extent; on a 500-row sheet, (-1, 2, -1, 1) becomes (0,
		/// 2, 500, 1).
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
		/// Both ranges are normalised first, so whole-row and whole-column ranges compare
		/// correctly; IntersectWith yields null when they do not overlap.
		/// </summary>
		private bool RangesIntersect(CellRange first, CellRange second)
		{
			return NormalizeRange(first).IntersectWith(NormalizeRange(second)) != null;
		}

		/// <summary>
		/// When the sheet lookup or its model is null, the list is left as it was, possibly still
		/// null.
		/// </summary>
		private void LoadRules()
		{
			SheetView target = this.spread == null ? null : this.spread.Sheets[GetSheetName()];
			if (target != null && target.Models.ConditionalFormatting != null)
			{
				if (rules == null)
				{
					rules = new List<ConditionalFormattingState>();
				}
				else
				{
					rules.Clear();
				}
				rules.AddRange(CreateRuleStates(target.Models.ConditionalFormatting));
			}
		}

		/// <summary>
		/// Makes one state per rule in each container, in model order. Classic rules take style and
		/// gradient from their differential format; all others get the Empty values.
		/// </summary>
		private List<ConditionalFormattingState> CreateRuleStates(IConditionalFormattingModel model)
		{
			List<ConditionalFormattingState> result = new List<ConditionalFormattingState>();
			if (model != null)
			{
				SheetView sheetView = model.SheetView;
				SpreadWorkbookImpl workbook = sheetView.Worksheet.WorkbookImpl;
				foreach (ConditionalFormatting formatting in (IEnumerable<ConditionalFormatting>)model)
				{
					int ruleCount = formatting.GetRuleLength();
					CfRule[] cfRules = formatting.SpreadCommonRules;
					for (int i = 0; i < ruleCount; i++)
					{
						IConditionalFormattingRule rule = ((IRuleProvider)cfRules[i]).Rule;
						StyleFormat style = StyleFormat.Empty;
						GradientFillEffect gradient = GradientFillEffect.Empty;
						ConditionalFormattingState state;
						if (cfRules[i] is ClassicCfRule)
						{
							DifferentialFormat differentialFormat = ((ClassicCfRule)cfRules[i]).Formatting;
							ConditionalFormattingUtils.CopyFromDifferentialFormat(workbook, differentialFormat, ref style, ref gradient);
						}
						state = new ConditionalFormattingState(sheetView, formatting, rule, style, gradient);
						result.Add(state);
					}
				}
			}
			return result;
		}

		public List<ConditionalFormattingState> Rules
		{
			get
			{
				if (rules == null)
				{
					LoadRules();
				}
				return rules;
			}
		}

		/// <summary>
		/// Counts states not marked Complete; three states with one deleted give 2.
		/// </summary>
		public int VisibleRuleCount
		{
			get
			{
				int count = Rules.Count;
				int visible = 0;
				for (int i = 0; i < count; i++)
				{
					visible += !(Rules[i].ChangeKind == Phase.Complete) ? 1 : 0;
				}
				return visible;
			}
		}

		public string DisplayName
		{
			get
			{
				return this.displayName;
			}
			set
			{
				if (this.displayName != value)
				{
					this.displayName = value;
				}
			}
		}

		/// <summary>
		/// The combo box shows this text for each group.
		/// </summary>
		public override string ToString()
		{
			return DisplayName;
		}
	}
}
