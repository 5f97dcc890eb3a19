using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// The column definitions of a row filter; adding or removing one raises Changed.
	/// </summary>
	[Serializable]
	public class FilterColumnDefinitionCollection : IEnumerable
	{
		private ArrayList items = new ArrayList();
		[NonSerialized]
		private CollectionChangeEventHandler changed;

		public event CollectionChangeEventHandler Changed
		{
			add { changed += value; }
			remove { changed -= value; }
		}

		private void OnChanged(CollectionChangeAction action, object element)
		{
			if (changed != null)
				changed(this, new CollectionChangeEventArgs(action, element));
		}

		public FilterColumnDefinition this[int index]
		{
			get { return (FilterColumnDefinition)items[index]; }
		}

		public int Count
		{
			get { return items.Count; }
		}

		public int Add(FilterColumnDefinition definition)
		{
			int index = items.Add(definition);
			OnChanged(CollectionChangeAction.Add, definition);
			return index;
		}

		public void Remove(FilterColumnDefinition definition)
		{
			if (items.Contains(definition))
			{
				items.Remove(definition);
				OnChanged(CollectionChangeAction.Remove, definition);
			}
		}

		public void RemoveAt(int index)
		{
			Remove((FilterColumnDefinition)items[index]);
		}

		public int IndexOf(FilterColumnDefinition definition)
		{
			return items.IndexOf(definition);
		}

		/// <summary>
		/// The position of the definition of the model column, or -1.
		/// </summary>
		public int GetColumnDefinitionIndexFromColumnIndex(int columnIndex)
		{
			for (int i = 0; i < items.Count; i++)
				if (((FilterColumnDefinition)items[i]).ColumnIndex == columnIndex)
					return i;
			return -1;
		}

		/// <summary>
		/// The model columns of the definitions, in order.
		/// </summary>
		public int[] GetColumnIndexes()
		{
			int[] indexes = new int[items.Count];
			for (int i = 0; i < indexes.Length; i++)
				indexes[i] = ((FilterColumnDefinition)items[i]).ColumnIndex;
			return indexes;
		}

		public IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}

		/// <summary>
		/// Writes the definitions under a FilterColumnDefinitions element, each with its column,
		/// list behaviour and filters.
		/// </summary>
		public bool Serialize(XmlTextWriter w)
		{
			w.WriteStartElement("FilterColumnDefinitions");
			foreach (FilterColumnDefinition definition in items)
			{
				w.WriteStartElement("FilterColumnDefinition");
				w.WriteAttributeString("ColumnIndex", definition.ColumnIndex.ToString(CultureInfo.InvariantCulture));
				w.WriteAttributeString("ListBehavior", ((int)definition.ListBehavior).ToString(CultureInfo.InvariantCulture));
				foreach (IFilterItem filter in definition.Filters)
					if (Serializer.CanSerializeObject(filter))
						Serializer.SerializeObject(filter, "Filter", w);
				w.WriteEndElement();
			}
			w.WriteEndElement();
			return true;
		}

		/// <summary>
		/// Reads what Serialize wrote; the reader is on the FilterColumnDefinitions element and is
		/// left on its end. The filters read are attached to the sheet.
		/// </summary>
		public bool Deserialize(XmlNodeReader r, SheetView sheetView)
		{
			if (r.NodeType == XmlNodeType.Attribute)
				r.MoveToElement();
			if (r.IsEmptyElement)
				return true;
			int depth = r.Depth;
			FilterColumnDefinition definition = null;
			bool read = true;
			while (!read || r.Read())
			{
				read = true;
				if (r.NodeType == XmlNodeType.EndElement && r.Depth == depth)
					break;
				if (r.NodeType != XmlNodeType.Element)
					continue;
				if (r.Name == "FilterColumnDefinition")
				{
					int column = XmlConvert.ToInt32(r.GetAttribute("ColumnIndex"));
					string behavior = r.GetAttribute("ListBehavior");
					definition = new FilterColumnDefinition(column, behavior == null ? FilterListBehavior.DefaultFilter : (FilterListBehavior)XmlConvert.ToInt32(behavior));
					Add(definition);
				}
				else if (r.Name == "Filter" && definition != null)
				{
					IFilterItem filter = (IFilterItem)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(IFilterItem));
					if (filter != null)
					{
						filter.SheetView = sheetView;
						definition.Filters.Add(filter);
					}
					read = false;
				}
			}
			return true;
		}
	}
}
