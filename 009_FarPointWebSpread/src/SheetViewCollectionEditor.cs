/*
 * Provides the design-time editor for a RalraNo's sheet collection, adding undo on Cancel to the
 * standard collection dialog. CreateCollectionForm finds the dialog's property grid, list box and
 * Cancel button by searching its control tree and hooks their events. EditValue snapshots every
 * named style as XML, SelectedObjectChanged snapshots each sheet the first time it is selected,
 * and ValueChanged records edited sheets in dirtyList. ClickCancel rebuilds the named styles and
 * reloads each edited sheet from these snapshots, and FormClosed discards them. After changes,
 * UpdateSpread pushes EnableAjaxCall through its property descriptor to its opposite and back.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Reflection;
using System.Xml;
using FarPoint.Web.Spread.Model;
using System.IO;
using System.Xml.Serialization;

namespace FarPoint.Web.Spread
{
	internal class SheetViewCollectionEditor : CollectionEditor
	{
		private RalraNo target;
		private ListBox list;
		private PropertyGrid grid;
		private bool inited;
		private System.Collections.ArrayList namedStyles = new System.Collections.ArrayList();
		private System.Collections.Hashtable undoList = new System.Collections.Hashtable();
		private System.Collections.ArrayList dirtyList = new System.Collections.ArrayList();
		/// <summary>
		/// Slot 0 holds the list's current selected indices and slot 1 the previous ones; both
		/// start null until the list selection first changes.
		/// </summary>
		private int[][] selectedIndices = new int[2][];


		public SheetViewCollectionEditor(Type type)
			: base(type)
		{
		}

		protected override CollectionForm CreateCollectionForm()
		{
			CollectionForm form = base.CreateCollectionForm();

			grid = FindPropertyGrid(form);
			list = FindListBox(form);
			// The handlers attached here rely on grid and list being found; FindPropertyGrid and
			// FindListBox return null when the form holds no such control.
			list.SelectedIndexChanged += new EventHandler(SelectedIndexChanged);
			Button cancelButton = FindButton(form, "Cancel");
			// The Cancel button is matched by its exact text, so if none is found, Cancel leaves
			// edited sheets and styles as they are.
			if (cancelButton != null) cancelButton.Click += new EventHandler(ClickCancel);
			grid.HelpVisible = true;
			grid.ToolbarVisible = true;
			grid.PropertyValueChanged += new PropertyValueChangedEventHandler(ValueChanged);
			grid.SelectedObjectsChanged += new EventHandler(SelectedObjectChanged);
			form.Closed += new EventHandler(FormClosed);
			form.Load += new EventHandler(FormLoad);
			return form;
		}

		private void SelectedIndexChanged(object sender, EventArgs e)
		{
			// The current selection moves to the previous slot before the new one is copied in, so
			// the last selection survives the change.
			selectedIndices[1] = selectedIndices[0];
			selectedIndices[0] = new int[list.SelectedIndices.Count];
			list.SelectedIndices.CopyTo(selectedIndices[0], 0);
			// When the spread holds more sheets than the list shows, the sheet at the first
			// previously selected index is removed from target.Sheets; for example, with 3 sheets,
			// 2 list items and a previous selection of [1], Sheets[1] is removed.
			if (target.Sheets.Count > list.Items.Count && selectedIndices[1].Length > 0)
			{
				target.Sheets.Remove(target.Sheets[(int)selectedIndices[1][0]]);
			}
		}

		/// <summary>
		/// Depth-first search that returns the first PropertyGrid among the descendants of p, or
		/// null when p is null or has none.
		/// </summary>
		private PropertyGrid FindPropertyGrid(Control p)
		{
			if (p != null)
			{
				foreach (Control c in p.Controls)
				{
					PropertyGrid g = c as PropertyGrid;
					if (g != null) return g;
					g = FindPropertyGrid(c);
					if (g != null) return g;
				}
			}
			return null;
		}

		private ListBox FindListBox(Control p)
		{
			if (p != null)
			{
				foreach (Control c in p.Controls)
				{
					ListBox b = c as ListBox;
					if (b != null) return b;
					b = FindListBox(c);
					if (b != null) return b;
				}
			}
			return null;
		}

		/// <summary>
		/// Like FindListBox, but a button matches only when its Text equals text exactly, with case
		/// counted.
		/// </summary>
		private Button FindButton(Control p, string text)
		{
			if (p != null)
			{
				foreach (Control c in p.Controls)
				{
					Button b = c as Button;
					if (b != null && b.Text.Equals(text)) return b;
					b = FindButton(c, text);
					if (b != null) return b;
				}
			}
			return null;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider service, object value)
		{
			// target keeps its earlier value when the context is not an RalraNo, and the loop
			// below needs a non-null target.
			if (context != null && context.Instance is RalraNo)
			{
				this.target = (RalraNo)context.Instance;
			}
			// Each named style is saved as an XML string before the dialog opens; ClickCancel
			// rebuilds the styles from these strings, and FormClosed clears the list.
			foreach (NamedStyle style in target.NamedStyles)
			{
				namedStyles.Add(SaveStyle(style));
			}
			dirtyList.Clear();
			undoList.Clear();
			return base.EditValue(context, service, value);
		}

		protected override string HelpTopic
		{
			// For a collection type named X the help topic is "X Class".
			get { return CollectionType.Name + " Class"; }
		}

		private void ValueChanged(object sender, PropertyValueChangedEventArgs e)
		{
			if (this.target != null)
			{
				try
				{
					// When a sheet's DefaultStyle Name is edited, the grid item three levels up
					// holds the SheetView, and reassigning DefaultStyle to itself runs its setter
					// again with the renamed style.
					if (e.ChangedItem.Parent != null && e.ChangedItem.Parent.PropertyDescriptor != null
						&& e.ChangedItem.Parent.PropertyDescriptor.Name == "DefaultStyle" && e.ChangedItem.PropertyDescriptor.Name == "Name"
						&& e.ChangedItem.Parent.Parent.Parent != null && e.ChangedItem.Parent.Parent.Parent.Value is SheetView)
					{
						((SheetView)e.ChangedItem.Parent.Parent.Parent.Value).DefaultStyle
							= ((SheetView)e.ChangedItem.Parent.Parent.Parent.Value).DefaultStyle;
						grid.Refresh();
					}
					// This starts a new if/else chain, so the ColumnHeader and RowHeader branches
					// are tested even after the sheet DefaultStyle branch above has run.
					if (e.ChangedItem.Parent != null && e.ChangedItem.Parent.PropertyDescriptor != null
						&& e.ChangedItem.Parent.PropertyDescriptor.Name == "SheetCornerStyle" && e.ChangedItem.PropertyDescriptor.Name == "Name"
						&& e.ChangedItem.Parent.Parent.Parent != null && e.ChangedItem.Parent.Parent.Parent.Value is SheetView)
					{
						((SheetView)e.ChangedItem.Parent.Parent.Parent.Value).SheetCornerStyle
							= ((SheetView)e.ChangedItem.Parent.Parent.Parent.Value).SheetCornerStyle;
						grid.Refresh();
					}
					else if (e.ChangedItem.Parent != null && e.ChangedItem.Parent.Parent != null && e.ChangedItem.Parent.PropertyDescriptor != null
						&& e.ChangedItem.Parent.PropertyDescriptor.Name == "DefaultStyle" && e.ChangedItem.PropertyDescriptor.Name == "Name"
						&& e.ChangedItem.Parent.Parent.Value is ColumnHeader)
					{
						((ColumnHeader)e.ChangedItem.Parent.Parent.Value).DefaultStyle
							= ((ColumnHeader)e.ChangedItem.Parent.Parent.Value).DefaultStyle;
						grid.Refresh();
					}
					else if (e.ChangedItem.Parent != null && e.ChangedItem.Parent.Parent != null && e.ChangedItem.Parent.PropertyDescriptor != null
						&& e.ChangedItem.Parent.PropertyDescriptor.Name == "DefaultStyle" && e.ChangedItem.PropertyDescriptor.Name == "Name"
						&& e.ChangedItem.Parent.Parent.Value is RowHeader)
					{
						((RowHeader)e.ChangedItem.Parent.Parent.Value).DefaultStyle
							= ((RowHeader)e.ChangedItem.Parent.Parent.Value).DefaultStyle;
						grid.Refresh();
					}
					// Each edit updates the spread, and the grid's selected sheet enters dirtyList
					// once, so ClickCancel knows which sheets to restore.
					UpdateSpread();
					object selected = ((PropertyGrid)sender).SelectedObject;
					if (selected is SheetView && !dirtyList.Contains(selected)) dirtyList.Add(selected);
				}
				catch (ObjectDisposedException) { }
			}
		}

		private void SelectedObjectChanged(object sender, EventArgs e)
		{
			// Selection changes before FormLoad sets inited are ignored, so no snapshot is taken
			// while the form is still being built.
			if (!inited) return;
			// Snapshots are only taken when an HttpContext is current or the target's site is in
			// design mode.
			if (System.Web.HttpContext.Current == null && (target.Site == null || !target.Site.DesignMode)) return;
			object selected = ((PropertyGrid)sender).SelectedObject;
			// Only the first selection of a sheet is saved, so the snapshot keeps its state from
			// before any edit in this session.
			if (selected is SheetView && !undoList.ContainsKey((SheetView)selected))
			{
				undoList.Add((SheetView)selected, SaveSheet((SheetView)selected));
			}
			// when selected changed, update spread's selected sheet
			if (selected is SheetView && list != null) target.ActiveSheetViewIndex = list.SelectedIndex;
			UpdateSpread();
		}

		/// <summary>
		/// Wraps the sheet's own serialized output in a "sheet" root element and returns the XML
		/// document as a string.
		/// </summary>
		private string SaveSheet(SheetView sheet)
		{
			System.IO.StringWriter strWriter = new FarPoint.Web.Spread.Model.Serializer.StringWriter();
			XmlTextWriter writer = new XmlTextWriter(strWriter);
			writer.WriteStartDocument();
			writer.WriteStartElement("sheet");
			((ISerializeSupport)sheet).Serialize(writer);
			writer.WriteEndElement();
			writer.WriteEndDocument();
			writer.Close();
			return strWriter.ToString();
		}

		/// <summary>
		/// Does nothing for a null sheet or a null or empty state; any parse or deserialize failure
		/// is rethrown as ArgumentException.
		/// </summary>
		private void LoadSheet(SheetView sheet, string state)
		{
			if (sheet == null) return;

			if (state != null && state.Length > 0)
			{
				// load properties
				try
				{
					StringReader sr = new StringReader(state);
					XmlTextReader reader = new XmlTextReader(sr);
					// DTD processing is prohibited, so a snapshot holding a DTD fails to load
					// instead of being expanded.
					reader.DtdProcessing = DtdProcessing.Prohibit;
					XmlDocument doc = new XmlDocument();
					doc.Load(reader);
					reader.Close();
					XmlNode node = doc.SelectSingleNode(".//sheet");
					XmlNodeReader nodeReader = new XmlNodeReader(node);
					bool read = true;
					// After a "sheet" element is passed to ExtractNode, read is false, so the next
					// pass checks the reader's current node without calling Read again.
					while (!read || nodeReader.Read())
					{
						read = true;
						if (nodeReader.NodeType == XmlNodeType.Element)
						{
							if (nodeReader.Name.Equals("sheet"))
							{
								((ISerializeSupport)sheet).Deserialize(Serializer.ExtractNode(nodeReader));
								read = false;
							}
						}
					}
				}
				catch
				{
					throw new ArgumentException("Invalid XML DesignString.", "value");
				}
			}
		}

		private string SaveStyle(NamedStyle style)
		{
			System.IO.StringWriter strWriter = new FarPoint.Web.Spread.Model.Serializer.StringWriter();
			XmlTextWriter writer = new XmlTextWriter(strWriter);
			writer.WriteStartDocument();
			writer.WriteStartElement("style");
			style.Serialize(writer);
			writer.WriteEndElement();
			writer.WriteEndDocument();
			writer.Close();
			return strWriter.ToString();
		}

		private void LoadStyle(NamedStyle style, string state)
		{
			if (style == null)
				return;
			// The style is reset even when state is empty, so an empty snapshot yields a style
			// with only its reset values.
			style.Reset();
			if (state != null && state.Length > 0)
			{
				try
				{
					StringReader sr = new StringReader(state);
					XmlTextReader reader = new XmlTextReader(sr);
					reader.DtdProcessing = DtdProcessing.Prohibit;
					XmlDocument doc = new XmlDocument();
					doc.Load(reader);
					reader.Close();
					XmlNode node = doc.SelectSingleNode(".//style");
					XmlNodeReader nodeReader = new XmlNodeReader(node);
					bool read = true;
					while (!read || nodeReader.Read())
					{
						read = true;
						if (nodeReader.NodeType == XmlNodeType.Element)
						{
							if (nodeReader.Name.Equals("style"))
							{
								style.Deserialize(Serializer.ExtractNode(nodeReader));
								read = false;
							}
						}
					}
				}
				catch
				{
					throw new ArgumentException("Invalid XML DesignString.", "value");
				}
			}
		}

		private void ClickCancel(object sender, EventArgs e)
		{
			// Named styles are rebuilt from the EditValue snapshots only when at least one sheet
			// was edited.
			if (dirtyList.Count > 0)
			{
				target.NamedStyles.Clear();
				foreach (object state in namedStyles)
				{
					NamedStyle style = new NamedStyle();
					LoadStyle(style, (string)state);
					target.NamedStyles.Add(style);
				}
			}
			foreach (Object sheet in dirtyList)
			{
				// Only sheets that were both edited and snapshotted are restored; an edited sheet
				// without a snapshot keeps its changes.
				if (undoList.ContainsKey(sheet))
				{
					SheetView proxy = (SheetView)sheet;
					// Style references are cleared and properties reset to defaults before the
					// snapshot loads, then NamedStyles is reattached and the default styles are
					// read back from the style models at (-1, -1).
					proxy.DefaultStyleName = "";
					proxy.SheetCornerStyle = null;
					proxy.ColumnHeader.DefaultStyleName = "";
					proxy.RowHeader.DefaultStyleName = "";
					ResetProperties(proxy);
					LoadSheet(proxy, (string)undoList[sheet]);
					proxy.NamedStyles = target.NamedStyles;
					proxy.DefaultStyle = proxy.StyleModel.GetDirectInfo(-1, -1, null);
					proxy.ColumnHeader.DefaultStyle = proxy.ColumnHeaderStyleModel.GetDirectInfo(-1, -1, null);
					proxy.RowHeader.DefaultStyle = proxy.RowHeaderStyleModel.GetDirectInfo(-1, -1, null);
				}
			}
			if (dirtyList.Count > 0) UpdateSpread();
		}

		/// <summary>
		/// For each public writable instance property declared on the sheet's own type, skips those
		/// marked Browsable(false) and sets the DefaultValue if one is given; SheetName and
		/// properties without a DefaultValue keep their values.
		/// </summary>
		private void ResetProperties(SheetView sheet)
		{
			Type type = sheet.GetType();
			foreach (PropertyInfo info in type.GetProperties(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public))
			{
				if (info.CanWrite)
				{
					object[] attrs;
					attrs = info.GetCustomAttributes(typeof(BrowsableAttribute), false);
					if (attrs != null && attrs.Length > 0)
					{
						BrowsableAttribute browsable = (BrowsableAttribute)attrs[0];
						if (!browsable.Browsable) continue;
					}
					attrs = info.GetCustomAttributes(typeof(DefaultValueAttribute), false);
					if (info.Name != "SheetName" && attrs != null && attrs.Length > 0)
					{
						DefaultValueAttribute defaultValue = (DefaultValueAttribute)attrs[0];
						if (defaultValue != null) info.SetValue(sheet, defaultValue.Value, null);
					}
				}
			}
		}

		private void FormClosed(object sender, EventArgs e)
		{
			dirtyList.Clear();
			undoList.Clear();
			namedStyles.Clear();
			inited = false;
			// In the web-based designer, the component's "InSheetsEditor" state is set to false
			// here and to true in FormLoad.
			if (RalraNo.InWebBasedDesigner && this.Context != null)
			{
				IComponentDesignerStateService state = this.Context.GetService(typeof(IComponentDesignerStateService)) as IComponentDesignerStateService;
				if (state != null) state.SetState(this.Context.Instance as IComponent, "InSheetsEditor", false);
			}
		}

		private void FormLoad(object sender, EventArgs e)
		{
			if (RalraNo.InWebBasedDesigner && this.Context != null)
			{
				IComponentDesignerStateService state = this.Context.GetService(typeof(IComponentDesignerStateService)) as IComponentDesignerStateService;
				if (state != null) state.SetState(this.Context.Instance as IComponent, "InSheetsEditor", true);
			}
			// inited is set before SelectedIndex is assigned, so the resulting selection change
			// reaches SelectedObjectChanged and the active sheet gets its snapshot.
			list.ClearSelected();
			inited = true;
			list.SelectedIndex = target.ActiveSheetViewIndex;
		}

		private void UpdateSpread()
		{
			if (target == null) return;
			RalraNo spread = target;
			// The property is set to its opposite and then back, so EnableAjaxCall ends unchanged
			// while two changes go through its descriptor.
			PropertyDescriptor property = TypeDescriptor.GetProperties(spread)["EnableAjaxCall"];
			bool enableAjax = (bool)property.GetValue(spread);
			property.SetValue(spread, !enableAjax);
			property.SetValue(spread, enableAjax);
		}

	}
}
