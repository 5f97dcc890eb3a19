/// <summary>
/// Holds an axis and a style resolver, copies the axis's label and title styling into its own
/// fields, and supplies the font, fill and bounds helpers that subclasses use to lay out and draw
/// axis text. Each Paint method first calls CaptureAxisStyle, so overrides that call the base
/// version work with styling resolved at paint time. The 2D helpers measure with a passed Graphics
/// and draw directly. The 3D helpers project a point to screen, measure against a Graphics made
/// from NativeOpenGl.GetCurrentDC, and draw between the base class's overlay calls. The text
/// helpers scale fonts by the base class's float FontScale, which the Fill property of the same
/// name here hides.
/// </summary>
internal abstract class AxisPainterBase : LabelTextRenderer
{
    private FarPoint.Win.Chart.Axis _axis;
    private ChartStyleResolver _styleResolver;
    private System.Drawing.Font _labelFont;
    private FarPoint.Win.Chart.Fill _labelFill;
    private float _labelOffset;
    private float _rulerOffset;
    private FarPoint.Win.Chart.TextDirection _labelTextDirection;
    private int _labelRotationAngle;
    private float _titleOffset;
    private System.Drawing.Font _titleFont;
    private FarPoint.Win.Chart.Fill _titleFill;
    private FarPoint.Win.Chart.TextDirection _titleTextDirection;
    private int _titleRotationAngle;
    /// <summary>
    /// Set only when the axis is an IndexAxis; for any other axis type it keeps whatever value it
    /// last held.
    /// </summary>
    private bool _multiLevel;

    /// <summary>
    /// Subclasses report a 3D anchor and the horizontal and vertical alignment fractions; the
    /// second overload also reports an angle.
    /// </summary>
    public abstract void GetMetrics(out float x, out float y, out float z, out float horizontalAlign, out float verticalAlign);

    public abstract void GetMetrics(out float x, out float y, out float z, out float horizontalAlign, out float verticalAlign, out double angle);

    /// <summary>
    /// Returns the axis given to the constructor; CaptureAxisStyle and subclasses cast it to a
    /// concrete axis type.
    /// </summary>
    public FarPoint.Win.Chart.Axis UseSolidFill
    {
      get
      {
        return this._axis;
      }
      set
      {
        this._axis = value;
      }
    }

    /// <summary>
    /// Returns the style resolver whose Resolve methods supply the fonts and fills in
    /// CaptureAxisStyle.
    /// </summary>
    public ChartStyleResolver SolidFillColor
    {
      get
      {
        return this._styleResolver;
      }
      set
      {
        this._styleResolver = value;
      }
    }

    /// <summary>
    /// Label font filled by CaptureAxisStyle; the helpers may scale it, but they dispose only the
    /// scaled font, never this instance.
    /// </summary>
    public System.Drawing.Font Renderer3D
    {
      get
      {
        return this._labelFont;
      }
      set
      {
        this._labelFont = value;
      }
    }

    /// <summary>
    /// Label fill; inside this class it hides the base class's float FontScale, so the scaling code
    /// reaches that value through base or a cast.
    /// </summary>
    public FarPoint.Win.Chart.Fill FontScale
    {
      get
      {
        return this._labelFill;
      }
      set
      {
        this._labelFill = value;
      }
    }

    public float LabelOffset
    {
      get
      {
        return this._labelOffset;
      }
      set
      {
        this._labelOffset = value;
      }
    }

    public float RulerOffset
    {
      get
      {
        return this._rulerOffset;
      }
      set
      {
        this._rulerOffset = value;
      }
    }

    public FarPoint.Win.Chart.TextDirection LabelTextDirection
    {
      get
      {
        return this._labelTextDirection;
      }
      set
      {
        this._labelTextDirection = value;
      }
    }

    public int LabelRotationAngle
    {
      get
      {
        return this._labelRotationAngle;
      }
      set
      {
        this._labelRotationAngle = value;
      }
    }

