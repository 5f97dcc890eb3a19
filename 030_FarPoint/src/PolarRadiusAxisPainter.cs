/// <summary>
/// Lays out and draws the radius axis of a polar chart: one label for each radial label value, plus
/// the axis title, each anchored at the 0.25 angle position and shifted along X by the ruler offset
/// and the label or title offset. The 2D path uses PolarCoordinates with a Graphics and can also
/// collect label bounds or hit-test them. The 3D path uses PolarCoordinates3D, measures through the
/// base class's projected helpers and draws clipped to the coordinate bounds. Each coordinate
/// constructor sets only its own field, so the constructor chosen decides which path can run.
/// </summary>
internal class PolarRadiusAxisPainter : AxisPainterBase
{
    private PolarCoordinates _coordinates;
    private PolarCoordinates3D _coordinates3D;
    private FarPoint.Win.Chart.PolarPlotArea _plotArea;

    internal PolarRadiusAxisPainter(FarPoint.Win.Chart.PolarRadiusAxis axis, PolarCoordinates coordinates, ChartStyleResolver styleResolver, FarPoint.Win.Chart.PolarPlotArea plotArea, bool active)
      : this(axis, styleResolver, plotArea, active)
    {
      this._coordinates = coordinates;
    }

    internal PolarRadiusAxisPainter(FarPoint.Win.Chart.PolarRadiusAxis axis, PolarCoordinates3D coordinates, ChartStyleResolver styleResolver, FarPoint.Win.Chart.PolarPlotArea plotArea, bool active)
      : this(axis, styleResolver, plotArea, active)
    {
      this._coordinates3D = coordinates;
    }

    internal PolarRadiusAxisPainter(FarPoint.Win.Chart.PolarRadiusAxis axis, ChartStyleResolver styleResolver, FarPoint.Win.Chart.PolarPlotArea plotArea, bool active)
      : base(axis, styleResolver, active)
    {
      this._plotArea = plotArea;
    }

    public override void Paint(System.Drawing.Graphics graphics, float scale)
    {
      System.Drawing.RectangleF bounds = new System.Drawing.RectangleF();
      this.PaintOrHitTest(graphics, scale, 0.0f, 0.0f, PaintMode.Paint, out bounds);
    }

    /// <summary>
    /// Runs base.Paint to refresh styling, then measures each label so that it is anchored at its
    /// right edge and vertical middle. In Paint mode it draws each label. In any other mode it
    /// unions the label boxes into bounds, and in Erase mode it returns true at the first box that
    /// contains (x, y), with bounds covering only the labels seen so far. Otherwise it returns
    /// false.
    /// </summary>
    public bool PaintOrHitTest(System.Drawing.Graphics graphics, float scale, float x, float y, PaintMode mode, out System.Drawing.RectangleF bounds)
    {
      base.Paint(graphics, scale);
      FarPoint.Win.Chart.PolarRadiusAxis polarRadiusAxis = this.UseSolidFill as FarPoint.Win.Chart.PolarRadiusAxis;
      bool flag = mode == PaintMode.Paint;
      bool hitTest = mode == PaintMode.Erase;
      bounds = System.Drawing.RectangleF.Empty;
      foreach (double value in this._coordinates.RadialLabelValues)
      {
        // The X shift is the base FontScale times (RulerOffset + LabelOffset): with a scale of
        // 1.5, a ruler offset of 4 and a label offset of 2, the anchor moves 9 toward smaller X
        // before XToLocation converts it.
        float labelX = this._coordinates.XToLocation(this._coordinates.PointToX(0.25, value, false, true) - ((LabelTextRenderer) this).FontScale * (this.RulerOffset + this.LabelOffset));
        float labelY = this._coordinates.YToLocation(this._coordinates.PointToY(0.25, value, false, true));
        string text = ChartHelpers.GetPolarRadiusLabel(polarRadiusAxis, value);
        System.Drawing.RectangleF rectangleF = this.MeasureLabel(graphics, labelX, labelY, text, 1f, 0.5f, -1);
        if (flag)
        {
          this.DrawLabelText(graphics, rectangleF, text, scale, -1);
        }
        else
        {
          // A union with an empty first box would stretch the result to the origin, so the first
          // label box is taken as is.
          if (bounds.IsEmpty)
            bounds = rectangleF;
          else
            bounds = System.Drawing.RectangleF.Union(bounds, rectangleF);
          if (hitTest && rectangleF.Contains(x, y))
            return true;
        }
      }
      return false;
    }

