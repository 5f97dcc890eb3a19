/*
 * Restores a sheet data model from XML and keeps the mapping between model columns and the columns
 * of a bound data source. DeserializeInternal reads the XmlNodeReader forward once, using one
 * boolean flag per element to decide where the next text node goes, and fills sizes, cell values,
 * formulas, notes, tags, error texts, custom names and calculation settings. It then rebinds every
 * named column against the current data source. CanSerializeXmlInternal checks the reverse
 * direction by scanning stored values, tags and error texts. The binding methods store ColumnSpec
 * entries in columnBindings, resolved by name or index against a DataTable or a list's item
 * properties, and raise ModelUpdated when a binding changes. The last helpers refresh or clear the
 * formula managers whose ranges touch a changed area.
 */
namespace FarPoint.Win.Spread.Model {
	using System ;
	using System.ComponentModel ;
	using System.Collections ;
	using System.Collections.Generic;
	using System.Drawing.Design ;
	using System.Data ;
	using System.IO ;
	using System.Runtime.Serialization ;
	using System.Xml ;
	using System.Globalization;
	using System.Reflection ;
	using FarPoint.CalcEngine ;
	using FarPoint.Win.Spread ;

    /// <summary>
    /// define default sheet data model
    /// </summary>
	public partial class DefaultSheetDataModel : BaseSheetDataModel, IArraySupport, IChildModelSupport, IRangeSupport,
		IExpressionSupport, IExpressionSupport2, ICalculationSupport, IIterationSupport, ICustomFunctionSupport, ICustomFunctionSupport2, ICustomNameSupport3, ICustomNameSupport,
		ICustomNameSupport2, ISerializable, ICanSerializeXml, ISerializeSupport, ISerializeData, IUnboundRowSupport, ISuspendFormulaParsing, IEditableObjectSupport, IDataSourceSupport,
		INameSupport, INameSupport2, IItemTypeSupport, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, IUnboundRowAddNewRowSupport,
		IClearDataSupport, IClearFormulasSupport, global::IImportState, IOptimizedEnumerationSupport5, IEnhancedCustomNameSupport2, IEnhancedCustomNameSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport7,
		IErrorTextSupport, IObjectExpressionSupport, global::ICellValueQuery, ITableModelSupport, ISupportFindFormulaDependent, global::IFormulaParser, IDataSourceSupport1, IReceiveRowsVisibleStateChangedNotificationSupport, global::IUnionChangeTracker {

        #region EV
		/// <summary>
		/// Reads the model from the element the reader is positioned on and returns false when a
		/// required attribute is missing: rows or columns on the root, index on Row or Column,
		/// RowErrorText on ErrorRow, or row and column on a non-empty Cell. Formula text is stored
		/// while parsing is suspended and is parsed again only after all data and names have been
		/// loaded.
		/// </summary>
		internal virtual bool DeserializeInternal(XmlNodeReader reader) {
			// Cleared after a nested deserializer has already moved the reader past its element,
			// so that the loop handles the current node instead of skipping it with another Read.
			bool readNext = true;
			// Each in* flag records that the reader is inside the element of that name, so that
			// the next Text node is routed to the matching property. The flag is cleared again at
			// the matching EndElement.
			bool inItemType = false;
			bool inReferenceStyle = false;
			bool inIteration = false;
			bool inMaximumIterations = false;
			bool inMaximumChange = false;
			bool inColumns = false;
			bool inColumn = false;
			bool inRows = false;
			bool inRow = false;
			bool inErrorRow = false;
			bool inErrorRows = false;
			bool inCells = false;
			bool inCell = false;
			bool inAutoCalculation = false;
			bool inAutoGenerateColumns = false;
			bool inColumnInfo = false;
			bool inDataType = false;
			bool inCustomFunctions = false;
			bool inNamedExpressions = false;
			bool inNamedExpression = false;
			bool inModelNamedExpressions = false;
			bool inModelNamedExpression = false;
			bool inParentRelationName = false;
			bool inParentRowIndex = false;
			bool inUnboundNewRowIndex = false;
			bool inSheetName = false;
			bool inUnionedChangeCellRange = false;
			// Current target for formulas and cell content. A value of -1 in one of them marks a
			// row-level formula (column -1) or a column-level formula (row -1).
			int row = 0;
			int column = 0;
			string columnName = null;
			string customName = null;
			string modelName = null;
			string modelValue = null;
			Type dataType;
			object obj;
			// Starts as the active style, and a ReferenceStyle element in the XML replaces it. It
			// is applied only after the loop, because formulas are read while R1C1 is active.
			ReferenceStyle referenceStyle = calcContext.ActiveReferenceStyle;
			// Keys are compared case-insensitively under the current culture. Hashtable.Add throws
			// on a duplicate key, so two names that differ only by case cannot both be added.
			Hashtable customNames = new Hashtable(StringComparer.Create(CultureInfo.CurrentCulture, true));
			Hashtable modelNames = new Hashtable(StringComparer.Create(CultureInfo.CurrentCulture, true));
			Hashtable modelComments = new Hashtable(StringComparer.Create(CultureInfo.CurrentCulture, true));
			Hashtable customComments = new Hashtable(StringComparer.Create(CultureInfo.CurrentCulture, true));
			// The static parser flag is saved here and set for the whole read; the finally block
			// restores the saved value on every exit path.
			bool ignoreLocalSupport = Parser.LocalSupport.ignoreLocalSupport;
			Parser.LocalSupport.ignoreLocalSupport = true;
			try {
				// Stored formula text is handled in R1C1 form while the XML is read.
				calcContext.ActiveReferenceStyle = ReferenceStyle.R1C1;
				if (reader.MoveToAttribute("rows")) {
					RowCount = XmlConvert.ToInt32(reader.Value);
				} else {
					return false;
				}
				if (reader.MoveToAttribute("columns")) {
					ColumnCount = XmlConvert.ToInt32(reader.Value);
				} else {
					return false;
				}
				// Pending name arrays are dropped, and the formula stores are recreated at the
				// sizes just read, so no formulas from the previous content survive.
				customNameKeys = null;
				aliasNames = null;
				customNameValues = null;
				rowFormulas2 = new SparseArray2(RowCount);
				columnFormulas3 = new SparseArray2(ColumnCount);
				cellFormulas = new SparseMatrix(RowCount, ColumnCount);
				SuspendFormulaParsing();
				// Read is skipped while readNext is false, so the node that a nested deserializer
				// left the reader on is still examined.
				while (!readNext || reader.Read()) {
					readNext = true;
					switch (reader.NodeType) {
					case XmlNodeType.Element:
						if (reader.Name.Equals("SheetName")) {
							// A whitespace attribute gives the sheet name directly. Otherwise a
							// non-empty element supplies the name through its text node.
							if (reader.MoveToAttribute("whitespace")) {
								Name = reader.Value;
							} else if (!reader.IsEmptyElement) {
								inSheetName = true;
							}
						} else if (reader.Name.Equals("AutoCalculation")) {
							inAutoCalculation = true;
						} else if (reader.Name.Equals("AutoGenerateColumns")) {
							inAutoGenerateColumns = true;
						} else if (reader.Name.Equals("RowIndexes")) {
							// Serializer consumes the whole element and leaves the reader on the
							// following node, which is why readNext is cleared after it.
							obj = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(ArrayList));
							if (obj != null) {
								rowIndexes = (ArrayList)obj;
							}
							readNext = false;
						} else if (reader.Name.Equals("DataSource")) {
							obj = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(object));
							if (obj != null) {
								dataSource = obj;
							}
							readNext = false;
						} else if (reader.Name.Equals("DataMember")) {
							dataMember = Serializer.DeserializeString(reader);
						} else if (reader.Name.Equals("ParentModel")) {
							obj = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(IChildModelSupport));
							if (obj != null) {
								parentModel = (IChildModelSupport)obj;
							}
							readNext = false;
						} else if (reader.Name.Equals("ParentRowIndex")) {
							inParentRowIndex = true;
						} else if (reader.Name.Equals("ParentRelationName")) {
							inParentRelationName = true;
						} else if (reader.Name.Equals("UnBoundNewRowIndex")) {
							inUnboundNewRowIndex = true;
						} else if (reader.Name.Equals("ItemType")) {
							inItemType = true;
						} else if (reader.Name.Equals("ReferenceStyle")) {
							inReferenceStyle = true;
						} else if (reader.Name.Equals("Iteration")) {
							inIteration = true;
						} else if (reader.Name.Equals("MaximumIterations")) {
							inMaximumIterations = true;
						} else if (reader.Name.Equals("MaximumChange")) {
							inMaximumChange = true;
						} else if (reader.Name.Equals("Rows")) {
							inRows = true;
						} else if (inRows && reader.Name.Equals("Row")) {
							inRow = true;
							if (reader.MoveToAttribute("index")) {
								row = XmlConvert.ToInt32(reader.Value);
							} else {
								return false;
							}
							column = -1;
						} else if (reader.Name.Equals("ErrorRows")) {
							inErrorRows = true;
						} else if (inErrorRows && reader.Name.Equals("ErrorRow")) {
							// The Index attribute is optional. Without it, the row left over from
							// the previous element is used, while a missing RowErrorText aborts
							// the read.
							inErrorRow = true;
							string errorText = string.Empty;
							if (reader.MoveToAttribute("Index")) {
								row = XmlConvert.ToInt32(reader.Value);
							}
							if (reader.MoveToAttribute("RowErrorText")) {
								errorText = reader.Value;
							} else {
								return false;
							}
							SetRowErrorText(row, errorText);
							column = -1;
						} else if (reader.Name.Equals("Columns")) {
							inColumns = true;
						} else if (inColumns && reader.Name.Equals("Column")) {
							inColumn = true;
							if (reader.MoveToAttribute("index")) {
								column = XmlConvert.ToInt32(reader.Value);
							} else {
								return false;
							}
							row = -1;
						} else if (inColumn && reader.Name.Equals("ColumnInfo")) {
							inColumnInfo = true;
						} else if (inColumnInfo && reader.Name.Equals("ColumnName")) {
							// The binding is first created with no value type. A following
							// DataType text node replaces it with the same name and the resolved
							// type.
							columnName = Serializer.DeserializeString(reader);
							columnBindings[column] = new ColumnSpec(columnName, (Type)null);
						} else if (inColumnInfo && reader.Name.Equals("DataType")) {
							inDataType = true;
						} else if (reader.Name.Equals("Cells")) {
							inCells = true;
						} else if (inCells && reader.Name.Equals("Cell") && !reader.IsEmptyElement) {
							inCell = true;
							if (reader.MoveToAttribute("row") || reader.MoveToAttribute("Row")) {
								row = XmlConvert.ToInt32(reader.Value);
							} else {
								return false;
							}
							if (reader.MoveToAttribute("column") || reader.MoveToAttribute("Column")) {
								column = XmlConvert.ToInt32(reader.Value);
							} else {
								return false;
							}
						} else if (inCell && reader.Name.Equals("CalcError")) {
							CalcError calcError = null;
							// Moves one node forward to reach the error text. Text that
							// CalcError.TryParse rejects leaves the cell unchanged.
							reader.Read();
							if (CalcError.TryParse(reader.Value, out calcError)) {
								SetValue(row, column, calcError);
							}
						} else if (inCell && reader.Name.Equals("Data")) {
							// A FileNotFoundException naming the calc engine assembly turns the
							// value into null, so the cell is skipped. Any other exception
							// propagates to the caller.
							try {
								obj = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(object));
							} catch (FileNotFoundException ex) {
								if (ex.FileName.Equals("FarPoint.CalcEngine")) {
									obj = null;
								} else {
									throw ex;
								}
							}
							if (obj != null) {
								SetValue(row, column, obj);
							}
							readNext = false;
						} else if ((inCell || inColumn || inRow) && reader.Name.Equals("Formula")) {
							if (row >= 0 && column >= 0) {
								cellFormulas[row, column] = Serializer.DeserializeString(reader);
							} else if (row >= 0 && column < 0) {
								rowFormulas2[row] = Serializer.DeserializeString(reader);
							} else if (row < 0 && column >= 0) {
								columnFormulas3[column] = Serializer.DeserializeString(reader);
							}
						} else if (inCell && reader.Name.Equals("Note")) {
							SetNote(row, column, Serializer.DeserializeString(reader));
						} else if (inCell && reader.Name.Equals("Tag")) {
							obj = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(object));
							if (obj != null) {
								SetTag(row, column, obj);
							}
							readNext = false;
						} else if (inCell && reader.Name.Equals("ErrorText")) {
							SetCellErrorText(row, column, Serializer.DeserializeString(reader));
						} else if (reader.Name.Equals("CustomFunctions")) {
							inCustomFunctions = true;
						} else if (inCustomFunctions && reader.Name.Equals("CustomFunction")) {
							obj = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FunctionInfo));
							if (obj != null) {
								AddCustomFunction((FunctionInfo)obj);
							}
							readNext = false;
						} else if (reader.Name.Equals("NamedExpressions")) {
							inNamedExpressions = true;
						} else if (inNamedExpressions && reader.Name.Equals("NamedExpression")) {
							inNamedExpression = true;
						} else if (inNamedExpression && reader.Name.Equals("Name")) {
							// Name must come before Value and comments inside each
							// NamedExpression, because both of those use customName as their key.
							customName = Serializer.DeserializeString(reader);
						} else if (inNamedExpression && reader.Name.Equals("Value")) {
							string customValue = Serializer.DeserializeString(reader);
							customNames.Add(customName, customValue);
						} else if (inNamedExpression && reader.Name.Equals("comments")) {
							// A comment also registers the name with a null expression so that
							// SetCustomNameComment has an entry to attach to. The expression text
							// stays in customNames until the NamedExpressions end tag.
							string comment = Serializer.DeserializeString(reader);
							customComments.Add(customName, comment);
							AddCustomName(customName, (string)null, 0, 0);
							SetCustomNameComment(customName, comment);
						} else if (reader.Name.Equals("ModelNamedExpressions")) {
							inModelNamedExpressions = true;
						} else if (inModelNamedExpressions && reader.Name.Equals("ModelNamedExpression")) {
							inModelNamedExpression = true;
						} else if (inModelNamedExpression && reader.Name.Equals("ModelName")) {
							// As with named expressions, ModelName must precede ModelValue and
							// ModelComment, which are keyed by modelName.
							modelName = Serializer.DeserializeString(reader);
						} else if (inModelNamedExpression && reader.Name.Equals("ModelValue")) {
							modelValue = Serializer.DeserializeString(reader);
							modelNames.Add(modelName, modelValue);
						} else if (inModelNamedExpression && reader.Name.Equals("ModelComment")) {
							string modelComment = Serializer.DeserializeString(reader);
							modelComments.Add(modelName, modelComment);
							// Registers the model-scope name with a null expression and its
							// comment. The value is held in modelNames and copied out at the
							// ModelNamedExpressions end tag.
							AddModelScopeCustomName(modelName, (string)null, 0, 0, modelComment);
						} else if (reader.Name.Equals("UnionedChangeCellRange")) {
							inUnionedChangeCellRange = true;
						}
						break;
					case XmlNodeType.Text:
						if (inSheetName) {
							Name = reader.Value;
						} else if (inAutoCalculation) {
							// Lowercased with the invariant culture first because
							// XmlConvert.ToBoolean accepts only lowercase forms, so "True" becomes
							// "true".
							AutoCalculation = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
						} else if (inAutoGenerateColumns) {
							AutoGenerateColumns = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
						} else if (inItemType) {
							try {
								// ItemType text is "assembly:type". The type name is tried with
								// Type.GetType first, then looked up in the named assembly after
								// loading it. Any exception is ignored, so a bad ItemType does not
								// stop the load.
								string[] parts = reader.Value.Split(new char[] { ':' });
								string assemblyName = parts[0];
								string typeName = parts[1];
								elementType = Type.GetType(typeName);
								if (elementType == null) {
									Assembly assembly = Assembly.Load(assemblyName);
									elementType = assembly.GetType(typeName);
								}
								elementNeedsConversion = IsNullableType(elementType);
							} catch (Exception) {
							}
						} else if (inDataType) {
							// Same "assembly:type" format and lookup order as ItemType, but here
							// failures are not caught and propagate to the caller. The resolved
							// type replaces the binding created by the ColumnName element.
							string[] parts = reader.Value.Split(new char[] { ':' });
							string assemblyName = parts[0];
							string typeName = parts[1];
							dataType = Type.GetType(typeName);
							if (dataType == null) {
								Assembly assembly = Assembly.Load(assemblyName);
								dataType = assembly.GetType(typeName);
							}
							columnBindings[column] = new ColumnSpec(columnName, dataType);
						} else if (inUnboundNewRowIndex) {
							unboundNewRowIndex = XmlConvert.ToInt32(reader.Value);
						} else if (inParentRowIndex) {
							parentRowIndex = XmlConvert.ToInt32(reader.Value);
						} else if (inParentRelationName) {
							parentRelationName = reader.Value;
						} else if (inReferenceStyle) {
							// Kept in the local variable and applied to calcContext only after all
							// formulas have been read.
							referenceStyle = (ReferenceStyle)Serializer.DeserializeEnumValue(reader.Value, typeof(ReferenceStyle));
						} else if (inIteration) {
							Iteration = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
						} else if (inMaximumIterations) {
							MaximumIterations = XmlConvert.ToInt32(reader.Value);
						} else if (inMaximumChange) {
							MaximumChange = XmlConvert.ToDouble(reader.Value);
						} else if (inUnionedChangeCellRange) {
							UnionedChangeCellRange = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
						}
						break;
					case XmlNodeType.EndElement:
						// End tags clear the flag that pairs with their name, so a later text node
						// is no longer routed to that property.
						if (inSheetName && reader.Name.Equals("SheetName")) {
							inSheetName = false;
						} else if (inParentRowIndex && reader.Name.Equals("ParentRowIndex")) {
							inParentRowIndex = false;
						} else if (inParentRelationName && reader.Name.Equals("ParentRelationName")) {
							inParentRelationName = false;
						} else if (inAutoCalculation && reader.Name.Equals("AutoCalculation")) {
							inAutoCalculation = false;
						} else if (inAutoGenerateColumns && reader.Name.Equals("AutoGenerateColumns")) {
							inAutoGenerateColumns = false;
						} else if (inItemType && reader.Name.Equals("ItemType")) {
							inItemType = false;
						} else if (inReferenceStyle && reader.Name.Equals("ReferenceStyle")) {
							inReferenceStyle = false;
						} else if (inIteration && reader.Name.Equals("Iteration")) {
							inIteration = false;
						} else if (inMaximumIterations && reader.Name.Equals("MaximumIterations")) {
							inMaximumIterations = false;
						} else if (inMaximumChange && reader.Name.Equals("MaximumChange")) {
							inMaximumChange = false;
						} else if (inRows && reader.Name.Equals("Rows")) {
							inRows = false;
						} else if (inErrorRows && reader.Name.Equals("ErrorRows")) {
							inErrorRows = false;
						} else if (inErrorRow && reader.Name.Equals("ErrorRow")) {
							inErrorRow = false;
						} else if (inRow && reader.Name.Equals("Row")) {
							inRow = false;
						} else if (inColumns && reader.Name.Equals("Columns")) {
							inColumns = false;
						} else if (inColumnInfo && reader.Name.Equals("ColumnInfo")) {
							inColumnInfo = false;
						} else if (inDataType && reader.Name.Equals("DataType")) {
							inDataType = false;
						} else if (inColumn && reader.Name.Equals("Column")) {
							inColumn = false;
						} else if (inCell && reader.Name.Equals("Cell")) {
							inCell = false;
						} else if (inCustomFunctions && reader.Name.Equals("CustomFunctions")) {
							inCustomFunctions = false;
						} else if (inNamedExpression && reader.Name.Equals("NamedExpression")) {
							inNamedExpression = false;
						} else if (inNamedExpressions && reader.Name.Equals("NamedExpressions")) {
							// Keys and Values of the same Hashtable enumerate in matching order,
							// so customNameKeys[i] pairs with aliasNames[i]. The comments come
							// from a separate table and are copied in that table's own order.
							inNamedExpressions = false;
							if (customNames != null && customNames.Count > 0) {
								customNameKeys = new string[customNames.Count];
								aliasNames = new string[customNames.Count];
								customNames.Keys.CopyTo(customNameKeys, 0);
								customNames.Values.CopyTo(aliasNames, 0);
								customNameComments = new string[customComments.Count];
								customComments.Values.CopyTo(customNameComments, 0);
							}
						} else if (inNamedExpression && reader.Name.Equals("ModelNamedExpression")) {
							inModelNamedExpression = false;
						} else if (inModelNamedExpressions && reader.Name.Equals("ModelNamedExpressions")) {
							inModelNamedExpressions = false;
							// The model-scope arrays are built only when at least one model name
							// and at least one model comment were read.
							if (modelNames != null && modelNames.Count > 0 && modelComments.Count > 0) {
								modelNameKeys = new string[modelNames.Count];
								modelExpressionValues = new string[modelNames.Count];
								modelNameComments = new string[modelComments.Count];
								modelNames.Keys.CopyTo(modelNameKeys, 0);
								modelNames.Values.CopyTo(modelExpressionValues, 0);
								modelComments.Values.CopyTo(modelNameComments, 0);
							}
						} else if (inUnboundNewRowIndex && reader.Name.Equals("UnBoundNewRowIndex")) {
							inUnboundNewRowIndex = false;
						} else if (inUnionedChangeCellRange) {
							if (reader.Name.Equals("UnionedChangeCellRange")) {
								inUnionedChangeCellRange = false;
							}
						}
						break;
					default:
						break;
					}
				}
				calcContext.ActiveReferenceStyle = referenceStyle;
				// With a data source and no stored row indexes, an identity mapping is built. For
				// example, rowCount2 = 3 gives 0, 1, 2.
				if (dataSource != null && rowIndexes.Count == 0) {
					for (int i = 0; i < rowCount2; i++) {
						rowIndexes.Add(i);
					}
				}
				// Each column that was read with a ColumnSpec is rebound by its name, so its index
				// and value type come from the current data source rather than from the XML.
				for (int i = 0; i < columnBindings.UsedLength; i++) {
					if (columnBindings[i] is ColumnSpec) {
						ColumnSpec spec = (ColumnSpec)columnBindings[i];
						SetModelDataColumn(i, spec.Name);
					}
				}
				// Formula text stored during the read is parsed here, after all cells and names
				// exist.
				ResumeFormulaParsing();
			} finally {
				Parser.LocalSupport.ignoreLocalSupport = ignoreLocalSupport;
			}
			return true;
		}
        /// <summary>
        /// This field returns whether the data of the model can be serialized to XML.
        /// </summary>
		public bool CanSerializeXml {
			get { return CanSerializeXmlInternal; }
		}
		/// <summary>
		/// Walks the stored cell values, tags and error texts in turn, visiting only occupied
		/// entries through FindNextRow and FindNextColumn. It returns false at the first item that
		/// reports it cannot serialize, or that Serializer cannot handle. Columns at or beyond
		/// columnCount2 end the inner scan for that row.
		/// </summary>
		internal virtual bool CanSerializeXmlInternal {
			get {
				int row = cellValues.FindNextRow(-1);
				int column;
				object item;
				while (row != -1) {
					column = cellValues.FindNextColumn(row, -1);
					while (0 <= column && column < columnCount2) {
						item = cellValues[row, column];
						if (item is ICanSerializeXml && !((ICanSerializeXml)item).CanSerializeXml) {
							return false;
						}
						if (!Serializer.CanSerializeObject(item)) {
							return false;
						}
						column = cellValues.FindNextColumn(row, column);
					}
					row = cellValues.FindNextRow(row);
				}
				row = cellTags.FindNextRow(-1);
				while (row != -1) {
					column = cellTags.FindNextColumn(row, -1);
					while (0 <= column && column < columnCount2) {
						item = cellTags[row, column];
						if (item is ICanSerializeXml && !((ICanSerializeXml)item).CanSerializeXml) {
							return false;
						}
						if (!Serializer.CanSerializeObject(item)) {
							return false;
						}
						column = cellTags.FindNextColumn(row, column);
					}
					row = cellTags.FindNextRow(row);
				}
				row = cellErrorTexts.FindNextRow(-1);
				while (row != -1) {
					column = cellErrorTexts.FindNextColumn(row, -1);
					while (0 <= column && column < columnCount2) {
						item = cellErrorTexts[row, column];
						if (item is ICanSerializeXml && !((ICanSerializeXml)item).CanSerializeXml) {
							return false;
						}
						if (!Serializer.CanSerializeObject(item)) {
							return false;
						}
						column = cellErrorTexts.FindNextColumn(row, column);
					}
					row = cellErrorTexts.FindNextRow(row);
				}
				return true;
			}
		}
        /// <summary>
        /// This field allows you to specify whether to add columns and determine which columns to add in the sheet according to the column properties of the DataSource.
        /// </summary>
        [DefaultValue(true)]
		public bool AutoGenerateColumns {
			get { return AutoGenerateColumnsInternal; }
			set { AutoGenerateColumnsInternal = value; }
		}
		internal virtual bool AutoGenerateColumnsInternal {
			get { return autoGenerateColumns; }
			// Setting the current value does nothing. Otherwise the columns are rebuilt, and
			// ModelUpdated is raised for the whole model only when a data source is set.
			set {
				if (autoGenerateColumns == value) {
					return;
				}
				autoGenerateColumns = value;
				RebuildModelColumns();
				if (DataSource != null) {
					FireChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);
				}
			}
		}
		/// <summary>
		/// Without a data source this does nothing. With autoGenerateColumns set, the column count
		/// comes from the DataTable, or from Math.Max(ItemPropertyCount, 1) for a list source, or
		/// stays columnCount2. Each model column i is then bound to data column i; for example, a
		/// 4-column table gives ColumnCount 4 and model column 2 bound to data column 2. With
		/// auto-generation off, every binding is cleared.
		/// </summary>
		private void RebuildModelColumns() {
			if (DataSource != null) {
				if (autoGenerateColumns) {
					int count = columnCount2;
					DataTable dataTable = GetDataTable();
					if (dataTable != null) {
						count = dataTable.Columns.Count;
					} else {
						IList list = GetListSource();
						if (list != null) {
							count = Math.Max(ItemPropertyCount, 1);
						}
					}
					ColumnCount = count;
					for (int i = 0; i < count; i++) {
						SetModelDataColumn(i, i);
					}
					return;
				}
				columnBindings.Clear();
			}
		}
        /// <summary>
        /// This method returns the data column index bound to the specified model column.
        /// </summary>
        /// <param name="column">The 0-based model column index.</param>
		public int GetDataColumnFromModelColumn(int column) => GetDataColumnFromModelColumnInternal(column);

		/// <summary>
		/// Returns the stored ColumnSpec index, which is -1 for a name that was not found in the
		/// source. An unbound column gives -1, except when there is no DataView and a list source
		/// whose items expose no properties: then model column 0 maps to data column 0.
		/// </summary>
		internal virtual int GetDataColumnFromModelColumnInternal(int column) {
			if (columnBindings[column] == null) {
				if (GetDataView(false) == null) {
					IList list = GetListSource();
					if (list != null && ItemPropertyCount == 0 && column == 0) {
						return 0;
					}
				}
				return -1;
			}
			return ((ColumnSpec)columnBindings[column]).Index;
		}
        /// <summary>
        /// This method returns the model column index bound to the specified data column.
        /// </summary>
        /// <param name="datacolumn">The 0-based data column index.</param>
		public int GetModelColumnFromDataColumn(int datacolumn) => GetModelColumnFromDataColumnInternal(datacolumn);

		/// <summary>
		/// First finds the name of the data column, from the DataTable or from the list item
		/// properties. It then returns the first model column whose binding has that name; for
		/// example, data column 2 named "Price" bound at model column 5 gives 5. With a list source
		/// whose items expose no properties, data column 0 maps to model column 0. Otherwise the
		/// result is -1.
		/// </summary>
		internal virtual int GetModelColumnFromDataColumnInternal(int dataColumnIndex) {
			DataTable dataTable = GetDataTable();
			string text = string.Empty;
			if (dataTable != null) {
				DataColumn dataColumn = dataTable.Columns[dataColumnIndex];
				if (dataColumn != null) {
					text = dataColumn.ColumnName;
				}
			} else {
				IList list = GetListSource();
				if (list != null) {
					Type type = ItemType;
					if (ItemPropertyCount > 0) {
						PropertyDescriptorCollection propertyDescriptorCollection = GetItemProperties2(type, false);
						PropertyDescriptor propertyDescriptor = propertyDescriptorCollection[dataColumnIndex];
						if (propertyDescriptor != null) {
							text = propertyDescriptor.Name;
						}
					} else if (dataColumnIndex == 0) {
						return 0;
					}
				}
			}
			if (text != null && text.Length > 0) {
				for (int i = 0; i < columnBindings.Length; i++) {
					if (columnBindings[i] != null) {
						if (((ColumnSpec)columnBindings[i]).Name == text) {
							return i;
						}
					}
				}
			}
			return -1;
		}
        /// <summary>
        /// This method returns whether the specified model column is bound to the data source.
        /// </summary>
        /// <param name="column">The 0-based model column index.</param>
		public bool IsColumnBound(int column) => IsColumnBoundInternal(column);

		/// <summary>
		/// Out-of-range columns are not bound. With a DataTable, the binding's name must exist
		/// among its columns. With a list source, the name must match an item property, or, when
		/// items expose no properties, only column 0 counts. Without a source the result is false.
		/// </summary>
		internal virtual bool IsColumnBoundInternal(int column) {
			if (column < 0 || column >= ColumnCount) {
				return false;
			}
			var dataTable = GetDataTable();
			if (dataTable != null) {
				if (columnBindings[column] == null) {
					return false;
				}
				string columnName = ((ColumnSpec)columnBindings[column]).Name;
				DataColumn dataColumn = dataTable.Columns[columnName];
				return dataColumn != null;
			}
			IList list = GetListSource();
			if (list != null) {
				Type type = ItemType;
				if (ItemPropertyCount > 0) {
					if (columnBindings[column] == null) {
						return false;
					}
					PropertyDescriptorCollection itemPropColl = GetItemProperties2(type, false);
					string propName = ((ColumnSpec)columnBindings[column]).Name;
					PropertyDescriptor prop = itemPropColl[propName];
					return prop != null;
				} else {
					return column == 0;
				}
			}
			return false;
		}
        /// <summary>
        /// This method allows you to specify column's name for a cell specified by its row column index.
        /// </summary>
        /// <param name="column">The 0-based column.</param>
        /// <param name="columnName">The name.</param>
		public void SetModelDataColumn(int column, string columnName) => SetModelDataColumnInternal(column, columnName);

		/// <summary>
		/// Binds by name. A null or empty name removes the binding and raises ModelUpdated only if
		/// the column had a name before. A name the source lacks is still stored with Index -1 and
		/// no type, so it can be resolved later. Events fire only when the resolved name differs
		/// from the previous one. A list source whose items expose no properties stores nothing,
		/// and with no source a name-only spec is stored without any event.
		/// </summary>
		internal virtual void SetModelDataColumnInternal(int column, string columnName) {
			string text = GetDataColumnName(column);
			if (columnName == null || columnName.Length == 0) {
				columnBindings[column] = null;
				if (text != null) {
					FireChanged(-1, column, -1, 1, SheetDataModelEventType.ModelUpdated);
				}
				return;
			}
			DataTable dataTable = GetDataTable();
			if (dataTable != null) {
				DataColumn dataColumn = dataTable.Columns[columnName];
				if (dataColumn != null) {
					var spec = default(ColumnSpec);
					spec.Name = dataColumn.ColumnName;
					spec.ValueType = dataColumn.DataType;
					spec.Index = dataTable.Columns.IndexOf(dataColumn.ColumnName);
					columnBindings[column] = spec;
					if (text != dataColumn.ColumnName) {
						FireChanged(-1, column, -1, 1, SheetDataModelEventType.ModelUpdated);
					}
				} else {
					var spec = default(ColumnSpec);
					spec.Name = columnName;
					spec.ValueType = null;
					spec.Index = -1;
					columnBindings[column] = spec;
					if (text != null) {
						FireChanged(-1, column, -1, 1, SheetDataModelEventType.ModelUpdated);
					}
				}
				return;
			}
			IList list = GetListSource();
			if (list != null) {
				Type type = ItemType;
				if (ItemPropertyCount > 0) {
					PropertyDescriptorCollection propertyDescriptorCollection = GetItemProperties2(type, false);
					PropertyDescriptor propertyDescriptor = propertyDescriptorCollection[columnName];
					if (propertyDescriptor != null) {
						var spec = default(ColumnSpec);
						spec.Name = propertyDescriptor.Name;
						spec.ValueType = propertyDescriptor.PropertyType;
						spec.Index = propertyDescriptorCollection.IndexOf(propertyDescriptor);
						columnBindings[column] = spec;
						if (text != propertyDescriptor.Name) {
							FireChanged(-1, column, -1, 1, SheetDataModelEventType.ModelUpdated);
						}
					} else {
						var spec = default(ColumnSpec);
						spec.Name = columnName;
						spec.ValueType = null;
						spec.Index = -1;
						columnBindings[column] = spec;
						if (text != null) {
							FireChanged(-1, column, -1, 1, SheetDataModelEventType.ModelUpdated);
						}
					}
				}
			} else {
				var spec = default(ColumnSpec);
				spec.Name = columnName;
				spec.ValueType = null;
				spec.Index = -1;
				if (columnBindings == null) {
					columnBindings = new SparseArray2(columnCount2);
				}
				columnBindings[column] = spec;
			}
		}

		/// <summary>
		/// This method allows you to specify column's index for a cell specified by its row column index.
		/// </summary>
		/// <param name="column">The o-based model column index.</param>
		/// <param name="value">The 0-based value.</param>
		public void SetModelDataColumn(int column, int value) => SetModelDataColumnInternal(column, value);
		internal virtual void SetModelDataColumnInternal(int column, int value) {
			// The previous data index is captured before binding so that ModelUpdated is raised
			// only when the index actually changes and change events are not suppressed.
			int num = GetDataColumnFromModelColumn(column);
			BindModelColumn(column, value);
			if (num != value && !suppressChangeEvents) {
				FireChanged(-1, column, -1, 1, SheetDataModelEventType.ModelUpdated);
			}
		}

		/// <summary>
		/// Binds by data column position. An index outside the table's columns, or outside the
		/// list's item properties, throws ArgumentOutOfRangeException with a localized message.
		/// With no source, or a list whose items expose no properties, the binding is left
		/// unchanged.
		/// </summary>
		private void BindModelColumn(int column, int dataColumnIndex) {
			DataTable dataTable = GetDataTable();
			if (dataTable != null) {
				if (dataColumnIndex < 0 || dataColumnIndex >= dataTable.Columns.Count) {
					throw new ArgumentOutOfRangeException(string.Format(global::SpreadResources.Strings.GetString("RalraNo.InvalidIndex"), dataColumnIndex));
				}
				DataColumn dataColumn = dataTable.Columns[dataColumnIndex];
				if (dataColumn != null) {
					var spec = default(ColumnSpec);
					spec.Name = dataColumn.ColumnName;
					spec.ValueType = dataColumn.DataType;
					spec.Index = dataColumnIndex;
					columnBindings[column] = spec;
					return;
				}
			} else {
				IList list = GetListSource();
				if (list != null) {
					Type type = ItemType;
					if (ItemPropertyCount > 0) {
						PropertyDescriptorCollection propertyDescriptorCollection = GetItemProperties2(type, false);
						if (dataColumnIndex < 0 || dataColumnIndex >= propertyDescriptorCollection.Count) {
							throw new ArgumentOutOfRangeException(string.Format(global::SpreadResources.Strings.GetString("RalraNo.InvalidIndex"), dataColumnIndex));
						}
						PropertyDescriptor propertyDescriptor = propertyDescriptorCollection[dataColumnIndex];
						if (propertyDescriptor != null) {
							var spec = default(ColumnSpec);
							spec.Name = propertyDescriptor.Name;
							spec.ValueType = propertyDescriptor.PropertyType;
							spec.Index = dataColumnIndex;
							columnBindings[column] = spec;
						}
					}
				}
			}
		}

		/// <summary>
		/// A range covering the whole sheet refreshes the dependencies of every formula manager.
		/// Otherwise only managers whose formula ranges intersect the range are refreshed. Table
		/// column consumers are also tested against the range extended by one row; for example,
		/// rows 5 to 6 extended to rows 5 to 7, so a table formula starting at row 7 is still
		/// refreshed.
		/// </summary>
		private void InvalidateExpressionsInRange(int row, int column, int rowCount, int columnCount) {
			if (row != 0 || column != 0 || rowCount != rowCount2 || columnCount != columnCount2) {
				CellRange range = new CellRange(row, column, rowCount, columnCount);
				CellRange extendedRange = new CellRange(row, column, rowCount + 1, columnCount);
				foreach (FormulaManager manager in expressionConsumers.Values) {
					if (CellRangeListOps.AnyRangeIntersects(manager.GetFormulaCellRanges(), range)) {
						manager.UpdateAllDependencies();
					} else if (manager.Consumer is TableColumnExpressionConsumer && CellRangeListOps.AnyRangeIntersects(manager.GetFormulaCellRanges(), extendedRange)) {
						manager.UpdateAllDependencies();
					}
				}
			} else {
				foreach (FormulaManager manager in expressionConsumers.Values) {
					manager.UpdateAllDependencies();
				}
			}
		}

		/// <summary>
		/// Uses the same selection as InvalidateExpressionsInRange, including the one-row extension
		/// for table column consumers, but clears each selected manager's formula ranges and passes
		/// rebuild through.
		/// </summary>
		internal void UpdateExpressionsInRange(int row, int column, int rowCount, int columnCount, bool rebuild) {
			if (row != 0 || column != 0 || rowCount != rowCount2 || columnCount != columnCount2) {
				CellRange range = new CellRange(row, column, rowCount, columnCount);
				CellRange extendedRange = new CellRange(row, column, rowCount + 1, columnCount);
				foreach (FormulaManager manager in expressionConsumers.Values) {
					if (CellRangeListOps.AnyRangeIntersects(manager.GetFormulaCellRanges(), range)) {
						manager.ClearAllFormulaRanges(rebuild);
					} else if (manager.Consumer is TableColumnExpressionConsumer && CellRangeListOps.AnyRangeIntersects(manager.GetFormulaCellRanges(), extendedRange)) {
						manager.ClearAllFormulaRanges(rebuild);
					}
				}
			} else {
				foreach (FormulaManager manager in expressionConsumers.Values) {
					manager.ClearAllFormulaRanges(rebuild);
				}
			}
		}

		/// <summary>
		/// Returns null when the consumer has no registered manager instead of throwing.
		/// </summary>
		internal FormulaManager FindConsumerEntry(IExpressionConsumer consumer) {
			FormulaManager manager;
			if (!expressionConsumers.TryGetValue(consumer, out manager)) {
				return null;
			}
			return manager;
		}
		#endregion
	}
}
