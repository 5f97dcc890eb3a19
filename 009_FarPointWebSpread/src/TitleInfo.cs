/*
 * Holds a title's visibility, text and height, and routes its colors, alignment, font, margin and
 * border to a single StyleInfo. State travels two ways: GetObjectData and SetObjectData use a
 * Hashtable with short keys for page state, while Serialize and Deserialize write and read XML
 * elements and leave out defaults. Two titles' styles are judged equal by comparing the XML each
 * one serializes to.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// The title shown above the grid (or above a sheet): whether it is shown, its text and
	/// height, and its style (colors, font, alignment, margin and border).
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class TitleInfo : ISerializeSupport
	{
		private bool visible;
		/// <summary>
		/// Kept non-null because the Text setter maps null to empty, so callers can use Text.Length
		/// without a null check.
		/// </summary>
		private string text = string.Empty;
		private Unit height = Unit.Empty;
		/// <summary>
		/// The style properties below read and write this object directly. SetObjectData and
		/// Deserialize may replace it with a new instance.
		/// </summary>
		private StyleInfo styleInfo = new StyleInfo();
		/// <summary>
		/// The height worked out for printing, or -1 before it is.
		/// </summary>
		internal int PixelHeight = -1;

		public TitleInfo()
		{
		}

		[DefaultValue(false), NotifyParentProperty(true), FpDescription("TitleInfo.Visible")]
		public bool Visible
		{
			get { return visible; }
			set { visible = value; }
		}

		[DefaultValue(""), NotifyParentProperty(true), FpDescription("TitleInfo.Text")]
		public string Text
		{
			get { return text; }
			set { text = value == null ? string.Empty : value; }
		}

		[NotifyParentProperty(true), FpDescription("TitleInfo.Height")]
		public Unit Height
		{
			get { return height; }
			set { height = value; }
		}

		/// <summary>
		/// The style of the title.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public StyleInfo StyleInfo
		{
			get { return styleInfo; }
		}

		[NotifyParentProperty(true), TypeConverter(typeof(WebColorConverter))]
		public Color BackColor
		{
			get { return styleInfo.BackColor; }
			set { styleInfo.BackColor = value; }
		}

		[NotifyParentProperty(true), TypeConverter(typeof(WebColorConverter))]
		public Color ForeColor
		{
			get { return styleInfo.ForeColor; }
			set { styleInfo.ForeColor = value; }
		}

		[NotifyParentProperty(true), DefaultValue(HorizontalAlign.NotSet)]
		public HorizontalAlign HorizontalAlign
		{
			get { return styleInfo.HorizontalAlign; }
			set { styleInfo.HorizontalAlign = value; }
		}

		[NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public FontInfo Font
		{
			get { return styleInfo.Font; }
		}

		[NotifyParentProperty(true)]
		public Inset Margin
		{
			get { return styleInfo.Margin; }
			set { styleInfo.Margin = value; }
		}

		[NotifyParentProperty(true)]
		public Border Border
		{
			get { return styleInfo.Border; }
			set { styleInfo.Border = value; }
		}

		/// <summary>
		/// True when both titles have the same style settings.
		/// </summary>
		internal bool IsStyleEquals(TitleInfo other)
		{
			if (other == null)
				return false;
			// Compares the serialized XML text rather than the properties one by one, so every
			// setting that StyleInfo writes takes part.
			return XmlOf(styleInfo) == XmlOf(other.styleInfo);
		}

		private static string XmlOf(StyleInfo style)
		{
			// Invariant culture keeps the text independent of the thread culture, so the
			// comparison does not depend on it.
			System.IO.StringWriter sw = new System.IO.StringWriter(CultureInfo.InvariantCulture);
			XmlTextWriter w = new XmlTextWriter(sw);
			// A wrapping element gives the style's own elements a single root.
			w.WriteStartElement("s");
			style.Serialize(w);
			w.WriteEndElement();
			w.Flush();
			return sw.ToString();
		}

		/// <summary>
		/// The title for the page state; the style is left out when it is the default one.
		/// </summary>
		internal Hashtable GetObjectData(bool useDefaultStyle)
		{
			Hashtable state = new Hashtable();
			state["v"] = visible;
			state["t"] = text;
			// An empty height is left out, and SetObjectData reads a missing "h" back as
			// Unit.Empty.
			if (!height.IsEmpty)
				state["h"] = height.ToString(CultureInfo.InvariantCulture);
			// With useDefaultStyle the "s" key is absent, and SetObjectData then keeps the current
			// style instead of replacing it.
			if (!useDefaultStyle)
				state["s"] = styleInfo.GetObjectData();
			return state;
		}

		internal void SetObjectData(Hashtable state)
		{
			if (state == null)
				return;
			// A missing key leaves visibility or text as it is, but height is always reset, so an
			// absent "h" means an empty height.
			if (state.ContainsKey("v")) visible = (bool)state["v"];
			if (state.ContainsKey("t")) text = (string)state["t"];
			height = state.ContainsKey("h") ? Unit.Parse((string)state["h"], CultureInfo.InvariantCulture) : Unit.Empty;
			if (state.ContainsKey("s"))
			{
				// A fresh StyleInfo is filled so that no setting of the old style survives.
				styleInfo = new StyleInfo();
				styleInfo.SetObjectData((Hashtable)state["s"]);
			}
		}

		public bool Serialize(XmlTextWriter w)
		{
			// Only non-default values are written; they match the defaults that Deserialize uses
			// when an element is missing.
			if (visible) w.WriteElementString("Visible", "True");
			if (text.Length > 0) w.WriteElementString("Text", text);
			if (!height.IsEmpty) w.WriteElementString("Height", height.ToString(CultureInfo.InvariantCulture));
			Serializer.SerializeObject(styleInfo, "StyleInfo", w);
			return true;
		}

		public bool Deserialize(XmlNodeReader r)
		{
			XmlNode node = CellTypeXml.Read(r);
			visible = CellTypeXml.Bool(node, "Visible", false);
			// Goes through the property so that a null from Child becomes empty text.
			Text = CellTypeXml.Child(node, "Text");
			string h = CellTypeXml.Child(node, "Height");
			height = h == null ? Unit.Empty : Unit.Parse(h, CultureInfo.InvariantCulture);
			// The style is read only when its element exists. Without the element, or when no
			// StyleInfo can be built from it, the current style stays.
			XmlNode style = node == null ? null : node["StyleInfo"];
			if (style != null)
			{
				XmlNodeReader reader = new XmlNodeReader(style);
				reader.Read();
				StyleInfo s = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(StyleInfo)) as StyleInfo;
				if (s != null)
					styleInfo = s;
			}
			return true;
		}
	}
}
