#region Using Directives

using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Drawing;

#endregion // Using Directives

namespace FarPoint.Win.Chart {
    /// <summary>
    /// Describes a bubble chart XY series.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(GenericTypeConverter<XYBubbleSeries>))]
    [Serializable]
    public class XYBubbleSeries
        :
        XYSeries,
        ICloneable,
        IXmlSerializable {

        #region Fields

        private Line	    positiveBorder = null;
        private Line	    negativeBorder = null;
        private Fill	    positiveFill = null;
        private Fill	    negativeFill = null;

        private DoubleCollection	xValues;
        private DoubleCollection	yValues;
        private DoubleCollection    sizeValues;
        private LineCollection      negativeBorders;
        private LineCollection      positiveBorders;
        private FillCollection	    negativeFills;
        private FillCollection      positiveFills;

        /// <summary>
        /// These constants are used both to initialize the fields and in the DefaultValue
        /// attributes, so the two stay in agreement.
        /// </summary>
        private const float DefaultBubbleSize = 0.25f;
        private const float DefaultGapDepth = 1.5f;
        private const bool  DefaultNegativeVisible = false;
        private const bool  DefaultSizeRepresentsArea = true;
        private const bool  DefaultVaryColors = false;
        private const bool  DefaultLabelContainsXValue = true;
        private const bool  DefaultLabelContainsYValue = true;
        private const bool  DefaultLabelContainsSizeValue = true;

        private float   bubbleSize = DefaultBubbleSize;
        private float   gapDepth = DefaultGapDepth;
        private bool    negativeVisible = DefaultNegativeVisible;
        private bool    sizeRepresentsArea = DefaultSizeRepresentsArea;
        private bool    varyColors = DefaultVaryColors;
        private bool    labelContainsXValue = DefaultLabelContainsXValue;
        private bool    labelContainsYValue = DefaultLabelContainsYValue;
        private bool    labelContainsSizeValue = DefaultLabelContainsSizeValue;

        #endregion // Fields


        #region Constructors

        /// <summary>
        /// Initializes a new instance of a XYBubbleSeries.
        /// </summary>
        public XYBubbleSeries() {

            // Init fields
            xValues = new DoubleCollection();
            yValues = new DoubleCollection();
            sizeValues = new DoubleCollection();
            negativeBorders = new LineCollection();
            positiveBorders = new LineCollection();
            negativeFills = new FillCollection();
            positiveFills = new FillCollection();
            // Null borders and fills mean that none is set for positive or negative bubbles; these
            // are the values the DefaultValue(null) attributes refer to.
            positiveBorder = null;
            negativeBorder = null;
            positiveFill = null;
            negativeFill = null;
            bubbleSize = DefaultBubbleSize;
            gapDepth = DefaultGapDepth;
            negativeVisible = DefaultNegativeVisible;
            sizeRepresentsArea = DefaultSizeRepresentsArea;
            varyColors = DefaultVaryColors;
            labelContainsXValue = DefaultLabelContainsXValue;
            labelContainsYValue = DefaultLabelContainsYValue;
            labelContainsSizeValue = DefaultLabelContainsSizeValue;

			// Add event handlers
            xValues.Changed += new EventHandler( OnXValuesChanged );
            // Each collection change is forwarded to the series' own Changed event, so editing a
            // point also notifies listeners of the series.
            yValues.Changed += new EventHandler( OnYValuesChanged );
            sizeValues.Changed += new EventHandler( OnSizeValuesChanged );
            negativeBorders.Changed += new EventHandler( OnNegativeBordersChanged );
            positiveBorders.Changed += new EventHandler( OnPositiveBordersChanged );
            negativeFills.Changed += new EventHandler( OnNegativeFillsChanged );
            positiveFills.Changed += new EventHandler( OnPositiveFillsChanged );
        }


        /// <summary>
        /// Initializes a new instance of a XYBubbleSeries using the specified series as a template.
        /// </summary>
        /// <param name="series">Series to use as a template.</param>
        public XYBubbleSeries( XYBubbleSeries series )
            : base( series ) {

            // Init fields
            this.xValues = new DoubleCollection( series.xValues );
            // New collections are built from the template's collections, so later edits to one
            // series' lists do not change the other's.
            this.yValues = new DoubleCollection( series.yValues );
            this.sizeValues = new DoubleCollection( series.sizeValues );
            this.negativeBorders = new LineCollection( series.negativeBorders );
            this.positiveBorders = new LineCollection( series.positiveBorders );
            this.negativeFills = new FillCollection( series.negativeFills );
            this.positiveFills = new FillCollection( series.positiveFills );
            this.positiveBorder = series.positiveBorder;
            this.negativeBorder = series.negativeBorder;
            this.positiveFill = series.positiveFill;
            this.negativeFill = series.negativeFill;
            this.bubbleSize = series.bubbleSize;
            this.gapDepth = series.gapDepth;
            this.negativeVisible = series.negativeVisible;
            this.sizeRepresentsArea = series.sizeRepresentsArea;
            this.varyColors = series.varyColors;
            this.labelContainsXValue = series.labelContainsXValue;
            this.labelContainsYValue = series.labelContainsYValue;
            this.labelContainsSizeValue = series.labelContainsSizeValue;

            // Add event handlers
            this.xValues.Changed += new EventHandler( OnXValuesChanged );
            this.yValues.Changed += new EventHandler( OnYValuesChanged );
            this.sizeValues.Changed += new EventHandler( OnSizeValuesChanged );
            this.negativeBorders.Changed += new EventHandler( OnNegativeBordersChanged );
            this.positiveBorders.Changed += new EventHandler( OnPositiveBordersChanged );
            this.negativeFills.Changed += new EventHandler( OnNegativeFillsChanged );
            this.positiveFills.Changed += new EventHandler( OnPositiveFillsChanged );
        }

        #endregion // Constructors


        #region ICloneable Members

        /// <summary>
        /// Makes a copy of this series.
        /// </summary>
        /// <returns>A copy of this series.</returns>
        public Object Clone() {
            // Cloning goes through the copy constructor, so the clone gets its own collections and
            // its own event wiring.
            return new XYBubbleSeries( this );
        }

        #endregion // ICloneable Members


        #region XYSeries Overrides

        /// <summary>
        /// Bubble series report room for two error bars per point.
        /// </summary>
        internal override int ErrorBarCapacity {
            get {
                return 2;
            }
        }
        #endregion // XYSeries Overrides


        #region ChartSeries Overrides

        /// <summary>
        /// Gets the number of points (x, y) where dependent variable is functionally dependent on the independent variable.
        /// </summary>
        /// <example>
        /// <code>
        /// [C#]
        /// int count = yourLiveChart1.Model.Series[0].Count;
        /// </code>
        /// </example>
        [Browsable(false)]
        [FpCategory("Category_Data")]
        [ResourceKey("Count")]
        public override int Count {
            get {
                // An empty X or size list does not limit the count; it only takes part in the
                // minimum once it has at least one value.
                if (xValues.Count > 0 && sizeValues.Count > 0) {
					// With both X and size values present, a point needs all three, so the
					// shortest list wins; for example 5 X values, 4 Y values and 6 sizes give a
					// count of 4.
					return Math.Min(Math.Min(xValues.Count, yValues.Count), sizeValues.Count);
				}

                // Without size values a point needs only X and Y; for example 3 X values and 7 Y
                // values give 3.
                if (xValues.Count > 0) {
					return Math.Min(xValues.Count, yValues.Count);
				}

                // Without X values, only Y and size are paired; for example 5 Y values and 3 sizes
                // give 3.
                if (sizeValues.Count > 0) {
					return Math.Min(yValues.Count, sizeValues.Count);
				}

				// With neither X nor size values, every Y value counts as a point, and an empty Y
				// list gives 0.
				return yValues.Count;
            }
        }


		/// <summary>
		/// Gets a collection of independent variable values.
		/// </summary>
        /// <example>
        /// <code>
        /// [C#]
        /// // Find highest X value
        /// double temp;
        /// double highestPoint = 0;
        /// 
        /// if (yourLiveChart.Model.Series[0].XValues.Count &gt; 0)
        /// {
        ///     foreach (double xValue in yourLiveChart.Model.Series[0].XValues)
        ///     {
        ///         temp = xValue;
        /// 
        ///         if (temp &gt; highestPoint)
        ///             highestPoint = temp;
        ///     }
        ///                 
        ///     MessageBox.Show(&quot;The highest X value of Series 1 is &quot; + highestPoint);
        /// }
        /// </code>
        /// </example>
		[FpCategory("Category_Data")]
		[ResourceKey("Series_XValues")]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
		public DoubleCollection XValues {
			get {
				return xValues;
			}
		}


		/// <summary>
		/// Gets a collection of dependent variable values.
		/// </summary>
        /// <example>
        /// <code>
        /// [C#]
        /// double temp;
        /// double highestPoint = 0;
        /// 
        /// // Find highest Y value
        /// if (yourLiveChart.Model.Series[0].YValues.Count &gt; 0)
        /// {
        ///     foreach (double yValue in yourLiveChart.Model.Series[0].YValues)
        ///     {
        ///         temp = yValue;
        /// 
        ///         if (temp &gt; highestPoint)
        ///             highestPoint = temp;
        ///     }
        /// 
        ///     MessageBox.Show(&quot;The highest Y value of Series 1 is &quot; + highestPoint);
        /// }
        /// </code>
        /// </example>
		[FpCategory("Category_Data")]
		[ResourceKey("Series_YValues")]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
		public DoubleCollection YValues {
			get {
				return yValues;
			}
		}

        /// <summary>
        /// Gets a collection of bubble size variable.
        /// </summary>
        /// <example>
        /// <code>
        /// [C#]
        /// 
        /// double temp;
        /// double highestPoint = 0;
        /// 
        /// // Find highest size value
        /// if (yourLiveChart.Model.Series[0].SizeValues.Count &gt; 0)
        /// {
        ///     foreach (double sizeValue in yourLiveChart.Model.Series[0].SizeValues)
        ///     {
        ///         temp = sizeValue;
        /// 
        ///         if (temp &gt; highestPoint)
        ///             highestPoint = temp;
        ///     }
        /// 
        ///     MessageBox.Show("The highest size value of Series 1 is " + highestPoint);
        /// }
        /// </code>
        /// </example>
		[FpCategory("Category_Data")]
		[ResourceKey("Series_SizeValues")]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
		public DoubleCollection SizeValues {
			get {
				return sizeValues;
			}
		}

		#endregion // ChartSeries Overrides


        #region Properties

        /// <summary>
        /// Gets a collection of borders for data points with a size 
        /// value less than 0.
        /// </summary>
        /// <example>
        /// <code>
        /// [C#]
        /// // Set the border for the second point as a bubble in Series 1 as black, width of 2
        /// yourLiveChart1.Model.Series[0].NegativeBorders[1] = new Line(Color.Black, 2);
        /// </code>
        /// </example>
        [FpCategory("Category_Appearance")]
        [ResourceKey("Series_Negativeborders")]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
        public LineCollection NegativeBorders {
            get {
                return negativeBorders;
            }
        }


        /// <summary>
        /// Gets a collection of borders for data points with a size 
        /// value greater than 0.
        /// </summary>
        /// <example>
        /// <code>
        /// [C#]
        /// // Set the third bubble of Series 1 to have a default black line border
        /// yourLiveChart1.Model.Series[0].PositiveBorders[2] = new Line();
        /// </code>
        /// </example>
        [FpCategory("Category_Appearance")]
        [ResourceKey("Series_PositiveBorders")]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
        public LineCollection PositiveBorders {
            get {
                return positiveBorders;
            }
        }


        /// <summary>
        /// Gets a collection of fills for data points with a size 
        /// value less than 0.
        /// </summary>
        /// <example>
        /// <code>
        /// [C#]
        /// // Set the second point as a blue bubble in Series 1
        /// yourLiveChart1.Model.Series[0].NegativeFills[1] = new Fill(Color.Blue);
        /// </code>
        /// </example>
        [FpCategory("Category_Appearance")]
        [ResourceKey("Series_NegativeFills")]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
        public FillCollection NegativeFills {
            get {
                return negativeFills;
            }
        }


        /// <summary>
        /// Gets a collection of fills for data points with a size 
        /// value greater than 0.
        /// </summary>
        /// <example>
        /// <code>
        /// [C#]
        /// // Set the first point as a blue bubble in Series 1
        /// yourLiveChart1.Model.Series[0].PositiveFills[0] = new Fill(Color.Blue);
        /// </code>
        /// </example>
        [FpCategory("Category_Appearance")]
        [ResourceKey("Series_PositiveFills")]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
        public FillCollection PositiveFills {
            get {
                return positiveFills;
            }
        }


		/// <summary>
		/// Gets or sets the border around positive bubbles.
		/// </summary>
		/// <remarks>
		/// Set the border to null to turn it off.
		/// </remarks>
        /// <example>
        /// <code>
        /// [C#]
        /// // Set the Series 1 bubbles to have a default black line border
        /// yourLiveChart1.Model.Series[0].PositiveBorder = new Line();
        /// </code>
        /// </example>
        [FpCategory("Category_Appearance")]
        [DefaultValue(null)]
        [ResourceKey("PositiveBorder")]
        public Line PositiveBorder {
            get {
                return positiveBorder;
            }
            set {
                // Changed is raised only when a different instance is assigned; assigning the same
                // instance again raises nothing.
                if (positiveBorder != value) {
                    positiveBorder = value;
                    OnChanged( EventArgs.Empty );
                }
            }
        }


		/// <summary>
		/// Gets or sets the border around negative bubbles.
		/// </summary>
		/// <remarks>
		/// Set the border to null to turn it off.
		/// </remarks>
        /// <example>
        /// <code>
        /// [C#]
        /// // Set the Series 1 bubbles to have a red line border with a width of 2
        /// yourLiveChart1.Model.Series[0].NegativeBorder = new Line(Color.Red, 2);
        /// </code>
        /// </example>
        [FpCategory("Category_Appearance")]
        [DefaultValue(null)]
        [ResourceKey("NegativeBorder")]
        public Line NegativeBorder {
            get {
                return negativeBorder;
            }
            set {
                if (negativeBorder != value) {
                    negativeBorder = value;
                    OnChanged( EventArgs.Empty );
                }
            }
        }


		/// <summary>
		/// Gets or sets the fill for positive bubbles.
		/// </summary>
		/// <remarks>
		/// Set the fill to null to turn it off.
		/// </remarks>
        /// <example>
        /// <code>
        /// [C#]
        /// // Set the Series 1 bubbles to have a blue fill
        /// yourLiveChart1.Model.Series[0].PositiveFill = new Fill(Color.Blue);
        /// </code>
        /// </example>
        [FpCategory("Category_Appearance")]
        [DefaultValue(null)]
        [ResourceKey("PositiveFill")]
        public Fill PositiveFill {
            get {
                return positiveFill;
            }
            set {
                if (positiveFill != value) {
                    positiveFill = value;
                    OnChanged( EventArgs.Empty );
                }
            }
        }


		/// <summary>
		/// Gets or sets the fill for negative bubbles.
		/// </summary>
		/// <remarks>
		/// Set the fill to null to turn it off.
		/// </remarks>
        /// <example>
        /// <code>
        /// [C#]
        /// // Set the Series 1 bubbles to have a green fill for bubbles with a size value of less than 0.
        /// yourLiveChart1.Model.Series[0].NegativeFill = new Fill(Color.Green);
        /// </code>
		/// </example>
        [FpCategory("Category_Appearance")]
        [DefaultValue(null)]
        [ResourceKey("NegativeFill")]
        public Fill NegativeFill {
            get {
                return negativeFill;
            }
            set {
                if (negativeFill != value) {
                    negativeFill = value;
                    OnChanged( EventArgs.Empty );
                }
            }
        }


		/// <summary>
		/// Gets or sets the bubble size as a fraction of the
		/// total X space a bubble is given.
		/// </summary>
		/// <remarks>
		/// <para>The value must be greater than 0, but not more than 1.</para>
		/// </remarks>
        /// <example>
        /// <code>
        /// [C#]
        /// // Set the size of all bubbles in Series 1 to 80 % of the available space
        /// yourLiveChart1.Model.Series[0].BubbleSize = .80f;
        /// </code>
        /// </example>
        [FpCategory("Category_Appearance")]
        [DefaultValue(DefaultBubbleSize)]
        [ResourceKey("BubbleSize")]
        public float BubbleSize {
            get {
                return bubbleSize;
            }
            set {
                // An equal value returns early without checking the range or raising Changed.
                if (bubbleSize != value) {
                    // The test is written as two negated comparisons so that NaN fails both and is
                    // rejected along with 0, negatives and values above 1; 1 itself is accepted.
                    if (!(0 < value) || !(value <= 1)) {
                        throw new ArgumentOutOfRangeException("value");
                    }
                    bubbleSize = value;
                    OnChanged( EventArgs.Empty );
                }
            }
        }


		/// <summary>
		/// Gets or sets the space between bubbles and walls of the
		/// Axis XY control.
		/// </summary>
		/// <remarks>
		/// <para>The value must be equal to or greater than 0, but not more
		/// than 5.</para>
		/// </remarks>
        /// <example>
        /// <code>
        /// [C#]
        /// // Set the distance between all bubbles in Series 1 and the edge of the chart to 2.5 bubble widths
        /// yourLiveChart1.Model.Series[0].GapDepth = 2.5f;
        /// </code>
        /// </example>
        [FpCategory("Category_Appearance")]
        [DefaultValue(DefaultGapDepth)]
        [ResourceKey("GapDepth")]
        public float GapDepth {
            get {
                return gapDepth;
            }
            set {
                // An equal value returns early without checking the range or raising Changed.
                if (gapDepth != value) {
                    // Both 0 and 5 are accepted, and NaN fails the negated comparisons and is
                    // rejected.
                    if (!(0 <= value) || !(value <= 5)) {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    gapDepth = value;
                    OnChanged( EventArgs.Empty );
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether data points with negative
        /// bubble size values are drawn.
        /// </summary>
        /// <example>
        /// <code>
        /// [C#]
        /// // Draw bubbles that have a negative size value
        /// yourLiveChart1.Model.Series[0].NegativeVisible = true;
        /// </code>
        /// </example>
        [FpCategory("Category_Appearance")]
        [DefaultValue(DefaultNegativeVisible)]
        [ResourceKey("NegativeVisible")]
        public bool NegativeVisible {
            get {
                return negativeVisible;
            }
            set {
                if (negativeVisible != value) {
                    negativeVisible = value;
                    OnChanged( EventArgs.Empty );
                }
            }
        }


		/// <summary>
		/// Gets or sets a value indicating whether bubble size
		/// represents volume or area of bubble.
		/// </summary>
        /// <example>
        /// <code>
        /// [C#]
        /// // Make the X space of bubbles in Series 1 proportional to the square root of the bubble's size value
        /// yourLiveChart1.Model.Series[0].SizeRepresentsArea = true;
        /// </code>
        /// </example>
        [FpCategory("Category_Appearance")]
        [DefaultValue(DefaultSizeRepresentsArea)]
        [ResourceKey("SizeRepresentsArea")]
        public bool SizeRepresentsArea {
            get {
                return sizeRepresentsArea;
            }
            set {
                if (sizeRepresentsArea != value) {
                    sizeRepresentsArea = value;
                    OnChanged( EventArgs.Empty );
                }
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether each data point bubble uses
        /// a different fill from the series predefined "RenderFills" collection.
        /// </summary>
        /// <example>
        /// <code>
        /// [C#]
        /// // Turn off drawing of a separate fill for each bubble and use fills from shared RenderFills collection
        /// yourLiveChart1.Model.Series[0].VaryColors = false;
        /// </code>
        /// </example>
        [FpCategory("Category_Appearance")]
        [DefaultValue(DefaultVaryColors)]
        [ResourceKey("VaryColors")]
        public bool VaryColors {
            get {
                return varyColors;
            }
            set {
                if (varyColors != value) {
                    varyColors = value;
                    OnChanged( EventArgs.Empty );
                }
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether the data point points label contains 
        /// the point x value.
        /// </summary>
        /// <example>
        /// <code>
        /// [C#]
        /// // Turn off X value in labels of Series 1
        /// yourLiveChart1.Model.Series[0].LabelContainsXValue = false;
        /// </code>
        /// </example>
        [FpCategory("Category_Labels")]
        [DefaultValue(DefaultLabelContainsXValue)]
        [ResourceKey("Series_LabelContainsXValue")]
        public bool LabelContainsXValue {
            get {
                return labelContainsXValue;
            }
            set {
                if (labelContainsXValue != value) {
                    labelContainsXValue = value;
                    OnChanged( EventArgs.Empty );
                }
            }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether the data point points label contains 
        /// the point y value.
        /// </summary>
        /// <example>
        /// <code>
        /// [C#]
        /// // Turn off Y value in labels of Series 1
        /// yourLiveChart1.Model.Series[0].LabelContainsYValue = false;
        /// </code>
        /// </example>
        [FpCategory("Category_Labels")]
        [DefaultValue(DefaultLabelContainsYValue)]
        [ResourceKey("Series_LabelContainsYValue")]
        public bool LabelContainsYValue {
            get {
                return labelContainsYValue;
            }
            set {
                if (labelContainsYValue != value) {
                    labelContainsYValue = value;
                    OnChanged( EventArgs.Empty );
                }
            }
        }


		/// <summary>
		/// Gets or sets a value indicating whether the data point points label contains 
        /// the point bubble size value.
		/// </summary>
        /// <example>
        /// <code>
        /// [C#]
        /// // Turn off bubble size value in labels of Series 1
        /// yourLiveChart1.Model.Series[0].LabelContainsSizeValue = false;
        /// </code>
        /// </example>
        [FpCategory("Category_Labels")]
        [DefaultValue(DefaultLabelContainsSizeValue)]
        [ResourceKey("Series_LabelContainsSizeValue")]
		public bool LabelContainsSizeValue {
			get {
				return labelContainsSizeValue;
			}
			set {
				if (labelContainsSizeValue != value) {
					labelContainsSizeValue = value;
                    OnChanged( EventArgs.Empty );
				}
			}
		}

		#endregion // Properties


		#region Methods
       
            #region Event Handlers

        private void OnXValuesChanged( Object ObjectBeingWatched, EventArgs e ) {
            OnChanged( EventArgs.Empty );
        }
        
        private void OnYValuesChanged( Object ObjectBeingWatched, EventArgs e ) {
            OnChanged( EventArgs.Empty );
        }
        
        private void OnSizeValuesChanged( Object ObjectBeingWatched, EventArgs e ) {
            OnChanged( EventArgs.Empty );
        }

        private void OnNegativeBordersChanged( Object ObjectBeingWatched, EventArgs e ) {
            OnChanged( EventArgs.Empty );
        }

        private void OnPositiveBordersChanged( Object ObjectBeingWatched, EventArgs e ) {
            OnChanged( EventArgs.Empty );
        }

        private void OnNegativeFillsChanged( Object ObjectBeingWatched, EventArgs e ) {
            OnChanged( EventArgs.Empty );
        }

        private void OnPositiveFillsChanged( Object ObjectBeingWatched, EventArgs e ) {
            OnChanged( EventArgs.Empty );
        }
            #endregion // Event Handlers


            #region IXmlSerializable Members

        /// <summary>
        /// Describes the XML Schema used by the XML serialization.
        /// </summary>
        /// <returns>The XML Schema of a series.</returns>
        public override XmlSchema GetSchema() {
            // No schema is supplied; reading and writing are driven entirely by ReadXml and
            // WriteXml.
            return null;
        }

        /// <summary>
        /// Reads an object's data transfer from XML.
        /// </summary>
        /// <param name="reader">The XmlReader to or from which the object is read.</param>
        public override void ReadXml( XmlReader reader ) {
            ChartHelpers.IValueConverter typeConverterForLine = ChartHelpers.ValueConverters.CreateValueConverter(typeof( Line ));
            ChartHelpers.IValueConverter typeConverterForFill = ChartHelpers.ValueConverters.CreateValueConverter(typeof( Fill ));
            ChartHelpers.IValueConverter typeConverterForFloat = ChartHelpers.ValueConverters.CreateValueConverter(typeof( float ));

            // Every attribute read here is written by WriteXml, except the four border and fill
            // attributes, which WriteXml omits when the value is null.
            positiveBorder = (Line)typeConverterForLine.FromInvariantString( reader.GetAttribute( "PositiveBorder" ) );
            negativeBorder = (Line)typeConverterForLine.FromInvariantString( reader.GetAttribute( "NegativeBorder" ) );
            positiveFill = (Fill)typeConverterForFill.FromInvariantString( reader.GetAttribute( "PositiveFill" ) );
            negativeFill = (Fill)typeConverterForFill.FromInvariantString( reader.GetAttribute( "NegativeFill" ) );
            // Values read here are assigned to the fields directly, so the BubbleSize and GapDepth
            // range checks are not applied and Changed is not raised.
            bubbleSize = (float)typeConverterForFloat.FromInvariantString( reader.GetAttribute( "BubbleSize" ) );
            gapDepth = (float)typeConverterForFloat.FromInvariantString( reader.GetAttribute( "GapDepth" ) );
            negativeVisible = bool.Parse( reader.GetAttribute( "NegativeVisible" ) );
            sizeRepresentsArea = bool.Parse( reader.GetAttribute( "SizeRepresentsArea" ) );
            varyColors = bool.Parse( reader.GetAttribute( "VaryColors" ) );
            labelContainsXValue = bool.Parse( reader.GetAttribute( "LabelContainsXValue" ) );
            labelContainsYValue = bool.Parse( reader.GetAttribute( "LabelContainsYValue" ) );
            labelContainsSizeValue = bool.Parse( reader.GetAttribute( "LabelContainsSizeValue" ) );

            // The bubble attributes are read before the base reader runs, while the reader is
            // still positioned on the series element that carries them.
            base.ReadXml( reader );
        }

        /// <summary>
        /// Reads an object element/attribute from XML.
        /// </summary>
        /// <param name="reader">The XmlReader to or from which the object is read.</param>
        /// <returns>A boolean value indicating success.</returns>
        protected override bool ReadXmlElement( XmlReader reader ) {

            // The base class gets the first chance at each element, and only names it does not
            // claim reach the bubble-specific reader.
            if ( base.ReadXmlElement( reader ) == true )
                return true;

            if ( this.ReadXmlElementOrAttribute( reader ) == true )
                return true;

            // Returning false tells the caller that this element was not recognized by this class
            // or its base.
            return false;
        }

        /// <summary>
        /// Handles the child elements that WriteXml emits after the base content; returns true for
        /// any of these names even when nothing was read from them.
        /// </summary>
        private bool ReadXmlElementOrAttribute( XmlReader reader ) {
            if ( reader.Name == "XValues" ) {
                ChartHelpers.ReadDoubleCollectionXml( reader, xValues );
                return true;
            }

            if ( reader.Name == "YValues" ) {
                ChartHelpers.ReadDoubleCollectionXml( reader, yValues );
                return true;
            }

            if ( reader.Name == "SizeValues" ) {
                ChartHelpers.ReadDoubleCollectionXml( reader, sizeValues );
                return true;
            }

            if ( reader.Name == "NegativeBorders" ) {
                // An element with no attributes returns true without clearing, so a series saved
                // with an empty collection leaves the current collection unchanged.
                if ( reader.HasAttributes ) {
                    ChartHelpers.IValueConverter typeConverterForLine = ChartHelpers.ValueConverters.CreateValueConverter(typeof( Line ));

                    // Clearing before adding makes the loaded list replace the existing one rather
                    // than extend it.
                    negativeBorders.Clear();

                    // Attributes are taken in document order and their names are ignored, so the
                    // position in the list comes only from the order in which WriteXml wrote
                    // NegativeBorder0, NegativeBorder1 and so on.
                    while ( reader.MoveToNextAttribute() ) {

                        negativeBorders.Add( (Line)typeConverterForLine.FromInvariantString( reader.ReadContentAsString() ) );

                    }
                }
                return true;
            }

            if ( reader.Name == "PositiveBorders" ) {

                if ( reader.HasAttributes ) {
                    ChartHelpers.IValueConverter typeConverterForLine = ChartHelpers.ValueConverters.CreateValueConverter(typeof( Line ));

                    // Clearing before adding makes the loaded list replace the existing one rather
                    // than extend it.
                    positiveBorders.Clear();

                    // Attribute names are ignored; the list order follows document order.
                    while ( reader.MoveToNextAttribute() ) {

                        positiveBorders.Add( (Line)typeConverterForLine.FromInvariantString( reader.ReadContentAsString() ) );

                    }
                }
                return true;
            }

            if ( reader.Name == "NegativeFills" ) {

                if ( reader.HasAttributes ) {
                    ChartHelpers.IValueConverter typeConverterForFill = ChartHelpers.ValueConverters.CreateValueConverter(typeof( Fill ));

                    // Clearing before adding makes the loaded list replace the existing one rather
                    // than extend it.
                    negativeFills.Clear();

                    // Attribute names are ignored; the list order follows document order.
                    while ( reader.MoveToNextAttribute() ) {

                        negativeFills.Add( (Fill)typeConverterForFill.FromInvariantString( reader.ReadContentAsString() ) );

                    }
                }
                return true;
            }

            if ( reader.Name == "PositiveFills" ) {

                if ( reader.HasAttributes ) {
                    ChartHelpers.IValueConverter typeConverterForFill = ChartHelpers.ValueConverters.CreateValueConverter(typeof( Fill ));

                    // Clearing before adding makes the loaded list replace the existing one rather
                    // than extend it.
                    positiveFills.Clear();

                    // Attribute names are ignored; the list order follows document order.
                    while ( reader.MoveToNextAttribute() ) {

                        positiveFills.Add( (Fill)typeConverterForFill.FromInvariantString( reader.ReadContentAsString() ) );

                    }
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Writes an object's data transfer to XML.
        /// </summary>
        /// <param name="writer">The XmlWriter to or from which the object is read.</param>
        public override void WriteXml( XmlWriter writer ) {

            // write start tag
            writer.WriteStartElement( "XYBubbleSeries" );

            ChartHelpers.IValueConverter typeConverterForLine = ChartHelpers.ValueConverters.CreateValueConverter(typeof( Line ));
            ChartHelpers.IValueConverter typeConverterForFill = ChartHelpers.ValueConverters.CreateValueConverter(typeof( Fill ));
            ChartHelpers.IValueConverter typeConverterForFloat = ChartHelpers.ValueConverters.CreateValueConverter(typeof( float ));

            // write properties
            if ( negativeBorder != null ) {
                writer.WriteAttributeString( "NegativeBorder", typeConverterForLine.ToInvariantString( negativeBorder ) );
            }

            if ( positiveBorder != null ) {
                writer.WriteAttributeString( "PositiveBorder", typeConverterForLine.ToInvariantString( positiveBorder ) );
            }

            if ( negativeFill != null ) {
                writer.WriteAttributeString( "NegativeFill", typeConverterForFill.ToInvariantString( negativeFill ) );
            }

            if ( positiveFill != null ) {
                writer.WriteAttributeString( "PositiveFill", typeConverterForFill.ToInvariantString( positiveFill ) );
            }

            // Floats go through the invariant converter so the saved text does not depend on the
            // current culture.
            writer.WriteAttributeString( "BubbleSize", typeConverterForFloat.ToInvariantString( bubbleSize ) );
            writer.WriteAttributeString( "GapDepth", typeConverterForFloat.ToInvariantString( gapDepth ) );
            // Booleans are written as the text "True" or "False", which bool.Parse in ReadXml
            // accepts.
            writer.WriteAttributeString( "NegativeVisible", negativeVisible.ToString() );
            writer.WriteAttributeString( "SizeRepresentsArea", sizeRepresentsArea.ToString() );
            writer.WriteAttributeString( "VaryColors", varyColors.ToString() );
            writer.WriteAttributeString( "LabelContainsXValue", labelContainsXValue.ToString() );
            writer.WriteAttributeString( "LabelContainsYValue", labelContainsYValue.ToString() );
            writer.WriteAttributeString( "LabelContainsSizeValue", labelContainsSizeValue.ToString() );

            // The base content is written after all of this class's attributes, because attributes
            // can no longer be added once the base class begins writing child content.
            base.WriteXml( writer );

            // write XValues collection
            writer.WriteStartElement( "XValues" );

            if ( xValues != null ) {
                ChartHelpers.WriteDoubleCollectionXml( writer, xValues, "XValue" );
            }

            writer.WriteEndElement();

            // write YValues collection
            writer.WriteStartElement( "YValues" );

            if ( yValues != null ) {
                ChartHelpers.WriteDoubleCollectionXml( writer, yValues, "YValue" );
            }

            writer.WriteEndElement();

            // write SizeValues collection
            writer.WriteStartElement( "SizeValues" );

            if ( sizeValues != null ) {
                ChartHelpers.WriteDoubleCollectionXml( writer, sizeValues, "SizeValue" );
            }

            writer.WriteEndElement();

            // write NegativeBorders
            writer.WriteStartElement( "NegativeBorders" );

            if ( negativeBorders != null && negativeBorders.Count > 0 ) {

                for ( int i = 0; i < negativeBorders.Count; i++ ) {
                    // The index suffix gives each attribute a unique name, since one element
                    // cannot carry two attributes with the same name; for example three borders
                    // produce NegativeBorder0, NegativeBorder1 and NegativeBorder2.
                    writer.WriteAttributeString( "NegativeBorder" + i.ToString(), typeConverterForLine.ToInvariantString( negativeBorders[i] ) );
                }
            }
            writer.WriteEndElement();

            // write PositiveBorders
            writer.WriteStartElement( "PositiveBorders" );

            if ( positiveBorders != null && positiveBorders.Count > 0 ) {

                for ( int i = 0; i < positiveBorders.Count; i++ ) {
                    // The index suffix keeps the attribute names unique within the element.
                    writer.WriteAttributeString( "PositiveBorder" + i.ToString(), typeConverterForLine.ToInvariantString( positiveBorders[i] ) );
                }
            }
            writer.WriteEndElement();

            // write NegativeFills
            writer.WriteStartElement( "NegativeFills" );

            if ( negativeFills != null && negativeFills.Count > 0 ) {

                for ( int i = 0; i < negativeFills.Count; i++ ) {
                    // The index suffix keeps the attribute names unique within the element.
                    writer.WriteAttributeString( "NegativeFill" + i.ToString(), typeConverterForFill.ToInvariantString( negativeFills[i] ) );
                }
            }
            writer.WriteEndElement();

            // write PositiveFills
            writer.WriteStartElement( "PositiveFills" );

            if ( positiveFills != null && positiveFills.Count > 0 ) {

                for ( int i = 0; i < positiveFills.Count; i++ ) {
                    // The index suffix keeps the attribute names unique within the element.
                    writer.WriteAttributeString( "PositiveFill" + i.ToString(), typeConverterForFill.ToInvariantString( positiveFills[i] ) );
                }
            }
            writer.WriteEndElement();

            // write end tag
            writer.WriteEndElement();
        }

            #endregion // IXmlSerializable Members

		#endregion // Methods

    }
}
