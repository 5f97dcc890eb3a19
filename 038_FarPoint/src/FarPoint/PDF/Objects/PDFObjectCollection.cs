/*
 * Holds PDF objects in insertion order and looks them up by their object number rather than by
 * list position. When a shared number source is given, Add gives each unnumbered object the next
 * number from it, and Numbering renumbers all entries from 1 and moves the source to the count so
 * later additions follow on. FindObject and FindObjects match an exact type or any of its base
 * classes.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace FarPoint.PDF.Objects
{
	/// <summary>
	/// This class represents the collection of PDFObject.
	/// </summary>
    [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class PDFObjectCollection : CollectionBase
    {
        private ObjectNumberSource m_Counter;
        string m_Version = 1.4f.ToString("F");
        float m_VersionNumver = 1.4f;

        internal PDFObjectCollection()
        {
        }

        internal PDFObjectCollection(ObjectNumberSource counter)
        {
            m_Counter = counter;
        }

        /// <summary>
        /// Scans for a matching Number and returns null when none matches; if numbers repeat, the
        /// first match wins.
        /// </summary>
        public PDFObject this[int idx]
        {
            get
            {
                foreach (PDFObject o in base.InnerList)
                {
                    if (o.Number == idx) return o;
                }
                return null;
            }
        }

        public string Version
        {
            get { return m_Version; }
            set
            {
                m_Version = value;
                // Keeps the numeric copy in step with the string; if float.Parse cannot read the
                // text, it throws after m_Version has already been replaced.
                m_VersionNumver = float.Parse(m_Version);
            }
        }

        public float VersionNumver { get { return m_VersionNumver; } }

        internal ObjectNumberSource Counter
        {
            get { return m_Counter; }
        }

        /// <summary>
        /// The new object keeps the old one's list position; nothing changes when no object has
        /// that number.
        /// </summary>
        internal void ChangeObject(int idx, PDFObject obj)
        {
            int i = 0;
            while (i < base.InnerList.Count)
            {
                if (((PDFObject)base.InnerList[i]).Number == idx) break;
                i++;
            }
            if (i < base.InnerList.Count) base.InnerList[i] = obj;
        }

        public int Add(PDFObject obj)
        {
            // A null object is skipped and reports index 0, the same as a real first item.
            if (obj == null) return 0;
            if (m_Counter != null)
            {
                if (obj.Number == 0)
                {
                    obj.Number = m_Counter.Next();
                } else
                {
                    // The list size is read before this object is added, so with 3 objects the
                    // source is set to 4.
                    m_Counter.SetCurrent(base.InnerList.Count + 1); 
                }
            }
            return base.InnerList.Add(obj);
        }
        public void Remove(PDFObject obj)
        {
            // Clearing Number lets Add assign a fresh number if the object is added again.
            obj.Number = 0;
            base.InnerList.Remove(obj);
        }

        public PDFObject FindObject(System.Type type)
        {
            foreach (PDFObject obj in base.InnerList)
            {
                System.Type ty = obj.GetType();
                // Walks up the base-class chain, so a base type also matches derived objects;
                // interfaces never match.
                while (ty != null)
                {
                    if (ty == type) return obj;
                    ty = ty.BaseType;
                }
            }
            return null;
        }

        public PDFObject[] FindObjects(System.Type type)
        {
            ArrayList array = new ArrayList();
            foreach (PDFObject obj in base.InnerList)
            {
                System.Type ty = obj.GetType();
                while (ty != null)
                {
                    if (ty == type) array.Add(obj);
                    ty = ty.BaseType;
                }
            }
            return (PDFObject[])array.ToArray(typeof(PDFObject));
        }

        /// <summary>
        /// Example: three objects get 1, 2 and 3, and the source is set to 3.
        /// </summary>
        public void Numbering()
        {
            for (int i = 0; i < base.InnerList.Count;i++ )
            {
                ((PDFObject)base.InnerList[i]).Number = i + 1;
            }
            m_Counter.SetCurrent(base.InnerList.Count); 
        }
    }
}
