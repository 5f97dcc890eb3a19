using System;
using WStyle = System.Web.UI.WebControls.BorderStyle;

namespace FarPoint.Web.Spread.Design4.Editor
{
    /// <summary>
    /// A wrapper class for the internal <see cref="Border"/> type used to determine the sizes, colors, and styles of the four sides of the border.
    /// </summary>
    internal class BorderWrapper
    {
        private readonly Border _border;

        /// <summary>
        /// Initializes a new instance of the <see cref="BorderWrapper"/> class.
        /// </summary>
        /// <param name="border">The border to wrap.</param>
        public BorderWrapper(Border border)
        {
            _border = border;
        }
        /// <summary>
        /// Gets the <see cref="BorderSide"/> at the specified index.
        /// </summary>
        /// <param name="index">The index of the <see cref="BorderSide"/> to get.</param>
        /// <returns>The specified <see cref="BorderSide"/>.</returns>
        public BorderSide this[int index]
        {
            get
            {
                return GetSide(index);
            }
        }
        /// <summary>
        /// Gets the <see cref="BorderSide"/> at the specified index.
        /// </summary>
        /// <param name="side">The index of the <see cref="BorderSide"/> to get.</param>
        /// <returns>The specified <see cref="BorderSide"/>.</returns>
        public BorderSide GetSide(int side)
        {
            // Side indexes run left, top, right, bottom as 0 to 3, the same order SetBorder reads
            // its array in; any other index throws.
            if (side == 0)
            {
                // Each call builds a new BorderSide from the effective values, so changing the
                // result does not write back to the border.
                return new BorderSide(LeftStyle, new UnitEx((System.Web.UI.WebControls.Unit)LeftSize), LeftColor);
            }
            else if (side == 1)
            {
                 return new BorderSide(TopStyle, new UnitEx((System.Web.UI.WebControls.Unit)TopSize), TopColor);
            }
            else if (side == 2)
            {
                return new BorderSide(RightStyle, new UnitEx((System.Web.UI.WebControls.Unit)RightSize), RightColor);
            }
            else if (side == 3)
            {
                 return new BorderSide(BottomStyle, new UnitEx((System.Web.UI.WebControls.Unit)BottomSize), BottomColor);
            }
            else
            {
                throw new ArgumentException();
            }
        }

