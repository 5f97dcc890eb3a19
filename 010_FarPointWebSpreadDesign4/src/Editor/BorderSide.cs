using System;
using System.Collections.Generic;
using System.Drawing;
using System.Web.UI.WebControls;
using System.Linq;

namespace FarPoint.Web.Spread.Design4.Editor
{
    /// <summary>
    /// Holds one border side (style, width, color), parses it from a space-separated shorthand
    /// string and writes it back in the same form.
    /// </summary>
    internal class BorderSide
    {
        /// <summary>
        /// Lowercased names of every BorderStyle member, so style tokens can be matched without
        /// regard to case.
        /// </summary>
        private static readonly List<string> s_styles;
        /// <summary>
        /// Keyword widths accepted alongside the numeric units that UnitEx.TryParseUnit recognizes.
        /// </summary>
        private static readonly List<string> s_units;
        private readonly BorderStyle? _style;
        public BorderStyle? Style
        {
            get { return _style; }
        }
        /// <summary>
        /// Starts as a fresh UnitEx, so the parameterless and string constructors always have a
        /// width object that parsing can write into.
        /// </summary>
        private readonly UnitEx _width = new UnitEx();
        public UnitEx Width
        {
            get { return _width; }
        }
        private readonly Color? _color;
        public Color? Color
        {
            get { return _color; }
        }

        static BorderSide()
        {
            s_units = new List<string>(new string[] { "thin", "medium", "thick" });

            s_styles = new List<string>(Enum.GetNames(typeof(BorderStyle)));
            for (int i = 0; i < s_styles.Count; i++)
            {
                s_styles[i] = s_styles[i].ToLowerInvariant();
            }
        }

        public BorderSide()
        {
        }

        public BorderSide(BorderStyle? style, UnitEx width, Color? color)
        {
            _style = style;
            _width = width;
            _color = color;
        }

        /// <summary>
        /// Each space-separated token is checked in turn as a style, then a width, then a color,
        /// and a later token of the same kind overwrites an earlier one; for example "solid 1px
        /// red" gives style Solid, width "1px" and the color that FromHtml reads from "red".
        /// </summary>
        public BorderSide(String styleString)
        {
            

            if (!String.IsNullOrEmpty(styleString))
            {
                string[] tokens = styleString.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string token in tokens)
                {
                    String lowerCaseToken = token.ToLowerInvariant();
                    if (s_styles.Contains(lowerCaseToken))
                    {
                        // Parses the original token with ignoreCase set, which gives the same
                        // member as the lowercased match above.
                        _style = (BorderStyle)Enum.Parse(typeof(BorderStyle), token, true);
                    }
                    else if (s_units.Contains(lowerCaseToken) || UnitEx.TryParseUnit(lowerCaseToken, out var _))
                    {
                        // The width is kept as lowercased text rather than as a number.
                        _width.Value = lowerCaseToken;
                    }
                    else
                    {
                        try
                        {
                            _color = System.Drawing.ColorTranslator.FromHtml(lowerCaseToken);

                        }
                        catch
                        {
                            // A token that is not a style or width and cannot be read as a color
                            // still sets the color, to Color.Empty rather than null, so IsEmpty
                            // then reports false.
                            _color = System.Drawing.Color.Empty;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// True only when no style, no color and no width text were set.
        /// </summary>
        public Boolean IsEmpty
        {
            get
            {
                return Style == null && Color == null && String.IsNullOrEmpty(Width.Value);
            }
        }

        #region IEquatable
        public static bool operator ==(BorderSide a, BorderSide b)
        {
            // If both are null, or both are same instance, return true.
            if (System.Object.ReferenceEquals(a, b))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            // Return true if the fields match:
            return a._style == b._style && a._color == b._color && a._width == b._width;
        }

        public static bool operator !=(BorderSide a, BorderSide b)
        {
            return !(a == b);
        }

        public override bool Equals(System.Object obj)
        {
            if (obj == null)
            {
                return false;
            }

            var bs = obj as BorderSide;
            if ((object)bs == null)
            {
                return false;
            }

            return (_style == bs._style) && (_color == bs._color) && _width.Equals(bs._width);
        }
        public override int GetHashCode()
        {
            return Style.GetHashCode() ^ Width.Value.GetHashCode() ^ Color.GetHashCode();
        }
        #endregion

        /// <summary>
        /// Returns an empty string whenever Style is null, even if a width or color is set, and
        /// "none" for BorderStyle.None regardless of width and color. NotSet omits the style word
        /// but keeps the width and color.
        /// </summary>
        public override string ToString()
        {
            if (Style == null)
            {
                return string.Empty;
            }
            String str;
            if (Style == BorderStyle.None)
            {
                return "none";
            }
            str = "";
            if (Style != null && Style != BorderStyle.NotSet)
            {
                str += Style.ToString().ToLowerInvariant();
            }

            if (!string.IsNullOrEmpty(Width.Value))
            {
                str = str + " " + Width.Value;
            }

            if (Color != null)
            {
                str = str + " " + ColorTranslator.ToHtml(Color.Value).ToLowerInvariant();
            }
            // Trim drops the leading space left when the style word is omitted, so NotSet with
            // width "2px" gives "2px".
            return str.Trim();
        }
    }
}
