/*
 * Keeps an ordered list of chart Series. Before a series enters the list it is checked so that
 * series implementing IChartDataHost are never mixed with series of other types. While a series is
 * a member, the collection listens to its ErrorBarsChanged and Changed events, and every path that
 * takes a series out detaches both handlers. Changes are reported two ways: ListChanged carries
 * positions in the list, and the internal SeriesEvent hands over the affected series before it is
 * added, inserted or assigned through IList, and whenever its error bars change. ReadXml builds
 * series from element names and adds them through Add, so the same checks and events apply as for
 * callers; the copy constructors and Clone copy each member through ICloneable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;


namespace FarPoint.Win.Chart
{
	/// <summary>
	/// A collection of <b>Series</b> objects.
	/// </summary>
	[
		Serializable,
		Editor("FarPoint.Win.Chart.Design.SeriesEditor, FarPoint.Win.Chart.Design, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")
	]
	public class SeriesCollection : ICollection, IEnumerable, ICollection<Series>, IEnumerable<Series>, IList, IList<Series>, IXmlSerializable
	{
        /// <summary>
        /// Backing list. Every series in it has OnSeriesChanged and OnSeriesPropertyChanged
        /// attached, and Clear, Remove, RemoveAt and the indexer setter detach them again.
        /// </summary>
        private List<Series> _data;

        /// <summary>
        /// Raised with a SeriesEventArgs before Add, Insert, AddRange, InsertRange or the IList
        /// indexer changes the list, and when a member raises ErrorBarsChanged. NonSerialized keeps
        /// subscribers out of the serialized graph.
        /// </summary>
        [field: NonSerialized]
        internal event StateChangedHandler SeriesEvent;

        /// <summary>
        /// Delegate behind the custom ListChanged accessors; OnListChanged invokes it.
        /// </summary>
        [field: NonSerialized]
        private ListChangedEventHandler _listChanged;

        #region Constructor

        /// <summary>
        /// Starts empty; the first series added is accepted without a type comparison because
        /// CheckSeriesType has no first element to compare with.
        /// </summary>
        internal SeriesCollection()
		{
			_data = new List<Series>();
		}


		/// <summary>
		/// Copies through ICloneable, so every source series must implement it or the cast throws
		/// InvalidCastException. Each clone is type-checked against the clones already added and
		/// wired to this collection's handlers. No SeriesEvent or ListChanged is raised, since
		/// nothing can be subscribed yet.
		/// </summary>
		internal SeriesCollection(SeriesCollection collection)
		{
			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}

			_data = new List<Series>();

			for (int i = 0; i < collection._data.Count; i++)
			{
                Series series = (Series)((ICloneable)collection._data[i]).Clone();
				CheckSeriesType(series);
				_data.Add(series);
                series.ErrorBarsChanged += OnSeriesChanged;
                series.Changed += OnSeriesPropertyChanged;
			}
		}


		/// <summary>
		/// Same copy as the collection overload, taking the series from an array; the array itself
		/// is not kept.
		/// </summary>
		internal SeriesCollection(Series[] collection)
		{
			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}
			_data = new List<Series>();

			for (int i = 0; i < collection.Length; i++)
			{
				Series series = (Series)((ICloneable)collection[i]).Clone();
				CheckSeriesType(series);
				_data.Add(series);
                series.ErrorBarsChanged += OnSeriesChanged;
                series.Changed += OnSeriesPropertyChanged;
			}
		}

		#endregion

		//SeriesType checking
		private void CheckSeriesType(Series item)
		{
			// Compares only with the first element, so an empty list accepts anything. If either
			// the first series or the new one implements IChartDataHost, their exact runtime types
			// must match. For example, with a host type A first, another A passes and any other
			// type throws. When neither implements it, differing types pass.
			if (_data.Count > 0)
			{
				bool flagOld = _data[0] is IChartDataHost;
				bool flagNew = item is IChartDataHost;

				if ((flagOld || flagNew) && _data[0].GetType() != item.GetType())
				{					
					throw new NotSupportedException(DefaultResources.ResourceManager.GetString("CanNotSupportOldNewSeriesTypeInSeriessCollection"));
				}
			}
		}

		#region Properties

		/// <summary>
		/// Gets the number of elements contained in the <b>SeriesCollection</b> instance.
		/// </summary>
		public int Count
		{
			get
			{
				return _data.Count;
			}
		}


		bool IList.IsFixedSize
		{
			get
			{
				return false;
			}
		}


		bool ICollection<Series>.IsReadOnly
		{
			get
			{
				return false;
			}
		}


		bool IList.IsReadOnly
		{
			get
			{
				return false;
			}
		}


		bool ICollection.IsSynchronized
		{
			get
			{
                // Delegates to the inner List, whose ICollection implementation reports false here
                // and supplies its own SyncRoot object.
                return ((ICollection)_data).IsSynchronized;
            }
		}


		object ICollection.SyncRoot
		{
			get
			{
                return ((ICollection)_data).SyncRoot;
            }
		}


		/// <summary>
		/// Gets the specified <b>Series</b> in the collection.
		/// </summary>
		public Series this[int index]
		{
			get
			{
				return (_data[index]);
			}
			set
			{
                // Assigning the series already at the index does nothing and raises no event. An
                // index outside 0..Count-1 throws ArgumentOutOfRangeException from the list read
                // before any check runs. This typed setter raises no SeriesEvent; only the IList
                // indexer does.
                if (_data[index] != value)
                {
                    if (value == null)
                    {
                        throw new ArgumentNullException("value");
                    }

                    CheckSeriesType(value);

                    // The outgoing series is detached first, so later changes to it no longer
                    // produce ItemChanged or SeriesEvent here.
                    _data[index].ErrorBarsChanged -= OnSeriesChanged;
                    _data[index].Changed -= OnSeriesPropertyChanged;
                    _data[index] = value;
                    _data[index].ErrorBarsChanged += OnSeriesChanged;
                    _data[index].Changed += OnSeriesPropertyChanged;

                    // Reported as ItemChanged at the same index, not as a delete followed by an
                    // add.
                    ListChangedEventArgs e =
                        new ListChangedEventArgs(ListChangedType.ItemChanged, index);
                    OnListChanged(e);
                }
            }
        }


        /// <summary>
        /// Gets the specified <b>Series</b> in the collection.
        /// </summary>
        object IList.this[int index]
        {
            get
            {
                return (this[index]);
            }

            // A non-Series value fails the cast with InvalidCastException. SeriesEvent is raised
            // before the typed setter runs, even when the value equals the current series and the
            // setter then does nothing.
            set
            {
                CheckSeriesType((Series)value);

                RaiseSeriesEvent(new SeriesEventArgs((Series)value));

                this[index] = (Series)value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds an item to the collection.
        /// </summary>
        public void Add(Series item)
        {
            // Order matters: validate, raise SeriesEvent, then append. A SeriesEvent handler that
            // throws therefore stops the add before the list changes.
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            CheckSeriesType(item);

            RaiseSeriesEvent(new SeriesEventArgs(item));

            _data.Add(item);
            item.ErrorBarsChanged += OnSeriesChanged;
            item.Changed += OnSeriesPropertyChanged;

            // The new item's index is the old count. For example, adding to a list of 3 reports
            // ItemAdded at 3.
            ListChangedEventArgs e =
                new ListChangedEventArgs(ListChangedType.ItemAdded, _data.Count - 1);
            OnListChanged(e);
        }


        /// <summary>
        /// Returns the index of the appended series, which is always the last one.
        /// </summary>
        int IList.Add(object value)
		{
			Add((Series)value);
			return Count - 1;
		}


		/// <summary>
		/// Adds a range of items to the collection.
		/// </summary>
		public void AddRange(Series[] items)
		{
			// Works in two passes. The first checks every item and raises SeriesEvent for each;
			// the second appends them. A null or mismatched item anywhere throws before anything
			// is appended, though SeriesEvent may already have fired for earlier items.
			if (items == null)
			{
				throw new ArgumentNullException("items");
			}

			if (items.Length != 0)
			{
				int oldCount = Count;

				for (int i = 0; i < items.Length; i++)
				{
					if (items[i] == null)
					{
						throw new ArgumentNullException("items");
					}

					CheckSeriesType(items[i]);

                    RaiseSeriesEvent(new SeriesEventArgs(items[i]));
				}

				for (int i = 0; i < items.Length; i++)
				{
					_data.Add(items[i]);
                    items[i].ErrorBarsChanged += OnSeriesChanged;
                    items[i].Changed += OnSeriesPropertyChanged;
                }

                // One ItemAdded covers the whole batch, with newIndex set to the last index and
                // oldIndex to the previous last index. For example, adding 3 series to 2 gives
                // newIndex 4 and oldIndex 1.
                ListChangedEventArgs e = new ListChangedEventArgs
                    (ListChangedType.ItemAdded, _data.Count - 1, oldCount - 1);
                OnListChanged(e);
            }
		}


		/// <summary>
		/// Inserts an item to the collection at the specified index.
		/// </summary>
		public void Insert(int index, Series item)
		{
			// Same steps as Add at a chosen position. List.Insert accepts 0..Count and throws
			// ArgumentOutOfRangeException outside that range, after SeriesEvent has already been
			// raised.
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}
			CheckSeriesType(item);

			RaiseSeriesEvent(new SeriesEventArgs(item));

			_data.Insert(index, item);
            item.ErrorBarsChanged += OnSeriesChanged;
            item.Changed += OnSeriesPropertyChanged;

            ListChangedEventArgs e =
                new ListChangedEventArgs(ListChangedType.ItemAdded, index);
            OnListChanged(e);
        }


        void IList.Insert(int index, object item)
		{
			Insert(index, (Series)item);
		}


		/// <summary>
		/// Inserts a range of items to the collection at the specified index.
		/// </summary>
		public void InsertRange(int index, Series[] items)
		{
			// Uses the same two-pass validation as AddRange, so either all items are inserted or,
			// on a null or mismatched item, none are.
			if (items == null)
			{
				throw new ArgumentNullException("items");
			}

			if (items.Length != 0)
			{
				int oldCount = Count;

				for (int i = 0; i < items.Length; i++)
				{
					if (items[i] == null)
					{
						throw new ArgumentNullException("items");
					}

					CheckSeriesType(items[i]);

                    RaiseSeriesEvent(new SeriesEventArgs(items[i]));
				}
				for (int i = 0; i < items.Length; i++)
				{
					// Placing item i at index + i keeps the array order. For example, inserting
					// [a, b] at 1 into [x, y] gives [x, a, b, y].
					_data.Insert(index + i, items[i]);
                    items[i].ErrorBarsChanged += OnSeriesChanged;
                    items[i].Changed += OnSeriesPropertyChanged;
				}

                // Reports the same indices AddRange would, computed from the counts. In the [x, a,
                // b, y] example that is newIndex 3 and oldIndex 1.
                ListChangedEventArgs e = new ListChangedEventArgs
                    (ListChangedType.ItemAdded, _data.Count - 1, oldCount - 1);
                OnListChanged(e);
            }
		}


		/// <summary>
		/// Removes all elements from the <b>SeriesCollection</b>.
		/// </summary>
		public void Clear()
        {
            // Handlers are detached from every member before the list is emptied, so cleared
            // series stop reporting here.
            for (int i = 0; i < _data.Count; i++)
            {
                _data[i].ErrorBarsChanged -= OnSeriesChanged;
                _data[i].Changed -= OnSeriesPropertyChanged;
            }

            _data.Clear();

            // A single Reset with index -1 replaces per-item deletions, even when the list was
            // already empty.
            ListChangedEventArgs e = new ListChangedEventArgs(ListChangedType.Reset, -1);
            OnListChanged(e);
        }


		/// <summary>
		/// Removes an item from the collection.
		/// </summary>
		public bool Remove(Series item)
        {
            // Handlers are detached before membership is known; removing a handler that is not
            // attached has no effect. A null item throws NullReferenceException here.
            item.ErrorBarsChanged -= OnSeriesChanged;
            item.Changed -= OnSeriesPropertyChanged;

            // The index is captured before removal so ItemDeleted reports where the series was.
            // List.Remove takes only the first occurrence, and no event is raised when the item is
            // absent.
            int oldIndex = _data.IndexOf(item);

            bool result = _data.Remove(item);
            if (result)
            {
                ListChangedEventArgs e = new ListChangedEventArgs
                    (ListChangedType.ItemDeleted, oldIndex);
                OnListChanged(e);
            }

            return result;
        }


        void IList.Remove(object item)
		{
			Remove((Series)item);
		}

		
		/// <summary>
		/// Removes an item from the collection at the specified index.
		/// </summary>
		public void RemoveAt(int index)
        {
            // An invalid index throws here, before the list or any handler has changed.
            _data[index].ErrorBarsChanged -= OnSeriesChanged;
            _data[index].Changed -= OnSeriesPropertyChanged;

            _data.RemoveAt(index);

            ListChangedEventArgs e = new ListChangedEventArgs
                (ListChangedType.ItemDeleted, index);
            OnListChanged(e);
        }


		/// <summary>
		/// Gets an enumerator that iterates through the <b>SeriesCollection</b> instance.
		/// </summary>
		/// <returns>An <b>SeriesCollection.Enumerator</b> for the entire <b>SeriesCollection</b> instance.
		/// </returns>
		public IEnumerator<Series> GetEnumerator()
		{
			// Returns the inner list's enumerator, so changing the collection during a foreach
			// throws InvalidOperationException on the next step.
			return _data.GetEnumerator();
		}


		IEnumerator IEnumerable.GetEnumerator()
		{
			return _data.GetEnumerator();
		}


		/// <summary>
		/// Searches for the specified <b>Series</b> instance and returns true if it is found.
		/// </summary>
		public bool Contains(Series item)
		{
			return _data.Contains(item);
		}


		bool IList.Contains(object item)
		{
			// The non-generic List lookup returns false for an object that is not a Series instead
			// of throwing; IndexOf below returns -1 in the same case.
			return ((IList)_data).Contains(item);
		}


		/// <summary>
		/// Returns the zero-based index of the specified <b>Series</b> instance.
		/// </summary>
		public int IndexOf(Series item)
		{
			return _data.IndexOf(item);
		}


		int IList.IndexOf(object item)
		{
			return ((IList)_data).IndexOf(item);
		}


		/// <summary>
		/// Copies the entire <b>SeriesCollection</b> to a compatible one-dimensional <b>Series</b> array, starting at the specified index of the target array.
		/// </summary>
		public void CopyTo(Series[] array, int arrayIndex)
		{
			// Follows List.CopyTo: the target must have room from arrayIndex for Count items.
			_data.CopyTo(array, arrayIndex);
		}


		void ICollection.CopyTo(Array array, int arrayIndex)
		{
            ((ICollection)_data).CopyTo(array, arrayIndex);
		}


		#endregion

		#region CollectionChanged Event

		/// <summary>
        /// Raised after a property on the seriescollection has been modified.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler Changed;


        /// <summary>
        /// Does nothing when no handler is attached. Add, Insert, both range methods, the IList
        /// indexer setter and OnSeriesChanged all route through it.
        /// </summary>
        internal virtual void RaiseSeriesEvent(SeriesEventArgs e)
        {
            if (SeriesEvent != null)
            {
                SeriesEvent(this, e);
            }
        }


        /// <summary>
        /// Called when the <b>Changed</b> event is signaled.
        /// </summary>
		protected virtual void OnChanged(EventArgs e)
		{
            // Does nothing when no handler is attached; Changed is separate from ListChanged and
            // SeriesEvent.
            if (Changed != null)
            {
                Changed(this, e);
            }
        }


        private void OnSeriesPropertyChanged(object sender, EventArgs e)
        {
            // Turns a member's Changed event into ItemChanged at its current position. IndexOf
            // finds the first occurrence, so a series held twice reports the lower index.
            int itemIndex = _data.IndexOf((Series)sender);
            ListChangedEventArgs args = new ListChangedEventArgs
                (ListChangedType.ItemChanged, itemIndex);

            OnListChanged(args);
        }


        /// <summary>
        /// Error-bar changes produce a SeriesEvent carrying the series, not a ListChanged
        /// notification.
        /// </summary>
        private void OnSeriesChanged(object sender, EventArgs e)
        {
            SeriesEventArgs args =
                    new SeriesEventArgs((Series)sender);

            RaiseSeriesEvent(args);
        }


        #endregion

        #region ListChanged Event

        /// <summary>
        /// Gets or sets the event that is raised when the list changed.
        /// </summary>
        public event ListChangedEventHandler ListChanged
        {
            // Lock-free subscribe: combine with the current delegate and store it only if the
            // field still holds that delegate. If another thread changed it in between, retry with
            // the new value.
            add
            {
                ListChangedEventHandler prev, target = _listChanged;
                do
                {
                    prev = target;
                    ListChangedEventHandler newEvent = (ListChangedEventHandler)Delegate.Combine(prev, value);
                    target = System.Threading.Interlocked.CompareExchange(ref _listChanged, newEvent, prev);
                } while (target != (object)prev);
            }

            remove
            {
                // Same compare-and-swap loop as add, using Delegate.Remove.
                ListChangedEventHandler prev, target = _listChanged;
                do
                {
                    prev = target;
                    ListChangedEventHandler newEvent = (ListChangedEventHandler)Delegate.Remove(prev, value);
                    target = System.Threading.Interlocked.CompareExchange(ref _listChanged, newEvent, prev);
                } while (target != (object)prev);
            }
        }

        /// <summary>
        /// Raises the ListChanged event.
        /// </summary>
        /// <param name="e">A ListChangedEventArgs that contains the event data.</param>
        protected virtual void OnListChanged(ListChangedEventArgs e)
        {
            // Every ListChanged notification in the collection, including those caused by member
            // property changes, goes through this virtual.
            if (this._listChanged != null)
            {
                this._listChanged(this, e);
            }
        }

        #endregion

        #region XmlSerializable members

        /// <summary>
        /// Returns an XmlSchema that describes the XML representation of the
        /// class as produced by the WriteXml method and consumed by the ReadXml method.
        /// </summary>
        /// <returns>An XmlSchema that describes the XML representation of the class.</returns>
        public XmlSchema GetSchema()
        {
            // Returns null, as IXmlSerializable allows, so no schema is supplied.
            return (null);
        }

        /// <summary>
        /// Generates a definition of an object from its XML representation.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            // An empty element, which WriteXml produces for an empty collection, contributes
            // nothing. Reading appends to the existing contents and does not clear them first.
            if (reader.IsEmptyElement)
            {
                return;
            }

            // Each node whose name matches a known series element creates that type, lets it read
            // its own content, then goes through Add, so type checking, SeriesEvent and
            // ListChanged apply per series. Names that match nothing are skipped.
            while (reader.Read())
            {
                if (reader.Name == "HistogramSeries")
                {
                    HistogramSeries series = new HistogramSeries();
                    series.ReadXml(reader);
                    this.Add(series);
                }
                else if (reader.Name == "ParetoSeries")
                {
                    ParetoSeries series = new ParetoSeries();
                    series.ReadXml(reader);
                    this.Add(series);
                }
				else if (reader.Name == "HistogramBar")
				{
					HistogramBar series = new HistogramBar();
					series.ReadXml(reader);
					this.Add(series);
				}
				else if (reader.Name == "HistogramLine")
				{
					HistogramLine series = new HistogramLine();
					series.ReadXml(reader);
					this.Add(series);
				}
				else if (reader.Name == "WaterfallSeries")
				{
					WaterfallSeries series = new WaterfallSeries();
					series.ReadXml(reader);
					this.Add(series);
				}
				else if (reader.Name == "BoxWhiskerSeries")
				{
					BoxWhiskerSeries series = new BoxWhiskerSeries();
					series.ReadXml(reader);
					this.Add(series);
				}
				else if (reader.Name == "ClusteredBoxWhiskerSeries")
				{
					ClusteredBoxWhiskerSeries series = new ClusteredBoxWhiskerSeries();
					series.ReadXml(reader);
					this.Add(series);
				}
				else if (reader.Name == "FunnelSeries")
				{
					FunnelSeries series = new FunnelSeries();
					series.ReadXml(reader);
					this.Add(series);
				}
				else if (reader.Name == "BarSeries")
				{
					BarSeries series = new BarSeries();
					series.ReadXml(reader);
					this.Add(series);
				}
				else if (reader.Name == "CandlestickSeries")
				{
					CandlestickSeries series = new CandlestickSeries();
					series.ReadXml(reader);
					this.Add(series);
				}
				else if (reader.Name == "AreaSeries")
				{
					AreaSeries series = new AreaSeries();
					series.ReadXml(reader);
					this.Add(series);
				}
				else if (reader.Name == "ClusteredBarSeries")
				{
					ClusteredBarSeries series = new ClusteredBarSeries();
					series.ReadXml(reader);
					this.Add(series);
				}
				else if (reader.Name == "HighLowAreaSeries")
				{
					HighLowAreaSeries series = new HighLowAreaSeries();
					series.ReadXml(reader);
					this.Add(series);
				}
				else if (reader.Name == "HighLowBarSeries")
				{
					HighLowBarSeries series = new HighLowBarSeries();
					series.ReadXml(reader);
					this.Add(series);
				}
				else if (reader.Name == "HighLowCloseSeries")
				{
					HighLowCloseSeries series = new HighLowCloseSeries();
					series.ReadXml(reader);
					this.Add(series);
				}
				else if (reader.Name == "LineSeries")
				{
					LineSeries series = new LineSeries();
					series.ReadXml(reader);
					this.Add(series);
				}
				else if (reader.Name == "OpenHighLowCloseSeries")
				{
					OpenHighLowCloseSeries series = new OpenHighLowCloseSeries();
					series.ReadXml(reader);
					this.Add(series);
				}
				else if (reader.Name == "PieSeries")
				{
					PieSeries series = new PieSeries();
					series.ReadXml(reader);
					this.Add(series);
				}
				else if (reader.Name == "SunburstSeries")
				{
					SunburstSeries series = new SunburstSeries();
					series.ReadXml(reader);
					this.Add(series);
				}
				else if (reader.Name == "TreemapSeries")
				{
					TreemapSeries series = new TreemapSeries();
					series.ReadXml(reader);
					this.Add(series);
				}
				else if (reader.Name == "PointSeries")
				{
					PointSeries series = new PointSeries();
					series.ReadXml(reader);
					this.Add(series);
				}
				else if (reader.Name == "PolarAreaSeries")
				{
					PolarAreaSeries series = new PolarAreaSeries();
					series.ReadXml(reader);
					this.Add(series);
				}
				else if (reader.Name == "PolarLineSeries")
				{
					PolarLineSeries series = new PolarLineSeries();
					series.ReadXml(reader);
					this.Add(series);
				}
				else if (reader.Name == "PolarPointSeries")
				{
					PolarPointSeries series = new PolarPointSeries();
					series.ReadXml(reader);
					this.Add(series);
				}
				else if (reader.Name == "RadarAreaSeries")
				{
					RadarAreaSeries series = new RadarAreaSeries();
					series.ReadXml(reader);
					this.Add(series);
				}
				else if (reader.Name == "RadarLineSeries")
				{
					RadarLineSeries series = new RadarLineSeries();
					series.ReadXml(reader);
					this.Add(series);
				}
				else if (reader.Name == "RadarPointSeries")
				{
					RadarPointSeries series = new RadarPointSeries();
					series.ReadXml(reader);
					this.Add(series);
				}
				else if (reader.Name == "StackedAreaSeries")
				{
					StackedAreaSeries series = new StackedAreaSeries();
					series.ReadXml(reader);
					this.Add(series);
				}
				else if (reader.Name == "StackedBarSeries")
				{
					StackedBarSeries series = new StackedBarSeries();
					series.ReadXml(reader);
					this.Add(series);
				}
				else if (reader.Name == "StackedPointSeries")
				{
					StackedPointSeries series = new StackedPointSeries();
					series.ReadXml(reader);
					this.Add(series);
				}
				else if (reader.Name == "XYBubbleSeries")
				{
					XYBubbleSeries series = new XYBubbleSeries();
					series.ReadXml(reader);
					this.Add(series);
				}
				else if (reader.Name == "XYLineSeries")
				{
					XYLineSeries series = new XYLineSeries();
					series.ReadXml(reader);
					this.Add(series);
				}
				else if (reader.Name == "XYPointSeries")
				{
					XYPointSeries series = new XYPointSeries();
					series.ReadXml(reader);
					this.Add(series);
				}
				else if (reader.Name == "XYZLineSeries")
				{
					XYZLineSeries series = new XYZLineSeries();
					series.ReadXml(reader);
					this.Add(series);
				}
				else if (reader.Name == "XYZPointSeries")
				{
					XYZPointSeries series = new XYZPointSeries();
					series.ReadXml(reader);
					this.Add(series);
				}
				else if (reader.Name == "XYZSurfaceSeries")
				{
					XYZSurfaceSeries series = new XYZSurfaceSeries();
					series.ReadXml(reader);
					this.Add(series);
				}
				else if (reader.Name == "StackedLineSeries")
				{
					StackedLineSeries series = new StackedLineSeries();
					series.ReadXml(reader);
					this.Add(series);
				}
				else if (reader.Name == "Series" && reader.NodeType == XmlNodeType.EndElement)
				{
					// The closing Series element that WriteXml writes ends the read.
					break;
				}
			}
		}


        /// <summary>
        /// Converts an object into its XML representation.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            // The Series wrapper pairs with ReadXml's stop condition. Each member writes its own
            // element, whose name ReadXml maps back to a type.
            writer.WriteStartElement("Series");

            for (int i = 0; i < _data.Count; i++)
            {
                Series series = this[i];
                series.WriteXml(writer);
			}

            writer.WriteEndElement();
        }

		#endregion

		#region ICloneable members

		/// <summary>
		/// Implements the ICloneable interface to return a copy of the SeriesCollection instance.
		/// </summary>
		/// <returns>The cloned object.</returns>
		public object Clone()
		{
			// Unlike the copy constructors, the clone is filled through Add, so every copy is
			// type-checked and wired. The new collection has no subscribers yet, so its events
			// reach no one.
			SeriesCollection collection = new SeriesCollection();

			for (int i = 0; i < _data.Count; i++)
			{
				Series series = (Series)((ICloneable)_data[i]).Clone();
				collection.Add(series);
            }
            return (collection);
		}

        #endregion
    }
}
