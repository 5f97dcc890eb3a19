/*
 * Holds the fields one chart series plots from: an optional series-name field, an optional
 * category field and a collection of value fields, with one ChartDataSetting that the setters and
 * Init assign onto the fields. Most operations walk each non-null field in turn to attach a
 * spread, mark it dirty, set orientation or settings, or raise a change notice built from the
 * shared DataFieldChangedEventArgs.Empty. GetDataPointCount takes the smallest count across
 * category and value fields, and Clone rebuilds every field through the public constructor. The
 * source supports binary serialization and hand-written XML, whose element order in WriteXml must
 * match what ReadXml expects.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml.Serialization;

namespace FarPoint.Win.Spread.Chart
{
    /// <summary>
    /// Event data for a data field change; the flag is set once through the constructor and is
    /// read-only afterwards.
    /// </summary>
    public class DataFieldChangedEventArgs : EventArgs
    {

        public bool FormulaChanged
        {
            get { return this.m_formulaChanged; }
        }

        /// <summary>
        /// Shared instance with FormulaChanged false; FireDataChanged passes this same object to
        /// every field it notifies.
        /// </summary>
        public static readonly DataFieldChangedEventArgs Empty = new DataFieldChangedEventArgs(false);
        private bool m_formulaChanged = false;
        public DataFieldChangedEventArgs(bool formulaChanged)
        {
            this.m_formulaChanged = formulaChanged;
        }
    }
    /// <summary>
    /// Represents the set of data used for plotting chart.
    /// </summary>
    [Serializable]
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SeriesDataSource : ISerializable, IXmlSerializable
    {

        #region MEMBERS
        SeriesDataField seriesName;
        SeriesDataField category;
        /// <summary>
        /// Value fields; the public constructors refuse a null or empty sequence, but entries may
        /// still be null, for example after ReadXml reads an empty Data element.
        /// </summary>
        SeriesDataFieldCollection data;
        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A copy of the current instance.</returns>
        public SeriesDataSource Clone()
        {
            // The category copy is built from the same Spread, FieldName, Formula, DataType and
            // DataSetting, then gets the original's DataOrientation and Visible.
            SeriesDataField newCategory = category == null ? null : new SeriesDataField(category.Spread, category.FieldName, category.Formula, category.DataType, category.DataSetting);
            if (newCategory != null)
            {
                newCategory.DataOrientation = category.DataOrientation;
                newCategory.Visible = category.Visible;
            }
            SeriesDataField newSeriesName = seriesName == null ? null : new SeriesDataField(seriesName.Spread, seriesName.FieldName, seriesName.Formula, seriesName.DataType, seriesName.DataSetting);
            // The array has the same length as data, and a null entry stays null at the same
            // index.
            SeriesDataField[] newFields = new SeriesDataField[data == null ? 0 : data.Count];
            if (data != null)
            {
                for (int i = 0, n = data.Count; i < n; i++)
                {
                    SeriesDataField fld = data[i];
                    SeriesDataField newFld = fld == null ? null : new SeriesDataField(fld.Spread, fld.FieldName, fld.Formula, fld.DataType, fld.DataSetting, fld.DataOrientation);
                    if (fld != null)
                    {
                        newFld.Visible = fld.Visible;
                    } 
                    newFields[i] = newFld;
                }
            }
            // Goes through Init, so the clone gets its own ChartDataSetting carrying the same
            // three values, and Init then sets that object on every copied field.
            return new SeriesDataSource(this.dataSetting, newSeriesName, newCategory, newFields);
        }

        /// <summary>
        /// Gets available DataFieldValue+n + string.
        /// </summary>
        public string GetAvailableDataFieldName()
        {
            // Tries DataFieldValue1, DataFieldValue2 and so on, and returns the first name that no
            // field uses. Example: if value fields are named DataFieldValue1 and DataFieldValue2
            // and neither other field uses either name, the result is DataFieldValue3. The
            // comparison is ordinal and case-sensitive.
            string name = "DataFieldValue";
            string availableName = null;
            bool getNextName;
            for (int num1 = 1; true; num1++)
            {
                availableName = name + num1.ToString();
                // A clash with the series name or category skips straight to the next number.
                if (this.SeriesName != null && string.Equals(this.SeriesName.FieldName, availableName))
                {
                    continue;
                }
                else if (this.Category != null && string.Equals(this.Category.FieldName, availableName))
                {
                    continue;
                }

                getNextName = false;
                foreach (SeriesDataField item in this.Data)
                {
                    if (item != null && string.Equals(item.FieldName, availableName))
                    {
                        getNextName = true;
                        break;
                    }
                }

                // The loop ends only when the candidate matched none of the value fields.
                if (getNextName == false)
                    break;
            }

            return availableName;
        }

        /// <summary>
        /// Gets the maximum number of data points which can be got from this data source.
        /// </summary>
        /// <returns>Returns the maximum number of data points.</returns>
        public int GetDataPointCount()
        {

            // Starting at Int32.MaxValue lets the first Math.Min take the first real count. The
            // series name is not counted. Example: category count 5 and value fields 4 and 7 give
            // 4. A null value field sets the result to 0, and later Math.Min calls keep it at 0.
            int maxCount = Int32.MaxValue;
            if (category != null)
            {
                maxCount = Math.Min(maxCount, category.Count);
            }
            foreach (SeriesDataField fld in data)
            {
                if (fld == null)
                {
                    maxCount = 0;
                }
                else
                {
                    maxCount = Math.Min(maxCount, fld.Count);
                }
            }

            return maxCount;
        }

        /// <summary>
        /// Default setting used when Init gets a null setting or the parameterless constructor is
        /// used.
        /// </summary>
        ChartDataSetting dataSetting = new ChartDataSetting();
        [EditorBrowsable(EditorBrowsableState.Never)]
		#endregion

		#region CTOR

		/// <summary>
		/// Initializes a new instance of the <see cref="SeriesDataSource"/> class.
		/// </summary>
		public SeriesDataSource() {
			
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SeriesDataSource"/> class.
		/// </summary>
		/// <param name="setting">Setting of data.</param>
		/// <param name="seriesName">Name of series.</param>
		/// <param name="category">Category for data. They should be unique or null.</param>
		/// <param name="data">Data which is assigned to the chart.</param>
		public SeriesDataSource(ChartDataSetting setting, SeriesDataField seriesName, SeriesDataField category, IEnumerable<SeriesDataField> data)
			:
			this() {
			// Init is where the value fields, the setting copy and the spread-free field
			// references are put in place.
			this.Init(setting, seriesName, category, data);
		}

		/// <summary>
		/// Throws ArgumentNullException for null data and ArgumentException for an empty sequence.
		/// The items are appended to a new collection, so later changes to the caller's sequence do
		/// not change this source.
		/// </summary>
		private void Init(ChartDataSetting setting, SeriesDataField seriesName, SeriesDataField category, IEnumerable<SeriesDataField> data) {
			if (data == null) {
				throw new ArgumentNullException("data");
            }
			this.data = new SeriesDataFieldCollection();
			if (data != null) {
				this.data.AppendRange(data);
            }
			
			if (this.data.Count == 0) {
				throw new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.SeriesDataFieldExpected"), "data");
			}
            this.seriesName = seriesName;


            if (setting != null)
            {
                // A new ChartDataSetting is built from the three values, so later property changes
                // on the caller's object do not reach this source.
                this.dataSetting = new ChartDataSetting(setting.EmptyValueStyle, setting.ShowHiddenData, setting.NotANumberAsZero);
            }

			this.category = category;
			// Runs after all fields are assigned so the kept setting is pushed onto them.
			SetDataSettingInternal(this.dataSetting, true);

		}


		#endregion

		#region METHODS

		/// <summary>
		/// Marks every non-null field dirty; null members are skipped.
		/// </summary>
		internal void SetDirty() {
			if (category != null) {
				category.SetDirty();
            }
			if (seriesName != null) {
                seriesName.SetDirty();
            }
			if (data != null) {
				foreach (SeriesDataField item in data) {
					if (item != null) {
						item.SetDirty();
					}
				}
			}
		}

		/// <summary>
		/// Checks the series name and each value field from index 1 on, throwing when one spans
		/// more than one row.
		/// </summary>
		void ValidateFields() {
			CheckValidSeriesDataField(this.seriesName);
			for (int i = 1, n = this.data.Count; i < n; i++) {
				CheckValidSeriesDataField(this.data[i]);
			}
		}

		private void CheckValidSeriesDataField(SeriesDataField dataField) {
			if (dataField != null && dataField.RowCount > 1) {
				throw new ArgumentException(string.Format("The references in {0} instance is not valid. References must be a sing cell, row or column.", dataField.GetType().Name));
			}
		}
		#endregion

		/// <summary>
		/// A null spread is ignored and every field keeps its current spread.
		/// </summary>
		internal void AttachSpread(RalraNo spread) {
            if (spread == null)
            {
                return;
            }
			if (seriesName != null) {
				seriesName.Spread = spread;
			}
			if (category != null) {
				category.Spread = spread;
			}
			if (data != null) {
				foreach (SeriesDataField fld in data) {
					if (fld != null) {
						fld.Spread = spread;
					}
				}
			}
		}

        /// <summary>
        /// True as soon as any non-null field reports ReferenceError; InitDataSource clears those
        /// flags.
        /// </summary>
        internal bool ShouldInitDataSource()
        {
            if (this.seriesName != null && this.seriesName.ReferenceError)
                return true;
            if (this.category != null && this.category.ReferenceError)
                return true;
            if (this.data != null)
            {
                foreach (SeriesDataField fld in this.data)
                {
                    if (fld != null && fld.ReferenceError)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Clears ReferenceError on each non-null field and marks it dirty so its values are read
        /// again.
        /// </summary>
        internal void InitDataSource()
        {
            if (this.seriesName != null)
            {
                this.seriesName.ReferenceError = false;
                this.seriesName.SetDirty();
            }
            if (this.category != null)
            {
                this.category.ReferenceError = false;
                this.category.SetDirty();
            }
            if (this.data != null)
            {
                foreach (SeriesDataField fld in this.data)
                {
                    if (fld != null)
                    {
                        fld.ReferenceError = false;
                        fld.SetDirty();
                    }
                }
            }
        }

		#region PROPERTIES

		/// <summary>
		/// Initializes a new instance of the <see cref="SeriesDataSource"/> class.
		/// </summary>
		/// <param name="setting">Setting of data.</param>
		/// <param name="seriesName">Name of series.</param>
		/// <param name="category">Category for data. They should be unique or null.</param>
		/// <param name="data">Data which is assigned to the chart.</param>
		public SeriesDataSource(ChartDataSetting setting, SeriesDataField seriesName, SeriesDataField category, params SeriesDataField[] data)
			:
			this(setting, seriesName, category, (IEnumerable<SeriesDataField>)data) {
		}

        
        /// <summary>
        /// Only the setter is internal. Assigning a new field gives it this source's setting and
        /// the spread of the first value field when one exists.
        /// </summary>
        public SeriesDataField SeriesName
        {
			get { return seriesName; }
			internal set {
				if (this.seriesName != value) {
					this.seriesName = value;
					if (seriesName != null) {
						seriesName.DataSetting = this.dataSetting;
						if (Data != null && Data[0] != null) {
							RalraNo spread = Data[0].Spread;
							seriesName.Spread = spread;
						}
					}
				}
			}
		}

		/// <summary>
		/// A category that already has a spread keeps it. Otherwise it takes the first value
		/// field's spread, then the series name's spread if that was null.
		/// </summary>
		public SeriesDataField Category
        {
			get { return category; }
			set {
				if (this.category != value) {
					this.category = value;
					if (category != null) {
						category.DataSetting = this.dataSetting;
						if (category.Spread == null) {
							RalraNo spread = this.Data != null && this.Data.Count > 0 ? this.Data[0].Spread : null;
							if (spread == null && this.SeriesName != null) {
								spread = this.SeriesName.Spread;
							}
							category.Spread = spread;
						}
					}
				}
			}
		}

		/// <summary>
		/// Replacing the collection moves every field, plus the series name and category, onto one
		/// spread: the new first field's spread, or the current first field's spread when that is
		/// null. Each new field also gets this source's setting.
		/// </summary>
		public SeriesDataFieldCollection Data {
			get { return this.data; }
			internal set {
				if (value == null) {
					throw new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.NullOrEmptyData"));
				}
				if (this.data != value) {
					RalraNo spread = value[0].Spread;
					if (spread == null) {
						spread = this.data[0].Spread;
                    }
					this.data = value;
					foreach (SeriesDataField fld in this.data) {
						fld.DataSetting = this.dataSetting;
						fld.Spread = spread;
					}
					if (seriesName != null) {
						seriesName.Spread = spread;
					}
					if (category != null) {
						category.Spread = spread;
					}
				}
			}
		}


        /// <summary>
        /// Each of these three methods does nothing when data is null.
        /// </summary>
        internal void RemoveDataAt (int index)
        {
            if (this.data != null)
            {
                this.data._RemoveAt(index);
            }
        }

        /// <summary>
        /// The index is passed straight to List.Insert, so it must lie between 0 and Count.
        /// </summary>
        public void InsertData (int index, SeriesDataField dataField)
        {
            if (this.data != null)
            {
                this.data.InsertAt (index, dataField);
            }
        }

        public void AddData (SeriesDataField dataField)
        {
            if (this.data != null)
            {
                this.data.Add (dataField);
            }
        }
        
        /// <summary>
		/// Gets or sets the setting for data.
		/// </summary>
		public ChartDataSetting DataSetting {
			// The setter acts only when the reference changes. If the old and new settings match
			// on all three values, the fields get the new object without being marked dirty.
			// Example: swapping in a different object whose EmptyValueStyle differs marks every
			// field dirty.
			get { return dataSetting; }
			set {
				if (dataSetting != value) {
					bool sameSetting = dataSetting != null && value != null
						&& dataSetting.EmptyValueStyle == value.EmptyValueStyle
						&& dataSetting.ShowHiddenData == value.ShowHiddenData
						&& dataSetting.NotANumberAsZero == value.NotANumberAsZero;
					SetDataSettingInternal(value, !sameSetting);
				}
			}
		}
        

		/// <summary>
		/// Sets the value indicating whether the chart is plot to vertical.
		/// </summary>
		public void SetVerticalForCellRangeSegment(bool vertical) {
			// True sets Vertical on every field; false sets Horizontal.
			if (seriesName != null) {
				seriesName.DataOrientation = vertical ? DataOrientation.Vertical : DataOrientation.Horizontal;
			}
			if (category != null) {
				category.DataOrientation = vertical ? DataOrientation.Vertical : DataOrientation.Horizontal;
			}
			if (data != null) {
				foreach (SeriesDataField item in data) {
					// Unlike the other loops here, this one has no null check on value fields.
					item.DataOrientation = vertical ? DataOrientation.Vertical : DataOrientation.Horizontal;
				}
			}
		}
		
		/// <summary>
		/// Assigns the setting to each non-null field, marks it dirty only when asked, and stores
		/// the setting last.
		/// </summary>
		internal void SetDataSettingInternal(ChartDataSetting value, bool needSetDirty) {
			if (seriesName != null) {
				seriesName.DataSetting = value;
				if (needSetDirty) {
					seriesName.SetDirty();
				}
			}
			if (category != null) {
				category.DataSetting = value;
				if (needSetDirty) {
					category.SetDirty();
				}
			}
			if (data != null) {
				foreach (SeriesDataField item in data) {
					if (item != null) {
						item.DataSetting = value;
						if (needSetDirty) {
							item.SetDirty();
						}
					}
				}
			}
				this.dataSetting = value;
		}

		#endregion

		#region SERIALIZATION

		/// <summary>
		/// Raises change notices without marking any field dirty.
		/// </summary>
		internal void FireDataChanged() {
			FireDataChanged(false);
		}

		/// <summary>
		///  FireDataChanged
		/// </summary>
		public void FireDataChanged(bool refreshData) {
			// With refreshData, each field is marked dirty before its notice is raised. The order
			// is series name, category, then value fields.
			if (seriesName!=null) {
				if (refreshData) {
					seriesName.SetDirty();
				}
				seriesName.OnDataChanged(DataFieldChangedEventArgs.Empty);
			}
			if (category!=null) {
				if (refreshData) {
					category.SetDirty();
				}
				category.OnDataChanged(DataFieldChangedEventArgs.Empty);
			}
			if (data!=null) {
				foreach (SeriesDataField item in data) {
					if (item != null) {
						if (refreshData) {
							item.SetDirty();
						}
						item.OnDataChanged(DataFieldChangedEventArgs.Empty);
					}
				}
			}
		}

		/// <summary>
		/// The four keys must match the ones read by the serialization constructor.
		/// </summary>
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) {
			info.AddValue("Category", this.Category);
			info.AddValue("SeriesName", this.SeriesName);
			info.AddValue("Data", this.Data);
			info.AddValue("DataSetting", this.DataSetting);
		}

		/// <summary>
		/// Restores the four members directly, without the checks in Init and without pushing the
		/// setting or a spread onto the fields.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		/// <summary>
		/// Initializes a new instance of the <see cref="SeriesDataSource"/> class.
		/// </summary>
		public SeriesDataSource(SerializationInfo info, StreamingContext context) {
			// Reset the property value using the GetValue method.
			this.category = (SeriesDataField)info.GetValue("Category", typeof(SeriesDataField));

			// Reset the property value using the GetValue method.
			this.seriesName = (SeriesDataField)info.GetValue("SeriesName", typeof(SeriesDataField));

			// Reset the property value using the GetValue method.
			this.data = (SeriesDataFieldCollection)info.GetValue("Data", typeof(SeriesDataFieldCollection));

			// Reset the property value using the GetValue method.
			this.dataSetting = (ChartDataSetting)info.GetValue("DataSetting", typeof(ChartDataSetting));
		}

		/// <summary>
		/// No schema is supplied; ReadXml and WriteXml define the format themselves.
		/// </summary>
		System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema() {
			return null;
		}
		
		/// <summary>
		/// Expects Category, SeriesName, Data and DataSetting in the order WriteXml writes them.
		/// IsEmptyElement is read before ReadStartElement because, once the start tag is consumed,
		/// an empty element can no longer be told apart.
		/// </summary>
		void IXmlSerializable.ReadXml(System.Xml.XmlReader reader) {
			// Read <SeriesDataSource />
			reader.ReadStartElement("SeriesDataSource");

			// Read <Category/> <data>...</data> </Category>
			bool empty = reader.IsEmptyElement;
			reader.ReadStartElement("Category");
			if (!empty) {
				// Not null
				if (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
					// Not <Category />
					this.category = new SeriesDataField();
					((IXmlSerializable)this.category).ReadXml(reader);
				}
				// The end tag is consumed only when the reader is on it.
				if (reader.Name == "Category") {
					reader.ReadEndElement();
				}
			}


			// Read <seriesName/> <data>...</data> </seriesName>
			empty = reader.IsEmptyElement;
			reader.ReadStartElement("SeriesName");
			if (!empty) {
				// Not null
				if (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
					// Not <SeriesName />
					this.seriesName = new SeriesDataField();
					((IXmlSerializable)this.seriesName).ReadXml(reader);
				}
				if (reader.Name == "SeriesName") {
					reader.ReadEndElement();
				}
			}

			// Read <Data>..</Data>
			empty = reader.IsEmptyElement;
			reader.ReadStartElement("Data");
			if (!empty) {
				// Reads one field per loop until the closing Data tag. The collection is created
				// on first use.
				while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
					SeriesDataField item = new SeriesDataField();
					((IXmlSerializable)item).ReadXml(reader);
					if (this.data == null) {
						this.data = new SeriesDataFieldCollection();
					}
					this.Data.Add(item);
				}
				if (reader.Name == "Data") {
					reader.ReadEndElement();
				}
			} else {
				if (this.data == null) {
					this.data = new SeriesDataFieldCollection();
				}
				// An empty Data element, which WriteXml produces when data holds no non-null
				// fields, becomes a single null entry, so GetDataPointCount then returns 0.
				this.Data.Add(null);
			}


			// Read <DataSetting ... />
			reader.MoveToAttribute("emptyValueStyle");
			// Enum.Parse and bool.Parse accept the text written by ToString in WriteXml and throw
			// on anything else. The attribute showHiddenValue maps to ShowHiddenData.
			EmptyValueStyle emptyValueStyle = (EmptyValueStyle)Enum.Parse(typeof(EmptyValueStyle), reader.Value);
            reader.MoveToAttribute("showHiddenValue");
            bool showHiddenValue = bool.Parse(reader.Value);
            reader.MoveToAttribute("NotANumberAsZero");
            bool notANumberAsZero = bool.Parse(reader.Value);
            // The parsed values are written into the existing dataSetting object rather than a new
            // one.
            dataSetting.EmptyValueStyle = emptyValueStyle;
            dataSetting.ShowHiddenData = showHiddenValue;
            dataSetting.NotANumberAsZero = notANumberAsZero;
            // ReadStartElement first moves the reader from the attribute back to the DataSetting
            // element.
            reader.ReadStartElement("DataSetting");
            if (reader.Name == "DataSetting")
            {
                reader.ReadEndElement();
            }

            // Fields read before the setting was known get it here.
            foreach (SeriesDataField fld in this.data) {
				if (fld != null) {
					fld.DataSetting = dataSetting;
				}
			}
			if (category != null) {
				category.DataSetting = dataSetting;
			}
			if (seriesName != null) {
				seriesName.DataSetting = dataSetting;
			}
			if (reader.Name == "SeriesDataSource") {
                reader.ReadEndElement();
            }
		}

		/// <summary>
		/// A null category or series name is written as an empty element. Null value fields are
		/// skipped, so indexes are not kept.
		/// </summary>
		void IXmlSerializable.WriteXml(System.Xml.XmlWriter writer) {
            writer.WriteStartElement("SeriesDataSource");

            writer.WriteStartElement("Category");
            if (this.Category != null)
            {
                ((IXmlSerializable)this.Category).WriteXml(writer);
            }
            writer.WriteEndElement();

            writer.WriteStartElement("SeriesName");
            if (this.SeriesName != null)
            {
                ((IXmlSerializable)this.SeriesName).WriteXml(writer);
            }
            writer.WriteEndElement();

            writer.WriteStartElement("Data");
            for (int i = 0; i < this.Data.Count; i++)
            {
                if (this.Data[i] != null)
                {
                    ((IXmlSerializable)this.Data[i]).WriteXml(writer);
                }
            }
            writer.WriteEndElement();

            // The attribute names must match the ones ReadXml looks up.
            writer.WriteStartElement("DataSetting");
            writer.WriteAttributeString("emptyValueStyle", this.DataSetting.EmptyValueStyle.ToString());
            writer.WriteAttributeString("showHiddenValue", this.DataSetting.ShowHiddenData.ToString());
            writer.WriteAttributeString("NotANumberAsZero", this.DataSetting.NotANumberAsZero.ToString());
            writer.WriteEndElement();

            writer.WriteEndElement();
        }
		#endregion

    }
}