    public float TitleOffset
    {
      get
      {
        return this._titleOffset;
      }
      set
      {
        this._titleOffset = value;
      }
    }

    public System.Drawing.Font TitleFont
    {
      get
      {
        return this._titleFont;
      }
      set
      {
        this._titleFont = value;
      }
    }

    public FarPoint.Win.Chart.Fill TitleFill
    {
      get
      {
        return this._titleFill;
      }
      set
      {
        this._titleFill = value;
      }
    }

    public FarPoint.Win.Chart.TextDirection TitleTextDirection
    {
      get
      {
        return this._titleTextDirection;
      }
      set
      {
        this._titleTextDirection = value;
      }
    }

    public int TitleRotationAngle
    {
      get
      {
        return this._titleRotationAngle;
      }
      set
      {
        this._titleRotationAngle = value;
      }
    }

    public bool MultiLevel
    {
      get
      {
        return this._multiLevel;
      }
      set
      {
        this._multiLevel = value;
      }
    }

    /// <summary>
    /// Stores only the axis and resolver; the styling fields keep their defaults until
    /// CaptureAxisStyle runs, which the Paint methods do first.
    /// </summary>
    internal AxisPainterBase(FarPoint.Win.Chart.Axis axis, ChartStyleResolver styleResolver, bool active)
      : base(active)
    {
      this.UseSolidFill = axis;
      this.SolidFillColor = styleResolver;
    }

