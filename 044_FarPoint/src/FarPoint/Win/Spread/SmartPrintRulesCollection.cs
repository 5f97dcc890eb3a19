using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Data;
using FarPoint.Win.Spread.Design;
using System.Drawing.Design;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// SmartPrintRulesCollection defines smart print rules on how the spreadsheet is to be printed.
    /// </summary>
    [Editor(typeof(SmartPrintRulesCollectionEditor), typeof(UITypeEditor))]
    [Serializable]
    public class SmartPrintRulesCollection : System.Collections.ICollection, System.Collections.IList
    {
        /// <summary>
        /// Created lazily by _list so a collection rebuilt without running the constructor still
        /// gets a list instead of null.
        /// </summary>
        private System.Collections.ArrayList list;

        private System.Collections.ArrayList _list
        {
            get
            {
                if (list == null)
                {
                    list = new System.Collections.ArrayList();
                }
                return list;
            }
            set
            {
                list = value;
            }
        }
        /// <summary>
        /// Creates a new SmartPrintRulesCollection.
        /// </summary>
        public SmartPrintRulesCollection()
        {
            _list = new System.Collections.ArrayList();
        }
        /// <summary>
        /// Gets the count.
        /// </summary>
        public int Count
        {
            get
            {
                return _list.Count;
            }
        }
        public bool IsSynchronized
        {
            get
            {
                return false;
            }
        }
        public object SyncRoot
        {
            get
            {
                return this;
            }
        }
        /// <summary>
        /// Copies the rules to the specified list.
        /// </summary>
        /// <param name="array">The list that is the destination of the copied rules.</param>
        /// <param name="index">The zero-based index in array at which copying begins.</param>
        public void CopyTo(System.Collections.ArrayList array, int index)
        {
            // The destination must already have at least index plus Count slots; ArrayList
            // indexing does not grow the list, so a short destination throws.
            int max = Count;
            for (int i = 0; i < max; i++)
            {
                array[index++] = this[i];
            }
        }
        public void CopyTo(Array array, int index)
        {
            int max = Count;
            for (int i = 0; i < max; i++)
            {
                array.SetValue(this[i], index++);
            }
        }
        public bool IsFixedSize
        {
            get
            {
                return false;
            }
        }
        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Only SmartPrintRule instances are accepted; a null value has no type to report, so it
        /// fails before the message is built.
        /// </summary>
        public int Add(object value)
        {
            if (value is SmartPrintRule)
            {
                return _list.Add(value);
            }
            else
            {
                throw new System.ArgumentException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.SmartPrintRuleRequired"), value.GetType().ToString()));
            }
        }
        /// <summary>
        /// Adds a SmartPrintRule to the SmartPrintRulesCollection.
        /// </summary>
        /// <param name="value">SmartPrintRule</param>
        /// <returns>Returns an Integer.</returns>
        public int Add(SmartPrintRule value)
        {
            // The typed overload adds without any check, so null can be stored this way.
            return _list.Add(value);
        }
        /// <summary>
        /// Removes all print rules from the collection.
        /// </summary>
        public void Clear()
        {
            _list.Clear();
        }


        public bool Contains(object value)
        {
            return _list.Contains(value);
        }

        /// <summary>
        /// Determines whether the specified SmartPrintRule object is in the SmartPrintRulesCollection.
        /// </summary>
        /// <param name="value">Specifies SmartPrintRule.</param>
        /// <returns>Returns bool.</returns>
        public bool Contains(SmartPrintRule value)
        {
            return _list.Contains(value);
        }

        public int IndexOf(object value)
        {
            return _list.IndexOf(value);
        }
        /// <summary>
        /// Determines the index of the specified smart print rule in the collection of print rules.
        /// </summary>
        /// <param name="value">The SmartPrintRule object to locate the index.</param>
        /// <returns>Returns an Integer.</returns>
        public int IndexOf(SmartPrintRule value)
        {
            return _list.IndexOf(value);
        }

        /// <summary>
        /// The untyped Insert does not check the item type, unlike Add and the IList indexer, so
        /// any object can enter and the typed indexer then fails its cast on read.
        /// </summary>
        public void Insert(int index, object value)
        {
            _list.Insert(index, value);
        }
        /// <summary>
        /// Inserts a print rule into the collection of print rules of the spreadsheet.
        /// </summary>
        /// <param name="index">index</param>
        /// <param name="value">The print rule to insert.</param>
        public void Insert(int index, SmartPrintRule value)
        {
            _list.Insert(index, value);
        }
        /// <summary>
        /// Removes a print rule from the collection of print rules of the spreadsheet.
        /// </summary>
        /// <param name="value">Specifies print rule to be removed.</param>
        public void Remove(SmartPrintRule value)
        {
            _list.Remove(value);
        }

        public void Remove(object value)
        {
            _list.Remove(value);
        }
        /// <summary>
        /// Removes a print rule from the collection of print rules of the spreadsheet.
        /// </summary>
        /// <param name="index">The index number of the specified print rule to be deleted.</param>
        public void RemoveAt(int index)
        {
            _list.RemoveAt(index);
        }

        object System.Collections.IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                // Rejects non-rule values before storing; a null value fails before the message is
                // built.
                if (value is SmartPrintRule)
                {
                    this[index] = (SmartPrintRule)value;
                }
                else
                {
                    throw new System.ArgumentException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.SmartPrintRuleRequired"), value.GetType().ToString()));
                }
            }
        }
        /// <summary>
        /// Determines the SmartPrintRule of SmartPrintRulesCollectiono at the specified index.
        /// </summary>
        /// <param name="index">Values to be in invalid range are as follows: less than 0, greater than or equal to Count.</param>
        /// <returns>SmartPrintRule</returns>
        public SmartPrintRule this[int index]
        {
            get
            {
                // The cast throws if a non-rule object was stored through the untyped Insert.
                return (SmartPrintRule)_list[index];
            }
            set
            {
                _list[index] = value;
            }
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return _list.GetEnumerator();
        }
    }
}
