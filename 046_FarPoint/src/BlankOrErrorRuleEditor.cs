/*
 * Edits a blank-cell or error-cell conditional formatting rule through the inherited check-type
 * combo, whose four items each encode two choices: blanks or errors, and match or exclude.
 * Constructors and LoadRuleLegacy turn a rule into one of those items, and OnCheckTypeChanged
 * turns the selected item back into the isBlankRule and matchValue flags. GetRule and
 * CreateDefaultRule build a blank or error rule from those flags, which only OnCheckTypeChanged
 * writes.
 */
using System;
using FarPoint.Win.Spread;

internal class BlankOrErrorRuleEditor : CellsRuleEditor
{
	/// <summary>
	/// Picks the rule type that GetRule and CreateDefaultRule build, and that ApplyRule requires:
	/// true for a blank rule, false for an error rule.
	/// </summary>
	private bool isBlankRule;

	/// <summary>
	/// Value written to IsBlank or IsError: true matches the condition, false matches its opposite.
	/// </summary>
	private bool matchValue;

	public BlankOrErrorRuleEditor(ConditionalFormatEditForm editForm)
		: this(editForm, true, true)
	{
	}

	public BlankOrErrorRuleEditor(ConditionalFormatEditForm editForm, bool checkBlanks, bool matchCondition)
		: base(editForm)
	{
		SelectCheckType(checkBlanks, matchCondition);
	}

	/// <summary>
	/// Maps the two flags to one of four items. For example, an error rule with IsError false gives
	/// checkBlanks false and matchCondition false, which selects NoErrorsText.
	/// </summary>
	private void SelectCheckType(bool checkBlanks, bool matchCondition)
	{
		if (checkBlanks && matchCondition)
		{
			CheckTypeCombo.SelectedItem = BlanksText;
		}
		else if (checkBlanks)
		{
			CheckTypeCombo.SelectedItem = NoBlanksText;
		}
		else if (matchCondition)
		{
			CheckTypeCombo.SelectedItem = ErrorsText;
		}
		else
		{
			CheckTypeCombo.SelectedItem = NoErrorsText;
		}
	}

	public BlankOrErrorRuleEditor(ConditionalFormatEditForm editForm, BlankConditionalFormattingRule rule)
		: this(editForm, true, rule.IsBlank)
	{
		LoadRuleLegacy(rule);
	}

	public BlankOrErrorRuleEditor(ConditionalFormatEditForm editForm, ErrorConditionalFormattingRule rule)
		: this(editForm, false, rule.IsError)
	{
		LoadRuleLegacy(rule);
	}

	protected override void OnCheckTypeChanged(object sender, EventArgs e)
	{
		string text = (string)CheckTypeCombo.SelectedItem;
		// These items belong to other rule kinds, so the choice is passed on as a format-style
		// change carrying the chosen text, and both flags keep their values.
		if (text == CellValuesText || text == SpecificText || text == DatesOccurringText)
		{
			OnFormatStyleChanged(new FormatStyleEventArgs(text));
			return;
		}
		if (text == BlanksText)
		{
			isBlankRule = true;
			matchValue = true;
			return;
		}
		if (text == ErrorsText)
		{
			isBlankRule = false;
			matchValue = true;
			return;
		}
		if (text == NoBlanksText)
		{
			isBlankRule = true;
			matchValue = false;
			return;
		}
		if (text == NoErrorsText)
		{
			isBlankRule = false;
			matchValue = false;
		}
	}

	/// <summary>
	/// The base loads first and receives the rule before the null check here. Null then throws
	/// NullReferenceException, and any other rule type throws InvalidCastException.
	/// </summary>
	protected override void LoadRuleLegacy(IConditionalFormattingRule rule)
	{
		base.LoadRuleLegacy(rule);
		if (rule != null)
		{
			if (rule is BlankConditionalFormattingRule)
			{
				BlankConditionalFormattingRule blankConditionalFormattingRule = (BlankConditionalFormattingRule)rule;
				SelectCheckType(true, blankConditionalFormattingRule.IsBlank);
			}
			else
			{
				if (!(rule is ErrorConditionalFormattingRule))
				{
					throw new InvalidCastException();
				}
				ErrorConditionalFormattingRule errorConditionalFormattingRule = (ErrorConditionalFormattingRule)rule;
				SelectCheckType(false, errorConditionalFormattingRule.IsError);
			}
			return;
		}
		throw new NullReferenceException();
	}

	protected override void ApplyRule(IConditionalFormattingRule rule)
	{
		base.ApplyRule(rule);
		if (rule != null)
		{
			// isBlankRule decides the required type, so an error rule arriving while isBlankRule
			// is true throws InvalidCastException.
			if (isBlankRule)
			{
				if (rule is BlankConditionalFormattingRule)
				{
					BlankConditionalFormattingRule blankConditionalFormattingRule = (BlankConditionalFormattingRule)rule;
					blankConditionalFormattingRule.IsBlank = matchValue;
					return;
				}
				throw new InvalidCastException();
			}
			if (rule is ErrorConditionalFormattingRule)
			{
				ErrorConditionalFormattingRule errorConditionalFormattingRule = (ErrorConditionalFormattingRule)rule;
				errorConditionalFormattingRule.IsError = matchValue;
				return;
			}
			throw new InvalidCastException();
		}
		throw new NullReferenceException();
	}

	public override IConditionalFormattingRule GetRule()
	{
		IConditionalFormattingRule conditionalFormattingRule = null;
		// The constructor already gives the rule matchValue; ApplyRule sets it again after the
		// base applies its shared settings.
		conditionalFormattingRule = ((!isBlankRule) ? (new ErrorConditionalFormattingRule(matchValue)) : (new BlankConditionalFormattingRule(matchValue)));
		ApplyRule(conditionalFormattingRule);
		return conditionalFormattingRule;
	}

	public override IConditionalFormattingRule CreateDefaultRule()
	{
		IConditionalFormattingRule conditionalFormattingRule = null;
		conditionalFormattingRule = ((!isBlankRule) ? (new ErrorConditionalFormattingRule(matchValue)) : (new BlankConditionalFormattingRule(matchValue)));
		// Builds the same rule as GetRule, but hands it to the inherited SaveRule instead of
		// ApplyRule.
		SaveRule(conditionalFormattingRule);
		return conditionalFormattingRule;
	}
}
