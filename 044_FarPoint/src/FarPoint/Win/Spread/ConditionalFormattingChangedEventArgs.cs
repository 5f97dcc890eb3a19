namespace FarPoint.Win.Spread
{
	using System;

	/// <summary>
	/// EventArgs for Conditional Formatting Changed.
	/// </summary>
	public class ConditionalFormattingChangedEventArgs:System.EventArgs
	{
		private bool _isRulePriorityChanged;
		private IConditionalFormattingRule _rule;
		private ConditionalFormattingChangedEventType _type;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:ConditionalFormattingChangedEventArgs" /> class. Used to
		/// notify for the <see cref="T:ConditionalFormattingChangedEventType.AllRulesCleared" /> event only.
		/// </summary>
		/// <param name="type">Type of the event</param>
		/// <exception cref="T:System.ArgumentOutOfRangeException">When argument type equal to <see cref="ConditionalFormattingChangedEventType.RuleChanged"/></exception>
		public ConditionalFormattingChangedEventArgs(ConditionalFormattingChangedEventType type)
		{
			// Only RuleChanged is rejected. Every other event type builds arguments that carry no
			// rule.
			if (type == ConditionalFormattingChangedEventType.RuleChanged)
			{
				throw new ArgumentOutOfRangeException();
			}
			
			// Events raised through this constructor never carry a rule or a priority change, so
			// Rule is null and IsRulePriorityChanged is false.
			this._isRulePriorityChanged = false;
			this._rule = null;
			this._type = type;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:ConditionalFormattingChangedEventArgs" /> class.
		/// </summary>
		/// <param name="rule">The conditional formatting rule.</param>
		/// <param name="isRulePriorityChanged">if set to <c>true</c> [is rule priority changed].</param>
		public ConditionalFormattingChangedEventArgs(IConditionalFormattingRule rule, bool isRulePriorityChanged)
			:this(rule, isRulePriorityChanged, ConditionalFormattingChangedEventType.RuleChanged)
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="T:ConditionalFormattingChangedEventArgs" /> class.
		/// </summary>
		/// <param name="rule">The conditional formatting rule.</param>
		/// <param name="isRulePriorityChanged">if set to <c>true</c> [is rule priority changed].</param>
		/// <param name="type">Type of the event.</param>
		public ConditionalFormattingChangedEventArgs(IConditionalFormattingRule rule, bool isRulePriorityChanged, ConditionalFormattingChangedEventType type)
		{
			// The type is not checked against the rule here, so a null rule can be paired with
			// RuleChanged, and a rule with any other type.
			this._isRulePriorityChanged = isRulePriorityChanged;
			this._rule = rule;
			this._type = type;
		}

		/// <summary>
		/// Gets a value indicating whether a rule's priority was moved up or down.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if the priority was changed; otherwise, <c>false</c>.
		/// </value>
		public bool IsRulePriorityChanged
		{
			get
			{
				return _isRulePriorityChanged;
			}
		}
		/// <summary>
		/// Gets the conditional formatting rule.
		/// </summary>
		/// <value>The rule.</value>
		public IConditionalFormattingRule Rule
		{
			get
			{
			    return _rule;
			}
		}
		/// <summary>
		/// Gets the conditional formatting changed event type.
		/// </summary>
		/// <value>The type.</value>
		public ConditionalFormattingChangedEventType Type
		{
			get
			{
				return _type;
			}
		}
	}
}
