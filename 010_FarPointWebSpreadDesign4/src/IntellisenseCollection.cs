/*
 * Keeps IntellisenseInfo items in an ArrayList and looks them up by name without regard to case,
 * either by prefix or by exact match. AddRange turns each plain string into an item.
 */
namespace FarPoint.Web.Spread.Design4
{
    using System;
    using System.Collections;

    class IntellisenseCollection : ArrayList
    {
        /// <summary>
        /// Lower-cases both sides and keeps items whose name starts with the word, in stored order;
        /// an empty word matches every item. Example: "ro" matches "RowCount" and "rows".
        /// </summary>
        public IntellisenseCollection FindAll(string word)
        {
            IntellisenseCollection list = new IntellisenseCollection();
            for (int i = 0; i < Count; i++)
            {
                IntellisenseInfo obj = this[i];
                if (obj.Name.ToLower().StartsWith(word.ToLower()))
                    list.Add(obj);
            }

            return list;
             
        }

        /// <summary>
        /// Returns the first item whose name equals the given name ignoring case, or null if there
        /// is none.
        /// </summary>
        public IntellisenseInfo Find(string name)
        {
            IntellisenseCollection list = new IntellisenseCollection();
            for (int i = 0; i < Count; i++)
            {
                IntellisenseInfo obj = this[i];
                if (obj.Name.ToLower().Equals(name.ToLower()))
                {
                    return obj;
                }
               
            }
            return null;
        }

        public new IntellisenseInfo this[int index]
        {
            get
            {
                // Elements that are not IntellisenseInfo come back as null because of the as cast.
                return base[index] as IntellisenseInfo;
            }
            set
            {
                base[index] = value;
            }
        }

        /// <summary>
        /// A null collection adds nothing; duplicate strings each become a separate item.
        /// </summary>
        public void AddRange(System.Collections.Specialized.StringCollection stringCollection)
        {
            if (stringCollection == null)
                return;
            foreach (string  str in stringCollection)
            {
                this.Add(new IntellisenseInfo(str));
            }
        }
    }
}
