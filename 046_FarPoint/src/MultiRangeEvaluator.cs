/*
 * Turns a MultiRangeExpression into one rectangular reference that covers both of its ends, each
 * of which may be a reference, name, table reference, function call or nested multi-range.
 * ResolveReference reduces each end to a list of cell, range or error expressions, together with
 * the source they point at. ResolveMultiRangeParts joins the two lists only when both sources
 * match, and UnionAll folds the joined list into a bounding box that the public entry points wrap
 * with its source. A visitedNames list shared through the recursion holds the names being
 * expanded, so a name that reaches itself again yields a Name error instead of looping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

internal class MultiRangeEvaluator
{
	/// <summary>
	/// Passed negated to TableUtils.ResolveExternalReference for every table reference. It is
	/// static, so it applies to all evaluations at once.
	/// </summary>
	internal static bool TableCaseSensitive;
	/// <summary>
	/// Maps a table's ITableRange to CellRangeOptions, whose range and two flags replace the
	/// table's own data range, header test and total-row test. It may be null.
	/// </summary>
	internal static Hashtable TableBindings;

	/// <summary>
	/// Resolves one expression to its reference list and source. resolvedSource starts as source,
	/// while currentSource follows what this expression actually points at. References come back
	/// null when the expression cannot be a reference or points at a source other than a fixed
	/// source, and come back as a single ErrorExpression for a bad name or table.
	/// </summary>
	private static void ResolveReference(object source, Expression expression, out object resolvedSource, out List<Expression> references, object model, int row, int column, bool scoped, CalcLink link, int linkRow, int linkColumn, List<DefaultSheetDataModel.NameEntry> visitedNames)
	{
		references = null;
		resolvedSource = source;
		object currentSource = source;
		ReferenceExpression reference = null;
		// Any nesting of parentheses is stripped before the type tests.
		while (expression is ParenthesesExpression)
		{
			expression = ((ParenthesesExpression)expression).Arg;
		}
		if (expression is ReferenceExpression)
		{
			// A plain reference points at the model itself. Its relative flags are kept so that
			// UnionReferences can later offset it by row and column.
			currentSource = model;
			ReferenceExpression localReference = (ReferenceExpression)expression;
			int refRow = localReference.Row;
			int refColumn = localReference.Column;
			int rowCount = localReference.RowCount;
			int columnCount = localReference.ColumnCount;
			if ((rowCount == 1) && (columnCount == 1))
			{
				reference = new CellExpression(refRow, refColumn, localReference.RowRelative, localReference.ColumnRelative);
			}
			else
			{
				reference = new RangeExpression(refRow, refColumn, rowCount, columnCount, localReference.RowRelative, localReference.ColumnRelative);
			}
		}
		else if (expression is ExternalReferenceExpression)
		{
			ExternalReferenceExpression externalReference = (ExternalReferenceExpression)expression;
			// Built as a cell or range in the same way, but on the reference's own source.
			currentSource = externalReference.Source;
			int refRow = externalReference.Row;
			int refColumn = externalReference.Column;
			int rowCount = externalReference.RowCount;
			int columnCount = externalReference.ColumnCount;
			if ((rowCount == 1) && (columnCount == 1))
			{
				reference = new CellExpression(refRow, refColumn, externalReference.RowRelative, externalReference.ColumnRelative);
			}
			else
			{
				reference = new RangeExpression(refRow, refColumn, rowCount, columnCount, externalReference.RowRelative, externalReference.ColumnRelative);
			}
		}
		else if (expression is MultiRangeExpression)
		{
			List<Expression> list;
			// A nested multi-range resolves its ends against currentSource and may replace it with
			// the source both ends agree on.
			ResolveMultiRangeParts((MultiRangeExpression)expression, currentSource, out currentSource, out list, model, row, column, scoped, link, linkRow, linkColumn, visitedNames);
			references = list;
		}
		else if (expression is NameExpression)
		{
			NameExpression nameExpression = (NameExpression)expression;
			Expression definition = null;
			DefaultSheetDataModel.NameEntry entry;
			// Only the outermost name tries the model-scope definition first. The entry carries
			// model when that lookup succeeds and null otherwise, and a name reached through
			// another name always carries null.
			if (visitedNames.Count == 0)
			{
				if (model is IEnhancedCustomNameSupport)
				{
					definition = ((IEnhancedCustomNameSupport)model).GetModelScopeCustomName(nameExpression.Name);
				}
				if (definition == null)
				{
					entry = new DefaultSheetDataModel.NameEntry(nameExpression.Name, null);
				}
				else
				{
					entry = new DefaultSheetDataModel.NameEntry(nameExpression.Name, model);
				}
			}
			else
			{
				entry = new DefaultSheetDataModel.NameEntry(nameExpression.Name, null);
			}
			// A name already on the chain refers back to itself, for example X defined as Y and Y
			// defined as X, so the result is a Name error.
			if (visitedNames.Contains(entry))
			{
				if (references == null)
				{
					references = new List<Expression>();
				}
				references.Add(new ErrorExpression(CalcError.Name));
				visitedNames.Remove(entry);
				return;
			}
			visitedNames.Add(entry);
			if ((definition == null) && (model is ICustomNameSupport2))
			{
				ICustomNameSupport support = (ICustomNameSupport)model;
				definition = support.GetCustomName(nameExpression.Name);
			}
			if (definition != null)
			{
				List<Expression> nameReferences;
				// The definition is resolved recursively with the entry still listed. The entry is
				// then removed, so the same name may appear again outside this chain.
				ResolveReference(currentSource, definition, out currentSource, out nameReferences, model, row, column, scoped, link, linkRow, linkColumn, visitedNames);
				visitedNames.Remove(entry);
				references = nameReferences;
			}
			else
			{
				references = new List<Expression>();
				references.Add(new ErrorExpression(CalcError.Name));
				visitedNames.Remove(entry);
			}
		}
		else if (expression is ExternalNameExpression)
		{
			ExternalNameExpression externalName = (ExternalNameExpression)expression;
			object nameSource = externalName.Source;
			Expression definition = null;
			// External names are keyed by their name and their own source. They look up the
			// model-scope definition first and then fall back to GetCustomName.
			DefaultSheetDataModel.NameEntry entry = new DefaultSheetDataModel.NameEntry(externalName.Name, externalName.Source);
			if (visitedNames.Contains(entry))
			{
				if (references == null)
				{
					references = new List<Expression>();
				}
				references.Add(new ErrorExpression(CalcError.Name));
				visitedNames.Remove(entry);
				return;
			}
			visitedNames.Add(entry);
			if (nameSource is IEnhancedCustomNameSupport)
			{
				definition = ((IEnhancedCustomNameSupport)nameSource).GetModelScopeCustomName(externalName.Name);
			}
			if ((definition == null) && (nameSource is ICustomNameSupport2))
			{
				ICustomNameSupport support = (ICustomNameSupport)nameSource;
				definition = support.GetCustomName(externalName.Name);
			}
			if (definition != null)
			{
				List<Expression> nameReferences;
				ResolveReference(currentSource, definition, out currentSource, out nameReferences, model, row, column, scoped, link, linkRow, linkColumn, visitedNames);
				visitedNames.Remove(entry);
				references = nameReferences;
			}
			else
			{
				references = new List<Expression>();
				references.Add(new ErrorExpression(CalcError.Name));
				visitedNames.Remove(entry);
			}
		}
		else if (expression is FunctionExpression)
		{
			DefaultSheetDataModel dataModel = model as DefaultSheetDataModel;
			if (dataModel != null)
			{
				// The function is evaluated at the current cell. Only a CalcReference or a block of
				// sheet cells yields a reference, with relative flags off since its position is
				// absolute. Any other result leaves references null.
				object result = dataModel.EvaluateExpression2(expression, row, column, ((FunctionExpression)expression).Function.AcceptsReference(0), scoped, false, link, linkRow, linkColumn);
				if (result is CalcReference)
				{
					references = new List<Expression>();
					CalcReference calcReference = (CalcReference)result;
					if ((calcReference.RowCount == 1) && (calcReference.ColumnCount == 1))
					{
						references.Add(new CellExpression(calcReference.Row, calcReference.Column, false, false));
					}
					else
					{
						references.Add(new RangeExpression(calcReference.Row, calcReference.Column, calcReference.RowCount, calcReference.ColumnCount, false, false));
					}
				}
				else if (result is DefaultSheetDataModel.ConcreteCalcArray)
				{
					references = new List<Expression>();
					DefaultSheetDataModel.ConcreteCalcArray array = (DefaultSheetDataModel.ConcreteCalcArray)result;
					if ((array.RowCount == 1) && (array.ColumnCount == 1))
					{
						references.Add(new CellExpression(array.Row, array.Column, false, false));
					}
					else
					{
						references.Add(new RangeExpression(array.Row, array.Column, array.RowCount, array.ColumnCount, false, false));
					}
				}
			}
		}
		else if (expression is TableReferenceExpression)
		{
			TableReferenceExpression tableReference = expression as TableReferenceExpression;
			ITableRange tableData = tableReference.TableData as ITableRange;
			if (tableData != null)
			{
				bool supported = false;
				CalcError errorType;
				CellRangeOptions options = null;
				if ((TableBindings != null) && TableBindings.ContainsKey(tableData))
				{
					options = (CellRangeOptions)TableBindings[tableData];
				}
				ExternalReferenceExpression tableRange;
				if (options != null)
				{
					tableRange = TableUtils.ResolveExternalReference(row, column, tableReference.FirstColumnIndex, tableReference.LastColumnIndex, tableReference.Keyword, tableData.DataSource, options.Range, options.IsHeader, options.IgnoreValues, out supported, out errorType, !TableCaseSensitive);
				}
				else
				{
					tableRange = TableUtils.ResolveExternalReference(row, column, tableReference.FirstColumnIndex, tableReference.LastColumnIndex, tableReference.Keyword, tableData.DataSource, tableData.DataRange, tableData.HeaderRowIndex != -1, tableData.TotalRowIndex != -1, out supported, out errorType, !TableCaseSensitive);
				}
				// A null range with an error becomes that error. Otherwise the external reference
				// the table produced is resolved in turn, starting again from the original source.
				if ((tableRange == null) && (errorType != null))
				{
					references = new List<Expression>();
					references.Add(new ErrorExpression(errorType));
				}
				else
				{
					List<Expression> tableReferences;
					ResolveReference(source, tableRange, out resolvedSource, out tableReferences, model, row, column, scoped, link, linkRow, linkColumn, visitedNames);
					references = tableReferences;
				}
			}
		}
		else if (expression is ErrorExpression)
		{
			// An error passes through unchanged as the only list entry, and ResolveMultiRangeParts
			// returns it as the result.
			references = new List<Expression>();
			references.Add(expression);
		}
		else
		{
			references = null;
		}
		// When the caller fixed no source, this expression's source becomes the resolved one.
		if (resolvedSource == null)
		{
			resolvedSource = currentSource;
		}
		// A fixed source that differs from this expression's source cannot be joined, so the
		// references are dropped. Example: the first end resolved on the model and the second is
		// an external reference to another source, which gives null.
		if ((currentSource != null) && (resolvedSource != currentSource))
		{
			references = null;
			return;
		}
		// Plain and external references fill the list only here, after the source test has passed.
		if (reference != null)
		{
			references = new List<Expression>();
			references.Add(reference);
		}
	}

	/// <summary>
	/// Resolves FirstReference with the incoming source, then LastReference with the source the
	/// first end settled on, so both ends must agree. A null list from either end gives null
	/// results, and a lone error from either end is returned with resolvedSource left null. Null
	/// sources are read as model before comparing; on a match, the lists are concatenated with the
	/// first end first.
	/// </summary>
	private static void ResolveMultiRangeParts(MultiRangeExpression expression, object source, out object resolvedSource, out List<Expression> references, object model, int row, int column, bool scoped, CalcLink link, int linkRow, int linkColumn, List<DefaultSheetDataModel.NameEntry> visitedNames)
	{
		resolvedSource = null;
		references = null;
		List<Expression> firstReferences;
		List<Expression> lastReferences;
		object firstSource = source;
		ResolveReference(firstSource, expression.FirstReference, out firstSource, out firstReferences, model, row, column, scoped, link, linkRow, linkColumn, visitedNames);
		if (firstReferences == null)
		{
			return;
		}
		if ((firstReferences.Count == 1) && (firstReferences[0] is ErrorExpression))
		{
			references = new List<Expression>();
			references.AddRange(firstReferences);
			return;
		}
		object lastSource;
		ResolveReference(firstSource, expression.LastReference, out lastSource, out lastReferences, model, row, column, scoped, link, linkRow, linkColumn, visitedNames);
		if (lastReferences == null)
		{
			return;
		}
		if (((lastReferences != null) && (lastReferences.Count == 1)) && (lastReferences[0] is ErrorExpression))
		{
			references = new List<Expression>();
			references.AddRange(lastReferences);
			return;
		}
		if (firstSource == null)
		{
			firstSource = model;
		}
		if (lastSource == null)
		{
			lastSource = model;
		}
		if (firstSource == lastSource)
		{
			if ((lastReferences != null) && (firstReferences != null))
			{
				resolvedSource = firstSource;
				references = new List<Expression>();
				references.AddRange(firstReferences);
				references.AddRange(lastReferences);
			}
		}
	}

	/// <summary>
	/// Returns the bounding box of two references after their relative parts are offset by row and
	/// column. A null side yields the other side; a non-reference side, such as an error, is
	/// returned as is, with the first side checked before the second. Example: rows 1 to 2 and
	/// columns 1 to 2 joined with row 4, columns 0 to 2 give start (1,0), ends max(3,5)=5 and
	/// max(3,3)=3, so 4 rows by 3 columns.
	/// </summary>
	private static Expression UnionReferences(int row, int column, Expression first, Expression second)
	{
		if ((first == null) && (second == null))
		{
			return null;
		}
		if ((first == null) && (second != null))
		{
			return second;
		}
		if ((first != null) && (second == null))
		{
			return first;
		}
		ReferenceExpression firstReference = first as ReferenceExpression;
		ReferenceExpression secondReference = second as ReferenceExpression;
		if (firstReference == null)
		{
			return first;
		}
		if (secondReference == null)
		{
			return second;
		}
		int firstRow = firstReference.Row + (firstReference.RowRelative ? row : 0);
		int firstColumn = firstReference.Column + (firstReference.ColumnRelative ? column : 0);
		int secondRow = secondReference.Row + (secondReference.RowRelative ? row : 0);
		int secondColumn = secondReference.Column + (secondReference.ColumnRelative ? column : 0);
		// A count of -1, or a start of -1, on either side makes the joined count -1 instead of a
		// computed span.
		int rowEnd = ((firstReference.RowCount == -1) || (secondReference.RowCount == -1)) || ((firstRow == -1) || (secondRow == -1)) ? -1 : Math.Max((firstRow + firstReference.RowCount), (secondRow + secondReference.RowCount));
		int columnEnd = ((firstReference.ColumnCount == -1) || (secondReference.ColumnCount == -1)) || ((firstColumn == -1) || (secondColumn == -1)) ? -1 : Math.Max((firstColumn + firstReference.ColumnCount), (secondColumn + secondReference.ColumnCount));
		int startRow = Math.Min(firstRow, secondRow);
		int startColumn = Math.Min(firstColumn, secondColumn);
		int rowCount = rowEnd != -1 ? rowEnd - startRow : -1;
		int columnCount = columnEnd != -1 ? columnEnd - startColumn : -1;
		// A one-by-one result is returned as a CellExpression rather than a range.
		if ((rowCount == 1) && (columnCount == 1))
		{
			return new CellExpression(startRow, startColumn);
		}
		return new RangeExpression(startRow, startColumn, rowCount, columnCount);
	}

	/// <summary>
	/// Folds the list left to right through UnionReferences. The first ErrorExpression met is
	/// returned at once, and an empty or null list gives null.
	/// </summary>
	private static Expression UnionAll(int row, int column, List<Expression> references)
	{
		if ((references == null) || (references.Count == 0))
		{
			return null;
		}
		Expression result = null;
		foreach (Expression reference in references)
		{
			if (reference is ErrorExpression)
			{
				return reference;
			}
			result = UnionReferences(row, column, result, reference);
		}
		return result;
	}

	/// <summary>
	/// Starts with a fresh name list, no scope and no link, with -1 for the link row and column.
	/// </summary>
	public static Expression ResolveMultiRange(int row, int column, MultiRangeExpression expression, object model)
	{
		return ResolveMultiRangeScoped(row, column, expression, model, false, null, -1, -1, new List<DefaultSheetDataModel.NameEntry>());
	}

	/// <summary>
	/// Lets the caller pass its own name list, so names already being expanded outside this call
	/// count as visited.
	/// </summary>
	public static Expression ResolveMultiRangeWithNames(int row, int column, MultiRangeExpression expression, object model, List<DefaultSheetDataModel.NameEntry> visitedNames)
	{
		return ResolveMultiRangeScoped(row, column, expression, model, false, null, -1, -1, visitedNames);
	}

	/// <summary>
	/// Resolves from no fixed source. When the ends agree, their source is never null, because null
	/// ends are read as model, so a joined reference is always wrapped with that source, carrying
	/// only row, column and counts. Errors come back as is, and mismatched sources come back as
	/// null.
	/// </summary>
	public static Expression ResolveMultiRangeScoped(int row, int column, MultiRangeExpression expression, object model, bool scoped, CalcLink link, int linkRow, int linkColumn, List<DefaultSheetDataModel.NameEntry> visitedNames)
	{
		List<Expression> list;
		object source = null;
		object resolvedSource = null;
		ResolveMultiRangeParts(expression, source, out resolvedSource, out list, model, row, column, scoped, link, linkRow, linkColumn, visitedNames);
		if (list != null)
		{
			Expression result = UnionAll(row, column, list);
			if ((resolvedSource != null) && (result is ReferenceExpression))
			{
				ReferenceExpression reference = (ReferenceExpression) result;
				return new ExternalRangeExpression(resolvedSource, reference.Row, reference.Column, reference.RowCount, reference.ColumnCount);
			}
			return result;
		}
		return null;
	}

	public MultiRangeEvaluator()
	{
	}
}
