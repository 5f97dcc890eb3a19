/*
 * Base of the PDF object types. It holds the object number and a reflection-based CloneTo that
 * copies each non-private instance field onto the target's field of the same name.
 */
using System.ComponentModel;
using System.Reflection;
using static FarPoint.PDF.Objects.PDFObject;

namespace FarPoint.PDF.Objects
{
	[EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
	public class ObjectBase
	{
		protected int m_Number;

		public virtual void CloneTo(ObjectBase obj)
		{
			FieldInfo[] fi = GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			foreach (FieldInfo f in fi)
			{
				// Fields are assigned by value, so reference-type fields end up shared between
				// source and target.
				if (!f.IsPrivate)
				{
					FieldInfo tar = obj.GetType().GetField(f.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					if (tar != null)
					{
						object val = f.GetValue(this);
						tar.SetValue(obj, val);
					}
				}
			}
		}

		public virtual int Number
		{
			get { return m_Number; }
			internal set { m_Number = value; }
		}
	}
}