    /// <summary>
    /// Copies label and title font, fill, offsets, direction and rotation from the axis, choosing
    /// the resolver methods by the axis's runtime type. The tests run in order and the first match
    /// wins, so reordering them could change which branch handles an axis. An axis that matches no
    /// test, including null, leaves every field unchanged.
    /// </summary>
    public virtual void CaptureAxisStyle()
    {
      if (this.UseSolidFill is FarPoint.Win.Chart.PolarRadiusAxis)
      {
        FarPoint.Win.Chart.PolarRadiusAxis axis = this.UseSolidFill as FarPoint.Win.Chart.PolarRadiusAxis;
        this.Renderer3D = this.SolidFillColor.ResolvePolarRadiusAxisLabelFont(axis);
        this.FontScale = this.SolidFillColor.ResolvePolarRadiusAxisLabelFill(axis);
        this.LabelOffset = axis.LabelOffset;
        this.RulerOffset = axis.RulerOffset;
        this.LabelTextDirection = axis.LabelTextDirection;
        this.LabelRotationAngle = axis.LabelRotationAngle;
        this.TitleFont = this.SolidFillColor.ResolvePolarRadiusAxisTitleFont(axis);
        this.TitleFill = this.SolidFillColor.ResolvePolarRadiusAxisTitleFill(axis);
        this.TitleOffset = axis.TitleOffset;
        this.TitleTextDirection = axis.TitleTextDirection;
        this.TitleRotationAngle = axis.TitleRotationAngle;
      }
      else if (this.UseSolidFill is FarPoint.Win.Chart.PolarAngleAxis)
      {
        FarPoint.Win.Chart.PolarAngleAxis axis = this.UseSolidFill as FarPoint.Win.Chart.PolarAngleAxis;
        this.Renderer3D = this.SolidFillColor.ResolvePolarAngleAxisLabelFont(axis);
        this.FontScale = this.SolidFillColor.ResolvePolarAngleAxisLabelFill(axis);
        this.LabelOffset = axis.LabelOffset;
        this.RulerOffset = axis.RulerOffset;
        this.LabelTextDirection = axis.LabelTextDirection;
        this.LabelRotationAngle = axis.LabelRotationAngle;
        this.TitleFont = this.SolidFillColor.ResolvePolarAngleAxisTitleFont(axis);
        this.TitleFill = this.SolidFillColor.ResolvePolarAngleAxisTitleFill(axis);
        this.TitleOffset = axis.TitleOffset;
        this.TitleTextDirection = axis.TitleTextDirection;
        this.TitleRotationAngle = axis.TitleRotationAngle;
      }
      else if (this.UseSolidFill is FarPoint.Win.Chart.RadarIndexAxis)
      {
        FarPoint.Win.Chart.RadarIndexAxis axis = this.UseSolidFill as FarPoint.Win.Chart.RadarIndexAxis;
        this.Renderer3D = this.SolidFillColor.ResolveRadarIndexAxisLabelFont(axis);
        this.FontScale = this.SolidFillColor.ResolveRadarIndexAxisLabelFill(axis);
        this.LabelOffset = axis.LabelOffset;
        this.RulerOffset = axis.RulerOffset;
        this.LabelTextDirection = axis.LabelTextDirection;
        this.LabelRotationAngle = axis.LabelRotationAngle;
        this.TitleFont = this.SolidFillColor.ResolveRadarIndexAxisTitleFont(axis);
        this.TitleFill = this.SolidFillColor.ResolveRadarIndexAxisTitleFill(axis);
        this.TitleOffset = axis.TitleOffset;
        this.TitleTextDirection = axis.TitleTextDirection;
        this.TitleRotationAngle = axis.TitleRotationAngle;
      }
      else if (this.UseSolidFill is FarPoint.Win.Chart.RadarValueAxis)
      {
        FarPoint.Win.Chart.RadarValueAxis axis = this.UseSolidFill as FarPoint.Win.Chart.RadarValueAxis;
        this.Renderer3D = this.SolidFillColor.ResolveRadarValueAxisLabelFont(axis);
        this.FontScale = this.SolidFillColor.ResolveRadarValueAxisLabelFill(axis);
        this.LabelOffset = axis.LabelOffset;
        this.RulerOffset = axis.RulerOffset;
        this.LabelTextDirection = axis.LabelTextDirection;
        this.LabelRotationAngle = axis.LabelRotationAngle;
        this.TitleFont = this.SolidFillColor.ResolveRadarValueAxisTitleFont(axis);
        this.TitleFill = this.SolidFillColor.ResolveRadarValueAxisTitleFill(axis);
        this.TitleOffset = axis.TitleOffset;
        this.TitleTextDirection = axis.TitleTextDirection;
        this.TitleRotationAngle = axis.TitleRotationAngle;
      }
      else if (this.UseSolidFill is FarPoint.Win.Chart.ValueAxis)
      {
        FarPoint.Win.Chart.ValueAxis axis = this.UseSolidFill as FarPoint.Win.Chart.ValueAxis;
        this.Renderer3D = this.SolidFillColor.ResolveValueAxisLabelFont(axis);
        this.FontScale = this.SolidFillColor.ResolveValueAxisLabelFill(axis);
        this.LabelTextDirection = axis.LabelTextDirection;
        this.LabelRotationAngle = axis.LabelRotationAngle;
        this.LabelOffset = axis.LabelOffset;
        this.RulerOffset = axis.RulerOffset;
        this.TitleOffset = axis.TitleOffset;
        this.TitleFont = this.SolidFillColor.ResolveValueAxisTitleFont(axis);
        this.TitleFill = this.SolidFillColor.ResolveValueAxisTitleFill(axis);
        this.TitleTextDirection = axis.TitleTextDirection;
        this.TitleRotationAngle = axis.TitleRotationAngle;
      }
      else
      {
        // Axis types not listed above return here with all fields untouched; only the IndexAxis
        // branch also sets MultiLevel.
        if (!(this.UseSolidFill is FarPoint.Win.Chart.IndexAxis))
          return;
        FarPoint.Win.Chart.IndexAxis axis = this.UseSolidFill as FarPoint.Win.Chart.IndexAxis;
        this.Renderer3D = this.SolidFillColor.ResolveIndexAxisLabelFont(axis);
        this.FontScale = this.SolidFillColor.ResolveIndexAxisLabelFill(axis);
        this.LabelTextDirection = axis.LabelTextDirection;
        this.LabelRotationAngle = axis.LabelRotationAngle;
        this.LabelOffset = axis.LabelOffset;
        this.RulerOffset = axis.RulerOffset;
        this.TitleOffset = axis.TitleOffset;
        this.TitleFont = this.SolidFillColor.ResolveIndexAxisTitleFont(axis);
        this.TitleFill = this.SolidFillColor.ResolveIndexAxisTitleFill(axis);
        this.TitleTextDirection = axis.TitleTextDirection;
        this.TitleRotationAngle = axis.TitleRotationAngle;
        this.MultiLevel = axis.MultiLevel;
      }
    }

