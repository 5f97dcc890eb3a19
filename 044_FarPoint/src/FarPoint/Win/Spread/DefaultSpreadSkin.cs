/*
 * Builds a fixed set of flat-style renderers, colors and sizes in its constructor and hands them
 * out through property overrides. The base constructor receives the scroll bar, focus and
 * selection renderers plus cloned filter-bar and status-bar styles. The body then picks the
 * data-area renderer from the control's legacy flags, creates the header and footer renderers, and
 * stores the control's workbook for later background-color lookups. Header, row-header and corner
 * colors all route through GetHeaderBackColor and GetHeaderForeColor, which read a single shared
 * column-header style. Both Apply overloads are empty, so the skin acts only through what it
 * exposes. The sizing helpers scale fixed constants by a scale factor and never return less than
 * the value passed in.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
  /// <summary>
  /// Encapsulates the Skins of Spread.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public sealed class DefaultSpreadSkin : SpreadSkin
  {
    #region Constants

    /// <summary>
    /// Minimum header height used by ScaleHeaderHeight when the header belongs to a floating card.
    /// </summary>
    private const int COLUMN_WIDTH = 27;

    /// <summary>
    /// Base minimums at scale factor 1, multiplied by the scale factor in ScaleHeaderHeight and
    /// ComputeMinimumHeight.
    /// </summary>
    private const int COLUMN_WIDTH96 = 21;
    private const int ROW_HEIGHT96 = 21;

    /// <summary>
    /// Returned unchanged by the default row-header width property and by both the default
    /// column-header and column-footer height properties.
    /// </summary>
    internal const int DefaultRowHeaderWidth = 33;
    internal const int DefaultColumnHeaderHeight = 20;

    /// <summary>
    /// Both conversion factors are 15, so PointsToTwips and PixelsToTwips give identical results
    /// for the same input.
    /// </summary>
    internal const int TwipsPerPoint = 15;
    internal const int TwipsPerPixel = 15;
    #endregion
    #region fields
    /// <summary>
    /// Captured from the control in the constructor and read on every GetBackColor call.
    /// </summary>
    private RalraNoWorkbook _workbook;
    /// <summary>
    /// Internal and not readonly, so code outside this class can replace it; Renderer returns
    /// whatever value it currently holds.
    /// </summary>
    internal IRenderer DataAreaRenderer;
    private IRenderer _columnHeaderRenderer;
    private IRenderer _rowHeaderRenderer;
    private IRenderer _cornerHeaderRenderer;
    private IRenderer _columnFooterRenderer;
    private IRenderer _cornerFooterRenderer;
    private ICellPainter _blankRenderer;
    private DashedFocusIndicatorRenderer _dashedSparklinePen;
    private ChartPaintStyle _primaryGroupRenderer;
    private ChartPaintStyle _secondaryGroupRenderer;
    private IFocusIndicatorRenderer _communityFocusRenderer;
    private INoteIndicatorRenderer _noteRenderer;
    private INoteIndicatorRenderer _noteHoverRenderer;
    private INoteIndicatorRenderer _noteLargeRenderer;
    private IFocusIndicatorRenderer _focusRenderer;
    private Brush _accentBrush;
    /// <summary>
    /// Never assigned in the constructor; within this class it changes only through the ref
    /// argument in GetBackColor, and CellFormat exposes its current value.
    /// </summary>
    private StyleFormat _cellFormat;
    #endregion fields
    #region ctor
    /// <summary>
    /// <see cref="Spread.DefaultSpreadSkin"/> object constructor
    /// </summary>
    /// <param name="ralraNo">RalraNo object.</param>
    public DefaultSpreadSkin(RalraNo ralraNo) :
      base("", new GrayFlatRenderer(), new FlatScrollBarRenderer()
      {
        BackColor = Color.FromArgb(255, 255, 255),
        TrackBarBackColor = Color.FromArgb(219, 219, 219),
        ArrowColor = Color.FromArgb(121, 121, 121),
        MouseHoverBackColor = Color.FromArgb(240, 240, 240),
        BorderActiveColor = Color.FromArgb(171, 171, 171),
      },
      new FlatFocusIndicatorRenderer(true), new FlatSelectionRenderer(),
      null, null, null, null, null, null,
      DefaultStyleCollection.FilterBarFlatOffice2016Colorful.Clone() as NamedStyle,
      DefaultStyleCollection.FilterBarHeaderFlatOffice2016Colorful.Clone() as NamedStyle,
      StatusBarDefaultSkin.Office2016ColorfulStatusBarSkin.Clone() as StatusBarSkin)
    {
      // When the Style legacy bit is clear, the universal cell type is used; when the bit is set,
      // the renderer comes from the default data-area style.
      DataAreaRenderer = (ralraNo.LegacyBehaviors & LegacyBehaviors.Style) == 0
        ? UniversalCellType.Instance
        : DefaultStyleCollection.DataAreaDefault.Renderer;
      _columnHeaderRenderer = new FlatColumnHeaderRenderer(true, null);
      // FormatHeaderRenderer sets properties on its argument directly, so this relies on the cast
      // producing a non-null renderer.
      FormatHeaderRenderer(_columnHeaderRenderer as BaseHeaderFlatStyleRenderer);
      _rowHeaderRenderer = new FlatRowHeaderRenderer(true, null);
      FormatHeaderRenderer(_rowHeaderRenderer as BaseHeaderFlatStyleRenderer);
      // Corner renderers skip FormatHeaderRenderer; only their triangle color is set.
      _cornerHeaderRenderer = new FlatCornerHeaderRenderer { NormalTriangleColor = Color.FromArgb(180, 180, 180) };
      _columnFooterRenderer = new FlatColumnFooterRenderer(true, null);
      FormatHeaderRenderer(_columnFooterRenderer as BaseHeaderFlatStyleRenderer);
      _cornerFooterRenderer = new
        FlatCornerFooterRenderer { NormalTriangleColor = Color.FromArgb(180, 180, 180) };
      _blankRenderer = new EdgeBarPainter();
      // These two assignments go to inherited members; the boolean argument is the only difference
      // between the normal and error variants.
      DynamicArrayRenderer = new DashedSelectionRenderer(false);
      DynamicArrayErrorRenderer = new DashedSelectionRenderer(true);
      // Green, width 2, with dash array {3.5, 1}.
      _dashedSparklinePen = new DashedFocusIndicatorRenderer(Color.Green, 2, new float[] { 3.5f, 1f }, null);
      // The sparkline group style uses CellFlags.None, while the primary and secondary group
      // styles below use CellFlags.All.
      SparklineGroupRenderer = new ChartPaintStyle(CellFlags.None, true);
      _primaryGroupRenderer = new ChartPaintStyle(CellFlags.All, true);
      _secondaryGroupRenderer = new ChartPaintStyle(CellFlags.All, true);
      // A single brush is created here, and AccentBrush returns this same instance on every get.
      _accentBrush = new SolidBrush(Color.FromArgb(72, 93, 177));
      _communityFocusRenderer = new AltFocusIndicator();
      _noteRenderer = new CornerNoteIndicatorRenderer();
      _noteHoverRenderer = new PurpleNoteIndicatorRenderer();
      // The same type as the hover renderer, constructed with an argument of 10.
      _noteLargeRenderer = new PurpleNoteIndicatorRenderer(10);
      _focusRenderer = new FocusIndicator();
      // Assigned last; GetBackColor depends on this field.
      this._workbook = ralraNo.Workbook;
    }
    #endregion
    #region methods
    /// <summary>
    /// Comes from a static on ContextMenuSkinRenderer rather than from state held by this instance.
    /// </summary>
    public override System.Windows.Forms.ToolStripRenderer
      ContextMenuRenderer
    {
      get { return ContextMenuSkinRenderer.MenuRenderer; }
    }

    internal override System.Windows.Forms.ToolStripRenderer ToolStripDefaultRenderer
    {
      get
      {
        return ContextMenuSkinRenderer.ToolStripRenderer;
      }
    }
    #endregion methods
    #region properties
    /// <summary>
    /// Gets the default renderer of a cell.
    /// </summary>
    public override IRenderer Renderer
    {
      get { return DataAreaRenderer; }
    }

    /// <summary>
    /// Gets the renderer which is responsible for rendering all column headers.
    /// </summary>
    public override IRenderer ColumnHeaderRenderer
    {
      get { return _columnHeaderRenderer; }
    }

    /// <summary>
    /// Gets the renderer which is responsible for rendering all row headers.
    /// </summary>
    public override IRenderer RowHeaderRenderer
    {
      get { return _rowHeaderRenderer; }
    }

    /// <summary>
    /// Gets the renderer which is responsible for rendering the corner header.
    /// </summary>
    public override IRenderer CornerRenderer
    {
      get { return _cornerHeaderRenderer; }
    }

    /// <summary>
    /// Gets the renderer which is responsible for rendering all column footers.
    /// </summary>
    public override IRenderer ColumnFooterRenderer { get { return _columnFooterRenderer; } }

    /// <summary>
    /// Gets the renderer which is responsible for rendering the footer corner
    /// cell.
    /// </summary>
    public override IRenderer FooterCornerRenderer { get { return _cornerFooterRenderer; } }


    /// <summary>
    /// Gets the cell format.
    /// </summary>
    public StyleFormat CellFormat { get { return _cellFormat; } }
    /// <summary>
    /// Gets the background color.
    /// </summary>
    /// <returns>Returns a <see cref="T:System.Drawing.Color"/> that represents 
    /// the background color of the control.</returns>
    public override Color GetBackColor()
    {
      // Passes _cellFormat by reference, so the call can update the format that CellFormat later
      // returns.
      return StyleBridge.GetBackColor(ref _cellFormat, _workbook, true);
    }

    /// <summary>
    /// Gets the text color.
    /// </summary>
    /// <returns>Returns a <see cref="T:System.Drawing.Color"/> that represents 
    /// the foreground color of the control.</returns>
    public override Color GetForeColor() { return SystemColors.ControlText; }
    /// <summary>
    /// Gets the header background color.
    /// </summary>
    /// <returns>Returns a <see cref="Color"/> that represents the header background color.</returns>
    public override Color GetHeaderBackColor()
    {
      // One column-header style supplies the background color for column headers, row headers and
      // the corner.
      return DefaultStyleCollection.ColumnHeaderFlatOffice2016Colorful.BackColor;
    }
    /// <summary>
    /// Gets the header text color.
    /// </summary>
    /// <returns>Returns a <see cref="Color"/> that represents the header text color.</returns>
    public override Color GetHeaderForeColor()
    {
      return DefaultStyleCollection.ColumnHeaderFlatOffice2016Colorful.ForeColor;
    }

    /// <summary>
    /// These overrides only delegate, so changing GetHeaderBackColor or GetHeaderForeColor changes
    /// the tones, row-header colors and corner colors together.
    /// </summary>
    internal override Color HeaderBackgroundTone()
    {
      return GetHeaderBackColor();
    }

    internal override Color HeaderForegroundTone()
    {
      return GetHeaderForeColor();
    }

    internal override Color RowHeaderBackColor()
    {
      return GetHeaderBackColor();
    }

    internal override Color RowHeaderForeColor()
    {
      return GetHeaderForeColor();
    }

    internal override Color CornerBackColor()
    {
      return GetHeaderBackColor();
    }

    internal override Color CornerForeColor()
    {
      return GetHeaderForeColor();
    }
    /// <summary>
    /// With w=20 and sf=1.5, 21*1.5=31.5 rounds up to 32, and max(20,32) gives 32; for a floating
    /// card, 27*1.5=40.5 gives 41.
    /// </summary>
    internal override int ScaleHeaderHeight(int w, float sf, bool isFloatingCard = false)
    {
      if (isFloatingCard)
      {
        return Math.Max(w, (int)Math.Ceiling(COLUMN_WIDTH * sf));
      }
      return Math.Max(w, (int)Math.Ceiling(COLUMN_WIDTH96 * sf));
    }

    /// <summary>
    /// With h=25 and sf=1, the minimum is 21, so 25 is returned unchanged.
    /// </summary>
    internal override int ComputeMinimumHeight(int h, float sf)
    {
      return Math.Max(h, (int)Math.Ceiling(ROW_HEIGHT96 * sf));
    }

    /// <summary>
    /// Plain doubling with no range check on v.
    /// </summary>
    internal override int DoubleSize(int v)
    {

      return (2 * v);
    }

    /// <summary>
    /// Gets the column footer row height.
    /// </summary>
    public override int DefaultColumnFooterRowHeight
    {
      // Footer rows use the same default height as header rows, 20.
      get { return DefaultColumnHeaderHeight; }
    }

    /// <summary>
    /// Gets the column header row height.
    /// </summary>
    public override int DefaultColumnHeaderRowHeight
    {
      get { return DefaultColumnHeaderHeight; }
    }

    /// <summary>
    /// Gets the row header column width.
    /// </summary>
    public override int DefaultRowHeaderColumnWidth
    {
      get { return DefaultRowHeaderWidth; }
    }

    /// <summary>
    /// Rounds up after scaling, so 10.5 points becomes 157.5 and then 158 twips.
    /// </summary>
    internal override int PointsToTwips(float logicalSizeF)
    {
      return (int)Math.Ceiling(logicalSizeF * TwipsPerPoint);
    }

    /// <summary>
    /// Uses the same factor of 15 as points, so 2.2 pixels gives 33 twips.
    /// </summary>
    internal override int PixelsToTwips(float logicalSizeF)
    {
      return (int)Math.Ceiling(logicalSizeF * TwipsPerPixel);
    }

    internal override int TabStripPadding
    {
      // 8.646*96/72 is about 11.53, which rounds up to 12.
      get { return (int)Math.Ceiling(8.646f * 96f / 72f); }
    }
    internal override int ScrollBarInset
    {
      get { return 4; }
    }
    /// <summary>
    /// The normal and active border widths are both 2.
    /// </summary>
    internal override int BorderWidthNormal
    {
      get { return 2; }
    }
    internal override int BorderWidthActive
    {
      get { return 2; }
    }
    internal override Brush AccentBrush
    {
      get { return _accentBrush; }
    }
    internal override int FocusInset
    {
      get { return 4; }
    }
    internal override int ExtraSpacing
    {
      get { return 0; }
    }

    /// <summary>
    /// Returns a new array on every call, with Previous at index 0 and Next at index 1.
    /// </summary>
    internal override TabStripButtonLayout[] CreateTabButtons()
    {
      TabStripButtonLayout[] buttons = new TabStripButtonLayout[2];
      buttons[0] = new TabStripButtonLayout(TabStripButton.Previous);
      buttons[1] = new TabStripButtonLayout(TabStripButton.Next);
      return buttons;
    }
    /// <summary>
    /// Each call creates a new layout, and the hidden-sheet buttons are kept out of the array that
    /// CreateTabButtons returns.
    /// </summary>
    internal override TabStripButtonLayout CreatePrevHiddenSheetButton()
    {
      return new TabStripButtonLayout(TabStripButton.PrevHiddenSheet);
    }
    internal override TabStripButtonLayout CreateNextHiddenSheetButton()
    {
      return new TabStripButtonLayout(TabStripButton.NextHiddenSheet);
    }
    #endregion properties
    #region Other Methods
    /// <summary>
    /// Applies this skin to the specified sheet.
    /// </summary>
    /// <param name="sheet">The sheet to apply.</param>
    public override void Apply(SheetView sheet)
    {
    }

    /// <summary>
    /// Applies this skin to the <see cref="FarPoint.Win.Spread.RalraNo">RalraNo</see> control.
    /// </summary>
    /// <param name="spread">The RalraNo.</param>
    /// <remarks>Applies this skin to the <see cref="FarPoint.Win.Spread.RalraNo">RalraNo</see> 
    /// control.</remarks>
    public override void Apply(RalraNo spread)
    {
    }

    /// <summary>
    /// Returns the EdgeBarPainter created in the constructor.
    /// </summary>
    internal override ICellPainter BlankRenderer
    {
      get { return _blankRenderer; }
    }

    internal override DashedFocusIndicatorRenderer DashedSparklinePen
    {
      get
      {
        return _dashedSparklinePen;
      }
    }

    /// <summary>
    /// Returns the FocusIndicator instance, which is separate from the FlatFocusIndicatorRenderer
    /// passed to the base constructor.
    /// </summary>
    internal override IFocusIndicatorRenderer FocusRenderer
    {
      get { return _focusRenderer; }
    }

    /// <summary>
    /// The primary and secondary group styles are separate instances built with identical
    /// arguments, so changing one leaves the other unchanged.
    /// </summary>
    internal override ChartPaintStyle PrimaryGroupRenderer
    {
      get
      {
        return _primaryGroupRenderer;
      }
    }

    internal override ChartPaintStyle SecondaryGroupRenderer
    {
      get
      {
        return _secondaryGroupRenderer;
      }
    }

    /// <summary>
    /// Backed by the AltFocusIndicator created in the constructor.
    /// </summary>
    internal override IFocusIndicatorRenderer AltFocusRenderer
    {
      get
      {
        return _communityFocusRenderer;
      }
    }
    /// <summary>
    /// Normal, hover and large note indicators are three separate instances created once in the
    /// constructor.
    /// </summary>
    internal override INoteIndicatorRenderer NoteRenderer
    {
      get
      {
        return _noteRenderer;
      }
    }

    internal override INoteIndicatorRenderer NoteHoverRenderer
    {
      get
      {
        return _noteHoverRenderer;
      }
    }
    internal override INoteIndicatorRenderer NoteLargeRenderer
    {
      get
      {
        return _noteLargeRenderer;
      }
    }
    /// <summary>
    /// Applied to the column-header, row-header and column-footer renderers; it sets the font
    /// style, selection back colors and grid-line colors, and throws if the renderer is null.
    /// </summary>
    private void FormatHeaderRenderer(BaseHeaderFlatStyleRenderer renderer)
    {
      renderer.ActiveFontStyle = FontStyle.Regular;
      renderer.ContainSelectBackColor = Color.FromArgb(210, 210, 210);
      renderer.GridLineNormalColor = Color.FromArgb(153, 153, 153);
      renderer.ActiveSelectedBackColor = Color.FromArgb(211, 240, 224);
      renderer.GridLineActiveColor = Color.FromArgb(179, 179, 179);
    }
    #endregion Other Methods
  }
}
