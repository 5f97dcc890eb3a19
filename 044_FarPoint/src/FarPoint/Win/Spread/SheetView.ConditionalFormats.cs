using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the sheet.
	/// </summary>
	/// <seealso cref="FarPoint.Win.Spread.RalraNo"/>
	public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, ISerializable,
		IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor
	{
		#region Parsing

		/// <summary>
		/// Walks the expression tree and gathers every cell reference and multi-range, in order
		/// from left to right. Returns null, not an empty array, when nothing is found.
		/// </summary>
		private Expression[] CollectReferences(Expression expression)
		{
			Expression[] result = null;
			ArrayList references = new ArrayList();
			if (expression is ReferenceExpression)
			{
				references.Add(expression);
			}
			else if (expression is FunctionExpression)
			{
				FunctionExpression functionExpression = (FunctionExpression)expression;
				int argIndex = 0;
				while (argIndex < functionExpression.ArgCount)
				{
					Expression[] argReferences = this.CollectReferences(functionExpression.GetArg(argIndex));
					if (argReferences != null)
					{
						Expression[] items = argReferences;
						for (int i = 0; i < items.Length; i++)
						{
							Expression item = items[i];
							references.Add(item);
						}
					}
					argIndex++;
				}
			}
			else if (expression is BinaryOperatorExpression)
			{
				BinaryOperatorExpression binaryExpression = (BinaryOperatorExpression)expression;
				Expression[] operandReferences = this.CollectReferences(binaryExpression.Arg0);
				if (operandReferences != null)
				{
					Expression[] leftItems = operandReferences;
					for (int i = 0; i < leftItems.Length; i++)
					{
						Expression item = leftItems[i];
						references.Add(item);
					}
				}
				operandReferences = this.CollectReferences(binaryExpression.Arg1);
				if (operandReferences != null)
				{
					Expression[] rightItems = operandReferences;
					for (int i = 0; i < rightItems.Length; i++)
					{
						Expression item = rightItems[i];
						references.Add(item);
					}
				}
			}
			else if (expression is MultiRangeExpression)
			{
				references.Add(expression);
			}
			else if (expression is UnaryOperatorExpression)
			{
				UnaryOperatorExpression unaryExpression = (UnaryOperatorExpression)expression;
				Expression[] operandReferences = this.CollectReferences(unaryExpression.Arg);
				if (operandReferences != null)
				{
					Expression[] items = operandReferences;
					for (int i = 0; i < items.Length; i++)
					{
						Expression item = items[i];
						references.Add(item);
					}
				}
			}
			else if (expression is ParenthesesExpression)
			{
				ParenthesesExpression parenthesesExpression = (ParenthesesExpression)expression;
				Expression[] innerReferences = this.CollectReferences(parenthesesExpression.Arg);
				if (innerReferences != null)
				{
					Expression[] items = innerReferences;
					for (int i = 0; i < items.Length; i++)
					{
						Expression item = items[i];
						references.Add(item);
					}
				}
			}
			if (references.Count > 0)
			{
				result = (Expression[])references.ToArray(typeof(Expression));
			}
			return result;
		}

		/// <summary>
		/// Returns false, rather than throwing, if the data model is not a DefaultSheetDataModel or
		/// if parsing fails. An empty or null formula is validated as a null expression.
		/// </summary>
		private bool ValidateFormulaText(int row, int column, string formula)
		{
			DefaultSheetDataModel defaultSheetDataModel;
			if (this.dataModel is DefaultSheetDataModel)
			{
				defaultSheetDataModel = (DefaultSheetDataModel)this.dataModel;
			}
			else
			{
				return false;
			}
			bool result;
			try
			{
				Expression expression = null;
				if (formula != null && formula.Length > 0)
				{
					expression = defaultSheetDataModel.ParseFormula(row, column, formula);
				}
				result = this.ValidateExpression(row, column, expression);
			}
			catch
			{
				result = false;
			}
			return result;
		}
		#endregion

		#region ConditionalFormatting

		/// <summary>
		/// See parent <see cref="FarPoint.Win.Spread.SheetView.SetConditionalFormat(int,int,FarPoint.Win.Spread.NamedStyle,FarPoint.Win.Spread.ComparisonOperator,FarPoint.CalcEngine.Expression)"/> method.  
		/// </summary>
		/// <param name="row"></param>
		/// <param name="column"></param>
		/// <param name="style"></param>
		/// <param name="formula"></param>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete]
		public bool SetFormulaConditionalFormat(int row, int column, NamedStyle style, string formula)
		{
			if (this.StyleModel is IConditionalFormatSupport)
			{
				int modelColumnFromViewColumn = this.GetModelColumnFromViewColumn(column);
				int modelRowFromViewRow = this.GetModelRowFromViewRow(row);
				bool flag = ((IConditionalFormatSupport)this.styleModel).SetFormulaConditionalFormat(modelRowFromViewRow, modelColumnFromViewColumn, style, formula);
				if (flag)
				{
					// The format is already stored in the style model when this check runs, so a
					// false result does not undo it.
					flag = this.ValidateFormulaText(row, column, formula);
				}
				return flag;
			}
			return false;
		}

		/// <summary>
		/// See parent <see cref="FarPoint.Win.Spread.SheetView.SetConditionalFormat(int,int,FarPoint.Win.Spread.NamedStyle,FarPoint.Win.Spread.ComparisonOperator,FarPoint.CalcEngine.Expression)"/> method.  
		/// </summary>
		/// <param name="row"></param>
		/// <param name="column"></param>
		/// <param name="style"></param>
		/// <param name="op"></param>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete]
		public bool SetConditionalFormat(int row, int column, NamedStyle style, ComparisonOperator op)
		{
			// Only the operators that need no operand are accepted by this overload; any other
			// returns false.
			if (op != ComparisonOperator.IsEmpty && op != ComparisonOperator.IsFalse && op != ComparisonOperator.IsTrue)
			{
				return false;
			}
			if (this.StyleModel is IConditionalFormatSupport)
			{
				int modelColumnFromViewColumn = this.GetModelColumnFromViewColumn(column);
				int modelRowFromViewRow = this.GetModelRowFromViewRow(row);
				bool flag = ((IConditionalFormatSupport)this.styleModel).SetConditionalFormat(modelRowFromViewRow, modelColumnFromViewColumn, style, op, (string)null);
				if (flag)
				{
					flag = this.ValidateFormulaText(row, column, string.Empty);
				}
				return flag;
			}
			return false;
		}

		/// <summary>
		/// See parent <see cref="FarPoint.Win.Spread.SheetView.SetConditionalFormat(int,int,FarPoint.Win.Spread.NamedStyle,FarPoint.Win.Spread.ComparisonOperator,FarPoint.CalcEngine.Expression)"/> method.  
		/// </summary>
		/// <param name="row"></param>
		/// <param name="column"></param>
		/// <param name="style"></param>
		/// <param name="op"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		[Obsolete]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool SetConditionalFormat(int row, int column, NamedStyle style, ComparisonOperator op, string value)
		{
			if (this.StyleModel is IConditionalFormatSupport)
			{
				int modelColumnFromViewColumn = this.GetModelColumnFromViewColumn(column);
				int modelRowFromViewRow = this.GetModelRowFromViewRow(row);
				bool flag = ((IConditionalFormatSupport)this.styleModel).SetConditionalFormat(modelRowFromViewRow, modelColumnFromViewColumn, style, op, value);
				if (flag)
				{
					flag = this.ValidateFormulaText(row, column, value);
				}
				return flag;
			}
			return false;
		}

		/// <summary>
		/// See parent <see cref="FarPoint.Win.Spread.SheetView.SetConditionalFormat(int,int,FarPoint.Win.Spread.NamedStyle,FarPoint.Win.Spread.ComparisonOperator,FarPoint.CalcEngine.Expression)"/> method.  
		/// </summary>
		/// <param name="row"></param>
		/// <param name="column"></param>
		/// <param name="style"></param>
		/// <param name="op"></param>
		/// <param name="firstCondition"></param>
		/// <param name="lastCondition"></param>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete]
		public bool SetConditionalFormat(int row, int column, NamedStyle style, ComparisonOperator op, string firstCondition, string lastCondition)
		{
			if (this.StyleModel is IConditionalFormatSupport)
			{
				int modelColumnFromViewColumn = this.GetModelColumnFromViewColumn(column);
				int modelRowFromViewRow = this.GetModelRowFromViewRow(row);
				bool flag = ((IConditionalFormatSupport)this.styleModel).SetConditionalFormat(modelRowFromViewRow, modelColumnFromViewColumn, style, op, firstCondition, lastCondition);
				if (flag)
				{
					flag = this.ValidateFormulaText(row, column, firstCondition);
					// The second condition is checked only when one was given, since it is needed
					// only for between-style operators.
					if (flag && lastCondition != null && lastCondition.Length > 0)
					{
						flag = this.ValidateFormulaText(row, column, lastCondition);
					}
				}
				return flag;
			}
			return false;
		}

		/// <summary>
		/// Sets the format of a conditional cell.
		/// </summary>
		/// <param name="row">The selected row.</param>
		/// <param name="column">The selected column.</param>
		/// <param name="style">The new format for the selected cell.</param>
		/// <param name="op">The comparison operator for the cell.</param>
		/// <param name="firstCondition">The first condition for the comparison.</param>
		/// <param name="lastCondition">The last condition for the comparison (only needed for Between or NotBetween comparison operators).</param>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete]
		public bool SetConditionalFormat(int row, int column, NamedStyle style, ComparisonOperator op, Expression firstCondition, Expression lastCondition)
		{
			if (this.StyleModel is IConditionalFormatSupport)
			{
				int modelColumnFromViewColumn = this.GetModelColumnFromViewColumn(column);
				int modelRowFromViewRow = this.GetModelRowFromViewRow(row);
				bool flag = ((IConditionalFormatSupport)this.styleModel).SetConditionalFormat(modelRowFromViewRow, modelColumnFromViewColumn, style, op, firstCondition, lastCondition);
				return flag;
			}
			return false;
		}

		/// <summary>
		/// See parent <see cref="FarPoint.Win.Spread.SheetView.SetConditionalFormat(int,int,FarPoint.Win.Spread.NamedStyle,FarPoint.Win.Spread.ComparisonOperator,FarPoint.CalcEngine.Expression)"/> method.  
		/// </summary>
		/// <param name="row"></param>
		/// <param name="column"></param>
		/// <param name="style"></param>
		/// <param name="op"></param>
		/// <param name="condition"></param>
		/// <returns></returns>
		[Obsolete]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool SetConditionalFormat(int row, int column, NamedStyle style, ComparisonOperator op, Expression condition)
		{
			if (this.StyleModel is IConditionalFormatSupport)
			{
				int modelColumnFromViewColumn = this.GetModelColumnFromViewColumn(column);
				int modelRowFromViewRow = this.GetModelRowFromViewRow(row);
				bool flag = ((IConditionalFormatSupport)this.styleModel).SetConditionalFormat(modelRowFromViewRow, modelColumnFromViewColumn, style, op, condition, null);
				if (flag)
				{
					flag = this.ValidateExpression(row, column, condition);
				}
				return flag;
			}
			return false;
		}

		/// <summary>
		/// Sets the format of a conditional range of cells.
		/// </summary>
		/// <param name="row">The anchor cell (top-left row).</param>
		/// <param name="column">The anchor cell (top-left column).</param>
		/// <param name="rowCount">The row count of the range for the conditional format.</param>
		/// <param name="columnCount">The column count of the range for the conditional format.</param>
		/// <param name="style">The new format for the selected cells.</param>
		/// <param name="op">The comparison operator for the cell.</param>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete]
		public bool SetConditionalFormat(int row, int column, int rowCount, int columnCount, NamedStyle style, ComparisonOperator op)
		{
			bool flag = true;
			if (op != ComparisonOperator.IsEmpty && op != ComparisonOperator.IsFalse && op != ComparisonOperator.IsTrue)
			{
				return false;
			}
			// The range is walked cell by cell; the result is true only if every cell succeeded,
			// and a failing cell does not stop the rest.
			for (int i = row; i < row + rowCount; i++)
			{
				for (int j = column; j < column + columnCount; j++)
				{
					flag &= this.SetConditionalFormat(i, j, style, op);
				}
			}
			return flag;
		}

		/// <summary>
		/// Sets the format for a range of cells conditional to another cell's value conditionalvalue.
		/// </summary>
		/// <param name="row">The anchor cell (top-left row).</param>
		/// <param name="column">The anchor cell (top-left column).</param>
		/// <param name="rowCount">The row count of the range for the conditional format.</param>
		/// <param name="columnCount">The column count of the range for the conditional format.</param>
		/// <param name="style">The new format for the selected cells.</param>
		/// <param name="op">The comparison operator for the cell.</param>
		/// <param name="value">The condition (as a string) of the comparison.</param>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete]
		public bool SetConditionalFormat(int row, int column, int rowCount, int columnCount, NamedStyle style, ComparisonOperator op, string value)
		{
			bool flag = true;
			for (int i = row; i < row + rowCount; i++)
			{
				for (int j = column; j < column + columnCount; j++)
				{
					flag &= this.SetConditionalFormat(i, j, style, op, value);
				}
			}
			return flag;
		}

		/// <summary>
		/// See parent <see cref="FarPoint.Win.Spread.SheetView.SetConditionalFormat(int,int,int,int,FarPoint.Win.Spread.NamedStyle,FarPoint.Win.Spread.ComparisonOperator,System.String,System.String)"/> method.  
		/// </summary>
		/// <param name="row"></param>
		/// <param name="column"></param>
		/// <param name="rowCount"></param>
		/// <param name="columnCount"></param>
		/// <param name="style"></param>
		/// <param name="op"></param>
		/// <param name="firstCondition"></param>
		/// <param name="lastCondition"></param>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete]
		public bool SetConditionalFormat(int row, int column, int rowCount, int columnCount, NamedStyle style, ComparisonOperator op, string firstCondition, string lastCondition)
		{
			bool flag = true;
			for (int i = row; i < row + rowCount; i++)
			{
				for (int j = column; j < column + columnCount; j++)
				{
					flag &= this.SetConditionalFormat(i, j, style, op, firstCondition, lastCondition);
				}
			}
			return flag;
		}

		/// <summary>
		/// Sets the format for a range of cells conditional to another cell's value conditionalvalue.
		/// </summary>
		/// <param name="row">The anchor cell (top-left row).</param>
		/// <param name="column">The anchor cell (top-left column).</param>
		/// <param name="rowCount">The row count of the range for the conditional format.</param>
		/// <param name="columnCount">The column count of the range for the conditional format.</param>
		/// <param name="style">The new format for the selected cells.</param>
		/// <param name="op">The comparison operator for the cell.</param>
		/// <param name="firstCondition">The first condition for the comparison.</param>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete]
		public bool SetConditionalFormat(int row, int column, int rowCount, int columnCount, NamedStyle style, ComparisonOperator op, Expression firstCondition)
		{
			bool flag = true;
			for (int i = row; i < row + rowCount; i++)
			{
				for (int j = column; j < column + columnCount; j++)
				{
					flag &= this.SetConditionalFormat(i, j, style, op, firstCondition);
				}
			}
			return flag;
		}

		/// <summary>
		/// Sets the format for a range of cells conditional to another cell's value.
		/// </summary>
		/// <param name="row">The anchor cell (top-left row).</param>
		/// <param name="column">The anchor cell (top-left column).</param>
		/// <param name="rowCount">The row count of the range for the conditional format.</param>
		/// <param name="columnCount">The column count of the range for the conditional format.</param>
		/// <param name="style">The new format for the selected cells.</param>
		/// <param name="op">The comparison operator for the cell.</param>
		/// <param name="firstCondition">The first condition for the comparison.</param>
		/// <param name="lastCondition">The last condition for the comparison (only needed for Between or NotBetween comparison operators).</param>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete]
		public bool SetConditionalFormat(int row, int column, int rowCount, int columnCount, NamedStyle style, ComparisonOperator op, Expression firstCondition, Expression lastCondition)
		{
			bool flag = true;
			for (int i = row; i < row + rowCount; i++)
			{
				for (int j = column; j < column + columnCount; j++)
				{
					flag &= this.SetConditionalFormat(i, j, style, op, firstCondition, lastCondition);
				}
			}
			return flag;
		}

		/// <summary>
		/// Sets the format for a range of cells conditional to a formula.
		/// </summary>
		/// <param name="row">The anchor cell (top-left row).</param>
		/// <param name="column">The anchor cell (top-left column).</param>
		/// <param name="rowCount">The row count of the range for the conditional format.</param>
		/// <param name="columnCount">The column count of the range for the conditional format.</param>
		/// <param name="style">The new format for the selected cells.</param>
		/// <param name="formula">The formula based on which the cells will be formatted.</param>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete]
		public bool SetFormulaConditionalFormat(int row, int column, int rowCount, int columnCount, NamedStyle style, string formula)
		{
			bool flag = true;
			for (int i = row; i < row + rowCount; i++)
			{
				for (int j = column; j < column + columnCount; j++)
				{
					flag &= this.SetFormulaConditionalFormat(i, j, style, formula);
				}
			}
			return flag;
		}

		/// <summary>
		/// See parent <see cref="FarPoint.Win.Spread.SheetView.SetConditionalFormat(int,int,FarPoint.Win.Spread.NamedStyle,FarPoint.Win.Spread.ComparisonOperator,FarPoint.CalcEngine.Expression)"/> method.  
		/// </summary>
		/// <param name="row"></param>
		/// <param name="column"></param>
		/// <param name="conditionalFormats"></param>
		[Obsolete]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool SetConditionalFormat(int row, int column, ConditionalFormat[] conditionalFormats)
		{
			// This overload passes row and column to the model as they are, with no view-to-model
			// mapping.
			IConditionalFormatSupport2 conditionalFormatSupport = this.styleModel as IConditionalFormatSupport2;
			return conditionalFormatSupport != null && conditionalFormatSupport.SetConditionalFormat(row, column, conditionalFormats);
		}

		/// <summary>
		/// See parent <see cref="FarPoint.Win.Spread.SheetView.SetConditionalFormat(int,int,FarPoint.Win.Spread.NamedStyle,FarPoint.Win.Spread.ComparisonOperator,FarPoint.CalcEngine.Expression)"/> method.  
		/// </summary>
		/// <param name="row"></param>
		/// <param name="column"></param>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete]
		public ConditionalFormat[] GetConditionalFormats(int row, int column)
		{
			if (this.StyleModel is IConditionalFormatSupport)
			{
				int modelColumnFromViewColumn = this.GetModelColumnFromViewColumn(column);
				int modelRowFromViewRow = this.GetModelRowFromViewRow(row);
				ConditionalFormat[] conditionalFormats = ((IConditionalFormatSupport)this.styleModel).GetConditionalFormats(modelRowFromViewRow, modelColumnFromViewColumn);
				if (conditionalFormats != null && this.dataModel is IExpressionSupport)
				{
					FarPoint.Win.Spread.Model.Parser localSupport = FarPoint.Win.Spread.Model.Parser.LocalSupport;
					FarPoint.Win.Spread.Model.ReferenceStyle referenceStyle = ((IExpressionSupport)this.dataModel).ReferenceStyle;
					foreach (ConditionalFormat conditionalFormat in conditionalFormats)
					{
						// Conditions stored only as expressions are turned into text, relative to
						// the model cell, in the sheet's reference style. This fills in the
						// returned objects themselves.
						if (conditionalFormat.FirstCondition == null && conditionalFormat.FirstConditionExpression != null)
						{
							conditionalFormat.FirstCondition = localSupport.Unparse(conditionalFormat.FirstConditionExpression, modelRowFromViewRow, modelColumnFromViewColumn, referenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1);
						}
						if (conditionalFormat.LastCondition == null && conditionalFormat.LastConditionExpression != null)
						{
							conditionalFormat.LastCondition = localSupport.Unparse(conditionalFormat.LastConditionExpression, modelRowFromViewRow, modelColumnFromViewColumn, referenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1);
						}
					}
				}
				return conditionalFormats;
			}
			return null;
		}

		/// <summary>
		/// See parent <see cref="FarPoint.Win.Spread.SheetView.SetConditionalFormat(int,int,FarPoint.Win.Spread.NamedStyle,FarPoint.Win.Spread.ComparisonOperator,FarPoint.CalcEngine.Expression)"/> method.  
		/// </summary>
		/// <param name="row"></param>
		/// <param name="column"></param>
		/// <param name="findNext"></param>
		/// <returns></returns>
		[Obsolete]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ConditionalFormat[] GetConditionalFormats(ref int row, ref int column, bool findNext)
		{
			if (this.StyleModel is IConditionalFormatSupport)
			{
				int modelColumnFromViewColumn = this.GetModelColumnFromViewColumn(column);
				int modelRowFromViewRow = this.GetModelRowFromViewRow(row);
				ConditionalFormat[] conditionalFormats;
				if (row == -1)
				{
					conditionalFormats = ((IConditionalFormatSupport)this.styleModel).GetCellConditionalFormats(ref modelRowFromViewRow, ref modelColumnFromViewColumn, findNext);
				}
				else
				{
					// Otherwise the general lookup is used.
					conditionalFormats = ((IConditionalFormatSupport)this.styleModel).GetConditionalFormats(ref modelRowFromViewRow, ref modelColumnFromViewColumn, findNext);
				}
				if (conditionalFormats != null && this.dataModel is IExpressionSupport)
				{
					FarPoint.Win.Spread.Model.Parser localSupport = FarPoint.Win.Spread.Model.Parser.LocalSupport;
					FarPoint.Win.Spread.Model.ReferenceStyle referenceStyle = ((IExpressionSupport)this.dataModel).ReferenceStyle;
					foreach (ConditionalFormat conditionalFormat in conditionalFormats)
					{
						if (conditionalFormat.FirstCondition == null && conditionalFormat.FirstConditionExpression != null)
						{
							conditionalFormat.FirstCondition = localSupport.Unparse(conditionalFormat.FirstConditionExpression, modelRowFromViewRow, modelColumnFromViewColumn, referenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1);
						}
						if (conditionalFormat.LastCondition == null && conditionalFormat.LastConditionExpression != null)
						{
							conditionalFormat.LastCondition = localSupport.Unparse(conditionalFormat.LastConditionExpression, modelRowFromViewRow, modelColumnFromViewColumn, referenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1);
						}
					}
				}
				// The search may move to another cell, so the found model position is mapped back
				// into view coordinates for the caller.
				row = this.GetViewRowFromModelRow(modelRowFromViewRow);
				column = this.GetViewColumnFromModelColumn(modelColumnFromViewColumn);
				return conditionalFormats;
			}
			return null;
		}

		/// <summary>
		/// See parent <see cref="FarPoint.Win.Spread.SheetView.SetConditionalFormat(int,int,FarPoint.Win.Spread.NamedStyle,FarPoint.Win.Spread.ComparisonOperator,FarPoint.CalcEngine.Expression)"/> method.  
		/// </summary>
		/// <param name="row"></param>
		/// <param name="column"></param>
		[Obsolete]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ClearConditionalFormats(int row, int column)
		{
			if (this.StyleModel is IConditionalFormatSupport)
			{
				int modelColumnFromViewColumn = this.GetModelColumnFromViewColumn(column);
				int modelRowFromViewRow = this.GetModelRowFromViewRow(row);
				((IConditionalFormatSupport)this.styleModel).ClearConditionalFormats(modelRowFromViewRow, modelColumnFromViewColumn);
			}
		}
		#endregion

		/// <summary>
		/// Temporarily suspends formula parsing until the current batched operation is complete.
		/// If already suspended, this method will have no effect.
		/// </summary>
		public void SuspendFormulaParsing()
		{
			// Each data area is suspended only if its model supports it; the other areas are
			// skipped.
			if (DataModel is ISuspendFormulaParsing)
			{
				((ISuspendFormulaParsing)DataModel).SuspendFormulaParsing();
			}
			if(ColumnHeaderDataModel is ISuspendFormulaParsing)
			{
				((ISuspendFormulaParsing)ColumnHeaderDataModel).SuspendFormulaParsing();
			}
			if( ColumnFooterDataModel is ISuspendFormulaParsing)
			{
				((ISuspendFormulaParsing)ColumnFooterDataModel).SuspendFormulaParsing();
			}
			if( RowHeaderDataModel is ISuspendFormulaParsing)
			{
				((ISuspendFormulaParsing)RowHeaderDataModel).SuspendFormulaParsing();
			}
		}

		/// <summary>
		/// Resumes formula parsing after being suspended.
		/// If the component is not currently suspended, this method will have no effect.
		/// </summary>
		public void ResumeFormulaParsing()
		{
			if (DataModel is ISuspendFormulaParsing)
			{
				((ISuspendFormulaParsing)DataModel).ResumeFormulaParsing();
			}
			if (ColumnHeaderDataModel is ISuspendFormulaParsing)
			{
				((ISuspendFormulaParsing)ColumnHeaderDataModel).ResumeFormulaParsing();
			}
			if (ColumnFooterDataModel is ISuspendFormulaParsing)
			{
				((ISuspendFormulaParsing)ColumnFooterDataModel).ResumeFormulaParsing();
			}
			if (RowHeaderDataModel is ISuspendFormulaParsing)
			{
				((ISuspendFormulaParsing)RowHeaderDataModel).ResumeFormulaParsing();
			}
		}

		/// <summary>
		/// Gets or sets the site of the sheet; in design mode, formula parsing is suspended.
		/// </summary>
		/// <seealso cref="System.ComponentModel.Component.Site"/>
		public override ISite Site
		{
			get
			{
				return base.Site;
			}
			set
			{
				base.Site = value;
				// In design mode parsing stays suspended; nothing here resumes it.
				if (value != null && value.DesignMode)
				{
					SuspendFormulaParsing();
				}
			}
		}

	
		/// <summary>
		/// Moves the data to another column with optional preserve the contents of the sheet.
		/// </summary>
		/// <param name="fromIndex">The index of the column to move.</param>
		/// <param name="toIndex">The index the column moved to.</param>
		/// <param name="moveContent">If true, moves both data and column; if false, no data is moved.</param>
		/// <example>
		/// <para>To move a column with data: 
		/// ralraNo1.Sheets[0].MoveColumn(2, 0, true);</para>
		/// <para>To move empty column positions:
		/// ralraNo1.Sheets[0].MoveColumn(2, 0, false);</para>
		/// </example>
		/// <exception cref="IndexOutOfRangeException">An index is not between 0 and column count - 1.</exception>
		/// <exception cref="InvalidOperationException">The move conflicts with a table, or the columns are restricted.</exception>
		/// <exception cref="NotSupportedException">The sheet has tables and moveContent is false.</exception>
		/// <seealso cref="Cell.ColumnSpan"/>
		/// <seealso cref="Model.NoteCollection"/>
		/// <seealso cref="FarPoint.Win.Spread.SheetView.MoveRange(System.Int32,System.Int32,System.Int32,System.Int32,System.Int32,System.Int32)"/>
		public virtual void MoveColumn(int fromIndex, int toIndex, bool moveContent)
		{
			if (fromIndex == toIndex)
			{
				return;
			}
			// A flag set for Alt means the move conflicts with a table, so the whole move is
			// refused.
			ShiftFlags afterDeleteResult = this.CheckColumnMoveConflicts(fromIndex, toIndex, 1, moveContent, false, Decorations.Strikeout | Decorations.Overline);
			if ((afterDeleteResult & ShiftFlags.Alt) != 0)
			{
				throw new InvalidOperationException(SpreadResources.Strings.GetString("SheetView.MoveColumn.HaveTableNotSupportMoveIndex"));
			}
			if (!moveContent && this.tableRanges3.TableCount > 0)
			{
				throw new NotSupportedException(SpreadResources.Strings.GetString("SheetView.MoveColumn.HaveTableNotSupportMoveIndex"));
			}
			// Without content, a move range that touches an outline is dropped silently, without
			// an exception.
			if (!moveContent && this.worksheet.SpreadLayout.IsMovingRangeContainsOrIntersectsOutline(Math.Min(fromIndex, toIndex), Math.Max(fromIndex, toIndex), false))
			{
				return;
			}
			try
			{
				// The action scope is always popped in finally, even when the move throws.
				this.actionScopes.Push(ChartMode.Mode6);
				// Shapes in the source column are cached first so they can be repositioned after
				// the columns have shifted.
				this.DrawingContainer.CacheShapesInRange(-1, fromIndex, -1, -1, 0, 1);
				this.MoveColumnsCore(fromIndex, toIndex, moveContent, true, true, false);
				this.DrawingContainer.AdjustShapesForColumns(fromIndex, toIndex, 1);
			}
			finally
			{
				this.actionScopes.Pop();
			}
		}
		private void MoveColumnsCore(int fromIndex, int toIndex, bool moveContent, bool reserved, bool checkRestricted, bool useLegacyProtect = false)
		{
			this.isMoveInProgress = true;
			try
			{
			int columnCount = this.ColumnCount;
			string msgInvalidFromIndex = "Invalid fromIndex (must be between {0} and {1}).";
			string msgInvalidToIndex = "Invalid toIndex (must be between {0} and {1}).";
			string exceptionMoveRangeSpanned = "Cannot move range over part of a spanned cell.";
			string msgCantMoveEmptyBeforeData = "Columns are restricted -- cannot move a column containing no data before a column containing data.";
			string msgCantMoveDataAfterEmpty = "Columns are restricted -- cannot move a column containing data after a column containing no data.";
			msgInvalidFromIndex = ResourceHolder.Resources.GetString("Exception.InvalidFromIndex");
			msgInvalidToIndex = ResourceHolder.Resources.GetString("Exception.InvalidToIndex");
			exceptionMoveRangeSpanned = ResourceHolder.Resources.GetString("Exception.MoveRange.SpannedCells");
			msgCantMoveEmptyBeforeData = ResourceHolder.Resources.GetString("Exception.MoveColumns.ColumnsRestricted.CantMoveEmptyBeforeData");
			msgCantMoveDataAfterEmpty = ResourceHolder.Resources.GetString("Exception.MoveColumns.ColumnsRestricted.CantMoveDataAfterEmpty");
			if (fromIndex < 0 || columnCount <= fromIndex)
			{
				throw new IndexOutOfRangeException(string.Format(msgInvalidFromIndex, new object[]
				{
					0,
					columnCount - 1
				}));
			}
			if (toIndex < 0 || columnCount <= toIndex)
			{
				throw new IndexOutOfRangeException(string.Format(msgInvalidToIndex, new object[]
				{
					0,
					columnCount - 1
				}));
			}
			if (checkRestricted && this.IsColumnDataRestricted)
			{
				// With restricted columns the data columns come first, so a move may not carry a
				// column across the boundary at NonEmptyColumnCount in either direction.
				int columnToCheck = this.NonEmptyColumnCount;
				if (fromIndex >= columnToCheck && toIndex < columnToCheck)
				{
					throw new InvalidOperationException(msgCantMoveEmptyBeforeData);
				}
				if (fromIndex < columnToCheck && toIndex >= columnToCheck)
				{
					throw new InvalidOperationException(msgCantMoveDataAfterEmpty);
				}
			}
			if (fromIndex != toIndex)
			{
				Cursor current = Cursor.Current;
				bool wasBusy = this.isBusy;
				try
				{
					// The busy, range-changing and filter-lock flags are set for the whole move;
					// the catch and finally blocks restore the cursor and busy flag and unlock the
					// filter on failure.
					bool wasRangeChanging = this.isRangeChanging;
					this.isRangeChanging = true;
					Cursor.Current = Cursors.WaitCursor;
					this.isBusy = true;
					this.filterLocked = true;
					if (moveContent && this.Models.Data is IRangeSupport && this.ChildRelationCount == 0)
					{
						RalraNo ralraNo;
						bool unprotect;
						if (useLegacyProtect && (ralraNo = this.RalraNo) != null)
						{
							unprotect = (ralraNo.LegacyBehaviors & LegacyBehaviors.Protect) != 0;
						}
						else
						{
							unprotect = true;
						}
						if (fromIndex < toIndex)
						{
							ArrayList boundColumns = new ArrayList();
							if (this.DataSource != null && this.Models.Data is IDataSourceSupport)
							{
								bool savedSuppressed = this.filterResetSuppressed;
								this.filterResetSuppressed = true;
								IDataSourceSupport dataSourceSupport = (IDataSourceSupport)this.Models.Data;
								for (int viewColumn = 0; viewColumn < this.ColumnCount; viewColumn++)
								{
									int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
									if (dataSourceSupport.IsColumnBound(modelColumn))
									{
										boundColumns.Add(dataSourceSupport.GetDataColumnName(modelColumn));
									}
									else
									{
										boundColumns.Add(null);
									}
									// Every binding is cleared before the cells move so the data
									// source does not follow the columns while they shift; the
									// names saved in boundColumns are put back after the move.
									dataSourceSupport.SetModelDataColumn(modelColumn, null);
								}
								this.filterResetSuppressed = savedSuppressed;
							}
							bool protect = this.Protect;
							if (unprotect)
							{
								this.Protect = false;
							}
							this.SkipDrawingUpdates = true;
							this.AddColumns(toIndex + 1, 1);
							try
							{
								// The column is first copied to the new scratch column just past
								// the target (toIndex + 1), then the columns between are shifted
								// left by one, and the finally block removes the leftover column
								// at toIndex. Example: from 2 to 5 copies column 2 to 6, shifts
								// 3..5 to 2..4, then removes column 5, leaving the moved data at
								// 5.
								this.MoveCells(-1, fromIndex, -1, toIndex + 1, -1, 1, false, false);
								this.MoveCells(-1, fromIndex + 1, -1, fromIndex, -1, toIndex - fromIndex, false, false);
							}
							finally
							{
								// The temporary column is always removed, even when MoveCells
								// throws, so the column count is the same as before the call.
								this.isAutoScroll = true;
								this.RemoveColumns(toIndex, 1);
								this.isAutoScroll = false;
								this.SkipDrawingUpdates = false;
								if (unprotect)
								{
									this.Protect = protect;
								}
							}
							if (boundColumns.Count > 0)
							{
								// The list holds one binding name per view column, captured before
								// the move, so removing the entry at fromIndex and inserting it at
								// toIndex reorders the names the same way the columns moved before
								// they are reapplied.
								string value = (string)boundColumns[fromIndex];
								boundColumns.RemoveAt(fromIndex);
								boundColumns.Insert(toIndex, value);
								bool savedSuppressed = this.filterResetSuppressed;
								this.filterResetSuppressed = true;
								IDataSourceSupport dataSourceSupport = (IDataSourceSupport)this.Models.Data;
								for (int viewColumn = 0; viewColumn < this.ColumnCount; viewColumn++)
								{
									int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
									dataSourceSupport.SetModelDataColumn(modelColumn, (string)boundColumns[viewColumn]);
								}
								this.filterResetSuppressed = savedSuppressed;
							}
						}
						else
						{
							ArrayList boundColumns = new ArrayList();
							if (this.DataSource != null && this.Models.Data is IDataSourceSupport)
							{
								bool savedSuppressed = this.filterResetSuppressed;
								this.filterResetSuppressed = true;
								IDataSourceSupport dataSourceSupport = (IDataSourceSupport)this.Models.Data;
								for (int viewColumn = 0; viewColumn < this.ColumnCount; viewColumn++)
								{
									int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
									if (dataSourceSupport.IsColumnBound(modelColumn))
									{
										boundColumns.Add(dataSourceSupport.GetDataColumnName(modelColumn));
									}
									else
									{
										boundColumns.Add(null);
									}
									dataSourceSupport.SetModelDataColumn(modelColumn, null);
								}
								this.filterResetSuppressed = savedSuppressed;
							}
							bool protect = this.Protect;
							if (unprotect)
							{
								this.Protect = false;
							}
							this.SkipDrawingUpdates = true;
							this.AddColumns(toIndex, 1);
							try
							{
								// Inserting at toIndex pushes the source to fromIndex + 1, so the
								// content is copied from there into the new column and the old
								// copy at fromIndex + 1 is removed in the finally block. Example:
								// from 5 to 2 inserts at 2, copies column 6 to 2, then removes
								// column 6.
								this.MoveCells(-1, fromIndex + 1, -1, toIndex, -1, 1, false, false);
							}
							finally
							{
								this.isAutoScroll = true;
								this.RemoveColumns(fromIndex + 1, 1);
								this.isAutoScroll = false;
								this.SkipDrawingUpdates = false;
								if (unprotect)
								{
									this.Protect = protect;
								}
							}
							if (boundColumns.Count > 0)
							{
								string value = (string)boundColumns[fromIndex];
								boundColumns.RemoveAt(fromIndex);
								boundColumns.Insert(toIndex, value);
								bool savedSuppressed = this.filterResetSuppressed;
								this.filterResetSuppressed = true;
								IDataSourceSupport dataSourceSupport = (IDataSourceSupport)this.Models.Data;
								for (int viewColumn = 0; viewColumn < this.ColumnCount; viewColumn++)
								{
									int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
									dataSourceSupport.SetModelDataColumn(modelColumn, (string)boundColumns[viewColumn]);
								}
								this.filterResetSuppressed = savedSuppressed;
							}
						}
					}
					else
					{
						int step;
						if (fromIndex < toIndex)
						{
							if (!(this.RangeGroupModel is WorkSheetRangeGroupModel))
							{
								// Group indexes follow the same add, move, shift, remove pattern
								// as the cell move, so groups stay aligned with the columns.
								this.RangeGroupModel.AddIndexes(toIndex + 1, 1, false);
								this.RangeGroupModel.Move(fromIndex, toIndex + 1, 1, false);
								this.RangeGroupModel.Move(fromIndex + 1, fromIndex, toIndex - fromIndex, false);
								this.RangeGroupModel.RemoveIndexes(toIndex, 1, false);
							}
							step = 1;
						}
						else
						{
							if (!(this.RangeGroupModel is WorkSheetRangeGroupModel))
							{
								this.RangeGroupModel.AddIndexes(toIndex, 1, false);
								this.RangeGroupModel.Move(fromIndex + 1, toIndex, 1, false);
								this.RangeGroupModel.RemoveIndexes(fromIndex + 1, 1, false);
							}
							step = -1;
						}
						// Saved before the loop because the loop overwrites fromIndex first.
						int movedModelColumn = this.GetModelColumnFromViewColumn(fromIndex);
						bool columnShowSortIndicator = this.GetColumnShowSortIndicator(fromIndex);
						bool columnAllowAutoSort = this.GetColumnAllowAutoSort(fromIndex);
						int viewColumn = fromIndex;
						// This walks from fromIndex toward toIndex, pulling each neighbor's model
						// column, sort indicator and auto-sort flag one place toward the source;
						// the values saved from fromIndex are then written at toIndex.
						while (viewColumn != toIndex)
						{
							this.SetModelColumnInternal(viewColumn, this.GetModelColumnFromViewColumn(viewColumn + step));
							this.StoreColumnSortIndicator(viewColumn, this.GetColumnShowSortIndicator(viewColumn + step));
							this.SetColumnAutoSortFlag(viewColumn, this.GetColumnAllowAutoSort(viewColumn + step));
							viewColumn += step;
						}
						this.SetModelColumnInternal(toIndex, movedModelColumn);
						this.StoreColumnSortIndicator(toIndex, columnShowSortIndicator);
						this.SetColumnAutoSortFlag(toIndex, columnAllowAutoSort);
						this.FirePropertyChanged("columnIndexes");
						this.ReloadSparklineFormulas();
						if (this.dataModel is IGroupSupport)
						{
							IGroupSupport groupSupport = (IGroupSupport)this.dataModel;
							SortInfo[] sortInfo = groupSupport.SortInfo;
							if (sortInfo != null && sortInfo.Length != 0)
							{
								SortInfo[] array = sortInfo;
								int i = 0;
								while (i < array.Length)
								{
									SortInfo currentSortInfo = array[i];
									int viewColumnFromModelColumn = this.GetViewColumnFromModelColumn(currentSortInfo.Index);
									// This test holds only when the sort column's view index lies
									// between fromIndex and toIndex inclusive. Example: from 1 to
									// 4 with a sort on view 3 gives 2 + 1 = 3, which equals the
									// span, so regrouping runs; view 6 gives 5 + 2 ≠ 3.
									if (Math.Abs(viewColumnFromModelColumn - fromIndex) + Math.Abs(toIndex - viewColumnFromModelColumn) == Math.Abs(toIndex - fromIndex))
									{
										if (groupSupport is GroupDataModel)
										{
											GroupDataModel groupDataModel = (GroupDataModel)groupSupport;
											groupDataModel.needsFooterRefresh = true;
											groupDataModel.footerColumn = this.GetModelColumnFromViewColumn(fromIndex);
											groupDataModel.footerLimitColumn = this.GetModelColumnFromViewColumn(toIndex);
										}
										groupSupport.Group(groupSupport.SortInfo, groupSupport.GroupComparer);
										// One regroup covers all sort entries, so the loop stops
										// at the first sort column found inside the moved span.
										break;
									}
									i++;
								}
							}
						}
						this.CachedLinearRangeAxisManager.m_ab(Math.Min(fromIndex, toIndex), Math.Abs(fromIndex - toIndex) + 1);
					}
					this.filterLocked = false;
					this.isRangeChanging = wasRangeChanging;
					this.FireCellChangedDetail(-1, (fromIndex < toIndex) ? fromIndex : toIndex, -1, Math.Abs(fromIndex - toIndex) + 1);
					this.FireColumnChangedDetail((fromIndex < toIndex) ? fromIndex : toIndex, Math.Abs(fromIndex - toIndex) + 1);
				}
				catch
				{
					this.filterLocked = false;
					throw;
				}
				finally
				{
					Cursor.Current = current;
					this.isBusy = wasBusy;
					if (this.isFontChanged)
					{
						this.filterLocked = false;
					}
				}
				if (this.spreadViews.Count > 0 && this.isFontChanged)
				{
					if(cachedImageIndex <= 0)
					{
						foreach (SpreadView spreadView in this.spreadViews)
						{
							spreadView.Owner.Invalidate();
						}
					}
				}
			}
			}
			finally
			{
				this.isMoveInProgress = false;
			}
		}
	
	}
}
