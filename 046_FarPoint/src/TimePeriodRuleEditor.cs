/*
 * An editor that picks which time period a date-based conditional formatting rule matches from a
 * combo of ten localized entries. The combo's item order fixes the index of each period. One
 * switch maps an index to a TimePeriod and another maps it back, and both must match that order.
 * selectedTimePeriod follows the combo through SelectedIndexChanged, and SaveRule, CreateRule and
 * CreateDefaultRule read from it. LoadRule and SaveRule reject a null rule or a rule of another
 * type by throwing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;

internal class TimePeriodRuleEditor : ComparisonRuleEditorBase
{
	/// <summary>
	/// These constants name the combo positions. The switches below use the same numbers as
	/// literals, so reordering the items means updating both switches.
	/// </summary>
	private const int YesterdayIndex = 0;
	private const int TodayIndex = 1;
	private const int TomorrowIndex = 2;
	private const int LastSevenDaysIndex = 3;
	private const int LastWeekIndex = 4;
	private const int ThisWeekIndex = 5;
	private const int NextWeekIndex = 6;
	private const int LastMonthIndex = 7;
	private const int ThisMonthIndex = 8;
	private const int NextMonthIndex = 9;

	public TimePeriodRuleEditor(RuleEditorHost ctrl) : base(ctrl)
	{
		InitializeComponent();
		_eq.SelectedItem = _ev;
		// The order here defines indices 0 to 9, matching the constants above.
		this.comparisonComboBox.Items.AddRange(new object[] {yesterdayText,
				todayText,
				tomorrowText,
				lastSevenDaysText,
				lastWeekText,
				thisWeekText,
				nextWeekText,
				lastMonthText,
				thisMonthText,
				nextMonthText});
		// Yesterday is selected before the handler is attached, so the handler does not run. The
		// field's default of Yesterday already agrees with the combo.
		this.comparisonComboBox.SelectedItem = yesterdayText;
		this.comparisonComboBox.SelectedIndexChanged += new EventHandler(this.OnComparisionSelectedIndexChanged);
	}

	public TimePeriodRuleEditor(RuleEditorHost ctrl, TimePeriodConditionalFormattingRule rule) : this(ctrl)
	{
		LoadRule(rule);
	}

	#region Events

	/// <summary>
	/// An index of -1, meaning no selection, matches no case and keeps the previous value.
	/// </summary>
	private void OnComparisionSelectedIndexChanged(object sender, EventArgs e)
	{
		switch (comparisonComboBox.SelectedIndex)
		{
			case 0:	
				selectedTimePeriod = TimePeriod.Yesterday;
				break;
			case 2:
				selectedTimePeriod = TimePeriod.Tomorrow;
				break;
			case 1:
				selectedTimePeriod = TimePeriod.Today;
				break;
			case 5:
				selectedTimePeriod = TimePeriod.ThisWeek;
				break;
			case 8:
				selectedTimePeriod = TimePeriod.ThisMonth;
				break;
			case 6:
				selectedTimePeriod = TimePeriod.NextWeek;
				break;
			case 9:
				selectedTimePeriod = TimePeriod.NextMonth;
				break;
			case 4:
				selectedTimePeriod = TimePeriod.LastWeek;
				break;
			case 7:
				selectedTimePeriod = TimePeriod.LastMonth;
				break;
			case 3:
				selectedTimePeriod = TimePeriod.Last7Days;
				break;
		}
	}

	#endregion

	#region Private methods

	/// <summary>
	/// A TimePeriod value not listed here leaves the selection as it is. Changing the index raises
	/// SelectedIndexChanged, which is how selectedTimePeriod picks up the loaded value. If the
	/// index is unchanged, the field already matches the combo.
	/// </summary>
	private void SetTimePeriodItem(TimePeriod timePeriod)
	{
		switch (timePeriod)
		{
			case TimePeriod.Last7Days:
				comparisonComboBox.SelectedIndex = 3;
				break;
			case TimePeriod.LastMonth:
				comparisonComboBox.SelectedIndex = 7;
				break;
			case TimePeriod.LastWeek:
				comparisonComboBox.SelectedIndex = 4;
				break;
			case TimePeriod.NextMonth:
				comparisonComboBox.SelectedIndex = 9;
				break;
			case TimePeriod.NextWeek:
				comparisonComboBox.SelectedIndex = 6;
				break;
			case TimePeriod.ThisMonth:
				comparisonComboBox.SelectedIndex = 8;
				break;
			case TimePeriod.ThisWeek:
				comparisonComboBox.SelectedIndex = 5;
				break;
			case TimePeriod.Today:
				comparisonComboBox.SelectedIndex = 1;
				break;
			case TimePeriod.Tomorrow:
				comparisonComboBox.SelectedIndex = 2;
				break;
			case TimePeriod.Yesterday:
				comparisonComboBox.SelectedIndex = 0;
				break;
		}
	}

	#endregion

	#region Provide data

	/// <summary>
	/// base.LoadRule runs before the checks, so it also receives a null or mismatched rule. A null
	/// rule then throws NullReferenceException, and a rule of another type throws
	/// InvalidCastException.
	/// </summary>
	protected override void LoadRule(IConditionalFormattingRule rule)
	{
		base.LoadRule(rule);
		if (rule != null)
		{
			if (rule is TimePeriodConditionalFormattingRule)
			{
				TimePeriodConditionalFormattingRule timePeriodRule = (TimePeriodConditionalFormattingRule)rule;
				this.SetTimePeriodItem(timePeriodRule.TimePeriod);
			}
			else
			{
				throw new System.InvalidCastException();
			}
		}
		else
		{
			throw new System.NullReferenceException();
		}
	}

	/// <summary>
	/// Follows the same order and throws the same exceptions as LoadRule. Only TimePeriod is
	/// written here; base.SaveRule handles the rest.
	/// </summary>
	protected override void SaveRule(IConditionalFormattingRule rule)
	{
		base.SaveRule(rule);
		if (rule != null)
		{
			if (rule is TimePeriodConditionalFormattingRule)
			{
				TimePeriodConditionalFormattingRule timePeriodRule = (TimePeriodConditionalFormattingRule)rule;
				timePeriodRule.TimePeriod = selectedTimePeriod;
			}
			else
			{
				throw new System.InvalidCastException();
			}
		}
		else
		{
			throw new System.NullReferenceException();
		}
	}

	/// <summary>
	/// The constructor already receives the period, and SaveRule writes it again together with the
	/// base settings.
	/// </summary>
	public override IConditionalFormattingRule CreateRule()
	{
		IConditionalFormattingRule result = null;
		result = new TimePeriodConditionalFormattingRule(this.selectedTimePeriod);
		this.SaveRule(result);
		return result;
	}

	/// <summary>
	/// The default rule uses the current selection, not a fixed period, and is finished by khq
	/// instead of SaveRule.
	/// </summary>
	public override IConditionalFormattingRule CreateDefaultRule()
	{
		IConditionalFormattingRule result = null;
		result = new TimePeriodConditionalFormattingRule(this.selectedTimePeriod);
		this.khq(result);
		return result;
	}

	#endregion

	#region Private fields

	TimePeriod selectedTimePeriod = TimePeriod.Yesterday;

	/// <summary>
	/// Static initializers run once per type, so these texts keep the culture that was current when
	/// they were first loaded.
	/// </summary>
	private static string yesterdayText = _ha.m_a("CFOnlyCellsContainDatesOccurringRuleEditor.Yesterday");
	private static string todayText = _ha.m_a("CFOnlyCellsContainDatesOccurringRuleEditor.Today");
	private static string tomorrowText = _ha.m_a("CFOnlyCellsContainDatesOccurringRuleEditor.Tomorrow");
	private static string lastSevenDaysText = _ha.m_a("CFOnlyCellsContainDatesOccurringRuleEditor.LastSevenDays");
	private static string lastWeekText = _ha.m_a("CFOnlyCellsContainDatesOccurringRuleEditor.LastWeek");
	private static string thisWeekText = _ha.m_a("CFOnlyCellsContainDatesOccurringRuleEditor.ThisWeek");
	private static string nextWeekText = _ha.m_a("CFOnlyCellsContainDatesOccurringRuleEditor.NextWeek");
	private static string lastMonthText = _ha.m_a("CFOnlyCellsContainDatesOccurringRuleEditor.LastMonth");
	private static string thisMonthText = _ha.m_a("CFOnlyCellsContainDatesOccurringRuleEditor.ThisMonth");
	private static string nextMonthText = _ha.m_a("CFOnlyCellsContainDatesOccurringRuleEditor.NextMonth");

	/// <summary>
	/// DropDownComboBox makes Space open the list.
	/// </summary>
	private DropDownComboBox comparisonComboBox;
	private System.ComponentModel.IContainer components;

	#endregion

	#region Component Designer generated code

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// OwnerDrawFixed makes DropDownComboBox.OnDrawItem paint the items. The combo goes into cell
	/// (1,1) of _fa, and the panels resume layout from the innermost outward.
	/// </summary>
	void InitializeComponent()
	{

		comparisonComboBox = new DropDownComboBox();
		this.SuspendLayout();
		this._dr.SuspendLayout();
		this._fa.SuspendLayout();
		this._aa.SuspendLayout();

		// 
		// comparisonComboBox
		// 
		this.comparisonComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.comparisonComboBox.AutoSize = true;
		this.comparisonComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
		this.comparisonComboBox.FormattingEnabled = true;
		this.comparisonComboBox.Anchor = ((AnchorStyles)(AnchorStyles.Left | AnchorStyles.Right));
		this.comparisonComboBox.Name = "cmbComparision";
		this.comparisonComboBox.Size = new System.Drawing.Size(180, 21);
		this.comparisonComboBox.TabIndex = 2; 

		#region add control

		this._fa.Controls.Add(this.comparisonComboBox, 1, 1);

		#endregion

		// 
		// ConditionalFormatOnlyCellsRuleEditor
		// 
		this.Name = "ConditionalFormatOnlyCellsRuleEditor";

		this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
		this.AutoSize = true;
		this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.Dock = DockStyle.Fill;

		this._aa.ResumeLayout(false);
		this._aa.PerformLayout();

		this._fa.ResumeLayout(false);
		this._fa.PerformLayout();

		this._dr.ResumeLayout(false);
		this._dr.PerformLayout();

		this.ResumeLayout(false);
		this.PerformLayout();
	}

	#endregion

}
