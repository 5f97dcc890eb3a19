using System;
using System.Drawing;

namespace GrapeCity.Spreadsheet.Win
{
    using Color = System.Drawing.Color;
    using Font = System.Drawing.Font;

    /// <summary>
    /// The part of a cell style that the worksheet model shares with the grid: back and fore
    /// colours, font and the locked state, each with a flag in the property-set word telling
    /// whether it is set, and the conversions that the workbook uses to turn a grid style into a
    /// worksheet style format and back (border, alignment, indent, number format and the data the
    /// worksheet model does not hold itself, carried as extend data).
    /// </summary>
    [Serializable]
    public abstract class BaseStyleInfo
    {
        private const int BackColorFlag = 1;
        private const int ForeColorFlag = 2;
        private const int FontFlag = 16;
        private const int LockedFlag = 512;

        /// <summary>
        /// The locked state of a style that does not set it. The grid's style sets it to false
        /// before any style exists.
        /// </summary>
        public static bool LOCKED_INITVALUE = true;

        /// <summary>
        /// One bit for each property that is set; the grid's style keeps its own properties in the
        /// same word.
        /// </summary>
        internal int _propSetInt;

        /// <summary>
        /// The index of the worksheet cell format the style was read from; int.MinValue when none.
        /// </summary>
        internal int _xfId = int.MinValue;

        /// <summary>
        /// While raised, Reset leaves the style as it is (used when a style is copied over).
        /// </summary>
        internal bool ignoreReset;

        private Color backColor = Color.Empty;
        private Color foreColor = Color.Empty;
        private Font font;
        internal bool locked = LOCKED_INITVALUE;

        protected BaseStyleInfo()
        {
        }

        #region Shared properties

        /// <summary>
        /// Gets or sets the background color; Color.Empty leaves it unset.
        /// </summary>
        public virtual Color BackColor
        {
            get { return backColor; }
            set
            {
                backColor = value;
                if (value != Color.Empty)
                    _propSetInt |= BackColorFlag;
                else
                    _propSetInt &= ~BackColorFlag;
            }
        }

        /// <summary>
        /// Gets or sets the text color; Color.Empty leaves it unset.
        /// </summary>
        public virtual Color ForeColor
        {
            get { return foreColor; }
            set
            {
                foreColor = value;
                if (value != Color.Empty)
                    _propSetInt |= ForeColorFlag;
                else
                    _propSetInt &= ~ForeColorFlag;
            }
        }

        /// <summary>
        /// Gets or sets the font; null leaves it unset.
        /// </summary>
        public virtual Font Font
        {
            get { return font; }
            set
            {
                font = value;
                if (value != null)
                    _propSetInt |= FontFlag;
                else
                    _propSetInt &= ~FontFlag;
            }
        }

        /// <summary>
        /// Gets or sets whether the cell is locked; setting it marks it as set whatever the value.
        /// </summary>
        public virtual bool Locked
        {
            get { return locked; }
            set
            {
                locked = value;
                _propSetInt |= LockedFlag;
            }
        }

        public virtual bool IsBackColorSet()
        {
            return (_propSetInt & BackColorFlag) != 0;
        }

        public virtual bool IsForeColorSet()
        {
            return (_propSetInt & ForeColorFlag) != 0;
        }

        public virtual bool IsFontSet()
        {
            return (_propSetInt & FontFlag) != 0;
        }

        public virtual bool IsLockedSet()
        {
            return (_propSetInt & LockedFlag) != 0;
        }

        public virtual void ResetBackColor()
        {
            backColor = Color.Empty;
            _propSetInt &= ~BackColorFlag;
        }

        public virtual void ResetForeColor()
        {
            foreColor = Color.Empty;
            _propSetInt &= ~ForeColorFlag;
        }

        public virtual void ResetFont()
        {
            font = null;
            _propSetInt &= ~FontFlag;
        }

        public virtual void ResetLocked()
        {
            locked = LOCKED_INITVALUE;
            _propSetInt &= ~LockedFlag;
        }

        #endregion

        #region Reset, copy, compare

        /// <summary>
        /// Puts the shared properties back to their defaults and clears every property flag.
        /// </summary>
        public virtual void Reset()
        {
            backColor = Color.Empty;
            foreColor = Color.Empty;
            font = null;
            locked = LOCKED_INITVALUE;
            _xfId = int.MinValue;
            _propSetInt = 0;
        }