    /// <summary>
    /// The base versions of the four paint entry points only refresh styling; overrides call them
    /// first so their later measuring uses current fonts and fills.
    /// </summary>
    public virtual void Paint(System.Drawing.Graphics graphics, float scale)
    {
      this.CaptureAxisStyle();
    }

    public virtual void PaintTitle(System.Drawing.Graphics graphics, float scale)
    {
      this.CaptureAxisStyle();
    }

    public virtual void PaintLabels(float scale)
    {
      this.CaptureAxisStyle();
    }

    public virtual void PaintRotatedTitle(float scale)
    {
      this.CaptureAxisStyle();
    }

    /// <summary>
    /// Draws a label in the label font, scaled by the base FontScale, with the label fill passed
    /// through ToGrayscaleFill according to IsActive. A direction of -1 selects LabelTextDirection;
    /// any other value is cast to TextDirection. The scaled font is disposed and the fill released
    /// afterwards, so both are used only for the DrawTextScaled call.
    /// </summary>
    protected void DrawLabelText(System.Drawing.Graphics graphics, System.Drawing.RectangleF bounds, string text, float scale, int direction = -1)
    {
      System.Drawing.Font font = this.Renderer3D;
      bool flag = false;
      // At a scale of exactly 1 the property's font is used as is and flag stays false, so the
      // font held by the property is not disposed.
      if (base.FontScale != 1f)
      {
        font = ChartDrawingHelpers.ScaleFont(font, base.FontScale);
        flag = true;
      }
      FarPoint.Win.Chart.Fill fill = ChartDrawingHelpers.ToGrayscaleFill(this.FontScale, this.IsActive);
      this.DrawTextScaled(graphics, bounds, text, font, fill, (FarPoint.Win.Chart.TextDirection) (direction == -1 ? (int) this.LabelTextDirection : direction), this.LabelRotationAngle, scale);
      if (flag)
        font.Dispose();
      fill.ReleaseResources(this.IsActive);
    }

    /// <summary>
    /// Overflowing text is trimmed at a character and ends with an ellipsis, while NoClip lets
    /// glyphs draw past the rectangle instead of being cut off.
    /// </summary>
    protected override void DrawTextInRect(System.Drawing.Graphics graphics, string text, System.Drawing.Font font, FarPoint.Win.Chart.Fill fill, System.Drawing.RectangleF bounds)
    {
      System.Drawing.StringFormat format = new System.Drawing.StringFormat();
      format.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
      format.FormatFlags |= System.Drawing.StringFormatFlags.NoClip;
      LabelTextRenderer.DrawStringSafe(graphics, text, font, fill, bounds, format);
    }

    /// <summary>
    /// Follows the same scale, grayscale, draw and release sequence as DrawLabelText, using the
    /// title font, fill, direction and rotation.
    /// </summary>
    protected virtual void DrawTitle(System.Drawing.Graphics graphics, System.Drawing.RectangleF bounds, string text, float scale)
    {
      System.Drawing.Font font = this.TitleFont;
      FarPoint.Win.Chart.Fill fill = ChartDrawingHelpers.ToGrayscaleFill(this.TitleFill, this.IsActive);
      bool flag = false;
      if (base.FontScale != 1f)
      {
        font = ChartDrawingHelpers.ScaleFont(font, base.FontScale);
        flag = true;
      }
      this.DrawTextScaled(graphics, bounds, text, font, fill, this.TitleTextDirection, this.TitleRotationAngle, scale);
      if (flag)
        font.Dispose();
      fill.ReleaseResources(this.IsActive);
    }