        /// <summary>
        /// Sets the border from the specified sides.
        /// </summary>
        /// <param name="sides">Border sides.</param>
        public void SetBorder(BorderSide[] sides)
        {
            // Exactly four entries are required, one per side in the order left, top, right,
            // bottom; null entries are allowed and mean "leave this side alone".
            if (sides == null || sides.Length != 4)
            {
                throw new ArgumentException();
            }

            bool eqStyle = true;
            bool eqSize = true;
            bool eqColor = true;

            // getting the first borderside that isn't null.
            BorderSide firstSide = sides[0];
            int i = 0;
            // The loop starts at index 0 again, so sides[0] is read twice; this is harmless
            // because it only skips leading nulls.
            while (firstSide == null && i < 4)
            {
                firstSide = sides[i++];
            }

            // if they're all null, we're done (we don't want to modify the object).
            if (firstSide == null)
            {
                // With all four sides null, nothing is written at all, so the border keeps its
                // current shared and per-side values.
                return;
            }
            // otherwise, check if all have the same values.
            i = 0;
            for (; i < 4; i++)
            {
                // A single null side clears all three equality flags, so the shared setting is
                // never used when any side is missing.
                if (sides[i] == null)
                {
                    eqSize = eqColor = eqStyle = false;
                    break;
                }
                // Each flag only turns false, never back to true, so later sides cannot undo a
                // mismatch found earlier.
                if (eqStyle && !Equals(sides[i].Style, firstSide.Style))
                {
                    eqStyle = false;
                }
                if (eqSize && !Equals(sides[i].Width, firstSide.Width))
                {
                    eqSize = false;
                }
                if (eqColor && !Equals(sides[i].Color, firstSide.Color))
                {
                    eqColor = false;
                }
            }

            // if they all are the same, use setters without a side argument.
            if (eqStyle)
            {
                // A style with no value is written as NotSet rather than left unchanged, so
                // agreeing "no value" sides clear the shared style.
                if (firstSide.Style.HasValue)
                {
                    Style = firstSide.Style.Value;
                }
                else
                {
                    Style = WStyle.NotSet;
                }
                // The per-side styles are reset to NotSet after the shared style is written, so
                // the side getters fall back to the shared value.
                LeftStyle = TopStyle = RightStyle = BottomStyle = WStyle.NotSet;
            }
            else
            {
                // The shared style is cleared only when all four sides were given; with a null
                // side, the sides left out go on inheriting the existing shared value.
                if (sides[0] != null && sides[1] != null && sides[2] != null && sides[3] != null)
                {
                    Style = WStyle.NotSet;
                }
                // A side with no style value leaves that side's stored style as it was, unlike the
                // equal case, which writes NotSet.
                if (sides[0] != null && sides[0].Style.HasValue)
                {
                    LeftStyle = sides[0].Style.Value;
                }
                if (sides[1] != null && sides[1].Style.HasValue)
                {
                    TopStyle = sides[1].Style.Value;
                }
                if (sides[2] != null && sides[2].Style.HasValue)
                {
                    RightStyle = sides[2].Style.Value;
                }
                if (sides[3] != null && sides[3].Style.HasValue)
                {
                    BottomStyle = sides[3].Style.Value;
                }
            }

            if (eqSize)
            {
                // An empty width string means no size was given; -1 is used throughout this class
                // as "no size".
                if (!String.IsNullOrEmpty(firstSide.Width.Value))
                {
                    Size = GetSizeFromUnitEx(firstSide.Width);
                }
                else
                {
                    Size = -1;
                }
                // Clearing the per-side sizes to -1 after writing the shared size makes the four
                // sides share one setting.
                LeftSize = TopSize = RightSize = BottomSize = -1;
            }
            else
            {
                // As with style, the shared size is cleared only when every side was given, so the
                // sides left out keep inheriting it.
                if (sides[0] != null && sides[1] != null && sides[2] != null && sides[3] != null)
                {
                    Size = -1;
                }
                // A side with an empty width keeps its stored size; only sides with a value are
                // written.
                if (sides[0] != null && !String.IsNullOrEmpty(sides[0].Width.Value))
                {
                    LeftSize = GetSizeFromUnitEx(sides[0].Width);
                }
                if (sides[1] != null && !String.IsNullOrEmpty(sides[1].Width.Value))
                {
                    TopSize = GetSizeFromUnitEx(sides[1].Width);
                }
                if (sides[2] != null && !String.IsNullOrEmpty(sides[2].Width.Value))
                {
                    RightSize = GetSizeFromUnitEx(sides[2].Width);
                }
                if (sides[3] != null && !String.IsNullOrEmpty(sides[3].Width.Value))
                {
                    BottomSize = GetSizeFromUnitEx(sides[3].Width);
                }
            }

            if (eqColor)
            {
                if (firstSide.Color.HasValue)
                {
                    // A missing colour is stored as Color.Empty, the same value the colour getters
                    // return when nothing is defined.
                    Color = firstSide.Color.Value;
                }
                else
                {
                    Color = System.Drawing.Color.Empty;
                }
                // Per-side colours are reset to Empty so the shared colour is what each side reads
                // back.
                LeftColor = TopColor = RightColor = BottomColor = System.Drawing.Color.Empty;
            }
            else
            {
                // The shared colour is cleared only when all four sides were given, for the same
                // reason as style and size.
                if (sides[0] != null && sides[1] != null && sides[2] != null && sides[3] != null)
                {
                    Color = System.Drawing.Color.Empty;
                }
                if (sides[0] != null && sides[0].Color.HasValue)
                {
                    LeftColor = sides[0].Color.Value;
                }
                if (sides[1] != null && sides[1].Color.HasValue)
                {
                    TopColor = sides[1].Color.Value;
                }
                if (sides[2] != null && sides[2].Color.HasValue)
                {
                    RightColor = sides[2].Color.Value;
                }
                if (sides[3] != null && sides[3].Color.HasValue)
                {
                    BottomColor = sides[3].Color.Value;
                }
            }
        }
        /// <summary>
        /// Gets the size from the passed-in <see cref="UnitEx"/> object.
        /// </summary>
        /// <param name="unit">The unit.</param>
        /// <returns>The integer size.</returns>
        private int GetSizeFromUnitEx(UnitEx unit)
        {
            // Returns -1 for "no size", matching the value SetBorder writes to clear a size.
            if (unit == null)
            {
                return -1;
            }
            // A numeric unit wins over the keyword text, and its value is truncated to an int; for
            // example 2.7px gives 2.
            if (unit.Unit.HasValue && !unit.Unit.Value.IsEmpty)
            {
                return (int) unit.Unit.Value.Value;
            }
            // The CSS keywords are mapped to fixed pixel sizes: thin 2, medium 3, thick 4. Any
            // other text gives -1.
            if (unit.Value == "thin")
            {
                return 2;
            }
            if (unit.Value == "medium")
            {
                return 3;
            }
            if (unit.Value == "thick")
            {
                return 4;
            }
            return -1;
        }
        #region Getters and Setters

