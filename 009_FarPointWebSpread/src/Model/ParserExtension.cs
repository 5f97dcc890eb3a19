using System;
using System.Collections;
using FarPoint.CalcEngine;

namespace FarPoint.Web.Spread.Model
{
	/// <summary>
	/// Parses a formula of a sheet whose calculation controller knows custom functions: a call of
	/// a function the engine does not know is joined to the custom function of that name. Names
	/// and references to other sheets stay by name; the controller resolves them when the
	/// formula is linked.
	/// </summary>
	internal static class ParserExtension
	{
		public static Expression Parse(this Parser parser, string formula, int row, int column, bool useR1C1, Hashtable customFunctions, Hashtable customNames, ArrayList dataModels)
		{
			Expression expression = parser.Parse(formula, row, column, useR1C1);
			if (customFunctions == null || customFunctions.Count == 0)
				return expression;
			return JoinCustomFunctions(expression, customFunctions);
		}

		private static Expression JoinCustomFunctions(Expression expression, Hashtable customFunctions)
		{
			if (expression is FunctionExpression)
			{
				FunctionExpression f = (FunctionExpression)expression;
				Expression[] args = new Expression[f.ArgCount];
				for (int i = 0; i < args.Length; i++)
					args[i] = JoinCustomFunctions(f.GetArg(i), customFunctions);
				FunctionInfo info = f.Function;
				if (info == null)
					info = customFunctions[f.FunctionName] as FunctionInfo;
				return info != null ? new FunctionExpression(info, args) : new FunctionExpression(f.FunctionName, args);
			}
			if (expression is BinaryOperatorExpression)
			{
				BinaryOperatorExpression b = (BinaryOperatorExpression)expression;
				return new BinaryOperatorExpression(b.Operator, JoinCustomFunctions(b.Arg0, customFunctions), JoinCustomFunctions(b.Arg1, customFunctions));
			}
			if (expression is UnaryOperatorExpression)
			{
				UnaryOperatorExpression u = (UnaryOperatorExpression)expression;
				return new UnaryOperatorExpression(u.Operator, JoinCustomFunctions(u.Arg, customFunctions));
			}
			if (expression is ParenthesesExpression)
				return new ParenthesesExpression(JoinCustomFunctions(((ParenthesesExpression)expression).Arg, customFunctions));
			return expression;
		}
	}
}
