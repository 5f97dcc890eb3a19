/*
 * Extends the sheet data model with enumerator shortcuts, resizing after a bound data change, a
 * secant-method goal seek, SUBTOTAL-based aggregation, formula-store loading, custom names at two
 * scopes, cell content queries and formula rewriting on clipboard paste. Aggregation turns a cell
 * range into SUBTOTAL formula text in the model's reference style and evaluates it at cell 0,0.
 * Aggregate handlers may then replace the formula or the result. Sheet-level custom names go
 * through the calc settings store, while model-scope names live in modelScopeNames. A removed
 * model-scope name is parked in ModelNameTable with a null expression, and adding the same name
 * again takes that same object back. While isBatchUpdating is set, names are only appended to
 * parallel arrays and index lists and registered with a null expression.
 */
using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Text;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread.Model
{
	public partial class DefaultSheetDataModel : BaseSheetDataModel, IArraySupport
		, IChildModelSupport, IRangeSupport, IExpressionSupport
		, IExpressionSupport2, ICalculationSupport
		, IIterationSupport, ICustomFunctionSupport, ICustomFunctionSupport2
		, ICustomNameSupport3, ICustomNameSupport, ICustomNameSupport2
		, ISerializable, ICanSerializeXml, ISerializeSupport
		, ISerializeData, IUnboundRowSupport
		, ISuspendFormulaParsing, IEditableObjectSupport
		, IDataSourceSupport, INameSupport, INameSupport2, IItemTypeSupport
		, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2
		, IOptimizedEnumerationSupport, IUnboundRowAddNewRowSupport
		, IClearDataSupport
		, IClearFormulasSupport
		, IImportState
		, IOptimizedEnumerationSupport5, IEnhancedCustomNameSupport2
		, IEnhancedCustomNameSupport
		, IOptimizedEnumerationSupport6
		, IOptimizedEnumerationSupport7
		, IErrorTextSupport
		, IObjectExpressionSupport
		, ICellValueQuery
		, ITableModelSupport
		, ISupportFindFormulaDependent
		, IFormulaParser
		, IDataSourceSupport1
		, IReceiveRowsVisibleStateChangedNotificationSupport
		, IChangeRangeInfo
	{
		#region Model

		/// <summary>
		/// Each Enum* property calls the virtual CreateEnumerator on every get. In this class that
		/// yields a new enumerator, so two reads give two independent cursors over the chosen kind
		/// of content.
		/// </summary>
		public DefaultSheetDataModel.DefaultSheetDataModelEnumerator EnumRowFormulas
		{
			get
			{
				return CreateEnumerator(DataModelEnumeratorType.RowFormulas);
			}
		}

		public DefaultSheetDataModel.DefaultSheetDataModelEnumerator EnumNotes
		{
			get
			{
				return CreateEnumerator(DataModelEnumeratorType.Notes);
			}
		}

		public DefaultSheetDataModel.DefaultSheetDataModelEnumerator EnumTags
		{
			get
			{
				return CreateEnumerator(DataModelEnumeratorType.Tags);
			}
		}

		public DefaultSheetDataModel.DefaultSheetDataModelEnumerator EnumErrorText
		{
			get
			{
				return CreateEnumerator(DataModelEnumeratorType.ErrorTexts);
			}
		}

		public DefaultSheetDataModel.DefaultSheetDataModelEnumerator EnumRowErrorText
		{
			get
			{
				return CreateEnumerator(DataModelEnumeratorType.RowErrorTexts);
			}
		}
		/// <summary>
		/// A derived model can override this to return its own enumerator. The base version binds a
		/// new enumerator to this model and the requested content kind.
		/// </summary>
		internal virtual DefaultSheetDataModel.DefaultSheetDataModelEnumerator CreateEnumerator(DefaultSheetDataModel.DataModelEnumeratorType type)
		{
			return new DefaultSheetDataModel.DefaultSheetDataModelEnumerator(this, type);
		}
		/// <summary>
		/// True only for a closed Nullable&lt;T&gt; such as int?. Null, non-generic types, other
		/// generics and the open definition Nullable&lt;&gt; itself all give false.
		/// </summary>
		private bool IsNullableType(Type type)
		{
			return type != null && type.IsGenericType && !type.IsGenericTypeDefinition && typeof(Nullable<>) == type.GetGenericTypeDefinition();
		}

		/// <summary>
		/// Rebuilds the model's size from whatever is bound. A DataView gives its row count and its
		/// table's column count; failing that, an IList gives its count and at least one column.
		/// With neither source the size is left alone, but ModelUpdated is still fired with -1 in
		/// every coordinate.
		/// </summary>
		private void HandleDataChanged(object sender, EventArgs args)
		{
			DataView = null;

			if (this.autoGenerateColumns && this.ColumnBindings != null)
			{
				this.ColumnBindings.Clear();
			}

			System.Data.DataView view = this.GetDataView(true);
			if (view != null)
			{
				this.ResizeModel(view.Count, view.Table.Columns.Count);
			}
			else
			{
				IList list = this.GetListSource();
				if (list != null)
				{
					// Math.Max keeps at least one column, so a list whose ItemPropertyCount is 0
					// still resizes to list.Count rows by 1 column.
					this.ResizeModel(list.Count, System.Math.Max(ItemPropertyCount, 1));
				}
			}

			FireChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);
		}

		private static bool IsNumericValue(object value)
		{
			return value is double || value is float || value is decimal || value is long || value is int || value is short || value is sbyte || value is ulong || value is uint || value is ushort || value is byte || value is DateTime || value is TimeSpan;
		}

		/// <summary>
		/// Searches for a variable-cell value that brings the formula cell within 0.001 of
		/// desiredResult, reading that cell from formulaDataModel after each SetValue on this
		/// model. It uses the secant method on two points: the starting value, and a first guess 1%
		/// away from it (or 0.01 when starting at zero). At most 100 trials are made. It returns
		/// true and leaves the found value in the cell; otherwise it writes back the saved starting
		/// value, even a non-numeric one.
		/// </summary>
		public bool GoalSeek(int variableRow, int variableColumn, DefaultSheetDataModel formulaDataModel, int formulaRow, int formulaColumn, double desiredResult)
		{
			// obj keeps the starting content for restoring on failure. Non-numeric content is
			// treated as 0 for the search.
			object obj = this.GetValue(variableRow, variableColumn);
			double num =
				IsNumericValue(obj) ?
				FarPoint.CalcEngine.CalcConvert.ToDouble(obj) :
				0.0;

			object value = formulaDataModel.GetValue(formulaRow, formulaColumn);
			// value2 is the signed error at the first point. A non-numeric formula result counts
			// as 0, so its error is -desiredResult.
			double value2 = (IsNumericValue(value)
				? FarPoint.CalcEngine.CalcConvert.ToDouble(value)
				: 0.0) - desiredResult;

			bool flag = false;
			// Already within tolerance: no trial value is written and the method reports success.
			if (IsNumericValue(value) && Math.Abs(value2) < 0.001)
			{
				flag = true;
			}
			else
			{
				// An error result at the starting point ends the search at once. flag stays false,
				// so the cell is rewritten with its own starting value.
				if (value is FarPoint.CalcEngine.CalcError)
				{
					flag = false;
				}
				else
				{
					// Second point, 1% away from the start: a start of 200 gives 202, -50 gives
					// -50.5, and 0 gives 0.01.
					double num2 = num + ((num == 0.0) ? 0.01 : (0.01 * num));
					int num3 = 0;
					while (!flag && num3 < 100)
					{
						// The trial is written as a double, so an integer or date cell holds a
						// double after a successful search.
						this.SetValue(variableRow, variableColumn, num2);
						value = formulaDataModel.GetValue(formulaRow, formulaColumn);
						double value3 = (IsNumericValue(value)
							? FarPoint.CalcEngine.CalcConvert.ToDouble(value)
							: 0.0) - desiredResult;

						if (IsNumericValue(value) && Math.Abs(value3) < 0.001)
						{
							flag = true;
						}
						else
						{
							// An error result at the trial point pulls the trial halfway back
							// toward the last good point: num 10 and num2 12 give 11. num and
							// value2 stay unchanged, so the step keeps shrinking while errors
							// persist.
							if (value is GrapeCity.CalcEngine.CalcError ||
								value is FarPoint.CalcEngine.CalcError)
							{
								num2 = (num + num2) / ((double)2);
							}
							else
							{
								// Two identical points give no slope, so a fresh 1% offset is
								// taken from num.
								if (num - num2 == (double)0)
								{
									num2 = num + ((num == (double)0) ? (0.01) : (0.01 * num));
								}
								else
								{
									// Equal errors at both points give a flat secant that never
									// crosses zero. Doubling the step probes further in the same
									// direction: num 10 and num2 10.1 give 10.2.
									if (value2 - value3 == (double)0)
									{
										num2 = num + ((num2 - num) * 2);
									}
									else
									{
										// The line through (num, value2) and (num2, value3)
										// crosses zero at num4. Example: num 10 with error -4 and
										// num2 10.1 with error -3 give 10.1 - (-3)(-0.1)/(-1) =
										// 10.4. The newer point then becomes the older one for the
										// next step.
										double num4 = num2 - value3 * (num - num2) / (value2 - value3);
										num = num2;
										value2 = value3;
										num2 = num4;
									}
								}
							}
						}
						num3++;
					}
				}
			}
			// Every failure path restores the starting value: a starting error, or 100 trials
			// without a result in tolerance.
			if (!flag)
			{
				this.SetValue(variableRow, variableColumn, obj);
			}
			return flag;
		}


		#endregion

		#region 	[Aggregation]

		/// <summary>
		/// Gets the aggregation result for the defined range. If the formula is not null, the aggregation reult depends on the forumal. Otherwise, the result depends on the type.
		/// </summary>
		[Obsolete("This method has been deprecated.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public object GetAggregationResult(int row, int column, int rowCount, int columnCount, FarPoint.Win.Spread.Model.AggregationType aggType, string aggformula)
		{
			return GetAggregationResultInternal(row, column, rowCount, columnCount, aggType, aggformula);
		}
		/// <summary>
		/// None returns null without evaluating anything. Any other type that has no formula gets
		/// SUBTOTAL text built with the enum's integer value as the first argument. Custom without
		/// a formula evaluates nothing and leaves the result to Aggregate handlers. If a handler
		/// changes Formula to another non-empty text, that text is evaluated and its result
		/// replaces any Result the handler set.
		/// </summary>
		internal virtual object GetAggregationResultInternal(int row, int column, int rowCount, int columnCount, FarPoint.Win.Spread.Model.AggregationType aggType, string aggformula)
		{
			if (aggType == FarPoint.Win.Spread.Model.AggregationType.None)
			{
				return null;
			}

			string fm = aggformula;
			if (aggType != FarPoint.Win.Spread.Model.AggregationType.Custom && (fm == null || fm.Length <= 0))
			{
				StringBuilder builder = new StringBuilder();
				builder.Append(string.Format("SUBTOTAL({0},", (int)aggType));
				// A negative index or a zero count drops that axis and yields a whole-column or
				// whole-row reference; dropping both axes throws ArgumentException.
				bool hasValidColumn = column >= 0 && columnCount > 0;
				bool hasValidRow = row >= 0 && rowCount > 0;
				if (!hasValidColumn && !hasValidRow)
				{
					throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidArgument"));
				}
				// In R1C1 style the row part comes first: "R3C2:R5C3".
				bool rowFirst = this.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
				if (hasValidRow && rowFirst)
				{
					builder.Append(this.RowReferenceText(row));
				}
				// Example in A1 style with row 2, column 1, rowCount 3, columnCount 2 and a type
				// whose value is n: the text becomes SUBTOTAL(n,B3:C5). Column only, with column 0
				// and columnCount 1, gives SUBTOTAL(n,A:A).
				if (hasValidColumn)
				{
					builder.Append(this.ColumnReferenceText(column));
				}
				if (hasValidRow && !rowFirst)
				{
					builder.Append(this.RowReferenceText(row));
				}
				builder.Append(":");
				if (hasValidRow && rowFirst)
				{
					builder.Append(this.RowReferenceText(row + rowCount - 1));
				}
				if (hasValidColumn)
				{
					builder.Append(this.ColumnReferenceText(column + columnCount - 1));
				}
				if (hasValidRow && !rowFirst)
				{
					builder.Append(this.RowReferenceText(row + rowCount - 1));
				}
				builder.Append(")");
				fm = builder.ToString();
			}
			object obj = null;
			if (fm != null && fm.Length > 0)
			{
				obj = this.EvaluateFormulaText(fm);
			}
			// The args carry the range, the type, the formula actually used and its result, so
			// handlers can inspect or override either one.
			AggregateArgs aggregateArgs = new AggregateArgs(row, column, rowCount, columnCount, aggType);
			aggregateArgs.Formula = fm;
			aggregateArgs.Result = obj;
			this.OnAggregate(aggregateArgs);
			// Only a changed, non-empty formula triggers a second evaluation. Clearing Formula to
			// null or empty keeps whatever Result the handler left.
			if (aggregateArgs.Formula != fm && aggregateArgs.Formula != null && aggregateArgs.Formula.Length > 0)
			{
				aggregateArgs.Result = this.EvaluateFormulaText(aggregateArgs.Formula);
			}
			return aggregateArgs.Result;
		}

		[Obsolete("This method has been deprecated.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public AggregationType GetAggregationType(int column)
		{
			return GetAggregationTypeInternal(column);
		}
		/// <include file='M_FarPoint_Win_Spread_Model_SheetDataModel.xml' path='MyDocs/MyMembers/M[@name="GetAggregationType"]/*' />
		internal virtual AggregationType GetAggregationTypeInternal(int column)
		{
			// Aggregation types are kept in RowBindings, indexed by column. An empty slot reads as
			// None.
			object obj = RowBindings[column];
			if (obj == null)
				return FarPoint.Win.Spread.Model.AggregationType.None;

			return (FarPoint.Win.Spread.Model.AggregationType)RowBindings[column];
		}


		[Obsolete("This method has been deprecated.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetAggregationType(int column, AggregationType value)
		{
			SetAggregationTypeInternal(column, value);
		}
		/// <include file='M_FarPoint_Win_Spread_Model_SheetDataModel.xml' path='MyDocs/MyMembers/M[@name="SetAggregationType"]/*' />
		internal virtual void SetAggregationTypeInternal(int column, AggregationType value)
		{
			// None is stored as null rather than as an enum value, and the null check in
			// GetAggregationTypeInternal turns it back into None.
			if (value != FarPoint.Win.Spread.Model.AggregationType.None)
				RowBindings[column] = (object)value;
			else
				RowBindings[column] = null;
		}

		/// <summary>
		/// Turns a zero-based column into letters in A1 style or Cn in R1C1 style. Any other
		/// reference style gives an empty string, which drops the column part of a built reference.
		/// </summary>
		private string ColumnReferenceText(int column)
		{
			if (this.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1)
			{
				StringBuilder stringBuilder = new StringBuilder();
				int length = stringBuilder.Length;
				// Each pass takes the last letter from (column - 1) % 26, with 65 being 'A', and
				// inserts it at the front. Index 27 becomes 28, which gives 'B' and leaves 1; 1
				// gives 'A', so the label is AB.
				for (column++; column > 0; column = (column - 1) / 26)
				{
					stringBuilder.Insert(length, (char)(65 + (column - 1) % 26));
				}
				return stringBuilder.ToString();
			}
			if (this.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1)
			{
				return string.Format("C{0}", column + 1);
			}
			return string.Empty;
		}
		/// <summary>
		/// Row numbers become one-based: index 0 is 1 in A1 style and R1 in R1C1 style.
		/// </summary>
		private string RowReferenceText(int row)
		{
			if (this.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1)
			{
				return (row + 1).ToString();
			}
			if (this.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1)
			{
				return string.Format("R{0}", row + 1);
			}
			return string.Empty;
		}

		/// <summary>
		/// Both parsing and evaluation use base cell 0,0, so any relative reference in the text is
		/// read from the top-left cell.
		/// </summary>
		private object EvaluateFormulaText(string formula)
		{
			FarPoint.CalcEngine.Expression expression = this.ParseFormula(0, 0, formula);
			return this.EvaluateExpression(0, 0, expression);
		}


		/// <summary>
		/// Synchronized accessors lock the instance while combining or removing delegates, so
		/// concurrent subscribers do not overwrite each other's changes to aggregateHandler.
		/// </summary>
		public event FarPoint.Win.Spread.Model.AggregateEventHandler Aggregate
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.aggregateHandler = (AggregateEventHandler)System.Delegate.Combine(this.aggregateHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.aggregateHandler = (AggregateEventHandler)System.Delegate.Remove(this.aggregateHandler, value);
			}
		}
		/// <include file='M_FarPoint_Win_Spread_Model_SheetDataModel.xml' path='MyDocs/MyMembers/M[@name="OnAggregate"]/*' />
		protected virtual void OnAggregate(AggregateArgs e)
		{
			// Handlers run in subscription order on the calling thread and share one args object,
			// so a later handler sees Formula or Result as changed by an earlier one.
			if (this.aggregateHandler != null)
			{
				this.aggregateHandler(this, e);
			}
		}
		#endregion

		#region 	[IgnoreFormula and Iteration]
		/// <summary>
		/// Shares the excludeFormula flag with the Formula bit of
		/// IOptimizedEnumerationSupport7.ExcludeContents, so setting either one changes the other.
		/// </summary>
		public bool IgnoreFormula
		{
			get
			{
				return this.IgnoreFormulaInternal;
			}
			set
			{
				this.IgnoreFormulaInternal = value;
			}
		}

		internal virtual bool IgnoreFormulaInternal
		{
			get
			{
				return this.excludeFormula;
			}
			set
			{
				this.excludeFormula = value;
			}
		}

		/// <summary>
		/// Packs four independent exclude flags into one flags value. A set always overwrites all
		/// four flags, so any bit missing from the assigned value clears its flag.
		/// </summary>
		ExcludeContents IOptimizedEnumerationSupport7.ExcludeContents
		{
			get
			{
				ExcludeContents excludeContents = ExcludeContents.None;
				if (this.excludeFormula)
				{
					excludeContents |= ExcludeContents.Formula;
				}
				if (this.excludeNote)
				{
					excludeContents |= ExcludeContents.Note;
				}
				if (this.excludeTag)
				{
					excludeContents |= ExcludeContents.Tag;
				}
				if (this.excludeErrorText)
				{
					excludeContents |= ExcludeContents.ErrorText;
				}
				return excludeContents;
			}
			set
			{
				this.excludeFormula = ((value & ExcludeContents.Formula) != ExcludeContents.None);
				this.excludeNote = ((value & ExcludeContents.Note) != ExcludeContents.None);
				this.excludeTag = ((value & ExcludeContents.Tag) != ExcludeContents.None);
				this.excludeErrorText = ((value & ExcludeContents.ErrorText) != ExcludeContents.None);
			}
		}


		#endregion

		#region  	[SaveLoadFunction]

		/// <summary>
		/// Replaces the value store outright. Nothing here raises events or changes the model's
		/// dimensions.
		/// </summary>
		internal virtual void SetInnerDataStore(SparseMatrix store)
		{
			this.cellValues = store;
		}

		/// <summary>
		/// CellExpressions must hold the new store before LoadFormulasFromStore runs, because that
		/// method walks it to register each expression.
		/// </summary>
		internal virtual void SetInnerFormulaStore(SparseMatrix store)
		{
			this.CellExpressions = store;
			this.LoadFormulasFromStore();
		}

		/// <summary>
		/// Visits the stored expressions row by row and, within a row, column by column, starting
		/// from -1 so the store returns the first row and column. Each expression is set again
		/// through SetFormulaWithTag with cell and name formula resolution prevented. The cell is
		/// then marked dirty in the calc settings store.
		/// </summary>
		private void LoadFormulasFromStore()
		{
			int row = -1;
			int column = -1;
			row = this.CellExpressions.GetNextRow(row);
			while (row != -1)
			{
				column = -1;
				column = this.CellExpressions.GetNextColumnAtOrAfter(row, column);
				while (column != -1)
				{
					CellCalc thisCellParsed = this.GetCellState(row, column, true);
					bool preventCellAndNameFormulaResolution = true;
					FarPoint.CalcEngine.Expression expression = (FarPoint.CalcEngine.Expression)this.CellExpressions[row, column];
					this.SetFormulaWithTag(row, column, null, expression, preventCellAndNameFormulaResolution, null, null, thisCellParsed);
					this.CalcSettingsStore.MarkDirtyCell(thisCellParsed);
					column = this.CellExpressions.GetNextColumnAtOrAfter(row, column);
				}
				row = this.CellExpressions.GetNextRow(row);
			}
		}
		#endregion

		#region 	[Misc]

		/// <summary>
		/// Always returns a new array with item at the end and never modifies the input, so callers
		/// must store the result. A null array plus "x" gives a one-element array holding "x".
		/// </summary>
		internal string[] AppendToArray(string[] array, string item)
		{
			if (array == null)
			{
				array = new string[1];
				array[0] = item;
				return array;
			}
			List<string> list = new List<string>(array.Length);
			list.AddRange(array);
			list.Add(item);
			return list.ToArray();
		}
		#endregion

		#region 	[CustomName]

		/// <summary>
		/// Adds a custom name with the specified formula, base cell and comment.
		/// </summary>
		/// <param name="name">The custom name.</param>
		/// <param name="value">The value.</param>
		/// <param name="baseRow">The row.</param>
		/// <param name="baseColumn">The column.</param>
		/// <param name="comment">The comment.</param>
		public void AddCustomName(string name, string value, int baseRow, int baseColumn, string comment)
		{
			this.AddCustomName(name, value, baseRow, baseColumn, comment, false, this.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1);
		}
		/// <summary>
		/// In batch mode, name, value text, comment and base cell are appended at the same index of
		/// parallel collections, and the name is defined with a null expression. Otherwise the
		/// formula text goes to the calc settings store along with its base cell, then the comment
		/// is set, and the Add event fires unless suppressed.
		/// </summary>
		internal virtual void AddCustomName(string name, string value, int baseRow, int baseColumn, string comment, bool suppressEvent, bool a1Style)
		{
			if (this.isBatchUpdating)
			{
				this.CustomNames = this.AppendToArray(this.CustomNames, name);
				this.customNameValues = this.AppendToArray(this.customNameValues, value);
				this.customNameComments = this.AppendToArray(this.customNameComments, comment);
				// The index lists are created lazily but appended to on every batched call, which
				// keeps them aligned with the name arrays.
				if (this.CustomNameRowIndexes == null)
				{
					this.CustomNameRowIndexes = new System.Collections.Generic.List<int>();
				}
				if (this.CustomNameColumnIndexes == null)
				{
					this.CustomNameColumnIndexes = new System.Collections.Generic.List<int>();
				}
				this.CustomNameColumnIndexes.Add(baseColumn);
				this.CustomNameRowIndexes.Add(baseRow);
				this.CalcSettingsStore.DefineName(name, null);
				return;
			}
			this.CalcSettingsStore.SetFormula2(name, value, baseRow, baseColumn);
			this.CalcSettingsStore.SetNameDescription(name, comment);
			if (!suppressEvent)
			{
				this.RaiseCustomNameChanged(CustomNameChangeAction.Add);
			}
		}
		[Obsolete("This method has been deprecated. Use AddCustomName(string, string, int, int, string) to add custom name instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void AddCustomName(string name, FarPoint.CalcEngine.Expression value, string comment)
		{
			// Takes an already parsed expression, so no base cell is involved.
			this.AddCustomName(name, value, comment, false);
		}
		/// <include file='M_FarPoint_Win_Spread_Model_ExpressionSheetDataModel.xml' path='MyDocs/MyMembers/M[@name="AddCustomName"]/*' />
		internal virtual void AddCustomName(string name, FarPoint.CalcEngine.Expression value, string comment, bool suppressEvent)
		{
			// The expression is handed to the calc settings store, then the comment is stored as
			// the name's description.
			this.CalcSettingsStore.DefineName(name, value);
			this.CalcSettingsStore.SetNameDescription(name, comment);
			if (!suppressEvent)
			{
				this.RaiseCustomNameChanged(CustomNameChangeAction.Add);
			}
		}

		public string GetCustomNameComment(string name)
		{
			return GetCustomNameCommentInternal(name);
		}
		/// <include file='M_FarPoint_Win_Spread_Model_SheetDataModel.xml' path='MyDocs/MyMembers/M[@name="GetCustomNameComment"]/*' />
		internal virtual string GetCustomNameCommentInternal(string name)
		{
			return this.CalcSettingsStore.GetNameDescription(name);
		}

		public bool SetCustomNameComment(string name, string comment)
		{
			return SetCustomNameCommentInternal(name, comment);
		}
		/// <include file='M_FarPoint_Win_Spread_Model_SheetDataModel.xml' path='MyDocs/MyMembers/M[@name="SetCustomNameComment"]/*' />
		internal virtual bool SetCustomNameCommentInternal(string name, string comment)
		{
			// The SetComment event fires only when the store reports that the description was set.
			bool flag = this.CalcSettingsStore.SetNameDescription(name, comment);
			if (flag)
			{
				this.RaiseCustomNameChanged(CustomNameChangeAction.SetComment);
			}
			return flag;
		}

		public event FarPoint.Win.Spread.CustomNameEventHandle CustomNameChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.customNameChangedHandler = (CustomNameEventHandle)Delegate.Combine(this.customNameChangedHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.customNameChangedHandler = (CustomNameEventHandle)Delegate.Remove(this.customNameChangedHandler, value);
			}
		}
		/// <summary>Fires the CustomNameChanged event.</summary>
		internal void RaiseCustomNameChanged(CustomNameChangeAction action)
		{
			if (this.customNameChangedHandler != null)
			{
				// Each raise creates a new args object that carries only the kind of change, not
				// the affected name.
				this.customNameChangedHandler(this, new CustomNameChangedEventArgs(action));
			}
		}

		public bool ModifyModelScopeCustomName(string name, string newName)
		{
			return this.ModifyModelScopeCustomNameInternal(name, newName);
		}
		/// <include file='M_FarPoint_Win_Spread_Model_ExpressionSheetDataModel.xml' path='MyDocs/MyMembers/M[@name="ModifyCustomName1"]/*' />
		internal virtual bool ModifyModelScopeCustomNameInternal(string oldName, string newName)
		{
			if (string.Compare(oldName, newName, true) != 0)
			{
				if (this.CalcSettingsStore.CellLookup[newName] != null)
				{
					throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("ITableModelSupport.NameExist"));
				}
				NameDefinition existing = (NameDefinition)this.modelScopeNames[newName];
				if (existing == null)
				{
					NameDefinition customName = (NameDefinition)this.modelScopeNames[oldName];
					if (customName != null)
					{
						// The object is renamed and its key in modelScopeNames replaced, so
						// lookups by the new name find it and the old key is gone.
						customName.ResetCalcFlags();
						customName.Name = newName;
						this.modelScopeNames.Remove(oldName);
						this.modelScopeNames.Add(newName, customName);
						// If FindCustomNameRecord finds another record under the new name,
						// DetachFromSheets is called with that record. Otherwise it is called with
						// a parked ModelNameTable entry of that name, if there is one. Either way,
						// any ModelNameTable entry for newName is removed.
						NameDefinition record = this.FindCustomNameRecord(newName);
						if (record != null)
						{
							record.ResetCalcFlags();
							customName.DetachFromSheets(record, this.CalcSettingsStore.sheets);
							record.ClearDirtyFlags();
							NameDefinition oldHolder = (NameDefinition)this.ModelNameTable[newName];
							if (oldHolder != null)
							{
								this.ModelNameTable.Remove(newName);
							}
						}
						else
						{
							NameDefinition oldHolder = (NameDefinition)this.ModelNameTable[newName];
							if (oldHolder != null)
							{
								customName.DetachFromSheets(oldHolder, this.CalcSettingsStore.sheets);
								this.ModelNameTable.Remove(newName);
							}
						}
						// Dependents are refreshed and notified before the Modify event.
						// Recalculation follows only when AutoCalculation is on.
						customName.RefreshCustomDependents();
						customName.ClearDirtyFlags();
						customName.NotifyDependents();
						this.RaiseCustomNameChanged(CustomNameChangeAction.Modify);
						if (this.AutoCalculation)
						{
							this.Recalculate();
						}
						return true;
					}
				}
			}
			return false;
		}

		public void AddModelScopeCustomName(string name, string value, int baseRow, int baseColumn, string comment)
		{
			this.AddModelScopeCustomName(name, value, baseRow, baseColumn, comment, false);
		}
		internal virtual void AddModelScopeCustomName(string name, string value, int baseRow, int baseColumn, string comment, bool suppressEvent)
		{
			if (this.isBatchUpdating)
			{
				// Batched model-scope names keep their text, comment and base cell in parallel
				// collections at matching indexes.
				this.ModelNameList = this.AppendToArray(this.ModelNameList, name);
				this.ModelScopeValues = this.AppendToArray(this.ModelScopeValues, value);
				this.ModelCommentList = this.AppendToArray(this.ModelCommentList, comment);
				if (this.ModelScopeColumnIndexes == null)
				{
					this.ModelScopeColumnIndexes = new System.Collections.Generic.List<int>();
				}
				this.ModelScopeColumnIndexes.Add(baseColumn);
				if (this.ModelScopeRowIndexes == null)
				{
					this.ModelScopeRowIndexes = new System.Collections.Generic.List<int>();
				}
				this.ModelScopeRowIndexes.Add(baseRow);
				// In batch mode the name is registered with a null expression and an empty
				// comment, and the event flag is passed through.
				this.AddModelScopeCustomName(name, null, string.Empty, suppressEvent);
				return;
			}
			Parser parser = Parser.LocalSupport;
			// The text is parsed against the store's functions, cells, sheets and name lookup, as
			// R1C1 text when ReferenceStyle is R1C1. A negative base cell is clamped to 0, so
			// baseRow -1 parses as if at row 0.
			FarPoint.CalcEngine.Expression expression = parser.Parse(value, ((baseRow > 0) ? baseRow : 0), ((baseColumn > 0) ? baseColumn : 0), this.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1, this.CalcSettingsStore.functions, this.CalcSettingsStore.cells, this.CalcSettingsStore.sheets, this.CalcSettingsStore.CellLookup);
			this.AddModelScopeCustomName(name, expression, comment, suppressEvent);
		}
		[Obsolete("This method has been deprecated. Use AddModelScopeCustomName(string, string, int, int, string) to add model scope custom name instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void AddModelScopeCustomName(string name, FarPoint.CalcEngine.Expression value, string comment)
		{
			this.AddModelScopeCustomName(name, value, comment, false);
		}
		/// <summary>
		/// Rejects any name already present in CellLookup. It reuses a definition already in
		/// modelScopeNames, or revives one parked in ModelNameTable so formulas that used a removed
		/// name bind to it again. Only a name found in neither table gets a new NameDefinition.
		/// </summary>
		internal virtual void AddModelScopeCustomName(string name, FarPoint.CalcEngine.Expression value, string comment, bool suppressEvent)
		{
			if (this.CalcSettingsStore.CellLookup[name] != null)
			{
				throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("ITableModelSupport.NameExist"));
			}
			// While formula parsing is suspended the expression is stored without the
			// ExternalizeExpression pass.
			if (!this.formulaParsingSuspended)
			{
				Parser parser = new Parser();
				value = parser.ExternalizeExpression(value, this);
			}
			NameDefinition customName = this.modelScopeNames[name] as NameDefinition;
			if (customName == null)
			{
				customName = (this.ModelNameTable[name] as NameDefinition);
				if (customName == null)
				{
					customName = new NameDefinition(this, name);
					this.modelScopeNames.Add(name, customName);
				}
				else
				{
					this.ModelNameTable.Remove(name);
					this.modelScopeNames.Add(name, customName);
				}
			}
			customName.ReattachToSheets(this.CalcSettingsStore.sheets);
			customName.ResetCalcFlags();
			// Detaching reads the previous expression, so it has to run before the assignment, and
			// attaching reads the new one after it.
			this.CalcSettingsStore.DetachNameReferences(customName.Expression, customName);
			customName.Description = comment;
			customName.Expression = value;
			this.CalcSettingsStore.AttachNameReferences(customName.Expression, customName);
			customName.ClearDirtyFlags();
			customName.NotifyDependents();
			if (!suppressEvent)
			{
				this.RaiseCustomNameChanged(CustomNameChangeAction.Add);
			}
			// Recalculation after an add happens only under AutoCalculation, and it runs after the
			// Add event has been raised.
			if (this.AutoCalculation)
			{
				this.Recalculate();
			}
		}


		public void RemoveModelScopeCustomName(string name)
		{
			this.RemoveModelScopeCustomNameInternal(name);
		}
		/// <include file='M_FarPoint_Win_Spread_Model_ExpressionSheetDataModel.xml' path='MyDocs/MyMembers/M[@name="RemoveModelScopeCustomName"]/*' />
		internal virtual void RemoveModelScopeCustomNameInternal(string name)
		{
			NameDefinition customName = (NameDefinition)this.modelScopeNames[name];
			if (customName != null)
			{
				customName.ResetCalcFlags();
				this.CalcSettingsStore.DetachNameReferences(customName.Expression, customName);
				customName.Expression = null;
				this.modelScopeNames.Remove(name);
				this.ModelNameTable.Add(name, customName);
				customName.AdjustDependentExpressions();
				customName.RebindDependents();
				customName.NotifyDependents();
				this.RaiseCustomNameChanged(CustomNameChangeAction.Remove);
				if (this.AutoCalculation)
				{
					this.Recalculate();
				}
			}
		}

		public System.Collections.IEnumerator GetModelScopeNameEnumerator()
		{
			return this.GetModelScopeNameEnumeratorInternal();
		}
		/// <include file='M_FarPoint_Win_Spread_Model_ExpressionSheetDataModel.xml' path='MyDocs/MyMembers/M[@name="GetModelScopeNameEnumerator"]/*' />
		internal virtual System.Collections.IEnumerator GetModelScopeNameEnumeratorInternal()
		{
			// Yields only the keys of modelScopeNames, so callers fetch each definition or comment
			// separately by name.
			return this.modelScopeNames.Keys.GetEnumerator();
		}

		public string GetModelScopeCustomName(string name, int baseRow, int baseColumn)
		{
			return this.GetModelScopeCustomNameInternal(name, baseRow, baseColumn);
		}
		/// <include file='M_FarPoint_Win_Spread_Model_ExpressionSheetDataModel.xml' path='MyDocs/MyMembers/M[@name="GetModelScopeCustomName"]/*' />
		internal virtual string GetModelScopeCustomNameInternal(string name, int baseRow, int baseColumn)
		{
			Parser parser = Parser.LocalSupport;
			FarPoint.CalcEngine.Expression expression = this.GetModelScopeCustomName(name);
			return parser.Unparse(expression, ((baseRow > 0) ? baseRow : 0), ((baseColumn > 0) ? baseColumn : 0), this.ReferenceStyle == ReferenceStyle.R1C1);
		}


		[Obsolete("This method has been deprecated. Use GetModelScopeCustomName(string, int, int) to get formula instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public FarPoint.CalcEngine.Expression GetModelScopeCustomName(string name)
		{
			return this.GetModelScopeCustomNameInternal(name);
		}
		/// <include file='M_FarPoint_Win_Spread_Model_ExpressionSheetDataModel.xml' path='MyDocs/MyMembers/M[@name="GetCustomName1"]/*' />
		internal virtual FarPoint.CalcEngine.Expression GetModelScopeCustomNameInternal(string name)
		{
			// Returns null for an unknown name, and also for a parked name, because parked names
			// are no longer in modelScopeNames.
			NameDefinition customName = (NameDefinition)this.modelScopeNames[name];
			if (customName == null)
			{
				return null;
			}
			return customName.Expression;
		}



		public void ClearModelScopeCustomName()
		{
			this.ClearModelScopeCustomNameInternal();
		}
		/// <include file='M_FarPoint_Win_Spread_Model_ExpressionSheetDataModel.xml' path='MyDocs/MyMembers/M[@name="ClearModelScopeCustomName"]/*' />
		internal virtual void ClearModelScopeCustomNameInternal()
		{
			if (this.modelScopeNames != null && this.modelScopeNames.Count > 0)
			{
				Hashtable hashtable = new Hashtable(StringComparer.Create(CultureInfo.CurrentCulture, true));
				hashtable = (Hashtable)this.modelScopeNames.Clone();
				foreach (string current in hashtable.Keys)
				{
					NameDefinition customName = (NameDefinition)this.modelScopeNames[current];
					if (customName != null)
					{
						customName.ResetCalcFlags();
						this.CalcSettingsStore.DetachNameReferences(customName.Expression, customName);
						customName.Expression = null;
						this.modelScopeNames.Remove(customName.Name);
						this.ModelNameTable.Add(current, customName);
						customName.AdjustDependentExpressions();
						customName.RebindDependents();
						customName.NotifyDependents();
					}
				}
				this.modelScopeNames.Clear();
				this.RaiseCustomNameChanged(CustomNameChangeAction.Remove);
				if (this.AutoCalculation)
				{
					this.Recalculate();
				}
			}
		}

		internal NameDefinition FindModelScopeName(string name)
		{
			return (NameDefinition)this.modelScopeNames[name];
		}



		public string GetModelScopeCustomNameComment(string name)
		{
			return GetModelScopeCustomNameCommentInternal(name);
		}
		/// <include file='M_FarPoint_Win_Spread_Model_ExpressionSheetDataModel.xml' path='MyDocs/MyMembers/M[@name="GetCustomNameComment1"]/*' />
		internal virtual string GetModelScopeCustomNameCommentInternal(string name)
		{
			// An unknown name gives an empty string rather than null.
			NameDefinition customName = this.FindModelScopeName(name);
			if (customName != null)
			{
				return customName.Description;
			}
			return string.Empty;
		}



		public bool SetModelScopeCustomNameComment(string name, string comment)
		{
			return SetModelScopeCustomNameCommentInternal(name, comment);
		}
		/// <include file='M_FarPoint_Win_Spread_Model_ExpressionSheetDataModel.xml' path='MyDocs/MyMembers/M[@name="SetCustomNameComment1"]/*' />
		internal virtual bool SetModelScopeCustomNameCommentInternal(string name, string comment)
		{
			// For an unknown name this returns false and raises no event.
			NameDefinition customName = this.FindModelScopeName(name);
			if (customName != null)
			{
				customName.Description = comment;
				this.RaiseCustomNameChanged(CustomNameChangeAction.SetComment);
				return true;
			}
			return false;
		}


		public bool ModifyCustomName(string name, string newName)
		{
			return this.ModifyCustomNameInternal(name, newName);
		}
		/// <summary>
		/// Renaming a name that is not model-scope goes to the calc settings store, and the Modify
		/// event fires only if the store reports success.
		/// </summary>
		internal virtual bool ModifyCustomNameInternal(string name, string newName)
		{
			bool flag = this.CalcSettingsStore.RenameName(name, newName);
			if (flag)
			{
				this.RaiseCustomNameChanged(CustomNameChangeAction.Modify);
			}
			return flag;
		}




		public event FarPoint.Win.Spread.Model.ReferenceStyleEventHandle ReferenceStyleChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.referenceStyleChangedHandler = (ReferenceStyleEventHandle)System.Delegate.Combine(this.referenceStyleChangedHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.referenceStyleChangedHandler = (ReferenceStyleEventHandle)System.Delegate.Remove(this.referenceStyleChangedHandler, value);
			}
		}
		/// <summary>Fires the ReferenceStyleChanged event.</summary>
		internal void RaiseReferenceStyleChanged()
		{
			if (this.referenceStyleChangedHandler != null)
			{
				this.referenceStyleChangedHandler(this, System.EventArgs.Empty);
			}
		}

		public string CheckModelScopeName(string name)
		{
			return this.CheckModelScopeNameInternal(name);
		}
		/// <include file='M_FarPoint_Win_Spread_Model_ExpressionSheetDataModel.xml' path='MyDocs/MyMembers/M[@name="CheckModelScopeName"]/*' />
		internal virtual string CheckModelScopeNameInternal(string name)
		{
			if (name == null || this.modelScopeNames == null || this.modelScopeNames.Count == 0)
			{
				return null;
			}
			NameDefinition customName = this.modelScopeNames[name] as NameDefinition;
			if (customName != null)
			{
				return customName.Name;
			}
			return null;
		}

		public string CheckName(string name)
		{
			return this.CheckNameInternal(name);
		}
		/// <include file='M_FarPoint_Win_Spread_Model_ExpressionSheetDataModel.xml' path='MyDocs/MyMembers/M[@name="CheckName1"]/*' />
		internal virtual string CheckNameInternal(string name)
		{
			if (name == null || this.CalcSettingsStore == null || this.CalcSettingsStore.cells == null || this.CalcSettingsStore.cells.Count == 0)
			{
				return null;
			}
			NameDefinition customName = this.CalcSettingsStore.cells[name] as NameDefinition;
			if (customName != null)
			{
				return customName.Name;
			}
			return null;
		}
		#endregion

		#region IDataModelValueSupport Members

		/// <summary>
		/// Reads only the sparse value store: a cell counts as having a value only when a non-null
		/// value is stored there.
		/// </summary>
		bool ICellValueQuery.HasCellGotValue(int row, int column)
		{
			return this.cellValues[row, column] != null;
		}

		bool ICellValueQuery.HasAnyCellInColumnGotValue(int column)
		{
			return this.cellValues.GetColumnCount(column) > 0;
		}

		bool ICellValueQuery.HasAnyCellInRowGotValue(int row)
		{
			return this.cellValues.GetRowCount(row) > 0;
		}

		/// <summary>
		/// Value queries are reported as usable only when no DataSource is set.
		/// </summary>
		bool ICellValueQuery.IsSupportedFindingValueDataUsed()
		{
			if (this.DataSource != null)
			{
				return false;
			}
			return true;
		}

		#endregion

		#region IDataModelFormulaSupport Members

		/// <summary>
		/// Only formulas set on the cell itself count here. Row and column formulas are checked
		/// through separate members below.
		/// </summary>
		bool ICellValueQuery.HasCellGotDirectFormula(int row, int column)
		{
			return this.CellExpressions[row, column] != null;
		}

		bool ICellValueQuery.HasAnyCellInColumnGotDirectFormula(int column)
		{
			return this.CellExpressions.GetColumnCount(column) > 0;
		}

		bool ICellValueQuery.HasAnyCellInRowGotDirectFormula(int row)
		{
			return this.CellExpressions.GetRowCount(row) > 0;
		}


		#endregion

		#region IDataModelDimensionSupport Members

		bool ICellValueQuery.HasColumnGotColumnFormula(int column)
		{
			return this.columnFormulas2[column] != null;
		}

		bool ICellValueQuery.HasRowGotRowFormula(int row)
		{
			return this.rowFormulas2[row] != null;
		}

		#endregion

		#region IDataModelEnumerationSupport Members

		/// <summary>
		/// startIndex is passed by reference, so the store can update the caller's position in the
		/// sorted columns list between calls.
		/// </summary>
		int ICellValueQuery.GetNextNonEmptyCellValueIndexInRowFromSortedListIndex(int row, System.Collections.Generic.List<int> columns, ref int startIndex)
		{
			return this.cellValues.GetRowColumns(row, columns, ref startIndex);
		}

		int ICellValueQuery.GetNextNonEmptyCellFormulaIndexInRowFromSortedListIndex(int row, System.Collections.Generic.List<int> columns, ref int startIndex)
		{
			return this.CellExpressions.GetRowColumns(row, columns, ref startIndex);
		}

		int ICellValueQuery.GetPreviousNonEmptyCellValueIndexInRowFromSortedListIndex(int row, System.Collections.Generic.List<int> columns, ref int startIndex)
		{
			return this.cellValues.GetRowColumnsFromEnd(row, columns, ref startIndex);
		}

		int ICellValueQuery.GetPreviousNonEmptyCellFormulaIndexInRowFromSortedListIndex(int row, System.Collections.Generic.List<int> columns, ref int startIndex)
		{
			return this.CellExpressions.GetRowColumnsFromEnd(row, columns, ref startIndex);
		}

		#endregion

		#region

		/// <summary>
		/// Reparses pasted formula text against a name map adjusted for tables that the paste
		/// deleted or renamed. AdjustExpressionWhenCopyRange then rewrites the references, and new
		/// text is returned only if a different expression comes back. The shared parser's Source
		/// and baseTable are swapped for the call and restored in finally. Any exception makes the
		/// method return exprString unchanged.
		/// </summary>
		string ITableModelSupport.AdjustFormulaOnClipboardPaste(string exprString, Dictionary<string, ITableRange> deletedNames, Dictionary<string, ITableRange> renamedNames, int baseRow, int baseColumn, FarPoint.Win.Spread.Model.ReferenceStyle referenceStyle)
		{
			ITableRange oldBaseTableSetting = Parser.LocalSupport.baseTable;
			INameSupport oldParserSourceSetting = Parser.LocalSupport.Source;
			Parser.LocalSupport.Source = this;
			Parser.LocalSupport.baseTable = ((ITableModelSupport)this).TableRangeManager != null ? ((ITableModelSupport)this).TableRangeManager.Find(baseRow, baseColumn) : null;
			bool isR1C1 = referenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
			// A clone of CellLookup keeps the removals and overrides below from touching the live
			// lookup.
			Hashtable namesMapForParserResolveName = (Hashtable)this.CalcSettingsStore.CellLookup.Clone();
			if (deletedNames != null)
			{
				foreach (KeyValuePair<string, ITableRange> item in deletedNames)
				{
					namesMapForParserResolveName.Remove(item.Value.Name);
				}
			}
			// Each renamed key maps to its new range, so the parser resolves the pasted name to
			// the range it now stands for.
			if (renamedNames != null)
			{
				foreach (KeyValuePair<string, ITableRange> item in renamedNames)
				{
					namesMapForParserResolveName[item.Key] = item.Value;
				}
			}
			Dictionary<string, ITableRange> notReplacedButNeedToBeRelocatedNameAndRangeMap = new Dictionary<string, ITableRange>();
			// Deleted tables were first removed under their own names and are now re-added under
			// their paste-map keys, so those keys still resolve. They are also listed by name as
			// ranges to relocate rather than replace.
			if (deletedNames != null)
			{
				foreach (KeyValuePair<string, ITableRange> item in deletedNames)
				{
					namesMapForParserResolveName[item.Key] = item.Value;
				}
				foreach (KeyValuePair<string, ITableRange> item in deletedNames)
				{
					notReplacedButNeedToBeRelocatedNameAndRangeMap.Add(item.Value.Name, item.Value);
				}
			}
			try
			{
				Parser.LocalSupport.baseTable = ((ITableModelSupport)this).TableRangeManager != null ? ((ITableModelSupport)this).TableRangeManager.Find(baseRow, baseColumn) : null;
				// Negative base indices are clamped to 0 for both Parse and Unparse, so relative
				// references come back out from the same base.
				FarPoint.CalcEngine.Expression pastedFormulasParsed = Parser.LocalSupport.Parse(exprString, (0 <= baseRow ? baseRow : 0), (0 <= baseColumn ? baseColumn : 0), isR1C1, this.CalcSettingsStore.functions, this.CalcSettingsStore.cells, this.CalcSettingsStore.sheets, namesMapForParserResolveName);
				if (pastedFormulasParsed != null)
				{
					FarPoint.CalcEngine.Expression adjustedFormulaParsed = ((ITableModelSupport)this).AdjustExpressionWhenCopyRange(pastedFormulasParsed, notReplacedButNeedToBeRelocatedNameAndRangeMap, renamedNames);
					// When the adjuster returns the same expression object, the pasted text is
					// kept as typed instead of being reformatted.
					if (adjustedFormulaParsed != pastedFormulasParsed)
						return Parser.LocalSupport.Unparse(adjustedFormulaParsed, (0 <= baseRow ? baseRow : 0), (0 <= baseColumn ? baseColumn : 0), isR1C1);
				}
			}
			catch
			{
			}
			finally
			{
				Parser.LocalSupport.Source = oldParserSourceSetting;
				Parser.LocalSupport.baseTable = oldBaseTableSetting;
			}
			return exprString;
		}
		#endregion
	}// class

}//namespace
