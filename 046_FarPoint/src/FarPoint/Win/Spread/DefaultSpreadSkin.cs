/*
 * Supplies a fixed set of flat-style renderers, colors and size metrics to the spreadsheet control
 * through overridden skin members. The constructor gives the base class a preset scroll bar
 * renderer, focus and selection renderers, filter bar styles and a status bar skin. It then builds
 * every header, corner, footer, note, focus and highlight renderer once and keeps the workbook
 * from its argument. The properties hand back those same instances, so one renderer per role
 * serves the skin's whole lifetime. Corner and footer colors defer to the column header default
 * style, and both Apply overloads do nothing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using FarPoint.Win.Spread.CellType;
using Color = System.Drawing.Color;
using Brush = System.Drawing.Brush;
using FontStyle = System.Drawing.FontStyle;

namespace FarPoint.Win.Spread
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class DefaultSpreadSkin : SpreadSkin
    {
        #region fields
        /// <summary>
        /// Base heights and widths for the Scale methods below; each is multiplied by a scale
        /// factor and rounded up.
        /// </summary>
        private const int ColumnHeaderHeightTall = 27;
        private const int ColumnHeaderHeightNormal = 21;
        private const int RowHeightBase = 21;
        internal const int RowHeaderWidthBase = 31;
        internal const int StandardRowHeight = 20;
        /// <summary>
        /// Multipliers used by GetHorizontalScrollBarHeight and GetVerticalScrollBarWidth; both are
        /// 15.
        /// </summary>
        internal const int TwipsPerUnit = 15;
        internal const int TwipsPerUnitHeight = 15;
        private SpreadWorkbookImpl workbook;
        internal IRenderer DataAreaRenderer;
        private IRenderer columnHeaderRenderer;
        private IRenderer rowHeaderRenderer;
        private IRenderer cornerRenderer;
        private IRenderer columnFooterRenderer;
        private IRenderer footerCornerRenderer;
        private IContentPainter plainSheetInterfaceRenderer;
        private MarqueeFocusRenderer dashedBorderPen;
        private HighlightFocusIndicatorRenderer primarySparklineRenderer;
        private HighlightFocusIndicatorRenderer secondarySparklineRenderer;
        private EdgeFocusIndicatorRenderer altFocusIndicatorRenderer;
        private INoteIndicatorRenderer defaultNoteIndicatorRenderer;
        private INoteIndicatorRenderer compactNoteIndicatorRenderer;
        private INoteIndicatorRenderer largeNoteIndicatorRenderer;
        private IFocusIndicatorRenderer focusIndicator;
        private Brush accentBrush;
        private StyleFormat cellFormat;
        #endregion fields

        #region ctor
        public DefaultSpreadSkin(RalraNo ralraNo)
            : base("", new DefaultInterfaceRenderer(),
                new FlatScrollBarRenderer { BackColor = Color.FromArgb(255, 255, 255), TrackBarBackColor = Color.FromArgb(219, 219, 219), ArrowColor = Color.FromArgb(121, 121, 121), MouseHoverBackColor = Color.FromArgb(240, 240, 240), BorderActiveColor = Color.FromArgb(171, 171, 171) },
                new FlatFocusIndicatorRenderer(true), new FlatSelectionRenderer(), null, null, null, null, null, null, (NamedStyle)DefaultStyleCollection.FilterBarFlatOffice2016Colorful.Clone(),
                (NamedStyle)DefaultStyleCollection.FilterBarHeaderFlatOffice2016Colorful.Clone(), (StatusBarSkin)StatusBarDefaultSkin.Office2016ColorfulStatusBarSkin.Clone())
        {
            // A clear Style bit in LegacyBehaviors selects UniversalCellType.Instance, and a set
            // bit selects the default data-area style's renderer; for example, flags that include
            // Style give a nonzero mask and so the style renderer.
            DataAreaRenderer = (ralraNo.LegacyBehaviors & LegacyBehaviors.Style) == 0 ? UniversalCellType.Instance : DefaultStyleCollection.DataAreaDefault.Renderer;
            columnHeaderRenderer = new FlatColumnHeaderRenderer(true, null);
            // The field is typed IRenderer, so a cast is needed to reach the flat header color
            // setters.
            ApplyHeaderColors((BaseHeaderFlatStyleRenderer)columnHeaderRenderer);
            rowHeaderRenderer = new FlatRowHeaderRenderer(true, null);
            // The row header and column footer get the same five settings as the column header, so
            // the header bands match.
            ApplyHeaderColors((BaseHeaderFlatStyleRenderer)rowHeaderRenderer);
            // Corner and footer corner differ only in type; both use the same triangle gray.
            cornerRenderer = new FlatCornerHeaderRenderer
            {
                NormalTriangleColor = Color.FromArgb(180, 180, 180)
            };
            columnFooterRenderer = new FlatColumnFooterRenderer(true, null);
            ApplyHeaderColors((BaseHeaderFlatStyleRenderer)columnFooterRenderer);
            footerCornerRenderer = new FlatCornerFooterRenderer()
            {
                NormalTriangleColor = Color.FromArgb(180, 180, 180)
            };
            plainSheetInterfaceRenderer = new EdgeLinePainter();
            DynamicArrayRenderer = new DynamicArrayCellRenderer(false);
            DynamicArrayErrorRenderer = new DynamicArrayCellRenderer(true);
            // Returned as UICopyRenderer: green, width 2, dash pattern 3.5 on and 1 off.
            dashedBorderPen = new MarqueeFocusRenderer(Color.Green, 2, new float[] { 3.5F, 1 }, null);
            // SparklineGroupRenderer uses Style2.None, while the two renderers below use
            // Style2.All.
            SparklineGroupRenderer = new HighlightFocusIndicatorRenderer(Style2.None, true);
            // Despite their names, these two fields back FormulaRangeRenderer and
            // ChartIndicatorRenderer.
            primarySparklineRenderer = new HighlightFocusIndicatorRenderer(Style2.All, true);
            secondarySparklineRenderer = new HighlightFocusIndicatorRenderer(Style2.All, true);
            accentBrush = new SolidBrush(Color.FromArgb(72, 93, 177));
            altFocusIndicatorRenderer = new EdgeFocusIndicatorRenderer();
            defaultNoteIndicatorRenderer = new CornerNoteIndicatorRenderer();
            compactNoteIndicatorRenderer = new ShadedCornerNoteIndicatorRenderer();
            // Same type as the compact indicator, built with an argument of 10.
            largeNoteIndicatorRenderer = new ShadedCornerNoteIndicatorRenderer(10);
            focusIndicator = new BorderFocusIndicatorRenderer();
            // GetBackColor reads this workbook.
            workbook = ralraNo.Workbook;
        }
        #endregion ctor

        public override ToolStripRenderer ContextMenuRenderer
        {
            get { return SpreadMenuRenderer.DefaultInstance; }
        }

        internal override ToolStripRenderer MenuRenderer
        {
            get { return SpreadMenuRenderer.AlternateInstance; }
        }

        public override IRenderer Renderer
        {
            get { return DataAreaRenderer; }
        }

        public override IRenderer ColumnHeaderRenderer
        {
            get { return columnHeaderRenderer; }
        }

        public override IRenderer RowHeaderRenderer
        {
            get { return rowHeaderRenderer; }
        }

        public override IRenderer CornerRenderer
        {
            get { return cornerRenderer; }
        }

        public override IRenderer ColumnFooterRenderer
        {
            get { return columnFooterRenderer; }
        }

        public override IRenderer FooterCornerRenderer
        {
            get { return footerCornerRenderer; }
        }

        #region internal
        public StyleFormat CellFormat => cellFormat;

        public override Color GetBackColor()
        {
            // cellFormat is passed by ref, so CellPainter.GetBackColor may change it, and
            // CellFormat then exposes the changed value.
            return CellPainter.GetBackColor(ref cellFormat, workbook, true);
        }

        public override Color GetForeColor()
        {
            // Follows the system control text color instead of a style color.
            return SystemColors.ControlText;
        }

        public override Color GetHeaderBackColor()
        {
            return DefaultStyleCollection.ColumnHeaderFlatOffice2016Colorful.BackColor;
        }

        public override Color GetHeaderForeColor()
        {
            return DefaultStyleCollection.ColumnHeaderFlatOffice2016Colorful.ForeColor;
        }

        internal override Color GetCornerBackColor()
        {
            // The corner, footer corner and column footer getters all return the column header
            // colors, so those areas always match the headers.
            return GetHeaderBackColor();
        }

        internal override Color GetCornerForeColor()
        {
            return GetHeaderForeColor();
        }

        internal override Color GetFooterCornerBackColor()
        {
            return GetHeaderBackColor();
        }

        internal override Color GetFooterCornerForeColor()
        {
            return GetHeaderForeColor();
        }

        internal override Color GetColumnFooterBackColor()
        {
            return GetHeaderBackColor();
        }

        internal override Color GetColumnFooterForeColor()
        {
            return GetHeaderForeColor();
        }

        internal override int ScaleScrollBarHeight(int a, float b, bool c = false)
        {
            // Returns a, or the scaled header height when that is larger. For example, b = 1.5
            // with c false gives ceil(21 × 1.5) = 32, so a = 40 returns 40 and a = 10 returns 32;
            // with c true the result is ceil(27 × 1.5) = 41.
            return c ? Math.Max(a, (int)Math.Ceiling(ColumnHeaderHeightTall * b)) : Math.Max(a, (int)Math.Ceiling(ColumnHeaderHeightNormal * b));
        }

        internal override int ScaleScrollBarWidth(int a, float b)
        {
            // Same pattern with base 21: b = 2 returns at least 42.
            return Math.Max(a, (int)Math.Ceiling(RowHeightBase * b));
        }

        internal override int ScaleButtonWidth(int a)
        {
            // Always doubles the given width, with no scaling.
            return a * 2;
        }

        public override int DefaultColumnFooterRowHeight
        {
            // Footer and header rows share the same default height of 20.
            get { return StandardRowHeight; }
        }

        public override int DefaultColumnHeaderRowHeight
        {
            get { return StandardRowHeight; }
        }

        public override int DefaultRowHeaderColumnWidth
        {
            get { return RowHeaderWidthBase; }
        }

        internal override int GetHorizontalScrollBarHeight(float a)
        {
            // Rounds up, so a = 1.1 gives ceil(16.5) = 17.
            return (int)Math.Ceiling(a * TwipsPerUnit);
        }

        internal override int GetVerticalScrollBarWidth(float a)
        {
            return (int)Math.Ceiling(a * TwipsPerUnitHeight);
        }

        internal override int GutterWidth
        {
            get
            {
                // Fixed values that do not depend on scale or workbook.
                return 12;
            }
        }

        internal override int CornerMarkSize
        {
            get
            {
                return 4;
            }
        }

        internal override int ResizeHeight
        {
            get
            {
                return 2;
            }
        }

        internal override int ResizeWidth
        {
            get
            {
                return 2;
            }
        }

        internal override Brush CornerMarkBrush
        {
            get
            {
                // Returns the brush built in the constructor, the same instance on every call.
                return accentBrush;
            }
        }

        internal override int TabStripExtraWidth
        {
            get
            {
                return 4;
            }
        }

        internal override int ButtonBorderSize
        {
            get
            {
                // Zero means buttons are drawn with no border allowance.
                return 0;
            }
        }

        internal override TabButtonHitArea[] GetTabStripButtons()
        {
            // A new array on each call, with Previous first and Next second.
            return new TabButtonHitArea[] { new TabButtonHitArea(TabStripButton.Previous), new TabButtonHitArea(TabStripButton.Next) };
        }

        internal override TabButtonHitArea GetLeadingEllipsisButton()
        {
            // Leading and trailing ellipsis buttons map to the previous and next hidden-sheet
            // actions.
            return new TabButtonHitArea(TabStripButton.PrevHiddenSheet);
        }

        internal override TabButtonHitArea GetTrailingEllipsisButton()
        {
            return new TabButtonHitArea(TabStripButton.NextHiddenSheet);
        }

        #endregion

        #region public
        /// <summary>
        /// Both overloads are empty, so the skin has its effect only through the members the
        /// control reads from it.
        /// </summary>
        public override void Apply(SheetView sheet)
        {
        }

        public override void Apply(RalraNo spread)
        {

        }
        #endregion public

        internal override IContentPainter PlainSheetInterfaceRenderer => plainSheetInterfaceRenderer;

        internal override MarqueeFocusRenderer UICopyRenderer => dashedBorderPen;

        internal override IFocusIndicatorRenderer FocusIndicatorRenderer
        {
            // The border renderer handles the active cell focus, while RangeFocusIndicatorRenderer
            // returns the separate edge renderer.
            get { return focusIndicator; }
        }

        internal override HighlightFocusIndicatorRenderer FormulaRangeRenderer => primarySparklineRenderer;

        internal override HighlightFocusIndicatorRenderer ChartIndicatorRenderer => secondarySparklineRenderer;

        internal override IFocusIndicatorRenderer RangeFocusIndicatorRenderer => altFocusIndicatorRenderer;

        /// <summary>
        /// Three note indicator roles: a plain corner marker, a shaded one with default size, and a
        /// shaded one built with 10.
        /// </summary>
        internal override INoteIndicatorRenderer NoteIndicatorRenderer => defaultNoteIndicatorRenderer;

        internal override INoteIndicatorRenderer ActiveCommentIndicatorRenderer => compactNoteIndicatorRenderer;

        internal override INoteIndicatorRenderer ThreadedCommentIndicatorRenderer => largeNoteIndicatorRenderer;

        /// <summary>
        /// Sets regular weight for the active header font, a gray for headers containing the
        /// selection, a green tint for active selected headers, and normal and active grid line
        /// grays.
        /// </summary>
        private void ApplyHeaderColors(BaseHeaderFlatStyleRenderer a)
        {
            a.ActiveFontStyle = FontStyle.Regular;
            a.ContainSelectBackColor = Color.FromArgb(210, 210, 210);
            a.GridLineNormalColor = Color.FromArgb(153, 153, 153);
            a.ActiveSelectedBackColor = Color.FromArgb(211, 240, 224);
            a.GridLineActiveColor = Color.FromArgb(179, 179, 179);
        }
    }
}
