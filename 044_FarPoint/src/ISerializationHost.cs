/*
 * Serialization contract built mostly from pairs: custom functions, custom names, data source,
 * common info and row/column formulas each have one overload for an XmlTextWriter and one for
 * SerializationInfo with StreamingContext. Other members return a function resolver, a data
 * manager, a save version or an extended model. Two more copy data from a SparseMatrix and write
 * the model type.
 */
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.Win;
using System.Runtime.Serialization;
using System.Xml;

internal interface ISerializationHost
{
    FunctionResolver GetFunctionResolver();

    void SerializeCustomFunctions(XmlTextWriter writer);

    void SerializeCustomFunctions(SerializationInfo info, StreamingContext context);

    void SerializeCustomNames(XmlTextWriter writer);

    void SerializeCustomNames(SerializationInfo info, StreamingContext context);

    void SerializeDataSource(XmlTextWriter writer, bool option);

    void SerializeDataSource(SerializationInfo info, StreamingContext context);

    CustomDataManager GetSpreadWinDataManager();

    void SerializeCommonInfo(XmlTextWriter writer, ReferenceStyle referenceStyle);

    void SerializeCommonInfo(SerializationInfo info, StreamingContext context, ReferenceStyle referenceStyle);

    int GetSaveVersion();

    void SerializeRowColumnFormulas(XmlTextWriter writer);

    /// <summary>
    /// Writes one cell's row/column formula and, unlike its neighbours, has no SerializationInfo
    /// overload.
    /// </summary>
    void SerializeRowColumnFormulaForCell(XmlTextWriter writer, int row, int column);

    void SerializeRowColumnFormulas(SerializationInfo info, StreamingContext context, SparseMatrix matrix);

    object GetExtendModel();

    void CopyDatasFromWorksheet(SparseMatrix matrix, bool option);

    void SerializeModelType(XmlTextWriter writer);
}
