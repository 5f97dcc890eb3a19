/*
 * Shows and edits a cell as a list box built from the Items captions and the parallel Values
 * array; setting either to null stores an empty array. Each paint or edit creates a new renderer
 * or editor from the current fields. The posted form field named by the cell id supplies the
 * edited value.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using FarPoint.Web.Spread.Editor;
using FarPoint.Web.Spread.Model;
using FarPoint.Web.Spread.Renderer;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// A cell shown and edited as a list box of Items (with Values for the stored value).
	/// </summary>
	[Serializable]
	public class ListBoxCellType : BaseCellType, ISerializeSupport
	{
		private string[] items = new string[0];
		private string[] values = new string[0];
		private int rows = 4;

		public ListBoxCellType()
		{
		}

		public ListBoxCellType(string[] items)
		{
			Items = items;
		}

		[FpDescription("ListBoxCellType.Items")]
		public string[] Items
		{
			get { return items; }
			set { items = value == null ? new string[0] : value; }
		}

		[FpDescription("ListBoxCellType.Values")]
		public string[] Values
		{
			get { return values; }
			set { values = value == null ? new string[0] : value; }
		}

		[DefaultValue(4), FpDescription("ListBoxCellType.Rows")]
		public int Rows
		{
			get { return rows; }
			set { rows = value; }
		}

		public override Control GetEditorControl(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
		{
			ListBoxEditor editor = new ListBoxEditor(items, values);
			// Rows is copied onto the editor before it builds the control.
			editor.Rows = rows;
			return editor.GetEditorControl(id, parent, style, margin, value, upperLevel);
		}

		public override Control PaintCell(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
		{
			// Only Items reach the renderer; Values are used only while editing.
			return new ListBoxRenderer(items).PaintCell(id, parent, style, margin, value, upperLevel);
		}

		public override object GetEditorValue(Control owner, string id)
		{
			// Reads the raw posted string for the editor's id, which Parse then keeps unchanged.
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
			// Four is the default, so Rows is written only when it differs.
			if (rows != 4) w.WriteElementString("Rows", XmlConvert.ToString(rows));
			return true;
		}

		public bool Deserialize(XmlNodeReader r)
		{
			XmlNode node = CellTypeXml.Read(r);
			Items = CellTypeXml.List(node, "Items");
			Values = CellTypeXml.List(node, "Values");
			string s = CellTypeXml.Child(node, "Rows");
			// Rows keeps its current value when the element is absent.
			if (s != null) rows = XmlConvert.ToInt32(s);
			return true;
		}
	}
}
