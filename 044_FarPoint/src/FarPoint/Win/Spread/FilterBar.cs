/*
 * Holds the filter bar state for one sheet: a one-row style model whose columns follow the sheet's
 * columns, a sparse cache of filter items indexed by column, a height, and a wrapper around the
 * model's sheet-level style entry at (-1,-1). The owning sheet passes column inserts, removals,
 * clears, copies, moves and swaps to the On* methods. Each of those applies the same edit to the
 * style model and to the filter cache, so the two stay aligned by column index.
 * FilterBarCellCollection creates FilterBarCell views on demand, and each cell property reads or
 * writes row 0 of the style model through a scratch StyleInfo. Binary and XML serialization save
 * and restore the height, the style model and the cached filter items by column.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Reflection;
using System.Runtime.Serialization;
using System.Globalization;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the Filter bar of the device independent interface (DII) for RalraNo.
	/// </summary>
	[Serializable(), TypeConverter (typeof (ExpandableObjectConverter))]
	public class FilterBar : ISerializable, FarPoint.Win.Spread.ISerializeSupport, INotifyPropertyChanged
	{
		#region Fields (3)

		/// <summary>
		/// Row index that every style-model call uses for the filter bar's single row.
		/// </summary>
		internal  const int FilterBarRegion = 0;
		/// <summary>
		/// Row arguments passed to the IRangeSupport calls below: start at row 0 and span one row.
		/// </summary>
		const int constRowRowIndex = FilterBarRegion;
		const int constRowCount = 1;

		private SheetView _sheetView;
		/// <summary>
		/// Default sheet style model.
		/// </summary>
		internal Model.DefaultSheetStyleModel styleModel;
		/// <summary>
		/// Default height. HasCustomHeight compares against the same literal and the Height
		/// property declares it as its DefaultValue, so all three must change together.
		/// </summary>
		int _height = 22;
		/// <summary>
		/// Holds filter items, one slot per model column. SetColumnCount, the SheetView setter and
		/// the On* range methods keep its Length equal to the style model's column count.
		/// </summary>
		private SparseArray2 _cachedFilterItem;
		/// <summary>
		/// Created on first access to Cells.
		/// </summary>
		private FilterBarCellCollection _cells;
		/// <summary>
		/// Backing delegate for PropertyChanged. The add and remove accessors update it with
		/// compare-and-swap loops.
		/// </summary>
		PropertyChangedEventHandler _propertyChanged;
		/// <summary>
		/// Wrapper around the sheet-level style at (-1,-1). RefreshDefaultStyle rebuilds it, and
		/// its Changed event writes edits back into the model.
		/// </summary>
		SheetNamedStyle _defaultStyle;

		#endregion //Fields 

		#region Constructors
		/// <summary>
		/// Creates only an empty filter cache and leaves styleModel and _sheetView unset.
		/// </summary>
		private FilterBar ()
		{
			_cachedFilterItem = new SparseArray2();
		}

		/// <summary>
		/// Passing null makes the main constructor use a new, empty NamedStyleCollection.
		/// </summary>
		internal FilterBar (SheetView parent, int columnCount) : this(parent, columnCount, null) {}
 
		internal FilterBar (SheetView parent, int columnCount, NamedStyleCollection namedStyles) 
		{
			_sheetView = parent ;
			// The model has one row (constRowCount) and the same number of columns as the sheet.
			styleModel = new DefaultSheetStyleModel2( parent, constRowCount, columnCount, namedStyles == null ? new NamedStyleCollection() : namedStyles ) ;
			_cachedFilterItem = new SparseArray2( columnCount );
			// Any change to this model's filter-bar row or sheet level comes back through
			// OnStyleModelChanged.
			styleModel.Changed += new SheetStyleModelEventHandler(this.OnStyleModelChanged);
		}

		/// <summary>
		/// Reacts only to CellsUpdated events raised by this filter bar's own model. Row -1 or row
		/// 0 means the sheet-level or filter-bar entry may have changed, so the default style
		/// wrapper is re-read.
		/// </summary>
		internal void OnStyleModelChanged ( object sender, SheetStyleModelEventArgs e )
		{
			if ( sender == styleModel && e.Type == SheetStyleModelEventType.CellsUpdated ) 
			{
				if (e.Row == -1 || e.Row == constRowRowIndex)
				{
					RefreshDefaultStyle();
				}
			}
		}
		
		/// <summary>
		/// Inserts count columns at column in the style model and in the filter cache, so items
		/// after the insertion point stay paired with their styles.
		/// </summary>
		internal void OnColumnsAdded( int column, int count )
		{
			// Uses the model through IRangeSupport. The null check covers an instance whose
			// styleModel was never assigned, such as one built by the parameterless constructor.
			IRangeSupport rangeSupport = styleModel;
			if ( rangeSupport != null )
			{
				rangeSupport.AddColumns( column, count );
			}
			this._cachedFilterItem.InsertRange( column, count );
		}

		internal void OnColumnsRemoved( int column, int count )
		{
			IRangeSupport rangeSupport = styleModel;
			if ( rangeSupport != null )
			{
				rangeSupport.RemoveColumns( column, count );
			}
			this._cachedFilterItem.RemoveRange( column, count );
		}

		/// <summary>
		/// Column -1 means all columns: the filter cache is cleared entirely, and the -1 is passed
		/// to the model's Clear unchanged. Any other value resets only count slots starting at
		/// column.
		/// </summary>
		internal void OnRangeCleared( int column, int count )
		{
			IRangeSupport rangeSupport = styleModel;
			if ( rangeSupport != null )
			{
				rangeSupport.Clear( constRowRowIndex, column, constRowCount, count );
			}
			if ( column == -1 )
			{
				this._cachedFilterItem.Clear();
			}
			else 
			{
				this._cachedFilterItem.ResetRange( column, count );
			}
		}

		/// <summary>
		/// Copies both the styles and the filter items of count columns from indexFrom to indexTo,
		/// so the copied columns keep their filters.
		/// </summary>
		internal void OnRangeCopied( int indexFrom, int indexTo, int count )
		{
			IRangeSupport rangeSupport = styleModel;
			if ( rangeSupport != null )
			{
				rangeSupport.Copy( constRowRowIndex, indexFrom, constRowRowIndex, indexTo, constRowCount, count );
			}
			SparseArray2.CopyRange( this._cachedFilterItem, indexFrom, this._cachedFilterItem, indexTo, count, true );
		}

		/// <summary>
		/// Moves styles and filter items together; CutRange on the cache matches Move on the model.
		/// </summary>
		internal void OnRangeMoved( int indexFrom, int indexTo, int count )
		{
			IRangeSupport rangeSupport = styleModel;
			if ( rangeSupport != null )
			{
				rangeSupport.Move( constRowRowIndex, indexFrom, constRowRowIndex, indexTo, constRowCount, count );
			}
			SparseArray2.CutRange( this._cachedFilterItem, indexFrom, this._cachedFilterItem, indexTo, count );
		}

		/// <summary>
		/// Exchanges the count-column blocks at indexFrom and indexTo in both stores.
		/// </summary>
		internal void OnRangeSwapped( int indexFrom, int indexTo, int count )
		{
			IRangeSupport rangeSupport = styleModel;
			if ( rangeSupport != null )
			{
				rangeSupport.Swap( constRowRowIndex, indexFrom, constRowRowIndex, indexTo, constRowCount, count );
			}
			SparseArray2.SwapRanges( this._cachedFilterItem, indexFrom, this._cachedFilterItem, indexTo, count );
		}

		/// <summary>
		/// Returns null for an empty slot or for a value that is not an IFilterItem, because of the
		/// as cast.
		/// </summary>
		internal IFilterItem GetFilterItem ( int columnIndex )
		{
			return this._cachedFilterItem[columnIndex] as IFilterItem;
		}

		/// <summary>
		/// Writes straight into the cache. The index is a model column, the same index
		/// GetFilterItem reads.
		/// </summary>
		internal void SetFilterItem ( IFilterItem item, int columnIndex )
		{
			this._cachedFilterItem[columnIndex] = item;
		}

		/// <summary>
		/// Removes all filter items; the style model is left untouched.
		/// </summary>
		internal void ClearFilterItems ()
		{
			this._cachedFilterItem.Clear();
   		}

		/// <summary>
		/// Binary deserialization constructor. It reads the keys written by GetObjectData and must
		/// stay in step with them. _sheetView is not assigned here, so the SheetView setter later
		/// attaches the owner and points named styles, the wrapper and the model at it.
		/// </summary>
		private FilterBar(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			int iSaVersion = info.GetInt32( "FilterBar_Saversion" );

			this.styleModel = ( FarPoint.Win.Spread.Model.DefaultSheetStyleModel ) info.GetValue( "styleModel", typeof( FarPoint.Win.Spread.Model.DefaultSheetStyleModel ) );
			// (-1,-1) is the sheet-level entry. If it is a NamedStyle, its name is carried into
			// the wrapper so the wrapper keeps tracking that named style.
			StyleInfo info1 = this.styleModel.GetDirectInfo( -1, -1, null );
			if ( info1 != null )
			{
				NamedStyle info2 = info1 as NamedStyle;
				string name = null;
				if ( info2 != null )
				{
					name = info2.Name;
				}
				this._defaultStyle = new SheetNamedStyle( this._sheetView, name, info1.Parent, info1 );
			}
			else
			{
				// With no stored sheet-level style, the wrapper is unnamed and takes the skin
				// filter bar style as its parent.
				this._defaultStyle = new SheetNamedStyle( this._sheetView, null, DefaultStyleCollection.SkinFilterBarStyle.Name );
			}
			this._defaultStyle.Changed += new EventHandler(this._defaultStyle_Changed);
			// The saved array is dense, with one slot per column, so its positions become column
			// indexes. Sizing it to the model's column count keeps it matched to the styles.
			this._cachedFilterItem = new SparseArray2( this.styleModel.ColumnCount, ( Array )( object[] ) info.GetValue( "_cachedFilterItem", typeof( object[] ) ) );
			this._height = info.GetInt32( "height" );
		}

		#endregion //Constructors

		#region Properties (5)
		
		
		// _cells

		/// <summary>
		/// Gets the collection of column filterbar cells.
		/// </summary>
		[FpDescription("FilterBar.Cells"), 
		Browsable(false)]
		public FilterBarCellCollection Cells
		{
			// Cells holds no per-cell state; each indexer call builds a fresh FilterBarCell.
			get
			{ 
				if (_cells == null)
				{
					_cells = new FilterBarCellCollection(this); 
				}                                           
				return _cells;
			}
		}

		//--------------------------------------------------------//


		
		/// <summary>
		/// Sets a value that represents the Filter bar height.
		/// </summary>
		/// <example>
		/// This example sets the Filter bar height to 3 pixels.
		/// <code>
		/// FarPoint.Win.Spread.FilterBar objFilterBar = ralraNo1.FilterBar;
		/// objFilterBar.Height = 3;
		/// </code>
		/// </example>
		[DefaultValue(22),FpDescription("FilterBar.Height")]
		public int Height
		{
			get {return this._height;}
			// Negative values are ignored, and the event fires only on a real change. Setting -5
			// leaves 22; setting 30 when the height is 22 stores 30 and raises
			// PropertyChanged("Height").
			set
			{
				if(value >= 0 && _height != value)
				{
					_height = value;
					FirePropertyChanged("Height");
				}
			}
		}

		/// <summary>
		/// True for any height other than the default 22, including 0.
		/// </summary>
		internal bool HasCustomHeight()
		{
			return this._height != 22;
		}

		/// <summary>
		/// Follows the designer ShouldSerialize convention: cell styles are written only when the
		/// sheet's isRowDirty flag is false.
		/// </summary>
		private bool ShouldSerializeCells()
		{
			return(!this._sheetView.isRowDirty);
		}

		#endregion //Properties

		#region Methods (14)

		#region ISerializable Members

		/// <summary>
		/// Writes a format version of 0, the style model, the filter cache expanded to a dense
		/// array, and the height. For example, Length 4 with items at 1 and 3 yields [null, item1,
		/// null, item3].
		/// </summary>
		void System.Runtime.Serialization.ISerializable.GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			info.AddValue( "FilterBar_Saversion", 0 );

			info.AddValue( "styleModel", this.styleModel);

			object[] _itemArray = new object[ this._cachedFilterItem.Length ];
			if ( !this._cachedFilterItem.IsEmpty )
			{
				int a = -1;
				// Starting from -1, each call moves a to the next non-null slot; the loop ends
				// when a comes back as -1.
				this._cachedFilterItem.SeekNextNonNull( ref a );
				while ( a != -1 )
				{
					_itemArray[ a ] = this._cachedFilterItem[ a ];
					this._cachedFilterItem.SeekNextNonNull( ref a );
				}
			}
			info.AddValue( "_cachedFilterItem", _itemArray );
			info.AddValue( "height", this._height );
		}

		/// <summary>
		/// Writes Height, then Style, then an optional IFilterItems block of Item elements with an
		/// Index attribute. Deserialize reads in this same order, so the order must not change.
		/// </summary>
		bool ISerializeSupport.Serialize( XmlTextWriter xmlwriter )
		{
			xmlwriter.WriteElementString("Height", this.Height.ToString(System.Globalization.CultureInfo.InvariantCulture));
            Serializer.SerializeObject((object)this.styleModel, "Style", xmlwriter);

			// When the cache has no used slots, nothing is written for filter items.
			if ( this._cachedFilterItem.UsedLength > 0 )
			{
				int i = -1;
				bool xmlDeclaration = false;
				object filterObject = this._cachedFilterItem.SeekNextValue( ref i );
				while ( i != -1 )
				{
					// Only IFilterItem values are written; any other object in the cache is
					// skipped, and so is its index.
					if ( filterObject is IFilterItem )
					{
						// The IFilterItems wrapper is opened when the first item is found and
						// closed at the end. A cache holding no IFilterItem produces no empty
						// wrapper.
						if ( !xmlDeclaration )
						{
							xmlwriter.WriteStartElement( "IFilterItems" );
							xmlDeclaration = true;
						}

						xmlwriter.WriteStartElement( "Item" );
						xmlwriter.WriteAttributeString( "Index", i.ToString(System.Globalization.CultureInfo.InvariantCulture) );
						Serializer.SerializeObject( filterObject, null, xmlwriter, Assembly.GetExecutingAssembly() );
						xmlwriter.WriteEndElement();
					}
					filterObject = this._cachedFilterItem.SeekNextValue( ref i );
				}
				if ( xmlDeclaration )
				{
					xmlwriter.WriteEndElement();
				}
			}
			//End of Filter Item Serialize
			
			return true;
		}

		/// <summary>
		/// Reads Height and the style model, rebuilds the default style wrapper, and sizes the
		/// cache. It then scans the rest of the reader for Item elements inside IFilterItems. It
		/// returns false only when an Item has no Index attribute.
		/// </summary>
		bool ISerializeSupport.Deserialize( XmlNodeReader xmlreader )
		{
			//if current readnode is empty,just return true;
			if(xmlreader.IsEmptyElement)
				return true;
			//Height
			this._height = int.Parse(xmlreader.ReadElementString(),System.Globalization.CultureInfo.InvariantCulture);
			//StyleModel
			this.styleModel = (FarPoint.Win.Spread.Model.DefaultSheetStyleModel)Serializer.CreateObjectInstanceAndDeserialize(xmlreader, typeof(FarPoint.Win.Spread.Model.DefaultSheetStyleModel));

			// Rebuilds the wrapper from the model's sheet-level entry, as the binary constructor
			// does. With no entry, the fallback here uses an empty parent name.
			StyleInfo info1 = this.styleModel.GetDirectInfo( -1, -1, null );
			if ( info1 != null )
			{
				NamedStyle info2 = info1 as NamedStyle;
				string name = null;
				if ( info2 != null )
				{
					name = info2.Name;
				}
				this._defaultStyle = new SheetNamedStyle( this._sheetView, name, info1.Parent, info1 );
			}
			else
			{
				this._defaultStyle = new SheetNamedStyle( this._sheetView, null, "" );
			}
			this._defaultStyle.Changed += new EventHandler(this._defaultStyle_Changed);
			// The cache must match the model's column count before items are stored by index
			// below.
			this._cachedFilterItem.Length = styleModel.ColumnCount;
			//End of StyleModel
			
			//FilterItem array
			if(!xmlreader.IsEmptyElement)
			{
				// more is false whenever the current node has not been examined yet. That is true
				// on the first pass and after an item's deserialization has moved the reader, so
				// that node is checked before Read advances.
				bool more=false;
				bool IsFilterItem = false;
				int iColumnIndex = -1;
				object oFilter = null;
				
				while (true)
				{
					if(more)
					{
						if(!xmlreader.Read())
							break;
					}
					else
						more = true;
					switch( xmlreader.NodeType )
					{
						case XmlNodeType.Element:
							// The IFilterItems start tag turns on item mode. Item elements outside
							// this block are ignored.
							if( xmlreader.Name.Equals( "IFilterItems" ) )
							{
								IsFilterItem = true;
							}
							else if ( IsFilterItem )
							{
								if( xmlreader.Name.Equals( "Item" ) )
								{
									if( xmlreader.MoveToAttribute( "Index" ) )
									{
										// XmlConvert parses the Index attribute
										// culture-invariantly, matching the invariant formatting
										// used in Serialize.
										iColumnIndex = System.Xml.XmlConvert.ToInt32(xmlreader.Value);
										oFilter = Serializer.CreateObjectInstanceAndDeserialize(xmlreader, typeof( IFilterItem ) );
										// A deserialized object that is not an IFilterItem is
										// stored as null.
										this._cachedFilterItem[ iColumnIndex ] = oFilter as IFilterItem;

										more = false;
									}
									else
									{
										// Items read before the bad element stay in the cache.
										return false;
									}
								}
							}
							break;
						
						// Leaving the IFilterItems block turns off item mode, so later Item
						// elements are skipped.
						case XmlNodeType.EndElement:
							if( IsFilterItem )
							{
								if( xmlreader.Name.Equals( "IFilterItems" ) )
								{
									IsFilterItem = false;
								}
							}
							break;
					}
				}
			}
			//End of filter item
			return true;
		}

		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged
		{
			// Lock-free add: read the current delegate, combine it with value, and publish with
			// CompareExchange. The loop retries if another thread replaced the field in between.
			add
			{
				PropertyChangedEventHandler handler2;
				PropertyChangedEventHandler _propertyChanged = this._propertyChanged;
				do
				{
					handler2 = _propertyChanged;
					PropertyChangedEventHandler handler3 = ( PropertyChangedEventHandler ) Delegate.Combine( handler2, value );
					_propertyChanged = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>( ref this._propertyChanged, handler3, handler2 );
				}
				while ( _propertyChanged != handler2 );
			}
			// Same compare-and-swap loop as add, using Delegate.Remove.
			remove
			{
				PropertyChangedEventHandler handler2;
				PropertyChangedEventHandler _propertyChanged = this._propertyChanged;
				do
				{
					handler2 = _propertyChanged;
					PropertyChangedEventHandler handler3 = ( PropertyChangedEventHandler ) Delegate.Remove( handler2, value );
					_propertyChanged = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>( ref this._propertyChanged, handler3, handler2 );
				}
				while ( _propertyChanged != handler2 );
			}
		}

		/// <summary>
		/// Raises the PropertyChanged event.
		/// </summary>
		/// <param name="propertyName">The name of the changed property.</param>
		protected internal void FirePropertyChanged( string propertyName )
		{
			// Does nothing when there are no subscribers; the sender is always this filter bar.
			if ( this._propertyChanged != null )
			{
				this._propertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
			}
		}

		#endregion

		#region DefaultStyle

		/// <summary>
		/// Sets or returns the style used to draw a cell.
		/// </summary>
		[
		Category("Appearance"),
		RefreshProperties(System.ComponentModel.RefreshProperties.Repaint),
		NotifyParentProperty(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		FpDescription("FilterBar.DefaultStyle"),
		]
		public StyleInfo DefaultStyle
		{
			// The getter creates the wrapper through the setter, so the Changed handler is
			// attached and the model's (-1,-1) entry is written as well.
			get
			{
				if (_defaultStyle == null)
					DefaultStyle = new SheetNamedStyle( this._sheetView, null, string.Empty );
				return this._defaultStyle; 
			}
			set
			{
				// Detaches the old wrapper so its later changes no longer reach
				// _defaultStyle_Changed or its source style.
				if ( this._defaultStyle != null )
				{
					this._defaultStyle.Changed -= new EventHandler(this._defaultStyle_Changed);
					this._defaultStyle.DetachSourceStyle();
				}

				if (value != null)
				{
					// A NamedStyle keeps its name in the wrapper. Any other StyleInfo gets an
					// unnamed wrapper built from its values and parent.
					if ( value is NamedStyle )
					{
						this._defaultStyle = new SheetNamedStyle( this._sheetView, ( ( NamedStyle )value ).Name, value.Parent, value );
					}
					else
					{
						this._defaultStyle = new SheetNamedStyle( this._sheetView, null, value.Parent, value );
					}
				}
				else
				{
					// A null value falls back to an unnamed wrapper parented to the skin filter
					// bar style.
					this._defaultStyle = new SheetNamedStyle(this._sheetView, null, DefaultStyleCollection.SkinFilterBarStyle.Name);
				}
				this._defaultStyle.Changed += new EventHandler(this._defaultStyle_Changed);
				// The raw value given to the setter, not the wrapper, is what the model stores at
				// (-1,-1).
				this.styleModel.SetDirectInfo(-1, -1, value);
			}
		}

		/// <summary>
		/// For a named wrapper, copies its edits into the matching named style in the model's
		/// collection. For an unnamed wrapper, stores a NamedStyle snapshot of it at (-1,-1).
		/// </summary>
		private void _defaultStyle_Changed(object sender, EventArgs e) 
		{
			if (this._defaultStyle.Name.Length > 0) 
			{
				NamedStyleCollection namedStyles = this.styleModel.NamedStyles;
				if (namedStyles != null) 
				{
					NamedStyle namedStyle = namedStyles.Find(this._defaultStyle.Name);
					if (namedStyle != null && !this._defaultStyle.IsUpdating) 
					{
						// IsUpdating blocks re-entry if CopyFrom causes Changed to fire again
						// during the copy.
						this._defaultStyle.IsUpdating = true;
						namedStyle.CopyFrom(_defaultStyle);
						this._defaultStyle.IsUpdating = false;
					} 
					else 
					{
						return;
					}
				}
			}
			else
			{
				styleModel.SetDirectInfo(-1, -1, new NamedStyle(_defaultStyle.Name, _defaultStyle.Parent, _defaultStyle));
			}
		}

		private bool ShouldSerializeDefaultStyle()
		{
			// Returns false when rows are dirty, when a named style is in use (DefaultStyleName
			// then carries it), or when there is no style to write.
			if ( this._sheetView.isRowDirty || this.DefaultStyleName != string.Empty || this.DefaultStyle == null || this.DefaultStyle.IsEmpty)
				return false;

			// Works on a copy so that clearing Parent does not touch the live style. The result is
			// true if anything besides Parent is set, or if the parent is not the skin filter bar
			// style. A style whose only setting is that skin parent returns false.
			StyleInfo styleInfo = new StyleInfo( this.DefaultStyle );
			string parent = styleInfo.Parent;
			styleInfo.Parent = null;
			return !styleInfo.IsEmpty || !parent.Equals( DefaultStyleCollection.SkinFilterBarStyle.Name );
		}

		/// <summary>
		/// Sets or returns the name of the named style used to display a cell.
		/// </summary>
		[
		DefaultValue(""),
		RefreshProperties(System.ComponentModel.RefreshProperties.Repaint),
		NotifyParentProperty(true),
		TypeConverter( typeof(StyleNameConverter) ),
		FpDescription("FilterBar.DefaultStyleName"),
		] 
		public string DefaultStyleName
		{
			get
			{
				// The name comes from the model's sheet-level entry, not from the wrapper.
				return this.styleModel.GetDirectName(-1, -1); 
			}
			set
			{
				this.styleModel.SetDirectName(-1, -1, value);
				// Refreshing afterwards rebuilds the wrapper around the newly named style, when
				// the name is found.
				RefreshDefaultStyle();
			}
		}

		/// <summary>
		/// Detaches the Changed handler while the wrapper is rebuilt or reloaded, so loading from
		/// the model is not written straight back. It reattaches the handler at the end. If the
		/// stored name resolves to a named style, a new wrapper is built around it. Otherwise,
		/// unless the sheet is initializing, the existing wrapper is reloaded in place from
		/// (-1,-1).
		/// </summary>
		internal void RefreshDefaultStyle() 
		{
			string realname;
			NamedStyle namedStyle = null;
			if ( this._defaultStyle != null)
				this._defaultStyle.Changed -= new EventHandler(this._defaultStyle_Changed);
			NamedStyleCollection namedStyles = this.styleModel.NamedStyles;
			if (this.styleModel != null) 
			{
				realname = this.styleModel.GetDirectName(-1, -1);
			} 
			else 
			{
				realname = string.Empty;
			}
			if (namedStyles != null && realname.Length > 0)
				namedStyle = namedStyles.Find(realname);
			if (namedStyle != null) 
			{
				this._defaultStyle = new SheetNamedStyle(this._sheetView, namedStyle.Name, namedStyle.Parent, namedStyle);
			} 
			else if ( _sheetView == null || ! _sheetView.isInitializing  ) 
			{
				if ( this._defaultStyle != null )
				{
					// Clears any old name before loading when no name is stored, then sets the
					// stored name after loading when there is one, so the name from the model
					// wins.
					if (realname.Length == 0)
						this._defaultStyle.ResetName();
					this.styleModel.GetDirectInfo(-1, -1, _defaultStyle);
					if (realname.Length > 0) 
						this._defaultStyle.Name = realname;
				}
			}
			if ( this._defaultStyle != null )
				this._defaultStyle.Changed += new EventHandler(this._defaultStyle_Changed);
		}

		/// <summary>
		/// Sets or gets the SheetView that owns this FilterBar.
		/// </summary>
		[System.ComponentModel.Browsable(false),
		System.ComponentModel.EditorBrowsable( System.ComponentModel.EditorBrowsableState.Never )]
		public SheetView SheetView
		{
			// On a real change, the setter repoints the model's named styles, the wrapper's owner
			// and the model's sheet reference, then refreshes the default style.
			get{ return this._sheetView; }
			internal set
			{
				if (this._sheetView != value)
				{
					this._sheetView = value;
					if ( this._sheetView != null )
					{
						this.styleModel.NamedStyles = this._sheetView.NamedStyles;
					}

					if ( this._defaultStyle != null )
					{
						this._defaultStyle.OwnerSheet = value;
					}

					DefaultSheetStyleModel2 model2 = this.styleModel as DefaultSheetStyleModel2;
					if ( model2 != null )
					{
						model2._sheetView = value;
					}
					
					this.RefreshDefaultStyle();
					
					// Resizes the cache to the new sheet's column count unless that sheet is
					// freezing. For example, a length of 10 with a ColumnCount of 12 becomes 12.
					if ( ( value != null ) && !value.isFreezing && ( this._cachedFilterItem != null ) && ( this._cachedFilterItem.Length != value.ColumnCount ) )
					{
						this._cachedFilterItem.Length = value.ColumnCount;
					}
				}
			}
		}
		
		/// <summary>
			/// This property indicates the type, color and width of this object's borders when <see cref="FarPoint.Win.Spread.GridLine.Type">Type</see> is <see cref="FarPoint.Win.Spread.GridLineType.Simple">Simple</see>.
		/// </summary>
		[
		TypeConverter(typeof(GridLineTypeConverter)),
		FpDescription("FilterBar.HorizontalGridLine")
		]
		public GridLine HorizontalGridLine
		{
			// The grid lines are stored on the owning sheet view, so this needs SheetView to be
			// set.
			get { return this._sheetView.FilterBarHorizontalGridLine; }
			set { this._sheetView.FilterBarHorizontalGridLine = value; }
		}

		/// <summary>
			/// This property indicates the type, color and width of this object's borders when <see cref="FarPoint.Win.Spread.GridLine.Type">Type</see> is <see cref="FarPoint.Win.Spread.GridLineType.Simple">Simple</see>.
		/// </summary>
		[
		TypeConverter(typeof(GridLineTypeConverter)),
		FpDescription("FilterBar.VerticalGridLine")
		]
		public GridLine VerticalGridLine
		{
			get { return this._sheetView.FilterBarVerticalGridLine; }
			set { this._sheetView.FilterBarVerticalGridLine = value; }
		}

		/// <summary>
		/// Serialized only when some field differs from the defaults checked here: Raised type,
		/// LightGray color, ControlLightLight highlight, ControlDark shadow and width -1. A null
		/// line is never serialized.
		/// </summary>
		internal bool ShouldSerializeHorizontalGridLine()
		{
			GridLine line = this._sheetView.FilterBarHorizontalGridLine;
			if (line == null)
				return false;
			if ( (line.Type != GridLineType.Raised) || 
				(line.Color != System.Drawing.Color.LightGray) ||
				(line.HighlightColor != System.Drawing.SystemColors.ControlLightLight) ||
				(line.ShadowColor != System.Drawing.SystemColors.ControlDark) ||
				(line.Width != -1) )
				return true;
			return false;
		}

		internal bool ShouldSerializeVerticalGridLine()
		{
			GridLine line = this._sheetView.FilterBarVerticalGridLine;
			if (line == null)
				return false;
			if ( (line.Type != GridLineType.Raised) || 
				(line.Color != System.Drawing.Color.LightGray) ||
				(line.HighlightColor != System.Drawing.SystemColors.ControlLightLight) ||
				(line.ShadowColor != System.Drawing.SystemColors.ControlDark) ||
				(line.Width != -1) )
				return true;
			return false;
		}

		/// <summary>
		/// Grows or shrinks the model and the cache at their tail. For example, with Length 5 and
		/// newColumnCount 8, AddColumns(5, 3) runs and Length becomes 8. With newColumnCount 3,
		/// RemoveColumns(3, 2) runs instead.
		/// </summary>
		internal void SetColumnCount( int newColumnCount )
		{
			if ( this._cachedFilterItem.Length < newColumnCount )
			{
				((IRangeSupport)this.styleModel).AddColumns( this._cachedFilterItem.Length, newColumnCount - this._cachedFilterItem.Length );
				this._cachedFilterItem.Length = newColumnCount;
			}
			else if ( this._cachedFilterItem.Length > newColumnCount )
			{
				((IRangeSupport)this.styleModel).RemoveColumns( newColumnCount, this._cachedFilterItem.Length - newColumnCount );
				this._cachedFilterItem.Length = newColumnCount;
			}
		}
		#endregion //DefaultStyle

		#endregion //Methods
	}

	/// <summary>
	/// Represents a collection of <see cref="FarPoint.Win.Spread.FilterBarCell">FilterBarCells</see> in an <see cref="FarPoint.Win.Spread.FilterBar">FilterBar</see>.
	/// </summary>
	[
	System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never),
	System.ComponentModel.Design.Serialization.DesignerSerializer(typeof(FarPoint.Win.Spread.Design.FilterBarCellCollectionCodeDomSerializer), typeof(System.ComponentModel.Design.Serialization.CodeDomSerializer))
	]
	public class FilterBarCellCollection
	{
		/// <summary>
		/// The filter bar whose style model backs every cell this collection returns.
		/// </summary>
		FilterBar owner;

		internal FilterBarCellCollection(FilterBar owner)
		{
			this.owner = owner;
		}

		[System.ComponentModel.Browsable(false)]
		public object Parent
		{
			get { return this.owner; }
		}

		/// <summary>
		/// Returns a <see cref="FarPoint.Win.Spread.FilterBarCell">FilterBarCell</see> that represents the cell in the specified index. 
		/// </summary>
		public FilterBarCell this[int index]
		{
			get 
			{ 
				// The bounds check uses the owner's SheetView.ColumnCount, so SheetView must be
				// set. Every valid call returns a new FilterBarCell, so two lookups give different
				// objects over the same data.
				int count = this.owner.SheetView.ColumnCount;
				if(index < count && index >= 0)
				{
					return new FilterBarCell(index, owner);
				}
				else
				{
					// The message receives the bad index and the last valid index. For example,
					// index 7 with 5 columns gives 7 and 4.
					throw new System.IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex"), index.ToString(), (count - 1).ToString()));
				}
			}
		}

		/// <summary>
		/// Returns the FilterBarCell with the specified cell index.
		/// </summary>
		/// <example>
		///   This example retrieves a FilterBarCell object from the FilterBar cell collection.
		/// <code>
		/// FarPoint.Win.Spread.FilterBarCell cell;
		/// cell = RalraNo1.FilterBar.Cells.Get(0);
		/// cell.Border = new FarPoint.Win.LineBorder();</code>
		/// </example>
		/// <returns>The specified cell.</returns>
		public FilterBarCell Get(int index)
		{ 
			// Same bounds check and exception as the indexer.
			return this[index];
		}
			
	}

	/// <summary>
	/// Represents a cell in an <see cref="FarPoint.Win.Spread.FilterBar">FilterBar</see>.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class FilterBarCell
	{
		private FilterBar _filterBar;
		/// <summary>
		/// The view column is fixed when the cell is created. _modelIndex is recomputed on each
		/// access, so column reordering done later is picked up.
		/// </summary>
		int _viewIndex;
		int _modelIndex;
		/// <summary>
		/// The padding object handed out by CellPadding; its PropertyChanged pushes edits back into
		/// the model.
		/// </summary>
		CellPadding _padding;
		/// <summary>
		/// Scratch style reused for every load and store, so one cell's reads and writes all pass
		/// through this buffer.
		/// </summary>
		StyleInfo _tempStyle = new StyleInfo();

		internal FilterBarCell(int viewIndex, FilterBar filterBar)
		{
			this._filterBar = filterBar;
			this._viewIndex = viewIndex;
		}

		/// <summary>
		/// Maps the view column to a model column and returns true only when the result is between
		/// 0 and ColumnCount - 1. Properties skip loading and storing when it returns false.
		/// </summary>
		internal bool UpdateModelColumn()
		{
			_modelIndex = this._filterBar.SheetView.GetModelColumnFromViewColumn(this._viewIndex);
			if(0 <= _modelIndex && _modelIndex < this._filterBar.SheetView.ColumnCount)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Reset comes first so values from an earlier load cannot leak into the read. The method
		/// uses whatever _modelIndex the last UpdateModelColumn call left.
		/// </summary>
		internal void LoadStyleInfo()
		{
			FarPoint.Win.Spread.Model.ISheetStyleModel styleModel = this._filterBar.styleModel;
			if(styleModel != null)
			{
				_tempStyle.Reset();
				styleModel.GetDirectInfo(0, _modelIndex, _tempStyle);
			}
		}

		/// <summary>
		/// Writes the whole scratch style back to row 0 at _modelIndex, so setters load first to
		/// keep the other properties.
		/// </summary>
		internal void StoreStyleInfo()
		{
			FarPoint.Win.Spread.Model.ISheetStyleModel styleModel = this._filterBar.styleModel;
			if(styleModel != null)
			{
				styleModel.SetDirectInfo(0, _modelIndex, _tempStyle);
			}
		}
	
		/// <summary>
		/// Indicates the style that determines the borders of the cell.
		/// </summary>
		[
		FpDescription("FilterBarCell.Border"),
		NotifyParentProperty( true ),
		RefreshProperties( System.ComponentModel.RefreshProperties.All),
		TypeConverter( typeof(BorderConverter) )
		]
		public virtual FarPoint.Win.IBorder Border
		{
			// If the column does not map, the getter returns whatever the scratch style last held;
			// for a new cell that is an empty style.
			get
			{
				if ( UpdateModelColumn() )
				{
					LoadStyleInfo();
				}
				return this._tempStyle.Border;
			}
			set
			{
				// Read-modify-write: load the cell style, change one property, store it all back.
				if ( UpdateModelColumn() )
				{
					LoadStyleInfo();
					this._tempStyle.Border = value;
					StoreStyleInfo();
				}
			}
		}
		
		private bool ShouldSerializeBorder()
		{
			// Cells that use a named style take their values from it, so nothing is serialized.
			// Calling the StyleName getter first also refreshes _modelIndex before LoadStyleInfo.
			if ( this.StyleName != string.Empty )
				return false;
			this.LoadStyleInfo();
			return this._tempStyle.IsPropertySet( SheetStyleProperty.Border );
		}
		
		/// <summary>
		/// Indicates the space between the content and the border of the cell.
		/// </summary>
		[
		FpDescription("FilterBarCell.CellPadding"),
		NotifyParentProperty( true ),
		RefreshProperties( System.ComponentModel.RefreshProperties.All),
		DesignerSerializationVisibility( DesignerSerializationVisibility.Content ),
		TypeConverter( typeof( System.ComponentModel.ExpandableObjectConverter ) )
		]
		public virtual CellPadding CellPadding
		{
			// Returns a copy of the stored padding. Editing the returned object raises
			// PropertyChanged, which writes the edit back through SetCellPadding.
			get
			{
				if ( UpdateModelColumn() )
				{
					LoadStyleInfo();
				}
				if ( this._padding == null )
				{ 
					this._padding = new CellPadding();
					this._padding.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(p_PropertyChanged);
				}
				this._padding.CopyFrom( this._tempStyle.CellPadding, true );

				return this._padding;

			}
			set
			{
				// Moves the change subscription to the new object and stores its values at once. A
				// null value is replaced by an empty CellPadding.
				if ( this._padding != value )
				{
					if ( this._padding != null ) 
					{
						this._padding.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(p_PropertyChanged);
					}
					this._padding = value;
					if ( this._padding == null )
						this._padding = new CellPadding();
					this._padding.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(p_PropertyChanged);
					this.SetCellPadding();
				}
			
			}
		}
		
		private bool ShouldSerializeCellPadding()
		{
			if ( this.StyleName != string.Empty )
				return false;
			this.LoadStyleInfo();
			return this._tempStyle.IsPropertySet( SheetStyleProperty.CellPadding );
		}

		void p_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			this.SetCellPadding();
		}

		/// <summary>
		/// Copies the held padding into the freshly loaded cell style and stores it, so other
		/// properties of the cell are preserved.
		/// </summary>
		void SetCellPadding()
		{
			if ( UpdateModelColumn() )
			{
				LoadStyleInfo();
				this._tempStyle.CellPadding.CopyFrom( this._padding, true );
				StoreStyleInfo();
			}
		}

		/// <summary>
		/// Indicates the Font object that determines the type face used to display text in the cell.
		/// </summary>
		[
		FpDescription("FilterBarCell.Font"),
		RefreshProperties( System.ComponentModel.RefreshProperties.All ),
		]
		public virtual System.Drawing.Font Font
		{
			get
			{
				if ( UpdateModelColumn() )
				{
					LoadStyleInfo();
				}
				return this._tempStyle.Font;
			}
			set
			{
				if ( UpdateModelColumn() )
				{
					LoadStyleInfo();
					this._tempStyle.Font = value;
					StoreStyleInfo();
				}
			}
		}

		private bool ShouldSerializeFont()
		{
			if ( this.StyleName != string.Empty )
				return false;
			this.LoadStyleInfo();
			return this._tempStyle.IsPropertySet( SheetStyleProperty.Font );
		}

		/// <summary>
		///	Indicates the parent style name of this cell. 
		/// </summary> 
		[
		FpDescription("FilterBarCell.ParentStyleName"),
		RefreshProperties(System.ComponentModel.RefreshProperties.All ),
		TypeConverter( typeof(ParentStyleNameConverter) )
		]
		public virtual string ParentStyleName
		{
			get
			{
				if ( UpdateModelColumn() )
				{
					LoadStyleInfo();
				}
				return this._tempStyle.Parent;
			}
			set
			{
				if ( UpdateModelColumn() )
				{
					LoadStyleInfo();
					this._tempStyle.Parent = value;
					StoreStyleInfo();
				}
			}
		}
		
		/// <summary>
		/// Indicates the name of the named style used to display the cell.
		/// </summary>
		[
		FpDescription("FilterBarCell.StyleName"),
		DefaultValue( "" ),
		RefreshProperties( System.ComponentModel.RefreshProperties.All ),
		TypeConverter( typeof(StyleNameConverter) )
		]
		public virtual string StyleName
		{
			// Reads the name stored directly on the cell. It returns empty when the column does
			// not map or there is no model.
			get
			{
				FarPoint.Win.Spread.Model.DefaultSheetStyleModel styleModel = this._filterBar.styleModel;
				if ( UpdateModelColumn() && styleModel != null )
				{
					return styleModel.GetDirectName(0, _modelIndex);
				}
				return string.Empty;
			}
			set
			{
				FarPoint.Win.Spread.Model.DefaultSheetStyleModel styleModel = this._filterBar.styleModel;
				if ( styleModel != null && UpdateModelColumn() )
				{
					styleModel.SetDirectName(0, _modelIndex, value);
				}
			}
		}

		/// <summary>
		/// Writes ParentStyleName only for unnamed cells that have a non-empty parent.
		/// </summary>
		private bool ShouldSerializeParentStyleName()
		{
			if ( this.StyleName != string.Empty )
				return false;
			return ( this.ParentStyleName.Equals( "" ) ) ? false : true ;
		}

		/// <summary>
		/// Indicates if visual styles will be applied to this cell
		/// </summary>
		[FpDescription("FilterBarCell.VisualStyles")]
		public virtual VisualStyles VisualStyles
		{
			get
			{
				if ( UpdateModelColumn() )
				{
					LoadStyleInfo();
				}
				return this._tempStyle.VisualStyles;
			}
			set
			{
				if ( UpdateModelColumn() )
				{
					LoadStyleInfo();
					this._tempStyle.VisualStyles = value;
					StoreStyleInfo();
				}
			}
		}

		private bool ShouldSerializeVisualStyles()
		{
			if ( this.StyleName != string.Empty )
				return false;
			this.LoadStyleInfo();
			return this._tempStyle.IsPropertySet( SheetStyleProperty.VisualStyles );
		}

		/// <summary>
		/// ShouldSerialize hook for BackColor, following the same named-style rule as the other
		/// properties.
		/// </summary>
		private bool ShouldSerializeBackColor()
		{
			if ( this.StyleName != string.Empty )
				return false;
			this.LoadStyleInfo();
			return this._tempStyle.IsPropertySet( SheetStyleProperty.BackColor );
		}

		/// <summary>
		/// ShouldSerialize hook for ForeColor, following the same named-style rule.
		/// </summary>
		private bool ShouldSerializeForeColor()
		{
			if ( this.StyleName != string.Empty )
				return false;
			this.LoadStyleInfo();
			return this._tempStyle.IsPropertySet( SheetStyleProperty.ForeColor );
		}

		/// <summary>
		/// Indicates whether users can select or edit the contents of a cell.
		/// </summary>
		[
		FpDescription("FilterBarCell.Locked"),
		]
		public virtual bool Locked
		{
			get
			{
				if ( UpdateModelColumn() )
				{
					LoadStyleInfo();
				}
				return this._tempStyle.Locked;
			}
			set
			{
				if ( UpdateModelColumn() )
				{
					LoadStyleInfo();
					this._tempStyle.Locked = value;
					StoreStyleInfo();
				}
			}
		}

		private bool ShouldSerializeLocked()
		{
			if ( this.StyleName != string.Empty )
				return false;
			this.LoadStyleInfo();
			return this._tempStyle.IsPropertySet( SheetStyleProperty.Locked );
		}
		
		/// <summary>
		/// Indicates the vertical alignment of the contents in the cell.
		/// </summary>
		[
		FpDescription("FilterBarCell.VerticalAlignment"),
		]
		public virtual CellVerticalAlignment VerticalAlignment
		{
			get
			{
				if ( UpdateModelColumn() )
				{
					LoadStyleInfo();
				}
				return this._tempStyle.VerticalAlignment;
			}
			set
			{
				if ( UpdateModelColumn() )
				{
					LoadStyleInfo();
					this._tempStyle.VerticalAlignment = value;
					StoreStyleInfo();
				}
			}
		}

		private bool ShouldSerializeVerticalAlignment()
		{
			if ( this.StyleName != string.Empty )
				return false;
			this.LoadStyleInfo();
			return this._tempStyle.IsPropertySet( SheetStyleProperty.VerticalAlignment );
		}
		
		/// <summary>
		/// Indicates the horizontal alignment of the text in the cell.
		/// </summary>
		[
		FpDescription("FilterBarCell.HorizontalAlignment"),
		]
		public CellHorizontalAlignment HorizontalAlignment
		{
			get
			{
				if ( UpdateModelColumn() )
				{
					LoadStyleInfo();
				}
				return this._tempStyle.HorizontalAlignment;
			}
			set
			{
				if ( UpdateModelColumn() )
				{
					LoadStyleInfo();
					this._tempStyle.HorizontalAlignment = value;
					StoreStyleInfo();
				}
			}
		}

		private bool ShouldSerializeHorizontalAlignment()
		{
			if ( this.StyleName != string.Empty )
				return false;
			this.LoadStyleInfo();
			return this._tempStyle.IsPropertySet( SheetStyleProperty.HorizontalAlignment );
		}

		/// <summary>
		/// Indicates the indent space between the contents and the borders of the cell.
		/// </summary>
		[FpDescription("FilterBarCell.TextIndent"),  
		DefaultValue( 0 )    
		]
		public virtual int TextIndent
		{
			get
			{
				if ( UpdateModelColumn() )
				{
					LoadStyleInfo();
				}
				return this._tempStyle.TextIndent;
			}
			set
			{
				if ( UpdateModelColumn() )
				{
					LoadStyleInfo();
					this._tempStyle.TextIndent = value;
					StoreStyleInfo();
				}
			}
		}

		private bool ShouldSerializeTextIndent()
		{
			if ( this.StyleName != string.Empty )
				return false;
			this.LoadStyleInfo();
			return this._tempStyle.IsPropertySet( SheetStyleProperty.TextIndent );
		}

		/// <summary>
		/// Gets or sets the cell type of the cell. 
		/// </summary>
		[
		FpDescription("FilterBarCell.CellType")
		]
		public FarPoint.Win.Spread.CellType.ICellType CellType
		{
			get
			{
				if ( UpdateModelColumn() )
				{
					LoadStyleInfo();
				}
				return this._tempStyle.CellType;
			}
			set
			{
				if ( UpdateModelColumn() )
				{
					LoadStyleInfo();
					this._tempStyle.CellType = value;
					StoreStyleInfo();
				}
			}
		}

		/// <summary>
		/// Indicates the background color of the FilterBarCell control, specified as an integer.
		/// </summary>
		[FpDescription("FilterBarCell.BackColor"),    
		]
		public System.Drawing.Color BackColor
		{
			get
			{
				if ( UpdateModelColumn() )
				{
					LoadStyleInfo();
				}
				return this._tempStyle.BackColor;
			}
			set
			{
				if ( UpdateModelColumn() )
				{
					LoadStyleInfo();
					this._tempStyle.BackColor = value;
					StoreStyleInfo();
				}
			}
		}

		/// <summary>
		/// Indicates the color used to draw the text in the FilterBarCell control, specified as an integer.
		/// </summary>
		[FpDescription("FilterBarCell.ForeColor"),    
		]
		public System.Drawing.Color ForeColor
		{
			get
			{
				if ( UpdateModelColumn() )
				{
					LoadStyleInfo();
				}
				return this._tempStyle.ForeColor;
			}
			set
			{
				if ( UpdateModelColumn() )
				{
					LoadStyleInfo();
					this._tempStyle.ForeColor = value;
					StoreStyleInfo();
				}
			}
		}

		/// <summary>
		/// Gets or sets InputScopeNameValue of RichTextEdit
		/// </summary>
		[
		FpDescription("FilterBarCell.InputScope"),
		RefreshProperties( System.ComponentModel.RefreshProperties.All),
		NotifyParentProperty( true )
		]
		public InputScopeNameValue InputScope
		{
			get
			{
				if ( UpdateModelColumn() )
				{
					this.LoadStyleInfo();
				}
				return this._tempStyle.InputScope;
			}
			set
			{
				if ( UpdateModelColumn() )
				{
					this.LoadStyleInfo();
					this._tempStyle.InputScope = value;
					this.StoreStyleInfo();
				}
			}
		}

		/// <summary>
		/// Gets or sets keyboard input language behavior when the focus shifts to the cell.
		/// </summary>
		[
		FpDescription("FilterBarCell.ImeSentenceMode"),
		RefreshProperties( System.ComponentModel.RefreshProperties.All),
		NotifyParentProperty( true )
		]
		public ImeSentenceMode ImeSentenceMode
		{
			get
			{
				if ( UpdateModelColumn() )
				{
					this.LoadStyleInfo();
				}
				return this._tempStyle.ImeSentenceMode;
			}
			set
			{
				if ( UpdateModelColumn() )
				{
					this.LoadStyleInfo();
					this._tempStyle.ImeSentenceMode = value;
					this.StoreStyleInfo();
				}
			}
		}

		/// <summary>
		/// Gets or sets keyboard input language behavior manually in the editing mode.
		/// </summary>
		[
		FpDescription("FilterBarCell.ImeMode"),
		RefreshProperties( System.ComponentModel.RefreshProperties.All),
		NotifyParentProperty( true )
		]
		public System.Windows.Forms.ImeMode ImeMode
		{
			get
			{
				if ( UpdateModelColumn() )
				{
					this.LoadStyleInfo();
				}
				return this._tempStyle.ImeMode;
			}
			set
			{
				if ( UpdateModelColumn() )
				{
					this.LoadStyleInfo();
					this._tempStyle.ImeMode = value;
					this.StoreStyleInfo();
				}
			}
		}
	}

	/// <summary>
	/// Represents a delegate for the StyleContainer.InsertItem, RemoveItem, MoveItem, ClearItem, InsertItemChanged, RemoveItemChanged and ClearItemChanged events.
	/// </summary>
	[System.ComponentModel.EditorBrowsable( System.ComponentModel.EditorBrowsableState.Never )]
	public class StyleContainerEventArgs : System.EventArgs
	{
		/// <summary>
		/// The index, item count and type are fixed in the constructor and exposed read-only.
		/// </summary>
		private int _index;
		private int _itemCount;
		private StyleContainerEventType _type;

		/// <summary>
		/// Initializes a new instance of the StyleContainerEventArgs class using the specified parameters. 
		/// </summary>
		/// <param name="index">The index of item.</param>
		/// <param name="itemCount">The number of the items that are inserted, removed or moved.</param>
		/// <param name="type">The type of the event.</param>
		public StyleContainerEventArgs(int index, int itemCount, StyleContainerEventType type)
		{
			this._index = index;
			this._itemCount = itemCount;
			this._type = type;
		}

		/// <summary>
		/// Gets the index of the first item that is inserted, removed or moved.
		/// </summary>
		public int Index
		{
			get{ return this._index; }
		}

		/// <summary>
		/// Gets the number of items that are inserted, removed or moved.
		/// </summary>
		public int ItemCount
		{
			get{ return this._itemCount; }
		}

		/// <summary>
		/// Gets the type of this event.
		/// </summary>
		public StyleContainerEventType Type
		{
			get { return this._type; }
		}
		
	}
}
