/*
 * Keeps one shared source data model sized by the constructor, plus a table that maps column
 * indexes to DefaultGroupFooter objects. Each footer created by Add wraps that source in an
 * AggregationDataModel. Column resizes go through ColumnCount, which changes the source model
 * first and then each footer's own model by the same count, always at the end. Row inserts and
 * deletes touch only the source model. The collection round-trips through binary serialization
 * (GetObjectData and the protected constructor) and through XML (Serialize and Deserialize). After
 * an XML read, the table is given the source model, relinks every footer to it, and then formulas
 * are reloaded.
 */
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    /// <summary>DefaultGroupFooterCollection provides data-binding support.</summary>
  [System.Serializable]
    public class DefaultGroupFooterCollection:System.Runtime.Serialization.ISerializable, ICanSerializeXml, FarPoint.Win.ISerializeSupport
    {

        /// <summary>
        /// Hashtable keyed by column index with DefaultGroupFooter values, so enumeration,
        /// including the order Serialize writes footers in, follows hash order rather than column
        /// order.
        /// </summary>
        private global::GroupFooterTable footertable;
        /// <summary>
        /// Shared source model: every AggregationDataModel built in Add wraps it, and its column
        /// count is the bound used to drop footers in DeleteColumns.
        /// </summary>
        private FarPoint.Win.Spread.Model.ISheetDataModel _swmodel;

        /// <summary>
        /// Gets the number of group footers in the DefaultGroupFooterCollection.
        /// </summary>
        public int Count
        {
            get
            {
                // Counts the columns that have a footer, not the columns of the source model.
                return footertable.Count;
            }
        }
        /// <summary>
        /// Gets or sets a DefaultGroupFooter in the DefaultGroupFooterCollection by the specified column.
        /// </summary>
        public DefaultGroupFooter this[int columnIndex]
        {
            get
            {
                // Reading an index with no footer creates one through Add, so use Contains to test
                // for a footer without that side effect; Add does not range-check the index, so
                // negative or out-of-range columns also get footers.
                if (!footertable.Contains(columnIndex))
                {
                    this.Add(columnIndex);
                }
                return (DefaultGroupFooter)footertable[columnIndex];
            }
        }
        /// <summary>
        /// Removes a DefaultGroupFooter from the DefaultGroupFooterCollection by the specified column.
        /// </summary>
        public void Remove(int columnIndex)
        {
            // Removing a column that has no footer does nothing.
            if (footertable.Contains(columnIndex))
            {
                footertable.Remove(columnIndex);
            }
        }
        /// <summary>
        /// Returns whether the DefaultGroupFooterCollection contains a group footer in the specified column.
        /// </summary>
        public bool Contains(int columnIndex)
        {
            return footertable.Contains(columnIndex);
        }
        /// <summary>
        /// Removes all group footers from the DefaultGroupFooterCollection.
        /// </summary>
        public void Clear()
        {
            // Drops every footer but leaves the source model's row and column counts as they were.
            footertable.Clear();
        }

        /// <summary>
        /// Appends columns at the end of the source model and of every footer model; zero or
        /// negative counts do nothing. Example: with 3 columns and count 2, columns 3 and 4 are
        /// added everywhere.
        /// </summary>
        internal  void InsertColumns(int count)
        {
            if (count > 0)
            {
                // A source model without IRangeSupport keeps its size, while the footers below
                // still grow.
                if (_swmodel is FarPoint.Win.Spread.Model.IRangeSupport)
                {
                    ((FarPoint.Win.Spread.Model.IRangeSupport)_swmodel).AddColumns(_swmodel.ColumnCount, count);
                }
                if (footertable.Count > 0)
                {
                    System.Collections.ICollection values = footertable.Values;
                    // Each footer also appends at the end of its own model, keeping footer widths
                    // in step with the source.
                    foreach (FarPoint.Win.Spread.DefaultGroupFooter item in values)
                    {
                        item.AddColumns(count);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the last count columns. Example: with 5 columns and count 2, RemoveColumns
        /// starts at 5 - 2 = 3, dropping columns 3 and 4.
        /// </summary>
        internal void DeleteColumns(int count)
        {
            if (count > 0)
            {
                if (_swmodel is FarPoint.Win.Spread.Model.IRangeSupport)
                {
                    ((FarPoint.Win.Spread.Model.IRangeSupport)_swmodel).RemoveColumns(_swmodel.ColumnCount - count, count);
                }
                if (footertable.Count > 0)
                {
                    System.Collections.ArrayList toberemoved = new System.Collections.ArrayList();

                    // Runs after the source model has shrunk, so any footer keyed at or beyond the
                    // new ColumnCount is dropped (new count 3 drops key 4, keeps key 2); keys are
                    // gathered first because removing entries while enumerating Keys makes the
                    // Hashtable enumerator throw.
                    foreach (int keyi in footertable.Keys)
                    {
                        if (keyi >= _swmodel.ColumnCount)
                            toberemoved.Add(keyi);
                    }

                    foreach (int k in toberemoved)
                    {
                        footertable.Remove(k);
                    }


                    System.Collections.ICollection values = footertable.Values;
                    foreach (FarPoint.Win.Spread.DefaultGroupFooter item in values)
                    {
                        // A footer whose model has fewer columns than count throws; footers
                        // visited earlier in this loop have already been trimmed by then.
                        if (item.DataModel.ColumnCount < count)
                            throw new System.Exception(global::SpreadResources.ResourceStrings2.GetString("RalraNo.RemovedColumnCountTooLarge"));
                        item.RemoveColumns(count);
                    }
                }
            }
        }

        /// <summary>
        /// Only the source model gets the new rows at position; footer models are not resized here.
        /// </summary>
        internal  void InsertRows(int position, int count)
        {
            if (count > 0)
            {
                if (_swmodel is FarPoint.Win.Spread.Model.IRangeSupport)
                {
                    ((FarPoint.Win.Spread.Model.IRangeSupport)_swmodel).AddRows(position, count);
                }
            }
        }

        /// <summary>
        /// Mirrors InsertRows: only the source model loses rows.
        /// </summary>
        internal void DeleteRows(int position, int count)
        {
            if (count > 0)
            {
                if (_swmodel is FarPoint.Win.Spread.Model.IRangeSupport)
                {
                    ((FarPoint.Win.Spread.Model.IRangeSupport)_swmodel).RemoveRows(position, count);
                }
            }
        }

        /// <summary>
        /// Starts with an empty 0 by 0 source model and no footers.
        /// </summary>
        internal DefaultGroupFooterCollection():this(0,0)
        {
        }

        internal int RowCount
        {
            set
            {
                // Writes straight to the source model without touching any footer.
                _swmodel.RowCount = value;
            }
            get
            {
                return _swmodel.RowCount;
            }
        }

        internal int ColumnCount
        {
            get
            {
                return _swmodel.ColumnCount;
            }
            set
            {
                // Turns the target count into a delta: with 5 columns, setting 3 calls
                // DeleteColumns(2), setting 7 calls InsertColumns(2), and setting 5 changes
                // nothing.
                if (_swmodel.ColumnCount > value)
                {
                    DeleteColumns(_swmodel.ColumnCount - value);
                }
                else if (_swmodel.ColumnCount < value)
                {
                    InsertColumns(value - _swmodel.ColumnCount);
                }
            }
        }

        /// <summary>
        /// Exposes the source model; Serialize writes it as TargetModel.
        /// </summary>
        internal FarPoint.Win.Spread.Model.ISheetDataModel Model
        {
            get
            {
                return _swmodel;
            }
        }

        /// <summary>
        /// Initializes a new instance of the DefaultGroupFooterCollection class with the specified number of rows and columns.
        /// </summary>
        public DefaultGroupFooterCollection(int rowCount, int columnCount)
        {
            // Negative sizes are clamped to zero before the model is built.
            rowCount = rowCount > 0 ? rowCount : 0;
            columnCount = columnCount > 0 ? columnCount : 0;
            _swmodel = new Model.DefaultSheetDataModel(rowCount, columnCount);
            // The table starts empty; footers appear only through Add, the indexer or
            // deserialization.
            footertable = new global::GroupFooterTable();
        }

        
        /// <summary>
        /// Adds a new DefaultGroupFooter to the DefaultGroupFooterCollection.
        /// </summary>
        public void Add(int columnIndex)
        {
            // An existing footer is kept, so its aggregation model and settings are not replaced.
            if (!footertable.Contains(columnIndex))
            {
                // The footer's model reads from the shared source model, and the Holder back-link
                // is set once the footer exists.
                FarPoint.Win.Spread.Model.ISheetDataModel dataModel = new FarPoint.Win.Spread.Model.AggregationDataModel(_swmodel);
                DefaultGroupFooter newfooter = new DefaultGroupFooter(dataModel);
                ((FarPoint.Win.Spread.Model.AggregationDataModel)dataModel).Holder = newfooter;
                footertable.Add(columnIndex, newfooter);
            }
        }

        /// <summary>
        /// Forwards to every footer; Deserialize calls it last, after the table has relinked the
        /// footer models.
        /// </summary>
        internal void LoadFormulas()
        {
            if (footertable.Count > 0)
            {
                System.Collections.ICollection values = footertable.Values;
                foreach (FarPoint.Win.Spread.DefaultGroupFooter item in values)
                {
                    item.LoadFormulas();
                }
            }
        }

        /// <summary>
        /// Populates a <see cref="System.Runtime.Serialization.SerializationInfo" /> with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo" />  to populate with data.</param>
        /// <param name="context">The destination <see cref="System.Runtime.Serialization.StreamingContext" />  for this serialization.</param>
        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(
            System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // The protected constructor reads back these exact keys, so renaming either one breaks
            // the binary round-trip.
            info.AddValue("DefaultGroupFooterCollectionModel", _swmodel);
            info.AddValue("Test", footertable);

        }

        /// <summary>
        /// Initializes a new instance of the DefaultGroupFooterCollection class.
        /// </summary>
        protected DefaultGroupFooterCollection(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            _swmodel = (FarPoint.Win.Spread.Model.ISheetDataModel)info.GetValue("DefaultGroupFooterCollectionModel", typeof(FarPoint.Win.Spread.Model.ISheetDataModel));
            footertable = (global::GroupFooterTable)info.GetValue("Test", typeof(global::GroupFooterTable));
            // The table needs the source model so that its OnDeserialization can point each
            // footer's aggregation model at it.
            footertable.DataModel = _swmodel;
        }

        #region Implement ICanSerializeXml
        /// <inheritdoc />
        public bool CanSerializeXml
        {
            get
            {
                // Returns false as soon as the source model or any footer fails either the
                // ICanSerializeXml check or the serializer check.
                object item;
                item = _swmodel;
                if (item is ICanSerializeXml)
                {
                    if (!((ICanSerializeXml)item).CanSerializeXml)
                        return false;
                }
                if (!Serializer.CanSerializeObject(item))
                    return false;

                foreach (int k in footertable.Keys)
                {
                    item = ((DefaultGroupFooter)footertable[k]);
                    if (item is ICanSerializeXml)
                    {
                        if (!((ICanSerializeXml)item).CanSerializeXml)
                            return false;
                    }
                    if (!Serializer.CanSerializeObject(item))
                        return false;
                }
                return true;
            }

        }

        /// <inheritdoc />
        public bool Serialize(System.Xml.XmlTextWriter w)
        {
            // Writes TargetModel first, then a DefaultGroupFooters element holding one GroupFooter
            // per entry, with an invariant-culture Index attribute and a Content child;
            // Deserialize matches these same names.
            if (!Serializer.SerializeObject(this.Model, "TargetModel", w, System.Reflection.Assembly.GetExecutingAssembly()))
                return false;

            //serialize each item
            w.WriteStartElement("DefaultGroupFooters");
            foreach (int k in footertable.Keys)
            {
                DefaultGroupFooter item = (DefaultGroupFooter)footertable[k];
                w.WriteStartElement("GroupFooter");
                w.WriteAttributeString("Index", k.ToString(System.Globalization.CultureInfo.InvariantCulture));
                if (!Serializer.SerializeObject(item, "Content", w, System.Reflection.Assembly.GetExecutingAssembly()))
                    return false;
                w.WriteEndElement();
            }
            w.WriteEndElement();

            return true;
        }

        /// <inheritdoc />
        public bool Deserialize(System.Xml.XmlNodeReader r)
        {
            // Cleared after a nested deserializer has consumed an element and left the reader on
            // the next node, so the following pass skips Read and does not skip that node.
            bool readstart = true;
            object thecontent;
            int index = 0;
            // Any previous footers are discarded; only footers found in the XML remain.
            footertable = new global::GroupFooterTable();
            bool readDefaultCellOption = false;
            bool readCellOption = false;

            // An empty element returns true with an empty table and the old source model, and
            // skips relinking and LoadFormulas.
            if (r.IsEmptyElement)
                return true;

            while (true)
            {
                if (readstart)
                {
                    if (!r.Read())
                        break;
                }
                else
                    readstart = true;
                switch (r.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        if (r.Name.Equals("TargetModel"))
                        {
                            // The source model is replaced only if deserialization yields an
                            // object.
                            thecontent = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(FarPoint.Win.Spread.Model.ISheetDataModel));
                            if (thecontent != null)
                                _swmodel = (FarPoint.Win.Spread.Model.ISheetDataModel)thecontent;
                            readstart = false;
                        }
                        else if (r.Name.Equals("DefaultGroupFooters"))
                        {
                            // readDefaultCellOption marks being inside DefaultGroupFooters, and
                            // readCellOption marks being inside a GroupFooter; Content is read
                            // only when both are set.
                            readDefaultCellOption = true;
                        }
                        else if (readDefaultCellOption && r.Name.Equals("GroupFooter"))
                        {
                            readCellOption = true;
                            // A GroupFooter without an Index attribute fails the whole read; the
                            // value is parsed with XmlConvert to match the invariant format
                            // Serialize writes.
                            if (r.MoveToAttribute("Index"))
                                index = System.Xml.XmlConvert.ToInt32(r.Value);
                            else
                                return false;
                        }
                        else if (readCellOption)
                        {
                            if (r.Name.Equals("Content"))
                            {
                                // The footer is stored under the last Index read; a repeated Index
                                // overwrites the earlier entry.
                                thecontent = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(DefaultGroupFooter));
                                if (thecontent != null)
                                    footertable[index] = (DefaultGroupFooter)thecontent;
                                readstart = false;
                            }
                        }
                        break;
                    case System.Xml.XmlNodeType.EndElement:
                        // Leaving a GroupFooter stops Content elements from being taken until the
                        // next GroupFooter.
                        if (readCellOption && r.Name.Equals("GroupFooter"))
                        {
                            //no content, just go on
                            readCellOption = false;
                        }
                        else if (readDefaultCellOption)
                        {
                            if (r.Name.Equals("DefaultGroupFooters"))
                            {
                                readDefaultCellOption = false;
                            }
                        }
                        break;
                }
            }
            // Relinking happens after the loop, so it works whether TargetModel comes before or
            // after the footers.
            footertable.DataModel = _swmodel;
            footertable.OnDeserialization(this);

            // Formulas load only after each aggregation model has been given its source.
            this.LoadFormulas();
            return true;
        }

        #endregion
    }

    /// <summary>
    /// DefaultGroupFooter is a default group footer for a DefaultGroupFooterCollection.
    /// </summary>
    [System.Serializable]
    public class DefaultGroupFooter : System.Runtime.Serialization.ISerializable, ICanSerializeXml, FarPoint.Win.ISerializeSupport
    {

        /// <summary>
        /// The footer's own model; when created by the collection's Add it is an
        /// AggregationDataModel over the shared source model.
        /// </summary>
        private FarPoint.Win.Spread.Model.ISheetDataModel _swmodel;

        /// <summary>
        /// Only aggregation models have formulas to load; any other model is ignored.
        /// </summary>
        internal void LoadFormulas()
        {
            FarPoint.Win.Spread.Model.AggregationDataModel amodel = _swmodel as FarPoint.Win.Spread.Model.AggregationDataModel;
            if (amodel != null)
            {
                amodel.LoadFormulas();
            }
        }
        /// <summary>
        /// Gets the data model underlying the DefaultGroupFooter object.
        /// </summary>

        public FarPoint.Win.Spread.Model.ISheetDataModel DataModel
        {
            get
            {
                return _swmodel;
            }
        }

        /// <summary>
        /// Appends at the end of this footer's model; without IRangeSupport nothing changes.
        /// </summary>
        internal void AddColumns(int count)
        {
            if (_swmodel is FarPoint.Win.Spread.Model.IRangeSupport)
            {
                ((FarPoint.Win.Spread.Model.IRangeSupport)_swmodel).AddColumns(_swmodel.ColumnCount, count);
            }
        }

        /// <summary>
        /// Drops the last count columns. Example: with 4 columns and count 1, column 3 is removed.
        /// </summary>
        internal void RemoveColumns(int count)
        {
            if (_swmodel is FarPoint.Win.Spread.Model.IRangeSupport)
            {
                ((FarPoint.Win.Spread.Model.IRangeSupport)_swmodel).RemoveColumns(_swmodel.ColumnCount - count, count);
            }
        }

        internal DefaultGroupFooter()
        {
            // The model stays null, and DataModel returns null, until Deserialize sets it.
            _swmodel = null;
        }


        /// <summary>
        /// Initializes a new instance of the DefaultGroupFooter class with the specified <see cref="FarPoint.Win.Spread.Model.ISheetDataModel"/>.
        /// </summary>
        public DefaultGroupFooter(FarPoint.Win.Spread.Model.ISheetDataModel model)
        {
            _swmodel = model;
            // Unlike the internal constructor, the public one rejects a null model.
            if (_swmodel == null)
                throw new System.Exception(global::SpreadResources.ResourceStrings2.GetString("RalraNo.NullDefaultGroupFooterModel"));
        }


        /// <summary>
        /// Populates a System.Runtime.Serialization.SerializationInfo with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo" />  to populate with data.</param>
        /// <param name="context">The destination <see cref="System.Runtime.Serialization.StreamingContext" />  for this serialization.</param>
        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
                public void GetObjectData(
            System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // The key must match the one read in the protected constructor.
            info.AddValue("DefaultGroupFooterModel", _swmodel);
        }

        /// <summary>
        /// Initializes a new instance of the DefaultGroupFooter class.
        /// </summary>
        protected DefaultGroupFooter(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // The stored value is read back as an AggregationDataModel.
            _swmodel = (FarPoint.Win.Spread.Model.ISheetDataModel)info.GetValue("DefaultGroupFooterModel", typeof(FarPoint.Win.Spread.Model.AggregationDataModel));
        }



        #region Implement ICanSerializeXml
        /// <inheritdoc />
        public bool CanSerializeXml
        {
            // Only the model is checked, because it is all that Serialize writes.
            get
            {
                object item;
                item = _swmodel;
                if (item is ICanSerializeXml)
                {
                    if (!((ICanSerializeXml)item).CanSerializeXml)
                        return false;
                }
                if (!Serializer.CanSerializeObject(item))
                    return false;

                return true;

            }

        }

        /// <inheritdoc />
        public bool Serialize(System.Xml.XmlTextWriter w)
        {
            // Written under the DataModel element name that Deserialize looks for.
            return Serializer.SerializeObject(DataModel, "DataModel", w);
        }

        /// <inheritdoc />
        public bool Deserialize(System.Xml.XmlNodeReader r)
        {
            object thecontent;
            bool readstart = true;

            // An empty element returns true and leaves the current model in place.
            if (r.IsEmptyElement)
                return true;

            while (true)
            {
                if (readstart)
                {
                    if (!r.Read())
                        break;
                }
                else
                    readstart = true;
                switch (r.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        // Only a DataModel element is read, and it replaces the model only when it
                        // yields an object; other elements are passed over.
                        if (r.Name.Equals("DataModel"))
                        {
                            thecontent = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(FarPoint.Win.Spread.Model.ISheetDataModel));
                            if (thecontent != null)
                                _swmodel = (FarPoint.Win.Spread.Model.ISheetDataModel)thecontent;
                            // The nested read has already advanced the reader, so the next Read is
                            // skipped.
                            readstart = false;
                        }

                        break;
                }
            }
            return true;
        }
        #endregion

    }
}
