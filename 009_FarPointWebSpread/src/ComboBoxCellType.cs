using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using FarPoint.Web.Spread.Editor;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// A cell edited with a drop-down list. The items come from Items (and Values) or from a
	/// data source: DataTextField gives the text of each item and DataValueField its value.
	/// With UseValue the cell keeps the value of the chosen item and shows its text.
	/// </summary>
	[Serializable]
	public class ComboBoxCellType : BaseCellType, ISerializeSupport, IAutoPostBack
	{
		private string[] items = new string[0];
		private string[] values = new string[0];
		private bool showButton;
		private bool useValue;
		private bool autoPostBack;
		[NonSerialized]
		private object dataSource;
		private string dataMember = string.Empty;
		private string dataTextField = string.Empty;
		private string dataValueField = string.Empty;

		public ComboBoxCellType()
		{
		}

		public ComboBoxCellType(string[] items)
		{
			Items = items;
		}

		public ComboBoxCellType(string[] items, string[] values)
		{
			Items = items;
			Values = values;
		}

		[FpDescription("ComboBoxCellType.Items")]
		public string[] Items
		{
			get { return items; }
			set { items = value == null ? new string[0] : value; }
		}

		[FpDescription("ComboBoxCellType.Values")]
		public string[] Values
		{
			get { return values; }
			set { values = value == null ? new string[0] : value; }
		}

		/// <summary>
		/// Whether the drop-down button is shown when the cell is not being edited.
		/// </summary>
		[DefaultValue(false), FpDescription("ComboBoxCellType.ShowButton")]
		public bool ShowButton
		{
			get { return showButton; }
			set { showButton = value; }
		}

		[DefaultValue(false), FpDescription("ComboBoxCellType.UseValue")]
		public bool UseValue
		{
			get { return useValue; }
			set { useValue = value; }
		}

		[DefaultValue(false), FpDescription("ComboBoxCellType.AutoPostBack")]
		public bool AutoPostBack
		{
			get { return autoPostBack; }
			set { autoPostBack = value; }
		}

		/// <summary>
		/// A list source for the items (a DataTable, DataView, DataSet with DataMember, or any
		/// list); setting it fills Items and Values at once.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object DataSource
		{
			get { return dataSource; }
			set
			{
				dataSource = value;
				Bind();
			}
		}

		[DefaultValue(""), FpDescription("ComboBoxCellType.DataMember")]
		public string DataMember
		{
			get { return dataMember; }
			set
			{
				dataMember = value == null ? string.Empty : value;
				Bind();
			}
		}

		[DefaultValue(""), FpDescription("ComboBoxCellType.DataTextField")]
		public string DataTextField
		{
			get { return dataTextField; }
			set
			{
				dataTextField = value == null ? string.Empty : value;
				Bind();
			}
		}

		[DefaultValue(""), FpDescription("ComboBoxCellType.DataValueField")]
		public string DataValueField
		{
			get { return dataValueField; }
			set
			{
				dataValueField = value == null ? string.Empty : value;
				Bind();
			}
		}

		/// <summary>
		/// Reads the items of the data source; a data set's table is taken by DataMember, and
		/// by its first table when DataMember names none of them.
		/// </summary>
		private void Bind()
		{
			object source = dataSource;
			if (source == null)
				return;
			if (source is DataSet)
			{
				DataSet ds = (DataSet)source;
				source = dataMember.Length > 0 && ds.Tables.Contains(dataMember) ? ds.Tables[dataMember] : (ds.Tables.Count > 0 ? ds.Tables[0] : null);
			}
			if (source is DataTable)
				source = ((DataTable)source).DefaultView;
			IEnumerable list = source as IEnumerable;
			if (list == null)
				return;
			ArrayList texts = new ArrayList();
			ArrayList keys = new ArrayList();
			foreach (object item in list)
			{
				texts.Add(Field(item, dataTextField));
				keys.Add(Field(item, dataValueField.Length > 0 ? dataValueField : dataTextField));
			}
			items = (string[])texts.ToArray(typeof(string));
			values = (string[])keys.ToArray(typeof(string));
		}

		private static string Field(object item, string field)
		{
			if (item == null)
				return string.Empty;
			if (field == null || field.Length == 0)
				return item is DataRowView ? Convert.ToString(((DataRowView)item)[0]) : item.ToString();
			object value = DataBinder.Eval(item, field);
			return value == null || value is DBNull ? string.Empty : Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture);
		}

		private ComboBoxEditor CreateEditor()
		{
			ComboBoxEditor editor = new ComboBoxEditor(items, values);
			editor.UseValue = useValue;
			editor.AutoPostBack = autoPostBack;
			return editor;
		}

		/// <summary>
		/// The text of the item that holds the value (by its value with UseValue, else by text).
		/// </summary>
		public override string Format(object o)
		{
			if (o == null)
				return string.Empty;
			string s = o.ToString();
			if (useValue)
			{
				for (int i = 0; i < values.Length && i < items.Length; i++)
					if (values[i] == s)
						return items[i];
			}
			return s;
		}

		public override object Parse(string s)
		{
			return s;
		}

		public override Control GetEditorControl(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
		{
			ComboBoxEditor editor = CreateEditor();
			Control c = editor.GetEditorControl(id, parent, style, margin, value, upperLevel);
			DropDownList list = c as DropDownList;
			if (list != null && value != null)
			{
				string s = value.ToString();
				for (int i = 0; i < list.Items.Count; i++)
				{
					if (list.Items[i].Value == s || list.Items[i].Text == s)
					{
						list.SelectedIndex = i;
						break;
					}
				}
			}
			if (upperLevel)
				ApplyStyleTo(parent, style, margin, upperLevel);
			return c;
		}

		public override object GetEditorValue(Control owner, string id)
		{
			return owner.Page.Request.Form[id];
		}

		public override Control PaintCell(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
		{
			if (showButton)
				return GetEditorControl(id, parent, style, margin, value, upperLevel);
			ApplyStyleTo(parent, style, margin, upperLevel);
			string text = Format(value);
			return new LiteralControl(text.Length == 0 ? "&nbsp;" : System.Web.HttpUtility.HtmlEncode(text));
		}

		public bool Serialize(XmlTextWriter w)
		{
			CellTypeXml.WriteList(w, "Items", items);
			CellTypeXml.WriteList(w, "Values", values);
			if (showButton) w.WriteElementString("ShowButton", "True");
			if (useValue) w.WriteElementString("UseValue", "True");
			if (autoPostBack) w.WriteElementString("AutoPostBack", "True");
			return true;
		}

		public bool Deserialize(XmlNodeReader r)
		{
			XmlNode node = CellTypeXml.Read(r);
			Items = CellTypeXml.List(node, "Items");
			Values = CellTypeXml.List(node, "Values");
			showButton = CellTypeXml.Bool(node, "ShowButton", false);
			useValue = CellTypeXml.Bool(node, "UseValue", false);
			autoPostBack = CellTypeXml.Bool(node, "AutoPostBack", false);
			return true;
		}
	}
}
