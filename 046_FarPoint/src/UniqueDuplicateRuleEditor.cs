/*
 * Edits a unique-or-duplicate values rule with one combo offering Duplicate and Unique. The
 * isUnique flag mirrors the combo through OnUniqueTypeChanged, while SetUnique and LoadRuleLegacy
 * drive the combo. GetRule copies the flag into a new UniqueOrDuplicatedConditionalFormattingRule,
 * and the base class applies its shared settings.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;

internal class UniqueDuplicateRuleEditor : FormatCellsRuleEditor
{
	/// <summary>
	/// These texts stay null until LoadResourceStrings runs in the constructor, so
	/// InitializeComponent cannot use them.
	/// </summary>
	private string mainLabelText;

	private string rangeLabelText;

	private string duplicateText;

	private string uniqueText;

	private bool isUnique;

	private IContainer components;

	private NameStyleComboBox uniqueTypeComboBox;

	private Label rangeLabel;

	private TableLayoutPanel tableLayout;

	public UniqueDuplicateRuleEditor(ConditionalFormatEditForm editForm)
		: base(editForm)
	{
		InitializeComponent();
		LoadResourceStrings();
		MainLabel.Text = mainLabelText;
		uniqueTypeComboBox.Items.AddRange(new object[2] { duplicateText, uniqueText });
		// The handler is attached before SetUnique, so the initial selection sets isUnique to
		// false and the editor starts on Duplicate.
		uniqueTypeComboBox.SelectedIndexChanged += OnUniqueTypeChanged;
		SetUnique(false);
		rangeLabel.Text = rangeLabelText;
	}

	public UniqueDuplicateRuleEditor(ConditionalFormatEditForm editForm, UniqueOrDuplicatedConditionalFormattingRule rule)
		: this(editForm)
	{
		LoadRuleLegacy(rule);
		// After the passed rule is loaded, an OwnerSpread that is itself such a rule overrides the
		// Unique/Duplicate choice.
		if (editForm.OwnerSpread is UniqueOrDuplicatedConditionalFormattingRule)
		{
			SetUnique(((UniqueOrDuplicatedConditionalFormattingRule)editForm.OwnerSpread).IsUnique);
		}
	}

	private void LoadResourceStrings()
	{
		mainLabelText = SpreadResources.ResourceStrings2.GetString("CFOnlyUniqueDuplicateRuleEditor.MainLabel");
		rangeLabelText = SpreadResources.ResourceStrings2.GetString("CFOnlyUniqueDuplicateRuleEditor.LabelRangeText");
		duplicateText = SpreadResources.ResourceStrings2.GetString("CFOnlyUniqueDuplicateRuleEditor.Duplicate");
		uniqueText = SpreadResources.ResourceStrings2.GetString("CFOnlyUniqueDuplicateRuleEditor.Unique");
	}

	private void OnUniqueTypeChanged(object sender, EventArgs e)
	{
		// This is a reference comparison against the uniqueText instance that was added to the
		// items.
		isUnique = uniqueTypeComboBox.SelectedItem == (object)uniqueText;
	}

	private void SetUnique(bool unique)
	{
		if (unique)
		{
			uniqueTypeComboBox.SelectedItem = uniqueText;
		}
		else
		{
			uniqueTypeComboBox.SelectedItem = duplicateText;
		}
	}

	/// <summary>
	/// The base loads first. Null throws NullReferenceException, and other rule types throw
	/// InvalidCastException.
	/// </summary>
	protected override void LoadRuleLegacy(IConditionalFormattingRule rule)
	{
		base.LoadRuleLegacy(rule);
		if (rule != null)
		{
			if (rule is UniqueOrDuplicatedConditionalFormattingRule)
			{
				UniqueOrDuplicatedConditionalFormattingRule uniqueOrDuplicatedConditionalFormattingRule = (UniqueOrDuplicatedConditionalFormattingRule)rule;
				SetUnique(uniqueOrDuplicatedConditionalFormattingRule.IsUnique);
				return;
			}
			throw new InvalidCastException();
		}
		throw new NullReferenceException();
	}

	/// <summary>
	/// The base applies first, then isUnique goes into IsUnique; failures match those of
	/// LoadRuleLegacy.
	/// </summary>
	protected override void ApplyRule(IConditionalFormattingRule rule)
	{
		base.ApplyRule(rule);
		if (rule != null)
		{
			if (rule is UniqueOrDuplicatedConditionalFormattingRule)
			{
				UniqueOrDuplicatedConditionalFormattingRule uniqueOrDuplicatedConditionalFormattingRule = (UniqueOrDuplicatedConditionalFormattingRule)rule;
				uniqueOrDuplicatedConditionalFormattingRule.IsUnique = isUnique;
				return;
			}
			throw new InvalidCastException();
		}
		throw new NullReferenceException();
	}

	public override IConditionalFormattingRule GetRule()
	{
		IConditionalFormattingRule conditionalFormattingRule = new UniqueOrDuplicatedConditionalFormattingRule(isUnique);
		if (EditForm.OwnerSpread is IStopablePrePaintConditionalFormattingRule)
		{
			((IStopablePrePaintConditionalFormattingRule)conditionalFormattingRule).StopIfTrue = ((IStopablePrePaintConditionalFormattingRule)EditForm.OwnerSpread).StopIfTrue;
		}
		ApplyRule(conditionalFormattingRule);
		return conditionalFormattingRule;
	}

	public override IConditionalFormattingRule CreateDefaultRule()
	{
		// Unlike GetRule, this ignores isUnique, builds the rule with true and hands it to
		// SaveRule.
		IConditionalFormattingRule conditionalFormattingRule = new UniqueOrDuplicatedConditionalFormattingRule(true);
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
	/// Builds a two-column table: MainLabel spans row 0, the combo and rangeLabel share row 1, and
	/// the table goes into MainLayout at (0,0). The constructor replaces rangeLabel's literal text.
	/// </summary>
	private void InitializeComponent()
	{
		uniqueTypeComboBox = new NameStyleComboBox();
		rangeLabel = new Label();
		tableLayout = new TableLayoutPanel();
		SuspendLayout();
		tableLayout.SuspendLayout();
		tableLayout.AutoSize = true;
		tableLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		tableLayout.Dock = DockStyle.Fill;
		tableLayout.ColumnCount = 2;
		tableLayout.ColumnStyles.Add(new ColumnStyle());
		tableLayout.ColumnStyles.Add(new ColumnStyle());
		tableLayout.Controls.Add(MainLabel, 0, 0);
		tableLayout.SetColumnSpan(MainLabel, 2);
		tableLayout.Controls.Add(uniqueTypeComboBox, 0, 1);
		tableLayout.Controls.Add(rangeLabel, 1, 1);
		tableLayout.Name = "tblCFOnlyUniqueDuplicate";
		tableLayout.RowCount = 2;
		tableLayout.RowStyles.Add(new RowStyle());
		tableLayout.RowStyles.Add(new RowStyle());
		tableLayout.TabIndex = 0;
		uniqueTypeComboBox.AutoSize = true;
		uniqueTypeComboBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
		uniqueTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
		uniqueTypeComboBox.DrawMode = DrawMode.OwnerDrawFixed;
		uniqueTypeComboBox.FormattingEnabled = true;
		uniqueTypeComboBox.Name = "cmbCheckType";
		uniqueTypeComboBox.Size = new Size(140, 21);
		uniqueTypeComboBox.TabIndex = 54;
		rangeLabel.Name = "lblValueInSelectedRange";
		rangeLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
		rangeLabel.AutoSize = true;
		rangeLabel.TabIndex = 55;
		rangeLabel.Text = "values in the selected range";
		rangeLabel.TextAlign = ContentAlignment.MiddleLeft;
		base.MainLayout.Controls.Add(tableLayout, 0, 0);
		Name = "ConditionalFormatOnlyUniqueDuplicateRuleEditor";
		base.AutoScaleDimensions = new SizeF(96f, 96f);
		base.AutoScaleMode = AutoScaleMode.Dpi;
		AutoSize = true;
		base.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		tableLayout.ResumeLayout(false);
		tableLayout.PerformLayout();
		ResumeLayout(false);
		PerformLayout();
	}
}
