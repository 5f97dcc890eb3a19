/*
 * Holds the formatting a user picks for a sheet at design time: colors for cells, even and odd
 * rows, selections and headers, header visibility and boldness, cell spacing, grid lines, and the
 * header, corner and appearance objects. Each property only stores and returns its field, and the
 * Category, description and WebColorConverter attributes let a property grid group and edit them.
 * Every Color setter except HeaderGrayAreaColor turns a partly transparent color into an opaque
 * one with the same red, green and blue, and leaves Color.Empty and Color.Transparent alone.
 * HeaderColors and GridLines start as fresh instances, so their sub-properties can be edited at
 * once, while the Appearance and Background properties stay null until they are assigned.
 */
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Web.UI.WebControls;

namespace FarPoint.Web.Spread.Design4
{
    /// <summary>Configures formatting for a spreadsheet.</summary>
    internal class AutoFormatCustom
    {
        /// <summary>
        /// Backs EvenRowBackColor; this and every other Color field start as Color.Empty, the
        /// default value of the struct.
        /// </summary>
        private Color m_altrowevenbackcolor;
        private Color m_altrowoddbackcolor;
        /// <summary>
        /// Null until the Appearance setter is called; nothing in this class creates one.
        /// </summary>
        private Appearance m_appearance;
        private Color m_backcolor;
        private bool m_colheader;
        /// <summary>
        /// Like the row header and sheet corner backgrounds, this stays null until it is assigned.
        /// </summary>
        private Background m_columnHeaderBackground;
        /// <summary>
        /// Created up front so HeaderColors starts non-null and its two colors can be edited
        /// without assigning a new object first.
        /// </summary>
        private ForeBackColor m_color = new ForeBackColor();
        private Color m_headerGrayAreaColor;
        private bool m_headerbold;
        /// <summary>
        /// Backs CellSpacing; it starts at 0 and the setter stores any int, negative values
        /// included.
        /// </summary>
        private int m_intcellspacing;
        /// <summary>
        /// Also created up front, so GridLines starts non-null; the setter can still replace it
        /// with any object, null included.
        /// </summary>
        private DesignTimeGridLines m_gridlines = new DesignTimeGridLines();
        /// <summary>
        /// Backs CellBackColor rather than a row-specific color; m_rowforecolor likewise backs
        /// CellForeColor.
        /// </summary>
        private Color m_rowbackcolor;
        private Color m_rowforecolor;
        private bool m_rowheader;
        private Background m_rowHeaderBackground;
        /// <summary>
        /// Back SelectionBackColor and SelectionForeColor.
        /// </summary>
        private Color m_selItembackcolor;
        private Color m_selItemforecolor;
        private Background m_sheetCornerBackground;

        /// <summary>Gets or sets the appearance settings.</summary>
        [Category("Headers")]
        [FpDescriptionAttribute("AutoFormatCustom.Appearance", true)]
        public Appearance Appearance
        {
            get
            {
                return m_appearance;
            }
            set
            {
                m_appearance = value;
            }
        }

        /// <summary>Gets or sets the color of the background.</summary>
        [FpDescriptionAttribute("SheetView.BackColor")]
        [Category("Spread Specific")]
        [TypeConverter(typeof(WebColorConverter))]
        public Color BackColor
        {
            get
            {
                return m_backcolor;
            }
            set
            {
                // A color is rebuilt only when it is not empty, is not the named Transparent, and
                // has an alpha below 255. FromArgb(r, g, b) keeps red, green and blue and sets
                // alpha to 255, so ARGB(128, 255, 0, 0) is stored as opaque red. Color equality
                // also compares the name, so an unnamed color with alpha 0 does not count as
                // Transparent and is made opaque as well.
                if (!value.IsEmpty & !(value == Color.Transparent) && !(value.A == byte.MaxValue))
                    value = Color.FromArgb(value.R, value.G, value.B);
                m_backcolor = value;
            }
        }

