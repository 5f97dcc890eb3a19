namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Define the methods that support the data of model changed.
    /// </summary>
    public interface IMovable
    {
        /// <summary>
        /// Adds the specified number of items to the collection at the specified index.
        /// </summary>
        void Add(int index, int count);
        /// <summary>
        /// Removes the specified number of items from the collection at the specified index.
        /// </summary>
        void Remove(int index, int count);
        /// <summary>
        /// Clears the specified number of items from the collection at the specified index.
        /// </summary>
        void Clear(int index, int count);
        /// <summary>
        /// Copies the specified number of items from the collection at the specified index to a new index.
        /// </summary>
        void Copy(int fromIndex, int toIndex, int count);
        /// <summary>
        /// Moves the specified number of items from the collection at the specified index to a new index.
        /// </summary>
        void Move(int fromIndex, int toIndex, int count);
        /// <summary>
        /// Swap the specified number of items from the collection at the specified index to a new index.
        /// </summary>
        void Swap(int fromIndex, int toIndex, int count);
        /// <summary>
        /// Gets the number of items in the collection.
        /// </summary>
        int Count { get; }
    }
}
