/*
 * Gets and sets cell formulas either as text or as Expression objects, under an A1 or R1C1
 * reference style. IExpressionSupport2 works at a given cell position: it converts text to an
 * Expression and back, and evaluates an Expression there.
 */
namespace FarPoint.Web.Spread.Model
{
	using FarPoint.CalcEngine;

	public interface IExpressionSupport
	{
		/// <summary>
		/// Gets the reference style.
		/// </summary>
		/// <value>The reference style.</value>
		FarPoint.Web.Spread.Model.ReferenceStyle ReferenceStyle{get;set;}
		string GetFormula(int row, int column);
		void SetFormula(int row, int column, string value);
		Expression GetExpression(int row, int column);
		void SetExpression(int row, int column, Expression value);
	}

    public interface IExpressionSupport2
    {
        Expression ParseFormula(int row, int column, string value);
        string UnparseFormula(int row, int column, Expression expression);
        object EvaluateExpression(int row, int column, Expression expression);
    }
}
