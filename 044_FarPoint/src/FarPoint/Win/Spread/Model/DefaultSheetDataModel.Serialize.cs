/*
 * Writes the sheet data model's state into an XML element that the caller has already opened,
 * copies event handlers from another model, and hands deserialization to DeserializeInternal.
 * SerializeInternal first puts the row and column counts on that element as attributes. It then
 * writes calculation and binding settings, custom functions, sheet-scope and model-scope named
 * expressions, column formulas and bindings, unbound row formulas, row error texts, and per-cell
 * data. During the write it sets the Parser.LocalSupport flag and switches the calc context to
 * R1C1 references, then restores both so the caller's settings come back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml;

using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread;
using FarPoint.CalcEngine;
using System.Globalization;

namespace FarPoint.Win.Spread.Model
{
	/// <summary>
	/// Default data model for spread.
	/// </summary>
	public partial class DefaultSheetDataModel : BaseSheetDataModel,
		IArraySupport,
		IChildModelSupport,
		IRangeSupport,
		IExpressionSupport, IExpressionSupport2,
		ICalculationSupport,
		IIterationSupport,
		ICustomFunctionSupport, ICustomFunctionSupport2,
		ICustomNameSupport3, ICustomNameSupport,
        ICustomNameSupport2,
		ISerializable,
		ICanSerializeXml, ISerializeSupport, ISerializeData,
		IUnboundRowSupport, ISuspendFormulaParsing, IEditableObjectSupport,
        IDataSourceSupport, INameSupport, INameSupport2, IItemTypeSupport,
        IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport,
        IUnboundRowAddNewRowSupport, IClearDataSupport, IClearFormulasSupport, IImportState,
        IOptimizedEnumerationSupport5, IEnhancedCustomNameSupport2, IEnhancedCustomNameSupport, IOptimizedEnumerationSupport6,
        IOptimizedEnumerationSupport7, IErrorTextSupport, IObjectExpressionSupport, ICellValueQuery,
        ITableModelSupport, ISupportFindFormulaDependent, IFormulaParser, IDataSourceSupport1, IReceiveRowsVisibleStateChangedNotificationSupport, IUnionChangeTracker
	{

		#region ISerialize



		/// <summary>
		/// Serialize Sheet information.
		/// </summary>
		/// <param name="xtw">The XmlTextWriter to serialize to.</param>
		/// <param name="serializeNonSerializable">When to serialize non-serializable objects.</param>
		/// <returns>true</returns>
		internal virtual bool SerializeInternal(XmlTextWriter xtw, bool serializeNonSerializable)
		{
			// Keep the caller's value of the shared Parser.LocalSupport flag so the finally block
			// can put it back even if a write throws partway through.
			bool ignoreOld = Parser.LocalSupport.ignoreLocalSupport;
			Parser.LocalSupport.ignoreLocalSupport = true;
			try
			{

                bool foundCustomFunctions = false;
                bool foundNamedExpressions = false;
                bool foundModelNamedExpressions = false;

                // Read the counts once so the attributes describe the model as it was when
                // serialization began.
                int rowCount = RowCount;
                int colCount = ColumnCount;
                int row, i, col, colIndex, index, useColErrorRet, useRowErrorRet;
                object value;
                ColumnSpec columnInfo;
                // Keep the caller's reference style before switching the context to R1C1. That
                // original style, not R1C1, is what goes into the ReferenceStyle element, and it
                // is assigned back after the cell section.
                ReferenceStyle saveStyle = this.calcContext.ActiveReferenceStyle;
                Parser tParser = new Parser();
                this.calcContext.ActiveReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;

                // Attributes have to be written before any child element or content, because
                // XmlWriter rejects attributes once the element has content. The caller must
                // therefore pass a writer positioned on a freshly opened element.
                xtw.WriteAttributeString("rows", rowCount.ToString(CultureInfo.InvariantCulture));
                xtw.WriteAttributeString("columns",colCount.ToString(CultureInfo.InvariantCulture));
                xtw.WriteElementString("AutoCalculation",
                    ((bool)this.calcContext.AutoRecalc).ToString(CultureInfo.InvariantCulture));
				xtw.WriteElementString("AutoGenerateColumns", 
					this.autoGenerateColumns.ToString(CultureInfo.InvariantCulture));

				// The data source object is written only when the caller asks for non-serializable
				// objects and a source is set; otherwise no DataSource element appears.
				if (serializeNonSerializable && DataSource != null)
				{
                    Serializer.SerializeObject(
                                DataSource, "DataSource", xtw);
				}

                // An empty or null DataMember produces no element.
                if (DataMember != null && DataMember.Length > 0)
                {
                    Serializer.SerializeString(
                        DataMember, "DataMember", xtw);
                }

                // Parent relation data is written only when relations are flagged for
                // serialization and the parent model, a non-negative parent row and a non-empty
                // relation name are all present. The three elements are written together or not at
                // all.
                if (needSerializeRelations && parentModel != null && ParentRowIndex >= 0 && ParentRelationName != String.Empty)
                {
                    Serializer.SerializeObject(
                        parentModel, "ParentModel", xtw);
                    xtw.WriteElementString("ParentRowIndex",
                        ((int)ParentRowIndex).ToString(CultureInfo.InvariantCulture));
                    xtw.WriteElementString("ParentRelationName", ParentRelationName);
                }

                if (ItemType != null)
                {
                    // The type is stored as the assembly full name, a colon, then the type full
                    // name, giving text of the form "<assembly>:<namespace.Type>".
                    xtw.WriteElementString("ItemType", ItemType.Assembly.FullName + ":" + ItemType.FullName);
                }

				// Writes the style saved before the switch to R1C1, so the stored setting matches
				// what the user had.
				Serializer.SerializeEnum(
					(Enum) saveStyle,"ReferenceStyle",xtw);
                xtw.WriteElementString("Iteration",
                    ((bool)this.Iteration).ToString(CultureInfo.InvariantCulture));
                xtw.WriteElementString("MaximumIterations",
                    ((int)this.MaximumIterations).ToString(CultureInfo.InvariantCulture));
                xtw.WriteElementString("MaximumChange",
                   ((double)this.MaximumChange).ToString(CultureInfo.InvariantCulture));

				xtw.WriteElementString("UnBoundNewRowIndex", 
					this.unboundNewRowIndex.ToString(CultureInfo.InvariantCulture));

                // Only a non-empty sheet name is written.
                if (Name != null && Name.Length > 0)
                {
                    Serializer.SerializeString(
                        Name, "SheetName", xtw);
                }

				//serialize all row indexes for using by user
				if (this.rowIndexes.Count > 0)
				{
					Serializer.SerializeObject(this.rowIndexes, "RowIndexes", xtw);
				}

                // Only functions the Serializer reports as serializable are written. The
                // CustomFunctions wrapper is opened lazily on the first such function, so no empty
                // wrapper is written when none qualify.
                if (this.calcContext.functions.Count > 0)
                {
                    foreach (FunctionInfo tInfo in this.calcContext.functions.Values)
                    {
                        if (Serializer.CanSerializeObject(tInfo))
                        {
                            if (!foundCustomFunctions)
                            {
                                xtw.WriteStartElement("CustomFunctions");
                                foundCustomFunctions = true;
                            }
                            Serializer.SerializeObject(
                                tInfo, "CustomFunction", xtw);
                        }
                    }
                    if (foundCustomFunctions)
                    {
                        xtw.WriteEndElement();
                    }
                }

                // Copying the named formula table gives a table with the same keys. Each value is
                // then replaced by the text from GetCustomName(key, 0, 0), which is later cast to
                // string, and the comment for each key is gathered alongside.
                Hashtable dataModelExpressions = new Hashtable(this.calcContext.NamedFormulas);
                Hashtable dataModelComments = new Hashtable();
                index = 0;

                foreach (string key in this.calcContext.NamedFormulas.Keys)
                {
                    dataModelExpressions[key] = GetCustomName(key, 0, 0);
                    dataModelComments[key] = GetCustomNameComment(key);
				}
                // customNameKeys is walked in step with aliasNames and customNameValues by the
                // same index j. A name is "delayed" when it is missing from the table, has a null
                // expression, or its expression is a #REF! error. For a delayed name the stored
                // alias text is preferred, then the stored value text. For example, a key absent
                // from NamedFormulas with aliasNames null and customNameValues[j] holding text
                // writes that text.
                if (customNameKeys != null && customNameKeys.Length != 0)
                {
                    for (int j = 0; j < customNameKeys.Length; j++)
                    {
                        bool isDelay = false;
                        // The comment is looked up for every key in customNameKeys, even when the
                        // name keeps its current expression text.
                        dataModelComments[customNameKeys[j]] = GetCustomNameComment(customNameKeys[j]);
                        if (dataModelExpressions.Contains(customNameKeys[j]))
                        {
                            if (GetCustomName(customNameKeys[j]) is ErrorExpression)
                            {
                                if (((ErrorExpression)this.GetCustomName(customNameKeys[j])).ErrorValue == CalcError.Reference)
                                {
                                    isDelay = true;
                                }
                            }
                            else if (GetCustomName(customNameKeys[j]) == null)
                            {
                                isDelay = true;
                            }
                        }
                        else
                        {
                            isDelay = true;
                        }
                        if (isDelay)
                        {
                            // The length checks allow the parallel arrays to be shorter than the
                            // key array. An index past their end simply leaves the entry as it
                            // was.
                            if (aliasNames != null && aliasNames.Length > j && aliasNames[j] != null)
                            {
                                dataModelExpressions[customNameKeys[j]] = aliasNames[j];
                            }
                            else if (customNameValues != null && customNameValues.Length > j && customNameValues[j] != null)
                            {
                                dataModelExpressions[customNameKeys[j]] = (string)customNameValues[j];
                            }
                        }
                    }
                }
                // The keys are copied into an array so the loop can index them. Hashtable key
                // order is unspecified, so the order of NamedExpression elements is not stable
                // between runs.
                string[] customNames2 = new string[dataModelExpressions.Count];
                dataModelExpressions.Keys.CopyTo(customNames2, 0);
                for (i = 0; i < customNames2.Length; i++)
                {
                    string varStr;
                    varStr = (string)dataModelExpressions[customNames2[i]];
                    // Entries with an empty name or an empty or null expression text are skipped
                    // together with their comments. The NamedExpressions wrapper opens only on the
                    // first entry that is kept.
                    if (customNames2[i] != null && customNames2[i].Length > 0 &&
                        varStr != null && varStr.Length > 0)
                    {
                        if (!foundNamedExpressions)
                        {
                            xtw.WriteStartElement("NamedExpressions");
                            foundNamedExpressions = true;
                        }
                        xtw.WriteStartElement("NamedExpression");
                        Serializer.SerializeString(customNames2[i], "Name", xtw);
                        Serializer.SerializeString(varStr, "Value", xtw);
                        Serializer.SerializeString((string)dataModelComments[customNames2[i]], "comments", xtw);
                        xtw.WriteEndElement();
                    }
                }
                if (foundNamedExpressions)
                {
                    xtw.WriteEndElement();
                }

                // Model-scope names follow the same steps as sheet-scope names but use
                // modelNameTable and the model-scope getters. For delayed names they fall back to
                // modelExpressionValues first and then modelNameValues.
                Hashtable dataModelModelExpressions = new Hashtable(this.modelNameTable);
                Hashtable dataModelModelComments = new Hashtable();
                index = 0;

                foreach (string key in modelNameTable.Keys)
                {
                    dataModelModelExpressions[key] = GetModelScopeCustomName(key, 0, 0);
                    dataModelModelComments[key] = GetModelScopeCustomNameComment(key);
                }
                // A model name is delayed when it is absent, null, or a #REF! error expression,
                // matching the sheet-scope rule. The parallel arrays are indexed by the same j as
                // modelNameKeys.
                if (modelNameKeys != null && modelNameKeys.Length != 0)
                {
                    for (int j = 0; j < modelNameKeys.Length; j++)
                    {
                        dataModelModelComments[modelNameKeys[j]] = GetModelScopeCustomNameComment(modelNameKeys[j]);

                        bool isDelay = false;
                        if (dataModelModelExpressions.Contains(modelNameKeys[j]))
                        {
                            if (GetModelScopeCustomName(modelNameKeys[j]) is ErrorExpression)
                            {
                                if (((ErrorExpression)this.GetModelScopeCustomName(modelNameKeys[j])).ErrorValue == CalcError.Reference)
                                {
                                    isDelay = true;
                                }
                            }
                            else if (GetModelScopeCustomName(modelNameKeys[j]) == null)
                            {
                                isDelay = true;
                            }
                        }
                        else
                        {
                            isDelay = true;
                        }
                        if (isDelay)
                        {
                            if (modelExpressionValues != null && modelExpressionValues.Length > j && modelExpressionValues[j] != null)
                            {
                                dataModelModelExpressions[modelNameKeys[j]] = modelExpressionValues[j];
                            }
                            else if (modelNameValues != null && modelNameValues.Length > j && modelNameValues[j] != null)
                            {
                                dataModelModelExpressions[modelNameKeys[j]] = (string)modelNameValues[j];
                            }
                        }
                    }
                }
                // Model-scope entries with an empty name or empty text are dropped. The
                // ModelNamedExpressions wrapper appears only if at least one entry is written.
                string[] modelnames = new string[dataModelModelExpressions.Count];
                dataModelModelExpressions.Keys.CopyTo(modelnames, 0);
                for (i = 0; i < modelnames.Length; i++)
                {
                    string varStr;
                    varStr = (string)dataModelModelExpressions[modelnames[i]];
                    if (modelnames[i] != null && modelnames[i].Length > 0 &&
                        varStr != null && varStr.Length > 0)
                    {
                        if (!foundModelNamedExpressions)
                        {
                            xtw.WriteStartElement("ModelNamedExpressions");
                            foundModelNamedExpressions = true;
                        }
                        xtw.WriteStartElement("ModelNamedExpression");
                        Serializer.SerializeString(modelnames[i], "ModelName", xtw);
                        Serializer.SerializeString(varStr, "ModelValue", xtw);
                        Serializer.SerializeString((string)dataModelModelComments[modelnames[i]], "ModelComment", xtw);
                        xtw.WriteEndElement();
                    }
                }
                if (foundModelNamedExpressions)
                {
                    xtw.WriteEndElement();
                }

                //serialize Column information and formulas
                if (columnFormulas2.UsedLength > 0 || columnBindings.UsedLength > 0)
                {
                    // Columns that have a formula, a binding, or both are visited in ascending
                    // order by merging the two sparse stores. Each pass searches both stores from
                    // the last written index and takes the smaller hit. For example, with formulas
                    // at 2 and 5 and a binding at 3, the passes yield 2, 3, 5 and then -1, which
                    // ends the loop.
                    xtw.WriteStartElement("Columns");
                    index = -1;
                    do
                    {
                        i = index;
                        // i is reset before each search because SeekNextNonNull moves it through
                        // ref. The loop only advances if the returned index is beyond the one
                        // passed in.
                        useColErrorRet = columnFormulas2.SeekNextNonNull(ref i);
                        i = index;
                        useRowErrorRet = columnBindings.SeekNextNonNull(ref i);
                        if (useColErrorRet != -1 && useRowErrorRet != -1)
                        {
                            index = Math.Min(useColErrorRet, useRowErrorRet);
                        }
                        else if (useColErrorRet != -1)
                        {
                            index = useColErrorRet;
                        }
                        else
                        {
                            // When both searches return -1, this branch sets index to -1, which
                            // skips the body and ends the do loop.
                            index = useRowErrorRet;
                        }

                        if (index != -1)
                        {
                            xtw.WriteStartElement("Column");
                            xtw.WriteAttributeString("index", index.ToString(CultureInfo.InvariantCulture));
                            // check each unbound cell is formula or not
                            value = columnFormulas2[index];
                            if (value is Expression)
                            {
                                // A column formula is unparsed relative to row 0 and the column's
                                // own index, so relative references come out as offsets from that
                                // column.
                                string tString = tParser.Unparse((Expression)value, 0, index, true);
                                // When the formula has collapsed to a #REF! error and
                                // columnFormulas3 still holds text for the column, that stored
                                // text is written instead. That text is either a FormulaEntry's
                                // formula or a plain string.
                                if (value is ErrorExpression && ((ErrorExpression)value).ErrorValue == CalcError.Reference && this.columnFormulas3 != null && !this.columnFormulas3.IsEmpty && this.columnFormulas3[index] != null)
                                {
                                    if (this.columnFormulas3[index] is FormulaEntry)
                                        tString = ((FormulaEntry)this.columnFormulas3[index]).formula;
                                    else
                                        tString = (string)this.columnFormulas3[index];
                                }
                                Serializer.SerializeString(tString, "Formula", xtw);
                            }
                            value = this.columnBindings[index];
                            if (value is ColumnSpec)
                            {
                                columnInfo = (ColumnSpec)value;
                                // The ColumnInfo element is written for every ColumnSpec binding,
                                // even when both name and value type are absent, which leaves it
                                // empty.
                                xtw.WriteStartElement("ColumnInfo");
                                if (columnInfo.Name != null && columnInfo.Name.Length > 0)
                                {
                                    Serializer.SerializeString(
                                        columnInfo.Name, "ColumnName", xtw);
                                }
                                if (columnInfo.ValueType != null)
                                {
                                    // The value type uses the same "<assembly>:<type>" form as
                                    // ItemType.
                                    xtw.WriteElementString("DataType", columnInfo.ValueType.Assembly.FullName + ":" + columnInfo.ValueType.FullName);
                                }
                                xtw.WriteEndElement();
                            }
                            xtw.WriteEndElement();
                        }
                    } while (index != -1);
                    xtw.WriteEndElement();
                }

                // serialize unbound row formulas
                if (rowFormulas3.UsedLength > 0)
                {
                    // SeekNextValue returns the next stored value and moves row to its index,
                    // leaving row at -1 when none remain. Only Expression values produce a Row
                    // element; other stored values are stepped over.
                    xtw.WriteStartElement("Rows");
                    row = -1;
                    value = rowFormulas3.SeekNextValue(ref row);
                    while (row != -1)
                    {
                        if (value is Expression)
                        {
                            xtw.WriteStartElement("Row");
                            xtw.WriteAttributeString("index", row.ToString(CultureInfo.InvariantCulture));
                            // Row formulas are unparsed relative to their own row and column 0.
                            string tString = tParser.Unparse((Expression)value, row, 0, true);
                            // A #REF! error is replaced by the text kept in rowFormulas2 for that
                            // row when such text exists, mirroring the column case.
                            if (value is ErrorExpression && ((ErrorExpression)value).ErrorValue == CalcError.Reference && this.rowFormulas2 != null && !this.rowFormulas2.IsEmpty && this.rowFormulas2[row] != null)
                            {
                                if (this.rowFormulas2[row] is FormulaEntry)
                                    tString = ((FormulaEntry)this.rowFormulas2[row]).formula;
                                else
                                    tString = (string)this.rowFormulas2[row];
                            }
                            Serializer.SerializeString(tString, "Formula", xtw);
                            xtw.WriteEndElement();
                        }
                        value = rowFormulas3.SeekNextValue(ref row);
                    }
                    xtw.WriteEndElement();
                }
                // Non-null row error texts are written as attributes on ErrorRow elements. Stored
                // values are cast to string, so they must be strings.
                if (this.rowErrorTexts != null && this.rowErrorTexts.UsedLength > 0)
                {
                    xtw.WriteStartElement("ErrorRows");
                    row = -1;
                    value = this.rowErrorTexts.SeekNextValue(ref row);
                    while (row != -1)
                    {
                        if (value != null)
                        {
                            xtw.WriteStartElement("ErrorRow");
                            xtw.WriteAttributeString("Index", row.ToString(CultureInfo.InvariantCulture));
                            string error = (string)value;
                            xtw.WriteAttributeString("RowErrorText", error);
                            xtw.WriteEndElement();
                       }
                        value = this.rowErrorTexts.SeekNextValue(ref row);
                        
                    }
                    xtw.WriteEndElement();
                }

                //serialize cell information and formulas
                if (this.cellValues.UsedRows > 0 || this.cellFormulas2.UsedRows > 0 || this.cellNotes.UsedRows > 0 || this.cellTags.UsedRows > 0 || this.cellErrorTexts.UsedRows > 0)
                {
                    xtw.WriteStartElement("Cells");
                    row = -1;
                    do
                    {
                        // Each FindNextRow call returns the next row after row in one store, or
                        // -1. When all five return -1 the outer loop ends.
                        i = this.cellValues.FindNextRow(row);
                        index = this.cellFormulas2.FindNextRow(row);
                        int useNoteIndex = this.cellNotes.FindNextRow(row);
                        int useTagIndex = this.cellTags.FindNextRow(row);
                        int useErrorIndex = this.cellErrorTexts.FindNextRow(row);
                        if (i == -1 && index == -1 && useNoteIndex == -1 && useTagIndex == -1 && useErrorIndex == -1)
                        {
                            row = -1;
                        }
                        else
                        {
                            // The first non-negative candidate seeds row, then every candidate
                            // lower than it replaces it, giving the smallest next row. For
                            // example, values at 4, formulas at 2 and the other stores at -1 give
                            // 4 first and then 2.
                            if (i != -1)
                                row = i;
                            else if (index != -1)
                                row = index;
                            else if (useNoteIndex != -1)
                                row = useNoteIndex;
                            else if (useTagIndex != -1)
                                row = useTagIndex;
                            else if (useErrorIndex != -1)
                                row = useErrorIndex;

                            if (i != -1 && i < row)
                                row = i;
                            if (index != -1 && index < row)
                                row = index;
                            if (useNoteIndex != -1 && useNoteIndex < row)
                                row = useNoteIndex;
                            if (useTagIndex != -1 && useTagIndex < row)
                                row = useTagIndex;
                            if (useErrorIndex != -1 && useErrorIndex < row)
                                row = useErrorIndex;
                        }
                        if (row != -1)
                        {
                            // Within the chosen row, columns are merged the same way. Starting
                            // index at -1 makes the first search begin before column 0.
                            index = -1;
                            do
                            {                                
                                i = this.cellValues.FindNextColumn(row, index);
                                int useIndex = this.cellFormulas2.FindNextColumn(row, index);
                                int noteIndex = this.cellNotes.FindNextColumn(row, index);
                                int tagIndex = this.cellTags.FindNextColumn(row, index);
                                int errorIndex = this.cellErrorTexts.FindNextColumn(row, index);
                                if (i == -1 && useIndex == -1 && noteIndex == -1 && tagIndex == -1 && errorIndex == -1)
                                {
                                    index = -1;
                                }
                                else
                                {
                                    if (i != -1)
                                        index = i;
                                    else if (useIndex != -1)
                                        index = useIndex;
                                    else if (noteIndex != -1)
                                        index = noteIndex;
                                    else if (tagIndex != -1)
                                        index = tagIndex;
                                    else if (errorIndex != -1)
                                        index = errorIndex;

                                    if (i != -1 && i < index)
                                        index = i;
                                    if (useIndex != -1 && useIndex < index)
                                        index = useIndex;
                                    if (noteIndex != -1 && noteIndex < index)
                                        index = noteIndex;
                                    if (tagIndex != -1 && tagIndex < index)
                                        index = tagIndex;
                                    if (errorIndex != -1 && errorIndex < index)
                                        index = errorIndex;
                                }
                                if (index != -1)
                                {									
                                    // Every visited position gets a Cell element. If none of its
                                    // parts passes the checks below, the element holds only its
                                    // row and column attributes.
                                    xtw.WriteStartElement("Cell");
                                    xtw.WriteAttributeString("row", row.ToString(CultureInfo.InvariantCulture));
                                    xtw.WriteAttributeString("column", index.ToString(CultureInfo.InvariantCulture));

                                    value = this.cellValues[row, index];
                                    // A CalcError value is written by its enum name under
                                    // CalcError. Any other value is written as Data only when the
                                    // Serializer reports that it can serialize it.
                                    if (value is CalcError)
                                    {
                                        xtw.WriteElementString("CalcError", ((CalcError)value).ToString());

                                    }
                                    else if (Serializer.CanSerializeObject(value))
                                    {
                                        Serializer.SerializeObject(
                                                value, "Data", xtw);
                                    }

                                    // check each unbound cell is formula or not
                                    value = this.cellFormulas2[row, index];								
                                    if (value is Expression)
                                    {
                                        // Cell formulas are unparsed relative to the cell's own
                                        // row and column.
                                        string tString = tParser.Unparse((Expression)value, row, index, true);
                                        // As with rows and columns, a #REF! error is swapped for
                                        // the text kept in cellFormulas for that cell, provided
                                        // that store has rows and a non-null entry there.
                                        if (value is ErrorExpression && ((ErrorExpression)value).ErrorValue == CalcError.Reference && this.cellFormulas != null && this.cellFormulas.UsedRows > 0 && this.cellFormulas[row, index] != null)
                                        {
                                            if (this.cellFormulas[row, index] is FormulaEntry)
                                                tString = ((FormulaEntry)this.cellFormulas[row, index]).formula;
                                            else
                                                tString = (string)this.cellFormulas[row, index];
                                        }
                                        Serializer.SerializeString(tString, "Formula", xtw);
                                    }
                                    value = this.cellNotes[row, index];
                                    // Notes are written only when they are non-empty strings.
                                    if (value is String && ((string)value).Length > 0)
                                    {
                                        Serializer.SerializeString(
                                            (string)value, "Note", xtw);
                                    }

                                    value = this.cellTags[row, index];
                                    if (Serializer.CanSerializeObject(value))
                                    {
                                        Serializer.SerializeObject(
                                            value, "Tag", xtw);
                                    }

                                    value = this.cellErrorTexts[row, index];
                                    if (Serializer.CanSerializeObject(value))
                                    {
                                        Serializer.SerializeObject(
                                            value, "ErrorText", xtw);
                                    }
                                    xtw.WriteEndElement();
                                }
                            } while (index != -1);
                        }
                    } while (row != -1);
                    xtw.WriteEndElement();
                }

                // The reference style is restored with the local-support flag cleared, and the
                // flag is set again before the last element is written. The finally block then
                // returns the flag to the caller's value.
                Parser.LocalSupport.ignoreLocalSupport = false;
                this.calcContext.ActiveReferenceStyle = saveStyle;
                Parser.LocalSupport.ignoreLocalSupport = true;
                // The union flag is written last, after the reference style has been restored.
                xtw.WriteElementString("UnionedChangeCellRange",
                    ((bool)this.changeRangeUnioned).ToString(CultureInfo.InvariantCulture));
			}
			finally
			{
				// Runs on both normal and exceptional exit, so the shared flag never stays at the
				// value set for serialization.
				Parser.LocalSupport.ignoreLocalSupport = ignoreOld;
			}
			// Every call that completes returns true; failures surface only as exceptions.
			return true;
		}

		#endregion

        /// <summary>
        /// Copies the event handlers from another data model.
        /// </summary>
        /// <param name="dm"></param>
        internal override void CopyEventHandlersFrom(DefaultSheetDataModel dm)
        {
            // The base class copies its own handlers first, then the six handlers declared here
            // are taken from dm. Delegates are immutable, so both models start with the same
            // invocation lists, and later subscriptions on one model do not alter the other.
            base.CopyEventHandlersFrom(dm);
            this.cellErrorTextHandler = dm.cellErrorTextHandler;
            this.aggregateHandler = dm.aggregateHandler;
            this.customNameHandler = dm.customNameHandler;
            this.nameChangingHandler = dm.nameChangingHandler;
            this.referenceStyleHandler = dm.referenceStyleHandler;
            this.rowErrorTextHandler = dm.rowErrorTextHandler;
        }

       


        #region IXmlSerializable

        /// <summary>
        /// Deserializes the data model.
        /// </summary>
        /// <param name="r">A XmlNodeReader object that determines the location in the XML stream.</param>
        /// <returns>True if successful; otherwise, false.</returns>
        public bool Deserialize(System.Xml.XmlNodeReader r)
        {
            // Returns whatever DeserializeInternal reports for the reader's current position.
            return DeserializeInternal(r);
        }
        #endregion

    }
}
