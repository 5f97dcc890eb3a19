/*
 * Wraps a caller-supplied Spread conditional-format rule so the engine can run it as one of its
 * own rules, with matching left entirely to that rule. Pre-paint rules run on the cell's row,
 * column and unwrapped value, text pre-paint rules always match, and plain rules never match. The
 * three wrapping constructors pass the base a flag that is true only in the pre-paint overload.
 * That constructor also copies StopIfTrue, and SetStopIfTrue afterwards updates the wrapped rule
 * together with the base.
 */
using FarPoint.Win.Spread;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Conditional;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;

internal class ConditionalRuleAdapter : SpreadCfRule, IRuleProvider
{
  /// <summary>
  /// The runtime type of this rule, not the constructor that stored it, decides how IsMatched
  /// behaves.
  /// </summary>
  private FarPoint.Win.Spread.IConditionalFormattingRule rule;
  private HighlightConditionalFormattingStyle matchedStyle;

  public FarPoint.Win.Spread.IConditionalFormattingRule Rule => this.rule;

  public ConditionalRuleAdapter(FarPoint.Win.Spread.IConditionalFormattingRule own)
    : base(false)
  {
    this.rule = own;
  }

  public ConditionalRuleAdapter(FarPoint.Win.Spread.IPrePaintTextConditionalFormattingRule own)
    : base(false)
  {
    this.rule = own;
  }

  /// <summary>
  /// Overloads are chosen by the argument's static type. A pre-paint rule passed as
  /// IConditionalFormattingRule takes the first constructor and gets false.
  /// </summary>
  public ConditionalRuleAdapter(FarPoint.Win.Spread.IPrePaintConditionalFormattingRule own)
    : base(true)
  {
    this.rule = own;
    // Only a stoppable pre-paint rule passes StopIfTrue to the base; other rules keep the base
    // default.
    if (!(own is FarPoint.Win.Spread.IStopablePrePaintConditionalFormattingRule))
      return;
    this.StopIfTrue = ((FarPoint.Win.Spread.IStopablePrePaintConditionalFormattingRule) own).StopIfTrue;
  }

  /// <summary>
  /// Pairs a copied engine rule with a Spread rule supplied by the caller instead of cloning one.
  /// </summary>
  public ConditionalRuleAdapter(CfRule clone, FarPoint.Win.Spread.ConditionalFormattingRule own, FormulaEngine condition, FormulaEngine conditionClone)
    : base(clone, condition, conditionClone)
  {
    this.rule = own;
  }

  public ConditionalRuleAdapter(ConditionalRuleAdapter clone, FormulaEngine condition, FormulaEngine conditionClone)
    : base((CfRule) clone, condition, conditionClone)
  {
    // The clone's rule keeps its own kind, whether pre-paint, text pre-paint or plain.
    this.rule = clone.rule.Clone() as FarPoint.Win.Spread.IConditionalFormattingRule;
  }

  /// <summary>
  /// Makes a change only when the value differs and the wrapped rule is stoppable, and then updates
  /// the wrapped rule before the base. For any other rule the call has no effect.
  /// </summary>
  internal override void SetStopIfTrue(bool value)
  {
    if (value == this.StopIfTrue)
      return;
    FarPoint.Win.Spread.IStopablePrePaintConditionalFormattingRule formattingRule = this.rule as FarPoint.Win.Spread.IStopablePrePaintConditionalFormattingRule;
    if (formattingRule == null)
      return;
    formattingRule.StopIfTrue = value;
    this.StopIfTrue = value;
  }

  /// <summary>
  /// Copies through the constructor that takes only the two formula engines and clones the wrapped
  /// rule.
  /// </summary>
  protected override CfRule Clone(
    ConditionalObjects<CfRule, GrapeCity.Spreadsheet.ConditionalFormatting, CfExecutedResult>.ConditionalObject conditionItem,
    FormulaEngine condition,
    FormulaEngine conditionClone)
  {
    return (CfRule) new ConditionalRuleAdapter(this, condition, conditionClone);
  }

  /// <summary>
  /// Unlike the classic adapter there is no default-match fallback: Success alone decides. Its
  /// style is kept in matchedStyle, which is cleared first so a failure leaves none.
  /// </summary>
  protected override bool IsMatched(MatchData data)
  {
    this.matchedStyle = (HighlightConditionalFormattingStyle) null;
    if (this.rule is FarPoint.Win.Spread.IPrePaintConditionalFormattingRule)
    {
      FarPoint.Win.Spread.IPrePaintConditionalFormattingRule formattingRule = (FarPoint.Win.Spread.IPrePaintConditionalFormattingRule) this.rule;
      int matchDataRow = CfUtils.GetMatchDataRow(ref data);
      int matchDataColumn = CfUtils.GetMatchDataColumn(ref data);
      object cellValue = (object) null;
      // Error, logical, number and text values are converted with the evaluation context; any
      // other value type is passed to Execute as null.
      switch (((IReadonlyPrimitiveValue) data.CellValue).ValueType)
      {
        case PrimitiveValueType.Error:
          cellValue = (object) ((IReadonlyPrimitiveValue) data.CellValue).GetError(data.EvaluationContext);
          break;
        case PrimitiveValueType.Logical:
          cellValue = (object) ((IReadonlyPrimitiveValue) data.CellValue).GetLogical(data.EvaluationContext, true);
          break;
        case PrimitiveValueType.Number:
          cellValue = (object) ((IReadonlyPrimitiveValue) data.CellValue).GetNumber(data.EvaluationContext, true);
          break;
        case PrimitiveValueType.Text:
          cellValue = (object) ((IReadonlyPrimitiveValue) data.CellValue).GetText(data.EvaluationContext, true);
          break;
      }
      PrePaintResult prePaintResult = formattingRule.Execute(matchDataRow, matchDataColumn, cellValue);
      if (prePaintResult.Success)
      {
        this.matchedStyle = prePaintResult.Style;
        return true;
      }
      return false;
    }
    if (this.rule is FarPoint.Win.Spread.IPrePaintTextConditionalFormattingRule)
      return true;
    return false;
  }
}
