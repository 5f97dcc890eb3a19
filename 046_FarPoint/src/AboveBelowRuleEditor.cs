/*
 * Edits an average conditional-formatting rule through one drop-down whose index encodes three
 * settings: above or below, whether equal values count, and a count of standard deviations. The
 * constructor fills the list with four plain choices and then six deviation choices, and selects
 * the entry that matches the edited rule. SelectAverageType turns a rule into an index, and
 * ApplyRule turns the index back into rule settings. GetRule builds a new rule, copies StopIfTrue
 * from the edited rule, and writes the current choice into it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using FarPoint.Win.Spread;

/// <summary>
/// Editor for a rule on values above or below the average of the range: the choice combines
/// above or below, whether the average itself counts, and a distance of 1 to 3 standard
/// deviations.
/// </summary>
internal class AboveBelowRuleEditor : FormatCellsRuleEditor
{
	private static string mainLabelText = SpreadResources.ResourceStrings2.GetString("CFOnlyAboveBelowRuleEditor.MainLabel");

	private static string aboveText = SpreadResources.ResourceStrings2.GetString("CFOnlyAboveBelowRuleEditor.AboveString");

	private static string belowText = SpreadResources.ResourceStrings2.GetString("CFOnlyAboveBelowRuleEditor.BelowString");

	private static string equalOrAboveText = SpreadResources.ResourceStrings2.GetString("CFOnlyAboveBelowRuleEditor.EqualOrAboveString");

	private static string equalOrBelowText = SpreadResources.ResourceStrings2.GetString("CFOnlyAboveBelowRuleEditor.EqualOrBelowString");

	/// <summary>
	/// Both deviation texts are format strings, filled by string.Format with the count n, from 1 to
	/// 3.
	/// </summary>
	private static string stdDevAboveText = SpreadResources.ResourceStrings2.GetString("CFOnlyAboveBelowRuleEditor.StdDevAboveString");

	private static string stdDevBelowText = SpreadResources.ResourceStrings2.GetString("CFOnlyAboveBelowRuleEditor.StdDevBelowString");

	private static string selectedRangeText = SpreadResources.ResourceStrings2.GetString("CFOnlyAboveBelowRuleEditor.SelectedRange");

	private IContainer components;

	protected TableLayoutPanel LayoutPanel;

	private NameStyleComboBox averageTypeComboBox;

	private Label rangeLabel;

	public AboveBelowRuleEditor(ConditionalFormatEditForm editForm)
		: base(editForm)
	{
		InitializeComponent();
		MainLabel.Text = mainLabelText;
		rangeLabel.Text = selectedRangeText;
		// Items 0-3: above, below, equal or above, equal or below; then 1 to 3 standard
		// deviations above and below (index 4 + 2 * (n - 1), below one further).
		averageTypeComboBox.Items.AddRange(new object[] { aboveText, belowText, equalOrAboveText, equalOrBelowText });
		for (int n = 1; n <= 3; n++)
		{
			averageTypeComboBox.Items.Add(string.Format(CultureInfo.CurrentCulture, stdDevAboveText, n));
			averageTypeComboBox.Items.Add(string.Format(CultureInfo.CurrentCulture, stdDevBelowText, n));
		}
		// Without an average rule behind the form, the first entry (plain above) is selected.
		if (editForm != null && editForm.OwnerSpread is AverageConditionalFormattingRule)
		{
			SelectAverageType((AverageConditionalFormattingRule)editForm.OwnerSpread);
		}
		else
		{
			averageTypeComboBox.SelectedIndex = 0;
		}
	}

	public AboveBelowRuleEditor(ConditionalFormatEditForm editForm, AverageConditionalFormattingRule rule)
		: this(editForm)
	{
		// This runs after the chained constructor, so the given rule's choice replaces the one
		// taken from the form.
		LoadRuleLegacy(rule);
	}

	private void SelectAverageType(AverageConditionalFormattingRule rule)
	{
		int index;
		if (rule.StandardDeviation > 0)
		{
			// The list holds only deviations 1 to 3, so indexes run from 4 to 9. For example, 2
			// deviations below gives 4 + 2 * 1 + 1 = 7.
			index = 4 + 2 * (rule.StandardDeviation - 1) + (rule.IsAbove ? 0 : 1);
		}
		else
		{
			// IsIncludeEquals counts only without a deviation. For example, equal or below gives 2
			// + 1 = 3.
			index = (rule.IsIncludeEquals ? 2 : 0) + (rule.IsAbove ? 0 : 1);
		}
		averageTypeComboBox.SelectedIndex = index;
	}

	protected override void LoadRuleLegacy(IConditionalFormattingRule rule)
	{
		base.LoadRuleLegacy(rule);
		if (rule != null)
		{
			if (rule is AverageConditionalFormattingRule)
			{
				SelectAverageType((AverageConditionalFormattingRule)rule);
				return;
			}
			throw new InvalidCastException();
		}
		throw new NullReferenceException();
	}

	protected override void ApplyRule(IConditionalFormattingRule rule)
	{
		base.ApplyRule(rule);
		if (rule != null)
		{
			if (rule is AverageConditionalFormattingRule)
			{
				AverageConditionalFormattingRule averageRule = (AverageConditionalFormattingRule)rule;
				// SelectedIndex is -1 when nothing is chosen, and Max turns that into 0, which
				// means plain above.
				int index = Math.Max(0, averageTypeComboBox.SelectedIndex);
				if (index < 4)
				{
					averageRule.IsAbove = index % 2 == 0;
					averageRule.IsIncludeEquals = index >= 2;
					averageRule.StandardDeviation = 0;
				}
				else
				{
					// This reverses the index formula. For example, index 7 gives (7 - 4) % 2 = 1,
					// so below, and 3 / 2 + 1 = 2 deviations.
					averageRule.IsAbove = (index - 4) % 2 == 0;
					averageRule.IsIncludeEquals = false;
					averageRule.StandardDeviation = (index - 4) / 2 + 1;
				}
				return;
			}
			throw new InvalidCastException();
		}
		throw new NullReferenceException();
	}

	public override IConditionalFormattingRule GetRule()
	{
		IConditionalFormattingRule conditionalFormattingRule = new AverageConditionalFormattingRule(true, false);
		// StopIfTrue is carried over from the rule being edited, as the other editors do.
		if (EditForm.OwnerSpread is IStopablePrePaintConditionalFormattingRule)
		{
			((IStopablePrePaintConditionalFormattingRule)conditionalFormattingRule).StopIfTrue = ((IStopablePrePaintConditionalFormattingRule)EditForm.OwnerSpread).StopIfTrue;
		}
		ApplyRule(conditionalFormattingRule);
		return conditionalFormattingRule;
	}

	public override IConditionalFormattingRule CreateDefaultRule()
	{
		IConditionalFormattingRule conditionalFormattingRule = new AverageConditionalFormattingRule(true, false);
		SaveRule(conditionalFormattingRule);
		return conditionalFormattingRule;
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
	/// The main label spans both columns of row 0, and the drop-down and range label share row 1.
	/// Layout stays suspended until every control is placed.
	/// </summary>
	private void InitializeComponent()
	{
		LayoutPanel = new TableLayoutPanel();
		averageTypeComboBox = new NameStyleComboBox();
		rangeLabel = new Label();
		SuspendLayout();
		base.MainLayout.SuspendLayout();
		LayoutPanel.SuspendLayout();
		averageTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
		averageTypeComboBox.DrawMode = DrawMode.OwnerDrawFixed;
		averageTypeComboBox.FormattingEnabled = true;
		averageTypeComboBox.Name = "cmbAverageType";
		averageTypeComboBox.Size = new Size(160, 21);
		averageTypeComboBox.Dock = DockStyle.Fill;
		rangeLabel.AutoSize = true;
		rangeLabel.Name = "lblSelectedRange";
		rangeLabel.TextAlign = ContentAlignment.MiddleLeft;
		rangeLabel.Dock = DockStyle.Fill;
		LayoutPanel.AutoSize = true;
		LayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		LayoutPanel.Dock = DockStyle.Fill;
		LayoutPanel.ColumnCount = 2;
		LayoutPanel.ColumnStyles.Add(new ColumnStyle());
		LayoutPanel.ColumnStyles.Add(new ColumnStyle());
		LayoutPanel.Controls.Add(MainLabel, 0, 0);
		LayoutPanel.Controls.Add(averageTypeComboBox, 0, 1);
		LayoutPanel.Controls.Add(rangeLabel, 1, 1);
		LayoutPanel.Name = "tblCFAboveBelow";
		LayoutPanel.RowCount = 2;
		LayoutPanel.RowStyles.Add(new RowStyle());
		LayoutPanel.RowStyles.Add(new RowStyle());
		LayoutPanel.SetColumnSpan(MainLabel, 2);
		averageTypeComboBox.TabIndex = 0;
		rangeLabel.TabIndex = 1;
		PreviewLabel.TabIndex = 2;
		FormatButton.TabIndex = 3;
		base.MainLayout.Controls.Add(LayoutPanel, 0, 0);
		base.AutoScaleDimensions = new SizeF(96f, 96f);
		base.AutoScaleMode = AutoScaleMode.Dpi;
		AutoSize = true;
		base.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		base.Dock = DockStyle.Fill;
		LayoutPanel.ResumeLayout(false);
		LayoutPanel.PerformLayout();
		base.MainLayout.ResumeLayout(false);
		base.MainLayout.PerformLayout();
		ResumeLayout(false);
		PerformLayout();
		base.Name = "ConditionalFormatOnlyAboveBelowRuleEditor";
	}
}
