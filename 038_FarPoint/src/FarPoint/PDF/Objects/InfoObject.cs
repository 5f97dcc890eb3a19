using System;

namespace FarPoint.PDF.Objects
{
    /// <summary>
    /// Represents a Info object.
    /// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class InfoObject : PDFObject
	{
		internal InfoObject() {
            Dictionary    = new DictionaryObject();
			CreationDate  = System.DateTime.Now;
		}
		
		/// <summary>
		/// Return ToString
		/// </summary>
		public override string ToString()
		{
			return base.ToString() + "(Info)";
		}

		/// <summary>
		/// Gets or sets Title
		/// </summary>
		public string Title {
			get { return GetString("Title"); }
			set { Set("Title", value); }
		}

		/// <summary>
		/// Gets or sets Author
		/// </summary>
		public string Author {
			get { return GetString("Author"); }
			set { Set("Author", value); }
		}

		/// <summary>
		/// Gets or sets Subject
		/// </summary>
		public string Subject {
			get { return GetString("Subject"); }
			set { Set("Subject", value); }
		}

		/// <summary>
		/// Gets or sets Creator
		/// </summary>
		public string Creator {
			get { return GetString("Creator"); }
			set { Set("Creator", value); }
		}

		/// <summary>
		/// Gets or sets Producer
		/// </summary>
		public string Producer {
			get { return GetString("Producer"); }
			set { Set("Producer", value); }
		}

		/// <summary>
		/// Gets or sets CreationDate
		/// </summary>
		public System.DateTime CreationDate {
            // The stored value is in PDF date form, so it is parsed with the same pattern Set
            // writes.
            get { return System.DateTime.ParseExact(((StringObject)Get("CreationDate")).Value, "'D':yyyyMMddHHmmss", null); }
			set { Set("CreationDate", value); }
		}

		/// <summary>
		/// Get a value
		/// </summary>
		protected object Get(string item) {
			object tmp=m_Dictionary[item];
			if(tmp!=null) return tmp;
			// A missing entry reads as an empty string, so CreationDate cannot parse it once it is
			// removed.
			return "";
		}

		private string GetString(string item) {
			object tmp = Get(item);
			StringObject so = tmp as StringObject;
			return so != null ? so.Value : (string)tmp;
		}

		/// <summary>
		/// Set a value
		/// </summary>
		protected void Set(string item, object val) {
            // Setting null removes the entry rather than storing an empty value.
            if (val == null) {
                m_Dictionary.Remove(item);
                return;
            }

            if (val is System.DateTime) {
                // Dates are written in PDF date form, e.g. D:20240131093000, with no time zone
                // part.
                m_Dictionary[item] = new StringObject(((DateTime)val).ToString("D:yyyyMMddHHmmss"), Number);
                return;
            }
            m_Dictionary[item] = new StringObject(val.ToString(), Number);
		}
	}
}
