/*
 * Finds the nearest non-empty column to the left or right of a cell, and saves and loads the sheet
 * as XML. The two column searches look at bound data-source values first, then take the closest
 * column that has worksheet data, formulas, tags, notes or error texts. Each search applies the
 * given ExcludeContents setting and puts back the returned setting in a finally block. Loading
 * reads XML nodes one at a time and uses flag variables to track which element it is inside. For
 * the whole load it switches the formula engine to full syntax, invariant culture and R1C1 style
 * and suspends formula parsing; the finally block restores all of these.
 */
using FarPoint.CalcEngine;
using GrapeCity.Spreadsheet.Win;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;

namespace FarPoint.Win.Spread.Model
{
	internal partial class WorksheetDataModel : DefaultSheetDataModel, IUnboundRowAddNewRowSupport, IUnboundRowSupport, IDataSourceSupport1, ICellValueQuery, ITableModelSupport, ISuspendFormulaParsing, IExpressionSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport5, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, ISupportFindFormulaDependent, IObjectExpressionSupport, IOptimizedEnumerationSupport7, IDeserializationCallback, ISerializationHost, IExtendedModelSupport, IModelChangeNotifier
	{
	    /// <summary>
	    /// Returns the nearest column to the right of column that has content, or -1 if there is
	    /// none. The bound data row is scanned first, through a DataRowView or, failing that,
	    /// through the properties of an IList item. That result then competes with five other
	    /// candidates, and the smallest one wins. Example: column 3, bound value at 7 and a tag at
	    /// 5 gives 5.
	    /// </summary>
	    internal override int NextNonEmptyColumnInRow(int row, int column, ExcludeContents excludeContents, bool ignoreColumnFormula)
		{
			// The setting returned here is reapplied in finally, so the ignore flags read below go
			// back to their earlier state on every exit path.
			ExcludeContents currentExcludeContents = ApplyExcludeContentsToStates(excludeContents);
			int nextNonEmptyColumnInRow = -1;
			try
			{
				// -1 means the model row has no bound data row, so the data-source scan is
				// skipped.
				int dataRow = GetDataRowFromModelRow(row);
				if (dataRow != -1) {
					DataRowView dataRowView = GetDataRow(dataRow);
					int columnCount = ColumnCount;
					// Check for IList data source
					if ( dataRowView == null )
					{
						IList dataSource = GetListSource();
						if ( dataSource != null )
						{
							// For an IList source, the data column index selects a property of the
							// item through TypeDescriptor. Indices outside the property collection
							// are skipped.
							object ibindingValues = dataSource[ dataRow ];
							if (ibindingValues != null) {
								PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(ibindingValues);

								for (int c = column + 1; c < columnCount; c++){
									int iBindingDataColumn = GetDataColumnFromModelColumn(c);
									if (0 <= iBindingDataColumn && iBindingDataColumn < properties.Count)
									{
										PropertyDescriptor prop = properties[iBindingDataColumn];
										object a = prop.GetValue(ibindingValues);
										// Both null and DBNull count as empty bound values.
										if (a != null && a != DBNull.Value) {
											nextNonEmptyColumnInRow = c;
											break;
										}
									}
								}
							}
						}
					}
					else
					{
						int dataColumn;
						for (int c = column + 1; c < columnCount; c++){
							dataColumn = GetDataColumnFromModelColumn(c);
							if (dataColumn != -1) {
								object a = dataRowView[dataColumn];
								if (a != null && a != DBNull.Value) {
									nextNonEmptyColumnInRow = c;
									break;
								}
							}
						}
					}
					// column + 1 is the closest possible answer, so no other source can beat it.
					// The finally block still runs on this return.
					if (nextNonEmptyColumnInRow == column + 1)
						return nextNonEmptyColumnInRow;
				}

				// Row -1 is accepted and searched with the row-independent worksheet calls and the
				// header variants of the tag and note lookups.
				if (-1 <= row && row < RowCount && -1 <= column && column < ColumnCount) {
					bool inRow = (row != -1);
					int nextWorksheetData;
					int nextRowColumnFormula = -1;
					if (!ignoreFormula) {
						nextRowColumnFormula = inRow ? _worksheet.NextNonEmptyDataColumnInRow(row, column, false) : _worksheet.NextNonEmptyDataColumn(column);
						RowColumnFormulaWrapGCExpression rcf;
						// When ignoreColumnFormula is set, this skips cells in the row whose
						// expression is a RowColumnFormulaWrapGCExpression that is not a row
						// formula. It stops at the first cell that is not such a wrapper.
						while (nextRowColumnFormula != -1) {
							if (!inRow) break;
							if (!ignoreColumnFormula) break;
							rcf = ((GrapeCity.Spreadsheet.WorksheetBase)_worksheet).GetExpression(row, nextRowColumnFormula) as RowColumnFormulaWrapGCExpression;
							if (rcf == null || rcf.IsRowFormula) break;
							nextRowColumnFormula = inRow ? _worksheet.NextNonEmptyDataColumnInRow(row, nextRowColumnFormula, false) : _worksheet.NextNonEmptyDataColumn(nextRowColumnFormula);
						}
					}
					nextWorksheetData = inRow ? _worksheet.NextNonEmptyDataColumnInRow(row, column, false) : _worksheet.NextNonEmptyDataColumn(column);

					int[] indices = new int[5];
					// Slot 0 holds plain data when formulas are ignored, and otherwise the
					// formula-filtered position from the loop above.
					indices[0] = ignoreFormula ? nextWorksheetData : nextRowColumnFormula;
					indices[1] = ignoreTag ? -1 : (inRow ? cellTags.FindNextColumn(row, column) : cellTags.FindNextColumnInHeader(column));
					indices[2] = ignoreNote ? -1 : (inRow ? cellNotes.FindNextColumn(row, column) : cellNotes.FindNextColumnInHeader(column));
					indices[3] = ignoreFormula ? -1 : nextRowColumnFormula;
					indices[4] = ignoreErrorText ? -1 : cellErrorTexts.FindNextColumn(row, column);

					// Keeps the smallest valid index, starting from the bound-data result.
					// Example: bound 9 and candidates {6, -1, 4, 6, -1} give 4.
					for (int c = 0; c < indices.Length; c++){
						int index = indices[c];
						if (index != -1) {
							bool flag = nextNonEmptyColumnInRow == -1 || index < nextNonEmptyColumnInRow;
							if (flag) {
								nextNonEmptyColumnInRow = index;
							}
						}
					}
				}
			}finally {
				ApplyExcludeContentsToStates(currentExcludeContents);
			}
			return nextNonEmptyColumnInRow;
        }

