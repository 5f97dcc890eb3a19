/*
 * Pairs a foreground and a background color, as used for the header colors, and lets a property
 * grid expand the pair into its two Color properties. Both setters make partly transparent colors
 * opaque and leave Color.Empty and Color.Transparent unchanged.
 */
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Web.UI.WebControls;

namespace FarPoint.Web.Spread.Design4
{
    /// <summary>
    /// Provides a simple container for a pairing of foreground and
    /// background colors.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    internal class ForeBackColor
    {
        private Color _backcolor;
        private Color _forecolor;

        /// <summary>
        /// Returns the name of this type.
        /// </summary>
        public override string ToString()
        {
            // A property grid shows this text on the collapsed row, so the row reads as the type
            // name rather than as the two colors.
            return GetType().Name;
        }

        /// <summary>Gets or sets the background color.</summary>
        [DefaultValue(typeof(Color), "")]
        [FpDescriptionAttribute("Appearance.BackColor")]
        [Category("Colors")]
        [TypeConverter(typeof(WebColorConverter))]
        public Color BackColor
        {
            get
            {
                return _backcolor;
            }
            set
            {
                // Empty is the declared default and is never altered here, so an unset color stays
                // equal to that default; ARGB(10, 0, 0, 0) becomes opaque black.
                if (!value.IsEmpty & !(value == Color.Transparent) && !(value.A == byte.MaxValue))
                    value = Color.FromArgb(value.R, value.G, value.B);
                _backcolor = value;
            }
        }

        /// <summary>Gets or sets the foreground color.</summary>
        [DefaultValue(typeof(Color), "")]
        [Category("Colors")]
        [TypeConverter(typeof(WebColorConverter))]
        [FpDescriptionAttribute("Appearance.ForeColor")]
        public Color ForeColor
        {
            get
            {
                return _forecolor;
            }
            set
            {
                if (!value.IsEmpty & !(value == Color.Transparent) && !(value.A == byte.MaxValue))
                    value = Color.FromArgb(value.R, value.G, value.B);
                _forecolor = value;
            }
        }
    }
}
