/*
 * Exposes one read-only IConditionalFormattingRule named Rule.
 */
using FarPoint.Win.Spread;

internal interface IRuleProvider
{
    IConditionalFormattingRule Rule { get; }
}
