/*
 * Groups the series-name, category and data SeriesDataField objects that feed a chart, and keeps
 * their shared state consistent. Whenever the fields or the setting are replaced, one
 * ChartDataSetting and one RalraNo reference are pushed onto every held field. Bulk operations
 * such as dirty marking, change notification, reference-error reset and orientation each walk the
 * series name, the category and each data field. The public constructors go through Init, which
 * requires at least one data field. The serialization constructor and ReadXml fill the fields
 * directly instead. DataFieldChangedEventArgs carries whether a field's whole formula changed, and
 * its shared Empty instance reports false.
 */
namespace FarPoint.Win.Spread.Chart
{
    #region Using

    using FarPoint.Win.Spread.Model;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Security.Permissions;

    #endregion

    /// <summary>Represents the arguments passed with the change event of DataField objects.</summary>
    public class DataFieldChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Set only through the constructor; the shared Empty instance holds false and is the
        /// argument FireDataChanged raises.
        /// </summary>
        private bool _formulaChanged;
        /// <summary>An empty instance of DataFieldChangedEventArgs.</summary>
        public static readonly DataFieldChangedEventArgs Empty = new DataFieldChangedEventArgs(false);
        /// <summary>Gets a value indicating whether the changes of the data field affects its formula as a whole.</summary>
        public bool FormulaChanged
        {
            get { return _formulaChanged; }
        }

