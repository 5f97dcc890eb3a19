/*
 * Holds group footers keyed by column index, all built over one sheet data model owned by
 * DefaultGroupFooterCollection. Each DefaultGroupFooter wraps its own AggregationDataModel over
 * that shared model, created on demand by the indexer or Add. Column changes go to the shared
 * model first and then to every footer's model, while row changes touch only the shared model.
 * Binary and XML serialization both save the shared model and the footer table separately.
 * GroupFooterTable.OnDeserialization then points each footer's aggregation model back at the
 * shared model, and after XML loading LoadFormulas reloads their formulas.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    [Serializable]
	public class DefaultGroupFooterCollection : ISerializable, ICanSerializeXml, ISerializeSupport
	{
        /// <summary>
        /// Maps a column index to its DefaultGroupFooter.
        /// </summary>
        private GroupFooterTable _table;
		/// <summary>
		/// Shared model that every footer's aggregation model is built over.
		/// </summary>
		private ISheetDataModel _model;

		public int Count
		{
			get { return _table.Count; }
		}

		public DefaultGroupFooter this[int columnIndex]
		{
			get
			{
				// Reading a missing index creates its footer, so a lookup also adds an entry and
				// raises Count.
				if (!_table.Contains(columnIndex))
					Add(columnIndex);

				return (DefaultGroupFooter) _table[columnIndex];
			}
		}

		public void Remove(int columnIndex)
		{
			if (_table.Contains(columnIndex))
			{
				_table.Remove(columnIndex);
			}
		}

		public bool Contains(int columnIndex)
		{
			return _table.Contains(columnIndex);
		}

		public void Clear()
		{
			_table.Clear();
		}

		internal void InsertColumns(int count)
		{
			if (count > 0)
			{
			    // New columns are appended at the end of the shared model, then each footer's
			    // model grows by the same count.
			    if (_model is IRangeSupport irs)
			        irs.AddColumns(_model.ColumnCount, count);

			    if (_table.Count > 0)
				{
					ICollection list = _table.Values;
					foreach (DefaultGroupFooter g in list)
					{
						g.InsertColumns(count);
					}
				}
			}
		}

		internal void DeleteColumns(int count)
		{
			if (count > 0)
			{
			    // Columns are removed from the end of the shared model: with 5 columns and count
			    // 2, columns 3 and 4 go.
			    if (_model is IRangeSupport irs)
			        irs.RemoveColumns(_model.ColumnCount - count, count);

			    if (_table.Count > 0)
				{
					// Keys are gathered first because a Hashtable cannot be changed while its keys
					// are enumerated; footers at indexes beyond the shared model's column count
					// are dropped.
					ArrayList removeList = new ArrayList();
					foreach (int index in _table.Keys)
					{
						if (index >= _model.ColumnCount)
							removeList.Add(index);
					}
					foreach (int key in removeList)
					{
						_table.Remove(key);
					}

					ICollection list = _table.Values;
					foreach (DefaultGroupFooter g in list)
					{
						// Throws when a remaining footer's model has fewer columns than are being
						// removed, after the shared model and the table have already been changed.
						if (g.DataModel.ColumnCount < count)
						{
							throw new Exception(SpreadResources.Strings.GetString("RalraNo.RemovedColumnCountTooLarge"));
						}
						g.DeleteColumns(count);
					}
				}
			}
		}

		internal void InsertRows(int row, int count)
		{
			if (count > 0)
			{
				// Rows are inserted or removed only in the shared model at the given position;
				// footer models are left as they are.
				IRangeSupport model = _model as IRangeSupport;
				if (model != null)
				{
					model.AddRows(row, count);
				}
			}
		}

		internal void DeleteRows(int row, int count)
		{
			if (count > 0)
			{
				IRangeSupport model = _model as IRangeSupport;
				if (model != null)
				{
					model.RemoveRows(row, count);
				}
			}
		}

		internal DefaultGroupFooterCollection()
			: this(0, 0)
		{
		}

		internal int RowCount
		{
			get
			{
				return _model.RowCount;
			}
			set
			{
				_model.RowCount = value;
			}
		}

		internal int ColumnCount
		{
			get
			{
				return _model.ColumnCount;
			}
			set
			{
				// Resizes by the difference, so 5 to 3 deletes 2 columns from the end, 3 to 5
				// appends 2, and an equal size does nothing.
				if (_model.ColumnCount > value)
					DeleteColumns(_model.ColumnCount - value);
				else if (_model.ColumnCount < value)
					InsertColumns(value - _model.ColumnCount);
			}
		}

		internal ISheetDataModel Model
		{
			get
			{
				return _model;
			}
		}

		public DefaultGroupFooterCollection(int rowCount, int columnCount)
		{
			// Negative sizes are clamped to 0.
			rowCount = (rowCount > 0) ? rowCount : 0;
			columnCount = (columnCount > 0) ? columnCount : 0;
			_model = new DefaultSheetDataModel(rowCount, columnCount);
			_table = new GroupFooterTable();
		}

		public void Add(int columnIndex)
		{
			if (!_table.Contains(columnIndex))
			{
				// Each footer gets its own AggregationDataModel over the shared model, whose
				// Holder points back at the footer; an index that already exists is left
				// unchanged.
				ISheetDataModel aggModel = new AggregationDataModel(_model);
				DefaultGroupFooter footer = new DefaultGroupFooter(aggModel);
				((AggregationDataModel) aggModel).Holder = footer;
				_table.Add(columnIndex, footer);
			}
		}

        internal void LoadFormulas()
        {
            if (_table.Count > 0)
            {
                foreach (DefaultGroupFooter footer in _table.Values)
                {
                    footer.LoadFormulas();
                }
            }
        }

		#region Serialization
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// These key strings must match the ones the protected constructor reads.
			info.AddValue("DefaultGroupFooterCollectionModel", _model);
			info.AddValue("Test", _table);
		}

		protected DefaultGroupFooterCollection(SerializationInfo info, StreamingContext context)
		{
			_model = (ISheetDataModel)info.GetValue("DefaultGroupFooterCollectionModel", typeof(ISheetDataModel));
			_table = (GroupFooterTable)info.GetValue("Test", typeof(GroupFooterTable));
			// The table's data model is not serialized, so it is set here for the table's
			// deserialization callback, which runs once the object graph is rebuilt and attaches
			// each footer to it.
			_table.DataModel = _model;
		}

		#region ICanSerializeXml Members

		public bool CanSerializeXml
		{
			get
			{
				object o;
				o = _model;
				// Returns false as soon as the shared model or any footer declines XML
				// serialization or Serializer cannot handle it.
				if (o is ICanSerializeXml && !((ICanSerializeXml) o).CanSerializeXml)
				{
					return false;
				}
				if (!Serializer.CanSerializeObject(o))
				{
					return false;
				}
				foreach (int index in _table.Keys)
				{
					o = (DefaultGroupFooter) _table[index];
					if (o is ICanSerializeXml && !((ICanSerializeXml) o).CanSerializeXml)
					{
						return false;
					}
					if (!Serializer.CanSerializeObject(o))
					{
						return false;
					}
				}
				return true;
			}
		}

		public bool Serialize(XmlTextWriter w)
		{
			// Writes TargetModel, then a DefaultGroupFooters element holding one GroupFooter per
			// key with an Index attribute and a Content element; the first failure returns false.
			if (!Serializer.SerializeObject(this.Model, "TargetModel", w, System.Reflection.Assembly.GetExecutingAssembly()))
			{
				return false;
			}
			w.WriteStartElement("DefaultGroupFooters");
			foreach (int index in _table.Keys)
			{
				DefaultGroupFooter page = (DefaultGroupFooter) _table[index];
				w.WriteStartElement("GroupFooter");
				w.WriteAttributeString("Index", index.ToString(CultureInfo.InvariantCulture));
				if (!Serializer.SerializeObject(page, "Content", w, System.Reflection.Assembly.GetExecutingAssembly()))
				{
					return false;
				}
				w.WriteEndElement();
			}
			w.WriteEndElement();
			return true;
		}

		public bool Deserialize(XmlNodeReader r)
		{
			bool bRead = true;
			object o;
			int index = 0;
			// The table is replaced before reading, while _model is kept unless a TargetModel
			// element supplies a new one.
			_table = new GroupFooterTable();
			bool bDefaultGroupFooters = false;
			bool bGroupFooter = false;
			if (r.IsEmptyElement)
			{
				return true;
			}
			// When bRead is false, the nested deserializer has already moved the reader, so the
			// current node is examined without another Read.
			while (bRead ? r.Read() : true)
			{
				bRead = true;
				switch (r.NodeType)
				{
					case XmlNodeType.Element:
						if (r.Name.Equals("TargetModel"))
						{
							o = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetDataModel));
							if (o != null)
							{
								_model = (ISheetDataModel) o;
							}
							bRead = false;
							break;
						}
						if (r.Name.Equals("DefaultGroupFooters"))
						{
							bDefaultGroupFooters = true;
							break;
						}
						// A GroupFooter counts only inside DefaultGroupFooters and must carry
						// Index; without it, loading stops and returns false.
						if (bDefaultGroupFooters && r.Name.Equals("GroupFooter"))
						{
							bGroupFooter = true;
							if (r.MoveToAttribute("Index"))
							{
								index = XmlConvert.ToInt32(r.Value);
							}
							else
							{
								return false;
							}
							break;
						}
						// Content is read only between a GroupFooter start and its end, and is
						// stored under the last Index read, replacing any footer already there.
						if (bGroupFooter)
						{
                            if (r.Name.Equals("Content"))
						    {
						        o = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(DefaultGroupFooter));
						        if (o != null)
						        {
						            _table[index] = (DefaultGroupFooter)o;
						        }
						        bRead = false;
                            }
                            break;
						}
						break;
					case XmlNodeType.EndElement:
						if (bGroupFooter && r.Name.Equals("GroupFooter"))
						{
							bGroupFooter = false;
						}
						else if (bDefaultGroupFooters)
						{
							if (r.Name.Equals("DefaultGroupFooters"))
							{
								bDefaultGroupFooters = false;
							}
						}
						break;
				}
			}

			// XML loading does not trigger the binary deserialization callback, so the model is
			// assigned and the callback invoked here by hand; LoadFormulas then runs on the
			// reattached footers.
			_table.DataModel = _model;
			_table.OnDeserialization(this);

			LoadFormulas();

			return true;
		}

		#endregion


		#endregion

	}

    [Serializable]
	public class DefaultGroupFooter : ISerializable, ICanSerializeXml, ISerializeSupport
	{
		/// <summary>
		/// Normally an AggregationDataModel; null after the internal constructor until Deserialize
		/// fills it.
		/// </summary>
		private ISheetDataModel _model;

		internal void LoadFormulas()
		{
			// Footers whose model is not an AggregationDataModel have no formulas to load.
			AggregationDataModel model = _model as AggregationDataModel;
			if (model != null)
			{
				model.LoadFormulas();
			}
		}

        public ISheetDataModel DataModel
        {
            get { return _model; }
        }

		internal void InsertColumns(int count)
		{
			// Columns are appended to the end of the footer's model, and DeleteColumns removes
			// them from the end, matching the shared model.
			IRangeSupport range = _model as IRangeSupport;
			if (range != null)
			{
				range.AddColumns(_model.ColumnCount, count);
			}
		}

		internal void DeleteColumns(int count)
		{
			IRangeSupport range = _model as IRangeSupport;
			if (range != null)
			{
				range.RemoveColumns(_model.ColumnCount - count, count);
			}
		}

		internal DefaultGroupFooter()
		{
			_model = null;
		}

		public DefaultGroupFooter(ISheetDataModel model)
		{
			_model = model;
			// A null model is rejected, so footers built publicly always have a model.
			if (_model == null)
			{
				throw new Exception(SpreadResources.Strings.GetString("RalraNo.NullDefaultGroupFooterModel"));
			}
		}

		#region Serialization
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("DefaultGroupFooterModel", _model);
		}

		protected DefaultGroupFooter(SerializationInfo info, StreamingContext context)
		{
			// Reads the model stored under the key that GetObjectData writes.
			_model = (ISheetDataModel)info.GetValue("DefaultGroupFooterModel", typeof(AggregationDataModel));
		}

		#region ICanSerializeXml Members

		public bool CanSerializeXml
		{
			get
			{
				object o;
				o = _model;
				if (o is ICanSerializeXml && !((ICanSerializeXml) o).CanSerializeXml)
				{
					return false;
				}
				if (!Serializer.CanSerializeObject(o))
				{
					return false;
				}
				return true;
			}
		}

		public bool Serialize(XmlTextWriter w)
		{
			return (Serializer.SerializeObject(this.DataModel, "DataModel", w));
		}

		public bool Deserialize(XmlNodeReader r)
		{
			bool bRead = true;
			object o;
			if (r.IsEmptyElement)
			{
				return true;
			}
			// Only a DataModel element is read; other nodes are skipped until the reader is
			// exhausted.
			while (bRead ? r.Read() : true)
			{
				bRead = true;
				switch (r.NodeType)
				{
					case XmlNodeType.Element:
						if (r.Name.Equals("DataModel"))
						{
							o = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetDataModel));
							if (o != null)
							{
								_model = (ISheetDataModel) o;
							}
							bRead = false;
						}
						break;
				}
			}
			return true;
		}

		#endregion

		#endregion
	}
}

/// <summary>
/// Hashtable of group footers that, after deserialization, reconnects each footer's aggregation
/// model to the shared data model supplied through DataModel.
/// </summary>
[Serializable]
internal class GroupFooterTable : Hashtable
{
	/// <summary>
	/// Not serialized, so it stays null after loading until the owner assigns it.
	/// </summary>
	[NonSerialized]
	private ISheetDataModel _dataModel;

	public GroupFooterTable()
	{
	}

	protected GroupFooterTable(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}

	public ISheetDataModel DataModel
	{
		get { return _dataModel; }
		set { _dataModel = value; }
	}

	public override void OnDeserialization(object sender)
	{
		// The base call restores the hashtable entries first, so Values is populated before the
		// loop runs.
		base.OnDeserialization(sender);
		foreach (object value in Values)
		{
			DefaultGroupFooter footer = value as DefaultGroupFooter;
			if (footer != null)
			{
				AggregationDataModel model = footer.DataModel as AggregationDataModel;
				if (model != null)
				{
					// Each aggregation footer is pointed at the shared model; when that model is a
					// WorksheetDataModel, its worksheet also becomes the footer sheet in normal
					// display mode.
					model.AttachTargetModel(_dataModel);
					WorksheetDataModel worksheetModel = _dataModel as WorksheetDataModel;
					if (worksheetModel != null)
					{
						model.AttachFooterSheet(worksheetModel._worksheet, DisplayMode.Normal, true);
					}
				}
			}
		}
	}
}
