using FarPoint.CalcEngine;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Implemented by style models that keep conditional formats: named styles applied to a
	/// cell, row or column when its value meets a condition.
	/// </summary>
	public interface IConditionalFormatSupport
	{
		bool SetConditionalFormat(int row, int column, NamedStyle style, ComparisonOperator op, string value);
		bool SetConditionalFormat(int row, int column, NamedStyle style, ComparisonOperator op, string firstCondition, string lastCondition);
		bool SetConditionalFormat(int row, int column, NamedStyle style, ComparisonOperator op, Expression firstCondition, Expression lastCondition);
		bool SetFormulaConditionalFormat(int row, int column, NamedStyle style, string formula);
		ConditionalFormat[] GetConditionalFormats(int row, int column);
		ConditionalFormat[] GetConditionalFormats(ref int row, ref int column, bool findNext);
		ConditionalFormat[] GetCellConditionalFormats(ref int row, ref int column, bool findNext);
		ConditionalFormat[] GetRowConditionalFormats(ref int row, bool findNext);
		ConditionalFormat[] GetColumnConditionalFormats(ref int column, bool findNext);
		void ClearConditionalFormats(int row, int column);
		NamedStyle GetValidConditionalFormat(int row, int column, object value, ISheetDataModel dm);
	}
}
