namespace FarPoint.Win.Spread.Model
{
    using System.Runtime.Serialization;
    using System.Xml;

    /// <summary>
    /// The data model of a sheet whose cells live in a worksheet: it writes the parts of the data
    /// that the worksheet does not hold (model type, data source, custom names and functions,
    /// row and column formulas, common settings) and hands out what the sheet serializer needs,
    /// for the XML save and for the binary (ISerializable) one.
    /// </summary>
    internal interface ISpreadDataSerializer
    {
        void SerializeModelType(XmlTextWriter w);

        void SerializeDataSource(XmlTextWriter w, bool saveDataSource);

        void SerializeDataSource(SerializationInfo info, StreamingContext context);

        void SerializeCustomNames(XmlTextWriter w);

        void SerializeCustomNames(SerializationInfo info, StreamingContext context);

        void SerializeCustomFunctions(XmlTextWriter w);

        void SerializeCustomFunctions(SerializationInfo info, StreamingContext context);

        void SerializeRowColumnFormulas(XmlTextWriter w);

        void SerializeRowColumnFormulas(SerializationInfo info, StreamingContext context, SparseMatrix saveCellFormulas);

        /// <summary>
        /// Writes the row or column formula that covers the cell, if any.
        /// </summary>
        void SerializeRowColumnFormulaForCell(XmlTextWriter w, int row, int column);

        /// <summary>
        /// Writes the calculation settings, with refStyle, the reference style the workbook had
        /// before the save switched it to R1C1.
        /// </summary>
        void SerializeCommonInfo(XmlTextWriter w, ReferenceStyle refStyle);

        void SerializeCommonInfo(SerializationInfo info, StreamingContext context, ReferenceStyle refStyle);

        /// <summary>
        /// Copies the values (and, unless getValueOnly, the formulas) of the worksheet cells into
        /// tableValue for the binary save.
        /// </summary>
        void CopyDatasFromWorksheet(SparseMatrix tableValue, bool getValueOnly);

        int GetSaveVersion();

        /// <summary>
        /// The model that extends the worksheet data (the bound data model), or null.
        /// </summary>
        object GetExtendModel();

        DataBindingManager GetSpreadWinDataManager();

        GrapeCity.CalcEngine.FunctionResolver GetFunctionResolver();
    }
}
