/*
 * Turns the sheet model's calculation state (names, formulas, bound data source) into
 * serialization data, sizes and resizes the model's sparse storage, and wires table formulas to
 * table change tracking. GetObjectDataInternal merges the live custom names and formulas with the
 * stored text lists that RefreshModelNameValues and RefreshCustomNameValues keep. A live
 * definition that became a #REF! error is written back as its stored text instead. ResetDimensions
 * and ResizeModel share the same sizing rules for bound and unbound sheets. The listener helpers
 * route each structured reference to a cell, row, column or link tracker. The FireChanged
 * overrides queue or drop change events while data or rows are changing.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Runtime.Serialization;
using FarPoint.CalcEngine;

namespace FarPoint.Win.Spread.Model
{
	public partial class DefaultSheetDataModel : BaseSheetDataModel, IArraySupport, IChildModelSupport, IRangeSupport, IExpressionSupport, IExpressionSupport2, ICalculationSupport, IIterationSupport, ICustomFunctionSupport, ICustomFunctionSupport2, ICustomNameSupport3, ICustomNameSupport, ICustomNameSupport2, ISerializable, ICanSerializeXml, ISerializeSupport, ISerializeData, IUnboundRowSupport, ISuspendFormulaParsing, IEditableObjectSupport, IDataSourceSupport, INameSupport, INameSupport2, IItemTypeSupport, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, IUnboundRowAddNewRowSupport, IClearDataSupport, IClearFormulasSupport, IImportState, IOptimizedEnumerationSupport5, IEnhancedCustomNameSupport2, IEnhancedCustomNameSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport7, IErrorTextSupport, IObjectExpressionSupport, ICellValueQuery, ITableModelSupport, ISupportFindFormulaDependent, IFormulaParser, IDataSourceSupport1, IReceiveRowsVisibleStateChangedNotificationSupport, IChangeRangeInfo
	{
		/// <summary>
		/// Merges the stored model-scope name list into values, then replaces the stored names,
		/// texts and comments with the merged result. For each stored name: if values already has
		/// it, the entry is replaced only when the live definition is a #REF! error. If values
		/// lacks it, the stored text is added. The text comes from ModelScopeValues, or else
		/// ModelScopeObjects, at the same index. The cast from ModelScopeObjects requires that
		/// entry to be a string.
		/// </summary>
		internal void RefreshModelNameValues(Hashtable values, Hashtable comments)
		{
			// With an empty values table nothing is merged and the stored lists stay as they were.
			if (values.Count > 0)
			{
				if (this.ModelNameList != null && this.ModelNameList.Length != 0)
				{
					for (int i = 0; i < this.ModelNameList.Length; i++)
					{
						if (values.Contains(this.ModelNameList[i]))
						{
							// A #REF! definition has lost its target, so the stored text, which
							// still names the original reference, is kept instead of the broken
							// one.
							if (this.GetModelScopeCustomName(this.ModelNameList[i]) is ErrorExpression && ((ErrorExpression)this.GetModelScopeCustomName(this.ModelNameList[i])).ErrorValue == CalcError.Reference)
							{
								if (this.ModelScopeValues != null && this.ModelScopeValues.Length > i && this.ModelScopeValues[i] != null)
								{
									values[this.ModelNameList[i]] = this.ModelScopeValues[i];
								}
								else if (this.ModelScopeObjects != null && this.ModelScopeObjects.Length > i && this.ModelScopeObjects[i] != null)
								{
									values[this.ModelNameList[i]] = (string)this.ModelScopeObjects[i];
								}
							}
						}
						else if (this.ModelScopeValues != null && this.ModelScopeValues.Length > i && this.ModelScopeValues[i] != null)
						{
							// A stored name the caller did not supply is carried over, so names
							// are only added or restored here, never dropped.
							values[this.ModelNameList[i]] = this.ModelScopeValues[i];
						}
						else if (this.ModelScopeObjects != null && this.ModelScopeObjects.Length > i && this.ModelScopeObjects[i] != null)
						{
							values[this.ModelNameList[i]] = (string)this.ModelScopeObjects[i];
						}
					}
				}
				// nameComments is indexed like names, so it is sized from values.Count; comments
				// may hold fewer entries than values.
				string[] names = new string[values.Count];
				string[] nameValues = new string[values.Count];
				string[] nameComments = new string[values.Count];
				// The rebuilt arrays follow Hashtable key enumeration order, not the previous
				// ModelNameList order, so index i of the three lists stays aligned only with each
				// other.
				values.Keys.CopyTo(names, 0);
				for (int j = 0; j < names.Length; j++)
				{
					nameValues[j] = (string)values[names[j]];
					// A name with no entry in comments gets a null comment.
					nameComments[j] = (string)comments[names[j]];
				}
				this.ModelNameList = names;
				this.ModelScopeValues = nameValues;
				this.ModelCommentList = nameComments;
			}
		}

		/// <summary>
		/// Same merge as RefreshModelNameValues, but for workbook-level custom names and their
		/// customNameValues/customNameObjects/customNameComments arrays. It also copies the stored
		/// comment of every carried-over name into comments. Unlike the model-scope version, an
		/// empty values table clears all three lists to null.
		/// </summary>
		internal void RefreshCustomNameValues(Hashtable values, Hashtable comments)
		{
			// These stay null when values is empty, and that null is what gets assigned at the
			// end.
			string[] names = null;
			string[] nameValues = null;
			string[] nameComments = null;
			if (values.Count > 0)
			{
				if (this.CustomNames != null && this.CustomNames.Length != 0)
				{
					for (int i = 0; i < this.CustomNames.Length; i++)
					{
						if (values.Contains(this.CustomNames[i]))
						{
							if (this.GetCustomName(this.CustomNames[i]) is ErrorExpression && ((ErrorExpression)this.GetCustomName(this.CustomNames[i])).ErrorValue == CalcError.Reference)
							{
								if (this.customNameValues != null && this.customNameValues.Length > i && this.customNameValues[i] != null)
								{
									values[this.CustomNames[i]] = this.customNameValues[i];
								}
								else if (this.customNameObjects != null && this.customNameObjects.Length > i && this.customNameObjects[i] != null)
								{
									values[this.CustomNames[i]] = (string)this.customNameObjects[i];
								}
							}
						}
						else
						{
							if (this.customNameValues != null && this.customNameValues.Length > i && this.customNameValues[i] != null)
							{
								values[this.CustomNames[i]] = this.customNameValues[i];
							}
							else if (this.customNameObjects != null && this.customNameObjects.Length > i && this.customNameObjects[i] != null)
							{
								values[this.CustomNames[i]] = (string)this.customNameObjects[i];
							}
							// The comment travels with the carried-over name, so the rebuilt
							// comment array can still find it by name below.
							comments[this.CustomNames[i]] = this.customNameComments[i];
						}
					}
				}
				names = new string[values.Count];
				nameValues = new string[values.Count];
				nameComments = new string[comments.Count];
				values.Keys.CopyTo(names, 0);
				for (int j = 0; j < names.Length; j++)
				{
					nameValues[j] = (string)values[names[j]];
					nameComments[j] = (comments[names[j]] as string);
				}
			}
			// Assigned outside the count check: with no names supplied, the custom name lists are
			// reset to null rather than kept.
			this.CustomNames = names;
			this.customNameValues = nameValues;
			this.customNameComments = nameComments;
		}

		/// <summary>
		/// ISerializable entry point; all the work is in the virtual GetObjectDataInternal so
		/// derived models can override it.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			this.GetObjectDataInternal(info, context);
		}

		/// <summary>
		/// Writes the model as a version-7 SerializationInfo. Formulas and names are written as
		/// R1C1 text, so they do not depend on the cell they are read from. Live definitions are
		/// preferred, but a definition that is a #REF! error, is null or is missing is replaced by
		/// the stored text. That keeps a reference broken at runtime restorable after load. Empty
		/// sparse collections are written as null.
		/// </summary>
		internal virtual void GetObjectDataInternal(SerializationInfo info, StreamingContext context)
		{
			// Local (culture-specific) formula syntax is switched off while formulas are turned to
			// text, and the finally block restores the previous flag even if serialization throws.
			bool ignoreLocalSupport = Parser.LocalSupport.ignoreLocalSupport;
			Parser.LocalSupport.ignoreLocalSupport = true;
			try
			{
				global::SparseArray2 rowFormulas = new global::SparseArray2(this.rowCount2);
				global::SparseArray2 columnFormulas = new global::SparseArray2(this.columnCount2);
				global::SparseMatrix cellFormulas = new global::SparseMatrix(this.rowCount2, this.columnCount2);
				int row;
				int column;
				int index;
				string[] names = null;
				object[] values = null;
				string[] modelComments = null;
				string[] comments = null;
				string[] modelNames = null;
				object[] modelValues = null;
				FunctionInfo[] functions = null;
				ReferenceStyle referenceStyle = this.CalcSettingsStore.ReferenceNotation;
				// The current style is remembered and written as "referenceStyle", so the reader
				// knows which style the user had. The formula text itself is produced in R1C1.
				this.CalcSettingsStore.ReferenceNotation = ReferenceStyle.R1C1;
				// Starts from a copy of the model-scope name table, and then overwrites every
				// value with its definition evaluated at (0, 0). This is the base cell that keeps
				// relative references readable in R1C1.
				Hashtable modelNameValues = new Hashtable(this.modelScopeNames);
				Hashtable modelNameComments = new Hashtable();
				foreach (string key in this.modelScopeNames.Keys)
				{
					modelNameValues[key] = this.GetModelScopeCustomName(key, 0, 0);
					modelNameComments[key] = this.GetModelScopeCustomNameComment(key);
				}
				if (this.ModelNameList != null && this.ModelNameList.Length != 0)
				{
					for (index = 0; index < this.ModelNameList.Length; index++)
					{
						modelNameComments[this.ModelNameList[index]] = this.GetModelScopeCustomNameComment(this.ModelNameList[index]);
						bool restore = false;
						// restore becomes true when the name is absent from the live table, its
						// definition is null, or its definition is a #REF! error. Any other live
						// definition is kept.
						if (modelNameValues.Contains(this.ModelNameList[index]))
						{
							if (this.GetModelScopeCustomName(this.ModelNameList[index]) is ErrorExpression)
							{
								if (((ErrorExpression)this.GetModelScopeCustomName(this.ModelNameList[index])).ErrorValue == CalcError.Reference)
								{
									restore = true;
								}
							}
							else if (this.GetModelScopeCustomName(this.ModelNameList[index]) == null)
							{
								restore = true;
							}
						}
						else
						{
							restore = true;
						}
						if (restore)
						{
							if (this.ModelScopeValues != null && this.ModelScopeValues.Length > index && this.ModelScopeValues[index] != null)
							{
								modelNameValues[this.ModelNameList[index]] = this.ModelScopeValues[index];
							}
							else if (this.ModelScopeObjects != null && this.ModelScopeObjects.Length > index && this.ModelScopeObjects[index] != null)
							{
								modelNameValues[this.ModelNameList[index]] = (string)this.ModelScopeObjects[index];
							}
						}
					}
				}
				// Flattens the merged table into three parallel arrays. They share one index, in
				// Hashtable key order, and comments are looked up by name so missing ones become
				// null.
				modelNames = new string[modelNameValues.Count];
				modelValues = new object[modelNameValues.Count];
				modelComments = new string[modelNameValues.Count];
				modelNameValues.Keys.CopyTo(modelNames, 0);
				for (index = 0; index < modelNames.Length; index++)
				{
					modelValues[index] = modelNameValues[modelNames[index]];
					modelComments[index] = (string)modelNameComments[modelNames[index]];
				}
				Hashtable nameComments = new Hashtable();
				// Same merge as above, now for workbook-level custom names held in
				// CalcSettingsStore.cells.
				Hashtable nameValues = new Hashtable(this.CalcSettingsStore.cells);
				foreach (string key in this.CalcSettingsStore.cells.Keys)
				{
					nameValues[key] = this.GetCustomName(key, 0, 0);
					nameComments[key] = this.GetCustomNameComment(key);
				}
				if (this.CustomNames != null && this.CustomNames.Length != 0)
				{
					for (index = 0; index < this.CustomNames.Length; index++)
					{
						bool restore = false;
						nameComments[this.CustomNames[index]] = this.GetCustomNameComment(this.CustomNames[index]);
						if (nameValues.Contains(this.CustomNames[index]))
						{
							if (this.GetCustomName(this.CustomNames[index]) is ErrorExpression)
							{
								if (((ErrorExpression)this.GetCustomName(this.CustomNames[index])).ErrorValue == CalcError.Reference)
								{
									restore = true;
								}
							}
							else if (this.GetCustomName(this.CustomNames[index]) == null)
							{
								restore = true;
							}
						}
						else
						{
							restore = true;
						}
						if (restore)
						{
							if (this.customNameValues != null && this.customNameValues.Length > index && this.customNameValues[index] != null)
							{
								nameValues[this.CustomNames[index]] = this.customNameValues[index];
							}
							else if (this.customNameObjects != null && this.customNameObjects.Length > index && this.customNameObjects[index] != null)
							{
								nameValues[this.CustomNames[index]] = (string)this.customNameObjects[index];
							}
						}
					}
				}
				names = new string[nameValues.Count];
				values = new object[nameValues.Count];
				comments = new string[nameValues.Count];
				nameValues.Keys.CopyTo(names, 0);
				for (index = 0; index < names.Length; index++)
				{
					values[index] = nameValues[names[index]];
					comments[index] = (string)nameComments[names[index]];
				}
				// Registered custom functions are written as a FunctionInfo array, or null when
				// none are registered.
				if (this.CalcSettingsStore.functions.Count > 0)
				{
					functions = new FunctionInfo[this.CalcSettingsStore.functions.Count];
					this.CalcSettingsStore.functions.Values.CopyTo(functions, 0);
				}
				// Stored row formula text, when present, is the starting point. Otherwise
				// rowFormulas stays the empty array sized to rowCount2.
				if (this.RowFormulas2 != null && !this.RowFormulas2.IsEmpty)
				{
					rowFormulas = this.RowFormulas2;
				}
				if (this.rowFormulas2 != null && !this.rowFormulas2.IsEmpty)
				{
					row = -1;
					this.rowFormulas2.NextNonNullIndex(ref row);
					while (row != -1)
					{
						bool store = true;
						// For each row holding a formula, live text from GetFormula overwrites the
						// stored text. The exception is an existing stored text whose live
						// expression is a #REF! error. Example: row 4 stored "R[1]C" and now
						// evaluates to #REF!, so "R[1]C" is written.
						if (rowFormulas[row] != null && this.GetExpression(row, -1) is ErrorExpression && ((ErrorExpression)this.GetExpression(row, -1)).ErrorValue == CalcError.Reference)
						{
							store = false;
						}
						if (store)
						{
							rowFormulas[row] = this.GetFormula(row, -1);
						}
						this.rowFormulas2.NextNonNullIndex(ref row);
					}
				}
				if (this.ColumnFormulas2 != null && !this.ColumnFormulas2.IsEmpty)
				{
					columnFormulas = this.ColumnFormulas2;
				}
				if (this.columnFormulas2 != null && !this.columnFormulas2.IsEmpty)
				{
					column = -1;
					this.columnFormulas2.NextNonNullIndex(ref column);
					while (column != -1)
					{
						bool store = true;
						if (columnFormulas[column] != null && this.GetExpression(-1, column) is ErrorExpression && ((ErrorExpression)this.GetExpression(-1, column)).ErrorValue == CalcError.Reference)
						{
							store = false;
						}
						if (store)
						{
							columnFormulas[column] = this.GetFormula(-1, column);
						}
						this.columnFormulas2.NextNonNullIndex(ref column);
					}
				}
				// Cell formulas follow the same rule as row and column formulas. Stored
				// cellFormulaTexts seed the matrix, and each cell in CellExpressions overwrites
				// its entry unless that would replace text with a #REF! result.
				if (this.cellFormulaTexts != null && this.cellFormulaTexts.DataRows > 0)
				{
					cellFormulas = this.cellFormulaTexts;
				}
				if (this.CellExpressions != null && this.CellExpressions.DataRows > 0)
				{
					// GetNextRow(-1) gives the first populated row, and -1 ends each loop.
					row = this.CellExpressions.GetNextRow(-1);
					while (row != -1)
					{
						column = -1;
						column = this.CellExpressions.GetNextColumnAtOrAfter(row, column);
						while (column != -1)
						{
							bool store = true;
							if (cellFormulas[row, column] != null && this.GetExpression(row, column) is ErrorExpression && ((ErrorExpression)this.GetExpression(row, column)).ErrorValue == CalcError.Reference)
							{
								store = false;
							}
							if (store)
							{
								cellFormulas[row, column] = this.GetFormula(row, column);
							}
							column = this.CellExpressions.GetNextColumnAtOrAfter(row, column);
						}
						row = this.CellExpressions.GetNextRow(row);
					}
				}
				// The save version lets a reader know which of these keys to expect.
				info.AddValue("DefaultSheetDataModel_saveVersion", 7);
				info.AddValue("Name", this.Name);
				info.AddValue("rowCount", this.rowCount2);
				info.AddValue("columnCount", this.columnCount2);
				info.AddValue("autoCalculation", this.CalcSettingsStore.AutoCalculate);
				info.AddValue("autoGenerateColumns", this.autoGenerateColumns);
				info.AddValue("parentRowIndex", this.parentRowIndex);
				info.AddValue("parentRelationName", this.parentRelationName);
				info.AddValue("parentModel", this.parentModel);
				info.AddValue("UnBoundNewRowIndex", this.unboundNewRowIndex);
				// A data source is written only if its type is serializable or it is a DataTable;
				// anything else is written as null and must be rebound after load.
				if ((this.DataSource2 != null && this.DataSource2.GetType().IsSerializable) || this.DataSource2 is DataTable)
				{
					if (this.DataSource2 is IComponent)
					{
						ISite site = ((IComponent)this.DataSource2).Site;
						// A table inside a DataSet is saved through its DataSet. DataMember2 takes
						// the table name and DataSource2 takes the DataSet, which changes the live
						// model, not just the saved copy.
						if (this.DataSource2 is DataTable && ((DataTable)this.DataSource2).DataSet != null)
						{
							site = ((DataTable)this.DataSource2).DataSet.Site;
							this.DataMember2 = ((DataTable)this.DataSource2).TableName;
							this.DataSource2 = ((DataTable)this.DataSource2).DataSet;
						}
						// Adding a free-standing table to a new DataSet gives the table a DataSet
						// owner.
						if (this.DataSource2 is DataTable && ((DataTable)this.DataSource2).DataSet == null)
						{
							DataSet dataSet = new DataSet();
							dataSet.Tables.Add((DataTable)this.DataSource2);
						}
						// Outside design mode, or with no site, the source is written with binary
						// remoting format.
						if (site == null || !site.DesignMode)
						{
							if (this.DataSource2 is DataSet)
							{
								((DataSet)this.DataSource2).RemotingFormat = SerializationFormat.Binary;
							}
							else if (this.DataSource2 is DataTable)
							{
								((DataTable)this.DataSource2).RemotingFormat = SerializationFormat.Binary;
							}
							info.AddValue("dataSource", this.DataSource2);
						}
						else
						{
							// A component sited in design mode is written as null, leaving the
							// designer's own component to be re-bound.
							info.AddValue("dataSource", null);
						}
					}
					else
					{
						info.AddValue("dataSource", this.DataSource2);
					}
				}
				else
				{
					info.AddValue("dataSource", null);
				}
				info.AddValue("dataMember", this.DataMember2);
				info.AddValue("itemType", this.itemType);
				info.AddValue("referenceStyle", referenceStyle);
				info.AddValue("iteration", this.CalcSettingsStore.IsBatchUpdate);
				info.AddValue("maximumIterations", this.CalcSettingsStore.MaxIterations);
				info.AddValue("maximumChange", this.CalcSettingsStore.IterationThreshold);
				// Empty sparse collections are written as null rather than as empty objects.
				info.AddValue("columnBindings", (this.ColumnBindings == null || this.ColumnBindings.IsEmpty) ? null : this.ColumnBindings);
				info.AddValue("columnFormulas", (columnFormulas == null || columnFormulas.IsEmpty) ? null : columnFormulas);
				info.AddValue("rowFormulas", rowFormulas.IsEmpty ? null : rowFormulas);
				info.AddValue("rowErrorTexts", (this.rowErrorTexts == null) ? null : this.rowErrorTexts);
				info.AddValue("cellValues", (this.cellValues == null || this.cellValues.DataRows == 0) ? null : this.cellValues);
				info.AddValue("cellFormulas", (cellFormulas == null || cellFormulas.DataRows == 0) ? null : cellFormulas);
				info.AddValue("cellNotes", (this.cellNotes == null || this.cellNotes.DataRows == 0) ? null : this.cellNotes);
				info.AddValue("cellTags", (this.cellTags == null || this.cellTags.DataRows == 0) ? null : this.cellTags);
				info.AddValue("cellErrorTexts", (this.cellErrorTexts == null || this.cellErrorTexts.DataRows == 0) ? null : this.cellErrorTexts);
				info.AddValue("rowIndexes", this.RowIndexes);
				info.AddValue("customFunctions", functions);
				info.AddValue("names", names);
				info.AddValue("values", values);
				info.AddValue("comments", comments);
				info.AddValue("modelNames", modelNames);
				info.AddValue("modelValues", modelValues);
				info.AddValue("modelComments", modelComments);
				// Reference notation is put back before the last value is written.
				this.CalcSettingsStore.ReferenceNotation = referenceStyle;
				info.AddValue("unionedChangeCellRange", this.changeRangesUnioned);
			}
			finally
			{
				Parser.LocalSupport.ignoreLocalSupport = ignoreLocalSupport;
			}
		}

		internal void ResetDimensions(int rowCount, int columnCount)
		{
			this.rowCount2 = rowCount;
			if (!this.AutoGenerateColumns && this.GetDataView() != null)
			{
				columnCount = this.columnCount2;
			}
			else
			{
				this.columnCount2 = columnCount;
			}
			// Storage is sized with the effective column count, so it matches columnCount2 in both
			// branches.
			this.cellValues = new global::SparseMatrix(rowCount, columnCount);
			this.CellExpressions = new global::SparseMatrix(rowCount, columnCount);
			this.rowFormulas2 = new global::SparseArray2(rowCount);
			this.rowErrorTexts = new global::SparseArray2(rowCount);
			this.columnFormulas2 = new global::SparseArray2(columnCount);
			if (this.AutoGenerateColumns || this.ColumnBindings == null)
			{
				this.ColumnBindings = new global::SparseArray2(columnCount);
			}
			else
			{
				this.ColumnBindings.Length = columnCount;
			}
			this.cellTags = new global::SparseMatrix(rowCount, columnCount);
			this.cellNotes = new global::SparseMatrix(rowCount, columnCount);
			this.cellErrorTexts = new global::SparseMatrix(rowCount, columnCount);
			this.RowIndexes.Clear();
			// Bound sheets get an identity row map. Example: rowCount 3 gives RowIndexes [0, 1,
			// 2]; unbound sheets get an empty map.
			if (this.DataSource != null)
			{
				for (int i = 0; i < rowCount; i++)
				{
					this.RowIndexes.Add(i);
				}
			}
			if (this.DataSource != null && this.AutoGenerateColumns)
			{
				this.columnCount2 = columnCount;
				DataTable dataTable = this.GetDataTable();
				if (dataTable != null)
				{
					this.columnCount2 = dataTable.Columns.Count;
				}
				else
				{
					IList listSource = this.GetListSource();
					if (listSource != null)
					{
						this.columnCount2 = Math.Max(this.ItemPropertyCount, 1);
					}
				}
				// Each model column j is bound to data column j.
				for (int j = 0; j < this.columnCount2; j++)
				{
					this.SetModelDataColumn(j, j);
				}
			}
			this.isBatchUpdating = false;
			// Batch updating is ended before the model is reattached to the calculation store.
			this.CalcSettingsStore.AttachModel(this);
		}

		/// <summary>
		/// Walks an expression tree looking for structured references to tableData. For each one
		/// found, it builds an external reference for the table's current range and marks it on the
		/// cell at (row, column). Unary, binary, multi-range and function nodes are recursed into.
		/// Every other node kind is ignored.
		/// </summary>
		private void CollectTableReferences(int row, int column, Expression expression, ITableRange tableData)
		{
			if (expression is UnaryOperatorExpression)
			{
				UnaryOperatorExpression unaryOperatorExpression = (UnaryOperatorExpression)expression;
				this.CollectTableReferences(row, column, unaryOperatorExpression.Arg, tableData);
				return;
			}
			if (expression is BinaryOperatorExpression)
			{
				BinaryOperatorExpression binaryOperatorExpression = (BinaryOperatorExpression)expression;
				this.CollectTableReferences(row, column, binaryOperatorExpression.Arg0, tableData);
				this.CollectTableReferences(row, column, binaryOperatorExpression.Arg1, tableData);
				return;
			}
			if (expression is MultiRangeExpression)
			{
				MultiRangeExpression multiRangeExpression = (MultiRangeExpression)expression;
				this.CollectTableReferences(row, column, multiRangeExpression.FirstReference, tableData);
				this.CollectTableReferences(row, column, multiRangeExpression.LastReference, tableData);
				return;
			}
			if (expression is FunctionExpression)
			{
				FunctionExpression functionExpression = (FunctionExpression)expression;
				FunctionInfo function = functionExpression.Function;
				for (int i = 0; i < functionExpression.ArgCount; i++)
				{
					// Arguments the function declares as ignoring values are not walked, so
					// references used only for their shape are not marked. Unknown functions (null
					// FunctionInfo) have all arguments walked.
					if (function == null || !function.IgnoresValues(i))
					{
						this.CollectTableReferences(row, column, functionExpression.GetArg(i), tableData);
					}
				}
				return;
			}
			TableReferenceExpression tableReferenceExpression = expression as TableReferenceExpression;
			if (tableReferenceExpression != null)
			{
				ITableRange tableRange = tableReferenceExpression.TableData as ITableRange;
				// Only references to this exact table object are collected; references to other
				// tables are left alone.
				if (tableRange != null && tableData == tableRange)
				{
					global::CellRangeOptions rangeOptions = this.CalcSettingsStore.GetTableState(tableRange);
					ExternalReferenceExpression externalReferenceExpression = TableUtils.CreateExternalReference(row, column, tableReferenceExpression.FirstColumnIndex, tableReferenceExpression.LastColumnIndex, tableReferenceExpression.Keyword, tableRange.DataSource, rangeOptions.Range, rangeOptions.IsHeader, rangeOptions.IgnoreValues);
					if (externalReferenceExpression != null)
					{
						this.MarkExpression(row, column, externalReferenceExpression, false);
					}
				}
			}
		}

		/// <summary>
		/// Visits every cell expression inside the rectangle from (row, column) spanning rowCount
		/// by columnCount and collects its references to tableData. It uses the sparse matrix's
		/// next-row/next-column lookups so empty cells are skipped.
		/// </summary>
		private void CollectFormulasInRange(int row, int column, int rowCount, int columnCount, ITableRange tableData)
		{
			int currentRow = this.CellExpressions.GetNextRowFrom(row);
			// Rows and columns are bounded by row + rowCount and column + columnCount, exclusive.
			// Example: row 2, rowCount 3 covers rows 2 to 4.
			while (currentRow != -1 && currentRow < row + rowCount)
			{
				int currentColumn = this.CellExpressions.GetNextColumn(currentRow, column);
				while (currentColumn != -1 && currentColumn < column + columnCount)
				{
					Expression expression = (Expression)this.CellExpressions[currentRow, currentColumn];
					this.CollectTableReferences(currentRow, currentColumn, expression, tableData);
					currentColumn = this.CellExpressions.GetNextColumnAtOrAfter(currentRow, currentColumn);
				}
				currentRow = this.CellExpressions.GetNextRow(currentRow);
			}
		}

		/// <summary>
		/// Registers a dependent with the table's calc tracker for the column span
		/// firstColumn..lastColumn, relative to the table's first column. isDataListener picks data
		/// versus header/total listening. The dependent is a link when one is given. Otherwise it
		/// is a cell (both indexes set), a row (column -1) or a column (row -1), with its calc
		/// state created if needed.
		/// </summary>
		private void AddTableListener(bool isDataListener, int row, int column, global::CalcLink link, ITableRange table, int firstColumn, int lastColumn, bool linkFlag)
		{
			// -1/-1 means the whole table. Example: table columns 3 through 7 become relative span
			// 0 to 4.
			if (firstColumn == -1 && lastColumn == -1)
			{
				firstColumn = 0;
				lastColumn = table.LastColumnIndex - table.FirstColumnIndex;
			}
			TableDataCalc tableCalc = this.CalcSettingsStore.GetTableCalc(table);
			// A link takes priority over row and column, which are then not used.
			if (link != null)
			{
				tableCalc.AddObjectListener(link, firstColumn, lastColumn, isDataListener, linkFlag);
				return;
			}
			// When row and column are both -1 and there is no link, nothing is registered.
			if (row >= 0 && column >= 0)
			{
				global::CellCalc cellCalc = this.GetCellState(row, column, true);
				tableCalc.AddCellListener(cellCalc, firstColumn, lastColumn, isDataListener, linkFlag);
				return;
			}
			if (row >= 0 && column == -1)
			{
				global::RowCalc rowCalc = this.GetRowState(row, true);
				tableCalc.AddRowListener(rowCalc, firstColumn, lastColumn, isDataListener, linkFlag);
				return;
			}
			if (row == -1 && column >= 0)
			{
				global::ColumnCalc columnCalc = this.GetColumnState(column, true);
				tableCalc.AddColumnListener(columnCalc, firstColumn, lastColumn, isDataListener, linkFlag);
			}
		}

		/// <summary>
		/// Asks the table's tracker to push its listeners into the dirty set, so their formulas
		/// recalculate. Does nothing if the table has no tracker.
		/// </summary>
		private void AddDirtyTableListeners(ITableRange table)
		{
			TableDataCalc tableCalc = this.CalcSettingsStore.GetTableCalc(table);
			if (tableCalc != null)
			{
				tableCalc.AddListenersToDirty();
			}
		}

		/// <summary>
		/// Asks the table's tracker to put its listeners on the adjust list. Does nothing if the
		/// table has no tracker.
		/// </summary>
		private void AddAdjustTableListeners(ITableRange table)
		{
			TableDataCalc tableCalc = this.CalcSettingsStore.GetTableCalc(table);
			if (tableCalc != null)
			{
				tableCalc.AddListenersToAdjust();
			}
		}

		/// <summary>
		/// Registers listeners for one structured reference according to its keyword. Data, All and
		/// ThisRow need data listeners; All, Headers and Totals need header listeners. So All
		/// registers both, and each is further gated by its add flag.
		/// </summary>
		private void AddStructuredReferenceListeners(TableReferenceExpression expression, int row, int column, global::CalcLink link, bool linkFlag, bool addDataListener, bool addHeaderListener)
		{
			StructuredTableReferenceKeywordType keyword = expression.Keyword;
			// Data-listener keywords: Data, All and ThisRow.
			if (keyword == StructuredTableReferenceKeywordType.Data || keyword == StructuredTableReferenceKeywordType.All || keyword == StructuredTableReferenceKeywordType.ThisRow)
			{
				if (addDataListener)
				{
					this.AddTableListener(true, row, column, link, (ITableRange)expression.TableData, expression.FirstColumnIndex, expression.LastColumnIndex, linkFlag);
				}
			}
			// Only All, Headers and Totals fall through to the header listener; any other keyword
			// returns here.
			switch (keyword)
			{
			case StructuredTableReferenceKeywordType.All:
			case StructuredTableReferenceKeywordType.Headers:
				break;
			default:
				if (keyword != StructuredTableReferenceKeywordType.Totals)
				{
					return;
				}
				break;
			}
			if (addHeaderListener)
			{
				this.AddTableListener(false, row, column, link, (ITableRange)expression.TableData, expression.FirstColumnIndex, expression.LastColumnIndex, linkFlag);
			}
		}

		/// <summary>
		/// Mirror of AddStructuredReferenceListeners with the same keyword grouping. Removals
		/// should use the same keyword and flags as the matching add, so that nothing stays
		/// registered.
		/// </summary>
		private void RemoveStructuredReferenceListeners(TableReferenceExpression expression, int row, int column, global::CalcLink link, bool removeDataListener, bool removeHeaderListener)
		{
			StructuredTableReferenceKeywordType keyword = expression.Keyword;
			if (keyword == StructuredTableReferenceKeywordType.Data || keyword == StructuredTableReferenceKeywordType.All || keyword == StructuredTableReferenceKeywordType.ThisRow)
			{
				if (removeDataListener)
				{
					this.RemoveTableListener(true, row, column, link, (ITableRange)expression.TableData, expression.FirstColumnIndex, expression.LastColumnIndex);
				}
			}
			switch (keyword)
			{
			case StructuredTableReferenceKeywordType.All:
			case StructuredTableReferenceKeywordType.Headers:
				break;
			default:
				if (keyword != StructuredTableReferenceKeywordType.Totals)
				{
					return;
				}
				break;
			}
			if (removeHeaderListener)
			{
				this.RemoveTableListener(false, row, column, link, (ITableRange)expression.TableData, expression.FirstColumnIndex, expression.LastColumnIndex);
			}
		}

		/// <summary>
		/// Mirror of AddTableListener. It looks up existing cell, row or column state without
		/// creating any, and uses the same whole-table rule for -1/-1.
		/// </summary>
		private void RemoveTableListener(bool isDataListener, int row, int column, global::CalcLink link, ITableRange table, int firstColumn, int lastColumn)
		{
			if (firstColumn == -1 && lastColumn == -1)
			{
				firstColumn = 0;
				lastColumn = table.LastColumnIndex - table.FirstColumnIndex;
			}
			TableDataCalc tableCalc = this.CalcSettingsStore.GetTableCalc(table);
			if (link != null)
			{
				tableCalc.RemoveObjectListener(link, firstColumn, lastColumn, isDataListener);
				return;
			}
			if (row >= 0 && column >= 0)
			{
				// false means no new state is created just to be removed.
				global::CellCalc cellCalc = this.GetCellState(row, column, false);
				tableCalc.RemoveCellListener(cellCalc, firstColumn, lastColumn, isDataListener);
				return;
			}
			if (row >= 0 && column == -1)
			{
				global::RowCalc rowCalc = this.GetRowState(row, false);
				tableCalc.RemoveRowListener(rowCalc, firstColumn, lastColumn, isDataListener);
				return;
			}
			if (row == -1 && column >= 0)
			{
				global::ColumnCalc columnCalc = this.GetColumnState(column, false);
				tableCalc.RemoveColumnListener(columnCalc, firstColumn, lastColumn, isDataListener);
			}
		}

		/// <summary>
		/// Registers a dependent to be told when a referenced table row does not exist. The same
		/// link-first, then cell/row/column dispatch as AddTableListener is used, with no column
		/// span.
		/// </summary>
		private void AddNonExistentRowListener(int row, int column, global::CalcLink link, ITableRange table, object state)
		{
			TableDataCalc tableCalc = this.CalcSettingsStore.GetTableCalc(table);
			if (link != null)
			{
				tableCalc.AddNonExistTableRowListener(link);
				return;
			}
			if (row >= 0 && column >= 0)
			{
				// A passed-in state object of the right kind is used directly. Otherwise the state
				// is fetched or created for (row, column).
				global::CellCalc cellCalc = (state is global::CellCalc) ? ((global::CellCalc)state) : this.GetCellState(row, column, true);
				tableCalc.AddNonExistTableRowListener(cellCalc);
				return;
			}
			if (row >= 0 && column == -1)
			{
				global::RowCalc rowCalc = (state is global::RowCalc) ? ((global::RowCalc)state) : this.GetRowState(row, true);
				tableCalc.AddNonExistTableRowListener(rowCalc);
				return;
			}
			if (row == -1 && column >= 0)
			{
				global::ColumnCalc columnCalc = (state is global::ColumnCalc) ? ((global::ColumnCalc)state) : this.GetColumnState(column, true);
				tableCalc.AddNonExistTableRowListener(columnCalc);
			}
		}

		/// <summary>
		/// Mirror of AddNonExistentRowListener. It resolves the dependent the same way, including
		/// reuse of a matching state object.
		/// </summary>
		private void RemoveNonExistentRowListener(int row, int column, global::CalcLink link, ITableRange table, object state)
		{
			TableDataCalc tableCalc = this.CalcSettingsStore.GetTableCalc(table);
			if (link != null)
			{
				tableCalc.RemoveNonExistTableRowListener(link);
				return;
			}
			if (row >= 0 && column >= 0)
			{
				global::CellCalc cellCalc = (state is global::CellCalc) ? ((global::CellCalc)state) : this.GetCellState(row, column, true);
				tableCalc.RemoveNonExistTableRowListener(cellCalc);
				return;
			}
			if (row >= 0 && column == -1)
			{
				global::RowCalc rowCalc = (state is global::RowCalc) ? ((global::RowCalc)state) : this.GetRowState(row, true);
				tableCalc.RemoveNonExistTableRowListener(rowCalc);
				return;
			}
			if (row == -1 && column >= 0)
			{
				global::ColumnCalc columnCalc = (state is global::ColumnCalc) ? ((global::ColumnCalc)state) : this.GetColumnState(column, true);
				tableCalc.RemoveNonExistTableRowListener(columnCalc);
			}
		}

		/// <summary>
		/// All change notification overrides share one gate. With auto-calc disabled, the change is
		/// dropped. While data is changing it is queued with AddSuspendedChange, and while rows are
		/// changing it goes to the suppressed fire list. Only otherwise is it raised. The
		/// data-changing check comes first, so it wins when both are set.
		/// </summary>
		protected override void FireChanged(int row, int column, int rowCount, int columnCount, SheetDataModelEventType type)
		{
			if (this.autoCalcEnabled)
			{
				if (this.IsDataChanging)
				{
					this.AddSuspendedChange(row, column, rowCount, columnCount, type);
					return;
				}
				if (this.IsRowsChanging)
				{
					this.AddToSuppendFireList(row, column, rowCount, columnCount, type);
					return;
				}
				base.FireChanged(row, column, rowCount, columnCount, type);
			}
		}

		/// <summary>
		/// Raises a ModelUpdated change with -1 for every coordinate and count, meaning the whole
		/// model.
		/// </summary>
		internal void FireModelUpdated()
		{
			this.FireChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);
		}

		protected override void FireChanged(int row, int column, int rowCount, int columnCount)
		{
			if (this.autoCalcEnabled)
			{
				if (this.IsDataChanging)
				{
					// The four-argument form is reported as CellsUpdated when it is queued.
					this.AddSuspendedChange(row, column, rowCount, columnCount, SheetDataModelEventType.CellsUpdated);
					return;
				}
				if (this.IsRowsChanging)
				{
					this.AddToSuppendFireList(row, column, rowCount, columnCount, SheetDataModelEventType.CellsUpdated);
					return;
				}
				base.FireChanged(row, column, rowCount, columnCount);
			}
		}

		protected override void FireChanged(int row, int column)
		{
			if (this.autoCalcEnabled)
			{
				if (this.IsDataChanging)
				{
					// A single cell is recorded as a 1 by 1 range when queued.
					this.AddSuspendedChange(row, column, 1, 1, SheetDataModelEventType.CellsUpdated);
					return;
				}
				if (this.IsRowsChanging)
				{
					this.AddToSuppendFireList(row, column, 1, 1, SheetDataModelEventType.CellsUpdated);
					return;
				}
				base.FireChanged(row, column);
			}
		}

		protected override void OnChanged(SheetDataModelEventArgs e)
		{
			if (this.autoCalcEnabled)
			{
				if (this.IsDataChanging)
				{
					this.AddSuspendedChange(e.Row, e.Column, e.RowCount, e.ColumnCount, e.Type);
					return;
				}
				if (this.IsRowsChanging)
				{
					this.AddToSuppendFireList(e.Row, e.Column, e.RowCount, e.ColumnCount, e.Type);
					return;
				}
				base.OnChanged(e);
			}
		}

		private void ResizeModel(int rowCount, int columnCount)
		{
			this.rowCount2 = rowCount;
			// Unlike ResetDimensions, a bound list source also locks the column count here, not
			// only a data view.
			if (!this.AutoGenerateColumns && (this.GetDataView() != null || this.GetListSource() != null))
			{
				columnCount = this.columnCount2;
			}
			else
			{
				this.columnCount2 = columnCount;
			}
			// Each store is created on first use and resized afterwards, so values inside the new
			// bounds survive.
			if (this.cellValues == null)
			{
				this.cellValues = new global::SparseMatrix(rowCount, columnCount);
			}
			else
			{
				this.cellValues.RowCount = rowCount;
				this.cellValues.ColumnCount = columnCount;
			}
			if (this.CellExpressions == null)
			{
				this.CellExpressions = new global::SparseMatrix(rowCount, columnCount);
			}
			else
			{
				this.CellExpressions.RowCount = rowCount;
				this.CellExpressions.ColumnCount = columnCount;
			}
			if (this.rowFormulas2 == null)
			{
				this.rowFormulas2 = new global::SparseArray2(rowCount);
			}
			else
			{
				this.rowFormulas2.Length = rowCount;
			}
			if (this.rowErrorTexts == null)
			{
				this.rowErrorTexts = new global::SparseArray2(rowCount);
			}
			else
			{
				this.rowErrorTexts.Length = rowCount;
			}
			if (this.columnFormulas2 == null)
			{
				this.columnFormulas2 = new global::SparseArray2(columnCount);
			}
			else
			{
				this.columnFormulas2.Length = columnCount;
			}
			if (this.AutoGenerateColumns || this.ColumnBindings == null)
			{
				this.ColumnBindings = new global::SparseArray2(columnCount);
			}
			else
			{
				this.ColumnBindings.Length = columnCount;
			}
			if (this.cellTags == null)
			{
				this.cellTags = new global::SparseMatrix(rowCount, columnCount);
			}
			else
			{
				this.cellTags.RowCount = rowCount;
				this.cellTags.ColumnCount = columnCount;
			}
			if (this.cellNotes == null)
			{
				this.cellNotes = new global::SparseMatrix(rowCount, columnCount);
			}
			else
			{
				this.cellNotes.RowCount = rowCount;
				this.cellNotes.ColumnCount = columnCount;
			}
			if (this.cellErrorTexts == null)
			{
				this.cellErrorTexts = new global::SparseMatrix(rowCount, columnCount);
			}
			else
			{
				this.cellErrorTexts.RowCount = rowCount;
				this.cellErrorTexts.ColumnCount = columnCount;
			}
			this.RowIndexes.Clear();
			if (this.DataSource != null)
			{
				for (int i = 0; i < rowCount; i++)
				{
					this.RowIndexes.Add(i);
				}
			}
			if (this.DataSource != null && this.AutoGenerateColumns)
			{
				this.isAutoCreatingColumns = true;
				this.ApplyAutoGeneratedColumns();
				this.isAutoCreatingColumns = false;
				this.unboundNewRowIndex = -1;
				bool isModelUpdating = this.IsModelUpdating;
				this.IsModelUpdating = true;
				if (this.DataSource != null)
				{
					this.FireChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);
				}
				this.IsModelUpdating = isModelUpdating;
				this.columnCount2 = columnCount;
				DataTable dataTable = this.GetDataTable();
				if (dataTable != null)
				{
					this.columnCount2 = dataTable.Columns.Count;
				}
				else
				{
					IList listSource = this.GetListSource();
					if (listSource != null)
					{
						this.columnCount2 = Math.Max(this.ItemPropertyCount, 1);
					}
				}
				for (int j = 0; j < this.columnCount2; j++)
				{
					// Column info for model column j is set from data column j.
					this.SetColumnInfo(j, j);
				}
			}
			else if (this.ColumnBindings.PopulatedEnd > 0)
			{
				// Without auto-generation, existing explicit bindings are re-resolved against the
				// resized source.
				this.RebindColumnIndexes();
			}
			// The recalculation comes last, after storage, row indexes and bindings all match the
			// new size.
			if (this.CalcSettingsStore.AutoCalculate)
			{
				this.RecalculateAll();
			}
		}

		public int GetColumnIndex(string columnName)
		{
			return this.GetColumnIndexInternal(columnName);
		}

		/// <summary>
		/// Finds a column's index by name. A bound DataTable uses its column collection, which
		/// gives -1 for an unknown name. Otherwise the item type's property descriptors are
		/// searched, ignoring case. With neither match, or no table and no item type, the result is
		/// -1.
		/// </summary>
		internal virtual int GetColumnIndexInternal(string name)
		{
			DataTable dataTable = this.GetDataTable();
			if (dataTable != null)
			{
				return dataTable.Columns.IndexOf(name);
			}
			Type itemType = this.ItemType;
			if (itemType != null)
			{
				PropertyDescriptorCollection propertyDescriptorCollection = this.GetItemProperties2(itemType, false);
				// The true argument makes the property lookup ignore case. Example: "price" finds
				// a property named "Price".
				PropertyDescriptor propertyDescriptor = propertyDescriptorCollection.Find(name, true);
				if (propertyDescriptor != null)
				{
					return propertyDescriptorCollection.IndexOf(propertyDescriptor);
				}
			}
			return -1;
		}

		/// <summary>
		/// Binds to a DataTable and, for a non-null table, sizes the model to its row and column
		/// counts. A null table leaves the model unsized.
		/// </summary>
		public DefaultSheetDataModel(DataTable dataSource)
		{
			this.DataSource2 = dataSource;
			if (dataSource != null)
			{
				this.ResetDimensions(dataSource.Rows.Count, dataSource.Columns.Count);
			}
		}

		public DefaultSheetDataModel(DataSet dataSource) : this(dataSource, null)
		{
		}

		/// <summary>
		/// The table is found through GetDataTable from the DataSet and member. If none is found,
		/// the model is left unsized.
		/// </summary>
		public DefaultSheetDataModel(DataSet dataSource, string dataMember)
		{
			this.DataSource2 = dataSource;
			this.DataMember2 = dataMember;
			DataTable dataTable = this.GetDataTable();
			if (dataTable != null)
			{
				this.ResetDimensions(dataTable.Rows.Count, dataTable.Columns.Count);
			}
		}

		/// <summary>
		/// Binds to a list source of items of itemType. The model is sized to the list's count by
		/// the item property count, with at least one column. itemTypeIsSimple is set before
		/// GetListSource runs.
		/// </summary>
		public DefaultSheetDataModel(IListSource dataSource, Type itemType)
		{
			this.DataSource2 = dataSource;
			this.itemType = itemType;
			this.itemTypeIsSimple = this.IsNullableType(itemType);
			IList listSource = this.GetListSource();
			if (listSource != null)
			{
				this.ResetDimensions(listSource.Count, Math.Max(this.ItemPropertyCount, 1));
			}
		}

		/// <summary>
		/// Same as the IListSource form, for a plain IList.
		/// </summary>
		public DefaultSheetDataModel(IList dataSource, Type itemType)
		{
			this.DataSource2 = dataSource;
			this.itemType = itemType;
			this.itemTypeIsSimple = this.IsNullableType(itemType);
			IList listSource = this.GetListSource();
			if (listSource != null)
			{
				this.ResetDimensions(listSource.Count, Math.Max(this.ItemPropertyCount, 1));
			}
		}
	}
}