        /// <summary>
        /// Mirror of NextNonEmptyColumnInRow that scans leftward and keeps the largest candidate.
        /// It returns -1 when no column before column has content.
        /// </summary>
        internal override int PreviousNonEmptyColumnInRow(int row, int column, ExcludeContents excludeContents, bool ignoreColumnFormula)
		{
			ExcludeContents currentExcludeContents = ApplyExcludeContentsToStates(excludeContents);
			int previousNonEmptyColumnInRow = -1;
			try
			{
				int dataRow = GetDataRowFromModelRow(row);
				if (dataRow != -1)
				{
					int dataColumn;
					DataRowView dataRowView = GetDataRow(dataRow);
					int columnCount = ColumnCount;
					// Check for IList data source
					if ( dataRowView == null )
					{
						IList dataSource = GetListSource();
						if ( dataSource != null )
						{
							object ibindingValues = dataSource[ dataRow ];
							if (ibindingValues != null) {
								PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(ibindingValues);

								// Scans from column - 1 down to 0. The first bound value that is
								// not null and not DBNull wins.
								for (int c = column - 1; c >= 0; c--) {
									int iBindingDataColumn = GetDataColumnFromModelColumn(c);
									if (0 <= iBindingDataColumn && iBindingDataColumn < properties.Count)
									{
										PropertyDescriptor prop = properties[iBindingDataColumn];
										object a = prop.GetValue(ibindingValues);
										if (a != null && a != DBNull.Value) {
											previousNonEmptyColumnInRow = c;
											break;
										}
									}
								}
							}
						}
					}
					else
					{
						for (int c = column - 1; c >= 0; c--) {
							dataColumn = GetDataColumnFromModelColumn(c);
							if (dataColumn != -1)
							{
								object a = dataRowView[dataColumn];
								if (a != null && a != DBNull.Value) {
									previousNonEmptyColumnInRow = c;
									break;
								}
							}
						}
					}
				}
				
				// For row -1 the result is only the previous non-empty column formula, which
				// replaces any bound-data result.
				if(row==-1)
				{
					previousNonEmptyColumnInRow = columnFormulas.PreviousNonEmptyIndex(column);
				}
				else if (0 <= row && row < RowCount && -1 <= column && column < ColumnCount)
				{
					int[] indices = new int[5];
					if (ignoreFormula) {
						indices[0] = _worksheet.PreviousNonEmptyColumnInRowInDataStorage(row, column, false);
					}
					else {
						// Walks left through data storage and skips every position where the
						// column has a formula, the row has a formula, or the cell has formula
						// content. When the row has a row formula, every position is skipped and
						// the slot ends at -1.
						int index = _worksheet.PreviousNonEmptyColumnInRowInDataStorage(row, column, false);
						while (index != -1) {
							if (columnFormulas[index] == null &&
								rowFormulas[row] == null &&
								!_worksheet.HasCellGotData(row, index, GrapeCity.Spreadsheet.Win.IncludeContents.Formula))
								break;
							index = _worksheet.PreviousNonEmptyColumnInRowInDataStorage(row, index, false);
						}
						indices[0] = index;
					}
					indices[1] = ignoreTag ? -1 : cellTags.FindPreviousColumnFrom(row, column);
					indices[2] = ignoreNote ? -1 : cellNotes.FindPreviousColumnFrom(row, column);
					if (!ignoreFormula)
					{
						// With formulas included, slot 3 starts from the storage search called
						// with true.
						int nextWorksheetData = _worksheet.PreviousNonEmptyColumnInRowInDataStorage(row, column, true);
						indices[3] = nextWorksheetData;

						if (!ignoreColumnFormula && columnFormulas != null && columnFormulas.DataLength > 0)
						{
							// When column formulas exist and are not ignored, the nearer of a
							// column formula and the storage result wins. Example: column formula
							// at 2 and storage at 5 gives 5.
							indices[3] = Math.Max(columnFormulas.PreviousNonEmptyIndex(column), nextWorksheetData);
						}
					}
					else
					{
						indices[3] = -1;
					}
					indices[4] = ignoreErrorText ? -1 : cellErrorTexts.FindPreviousColumnFrom(row, column);

					// Keeps the largest valid index, starting from the bound-data result. Example:
					// bound 1 and candidates {3, -1, 6, -1, -1} give 6.
					for (int c = 0; c < indices.Length; c++)
					{
						int index = indices[c];
						if (index != -1) {
							bool flag = previousNonEmptyColumnInRow == -1 || index > previousNonEmptyColumnInRow;
							if (flag) {
								previousNonEmptyColumnInRow = index;
							}
						}
					}
				}
			}finally {
				ApplyExcludeContentsToStates(currentExcludeContents);
			}
			return previousNonEmptyColumnInRow;
		}