        /// <summary>Gets or sets the background color of a cell.</summary>
        [TypeConverter(typeof(WebColorConverter))]
        [FpDescriptionAttribute("AutoFormatCustom.CellBackColor", true)]
        [Category("Cell")]
        public Color CellBackColor
        {
            get
            {
                return m_rowbackcolor;
            }
            set
            {
                // Same opacity rule as BackColor: ARGB(64, 0, 0, 255) is stored as opaque blue,
                // while Color.Empty is stored unchanged.
                if (!value.IsEmpty & !(value == Color.Transparent) && !(value.A == byte.MaxValue))
                    value = Color.FromArgb(value.R, value.G, value.B);
                m_rowbackcolor = value;
            }
        }

        /// <summary>Gets or sets the text color of a cell.</summary>
        [FpDescriptionAttribute("AutoFormatCustom.CellForeColor", true)]
        [TypeConverter(typeof(WebColorConverter))]
        [Category("Cell")]
        public Color CellForeColor
        {
            get
            {
                return m_rowforecolor;
            }
            set
            {
                // Text color follows the same rule; a color that is already opaque, with alpha
                // 255, is stored exactly as given and keeps its name.
                if (!value.IsEmpty & !(value == Color.Transparent) && !(value.A == byte.MaxValue))
                    value = Color.FromArgb(value.R, value.G, value.B);
                m_rowforecolor = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of pixels between the cells of a sheet.
        /// </summary>
        [FpDescriptionAttribute("SheetView.CellSpacing")]
        public int CellSpacing
        {
            get
            {
                return m_intcellspacing;
            }
            set
            {
                m_intcellspacing = value;
            }
        }

        /// <summary>Gets or sets the appearance of the column header.</summary>
        [FpDescriptionAttribute("AutoFormatCustom.ColumnHeaderBackground", true)]
        [Category("Headers")]
        public Background ColumnHeaderBackground
        {
            get
            {
                return m_columnHeaderBackground;
            }
            set
            {
                m_columnHeaderBackground = value;
            }
        }

        /// <summary>Gets or sets the visibility of the column header.</summary>
        [Category("Headers")]
        [FpDescriptionAttribute("ColumnHeader.Visible")]
        public bool DisplayColHeaders
        {
            get
            {
                return m_colheader;
            }
            set
            {
                m_colheader = value;
            }
        }

        /// <summary>Gets or sets the visibility of the row header.</summary>
        [Category("Headers")]
        [FpDescriptionAttribute("RowHeader.Visible")]
        public bool DisplayRowHeaders
        {
            get
            {
                return m_rowheader;
            }
            set
            {
                m_rowheader = value;
            }
        }

        /// <summary>Gets or sets the background color of even-numbered rows.</summary>
        [FpDescriptionAttribute("AutoFormatCustom.EvenRowBackColor", true)]
        [Category("Row")]
        public Color EvenRowBackColor
        {
            get
            {
                return m_altrowevenbackcolor;
            }
            set
            {
                // Same rule for even rows: ARGB(200, 240, 240, 240) becomes ARGB(255, 240, 240,
                // 240).
                if (!value.IsEmpty & !(value == Color.Transparent) && !(value.A == byte.MaxValue))
                    value = Color.FromArgb(value.R, value.G, value.B);
                m_altrowevenbackcolor = value;
            }
        }

        /// <summary>Gets or sets the grid line settings.</summary>
        [FpDescriptionAttribute("SheetView.GridLines")]
        public DesignTimeGridLines GridLines
        {
            get
            {
                return m_gridlines;
            }
            set
            {
                // Replaces the whole grid line object; after null is set, GridLines returns null.
                m_gridlines = value;
            }
        }

        /// <summary>Gets or sets the boldness of the header titles.</summary>
        [Category("Headers")]
        [FpDescriptionAttribute("AutoFormatCustom.HeaderBold", true)]
        public bool HeaderBold
        {
            get
            {
                return m_headerbold;
            }
            set
            {
                m_headerbold = value;
            }
        }

        /// <summary>Gets or sets the header colors.</summary>
        [Category("Headers")]
        [FpDescriptionAttribute("AutoFormatCustom.HeaderColors", true)]
        public ForeBackColor HeaderColors
        {
            get
            {
                return m_color;
            }
            set
            {
                // Replaces the whole pair object; a ForeBackColor obtained earlier keeps its
                // colors but is no longer the one returned.
                m_color = value;
            }
        }

        /// <summary>Gets or sets the gray area header color.</summary>
        [FpDescriptionAttribute("AutoFormatCustom.HeaderGrayAreaColor", true)]
        [TypeConverter(typeof(WebColorConverter))]
        [Category("Headers")]
        public Color HeaderGrayAreaColor
        {
            get
            {
                return m_headerGrayAreaColor;
            }
            set
            {
                // Stored exactly as given: unlike the other Color properties here, a partly
                // transparent color keeps its alpha.
                m_headerGrayAreaColor = value;
            }
        }

        /// <summary>Gets or sets the background color of odd-numbered rows.</summary>
        [TypeConverter(typeof(WebColorConverter))]
        [Category("Row")]
        [FpDescriptionAttribute("AutoFormatCustom.OddRowBackColor", true)]
        public Color OddRowBackColor
        {
            get
            {
                return m_altrowoddbackcolor;
            }
            set
            {
                // Odd rows use the same rule; Color.Transparent passes through, so odd rows can
                // still be set fully transparent.
                if (!value.IsEmpty & !(value == Color.Transparent) && !(value.A == byte.MaxValue))
                    value = Color.FromArgb(value.R, value.G, value.B);
                m_altrowoddbackcolor = value;
            }
        }

        /// <summary>Gets or sets the appearance of the row header.</summary>
        [FpDescriptionAttribute("AutoFormatCustom.RowHeaderBackground", true)]
        [Category("Headers")]
        public Background RowHeaderBackground
        {
            get
            {
                return m_rowHeaderBackground;
            }
            set
            {
                m_rowHeaderBackground = value;
            }
        }
        
        /// <summary>Gets or sets the background color of the selection.</summary>
        [TypeConverter(typeof(WebColorConverter))]
        [FpDescriptionAttribute("SheetView.SelectionBackColor")]
        [Category("Selections")]
        public Color SelectionBackColor
        {
            get
            {
                return m_selItembackcolor;
            }
            set
            {
                // Selection colors are made opaque the same way, so a partly transparent choice
                // loses only its alpha.
                if (!value.IsEmpty & !(value == Color.Transparent) && !(value.A == byte.MaxValue))
                    value = Color.FromArgb(value.R, value.G, value.B);
                m_selItembackcolor = value;
            }
        }

        /// <summary>Gets or sets the font color of the selection.</summary>
        [FpDescriptionAttribute("SheetView.SelectionForeColor")]
        [Category("Selections")]
        [TypeConverter(typeof(WebColorConverter))]
        public Color SelectionForeColor
        {
            get
            {
                return m_selItemforecolor;
            }
            set
            {
                // As with SelectionBackColor, only the alpha changes; an opaque named color such
                // as Color.Navy keeps its name.
                if (!value.IsEmpty & !(value == Color.Transparent) && !(value.A == byte.MaxValue))
                    value = Color.FromArgb(value.R, value.G, value.B);
                m_selItemforecolor = value;
            }
        }

        /// <summary>Gets or sets the appearance of the corner of the sheet.</summary>
        [Category("Headers")]
        [FpDescriptionAttribute("AutoFormatCustom.SheetCornerBackground", true)]
        public Background SheetCornerBackground
        {
            get
            {
                return m_sheetCornerBackground;
            }
            set
            {
                m_sheetCornerBackground = value;
            }
        }
    }
}
