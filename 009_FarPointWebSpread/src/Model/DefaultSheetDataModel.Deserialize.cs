/*
 * Reads a saved sheet back from XML, reports whether stored cell values and tags can be written as
 * XML, maps model columns to columns or item properties of a bound data source, and keeps the
 * calculation objects behind cell, row and column formulas. Deserialize walks the reader node by
 * node, using per-element flags to route text. It stores formulas and named expressions in load
 * arrays instead of applying them, then builds row indexes from the data source and rebinds
 * columns by name. Column binding fills the shared columns sparse array with ColumnInfo entries
 * and raises ModelUpdated when a mapping changes. Calc objects are created lazily and handed to
 * calcController by helpers that scan the sparse formula tables within a block.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using FarPoint.CalcEngine;
using System.Xml;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.IO;
using System.Globalization;
using System.Security;
using System.Collections.Generic;

namespace FarPoint.Web.Spread.Model
{
	/// <summary>
	/// Default Sheet Data Model.
	/// </summary>
	public partial class DefaultSheetDataModel : BaseSheetDataModel, IArraySupport, IChildModelSupport, IDataKeySupport
		, IRangeSupport, IExpressionSupport, IExpressionSupport2, ICalculationSupport, IIterationSupport
		, ICustomFunctionSupport, ICustomFunctionSupport2, ICustomNameSupport, ICustomNameSupport2, ISerializable
		, ICanSerializeXml, ISerializeSupport, ISerializeData, IUnboundRowSupport, IEditableObjectSupport, IDataSourceSupport
		, IAggregationSupport, INameSupport
		, IItemTypeSupport
	{
		#region ISerializeData Members

		/// <summary>
		/// Returns false as soon as the root lacks rows or columns, or a Row, Column or Cell
		/// element lacks its index attributes; otherwise it consumes the reader to its end and
		/// returns true.
		/// </summary>
		[SecurityPermission(SecurityAction.Demand, Unrestricted = true)]
		public bool Deserialize(XmlNodeReader r)
		{
			// Cleared when a nested Serializer call has already moved the reader past the element
			// it read, so the loop checks the current node instead of reading over it.
			bool readNext = true;
			// Each flag is set on an element's start tag and cleared on its end tag; Text nodes go
			// to the first flag that is set, so a value is applied only while the reader is inside
			// that element.
			bool itemTypeStart = false;
			bool referenceStyleStart = false;
			bool iterationStart = false;
			bool maxitrsStart = false;
			bool maxChangeStart = false;
			bool rowsStart = false;
			bool rowStart = false;
			bool colsStart = false;
			bool colStart = false;
			bool colInfoStart = false;
			bool cellsStart = false;
			bool cellStart = false;
			bool customFunctionsStart = false;

			bool namedExpsStart = false;
			bool namedExpStart = false;

			bool sheetNameStart = false;
			bool autoCalculationStart = false;
			bool autoGenerateColumnsStart = false;

			bool columnDataTypeStart = false;
			bool columnAggTypeStart = false;

			// Hold the current Row, Column or Cell indexes; a -1 in one of them marks a whole-row
			// or whole-column context for Formula elements.
			int row = 0;
			int col = 0;

			string colName = null;
			string name = null;

			Type dataType;
			object o;

			// Restored after the loop, so a ReferenceStyle element in the XML takes effect only
			// once the whole sheet has been read under R1C1.
			ReferenceStyle savedCurrentReferenceStyle = calcController.ReferenceStyle;
			// Named expressions are keyed without regard to case under the current culture, so two
			// names that differ only in case make Add throw ArgumentException.
			Hashtable names = new Hashtable(StringComparer.Create(CultureInfo.CurrentCulture, true));

			calcController.ReferenceStyle = ReferenceStyle.R1C1;
			if (r.MoveToAttribute("rows"))
				RowCount = XmlConvert.ToInt32((string)r.Value);
			else
				return false;
			if (r.MoveToAttribute("columns"))
				ColumnCount = XmlConvert.ToInt32((string)r.Value);
			else
				return false;

			// Sized from the counts just read; formula strings are only collected here and are
			// applied later by other code.
			loadRowFormulas = new SparseArray(RowCount);
			loadColumnFormulas = new SparseArray(ColumnCount);
			loadCellFormulas = new SparseMatrix(RowCount, ColumnCount);

			while (true)
			{
				if (readNext)
				{
					if (!r.Read())
						break;
				}
				else
					readNext = true;
				switch (r.NodeType)
				{
					case XmlNodeType.Element:
						// An empty SheetName element yields no Text node, so its flag is not set.
						if (r.Name.Equals("SheetName") && !r.IsEmptyElement)
						{
							sheetNameStart = true;
						}
						else if (r.Name.Equals("AutoCalculation"))
						{
							autoCalculationStart = true;
						}
						else if (r.Name.Equals("AutoGenerateColumns"))
						{
							autoGenerateColumnsStart = true;
						}
						else if (r.Name.Equals("RowIndexes"))
						{
							// The nested deserializer leaves the reader on the following node,
							// hence readNext is cleared.
							object node = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ArrayList));
							if (node != null)
							{
								rowIndexes = (ArrayList)node;
							}
							readNext = false;
						}
						else if (r.Name.Equals("DataSource"))
						{
							object node = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(object));
							if (node != null)
							{
								dataSource = node;
							}
							readNext = false;
						}
						else if (r.Name.Equals("DataMember"))
						{
							dataMember = Serializer.DeserializeString(r);
						}
						else if (r.Name.Equals("DataKeyField"))
						{
							object node = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(object));
							if (node != null)
							{
								DataKeyField = node;
							}
							readNext = false;
						}
						else if (r.Name.Equals("ItemType"))
						{
							itemTypeStart = true;
						}
						else if (r.Name.Equals("ReferenceStyle"))
						{
							referenceStyleStart = true;
						}
						else if (r.Name.Equals("Iteration"))
						{
							iterationStart = true;
						}
						else if (r.Name.Equals("MaximumIterations"))
						{
							maxitrsStart = true;
						}
						else if (r.Name.Equals("MaximumChange"))
						{
							maxChangeStart = true;
						}
						else if (r.Name.Equals("Rows"))
						{
							rowsStart = true;
						}
						else if (rowsStart && r.Name.Equals("Row"))
						{
							// Setting col to -1 makes any Formula inside this Row a row formula;
							// for example Row index 3 sends its formula to loadRowFormulas[3].
							rowStart = true;
							if (r.MoveToAttribute("index"))
								row = XmlConvert.ToInt32((string)r.Value);
							else
								return false;
							col = -1;
						}
						else if (r.Name.Equals("Columns"))
						{
							colsStart = true;
						}
						else if (colsStart && r.Name.Equals("Column"))
						{
							colStart = true;
							// Setting row to -1 makes any Formula inside this Column a column
							// formula.
							if (r.MoveToAttribute("index"))
								col = XmlConvert.ToInt32((string)r.Value);
							else
								return false;
							row = -1;
						}
						else if (colStart && r.Name.Equals("ColumnInfo"))
						{
							colInfoStart = true;
						}
						else if (colInfoStart && r.Name.Equals("ColumnName"))
						{
							colName = Serializer.DeserializeString(r);
							// Creates the entry with no data type; a later DataType element
							// replaces it under the same name.
							columns[col] = new ColumnInfo(colName, null);
						}
						else if (colInfoStart && r.Name.Equals("DataType"))
						{
							columnDataTypeStart = true;
						}
						else if (r.Name.Equals("Cells"))
						{
							cellsStart = true;
						}
						else if (cellsStart && r.Name.Equals("Cell") && !r.IsEmptyElement)
						{
							cellStart = true;
							// Both lower-case and capitalized attribute names are accepted for
							// cell coordinates.
							if (r.MoveToAttribute("row") || r.MoveToAttribute("Row"))
								row = XmlConvert.ToInt32((string)r.Value);
							else
								return false;
							if (r.MoveToAttribute("column") || r.MoveToAttribute("Column"))
								col = XmlConvert.ToInt32((string)r.Value);
							else
								return false;
						}
						else if (cellStart && r.Name.Equals("CalcError"))
						{

							CalcError error = null;
							// Steps onto the element's text; an unparsable value makes continue go
							// back to the loop, which reads on, and the cell value is left
							// unchanged.
							r.Read();
							if (!CalcError.TryParse(r.Value, out error))
								continue;

							SetValue(row, col, error);
						}
						else if (cellStart && r.Name.Equals("Data"))
						{
							try
							{
								o = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(object));
							}
							catch (FileNotFoundException ex)
							{
								// When loading the value fails because the FarPoint.CalcEngine
								// assembly cannot be found, the value is dropped; any other
								// missing file is rethrown.
								if (ex.FileName.Equals("FarPoint.CalcEngine"))
									o = null;
								else
									throw ex;
							}
							if (o != null)
							{
								SetValue(row, col, o);
							}
							readNext = false;
						}
						else if ((cellStart || colStart || rowStart) && r.Name.Equals("Formula"))
						{
							// Routes by the current context: inside a Cell both indexes are set,
							// inside a Row col is -1, inside a Column row is -1.
							if (row >= 0 && col >= 0)
							{
								loadCellFormulas[row, col] = Serializer.DeserializeString(r);
							}
							else if (row >= 0 && col < 0)
							{
								loadRowFormulas[row] = Serializer.DeserializeString(r);
							}
							else if (col >= 0)
							{
								loadColumnFormulas[col] = Serializer.DeserializeString(r);
							}
						}
						else if (cellStart && r.Name.Equals("Note"))
						{
							SetNote(row, col, Serializer.DeserializeString(r));
						}
						else if (cellStart && r.Name.Equals("Tag"))
						{
							o = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(object));
							if (o != null)
							{
								SetTag(row, col, o);
							}
							readNext = false;
						}
						else if (r.Name.Equals("CustomFunctions"))
						{
							customFunctionsStart = true;
						}
						else if (customFunctionsStart && r.Name.Equals("CustomFunction"))
						{
							o = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(FunctionInfo));
							if (o != null)
							{
								AddCustomFunction((FunctionInfo)o);
							}
							readNext = false;
						}
						else if (r.Name.Equals("NamedExpressions"))
						{
							namedExpsStart = true;
						}
						else if (namedExpsStart && r.Name.Equals("NamedExpression"))
						{
							namedExpStart = true;
						}
						else if (namedExpStart && r.Name.Equals("Name"))
						{
							name = Serializer.DeserializeString(r);
						}
						else if (namedExpStart && r.Name.Equals("Value"))
						{
							string exp = Serializer.DeserializeString(r);
							// The Name element must precede Value, because the name read last is
							// used as the key.
							names.Add(name, exp);
							// The name is registered first with no expression; the expression text
							// stays in names and reaches loadNames and loadValues when
							// NamedExpressions closes.
							AddCustomName(name, null, 0, 0); //add placeholders for custom names to be deserialized later.
						}
						else if (colStart && r.Name.Equals("ColumnAggType"))
						{
							columnAggTypeStart = true;
						}
						break;
					case XmlNodeType.Text:
						if (sheetNameStart)
						{
							Name = r.Value;
						}
						else if (autoCalculationStart)
						{
							// Lower-casing lets values such as "True" pass XmlConvert.ToBoolean,
							// which accepts only "true", "false", "1" and "0".
							AutoCalculation = XmlConvert.ToBoolean((string)r.Value.ToLower(CultureInfo.InvariantCulture));
						}
						else if (autoGenerateColumnsStart)
						{
							AutoGenerateColumns = XmlConvert.ToBoolean((string)r.Value.ToLower(CultureInfo.InvariantCulture));
						}
						else if (itemTypeStart)
						{
							try
							{
								// Expects "assembly:type"; the type is looked up by name first and
								// the named assembly is loaded only if that fails. Any exception,
								// including a value without a colon, is ignored, leaving
								// isNullable unchanged.
								var info = r.Value.Split(':');
								var assemblyName = info[0];
								var typeName = info[1];

								itemType = Type.GetType(typeName);

								if (itemType == null)
								{
									var assembly = Assembly.Load(assemblyName);
									itemType = assembly.GetType(typeName);
								}

								isNullable = IsNullable(itemType);
							}
							catch (Exception){}
						}
						else if (columnDataTypeStart)
						{
							// Same "assembly:type" format as ItemType, but with no catch, so a
							// malformed value or an assembly that fails to load throws out of
							// Deserialize.
							string[] info = r.Value.Split(':');
							string assemblyName = info[0];
							string typeName = info[1];

							dataType = Type.GetType(typeName);
							if (dataType == null)
							{
								Assembly assembly = Assembly.Load(assemblyName);
								dataType = assembly.GetType(typeName);
							}
							columns[col] = new ColumnInfo(colName, dataType);
						}
						else if (referenceStyleStart)
						{
							// Replaces the saved style rather than the live one, so parsing
							// continues under R1C1 and the loaded style is set after the loop.
							savedCurrentReferenceStyle = (ReferenceStyle)Serializer.DeserializeEnumValue(r.Value, typeof(ReferenceStyle));
						}
						else if (iterationStart)
						{
							Iteration = XmlConvert.ToBoolean((string)r.Value.ToLower(CultureInfo.InvariantCulture));
						}
						else if (maxitrsStart)
						{
							MaximumIterations = XmlConvert.ToInt32((string)r.Value);
						}
						else if (maxChangeStart)
						{
							MaximumChange = XmlConvert.ToDouble((string)r.Value);
						}
						else if (columnAggTypeStart)
						{
							columnAggTypes[col] = Serializer.DeserializeEnumValue(r.Value, typeof(AggregationType));
						}
						break;
					case XmlNodeType.EndElement:
						// The first branch whose flag is set and whose name matches clears that
						// flag, so an end tag of an element that is not tracked changes nothing.
						if (sheetNameStart && r.Name.Equals("SheetName"))
							sheetNameStart = false;
						else if (autoCalculationStart && r.Name.Equals("AutoCalculation"))
							autoCalculationStart = false;
						else if (autoGenerateColumnsStart && r.Name.Equals("AutoGenerateColumns"))
							autoGenerateColumnsStart = false;
						else if (itemTypeStart && r.Name.Equals("ItemType"))
							itemTypeStart = false;
						else if (referenceStyleStart && r.Name.Equals("ReferenceStyle"))
							referenceStyleStart = false;
						else if (iterationStart && r.Name.Equals("Iteration"))
							iterationStart = false;
						else if (maxitrsStart && r.Name.Equals("MaximumIterations"))
							maxitrsStart = false;
						else if (maxChangeStart && r.Name.Equals("MaximumChange"))
							maxChangeStart = false;
						else if (rowsStart && r.Name.Equals("Rows"))
							rowsStart = false;
						else if (rowStart && r.Name.Equals("Row"))
							rowStart = false;
						else if (colsStart && r.Name.Equals("Columns"))
							colsStart = false;
						else if (colInfoStart && r.Name.Equals("ColumnInfo"))
							colInfoStart = false;
						else if (columnDataTypeStart && r.Name.Equals("DataType"))
							columnDataTypeStart = false;
						else if (colStart && r.Name.Equals("Column"))
							colStart = false;
						else if (cellStart && r.Name.Equals("Cell"))
							cellStart = false;
						else if (customFunctionsStart && r.Name.Equals("CustomFunctions"))
							customFunctionsStart = false;
						else if (namedExpStart && r.Name.Equals("NamedExpression"))
							namedExpStart = false;
						else if (namedExpsStart && r.Name.Equals("NamedExpressions"))
						{
							// Copies the collected pairs into parallel arrays; a Hashtable
							// enumerates Keys and Values in the same order, so loadNames[i] pairs
							// with loadValues[i].
							namedExpsStart = false;
							if (names != null)
							{
								if (names.Count > 0)
								{
									loadNames = new string[names.Count];
									loadValues = new string[names.Count];
									names.Keys.CopyTo(loadNames, 0);
									names.Values.CopyTo(loadValues, 0);
								}
							}
						}
						else if (columnAggTypeStart)
						{
							columnAggTypeStart = false;
						}
						break;
				}
			}
			// Restores the caller's style, or the one read from a ReferenceStyle element.
			calcController.ReferenceStyle = savedCurrentReferenceStyle;

			if (dataSource != null)
			{
				// Only when no RowIndexes were saved: identity indexes are built from the source's
				// row count, for example a view of 5 rows gives 0 to 4. If neither a view nor a
				// list is found, rowCount keeps its earlier value.
				if (rowIndexes.Count == 0)
				{
					var dataView = GetDataView();
					if (dataView != null)
					{
						rowCount = dataView.Count;
					}
					else
					{
						var listSource = GetListSource();
						if (listSource != null)
						{
							rowCount = listSource.Count;
						}
					}
					for (int i = 0; i < rowCount; i++)
						rowIndexes.Add(i);
				}
			}

			//after datasource is set.
			for (int i = 0; i < columns.DataLength; i++)
			{
				// Runs after the data source is restored so that each saved column name can
				// resolve to a table column or item property and pick up its type and index.
				if (columns[i] is ColumnInfo)
				{
					ColumnInfo c = (ColumnInfo)columns[i];
					SetModelDataColumn(i, c.ColumnName);
				}
			}
			return true;
		}

		#endregion

		#region ISupportXmlSerializable Members

		/// <summary>
		/// Scans only non-empty entries of the value and tag tables within columnCount and returns
		/// false at the first object that reports it cannot be written as XML or that Serializer
		/// rejects; a sheet with no values or tags returns true.
		/// </summary>
		public bool CanSerializeXml
		{
			get
			{
				int r = table.NextNonEmptyRow(-1);

				while (r != -1)
				{
				    int c = table.NextNonEmptyColumnInRow(r, -1);

					// NextNonEmptyColumnInRow returns -1 when the row has no more entries, which
					// ends the inner loop.
					while ((0 <= c) && (c < this.columnCount))
					{
						object data = table[r, c];
                        if (data is ICanSerializeXml && !((ICanSerializeXml)data).CanSerializeXml)
							return false;
                        if (!Serializer.CanSerializeObject(data))
                            return false;
					    c = table.NextNonEmptyColumnInRow(r, c);
					}
					r = table.NextNonEmptyRow(r);
				}

				r = celltags.NextNonEmptyRow(-1);
				while (r != -1)
				{
					int c = celltags.NextNonEmptyColumnInRow(r, -1);
					while (0 <= c && c < columnCount)
					{
						object data = celltags[r, c];
						if (data is ICanSerializeXml && !((ICanSerializeXml)data).CanSerializeXml)
							return false;
                        if (!Serializer.CanSerializeObject(data))
                            return false;
						c = celltags.NextNonEmptyColumnInRow(r, c);
					}
					r = celltags.NextNonEmptyRow(r);
				}

				return true;
			}
		}

		#endregion

		#region Source Generation data

		/// <summary>
		/// Unchanged values return at once. Turning it on with a data source sets ColumnCount from
		/// the DataTable, or from the item property count for a list, otherwise keeping the current
		/// count, and binds model column i to data column i. Turning it off with a data source
		/// clears all column mappings.
		/// </summary>
		[DefaultValue(true)]
		public bool AutoGenerateColumns
		{
			get
			{
				return autoGenerateColumns;
			}
			set
			{
				if (autoGenerateColumns == value)
					return;

				autoGenerateColumns = value;
	
				if (DataSource != null && autoGenerateColumns)
				{
					int count = columnCount;
					DataTable table = GetDataTable();
					if (table != null)
					{
						count = table.Columns.Count;
					}
					else
					{
						IList list = GetListSource();
						if (list != null)
						{
							// A list whose items expose no properties still gets one column, for
							// example a list of integers gives Math.Max(0, 1) = 1.
							count = Math.Max(ItemPropertyCount, 1);
						}
					}

					ColumnCount = count;
					for (int i = 0; i < count; i++)
						SetModelDataColumn(i, i);
				}
				else if (DataSource != null)
				{
					columns.Clear();
				}

				if (DataSource != null)
				{
					// Signals the whole model because both branches above can change every column
					// mapping.
					FireChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);
				}
			}
		}

		/// <summary>
		/// Returns the data column index stored in the column's ColumnInfo, which is -1 for a name
		/// that did not resolve. An unmapped column gives -1, except column 0 of a list source
		/// whose items have no properties, which maps to 0.
		/// </summary>
		public int GetDataColumnFromModelColumn(int column)
		{
			if (columns[column] == null)
			{
				if (GetDataView(false) == null)
				{
					var listSource = GetListSource();
					if (listSource != null)
					{
						if (ItemPropertyCount == 0)
						{
							if (column == 0)
							{
								return 0;
							}
						}
					}
				}
				return -1;
			}
			return ((ColumnInfo)columns[column]).Index; 
		}

        /// <summary>
        /// Looks up the data column's name, then returns the first model column whose ColumnInfo
        /// has that name, or -1. For a list whose items have no properties, data column 0 maps
        /// straight to model column 0 without a name search.
        /// </summary>
        public int GetModelColumnFromDataColumn(int datacolumn)
        {
			DataTable dataTable = GetDataTable();

			string name = string.Empty;
			if (dataTable != null)
			{
				DataColumn dc = dataTable.Columns[datacolumn];
				if (dc != null)
				{
					name = dc.ColumnName;
				}
			}
			else
			{
				IList list = GetListSource();
				if (list != null)
				{
					var itemType = ItemType;
					if (ItemPropertyCount > 0)
					{
						var pdc = GetProperties(itemType, false);
						var propertyDescriptor = pdc[datacolumn];
						if (propertyDescriptor != null)
						{
							name = propertyDescriptor.Name;
						}
					}
					else if (datacolumn == 0)
					{
						return 0;
					}
				}
			}

			if (name != null && name.Length > 0)
			{
				for (int j = 0; j < columns.Length; j++)
				{
					if (columns[j] != null)
					{
						if (((ColumnInfo)columns[j]).ColumnName == name)
						{
							return j;
						}
					}
				}
			}
			return -1;
        }

		/// <summary>
		/// True only when the column's stored name still resolves to a DataTable column or an item
		/// property; a list whose items have no properties binds only column 0, and with no data
		/// source the answer is false.
		/// </summary>
		public bool IsColumnBound(int column)
		{
			if (column < 0 || column >= ColumnCount)
				return false;

			var table = GetDataTable();
			if (table != null)
			{
				if (columns[column] == null)
					return false;

				ColumnInfo ci = (ColumnInfo)columns[column];
				string name = ci.ColumnName;
				DataColumn dc = table.Columns[name];
				return dc != null;
			}
			else
			{
				IList listSource = GetListSource();
				if (listSource != null)
				{
					var itemType = ItemType;
					if (ItemPropertyCount > 0)
					{
						if (columns[column] == null)
							return false;

						var pdc = GetProperties(itemType, false);
						string name = ((ColumnInfo)columns[column]).ColumnName;
						var propertyDescriptor = pdc[name];
						return propertyDescriptor != null;
					}
					else
					{
						return column == 0;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Binds a model column by name. A null or empty name removes the mapping. A name the
		/// source does not know is still stored with Index -1 and no type, so it can resolve later.
		/// With no data source a placeholder is stored without raising an event; with a list whose
		/// items have no properties nothing is stored.
		/// </summary>
		public void SetModelDataColumn(int column, string columnName)
		{
			string oldName = GetDataColumnName(column);
			if (columnName == null || columnName.Length == 0)
			{
				columns[column] = null;
				// Raises an event only if the column was previously mapped.
				if (oldName != null)
					FireChanged(-1, column, -1, 1, SheetDataModelEventType.ModelUpdated);
				return;
			}

			DataTable table = GetDataTable();
			if (table != null)
			{
				DataColumn dc = table.Columns[columnName];
				if (dc != null)
				{
					ColumnInfo ci = new ColumnInfo();
					ci.ColumnName = dc.ColumnName;
					ci.DataType = dc.DataType;
					// Index is the position of the column in the table, which
					// GetDataColumnFromModelColumn returns.
					ci.Index = table.Columns.IndexOf(dc.ColumnName);
					columns[column] = ci;

					if (oldName != dc.ColumnName)
					{
						FireChanged(-1, column, -1, 1, SheetDataModelEventType.ModelUpdated);
					}
				}
				else
				{
					ColumnInfo ci = new ColumnInfo();
					ci.ColumnName = columnName;
					ci.DataType = null;
					ci.Index = -1;
					columns[column] = ci;
					// Raised whenever an old name existed, even if it equals the unresolved name
					// just stored.
					if (oldName != null)
					{
						FireChanged(-1, column, -1, 1, SheetDataModelEventType.ModelUpdated);
					}
				}
				return;
			}

			IList listSource = GetListSource();
			if (listSource != null)
			{
				Type itemType = ItemType;
				if (ItemPropertyCount > 0)
				{
					PropertyDescriptorCollection pdc = GetProperties(itemType, false);
					PropertyDescriptor pd = pdc[columnName];
					if (pd != null)
					{
						ColumnInfo ci = new ColumnInfo();
						ci.ColumnName = pd.Name;
						ci.DataType = pd.PropertyType;
						// Index is the property's position in the descriptor collection, matching
						// the index that SetModelDataColumnImp takes.
						ci.Index = pdc.IndexOf(pd);
						columns[column] = ci;

						if (oldName != pd.Name)
						{
							FireChanged(-1, column, -1, 1, SheetDataModelEventType.ModelUpdated);
						}
					}
					else
					{
						ColumnInfo ci = new ColumnInfo();
						ci.ColumnName = columnName;
						ci.DataType = null;
						ci.Index = -1;
						columns[column] = ci;
						if (oldName != null)
						{
							FireChanged(-1, column, -1, 1, SheetDataModelEventType.ModelUpdated);
						}
					}
				}
			}
			else
			{
				ColumnInfo ci = new ColumnInfo();
				ci.ColumnName = columnName;
				ci.DataType = null;
				ci.Index = -1;
				// The columns array may not exist yet when no data source is set, so it is created
				// at the current column count.
				if (columns == null)
				{
					columns = new SparseArray(columnCount);
				}
				columns[column] = ci;
			}
		}

        /// <summary>
        /// Binds a model column by data column index and raises ModelUpdated only when the index
        /// changes; for example moving column 2 from data column 1 to 3 raises it, and setting 1
        /// again does not.
        /// </summary>
        public void SetModelDataColumn(int column, int value)
        {
			int oldDataColumn = GetDataColumnFromModelColumn(column);

			SetModelDataColumnImp(column, value);

			if (oldDataColumn != value)
			{
				FireChanged(-1, column, -1, 1, SheetDataModelEventType.ModelUpdated);
			}
        }

        private void SetModelDataColumnImp(int column, int value)
        {
			DataTable table = GetDataTable();
			if (table != null)
			{
				// An index outside the table's columns throws before any mapping changes.
				if (value < 0 || value >= table.Columns.Count)
					throw new ArgumentOutOfRangeException(value + " is not a valid index.");

				DataColumn dc = table.Columns[value];
				if (dc != null)
				{
					ColumnInfo ci = new ColumnInfo();
					ci.ColumnName = dc.ColumnName;
					ci.DataType = dc.DataType;
					ci.Index = value;
					columns[column] = ci;
				}
				return;
			}

			IList list = GetListSource();
			if (list != null)
			{
				Type itemType = ItemType;
				// With a list whose items have no properties, or with no data source, nothing is
				// stored.
				if (ItemPropertyCount > 0)
				{
					var pdc = GetProperties(itemType, false);
					if (value < 0 || value >= pdc.Count)
						throw new ArgumentOutOfRangeException(value + " is not a valid index.");

					var pd = pdc[value];
					if (pd != null)
					{
						ColumnInfo ci = new ColumnInfo();

						ci.ColumnName = pd.Name;
						ci.DataType = pd.PropertyType;
						ci.Index = value;
						columns[column] = ci;
					}
				}
			}
        }

		#endregion

		/// <summary>
		/// Negative indexes give null even when create is true; a created CellCalc is kept in
		/// cellCalcTable so later calls return the same object.
		/// </summary>
		internal CellCalc GetCellCalc(int row, int column, bool create)
		{
			CellCalc calc = null;
			if (0 <= row && 0 <= column)
			{
				calc = (CellCalc)cellCalcTable[row, column];
				if (create && calc == null)
				{
					calc = new CellCalc(this, row, column);
					cellCalcTable[row, column] = calc;
				}
			}
			return calc;
		}

        /// <summary>
        /// Same lazy pattern as GetCellCalc, keyed by row in rowCalcTable.
        /// </summary>
        internal RowCalc GetRowCalc(int row, bool create)
		{
			RowCalc calc = null;
			if (0 <= row)
			{
				calc = (RowCalc)rowCalcTable[row];
				if (create && calc == null)
				{
					calc = new RowCalc(this, row);
					rowCalcTable[row] = calc;
				}
			}
			return calc;
		}

        /// <summary>
        /// Same lazy pattern as GetCellCalc, keyed by column in columnCalcTable.
        /// </summary>
        internal ColumnCalc GetColumnCalc(int column, bool create)
		{
			ColumnCalc calc = null;
			if (0 <= column)
			{
				calc = (ColumnCalc)columnCalcTable[column];
				if (create && calc == null)
				{
					calc = new ColumnCalc(this, column);
					columnCalcTable[column] = calc;
				}
			}
			return calc;
		}

		/// <summary>
		/// A single RangesCalc serves the whole sheet and is created only on request.
		/// </summary>
		internal RangesCalc GetRangesCalc(bool create)
		{
			if (create && rangesCalc == null)
			{
				rangesCalc = new RangesCalc(this);
			}
			return rangesCalc;
		}

		/// <summary>
		/// Visits only non-empty cells of the block in cellFormulas; for row=2 and rowCount=3 rows
		/// 2 to 4 are scanned. A CellCalc is created for each formula cell if needed and queued for
		/// adjustment.
		/// </summary>
		private void AddCellsToAdjust(int row, int column, int rowCount, int columnCount)
		{
			int r = cellFormulas.FirstNonEmptyRow(row);
			while (r != -1 && r < row + rowCount)
			{
				int c = cellFormulas.FirstNonEmptyColumnInRow(r, column);
				while (c != -1 && c < column + columnCount)
				{
					if (cellFormulas[r, c] != null)
					{
						CellCalc calc = GetCellCalc(r, c, true);
						calcController.AddAdjustCell(calc);
					}
					c = cellFormulas.NextNonEmptyColumnInRow(r, c);
				}
				r = cellFormulas.NextNonEmptyRow(r);
			}
		}

		/// <summary>
		/// Queues a RowCalc for each row in the block that has a row formula.
		/// </summary>
		private void AddRowsToAdjust(int row, int rowCount)
		{
			int r = rowFormulas.FirstNonEmptyIndex(row);
			while (r != -1 && r < row + rowCount)
			{
				if (rowFormulas[r] != null)
				{
					RowCalc calc = GetRowCalc(r, true);
					calcController.AddAdjustRow(calc);
				}
				r = rowFormulas.NextNonEmptyIndex(r);
			}
		}

		/// <summary>
		/// Queues a ColumnCalc for each column in the block that has a column formula.
		/// </summary>
		private void AddColumnsToAdjust(int column, int columnCount)
		{
			int c = columnFormulas.FirstNonEmptyIndex(column);
			while (c != -1 && c < column + columnCount)
			{
				if (columnFormulas[c] != null)
				{
					ColumnCalc calc = GetColumnCalc(c, true);
					calcController.AddAdjustColumn(calc);
				}
				c = columnFormulas.NextNonEmptyIndex(c);
			}
		}

        /// <summary>
        /// Asks existing calc objects in the block to queue their listeners for adjustment,
        /// creating none. A -1 row or column stands for every row or column, so each of the four
        /// branches picks which tables to walk and how far.
        /// </summary>
        private void AddDependentsToAdjust(int row, int column, int rowCount, int columnCount)
		{
			if (0 <= row && 0 <= column)
			{
				int r = cellCalcTable.FirstNonEmptyRow(row);
				while (r != -1 && r < row + rowCount)
				{
					int c = cellCalcTable.FirstNonEmptyColumnInRow(r, column);
					while (c != -1 && c < column + columnCount)
					{
						CellCalc calc = GetCellCalc(r, c, false);
						if (calc != null)
						{
							calc.AddListenersToAdjust();
						}
						c = cellCalcTable.NextNonEmptyColumnInRow(r, c);
					}
					r = cellCalcTable.NextNonEmptyRow(r);
				}

				r = rowCalcTable.FirstNonEmptyIndex(row);
				while (r != -1 && r < row + rowCount)
				{
					RowCalc calc = GetRowCalc(r, false);
					if (calc != null)
					{
						// A row formula is told about each column of the block, for example
						// columns 4 and 5 when column=4 and columnCount=2.
						for (int c = column; c < column + columnCount; c++)
						{
							calc.AddListenersToAdjust(c);
						}
					}
					r = rowCalcTable.NextNonEmptyIndex(r);
				}

				int c2 = columnCalcTable.FirstNonEmptyIndex(column);
				while (c2 != -1 && c2 < column + columnCount)
				{
					ColumnCalc calc = GetColumnCalc(c2, false);
					if (calc != null)
					{
						for (int r2 = row; r2 < row + rowCount; r2++)
						{
							calc.AddListenersToAdjust(r2);
						}
					}
					c2 = columnCalcTable.NextNonEmptyIndex(c2);
				}

				if (rangesCalc != null)
					rangesCalc.AddListenersToAdjust(row, column, rowCount, columnCount);
			}
			else if (0 <= row && column == -1)
			{
				// Whole rows: every column up to columnCount is scanned, row calcs get -1 for all
				// columns, and column calcs are skipped.
				int r = cellCalcTable.FirstNonEmptyRow(row);
				while (r != -1 && r < row + rowCount)
				{
					int c = cellCalcTable.FirstNonEmptyColumnInRow(r, 0);
					while (c != -1 && c < this.columnCount)
					{
						CellCalc calc = GetCellCalc(r, c, false);
						if (calc != null)
						{
							calc.AddListenersToAdjust();
						}
						c = cellCalcTable.NextNonEmptyColumnInRow(r, c);
					}
					r = cellCalcTable.NextNonEmptyRow(r);
				}

				r = rowCalcTable.FirstNonEmptyIndex(row);
				while (r != -1 && r < row + rowCount)
				{
					RowCalc calc = GetRowCalc(r, false);
					if (calc != null)
					{
						calc.AddListenersToAdjust(-1);
					}
					r = rowCalcTable.NextNonEmptyIndex(r);
				}

				if (rangesCalc != null)
					rangesCalc.AddListenersToAdjust(row, column, rowCount, columnCount);
			}
			else if (row == -1 && 0 <= column)
			{
				// Whole columns: every row up to rowCount is scanned, column calcs get -1 for all
				// rows, and row calcs are skipped.
				int r = cellCalcTable.FirstNonEmptyRow(0);
				while (r != -1 && r < this.rowCount)
				{
					int c = cellCalcTable.FirstNonEmptyColumnInRow(r, column);
					while (c != -1 && c < column + columnCount)
					{
						CellCalc calc = GetCellCalc(r, c, false);
						if (calc != null)
						{
							calc.AddListenersToAdjust();
						}
						c = cellCalcTable.NextNonEmptyColumnInRow(r, c);
					}
					r = cellCalcTable.NextNonEmptyRow(r);
				}

				int c2 = columnCalcTable.FirstNonEmptyIndex(column);
				while (c2 != -1 && c2 < column + columnCount)
				{
					ColumnCalc calc = GetColumnCalc(c2, false);
					if (calc != null)
					{
						calc.AddListenersToAdjust(-1);
					}
					c2 = columnCalcTable.NextNonEmptyIndex(c2);
				}

				if (rangesCalc != null)
					rangesCalc.AddListenersToAdjust(row, column, rowCount, columnCount);
			}
			else if (row == -1 && column == -1)
			{
				// Whole sheet: every cell, row and column calc within the sheet's counts is asked
				// with -1.
				int r = cellCalcTable.FirstNonEmptyRow(0);
				while (r != -1 && r < this.rowCount)
				{
					int c = cellCalcTable.FirstNonEmptyColumnInRow(r, 0);
					while (c != -1 && c < this.columnCount)
					{
						CellCalc calc = GetCellCalc(r, c, false);
						if (calc != null)
						{
							calc.AddListenersToAdjust();
						}
						c = cellCalcTable.NextNonEmptyColumnInRow(r, c);
					}
					r = cellCalcTable.NextNonEmptyRow(r);
				}

				r = rowCalcTable.FirstNonEmptyIndex(0);
				while (r != -1 && r < this.rowCount)
				{
					RowCalc calc = GetRowCalc(r, false);
					if (calc != null)
					{
						calc.AddListenersToAdjust(-1);
					}
					r = rowCalcTable.NextNonEmptyIndex(r);
				}

				int c2 = columnCalcTable.FirstNonEmptyIndex(0);
				while (c2 != -1 && c2 < this.columnCount)
				{
					ColumnCalc calc = GetColumnCalc(c2, false);
					if (calc != null)
					{
						calc.AddListenersToAdjust(-1);
					}
					c2 = columnCalcTable.NextNonEmptyIndex(c2);
				}

				if (rangesCalc != null)
					rangesCalc.AddListenersToAdjust(row, column, rowCount, columnCount);
			}
		}

		/// <summary>
		/// Marks dirty each formula cell in the block, plus every cell of the block covered by a
		/// row or column formula, creating CellCalc objects as needed. For example a row formula on
		/// row 5 with column=0 and columnCount=3 dirties cells (5,0), (5,1) and (5,2).
		/// </summary>
		internal void AddCellsToDirty(int row, int column, int rowCount, int columnCount)
		{
			int r = cellFormulas.FirstNonEmptyRow(row);
			while (r != -1 && r < row + rowCount)
			{
				int c = cellFormulas.FirstNonEmptyColumnInRow(r, column);
				while (c != -1 && c < column + columnCount)
				{
					if (cellFormulas[r, c] != null)
					{
						CellCalc calc = GetCellCalc(r, c, true);
						calcController.AddDirtyCell(calc);
					}
					c = cellFormulas.NextNonEmptyColumnInRow(r, c);
				}
				r = cellFormulas.NextNonEmptyRow(r);
			}

			r = rowFormulas.FirstNonEmptyIndex(row);
			while (r != -1 && r < row + rowCount)
			{
				if (rowFormulas[r] != null)
				{
					for (int c = column; c < column + columnCount; c++)
					{
						CellCalc calc = GetCellCalc(r, c, true);
						calcController.AddDirtyCell(calc);
					}
				}
				r = rowFormulas.NextNonEmptyIndex(r);
			}

			int c2 = columnFormulas.FirstNonEmptyIndex(column);
			while (c2 != -1 && c2 < column + columnCount)
			{
				if (columnFormulas[c2] != null)
				{
					for (int r2 = row; r2 < row + rowCount; r2++)
					{
						CellCalc calc = GetCellCalc(r2, c2, true);
						calcController.AddDirtyCell(calc);
					}
				}
				c2 = columnFormulas.NextNonEmptyIndex(c2);
			}
		}
    }
}
