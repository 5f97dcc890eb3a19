/*
 * Emits designer code for a conditional-formatting icon rule set, aimed at the collection
 * expression taken from the manager's ExpressionContext. A built-in style whose icons all equal
 * that style's defaults produces no code. Otherwise each icon is serialized by its own serializer
 * and then either appended with Add (Custom style) or placed by position with SetItem.
 */
using System;
using System.CodeDom;
using System.ComponentModel.Design.Serialization;

namespace FarPoint.Win.Spread.Design
{
	internal class ConditionalFormattingIconRuleSetCodeDomSerializer : CodeDomSerializer 
	{
		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			CodeStatementCollection statementCollection = new CodeStatementCollection();

			// An ExpressionContext must be on the context stack, because its expression is the
			// target of every generated call.
			ExpressionContext context = manager.Context[typeof(ExpressionContext)] as ExpressionContext;
			CodeExpression expression = context.Expression;

			ConditionalFormattingIconRuleSet ruleSet = (ConditionalFormattingIconRuleSet)value;
			CodeExpression codeExpression;
			CodeDomSerializer serializer;
			object obj;
			int index = 0;
			// A fresh rule for the same style supplies the default icons to compare against.
			IconSetConditionalFormattingRule originalSet = new IconSetConditionalFormattingRule(ruleSet.IconSetStyle);

			// check if the ruleset icons match those of the style's default ruleset
			bool same = ruleSet.IconSetStyle != ConditionalFormattingIconSetStyle.Custom;
			if (same)
			{
				for (int i = 0; i < ruleSet.Count; i++)
				{
					if (!ruleSet[i].Equals(originalSet.IconRuleSet[i]))
					{
						same = false;
						break;
					}
				}
			}
			// Once any icon differs, every icon is written, not just the changed one: three icons
			// with the second changed give SetItem(0, …), SetItem(1, …) and SetItem(2, …).
			if (!same)
			{
				foreach (ConditionalFormattingIconValue icon in ruleSet)
				{
					serializer = this.GetSerializer(manager, icon);
					obj = serializer.Serialize(manager, icon);
					codeExpression = obj as CodeExpression;
					if (ruleSet.IconSetStyle == ConditionalFormattingIconSetStyle.Custom)
					{
						statementCollection.Add
							(new CodeMethodInvokeExpression(expression, "Add", new CodeExpression[] { codeExpression }));
					}
					else
					{
						statementCollection.Add
						(new CodeMethodInvokeExpression(expression, "SetItem", new CodeExpression[]{ new CodePrimitiveExpression(index),
							codeExpression}));
					}
					index++;
				}
				return statementCollection;
			}
			return null;
		}



	}
}
