/*
 * Wraps a classic engine conditional-format rule so it can be exposed as a Spread highlight rule,
 * and lets that highlight rule decide how cells match. Rule builds the highlight rule lazily and
 * links it back through OwnerRule; the copying constructor builds a new one with the source's
 * priority, and UseArgbColors then copies back and fore colours from the source. During matching,
 * rules for which IsExactType is true use the engine's base match, while pre-paint rules get the
 * cell's row, column and unwrapped value and decide themselves. On removal the rule is evaluated
 * against its range before base cleanup.
 */
using FarPoint.Win.Spread;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Conditional;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;

internal class ClassicCfRuleAdapter : SpreadClassicRule, IRuleProvider
{
  /// <summary>
  /// Created lazily by Rule or eagerly by the copying constructor. Another adapter's UseArgbColors
  /// reads this field directly rather than through Rule.
  /// </summary>
  internal HighlightConditionalFormattingRule highlightRule;
  /// <summary>
  /// Holds the style from the last successful pre-paint match. It is reset at the start of each
  /// custom match, so a failed or non-pre-paint match leaves no style behind.
  /// </summary>
  private HighlightConditionalFormattingStyle matchedStyle;

  public FarPoint.Win.Spread.IConditionalFormattingRule Rule
  {
    get
    {
      if (this.highlightRule == null)
      {
        // Built from this adapter's RuleType with no style passed in. OwnerRule then points the
        // new rule back at this adapter, so each side can reach the other.
        this.highlightRule = ConditionalFormattingUtils.CreateHighlightRule(this.RuleType, this, false, null);
        this.highlightRule.OwnerRule = this;
      }
      return (FarPoint.Win.Spread.IConditionalFormattingRule) this.highlightRule;
    }
  }

  /// <summary>
  /// Copies only the back and fore colours, and only from another classic adapter; any other rule
  /// type is ignored. Neither highlight rule is created here, so both must already exist.
  /// </summary>
  internal override void UseArgbColors(CfRule clone)
  {
    if (!(clone is ClassicCfRuleAdapter other))
      return;
    HighlightConditionalFormattingRule source = other.highlightRule;
    this.highlightRule.BackColor = source.BackColor;
    this.highlightRule.ForeColor = source.ForeColor;
  }

  internal ClassicCfRuleAdapter(ClassicCfRuleType type)
    : base(type)
  {
  }

  internal ClassicCfRuleAdapter(ClassicCfRuleType type, DifferentialFormat format)
    : base(type, format)
  {
  }

  /// <summary>
  /// Wraps an existing highlight rule. The base is built from own.own, and the rule is stored as it
  /// is, with its OwnerRule left unchanged.
  /// </summary>
  public ClassicCfRuleAdapter(HighlightConditionalFormattingRule own)
    : base(own.own)
  {
    this.highlightRule = own;
  }

  public ClassicCfRuleAdapter(
    ClassicCfRuleAdapter clone,
    ConditionalObjects<CfRule, GrapeCity.Spreadsheet.ConditionalFormatting, CfExecutedResult>.ConditionalObject conditionItem,
    FormulaEngine condition,
    FormulaEngine conditionClone,
    bool patchConditions = false)
    : base((ClassicCfRule) clone, conditionItem, condition, conditionClone, patchConditions)
  {
    // For an attached source, the priority comes from the engine rule. For a detached source, the
    // priority and style come from its highlight rule. That branch reads clone.Rule first, which
    // creates a missing highlight rule, so the clone.highlightRule read that follows is not null.
    if (((CfRule) clone).IsAttachedWorksheet())
    {
      this.highlightRule = ConditionalFormattingUtils.CreateHighlightRule(this.RuleType, this, false, null);
      this.highlightRule.SetPriority(((CfRule) clone).GetPriority(), false);
    }
    else
    {
      this.highlightRule = ConditionalFormattingUtils.CreateHighlightRule(this.RuleType, this, false, (clone.Rule as HighlightConditionalFormattingRule).Style);
      this.highlightRule.SetPriority(clone.highlightRule.Priority, false);
    }
    this.highlightRule.OwnerRule = this;
  }

  /// <summary>
  /// Shares the copying constructor with CloneInternal but leaves patchConditions at false.
  /// </summary>
  protected override CfRule Clone(
    ConditionalObjects<CfRule, GrapeCity.Spreadsheet.ConditionalFormatting, CfExecutedResult>.ConditionalObject conditionItem,
    FormulaEngine condition,
    FormulaEngine conditionClone)
  {
    return (CfRule) new ClassicCfRuleAdapter(this, conditionItem, condition, conditionClone);
  }

  /// <summary>
  /// Rules whose IsExactType is true use the base match. A pre-paint rule is handed the row, the
  /// column and the cell value, unwrapped by type into an error, logical, number or text object,
  /// with null for any other type. Its result can ask for the default match, succeed with a style,
  /// or fail. A text pre-paint rule counts as matched without looking at the cell, and any other
  /// rule does not match.
  /// </summary>
  internal override bool IsCustomMatchedInternal(ref MatchData data)
  {
    if (((ConditionalFormattingRule) this.Rule).IsExactType())
      return this.CallBaseMatch(ref data);
    this.matchedStyle = (HighlightConditionalFormattingStyle) null;
    if (this.Rule is FarPoint.Win.Spread.IPrePaintConditionalFormattingRule)
    {
      FarPoint.Win.Spread.IPrePaintConditionalFormattingRule formattingRule = (FarPoint.Win.Spread.IPrePaintConditionalFormattingRule) this.Rule;
      int matchDataRow = CfUtils.GetMatchDataRow(ref data);
      int matchDataColumn = CfUtils.GetMatchDataColumn(ref data);
      object cellValue = (object) null;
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
      // UseDefaultMatch is tested before Success, so a result that sets both falls back to the
      // base match.
      if (prePaintResult.UseDefaultMatch)
        return this.CallBaseMatch(ref data);
      if (prePaintResult.Success)
      {
        this.matchedStyle = prePaintResult.Style;
        return true;
      }
      return false;
    }
    return this.Rule is FarPoint.Win.Spread.IPrePaintTextConditionalFormattingRule;
  }

  /// <summary>
  /// If the range item is a Spread ConditionalFormatting, the rule is evaluated against it once
  /// more before base cleanup. A null range item, or one of another kind, skips that step.
  /// </summary>
  internal override void CleanupDataAfterRemoved()
  {
    GrapeCity.Spreadsheet.ConditionalFormatting rangeItem = this.GetRangeItem();
    if (rangeItem != null && rangeItem is FarPoint.Win.Spread.ConditionalFormatting)
      ConditionalFormattingUtils.EvaluateRuleInContext((CfRule) this, rangeItem as FarPoint.Win.Spread.ConditionalFormatting);
    base.CleanupDataAfterRemoved();
  }

  /// <summary>
  /// Same as Clone, except that it forwards patchConditions to the copying constructor.
  /// </summary>
  internal override CfRule CloneInternal(
    ConditionalObjects<CfRule, GrapeCity.Spreadsheet.ConditionalFormatting, CfExecutedResult>.ConditionalObject conditionItem,
    FormulaEngine condition,
    FormulaEngine conditionClone,
    bool patchConditions)
  {
    return (CfRule) new ClassicCfRuleAdapter(this, conditionItem, condition, conditionClone, patchConditions);
  }
}
