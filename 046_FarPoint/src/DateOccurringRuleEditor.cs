/*
 * Edits a dates-occurring conditional formatting rule with a second combo of ten relative periods,
 * from yesterday to next month. The item order is a contract: OnPeriodChanged maps each index to a
 * TimePeriod and SelectTimePeriod maps back, so both switches and the AddRange list must stay
 * aligned. The timePeriod field holds the current choice. GetRule and CreateDefaultRule put that
 * value into a new TimePeriodConditionalFormattingRule.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;

internal class DateOccurringRuleEditor : CellsRuleEditor
{
	/// <summary>
	/// Starts as Yesterday to match the combo's initial selection, because that selection is made
	/// before the change handler is attached.
	/// </summary>
	private TimePeriod timePeriod = TimePeriod.Yesterday;

	/// <summary>
	/// Each display string is fetched once per type from the resource table. It serves both as a
	/// combo item and as the value set through SelectedItem.
	/// </summary>
	private static string YesterdayText = SpreadResources.ResourceStrings2.GetString("CFOnlyCellsContainDatesOccurringRuleEditor.Yesterday");

	private static string TodayText = SpreadResources.ResourceStrings2.GetString("CFOnlyCellsContainDatesOccurringRuleEditor.Today");

	private static string TomorrowText = SpreadResources.ResourceStrings2.GetString("CFOnlyCellsContainDatesOccurringRuleEditor.Tomorrow");

	private static string LastSevenDaysText = SpreadResources.ResourceStrings2.GetString("CFOnlyCellsContainDatesOccurringRuleEditor.LastSevenDays");

	private static string LastWeekText = SpreadResources.ResourceStrings2.GetString("CFOnlyCellsContainDatesOccurringRuleEditor.LastWeek");

	private static string ThisWeekText = SpreadResources.ResourceStrings2.GetString("CFOnlyCellsContainDatesOccurringRuleEditor.ThisWeek");

	private static string NextWeekText = SpreadResources.ResourceStrings2.GetString("CFOnlyCellsContainDatesOccurringRuleEditor.NextWeek");

	private static string LastMonthText = SpreadResources.ResourceStrings2.GetString("CFOnlyCellsContainDatesOccurringRuleEditor.LastMonth");

	private static string ThisMonthText = SpreadResources.ResourceStrings2.GetString("CFOnlyCellsContainDatesOccurringRuleEditor.ThisMonth");

	private static string NextMonthText = SpreadResources.ResourceStrings2.GetString("CFOnlyCellsContainDatesOccurringRuleEditor.NextMonth");

	private NameStyleComboBox periodComboBox;

	private IContainer components;

	public DateOccurringRuleEditor(ConditionalFormatEditForm editForm)
		: base(editForm)
	{
		// Must run first, because it creates periodComboBox, which every later step uses.
		InitializeComponent();
		CheckTypeCombo.SelectedItem = DatesOccurringText;
		periodComboBox.Items.AddRange(new object[10] { YesterdayText, TodayText, TomorrowText, LastSevenDaysText, LastWeekText, ThisWeekText, NextWeekText, LastMonthText, ThisMonthText, NextMonthText });
		periodComboBox.SelectedItem = YesterdayText;
		// The handler is attached after the initial selection, so that selection does not go
		// through OnPeriodChanged. Later changes, including those made by SelectTimePeriod, do go
		// through it.
		periodComboBox.SelectedIndexChanged += OnPeriodChanged;
	}

	public DateOccurringRuleEditor(ConditionalFormatEditForm editForm, TimePeriodConditionalFormattingRule rule)
		: this(editForm)
	{
		// SelectTimePeriod changes the index, which raises SelectedIndexChanged and updates
		// timePeriod. For example, a LastWeek rule selects index 4 and the handler sets
		// TimePeriod.LastWeek. A Yesterday rule leaves index 0 unchanged, but timePeriod already
		// holds Yesterday.
		LoadRuleLegacy(rule);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// An index of -1 (no selection), or any index outside 0 to 9, leaves timePeriod unchanged.
	/// </summary>
	private void OnPeriodChanged(object sender, EventArgs e)
	{
		switch (periodComboBox.SelectedIndex)
		{
		case 0:
			timePeriod = TimePeriod.Yesterday;
			break;
		case 1:
			timePeriod = TimePeriod.Today;
			break;
		case 2:
			timePeriod = TimePeriod.Tomorrow;
			break;
		case 3:
			timePeriod = TimePeriod.Last7Days;
			break;
		case 4:
			timePeriod = TimePeriod.LastWeek;
			break;
		case 5:
			timePeriod = TimePeriod.ThisWeek;
			break;
		case 6:
			timePeriod = TimePeriod.NextWeek;
			break;
		case 7:
			timePeriod = TimePeriod.LastMonth;
			break;
		case 8:
			timePeriod = TimePeriod.ThisMonth;
			break;
		case 9:
			timePeriod = TimePeriod.NextMonth;
			break;
		}
	}

	/// <summary>
	/// A TimePeriod value not listed here leaves the current selection as it is.
	/// </summary>
	private void SelectTimePeriod(TimePeriod period)
	{
		switch (period)
		{
		case TimePeriod.Yesterday:
			periodComboBox.SelectedIndex = 0;
			break;
		case TimePeriod.Today:
			periodComboBox.SelectedIndex = 1;
			break;
		case TimePeriod.Tomorrow:
			periodComboBox.SelectedIndex = 2;
			break;
		case TimePeriod.Last7Days:
			periodComboBox.SelectedIndex = 3;
			break;
		case TimePeriod.LastWeek:
			periodComboBox.SelectedIndex = 4;
			break;
		case TimePeriod.ThisWeek:
			periodComboBox.SelectedIndex = 5;
			break;
		case TimePeriod.NextWeek:
			periodComboBox.SelectedIndex = 6;
			break;
		case TimePeriod.LastMonth:
			periodComboBox.SelectedIndex = 7;
			break;
		case TimePeriod.ThisMonth:
			periodComboBox.SelectedIndex = 8;
			break;
		case TimePeriod.NextMonth:
			periodComboBox.SelectedIndex = 9;
			break;
		}
	}

	/// <summary>
	/// The base loads first. Null throws NullReferenceException, and any rule other than a
	/// time-period rule throws InvalidCastException.
	/// </summary>
	protected override void LoadRuleLegacy(IConditionalFormattingRule rule)
	{
		base.LoadRuleLegacy(rule);
		if (rule != null)
		{
			if (rule is TimePeriodConditionalFormattingRule)
			{
				TimePeriodConditionalFormattingRule timePeriodConditionalFormattingRule = (TimePeriodConditionalFormattingRule)rule;
				SelectTimePeriod(timePeriodConditionalFormattingRule.TimePeriod);
				return;
			}
			throw new InvalidCastException();
		}
		throw new NullReferenceException();
	}

	/// <summary>
	/// Copies timePeriod into the rule after the base applies its part. A null or wrong-type rule
	/// throws as in LoadRuleLegacy.
	/// </summary>
	protected override void ApplyRule(IConditionalFormattingRule rule)
	{
		base.ApplyRule(rule);
		if (rule != null)
		{
			if (rule is TimePeriodConditionalFormattingRule)
			{
				TimePeriodConditionalFormattingRule timePeriodConditionalFormattingRule = (TimePeriodConditionalFormattingRule)rule;
				timePeriodConditionalFormattingRule.TimePeriod = timePeriod;
				return;
			}
			throw new InvalidCastException();
		}
		throw new NullReferenceException();
	}

	public override IConditionalFormattingRule GetRule()
	{
		IConditionalFormattingRule conditionalFormattingRule = null;
		conditionalFormattingRule = new TimePeriodConditionalFormattingRule(timePeriod);
		ApplyRule(conditionalFormattingRule);
		return conditionalFormattingRule;
	}

	public override IConditionalFormattingRule CreateDefaultRule()
	{
		IConditionalFormattingRule conditionalFormattingRule = null;
		// Builds the rule from the current timePeriod and hands it to SaveRule rather than
		// ApplyRule.
		conditionalFormattingRule = new TimePeriodConditionalFormattingRule(timePeriod);
		SaveRule(conditionalFormattingRule);
		return conditionalFormattingRule;
	}

	/// <summary>
	/// Layout is suspended on the editor and the three inherited panels while the combo is
	/// configured and placed at column 1, row 1 of TableLayout. The panels are then resumed
	/// innermost first, so the changes are laid out together.
	/// </summary>
	private void InitializeComponent()
	{
		periodComboBox = new NameStyleComboBox();
		SuspendLayout();
		base.MainLayout.SuspendLayout();
		base.TableLayout.SuspendLayout();
		base.PreviewLayout.SuspendLayout();
		periodComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
		periodComboBox.AutoSize = true;
		periodComboBox.DrawMode = DrawMode.OwnerDrawFixed;
		periodComboBox.FormattingEnabled = true;
		periodComboBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
		periodComboBox.Name = "cmbComparision";
		periodComboBox.Size = new Size(180, 21);
		periodComboBox.TabIndex = 2;
		base.TableLayout.Controls.Add(periodComboBox, 1, 1);
		base.Name = "ConditionalFormatOnlyCellsRuleEditor";
		base.AutoScaleDimensions = new SizeF(96f, 96f);
		base.AutoScaleMode = AutoScaleMode.Dpi;
		AutoSize = true;
		base.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		base.Dock = DockStyle.Fill;
		base.PreviewLayout.ResumeLayout(false);
		base.PreviewLayout.PerformLayout();
		base.TableLayout.ResumeLayout(false);
		base.TableLayout.PerformLayout();
		base.MainLayout.ResumeLayout(false);
		base.MainLayout.PerformLayout();
		ResumeLayout(false);
		PerformLayout();
	}
}
