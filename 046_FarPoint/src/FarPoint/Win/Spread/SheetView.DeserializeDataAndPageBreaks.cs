/*
 * Restores a sheet's data-side state from XML: header, footer, corner and data-area models, sort
 * settings, group footers, range groups, table views and data validations. Deserialize walks the
 * reader in one loop, using flags to track which nested container it is inside and a read flag so
 * it does not advance past a node that a nested deserializer has already moved onto. Some results
 * are held back until the loop ends: the column footer model, a fallback corner model, resized
 * index arrays and the validator ranges, which are applied only after EndInit. The page-break
 * helpers write row or column breaks as a container of brk elements with id and man attributes and
 * read such elements back into the worksheet's layout manager.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
using System.ComponentModel.Design.Serialization;

namespace FarPoint.Win.Spread
{
    public partial class SheetView : System.ComponentModel.Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, System.Runtime.Serialization.ISerializable, System.Runtime.Serialization.IDeserializationCallback, System.ComponentModel.ISupportInitialize, IFilterSupport, ISerializeDrawing, System.ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, global::IImportState, ICustomTypeDescriptor
    {
        #region SerializeSupport
        /// <summary>
        /// Returns true on success and false when a table view cannot be read. An empty element
        /// leaves the sheet untouched. Between BeginInit and EndInit the deserializing flag is set
        /// and Protect is forced off, and both are restored once the loop has finished.
        /// </summary>
        bool ISerializeData.Deserialize(System.Xml.XmlNodeReader reader)
        {
            // Holds a deserialized column footer model until the loop ends, when
            // ApplyColumnFooterDataModel applies it.
            FarPoint.Win.Spread.Model.ISheetDataModel cornerDataModel = null;
            // read starts as true so the first pass advances onto the first child.
            // rowHeaderTypeCheck records whether a SheetCornerDataModel element was found; without
            // one, a default corner model is built after the loop.
            bool read = true, rowHeaderTypeCheck = false;

            if (reader.IsEmptyElement)
                return true;

            object obj;
            string sBuiltInValidationString = null;
            
            // Nested readers of this type carry context data, so the worksheet is stored under the
            // key "worksheet" where the deserializers called below can reach it.
            if (reader is RalraNoXmlNodeReader)
            {
                RalraNoXmlNodeReader freader = reader as RalraNoXmlNodeReader;
                freader.SetContextData("worksheet", this.worksheet);
            }

            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.deserializing = true;

            // The original Protect value is restored after EndInit, so protection does not block
            // the writes made while loading.
            bool oldProtect = Protect;
            Protect = false;

            // tableViewIndex counts TableView elements inside TableViewCollection so that each one
            // can be matched to an existing entry in TableRanges.
            bool readingTableView = false;
            int tableViewIndex = -1;

            //
            //  Section for Data Validation Manager

            Dictionary<FarPoint.Win.Spread.Model.CellRange[], BaseDataValidator[]> validationHash = new Dictionary<FarPoint.Win.Spread.Model.CellRange[], BaseDataValidator[]>();
            // These flags track the legacy validation layout Validations > Validation >
            // CellRanges/Validators. Each finished Validation adds its ranges and validators to
            // validationHash. Arrays compare by reference, so every Validation adds its own entry
            // even when two list the same ranges.
            bool readingValidations = false;
            List<FarPoint.Win.Spread.Model.CellRange> currentCellRanges = null;
            List<BaseDataValidator> currentValidators = null;
            bool readingValidation = false;
            bool readingCellRanges = false;
            bool readingValidators = false;
            {
                while (true)
                {
                    // When read is false the previous branch has already left the reader on a node
                    // that still needs handling, so this pass inspects it without calling Read,
                    // then sets read back to true.
                    if (read)
                    {
                        if (!reader.Read())
                            break;
                    } 
                    else
                    {
                        read = true;
                    }

                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            // After the row header model is assigned, the change in column count
                            // is passed on. For example, going from 1 to 3 columns calls
                            // OnAddRowHeaderColumns(1, 2), and going from 3 to 1 calls
                            // OnRemoveRowHeaderColumns(1, 2).
                            if (reader.Name.Equals("RowHeader"))
                            {
                                obj = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.Model.ISheetDataModel),
                                                typeof(ISerializeSupport), Assembly.GetExecutingAssembly(), null, new global::WorksheetModelInjector(this.worksheet, global::Side.Side2));
                                if (obj != null)
                                {
                                    int oldRowCount = RowHeaderColumnCount;
                                    RowHeaderDataModel = (FarPoint.Win.Spread.Model.ISheetDataModel)obj;

                                    int redim = RowHeaderColumnCount - oldRowCount;
                                    if (redim != 0)
                                    {
                                        if (redim > 0)
                                            OnAddRowHeaderColumns(oldRowCount, redim);
                                        else
                                            OnRemoveRowHeaderColumns(RowHeaderColumnCount, oldRowCount - RowHeaderColumnCount);
                                    }
                                }
                                // The nested deserializer has moved the reader, so the next pass
                                // must not skip the node it now sits on.
                                read = false;
                            }
                            else if (reader.Name.Equals("ColumnHeader"))
                            {
                                obj = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.Model.ISheetDataModel),
                                                typeof(ISerializeSupport), Assembly.GetExecutingAssembly(), null, new global::WorksheetModelInjector(this.worksheet, global::Side.Side0));
                                if (obj != null)
                                {
                                    // Same pattern as the row header, but for column header rows:
                                    // a count going from 2 to 1 calls OnRemoveColumnHeaderRows(1,
                                    // 1).
                                    int oldRowCount = ColumnHeaderRowCount;
                                    ColumnHeaderDataModel = (FarPoint.Win.Spread.Model.ISheetDataModel)obj;

                                    int redim = ColumnHeaderRowCount - oldRowCount;
                                    if (redim != 0)
                                    {
                                        if (redim > 0)
                                            OnAddColumnHeaderRows(oldRowCount, redim);
                                        else
                                            OnRemoveColumnHeaderRows(ColumnHeaderRowCount, oldRowCount - ColumnHeaderRowCount);
                                    }
                                }
                                read = false;
                            }
                            else if (reader.Name.Equals("SortInfo"))
                            {
                                obj = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(global::EnhancedSortSettings));
                                // The as-cast assigns null when the result is not an
                                // EnhancedSortSettings.
                                this.EnhancedSortInfo = obj as global::EnhancedSortSettings;
                                read = false;
                            }
                            else if (reader.Name.Equals("ColumnFooter"))
                            {
                                obj = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.Model.ISheetDataModel),
                                                typeof(ISerializeSupport), Assembly.GetExecutingAssembly(), null, new global::ColumnFooterDataModelInjector(this.worksheet, ColumnFooter, false));
                                // The footer model is not applied here. It is kept until every
                                // element has been read.
                                if (obj != null)
                                    cornerDataModel = (FarPoint.Win.Spread.Model.ISheetDataModel)obj;
                                read = false;
                            }
                            else if (reader.Name.Equals("DataArea"))
                            {
                                // Clears existing cell data before the new data area is loaded.
                                this.worksheet.ClearData(-1, -1, -1, -1, true, true);
                                // The current model name is saved so it can be put back if the
                                // loaded model comes without a name.
                                string curDataModelName = "";
                                if (this.DataModel is FarPoint.Win.Spread.Model.INameSupport)
                                {
                                    curDataModelName = ((FarPoint.Win.Spread.Model.INameSupport)this.DataModel).Name;
                                }

                                // For a worksheet-backed model, a new workbook set is built with
                                // the current culture and the Excel-compatibility setting of the
                                // existing evaluation context. A worksheet sized to the current
                                // row and column counts is then attached to the model before its
                                // contents are loaded.
                                if (this.dataModel is FarPoint.Win.Spread.Model.WorksheetDataModel)
                                {
                                    global::CustomWorkbookSet workbookSet = new global::CustomWorkbookSet(CultureInfo.CurrentCulture, ((GrapeCity.Spreadsheet.Win.SpreadWinEvaluationContext)worksheet.OwnerWorkbookSet.EvaluationContext).IsExcelCompatible); 
                                    global::SpreadWorkbookImpl workbook = (global::SpreadWorkbookImpl)(object)workbookSet.Workbooks.Add();
                                    bool oldSuppressSheetEvents = workbook.suppressSheetEvents;
                                    // Sheet events are suppressed only while the worksheet is
                                    // being added, and the previous setting is restored right
                                    // after.
                                    workbook.suppressSheetEvents = true;
                                    global::SpreadWorksheet2 sheet = (global::SpreadWorksheet2)(object)((GrapeCity.Spreadsheet.IWorkbook)workbook).Worksheets.Add();
                                    workbook.suppressSheetEvents = oldSuppressSheetEvents;
                                    sheet.RowCount = this.worksheet.RowCount;
                                    sheet.ColumnCount = this.worksheet.ColumnCount;
                                    ((FarPoint.Win.Spread.Model.WorksheetDataModel)(object)dataModel)._worksheet = sheet;
                                }

                                obj = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.Model.ISheetDataModel),
                                    typeof(ISerializeSupport), Assembly.GetExecutingAssembly(), null, new global::WorksheetModelInjector(this.worksheet));
                                if (obj != null)
                                {
                                    bool oldGroupFooterVisible = this.GroupFooterVisible;
                                    // A group model wraps the real model, so TargetModel is
                                    // unwrapped to reach the DefaultSheetDataModel whose formula
                                    // loading has to be suspended.
                                    FarPoint.Win.Spread.Model.DefaultSheetDataModel sm = obj as FarPoint.Win.Spread.Model.DefaultSheetDataModel;
                                    if (obj is FarPoint.Win.Spread.Model.IGroupSupport)
                                        sm = ((FarPoint.Win.Spread.Model.IGroupSupport)obj).TargetModel as FarPoint.Win.Spread.Model.DefaultSheetDataModel;

                                    if (sm != null)
                                    {
                                        sm.SuspendFormularLoading();
                                    }
                                    // Formula loading stays suspended and assigningDataModel stays
                                    // set for the whole DataModel assignment, and both are undone
                                    // in reverse order afterwards.
                                    this.assigningDataModel = true;
                                    DataModel = (FarPoint.Win.Spread.Model.ISheetDataModel)obj;
                                    this.assigningDataModel = false;

                                    if (sm != null)
                                    {
                                        sm.ResumeFormulaLoading();
                                    }
                                    // Writes back the GroupFooterVisible value that was in effect
                                    // before the model was swapped.
                                    this.GroupFooterVisible = oldGroupFooterVisible;
                                }

                                if (this.DataModel is FarPoint.Win.Spread.Model.INameSupport 
                                    && ((FarPoint.Win.Spread.Model.INameSupport)this.DataModel).Name == ""
                                    && curDataModelName != "")
                                {
                                    ((FarPoint.Win.Spread.Model.INameSupport)this.DataModel).Name = curDataModelName;
                                }


                                // The group footer collection is sized to the ungrouped data. When
                                // the model is a group model, the counts come from its target
                                // rather than from the grouped view.
                                int origRows = this.dataModel.RowCount;                             
                                int origCols = this.dataModel.ColumnCount;                          
                                if (this.dataModel is FarPoint.Win.Spread.Model.IGroupSupport)
                                {
                                    FarPoint.Win.Spread.Model.GroupDataModel oldGroup = this.dataModel as FarPoint.Win.Spread.Model.GroupDataModel;
                                    FarPoint.Win.Spread.Model.ISheetDataModel target = oldGroup.TargetModel;
                                    origRows = target.RowCount;
                                    origCols = target.ColumnCount;
                                }

                                this.DefaultGroupFooter = new DefaultGroupFooterCollection(origRows, origCols);

                                // A new table manager is created, so table views read after this
                                // element register with it.
                                TableViewManager = new global::TableManager(this); 

                                read = false;
                            }
                            else if (reader.Name.Equals("DefaultGroupFooter"))
                            {
                                obj = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(DefaultGroupFooterCollection));
                                if (obj != null)
                                {
                                    this.DefaultGroupFooter = obj as DefaultGroupFooterCollection;
                                }

                                read = false;
                            }
                            else if (reader.Name.Equals("RangeGroupModel"))
                            {
                                obj = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(DefaultRangeGroupModel));
                                if (obj != null)
                                    RangeGroupModel = (IRangeGroupModel)obj;

                                read = false;
                            }
                            else if (reader.Name.Equals("SheetCornerDataModel"))
                            {
                                obj = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.Model.ISheetDataModel));
                                if (obj != null)
                                {
                                    // Marks the corner model as supplied, which skips the default
                                    // corner model built after the loop.
                                    SheetCornerDataModel = (FarPoint.Win.Spread.Model.ISheetDataModel)obj;
                                    rowHeaderTypeCheck = true;
                                }

                                read = false;
                            }
                            else if (reader.Name.Equals("TableViewCollection"))
                            {
                                // Opening the collection resets the index into TableRanges to 0.
                                readingTableView = true;
                                tableViewIndex = 0;
                            }
                            else if (readingTableView && reader.Name.Equals("TableView"))
                            {
                                // When TableRanges already has entries, the next one is
                                // deserialized in place from the extracted node, and a failure
                                // ends the whole deserialization with false. Otherwise a new
                                // ITableRange is created from the XML.
                                if (this.TableRanges.Count != 0)
                                {
                                    obj = this.TableRanges[tableViewIndex++];
                                    ISerializeData serializedObj = obj as ISerializeData;
                                    if (serializedObj != null)
                                    {
                                        bool flag = serializedObj.Deserialize(Serializer.ExtractNode(reader));
                                        if (!flag)
                                            return false;
                                    }
                                    else return false;
                                }
                                else
                                    obj = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.Model.ITableRange), typeof(ISerializeData)) as FarPoint.Win.Spread.Model.ITableRange;
                             
                                if (obj != null)
                                {
                                    // Formula parsing is suspended, when the model supports it,
                                    // only while the range is added to the table manager.
                                    var swm = this.dataModel as FarPoint.Win.Spread.Model.ISuspendFormulaParsing;
                                    if (swm != null)
                                    {
                                        swm.SuspendFormulaParsing();
                                    }

                                    if (obj is TableView)
                                        ((TableView)obj).ClearPositiveColumnIds();

                                    ((FarPoint.Win.Spread.Model.ITableRangeManager)this.TableViewManager).AddRangeObject((FarPoint.Win.Spread.Model.ITableRange)obj);

                                    if (swm != null)
                                    {
                                        swm.ResumeFormulaParsing();
                                    }
                                }
                                else
                                    return false;

                                // Both branches above move the reader, so the current node is
                                // handled on the next pass without advancing.
                                read = false;;
                            }
                            else if (reader.Name.Equals("Validations"))
                            {
                                readingValidations = true;
                            }
                            else if (readingValidations && reader.Name.Equals("Validation"))
                            {
                                // A Validation whose first attribute is builtIn is read straight
                                // into the worksheet's DataValidations. Any other Validation
                                // starts the legacy path, which collects CellRanges and Validators
                                // until its end tag.
                                if (reader.MoveToFirstAttribute() && reader.Name.Equals("builtIn"))
                                {
                                    readingValidation = false;
                                    GrapeCity.Spreadsheet.Win.DataValidationExtensions.ReadElement(reader, this.worksheet.DataValidations);
                                    isValidating = true;
                                }
                                else
                                {
                                    readingValidation = true;
                                }
                            }
                            else if (readingValidation && reader.Name.Equals("CellRanges"))
                            {
                                readingCellRanges = true;
                                currentCellRanges = new List<FarPoint.Win.Spread.Model.CellRange>();
                            }
                            else if (readingCellRanges && reader.Name.Equals("CellRange"))
                            {
                                // Attributes r, c, rc and cc fill in row, column, row count and
                                // column count using invariant parsing. Unknown attributes are
                                // ignored, and an attribute that is absent keeps the CellRange
                                // default.
                                FarPoint.Win.Spread.Model.CellRange cr = new FarPoint.Win.Spread.Model.CellRange();
                                if (reader.MoveToFirstAttribute())
                                {
                                    do
                                    {
                                        switch (reader.Name)
                                        {
                                            case "r":
                                                cr.Row = int.Parse(reader.Value, NumberFormatInfo.InvariantInfo);
                                                break;
                                            case "c":
                                                cr.Column = int.Parse(reader.Value, NumberFormatInfo.InvariantInfo);
                                                break;
                                            case "rc":
                                                cr.RowCount = int.Parse(reader.Value, NumberFormatInfo.InvariantInfo);
                                                break;
                                            case "cc":
                                                cr.ColumnCount = int.Parse(reader.Value, NumberFormatInfo.InvariantInfo);
                                                break;
                                        }
                                    }
                                    while (reader.MoveToNextAttribute());
                                }

                                currentCellRanges.Add(cr);
                                // Returns the reader from the last attribute to the element, so
                                // the next Read continues from the element.
                                reader.MoveToElement();
                            }
                            else if (readingValidation && reader.Name.Equals("Validators"))
                            {
                                readingValidators = true;
                                currentValidators = new List<BaseDataValidator>();
                            }
                            else if (readingValidators && reader.Name.Equals("Validator"))
                            {
                                // Each Validator is created through the serializer and added to
                                // the current Validation's list. A null result is skipped.
                                obj = Serializer.CreateObjectInstanceAndDeserialize(
                                    reader,
                                    typeof(BaseDataValidator));
                                if (obj != null)
                                {
                                    currentValidators.Add((BaseDataValidator)obj);
                                }

                                read = false;
                            }
                            else if (readingValidations)
                            {
                                // Only a non-empty BuiltInDataValidations element inside
                                // Validations is handled. Its inner XML is captured as a string,
                                // which advances the reader past it, so read is set to false.
                                if (reader.Name.Equals("BuiltInDataValidations") && !reader.IsEmptyElement)
                                {
                                    sBuiltInValidationString = reader.ReadInnerXml();
                                    read = false;
                                    if (sBuiltInValidationString != null)
                                    {
                                        // The captured inner XML may hold several sibling
                                        // elements, so it is parsed as a fragment with comments
                                        // and whitespace skipped.
                                        System.Xml.XmlReaderSettings readerSettings = new System.Xml.XmlReaderSettings();
                                        readerSettings.IgnoreComments = true;
                                        readerSettings.IgnoreWhitespace = true;
                                        readerSettings.CloseInput = true;
                                        readerSettings.ConformanceLevel = System.Xml.ConformanceLevel.Fragment;

                                        DataValidationManager manager = (DataValidationManager)this.Validations;
                                        using (XmlReader subreader = XmlReader.Create(new System.IO.StringReader(sBuiltInValidationString), readerSettings))
                                        {
                                            // The first Read places the sub-reader on the first
                                            // node before ReadDataValidations parses into the
                                            // worksheet.
                                            if (subreader.Read())
                                            {
                                                GrapeCity.Spreadsheet.Win.DataValidationExtensions.ReadDataValidations(subreader, this.worksheet);
                                            }
                                        }
                                        // The data validation note is created only once, the first
                                        // time it is needed.
                                        if (this.dataValidationNote == null)
                                        {
                                            this.dataValidationNote = new FarPoint.Win.Spread.DrawingSpace.DataValidationNote(this);
                                        }
                                        isValidating = true;
                                    }
                                }
                            }
                            break;
                        case XmlNodeType.EndElement:
                            // End tags clear the flag of the container they close. Validation's
                            // end tag also commits the ranges and validators collected so far.
                            if (readingTableView && reader.Name.Equals("TableViewCollection"))
                            {
                                readingTableView = false;
                            }
                            else if (readingValidations && reader.Name.Equals("Validations"))
                            {
                                readingValidations = false;
                            }
                            else if (readingValidation && reader.Name.Equals("Validation"))
                            {
                                readingValidation = false;
                                // An entry is stored only when at least one CellRange was read.
                                // Its validators may be null, and null or empty validator sets are
                                // skipped when the validators are applied after the loop.
                                if (currentCellRanges != null)
                                {
                                    if (currentCellRanges.Count > 0)
                                    {
                                        var ranges = currentCellRanges.ToArray();
                                        BaseDataValidator[] validators = null;
                                        if (currentValidators != null && currentValidators.Count > 0)
                                        {
                                            validators = currentValidators.ToArray();
                                        }

                                        validationHash[ranges] = validators;

                                        // The lists are reset so the next Validation starts empty.
                                        currentCellRanges = null;
                                        currentValidators = null;
                                    }
                                }
                            }
                            else if (readingCellRanges && reader.Name.Equals("CellRanges"))
                            {
                                readingCellRanges = false;
                            }
                            else if (readingValidators)
                            {
                                // Within Validators, only the closing Validators tag ends the
                                // validator list. Other end tags are ignored.
                                if (reader.Name.Equals("Validators"))
                                {
                                    readingValidators = false;
                                }
                            }
                            break;
                    }
                }
            }

            // The deferred footer model is applied here, after the data area and headers have been
            // loaded.
            if (cornerDataModel != null)
                ApplyColumnFooterDataModel(cornerDataModel);

            // With no SheetCornerDataModel in the XML, a default corner model is sized to column
            // header rows by row header columns.
            if (rowHeaderTypeCheck == false)
                SheetCornerDataModel = new FarPoint.Win.Spread.Model.DefaultSheetDataModel(ColumnHeaderRowCount, RowHeaderColumnCount);                                

            // The row and column index arrays are rebuilt only when their length differs from the
            // loaded model. Row and view indexes are rebuilt together, for example when 100 rows
            // are loaded over 50.
            if (RowIndexes.Length != DataModel.RowCount)
            {
                RowIndexes = new global::SparseArray2(DataModel.RowCount);
                this.RowViewIndexes = new global::SparseArray2(DataModel.RowCount);
            }
            if (this.ColumnIndexes.Length != DataModel.ColumnCount)
            {
                this.ColumnIndexes = new global::SparseArray2(DataModel.ColumnCount);
                ColumnViewIndexes = new global::SparseArray2(DataModel.ColumnCount);
            }
            if (this.RowState.Length != DataModel.RowCount)
            {
                this.RowState = new global::SparseArray2(DataModel.RowCount);
            }

            // TableRanges served only as targets for in-place table view loading, so it is emptied
            // before EndInit.
            TableRanges.Clear();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.deserializing = false;
            Protect = oldProtect;

            // This is a chained assignment: both AllowAutoSort2 and ShowIndicator2 are set to the
            // final column count.
            AllowAutoSort2.Length = ShowIndicator2.Length = ColumnCount;

            if ((this.ChartList != null) && (this.ChartList.Count > 0))
            {
                // A chart is added to the drawing container only if no shape with its name is
                // already there, so charts already present are not added twice.
                foreach (FarPoint.Win.Spread.Chart.SpreadChart chart in this.ChartList)
                {
                    if (DrawingContainer.GetShape(chart.Name) == null)
                        DrawingContainer.AddShape(chart);
                }
            }

            // Now we can do our data validator reconstruction because we are done initializing the tables themselves.
            foreach (var cellRangeArray in validationHash.Keys)
            {
                // Validators are attached only after EndInit, once the sheet and its tables have
                // been set up. Each stored range array gets its validators through the validation
                // manager.
                var arrayOfValidators = validationHash[cellRangeArray];
                if (arrayOfValidators != null && arrayOfValidators.Length > 0)
                {
                    var validatorSetImpl = (DataValidationManager)this.Validations;
                    validatorSetImpl.AddValidators(cellRangeArray, true, arrayOfValidators);
                }
            }

            return true;
        }

        /// <summary>
        /// Sets the break at index id on the row breaks when rows is true, or on the column breaks
        /// otherwise. A manual break is stored as PageBreak.Normal and any other break as
        /// PageBreak.None.
        /// </summary>
        private void SetPageBreak(int id, bool man, bool rows)
        {
            if (rows) this.worksheet.LayoutManager.RowBreaks.SetBreak(id, man ? GrapeCity.Spreadsheet.PageBreak.Normal : GrapeCity.Spreadsheet.PageBreak.None);
            else this.worksheet.LayoutManager.ColumnBreaks.SetBreak(id, man ? GrapeCity.Spreadsheet.PageBreak.Normal : GrapeCity.Spreadsheet.PageBreak.None);
        }

        /// <summary>
        /// Expects the reader on the break container element. It then reads children until the
        /// first end tag; each brk written by WritePageBreaks has no content, so that end tag
        /// closes the container. An empty container is skipped.
        /// </summary>
        private void ReadPageBreaks(XmlNodeReader reader, bool rows)
        {
            if (!reader.IsEmptyElement)
            {
                while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
                {
                    // Child nodes without attributes are passed over. For the others, id and man
                    // are read in whatever order they appear and other attributes are ignored.
                    if (reader.MoveToFirstAttribute())
                    {
                        // If id is missing, SetPageBreak is called with -1.
                        int idVal = -1;
                        GrapeCity.Spreadsheet.PageBreak manVal = GrapeCity.Spreadsheet.PageBreak.None;
                        do
                        {
                            switch (reader.LocalName)
                            {
                                case "id":
                                    idVal = System.Xml.XmlConvert.ToInt32(reader.Value);
                                    break;
                                case "man":
                                    manVal = (GrapeCity.Spreadsheet.PageBreak)Serializer.DeserializeEnumValue(reader.Value, typeof(GrapeCity.Spreadsheet.PageBreak));
                                    break;
                            }
                        } while (reader.MoveToNextAttribute());
                        // Only the value Normal counts as a manual break.
                        SetPageBreak(idVal, manVal == GrapeCity.Spreadsheet.PageBreak.Normal, rows);
                    }
                }
            }
        }

        /// <summary>
        /// Writes nothing when there are no breaks. For example, a Normal break at row 10 and
        /// another kind at row 25 produce a containerValue element with count="2" holding brk
        /// id="10" man="1" and brk id="25" man="0".
        /// </summary>
        private void WritePageBreaks(XmlTextWriter writer, string containerValue, GrapeCity.Spreadsheet.PageBreaks breaks)
        {
            if (breaks.Count > 0)
            {
                writer.WriteStartElement(containerValue);
                writer.WriteAttributeString("count", breaks.Count.ToString(CultureInfo.InvariantCulture));
                for (int i = 0; i < breaks.Count; i++)
                {
                    writer.WriteStartElement("brk");
                    // Ids are written with the invariant culture so they read back the same
                    // whatever the current culture.
                    writer.WriteAttributeString("id", breaks[i].Id.ToString(CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("man", breaks[i].Attributes == GrapeCity.Spreadsheet.PageBreak.Normal ? "1" : "0");
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }
        #endregion
    }
}
