/*
 * PDF object model. PDFObject keeps Value and Dictionary in step, so the dictionary is the same
 * instance as the value whenever the value is a DictionaryObject. Setting Number on a PDFObject or
 * a DictionaryObject writes that number into every ObjectBase stored directly in its dictionary.
 * Each of those setters is virtual, so nested dictionaries pass the number further down. The
 * nested classes model references, arrays, strings and a dictionary that keeps its keys in
 * insertion order. BinaryStreamObject is a stream whose value is raw bytes with no dictionary.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Collections;

namespace FarPoint.PDF.Objects
{
	[EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
	public class PDFObject : ObjectBase, System.IDisposable
	{
		protected object m_Value;   // 値
		protected DictionaryObject m_Dictionary;    // 辞書

        public virtual void Dispose()
		{
		}

        public PDFObject()
        {
        }

		/// <summary>
		/// For example, Number 12 gives "12 0 obj" with generation 0; an unnumbered object gives an
		/// empty string.
		/// </summary>
		public override string ToString()
		{
			if (Number != 0) {
				return Number.ToString() + " 0 obj";
			}
			return "";
		}

		public virtual void Commit()
        {
        }

		public override int Number
		{
			get { return m_Number; }
			// Zero is stored but not propagated to dictionary entries.
			internal set {
                m_Number = value;
                UpdateDictionaryObjectNumber(value);
            }
		}

		public object Value
		{
			get { return m_Value; }
			// Any non-dictionary value clears m_Dictionary, so Dictionary returns null afterwards.
			set {
                m_Value = value;
				// Value に Dictionary が設定された場合はオリジナルの参照を
				// Member の Dicitonary に設定する
				if (value is DictionaryObject)
				{
					m_Dictionary = (DictionaryObject)value;
				}
				else
				{
					m_Dictionary = null;
				}
			}
		}

		public DictionaryObject Dictionary
		{
			get { return m_Dictionary; }
			// Assigns both fields, so setting null clears the value as well.
			set { m_Value = m_Dictionary = value; }
		}

		/// <summary>
		/// Any ObjectBase entry, including a ReferenceObject or ArrayObject, has its own Number
		/// overwritten with this object's number.
		/// </summary>
		private void UpdateDictionaryObjectNumber(int number)
		{
			if (m_Dictionary != null && number != 0)
			{
				foreach (string k in m_Dictionary.Keys)
				{
					object val = m_Dictionary[k];
					if (val is ObjectBase) {
						ObjectBase oBase = val as ObjectBase;
						oBase.Number = number;
					}
				}
			}
		}

		#region Classes
        [EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		public class ReferenceObject : ObjectBase
		{
			protected PDFObject m_Object;
			public ReferenceObject() { }
			public ReferenceObject(PDFObject obj)
			{
				m_Object = obj;
			}
			public PDFObject Object
			{
				get { return m_Object; }
			}
		}

		[EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		public class ArrayObject : ObjectBase
		{
			protected System.Collections.ArrayList m_Values = new System.Collections.ArrayList();
			public ArrayObject() { }
			/// <summary>
			/// Copies the array's elements into the list, so later changes to the passed array are
			/// not seen.
			/// </summary>
			public ArrayObject(object[] vals)
			{
				this.m_Values.AddRange(vals);
			}
			public System.Collections.ArrayList Values
			{
				get { return m_Values; }
			}
		}

		[EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		public class StringObject : ObjectBase
		{
			protected string m_Value;
			protected System.Text.Encoding m_Encoding = Encoding.ASCII;
			public StringObject() { }
			public StringObject(string str, int id)
			{
				m_Value = str;
				m_Number = id;
			}
			public string Value {
				get { return m_Value; }
				set { m_Value = value; }
			}
		}

		[EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		public class DictionaryObject : ObjectBase
		{
			internal ArrayList m_Items = new ArrayList();   // キーの格納用
			protected string m_String = "";             // 文字列表現
			protected Hashtable m_Values = new Hashtable(); // テーブル
			public DictionaryObject() { }

			public object this[string key] {
				get { return m_Values[key]; }
				set
				{
					if (m_Values.ContainsKey(key)) {
						m_Values[key] = value;
					} else {
						m_Items.Add(key);
						m_Values.Add(key, value);
					}
				}
			}

			public System.Collections.ICollection Keys
			{
				get { return m_Items; }
			}
			
			/// <summary>
			/// A missing key is a no-op for both the list and the table.
			/// </summary>
			public void Remove(string key)
			{
				m_Items.Remove(key);
				m_Values.Remove(key);
			}

			public bool ContainsKey(string key)
			{
				return m_Values.ContainsKey(key);
			}

			public void Clear()
			{
				m_Items.Clear();
				m_Values.Clear();
			}

			private void UpdateDictionaryObjectNumber(int number)
			{
				if (number != 0)
				{
					foreach (string k in m_Items)
					{
						object val = m_Values[k];
						if (val is ObjectBase)
						{
							ObjectBase oBase = val as ObjectBase;
							oBase.Number = number;
						}
					}
				}
			}

			public override int Number
			{
				get { return m_Number; }
				internal set
				{
					m_Number = value;
					UpdateDictionaryObjectNumber(value);
				}
			}
		}
		#endregion	// Inner Classes
	}

	[EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
	public class BinaryStreamObject : StreamObject
	{
		public BinaryStreamObject()
		{
			m_FilterType = enum_FilterType.Raw;
			// Clears both the value and the dictionary before the byte constructor sets the value.
			Dictionary = null;
		}
		public BinaryStreamObject(byte[] bytes) : this()
        {
			m_Value = bytes;
        }
		public override void Commit()
		{

		}
    }
}
