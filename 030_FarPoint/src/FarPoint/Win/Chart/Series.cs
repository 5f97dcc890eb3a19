/*
 * Base class for a chart series, holding the series name, visibility, legend area and the label
 * appearance settings shared by concrete series types, plus a per-point error bar collection that
 * derived types enable through ErrorBarCapacity. The name is either a literal string or, when
 * SeriesNameDataSource is set, rebuilt on each read from that source's items. A binding-list
 * source is subscribed so that list edits surface as Changed. Setters store a value only when it
 * differs and then notify through the virtual OnChanged. State is persisted two ways: ReadXml and
 * WriteXml map fields to attributes and child elements, while the SerializationInfo constructor
 * and GetObjectData carry the same fields by name.
 */
namespace FarPoint.Win.Chart
{
	using System;
	using System.Runtime.Serialization;
	using System.Globalization;
	using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using FarPoint.Win.Chart.Design;

    [Serializable]
	public abstract class Series : IXmlSerializable
	{
        /// <summary>
        /// Defaults applied by the parameterless constructor; several also serve as DefaultValue
        /// attribute arguments and as fallbacks in ReadXml when an attribute is absent.
        /// </summary>
        const string    Default_LabelNumberFormat = "";
        const object    Default_SeriesNameDataSource = null;
        const string    Default_SeriesNameDataField = "";
        const bool      Default_Visible = true;
        const int       Default_LegendAreaId = 0;
        const bool      Default_LabelVisible = false;
        private const bool Default_LabelNegativeRed = false;
        const Font      Default_LabelTextFont = null;
        const Fill      Default_LabelTextFill = null;
        const Line      Default_LabelBorder = null;
        const Fill      Default_LabelFill = null;
        const string    Default_LabelSeparator = ", ";
        //Rotate
        const int       Default_LabelRotationAngle = 0;
        const TextDirection Default_LabelTextDirection = TextDirection.Horizontal;
        const bool      Default_LabelContainsSeriesName = false;

        #region Private Member Variables
        string  seriesName;
        private object _seriesNameDataSource;
        string _seriesNameDataField;
        bool visible;
        int legendAreaId;
        bool labelVisible;
        private bool _labelNegativeRed;
        Font labelTextFont;
        Fill labelTextFill;
        Line labelBorder;
        Fill labelFill;
        string labelNumberFormat;
        string labelSeparator;
        /// <summary>
        /// Holds both the label rotation angle and the text direction; LabelRotationAngle and
        /// LabelTextDirection read and write through it, and runtime serialization stores it as one
        /// LabelTextLayout entry.
        /// </summary>
        private TextRotation _labelLayout;
        bool labelContainsSeriesName;
        /// <summary>
        /// Error bars indexed by point, owned by this series (created for it, cloned for it or
        /// rebound to it) and exposed through ActiveErrorBars only when ErrorBarCapacity is
        /// positive.
        /// </summary>
        internal ErrorBarCollection errorBars;
	    /// <summary>
	    /// Subscriber lists are excluded from serialization, so a deserialized series starts with
	    /// no Changed or ErrorBarsChanged listeners.
	    /// </summary>
	    [NonSerialized]private EventHandler _onChanged;
		[NonSerialized]private EventHandler _onChangedSeriesCollection;
        ILabelFormatter _labelFormatter;
        /// <summary>
        /// Name of the series element being read by ReadXml, which ReadXmlElements compares against
        /// to find the matching end tag; reset to null once reading finishes.
        /// </summary>
        private string _startXmlElement;
		#endregion Private Member Variables

        /// <summary>
        /// Number of points in the series, supplied by each concrete series type.
        /// </summary>
        public abstract int Count
        {
            get;
        }

        /// <summary>
        /// Returns null while ErrorBarCapacity is zero, as it is in this base class, so one call
        /// both tests for error bar support and yields the collection.
        /// </summary>
        internal virtual ErrorBarCollection ActiveErrorBars
        {
            get
            {
                if (ErrorBarCapacity > 0)
                {
                    return errorBars;
                }
                return null;
            }
        }

        internal virtual int ErrorBarCapacity
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Adds, keeps or removes the error bars at a point index. With hasErrorBars false, any
        /// existing bars are removed and null is returned. With true, an existing entry is reused;
        /// otherwise a new entry of type Both in direction dir is added at that index. A series
        /// without error bar capacity gets null and nothing changes.
        /// </summary>
        internal ErrorBars SetErrorBars(int index, bool hasErrorBars, ErrorBarDirection dir = ErrorBarDirection.Y)
        {
            if (ErrorBarCapacity == 0)
            {
                return null;
            }
            ErrorBars bars = errorBars[index];
            if (!hasErrorBars)
            {
                if (bars != null)
                {
                    errorBars.Remove(bars);
                }
                return null;
            }
            if (bars == null)
            {
                bars = errorBars.Add(ErrorBarType.Both, dir, index);
            }
            return bars;
        }

