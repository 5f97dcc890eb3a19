/*
 * Conditional formatting change kinds: rule collection, single rule, or effect, numbered 0 to 2.
 */
namespace FarPoint.Win.Spread
{
	public enum ConditionalFormattingChangedEventType
	{
		RuleCollectionChanged = 0,
		RuleChanged = 1,
		EffectChanged = 2
	}
}