    /// <summary>
    /// Draws a 3D label clipped to clipBounds, passing the label fill as is without ToGrayscaleFill
    /// or ReleaseResources; direction -1 again means LabelTextDirection.
    /// </summary>
    protected virtual void DrawLabel(System.Drawing.RectangleF bounds, string text, System.Drawing.RectangleF clipBounds, int direction = -1)
    {
      System.Drawing.Font font = this.Renderer3D;
      if (base.FontScale != 1f)
        font = ChartDrawingHelpers.ScaleFont(font, base.FontScale);
      this.DrawClippedText(bounds, text, font, this.FontScale, (FarPoint.Win.Chart.TextDirection) (direction == -1 ? (int) this.LabelTextDirection : direction), this.LabelRotationAngle, clipBounds);
      if (base.FontScale != 1f)
        font.Dispose();
    }

    protected void DrawTitleText(System.Drawing.RectangleF bounds, string text, System.Drawing.RectangleF clipBounds)
    {
      System.Drawing.Font font = this.TitleFont;
      if (base.FontScale != 1f)
        font = ChartDrawingHelpers.ScaleFont(font, base.FontScale);
      this.DrawClippedText(bounds, text, font, this.TitleFill, this.TitleTextDirection, this.TitleRotationAngle, clipBounds);
      if (base.FontScale != 1f)
        font.Dispose();
    }

    /// <summary>
    /// Calls EndTextOverlay(clipBounds) before drawing and BeginTextOverlay() after, in that order.
    /// The layout rectangle keeps only the X and Y of bounds and replaces its size with 2147483648
    /// in each dimension.
    /// </summary>
    private void DrawClippedText(System.Drawing.RectangleF bounds, string text, System.Drawing.Font font, FarPoint.Win.Chart.Fill fill, FarPoint.Win.Chart.TextDirection direction, int rotationAngle, System.Drawing.RectangleF clipBounds)
    {
      LabelTextRenderer.EndTextOverlay(clipBounds);
      this.DrawTextTiled(new System.Drawing.RectangleF(bounds.X, bounds.Y, 2147483648f, 2147483648f), text, font, fill, direction, rotationAngle);
      LabelTextRenderer.BeginTextOverlay();
    }

    /// <summary>
    /// Returns the label's box, placed so that (x, y) falls at the given fractions of its width and
    /// height; swapped exchanges width and height, as ComputeTextBounds shows.
    /// </summary>
    protected virtual System.Drawing.RectangleF MeasureLabel(System.Drawing.Graphics graphics, float x, float y, string text, float horizontalAlign, float verticalAlign, bool swapped, int direction = -1)
    {
      System.Drawing.Font font = this.Renderer3D;
      bool flag = false;
      if (base.FontScale != 1f)
      {
        font = ChartDrawingHelpers.ScaleFont(font, base.FontScale);
        flag = true;
      }
      System.Drawing.RectangleF rectangleF = this.ComputeTextBounds(graphics, x, y, text, font, (FarPoint.Win.Chart.TextDirection) (direction == -1 ? (int) this.LabelTextDirection : direction), this.LabelRotationAngle, horizontalAlign, verticalAlign, swapped);
      if (flag)
        font.Dispose();
      return rectangleF;
    }

