/*
 * Writes a sheet data model into an already opened XML element. It writes the sheet size and
 * calculation settings, the optional data source, data member and parent relation, and the custom
 * functions. It then writes workbook-scope and sheet-scope named expressions, column and row
 * formulas, row error texts and every populated cell. Before any formula is unparsed, the
 * reference notation is switched to R1C1 and a static parser flag is turned on. The notation is
 * restored before the last element is written, and the flag is restored to the caller's value in
 * the finally block. Reading goes the other way through DeserializeInternal, and CopyHandlersFrom
 * moves handler fields from another model.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Runtime.Serialization;

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;
using FarPoint.CalcEngine;

namespace FarPoint.Win.Spread.Model
{
	/// <summary>
	/// This model is used by a SheetView and contains information on the data the sheet contains.
	/// It consists of cell, column, and row information. The properties of the SheetDataModel class 
	/// hold information about the data stored in the model.
	/// </summary>
	public partial class DefaultSheetDataModel :
		BaseSheetDataModel,
		IArraySupport,
		IChildModelSupport,
		IRangeSupport,
		IExpressionSupport,
		IExpressionSupport2,
		ICalculationSupport,
		IIterationSupport,
		ICustomFunctionSupport,
		ICustomFunctionSupport2,
		ICustomNameSupport3,
		ICustomNameSupport,
		ICustomNameSupport2,
		ISerializable,
		ICanSerializeXml,
		ISerializeSupport,
		ISerializeData,
		IUnboundRowSupport,
		ISuspendFormulaParsing,
		IEditableObjectSupport,
		IDataSourceSupport,
		INameSupport,
		INameSupport2,
		IItemTypeSupport,
		IOptimizedEnumerationSupport3,
		IOptimizedEnumerationSupport2,
		IOptimizedEnumerationSupport,
		IUnboundRowAddNewRowSupport,
		IClearDataSupport,
		IClearFormulasSupport,
		global::IImportState,
		IOptimizedEnumerationSupport5,
		IEnhancedCustomNameSupport2,
		IEnhancedCustomNameSupport,
		IOptimizedEnumerationSupport6,
		IOptimizedEnumerationSupport7,
		IErrorTextSupport,
		IObjectExpressionSupport,
		global::ICellValueQuery,
		ITableModelSupport,
		ISupportFindFormulaDependent,
		global::IFormulaParser,
		IDataSourceSupport1,
		IReceiveRowsVisibleStateChangedNotificationSupport,
		global::IChangeRangeInfo
	{
		#region ISerializable Members

		/// <summary>
		/// Passes the node reader straight to DeserializeInternal and returns its result unchanged.
		/// </summary>
		public bool Deserialize(System.Xml.XmlNodeReader r)
		{			
			return DeserializeInternal(r);
		}

		#endregion ISerializable Members

		#region Serialize
			
		/// <summary>
		/// The caller must have opened the enclosing element, because the rows and columns
		/// attributes are written first. XmlWriter accepts attributes only before any child element
		/// is written. The serializeRelations parameter governs only the DataSource, and the method
		/// returns true whenever it finishes without throwing.
		/// </summary>
		internal virtual bool SerializeInternal(System.Xml.XmlTextWriter r, bool serializeRelations)
		{
			// Keeps the caller's value of the static flag so the finally block can put it back
			// even when writing throws partway through.
			bool modelFormulaItemsSerialization = Parser.LocalSupport.ignoreLocalSupport;
			Parser.LocalSupport.ignoreLocalSupport=true;
			try
			{
				bool bCustomFunction = false;
				bool bNamedExpression=false;
				bool bModelNamedExpression=false;
				int nRow = RowCount;
				int nCol = ColumnCount;
				int iRow;
				int iCol;
				int nextFormulaCol, nextInfoCol, searchIndex, i;
				int valueRow, expressionRow, noteRow, tagRow, errorTextRow;
				int valueCol, expressionCol, noteCol, tagCol, errorTextCol;
				object value;

				// Save the state of the ReferenceStyle, because we will set to R1C1 when serialized
				ReferenceStyle rs = this.CalcSettingsStore.ReferenceNotation;
				// One parser instance unparses every column, row and cell formula below. The saved
				// notation rs, not the temporary R1C1, is what later goes into the ReferenceStyle
				// element.
				Parser parser = new Parser();
				// Set the reference style to R1C1 to avoid the calculation of row and column when unparsing.
				this.CalcSettingsStore.ReferenceNotation = ReferenceStyle.R1C1;
				// These two attributes must stay ahead of the first WriteElementString call, or
				// the writer can no longer attach attributes to this element.
				r.WriteAttributeString("rows", nRow.ToString(CultureInfo.InvariantCulture));
				r.WriteAttributeString("columns", nCol.ToString(CultureInfo.InvariantCulture));
				r.WriteElementString("AutoCalculation", this.CalcSettingsStore.AutoCalculate.ToString(CultureInfo.InvariantCulture));
				r.WriteElementString("AutoGenerateColumns", this.autoGenerateColumns.ToString(CultureInfo.InvariantCulture));

				// Serialize the DataSource.
				if (serializeRelations && DataSource != null)
				{
					// Written only when the caller asks for relations; the DataMember below is
					// written whenever it is non-empty, regardless of that parameter.
					FarPoint.Win.Serializer.SerializeObject(DataSource, "DataSource", r);
				}
				// Serialize the DataMember.
				if (DataMember != null && DataMember.Length > 0)
				{
					Serializer.SerializeString(DataMember, "DataMember", r);
				}
				// Serialize the parent model and row index if exist
				if(needSerializeRelations && this.parentModel != null && this.ParentRowIndex >= 0 && this.ParentRelationName != string.Empty )
				{
					// This block is guarded by the needSerializeRelations field, not the
					// serializeRelations parameter, and it also needs a non-negative
					// ParentRowIndex and a non-empty ParentRelationName.
					Serializer.SerializeObject(this.parentModel, "ParentModel", r);
					r.WriteElementString("ParentRowIndex",  this.ParentRowIndex.ToString(CultureInfo.InvariantCulture));
					r.WriteElementString("ParentRelationName", this.ParentRelationName);
				}
				// Serialize the ItemType.
				if (ItemType != null)
				{
					// The type is stored as the assembly full name, a colon, then the type full
					// name, so both parts are available when the element is read back.
					r.WriteElementString("ItemType", ItemType.Assembly.FullName + ":" + ItemType.FullName);
				}
				// Serialize the reference style.
				FarPoint.Win.Serializer.SerializeEnum(rs, "ReferenceStyle", r);
				// Serialize Iteration 
				r.WriteElementString("Iteration", Iteration.ToString(CultureInfo.InvariantCulture));
				// Serialize MaximumIterations
				r.WriteElementString("MaximumIterations", MaximumIterations.ToString(CultureInfo.InvariantCulture));
				// Serialize MaximumChange
				r.WriteElementString("MaximumChange", MaximumChange.ToString(CultureInfo.InvariantCulture));
				// Serialize the next unbound row index.
				r.WriteElementString("UnBoundNewRowIndex", this.unboundNewRowIndex.ToString(CultureInfo.InvariantCulture));
				// Serialize the runtime Name (this is not the .NET control name).
				if (Name != null)
				{
					// A null or empty Name produces no SheetName element at all.
					if (Name.Length > 0)
					{
						Serializer.SerializeString(Name, "SheetName", r);
					}
				}
				// Serialize the row indexes.
				if (this.RowIndexes.Count > 0)
				{
					// Skipped when no row indexes exist, so an empty RowIndexes element is never
					// written.
					Serializer.SerializeObject(this.RowIndexes, "RowIndexes", r);					
				}
				// Serializes any custom functions.
				if (this.CalcSettingsStore.functions.Count > 0)
				{
					foreach (FunctionInfo lFunction in this.CalcSettingsStore.functions.Values)
					{
						if (Serializer.CanSerializeObject(lFunction))
						{
							if (bCustomFunction == false)
							{
								r.WriteStartElement("CustomFunctions");
								bCustomFunction = true;
							}
							Serializer.SerializeObject(lFunction, "CustomFunction", r);
						}
					}
					if (bCustomFunction == true) r.WriteEndElement();
				}
				// Serializes any named expressions.
				Hashtable bookNamedExpressionTable = new Hashtable(this.CalcSettingsStore.cells);
				// The named-expression table starts as a copy of the calc store's cells table and
				// then has each value replaced by the unparsed text from GetCustomName(key, 0, 0).
				// Enumerating the store's keys while writing only into the copy avoids changing
				// the collection being iterated.
				Hashtable commentTable = new Hashtable();			
				foreach(String key in this.CalcSettingsStore.cells.Keys)
				{
					bookNamedExpressionTable[key] = GetCustomName(key, 0, 0);
					commentTable[key] = GetCustomNameComment(key);
				}			
				// Get custom name from unknown Custom Names.
				if (CustomNames != null && CustomNames.Length != 0)
				{
					// Each entry in CustomNames always gets its comment recorded. Its text is
					// replaced only when the name is absent from the table, resolves to null, or
					// resolves to a #REF! error. For example, a name whose current expression is a
					// #REF! ErrorExpression is written with the text held at the same index in
					// customNameValues.
					for (int a=0; a<CustomNames.Length; a++)
					{
						commentTable[CustomNames[a]] = GetCustomNameComment(CustomNames[a]); 
						bool appendUnknowanExpression = false;
						// This function ensures that the name exists with the same value as before
						// If it doesn't exist or it should be an #REF! error it will append it with the serialized
						// expression.
						if (bookNamedExpressionTable.Contains(CustomNames[a]))
						{							
							if(GetCustomName(CustomNames[a]) is ErrorExpression)
							{
								if(((ErrorExpression)GetCustomName(CustomNames[a])).ErrorValue == CalcError.Reference)
								{
									appendUnknowanExpression = true;
								}
							}
							else if(GetCustomName(CustomNames[a]) == null)
							{
								appendUnknowanExpression = true;
							}
						}
						else
						{
							appendUnknowanExpression = true;
						}

						if(appendUnknowanExpression)
						{
							// The fallback looks in customNameValues first, then casts
							// customNameObjects at the same index to string. If neither has a
							// non-null entry at index a, the table keeps its current value, and a
							// null or empty value is dropped by the check in the write loop.
							if (customNameValues != null && customNameValues.Length > a && customNameValues[a] != null) 
								bookNamedExpressionTable[CustomNames[a]] = customNameValues[a];
							else if (customNameObjects != null && customNameObjects.Length > a && customNameObjects[a] != null) 
								bookNamedExpressionTable[CustomNames[a]] = (String)customNameObjects[a];
						}
					} 
				}			
				// The keys are copied into an array before writing. Hashtable enumeration order is
				// not defined, so the NamedExpression elements may come out in any order.
				string[] namesArray = new String[bookNamedExpressionTable.Count];
				bookNamedExpressionTable.Keys.CopyTo(namesArray,0);

				for (i = 0; i < namesArray.Length; i ++)
				{
					string unparsedValue = (string) bookNamedExpressionTable[namesArray[i]];
					// Entries with an empty name or an empty or missing text are skipped, and the
					// NamedExpressions wrapper opens only on the first entry actually written.
					if (namesArray[i] != null && namesArray[i].Length > 0 && unparsedValue != null && unparsedValue.Length > 0)
					{
						if (!bNamedExpression)
						{
							r.WriteStartElement("NamedExpressions");
							bNamedExpression = true;
						}
						r.WriteStartElement("NamedExpression");
						Serializer.SerializeString(namesArray[i], "Name", r);
						Serializer.SerializeString(unparsedValue, "Value", r);
						Serializer.SerializeString((string)commentTable[namesArray[i]], "comments", r);
						r.WriteEndElement();
					}
				}
				if (bNamedExpression == true) r.WriteEndElement();

				// Serializes any sheet name expressions.
				Hashtable sheetNamedExpressionTable = new Hashtable(this.modelScopeNames);
				// Sheet-scope names go through the same steps as the workbook names above. They
				// use modelScopeNames, ModelNameList, ModelScopeValues and ModelScopeObjects, and
				// the element names ModelNamedExpressions, ModelName, ModelValue and ModelComment.
				Hashtable sheetCommentTable = new Hashtable();			
				foreach(String key in this.modelScopeNames.Keys)
				{
					sheetNamedExpressionTable[key] = GetModelScopeCustomName(key, 0, 0);
					sheetCommentTable[key] = GetModelScopeCustomNameComment(key);
				}			
				// Get custom name from unknown Custom Names.
				if (ModelNameList != null && ModelNameList.Length != 0)
				{
					for (int a=0; a< ModelNameList.Length; a++)
					{
						sheetCommentTable[ModelNameList[a]] = GetModelScopeCustomNameComment(ModelNameList[a]); 
						// This function ensures that the name exists with the same value as before
						// If it doesn't exist or it should be an #REF! error it will append it with the serialized
						// expression.
						bool appendUnknowanExpression = false;
						if (sheetNamedExpressionTable.Contains(ModelNameList[a]))
						{							
							if(GetModelScopeCustomName(ModelNameList[a]) is ErrorExpression)
							{
								if(((ErrorExpression)GetModelScopeCustomName(ModelNameList[a])).ErrorValue == CalcError.Reference)
								{
									appendUnknowanExpression = true;
								}
							}
							else if(GetModelScopeCustomName(ModelNameList[a]) == null)
							{
								appendUnknowanExpression = true;
							}
						}
						else
						{
							appendUnknowanExpression = true;
						}

						if(appendUnknowanExpression)
						{
							// Same fallback order as the workbook names: ModelScopeValues first,
							// then ModelScopeObjects cast to string, both taken at index a.
							if (ModelScopeValues != null && ModelScopeValues.Length > a && ModelScopeValues[a] != null) 
								sheetNamedExpressionTable[ModelNameList[a]] = ModelScopeValues[a];
							else if (ModelScopeObjects != null && ModelScopeObjects.Length > a && ModelScopeObjects[a] != null) 
								sheetNamedExpressionTable[ModelNameList[a]] = (String)ModelScopeObjects[a];
						}
					} 
				}			
				string[] modelNamesArray = new String[sheetNamedExpressionTable.Count];
				sheetNamedExpressionTable.Keys.CopyTo(modelNamesArray,0);

				// As with the workbook names, the wrapper element opens lazily and is closed only
				// if at least one entry was written.
				for (i = 0; i < modelNamesArray.Length; i ++)
				{
					string unparsedValue = (string) sheetNamedExpressionTable[modelNamesArray[i]];
					if (modelNamesArray[i] != null && modelNamesArray[i].Length > 0 && unparsedValue != null && unparsedValue.Length > 0)
					{
						if (!bModelNamedExpression)
						{
							r.WriteStartElement("ModelNamedExpressions");
							bModelNamedExpression = true;
						}
						r.WriteStartElement("ModelNamedExpression");
						Serializer.SerializeString(modelNamesArray[i], "ModelName", r);
						Serializer.SerializeString(unparsedValue, "ModelValue", r);
						Serializer.SerializeString((string)sheetCommentTable[modelNamesArray[i]], "ModelComment", r);
						r.WriteEndElement();
					}
				}
				if (bModelNamedExpression == true) r.WriteEndElement();

				// Serializes the Columns.
				if (this.columnFormulas2.PopulatedEnd > 0 || this.ColumnBindings.PopulatedEnd > 0)
				{
					// This loop walks two sparse stores together. On each pass both stores report
					// their next populated column from iCol, and the smaller index becomes the
					// Column written. For example, with formulas at 2 and 5 and bindings at 3, the
					// columns visited are 2, 3 and 5. The loop ends when both stores return -1.
					r.WriteStartElement("Columns");
					iCol = -1;
					do
					{
						// searchIndex is reset from iCol before each call, because
						// NextNonNullIndex takes it by reference and both stores must search from
						// the same point.
						searchIndex = iCol;
						nextFormulaCol = this.columnFormulas2.NextNonNullIndex(ref searchIndex);
						searchIndex = iCol;
						nextInfoCol = this.ColumnBindings.NextNonNullIndex(ref searchIndex);
						if (nextFormulaCol != -1 && nextInfoCol != -1)
							iCol = Math.Min(nextFormulaCol, nextInfoCol);
						else if (nextFormulaCol != -1)
							iCol = nextFormulaCol;
						else
							iCol = nextInfoCol;

						if (iCol != -1)
						{

							r.WriteStartElement("Column");
							r.WriteAttributeString("index", iCol.ToString(CultureInfo.InvariantCulture));
							// A column formula is unparsed against row 0 and column iCol. If it is
							// a #REF! ErrorExpression and ColumnFormulas2 holds an entry for that
							// column, the stored text replaces the unparsed one. That text comes
							// from FormulaEntry.formula when the entry is a FormulaEntry, and from
							// a plain string cast otherwise.
							value = this.columnFormulas2[iCol];
							if (value is Expression)
							{
								string columnExpressionString = parser.Unparse((Expression)value, 0, iCol, true);

								if(value is ErrorExpression 
									&& ((ErrorExpression)value).ErrorValue == CalcError.Reference
									&& this.ColumnFormulas2 != null
									&& !this.ColumnFormulas2.IsEmpty
									&& ColumnFormulas2[iCol] != null)
								{
									if (ColumnFormulas2[iCol] is FormulaEntry)
									{
										columnExpressionString =((FormulaEntry)ColumnFormulas2[iCol]).formula;
									}
									else
									{
										columnExpressionString = (string)ColumnFormulas2[iCol];
									}
								}
								Serializer.SerializeString(columnExpressionString, "Formula", r);
							}
							value = this.ColumnBindings[iCol];
							// A ColumnInfo element is written only for columns that have a
							// binding. It holds the name if non-empty and the value type in the
							// same assembly-colon-type form used for ItemType. A column that has
							// only a formula gets no ColumnInfo.
							if (value is global::ColumnInfo)
							{
								global::ColumnInfo columnInfo = (global::ColumnInfo)value;
								r.WriteStartElement("ColumnInfo");
								if (columnInfo.Name != null && columnInfo.Name.Length > 0)
								{
									Serializer.SerializeString(columnInfo.Name, "ColumnName", r);
								}
								if (columnInfo.ValueType != null)
								{
									r.WriteElementString("DataType", columnInfo.ValueType.Assembly.FullName + ":" + columnInfo.ValueType.FullName);
								}
								r.WriteEndElement();
							}
							r.WriteEndElement();
						}
					}
					while (iCol != -1);
					r.WriteEndElement();
				}

				// Serializes the Rows.
				if (this.rowFormulas2.PopulatedEnd > 0)
				{
					r.WriteStartElement("Rows");
					iRow = -1;

					// GetNext advances iRow by reference and returns the value found there, and
					// the loop stops once iRow comes back as -1. Only Expression values produce a
					// Row element.
					value = this.rowFormulas2.GetNext(ref iRow);
					while (iRow != -1)
					{
						if (value is Expression)
						{
							r.WriteStartElement("Row");
							r.WriteAttributeString("index", iRow.ToString(CultureInfo.InvariantCulture));
							// Row formulas are unparsed against row iRow and column 0, the mirror
							// of the column case above.
							string rowExpressionString = parser.Unparse((Expression)value, iRow, 0, true);

							// The same #REF! fallback as for columns applies here, with the stored
							// text taken from RowFormulas2 for that row.
							if (value is ErrorExpression
								&& ((ErrorExpression)value).ErrorValue == CalcError.Reference
								&& RowFormulas2 != null
								&& !this.RowFormulas2.IsEmpty
								&& RowFormulas2[iRow] != null)
							{
								if (RowFormulas2[iRow] is FormulaEntry)
								{
									rowExpressionString = ((FormulaEntry)RowFormulas2[iRow]).formula;
								}
								else
								{
									rowExpressionString = (string)RowFormulas2[iRow];
								}
							}

							Serializer.SerializeString(rowExpressionString, "Formula", r);
							r.WriteEndElement();
						}
						value = this.rowFormulas2.GetNext(ref iRow);
					}
					r.WriteEndElement();
				}
				
				// Each non-null row error text is cast to string and written as the Index and
				// RowErrorText attributes of an empty ErrorRow element. Note the capital I, unlike
				// the lowercase index attribute used on Column and Row.
				if (this.rowErrorTexts != null && this.rowErrorTexts.PopulatedEnd > 0)
				{
					r.WriteStartElement("ErrorRows");
					iRow = -1;
					value = this.rowErrorTexts.GetNext(ref iRow);
					while (iRow != -1)
					{
						if (value != null)
						{
							r.WriteStartElement("ErrorRow");
							r.WriteAttributeString("Index", iRow.ToString(CultureInfo.InvariantCulture));
							string text = (string)value;
							r.WriteAttributeString("RowErrorText", text);
							r.WriteEndElement();
						}
						value = this.rowErrorTexts.GetNext(ref iRow);
					}
					r.WriteEndElement();

				}
				// Serializes a row on each pass
				if (this.cellValues.DataRows > 0 || this.CellExpressions.DataRows > 0 || this.cellNotes.DataRows > 0 || this.cellTags.DataRows > 0 || this.cellErrorTexts.DataRows > 0)
				{
					// Five sparse cell stores are merged row by row. Each store reports its next
					// populated row after iRow, the first non-negative report seeds iRow, and the
					// comparisons that follow lower it to the smallest. For example, if values
					// report row 4, notes report row 2 and the rest report -1, iRow is seeded with
					// 4 and then lowered to 2. When every store reports -1, the loop breaks.
					r.WriteStartElement("Cells");
					iRow = -1;
					do
					{
						valueRow = this.cellValues.GetNextRow(iRow);
						expressionRow = this.CellExpressions.GetNextRow(iRow);
						noteRow = this.cellNotes.GetNextRow(iRow);
						tagRow = this.cellTags.GetNextRow(iRow);
						errorTextRow = this.cellErrorTexts.GetNextRow(iRow);
						if (valueRow == -1 && expressionRow == -1 && noteRow == -1 && tagRow == -1 && errorTextRow == -1)
						{
							iRow = -1;
							break;
						}
						if (valueRow != -1)
							iRow = valueRow;
						else if (expressionRow != -1)
							iRow = expressionRow;
						else if (noteRow != -1)
							iRow = noteRow;
						else if (tagRow != -1)
							iRow = tagRow;
						else if (errorTextRow != -1)
							iRow = errorTextRow;

						if (valueRow != -1 && valueRow < iRow) {
							iRow = valueRow;
						}
						if (expressionRow != -1 && expressionRow < iRow) {
							iRow = expressionRow;
						}
						if (noteRow != -1 && noteRow < iRow) {
							iRow = noteRow;
						}
						if (tagRow != -1 && tagRow < iRow) {
							iRow = tagRow;
						}
						if (errorTextRow != -1 && errorTextRow < iRow) {
							iRow = errorTextRow;
						}
						if(iRow!=-1)
						{
							// Within the chosen row, columns are merged the same way through
							// GetNextColumnAtOrAfter, starting from -1 and taking the smallest
							// column any of the five stores reports.
							iCol = -1;
							do
							{
								valueCol = this.cellValues.GetNextColumnAtOrAfter(iRow, iCol);
								expressionCol = this.CellExpressions.GetNextColumnAtOrAfter(iRow, iCol);
								noteCol = this.cellNotes.GetNextColumnAtOrAfter(iRow, iCol);
								tagCol = this.cellTags.GetNextColumnAtOrAfter(iRow, iCol);
								errorTextCol = this.cellErrorTexts.GetNextColumnAtOrAfter(iRow, iCol);
								if (valueCol == -1 && expressionCol == -1 && noteCol == -1 && tagCol == -1 && errorTextCol == -1)
								{
									iCol = -1;
									break;
								}
								if (valueCol != -1)
									iCol = valueCol;
								else if (expressionCol != -1)
									iCol = expressionCol;
								else if (noteCol != -1)
									iCol = noteCol;
								else if (tagCol != -1)
									iCol = tagCol;
								else if (errorTextCol != -1)
									iCol = errorTextCol;

								if (valueCol != -1 && valueCol < iCol)
									iCol = valueCol;

								if (expressionCol != -1 && expressionCol < iCol)
									iCol = expressionCol;

								if (noteCol != -1 && noteCol < iCol)
									iCol = noteCol;

								if (tagCol != -1 && tagCol < iCol)
									iCol = tagCol;

								if (errorTextCol != -1 && errorTextCol < iCol)
									iCol = errorTextCol;

								if (iCol != -1)
								{
									r.WriteStartElement("Cell");
									r.WriteAttributeString("row", iRow.ToString(CultureInfo.InvariantCulture));
									r.WriteAttributeString("column", iCol.ToString(CultureInfo.InvariantCulture));
									// A CalcError value is written by its enum name under
									// CalcError, and any other value is written under Data only if
									// CanSerializeObject accepts it. A cell can therefore have a
									// Cell element holding only a note, tag or error text.
									value = this.cellValues[iRow, iCol];
									if (value is CalcError)
									{
										r.WriteElementString("CalcError", ((CalcError)value).ToString());
									}
									else if (Serializer.CanSerializeObject(value))
									{
										Serializer.SerializeObject(value, "Data", r);
									}
									value = this.CellExpressions[iRow, iCol];
									if (value is Expression)
									{
										// Cell formulas are unparsed at their own row and column.
										// A #REF! result is replaced by the stored text in
										// cellFormulaTexts when one exists for that cell.
										string cellExpressionString = parser.Unparse((Expression)value, iRow, iCol, true);

										if (value is ErrorExpression
											&& ((ErrorExpression)value).ErrorValue == CalcError.Reference
											&& this.cellFormulaTexts != null
											&& this.cellFormulaTexts.DataRows > 0
											&& this.cellFormulaTexts[iRow, iCol] != null)
										{
											if (this.cellFormulaTexts[iRow, iCol] is FormulaEntry)
											{
												cellExpressionString = ((FormulaEntry)this.cellFormulaTexts[iRow, iCol]).formula;
											}
											else
											{
												cellExpressionString = (string)this.cellFormulaTexts[iRow, iCol];
											}
										}

										Serializer.SerializeString(cellExpressionString, "Formula", r);										
									}
									value = this.cellNotes[iRow, iCol];
									// Notes are written only when they are non-empty strings; tags
									// and error texts are written whenever the serializer accepts
									// them.
									if (value is string && ((string)value).Length > 0)
									{
										Serializer.SerializeString((string)value, "Note", r);
									}
									value = this.cellTags[iRow, iCol];
									if (Serializer.CanSerializeObject(value))
									{
										Serializer.SerializeObject(value, "Tag", r);
									}
									value = this.cellErrorTexts[iRow, iCol];		
									if (Serializer.CanSerializeObject(value))
									{
										Serializer.SerializeObject(value, "ErrorText", r);			
									}
									r.WriteEndElement();
								}
							}
							while (iCol != -1);
						}
					}
					while (iRow != -1);
					r.WriteEndElement();
				}
				// The reference notation is put back with the parser flag turned off, and the flag
				// is then set on again until the finally block restores the caller's value.
				Parser.LocalSupport.ignoreLocalSupport=false;
				// Now reset the state of ReferenceStyle
				this.CalcSettingsStore.ReferenceNotation = rs;
				Parser.LocalSupport.ignoreLocalSupport=true;
				// Written last, after the notation has been restored to the user's style.
				r.WriteElementString("UnionedChangeCellRange", this.changeRangesUnioned.ToString(CultureInfo.InvariantCulture));
			}
			finally
			{
				Parser.LocalSupport.ignoreLocalSupport=modelFormulaItemsSerialization;
			}
			// Returns true on every run that completes; failures surface only as exceptions from
			// the writer or serializer.
			return true;
		}


		#endregion Serialize
		
		#region methods

		/// <summary>
		/// Runs the base class copy first, then assigns this class's own six handler fields
		/// straight from rhsModel, so both models refer to the same handler objects.
		/// </summary>
		internal override void CopyHandlersFrom( DefaultSheetDataModel rhsModel )
		{
			base.CopyHandlersFrom(rhsModel);
			this.cellErrorTextHandler = rhsModel.cellErrorTextHandler;
			this.aggregateHandler = rhsModel.aggregateHandler;
			this.customNameChangedHandler = rhsModel.customNameChangedHandler;
			this.nameChangingHandler = rhsModel.nameChangingHandler;
			this.referenceStyleChangedHandler = rhsModel.referenceStyleChangedHandler;
			this.rowErrorTextHandler = rhsModel.rowErrorTextHandler;
		}

		#endregion methods
	}
}