        /// <summary>
        /// Returns the bars stored for a point, or null when the series has no error bar capacity
        /// or that slot holds no bars.
        /// </summary>
        internal ErrorBars GetErrorBars2(int index)
        {
            if (ActiveErrorBars == null)
            {
                return null;
            }

            return errorBars[index];
        }

        #region Constructors
        /// <summary>
        /// Sets each field to its Default_ value and creates an empty error bar collection owned by
        /// this series; no data source is attached because the default source is null.
        /// </summary>
        protected Series()
        {
            seriesName = Default_SeriesName; 
            _seriesNameDataSource = Default_SeriesNameDataSource;
            _seriesNameDataField = Default_SeriesNameDataField;
            visible = Default_Visible; 
            legendAreaId = Default_LegendAreaId;
            labelVisible = Default_LabelVisible;
            _labelNegativeRed = Default_LabelNegativeRed;
            labelTextFont = Default_LabelTextFont;
            labelTextFill = Default_LabelTextFill;
            labelBorder = Default_LabelBorder;
            labelFill = Default_LabelFill;
            labelNumberFormat = Default_LabelNumberFormat;
            labelSeparator = Default_LabelSeparator;
            _labelLayout = new TextRotation(Default_LabelRotationAngle, Default_LabelTextDirection);
            labelContainsSeriesName = Default_LabelContainsSeriesName;
            _labelFormatter = null;
            this.errorBars = new ErrorBarCollection(this);
        }

        /// <summary>
        /// Copy constructor that takes every setting from series, building a new TextRotation so
        /// the two series do not share one layout object.
        /// </summary>
        protected Series(Series series)
        {
            this.seriesName = series.seriesName;
            this._seriesNameDataSource = series._seriesNameDataSource;
            this._seriesNameDataField = series._seriesNameDataField;
            this.visible = series.visible;
            this.legendAreaId = series.legendAreaId;
            this.labelVisible = series.labelVisible;
            this._labelNegativeRed = series._labelNegativeRed;
            this.labelTextFont = series.labelTextFont;
            this.labelTextFill = series.labelTextFill;
            this.labelBorder = series.labelBorder;
            this.labelFill = series.labelFill;
            this.labelNumberFormat = series.labelNumberFormat;
            this.labelSeparator = series.labelSeparator;
            this._labelLayout = new TextRotation(series.LabelRotationAngle, series.LabelTextDirection);
            // Subscribes to the copied data source's ListChanged, so the copy also raises Changed
            // when that shared list changes.
            this.AttachSeriesNameDataSource();
            this.labelContainsSeriesName = series.labelContainsSeriesName;
            // A cloneable formatter is cloned and any other is shared with the source series; in
            // both cases this series listens to the formatter's Changed event.
            if (series._labelFormatter != null)
            {
                if (series._labelFormatter is ICloneable)
                {
                    this._labelFormatter = (ILabelFormatter) ((ICloneable) series._labelFormatter).Clone();
                }
                else
                {
                    this._labelFormatter = series._labelFormatter;
                }
                this._labelFormatter.Changed += new EventHandler(this.OnLabelFormatterChanged);
            }
            // Error bars are cloned with this series as the new owner rather than shared with the
            // source.
            this.errorBars = series.errorBars.Clone(this);
        }
        #endregion Constructors

        #region Other Properties

        [DefaultValue(Default_SeriesName), ResourceKey("Series_SeriesName")]
		public virtual string SeriesName
		{
			get
			{
                // With a data source, the name is rebuilt on every read by joining the non-empty
                // strings from the data field of each item with single spaces. For items North,
                // empty and East it returns North East. Without a source it returns the literal
                // name.
                if (_seriesNameDataSource != null)
                {
                    int count = ChartHelpers.GetListCount(_seriesNameDataSource);
                    string name = "";
                    for (int i = 0; i < count; i++)
                    {
                        string tempName = ChartHelpers.GetStringFromListItem(_seriesNameDataSource, i, _seriesNameDataField);
                        if (!string.IsNullOrEmpty(tempName))
                        {
                            if (!string.IsNullOrEmpty(name))
                            {
                                name += " ";
                            }
                            name += tempName;
                        }
                    }
                    return name;
                }
                return this.seriesName; 
			}
            set
            {
                // A bound name cannot be assigned; SeriesNameDataSource must be set to null before
                // a literal name can be stored.
                if (_seriesNameDataSource != null)
                {
                    throw new NotSupportedException();
                }

                // The null check runs only for a value that differs from the current one, and
                // Changed is raised after the new name is stored.
                if (seriesName != value)
                {
                    if (value == null)
                    {
                        throw new ArgumentNullException("value");
                    }

                    seriesName = value;
                    OnChanged(EventArgs.Empty);
                }
            }
		}

