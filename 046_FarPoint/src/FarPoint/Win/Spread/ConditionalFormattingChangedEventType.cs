/*
 * Kinds of change a conditional formatting notification reports.
 */
using System;
using System.ComponentModel;

namespace FarPoint.Win.Spread
{
    public enum ConditionalFormattingChangedEventType
    {
        RuleCollectionChanged,
        RuleChanged,
        EffectChanged,
    }
}
