/*
 * Provides a dialog that edits how one chart series looks. A list of page names sits beside
 * bordered panels, and each panel holds one editor control. The constructor picks an Init method
 * by the series' runtime type. That method fills the list and registers the panels once, then
 * loads the series' current values into the editors. When an editor changes, its handler tests the
 * series type again and writes the editor's value back to the matching property. Listeners on the
 * series and on its owning collection reload the editors and re-run the 2D/3D panel rules when the
 * model changes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace FarPoint.Win.Chart.Design
{
	/// <summary>
	/// One dialog instance serves every series type. The editor controls and panels are created
	/// with the instance, and only the ones an Init method registers become reachable through the
	/// property list.
	/// </summary>
	public class FormatSeries : RallaTecBaseDialog
	{
		/// <summary>
		/// The series being edited. Every change handler and every Init method dispatches on its
		/// runtime type, so a null value leaves the list empty and makes each handler a no-op.
		/// OnDropLinesChanged can replace this reference after construction.
		/// </summary>
		private Series targetSeries;
		/// <summary>
		/// Set only by the four-argument constructor and null otherwise. When it is a stacked or
		/// clustered parent of a matching kind, the Init methods add an extra composite page and
		/// load that parent into compositeControl.
		/// </summary>
		private ICompositeSeries parentSeries;
		/// <summary>
		/// Guards the one-time work of adding list entries and registering panels.
		/// InitializeFormatDialog runs again on every series Changed event, and without this flag
		/// each rerun would append duplicate names to propertyList and register the panels again.
		/// </summary>
		private bool panelsInitialized = false;
		/// <summary>
		/// Becomes true once a composite parent has been seen. It is passed to
		/// generalControl.LoadSeries for waterfall, bar, line, point and area series. In
		/// InitLineSeries it also keeps the stacked page from being added a second time, because
		/// that check runs outside the panelsInitialized guard.
		/// </summary>
		private bool isComposite = false;
		/// <summary>
		/// Assigned in InstallEventListeners only when the series' owner is a SeriesCollection. It
		/// is kept so OnSeriesListChanged can search it and UninstallEventListeners can detach from
		/// it.
		/// </summary>
		private SeriesCollection seriesCollection;
		/// <summary>
		/// Shared by every Init method that shows a General page. Each such method reloads it from
		/// the current series with LoadSeries, passing either isComposite or a literal false.
		/// </summary>
		private GeneralSeriesControl2 generalControl = new GeneralSeriesControl2();
		private DropLinesControl dropLinesControl = new DropLinesControl();
		/// <summary>
		/// A BorderControl used as the line-border editor for XYZ line and high-low-close series.
		/// It is read through its Line property. It raises OnLineBorderChanged, as
		/// lineBorderControl does.
		/// </summary>
		private BorderControl lineControl = new BorderControl();
		/// <summary>
		/// A BorderControl2 used as the line-border editor for line, XY line, polar line and radar
		/// line series. It is read through CurrentLine and loaded with ShowLineSeries or ShowLine
		/// rather than LoadLine.
		/// </summary>
		private BorderControl2 lineBorderControl = new BorderControl2();
		private FillControl lineFillControl = new FillControl();
		private BorderControl pointBorderControl = new BorderControl();
		private FillControl pointFillControl = new FillControl();
		private MarkerControl pointMarkerControl = new MarkerControl();
		private BorderControl areaBorderControl = new BorderControl();
		private FillControl areaFillControl = new FillControl();
		/// <summary>
		/// Edits the outline for bar, waterfall, high-low bar and box-whisker series.
		/// OnBarBorderChanged writes it to BarBorder or Border, depending on the type.
		/// </summary>
		private BorderControl barBorderControl = new BorderControl();
		private BoxWhiskerOptions boxWhiskerControl = new BoxWhiskerOptions();
		/// <summary>
		/// Edits the fill for bar, waterfall, high-low bar and box-whisker series. OnBarFillChanged
		/// writes it to BarFill or Fill, depending on the type.
		/// </summary>
		private FillControl barFillControl = new FillControl();
		private BevelEditor topBevelControl = new BevelEditor();
		private BevelEditor bottomBevelControl = new BevelEditor();
		private BorderControl upLineControl = new BorderControl();
		private BorderControl downLineControl = new BorderControl();
		private BorderControl surfaceBorderControl = new BorderControl();
		private FillControl surfaceFillControl = new FillControl();
		private BorderControl downBorderControl = new BorderControl();
		private BorderControl upBorderControl = new BorderControl();
		private FillControl downFillControl = new FillControl();
		private FillControl upFillControl = new FillControl();
		private BorderControl negativeBorderControl = new BorderControl();
		private BorderControl positiveBorderControl = new BorderControl();
		private FillControl negativeFillControl = new FillControl();
		private FillControl positiveFillControl = new FillControl();
		/// <summary>
		/// Edits the outline shared by pie, sunburst and treemap series. On a pie it is written to
		/// PieBorder, on the other two to Border.
		/// </summary>
		private BorderControl pieBorderControl = new BorderControl();
		private LabelOptionEditor labelOptionControl = new LabelOptionEditor();
		/// <summary>
		/// Edits the fill shared by pie, sunburst and treemap series. On a pie it is written to
		/// PieFill, on the other two to Fill.
		/// </summary>
		private FillControl pieFillControl = new FillControl();
		private CompositeSeriesControl compositeControl = new CompositeSeriesControl();
		private ShapeOptions shapeControl = new ShapeOptions();
		/// <summary>
		/// Each bordered panel wraps one editor through AddPropertyPanel, under the same string
		/// that appears in propertyList. ShowPanel later receives that string and brings the panel
		/// forward.
		/// </summary>
		private BorderedPanel generalPanel = new BorderedPanel();
		private BorderedPanel dropLinesPanel = new BorderedPanel();
		private BorderedPanel lineBorderPanel = new BorderedPanel();
		private BorderedPanel lineFillPanel = new BorderedPanel();
		private BorderedPanel pointBorderPanel = new BorderedPanel();
		private BorderedPanel pointFillPanel = new BorderedPanel();
		private BorderedPanel pointMarkerPanel = new BorderedPanel();
		private BorderedPanel areaBorderPanel = new BorderedPanel();
		private BorderedPanel areaFillPanel = new BorderedPanel();
		/// <summary>
		/// Holds barBorderControl. Bar, high-low bar, waterfall and box-whisker series all register
		/// it under the Border name.
		/// </summary>
		private BorderedPanel borderPanel = new BorderedPanel();
		private BorderedPanel boxWhiskerPanel = new BorderedPanel();
		/// <summary>
		/// Holds barFillControl. Bar, high-low bar, waterfall and box-whisker series all register
		/// it under the Fill name.
		/// </summary>
		private BorderedPanel fillPanel = new BorderedPanel();
		private BorderedPanel topBevelPanel = new BorderedPanel();
		private BorderedPanel bottomBevelPanel = new BorderedPanel();
		private BorderedPanel upLinePanel = new BorderedPanel();
		private BorderedPanel downLinePanel = new BorderedPanel();
		private BorderedPanel surfaceBorderPanel = new BorderedPanel();
		private BorderedPanel surfaceFillPanel = new BorderedPanel();
		private BorderedPanel downBorderPanel = new BorderedPanel();
		private BorderedPanel upBorderPanel = new BorderedPanel();
		private BorderedPanel downFillPanel = new BorderedPanel();
		private BorderedPanel upFillPanel = new BorderedPanel();
		private BorderedPanel negativeBorderPanel = new BorderedPanel();
		private BorderedPanel negativeFillPanel = new BorderedPanel();
		private BorderedPanel positiveBorderPanel = new BorderedPanel();
		private BorderedPanel positiveFillPanel = new BorderedPanel();
		private BorderedPanel pieBorderPanel = new BorderedPanel();
		private BorderedPanel labelOptionPanel = new BorderedPanel();
		/// <summary>
		/// Holds pieFillControl. Pie series register it as PieFill, while sunburst and treemap
		/// series register it under the plain Fill name.
		/// </summary>
		private BorderedPanel pieFillPanel = new BorderedPanel();
		private BorderedPanel compositePanel = new BorderedPanel();
		private BorderedPanel shapePanel = new BorderedPanel();


		/// <summary>
		/// Builds the dialog for a standalone series, with no composite parent. The base
		/// constructor receives the model and view type before any of the steps below run.
		/// </summary>
		public FormatSeries(ChartModel chartModel, ChartViewType viewType, Series series)
			: base(chartModel, viewType)
		{
			// Stored first because InitializeFormatDialog and every later step read the series'
			// runtime type from this field.
			targetSeries = series;

			// Fills propertyList and registers panels for the series' type, then loads the editors
			// with the series' current values.
			InitializeFormatDialog();
			// Applies the 2D rule to the bevel and line-fill panels. Here it runs before the
			// editor handlers are attached.
			UpdatePanelStates();
			// Wires each editor's change event to the handler that writes the value back into
			// targetSeries. This runs only once per instance, so no handler is doubled.
			AttachControlHandlers();

			// The list stays empty when targetSeries is null or matches no Init branch. Setting
			// SelectedIndex on an empty list would throw, hence the count check.
			if (propertyList.Items.Count > 0)
			{
				// Selects the first page added by the Init method. For example, this is General
				// for a bar series, BoxWhisker for a box-whisker series and SurfaceFill for an XYZ
				// surface series.
				propertyList.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Builds the dialog for a series that sits inside a composite parent. Supplying the parent
		/// lets InitBarSeries, InitLineSeries, InitPointSeries, InitAreaSeries and
		/// InitBoxWhiskerSeries add the stacked or clustered page.
		/// </summary>
		public FormatSeries(ChartModel chartModel, ChartViewType viewType, ICompositeSeries compositeSeries, Series series)
			: base(chartModel, viewType)
		{
			targetSeries = series;
			// Must be set before InitializeFormatDialog runs, because the Init methods test this
			// field while they build the list.
			parentSeries = compositeSeries;

			// Same initialization as the other constructor, except that here the handlers are
			// attached before UpdatePanelStates runs.
			InitializeFormatDialog();
			AttachControlHandlers();
			UpdatePanelStates();

			// Selects the first page when the Init method added any. For an area series with a
			// parent this is DropLinesLine, because General is left out in that case.
			if (propertyList.Items.Count > 0)
			{
				propertyList.SelectedIndex = 0;
			}
		}

		
		/// <summary>
		/// Writes the point-fill editor's value into whichever of ten point-capable series types
		/// targetSeries is. The types are tested in order, and the first match assigns PointFill
		/// and returns. Any other type, such as a bar series, is left untouched.
		/// </summary>
		void OnPointFillChanged(object sender, EventArgs e)
		{
			if (targetSeries is LineSeries)
			{
				LineSeries lineSeries = (LineSeries)targetSeries;
				lineSeries.PointFill = pointFillControl.CurrentFill;
				return;
			}
			else if (targetSeries is PointSeries)
			{
				PointSeries pointSeries = (PointSeries)targetSeries;
				pointSeries.PointFill = pointFillControl.CurrentFill;
				return;
			}
			else if (targetSeries is XYPointSeries)
			{
				XYPointSeries xyPointSeries = (XYPointSeries)targetSeries;
				xyPointSeries.PointFill = pointFillControl.CurrentFill;
				return;
			}
			else if (targetSeries is XYLineSeries)
			{
				XYLineSeries xyLineSeries = (XYLineSeries)targetSeries;
				xyLineSeries.PointFill = pointFillControl.CurrentFill;
				return;
			}
			else if (targetSeries is XYZPointSeries)
			{
				XYZPointSeries xyzPointSeries = (XYZPointSeries)targetSeries;
				xyzPointSeries.PointFill = pointFillControl.CurrentFill;
				return;
			}
			else if (targetSeries is XYZLineSeries)
			{
				XYZLineSeries xyzLineSeries = (XYZLineSeries)targetSeries;
				xyzLineSeries.PointFill = pointFillControl.CurrentFill;
				return;
			}
			else if (targetSeries is PolarPointSeries)
			{
				PolarPointSeries polarPointSeries = (PolarPointSeries)targetSeries;
				polarPointSeries.PointFill = pointFillControl.CurrentFill;
				return;
			}
			else if (targetSeries is PolarLineSeries)
			{
				PolarLineSeries polarLineSeries = (PolarLineSeries)targetSeries;
				polarLineSeries.PointFill = pointFillControl.CurrentFill;
				return;
			}
			else if (targetSeries is RadarPointSeries)
			{
				RadarPointSeries radarPointSeries = (RadarPointSeries)targetSeries;
				radarPointSeries.PointFill = pointFillControl.CurrentFill;
				return;
			}
			else
			{
				// The final test is nested in the else branch, so a non-matching series reaches
				// the same return without any assignment.
				if (targetSeries is RadarLineSeries)
				{
					RadarLineSeries radarLineSeries = (RadarLineSeries)targetSeries;
					radarLineSeries.PointFill = pointFillControl.CurrentFill;
				}
				return;
			}
		}

		
		/// <summary>
		/// Writes the line-fill editor's value into line, XY line, polar line or radar line series.
		/// XYZ line series have no LineFill, so their edits reach no property here. In 2D views
		/// UpdatePanelStates disables the panel that hosts this editor.
		/// </summary>
		void OnLineFillChanged(object sender, EventArgs e)
		{
			if (targetSeries is LineSeries)
			{
				LineSeries lineSeries = (LineSeries)targetSeries;
				lineSeries.LineFill = lineFillControl.CurrentFill;
				return;
			}
			else if (targetSeries is XYLineSeries)
			{
				XYLineSeries xyLineSeries = (XYLineSeries)targetSeries;
				xyLineSeries.LineFill = lineFillControl.CurrentFill;
				return;
			}
			else if (targetSeries is PolarLineSeries)
			{
				PolarLineSeries polarLineSeries = (PolarLineSeries)targetSeries;
				polarLineSeries.LineFill = lineFillControl.CurrentFill;
				return;
			}
			else
			{
				if (targetSeries is RadarLineSeries)
				{
					RadarLineSeries radarLineSeries = (RadarLineSeries)targetSeries;
					radarLineSeries.LineFill = lineFillControl.CurrentFill;
				}
				return;
			}
		}

		/// <summary>
		/// Both line-border editors raise this handler, and the series type decides which editor is
		/// read. For example, a LineSeries takes lineBorderControl.CurrentLine, while an
		/// XYZLineSeries takes lineControl.Line. In each case that is the editor its Init method
		/// registered for the LineBorder page.
		/// </summary>
		void OnLineBorderChanged(object sender, EventArgs e)
		{
			if (targetSeries is LineSeries)
			{
				LineSeries lineSeries = (LineSeries)targetSeries;
				lineSeries.LineBorder = lineBorderControl.CurrentLine;
				return;
			}
			else if (targetSeries is HighLowCloseSeries)
			{
				HighLowCloseSeries highLowCloseSeries = (HighLowCloseSeries)targetSeries;
				// High-low-close series register lineControl under LineBorder, so the value comes
				// from that control and goes into the series' Line property, not LineBorder.
				highLowCloseSeries.Line = lineControl.Line;
				return;
			}
			else if (targetSeries is XYLineSeries)
			{
				XYLineSeries xyLineSeries = (XYLineSeries)targetSeries;
				xyLineSeries.LineBorder = lineBorderControl.CurrentLine;
				return;
			}
			else if (targetSeries is XYZLineSeries)
			{
				XYZLineSeries xyzLineSeries = (XYZLineSeries)targetSeries;
				// XYZ line series also use lineControl, the plain BorderControl, and store the
				// result in LineBorder.
				xyzLineSeries.LineBorder = lineControl.Line;
				return;
			}
			else if (targetSeries is PolarLineSeries)
			{
				PolarLineSeries polarLineSeries = (PolarLineSeries)targetSeries;
				polarLineSeries.LineBorder = lineBorderControl.CurrentLine;
				return;
			}
			else
			{
				if (targetSeries is RadarLineSeries)
				{
					RadarLineSeries radarLineSeries = (RadarLineSeries)targetSeries;
					radarLineSeries.LineBorder = lineBorderControl.CurrentLine;
				}
				return;
			}
		}

		/// <summary>
		/// Same ten-type dispatch as the point-fill handler, but it assigns PointBorder from
		/// pointBorderControl.Line. Types outside the list ignore the edit.
		/// </summary>
		void OnPointBorderChanged(object sender, EventArgs e)
		{
			if (targetSeries is LineSeries)
			{
				LineSeries lineSeries = (LineSeries)targetSeries;
				lineSeries.PointBorder = pointBorderControl.Line;
				return;
			}
			else if (targetSeries is PointSeries)
			{
				PointSeries pointSeries = (PointSeries)targetSeries;
				pointSeries.PointBorder = pointBorderControl.Line;
				return;
			}
			else if (targetSeries is XYPointSeries)
			{
				XYPointSeries xyPointSeries = (XYPointSeries)targetSeries;
				xyPointSeries.PointBorder = pointBorderControl.Line;
				return;
			}
			else if (targetSeries is XYLineSeries)
			{
				XYLineSeries xyLineSeries = (XYLineSeries)targetSeries;
				xyLineSeries.PointBorder = pointBorderControl.Line;
				return;
			}
			else if (targetSeries is XYZPointSeries)
			{
				XYZPointSeries xyzPointSeries = (XYZPointSeries)targetSeries;
				xyzPointSeries.PointBorder = pointBorderControl.Line;
				return;
			}
			else if (targetSeries is XYZLineSeries)
			{
				XYZLineSeries xyzLineSeries = (XYZLineSeries)targetSeries;
				xyzLineSeries.PointBorder = pointBorderControl.Line;
				return;
			}
			else if (targetSeries is PolarPointSeries)
			{
				PolarPointSeries polarPointSeries = (PolarPointSeries)targetSeries;
				polarPointSeries.PointBorder = pointBorderControl.Line;
				return;
			}
			else if (targetSeries is PolarLineSeries)
			{
				PolarLineSeries polarLineSeries = (PolarLineSeries)targetSeries;
				polarLineSeries.PointBorder = pointBorderControl.Line;
				return;
			}
			else if (targetSeries is RadarPointSeries)
			{
				RadarPointSeries radarPointSeries = (RadarPointSeries)targetSeries;
				radarPointSeries.PointBorder = pointBorderControl.Line;
				return;
			}
			else
			{
				if (targetSeries is RadarLineSeries)
				{
					RadarLineSeries radarLineSeries = (RadarLineSeries)targetSeries;
					radarLineSeries.PointBorder = pointBorderControl.Line;
				}
				return;
			}
		}

		
		/// <summary>
		/// Writes the area-border editor's value into area, high-low area, polar area or radar area
		/// series, all through the AreaBorder property.
		/// </summary>
		void OnAreaBorderChanged(object sender, EventArgs e)
		{
			if (targetSeries is AreaSeries)
			{
				AreaSeries areaSeries = (AreaSeries)targetSeries;
				areaSeries.AreaBorder = areaBorderControl.Line;
				return;
			}
			else if (targetSeries is HighLowAreaSeries)
			{
				HighLowAreaSeries highLowAreaSeries = (HighLowAreaSeries)targetSeries;
				highLowAreaSeries.AreaBorder = areaBorderControl.Line;
				return;
			}
			else if (targetSeries is PolarAreaSeries)
			{
				PolarAreaSeries polarAreaSeries = (PolarAreaSeries)targetSeries;
				polarAreaSeries.AreaBorder = areaBorderControl.Line;
				return;
			}
			else
			{
				if (targetSeries is RadarAreaSeries)
				{
					RadarAreaSeries radarAreaSeries = (RadarAreaSeries)targetSeries;
					radarAreaSeries.AreaBorder = areaBorderControl.Line;
				}
				return;
			}
		}

		/// <summary>
		/// Copies the marker editor's CurrentMarker into PointMarker for the same ten series types
		/// handled by the point fill and border handlers.
		/// </summary>
		void OnPointMarkerChanged(object sender, EventArgs e)
		{
			if (targetSeries is LineSeries)
			{
				LineSeries lineSeries = (LineSeries)targetSeries;
				lineSeries.PointMarker = pointMarkerControl.CurrentMarker;
				return;
			}
			else if (targetSeries is PointSeries)
			{
				PointSeries pointSeries = (PointSeries)targetSeries;
				pointSeries.PointMarker = pointMarkerControl.CurrentMarker;
				return;
			}
			else if (targetSeries is XYPointSeries)
			{
				XYPointSeries xyPointSeries = (XYPointSeries)targetSeries;
				xyPointSeries.PointMarker = pointMarkerControl.CurrentMarker;
				return;
			}
			else if (targetSeries is XYLineSeries)
			{
				XYLineSeries xyLineSeries = (XYLineSeries)targetSeries;
				xyLineSeries.PointMarker = pointMarkerControl.CurrentMarker;
				return;
			}
			else if (targetSeries is XYZPointSeries)
			{
				XYZPointSeries xyzPointSeries = (XYZPointSeries)targetSeries;
				xyzPointSeries.PointMarker = pointMarkerControl.CurrentMarker;
				return;
			}
			else if (targetSeries is XYZLineSeries)
			{
				XYZLineSeries xyzLineSeries = (XYZLineSeries)targetSeries;
				xyzLineSeries.PointMarker = pointMarkerControl.CurrentMarker;
				return;
			}
			else if (targetSeries is PolarPointSeries)
			{
				PolarPointSeries polarPointSeries = (PolarPointSeries)targetSeries;
				polarPointSeries.PointMarker = pointMarkerControl.CurrentMarker;
				return;
			}
			else if (targetSeries is PolarLineSeries)
			{
				PolarLineSeries polarLineSeries = (PolarLineSeries)targetSeries;
				polarLineSeries.PointMarker = pointMarkerControl.CurrentMarker;
				return;
			}
			else if (targetSeries is RadarPointSeries)
			{
				RadarPointSeries radarPointSeries = (RadarPointSeries)targetSeries;
				radarPointSeries.PointMarker = pointMarkerControl.CurrentMarker;
				return;
			}
			else
			{
				if (targetSeries is RadarLineSeries)
				{
					RadarLineSeries radarLineSeries = (RadarLineSeries)targetSeries;
					radarLineSeries.PointMarker = pointMarkerControl.CurrentMarker;
				}
				return;
			}
		}

		
		/// <summary>
		/// Writes the bar-border editor's value into the four bar-like types. Bar and high-low bar
		/// series store it in BarBorder, while waterfall and box-whisker series store it in Border.
		/// </summary>
		void OnBarBorderChanged(object sender, EventArgs e)
		{
			if (targetSeries is BarSeries)
			{
				BarSeries barSeries = (BarSeries)targetSeries;
				barSeries.BarBorder = barBorderControl.Line;
				return;
			}
			else if (targetSeries is WaterfallSeries)
			{
				WaterfallSeries waterfallSeries = (WaterfallSeries)targetSeries;
				waterfallSeries.Border = barBorderControl.Line;
				return;
			}
			else if (targetSeries is HighLowBarSeries)
			{
				HighLowBarSeries highLowBarSeries = (HighLowBarSeries)targetSeries;
				highLowBarSeries.BarBorder = barBorderControl.Line;
				return;
			}
			else
			{
				if (targetSeries is BoxWhiskerSeries)
				{
					BoxWhiskerSeries boxWhiskerSeries = (BoxWhiskerSeries)targetSeries;
					boxWhiskerSeries.Border = barBorderControl.Line;
				}
				return;
			}
		}

		/// <summary>
		/// Writes the area-fill editor's value into AreaFill for area, high-low area, polar area or
		/// radar area series.
		/// </summary>
		void OnAreaFillChanged(object sender, EventArgs e)
		{
			if (targetSeries is AreaSeries)
			{
				AreaSeries areaSeries = (AreaSeries)targetSeries;
				areaSeries.AreaFill = areaFillControl.CurrentFill;
				return;
			}
			else if (targetSeries is HighLowAreaSeries)
			{
				HighLowAreaSeries highLowAreaSeries = (HighLowAreaSeries)targetSeries;
				highLowAreaSeries.AreaFill = areaFillControl.CurrentFill;
				return;
			}
			else if (targetSeries is PolarAreaSeries)
			{
				PolarAreaSeries polarAreaSeries = (PolarAreaSeries)targetSeries;
				polarAreaSeries.AreaFill = areaFillControl.CurrentFill;
				return;
			}
			else
			{
				if (targetSeries is RadarAreaSeries)
				{
					RadarAreaSeries radarAreaSeries = (RadarAreaSeries)targetSeries;
					radarAreaSeries.AreaFill = areaFillControl.CurrentFill;
				}
				return;
			}
		}

		
		/// <summary>
		/// Copies the top-bevel editor's Bevel into bar, high-low bar or pie series. Waterfall
		/// series register this panel but are not written here.
		/// </summary>
		void OnTopBevelChanged(object sender, EventArgs e)
		{
			if (targetSeries is BarSeries)
			{
				BarSeries barSeries = (BarSeries)targetSeries;
				barSeries.TopBevel = topBevelControl.Bevel;
				return;
			}
			else if (targetSeries is HighLowBarSeries)
			{
				HighLowBarSeries highLowBarSeries = (HighLowBarSeries)targetSeries;
				highLowBarSeries.TopBevel = topBevelControl.Bevel;
				return;
			}
			else
			{
				if (targetSeries is PieSeries)
				{
					PieSeries pieSeries = (PieSeries)targetSeries;
					pieSeries.TopBevel = topBevelControl.Bevel;
				}
				return;
			}
		}

		/// <summary>
		/// Writes the bar-fill editor's value into the bar-like types. Bar and high-low bar use
		/// BarFill, while waterfall and box-whisker use Fill.
		/// </summary>
		void OnBarFillChanged(object sender, EventArgs e)
		{
			if (targetSeries is BarSeries)
			{
				BarSeries barSeries = (BarSeries)targetSeries;
				barSeries.BarFill = barFillControl.CurrentFill;
				return;
			}
			else if (targetSeries is WaterfallSeries)
			{
				WaterfallSeries waterfallSeries = (WaterfallSeries)targetSeries;
				waterfallSeries.Fill = barFillControl.CurrentFill;
				return;
			}
			else if (targetSeries is HighLowBarSeries)
			{
				HighLowBarSeries highLowBarSeries = (HighLowBarSeries)targetSeries;
				highLowBarSeries.BarFill = barFillControl.CurrentFill;
				return;
			}
			else
			{
				if (targetSeries is BoxWhiskerSeries)
				{
					BoxWhiskerSeries boxWhiskerSeries = (BoxWhiskerSeries)targetSeries;
					boxWhiskerSeries.Fill = barFillControl.CurrentFill;
				}
				return;
			}
		}

		
		/// <summary>
		/// Only open-high-low-close series have an up line. Any other type makes this a no-op.
		/// </summary>
		void OnUpLineChanged(object sender, EventArgs e)
		{
			if (targetSeries is OpenHighLowCloseSeries)
			{
				OpenHighLowCloseSeries openHighLowCloseSeries = (OpenHighLowCloseSeries)targetSeries;
				openHighLowCloseSeries.UpLine = upLineControl.Line;
			}
		}

		
		/// <summary>
		/// Copies the bottom-bevel editor's Bevel into bar, high-low bar or pie series, in the same
		/// order as the top-bevel handler.
		/// </summary>
		void OnBottomBevelChanged(object sender, EventArgs e)
		{
			if (targetSeries is BarSeries)
			{
				BarSeries barSeries = (BarSeries)targetSeries;
				barSeries.BottomBevel = bottomBevelControl.Bevel;
				return;
			}
			else if (targetSeries is HighLowBarSeries)
			{
				HighLowBarSeries highLowBarSeries = (HighLowBarSeries)targetSeries;
				highLowBarSeries.BottomBevel = bottomBevelControl.Bevel;
				return;
			}
			else
			{
				if (targetSeries is PieSeries)
				{
					PieSeries pieSeries = (PieSeries)targetSeries;
					pieSeries.BottomBevel = bottomBevelControl.Bevel;
				}
				return;
			}
		}

		/// <summary>
		/// XYZ surface series keep their border in SurfaceLine, and the value is taken from
		/// surfaceBorderControl.Line.
		/// </summary>
		void OnSurfaceBorderChanged(object sender, EventArgs e)
		{
			if (targetSeries is XYZSurfaceSeries)
			{
				XYZSurfaceSeries xyzSurfaceSeries = (XYZSurfaceSeries)targetSeries;
				xyzSurfaceSeries.SurfaceLine = surfaceBorderControl.Line;
			}
		}

		/// <summary>
		/// Only open-high-low-close series have a down line.
		/// </summary>
		void OnDownLineChanged(object sender, EventArgs e)
		{
			if (targetSeries is OpenHighLowCloseSeries)
			{
				OpenHighLowCloseSeries openHighLowCloseSeries = (OpenHighLowCloseSeries)targetSeries;
				openHighLowCloseSeries.DownLine = downLineControl.Line;
			}
		}

		/// <summary>
		/// Candlestick down border. The other candlestick handlers follow the same single-type
		/// pattern for up border and for up and down fill.
		/// </summary>
		void OnDownBorderChanged(object sender, EventArgs e)
		{
			if (targetSeries is CandlestickSeries)
			{
				CandlestickSeries candlestickSeries = (CandlestickSeries)targetSeries;
				candlestickSeries.DownBorder = downBorderControl.Line;
			}
		}

		
		/// <summary>
		/// XYZ surface fill, taken from surfaceFillControl.CurrentFill.
		/// </summary>
		void OnSurfaceFillChanged(object sender, EventArgs e)
		{
			if (targetSeries is XYZSurfaceSeries)
			{
				XYZSurfaceSeries xyzSurfaceSeries = (XYZSurfaceSeries)targetSeries;
				xyzSurfaceSeries.SurfaceFill = surfaceFillControl.CurrentFill;
			}
		}

		
		/// <summary>
		/// Bubble series keep separate outlines and fills for negative and positive values. This
		/// handler writes only the negative outline.
		/// </summary>
		void OnNegativeBorderChanged(object sender, EventArgs e)
		{
			if (targetSeries is XYBubbleSeries)
			{
				XYBubbleSeries xyBubbleSeries = (XYBubbleSeries)targetSeries;
				xyBubbleSeries.NegativeBorder = negativeBorderControl.Line;
			}
		}

		/// <summary>
		/// Candlestick down fill.
		/// </summary>
		void OnDownFillChanged(object sender, EventArgs e)
		{
			if (targetSeries is CandlestickSeries)
			{
				CandlestickSeries candlestickSeries = (CandlestickSeries)targetSeries;
				candlestickSeries.DownFill = downFillControl.CurrentFill;
			}
		}

		/// <summary>
		/// Candlestick up border.
		/// </summary>
		void OnUpBorderChanged(object sender, EventArgs e)
		{
			if (targetSeries is CandlestickSeries)
			{
				CandlestickSeries candlestickSeries = (CandlestickSeries)targetSeries;
				candlestickSeries.UpBorder = upBorderControl.Line;
			}
		}

		/// <summary>
		/// Candlestick up fill.
		/// </summary>
		void OnUpFillChanged(object sender, EventArgs e)
		{
			if (targetSeries is CandlestickSeries)
			{
				CandlestickSeries candlestickSeries = (CandlestickSeries)targetSeries;
				candlestickSeries.UpFill = upFillControl.CurrentFill;
			}
		}

		/// <summary>
		/// Unlike the other handlers, these are three independent if statements rather than an else
		/// chain, so all three type tests run on every call. A pie writes PieBorder, while sunburst
		/// and treemap series write Border.
		/// </summary>
		void OnPieBorderChanged(object sender, EventArgs e)
		{
			if (targetSeries is PieSeries)
			{
				PieSeries pieSeries = (PieSeries)targetSeries;
				pieSeries.PieBorder = pieBorderControl.Line;
			}
			if (targetSeries is SunburstSeries)
			{
				SunburstSeries sunburstSeries = (SunburstSeries)targetSeries;
				sunburstSeries.Border = pieBorderControl.Line;
			}
			if (targetSeries is TreemapSeries)
			{
				TreemapSeries treemapSeries = (TreemapSeries)targetSeries;
				treemapSeries.Border = pieBorderControl.Line;
			}
		}

	
		/// <summary>
		/// Positive-value fill for bubble series.
		/// </summary>
		private void OnPositiveFillChanged(object sender, EventArgs e)
		{
			if (targetSeries is XYBubbleSeries)
			{
				XYBubbleSeries xyBubbleSeries = (XYBubbleSeries)targetSeries;
				xyBubbleSeries.PositiveFill = positiveFillControl.CurrentFill;
			}
		}

		/// <summary>
		/// Negative-value fill for bubble series.
		/// </summary>
		void OnNegativeFillChanged(object sender, EventArgs e)
		{
			if (targetSeries is XYBubbleSeries)
			{
				XYBubbleSeries xyBubbleSeries = (XYBubbleSeries)targetSeries;
				xyBubbleSeries.NegativeFill = negativeFillControl.CurrentFill;
			}
		}

		/// <summary>
		/// Positive-value outline for bubble series.
		/// </summary>
		void OnPositiveBorderChanged(object sender, EventArgs e)
		{
			if (targetSeries is XYBubbleSeries)
			{
				XYBubbleSeries xyBubbleSeries = (XYBubbleSeries)targetSeries;
				xyBubbleSeries.PositiveBorder = positiveBorderControl.Line;
			}
		}

		/// <summary>
		/// Fill counterpart of OnPieBorderChanged. It runs three separate tests and writes PieFill
		/// for a pie or Fill for sunburst and treemap series.
		/// </summary>
		void OnPieFillChanged(object sender, EventArgs e)
		{
			if (targetSeries is PieSeries)
			{
				PieSeries pieSeries = (PieSeries)targetSeries;
				pieSeries.PieFill = pieFillControl.CurrentFill;
			}
			if (targetSeries is SunburstSeries)
			{
				SunburstSeries sunburstSeries = (SunburstSeries)targetSeries;
				sunburstSeries.Fill = pieFillControl.CurrentFill;
			}
			if (targetSeries is TreemapSeries)
			{
				TreemapSeries treemapSeries = (TreemapSeries)targetSeries;
				treemapSeries.Fill = pieFillControl.CurrentFill;
			}
		}

		/// <summary>
		/// Replaces the edited series reference with the one the drop-lines control reports. From
		/// then on, every handler, reload and list check works on that object.
		/// </summary>
		void OnDropLinesChanged(object sender, EventArgs e)
		{
			targetSeries = dropLinesControl.TargetSeries;
		}

		/// <summary>
		/// Shows the panel whose registered name equals the selected list text. With no series the
		/// list is empty and nothing is shown.
		/// </summary>
		protected override void OnPropertySelectedChanged(EventArgs e)
		{
			if (targetSeries != null)
			{
				// ToString is used because the list holds strings, plus one General resource
				// object inserted by InitAreaSeries. Either way the text matches the name passed
				// to AddPropertyPanel.
				string text = propertyList.SelectedItem.ToString();
				ShowPanel(text);
				return;
			}
		}

		/// <summary>
		/// Subscribes the dialog to each editor's change event. Run it once per instance, because a
		/// second call would make every edit write twice.
		/// </summary>
		private void AttachControlHandlers()
		{
			// The drop-lines control does not write a property through this dialog. Its Changed
			// event only swaps targetSeries.
			dropLinesControl.Changed += new EventHandler(OnDropLinesChanged);
			
			// Both line-border editors share one handler, and that handler picks the control to
			// read by series type.
			lineControl.LineChanged += new EventHandler(OnLineBorderChanged);
			lineBorderControl.LineChanged += new EventHandler(OnLineBorderChanged);
			
			lineFillControl.FillChanged += new EventHandler(OnLineFillChanged);
			pointBorderControl.LineChanged += new EventHandler(OnPointBorderChanged);
			pointFillControl.FillChanged += new EventHandler(OnPointFillChanged);
			pointMarkerControl.MarkerChanged += new EventHandler(OnPointMarkerChanged);
			areaBorderControl.LineChanged += new EventHandler(OnAreaBorderChanged);
			areaFillControl.FillChanged += new EventHandler(OnAreaFillChanged);
			barBorderControl.LineChanged += new EventHandler(OnBarBorderChanged);
			barFillControl.FillChanged += new EventHandler(OnBarFillChanged);
			topBevelControl.BevelChanged += new EventHandler(OnTopBevelChanged);
			bottomBevelControl.BevelChanged += new EventHandler(OnBottomBevelChanged);
			upLineControl.LineChanged += new EventHandler(OnUpLineChanged);
			downLineControl.LineChanged += new EventHandler(OnDownLineChanged);
			surfaceBorderControl.LineChanged += new EventHandler(OnSurfaceBorderChanged);
			surfaceFillControl.FillChanged += new EventHandler(OnSurfaceFillChanged);
			downBorderControl.LineChanged += new EventHandler(OnDownBorderChanged);
			upBorderControl.LineChanged += new EventHandler(OnUpBorderChanged);
			downFillControl.FillChanged += new EventHandler(OnDownFillChanged);
			upFillControl.FillChanged += new EventHandler(OnUpFillChanged);
			negativeBorderControl.LineChanged += new EventHandler(OnNegativeBorderChanged);
			positiveBorderControl.LineChanged += new EventHandler(OnPositiveBorderChanged);
			negativeFillControl.FillChanged += new EventHandler(OnNegativeFillChanged);
			positiveFillControl.FillChanged += new EventHandler(OnPositiveFillChanged);
			pieBorderControl.LineChanged += new EventHandler(OnPieBorderChanged);
			// The label-option editor raises ValueChanged rather than a Fill or Line event. Only
			// treemap series react to it.
			labelOptionControl.ValueChanged += new EventHandler(OnLabelOptionChanged);
			pieFillControl.FillChanged += new EventHandler(OnPieFillChanged);
		}

	
		/// <summary>
		/// Copies the label-option editor's Option into a treemap series. Every other type ignores
		/// it.
		/// </summary>
		private void OnLabelOptionChanged(object sender, EventArgs e)
		{
			if (targetSeries is TreemapSeries)
			{
				TreemapSeries treemapSeries = (TreemapSeries)targetSeries;
				treemapSeries.LabelOption = labelOptionControl.Option;
			}
		}

		/// <summary>
		/// Picks exactly one Init method by runtime type. The tests run in the order written, and
		/// the first match returns, so a series passing two of these is handled by the earlier
		/// branch. A null series, or a type matching none of the tests, leaves the list and panels
		/// untouched.
		/// </summary>
		protected override void InitializeFormatDialog()
		{
			if (targetSeries != null)
			{
				if (targetSeries is WaterfallSeries)
				{
					InitWaterfallSeries();
					return;
				}
				
				if (targetSeries is BoxWhiskerSeries)
				{
					InitBoxWhiskerSeries();
					return;
				}
				
				if (targetSeries is PointSeries)
				{
					InitPointSeries();
					return;
				}
				
				// High-low bar is tested before plain bar. The two Init methods differ in what
				// they pass to generalControl and in composite handling, so this order decides
				// which one runs.
				if (targetSeries is HighLowBarSeries)
				{
					InitHighLowBarSeries();
					return;
				}
				
				if (targetSeries is BarSeries)
				{
					InitBarSeries();
					return;
				}
				
				if (targetSeries is LineSeries)
				{
					InitLineSeries();
					return;
				}
				
				if (targetSeries is PieSeries)
				{
					InitPieSeries();
					return;
				}
				
				if (targetSeries is SunburstSeries)
				{
					InitSunburstSeries();
					return;
				}
				
				if (targetSeries is TreemapSeries)
				{
					InitTreemapSeries();
					return;
				}
				
				if (targetSeries is AreaSeries)
				{
					InitAreaSeries();
					return;
				}
				
				if (targetSeries is HighLowAreaSeries)
				{
					InitHighLowAreaSeries();
					return;
				}
				
				if (targetSeries is XYLineSeries)
				{
					InitXYLineSeries();
					return;
				}
				
				if (targetSeries is XYPointSeries)
				{
					InitXYPointSeries();
					return;
				}
				
				if (targetSeries is XYBubbleSeries)
				{
					InitXYBubbleSeries();
					return;
				}
				
				if (targetSeries is XYZLineSeries)
				{
					InitXYZLineSeries();
					return;
				}
				
				if (targetSeries is XYZPointSeries)
				{
					InitXYZPointSeries();
					return;
				}
				
				if (targetSeries is XYZSurfaceSeries)
				{
					InitXYZSurfaceSeries();
					return;
				}
				
				if (targetSeries is HighLowCloseSeries)
				{
					InitHighLowCloseSeries();
					return;
				}
				
				if (targetSeries is OpenHighLowCloseSeries)
				{
					InitOpenHighLowCloseSeries();
					return;
				}
				
				if (targetSeries is CandlestickSeries)
				{
					InitCandlestickSeries();
					return;
				}
				
				if (targetSeries is PolarLineSeries)
				{
					InitPolarLineSeries();
					return;
				}
				
				if (targetSeries is PolarPointSeries)
				{
					InitPolarPointSeries();
					return;
				}
				
				if (targetSeries is PolarAreaSeries)
				{
					InitPolarAreaSeries();
					return;
				}
				
				if (targetSeries is RadarLineSeries)
				{
					InitRadarLineSeries();
					return;
				}
				
				if (targetSeries is RadarPointSeries)
				{
					InitRadarPointSeries();
					return;
				}
				
				if (targetSeries is RadarAreaSeries)
				{
					InitRadarAreaSeries();
					return;
				}
				
				// This is the last branch, so it needs no return. Nothing follows it inside the
				// method.
				if (targetSeries is StackedLineSeries)
				{
					InitStackedLineSeries();
				}
			}
		}

	
		/// <summary>
		/// Sets up a waterfall series with General, Fill and Border pages. Its values live in the
		/// Fill and Border properties rather than BarFill and BarBorder.
		/// </summary>
		private void InitWaterfallSeries()
		{
			Text = DefaultResources.FormatWaterSeries.ToString();
			
			if (!panelsInitialized)
			{
				propertyList.Items.AddRange(
					new string[]
					{
							DefaultResources.General.ToString(),
							DefaultResources.Fill.ToString(),
							DefaultResources.Border.ToString()
					}
				);
				
				AddPropertyPanel(generalPanel, generalControl, DefaultResources.General.ToString());
				// The bevel panels are registered but have no list entry here. Selecting a page
				// from the list therefore never shows them for a waterfall.
				AddPropertyPanel(bottomBevelPanel, bottomBevelControl, DefaultResources.BottomBevel.ToString());
				AddPropertyPanel(topBevelPanel, topBevelControl, DefaultResources.TopBevel.ToString());
				AddPropertyPanel(fillPanel, barFillControl, DefaultResources.Fill.ToString());
				AddPropertyPanel(borderPanel, barBorderControl, DefaultResources.Border.ToString());
				panelsInitialized = true;
			}

			WaterfallSeries waterfallSeries = (WaterfallSeries)targetSeries;

			// isComposite is never set in this method, so it is passed as false unless an earlier
			// run on another type set it.
			generalControl.LoadSeries(waterfallSeries, isComposite, ViewType);
			barFillControl.LoadFill(waterfallSeries.Fill);
			barBorderControl.LoadLine(waterfallSeries.Border);
		}

	
		/// <summary>
		/// Sets up a high-low bar series with the same six pages as a plain bar, but it never
		/// checks for a composite parent.
		/// </summary>
		private void InitHighLowBarSeries()
		{
			Text = DefaultResources.FormatHighLowBarSeries;

			if (!panelsInitialized)
			{
				propertyList.Items.AddRange(
					new string[]
					{
						DefaultResources.General.ToString(),
						DefaultResources.Shape.ToString(),
						DefaultResources.TopBevel.ToString(),
						DefaultResources.BottomBevel.ToString(),
						DefaultResources.Fill.ToString(),
						DefaultResources.Border.ToString()
					}
				);

				AddPropertyPanel(generalPanel, generalControl, DefaultResources.General.ToString());
				AddPropertyPanel(shapePanel, shapeControl, DefaultResources.Shape.ToString());
				AddPropertyPanel(bottomBevelPanel, bottomBevelControl, DefaultResources.BottomBevel.ToString());
				AddPropertyPanel(topBevelPanel, topBevelControl, DefaultResources.TopBevel.ToString());
				AddPropertyPanel(fillPanel, barFillControl, DefaultResources.Fill.ToString());
				AddPropertyPanel(borderPanel, barBorderControl, DefaultResources.Border.ToString());
				panelsInitialized = true;
			}

			HighLowBarSeries highLowBarSeries = (HighLowBarSeries)targetSeries;
			// Passes a literal false rather than isComposite, because high-low bars get no
			// composite page.
			generalControl.LoadSeries(highLowBarSeries, false, ViewType);
			shapeControl.LoadSeries(highLowBarSeries);
			bottomBevelControl.SetBevel(highLowBarSeries.BottomBevel);
			topBevelControl.SetBevel(highLowBarSeries.TopBevel);
			barFillControl.LoadFill(highLowBarSeries.BarFill);
			barBorderControl.LoadLine(highLowBarSeries.BarBorder);
		}

	
		/// <summary>
		/// Sets up a box-whisker series. There is no General page, so BoxWhisker comes first and is
		/// what the constructor selects.
		/// </summary>
		private void InitBoxWhiskerSeries()
		{
			Text = DefaultResources.FormatBoxWhiskerSeries;
			
			if (!panelsInitialized)
			{
				propertyList.Items.AddRange(
					new string[]
					{
						DefaultResources.BoxWhisker.ToString(),
						DefaultResources.Fill.ToString(),
						DefaultResources.Border.ToString()
					}
				);
				
				AddPropertyPanel(fillPanel, barFillControl, DefaultResources.Fill.ToString());
				AddPropertyPanel(borderPanel, barBorderControl, DefaultResources.Border.ToString());
				AddPropertyPanel(boxWhiskerPanel, boxWhiskerControl, DefaultResources.BoxWhisker.ToString());

				// Any parent marks the series as composite. The clustered page is added only when
				// that parent is a ClusteredBoxWhiskerSeries.
				if (parentSeries != null)
				{
					if (parentSeries is ClusteredBoxWhiskerSeries)
					{
						propertyList.Items.Add(DefaultResources.BoxWhiskerClustered);
						AddPropertyPanel(compositePanel, compositeControl, DefaultResources.BoxWhiskerClustered);
						ClusteredBoxWhiskerSeries clusteredBoxWhiskerSeries = (ClusteredBoxWhiskerSeries)parentSeries;
						// compositeControl receives the parent, the view type and the page name
						// used for the composite page.
						compositeControl.LoadSeries(clusteredBoxWhiskerSeries, ViewType, DefaultResources.BoxWhiskerClustered);
					}

					isComposite = true;
				}

				panelsInitialized = true;
			}

			// The cast throws if targetSeries is not a BoxWhiskerSeries. The dispatcher reaches
			// this method only after that type test has passed.
			BoxWhiskerSeries boxWhiskerSeries = (BoxWhiskerSeries)targetSeries;
			barFillControl.LoadFill(boxWhiskerSeries.Fill);
			barBorderControl.LoadLine(boxWhiskerSeries.Border);
			boxWhiskerControl.LoadSeries(targetSeries as BoxWhiskerSeries);
		}

		/// <summary>
		/// Sets up a plain bar series with General, Shape, both bevels, Fill and Border. When a
		/// parent exists, it adds one composite page for a stacked or clustered parent.
		/// </summary>
		private void InitBarSeries()
		{
			Text = DefaultResources.FormatBarSeries;

			if (!panelsInitialized)
			{
				propertyList.Items.AddRange(
					new string[]
					{
						DefaultResources.General.ToString(),
						DefaultResources.Shape.ToString(),
						DefaultResources.TopBevel.ToString(),
						DefaultResources.BottomBevel.ToString(),
						DefaultResources.Fill.ToString(),
						DefaultResources.Border.ToString()
					}
				);

				AddPropertyPanel(generalPanel, generalControl, DefaultResources.General.ToString());
				AddPropertyPanel(shapePanel, shapeControl, DefaultResources.Shape.ToString());
				AddPropertyPanel(bottomBevelPanel, bottomBevelControl, DefaultResources.BottomBevel.ToString());
				AddPropertyPanel(topBevelPanel, topBevelControl, DefaultResources.TopBevel.ToString());
				AddPropertyPanel(fillPanel, barFillControl, DefaultResources.Fill.ToString());
				AddPropertyPanel(borderPanel, barBorderControl, DefaultResources.Border.ToString());
				// The stacked test comes first. With any other kind of parent, no page is added,
				// but isComposite still becomes true.
				if (parentSeries != null)
				{
					if (parentSeries is StackedBarSeries)
					{
						propertyList.Items.Add(DefaultResources.BarStacked);
						AddPropertyPanel(compositePanel, compositeControl, DefaultResources.BarStacked);
						StackedBarSeries stackedBarSeries = (StackedBarSeries)parentSeries;
						compositeControl.LoadSeries(stackedBarSeries, ViewType, DefaultResources.BarStacked);
					}
					else if (parentSeries is ClusteredBarSeries)
					{
						propertyList.Items.Add(DefaultResources.BarClustered);
						AddPropertyPanel(compositePanel, compositeControl, DefaultResources.BarClustered);
						ClusteredBarSeries clusteredBarSeries = (ClusteredBarSeries)parentSeries;
						compositeControl.LoadSeries(clusteredBarSeries, ViewType, DefaultResources.BarClustered);
					}

					isComposite = true;
				}

				panelsInitialized = true;
			}

			BarSeries barSeries = (BarSeries)targetSeries;
			// isComposite flows into the general editor here. For example, a bar opened from a
			// stacked bar parent loads with true, and a standalone bar loads with false.
			generalControl.LoadSeries(barSeries, isComposite, ViewType);
			bottomBevelControl.SetBevel(barSeries.BottomBevel);
			topBevelControl.SetBevel(barSeries.TopBevel);
			barFillControl.LoadFill(barSeries.BarFill);
			barBorderControl.LoadLine(barSeries.BarBorder);
			shapeControl.LoadSeries(barSeries);
		}

	
		/// <summary>
		/// Sets up a line series with General, drop lines, line fill and border, and point fill,
		/// border and marker pages.
		/// </summary>
		private void InitLineSeries()
		{
			Text = DefaultResources.FormatLineSeries;

			if (!panelsInitialized)
			{
				propertyList.Items.AddRange(
					new string[]
					{
						DefaultResources.General.ToString(),
						DefaultResources.DropLinesLine.ToString(),
						DefaultResources.LineFill.ToString(),
						DefaultResources.LineBorder.ToString(),
						DefaultResources.PointFill.ToString(),
						DefaultResources.PointBorder.ToString(),
						DefaultResources.PointMarker.ToString()
					}
				);

				AddPropertyPanel(generalPanel, generalControl, DefaultResources.General.ToString());
				AddPropertyPanel(dropLinesPanel, dropLinesControl, DefaultResources.DropLinesLine.ToString());
				AddPropertyPanel(lineBorderPanel, lineBorderControl, DefaultResources.LineBorder.ToString());
				AddPropertyPanel(lineFillPanel, lineFillControl, DefaultResources.LineFill.ToString());
				AddPropertyPanel(pointFillPanel, pointFillControl, DefaultResources.PointFill.ToString());
				AddPropertyPanel(pointBorderPanel, pointBorderControl, DefaultResources.PointBorder.ToString());
				AddPropertyPanel(pointMarkerPanel, pointMarkerControl, DefaultResources.PointMarker.ToString());
				panelsInitialized = true;
			}

			// This check sits outside the panelsInitialized block, so it runs on every reload. The
			// !isComposite test is what stops the stacked page from being appended again. For
			// example, the first call adds LineStacked and sets the flag, and each later call
			// skips the block.
			if (!isComposite && parentSeries != null && parentSeries is StackedLineSeries)
			{
				propertyList.Items.Add(DefaultResources.LineStacked);
				AddPropertyPanel(compositePanel, compositeControl, DefaultResources.LineStacked);
				StackedLineSeries stackedLineSeries = (StackedLineSeries)parentSeries;
				compositeControl.LoadSeries(stackedLineSeries, ViewType, DefaultResources.LineStacked);
				isComposite = true;
			}

			LineSeries lineSeries = (LineSeries)targetSeries;
			generalControl.LoadSeries(lineSeries, isComposite, ViewType);
			// The drop-lines control is bound to the whole series instead of being loaded with a
			// single value.
			dropLinesControl.Bind(lineSeries);
			// The line-border editor receives the whole line series here. The XY, polar and radar
			// variants pass only LineBorder through ShowLine.
			lineBorderControl.ShowLineSeries(lineSeries);
			lineFillControl.LoadFill(lineSeries.LineFill);
			pointBorderControl.LoadLine(lineSeries.PointBorder);
			pointFillControl.LoadFill(lineSeries.PointFill);
			pointMarkerControl.SetMarker(lineSeries.PointMarker);
		}

	
		/// <summary>
		/// Sets up a point series. Here the stacked-point page is added inside the one-time block,
		/// so no extra flag check is needed.
		/// </summary>
		private void InitPointSeries()
		{
			Text = DefaultResources.FormatPointSeries;

			if (!panelsInitialized)
			{
				propertyList.Items.AddRange(
					new string[]
					{
						DefaultResources.General.ToString(),
						DefaultResources.DropLinesLine.ToString(),
						DefaultResources.PointFill.ToString(),
						DefaultResources.PointBorder.ToString(),
						DefaultResources.PointMarker.ToString()
					}
				);

				AddPropertyPanel(generalPanel, generalControl, DefaultResources.General.ToString());
				AddPropertyPanel(dropLinesPanel, dropLinesControl, DefaultResources.DropLinesLine.ToString());
				AddPropertyPanel(pointFillPanel, pointFillControl, DefaultResources.PointFill.ToString());
				AddPropertyPanel(pointBorderPanel, pointBorderControl, DefaultResources.PointBorder.ToString());
				AddPropertyPanel(pointMarkerPanel, pointMarkerControl, DefaultResources.PointMarker.ToString());
				// The is test already fails on null, so the null check adds no second condition.
				if (parentSeries != null && parentSeries is StackedPointSeries)
				{
					propertyList.Items.Add(DefaultResources.PointStacked);
					AddPropertyPanel(compositePanel, compositeControl, DefaultResources.PointStacked);
					StackedPointSeries stackedPointSeries = (StackedPointSeries)parentSeries;
					compositeControl.LoadSeries(stackedPointSeries, ViewType, DefaultResources.PointStacked);
					isComposite = true;
				}
				panelsInitialized = true;
			}

			PointSeries pointSeries = (PointSeries)targetSeries;
			generalControl.LoadSeries(pointSeries, isComposite, ViewType);
			dropLinesControl.Bind(pointSeries);
			pointBorderControl.LoadLine(pointSeries.PointBorder);
			pointFillControl.LoadFill(pointSeries.PointFill);
			pointMarkerControl.SetMarker(pointSeries.PointMarker);
		}

	
		/// <summary>
		/// Sets up a pie series with General, both bevels, and pie fill and border. Both bevel
		/// panels are disabled in 2D views by UpdatePanelStates.
		/// </summary>
		private void InitPieSeries()
		{
			Text = DefaultResources.FormatPieSeries;

			if (!panelsInitialized)
			{
				propertyList.Items.AddRange(
					new string[]
					{
						DefaultResources.General.ToString(),
						DefaultResources.TopBevel.ToString(),
						DefaultResources.BottomBevel.ToString(),
						DefaultResources.PieFill.ToString(),
						DefaultResources.PieBorder.ToString()
					}
				);

				AddPropertyPanel(generalPanel, generalControl, DefaultResources.General.ToString());
				AddPropertyPanel(bottomBevelPanel, bottomBevelControl, DefaultResources.BottomBevel.ToString());
				AddPropertyPanel(topBevelPanel, topBevelControl, DefaultResources.TopBevel.ToString());
				AddPropertyPanel(pieFillPanel, pieFillControl, DefaultResources.PieFill.ToString());
				AddPropertyPanel(pieBorderPanel, pieBorderControl, DefaultResources.PieBorder.ToString());

				panelsInitialized = true;
			}

			PieSeries pieSeries = (PieSeries)targetSeries;
			// Pie series pass false for the composite flag because no parent is consulted.
			generalControl.LoadSeries(pieSeries, false, ViewType);
			bottomBevelControl.SetBevel(pieSeries.BottomBevel);
			topBevelControl.SetBevel(pieSeries.TopBevel);
			pieBorderControl.LoadLine(pieSeries.PieBorder);
			pieFillControl.LoadFill(pieSeries.PieFill);
		}

	
		/// <summary>
		/// Sets up a sunburst series with only Fill and Border pages. These reuse the pie fill and
		/// border controls, and the pie handlers write Fill and Border for this type.
		/// </summary>
		private void InitSunburstSeries()
		{
			Text = DefaultResources.FormatSunburstSeries;

			if (!panelsInitialized)
			{
				propertyList.Items.AddRange(
					new string[]
					{
						DefaultResources.Fill.ToString(),
						DefaultResources.Border.ToString()
					}
				);

				AddPropertyPanel(pieFillPanel, pieFillControl, DefaultResources.Fill.ToString());
				AddPropertyPanel(pieBorderPanel, pieBorderControl, DefaultResources.Border.ToString());

				panelsInitialized = true;
			}

			SunburstSeries sunburstSeries = (SunburstSeries)targetSeries;
			pieBorderControl.LoadLine(sunburstSeries.Border);
			pieFillControl.LoadFill(sunburstSeries.Fill);
		}

	
		/// <summary>
		/// Sets up a treemap series. Fill and Border reuse the pie controls, and LabelOption
		/// connects to OnLabelOptionChanged.
		/// </summary>
		private void InitTreemapSeries()
		{
			Text = DefaultResources.FormatTreemapSeries;

			if (!panelsInitialized)
			{
				propertyList.Items.AddRange(
					new string[]
					{
						DefaultResources.Fill.ToString(),
						DefaultResources.Border.ToString(),
						DefaultResources.LabelOption.ToString()
					}
				);

				AddPropertyPanel(pieFillPanel, pieFillControl, DefaultResources.Fill.ToString());
				AddPropertyPanel(pieBorderPanel, pieBorderControl, DefaultResources.Border.ToString());
				AddPropertyPanel(labelOptionPanel, labelOptionControl, DefaultResources.LabelOption.ToString());
				panelsInitialized = true;
			}

			TreemapSeries treemapSeries = (TreemapSeries)targetSeries;
			pieBorderControl.LoadLine(treemapSeries.Border);
			pieFillControl.LoadFill(treemapSeries.Fill);
			labelOptionControl.SetOption(treemapSeries.LabelOption);
		}

	
		/// <summary>
		/// Sets up an area series. Whether the series has a parent changes which pages appear.
		/// </summary>
		private void InitAreaSeries()
		{
			Text = DefaultResources.FormatAreaSeries;

			if (!panelsInitialized)
			{
				// The General page is shown only for standalone areas. For example, with no parent
				// the list reads General, DropLinesLine, Fill, Border. With a stacked parent it
				// reads DropLinesLine, Fill, Border, AreaStacked.
				if (parentSeries == null)
				{
					// Insert at index 0 puts General ahead of the entries that AddRange appends
					// next. This item is the resource object rather than its string, and the
					// selection handler reads it back through ToString.
					propertyList.Items.Insert(0, DefaultResources.General);
					AddPropertyPanel(generalPanel, generalControl, DefaultResources.General.ToString());
				}

				propertyList.Items.AddRange(
					new string[]
					{
						DefaultResources.DropLinesLine.ToString(),
						DefaultResources.Fill.ToString(),
						DefaultResources.Border.ToString()
					}
				);

				AddPropertyPanel(dropLinesPanel, dropLinesControl, DefaultResources.DropLinesLine.ToString());
				AddPropertyPanel(areaFillPanel, areaFillControl, DefaultResources.Fill.ToString());
				AddPropertyPanel(areaBorderPanel, areaBorderControl, DefaultResources.Border.ToString());

				// A parent of any other kind gets neither General nor a composite page, and
				// isComposite stays false.
				if (parentSeries != null && parentSeries is StackedAreaSeries)
				{
					propertyList.Items.Add(DefaultResources.AreaStacked);
					AddPropertyPanel(compositePanel, compositeControl, DefaultResources.AreaStacked);
					StackedAreaSeries stackedAreaSeries = (StackedAreaSeries)parentSeries;
					compositeControl.LoadSeries(stackedAreaSeries, ViewType, DefaultResources.AreaStacked);
					isComposite = true;
				}

				panelsInitialized = true;
			}

			AreaSeries areaSeries = (AreaSeries)targetSeries;
			// The general editor is loaded even when its page was not listed, so its state matches
			// the series regardless of the page set.
			generalControl.LoadSeries(areaSeries, isComposite, ViewType);
			dropLinesControl.Bind(areaSeries);
			areaBorderControl.LoadLine(areaSeries.AreaBorder);
			areaFillControl.LoadFill(areaSeries.AreaFill);
		}

	
		/// <summary>
		/// Sets up a high-low area series. It has no composite handling and passes false to the
		/// general editor.
		/// </summary>
		private void InitHighLowAreaSeries()
		{
			Text = DefaultResources.FormatHighLowAreaSeries;

			if (!panelsInitialized)
			{
				propertyList.Items.AddRange(
					new string[]
					{
						DefaultResources.General.ToString(),
						DefaultResources.DropLinesLine.ToString(),
						DefaultResources.Fill.ToString(),
						DefaultResources.Border.ToString()
					}
				);

				AddPropertyPanel(generalPanel, generalControl, DefaultResources.General.ToString());
				AddPropertyPanel(dropLinesPanel, dropLinesControl, DefaultResources.DropLinesLine.ToString());
				AddPropertyPanel(areaFillPanel, areaFillControl, DefaultResources.Fill.ToString());
				AddPropertyPanel(areaBorderPanel, areaBorderControl, DefaultResources.Border.ToString());
				panelsInitialized = true;
			}

			HighLowAreaSeries highLowAreaSeries = (HighLowAreaSeries)targetSeries;

			generalControl.LoadSeries(highLowAreaSeries, false, ViewType);
			dropLinesControl.Bind(highLowAreaSeries);
			areaBorderControl.LoadLine(highLowAreaSeries.AreaBorder);
			areaFillControl.LoadFill(highLowAreaSeries.AreaFill);
		}

	
		/// <summary>
		/// Sets up an XY line series. It has no drop-lines page, and its line border goes through
		/// lineBorderControl.
		/// </summary>
		private void InitXYLineSeries()
		{
			Text = DefaultResources.FormatXYLineSeries;

			if (!panelsInitialized)
			{
				propertyList.Items.AddRange(
					new string[]
					{
						DefaultResources.General.ToString(),
						DefaultResources.LineFill.ToString(),
						DefaultResources.LineBorder.ToString(),
						DefaultResources.PointFill.ToString(),
						DefaultResources.PointBorder.ToString(),
						DefaultResources.PointMarker.ToString()
					}
				);

				AddPropertyPanel(generalPanel, generalControl, DefaultResources.General.ToString());
				AddPropertyPanel(lineFillPanel, lineFillControl, DefaultResources.LineFill.ToString());
				AddPropertyPanel(lineBorderPanel, lineBorderControl, DefaultResources.LineBorder.ToString());
				AddPropertyPanel(pointFillPanel, pointFillControl, DefaultResources.PointFill.ToString());
				AddPropertyPanel(pointBorderPanel, pointBorderControl, DefaultResources.PointBorder.ToString());
				AddPropertyPanel(pointMarkerPanel, pointMarkerControl, DefaultResources.PointMarker.ToString());
				panelsInitialized = true;
			}

			XYLineSeries xyLineSeries = (XYLineSeries)targetSeries;
			generalControl.LoadSeries(xyLineSeries, false, ViewType);
			// ShowLine receives only the LineBorder value, unlike InitLineSeries, which hands over
			// the whole series.
			lineBorderControl.ShowLine(xyLineSeries.LineBorder);
			lineFillControl.LoadFill(xyLineSeries.LineFill);
			pointBorderControl.LoadLine(xyLineSeries.PointBorder);
			pointFillControl.LoadFill(xyLineSeries.PointFill);
			pointMarkerControl.SetMarker(xyLineSeries.PointMarker);
		}

	
		/// <summary>
		/// Sets up an XY point series with General and the three point pages.
		/// </summary>
		private void InitXYPointSeries()
		{
			Text = DefaultResources.FormatXYPointSeries;

			if (!panelsInitialized)
			{
				propertyList.Items.AddRange(
					new string[]
					{
						DefaultResources.General.ToString(),
						DefaultResources.PointFill.ToString(),
						DefaultResources.PointBorder.ToString(),
						DefaultResources.PointMarker.ToString()
					}
				);

				AddPropertyPanel(generalPanel, generalControl, DefaultResources.General.ToString());
				AddPropertyPanel(pointFillPanel, pointFillControl, DefaultResources.PointFill.ToString());
				AddPropertyPanel(pointBorderPanel, pointBorderControl, DefaultResources.PointBorder.ToString());
				AddPropertyPanel(pointMarkerPanel, pointMarkerControl, DefaultResources.PointMarker.ToString());
				panelsInitialized = true;
			}

			XYPointSeries xyPointSeries = (XYPointSeries)targetSeries;
			generalControl.LoadSeries(xyPointSeries, false, ViewType);
			pointBorderControl.LoadLine(xyPointSeries.PointBorder);
			pointFillControl.LoadFill(xyPointSeries.PointFill);
			pointMarkerControl.SetMarker(xyPointSeries.PointMarker);
		}

	
		/// <summary>
		/// Sets up a bubble series. Separate fill and border pages for negative and positive values
		/// each map to their own handler.
		/// </summary>
		private void InitXYBubbleSeries()
		{
			Text = DefaultResources.FormatXYBubbleSeries;

			if (!panelsInitialized)
			{
				propertyList.Items.AddRange(
					new string[]
					{
						DefaultResources.General.ToString(),
						DefaultResources.NegativeFill.ToString(),
						DefaultResources.NegativeBorder.ToString(),
						DefaultResources.PositiveFill.ToString(),
						DefaultResources.PositiveBorder.ToString()
					}
				);
				
				AddPropertyPanel(generalPanel, generalControl, DefaultResources.General.ToString());
				AddPropertyPanel(negativeFillPanel, negativeFillControl, DefaultResources.NegativeFill.ToString());
				AddPropertyPanel(negativeBorderPanel, negativeBorderControl, DefaultResources.NegativeBorder.ToString());
				AddPropertyPanel(positiveFillPanel, positiveFillControl, DefaultResources.PositiveFill.ToString());
				AddPropertyPanel(positiveBorderPanel, positiveBorderControl, DefaultResources.PositiveBorder.ToString());
				panelsInitialized = true;
			}

			XYBubbleSeries xyBubbleSeries = (XYBubbleSeries)targetSeries;
			generalControl.LoadSeries(xyBubbleSeries, false, ViewType);
			negativeBorderControl.LoadLine(xyBubbleSeries.NegativeBorder);
			negativeFillControl.LoadFill(xyBubbleSeries.NegativeFill);
			positiveBorderControl.LoadLine(xyBubbleSeries.PositiveBorder);
			positiveFillControl.LoadFill(xyBubbleSeries.PositiveFill);
		}

	
		/// <summary>
		/// Sets up an XYZ line series. Its LineBorder page hosts lineControl, the plain
		/// BorderControl, and that is why OnLineBorderChanged reads lineControl for this type.
		/// </summary>
		private void InitXYZLineSeries()
		{
			Text = DefaultResources.FormatXYZLineSeries;

			if (!panelsInitialized)
			{
				propertyList.Items.AddRange(
					new string[]
					{
						DefaultResources.General.ToString(),
						DefaultResources.LineBorder.ToString(),
						DefaultResources.PointFill.ToString(),
						DefaultResources.PointBorder.ToString(),
						DefaultResources.PointMarker.ToString()
					}
				);

				AddPropertyPanel(generalPanel, generalControl, DefaultResources.General.ToString());
				AddPropertyPanel(lineBorderPanel, lineControl, DefaultResources.LineBorder.ToString());
				AddPropertyPanel(pointFillPanel, pointFillControl, DefaultResources.PointFill.ToString());
				AddPropertyPanel(pointBorderPanel, pointBorderControl, DefaultResources.PointBorder.ToString());
				AddPropertyPanel(pointMarkerPanel, pointMarkerControl, DefaultResources.PointMarker.ToString());
				panelsInitialized = true;
			}

			XYZLineSeries xyzLineSeries = (XYZLineSeries)targetSeries;
			generalControl.LoadSeries(xyzLineSeries, false, ViewType);
			// Loaded with LoadLine, matching the BorderControl API rather than the ShowLine method
			// of BorderControl2.
			lineControl.LoadLine(xyzLineSeries.LineBorder);
			pointBorderControl.LoadLine(xyzLineSeries.PointBorder);
			pointFillControl.LoadFill(xyzLineSeries.PointFill);
			pointMarkerControl.SetMarker(xyzLineSeries.PointMarker);
		}

	
		/// <summary>
		/// Sets up an XYZ point series with General and the three point pages.
		/// </summary>
		private void InitXYZPointSeries()
		{
			Text = DefaultResources.FormatXYZPointSeries;

			if (!panelsInitialized)
			{
				propertyList.Items.AddRange(
					new string[]
					{
						DefaultResources.General.ToString(),
						DefaultResources.PointFill.ToString(),
						DefaultResources.PointBorder.ToString(),
						DefaultResources.PointMarker.ToString()
					}
				);
				
				AddPropertyPanel(generalPanel, generalControl, DefaultResources.General.ToString());
				AddPropertyPanel(pointFillPanel, pointFillControl, DefaultResources.PointFill.ToString());
				AddPropertyPanel(pointBorderPanel, pointBorderControl, DefaultResources.PointBorder.ToString());
				AddPropertyPanel(pointMarkerPanel, pointMarkerControl, DefaultResources.PointMarker.ToString());
				panelsInitialized = true;
			}

			XYZPointSeries xyzPointSeries = (XYZPointSeries)targetSeries;
			generalControl.LoadSeries(xyzPointSeries, false, ViewType);
			pointBorderControl.LoadLine(xyzPointSeries.PointBorder);
			pointFillControl.LoadFill(xyzPointSeries.PointFill);
			pointMarkerControl.SetMarker(xyzPointSeries.PointMarker);
		}

	
		/// <summary>
		/// Sets up an XYZ surface series. It has no General page, so SurfaceFill is the first entry
		/// and the one selected on open.
		/// </summary>
		private void InitXYZSurfaceSeries()
		{
			Text = DefaultResources.FormatXYZSurfaceSeries;

			if (!panelsInitialized)
			{
				propertyList.Items.AddRange(
					new string[]
					{
						DefaultResources.SurfaceFill.ToString(),
						DefaultResources.SurfaceBorder.ToString()
					}
				);
				
				AddPropertyPanel(surfaceFillPanel, surfaceFillControl, DefaultResources.SurfaceFill.ToString());
				AddPropertyPanel(surfaceBorderPanel, surfaceBorderControl, DefaultResources.SurfaceBorder.ToString());
				panelsInitialized = true;
			}

			XYZSurfaceSeries xyzSurfaceSeries = (XYZSurfaceSeries)targetSeries;
			surfaceBorderControl.LoadLine(xyzSurfaceSeries.SurfaceLine);
			surfaceFillControl.LoadFill(xyzSurfaceSeries.SurfaceFill);
		}

	
		/// <summary>
		/// Sets up a high-low-close series. Its only style page is LineBorder, backed by
		/// lineControl and written to the series' Line property.
		/// </summary>
		private void InitHighLowCloseSeries()
		{
			Text = DefaultResources.FormatHighLowCloseSeries;

			if (!panelsInitialized)
			{
				propertyList.Items.AddRange(
					new string[]
					{
						DefaultResources.General.ToString(),
						DefaultResources.LineBorder.ToString()
					}
				);

				AddPropertyPanel(generalPanel, generalControl, DefaultResources.General.ToString());
				AddPropertyPanel(lineBorderPanel, lineControl, DefaultResources.LineBorder.ToString());
				panelsInitialized = true;
			}

			HighLowCloseSeries highLowCloseSeries = (HighLowCloseSeries)targetSeries;
			generalControl.LoadSeries(highLowCloseSeries, false, ViewType);
			lineControl.LoadLine(highLowCloseSeries.Line);
		}

	
		/// <summary>
		/// Sets up an open-high-low-close series with separate up-line and down-line pages.
		/// </summary>
		private void InitOpenHighLowCloseSeries()
		{
			Text = DefaultResources.FormatOpenHighLowCloseSeries;
			// The caption is set on every call, outside the one-time block, although lineControl
			// is not registered as a page for this type.
			lineControl.Caption = DefaultResources.Line;

			if (!panelsInitialized)
			{
				propertyList.Items.AddRange(
					new string[]
					{
						DefaultResources.General.ToString(),
						DefaultResources.UpLine.ToString(),
						DefaultResources.DownLine.ToString()
					}
				);
				AddPropertyPanel(generalPanel, generalControl, DefaultResources.General.ToString());
				AddPropertyPanel(upLinePanel, upLineControl, DefaultResources.UpLine.ToString());
				AddPropertyPanel(downLinePanel, downLineControl, DefaultResources.DownLine.ToString());
				panelsInitialized = true;
			}

			OpenHighLowCloseSeries openHighLowCloseSeries = (OpenHighLowCloseSeries)targetSeries;
			generalControl.LoadSeries(openHighLowCloseSeries, false, ViewType);
			upLineControl.LoadLine(openHighLowCloseSeries.UpLine);
			downLineControl.LoadLine(openHighLowCloseSeries.DownLine);
		}

	
		/// <summary>
		/// Sets up a candlestick series. Up and down fills and borders each have their own editor
		/// and handler.
		/// </summary>
		private void InitCandlestickSeries()
		{
			Text = DefaultResources.FormatCandlestickSeries;

			if (!panelsInitialized)
			{
				propertyList.Items.AddRange(
					new string[]
					{
						DefaultResources.General.ToString(),
						DefaultResources.UpFill.ToString(),
						DefaultResources.DownFill.ToString(),
						DefaultResources.UpBorder.ToString(),
						DefaultResources.DownBorder.ToString()
					}
				);
				
				AddPropertyPanel(generalPanel, generalControl, DefaultResources.General.ToString());
				AddPropertyPanel(upFillPanel, upFillControl, DefaultResources.UpFill.ToString());
				AddPropertyPanel(downFillPanel, downFillControl, DefaultResources.DownFill.ToString());
				AddPropertyPanel(upBorderPanel, upBorderControl, DefaultResources.UpBorder.ToString());
				AddPropertyPanel(downBorderPanel, downBorderControl, DefaultResources.DownBorder.ToString());
				panelsInitialized = true;
			}

			CandlestickSeries candlestickSeries = (CandlestickSeries)targetSeries;
			generalControl.LoadSeries(candlestickSeries, false, ViewType);
			downBorderControl.LoadLine(candlestickSeries.DownBorder);
			upBorderControl.LoadLine(candlestickSeries.UpBorder);
			downFillControl.LoadFill(candlestickSeries.DownFill);
			upFillControl.LoadFill(candlestickSeries.UpFill);
		}

	
		/// <summary>
		/// Sets up a polar line series. It follows the XY line layout, with the same six pages and
		/// ShowLine for the border.
		/// </summary>
		private void InitPolarLineSeries()
		{
			Text = DefaultResources.FormatPolarLineSeries;

			if (!panelsInitialized)
			{
				propertyList.Items.AddRange(
					new string[]
					{
						DefaultResources.General.ToString(),
						DefaultResources.LineFill.ToString(),
						DefaultResources.LineBorder.ToString(),
						DefaultResources.PointFill.ToString(),
						DefaultResources.PointBorder.ToString(),
						DefaultResources.PointMarker.ToString()
					}
				);
				
				AddPropertyPanel(generalPanel, generalControl, DefaultResources.General.ToString());
				AddPropertyPanel(lineFillPanel, lineFillControl, DefaultResources.LineFill.ToString());
				AddPropertyPanel(lineBorderPanel, lineBorderControl, DefaultResources.LineBorder.ToString());
				AddPropertyPanel(pointFillPanel, pointFillControl, DefaultResources.PointFill.ToString());
				AddPropertyPanel(pointBorderPanel, pointBorderControl, DefaultResources.PointBorder.ToString());
				AddPropertyPanel(pointMarkerPanel, pointMarkerControl, DefaultResources.PointMarker.ToString());
				panelsInitialized = true;
			}

			PolarLineSeries polarLineSeries = (PolarLineSeries)targetSeries;
			generalControl.LoadSeries(polarLineSeries, false, ViewType);
			lineBorderControl.ShowLine(polarLineSeries.LineBorder);
			lineFillControl.LoadFill(polarLineSeries.LineFill);
			pointBorderControl.LoadLine(polarLineSeries.PointBorder);
			pointFillControl.LoadFill(polarLineSeries.PointFill);
			pointMarkerControl.SetMarker(polarLineSeries.PointMarker);
		}

	
		/// <summary>
		/// Sets up a polar point series with General and the three point pages.
		/// </summary>
		private void InitPolarPointSeries()
		{
			Text = DefaultResources.FormatPolarPointSeries;

			if (!panelsInitialized)
			{
				propertyList.Items.AddRange(
					new string[]
					{
						DefaultResources.General.ToString(),
						DefaultResources.PointFill.ToString(),
						DefaultResources.PointBorder.ToString(),
						DefaultResources.PointMarker.ToString()
					}
				);

				AddPropertyPanel(generalPanel, generalControl, DefaultResources.General.ToString());
				AddPropertyPanel(pointFillPanel, pointFillControl, DefaultResources.PointFill.ToString());
				AddPropertyPanel(pointBorderPanel, pointBorderControl, DefaultResources.PointBorder.ToString());
				AddPropertyPanel(pointMarkerPanel, pointMarkerControl, DefaultResources.PointMarker.ToString());
				panelsInitialized = true;
			}

			PolarPointSeries polarPointSeries = (PolarPointSeries)targetSeries;
			generalControl.LoadSeries(polarPointSeries, false, ViewType);
			pointBorderControl.LoadLine(polarPointSeries.PointBorder);
			pointFillControl.LoadFill(polarPointSeries.PointFill);
			pointMarkerControl.SetMarker(polarPointSeries.PointMarker);
		}

	
		/// <summary>
		/// Sets up a polar area series with General, Fill and Border backed by the area editors.
		/// </summary>
		private void InitPolarAreaSeries()
		{
			Text = DefaultResources.FormatPolarAreaSeries;

			if (!panelsInitialized)
			{
				propertyList.Items.AddRange(
					new string[]
					{
						DefaultResources.General.ToString(),
						DefaultResources.Fill.ToString(),
						DefaultResources.Border.ToString()
					}
				);
				
				AddPropertyPanel(generalPanel, generalControl, DefaultResources.General.ToString());
				AddPropertyPanel(areaFillPanel, areaFillControl, DefaultResources.Fill.ToString());
				AddPropertyPanel(areaBorderPanel, areaBorderControl, DefaultResources.Border.ToString());
				panelsInitialized = true;
			}

			PolarAreaSeries polarAreaSeries = (PolarAreaSeries)targetSeries;
			generalControl.LoadSeries(polarAreaSeries, false, ViewType);
			areaBorderControl.LoadLine(polarAreaSeries.AreaBorder);
			areaFillControl.LoadFill(polarAreaSeries.AreaFill);
		}

	
		/// <summary>
		/// Sets up a radar line series with the same six pages and loading steps as the polar line
		/// version.
		/// </summary>
		private void InitRadarLineSeries()
		{
			Text = DefaultResources.FormatRadarLineSeries;

			if (!panelsInitialized)
			{
				propertyList.Items.AddRange(
					new string[]
					{
						DefaultResources.General.ToString(),
						DefaultResources.LineFill.ToString(),
						DefaultResources.LineBorder.ToString(),
						DefaultResources.PointFill.ToString(),
						DefaultResources.PointBorder.ToString(),
						DefaultResources.PointMarker.ToString()
					}
				);
				
				AddPropertyPanel(generalPanel, generalControl, DefaultResources.General.ToString());
				AddPropertyPanel(lineFillPanel, lineFillControl, DefaultResources.LineFill.ToString());
				AddPropertyPanel(lineBorderPanel, lineBorderControl, DefaultResources.LineBorder.ToString());
				AddPropertyPanel(pointFillPanel, pointFillControl, DefaultResources.PointFill.ToString());
				AddPropertyPanel(pointBorderPanel, pointBorderControl, DefaultResources.PointBorder.ToString());
				AddPropertyPanel(pointMarkerPanel, pointMarkerControl, DefaultResources.PointMarker.ToString());

				panelsInitialized = true;
			}

			RadarLineSeries radarLineSeries = (RadarLineSeries)targetSeries;
			generalControl.LoadSeries(radarLineSeries, false, ViewType);
			lineBorderControl.ShowLine(radarLineSeries.LineBorder);
			lineFillControl.LoadFill(radarLineSeries.LineFill);
			pointBorderControl.LoadLine(radarLineSeries.PointBorder);
			pointFillControl.LoadFill(radarLineSeries.PointFill);
			pointMarkerControl.SetMarker(radarLineSeries.PointMarker);
		}

	
		/// <summary>
		/// Sets up a radar point series with General and the three point pages.
		/// </summary>
		private void InitRadarPointSeries()
		{
			Text = DefaultResources.FormatRadarPointSeries;

			if (!panelsInitialized)
			{
				propertyList.Items.AddRange(
					new string[]
					{
						DefaultResources.General.ToString(),
						DefaultResources.PointFill.ToString(),
						DefaultResources.PointBorder.ToString(),
						DefaultResources.PointMarker.ToString()
					}
				);
				
				AddPropertyPanel(generalPanel, generalControl, DefaultResources.General.ToString());
				AddPropertyPanel(pointFillPanel, pointFillControl, DefaultResources.PointFill.ToString());
				AddPropertyPanel(pointBorderPanel, pointBorderControl, DefaultResources.PointBorder.ToString());
				AddPropertyPanel(pointMarkerPanel, pointMarkerControl, DefaultResources.PointMarker.ToString());
				panelsInitialized = true;
			}

			RadarPointSeries radarPointSeries = (RadarPointSeries)targetSeries;
			generalControl.LoadSeries(radarPointSeries, false, ViewType);
			pointBorderControl.LoadLine(radarPointSeries.PointBorder);
			pointFillControl.LoadFill(radarPointSeries.PointFill);
			pointMarkerControl.SetMarker(radarPointSeries.PointMarker);
		}

	
		/// <summary>
		/// Sets up a radar area series with the same layout as polar area.
		/// </summary>
		private void InitRadarAreaSeries()
		{
			Text = DefaultResources.FormatRadarAreaSeries;

			if (!panelsInitialized)
			{
				propertyList.Items.AddRange(
					new string[]
					{
						DefaultResources.General.ToString(),
						DefaultResources.Fill.ToString(),
						DefaultResources.Border.ToString()
					}
				);
				
				AddPropertyPanel(generalPanel, generalControl, DefaultResources.General.ToString());
				AddPropertyPanel(areaFillPanel, areaFillControl, DefaultResources.Fill.ToString());
				AddPropertyPanel(areaBorderPanel, areaBorderControl, DefaultResources.Border.ToString());
				panelsInitialized = true;
			}

			RadarAreaSeries radarAreaSeries = (RadarAreaSeries)targetSeries;
			generalControl.LoadSeries(radarAreaSeries, false, ViewType);
			areaBorderControl.LoadLine(radarAreaSeries.AreaBorder);
			areaFillControl.LoadFill(radarAreaSeries.AreaFill);
		}

	
		/// <summary>
		/// Sets up a stacked line series with the same seven pages as a line series. Of those
		/// pages, only the general editor is loaded from this series.
		/// </summary>
		private void InitStackedLineSeries()
		{
			Text = DefaultResources.FormatStackedLinesSeries;

			if (!panelsInitialized)
			{
				propertyList.Items.AddRange(
					new string[]
					{
						DefaultResources.General.ToString(),
						DefaultResources.DropLinesLine.ToString(),
						DefaultResources.LineFill.ToString(),
						DefaultResources.LineBorder.ToString(),
						DefaultResources.PointFill.ToString(),
						DefaultResources.PointBorder.ToString(),
						DefaultResources.PointMarker.ToString()
					}
				);

				AddPropertyPanel(generalPanel, generalControl, DefaultResources.General.ToString());
				AddPropertyPanel(dropLinesPanel, dropLinesControl, DefaultResources.DropLinesLine.ToString());
				AddPropertyPanel(lineFillPanel, lineFillControl, DefaultResources.LineFill.ToString());
				AddPropertyPanel(lineBorderPanel, lineBorderControl, DefaultResources.LineBorder.ToString());
				AddPropertyPanel(pointFillPanel, pointFillControl, DefaultResources.PointFill.ToString());
				AddPropertyPanel(pointBorderPanel, pointBorderControl, DefaultResources.PointBorder.ToString());
				AddPropertyPanel(pointMarkerPanel, pointMarkerControl, DefaultResources.PointMarker.ToString());
				panelsInitialized = true;
			}
			StackedLineSeries stackedLineSeries = (StackedLineSeries)targetSeries;
			generalControl.LoadSeries(stackedLineSeries, false, ViewType);
		}

	
		/// <summary>
		/// Applies the view rule to the bevel panels and the line-fill panel. A 2D view disables
		/// all three, and any other view enables them. Both model listeners call it after
		/// SetPanelsEnabled, so for these three panels this rule is the last word.
		/// </summary>
		private void UpdatePanelStates()
		{
			if (ViewType == ChartViewType.View2D)
			{
				bottomBevelPanel.Enabled = false;
				topBevelPanel.Enabled = false;
				lineFillPanel.Enabled = false;
				return;
			}

			bottomBevelPanel.Enabled = true;
			topBevelPanel.Enabled = true;
			lineFillPanel.Enabled = true;
		}

		/// <summary>
		/// After the base listeners, it hooks the collection that owns the series and the series
		/// itself. Nothing is hooked while ChartModel is null.
		/// </summary>
		protected override void InstallEventListeners()
		{
			base.InstallEventListeners();

			if (ChartModel != null)
			{
				// Returns whatever owns targetSeries within the model. The result may be null or a
				// type other than SeriesCollection.
				object activeSeriesCollection = ChartDataHelper.FindOwnerCollection(ChartModel, targetSeries);

				// The is test rejects both null and any other owner type. In those cases
				// seriesCollection stays unset and list changes are not watched.
				if (activeSeriesCollection is SeriesCollection)
				{
					seriesCollection = (SeriesCollection)activeSeriesCollection;
					seriesCollection.ListChanged += new ListChangedEventHandler(OnSeriesListChanged);
				}

				if (targetSeries != null)
				{
					// Series changes trigger a full reload of the editors through OnSeriesChanged.
					targetSeries.Changed += new EventHandler(OnSeriesChanged);
				}
			}
		}

	
		/// <summary>
		/// Re-runs the type dispatch, which only reloads editor values because panelsInitialized
		/// skips the list setup. It then reapplies the 2D panel rule.
		/// </summary>
		private void OnSeriesChanged(object sender, EventArgs e)
		{
			InitializeFormatDialog();
			UpdatePanelStates();
		}

	
		/// <summary>
		/// Works out whether targetSeries is still reachable from the watched collection. It can be
		/// reachable either directly or as a member of a composite series in that collection. The
		/// result is handed to SetPanelsEnabled.
		/// </summary>
		private void OnSeriesListChanged(object sender, ListChangedEventArgs e)
		{
			bool removedFromList = false;

			// This handler is attached only after seriesCollection has been assigned, so the field
			// is non-null whenever it runs.
			if (!seriesCollection.Contains(targetSeries))
			{
				// Every item is scanned without stopping early. One composite that contains the
				// series is enough to set the flag.
				foreach (Series item in seriesCollection)
				{
					if (item is ICompositeSeries &&
						((ICompositeSeries)item).Series.Contains(targetSeries))
					{
						removedFromList = true;
					}
				}
			}
			else
			{
				// A direct member of the collection counts as still present.
				removedFromList = true;
			}

			// The flag is true when the series was found directly or inside a composite, and false
			// otherwise. For example, removing the series' stacked parent from the collection
			// yields false.
			SetPanelsEnabled(removedFromList);
			UpdatePanelStates();
		}

		/// <summary>
		/// Detaches what InstallEventListeners attached, after the base class removes its own
		/// listeners.
		/// </summary>
		protected override void UninstallEventListeners()
		{
			base.UninstallEventListeners();

			// seriesCollection is set only when the owner was a SeriesCollection, so the guard
			// skips the case where nothing was subscribed.
			if (seriesCollection != null)
			{
				// A fresh delegate removes the earlier subscription because delegates compare
				// equal by target and method.
				seriesCollection.ListChanged -= new ListChangedEventHandler(OnSeriesListChanged);
			}

			if (targetSeries != null)
			{
				targetSeries.Changed -= new EventHandler(OnSeriesChanged);
			}
		}

		/// <summary>
		/// After the base handling, it recomputes whether the model still owns the series, then
		/// reapplies panel states. The value passed on is true when FindOwnerCollection returns any
		/// owner. It is false when the owner is null or ChartModel itself is null.
		/// </summary>
		protected override void ProcessChartModelChanged(EventArgs e)
		{
			base.ProcessChartModelChanged(e);
			bool removedFromList = false;

			if (ChartModel != null)
			{
				object activeSeriesCollection = ChartDataHelper.FindOwnerCollection(ChartModel, targetSeries);
				// Any non-null owner counts here, including one that is not a SeriesCollection.
				// For example, a series whose owner is found but is another collection type still
				// yields true.
				removedFromList = activeSeriesCollection != null;
			}

			SetPanelsEnabled(removedFromList);
			UpdatePanelStates();
		}
	
	}
}
