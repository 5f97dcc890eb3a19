/*
 * Holds the display settings of a rose diagram and exposes them to a Windows Forms property grid.
 * The category, order, description and default attributes group and label the properties there.
 * The constructor seeds almost every value from the application's saved settings, fixes a few
 * others, and adds ten default sets. For the wedge, axes, mean, standard deviation and compass
 * lines, a color and a width are stored in fields, and a Pen object is derived from them for
 * drawing code to read. Setting either the color or the width replaces that Pen, keeping the other
 * value, and re-applies any caps or joins the line uses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Rose.Net.My;



namespace Rose.Net
{
    /// <summary>
    /// DefaultProperty makes ClassSize the property the grid selects first. The TypeConverter
    /// attribute attaches PropertySorter, which the PropertyOrder numbers on each property are
    /// paired with.
    /// </summary>
    [DefaultProperty("ClassSize")]
    [TypeConverter(typeof(Rose.Net.OrderedPropertyGrid.PropertySorter))]
    public class RoseProperties
    {
        /// <summary>
        /// Fills every backing field so no property is left null or zero for the grid or the
        /// drawing code. Values come from MySettingsProperty.Settings except the title text, the
        /// max percent, the two font colors and the sets.
        /// </summary>
        public RoseProperties()
        {
            // The saved setting is cast to the enum without a check, so a stored number that
            // matches no member still becomes a value of the enum type without error.
            Style = (enumRoseStyle)MySettingsProperty.Settings.RoseStyle;
            ClassSize = (enumRoseClass)MySettingsProperty.Settings.ClassSize;
            Mode = (enumRoseMode)MySettingsProperty.Settings.RoseMode;
            Type = (enumRoseType)MySettingsProperty.Settings.RoseType;
            GridStyle = (enumRoseGrid)MySettingsProperty.Settings.GridStyle;
            GridRadialInterval = MySettingsProperty.Settings.GridRadialInterval;
            GridCircleInterval = MySettingsProperty.Settings.GridCircleInterval;
            UseMaxPercent = MySettingsProperty.Settings.UseMaxPercent;
            // Fixed at 50 rather than read from settings, matching the DefaultValue(50) on
            // RoseMaxPercent.
            RoseMaxPercent = 50;
            ShowTitle = MySettingsProperty.Settings.ShowTitle;
            Title = "Rose Diagram Title";
            // A new Font is built from the saved font's family, size and style, so the property
            // holds its own instance rather than the settings object.
            TitleFont = new Font(MySettingsProperty.Settings.TitleFont.FontFamily, MySettingsProperty.Settings.TitleFont.Size, MySettingsProperty.Settings.TitleFont.Style);
            // The title and axes font colors start as black here; no saved setting is read for
            // them.
            m_TitleFontColor = Color.Black;
            Sets = new List<SetProperties>();
            WedgeFont = new Font(MySettingsProperty.Settings.WedgeFont.FontFamily, MySettingsProperty.Settings.WedgeFont.Size, MySettingsProperty.Settings.WedgeFont.Style);
            // The color and width go straight into the fields, and the pen is built directly,
            // without calling the property setters. As a result, this first WedgePen gets no Bevel
            // line join; the join is only applied once WedgePenColor or WedgePenWidth is set.
            m_WedgePenColor = MySettingsProperty.Settings.WedgePenColor;
            m_WedgePenWidth = MySettingsProperty.Settings.WedgePenWidth;
            WedgePen = new Pen(MySettingsProperty.Settings.WedgePenColor, MySettingsProperty.Settings.WedgePenWidth);
            AxesStyle = (enumRoseAxesStyle)MySettingsProperty.Settings.AxesStyle;
            m_AxesPenColor = MySettingsProperty.Settings.AxesPenColor;
            m_AxesPenWidth = MySettingsProperty.Settings.AxesPenWidth;
            AxesFont = new Font(MySettingsProperty.Settings.AxesFont.FontFamily, MySettingsProperty.Settings.AxesFont.Size, MySettingsProperty.Settings.AxesFont.Style);
            m_AxesFontColor = Color.Black;
            AxesPen = new Pen(MySettingsProperty.Settings.AxesPenColor, MySettingsProperty.Settings.AxesPenWidth);
            ShowMean = MySettingsProperty.Settings.ShowMean;
            m_MeanPenColor = MySettingsProperty.Settings.MeanPenColor;
            m_MeanPenWidth = MySettingsProperty.Settings.MeanPenWidth;
            MeanPen = new Pen(MySettingsProperty.Settings.MeanPenColor, MySettingsProperty.Settings.MeanPenWidth);
            ShowStDev = MySettingsProperty.Settings.ShowStDev;
            m_StDevPenColor = MySettingsProperty.Settings.StDevPenColor;
            m_StDevPenWidth = MySettingsProperty.Settings.StDevPenWidth;
            StDevPen = new Pen(MySettingsProperty.Settings.StDevPenColor, MySettingsProperty.Settings.StDevPenWidth);
            m_CompassPenColor = MySettingsProperty.Settings.CompassPenColor;
            m_CompassPenWidth = MySettingsProperty.Settings.CompassPenWidth;
            m_CompassColor = MySettingsProperty.Settings.CompassColor;
            CompassPen = new Pen(MySettingsProperty.Settings.CompassPenColor, MySettingsProperty.Settings.CompassPenWidth);

            // Ten entries are added in a fixed order, all with the same first two arguments and a
            // different trailing triple. A set's position in the list therefore decides which of
            // these starting values it gets.
            Sets.Add(new SetProperties(true, 50, 141, 211, 199));
            Sets.Add(new SetProperties(true, 50, 255, 255, 179));
            Sets.Add(new SetProperties(true, 50, 190, 186, 218));
            Sets.Add(new SetProperties(true, 50, 251, 128, 114));
            Sets.Add(new SetProperties(true, 50, 128, 177, 211));
            Sets.Add(new SetProperties(true, 50, 253, 180, 98));
            Sets.Add(new SetProperties(true, 50, 179, 222, 105));
            Sets.Add(new SetProperties(true, 50, 252, 205, 229));
            Sets.Add(new SetProperties(true, 50, 217, 217, 217));
            Sets.Add(new SetProperties(true, 50, 188, 128, 189));

            // A new Pen starts with flat caps, so the arrow and round caps are set here after the
            // pens are built. The color and width setters set them again each time they replace a
            // pen.
            AxesPen.StartCap = LineCap.ArrowAnchor;
            AxesPen.EndCap = LineCap.ArrowAnchor;
            AxesPen.DashCap = DashCap.Round;
            MeanPen.EndCap = LineCap.ArrowAnchor;
            StDevPen.StartCap = LineCap.ArrowAnchor;
            StDevPen.EndCap = LineCap.ArrowAnchor;
        }

        #region Rose Style
        /// <summary>
        /// Hidden from the debugger's variable windows, so only the public property shows while
        /// debugging; the same attribute is used on the other underscore fields.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private enumRoseStyle _Style;

        [Category("1. Rose Style")]
        [OrderedPropertyGrid.PropertyOrder(10)]
        [Browsable(true), Description("Select the way data is displayed in the rose."), DisplayName("Style"), DefaultValue(typeof(enumRoseStyle), "Wedges")]
        public enumRoseStyle Style
        {
            // DebuggerNonUserCode lets the debugger step over these trivial accessors when only
            // user code is being debugged.
            [DebuggerNonUserCode()]
            get
            {
                return _Style;
            }
            [DebuggerNonUserCode()]
            set
            {
                _Style = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private enumRoseClass _ClassSize;

        /// <summary>
        /// DefaultValue only tells the grid which value counts as the default, for bold display and
        /// Reset; it does not set the field, which the constructor fills from settings.
        /// </summary>
        [Browsable(true), OrderedPropertyGrid.PropertyOrder(11), Description("Select the number of classes/wedges displayed in the rose. Hint: Acuracy of your measurement rounded up."), DisplayName("Class size"), Category("1. Rose Style"), TypeConverter(typeof(MyEnumValuesConverter)), DefaultValue(typeof(enumRoseClass), "Fifteen")]
        public enumRoseClass ClassSize
        {
            [DebuggerNonUserCode()]
            get
            {
                return _ClassSize;
            }
            [DebuggerNonUserCode()]
            set
            {
                _ClassSize = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private enumRoseMode _Mode;

        [Description("Select unidirectional or bidirectional display.")]
        [Category("1. Rose Style")]
        [Browsable(true), DefaultValue(typeof(enumRoseMode), "Unidirectional")]
        [OrderedPropertyGrid.PropertyOrder(12)]
        [DisplayName("Mode")]
        public enumRoseMode Mode
        {
            [DebuggerNonUserCode()]
            get
            {
                return _Mode;
            }
            [DebuggerNonUserCode()]
            set
            {
                _Mode = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private enumRoseType _Type;

        [Description("Select equal-area or artihmetric display of the rose. Hint: Equal area is best."), DisplayName("Type"), Browsable(true), DefaultValue(typeof(enumRoseType), "EqualArea")]
        [OrderedPropertyGrid.PropertyOrder(13)]
        [Category("1. Rose Style")]
        public enumRoseType Type
        {
            [DebuggerNonUserCode()]
            get
            {
                return _Type;
            }
            [DebuggerNonUserCode()]
            set
            {
                _Type = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private enumRoseGrid _GridStyle;

        [Description("Select the grid look on the rose."), OrderedPropertyGrid.PropertyOrder(14), Browsable(true), DisplayName("Grid"), Category("1. Rose Style"), DefaultValue(typeof(enumRoseGrid), "None")]
        public enumRoseGrid GridStyle
        {
            [DebuggerNonUserCode()]
            get
            {
                return _GridStyle;
            }
            [DebuggerNonUserCode()]
            set
            {
                _GridStyle = value;
            }
        }

        /// <summary>
        /// Stored without any range check; zero or negative intervals are accepted as given.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _GridRadialInterval;

        [Browsable(true)]
        [OrderedPropertyGrid.PropertyOrder(15)]
        [Description("Enter the interval for the radial grid."), DisplayName("Radial grid interval"), Category("1. Rose Style"), DefaultValue(5)]
        public int GridRadialInterval
        {
            [DebuggerNonUserCode()]
            get
            {
                return _GridRadialInterval;
            }
            [DebuggerNonUserCode()]
            set
            {
                _GridRadialInterval = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _GridCircleInterval;

        /// <summary>
        /// Like the radial interval, the setter keeps any int unchanged.
        /// </summary>
        [Description("Enter the interval for the circular grid."), Browsable(true), DefaultValue(5)]
        [OrderedPropertyGrid.PropertyOrder(16)]
        [DisplayName("Circular grid interval")]
        [Category("1. Rose Style")]
        public int GridCircleInterval
        {
            [DebuggerNonUserCode()]
            get
            {
                return _GridCircleInterval;
            }
            [DebuggerNonUserCode()]
            set
            {
                _GridCircleInterval = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _UseMaxPercent;

        /// <summary>
        /// Browsable(false) hides this property from the grid even though it has a category and
        /// order, so it can only change through code or the saved setting read in the constructor.
        /// </summary>
        [DefaultValue(false)]
        [TypeConverter(typeof(MyTrueFalseClassConverter))]
        [Category("1. Rose Style")]
        [OrderedPropertyGrid.PropertyOrder(17)]
        [Description("Select yes or no to fix the percent value of the compass."), Browsable(false), DisplayName("Use max percent")]
        public bool UseMaxPercent
        {
            [DebuggerNonUserCode()]
            get
            {
                return _UseMaxPercent;
            }
            [DebuggerNonUserCode()]
            set
            {
                _UseMaxPercent = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _RoseMaxPercent;

        /// <summary>
        /// The setter accepts any int, including zero or negative values; no limit is enforced
        /// here.
        /// </summary>
        [DefaultValue(50)]
        [OrderedPropertyGrid.PropertyOrder(18)]
        [Description("Enter an integer for the percent value of the outer ring."), DisplayName("Max percent"), Category("1. Rose Style"), Browsable(true)]
        public int RoseMaxPercent
        {
            [DebuggerNonUserCode()]
            get
            {
                return _RoseMaxPercent;
            }
            [DebuggerNonUserCode()]
            set
            {
                _RoseMaxPercent = value;
            }
        }

        #endregion

        #region Titles

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _ShowTitle;

        /// <summary>
        /// MyTrueFalseClassConverter is the converter the grid uses for this bool; the stored value
        /// is still a plain true or false.
        /// </summary>
        [Browsable(true), DisplayName("Show?"), DefaultValue(true), Category("2. Title"), TypeConverter(typeof(MyTrueFalseClassConverter)), OrderedPropertyGrid.PropertyOrder(20)]
        [Description("Select yes or no to add or remove the title of the diagram.")]
        public bool ShowTitle
        {
            [DebuggerNonUserCode()]
            get
            {
                return _ShowTitle;
            }
            [DebuggerNonUserCode()]
            set
            {
                _ShowTitle = value;

            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _Title;

        /// <summary>
        /// The DefaultValue string matches the text the constructor assigns, so a new instance
        /// shows the title as default in the grid.
        /// </summary>
        [Description("Enter text for the rose diagram."), DefaultValue("Rose Diagram Title"), Category("2. Title"), DisplayName("Text"), Browsable(true), OrderedPropertyGrid.PropertyOrder(21)]
        public string Title
        {
            [DebuggerNonUserCode()]
            get
            {
                return _Title;
            }
            [DebuggerNonUserCode()]
            set
            {
                _Title = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Font _TitleFont;

        /// <summary>
        /// The default is written as a string that the Font type converter parses for comparison.
        /// The instance the constructor builds from settings may differ from it.
        /// </summary>
        [Description("Select the font used for the title of the rose diagram.")]
        [Category("2. Title")]
        [DisplayName("Font")]
        [Browsable(true)]
        [DefaultValue(typeof(Font), "Arial, 14.25pt, style=Bold")]
        [OrderedPropertyGrid.PropertyOrder(22)]
        public Font TitleFont
        {
            [DebuggerNonUserCode()]
            get
            {
                return _TitleFont;
            }
            [DebuggerNonUserCode()]
            set
            {
                _TitleFont = value;
            }
        }

        #endregion

        #region "2.  Label"

        /// <summary>
        /// A plain field without debugger attributes, so it shows in the debugger alongside
        /// TitleFontColor.
        /// </summary>
        private Color m_TitleFontColor;

        [DefaultValue(typeof(Color), "Black")]
        [Browsable(true)]
        [Category("2. Title")]
        [DisplayName("Font color")]
        [Description("Select the font color of the rose diagram's title.")]
        [OrderedPropertyGrid.PropertyOrder(23)]
        public Color TitleFontColor
        {
            get
            {
                return m_TitleFontColor;
            }
            set
            {
                m_TitleFontColor = value;

            }
        }

        #endregion

        #region "3. Sets"

        /// <summary>
        /// The grid edits this list by reference, so changes made to its items reach the same
        /// SetProperties objects the drawing code reads.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<SetProperties> _Sets;

        [DisplayName("Set"), Category("3. Sets"), Browsable(true), OrderedPropertyGrid.PropertyOrder(30), Description("Adjust the wedge fill for each set.")]
        public List<SetProperties> Sets
        {
            [DebuggerNonUserCode()]
            get
            {
                return _Sets;
            }
            // Replaces the whole list, including the ten defaults; the setter accepts any value,
            // null included.
            [DebuggerNonUserCode()]
            set
            {
                _Sets = value;
            }
        }

        #endregion

        #region "4.  Wedges"

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Font _WedgeFont;

        [DisplayName("Font"), Description("Font used for the wedge labels."), DefaultValue(typeof(Font), "Arial, 8.25pt"), OrderedPropertyGrid.PropertyOrder(41), Category("4. Wedges"), Browsable(true)]
        public Font WedgeFont
        {
            [DebuggerNonUserCode()]
            get
            {
                return _WedgeFont;
            }
            [DebuggerNonUserCode()]
            set
            {
                _WedgeFont = value;
            }
        }

        /// <summary>
        /// Read by WedgePenWidth when it rebuilds the pen, so the width setter keeps the current
        /// color.
        /// </summary>
        private Color m_WedgePenColor;

        [Browsable(true), Description("Select the color of the line used to draw the wedge border.")]
        [OrderedPropertyGrid.PropertyOrder(42)]
        [DisplayName("Line color")]
        [Category("4. Wedges")]
        [DefaultValue(typeof(Color), "Black")]
        public Color WedgePenColor
        {
            get
            {
                return m_WedgePenColor;
            }
            // Stores the color and then rebuilds WedgePen with the current width field, adding the
            // Bevel join each time because a new Pen does not carry it over.
            set
            {
                m_WedgePenColor = value;
                WedgePen = new Pen(value, m_WedgePenWidth);
                WedgePen.LineJoin = LineJoin.Bevel;
            }
        }

        private float m_WedgePenWidth;

        [Browsable(true), OrderedPropertyGrid.PropertyOrder(43), Description("Enter the width of the line used to draw the wedge border."), DisplayName("Line width")]
        [Category("4. Wedges")]
        [DefaultValue(1.0f)]
        public float WedgePenWidth
        {
            get
            {
                return m_WedgePenWidth;
            }
            // Negative widths become 1 before storing, while zero and positive values pass
            // through. For example, -3 gives a 1-wide pen, 0 stays 0, and 2.5 stays 2.5.
            set
            {
                if (value < Convert.ToSingle(0))
                    value = 1;
                m_WedgePenWidth = value;
                WedgePen = new Pen(m_WedgePenColor, value);
                WedgePen.LineJoin = LineJoin.Bevel;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Pen _WedgePen;

        /// <summary>
        /// Hidden from the grid and rebuilt by the two setters above. A pen assigned directly here
        /// is replaced the next time the wedge color or width is set, and it does not update those
        /// two stored values.
        /// </summary>
        [Browsable(false)]
        public Pen WedgePen
        {
            [DebuggerNonUserCode()]
            get
            {
                return _WedgePen;
            }
            [DebuggerNonUserCode()]
            set
            {
                _WedgePen = value;
            }
        }

        #endregion

        #region "5.  Axes"

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private enumRoseAxesStyle _AxesStyle;

        /// <summary>
        /// MyEnumValuesConverter is the converter the grid uses to list and convert the axes label
        /// choices.
        /// </summary>
        [TypeConverter(typeof(MyEnumValuesConverter))]
        [OrderedPropertyGrid.PropertyOrder(50)]
        [Description("Select the label type displayed along axes."), DisplayName("Axes label"), Category("5. Axes"), DefaultValue(typeof(enumRoseAxesStyle), "Letters"), Browsable(true)]
        public enumRoseAxesStyle AxesStyle
        {
            [DebuggerNonUserCode()]
            get
            {
                return _AxesStyle;
            }
            [DebuggerNonUserCode()]
            set
            {
                _AxesStyle = value;
            }
        }

        private Color m_AxesPenColor;

        [Category("5. Axes")]
        [Description("Select the color of the line used to draw the N-S and E-W axes."), DisplayName("Line color")]
        [OrderedPropertyGrid.PropertyOrder(51)]
        [Browsable(true)]
        [DefaultValue(typeof(Color), "Black")]
        public Color AxesPenColor
        {
            get
            {
                return m_AxesPenColor;
            }
            // Reads AxesPenWidth for the new pen, so changing the color keeps the current width.
            // Both arrow caps and the round dash cap must be set again on the new pen.
            set
            {
                m_AxesPenColor = value;
                AxesPen = new Pen(value, AxesPenWidth);
                AxesPen.StartCap = LineCap.ArrowAnchor;
                AxesPen.EndCap = LineCap.ArrowAnchor;
                AxesPen.DashCap = DashCap.Round;
            }
        }
        private float m_AxesPenWidth;

        [Category("5. Axes")]
        [Description("Enter a value for the width of the line used to draw the N-S and E-W axes."), DisplayName("Line width"), Browsable(true)]
        [OrderedPropertyGrid.PropertyOrder(52)]
        [DefaultValue(1.0f)]
        public float AxesPenWidth
        {
            get
            {
                return m_AxesPenWidth;
            }
            // Negative input becomes 1, as with the other widths. The new pen takes its color from
            // AxesPenColor and gets the same three caps as the color setter gives it.
            set
            {
                if (value < Convert.ToSingle(0))
                    value = 1;
                m_AxesPenWidth = value;
                AxesPen = new Pen(AxesPenColor, value);
                AxesPen.StartCap = LineCap.ArrowAnchor;
                AxesPen.EndCap = LineCap.ArrowAnchor;
                AxesPen.DashCap = DashCap.Round;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Font _AxesFont;

        [Description("Select the font used for the axes labels."), DisplayName("Font"), Category("5. Axes"), Browsable(true), DefaultValue(typeof(Font), "Arial, 12pt, style=Bold"), OrderedPropertyGrid.PropertyOrder(53)]
        public Font AxesFont
        {
            [DebuggerNonUserCode()]
            get
            {
                return _AxesFont;
            }
            [DebuggerNonUserCode()]
            set
            {
                _AxesFont = value;
            }
        }

        /// <summary>
        /// Only stored for the drawing code; no pen or brush is derived from it here.
        /// </summary>
        private Color m_AxesFontColor;

        [Description("Select the color of the axes font."), OrderedPropertyGrid.PropertyOrder(54), Browsable(true), DefaultValue(typeof(Color), "Black"), DisplayName("Font color"), Category("5. Axes")]
        public Color AxesFontColor
        {
            get
            {
                return m_AxesFontColor;
            }
            set
            {
                m_AxesFontColor = value;

            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Pen _AxesPen;

        /// <summary>
        /// Replaced whenever AxesPenColor or AxesPenWidth is set, so any caps set on an assigned
        /// pen are lost at that point.
        /// </summary>
        [Category("5. Axes"), Browsable(false)]
        public Pen AxesPen
        {
            [DebuggerNonUserCode()]
            get
            {
                return _AxesPen;
            }
            [DebuggerNonUserCode()]
            set
            {
                _AxesPen = value;
            }
        }
        #endregion

        #region "6.  Mean"

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _ShowMean;

        /// <summary>
        /// Whether the mean line is drawn; it is independent of MeanPen, which is still built when
        /// this is false.
        /// </summary>
        [TypeConverter(typeof(MyTrueFalseClassConverter))]
        [DefaultValue(true)]
        [Description("Select yes or no to show a line for the rose diagram's mean.")]
        [OrderedPropertyGrid.PropertyOrder(61)]
        [DisplayName("Show?")]
        [Browsable(true)]
        [Category("6. Mean")]
        public bool ShowMean
        {
            [DebuggerNonUserCode()]
            get
            {
                return _ShowMean;
            }
            [DebuggerNonUserCode()]
            set
            {
                _ShowMean = value;

            }
        }

        private Color m_MeanPenColor;

        [Browsable(true), DefaultValue(typeof(Color), "LightGreen"), Description("Select the color of the line used to draw the mean."), OrderedPropertyGrid.PropertyOrder(62), DisplayName("Line color"), Category("6. Mean")]
        public Color MeanPenColor
        {
            get
            {
                return m_MeanPenColor;
            }
            // Rebuilds MeanPen with the current width and an arrow only at the end cap, so the
            // mean line ends in a single arrowhead.
            set
            {
                m_MeanPenColor = value;
                MeanPen = new Pen(value, MeanPenWidth);
                MeanPen.EndCap = LineCap.ArrowAnchor;
            }
        }

        private float m_MeanPenWidth;

        [Description("Enter the width of the line used to draw the mean."), OrderedPropertyGrid.PropertyOrder(63), DisplayName("Line width"), Category("6. Mean"), DefaultValue(2.0f), Browsable(true)]
        public float MeanPenWidth
        {
            get
            {
                return m_MeanPenWidth;
            }
            // Clamps negative values to 1, then rebuilds the pen with the current mean color and
            // the single end arrow.
            set
            {
                if (value < Convert.ToSingle(0))
                    value = 1;
                m_MeanPenWidth = value;
                MeanPen = new Pen(MeanPenColor, value);
                MeanPen.EndCap = LineCap.ArrowAnchor;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Pen _MeanPen;

        /// <summary>
        /// Derived from the mean color and width; a pen assigned here is overwritten by the next
        /// change to either of them.
        /// </summary>
        [Browsable(false)]
        [Category("6. Mean")]
        public Pen MeanPen
        {
            [DebuggerNonUserCode()]
            get
            {
                return _MeanPen;
            }
            [DebuggerNonUserCode()]
            set
            {
                _MeanPen = value;

            }
        }

        #endregion

        #region "7.  StDev"

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _ShowStDev;

        /// <summary>
        /// Controls drawing of the standard deviation arc only; StDevPen is kept up to date either
        /// way.
        /// </summary>
        [DefaultValue(true)]
        [TypeConverter(typeof(MyTrueFalseClassConverter))]
        [Description("Select yes or no to show an arc for the rose diagram's standard deviation.")]
        [OrderedPropertyGrid.PropertyOrder(71)]
        [DisplayName("Show?")]
        [Browsable(true)]
        [Category("7. Standard Deviation")]
        public bool ShowStDev
        {
            [DebuggerNonUserCode()]
            get
            {
                return _ShowStDev;
            }
            [DebuggerNonUserCode()]
            set
            {
                _ShowStDev = value;

            }
        }

        private Color m_StDevPenColor;

        [Browsable(true), OrderedPropertyGrid.PropertyOrder(72), DisplayName("Line color"), Description("Select the color of the line used to draw the standard deviation."), Category("7. Standard Deviation"), DefaultValue(typeof(Color), "LightSalmon")]
        public Color StDevPenColor
        {
            get
            {
                return m_StDevPenColor;
            }
            // Unlike the mean pen, this one gets arrowheads at both the start and the end, and
            // both must be set again on every new pen.
            set
            {
                m_StDevPenColor = value;
                StDevPen = new Pen(value, StDevPenWidth);
                StDevPen.StartCap = LineCap.ArrowAnchor;
                StDevPen.EndCap = LineCap.ArrowAnchor;
            }
        }

        private float m_StDevPenWidth;

        [OrderedPropertyGrid.PropertyOrder(73)]
        [Description("Enter the width of the line used to draw the standard deviation."), DisplayName("Line width"), Category("7. Standard Deviation"), DefaultValue(2.0f), Browsable(true)]
        public float StDevPenWidth
        {
            get
            {
                return m_StDevPenWidth;
            }
            // Negative widths become 1. The pen is rebuilt with StDevPenColor and both arrow caps.
            set
            {
                if (value < Convert.ToSingle(0))
                    value = 1;
                m_StDevPenWidth = value;
                StDevPen = new Pen(StDevPenColor, value);
                StDevPen.StartCap = LineCap.ArrowAnchor;
                StDevPen.EndCap = LineCap.ArrowAnchor;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Pen _StDevPen;

        /// <summary>
        /// Hidden from the grid and kept in step with the two setters above.
        /// </summary>
        [Category("7. Standard Deviation"), Browsable(false)]
        public Pen StDevPen
        {
            [DebuggerNonUserCode()]
            get
            {
                return _StDevPen;
            }
            [DebuggerNonUserCode()]
            set
            {
                _StDevPen = value;

            }
        }
        #endregion

        #region "8.  Compass"
        private Color m_CompassPenColor;

        [Browsable(true), Description("Select the color of the line around the outside of the rose's compass."), OrderedPropertyGrid.PropertyOrder(81), DisplayName("Line color"), Category("8. Compass"), DefaultValue(typeof(Color), "Black")]
        public Color CompassPenColor
        {
            get
            {
                return m_CompassPenColor;
            }
            // Rebuilds CompassPen with the current width. No caps or joins are set for this pen,
            // so it keeps the Pen defaults.
            set
            {
                m_CompassPenColor = value;
                CompassPen = new Pen(value, CompassPenWidth);
            }
        }

        private float m_CompassPenWidth;

        [Category("8. Compass"), DefaultValue(2.0f), OrderedPropertyGrid.PropertyOrder(82), Browsable(true), Description("Enter the line width of the line around the outside of the rose's compass."), DisplayName("Line width")]
        public float CompassPenWidth
        {
            get
            {
                return m_CompassPenWidth;
            }
            // Negative values become 1 here as well, and the pen is rebuilt with the stored
            // compass line color.
            set
            {
                if (value < Convert.ToSingle(0))
                    value = 1;
                m_CompassPenWidth = value;
                CompassPen = new Pen(m_CompassPenColor, value);
            }
        }

        private Color m_CompassColor;

        /// <summary>
        /// The fill color is only stored; no brush is derived here, and the default in the
        /// attribute is transparent.
        /// </summary>
        [Browsable(true), Description("Select the color used to fill the rose's compass."), OrderedPropertyGrid.PropertyOrder(72), DisplayName("Fill color"), Category("8. Compass"), DefaultValue(typeof(Color), "Transparent")]
        public Color CompassColor
        {
            get
            {
                return m_CompassColor;
            }
            set
            {
                m_CompassColor = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Pen _CompassPen;

        /// <summary>
        /// Replaced whenever the compass line color or width changes, so it always reflects the
        /// last of those two setters that ran.
        /// </summary>
        [Browsable(false), Category("8. Compass")]
        public Pen CompassPen
        {
            [DebuggerNonUserCode()]
            get
            {
                return _CompassPen;
            }
            [DebuggerNonUserCode()]
            set
            {
                _CompassPen = value;
            }
        }
        #endregion
    }
}
