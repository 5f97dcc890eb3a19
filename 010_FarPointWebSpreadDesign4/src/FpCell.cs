/*
 * Holds the design-time style settings of a cell as objects a property grid can show and edit:
 * alignment, background, borders, fore and back color, font, margins, cell type and parent style
 * name. Each setting starts as a new default object and is tagged with category, description,
 * default value and converter attributes for the designer. The spread passed to the constructor is
 * used only to supply named styles. DesignTimeAlternatingRow takes the same settings unchanged.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Web.UI;
using System.Web.UI.WebControls;

using FarPoint.Web.Spread;

namespace FarPoint.Web.Spread.Design4
{
    internal class FpCell
    {
        private ICellType _celltype;
        private readonly RalraNo _spread;
        private Alignment _Align = new Alignment();
        private Background _background = new Background();
        private Border _Border = new Border();
        private ForeBackColor _FColor = new ForeBackColor();
        /// <summary>
        /// The Label serves only as the owner of a FontInfo, and the Font property reads and writes
        /// through it.
        /// </summary>
        private System.Web.UI.WebControls.Label _Font = new System.Web.UI.WebControls.Label();
        private Inset _Margin = new Inset();
        private string _parentstyle = string.Empty;

        /// <summary>
        /// The spread may be null; NamedStyles then falls back to an empty collection instead of
        /// failing.
        /// </summary>
        public FpCell(RalraNo spread)
        {
            _spread = spread;
        }

        #region Properties

        [FpDescription("FpCell.Alignment", true),
        Category("Appearance")]
        public Alignment Alignment
        {
            get
            {
                return _Align;
            }
            set
            {
                _Align = value;
            }
        }

        /// <summary>
        /// RefreshProperties.All makes the property grid query every property again after
        /// Background changes.
        /// </summary>
        [Category("Appearance"),
        RefreshProperties(RefreshProperties.All),
        FpDescription("NamedStyle.Background")]
        public Background Background
        {
            get
            {
                return _background;
            }
            set
            {
                _background = value;
            }
        }

        [FpDescription("NamedStyle.Border"),
        Category("Appearance")]
        public Border Borders
        {
            get
            {
                return _Border;
            }
            set
            {
                _Border = value;
            }
        }

        /// <summary>
        /// RefreshProperties.All makes the grid refresh after a new cell type is chosen, so the
        /// displayed values stay current.
        /// </summary>
        [FpDescription("NamedStyle.CellType"),
        DefaultValue(null),
        TypeConverter(typeof(FarPoint.Web.Spread.DesignTimeCellTypeConverter)),
        Category("CellType"),
        RefreshProperties(RefreshProperties.All)]
        public ICellType CellType
        {
            get
            {
                return _celltype;
            }
            set
            {
                _celltype = value;
            }
        }

        [FpDescription("FpCell.Color", true),
        Category("Appearance")]
        public ForeBackColor Color
        {
            get
            {
                return _FColor;
            }
            set
            {
                _FColor = value;
            }
        }

        [FpDescription("NamedStyle.Font"),
        Category("Appearance")]
        public System.Web.UI.WebControls.FontInfo Font
        {
            get
            {
                return _Font.Font;
            }
            set
            {
                // Replacing the Label before CopyFrom gives this cell its own FontInfo, so nothing
                // from the earlier font is kept and the passed-in object is not shared.
                _Font = new System.Web.UI.WebControls.Label();
                _Font.Font.CopyFrom(value);
            }
        }

        [Category("Appearance"),
        FpDescription("StyleInfo.Margin")]
        public Inset Margins
        {
            get
            {
                return _Margin;
            }
            set
            {
                _Margin = value;
            }
        }

        [FpDescription("NamedStyle.Parent"),
        DefaultValue(""),
        TypeConverter(typeof(FarPoint.Web.Spread.ParentStyleNameConverter)),
        Category("ParentStyle")]
        public string ParentStyleName
        {
            get
            {
                return _parentstyle;
            }
            set
            {
                // Null is stored as an empty string, so the getter never returns null and matches
                // the DefaultValue of "".
                if (value == null)
                {
                    value = "";
                }
                _parentstyle = value;
            }
        }

        internal FarPoint.Web.Spread.NamedStyleCollection NamedStyles
        {
            get
            {
                // Without a spread, each call builds a new empty collection, so anything added to
                // it is not kept between calls.
                if (_spread == null)
                {
                    return new FarPoint.Web.Spread.NamedStyleCollection();
                }
                return _spread.NamedStyles;
            }
        }

        #endregion
    }

    /// <summary>
    /// Adds no members, so it has the same settings and spread link as FpCell under a separate
    /// type.
    /// </summary>
    internal class DesignTimeAlternatingRow : FpCell
    {
        public DesignTimeAlternatingRow(RalraNo spread) : base(spread)
        {
        }
    }
}