    /// <summary>
    /// Same as the overload above with swapped fixed to false.
    /// </summary>
    protected virtual System.Drawing.RectangleF MeasureLabel(System.Drawing.Graphics graphics, float x, float y, string text, float horizontalAlign, float verticalAlign, int direction = -1)
    {
      System.Drawing.Font font = this.Renderer3D;
      bool flag = false;
      if (base.FontScale != 1f)
      {
        font = ChartDrawingHelpers.ScaleFont(font, base.FontScale);
        flag = true;
      }
      System.Drawing.RectangleF rectangleF = this.ComputeTextBounds(graphics, x, y, text, font, (FarPoint.Win.Chart.TextDirection) (direction == -1 ? (int) this.LabelTextDirection : direction), this.LabelRotationAngle, horizontalAlign, verticalAlign, false);
      if (flag)
        font.Dispose();
      return rectangleF;
    }

    /// <summary>
    /// Measures the title with the title font, direction and rotation, never swapped.
    /// </summary>
    protected virtual System.Drawing.RectangleF MeasureTitle(System.Drawing.Graphics graphics, float x, float y, string text, float horizontalAlign, float verticalAlign)
    {
      System.Drawing.Font font = this.TitleFont;
      bool flag = false;
      if (base.FontScale != 1f)
      {
        font = ChartDrawingHelpers.ScaleFont(font, base.FontScale);
        flag = true;
      }
      System.Drawing.RectangleF rectangleF = this.ComputeTextBounds(graphics, x, y, text, font, this.TitleTextDirection, this.TitleRotationAngle, horizontalAlign, verticalAlign, false);
      if (flag)
        font.Dispose();
      return rectangleF;
    }

    /// <summary>
    /// Public 3D measuring for labels: projects (x, y, z) and measures in the current device
    /// context without swapping.
    /// </summary>
    public virtual System.Drawing.RectangleF MeasureText(float x, float y, float z, string text, float horizontalAlign, float verticalAlign, int direction = -1)
    {
      return this.MeasureTextInDc(x, y, z, text, horizontalAlign, verticalAlign, false, direction);
    }

    /// <summary>
    /// Title counterpart of MeasureText, forwarding to the protected overload with swapped set to
    /// false.
    /// </summary>
    public virtual System.Drawing.RectangleF MeasureTextIfHandle(float x, float y, float z, string text, float horizontalAlign, float verticalAlign)
    {
      return this.MeasureTextIfHandle(x, y, z, text, horizontalAlign, verticalAlign, false);
    }

