using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;

namespace FarPoint.PDF.Drawing.EMF.Records
{
	/// <summary>
	/// Base of the EMF records: the record type and size, and the fixed fields that follow them.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class Record
	{
		/// <summary>
		/// A 32-bit unsigned integer that identifies the record type.
		/// </summary>
		public RecordType iType;
		/// <summary>
		/// A 32-bit unsigned integer that defines the size of the record in bytes.
		/// </summary>
		public uint nSize;

		// 型ごとの読み込み対象フィールド（基底クラスから宣言順）
		private static readonly Hashtable s_Fields = new Hashtable();

		/// <summary>
		/// Reads the public value fields in declaration order, those of the base class first.
		/// Arrays and other reference fields are left to the derived readers.
		/// </summary>
		/// <param name="buf">Data buffer.</param>
		/// <param name="pos">Starting point for reading data.</param>
		/// <param name="len">Data length.</param>
		/// <returns>Read data length.</returns>
		public virtual int Read(byte[] buf, int pos, int len)
		{
			int readLen = 0;
			foreach (FieldInfo f in GetRecordFields(GetType()))
			{
				object value;
				int tmp = ReadValue(f.FieldType, buf, pos, len, out value);
				f.SetValue(this, value);
				pos += tmp;
				len -= tmp;
				readLen += tmp;
			}
			return readLen;
		}

		/// <summary>
		/// Plays the record on the PDF drawing surface. Records that change nothing on the surface
		/// keep this empty body.
		/// </summary>
		public virtual void Play(FarPoint.PDF.Drawing.Graphics g)
		{
		}

		private static FieldInfo[] GetRecordFields(Type type)
		{
			lock (s_Fields)
			{
				FieldInfo[] fields = (FieldInfo[])s_Fields[type];
				if (fields == null)
				{
					ArrayList chain = new ArrayList();
					for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					{
						chain.Insert(0, t);
					}
					ArrayList list = new ArrayList();
					foreach (Type t in chain)
					{
						FieldInfo[] declared = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
						Array.Sort(declared, (a, b) => a.MetadataToken.CompareTo(b.MetadataToken));
						foreach (FieldInfo f in declared)
						{
							if (f.FieldType.IsValueType)
							{
								list.Add(f);
							}
						}
					}
					fields = (FieldInfo[])list.ToArray(typeof(FieldInfo));
					s_Fields[type] = fields;
				}
				return fields;
			}
		}

		private static int ReadValue(Type type, byte[] buf, int pos, int len, out object value)
		{
			Type t = type.IsEnum ? Enum.GetUnderlyingType(type) : type;
			int size;
			if (t == typeof(int)) { value = BitConverter.ToInt32(buf, pos); size = 4; }
			else if (t == typeof(uint)) { value = BitConverter.ToUInt32(buf, pos); size = 4; }
			else if (t == typeof(short)) { value = BitConverter.ToInt16(buf, pos); size = 2; }
			else if (t == typeof(ushort)) { value = BitConverter.ToUInt16(buf, pos); size = 2; }
			else if (t == typeof(float)) { value = BitConverter.ToSingle(buf, pos); size = 4; }
			else if (t == typeof(byte)) { value = buf[pos]; size = 1; }
			else if (typeof(IRecordField).IsAssignableFrom(type))
			{
				IRecordField field = (IRecordField)Activator.CreateInstance(type);
				size = field.Read(buf, pos, len);
				value = field;
				return size;
			}
			else
			{
				throw new NotSupportedException("Unsupported record field type: " + type.Name);
			}
			if (type.IsEnum)
			{
				value = Enum.ToObject(type, value);
			}
			return size;
		}
	}
}
