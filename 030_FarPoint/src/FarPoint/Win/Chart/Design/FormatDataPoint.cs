/*
 * Builds a dialog that edits how one data point of a chart series looks. The constructor checks
 * the point index. InitializeFormatDialog then chooses an Initialize method by the series' runtime
 * type. That method creates editor controls paired with bordered panels, registers each pair with
 * the base dialog under a resource label, lists the labels in propertyList, and loads the point's
 * current values into the editors. SetupEventListeners connects each editor's change event to a
 * handler that writes the edited value back into the series at _pointIndex. Later series or
 * chart-model changes rebuild the page list or enable and disable the panels, keeping the same
 * editor objects.
 */
using System.Drawing;
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Microsoft.Win32;

namespace FarPoint.Win.Chart.Design
{
    /// <summary>
    /// Used for changing the appearance of a series point by using a customized property interface.<br />
    /// Displays various pages like points for, lines for, border for, and fills for.
    /// </summary>
    public class FormatDataPoint : RallaTecBaseDialog
    {
        #region Members

        /// <summary>
        /// The series being edited. Only the constructor assigns it, so every later rebuild runs
        /// the same Initialize method, and every handler casts and writes into this same object.
        /// </summary>
        Series _series;
        /// <summary>
        /// Zero-based index of the edited point, checked once in the constructor. The handlers use
        /// it to index the series' collections without checking it again. series_Changed and
        /// ProcessChartModelChanged disable the panels when the series no longer has a point at
        /// this index.
        /// </summary>
        int _pointIndex;

        /// <summary>
        /// Each panel field hosts one editor page. The initializers give every field an instance up
        /// front. When an Initialize method creates the matching editor, it replaces that instance
        /// with a fresh panel and hands only the fresh one to AddPropertyPanel. ToggleReadOnlyMode
        /// and pointMarker_Changed toggle whatever panel the field holds at that moment.
        /// </summary>
        private BorderedPanel _line = new BorderedPanel();
        private BorderedPanel _pointBorder = new BorderedPanel();
        private BorderedPanel _pointFill = new BorderedPanel();
        private BorderedPanel _lineFill = new BorderedPanel();
        /// <summary>
        /// The point border, fill and marker panels are shared by the ten point-bearing series
        /// types. When the marker editor reports NoMarker, pointMarker_Changed disables the point
        /// border and point fill panels.
        /// </summary>
        private BorderedPanel _pointMarker = new BorderedPanel();
        private BorderedPanel _barBorder = new BorderedPanel();
        private BorderedPanel _barFill = new BorderedPanel();
        /// <summary>
        /// The two bevel panels and the line fill panel are the ones ToggleReadOnlyMode disables in
        /// a 2D view and enables otherwise.
        /// </summary>
        private BorderedPanel _topBevel = new BorderedPanel();
        private BorderedPanel _bottomBevel = new BorderedPanel();
        /// <summary>
        /// The up and down line panels hold the open-high-low-close pages. The up and down border
        /// and fill panels that follow hold the candlestick pages.
        /// </summary>
        private BorderedPanel _upLine = new BorderedPanel();
        private BorderedPanel _downLine = new BorderedPanel();
        private BorderedPanel _upBorder = new BorderedPanel();
        private BorderedPanel _downBorder = new BorderedPanel();
        private BorderedPanel _upFill = new BorderedPanel();
        private BorderedPanel _downFill = new BorderedPanel();
        /// <summary>
        /// The positive and negative border and fill panels hold the four bubble pages. Each has
        /// its own editor and its own single-type handler.
        /// </summary>
        private BorderedPanel _positiveBorder = new BorderedPanel();
        private BorderedPanel _negativeBorder = new BorderedPanel();
        private BorderedPanel _positiveFill = new BorderedPanel();
        private BorderedPanel _negativeFill = new BorderedPanel();
        /// <summary>
        /// The pie border and fill panels, with their editors, also serve the sunburst and treemap
        /// pages. For those two types they are registered under the plain Border and Fill labels.
        /// </summary>
        private BorderedPanel _pieBorder = new BorderedPanel();
        private BorderedPanel _pieFill = new BorderedPanel();
        private BorderedPanel _pieDetachment = new BorderedPanel();
        private BorderedPanel _areaBorder = new BorderedPanel();
        private BorderedPanel _areaFill = new BorderedPanel();
        /// <summary>
        /// Hosts the waterfall General page. Its editor receives the whole series object rather
        /// than one of the series' collections.
        /// </summary>
        private BorderedPanel _general = new BorderedPanel();

        /// <summary>
        /// Contains general line appearance options.
        /// </summary>
        private BorderControl2 _lineEditor;

        /// <summary>
        /// Contains line appearance options for high low close and XYZ line data points.
        /// </summary>
        private BorderControl _highLowCloseEditor;

        /// <summary>
        /// Contains general point appearance options.
        /// </summary>
        private BorderControl _pointBorderEditor;

        /// <summary>
        /// Contains general point fill appearance options.
        /// </summary>
        private FillControl _pointFillEditor;

        /// <summary>
        /// Contains color appearance options.
        /// </summary>
        private FillControl _lineFillEditor;

        /// <summary>
        /// Contains point marker appearance options.
        /// </summary>
        private MarkerControl _pointMarkerEditor;

        /// <summary>
        /// Contains border appearance options for a bar chart data point.
        /// </summary>
        private BorderControl _barBorderEditor;

        /// <summary>
        /// Contains options for changing the fill color of a bar.
        /// </summary>
        private FillControl _barFillEditor;

        /// <summary>
        /// Contains general border appearance options.
        /// </summary>
        private BorderControl _areaBorderEditor;

        /// <summary>
        /// Contains general appearance options.
        /// </summary>
        private FillControl _areaFillEditor;

        /// <summary>
        /// Contains general detachment appearance options.
        /// </summary>
        private PieDetachmentControl _detachmentEditor;

        /// <summary>
        /// Contains top bevel appearance options.
        /// </summary>
        private BevelEditor _topBevelEditor;

        /// <summary>
        /// Contains bottom bevel appearance options.
        /// </summary>
        private BevelEditor _bottomBevelEditor;

        /// <summary>
        /// Contains general pie border appearance options.
        /// </summary>
        private BorderControl _pieBorderEditor;

        /// <summary>
        /// Contains general pie fill appearance options.
        /// </summary>
        private FillControl _pieFillEditor;

        /// <summary>
        /// Contains up line appearance options for an open high low close chart data point.
        /// </summary>
        private BorderControl _upLineEditor;

        /// <summary>
        /// Contains down line appearance options for an open high low close chart data point.
        /// </summary>
        private BorderControl _downLineEditor;

        /// <summary>
        /// Contains up border appearance options for an candlestick chart data point..
        /// </summary>
        private BorderControl _upBorderEditor;

        /// <summary>
        /// Contains down border appearance options for an candlestick chart data point.
        /// </summary>
        private BorderControl _downBorderEditor;

        /// <summary>
        /// Contains up fill color appearance options for a candlestick chart data point..
        /// </summary>
        private FillControl _upFillEditor;

        /// <summary>
        /// Contains down fill color appearance options for a candlestick chart data point.
        /// </summary>
        private FillControl _downFillEditor;

        /// <summary>
        /// Contains positive border appearance options for a bubble chart data point.
        /// </summary>
        private BorderControl _positiveBorderEditor;

        /// <summary>
        /// Contains negative border appearance options for a bubble chart data point.
        /// </summary>
        private BorderControl _negativeBorderEditor;

        /// <summary>
        /// Contains positive fill color appearance options for a bubble chart data point.
        /// </summary>
        private FillControl _positiveFillEditor;

        /// <summary>
        /// Contains negative fill color appearance options for a bubble chart data point.
        /// </summary>
        private FillControl _negativeFillEditor;

        /// <summary>
        /// Contains general appearance options for a waterfall chart data point.
        /// </summary>
        private GeneralSeriesControl _generalEditor;
        
