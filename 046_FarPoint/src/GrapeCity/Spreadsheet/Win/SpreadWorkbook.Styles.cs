using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.Win
{
    using DrawingColor = System.Drawing.Color;
    using DrawingFont = System.Drawing.Font;
    using DrawingFontStyle = System.Drawing.FontStyle;

    /// <summary>
    /// The style store of a grid workbook. Cells, rows, columns and sheets refer to styles by id; an id
    /// stands for one worksheet style format (its number format carries the grid formatter, its
    /// extended data the grid-only style parts) and, for a named style, its name. int.MinValue is
    /// "no style". Styles are shared: the Set/Reset methods never change a shared style, they give the
    /// id of the style with the change made (a style equal to an existing one gets that one's id);
    /// with <c>inPlace</c> they change the style of that id itself (named styles are changed so).
    /// </summary>
    public abstract partial class SpreadWorkbook
    {
        internal const int NoStyle = int.MinValue;

        private readonly List<StyleFormat> styleFormats = new List<StyleFormat>();
        private readonly List<string> styleNames = new List<string>();
        private readonly List<int> styleReferences = new List<int>();
        private readonly Dictionary<StyleFormat, int> unnamedStyleIds = new Dictionary<StyleFormat, int>();

        /// <summary>The number of style ids given out so far.</summary>
        internal int StyleCount => styleFormats.Count;

        private bool IsStyleId(int id) => id >= 0 && id < styleFormats.Count;

        #region ids

        /// <summary>The worksheet style format of an id (empty for no style).</summary>
        internal StyleFormat GetStyleFormat(int id)
        {
            return IsStyleId(id) ? styleFormats[id] : StyleFormat.Empty;
        }

        /// <summary>The id of a style format, registered when new, its references counted up by <paramref name="references"/>.</summary>
        internal int AddStyleFormat(StyleFormat format, string name = null, int references = 1)
        {
            int id;
            if (string.IsNullOrEmpty(name) && unnamedStyleIds.TryGetValue(format, out id))
            {
                styleReferences[id] += references;
                return id;
            }
            id = styleFormats.Count;
            styleFormats.Add(format);
            styleNames.Add(string.IsNullOrEmpty(name) ? null : name);
            styleReferences.Add(references);
            if (string.IsNullOrEmpty(name))
                unnamedStyleIds[format] = id;
            return id;
        }

        /// <summary>The id of a grid style (a named one keeps its name), counted up by <paramref name="references"/>.</summary>
        internal int SetStyleInfo(BaseStyleInfo info, int references)
        {
            if (info == null)
                return NoStyle;
            return AddStyleFormat(ToStyleFormat(info), info.GetName(), references);
        }

        /// <summary>The name of the named style of an id; false for an unnamed one.</summary>
        internal bool TryGetName(int id, out string name)
        {
            name = IsStyleId(id) ? styleNames[id] : null;
            return name != null;
        }

        /// <summary>The id of the named style of that name, or <see cref="NoStyle"/>.</summary>
        internal int FindStyleId(string name)
        {
            if (!string.IsNullOrEmpty(name))
                for (int i = 0; i < styleNames.Count; i++)
                    if (styleNames[i] == name)
                        return i;
            return NoStyle;
        }

        internal void IncreaseRefCount(int id)
        {
            if (IsStyleId(id))
                styleReferences[id]++;
        }

        /// <summary>
        /// Drops one reference of a style; a style nobody refers to any more is emptied (its id is not
        /// given out again, so ids held elsewhere never change meaning).
        /// </summary>
        internal void RemoveStyle(int id)
        {
            if (!IsStyleId(id) || styleReferences[id] <= 0)
                return;
            if (--styleReferences[id] == 0)
            {
                if (styleNames[id] == null)
                    unnamedStyleIds.Remove(styleFormats[id]);
                styleNames[id] = null;
                styleFormats[id] = StyleFormat.Empty;
            }
        }

        /// <summary>Copies the named styles of this workbook into another one (those it lacks).</summary>
        internal void CopyNamedStyles(Workbook target)
        {
            var book = target as SpreadWorkbook;
            if (book == null || book == this)
                return;
            for (int i = 0; i < styleNames.Count; i++)
                if (styleNames[i] != null && book.FindStyleId(styleNames[i]) == NoStyle)
                    book.AddStyleFormat(styleFormats[i], styleNames[i]);
        }

        private int Modify(int id, bool inPlace, StyleChange change)
        {
            StyleFormat format = GetStyleFormat(id);
            change(ref format);
            if (inPlace && IsStyleId(id))
            {
                if (styleNames[id] == null)
                {
                    unnamedStyleIds.Remove(styleFormats[id]);
                    unnamedStyleIds[format] = id;
                }
                styleFormats[id] = format;
                return id;
            }
            if (format.IsEmpty() && format.Applyment == StyleFormatApplyment.None)
                return NoStyle;
            return AddStyleFormat(format);
        }

        private delegate void StyleChange(ref StyleFormat format);

        #endregion

        #region conversion with the grid's style infos

        /// <summary>The worksheet style format of a grid style.</summary>
        internal abstract StyleFormat ToStyleFormat(BaseStyleInfo info);

        /// <summary>Fills a grid style from a worksheet style format.</summary>
        internal void ConvertToStyleInfo(ref StyleFormat format, BaseStyleInfo info)
        {
            if (info == null)
                return;
            if (!format.Fill.IsEmpty())
                info.BackColor = format.Fill.BackgroundColor.ToDrawingColor(this);
            if (!format.Font.IsEmpty())
            {
                if (format.Font.IsSet(FontAttributes.Color))
                    info.ForeColor = format.Font.Color.ToDrawingColor(this);
                if (!StyleUtils.IsEmptyFont(ref format.Font, true))
                    info.Font = ToDrawingFont(format.Font);
            }
            if (format.Protection.IsLockedSet)
                info.Locked = format.Protection.Locked;
            if (format.Alignment.IsSet(AlignmentAttributes.HAlignment))
                info.SetHorizontalAlignment(format.Alignment.HAlignment);
            if (format.Alignment.IsSet(AlignmentAttributes.VAlignment))
                info.SetVerticalAlignment(format.Alignment.VAlignment);
            if (format.Alignment.IsSet(AlignmentAttributes.Indent))
                info.SetTextIndent(format.Alignment.Indent);
            if (!format.Border.IsEmpty())
                info.SetBorder(format.Border, this);
            SpreadWinExtendData extendData = StyleUtils.GetExtendData(ref format);
            if (extendData != null)
                info.SetExtendData(extendData);
            ISpreadWinNumberFormatExtendData numberData = StyleUtils.GetNumberFormatExtendData(ref format);
            if (numberData != null)
                numberData.ApplyNumberForrmat(info);
        }

        /// <summary>Fills a grid style from a worksheet style format.</summary>
        internal void ConvertToStyleInfo(StyleFormat format, BaseStyleInfo info)
        {
            ConvertToStyleInfo(ref format, info);
        }

        /// <summary>A grid style of the worksheet style format of an id (null for no style).</summary>
        internal BaseStyleInfo GetStyleInfo(int id)
        {
            if (!IsStyleId(id))
                return null;
            BaseStyleInfo info = CreateEmptyStyleInfo();
            StyleFormat format = styleFormats[id];
            ConvertToStyleInfo(ref format, info);
            if (styleNames[id] != null)
                info.SetName(styleNames[id]);
            return info;
        }

        /// <summary>The GDI font of a worksheet font (the grid's default font fills in what it leaves unset).</summary>
        internal DrawingFont ToDrawingFont(Font font)
        {
            DrawingFont baseFont = GetDefaultFont();
            string name = font.IsSet(FontAttributes.Name) && !string.IsNullOrEmpty(font.Name) ? font.Name : baseFont != null ? baseFont.Name : System.Drawing.SystemFonts.DefaultFont.Name;
            float size = font.IsSet(FontAttributes.Size) && font.Size > 0 ? (float)font.Size : baseFont != null ? baseFont.SizeInPoints : 11f;
            DrawingFontStyle style = DrawingFontStyle.Regular;
            if (font.Bold)
                style |= DrawingFontStyle.Bold;
            if (font.Italic)
                style |= DrawingFontStyle.Italic;
            if (font.Strikethrough)
                style |= DrawingFontStyle.Strikeout;
            if (font.Underline != UnderlineStyle.None)
                style |= DrawingFontStyle.Underline;
            return new DrawingFont(name, size, style, System.Drawing.GraphicsUnit.Point);
        }

        #endregion

        #region parts of a style

        internal bool TryGetExtendData(int id, out SpreadWinExtendData data)
        {
            StyleFormat format = GetStyleFormat(id);
            data = StyleUtils.GetExtendData(ref format);
            return data != null;
        }

        internal int SetExtendData(int id, SpreadWinExtendData data, bool inPlace)
        {
            return Modify(id, inPlace, (ref StyleFormat f) => f.Extended = data);
        }

        /// <summary>Puts the reduced extended data (what is left after a reset) in place of the style's; null drops it.</summary>
        internal int ResetExtendData(int id, ICompositeExtendData data, bool inPlace)
        {
            return Modify(id, inPlace, (ref StyleFormat f) => f.Extended = data);
        }

        internal bool TryGetNumberFormatExtendData(int id, out ISpreadWinNumberFormatExtendData data)
        {
            StyleFormat format = GetStyleFormat(id);
            data = StyleUtils.GetNumberFormatExtendData(ref format);
            return data != null;
        }

        /// <summary>Gives the style the grid formatter (its format string as the number format).</summary>
        internal int SetFormatter(int id, ISpreadWinNumberFormatExtendData data, bool inPlace)
        {
            return Modify(id, inPlace, (ref StyleFormat f) =>
            {
                if (data == null)
                {
                    f.NumberFormat = null;
                    f.Applyment &= ~StyleFormatApplyment.Number;
                    return;
                }
                IFormatProvider provider;
                string code;
                data.GetParseFormat(out provider, out code);
                f.NumberFormat = new NumberFormat(code ?? string.Empty, data as ICellType);
                f.Applyment |= StyleFormatApplyment.Number;
            });
        }

        internal int ResetFormatter(int id, bool inPlace)
        {
            return SetFormatter(id, null, inPlace);
        }

        internal bool TryGetBackColor(int id, out DrawingColor color)
        {
            StyleFormat format = GetStyleFormat(id);
            color = format.Fill.IsEmpty() ? DrawingColor.Empty : format.Fill.BackgroundColor.ToDrawingColor(this);
            return !format.Fill.IsEmpty();
        }

        internal int SetBackColor(int id, DrawingColor color, bool inPlace)
        {
            return Modify(id, inPlace, (ref StyleFormat f) =>
            {
                f.Fill = color.IsEmpty ? Fill.Empty : SCStyleExtensions.GetFillFromBackColor(color);
                f.Applyment |= StyleFormatApplyment.Fill;
            });
        }

        internal int ResetBackColor(int id, bool inPlace)
        {
            return Modify(id, inPlace, (ref StyleFormat f) =>
            {
                f.Fill = Fill.Empty;
                f.Applyment &= ~StyleFormatApplyment.Fill;
            });
        }

        internal bool TryGetForeColor(int id, out DrawingColor color)
        {
            StyleFormat format = GetStyleFormat(id);
            bool set = format.Font.IsSet(FontAttributes.Color);
            color = set ? format.Font.Color.ToDrawingColor(this) : DrawingColor.Empty;
            return set;
        }

        internal int SetForeColor(int id, DrawingColor color, bool inPlace)
        {
            return Modify(id, inPlace, (ref StyleFormat f) =>
            {
                f.Font = StyleUtils.CreateFontWithColor(ref f.Font, SCStyleExtensions.ToColorData(color));
                f.Applyment |= StyleFormatApplyment.Font;
            });
        }

        internal int ResetForeColor(int id, bool inPlace)
        {
            return Modify(id, inPlace, (ref StyleFormat f) => f.Font.Reset(FontAttributes.Color));
        }

        internal bool TryGetFont(int id, out DrawingFont font)
        {
            StyleFormat format = GetStyleFormat(id);
            bool set = !StyleUtils.IsEmptyFont(ref format.Font, true);
            font = set ? ToDrawingFont(format.Font) : null;
            return set;
        }

        internal int SetFont(int id, DrawingFont font, bool inPlace)
        {
            return Modify(id, inPlace, (ref StyleFormat f) =>
            {
                Color color = f.Font.IsSet(FontAttributes.Color) ? f.Font.Color : Color.Empty;
                f.Font = SCStyleExtensions.ToSCFont(font, color);
                f.Applyment |= StyleFormatApplyment.Font;
            });
        }

        /// <summary>Sets the worksheet font of the style as given (with its color).</summary>
        internal int SetFont(int id, Font font, bool inPlace)
        {
            return Modify(id, inPlace, (ref StyleFormat f) =>
            {
                f.Font = font;
                f.Applyment |= StyleFormatApplyment.Font;
            });
        }

        /// <summary>Drops the font of the style but keeps its color (the fore color is a part of its own).</summary>
        internal int ResetFont(int id, bool inPlace)
        {
            return Modify(id, inPlace, (ref StyleFormat f) =>
            {
                f.Font = f.Font.IsSet(FontAttributes.Color) ? new Font(f.Font.Color) : Font.Empty;
            });
        }

        /// <summary>The worksheet font an accessor reads.</summary>
        internal Font GetFont(IFont source)
        {
            if (source == null)
                return Font.Empty;
            return new Font(source.Name, source.Size, source.FontStyle, source.Color, source.Underline, VerticalTextAlignment.Inherit, source.ThemeFont);
        }

        internal bool TryGetAlignment(int id, out Alignment alignment)
        {
            alignment = GetStyleFormat(id).Alignment;
            return !alignment.IsEmpty();
        }

        internal bool TryGetHorizontalAlignment(int id, out HorizontalAlignment alignment)
        {
            Alignment a = GetStyleFormat(id).Alignment;
            alignment = a.HAlignment;
            return a.IsSet(AlignmentAttributes.HAlignment);
        }

        internal bool TryGetVerticalAlignment(int id, out VerticalAlignment alignment)
        {
            Alignment a = GetStyleFormat(id).Alignment;
            alignment = a.VAlignment;
            return a.IsSet(AlignmentAttributes.VAlignment);
        }

        internal int SetHAlignment(int id, HorizontalAlignment alignment, bool inPlace)
        {
            return Modify(id, inPlace, (ref StyleFormat f) =>
            {
                f.Alignment.HAlignment = alignment;
                f.Applyment |= StyleFormatApplyment.Alignment;
            });
        }

        internal int SetVAlignment(int id, VerticalAlignment alignment, bool inPlace)
        {
            return Modify(id, inPlace, (ref StyleFormat f) =>
            {
                f.Alignment.VAlignment = alignment;
                f.Applyment |= StyleFormatApplyment.Alignment;
            });
        }

        internal int SetIndent(int id, int indent, bool inPlace)
        {
            return Modify(id, inPlace, (ref StyleFormat f) =>
            {
                f.Alignment.Indent = indent;
                f.Applyment |= StyleFormatApplyment.Alignment;
            });
        }

        internal int ResetAlignment(int id, AlignmentAttributes attributes, bool inPlace)
        {
            return Modify(id, inPlace, (ref StyleFormat f) => f.Alignment.Reset(attributes));
        }

        internal bool TryGetLocked(int id, out bool locked)
        {
            CellProtection protection = GetStyleFormat(id).Protection;
            locked = protection.Locked;
            return protection.IsLockedSet;
        }

        internal int SetLocked(int id, bool locked, bool inPlace)
        {
            return Modify(id, inPlace, (ref StyleFormat f) =>
            {
                CellProtection protection = f.Protection;
                protection.Locked = locked;
                f.Protection = protection;
                f.Applyment |= StyleFormatApplyment.Protection;
            });
        }

        internal int ResetLocked(int id, bool inPlace)
        {
            return Modify(id, inPlace, (ref StyleFormat f) =>
            {
                bool hidden = f.Protection.IsFormulaHiddenSet;
                bool formulaHidden = f.Protection.FormulaHidden;
                f.Protection = CellProtection.Empty;
                if (hidden)
                {
                    CellProtection protection = f.Protection;
                    protection.FormulaHidden = formulaHidden;
                    f.Protection = protection;
                }
            });
        }

        /// <summary>True when the style has a border; its border is then read by that same id (<paramref name="borderIndex"/>).</summary>
        internal bool HasBorder(int id, out int borderIndex)
        {
            borderIndex = id;
            return !GetStyleFormat(id).Border.IsEmpty();
        }

        /// <summary>The border of the style of an id.</summary>
        internal Border GetBorder(int borderIndex)
        {
            return GetStyleFormat(borderIndex).Border;
        }

        /// <summary>The border an accessor reads (each edge of a range's borders, or the one line on all edges).</summary>
        internal Border GetBorder(IBorder source)
        {
            Border border = Border.Empty;
            if (source == null)
                return border;
            var borders = source as IBorders;
            if (borders != null)
            {
                border.Left = Line(borders[BordersIndex.EdgeLeft]);
                border.Top = Line(borders[BordersIndex.EdgeTop]);
                border.Right = Line(borders[BordersIndex.EdgeRight]);
                border.Bottom = Line(borders[BordersIndex.EdgeBottom]);
                return border;
            }
            BorderLine line = Line(source);
            border.Left = border.Top = border.Right = border.Bottom = line;
            return border;
        }

        private static BorderLine Line(IBorder border)
        {
            return border == null ? BorderLine.Empty : new BorderLine(border.LineStyle, border.Color);
        }

        /// <summary>Keeps the border as converted to the grid's border (with the grid border in its extended data).</summary>
        internal void CachedConvertedBorder(int borderIndex, ref Border border)
        {
            if (!IsStyleId(borderIndex))
                return;
            StyleFormat format = styleFormats[borderIndex];
            if (styleNames[borderIndex] == null)
                unnamedStyleIds.Remove(format);
            format.Border = border;
            styleFormats[borderIndex] = format;
            if (styleNames[borderIndex] == null)
                unnamedStyleIds[format] = borderIndex;
        }

        internal int SetBorder(int id, Border border, bool inPlace)
        {
            return Modify(id, inPlace, (ref StyleFormat f) =>
            {
                f.Border = border;
                f.Applyment |= StyleFormatApplyment.Border;
            });
        }

        internal int ResetBorder(int id, bool inPlace)
        {
            return Modify(id, inPlace, (ref StyleFormat f) =>
            {
                f.Border = Border.Empty;
                f.Applyment &= ~StyleFormatApplyment.Border;
            });
        }

        #endregion
    }
}
