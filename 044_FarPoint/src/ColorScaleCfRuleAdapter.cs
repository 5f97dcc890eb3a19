/*
 * Adapts the engine's colour-scale rule to a Spread two-colour or three-colour scale rule. Rule
 * creates the Spread rule lazily, picking its kind from the number of values the engine rule
 * holds. The copying constructor does the same and takes the source's priority. UseArgbColors then
 * copies the minimum, maximum and middle colours from a source adapter. On removal the rule is
 * evaluated against its range before base cleanup.
 */
using FarPoint.Win.Spread;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Conditional;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;

internal class ColorScaleCfRuleAdapter : SpreadColorCfRule, IRuleProvider
{
  /// <summary>
  /// Created lazily by Rule or eagerly by the copying constructor. Another adapter's UseArgbColors
  /// reads it directly, and for a multi-colour source it casts it to a multi-colour rule.
  /// </summary>
  internal TwoColorScaleConditionalFormattingRule colorScaleRule;

  public ColorScaleCfRuleAdapter(int valueCount = 2)
    : base(2)
  {
  }

  /// <summary>
  /// The value count comes from the wrapped rule's exact runtime type. Only a plain
  /// TwoColorScaleConditionalFormattingRule gives 2; any other type, including
  /// ThreeColorScaleConditionalFormattingRule, gives 3.
  /// </summary>
  public ColorScaleCfRuleAdapter(TwoColorScaleConditionalFormattingRule own)
    : base(own.GetType() == typeof (TwoColorScaleConditionalFormattingRule) ? 2 : 3)
  {
    this.colorScaleRule = own;
  }

  public ColorScaleCfRuleAdapter(
    ColorScaleCfRuleAdapter clone,
    ConditionalObjects<CfRule, GrapeCity.Spreadsheet.ConditionalFormatting, CfExecutedResult>.ConditionalObject conditionItem,
    FormulaEngine condition,
    FormulaEngine conditionClone)
    : base((ColorScaleCfRule) clone, conditionItem, condition, conditionClone)
  {
    // The Spread rule kind follows the value count that the base copied from the source. A count
    // of 2 gives a two-colour rule, and any other count gives a three-colour rule.
    if (this.GetValuesLength() == 2)
      this.colorScaleRule = new TwoColorScaleConditionalFormattingRule(false, false);
    else
      this.colorScaleRule = (TwoColorScaleConditionalFormattingRule) new ThreeColorScaleConditionalFormattingRule(false, false);
    // An attached source gives its priority through the engine, and a detached one through its
    // Spread rule.
    if (((CfRule) clone).IsAttachedWorksheet())
      this.colorScaleRule.SetPriority(((CfRule) clone).GetPriority(), false);
    else
      this.colorScaleRule.SetPriority(clone.colorScaleRule.Priority, false);
    this.colorScaleRule.OwnerRule = this;
  }

  /// <summary>
  /// Copies colours only from another colour-scale adapter. A three-colour source gives its middle
  /// colour. A multi-colour source gives each MidValueList colour by index, which requires this
  /// rule to be multi-colour with at least as many entries. After that, the max and min colours are
  /// copied where the source caches them. A null source rule copies nothing.
  /// </summary>
  internal override void UseArgbColors(CfRule clone)
  {
    if (!(clone is ColorScaleCfRuleAdapter other))
      return;
    TwoColorScaleConditionalFormattingRule formattingRule1 = other.colorScaleRule;
    if (!(formattingRule1 is ThreeColorScaleConditionalFormattingRule formattingRule2))
    {
      if (!(formattingRule1 is MultiColorScaleConditionalFormattingRule colorScaleConditionalFormattingRule))
      {
        if (formattingRule1 == null)
          return;
      }
      else
      {
        MultiColorScaleConditionalFormattingRule formattingRule3 = (MultiColorScaleConditionalFormattingRule) this.colorScaleRule;
        ConditionalFormattingColorValueCollection colors = colorScaleConditionalFormattingRule.MidValueList;
        int index = 0;
        for (int count = colors.Count; index < count; ++index)
          formattingRule3.MidValueList[index].Color = colors[index].Color;
      }
    }
    else
    {
      ((ThreeColorScaleConditionalFormattingRule) this.colorScaleRule).MidValue.Color = formattingRule2.MidValue.Color;
      formattingRule1 = (TwoColorScaleConditionalFormattingRule) formattingRule2;
    }
    TwoColorScaleConditionalFormattingRule formattingRule4 = this.colorScaleRule;
    // Each end is copied only if the source caches a colour for it. A missing max is skipped and
    // the min is still tried, while a missing min ends the copy.
    if (formattingRule1.MaxColorCache != null)
      formattingRule4.MaxColorCache.Color = formattingRule1.MaxColorCache.Color;
    if (formattingRule1.MinColorCache == null)
      return;
    formattingRule4.MinColorCache.Color = formattingRule1.MinColorCache.Color;
  }

  public FarPoint.Win.Spread.IConditionalFormattingRule Rule
  {
    get
    {
      if (this.colorScaleRule == null)
      {
        // A count of 3 gives a three-colour rule, and any other count gives a two-colour rule.
        // OwnerRule links the new rule back to this adapter.
        this.colorScaleRule = this.GetValuesLength() == 3 ? (TwoColorScaleConditionalFormattingRule) new ThreeColorScaleConditionalFormattingRule(false, false) : new TwoColorScaleConditionalFormattingRule(false, false);
        this.colorScaleRule.OwnerRule = this;
      }
      return (FarPoint.Win.Spread.IConditionalFormattingRule) this.colorScaleRule;
    }
  }

  protected override CfRule Clone(
    ConditionalObjects<CfRule, GrapeCity.Spreadsheet.ConditionalFormatting, CfExecutedResult>.ConditionalObject conditionItem,
    FormulaEngine condition,
    FormulaEngine conditionClone)
  {
    return (CfRule) new ColorScaleCfRuleAdapter(this, conditionItem, condition, conditionClone);
  }

  /// <summary>
  /// As in the other adapters, a Spread ConditionalFormatting range item triggers one more
  /// evaluation before base cleanup.
  /// </summary>
  internal override void CleanupDataAfterRemoved()
  {
    GrapeCity.Spreadsheet.ConditionalFormatting rangeItem = this.GetRangeItem();
    if (rangeItem != null && rangeItem is FarPoint.Win.Spread.ConditionalFormatting)
      ConditionalFormattingUtils.EvaluateRuleInContext((CfRule) this, rangeItem as FarPoint.Win.Spread.ConditionalFormatting);
    base.CleanupDataAfterRemoved();
  }
}