        #endregion Members

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FormatDataPoint"/> class.
        /// </summary>
        /// <param name="chartModel">The <see cref="FarPoint.Win.Chart.ChartModel"/> that has the property interface that contains the series you want to edit.</param>
        /// <param name="viewType">The <see cref="FarPoint.Win.Chart.ChartViewType"/> of the property interface that contains the series you want to edit.</param>
        /// <param name="series">The <see cref="FarPoint.Win.Chart.Series"/> that you want to change the appearance of a series point.</param>
        /// <param name="indexPoint">The index of the point that will change its appearance.</param>
        public FormatDataPoint( ChartModel chartModel, ChartViewType viewType, Series series, int indexPoint)
            : base(chartModel, viewType)
        {
            // Throws if argument is not valid
            if (series is XYZSurfaceSeries)
                throw new NotSupportedException(DefaultResources.FormatObjectNotSupported);
            // The upper bound is exclusive: with series.Count of 3, indexes 0, 1 and 2 pass and 3
            // throws. An empty series rejects every index. A null series passes the type test
            // above and then fails here on series.Count.
            if (indexPoint < 0 || indexPoint >= series.Count)
                throw new ArgumentOutOfRangeException(DefaultResources.DataPointIndexOutOfRange);

            // Assigns local variables
            _series = series;
            // Both fields must be set before InitializeFormatDialog, which reads them to pick the
            // pages and to load the chosen point's values into the editors.
            _pointIndex = indexPoint;

            //initialize the appropriate controls on the property interface
            InitializeFormatDialog();
            // The list stays empty only when the series matches none of the types tested in
            // InitializeFormatDialog. Setting SelectedIndex to 0 on an empty ListBox throws, which
            // this guard avoids.
            if (propertyList.Items.Count > 0)
            {
                // Selects the first label in the order the Initialize method listed them. For
                // example, this is Bar Border for a bar series, Top Bevel for a high-low bar
                // series and General for a waterfall series.
                propertyList.SelectedIndex = 0;
            }

            //set the available properties to either editable or read only
            ToggleReadOnlyMode();
            // Subscriptions come last because SetupEventListeners skips every editor that is still
            // null. The editors for this series type must therefore already exist. This is the
            // only call; series_Changed rebuilds with the same editor objects, so these
            // subscriptions stay in force.
            SetupEventListeners();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Initialzes the property interface with the appropriate controls for the series object.
        /// </summary>
        protected override void InitializeFormatDialog()
        {
            // The first branch whose type test passes wins. An is test also matches derived types,
            // so if one listed series type derives from another, the derived type must be tested
            // before it. A series of none of these types gets no editors and an empty page list. A
            // null series also gets none.
            if (_series != null)
            {
                // add items(sections) to the listbox
                if (_series is LineSeries)
                    InitializeLine();
                else if (_series is HighLowBarSeries)
                    InitializeHighLowBar();
                else if (_series is BarSeries)
                    InitializeBar();
                else if (_series is PointSeries)
                    InitializePoint();
                else if (_series is PieSeries)
                    InitializePie();
                else if (_series is SunburstSeries)
                    InitializeSunburst();
                else if (_series is TreemapSeries)
                    InitializeTreemap();
                else if (_series is AreaSeries)
                    InitializeArea();
                else if (_series is HighLowAreaSeries)
                    InitializeHighLowArea();
                else if (_series is XYLineSeries)
                    InitializeXYLine();
                else if (_series is XYPointSeries)
                    InitializeXYPoint();
                else if (_series is XYBubbleSeries)
                    InitializeXYBubble();
                else if (_series is XYZLineSeries)
                    InitializeXYZLine();
                else if (_series is XYZPointSeries)
                    InitializeXYZPoint();
                else if (_series is HighLowCloseSeries)
                    InitializeHighLowClose();
                else if (_series is OpenHighLowCloseSeries)
                    InitializeOpenHighLowClose();
                else if (_series is CandlestickSeries)
                    InitializeCandleStick();
                else if (_series is PolarLineSeries)
                    InitializePolarLine();
                else if (_series is PolarPointSeries)
                    InitializePolarPoint();
                else if (_series is PolarAreaSeries)
                    InitializePolarArea();
                else if (_series is RadarLineSeries)
                    InitializeRadarLine();
                else if (_series is RadarPointSeries)
                    InitializeRadarPoint();
                else if (_series is RadarAreaSeries)
                    InitializeRadarArea();
                else if (_series is WaterfallSeries)
                    InitializeWaterfall();
                else if (_series is BoxWhiskerSeries)
                    InitializeBoxWhisker();
            }
        }

        /// <summary>
        /// Initializes the property interface controls of the Box Whisker dialog.
        /// </summary>
        private void InitializeBoxWhisker()
        {
            // Box-whisker pages reuse the bar border, bar fill and bevel editors. Their edits
            // therefore go through barBorder_Changed and barFill_Changed, the same handlers that
            // bar, high-low bar and waterfall series use.
            this.Text = DefaultResources.FormatBoxWhiskerDataPoint;
            // bevel
            if (_topBevelEditor == null)
            {
                _topBevelEditor = new BevelEditor();
                _topBevel = new BorderedPanel();
                this.AddPropertyPanel(_topBevel, _topBevelEditor, DefaultResources.TopBevel);
            }
            if (_bottomBevelEditor == null)
            {
                _bottomBevelEditor = new BevelEditor();
                _bottomBevel = new BorderedPanel();
                this.AddPropertyPanel(_bottomBevel, _bottomBevelEditor, DefaultResources.BottomBevel);
            }
            // border
            if (_barBorderEditor == null)
            {
                _barBorderEditor = new BorderControl();
                _barBorder = new BorderedPanel();
                this.AddPropertyPanel(_barBorder, _barBorderEditor, DefaultResources.BarBorder);
            }
            // fill
            if (_barFillEditor == null)
            {
                _barFillEditor = new FillControl();
                _barFill = new BorderedPanel();
                this.AddPropertyPanel(_barFill, _barFillEditor, DefaultResources.BarFill);
            }
            // This list order puts border first, so the dialog opens on Bar Border. The order is
            // independent of the order in which the panels were registered above.
            propertyList.Items.AddRange(new object[] {
                        DefaultResources.BarBorder,
                        DefaultResources.BarFill,
                        DefaultResources.TopBevel,
                        DefaultResources.BottomBevel});

            // Box-whisker values come from series-wide properties. Fresh empty collections are
            // passed where other types pass a per-point collection. barFill_Changed and
            // barBorder_Changed assign series.Fill and series.Border directly rather than a slot
            // at _pointIndex.
            BoxWhiskerSeries series = (BoxWhiskerSeries)_series;

            // Only fill and border are loaded from the series here. The two bevel editors created
            // above are given no values from it.
            this.ApplyFill(this._barFillEditor, this._pointIndex, new FillCollection(), series.Fill);
            this.ApplyLine(this._barBorderEditor, this._pointIndex, new LineCollection(), series.Border);            
        }

        /// <summary>
        /// Initializes the property interface controls of the HighLowBar dialog.
        /// </summary>
        private void InitializeHighLowBar()
        {
            // HighLowBar creates its editors and panels together, only on the first call, so the
            // editors wired by SetupEventListeners are kept after a series change.
            this.Text = DefaultResources.FormatHighLowBarDataPoint;
            // A single null check guards all four editors, so they are created and registered as a
            // set. Because _series never changes, no other Initialize method runs for this dialog.
            // Testing the top bevel editor alone therefore tells whether the whole set exists.
            if (this._topBevelEditor == null)
            {
                // bevel
                this._topBevelEditor = new BevelEditor();
                this._bottomBevelEditor = new BevelEditor();

                // border
                this._barBorderEditor = new BorderControl();

                // fill
                this._barFillEditor = new FillControl();

                // labels
                this._bottomBevel = new BorderedPanel();
                this._barBorder = new BorderedPanel();
                this._topBevel = new BorderedPanel();
                this._barFill = new BorderedPanel();

                // Panels are registered as bottom bevel, border, top bevel, fill. The page list
                // below puts the top bevel first; the two orders are independent.
                this.AddPropertyPanel(this._bottomBevel, this._bottomBevelEditor, DefaultResources.BottomBevel);
                this.AddPropertyPanel(this._barBorder, this._barBorderEditor, DefaultResources.BarBorder);
                this.AddPropertyPanel(this._topBevel, this._topBevelEditor, DefaultResources.TopBevel);
                this.AddPropertyPanel(this._barFill, this._barFillEditor, DefaultResources.BarFill);
            }

            // add the labels to the list box
            this.propertyList.Items.AddRange(new object[] {
                        DefaultResources.TopBevel,
                        DefaultResources.BottomBevel,
                        DefaultResources.BarBorder,
                        DefaultResources.BarFill});

            // update the properties from the series

            HighLowBarSeries series = (HighLowBarSeries)_series;
            // Each Apply call receives the editor, the point index, the series' per-point
            // collection and its series-wide property of the same kind. The handlers later write
            // only into the per-point collection, at the same index.
            this.ApplyBevel(this._bottomBevelEditor, this._pointIndex, series.BottomBevels, series.BottomBevel);
            this.ApplyBevel(this._topBevelEditor, this._pointIndex, series.TopBevels, series.TopBevel);
            this.ApplyFill(this._barFillEditor, this._pointIndex, series.BarFills, series.BarFill);
            this.ApplyLine(this._barBorderEditor, this._pointIndex, series.BarBorders, series.BarBorder);
        }

        /// <summary>
        /// Initializes the property interface controls of the Bar dialog.
        /// </summary>
        private void InitializeBar()
        {
            // Bar pages are built like the box-whisker pages, each editor under its own null
            // check. Values, however, come from the series' per-point collections.
            this.Text = DefaultResources.FormatBarDataPoint;

            // bevel
            if (this._topBevelEditor == null)
            {
                this._topBevelEditor = new BevelEditor();
                this._topBevel = new BorderedPanel();
                this.AddPropertyPanel(this._topBevel, this._topBevelEditor, DefaultResources.TopBevel);
            }
            if (this._bottomBevelEditor == null)
            {
                this._bottomBevelEditor = new BevelEditor();
                this._bottomBevel = new BorderedPanel();
                this.AddPropertyPanel(this._bottomBevel, this._bottomBevelEditor, DefaultResources.BottomBevel);
            }
            // border
            if (this._barBorderEditor == null)
            {
                this._barBorderEditor = new BorderControl();
                this._barBorder = new BorderedPanel();
                this.AddPropertyPanel(this._barBorder, this._barBorderEditor, DefaultResources.BarBorder);
            }
            // fill
            if (this._barFillEditor == null)
            {
                this._barFillEditor = new FillControl();
                this._barFill = new BorderedPanel();
                this.AddPropertyPanel(this._barFill, this._barFillEditor, DefaultResources.BarFill);
            }

            // Border comes first in the list, so a bar dialog opens on Bar Border even though the
            // bevel panels were registered first.
            this.propertyList.Items.AddRange(new object[] {
                        DefaultResources.BarBorder,
                        DefaultResources.BarFill,
                        DefaultResources.TopBevel,
                        DefaultResources.BottomBevel});

            // This cast cannot fail: InitializeFormatDialog reaches this method only after the
            // BarSeries test passed. It tests HighLowBarSeries earlier, so a high-low bar series
            // never lands here.
            BarSeries series = (BarSeries)_series;
            // The same four collections, BottomBevels, TopBevels, BarFills and BarBorders, are the
            // ones the bevel, barFill and barBorder handlers write back to at _pointIndex.
            this.ApplyBevel(this._bottomBevelEditor, this._pointIndex, series.BottomBevels, series.BottomBevel);
            this.ApplyBevel(this._topBevelEditor, this._pointIndex, series.TopBevels, series.TopBevel);
            this.ApplyFill(this._barFillEditor, this._pointIndex, series.BarFills, series.BarFill);
            this.ApplyLine(this._barBorderEditor, this._pointIndex, series.BarBorders, series.BarBorder);
        }

        /// <summary>
        /// Initializes the property interface controls of the Waterfall dialog.
        /// </summary>
        private void InitializeWaterfall()
        {
            // Waterfall pages combine a General page with the bar border and fill editors shared
            // with bar, high-low bar and box-whisker series.
            this.Text = DefaultResources.FormatWaterDataPoint;

            // Only waterfall creates the General editor, so this null check is the only place it
            // can come into being.
            if (this._generalEditor == null)
            {
                this._generalEditor = new GeneralSeriesControl();
                this._general = new BorderedPanel();
                this.AddPropertyPanel(this._general, this._generalEditor, DefaultResources.General);
            }

            // border
            if (this._barBorderEditor == null)
            {
                this._barBorderEditor = new BorderControl();
                this._barBorder = new BorderedPanel();
                this.AddPropertyPanel(this._barBorder, this._barBorderEditor, DefaultResources.BarBorder);
            }
            // fill
            if (this._barFillEditor == null)
            {
                this._barFillEditor = new FillControl();
                this._barFill = new BorderedPanel();
                this.AddPropertyPanel(this._barFill, this._barFillEditor, DefaultResources.BarFill);
            }

            // General is listed first, so a waterfall dialog opens on it.
            this.propertyList.Items.AddRange(new object[] {
                        DefaultResources.General,
                        DefaultResources.BarBorder,
                        DefaultResources.BarFill});

            // initialize
            WaterfallSeries series = (WaterfallSeries)_series;
            // The General editor is handed the series object itself through ApplySeries.
            // SetupEventListeners subscribes nothing to it, so no handler in this class writes its
            // changes back.
            this.ApplySeries(this._generalEditor, this._pointIndex, series);
            // Waterfall uses collections named Fills and Borders rather than BarFills and
            // BarBorders. barFill_Changed and barBorder_Changed each have a matching waterfall
            // branch.
            this.ApplyFill(this._barFillEditor, this._pointIndex, series.Fills, series.Fill);
            this.ApplyLine(this._barBorderEditor, this._pointIndex, series.Borders, series.Border);
        }

        // Line
        /// <summary>
        /// Initializes the property interface controls of the Line dialog.
        /// </summary>
        private void InitializeLine()
        {
            // Line, XY line, polar line and radar line series build the same five pages. They use
            // a BorderControl2 for the line and a BorderControl for the point border.
            this.Text = DefaultResources.FormatLineDataPoint;

            // line
            if (this._lineEditor == null)
            {
                // This is a BorderControl2. HighLowClose and XYZLine lines use a BorderControl
                // instead. line_Changed reads CurrentLine from this editor but Line from
                // _highLowCloseEditor.
                this._lineEditor = new BorderControl2();
                this._line = new BorderedPanel();
                this.AddPropertyPanel(this._line, this._lineEditor, DefaultResources.LineBorder);
            }
            // fill
            if (this._lineFillEditor == null)
            {
                this._lineFillEditor = new FillControl();
                this._lineFill = new BorderedPanel();
                this.AddPropertyPanel(this._lineFill, this._lineFillEditor, DefaultResources.LineFill);
            }
            // point border
            if (this._pointBorderEditor == null)
            {
                this._pointBorderEditor = new BorderControl();
                this._pointBorder = new BorderedPanel();
                this.AddPropertyPanel(this._pointBorder, this._pointBorderEditor, DefaultResources.PointBorder);
            }
            //pointfill
            if (this._pointFillEditor == null)
            {
                this._pointFillEditor = new FillControl();
                this._pointFill = new BorderedPanel();
                this.AddPropertyPanel(this._pointFill, this._pointFillEditor, DefaultResources.PointFill);
            }
            // marker
            if (this._pointMarkerEditor == null)
            {
                this._pointMarkerEditor = new MarkerControl();
                this._pointMarker = new BorderedPanel();
                this.AddPropertyPanel(this._pointMarker, this._pointMarkerEditor, DefaultResources.PointMarker);
            }

            // Line border comes first, so a line dialog opens on it. The point pages follow the
            // line pages.
            this.propertyList.Items.AddRange(new object[] {
                        DefaultResources.LineBorder,
                        DefaultResources.LineFill,
                        DefaultResources.PointBorder,
                        DefaultResources.PointFill,
                        DefaultResources.PointMarker});

            // After this cast, the line page is loaded with ApplyOutline, matching its
            // BorderControl2 editor. The point border uses ApplyLine, like every BorderControl in
            // this class.
            LineSeries series = (LineSeries)_series;
            
            // update the properties from the series
            this.ApplyOutline(this._lineEditor, this._pointIndex, series.LineBorders, series.LineBorder);
            this.ApplyFill(this._lineFillEditor, this._pointIndex, series.LineFills, series.LineFill);
            this.ApplyLine(this._pointBorderEditor, this._pointIndex, series.PointBorders, series.PointBorder);
            this.ApplyFill(this._pointFillEditor, this._pointIndex, series.PointFills, series.PointFill);
            // Markers use ApplyMarker. A later MarkerChanged event from this editor runs
            // pointMarker_Changed, which writes the marker back and also enables or disables the
            // point border and fill pages.
            this.ApplyMarker(this._pointMarkerEditor, this._pointIndex, series.PointMarkers, series.PointMarker);
        }

        /// <summary>
        /// Initializes the property interface controls of the Point dialog.
        /// </summary>
        private void InitializePoint()
        {
            // Point series get three pages, reusing the point border, fill and marker editors that
            // the line methods also create.
            this.Text = DefaultResources.FormatPointDataPoint;
            // border
            if (this._pointBorderEditor == null)
            {
                this._pointBorderEditor = new BorderControl();
                this._pointBorder = new BorderedPanel();
                this.AddPropertyPanel(this._pointBorder, this._pointBorderEditor, DefaultResources.PointBorder);
            }
            //pointfill
            if (this._pointFillEditor == null)
            {
                this._pointFillEditor = new FillControl();
                this._pointFill = new BorderedPanel();
                this.AddPropertyPanel(this._pointFill, this._pointFillEditor, DefaultResources.PointFill);
            }
            if (this._pointMarkerEditor == null)
            {
                this._pointMarkerEditor = new MarkerControl();
                this._pointMarker = new BorderedPanel();
                this.AddPropertyPanel(this._pointMarker, this._pointMarkerEditor, DefaultResources.PointMarker);
            }

            // Border, fill, marker: the dialog opens on the point border page.
            this.propertyList.Items.AddRange(new object[] {
                        DefaultResources.PointBorder,                        
                        DefaultResources.PointFill,
                        DefaultResources.PointMarker});

            // Point, XY point, XYZ point, polar point and radar point series all load these three
            // pages from PointBorders, PointFills and PointMarkers. They share the point handlers
            // with the line series types.
            PointSeries series = (PointSeries)_series;
            this.ApplyLine(this._pointBorderEditor, this._pointIndex, series.PointBorders, series.PointBorder);
            this.ApplyFill(this._pointFillEditor, this._pointIndex, series.PointFills, series.PointFill);
            this.ApplyMarker(this._pointMarkerEditor, this._pointIndex, series.PointMarkers, series.PointMarker);
        }

        /// <summary>
        /// Initializes the property interface controls of the Pie dialog.
        /// </summary>
        private void InitializePie()
        {
            // Pie creates the bottom bevel editor before the top one, the reverse of the bar
            // methods. The page list still shows the top bevel first.
            this.Text = DefaultResources.FormatPieDataPoint;

            // bevel
            if (this._bottomBevelEditor == null)
            {
                _bottomBevelEditor = new BevelEditor();
                _bottomBevel = new BorderedPanel();
                this.AddPropertyPanel(this._bottomBevel, this._bottomBevelEditor, DefaultResources.BottomBevel);
            }
            if (this._topBevelEditor == null)
            {
                _topBevelEditor = new BevelEditor();
                _topBevel = new BorderedPanel();
                this.AddPropertyPanel(this._topBevel, this._topBevelEditor, DefaultResources.TopBevel);
            }

            // border
            if (this._pieBorderEditor == null)
            {
                this._pieBorderEditor = new BorderControl();
                this._pieBorder = new BorderedPanel();
                this.AddPropertyPanel(this._pieBorder, this._pieBorderEditor, DefaultResources.PieBorder);
            }
            // fill
            if (this._pieFillEditor == null)
            {
                this._pieFillEditor = new FillControl();
                this._pieFill = new BorderedPanel();
                this.AddPropertyPanel(this._pieFill, this._pieFillEditor, DefaultResources.PieFill);
            }
            // detachment
            if (this._detachmentEditor == null)
            {
                // The detachment page uses the only PieDetachmentControl in this class. It has no
                // change handler in SetupEventListeners.
                this._detachmentEditor = new PieDetachmentControl();
                this._pieDetachment = new BorderedPanel();
                this.AddPropertyPanel(this._pieDetachment, this._detachmentEditor, DefaultResources.PieDetachment);
            }

            // Top bevel comes first, so a pie dialog opens on it. Detachment comes last.
            this.propertyList.Items.AddRange(new object[] {
                        DefaultResources.TopBevel,
                        DefaultResources.BottomBevel,
                        DefaultResources.PieBorder,
                        DefaultResources.PieFill,
                        DefaultResources.PieDetachment});

            // Pie values come from TopBevels, BottomBevels, PieBorders and PieFills. The bevel and
            // pie handlers write back into these same collections.
            PieSeries series = (PieSeries)_series;

            this.ApplyBevel(this._topBevelEditor, this._pointIndex, series.TopBevels, series.TopBevel);
            this.ApplyBevel(this._bottomBevelEditor, this._pointIndex, series.BottomBevels, series.BottomBevel);
            this.ApplyLine(this._pieBorderEditor, this._pointIndex, series.PieBorders, series.PieBorder);
            this.ApplyFill(this._pieFillEditor, this._pointIndex, series.PieFills, series.PieFill);
            // The detachment editor is handed the series and point index directly rather than
            // through an Apply helper. Whatever it changes reaches the series without a handler in
            // this class.
            this._detachmentEditor.SetSeries(series, this._pointIndex);
        }

        /// <summary>
        /// Initializes the property interface controls of the Sunburst dialog.
        /// </summary>
        private void InitializeSunburst()
        {
            // Sunburst reuses the pie border and fill editors under the labels Border and Fill.
            // Its edits therefore flow through pieBorder_Changed and pieFill_Changed.
            this.Text = DefaultResources.FormatSunburstDataPoint;

            // border
            if (this._pieBorderEditor == null)
            {
                this._pieBorderEditor = new BorderControl();
                this._pieBorder = new BorderedPanel();
                this.AddPropertyPanel(this._pieBorder, this._pieBorderEditor, DefaultResources.Border);
            }
            // fill
            if (this._pieFillEditor == null)
            {
                this._pieFillEditor = new FillControl();
                this._pieFill = new BorderedPanel();
                this.AddPropertyPanel(this._pieFill, this._pieFillEditor, DefaultResources.Fill);
            }

            this.propertyList.Items.AddRange(new object[] {
                        DefaultResources.Border,
                        DefaultResources.Fill});

            // Values come from the sunburst's Borders and Fills collections, the same ones the pie
            // handlers' sunburst branches write to.
            SunburstSeries series = (SunburstSeries)_series;
            this.ApplyLine(this._pieBorderEditor, this._pointIndex, series.Borders, series.Border);
            this.ApplyFill(this._pieFillEditor, this._pointIndex, series.Fills, series.Fill);
        }

        /// <summary>
        /// Initializes the property interface controls of the Treemap dialog.
        /// </summary>
        private void InitializeTreemap()
        {
            // Treemap pages mirror the sunburst ones: the same two pie editors and the same Border
            // and Fill labels.
            this.Text = DefaultResources.FormatTreemapDataPoint;

            // border
            if (this._pieBorderEditor == null)
            {
                this._pieBorderEditor = new BorderControl();
                this._pieBorder = new BorderedPanel();
                this.AddPropertyPanel(this._pieBorder, this._pieBorderEditor, DefaultResources.Border);
            }
            // fill
            if (this._pieFillEditor == null)
            {
                this._pieFillEditor = new FillControl();
                this._pieFill = new BorderedPanel();
                this.AddPropertyPanel(this._pieFill, this._pieFillEditor, DefaultResources.Fill);
            }

            this.propertyList.Items.AddRange(new object[] {
                        DefaultResources.Border,
                        DefaultResources.Fill});

            // Treemap values come from Borders and Fills. After storing a new value, the pie
            // handlers call a treemap method on the same index.
            TreemapSeries series = (TreemapSeries)_series;
            this.ApplyLine(this._pieBorderEditor, this._pointIndex, series.Borders, series.Border);
            this.ApplyFill(this._pieFillEditor, this._pointIndex, series.Fills, series.Fill);
        }
        
        /// <summary>
        /// Initializes the property interface controls of the Area dialog.
        /// </summary>
        private void InitializeArea()
        {
            // Area, high-low area, polar area and radar area series share these two editors and
            // the areaBorder_Changed and areaFill_Changed handlers.
            this.Text = DefaultResources.FormatAreaDataPoint;

            // borderline
            if (this._areaBorderEditor == null)
            {
                this._areaBorderEditor = new BorderControl();
                this._areaBorder = new BorderedPanel();
                this.AddPropertyPanel(this._areaBorder, this._areaBorderEditor, DefaultResources.AreaBorder);
            }
            //fill
            if (this._areaFillEditor == null)
            {
                this._areaFillEditor = new FillControl();
                this._areaFill = new BorderedPanel();
                this.AddPropertyPanel(this._areaFill, this._areaFillEditor, DefaultResources.AreaFill);
            }

            this.propertyList.Items.AddRange(new object[] {
                        DefaultResources.AreaBorder,
                        DefaultResources.AreaFill});

            // Area data use AreaBorders and AreaFills, the same collections the area handlers
            // write to at _pointIndex.
            AreaSeries series = (AreaSeries)_series;

            // update the properties from the series
            this.ApplyLine(this._areaBorderEditor, this._pointIndex, series.AreaBorders, series.AreaBorder);
            this.ApplyFill(this._areaFillEditor, this._pointIndex, series.AreaFills, series.AreaFill);
        }

        /// <summary>
        /// Initializes the property interface controls of the HighLowArea dialog.
        /// </summary>
        private void InitializeHighLowArea()
        {
            // High-low area pages are identical to the area pages, down to the labels. Only the
            // series cast differs.
            this.Text = DefaultResources.FormatHighLowAreaDataPoint;

            // borderline
            if (this._areaBorderEditor == null)
            {
                this._areaBorderEditor = new BorderControl();
                this._areaBorder = new BorderedPanel();
                this.AddPropertyPanel(this._areaBorder, this._areaBorderEditor, DefaultResources.AreaBorder);
            }
            //fill
            if (this._areaFillEditor == null)
            {
                this._areaFillEditor = new FillControl();
                this._areaFill = new BorderedPanel();
                this.AddPropertyPanel(this._areaFill, this._areaFillEditor, DefaultResources.AreaFill);
            }

            this.propertyList.Items.AddRange(new object[] {
                        DefaultResources.AreaBorder,
                        DefaultResources.AreaFill});

            // The cast is to HighLowAreaSeries, which areaBorder_Changed and areaFill_Changed test
            // for separately.
            HighLowAreaSeries series = (HighLowAreaSeries)_series;

            // update the properties from the series
            this.ApplyLine(this._areaBorderEditor, this._pointIndex, series.AreaBorders, series.AreaBorder);
            this.ApplyFill(this._areaFillEditor, this._pointIndex, series.AreaFills, series.AreaFill);
        }

        /// <summary>
        /// Initializes the property interface controls of the XYLine dialog.
        /// </summary>
        private void InitializeXYLine()
        {
            // XY line pages are the same five pages as the line pages, built with the same editor
            // types.
            this.Text = DefaultResources.FormatXYLineDataPoint;

            // line
            if (this._lineEditor == null)
            {
                this._lineEditor = new BorderControl2();
                this._line = new BorderedPanel();
                this.AddPropertyPanel(this._line, this._lineEditor, DefaultResources.LineBorder);
            }
            // fill
            if (this._lineFillEditor == null)
            {
                this._lineFillEditor = new FillControl();
                this._lineFill = new BorderedPanel();
                this.AddPropertyPanel(this._lineFill, this._lineFillEditor, DefaultResources.LineFill);
            }
            // point border
            if (this._pointBorderEditor == null)
            {
                this._pointBorderEditor = new BorderControl();
                this._pointBorder = new BorderedPanel();
                this.AddPropertyPanel(this._pointBorder, this._pointBorderEditor, DefaultResources.PointBorder);
            }
            //point fill
            if (this._pointFillEditor == null)
            {
                this._pointFillEditor = new FillControl();
                this._pointFill = new BorderedPanel();
                this.AddPropertyPanel(this._pointFill, this._pointFillEditor, DefaultResources.PointFill);
            }
            // marker
            if (this._pointMarkerEditor == null)
            {
                this._pointMarkerEditor = new MarkerControl();
                this._pointMarker = new BorderedPanel();
                this.AddPropertyPanel(this._pointMarker, this._pointMarkerEditor, DefaultResources.PointMarker);
            }

            // Same order as the line dialog: the two line pages first, then the three point pages.
            this.propertyList.Items.AddRange(new object[] {
                        DefaultResources.LineBorder,
                        DefaultResources.LineFill,
                        DefaultResources.PointBorder,
                        DefaultResources.PointFill,
                        DefaultResources.PointMarker});

            // XY line values come from the same-named collections as LineSeries. The line handlers
            // have an XYLineSeries branch for each.
            XYLineSeries series = (XYLineSeries)_series;

            // update the properties from the series
            this.ApplyOutline(this._lineEditor, this._pointIndex, series.LineBorders, series.LineBorder);
            this.ApplyFill(this._lineFillEditor, this._pointIndex, series.LineFills, series.LineFill);
            this.ApplyLine(this._pointBorderEditor, this._pointIndex, series.PointBorders, series.PointBorder);
            this.ApplyFill(this._pointFillEditor, this._pointIndex, series.PointFills, series.PointFill);
            this.ApplyMarker(this._pointMarkerEditor, this._pointIndex, series.PointMarkers, series.PointMarker);
        }

        /// <summary>
        /// Initializes the property interface controls of the XYPoint dialog.
        /// </summary>
        private void InitializeXYPoint()
        {
            // XY point pages repeat the point pages: border, fill and marker.
            this.Text = DefaultResources.FormatXYPointDataPoint;

            // border
            if (this._pointBorderEditor == null)
            {
                this._pointBorderEditor = new BorderControl();
                this._pointBorder = new BorderedPanel();
                this.AddPropertyPanel(this._pointBorder, this._pointBorderEditor, DefaultResources.PointBorder);
            }
            //fill
            if (this._pointFillEditor == null)
            {
                this._pointFillEditor = new FillControl();
                this._pointFill = new BorderedPanel();
                this.AddPropertyPanel(this._pointFill, this._pointFillEditor, DefaultResources.PointFill);
            }
            if (this._pointMarkerEditor == null)
            {
                this._pointMarkerEditor = new MarkerControl();
                this._pointMarker = new BorderedPanel();
                this.AddPropertyPanel(this._pointMarker, this._pointMarkerEditor, DefaultResources.PointMarker);
            }

            this.propertyList.Items.AddRange(new object[] {
                        DefaultResources.PointBorder,                        
                        DefaultResources.PointFill,
                        DefaultResources.PointMarker});

            // All three pages are loaded from the XY point series' point collections.
            XYPointSeries series = (XYPointSeries)_series;
            this.ApplyLine(this._pointBorderEditor, this._pointIndex, series.PointBorders, series.PointBorder);
            this.ApplyFill(this._pointFillEditor, this._pointIndex, series.PointFills, series.PointFill);
            this.ApplyMarker(this._pointMarkerEditor, this._pointIndex, series.PointMarkers, series.PointMarker);
        }

        /// <summary>
        /// Initializes the property interface controls of the XYBubble dialog.
        /// </summary>
        private void InitializeXYBubble()
        {
            // Bubble pages keep separate negative and positive editors for border and fill. The
            // negative editors are created first.
            this.Text = DefaultResources.FormatXYBubbleDataPoint;

            //negative
            if (this._negativeBorderEditor == null)
            {
                this._negativeBorderEditor = new BorderControl();
                this._negativeBorder = new BorderedPanel();
                this.AddPropertyPanel(this._negativeBorder, this._negativeBorderEditor, DefaultResources.NegativeBorder);
            }
            if (this._negativeFillEditor == null)
            {
                this._negativeFillEditor = new FillControl();
                this._negativeFill = new BorderedPanel();
                this.AddPropertyPanel(this._negativeFill, this._negativeFillEditor, DefaultResources.NegativeFill);
            }

            //positive
            if (this._positiveBorderEditor == null)
            {
                this._positiveBorderEditor = new BorderControl();
                this._positiveBorder = new BorderedPanel();
                this.AddPropertyPanel(this._positiveBorder, this._positiveBorderEditor, DefaultResources.PositiveBorder);
            }
            if (this._positiveFillEditor == null)
            {
                this._positiveFillEditor = new FillControl();
                this._positiveFill = new BorderedPanel();
                this.AddPropertyPanel(this._positiveFill, this._positiveFillEditor, DefaultResources.PositiveFill);
            }

            // The list pairs the borders and then the fills, so a bubble dialog opens on Negative
            // Border.
            this.propertyList.Items.AddRange(new object[] {
                        DefaultResources.NegativeBorder,
                        DefaultResources.PositiveBorder,
                        DefaultResources.NegativeFill,
                        DefaultResources.PositiveFill});

            // Each of the four editors is loaded from its own per-point collection and series-wide
            // property. Each is written back by its own handler that tests only for
            // XYBubbleSeries.
            XYBubbleSeries series = (XYBubbleSeries)_series;
            this.ApplyLine(this._negativeBorderEditor, this._pointIndex, series.NegativeBorders, series.NegativeBorder);
            this.ApplyLine(this._positiveBorderEditor, this._pointIndex, series.PositiveBorders, series.PositiveBorder);
            this.ApplyFill(this._negativeFillEditor, this._pointIndex, series.NegativeFills, series.NegativeFill);
            this.ApplyFill(this._positiveFillEditor, this._pointIndex, series.PositiveFills, series.PositiveFill);
        }

        /// <summary>
        /// Initializes the property interface controls of the XYZLine dialog.
        /// </summary>
        private void InitializeXYZLine()
        {
            // XYZ line uses the plain BorderControl held in _highLowCloseEditor for its line
            // instead of BorderControl2. It has no line fill page.
            this.Text = DefaultResources.FormatXYZLineDataPoint;

            // line
            if (this._highLowCloseEditor == null)
            {
                // The _line panel and _highLowCloseEditor are the same fields the high-low-close
                // page uses. line_Changed reads the Line property of this editor for both series
                // types.
                this._highLowCloseEditor = new BorderControl();
                this._line = new BorderedPanel();
                this.AddPropertyPanel(this._line, this._highLowCloseEditor, DefaultResources.LineBorder);
            }

            // point border
            if (this._pointBorderEditor == null)
            {
                this._pointBorderEditor = new BorderControl();
                this._pointBorder = new BorderedPanel();
                this.AddPropertyPanel(this._pointBorder, this._pointBorderEditor, DefaultResources.PointBorder);
            }
            //point fill
            if (this._pointFillEditor == null)
            {
                this._pointFillEditor = new FillControl();
                this._pointFill = new BorderedPanel();
                this.AddPropertyPanel(this._pointFill, this._pointFillEditor, DefaultResources.PointFill);
            }
            // marker
            if (this._pointMarkerEditor == null)
            {
                this._pointMarkerEditor = new MarkerControl();
                this._pointMarker = new BorderedPanel();
                this.AddPropertyPanel(this._pointMarker, this._pointMarkerEditor, DefaultResources.PointMarker);
            }

            // Four pages: the line border, then the three point pages shared with the other
            // point-bearing types.
            this.propertyList.Items.AddRange(new object[] {
                        DefaultResources.LineBorder,
                        DefaultResources.PointBorder,
                        DefaultResources.PointFill,
                        DefaultResources.PointMarker});

            // XYZ line values come from LineBorders, PointBorders, PointFills and PointMarkers,
            // loaded with ApplyLine for both border kinds.
            XYZLineSeries series = (XYZLineSeries)_series;

            // update the properties from the series
            this.ApplyLine(this._highLowCloseEditor, this._pointIndex, series.LineBorders, series.LineBorder);
            this.ApplyLine(this._pointBorderEditor, this._pointIndex, series.PointBorders, series.PointBorder);
            this.ApplyFill(this._pointFillEditor, this._pointIndex, series.PointFills, series.PointFill);
            this.ApplyMarker(this._pointMarkerEditor, this._pointIndex, series.PointMarkers, series.PointMarker);
        }

        /// <summary>
        /// Initializes the property interface controls of the XYZPoint dialog.
        /// </summary>
        private void InitializeXYZPoint()
        {
            // XYZ point pages repeat the point pages: border, fill and marker.
            this.Text = DefaultResources.FormatXYZPointDataPoint;

            // border
            if (this._pointBorderEditor == null)
            {
                this._pointBorderEditor = new BorderControl();
                this._pointBorder = new BorderedPanel();
                this.AddPropertyPanel(this._pointBorder, this._pointBorderEditor, DefaultResources.PointBorder);
            }
            //fill
            if (this._pointFillEditor == null)
            {
                this._pointFillEditor = new FillControl();
                this._pointFill = new BorderedPanel();
                this.AddPropertyPanel(this._pointFill, this._pointFillEditor, DefaultResources.PointFill);
            }
            if (this._pointMarkerEditor == null)
            {
                this._pointMarkerEditor = new MarkerControl();
                this._pointMarker = new BorderedPanel();
                this.AddPropertyPanel(this._pointMarker, this._pointMarkerEditor, DefaultResources.PointMarker);
            }

            this.propertyList.Items.AddRange(new object[] {
                        DefaultResources.PointBorder,                        
                        DefaultResources.PointFill,
                        DefaultResources.PointMarker});

            // All three pages are loaded from the XYZ point series' point collections.
            XYZPointSeries series = (XYZPointSeries)_series;
            this.ApplyLine(this._pointBorderEditor, this._pointIndex, series.PointBorders, series.PointBorder);
            this.ApplyFill(this._pointFillEditor, this._pointIndex, series.PointFills, series.PointFill);
            this.ApplyMarker(this._pointMarkerEditor, this._pointIndex, series.PointMarkers, series.PointMarker);
        }

        /// <summary>
        /// Initializes the property interface controls of the HighLowClose dialog.
        /// </summary>
        private void InitializeHighLowClose()
        {
            // High-low-close gets a single Line Border page, backed by the BorderControl in
            // _highLowCloseEditor.
            this.Text = DefaultResources.FormatHighLowCloseDataPoint;

            // line
            if (this._highLowCloseEditor == null)
            {
                this._highLowCloseEditor = new BorderControl();
                this._line = new BorderedPanel();
                this.AddPropertyPanel(this._line, this._highLowCloseEditor, DefaultResources.LineBorder);
            }

            // The list holds one label, so the constructor's selection of index 0 opens this page.
            this.propertyList.Items.AddRange(new object[] {
                        DefaultResources.LineBorder});

            HighLowCloseSeries series = (HighLowCloseSeries)_series;
            // High-low-close data come from Lines and Line rather than LineBorders. line_Changed
            // writes to Lines for this type.
            this.ApplyLine(this._highLowCloseEditor, this._pointIndex, series.Lines, series.Line);

            // The caption is set after the values are loaded, and again on every rebuild, because
            // series_Changed runs this method again with the same editor.
            this._highLowCloseEditor.Caption = DefaultResources.Line;
        }

        /// <summary>
        /// Initializes the property interface controls of the OpenHighLowClose dialog.
        /// </summary>
        private void InitializeOpenHighLowClose()
        {
            // Open-high-low-close gets separate Up Line and Down Line pages. Each has its own
            // editor and its own single-type handler.
            this.Text = DefaultResources.FormatOpenHighLowCloseDataPoint;

            // up
            if (this._upLineEditor == null)
            {
                this._upLineEditor = new BorderControl();
                this._upLine = new BorderedPanel();
                this.AddPropertyPanel(this._upLine, this._upLineEditor, DefaultResources.UpLine);
            }

            // down
            if (this._downLineEditor == null)
            {
                this._downLineEditor = new BorderControl();
                this._downLine = new BorderedPanel();
                this.AddPropertyPanel(this._downLine, this._downLineEditor, DefaultResources.DownLine);
            }

            // Up comes before down, matching the order in which the panels were registered.
            this.propertyList.Items.AddRange(new object[] {
                        DefaultResources.UpLine,
                        DefaultResources.DownLine});

            OpenHighLowCloseSeries series = (OpenHighLowCloseSeries)_series;

            // Up and down lines come from UpLines/UpLine and DownLines/DownLine. upLine_Changed
            // and downLine_Changed write back into the per-point collections.
            this.ApplyLine(this._upLineEditor, this._pointIndex, series.UpLines, series.UpLine);
            this.ApplyLine(this._downLineEditor, this._pointIndex, series.DownLines, series.DownLine);
        }

        /// <summary>
        /// Initializes the property interface controls of the CandleStick dialog.
        /// </summary>
        private void InitializeCandleStick()
        {
            // Candlestick pages cover up and down borders and fills. The fills are created down
            // before up, while the page list orders them up, then down.
            this.Text = DefaultResources.FormatCandleStickDataPoint;

            // borders
            if (this._upBorderEditor == null)
            {
                this._upBorderEditor = new BorderControl();
                this._upBorder = new BorderedPanel();
                this.AddPropertyPanel(this._upBorder, this._upBorderEditor, DefaultResources.UpBorder);
            }
            if (this._downBorderEditor == null)
            {
                this._downBorderEditor = new BorderControl();
                this._downBorder = new BorderedPanel();
                this.AddPropertyPanel(this._downBorder, this._downBorderEditor, DefaultResources.DownBorder);
            }

            // fills
            if (this._downFillEditor == null)
            {
                this._downFillEditor = new FillControl();
                this._downFill = new BorderedPanel();
                this.AddPropertyPanel(this._downFill, this._downFillEditor, DefaultResources.DownFill);
            }
            if (this._upFillEditor == null)
            {
                this._upFillEditor = new FillControl();
                this._upFill = new BorderedPanel();
                this.AddPropertyPanel(this._upFill, this._upFillEditor, DefaultResources.UpFill);
            }

            // Borders are listed before fills, so a candlestick dialog opens on Up Border.
            this.propertyList.Items.AddRange(new object[] {
                        DefaultResources.UpBorder,
                        DefaultResources.DownBorder,
                        DefaultResources.UpFill,
                        DefaultResources.DownFill});

            // Each of the four editors is backed by its own per-point collection, UpBorders,
            // DownBorders, UpFills or DownFills, and its own handler.
            CandlestickSeries series = (CandlestickSeries)_series;

            this.ApplyLine(this._upBorderEditor, this._pointIndex, series.UpBorders, series.UpBorder);
            this.ApplyLine(this._downBorderEditor, this._pointIndex, series.DownBorders, series.DownBorder);
            this.ApplyFill(this._upFillEditor, this._pointIndex, series.UpFills, series.UpFill);
            this.ApplyFill(this._downFillEditor, this._pointIndex, series.DownFills, series.DownFill);
        }

        /// <summary>
        /// Initializes the property interface controls of the PolarLine dialog.
        /// </summary>
        private void InitializePolarLine()
        {
            // Polar line pages are the same five pages as the line pages, with BorderControl2 for
            // the line.
            this.Text = DefaultResources.FormatPolarLineDataPoint;

            // line
            if (this._lineEditor == null)
            {
                this._lineEditor = new BorderControl2();
                this._line = new BorderedPanel();
                this.AddPropertyPanel(this._line, this._lineEditor, DefaultResources.LineBorder);
            }
            // fill
            if (this._lineFillEditor == null)
            {
                this._lineFillEditor = new FillControl();
                this._lineFill = new BorderedPanel();
                this.AddPropertyPanel(this._lineFill, this._lineFillEditor, DefaultResources.LineFill);
            }
            // point border
            if (this._pointBorderEditor == null)
            {
                this._pointBorderEditor = new BorderControl();
                this._pointBorder = new BorderedPanel();
                this.AddPropertyPanel(this._pointBorder, this._pointBorderEditor, DefaultResources.PointBorder);
            }
            //point fill
            if (this._pointFillEditor == null)
            {
                this._pointFillEditor = new FillControl();
                this._pointFill = new BorderedPanel();
                this.AddPropertyPanel(this._pointFill, this._pointFillEditor, DefaultResources.PointFill);
            }
            //marker
            if (this._pointMarkerEditor == null)
            {
                this._pointMarkerEditor = new MarkerControl();
                this._pointMarker = new BorderedPanel();
                this.AddPropertyPanel(this._pointMarker, this._pointMarkerEditor, DefaultResources.PointMarker);
            }

            // Same order as the line dialog: line pages first, then point pages.
            this.propertyList.Items.AddRange(new object[] {
                        DefaultResources.LineBorder,
                        DefaultResources.LineFill,
                        DefaultResources.PointBorder,
                        DefaultResources.PointFill,
                        DefaultResources.PointMarker});

            // Polar line values come from the same-named collections. Every handler involved has a
            // PolarLineSeries branch.
            PolarLineSeries series = (PolarLineSeries)_series;

            // update the properties from the series
            this.ApplyOutline(this._lineEditor, this._pointIndex, series.LineBorders, series.LineBorder);
            this.ApplyFill(this._lineFillEditor, this._pointIndex, series.LineFills, series.LineFill);
            this.ApplyLine(this._pointBorderEditor, this._pointIndex, series.PointBorders, series.PointBorder);
            this.ApplyFill(this._pointFillEditor, this._pointIndex, series.PointFills, series.PointFill);
            this.ApplyMarker(this._pointMarkerEditor, this._pointIndex, series.PointMarkers, series.PointMarker);
        }

        /// <summary>
        /// Initializes the property interface controls of the PolarPoint dialog.
        /// </summary>
        private void InitializePolarPoint()
        {
            // Polar point pages repeat the point pages: border, fill and marker.
            this.Text = DefaultResources.FormatPolarPointDataPoint;

            // border
            if (this._pointBorderEditor == null)
            {
                this._pointBorderEditor = new BorderControl();
                this._pointBorder = new BorderedPanel();
                this.AddPropertyPanel(this._pointBorder, this._pointBorderEditor, DefaultResources.PointBorder);
            }
            //fill
            if (this._pointFillEditor == null)
            {
                this._pointFillEditor = new FillControl();
                this._pointFill = new BorderedPanel();
                this.AddPropertyPanel(this._pointFill, this._pointFillEditor, DefaultResources.PointFill);
            }

            if (this._pointMarkerEditor == null)
            {
                this._pointMarkerEditor = new MarkerControl();
                this._pointMarker = new BorderedPanel();
                this.AddPropertyPanel(this._pointMarker, this._pointMarkerEditor, DefaultResources.PointMarker);
            }

            this.propertyList.Items.AddRange(new object[] {
                        DefaultResources.PointBorder,
                        DefaultResources.PointFill,
                        DefaultResources.PointMarker});

            // All three pages are loaded from the polar point series' point collections.
            PolarPointSeries series = (PolarPointSeries)_series;
            this.ApplyLine(this._pointBorderEditor, this._pointIndex, series.PointBorders, series.PointBorder);
            this.ApplyFill(this._pointFillEditor, this._pointIndex, series.PointFills, series.PointFill);
            this.ApplyMarker(this._pointMarkerEditor, this._pointIndex, series.PointMarkers, series.PointMarker);
        }

        /// <summary>
        /// Initializes the property interface controls of the PolarArea dialog.
        /// </summary>
        private void InitializePolarArea()
        {
            // Polar area pages repeat the area pages with the same labels.
            this.Text = DefaultResources.FormatPolarAreaDataPoint;

            // borderline
            if (this._areaBorderEditor == null)
            {
                this._areaBorderEditor = new BorderControl();
                this._areaBorder = new BorderedPanel();
                this.AddPropertyPanel(this._areaBorder, this._areaBorderEditor, DefaultResources.AreaBorder);
            }
            // fill
            if (this._areaFillEditor == null)
            {
                this._areaFillEditor = new FillControl();
                this._areaFill = new BorderedPanel();
                this.AddPropertyPanel(this._areaFill, this._areaFillEditor, DefaultResources.AreaFill);
            }

            this.propertyList.Items.AddRange(new object[] {
                        DefaultResources.AreaBorder,
                        DefaultResources.AreaFill});

            // Values come from AreaBorders and AreaFills. areaBorder_Changed and areaFill_Changed
            // have PolarAreaSeries branches.
            PolarAreaSeries series = (PolarAreaSeries)_series;

            // update the properties from the series
            this.ApplyLine(this._areaBorderEditor, this._pointIndex, series.AreaBorders, series.AreaBorder);
            this.ApplyFill(this._areaFillEditor, this._pointIndex, series.AreaFills, series.AreaFill);
        }

        /// <summary>
        /// Initializes the property interface controls of the RadarLine dialog.
        /// </summary>
        private void InitializeRadarLine()
        {
            // Radar line pages are the same five pages as the line pages, with BorderControl2 for
            // the line.
            this.Text = DefaultResources.FormatRadarLineDataPoint;

            // line
            if (this._lineEditor == null)
            {
                this._lineEditor = new BorderControl2();
                this._line = new BorderedPanel();
                this.AddPropertyPanel(this._line, this._lineEditor, DefaultResources.LineBorder);
            }
            //fill
            if (this._lineFillEditor == null)
            {
                this._lineFillEditor = new FillControl();
                this._lineFill = new BorderedPanel();
                this.AddPropertyPanel(this._lineFill, this._lineFillEditor, DefaultResources.LineFill);
            }
            // point border
            if (this._pointBorderEditor == null)
            {
                this._pointBorderEditor = new BorderControl();
                this._pointBorder = new BorderedPanel();
                this.AddPropertyPanel(this._pointBorder, this._pointBorderEditor, DefaultResources.PointBorder);
            }
            //fill
            if (this._pointFillEditor == null)
            {
                this._pointFillEditor = new FillControl();
                this._pointFill = new BorderedPanel();
                this.AddPropertyPanel(this._pointFill, this._pointFillEditor, DefaultResources.PointFill);
            }
            //marker
            if (this._pointMarkerEditor == null)
            {
                this._pointMarkerEditor = new MarkerControl();
                this._pointMarker = new BorderedPanel();
                this.AddPropertyPanel(this._pointMarker, this._pointMarkerEditor, DefaultResources.PointMarker);
            }

            this.propertyList.Items.AddRange(new object[] {
                        DefaultResources.LineBorder,
                        DefaultResources.LineFill,
                        DefaultResources.PointBorder,
                        DefaultResources.PointFill,
                        DefaultResources.PointMarker});

            // Radar line values come from the same-named collections. Every handler involved has a
            // RadarLineSeries branch.
            RadarLineSeries series = (RadarLineSeries)_series;

            // update the properties from the series
            this.ApplyOutline(this._lineEditor, this._pointIndex, series.LineBorders, series.LineBorder);
            this.ApplyFill(this._lineFillEditor, this._pointIndex, series.LineFills, series.LineFill);
            this.ApplyLine(this._pointBorderEditor, this._pointIndex, series.PointBorders, series.PointBorder);
            this.ApplyFill(this._pointFillEditor, this._pointIndex, series.PointFills, series.PointFill);
            this.ApplyMarker(this._pointMarkerEditor, this._pointIndex, series.PointMarkers, series.PointMarker);
        }

        /// <summary>
        /// Initializes the property interface controls of the RadarPoint dialog.
        /// </summary>
        private void InitializeRadarPoint()
        {
            // Radar point pages repeat the point pages: border, fill and marker.
            this.Text = DefaultResources.FormatRadarPointDataPoint;

            // border
            if (this._pointBorderEditor == null)
            {
                this._pointBorderEditor = new BorderControl();
                this._pointBorder = new BorderedPanel();
                this.AddPropertyPanel(this._pointBorder, this._pointBorderEditor, DefaultResources.PointBorder);
            }
            //fill
            if (this._pointFillEditor == null)
            {
                this._pointFillEditor = new FillControl();
                this._pointFill = new BorderedPanel();
                this.AddPropertyPanel(this._pointFill, this._pointFillEditor, DefaultResources.PointFill);
            }

            if (this._pointMarkerEditor == null)
            {
                this._pointMarkerEditor = new MarkerControl();
                this._pointMarker = new BorderedPanel();
                this.AddPropertyPanel(this._pointMarker, this._pointMarkerEditor, DefaultResources.PointMarker);
            }

            this.propertyList.Items.AddRange(new object[] {
                        DefaultResources.PointBorder,
                        DefaultResources.PointFill,
                        DefaultResources.PointMarker});

            // All three pages are loaded from the radar point series' point collections.
            RadarPointSeries series = (RadarPointSeries)_series;
            this.ApplyLine(this._pointBorderEditor, this._pointIndex, series.PointBorders, series.PointBorder);
            this.ApplyFill(this._pointFillEditor, this._pointIndex, series.PointFills, series.PointFill);
            this.ApplyMarker(this._pointMarkerEditor, this._pointIndex, series.PointMarkers, series.PointMarker);
        }

        /// <summary>
        /// Initializes the property interface controls of the RadarArea dialog.
        /// </summary>
        private void InitializeRadarArea()
        {
            // Radar area pages repeat the area pages with the same labels.
            this.Text = DefaultResources.FormatRadarAreaDataPoint;

            // borderline
            if (this._areaBorderEditor == null)
            {
                this._areaBorderEditor = new BorderControl();
                this._areaBorder = new BorderedPanel();
                this.AddPropertyPanel(this._areaBorder, this._areaBorderEditor, DefaultResources.AreaBorder);
            }
            //fill
            if (this._areaFillEditor == null)
            {
                this._areaFillEditor = new FillControl();
                this._areaFill = new BorderedPanel();
                this.AddPropertyPanel(this._areaFill, this._areaFillEditor, DefaultResources.AreaFill);
            }

            this.propertyList.Items.AddRange(new object[] {
                        DefaultResources.AreaBorder,
                        DefaultResources.AreaFill});

            // Values come from AreaBorders and AreaFills. The area handlers have RadarAreaSeries
            // branches.
            RadarAreaSeries series = (RadarAreaSeries)_series;

            // update the properties from the series
            this.ApplyLine(this._areaBorderEditor, this._pointIndex, series.AreaBorders, series.AreaBorder);
            this.ApplyFill(this._areaFillEditor, this._pointIndex, series.AreaFills, series.AreaFill);
        }

        /// <summary>
        /// Toggle the readonly mode of the property interface depending on the ChartViewType that the series resides.
        /// </summary>
        private void ToggleReadOnlyMode()
        {
            // Every panel field starts with an instance from its initializer, so this guard passes
            // in the shown code. For series without bevel or line fill pages, the fields toggled
            // here hold instances that were never passed to AddPropertyPanel.
            if (_bottomBevel != null && _topBevel != null && _lineFill != null)
            {
                // The bevel and line fill pages are enabled only when the view is not 2D.
                // ProcessChartModelChanged runs this method again, so a changed ViewType is picked
                // up there.
                if (ViewType == ChartViewType.View2D)
                {
                    _bottomBevel.Enabled = false;
                    _topBevel.Enabled = false;
                    _lineFill.Enabled = false;
                }
                else
                {
                    _bottomBevel.Enabled = true;
                    _topBevel.Enabled = true;
                    _lineFill.Enabled = true;
                }
            }
        }


        /// <summary>
        /// Connects each editor that exists to the handler that writes its value back into the
        /// series. An editor shared by several series types feeds one handler that branches on the
        /// series type. Both line editors feed line_Changed, which chooses the editor to read from
        /// the series type.
        /// </summary>
        private void SetupEventListeners()
        {
            // The BorderControl2 line editor and the BorderControl in _highLowCloseEditor both
            // raise LineChanged into the same line_Changed handler.
            if (_lineEditor != null)
                _lineEditor.LineChanged += new EventHandler(this.line_Changed);
            if (_highLowCloseEditor != null)
                _highLowCloseEditor.LineChanged += new EventHandler(this.line_Changed);
            if (_lineFillEditor != null)
                _lineFillEditor.FillChanged += new EventHandler(this.lineFill_Changed);
            if (_pointBorderEditor != null)
                _pointBorderEditor.LineChanged += new EventHandler(this.pointBorder_Changed);
            if (_pointFillEditor != null)
                _pointFillEditor.FillChanged += new EventHandler(this.pointFill_Changed);
            if (_pointMarkerEditor != null)
                _pointMarkerEditor.MarkerChanged += new EventHandler(this.pointMarker_Changed);
            if (_areaBorderEditor != null)
                _areaBorderEditor.LineChanged += new EventHandler(this.areaBorder_Changed);
            if (_areaFillEditor != null)
                _areaFillEditor.FillChanged += new EventHandler(this.areaFill_Changed);
            if (_barBorderEditor != null)
                _barBorderEditor.LineChanged += new EventHandler(this.barBorder_Changed);
            if (_barFillEditor != null)
                _barFillEditor.FillChanged += new EventHandler(this.barFill_Changed);
            // Top and bottom bevel editors feed separate handlers, each writing into TopBevels or
            // BottomBevels at _pointIndex.
            if (_topBevelEditor != null)
                _topBevelEditor.BevelChanged += new EventHandler(this.topBevel_Changed);
            if (_bottomBevelEditor != null)
                _bottomBevelEditor.BevelChanged += new EventHandler(this.bottomBevel_Changed);
            if (_upLineEditor != null)
                _upLineEditor.LineChanged += new EventHandler(this.upLine_Changed);
            if (_downLineEditor != null)
                _downLineEditor.LineChanged += new EventHandler(this.downLine_Changed);
            if (_upBorderEditor != null)
                _upBorderEditor.LineChanged += new EventHandler(this.upBorder_Changed);
            if (_downBorderEditor != null)
                _downBorderEditor.LineChanged += new EventHandler(this.downBorder_Changed);
            if (_upFillEditor != null)
                _upFillEditor.FillChanged += new EventHandler(this.upFill_Changed);
            if (_downFillEditor != null)
                _downFillEditor.FillChanged += new EventHandler(this.downFill_Changed);
            if (_negativeBorderEditor != null)
                _negativeBorderEditor.LineChanged += new EventHandler(this.negativeBorder_Changed);
            if (_positiveBorderEditor != null)
                _positiveBorderEditor.LineChanged += new EventHandler(this.positiveBorder_Changed);
            if (_positiveFillEditor != null)
                _positiveFillEditor.FillChanged += new EventHandler(this.positiveFill_Changed);
            if (_negativeFillEditor != null)
                _negativeFillEditor.FillChanged += new EventHandler(this.negativeFill_Changed);
            // The pie editors serve pie, sunburst and treemap pages. These two handlers are
            // therefore the ones that test several types with separate if statements.
            if (_pieBorderEditor != null)
                _pieBorderEditor.LineChanged += new EventHandler(this.pieBorder_Changed);
            if (_pieFillEditor != null)
                _pieFillEditor.FillChanged += new EventHandler(this.pieFill_Changed);
        }

        /// <summary>
        /// Shows the page for the selected label by passing its text to ShowPanel. The labels in
        /// propertyList are the same resource strings that were given to AddPropertyPanel. Nothing
        /// happens while no item is selected.
        /// </summary>
        protected override void OnPropertySelectedChanged(EventArgs e)
        {
            // show/hide the controls
            if (_series != null && this.propertyList.SelectedItem != null)
            {
                // The selected item is a resource string added by an Initialize method. ToString
                // returns that label text.
                string value = this.propertyList.SelectedItem.ToString();
                ShowPanel(value);
            }
        }

        /// <summary>
        /// Writes the fill editor's current fill into PointFills at the edited point, for whichever
        /// of the ten point-bearing series types matches first. Any other series type is ignored.
        /// These ten types are the ones whose Initialize methods create the point fill editor.
        /// </summary>
        private void pointFill_Changed(object sender, EventArgs e)
        {
            if (this._series is LineSeries)
            {
                ((LineSeries)_series).PointFills[this._pointIndex] = this._pointFillEditor.CurrentFill;
            }
            else if (this._series is PointSeries)
            {
                ((PointSeries)_series).PointFills[this._pointIndex] = this._pointFillEditor.CurrentFill;
            }
            else if (this._series is XYPointSeries)
            {
                ((XYPointSeries)_series).PointFills[this._pointIndex] = this._pointFillEditor.CurrentFill;
            }
            else if (this._series is XYLineSeries)
            {
                ((XYLineSeries)_series).PointFills[this._pointIndex] = this._pointFillEditor.CurrentFill;
            }
            else if (this._series is XYZPointSeries)
            {
                ((XYZPointSeries)_series).PointFills[this._pointIndex] = this._pointFillEditor.CurrentFill;
            }
            else if (this._series is XYZLineSeries)
            {
                ((XYZLineSeries)_series).PointFills[this._pointIndex] = this._pointFillEditor.CurrentFill;
            }
            else if (this._series is PolarPointSeries)
            {
                ((PolarPointSeries)_series).PointFills[this._pointIndex] = this._pointFillEditor.CurrentFill;
            }
            else if (this._series is PolarLineSeries)
            {
                ((PolarLineSeries)_series).PointFills[this._pointIndex] = this._pointFillEditor.CurrentFill;
            }
            else if (this._series is RadarPointSeries)
            {
                ((RadarPointSeries)_series).PointFills[this._pointIndex] = this._pointFillEditor.CurrentFill;
            }
            else if (this._series is RadarLineSeries)
            {
                ((RadarLineSeries)_series).PointFills[this._pointIndex] = this._pointFillEditor.CurrentFill;
            }
        }

        /// <summary>
        /// Line fill is written back only for the four series types that have a Line Fill page:
        /// line, XY line, polar line and radar line. The value goes into LineFills at _pointIndex.
        /// </summary>
        private void lineFill_Changed(object sender, EventArgs e)
        {
            if (this._series is LineSeries)
            {
                ((LineSeries)_series).LineFills[this._pointIndex] = this._lineFillEditor.CurrentFill;
            }
            else if (this._series is XYLineSeries)
            {
                ((XYLineSeries)_series).LineFills[this._pointIndex] = this._lineFillEditor.CurrentFill;
            }
            else if (this._series is PolarLineSeries)
            {
                ((PolarLineSeries)_series).LineFills[this._pointIndex] = this._lineFillEditor.CurrentFill;
            }
            else if (this._series is RadarLineSeries)
            {
                ((RadarLineSeries)_series).LineFills[this._pointIndex] = this._lineFillEditor.CurrentFill;
            }
        }

        /// <summary>
        /// Two editors raise this handler. Line, XY line, polar line and radar line read
        /// CurrentLine from the BorderControl2 in _lineEditor. High-low-close and XYZ line read
        /// Line from the BorderControl in _highLowCloseEditor. High-low-close stores into Lines;
        /// the others store into LineBorders.
        /// </summary>
        private void line_Changed(object sender, EventArgs e)
        {
            if (this._series is LineSeries)
            {
                ((LineSeries)_series).LineBorders[this._pointIndex] = this._lineEditor.CurrentLine;
            }
            else if (this._series is HighLowCloseSeries)
            {
                ((HighLowCloseSeries)_series).Lines[this._pointIndex] = this._highLowCloseEditor.Line;
            }                        
            else if (this._series is XYLineSeries)
            {
                ((XYLineSeries)_series).LineBorders[this._pointIndex] = this._lineEditor.CurrentLine;
            }
            else if (this._series is XYZLineSeries)
            {
                ((XYZLineSeries)_series).LineBorders[this._pointIndex] = this._highLowCloseEditor.Line;
            }
            else if (this._series is PolarLineSeries)
            {
                ((PolarLineSeries)_series).LineBorders[this._pointIndex] = this._lineEditor.CurrentLine;
            }
            else if (this._series is RadarLineSeries)
            {
                ((RadarLineSeries)_series).LineBorders[this._pointIndex] = this._lineEditor.CurrentLine;
            }
        }

        /// <summary>
        /// The point border value is stored into PointBorders at _pointIndex for the same ten
        /// point-bearing types that pointFill_Changed handles, reading the editor's Line property.
        /// </summary>
        private void pointBorder_Changed(object sender, EventArgs e)
        {
            if (this._series is LineSeries)
            {
                ((LineSeries)_series).PointBorders[this._pointIndex] = this._pointBorderEditor.Line;
            }
            else if (this._series is PointSeries)
            {
                ((PointSeries)_series).PointBorders[this._pointIndex] = this._pointBorderEditor.Line;
            }
            else if (this._series is XYPointSeries)
            {
                ((XYPointSeries)_series).PointBorders[this._pointIndex] = this._pointBorderEditor.Line;
            }
            else if (this._series is XYLineSeries)
            {
                ((XYLineSeries)_series).PointBorders[this._pointIndex] = this._pointBorderEditor.Line;
            }
            else if (this._series is XYZPointSeries)
            {
                ((XYZPointSeries)_series).PointBorders[this._pointIndex] = this._pointBorderEditor.Line;
            }
            else if (this._series is XYZLineSeries)
            {
                ((XYZLineSeries)_series).PointBorders[this._pointIndex] = this._pointBorderEditor.Line;
            }
            else if (this._series is PolarPointSeries)
            {
                ((PolarPointSeries)_series).PointBorders[this._pointIndex] = this._pointBorderEditor.Line;
            }
            else if (this._series is PolarLineSeries)
            {
                ((PolarLineSeries)_series).PointBorders[this._pointIndex] = this._pointBorderEditor.Line;
            }
            else if (this._series is RadarPointSeries)
            {
                ((RadarPointSeries)_series).PointBorders[this._pointIndex] = this._pointBorderEditor.Line;
            }
            else if (this._series is RadarLineSeries)
            {
                ((RadarLineSeries)_series).PointBorders[this._pointIndex] = this._pointBorderEditor.Line;
            }
        }

        /// <summary>
        /// Area borders go into AreaBorders at _pointIndex for area, high-low area, polar area and
        /// radar area series. Other types are ignored.
        /// </summary>
        private void areaBorder_Changed(object sender, EventArgs e)
        {
            if (this._series is AreaSeries)
            {
                ((AreaSeries)_series).AreaBorders[this._pointIndex] = this._areaBorderEditor.Line;
            }
            else if (this._series is HighLowAreaSeries)
            {
                ((HighLowAreaSeries)_series).AreaBorders[this._pointIndex] = this._areaBorderEditor.Line;
            }
            else if (this._series is PolarAreaSeries)
            {
                ((PolarAreaSeries)_series).AreaBorders[this._pointIndex] = this._areaBorderEditor.Line;
            }
            else if (this._series is RadarAreaSeries)
            {
                ((RadarAreaSeries)_series).AreaBorders[this._pointIndex] = this._areaBorderEditor.Line;
            }
        }

        /// <summary>
        /// Stores the chosen marker into PointMarkers at _pointIndex for the ten point-bearing
        /// types, then updates which point pages are usable.
        /// </summary>
        private void pointMarker_Changed(object sender, EventArgs e)
        {
            // for series that have the marker property
            if (this._series is LineSeries)
            {
                ((LineSeries)_series).PointMarkers[this._pointIndex] = this._pointMarkerEditor.CurrentMarker;
            } 
            else if (this._series is PointSeries)
            {
                ((PointSeries)_series).PointMarkers[this._pointIndex] = this._pointMarkerEditor.CurrentMarker;
            }
            else if (this._series is XYPointSeries)
            {
                ((XYPointSeries)_series).PointMarkers[this._pointIndex] = this._pointMarkerEditor.CurrentMarker;
            }
            else if (this._series is XYLineSeries)
            {
                ((XYLineSeries)_series).PointMarkers[this._pointIndex] = this._pointMarkerEditor.CurrentMarker;
            }
            else if (this._series is XYZPointSeries)
            {
                ((XYZPointSeries)_series).PointMarkers[this._pointIndex] = this._pointMarkerEditor.CurrentMarker;
            }
            else if (this._series is XYZLineSeries)
            {
                ((XYZLineSeries)_series).PointMarkers[this._pointIndex] = this._pointMarkerEditor.CurrentMarker;
            }
            else if (this._series is PolarPointSeries)
            {
                ((PolarPointSeries)_series).PointMarkers[this._pointIndex] = this._pointMarkerEditor.CurrentMarker;
            }
            else if (this._series is PolarLineSeries)
            {
                ((PolarLineSeries)_series).PointMarkers[this._pointIndex] = this._pointMarkerEditor.CurrentMarker;
            }
            else if (this._series is RadarPointSeries)
            {
                ((RadarPointSeries)_series).PointMarkers[this._pointIndex] = this._pointMarkerEditor.CurrentMarker;
            }
            else if (this._series is RadarLineSeries)
            {
                ((RadarLineSeries)_series).PointMarkers[this._pointIndex] = this._pointMarkerEditor.CurrentMarker;
            }

            // enable/disable the point border and fill if the marker is no marker
            if (this._pointMarkerEditor.CurrentMarker is NoMarker)
            {
                // The NoMarker check runs after the type branches, whatever the series type.
                // Choosing NoMarker disables the point border and fill pages, and any other marker
                // enables them again.
                _pointBorder.Enabled = false;
                _pointFill.Enabled = false;
            }
            else
            {
                _pointBorder.Enabled = true;
                _pointFill.Enabled = true;
            }            
        }
        
        /// <summary>
        /// Bar and high-low bar series store borders per point in BarBorders, and waterfall in
        /// Borders. Box-whisker replaces the series-wide Border, so _pointIndex plays no part for
        /// that type.
        /// </summary>
        private void barBorder_Changed(object sender, EventArgs e)
        {
            if (this._series is BarSeries)
            {
                ((BarSeries)_series).BarBorders[this._pointIndex] = this._barBorderEditor.Line;
            }
            else if (this._series is HighLowBarSeries)
            {
                ((HighLowBarSeries)_series).BarBorders[this._pointIndex] = this._barBorderEditor.Line;
            }
            else if (this._series is WaterfallSeries)
            {
                ((WaterfallSeries)_series).Borders[this._pointIndex] = this._barBorderEditor.Line;
            }
            else if (this._series is BoxWhiskerSeries)
            {
                ((BoxWhiskerSeries)_series).Border = this._barBorderEditor.Line;
            }
        }
        
        /// <summary>
        /// Area fills go into AreaFills at _pointIndex for the four area types, mirroring
        /// areaBorder_Changed.
        /// </summary>
        private void areaFill_Changed(object sender, EventArgs e)
        {
            if (this._series is AreaSeries)
            {
                ((AreaSeries)_series).AreaFills[this._pointIndex] = this._areaFillEditor.CurrentFill;
            }
            else if (this._series is HighLowAreaSeries)
            {
                ((HighLowAreaSeries)_series).AreaFills[this._pointIndex] = this._areaFillEditor.CurrentFill;
            }
            else if (this._series is PolarAreaSeries)
            {
                ((PolarAreaSeries)_series).AreaFills[this._pointIndex] = this._areaFillEditor.CurrentFill;
            }
            else if (this._series is RadarAreaSeries)
            {
                ((RadarAreaSeries)_series).AreaFills[this._pointIndex] = this._areaFillEditor.CurrentFill;
            }
        }
        
        /// <summary>
        /// Top bevels are stored per point for bar, high-low bar and pie series, read from the
        /// editor's Bevel property. Other types are ignored.
        /// </summary>
        private void topBevel_Changed(object sender, EventArgs e)
        {
            if (this._series is BarSeries)
            {
                ((BarSeries)this._series).TopBevels[this._pointIndex] = this._topBevelEditor.Bevel;
            }
            else if (this._series is HighLowBarSeries)
            {
                ((HighLowBarSeries)this._series).TopBevels[this._pointIndex] = this._topBevelEditor.Bevel;
            }
            else if (this._series is PieSeries)
            {
                ((PieSeries)this._series).TopBevels[this._pointIndex] = this._topBevelEditor.Bevel;
            }
        }
        
        /// <summary>
        /// Bar fills are stored per point in BarFills for bar and high-low bar series, and in Fills
        /// for waterfall. Box-whisker replaces the series-wide Fill.
        /// </summary>
        private void barFill_Changed(object sender, EventArgs e)
        {
            if (this._series is BarSeries)
            {
                ((BarSeries)this._series).BarFills[this._pointIndex] = this._barFillEditor.CurrentFill;
            }
            else if (this._series is HighLowBarSeries)
            {
                ((HighLowBarSeries)this._series).BarFills[this._pointIndex] = this._barFillEditor.CurrentFill;
            }
            else if (this._series is WaterfallSeries)
            {
                ((WaterfallSeries)this._series).Fills[this._pointIndex] = this._barFillEditor.CurrentFill;
            }
            else if (this._series is BoxWhiskerSeries)
            {
                ((BoxWhiskerSeries)this._series).Fill = this._barFillEditor.CurrentFill;
            }
        }

        /// <summary>
        /// Only open-high-low-close series have an UpLines collection edited here. Any other type
        /// leaves the series untouched.
        /// </summary>
        private void upLine_Changed(object sender, EventArgs e)
        {
            if (this._series is OpenHighLowCloseSeries)
            {
                ((OpenHighLowCloseSeries)this._series).UpLines[this._pointIndex] = this._upLineEditor.Line;
            }
        }

        /// <summary>
        /// Bottom bevels follow the same three-type rule as topBevel_Changed, writing into
        /// BottomBevels at _pointIndex.
        /// </summary>
        private void bottomBevel_Changed(object sender, EventArgs e)
        {
            if (this._series is BarSeries)
            {
                ((BarSeries)this._series).BottomBevels[this._pointIndex] = this._bottomBevelEditor.Bevel;
            }
            else if (this._series is HighLowBarSeries)
            {
                ((HighLowBarSeries)this._series).BottomBevels[this._pointIndex] = this._bottomBevelEditor.Bevel;
            }
            else if (this._series is PieSeries)
            {
                ((PieSeries)this._series).BottomBevels[this._pointIndex] = this._bottomBevelEditor.Bevel;
            }
        }

        /// <summary>
        /// Down lines are written into DownLines at _pointIndex, only for open-high-low-close
        /// series.
        /// </summary>
        private void downLine_Changed(object sender, EventArgs e)
        {
            if (this._series is OpenHighLowCloseSeries)
            {
                ((OpenHighLowCloseSeries)this._series).DownLines[this._pointIndex] = this._downLineEditor.Line;
            }
        }

        /// <summary>
        /// Candlestick up borders are stored per point in UpBorders.
        /// </summary>
        private void upBorder_Changed(object sender, EventArgs e)
        {
            if (this._series is CandlestickSeries)
            {
                ((CandlestickSeries)this._series).UpBorders[this._pointIndex] = this._upBorderEditor.Line;
            }
        }

        /// <summary>
        /// Candlestick down borders are stored per point in DownBorders.
        /// </summary>
        private void downBorder_Changed(object sender, EventArgs e)
        {
            if (this._series is CandlestickSeries)
            {
                ((CandlestickSeries)this._series).DownBorders[this._pointIndex] = this._downBorderEditor.Line;
            }
        }

        /// <summary>
        /// Bubble positive borders are stored per point in PositiveBorders.
        /// </summary>
        private void positiveBorder_Changed(object sender, EventArgs e)
        {
            if (this._series is XYBubbleSeries)
            {
                ((XYBubbleSeries)this._series).PositiveBorders[this._pointIndex] = this._positiveBorderEditor.Line;
            }
        }

        /// <summary>
        /// Candlestick up fills are stored per point in UpFills, read from the editor's
        /// CurrentFill.
        /// </summary>
        private void upFill_Changed(object sender, EventArgs e)
        {
            if (this._series is CandlestickSeries)
            {
                ((CandlestickSeries)this._series).UpFills[this._pointIndex] = this._upFillEditor.CurrentFill;
            }
        }

        /// <summary>
        /// Candlestick down fills are stored per point in DownFills.
        /// </summary>
        private void downFill_Changed(object sender, EventArgs e)
        {
            if (this._series is CandlestickSeries)
            {                
                ((CandlestickSeries)this._series).DownFills[this._pointIndex] = this._downFillEditor.CurrentFill;
            }
        }

        /// <summary>
        /// Bubble positive fills are stored per point in PositiveFills.
        /// </summary>
        private void positiveFill_Changed(object sender, EventArgs e)
        {
            if (this._series is XYBubbleSeries)
            {
                ((XYBubbleSeries)this._series).PositiveFills[this._pointIndex] = this._positiveFillEditor.CurrentFill;
            }
        }

        /// <summary>
        /// Separate if statements let every matching type run its own branch. For sunburst and
        /// treemap, the new border is stored first and then ClearBorderBranch or ClearChildBorders
        /// is called with the same index, so that call runs with the new value already in place.
        /// </summary>
        private void pieBorder_Changed(object sender, EventArgs e)
        {
            if (this._series is PieSeries)
            {
                ((PieSeries)this._series).PieBorders[this._pointIndex] = this._pieBorderEditor.Line;
            }
            // Sunburst borders go into Borders at _pointIndex, followed by ClearBorderBranch for
            // that index.
            if (this._series is SunburstSeries)
            {
                ((SunburstSeries)this._series).Borders[this._pointIndex] = this._pieBorderEditor.Line;
                ((SunburstSeries)this._series).ClearBorderBranch(this._pointIndex);
            }
            // Treemap borders go into Borders at _pointIndex, followed by ClearChildBorders for
            // that index.
            if (this._series is TreemapSeries)
            {
                ((TreemapSeries)this._series).Borders[this._pointIndex] = this._pieBorderEditor.Line;
                ((TreemapSeries)this._series).ClearChildBorders(this._pointIndex);
            }
        }
        
        /// <summary>
        /// Pie fills go into PieFills. Sunburst fills are stored and then followed by
        /// ClearFillBranch. Treemap fills are stored and then followed by CheckLabelRotationAngle.
        /// Each call uses the edited point's index.
        /// </summary>
        private void pieFill_Changed(object sender, EventArgs e)
        {
            if (this._series is PieSeries)
            {
                ((PieSeries)this._series).PieFills[this._pointIndex] = this._pieFillEditor.CurrentFill;
            }
            if (this._series is SunburstSeries)
            {
                ((SunburstSeries)this._series).Fills[this._pointIndex] = this._pieFillEditor.CurrentFill;
                ((SunburstSeries)this._series).ClearFillBranch(this._pointIndex);
            }
            if (this._series is TreemapSeries)
            {
                ((TreemapSeries)this._series).Fills[this._pointIndex] = this._pieFillEditor.CurrentFill;
                ((TreemapSeries)this._series).CheckLabelRotationAngle(this._pointIndex);
            }
        }
        
        /// <summary>
        /// Bubble negative borders are stored per point in NegativeBorders.
        /// </summary>
        private void negativeBorder_Changed(object sender, EventArgs e)
        {
            if (this._series is XYBubbleSeries)
            {
                ((XYBubbleSeries)this._series).NegativeBorders[this._pointIndex] = this._negativeBorderEditor.Line;
            }
        }

        /// <summary>
        /// Bubble negative fills are stored per point in NegativeFills.
        /// </summary>
        private void negativeFill_Changed(object sender, EventArgs e)
        {
            if (this._series is XYBubbleSeries)
            {
                ((XYBubbleSeries)this._series).NegativeFills[this._pointIndex] = this._negativeFillEditor.CurrentFill;
            }
        }

        /// <summary>
        /// Runs the base subscriptions first, then adds series_Changed when both the chart model
        /// and the series are set. Each call adds another delegate, so calls must be balanced by
        /// UninstallEventListeners to avoid duplicate rebuilds.
        /// </summary>
        protected override void InstallEventListeners()
        {
            base.InstallEventListeners();
            // Without a chart model or a series there is nothing to track, so only the base
            // listeners are installed.
            if (ChartModel != null && _series != null)
            {
                // add the series changed handler to the series
                _series.Changed += new EventHandler(this.series_Changed);
            }
        }

        /// <summary>
        /// Rebuilds the page list and reloads the editors after the series reports a change. Only
        /// the upper bound is checked, because the constructor already rejected negative indexes
        /// and _pointIndex never changes. For example, with _pointIndex 4 and the series cut to 3
        /// points, valid is false and the panels are disabled, while the list is still rebuilt.
        /// </summary>
        private void series_Changed(object sender, EventArgs e)
        {
            bool valid = this._pointIndex < this._series.Count;

            // Enabling or disabling is done before the rebuild, so the rebuilt pages start in the
            // state that matches the current point count.
            this.SetPanelsEnabled(valid);
            
            // re-initializes the format data point interface
            this.SuspendLayout();
            // The selection is saved before Clear, which empties the list and leaves nothing
            // selected.
            int index = propertyList.SelectedIndex;
            // Clearing is required because every Initialize method appends its labels with
            // AddRange. Without it, each rebuild would list every page again.
            propertyList.Items.Clear();
            // Editors that already exist are kept by the null checks in the Initialize methods,
            // so only the page list and the editor values are refreshed.
            InitializeFormatDialog();

            // Layout was suspended across the clear and refill, so the page list is laid out once,
            // after it has been rebuilt.
            this.ResumeLayout();
            // Because _series never changes, the same Initialize method refills the list with the
            // same labels, so the saved index fits again. A saved -1, meaning nothing selected,
            // also passes this test and keeps nothing selected.
            if (this.propertyList.Items.Count > index)
                this.propertyList.SelectedIndex = index;
        }

        /// <summary>
        /// Mirrors InstallEventListeners: the base listeners are removed first, then
        /// series_Changed. Removing with a new delegate works because delegates compare equal when
        /// they wrap the same method on the same object.
        /// </summary>
        protected override void UninstallEventListeners()
        {
            base.UninstallEventListeners();
            // remove the series change handler from the series
            if (_series != null)
                _series.Changed -= new EventHandler(this.series_Changed);
        }
        /// <summary>
        /// Revalidates the edited point after the chart model changes, without rebuilding the
        /// pages. valid requires the model and series to be set, the series to be found in the
        /// model through ChartDataHelper.FindOwnerCollection, and _pointIndex to be below the
        /// current Count.
        /// </summary>
        protected override void ProcessChartModelChanged(EventArgs e)
        {
            base.ProcessChartModelChanged(e);
            bool valid = false;
            
            if (ChartModel != null && _series != null)
            {
                // A null result means the series no longer belongs to any collection of this
                // model, so every page is disabled.
                object findSeries = ChartDataHelper.FindOwnerCollection(ChartModel, _series);
                // For example, a series still in the model but shortened to 2 points gives valid
                // false for _pointIndex 2, and true for 0 or 1.
                valid = findSeries != null && _pointIndex < _series.Count;
            }

            // re-initializes the format data point interface
            this.SuspendLayout();
            // All panels are set from valid first. The read-only pass then applies the
            // view-specific rule to the bevel and line fill panels.
            this.SetPanelsEnabled(valid);            
            // Runs after SetPanelsEnabled, so its settings for the bevel and line fill panels are
            // the last ones applied. It also picks up a ViewType that changed with the model.
            ToggleReadOnlyMode();
            // Layout resumes once, after both the enabled state and the read-only state have been
            // set.
            this.ResumeLayout();
        }
        #endregion Methods
    }
}