        [Browsable(false), FpCategory("Category_Data")]
        [DefaultValue(Default_SeriesNameDataSource), ResourceKey("Series_SeriesNameDataSource")]
        public virtual object SeriesNameDataSource
        {
            get
            {
                return _seriesNameDataSource;
            }
            set
            {
                // Detaches from the old source before replacing it so that its ListChanged no
                // longer reaches this series. It then resets the literal name to the default and
                // attaches to the new source. A source that AsBindingList does not turn into a
                // binding list still supplies the name, but its changes are not observed.
                if (_seriesNameDataSource != value)
                {
                    DetachSeriesNameDataSource();
                    _seriesNameDataSource = value;
                    seriesName = Default_SeriesName;
                    AttachSeriesNameDataSource();
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        [Browsable(false), FpCategory("Category_Data")]
        [DefaultValue(Default_SeriesNameDataField), ResourceKey("Series_SeriesNameDataField")]
        public virtual string SeriesNameDataField
        {
            get
            {
                return _seriesNameDataField;
            }
            set
            {
                if (_seriesNameDataField != value)
                {
                    if (value == null)
                    {
                        throw new ArgumentNullException("value");
                    }

                    _seriesNameDataField = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        private void AttachSeriesNameDataSource()
        {
            System.ComponentModel.IBindingList bindList = ChartHelpers.AsBindingList(_seriesNameDataSource);
            if (bindList != null)
            {
                bindList.ListChanged += new ListChangedEventHandler(OnSeriesNameListChanged);
            }
        }

        private void DetachSeriesNameDataSource()
        {
            System.ComponentModel.IBindingList bindList = ChartHelpers.AsBindingList(_seriesNameDataSource);
            if (bindList != null)
            {
                bindList.ListChanged -= new ListChangedEventHandler(OnSeriesNameListChanged);
            }
        }

        /// <summary>
        /// Passes the ListChangedEventArgs itself on as the Changed arguments, so handlers may
        /// receive ListChangedEventArgs rather than EventArgs.Empty.
        /// </summary>
        private void OnSeriesNameListChanged(object sender, ListChangedEventArgs e)
        {
            this.OnChanged(e);
        }

        [DefaultValue(Default_Visible), ResourceKey("Series_Visible")]
        public virtual bool Visible
        {
            get
            {
                return visible; 
            }
            set
            {
                if (visible != value)
                {
                    visible = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        [DefaultValue(Default_LegendAreaId), ResourceKey("LegendAreaId")]
        public virtual int LegendAreaId
        {
            get
            {
                return this.legendAreaId;
            }
            set
            {
                // Negative ids throw ArgumentOutOfRangeException; the check runs only when the
                // value differs from the current one.
                if (legendAreaId != value)
                {
                    if (value < 0)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }
                    legendAreaId = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        [FpCategory("Category_Labels")]
        [DefaultValue(Default_LabelVisible), ResourceKey("Series_LabelVisible")]
        public virtual bool LabelVisible
        {
            get
            {
                return labelVisible; 
            }
            set
            {
                if (labelVisible != value)
                {
                    labelVisible = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        [FpCategory("Category_Labels")]
        [DefaultValue(Default_LabelNegativeRed), ResourceKey("Series_LabelNegativeRed")]
        public virtual bool LabelNegativeRed
        {
            get
            {
                return _labelNegativeRed;
            }
            set
            {
                if (_labelNegativeRed != value)
                {
                    _labelNegativeRed = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

		[FpCategory("Category_Labels")]
        [DefaultValue(Default_LabelTextFont), ResourceKey("Series_LabelTextFont")]
		public Font LabelTextFont
		{
			get
			{
				return this.labelTextFont;
			}
			set
			{
				if (this.labelTextFont != value)
				{
					this.labelTextFont = value; 
					OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Labels")]
        [DefaultValue(Default_LabelTextFill), ResourceKey("Series_LabelTextFill")]
		public Fill LabelTextFill
		{
			get
			{
				return this.labelTextFill; 
			}
			set
			{
				if (this.labelTextFill != value)
				{
					this.labelTextFill = value; 
					OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Labels")]
        [DefaultValue(Default_LabelBorder), ResourceKey("Series_LabelBorder")]
		public Line LabelBorder
		{
			get
			{
				return this.labelBorder; 
			}
			set
			{
				if (this.labelBorder != value)
				{
					this.labelBorder = value; 
					OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Labels")]
        [DefaultValue(Default_LabelFill), ResourceKey("Series_LabelFill")]
		public Fill LabelFill
		{
			get
			{
				return this.labelFill; 
			}
			set
			{
				if (this.labelFill != value)
				{
					this.labelFill = value; 
					OnChanged(EventArgs.Empty);
				}
			}
		}

        [Obsolete("Use of LabelNumberFormat is not recommended because it is being deprecated. Please use new LabelFormatter instead."), 
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never),
        FpCategory("Category_Labels"), DefaultValue(Default_LabelNumberFormat), ResourceKey("Series_LabelNumberFormat"),
        Editor(typeof(LabelNumberFormatEditor), typeof(UITypeEditor))]
		public string LabelNumberFormat
		{
			get
			{
				return this.labelNumberFormat;
			}
			set
			{
				if (this.labelNumberFormat != value)
				{
					if (value == null)
					{
						throw new ArgumentNullException("value");
					}

					this.labelNumberFormat = value;
                    // When a formatter is active and the new format is non-empty,
                    // SetLabelFormatter removes the formatter and hands the format to
                    // ILabelNumberFormat series. That path raises Changed itself, and the else
                    // branch raises it in every other case.
                    if (this.LabelFormatter != null && !string.IsNullOrEmpty(this.labelNumberFormat))
                    {
                        SetLabelFormatter(null, this.labelNumberFormat);
                    }
                    else
                    {
                        OnChanged(EventArgs.Empty);
                    }
				}
			}
		}

		[FpCategory("Category_Labels")]
        [DefaultValue(Default_LabelSeparator), ResourceKey("Series_LabelSeparator")]
		public string LabelSeparator
		{
			get
			{
				return this.labelSeparator;
			}
			set
			{
				if (this.labelSeparator != value)
				{
					if (value == null)
					{
						throw new ArgumentNullException("value");
					}

					this.labelSeparator = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

        //Rotate
        [FpCategory("Category_Labels"), ResourceKey("LabelRotationAngle"), DefaultValue(Default_LabelRotationAngle)]
        public int LabelRotationAngle
        {
            get
            {
                return _labelLayout.Angle;
            }
            set
            {
                // The virtual hook lets a derived series reject an angle before anything is
                // stored. Changed is raised only if the angle read back from the layout differs
                // from the old one.
                this.ValidateLabelRotationAngle(value);
                int old = _labelLayout.Angle;
                _labelLayout.Angle = value;
                if (old != _labelLayout.Angle)
                {
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The base implementations accept every value; derived series can override them and call
        /// CheckLabelRotationAngle or CheckLabelTextDirection to refuse unsupported values.
        /// </summary>
        internal virtual void ValidateLabelRotationAngle(int value) { }

        internal virtual void ValidateLabelTextDirection(TextDirection value) { }

        /// <summary>
        /// Throws NotSupportedException with a localized message for any direction other than
        /// Horizontal.
        /// </summary>
        internal void CheckLabelTextDirection(TextDirection value)
        {
            if (value != TextDirection.Horizontal)
            {
                throw new NotSupportedException(DefaultResources.ResourceManager.GetString("LableRotationCannotSupport"));
            }
        }

        /// <summary>
        /// Throws NotSupportedException with a localized message for any angle other than 0.
        /// </summary>
        internal void CheckLabelRotationAngle(int value)
        {
            if (value != 0)
            {
                throw new NotSupportedException(DefaultResources.ResourceManager.GetString("RotationNotSupport"));
            }
        }

        [FpCategory("Category_Labels"), ResourceKey("LabelTextDirection"), DefaultValue(Default_LabelTextDirection)]
        public TextDirection LabelTextDirection
        {
            get
            {
                return _labelLayout.Direction;
            }
            set
            {
                ValidateLabelTextDirection(value);
                TextDirection old = _labelLayout.Direction;
                _labelLayout.Direction = value;
                if (old != _labelLayout.Direction)
                {
                    OnChanged(EventArgs.Empty);
                }
            }
        }

		[FpCategory("Category_Labels")]
        [DefaultValue(Default_LabelContainsSeriesName), ResourceKey("Series_LabelContainsSeriesName")]
		public bool LabelContainsSeriesName
		{
			get
			{
				return this.labelContainsSeriesName; 
			}
			set
			{
				if (this.labelContainsSeriesName != value)
				{
					this.labelContainsSeriesName = value; 
					OnChanged(EventArgs.Empty);
				}
			}
		}
		#endregion Other Properties

		#region Methods

        #region Category OnChange/_onChanged
		/// <summary>
		/// Adds or removes a handler without locking: Interlocked.CompareExchange installs the new
		/// delegate only if _onChanged still equals the value it was built from. The loop retries
		/// otherwise, so concurrent subscriptions are not lost.
		/// </summary>
		public event EventHandler Changed
		{
			add
			{
				EventHandler prev;
				EventHandler csp = _onChanged;
				do
				{
					prev = csp;
					EventHandler next = (EventHandler) System.Delegate.Combine(prev, value);
					csp = System.Threading.Interlocked.CompareExchange(ref _onChanged, next, prev);
				}
				while (!ReferenceEquals(csp, prev));
			}
			remove
			{
				EventHandler prev;
				EventHandler csp = _onChanged;
				do
				{
					prev = csp;
					EventHandler next = (EventHandler) Delegate.Remove(prev, value);
					csp = System.Threading.Interlocked.CompareExchange(ref _onChanged, next, prev);
				}
				while (!ReferenceEquals(csp, prev));
			}
		}

		/// <summary>
		/// Central notification point reached by the property setters, the data source list handler
		/// and the formatter handler, passing this series as sender; a derived series can override
		/// it to observe every change.
		/// </summary>
		protected virtual void OnChanged(EventArgs e)
		{
			if (this._onChanged != null)
			{
				this._onChanged(this, e);
			}
		}

        /// <summary>
        /// Lets code in the assembly raise Changed with empty arguments without access to the
        /// protected OnChanged.
        /// </summary>
        internal void RaiseChanged()
        {
            this.OnChanged(EventArgs.Empty);
        }

		/// <summary>
		/// Separate notification channel for error bar changes, backed by
		/// _onChangedSeriesCollection and fired only through RaiseErrorBarsChanged; it does not
		/// raise Changed.
		/// </summary>
		internal event EventHandler ErrorBarsChanged
        {
			add
			{
				EventHandler prev;
				EventHandler csp = _onChangedSeriesCollection;
				do
				{
					prev = csp;
					EventHandler next = (EventHandler) System.Delegate.Combine(prev, value);
					csp = System.Threading.Interlocked.CompareExchange(ref _onChangedSeriesCollection, next, prev);
				}
				while (!ReferenceEquals(csp, prev));
			}
			remove
			{
				EventHandler prev;
				EventHandler csp = _onChangedSeriesCollection;
				do
				{
					prev = csp;
					EventHandler next = (EventHandler) Delegate.Remove(prev, value);
					csp = System.Threading.Interlocked.CompareExchange(ref _onChangedSeriesCollection, next, prev);
				}
				while (!ReferenceEquals(csp, prev));
			}
		}
		internal void RaiseErrorBarsChanged(EventArgs e)
		{
			if (this._onChangedSeriesCollection != null)
			{
				this._onChangedSeriesCollection(this, e);
			}
		}
		#endregion Category OnChange/_onChanged

        #region Serialization Archive
        /// <summary>
        /// Returns null, which IXmlSerializable permits; the element layout is defined by ReadXml
        /// and WriteXml.
        /// </summary>
        public virtual XmlSchema GetSchema()
        {
            return null;
        }
       
        /// <summary>
        /// Reads the attributes of the current series element, then its child elements. Visible
        /// defaults to true and LabelNegativeRed to false, and the data field, number format and
        /// separator fall back to their defaults. LegendAreaId, LabelVisible and
        /// LabelContainsSeriesName are parsed with no fallback, so a missing one throws.
        /// </summary>
        public virtual void ReadXml(XmlReader reader)
        {
            ChartHelpers.IValueConverter lineConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
            ChartHelpers.IValueConverter fillConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
            ChartHelpers.IValueConverter fontConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Font));

            this._seriesNameDataField = reader.GetAttribute("SeriesNameDataField") ?? Default_SeriesNameDataField;
            this.visible = reader.GetAttribute("Visible") == null || bool.Parse(reader.GetAttribute("Visible"));
            this.legendAreaId = int.Parse(reader.GetAttribute("LegendAreaId"));
            this.labelVisible = bool.Parse(reader.GetAttribute("LabelVisible"));
            string negativeRedText = reader.GetAttribute("LabelNegativeRed");
            _labelNegativeRed = negativeRedText != null && bool.Parse(negativeRedText);
            string fontText = reader.GetAttribute("LabelTextFont");
            if (fontText == null)
            {
                this.labelTextFont = null;
            }
            else
            {
                labelTextFont = (Font)fontConverter.FromInvariantString(fontText);
            }
            this.labelTextFill = (Fill)fillConverter.FromInvariantString(reader.GetAttribute("LabelTextFill"));
            this.labelBorder = (Line)lineConverter.FromInvariantString(reader.GetAttribute("LabelBorder"));
            this.labelFill = (Fill)fillConverter.FromInvariantString(reader.GetAttribute("LabelFill"));
            this.labelNumberFormat = reader.GetAttribute("LabelNumberFormat") ?? Default_LabelNumberFormat;
            this.labelSeparator = reader.GetAttribute("LabelSeparator") ?? Default_LabelSeparator;
            this.labelContainsSeriesName = bool.Parse(reader.GetAttribute("LabelContainsSeriesName"));
            Type textDir = typeof(TextDirection);
            string takeTextDir = reader.GetAttribute("LabelTextDirection");
            if (takeTextDir == null)
            {
                takeTextDir = TextDirection.Horizontal.ToString();
            }
            // Direction and angle go through the public properties, so the validation hooks apply
            // and Changed may be raised; a missing angle attribute keeps the current angle.
            LabelTextDirection = (TextDirection)Enum.Parse(textDir, takeTextDir);
            string strLabelRotationAngle = reader.GetAttribute("LabelRotationAngle");
            if (strLabelRotationAngle == null)
            {
                strLabelRotationAngle = LabelRotationAngle.ToString();
            }
            LabelRotationAngle = int.Parse(strLabelRotationAngle, CultureInfo.InvariantCulture.NumberFormat);
            // Records the element name before the data source is read so that ReadXmlElements can
            // stop at this element's end tag.
            _startXmlElement = reader.Name;
            // Assigning the source resets the literal name and raises Changed; the SeriesName
            // attribute is applied only when no data source was read.
            SeriesNameDataSource = ChartHelpers.ReadDataSourceXml(reader);
            if (SeriesNameDataSource == null)
            {
                this.seriesName = reader.GetAttribute("SeriesName") ?? Default_SeriesName;
            }
            // Consumes the child elements, such as LabelFormatter and ErrorBars, up to the series
            // end tag.
            this.ReadXmlElements(reader);
        }

        /// <summary>
        /// Mirrors ReadXml, writing the scalar settings as attributes and the label font, fills and
        /// border only when set. The name or its data source goes through WriteObjectXml, followed
        /// by a LabelFormatter element when one is set and then the error bar entries.
        /// </summary>
        public virtual void WriteXml(XmlWriter writer)
        {
            ChartHelpers.IValueConverter lineConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
            ChartHelpers.IValueConverter fillConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
            ChartHelpers.IValueConverter fontConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Font));

            writer.WriteAttributeString("SeriesNameDataField", this._seriesNameDataField);
            writer.WriteAttributeString("Visible", this.visible.ToString());
            writer.WriteAttributeString("LegendAreaId", this.legendAreaId.ToString());
            writer.WriteAttributeString("LabelVisible", this.labelVisible.ToString());
            if (this.labelTextFont != null)
            {
                writer.WriteAttributeString("LabelTextFont", fontConverter.ToInvariantString(this.labelTextFont));
            }
            if (this.labelTextFill != null)
            {
                writer.WriteAttributeString("LabelTextFill", fillConverter.ToInvariantString(this.labelTextFill));
            }
            if (this.labelBorder != null)
            {
                writer.WriteAttributeString("LabelBorder", lineConverter.ToInvariantString(this.labelBorder));
            }
            if (this.labelFill != null)
            {
                writer.WriteAttributeString("LabelFill", fillConverter.ToInvariantString(this.labelFill));
            }
            writer.WriteAttributeString("LabelNegativeRed", _labelNegativeRed.ToString());
            writer.WriteAttributeString("LabelNumberFormat", this.labelNumberFormat);
            writer.WriteAttributeString("LabelSeparator", this.labelSeparator);
            writer.WriteAttributeString("LabelContainsSeriesName", this.labelContainsSeriesName.ToString());
            writer.WriteAttributeString("LabelTextDirection", LabelTextDirection.ToString());
            writer.WriteAttributeString("LabelRotationAngle", LabelRotationAngle.ToString());
            ChartHelpers.WriteObjectXml(writer, SeriesNameDataSource, seriesName, "SeriesName");
            if (LabelFormatter != null)
            {
                Serializer.SerializeObjectInternal(this.LabelFormatter, "LabelFormatter", writer, false);
            }
            if (!this.errorBars.IsEmpty)
            {
                // Each stored entry is written with its slot index i, which ReadXmlElement uses to
                // put it back in the same slot; empty slots are skipped.
                for (int i = 0; i < this.errorBars.Length; i++)
                {
                    ErrorBars tempBars = this.errorBars[i];
                    if (tempBars != null)
                    {
                        tempBars.WriteXml(writer, i);
                    }
                }
            }
        }

        #region LabelFormatter

        #region Property LabelFormatter
        [FpCategory("Category_Labels"), DefaultValue(null), ResourceKey("LabelFormatter"), Editor(typeof(LabelNumberFormatEditor), typeof(UITypeEditor)), TypeConverter(typeof(ExpandableObjectConverter))]
        public ILabelFormatter LabelFormatter
        {
            get
            {
                return this._labelFormatter;
            }
            // Passes an empty format, so an ILabelNumberFormat series receives an empty
            // LabelNumberFormat whenever a different formatter is assigned.
            set
            {
                SetLabelFormatter(value, string.Empty);
            }
        }
        #endregion Property LabelFormatter

        /// <summary>
        /// Swaps the formatter only when it differs: it unhooks the old formatter's Changed, passes
        /// format to an ILabelNumberFormat series, hooks the new formatter and raises Changed.
        /// LabelNumberFormat calls it with null and the format string; the LabelFormatter setter
        /// calls it with the new formatter and an empty string.
        /// </summary>
        internal void SetLabelFormatter(ILabelFormatter value, string format)
        {
            if (this._labelFormatter != value)
            {
                if (this._labelFormatter != null)
                {
                    this._labelFormatter.Changed -= new EventHandler(this.OnLabelFormatterChanged);
                }
                if (this is ILabelNumberFormat)
                {
                    ((ILabelNumberFormat)this).LabelNumberFormat = format;
                }
                this._labelFormatter = value;
                if (this._labelFormatter != null)
                {
                    this._labelFormatter.Changed += new EventHandler(this.OnLabelFormatterChanged);
                }
                this.OnChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Re-raises any change inside the formatter as this series' Changed with empty arguments.
        /// </summary>
        private void OnLabelFormatterChanged(object sender,  EventArgs e) // handler for label formatter changed
        {
            this.OnChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Sets the field to null directly, bypassing SetLabelFormatter, so no handler is unhooked
        /// and Changed is not raised.
        /// </summary>
        private void ResetLabelFormatter()
        {
            this._labelFormatter = null;
        }

        #endregion LabelFormatter

        /// <summary>
        /// Handles one child element and returns true when it consumed it. For LabelFormatter, the
        /// class and assembly attributes are joined into a type name, and a type that is missing or
        /// does not implement ILabelFormatter is skipped. Otherwise the object read replaces
        /// LabelFormatter through its setter. An ErrorBars element is read into a new ErrorBars
        /// stored at the index it reports, but false is returned, so the caller still checks for
        /// the end tag.
        /// </summary>
        protected virtual bool ReadXmlElement(XmlReader reader)
        {
            if (reader.Name == "LabelFormatter" && reader.NodeType == XmlNodeType.Element)
            {
                string className = reader.GetAttribute("class") + "," + reader.GetAttribute("assembly");
                Type formatterType = Type.GetType(className, false);
                if (formatterType == null || !typeof(ILabelFormatter).IsAssignableFrom(formatterType))
                {
                    return true;
                }
                object val = ChartHelpers.ReadObjectFromXml(reader, className);
                if (val != null)
                {
                    LabelFormatter = (ILabelFormatter)val;
                }
                return true;
            }
            else if (reader.Name == "ErrorBars" && reader.NodeType == XmlNodeType.Element)
            {
                ErrorBars tempBars = new ErrorBars(this);
                int dropIndex;
                tempBars.ReadXml(reader, out dropIndex);
                errorBars[dropIndex] = tempBars;
            }
            return false;
        }

        /// <summary>
        /// Advances the reader until the end tag named _startXmlElement, offering each node to the
        /// virtual ReadXmlElement; a self-closing series element has no children, so the loop is
        /// skipped.
        /// </summary>
        void ReadXmlElements(XmlReader reader)
        {
            if (!reader.IsEmptyElement)
            {
                while (reader.Read())
                {
                    if (!ReadXmlElement(reader))
                    {
                        // check for exit conditions
                        if (reader.Name == _startXmlElement && reader.NodeType == XmlNodeType.EndElement)
                        {
                            break;
                        }
                    }
                }
            }
            _startXmlElement = null;
        }
        #endregion Serialization Archive

        #region Serialization Runtime
        #region Constructors
		/// <summary>
		/// Runtime deserialization matches each entry by name, so unknown names are ignored. Fields
		/// without an entry keep their CLR default, because the parameterless constructor is not
		/// chained. LabelNegativeRed tolerates a null value, and error bars are accepted under
		/// either ErrorBars or _errorBars.
		/// </summary>
		internal Series(SerializationInfo info, StreamingContext context)
		{
			SerializationInfoEnumerator siEnum = info.GetEnumerator();
			while (siEnum.MoveNext())
			{
				SerializationEntry entry = siEnum.Current;
				switch (entry.Name)
				{
					case "LabelBorder":
						this.labelBorder = (Line) entry.Value;
						break;
					case "LabelContainsSeriesName":
						this.labelContainsSeriesName = (bool) entry.Value;
						break;
					case "LabelFill":
						this.labelFill = (Fill) entry.Value;
						break;
                    case "LabelFormatter":
				        this._labelFormatter = (ILabelFormatter)entry.Value;
				        break;
					case "LabelNumberFormat":
						this.labelNumberFormat = (string) entry.Value;
						break;
					case "LabelSeparator":
						this.labelSeparator = (string) entry.Value;
						break;
					case "LabelTextFill":
						this.labelTextFill = (Fill) entry.Value;
						break;
					case "LabelTextFont":
						this.labelTextFont = (Font) entry.Value;
						break;
					case "LabelTextLayout":
						this._labelLayout = (TextRotation) entry.Value;
						break;
					case "LabelVisible":
						this.labelVisible = (bool) entry.Value;
						break;
                    case "LabelNegativeRed":
                        object negativeRed = entry.Value;
                        _labelNegativeRed = negativeRed != null && (bool)negativeRed;
                        break;
					case "LegendAreaId":
						this.legendAreaId = (int) entry.Value;
						break;
					case "SeriesName":
						this.seriesName = (string) entry.Value;
						break;
					case "SeriesNameDataField":
						this._seriesNameDataField = (string) entry.Value;
						break;
					case "SeriesNameDataSource":
						this._seriesNameDataSource = entry.Value;
						break;
					case "StartXmlElement":
						_startXmlElement = (string) entry.Value;
						break;
					case "Visible":
						this.visible = (bool) entry.Value;
						break;
                    case "ErrorBars":
                    case "_errorBars":
                        this.errorBars = entry.Value as ErrorBarCollection;
                        break;
				}
			}
            // GetObjectData omits empty error bars, so a missing collection is recreated empty
            // here; a restored collection is rebound to this series as its owner.
            if (this.errorBars == null)
            {
                this.errorBars = new ErrorBarCollection(this);
            }
            else
            {
                this.errorBars.SetSeries(this);
            }
		}
        #endregion Constructors

        #region Methods
		/// <summary>
		/// Writes the fields under the names the deserialization constructor expects; error bars
		/// are added only when non-empty, and event handlers are not written.
		/// </summary>
		internal virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("LabelBorder", this.labelBorder);
			info.AddValue("LabelContainsSeriesName", this.labelContainsSeriesName);
			info.AddValue("LabelFill", this.labelFill);
			info.AddValue("LabelFormatter", this._labelFormatter);
			info.AddValue("LabelNumberFormat", this.labelNumberFormat);
			info.AddValue("LabelSeparator", this.labelSeparator);
			info.AddValue("LabelTextFill", this.labelTextFill);
			info.AddValue("LabelTextFont", this.labelTextFont);
			info.AddValue("LabelTextLayout", this._labelLayout);
			info.AddValue("LabelVisible", this.labelVisible);
            info.AddValue("LabelNegativeRed", this._labelNegativeRed);
			info.AddValue("LegendAreaId", this.legendAreaId);
			info.AddValue("SeriesName", this.seriesName);
			info.AddValue("SeriesNameDataField", this._seriesNameDataField);
			info.AddValue("SeriesNameDataSource", this._seriesNameDataSource);
			info.AddValue("StartXmlElement", this._startXmlElement);
			info.AddValue("Visible", this.visible);
            if (this.errorBars != null && !this.errorBars.IsEmpty)
            {
                info.AddValue("_errorBars", this.errorBars);
            }
		}
        #endregion Methods
	    #endregion Serialization Runtime
        #endregion Methods

        #region Constants

        /// <summary>
        /// Default for the literal series name, also applied when a data source is assigned and
        /// when ReadXml finds no SeriesName attribute.
        /// </summary>
        private const string Default_SeriesName = "";
        #endregion Constants
    }
}