		internal override bool needSerializeRelations
		{
			get { return _needSerializeRelations; }
			set { _needSerializeRelations = value; }
		}
		
		/// <summary>
		/// Passes saveDataSource through to WorksheetXmlSerializer.WriteSheetXml, which writes the
		/// whole sheet, and returns its result.
		/// </summary>
		internal override bool SerializeInternal(XmlTextWriter w, bool saveDataSource)
		{
			bool ret = WorksheetXmlSerializer.WriteSheetXml(this, w, _worksheet, saveDataSource);
			return ret;
		}

        /// <summary>
        /// Turns a parsed expression back into text with the default parser at origin 0,0. It then
        /// registers the text as a workbook custom name, scoped to this worksheet when modelScope
        /// is true and passing a null scope otherwise.
        /// </summary>
        internal void AddCustomNameImportExcel(string name, FarPoint.CalcEngine.Expression expr, string comment, bool modelScope)
        {
            Parser p = Parser.Default;
            string str = p.Unparse(expr, 0, 0, true);
            _worksheet.SpreadBook.AddCustomName(name, str, comment, modelScope ? _worksheet : null);
        }


        /// <summary>
        /// Loads the sheet from the element the reader is on. The element must have rows and
        /// columns attributes, or the method returns false. It returns true once the reader runs
        /// out of nodes. Element nodes set flags or read child content directly, Text nodes apply
        /// their value to whichever flag is set, and EndElement nodes clear the flags and build the
        /// collected name arrays. Every return false inside the try still goes through the finally
        /// block's restores.
        /// </summary>
        internal override bool DeserializeInternal(XmlNodeReader r)
		{
			// Set to false after a nested deserializer has moved the reader. The loop then handles
			// the node the reader is already on instead of reading past it.
			bool read = true;

			bool inErrorRows = false;
			bool inErrorRow = false;
			bool inSheetName = false;
			bool processParentRowIndex = false;
			bool processParentRelationName = false;
			bool processAutoCalc = false;
			bool inAutoGenerateColumns = false;
			bool inItemType = false;
			bool inReferenceStyle = false;
            bool inIteration = false;
            bool inMaximumIterations = false;
            bool inMaximumChange = false;
            bool processUnionedChangeCellRange= false;
			bool inColumnInfo = false;
			bool inColumnDataType = false;
			bool inColumns = false;
			bool inColumn = false;
			bool inRows = false;
			bool inRow = false;
			bool inCells = false;
			bool inCell = false;
			bool inCustomFunctions = false;
			bool inCustomFunction = false;
			bool inCustomNames = false;
			bool inCustomName = false;
			bool inScopedCustomNames = false;
			bool inScopedCustomName = false;
			bool inUnBoundNewRowIndex = false;
			int cellRow = 0;
			int cellCol = 0;
			string columnName = null;
			string customName = null;
			string modelName = null;
			string modelValue = null;
			Type type;
			object obj;
            List<string> names = new List<string>();
			List<string> values = new List<string>();
            // Model names are matched case-insensitively, so "A" and "a" count as duplicates, and
            // Hashtable.Add throws on a duplicate key.
            Hashtable modelNameAndValues = new Hashtable(StringComparer.Create(CultureInfo.CurrentCulture, true));
            Hashtable modelNameAndComments = new Hashtable(StringComparer.Create(CultureInfo.CurrentCulture, true));
			List<string> comments = new List<string>();
			List<string> scopeNames = new List<string>();
			SparseArray2 columnSpecs = new SparseArray2();
			Assembly ass;

            var isIgnoreLocalSupportSaved = Parser.LocalSupport.ignoreLocalSupport;
            // Turned on for the load and set back to the saved value in finally.
            Parser.LocalSupport.ignoreLocalSupport = true;
			GrapeCity.CalcEngine.FormulaEngine formulaEngine = null;
			bool requiredFullSyntax = false;
			GrapeCity.Spreadsheet.ReferenceStyle? xmlReferenceStyle = null;
			bool formulaParsingSuspended = false;
			try
			{
				if (r.MoveToAttribute("rows"))
				{
					// The chained assignment gives the model and every per-cell store the same row
					// count.
					this.RowCount =
						cellTags.Rows =
						cellNotes.Rows =
						cellErrorTexts.Rows =
						rowErrorTexts.Length = XmlConvert.ToInt32(r.Value);
				}
				else
					return false;

				if (r.MoveToAttribute("columns"))
				{
					this.ColumnCount =
						columnSpecs.Length =
						cellTags.Columns =
						cellNotes.Columns =
						cellErrorTexts.Columns = XmlConvert.ToInt32(r.Value);
				}
				else
					return false;

				// A sheet with no worksheet yet gets one sized to the counts just read.
				if (_worksheet == null) _worksheet = WorksheetFactory.CreateSizedWorksheet(RowCount, ColumnCount, null, LegacyBehaviors.All);
				var dataManager = (CustomDataManager)_worksheet.DataManager;
				formulaEngine = ((GrapeCity.Spreadsheet.WorkbookBase)_worksheet.SpreadBook).FormulaEngine;
				requiredFullSyntax = formulaEngine.GetIsRequiredFullSyntax();
				formulaEngine.SetIsRequiredFullSyntax(true);
				formulaEngine.SetExplicitCulture(CultureInfo.InvariantCulture);
				// The current style is kept in xmlReferenceStyle so it can be restored. A
				// ReferenceStyle element in the file overwrites it, so the file's style wins after
				// loading.
				xmlReferenceStyle = ReferenceStyleSC;
				ReferenceStyleSC = GrapeCity.Spreadsheet.ReferenceStyle.R1C1;
				// Custom names and all three formula stores are reset, so formulas from an earlier
				// load do not survive.
				customNameKeys = null;
				aliasNames = null;
				this.customNameValues = null;
				this.rowFormulas2 = new SparseArray2(RowCount);
				this.columnFormulas3 = new SparseArray2(ColumnCount);
				cellFormulas = new SparseMatrix(RowCount, ColumnCount);

				SuspendFormulaParsing();
				// Tracks whether parsing is still suspended, so finally resumes it only once.
				formulaParsingSuspended = true;

                while (true)
				{
                    // Consumes the skip request left by a nested deserializer.
                    if (!read)
                    {
                        read = true;
                    }
                    else if (!r.Read())
                    {
                        break;
                    }

                    switch (r.NodeType)
					{
    					case XmlNodeType.Element:
							if (r.Name.Equals("SheetName"))
							{
								// A whitespace attribute holds the name directly; otherwise a
								// non-empty element sends its text through the Text case.
								if (r.MoveToAttribute("whitespace"))
								{
									this.Name = r.Value;
								}
								else if (!r.IsEmptyElement)
								{
									inSheetName = true;
								}
							}
							else if (r.Name.Equals("AutoCalculation"))
							{
								processAutoCalc = true;
							}
							else if (r.Name.Equals("AutoGenerateColumns"))
							{
								inAutoGenerateColumns = true;
							}
							else if (r.Name.Equals("RowIndexes"))
							{
								// The nested deserializer reads the whole element, so read is
								// cleared afterwards.
								obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(object));
								if (obj != null)
								{
									dataManager.SetRowIndexs(obj);
								}
								read = false;
							}
							else if (r.Name.Equals("DataSource"))
							{
								obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Object));
								if (obj != null)
								{
									var originalActionShouldFireCellChange = _worksheet.actionShouldFireCellChange;
									try
									{
										// Cell-change firing is off while the source is attached
										// and is set back in finally, even if SetDataSource
										// throws.
										_worksheet.actionShouldFireCellChange = false;

										dataManager.SetDataSource(obj);
									}
									finally
									{
										_worksheet.actionShouldFireCellChange = originalActionShouldFireCellChange;
									}
								}
								read = false;
							}
							else if (r.Name.Equals("DataMember"))
							{
								dataManager.SetDataMemberInternal(Serializer.DeserializeString(r));
							}
							else if (r.Name.Equals("ParentModel"))
							{
								// The parent model is rebuilt around a new default worksheet and
								// must implement IChildModelSupport to be attached.
								obj = Serializer.CreateObjectInstanceAndDeserialize(r,
								typeof(IChildModelSupport),
								typeof(ISerializeSupport),
								Assembly.GetCallingAssembly(),
								null,
								new DataModelDeserializeInjector(WorksheetFactory.CreateDefaultWorksheet(null)));

            					if (obj != null)
								{
									dataManager.ChildModel = (IChildModelSupport)obj;
								}
								read = false;
							}
							else if (r.Name.Equals("ParentRowIndex"))
							{
								processParentRowIndex = true;
							}
							else if (r.Name.Equals("ParentRelationName"))
							{
								processParentRelationName = true;
							}
							else if (r.Name.Equals("UnBoundNewRowIndex"))
							{
								inUnBoundNewRowIndex = true;
							}
							else if (r.Name.Equals("ItemType"))
							{
								inItemType = true;
							}
							else if (r.Name.Equals("ReferenceStyle"))
							{
								inReferenceStyle = true;
							}
							else if (r.Name.Equals("Iteration"))
							{
								inIteration = true;
							}
							else if (r.Name.Equals("MaximumIterations"))
							{
								inMaximumIterations = true;
							}
							else if (r.Name.Equals("MaximumChange"))
							{
								inMaximumChange = true;
							}
							else if (r.Name.Equals("Rows"))
							{
								inRows = true;
							}
							else if (inRows && r.Name.Equals("Row"))
							{
								inRow = true;
								if (r.MoveToAttribute("index"))
								{
									cellRow = XmlConvert.ToInt32(r.Value);
								}
								else
									return false;
								// cellCol -1 marks row scope, so a Formula inside this Row goes to
								// the row formula store.
								cellCol = -1;
							}
							else if (r.Name.Equals("ErrorRows"))
							{
								inErrorRows = true;
							}
							else if (inErrorRows && r.Name.Equals("ErrorRow"))
							{
								inErrorRow = true;
								string errorText = string.Empty;
								// Index is optional and keeps the previous cellRow when absent,
								// but RowErrorText is required.
								if (r.MoveToAttribute("Index"))
								{
									cellRow = XmlConvert.ToInt32(r.Value);
								}
								if (r.MoveToAttribute("RowErrorText"))
								{
									errorText = r.Value;
								}
								else
									return false;

								SetRowErrorText(cellRow, errorText);
								cellCol = -1;
							}
							else if (r.Name.Equals("Columns"))
							{
								inColumns = true;
							}
							else if (inColumns && r.Name.Equals("Column"))
							{
								inColumn = true;
								if (r.MoveToAttribute("index"))
								{
									cellCol = XmlConvert.ToInt32(r.Value);
								}
								else
									return false;
								// cellRow -1 marks column scope for any Formula inside this
								// Column.
								cellRow = -1;
							}
							else if (inColumn && r.Name.Equals("ColumnInfo"))
							{
								inColumnInfo = true;
							}
							else if (inColumnInfo && r.Name.Equals("ColumnName"))
							{
								columnName = Serializer.DeserializeString(r);
								// The type is null for now; a later DataType text replaces this
								// entry with the resolved type.
								columnSpecs[cellCol] = new ColumnSpec(columnName, null);
							}
							else if (inColumnInfo && r.Name.Equals("DataType"))
							{
								inColumnDataType = true;
							}
							else if (r.Name.Equals("Cells"))
							{
								inCells = true;
							}
							else if (inCells && r.Name.Equals("Cell") && !r.IsEmptyElement)
							{
								inCell = true;
                                if (r.MoveToAttribute("row") ||
                                    r.MoveToAttribute("Row"))
                                {
                                    cellRow = XmlConvert.ToInt32(r.Value);
                                }
                                else
                                    return false;
                                if (r.MoveToAttribute("column") ||
                                    r.MoveToAttribute("Column"))
                                {
                                    cellCol = XmlConvert.ToInt32(r.Value);
                                }
                                else
                                    return false;
							}

							else if (inCell && r.Name.Equals("CalcError"))
							{
								FarPoint.CalcEngine.CalcError err = null;
								// Moves onto the text node. Text that does not parse as a
								// CalcError is ignored.
								r.Read(); // Advance to text inside node.
								if (FarPoint.CalcEngine.CalcError.TryParse(r.Value, out err)) ((BaseSheetDataModel)this).SetValue(cellRow, cellCol, err);
							}
							else if (inCell && r.Name.Equals("Data"))
							{
								try
								{
									obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Object));
								}
								catch (FileNotFoundException fe)
								{
									// A missing FarPoint.CalcEngine assembly only drops this
									// value; any other missing file is rethrown.
									if (fe.FileName.Equals("FarPoint.CalcEngine"))
									{
										obj = null;
									}
									else
									{
										throw fe;
									}
								}
								if (obj != null)
								{
									((BaseSheetDataModel)this).SetValue(cellRow, cellCol, obj);
								}
								read = false;
							}

