namespace FarPoint.Win.Spread.Model
{
    ///<summary>
    ///Supplies the capability to move data in a specified order within a container of data.
    ///</summary>

    public interface IMovable
    {

        ///<summary>
        ///Inserts one or more null values at the specified index.
        ///</summary>
        ///<param name="index">The zero-based index at which to insert the null values.</param>
        ///<param name="count">The count of null values to insert.</param>
        void Add(int index, int count);

        ///<summary>
        ///Removes the items in a specified range of indexes from the model.
        ///</summary>
        ///<param name="index">The zero-based index of the first element to remove.</param>
        ///<param name="count">The number of elements to remove.</param>
        void Remove(int index, int count);

        ///<summary>
        ///Sets null values in the specified range of indexes.
        ///</summary>
        ///<param name="index">The zero-based index of the first element in a range to clear.</param>
        ///<param name="count">The number of elements to clear.</param>
        void Clear(int index, int count);

        ///<summary>
        ///Copies the elements of the specified range of indexes to the specified indexes.
        ///</summary>
        ///<param name="fromIndex">The zero-based index of the first element in a range to copy.</param>
        ///<param name="toIndex">The zero-based index of the first element in a range to copy.</param>
        ///<param name="count">The number of elements to copy.</param>
        void Copy(int fromIndex, int toIndex, int count);

        ///<summary>
        ///Moves the elements of the specified range of indexes to the specified indexes.
        ///</summary>
        ///<param name="fromIndex">The zero-based index of the first element in a range to move.</param>
        ///<param name="toIndex">The zero-based index of the first element in a range to move.</param>
        ///<param name="count">The number of elements to move.</param>
        void Move(int fromIndex, int toIndex, int count);

        ///<summary>
        ///Swaps the elements of the specified range of indexes and the specified indexes.
        ///</summary>
        ///<param name="fromIndex">The zero-based index of the first element in a range to swap.</param>
        ///<param name="toIndex">The zero-based index of the first element in a range to swap.</param>
        ///<param name="count">The number of elements to swap.</param>
        void Swap(int fromIndex, int toIndex, int count);

        ///<summary>
        ///Gets the count of the data.
        ///</summary>
        ///<value>The count of the data.</value>
        int Count { get; }
    }
}
