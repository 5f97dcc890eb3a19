/*
 * Orders pre-paint conditional formatting rules: databar rules first, then icon set rules, then
 * all others, with ties broken by Priority. The static constructor caches both rule types and
 * builds the shared Instance.
 */
using System;
using System.Collections.Generic;
using FarPoint.Win.Spread;

/// <summary>
/// Compares the ranking of conditional formatting rules.
/// </summary>
internal struct RuleComparer : IComparer<IPrePaintTextConditionalFormattingRule>
{
    public static readonly RuleComparer Instance;
    internal static readonly Type DatabarRuleType;
    internal static readonly Type IconSetRuleType;

    static RuleComparer()
    {
        DatabarRuleType = typeof(DatabarConditionalFormattingRule);
        IconSetRuleType = typeof(IconSetConditionalFormattingRule);
        Instance = default(RuleComparer);
    }

    public int Compare(IPrePaintTextConditionalFormattingRule a, IPrePaintTextConditionalFormattingRule b)
    {
        // A null rule sorts before any rule, and two nulls compare equal.
        if (a == null)
        {
            if (b != null)
            {
                return -1;
            }
            return 0;
        }
        if (b == null)
        {
            return 1;
        }
        Type c = a.GetType();
        Type e = b.GetType();
        // Rank is 0 for databar rules and subclasses, 1 for icon set, and 2 otherwise. An icon set
        // rule against a plain rule gives 1 - 2 = -1, so it sorts first.
        int f = DatabarRuleType.IsAssignableFrom(c) ? 0 : IconSetRuleType.IsAssignableFrom(c) ? 1 : 2;
        int g = DatabarRuleType.IsAssignableFrom(e) ? 0 : IconSetRuleType.IsAssignableFrom(e) ? 1 : 2;
        int dif = f - g;
        if (dif == 0)
        {
            // When ranks match, priorities 3 and 5 give -2.
            dif = a.Priority - b.Priority;
        }
        return dif;
    }
}