    public override void PaintTitle(System.Drawing.Graphics graphics, float scale)
    {
      base.PaintTitle(graphics, scale);
      FarPoint.Win.Chart.PolarRadiusAxis polarRadiusAxis = this.UseSolidFill as FarPoint.Win.Chart.PolarRadiusAxis;
      // The title sits at radial value 0.5 and uses TitleOffset instead of LabelOffset, with the
      // same right-edge, vertical-middle alignment as the labels.
      float titleX = this._coordinates.XToLocation(this._coordinates.PointToX(0.25, 0.5, false, false) - ((LabelTextRenderer) this).FontScale * (this.RulerOffset + this.TitleOffset));
      float titleY = this._coordinates.YToLocation(this._coordinates.PointToY(0.25, 0.5, false, false));
      string title = polarRadiusAxis.Title;
      System.Drawing.RectangleF titleBounds = this.MeasureTitle(graphics, titleX, titleY, title, 1f, 0.5f);
      this.DrawTitle(graphics, titleBounds, title, scale);
    }

    public override void GetMetrics(out float x, out float y, out float z, out float horizontalAlign, out float verticalAlign)
    {
      double angle = 0.0;
      this.GetMetrics(out x, out y, out z, out horizontalAlign, out verticalAlign, out angle);
    }

    /// <summary>
    /// Gives an anchor of x and y 0 with right-middle alignment and angle 0; z is the height at
    /// value 0 when IsPlotAreaFacing is true, and at 1 otherwise.
    /// </summary>
    public override void GetMetrics(out float x, out float y, out float z, out float horizontalAlign, out float verticalAlign, out double angle)
    {
      angle = 0.0;
      bool flag = ChartRenderer2.IsPlotAreaFacing(this._plotArea);
      z = this._coordinates3D.ValueToHeightPixels(flag ? 0.0 : 1.0, false);
      y = 0.0f;
      x = 0.0f;
      horizontalAlign = 1f;
      verticalAlign = 0.5f;
    }

    public override void PaintLabels(float scale)
    {
      base.PaintLabels(scale);
      FarPoint.Win.Chart.PolarRadiusAxis polarRadiusAxis = this.UseSolidFill as FarPoint.Win.Chart.PolarRadiusAxis;
      bool flag = ChartRenderer2.IsPlotAreaFacing(this._plotArea);
      float num1 = ((LabelTextRenderer) this).FontScale * (this.RulerOffset + this.LabelOffset);
      float x;
      float y;
      float z;
      float horizontalAlign;
      float verticalAlign;
      // Only z and the alignment are taken from GetMetrics; each label computes its own X and Y
      // below.
      this.GetMetrics(out x, out y, out z, out horizontalAlign, out verticalAlign);
      int index1 = 0;
      for (int count = this._coordinates3D.RadialLabelValues.Count; index1 < count; ++index1)
      {
        double value = this._coordinates3D.RadialLabelValues[index1];
        // When IsPlotAreaFacing is true the offset is subtracted, otherwise added, so the labels
        // move to the opposite side.
        float labelX = this._coordinates3D.PointToX(0.25, value, false, true) + (flag ? -1f : 1f) * num1;
        float labelY = this._coordinates3D.PointToY(0.25, value, false, true);
        string text = ChartHelpers.GetPolarRadiusLabel(polarRadiusAxis, value);
        // When the base UseSolidFill flag is set, SolidFillColor is set per label from
        // GetAxisLabelPickColor using the label's index.
        if (((LabelTextRenderer) this).UseSolidFill)
          ((LabelTextRenderer) this).SolidFillColor = ((LabelTextRenderer) this).Renderer3D.GetAxisLabelPickColor(this._plotArea, polarRadiusAxis, 288230376151711744UL, index1);
        System.Drawing.RectangleF rectangleF = this.MeasureText(labelX, labelY, z, text, horizontalAlign, verticalAlign, -1);
        this.DrawLabel(rectangleF, text, this._coordinates3D.Bounds, -1);
      }
    }

    public override void PaintRotatedTitle(float scale)
    {
      base.PaintRotatedTitle(scale);
      FarPoint.Win.Chart.PolarRadiusAxis polarRadiusAxis = this.UseSolidFill as FarPoint.Win.Chart.PolarRadiusAxis;
      bool flag = ChartRenderer2.IsPlotAreaFacing(this._plotArea);
      // Uses the same sign and height rules as PaintLabels, with TitleOffset instead of
      // LabelOffset.
      float titleX = this._coordinates3D.PointToX(0.25, 0.5, false, false) + ((LabelTextRenderer) this).FontScale * (flag ? -1f : 1f) * (this.RulerOffset + this.TitleOffset);
      float titleY = this._coordinates3D.PointToY(0.25, 0.5, false, false);
      float titleZ = this._coordinates3D.ValueToHeightPixels(flag ? 0.0 : 1.0, false);
      string title = polarRadiusAxis.Title;
      // Measured through MeasureTextIfHandle, so without a current DC the title is drawn in a
      // zero-size box at the projected point.
      System.Drawing.RectangleF bounds = this.MeasureTextIfHandle(titleX, titleY, titleZ, title, 1f, 0.5f);
      this.DrawTitleText(bounds, title, this._coordinates3D.Bounds);
    }
}