							else if ((inCell | inColumn | inRow) && r.Name.Equals("Formula"))
							{
								// The target store depends on the signs of the position. Example:
								// inside Row index 4, cellCol is -1, so the text goes to
								// rowFormulas2[4]. When both values are negative, the formula is
								// dropped.
								if (cellRow >= 0 && cellCol >= 0)
								{
									cellFormulas[cellRow, cellCol] = Serializer.DeserializeString(r);
								}
								else if (cellRow >= 0 && cellCol < 0)
								{
									rowFormulas2[cellRow] = Serializer.DeserializeString(r);
								}
								else if (cellRow < 0 && cellCol >= 0)
								{
									columnFormulas3[cellCol] = Serializer.DeserializeString(r);
								}
							}
							else if ((inCell | inColumn | inRow) && r.Name.Equals("ArrayFormula"))
							{
								int row2 = -1;
								int column2 = -1;
                                if (r.MoveToAttribute("row2") ||
                                    r.MoveToAttribute("Row2"))
                                {
									row2 = XmlConvert.ToInt32(r.Value);
								}
								else
									return false;
                                if (r.MoveToAttribute("column2") ||
                                    r.MoveToAttribute("Column2"))
                                {
									column2 = XmlConvert.ToInt32(r.Value);
								}
								else
									return false;

								// An array formula needs both corner attributes and a cell
								// position. It is stored at the cell with the array flag set and a
								// range running from the cell to row2/column2.
								if (row2 == -1 || column2 == -1 || cellCol == -1 || cellRow == -1)
									return false;

								r.MoveToContent();
								string formula =Serializer.DeserializeString(r);
								cellFormulas[cellRow, cellCol] = new DefaultSheetDataModel.FormulaEntry(formula, this.ReferenceStyle,
									true, new GrapeCity.CalcEngine.RangeReference(cellRow, cellCol, row2, column2));
							}
							else if (inCell && r.Name.Equals("rcf"))
							{
								r.MoveToContent();
								// Marks the cell with an empty formula entry; the element's text
								// is read and discarded.
								cellFormulas[cellRow, cellCol] = DefaultSheetDataModel.FormulaEntry.Empty;
								Serializer.DeserializeString(r);
							}
							else if (inCell && r.Name.Equals("Note"))
							{
								SetNote(cellRow, cellCol, Serializer.DeserializeString(r));
							}
							else if (inCell && r.Name.Equals("Tag"))
							{
								// Tags can be any serialized object, so the nested deserializer
								// reads them and read is cleared.
								obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Object));
								if (obj != null)
								{
									SetTag(cellRow, cellCol, obj);
								}
								read = false;
							}
							else if (inCell && r.Name.Equals("ErrorText"))
							{
								SetCellErrorText(cellRow, cellCol, Serializer.DeserializeString(r));
							}
							else if (r.Name.Equals("CustomFunctions"))
							{
								inCustomFunctions = true;
							}
							else if (inCustomFunctions && r.Name.Equals("CustomFunction"))
							{
								obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(FarPoint.CalcEngine.FunctionInfo));
								if (obj != null)
								{
									AddCustomFunction(new CalcFunctionAdapter((FarPoint.CalcEngine.FunctionInfo)obj));
								}
								read = false;
							}
							else if (r.Name.Equals("NamedExpressions"))
							{
								inCustomNames = true;
							}
							else if (inCustomNames && r.Name.Equals("NamedExpression"))
							{
								inCustomName = true;
							}
							else if (inCustomName && r.Name.Equals("Name"))
							{
								customName = Serializer.DeserializeString(r);
								// Each Name adds a matching slot to the scope and comment lists,
								// with empty defaults. The following Scope and comments elements
								// fill the last slot. Values are added to their own list and pair
								// with names by order.
								names.Add(customName);
								scopeNames.Add(string.Empty);
								comments.Add(string.Empty);
							}
							else if (inCustomName && r.Name.Equals("Value"))
							{
								string val = Serializer.DeserializeString(r);
								values.Add(val);
							}
							else if (inCustomName && r.Name.Equals("comments"))
							{
								string cmt = Serializer.DeserializeString(r);
								if (names.Count > 0)
									comments[names.Count - 1] = cmt;
								else
									comments.Add(cmt);
							}
							else if (inCustomName && r.Name.Equals("Scope"))
							{
								// Needs a preceding Name, because index names.Count - 1 is -1
								// otherwise.
								scopeNames[names.Count - 1] = Serializer.DeserializeString(r);
							}
							else if (r.Name.Equals("ModelNamedExpressions"))
							{
								inScopedCustomNames = true;
							}
							else if (inScopedCustomNames && r.Name.Equals("ModelNamedExpression"))
							{
								inScopedCustomName = true;
							}
							else if (inScopedCustomName && r.Name.Equals("ModelName"))
							{
								modelName = Serializer.DeserializeString(r);
							}
							else if (inScopedCustomName && r.Name.Equals("ModelValue"))
							{
								modelValue = Serializer.DeserializeString(r);
								// Pairs with the most recent ModelName. A repeated name throws
								// from Hashtable.Add.
								modelNameAndValues.Add(modelName, modelValue);
							}
							else if (inScopedCustomName && r.Name.Equals("ModelComment"))
							{
                                string modelComment = Serializer.DeserializeString(r);
                                modelNameAndComments.Add(modelName, modelComment);
							}
							else if (r.Name.Equals("UnionedChangeCellRange"))
							{
								processUnionedChangeCellRange= true;
							}
							break;
						case XmlNodeType.Text:
							if(inSheetName)
								this.Name = r.Value;
							else if (processAutoCalc)
							{
                                var workbookSet = _worksheet.BookSet;

                                var workbooks = workbookSet.Workbooks;
                                // AutoCalculation is applied only when the book set has exactly
                                // one workbook with one worksheet; otherwise the text is ignored.
                                if (workbooks.Count != 1) break;
                                if (workbooks[0].Worksheets.Count != 1) break;

                                // Lower-cased first because XmlConvert.ToBoolean accepts only
                                // lower-case true and false, so "True" also works.
                                AutoCalculation = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                            }
                            else if (inAutoGenerateColumns)
							{
								AutoGenerateColumns = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
							}
							else if (inItemType)
							{
								try
								{
									// Text is "assembly:type". It tries Type.GetType first and
									// then the named assembly. Any failure is swallowed, leaving
									// the item type unset.
									string[] val = r.Value.Split(':');
									string assStr = val[0];
									string typeStr = val[1];
									type = System.Type.GetType(typeStr);
									if (type == null)
									{
										ass = System.Reflection.Assembly.Load(assStr);
										type = ass.GetType(typeStr);
									}
									dataManager.SetItemTypeInternal(type);
									isNullable = this.IsNullable(type);
								}
								catch (System.Exception)
								{
								}
							}
							else if (inColumnDataType)
							{
								// Same format as ItemType, but failures here propagate and end the
								// load.
								string[] val = r.Value.Split(':');
								string assStr = val[0];
								string typeStr = val[1];
								type = System.Type.GetType(typeStr);
								if (type == null)
								{
									ass = System.Reflection.Assembly.Load(assStr);
									type = ass.GetType(typeStr);
								}
								// Rebuilds the spec with the name read earlier from ColumnName for
								// the same column.
								columnSpecs[cellCol] = new ColumnSpec(columnName, type);
							}
							else if (inUnBoundNewRowIndex)
							{
								((GrapeCity.Spreadsheet.Data.DataManager)dataManager).UnBoundNewRowIndex = XmlConvert.ToInt32(r.Value);
							}
							else if (processParentRowIndex)
							{
								dataManager.ParentRowIndex = XmlConvert.ToInt32(r.Value);
							}
							else if (processParentRelationName)
							{
								dataManager.ParentRelationName = r.Value;
							}
							else if (inReferenceStyle)
							{
								// Converts through the FarPoint enum into the GrapeCity one. The
								// value is applied only after the loop.
								xmlReferenceStyle = (GrapeCity.Spreadsheet.ReferenceStyle)(ReferenceStyle)Serializer.DeserializeEnumValue(r.Value, typeof(ReferenceStyle));
							}
							else if (inIteration)
							{
								Iteration = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
							}
							else if (inMaximumIterations)
							{
								MaximumIterations = System.Xml.XmlConvert.ToInt32(r.Value);
							}
							else if (inMaximumChange)
							{
								MaximumChange = System.Xml.XmlConvert.ToDouble(r.Value);
							}
							else if (processUnionedChangeCellRange)
							{
								this.UnionedChangeCellRange = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
							}
							break;
						case XmlNodeType.EndElement:
							// Each end tag clears only the flag for its own element; one test
							// matches per node.
							if (inSheetName && r.Name.Equals("SheetName"))
							{
								inSheetName = false;
							}
							else if (processParentRowIndex && r.Name.Equals("ParentRowIndex"))
							{
								processParentRowIndex = false;
							}
							else if (processParentRelationName && r.Name.Equals("ParentRelationName"))
							{
								processParentRelationName = false;
							}
							else if (processAutoCalc && r.Name.Equals("AutoCalculation"))
							{
								processAutoCalc = false;
							}
							else if (inAutoGenerateColumns && r.Name.Equals("AutoGenerateColumns"))
							{
								inAutoGenerateColumns = false;
							}
							else if (inItemType && r.Name.Equals("ItemType"))
							{
								inItemType = false;
							}
							else if (inReferenceStyle && r.Name.Equals("ReferenceStyle"))
							{
								inReferenceStyle = false;
							}
                            else if (inIteration && r.Name.Equals("Iteration"))
                            {
                                inIteration = false;
                            }
                            else if (inMaximumIterations && r.Name.Equals("MaximumIterations"))
                            {
                                inMaximumIterations = false;
                            }
                            else if (inMaximumChange && r.Name.Equals("MaximumChange"))
                            {
                                inMaximumChange = false;
                            }
                            else if (inRows && r.Name.Equals("Rows"))
							{
								inRows = false;
							}
							else if (inErrorRows && r.Name.Equals("ErrorRows"))
							{
								inErrorRows = false;
							}
							else if (inErrorRow && r.Name.Equals("ErrorRow"))
							{
								inErrorRow = false;
							}
							else if (inRow && r.Name.Equals("Row"))
							{
								inRow = false;
							}
							else if (inColumns && r.Name.Equals("Columns"))
							{
								inColumns = false;
							}
							else if (inColumnInfo && r.Name.Equals("ColumnInfo"))
							{
								inColumnInfo = false;
							}
							else if (inColumnDataType && r.Name.Equals("DataType"))
							{
								inColumnDataType = false;
							}
							else if (inColumn && r.Name.Equals("Column"))
							{
								inColumn = false;
							}
							else if (inCell && r.Name.Equals("Cell"))
							{
								inCell = false;
							}
							else if (inCustomFunctions && r.Name.Equals("CustomFunctions"))
							{
								inCustomFunctions = false;
							}
							else if (inCustomName && r.Name.Equals("NamedExpression"))
							{
								inCustomName = false;
							}
							else if (inCustomNames && r.Name.Equals("NamedExpressions"))
							{
								inCustomNames = false;
								// Copies the parallel lists into the model's name arrays. Every
								// Name needs a Value at the same position, or values[c] throws.
								if (names != null)
								{
									if (names.Count > 0)
									{
										this.scopeNames = new string[names.Count];
										this.customNameKeys = new string[names.Count];
										this.aliasNames  = new string[names.Count];
										this.customNameComments = new string[names.Count];
										for (int c = 0, nc = names.Count; c < nc; c++)
										{
											customNameKeys[c] = names[c];
											aliasNames[c] = values[c];
											this.customNameComments[c] = comments[c];
											this.scopeNames[c] = scopeNames[c];
										}
									}
								}
							}
							else if (inCustomName && r.Name.Equals("ModelNamedExpression"))
							{
								inScopedCustomName = false;
							}
							else if (inScopedCustomNames && r.Name.Equals("ModelNamedExpressions"))
							{
								inScopedCustomNames = false;
								if (modelNameAndValues != null)
								{
									if (modelNameAndValues.Count > 0)
									{
                                        this.modelNameKeys = new string[modelNameAndValues.Count];
                                        modelExpressionValues = new string[modelNameAndValues.Count];
                                        modelNameComments = new string[modelNameAndValues.Count];

                                        // Hashtable gives Keys and Values in matching order, so
                                        // the two arrays stay aligned. A missing comment becomes
                                        // an empty string.
                                        modelNameAndValues.Keys.CopyTo(this.modelNameKeys, 0);
                                        modelNameAndValues.Values.CopyTo(modelExpressionValues, 0);
                                        for (int c = 0; c < this.modelNameKeys.Length; c++)
                                        {
                                            modelNameComments[c] = (modelNameAndComments[this.modelNameKeys[c]] as string) ?? string.Empty;
                                        }
									}
								}
							}
							else if (inUnBoundNewRowIndex && r.Name.Equals("UnBoundNewRowIndex"))
							{
								inUnBoundNewRowIndex = false;
							}
							else if (processUnionedChangeCellRange)
							{
								if (r.Name.Equals("UnionedChangeCellRange"))
								{
									processUnionedChangeCellRange= false;
								}
							}
							break;
					}
				}
				// Restore the reference style, now we are finished.
				ReferenceStyleSC = xmlReferenceStyle.Value;
				xmlReferenceStyle = null;

                if (dataSource != null)
				{
                    _worksheet.IsUsingDataSource = true;
                    var rowIndexs = dataManager.getRowIndexs();
                    // A bound sheet with no saved row indexes gets an identity mapping. Example:
                    // RowCount 3 gives [0, 1, 2].
                    if (rowIndexs.Count == 0)
                    {
                        for (int i = 0; i < this.RowCount; i++)
                        {
                            rowIndexs.Add(i);
                        }
                    }
                }

				// Each column that has a ColumnSpec is bound to the data column with that spec's
				// name.
				for (int i = 0; i < columnSpecs.UsedLength; i++)
				{
					if (columnSpecs[i] is ColumnSpec)
					{
						ColumnSpec entry = (ColumnSpec)columnSpecs[i];
						this.SetModelDataColumn(i, entry.Name);
					}
				}
				ResumeFormulaParsing();
				formulaParsingSuspended = false;
			}
			finally
			{
				// Reached after an early return or an exception. This restores the style, parsing,
				// formula engine syntax and culture, and the parser local-support flag.
				if (xmlReferenceStyle.HasValue)
				{
					ReferenceStyleSC = xmlReferenceStyle.Value;
				}
				if (formulaParsingSuspended)
				{
					ResumeFormulaParsing();
				}
				if (formulaEngine != null)
				{
					formulaEngine.SetIsRequiredFullSyntax(requiredFullSyntax);
					formulaEngine.RestoreDefaultCulture();
				}
                Parser.LocalSupport.ignoreLocalSupport = isIgnoreLocalSupportSaved;
			}
			return true;
		}
	}
}
