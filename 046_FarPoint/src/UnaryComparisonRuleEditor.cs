/*
 * Edits conditional-format rules that compare a cell value with one operand (equal, not equal,
 * greater, less and their "or equal" forms) or with two operands (between, not between). Picking
 * an operator in the combo runs UpdateComparisonMode, which records the chosen operator or the
 * not-between flag and switches isBetween. A change of isBetween makes UpdateValueLayout widen the
 * table to five columns for the "and" label and second box, or narrow it back to three.
 * LoadRuleLegacy fills the combo and boxes from an existing rule, showing each operand as formula
 * text that starts with "=". GetRule builds a between or unary rule from isBetween and lets
 * ApplyRule parse the box text into it, while CreateDefaultRule builds the same shape and passes
 * it to SaveRule.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using FarPoint.Win.Spread;
using static FarPoint.Win.Spread.Model.Parser;
using FarPoint.CalcEngine;

/// <summary> 
///  Editor for rules on cells that contain a cell value. 
/// </summary> 
/// <remarks> 
///  Class implements dialog to edit between and unary comparison rules. 
/// </remarks> 
internal class UnaryComparisonRuleEditor : CellsRuleEditor
{ 
	#region "declare" 
	/// <summary>
	/// Represent the comparison operator which used in the comparison between value. 
	/// </summary>
	private NameStyleComboBox comparisonCombo;
	/// <summary>
	/// Represent the label for logic operator as 'And'.
	/// </summary>
	private System.Windows.Forms.Label andLabel;
	/// <summary>
	/// Represent the text box which input the first comparison value.
	/// </summary>
	private ModelessTextBox firstValueTextBox;
	/// <summary>
	/// Represent the text box which input the second comparison value (used if rule is between).
	/// </summary>
	private ModelessTextBox secondValueTextBox;
	/// <summary>
	/// Represent the flag to tell the value for between rule, or unary comparison rule.
	/// </summary>
	private bool isBetween;
	/// <summary>
	/// Represent if user check "not between" in the control.
	/// </summary>
	private bool isNotBetween;
	/// <summary>
	/// Represent the operator for unary comparison
	/// </summary>
	private UnaryComparisonOperator unaryOperator;
	// 'between' string index. 
	private const int BetweenIndex = 0;
	// 'not between' string index. 
	private const int NotBetweenIndex = 1;
	// 'equal' string index. 
	private const int EqualIndex = 2;
	// 'not equal' string index 
	private const int NotEqualIndex = 3;
	// 'greater' string index 
	private const int GreaterIndex = 4;
	// 'less' string index 
	private const int LessIndex = 5;
	// 'greater or equal' string index 
	private const int GreaterEqualIndex = 6;
	// 'less or equal' string index 
	private const int LessEqualIndex = 7;
	// 'between' string. 
	private static string BetweenText = SpreadResources.ResourceStrings2.GetString("CFOnlyCellsContainCellValueRuleEditor.Between");
	// 'not between' string. 
	private static string NotBetweenText = SpreadResources.ResourceStrings2.GetString("CFOnlyCellsContainCellValueRuleEditor.NotBetween");
	// 'equal' string. 
	private static string EqualText = SpreadResources.ResourceStrings2.GetString("CFOnlyCellsContainCellValueRuleEditor.Equal");
	// 'not equal' string. 
	private static string NotEqualText = SpreadResources.ResourceStrings2.GetString("CFOnlyCellsContainCellValueRuleEditor.NotEqual");
	// 'greater' string. 
	private static string GreaterThanText = SpreadResources.ResourceStrings2.GetString("CFOnlyCellsContainCellValueRuleEditor.GreaterThan");
	// 'less' string. 
	private static string LessThanText = SpreadResources.ResourceStrings2.GetString("CFOnlyCellsContainCellValueRuleEditor.LessThan");
	// 'greater or equal' string. 
	private static string GreaterEqualText = SpreadResources.ResourceStrings2.GetString("CFOnlyCellsContainCellValueRuleEditor.GreaterEqual");
	// 'less or equal' string. 
	private static string LessEqualText = SpreadResources.ResourceStrings2.GetString("CFOnlyCellsContainCellValueRuleEditor.LessEqual");
	// 'and' string. 
	private static string AndText = SpreadResources.ResourceStrings2.GetString("CFOnlyCellsContainCellValueRuleEditor.And");
	// 'beginning' string. 
	private static string BeginsWithText = SpreadResources.ResourceStrings2.GetString("CFOnlyCellsContainSpecificTextRuleEditor.BegingningWithString");
	// 'ending' string. 
	private static string EndsWithText = SpreadResources.ResourceStrings2.GetString("CFOnlyCellsContainSpecificTextRuleEditor.EndingWithString");
	// 'containing' string. 
	private static string ContainsText = SpreadResources.ResourceStrings2.GetString("CFOnlyCellsContainSpecificTextRuleEditor.Containing");
	// 'not containing' string. 
	private static string NotContainsText = SpreadResources.ResourceStrings2.GetString("CFOnlyCellsContainSpecificTextRuleEditor.NotContainingString");
	#region "MyDecl" 
	/// <summary> 
	/// Required designer variable. 
	/// </summary> 
	private System.ComponentModel.IContainer components;
	#endregion 
	#endregion 
	#region "MyDispose" 
	/// <summary>
	/// Clean up any resources being used.
	/// </summary> 
	protected override void Dispose(bool disposing)
	{ 
		// The designer container is released only on an explicit dispose, not from a finalizer,
		// and the base control is disposed in every case.
		if (disposing && this.components != null)
		{ 
			this.components.Dispose();
		} 
		base.Dispose(disposing);
	} 
	#endregion 
	#region "designer" 
	/// <summary>
	/// Required method for Designer support - do not modify 
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{ 
		this.andLabel = new System.Windows.Forms.Label();
		this.firstValueTextBox = new ModelessTextBox();
		this.secondValueTextBox = new ModelessTextBox();
		this.comparisonCombo = new NameStyleComboBox();
		this.PreviewLayout.SuspendLayout();
		this.PreviewPanel.SuspendLayout();
		this.TableLayout.SuspendLayout();
		this.MainLayout.SuspendLayout();
		this.SuspendLayout();
// 
// lblAnd 
// 
		this.andLabel.AutoSize = true;
		this.andLabel.Name = "lblAnd";
		this.andLabel.TabIndex = 4;
		this.andLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom;
		this.andLabel.Text = AndText;
		this.andLabel.TextAlign = ContentAlignment.MiddleCenter;
// 
// txtFirstValue 
// 
		this.firstValueTextBox.AutoExcludeSheetName = true;
		this.firstValueTextBox.PreferModifyRangeReference = false;
		this.firstValueTextBox.Dock = DockStyle.Top;
		this.firstValueTextBox.DisableText = "";
		this.firstValueTextBox.IsCompact = false;
		this.firstValueTextBox.LastText = "";
		this.firstValueTextBox.Name = "txtFirstValue";
		this.firstValueTextBox.Size = new Size(220, 21);
		this.firstValueTextBox.TabIndex = 3;
// 
// txtSecondValue 
// 
		this.secondValueTextBox.AutoExcludeSheetName = true;
		this.secondValueTextBox.PreferModifyRangeReference = false;
		this.secondValueTextBox.Dock = DockStyle.Top;
		this.secondValueTextBox.DisableText = "";
		this.secondValueTextBox.IsCompact = false;
		this.secondValueTextBox.LastText = "";
		this.secondValueTextBox.Name = "txtSecondValue";
		this.secondValueTextBox.Size = new Size(220, 21);
		this.secondValueTextBox.TabIndex = 5;
// 
// cmbComparision 
// 
		this.comparisonCombo.FormattingEnabled = true;
		this.comparisonCombo.DropDownStyle = ComboBoxStyle.DropDownList;
		this.comparisonCombo.DrawMode = DrawMode.OwnerDrawFixed;
		this.comparisonCombo.Name = "cmbComparision";
		this.comparisonCombo.Size = new Size(143, 21);
		this.comparisonCombo.TabIndex = 2;
		this.comparisonCombo.Items.AddRange(new object[] { BetweenText, NotBetweenText, EqualText, NotEqualText, GreaterThanText, LessThanText, GreaterEqualText, LessEqualText });
		this.comparisonCombo.Anchor = AnchorStyles.Top;
		this.TableLayout.Controls.Add(this.comparisonCombo, 1, 1);
		this.TableLayout.Controls.Add(this.firstValueTextBox, 2, 1);
		this.TableLayout.Controls.Add(this.andLabel, 3, 1);
		this.TableLayout.Controls.Add(this.secondValueTextBox, 4, 1);
		this.AutoScaleDimensions = new SizeF(96, 96);
		this.AutoScaleMode = AutoScaleMode.Dpi;
		this.AutoSize = true;
		this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.Dock = DockStyle.Fill;
		this.PreviewPanel.ResumeLayout(false);
		this.PreviewPanel.PerformLayout();
		this.PreviewLayout.ResumeLayout(false);
		this.PreviewLayout.PerformLayout();
		this.TableLayout.ResumeLayout(false);
		this.TableLayout.PerformLayout();
		this.MainLayout.ResumeLayout(false);
		this.MainLayout.PerformLayout();
		this.ResumeLayout(false);
		this.PerformLayout();
	} 
	#endregion 
	#region "constructor" 
	/// <summary>
	/// Builds the controls, picks the starting operator and only then wires the combo and text box
	/// events.
	/// </summary>
	public UnaryComparisonRuleEditor(ConditionalFormatEditForm editForm)
		: base(editForm)
	{ 
		// Creates the four controls and places them in table columns 1 to 4, and UpdateValueLayout
		// later decides whether columns 3 and 4 stay.
		InitializeComponent();
		// UpdateValueLayout shows the second box only while CheckTypeCombo.SelectedIndex is 0, so
		// the check type is set before any layout update below.
		this.CheckTypeCombo.SelectedItem = CellsRuleEditor.CellValuesText;
		firstValueTextBox.Text = editForm.FirstValue;
		secondValueTextBox.Text = editForm.SecondValue;
		// When the form's OwnerSpread holds a unary comparison rule, its operator is preselected.
		// Otherwise the editor starts on "between".
		if (editForm.OwnerSpread is UnaryComparisonConditionalFormattingRule)
		{ 
			UnaryComparisonConditionalFormattingRule unaryRule = editForm.OwnerSpread as UnaryComparisonConditionalFormattingRule;
			// An operator outside the six handled cases leaves the selection as it was, and
			// UpdateComparisonMode then matches no case.
			SelectUnaryOperator(unaryRule.Operator);
			UpdateComparisonMode();
			// isBetween starts false, so SetUnaryComparison sees no change and skips the relayout.
			// The explicit call drops the second box that InitializeComponent placed.
			UpdateValueLayout();
		} 
		else
		{ 
			// SelectedIndexChanged is not wired yet, so the mode update has to be called by hand.
			// Here isBetween goes from false to true, and that triggers UpdateValueLayout.
			comparisonCombo.SelectedItem = BetweenText;
			UpdateComparisonMode();
		} 
// register event. 
		comparisonCombo.SelectedIndexChanged += OnComparisonSelectedIndexChanged;
		// Both boxes share the same focus handlers, which pass the box that raised the event to
		// the edit form.
		firstValueTextBox.Leave += OnValueTextBoxLeave;
		firstValueTextBox.Enter += OnValueTextBoxEnter;
		secondValueTextBox.Leave += OnValueTextBoxLeave;
		secondValueTextBox.Enter += OnValueTextBoxEnter;
	} 
// revise the display when the selected index change. 
	private void UpdateComparisonMode()
	{ 
		// Layout is suspended across the switch so a column change from SetBetweenMode is done in
		// one pass when layout resumes.
		this.SuspendLayout();
		MainLayout.SuspendLayout();
		TableLayout.SuspendLayout();
		// The index constants must match the order used in Items.AddRange. For example, index 4 is
		// GreaterThanText, which maps to GreaterThan. An index with no case, such as -1, changes
		// nothing.
		switch (comparisonCombo.SelectedIndex)
		{ 
			case BetweenIndex: 
				SetBetween(false);
				break;
			case NotBetweenIndex: 
				SetBetween(true);
				break;
			case EqualIndex: 
				SetUnaryComparison(UnaryComparisonOperator.EqualTo);
				break;
			case NotEqualIndex: 
				SetUnaryComparison(UnaryComparisonOperator.NotEqualTo);
				break;
			case GreaterEqualIndex: 
				SetUnaryComparison(UnaryComparisonOperator.GreaterThanOrEqualTo);
				break;
			case GreaterIndex: 
				SetUnaryComparison(UnaryComparisonOperator.GreaterThan);
				break;
			case LessEqualIndex: 
				SetUnaryComparison(UnaryComparisonOperator.LessThanOrEqualTo);
				break;
			case LessIndex: 
				SetUnaryComparison(UnaryComparisonOperator.LessThan);
				break;
		} 
		TableLayout.ResumeLayout(false);
		TableLayout.PerformLayout();
		MainLayout.ResumeLayout(false);
		MainLayout.PerformLayout();
		this.ResumeLayout(false);
		this.PerformLayout();
	} 
	/// <summary>
	/// The chained constructor has already wired SelectedIndexChanged. The combo selection made in
	/// LoadRuleLegacy therefore runs UpdateComparisonMode and updates the layout.
	/// </summary>
	public UnaryComparisonRuleEditor(ConditionalFormatEditForm editForm, BetweenValuesConditionalFormattingRule rule)
		: this(editForm)
	{ 
		LoadRuleLegacy(rule);
	} 
	public UnaryComparisonRuleEditor(ConditionalFormatEditForm editForm, UnaryComparisonConditionalFormattingRule rule)
		: this(editForm)
	{ 
		LoadRuleLegacy(rule);
	} 
	private void OnComparisonSelectedIndexChanged(object sender, System.EventArgs e)
	{ 
		UpdateComparisonMode();
	} 
	/// <summary>
	/// Selects by item text. The event handler then sets isNotBetween from the new index.
	/// </summary>
	private void SelectBetween(bool notBetween)
	{ 
		if (notBetween)
		{ 
			comparisonCombo.SelectedItem = NotBetweenText;
		} 
		else
		{ 
			comparisonCombo.SelectedItem = BetweenText;
		} 
	} 
	/// <summary>
	/// Selection happens by text, so the chosen item's index must line up with the constants that
	/// UpdateComparisonMode reads.
	/// </summary>
	private void SelectUnaryOperator(UnaryComparisonOperator comparisonOperator)
	{ 
		switch (comparisonOperator)
		{ 
			case UnaryComparisonOperator.EqualTo: 
				comparisonCombo.SelectedItem = EqualText;
				break;
			case UnaryComparisonOperator.GreaterThan: 
				comparisonCombo.SelectedItem = GreaterThanText;
				break;
			case UnaryComparisonOperator.GreaterThanOrEqualTo: 
				comparisonCombo.SelectedItem = GreaterEqualText;
				break;
			case UnaryComparisonOperator.LessThan: 
				comparisonCombo.SelectedItem = LessThanText;
				break;
			case UnaryComparisonOperator.LessThanOrEqualTo: 
				comparisonCombo.SelectedItem = LessEqualText;
				break;
			case UnaryComparisonOperator.NotEqualTo: 
				comparisonCombo.SelectedItem = NotEqualText;
				break;
		} 
	} 
// convert the TextConditionOperator to combobox item. 
	private void SelectTextOperator(TextConditionOperator textOperator)
	{ 
		// In the shown code this is used only after the combo list has been replaced with the four
		// text operators, so these items exist in the list.
		switch (textOperator)
		{ 
			case TextConditionOperator.BeginsWith: 
				comparisonCombo.SelectedItem = BeginsWithText;
				break;
			case TextConditionOperator.Contains: 
				comparisonCombo.SelectedItem = ContainsText;
				break;
			case TextConditionOperator.EndsWith: 
				comparisonCombo.SelectedItem = EndsWithText;
				break;
			case TextConditionOperator.NotContains: 
				comparisonCombo.SelectedItem = NotContainsText;
				break;
		} 
	} 
	/// <summary>
	/// Saves the not-between flag before the mode switch, so moving between "between" and "not
	/// between" updates the flag with no relayout.
	/// </summary>
	private void SetBetween(bool notBetween)
	{ 
		isNotBetween = notBetween;
		SetBetweenMode(true);
	} 
	/// <summary>
	/// Saves the operator that ApplyRule writes to the rule, then leaves between mode if needed.
	/// </summary>
	private void SetUnaryComparison(UnaryComparisonOperator comparisonOperator)
	{ 
		unaryOperator = comparisonOperator;
		SetBetweenMode(false);
	} 
	private void SetBetweenMode(bool between)
	{ 
		// Relayout happens only when the mode actually flips. Repeated calls with the same mode
		// cost nothing.
		if (isBetween != between)
		{ 
			isBetween = between;
			UpdateValueLayout();
		} 
	} 
	private void UpdateValueLayout()
	{ 
		// The second operand is shown only when all three tests pass: between mode, check type
		// index 0, and combo index 0 or 1.
		int index = comparisonCombo.SelectedIndex;
// change table layout to use one more textbox. 
		if (isBetween && CheckTypeCombo.SelectedIndex == 0 && ((index == BetweenIndex) || (index == NotBetweenIndex)))
		{ 
			// The ColumnCount guards make growing and shrinking safe to repeat. Controls are added
			// only when going from 3 to 5 columns and removed only when going from 5 to 3.
			if (TableLayout.ColumnCount == 3)
			{ 
				TableLayout.ColumnCount = 5;
				TableLayout.ColumnStyles.Add(new ColumnStyle());
				TableLayout.ColumnStyles.Add(new ColumnStyle());
				TableLayout.Controls.Add(this.andLabel, 3, 1);
				TableLayout.Controls.Add(this.secondValueTextBox, 4, 1);
			} 
		} 
		else
		{ 
			if (TableLayout.ColumnCount == 5)
			{ 
				TableLayout.ColumnCount = 3;
				// Column 4 is removed before column 3, so index 3 still points to an existing
				// style when it is removed.
				TableLayout.ColumnStyles.RemoveAt(4);
				TableLayout.ColumnStyles.RemoveAt(3);
				TableLayout.Controls.Remove(this.secondValueTextBox);
				TableLayout.Controls.Remove(this.andLabel);
			} 
		} 
		// Keeps both boxes the same size and as tall as the combo, whatever the layout became.
		secondValueTextBox.Size = firstValueTextBox.Size;
		firstValueTextBox.Height = secondValueTextBox.Height = comparisonCombo.Height;
	} 
	private void OnValueTextBoxEnter(object sender, System.EventArgs e)
	{ 
		this.EditForm.OnTextBoxEnter((ModelessTextBox)sender);
	} 
	private void OnValueTextBoxLeave(object sender, System.EventArgs e)
	{ 
		this.EditForm.OnTextBoxSelectionDone((ModelessTextBox)sender);
	} 
	// Override for set the ObjFormatingRule. 
	protected override void LoadRuleLegacy(IConditionalFormattingRule rule)
	{ 
// override from parent 
		base.LoadRuleLegacy(rule);
		// A null rule throws NullReferenceException, and an unsupported rule type throws
		// InvalidCastException.
		if (rule != null)
		{ 
			if (rule is BetweenValuesConditionalFormattingRule)
			{ 
				BetweenValuesConditionalFormattingRule betweenRule = (BetweenValuesConditionalFormattingRule)rule;
				SelectBetween(betweenRule.IsNotBetween);
				// A null FirstValue means the rule holds a formula. Adding "=" makes ApplyRule
				// read the text back as a formula, so a rule keeps its form when loaded and
				// applied again.
				if (betweenRule.FirstValue == null)
				{ 
					firstValueTextBox.Text = "=" + betweenRule.FirstFormula;
				} 
				else
				{ 
					// A stored value is also shown as "=" text, for example 5 becomes "=5".
					firstValueTextBox.Text = ToFormulaText(betweenRule.FirstValue);
				} 
				if (betweenRule.SecondValue == null)
				{ 
					secondValueTextBox.Text = "=" + betweenRule.SecondFormula;
				} 
				else
				{ 
					secondValueTextBox.Text = ToFormulaText(betweenRule.SecondValue);
				} 
			} 
			else if (rule is UnaryComparisonConditionalFormattingRule)
			{ 
				UnaryComparisonConditionalFormattingRule unaryRule = (UnaryComparisonConditionalFormattingRule)rule;
				SelectUnaryOperator(unaryRule.Operator);
				if (unaryRule.Value == null)
				{ 
					firstValueTextBox.Text = "=" + unaryRule.Formula;
				} 
				else
				{ 
					firstValueTextBox.Text = ToFormulaText(unaryRule.Value);
				} 
			} 
			else if (rule is TextConditionalFormattingRule)
			{ 
// display the text comparison for editor. 
				comparisonCombo.Items.Clear();
				// Replaces the eight comparison items with the four text operators before
				// selecting one, because SelectTextOperator selects by item text.
				comparisonCombo.Items.AddRange(new object[] {ContainsText, NotContainsText, BeginsWithText, EndsWithText});
				// The operator and text come from the form's OwnerSpread, not from the rule
				// argument, so OwnerSpread must also be a text rule or this cast throws.
				TextConditionOperator textOperator = ((TextConditionalFormattingRule)this.EditForm.OwnerSpread).Operator;
				firstValueTextBox.Text = ((TextConditionalFormattingRule)this.EditForm.OwnerSpread).Text;
				CheckTypeCombo.SelectedIndex = 1;
				SelectTextOperator(textOperator);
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
	// Convert double like value to formula. If formula is pure string the value is 
	// prefix and postfix with '"' like "\"area\"". 
	private string ToFormulaText(object value)
	{ 
		// Strings and chars that are not already wrapped in quotes are turned into a quoted string
		// literal by unparsing a StringExpression. For example, "area" becomes a quoted literal
		// after "=". Text that already starts and ends with a quote is only prefixed, and any
		// other value uses ToString.
		if ((value is string) || (value is char))
		{ 
			string text = value.ToString();
			if ((!(text.StartsWith("\""))) || (!(text.EndsWith("\""))))
			{ 
				StringExpression expression = new StringExpression(value.ToString());
				return "=" + Excel12.Unparse(expression, 0, 0, false);
			} 
			else
			{ 
				return "=" + value.ToString();
			} 
		} 
		else
		{ 
			return "=" + value.ToString();
		} 
	} 
	// check parameter. 
	protected override void ApplyRule(IConditionalFormattingRule rule)
	{ 
// override from parent 
		base.ApplyRule(rule);
		// A null rule throws. A rule whose type does not match the current mode is left unchanged
		// without an error.
		if (rule != null)
		{ 
			// isBetween, not the rule's type, chooses the branch, so GetRule must build its rule
			// from the same flag.
			if (isBetween) // the value for between rule. 
			{ 
				if (rule is BetweenValuesConditionalFormattingRule)
				{ 
					// References in both boxes are updated before their text is parsed.
					this.EditForm.UpdateFormulaReference(this.firstValueTextBox);
					this.EditForm.UpdateFormulaReference(this.secondValueTextBox);
					BetweenValuesConditionalFormattingRule betweenRule = (BetweenValuesConditionalFormattingRule)rule;
					betweenRule.IsNotBetween = isNotBetween;
					string formula = string.Empty;
					object value;
					// GetFormulaAndValue splits the typed text into either a formula or a plain value. A
					// non-empty formula wins, and only one of the two is set on the rule.
					ConditionalFormattingUtils.GetFormulaAndValue(this.EditForm.ActiveInnerTextBox, this.EditForm.StartSheet2, rule, firstValueTextBox.Text, out formula, out value);
					// Only one of formula or value is set for each operand. A non-empty formula
					// takes the place of the value.
					if (!string.IsNullOrEmpty(formula))
					{ 
						betweenRule.FirstFormula = formula;
					} 
					else
					{ 
						betweenRule.FirstValue = value;
					} 
					// The out variables are reused for the second box, and the same
					// formula-or-value choice applies to it.
					ConditionalFormattingUtils.GetFormulaAndValue(this.EditForm.ActiveInnerTextBox, this.EditForm.StartSheet2, rule, secondValueTextBox.Text, out formula, out value);
					if (!string.IsNullOrEmpty(formula))
					{ 
						betweenRule.SecondFormula = formula;
					} 
					else
					{ 
						betweenRule.SecondValue = value;
					} 
				} 
			} 
			else // the value for unary comparison rule. 
			{ 
				if (rule is UnaryComparisonConditionalFormattingRule)
				{ 
					this.EditForm.UpdateFormulaReference(this.firstValueTextBox);
					UnaryComparisonConditionalFormattingRule unaryRule = (UnaryComparisonConditionalFormattingRule)rule;
					// The operator comes from the last combo selection that went through
					// SetUnaryComparison.
					unaryRule.Operator = unaryOperator;
					string formula = string.Empty;
					object value;
					ConditionalFormattingUtils.GetFormulaAndValue(this.EditForm.ActiveInnerTextBox, this.EditForm.StartSheet2, rule, firstValueTextBox.Text, out formula, out value);
					if (!string.IsNullOrEmpty(formula))
					{ 
						unaryRule.Formula = formula;
					} 
					else
					{ 
						unaryRule.Value = value;
					} 
				} 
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
		// isNotBetween and unaryOperator come from the combo. The zero operands are overwritten
		// when ApplyRule parses the boxes.
		if (isBetween)
		{ 
			rule = new BetweenValuesConditionalFormattingRule(isNotBetween, 0, false, 0, false, true);
		} 
		else
		{ 
			rule = new UnaryComparisonConditionalFormattingRule(unaryOperator, 0, false, true);
		} 
		// Copies the StopIfTrue setting from the form's existing rule so that editing keeps it.
		if (EditForm.OwnerSpread is IStopablePrePaintConditionalFormattingRule)
		{ 
			((IStopablePrePaintConditionalFormattingRule)rule).StopIfTrue = ((IStopablePrePaintConditionalFormattingRule)EditForm.OwnerSpread).StopIfTrue;
		} 
		ApplyRule(rule);
		return rule;
	} 
	[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
	public override IConditionalFormattingRule CreateDefaultRule()
	{ 
		IConditionalFormattingRule rule = null;
		// Builds the same rule shape as GetRule but hands it to SaveRule instead of ApplyRule.
		// StopIfTrue is not copied here.
		if (isBetween)
		{ 
			rule = new BetweenValuesConditionalFormattingRule(isNotBetween, 0, false, 0, false, true);
		} 
		else
		{ 
			rule = new UnaryComparisonConditionalFormattingRule(unaryOperator, 0, false, true);
		} 
		SaveRule(rule);
		return rule;
	} 
	#endregion 
} 