        /// <summary>
        /// Copies the shared properties, the cell format index and the property flags to o.
        /// </summary>
        public virtual void CopyTo(BaseStyleInfo o)
        {
            if (o == null || o == this)
                return;
            o.backColor = backColor;
            o.foreColor = foreColor;
            o.font = font;
            o.locked = locked;
            o._xfId = _xfId;
            o._propSetInt = _propSetInt;
        }

        /// <summary>
        /// Copies the style o into this one.
        /// </summary>
        public virtual void CopyFrom(object o)
        {
            BaseStyleInfo source = o as BaseStyleInfo;
            if (source != null && source != this)
                source.CopyTo(this);
        }

        /// <summary>
        /// Two styles are equal when they set the same shared properties to the same values.
        /// </summary>
        public override bool Equals(object o)
        {
            BaseStyleInfo other = o as BaseStyleInfo;
            if (other == null)
                return false;
            int set = _propSetInt & (BackColorFlag | ForeColorFlag | FontFlag | LockedFlag);
            if (set != (other._propSetInt & (BackColorFlag | ForeColorFlag | FontFlag | LockedFlag)))
                return false;
            if ((set & BackColorFlag) != 0 && backColor != other.backColor)
                return false;
            if ((set & ForeColorFlag) != 0 && foreColor != other.foreColor)
                return false;
            if ((set & FontFlag) != 0 && !object.Equals(font, other.font))
                return false;
            if ((set & LockedFlag) != 0 && locked != other.locked)
                return false;
            return true;
        }

        public override int GetHashCode()
        {
            int hash = _propSetInt;
            if ((_propSetInt & BackColorFlag) != 0)
                hash = hash * 31 + backColor.ToArgb();
            if ((_propSetInt & ForeColorFlag) != 0)
                hash = hash * 31 + foreColor.ToArgb();
            if ((_propSetInt & FontFlag) != 0 && font != null)
                hash = hash * 31 + font.GetHashCode();
            if ((_propSetInt & LockedFlag) != 0)
                hash = hash * 31 + (locked ? 1 : 0);
            return hash;
        }

        #endregion

        #region What the worksheet model reads and writes through the style

        public abstract bool IsTextIndentSet();

        public abstract bool IsHorizontalAlignmentSet();

        public abstract bool IsVerticalAlignmentSet();

        public abstract bool IsBorderSet();

        public abstract bool IsCellTypeSet();

        public abstract bool IsFormatterSet();

        /// <summary>
        /// Makes a formatter that is a whole cell type the editor and renderer too.
        /// </summary>
        internal abstract void SetCellTypeUsingFormatter();

        /// <summary>
        /// The border as the worksheet model holds it.
        /// </summary>
        internal abstract GrapeCity.Spreadsheet.Border GetSCBorder();

        internal abstract GrapeCity.Spreadsheet.HorizontalAlignment GetHorizontalAlignment();

        internal abstract GrapeCity.Spreadsheet.VerticalAlignment GetVerticalAlignment();

        internal abstract int GetTextIndent();

        /// <summary>
        /// The properties the worksheet model does not hold itself; null when the style sets none.
        /// </summary>
        internal abstract SpreadWinExtendData GetExtendData();

        /// <summary>
        /// The formatter as a worksheet number format; null when the style has none.
        /// </summary>
        internal abstract ISpreadWinNumberFormatExtendData GetNumberFormatExtendData();

        /// <summary>
        /// The name of a named style; null for a cell style.
        /// </summary>
        internal abstract string GetName();

        internal abstract void SetBorder(GrapeCity.Spreadsheet.Border scBorder, GrapeCity.Spreadsheet.Workbook workbook);

        internal abstract void SetExtendData(SpreadWinExtendData data);

        internal abstract void SetHorizontalAlignment(GrapeCity.Spreadsheet.HorizontalAlignment alignment);

        internal abstract void SetVerticalAlignment(GrapeCity.Spreadsheet.VerticalAlignment alignment);

        internal abstract void SetTextIndent(int indent);

        internal abstract void SetName(string name);

        #endregion
    }
}
