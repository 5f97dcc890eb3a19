/*
 * Edits a top/bottom ranked-values rule through a Top/Bottom combo, a rank text box and a percent
 * check box. The field defaults are English text that LoadResourceStrings replaces before the
 * combo is filled, so the combo items are the same string instances OnRankTypeChanged compares by
 * reference. isDescending follows the combo through that handler. Rank and percent are read
 * straight from the controls when ApplyRule writes them into a
 * TopRankedValuesConditionalFormattingRule.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;

internal class TopBottomRuleEditor : FormatCellsRuleEditor
{
	private string mainLabelText = "F&ormat values that rank in the:";

	private string topText = "Top";

	private string bottomText = "Bottom";

	private string selectedRangeText = "% of the selected ran&ge";

	/// <summary>
	/// True when Top is selected. Only OnRankTypeChanged sets it, and ApplyRule writes it to
	/// IsDescending.
	/// </summary>
	private bool isDescending;

	private IContainer components;

	protected TableLayoutPanel LayoutPanel;

	private NameStyleComboBox rankTypeComboBox;

	private TextBox rankTextBox;

	private CheckBox percentCheckBox;

	public TopBottomRuleEditor(ConditionalFormatEditForm editForm)
		: base(editForm)
	{
		InitializeComponent();
		LoadResourceStrings();
		MainLabel.Text = mainLabelText;
		rankTypeComboBox.Items.AddRange(new object[2] { topText, bottomText });
		// When the form's OwnerSpread is itself a ranked-values rule, its direction, percent flag
		// and rank seed the controls; otherwise Top and a rank of 10 are used. The handler is
		// already attached, so selecting an item also sets isDescending.
		if (editForm.OwnerSpread is TopRankedValuesConditionalFormattingRule)
		{
			rankTypeComboBox.SelectedItem = (((TopRankedValuesConditionalFormattingRule)editForm.OwnerSpread).IsDescending ? topText : bottomText);
			percentCheckBox.Checked = ((TopRankedValuesConditionalFormattingRule)editForm.OwnerSpread).IsPercent;
		}
		else
		{
			rankTypeComboBox.SelectedItem = topText;
		}
		if (editForm.OwnerSpread is TopRankedValuesConditionalFormattingRule)
		{
			rankTextBox.Text = ((TopRankedValuesConditionalFormattingRule)editForm.OwnerSpread).Rank.ToString();
		}
		else
		{
			rankTextBox.Text = "10";
		}
		// Replaces the literal text set in InitializeComponent with the resource string.
		percentCheckBox.Text = selectedRangeText;
	}

	public TopBottomRuleEditor(ConditionalFormatEditForm editForm, TopRankedValuesConditionalFormattingRule rule)
		: this(editForm)
	{
		// Runs after the constructor defaults, so the passed rule's values override those taken
		// from OwnerSpread.
		LoadRuleLegacy(rule);
	}

	private void LoadResourceStrings()
	{
		mainLabelText = SpreadResources.ResourceStrings2.GetString("CFOnlyTopBottomRuleEditor.MainLabel");
		selectedRangeText = SpreadResources.ResourceStrings2.GetString("CFOnlyTopBottomRuleEditor.SelectedRange");
		topText = SpreadResources.ResourceStrings2.GetString("CFOnlyTopBottomRuleEditor.Top");
		bottomText = SpreadResources.ResourceStrings2.GetString("CFOnlyTopBottomRuleEditor.Bottom");
	}

	protected override void LoadRuleLegacy(IConditionalFormattingRule rule)
	{
		base.LoadRuleLegacy(rule);
		if (rule != null)
		{
			if (rule is TopRankedValuesConditionalFormattingRule)
			{
				TopRankedValuesConditionalFormattingRule topRankedValuesConditionalFormattingRule = (TopRankedValuesConditionalFormattingRule)rule;
				SetDescending(topRankedValuesConditionalFormattingRule.IsDescending);
				percentCheckBox.Checked = topRankedValuesConditionalFormattingRule.IsPercent;
				rankTextBox.Text = topRankedValuesConditionalFormattingRule.Rank.ToString();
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
			if (rule is TopRankedValuesConditionalFormattingRule)
			{
				TopRankedValuesConditionalFormattingRule topRankedValuesConditionalFormattingRule = (TopRankedValuesConditionalFormattingRule)rule;
				topRankedValuesConditionalFormattingRule.IsDescending = isDescending;
				topRankedValuesConditionalFormattingRule.IsPercent = percentCheckBox.Checked;
				int result = int.MinValue;
				// For example, "25" stores Rank 25. Text such as "abc", or an empty box, fails to
				// parse and throws with a message chosen by the percent check box. IsDescending
				// and IsPercent are already written to the rule when that happens.
				if (int.TryParse(rankTextBox.Text, out result))
				{
					topRankedValuesConditionalFormattingRule.Rank = result;
				}
				else
				{
					string message = (percentCheckBox.Checked ? SpreadResources.ResourceStrings2.GetString("TopRankedValuesConditionalFormattingRule.InvalidVelueMessagePercent") : SpreadResources.ResourceStrings2.GetString("TopRankedValuesConditionalFormattingRule.InvalidVelueMessage"));
					throw new ArgumentOutOfRangeException(string.Empty, message);
				}
				return;
			}
			throw new InvalidCastException();
		}
		throw new NullReferenceException();
	}

	public override IConditionalFormattingRule GetRule()
	{
		IConditionalFormattingRule conditionalFormattingRule = new TopRankedValuesConditionalFormattingRule();
		// StopIfTrue is copied from the form's OwnerSpread when it carries one. The new rule is
		// cast to the same interface to receive it.
		if (EditForm.OwnerSpread is IStopablePrePaintConditionalFormattingRule)
		{
			((IStopablePrePaintConditionalFormattingRule)conditionalFormattingRule).StopIfTrue = ((IStopablePrePaintConditionalFormattingRule)EditForm.OwnerSpread).StopIfTrue;
		}
		ApplyRule(conditionalFormattingRule);
		return conditionalFormattingRule;
	}

	public override IConditionalFormattingRule CreateDefaultRule()
	{
		IConditionalFormattingRule conditionalFormattingRule = new TopRankedValuesConditionalFormattingRule();
		// A fresh rule with its own defaults goes to SaveRule; no control values or StopIfTrue are
		// applied here.
		SaveRule(conditionalFormattingRule);
		return conditionalFormattingRule;
	}

	private void OnRankTypeChanged(object sender, EventArgs e)
	{
		// This is a reference comparison. It is true only for the exact string instance stored in
		// topText, which is the one added to the items.
		isDescending = rankTypeComboBox.SelectedItem == (object)topText;
	}

	private void SetDescending(bool descending)
	{
		if (descending)
		{
			rankTypeComboBox.SelectedItem = topText;
		}
		else
		{
			rankTypeComboBox.SelectedItem = bottomText;
		}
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
	/// Builds a three-column, two-row table: MainLabel spans row 0, and the combo, text box and
	/// check box fill row 1. The table goes into MainLayout at (0,0). Tab indices are set twice,
	/// and the later values 0 to 4 are the ones that apply.
	/// </summary>
	private void InitializeComponent()
	{
		LayoutPanel = new TableLayoutPanel();
		rankTypeComboBox = new NameStyleComboBox();
		rankTextBox = new TextBox();
		percentCheckBox = new CheckBox();
		SuspendLayout();
		base.MainLayout.SuspendLayout();
		LayoutPanel.SuspendLayout();
		rankTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
		rankTypeComboBox.DrawMode = DrawMode.OwnerDrawFixed;
		rankTypeComboBox.FormattingEnabled = true;
		rankTypeComboBox.Name = "cmbCheckType";
		rankTypeComboBox.Size = new Size(120, 21);
		rankTypeComboBox.TabIndex = 54;
		rankTypeComboBox.SelectedIndexChanged += new EventHandler(OnRankTypeChanged);
		rankTypeComboBox.Dock = DockStyle.Fill;
		rankTextBox.Name = "txtValue";
		rankTextBox.Size = new Size(120, 21);
		rankTextBox.TabIndex = 55;
		rankTextBox.Dock = DockStyle.Fill;
		percentCheckBox.AutoSize = true;
		percentCheckBox.Name = "ckbSelectedRange";
		percentCheckBox.Size = new Size(140, 21);
		percentCheckBox.TabIndex = 56;
		percentCheckBox.Text = "% of the selected ran&ge";
		percentCheckBox.UseVisualStyleBackColor = true;
		percentCheckBox.Dock = DockStyle.Fill;
		percentCheckBox.CheckAlign = ContentAlignment.MiddleLeft;
		percentCheckBox.TextAlign = ContentAlignment.MiddleLeft;
		LayoutPanel.AutoSize = true;
		LayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		LayoutPanel.Dock = DockStyle.Fill;
		LayoutPanel.ColumnCount = 3;
		LayoutPanel.ColumnStyles.Add(new ColumnStyle());
		LayoutPanel.ColumnStyles.Add(new ColumnStyle());
		LayoutPanel.ColumnStyles.Add(new ColumnStyle());
		LayoutPanel.Controls.Add(MainLabel, 0, 0);
		LayoutPanel.Controls.Add(rankTypeComboBox, 0, 1);
		LayoutPanel.Controls.Add(rankTextBox, 1, 1);
		LayoutPanel.Controls.Add(percentCheckBox, 2, 1);
		LayoutPanel.Name = "tblCFTopBottom";
		LayoutPanel.RowCount = 2;
		LayoutPanel.RowStyles.Add(new RowStyle());
		LayoutPanel.RowStyles.Add(new RowStyle());
		LayoutPanel.SetColumnSpan(MainLabel, 3);
		LayoutPanel.TabIndex = 0;
		rankTypeComboBox.TabIndex = 0;
		rankTextBox.TabIndex = 1;
		percentCheckBox.TabIndex = 2;
		PreviewLabel.TabIndex = 3;
		FormatButton.TabIndex = 4;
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
		base.Name = "ConditionalFormatOnlyTopBottomRuleEditor";
	}
}
