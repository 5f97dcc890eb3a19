/*
 * Shows a cell as a list of radio buttons built from Items and Values, in display mode as well as
 * edit mode, because PaintCell returns the editor control. The cell's value is the posted form
 * field named by the editor id, and Parse keeps that text unchanged. Setting Items or Values to
 * null stores an empty array instead. The XML form holds both lists, and it holds the direction
 * only when the direction is not Vertical.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using FarPoint.Web.Spread.Editor;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// A cell shown and edited as a list of radio buttons, one for each of Items.
	/// </summary>
	[Serializable]
	public class RadioButtonListCellType : BaseCellType, ISerializeSupport
	{
		private string[] items = new string[0];
		private string[] values = new string[0];
		private RepeatDirection repeatDirection = RepeatDirection.Vertical;

		public RadioButtonListCellType()
		{
		}

		public RadioButtonListCellType(string[] items)
		{
			Items = items;
		}

		[FpDescription("RadioButtonListCellType.Items")]
		public string[] Items
		{
			get { return items; }
			set { items = value == null ? new string[0] : value; }
		}

		[FpDescription("RadioButtonListCellType.Values")]
		public string[] Values
		{
			get { return values; }
			set { values = value == null ? new string[0] : value; }
		}

		[DefaultValue(RepeatDirection.Vertical), FpDescription("RadioButtonListCellType.RepeatDirection")]
		public RepeatDirection RepeatDirection
		{
			get { return repeatDirection; }
			set { repeatDirection = value; }
		}

		public override Control GetEditorControl(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
		{
			// A new editor is built on every call, so changes to Items, Values or RepeatDirection
			// show at the next render.
			RadioButtonListEditor editor = new RadioButtonListEditor(items, values);
			editor.RepeatDirection = repeatDirection;
			return editor.GetEditorControl(id, parent, style, margin, value, upperLevel);
		}

		/// <summary>
		/// The radio buttons are shown whether or not the cell is being edited.
		/// </summary>
		public override Control PaintCell(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
		{
			return GetEditorControl(id, parent, style, margin, value, upperLevel);
		}

		public override object GetEditorValue(Control owner, string id)
		{
			// This is null when the form has no field with that id, for example when no button was
			// chosen, since browsers post nothing for an unchecked radio group.
			return owner.Page.Request.Form[id];
		}

		public override object Parse(string s)
		{
			return s;
		}

		public bool Serialize(XmlTextWriter w)
		{
			CellTypeXml.WriteList(w, "Items", items);
			CellTypeXml.WriteList(w, "Values", values);
			if (repeatDirection != RepeatDirection.Vertical) w.WriteElementString("RepeatDirection", repeatDirection.ToString());
			return true;
		}

		public bool Deserialize(XmlNodeReader r)
		{
			XmlNode node = CellTypeXml.Read(r);
			Items = CellTypeXml.List(node, "Items");
			Values = CellTypeXml.List(node, "Values");
			string s = CellTypeXml.Child(node, "RepeatDirection");
			// Enum.Parse throws for a name that is not a RepeatDirection member. When the element
			// is missing, the current direction stays.
			if (s != null) repeatDirection = (RepeatDirection)Enum.Parse(typeof(RepeatDirection), s);
			return true;
		}
	}
}
