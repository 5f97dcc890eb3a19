/*
 * Writes one worksheet's cell contents either as XML elements or into a SerializationInfo, and
 * converts objects to and from DataContract XML bytes. Both sheet writers first save the
 * local-support flag and the full-syntax setting. While writing, they force invariant culture,
 * full formula syntax and R1C1 references, then put these back afterwards; the culture is reset
 * through RestoreDefaultCulture rather than from a saved value. Sheet-level parts are delegated to
 * the ISpreadDataSerializer. Cells are emitted here by merging values, formulas, notes, tags and
 * error texts from the worksheet and from the DefaultSheetDataModel that GetExtendModel must
 * return.
 */
using System;
using System.IO;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;
using FarPoint.Win.Spread.Model;
using static FarPoint.Win.Spread.Model.Parser;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Win;
using Serializer = FarPoint.Win.Serializer;

static class SheetSerializer
{
    /// <summary>
    /// Returns true whenever it finishes. Any exception propagates after the finally block has
    /// resumed the data source and restored the engine settings.
    /// </summary>
    internal static bool SerializeSheet(ISpreadDataSerializer serializer, XmlTextWriter writer, GrapeCity.Spreadsheet.Worksheet worksheet, bool saveDataSource)
    {
        // Each setting is captured before it is changed, so the finally block can put it back.
        // Invariant culture keeps the numbers and formulas written below independent of the
        // current locale.
        bool oldIgnoreLocalSupport = LocalSupport.ignoreLocalSupport;
        LocalSupport.ignoreLocalSupport = true;
        GrapeCity.CalcEngine.FormulaEngine formulaEngine = worksheet.Workbook.FormulaEngine;
        var oldRequiredFullSyntax = formulaEngine.GetIsRequiredFullSyntax();
        formulaEngine.SetIsRequiredFullSyntax(true);
        GrapeCity.CalcEngine.FormulaEngine.SetExplicitCulture(CultureInfo.InvariantCulture);
        // Reading from the bound data source is suspended during the walk and resumed in finally,
        // even on failure.
        DataBindingManager dataManager = serializer.GetSpreadWinDataManager();
        // The as cast yields null for any other model type, and the RowCount read below would then
        // throw.
        DefaultSheetDataModel model = serializer.GetExtendModel() as DefaultSheetDataModel;
        try
        {
            if (dataManager != null)
            {
                dataManager.SuspendDataFromDataSource();
            }

            int rowCount = model.RowCount;
            int columnCount = model.ColumnCount;

            int row;
            int column;
            int dataRow;
            int formulaRow;
            int noteRow;
            int tagRow;
            int errorRow;
            int dataColumn;
            int formulaColumn;
            int noteColumn;
            int tagColumn;
            int errorColumn;
            object value;

            // R1C1 stays active while formulas are read. The previous style is what gets passed to
            // SerializeCommonInfo.
            GrapeCity.Spreadsheet.ReferenceStyle oldReferenceStyle = worksheet.Workbook.WorkbookSet.CalculationEngine.ReferenceStyle;
            worksheet.Workbook.WorkbookSet.CalculationEngine.ReferenceStyle = GrapeCity.Spreadsheet.ReferenceStyle.R1C1;

            writer.WriteAttributeString("rows", rowCount.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("columns", columnCount.ToString(CultureInfo.InvariantCulture));

            serializer.SerializeModelType(writer);
            serializer.SerializeCommonInfo(writer, (FarPoint.Win.Spread.Model.ReferenceStyle)oldReferenceStyle);
            serializer.SerializeDataSource(writer, saveDataSource);

            // The sheet name is written only when the serializer implements INameSupport2 and the
            // name is non-empty.
            if (serializer is INameSupport2)
            {
                string sheetName = ((INameSupport2)serializer).Name;
                if (sheetName != null && sheetName.Length > 0)
                {
                    Serializer.SerializeString(sheetName, "SheetName", writer);
                }
            }

            // Custom functions and names are written only for ordinary worksheets here, whereas
            // WriteSerializationData writes them for every sheet type.
            if (worksheet.Type == GrapeCity.Spreadsheet.WorksheetType.Worksheet)
            {
                serializer.SerializeCustomFunctions(writer);
                serializer.SerializeCustomNames(writer);
            }

            serializer.SerializeRowColumnFormulas(writer);

            SparseArray2 rowErrors = model.rowErrorTexts;
            // A PopulatedEnd of 0 means there are no row errors, so no empty ErrorRows element is
            // written.
            if (rowErrors != null && rowErrors.PopulatedEnd > 0) // RowErrorTexts
            {
                writer.WriteStartElement("ErrorRows");
                row = -1;
                // Starting at -1 finds the first populated row, and row coming back as -1 ends the
                // loop. Null values are skipped; other values are cast to string, so a non-string
                // entry throws.
                value = rowErrors.GetNext(ref row);
                while (row != -1)
                {
                    if (value != null)
                    {
                        writer.WriteStartElement("ErrorRow");
                        writer.WriteAttributeString("Index", row.ToString(CultureInfo.InvariantCulture));

                        string errorText = (string)value;
                        writer.WriteAttributeString("RowErrorText", errorText);
                        writer.WriteEndElement();
                    }
                    value = rowErrors.GetNext(ref row);
                }
                writer.WriteEndElement();
            }

            SparseMatrix notes = model.cellNotes;   // [Serialize]Note
            SparseMatrix tags = model.cellTags;    // [Serialize]Tag
            SparseMatrix errorTexts = model.cellErrorTexts;   // [Serialize]Error
            // Cells is written when the worksheet holds data or any of the three side matrices has
            // rows. Notes, tags and errorTexts are read without a null check, unlike formulas, so
            // the model must supply all three.
            if (!worksheet.IsDataEmpty() || notes.DataRows > 0 || tags.DataRows > 0 || errorTexts.DataRows > 0)
            {
                SparseMatrix formulas = model.cellFormulaTexts;
                writer.WriteStartElement("Cells");
                row = -1;
                do
                {
                    // Each pass picks the smallest next row any source reports after row, using
                    // int.MaxValue as "none yet". Example: data 5, formulas -1, notes 3, tags 7
                    // gives row 3. If every source reports -1, nextRow stays int.MaxValue, becomes
                    // -1 and ends the walk.
                    int nextRow = int.MaxValue;
                    dataRow = worksheet.NextNonEmptyDataRow(row, false);
                    if (dataRow >= 0 && dataRow < nextRow)
                    {
                        nextRow = dataRow;
                    }
                    if (formulas != null)
                    {
                        formulaRow = formulas.GetNextRow(row);
                        if (formulaRow >= 0 && formulaRow < nextRow)
                        {
                            nextRow = formulaRow;
                        }
                    }
                    noteRow = notes.GetNextRow(row);
                    if (noteRow >= 0 && noteRow < nextRow)
                    {
                        nextRow = noteRow;
                    }
                    tagRow = tags.GetNextRow(row);
                    if (tagRow >= 0 && tagRow < nextRow)
                    {
                        nextRow = tagRow;
                    }
                    errorRow = errorTexts.GetNextRow(row);
                    if (errorRow >= 0 && errorRow < nextRow)
                    {
                        nextRow = errorRow;
                    }
                    if (nextRow == int.MaxValue)
                    {
                        nextRow = -1;
                    }
                    row = nextRow;
                    if (row != -1)
                    {
                        column = -1;
                        // Same merge across the columns of this row, so a cell present in several
                        // sources is written once and cells come out in ascending order. Example:
                        // data column 2, note column 2, tag column 6 picks column 2 once for both.
                        do
                        {
                            int nextColumn = int.MaxValue;
                            dataColumn = worksheet.NextNonEmptyDataColumnInRow(row, column, false);
                            if (dataColumn >= 0 && dataColumn < nextColumn)
                            {
                                nextColumn = dataColumn;
                            }
                            if (formulas != null)
                            {
                                formulaColumn = formulas.GetNextColumnAtOrAfter(row, column);
                                if (formulaColumn >= 0 && formulaColumn < nextColumn)
                                {
                                    nextColumn = formulaColumn;
                                }
                            }
                            noteColumn = notes.GetNextColumnAtOrAfter(row, column);
                            if (noteColumn >= 0 && noteColumn < nextColumn)
                            {
                                nextColumn = noteColumn;
                            }
                            tagColumn = tags.GetNextColumnAtOrAfter(row, column);
                            if (tagColumn >= 0 && tagColumn < nextColumn)
                            {
                                nextColumn = tagColumn;
                            }
                            errorColumn = errorTexts.GetNextColumnAtOrAfter(row, column);
                            if (errorColumn >= 0 && errorColumn < nextColumn)
                            {
                                nextColumn = errorColumn;
                            }

                            if (nextColumn == int.MaxValue)
                            {
                                nextColumn = -1;
                            }

                            column = nextColumn;
                            if (column != -1)
                            {
                                writer.WriteStartElement("Cell");
                                writer.WriteAttributeString("row", row.ToString(CultureInfo.InvariantCulture));
                                writer.WriteAttributeString("column", column.ToString(CultureInfo.InvariantCulture));
                                // Calculation errors are written as their text under CalcError.
                                // Any other value is written as Data only if
                                // Serializer.CanSerializeObject accepts it; otherwise no value
                                // element is written.
                                value = worksheet.GetValue(row, column);
                                if (value is FarPoint.CalcEngine.CalcError)
                                {
                                    writer.WriteElementString("CalcError", ((FarPoint.CalcEngine.CalcError)value).ToString());
                                }
                                else if (Serializer.CanSerializeObject(value))
                                {
                                    Serializer.SerializeObject(value, "Data", writer);
                                }

                                bool isArray;
                                GrapeCity.CalcEngine.RangeReference arrayRange;
                                bool ignoreFormula;
                                // When GetFormula sets ignoreFormula, the whole formula step is
                                // skipped, including the row/column fallback.
                                string formula = worksheet.GetFormula(row, column, out isArray, out arrayRange, true, out ignoreFormula);
                                if (!ignoreFormula)
                                {
                                    // A stored text in cellFormulaTexts replaces the worksheet
                                    // formula. A FormulaEntry also supplies the array flag and
                                    // range, while a plain entry is cast to string and keeps the
                                    // isArray and arrayRange that GetFormula returned.
                                    if (formulas != null && formulas.DataRows > 0)
                                    {
                                        if (formulas[row, column] != null)
                                        {
                                            if (formulas[row, column] is DefaultSheetDataModel.FormulaEntry)
                                            {
                                                formula = ((DefaultSheetDataModel.FormulaEntry)formulas[row, column]).formula;
                                                isArray = ((DefaultSheetDataModel.FormulaEntry)formulas[row, column]).isArrayFormula;
                                                arrayRange = ((DefaultSheetDataModel.FormulaEntry)formulas[row, column]).rangeReference;
                                            }
                                            else
                                            {
                                                formula = (string)formulas[row, column];
                                            }
                                        }
                                    }
                                    if (!string.IsNullOrEmpty(formula))
                                    {
                                        if (isArray)
                                        {
                                            // Only the top-left cell of an array range writes
                                            // ArrayFormula, carrying the range's Row2 and Column2.
                                            // The other cells of the range get no formula element
                                            // at all.
                                            if (arrayRange.Row == row && arrayRange.Column == column)
                                            {
                                                writer.WriteStartElement("ArrayFormula");
                                                writer.WriteAttributeString("row2", arrayRange.Row2.ToString(CultureInfo.InvariantCulture));
                                                writer.WriteAttributeString("column2", arrayRange.Column2.ToString(CultureInfo.InvariantCulture));
                                                writer.WriteString(formula);
                                                writer.WriteEndElement();
                                            }
                                        }
                                        else
                                        {
                                            Serializer.SerializeString(formula, "Formula", writer);
                                        }
                                    }
                                    else
                                    {
                                        // When the cell has no formula of its own, the serializer
                                        // is asked to write the row or column formula for this
                                        // cell instead.
                                        serializer.SerializeRowColumnFormulaForCell(writer, row, column);
                                    }
                                }
                                value = notes[row, column];
                                // Notes are written only as non-empty strings. Tags and error
                                // texts pass through the same CanSerializeObject check as values.
                                if (value is string && ((string)value).Length > 0)
                                {
                                    Serializer.SerializeString((string)value, "Note", writer);
                                }
                                value = tags[row, column];
                                if (Serializer.CanSerializeObject(value))
                                {
                                    Serializer.SerializeObject(value, "Tag", writer);
                                }
                                value = errorTexts[row, column];
                                if (Serializer.CanSerializeObject(value))
                                {
                                    Serializer.SerializeObject(value, "ErrorText", writer);
                                }

                                writer.WriteEndElement();
                            }
                        } while (column != -1);
                    }
                } while (row != -1);

                writer.WriteEndElement(); // Cells
            }

            // ignoreLocalSupport is false only while the reference style is switched back, then
            // true again until finally restores the caller's value.
            LocalSupport.ignoreLocalSupport = false;
            worksheet.Workbook.WorkbookSet.CalculationEngine.ReferenceStyle = oldReferenceStyle;
            LocalSupport.ignoreLocalSupport = true;
        }
        finally
        {
            if (dataManager != null)
            {
                dataManager.ResumDataFromDataSource();
            }
            formulaEngine.SetIsRequiredFullSyntax(oldRequiredFullSyntax);
            GrapeCity.CalcEngine.FormulaEngine.RestoreDefaultCulture();
            LocalSupport.ignoreLocalSupport = oldIgnoreLocalSupport;
        }

        return true;

    }

    /// <summary>
    /// Stores the same sheet content as SerializeSheet into info under fixed keys, without
    /// suspending the data source.
    /// </summary>
    internal static void WriteSerializationData(ISpreadDataSerializer serializer, GrapeCity.Spreadsheet.Worksheet worksheet, SerializationInfo info, StreamingContext context)
    {
        bool oldIgnoreLocalSupport = LocalSupport.ignoreLocalSupport;
        LocalSupport.ignoreLocalSupport = true;

        GrapeCity.CalcEngine.FormulaEngine formulaEngine = worksheet.Workbook.FormulaEngine;
        var oldRequiredFullSyntax = formulaEngine.GetIsRequiredFullSyntax();
        formulaEngine.SetIsRequiredFullSyntax(true);
        GrapeCity.CalcEngine.FormulaEngine.SetExplicitCulture(CultureInfo.InvariantCulture);
        try
        {
            DefaultSheetDataModel model = serializer.GetExtendModel() as
            DefaultSheetDataModel;

            int rowCount = model.RowCount;
            int columnCount = model.ColumnCount;

            // A new matrix collects formulas for every cell, so the model's own cellFormulaTexts
            // is left unchanged.
            SparseMatrix formulas = new SparseMatrix(rowCount, columnCount);
            int row, column;

#pragma warning disable 612, 618
            GrapeCity.Spreadsheet.ReferenceStyle oldReferenceStyle = worksheet.Workbook.WorkbookSet.CalculationEngine.ReferenceStyle;
            worksheet.Workbook.WorkbookSet.CalculationEngine.ReferenceStyle = GrapeCity.Spreadsheet.ReferenceStyle.R1C1;
#pragma warning restore 612, 618

            info.AddValue("DefaultSheetDataModel_saveVersion", serializer.GetSaveVersion());
            info.AddValue("rowCount", rowCount);
            info.AddValue("columnCount", columnCount);
            serializer.SerializeCommonInfo(info, context, (FarPoint.Win.Spread.Model.ReferenceStyle)oldReferenceStyle);
            serializer.SerializeDataSource(info, context);
            serializer.SerializeCustomNames(info, context);
            // Unlike the XML path, custom names and functions are written for every sheet type,
            // with names first.
            serializer.SerializeCustomFunctions(info, context);

#pragma warning disable 612, 618
            // formulas is handed over before any other entries are added, and the stored texts
            // copied below overwrite any cell it filled.
            serializer.SerializeRowColumnFormulas(info, context, formulas);
#pragma warning restore 612, 618

            SparseMatrix formulaTexts = model.cellFormulaTexts;
            if (formulaTexts != null && formulaTexts.DataRows > 0)
            {
                // Copies every stored formula text into formulas. Starting at -1 finds the first
                // row or column, and a return of -1 ends each loop.
                row = formulaTexts.GetNextRow(-1);
                while (row != -1)
                {
                    column = formulaTexts.GetNextColumnAtOrAfter(row, -1);
                    while (column != -1)
                    {
                        formulas[row, column] = formulaTexts[row, column];

                        column = formulaTexts.GetNextColumnAtOrAfter(row, column);
                    }
                    row = formulaTexts.GetNextRow(row);
                }
            }
            // The serializer must implement IExpressionSupport, or this cast throws
            // InvalidCastException.
            IExpressionSupport expressionSupport = (IExpressionSupport)serializer;
            WorksheetDataEnumerator wde = worksheet.CreateDataEnumerator(IncludeContents.CalculatedValues);
            while (wde.MoveNext())
            {
                // Cells that already have an entry, from the copy or from
                // SerializeRowColumnFormulas, are skipped, so stored texts take precedence over
                // the worksheet's formula.
                if (formulas[wde.RowIndex, wde.ColumnIndex] == null)
                {
                    GrapeCity.CalcEngine.RangeReference arrayRange;
                    bool isArray, ignoreFormula;
                    arrayRange = new GrapeCity.CalcEngine.RangeReference();
                    string formula;
                    formula = worksheet.GetFormula(wde.RowIndex, wde.ColumnIndex, out isArray, out arrayRange, true, out ignoreFormula);
                    if (!ignoreFormula)
                    {
                        if (isArray)
                        {
                            // As in the XML path, an array formula is stored once, at the top-left
                            // cell of its range, as an A1 FormulaEntry (the text is asked for in A1).
                            if (wde.RowIndex == arrayRange.Row && wde.ColumnIndex == arrayRange.Column)
                            {
                                formulas[wde.RowIndex, wde.ColumnIndex] =
                                    new DefaultSheetDataModel.FormulaEntry(formula, FarPoint.Win.Spread.Model.ReferenceStyle.A1,
                                    isArray, arrayRange);
                            }
                        }
                        else
                        {
                            // Non-array formulas are taken from expressionSupport, not from the
                            // text GetFormula returned.
                            formulas[wde.RowIndex, wde.ColumnIndex] = expressionSupport.GetFormula(wde.RowIndex, wde.ColumnIndex);
                        }
                    }
                }
            }

            info.AddValue("rowErrorTexts", model.rowErrorTexts != null ? model.rowErrorTexts : null);

            // Cell values are copied into a fresh matrix, which is stored as null when the copy
            // produced no rows.
            SparseMatrix cloneableModel = new SparseMatrix(rowCount, columnCount);
            serializer.CopyDatasFromWorksheet(cloneableModel, true);

            info.AddValue("cellValues", cloneableModel.DataRows != 0 ? cloneableModel : null);
            cloneableModel = null;

            // Each matrix is stored only if it has data rows; a missing or empty one is stored as
            // null, so a reader sees null in both cases.
            info.AddValue("cellFormulas", formulas != null && formulas.DataRows != 0 ? formulas : null);
            info.AddValue("cellNotes", model.cellNotes != null && model.cellNotes.DataRows != 0 ? model.cellNotes : null);
            info.AddValue("cellTags", model.cellTags != null && model.cellTags.DataRows != 0 ? model.cellTags : null);
            info.AddValue("cellErrorTexts", model.cellErrorTexts != null && model.cellErrorTexts.DataRows != 0 ? model.cellErrorTexts : null);

            // The style is put back here, before the finally block restores the syntax setting,
            // the culture and the local-support flag.
            worksheet.Workbook.WorkbookSet.CalculationEngine.ReferenceStyle = oldReferenceStyle;
        }
        finally
        {
            formulaEngine.SetIsRequiredFullSyntax(oldRequiredFullSyntax);
            GrapeCity.CalcEngine.FormulaEngine.RestoreDefaultCulture();
            LocalSupport.ignoreLocalSupport = oldIgnoreLocalSupport;
        }
    }

    public static byte[] SerializeToBytes<T>(T value)
    {
        MemoryStream memoryStream = new MemoryStream();
        DataContractSerializer dcs = new DataContractSerializer(typeof(T));
        // Any exception thrown while writing, for example for a type DataContractSerializer cannot
        // handle, is swallowed and null is returned, so callers must check for null.
        try
        {
            dcs.WriteObject(memoryStream, value);
            memoryStream.Seek(0, SeekOrigin.Begin);

            return memoryStream.ToArray();
        }
        catch
        {
        }

        return null;
    }

    /// <summary>
    /// Unlike SerializeToBytes, errors propagate. Null bytes throw from the MemoryStream
    /// constructor, and invalid XML or a root element that does not match T throws from ReadObject,
    /// whose true argument turns on that name check. Default-constructed reader quotas apply.
    /// </summary>
    public static T DeserializeFromBytes<T>(byte[] bytes)
    {
        using (var ms = new System.IO.MemoryStream(bytes))
        using (var reader = System.Xml.XmlDictionaryReader.CreateTextReader(ms, new System.Xml.XmlDictionaryReaderQuotas()))
        {
            var dcs = new System.Runtime.Serialization.DataContractSerializer(typeof(T));
            return (T)dcs.ReadObject(reader, true);
        }
    }
}

namespace System.Drawing
{
    /// <summary>
    /// Marker attribute with no members, allowed only at assembly level.
    /// </summary>
    [ AttributeUsage( AttributeTargets.Assembly ) ]
    class BitmapSuffixInSameAssemblyAttribute : Attribute
    {
        public BitmapSuffixInSameAssemblyAttribute() { }
    }
}
