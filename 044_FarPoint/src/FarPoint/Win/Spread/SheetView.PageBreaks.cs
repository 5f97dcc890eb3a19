/*
 * Restores a SheetView from an XML element and also reads and writes its row and column page
 * breaks. Deserialize walks the reader in one loop and dispatches on element names: headers,
 * footer, sort info, data area, group footer, range groups, sheet corner, table views and data
 * validations. Whenever another deserializer has consumed an element, a flag skips the next Read.
 * Layout is suspended with BeginInit and protection is switched off while loading. Footer, layout
 * arrays, charts and validators are settled only after EndInit. ReadPageBreaks turns each "brk"
 * child into a SetPageBreak call on the worksheet's SpreadLayout, and WritePageBreaks emits the
 * same "id"/"man" shape.
 */
using FarPoint.Win.Spread.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security.Permissions;
using System.Xml;

namespace FarPoint.Win.Spread
{
    public partial class SheetView
    {
        /// <summary>
        /// Returns true on success and false when a table view cannot be restored. The loop has no
        /// exit on its own end tag, so it keeps reading until reader.Read returns false.
        /// </summary>
        bool ISerializeData.Deserialize(XmlNodeReader reader)
        {
            // The footer model is kept aside and applied only after the loop, once headers and the
            // data model are in place.
            FarPoint.Win.Spread.Model.ISheetDataModel tempColumnFooterDataModel = null;
            // When true, the loop calls reader.Read. Branches that hand the reader to another
            // deserializer clear it, so the node the reader has landed on is examined without
            // skipping it.
            bool bRun = true;
            bool hasSheetCornerModel = false;
            // An empty element has no children, so nothing changes and BeginInit is never called.
            if (reader.IsEmptyElement)
            {
                return true;
            }

            // Only this reader subtype carries context data; the worksheet is stored under
            // "worksheet" before any child is read.
            if (reader is RalraNoXmlNodeReader r)
                r.SetContextData("worksheet", worksheet);

            // Deserialize
            // Suspend Layout
            ((ISupportInitialize)this).BeginInit();
            // isFreezing stays true for the whole load and is cleared right after EndInit.
            this.isFreezing = true;

            // Protection is turned off while models are replaced and the saved value is restored
            // after EndInit.
            bool oldProtect = Protect;
            Protect = false;
            bool tableViewCollectionFound = false;
            // Index into tableRanges for the next TableView element; it is reset to 0 each time a
            // TableViewCollection opens.
            int tableViewDeserializeCount = -1;
            // Maps each legacy Validation's cell ranges to its validators. Keys are array
            // instances, so each Validation gets its own entry even when the ranges match. The
            // pairs are applied only after EndInit.
            Dictionary<FarPoint.Win.Spread.Model.CellRange[], BaseDataValidator[]> tmpValidator = new Dictionary<FarPoint.Win.Spread.Model.CellRange[], BaseDataValidator[]>();
            // These flags track which validation element is open; each is set on its start tag and
            // cleared on its end tag.
            bool validationsFound = false;
            List<FarPoint.Win.Spread.Model.CellRange> currentCellRanges = null;
            List<BaseDataValidator> currentValidators = null;
            bool validatorFound = false;
            bool cellRangesFound = false;
            bool valiatorsFound = false;
            // A cleared bRun means the reader already sits on an unread node, so the body runs
            // again without advancing.
            while (bRun ? reader.Read() : true)
            {
                bRun = true;
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.Name.Equals("RowHeader"))
                        {
                            // The row header model is built with multiple selection, while the
                            // column header uses none.
                            object o = Serializer.CreateObjectInstanceAndDeserialize(reader,
                                typeof(ISheetDataModel),
                                typeof(ISerializeSupport), Assembly.GetExecutingAssembly(),
                                null, new DataModelDeserializeInjector(this.worksheet, SelectionMode2.Multiple));

                            if (o != null)
                            {
                                // Header column counts are compared before and after assignment so
                                // listeners hear about the change. With old 1 and new 3, delta is
                                // 2 and OnAddRowHeaderColumns(1, 2) runs. With old 3 and new 1,
                                // OnRemoveRowHeaderColumns(1, 2) runs.
                                int oldRowHeaderColumnCount = RowHeaderColumnCount;
                                RowHeaderDataModel = (ISheetDataModel)o;
                                int deltaChanged = RowHeaderColumnCount - oldRowHeaderColumnCount;
                                if (deltaChanged != 0)
                                {
                                    if (deltaChanged > 0)
                                        OnAddRowHeaderColumns(oldRowHeaderColumnCount, deltaChanged);
                                    else
                                        OnRemoveRowHeaderColumns(RowHeaderColumnCount, oldRowHeaderColumnCount - RowHeaderColumnCount);
                                }
                            }
                            bRun = false;
                        }
                        else if (reader.Name.Equals("ColumnHeader"))
                        {
                            object o = Serializer.CreateObjectInstanceAndDeserialize(reader,
                                typeof(ISheetDataModel),
                                typeof(ISerializeSupport), Assembly.GetExecutingAssembly(),
                                null, new DataModelDeserializeInjector(this.worksheet, SelectionMode2.None));

                            if (o != null)
                            {
                                // The same delta rule applies to column header rows: going from 2
                                // to 1 calls OnRemoveColumnHeaderRows(1, 1).
                                int oldColumnHeaderRowCount = ColumnHeaderRowCount;
                                ColumnHeaderDataModel = (ISheetDataModel)o;
                                int deltaChanged = ColumnHeaderRowCount - oldColumnHeaderRowCount;
                                if (deltaChanged != 0)
                                {
                                    if (deltaChanged > 0)
                                        OnAddColumnHeaderRows(oldColumnHeaderRowCount, deltaChanged);
                                    else
                                        OnRemoveColumnHeaderRows(ColumnHeaderRowCount, oldColumnHeaderRowCount - ColumnHeaderRowCount);
                                }
                            }
                            bRun = false;
                        }
                        else if (reader.Name.Equals("SortInfo"))
                        {
                            // An "as" cast leaves EnhancedSortInfo null if the deserialized object
                            // has another type.
                            EnhancedSortInfo = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(global::EnhancedSortInfo)) as global::EnhancedSortInfo;
                            bRun = false;
                        }
                        else if (reader.Name.Equals("ColumnFooter"))
                        {
                            // The footer is read with the current ColumnFooter injected, but it is
                            // only applied after the loop.
                            object o = Serializer.CreateObjectInstanceAndDeserialize(reader,
                                typeof(ISheetDataModel),
                                typeof(ISerializeSupport), Assembly.GetExecutingAssembly(),
                                null, new SheetDeserializeInjector(this.worksheet, this.ColumnFooter, false));

                            if (o != null)
                            {
                                tempColumnFooterDataModel = (ISheetDataModel)o;
                            }
                            bRun = false;
                        }
                        else if (reader.Name.Equals("DataArea"))
                        {
                            // DataModel
                            this.worksheet.ClearData(-1, -1, -1, -1, true, true);
                            // Check attribute => Name
                            string oldSheetName = "";
                            // The old name is remembered so a loaded model with an empty name
                            // inherits it below.
                            if (this.DataModel is INameSupport)
                                oldSheetName = ((INameSupport)this.DataModel).Name;

                            // create a temporary worksheet needed for deserializing formulas
                            if (this.dataModel is WorksheetDataModel)
                            {
                                // A scratch workbook set is built with the current culture and the
                                // live book set's Excel-compatibility flag. Its new worksheet is
                                // sized like the current one and attached to the
                                // WorksheetDataModel before that model deserializes its formulas.
                                var workbooks = new AppWorkbookSet(CultureInfo.CurrentCulture, ((GrapeCity.Spreadsheet.Win.SpreadWinEvaluationContext)this.worksheet.BookSet.EvaluationContext).IsExcelCompatible);
                                var wb = (RalraNoWorkbook)workbooks.Workbooks.Add((string)null);
                                var oldSuppressSheetViewCreation = wb.SuppressSheetViewCreation;
                                // Sheet view creation is suppressed only around this Add, so the
                                // scratch worksheet gets no SheetView, and the flag is restored
                                // right after.
                                wb.SuppressSheetViewCreation = true;
                                var spreadSheet = (SpreadWorksheetAdapter)((GrapeCity.Spreadsheet.IWorkbook)wb).Worksheets.Add((string)null, -1);
                                wb.SuppressSheetViewCreation = oldSuppressSheetViewCreation;
                                ((GrapeCity.Spreadsheet.WorksheetBase)spreadSheet).RowCount = ((GrapeCity.Spreadsheet.WorksheetBase)this.worksheet).RowCount;
                                ((GrapeCity.Spreadsheet.WorksheetBase)spreadSheet).ColumnCount = ((GrapeCity.Spreadsheet.WorksheetBase)this.worksheet).ColumnCount;
                                ((WorksheetDataModel)this.dataModel)._worksheet = spreadSheet;
                            }

                            object o = Serializer.CreateObjectInstanceAndDeserialize(reader,
                                typeof(ISheetDataModel),
                                typeof(ISerializeSupport), Assembly.GetExecutingAssembly(),
                                null, new DataModelDeserializeInjector(this.worksheet));
                            if (o != null)
                            {
                                // GroupFooterVisible is saved and restored around the DataModel
                                // assignment so the loaded model does not change it.
                                bool oldVisible = this.GroupFooterVisible;
                                // Formula loading is suspended on the underlying
                                // DefaultSheetDataModel, which for a grouped model is its
                                // TargetModel, and resumed after assignment.
                                DefaultSheetDataModel oldModel = o as DefaultSheetDataModel;
                                if (o is IGroupSupport)
                                    oldModel = ((IGroupSupport)o).TargetModel as DefaultSheetDataModel;
                                if (oldModel != null)
                                    oldModel.SuspendFormularLoading();

                                // isSettingDataModel is true only while the DataModel setter runs.
                                this.isSettingDataModel = true;

                                this.DataModel = (ISheetDataModel)o;
                                this.isSettingDataModel = false;
                                if (oldModel != null)
                                    oldModel.ResumeFormulaLoading();

                                this.GroupFooterVisible = oldVisible;
                            }

                            if (this.DataModel is INameSupport)
                            {
                                // Only an empty loaded name is replaced, and only when the
                                // previous model had a non-empty one.
                                if (((INameSupport)this.DataModel).Name == "" && oldSheetName != "")
                                    ((INameSupport)this.DataModel).Name = oldSheetName;
                            }

                            // 1 Set RowCount and ColumnCount.
                            int rowCount = this.dataModel.RowCount;
                            int columnCount = this.dataModel.ColumnCount;
                            // For a grouped model, the default group footer is sized from the
                            // inner target model's counts, not from the grouped view.
                            if (this.dataModel is IGroupSupport)
                            {
                                GroupDataModel gd = this.dataModel as GroupDataModel;
                                ISheetDataModel innerModel = gd.TargetModel as ISheetDataModel;
                                rowCount = innerModel.RowCount;
                                columnCount = innerModel.ColumnCount;
                            }
                            this.DefaultGroupFooter = new DefaultGroupFooterCollection(rowCount, columnCount);

                            // A fresh table manager replaces the old one, so table views read
                            // after this point are added to it.
                            TableViewManager = new SheetTableManager(this);
                            bRun = false;
                        }
                        else if (reader.Name.Equals("DefaultGroupFooter"))
                        {
                            // A DefaultGroupFooter element replaces the collection that DataArea
                            // created, if it comes later.
                            object o = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(DefaultGroupFooterCollection));
                            if (o != null)
                            {
                                this.DefaultGroupFooter = o as DefaultGroupFooterCollection;
                            }
                            bRun = false;
                        }
                        else if (reader.Name.Equals("RangeGroupModel"))
                        {
                            object o = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(DefaultRangeGroupModel));
                            if (o != null)
                            {
                                this.RangeGroupModel = (IRangeGroupModel)o;
                            }
                            bRun = false;
                        }
                        else if (reader.Name.Equals("SheetCornerDataModel"))
                        {
                            // Recording that a corner model was read stops a default one from
                            // replacing it after the loop.
                            object o = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(ISheetDataModel));
                            if (o != null)
                            {
                                this.SheetCornerDataModel = (ISheetDataModel)o;
                                hasSheetCornerModel = true;
                            }
                            bRun = false;
                        }
                        else if (reader.Name.Equals("TableViewCollection"))
                        {
                            // bRun stays true so the next Read steps into the collection's
                            // children.
                            tableViewCollectionFound = true;
                            tableViewDeserializeCount = 0;
                        }
                        else if (tableViewCollectionFound && reader.Name.Equals("TableView"))
                        {
                            object o;
                            // When tableRanges already holds objects, they are reused in order and
                            // each one deserializes itself from the extracted node. A
                            // non-ISerializeData entry or a failed Deserialize returns false at
                            // once, skipping EndInit and everything after the loop.
                            if (tableRanges.Count != 0)
                            {
                                o = tableRanges[tableViewDeserializeCount++];
                                if (o is ISerializeData)
                                {
                                    var comp = ((ISerializeData)o).Deserialize(Serializer.ExtractNode(reader));
                                    if (!comp)
                                        return false;

                                }
                                else return false;
                            }
                            else
                                o = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(ITableRange), typeof(ISerializeData)) as ITableRange;
                            // Formula parsing on the data model is suspended while the range is
                            // added and resumed afterwards. A TableView has its positive column
                            // ids cleared before it joins the manager.
                            if (o != null)
                            {
                                //Suspend Formula Parsing
                                var dataModel = this.dataModel as ISuspendFormulaParsing;
                                if (dataModel != null)
                                    dataModel.SuspendFormulaParsing();
                                if (o is TableView view)
                                {
                                    view.ClearPositiveColumnIds();
                                }
                                ((ITableRangeManager)this.TableViewManager).AddRangeObject((ITableRange)o);

                                //Resume Formula Parsing
                                if (dataModel != null)
                                    dataModel.ResumeFormulaParsing();
                            }
                            else
                                return false;
                            bRun = false;
                        }
                        else if (reader.Name.Equals("Validations"))
                            validationsFound = true;
                        else if (validationsFound && reader.Name.Equals("Validation"))
                        {
                            // A Validation whose first attribute is "builtIn" is read by
                            // ReadElement into worksheet.DataValidations. validatorFound is reset
                            // so legacy children are ignored, and continue keeps bRun true.
                            if (reader.MoveToFirstAttribute() && reader.Name.Equals("builtIn"))
                            {
                                validatorFound = false;
                                GrapeCity.Spreadsheet.Win.DataValidationExtensions.ReadElement(reader, worksheet.DataValidations);
                                this.batchingValidations = true;
                                continue;
                            }
                            // Otherwise this is a legacy Validation, and its CellRanges and
                            // Validators children are collected until its end tag.
                            validatorFound = true;
                        }
                        else if (validatorFound && reader.Name.Equals("CellRanges"))
                        {
                            cellRangesFound = true;
                            currentCellRanges = new List<FarPoint.Win.Spread.Model.CellRange>();
                        }
                        else if (cellRangesFound && reader.Name.Equals("CellRange"))
                        {
                            // Attributes r, c, rc and cc fill the range, and others are ignored;
                            // int.Parse throws on non-numeric text. For example, r="2" c="1"
                            // rc="3" cc="1" covers rows 2 to 4 of column 1.
                            FarPoint.Win.Spread.Model.CellRange cr = new FarPoint.Win.Spread.Model.CellRange();
                            if (reader.MoveToFirstAttribute()) do
                                {
                                    switch (reader.Name)
                                    {
                                        case "r":
                                            cr.Row = int.Parse(reader.Value, CultureInfo.InvariantCulture); break;
                                        case "c":
                                            cr.Column = int.Parse(reader.Value, CultureInfo.InvariantCulture); break;
                                        case "rc":
                                            cr.RowCount = int.Parse(reader.Value, CultureInfo.InvariantCulture); break;
                                        case "cc":
                                            cr.ColumnCount = int.Parse(reader.Value, CultureInfo.InvariantCulture); break;
                                    }
                                } while (reader.MoveToNextAttribute());
                            currentCellRanges.Add(cr);
                            // The reader returns from the attributes to the element so the next
                            // Read continues from the element itself.
                            reader.MoveToElement();
                        }
                        else if (validatorFound && reader.Name.Equals("Validators"))
                        {
                            valiatorsFound = true;
                            currentValidators = new List<BaseDataValidator>();
                        }
                        else if (valiatorsFound && reader.Name.Equals("Validator"))
                        {
                            // Validators that deserialize to null are dropped from the list.
                            object o = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(BaseDataValidator));
                            if (o != null)
                                currentValidators.Add((BaseDataValidator)o);
                            bRun = false;
                        }
                        else if (validationsFound)
                        {
                            // part of data validation
                            if (!reader.Name.Equals("BuiltInDataValidations"))
                                continue;

                            if (reader.IsEmptyElement)
                                continue;

                            // ReadInnerXml already moves past the element, so bRun is cleared to
                            // avoid the extra Read at the top of the loop.
                            string strInnerXml = reader.ReadInnerXml();
                            bRun = false;
                            if (strInnerXml == null)
                                continue;
                            // Fragment conformance lets the inner XML hold several top-level
                            // elements, and CloseInput disposes the StringReader with the reader.
                            XmlReaderSettings settings = new XmlReaderSettings();
                            settings.IgnoreComments = true;
                            settings.IgnoreWhitespace = true;
                            settings.CloseInput = true;
                            settings.ConformanceLevel = ConformanceLevel.Fragment;


                            DataValidationManager dataValidationManager = (DataValidationManager)this.Validations;
                            using (XmlReader newReader = XmlReader.Create(new StringReader(strInnerXml), settings))
                            {
                                // The first Read positions the new reader; an inner XML with no
                                // nodes reads nothing.
                                if (newReader.Read())
                                    GrapeCity.Spreadsheet.Win.DataValidationExtensions.ReadDataValidations(newReader, worksheet);
                            }

                            // The validation note is created on first use and then reused.
                            if (validationNote == null)
                                validationNote = new DataValidationNote(this);
                            this.batchingValidations = true;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (tableViewCollectionFound && reader.Name.Equals("TableViewCollection"))
                        {
                            tableViewCollectionFound = false;
                        }
                        else if (validationsFound && reader.Name.Equals("Validations"))
                            validationsFound = false;
                        else if (validatorFound && reader.Name.Equals("Validation"))
                        {
                            // On a closing legacy Validation, its ranges are paired with its
                            // validators. With no ranges, nothing is stored. A null validator
                            // array is stored but later skipped.
                            validatorFound = false;
                            if (currentCellRanges != null && currentCellRanges.Count > 0)
                            {
                                FarPoint.Win.Spread.Model.CellRange[] ranges = currentCellRanges.ToArray();
                                BaseDataValidator[] validators = null;
                                if (currentValidators != null && currentValidators.Count > 0)
                                    validators = currentValidators.ToArray();
                                tmpValidator[ranges] = validators;
                                currentCellRanges = null;
                                currentValidators = null;

                            }
                        }
                        else if (cellRangesFound && reader.Name.Equals("CellRanges"))
                        {
                            // Closing CellRanges stops CellRange elements from being collected
                            // until another CellRanges opens.
                            cellRangesFound = false;
                        }
                        else if (valiatorsFound)
                        {
                            // Inside Validators, only the Validators end tag clears the flag; end
                            // tags of child elements are ignored.
                            if (reader.Name.Equals("Validators"))
                                valiatorsFound = false;
                        }

                        break;
                }
            }



            // Applied only now, after headers and the data model have settled.
            if (tempColumnFooterDataModel != null)
            {
                this.ApplyColumnFooterModel(tempColumnFooterDataModel);
            }

            if (hasSheetCornerModel == false)
            {
                // Without a corner element, a default corner model sized ColumnHeaderRowCount rows
                // by RowHeaderColumnCount columns is created.
                this.SheetCornerDataModel = new DefaultSheetDataModel(ColumnHeaderRowCount, RowHeaderColumnCount);
            }

            // Check models
            if (rowLayout.Length != DataModel.RowCount)
            {
                // Layout and axis state are replaced wholesale when their length no longer matches
                // the model, which drops any per-row settings they held.
                rowLayout = new SparseArray2(DataModel.RowCount);
                this.rowAxisState = new SparseArray2(DataModel.RowCount);
            }
            if (columnLayout.Length != DataModel.ColumnCount)
            {
                columnLayout = new SparseArray2(DataModel.ColumnCount);
                this.columnAxisState = new SparseArray2(DataModel.ColumnCount);
            }

            if (this.rowFlags.Length != DataModel.RowCount)
            {
                // Row flags follow the same length check against the model's row count.
                this.rowFlags = new SparseArray2(DataModel.RowCount);
            }
            // The reuse list is emptied, so a later Deserialize creates table views from the XML.
            tableRanges.Clear();

            // Resume Layout
            ((ISupportInitialize)this).EndInit();
            this.isFreezing = false;

            // The protection value saved before loading is restored after EndInit.
            Protect = oldProtect;

            // The chained assignment sets columnIndexBackup's length to ColumnCount and then
            // allowAutoSort's length to that same value.
            this.allowAutoSort.Length = this.columnIndexBackup.Length = ColumnCount;

            // Charts are added to the drawing container only when no shape there has the same
            // name.
            if (chartList != null && chartList.Count > 0)
            {
                foreach (Spread.Chart.SpreadChart chart in chartList)
                {
                    if (DrawingContainer.GetShape(chart.Name) == null)
                        DrawingContainer.AddShape(chart);
                }
            }
            // Legacy validators are applied after EndInit, once the data model and ranges are in
            // place; entries without validators are skipped.
            foreach (var validationRanges in tmpValidator.Keys)
            {
                var validators = tmpValidator[validationRanges];
                if (validators == null || validators.Length == 0) continue;
                var dataValidation = (DataValidationManager)this.Validations;
                dataValidation.SetValidation_Internal(validationRanges, true, validators);
            }
            return true;
        }

        /// <summary>
        /// Maps the boolean to Manual or Automatic and writes it to row breaks when isSaveRowBreak
        /// is true, otherwise to column breaks.
        /// </summary>
        private void SetPageBreak(int breakId, bool isManual, bool isSaveRowBreak)
        {
            if (isSaveRowBreak)
                this.worksheet.SpreadLayout.RowBreaks.SetBreak(breakId, isManual ? GrapeCity.Spreadsheet.PageBreak.Manual : GrapeCity.Spreadsheet.PageBreak.Automatic);
            else
                this.worksheet.SpreadLayout.ColumnBreaks.SetBreak(breakId, isManual ? GrapeCity.Spreadsheet.PageBreak.Manual : GrapeCity.Spreadsheet.PageBreak.Automatic);
        }

        /// <summary>
        /// Reads children until the first EndElement. Each child with attributes becomes one break;
        /// id defaults to -1 and "man" to Automatic when missing. XmlConvert.ToInt32 throws on a
        /// non-integer id.
        /// </summary>
        private void ReadPageBreaks(XmlNodeReader reader, bool isReadRowBreak)
        {
            if (reader.IsEmptyElement == false)
            {
                while ((reader.Read()) && (reader.NodeType != XmlNodeType.EndElement))
                {
                    if (reader.MoveToFirstAttribute())
                    {
                        int id = -1;
                        GrapeCity.Spreadsheet.PageBreak man = GrapeCity.Spreadsheet.PageBreak.Automatic;
                        do
                        {
                            switch (reader.LocalName)
                            {
                                case "id":
                                    id = XmlConvert.ToInt32(reader.Value);
                                    break;
                                case "man":
                                    man = (GrapeCity.Spreadsheet.PageBreak)Serializer.DeserializeEnumValue(reader.Value, typeof(GrapeCity.Spreadsheet.PageBreak));
                                    break;
                            }
                        }
                        while (reader.MoveToNextAttribute());

                        // Only Manual counts as manual here; every other enum value is saved as
                        // Automatic.
                        SetPageBreak(id, man == GrapeCity.Spreadsheet.PageBreak.Manual, isReadRowBreak);
                    }
                }
            }
        }

        /// <summary>
        /// Writes nothing for an empty collection. Manual breaks at 10 and automatic breaks at 20
        /// give a breakName element with count="2", holding brk id="10" man="1" and brk id="20"
        /// man="0".
        /// </summary>
        private void WritePageBreaks(XmlTextWriter writer, string breakName, GrapeCity.Spreadsheet.PageBreaks breaks)
        {
            if (breaks.Count > 0)
            {
                writer.WriteStartElement(breakName);
                writer.WriteAttributeString("count", breaks.Count.ToString(CultureInfo.InvariantCulture));
                for (int i = 0; i < breaks.Count; i++)
                {
                    writer.WriteStartElement("brk");
                    writer.WriteAttributeString("id", breaks[i].Id.ToString(CultureInfo.InvariantCulture));
                    // Any attribute other than Manual is written as "0".
                    writer.WriteAttributeString("man", breaks[i].Attributes == GrapeCity.Spreadsheet.PageBreak.Manual ? "1" : "0");
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }
    }
}
