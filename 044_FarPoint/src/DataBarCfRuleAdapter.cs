/*
 * Adapts the engine's data-bar rule to a Spread data-bar rule. Rule creates the Spread rule lazily
 * and links it back through OwnerRule. The copying constructor always makes a new Spread rule with
 * the source's priority, and UseArgbColors then copies the source's axis, border, fill and
 * negative colours onto this adapter's engine-side properties. On removal the rule is evaluated
 * against its range before base cleanup.
 */
using FarPoint.Win.Spread;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Conditional;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;

internal class DataBarCfRuleAdapter : SpreadDataBarCfRule, IRuleProvider
{
  private DatabarConditionalFormattingRule databarRule;

  internal DataBarCfRuleAdapter(bool hasItems)
    : base(hasItems)
  {
  }

  /// <summary>
  /// Wraps an existing Spread rule, with hasItems false; its OwnerRule is left unchanged.
  /// </summary>
  public DataBarCfRuleAdapter(DatabarConditionalFormattingRule own)
    : this(false)
  {
    this.databarRule = own;
  }

  public DataBarCfRuleAdapter(
    DataBarCfRuleAdapter clone,
    ConditionalObjects<CfRule, GrapeCity.Spreadsheet.ConditionalFormatting, CfExecutedResult>.ConditionalObject conditionItem,
    FormulaEngine condition,
    FormulaEngine conditionClone)
    : base((DatabarCfRule) clone, conditionItem, condition, conditionClone)
  {
    this.databarRule = new DatabarConditionalFormattingRule(false, false);
    // A detached source gives its priority through clone.Rule, which first creates its Spread rule
    // if that is missing.
    if (((CfRule) clone).IsAttachedWorksheet())
      this.databarRule.SetPriority(((CfRule) clone).GetPriority(), false);
    else
      this.databarRule.SetPriority(((DatabarConditionalFormattingRule) clone.Rule).Priority, false);
    this.databarRule.OwnerRule = this;
  }

  /// <summary>
  /// Reads colours from the source's Spread rule and writes them to this adapter's own properties,
  /// not to its Spread rule. Empty stays Empty, and any other colour is rebuilt from its 32-bit
  /// ARGB value. A source of another adapter type copies nothing.
  /// </summary>
  internal override void UseArgbColors(CfRule clone)
  {
    if (!(clone is DataBarCfRuleAdapter other))
      return;
    this.AxisColor = other.databarRule.AxisColor == System.Drawing.Color.Empty ? Color.Empty : Color.FromArgb(other.databarRule.AxisColor.ToArgb());
    this.BorderColor = other.databarRule.BorderColor == System.Drawing.Color.Empty ? Color.Empty : Color.FromArgb(other.databarRule.BorderColor.ToArgb());
    this.FillColor = other.databarRule.FillColor == System.Drawing.Color.Empty ? Color.Empty : Color.FromArgb(other.databarRule.FillColor.ToArgb());
    this.NegativeBorderColor = other.databarRule.NegativeBorderColor == System.Drawing.Color.Empty ? Color.Empty : Color.FromArgb(other.databarRule.NegativeBorderColor.ToArgb());
    this.NegativeFillColor = other.databarRule.NegativeFillColor == System.Drawing.Color.Empty ? Color.Empty : Color.FromArgb(other.databarRule.NegativeFillColor.ToArgb());
  }

  protected override CfRule Clone(
    ConditionalObjects<CfRule, GrapeCity.Spreadsheet.ConditionalFormatting, CfExecutedResult>.ConditionalObject conditionItem,
    FormulaEngine condition,
    FormulaEngine conditionClone)
  {
    return (CfRule) new DataBarCfRuleAdapter(this, conditionItem, condition, conditionClone);
  }

  public FarPoint.Win.Spread.IConditionalFormattingRule Rule
  {
    get
    {
      if (this.databarRule == null)
      {
        this.databarRule = new DatabarConditionalFormattingRule(false, false);
        this.databarRule.OwnerRule = this;
      }
      return (FarPoint.Win.Spread.IConditionalFormattingRule) this.databarRule;
    }
  }

  /// <summary>
  /// A Spread ConditionalFormatting range item triggers one more evaluation before base cleanup; a
  /// null item or one of another kind skips it.
  /// </summary>
  internal override void CleanupDataAfterRemoved()
  {
    GrapeCity.Spreadsheet.ConditionalFormatting rangeItem = this.GetRangeItem();
    if (rangeItem != null && rangeItem is FarPoint.Win.Spread.ConditionalFormatting)
      ConditionalFormattingUtils.EvaluateRuleInContext((CfRule) this, rangeItem as FarPoint.Win.Spread.ConditionalFormatting);
    base.CleanupDataAfterRemoved();
  }
}
