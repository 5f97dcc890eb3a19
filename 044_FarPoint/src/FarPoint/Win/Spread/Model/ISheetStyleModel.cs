namespace FarPoint.Win.Spread.Model
{
    /// <summary>Represents a sheet style model.</summary>
	public interface ISheetStyleModel
    {
        ///<summary>Checks whether the specified model is empty.</summary>
        bool IsEmpty();

        ///<summary>Gets the composite style.</summary>
        StyleInfo GetCompositeInfo(int row, int column, int altIndex, StyleInfo destInfo);
        ///<summary>Gets the style specified to the cell.</summary>
        StyleInfo GetDirectInfo(int row, int column, StyleInfo destInfo);
        ///<summary>Gets the style specified to the alternate row.</summary>
        StyleInfo GetDirectAltRowInfo(int index, StyleInfo destInfo);
        ///<summary>Sets the style to the cell.</summary>
        void SetDirectInfo(int row, int column, StyleInfo info);
        ///<summary>Sets the style to the alternate row.</summary>
        void SetDirectAltRowInfo(int index, StyleInfo info);

        ///<summary>Gets or sets the number of alternate rows.</summary>
        int AltRowCount { get; set; }

        ///<summary>
        /// Returns a value indicating whether a specified row contains values.
        /// <para>To improve the performance, the objects that implment <see cref="T:FarPoint.Win.Spread.Model.IExpressionConsumer"/>
        /// are excluded.</para>
        ///</summary>
        bool IsRowUsed(int row);

        ///<summary>Occurs when this object has changed in some way.</summary>
        event SheetStyleModelEventHandler Changed;
    }
}
