/*
 * Keeps the filter bar of a sheet as two parallel per-column stores: a one-row style model sized
 * to the column count, and a sparse cache of filter items indexed by model column. Every column
 * edit (insert, delete, clear, copy, move, swap, resize) is applied to both stores with the same
 * arguments, so a column's style and its filter item stay at the same index. The default style is
 * held as a SheetNamedStyle wrapper mirrored from the model's (-1,-1) entry. ApplyNamedStyle
 * rebuilds that wrapper and rewires its Changed handler, and the handler pushes wrapper edits
 * either to a named style or back into the model. FilterBarCellCollection hands out FilterBarCell
 * views that map a view column to a model column, load that column's row-0 style into a scratch
 * StyleInfo, change one property and write it back. Binary and XML serialization both persist the
 * height, the style model and the cached filter items by column index.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Xml;
using System.Runtime.Serialization;
using System.Drawing;
using FarPoint.Win.Spread.Model;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;


namespace FarPoint.Win.Spread
{
    /// <summary>
    /// This class contains base information for Excel-like filter bar.
    /// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
    [Serializable()]
    public class FilterBar : ISerializable, ISerializeSupport, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Row index of the single filter bar row; the methods below address that row with the
        /// literal 0, which must agree with this value.
        /// </summary>
        internal const int FilterRowIndex = 0; // The row index of Filter Bar
        /// <summary>
        /// Passed as the row count when the style model is built, so the model holds exactly one
        /// row.
        /// </summary>
        private const int FilterBarRowCount = 1; // Filter Bar is always one row
        /// <summary>
        /// Written under the key "FilterBar_Saversion" by GetObjectData and read back first by the
        /// deserialization constructor.
        /// </summary>
        private const int CurrentVersion = 0;

        /// <summary>
        /// Holds the default style and style name at (-1,-1) and per-column styles at (0, column);
        /// FilterBarCell reads and writes it directly through this internal field.
        /// </summary>
        internal DefaultSheetStyleModel styleModel;
        /// <summary>
        /// Sparse per-column store of IFilterItem objects, indexed by model column; its Length is
        /// kept equal to the style model's column count by the column-edit methods, SetColumnCount
        /// and the SheetView setter.
        /// </summary>
        private SparseArray2 _cachedFilterItem;
        /// <summary>
        /// Created on first access to Cells and reused afterwards.
        /// </summary>
        private FilterBarCellCollection _cellsCol;
        /// <summary>
        /// Wrapper for the default style; it is replaced in several places, and each replacement
        /// must subscribe _defaultStyle_Changed again or edits to it stop reaching the model.
        /// </summary>
        private SheetNamedStyle _defaultStyle;

        #region Constructor
        /// <summary>
        /// Creates only an empty filter item cache; styleModel and the sheet stay unset.
        /// </summary>
        private FilterBar()
        {
            _cachedFilterItem = new SparseArray2();
        }

        /// <summary>
        /// Delegates with no named styles, which makes the main constructor create a fresh empty
        /// NamedStyleCollection.
        /// </summary>
        internal FilterBar(SheetView sheetView, int columnCount) : this(sheetView, columnCount, null)
        {           
        }

        internal FilterBar(SheetView sheetView, int columnCount, NamedStyleCollection namedStyles)
        {
			_sheetView = sheetView;
			// The style model gets one row and columnCount columns; a null collection is replaced
			// with an empty one so the model never starts with null named styles.
			styleModel = new DefaultSheetStyleModel2(sheetView, FilterBarRowCount, columnCount, 
                namedStyles == null ? new NamedStyleCollection() : namedStyles);
            // Sizes the cache to the same column count as the style model so both stores share
            // indexes from the start.
            _cachedFilterItem = new SparseArray2(columnCount);
            // Subscribes so that updates to the model's default or row-0 entries rebuild the
            // default style wrapper through ApplyNamedStyle.
            styleModel.Changed += new SheetStyleModelEventHandler(OnStyleModelChanged);
        }
        
        #endregion

        /// <summary>
        /// Reacts only to CellsUpdated events raised by this bar's own model; row -1 (the default
        /// entry) and row 0 (the filter row) trigger ApplyNamedStyle, so the wrapper picks up a
        /// changed default name or contents.
        /// </summary>
        internal void OnStyleModelChanged(object sender, SheetStyleModelEventArgs e)
        {
            if (sender == styleModel && e.Type == SheetStyleModelEventType.CellsUpdated)
            {
                if (e.Row == -1 || e.Row == 0)
                {
                    ApplyNamedStyle();
                }
            }
        }

        #region SheetView

        /// <summary>
        /// Owning sheet; several members dereference it without a null check, so they require it to
        /// be set.
        /// </summary>
        private SheetView _sheetView;
        /// <summary>
        /// Get or set SheetView
        /// </summary>
        [Browsable(false),EditorBrowsable(EditorBrowsableState.Never)]
		public SheetView SheetView
		{
			get { return _sheetView; }
			// Setting a different sheet re-points the model's named styles to the sheet's
			// collection, updates the back-references held by the wrapper and the model, reapplies
			// the named style and then resizes the cache to the sheet's column count.
			internal set
			{
				if (_sheetView != value)
				{
					_sheetView = value;
					// A null sheet leaves the model's named styles as they were.
					if (_sheetView != null)
						styleModel.NamedStyles = _sheetView.NamedStyles;
					if (_defaultStyle != null)
						_defaultStyle.sheet = value;

					// Only a DefaultSheetStyleModel2 carries its own sheet reference; other model
					// types are left alone.
					DefaultSheetStyleModel2 model2 = styleModel as DefaultSheetStyleModel2;
					if (model2 != null)
						model2._sheetView = value;
					ApplyNamedStyle();
					// The cache is not resized while the sheet is deserializing, or when it
					// already matches, e.g. Length 4 against ColumnCount 6 becomes 6.
					if (_sheetView != null && !_sheetView.deserializing &&
						_cachedFilterItem != null && _cachedFilterItem.Length != _sheetView.ColumnCount)
					{
						_cachedFilterItem.Length = _sheetView.ColumnCount;
					}
				}
			}
		}

        #endregion

        #region Height 
        /// <summary>
        /// Default height of 22; HasCustomHeight compares against the same literal, so both must
        /// change together.
        /// </summary>
        int _height = 22;
        /// <summary>
        /// Gets or sets the height of the filter bar.
        /// </summary>
        [FpDescription("FilterBar.Height"),
        DefaultValue(22)]
        public int Height
        {
            get
            {
                return _height;
            }
            set
            {
                // Negative heights are ignored without an exception or a change event.
                if (value < 0)
                {
                    return;
                }
                // PropertyChanged is raised only when the stored height actually changes.
                if (_height != value)
                {
                    _height = value;
                    FirePropertyChanged("Height");
                }
            }
        }
        #endregion

        #region InsertColumns
        /// <summary>
        /// Inserts count columns at column into both the style model and the cache with identical
        /// arguments, keeping each column's style and filter item paired.
        /// </summary>
        internal void InsertColumns(int column, int count)
        {
            IRangeSupport model = styleModel;
            if (model != null)
            {
                model.AddColumns(column, count);
            }
            _cachedFilterItem.Insert(column, count);
        }
        #endregion

        #region DeleteColumns
        /// <summary>
        /// Removes count columns starting at column from both stores with identical arguments so
        /// later columns stay paired.
        /// </summary>
        internal void DeleteColumns(int column, int count)
        {
            IRangeSupport model = styleModel;
            if (model != null)
            {
                model.RemoveColumns(column, count);
            }
            _cachedFilterItem.RemoveRange(column, count);
        }
        #endregion

        #region ClearRange
        /// <summary>
        /// Clears row 0 of the style model for count columns from column, then clears the matching
        /// cache range.
        /// </summary>
        internal void ClearRange(int column, int count)
        {
            IRangeSupport model = styleModel;
            if (model != null)
            {
                model.Clear(0, column, 1, count);
            }
            // A column of -1 clears the whole cache regardless of count; the model receives -1
            // unchanged.
            if (column == -1)
            {
                _cachedFilterItem.Clear();
                return;
            }
            _cachedFilterItem.ClearRange(column, count);
        }
        #endregion

        #region CopyRange
        /// <summary>
        /// Copies count columns of row-0 styles and filter items from column to toColumn inside
        /// this bar.
        /// </summary>
        internal void CopyRange(int column, int toColumn, int count)
        {
            IRangeSupport model = styleModel;
            if (model != null)
            {
               model.Copy(0, column, 0, toColumn, 1, count);
            }
            SparseArray2.CopyRange(_cachedFilterItem, column, _cachedFilterItem, toColumn, count, true);
        }
        #endregion

        #region MoveRange
        /// <summary>
        /// Despite their names, row and toRow are column indexes, since the model is always
        /// addressed at row 0. columnCount is the width of the source range, and columns, when
        /// given, is how many of those columns are actually moved.
        /// </summary>
        internal void MoveRange(int row, int toRow, int columnCount, int columns = -1)
        {
			// With columns at -1 the whole columnCount-wide range moves in both stores.
			if (columns == -1)
            {
               IRangeSupport model = styleModel;
               if (model != null)
               {
                   model.Move(0, row, 0, toRow, 1, columnCount);
               }
               SparseArray2.MoveRange(_cachedFilterItem, row, _cachedFilterItem, toRow, columnCount);
            }
            else
            {
                IRangeSupport model = styleModel;
                if (model != null)
                {
                    // Moves only the first columns columns of the source range in the style model.
                    model.Move(0, row, 0, toRow, 1, columns);
                    // The tail of the source range, from row + columns for columnCount - columns
                    // columns, is left behind and must be cleared.
                    int from = row + columns;
                    int count = columnCount - columns;
                    if (count > 0)
                    {
                        int end = from + count;
                        int s = toRow;
                        int e = toRow + columns;
                        // fs..fe is the part of the tail that overlaps the destination range
                        // toRow..toRow+columns.
                        int fs = Math.Max(from, s);
                        int fe = Math.Min(end, e);
                        // Only the tail cells outside the destination are cleared so freshly moved
                        // styles survive. Example: row 2, toRow 6, columnCount 6, columns 3 gives
                        // tail 5..7 and destination 6..8; fs 6 and fe 8, so only column 5 is
                        // cleared.
                        if (fs < fe)
                        {
                            if (from < fs)
                            {
                                model.Clear(0, from, 1, fs - from);
                            }
                            if (fe < end)
                            {
                                model.Clear(0, fe, 1, end - fe);
                            }                
                        }
                        else
                        {
                            // With no overlap the whole tail is cleared. Example: row 2, toRow 10,
                            // columnCount 5, columns 3 gives tail 5..6 against destination 10..12,
                            // so columns 5 and 6 are cleared.
                            model.Clear(0, from, 1, count);
                        }
                    }
                }

                // The ranges overlap when the source row..row+columnCount and the destination
                // toRow..toRow+columns intersect; e.g. row 2, columnCount 6, toRow 6, columns 3
                // gives 6 < 8 and 2 < 9.
                bool isOverlap = (toRow < row + columnCount) && (row < toRow + columns);
                if (isOverlap)
                {
                    // When the ranges overlap the moved items go through a temporary array:
                    // clearing the source range first would otherwise wipe items that still have
                    // to be written to the destination.
                    SparseArray2 temp = new SparseArray2(columns);
                    SparseArray2.CopyElements(_cachedFilterItem, row, temp, 0, columns, false);
                    _cachedFilterItem.ClearRange(row, columnCount);
                    SparseArray2.CopyElements(temp, 0, _cachedFilterItem, toRow, columns, false);
                }
                else
                {
                    // Without overlap the copy must happen before the clear, or the source items
                    // would be erased before they were copied.
                    SparseArray2.CopyElements(_cachedFilterItem, row, _cachedFilterItem, toRow, columns, false);
                    _cachedFilterItem.ClearRange(row, columnCount);
                }
            }
        }
        #endregion

        #region SwapRange
        /// <summary>
        /// Exchanges columnCount columns at row and toRow (column indexes here as well) in both the
        /// style model and the cache.
        /// </summary>
        internal void SwapRange(int row, int toRow, int columnCount)
        {
            IRangeSupport model = styleModel;
            if (model != null)
            {
                model.Swap(0, row, 0, toRow, 1, columnCount);
            }
			// Swaps the cached filter items over the same column range as the style model.
			SparseArray2.SwapRange(_cachedFilterItem, row, _cachedFilterItem, toRow, columnCount);
        }
        #endregion

        #region FilterItem Accessor
        /// <summary>
        /// Returns null when the slot is empty or holds something that is not an IFilterItem.
        /// </summary>
        internal IFilterItem GetFilterItem(int index)
        {
            return _cachedFilterItem[index] as IFilterItem;
        }

        /// <summary>
        /// Stores the item at a model column index; the cache and the style model share these
        /// indexes.
        /// </summary>
        internal void SetFilterItem(IFilterItem item, int index)
        {
            _cachedFilterItem[index] = item;
        }

        #endregion
        #region Clear Filter


        /// <summary>
        /// Drops every cached filter item; column styles in the style model are untouched.
        /// </summary>
        internal void ResetFilterItems()
        {
            _cachedFilterItem.Clear();
        }
        #endregion
        #region CustomSerialization
		/// <summary>
		/// Rebuilds the bar from binary data written by GetObjectData. The default-style wrapper is
		/// created from the model's (-1,-1) entry while _sheetView is still null; the SheetView
		/// setter later supplies the sheet to the wrapper.
		/// </summary>
		private FilterBar(SerializationInfo info, StreamingContext context)
		{
			int version = info.GetInt32("FilterBar_Saversion");
			styleModel = (DefaultSheetStyleModel)info.GetValue("styleModel", typeof(DefaultSheetStyleModel));
			// A non-null (-1,-1) entry becomes the wrapper, keeping its name when it is a
			// NamedStyle.
			StyleInfo notnull = styleModel.GetDirectInfo(-1, -1, null);
			if (notnull != null)
			{
				NamedStyle ns = notnull as NamedStyle;
				string name = null;
				if (ns != null)
				{
					name = ns.Name;
				}
				_defaultStyle = new SheetNamedStyle(_sheetView, name, notnull.Parent, notnull);
			}
			else
			{
				// With no stored default entry the wrapper gets no name and the filter bar default
				// style name as its parent.
				_defaultStyle = new SheetNamedStyle(_sheetView, null, DefaultStyleCollection.FilterBarDefault.Name);
			}
			// Hooked here because this constructor bypasses ApplyNamedStyle, which normally
			// attaches the handler.
			_defaultStyle.Changed += new EventHandler(_defaultStyle_Changed);

			// The saved dense array is reloaded with the style model's column count as its length,
			// so both stores start out the same size.
			_cachedFilterItem = new SparseArray2(styleModel.ColumnCount, (Array)info.GetValue("_cachedFilterItem", typeof(object[])));

			_height = info.GetInt32("height");
		}

		#endregion
		#region CellCollection
		/// <summary>
		/// gets the collection of spreadsheet cells.
		/// </summary>
        [Browsable(false)]
		[FpDescription("FilterBar.Cells")]
        public FilterBarCellCollection Cells
        {
            // Lazily creates the collection; every later call returns the same instance.
            get
            {
                if (_cellsCol == null)
                {
                    _cellsCol = new FilterBarCellCollection(this);
                }
                return _cellsCol;
            }
        }
  
		#endregion

		/// <summary>
		/// True when the height differs from the literal default of 22 used by the Height field and
		/// its DefaultValue attribute.
		/// </summary>
		internal bool HasCustomHeight()
		{
			return (this._height != 22);
		}

		/// <summary>
		/// Designer serialization hook: cell settings are not written when the sheet has locked its
		/// filter bar style.
		/// </summary>
		bool ShouldSerializeCells()
		{
			return !_sheetView.filterBarStyleLocked;
		}

		#region ISerializable Members
		/// <summary>
		/// Writes the version, the style model, the filter items and the height; the key names must
		/// match those the deserialization constructor reads.
		/// </summary>
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("FilterBar_Saversion", CurrentVersion);
			info.AddValue("styleModel", styleModel);

			// Filter items are stored as a dense array of the cache's full Length, with null in
			// every empty slot, so each item keeps its column position.
			Object[] array = new object[_cachedFilterItem.Length];
			if (!_cachedFilterItem.IsEmpty)
			{
				// Starting from -1, NextNonNullIndex moves i to the next populated slot; the loop
				// treats -1 as the end.
				int i = -1;
				_cachedFilterItem.NextNonNullIndex(ref i);
				while (i != -1)
				{
					array[i] = _cachedFilterItem[i];
					_cachedFilterItem.NextNonNullIndex(ref i);
				}
			}
			info.AddValue("_cachedFilterItem", array);

			info.AddValue("height",this._height);
		}
        #endregion


		#region ISerializeSupport Members

		/// <summary>
		/// Writes the Height element first, then the Style element, then an optional IFilterItems
		/// element with one Item per filter item; Deserialize reads them back in that order.
		/// </summary>
		bool ISerializeSupport.Serialize(XmlTextWriter xmlTextWriter)
		{
			// The invariant culture keeps the number format independent of the machine's locale.
			xmlTextWriter.WriteElementString(nameof(Height), this.Height.ToString(CultureInfo.InvariantCulture));
			Serializer.SerializeObject(styleModel, "Style", xmlTextWriter);

			// Skips filter items entirely when nothing in the cache is populated.
			if (_cachedFilterItem.PopulatedEnd > 0)
			{
				int nodeIndex = -1;
				bool itemsElementOpened = false;
				// GetNext returns the next stored value and moves nodeIndex to its position; the
				// loop uses nodeIndex -1 as the end.
				object o = _cachedFilterItem.GetNext(ref nodeIndex);
				while (nodeIndex != -1)
				{
					// Only IFilterItem values are written; any other stored object is skipped.
					if (o is IFilterItem)
					{
						// The IFilterItems container is opened on the first item only, so no empty
						// container element is written.
						if (!itemsElementOpened)
						{
							xmlTextWriter.WriteStartElement("IFilterItems");
							itemsElementOpened = true;
						}
						xmlTextWriter.WriteStartElement("Item");
						// The Index attribute records the model column so Deserialize can put the
						// item back in the same slot.
						xmlTextWriter.WriteAttributeString("Index", nodeIndex.ToString(CultureInfo.InvariantCulture));
						Serializer.SerializeObject(o, null, xmlTextWriter, Assembly.GetExecutingAssembly());
						xmlTextWriter.WriteEndElement();
					}

					o = _cachedFilterItem.GetNext(ref nodeIndex);
				}
				if (itemsElementOpened)
				{
					// Closes the container only if it was opened.
					xmlTextWriter.WriteEndElement();
				}
			}
			return true;
		}

		/// <summary>
		/// Reads the layout written by Serialize: Height, then Style, then optional
		/// IFilterItems/Item elements. It returns false only when an Item element lacks its Index
		/// attribute.
		/// </summary>
		bool ISerializeSupport.Deserialize(XmlNodeReader xmlNodeReader)
		{
			// An empty element leaves everything as it was and still reports success.
			if (xmlNodeReader.IsEmptyElement)
				return true;

			// ReadElementString consumes the Height element, leaving the reader on the Style
			// element for the next step.
			string StrValue = xmlNodeReader.ReadElementString();
			this._height = int.Parse(StrValue, CultureInfo.InvariantCulture);

			// Replaces the style model; the wrapper below is rebuilt from the new model's default
			// entry.
			styleModel = (DefaultSheetStyleModel)Serializer.CreateObjectInstanceAndDeserialize(xmlNodeReader, typeof(DefaultSheetStyleModel));
			StyleInfo si = styleModel.GetDirectInfo(-1, -1, null);
			if (si != null)
			{
				NamedStyle ns = si as NamedStyle;
				string name = null;
				if (ns != null)
				{
					name = ns.Name;
				}
				_defaultStyle = new SheetNamedStyle(_sheetView, name, si.Parent, si);
			}
			else
			{
				// Unlike the binary path, the fallback wrapper here gets an empty parent name
				// instead of the filter bar default.
				_defaultStyle = new SheetNamedStyle(_sheetView, null, "");
			}
			_defaultStyle.Changed += new EventHandler(_defaultStyle_Changed);


			// The cache is resized to the new model's column count before any items are placed, so
			// indexes from the Item elements fall within it.
			_cachedFilterItem.Length = styleModel.ColumnCount;
			if (!xmlNodeReader.IsEmptyElement)
			{
				bool reading = false, filterItemsElementOpened = false;
				int nodeIndex = -1;
				object item = null;
				// The reading flag skips Read on the first pass and right after an Item was
				// deserialized, so the node the reader is left on is examined instead of being
				// skipped. The loop ends only when Read returns false.
				while (true)
				{
					if (reading)
					{
						if (!xmlNodeReader.Read())
							break;
					}
					else
					{
						reading = true;
					}

					switch (xmlNodeReader.NodeType)
					{

						case XmlNodeType.Element:
							// Entering IFilterItems turns on item recognition; Item elements
							// outside it are ignored.
							if (xmlNodeReader.Name.Equals("IFilterItems"))
							{
								filterItemsElementOpened = true;
								break;
							}
							if (filterItemsElementOpened && xmlNodeReader.Name.Equals("Item"))
							{
								if (xmlNodeReader.MoveToAttribute("Index"))
								{
									// Example: <Item Index="3"> puts the deserialized object into
									// slot 3.
									nodeIndex = XmlConvert.ToInt32(xmlNodeReader.Value);
									item = Serializer.CreateObjectInstanceAndDeserialize(xmlNodeReader, typeof(IFilterItem));
									// An object that is not an IFilterItem is stored as null.
									_cachedFilterItem[nodeIndex] = item as IFilterItem;
									reading = false;
									break;
								}
								// An Item without an Index attribute aborts deserialization with
								// false.
								return false;
							}
							break;
						// The closing IFilterItems tag turns item recognition off again.
						case XmlNodeType.EndElement:
							if (filterItemsElementOpened)
							{
								if (xmlNodeReader.Name.Equals("IFilterItems"))
								{
									filterItemsElementOpened = false;
								}
							}

							break;
						default:
							break;
					}
				}
			}
			return true;
		}
		#endregion

		#region INotifyPropertyChanged Members

		/// <summary>
		/// INotifyPropertyChanged Event
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// FirePropertyChanged for INotifyPropertyChanged
		/// </summary>
		/// <param name="propertyName"></param>
		protected internal void FirePropertyChanged(string propertyName)
		{ 
			// The handler is copied to a local first, so an unsubscribe between the null check and
			// the call cannot lead to invoking null.
			System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion

		#region DefaultStyle

		/// <summary>
		/// This property contains the information about the filter bar's default style.
		/// To block a property from affecting the default, set it locally on the object first and then set the default.
		/// </summary>
		/// <include file='helpinc/sheetview.xml' path='/doc/members/member[@name="P:FarPoint.Win.Spread.SheetView.DefaultStyle"]/*'/>
		[Category("Appearance")]
		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[FpDescription("FilterBar.DefaultStyle")]
		public StyleInfo DefaultStyle
		{
			// On first access an empty unnamed wrapper is created through the setter, which also
			// writes it into the model's (-1,-1) entry.
			get
			{ 
				if (_defaultStyle == null)
				{
					DefaultStyle = new SheetNamedStyle(_sheetView, null, "");
				}
				return _defaultStyle;
			}
			set
			{                
				// The old wrapper is unhooked and detached before it is replaced, so it no longer
				// pushes changes into the model.
				if (_defaultStyle != null)
				{
					_defaultStyle.Changed -= new EventHandler(_defaultStyle_Changed);
					_defaultStyle.DetachSource();
				}

				if (value != null)
				{
					// A NamedStyle keeps its name in the new wrapper; any other StyleInfo gets an
					// unnamed wrapper.
					if (value is NamedStyle)
					{
						_defaultStyle = new SheetNamedStyle(_sheetView, ((NamedStyle)value).Name, value.Parent, value);
					}
					else
					{
						_defaultStyle = new SheetNamedStyle(_sheetView, null, value.Parent, value);
					}
				}
				else
				{
					// A null value gives a wrapper whose parent is the filter bar default style,
					// while the model's (-1,-1) entry is set to null by the line below.
					_defaultStyle = new SheetNamedStyle(_sheetView, null, DefaultStyleCollection.FilterBarDefault.Name);
				}
				_defaultStyle.Changed += new EventHandler(_defaultStyle_Changed);
                // The model receives the value exactly as passed, not the wrapper built from it.
                styleModel.SetDirectInfo(-1, -1, value);                

            }
		}

		/// <summary>
		/// When the wrapper has a name that resolves in the named-style collection, its contents
		/// are copied into that shared style. When the wrapper has no name, a NamedStyle snapshot
		/// of it is written into the model's default entry. A name that does not resolve changes
		/// nothing.
		/// </summary>
		private void _defaultStyle_Changed(object sender, EventArgs e)
		{
			if (_defaultStyle.Name.Length > 0)
			{
				NamedStyleCollection ns = styleModel.NamedStyles;
				if (ns != null)
				{
					NamedStyle link = ns.Find(_defaultStyle.Name);
					if (link != null)
					{
						// isUpdating guards against re-entry if copying into the shared style
						// raises events that come back to this handler.
						if (!_defaultStyle.isUpdating)
						{
							_defaultStyle.isUpdating = true;
							link.CopyFrom(_defaultStyle);
							_defaultStyle.isUpdating = false;
							return;
						}
					}
				}
			}
			else
			{
                styleModel.SetDirectInfo(-1, -1, new NamedStyle(_defaultStyle.Name, _defaultStyle.Parent, _defaultStyle));
			}
		}
		/// <summary>
		/// Designer hook: nothing is written when the sheet locks the filter bar style, a default
		/// style name is set, or the default style is missing or empty.
		/// </summary>
		private bool ShouldSerializeDefaultStyle()
		{
			if (_sheetView.filterBarStyleLocked ||
		   		DefaultStyleName != String.Empty ||
				DefaultStyle == null ||
				DefaultStyle.IsEmpty)
			{
				return false;
			}
			// The parent is stripped from a copy so the remaining properties can be tested on
			// their own. Example: a style whose only setting is the filter bar default parent
			// yields an empty clone and an equal parent, so it is not serialized.
			StyleInfo DefaultStyleClone = new StyleInfo(DefaultStyle);

			string Parent = DefaultStyleClone.Parent;
			DefaultStyleClone.Parent = null;

			return (!DefaultStyleClone.IsEmpty || !Parent.Equals(DefaultStyleCollection.FilterBarDefault.Name));
		}

		/// <summary>
		/// Specifies the default style name for spreadsheet.
		/// </summary>
		[TypeConverter(typeof(StyleNameConverter))]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[FpDescription("FilterBar.DefaultStyleName")]
		public string DefaultStyleName
		{
			// The name is read from the model's default entry, so it reflects whatever name the
			// model stores.
			get
			{
				return styleModel.GetDirectName(-1, -1);
			}
			set
			{
                // Stores the name in the model, then rebuilds the wrapper so it takes on the named
                // style's contents when that name resolves.
                styleModel.SetDirectName(-1, -1, value);
				ApplyNamedStyle(); 
			}
		}
		/// <summary>
		/// Rebuilds or refreshes the default-style wrapper from the model's default name and
		/// contents. The Changed handler is detached for the duration, so filling the wrapper here
		/// does not trigger writes back into the model or the named style.
		/// </summary>
		internal void ApplyNamedStyle()
		{
			string styleName;

			NamedStyle foundStyle = null;
			if (_defaultStyle != null)
			{
				_defaultStyle.Changed -= new EventHandler(_defaultStyle_Changed);
			}

			NamedStyleCollection namedStyles = styleModel.NamedStyles;
			if (styleModel != null)
			{
				styleName = styleModel.GetDirectName(-1, -1);
			}
			else
			{
				styleName = String.Empty;
			}

			// A lookup is attempted only when a collection exists and the name is non-empty.
			if (namedStyles != null && styleName.Length > 0)
			{
				foundStyle = namedStyles.Find(styleName);
			}

			if (foundStyle != null)
			{
				// Delete the DefaultStyle and make a local copy of the shared style here.
				_defaultStyle = new SheetNamedStyle(_sheetView, foundStyle.Name, foundStyle.Parent, foundStyle);
			}
			else if (_sheetView == null || !_sheetView.isLoading) 
			{
				if (_defaultStyle != null)
				{   
                    if(styleName.Length==0)
                    {
                        // With no name stored, the wrapper's name is reset so it does not keep an
                        // old link to a named style.
                        _defaultStyle.ResetName();
                    }
     				// The existing wrapper is passed as the target and filled with the model's
     				// default contents.
     				styleModel.GetDirectInfo(-1, -1, _defaultStyle);
                    if (styleName.Length > 0)
                    {
                        _defaultStyle.Name = styleName;
                    }
				}
			}
			// The handler is reattached to whichever wrapper is current, ending the window in
			// which changes were not propagated.
			if (_defaultStyle != null)
			{
				_defaultStyle.Changed += new EventHandler(_defaultStyle_Changed);
			}
        }
        #endregion

        #region HorizontalGridLine
        /// <summary>
        /// HorizontalGridLine specifies whether horizontal grid line should be showed in filter bar.
        /// Default value is inherited from spreadsheet.
        /// </summary>
        [TypeConverter(typeof(GridLineConverter)),
        FpDescription("FilterBar.HorizontalGridLine")]
        public GridLine HorizontalGridLine
        {
            // The grid line is stored on the sheet, not on the filter bar, so reading and writing
            // it requires SheetView to be set.
            get
            {
                return _sheetView.FilterBarHorizontalGridLine;
            }
            set
            {
                _sheetView.FilterBarHorizontalGridLine = value;
            }
        }
        /// <summary>
        /// ShouldSerializeHorizontalGridLine
        /// </summary>
        /// <returns></returns>
        internal bool ShouldSerializeHorizontalGridLine()
        {
            // True when any field differs from Raised, LightGray, ControlLightLight highlight,
            // ControlDark shadow or width -1; a null grid line is not serialized.
            GridLine gl = _sheetView.FilterBarHorizontalGridLine;
            return (gl != null && (gl.Type != GridLineType.Raised || 
                    gl.Color != Color.LightGray ||
                    gl.HighlightColor != SystemColors.ControlLightLight ||
                    gl.ShadowColor != SystemColors.ControlDark ||
                    gl.Width != -1));
        }
        #endregion

        #region VerticalGridLine
        /// <summary>
        /// VerticalGridLine specifies whether Vertical grid line should be showed in filter bar.
        /// Default value is inherited from spreadsheet.
        /// </summary>
        [TypeConverter(typeof(GridLineConverter)),
        FpDescription("FilterBar.VerticalGridLine")]
        public GridLine VerticalGridLine
        {
            get
            {
                // Reads the sheet's filter bar vertical grid line; nothing is stored on the filter
                // bar itself.
                return _sheetView.FilterBarVerticalGridLine;
            }
            set
            {
                _sheetView.FilterBarVerticalGridLine = value;
            }
        }

        /// <summary>
        /// ShouldSerializeVerticalGridLine
        /// </summary>
        /// <returns></returns>
        internal bool ShouldSerializeVerticalGridLine()
        {
            // Uses the same default values as the horizontal check above.
            GridLine gl = _sheetView.FilterBarVerticalGridLine;
            return (gl != null && (gl.Type != GridLineType.Raised ||
                    gl.Color != Color.LightGray ||
                    gl.HighlightColor != SystemColors.ControlLightLight ||
                    gl.ShadowColor != SystemColors.ControlDark ||
                    gl.Width != -1));
        }
        #endregion

        /// <summary>
        /// Uses the cache Length as the current column count and adjusts both stores together.
        /// Example: Length 5 and value 8 adds 3 model columns at 5 and sets Length to 8. Length 8
        /// and value 6 removes model columns 6 and 7. Equal values change nothing.
        /// </summary>
        internal void SetColumnCount(int value)
        {
            if(_cachedFilterItem.Length< value)
            {
                ((IRangeSupport)this.styleModel).AddColumns(_cachedFilterItem.Length, value - _cachedFilterItem.Length);
                _cachedFilterItem.Length = value;
            }
            else if(_cachedFilterItem.Length> value)
            {
                ((IRangeSupport)this.styleModel).RemoveColumns(value, _cachedFilterItem.Length - value);
                _cachedFilterItem.Length = value;
            }
        }
    }

	/// <summary>
	/// This class represents the collection of spreadsheet cells.
	/// </summary>
	[DesignerSerializer("GrapeCity.Win.Spread.Design.Surface.Core.FilterBarCellCollectionCodeDomSerializer, GrapeCity.Win.Spread.Design.Surface.Core, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class FilterBarCellCollection
    {
        /// <summary>
        /// The filter bar whose style model and sheet back every cell this collection hands out.
        /// </summary>
        FilterBar _owner;

        internal FilterBarCellCollection(FilterBar owner)
        {
            this._owner = owner;
        }

		/// <summary>
		/// returns parent.
		/// </summary>
		[Browsable(false)]
		public object Parent
        {
            get
            {
                return this._owner;
            }
        }

		/// <summary>
		/// returns a spreadsheet cell.
		/// </summary>
		/// <param name="index">The index of the cell to get.</param>
		/// <returns>A <see cref="Spread.FilterBarCell"/> value that represents the cell represented by index.</returns>
		/// <exception cref="IndexOutOfRangeException">index is less than 0 or index is equal to or greater than <see cref="Spread.SheetView.ColumnCount"/></exception>
		public FilterBarCell this[int index]
        {
            // Validates the view column against the sheet's column count and returns a new
            // FilterBarCell for each call, so cells are lightweight views and not stored items.
            get
            {
                int count = this._owner.SheetView.ColumnCount;
                if ((index < 0) || (index >= count))
                {
					// The message receives the bad index and the largest valid index, count - 1.
					throw new IndexOutOfRangeException(String.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex"), index.ToString(), (count - 1).ToString()));
                }
                return new FilterBarCell(index, this._owner);
            }
        }

		/// <summary>
		/// returns a spreadsheet cell.
		/// </summary>
		/// <param name="index">The index of the cell to get.</param>
		/// <returns>A <see cref="Spread.FilterBarCell"/> value that represents the cell represented by index.</returns>
		/// <exception cref="IndexOutOfRangeException">index is less than 0 or index is equal to or greater than <see cref="Spread.SheetView.ColumnCount"/></exception>
        public FilterBarCell Get(int index)
        {
            // Same check and result as the indexer.
            return this[index];
        }
    }
    /// <summary>
    /// this class represents a cell in spreadsheet.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
	public class FilterBarCell
    {
        FilterBar _filterBar;
        /// <summary>
        /// View column index as given to the collection.
        /// </summary>
        int _cell;
        /// <summary>
        /// Model column resolved from _cell; it is refreshed by TryResolveModelColumn before each
        /// load or save.
        /// </summary>
        int _column;
        /// <summary>
        /// Scratch style reused by every accessor; it keeps the last loaded values when a later
        /// resolution fails.
        /// </summary>
        StyleInfo _cellInfo = new StyleInfo();
        /// <summary>
        /// Padding object handed to callers; its change events write edits back to the model.
        /// </summary>
        CellPadding _cellPadding;

        /// <summary>
        /// The parameter named sheetView is the owning FilterBar.
        /// </summary>
        internal FilterBarCell(int cell, FilterBar sheetView)
        {
            _filterBar = sheetView;
            _cell = cell;
        }
        /// <summary>
        /// Maps the view column to a model column and stores it in _column; returns false when the
        /// result falls outside 0..ColumnCount-1, and callers then skip loading and saving.
        /// </summary>
        internal bool TryResolveModelColumn()
        {
            _column = _filterBar.SheetView.GetModelColumnFromViewColumn(_cell);
            if ((_column >= 0) && (_column < this._filterBar.SheetView.ColumnCount))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Resets the scratch style and fills it with the row-0 style for the resolved column, so
        /// values from a previous column do not carry over.
        /// </summary>
        internal void LoadStyleInfo()
        {
            ISheetStyleModel styleModel = this._filterBar.styleModel;
            if (styleModel != null)
            {
                _cellInfo.Reset();
                styleModel.GetDirectInfo(0, _column, _cellInfo);
            }
        }
        /// <summary>
        /// Writes the whole scratch style back for the resolved column, so LoadStyleInfo must run
        /// first or other properties would be overwritten with stale values.
        /// </summary>
        internal void SaveStyleInfo()
        {
            ISheetStyleModel styleModel = this._filterBar.styleModel;
            if (styleModel != null)
            {
                styleModel.SetDirectInfo(0, _column, _cellInfo);
            }
        }

        #region Border
        /// <summary>
        /// get/set border
        /// </summary>
        [TypeConverter(typeof(BorderConverter)),
        NotifyParentProperty(true),
        RefreshProperties(RefreshProperties.All),
        FpDescription("FilterBarCell.Border")]
        public virtual IBorder Border
        {
            // If the column cannot be resolved, the getter returns whatever the scratch style last
            // held.
            get
            {
                if (this.TryResolveModelColumn())
                {
                    this.LoadStyleInfo();
                }
                return this._cellInfo.Border;
            }
            // Every setter follows load, change one property, save, so the column's other style
            // settings are kept; an unresolved column silently drops the value.
            set
            {
                if (this.TryResolveModelColumn())
                {
                    this.LoadStyleInfo();
                    _cellInfo.Border = value;
                    this.SaveStyleInfo();
                }
            }
        }

        bool ShouldSerializeBorder()
        {
            // Nothing is serialized per property when the cell uses a named style; calling
            // StyleName also refreshes _column before LoadStyleInfo runs.
            if (this.StyleName != String.Empty)
            {
                return false;
            }
            this.LoadStyleInfo();
            return this._cellInfo.IsPropertySet(SheetStyleProperty.Border);
        }
        #endregion

        #region Padding

        /// <summary>
        /// get/set cell padding
        /// </summary>
        [TypeConverter(typeof(ExpandableObjectConverter)),
        NotifyParentProperty(true),
        RefreshProperties(RefreshProperties.All),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        FpDescription("FilterBarCell.CellPadding")]
        public virtual CellPadding CellPadding
        {
            // Returns the same CellPadding instance each time, refreshed from the column's stored
            // padding; edits to it raise PropertyChanged, which writes them back through
            // ApplyCellPadding.
            get
            {
                if (this.TryResolveModelColumn())
                {
                    this.LoadStyleInfo();
                }
                if (_cellPadding == null)
                {
                    _cellPadding = new CellPadding();
                    _cellPadding.PropertyChanged +=
                        new PropertyChangedEventHandler(this.CellPaddingPropertyChanged);
                }
                _cellPadding.CopyFrom(this._cellInfo.CellPadding, true);
                return _cellPadding;
            }
            set
            {
                // Moves the change subscription from the old padding object to the new one; null
                // is replaced with a new default CellPadding before being applied.
                if (this._cellPadding != value)
                {
                    if (_cellPadding != null)
                    {
                        _cellPadding.PropertyChanged -=
                            new PropertyChangedEventHandler(this.CellPaddingPropertyChanged);
                    }
                    _cellPadding = (value == null) ? new CellPadding() : value;
                    _cellPadding.PropertyChanged +=
                        new PropertyChangedEventHandler(this.CellPaddingPropertyChanged);
                    this.ApplyCellPadding();
                }
            }
        }

        bool ShouldSerializeCellPadding()
        {
            if (this.StyleName != String.Empty)
            {
                return false;
            }
            this.LoadStyleInfo();
            return this._cellInfo.IsPropertySet(SheetStyleProperty.CellPadding);
        }

        /// <summary>
        /// Fires for any change made on the padding object that callers hold.
        /// </summary>
        private void CellPaddingPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.ApplyCellPadding();
        }

        /// <summary>
        /// Loads the column's style, copies the held padding into it and saves, so padding edits
        /// never overwrite the column's other settings.
        /// </summary>
        private void ApplyCellPadding()
        {
            if (TryResolveModelColumn())
            {
                LoadStyleInfo();
                _cellInfo.CellPadding.CopyFrom(this._cellPadding, true);
                SaveStyleInfo();
            }
        }
        #endregion

        #region Font
        /// <summary>
        /// get/set font
        /// </summary>
		[FpDescription("FilterBarCell.Font"),
		RefreshProperties(RefreshProperties.All)]
        public virtual Font Font
        {
            get
            {
                if (this.TryResolveModelColumn())
                {
                    this.LoadStyleInfo();
                }
                return this._cellInfo.Font;
            }
            set
            {
                if (this.TryResolveModelColumn())
                {
                    this.LoadStyleInfo();
                    this._cellInfo.Font = value;
                    this.SaveStyleInfo();
                }
            }
        }

        bool ShouldSerializeFont()
        {
            if (this.StyleName != String.Empty)
            {
                return false;
            }
            this.LoadStyleInfo();
            return this._cellInfo.IsPropertySet(SheetStyleProperty.Font);
        }
        #endregion

        #region ParentStyleName

        /// <summary>
        /// get/set parent style
        /// </summary>
        [TypeConverter(typeof(ParentStyleNameConverter)),
		RefreshProperties(RefreshProperties.All),
        FpDescription("FilterBarCell.ParentStyleName")]
        public virtual string ParentStyleName
        {
            get
            {
                if (this.TryResolveModelColumn())
                {
                    this.LoadStyleInfo();
                }
                return this._cellInfo.Parent;
            }
            set
            {
                if (this.TryResolveModelColumn())
                {
                    this.LoadStyleInfo();
                    this._cellInfo.Parent = value;
                    this.SaveStyleInfo();
                }
            }
        }
        #endregion

        #region StyleName
        /// <summary>
        /// get/set style name
        /// </summary>
        [TypeConverter(typeof(StyleNameConverter)),
		RefreshProperties(RefreshProperties.All),
        FpDescription("FilterBarCell.StyleName"),
        DefaultValue("")]
        public virtual string StyleName
        {
            // Reads the style name stored directly at (0, column); an unresolved column or a
            // missing model gives an empty string.
            get
            {
                DefaultSheetStyleModel styleModel = this._filterBar.styleModel;
                if (this.TryResolveModelColumn() && styleModel != null)
                {                    
                    return styleModel.GetDirectName(0, _column);
                }
                return String.Empty;
            }
            // Writes the name only when the model exists and the column resolves; otherwise the
            // value is dropped.
            set
            {
                DefaultSheetStyleModel styleModel = this._filterBar.styleModel;
                if (styleModel != null && TryResolveModelColumn())
                {
                    styleModel.SetDirectName(0, _column, value);
                }
            }
        }

        /// <summary>
        /// Written only when the cell has no named style and a non-empty parent name.
        /// </summary>
        bool ShouldSerializeParentStyleName()
        {
            if (this.StyleName != String.Empty)
            {
                return false;
            }
            return !this.ParentStyleName.Equals("");
        }

        #endregion

        #region Visual Style
        /// <summary>
        /// get/set visual style
        /// </summary>
        [FpDescription("FilterBarCell.VisualStyles")]
        public virtual VisualStyles VisualStyles
        {
            get
            {
                if (this.TryResolveModelColumn())
                {
                    this.LoadStyleInfo();
                }
                return this._cellInfo.VisualStyles;
            }
            set
            {
                if (this.TryResolveModelColumn())
                {
                    this.LoadStyleInfo();
                    this._cellInfo.VisualStyles = value;
                    this.SaveStyleInfo();
                }
            }
        }

        bool ShouldSerializeVisualStyles()
        {
            if (this.StyleName != String.Empty)
            {
                return false;
            }
            this.LoadStyleInfo();
            return this._cellInfo.IsPropertySet(SheetStyleProperty.VisualStyles);
        }

        /// <summary>
        /// Like the other per-property checks, this skips named-style cells and reports whether the
        /// column stores a back color.
        /// </summary>
        bool ShouldSerializeBackColor()
        {
            if (this.StyleName != String.Empty)
            {
                return false;
            }
            this.LoadStyleInfo();
            return this._cellInfo.IsPropertySet(SheetStyleProperty.BackColor);
        }

        bool ShouldSerializeForeColor()
        {
            if (this.StyleName != String.Empty)
            {
                return false;
            }
            this.LoadStyleInfo();
            return this._cellInfo.IsPropertySet(SheetStyleProperty.ForeColor);
        }
        #endregion

        #region Locked

        /// <summary>
        /// get/set cell lock state
        /// </summary>
        [FpDescription("FilterBarCell.Locked")]
        public virtual bool Locked
        {
            // Locked follows the same resolve, load and return pattern as the other properties.
            get
            {
                if (this.TryResolveModelColumn())
                {
                    this.LoadStyleInfo();
                }
                return this._cellInfo.Locked;
            }
            set
            {
                if (this.TryResolveModelColumn())
                {
                    this.LoadStyleInfo();
                    this._cellInfo.Locked = value;
                    this.SaveStyleInfo();
                }
            }
        }
        bool ShouldSerializeLocked()
        {
            if (this.StyleName != String.Empty)
            {
                return false;
            }
            this.LoadStyleInfo();
            return this._cellInfo.IsPropertySet(SheetStyleProperty.Locked);
        }
        #endregion

        #region VerticalAlignment
        /// <summary>
        /// get/set cell vertical alignment
        /// </summary>
        [FpDescription("FilterBarCell.VerticalAlignment")]
        public virtual CellVerticalAlignment VerticalAlignment
        {
            // Vertical alignment is stored per column in row 0 of the style model, like every
            // other cell property.
            get
            {
                if (this.TryResolveModelColumn())
                {
                    this.LoadStyleInfo();
                }
                return this._cellInfo.VerticalAlignment;
            }
            set
            {
                if (this.TryResolveModelColumn())
                {
                    this.LoadStyleInfo();
                    this._cellInfo.VerticalAlignment = value;
                    this.SaveStyleInfo();
                }
            }
        }
        bool ShouldSerializeVerticalAlignment()
        {
            if (this.StyleName != String.Empty)
            {
                return false;
            }
            this.LoadStyleInfo();
            return this._cellInfo.IsPropertySet(SheetStyleProperty.VerticalAlignment);
        }
        #endregion

        #region HorizontalAlignment
        /// <summary>
        /// get/set cell horizontal alignment
        /// </summary>
        [FpDescription("FilterBarCell.HorizontalAlignment")]
        public CellHorizontalAlignment HorizontalAlignment
        {
            get
            {
                if (this.TryResolveModelColumn())
                {
                    this.LoadStyleInfo();
                }
                return this._cellInfo.HorizontalAlignment;
            }
            set
            {
                if (this.TryResolveModelColumn())
                {
                    this.LoadStyleInfo();
                    this._cellInfo.HorizontalAlignment = value;
                    this.SaveStyleInfo();
                }
            }
        }
        bool ShouldSerializeHorizontalAlignment()
        {
            if (this.StyleName != String.Empty)
            {
                return false;
            }
            this.LoadStyleInfo();
            return this._cellInfo.IsPropertySet(SheetStyleProperty.HorizontalAlignment);
        }
        #endregion

        #region TextIndent
        /// <summary>
        /// get/set text indent
        /// </summary>
        [FpDescription("FilterBarCell.TextIndent"), DefaultValue(0)]
        public virtual int TextIndent
        {
            // An unresolved column returns the scratch style's current indent, which for a new
            // cell comes from a fresh StyleInfo.
            get
            {
                if (this.TryResolveModelColumn())
                {
                    this.LoadStyleInfo();
                }
                return this._cellInfo.TextIndent;
            }
            set
            {
                if (this.TryResolveModelColumn())
                {
                    this.LoadStyleInfo();
                    this._cellInfo.TextIndent = value;
                    this.SaveStyleInfo();
                }
            }
        }
        bool ShouldSerializeTextIndent()
        {
            if (this.StyleName != String.Empty)
            {
                return false;
            }
            this.LoadStyleInfo();
            return this._cellInfo.IsPropertySet(SheetStyleProperty.TextIndent);
        }
        #endregion

        #region CellType
        /// <summary>
        /// get/set cell type
        /// </summary>
        [FpDescription("FilterBarCell.CellType")]
        public CellType.ICellType CellType
        {
            get
            {
                if (this.TryResolveModelColumn())
                {
                    this.LoadStyleInfo();
                }
                return this._cellInfo.CellType;
            }
            // The cell type is saved as part of the column's whole style through the same load,
            // change and save steps.
            set
            {
                if (this.TryResolveModelColumn())
                {
                    this.LoadStyleInfo();
                    this._cellInfo.CellType = value;
                    this.SaveStyleInfo();
                }
            }
        }
        #endregion

        #region BackColor
        /// <summary>
        /// get/set back color
        /// </summary>
        [FpDescription("FilterBarCell.BackColor")]
        public Color BackColor
        {
            get
            {
                if (this.TryResolveModelColumn())
                {
                    this.LoadStyleInfo();
                }
                return this._cellInfo.BackColor;
            }
            set
            {
                if (this.TryResolveModelColumn())
                {
                    this.LoadStyleInfo();
                    this._cellInfo.BackColor = value;
                    this.SaveStyleInfo();
                }
            }
        }
        #endregion

        #region ForeColor
        /// <summary>
        /// get/set fore color
        /// </summary>
        [FpDescription("FilterBarCell.ForeColor")]
        public Color ForeColor
        {
            get
            {
                if (this.TryResolveModelColumn())
                {
                    this.LoadStyleInfo();
                }
                return this._cellInfo.ForeColor;
            }
            set
            {
                if (this.TryResolveModelColumn())
                {
                    this.LoadStyleInfo();
                    this._cellInfo.ForeColor = value;
                    this.SaveStyleInfo();
                }
            }
        }
        #endregion

		#region InputMethod

		[FpDescription("FilterBarCell.InputScope"),
        NotifyParentProperty(true),
        RefreshProperties(RefreshProperties.All)]
		public InputScopeNameValue InputScope
		{
			// Input scope uses the same load, change and save steps, so setting it keeps the
			// column's other style settings.
			get
			{
                if (this.TryResolveModelColumn())
                {
                    this.LoadStyleInfo();
                }
                return this._cellInfo.InputScope;
			}
			set
			{
                if (this.TryResolveModelColumn())
                {
                    this.LoadStyleInfo();
                    this._cellInfo.InputScope = value;
                    this.SaveStyleInfo();
                }
			}
		}

		[FpDescription("FilterBarCell.ImeSentenceMode"),
         NotifyParentProperty(true),
		 RefreshProperties(RefreshProperties.All)]
		public ImeSentenceMode ImeSentenceMode
		{
			get
			{
                if (this.TryResolveModelColumn())
                {
                    this.LoadStyleInfo();
                }
                return this._cellInfo.ImeSentenceMode;
			}
			// An unresolved column drops the value without an exception.
			set
			{
                if (this.TryResolveModelColumn())
                {
                    this.LoadStyleInfo();
                    this._cellInfo.ImeSentenceMode = value;
                    this.SaveStyleInfo();
                }
			}
		}

        [FpDescription("FilterBarCell.ImeMode"),
         NotifyParentProperty(true),
		 RefreshProperties(RefreshProperties.All)]
        public System.Windows.Forms.ImeMode ImeMode
        {
            get
            {
                if (this.TryResolveModelColumn())
                {
                    this.LoadStyleInfo();
                }
                return this._cellInfo.ImeMode;
            }
            // Writes the IME mode into the column's stored style after loading it, keeping the
            // other settings.
            set
            {
				if (this.TryResolveModelColumn())
				{
					this.LoadStyleInfo();
					this._cellInfo.ImeMode = value;
					this.SaveStyleInfo();
				}
            }
        }

		#endregion
    }
    /// <summary>
    /// Represents information about the StyleContainer that is raising the event.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class StyleContainerEventArgs : EventArgs
    {
        /// <summary>
        /// Index of the first element involved in the event.
        /// </summary>
        int _index;
        /// <summary>
        /// Number of elements affected, starting at _index.
        /// </summary>
        int _itemCount;
        /// <summary>
        /// Kind of change the event reports.
        /// </summary>
        StyleContainerEventType _type;

		/// <summary>
		/// Initializes an instance of the StyleContainerEventArgs class.
		/// </summary>
		/// <param name="index">Index of the element participating in the event.</param>
		/// <param name="itemCount">Number of elements affected.</param>
		/// <param name="type">Type of event that has occurred, see <see cref="Spread.StyleContainerEventType"/></param>
        public StyleContainerEventArgs(int index, int itemCount, StyleContainerEventType type)
        {
            // Stores the values exactly as given, without validation.
            this._index = index;
            this._itemCount = itemCount;
            this._type = type;            
        }

		/// <summary>
		/// Gets the index of the element participating in the event.
		/// </summary>
        public int Index
        {
            get
            {
                return this._index;
            }
        }

		/// <summary>
		/// Gets the number of elements affected by the event.
		/// </summary>
		public int ItemCount
        {
            get
            {
                return this._itemCount;
            }
        }

		/// <summary>
		/// Gets the type of event that has occurred.
		/// </summary>
		/// <value>The type of event that has occurred.</value>
		public StyleContainerEventType Type
        {
            get
            {
                return this._type;
            }
        }
    }
}
