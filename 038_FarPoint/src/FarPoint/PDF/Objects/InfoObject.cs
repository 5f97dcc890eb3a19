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
			get { return (string)Get("Title"); }
			set { Set("Title", value); }
		}

		/// <summary>
		/// Gets or sets Author
		/// </summary>
		public string Author {
			get { return (string)Get("Author"); }
			set { Set("Author", value); }
		}

		/// <summary>
		/// Gets or sets Subject
		/// </summary>
		public string Subject {
			get { return (string)Get("Subject"); }
			set { Set("Subject", value); }
		}

		/// <summary>
		/// Gets or sets Creator
		/// </summary>
		public string Creator {
			get { return (string)Get("Creator"); }
			set { Set("Creator", value); }
		}

		/// <summary>
		/// Gets or sets Producer
		/// </summary>
		public string Producer {
			get { return (string)Get("Producer"); }
			set { Set("Producer", value); }
		}

		/// <summary>
		/// Gets or sets CreationDate
		/// </summary>
		public System.DateTime CreationDate {
            // The stored value is in PDF date form, so this parse depends on DateTime.Parse
            // accepting that text.
            get { return System.DateTime.Parse(((StringObject)Get("CreationDate")).Value); }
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
