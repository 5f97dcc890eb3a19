/*
 * Models a border as an overall color, width and style plus optional overrides for each side, with
 * a 32-bit BitArray recording which of the fifteen values are actually set. Property setters
 * normalize incoming values and keep those flags in step. The writers, Merge, Equals, CSS output
 * and PDF painting consult the flags rather than the stored values. They resolve each side the
 * same way: the side value if defined, else the overall value, else nothing or a default. Painting
 * draws a uniform simple border as one rectangle and anything else side by side under clip
 * regions.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Border
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class Border : ICloneable, ISerializable, ISerializeSupport2, ISerializeSupport, IPdfBorderSupport
	{
		// Member variables
		BitArray PropSet;
		/// <summary>
		/// The side properties hard-code their slot in this order, so BorderColorTop reads index 1
		/// and BorderColorRight index 2. The size and style arrays below share the same layout.
		/// </summary>
		Color[] acrBorderColor = new Color[4];  // Left, Top, Right, Bottom
		/// <summary>
		/// Overall color, used for any side without its own defined color. Color.Empty is the unset
		/// value, though the flag bit, not this value, decides whether it counts.
		/// </summary>
		Color crBorderColor = Color.Empty;
		/// <summary>
		/// -1 marks a size as unset. The size setters reject anything below -1 and clear the flag
		/// when given -1, and ResetAll restores these -1 values.
		/// </summary>
		int[] asBorderSize = new int[4] { -1, -1, -1, -1 }; // Left, Top, Right, Bottom
		/// <summary>
		/// Overall width with the same -1 sentinel as the per-side widths; sides without their own
		/// defined width fall back to it.
		/// </summary>
		int intBorderSize = -1;
		/// <summary>
		/// Default-initialized, so every slot starts at the enum's zero value; ResetAll recreates
		/// the array the same way.
		/// </summary>
		BorderStyle[] asBorderStyle = new BorderStyle[4];
        /// <summary>
        /// Overall style; assigning NotSet through the property clears its flag, so sides then have
        /// no style to fall back to.
        /// </summary>
        BorderStyle objBorderStyle = BorderStyle.NotSet;
        /// <summary>
        /// Maps each property name (column 0) to its short key (column 1). GetObjectDataInternal
        /// and SetObjectData address rows by fixed indices 0 to 14, so reordering rows changes
        /// which value lands under which key. The short keys match those used by GetObjectData and
        /// the serialization constructor.
        /// </summary>
        internal string[,] BorderPropMap = new string[15, 2]
        {
            {"Color", "bc"},
            {"ColorBottom", "bcb"},
            {"ColorLeft", "bcl"},
            {"ColorRight", "bcr"},
            {"ColorTop", "bct"},
            {"Size", "bs"},
            {"SizeBottom", "bsb"},
            {"SizeLeft", "bsl"},
            {"SizeRight", "bsr"},
            {"SizeTop", "bst"},
            {"Style", "by"},
            {"StyleBottom", "byb"},
            {"StyleLeft", "byl"},
            {"StyleRight", "byr"},
            {"StyleTop", "byt"}
        };
        /// <summary>
        /// Set to true only while Serialize2 runs, and by Deserialize when the element carries the
        /// xn attribute. GetTagName and Serialize read it to choose abbreviated names and to emit
        /// that marker.
        /// </summary>
        bool shortName;

		/// <summary>
		/// Default .ctor.
		/// </summary>
		public Border()
		{
			// All 32 flags start false, so a new border reports IsEmpty and defines nothing. The
			// storage fields keep their initializer defaults.
			PropSet = new BitArray(32, false);
		}

		/// <summary>
		/// .ctor for creating a border using just the color,
		/// size defaults to 1 and style defaults to BorderStyle.Solid.
		/// </summary>
		/// <param name="color">Color of the border.</param>
		public Border(Color color) : this(BorderStyle.Solid, color, 1)
		{
		}

		/// <summary>
		/// .ctor for creating a border using a BorderStyle and color,
		/// size defaults to 1.
		/// </summary>
		/// <param name="style">BorderStyle of the border.</param>
		/// <param name="color">Color of the border.</param>
		public Border(BorderStyle style, Color color) : this(style, color, 1)
		{
		}

		/// <summary>
		/// .ctor for creating a border using a BorderStyle, color, and size.
		/// </summary>
		/// <param name="style">BorderStyle of the border.</param>
		/// <param name="color">Color of the border.</param>
		/// <param name="size">Size of the border.</param>
		public Border(BorderStyle style, Color color, short size)
		{
			// The flag array must exist before the setters below run, since each setter writes its
			// flag into it.
			PropSet = new BitArray(32, false);
			// Going through the setters rather than the fields strips alpha, range-checks the size
			// and sets the matching flags. A Color.Empty argument leaves the color undefined, and
			// each value that differs from the field's default calls
			// NamedStyleCollection.IncreaseStyleInfoVersion.
			BorderColor = color;
			// The short size widens to int. A size below -1 is ignored by the setter, leaving
			// BorderSize undefined.
			BorderSize = size;
			BorderStyle = style;
		}


		#region ISerializable Members

		/// <summary>.ctor for Border which is passed a SerializationInfo and a StreamingContext class.</summary>
		/// <param name="info">The SerializationInfo class which contains the data for the instance being deserialized.</param>
		/// <param name="c">The StreamingContext which contains the context of the deserialization.</param>
		protected Border(SerializationInfo info, StreamingContext c)
		{
			// PropSet is restored first because every following read is gated on IsDefined. As a
			// result, only the keys GetObjectData wrote for defined properties are requested.
			PropSet = (BitArray) info.GetValue("PropSet", typeof(BitArray));
			// Assigning through the setters normalizes the value again and sets the same flag that
			// was stored.
			if (IsDefined(BorderProperty.BorderColor)) BorderColor = (Color) info.GetValue("bc", typeof(Color));
			if (IsDefined(BorderProperty.BorderColorBottom)) BorderColorBottom = (Color) info.GetValue("bcb", typeof(Color));
			if (IsDefined(BorderProperty.BorderColorLeft)) BorderColorLeft = (Color) info.GetValue("bcl", typeof(Color));
			if (IsDefined(BorderProperty.BorderColorRight)) BorderColorRight = (Color) info.GetValue("bcr", typeof(Color));
			if (IsDefined(BorderProperty.BorderColorTop)) BorderColorTop = (Color) info.GetValue("bct", typeof(Color));
			// A flagged size is always 0 or more, because the setter rejects values below -1 and
			// flags every value except -1.
			if (IsDefined(BorderProperty.BorderSize)) BorderSize = (int) info.GetValue("bs", typeof(int));
			if (IsDefined(BorderProperty.BorderSizeBottom)) BorderSizeBottom = (int) info.GetValue("bsb", typeof(int));
			if (IsDefined(BorderProperty.BorderSizeLeft)) BorderSizeLeft = (int) info.GetValue("bsl", typeof(int));
			if (IsDefined(BorderProperty.BorderSizeRight)) BorderSizeRight = (int) info.GetValue("bsr", typeof(int));
			if (IsDefined(BorderProperty.BorderSizeTop)) BorderSizeTop = (int) info.GetValue("bst", typeof(int));
			if (IsDefined(BorderProperty.BorderStyle)) BorderStyle = (BorderStyle) info.GetValue("by", typeof(BorderStyle));
			if (IsDefined(BorderProperty.BorderStyleBottom)) BorderStyleBottom = (BorderStyle) info.GetValue("byb", typeof(BorderStyle));
			if (IsDefined(BorderProperty.BorderStyleLeft)) BorderStyleLeft = (BorderStyle) info.GetValue("byl", typeof(BorderStyle));
			if (IsDefined(BorderProperty.BorderStyleRight)) BorderStyleRight = (BorderStyle) info.GetValue("byr", typeof(BorderStyle));
			if (IsDefined(BorderProperty.BorderStyleTop)) BorderStyleTop = (BorderStyle) info.GetValue("byt", typeof(BorderStyle));
		}

		/// <summary>Required for the ISerializable interface.  Populates the SerializaionInfo class with the 
		/// data needed to serizlize the Border.</summary>
		/// <param name="info">The SerializationInfo class which contains the data for the instance being serialized.</param>
		/// <param name="context">The StreamingContext which contains the context of the serialization.</param>
		/// <exception cref="ArgumentNullException">The info parameter is a null reference.</exception>
		[SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter=true), SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// PropSet is written first and unconditionally so the deserializing constructor can
			// decide which keyed values to read.
			info.AddValue("PropSet", PropSet);
			// Keys are the short names from BorderPropMap column 1. Undefined properties are
			// omitted entirely rather than written with default values.
			if (IsDefined(BorderProperty.BorderColor)) info.AddValue("bc", BorderColor);
			if (IsDefined(BorderProperty.BorderColorBottom)) info.AddValue("bcb", BorderColorBottom);
			if (IsDefined(BorderProperty.BorderColorLeft)) info.AddValue("bcl", BorderColorLeft);
			if (IsDefined(BorderProperty.BorderColorRight)) info.AddValue("bcr", BorderColorRight);
			if (IsDefined(BorderProperty.BorderColorTop)) info.AddValue("bct", BorderColorTop);
			if (IsDefined(BorderProperty.BorderSize)) info.AddValue("bs", BorderSize);
			if (IsDefined(BorderProperty.BorderSizeBottom)) info.AddValue("bsb", BorderSizeBottom);
			if (IsDefined(BorderProperty.BorderSizeLeft)) info.AddValue("bsl", BorderSizeLeft);
			if (IsDefined(BorderProperty.BorderSizeRight)) info.AddValue("bsr", BorderSizeRight);
			if (IsDefined(BorderProperty.BorderSizeTop)) info.AddValue("bst", BorderSizeTop);
			if (IsDefined(BorderProperty.BorderStyle)) info.AddValue("by", BorderStyle);
			if (IsDefined(BorderProperty.BorderStyleBottom)) info.AddValue("byb", BorderStyleBottom);
			if (IsDefined(BorderProperty.BorderStyleLeft)) info.AddValue("byl", BorderStyleLeft);
			if (IsDefined(BorderProperty.BorderStyleRight)) info.AddValue("byr", BorderStyleRight);
			if (IsDefined(BorderProperty.BorderStyleTop)) info.AddValue("byt", BorderStyleTop);
		}
		#endregion

        #region ISerializeSupport2 Members

        /// <summary>
        /// Runs Serialize with abbreviated tag names. shortName is switched on only for this call
        /// and back off afterwards, and Serialize then emits an xn attribute so Deserialize knows
        /// to expect short names.
        /// </summary>
        public bool Serialize2(XmlTextWriter w)
        {
            shortName = true;
            bool result = Serialize(w);
            shortName = false;
            return result;
        }

        /// <summary>
        /// Translates a logical name to its XML name. In short mode Style and Top both become t;
        /// they do not clash, because Style is always an attribute and Top always a child element
        /// name. Any other name, and every name in long mode, is returned unchanged.
        /// </summary>
        private string GetTagName(string name)
        {
            if (shortName)
            {
                if (name == "Color")
                    return "c";
                if (name == "Size")
                    return "s";
                if (name == "Style")
                    return "t";
                if (name == "Bottom")
                    return "b";
                if (name == "Top")
                    return "t";
                if (name == "Left")
                    return "l";
                if (name == "Right")
                    return "r";
            }
            return name;
        }

        /// <summary>
        /// Writes attributes onto the element the caller has already opened, so the caller must
        /// call WriteStartElement before and WriteEndElement after. Overall values become
        /// attributes, and each side becomes a child element only when at least one of its three
        /// values is defined. Always returns true.
        /// </summary>
        public bool Serialize(XmlTextWriter w)
        {
            if (shortName)
            {
                // Marker for Deserialize, which checks only that the attribute is present and
                // ignores its value.
                w.WriteAttributeString("xn", "1");
            }
            if (IsDefined(BorderProperty.BorderColor))
                w.WriteAttributeString(GetTagName("Color"), Serializer.SerializeColorValue(BorderColor));
            if (IsDefined(BorderProperty.BorderSize))
                w.WriteAttributeString(GetTagName("Size"), BorderSize.ToString());
            if (IsDefined(BorderProperty.BorderStyle))
                w.WriteAttributeString(GetTagName("Style"), BorderStyle.ToString());
            // Side elements are written in Bottom, Left, Right, Top order. Deserialize matches
            // them by name, so it does not depend on that order.
            if (IsDefined(BorderProperty.BorderColorBottom) ||
                IsDefined(BorderProperty.BorderSizeBottom) ||
                IsDefined(BorderProperty.BorderStyleBottom))
            {
                w.WriteStartElement(GetTagName("Bottom"));
                if (IsDefined(BorderProperty.BorderColorBottom))
                    w.WriteAttributeString(GetTagName("Color"), Serializer.SerializeColorValue(BorderColorBottom));
                if (IsDefined(BorderProperty.BorderSizeBottom))
                    w.WriteAttributeString(GetTagName("Size"), BorderSizeBottom.ToString());
                if (IsDefined(BorderProperty.BorderStyleBottom))
                    w.WriteAttributeString(GetTagName("Style"), BorderStyleBottom.ToString());
                w.WriteEndElement();
            }
            if (IsDefined(BorderProperty.BorderColorLeft) ||
                IsDefined(BorderProperty.BorderSizeLeft) ||
                IsDefined(BorderProperty.BorderStyleLeft))
            {
                w.WriteStartElement(GetTagName("Left"));
                if (IsDefined(BorderProperty.BorderColorLeft))
                    w.WriteAttributeString(GetTagName("Color"), Serializer.SerializeColorValue(BorderColorLeft));
                if (IsDefined(BorderProperty.BorderSizeLeft))
                    w.WriteAttributeString(GetTagName("Size"), BorderSizeLeft.ToString());
                if (IsDefined(BorderProperty.BorderStyleLeft))
                    w.WriteAttributeString(GetTagName("Style"), BorderStyleLeft.ToString());
                w.WriteEndElement();
            }
            if (IsDefined(BorderProperty.BorderColorRight) ||
                IsDefined(BorderProperty.BorderSizeRight) ||
                IsDefined(BorderProperty.BorderStyleRight))
            {
                w.WriteStartElement(GetTagName("Right"));
                if (IsDefined(BorderProperty.BorderColorRight))
                    w.WriteAttributeString(GetTagName("Color"), Serializer.SerializeColorValue(BorderColorRight));
                if (IsDefined(BorderProperty.BorderSizeRight))
                    w.WriteAttributeString(GetTagName("Size"), BorderSizeRight.ToString());
                if (IsDefined(BorderProperty.BorderStyleRight))
                    w.WriteAttributeString(GetTagName("Style"), BorderStyleRight.ToString());
                w.WriteEndElement();
            }
            if (IsDefined(BorderProperty.BorderColorTop) ||
                IsDefined(BorderProperty.BorderSizeTop) ||
                IsDefined(BorderProperty.BorderStyleTop))
            {
                w.WriteStartElement(GetTagName("Top"));
                if (IsDefined(BorderProperty.BorderColorTop))
                    w.WriteAttributeString(GetTagName("Color"), Serializer.SerializeColorValue(BorderColorTop));
                if (IsDefined(BorderProperty.BorderSizeTop))
                    w.WriteAttributeString(GetTagName("Size"), BorderSizeTop.ToString());
                if (IsDefined(BorderProperty.BorderStyleTop))
                    w.WriteAttributeString(GetTagName("Style"), BorderStyleTop.ToString());
                w.WriteEndElement();
            }
            return true;
        }

        /// <summary>
        /// Reads a border written by Serialize or Serialize2, with the reader positioned on the
        /// border element. It returns true on every path; a malformed size surfaces as a
        /// FormatException from XmlConvert.ToInt32.
        /// </summary>
        public bool Deserialize(XmlNodeReader r)
        {
            // clear all properties
            ResetAll();

            // The naming mode comes only from the xn attribute. A border written by Serialize2
            // therefore reads back in short mode, and one written by Serialize in long mode.
            shortName = false;
            if (r.MoveToAttribute("xn"))
                shortName = true;

            // Overall values are attributes on the border element itself, read before moving into
            // its children. An absent attribute leaves the value that ResetAll cleared.
            if (r.MoveToAttribute(GetTagName("Color")))
                BorderColor = Serializer.DeserializeColorValue(r.Value);
            if (r.MoveToAttribute(GetTagName("Size")))
                BorderSize = XmlConvert.ToInt32(r.Value);
            // Style text is parsed by Serializer.DeserializeEnumValue and cast to BorderStyle,
            // mirroring the ToString used when writing.
            if (r.MoveToAttribute(GetTagName("Style")))
                BorderStyle = (BorderStyle)Serializer.DeserializeEnumValue(r.Value, typeof(BorderStyle));

            // A self-closing element has no side children, so the method returns here without
            // reading further nodes.
            if (r.IsEmptyElement)
            {
                return true;
            }

            // Reads every remaining node until the reader reports no more. It acts only on
            // elements whose names match a side tag; text, end elements and other names are passed
            // over.
            while (r.Read())
            {
                XmlNodeType n = r.NodeType;
                switch (n)
                {
                    case XmlNodeType.Element:
                        // Tag names are compared through GetTagName, so the mode chosen above
                        // decides whether b or Bottom is expected.
                        if (r.Name.Equals(GetTagName("Bottom")))
                        {
                            // MoveToAttribute leaves the reader on that attribute, and the next
                            // Read call continues from there to the following node.
                            if (r.MoveToAttribute(GetTagName("Color")))
                                BorderColorBottom = Serializer.DeserializeColorValue(r.Value);
                            if (r.MoveToAttribute(GetTagName("Size")))
                                BorderSizeBottom = XmlConvert.ToInt32(r.Value);
                            if (r.MoveToAttribute(GetTagName("Style")))
                                BorderStyleBottom = (BorderStyle)Serializer.DeserializeEnumValue(r.Value, typeof(BorderStyle));
                        }
                        else if (r.Name.Equals(GetTagName("Left")))
                        {
                            if (r.MoveToAttribute(GetTagName("Color")))
                                BorderColorLeft = Serializer.DeserializeColorValue(r.Value);
                            if (r.MoveToAttribute(GetTagName("Size")))
                                BorderSizeLeft = XmlConvert.ToInt32(r.Value);
                            if (r.MoveToAttribute(GetTagName("Style")))
                                BorderStyleLeft = (BorderStyle)Serializer.DeserializeEnumValue(r.Value, typeof(BorderStyle));
                        }
                        else if (r.Name.Equals(GetTagName("Right")))
                        {
                            if (r.MoveToAttribute(GetTagName("Color")))
                                BorderColorRight = Serializer.DeserializeColorValue(r.Value);
                            if (r.MoveToAttribute(GetTagName("Size")))
                                BorderSizeRight = XmlConvert.ToInt32(r.Value);
                            if (r.MoveToAttribute(GetTagName("Style")))
                                BorderStyleRight = (BorderStyle)Serializer.DeserializeEnumValue(r.Value, typeof(BorderStyle));
                        }
                        else if (r.Name.Equals(GetTagName("Top")))
                        {
                            if (r.MoveToAttribute(GetTagName("Color")))
                                BorderColorTop = Serializer.DeserializeColorValue(r.Value);
                            if (r.MoveToAttribute(GetTagName("Size")))
                                BorderSizeTop = XmlConvert.ToInt32(r.Value);
                            if (r.MoveToAttribute(GetTagName("Style")))
                                BorderStyleTop = (BorderStyle)Serializer.DeserializeEnumValue(r.Value, typeof(BorderStyle));
                        }
                        break;
                    default:
                        break;
                }
            }
            return true;
        }

        #endregion

        /// <summary>
        /// The default overload produces short keys, matching the column 1 default of
        /// SetObjectData(Hashtable).
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        internal Hashtable GetObjectDataInternal()
        {
            return GetObjectDataInternal(true);
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        internal Hashtable GetObjectDataInternal(bool shortNames)
        {
            // Builds a table with PropSet plus one entry for each defined property; undefined
            // properties get no key at all.
            Hashtable hashtable = new Hashtable();
            int index = 0;
            // Column 1 of BorderPropMap holds short keys such as bc, and column 0 full names such
            // as Color.
            if (shortNames)
                index = 1;
            // The table holds this border's own BitArray instance, so later changes to the flags,
            // such as ResetAll, show through it.
            hashtable.Add("PropSet", PropSet);
            // Row indices must stay aligned with BorderPropMap: colors at 0 to 4, sizes at 5 to 9,
            // styles at 10 to 14. Within each group the order is overall, Bottom, Left, Right,
            // Top.
            if (IsDefined(BorderProperty.BorderColor))
                hashtable.Add(BorderPropMap[0, index], BorderColor);
            if (IsDefined(BorderProperty.BorderColorBottom))
                hashtable.Add(BorderPropMap[1, index], BorderColorBottom);
            if (IsDefined(BorderProperty.BorderColorLeft))
                hashtable.Add(BorderPropMap[2, index], BorderColorLeft);
            if (IsDefined(BorderProperty.BorderColorRight))
                hashtable.Add(BorderPropMap[3, index], BorderColorRight);
            if (IsDefined(BorderProperty.BorderColorTop))
                hashtable.Add(BorderPropMap[4, index], BorderColorTop);
            if (IsDefined(BorderProperty.BorderSize))
                hashtable.Add(BorderPropMap[5, index], BorderSize);
            if (IsDefined(BorderProperty.BorderSizeBottom))
                hashtable.Add(BorderPropMap[6, index], BorderSizeBottom);
            if (IsDefined(BorderProperty.BorderSizeLeft))
                hashtable.Add(BorderPropMap[7, index], BorderSizeLeft);
            if (IsDefined(BorderProperty.BorderSizeRight))
                hashtable.Add(BorderPropMap[8, index], BorderSizeRight);
            if (IsDefined(BorderProperty.BorderSizeTop))
                hashtable.Add(BorderPropMap[9, index], BorderSizeTop);
            if (IsDefined(BorderProperty.BorderStyle))
                hashtable.Add(BorderPropMap[10, index], BorderStyle);
            if (IsDefined(BorderProperty.BorderStyleBottom))
                hashtable.Add(BorderPropMap[11, index], BorderStyleBottom);
            if (IsDefined(BorderProperty.BorderStyleLeft))
                hashtable.Add(BorderPropMap[12, index], BorderStyleLeft);
            if (IsDefined(BorderProperty.BorderStyleRight))
                hashtable.Add(BorderPropMap[13, index], BorderStyleRight);
            if (IsDefined(BorderProperty.BorderStyleTop))
                hashtable.Add(BorderPropMap[14, index], BorderStyleTop);
            return hashtable;
        }

        /// <summary>
        /// Reads a table produced by the default GetObjectDataInternal(), which uses short keys.
        /// </summary>
        internal void SetObjectData(Hashtable info)
        {
            SetObjectData(info, 1);
        }

        /// <summary>
        /// index selects the BorderPropMap column and must be 0 or 1, since the map has only two
        /// columns. Flags come from the table, or start empty when it has none. Values are then
        /// applied through the setters, which set the flag again for each value assigned.
        /// </summary>
        internal void SetObjectData(Hashtable info, short index)
        {
            // The table's BitArray becomes this border's flag store directly, so the table and the
            // border share it afterwards.
            this.PropSet = (BitArray)info["PropSet"];
            if (PropSet == null)
                PropSet = new BitArray(32, false);
            // With short keys the flags decide which keys are read. Every flagged key must be
            // present, because a missing entry returns null and unboxing null to a value type
            // throws.
            if (index != 0)
            {
                if (IsDefined(BorderProperty.BorderColor))
                    BorderColor = (Color)info[BorderPropMap[0, index]];
                if (IsDefined(BorderProperty.BorderColorBottom))
                    BorderColorBottom = (Color)info[BorderPropMap[1, index]];
                if (IsDefined(BorderProperty.BorderColorLeft))
                    BorderColorLeft = (Color)info[BorderPropMap[2, index]];
                if (IsDefined(BorderProperty.BorderColorRight))
                    BorderColorRight = (Color)info[BorderPropMap[3, index]];
                if (IsDefined(BorderProperty.BorderColorTop))
                    BorderColorTop = (Color)info[BorderPropMap[4, index]];
                if (IsDefined(BorderProperty.BorderSize))
                    BorderSize = (int)info[BorderPropMap[5, index]];
                if (IsDefined(BorderProperty.BorderSizeBottom))
                    BorderSizeBottom = (int)info[BorderPropMap[6, index]];
                if (IsDefined(BorderProperty.BorderSizeLeft))
                    BorderSizeLeft = (int)info[BorderPropMap[7, index]];
                if (IsDefined(BorderProperty.BorderSizeRight))
                    BorderSizeRight = (int)info[BorderPropMap[8, index]];
                if (IsDefined(BorderProperty.BorderSizeTop))
                    BorderSizeTop = (int)info[BorderPropMap[9, index]];
                if (IsDefined(BorderProperty.BorderStyle))
                    BorderStyle = (BorderStyle)info[BorderPropMap[10, index]];
                if (IsDefined(BorderProperty.BorderStyleBottom))
                    BorderStyleBottom = (BorderStyle)info[BorderPropMap[11, index]];
                if (IsDefined(BorderProperty.BorderStyleLeft))
                    BorderStyleLeft = (BorderStyle)info[BorderPropMap[12, index]];
                if (IsDefined(BorderProperty.BorderStyleRight))
                    BorderStyleRight = (BorderStyle)info[BorderPropMap[13, index]];
                // The last step is written as an early return, with the same effect as the guarded
                // assignments above it.
                if (!IsDefined(BorderProperty.BorderStyleTop))
                    return;
                BorderStyleTop = (BorderStyle)info[BorderPropMap[14, index]];
            }
            else
            {
                // With full names, each key's presence decides, not the flags, so a table holding
                // values but no PropSet still restores them. Flags already loaded from the table
                // stay set even when their key is absent.
                if (info[BorderPropMap[0, index]] != null)
                    BorderColor = (Color)info[BorderPropMap[0, index]];
                if (info[BorderPropMap[1, index]] != null)
                    BorderColorBottom = (Color)info[BorderPropMap[1, index]];
                if (info[BorderPropMap[2, index]] != null)
                    BorderColorLeft = (Color)info[BorderPropMap[2, index]];
                if (info[BorderPropMap[3, index]] != null)
                    BorderColorRight = (Color)info[BorderPropMap[3, index]];
                if (info[BorderPropMap[4, index]] != null)
                    BorderColorTop = (Color)info[BorderPropMap[4, index]];
                if (info[BorderPropMap[5, index]] != null)
                    BorderSize = (int)info[BorderPropMap[5, index]];
                if (info[BorderPropMap[6, index]] != null)
                    BorderSizeBottom = (int)info[BorderPropMap[6, index]];
                if (info[BorderPropMap[7, index]] != null)
                    BorderSizeLeft = (int)info[BorderPropMap[7, index]];
                if (info[BorderPropMap[8, index]] != null)
                    BorderSizeRight = (int)info[BorderPropMap[8, index]];
                if (info[BorderPropMap[9, index]] != null)
                    BorderSizeTop = (int)info[BorderPropMap[9, index]];
                if (info[BorderPropMap[10, index]] != null)
                    BorderStyle = (BorderStyle)info[BorderPropMap[10, index]];
                if (info[BorderPropMap[11, index]] != null)
                    BorderStyleBottom = (BorderStyle)info[BorderPropMap[11, index]];
                if (info[BorderPropMap[12, index]] != null)
                    BorderStyleLeft = (BorderStyle)info[BorderPropMap[12, index]];
                if (info[BorderPropMap[13, index]] != null)
                    BorderStyleRight = (BorderStyle)info[BorderPropMap[13, index]];
                if (info[BorderPropMap[14, index]] == null)
                    return;
                BorderStyleTop = (BorderStyle)info[BorderPropMap[14, index]];
            }
        }

		/// <summary>
		/// Utility method
		/// </summary>
		/// <param name="color"></param>
		/// <returns></returns>
		private static string GetColorValue(Color color)
		{
			// ToArgb gives a system color's current value. Masking with 0xffffff drops alpha and
			// x6 formats six lowercase hex digits, so an ARGB of 0xFFA0A0A0 becomes #a0a0a0.
			if (color.IsSystemColor)
			{
				int rgb = color.ToArgb() & 0xffffff;
				return ("#" + rgb.ToString("x6"));
			}
			// Other colors use ColorTranslator.ToHtml, which gives the name for known colors and
			// #RRGGBB otherwise.
			return ColorTranslator.ToHtml(color);
		}


		/// <summary>
		/// ApplyBorder
		/// </summary>
		/// <param name="control"></param>
		/// <param name="border"></param>
		public static void ApplyBorder(WebControl control, Border border)
		{
			// A null border adds no style entries to the control.
			if (border==null) 
				return;
			// Each side resolves width, color and style independently: the side value if its flag
			// is set, else the overall value if set, else that CSS property is not written at all.
			// Widths are always written in pixels.
			if (border.IsDefined(BorderProperty.BorderSizeLeft))
				control.Attributes.CssStyle.Add("border-left-width", border.BorderSizeLeft + "px");
			else if (border.IsDefined(BorderProperty.BorderSize))
				control.Attributes.CssStyle.Add("border-left-width", border.BorderSize + "px");
			// Example: BorderColor Red with BorderColorLeft Blue gives border-left-color Blue, and
			// Red on the top, right and bottom.
			if (border.IsDefined(BorderProperty.BorderColorLeft))
				control.Attributes.CssStyle.Add("border-left-color", GetColorValue(border.BorderColorLeft));
			else if (border.IsDefined(BorderProperty.BorderColor))
				control.Attributes.CssStyle.Add("border-left-color", GetColorValue(border.BorderColor));
			// Styles are written with the enum's ToString, so the CSS value is the member name as
			// declared.
			if (border.IsDefined(BorderProperty.BorderStyleLeft))
				control.Attributes.CssStyle.Add("border-left-style", border.BorderStyleLeft.ToString());
			else if (border.IsDefined(BorderProperty.BorderStyle))
				control.Attributes.CssStyle.Add("border-left-style", border.BorderStyle.ToString());

			// The top side follows the same three fallbacks as the left; a BorderSizeTop of 0 is
			// defined and so writes 0px rather than falling back to BorderSize.
			if (border.IsDefined(BorderProperty.BorderSizeTop))
				control.Attributes.CssStyle.Add("border-top-width", border.BorderSizeTop + "px");
			else if (border.IsDefined(BorderProperty.BorderSize))
				control.Attributes.CssStyle.Add("border-top-width", border.BorderSize + "px");
			if (border.IsDefined(BorderProperty.BorderColorTop))
				control.Attributes.CssStyle.Add("border-top-color", GetColorValue(border.BorderColorTop));
			else if (border.IsDefined(BorderProperty.BorderColor))
                control.Attributes.CssStyle.Add("border-top-color", GetColorValue(border.BorderColor));
			if (border.IsDefined(BorderProperty.BorderStyleTop))
				control.Attributes.CssStyle.Add("border-top-style", border.BorderStyleTop.ToString());
			else if (border.IsDefined(BorderProperty.BorderStyle))
				control.Attributes.CssStyle.Add("border-top-style", border.BorderStyle.ToString());

			// Right side, resolved the same way as the other sides.
			if (border.IsDefined(BorderProperty.BorderSizeRight))
				control.Attributes.CssStyle.Add("border-right-width", border.BorderSizeRight + "px");
			else if (border.IsDefined(BorderProperty.BorderSize))
				control.Attributes.CssStyle.Add("border-right-width", border.BorderSize + "px");
			if (border.IsDefined(BorderProperty.BorderColorRight))
				control.Attributes.CssStyle.Add("border-right-color", GetColorValue(border.BorderColorRight));
			else if (border.IsDefined(BorderProperty.BorderColor))
				control.Attributes.CssStyle.Add("border-right-color", GetColorValue(border.BorderColor));
			if (border.IsDefined(BorderProperty.BorderStyleRight))
				control.Attributes.CssStyle.Add("border-right-style", border.BorderStyleRight.ToString());
			else if (border.IsDefined(BorderProperty.BorderStyle))
				control.Attributes.CssStyle.Add("border-right-style", border.BorderStyle.ToString());

			// Bottom side, resolved the same way as the other sides.
			if (border.IsDefined(BorderProperty.BorderSizeBottom))
				control.Attributes.CssStyle.Add("border-bottom-width", border.BorderSizeBottom + "px");
			else if (border.IsDefined(BorderProperty.BorderSize))
				control.Attributes.CssStyle.Add("border-bottom-width", border.BorderSize + "px");
			if (border.IsDefined(BorderProperty.BorderColorBottom))
				control.Attributes.CssStyle.Add("border-bottom-color", GetColorValue(border.BorderColorBottom));
			else if (border.IsDefined(BorderProperty.BorderColor))
				control.Attributes.CssStyle.Add("border-bottom-color", GetColorValue(border.BorderColor));
			if (border.IsDefined(BorderProperty.BorderStyleBottom))
				control.Attributes.CssStyle.Add("border-bottom-style", border.BorderStyleBottom.ToString());
			else if (border.IsDefined(BorderProperty.BorderStyle))
				control.Attributes.CssStyle.Add("border-bottom-style", border.BorderStyle.ToString());
		}

		#region Properties

		/// <summary>
		/// Left Border Color
		/// </summary>
		[DefaultValue(typeof(Color), "")]
		[NotifyParentProperty(true)]
		[TypeConverter(typeof(WebColorConverter))]
		[FpDescription("Border.BorderColorLeft")]
		public Color BorderColorLeft
		{
			get
			{
				// Left color lives in slot 0 of the shared side array.
				return acrBorderColor[0];
			}
			set
			{
				// A partly transparent color is made opaque: ARGB (128, 10, 20, 30) is stored as
				// (255, 10, 20, 30). Color.Empty and Color.Transparent are kept as given.
				if (!value.IsEmpty && value != Color.Transparent && value.A != 255) {
					value = Color.FromArgb((int)value.R, (int)value.G, (int)value.B);
				}
				acrBorderColor[0] = value;
				// Empty or Transparent leaves the color stored but undefined, so painting and CSS
				// fall back to BorderColor for this side.
				SetFlag(BorderProperty.BorderColorLeft, ((value != Color.Empty) && (value != Color.Transparent)));
			}
		}

		/// <summary>
		/// Right Border Color
		/// </summary>
		[DefaultValue(typeof(Color), "")]
		[NotifyParentProperty(true)]
		[TypeConverter(typeof(WebColorConverter))]
		[FpDescription("Border.BorderColorRight")]
		public Color BorderColorRight
		{
			get
			{
				// Right color is slot 2.
				return acrBorderColor[2];
			}
			set
			{
				if (!value.IsEmpty && value != Color.Transparent && value.A != 255) {
					value = Color.FromArgb((int)value.R, (int)value.G, (int)value.B);
				}
				acrBorderColor[2] = value;
				// The flag follows the same Empty and Transparent rule as the other color setters.
				SetFlag(BorderProperty.BorderColorRight, ((value != Color.Empty) && (value != Color.Transparent)));
			}
		}

		/// <summary>
		/// Top Border Color
		/// </summary>
		[DefaultValue(typeof(Color), "")]
		[NotifyParentProperty(true)]
		[TypeConverter(typeof(WebColorConverter))]
		[FpDescription("Border.BorderColorTop")]
		public Color BorderColorTop
		{
			get
			{
				// Top color is slot 1, between left and right.
				return acrBorderColor[1];
			}
			set
			{
				if (!value.IsEmpty && value != Color.Transparent && value.A != 255) {
					value = Color.FromArgb((int)value.R, (int)value.G, (int)value.B);
				}
				acrBorderColor[1] = value;
				SetFlag(BorderProperty.BorderColorTop, ((value != Color.Empty) && (value != Color.Transparent)));
			}
		}

		/// <summary>
		/// Bottom Border Color
		/// </summary>
		[DefaultValue(typeof(Color), "")]
		[NotifyParentProperty(true)]
		[TypeConverter(typeof(WebColorConverter))]
		[FpDescription("Border.BorderColorBottom")]
		public Color BorderColorBottom
		{
			get
			{
				// Bottom color is slot 3.
				return acrBorderColor[3];
			}
			set
			{
				if (!value.IsEmpty && value != Color.Transparent && value.A != 255) {
					value = Color.FromArgb((int)value.R, (int)value.G, (int)value.B);
				}
				acrBorderColor[3] = value;
				SetFlag(BorderProperty.BorderColorBottom, ((value != Color.Empty) && (value != Color.Transparent)));
			}
		}

		/// <summary>
		/// Border Color
		/// </summary>
		[DefaultValue(typeof(Color), "")]
		[NotifyParentProperty(true)]
		[TypeConverter(typeof(WebColorConverter))]
		[FpDescription("Border.BorderColor")]
		public Color BorderColor
		{
			get
			{
				return crBorderColor;
			}
			set
			{
				if (!value.IsEmpty && value != Color.Transparent && value.A != 255) {
					value = Color.FromArgb((int)value.R, (int)value.G, (int)value.B);
				}
				// The version counter advances only when the stored color actually changes, judged
				// by Color.Equals, which compares names as well as ARGB values. The flag is
				// updated on every assignment.
				if (!(crBorderColor.Equals(value))) {
					crBorderColor = value;
					NamedStyleCollection.IncreaseStyleInfoVersion();
				}
				SetFlag(BorderProperty.BorderColor, ((value != Color.Empty) && (value != Color.Transparent)));

			}
		}

		/// <summary>
		/// Left Border Size
		/// </summary>
		[DefaultValue(-1)]
		[NotifyParentProperty(true)]
		[FpDescription("Border.BorderSizeLeft")]
		public int BorderSizeLeft
		{
			get
			{
				return asBorderSize[0];
			}
			set
			{
				// Values below -1 are ignored, leaving both value and flag untouched. -1 clears
				// the flag, while 0 is a defined zero width that stops Paint from drawing the
				// side.
				if (value < -1) {
					return;
				}
				// IncreaseStyleInfoVersion runs only when the stored width actually changes.
				if (asBorderSize[0] != value) {
					asBorderSize[0] = value;
					NamedStyleCollection.IncreaseStyleInfoVersion();
				}
				SetFlag(BorderProperty.BorderSizeLeft, (value != -1));
			}
		}

		/// <summary>
		/// Right Border Size
		/// </summary>
		[DefaultValue(-1)]
		[NotifyParentProperty(true)]
		[FpDescription("Border.BorderSizeRight")]
		public int BorderSizeRight
		{
			get
			{
				// Right width is slot 2.
				return asBorderSize[2];
			}
			set
			{
				if (value < -1) {
					return;
				}
				if (asBorderSize[2] != value) {
					asBorderSize[2] = value;
					NamedStyleCollection.IncreaseStyleInfoVersion();
				}
				SetFlag(BorderProperty.BorderSizeRight, (value != -1));
			}
		}

		/// <summary>
		/// Top Border Size
		/// </summary>
		[DefaultValue(-1)]
		[NotifyParentProperty(true)]
		[FpDescription("Border.BorderSizeTop")]
		public int BorderSizeTop
		{
			get
			{
				// Top width is slot 1.
				return asBorderSize[1];
			}
			set
			{
				if (value < -1) {
					return;
				}
				if (asBorderSize[1] != value) {
					asBorderSize[1] = value;
					NamedStyleCollection.IncreaseStyleInfoVersion();
				}
				SetFlag(BorderProperty.BorderSizeTop, (value != -1));
			}
		}

		/// <summary>
		/// Bottom Border Size
		/// </summary>
		[DefaultValue(-1)]
		[NotifyParentProperty(true)]
		[FpDescription("Border.BorderSizeBottom")]
		public int BorderSizeBottom
		{
			get
			{
				// Bottom width is slot 3.
				return asBorderSize[3];
			}
			set
			{
				if (value < -1) {
					return;
				}
				if (asBorderSize[3] != value) {
					asBorderSize[3] = value;
					NamedStyleCollection.IncreaseStyleInfoVersion();
				}
				SetFlag(BorderProperty.BorderSizeBottom, (value != -1));
			}
		}

		/// <summary>
		/// Border Size
		/// </summary>
		[DefaultValue(-1)]
		[NotifyParentProperty(true)]
		[FpDescription("Border.BorderSize")]
		public int BorderSize
		{
			get
			{
				return intBorderSize;
			}
			set
			{
				// Same range rule as the side widths; a rejected value leaves the flag as it was.
				if (value < -1) {
					return;
				}
				if (intBorderSize != value) {
					intBorderSize = value;
					NamedStyleCollection.IncreaseStyleInfoVersion();
				}
				// Sides without their own width draw at this width only while this flag is set.
				SetFlag(BorderProperty.BorderSize, (value != -1));

			}
		}

		/// <summary>
		/// Left Border Style
		/// </summary>
		[DefaultValue(BorderStyle.NotSet)]
		[NotifyParentProperty(true)]
		[FpDescription("Border.BorderStyleLeft")]
		public BorderStyle BorderStyleLeft
		{
			get
			{
				return asBorderStyle[0];
			}
			set
			{
                // Assigning NotSet clears the flag, so Paint and ApplyBorder fall back to
                // BorderStyle for this side.
                if (asBorderStyle[0] != value) {
                    asBorderStyle[0] = value;
                    NamedStyleCollection.IncreaseStyleInfoVersion();
                }
	        	SetFlag(BorderProperty.BorderStyleLeft, (value != BorderStyle.NotSet));
			}
		}

		/// <summary>
		/// Right Border Style
		/// </summary>
		[DefaultValue(BorderStyle.NotSet)]
		[NotifyParentProperty(true)]
		[FpDescription("Border.BorderStyleRight")]
		public BorderStyle BorderStyleRight
		{
			get
			{
				// Right style is slot 2.
				return asBorderStyle[2];
			}
			set
			{
                if (asBorderStyle[2] != value) {
                    asBorderStyle[2] = value;
                    NamedStyleCollection.IncreaseStyleInfoVersion();
                }
		        SetFlag(BorderProperty.BorderStyleRight, (value != BorderStyle.NotSet));
			}
		}

		/// <summary>
		/// Top Border Style
		/// </summary>
		[DefaultValue(BorderStyle.NotSet)]
		[NotifyParentProperty(true)]
		[FpDescription("Border.BorderStyleTop")]
		public BorderStyle BorderStyleTop
		{
			get
			{
				// Top style is slot 1.
				return asBorderStyle[1];
			}
			set
			{
                if (asBorderStyle[1] != value) {
                    asBorderStyle[1] = value;
                    NamedStyleCollection.IncreaseStyleInfoVersion();
                }
				SetFlag(BorderProperty.BorderStyleTop, (value != BorderStyle.NotSet));
			}
		}

		/// <summary>
		/// Bottom Border Style
		/// </summary>
		[DefaultValue(BorderStyle.NotSet)]
		[NotifyParentProperty(true)]
		[FpDescription("Border.BorderStyleBottom")]
		public BorderStyle BorderStyleBottom
		{
			get
			{
				// Bottom style is slot 3.
				return asBorderStyle[3];				
			}
			set
			{
                if (asBorderStyle[3] != value) {
                    asBorderStyle[3] = value;
                    NamedStyleCollection.IncreaseStyleInfoVersion();
                }
				SetFlag(BorderProperty.BorderStyleBottom, (value!=BorderStyle.NotSet));
			}
		}

		/// <summary>
		/// Border Style
		/// </summary>
		[DefaultValue(BorderStyle.NotSet)]
		[NotifyParentProperty(true)]
		[FpDescription("Border.BorderStyle")]
		public BorderStyle BorderStyle
		{
			get
			{
				return objBorderStyle;
			}
			set
			{
                // The version counter advances only on an actual change; the flag is updated every
                // time.
                if (objBorderStyle != value) {
                    objBorderStyle = value;
                    NamedStyleCollection.IncreaseStyleInfoVersion();
                }
				SetFlag(BorderProperty.BorderStyle, (value != BorderStyle.NotSet));
			}
		}

		/// <summary>
		/// The bit position is the BorderProperty value cast to int, so every BorderProperty member
		/// must be below 32, the size of PropSet.
		/// </summary>
		protected virtual void SetFlag(BorderProperty prop, bool f)
		{
			PropSet.Set((int) prop, f);
		}

		/// <summary>
		/// Reports the flag only. A stored value can be present while undefined, for example after
		/// Reset.
		/// </summary>
		public virtual bool IsDefined(BorderProperty prop)
		{
			return PropSet.Get((int)prop);
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public virtual bool IsEmpty
		{
			get
			{
				// True only when all 32 bits are clear; the stored values are not examined.
				foreach (bool b in PropSet)
				{
					if (b)
					{
						return false;
					}
				}
				return true;
			}
		}

		/// <summary>
		/// Clears just the flag and keeps the stored value, so IsDefined turns false while the
		/// getter still returns the old value.
		/// </summary>
		public virtual void Reset(BorderProperty prop)
		{
			PropSet.Set((int) prop, false);
		}

		/// <summary>
		/// Clears every flag and replaces the storage with fresh default arrays and sentinels,
		/// without calling IncreaseStyleInfoVersion. Deserialize and Copy rely on this to start
		/// from nothing.
		/// </summary>
		public virtual void ResetAll()
		{
			PropSet.SetAll(false);
			acrBorderColor= new Color[4];
			crBorderColor = Color.Empty;
			asBorderSize = new int[4] { -1, -1, -1, -1 };
			intBorderSize = -1;
			asBorderStyle = new BorderStyle[4];
			objBorderStyle = BorderStyle.NotSet;			
		}

		#endregion


		#region Merge

		/// <summary>Wants to merge the property values from the source into this target border.
		/// This function provides the default merge facility.</summary>
		/// <param name="o">Source object to merge properties from.</param>
		/// <returns>True if the source was a border and was merged.</returns>
		public virtual bool Merge(object o)
		{
			// Non-forcing merge: fills in only the properties this border leaves undefined.
			return Merge(o, false);
		}

		/// <summary>Wants to merge the property values from the source into this target border.
		/// This function provides the default merge facility.</summary>
		/// <param name="o">Source object to merge properties from.</param>
		/// <param name="force">Force overwriting the target's property.</param>
		/// <returns>True if the source was a border and was merged.</returns>
		public virtual bool Merge(object o, bool force)
		{
			// Anything other than a Border, including null, is rejected with false and leaves this
			// border untouched.
			if (o == null || !(o is Border)) {
				return false;
			}

            Border src = (Border)o;
			// Every defined source property overwrites the target. Properties the source leaves
			// undefined keep the target's values, so this is an overlay, not a copy.
			if (force) {    // Forced semantics - override with src's values
				// Values go through the setters, so flags are set and versions bumped just as with
				// direct assignment.
				if (src.IsDefined(BorderProperty.BorderColorLeft)) {
					this.BorderColorLeft = src.BorderColorLeft;
				}
				if (src.IsDefined(BorderProperty.BorderColorRight)) {
					this.BorderColorRight = src.BorderColorRight;
				}
				if (src.IsDefined(BorderProperty.BorderColorTop)) {
					this.BorderColorTop = src.BorderColorTop;
				}
				if (src.IsDefined(BorderProperty.BorderColorBottom)) {
					this.BorderColorBottom = src.BorderColorBottom;
				}
				if (src.IsDefined(BorderProperty.BorderColor)) {
					this.BorderColor = src.BorderColor;
				}
				if (src.IsDefined(BorderProperty.BorderSizeLeft)) {
					this.BorderSizeLeft = src.BorderSizeLeft;
				}
				if (src.IsDefined(BorderProperty.BorderSizeRight)) {
					this.BorderSizeRight = src.BorderSizeRight;
				}
				if (src.IsDefined(BorderProperty.BorderSizeTop)) {
					this.BorderSizeTop = src.BorderSizeTop;
				}
				if (src.IsDefined(BorderProperty.BorderSizeBottom)) {
					this.BorderSizeBottom = src.BorderSizeBottom;
				}
				if (src.IsDefined(BorderProperty.BorderSize)) {
					this.BorderSize = src.BorderSize;
				}
				if (src.IsDefined(BorderProperty.BorderStyleLeft)) {
					this.BorderStyleLeft = src.BorderStyleLeft;
				}
				if (src.IsDefined(BorderProperty.BorderStyleRight)) {
					this.BorderStyleRight = src.BorderStyleRight;
				}
				if (src.IsDefined(BorderProperty.BorderStyleTop)) {
					this.BorderStyleTop = src.BorderStyleTop;
				}
				if (src.IsDefined(BorderProperty.BorderStyleBottom)) {
					this.BorderStyleBottom = src.BorderStyleBottom;
				}
				if (src.IsDefined(BorderProperty.BorderStyle)) {
					this.BorderStyle = src.BorderStyle;
				}
			}
			else {          // The default -- do not override a defined target value
				// Color information
				if (!this.IsDefined(BorderProperty.BorderColorLeft) && src.IsDefined(BorderProperty.BorderColorLeft)) {
					// Example: a target with BorderColorLeft Blue and no BorderColor, merged with
					// a source having BorderColorLeft Red and BorderColor Green, ends with a Blue
					// left and a Green overall color.
					this.BorderColorLeft = src.BorderColorLeft;
				}
				if (!this.IsDefined(BorderProperty.BorderColorRight) && src.IsDefined(BorderProperty.BorderColorRight)) {
					this.BorderColorRight = src.BorderColorRight;
				}
				if (!this.IsDefined(BorderProperty.BorderColorTop) && src.IsDefined(BorderProperty.BorderColorTop)) {
					this.BorderColorTop = src.BorderColorTop;
				}
				if (!this.IsDefined(BorderProperty.BorderColorBottom) && src.IsDefined(BorderProperty.BorderColorBottom)) {
					this.BorderColorBottom = src.BorderColorBottom;
				}
				if (!this.IsDefined(BorderProperty.BorderColor) && src.IsDefined(BorderProperty.BorderColor)) {
					this.BorderColor = src.BorderColor;
				}

				// Size information
				if (!this.IsDefined(BorderProperty.BorderSizeLeft) && src.IsDefined(BorderProperty.BorderSizeLeft)) {
					this.BorderSizeLeft =  src.BorderSizeLeft;
				}
				if (!this.IsDefined(BorderProperty.BorderSizeRight) && src.IsDefined(BorderProperty.BorderSizeRight)) {
					this.BorderSizeRight =  src.BorderSizeRight;
				}
				if (!this.IsDefined(BorderProperty.BorderSizeTop) && src.IsDefined(BorderProperty.BorderSizeTop)) {
					this.BorderSizeTop =  src.BorderSizeTop;
				}
				if (!this.IsDefined(BorderProperty.BorderSizeBottom) && src.IsDefined(BorderProperty.BorderSizeBottom)) {
					this.BorderSizeBottom =  src.BorderSizeBottom;
				}
				if (!this.IsDefined(BorderProperty.BorderSize) && src.IsDefined(BorderProperty.BorderSize)) {
					this.BorderSize =  src.BorderSize;
				}

				// Style information
				if (!this.IsDefined(BorderProperty.BorderStyleLeft) && src.IsDefined(BorderProperty.BorderStyleLeft)) {
					this.BorderStyleLeft = src.BorderStyleLeft;
				}
				if (!this.IsDefined(BorderProperty.BorderStyleRight) && src.IsDefined(BorderProperty.BorderStyleRight)) {
					this.BorderStyleRight = src.BorderStyleRight;
				}
				if (!this.IsDefined(BorderProperty.BorderStyleTop) && src.IsDefined(BorderProperty.BorderStyleTop)) {
					this.BorderStyleTop = src.BorderStyleTop;
				}
				if (!this.IsDefined(BorderProperty.BorderStyleBottom) && src.IsDefined(BorderProperty.BorderStyleBottom)) {
					this.BorderStyleBottom = src.BorderStyleBottom;
				}
				if (!this.IsDefined(BorderProperty.BorderStyle) && src.IsDefined(BorderProperty.BorderStyle)) {
					this.BorderStyle = src.BorderStyle;
				}
			}
			// Returns true for any Border source, even when nothing was copied.
			return true;
		}
		#endregion // Merge


		#region Copy

		/// <summary>Wants to make a copy of itself into the passed object.</summary>
		/// <param name="o">The source to copy from.</param>
		public virtual void Copy(object o)
		{
			// o is typed object, so this.Equals resolves to Equals(object), not the Equals(Border)
			// overload below, which gives a reference check. That check blocks copying a border
			// onto itself, where ResetAll would wipe the source before Merge reads it.
			if (o == null || !(o is Border) || this.Equals(o)) {
				return;
			}
			// Resetting and then force-merging reproduces exactly the source's defined properties;
			// everything else ends at its default.
			this.ResetAll();
			this.Merge(o, true);
		}
		#endregion // Copy

		/// <summary>
		/// Two borders are equal when the same fifteen flags are set and every defined value
		/// matches. Values behind cleared flags are ignored, so borders that differ only in a value
		/// kept after Reset compare equal. This overload does not override object.Equals.
		/// </summary>
		public bool Equals(Border border)
		{
			// A null argument, or one without a flag store, compares unequal.
			if (border == null || border.PropSet == null)
			{
				return false;
			}

			// Flags are compared first, so the value checks further down only need to look at this
			// border's flags.
			if (this.PropSet.Get((int)BorderProperty.BorderColor) != border.PropSet.Get((int)BorderProperty.BorderColor))
			{
				return false;
			}
			
			if (this.PropSet.Get((int)BorderProperty.BorderColorBottom) != border.PropSet.Get((int)BorderProperty.BorderColorBottom))
			{
				return false;
			}
			
			if (this.PropSet.Get((int)BorderProperty.BorderColorLeft) != border.PropSet.Get((int)BorderProperty.BorderColorLeft))
			{
				return false;
			}
			
			if (this.PropSet.Get((int)BorderProperty.BorderColorRight) != border.PropSet.Get((int)BorderProperty.BorderColorRight))
			{
				return false;
			}
			
			if (this.PropSet.Get((int)BorderProperty.BorderColorTop) != border.PropSet.Get((int)BorderProperty.BorderColorTop))
			{
				return false;
			}

			if (this.PropSet.Get((int)BorderProperty.BorderSize) != border.PropSet.Get((int)BorderProperty.BorderSize))
			{
				return false;
			}

			if (this.PropSet.Get((int)BorderProperty.BorderSizeBottom) != border.PropSet.Get((int)BorderProperty.BorderSizeBottom))
			{
				return false;
			}

			if (this.PropSet.Get((int)BorderProperty.BorderSizeLeft) != border.PropSet.Get((int)BorderProperty.BorderSizeLeft))
			{
				return false;
			}

			if (this.PropSet.Get((int)BorderProperty.BorderSizeRight) != border.PropSet.Get((int)BorderProperty.BorderSizeRight))
			{
				return false;
			}

			if (this.PropSet.Get((int)BorderProperty.BorderSizeTop) != border.PropSet.Get((int)BorderProperty.BorderSizeTop))
			{
				return false;
			}

			if (this.PropSet.Get((int)BorderProperty.BorderStyle) != border.PropSet.Get((int)BorderProperty.BorderStyle))
			{
				return false;
			}

			if (this.PropSet.Get((int)BorderProperty.BorderStyleBottom) != border.PropSet.Get((int)BorderProperty.BorderStyleBottom))
			{
				return false;
			}

			if (this.PropSet.Get((int)BorderProperty.BorderStyleLeft) != border.PropSet.Get((int)BorderProperty.BorderStyleLeft))
			{
				return false;
			}

			if (this.PropSet.Get((int)BorderProperty.BorderStyleRight) != border.PropSet.Get((int)BorderProperty.BorderStyleRight))
			{
				return false;
			}

			if (this.PropSet.Get((int)BorderProperty.BorderStyleTop) != border.PropSet.Get((int)BorderProperty.BorderStyleTop))
			{
				return false;
			}

			// Reaching here means both flag sets match, so checking this border's flag alone is
			// enough.
			if (this.PropSet.Get((int)BorderProperty.BorderColor) &&
				this.BorderColor != border.BorderColor)
			{
				return false;
			}

			if (this.PropSet.Get((int)BorderProperty.BorderColorBottom) &&
				this.BorderColorBottom != border.BorderColorBottom)
			{
				return false;
			}

			if (this.PropSet.Get((int)BorderProperty.BorderColorLeft) &&
				this.BorderColorLeft != border.BorderColorLeft)
			{
				return false;
			}

			if (this.PropSet.Get((int)BorderProperty.BorderColorRight) &&
				this.BorderColorRight != border.BorderColorRight)
			{
				return false;
			}

			if (this.PropSet.Get((int)BorderProperty.BorderColorTop) &&
				this.BorderColorTop != border.BorderColorTop)
			{
				return false;
			}

			if (this.PropSet.Get((int)BorderProperty.BorderSize) &&
				this.BorderSize != border.BorderSize)
			{
				return false;
			}

			if (this.PropSet.Get((int)BorderProperty.BorderSizeBottom) &&
				this.BorderSizeBottom != border.BorderSizeBottom)
			{
				return false;
			}

			if (this.PropSet.Get((int)BorderProperty.BorderSizeLeft) &&
				this.BorderSizeLeft != border.BorderSizeLeft)
			{
				return false;
			}

			if (this.PropSet.Get((int)BorderProperty.BorderSizeRight) &&
				this.BorderSizeRight != border.BorderSizeRight)
			{
				return false;
			}

			if (this.PropSet.Get((int)BorderProperty.BorderSizeTop) &&
				this.BorderSizeTop != border.BorderSizeTop)
			{
				return false;
			}

			if (this.PropSet.Get((int)BorderProperty.BorderStyle) &&
				this.BorderStyle != border.BorderStyle)
			{
				return false;
			}

			if (this.PropSet.Get((int)BorderProperty.BorderStyleBottom) &&
				this.BorderStyleBottom != border.BorderStyleBottom)
			{
				return false;
			}

			if (this.PropSet.Get((int)BorderProperty.BorderStyleLeft) &&
				this.BorderStyleLeft != border.BorderStyleLeft)
			{
				return false;
			}

			if (this.PropSet.Get((int)BorderProperty.BorderStyleRight) &&
				this.BorderStyleRight != border.BorderStyleRight)
			{
				return false;
			}

			if (this.PropSet.Get((int)BorderProperty.BorderStyleTop) &&
				this.BorderStyleTop != border.BorderStyleTop)
			{
				return false;
			}

			return true;
		}

		#region ICloneable interface

		/// <summary>
		/// Clone
		/// </summary>
		/// <returns></returns>
		public virtual object Clone()
		{
			// A non-forcing merge into an empty border copies only the defined properties. Values
			// behind cleared flags are not carried over, and the clone gets its own new flag
			// store.
			Border border = new Border();
			border.Merge(this);
			return border;
		}

		#endregion

		public static Border HeaderDefault
		{
			get
			{
                // Each get returns a new instance: width 1, solid, with left and top widths
                // overridden to 0, so Paint draws only the right and bottom sides.
                Border border = new Border();
                border.BorderSize = 1;
                border.BorderStyle = BorderStyle.Solid;
                border.BorderSizeLeft = 0;
                border.BorderSizeTop = 0;
                // The chained assignment sets bottom first and gives right the same value.
                // ControlDark is opaque, so the setters keep it as is, and GetColorValue writes it
                // as hex. Left and top colors stay undefined.
                border.BorderColorRight = border.BorderColorBottom = System.Drawing.SystemColors.ControlDark;
                return border;
			}
		}

		public static Border FooterDefault
		{
			get
			{
                // Like HeaderDefault, but the color is set on the overall BorderColor, so left and
                // top would also use ControlDark if given a nonzero width.
                return new Border { BorderSize = 1, BorderStyle = BorderStyle.Solid, BorderSizeLeft = 0, BorderSizeTop = 0, BorderColor = System.Drawing.SystemColors.ControlDark };
			}
		}

		public override string ToString()
		{
			// Returns the runtime type name rather than any property values.
			return GetType().Name;
		}

		#region painting

		/// <summary>
		/// Chooses the shade for one of the two lines of a 3D style. Inset, Outset, Ridge and
		/// Groove each pair shades differently for top/left versus bottom/right, and inner selects
		/// the line nearer the cell interior. Any other style gets the color unchanged.
		/// </summary>
		private static Color GetAdjustedColor(Color color, BorderStyle style, Side side, bool inner)
		{
			Color dark20;
			Color dark33;
			Color dark66;
			Color dark85;
			// ControlPaint.Dark is called with four rising factors to give four shades derived
			// from the base color.
			dark20 = System.Windows.Forms.ControlPaint.Dark(color, 0.2f);
			dark33 = System.Windows.Forms.ControlPaint.Dark(color, 0.33f);
			dark66 = System.Windows.Forms.ControlPaint.Dark(color, 0.66f);
			dark85 = System.Windows.Forms.ControlPaint.Dark(color, 0.85f);
			// Inset: top and left use outer dark66 and inner dark33, while bottom and right use
			// the base color outside and dark20 inside.
			if (style == BorderStyle.Inset)
			{
				if (side == Side.top || side == Side.left)
				{
					return (inner ? dark33 : dark66);
				}
				return (inner ? dark20 : color);
			}
			// Outset: top and left use the base color inside and dark20 outside; bottom and right
			// use dark66 inside and dark33 outside.
			if (style == BorderStyle.Outset)
			{
				if (side == Side.top || side == Side.left)
				{
					return (inner ? color : dark20);
				}
				return (inner ? dark66 : dark33);
			}
			// Ridge swaps dark33 and dark66 between the outer and inner lines depending on the
			// side.
			if (style == BorderStyle.Ridge)
			{
				if (side == Side.top || side == Side.left)
				{
					return (inner ? dark66 : dark33);
				}
				return (inner ? dark33 : dark66);
			}
			// Groove pairs the base color with dark85: dark85 is outer on top and left and inner
			// on bottom and right.
			if (style != BorderStyle.Groove)
			{
				return color;
			}
			if (side == Side.top || side == Side.left)
			{
				return (inner ? color : dark85);
			}
			return (inner ? dark85 : color);
		}

		/// <summary>
		/// Draws one side as a line of width size centered between p1 and p2; the caller's clip
		/// region trims the line ends at the corners.
		/// </summary>
		private void PaintBorderSide(FarPoint.PDF.PdfGraphics g, PointF p1, PointF p2, Color color, float size, BorderStyle style, Side side)
		{
			switch (style)
			{
				// NotSet draws like Solid, so a width with no style still shows a solid line.
				case BorderStyle.NotSet:
				case BorderStyle.Solid:
					using (Pen pen = new Pen(color, size))
					{
						FarPoint.PDF.PaintHelper.DrawLine(g, pen, p1.X, p1.Y, p2.X, p2.Y);
					}
					return;
				case BorderStyle.Dashed:
					using (Pen pen = new Pen(color, size))
					{
						// Dashed and Dotted use the pen's built-in dash styles here, unlike the
						// custom patterns Paint uses for a uniform rectangle.
						pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
						FarPoint.PDF.PaintHelper.DrawLine(g, pen, p1.X, p1.Y, p2.X, p2.Y);
					}
					return;
				case BorderStyle.Dotted:
					using (Pen pen = new Pen(color, size))
					{
						pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
						FarPoint.PDF.PaintHelper.DrawLine(g, pen, p1.X, p1.Y, p2.X, p2.Y);
					}
					return;
				case BorderStyle.Double:
				case BorderStyle.Groove:
				case BorderStyle.Ridge:
				case BorderStyle.Inset:
				case BorderStyle.Outset:
				{
					float outerWidth = size / 3f;
					float innerWidth = size / 3f;
					float outerOffset = size / 3f;
					float innerOffset = size / 3f;
					if (style != BorderStyle.Double)
					{
						// The 3D styles split the width into two adjacent lines that fill it. For
						// size 5: outer width ceil(2.5) = 3, inner 2, outer offset (5-3)/2 = 1,
						// inner offset 1.5. With the midline at 0, the outer line spans -2.5 to
						// 0.5 and the inner 0.5 to 2.5.
						outerWidth = (float)Math.Ceiling((double)(size / 2f));
						innerWidth = size - outerWidth;
						outerOffset = (size - outerWidth) / 2f;
						innerOffset = (size - innerWidth) / 2f;
					}
					PointF outerStart = p1;
					PointF innerStart = p1;
					PointF outerEnd = p2;
					PointF innerEnd = p2;
					// Outer means away from the cell: on left and top it moves toward smaller
					// coordinates, on right and bottom toward larger ones, and the inner line
					// moves the opposite way. Any side other than left, right or top is treated as
					// bottom.
					if (side == Side.left)
					{
						outerStart.X -= outerOffset;
						outerEnd.X -= outerOffset;
						innerStart.X += innerOffset;
						innerEnd.X += innerOffset;
					}
					else if (side == Side.right)
					{
						outerStart.X += outerOffset;
						outerEnd.X += outerOffset;
						innerStart.X -= innerOffset;
						innerEnd.X -= innerOffset;
					}
					else if (side == Side.top)
					{
						outerStart.Y -= outerOffset;
						outerEnd.Y -= outerOffset;
						innerStart.Y += innerOffset;
						innerEnd.Y += innerOffset;
					}
					else
					{
						outerStart.Y += outerOffset;
						outerEnd.Y += outerOffset;
						innerStart.Y -= innerOffset;
						innerEnd.Y -= innerOffset;
					}
					// The outer pen takes the inner=false shade and the inner pen the inner=true
					// shade from GetAdjustedColor.
					using (Pen outerPen = new Pen(GetAdjustedColor(color, style, side, false), outerWidth))
					using (Pen innerPen = new Pen(GetAdjustedColor(color, style, side, true), innerWidth))
					{
						FarPoint.PDF.PaintHelper.DrawLine(g, outerPen, outerStart.X, outerStart.Y, outerEnd.X, outerEnd.Y);
						FarPoint.PDF.PaintHelper.DrawLine(g, innerPen, innerStart.X, innerStart.Y, innerEnd.X, innerEnd.Y);
					}
					return;
				}
				// Any other style, such as None, draws nothing.
				default:
					return;
			}
		}

        /// <summary>
        /// Paints this border inside the rectangle x, y, width, height on a PDF graphics object. It
        /// first resolves an effective width, color and style for each side. When all four agree on
        /// a simple style it draws one rectangle; otherwise it draws each side separately under its
        /// own clip region.
        /// </summary>
        public void Paint(FarPoint.PDF.PdfGraphics g, float x, float y, float width, float height, bool rightToLeft)
        {
            Color[] sideColor = new Color[4];
            int[] sideSize = new int[4];
            BorderStyle[] sideStyle = new BorderStyle[4];

            // The drawing area is the cell rectangle intersected with any clip already set on the
            // graphics object.
            RectangleF clipBounds = new RectangleF(x, y, width, height);
            if (!g.ClipRect.IsEmpty)
            {
                clipBounds.Intersect(new RectangleF(g.ClipRect.X, g.ClipRect.Y, g.ClipRect.Width, g.ClipRect.Height));
            }
            // Defaults for sides with nothing defined are LightGray and NotSet. Widths default to
            // 0 below, so such a side is still skipped unless some width is defined.
            for (int i = 0; i < 4; i++)
            {
                sideColor[i] = Color.LightGray;
                sideStyle[i] = BorderStyle.NotSet;
            }

            // Width is the side value, else BorderSize, else 0. Example: BorderSize 2 with
            // BorderSizeLeft 0 gives a left width of 0 and 2 on the other sides.
            if (IsDefined(BorderProperty.BorderSizeLeft))
            {
                sideSize[(int)Side.left] = BorderSizeLeft;
            }
            else if (IsDefined(BorderProperty.BorderSize))
            {
                sideSize[(int)Side.left] = BorderSize;
            }
            else
            {
                sideSize[(int)Side.left] = 0;
            }
            // Color has no else branch, so LightGray remains when neither color is defined.
            // BorderSize 1 on its own therefore draws light gray solid lines.
            if (IsDefined(BorderProperty.BorderColorLeft))
            {
                sideColor[(int)Side.left] = BorderColorLeft;
            }
            else if (IsDefined(BorderProperty.BorderColor))
            {
                sideColor[(int)Side.left] = BorderColor;
            }
            // Style falls back the same way; with neither defined it stays NotSet, which
            // PaintBorderSide draws as solid.
            if (IsDefined(BorderProperty.BorderStyleLeft))
            {
                sideStyle[(int)Side.left] = BorderStyleLeft;
            }
            else if (IsDefined(BorderProperty.BorderStyle))
            {
                sideStyle[(int)Side.left] = BorderStyle;
            }

            if (IsDefined(BorderProperty.BorderSizeTop))
            {
                sideSize[(int)Side.top] = BorderSizeTop;
            }
            else if (IsDefined(BorderProperty.BorderSize))
            {
                sideSize[(int)Side.top] = BorderSize;
            }
            else
            {
                sideSize[(int)Side.top] = 0;
            }
            if (IsDefined(BorderProperty.BorderColorTop))
            {
                sideColor[(int)Side.top] = BorderColorTop;
            }
            else if (IsDefined(BorderProperty.BorderColor))
            {
                sideColor[(int)Side.top] = BorderColor;
            }
            if (IsDefined(BorderProperty.BorderStyleTop))
            {
                sideStyle[(int)Side.top] = BorderStyleTop;
            }
            else if (IsDefined(BorderProperty.BorderStyle))
            {
                sideStyle[(int)Side.top] = BorderStyle;
            }

            if (IsDefined(BorderProperty.BorderSizeRight))
            {
                sideSize[(int)Side.right] = BorderSizeRight;
            }
            else if (IsDefined(BorderProperty.BorderSize))
            {
                sideSize[(int)Side.right] = BorderSize;
            }
            else
            {
                sideSize[(int)Side.right] = 0;
            }
            if (IsDefined(BorderProperty.BorderColorRight))
            {
                sideColor[(int)Side.right] = BorderColorRight;
            }
            else if (IsDefined(BorderProperty.BorderColor))
            {
                sideColor[(int)Side.right] = BorderColor;
            }
            if (IsDefined(BorderProperty.BorderStyleRight))
            {
                sideStyle[(int)Side.right] = BorderStyleRight;
            }
            else if (IsDefined(BorderProperty.BorderStyle))
            {
                sideStyle[(int)Side.right] = BorderStyle;
            }

            if (IsDefined(BorderProperty.BorderSizeBottom))
            {
                sideSize[(int)Side.bottom] = BorderSizeBottom;
            }
            else if (IsDefined(BorderProperty.BorderSize))
            {
                sideSize[(int)Side.bottom] = BorderSize;
            }
            else
            {
                sideSize[(int)Side.bottom] = 0;
            }

            if (IsDefined(BorderProperty.BorderColorBottom))
            {
                sideColor[(int)Side.bottom] = BorderColorBottom;
            }
            else if (IsDefined(BorderProperty.BorderColor))
            {
                sideColor[(int)Side.bottom] = BorderColor;
            }
            if (IsDefined(BorderProperty.BorderStyleBottom))
            {
                sideStyle[(int)Side.bottom] = BorderStyleBottom;
            }
            else if (IsDefined(BorderProperty.BorderStyle))
            {
                sideStyle[(int)Side.bottom] = BorderStyle;
            }

            // The loop stops at the first side that differs from side 0 in width, color or style
            // and clears just one flag. That is enough, because the three flags are only ever used
            // together.
            bool sameWidth = true;
            bool sameColor = true;
            bool sameStyle = true;
            for (int i = 0; i < 4; i++)
            {
                if (sideSize[i] != sideSize[0])
                {
                    sameWidth = false;
                    break;
                }
                else if (sideColor[i] != sideColor[0])
                {
                    sameColor = false;
                    break;
                }
                else if (sideStyle[i] != sideStyle[0])
                {
                    sameStyle = false;
                    break;
                }
            }
            if (sameWidth && sameColor && sameStyle)
            {
                // A uniform None style or zero width means there is nothing to draw.
                if ((sideStyle[0] == BorderStyle.None) || (sideSize[0] == 0))
                {
                    return;
                }
                // Uniform simple styles are drawn as one rectangle stroke. Uniform Double and 3D
                // styles skip this block and go through the per-side path below.
                if (sideStyle[0] == BorderStyle.NotSet
                    || sideStyle[0] == BorderStyle.Solid 
                    || sideStyle[0] == BorderStyle.Dashed 
                    || sideStyle[0] == BorderStyle.Dotted)
                {
                    using (Pen pen = new Pen(sideColor[0], (float)sideSize[0]))
                    {
                        if (sideStyle[0] == BorderStyle.Dashed)
                        {
                            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
                            // Custom pattern of a dash twice the width followed by a gap equal to
                            // the width, for example {6, 3} for width 3.
                            pen.DashPattern = new float[] { (sideSize[0] * 2) ,  sideSize[0] };
                        }
                        else if (sideStyle[0] == BorderStyle.Dotted)
                        {
                            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
                            // Dotted uses equal on and off lengths of one width.
                            pen.DashPattern = new float[] { sideSize[0], (sideSize[0]) };
                        }
                        // Clipping to the cell, further limited by any existing clip, keeps the
                        // stroke inside; ResetClip afterwards removes it.
                        RectangleF drawBounds = new RectangleF(x, y ,width , height);
                        drawBounds.Intersect(clipBounds);
                        g.SetClip(drawBounds);
                        // The pen is centered on its path, so insetting by half the width keeps
                        // the stroke inside the cell, and PDF_SMART_DISTANCE enlarges the
                        // rectangle by that amount on each edge. For x 0, y 0, width 100, height
                        // 20 and border width 2, the path starts at (1-d, 1-d) with size (98+2d,
                        // 18+2d), where d is that constant.
                        g.DrawRectangle(pen, x + (sideSize[0] / 2f) - PdfExport.PDF_SMART_DISTANCE, y + (sideSize[0] / 2f) - PdfExport.PDF_SMART_DISTANCE, width - sideSize[0] + PdfExport.PDF_SMART_DISTANCE * 2, height - sideSize[0] + PdfExport.PDF_SMART_DISTANCE * 2);
                        g.ResetClip();
                    }
                    return;
                }
            }

            // Midlines half each side's width in from its edge, where PaintBorderSide centers its
            // pen.
            float leftMidOffset = x + (sideSize[(int)Side.left] / 2f);
            float topMidOffset = y + (sideSize[(int)Side.top] / 2f);
            float rightMidOffset = x + width - (sideSize[(int)Side.right] / 2f);
            float bottomMidOffset = y + height - (sideSize[(int)Side.bottom] / 2f);


            // Outer corners in the order top-left, top-right, bottom-right, bottom-left.
            PointF[] points = { new PointF(x, y), new PointF(x + width, y), 
                                new PointF(x + width, y + height), new PointF(x, y + height) };
            // Inner corners, each moved in by the widths of its two adjacent sides. Both corner
            // arrays are indexed with (int)Side values, so the corner order and the Side enum
            // values must line up.
            PointF[] points2 = { new PointF(x + (sideSize[(int)Side.left]), y + (sideSize[(int)Side.top])), 
                                new PointF(x + width - (sideSize[(int)Side.right]), y + (sideSize[(int)Side.top])), 
                                new PointF(x + width - (sideSize[(int)Side.right]), y + height - (sideSize[(int)Side.bottom])), 
                                new PointF(x + (sideSize[(int)Side.left]), y + height - (sideSize[(int)Side.bottom])) };

            // Outer corners are pushed outward and inner corners inward by PDF_SMART_DISTANCE,
            // enlarging each side's clip region slightly on both edges.
            points[0].X -= PdfExport.PDF_SMART_DISTANCE;
            points[0].Y -= PdfExport.PDF_SMART_DISTANCE;
            points[1].X += PdfExport.PDF_SMART_DISTANCE;
            points[1].Y -= PdfExport.PDF_SMART_DISTANCE;
            points[2].X += PdfExport.PDF_SMART_DISTANCE;
            points[2].Y += PdfExport.PDF_SMART_DISTANCE;
            points[3].X -= PdfExport.PDF_SMART_DISTANCE;
            points[3].Y += PdfExport.PDF_SMART_DISTANCE;

            points2[0].X += PdfExport.PDF_SMART_DISTANCE;
            points2[0].Y += PdfExport.PDF_SMART_DISTANCE;
            points2[1].X -= PdfExport.PDF_SMART_DISTANCE;
            points2[1].Y += PdfExport.PDF_SMART_DISTANCE;
            points2[2].X -= PdfExport.PDF_SMART_DISTANCE;
            points2[2].Y -= PdfExport.PDF_SMART_DISTANCE;
            points2[3].X += PdfExport.PDF_SMART_DISTANCE;
            points2[3].Y -= PdfExport.PDF_SMART_DISTANCE;

            // The overall clip is widened by three times that distance, so it does not cut off the
            // pushed-out outer corners.
            clipBounds.Inflate(PdfExport.PDF_SMART_DISTANCE * 3, PdfExport.PDF_SMART_DISTANCE * 3);

            // One path is reused for all four sides; track.Reset after each side clears it for the
            // next.
            using (System.Drawing.Drawing2D.GraphicsPath track = new System.Drawing.Drawing2D.GraphicsPath())
            {
                // A side is drawn only if its style is not None, its width is not 0 and its color
                // is not fully transparent.
                if (sideStyle[(int)Side.left] != BorderStyle.None && sideSize[(int)Side.left] != 0 && sideColor[(int)Side.left].A != 0)
                {
                    // The clip region is the quadrilateral between two outer corners and the
                    // matching inner corners, closed back to the first point, so each side's line
                    // is cut where it meets its neighbours.
                    track.AddLines(new PointF[] { points[(int)Side.left], points2[(int)Side.left], points2[(int)Side.bottom], points[(int)Side.bottom], points[(int)Side.left] });
                    using (Region left = new Region(track))
                    {
                        left.Intersect(clipBounds);
                        g.SetClip(left, System.Drawing.Drawing2D.CombineMode.Replace);
                        // The line runs along the left midline over the full height, from bottom
                        // to top, and the clip region trims its ends.
                        PaintBorderSide(g, new PointF(leftMidOffset, y + height), new PointF(leftMidOffset, y), sideColor[(int)Side.left], (float)sideSize[(int)Side.left], sideStyle[(int)Side.left], Side.left);
                    }
                    g.ResetClip();
                    track.Reset();
                }

                if (sideStyle[(int)Side.top] != BorderStyle.None && sideSize[(int)Side.top] != 0 && sideColor[(int)Side.top].A != 0)
                {
                    // Top side, built from the top and left corner entries.
                    track.AddLines(new PointF[] { points[(int)Side.top], points2[(int)Side.top], points2[(int)Side.left], points[(int)Side.left], points[(int)Side.top] });
                    using (Region left = new Region(track))
                    {
                        left.Intersect(clipBounds);
                        g.SetClip(left, System.Drawing.Drawing2D.CombineMode.Replace);
                        // The top line runs left to right along the top midline over the full
                        // width.
                        PaintBorderSide(g, new PointF(x, topMidOffset), new PointF(x + width, topMidOffset), sideColor[(int)Side.top], (float)sideSize[(int)Side.top], sideStyle[(int)Side.top], Side.top);
                    }
                    g.ResetClip();
                    track.Reset();
                }

                if (sideStyle[(int)Side.right] != BorderStyle.None && sideSize[(int)Side.right] != 0 && sideColor[(int)Side.right].A != 0)
                {
                    // Right side, built from the right and top corner entries.
                    track.AddLines(new PointF[] { points[(int)Side.right], points2[(int)Side.right], points2[(int)Side.top], points[(int)Side.top], points[(int)Side.right] });
                    using (Region left = new Region(track))
                    {
                        left.Intersect(clipBounds);
                        g.SetClip(left, System.Drawing.Drawing2D.CombineMode.Replace);
                        // The right line runs top to bottom along the right midline.
                        PaintBorderSide(g, new PointF(rightMidOffset, y), new PointF(rightMidOffset, y + height), sideColor[(int)Side.right], (float)sideSize[(int)Side.right], sideStyle[(int)Side.right], Side.right);
                    }
                    g.ResetClip();
                    track.Reset();
                }

                if (sideStyle[(int)Side.bottom] != BorderStyle.None && sideSize[(int)Side.bottom] != 0 && sideColor[(int)Side.bottom].A != 0)
                {
                    // Bottom side, built from the bottom and right corner entries.
                    track.AddLines(new PointF[] { points[(int)Side.bottom], points2[(int)Side.bottom], points2[(int)Side.right], points[(int)Side.right], points[(int)Side.bottom] });
                    using (Region left = new Region(track))
                    {
                        left.Intersect(clipBounds);
                        g.SetClip(left, System.Drawing.Drawing2D.CombineMode.Replace);
                        // The bottom line runs right to left along the bottom midline.
                        PaintBorderSide(g, new PointF(x + width, bottomMidOffset), new PointF(x, bottomMidOffset), sideColor[(int)Side.bottom], (float)sideSize[(int)Side.bottom], sideStyle[(int)Side.bottom], Side.bottom);
                    }
                    g.ResetClip();
                    track.Reset();
                }
            }
        }

        #endregion

        #region IPdfBorderSupport Members

        /// <summary>
        /// Effective left width with the same fallback as Paint: the side value, then BorderSize,
        /// then 0.
        /// </summary>
        internal int LeftSize 
        {
            get 
            {
                int size = 0;
                if (this.IsDefined(BorderProperty.BorderSizeLeft))
                {
                    size = this.BorderSizeLeft;
                }
                else if (IsDefined(BorderProperty.BorderSize))
                {
                    size = this.BorderSize;
                }
                return size;
            }
        }

        /// <summary>
        /// Effective right width, resolved like LeftSize.
        /// </summary>
        internal int RightSize
        {
            get
            {
                int size = 0;
                if (IsDefined(BorderProperty.BorderSizeRight))
                {
                    size = this.BorderSizeRight;
                }
                else if (IsDefined(BorderProperty.BorderSize))
                {
                    size = this.BorderSize;
                }
                return size;
            }
        }

        /// <summary>
        /// Effective top width, resolved like LeftSize.
        /// </summary>
        internal int TopSize
        {
            get
            {
                int size = 0;
                if (IsDefined(BorderProperty.BorderSizeTop))
                {
                    size = this.BorderSizeTop;
                }
                else if (IsDefined(BorderProperty.BorderSize))
                {
                    size = this.BorderSize;
                }
                return size;
            }
        }

        /// <summary>
        /// Effective bottom width, resolved like LeftSize; a defined 0 is returned as 0 rather than
        /// falling back.
        /// </summary>
        internal int BottomSize
        {
            get
            {
                int size = 0;
                if (IsDefined(BorderProperty.BorderSizeBottom))
                {
                    size = this.BorderSizeBottom;
                }
                else if (IsDefined(BorderProperty.BorderSize))
                {
                    size = this.BorderSize;
                }
                return size;
            }
        }
        #endregion
    }
}
