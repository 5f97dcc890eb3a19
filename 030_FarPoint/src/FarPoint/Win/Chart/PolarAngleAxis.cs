/*
 * Holds the settings for the angular axis of a polar chart: title text, fonts, fills, lines,
 * visibility flags, unit spacing, offsets, tick lengths and text rotation. Most public setters
 * compare the new value with the stored one, reject null or out-of-range input where they check
 * it, and call OnChanged only when the value changes. The title comes either from a fixed string
 * or from a bound list whose items are joined, and a bound IBindingList is subscribed so its edits
 * also raise OnChanged. WriteXml stores the settings as attributes of a PolarAngleAxis element
 * plus an optional LabelFormatter child, and ReadXml reads that same layout back, mostly straight
 * into fields.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.ComponentModel;
using System.ComponentModel.Design;


namespace FarPoint.Win.Chart
{
	#region PolarAngleAxis

	/// <summary>
	/// Cloning goes through the copy constructor, and XML round-trips go through ReadXml and
	/// WriteXml below.
	/// </summary>
	[Serializable()]
	[TypeConverter(typeof(GenericTypeConverter<PolarAngleAxis>))]
	public class PolarAngleAxis : Axis, ICloneable, IXmlSerializable, ILabelNumberFormat
	{
		#region defaults

		/// <summary>
		/// C# allows reference-type constants only as null, so the data-source, font, fill and line
		/// defaults all mean "not set"; the constants feed both the constructor and the
		/// DefaultValue attributes.
		/// </summary>
		private const string titleDefault = "";
		private const object titleDataSourceDefault = null;
		private const string titleDataFieldDefault = "";
		private const int titleRotationAngleDefault = 0;
		private const TextDirection titleTextDirectionDefault = TextDirection.Horizontal;
		private const Font titleTextFontDefault = null;
		private const Font labelTextFontDefault = null;
		private const Fill titleTextFillDefault = null;
		private const Fill labelTextFillDefault = null;
		private const Line rulerLineDefault = null;
		private const Line majorGridLineDefault = null;
		private const Line minorGridLineDefault = null;
		private const bool titleVisibleDefault = true;
		private const bool labelVisibleDefault = true;
		private const bool rulerVisibleDefault = true;
		private const bool majorGridVisibleDefault = true;
		private const bool minorGridVisibleDefault = false;
		private const bool majorTickVisibleDefault = true;
		private const bool minorTickVisibleDefault = false;
		private const bool reverseDefault = false;
		private const bool autoMajorUnitDefault = true;
		private const bool autoMinorUnitDefault = true;
		private const bool autoLabelUnitDefault = true;
		/// <summary>
		/// A major step of 15, minor steps of 5 and a label every 15, in the axis's own value
		/// units.
		/// </summary>
		private const double majorUnitDefault = 15;
		private const double minorUnitDefault = 5;
		private const double labelUnitDefault = 15;
		/// <summary>
		/// The setters below accept offsets from 0 to 1584 and tick lengths above 0 up to 72.
		/// </summary>
		private const float titleOffsetDefault = 13.5f;
		private const float labelOffsetDefault = 4.5f;
		private const float rulerOffsetDefault = 0;
		private const float majorTickLengthDefault = 4.5f;
		private const float minorTickLengthDefault = 3f;
		private const string labelNumberFormatDefault = "";
		private const int labelRotationAngleDefault = 0;
		private const TextDirection labelTextDirectionDefault = TextDirection.Horizontal;
		
		#endregion

		#region properties

		/// <summary>
		/// title is the fixed text, used only while titleDataSource is null.
		/// </summary>
		private string title;
		private object titleDataSource;
		private string titleDataField;
		private Font titleTextFont;
		private Font labelTextFont;
		private Fill titleTextFill;
		private Fill labelTextFill;
		private Line rulerLine;
		private Line majorGridLine;
		private Line minorGridLine;
		private bool titleVisible;
		private bool labelVisible;
		private bool rulerVisible;
		private bool majorGridVisible;
		private bool minorGridVisible;
		private bool majorTickVisible;
		private bool minorTickVisible;
		private bool reverse;
		private bool autoMajorUnit;
		private bool autoMinorUnit;
		private bool autoLabelUnit;
		private double majorUnit;
		private double minorUnit;
		private double labelUnit;
		private float titleOffset;
		private float labelOffset;
		private float rulerOffset;
		private float majorTickLength;
		private float minorTickLength;
		private string labelNumberFormat;
		/// <summary>
		/// Each TextRotation holds an angle and a direction; the rotation and direction properties
		/// read and write through these objects rather than through separate fields.
		/// </summary>
		private TextRotation _labelTextInfo;
		private TextRotation titleTextInfo;

		#endregion

		#region constructors

		/// <summary>
		/// Starts every field from its matching constant, so a new axis matches the defaults above;
		/// only the two TextRotation objects are built fresh.
		/// </summary>
		public PolarAngleAxis() : base() {
			title = titleDefault;
			titleDataSource = titleDataSourceDefault;
			titleDataField = titleDataFieldDefault;
			titleTextFont = titleTextFontDefault;
			labelTextFont = labelTextFontDefault;
			titleTextFill = titleTextFillDefault;
			labelTextFill = labelTextFillDefault;
			rulerLine = rulerLineDefault;
			majorGridLine = majorGridLineDefault;
			minorGridLine = minorGridLineDefault;
			titleVisible = titleVisibleDefault;
			labelVisible = labelVisibleDefault;
			rulerVisible = rulerVisibleDefault;
			majorGridVisible = majorGridVisibleDefault;
			minorGridVisible = minorGridVisibleDefault;
			majorTickVisible = majorTickVisibleDefault;
			minorTickVisible = minorTickVisibleDefault;
			reverse = reverseDefault;
			autoMajorUnit = autoMajorUnitDefault;
			autoMinorUnit = autoMinorUnitDefault;
			autoLabelUnit = autoLabelUnitDefault;
			majorUnit = majorUnitDefault;
			minorUnit = minorUnitDefault;
			labelUnit = labelUnitDefault;
			titleOffset = titleOffsetDefault;
			labelOffset = labelOffsetDefault;
			rulerOffset = rulerOffsetDefault;
			majorTickLength = majorTickLengthDefault;
			minorTickLength = minorTickLengthDefault;
			labelNumberFormat = labelNumberFormatDefault;
			titleTextInfo = new TextRotation(titleRotationAngleDefault, titleTextDirectionDefault);
			_labelTextInfo = new TextRotation(labelRotationAngleDefault, labelTextDirectionDefault);
		}

		/// <summary>
		/// Copies each field from the source; Font objects are shared by reference, while the two
		/// TextRotation objects are rebuilt from the source's angle and direction. The closing
		/// RegisterTitleDataSource subscribes this copy to the same bound list, so edits to that
		/// list raise OnChanged on the copy as well.
		/// </summary>
		public PolarAngleAxis(PolarAngleAxis axis)
			: base(axis) {
			title = axis.title;
			titleDataSource = axis.titleDataSource;
			titleDataField = axis.titleDataField;
			titleTextFont = axis.titleTextFont;
			labelTextFont = axis.labelTextFont;
			titleTextFill = axis.titleTextFill;
			labelTextFill = axis.labelTextFill;
			rulerLine = axis.rulerLine;
			majorGridLine = axis.majorGridLine;
			minorGridLine = axis.minorGridLine;
			titleVisible = axis.titleVisible;
			labelVisible = axis.labelVisible;
			rulerVisible = axis.rulerVisible;
			majorGridVisible = axis.majorGridVisible;
			minorGridVisible = axis.minorGridVisible;
			majorTickVisible = axis.majorTickVisible;
			minorTickVisible = axis.minorTickVisible;
			reverse = axis.reverse;
			autoMajorUnit = axis.autoMajorUnit;
			autoMinorUnit = axis.autoMinorUnit;
			autoLabelUnit = axis.autoLabelUnit;
			majorUnit = axis.majorUnit;
			minorUnit = axis.minorUnit;
			labelUnit = axis.labelUnit;
			titleOffset = axis.titleOffset;
			labelOffset = axis.labelOffset;
			rulerOffset = axis.rulerOffset;
			majorTickLength = axis.majorTickLength;
			minorTickLength = axis.minorTickLength;
			labelNumberFormat = axis.labelNumberFormat;
			titleTextInfo = new TextRotation(axis.TitleRotationAngle, axis.TitleTextDirection);
			_labelTextInfo = new TextRotation(axis.LabelRotationAngle, axis.LabelTextDirection);
			RegisterTitleDataSource();
		}

		#endregion

		/// <summary>
		/// Uses the copy constructor, so the clone also listens to the same title data source.
		/// </summary>
		public object Clone() {
			return new PolarAngleAxis(this);
		}

		#region Title properties

		[FpCategory("Category_Title")]
		[DefaultValue(titleDefault)]
		[ResourceKey("Title")]
		public string Title {
			// While a data source is bound, the stored title is ignored: each list item's
			// titleDataField value is read and the non-empty ones are joined with single spaces.
			// Example: items giving "Wind", "" and "Speed" yield "Wind Speed"; an empty list
			// yields "".
			get {
				if (titleDataSource != null) {
					int count = ChartHelpers.GetListCount(titleDataSource);
					string retvalue = "";
					for (int i = 0; i < count; i++) {
						string val = ChartHelpers.GetStringFromListItem(titleDataSource, i, titleDataField);
						if (!string.IsNullOrEmpty(val)) {
							if (!string.IsNullOrEmpty(retvalue)) {
								retvalue += " ";
							}
							retvalue += val;
						}
					}
					return retvalue;
				}
				return title;
			}
			// The bound-source check runs before the equality test, so any assignment throws
			// NotSupportedException while a source is set, even of the current text. title is
			// never assigned null, so a null value always differs and reaches the
			// ArgumentNullException.
			set {
				if (titleDataSource != null) {
					throw new NotSupportedException();
				}
				if (title != value) {
					if (value == null) {
						throw new ArgumentNullException("value");
					}
					title = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		[Browsable(false)]
		[FpCategory("Category_Title")]
		[DefaultValue(titleDataSourceDefault)]
		[ResourceKey("TitleDataSource")]
		public object TitleDataSource {
			get { return titleDataSource; }
			// Comparison is by reference. The old list is unsubscribed before the field is
			// replaced; otherwise it would keep raising OnChanged on this axis. The stored title
			// is cleared, so after unbinding the getter returns "" rather than the text set before
			// binding.
			set {
				if (titleDataSource != value) {
					UnRegisterTitleDataSource();
					titleDataSource = value;
					title = titleDefault;
					RegisterTitleDataSource();
					OnChanged(EventArgs.Empty);
				}
			}
		}
		

		[Browsable(false)]
		[FpCategory("Category_Title")]
		[DefaultValue(titleDataFieldDefault)]
		[ResourceKey("TitleDataField")]
		public string TitleDataField {
			get { return titleDataField; }
			// The subscription depends on the source, not the field, so changing the field only
			// notifies. Null is rejected whenever it is assigned, because the stored field is
			// never null.
			set {
				if (titleDataField != value) {
					if (value == null) {
						throw new ArgumentNullException("value");
					}
					titleDataField = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

        [DefaultValue(titleRotationAngleDefault)]
		[FpCategory("Category_Title")]
		[ResourceKey("TitleRotationAngle")]
		public int TitleRotationAngle {
			get { return titleTextInfo.Angle; }
			// The angle is read back after assignment and compared with the old one, so OnChanged
			// fires only if TextRotation now holds a different angle.
			set {
                int oldValue = this.titleTextInfo.Angle;
                this.titleTextInfo.Angle = value;
                if (oldValue != this.titleTextInfo.Angle) { this.OnChanged(EventArgs.Empty); }
			}
		}

		[DefaultValue(titleTextDirectionDefault)]
		[FpCategory("Category_Title")]
		[ResourceKey("TitleTextDirection")]
		public TextDirection TitleTextDirection {
			get { return titleTextInfo.Direction; }
			// Same read-back comparison as the angle, applied to the direction.
			set {
				TextDirection oldValue = this.titleTextInfo.Direction;
				this.titleTextInfo.Direction = value;
                if (oldValue != this.titleTextInfo.Direction) { this.OnChanged(EventArgs.Empty); } 
			}
		}

		/// <summary>
		/// When the helper yields no IBindingList for the source, no handler is attached and edits
		/// to that source raise no OnChanged from here.
		/// </summary>
		private void RegisterTitleDataSource() {
			IBindingList bl = ChartHelpers.AsBindingList(this.titleDataSource);
			if (bl != null) {
				bl.ListChanged += ItemsListChanged;
			}
		}

		/// <summary>
		/// Looks the list up from titleDataSource, so it must run before that field is replaced.
		/// </summary>
		private void UnRegisterTitleDataSource() {
			IBindingList bl = ChartHelpers.AsBindingList(this.titleDataSource);
			if (bl != null) {
				bl.ListChanged -= ItemsListChanged;
			}
		}

		/// <summary>
		/// Every list change is forwarded as a plain change notification, since any edit may alter
		/// the joined title.
		/// </summary>
		private void ItemsListChanged(object sender, ListChangedEventArgs e) {
			this.OnChanged(EventArgs.Empty);
		}

		[FpCategory("Category_Title")]
		[DefaultValue(titleTextFontDefault)]
		[ResourceKey("TitleTextFont")]
		public Font TitleTextFont {
			get { return titleTextFont; }
			set {
				// System.Drawing.Font does not overload !=, so this is a reference comparison:
				// assigning an equal but distinct Font still raises OnChanged.
				if (this.titleTextFont != value) {
					titleTextFont = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Labels")]
		[DefaultValue(labelTextFontDefault)]
		[ResourceKey("LabelTextFont")]
		public Font LabelTextFont {
			get { return labelTextFont; }
			set {
				if (this.labelTextFont != value) {
					labelTextFont = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Title")]
		[DefaultValue(titleTextFillDefault)]
		[ResourceKey("TitleTextFill")]
		public Fill TitleTextFill {
			get { return titleTextFill; }
			set {
				if (this.titleTextFill != value) {
					titleTextFill = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Labels")]
		[DefaultValue(labelTextFillDefault)]
		[ResourceKey("LabelTextFill")]
		public Fill LabelTextFill {
			get { return labelTextFill; }
			set {
				if (this.labelTextFill != value) {
					labelTextFill = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Ruler")]
		[DefaultValue(rulerLineDefault)]
		[ResourceKey("RulerLine")]
		public Line RulerLine {
			get { return rulerLine; }
			set {
				if (this.rulerLine != value) {
					rulerLine = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Gridlines")]
		[DefaultValue(majorGridLineDefault)]
		[ResourceKey("MajorGridLine")]
		public Line MajorGridLine {
			get { return majorGridLine; }
			set {
				if (this.majorGridLine != value) {
					majorGridLine = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Gridlines")]
		[DefaultValue(minorGridLineDefault)]
		[ResourceKey("MinorGridLine")]
		public Line MinorGridLine {
			get { return minorGridLine; }
			set {
				if (this.minorGridLine != value) {
					minorGridLine = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// The visibility flags follow one pattern: store the value and notify only when it
		/// changes.
		/// </summary>
		[FpCategory("Category_Title")]
		[DefaultValue(titleVisibleDefault)]
		[ResourceKey("TitleVisible")]
		public bool TitleVisible {
			get { return titleVisible; }
			set {
				if (this.titleVisible != value) {
					titleVisible = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Labels")]
		[DefaultValue(labelVisibleDefault)]
		[ResourceKey("LabelVisible")]
		public bool LabelVisible {
			get { return labelVisible; }
			set {
				if (this.labelVisible != value) {
					labelVisible = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Ruler")]
		[DefaultValue(rulerVisibleDefault)]
		[ResourceKey("RulerVisible")]
		public bool RulerVisible {
			get { return rulerVisible; }
			set {
				if (this.rulerVisible != value) {
					rulerVisible = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}


		[FpCategory("Category_Gridlines")]
		[DefaultValue(majorGridVisibleDefault)]
		[ResourceKey("MajorGridVisible")]
		public bool MajorGridVisible {
			get { return majorGridVisible; }
			set {
				if (this.majorGridVisible != value) {
					majorGridVisible = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Gridlines")]
		[DefaultValue(minorGridVisibleDefault)]
		[ResourceKey("MinorGridVisible")]
		public bool MinorGridVisible {
			get { return minorGridVisible; }
			set {
				if (this.minorGridVisible != value) {
					minorGridVisible = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Ticks")]
		[DefaultValue(majorTickVisibleDefault)]
		[ResourceKey("MajorTickVisible")]
		public bool MajorTickVisible {
			get { return majorTickVisible; }
			set {
				if (this.majorTickVisible != value) {
					majorTickVisible = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Ticks")]
		[DefaultValue(minorTickVisibleDefault)]
		[ResourceKey("MinorTickVisible")]
		public bool MinorTickVisible {
			get { return minorTickVisible; }
			set {
				if (this.minorTickVisible != value) {
					minorTickVisible = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Scale")]
		[DefaultValue(reverseDefault)]
		[ResourceKey("Reverse")]
		public bool Reverse {
			get { return reverse; }
			set {
				if (this.reverse != value) {
					reverse = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// The Auto flags are stored and notified like the visibility flags; setting them leaves
		/// MajorUnit, MinorUnit and LabelUnit as they are.
		/// </summary>
		[FpCategory("Category_Scale")]
		[DefaultValue(autoMajorUnitDefault)]
		[ResourceKey("AutoMajorUnit")]
		public bool AutoMajorUnit {
			get { return autoMajorUnit; }
			set {
				if (this.autoMajorUnit != value) {
					autoMajorUnit = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Scale")]
		[DefaultValue(autoMinorUnitDefault)]
		[ResourceKey("AutoMinorUnit")]
		public bool AutoMinorUnit {
			get { return autoMinorUnit; }
			set {
				if (this.autoMinorUnit != value) {
					autoMinorUnit = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Labels")]
		[DefaultValue(autoLabelUnitDefault)]
		[ResourceKey("AutoLabelUnit")]
		public bool AutoLabelUnit {
			get { return autoLabelUnit; }
			set {
				if (this.autoLabelUnit != value) {
					autoLabelUnit = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Scale")]
		[DefaultValue(majorUnitDefault)]
		[ResourceKey("MajorUnit")]
		public double MajorUnit {
			get { return majorUnit; }
			set {
				if (this.majorUnit != value) {
					// Accepted range is above 0 up to double.MaxValue: 0, negatives, NaN (all
					// comparisons with NaN are false) and positive infinity throw. The check runs
					// only for a new value, so reassigning the current one never throws.
					if (!(0 < value && value <= double.MaxValue)) {
						throw new ArgumentOutOfRangeException("value");
					}
					majorUnit = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Scale")]
		[DefaultValue(minorUnitDefault)]
		[ResourceKey("MinorUnit")]
		public double MinorUnit {
			get { return minorUnit; }
			set {
				if (this.minorUnit != value) {
					// Same rule as MajorUnit: the value must lie above 0 and at most
					// double.MaxValue.
					if (!(0 < value && value <= double.MaxValue)) {
						throw new ArgumentOutOfRangeException("value");
					}
					minorUnit = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Labels")]
		[DefaultValue(labelUnitDefault)]
		[ResourceKey("LabelUnit")]
		public double LabelUnit {
			get { return labelUnit; }
			set {
				if (this.labelUnit != value) {
					// Same range as MajorUnit and MinorUnit.
					if (!(0 < value && value <= double.MaxValue)) {
						throw new ArgumentOutOfRangeException("value");
					}
					labelUnit = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Title")]
		[ResourceKey("TitleOffset")]
		public float TitleOffset {
			get { return titleOffset; }
			set {
				// Range 0 to 1584 inclusive, checked only for a new value. A changed value marks
				// the title layout manual through the _titleManualLayout field before notifying;
				// assigning the current value instead sets the TitleManualLayout property and
				// makes no OnChanged call here.
				if (this.titleOffset != value) {
					if (!(0 <= value && value <= 1584f)) {
						throw new ArgumentOutOfRangeException("value");
					}
					titleOffset = value;
					this._titleManualLayout = true;
					OnChanged(EventArgs.Empty);
				}
				else {
					TitleManualLayout = true;
				}
			}
		}

		/// <summary>
		/// TitleOffset has no DefaultValue attribute; the designer's ShouldSerialize convention
		/// uses this method instead, so the offset is persisted only while the title layout is
		/// manual.
		/// </summary>
		private bool ShouldSerializeTitleOffset() {
			return this.TitleManualLayout;
		}

		[FpCategory("Category_Labels")]
		[DefaultValue(labelOffsetDefault)]
		[ResourceKey("LabelOffset")]
		public float LabelOffset {
			get { return labelOffset; }
			set {
				if (this.labelOffset != value) {
					// Zero is allowed for offsets, unlike the unit and tick-length setters; 1584
					// is the inclusive upper bound.
					if (!(0 <= value && value <= 1584f)) {
						throw new ArgumentOutOfRangeException("value");
					}
					labelOffset = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Ruler")]
		[DefaultValue(rulerOffsetDefault)]
		[ResourceKey("RulerOffset")]
		public float RulerOffset {
			get { return rulerOffset; }
			set {
				if (this.rulerOffset != value) {
					if (!(0 <= value && value <= 1584f)) {
						throw new ArgumentOutOfRangeException("value");
					}
					rulerOffset = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Ticks")]
		[DefaultValue(majorTickLengthDefault)]
		[ResourceKey("MajorTickLength")]
		public float MajorTickLength {
			get { return majorTickLength; }
			set {
				if (this.majorTickLength != value) {
					// Range above 0 up to 72, so a zero length throws, unlike the offsets.
					if (!(0 < value && value <= 72f)) {
						throw new ArgumentOutOfRangeException("value");
					}
					majorTickLength = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Ticks")]
		[DefaultValue(minorTickLengthDefault)]
		[ResourceKey("MinorTickLength")]
		public float MinorTickLength {
			get { return minorTickLength; }
			set {
				if (this.minorTickLength != value) {
					// Same range as MajorTickLength.
					if (!(0 < value && value <= 72f)) {
						throw new ArgumentOutOfRangeException("value");
					}
					minorTickLength = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		[Obsolete("Use of LabelNumberFormat is not recommended because it is being deprecated. Please use new LabelFormatter instead.")]
		[Browsable(false)]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		[FpCategory("Category_Labels")]
		[DefaultValue(labelNumberFormatDefault)]
		[ResourceKey("LabelNumberFormat")]
		[Editor(typeof(FarPoint.Win.Chart.Design.LabelNumberFormatEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string LabelNumberFormat {
			get { return labelNumberFormat; }
			set {
				// Null is rejected whenever it is assigned, since the stored format is never null.
				if (labelNumberFormat != value) {
					if (value == null) {
						throw new ArgumentNullException("value");
					}
					labelNumberFormat = value;
					// When a LabelFormatter already exists and the new format is non-empty, the
					// format is handed to SetLabelFormatter and this setter makes no OnChanged
					// call itself; clearing the format, or setting one while no formatter exists,
					// only notifies.
					if (LabelFormatter != null && !string.IsNullOrEmpty(labelNumberFormat)) {
						SetLabelFormatter(null, labelNumberFormat);
					}
					else {
						OnChanged(EventArgs.Empty);
					}
				}
			}
		}
		
		[FpCategory("Category_Labels")]
		[DefaultValue(labelRotationAngleDefault)]
		[ResourceKey("LabelRotationAngle")]
		public int LabelRotationAngle {
			get { return _labelTextInfo.Angle; }
			set {
                // Same read-back comparison as TitleRotationAngle, for the label angle.
                int oldValue = this._labelTextInfo.Angle;
                this._labelTextInfo.Angle = value;
                if (oldValue != this._labelTextInfo.Angle) { this.OnChanged(EventArgs.Empty); }
			}
		}

		[FpCategory("Category_Labels")]
		[DefaultValue(labelTextDirectionDefault)]
		[ResourceKey("LabelTextDirection")]
		public TextDirection LabelTextDirection {
			get { return _labelTextInfo.Direction; }
			set {
				TextDirection oldValue = this._labelTextInfo.Direction;
				this._labelTextInfo.Direction = value;
                if (oldValue != this._labelTextInfo.Direction) { this.OnChanged(EventArgs.Empty); } 
			}
		}

		#endregion properties

		#region serialize


		/// <summary>
		/// This method is reserved and should not be used. When implementing the IXmlSerializable interface, 
		/// you should return null from this method, and instead, if specifying a custom schema is required, 
		/// apply the XmlSchemaProviderAttribute to the class.
		/// </summary>
		public XmlSchema GetSchema() {
			return null;
		}

		/// <summary>
		/// Reads the attribute layout that WriteXml writes. Most values go straight into fields,
		/// bypassing the setters' range checks and OnChanged; the text directions, rotation angles
		/// and TitleDataSource are set through their properties instead, so they may raise
		/// OnChanged and subscribe a bound list.
		/// </summary>
		public void ReadXml(XmlReader reader) {
			// Each converter is created once and reused for every attribute of its type.
			ChartHelpers.IValueConverter lineEntry = ChartHelpers.ValueConverters.CreateValueConverter(typeof(FarPoint.Win.Chart.Line));
			ChartHelpers.IValueConverter fillEntry = ChartHelpers.ValueConverters.CreateValueConverter(typeof(FarPoint.Win.Chart.Fill));
			ChartHelpers.IValueConverter fontEntry = ChartHelpers.ValueConverters.CreateValueConverter(typeof(System.Drawing.Font));
			ChartHelpers.IValueConverter floatEntry = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));
            ChartHelpers.IValueConverter doubleEntry = ChartHelpers.ValueConverters.CreateValueConverter(typeof(double));

			titleDataField = reader.GetAttribute("TitleDataField") ?? titleDataFieldDefault;
			// A missing font attribute restores the null default, matching WriteXml, which leaves
			// out null fonts.
			string text = reader.GetAttribute("TitleTextFont");
			if (text == null) {
				titleTextFont = titleTextFontDefault;
			}
			else {
				titleTextFont = (Font)fontEntry.FromInvariantString(text);
			}
			text = reader.GetAttribute("LabelTextFont");
			if (text == null) {
				labelTextFont = labelTextFontDefault;
			}
			else {
				labelTextFont = (Font)fontEntry.FromInvariantString(text);
			}
			// Fills and lines pass the raw attribute, which is null when WriteXml left it out,
			// straight to the converter, so that case is handled by the converter.
			titleTextFill = (Fill)fillEntry.FromInvariantString(reader.GetAttribute("TitleTextFill"));
			labelTextFill = (Fill)fillEntry.FromInvariantString(reader.GetAttribute("LabelTextFill"));
			rulerLine = (Line)lineEntry.FromInvariantString(reader.GetAttribute("RulerLine"));
			majorGridLine = (Line)lineEntry.FromInvariantString(reader.GetAttribute("MajorGridLine"));
			minorGridLine = (Line)lineEntry.FromInvariantString(reader.GetAttribute("MinorGridLine"));
			// bool.Parse reads the "True"/"False" text WriteXml writes, ignoring case, but throws
			// ArgumentNullException when the attribute is missing, so these attributes must be
			// present.
			titleVisible = bool.Parse(reader.GetAttribute("TitleVisible"));
			labelVisible = bool.Parse(reader.GetAttribute("LabelVisible"));
			rulerVisible = bool.Parse(reader.GetAttribute("RulerVisible"));
			majorGridVisible = bool.Parse(reader.GetAttribute("MajorGridVisible"));
			minorGridVisible = bool.Parse(reader.GetAttribute("MinorGridVisible"));
			majorTickVisible = bool.Parse(reader.GetAttribute("MajorTickVisible"));
			minorTickVisible = bool.Parse(reader.GetAttribute("MinorTickVisible"));
			reverse = bool.Parse(reader.GetAttribute("Reverse"));
			autoMajorUnit = bool.Parse(reader.GetAttribute("AutoMajorUnit"));
			autoMinorUnit = bool.Parse(reader.GetAttribute("AutoMinorUnit"));
			autoLabelUnit = bool.Parse(reader.GetAttribute("AutoLabelUnit"));
            // Numbers go through the invariant converters, matching WriteXml, so a file written
            // under one culture reads the same under another.
            majorUnit = (double)doubleEntry.FromInvariantString(reader.GetAttribute("MajorUnit"));
            minorUnit = (double)doubleEntry.FromInvariantString(reader.GetAttribute("MinorUnit"));
            labelUnit = (double)doubleEntry.FromInvariantString(reader.GetAttribute("LabelUnit"));
			titleOffset = (float)floatEntry.FromInvariantString(reader.GetAttribute("TitleOffset"));
			labelOffset = (float)floatEntry.FromInvariantString(reader.GetAttribute("LabelOffset"));
			rulerOffset = (float)floatEntry.FromInvariantString(reader.GetAttribute("RulerOffset"));
			majorTickLength = (float)floatEntry.FromInvariantString(reader.GetAttribute("MajorTickLength"));
			minorTickLength = (float)floatEntry.FromInvariantString(reader.GetAttribute("MinorTickLength"));
			// Falls back to "" so the stored format stays non-null, as the LabelNumberFormat
			// setter expects.
			labelNumberFormat = reader.GetAttribute("LabelNumberFormat") ?? labelNumberFormatDefault;
			Type enumType = typeof(Chart.TextDirection);
			string strLabelTextDirection = reader.GetAttribute("LabelTextDirection");
			// Enum.Parse here is case-sensitive and expects the member name that ToString wrote; a
			// missing attribute falls back to the default direction.
			if (strLabelTextDirection == null) {
				strLabelTextDirection = labelTextDirectionDefault.ToString();
			}
			LabelTextDirection = (Chart.TextDirection)Enum.Parse(enumType, strLabelTextDirection);

			string strLabelRotationAngle = reader.GetAttribute("LabelRotationAngle");
			// A missing angle keeps the current LabelRotationAngle, not the constant default, by
			// parsing its own text back.
			if (strLabelRotationAngle == null) {
				strLabelRotationAngle = LabelRotationAngle.ToString();
			}
			LabelRotationAngle = int.Parse(strLabelRotationAngle, NumberFormatInfo.InvariantInfo);

			Type enumType2 = typeof(Chart.TextDirection);
			string strTitleTextDirection = reader.GetAttribute("TitleTextDirection");
			if (strTitleTextDirection == null) {
				strTitleTextDirection = titleTextDirectionDefault.ToString();
			}
			TitleTextDirection = (Chart.TextDirection)Enum.Parse(enumType2, strTitleTextDirection);

			string strTitleRotationAngle = reader.GetAttribute("TitleRotationAngle");
			if (strTitleRotationAngle == null) {
				strTitleRotationAngle = TitleRotationAngle.ToString();
			}
			TitleRotationAngle = int.Parse(strTitleRotationAngle, NumberFormatInfo.InvariantInfo);

            // Setting the property unsubscribes any earlier list, clears title and subscribes the
            // new source; the Title attribute is read only afterwards, and only when no source
            // came back, so that clearing does not wipe it.
            TitleDataSource = ChartHelpers.ReadDataSourceXml(reader);
			if (titleDataSource == null) {
				title = reader.GetAttribute("Title") ?? titleDefault;
			}
			// A self-closing element has no content or end tag, so the loop is skipped.
			if (!reader.IsEmptyElement) {
				// Scans child nodes until the PolarAngleAxis end tag, passing over anything that
				// is not a LabelFormatter element.
				while (reader.Read()) {
					if (reader.Name == "LabelFormatter" && reader.NodeType == XmlNodeType.Element) {
						// Builds the type name from the class and assembly attributes, for example
						// "Lib.MyFormatter" and "Lib" give "Lib.MyFormatter,Lib"; the object is
						// read only if that name resolves to an ILabelFormatter type.
						string type = reader.GetAttribute("class") + "," + reader.GetAttribute("assembly");
						object item = IsLabelFormatterType(type) ? ChartHelpers.ReadObjectFromXml(reader, type) : null;
						if (item != null) {
							LabelFormatter = (ILabelFormatter)item;
						}
						// ReadObjectFromXml may have moved the reader, so the end tag is checked
						// here as well, letting the loop stop if the reader now sits on the
						// closing PolarAngleAxis tag.
						if (reader.Name == "PolarAngleAxis" && reader.NodeType == XmlNodeType.EndElement) {
							break;
						}
					}
					else if (reader.Name == "PolarAngleAxis" && reader.NodeType == XmlNodeType.EndElement) {
						break;
					}
				}
			}
		}

		/// <summary>
		/// Type.GetType with throwOnError false gives null for a name it cannot find, which returns
		/// false here; otherwise the type must implement or derive from ILabelFormatter.
		/// </summary>
		private static bool IsLabelFormatterType(string typeName) {
			Type t = Type.GetType(typeName, false);
			return t != null && typeof(ILabelFormatter).IsAssignableFrom(t);
		}

		/// <summary>
		/// Writes one PolarAngleAxis element, whose name ReadXml uses to find its end tag. All
		/// attributes written here come before the LabelFormatter child, since XmlWriter takes
		/// attributes only before an element's child content.
		/// </summary>
		public void WriteXml(XmlWriter writer) {
			writer.WriteStartElement("PolarAngleAxis");
			ChartHelpers.IValueConverter lineEntry = ChartHelpers.ValueConverters.CreateValueConverter(typeof(FarPoint.Win.Chart.Line));
			ChartHelpers.IValueConverter fillEntry = ChartHelpers.ValueConverters.CreateValueConverter(typeof(FarPoint.Win.Chart.Fill));
			ChartHelpers.IValueConverter fontEntry = ChartHelpers.ValueConverters.CreateValueConverter(typeof(System.Drawing.Font));
			ChartHelpers.IValueConverter floatEntry = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));
            ChartHelpers.IValueConverter doubleEntry = ChartHelpers.ValueConverters.CreateValueConverter(typeof(double));

			writer.WriteAttributeString("TitleDataField", titleDataField);
			// Null fonts, fills and lines are left out; ReadXml turns a missing font back into
			// null.
			if (titleTextFont != null) {
				writer.WriteAttributeString("TitleTextFont", fontEntry.ToInvariantString(titleTextFont));
			}
			if (labelTextFont != null) {
				writer.WriteAttributeString("LabelTextFont", fontEntry.ToInvariantString(labelTextFont));
			}
			if (titleTextFill != null) {
				writer.WriteAttributeString("TitleTextFill", fillEntry.ToInvariantString(titleTextFill));
			}
			if (labelTextFill != null) {
				writer.WriteAttributeString("LabelTextFill", fillEntry.ToInvariantString(labelTextFill));
			}
			if (rulerLine != null) {
				writer.WriteAttributeString("RulerLine", lineEntry.ToInvariantString(rulerLine));
			}
			if (majorGridLine != null) {
				writer.WriteAttributeString("MajorGridLine", lineEntry.ToInvariantString(majorGridLine));
			}
			if (minorGridLine != null) {
				writer.WriteAttributeString("MinorGridLine", lineEntry.ToInvariantString(minorGridLine));
			}
			// bool.ToString gives "True" or "False", which bool.Parse in ReadXml reads back; these
			// are written every time because ReadXml requires them.
			writer.WriteAttributeString("TitleVisible", titleVisible.ToString());
			writer.WriteAttributeString("LabelVisible", labelVisible.ToString());
			writer.WriteAttributeString("RulerVisible", rulerVisible.ToString());
			writer.WriteAttributeString("MajorGridVisible", majorGridVisible.ToString());
			writer.WriteAttributeString("MinorGridVisible", minorGridVisible.ToString());
			writer.WriteAttributeString("MajorTickVisible", majorTickVisible.ToString());
			writer.WriteAttributeString("MinorTickVisible", minorTickVisible.ToString());
			writer.WriteAttributeString("Reverse", reverse.ToString());
			writer.WriteAttributeString("AutoMajorUnit", autoMajorUnit.ToString());
			writer.WriteAttributeString("AutoMinorUnit", autoMinorUnit.ToString());
			writer.WriteAttributeString("AutoLabelUnit", autoLabelUnit.ToString());
            writer.WriteAttributeString("MajorUnit", doubleEntry.ToInvariantString(majorUnit));
            writer.WriteAttributeString("MinorUnit", doubleEntry.ToInvariantString(minorUnit));
            writer.WriteAttributeString("LabelUnit", doubleEntry.ToInvariantString(labelUnit));
			writer.WriteAttributeString("TitleOffset", floatEntry.ToInvariantString(titleOffset));
			writer.WriteAttributeString("LabelOffset", floatEntry.ToInvariantString(labelOffset));
			writer.WriteAttributeString("RulerOffset", floatEntry.ToInvariantString(rulerOffset));
			writer.WriteAttributeString("MajorTickLength", floatEntry.ToInvariantString(majorTickLength));
			writer.WriteAttributeString("MinorTickLength", floatEntry.ToInvariantString(minorTickLength));
			// The format is never null, so the attribute is written every time, "" included.
			writer.WriteAttributeString("LabelNumberFormat", labelNumberFormat);
			writer.WriteAttributeString("LabelTextDirection", LabelTextDirection.ToString());
			// Angles use the invariant culture to match the invariant int.Parse in ReadXml.
			writer.WriteAttributeString("LabelRotationAngle", LabelRotationAngle.ToString(CultureInfo.InvariantCulture));
			writer.WriteAttributeString("TitleTextDirection", TitleTextDirection.ToString());
			writer.WriteAttributeString("TitleRotationAngle", TitleRotationAngle.ToString(CultureInfo.InvariantCulture));

			// The helper gets both the data source and the stored title; ReadXml reads the source
			// back with ReadDataSourceXml and takes the Title attribute only when no source is
			// returned.
			ChartHelpers.WriteObjectXml(writer, titleDataSource, this.title, "Title");
			// The formatter is written only when set, and ReadXml loads it back only when its type
			// resolves to an ILabelFormatter.
			if (LabelFormatter != null) {
				Serializer.SerializeObjectInternal(LabelFormatter, "LabelFormatter", writer, false);
			}
			writer.WriteEndElement();
		}
		
		#endregion
    }
	#endregion
}
