/*
 * Writes a worksheet's data model in two forms: XML through an XmlTextWriter, and entries in a
 * SerializationInfo. It also offers generic DataContract byte helpers. Both sheet writers first
 * force invariant-culture, full-syntax, A1-style formula text by changing
 * LocalSupport.ignoreLocalSupport, the formula engine's syntax and culture, and the calculation
 * engine's reference style, then put them back. The ISerializationHost writes the sheet-level
 * sections, such as model type, common info, data source, names, functions and row/column
 * formulas. This code walks the cells itself, merging worksheet data with the model's formula,
 * note, tag and error-text matrices.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet;
using System.Runtime.Serialization;

internal static class WorksheetXmlSerializer
{
    /// <summary>
    /// Writes the sheet's attributes and children into the element the writer has open and returns
    /// true. Any exception propagates after finally restores settings, so false is never returned.
    /// GetExtendModel must yield a DefaultSheetDataModel, since model is dereferenced without a
    /// null check.
    /// </summary>
    internal static bool WriteSheetXml(ISerializationHost self, System.Xml.XmlTextWriter writer, GrapeCity.Spreadsheet.Worksheet worksheet, bool includeData)
    {
        // Each setting changed here is captured first so finally can put it back; formula text is
        // then produced with full syntax and the invariant culture, whatever the current culture
        // is.
        bool prev = FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport;
        FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = true;
        GrapeCity.CalcEngine.FormulaEngine engine = worksheet.Workbook.FormulaEngine;
        bool isRequiredFullSyntax = engine.GetIsRequiredFullSyntax();
        engine.SetIsRequiredFullSyntax(true);
        engine.SetExplicitCulture(CultureInfo.InvariantCulture);
        CustomDataManager dsg = self.GetSpreadWinDataManager();
        bool result;
        DefaultSheetDataModel model = self.GetExtendModel() as DefaultSheetDataModel;
        try
        {
            // Pulling from the data source is suspended during the walk; the paired resume is in
            // finally, so it runs even when writing throws.
            if (dsg != null)
                dsg.SuspendDataFromDataSource();
            int count = model.RowCount;
            int count2 = model.ColumnCount;
            // Formulas are written in A1 style. The original style is still handed to
            // SerializeCommonInfo and is restored at the end of the try.
            GrapeCity.Spreadsheet.ReferenceStyle refStyle = worksheet.Workbook.WorkbookSet.CalculationEngine.ReferenceStyle;
            worksheet.Workbook.WorkbookSet.CalculationEngine.ReferenceStyle = GrapeCity.Spreadsheet.ReferenceStyle.A1;
            // Attributes must precede any child element of the open element, so rows and columns
            // go out before the host writes its sections.
            writer.WriteAttributeString("rows", count.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("columns", count2.ToString(CultureInfo.InvariantCulture));
            self.SerializeModelType(writer);
            self.SerializeCommonInfo(writer, refStyle);
            self.SerializeDataSource(writer, includeData);
            string text;
            // SheetName is written only when the host implements INameSupport2 and the name is
            // non-empty.
            if (self is INameSupport2)
            {
                string text2 = (self as INameSupport2).Name;
                text = text2;
                if (text2 != null && text.Length > 0)
                    FarPoint.Win.Serializer.SerializeString(text, "SheetName", writer);
            }
            // Custom functions and names are emitted only for sheets of type Worksheet.
            if (((GrapeCity.Spreadsheet.ISheet)worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.Worksheet)
            {
                self.SerializeCustomFunctions(writer);
                self.SerializeCustomNames(writer);
            }
            self.SerializeRowColumnFormulas(writer);
            // Row error texts become ErrorRows/ErrorRow elements. SeekNextValue moves i to the
            // next used index and returns its value, setting i to -1 at the end; with texts at
            // rows 3 and 7, i goes -1, 3, 7, -1. Each value is cast to string, so a non-string
            // entry throws InvalidCastException.
            SparseArray2 errorTexts = model.rowErrorTexts;
            if (errorTexts != null && errorTexts.UsedLength > 0)
            {
                writer.WriteStartElement("ErrorRows");
                int i = -1;
                object rowErrorText = errorTexts.SeekNextValue(ref i);
                while (i != -1)
                {
                    if (rowErrorText != null)
                    {
                        writer.WriteStartElement("ErrorRow");
                        writer.WriteAttributeString("Index", i.ToString(CultureInfo.InvariantCulture));
                        string strRowErrorText = (string)rowErrorText;
                        writer.WriteAttributeString("RowErrorText", strRowErrorText);
                        writer.WriteEndElement();
                    }
                    rowErrorText = errorTexts.SeekNextValue(ref i);
                }
                writer.WriteEndElement();
            }
            // backStyleModel, foreStyleModel and cellType hold the model's cell notes, tags and
            // error texts; notes, below, holds its cell formulas.
            SparseMatrix backStyleModel = model.cellNotes;
            SparseMatrix foreStyleModel = model.cellTags;
            SparseMatrix cellType = model.cellErrorTexts;
            // The Cells element is written only when the worksheet has data or the note, tag or
            // error-text matrix has a used row.
            if (!worksheet.IsDataEmpty() || backStyleModel.UsedRows > 0 || foreStyleModel.UsedRows > 0 || cellType.UsedRows > 0)
            {
                SparseMatrix notes = model.cellFormulas;
                writer.WriteStartElement("Cells");
                int i = -1;
                // Row-major merge over five sources: each pass asks every source for its next row
                // after i, ignores negative answers and keeps the smallest. int.MaxValue means
                // none and becomes -1, which ends the loop. Example: from i = -1, data at row 5, a
                // formula at row 2 and a tag at row 9 give i = 2, and the next pass searches after
                // 2. Each row with content in any source is thus visited once, in ascending order.
                do
                {
                    int i_min = int.MaxValue;
                    int num = worksheet.NextNonEmptyDataRow(i, false);
                    if (num >= 0 && num < i_min)
                    {
                        i_min = num;
                    }

                    if (notes != null)
                    {
                        int num2 = notes.FindNextRow(i);
                        if (num2 >= 0 && num2 < i_min)
                        {
                            i_min = num2;
                        }
                    }
                    int num3 = backStyleModel.FindNextRow(i);
                    if (num3 >= 0 && num3 < i_min)
                    {
                        i_min = num3;
                    }
                    int num4 = foreStyleModel.FindNextRow(i);
                    if (num4 >= 0 && num4 < i_min)
                    {
                        i_min = num4;
                    }

                    int num6 = cellType.FindNextRow(i);
                    if (num6 >= 0 && num6 < i_min)
                    {
                        i_min = num6;
                    }
                    if (i_min == int.MaxValue)
                    {
                        i_min = -1;
                    }
                    i = i_min;
                    if (i != -1)
                    {
                        int j = -1;
                        do
                        {
                            // The same minimum search runs across the columns of row i, so each
                            // cell with content in any source gets exactly one Cell element.
                            int i_min2 = int.MaxValue;
                            int num7 = worksheet.NextNonEmptyDataColumnInRow(i, j, false);
                            if (num7 >= 0 && num7 < i_min2)
                            {
                                i_min2 = num7;
                            }
                            if (notes != null)
                            {
                                int num8 = notes.FindNextColumn(i, j);
                                if (num8 >= 0 && num8 < i_min2)
                                {
                                    i_min2 = num8;
                                }
                            }
                            int num9 = backStyleModel.FindNextColumn(i, j);
                            if (num9 >= 0 && num9 < i_min2)
                            {
                                i_min2 = num9;
                            }
                            int num10 = foreStyleModel.FindNextColumn(i, j);
                            if (num10 >= 0 && num10 < i_min2)
                            {
                                i_min2 = num10;
                            }
                            int num12 = cellType.FindNextColumn(i, j);
                            if (num12 >= 0 && num12 < i_min2)
                            {
                                i_min2 = num12;
                            }
                            if (i_min2 == int.MaxValue)
                            {
                                i_min2 = -1;
                            }
                            j = i_min2;
                            if (j != -1)
                            {
                                writer.WriteStartElement("Cell");
                                writer.WriteAttributeString("row", i.ToString(CultureInfo.InvariantCulture));
                                writer.WriteAttributeString("column", j.ToString(CultureInfo.InvariantCulture));
                                object value = worksheet.GetValue(i, j);
                                // Calculation errors are written as their text. Other values get a
                                // Data element only when the serializer can handle them; otherwise
                                // the cell has no value element.
                                if (value is FarPoint.CalcEngine.CalcError)
                                {
                                    writer.WriteElementString("CalcError",
                                        ((FarPoint.CalcEngine.CalcError)value).ToString());
                                }
                                else
                                {
                                    if (FarPoint.Win.Serializer.CanSerializeObject(value))
                                        FarPoint.Win.Serializer.SerializeObject(value, "Data", writer);
                                }
                                bool isArrayFormula;
                                GrapeCity.CalcEngine.RangeReference arrayRange;
                                bool isExternalReference;
                                string formulaText = worksheet.GetFormula(i, j, out isArrayFormula, out arrayRange, true,
                                    out isExternalReference);
                                // A cell whose formula has an external reference writes no formula
                                // at all, not even the row/column fallback.
                                if (!isExternalReference)
                                {
                                    // An entry in the model's formula matrix overrides the
                                    // worksheet's formula. A FormulaEntry supplies text, array
                                    // flag and range, and any other entry is cast to string.
                                    if (notes != null && notes.UsedRows > 0 && notes[i, j] != null)
                                    {
                                        if (notes[i, j] is DefaultSheetDataModel.FormulaEntry)
                                        {
                                            formulaText = ((DefaultSheetDataModel.FormulaEntry)notes[i, j]).formula;
                                            isArrayFormula = ((DefaultSheetDataModel.FormulaEntry)notes[i, j]).isArrayFormula;
                                            arrayRange = ((DefaultSheetDataModel.FormulaEntry)notes[i, j]).rangeReference;
                                        }
                                        else
                                        {
                                            formulaText = (string)notes[i, j];
                                        }
                                    }
                                    if (formulaText != null && formulaText.Length > 0)
                                    {
                                        // An array formula is written once, on the top-left cell
                                        // of its range, with row2 and column2 as the far corner;
                                        // other cells of the range write nothing here. A range
                                        // from (2,3) to (4,5) yields one ArrayFormula at row 2,
                                        // column 3 with row2 4 and column2 5.
                                        if (isArrayFormula)
                                        {
                                            if (arrayRange.Row == i &&
                                                arrayRange.Column == j)
                                            {
                                                writer.WriteStartElement("ArrayFormula");
                                                writer.WriteAttributeString("row2",
                                                    arrayRange.Row2.ToString(CultureInfo.InvariantCulture));
                                                writer.WriteAttributeString("column2",
                                                    arrayRange.Column2.ToString(CultureInfo.InvariantCulture));
                                                writer.WriteString(formulaText);
                                                writer.WriteEndElement();
                                            }
                                        }
                                        else
                                        {
                                            FarPoint.Win.Serializer.SerializeString((string)formulaText, "Formula", writer);
                                        }
                                    }
                                    else
                                    {
                                        // With no cell formula text, the host may write a row or
                                        // column formula that applies to this cell.
                                        self.SerializeRowColumnFormulaForCell(writer, i, j);
                                    }
                                }
                                // Notes are written only as non-empty strings; tags and error
                                // texts go through the general object serializer.
                                value = backStyleModel[i, j];
                                if (value is string && ((string)value).Length > 0)
                                    FarPoint.Win.Serializer.SerializeString((string)value, "Note", writer);
                                value = foreStyleModel[i, j];
                                if (FarPoint.Win.Serializer.CanSerializeObject(value))
                                    FarPoint.Win.Serializer.SerializeObject(value, "Tag", writer);
                                value = cellType[i, j];
                                if (FarPoint.Win.Serializer.CanSerializeObject(value))
                                    FarPoint.Win.Serializer.SerializeObject(value, "ErrorText", writer);
                                writer.WriteEndElement();
                            }
                        } while (j != -1);
                    }
                } while (i != -1);
                writer.WriteEndElement();

            }
            // The flag is cleared while the reference style is restored and set again right after;
            // finally then returns it to the caller's value.
            FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = false;
            worksheet.Workbook.WorkbookSet.CalculationEngine.ReferenceStyle = refStyle;
            FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = true;
            result = true;
        }
        finally
        {
            // Runs on success and failure alike, undoing the suspend, syntax and culture changes;
            // RestoreDefaultCulture pairs with SetExplicitCulture.
            if (dsg != null)
                dsg.ResumDataFromDataSource();
            engine.SetIsRequiredFullSyntax(isRequiredFullSyntax);
            engine.RestoreDefaultCulture();
            FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = prev;
        }
        return result;
    }

    /// <summary>
    /// Stores the sheet model in a SerializationInfo under fixed keys, using the same invariant,
    /// full-syntax, A1 setup as WriteSheetXml. Matrices with no used rows are stored as null rather
    /// than empty, so a reader must accept null for cellValues, cellFormulas, cellNotes, cellTags
    /// and cellErrorTexts.
    /// </summary>
    internal static void SerializeSheetInfo(ISerializationHost self, GrapeCity.Spreadsheet.Worksheet worksheet,
        System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        bool prev = FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport;
        FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = true;
        GrapeCity.CalcEngine.FormulaEngine engine = worksheet.Workbook.FormulaEngine;
        bool isRequiredFullSyntax = engine.GetIsRequiredFullSyntax();
        engine.SetIsRequiredFullSyntax(true);
        engine.SetExplicitCulture(CultureInfo.InvariantCulture);
        try
        {

            DefaultSheetDataModel model = self.GetExtendModel() as DefaultSheetDataModel;
            int rowCount = model.RowCount;
            int cols = model.ColumnCount;
            // rc_formulas gathers every cell formula to save. It is handed to
            // SerializeRowColumnFormulas before the loops below write into it.
            SparseMatrix rc_formulas = new SparseMatrix(rowCount, cols);
            GrapeCity.Spreadsheet.ReferenceStyle refStyle = worksheet.Workbook.WorkbookSet.CalculationEngine.ReferenceStyle;
            worksheet.Workbook.WorkbookSet.CalculationEngine.ReferenceStyle = GrapeCity.Spreadsheet.ReferenceStyle.A1;
            info.AddValue("DefaultSheetDataModel_saveVersion", self.GetSaveVersion());
            info.AddValue("rowCount", rowCount);
            info.AddValue("columnCount", cols);
            self.SerializeCommonInfo(info, context, refStyle);
            self.SerializeDataSource(info, context);
            self.SerializeCustomNames(info, context);
            self.SerializeCustomFunctions(info, context);
            self.SerializeRowColumnFormulas(info, context, rc_formulas);
            SparseMatrix notes = model.cellFormulas;

            // Model formula entries are copied first; the worksheet pass below fills only cells
            // still null, so model entries win over worksheet formulas.
            if (notes != null && notes.UsedRows > 0)
            {
                int i;
                for (i = notes.FindNextRow(-1); i != -1; i = notes.FindNextRow(i))
                {
                    for (int j = notes.FindNextColumn(i, -1); j != -1; j = notes.FindNextColumn(i, j))
                    {
                        rc_formulas[i, j] = notes[i, j];
                    }
                }
            }
            // A direct cast, so a host that does not implement IExpressionSupport throws
            // InvalidCastException here.
            IExpressionSupport support = (IExpressionSupport)self;
            WorksheetDataEnumerator enumerator = worksheet.CreateDataEnumerator(IncludeContents.Formulas);
            while (enumerator.MoveNext())
            {
                if (rc_formulas[enumerator.RowIndex, enumerator.ColumnIndex] == null)
                {
                    GrapeCity.CalcEngine.RangeReference arrayRange = new GrapeCity.CalcEngine.RangeReference();
                    bool array, external;
                    string sfm = worksheet.GetFormula(enumerator.RowIndex, enumerator.ColumnIndex, out array, out arrayRange, true, out external);
                    if (!external)
                    {
                        if (array)
                        {
                            // An array formula is stored once, at the top-left cell of its range,
                            // as a FormulaEntry marked A1 and holding the range; the array's other
                            // cells stay empty.
                            if ((enumerator.RowIndex == arrayRange.Row) && (enumerator.ColumnIndex == arrayRange.Column))
                            {
                                rc_formulas[enumerator.RowIndex, enumerator.ColumnIndex] = new DefaultSheetDataModel.FormulaEntry(sfm, FarPoint.Win.Spread.Model.ReferenceStyle.A1, array, arrayRange);
                            }
                        }
                        else
                        {
                            // Ordinary formulas come from the host's IExpressionSupport, not from
                            // the text fetched above.
                            rc_formulas[enumerator.RowIndex, enumerator.ColumnIndex] = support.GetFormula(enumerator.RowIndex, enumerator.ColumnIndex);
                        }
                    }
                }
            }
            SparseArray2 i_min = model.rowErrorTexts;
            // Row error texts are stored as they are, even when empty, unlike the matrices that
            // follow.
            info.AddValue("rowErrorTexts", model.rowErrorTexts == null ? null : i_min);
            SparseMatrix object_value = new SparseMatrix(rowCount, cols);
            // Cell values are copied out of the worksheet into a fresh matrix of the model's size.
            self.CopyDatasFromWorksheet(object_value, true);
            info.AddValue("cellValues", object_value.UsedRows == 0 ? null : object_value);
            object_value = null;
            info.AddValue("cellFormulas", rc_formulas == null || rc_formulas.UsedRows == 0 ? null : rc_formulas);
            info.AddValue("cellNotes", model.cellNotes == null || model.cellNotes.UsedRows == 0 ? null : model.cellNotes);
            info.AddValue("cellTags", model.cellTags == null || model.cellTags.UsedRows == 0 ? null : model.cellTags);
            info.AddValue("cellErrorTexts", model.cellErrorTexts == null || model.cellErrorTexts.UsedRows == 0 ? null : model.cellErrorTexts);
            worksheet.Workbook.WorkbookSet.CalculationEngine.ReferenceStyle = refStyle;
        }
        finally
        {
            engine.SetIsRequiredFullSyntax(isRequiredFullSyntax);
            engine.RestoreDefaultCulture();
            FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = prev;
        }
    }
    /// <summary>
    /// Writes value into memory with a DataContractSerializer and returns the bytes. Any exception,
    /// such as a type that cannot be data-contract serialized, yields null instead, so callers must
    /// check for null.
    /// </summary>
    public static Byte[] SerializeToBytes<T>(T value)
    {

        MemoryStream stream = new MemoryStream();
        DataContractSerializer serializer = new DataContractSerializer(typeof(T));
        try
        {
            serializer.WriteObject(stream, value);
            stream.Seek(0, SeekOrigin.Begin);
            return stream.ToArray();
        }
        catch
        {
            return null;
        }
    }
    /// <summary>
    /// Reads an object of type T back from XML text bytes. The reader uses default quotas, so
    /// payloads beyond their limits throw. ReadObject with verifyObjectName true throws when the
    /// root element does not match T's contract. Exceptions propagate, and null data throws
    /// ArgumentNullException from the MemoryStream constructor.
    /// </summary>
    public static T DeserializeFromBytes<T>(byte[] data)
    {
        T result;
        using (var stream = new MemoryStream(data))
        {
            using (var reader = XmlDictionaryReader.CreateTextReader(stream, new XmlDictionaryReaderQuotas()))
            {
                var serializer = new DataContractSerializer(typeof(T));
                result = (T)serializer.ReadObject(reader, true);
            }
        }

        return result;
    }
}