    /// <summary>
    /// Projects the 3D point with ChartRenderer2.ProjectToScreen and measures the label in a
    /// Graphics built from the current DC. Only the measured size is kept; the returned box is
    /// rebuilt around the projected point by AlignBounds, whose vertical rule differs from the one
    /// ComputeTextBounds uses.
    /// </summary>
    protected virtual System.Drawing.RectangleF MeasureTextInDc(float x, float y, float z, string text, float horizontalAlign, float verticalAlign, bool swapped, int direction = -1)
    {
      System.Drawing.RectangleF rectangleF = System.Drawing.RectangleF.Empty;
      System.Drawing.PointF pointF = ChartRenderer2.ProjectToScreen(x, y, z);
      using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromHdc(NativeOpenGl.GetCurrentDC()))
      {
        System.Drawing.Font font = this.Renderer3D;
        if (base.FontScale != 1f)
          font = ChartDrawingHelpers.ScaleFont(font, base.FontScale);
        rectangleF = this.ComputeTextBounds(graphics, pointF.X, pointF.Y, text, font, (FarPoint.Win.Chart.TextDirection) (direction == -1 ? (int) this.LabelTextDirection : direction), this.LabelRotationAngle, horizontalAlign, verticalAlign, swapped);
        if (base.FontScale != 1f)
          font.Dispose();
      }
      return AxisPainterBase.AlignBounds(pointF.X, pointF.Y, rectangleF.Size, horizontalAlign, verticalAlign);
    }

    /// <summary>
    /// Places a box of the given size so that x lies horizontalAlign of its width from the left
    /// edge and y lies (1 - verticalAlign) of its height from the top. Example: x 100, y 50, size
    /// 40 by 10, alignment 1 and 0.5 gives left 60 and top 45, a box ending at x 100 and centred on
    /// y 50. With verticalAlign 0, top becomes 40, so the box sits just above y.
    /// </summary>
    private static System.Drawing.RectangleF AlignBounds(float x, float y, System.Drawing.SizeF size, float horizontalAlign, float verticalAlign)
    {
      float left = x - horizontalAlign * size.Width;
      float top = y - (1f - verticalAlign) * size.Height;
      float right = left + size.Width;
      float bottom = top + size.Height;
      return new System.Drawing.RectangleF(left, top, right - left, bottom - top);
    }

    /// <summary>
    /// Title counterpart of MeasureTextInDc that measures only when the current DC handle is
    /// nonzero. With a zero handle the size stays empty, and AlignBounds returns a zero-size
    /// rectangle at the projected point, so callers still get a position.
    /// </summary>
    protected virtual System.Drawing.RectangleF MeasureTextIfHandle(float x, float y, float z, string text, float horizontalAlign, float verticalAlign, bool swapped)
    {
      System.Drawing.RectangleF rectangleF = System.Drawing.RectangleF.Empty;
      System.Drawing.PointF pointF = ChartRenderer2.ProjectToScreen(x, y, z);
      System.IntPtr hdc = NativeOpenGl.GetCurrentDC();
      if (hdc.ToInt32() != 0 && hdc.ToInt64() != 0L)
      {
        using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromHdc(hdc))
        {
          System.Drawing.Font font = this.TitleFont;
          bool flag = false;
          if (base.FontScale != 1f)
          {
            font = ChartDrawingHelpers.ScaleFont(font, base.FontScale);
            flag = true;
          }
          rectangleF = this.ComputeTextBounds(graphics, pointF.X, pointF.Y, text, font, this.TitleTextDirection, this.TitleRotationAngle, horizontalAlign, verticalAlign, swapped);
          if (flag)
            font.Dispose();
        }
      }
      return AxisPainterBase.AlignBounds(pointF.X, pointF.Y, rectangleF.Size, horizontalAlign, verticalAlign);
    }

    /// <summary>
    /// Measures the text through MeasureTextLayout with an empty layout rectangle, ignores the
    /// layout points and size it also reports, then shifts the origin back by the alignment
    /// fractions. Example: size 40 by 10 with alignment 1 and 0.5 at (100, 50) gives (60, 45, 40,
    /// 10). When swapped, width and height trade places first, so the same text gives (90, 30, 10,
    /// 40).
    /// </summary>
    private System.Drawing.RectangleF ComputeTextBounds(System.Drawing.Graphics graphics, float x, float y, string text, System.Drawing.Font font, FarPoint.Win.Chart.TextDirection direction, int rotationAngle, float horizontalAlign, float verticalAlign, bool swapped)
    {
      System.Drawing.RectangleF rectangleF = System.Drawing.RectangleF.Empty;
      System.Drawing.PointF[] layout;
      System.Drawing.SizeF layoutSize;
      System.Drawing.SizeF sizeF = this.MeasureTextLayout(graphics, text, font, rectangleF, direction, rotationAngle, out layout, out layoutSize);
      if (swapped)
      {
        x -= sizeF.Height * horizontalAlign;
        y -= sizeF.Width * verticalAlign;
        rectangleF = new System.Drawing.RectangleF(x, y, sizeF.Height, sizeF.Width);
      }
      else
      {
        x -= sizeF.Width * horizontalAlign;
        y -= sizeF.Height * verticalAlign;
        rectangleF = new System.Drawing.RectangleF(x, y, sizeF.Width, sizeF.Height);
      }
      return rectangleF;
    }

    /// <summary>
    /// Static solid red fill, created once when the type is initialised and shared by every
    /// painter.
    /// </summary>
    protected static FarPoint.Win.Chart.Fill DefaultFill = new FarPoint.Win.Chart.SolidFill(System.Drawing.Color.Red);
}
