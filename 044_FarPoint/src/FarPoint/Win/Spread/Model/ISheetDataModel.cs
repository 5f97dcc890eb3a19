namespace FarPoint.Win.Spread.Model
{
    /// <summary>Represents a sheet data model.</summary>
	public interface ISheetDataModel
    {
        ///<summary>Gets or sets the number of columns in the <see cref="T:FarPoint.Win.Spread.Model.ISheetDataModel"/>.</summary>
        int ColumnCount { get; set; }
        ///<summary>Gets or sets the number of rows in the <see cref="T:FarPoint.Win.Spread.Model.ISheetDataModel"/>.</summary>
        int RowCount { get; set; }

        ///<summary>
        /// Returns a value indicating whether a specified row contains values.
        /// <para>To optimize performance, this method ignores objects that implment
        /// <see cref="T:FarPoint.Win.Spread.Model.IExpressionConsumer"/>.</para>
        ///</summary>
        bool IsRowUsed(int row);

        ///<summary>
        /// Checks whether the <see cref="T:FarPoint.Win.Spread.Model.ISheetDataModel"/> model is empty;
        /// that is, whether all the cells in the model are empty.
        ///</summary>
        bool IsEmpty();

        ///<summary>Checks whether the specified cell is editable.</summary>
        bool IsEditable(int row, int column);

        ///<summary>Gets the value in the specified cell.</summary>
        object GetValue(int row, int column);
        ///<summary>Sets a new <paramref name="value"/> to the specified cell.</summary>
        void SetValue(int row, int column, object value);

        ///<summary>Gets the note in the specified cell.</summary>
        string GetNote(int row, int column);
        ///<summary>Sets a new note <paramref name="value"/> to the specified cell.</summary>
        void SetNote(int row, int column, string value);

        ///<summary>Gets the value in the specified object that can be saved in each cell.</summary>
        object GetTag(int row, int column);
        ///<summary>Sets a new object <paramref name="value"/> in the specified cell.</summary>
        void SetTag(int row, int column, object value);

        ///<summary>
        /// Occurs when the <see cref="T:FarPoint.Win.Spread.Model.ISheetDataModel"/> has changed
        /// in some way that is not related to changes to the
        /// <see cref="P:FarPoint.Win.Spread.Model.ISheetSelectionModel.Selection"/>
        /// </summary>
        event SheetDataModelEventHandler Changed;
    }
}
