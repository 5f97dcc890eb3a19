/*
 * Orders conditional formatting rules for sorting: one comparer ranks rules by ascending Priority
 * alone, as RenumberRules uses, and the other groups text rules by kind before comparing Priority.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FarPoint.Win.Spread;

internal struct PrePaintRuleComparer : IComparer<IConditionalFormattingRule>, IComparer<IPrePaintConditionalFormattingRule>
{
    public static readonly PrePaintRuleComparer Default = new PrePaintRuleComparer();

    public int Compare(IConditionalFormattingRule x, IConditionalFormattingRule y)
    {
        // Negative when x has the lower Priority, so sorts put lower numbers first.
        return x.Priority - y.Priority;
    }

    public int Compare(IPrePaintConditionalFormattingRule x, IPrePaintConditionalFormattingRule y)
    {
        return x.Priority - y.Priority;
    }
}

internal struct TextRuleComparer : IComparer<IPrePaintTextConditionalFormattingRule>
{
    public static readonly TextRuleComparer Default = new TextRuleComparer();

    internal static readonly Type TYPEOF_ABSTRACT_DATABAR_CF_RULE = typeof(DatabarConditionalFormattingRule);
    internal static readonly Type TYPEOF_ABSTRACT_ICON_CF_RULE = typeof(IconSetConditionalFormattingRule);

    public int Compare(IPrePaintTextConditionalFormattingRule x, IPrePaintTextConditionalFormattingRule y)
    {
        // Null sorts before any rule; two nulls compare equal.
        if (x == null) return y == null ? 0 : -1;
        else if (y == null) return 1;

        Type typeOfX = x.GetType();
        Type typeOfY = y.GetType();

        // Data bars rank 0, icon sets 1, all other rules 2, so a data bar with Priority 5 still
        // precedes an icon set with Priority 1, since 0 - 1 is negative.
        int xTypeNumber = TYPEOF_ABSTRACT_DATABAR_CF_RULE.IsAssignableFrom(typeOfX) ? 0 : TYPEOF_ABSTRACT_ICON_CF_RULE.IsAssignableFrom(typeOfX) ? 1 : 2;
        int yTypeNumber = TYPEOF_ABSTRACT_DATABAR_CF_RULE.IsAssignableFrom(typeOfY) ? 0 : TYPEOF_ABSTRACT_ICON_CF_RULE.IsAssignableFrom(typeOfY) ? 1 : 2;

        int ret = xTypeNumber - yTypeNumber;

        // Priority only breaks ties between rules of the same kind.
        if (ret == 0)
            ret = x.Priority - y.Priority;
        return ret;
    }
}
