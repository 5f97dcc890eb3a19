/*
 * Bridges a FarPoint icon-set conditional formatting rule to the GrapeCity icon-set rule it
 * derives from, and keeps a link from each side to the other. Building from a FarPoint rule copies
 * its thresholds in reverse index order, its custom icons and its icon-only flag. Building from
 * another bridge, which is what Clone does, creates a fresh FarPoint rule and carries over the
 * source's priority. The Rule property creates the FarPoint rule on first read when none exists.
 */
using System;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;
using FarPoint.Win.Spread;

internal class IconSetCfRuleBridge : global::GrapeCity.Spreadsheet.Win.ConditionalFormatting.SpreadIconSetCfRule, IRuleProvider
{
	/// <summary>
	/// The paired FarPoint rule; it stays null after the parameterless constructor until Rule is
	/// first read.
	/// </summary>
	private global::FarPoint.Win.Spread.IconSetConditionalFormattingRule _rule;

	internal IconSetCfRuleBridge()
		: base(global::GrapeCity.Spreadsheet.IconSetType.ThreeFlags, true)
	{
	}

	public IconSetCfRuleBridge(global::FarPoint.Win.Spread.IconSetConditionalFormattingRule a)
		: base(ConditionalFormatBridge.ToIconSetType(a.IconRuleSet.IconSetStyle, 3), a.IconRuleSet.IconSetStyle != global::FarPoint.Win.Spread.ConditionalFormattingIconSetStyle.Custom)
	{
		IconSetCfRuleBridge cm = this;
		_rule = a;
		// num is the last index, and entries are stored from the far end: with three values,
		// FarPoint entry 0 goes to slot 2 and entry 2 goes to slot 0.
		int num = a.IconRuleSet.Count - 1;
		NotifyChangeIconsCount(num + 1);
		if (num >= 0)
		{
			bool flag = a.IconRuleSet.IconSetStyle == global::FarPoint.Win.Spread.ConditionalFormattingIconSetStyle.Custom;
			for (int i = 0; i <= num; i++)
			{
				global::FarPoint.Win.Spread.ConditionalFormattingIconValue conditionalFormattingIconValue = a.IconRuleSet[i];
				global::GrapeCity.Spreadsheet.CfValue val = ConditionalFormatBridge.ToCfValue(conditionalFormattingIconValue, null, 0, 0);
				if (!cm.SetValue(num - i, val))
				{
					global::FarPoint.Win.Spread.ConditionalFormattingUtils.ValidateCfValue(null, val, a.LinkedRule);
				}
				if (flag)
				{
					cm.SetIcon(num - i, conditionalFormattingIconValue.IconSetIndex.ToIconSetType());
				}
			}
			// Reverse runs only for preset styles; with a custom style each slot already received
			// its own icon in the loop above.
			if (!flag && a.Reversed)
			{
				cm.Reverse();
			}
		}
		base.ShowIconOnly = a.ShowConditionalFormatOnly;
		// The owner is set only after all values and icons have been copied into the base rule.
		a.IconRuleSet.SetOwner(a);
	}

	internal override int GetMaxValuesCountInternal()
	{
		IconSetCfRuleBridge cm = this;
		// A common value length lets the base decide the count; otherwise the FarPoint rule's
		// entry count caps it.
		if (base.useCommonValueLength)
		{
			return base.GetMaxValuesCountInternal();
		}
		if (cm._rule != null)
		{
			return cm._rule.IconRuleSet.Count;
		}
		return base.GetMaxValuesCountInternal();
	}

	public global::FarPoint.Win.Spread.IConditionalFormattingRule Rule
	{
		get
		{
			IconSetCfRuleBridge cm = this;
			if (cm._rule == null)
			{
				// The new FarPoint rule follows the current base icon set and is linked back to
				// this bridge.
				global::FarPoint.Win.Spread.ConditionalFormattingIconSetStyle conditionalFormattingIconSetStyle = ConditionalFormatBridge.ToIconSetStyle(base.IconSet);
				cm._rule = new global::FarPoint.Win.Spread.IconSetConditionalFormattingRule(false, conditionalFormattingIconSetStyle);
				cm._rule.IconRuleSet.SetOwner(cm._rule);
				cm._rule.LinkedRule = this;
			}
			return cm._rule;
		}
	}

	public IconSetCfRuleBridge(IconSetCfRuleBridge a, global::GrapeCity.Spreadsheet.Conditional.ConditionalObjects<global::GrapeCity.Spreadsheet.CfRule, global::GrapeCity.Spreadsheet.ConditionalFormatting, global::GrapeCity.Spreadsheet.CfExecutedResult>.ConditionalObject b, global::GrapeCity.CalcEngine.FormulaEngine c, global::GrapeCity.CalcEngine.FormulaEngine d)
		: base((global::GrapeCity.Spreadsheet.IconSetCfRule)a, b, c, d)
	{
		_rule = new global::FarPoint.Win.Spread.IconSetConditionalFormattingRule(false, ConditionalFormatBridge.ToIconSetStyle(base.IconSet));
		// Priority comes from the worksheet when the source rule is attached there, otherwise from
		// the source's FarPoint rule; if neither applies, it keeps its default.
		if (SCConditionFormattingExtensions.IsAttachedWorksheet((global::GrapeCity.Spreadsheet.CfRule)a))
		{
			_rule.SetPriority(SCConditionFormattingExtensions.GetPriority((global::GrapeCity.Spreadsheet.CfRule)a), false);
		}
		else if (a._rule != null)
		{
			_rule.SetPriority(a._rule.Priority, false);
		}
		_rule.IconRuleSet.SetOwner(_rule);
		_rule.LinkedRule = this;
	}

	protected override global::GrapeCity.Spreadsheet.CfRule Clone(global::GrapeCity.Spreadsheet.Conditional.ConditionalObjects<global::GrapeCity.Spreadsheet.CfRule, global::GrapeCity.Spreadsheet.ConditionalFormatting, global::GrapeCity.Spreadsheet.CfExecutedResult>.ConditionalObject a, global::GrapeCity.CalcEngine.FormulaEngine b, global::GrapeCity.CalcEngine.FormulaEngine c)
	{
		return new IconSetCfRuleBridge(this, a, b, c);
	}

	internal override void CleanupDataAfterRemoved()
	{
		IconSetCfRuleBridge cm = this;
		object obj = SCConditionFormattingExtensions.GetRangeItem((global::GrapeCity.Spreadsheet.CfRule)cm);
		// Before base cleanup runs, the rule is re-evaluated against the FarPoint
		// ConditionalFormatting that held it, but only when its range item is one.
		if (obj != null && obj is global::FarPoint.Win.Spread.ConditionalFormatting)
		{
			global::FarPoint.Win.Spread.ConditionalFormattingUtils.EvaluateRuleInContext(cm, obj as global::FarPoint.Win.Spread.ConditionalFormatting);
		}
		base.CleanupDataAfterRemoved();
	}
}
