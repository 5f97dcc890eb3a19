using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using static FarPoint.Win.Spread.Model.Parser;
using FarPoint.CalcEngine;

/// <summary> 
///  Editor for rules on cells that contain a specific text. 
/// </summary> 
/// <remarks> 
///  Class to implement dialog to edit the text comparison rule. 
/// </remarks> 
internal class TextConditionRuleEditor : CellsRuleEditor
{ 
	#region "declare" 
	/// <summary>
	/// Use to represents the operator for comparison. 
	/// </summary>
	private NameStyleComboBox comparisonCombo;
	/// <summary>
	/// Use to text for comparison.
	/// </summary>
	private ModelessTextBox valueTextBox;
	/// <summary>
	/// Represent the operator for text comparison. 
	/// </summary>
	private TextConditionOperator textOperator;
	// the index for containing. 
	private const int ContainsIndex = 0;
	// the index for not containing. 
	private const int NotContainsIndex = 1;
	// the index for beginning with. 
	private const int BeginsWithIndex = 2;
	// the index for ending with. 
	private const int EndsWithIndex = 3;
	// string for containing. 
	private static string ContainsText = SpreadResources.ResourceStrings2.GetString("CFOnlyCellsContainSpecificTextRuleEditor.Containing");
	// string for not containing. 
	private static string NotContainsText = SpreadResources.ResourceStrings2.GetString("CFOnlyCellsContainSpecificTextRuleEditor.NotContainingString");
	// string for beginnig with. 
	private static string BeginsWithText = SpreadResources.ResourceStrings2.GetString("CFOnlyCellsContainSpecificTextRuleEditor.BegingningWithString");
	// string for ending with. 
	private static string EndsWithText = SpreadResources.ResourceStrings2.GetString("CFOnlyCellsContainSpecificTextRuleEditor.EndingWithString");
	#endregion 
	#region "Constructor" 
	/// <summary> 
	/// Creates a new one. 
	/// </summary> 
	public TextConditionRuleEditor(ConditionalFormatEditForm editForm)
		: base(editForm)
	{ 
		// Builds the text rule panel in code. The table is reset to three columns holding the
		// operator combo and the value box.
		comparisonCombo = new NameStyleComboBox();
		this.valueTextBox = new ModelessTextBox();
		SuspendLayout();
		this.MainLayout.SuspendLayout();
		this.TableLayout.SuspendLayout();
		this.PreviewLayout.SuspendLayout();
		this.CheckTypeCombo.SelectedItem = SpecificText;
// 
// cmbComparision 
// 
		comparisonCombo.DropDownStyle = ComboBoxStyle.DropDownList;
		comparisonCombo.DrawMode = DrawMode.OwnerDrawFixed;
		this.comparisonCombo.Anchor = AnchorStyles.None;
		this.comparisonCombo.FormattingEnabled = true;
		this.comparisonCombo.Name = "cmbComparision";
		this.comparisonCombo.Size = new Size(140, 21);
		this.comparisonCombo.TabIndex = 2;
		this.comparisonCombo.Items.AddRange(new object[]{ContainsText, NotContainsText, BeginsWithText, EndsWithText});
		// The handler is attached before ContainsText is selected, so textOperator is set to
		// Contains by that selection.
		this.comparisonCombo.SelectedIndexChanged += this.OnComparisonSelectedIndexChanged;
		this.comparisonCombo.SelectedItem = ContainsText;
// 
// txtFirstValue 
// 
		this.valueTextBox.DisableText = "";
		this.valueTextBox.IsCompact = false;
		this.valueTextBox.PreferModifyRangeReference = false;
		this.valueTextBox.LastText = "";
		this.valueTextBox.Name = "txtFirstValue";
		this.valueTextBox.Size = new Size(220, 20);
		this.valueTextBox.TabIndex = 3;
		this.valueTextBox.Leave += this.OnValueTextBoxLeave;
		this.valueTextBox.Enter += this.OnValueTextBoxEnter;
		this.valueTextBox.AutoExcludeSheetName = true;
		this.valueTextBox.Dock = DockStyle.Fill;
// 
// table layout 
// 
		this.TableLayout.ColumnStyles.Clear();
		this.TableLayout.ColumnCount = 3;
		this.TableLayout.ColumnStyles.Add(new ColumnStyle());
		this.TableLayout.ColumnStyles.Add(new ColumnStyle());
		this.TableLayout.ColumnStyles.Add(new ColumnStyle());
		this.TableLayout.Controls.Add(this.comparisonCombo, 1, 1);
		this.TableLayout.Controls.Add(this.valueTextBox, 2, 1);
		this.valueTextBox.Text = editForm.FirstValue;
		this.AutoScaleDimensions = new SizeF(96, 96);
		this.AutoScaleMode = AutoScaleMode.Dpi;
		this.AutoSize = true;
		this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.Dock = DockStyle.Fill;
		this.PreviewLayout.ResumeLayout(false);
		this.PreviewLayout.PerformLayout();
		this.TableLayout.ResumeLayout(false);
		this.TableLayout.PerformLayout();
		this.MainLayout.ResumeLayout();
		this.MainLayout.PerformLayout();
		ResumeLayout(false);
		PerformLayout();
	} 
	#endregion 
// convert the combobox selected item to operator. 
	private void OnComparisonSelectedIndexChanged(object sender, System.EventArgs e)
	{ 
		// Indexes follow the order of the items added in the constructor. An index outside 0 to 3,
		// such as -1 with no selection, keeps the previous operator.
		switch (comparisonCombo.SelectedIndex)
		{ 
			case ContainsIndex: // 'Containing' 
				this.textOperator = TextConditionOperator.Contains;
				break;
			case NotContainsIndex: // 'Not Containing' 
				this.textOperator = TextConditionOperator.NotContains;
				break;
			case BeginsWithIndex: // 'Beginning with' 
				this.textOperator = TextConditionOperator.BeginsWith;
				break;
			case EndsWithIndex: // 'Ending with' 
				this.textOperator = TextConditionOperator.EndsWith;
				break;
			default: 
				return;
		} 
	} 
// convert the operator to combobox selected item. 
	private void SelectOperator(TextConditionOperator conditionOperator)
	{ 
		switch (conditionOperator)
		{ 
			case TextConditionOperator.Contains: 
				comparisonCombo.SelectedIndex = ContainsIndex;
				break;
			case TextConditionOperator.NotContains: 
				comparisonCombo.SelectedIndex = NotContainsIndex;
				break;
			case TextConditionOperator.BeginsWith: 
				comparisonCombo.SelectedIndex = BeginsWithIndex;
				break;
			case TextConditionOperator.EndsWith: 
				comparisonCombo.SelectedIndex = EndsWithIndex;
				break;
			default: 
				return;
		} 
	} 
	public TextConditionRuleEditor(ConditionalFormatEditForm editForm, TextConditionalFormattingRule rule)
		: this(editForm)
	{ 
		// The check type is set to the text option before loading, matching the index the cell
		// value editor uses for text rules.
		this.CheckTypeCombo.SelectedIndex = 1;
		LoadRuleLegacy(rule);
	} 
// when get the focus, check the sheet to change reference mode and set range for range reference. 
	private void OnValueTextBoxEnter(object sender, System.EventArgs e)
	{ 
		this.EditForm.OnTextBoxEnter((ModelessTextBox)sender);
	} 
// when lose the focus and that is caused by open other dialog, avoid the change of reference mode. 
	private void OnValueTextBoxLeave(object sender, System.EventArgs e)
	{ 
		this.EditForm.OnTextBoxSelectionDone((ModelessTextBox)sender);
	} 
	/// <summary>
	/// Override for set the ObjFormatingRule.
	/// </summary>
	protected override void LoadRuleLegacy(IConditionalFormattingRule rule)
	{ 
// override from parent 
		base.LoadRuleLegacy(rule);
		if (rule != null)
		{ 
			if (rule is TextConditionalFormattingRule)
			{ 
				TextConditionalFormattingRule textRule = (TextConditionalFormattingRule)rule;
				SelectOperator(textRule.Operator);
				// A null text means the rule holds a formula, which is shown with a leading '='.
				if (textRule.Text == null)
				{ 
					valueTextBox.Text = "=" + textRule.Formula;
				} 
				else
				{ 
					valueTextBox.Text = textRule.Text;
				} 
			} 
			else
			{ 
				throw (new System.InvalidCastException());
			} 
		} 
		else
		{ 
			throw (new System.NullReferenceException());
		} 
	} 
	// check parameter. 
	protected override void ApplyRule(IConditionalFormattingRule rule)
	{ 
// override from parent 
		base.ApplyRule(rule);
		if (rule != null)
		{ 
			if (rule is TextConditionalFormattingRule)
			{ 
				TextConditionalFormattingRule textRule = (TextConditionalFormattingRule)rule;
				string formula = string.Empty;
				object value;
				// GetFormulaAndValue is called only to detect a formula. When none is found, the raw box text is
				// stored rather than the parsed value.
				ConditionalFormattingUtils.GetFormulaAndValue(this.EditForm.ActiveInnerTextBox, this.EditForm.StartSheet2, rule, valueTextBox.Text, out formula, out value);
				if (!string.IsNullOrEmpty(formula))
				{ 
					textRule.Formula = formula;
				} 
				else
				{ 
					textRule.Text = valueTextBox.Text;
				} 
				// The operator is set last, from the current combo selection, whichever branch
				// stored the value.
				textRule.Operator = textOperator;
			} 
			else
			{ 
				throw (new System.InvalidCastException());
			} 
		} 
		else
		{ 
			throw new System.NullReferenceException();
		} 
	} 
	[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
	public override IConditionalFormattingRule GetRule()
	{ 
		IConditionalFormattingRule rule = null;
		// An empty box creates a rule with only the operator. ApplyRule then stores the box text
		// or formula either way.
		if (string.IsNullOrEmpty(valueTextBox.Text))
		{ 
			rule = new TextConditionalFormattingRule(textOperator);
		} 
		else
		{ 
			rule = new TextConditionalFormattingRule(textOperator, valueTextBox.Text, false, true);
		} 
		ApplyRule(rule);
		return rule;
	} 
	[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
	public override IConditionalFormattingRule CreateDefaultRule()
	{ 
		IConditionalFormattingRule rule = null;
		if (string.IsNullOrEmpty(valueTextBox.Text))
		{ 
			rule = new TextConditionalFormattingRule(textOperator);
		} 
		else
		{ 
			rule = new TextConditionalFormattingRule(textOperator, valueTextBox.Text, false, true);
		} 
		SaveRule(rule);
		return rule;
	} 
} 
