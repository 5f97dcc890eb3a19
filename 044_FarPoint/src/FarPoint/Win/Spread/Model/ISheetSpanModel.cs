using System.Collections;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>Represents a sheet span model.</summary>
	public interface ISheetSpanModel
    {
        ///<summary>Checks whether the specified model is empty.</summary>
        bool IsEmpty();

        ///<summary>Gets the default enumeartor.</summary>
        IEnumerator GetEnumerator(int row, int column, int rowCount, int columnCount);

        ///<summary>
        /// Adds the range specified to the <see cref="T:FarPoint.Win.Spread.Model.ISheetSpanModel"/>.
        ///</summary>
        bool Add(int row, int column, int rowCount, int columnCount);
        ///<summary>
        /// Removes the range its top left coordinate specified from
        /// the <see cref="T:FarPoint.Win.Spread.Model.ISheetSpanModel"/>.
        ///</summary>
        void Remove(int row, int column);
        ///<summary>
        /// Searches over the object to return the range at the specified coordinate.
        ///</summary>
        CellRange Find(int row, int column);
        ///<summary>Empties the <see cref="T:FarPoint.Win.Spread.Model.ISheetSpanModel"/>.</summary>
        void Clear();

        ///<summary>Occurs when this object has changed in some way.</summary>
        event SheetSpanModelEventHandler Changed;
    }
}
