using System;
using System.Collections;

namespace FarPoint.Win
{
    /// <summary>
    /// Represents a collection of combobox captions
    /// </summary>
    public class CaptionsArrayList
    {
        /// <summary>
        /// Holds an independent copy of any list passed in, so later changes to the source list
        /// don't show here.
        /// </summary>
        private ArrayList _captions;
        #region <Ctor> CaptionsList
        /// <summary>
        /// Initializes a new instance of the <see cref="CaptionsArrayList" /> class.
        /// </summary>
        public CaptionsArrayList()
        {
            _captions = new ArrayList();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CaptionsArrayList" /> class.
        /// </summary>
        /// <param name="captions">Comboboxlist of captions.</param>
        /// <param name="listName">A string that represents the name of the List.</param>
        public CaptionsArrayList(ArrayList captions, string listName)
            : this()
        {
            // A null list keeps the empty list made by the default constructor.
            if (captions != null)
            {
                _captions = new ArrayList(captions);
            }
            _listName = listName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CaptionsArrayList" /> class.
        /// </summary>
        /// <param name="listName">A string that represents the name of the List</param>
        public CaptionsArrayList(string listName)
            : this(null, listName)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CaptionsArrayList" /> class
        /// </summary>
        /// <param name="captions">Comboboxlist of captions.</param>
        public CaptionsArrayList(ArrayList captions)
            : this(captions, null)
        {

        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the number of captions
        /// </summary>
        public int Count
        {
            get
            {
                return _captions.Count;
            }
        }

        private string _listName;

        /// <summary>
        /// Gets or sets the caption at the specified index
        /// </summary>
        /// <param name="index">Index location of the caption</param>
        /// <returns>The caption</returns>
        public string this[int index]
        {
            get
            {
                // An out-of-range index returns null instead of throwing; a negative index still
                // reaches the list and throws.
                if (Count == 0 || index >= Count)
                {
                    return null;
                }
                return (string)_captions[index];
                
            }
            // Setting inserts rather than replaces: every later caption shifts up by one. index ==
            // Count appends, and a larger index is ignored.
            set
            {
                if (index > Count)
                {
                    return;
                }
                _captions.Insert(index, value);                
            }
        }

        /// <summary>
        /// Gets or sets the List of captions
        /// </summary>
        public ArrayList List
        {
            get
            {
                return _captions;
            }
            // Stores a shallow clone of the given list, so a null value throws. The Clear call
            // empties the old list object, and any holder of the List getter's earlier result sees
            // it emptied.
            set
            {
                ArrayList copy = (ArrayList)value.Clone();
                if (_captions == null)
                {
                    _captions = new ArrayList();
                }
                else
                {
                    _captions.Clear();
                }
                _captions = copy;
            }
        }
        #endregion

        #region Operations

        /// <summary>
        /// Finds a caption given the name
        /// </summary>
        /// <param name="captionName">Name to be found</param>
        /// <returns>String that represents the caption</returns>
        public string Find(string captionName)
        {
            for (int i = 0; i < _captions.Count; i++)
            {
                // Ordinal match. A null caption in the list throws here, and the stored string is
                // returned, not the argument.
                if (((string)_captions[i]).Equals(captionName))
                {
                    return (string)_captions[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Adds a caption to the collection
        /// </summary>
        /// <param name="caption">Caption to be added</param>
        /// <returns>Index where the caption is added</returns>
        public int Add(string caption)
        {
            // Returns the new position, which is Count - 1 after the add.
            return _captions.Add(caption);
        }

        /// <summary>
        /// Clears all captions from the collection
        /// </summary>
        public void Clear()
        {
            _captions.Clear();
        }

        /// <summary>
        /// Removes the specified caption from the collection
        /// </summary>
        /// <param name="caption">Caption to be removed.</param>
        public void Remove(string caption)
        {
            // Removes only the first equal caption; a missing caption does nothing.
            _captions.Remove(caption);
        }

        /// <summary>
        /// Removes the caption at the specified index
        /// </summary>
        /// <param name="index">Index where to be removed</param>
        public void RemoveAt(int index)
        {
            _captions.RemoveAt(index);
        }

        /// <summary>
        /// Returns an enumerator that iterates through a portion of the collection.
        /// </summary>
        /// <param name="index">A zero-based index that represents the first element at the collection to enumerate</param>
        /// <param name="count">A number that represents the number of elements in the collection to enumerate</param>
        /// <returns>An IEnumerator for a repetitive block of instructions.</returns>
        public IEnumerator GetEnumerator(int index, int count)
        {
            // Throws when index or count fall outside the list.
            return _captions.GetEnumerator(index, count);
        }

        /// <summary>
        /// Returns an enumerator that iterates through the colelction
        /// </summary>
        /// <returns>An IEnumerator</returns>
        public IEnumerator GetEnumerator()
        {
            return _captions.GetEnumerator();
        }

        /// <summary>
        /// Creates a shallow copy of the collection
        /// </summary>
        /// <returns>A CaptionsArrayList</returns>
        public CaptionsArrayList Clone()
        {
            // The constructor copies the list, so the clone does not share its backing list with
            // this one, but the caption strings are shared.
            return new CaptionsArrayList(_captions, _listName);
        }
        #endregion

    }
}
