/*
 * Rebuilds a worksheet data model from an XML stream, checks whether the model's contents can be
 * written to XML, and maps model columns to data-source columns. DeserializeInternal first reads
 * the row and column counts. It then walks the reader node by node: start elements set flags or
 * read child content, Text nodes are routed by whichever flag is set, and end elements clear the
 * flags. During the read it forces R1C1 reference style, full formula syntax, the invariant
 * culture and suspended formula parsing, and its finally block restores each of these even when
 * reading stops early. The column-mapping members hand their work to the worksheet's
 * DataBindingManager.
 */
namespace FarPoint.Win.Spread.Model
{
    using System;
    using System.Data;
    using System.Reflection;
    using System.Runtime.Serialization;
    using System.Collections.Generic;
    using System.Xml;
    using System.Collections;
    using FarPoint.CalcEngine;
    using GrapeCity.Spreadsheet.Win;

    internal partial class WorksheetDataModel : DefaultSheetDataModel, IUnboundRowAddNewRowSupport, IUnboundRowSupport,
        IDataSourceSupport1, ICellValueQuery, ITableModelSupport, ISuspendFormulaParsing, IExpressionSupport,
        IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport5, IOptimizedEnumerationSupport3,
        IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, ISupportFindFormulaDependent, IObjectExpressionSupport,
        IOptimizedEnumerationSupport7, IDeserializationCallback, ISpreadDataSerializer, IRangeFormulaSetter, IModelChangeNotifier
    {
        /// <summary>
        /// Returns false as soon as a required attribute is missing: rows, columns, a Row index, an
        /// ErrorRow RowErrorText, a Cell row or column, or an ArrayFormula row2 or column2. These
        /// returns happen inside the try, so the finally block still undoes every engine setting
        /// changed so far. Otherwise it returns true once the reader has no more nodes.
        /// </summary>
        internal override bool DeserializeInternal(XmlNodeReader r)
        {
            // When false, the next pass skips the Read call and handles the node the reader is
            // already on. It is cleared after each Serializer.CreateObjectInstanceAndDeserialize
            // call, so the node the reader is left on is examined instead of being passed over by
            // a second Read.
            bool advanceNext = true;
            // Each flag below is set by a start element and cleared by its matching end element.
            // Text nodes use the first set flag in a fixed order to decide which setting their
            // value belongs to.
            bool bIType = false;
            bool bReferenceStyle = false;
            bool bIteration = false;
            bool bMaxIteration = false;
            bool bMaxChange = false;
            bool bRows = false;
            bool bReadRow = false;
            bool bErrorRows = false;
            bool bReadErrorRow = false;
            bool bColumns = false;
            bool bReadColumn = false;
            bool bReadCells = false;
            bool bReadCell = false;
            bool bColumnInfo = false;
            bool bDataType = false;
            bool bSerializeCustomFunction = false;
            bool bNamedExpressions = false;
            bool bReadNamedExpression = false;
            bool bModelNamedExpressions = false;
            bool bReadModelNamedExpression = false;
            bool bReadUnboundNewRowIndex = false;
            bool bReadParentRowIndex = false;
            bool bReadParentRelationName = false;
            bool bReadSheetName = false;
            bool bReadAutoCalculation = false;
            bool bReadAutoGenerateColumns = false;
            bool bReadUnionedChangeCellRange = false;
            // rowIndex and colIndex hold the target of the current Row, Column, ErrorRow or Cell
            // element, and -1 marks the axis that does not apply. For example, inside Row
            // index="3" colIndex is -1, so a Formula element is stored in RowFormulas2[3].
            int rowIndex = 0, colIndex = 0;
            string referenceColumnName = null;
            string modelUserValue = null;
            string modelNamedExpressionName = null;
            System.Type modelDataColumnType;
            object obj;
            List<string> namedExpNameList = new List<string>();
            List<string> namedExpValue = new List<string>();
            // Both tables compare keys without regard to case under the current culture. So
            // "Total" and "TOTAL" count as the same model name, and Hashtable.Add throws
            // ArgumentException on the second one.
            System.Collections.Hashtable modelNameValueList = new System.Collections.Hashtable(System.StringComparer.Create(System.Globalization.CultureInfo.CurrentCulture, true));
            System.Collections.Hashtable modelNameCommentList = new System.Collections.Hashtable(System.StringComparer.Create(System.Globalization.CultureInfo.CurrentCulture, true));
            List<string> comments = new List<string>();
            List<string> scopes = new List<string>();
            // Collects one ColumnInfo per column index while reading. The column names are applied
            // to the model only after the loop, once every Column element has been seen.
            SparseArray2 dataColumns = new SparseArray2();
            // Saves the previous ignoreLocalSupport value before forcing it on, so the finally
            // block can put it back whatever happens during the read.
            bool disableLocalSupport = Parser.LocalSupport.ignoreLocalSupport;
            Parser.LocalSupport.ignoreLocalSupport = true;

            // These locals record what the finally block must undo. Each one is set only once its
            // matching change has been made, so an early return before that point leaves the
            // setting alone.
            GrapeCity.CalcEngine.FormulaEngine fe = null;
            bool preserveNAInFormula = false;
            GrapeCity.Spreadsheet.ReferenceStyle? oldReferenceStyle = null;
            bool formulaParsingSuspended = false;
            try
            {
                DataBindingManager dm = null;
                // A single chained assignment sizes the row error texts, the cell error texts,
                // notes and tags, and RowCount to the same value. Without a rows attribute the
                // method returns false before any data is read.
                if (r.MoveToAttribute("rows"))
                    rowErrorTexts.Length = cellErrorTexts.RowCount = cellNotes.RowCount = cellTags.RowCount = RowCount = XmlConvert.ToInt32(r.Value);
                else
                    return false;
                // Sizes the per-cell stores, the local dataColumns array and ColumnCount to the
                // columns attribute, in the same way as the rows above.
                if (r.MoveToAttribute("columns"))
                    cellErrorTexts.ColumnCount = cellNotes.ColumnCount = cellTags.ColumnCount = dataColumns.Length = ColumnCount = XmlConvert.ToInt32(r.Value);
                else
                    return false;

                // A model without a worksheet gets a new one built with the counts just read. This
                // gives the data manager and formula engine used below something to work on.
                if (_worksheet == null)
                {
                    _worksheet = WorksheetFactory.CreateWorksheet(RowCount, ColumnCount, null, LegacyBehaviors.All);
                }

                dm = (DataBindingManager)_worksheet.DataManager;
                fe = _worksheet.WorkbookImpl.FormulaEngine;
                // The engine's current full-syntax setting is saved before it is forced on, so the
                // finally block can restore the earlier value.
                preserveNAInFormula = fe.GetIsRequiredFullSyntax();
                fe.SetIsRequiredFullSyntax(true);
                // Formula text in the stream is read under the invariant culture. The finally
                // block calls RestoreDefaultCulture to undo this.
                GrapeCity.CalcEngine.FormulaEngine.SetExplicitCulture(System.Globalization.CultureInfo.InvariantCulture);
                // The style in effect is saved and R1C1 is forced for the read. A ReferenceStyle
                // element can replace the saved value, and whichever value is saved at the end of
                // the loop is applied afterwards.
                oldReferenceStyle = ReferenceStyleSC;
                this.ReferenceStyleSC = GrapeCity.Spreadsheet.ReferenceStyle.R1C1;

                // Clears the existing custom names, so that only names read from this stream are
                // rebuilt when the NamedExpressions element closes.
                this.CustomNames = null;
                this.customNameValues = null;
                this.customNameObjects = null;

                // Starts empty row, column and cell formula stores sized to the new counts, so
                // that no formulas from before the read are kept.
                RowFormulas2 = new SparseArray2(RowCount);
                ColumnFormulas2 = new SparseArray2(ColumnCount);
                cellFormulaTexts = new SparseMatrix(RowCount, ColumnCount);

                // Formula text is collected while parsing is suspended. ResumeFormulaParsing runs
                // once after the loop, or in finally if reading stops early.
                this.SuspendFormulaParsing();
                formulaParsingSuspended = true;

                // The loop ends only when Read returns false or when a missing attribute causes an
                // early return.
                while (true)
                {
                    if (advanceNext)
                    {
                        if (!r.Read())
                        {
                            break;
                        }
                    }
                    else
                    {
                        advanceNext = true;
                    }
                    // Only Element, Text and EndElement nodes are acted on. Comments, whitespace
                    // and other node types fall through the switch.
                    switch (r.NodeType)
                    {
                        case XmlNodeType.Element:
                            // A whitespace attribute supplies the name directly, and no text is
                            // then awaited. A non-empty element without that attribute sets a flag
                            // so the following Text node gives the name. An empty element changes
                            // nothing.
                            if (r.Name.Equals("SheetName"))
                            {
                                if (r.MoveToAttribute("whitespace"))
                                {
                                    Name = r.Value;
                                }
                                else if (!r.IsEmptyElement)
                                {
                                    bReadSheetName = true;
                                }
                            }
                            else if (r.Name.Equals("AutoCalculation"))
                            {
                                bReadAutoCalculation = true;
                            }
                            else if (r.Name.Equals("AutoGenerateColumns"))
                            {
                                bReadAutoGenerateColumns = true;
                            }
                            else if (r.Name.Equals("RowIndexes"))
                            {
                                // The deserialized row index object is passed to the data manager.
                                // The flag is then cleared because the serializer has already
                                // moved the reader on.
                                obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(object));
                                if (obj != null)
                                {
                                    dm.SetRowIndexs(obj);
                                }
                                advanceNext = false;
                            }
                            else if (r.Name.Equals("DataSource"))
                            {
                                obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(object));
                                if (obj != null)
                                {
                                    // Cell-change notification is switched off while the data
                                    // source is assigned. The earlier setting is put back in
                                    // finally even if SetDataSource throws.
                                    bool shouldFireCellChange = _worksheet.actionShouldFireCellChange;
                                    try
                                    {
                                        this._worksheet.actionShouldFireCellChange = false;
                                        dm.SetDataSource(obj);
                                    }
                                    finally
                                    {
                                        _worksheet.actionShouldFireCellChange = shouldFireCellChange;
                                    }
                                }
                                advanceNext = false;
                            }
                            else if (r.Name.Equals("DataMember"))
                            {
                                dm.SetDataMemberInternal(Serializer.DeserializeString(r));
                            }
                            else if (r.Name.Equals("ParentModel"))
                            {
                                // The parent model is created as an IChildModelSupport. A fresh
                                // worksheet is injected through WorksheetModelInjector for the new
                                // instance to use.
                                obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(IChildModelSupport), typeof(ISerializeSupport)
                             , Assembly.GetCallingAssembly(), null, new WorksheetModelInjector(WorksheetFactory.CreateWorksheet(null)));
                                if (obj != null)
                                {
                                    dm.ParentModel = (IChildModelSupport)obj;
                                }
                                advanceNext = false;
                            }
                            else if (r.Name.Equals("ParentRowIndex"))
                            {
                                bReadParentRowIndex = true;
                            }
                            else if (r.Name.Equals("ParentRelationName"))
                            {
                                bReadParentRelationName = true;
                            }
                            else if (r.Name.Equals("UnBoundNewRowIndex"))
                            {
                                bReadUnboundNewRowIndex = true;
                            }
                            else if (r.Name.Equals("ItemType"))
                            {
                                bIType = true;
                            }
                            else if (r.Name.Equals("ReferenceStyle"))
                            {
                                bReferenceStyle = true;
                            }
                            else if (r.Name.Equals("Iteration"))
                            {
                                bIteration = true;
                            }
                            else if (r.Name.Equals("MaximumIterations"))
                            {
                                bMaxIteration = true;
                            }
                            else if (r.Name.Equals("MaximumChange"))
                            {
                                bMaxChange = true;
                            }
                            else if (r.Name.Equals("Rows"))
                            {
                                bRows = true;
                            }
                            else if (bRows == true && r.Name.Equals("Row"))
                            {
                                // A Row element is recognised only inside Rows, and a missing
                                // index ends the read with false. Setting colIndex to -1 makes a
                                // following Formula element a row formula.
                                bReadRow = true;
                                if (r.MoveToAttribute("index"))
                                    rowIndex = XmlConvert.ToInt32(r.Value);
                                else
                                    return false;
                                colIndex = -1;
                            }
                            else if (r.Name.Equals("ErrorRows"))
                            {
                                bErrorRows = true;
                            }
                            else if (bErrorRows == true && r.Name.Equals("ErrorRow"))
                            {
                                // The Index attribute is optional here: when it is absent,
                                // rowIndex keeps its previous value. The RowErrorText attribute is
                                // required, and the text is applied to the row at once.
                                bReadErrorRow = true;
                                string rowErrorText = string.Empty;
                                if (r.MoveToAttribute("Index"))
                                    rowIndex = XmlConvert.ToInt32(r.Value);
                                if (r.MoveToAttribute("RowErrorText"))
                                    rowErrorText = r.Value;
                                else
                                    return false;
                                this.SetRowErrorText(rowIndex, rowErrorText);
                                colIndex = -1;
                            }
                            else if (r.Name.Equals("Columns"))
                            {
                                bColumns = true;
                            }
                            else if (bColumns == true && r.Name.Equals("Column"))
                            {
                                // Setting rowIndex to -1 makes a following Formula element a
                                // column formula for this column index.
                                bReadColumn = true;
                                if (r.MoveToAttribute("index"))
                                    colIndex = XmlConvert.ToInt32(r.Value);
                                else
                                    return false;
                                rowIndex = -1;
                            }
                            else if (bReadColumn == true && r.Name.Equals("ColumnInfo"))
                            {
                                bColumnInfo = true;
                            }
                            else if (bColumnInfo == true && r.Name.Equals("ColumnName"))
                            {
                                // Records the column name with no type yet. A DataType text that
                                // follows replaces the entry with a typed one under this name, so
                                // ColumnName must come before DataType within a ColumnInfo.
                                referenceColumnName = Serializer.DeserializeString(r);
                                dataColumns[colIndex] = new ColumnInfo(referenceColumnName, null);
                            }
                            else if (bColumnInfo == true && r.Name.Equals("DataType"))
                            {
                                bDataType = true;
                            }
                            else if (r.Name.Equals("Cells"))
                            {
                                bReadCells = true;
                            }
                            else if (bReadCells == true && r.Name.Equals("Cell") && !r.IsEmptyElement)
                            {
                                // Empty Cell elements are excluded because an empty element
                                // produces no EndElement node. Without that, bReadCell would be
                                // set with nothing to clear it.
                                bReadCell = true;
                                // Both lower-case and capitalised attribute names are accepted for
                                // row and column.
                                if (r.MoveToAttribute("row") || r.MoveToAttribute("Row"))
                                    rowIndex = XmlConvert.ToInt32(r.Value);
                                else
                                    return false;
                                if (r.MoveToAttribute("column") || r.MoveToAttribute("Column"))
                                    colIndex = XmlConvert.ToInt32(r.Value);
                                else
                                    return false;
                            }
                            else if (bReadCell == true && r.Name.Equals("CalcError"))
                            {
                                CalcError err = null;
                                // Read moves onto the element's text child. Text that
                                // CalcError.TryParse rejects is ignored, and the cell keeps its
                                // value.
                                r.Read();
                                if (CalcError.TryParse(r.Value, out err))
                                {
                                    this.SetValue(rowIndex, colIndex, err);
                                }
                            }
                            else if (bReadCell == true && r.Name.Equals("Data"))
                            {
                                // A FileNotFoundException for the FarPoint.CalcEngine assembly is
                                // treated as no value, so the cell is left unset. Any other
                                // missing file is thrown again.
                                try
                                {
                                    obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(object));
                                }
                                catch (System.IO.FileNotFoundException ex)
                                {
                                    if (ex.FileName.Equals("FarPoint.CalcEngine"))
                                        obj = null;
                                    else
                                        throw ex;
                                }
                                if (obj != null)
                                {
                                    this.SetValue(rowIndex, colIndex, obj);
                                }
                                advanceNext = false;
                            }
                            else if ((bReadCell | bReadColumn | bReadRow) == true && r.Name.Equals("Formula"))
                            {
                                // Routing by index: inside Cell row="2" column="5" the formula
                                // goes to cellFormulaTexts[2,5]. Inside Row index="3" (colIndex
                                // -1) it goes to RowFormulas2[3]. Inside Column index="4"
                                // (rowIndex -1) it goes to ColumnFormulas2[4].
                                if ((rowIndex >= 0) && (colIndex >= 0))
                                    cellFormulaTexts[rowIndex, colIndex] = Serializer.DeserializeString(r);
                                else if ((rowIndex >= 0) && (colIndex < 0))
                                    RowFormulas2[rowIndex] = Serializer.DeserializeString(r);
                                else if ((rowIndex >= 0))
                                    continue;
                                else if (colIndex >= 0)
                                    ColumnFormulas2[colIndex] = Serializer.DeserializeString(r);
                            }
                            else if ((bReadCell | bReadColumn | bReadRow) == true && r.Name.Equals("ArrayFormula"))
                            {
                                // Both corner attributes are required, and a -1 in any coordinate
                                // ends the read with false. Inside Cell row="1" column="1" with
                                // row2="3" and column2="2", the entry covers rows 1 to 3 and
                                // columns 1 to 2, anchored at cell 1,1.
                                int row2 = -1, col2 = -1;
                                if (r.MoveToAttribute("row2") || r.MoveToAttribute("Row2"))
                                    row2 = XmlConvert.ToInt32(r.Value);
                                else
                                    return false;
                                if (r.MoveToAttribute("column2") || r.MoveToAttribute("Column2"))
                                    col2 = XmlConvert.ToInt32(r.Value);
                                else
                                    return false;
                                if (row2 == -1 || col2 == -1 || colIndex == -1 || rowIndex == -1)
                                    return false;
                                // MoveToContent moves the reader from the last attribute back to
                                // its owning element before the formula text is read.
                                r.MoveToContent();
                                string f = Serializer.DeserializeString(r);
                                cellFormulaTexts[rowIndex, colIndex] = new DefaultSheetDataModel.FormulaEntry(f, this.ReferenceStyle, true, new GrapeCity.CalcEngine.RangeReference(rowIndex, colIndex, row2, col2));
                            }
                            else if (bReadCell && r.Name.Equals("rcf"))
                            {
                                r.MoveToContent();
                                // The cell is marked with the shared OverrideInstance entry. The
                                // element's own text is read only to move past it and is then
                                // discarded.
                                cellFormulaTexts[rowIndex, colIndex] = DefaultSheetDataModel.FormulaEntry.OverrideInstance;
                                Serializer.DeserializeString(r);    // Eat rcf text.
                            }
                            else if (bReadCell == true && r.Name.Equals("Note"))
                            {
                                SetNote(rowIndex, colIndex, Serializer.DeserializeString(r));
                            }
                            else if (bReadCell == true && r.Name.Equals("Tag"))
                            {
                                obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(object));
                                if (obj != null)
                                {
                                    this.SetTag(rowIndex, colIndex, obj);
                                }
                                advanceNext = false;
                            }
                            else if (bReadCell == true && r.Name.Equals("ErrorText"))
                            {
                                this.SetCellErrorText(rowIndex, colIndex, Serializer.DeserializeString(r));
                            }
                            else if (r.Name.Equals("CustomFunctions"))
                            {
                                bSerializeCustomFunction = true;
                            }
                            else if (bSerializeCustomFunction == true && r.Name.Equals("CustomFunction"))
                            {
                                // Each deserialized FunctionInfo is wrapped in a
                                // FunctionInfoAdapter before it is registered on the model.
                                obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(FunctionInfo));
                                if (obj != null)
                                {
                                    this.AddCustomFunction(new FunctionInfoAdapter((FunctionInfo)obj));
                                }
                                advanceNext = false;
                            }
                            else if (r.Name.Equals("NamedExpressions"))
                            {
                                bNamedExpressions = true;
                            }
                            else if (bNamedExpressions == true && r.Name.Equals("NamedExpression"))
                            {
                                bReadNamedExpression = true;
                            }
                            else if (bReadNamedExpression == true && r.Name.Equals("Name"))
                            {
                                // Each Name adds an empty scope and comment at the same position.
                                // A later Scope or comments element can then overwrite the slot at
                                // namedExpNameList.Count - 1, so Scope must follow a Name within
                                // its entry.
                                modelNamedExpressionName = Serializer.DeserializeString(r);
                                namedExpNameList.Add(modelNamedExpressionName);
                                scopes.Add(string.Empty);
                                comments.Add(string.Empty);
                            }
                            else if (bReadNamedExpression == true && r.Name.Equals("Value"))
                            {
                                // Values are stored in the order they appear. At the end they are
                                // paired with names by position, so each NamedExpression needs
                                // exactly one Value after its Name.
                                string val1 = Serializer.DeserializeString(r);
                                namedExpValue.Add(val1);
                            }
                            else if (bReadNamedExpression == true && r.Name.Equals("comments"))
                            {
                                string val2 = Serializer.DeserializeString(r);
                                if (namedExpNameList.Count > 0)
                                    comments[namedExpNameList.Count - 1] = val2;
                            }
                            else if (bReadNamedExpression == true && r.Name.Equals("Scope"))
                            {
                                scopes[namedExpNameList.Count - 1] = Serializer.DeserializeString(r);
                            }
                            else if (r.Name.Equals("ModelNamedExpressions"))
                            {
                                bModelNamedExpressions = true;
                            }
                            else if (bModelNamedExpressions == true && r.Name.Equals("ModelNamedExpression"))
                            {
                                bReadModelNamedExpression = true;
                            }
                            else if (bReadModelNamedExpression == true && r.Name.Equals("ModelName"))
                            {
                                // The model name is held until its ModelValue or ModelComment
                                // arrives. Both of those are keyed by the most recent ModelName.
                                modelNamedExpressionName = Serializer.DeserializeString(r);
                            }
                            else if (bReadModelNamedExpression == true && r.Name.Equals("ModelValue"))
                            {
                                modelUserValue = Serializer.DeserializeString(r);
                                modelNameValueList.Add(modelNamedExpressionName, modelUserValue);
                            }
                            else if (bReadModelNamedExpression == true && r.Name.Equals("ModelComment"))
                            {
                                string comment = Serializer.DeserializeString(r);
                                modelNameCommentList.Add(modelNamedExpressionName, comment);
                            }
                            else if (r.Name.Equals("UnionedChangeCellRange"))
                            {
                                bReadUnionedChangeCellRange = true;
                            }
                            break;

                        case XmlNodeType.Text:
                            {
                                // A Text node is applied by the first flag that is set. Text that
                                // arrives while no flag is set is ignored.
                                if (bReadSheetName)
                                {
                                    Name = r.Value;
                                }
                                else if (bReadAutoCalculation)
                                {
                                    // AutoCalculation is restored only when the workbook set holds
                                    // exactly one workbook with exactly one worksheet. Otherwise
                                    // continue moves straight to the next node without applying
                                    // the value.
                                    var workbook = _worksheet.OwnerWorkbookSet;
                                    var workbooks = workbook.Workbooks;
                                    if (1 != workbooks.Count) continue; // cannot restore
                                    if (1 != workbooks[0].Worksheets.Count) continue; // cannot restore
                                    // Lower-casing lets values such as "True" or "FALSE" pass
                                    // XmlConvert.ToBoolean, which accepts only "true", "false",
                                    // "1" and "0".
                                    AutoCalculation = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                                }
                                else if (bReadAutoGenerateColumns)
                                {
                                    AutoGenerateColumns = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                                }
                                else if (bIType == true)
                                {
                                    // The text has the form "assembly:type": for example,
                                    // "Asm:Ns.Item" splits into "Asm" and "Ns.Item". Type.GetType
                                    // is tried first, and the named assembly is loaded only if
                                    // that returns null. Any exception is swallowed, so a
                                    // malformed value still lets the rest of the stream load.
                                    try
                                    {
                                        string[] str = r.Value.Split(new Char[] { ':' });
                                        string assemblyName = str[0];
                                        string typeName = str[1];

                                        var type = System.Type.GetType(typeName);
                                        if (type == null)
                                        {
                                            var asm = Assembly.Load(assemblyName);
                                            type = asm.GetType(typeName);
                                        }
                                        dm.SetItemTypeInternal(type);

                                        // Records whether the resolved item type is nullable, for
                                        // later use by the model.
                                        isNullable = IsNullable(type);
                                    }
                                    catch (Exception) { }
                                }
                                else if (bDataType == true)
                                {
                                    // Uses the same "assembly:type" format and lookup as ItemType,
                                    // but exceptions here are not caught. The typed ColumnInfo
                                    // replaces the untyped one made from ColumnName.
                                    string[] str = r.Value.Split(new Char[] { ':' });
                                    string assemblyName = str[0];
                                    string typeName = str[1];
                                    modelDataColumnType = System.Type.GetType(typeName);
                                    if (modelDataColumnType == null)
                                    {
                                        var asm = Assembly.Load(assemblyName);
                                        modelDataColumnType = asm.GetType(typeName);
                                    }
                                    dataColumns[colIndex] = new ColumnInfo(referenceColumnName, modelDataColumnType);
                                }
                                else if (bReadUnboundNewRowIndex == true)
                                {
                                    dm.UnBoundNewRowIndex = XmlConvert.ToInt32(r.Value);
                                }
                                else if (bReadParentRowIndex == true)
                                {
                                    dm.ParentRowIndex = XmlConvert.ToInt32(r.Value);
                                }
                                else if (bReadParentRelationName == true)
                                {
                                    dm.ParentRelationName = r.Value;
                                }
                                else if (bReferenceStyle == true)
                                {
                                    // The parsed style replaces the saved one. After the loop it
                                    // is applied in place of the style that was in effect before
                                    // the read.
                                    oldReferenceStyle = (GrapeCity.Spreadsheet.ReferenceStyle)Serializer.DeserializeEnumValue(r.Value, typeof(GrapeCity.Spreadsheet.ReferenceStyle));
                                }
                                else if (bIteration == true)
                                {
                                    Iteration = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                                }
                                else if (bMaxIteration == true)
                                {
                                    MaximumIterations = XmlConvert.ToInt32(r.Value);
                                }
                                else if (bMaxChange == true)
                                {
                                    MaximumChange = XmlConvert.ToDouble(r.Value);
                                }
                                else if (bReadUnionedChangeCellRange == true)
                                {
                                    UnionedChangeCellRange = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                                }
                            }
                            break;

                        // Each end element clears the flag that its start element set, so later
                        // Text nodes are not routed to a setting that has already closed.
                        case XmlNodeType.EndElement:
                            {
                                if (bReadSheetName && r.Name.Equals("SheetName"))
                                {
                                    bReadSheetName = false;
                                }
                                else if (bReadParentRowIndex && r.Name.Equals("ParentRowIndex"))
                                {
                                    bReadParentRowIndex = false;
                                }
                                else if (bReadParentRelationName && r.Name.Equals("ParentRelationName"))
                                {
                                    bReadParentRelationName = false;
                                }
                                else if (bReadAutoCalculation && r.Name.Equals("AutoCalculation"))
                                {
                                    bReadAutoCalculation = false;
                                }
                                else if (bReadAutoGenerateColumns && r.Name.Equals("AutoGenerateColumns"))
                                {
                                    bReadAutoGenerateColumns = false;
                                }
                                else if (bIType == true && r.Name.Equals("ItemType"))
                                {
                                    bIType = false;
                                }
                                else if (bReferenceStyle == true && r.Name.Equals("ReferenceStyle"))
                                {
                                    bReferenceStyle = false;
                                }
                                else if (bIteration == true && r.Name.Equals("Iteration"))
                                {
                                    bIteration = false;
                                }
                                else if (bMaxIteration == true && r.Name.Equals("MaximumIterations"))
                                {
                                    bMaxIteration = false;
                                }
                                else if (bMaxChange == true && r.Name.Equals("MaximumChange"))
                                {
                                    bMaxChange = false;
                                }
                                else if (bRows == true && r.Name.Equals("Rows"))
                                {
                                    bRows = false;
                                }
                                else if (bErrorRows == true && r.Name.Equals("ErrorRows"))
                                {
                                    bErrorRows = false;
                                }
                                else if (bReadErrorRow == true && r.Name.Equals("ErrorRow"))
                                {
                                    bReadErrorRow = false;
                                }
                                else if (bReadRow == true && r.Name.Equals("Row"))
                                {
                                    bReadRow = false;
                                }
                                else if (bColumns == true && r.Name.Equals("Columns"))
                                {
                                    bColumns = false;
                                }
                                else if (bColumnInfo == true && r.Name.Equals("ColumnInfo"))
                                {
                                    bColumnInfo = false;
                                }
                                else if (bDataType == true && r.Name.Equals("DataType"))
                                {
                                    bDataType = false;
                                }
                                else if (bReadColumn == true && r.Name.Equals("Column"))
                                {
                                    bReadColumn = false;
                                }
                                else if (bReadCell == true && r.Name.Equals("Cell"))
                                {
                                    bReadCell = false;
                                }
                                else if (bSerializeCustomFunction == true && r.Name.Equals("CustomFunctions"))
                                {
                                    bSerializeCustomFunction = false;
                                }
                                else if (bReadNamedExpression == true && r.Name.Equals("NamedExpression"))
                                {
                                    bReadNamedExpression = false;
                                }
                                else if (bNamedExpressions == true && r.Name.Equals("NamedExpressions"))
                                {
                                    bNamedExpressions = false;
                                    // When the NamedExpressions element closes, the name, value,
                                    // comment and scope lists are copied into parallel arrays of
                                    // equal length. For example, two names give four two-item
                                    // arrays, each indexed 0 and 1.
                                    if (namedExpNameList != null)
                                    {
                                        if (namedExpNameList.Count > 0)
                                        {
                                            scopeNames = new string[namedExpNameList.Count];
                                            this.CustomNames = new string[namedExpNameList.Count];
                                            this.customNameValues = new string[namedExpNameList.Count];
                                            this.customNameComments = new string[namedExpNameList.Count];
                                            int count = namedExpNameList.Count;
                                            for (int i = 0; i < count; i++)
                                            {
                                                this.CustomNames[i] = namedExpNameList[i];
                                                this.customNameValues[i] = namedExpValue[i];
                                                this.customNameComments[i] = comments[i];
                                                scopeNames[i] = scopes[i];
                                            }
                                        }
                                    }
                                }
                                else if (bReadNamedExpression == true && r.Name.Equals("ModelNamedExpression"))
                                {
                                    bReadModelNamedExpression = false;
                                }
                                else if (bModelNamedExpressions == true && r.Name.Equals("ModelNamedExpressions"))
                                {
                                    bModelNamedExpressions = false;
                                    if (modelNameValueList != null)
                                    {
                                        if (modelNameValueList.Count > 0)
                                        {
                                            // A Hashtable returns its Keys and Values in the same
                                            // order, so ModelNameList[i] and ModelScopeValues[i]
                                            // stay paired. Each comment is looked up by name, and
                                            // the empty string is used when a name has none.
                                            ModelNameList = new string[modelNameValueList.Count];
                                            ModelScopeValues = new string[modelNameValueList.Count];
                                            ModelCommentList = new string[modelNameValueList.Count];
                                            modelNameValueList.Keys.CopyTo(ModelNameList, 0);
                                            modelNameValueList.Values.CopyTo(ModelScopeValues, 0);
                                            for (int i = 0; i < ModelNameList.Length; i++)
                                            {
                                                ModelCommentList[i] = (modelNameCommentList[ModelNameList[i]] as string) ?? string.Empty;
                                            }
                                        }
                                    }
                                }
                                else if (bReadUnboundNewRowIndex == true && r.Name.Equals("UnBoundNewRowIndex"))
                                {
                                    bReadUnboundNewRowIndex = false;
                                }
                                else if (bReadUnionedChangeCellRange && r.Name.Equals("UnionedChangeCellRange"))
                                {
                                    bReadUnionedChangeCellRange = false;
                                }
                            }
                            break;
                    }
                }
                // Applies the saved or stream-supplied style, then clears it so the finally block
                // does not apply it a second time.
                this.ReferenceStyleSC = oldReferenceStyle.Value;
                oldReferenceStyle = null;

                // When the model is bound and the data manager holds no row indexes, the list it
                // returns is filled in place with 0 to RowCount - 1. For example, three rows give
                // 0, 1 and 2.
                if (DataSource2 != null)
                {
                    _worksheet.IsUsingDataSource = true;
                    List<int> indexList;
                    indexList = dm.getRowIndexs();
                    if (indexList.Count == 0)
                    {
                        for (int i = 0; i < RowCount; i++)
                        {
                            indexList.Add(i);
                        }
                    }
                }

                // Each collected column name is applied up to the last populated index. Slots that
                // never received a ColumnInfo are skipped.
                for (int i = 0; i < dataColumns.PopulatedEnd; i++)
                {
                    if (dataColumns[i] is ColumnInfo)
                    {
                        var c = (ColumnInfo)dataColumns[i];
                        this.SetModelDataColumn(i, c.Name);
                    }
                }

                // The flag is cleared after resuming, so the finally block does not resume parsing
                // a second time.
                this.ResumeFormulaParsing();
                formulaParsingSuspended = false;
            }
            finally
            {
                // Cleanup runs on success, on early return and on exceptions. It undoes only the
                // changes recorded as made, then restores ignoreLocalSupport in every case.
                if (oldReferenceStyle.HasValue)
                {
                    this.ReferenceStyleSC = oldReferenceStyle.Value;
                }
                if (formulaParsingSuspended)
                {
                    this.ResumeFormulaParsing();
                }
                if (fe != null)
                {
                    fe.SetIsRequiredFullSyntax(preserveNAInFormula);
                    GrapeCity.CalcEngine.FormulaEngine.RestoreDefaultCulture();
                }
                Parser.LocalSupport.ignoreLocalSupport = disableLocalSupport;
            }

            return true;
        }

        /// <summary>
        /// Returns false as soon as any cell value, tag or error text cannot be written. An item
        /// fails when it implements ICanSerializeXml and reports false, or when
        /// Serializer.CanSerializeObject rejects it.
        /// </summary>
        internal override bool CanSerializeXmlInternal
        {
            get
            {
                int col, row;
                object item;
                // The enumerator is advanced before the first read. The loop stops when it reports
                // -1 for the row or the column, which marks the end of the populated values.
                var e = _worksheet.CreateDataEnumerator(GrapeCity.Spreadsheet.Win.IncludeContents.None);
                for (; ; )
                {
                    e.MoveNext();
                    if (e.ColumnIndex == -1 || e.RowIndex == -1) break;
                    item = e.Current;
                    if (item is ICanSerializeXml && !((ICanSerializeXml)item).CanSerializeXml) return false;
                    if (!Serializer.CanSerializeObject(item)) return false;
                }

                int cols = ColumnCount;
                // GetNextRow(-1) returns the first populated row. The inner loop stops once the
                // next column falls outside 0 to ColumnCount - 1, including -1 when the row has no
                // more entries.
                for (row = cellTags.GetNextRow(-1); row != -1; row = cellTags.GetNextRow(row))
                {
                    for (col = cellTags.GetNextColumnAtOrAfter(row, -1); 0 <= col && col < cols; col = cellTags.GetNextColumnAtOrAfter(row, col))
                    {
                        item = cellTags[row, col];
                        if (item is ICanSerializeXml && !((ICanSerializeXml)item).CanSerializeXml) return false;
                        if (!Serializer.CanSerializeObject(item)) return false;
                    }
                }
                // Walks the error texts the same way as the tags above.
                for (row = cellErrorTexts.GetNextRow(-1); row != -1; row = cellErrorTexts.GetNextRow(row))
                {
                    for (col = cellErrorTexts.GetNextColumnAtOrAfter(row, -1); 0 <= col && col < cols; col = cellErrorTexts.GetNextColumnAtOrAfter(row, col))
                    {
                        item = cellErrorTexts[row, col];
                        if (item is ICanSerializeXml && !((ICanSerializeXml)item).CanSerializeXml) return false;
                        if (!Serializer.CanSerializeObject(item)) return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Returns true when there is no worksheet or workbook set to read from. Otherwise the data
        /// manager's setting is reported.
        /// </summary>
        internal override bool AutoGenerateColumnsInternal
        {
            get
            {
                if (_worksheet == null || _worksheet.OwnerWorkbookSet == null) return true;

                var dm = (DataBindingManager)_worksheet.DataManager;
                return dm.AutoGenerateColumns;
            }
            set
            {
                // Setting the current value again does nothing. A change fires ModelUpdated for
                // the whole model, but only when a data source is bound.
                var dm = (DataBindingManager)_worksheet.DataManager;
                if (dm.AutoGenerateColumns == value) return;
                dm.AutoGenerateColumns = value;
                if (this.DataSource != null)
                    FireChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);
            }
        }

        /// <summary>
        /// Asks the data manager which data-source column feeds the given model column.
        /// </summary>
        internal override int GetDataColumnFromModelColumnInternal(int column)
        {
            var dm = (DataBindingManager)_worksheet.DataManager;
            return dm.GetDataSourceColumn(column);
        }

        /// <summary>
        /// The reverse lookup, from a data-source column to the model column it appears in.
        /// </summary>
        internal override int GetModelColumnFromDataColumnInternal(int datacolumn)
        {
            var dm = (DataBindingManager)_worksheet.DataManager;
            return dm.GetModelColumnFromDataColumn(datacolumn);
        }

        /// <summary>
        /// The data manager decides whether the model column is bound.
        /// </summary>
        internal override bool IsColumnBoundInternal(int column)
        {
            var dm = (DataBindingManager)_worksheet.DataManager;
            return dm.IsColumnBound(column);
        }

        internal override void SetModelDataColumnInternal(int column, string columnName)
        {
            // Rejects indexes outside 0 to ColumnCount - 1 before the data manager is asked to
            // bind by name. The message ends with the bad index.
            if (column < 0 || column >= this.ColumnCount)
                throw new IndexOutOfRangeException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex2") + column.ToString());

            {
                var dm = (DataBindingManager)_worksheet.DataManager;
                dm.SetModelDataColumn(column, columnName);
            }
        }

        /// <summary>
        /// The previous mapping is read first so an event fires only on a real change. For example,
        /// if column 2 maps to data column 5, setting it to 5 is silent, while setting it to 6
        /// fires ModelUpdated for column 2 with a count of 1, unless all model changes are being
        /// ignored.
        /// </summary>
        internal override void SetModelDataColumnInternal(int column, int value)
        {
            int dataColumn = GetDataColumnFromModelColumn(column);
            SetModelDataColumnImp(column, value);
            if (dataColumn != value && !ignoreAllModelChanges) FireChanged(-1, column, -1, 1, SheetDataModelEventType.ModelUpdated);
        }

        /// <summary>
        /// Changes the mapping without raising any event. Callers decide whether to notify.
        /// </summary>
        private void SetModelDataColumnImp(int column, int value)
        {
            var dm = (DataBindingManager)_worksheet.DataManager;
            dm.SetModelDataColumn(column, value);
        }

        /// <summary>
        /// This override does nothing, so calling it has no effect on this model.
        /// </summary>
        internal override void ClearDirties()
        {
        }
    }
}
