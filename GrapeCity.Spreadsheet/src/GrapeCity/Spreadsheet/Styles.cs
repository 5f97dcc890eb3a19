using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// The styles of a workbook: the named styles (Normal under every cell), the gradients cell fills refer to, the
    /// layers a host puts under the cell styles, and how the style a cell renders with is put together.
    /// </summary>
    public abstract class Styles : IStyles
    {
        private readonly List<string> order = new List<string>();
        private readonly Dictionary<string, StyleFormat> named = new Dictionary<string, StyleFormat>(StringComparer.OrdinalIgnoreCase);
        private readonly List<GradientFillEffect> gradients = new List<GradientFillEffect>();
        private readonly Dictionary<int, NumberFormat> numberFormats = new Dictionary<int, NumberFormat>();
        private readonly List<IStyleLayerCompositor> lowLayers = new List<IStyleLayerCompositor>();
        private bool compositorsRejected;

        protected Styles(Workbook workbook)
        {
            Workbook = workbook;
            var normal = StyleFormat.Empty;
            normal.NumberFormat = NumberFormat.General;
            normal.Font = new Font("Calibri", 11) { Color = Color.Auto, Style = FontStyle.Regular, Underline = UnderlineStyle.None };
            normal.Alignment.VAlignment = VerticalAlignment.Bottom;
            normal.Protection.Locked = true;
            Put("Normal", normal);
            Put("Comma", WithFormat(43));
            Put("Currency", WithFormat(44));
            Put("Percent", WithFormat(9));
            var link = StyleFormat.Empty;
            link.Font = new Font(Color.FromThemeColor(GrapeCity.Core.ThemeColors.Hyperlink, 0)) { Underline = UnderlineStyle.Single };
            Put("Hyperlink", link);
        }

        private static StyleFormat WithFormat(int id)
        {
            var s = StyleFormat.Empty;
            s.NumberFormat = BuiltInNumberFormats.GetBuiltInNumberFormat(id);
            return s;
        }

        private void Put(string name, StyleFormat format)
        {
            if (!named.ContainsKey(name)) order.Add(name);
            named[name] = format;
        }

        public Workbook Workbook { get; }

        /// <summary>True when cells keep full styles of their own rather than references to named styles.</summary>
        public bool IsFlattenStyles { get; set; }

        /// <summary>The indent of one indent level, in pixels.</summary>
        public int PixelsPerIndent => 9;

        public int Count => order.Count;

        public IStyle this[BuiltInStyle style] => this[style.ToString()];

        public IStyle this[string name] => name != null && named.ContainsKey(name) ? new NamedStyleAccessor(this, name) : null;

        /// <summary>The Normal style, the base of every cell.</summary>
        public StyleFormat NormalStyle => named["Normal"];

        private StyleFormat normalCache;

        /// <summary>The Normal style as a variable (changes through it are kept only after <see cref="Modify"/>).</summary>
        public ref StyleFormat GetNormalStyleRef()
        {
            normalCache = named["Normal"];
            return ref normalCache;
        }

        /// <summary>The formatter of the General format in the workbook's culture.</summary>
        public IFormatter GeneralFormatter => NumberFormat.General.GetFormatter(Workbook, null);

        /// <summary>The style format of a named style.</summary>
        public StyleFormat GetStyleFormat(IStyle style) => style != null && named.TryGetValue(style.Name, out var f) ? f : StyleFormat.Empty;

        internal StyleFormat GetNamed(string name) => named.TryGetValue(name, out var f) ? f : StyleFormat.Empty;

        internal void SetNamed(string name, StyleFormat format)
        {
            Put(name, format);
            Workbook?.Invalidate();
        }

        /// <summary>Changes a built-in style: the parts <paramref name="format"/> sets replace the style's (all of it when <paramref name="replace"/>).</summary>
        public void Modify(BuiltInStyle style, StyleFormat format, bool replace)
        {
            string name = style.ToString();
            if (replace) { SetNamed(name, format); return; }
            var f = GetNamed(name);
            f.Merge(format, true);
            SetNamed(name, f);
        }

        public IStyle Add(string name)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));
            if (!named.ContainsKey(name)) Put(name, NormalStyle);
            return this[name];
        }

        /// <summary>The number format of an id: a built-in one, or one this workbook numbered (164 and up).</summary>
        public NumberFormat GetNumberFormat(int id)
        {
            if (numberFormats.TryGetValue(id, out var f)) return f;
            return BuiltInNumberFormats.GetBuiltInNumberFormat(id);
        }

        /// <summary>Numbers a custom format code (164 and up), or gives its built-in id.</summary>
        public int GetNumberFormatId(string code)
        {
            int id = BuiltInNumberFormats.GetBuiltInId(code);
            if (id >= 0) return id;
            foreach (var kv in numberFormats)
                if (kv.Value.FormatCode == code) return kv.Key;
            id = 164 + numberFormats.Count;
            numberFormats[id] = new NumberFormat(id, code);
            return id;
        }

        /// <summary>A fill that refers to <paramref name="effect"/> kept in this table.</summary>
        public Fill CreateGradientFill(GradientFillEffect effect)
        {
            int i = gradients.FindIndex(g => g.Equals(effect));
            if (i < 0) { gradients.Add(effect); i = gradients.Count - 1; }
            return new Fill(i + 1);
        }

        /// <summary>The gradient a fill refers to, or empty.</summary>
        public GradientFillEffect GetGradientEffect(Fill fill) => fill.HasGradientEffect && fill.GradientId <= gradients.Count ? gradients[fill.GradientId - 1] : GradientFillEffect.Empty;

        public DifferentialFormat CreateDifferentialFormat() => new DifferentialFormat(this);

        public bool IsSameAsNormalFont(ref Font font) => font.Fallback() == NormalStyle.Font.Fallback();

        public bool IsSameAsNormalFill(ref Fill fill) => fill.IsEmpty() ? NormalStyle.Fill.IsEmpty() : fill == NormalStyle.Fill;

        #region layers

        /// <summary>Puts a layer under the cell styles (null puts none); <see cref="InjectCompositors"/> turns the layers on.</summary>
        public void AddLowLayerTableCompositor(IStyleLayerCompositor compositor)
        {
            if (compositor != null && !lowLayers.Contains(compositor)) lowLayers.Add(compositor);
        }

        /// <summary>Turns the layers off: only the cell, row, column and named styles make a cell's style.</summary>
        public void RejectCompositors()
        {
            compositorsRejected = true;
            Workbook?.Invalidate();
        }

        public void InjectCompositors()
        {
            compositorsRejected = false;
            Workbook?.Invalidate();
        }

        internal void ComposeLayers(Worksheet sheet, int row, int column, ref StyleFormat format)
        {
            if (compositorsRejected) return;
            foreach (var layer in lowLayers)
                layer.Compose(sheet, row, column, ref format);
        }

        #endregion

        #region rendering

        /// <summary>
        /// The style a cell renders with: its styles combined down to Normal, with the conditional formats of the sheet
        /// applied (unless <paramref name="options"/> asks for the calculated style only). True when a conditional format matched.
        /// </summary>
        public bool GetRenderStyle(Worksheet sheet, int row, int column, CellRenderOptions options, out CfExecutedResult result)
        {
            result = CfExecutedResult.Empty;
            result.Format = sheet.GetStyleFormat(row, column, true);
            if ((options & CellRenderOptions.CalculatedStyle) != 0 || sheet.FormatConditions == null) return false;
            return sheet.FormatConditions.Execute(row, column, ref result);
        }

        /// <summary>Fills the unset parts of a render result from Normal; gives the number format code.</summary>
        public string Normalize(ref CfExecutedResult result)
        {
            var normal = NormalStyle;
            Composite(ref result.Format, ref normal);
            return result.Format.NumberFormat.FormatCode;
        }

        /// <summary>
        /// The border a cell shows in a flat rendering: its own lines, and the left/top lines of its right and lower
        /// neighbours as its right/bottom. <paramref name="own"/> and <paramref name="fromNeighbours"/> tell which sides came from where.
        /// </summary>
        public Border GetFlatRenderBorder(Worksheet sheet, int row, int column, out BorderSides own, out BorderSides fromNeighbours, bool includeNeighbours)
        {
            var b = sheet.GetStyleFormat(row, column, true).Border;
            own = BorderSides.None;
            fromNeighbours = BorderSides.None;
            if (b.Left.HasSetting()) own |= BorderSides.Left;
            if (b.Top.HasSetting()) own |= BorderSides.Top;
            if (b.Right.HasSetting()) own |= BorderSides.Right;
            if (b.Bottom.HasSetting()) own |= BorderSides.Bottom;
            if (includeNeighbours)
            {
                if (!b.Right.HasSetting() && column + 1 < sheet.ColumnCount)
                {
                    var n = sheet.GetStyleFormat(row, column + 1, true).Border.Left;
                    if (n.HasSetting()) { b.Right = n; fromNeighbours |= BorderSides.Right; }
                }
                if (!b.Bottom.HasSetting() && row + 1 < sheet.RowCount)
                {
                    var n = sheet.GetStyleFormat(row + 1, column, true).Border.Top;
                    if (n.HasSetting()) { b.Bottom = n; fromNeighbours |= BorderSides.Bottom; }
                }
            }
            return b;
        }

        /// <summary>Fills the parts <paramref name="upper"/> leaves unset from <paramref name="lower"/>.</summary>
        public static void Composite(ref StyleFormat upper, ref StyleFormat lower) => upper.Merge(lower, false);

        /// <summary>The border every cell of the range has alike (lines that differ come back empty).</summary>
        public static Border GetCommonBorder(IRange range)
        {
            var cells = Cells(range);
            Border common = Border.Empty;
            bool first = true;
            foreach (var f in cells)
            {
                if (first) { common = f.Border; first = false; continue; }
                foreach (BordersIndex i in Enum.GetValues(typeof(BordersIndex)))
                    if (common[i] != f.Border[i]) common[i] = BorderLine.Empty;
            }
            return common;
        }

        /// <summary>The style every cell of the range has alike; <paramref name="isCommon"/> is false when some part differs (never null here).</summary>
        public static StyleFormat GetCommonStyle(IRange range, out bool? isCommon)
        {
            isCommon = true;
            StyleFormat common = StyleFormat.Empty;
            bool first = true;
            foreach (var f in Cells(range))
            {
                if (first) { common = f; first = false; continue; }
                if (!f.Equals(common))
                {
                    isCommon = false;
                    if (!Equals(f.NumberFormat, common.NumberFormat)) common.NumberFormat = NumberFormat.Empty;
                    if (f.Font != common.Font) common.Font = Font.Empty;
                    if (f.Fill != common.Fill) common.Fill = Fill.Empty;
                    if (!f.Alignment.Equals(common.Alignment)) common.Alignment = Alignment.Empty;
                    if (!f.Protection.Equals(common.Protection)) common.Protection = CellProtection.Empty;
                }
            }
            common.Border = GetCommonBorder(range);
            return common;
        }

        private static IEnumerable<StyleFormat> Cells(IRange range)
        {
            if (!(range?.Worksheet is Worksheet sheet)) yield break;
            int rows = Math.Min(range.RowCount, 1000), cols = Math.Min(range.ColumnCount, 1000);
            for (int r = 0; r < rows; r++)
                for (int c = 0; c < cols; c++)
                    yield return sheet.GetStyleFormat(range.Row + r, range.Column + c, true);
        }

        #endregion

        public IEnumerator<IStyle> GetEnumerator()
        {
            foreach (var n in order) yield return new NamedStyleAccessor(this, n);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
