/*
 * Copies chart settings read from an Excel workbook into the Spread chart model: axis titles, 3D
 * view and projection, wall borders and fills, the chart title and its box, and legend options.
 * Each public method first finds the target chart, using the resolved sheet index when Spread is
 * set and otherwise the active sheet, which ignores sheetIndex. It then walks the chart's plot,
 * label or legend areas and assigns objects built by shared helpers such as CreateSolidFill,
 * CreateFill, CreateLine and ToTextDirection. ExcelSetChartTitle appends a LabelArea. The title
 * position, border and fill methods only touch LabelAreas[0], so a title must be added before they
 * have any effect.
 */
using FarPoint.Win.Chart;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using System;
using System.Drawing;
using Excel = FarPoint.Excel;

	internal partial class ExcelChartHandler: FarPoint.Excel.JalneFenChartReader2, FarPoint.Excel.JalneFenChartReader, FarPoint.Excel.JalneFenChartWriter2, FarPoint.Excel.JalneFenChartWriter, FarPoint.Excel.JalneFenChartWriter6, FarPoint.Excel.JalneFenChartWriter5, FarPoint.Excel.JalneFenChartWriter4, FarPoint.Excel.JalneFenChartReader4, FarPoint.Excel.JalneFenChartReader3, FarPoint.Excel.JalneFenChartReader7, FarPoint.Excel.JalneFenChartReader8, FarPoint.Excel.JalneFenChartReader9, FarPoint.Excel.JalneFenChartReader6, FarPoint.Excel.JalneFenChartWriter7, FarPoint.Excel.JalneFenChartReaderSetting, FarPoint.Excel.JalneFenChartWriterSupportCustomNames, FarPoint.Excel.JalneFenChartDesingTime
	{
		/// <summary>
		/// Shortest axis-title overload. It passes zero positions, isCalculateByPlotAreaSize false
		/// and isSetAutoSize true. The full overload then takes its fixed-offset branch, which
		/// gives 13.5 - 0 = 13.5 for both positions.
		/// </summary>
		public bool ExcelSetAxisTitle(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, int axisIndex, string title, Font font, Color titleForeColor, FarPoint.Excel.TextVerticalType verticalType, int angle)
	    {
	        return this.ExcelSetAxisTitle(sheetIndex, chartIndex,  plotAreaType,  axisType,  axisIndex,  title,  font,titleForeColor,verticalType,angle,0f,0f,false,true);
	    }

	    /// <summary>
	    /// Measures the rendered size of an axis title. A 1x1 bitmap exists only to supply a
	    /// Graphics for Chart2DRenderer.GetAxisTitleSize, and both are disposed before the size is
	    /// returned.
	    /// </summary>
	    private SizeF MeasureAxisTitle(PlotArea plotArea, SpreadChart chart,string title, Font font, TextDirection textDirection, int textRotatetAngle)
	    {
	        Bitmap bitmap = new Bitmap(1, 1);
	        Graphics g = Graphics.FromImage(bitmap);
	        Chart2DRenderer renderer = new Chart2DRenderer();
	        SizeF textSize = renderer.GetAxisTitleSize(g, plotArea, title, font, textDirection, textRotatetAngle);
	        bitmap.Dispose();
	        g.Dispose();
	        return textSize;
	    }
	    /// <summary>
	    /// Middle overload. It forwards everything and turns off both title overlay and manual
	    /// layout.
	    /// </summary>
	    public bool ExcelSetAxisTitle(short sheetIndex, int chartIndex,FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, int axisIndex, string title, Font font, Color titleForeColor, FarPoint.Excel.TextVerticalType verticalType, int angle, float xPosition, float yPosition, bool isCalculateByPlotAreaSize, bool isSetAutoSize)
		{
			return this.ExcelSetAxisTitle( sheetIndex,  chartIndex, plotAreaType, axisType,  axisIndex,  title, font, titleForeColor, verticalType,  angle,  xPosition,  yPosition, isCalculateByPlotAreaSize, isSetAutoSize, false, false);
          }

    /// <summary>
    /// Writes an axis title to one axis in every plot area whose runtime type matches plotAreaType.
    /// A category axis on a YPlotArea is only handled at axisIndex 0. Indexed axes are used only
    /// when axisIndex is below their count, and the Y-plot and XY series axes ignore axisIndex.
    /// Returns true even when no axis matched.
    /// </summary>
    public bool ExcelSetAxisTitle(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, int axisIndex, string title, Font font, Color titleForeColor, FarPoint.Excel.TextVerticalType verticalType, int angle, float xPosition, float yPosition, bool isCalculateByPlotAreaSize, bool isSetAutoSize, bool overlay, bool manualLayout)
    {
        SpreadChart chart = null;
        if(this.Spread != null)
		{
		    chart = this.Spread.Sheets[this.ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
		}
		else
		{		
		    chart = this.ActiveSheet.Charts[chartIndex];
		}						
		// The title colour becomes a solid fill that every matched axis shares.
		Fill fill = this.CreateSolidFill(titleForeColor);		
	
		// Nothing is done when the model is missing or has no plot areas, but the method still
		// reports true.
		if (chart.Model != null && chart.Model.PlotAreas != null && chart.Model.PlotAreas.Count > 0)
		{
		    SizeF parentSize = new SizeF(chart.Width, chart.Height);
            // These defaults are declared outside the loop. When isCalculateByPlotAreaSize and
            // isSetAutoSize are both true, a later plot area keeps the values left by the previous
            // one.
            float xPosDefault = 13.5f;
            float yPosDefault = 13.5f;
		    foreach (PlotArea plotArea in chart.Model.PlotAreas)
		    {
			   
                // Plot area size is stored as a fraction of the chart, so this converts it to
                // chart units. For example, 0.8 x 0.6 of a 500 x 400 chart gives 400 x 240.
                SizeF plotSize = new SizeF(parentSize.Width * plotArea.Size.Width, parentSize.Height * plotArea.Size.Height);

                // Two layouts are possible. One measures the title and offsets it from the plot
                // area's left and bottom edges. The other applies a fixed 13.5 offset minus the
                // workbook position, scaled per thousand of the plot size.
                if (isCalculateByPlotAreaSize)
                {
                    TextDirection textDirection = this.ToTextDirection(verticalType);
                    SizeF textSize = new SizeF();
                    if (!isSetAutoSize)
                    {
                        textSize = this.MeasureAxisTitle(plotArea, chart, title, font, textDirection, angle);
                        // Gap between the plot area's left edge and the title, in chart fractions,
                        // scaled to chart width and then by 72 / dpiY. For example, Location.X
                        // 0.2, xPosition 0.05, and a 20-wide title on a 400-wide chart give (0.2 -
                        // 0.05 - 0.05) * 400 = 40 before the DPI factor.
                        xPosDefault = ((plotArea.Location.X - xPosition - (float)(textSize.Width / parentSize.Width)) * parentSize.Width) * (float)(72 / dpiY);
                        float textToleranceY = 0;
                        // Distance from the plot area's bottom edge to yPosition, scaled to chart
                        // height and then by 72 / dpiY. The tolerance term is zero here, so it
                        // adds nothing.
                        yPosDefault = ((yPosition - (plotArea.Location.Y + plotArea.Size.Height + (float)textToleranceY / parentSize.Height)) * parentSize.Height) * (float)(72 / dpiY);
                    }
                   
                }
                else
                {
                    // Positions here are per thousand of the plot size. For example, xPosition 200
                    // on a 500-wide plot gives 13.5 - 100 = -86.5, which the clamp below raises to
                    // 0.
                    xPosDefault = 13.5f - xPosition * plotSize.Width / 1000;
                    yPosDefault = 13.5f - yPosition * plotSize.Height / 1000;
                }

                // Both offsets are clamped to the range 0..1584 before they are used.
                xPosDefault = Math.Max(xPosDefault, 0.0f);
                xPosDefault = Math.Min(xPosDefault, 1584.0f);
                yPosDefault = Math.Max(yPosDefault, 0.0f);
                yPosDefault = Math.Min(yPosDefault, 1584.0f);

            // A NaN, for example from a zero-sized chart in the division above, is replaced by 0.
            xPosDefault = Single.IsNaN(xPosDefault) ? 0.0f : xPosDefault;
            yPosDefault = Single.IsNaN(yPosDefault) ? 0.0f : yPosDefault;

            // Both the runtime type and the requested plotAreaType must agree. A plot area that
            // matches neither branch is skipped.
            if ((plotArea is YPlotArea) && (plotAreaType == FarPoint.Excel.PlotAreaType.YPlotArea))
		    {
				YPlotArea bar = plotArea as YPlotArea;
				// In a vertical YPlotArea the index axis takes the y offset and the value axis the
				// x offset. A horizontal one swaps them.
				bool isVertical = bar.Vertical;
				if ((axisType == Excel.AxisType.CategoryAxis) && (axisIndex == 0))	
					{
					this.SetIndexAxisTitle(bar.XAxis, title, font, fill, verticalType, angle, isVertical ? yPosDefault : xPosDefault);
					bar.XAxis.TitleOverlay = overlay;
					bar.XAxis.TitleManualLayout = manualLayout;
				}
                else if (axisType == FarPoint.Excel.AxisType.ValueAxis && axisIndex < bar.YAxes.Count)
					{
					this.SetValueAxisTitle(bar.YAxes[axisIndex], title, font, fill, verticalType, angle, isVertical ? xPosDefault : yPosDefault);
				    bar.YAxes[axisIndex].TitleOverlay = overlay;
				    bar.YAxes[axisIndex].TitleManualLayout = manualLayout;
				}
                else if (axisType == FarPoint.Excel.AxisType.SeriesAxis)
					{
					this.SetIndexAxisTitle(bar.ZAxis, title, font, fill, verticalType, angle, isVertical ? yPosDefault : xPosDefault);
				    bar.ZAxis.TitleOverlay = overlay;
				    bar.ZAxis.TitleManualLayout = manualLayout;
				}
			}
		    else if ((plotArea is XYPlotArea) && (plotAreaType == FarPoint.Excel.PlotAreaType.XYPlotArea))
		    {
				XYPlotArea xy = plotArea as XYPlotArea;
				// For XY plots both the category (X) and value (Y) axes are ValueAxis objects, so
				// SetValueAxisTitle is used for each. Only the series (Z) axis is an index axis.
				if ((axisType == FarPoint.Excel.AxisType.CategoryAxis) && (axisIndex < xy.XAxes.Count))
					{
					this.SetValueAxisTitle(xy.XAxes[axisIndex], title, font, fill, verticalType, angle, yPosDefault);
				    xy.XAxes[axisIndex].TitleOverlay = overlay;
				    xy.XAxes[axisIndex].TitleManualLayout = manualLayout;
				}
                else if (axisType == FarPoint.Excel.AxisType.ValueAxis && axisIndex < xy.YAxes.Count)
					{
					this.SetValueAxisTitle(xy.YAxes[axisIndex], title, font, fill, verticalType, angle, xPosDefault);
				    xy.YAxes[axisIndex].TitleOverlay = overlay;
				    xy.YAxes[axisIndex].TitleManualLayout = manualLayout;
				}
                else if (axisType == FarPoint.Excel.AxisType.SeriesAxis)
					{
					this.SetIndexAxisTitle(xy.ZAxis, title, font, fill, verticalType, angle, yPosDefault);
				    xy.ZAxis.TitleOverlay = overlay;
				    xy.ZAxis.TitleManualLayout = manualLayout;
				}				
			}
			else if ((plotArea is XYZPlotArea) && (plotAreaType == FarPoint.Excel.PlotAreaType.XYZPlotArea))
			{
				XYZPlotArea xyz = plotArea as XYZPlotArea;
			    // In an XYZ plot area all three axis kinds are indexed collections of value axes,
			    // and each receives the x offset.
			    if ((axisType == FarPoint.Excel.AxisType.CategoryAxis) && (axisIndex < xyz.XAxes.Count))
					{
					this.SetValueAxisTitle(xyz.XAxes[axisIndex], title, font, fill, verticalType, angle, xPosDefault);
				    xyz.XAxes[axisIndex].TitleOverlay = overlay;
				    xyz.XAxes[axisIndex].TitleManualLayout = manualLayout;
				}
                else if ((axisType == FarPoint.Excel.AxisType.ValueAxis) && (axisIndex < xyz.YAxes.Count))
					{
					this.SetValueAxisTitle(xyz.YAxes[axisIndex], title, font, fill, verticalType, angle, xPosDefault);
				    xyz.YAxes[axisIndex].TitleOverlay = overlay;
				    xyz.YAxes[axisIndex].TitleManualLayout = manualLayout;
				}
                else if ((axisType == FarPoint.Excel.AxisType.SeriesAxis) && (axisIndex < xyz.ZAxes.Count))
					{
					this.SetValueAxisTitle(xyz.ZAxes[axisIndex], title, font, fill, verticalType, angle, xPosDefault);
				    xyz.ZAxes[axisIndex].TitleOverlay = overlay;
				    xyz.ZAxes[axisIndex].TitleManualLayout = manualLayout;
				}
				
			}
			
		}
	}
		return true;
    }    
    /// <summary>
    /// Two-step overload chain that defaults to horizontal text, a rotation of 0 and a position of
    /// 0.
    /// </summary>
    private void SetIndexAxisTitle(IndexAxis index, string title, Font font, Fill fill)
	{
	    this.SetIndexAxisTitle(index, title, font, fill, Excel.TextVerticalType.horz, 0);	    
    }
    private void SetIndexAxisTitle(IndexAxis index, string title, Font font, Fill fill, FarPoint.Excel.TextVerticalType TextDirection,int TextRotatetAngle)
	{
	    this.SetIndexAxisTitle(index, title, font, fill, TextDirection, TextRotatetAngle,0f);
    }
    /// <summary>
    /// Copies the title, font, fill, direction and angle onto the index axis. A null axis is
    /// ignored.
    /// </summary>
    private void SetIndexAxisTitle(IndexAxis index, string title, Font font, Fill fill, FarPoint.Excel.TextVerticalType TextDirection,int TextRotatetAngle,float xPosition)
	{
		if (index != null)
		{
			index.Title = title;
			index.TitleTextFont = font;
			index.TitleTextFill = fill;
			index.TitleTextDirection = this.ToTextDirection(TextDirection);
			index.TitleRotationAngle = TextRotatetAngle;			
		}
    }
    /// <summary>
    /// Value-axis counterpart of the index-axis chain, with the same horizontal, 0-degree defaults.
    /// </summary>
    private void SetValueAxisTitle(ValueAxis value, string title, Font font, Fill fill)
	{
	    this.SetValueAxisTitle(value, title, font, fill, Excel.TextVerticalType.horz, 0);
    }

    private void SetValueAxisTitle(ValueAxis value, string title, Font font, Fill fill, FarPoint.Excel.TextVerticalType TextDirection,int TextRotatetAngle)
	{
	    this.SetValueAxisTitle(value, title, font, fill, TextDirection, TextRotatetAngle, 0);
    }

    /// <summary>
    /// Assigns the title properties to the value axis and ignores a null axis.
    /// </summary>
    private void SetValueAxisTitle(ValueAxis value, string title, Font font, Fill fill, FarPoint.Excel.TextVerticalType TextDirection,int TextRotatetAngle,float xPosition)
	{
		if (value != null)
		{
			value.Title = title;
			value.TitleTextFont = font;
			value.TitleTextFill = fill;
			value.TitleTextDirection = this.ToTextDirection(TextDirection);
			value.TitleRotationAngle = TextRotatetAngle;
		}
    }
		/// <summary>
		/// Applies the workbook's 3D view to each plot area that has at least one series. Pie areas
		/// take the pie rules, and every other area is handled by ApplyPlotArea3DView, keyed on the
		/// type of its first series. A null view3dInfo leaves the chart unchanged. Returns true in
		/// every case.
		/// </summary>
		public bool ExcelSetPlotArea3DView(short sheetIndex, int chartIndex,bool isMultipiePlot, FarPoint.Excel.View3DInfo view3dInfo)
		{
			SpreadChart chart = null;
		    if(this.Spread != null)
			{
			    chart = this.Spread.Sheets[this.ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
			}
			else
			{		
			    chart = this.ActiveSheet.Charts[chartIndex];
			}
		
			if (chart.Model != null && chart.Model.PlotAreas != null && view3dInfo != null)
			{
			    foreach (PlotArea plotArea in chart.Model.PlotAreas)
			    {
			        if (plotArea.Series != null && plotArea.Series.Count > 0)
			        {
			            if (plotArea is PiePlotArea)
			            {
		                    this.ApplyPie3DView((PiePlotArea)plotArea, view3dInfo, isMultipiePlot);
			            }
			            else
			            {
			                // Only the first series decides the depth scaling, even if later
			                // series are of other types.
			                Type type = plotArea.Series[0].GetType();
		                    this.ApplyPlotArea3DView(plotArea, type, view3dInfo, isMultipiePlot);
			            }
			        }	
			    }    
			}
			return true;
		}
        /// <summary>
        /// Pie 3D view. Multi-pie plots always get an orthogonal projection. Single pies get a
        /// perspective projection unless RightAngle is set. Depth is fixed at 0.2, slices run
        /// clockwise, and elevation and start angle come from the workbook angles.
        /// </summary>
        private void ApplyPie3DView(PlotArea plotArea, FarPoint.Excel.View3DInfo view3dInfo, bool multi)
        {
            float rotation = view3dInfo.anRot;
            float elevation = view3dInfo.anElev;
            if (multi)
		    {
			    plotArea.Projection = new FarPoint.Win.Chart.OrthogonalProjection();
		    }
		    else		 
		    {
				if (!view3dInfo.RightAngle)
				{
                    // Half the workbook distance, never below 0.01. For example, pcDist 30 gives a
                    // perspective value of 15, and pcDist 0 gives 0.01.
                    float pc = Math.Max(0.01f, view3dInfo.pcDist/2f);  
					FarPoint.Win.Chart.PerspectiveProjection per = new FarPoint.Win.Chart.PerspectiveProjection(pc); 
					plotArea.Projection = per;				
				}				
				else
				{
					plotArea.Projection = new FarPoint.Win.Chart.OrthogonalProjection();
				}	
			}		
			PiePlotArea pie = (PiePlotArea)plotArea;
		    pie.Clockwise = true;
             plotArea.Depth = (float)0.2;
		    // The workbook elevation is shifted by -90. For example, anElev 30 becomes -60.
		    plotArea.Elevation = elevation - 90;
		    // The start angle is 90 - rotation, wrapped into the positive range. Rotation 30 gives
		    // 60, and rotation 100 gives 450 - 100 = 350 instead of -10.
		    if ((90 - rotation) < 0)
			{
				pie.StartAngle = 450 - rotation;
			}
			else
			{
				pie.StartAngle = 90 - rotation;
			}			
        }
		/// <summary>
		/// Non-pie 3D view. It derives depth from pcDepth, then picks a projection and an adjusted
		/// rotation, and finally writes elevation, rotation and depth together.
		/// </summary>
		private void ApplyPlotArea3DView(PlotArea plotArea, Type type, FarPoint.Excel.View3DInfo view3dInfo, bool multi)
        {
            float rotation = view3dInfo.anRot;
            float elevation = view3dInfo.anElev;
            float depth;				
            // Exact type equality is used, so a subclass of these series types takes the /1000
            // branch. For example, pcDepth 100 gives depth 0.5 for a bar series and 0.1 otherwise.
            if (type == typeof(BarSeries) ||
                type == typeof(LineSeries) ||
                type == typeof(AreaSeries) ||
                type == typeof(XYZSurfaceSeries))
		    {
				    depth = view3dInfo.pcDepth/200f;						
		    }
		    else
		    {
				    depth = view3dInfo.pcDepth/1000f;
		    }				
			// With multi set, the rotation quadrant picks the projection. 45..135 is negated with
			// an orthogonal projection (90 becomes -90). 135..225 becomes 180 - r with an oblique
			// one (180 becomes 0). 225..315 becomes 360 - r with an orthogonal one (270 becomes
			// 90). 315..360 becomes 360 - r with an oblique one (330 becomes 30). Anything else,
			// including negatives, is negated with an oblique one (20 becomes -20).
			if (multi == true)
			{
		        if ((45 <= rotation)&&(rotation < 135))
				{
					rotation *= -1;
					plotArea.Projection = new FarPoint.Win.Chart.OrthogonalProjection();
				}
				else if ((135 <= rotation)&&(rotation < 225))
				{
					rotation = 180 - rotation;
					plotArea.Projection = new FarPoint.Win.Chart.ObliqueProjection();
				}
				else if ((225 <= rotation)&&(rotation < 315))
				{
					rotation = 360 - rotation;
					plotArea.Projection = new FarPoint.Win.Chart.OrthogonalProjection();
				}
				else if ((315 <= rotation)&&(rotation <= 360))
				{
					rotation = 360 - rotation;;
					plotArea.Projection = new FarPoint.Win.Chart.ObliqueProjection();
				}
				else
				{
					rotation *= -1;;
					plotArea.Projection = new FarPoint.Win.Chart.ObliqueProjection();
				}

				// A perspective flag of 1 overrides the projection chosen above. The distance is
				// at least 0.01, and above 100 it is halved and capped at 100. For example, 150
				// becomes 75, and 300 becomes 150 and then 100.
				if (view3dInfo.FPerspective == 1) 
				{
					float pc = Math.Max(0.01f, view3dInfo.pcDist); 
					if(pc > 100)
					{
						pc = pc/2;
						pc = Math.Min(100, pc);
					}
            		FarPoint.Win.Chart.PerspectiveProjection per = new PerspectiveProjection(pc); 
					plotArea.Projection = per;				
				}
			}
			else
			{
				// Without multi, RightAngle gives an oblique projection with the rotation shifted
				// by -180, so 20 becomes -160.
				if (view3dInfo.RightAngle)
				{
				    rotation -= 180;
					plotArea.Projection = new FarPoint.Win.Chart.ObliqueProjection();
				}
				else		 
				{
					// Otherwise a perspective projection of half the distance is used. Rotation
					// below 180 is negated (20 becomes -20), and from 180 up it becomes 360 - r
					// (200 becomes 160).
					float pc = Math.Max(0.01f, view3dInfo.pcDist/2f); 
					FarPoint.Win.Chart.PerspectiveProjection per = new PerspectiveProjection(pc); 
					plotArea.Projection = per;				
					if (rotation < 180)
					{
						rotation *= -1;
				    }
                    else
                    {
                        rotation = 360 - rotation;
                    }
				}			
			}
			// Elevation is passed through unchanged on this path, unlike the pie path.
			plotArea.Elevation = elevation;
			plotArea.Rotation = rotation;
			plotArea.Depth = depth;
		}

		/// <summary>
		/// Set Wall's border
		/// </summary>
		public bool ExcelSetWallBorder(short sheetIndex, int chartIndex,FarPoint.Excel.WallType wallType, FarPoint.Excel.BorderLine lineInfo)
		{
            // Looks up the chart the same way as the other setters. When Spread is null,
            // sheetIndex is not used.
            SpreadChart chart = null;
            if (this.Spread != null)
			{
			    chart = this.Spread.Sheets[this.ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
			}
			else
			{		
			    chart = this.ActiveSheet.Charts[chartIndex];
			}
			
			// When CreateLine yields null, nothing is changed and the method still returns true.
			Line line = this.CreateLine(lineInfo);		
			if (line != null && chart.Model != null && chart.Model.PlotAreas != null && chart.Model.PlotAreas.Count > 0)
			{
			    foreach (PlotArea plotArea in chart.Model.PlotAreas)
			    {
				    if (plotArea is YPlotArea)
				    {
					    YPlotArea bar = plotArea as YPlotArea;
					    // WallType is tested as bit flags, so one call can set both the side wall
					    // and the back wall.
					    if (bar.SideWall != null && ((wallType & Excel.WallType.SideWall) == Excel.WallType.SideWall))
					    {
						    bar.SideWall.Border = line;
					    }
					    if (bar.BackWall != null && ((wallType & Excel.WallType.BackWall) == Excel.WallType.BackWall))
					    {	
						    bar.BackWall.Border = line;
					    }
					    else if (bar.BottomWall != null && wallType == Excel.WallType.FloorWall)
					    {
						    bar.BottomWall.Border = line;
					    }
                    }
                    else if (plotArea is XYPlotArea)
				    {
					    XYPlotArea xy = plotArea as XYPlotArea;
					    if (xy.SideWall != null && ((wallType & Excel.WallType.SideWall) == Excel.WallType.SideWall))
					    {
						    xy.SideWall.Border = line;
					    }
					    if (xy.BackWall != null && ((wallType & Excel.WallType.BackWall) == Excel.WallType.BackWall))
					    {
						    xy.BackWall.Border = line;
					    }
					    else if (xy.BottomWall != null && wallType == Excel.WallType.FloorWall)
					    {
						    xy.BottomWall.Border = line;
					    }
                    }
				    else if (plotArea is XYZPlotArea)
				    {
					    XYZPlotArea xyz = plotArea as XYZPlotArea;
					    if (xyz.SideWall != null && ((wallType & Excel.WallType.SideWall) == Excel.WallType.SideWall))
					    {
						    xyz.SideWall.Border = line;
					    }
					    if (xyz.BackWall != null && ((wallType & Excel.WallType.BackWall) == Excel.WallType.BackWall))
					    {
						    xyz.BackWall.Border = line;
					    }
					    else if (xyz.BottomWall != null && wallType == Excel.WallType.FloorWall)
					    {
						    xyz.BottomWall.Border = line;
					    }				
				    }
			    }
			}
			return true;
		}
		/// <summary>
		/// Set Wall's area
		/// </summary>
		public bool ExcelSetWallArea(short sheetIndex, int chartIndex, FarPoint.Excel.WallType wallType, FarPoint.Excel.FillInfo fillInfo)
		{
            SpreadChart chart = null;
		    if(this.Spread != null)
			{
			    chart = this.Spread.Sheets[this.ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
			}
			else
			{		
			    chart = this.ActiveSheet.Charts[chartIndex];
			}
			
			// A null fill from CreateFill leaves all walls unchanged. The result is still true.
			Fill fill = this.CreateFill(fillInfo);		
			if (fill != null && chart.Model != null && chart.Model.PlotAreas != null && chart.Model.PlotAreas.Count > 0)
			{
			    foreach (PlotArea plotArea in chart.Model.PlotAreas)
			    {
				    if (plotArea is YPlotArea)
				    {
					    YPlotArea bar = plotArea as YPlotArea;
					    if (bar.SideWall != null && ((wallType & Excel.WallType.SideWall) == Excel.WallType.SideWall))
					    {
						    bar.SideWall.Fill = fill;
					    }
					    // The back wall is filled only while it has no fill yet, so the first fill
					    // applied wins and later calls leave it alone. The side wall has no such
					    // check.
					    if (bar.BackWall != null  && bar.BackWall.Fill == null && ((wallType & Excel.WallType.BackWall) == Excel.WallType.BackWall))
					    {	
						    bar.BackWall.Fill = fill;
					    }
					    else if (bar.BottomWall != null && wallType == Excel.WallType.FloorWall)
					    {
						    bar.BottomWall.Fill = fill;
					    }
                    }
                    else if (plotArea is SunburstPlotArea)
                    {
                        SunburstPlotArea sunburstplotArea = plotArea as SunburstPlotArea;

                        if (sunburstplotArea.BackWall != null && sunburstplotArea.BackWall.Fill == null && ((wallType & Excel.WallType.BackWall) == Excel.WallType.BackWall))
                        {
                            sunburstplotArea.BackWall.Fill = fill;
                        }
                    }
                    else if (plotArea is TreemapPlotArea)
                    {
                        TreemapPlotArea treemapplotArea = plotArea as TreemapPlotArea;

                        if (treemapplotArea.BackWall != null && treemapplotArea.BackWall.Fill == null && ((wallType & Excel.WallType.BackWall) == Excel.WallType.BackWall))
                        {
                            treemapplotArea.BackWall.Fill = fill;
                        }
                    }
                    else if (plotArea is XYPlotArea)
				    {
					    XYPlotArea xy = plotArea as XYPlotArea;
					    if (xy.SideWall != null && ((wallType & Excel.WallType.SideWall) == Excel.WallType.SideWall))
					    {
						    xy.SideWall.Fill = fill;
					    }
					    if (xy.BackWall != null  && xy.BackWall.Fill == null && ((wallType & Excel.WallType.BackWall) == Excel.WallType.BackWall))
					    {
						    xy.BackWall.Fill = fill;
					    }
					    else if (xy.BottomWall != null && wallType == Excel.WallType.FloorWall)
					    {
						    xy.BottomWall.Fill = fill;
					    }
                    }
				    else if (plotArea is XYZPlotArea)
				    {
					    XYZPlotArea xyz = plotArea as XYZPlotArea;
					    if (xyz.SideWall != null && ((wallType & Excel.WallType.SideWall) == Excel.WallType.SideWall))
					    {
						    xyz.SideWall.Fill = fill;
					    }
					    if (xyz.BackWall != null  && xyz.BackWall.Fill == null && ((wallType & Excel.WallType.BackWall) == Excel.WallType.BackWall))
					    {
						    xyz.BackWall.Fill = fill;
					    }
					    else if (xyz.BottomWall != null && wallType == Excel.WallType.FloorWall)
					    {
						    xyz.BottomWall.Fill = fill;
					    }				
				    }
					else if (plotArea is RadarPlotArea)
					{
						RadarPlotArea radar = plotArea as RadarPlotArea;
					    if (radar.BackWall != null  && radar.BackWall.Fill == null && ((wallType & Excel.WallType.BackWall) == Excel.WallType.BackWall))
					    {
						    radar.BackWall.Fill = fill;
					    }
					}
			    }
			}
			return true;
		}
		/// <summary>
		/// Returns true without changing the chart.
		/// </summary>
		public bool ExcelSetDefaultWall(short sheetIndex, int chartIndex, FarPoint.Excel.WallType wallType)
		{
			return true;
		}
		/// <summary>
	    /// Set chart's title and it's font
	    /// </summary>
	    /// <param name="sheetIndex">Current sheet index</param>
	    /// <param name="chartIndex">Chart index in chart collection</param>
	    /// <param name="title"> chart's title string</param>
        public bool ExcelSetChartTitle(short sheetIndex, int chartIndex, string title, System.IO.BinaryReader titleFontArray, string titleText, Font font, Color foreColor)
		{
            // Forwards with 0 for both the text direction value and the rotation angle.
            return ExcelSetChartTitle(sheetIndex, chartIndex, title, titleFontArray, titleText, font, foreColor, 0, 0);
		}
        /// <summary>
        /// Appends a new title LabelArea to the chart. A formula string or a binary formula reader
        /// is bound as a data source and takes precedence over the literal titleText. Returns false
        /// only when all three sources are empty or null, so nothing is added then.
        /// </summary>
        public bool ExcelSetChartTitle(short sheetIndex, int chartIndex, string title, System.IO.BinaryReader titleFontArray, string titleText, Font font, Color foreColor, FarPoint.Excel.TextVerticalType TextDirection,int TextRotatetAngle)    
		{
			if (string.IsNullOrEmpty(titleText) && string.IsNullOrEmpty(title) && titleFontArray == null)
			{
				return false;
			}
            
		    SheetView sheet = this.GetSheetView(sheetIndex);
		    SpreadChart chart = sheet.Charts[chartIndex];
		
			if (chart != null)
			{
			    // A new area is added on every call. The position, border and fill setters only
			    // ever edit LabelAreas[0].
			    LabelArea area = new LabelArea();
			    if (!string.IsNullOrEmpty(title) || titleFontArray != null)
			    {
				    // When both title and titleFontArray are given, CreateTitleDataField uses
				    // title and ignores the reader.
				    area.TextDataSource = this.CreateTitleDataField(sheetIndex, sheet, title, titleFontArray);
			    }
			    else
			    {
			        area.Text = titleText;
			    }
                area.TextFont = font;
				area.TextFill = this.CreateSolidFill(foreColor);
				area.TextDirection = this.ToTextDirection(TextDirection);
				area.TextRotationAngle = TextRotatetAngle;
                
				chart.Model.LabelAreas.Add(area);			
			}
			return true;
 		}
        /// <summary>
        /// Inverse of ToTextDirection: each of the six chart directions maps back to the Excel
        /// vertical type that ToTextDirection turns into it. Any other value becomes horz.
        /// </summary>
        private FarPoint.Excel.TextVerticalType ToTextVerticalType(TextDirection TextDirection)
		{
			switch(TextDirection)
			{
                case FarPoint.Win.Chart.TextDirection.Horizontal:
					return Excel.TextVerticalType.horz;				
                case FarPoint.Win.Chart.TextDirection.Rotate90Degree:
					return Excel.TextVerticalType.wordArtVert;					
                case FarPoint.Win.Chart.TextDirection.Vertical:
					return Excel.TextVerticalType.vert;							
                case FarPoint.Win.Chart.TextDirection.VerticalRTL:
                    return Excel.TextVerticalType.vert270;	
                case FarPoint.Win.Chart.TextDirection.Stacked:
					return Excel.TextVerticalType.eaVert;						
                case FarPoint.Win.Chart.TextDirection.Rotate270Degree:
					return Excel.TextVerticalType.mongolianVert;					
				default:
					return Excel.TextVerticalType.horz;
			}
		}
		/// <summary>
		/// Maps Excel text orientation to chart text direction, one case for each of the six known
		/// values. Unrecognised values fall back to horizontal text.
		/// </summary>
		private TextDirection ToTextDirection(FarPoint.Excel.TextVerticalType TextDirection)
		{
			switch(TextDirection)
			{
				case Excel.TextVerticalType.horz:
                    return FarPoint.Win.Chart.TextDirection.Horizontal;
				case FarPoint.Excel.TextVerticalType.wordArtVert:
                    return FarPoint.Win.Chart.TextDirection.Rotate90Degree;
				case FarPoint.Excel.TextVerticalType.vert:
                    return FarPoint.Win.Chart.TextDirection.Vertical;
				case FarPoint.Excel.TextVerticalType.vert270:
                    return FarPoint.Win.Chart.TextDirection.VerticalRTL;
				case FarPoint.Excel.TextVerticalType.eaVert:
                    return FarPoint.Win.Chart.TextDirection.Stacked;
				case FarPoint.Excel.TextVerticalType.mongolianVert:
                    return FarPoint.Win.Chart.TextDirection.Rotate270Degree;
				default:
                    return FarPoint.Win.Chart.TextDirection.Horizontal;					
			}
		}
		/// <summary>
		/// Builds the data field that links a chart title to a cell formula, tagged with
		/// ChartTitleTag and typed as text. It returns null when GetSpread finds no control or when
		/// neither source is given.
		/// </summary>
		private SeriesDataField CreateTitleDataField(short nSheet, SheetView sheet, string title, System.IO.BinaryReader titleFontArray)
		{
			SeriesDataField sdf = null;
			RalraNo spread = this.GetSpread(sheet);
			if (spread != null)
			{
				if (!string.IsNullOrEmpty(title))
				{
					// A non-empty formula string is resolved against the sheet, and the binary
					// reader is read only when there is no string.
					string refChart = this.ResolveFormulaText(nSheet, sheet, title);
                    sdf = new SeriesDataField(spread, ExcelChartHandler.ChartTitleTag, refChart, SegmentDataType.Text); 
				}
				else if (titleFontArray != null)
				{
			        string refChart = this.ReadFormulaText(nSheet, sheet, titleFontArray);
                    sdf = new SeriesDataField(spread, ExcelChartHandler.ChartTitleTag, refChart, SegmentDataType.Text);
			    }			
		    }
		    return sdf;
		}

        /// <summary>
        /// Positions the first title area. Its alignment is fixed to centred horizontally and top
        /// vertically, and position is treated as the title's left edge in chart fractions. A
        /// missing size is measured from the rendered chart so the centre point can be found.
        /// Returns true even when no title exists.
        /// </summary>
        public bool ExcelSetChartTitlePostion(short sheetIndex, int chartIndex, PointF position,SizeF size)
        {
            SpreadChart chart = null;
            if (this.Spread != null)
            {
                chart = this.Spread.Sheets[this.ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
            }
            else
            {
                chart = this.ActiveSheet.Charts[chartIndex];
            }
            if (chart.Model != null && chart.Model.LabelAreas != null && chart.Model.LabelAreas.Count > 0)
            {
                LabelArea area = chart.Model.LabelAreas[0];

                area.AlignmentX = 0.5f;
                area.AlignmentY = 0f;
                // (0.5, 0.02) is the default title location. Only a different position from the
                // workbook moves the title, and only to a point inside the chart (0..1 both ways).
                bool changeLoaction = !(position.Equals(new PointF(0.5f, 0.02f)));

                // An empty size means the workbook gave none, so the rendered label-area size is
                // measured in chart fractions.
                if (size.IsEmpty)
                {
                    size = this.GetLabelAreaSize(chart, 0);
                }
                    var width = size.IsEmpty ? 0 : size.Width;
                    // For example, position.X 0.3 and width 0.4 give a centre x of 0.5. With
                    // position.X 0.8 and width 0.6, x is 1.1, which is outside the chart, so the
                    // default location stays.
                    var x = position.X + width/2f;//because x is center of labelarea,so divide by 2.
                    // A negative y is raised to 0 before the range test.
                    var y = position.Y >= 0 ? position.Y : 0;
                // The default location is written first, so a rejected or unchanged position still
                // leaves the title at (0.5, 0.02).
                area.LocationInternal = new PointF(0.5f, 0.02f);
                if (changeLoaction && 0f <= x && x <= 1f && 0f <= y && y <= 1f)
                {
                    area.LocationInternal = new PointF(x, y);
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the rendered size of the label area at the given index as fractions of the chart
        /// rectangle. For example, a 120-pixel-wide area in a 400-wide chart gives 0.3. The
        /// renderer is 2D or 3D to match the chart view. An empty chart rectangle, a null chart or
        /// a zero-sized result gives an empty size.
        /// </summary>
        private SizeF GetLabelAreaSize(SpreadChart chart, int index)
        {
            SizeF size = new SizeF();
            if (chart != null)
            {
                RectangleF viewRect = new RectangleF(chart.Location, chart.Size);
                // RectangleF.IsEmpty is true when width or height is not positive, which also
                // keeps the divisions below from using zero.
                if (viewRect.IsEmpty)
                {
                    return size;
                }
                Bitmap bitmap = new Bitmap(1, 1);
                Graphics g = Graphics.FromImage(bitmap);
                RectangleF rect;
                if (chart.ViewType == ChartViewType.View2D)
                {
                    Chart2DRenderer renderer = new Chart2DRenderer();
                    rect = renderer.GetLabelAreaRectangle(g, viewRect, chart.Model, index);
                }
                else
                {
                    Chart3DRenderer renderer = new Chart3DRenderer();
                    rect = renderer.GetLabelAreaRectangle(g, viewRect, chart.Model, index);

                }
                bitmap.Dispose();
                g.Dispose();
                // Only positive measurements are converted, so a dimension that did not render
                // stays 0.
                if(rect.Width>0)
                    size.Width = rect.Width / viewRect.Width;
                if (rect.Height > 0)
                    size.Height = rect.Height / viewRect.Height;

                
            }
            return size;
        }

        /// <summary>
        /// Set chart titles's LabelArea's border.
        /// </summary>
        public bool ExcelSetChartTitleBorder(short sheetIndex, int chartIndex, FarPoint.Excel.BorderLine borderLine, bool visible)
        {
            // Replaces the border of the first title area with a line built from borderLine. When
            // there is no title or borderLine is null, nothing changes.
            SpreadChart chart = null;
            if (this.Spread != null)
            {
                chart = this.Spread.Sheets[this.ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
            }
            else
            {
                chart = this.ActiveSheet.Charts[chartIndex];
            }
            if (chart.Model.LabelAreas.Count > 0 && borderLine != null)
            {
                FarPoint.Win.Chart.LabelArea labelArea = chart.Model.LabelAreas[0];
                labelArea.Border = this.CreateLine(borderLine);
            }
            return true;    
        }

        /// <summary>
        /// Set chart titles's LabelArea's fill.
        /// </summary>
        public bool ExcelSetChartTitleArea(short sheetIndex, int chartIndex, FarPoint.Excel.FillInfo fillInfo)
        {
            // Applies a fill to the first title area only when a title exists and CreateFill
            // returns a non-null fill.
            SpreadChart chart = null;
            if (this.Spread != null)
            {
                chart = this.Spread.Sheets[this.ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
            }
            else
            {
                chart = this.ActiveSheet.Charts[chartIndex];
            }
            if (chart.Model.LabelAreas.Count > 0)
            {
                FarPoint.Win.Chart.LabelArea labelArea = chart.Model.LabelAreas[0];
                Fill fill = this.CreateFill(fillInfo);
                if (fill != null)
                {
                    labelArea.Fill = fill;
                }
            }
            return true;    
        }

		/// <summary>
		/// Set no legend
		/// </summary>
		public bool ExcelSetNoLegend(short sheetIndex, int chartIndex)
		{

			// Removes every legend area from the model, so the chart shows no legend. Still
			// returns true when the model or its legend collection is null.
			SpreadChart chart = null;
            if (this.Spread != null)
			{
			    chart = this.Spread.Sheets[this.ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
			}
			else
			{		
			    chart = this.ActiveSheet.Charts[chartIndex];
			}
			if (chart.Model != null && chart.Model.LegendAreas != null)
			{
			    chart.Model.LegendAreas.Clear();
			}			
			return true;
	}
		/// <summary>
		/// Sets overlay and manual layout on the legend area from GetOrCreateLegendArea, after
		/// checking that the chart model has a legend collection. A null area is ignored.
		/// </summary>
		public bool ExcelSetChartLegendLayoutInfo(short sheetIndex, int chartIndex, bool overlay, bool  manualLayout)
		{
            SpreadChart chart = null;
            if (this.Spread != null)
			{
			    chart = this.Spread.Sheets[this.ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
			}
			else
			{		
			    chart = this.ActiveSheet.Charts[chartIndex];
			}
			
			if (chart.Model != null && chart.Model.LegendAreas != null )
			{
				LegendArea area = this.GetOrCreateLegendArea(sheetIndex, chartIndex);
				if (area != null)
				{
					area.Overlay = overlay;
				    area.ManualLayout = manualLayout;
				  }
			  }
			return true;
		}
		/// <summary>
		/// Set Legend;s Font
		/// </summary>
		public bool ExcelSetLegendFont(short sheetIndex, int chartIndex, Font font, Color foreColor)
		{
			// Applies the legend font and a solid text fill in the text colour. Like the layout
			// setter, it goes through GetOrCreateLegendArea and ignores a null result.
			SpreadChart chart = null;
			if(this.Spread != null)
			{
			    chart = this.Spread.Sheets[this.ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
			}
			else
			{		
			    chart = this.ActiveSheet.Charts[chartIndex];
			}
			Fill fill = this.CreateSolidFill(foreColor);		

			if (chart.Model != null && chart.Model.LegendAreas != null )
			{
				LegendArea area = this.GetOrCreateLegendArea(sheetIndex, chartIndex);
				if (area != null)
				{
					area.TextFont = font;
					area.TextFill = fill;
				}
			}
			return true;
		}

		/// <summary>
		/// Defaults manualLayout to true.
		/// </summary>
		public bool ExcelSetLegendPosition(short sheetIndex, int chartIndex, PointF position, SizeF size, FarPoint.Excel.LegendPosition legendPosition, bool visible)
		{
			return this.ExcelSetLegendPosition(sheetIndex, chartIndex, position, size, legendPosition, visible, true);
		}
		/// <summary>
		/// Defaults the legend alignment to Center and passes the other arguments through.
		/// </summary>
		public bool ExcelSetLegendPosition(short sheetIndex, int chartIndex, PointF position, SizeF size, FarPoint.Excel.LegendPosition legendPosition, bool visible, bool manualLayout)
		{
			return this.ExcelSetLegendPosition(sheetIndex, chartIndex, position, size, legendPosition, FarPoint.Excel.LegendPositionAlign.Center, visible, manualLayout);
		}
    }
