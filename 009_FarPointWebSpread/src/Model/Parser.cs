using System;
using System.Collections;
using FarPoint.CalcEngine;

namespace FarPoint.Web.Spread.Model
{
	/// <summary>
	/// The formula parser of a sheet whose calculation controller knows custom functions: a call
	/// of a function the engine does not know is joined to the custom function of that name.
	/// Names and references to other sheets stay by name; the controller resolves them when the
	/// formula is linked. A text that is not a formula throws ParseException. With a Source set,
	/// the references of an unparsed expression are written as references to that sheet.
	/// </summary>
	internal class Parser : FarPoint.CalcEngine.Parser
	{
		private bool isExcel12;
		private object source;

		/// <summary>
		/// Set when the formulas belong to an Excel 2007 workbook; references of both grid sizes
		/// are read alike.
		/// </summary>
		internal bool IsExcel12
		{
			get { return isExcel12; }
			set { isExcel12 = value; }
		}

		/// <summary>
		/// The data model whose sheet the plain references of an unparsed expression are on.
		/// </summary>
		internal object Source
		{
			get { return source; }
			set { source = value; }
		}

		public Expression Parse(string formula, int row, int column, bool useR1C1, Hashtable customFunctions, Hashtable customNames, ArrayList dataModels)
		{
			// No formula (the second condition of a one-value conditional format) parses to no expression.
			if (formula == null)
				return null;
			Expression expression;
			try
			{
				expression = Parse(formula, row, column, useR1C1);
			}
			catch (FormatException e)
			{
				throw new ParseException(e.Message, e);
			}
			if (customFunctions == null || customFunctions.Count == 0)
				return expression;
			return Rewrite(expression, delegate(Expression e)
			{
				FunctionExpression f = e as FunctionExpression;
				if (f == null || f.Function != null)
					return e;
				FunctionInfo info = customFunctions[f.FunctionName] as FunctionInfo;
				if (info == null)
					return e;
				Expression[] args = new Expression[f.ArgCount];
				for (int i = 0; i < args.Length; i++)
					args[i] = f.GetArg(i);
				return new FunctionExpression(info, args);
			});
		}

		public new string Unparse(Expression expression, int row, int column, bool useR1C1)
		{
			if (source != null)
			{
				expression = Rewrite(expression, delegate(Expression e)
				{
					if (e is CellExpression)
					{
						CellExpression c = (CellExpression)e;
						return new ExternalCellExpression(source, c.Row, c.Column, c.RowRelative, c.ColumnRelative);
					}
					if (e is RangeExpression)
					{
						RangeExpression r = (RangeExpression)e;
						return new ExternalRangeExpression(source, r.Row, r.Column, r.RowCount, r.ColumnCount, r.RowRelative, r.ColumnRelative);
					}
					return e;
				});
			}
			return base.Unparse(expression, row, column, useR1C1);
		}

		/// <summary>
		/// Rebuilds expression bottom-up, passing each node (its arguments already rebuilt)
		/// through change.
		/// </summary>
		private static Expression Rewrite(Expression expression, Converter<Expression, Expression> change)
		{
			if (expression is FunctionExpression)
			{
				FunctionExpression f = (FunctionExpression)expression;
				Expression[] args = new Expression[f.ArgCount];
				for (int i = 0; i < args.Length; i++)
					args[i] = Rewrite(f.GetArg(i), change);
				expression = f.Function != null ? new FunctionExpression(f.Function, args) : new FunctionExpression(f.FunctionName, args);
			}
			else if (expression is BinaryOperatorExpression)
			{
				BinaryOperatorExpression b = (BinaryOperatorExpression)expression;
				expression = new BinaryOperatorExpression(b.Operator, Rewrite(b.Arg0, change), Rewrite(b.Arg1, change));
			}
			else if (expression is UnaryOperatorExpression)
			{
				UnaryOperatorExpression u = (UnaryOperatorExpression)expression;
				expression = new UnaryOperatorExpression(u.Operator, Rewrite(u.Arg, change));
			}
			else if (expression is ParenthesesExpression)
				expression = new ParenthesesExpression(Rewrite(((ParenthesesExpression)expression).Arg, change));
			return change(expression);
		}
	}
}