        /// <summary>
        /// Gets or sets the size of the border in pixels.
        /// </summary>
        /// <value>The size of the border.</value>
        public int Size
        {
            get
            {
                // This reads and writes the shared size directly, with no side fallback; SetBorder
                // uses -1 here to mean unset.
                return _border.BorderSize;
            }
            set
            {
                _border.BorderSize = value;
            }
        }
        /// <summary>
        /// Gets or sets the style of the border.
        /// </summary>
        /// <value>The border style.</value>
        public WStyle Style
        {
            get
            {
                return _border.BorderStyle;
            }
            set
            {
                _border.BorderStyle = value;
            }
        }
        /// <summary>
        /// Gets or sets the color of the border.
        /// </summary>
        /// <value>The color.</value>
        public System.Drawing.Color Color
        {
            get
            {
                return _border.BorderColor;
            }
            set
            {
                _border.BorderColor = value;
            }
        }
        /// <summary>
        /// Gets or sets the size of the left side of the border in integer pixels.
        /// </summary>
        /// <value>The size of the left side of the border.</value>
        public int LeftSize
        {
            get
            {
                // Lookup order: the side's own size if defined, then the shared size, otherwise 0.
                // Note that 0 is returned here, not -1.
                int size = 0;
                if (_border.IsDefined(BorderProperty.BorderSizeLeft))
                {
                    size = _border.BorderSizeLeft;
                }
                else if (_border.IsDefined(BorderProperty.BorderSize))
                {
                    size = _border.BorderSize;
                }
                return size;
            }
            set
            {
                _border.BorderSizeLeft = value;
            }
        }
        /// <summary>
        /// Gets or sets the size of the top side of the border in integer pixels.
        /// </summary>
        /// <value>The size of the top side of the border.</value>
        public int TopSize
        {
            get
            {
                int size = 0;
                if (_border.IsDefined(BorderProperty.BorderSizeTop))
                {
                    size = _border.BorderSizeTop;
                }
                else if (_border.IsDefined(BorderProperty.BorderSize))
                {
                    size = _border.BorderSize;
                }
                return size;
            }
            set
            {
                _border.BorderSizeTop = value;
            }
        }
        /// <summary>
        /// Gets or sets the size of the right side of the border in integer pixels.
        /// </summary>
        /// <value>The size of the right side of the border.</value>
        public int RightSize
        {
            get
            {
                int size = 0;
                if (_border.IsDefined(BorderProperty.BorderSizeRight))
                {
                    size = _border.BorderSizeRight;
                }
                else if (_border.IsDefined(BorderProperty.BorderSize))
                {
                    size = _border.BorderSize;
                }
                return size;
            }
            set
            {
                _border.BorderSizeRight = value;
            }
        }
        /// <summary>
        /// Gets or sets the size of the bottom side of the border in integer pixels.
        /// </summary>
        /// <value>The size of the bottom side of the border.</value>
        public int BottomSize
        {
            get
            {
                int size = 0;
                if (_border.IsDefined(BorderProperty.BorderSizeBottom))
                {
                    size = _border.BorderSizeBottom;
                }
                else if (_border.IsDefined(BorderProperty.BorderSize))
                {
                    size = _border.BorderSize;
                }
                return size;
            }
            set
            {
                _border.BorderSizeBottom = value;
            }
        }
        /// <summary>
        /// Gets or sets the style of the left side of the border.
        /// </summary>
        /// <value>The border style of the left side of the border.</value>
        public WStyle LeftStyle
        {
            get
            {
                // Lookup order: the side's own style if defined, then the shared style, otherwise
                // NotSet.
                WStyle style = WStyle.NotSet;
                if (_border.IsDefined(BorderProperty.BorderStyleLeft))
                {
                    style = _border.BorderStyleLeft;
                }
                else if (_border.IsDefined(BorderProperty.BorderStyle))
                {
                    style = _border.BorderStyle;
                }
                return style;
            }
            set
            {
                _border.BorderStyleLeft = value;
            }
        }
        /// <summary>
        /// Gets or sets the style of the top side of the border.
        /// </summary>
        /// <value>The border style of the top side of the border.</value>
        public WStyle TopStyle
        {
            get
            {
                WStyle style = WStyle.NotSet;
                if (_border.IsDefined(BorderProperty.BorderStyleTop))
                {
                    style = _border.BorderStyleTop;
                }
                else if (_border.IsDefined(BorderProperty.BorderStyle))
                {
                    style = _border.BorderStyle;
                }
                return style;
            }
            set
            {
                _border.BorderStyleTop = value;
            }
        }
        /// <summary>
        /// Gets or sets the style of the right side of the border.
        /// </summary>
        /// <value>The border style of the right side of the border.</value>
        public WStyle RightStyle
        {
            get
            {
                WStyle style = WStyle.NotSet;
                if (_border.IsDefined(BorderProperty.BorderStyleRight))
                {
                    style = _border.BorderStyleRight;
                }
                else if (_border.IsDefined(BorderProperty.BorderStyle))
                {
                    style = _border.BorderStyle;
                }
                return style;
            }
            set
            {
                _border.BorderStyleRight = value;
            }
        }
        /// <summary>
        /// Gets or sets the style of the bottom side of the border.
        /// </summary>
        /// <value>The border style of the bottom side of the border.</value>
        public WStyle BottomStyle
        {
            get
            {
                WStyle style = WStyle.NotSet;
                if (_border.IsDefined(BorderProperty.BorderStyleBottom))
                {
                    style = _border.BorderStyleBottom;
                }
                else if (_border.IsDefined(BorderProperty.BorderStyle))
                {
                    style = _border.BorderStyle;
                }
                return style;
            }
            set
            {
                _border.BorderStyleBottom = value;
            }
        }
        /// <summary>
        /// Gets or sets the color of the left side of the border.
        /// </summary>
        /// <value>The color of the left side of the border.</value>
        public System.Drawing.Color LeftColor
        {
            get
            {
                // Lookup order: the side's own colour if defined, then the shared colour,
                // otherwise Color.Empty.
                System.Drawing.Color color = System.Drawing.Color.Empty;
                if (_border.IsDefined(BorderProperty.BorderColorLeft))
                {
                    color = _border.BorderColorLeft;
                }
                else if (_border.IsDefined(BorderProperty.BorderColor))
                {
                    color = _border.BorderColor;
                }
                return color;
            }
            set
            {
                _border.BorderColorLeft = value;
            }
        }
        /// <summary>
        /// Gets or sets the color of the top side of the border.
        /// </summary>
        /// <value>The color of the top side of the border.</value>
        public System.Drawing.Color TopColor
        {
            get
            {
                System.Drawing.Color color = System.Drawing.Color.Empty;
                if (_border.IsDefined(BorderProperty.BorderColorTop))
                {
                    color = _border.BorderColorTop;
                }
                else if (_border.IsDefined(BorderProperty.BorderColor))
                {
                    color = _border.BorderColor;
                }
                return color;
            }
            set
            {
                _border.BorderColorTop = value;
            }
        }
        /// <summary>
        /// Gets or sets the color of the right side of the border.
        /// </summary>
        /// <value>The color of the right side of the border.</value>
        public System.Drawing.Color RightColor
        {
            get
            {
                System.Drawing.Color color = System.Drawing.Color.Empty;
                if (_border.IsDefined(BorderProperty.BorderColorRight))
                {
                    color = _border.BorderColorRight;
                }
                else if (_border.IsDefined(BorderProperty.BorderColor))
                {
                    color = _border.BorderColor;
                }
                return color;
            }
            set
            {
                _border.BorderColorRight = value;
            }
        }
        /// <summary>
        /// Gets or sets the color of the bottom side of the border.
        /// </summary>
        /// <value>The color of the bottom side of the border.</value>
        public System.Drawing.Color BottomColor
        {
            get
            {
                System.Drawing.Color color = System.Drawing.Color.Empty;
                if (_border.IsDefined(BorderProperty.BorderColorBottom))
                {
                    color = _border.BorderColorBottom;
                }
                else if (_border.IsDefined(BorderProperty.BorderColor))
                {
                    color = _border.BorderColor;
                }
                return color;
            }
            set
            {
                _border.BorderColorBottom = value;
            }
        }

        #endregion
    }
}
