/*
 * Computes the axis scales of a 3D XYZ plot area and draws its walls, axis rulers, axis labels and
 * point-marker boxes. BuildCells builds one scale per axis (Y and Z here, X through
 * ComputeXYZAxisScale) and pairs them into a three-dimensional grid of Plot3DTransform cells, one
 * per X/Y/Z axis combination. The wall, ruler and label methods take cells from that grid and map
 * relative positions (0 to 1) or axis values into display coordinates through them. The drawing
 * methods share the renderer's styles, scaleFactor, pickMode and pickCounter. In pick mode a wall
 * is drawn as one solid pick-colour box, and its stripes, grids and border are skipped.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using FarPoint.Win;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Class for rendering 3D XYZ plot areas.
	/// </summary>
	public partial class Chart3DRenderer: ChartRenderer
	{
		/// <summary>
		/// Builds the scale of a Y axis from the series data.
		/// </summary>
		private AxisScale2 BuildYScale(XYZPlotArea plotArea,ValueAxis axis){
			AxisScale2 scale=new AxisScale2();
			bool autoMin=axis.AutoMinimum;
			bool autoMax=axis.AutoMaximum;
			bool autoMajor=axis.AutoMajorUnit;
			bool autoMinor=axis.AutoMinorUnit;
			bool autoLabel=axis.AutoLabelUnit;
			// Automatic bounds start at opposite extremes, min at Double.MaxValue and max at
			// Double.MinValue, so the first finite data value replaces both. Fixed bounds and
			// units come straight from the axis, and automatic units start at 1 until they are
			// computed below.
			double min=autoMin?Double.MaxValue:axis.Minimum;
			double max=autoMax?Double.MinValue:axis.Maximum;
			double majorUnit=autoMajor?1:axis.MajorUnit;
			double minorUnit=autoMinor?1:axis.MinorUnit;
			double labelUnit=autoLabel?1:axis.LabelUnit;
			bool logarithmic=axis.Logarithmic;
			double logBase=axis.LogarithmicBase;
			// Only series bound to this axis through YAxisId are scanned, and only when at least
			// one bound is automatic. Series of any type other than the three below add nothing.
			// Values that IsFiniteValue rejects are skipped, so gaps in the data do not stretch
			// the range.
			foreach(XYZSeries series in plotArea.Series){
				if(series.YAxisId==axis.AxisId&&(autoMin||autoMax)){
					if(series is XYZPointSeries){
						XYZPointSeries pointSeries=(XYZPointSeries)series;
						for(int index=0;index<pointSeries.Count;index++){
							double value=pointSeries.YValues[index];
							if(ChartHelpers.IsFiniteValue(value)){
								if(autoMin)min=Math.Min(min,value);
								if(autoMax)max=Math.Max(max,value);
							}
						}
					}else if(series is XYZLineSeries){
						XYZLineSeries lineSeries=(XYZLineSeries)series;
						bool smoothed=lineSeries.SmoothedLine;
						// For smoothed lines the spline segments are built from the Y values, so
						// the curve between points can widen the range as well. segments stays
						// null when smoothing is off and is indexed only when smoothed is true.
						ChartHelpers.SplineSegment[] segments=smoothed?ChartHelpers.BuildSplineSegments(lineSeries.YValues):null;
						for(int index=0;index<lineSeries.Count;index++){
							double value=lineSeries.YValues[index];
							if(ChartHelpers.IsFiniteValue(value)){
								if(autoMin)min=Math.Min(min,value);
								if(autoMax)max=Math.Max(max,value);
								// Samples seven interior positions of the segment that ends at
								// this point, at index-1 plus 1/8 through 7/8; for index 3 that is
								// 2.125, 2.25 and so on up to 2.875. Sampling happens only when
								// the point at index is finite and its segment is not null.
								if(smoothed&&index>0&&segments[index-1]!=null){
									for(int step=0;step<7;step++){
										double splineValue=segments[index-1].Evaluate(index-1+(step+1)/8.0);
										if(ChartHelpers.IsFiniteValue(splineValue)){
											if(autoMin)min=Math.Min(min,splineValue);
											if(autoMax)max=Math.Max(max,splineValue);
										}
									}
								}
							}
						}
					}else if(series is XYZSurfaceSeries){
						XYZSurfaceSeries surfaceSeries=(XYZSurfaceSeries)series;
						// A surface adds every finite value in its grid of rows and columns to the
						// Y range.
						for(int row=0;row<surfaceSeries.Values.Count;row++){
							for(int column=0;column<surfaceSeries.Values[row].Count;column++){
								double value=surfaceSeries.Values[row][column];
								if(ChartHelpers.IsFiniteValue(value)){
									if(autoMin)min=Math.Min(min,value);
									if(autoMax)max=Math.Max(max,value);
								}
							}
						}
					}
				}
			}
			// If no finite value was found, min is still Double.MaxValue and max still
			// Double.MinValue when they reach these helpers. The min adjusted here feeds the max
			// adjustment on the next line, and both bounds are settled before any unit is derived
			// from them.
			min=ChartHelpers.AdjustAxisMinimum(min,max,logarithmic,logBase,autoMin,autoMax);
			max=ChartHelpers.AdjustAxisMaximum(min,max,logarithmic,logBase);
			majorUnit=ChartHelpers.ClampToMinimum(majorUnit,logarithmic,logBase);
			minorUnit=ChartHelpers.ClampToMinimumForBar(minorUnit,logarithmic,logBase);
			labelUnit=ChartHelpers.ClampToMinimumForLine(labelUnit,logarithmic,logBase);
			if(autoMin)min=ChartHelpers.AdjustLowerBound(min,max,logarithmic,logBase);
			if(autoMax)max=ChartHelpers.AdjustUpperBound(min,max,logarithmic,logBase);
			// Units are derived from the adjusted bounds. The major unit comes first, then the
			// minor and label units, which both take the major unit as input. These lines must
			// keep this order and stay after the bound adjustments.
			if(autoMajor)majorUnit=ChartHelpers.ComputeMajorUnit(min,max,autoMinor,minorUnit,logarithmic,logBase);
			if(autoMinor)minorUnit=ChartHelpers.ComputeMinorUnit(min,max,majorUnit,logarithmic);
			if(autoLabel)labelUnit=ChartHelpers.GetFixedUnit(min,max,majorUnit);
			// Only automatic bounds go through FloorToInterval and CeilToInterval, and only after
			// the final major unit is known.
			if(autoMin)min=ChartHelpers.FloorToInterval(min,max,majorUnit,logarithmic,logBase);
			if(autoMax)max=ChartHelpers.CeilToInterval(min,max,majorUnit,logarithmic,logBase);
			scale.Minimum=min;
			scale.Maximum=max;
			// The Y scale is inverted exactly when the axis has Reverse set.
			scale.Inverted=axis.Reverse;
			scale.Logarithmic=logarithmic;
			scale.LogBase=logBase;
			// Tick lists come from the final bounds: major ticks from the major unit, minor ticks
			// from the minor unit, and the custom values from the label unit. Each helper also
			// receives the log flag and the log base.
			scale.MajorValues=ChartHelpers.GetLogTickValues(min,max,majorUnit,logarithmic,logBase);
			scale.MinorValues=ChartHelpers.GetLogSubTickValues(min,max,minorUnit,logarithmic,logBase);
			scale.CustomValues=ChartHelpers.GetLogTickValuesRounded(min,max,labelUnit,logarithmic,logBase);
			return scale;
		}

		/// <summary>
		/// Builds the scale of a Z axis from the series data.
		/// </summary>
		private AxisScale2 BuildZScale(XYZPlotArea plotArea,ValueAxis axis){
			AxisScale2 scale=new AxisScale2();
			bool autoMin=axis.AutoMinimum;
			bool autoMax=axis.AutoMaximum;
			bool autoMajor=axis.AutoMajorUnit;
			bool autoMinor=axis.AutoMinorUnit;
			bool autoLabel=axis.AutoLabelUnit;
			double min=autoMin?Double.MaxValue:axis.Minimum;
			double max=autoMax?Double.MinValue:axis.Maximum;
			double majorUnit=autoMajor?1:axis.MajorUnit;
			double minorUnit=autoMinor?1:axis.MinorUnit;
			double labelUnit=autoLabel?1:axis.LabelUnit;
			bool logarithmic=axis.Logarithmic;
			double logBase=axis.LogarithmicBase;
			foreach(XYZSeries series in plotArea.Series){
				// Same sequence as BuildYScale, but it reads Z values and selects series through
				// ZAxisId.
				if(series.ZAxisId==axis.AxisId&&(autoMin||autoMax)){
					if(series is XYZPointSeries){
						XYZPointSeries pointSeries=(XYZPointSeries)series;
						for(int index=0;index<pointSeries.Count;index++){
							double value=pointSeries.ZValues[index];
							if(ChartHelpers.IsFiniteValue(value)){
								if(autoMin)min=Math.Min(min,value);
								if(autoMax)max=Math.Max(max,value);
							}
						}
					}else if(series is XYZLineSeries){
						XYZLineSeries lineSeries=(XYZLineSeries)series;
						bool smoothed=lineSeries.SmoothedLine;
						// Smoothed line series widen the Z range with spline samples built from
						// their Z values, in the same way the Y scale uses Y values.
						ChartHelpers.SplineSegment[] segments=smoothed?ChartHelpers.BuildSplineSegments(lineSeries.ZValues):null;
						for(int index=0;index<lineSeries.Count;index++){
							double value=lineSeries.ZValues[index];
							if(ChartHelpers.IsFiniteValue(value)){
								if(autoMin)min=Math.Min(min,value);
								if(autoMax)max=Math.Max(max,value);
								if(smoothed&&index>0&&segments[index-1]!=null){
									for(int step=0;step<7;step++){
										double splineValue=segments[index-1].Evaluate(index-1+(step+1)/8.0);
										if(ChartHelpers.IsFiniteValue(splineValue)){
											if(autoMin)min=Math.Min(min,splineValue);
											if(autoMax)max=Math.Max(max,splineValue);
										}
									}
								}
							}
						}
					}else if(series is XYZSurfaceSeries){
						XYZSurfaceSeries surfaceSeries=(XYZSurfaceSeries)series;
						// A surface series does not add its data values to the Z range. Instead it
						// contributes the span from 0 to its row count minus one, so a surface
						// with 5 rows covers at least 0 to 4 when both bounds are automatic.
						if(autoMin)min=Math.Min(min,0);
						if(autoMax)max=Math.Max(max,surfaceSeries.Values.Count-1);
					}
				}
			}
			min=ChartHelpers.AdjustAxisMinimum(min,max,logarithmic,logBase,autoMin,autoMax);
			max=ChartHelpers.AdjustAxisMaximum(min,max,logarithmic,logBase);
			majorUnit=ChartHelpers.ClampToMinimum(majorUnit,logarithmic,logBase);
			minorUnit=ChartHelpers.ClampToMinimumForBar(minorUnit,logarithmic,logBase);
			labelUnit=ChartHelpers.ClampToMinimumForLine(labelUnit,logarithmic,logBase);
			if(autoMin)min=ChartHelpers.AdjustLowerBound(min,max,logarithmic,logBase);
			if(autoMax)max=ChartHelpers.AdjustUpperBound(min,max,logarithmic,logBase);
			if(autoMajor)majorUnit=ChartHelpers.ComputeMajorUnit(min,max,autoMinor,minorUnit,logarithmic,logBase);
			if(autoMinor)minorUnit=ChartHelpers.ComputeMinorUnit(min,max,majorUnit,logarithmic);
			if(autoLabel)labelUnit=ChartHelpers.GetFixedUnit(min,max,majorUnit);
			if(autoMin)min=ChartHelpers.FloorToInterval(min,max,majorUnit,logarithmic,logBase);
			if(autoMax)max=ChartHelpers.CeilToInterval(min,max,majorUnit,logarithmic,logBase);
			scale.Minimum=min;
			scale.Maximum=max;
			// Unlike the Y scale, the Z scale is inverted when Reverse is off and not inverted
			// when Reverse is on.
			scale.Inverted=!axis.Reverse;
			scale.Logarithmic=logarithmic;
			scale.LogBase=logBase;
			scale.MajorValues=ChartHelpers.GetLogTickValues(min,max,majorUnit,logarithmic,logBase);
			scale.MinorValues=ChartHelpers.GetLogSubTickValues(min,max,minorUnit,logarithmic,logBase);
			scale.CustomValues=ChartHelpers.GetLogTickValuesRounded(min,max,labelUnit,logarithmic,logBase);
			return scale;
		}

		/// <summary>
		/// Builds a transform for every combination of X, Y and Z axes.
		/// </summary>
		internal Plot3DTransform[,,] BuildCells(Graphics g,RectangleF rect,XYZPlotArea plotArea){
			// Each dimension equals the number of X, Y or Z axes. If any axis list is empty the
			// grid has no cells, and the wall methods read cells[0,0,0], so they need at least one
			// axis of each kind.
			Plot3DTransform[,,] cells=new Plot3DTransform[plotArea.XAxes.Count,plotArea.YAxes.Count,plotArea.ZAxes.Count];
			AxisScale2[] xScales=new AxisScale2[plotArea.XAxes.Count];
			AxisScale2[] yScales=new AxisScale2[plotArea.YAxes.Count];
			AxisScale2[] zScales=new AxisScale2[plotArea.ZAxes.Count];
			// Each axis scale is built once, and that same AxisScale2 object is then assigned to
			// every cell that uses the axis.
			for(int i=0;i<xScales.Length;i++){
				xScales[i]=ComputeXYZAxisScale(plotArea,plotArea.XAxes[i]);
			}
			for(int i=0;i<yScales.Length;i++){
				yScales[i]=BuildYScale(plotArea,plotArea.YAxes[i]);
			}
			for(int i=0;i<zScales.Length;i++){
				zScales[i]=BuildZScale(plotArea,plotArea.ZAxes[i]);
			}
			for(int x=0;x<cells.GetLength(0);x++){
				for(int y=0;y<cells.GetLength(1);y++){
					for(int z=0;z<cells.GetLength(2);z++){
						cells[x,y,z]=new Plot3DTransform();
						cells[x,y,z].XAxis=xScales[x];
						cells[x,y,z].AxisRange=yScales[y];
						cells[x,y,z].ZAxis=zScales[z];
						// Scales convert relative plot-area size into points: plot-area size times
						// rect size in pixels, times 72 over the device DPI. For example,
						// Size.Width 1 with a 192-pixel rect at 96 DPI gives an XScale of 144.
						cells[x,y,z].XScale=plotArea.Size.Width*rect.Width*72/g.DpiX;
						cells[x,y,z].YScale=plotArea.Size.Height*rect.Height*72/g.DpiY;
						// Depth is measured against the X scale and capped by the Y scale. XScale
						// 144, YScale 100 and Depth 0.5 give min(100, 72) = 72. Every cell
						// receives the same XScale, YScale, ZScale and PlotBounds.
						cells[x,y,z].ZScale=Math.Min(cells[x,y,z].YScale,plotArea.Depth*cells[x,y,z].XScale);
						cells[x,y,z].PlotBounds=rect;
					}
				}
			}
			return cells;
		}

		/// <summary>
		/// Draws the slab that closes one X end of the plot box. It spans relative Y and Z from 0
		/// to 1 and is SideWall.Width thick.
		/// </summary>
		private void DrawSideWall(Plot3DTransform[,,] cells,XYZPlotArea plotArea){
			if(plotArea.SideWall.Visible){
				bool backFacing=ChartRenderer2.IsXYZRotationBackFacing(plotArea);
				// The rotation picks the X end. When back facing, the wall sits at relative X 0
				// and extends outward to 0 minus Width; otherwise it sits at 1 and extends to 1
				// plus Width.
				float x1=cells[0,0,0].ToDisplayX(backFacing?0:1,false)-(backFacing?plotArea.SideWall.Width:0);
				float x2=cells[0,0,0].ToDisplayX(backFacing?0:1,false)+(backFacing?0:plotArea.SideWall.Width);
				// Y positions go through ToPixels and Z positions through ToDisplayY. The false
				// argument is passed when a relative 0 or 1 is mapped and omitted for values taken
				// from the axes.
				float y1=cells[0,0,0].ToPixels(0,false);
				float y2=cells[0,0,0].ToPixels(1,false);
				float z1=cells[0,0,0].ToDisplayY(0,false);
				float z2=cells[0,0,0].ToDisplayY(1,false);
				// In pick mode only a solid box in the colour for pickCounter is drawn. The method
				// then returns before any stripes, grid lines or border.
				if(pickMode){
					Color pickColor=GetPickColor(pickCounter);
					ChartRenderer2.DrawFilledBox(x1,y1,z1,x2,y2,z2,new SolidFill(pickColor));
					return;
				}
				// Layers are painted in a fixed order, each over the previous ones: fill, stripes,
				// minor grid, major grid, then the border outline.
				Fill fill=styles.ResolveWallFill(plotArea.SideWall);
				ChartRenderer2.DrawFilledBox(x1,y1,z1,x2,y2,z2,fill);
				// Y axes are reached through cells[0,i,0] and Z axes through cells[0,0,i]. With a
				// grid from BuildCells, every cell built from an axis shares that axis's scale, so
				// the other two indices only need to be valid.
				for(int i=0;i<plotArea.YAxes.Count;i++){
					DrawSideWallYStripes(cells[0,i,0],plotArea,plotArea.YAxes[i],i);
				}
				for(int i=0;i<plotArea.ZAxes.Count;i++){
					DrawSideWallZStripes(cells[0,0,i],plotArea,plotArea.ZAxes[i],i);
				}
				for(int i=0;i<plotArea.YAxes.Count;i++){
					DrawSideWallYMinorGrid(cells[0,i,0],plotArea,plotArea.YAxes[i]);
				}
				for(int i=0;i<plotArea.ZAxes.Count;i++){
					DrawSideWallZMinorGrid(cells[0,0,i],plotArea,plotArea.ZAxes[i]);
				}
				for(int i=0;i<plotArea.YAxes.Count;i++){
					DrawSideWallYMajorGrid(cells[0,i,0],plotArea,plotArea.YAxes[i]);
				}
				for(int i=0;i<plotArea.ZAxes.Count;i++){
					DrawSideWallZMajorGrid(cells[0,0,i],plotArea,plotArea.ZAxes[i]);
				}
				Line border=styles.ResolveWallBorder(plotArea.SideWall);
				ChartRenderer2.DrawBoxOutline(x1,y1,z1,x2,y2,z2,border);
			}
		}

		/// <summary>
		/// Stripes lie on the side wall's inner face, at relative X 0 or 1 without the wall width,
		/// and span the full Z range. Each stripe's From and To values are converted with
		/// YAxisRelative before being mapped to pixels.
		/// </summary>
		private void DrawSideWallYStripes(Plot3DTransform cell,XYZPlotArea plotArea,ValueAxis axis,int axisIndex){
			bool backFacing=ChartRenderer2.IsXYZRotationBackFacing(plotArea);
			float x=cell.ToDisplayX(backFacing?0:1,false);
			float z1=cell.ToDisplayY(0,false);
			float z2=cell.ToDisplayY(1,false);
			for(int i=0;i<axis.Stripes.Count;i++){
				Stripe stripe=axis.Stripes[i];
				double start=stripe.From;
				double end=stripe.To;
				float y1=cell.ToPixels(cell.YAxisRelative(start));
				float y2=cell.ToPixels(cell.YAxisRelative(end));
				Fill fill=styles.ResolveStripeFill(stripe);
				// Every stripe fill in this file is bracketed by a step call before it and
				// SetFourStepOffset after it. The step call receives the axis index, axis count,
				// stripe index and stripe count.
				ApplyDoubleStep(axisIndex,plotArea.YAxes.Count,i,axis.Stripes.Count);
				ChartRenderer2.FillBoxFacesAlongXRear(x,y1,z1,x,y2,z2,fill);
				SetFourStepOffset();
			}
		}

		private void DrawSideWallZStripes(Plot3DTransform cell,XYZPlotArea plotArea,ValueAxis axis,int axisIndex){
			bool backFacing=ChartRenderer2.IsXYZRotationBackFacing(plotArea);
			float x=cell.ToDisplayX(backFacing?0:1,false);
			float y1=cell.ToPixels(0,false);
			float y2=cell.ToPixels(1,false);
			for(int i=0;i<axis.Stripes.Count;i++){
				Stripe stripe=axis.Stripes[i];
				double start=stripe.From;
				double end=stripe.To;
				float z1=cell.ToDisplayY(cell.ZAxisRelative(start));
				float z2=cell.ToDisplayY(cell.ZAxisRelative(end));
				Fill fill=styles.ResolveStripeFill(stripe);
				// Z stripes use ApplySingleStep where Y stripes use ApplyDoubleStep, and each Z
				// stripe's range comes from ZAxisRelative.
				ApplySingleStep(axisIndex,plotArea.ZAxes.Count,i,axis.Stripes.Count);
				ChartRenderer2.FillBoxFacesAlongXRear(x,y1,z1,x,y2,z2,fill);
				SetFourStepOffset();
			}
		}

		private void DrawSideWallYMinorGrid(Plot3DTransform cell,XYZPlotArea plotArea,ValueAxis axis){
			if(axis.MinorGridVisible){
				Line line=styles.ResolveValueAxisMinorGridLine(axis);
				bool backFacing=ChartRenderer2.IsXYZRotationBackFacing(plotArea);
				float x=cell.ToDisplayX(backFacing?0:1,false);
				float z1=cell.ToDisplayY(0,false);
				float z2=cell.ToDisplayY(1,false);
				// Minor Y grid lines run along Z at each value in YAxisPoints. These values are
				// passed straight to ToPixels with no relative conversion, unlike stripe bounds.
				foreach(double value in cell.YAxisPoints){
					float y=cell.ToPixels(value);
					ChartRenderer2.DrawLine3D(x,y,z1,x,y,z2,line);
				}
			}
		}

		private void DrawSideWallZMinorGrid(Plot3DTransform cell,XYZPlotArea plotArea,ValueAxis axis){
			if(axis.MinorGridVisible){
				Line line=styles.ResolveValueAxisMinorGridLine(axis);
				bool backFacing=ChartRenderer2.IsXYZRotationBackFacing(plotArea);
				float x=cell.ToDisplayX(backFacing?0:1,false);
				float y1=cell.ToPixels(0,false);
				float y2=cell.ToPixels(1,false);
				foreach(double value in cell.ZAxisPoints){
					float z=cell.ToDisplayY(value);
					ChartRenderer2.DrawLine3D(x,y1,z,x,y2,z,line);
				}
			}
		}

		private void DrawSideWallYMajorGrid(Plot3DTransform cell,XYZPlotArea plotArea,ValueAxis axis){
			if(axis.MajorGridVisible){
				Line line=styles.ResolveValueAxisMajorGridLine(axis);
				bool backFacing=ChartRenderer2.IsXYZRotationBackFacing(plotArea);
				float x=cell.ToDisplayX(backFacing?0:1,false);
				float z1=cell.ToDisplayY(0,false);
				float z2=cell.ToDisplayY(1,false);
				// Major Y grid lines are placed at the values in the cell's Maximums list; the Z
				// major grid reads ZAxisValues instead.
				foreach(double value in cell.Maximums){
					float y=cell.ToPixels(value);
					ChartRenderer2.DrawLine3D(x,y,z1,x,y,z2,line);
				}
			}
		}

		private void DrawSideWallZMajorGrid(Plot3DTransform cell,XYZPlotArea plotArea,ValueAxis axis){
			if(axis.MajorGridVisible){
				Line line=styles.ResolveValueAxisMajorGridLine(axis);
				bool backFacing=ChartRenderer2.IsXYZRotationBackFacing(plotArea);
				float x=cell.ToDisplayX(backFacing?0:1,false);
				float y1=cell.ToPixels(0,false);
				float y2=cell.ToPixels(1,false);
				foreach(double value in cell.ZAxisValues){
					float z=cell.ToDisplayY(value);
					ChartRenderer2.DrawLine3D(x,y1,z,x,y2,z,line);
				}
			}
		}

		/// <summary>
		/// Draws the floor slab under the plot. It spans relative X and Z from 0 to 1 and sits
		/// below relative Y 0, from Y 0 minus BottomWall.Width up to Y 0. Unlike the side and back
		/// walls, its position does not depend on the rotation.
		/// </summary>
		private void DrawBottomWall(Plot3DTransform[,,] cells,XYZPlotArea plotArea){
			if(plotArea.BottomWall.Visible){
				float x1=cells[0,0,0].ToDisplayX(0,false);
				float x2=cells[0,0,0].ToDisplayX(1,false);
				float y1=cells[0,0,0].ToPixels(0,false)-plotArea.BottomWall.Width;
				float y2=cells[0,0,0].ToPixels(0,false);
				float z1=cells[0,0,0].ToDisplayY(0,false);
				float z2=cells[0,0,0].ToDisplayY(1,false);
				// Same pick-mode shortcut as the side wall: a solid box, then an early return.
				if(pickMode){
					Color pickColor=GetPickColor(pickCounter);
					ChartRenderer2.DrawFilledBox(x1,y1,z1,x2,y2,z2,new SolidFill(pickColor));
					return;
				}
				Fill fill=styles.ResolveWallFill(plotArea.BottomWall);
				ChartRenderer2.DrawFilledBox(x1,y1,z1,x2,y2,z2,fill);
				// X axes are reached through cells[i,0,0] and Z axes through cells[0,0,i], with
				// the same layer order as the side wall.
				for(int i=0;i<plotArea.XAxes.Count;i++){
					DrawBottomWallXStripes(cells[i,0,0],plotArea,plotArea.XAxes[i],i);
				}
				for(int i=0;i<plotArea.ZAxes.Count;i++){
					DrawBottomWallZStripes(cells[0,0,i],plotArea,plotArea.ZAxes[i],i);
				}
				for(int i=0;i<plotArea.XAxes.Count;i++){
					DrawBottomWallXMinorGrid(cells[i,0,0],plotArea,plotArea.XAxes[i]);
				}
				for(int i=0;i<plotArea.ZAxes.Count;i++){
					DrawBottomWallZMinorGrid(cells[0,0,i],plotArea,plotArea.ZAxes[i]);
				}
				for(int i=0;i<plotArea.XAxes.Count;i++){
					DrawBottomWallXMajorGrid(cells[i,0,0],plotArea,plotArea.XAxes[i]);
				}
				for(int i=0;i<plotArea.ZAxes.Count;i++){
					DrawBottomWallZMajorGrid(cells[0,0,i],plotArea,plotArea.ZAxes[i]);
				}
				Line border=styles.ResolveWallBorder(plotArea.BottomWall);
				ChartRenderer2.DrawBoxOutline(x1,y1,z1,x2,y2,z2,border);
			}
		}

		/// <summary>
		/// X stripes lie on the floor's top face at relative Y 0. Each runs across the full Z range
		/// between the X positions of the stripe's From and To.
		/// </summary>
		private void DrawBottomWallXStripes(Plot3DTransform cell,XYZPlotArea plotArea,ValueAxis axis,int axisIndex){
			float y=cell.ToPixels(0,false);
			float z1=cell.ToDisplayY(0,false);
			float z2=cell.ToDisplayY(1,false);
			for(int i=0;i<axis.Stripes.Count;i++){
				Stripe stripe=axis.Stripes[i];
				double start=stripe.From;
				double end=stripe.To;
				float x1=cell.ToDisplayX(cell.XAxisRelative(start));
				float x2=cell.ToDisplayX(cell.XAxisRelative(end));
				Fill fill=styles.ResolveStripeFill(stripe);
				// ApplyTripleStep is the step call used for X-axis stripes, both here and on the
				// back wall.
				ApplyTripleStep(axisIndex,plotArea.XAxes.Count,i,axis.Stripes.Count);
				ChartRenderer2.FillBoxFacesAlongYRear(x1,y,z1,x2,y,z2,fill);
				SetFourStepOffset();
			}
		}

		private void DrawBottomWallZStripes(Plot3DTransform cell,XYZPlotArea plotArea,ValueAxis axis,int axisIndex){
			float x1=cell.ToDisplayX(0,false);
			float x2=cell.ToDisplayX(1,false);
			float y=cell.ToPixels(0,false);
			for(int i=0;i<axis.Stripes.Count;i++){
				Stripe stripe=axis.Stripes[i];
				double start=stripe.From;
				double end=stripe.To;
				float z1=cell.ToDisplayY(cell.ZAxisRelative(start));
				float z2=cell.ToDisplayY(cell.ZAxisRelative(end));
				Fill fill=styles.ResolveStripeFill(stripe);
				ApplySingleStep(axisIndex,plotArea.ZAxes.Count,i,axis.Stripes.Count);
				ChartRenderer2.FillBoxFacesAlongYRear(x1,y,z1,x2,y,z2,fill);
				SetFourStepOffset();
			}
		}

		private void DrawBottomWallXMinorGrid(Plot3DTransform cell,XYZPlotArea plotArea,ValueAxis axis){
			if(axis.MinorGridVisible){
				Line line=styles.ResolveValueAxisMinorGridLine(axis);
				float y=cell.ToPixels(0,false);
				float z1=cell.ToDisplayY(0,false);
				float z2=cell.ToDisplayY(1,false);
				// Minor X grid lines are placed at XAxisPoints and run across the full Z depth of
				// the floor.
				foreach(double value in cell.XAxisPoints){
					float x=cell.ToDisplayX(value);
					ChartRenderer2.DrawLine3D(x,y,z1,x,y,z2,line);
				}
			}
		}

		private void DrawBottomWallZMinorGrid(Plot3DTransform cell,XYZPlotArea plotArea,ValueAxis axis){
			if(axis.MinorGridVisible){
				Line line=styles.ResolveValueAxisMinorGridLine(axis);
				float x1=cell.ToDisplayX(0,false);
				float x2=cell.ToDisplayX(1,false);
				float y=cell.ToPixels(0,false);
				foreach(double value in cell.ZAxisPoints){
					float z=cell.ToDisplayY(value);
					ChartRenderer2.DrawLine3D(x1,y,z,x2,y,z,line);
				}
			}
		}

		private void DrawBottomWallXMajorGrid(Plot3DTransform cell,XYZPlotArea plotArea,ValueAxis axis){
			if(axis.MajorGridVisible){
				Line line=styles.ResolveValueAxisMajorGridLine(axis);
				float y=cell.ToPixels(0,false);
				float z1=cell.ToDisplayY(0,false);
				float z2=cell.ToDisplayY(1,false);
				// Major X grid lines are placed at the values in the cell's Minimums list.
				foreach(double value in cell.Minimums){
					float x=cell.ToDisplayX(value);
					ChartRenderer2.DrawLine3D(x,y,z1,x,y,z2,line);
				}
			}
		}

		private void DrawBottomWallZMajorGrid(Plot3DTransform cell,XYZPlotArea plotArea,ValueAxis axis){
			if(axis.MajorGridVisible){
				Line line=styles.ResolveValueAxisMajorGridLine(axis);
				float x1=cell.ToDisplayX(0,false);
				float x2=cell.ToDisplayX(1,false);
				float y=cell.ToPixels(0,false);
				foreach(double value in cell.ZAxisValues){
					float z=cell.ToDisplayY(value);
					ChartRenderer2.DrawLine3D(x1,y,z,x2,y,z,line);
				}
			}
		}

		/// <summary>
		/// Draws the slab at one Z end of the plot box, spanning relative X and Y from 0 to 1.
		/// </summary>
		private void DrawBackWall(Plot3DTransform[,,] cells,XYZPlotArea plotArea){
			if(plotArea.BackWall.Visible){
				bool facing=ChartRenderer2.IsXYZPlotAreaFacing(plotArea);
				float x1=cells[0,0,0].ToDisplayX(0,false);
				float x2=cells[0,0,0].ToDisplayX(1,false);
				float y1=cells[0,0,0].ToPixels(0,false);
				float y2=cells[0,0,0].ToPixels(1,false);
				// When the plot area is facing, the wall sits at relative Z 0 and extends to Z 0
				// minus Width; otherwise it sits at Z 1 and extends to Z 1 plus Width. The stripe
				// and grid helpers for this wall repeat the facing test and use the same inner Z
				// position.
				float z1=cells[0,0,0].ToDisplayY(facing?0:1,false)-(facing?plotArea.BackWall.Width:0);
				float z2=cells[0,0,0].ToDisplayY(facing?0:1,false)+(facing?0:plotArea.BackWall.Width);
				// Same pick-mode shortcut as the other walls.
				if(pickMode){
					Color pickColor=GetPickColor(pickCounter);
					ChartRenderer2.DrawFilledBox(x1,y1,z1,x2,y2,z2,new SolidFill(pickColor));
					return;
				}
				Fill fill=styles.ResolveWallFill(plotArea.BackWall);
				ChartRenderer2.DrawFilledBox(x1,y1,z1,x2,y2,z2,fill);
				for(int i=0;i<plotArea.XAxes.Count;i++){
					DrawBackWallXStripes(cells[i,0,0],plotArea,plotArea.XAxes[i],i);
				}
				for(int i=0;i<plotArea.YAxes.Count;i++){
					DrawBackWallYStripes(cells[0,i,0],plotArea,plotArea.YAxes[i],i);
				}
				for(int i=0;i<plotArea.XAxes.Count;i++){
					DrawBackWallXMinorGrid(cells[i,0,0],plotArea,plotArea.XAxes[i]);
				}
				for(int i=0;i<plotArea.YAxes.Count;i++){
					DrawBackWallYMinorGrid(cells[0,i,0],plotArea,plotArea.YAxes[i]);
				}
				for(int i=0;i<plotArea.XAxes.Count;i++){
					DrawBackWallXMajorGrid(cells[i,0,0],plotArea,plotArea.XAxes[i]);
				}
				for(int i=0;i<plotArea.YAxes.Count;i++){
					DrawBackWallYMajorGrid(cells[0,i,0],plotArea,plotArea.YAxes[i]);
				}
				Line border=styles.ResolveWallBorder(plotArea.BackWall);
				ChartRenderer2.DrawBoxOutline(x1,y1,z1,x2,y2,z2,border);
			}
		}

		private void DrawBackWallXStripes(Plot3DTransform cell,XYZPlotArea plotArea,ValueAxis axis,int axisIndex){
			bool facing=ChartRenderer2.IsXYZPlotAreaFacing(plotArea);
			float y1=cell.ToPixels(0,false);
			float y2=cell.ToPixels(1,false);
			// Back-wall stripes lie on the wall's inner face and cover the full relative Y range
			// between the stripe's X positions.
			float z=cell.ToDisplayY(facing?0:1,false);
			for(int i=0;i<axis.Stripes.Count;i++){
				Stripe stripe=axis.Stripes[i];
				double start=stripe.From;
				double end=stripe.To;
				float x1=cell.ToDisplayX(cell.XAxisRelative(start));
				float x2=cell.ToDisplayX(cell.XAxisRelative(end));
				Fill fill=styles.ResolveStripeFill(stripe);
				ApplyTripleStep(axisIndex,plotArea.XAxes.Count,i,axis.Stripes.Count);
				ChartRenderer2.FillBoxFacesAlongZRear(x1,y1,z,x2,y2,z,fill);
				SetFourStepOffset();
			}
		}

		private void DrawBackWallYStripes(Plot3DTransform cell,XYZPlotArea plotArea,ValueAxis axis,int axisIndex){
			bool facing=ChartRenderer2.IsXYZPlotAreaFacing(plotArea);
			float x1=cell.ToDisplayX(0,false);
			float x2=cell.ToDisplayX(1,false);
			float z=cell.ToDisplayY(facing?0:1,false);
			for(int i=0;i<axis.Stripes.Count;i++){
				Stripe stripe=axis.Stripes[i];
				double start=stripe.From;
				double end=stripe.To;
				float y1=cell.ToPixels(cell.YAxisRelative(start));
				float y2=cell.ToPixels(cell.YAxisRelative(end));
				Fill fill=styles.ResolveStripeFill(stripe);
				ApplyDoubleStep(axisIndex,plotArea.YAxes.Count,i,axis.Stripes.Count);
				ChartRenderer2.FillBoxFacesAlongZRear(x1,y1,z,x2,y2,z,fill);
				SetFourStepOffset();
			}
		}

		private void DrawBackWallXMinorGrid(Plot3DTransform cell,XYZPlotArea plotArea,ValueAxis axis){
			if(axis.MinorGridVisible){
				Line line=styles.ResolveValueAxisMinorGridLine(axis);
				bool facing=ChartRenderer2.IsXYZPlotAreaFacing(plotArea);
				float y1=cell.ToPixels(0,false);
				float y2=cell.ToPixels(1,false);
				float z=cell.ToDisplayY(facing?0:1,false);
				foreach(double value in cell.XAxisPoints){
					float x=cell.ToDisplayX(value);
					ChartRenderer2.DrawLine3D(x,y1,z,x,y2,z,line);
				}
			}
		}

		private void DrawBackWallYMinorGrid(Plot3DTransform cell,XYZPlotArea plotArea,ValueAxis axis){
			if(axis.MinorGridVisible){
				Line line=styles.ResolveValueAxisMinorGridLine(axis);
				bool facing=ChartRenderer2.IsXYZPlotAreaFacing(plotArea);
				float x1=cell.ToDisplayX(0,false);
				float x2=cell.ToDisplayX(1,false);
				float z=cell.ToDisplayY(facing?0:1,false);
				foreach(double value in cell.YAxisPoints){
					float y=cell.ToPixels(value);
					ChartRenderer2.DrawLine3D(x1,y,z,x2,y,z,line);
				}
			}
		}

		private void DrawBackWallXMajorGrid(Plot3DTransform cell,XYZPlotArea plotArea,ValueAxis axis){
			if(axis.MajorGridVisible){
				Line line=styles.ResolveValueAxisMajorGridLine(axis);
				bool facing=ChartRenderer2.IsXYZPlotAreaFacing(plotArea);
				float y1=cell.ToPixels(0,false);
				float y2=cell.ToPixels(1,false);
				float z=cell.ToDisplayY(facing?0:1,false);
				foreach(double value in cell.Minimums){
					float x=cell.ToDisplayX(value);
					ChartRenderer2.DrawLine3D(x,y1,z,x,y2,z,line);
				}
			}
		}

		private void DrawBackWallYMajorGrid(Plot3DTransform cell,XYZPlotArea plotArea,ValueAxis axis){
			if(axis.MajorGridVisible){
				Line line=styles.ResolveValueAxisMajorGridLine(axis);
				bool facing=ChartRenderer2.IsXYZPlotAreaFacing(plotArea);
				float x1=cell.ToDisplayX(0,false);
				float x2=cell.ToDisplayX(1,false);
				float z=cell.ToDisplayY(facing?0:1,false);
				foreach(double value in cell.Maximums){
					float y=cell.ToPixels(value);
					ChartRenderer2.DrawLine3D(x1,y,z,x2,y,z,line);
				}
			}
		}

		/// <summary>
		/// Draws the X ruler across relative X 0 to 1 at the Y and Z position from ComputeXRuler,
		/// with optional tick marks. Nothing, ticks included, is drawn when RulerVisible is off.
		/// </summary>
		private void DrawXRuler(Plot3DTransform cell,XYZPlotArea plotArea,ValueAxis axis){
			if(axis.RulerVisible){
				Line line=styles.ResolveValueAxisRulerLine(axis);
				float direction;
				float x1;
				float x2;
				float y;
				float z;
				ComputeXRuler(cell,plotArea,axis,scaleFactor,out direction,out x1,out x2,out y,out z);
				ChartRenderer2.DrawLine3D(x1,y,z,x2,y,z,line);
				if(axis.MinorTickVisible){
					// Tick lengths are scaled by scaleFactor and point along direction. A
					// MinorTickLength of 4 with scaleFactor 2 and direction -1 runs each tick from
					// y to y minus 8. Minor ticks use XAxisPoints and major ticks use Minimums,
					// matching the wall grids.
					float tickLength=scaleFactor*axis.MinorTickLength;
					foreach(double value in cell.XAxisPoints){
						float x=cell.ToDisplayX(value);
						float tickStart=y;
						float tickEnd=y+direction*tickLength;
						ChartRenderer2.DrawLine3D(x,tickStart,z,x,tickEnd,z,line);
					}
				}
				if(axis.MajorTickVisible){
					float tickLength=scaleFactor*axis.MajorTickLength;
					foreach(double value in cell.Minimums){
						float x=cell.ToDisplayX(value);
						float tickStart=y;
						float tickEnd=y+direction*tickLength;
						ChartRenderer2.DrawLine3D(x,tickStart,z,x,tickEnd,z,line);
					}
				}
			}
		}

		/// <summary>
		/// Being static, it reads the scale factor from its parameter rather than from the
		/// scaleFactor field. Positions and offsets come from AxisLayoutHelper.GetBottomWallLayout,
		/// and the ruler is then moved further along direction by RulerOffset times the scale.
		/// </summary>
		private static void ComputeXRuler(Plot3DTransform cell,XYZPlotArea plotArea,ValueAxis axis,float scale,out float direction,out float x1,out float x2,out float y,out float z){
			double yPosition;
			double zPosition;
			float yOffset;
			float zOffset;
			AxisLayoutHelper.GetBottomWallLayout(plotArea,cell,axis,out yPosition,out direction,out yOffset,out zPosition,out zOffset);
			x1=cell.ToDisplayX(0,false);
			x2=cell.ToDisplayX(1,false);
			y=cell.ToPixels(yPosition,false)+yOffset+scale*direction*axis.RulerOffset;
			z=cell.ToDisplayY(zPosition,false)+zOffset;
		}

		private void DrawYRuler(Plot3DTransform cell,XYZPlotArea plotArea,ValueAxis axis){
			if(axis.RulerVisible){
				double xPosition;
				double zPosition;
				float direction;
				float xOffset;
				float zOffset;
				// The Y ruler's X and Z placement and tick direction come from the side-wall
				// layout helper. The line spans relative Y 0 to 1, and ticks extend along X: minor
				// ticks at YAxisPoints, major ticks at Maximums.
				AxisLayoutHelper.GetSideWallLayout(plotArea,cell,axis,out xPosition,out direction,out xOffset,out zPosition,out zOffset);
				Line line=styles.ResolveValueAxisRulerLine(axis);
				float x=cell.ToDisplayX(xPosition,false)+xOffset+scaleFactor*direction*axis.RulerOffset;
				float y1=cell.ToPixels(0,false);
				float y2=cell.ToPixels(1,false);
				float z=cell.ToDisplayY(zPosition,false)+zOffset;
				ChartRenderer2.DrawLine3D(x,y1,z,x,y2,z,line);
				if(axis.MinorTickVisible){
					float tickLength=scaleFactor*axis.MinorTickLength;
					foreach(double value in cell.YAxisPoints){
						float y=cell.ToPixels(value);
						float tickStart=x;
						float tickEnd=x+direction*tickLength;
						ChartRenderer2.DrawLine3D(tickStart,y,z,tickEnd,y,z,line);
					}
				}
				if(axis.MajorTickVisible){
					float tickLength=scaleFactor*axis.MajorTickLength;
					foreach(double value in cell.Maximums){
						float y=cell.ToPixels(value);
						float tickStart=x;
						float tickEnd=x+direction*tickLength;
						ChartRenderer2.DrawLine3D(tickStart,y,z,tickEnd,y,z,line);
					}
				}
			}
		}

		private void DrawZRuler(Plot3DTransform cell,XYZPlotArea plotArea,ValueAxis axis){
			if(axis.RulerVisible){
				Line line=styles.ResolveValueAxisRulerLine(axis);
				float direction;
				float x;
				float y;
				float z1;
				float z2;
				ComputeZRuler(cell,plotArea,axis,out direction,out x,out y,out z1,out z2);
				ChartRenderer2.DrawLine3D(x,y,z1,x,y,z2,line);
				if(axis.MinorTickVisible){
					float tickLength=scaleFactor*axis.MinorTickLength;
					foreach(double value in cell.ZAxisPoints){
						float z=cell.ToDisplayY(value);
						float tickStart=y;
						float tickEnd=y+direction*tickLength;
						ChartRenderer2.DrawLine3D(x,tickStart,z,x,tickEnd,z,line);
					}
				}
				if(axis.MajorTickVisible){
					float tickLength=scaleFactor*axis.MajorTickLength;
					foreach(double value in cell.ZAxisValues){
						float z=cell.ToDisplayY(value);
						float tickStart=y;
						float tickEnd=y+direction*tickLength;
						ChartRenderer2.DrawLine3D(x,tickStart,z,x,tickEnd,z,line);
					}
				}
			}
		}

		/// <summary>
		/// Places the Z ruler on one of two X/Y edges. A Near axis goes to the bottom (relative Y
		/// 0) on the X side opposite the side wall and points down (direction -1). Any other
		/// location goes to the top (Y 1) on the side wall's side and points up (direction 1).
		/// </summary>
		private void ComputeZRuler(Plot3DTransform cell,XYZPlotArea plotArea,ValueAxis axis,out float direction,out float x,out float y,out float z1,out float z2){
			Wall sideWall=plotArea.SideWall;
			Wall bottomWall=plotArea.BottomWall;
			bool backFacing=ChartRenderer2.IsXYZRotationBackFacing(plotArea);
			bool near=axis.Location==AxisLocation.Near;
			double xPosition=near?backFacing?1:0:backFacing?0:1;
			double yPosition=near?0:1;
			direction=near?-1:1;
			// Offsets move the ruler clear of the adjacent wall, and only when that wall is
			// visible. A far ruler moves out by the side wall's width, in the direction the side
			// wall extends; a near ruler drops below the bottom wall's thickness.
			float xOffset=near?0:sideWall.Visible?(backFacing?-1:1)*sideWall.Width:0;
			float yOffset=near?bottomWall.Visible?-bottomWall.Width:0:0;
			x=cell.ToDisplayX(xPosition,false)+xOffset;
			// Example: a Near axis with a visible bottom wall 5 wide, RulerOffset 3 and
			// scaleFactor 1 gives y = ToPixels(0) - 5 - 3.
			y=cell.ToPixels(yPosition,false)+yOffset+scaleFactor*direction*axis.RulerOffset;
			z1=cell.ToDisplayY(0,false);
			z2=cell.ToDisplayY(1,false);
		}

		private void DrawXLabels(Plot3DTransform cell,XYZPlotArea plotArea,ValueAxis axis){
			// Each call creates a ValueAxisRenderer for this axis and cell, with fonts scaled by
			// scaleFactor; in pick mode it also gets this 3D renderer. The X, Y and Z label
			// methods differ only in the SelectionMode2 value passed: Multiple, Extended or
			// Single.
			AxisPainterBase painter=new ValueAxisRenderer(axis,cell,styles,plotArea,SelectionMode2.Multiple,pickMode);
			((LabelTextRenderer)painter).FontScale=scaleFactor;
			if(pickMode){
				((LabelTextRenderer)painter).Renderer3D=this;
			}
			// Labels and the rotated title are painted independently, each only when its own
			// visibility flag is set, and both with the argument 1.
			if(axis.LabelVisible){
				painter.PaintLabels(1);
			}
			if(axis.TitleVisible){
				painter.PaintRotatedTitle(1);
			}
		}

		private void DrawYLabels(Plot3DTransform cell,XYZPlotArea plotArea,ValueAxis axis){
			AxisPainterBase painter=new ValueAxisRenderer(axis,cell,styles,plotArea,SelectionMode2.Extended,pickMode);
			((LabelTextRenderer)painter).FontScale=scaleFactor;
			if(pickMode){
				((LabelTextRenderer)painter).Renderer3D=this;
			}
			if(axis.LabelVisible){
				painter.PaintLabels(1);
			}
			if(axis.TitleVisible){
				painter.PaintRotatedTitle(1);
			}
		}

		private void DrawZLabels(Plot3DTransform cell,XYZPlotArea plotArea,ValueAxis axis){
			AxisPainterBase painter=new ValueAxisRenderer(axis,cell,styles,plotArea,SelectionMode2.Single,pickMode);
			((LabelTextRenderer)painter).FontScale=scaleFactor;
			if(pickMode){
				((LabelTextRenderer)painter).Renderer3D=this;
			}
			if(axis.LabelVisible){
				painter.PaintLabels(1);
			}
			if(axis.TitleVisible){
				painter.PaintRotatedTitle(1);
			}
		}

		/// <summary>
		/// Builds the marker boxes and label bounds of a point series.
		/// </summary>
		private ArrowCollection BuildPointBars(Plot3DTransform cell,XYZPlotArea plotArea,XYZPointSeries series,int seriesIndex){
			// The collection is sized to the series count, and each box is stored at its point's
			// index. Points that are skipped leave their slot unset, so indices stay aligned with
			// the series data.
			ArrowCollection bars=new ArrowCollection(series.Count);
			// multiSeries is true only when the plot area has more than one series and
			// VaryColorMultiSeries is off. It is passed to marker style resolution.
			bool multiSeries=plotArea.Series.Count>1&&!plotArea.VaryColorMultiSeries;
			for(int i=0;i<series.Count;i++){
				double xValue=series.XValues[i];
				double yValue=series.YValues[i];
				double zValue=series.ZValues[i];
				// A point gets a box only when all three coordinates are finite and the cell
				// reports the point as contained.
				if(ChartHelpers.IsFiniteValue(xValue)&&ChartHelpers.IsFiniteValue(yValue)&&ChartHelpers.IsFiniteValue(zValue)&&cell.ContainsPoint(xValue,yValue,zValue)){
					float size=ChartHelpers.GetMarkerSize(styles.ResolveXYZPointMarker(series,seriesIndex,i,multiSeries));
					// The box is centred on the projected point and its side equals the marker
					// size. A size of 8 puts each face 4 units either side of the centre on all
					// three axes.
					float x1=cell.ToDisplayX(xValue)-size/2;
					float y1=cell.ToPixels(yValue)-size/2;
					float z1=cell.ToDisplayY(zValue)-size/2;
					float x2=cell.ToDisplayX(xValue)+size/2;
					float y2=cell.ToPixels(yValue)+size/2;
					float z2=cell.ToDisplayY(zValue)+size/2;
					bars.Arrows[i]=new Arrow2(x1,y1,z1,x2,y2,z2,i);
					if(series.LabelVisible){
						string text=ChartHelpers.GetPlotPointText(plotArea,series,i,out bool hasText);
						// Empty label text produces no label bounds.
						if(text.Length>0){
							Font font=styles.ResolveSeriesLabelFont(series,seriesIndex,i);
							// Only a font returned by ScaleFont is disposed, just below, once the
							// bounds are taken; the font from ResolveSeriesLabelFont is not
							// disposed here.
							if(scaleFactor!=1){
								font=ChartDrawingHelpers.ScaleFont(font,scaleFactor);
							}
							// The label bounds come from a PieLabelRight built around the marker
							// box, using the title bounds size, text direction and rotation angle.
							// They are stored in Items at the point's index.
							bars.Items[i]=new PieLabelRight(base.TitleBounds.Size,x1,y1,z1,x2,y2,z2,text,font,series.LabelTextDirection,series.LabelRotationAngle,i).GetBounds();
							if(scaleFactor!=1){
								font.Dispose();
							}
						}
					}
				}
			}
			return bars;
		}
	}
}
