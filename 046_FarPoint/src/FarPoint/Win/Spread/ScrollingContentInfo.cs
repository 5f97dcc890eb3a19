namespace FarPoint.Win.Spread
{
    using System;
    using System.ComponentModel;
    using System.Text.RegularExpressions;
    using System.Xml;
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents contents which can be seen while scrolling.
    /// </summary>
    [TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    [Serializable()]
    public class ScrollingContentInfo : ISerializeSupport
        , ISerializable
        , INotifyPropertyChanged
    {
        /// <summary>
        /// Below this height the renderer draws without margins.
        /// </summary>
        internal const int DefaultMaxHeight = 20;
        private const string DefaultColumnIndices = "";
        private const ScrollingContentRowNumberPolicy DefaultPolicy = ScrollingContentRowNumberPolicy.First;

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the FarPoint.Win.Spread.ScrollingContentInfo class.
        /// </summary>
        public ScrollingContentInfo()
        {
        }
        /// <summary>
        /// ScrollingContentInfo constructor for Serializable interface support.
        /// </summary>
        /// <param name="info">The SerializationInfo object to store the object into.</param>
        /// <param name="context">The StreamingContext object opened for serialization.</param>
        protected ScrollingContentInfo(SerializationInfo info, StreamingContext context)
        {
            ColumnIndices = info.GetString("ColumnIndices");
            MaxHeight = info.GetInt32("MaxHeight");
            RowNumberPolicy = (ScrollingContentRowNumberPolicy)info.GetValue("RowNumberPolicy", typeof(ScrollingContentRowNumberPolicy));
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the indices of the columns displayed in the scrolling content.
        /// </summary>
        /// <value>
        /// The string value representing comma-separated indices.  For example, "4,3,2"
        /// </value>
        [
        FpDescription("ScrollingContentInfo.ColumnIndices"),
        System.ComponentModel.DefaultValue(""),
        NotifyParentProperty(true)
        ]
        public string ColumnIndices
        {
            get
            {
                return _columnListString;
            }
            set
            {
                // Spaces are removed, the list is checked against digits separated by commas, and
                // it is stored in its parsed form. For example, "1, 02,4" becomes "1,2,4".
                if (_columnListString != value)
                {
                    // can be one of the cases below
                    // 1) set ColumnIndices = "1, 2,4 ,5"     
                    // 2) set ColumnIndices = "3"
                    // 3) set ColumnIndices = "";
                    if (!string.IsNullOrEmpty(value))
                    {
                        value = value.Replace(" ", string.Empty);
                        if (this.Verify(value))
                        {
                            string newstr = "";
                            for (int i = 0; i < _indices.Length; i++)
                            {
                                newstr = newstr + _indices[i].ToString() + ",";
                            }
                            newstr = newstr.TrimEnd(',');
                            value = newstr;
                            // The duplicates and the order that the user gave are kept as they
                            // are.
                            _columnListString = value;
                        }
                        else
                        {
                            // When Verify fails, the previous string is kept while _indices is
                            // already emptied. An exception is thrown only when no element was
                            // recorded as wrong.
                            if (string.IsNullOrEmpty(_verifyWrongElement))
                            {
                                throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndexFormat"), "ColumnIndices");
                            }
                        }
                    }
                    else
                    {
                        _columnListString = value;
                        _indices = new int[0];
                    }
                    // The event is raised even when the value given was rejected without an
                    // exception.
                    OnPropertyChanged(new PropertyChangedEventArgs("ColumnIndices"));
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum height of scrolling content.
        /// </summary>
        /// <value>
        /// An integer value in pixels.
        /// </value>
        [
        FpDescription("ScrollingContentInfo.MaxHeight"),
        System.ComponentModel.DefaultValue(DefaultMaxHeight),
        NotifyParentProperty(true)
        ]
        public int MaxHeight
        {
            get
            {
                return _maxHeight;
            }
            set
            {
                if (_maxHeight != value)
                {
                    // Allowed values are 1 to 9,999,999 pixels. Any other value throws and leaves
                    // the old value unchanged.
                    int maxHeight = System.Convert.ToInt32(value);
                    if (maxHeight < 1 || maxHeight > 9999999)
                    {
                        throw new ArgumentOutOfRangeException("value", value, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidMaxHeight"));
                    }
                    _maxHeight = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("MaxHeight"));
                }
            }
        }
        /// <summary>
        /// Gets or sets the row number position policy.
        /// </summary>
        [
        FpDescription("ScrollingContentInfo.RowNumberPolicy"),
        System.ComponentModel.DefaultValue(ScrollingContentRowNumberPolicy.First),
        NotifyParentProperty(true)
        ]
        public ScrollingContentRowNumberPolicy RowNumberPolicy
        {
            get
            {
                return _rowNumberPolicy;
            }
            set
            {
                if (_rowNumberPolicy != value)
                {
                    _rowNumberPolicy = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("RowNumberPolicy"));
                }
            }
        }

        /// <summary>
        /// These are the parsed column indices that the renderer reads. They are empty when the
        /// string is empty or not valid.
        /// </summary>
        internal int[] Indices
        {
            get
            {
                return _indices;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Only values that differ from the defaults are written, both here and in Serialize.
        /// </summary>
        internal bool ShouldSerializeColumnIndices()
        {
            return ((ColumnIndices != DefaultColumnIndices) && (ColumnIndices != null));
        }

        internal bool ShouldSerializeMaxHeight()
        {
            return (MaxHeight != DefaultMaxHeight);
        }

        internal bool ShouldSerializeRowNumberPolicy()
        {
        return (RowNumberPolicy != DefaultPolicy);
        }

        /// <summary>
        /// Resets the indices to the default value.
        /// </summary>
        public void ResetColumnIndices()
        {
            ColumnIndices = DefaultColumnIndices;
        }
        /// <summary>
        /// Resets the height to the default value.
        /// </summary>
        public void ResetMaxHeight()
        {
            MaxHeight = DefaultMaxHeight;
        }
        /// <summary>
        /// Resets the policy to the default value.
        /// </summary>
        public void ResetRowNumberPolicy()
        {
            RowNumberPolicy = ScrollingContentRowNumberPolicy.First;
        }
        /// <summary>
        /// Resets the indices, height and policy to their default values.
        /// </summary>
        public void Reset()
        {
            ResetColumnIndices();
            ResetMaxHeight();
            ResetRowNumberPolicy();

        }
        #endregion

        #region ISerializeSupport Members

        /// <summary>
        /// Writes the ScrollingContentInfo object to the Xml stream represented as the XmlTextWriter object.
        /// </summary>
        /// <param name="w">The XmlTextWriter object of the Xml stream.</param>
        /// <returns>True if operation succeeds; otherwise false.</returns>
        public bool Serialize(XmlTextWriter w)
        {
            if (ShouldSerializeColumnIndices())
            {
                w.WriteElementString("ColumnIndices", ColumnIndices);
            }
            if (ShouldSerializeMaxHeight())
            {
                w.WriteElementString("MaxHeight", MaxHeight.ToString());
            }
            if (ShouldSerializeRowNumberPolicy())
            {
                Serializer.SerializeEnum(RowNumberPolicy, "RowNumberPolicy", w);
            }

            return true;
        }

        /// <summary>
        /// Reads the ScrollingContentInfo object from the Xml stream represented as the XmlNodeReader object.
        /// </summary>
        /// <param name="r">The XmlNodeReader object of the Xml stream.</param>
        /// <returns>True if operation succeeds; otherwise false.</returns>
        public bool Deserialize(XmlNodeReader r)
        {
            // Each Text node goes to whichever element is currently open. Elements with other
            // names are ignored, and an empty element keeps the current values.
            bool more = true;
            bool readColumnIndices = false;
            bool readMaxHeight = false;
            bool readPolicy = false;

            if (r.IsEmptyElement)
            {
                return true;
            }

            while (true)
            {
                if (more)
                {
                    if (!r.Read())
                        break;
                }
                else
                    more = true;

                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("ColumnIndices"))
                        {
                            readColumnIndices = true;
                        }
                        else if (r.Name.Equals("MaxHeight"))
                        {
                            readMaxHeight = true;
                        }
                        else if (r.Name.Equals("RowNumberPolicy"))
                        {
                            readPolicy = true;
                        }
                        break;
                    case XmlNodeType.Text:
                        if (readColumnIndices)
                        {
                            // This goes through the property setters, so values that are not valid
                            // throw exactly as they do for direct assignment.
                            this.ColumnIndices = r.Value;
                        }
                        else if (readMaxHeight)
                        {
                            this.MaxHeight = XmlConvert.ToInt32(r.Value);
                        }
                        else if (readPolicy)
                        {
                            this.RowNumberPolicy = (ScrollingContentRowNumberPolicy)Serializer.DeserializeEnumValue(r.Value, typeof(ScrollingContentRowNumberPolicy));
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (readColumnIndices && r.Name.Equals("ColumnIndices"))
                        {
                            readColumnIndices = false;
                        }
                        else if (readMaxHeight && r.Name.Equals("MaxHeight"))
                        {
                            readMaxHeight = false;
                        }
                        else if (readPolicy)
                        {
                            if (r.Name.Equals("RowNumberPolicy"))
                            {
                                readPolicy = false;
                            }
                        }
                        break;
                }
            }

            return true;
        }
        #endregion

        #region ISerializable Members
        /// <summary>
        /// Populates a SerializationInfo object with the data needed to serialize the current instance of the ScrollingContentInfo class.
        /// </summary>
        /// <param name="info">The SerializationInfo object to add to.</param>
        /// <param name="context">The StreamingContext object receiving the serialized data.</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ColumnIndices", ColumnIndices);
            info.AddValue("MaxHeight", MaxHeight);
            info.AddValue("RowNumberPolicy", RowNumberPolicy);
        }
        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// This event is fired when a property is changed.
        /// </summary>
        [FpDescription("ScrollingContentInfo.PropertyChanged")]
        public event PropertyChangedEventHandler PropertyChanged;

        internal PropertyChangedEventHandler GetPropertyChangedHandler()
        {
            return PropertyChanged;
        }

        /// <summary>
        /// Raises PropertyChanged event.
        /// </summary>
        /// <param name="args">An instance of PropertyChangedEventArgs</param>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, args);
            }
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// Parses a list of non-negative integers separated by commas into _indices. On any failure
        /// _indices is left empty.
        /// </summary>
        private bool Verify(string str)
        {
            bool success = true;
            _verifyWrongElement = "";
            _indices = new int[0];//clear the _indices
            if (_regex.Match(str).Success)
            {
                string[] split = str.Split(','); //split by ","
                int len = split.Length;
                _indices = new int[len];
                for (int i = 0; i < len; i++)
                {
                    try
                    {
                        // Values that match the pattern but are too large for an Int32 throw here.
                        _indices[i] = System.Convert.ToInt32(split[i]);
                    }
                    catch
                    {
                        success = false;
                        _verifyWrongElement = _indices[i].ToString();
                        break;
                    }
                }
            }
            else
            {
                success = false;
            }
            if (success == false)
            {
                _indices = new int[0];
            }
            return success;
        }
        #endregion

        #region Fields
        private int _maxHeight = DefaultMaxHeight;
        private string _columnListString = DefaultColumnIndices;
        private ScrollingContentRowNumberPolicy _rowNumberPolicy = DefaultPolicy;
        /// <summary>
        /// Accepts only digits separated by single commas, with no leading comma, trailing comma or
        /// sign.
        /// </summary>
        Regex _regex = new Regex("^\\d+(\\,\\d+)*$", RegexOptions.Compiled);
        private int[] _indices = new int[0];
        private string _verifyWrongElement = "";
        #endregion
    }
}
