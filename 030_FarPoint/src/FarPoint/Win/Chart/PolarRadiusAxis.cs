/*
 * Holds the settings of a polar chart's radius axis: title, label and ruler appearance, grid and
 * tick visibility, scale limits and units, layout offsets in points, text rotations and a stripe
 * collection. Most setters reject out-of-range input, store the value and call OnChanged only when
 * the stored value actually changes, so listeners get one notification per effective edit. The
 * title can be bound to a list data source; that list's ListChanged events and the stripe
 * collection's Changed events are both forwarded to OnChanged. The copy constructor backs Clone.
 * ReadXml and WriteXml round-trip the state as attributes on a PolarRadiusAxis element plus
 * Stripes and LabelFormatter child elements.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using FarPoint.Win;
using System.Drawing.Design;
using FarPoint.Win.Chart.Design;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Represents a radius axis within a PolarModel's AxisCollection.
	/// </summary>
	[Serializable()]
	[TypeConverter(typeof(GenericTypeConverter<PolarRadiusAxis>))]
	public class PolarRadiusAxis : Axis, ICloneable, IXmlSerializable, ILabelNumberFormat
	{
		#region Fields

		//Common
		const int DefaultAxisId = 0;

		//Title
		const string DefaultTitleText = "";
		/// <summary>
		/// The data source, fonts, fills and lines all start as null. WriteXml omits a null font,
		/// fill or line, and ReadXml turns a missing font attribute back into null.
		/// </summary>
		const object DefaultTitleDataSource = null;
		const string DefaultTitleDataField = "";
		const int DefaultTitleRotationAngle = 0;
		const TextDirection DefaultTitleTextDirection = TextDirection.Horizontal;
		const Font DefaultTitleTextFont = null;
		const Font DefaultLabelTextFont = null;
		const Fill DefaultTitleTextFill = null;
		const Fill DefaultLabelTextFill = null;

		//Ruler, Grid
		const Line DefaultRulerLine = null;
		const Line DefaultMajorGridLine = null;
		const Line DefaultMinorGridLine = null;

		//Booleans
		const bool DefaultTitleVisible = true;
		const bool DefaultLabelVisible = true;
		const bool DefaultRulerVisible = true;
		const bool DefaultMajorGridVisible = true;
		const bool DefaultMinorGridVisible = false;
		const bool DefaultMajorTickVisible = true;
		const bool DefaultMinorTickVisible = false;
		const bool DefaultReverse = false;
		const bool DefaultAutoMinimum = true;
		const bool DefaultAutoMaximum = true;
		const bool DefaultAutoMajorUnit = true;
		const bool DefaultAutoMinorUnit = true;
		const bool DefaultAutoLabelUnit = true;

		//Scale
		const double DefaultMinimum = 0.0;
		const double DefaultMaximum = 0.0;
		const double DefaultMajorUnit = 1.0;
		const double DefaultMinorUnit = 1.0;
		const double DefaultLabelUnit = 1.0;
		const double DefaultDisplayUnits = 1.0;
		const bool DefaultLogarithmic = false;
		const double DefaultLogarithmicBase = 10.0;

		//Layout
		const float DefaultTitleOffset = 13.5F;
		const float DefaultLabelOffset = 4.5F;
		const float DefaultRulerOffset = 0.0F;
		const float DefaultMajorTickLength = 4.5F;
		const float DefaultMinorTickLength = 3F;

		//Format
		const string DefaultLabelNumberFormat = "";
		const int DefaultLabelRotationAngle = 0;
		const TextDirection DefaultLabelTextDirection = TextDirection.Horizontal;


		// Common
		int axisId;

		//Title
		string titleText;
		/// <summary>
		/// When this is non-null it supplies the title: the Title getter builds its text from the
		/// list items and ignores titleText, and the Title setter throws.
		/// </summary>
		object titleDataSource;
		string titleDataField;
		Font titleTextFont;
		Font labelTextFont;
		Fill titleTextFill;
		Fill labelTextFill;

		//Ruler, Grid
		Line rulerLine;
		Line majorGridLine;
		Line minorGridLine;

		//Booleans
		bool titleVisible;
		bool labelVisible;
		bool rulerVisible;
		bool majorGridVisible;
		bool minorGridVisible;
		bool majorTickVisible;
		bool minorTickVisible;
		bool reverse;
		bool autoMinimum;
		bool autoMaximum;
		bool autoMajorUnit;
		bool autoMinorUnit;
		bool autoLabelUnit;

		//Scale
		double minimum;
		double maximum;
		double majorUnit;
		double minorUnit;
		double labelUnit;
		double displayUnits;
		bool logarithmic;
		double logarithmicBase;

		//Layout (in points)
		float titleOffset;
		/// <summary>
		/// All five layout values are in points. The setters accept offsets from 0 to 1584
		/// inclusive, and tick lengths greater than 0 up to 72.
		/// </summary>
		float labelOffset;
		float rulerOffset;
		float majorTickLength;
		float minorTickLength;

		//Format
		string labelNumberFormat;

		/// <summary>
		/// Each constructor creates this collection, and ReadXml replaces it when it meets a
		/// Stripes element. Every collection created here gets Stripes_Changed attached, so stripe
		/// edits reach OnChanged.
		/// </summary>
		StripeCollection stripes;

		//Rotation
		TextRotation titleRotation;
		/// <summary>
		/// The angle and direction of the labels live together in this object, and
		/// LabelRotationAngle and LabelTextDirection read and write through it. The title pair does
		/// the same through titleRotation.
		/// </summary>
		TextRotation labelRotation;

		#endregion

		#region Constructor
		/// <summary>
		/// Constructs a new default instance of the PolarRadiusAxis.
		/// </summary>
		public PolarRadiusAxis()
		{
			// Each field takes its Default constant. No data-source subscription is needed because
			// titleDataSource starts out null.
			this.axisId = DefaultAxisId;

			this.titleText = DefaultTitleText;
			this.titleDataSource = DefaultTitleDataSource;
			this.titleDataField = DefaultTitleDataField;
			this.titleTextFont = DefaultTitleTextFont;
			this.labelTextFont = DefaultLabelTextFont;
			this.titleTextFill = DefaultTitleTextFill;
			this.labelTextFill = DefaultLabelTextFill;

			this.rulerLine = DefaultRulerLine;
			this.majorGridLine = DefaultMajorGridLine;
			this.minorGridLine = DefaultMinorGridLine;

			this.titleVisible = DefaultTitleVisible;
			this.labelVisible = DefaultLabelVisible;
			this.rulerVisible = DefaultRulerVisible;
			this.majorGridVisible = DefaultMajorGridVisible;
			this.minorGridVisible = DefaultMinorGridVisible;
			this.majorTickVisible = DefaultMajorTickVisible;
			this.minorTickVisible = DefaultMinorTickVisible;
			this.reverse = DefaultReverse;
			this.autoMinimum = DefaultAutoMinimum;
			this.autoMaximum = DefaultAutoMaximum;
			this.autoMajorUnit = DefaultAutoMajorUnit;
			this.autoMinorUnit = DefaultAutoMinorUnit;
			this.autoLabelUnit = DefaultAutoLabelUnit;

			this.minimum = DefaultMinimum;
			this.maximum = DefaultMaximum;
			this.majorUnit = DefaultMajorUnit;
			this.minorUnit = DefaultMinorUnit;
			this.labelUnit = DefaultLabelUnit;
			this.displayUnits = DefaultDisplayUnits;
			this.logarithmic = DefaultLogarithmic;
			this.logarithmicBase = DefaultLogarithmicBase;

			this.titleOffset = DefaultTitleOffset;
			this.labelOffset = DefaultLabelOffset;
			this.rulerOffset = DefaultRulerOffset;
			this.majorTickLength = DefaultMajorTickLength;
			this.minorTickLength = DefaultMinorTickLength;

			this.labelNumberFormat = DefaultLabelNumberFormat;

			// The title and the labels each get their own TextRotation, so changing one rotation
			// never touches the other.
			this.titleRotation = new TextRotation(DefaultTitleRotationAngle, DefaultTitleTextDirection);
			this.labelRotation = new TextRotation(DefaultLabelRotationAngle, DefaultLabelTextDirection);

			// Stripe edits are forwarded as this axis's own Changed notification.
			this.stripes = new StripeCollection();
			this.stripes.Changed += new EventHandler(Stripes_Changed);
		}

		/// <summary>
		/// Constructs a new instance of the PolarRadiusAxis as a copy of another PolarRadiusAxis.
		/// </summary>
		/// <param name="axis">An existing instance of PolarRadiusAxis. This existing instance's properties are copied into the newly constructed instance of the PolarRadiusAxis.</param>
		public PolarRadiusAxis(PolarRadiusAxis axis) : base(axis)
		{
			// base(axis) copies the inherited Axis state first; the assignments below then copy
			// this class's own settings from the source.
			this.axisId = axis.axisId;

			this.titleText = axis.titleText;
			// The data source object is shared with the source axis, not duplicated, so both axes
			// build their titles from the same list.
			this.titleDataSource = axis.titleDataSource;
			this.titleDataField = axis.titleDataField;
			// Fonts are assigned by reference, so the copy and the source hold the same Font
			// objects.
			this.titleTextFont = axis.titleTextFont;
			this.labelTextFont = axis.labelTextFont;
			this.titleTextFill = axis.titleTextFill;
			this.labelTextFill = axis.labelTextFill;

			this.rulerLine = axis.rulerLine;
			this.majorGridLine = axis.majorGridLine;
			this.minorGridLine = axis.minorGridLine;

			this.titleVisible = axis.titleVisible;
			this.labelVisible = axis.labelVisible;
			this.rulerVisible = axis.rulerVisible;
			this.majorGridVisible = axis.majorGridVisible;
			this.minorGridVisible = axis.minorGridVisible;
			this.majorTickVisible = axis.majorTickVisible;
			this.minorTickVisible = axis.minorTickVisible;
			this.reverse = axis.reverse;
			this.autoMinimum = axis.autoMinimum;
			this.autoMaximum = axis.autoMaximum;
			this.autoMajorUnit = axis.autoMajorUnit;
			this.autoMinorUnit = axis.autoMinorUnit;
			this.autoLabelUnit = axis.autoLabelUnit;

			this.minimum = axis.minimum;
			this.maximum = axis.maximum;
			this.majorUnit = axis.majorUnit;
			this.minorUnit = axis.minorUnit;
			this.labelUnit = axis.labelUnit;
			this.displayUnits = axis.displayUnits;
			this.logarithmic = axis.logarithmic;
			this.logarithmicBase = axis.logarithmicBase;

			this.rulerOffset = axis.rulerOffset;
			this.titleOffset = axis.titleOffset;
			this.labelOffset = axis.labelOffset;
			this.majorTickLength = axis.majorTickLength;
			this.minorTickLength = axis.minorTickLength;

			this.labelNumberFormat = axis.labelNumberFormat;

			// The rotations are rebuilt from the source's angle and direction instead of sharing
			// its TextRotation instances. Rotating one axis's title or labels afterwards therefore
			// leaves the other axis unchanged.
			this.titleRotation = new TextRotation(axis.TitleRotationAngle, axis.TitleTextDirection);
			this.labelRotation = new TextRotation(axis.LabelRotationAngle, axis.LabelTextDirection);

			// The stripes get a new collection built from the source's collection, and this axis's
			// handler is attached to that new collection only.
			this.stripes = new StripeCollection(axis.stripes);
			this.stripes.Changed += new EventHandler(Stripes_Changed);
			// The copy also listens to the shared data source's ListChanged event, so one list
			// change notifies both axes. If the source is not a binding list, nothing is attached.
			this.SubscribeDataSource();
		}

		#endregion

		#region ICloneable Implementation
		/// <summary>
		/// Constructs a new instance of the PolarRadiusAxis as a copy of this instance.
		/// </summary>
		/// <returns>A new instance of the PolarRadiusAxis, a copy of this PolarRadiusAxis.</returns>
		public object Clone()
		{
			// Delegates to the copy constructor, so cloning shares the data source and fonts and
			// creates new rotation and stripe objects.
			return new PolarRadiusAxis(this);
		}
		#endregion

		#region Properties

		[DefaultValue(0)]
		[ResourceKey("AxisId")]
		public int AxisId
		{
			get { return this.axisId; }
			set
			{
				// An equal value returns early with no validation and no notification. A negative
				// id throws ArgumentOutOfRangeException and leaves the old id in place.
				if (this.axisId != value)
				{
					if (value < 0)
						throw new ArgumentOutOfRangeException("value");
					this.axisId = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Title")]
		[DefaultValue("")]
		[ResourceKey("Title")]
		public string Title
		{
			get
			{
				// While the title is bound, its text is rebuilt on every read from the current
				// list contents, so it always reflects the latest items.
				if (this.titleDataSource != null)
				{
					int count = ChartHelpers.GetListCount(this.titleDataSource);
					string text = "";
					// Empty items are skipped and the rest are joined with single spaces. For
					// example, items "Sales", "" and "Total" give "Sales Total"; an empty list
					// gives "".
					for (int index = 0; index < count; index++)
					{
						string item = ChartHelpers.GetStringFromListItem(this.titleDataSource, index, this.titleDataField);
						if (!string.IsNullOrEmpty(item))
						{
							if (!string.IsNullOrEmpty(text))
								text += " ";
							text += item;
						}
					}
					return text;
				}
				return this.titleText;
			}
			set
			{
				// A bound title is read-only, so assigning text while a data source is set throws
				// NotSupportedException.
				if (this.titleDataSource != null)
					throw new NotSupportedException();
				if (this.titleText != value)
				{
					// Null is checked only after the inequality test, so null throws
					// ArgumentNullException whenever it differs from the current text.
					if (value == null)
						throw new ArgumentNullException("value");
					this.titleText = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		[Browsable(false)]
		[FpCategory("Category_Title")]
		[DefaultValue((object)null)]
		[ResourceKey("TitleDataSource")]
		public object TitleDataSource
		{
			get { return this.titleDataSource; }
			set
			{
				if (this.titleDataSource != value)
				{
					// Unsubscribing has to happen before the field is replaced, because
					// UnsubscribeDataSource reads titleDataSource. Doing it afterwards would leave
					// the handler attached to the old list.
					this.UnsubscribeDataSource();
					this.titleDataSource = value;
					// Any stored static text is discarded, so clearing the data source later
					// leaves an empty title rather than the earlier text.
					this.titleText = "";
					this.SubscribeDataSource();
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		[Browsable(false)]
		[FpCategory("Category_Title")]
		[DefaultValue("")]
		[ResourceKey("TitleDataField")]
		public string TitleDataField
		{
			get { return this.titleDataField; }
			set
			{
				// Title reads this field from each item on every get, so a changed field alters
				// the bound title text.
				if (this.titleDataField != value)
				{
					if (value == null)
						throw new ArgumentNullException("value");
					this.titleDataField = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Title")]
		[ResourceKey("TitleRotationAngle")]
		[DefaultValue(0)]
		public int TitleRotationAngle
		{
			get { return this.titleRotation.Angle; }
			set
			{
				// The stored angle is compared after assignment rather than the incoming value, so
				// Changed fires only when the angle held by the rotation really differs.
				int oldAngle = this.titleRotation.Angle;
				this.titleRotation.Angle = value;
				if (oldAngle != this.titleRotation.Angle)
					this.OnChanged(EventArgs.Empty);
			}
		}

		[FpCategory("Category_Title")]
		[ResourceKey("TitleTextDirection")]
		[DefaultValue(TextDirection.Horizontal)]
		public TextDirection TitleTextDirection
		{
			get { return this.titleRotation.Direction; }
			set
			{
				TextDirection oldDirection = this.titleRotation.Direction;
				this.titleRotation.Direction = value;
				if (oldDirection != this.titleRotation.Direction)
					this.OnChanged(EventArgs.Empty);
			}
		}

		[FpCategory("Category_Title")]
		[DefaultValue((object)null)]
		[ResourceKey("TitleTextFont")]
		public Font TitleTextFont
		{
			get { return this.titleTextFont; }
			set
			{
				// Font does not overload !=, so this is a reference comparison: assigning a
				// different Font object with identical settings still raises Changed. Null is
				// accepted and clears the font.
				if (this.titleTextFont != value)
				{
					this.titleTextFont = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Labels")]
		[DefaultValue((object)null)]
		[ResourceKey("LabelTextFont")]
		public Font LabelTextFont
		{
			get { return this.labelTextFont; }
			set
			{
				if (this.labelTextFont != value)
				{
					this.labelTextFont = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Title")]
		[DefaultValue((object)null)]
		[ResourceKey("TitleTextFill")]
		public Fill TitleTextFill
		{
			get { return this.titleTextFill; }
			set
			{
				if (this.titleTextFill != value)
				{
					this.titleTextFill = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Labels")]
		[DefaultValue((object)null)]
		[ResourceKey("LabelTextFill")]
		public Fill LabelTextFill
		{
			get { return this.labelTextFill; }
			set
			{
				if (this.labelTextFill != value)
				{
					this.labelTextFill = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Ruler")]
		[DefaultValue((object)null)]
		[ResourceKey("RulerLine")]
		public Line RulerLine
		{
			get { return this.rulerLine; }
			set
			{
				if (this.rulerLine != value)
				{
					this.rulerLine = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Gridlines")]
		[DefaultValue((object)null)]
		[ResourceKey("MajorGridLine")]
		public Line MajorGridLine
		{
			get { return this.majorGridLine; }
			set
			{
				if (this.majorGridLine != value)
				{
					this.majorGridLine = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Gridlines")]
		[DefaultValue((object)null)]
		[ResourceKey("MinorGridLine")]
		public Line MinorGridLine
		{
			get { return this.minorGridLine; }
			set
			{
				if (this.minorGridLine != value)
				{
					this.minorGridLine = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Title")]
		[DefaultValue(true)]
		[ResourceKey("TitleVisible")]
		public bool TitleVisible
		{
			get { return this.titleVisible; }
			set
			{
				// The boolean properties that follow use this same pattern: store and notify only
				// on an actual toggle.
				if (this.titleVisible != value)
				{
					this.titleVisible = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Labels")]
		[DefaultValue(true)]
		[ResourceKey("LabelVisible")]
		public bool LabelVisible
		{
			get { return this.labelVisible; }
			set
			{
				if (this.labelVisible != value)
				{
					this.labelVisible = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Ruler")]
		[DefaultValue(true)]
		[ResourceKey("RulerVisible")]
		public bool RulerVisible
		{
			get { return this.rulerVisible; }
			set
			{
				if (this.rulerVisible != value)
				{
					this.rulerVisible = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Gridlines")]
		[DefaultValue(true)]
		[ResourceKey("MajorGridVisible")]
		public bool MajorGridVisible
		{
			get { return this.majorGridVisible; }
			set
			{
				if (this.majorGridVisible != value)
				{
					this.majorGridVisible = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Gridlines")]
		[DefaultValue(false)]
		[ResourceKey("MinorGridVisible")]
		public bool MinorGridVisible
		{
			get { return this.minorGridVisible; }
			set
			{
				if (this.minorGridVisible != value)
				{
					this.minorGridVisible = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Ticks")]
		[DefaultValue(true)]
		[ResourceKey("MajorTickVisible")]
		public bool MajorTickVisible
		{
			get { return this.majorTickVisible; }
			set
			{
				if (this.majorTickVisible != value)
				{
					this.majorTickVisible = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Ticks")]
		[DefaultValue(false)]
		[ResourceKey("MinorTickVisible")]
		public bool MinorTickVisible
		{
			get { return this.minorTickVisible; }
			set
			{
				if (this.minorTickVisible != value)
				{
					this.minorTickVisible = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Scale")]
		[DefaultValue(false)]
		[ResourceKey("Reverse")]
		public bool Reverse
		{
			get { return this.reverse; }
			set
			{
				if (this.reverse != value)
				{
					this.reverse = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Scale")]
		[DefaultValue(true)]
		[ResourceKey("AutoMinimum")]
		public bool AutoMinimum
		{
			get { return this.autoMinimum; }
			set
			{
				if (this.autoMinimum != value)
				{
					this.autoMinimum = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Scale")]
		[DefaultValue(true)]
		[ResourceKey("AutoMaximum")]
		public bool AutoMaximum
		{
			get { return this.autoMaximum; }
			set
			{
				if (this.autoMaximum != value)
				{
					this.autoMaximum = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Scale")]
		[DefaultValue(true)]
		[ResourceKey("AutoMajorUnit")]
		public bool AutoMajorUnit
		{
			get { return this.autoMajorUnit; }
			set
			{
				if (this.autoMajorUnit != value)
				{
					this.autoMajorUnit = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Scale")]
		[DefaultValue(true)]
		[ResourceKey("AutoMinorUnit")]
		public bool AutoMinorUnit
		{
			get { return this.autoMinorUnit; }
			set
			{
				if (this.autoMinorUnit != value)
				{
					this.autoMinorUnit = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Labels")]
		[DefaultValue(true)]
		[ResourceKey("AutoLabelUnit")]
		public bool AutoLabelUnit
		{
			get { return this.autoLabelUnit; }
			set
			{
				if (this.autoLabelUnit != value)
				{
					this.autoLabelUnit = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Scale")]
		[DefaultValue(0d)]
		[ResourceKey("Minimum")]
		public double Minimum
		{
			get { return this.minimum; }
			set
			{
				if (this.minimum != value)
				{
					// Rejects NaN and both infinities, because NaN fails every comparison and
					// infinity lies beyond double.MaxValue. Any finite value, including a negative
					// one, is accepted.
					if (!(double.MinValue <= value && value <= double.MaxValue))
						throw new ArgumentOutOfRangeException("value");
					this.minimum = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Scale")]
		[DefaultValue(0d)]
		[ResourceKey("Maximum")]
		public double Maximum
		{
			get { return this.maximum; }
			set
			{
				if (this.maximum != value)
				{
					if (!(double.MinValue <= value && value <= double.MaxValue))
						throw new ArgumentOutOfRangeException("value");
					this.maximum = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Scale")]
		[DefaultValue(1d)]
		[ResourceKey("MajorUnit")]
		public double MajorUnit
		{
			get { return this.majorUnit; }
			set
			{
				if (this.majorUnit != value)
				{
					// The unit must be positive and finite: 0, negatives, NaN and positive
					// infinity all throw ArgumentOutOfRangeException. MinorUnit, LabelUnit and
					// DisplayUnits below apply the same rule.
					if (!(0d < value && value <= double.MaxValue))
						throw new ArgumentOutOfRangeException("value");
					this.majorUnit = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Scale")]
		[DefaultValue(1d)]
		[ResourceKey("MinorUnit")]
		public double MinorUnit
		{
			get { return this.minorUnit; }
			set
			{
				if (this.minorUnit != value)
				{
					if (!(0d < value && value <= double.MaxValue))
						throw new ArgumentOutOfRangeException("value");
					this.minorUnit = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Labels")]
		[DefaultValue(1d)]
		[ResourceKey("LabelUnit")]
		public double LabelUnit
		{
			get { return this.labelUnit; }
			set
			{
				if (this.labelUnit != value)
				{
					if (!(0d < value && value <= double.MaxValue))
						throw new ArgumentOutOfRangeException("value");
					this.labelUnit = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Scale")]
		[DefaultValue(1d)]
		[ResourceKey("DisplayUnits")]
		public double DisplayUnits
		{
			get { return this.displayUnits; }
			set
			{
				if (this.displayUnits != value)
				{
					if (!(0d < value && value <= double.MaxValue))
						throw new ArgumentOutOfRangeException("value");
					this.displayUnits = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Scale")]
		[DefaultValue(false)]
		[ResourceKey("Logarithmic")]
		public bool Logarithmic
		{
			get { return this.logarithmic; }
			set
			{
				if (this.logarithmic != value)
				{
					this.logarithmic = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Scale")]
		[DefaultValue(10d)]
		[ResourceKey("LogarithmicBase")]
		public double LogarithmicBase
		{
			get { return this.logarithmicBase; }
			set
			{
				if (this.logarithmicBase != value)
				{
					// The base must be between 2 and 1000 inclusive. For example, 1.5 throws,
					// while 2.718 or 10 is accepted.
					if (!(2d <= value && value <= 1000d))
						throw new ArgumentOutOfRangeException("value");
					this.logarithmicBase = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// No DefaultValue is given here. ShouldSerializeTitleOffset decides instead whether the
		/// designer persists this value, based on whether manual layout has been set.
		/// </summary>
		[FpCategory("Category_Title")]
		[ResourceKey("TitleOffset")]
		public float TitleOffset
		{
			get { return this.titleOffset; }
			set
			{
				if (this.titleOffset != value)
				{
					// Offsets may be 0; anything below 0 or above 1584 throws.
					if (!(0f <= value && value <= 1584f))
						throw new ArgumentOutOfRangeException("value");
					this.titleOffset = value;
					// A changed offset marks manual layout through the backing field and returns
					// after OnChanged.
					this._titleManualLayout = true;
					this.OnChanged(EventArgs.Empty);
					return;
				}
				// An equal value also marks the title layout manual, through the TitleManualLayout
				// property. Assigning the current offset therefore still makes
				// ShouldSerializeTitleOffset return true.
				this.TitleManualLayout = true;
			}
		}

		[FpCategory("Category_Labels")]
		[DefaultValue(4.5f)]
		[ResourceKey("LabelOffset")]
		public float LabelOffset
		{
			get { return this.labelOffset; }
			set
			{
				if (this.labelOffset != value)
				{
					if (!(0f <= value && value <= 1584f))
						throw new ArgumentOutOfRangeException("value");
					this.labelOffset = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Ruler")]
		[DefaultValue(0f)]
		[ResourceKey("RulerOffset")]
		public float RulerOffset
		{
			get { return this.rulerOffset; }
			set
			{
				if (this.rulerOffset != value)
				{
					if (!(0f <= value && value <= 1584f))
						throw new ArgumentOutOfRangeException("value");
					this.rulerOffset = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Ticks")]
		[DefaultValue(4.5f)]
		[ResourceKey("MajorTickLength")]
		public float MajorTickLength
		{
			get { return this.majorTickLength; }
			set
			{
				if (this.majorTickLength != value)
				{
					// Unlike offsets, a tick length of 0 is rejected; the range is above 0 up to
					// 72 points.
					if (!(0f < value && value <= 72f))
						throw new ArgumentOutOfRangeException("value");
					this.majorTickLength = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Ticks")]
		[DefaultValue(3f)]
		[ResourceKey("MinorTickLength")]
		public float MinorTickLength
		{
			get { return this.minorTickLength; }
			set
			{
				if (this.minorTickLength != value)
				{
					if (!(0f < value && value <= 72f))
						throw new ArgumentOutOfRangeException("value");
					this.minorTickLength = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// The property is hidden from property grids and member lists through Browsable(false) and
		/// EditorBrowsable(Never), but it is still stored and written to XML.
		/// </summary>
		[Obsolete("Use of LabelNumberFormat is not recommended because it is being deprecated. Please use new LabelFormatter instead.")]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[FpCategory("Category_Labels")]
		[DefaultValue("")]
		[ResourceKey("LabelNumberFormat")]
		[Editor(typeof(LabelNumberFormatEditor), typeof(UITypeEditor))]
		public string LabelNumberFormat
		{
			get { return this.labelNumberFormat; }
			set
			{
				if (this.labelNumberFormat != value)
				{
					if (value == null)
						throw new ArgumentNullException("value");
					this.labelNumberFormat = value;
					// When a LabelFormatter already exists and the new format is non-empty, the
					// format is handed to SetLabelFormatter. The method then returns before the
					// OnChanged call below.
					if (this.LabelFormatter != null && !string.IsNullOrEmpty(this.labelNumberFormat))
					{
						this.SetLabelFormatter(null, this.labelNumberFormat);
						return;
					}
					// This path runs when no formatter is set or the format was cleared to an
					// empty string.
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Labels")]
		[ResourceKey("LabelRotationAngle")]
		[DefaultValue(0)]
		public int LabelRotationAngle
		{
			get { return this.labelRotation.Angle; }
			set
			{
				// Same compare-after-assign rule as the title angle, applied to the label
				// rotation.
				int oldAngle = this.labelRotation.Angle;
				this.labelRotation.Angle = value;
				if (oldAngle != this.labelRotation.Angle)
					this.OnChanged(EventArgs.Empty);
			}
		}

		[FpCategory("Category_Labels")]
		[ResourceKey("LabelTextDirection")]
		[DefaultValue(TextDirection.Horizontal)]
		public TextDirection LabelTextDirection
		{
			get { return this.labelRotation.Direction; }
			set
			{
				TextDirection oldDirection = this.labelRotation.Direction;
				this.labelRotation.Direction = value;
				if (oldDirection != this.labelRotation.Direction)
					this.OnChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// The property is read-only, and Content visibility makes the designer serialize the items
		/// of the collection rather than assign a new collection.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[FpCategory("Category_Stripes")]
		[ResourceKey("Stripes")]
		public StripeCollection Stripes
		{
			get { return this.stripes; }
		}

		#endregion

		#region Methods

		private void SubscribeDataSource()
		{
			// A handler is attached only when ChartHelpers.AsBindingList yields an IBindingList.
			// For any other source the title is still read in Title, but list edits raise no
			// notification.
			IBindingList list = ChartHelpers.AsBindingList(this.titleDataSource);
			if (list != null)
			{
				list.ListChanged += new ListChangedEventHandler(DataSource_ListChanged);
			}
		}

		private void UnsubscribeDataSource()
		{
			IBindingList list = ChartHelpers.AsBindingList(this.titleDataSource);
			if (list != null)
			{
				// This must run while titleDataSource still points at the list being left;
				// TitleDataSource calls it before reassigning.
				list.ListChanged -= new ListChangedEventHandler(DataSource_ListChanged);
			}
		}

		private void DataSource_ListChanged(object sender, ListChangedEventArgs e)
		{
			// Any list change, whether an add, remove or item edit, becomes a single OnChanged,
			// because the title text is recomputed on its next read.
			this.OnChanged(EventArgs.Empty);
		}

		private void Stripes_Changed(object sender, EventArgs e)
		{
			this.OnChanged(EventArgs.Empty);
		}

		/// <summary>
		/// This follows the designer ShouldSerialize naming convention for TitleOffset, so the
		/// offset is persisted only once the title layout has been set manually.
		/// </summary>
		private bool ShouldSerializeTitleOffset()
		{
			return this.TitleManualLayout;
		}

		#endregion

		#region IXmlSerializable
		/// <summary>
		/// IXmlSerializable - no schema.
		/// </summary>
		public XmlSchema GetSchema()
		{
			// Returns null, so no schema is provided and the XML layout is defined only by ReadXml
			// and WriteXml.
			return null;
		}

		/// <summary>
		/// Serializes an instance of the type implementing System.Xml.Serialization.IXmlSerializable from its XML representation.
		/// </summary>
		/// <param name="reader">An instance of System.Xml.XmlReader.</param>
		public void ReadXml(XmlReader reader)
		{
			// The converters are created once per call and reused for every attribute of their
			// type.
			ChartHelpers.IValueConverter lineConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
			ChartHelpers.IValueConverter fillConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
			ChartHelpers.IValueConverter fontConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Font));
			ChartHelpers.IValueConverter floatConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));
			ChartHelpers.IValueConverter doubleConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(double));

			// Most attributes are parsed directly, with no fallback for a missing one. int.Parse
			// and bool.Parse throw ArgumentNullException when GetAttribute returns null. Fields
			// are assigned directly, bypassing the property validation and OnChanged.
			this.axisId = int.Parse(reader.GetAttribute("AxisId"));
			this.titleDataField = reader.GetAttribute("TitleDataField") ?? "";
			// A missing font attribute means null, matching WriteXml, which omits null fonts.
			string fontValue = reader.GetAttribute("TitleTextFont");
			if (fontValue == null)
			{
				this.titleTextFont = null;
			}
			else
			{
				this.titleTextFont = (Font)fontConverter.FromInvariantString(fontValue);
			}
			fontValue = reader.GetAttribute("LabelTextFont");
			if (fontValue == null)
			{
				this.labelTextFont = null;
			}
			else
			{
				this.labelTextFont = (Font)fontConverter.FromInvariantString(fontValue);
			}
			// Fill and line attributes go straight to the converter whether or not they are
			// present. Because WriteXml omits null ones, an absent attribute reaches the converter
			// as null.
			this.titleTextFill = (Fill)fillConverter.FromInvariantString(reader.GetAttribute("TitleTextFill"));
			this.labelTextFill = (Fill)fillConverter.FromInvariantString(reader.GetAttribute("LabelTextFill"));
			this.rulerLine = (Line)lineConverter.FromInvariantString(reader.GetAttribute("RulerLine"));
			this.majorGridLine = (Line)lineConverter.FromInvariantString(reader.GetAttribute("MajorGridLine"));
			this.minorGridLine = (Line)lineConverter.FromInvariantString(reader.GetAttribute("MinorGridLine"));
			// bool.Parse ignores case, so the "True" and "False" written by bool.ToString read
			// back correctly.
			this.titleVisible = bool.Parse(reader.GetAttribute("TitleVisible"));
			this.labelVisible = bool.Parse(reader.GetAttribute("LabelVisible"));
			this.rulerVisible = bool.Parse(reader.GetAttribute("RulerVisible"));
			this.majorGridVisible = bool.Parse(reader.GetAttribute("MajorGridVisible"));
			this.minorGridVisible = bool.Parse(reader.GetAttribute("MinorGridVisible"));
			this.majorTickVisible = bool.Parse(reader.GetAttribute("MajorTickVisible"));
			this.minorTickVisible = bool.Parse(reader.GetAttribute("MinorTickVisible"));
			this.reverse = bool.Parse(reader.GetAttribute("Reverse"));
			this.autoMinimum = bool.Parse(reader.GetAttribute("AutoMinimum"));
			this.autoMaximum = bool.Parse(reader.GetAttribute("AutoMaximum"));
			this.autoMajorUnit = bool.Parse(reader.GetAttribute("AutoMajorUnit"));
			this.autoMinorUnit = bool.Parse(reader.GetAttribute("AutoMinorUnit"));
			this.autoLabelUnit = bool.Parse(reader.GetAttribute("AutoLabelUnit"));
			// The double and float values are read through the invariant converters, the same ones
			// WriteXml uses, so decimal separators survive a change of culture.
			this.minimum = (double)doubleConverter.FromInvariantString(reader.GetAttribute("Minimum"));
			this.maximum = (double)doubleConverter.FromInvariantString(reader.GetAttribute("Maximum"));
			this.majorUnit = (double)doubleConverter.FromInvariantString(reader.GetAttribute("MajorUnit"));
			this.minorUnit = (double)doubleConverter.FromInvariantString(reader.GetAttribute("MinorUnit"));
			this.labelUnit = (double)doubleConverter.FromInvariantString(reader.GetAttribute("LabelUnit"));
			this.displayUnits = (double)doubleConverter.FromInvariantString(reader.GetAttribute("DisplayUnits"));
			this.logarithmic = bool.Parse(reader.GetAttribute("Logarithmic"));
			this.logarithmicBase = (double)doubleConverter.FromInvariantString(reader.GetAttribute("LogarithmicBase"));

			this.rulerOffset = (float)floatConverter.FromInvariantString(reader.GetAttribute("RulerOffset"));
			this.titleOffset = (float)floatConverter.FromInvariantString(reader.GetAttribute("TitleOffset"));
			this.labelOffset = (float)floatConverter.FromInvariantString(reader.GetAttribute("LabelOffset"));
			this.majorTickLength = (float)floatConverter.FromInvariantString(reader.GetAttribute("MajorTickLength"));
			this.minorTickLength = (float)floatConverter.FromInvariantString(reader.GetAttribute("MinorTickLength"));

			// A missing format becomes an empty string, which is the default.
			this.labelNumberFormat = reader.GetAttribute("LabelNumberFormat") ?? "";

			// The direction and angle attributes are optional. A missing direction defaults to
			// Horizontal, and these go through the properties, so they can raise Changed.
			string enumVal = reader.GetAttribute("LabelTextDirection");
			if (enumVal == null) enumVal = TextDirection.Horizontal.ToString();
			this.LabelTextDirection = (TextDirection)Enum.Parse(typeof(TextDirection), enumVal);
			string rotVal = reader.GetAttribute("LabelRotationAngle");
			// A missing angle keeps the current angle, which is then assigned back unchanged.
			if (rotVal == null) rotVal = this.LabelRotationAngle.ToString();
			this.LabelRotationAngle = int.Parse(rotVal, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);

			enumVal = reader.GetAttribute("TitleTextDirection");
			if (enumVal == null) enumVal = TextDirection.Horizontal.ToString();
			this.TitleTextDirection = (TextDirection)Enum.Parse(typeof(TextDirection), enumVal);
			rotVal = reader.GetAttribute("TitleRotationAngle");
			if (rotVal == null) rotVal = this.TitleRotationAngle.ToString();
			this.TitleRotationAngle = int.Parse(rotVal, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);

			// Assigning through the property subscribes to the new source and clears titleText.
			// The Title attribute is therefore read only afterwards, because reading it first
			// would be wiped by the setter.
			this.TitleDataSource = ChartHelpers.ReadDataSourceXml(reader);
			if (this.titleDataSource == null)
			{
				// Static text is restored only when no data source was read; a bound title keeps
				// titleText empty.
				this.titleText = reader.GetAttribute("Title") ?? "";
			}

			// An empty element has no children, so only elements with content enter the child
			// loop.
			if (!reader.IsEmptyElement)
			{
				while (reader.Read())
				{
					// The NodeType check keeps the Stripes end tag from starting a second read.
					if (reader.Name == "Stripes" && reader.NodeType != XmlNodeType.EndElement)
					{
						this.stripes = new StripeCollection();
						((IXmlSerializable)this.stripes).ReadXml(reader);
						// The handler is attached after the collection has been read, so loading
						// stripes triggers no Changed on this axis.
						this.stripes.Changed += new EventHandler(Stripes_Changed);
					}
					else if (reader.Name == "LabelFormatter" && reader.NodeType == XmlNodeType.Element)
					{
						// The formatter's type is rebuilt from the class and assembly attributes.
						// Type.GetType with false returns null instead of throwing when the type
						// cannot be found.
						string typeName = reader.GetAttribute("class") + "," + reader.GetAttribute("assembly");
						Type formatterType = Type.GetType(typeName, false);
						// Only a loadable type that implements ILabelFormatter is instantiated;
						// any other LabelFormatter element is passed over.
						if (formatterType != null && typeof(ILabelFormatter).IsAssignableFrom(formatterType))
						{
							object obj = ChartHelpers.ReadObjectFromXml(reader, typeName);
							if (obj != null)
							{
								this.LabelFormatter = (ILabelFormatter)obj;
							}
						}
						// If reading the formatter has left the reader on this axis's end tag, the
						// method returns here, because the loop's next Read would move past that
						// tag.
						if (reader.Name == "PolarRadiusAxis" && reader.NodeType == XmlNodeType.EndElement)
						{
							return;
						}
					}
					else if (reader.Name == "PolarRadiusAxis" && reader.NodeType == XmlNodeType.EndElement)
					{
						// Stops at this axis's closing tag so that elements after it are left for
						// the caller.
						break;
					}
				}
			}
		}

		/// <summary>
		/// Converts a PolarRadiusAxis into its XML representation.
		/// </summary>
		/// <param name="writer">An instance of System.Xml.XmlWriter.</param>
		public void WriteXml(XmlWriter writer)
		{
			// This method writes its own PolarRadiusAxis element, and its end tag is written at
			// the close.
			writer.WriteStartElement("PolarRadiusAxis");

			ChartHelpers.IValueConverter lineConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
			ChartHelpers.IValueConverter fillConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
			ChartHelpers.IValueConverter fontConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Font));
			ChartHelpers.IValueConverter floatConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));
			ChartHelpers.IValueConverter doubleConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(double));

			// All attributes have to be written before the Title, Stripes and LabelFormatter
			// output below, because XmlWriter accepts attributes on an element only before its
			// content.
			writer.WriteAttributeString("AxisId", this.axisId.ToString());
			writer.WriteAttributeString("TitleDataField", this.titleDataField);
			// Null fonts, fills and lines are omitted rather than written as empty values.
			if (this.titleTextFont != null)
				writer.WriteAttributeString("TitleTextFont", fontConverter.ToInvariantString(this.titleTextFont));
			if (this.labelTextFont != null)
				writer.WriteAttributeString("LabelTextFont", fontConverter.ToInvariantString(this.labelTextFont));
			if (this.titleTextFill != null)
				writer.WriteAttributeString("TitleTextFill", fillConverter.ToInvariantString(this.titleTextFill));
			if (this.labelTextFill != null)
				writer.WriteAttributeString("LabelTextFill", fillConverter.ToInvariantString(this.labelTextFill));
			if (this.rulerLine != null)
				writer.WriteAttributeString("RulerLine", lineConverter.ToInvariantString(this.rulerLine));
			if (this.majorGridLine != null)
				writer.WriteAttributeString("MajorGridLine", lineConverter.ToInvariantString(this.majorGridLine));
			if (this.minorGridLine != null)
				writer.WriteAttributeString("MinorGridLine", lineConverter.ToInvariantString(this.minorGridLine));
			// Booleans are written as "True" or "False", which ReadXml parses back with
			// bool.Parse.
			writer.WriteAttributeString("TitleVisible", this.titleVisible.ToString());
			writer.WriteAttributeString("LabelVisible", this.labelVisible.ToString());
			writer.WriteAttributeString("RulerVisible", this.rulerVisible.ToString());
			writer.WriteAttributeString("MajorGridVisible", this.majorGridVisible.ToString());
			writer.WriteAttributeString("MinorGridVisible", this.minorGridVisible.ToString());
			writer.WriteAttributeString("MajorTickVisible", this.majorTickVisible.ToString());
			writer.WriteAttributeString("MinorTickVisible", this.minorTickVisible.ToString());
			writer.WriteAttributeString("Reverse", this.reverse.ToString());
			writer.WriteAttributeString("AutoMinimum", this.autoMinimum.ToString());
			writer.WriteAttributeString("AutoMaximum", this.autoMaximum.ToString());
			writer.WriteAttributeString("AutoMajorUnit", this.autoMajorUnit.ToString());
			writer.WriteAttributeString("AutoMinorUnit", this.autoMinorUnit.ToString());
			writer.WriteAttributeString("AutoLabelUnit", this.autoLabelUnit.ToString());
			writer.WriteAttributeString("Minimum", doubleConverter.ToInvariantString(this.minimum));
			writer.WriteAttributeString("Maximum", doubleConverter.ToInvariantString(this.maximum));
			writer.WriteAttributeString("MajorUnit", doubleConverter.ToInvariantString(this.majorUnit));
			writer.WriteAttributeString("MinorUnit", doubleConverter.ToInvariantString(this.minorUnit));
			writer.WriteAttributeString("LabelUnit", doubleConverter.ToInvariantString(this.labelUnit));
			writer.WriteAttributeString("DisplayUnits", doubleConverter.ToInvariantString(this.displayUnits));
			writer.WriteAttributeString("Logarithmic", this.logarithmic.ToString());
			writer.WriteAttributeString("LogarithmicBase", doubleConverter.ToInvariantString(this.LogarithmicBase));

			writer.WriteAttributeString("RulerOffset", floatConverter.ToInvariantString(this.rulerOffset));
			writer.WriteAttributeString("TitleOffset", floatConverter.ToInvariantString(this.titleOffset));
			writer.WriteAttributeString("LabelOffset", floatConverter.ToInvariantString(this.labelOffset));
			writer.WriteAttributeString("MajorTickLength", floatConverter.ToInvariantString(this.majorTickLength));
			writer.WriteAttributeString("MinorTickLength", floatConverter.ToInvariantString(this.minorTickLength));

			// Always written, even when empty, so ReadXml's fallback applies only to XML from
			// other writers.
			writer.WriteAttributeString("LabelNumberFormat", this.labelNumberFormat);
			writer.WriteAttributeString("LabelTextDirection", this.LabelTextDirection.ToString());
			// The angles use the invariant culture, which matches the invariant-culture int.Parse
			// in ReadXml.
			writer.WriteAttributeString("LabelRotationAngle", this.LabelRotationAngle.ToString(System.Globalization.CultureInfo.InvariantCulture));
			writer.WriteAttributeString("TitleTextDirection", this.TitleTextDirection.ToString());
			writer.WriteAttributeString("TitleRotationAngle", this.TitleRotationAngle.ToString(System.Globalization.CultureInfo.InvariantCulture));

			// Writes either the data source or the static title text under the name "Title";
			// ReadXml reads it back through ReadDataSourceXml and the Title attribute.
			ChartHelpers.WriteObjectXml(writer, this.TitleDataSource, this.titleText, "Title");
			((IXmlSerializable)this.stripes).WriteXml(writer);

			// A formatter is written only when one is set, under the "LabelFormatter" name that
			// ReadXml looks for.
			if (this.LabelFormatter != null)
			{
				Serializer.SerializeObjectInternal(this.LabelFormatter, "LabelFormatter", writer, false);
			}

			// Closes the PolarRadiusAxis element; ReadXml's child loop ends at this tag.
			writer.WriteEndElement();
		}
		#endregion
	}
}
