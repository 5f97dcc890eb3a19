/*
 * A serializable inset of four integer edges that the designer shows as an expandable object. It
 * writes itself as XML attributes and reads them back, and every property set calls
 * NamedStyleCollection.IncreaseStyleInfoVersion.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Xml;
using System.Web.UI;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
	[Serializable, TypeConverter(typeof(ExpandableObjectConverter))]
	public class Inset : ISerializeSupport
	{
		private int left;
		private int top;
		private int right;
		private int bottom;

		/// <summary>
		/// All edges start at 0, which IsEmpty reports as empty.
		/// </summary>
		public Inset()
		{
		}

		/// <summary>
		/// Arguments come in left, top, right, bottom order, which differs from the attribute order
		/// Serialize writes; the fields are set directly, so this constructor does not bump the
		/// style-info version.
		/// </summary>
		public Inset(int left, int top, int right, int bottom)
		{
			this.left = left;
			this.top = top;
			this.right = right;
			this.bottom = bottom;
		}

		[DefaultValue(0), FpDescription("Inset.Left"), NotifyParentProperty(true)]
		public int Left
		{
			get
			{
				return left;
			}
			set
			{
				left = value;
				// The shared style-info version is bumped on every assignment, even when the value
				// is unchanged.
				NamedStyleCollection.IncreaseStyleInfoVersion();
			}
		}

		[DefaultValue(0), FpDescription("Inset.Top"), NotifyParentProperty(true)]
		public int Top
		{
			get
			{
				return top;
			}
			set
			{
				top = value;
				NamedStyleCollection.IncreaseStyleInfoVersion();
			}
		}

		[DefaultValue(0), FpDescription("Inset.Right"), NotifyParentProperty(true)]
		public int Right
		{
			get
			{
				return right;
			}
			set
			{
				right = value;
				NamedStyleCollection.IncreaseStyleInfoVersion();
			}
		}

		[DefaultValue(0), FpDescription("Inset.Bottom"), NotifyParentProperty(true)]
		public int Bottom
		{
			get
			{
				return bottom;
			}
			set
			{
				bottom = value;
				NamedStyleCollection.IncreaseStyleInfoVersion();
			}
		}

		// Equals Method
		public bool Equals(Inset inset)
		{
			// Compares the four edges by value; this overload does not override object.Equals.
			return (this.Bottom == inset.Bottom && this.Left == inset.Left
				&& this.Right == inset.Right && this.Top == inset.Top);
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool IsEmpty
		{
			get
			{
				if (left == 0 && top == 0 && right == 0 && bottom == 0)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Writes all four edges as attributes, zeros included, and returns true.
		/// </summary>
		public bool Serialize(XmlTextWriter w)
		{
			w.WriteAttributeString("Bottom", Bottom.ToString());
			w.WriteAttributeString("Left", Left.ToString());
			w.WriteAttributeString("Right", Right.ToString());
			w.WriteAttributeString("Top", Top.ToString());
			return true;
		}

		/// <summary>
		/// Each attribute is read only when present, so absent ones keep their current values;
		/// values go through the properties and therefore bump the style-info version, and text
		/// that XmlConvert.ToInt32 cannot parse throws.
		/// </summary>
		public bool Deserialize(XmlNodeReader r)
		{
			if (r.MoveToAttribute("Bottom"))
			{
				this.Bottom = XmlConvert.ToInt32(r.Value);
			}
			if (r.MoveToAttribute("Left"))
			{
				this.Left = XmlConvert.ToInt32(r.Value);
			}
			if (r.MoveToAttribute("Right"))
			{
				this.Right = XmlConvert.ToInt32(r.Value);
			}
			if (r.MoveToAttribute("Top"))
			{
				this.Top = XmlConvert.ToInt32(r.Value);
			}
			return true;
		}

		public override string ToString()
		{
			// Returns only the type name, Inset, not the edge values.
			return GetType().Name;
		}

	}
}
