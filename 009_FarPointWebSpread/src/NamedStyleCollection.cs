using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Threading;
using System.Xml;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// The named styles of a control or a sheet, found by name. A name that is not in the
	/// collection is looked up among the built-in default styles. StyleInfoVersion is one counter
	/// for the whole process, raised whenever any style, border, margin or background changes, so
	/// composed styles cached against an earlier value can tell they are stale.
	/// </summary>
	[Serializable]
	public class NamedStyleCollection : ICollection, IEnumerable, ISerializable, ICanSerializeXml
	{
		private static long styleInfoVersion;

		/// <summary>
		/// The built-in styles: DataAreaDefault, RowHeaderDefault, ColumnHeaderDefault, CornerDefault
		/// and ColumnFooterDefault.
		/// </summary>
		public static readonly NamedStyleCollection DefaultStyles = new NamedStyleCollection(DefaultStyleCollection.Styles);

		private ArrayList styles = new ArrayList();
		[NonSerialized]
		private NamedStyleCollectionEventHandler changed;
		[NonSerialized]
		private StyleInfo scratch;

		public NamedStyleCollection()
		{
		}

		private NamedStyleCollection(ICollection styles)
		{
			this.styles.AddRange(styles);
		}

		protected NamedStyleCollection(SerializationInfo info, StreamingContext context)
		{
			NamedStyle[] list = (NamedStyle[])info.GetValue("styles", typeof(NamedStyle[]));
			styles.AddRange(list);
			foreach (NamedStyle s in list)
				s.Changed += new EventHandler(OnStyleChanged);
		}

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("styles", (NamedStyle[])styles.ToArray(typeof(NamedStyle)));
		}

		internal static long StyleInfoVersion
		{
			get { return Interlocked.Read(ref styleInfoVersion); }
		}

		internal static void IncreaseStyleInfoVersion()
		{
			Interlocked.Increment(ref styleInfoVersion);
		}

		public event NamedStyleCollectionEventHandler Changed
		{
			add { changed += value; }
			remove { changed -= value; }
		}

		private void OnChanged()
		{
			IncreaseStyleInfoVersion();
			if (changed != null)
				changed(this, new NamedStyleCollectionEventArgs());
		}

		private void OnStyleChanged(object sender, EventArgs e)
		{
			OnChanged();
		}

		public int Count
		{
			get { return styles.Count; }
		}

		public NamedStyle this[int index]
		{
			get { return (NamedStyle)styles[index]; }
		}

		/// <summary>
		/// Adds a style; a style of the same name already there is replaced.
		/// </summary>
		public int Add(NamedStyle style)
		{
			if (style == null)
				throw new ArgumentNullException("style");
			int index = IndexOf(style.Name);
			if (index >= 0)
			{
				((NamedStyle)styles[index]).Changed -= new EventHandler(OnStyleChanged);
				styles[index] = style;
			}
			else
				index = styles.Add(style);
			style.Changed += new EventHandler(OnStyleChanged);
			OnChanged();
			return index;
		}

		public void AddRange(NamedStyle[] array)
		{
			foreach (NamedStyle style in array)
				Add(style);
		}

		public void Clear()
		{
			foreach (NamedStyle style in styles)
				style.Changed -= new EventHandler(OnStyleChanged);
			styles.Clear();
			OnChanged();
		}

		private int IndexOf(string name)
		{
			if (name == null)
				return -1;
			for (int i = 0; i < styles.Count; i++)
				if (name.Equals(((NamedStyle)styles[i]).Name))
					return i;
			return -1;
		}

		/// <summary>
		/// The style with the name, from this collection or else from the default styles; null
		/// for a null or empty name or one that is nowhere.
		/// </summary>
		public NamedStyle Find(string name)
		{
			if (name == null || name.Length == 0)
				return null;
			int index = IndexOf(name);
			if (index >= 0)
				return (NamedStyle)styles[index];
			if (this != DefaultStyles && DefaultStyles != null)
				return DefaultStyles.Find(name);
			return null;
		}

		/// <summary>
		/// Lays the style given (a StyleInfo or the name of a style) over destInfo, with every
		/// setting the style's parent chain supplies where the style itself has none. A chain
		/// that comes back to a style already seen stops there.
		/// </summary>
		public StyleInfo Compose(object nameOrStyle, StyleInfo destInfo)
		{
			if (destInfo == null)
				destInfo = new StyleInfo();
			StyleInfo s = null;
			if (nameOrStyle is string)
				s = Find((string)nameOrStyle);
			else if (nameOrStyle is StyleInfo)
				s = (StyleInfo)nameOrStyle;
			if (s == null)
				return destInfo;
			if (scratch == null)
				scratch = new StyleInfo();
			scratch.Reset();
			scratch.Compose(s);
			ArrayList seen = new ArrayList();
			seen.Add(s);
			NamedStyle def = Find(s.Parent);
			while (def != null && !seen.Contains(def))
			{
				seen.Add(def);
				scratch.Merge(def);
				def = Find(def.Parent);
			}
			scratch.Reset(SheetStyleProperty.Parent);
			destInfo.Compose(scratch);
			return destInfo;
		}

		public void CopyTo(Array array, int index)
		{
			styles.CopyTo(array, index);
		}

		public bool IsSynchronized
		{
			get { return false; }
		}

		public object SyncRoot
		{
			get { return this; }
		}

		public IEnumerator GetEnumerator()
		{
			return styles.GetEnumerator();
		}

		public bool CanSerializeXml
		{
			get
			{
				foreach (NamedStyle style in styles)
					if (!style.IsEmpty && style.CellType != null && !Serializer.CanSerializeObject(style.CellType))
						return false;
				return true;
			}
		}

		/// <summary>
		/// Writes each style as a NamedStyle element.
		/// </summary>
		public bool Serialize(XmlTextWriter w)
		{
			foreach (NamedStyle style in styles)
				Serializer.SerializeObject(style, "NamedStyle", w);
			return true;
		}

		public bool Deserialize(XmlNodeReader r)
		{
			if (r.IsEmptyElement)
				return true;
			int depth = r.Depth;
			bool read = true;
			while (!read || r.Read())
			{
				read = true;
				if (r.NodeType == XmlNodeType.EndElement && r.Depth == depth)
					break;
				if (r.NodeType == XmlNodeType.Element && r.Name == "NamedStyle")
				{
					NamedStyle style = (NamedStyle)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(NamedStyle));
					if (style != null)
						Add(style);
					read = false;
				}
			}
			return true;
		}
	}
}
