/*
 * Stores each row's or column's own settings as AxisInfo entries in a sparse array, and gives back
 * the default entry's value for any property an index has not set. Setters create an entry on
 * demand, growing the array and the count as needed. Most setters then raise Changed for that one
 * index. Add, Remove, Clear, Copy, Move and Swap shift or rewrite whole runs of entries and report
 * the affected range. Serialize writes the default and every non-empty entry to XML, and
 * Deserialize rebuilds the entries from it.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Xml;

namespace FarPoint.Web.Spread.Model
{
	/// <summary>
	/// The sizes, visibility, resizability, merge policy, tags and sort indicators of the rows
	/// (vertical) or columns (horizontal) of a sheet. Index -1 is the default every row or
	/// column takes for what it does not set itself; rows start 22 pixels high and columns 90
	/// wide.
	/// </summary>
	[Serializable]
	public class DefaultSheetAxisModel : ISheetAxisModel, IMovable, ISerializeSupport
	{
		private const int DefaultRowSize = 22;
		private const int DefaultColumnSize = 90;

		/// <summary>
		/// The number of rows or columns, which can exceed items.Length because entries exist only
		/// for indexes that have been written; setting an index at or past it raises it.
		/// </summary>
		private int count;
		private SheetAxisOrientation orientation;
		private AxisInfo defaultInfo = new AxisInfo();
		/// <summary>
		/// One AxisInfo or null per index; a null slot reads everything from defaultInfo.
		/// </summary>
		private SparseArray items;
		/// <summary>
		/// Handlers are not serialized, so after deserialization the field is null until someone
		/// subscribes again; OnChanged checks for that.
		/// </summary>
		[NonSerialized]
		private SheetAxisModelEventHandler changed;

		public DefaultSheetAxisModel()
			: this(0, SheetAxisOrientation.Vertical)
		{
		}

		public DefaultSheetAxisModel(int count, SheetAxisOrientation orientation)
		{
			this.count = count;
			this.orientation = orientation;
			this.items = new SparseArray(count);
			defaultInfo.Size = orientation == SheetAxisOrientation.Vertical ? DefaultRowSize : DefaultColumnSize;
		}

		public event SheetAxisModelEventHandler Changed
		{
			add { changed += value; }
			remove { changed -= value; }
		}

		private void OnChanged(int index, int count, SheetAxisModelEventType type)
		{
			if (changed != null)
				changed(this, new SheetAxisModelEventArgs(index, count, type));
		}

		public int Count
		{
			get { return count; }
		}

		/// <summary>
		/// True when no row or column sets anything of its own.
		/// </summary>
		public bool IsEmpty()
		{
			// Null slots are skipped, and an entry whose properties were all reset counts as empty
			// too.
			foreach (object o in items)
				if (o != null && !((AxisInfo)o).IsEmpty())
					return false;
			return true;
		}

		/// <summary>
		/// The info of the index (-1 for the default); created when asked to.
		/// </summary>
		private AxisInfo Info(int index, bool create)
		{
			// Writing through -1 changes what every index without its own value reads.
			if (index == -1)
				return defaultInfo;
			// Other negative indexes give null, so a setter called with one ends in a
			// NullReferenceException.
			if (index < 0)
				return null;
			if (index >= items.Length)
			{
				if (!create)
					return null;
				// Example: with count 10, SetSize(15, 40) grows items to 16 slots and count to 16.
				items.Length = index + 1;
				if (count < index + 1)
					count = index + 1;
			}
			AxisInfo info = (AxisInfo)items[index];
			if (info == null && create)
			{
				info = new AxisInfo();
				items[index] = info;
			}
			return info;
		}

		/// <summary>
		/// The fallback is decided per property: an index that sets only Size still reads Visible
		/// from defaultInfo.
		/// </summary>
		private AxisInfo Effective(int index, SheetAxisProperty prop)
		{
			AxisInfo info = Info(index, false);
			return info != null && info.IsPropertySet(prop) ? info : defaultInfo;
		}

		public int GetSize(int index)
		{
			return Effective(index, SheetAxisProperty.Size).Size;
		}

		public void SetSize(int index, int value)
		{
			Info(index, true).Size = value;
			OnChanged(index, 1, SheetAxisModelEventType.LayoutItemsUpdated);
		}

		public bool GetVisible(int index)
		{
			return Effective(index, SheetAxisProperty.Visible).Visible;
		}

		public void SetVisible(int index, bool value)
		{
			Info(index, true).Visible = value;
			OnChanged(index, 1, SheetAxisModelEventType.LayoutItemsUpdated);
		}

		public bool GetResizable(int index)
		{
			return Effective(index, SheetAxisProperty.Resizable).Resizable;
		}

		public void SetResizable(int index, bool value)
		{
			Info(index, true).Resizable = value;
			OnChanged(index, 1, SheetAxisModelEventType.AppearanceItemsUpdated);
		}

		public MergePolicy GetMergePolicy(int index)
		{
			return Effective(index, SheetAxisProperty.MergePolicy).MergePolicy;
		}

		public void SetMergePolicy(int index, MergePolicy value)
		{
			Info(index, true).MergePolicy = value;
			OnChanged(index, 1, SheetAxisModelEventType.LayoutItemsUpdated);
		}

		public object GetTag(int index)
		{
			return Effective(index, SheetAxisProperty.Tag).Tag;
		}

		/// <summary>
		/// Unlike the other setters, this raises no Changed event.
		/// </summary>
		public void SetTag(int index, object value)
		{
			Info(index, true).Tag = value;
		}

		public SortIndicator GetSortIndicator(int index)
		{
			return Effective(index, SheetAxisProperty.SortIndicator).SortIndicator;
		}

		public void SetSortIndicator(int index, SortIndicator value)
		{
			Info(index, true).SortIndicator = value;
			OnChanged(index, 1, SheetAxisModelEventType.AppearanceItemsUpdated);
		}

		public bool IsPropertySet(int index, SheetAxisProperty prop)
		{
			AxisInfo info = Info(index, false);
			return info != null && info.IsPropertySet(prop);
		}

		public void ResetProperty(int index, SheetAxisProperty prop)
		{
			// Nothing happens and no event is raised when the index has no entry; otherwise the
			// event type is LayoutItemsUpdated, whatever the property.
			AxisInfo info = Info(index, false);
			if (info != null)
			{
				info.ResetProperty(prop);
				OnChanged(index, 1, SheetAxisModelEventType.LayoutItemsUpdated);
			}
		}

		#region IMovable

		public void Add(int index, int count)
		{
			// At or past items.Length there are no stored entries to shift, but count still grows.
			if (index < items.Length)
				items.InsertRange(index, count);
			this.count += count;
			OnChanged(index, count, SheetAxisModelEventType.ItemsAdded);
		}

		public void Remove(int index, int count)
		{
			if (index < items.Length)
				items.RemoveRange(index, Math.Min(count, items.Length - index));
			// Count never goes below 0.
			this.count = Math.Max(0, this.count - count);
			OnChanged(index, count, SheetAxisModelEventType.ItemsRemoved);
		}

		public void Clear(int index, int count)
		{
			// Only the entries are emptied, so the cleared indexes fall back to the defaults;
			// count is unchanged.
			if (index < items.Length)
				items.Clear(index, Math.Min(count, items.Length - index));
			OnChanged(index, count, SheetAxisModelEventType.LayoutItemsUpdated);
		}

		public void Copy(int fromIndex, int toIndex, int count)
		{
			// Grows items so both the source and the target runs exist, e.g. Copy(2, 20, 3) makes
			// 23 slots; count is not raised here.
			EnsureLength(Math.Max(fromIndex, toIndex) + count);
			SparseArray.Copy(items, fromIndex, items, toIndex, count, true);
			OnChanged(toIndex, count, SheetAxisModelEventType.LayoutItemsUpdated);
		}

		public void Move(int fromIndex, int toIndex, int count)
		{
			EnsureLength(Math.Max(fromIndex, toIndex) + count);
			SparseArray.Move(items, fromIndex, items, toIndex, count);
			OnChanged(toIndex, count, SheetAxisModelEventType.LayoutItemsUpdated);
		}

		public void Swap(int fromIndex, int toIndex, int count)
		{
			EnsureLength(Math.Max(fromIndex, toIndex) + count);
			SparseArray.Swap(items, fromIndex, items, toIndex, count);
			OnChanged(toIndex, count, SheetAxisModelEventType.LayoutItemsUpdated);
		}

		private void EnsureLength(int length)
		{
			if (items.Length < length)
				items.Length = length;
		}

		#endregion

		#region XML

		/// <summary>
		/// Writes the count, the default settings and each row or column that sets something.
		/// </summary>
		public bool Serialize(XmlTextWriter w)
		{
			w.WriteElementString("Orientation", orientation.ToString());
			w.WriteElementString("Count", count.ToString(CultureInfo.InvariantCulture));
			// The default goes out under index -1, so on reading Info(-1, true) fills defaultInfo
			// itself.
			WriteInfo(w, -1, defaultInfo);
			for (int i = 0; i < items.Length; i++)
			{
				AxisInfo info = (AxisInfo)items[i];
				if (info != null && !info.IsEmpty())
					WriteInfo(w, i, info);
			}
			return true;
		}

		private static void WriteInfo(XmlTextWriter w, int index, AxisInfo info)
		{
			w.WriteStartElement("Item");
			w.WriteAttributeString("index", index.ToString(CultureInfo.InvariantCulture));
			// Only set properties are written, so after reading, the unset ones still fall back to
			// the default.
			if (info.IsSizeSet()) w.WriteElementString("Size", info.Size.ToString(CultureInfo.InvariantCulture));
			if (info.IsVisibleSet()) w.WriteElementString("Visible", info.Visible.ToString());
			if (info.IsResizableSet()) w.WriteElementString("Resizable", info.Resizable.ToString());
			if (info.IsMergeSet()) w.WriteElementString("MergePolicy", info.MergePolicy.ToString());
			if (info.IsSortIndicatorSet()) w.WriteElementString("SortIndicator", info.SortIndicator.ToString());
			// A tag the Serializer cannot handle is left out of the XML.
			if (info.IsTagSet() && Serializer.CanSerializeObject(info.Tag)) Serializer.SerializeObject(info.Tag, "Tag", w);
			w.WriteEndElement();
		}

		public bool Deserialize(XmlNodeReader r)
		{
			XmlNode node = CellTypeXml.Read(r);
			// A missing node leaves the model as it was.
			if (node == null)
				return false;
			string o = CellTypeXml.Child(node, "Orientation");
			if (o != null)
				orientation = (SheetAxisOrientation)Enum.Parse(typeof(SheetAxisOrientation), o);
			string c = CellTypeXml.Child(node, "Count");
			if (c != null)
				count = XmlConvert.ToInt32(c);
			// The entries are replaced but defaultInfo is not, so default properties absent from
			// the XML keep their current values; without a Count element the existing count is
			// used.
			items = new SparseArray(count);
			foreach (XmlNode child in node.ChildNodes)
			{
				if (child.NodeType != XmlNodeType.Element || child.Name != "Item")
					continue;
				// An index at or past count grows count through Info.
				int index = XmlConvert.ToInt32(child.Attributes["index"].Value);
				AxisInfo info = Info(index, true);
				string s;
				if ((s = CellTypeXml.Child(child, "Size")) != null) info.Size = XmlConvert.ToInt32(s);
				// The presence check keeps absent elements from overwriting anything;
				// CellTypeXml.Bool gets true as its fallback argument.
				if ((s = CellTypeXml.Child(child, "Visible")) != null) info.Visible = CellTypeXml.Bool(child, "Visible", true);
				if ((s = CellTypeXml.Child(child, "Resizable")) != null) info.Resizable = CellTypeXml.Bool(child, "Resizable", true);
				if ((s = CellTypeXml.Child(child, "MergePolicy")) != null) info.MergePolicy = (MergePolicy)Enum.Parse(typeof(MergePolicy), s);
				if ((s = CellTypeXml.Child(child, "SortIndicator")) != null) info.SortIndicator = (SortIndicator)Enum.Parse(typeof(SortIndicator), s);
				XmlNode tag = child["Tag"];
				if (tag != null)
				{
					XmlNodeReader tr = new XmlNodeReader(tag);
					// Moves the new reader onto the Tag element before the object is deserialized
					// from it.
					tr.Read();
					info.Tag = Serializer.CreateObjectInstanceAndDeserialize(tr, typeof(object));
				}
			}
			return true;
		}

		#endregion
	}
}
