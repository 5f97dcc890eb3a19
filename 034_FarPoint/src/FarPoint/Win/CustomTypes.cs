using System.Collections;

namespace FarPoint.Win
{
    /// <summary>
    /// Represents a collection of CustomType objects
    /// </summary>
    public class CustomTypes
    {
        /// <summary>
        /// Has no Add method, so the list stays empty and the enumerators yield nothing.
        /// </summary>
        private ArrayList _customTypes;
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomTypes" /> class
        /// </summary>
        public CustomTypes()
        {
            _customTypes = new ArrayList();
        }

        #region Properties

        /// <summary>
        /// Gets the number of CustomType objects in the collection
        /// </summary>
        public int Count
        {
            get
            {
                return _customTypes.Count;
            }
        }

        #endregion

        #region Operations
        /// <summary>
        /// Clears all CustomType objects from the collection
        /// </summary>
        public void Clear()
        {
            _customTypes.Clear();
        }

        /// <summary>
        /// Removes the CustomType at the specified index
        /// </summary>
        /// <param name="index">The index of the CustomType to be removed</param>
        public void RemoveAt(int index)
        {
            // Throws ArgumentOutOfRangeException for any index outside the list.
            _customTypes.RemoveAt(index);
        }

        /// <summary>
        /// Gets an enumerator that iterates through a portion of the collection
        /// </summary>
        /// <param name="index">A zero-based index that represents the first element in the collection to enumerate</param>
        /// <param name="count">A number that represents the number of elements in the collection to enumerate</param>
        /// <returns>A <see cref="System.Collections.IEnumerator"/> object.</returns>
        public IEnumerator GetEnumerator(int index, int count)
        {
            return _customTypes.GetEnumerator(index, count);
        }

        /// <summary>
        /// Gets an enumerator that iterates through the collection
        /// </summary>
        /// <returns>An IEnumerator</returns>
        public IEnumerator GetEnumerator()
        {
            return _customTypes.GetEnumerator();
        }
        #endregion
    }
}
