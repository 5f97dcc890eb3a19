#region using

using System;
using System.ComponentModel;
using FarPoint.Win.Spread.Model;
using FarPoint.CalcEngine;

#endregion // using

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Container for expression consumers and expressions for a consumer.
	/// </summary>
	[Obsolete]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ExpressionConsumerFormulaInfo
	{
		private IExpressionConsumer _consumer;
		private Expression[] _expressions;

		/// <summary>
		/// Gets the expression for the specified index.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns></returns>
		public Expression GetExpression(int index)
		{
			// The index is not checked, so an out-of-range index throws IndexOutOfRangeException.
			// A null array throws NullReferenceException.
			return _expressions[index];
		}
        
		/// <summary>
		/// Gets the consumer.
		/// </summary>
		/// <value>The consumer.</value>
		public IExpressionConsumer Consumer
		{
			get
			{
				return _consumer;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:ExpressionConsumerFormulaInfo" /> class.
		/// </summary>
		/// <param name="consumer">The consumer.</param>
		/// <param name="expressions">The expressions.</param>
		public ExpressionConsumerFormulaInfo(IExpressionConsumer consumer, Expression[] expressions)
		{
			_consumer = consumer;
			// The array is stored as given, not copied, so later changes by the caller show
			// through GetExpression.
			_expressions = expressions;
		}

	}
}