        /// <summary>
        /// Creates an event argument with the specific formula changed state.
        /// </summary>
        /// <param name="formulaChanged">Whether the formula has changed as a whole.</param>
        public DataFieldChangedEventArgs(bool formulaChanged)
        {
            this._formulaChanged = formulaChanged;
        }
    }

    /// <summary>
    /// Represents the datasource containing data series to appear in the chart.
    /// </summary>
    [Serializable]
    [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
    public class SeriesDataSource : ISerializable, System.Xml.Serialization.IXmlSerializable
    {
        /// <summary>
        /// Optional series-name field; null is allowed and the walks over the fields skip it.
        /// </summary>
        private SeriesDataField seriesName;
        private SeriesDataField category;
        /// <summary>
        /// Stays null after the parameterless constructor until Init, deserialization or ReadXml
        /// fills it; the dirty, spread, reference-error and notification walks check it for null
        /// first.
        /// </summary>
        private SeriesDataFieldCollection data;
        /// <summary>
        /// Starts as a default setting so DataSetting is non-null on a fresh instance; Init
        /// replaces it with a new ChartDataSetting built from the caller's setting.
        /// </summary>
        private ChartDataSetting dataSetting = new ChartDataSetting();

		/// <summary>
		/// Create a new instance of the data source.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public SeriesDataSource()
		{
		}

        /// <summary>
        /// Creates a new instance of the data source with the given setting, series names, category and data fields.
        /// </summary>
        /// <param name="setting">Optional. The chart data setting.</param>
        /// <param name="seriesName">The series names data.</param>
        /// <param name="category">The category data.</param>
        /// <param name="data">The data fields.</param>
		public SeriesDataSource(ChartDataSetting setting, SeriesDataField seriesName, SeriesDataField category, IEnumerable<SeriesDataField> data) : this()
		{
			this.Init(setting, seriesName, category, data);
		}

		/// <summary>
		/// A null or empty data sequence is rejected before anything is stored, so a freshly
		/// constructed instance has at least one data entry, though entries may be null. The
		/// setting is rebuilt from its three flags into a new ChartDataSetting, and a null setting
		/// keeps the default. Example: two fields plus setting S give Data.Count 2, and the series
		/// name, category and both fields all get the rebuilt setting and are marked dirty.
		/// </summary>
		private void Init(ChartDataSetting setting, SeriesDataField seriesName, SeriesDataField category, IEnumerable<SeriesDataField> data)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			this.data = new SeriesDataFieldCollection();
			if (data != null)
			{
				this.data.AddAll(data);
			}
			if (this.data.Count == 0)
			{
				throw new ArgumentException(global::SpreadResources.Strings.GetString("RalraNo.SeriesDataFieldExpected"), "data");
			}
			this.seriesName = seriesName;
			if (setting != null)
			{
				this.dataSetting = new ChartDataSetting(setting.EmptyValueStyle, setting.ShowHiddenData, setting.NotANumberAsZero);
			}
			this.category = category;
			// This pushes the kept setting onto each field.
			this.SetDataSettingInternal(this.dataSetting, true);
		}

		/// <summary>
		/// Marks the category, series name and every non-null data field dirty; unlike
		/// FireDataChanged it raises no change event.
		/// </summary>
		internal void SetDirty()
		{
			if (category != null)
			{
				category.SetDirty();
			}
			if (seriesName != null)
			{
				seriesName.SetDirty();
			}
			if (data != null)
			{
				foreach (SeriesDataField dataField in data)
				{
					if (dataField != null)
					{
						dataField.SetDirty();
					}
				}
			}
		}

		private void ValidateFields()
		{
			CheckValidSeriesDataField(seriesName);
			for (int i = 1; i < data.Count; i++)
			{
				CheckValidSeriesDataField(data[i]);
			}
		}

		private void CheckValidSeriesDataField(SeriesDataField dataField)
		{
			if (dataField != null && dataField.RowCount > 1)
			{
				throw new ArgumentException(string.Format("The references in {0} instance is not valid. References must be a sing cell, row or column.", dataField.GetType().Name));
			}
		}

		/// <summary>
		/// Hands the same RalraNo instance to every held field; a null argument leaves all fields
		/// as they are rather than clearing them.
		/// </summary>
		internal void AttachSpread(RalraNo spread)
		{
			if (spread != null)
			{
				if (seriesName != null)
				{
					seriesName.Spread = spread;
				}
				if (category != null)
				{
					category.Spread = spread;
				}
				if (data != null)
				{
					foreach (SeriesDataField dataField in data)
					{
						if (dataField != null)
						{
							dataField.Spread = spread;
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns true as soon as any held field reports ReferenceError, checking the series name,
		/// the category, then the data fields in order; InitDataSource clears those same flags.
		/// </summary>
		internal bool ShouldInitDataSource()
		{
			if (seriesName != null && seriesName.ReferenceError)
			{
				return true;
			}
			if (category != null && category.ReferenceError)
			{
				return true;
			}
			if (data != null)
			{
				foreach (SeriesDataField dataField in data)
				{
					if (dataField != null && dataField.ReferenceError)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Clears ReferenceError on every held field and marks each dirty, so each one is flagged
		/// for refresh rather than left in its errored state.
		/// </summary>
		internal void InitDataSource()
		{
			if (seriesName != null)
			{
				seriesName.ReferenceError = false;
				seriesName.SetDirty();
			}
			if (category != null)
			{
				category.ReferenceError = false;
				category.SetDirty();
			}
			if (data != null)
			{
				foreach (SeriesDataField dataField in data)
				{
					if (dataField != null)
					{
						dataField.ReferenceError = false;
						dataField.SetDirty();
					}
				}
			}
		}

        /// <summary>
        /// Creates a new instance of the data source with the given setting, series names, category and data fields.
        /// </summary>
        /// <param name="setting">Optional. The chart data setting.</param>
        /// <param name="seriesName">The series names data.</param>
        /// <param name="category">The category data.</param>
        /// <param name="data">The data fields.</param>
		public SeriesDataSource(ChartDataSetting setting, SeriesDataField seriesName, SeriesDataField category, params SeriesDataField[] data)
            : this(setting, seriesName, category, (IEnumerable<SeriesDataField>)data)
        {
        }

        /// <summary>
        /// Gets or sets the Series name data for this data source.
        /// </summary>
        public SeriesDataField SeriesName
        {
            get
            {
                return seriesName;
            }
            // Internal setter: a new series name takes this source's DataSetting and, when a first
            // data field exists, that field's Spread, so it works against the same RalraNo as the
            // data.
            internal set
            {
                if (seriesName != value)
                {
                    seriesName = value;
                    // set cell data setting
                    if (seriesName != null)
                    {
                        seriesName.DataSetting = this.dataSetting;
                        if (Data != null && Data[0] != null)
                        {
                            RalraNo spread = Data[0].Spread;
                            seriesName.Spread = spread;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the category data.
        /// </summary>
        public SeriesDataField Category
        {
            get
            {
                return category;
            }
            // A new category always gets this source's DataSetting; assigning the same or a null
            // value changes nothing on the fields.
            set
            {
                if (category != value)
                {
                    category = value;
                    if (category != null)
                    {
                        category.DataSetting = this.dataSetting;
                        // The Spread is filled in only when the category has none, taken from the
                        // first data field or else from the series name; a category that already
                        // carries a Spread keeps it.
                        if (category.Spread == null)
                        {
                            RalraNo spread = Data != null && Data.Count > 0 ? Data[0].Spread : null;
                            if (spread == null && SeriesName != null)
                            {
                                spread = SeriesName.Spread;
                            }
                            category.Spread = spread;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the data fields used for generate the chart series. 
        /// </summary>
        /// <exception cref="System.ArgumentException">When the value is null.</exception>
        public SeriesDataFieldCollection Data 
        {
            get
            {
                return data;
            }
            internal set
            {
                // Null throws ArgumentException rather than ArgumentNullException.
                if (value == null)
                {
					throw new ArgumentException(global::SpreadResources.Strings.GetString("RalraNo.NullOrEmptyData"));
                }
                if (data != value)
                {
                    // The Spread from the new collection's first field wins, and otherwise the
                    // current first field's Spread is kept. That value then overwrites the Spread
                    // of every new data field, the series name and the category. Example: the new
                    // first field has no Spread and the old first field holds S, so all fields end
                    // up with S.
                    RalraNo oldSpread = value[0].Spread;
                    if (oldSpread == null)
                    {
                        oldSpread = data[0].Spread;
                    }

                    data = value;
                    // set cell data setting
                    foreach (SeriesDataField dataField in data)
                    {
                        dataField.DataSetting = this.dataSetting;
                        dataField.Spread = oldSpread;
                    }

                    if (seriesName != null)
                    {
                        seriesName.Spread = oldSpread;
                    }
                    if (category != null)
                    {
                        category.Spread = oldSpread;
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when no collection exists; an out-of-range index throws from the underlying
        /// List.RemoveAt, and removing the last field leaves Data empty.
        /// </summary>
        internal void RemoveDataAt(int index)
        {
            if (data != null)
            {
                data._RemoveAt(index);
            }
        }
        /// <summary>
        /// Inserts a series data field at the specific position.
        /// </summary>
        /// <param name="index">The deisgnated index.</param>
        /// <param name="dataField">The data field to be insert.</param>
        public void InsertData(int index, SeriesDataField dataField)
        {
            // The field is stored as given, with its DataSetting and Spread left unchanged;
            // nothing happens when no collection exists yet.
            if (data != null)
            {
                data.Insert(index, dataField);
            }
        }
        /// <summary>
        /// Appends a series data field at the end of the data collection.
        /// </summary>
        /// <param name="dataField">The data field to append.</param>
        public void AddData(SeriesDataField dataField)
        {
            // Like InsertData but appends at the end; the field keeps its own DataSetting and
            // Spread.
            if (data != null)
            {
                data.Add(dataField);
            }
        }

        /// <summary>
        /// Gets or sets the data setting for this data source.
        /// </summary>
        public ChartDataSetting DataSetting
        {
            get
            {
                return dataSetting;
            }
            set
            {
                if (dataSetting != value)
                {
                    // settingChanged is true when either side is null or any of the three flags
                    // differs, and it decides only whether fields are marked dirty. Example:
                    // swapping in a different object with identical EmptyValueStyle,
                    // ShowHiddenData and NotANumberAsZero gives every field the new object without
                    // marking any dirty.
                    bool settingChanged = dataSetting == null || value == null || 
                        (dataSetting.EmptyValueStyle != value.EmptyValueStyle ||
                        dataSetting.ShowHiddenData != value.ShowHiddenData || 
                        dataSetting.NotANumberAsZero != value.NotANumberAsZero);

                    this.SetDataSettingInternal(value, settingChanged);
                }
            }
        }


        /// <summary>
        /// Specifies if the series in the chart will be generated with data from columns or rows. Only applicable to cell range data. If false is specified, data will be progress in rows instead.
        /// </summary>
        public void SetVerticalForCellRangeSegment(bool vertical)
        {
            // true maps to DataOrientation.Vertical and false to Horizontal, applied alike to the
            // series name, the category and every data field.
            if (seriesName != null)
            {
                seriesName.DataOrientation = vertical ? DataOrientation.Vertical : DataOrientation.Horizontal;
            }
            if (category != null)
            {
                category.DataOrientation = vertical ? DataOrientation.Vertical : DataOrientation.Horizontal;
            }
            if (data != null)
            {
                foreach (SeriesDataField table in data)
                {
                    table.DataOrientation = vertical ? DataOrientation.Vertical : DataOrientation.Horizontal;
                }
            }
        }

        /// <summary>
        /// Gives every held field the given setting and, when needSetDirty is true, marks each one
        /// dirty; the source's own dataSetting is assigned last, after the fields.
        /// </summary>
        internal void SetDataSettingInternal(ChartDataSetting value, bool needSetDirty)
        {
            if (seriesName != null)
            {
                seriesName.DataSetting = value;
                if (needSetDirty)
                {
                    seriesName.SetDirty();
                }
            }
            if (category != null)
            {
                category.DataSetting = value;
                if (needSetDirty)
                {
                    category.SetDirty();
                }
            }
            if (data != null)
            {
                foreach (SeriesDataField dataField in data)
                {
                    if (dataField != null)
                    {
                        dataField.DataSetting = value;
                        if (needSetDirty)
                        {
                            dataField.SetDirty();
                        }
                    }
                }
            }
            dataSetting = value;
        }

        /// <summary>
        /// Raises change notifications without marking any field dirty.
        /// </summary>
        internal void FireDataChanged()
        {
            FireDataChanged(false);
        }

        /// <summary>
        /// Notificates that the data has changed, and the chart should be updated accordingly.
        /// </summary>
        /// <param name="refreshData">Refresh the data from the source before raising the change event.</param>
        public void FireDataChanged(bool refreshData)
        {
            // When refreshData is true, each field is marked dirty before its event is raised, so
            // handlers run after the field is flagged. Each raise passes
            // DataFieldChangedEventArgs.Empty, reporting FormulaChanged as false.
            if (seriesName != null)
            {
                if (refreshData)
                {
                    seriesName.SetDirty();
                }
                seriesName.RaisePropertyChanged(DataFieldChangedEventArgs.Empty);
            }
            if (category != null)
            {
                if (refreshData)
                {
                    category.SetDirty();
                }
                category.RaisePropertyChanged(DataFieldChangedEventArgs.Empty);
            }
            if (data != null)
            {
                foreach (SeriesDataField dataField in data)
                {
                    if (dataField != null)
                    {
                        if (refreshData)
                        {
                            dataField.SetDirty();
                        }
                        dataField.RaisePropertyChanged(DataFieldChangedEventArgs.Empty);
                    }
                }
            }
        }

        #region ISerializable Members

        /// <summary>
        /// Stores the four parts under the keys Category, SeriesName, Data and DataSetting, which
        /// the serialization constructor below reads back.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Category", this.Category);
            info.AddValue("SeriesName", this.SeriesName);
            info.AddValue("Data", this.Data);
            info.AddValue("DataSetting", this.DataSetting);
        }

		/// <summary>
		/// Creates a new instance of the data source from serialized data.
		/// </summary>
		/// <param name="info">The serialized data.</param>
		/// <param name="context">The serialization context.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public SeriesDataSource(SerializationInfo info, StreamingContext context)
        {
            // Assigns the stored parts directly, bypassing Init, so neither the non-empty-data
            // check nor the setting propagation runs here.
            this.category = (SeriesDataField)info.GetValue("Category", typeof(SeriesDataField));
            this.seriesName = (SeriesDataField)info.GetValue("SeriesName", typeof(SeriesDataField));
            this.data = (SeriesDataFieldCollection)info.GetValue("Data", typeof(SeriesDataFieldCollection));
            this.dataSetting = (ChartDataSetting)info.GetValue("DataSetting", typeof(ChartDataSetting));
        }

        #endregion

        #region IXmlSerializable
        System.Xml.Schema.XmlSchema System.Xml.Serialization.IXmlSerializable.GetSchema()
        {
            // No schema is supplied; ReadXml and WriteXml alone define the element layout.
            return null;
        }

        /// <summary>
        /// Expects the layout WriteXml produces: a SeriesDataSource element holding Category,
        /// SeriesName, Data and DataSetting, in that order.
        /// </summary>
        void System.Xml.Serialization.IXmlSerializable.ReadXml(System.Xml.XmlReader reader)
        {
            reader.ReadStartElement("SeriesDataSource");
            // IsEmptyElement is read before ReadStartElement because an empty child, as written
            // for a null part, is fully consumed by ReadStartElement and has no end tag to read.
            bool emptyElement = reader.IsEmptyElement;
            reader.ReadStartElement("Category");
            if (!emptyElement)
            {
                // Content inside Category is read as one SeriesDataField, and the Category end tag
                // is consumed only if the reader stands on it after the child has been read.
                if (reader.NodeType != System.Xml.XmlNodeType.EndElement)
                {
                    category = new SeriesDataField();
                    ((System.Xml.Serialization.IXmlSerializable)category).ReadXml(reader);
                }
                if (reader.Name == "Category")
                {
                    reader.ReadEndElement();
                }
            }

            emptyElement = reader.IsEmptyElement;
            reader.ReadStartElement("SeriesName");
            if (!emptyElement)
            {
                if (reader.NodeType != System.Xml.XmlNodeType.EndElement)
                {
                    seriesName = new SeriesDataField();
                    ((System.Xml.Serialization.IXmlSerializable)seriesName).ReadXml(reader);
                }
                if (reader.Name == "SeriesName")
                {
                    reader.ReadEndElement();
                }
            }


            emptyElement = reader.IsEmptyElement;
            reader.ReadStartElement("Data");
            if (!emptyElement)
            {
                // Reads one SeriesDataField per child until the Data end tag. The collection is
                // created lazily because the parameterless constructor leaves it null, and items
                // are appended to any existing entries.
                while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
                {
                    SeriesDataField item = new SeriesDataField();
                    ((System.Xml.Serialization.IXmlSerializable)item).ReadXml(reader);

                    if (this.data == null) this.data = new SeriesDataFieldCollection();
                    this.Data.Add(item);
                }
                if (reader.Name == "Data")
                {
                    reader.ReadEndElement();
                }
            }
            else
            {
                // An empty Data element yields one null entry rather than an empty collection;
                // most walks skip null entries, and GetDataPointCount then returns 0.
                if (this.data == null) this.data = new SeriesDataFieldCollection();

                this.Data.Add(null);
            }

            // The three settings are attributes of the DataSetting element, so the reader must
            // stand on that element here. Enum.Parse and bool.Parse accept the names and
            // True/False strings that WriteXml writes, and an unparseable attribute throws. The
            // values are written into the existing dataSetting object rather than a new one.
            reader.MoveToAttribute("emptyValueStyle");
            EmptyValueStyle emptyValueStyle = (EmptyValueStyle)Enum.Parse(typeof(EmptyValueStyle), reader.Value);
            reader.MoveToAttribute("showHiddenValue");
            bool showHiddenValue = bool.Parse(reader.Value);
            reader.MoveToAttribute("NotANumberAsZero");
            bool notANumberAsZero = bool.Parse(reader.Value);
            this.dataSetting.EmptyValueStyle = emptyValueStyle;
            this.dataSetting.ShowHiddenData = showHiddenValue;
            this.dataSetting.NotANumberAsZero = notANumberAsZero;

            // ReadStartElement moves from the attribute back to the element before entering it;
            // the attribute-only DataSetting is written as an empty element, so usually no end tag
            // follows.
            reader.ReadStartElement("DataSetting");
            if (reader.Name == "DataSetting")
            {
                reader.ReadEndElement();
            }

            // Pushes the read setting onto every non-null field and onto the category and series
            // name; unlike Init, nothing is marked dirty.
            foreach (SeriesDataField dataField in data)
            {
                if (dataField != null) dataField.DataSetting = this.dataSetting;
            }
            if (this.category != null) category.DataSetting = this.dataSetting;
            if (this.seriesName != null) seriesName.DataSetting = this.dataSetting;

            if (reader.Name == "SeriesDataSource")
            {
                reader.ReadEndElement();
            }
        }

        void System.Xml.Serialization.IXmlSerializable.WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("SeriesDataSource");
            writer.WriteStartElement("Category");
            // A null category or series name is written as an empty element, which ReadXml's
            // IsEmptyElement check expects.
            if (this.Category != null)
            {
                ((System.Xml.Serialization.IXmlSerializable)this.Category).WriteXml(writer);
            }
            writer.WriteEndElement();
            writer.WriteStartElement("SeriesName");
            if (this.SeriesName != null)
            {
                ((System.Xml.Serialization.IXmlSerializable)this.SeriesName).WriteXml(writer);
            }
            writer.WriteEndElement();
            writer.WriteStartElement("Data");
            for (int i = 0; i < this.Data.Count; i++)
            {
                // Null data entries are skipped, so a collection holding only nulls becomes an
                // empty Data element that ReadXml turns into a single null entry.
                if (this.Data[i] != null)
                {
                    ((System.Xml.Serialization.IXmlSerializable)this.Data[i]).WriteXml(writer);
                }
            }
            writer.WriteEndElement();
            writer.WriteStartElement("DataSetting");
            // Enum and bool values are written through ToString, giving names such as True or
            // False that ReadXml parses back.
            writer.WriteAttributeString("emptyValueStyle", DataSetting.EmptyValueStyle.ToString());
            writer.WriteAttributeString("showHiddenValue", DataSetting.ShowHiddenData.ToString());
            writer.WriteAttributeString("NotANumberAsZero", DataSetting.NotANumberAsZero.ToString());
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        #endregion
        
        #region public methods
        /// <summary>
        /// Creates a deep copy of the object's instance.
        /// </summary>
        /// <returns>The deep copied object.</returns>
        public SeriesDataSource Clone()
        {
            // Each new field is built from the original's Spread, FieldName, Formula, DataType and
            // DataSetting.
            SeriesDataField newCategory = this.category == null ? null : new SeriesDataField(
                category.Spread, category.FieldName, category.Formula, category.DataType, category.DataSetting);
            if (newCategory != null)
            {
                // The category also copies DataOrientation and Visible.
                newCategory.DataOrientation = this.category.DataOrientation;
                newCategory.Visible = this.category.Visible;
            }

            SeriesDataField newSeriesName = this.seriesName == null ? null : new SeriesDataField(
                seriesName.Spread, seriesName.FieldName, seriesName.Formula, seriesName.DataType, seriesName.DataSetting);

            SeriesDataField[] newData = new SeriesDataField[this.data == null ? 0 : this.data.Count];
            if (this.data != null)
            {
                for (int i = 0, count = this.data.Count; i < count; i++)
                {
                    SeriesDataField dataField = this.data[i];
                    // Data fields pass DataOrientation to the constructor and then copy Visible; a
                    // null entry stays null at the same index.
                    SeriesDataField cloned = dataField == null ? null : new SeriesDataField(
                        dataField.Spread, dataField.FieldName, dataField.Formula, dataField.DataType, dataField.DataSetting, dataField.DataOrientation);
                    if (dataField != null) cloned.Visible = dataField.Visible;
                    newData[i] = cloned;
                }
            }

            // The public constructor runs Init, which rebuilds dataSetting into a new
            // ChartDataSetting, applies it to every cloned field and marks them dirty; a source
            // whose data is null or empty makes this call throw.
            return new SeriesDataSource(this.dataSetting, newSeriesName, newCategory, newData);
        }

        /// <summary>
        /// Gets design-time only data field name.
        /// </summary>
        /// <returns>A data field name that is not used yet.</returns>
        public string GetAvailableDataFieldName()
        {
            // Append a number to the end of the string to make the field name unique
            string stringToMakeUnique = "DataFieldValue";
            string postfixString = "DataFieldValue";
            int postfixNumber = 1;

            // Tries DataFieldValue1, DataFieldValue2 and so on, comparing case-sensitively against
            // the series name, the category and every data field name, and returns the first
            // candidate nothing matches. Example: a data field named DataFieldValue1 and a
            // category named DataFieldValue2 give DataFieldValue3.
            while (true)
            {
                stringToMakeUnique = postfixString + postfixNumber;

                if (this.seriesName != null && string.Equals(this.seriesName.FieldName, stringToMakeUnique))
                {
                    postfixNumber = postfixNumber + 1;
                }
                else if (this.category != null && String.Equals(this.category.FieldName, stringToMakeUnique))
                {
                    postfixNumber = postfixNumber + 1;
                }
                else
                {
                    bool matchFound = false;
                    // Iterates data with no null check, so a data collection must exist when this
                    // runs.
                    foreach (SeriesDataField dataField in this.data)
                    {
                        if (dataField != null && string.Equals(dataField.FieldName, stringToMakeUnique))
                        {
                            postfixNumber = postfixNumber + 1;
                            matchFound = true;
                            break;
                        }
                    }

                    if (!matchFound) break;                    
                }                    
            }

            return stringToMakeUnique;
        }

        /// <summary>
        /// Gets the expected datapoints. Returns the minimum count based on the category and all data fields.
        /// </summary>
        /// <returns>The expected number of data points.</returns>
        public int GetDataPointCount()
        {
            // Starts at Int32.MaxValue and lowers it to the smallest Count among the category and
            // the data fields; the series name is not considered and a null data entry forces 0.
            // Example: category 5 and data counts 4 and 6 give 4. With no category and an empty
            // data collection the result stays Int32.MaxValue.
            int expectedCount = Int32.MaxValue;
            if (this.category != null)
            {
                expectedCount = Math.Min(expectedCount, this.category.Count);
            }
            foreach (SeriesDataField dataField in this.data)
            {
                if (dataField == null)
                {
                    expectedCount = 0;
                }
                else
                {
                    expectedCount = Math.Min(expectedCount, dataField.Count);
                }
            }
            return expectedCount;
        }
        #endregion
    }
}
