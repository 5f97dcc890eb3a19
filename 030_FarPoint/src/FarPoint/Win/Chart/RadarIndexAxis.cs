#region Using directives

using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Drawing;
using System.Globalization;
using FarPoint.Win.Chart.Design;

#endregion Using directives

namespace FarPoint.Win.Chart
{
    /// <summary>
    /// Specifies properties used to display the radar index axis. 
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GenericTypeConverter<RadarIndexAxis>))]
    public class RadarIndexAxis : Axis, ICloneable, IXmlSerializable, ILabelNumberFormat
    {
        private const String DefaultTitle = "";

        private const Object DefaultTitleDataSource = null;

        private const String DefaultTitleDataField = "";

        // Default property values.

        private const Int32 DefaultRotationAngle = 0;

        private const TextDirection DefaultTextDirection = TextDirection.Horizontal;

        private const Font DefaultTitleTextFont = null;

        private const Font DefaultLabelTextFont = null;

        private const Fill DefaultTitleTextFill = null;

        private const Fill DefaultLabelTextFill = null;

        private const Line DefaultRulerLine = null;

        private const Line DefaultMajorGridLine = null;

        private const Line DefaultMinorGridLine = null;

        private const Boolean DefaultTitleVisible = true;

        private const Boolean DefaultRulerVisible = true;

        private const Boolean DefaultMajorGridVisible = true;

        private const Boolean DefaultMinorGridVisible = false;

        private const Boolean DefaultMajorTickVisible = true;

        private const Boolean DefaultMinorTickVisible = false;

        private const Boolean DefaultLabelVisible = true;

        private const Boolean DefaultReverse = false;

        private const Boolean DefaultAutoMajorUnit = true;

        private const Boolean DefaultAutoMinorUnit = true;

        private const Boolean DefaultAutoLabelUnit = true;

        private const Double DefaultMajorUnit = 1;

        private const Double DefaultMinorUnit = 1;

        private const Double DefaultLabelUnit = 1;

        private const Single DefaultTitleOffset = 13.5f;

        private const Single DefaultLabelOffset = 4.5f;

        private const Single DefaultRulerOffset = 0f;

        private const Single DefaultMajorTickLength = 4.5f;

        private const Single DefaultMinorTickLength = 3f;

        private const string DefaultLabelNumberFormat = "";

        // Internal constants.

        private const Int32 InitialRotationAngle = 0;

        private const TextDirection InitialTextDirection = TextDirection.Horizontal;

        String title;

        Object titleDataSource;

        String titleDataField;

        Font titleTextFont;

        Font labelTextFont;

        Fill titleTextFill;

        Fill labelTextFill;

        Line rulerLine;

        Line majorGridLine;

        Line minorGridLine;

        Boolean titleVisible;

        Boolean rulerVisible;

        Boolean majorGridVisible;

        Boolean minorGridVisible;

        Boolean majorTickVisible;

        Boolean minorTickVisible;

        Boolean labelVisible;

        Boolean reverse;

        Boolean autoMajorUnit;

        Boolean autoMinorUnit;

        Boolean autoLabelUnit;

        Double majorUnit;

        Double minorUnit;

        Double labelUnit;

        Single titleOffset;

        Single labelOffset;

        Single rulerOffset;

        Single majorTickLength;

        Single minorTickLength;

        String labelNumberFormat;

        TextRotation titleRotation;

        TextRotation labelRotation;

        /// <summary>
        /// Initializes a new instance of the <see cref="RadarIndexAxis"/> class.
        /// </summary>
        public RadarIndexAxis()
        {
            title = DefaultTitle;
            titleDataSource = DefaultTitleDataSource;
            titleDataField = DefaultTitleDataField;
            titleTextFont = DefaultTitleTextFont;
            labelTextFont = DefaultLabelTextFont;
            titleTextFill = DefaultTitleTextFill;
            labelTextFill = DefaultLabelTextFill;
            rulerLine = DefaultRulerLine;
            majorGridLine = DefaultMajorGridLine;
            minorGridLine = DefaultMinorGridLine;
            titleVisible = DefaultTitleVisible;
            rulerVisible = DefaultRulerVisible;
            majorGridVisible = DefaultMajorGridVisible;
            minorGridVisible = DefaultMinorGridVisible;
            majorTickVisible = DefaultMajorTickVisible;
            minorTickVisible = DefaultMinorTickVisible;
            labelVisible = DefaultLabelVisible;
            reverse = DefaultReverse;
            autoMajorUnit = DefaultAutoMajorUnit;
            autoMinorUnit = DefaultAutoMinorUnit;
            autoLabelUnit = DefaultAutoLabelUnit;
            majorUnit = DefaultMajorUnit;
            minorUnit = DefaultMinorUnit;
            labelUnit = DefaultLabelUnit;
            titleOffset = DefaultTitleOffset;
            labelOffset = DefaultLabelOffset;
            rulerOffset = DefaultRulerOffset;
            majorTickLength = DefaultMajorTickLength;
            minorTickLength = DefaultMinorTickLength;
            labelNumberFormat = DefaultLabelNumberFormat;
            titleRotation = new TextRotation(InitialRotationAngle, InitialTextDirection);
            labelRotation = new TextRotation(InitialRotationAngle, InitialTextDirection);
        }

        /// <summary>
        /// Copy constructor used by Clone. Fonts, fills, lines and the title data source are shared
        /// by reference with the source axis, while both TextRotation objects are rebuilt so the
        /// two axes never share rotation state.
        /// </summary>
        public RadarIndexAxis(RadarIndexAxis axis)
            : base(axis)
        {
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
            rulerVisible = axis.rulerVisible;
            majorGridVisible = axis.majorGridVisible;
            minorGridVisible = axis.minorGridVisible;
            majorTickVisible = axis.majorTickVisible;
            minorTickVisible = axis.minorTickVisible;
            labelVisible = axis.labelVisible;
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
            titleRotation = new TextRotation(axis.TitleRotationAngle, axis.TitleTextDirection);
            labelRotation = new TextRotation(axis.LabelRotationAngle, axis.LabelTextDirection);

            // The copy must subscribe to the shared binding list itself; without this, list
            // changes would raise change notices on the source axis but not on the copy.
            AttachTitleDataSource();
        }

        /// <summary>
        /// Returns a duplicate copy of the current axis.
        /// </summary>
        /// <returns>A duplicate copy of the current axis.</returns>
        public Object Clone()
        {
            return new RadarIndexAxis(this);
        }

        /// <summary>
        /// Gets or sets the text displayed along the axis. 
        /// </summary>
        [FpCategoryAttribute("Category_Title"),
        DefaultValue(""),
        ResourceKeyAttribute("Title")]
        public String Title
        {
            get
            {
                // While a data source is bound, the stored title is ignored and the text is
                // rebuilt on every read from the list items, so it always reflects the current
                // list contents.
                if (titleDataSource != null)
                {
                    Int32 x = ChartHelpers.GetListCount(titleDataSource);

                    String str = "";

                    // Items that are null or empty are skipped, and a single space goes only
                    // between non-empty items. For example, items "Q1", "", "Sales" give "Q1
                    // Sales"; an empty list gives "".
                    for (Int32 i = 0; i < x; i++)
                    {
                        String item = ChartHelpers.GetStringFromListItem(titleDataSource, i, titleDataField);

                        if (!string.IsNullOrEmpty(item))
                        {
                            if (!string.IsNullOrEmpty(str))
                            {
                                str += " ";
                            }

                            str += item;
                        }
                    }

                    return str;
                }

                return title;
            }
            set
            {
                // A bound title cannot be set directly; clear TitleDataSource first. This check
                // comes before the equality test, so even assigning the current text throws.
                if (titleDataSource != null)
                {
                    throw new NotSupportedException();
                }

                if (title != value)
                {
                    // Null is rejected only when it differs from the current title, and the field
                    // is never null, so any null assignment reaches this throw.
                    if (value == null)
                    {
                        throw new ArgumentNullException("value");
                    }

                    title = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the data source to which the <see cref="RadarIndexAxis.TitleDataField"/> 
        /// is bound.
        /// </summary>
        [Browsable(false),
        FpCategoryAttribute("Category_Title"),
        DefaultValue(null),
        ResourceKeyAttribute("TitleDataSource")]
        public Object TitleDataSource
        {
            get
            {
                return titleDataSource;
            }
            set
            {
                // The order matters: detach from the old list before replacing the field,
                // otherwise the handler stays on the old list and keeps raising change notices.
                // The stored title is cleared so that unbinding later leaves an empty title rather
                // than stale text.
                if (titleDataSource != value)
                {
                    DetachTitleDataSource();

                    titleDataSource = value;
                    title = "";

                    AttachTitleDataSource();

                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the specified data member of the data source 
        /// (specified by the <see cref="RadarIndexAxis.TitleDataSource"/>) from which
        /// the text displayed along the axis is derived.
        /// </summary>
        [Browsable(false),
        FpCategoryAttribute("Category_Title"),
        DefaultValue(""),
        ResourceKeyAttribute("TitleDataField")]
        public String TitleDataField
        {
            get
            {
                return titleDataField;
            }
            set
            {
                if (titleDataField != value)
                {
                    if (value == null)
                    {
                        throw new ArgumentNullException("value");
                    }

                    titleDataField = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the angle of rotation of the text displayed along the axis.
        /// </summary>
        /// <value>An <see cref="System.Int32" />.</value>
        /// <remarks>
        /// <para>If the <see cref="TextAxis.TitleTextDirection"/> property is set to
        /// <see cref="TextDirection.Horizontal"/>, 
        /// of the text is rotated counterclockwise by the specified angle.</para>
        /// <para>If the <see cref="TextAxis.TitleTextDirection"/> property is set to
        /// <see cref="TextDirection.Vertical"/>, 
        /// of the text will be ignored.</para>
        /// </remarks>
        [FpCategoryAttribute("Category_Title"),
        ResourceKeyAttribute("TitleRotationAngle"),
        DefaultValue(0)]
        public Int32 TitleRotationAngle
        {
            get
            {
                return titleRotation.Angle;
            }
            set
            {
                // The angle is compared after assignment because TextRotation may adjust the value
                // it stores; a change notice is raised only when the stored angle actually
                // changes.
                Int32 x = titleRotation.Angle;
                titleRotation.Angle = value;
                if (x != titleRotation.Angle)
                {
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the direction in which the text displayed along the axis
        /// should be arranged.
        /// </summary>
        /// <value>One of the <see cref="TextDirection"/> values.</value>
        [FpCategoryAttribute("Category_Title"),
        ResourceKeyAttribute("TitleTextDirection"),
        DefaultValue(TextDirection.Horizontal)]
        public TextDirection TitleTextDirection
        {
            get
            {
                return titleRotation.Direction;
            }
            set
            {
                // Compared after assignment, as with the angle, so a notice is raised only when
                // the stored direction differs.
                TextDirection x = titleRotation.Direction;
                titleRotation.Direction = value;
                if (x != titleRotation.Direction)
                {
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Subscribes only when the data source can be used as an IBindingList. Other sources are
        /// read on each Title get but never raise change notices.
        /// </summary>
        void AttachTitleDataSource()
        {
            IBindingList bindingList = ChartHelpers.AsBindingList(titleDataSource);

            if (bindingList != null)
            {
                bindingList.ListChanged += new ListChangedEventHandler(OnTitleDataSourceListChanged);
            }
        }

        /// <summary>
        /// Must run while titleDataSource still holds the old source. The handler is a method group
        /// on this instance, so a new delegate removes the one added in AttachTitleDataSource.
        /// </summary>
        void DetachTitleDataSource()
        {
            IBindingList bindingList = ChartHelpers.AsBindingList(titleDataSource);

            if (bindingList != null)
            {
                bindingList.ListChanged -= new ListChangedEventHandler(OnTitleDataSourceListChanged);
            }
        }

        /// <summary>
        /// Every list change, whatever its kind, is reported as a general change of this axis,
        /// because the derived title may differ.
        /// </summary>
        void OnTitleDataSourceListChanged(Object sender, ListChangedEventArgs e)
        {
            OnChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Gets or sets the font used to display the text of the axis title.
        /// </summary>
        [FpCategoryAttribute("Category_Title"),
        DefaultValue(null),
        ResourceKeyAttribute("TitleTextFont")]
        public Font TitleTextFont
        {
            get
            {
                return titleTextFont;
            }
            set
            {
                if (titleTextFont != value)
                {
                    titleTextFont = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the font used to display the text of the labels. 
        /// </summary>
        [FpCategoryAttribute("Category_Labels"),
        DefaultValue(null),
        ResourceKeyAttribute("LabelTextFont")]
        public Font LabelTextFont
        {
            get
            {
                return labelTextFont;
            }
            set
            {
                if (labelTextFont != value)
                {
                    labelTextFont = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the fill style to use to display the text of the axis title.
        /// </summary>
        [FpCategoryAttribute("Category_Title"),
        DefaultValue(null),
        ResourceKeyAttribute("TitleTextFill")]
        public Fill TitleTextFill
        {
            get
            {
                return titleTextFill;
            }
            set
            {
                if (titleTextFill != value)
                {
                    titleTextFill = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the fill style to use to display the text of the labels. 
        /// </summary>
        [FpCategoryAttribute("Category_Labels"),
        DefaultValue(null),
        ResourceKeyAttribute("LabelTextFill")]
        public Fill LabelTextFill
        {
            get
            {
                return labelTextFill;
            }
            set
            {
                if (labelTextFill != value)
                {
                    labelTextFill = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the line style for the baseline of the axis. 
        /// </summary>
        [FpCategoryAttribute("Category_Ruler"),
        DefaultValue(null),
        ResourceKeyAttribute("RulerLine")]
        public Line RulerLine
        {
            get
            {
                return rulerLine;
            }
            set
            {
                if (rulerLine != value)
                {
                    rulerLine = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the line style for the major gridlines.
        /// </summary>
        [FpCategoryAttribute("Category_Gridlines"),
        DefaultValue(null),
        ResourceKeyAttribute("MajorGridLine")]
        public Line MajorGridLine
        {
            get
            {
                return majorGridLine;
            }
            set
            {
                if (majorGridLine != value)
                {
                    majorGridLine = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the line style for the minor gridlines.
        /// </summary>
        [FpCategoryAttribute("Category_Gridlines"),
        DefaultValue(null),
        ResourceKeyAttribute("MinorGridLine")]
        public Line MinorGridLine
        {
            get
            {
                return minorGridLine;
            }
            set
            {
                if (minorGridLine != value)
                {
                    minorGridLine = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to display the text along the axis.
        /// </summary>
        /// <value><see langword="true"/> to display text; 
        /// otherwise, <see langword="false" />. Default is <see langword="true" />.</value>
        /// <seealso cref="Title"/>
        [FpCategoryAttribute("Category_Title"),
        DefaultValue(true),
        ResourceKeyAttribute("TitleVisible")]
        public Boolean TitleVisible
        {
            get
            {
                return titleVisible;
            }
            set
            {
                if (titleVisible != value)
                {
                    titleVisible = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to display the ruler of the axis.
        /// </summary>
        /// <value><see langword="true"/> to display it; 
        /// otherwise, <see langword="false" />. Default is <see langword="true" />.</value>
        [FpCategoryAttribute("Category_Ruler"),
        DefaultValue(true),
        ResourceKeyAttribute("RulerVisible")]
        public Boolean RulerVisible
        {
            get
            {
                return rulerVisible;
            }
            set
            {
                if (rulerVisible != value)
                {
                    rulerVisible = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to display the major gridlines.
        /// </summary>
        /// <value><see langword="true"/> to display the major gridlines; 
        /// otherwise <see langword="false" />. Default is <see langword="true" />.</value>
        [FpCategoryAttribute("Category_Gridlines"),
        DefaultValue(true),
        ResourceKeyAttribute("MajorGridVisible")]
        public Boolean MajorGridVisible
        {
            get
            {
                return majorGridVisible;
            }
            set
            {
                if (majorGridVisible != value)
                {
                    majorGridVisible = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to display the minor gridlines.
        /// </summary>
        /// <value><see langword="true"/> to display the minor gridlines; 
        /// otherwise <see langword="false" />. Default is <see langword="false" />.</value>
        [FpCategoryAttribute("Category_Gridlines"),
        DefaultValue(false),
        ResourceKeyAttribute("MinorGridVisible")]
        public Boolean MinorGridVisible
        {
            get
            {
                return minorGridVisible;
            }
            set
            {
                if (minorGridVisible != value)
                {
                    minorGridVisible = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to display the major ticks.
        /// </summary>
        /// <value><see langword="true"/> to display the major ticks; 
        /// otherwise <see langword="false" />. Default is <see langword="true" />.</value>
        [FpCategoryAttribute("Category_Ticks"),
        DefaultValue(true),
        ResourceKeyAttribute("MajorTickVisible")]
        public Boolean MajorTickVisible
        {
            get
            {
                return majorTickVisible;
            }
            set
            {
                if (majorTickVisible != value)
                {
                    majorTickVisible = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to display the minor ticks.
        /// </summary>
        /// <value><see langword="true"/> to display the minor ticks; 
        /// otherwise <see langword="false" />. Default is <see langword="false" />.</value>
        [FpCategoryAttribute("Category_Ticks"),
        DefaultValue(false),
        ResourceKeyAttribute("MinorTickVisible")]
        public Boolean MinorTickVisible
        {
            get
            {
                return minorTickVisible;
            }
            set
            {
                if (minorTickVisible != value)
                {
                    minorTickVisible = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to display the labels.
        /// </summary>
        /// <value><see langword="true"/> to display the labels; 
        /// otherwise <see langword="false" />. Default is <see langword="true" />.</value>
        [FpCategoryAttribute("Category_Labels"),
        DefaultValue(true),
        ResourceKeyAttribute("LabelVisible")]
        public Boolean LabelVisible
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

        /// <summary>
        /// Gets or sets a value indicating whether data should be plotted in reverse order 
        /// starting from the last data value and ending with the first. 
        /// </summary>
        /// <value><see langword="true"/> to reverse the order of the plotted data; 
        /// otherwise <see langword="false" />. Default is <see langword="false" />.</value>
        [FpCategoryAttribute("Category_Scale"),
        DefaultValue(false),
        ResourceKeyAttribute("Reverse")]
        public Boolean Reverse
        {
            get
            {
                return reverse;
            }
            set
            {
                if (reverse != value)
                {
                    reverse = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to automatically calculate 
        /// the unit of major tick marks. 
        /// </summary>
        /// <value><see langword="true"/> to calculate the unit of major tick 
        /// marks automatically; otherwise <see langword="false" />.
        /// Default is <see langword="true" />.</value>
        /// <seealso cref="RadarIndexAxis.MajorUnit"/>
        [FpCategoryAttribute("Category_Scale"),
        DefaultValue(true),
        ResourceKeyAttribute("AutoMajorUnit")]
        public Boolean AutoMajorUnit
        {
            get
            {
                return autoMajorUnit;
            }
            set
            {
                if (autoMajorUnit != value)
                {
                    autoMajorUnit = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to automatically calculate 
        /// the unit of minor tick marks. 
        /// </summary>
        /// <value><see langword="true"/> to calculate the unit of minor tick 
        /// marks automatically; otherwise <see langword="false" />.
        /// Default is <see langword="true" />.</value>
        /// <seealso cref="RadarIndexAxis.MinorUnit"/>
        [FpCategoryAttribute("Category_Scale"),
        DefaultValue(true),
        ResourceKeyAttribute("AutoMinorUnit")]
        public Boolean AutoMinorUnit
        {
            get
            {
                return autoMinorUnit;
            }
            set
            {
                if (autoMinorUnit != value)
                {
                    autoMinorUnit = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to automatically calculate 
        /// the label unit.
        /// </summary>
        /// <value><see langword="true"/> to calculate the label unit automatically;
        /// otherwise <see langword="false" />.
        /// Default is <see langword="true" />.</value>
        /// <seealso cref="RadarIndexAxis.LabelUnit"/>
        [FpCategoryAttribute("Category_Labels"),
        DefaultValue(true),
        ResourceKeyAttribute("AutoLabelUnit")]
        public Boolean AutoLabelUnit
        {
            get
            {
                return autoLabelUnit;
            }
            set
            {
                if (autoLabelUnit != value)
                {
                    autoLabelUnit = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary> 
        /// Gets or sets the unit of major tick marks.
        /// </summary>
        /// <value>A <see cref="System.Double"/> indicating the major unit.</value>
        /// <remarks>If you set the <see cref="MajorUnit"/> equal to 1, 
        /// each tick mark is a one-unit marker. If you set the 
        /// <see cref="MajorUnit"/> equal to 0.5, every other tick 
        /// mark is a one-unit marker. If you set the <see cref="MajorUnit"/> 
        /// equal to two, every two ticks would be a one-unit marker.</remarks>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref>value</paramref> is out of range.
        /// </exception>
        /// <seealso cref="RadarIndexAxis.AutoMajorUnit"/>
        [FpCategoryAttribute("Category_Scale"),
        DefaultValue(1d),
        ResourceKeyAttribute("MajorUnit")]
        public Double MajorUnit
        {
            get
            {
                return majorUnit;
            }
            set
            {
                if (majorUnit != value)
                {
                    // Units must be strictly positive. Writing the test as !(0 < value) rejects
                    // NaN as well as zero and negatives, and the upper bound rejects positive
                    // infinity.
                    if (!(0 < value) || !(value <= Double.MaxValue))
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    majorUnit = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the unit of minor tick marks.
        /// </summary>
        /// <value>A <see cref="System.Double"/> indicating the minor unit.</value>
        /// <remarks>If you set the <see cref="MinorUnit"/> equal to 1, 
        /// each tick mark is a one-unit marker. If you set the 
        /// <see cref="MinorUnit"/> equal to 0.5, every other tick 
        /// mark is a one-unit marker. If you set the <see cref="MinorUnit"/> 
        /// equal to two, every two ticks would be a one-unit marker.</remarks>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref>value</paramref> is out of range.
        /// </exception>
        /// <seealso cref="RadarIndexAxis.AutoMinorUnit"/>
        [FpCategoryAttribute("Category_Scale"),
        DefaultValue(1d),
        ResourceKeyAttribute("MinorUnit")]
        public Double MinorUnit
        {
            get
            {
                return minorUnit;
            }
            set
            {
                if (minorUnit != value)
                {
                    // Same rule as MajorUnit: zero, negatives, NaN and infinity throw.
                    if (!(0 < value) || !(value <= Double.MaxValue))
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    minorUnit = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the label unit.
        /// </summary>
        /// <value>A <see cref="System.Double"/> indicating the label unit.</value>
        /// <remarks>If you set the <see cref="LabelUnit"/> equal to 1, 
        /// a label will appear by each tick marks. If you set the 
        /// <see cref="MajorUnit"/> equal to 0.5, a label will appear by tick mark 
        /// every relative 0.5 the value of the tick mark. If you set the <see cref="LabelUnit"/> 
        /// equal to two, a label will appear by tick mark every two ticks.</remarks>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref>value</paramref> is out of range.
        /// </exception>
        /// <seealso cref="RadarIndexAxis.AutoLabelUnit"/>
        [FpCategoryAttribute("Category_Labels"),
        DefaultValue(1d),
        ResourceKeyAttribute("LabelUnit")]
        public Double LabelUnit
        {
            get
            {
                return labelUnit;
            }
            set
            {
                if (labelUnit != value)
                {
                    // Same rule as MajorUnit: zero, negatives, NaN and infinity throw.
                    if (!(0 < value) || !(value <= Double.MaxValue))
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    labelUnit = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the position of the axis title 
        /// relative to the axis.
        /// </summary>
        /// <value>A <see cref="System.Single"/> indicating the offset of 
        /// the axis title in points.</value>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref>value</paramref> is out of range.
        /// </exception>
        [FpCategoryAttribute("Category_Title"),
        ResourceKeyAttribute("TitleOffset")]
        public Single TitleOffset
        {
            get
            {
                return titleOffset;
            }
            set
            {
                // Unlike the other setters, assigning the same value still marks the title layout
                // as manual, so assigning the default explicitly makes it persist through
                // ShouldSerializeTitleOffset.
                if (titleOffset != value)
                {
                    // The range is 0 to 1584 points (22 × 72). The negated comparisons also reject
                    // NaN.
                    if (!(0f <= value) || !(value <= 22 * 72))
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    titleOffset = value;
                    _titleManualLayout = true;
                    OnChanged(EventArgs.Empty);
                }
                else
                {
                    this.TitleManualLayout = true;
                }
            }
        }

        /// <summary>
        /// Designer serialization hook: TitleOffset is written only after it has been set manually,
        /// which is why it has no DefaultValue attribute.
        /// </summary>
        private Boolean ShouldSerializeTitleOffset()
        {
            return this.TitleManualLayout;
        }

        /// <summary>
        /// Gets or sets a value indicating the position of axis values relative 
        /// to their tic values on the axis.
        /// </summary>
        /// <value>A <see cref="System.Single"/> indicating the offset of 
        /// the labels in points.</value>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref>value</paramref> is out of range.
        /// </exception>
        [FpCategoryAttribute("Category_Labels"),
        DefaultValue(4.5f),
        ResourceKeyAttribute("LabelOffset")]
        public Single LabelOffset
        {
            get
            {
                return labelOffset;
            }
            set
            {
                if (labelOffset != value)
                {
                    // The range is 0 to 1584 points (22 × 72), both ends included; NaN fails both
                    // comparisons and is rejected.
                    if (!(0f <= value) || !(value <= 22 * 72))
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    labelOffset = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the position of the ruler
        /// relative to the axis.
        /// </summary>
        /// <value>A <see cref="System.Single"/> indicating the offset 
        /// of the ruler in points.</value>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref>value</paramref> is out of range.
        /// </exception>
        [FpCategoryAttribute("Category_Ruler"),
        DefaultValue(0f),
        ResourceKeyAttribute("RulerOffset")]
        public Single RulerOffset
        {
            get
            {
                return rulerOffset;
            }
            set
            {
                if (rulerOffset != value)
                {
                    // The same 0 to 1584 point range as the other offsets; zero is allowed, and is
                    // the default.
                    if (!(0f <= value) || !(value <= 22 * 72))
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    rulerOffset = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the length of the major ticks.
        /// </summary>
        /// <value>A <see cref="System.Single"/> indicating the length 
        /// of the major ticks in points.</value>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref>value</paramref> is out of range.
        /// </exception>
        [FpCategoryAttribute("Category_Ticks"),
        DefaultValue(4.5f),
        ResourceKeyAttribute("MajorTickLength")]
        public Single MajorTickLength
        {
            get
            {
                return majorTickLength;
            }
            set
            {
                if (majorTickLength != value)
                {
                    // Tick length must be greater than zero and at most 72 points (1 × 72). Zero
                    // and NaN are rejected.
                    if (!(0f < value) || !(value <= 1 * 72))
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    majorTickLength = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the length of the minor ticks.
        /// </summary>
        /// <value>A <see cref="System.Single"/> indicating the length 
        /// of the minor ticks in points.</value>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref>value</paramref> is out of range.
        /// </exception>
        [FpCategoryAttribute("Category_Ticks"),
        DefaultValue(3f),
        ResourceKeyAttribute("MinorTickLength")]
        public Single MinorTickLength
        {
            get
            {
                return minorTickLength;
            }
            set
            {
                if (minorTickLength != value)
                {
                    // The same range as MajorTickLength: greater than 0 and at most 72 points.
                    if (!(0f < value) || !(value <= 1 * 72))
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    minorTickLength = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the format string to use
        /// when formatting labels.
        /// </summary>
        /// <value>A <see cref="String"/> containing the number format</value>
        /// <seealso cref="RadarIndexAxis.LabelFormatter"/>
        [Obsolete("Use of LabelNumberFormat is not recommended because it is being deprecated. Please use new LabelFormatter instead.")]
        [Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never),
        FpCategoryAttribute("Category_Labels"),
        DefaultValue(""),
        ResourceKeyAttribute("LabelNumberFormat"),
        Editor(typeof(LabelNumberFormatEditor), typeof(UITypeEditor))]
        public String LabelNumberFormat
        {
            get
            {
                return labelNumberFormat;
            }
            set
            {
                // Null is rejected only when it differs from the current value; the field is never
                // null, so any null assignment throws.
                if (labelNumberFormat != value)
                {
                    if (value == null)
                    {
                        throw new ArgumentNullException("value");
                    }

                    labelNumberFormat = value;

                    // When a LabelFormatter exists and the format is non-empty, SetLabelFormatter
                    // runs in place of the change notice raised here. Setting an empty format always takes the
                    // else branch.
                    if (LabelFormatter != null && !string.IsNullOrEmpty(labelNumberFormat))
                    {
                        SetLabelFormatter(null, labelNumberFormat);
                    }
                    else
                    {
                        OnChanged(EventArgs.Empty);
                    }

                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the angle of rotation of labels 
        /// drawn on the axis.
        /// </summary>
        /// <value>An <see cref="System.Int32"/> determining the rotation 
        /// angle of the labels.</value>
        [FpCategoryAttribute("Category_Labels"),
        ResourceKeyAttribute("LabelRotationAngle"),
        DefaultValue(0)]
        public Int32 LabelRotationAngle
        {
            get
            {
                return labelRotation.Angle;
            }
            set
            {
                Int32 x = labelRotation.Angle;
                labelRotation.Angle = value;
                if (x != labelRotation.Angle)
                {
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the direction in which the labels
        /// should be drawn.
        /// </summary>
        /// <value>One of the <see cref="TextDirection"/> values.</value>
        [FpCategoryAttribute("Category_Labels"),
        ResourceKeyAttribute("LabelTextDirection"),
        DefaultValue(TextDirection.Horizontal)]
        public TextDirection LabelTextDirection
        {
            get
            {
                return labelRotation.Direction;
            }
            set
            {
                TextDirection x = labelRotation.Direction;
                labelRotation.Direction = value;
                if (x != labelRotation.Direction)
                {
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Forwards a change from a sub-part as a change of this axis.
        /// </summary>
        void OnPartChanged(Object sender, EventArgs e)
        {
            OnChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Returns an <see cref="XmlSchema"/> that describes the XML representation 
        /// of the object that is produced by the 
        /// <see cref="IXmlSerializable.WriteXml"/> 
        /// method and consumed by the <see cref="IXmlSerializable.ReadXml"/> method.
        /// </summary>
        /// <returns>The <see cref="XmlSchema"/> that describes the XML representation 
        /// of the object that is produced by the <see cref="IXmlSerializable.WriteXml"/> 
        /// method and consumed by the <see cref="IXmlSerializable.ReadXml"/> method.</returns>
        /// <remarks>XmlWriter object.</remarks>
        public XmlSchema GetSchema()
        {
            // Returning null is the usual IXmlSerializable practice; no schema is provided.
            return null;
        }

        /// <summary>
        /// Generates an object from its XML representation.
        /// </summary>
        /// <param name="reader">The <see cref="XmlReader"/> stream from which 
        /// the object is deserialized.</param> 
        public void ReadXml(XmlReader reader)
        {
            var lineConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
            var fillConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
            var fontConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Font));
            var singleConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Single));
            var doubleConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Double));

            // Optional string attributes fall back to "" so these fields never become null, which
            // the Title and TitleDataField setters rely on.
            titleDataField = reader.GetAttribute("TitleDataField") ?? "";

            var fontText = reader.GetAttribute("TitleTextFont");
            // A missing font attribute means the default (null), which matches WriteXml leaving
            // the attribute out for a null font.
            if (fontText == null)
            {
                titleTextFont = null;
            }
            else
            {
                titleTextFont = (Font)fontConverter.FromInvariantString(fontText);
            }

            fontText = reader.GetAttribute("LabelTextFont");
            if (fontText == null)
            {
                labelTextFont = null;
            }
            else
            {
                labelTextFont = (Font)fontConverter.FromInvariantString(fontText);
            }

            // Fill and line attributes are passed to the converter even when missing, because
            // WriteXml leaves them out when null; the converter therefore receives null for those
            // defaults.
            titleTextFill = (Fill)fillConverter.FromInvariantString(reader.GetAttribute("TitleTextFill"));
            labelTextFill = (Fill)fillConverter.FromInvariantString(reader.GetAttribute("LabelTextFill"));
            rulerLine = (Line)lineConverter.FromInvariantString(reader.GetAttribute("RulerLine"));
            majorGridLine = (Line)lineConverter.FromInvariantString(reader.GetAttribute("MajorGridLine"));
            minorGridLine = (Line)lineConverter.FromInvariantString(reader.GetAttribute("MinorGridLine"));
            // The boolean, unit, offset and length attributes are required: Boolean.Parse throws
            // on a missing attribute. They are assigned straight to the fields, so the setter
            // range checks and change notices are skipped.
            titleVisible = Boolean.Parse(reader.GetAttribute("TitleVisible"));
            labelVisible = Boolean.Parse(reader.GetAttribute("LabelVisible"));
            rulerVisible = Boolean.Parse(reader.GetAttribute("RulerVisible"));
            majorGridVisible = Boolean.Parse(reader.GetAttribute("MajorGridVisible"));
            minorGridVisible = Boolean.Parse(reader.GetAttribute("MinorGridVisible"));
            majorTickVisible = Boolean.Parse(reader.GetAttribute("MajorTickVisible"));
            minorTickVisible = Boolean.Parse(reader.GetAttribute("MinorTickVisible"));
            reverse = Boolean.Parse(reader.GetAttribute("Reverse"));
            autoMajorUnit = Boolean.Parse(reader.GetAttribute("AutoMajorUnit"));
            autoMinorUnit = Boolean.Parse(reader.GetAttribute("AutoMinorUnit"));
            autoLabelUnit = Boolean.Parse(reader.GetAttribute("AutoLabelUnit"));
            majorUnit = (Double)doubleConverter.FromInvariantString(reader.GetAttribute("MajorUnit"));
            minorUnit = (Double)doubleConverter.FromInvariantString(reader.GetAttribute("MinorUnit"));
            labelUnit = (Double)doubleConverter.FromInvariantString(reader.GetAttribute("LabelUnit"));
            titleOffset = (Single)singleConverter.FromInvariantString(reader.GetAttribute("TitleOffset"));
            labelOffset = (Single)singleConverter.FromInvariantString(reader.GetAttribute("LabelOffset"));
            rulerOffset = (Single)singleConverter.FromInvariantString(reader.GetAttribute("RulerOffset"));
            majorTickLength = (Single)singleConverter.FromInvariantString(reader.GetAttribute("MajorTickLength"));
            minorTickLength = (Single)singleConverter.FromInvariantString(reader.GetAttribute("MinorTickLength"));
            labelNumberFormat = reader.GetAttribute("LabelNumberFormat") ?? "";

            Type type1 = typeof(TextDirection);
            string value1 = reader.GetAttribute("LabelTextDirection");

            // Older XML may lack the rotation attributes; direction defaults to Horizontal.
            if (value1 == null)
            {
                value1 = TextDirection.Horizontal.ToString();
            }

            // The direction is restored before the angle, and through the property, so any
            // adjustment TextRotation applies to the angle for a given direction sees the final
            // direction.
            LabelTextDirection = (TextDirection)(Enum.Parse(type1, value1));

            value1 = reader.GetAttribute("LabelRotationAngle");
            if (value1 == null)
            {
                // A missing angle keeps the current angle, round-tripped as text.
                value1 = LabelRotationAngle.ToString();
            }

            // Parsed with the invariant culture to match how WriteXml wrote it.
            LabelRotationAngle = Int32.Parse(value1, CultureInfo.InvariantCulture.NumberFormat);

            Type type2 = typeof(TextDirection);
            string value2 = reader.GetAttribute("TitleTextDirection");

            if (value2 == null)
            {
                value2 = TextDirection.Horizontal.ToString();
            }

            TitleTextDirection = (TextDirection)(Enum.Parse(type2, value2));

            string value3 = reader.GetAttribute("TitleRotationAngle");
            if (value3 == null)
            {
                value3 = TitleRotationAngle.ToString();
            }

            TitleRotationAngle = Int32.Parse(value3, CultureInfo.InvariantCulture.NumberFormat);

            // Assigned through the property so that the previous list is detached, the new one
            // attached, and the stored title cleared.
            TitleDataSource = ChartHelpers.ReadDataSourceXml(reader);

            // Title text is read only when no source is bound; a bound title is always derived
            // from the list.
            if (titleDataSource == null)
            {
                title = reader.GetAttribute("Title") ?? "";
            }

            if (!reader.IsEmptyElement)
            {
                // Reads child nodes until this element's end tag, so the reader is left positioned
                // on the RadarIndexAxis end element.
                while (reader.Read())
                {

                    if (reader.Name == "LabelFormatter" && reader.NodeType == XmlNodeType.Element)    // ラベルのフォーマットを付加します
                    {
                        // The formatter type is resolved from its class and assembly attributes,
                        // and it is built only if the type implements ILabelFormatter.
                        string loadTargetName = reader.GetAttribute("class") + "," + reader.GetAttribute("assembly");
                        if (IsLabelFormatterType(loadTargetName))
                        {
                            object formatter = ChartHelpers.ReadObjectFromXml(reader, loadTargetName);
                            if (formatter != null)
                            {
                                LabelFormatter = (ILabelFormatter)formatter;
                            }
                        }
                        // ReadObjectFromXml may move the reader forward, so the end tag is also
                        // checked here to avoid reading past the element.
                        if (reader.Name == "RadarIndexAxis" && reader.NodeType == XmlNodeType.EndElement)
                        {
                            break;
                        }
                    }
                    else if (reader.Name == "RadarIndexAxis" && reader.NodeType == XmlNodeType.EndElement)    // 親タグの終了タグを確認したら、ループから抜けます
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false, rather than throwing, when the type cannot be loaded.
        /// </summary>
        private static Boolean IsLabelFormatterType(String typeName)
        {
            Type type = Type.GetType(typeName, false);
            return type != null && typeof(ILabelFormatter).IsAssignableFrom(type);
        }

        /// <summary>
        /// Converts an object into its XML representation.
        /// </summary>
        /// <param name="writer">The <see cref="XmlWriter"/> stream to 
        /// which the object is serialized.</param>
        public void WriteXml(XmlWriter writer)
        {
            // WriteXml writes its own wrapper element, and ReadXml looks for the matching end tag
            // by this same name.
            writer.WriteStartElement("RadarIndexAxis");

            var lineConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
            var fillConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
            var fontConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Font));
            var singleConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Single));
            var doubleConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Double));

            writer.WriteAttributeString("TitleDataField", titleDataField);

            // Null styles are left out of the output; ReadXml treats a missing attribute as null.
            if (titleTextFont != null)
            {
                writer.WriteAttributeString("TitleTextFont", fontConverter.ToInvariantString(titleTextFont));
            }

            if (labelTextFont != null)
            {
                writer.WriteAttributeString("LabelTextFont", fontConverter.ToInvariantString(labelTextFont));
            }
            if (titleTextFill != null)
            {
                writer.WriteAttributeString("TitleTextFill", fillConverter.ToInvariantString(titleTextFill));
            }
            if (labelTextFill != null)
            {
                writer.WriteAttributeString("LabelTextFill", fillConverter.ToInvariantString(labelTextFill));
            }

            if (rulerLine != null)
            {
                writer.WriteAttributeString("RulerLine", lineConverter.ToInvariantString(rulerLine));
            }
            if (majorGridLine != null)
            {
                writer.WriteAttributeString("MajorGridLine", lineConverter.ToInvariantString(majorGridLine));
            }
            if (minorGridLine != null)
            {
                writer.WriteAttributeString("MinorGridLine", lineConverter.ToInvariantString(minorGridLine));
            }

            // Booleans are written as "True" or "False", which Boolean.Parse accepts in ReadXml.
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
            writer.WriteAttributeString("MajorUnit", doubleConverter.ToInvariantString(majorUnit));
            writer.WriteAttributeString("MinorUnit", doubleConverter.ToInvariantString(minorUnit));
            writer.WriteAttributeString("LabelUnit", doubleConverter.ToInvariantString(labelUnit));
            writer.WriteAttributeString("TitleOffset", singleConverter.ToInvariantString(titleOffset));
            writer.WriteAttributeString("LabelOffset", singleConverter.ToInvariantString(labelOffset));
            writer.WriteAttributeString("RulerOffset", singleConverter.ToInvariantString(rulerOffset));
            writer.WriteAttributeString("MajorTickLength", singleConverter.ToInvariantString(majorTickLength));
            writer.WriteAttributeString("MinorTickLength", singleConverter.ToInvariantString(minorTickLength));
            writer.WriteAttributeString("LabelNumberFormat", labelNumberFormat);
            writer.WriteAttributeString("LabelTextDirection", LabelTextDirection.ToString());
            writer.WriteAttributeString("LabelRotationAngle", LabelRotationAngle.ToString(CultureInfo.InvariantCulture));
            // Angles are written with the invariant culture, matching how they are parsed on
            // read.
            writer.WriteAttributeString("TitleTextDirection", TitleTextDirection.ToString());
            writer.WriteAttributeString("TitleRotationAngle", TitleRotationAngle.ToString(CultureInfo.InvariantCulture));

            // Writes either the data source or the Title attribute, so that ReadXml can restore
            // whichever one applies.
            ChartHelpers.WriteObjectXml(writer, TitleDataSource, title, "Title");

            if (LabelFormatter != null)
            {
                Serializer.SerializeObjectInternal(LabelFormatter, "LabelFormatter", writer, false);
            }

            writer.WriteEndElement();
        }
    }
}
