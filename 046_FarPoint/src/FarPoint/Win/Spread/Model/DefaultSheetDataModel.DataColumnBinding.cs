/*
 * Restores a sheet data model from XML and keeps the mapping between model columns and the columns
 * of a bound data source. DeserializeInternal walks the reader node by node, using flags to
 * remember which element is open so that text and end nodes reach the right setter. After the loop
 * it applies the saved reference style, fills row indexes and rebinds each stored column by name.
 * The binding methods all read and write the shared ColumnBindings array, resolving names against
 * a DataTable's columns or against the item properties of a list source. Changing
 * AutoGenerateColumns rebinds columns by position or clears them, and CanSerializeXml checks
 * stored values before writing.
 */
using System;

using System.Collections;
using System.ComponentModel;

using System.Xml;
using System.Runtime.Serialization;
using System.Reflection;
using System.Data;
using FarPoint.Win;

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// This class implements a mutable data model that is used to store all the 
    /// cell-specific information of a sheet. This class provides some basic support 
    /// for data binding.
    /// </summary>
    public partial class DefaultSheetDataModel : BaseSheetDataModel, IArraySupport, IChildModelSupport, IRangeSupport, IExpressionSupport, IExpressionSupport2, ICalculationSupport, IIterationSupport, ICustomFunctionSupport, ICustomFunctionSupport2, ICustomNameSupport3, ICustomNameSupport, ICustomNameSupport2, ISerializable, ICanSerializeXml, ISerializeSupport, ISerializeData, IUnboundRowSupport, ISuspendFormulaParsing, IEditableObjectSupport, IDataSourceSupport, INameSupport, INameSupport2, IItemTypeSupport, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, IUnboundRowAddNewRowSupport, IClearDataSupport, IClearFormulasSupport, IImportState, IOptimizedEnumerationSupport5, IEnhancedCustomNameSupport2, IEnhancedCustomNameSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport7, IErrorTextSupport, IObjectExpressionSupport, ICellValueQuery, ITableModelSupport, ISupportFindFormulaDependent, IFormulaParser, IDataSourceSupport1, IReceiveRowsVisibleStateChangedNotificationSupport, IChangeRangeInfo
    {

        /// <summary>
        /// Returns false part-way through when a required attribute is missing: rows or columns on
        /// the root, index on Row or Column, RowErrorText on ErrorRow, or row and column on a
        /// non-empty Cell. Anything already read before that point stays applied to the model.
        /// Otherwise it returns true once the reader has no more nodes. Malformed numbers or
        /// booleans throw from XmlConvert rather than returning false.
        /// </summary>
        internal virtual bool DeserializeInternal(XmlNodeReader reader)
        {
            // When false, the next pass handles the node the reader already sits on instead of
            // calling Read. Branches clear it after a Serializer helper has consumed a whole
            // element, so the node the helper leaves the reader on is processed rather than
            // stepped over.
            bool read = true;
            // Each flag marks an open element: its start tag sets it, its end tag clears it, and
            // text nodes consult it to pick the target property. Collection flags such as Rows,
            // Columns or Cells also gate which child names are recognized, so a Row outside Rows
            // is ignored.
            bool bHasItemType = false;
            bool bHasReferenceStyle = false;
            
            bool bHasIteration = false;
            bool bHasMaximunIteration = false;
            bool bHasMaximunChange = false;
            bool bHasRowsCollection = false;
            bool bHasRowCollection = false;
            bool bHasErrorRowsCollection = false;
            bool bHasErrorRowCollection = false;
            bool bHasColumnsCollection = false;
            bool bHasColumnInfo = false;
            bool bHasColumnCollection = false;
            bool bHasColumnDataType = false;
            bool bHasCellsCollection = false;
            bool bHasCellCollection = false;
            bool bHasCustomFunctionsCollection = false;
            bool bHasNamedExpressionsCollection = false;
            bool bHasNamedExpression = false;
            bool bHasModelNamedExpressionsCollection = false;
            bool bHasModelNamedExpression = false;
            bool bHasUnboundRow = false;
            bool bHasSheetName = false;
            bool bHasAutoCalculation = false;
            bool bHasAutoGenerateColumns = false;
            bool bHasParentRowIndex = false;
            bool bHasParentRelationName = false;
            bool unionedChangeCellRange = false;

            // A negative index on one side marks the current context. Row sets the column to -1,
            // Column sets the row to -1, and Cell sets both, which is how Formula chooses between
            // the cell, row and column formula stores. The values persist after their element
            // closes until the next Row, Column, ErrorRow or Cell replaces them.
            int rowItemIndex = 0;
            int columnItemIndex = 0;
            string columnName = null; //used with bHasColumnInfo
            string nameItem = null; //used with bHasNamedExpression
            string modelNameItem = null; //used with bHasModelNamedExpression

            string valueItem = null; //used with bHasNamedExpression
            string modelValueItem = null; //used with bHasModelNamedExpression

            Type type;
            object obj;
            // Starts as the notation in effect before reading, so that notation is kept when no
            // ReferenceStyle element appears. It is applied only after the loop, because formulas
            // are read in R1C1 in the meantime.
            ReferenceStyle refStyle = CalcSettingsStore.ReferenceNotation;
            // The name and comment tables compare keys case-insensitively under the current
            // culture, so "Total" and "TOTAL" are the same key. Hashtable.Add throws on a
            // duplicate key, which ends the read with an exception.
            Hashtable nameTable = new Hashtable(StringComparer.Create(System.Globalization.CultureInfo.CurrentCulture, true));
            Hashtable modelNameTable = new Hashtable(StringComparer.Create(System.Globalization.CultureInfo.CurrentCulture, true));
            Hashtable commentTable = new Hashtable(StringComparer.Create(System.Globalization.CultureInfo.CurrentCulture, true));
            Hashtable modelCommentTable = new Hashtable(StringComparer.Create(System.Globalization.CultureInfo.CurrentCulture, true));
            // Local support is switched off for the whole read. The old setting is put back in the
            // finally block, including after an early false return or an exception.
            bool oldIgnore = Parser.LocalSupport.ignoreLocalSupport;
            Parser.LocalSupport.ignoreLocalSupport = true;
            try
            {
                // Stored formula text is read in R1C1 notation; the notation from the file, held
                // in refStyle, replaces it once the loop ends.
                CalcSettingsStore.ReferenceNotation = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;

                // read rows and columns
                if (reader.MoveToAttribute("rows"))
                    this.RowCount = XmlConvert.ToInt32(reader.Value);
                else return false;

                // RowCount has already been changed when a missing columns attribute makes the
                // method return false.
                if (reader.MoveToAttribute("columns"))
                    this.ColumnCount = XmlConvert.ToInt32(reader.Value);
                else return false;

                // Custom names are cleared here and rebuilt at the NamedExpressions end tag. The
                // three formula stores are recreated at the new row and column counts, which drops
                // any earlier formula text.
                this.CustomNames = null;
                this.customNameValues = null;
                this.customNameObjects = null;
                this.RowFormulas2 = new SparseArray2(this.RowCount);
                this.ColumnFormulas2 = new SparseArray2(this.ColumnCount);
                this.cellFormulaTexts = new SparseMatrix(this.RowCount, this.ColumnCount);


                // Formula text gathered by the loop is collected while parsing is suspended; the
                // matching ResumeFormulaParsing runs only after all nodes are read and the column
                // bindings are rebuilt.
                SuspendFormulaParsing();

                // The loop ends only when Read reports no more nodes, or by a return or an
                // exception. No check is made for the closing tag of the sheet element.
                while (true)
                {
                    if (read)
                    {
                        if (!reader.Read())
                            break;
                    }
                    else
                    {
                        read = true;
                    }

                    // Only Element, Text and EndElement nodes do anything; attributes, whitespace
                    // and comment nodes fall through the switch.
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            // A whitespace attribute supplies the name directly. Otherwise a
                            // non-empty element arms the flag so the next text node sets Name. An
                            // empty SheetName without the attribute leaves Name unchanged.
                            if (reader.Name.Equals("SheetName"))
                            {
                                if (reader.MoveToAttribute("whitespace"))
                                {
                                    Name = reader.Value;
                                }
                                else if (!reader.IsEmptyElement)
                                {
                                    bHasSheetName = true;
                                }
                            }
                            else if (reader.Name.Equals("AutoCalculation"))
                            {
                                bHasAutoCalculation = true;
                            }
                            else if (reader.Name.Equals("AutoGenerateColumns"))
                            {
                                bHasAutoGenerateColumns = true;
                            }
                            else if (reader.Name.Equals("RowIndexes"))
                            {
                                // The Serializer helper consumes the whole element, hence read is
                                // cleared. A null result keeps the existing RowIndexes.
                                obj = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(ArrayList));
                                if (obj != null)
                                {
                                    this.RowIndexes = (ArrayList)obj;
                                }
                                read = false;
                            }
                            else if (reader.Name.Equals("DataSource"))
                            {
                                // must be set before columns
                                obj = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(object));
                                if (obj != null)
                                {
                                    // Only a non-null result replaces the data source, so a
                                    // DataSource element that yields null keeps the current one.
                                    this.DataSource2 = obj;
                                }
                                read = false;
                            }
                            else if (reader.Name.Equals("DataMember"))
                            {
                                // DataMember is read as a plain string, and the reader keeps
                                // advancing normally afterwards.
                                this.DataMember2 = Serializer.DeserializeString(reader);
                            }
                            else if (reader.Name.Equals("ParentModel"))
                            {
                                // The parent model is replaced only when deserialization produced
                                // an object; read is cleared because the helper consumed the
                                // element.
                                obj = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(IChildModelSupport));
                                if (obj != null)
                                {
                                    this.parentModel = (IChildModelSupport)obj;
                                }
                                read = false;
                            }
                            else if (reader.Name.Equals("ParentRowIndex"))
                            {
                                bHasParentRowIndex = true;
                            }
                            else if (reader.Name.Equals("ParentRelationName"))
                            {
                                bHasParentRelationName = true;
                            }
                            else if (reader.Name.Equals("UnBoundNewRowIndex"))
                            {
                                bHasUnboundRow = true;
                            }
                            else if (reader.Name.Equals("ItemType"))
                            {
                                bHasItemType = true;
                            }
                            else if (reader.Name.Equals("ReferenceStyle"))
                            {
                                bHasReferenceStyle = true;
                            }
                            else if (reader.Name.Equals("Iteration"))
                            {
                                bHasIteration = true;
                            }
                            else if (reader.Name.Equals("MaximumIterations"))
                            {
                                bHasMaximunIteration = true;
                            }
                            else if (reader.Name.Equals("MaximumChange"))
                            {
                                bHasMaximunChange = true;
                            }
                            else if (reader.Name.Equals("Rows"))
                            {
                                bHasRowsCollection = true;
                            }
                            else if (bHasRowsCollection && reader.Name.Equals("Row"))
                            {
                                bHasRowCollection = true;
                                if (reader.MoveToAttribute("index"))
                                {
                                    rowItemIndex = XmlConvert.ToInt32(reader.Value);
                                }
                                else return false;
                                columnItemIndex = -1;
                            }
                            else if (reader.Name.Equals("ErrorRows"))
                            {
                                bHasErrorRowsCollection = true;
                            }
                            else if (bHasErrorRowsCollection && reader.Name.Equals("ErrorRow"))
                            {
                                bHasErrorRowCollection = true;
                                // Index is optional here. Without it the error text goes to
                                // whatever row index the previous Row, ErrorRow or Cell left
                                // behind. RowErrorText is required and is applied at once.
                                string errMsg = string.Empty;
                                if (reader.MoveToAttribute("Index"))
                                {
                                    rowItemIndex = XmlConvert.ToInt32(reader.Value);
                                }
                                if (reader.MoveToAttribute("RowErrorText"))
                                {
                                    errMsg = reader.Value;
                                }
                                else return false;
                                SetRowErrorText(rowItemIndex, errMsg);
                                columnItemIndex = -1;
                            }
                            else if (reader.Name.Equals("Columns"))
                            {
                                bHasColumnsCollection = true;
                            }
                            else if (bHasColumnsCollection && reader.Name.Equals("Column"))
                            {
                                bHasColumnCollection = true;
                                if (reader.MoveToAttribute("index"))
                                {
                                    columnItemIndex = XmlConvert.ToInt32(reader.Value);
                                }
                                else return false;
                                rowItemIndex = -1;
                            }
                            else if (bHasColumnCollection && reader.Name.Equals("ColumnInfo"))
                            {
                                bHasColumnInfo = true;
                            }
                            else if (bHasColumnInfo && reader.Name.Equals("ColumnName"))
                            {
                                // Binds by name with no type first. A later DataType text node
                                // replaces this entry with the same name plus the resolved type,
                                // so ColumnName has to come before DataType inside ColumnInfo.
                                columnName = Serializer.DeserializeString(reader);
                                ColumnBindings[columnItemIndex] = new ColumnInfo(columnName, null);
                            }
                            else if (bHasColumnInfo && reader.Name.Equals("DataType"))
                            {
                                bHasColumnDataType = true;
                            }
                            else if (reader.Name.Equals("Cells"))
                            {
                                bHasCellsCollection = true;
                            }
                            else if (bHasCellsCollection && reader.Name.Equals("Cell") && !reader.IsEmptyElement)
                            {
                                bHasCellCollection = true;
                                // Attribute names are accepted in both lowercase and capitalized
                                // form, here and for the column.
                                if (reader.MoveToAttribute("row") || reader.MoveToAttribute("Row"))
                                {
                                    rowItemIndex = XmlConvert.ToInt32(reader.Value);
                                }
                                else return false;
                                if (reader.MoveToAttribute("column") || reader.MoveToAttribute("Column"))
                                {
                                    columnItemIndex = XmlConvert.ToInt32(reader.Value);
                                }
                                else return false;

                            }
                            else if (bHasCellCollection && reader.Name.Equals("CalcError"))
                            {
                                // Moves to the element's text node and parses it as a calc error.
                                // Text that does not parse leaves the cell value as it was.
                                FarPoint.CalcEngine.CalcError err = null;
                                reader.Read();
                                if (FarPoint.CalcEngine.CalcError.TryParse(reader.Value, out err))
                                    SetValue(rowItemIndex, columnItemIndex, err);                                
                            }
                            else if (bHasCellCollection && reader.Name.Equals("Data"))
                            {
                                // A FileNotFoundException for the FarPoint.CalcEngine assembly
                                // drops just this value and the read goes on; any other missing
                                // file is rethrown.
                                try
                                {
                                    obj = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(object));
                                }
                                catch (System.IO.FileNotFoundException ex)
                                {
                                    if (ex.FileName.Equals("FarPoint.CalcEngine"))
                                    {
                                        obj = null;
                                    }
                                    else
                                    {
                                        throw ex;
                                    }
                                }

                                // Null data leaves the cell's current value. read is cleared
                                // either way, because the helper has consumed the element.
                                if (obj != null)
                                {
                                    SetValue(rowItemIndex, columnItemIndex, obj);
                                }
                                read = false;
                            }
                            else if ((bHasCellCollection || bHasColumnCollection || bHasRowCollection) &&
                                      reader.Name.Equals("Formula"))
                            {
                                // Example: inside Row index 3 the indexes are (3, -1), so the text
                                // goes to RowFormulas2[3]. Inside Cell row 2 column 5 they are (2,
                                // 5), and it goes to cellFormulaTexts[2, 5]. When both indexes are
                                // negative, the text is dropped.
                                if ((rowItemIndex >= 0) && (columnItemIndex >= 0))
                                {
                                    this.cellFormulaTexts[rowItemIndex, columnItemIndex] = Serializer.DeserializeString(reader);
                                }
                                else if ((rowItemIndex >= 0) && (columnItemIndex < 0))
                                {
                                    this.RowFormulas2[rowItemIndex] = Serializer.DeserializeString(reader);
                                }
                                else if ((rowItemIndex < 0) && (columnItemIndex >= 0))
                                {
                                    this.ColumnFormulas2[columnItemIndex] = Serializer.DeserializeString(reader);
                                }
                            }
                            else if (bHasCellCollection && reader.Name.Equals("Note"))
                            {
                                // Notes and error texts are plain strings applied directly. A Tag
                                // goes through the object serializer and is set only when the
                                // result is non-null.
                                SetNote(rowItemIndex, columnItemIndex, Serializer.DeserializeString(reader));
                            }
                            else if (bHasCellCollection && reader.Name.Equals("Tag"))
                            {
                                obj = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(object));
                                if (obj != null)
                                {
                                    SetTag(rowItemIndex, columnItemIndex, obj);
                                }
                                read = false;
                            }
                            else if (bHasCellCollection && reader.Name.Equals("ErrorText"))
                            {
                                SetCellErrorText(rowItemIndex, columnItemIndex, Serializer.DeserializeString(reader));
                            }
                            else if (reader.Name.Equals("CustomFunctions"))
                            {
                                bHasCustomFunctionsCollection = true;
                            }
                            else if (bHasCustomFunctionsCollection && reader.Name.Equals("CustomFunction"))
                            {
                                // Each function read is registered at once through
                                // AddCustomFunction; a null result is skipped.
                                obj = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.CalcEngine.FunctionInfo));
                                if (obj != null)
                                {
                                    AddCustomFunction((FarPoint.CalcEngine.FunctionInfo)obj);
                                }
                                read = false;
                            }
                            else if (reader.Name.Equals("NamedExpressions"))
                            {
                                bHasNamedExpressionsCollection = true;
                            }
                            else if (bHasNamedExpressionsCollection && reader.Name.Equals("NamedExpression"))
                            {
                                // NamedExpression only arms the flag; its Name, Value and comments
                                // children are each read as strings.
                                bHasNamedExpression = true;
                            }
                            else if (bHasNamedExpression && reader.Name.Equals("Name"))
                            {
                                nameItem = Serializer.DeserializeString(reader);
                            }
                            else if (bHasNamedExpression && reader.Name.Equals("Value"))
                            {
                                // Value pairs with the most recent Name, so Name must precede
                                // Value. A repeated name makes Hashtable.Add throw.
                                valueItem = Serializer.DeserializeString(reader);
                                nameTable.Add(nameItem, valueItem);
                            }
                            else if (bHasNamedExpression && reader.Name.Equals("comments"))
                            {
                                // The comment is kept in commentTable for the arrays built at the
                                // NamedExpressions end tag, and it is also set on the custom name
                                // right away.
                                string comment = Serializer.DeserializeString(reader);
                                commentTable.Add(nameItem, comment);
                                AddCustomName(nameItem, null, 0, 0); //Make sure CustomNameCollection get created.
                                SetCustomNameComment(nameItem, comment);
                            }
                            else if (reader.Name.Equals("ModelNamedExpressions"))
                            {
                                bHasModelNamedExpressionsCollection = true;
                            }
                            else if (bHasModelNamedExpressionsCollection && reader.Name.Equals("ModelNamedExpression"))
                            {
                                bHasModelNamedExpression = true;
                            }
                            else if (bHasModelNamedExpression && reader.Name.Equals("ModelName"))
                            {
                                // Model-scope names follow the same pattern: ModelName must
                                // precede ModelValue, and ModelComment registers a model-scope
                                // name carrying the comment at once.
                                modelNameItem = Serializer.DeserializeString(reader);
                            }
                            else if (bHasModelNamedExpression && reader.Name.Equals("ModelValue"))
                            {
                                modelValueItem = Serializer.DeserializeString(reader);
                                modelNameTable.Add(modelNameItem, modelValueItem);
                            }
                            else if (bHasModelNamedExpression && reader.Name.Equals("ModelComment"))
                            {
                                string modelComment = Serializer.DeserializeString(reader);
                                modelCommentTable.Add(modelNameItem, modelComment);
                                AddModelScopeCustomName(modelNameItem, null, 0, 0, modelComment);
                            }
                            else if (reader.Name.Equals("UnionedChangeCellRange"))
                            {
                                unionedChangeCellRange = true;
                            }
                            break;
                        // Flags are tested in a fixed order and the first one that is set takes
                        // the text. Text with no flag set is ignored.
                        case XmlNodeType.Text:
                            if (bHasSheetName)
                            {
                                Name = reader.Value;
                                break;
                            }
                            if (bHasAutoCalculation)
                            {
                                // The text is lowercased with the invariant culture first, so
                                // "True" and "TRUE" parse as true. XmlConvert.ToBoolean accepts
                                // only true, false, 1 and 0 after trimming.
                                this.AutoCalculation = System.Xml.XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                                break;
                            }
                            if (bHasAutoGenerateColumns)
                            {
                                this.AutoGenerateColumns = System.Xml.XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                                break;
                            }
                            if (bHasItemType)
                            {
                                try{
                                // The text has the form assembly:type. The type name is tried on
                                // its own first, and the named assembly is loaded only when that
                                // lookup returns null. Any exception here is swallowed and the
                                // read continues, for example text without a colon or an assembly
                                // that fails to load.
                                string[] typeInfo = reader.Value.Split(':');
                                string dataTypeAssemblyName = typeInfo[0];
                                string dataTypeName = typeInfo[1];
                                itemType = System.Type.GetType(dataTypeName);

                                if (itemType == null)
                                {
                                    Assembly dataAssembly = System.Reflection.Assembly.Load(dataTypeAssemblyName);
                                    itemType = dataAssembly.GetType(dataTypeName);
                                }
                                itemTypeIsSimple = IsNullableType(itemType);
                                }
                                catch(Exception) { }
                                break;
                            }
                            if (bHasColumnDataType)
                            {
                                // Uses the same assembly:type format as ItemType, but it is not
                                // wrapped in a try block. Text without a colon or an assembly that
                                // fails to load throws out of the method.
                                string[] typeInfo = reader.Value.Split(':');
                                string dataTypeAssemblyName = typeInfo[0];
                                string dataTypeName = typeInfo[1];
                                type = System.Type.GetType(dataTypeName);

                                if (type == null)
                                {
                                    Assembly dataAssembly = System.Reflection.Assembly.Load(dataTypeAssemblyName);
                                    type = dataAssembly.GetType(dataTypeName);
                                }
                                // Replaces the entry made by ColumnName with the same name plus
                                // the resolved type. A type name the loaded assembly lacks leaves
                                // the type null.
                                this.ColumnBindings[columnItemIndex] = new ColumnInfo(columnName, type);
                                break;
                            }
                            if (bHasUnboundRow)
                            {
                                this.unboundNewRowIndex = XmlConvert.ToInt32(reader.Value);
                                break;
                            }
                            if (bHasParentRowIndex)
                            {
                                this.parentRowIndex = XmlConvert.ToInt32(reader.Value);
                                break;
                            }
                            if (bHasParentRelationName)
                            {
                                this.parentRelationName = reader.Value;
                                break;
                            }
                            if (bHasReferenceStyle)
                            {
                                // The parsed style is held in refStyle and is not applied until
                                // after the loop.
                                refStyle = (FarPoint.Win.Spread.Model.ReferenceStyle)Serializer.DeserializeEnumValue(reader.Value, typeof(FarPoint.Win.Spread.Model.ReferenceStyle));
                                break;
                            }
                            if (bHasIteration)
                            {
                                this.Iteration = System.Xml.XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                                break;
                            }
                            if (bHasMaximunIteration)
                            {
                                this.MaximumIterations = XmlConvert.ToInt32(reader.Value);
                                break;
                            }
                            if (bHasMaximunChange)
                            {
                                this.MaximumChange = XmlConvert.ToDouble(reader.Value);
                                break;
                            }
                            if (unionedChangeCellRange)
                            {
                                this.UnionedChangeCellRange = System.Xml.XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                                break;
                            }
                            break;
                        // Each end tag clears only the flag it matches. After AutoCalculation
                        // closes, for example, later text no longer writes that property.
                        case XmlNodeType.EndElement:
                            if (bHasSheetName && reader.Name.Equals("SheetName"))
                            {
                                bHasSheetName = false;
                                break;
                            }
                            if (bHasParentRowIndex && reader.Name.Equals("ParentRowIndex"))
                            {
                                bHasParentRowIndex = false;
                                break;
                            }
                            if (bHasParentRelationName && reader.Name.Equals("ParentRelationName"))
                            {
                                bHasParentRelationName = false;
                                break;
                            }
                            if (bHasAutoCalculation && reader.Name.Equals("AutoCalculation"))
                            {
                                bHasAutoCalculation = false;
                                break;
                            }
                            if (bHasAutoGenerateColumns && reader.Name.Equals("AutoGenerateColumns"))
                            {
                                bHasAutoGenerateColumns = false;
                                break;
                            }
                            if (bHasItemType && reader.Name.Equals("ItemType"))
                            {
                                bHasItemType = false;
                                break;
                            }
                            if (bHasReferenceStyle && reader.Name.Equals("ReferenceStyle"))
                            {
                                bHasReferenceStyle = false;
                                break;
                            }
                            if (bHasIteration && reader.Name.Equals("Iteration"))
                            {
                                bHasIteration = false;
                                break;
                            }
                            if (bHasMaximunIteration && reader.Name.Equals("MaximumIterations"))
                            {
                                bHasMaximunIteration = false;
                                break;
                            }
                            if (bHasMaximunChange && reader.Name.Equals("MaximumChange"))
                            {
                                bHasMaximunChange = false;
                                break;
                            }
                            if (bHasRowsCollection && reader.Name.Equals("Rows"))
                            {
                                bHasRowsCollection = false;
                                break;
                            }
                            if (bHasErrorRowsCollection && reader.Name.Equals("ErrorRows"))
                            {
                                bHasErrorRowsCollection = false;
                                break;
                            }
                            if (bHasErrorRowCollection && reader.Name.Equals("ErrorRow"))
                            {
                                bHasErrorRowCollection = false;
                                break;
                            }
                            if (bHasRowCollection && reader.Name.Equals("Row"))
                            {
                                bHasRowCollection = false;
                                break;
                            }
                            if (bHasColumnsCollection && reader.Name.Equals("Columns"))
                            {
                                bHasColumnsCollection = false;
                                break;
                            }
                            if (bHasColumnInfo && reader.Name.Equals("ColumnInfo"))
                            {
                                bHasColumnInfo = false;
                                break;
                            }
                            if (bHasColumnDataType && reader.Name.Equals("DataType"))
                            {
                                bHasColumnDataType = false;
                                break;
                            }
                            if (bHasColumnCollection && reader.Name.Equals("Column"))
                            {
                                bHasColumnCollection = false;
                                break;
                            }
                            if (bHasCellCollection && reader.Name.Equals("Cell"))
                            {
                                bHasCellCollection = false;
                                break;
                            }
                            if (bHasCustomFunctionsCollection && reader.Name.Equals("CustomFunctions"))
                            {
                                bHasCustomFunctionsCollection = false;
                                break;
                            }
                            if (bHasNamedExpression && reader.Name.Equals("NamedExpression"))
                            {
                                bHasNamedExpression = false;
                                break;
                            }
                            if (bHasNamedExpressionsCollection && reader.Name.Equals("NamedExpressions"))
                            {
                                bHasNamedExpressionsCollection = false;
                                // Names and values come from the same Hashtable, whose Keys and
                                // Values enumerate in matching order, so CustomNames[i] pairs with
                                // customNameValues[i]. With no names read, CustomNames stays null
                                // from the reset above.
                                if (nameTable != null)
                                {
                                    if (nameTable.Count > 0)
                                    {
                                        this.CustomNames = new string[nameTable.Count];
                                        this.customNameValues = new string[nameTable.Count];
                                        nameTable.Keys.CopyTo(this.CustomNames, 0);
                                        nameTable.Values.CopyTo(this.customNameValues, 0);
                                        this.customNameComments = new string[commentTable.Count];
                                        commentTable.Values.CopyTo(this.customNameComments, 0);
                                    }
                                }
                                break;
                            }
                            if (bHasNamedExpression && reader.Name.Equals("ModelNamedExpression"))
                            {
                                bHasModelNamedExpression = false;
                                break;
                            }
                            if (bHasModelNamedExpressionsCollection && reader.Name.Equals("ModelNamedExpressions"))
                            {
                                bHasModelNamedExpressionsCollection = false;
                                if (modelNameTable != null)
                                {
                                    if (modelNameTable.Count > 0)
                                    {
                                        // ModelCommentList is first sized to the name count and is
                                        // replaced by the collected comments when any exist. With
                                        // no model names read, the arrays are left untouched.
                                        this.ModelNameList = new string[modelNameTable.Count];
                                        this.ModelScopeValues = new string[modelNameTable.Count];
                                        this.ModelCommentList = new string[modelNameTable.Count];
                                        modelNameTable.Keys.CopyTo(this.ModelNameList, 0);
                                        modelNameTable.Values.CopyTo(this.ModelScopeValues, 0);
                                        if (modelCommentTable.Count > 0)
                                        {
                                            this.ModelCommentList = new string[modelCommentTable.Count];
                                            modelCommentTable.Values.CopyTo(this.ModelCommentList, 0);
                                        }
                                    }
                                }
                                break;
                            }
                            if (bHasUnboundRow && reader.Name.Equals("UnBoundNewRowIndex"))
                            {
                                bHasUnboundRow = false;
                                break;
                            }
                            // This flag is cleared only by its own end tag; other end tags fall
                            // through.
                            if (unionedChangeCellRange)
                            {
                                if (reader.Name.Equals("UnionedChangeCellRange"))
                                {
                                    unionedChangeCellRange = false;
                                }
                            }
                            break;
                    }
                    
                    
                }

                // Uses the file's ReferenceStyle if one was read, and otherwise the notation that
                // was in effect before the read.
                this.CalcSettingsStore.ReferenceNotation = refStyle;


                // Need to add all the data rows since there might not be a row element for every row index
                if (this.DataSource2 != null && this.RowIndexes.Count == 0)
                {
                    // Example: a model with rowCount2 of 5, a data source and no RowIndexes
                    // element gets the indexes 0, 1, 2, 3 and 4.
                    for (int index = 0; index < rowCount2; index = index + 1)
                        this.RowIndexes.Add(index);
                }
                // Each column bound by name during the read is rebound through SetModelDataColumn
                // now that the data source and member have been read. Its type and data index are
                // resolved against whatever source is now set rather than taken from the XML.
                for (int index = 0; index < this.ColumnBindings.PopulatedEnd; index++)
                {
                    if (this.ColumnBindings[index] is ColumnInfo)
                    {
                        ColumnInfo modelData = (ColumnInfo)this.ColumnBindings[index];
                        SetModelDataColumn(index, modelData.Name);
                    }
                }
                ResumeFormulaParsing();
            }
            finally
            {
                Parser.LocalSupport.ignoreLocalSupport = oldIgnore;
            }
            return true;
        }

        /// <summary>
        /// Delegates to the overridable internal property.
        /// </summary>
        public bool CanSerializeXml
        {
            get { return CanSerializeXmlInternal; }
        }

        internal virtual bool CanSerializeXmlInternal
        {
            get
            {
                // Checks every stored value, tag and error text. It returns false on the first one
                // that reports CanSerializeXml as false or that Serializer.CanSerializeObject
                // rejects. With empty stores, it returns true.
                SparseMatrix[] stores = new SparseMatrix[] { cellValues, cellTags, cellErrorTexts };
                foreach (SparseMatrix store in stores)
                {
                    // GetNextRow(-1) gives the first populated row, and -1 ends the walk. The
                    // column walk stops once a returned column falls outside 0 to columnCount2 -
                    // 1, so entries beyond the current column count are not examined.
                    int row = store.GetNextRow(-1);
                    while (row != -1)
                    {
                        int column = store.GetNextColumnAtOrAfter(row, -1);
                        while (0 <= column && column < columnCount2)
                        {
                            object value = store[row, column];
                            if (value is ICanSerializeXml && !((ICanSerializeXml)value).CanSerializeXml)
                                return false;
                            if (!Serializer.CanSerializeObject(value))
                                return false;
                            column = store.GetNextColumnAtOrAfter(row, column);
                        }
                        row = store.GetNextRow(row);
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// The designer treats true as this property's default value.
        /// </summary>
        [DefaultValue(true)]
        public bool AutoGenerateColumns
        {
            get { return AutoGenerateColumnsInternal; }
            set { AutoGenerateColumnsInternal = value; }
        }

        internal virtual bool AutoGenerateColumnsInternal
        {
            get { return this.autoGenerateColumns; }
            set
            {
                // Setting the current value returns at once, with no rebind and no event.
                if (this.autoGenerateColumns == value)
                    return;
                this.autoGenerateColumns = value;
                // Columns are regenerated or cleared first. A whole-model ModelUpdated event
                // follows only when a data source is set.
                ApplyAutoGeneratedColumns();

                if (DataSource != null)
                    FireChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);
            }
        }

        /// <summary>
        /// Does nothing without a data source. When on, the column count comes from the DataTable's
        /// columns, or from the list item's property count with a floor of 1 so a list of simple
        /// values shows one column, or else stays at columnCount2. Model column i is then bound to
        /// data column i; a DataTable of four columns gives ColumnCount 4 with columns 0 to 3 bound
        /// to data columns 0 to 3. When off, every binding is cleared but ColumnCount is kept.
        /// </summary>
        private void ApplyAutoGeneratedColumns()
        {
            if (this.DataSource != null)
            {
                if (autoGenerateColumns)
                {
                    int cols = columnCount2;
                    DataTable dt = GetDataTable();
                    if (dt != null)
                    {
                        cols = dt.Columns.Count;
                    }
                    else
                    {
                        IList list = GetListSource();
                        if (list != null)
                        {
                            cols = Math.Max(ItemPropertyCount, 1);
                        }
                    }
                    this.ColumnCount = cols;
                    for (int index = 0; index < cols; index++)
                    {
                        this.SetModelDataColumn(index, index);
                    }
                }
                else
                {
                    ColumnBindings.Clear();
                }
            }

        }

        public int GetDataColumnFromModelColumn(int column)
        {
            return GetDataColumnFromModelColumnInternal(column);
        }

        /// <summary>
        /// Returns the data index stored in the binding, which is -1 for a binding whose name the
        /// source did not have. With no binding the result is -1, except for a list of simple
        /// values with no data view, where model column 0 maps to data column 0.
        /// </summary>
        internal virtual int GetDataColumnFromModelColumnInternal(int column)
        {
            if (this.ColumnBindings[column] == null)
            {
                if (GetDataView(false) == null)
                {
                    IList list = GetListSource();
                    if (list != null && ItemPropertyCount == 0 && column == 0)
                    {
                        // When the data source is an IList of simple types, the column count is one
                        return 0;
                    }
                }
                return -1;
            }
            return ((ColumnInfo)this.ColumnBindings[column]).Index;
        }

        public int GetModelColumnFromDataColumn(int datacolumn)
        {
            return GetModelColumnFromDataColumnInternal(datacolumn);
        }

        /// <summary>
        /// Turns the data column index into a name, from the DataTable column or the item's
        /// property descriptor, then looks for the model column bound to that name. Example: data
        /// column 2 named Price, bound at model column 5, gives 5. For a list of simple values only
        /// data column 0 maps, to model column 0; anything unresolved returns -1.
        /// </summary>
        internal virtual int GetModelColumnFromDataColumnInternal(int datacolumn)
        {
            DataTable dt = GetDataTable();
            string columnName = string.Empty;
            if (dt != null)
            {
                DataColumn dc = dt.Columns[datacolumn];
                if (dc != null)
                    columnName = dc.ColumnName;
            }
            else
            {
                IList list = GetListSource();
                if (list != null)
                {
                    Type currentType = ItemType;
                    if (ItemPropertyCount > 0)
                    {
                        PropertyDescriptorCollection propertyColl = GetItemProperties2(currentType, false);
                        PropertyDescriptor desc = propertyColl[datacolumn];
                        if (desc != null)
                            columnName = desc.Name;
                    }
                    else
                    {
                        if (datacolumn == 0)
                        {
                            // When the data source is an IList of simple types, the model/data column mapping is 1:1
                            return 0;
                        }
                    }
                }
            }
            if (columnName != null && columnName.Length > 0)
            {
                // The name comparison is exact and case-sensitive, and the first match wins. If
                // two model columns bind the same name, the lower index is returned.
                for (int index = 0; index < this.ColumnBindings.Length; index++)
                {
                    if (this.ColumnBindings[index] != null)
                    {
                        if (((ColumnInfo)this.ColumnBindings[index]).Name == columnName)
                            return index;
                    }
                }
            }
            return -1;
        }

        public bool IsColumnBound(int column)
        {
            return IsColumnBoundInternal(column);
        }

        /// <summary>
        /// Columns outside 0 to ColumnCount - 1 are never bound. With a DataTable, the binding's
        /// name must be a column of the table. With a list of objects, it must be an item property.
        /// With a list of simple values, only column 0 counts. Without a table or list the result
        /// is false, even when a binding exists.
        /// </summary>
        internal virtual bool IsColumnBoundInternal(int column)
        {
            if (column < 0 || column >= ColumnCount)
            {
                return false;
            }
            DataTable dt = GetDataTable();
            if (dt != null)
            {
                if (this.ColumnBindings[column] == null)
                {
                    return false;
                }
                string name = ((ColumnInfo)this.ColumnBindings[column]).Name;
                // The string indexer returns null for a name the table lacks, so a binding left
                // from another schema reports unbound.
                DataColumn dc = dt.Columns[name];
                return (dc != null);
            }
            else
            {
                IList list = GetListSource();
                if (list != null)
                {
                    Type currentType = ItemType;
                    if (ItemPropertyCount > 0)
                    {
                        if (this.ColumnBindings[column] == null)
                        {
                            return false;
                        }
                        PropertyDescriptorCollection propertyColl = GetItemProperties2(currentType, false);
                        string name = ((ColumnInfo)this.ColumnBindings[column]).Name;
                        // PropertyDescriptorCollection returns null for an unknown property name,
                        // giving false.
                        PropertyDescriptor pd = propertyColl[name];
                        return (pd != null);
                    }
                    else
                    {
                        return (column == 0);
                    }
                }
                return false;
            }
        }


        public void SetModelDataColumn(int column, string columnName)
        {
            SetModelDataColumnInternal(column, columnName);
        }

        /// <summary>
        /// name is the bound name reported before the change; it decides whether to raise a
        /// single-column ModelUpdated event. A null or empty name clears the binding and raises the
        /// event only if a name was bound. A name the source has is stored with the source's own
        /// spelling, type and index. An unknown name is kept with a null type and index -1, so
        /// lookups treat it as unbound.
        /// </summary>
        internal virtual void SetModelDataColumnInternal(int column, string columnName)
        {
            string name = GetDataColumnName(column);
            if (columnName == null || columnName.Length == 0)
            {
                this.ColumnBindings[column] = null;
                if (name != null)
                    FireChanged(-1, column, -1, 1, SheetDataModelEventType.ModelUpdated);
                return;
            }
            DataTable dt = GetDataTable();
            if (dt != null)
            {
                DataColumn dc = dt.Columns[columnName];
                if (dc != null)
                {
                    ColumnInfo cmd = new ColumnInfo();
                    cmd.Name = dc.ColumnName;
                    cmd.ValueType = dc.DataType;
                    cmd.Index = dt.Columns.IndexOf(dc.ColumnName);
                    this.ColumnBindings[column] = cmd;
                    // The event fires only when the bound name actually changes, so rebinding a
                    // column to its current name raises nothing.
                    if (name != dc.ColumnName)
                    {
                        FireChanged(-1, column, -1, 1, SheetDataModelEventType.ModelUpdated);
                    }
                }
                else
                {
                    ColumnInfo cmd = new ColumnInfo();
                    cmd.Name = columnName;
                    cmd.ValueType = null;
                    cmd.Index = -1;
                    this.ColumnBindings[column] = cmd;
                    // On the unknown-name path, the event fires whenever any name was bound
                    // before, even the same one.
                    if (name != null)
                    {
                        FireChanged(-1, column, -1, 1, SheetDataModelEventType.ModelUpdated);
                    }
                }
            }
            else
            {
                IList list = GetListSource();
                if (list != null)
                {

                    // With a list of simple values, where the item has no properties, nothing is
                    // stored and the binding stays as it was.
                    Type currentType = ItemType;
                    if (ItemPropertyCount > 0)
                    {
                        PropertyDescriptorCollection propertyColl = GetItemProperties2(currentType, false);
                        PropertyDescriptor propDesc = propertyColl[columnName];
                        if (propDesc != null)
                        {
                            ColumnInfo cmd = new ColumnInfo();
                            cmd.Name = propDesc.Name;
                            cmd.ValueType = propDesc.PropertyType;
                            cmd.Index = propertyColl.IndexOf(propDesc);
                            this.ColumnBindings[column] = cmd;
                            if (name != propDesc.Name)
                            {
                                FireChanged(-1, column, -1, 1, SheetDataModelEventType.ModelUpdated);
                            }
                        }
                        else
                        {
                            ColumnInfo cmd = new ColumnInfo();
                            cmd.Name = columnName;
                            cmd.ValueType = null;
                            cmd.Index = -1;
                            this.ColumnBindings[column] = cmd;
                            if (name != null)
                            {
                                FireChanged(-1, column, -1, 1, SheetDataModelEventType.ModelUpdated);
                            }
                        }
                    }
                }
                else
                {
                    // Without a table or list the name is kept as a placeholder, creating
                    // ColumnBindings first if needed. No event is raised on this path.
                    ColumnInfo cmd = new ColumnInfo();
                    cmd.Name = columnName;
                    cmd.ValueType = null;
                    cmd.Index = -1;
                    if (this.ColumnBindings == null)
                    {
                        this.ColumnBindings = new SparseArray2(this.columnCount2);
                    }
                    this.ColumnBindings[column] = cmd;
                }
            }
        }

        public void SetModelDataColumn(int column, int value)
        {
            SetModelDataColumnInternal(column, value);
        }

        /// <summary>
        /// Compares the previous data column with the requested one. Example: a column bound to
        /// data column 1 and set to 1 raises nothing, while setting it to 2 raises ModelUpdated for
        /// that column. Events are also suppressed while isAutoCreatingColumns is set.
        /// </summary>
        internal virtual void SetModelDataColumnInternal(int column, int value)
        {
            int oldValue = GetDataColumnFromModelColumn(column);
            SetColumnInfo(column, value);
            if (oldValue != value && !isAutoCreatingColumns)
                FireChanged(-1, column, -1, 1, SheetDataModelEventType.ModelUpdated);
        }

    }
}
