namespace FarPoint.Win.Chart.Design.Source
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FarPoint.Win.Chart.Design.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string AddColumn
        {
            get
            {
                return ResourceManager.GetString("AddColumn", resourceCulture);
            }
        }

        internal static string AreaChart
        {
            get
            {
                return ResourceManager.GetString("AreaChart", resourceCulture);
            }
        }

        internal static string AreaSeries
        {
            get
            {
                return ResourceManager.GetString("AreaSeries", resourceCulture);
            }
        }

        internal static string AxisNA
        {
            get
            {
                return ResourceManager.GetString("AxisNA", resourceCulture);
            }
        }

        internal static string BarChart
        {
            get
            {
                return ResourceManager.GetString("BarChart", resourceCulture);
            }
        }

        internal static string BarSeries
        {
            get
            {
                return ResourceManager.GetString("BarSeries", resourceCulture);
            }
        }

        internal static string Border
        {
            get
            {
                return ResourceManager.GetString("Border", resourceCulture);
            }
        }

        internal static string BottomBevel
        {
            get
            {
                return ResourceManager.GetString("BottomBevel", resourceCulture);
            }
        }

        internal static string BtnApplyText
        {
            get
            {
                return ResourceManager.GetString("btnApplyText", resourceCulture);
            }
        }

        internal static string BtnCancelText
        {
            get
            {
                return ResourceManager.GetString("btnCancelText", resourceCulture);
            }
        }

        internal static string BtnOKText
        {
            get
            {
                return ResourceManager.GetString("btnOKText", resourceCulture);
            }
        }

        internal static string BubbleChart
        {
            get
            {
                return ResourceManager.GetString("BubbleChart", resourceCulture);
            }
        }

        internal static string CandleStickChart
        {
            get
            {
                return ResourceManager.GetString("CandleStickChart", resourceCulture);
            }
        }

        internal static string CandlestickSeries
        {
            get
            {
                return ResourceManager.GetString("CandlestickSeries", resourceCulture);
            }
        }

        internal static string Category
        {
            get
            {
                return ResourceManager.GetString("Category", resourceCulture);
            }
        }

        internal static string ChartView2D
        {
            get
            {
                return ResourceManager.GetString("ChartView2D", resourceCulture);
            }
        }

        internal static string ChartView3D
        {
            get
            {
                return ResourceManager.GetString("ChartView3D", resourceCulture);
            }
        }

        internal static string ClusteredBarChart
        {
            get
            {
                return ResourceManager.GetString("ClusteredBarChart", resourceCulture);
            }
        }

        internal static string ClusteredBarSeries
        {
            get
            {
                return ResourceManager.GetString("ClusteredBarSeries", resourceCulture);
            }
        }

        internal static string ContextMenuTextLabelArea
        {
            get
            {
                return ResourceManager.GetString("ContextMenuTextLabelArea", resourceCulture);
            }
        }

        internal static string ContextMenuTextLegendArea
        {
            get
            {
                return ResourceManager.GetString("ContextMenuTextLegendArea", resourceCulture);
            }
        }

        internal static string ContextMenuTextNewAxis
        {
            get
            {
                return ResourceManager.GetString("ContextMenuTextNewAxis", resourceCulture);
            }
        }

        internal static string ContextMenuTextNewDirectionalLight
        {
            get
            {
                return ResourceManager.GetString("ContextMenuTextNewDirectionalLight", resourceCulture);
            }
        }

        internal static string ContextMenuTextNewPositionalLight
        {
            get
            {
                return ResourceManager.GetString("ContextMenuTextNewPositionalLight", resourceCulture);
            }
        }

        internal static string ContextMenuTextNewStripe
        {
            get
            {
                return ResourceManager.GetString("ContextMenuTextNewStripe", resourceCulture);
            }
        }

        internal static string ContextMenuTextRemove
        {
            get
            {
                return ResourceManager.GetString("ContextMenuTextRemove", resourceCulture);
            }
        }

        internal static string DataPointIndexOutOfRange
        {
            get
            {
                return ResourceManager.GetString("DataPointIndexOutOfRange", resourceCulture);
            }
        }

        internal static string DeleteColumn
        {
            get
            {
                return ResourceManager.GetString("DeleteColumn", resourceCulture);
            }
        }

        internal static string DeleteRow
        {
            get
            {
                return ResourceManager.GetString("DeleteRow", resourceCulture);
            }
        }

        internal static string DesignerFormText
        {
            get
            {
                return ResourceManager.GetString("DesignerFormText", resourceCulture);
            }
        }

        internal static string Detachments
        {
            get
            {
                return ResourceManager.GetString("Detachments", resourceCulture);
            }
        }

        internal static string DirectionalLight
        {
            get
            {
                return ResourceManager.GetString("DirectionalLight", resourceCulture);
            }
        }

        internal static string DownBorder
        {
            get
            {
                return ResourceManager.GetString("DownBorder", resourceCulture);
            }
        }

        internal static string DownFill
        {
            get
            {
                return ResourceManager.GetString("DownFill", resourceCulture);
            }
        }

        internal static string DownLine
        {
            get
            {
                return ResourceManager.GetString("DownLine", resourceCulture);
            }
        }

        internal static string EditPointData
        {
            get
            {
                return ResourceManager.GetString("EditPointData", resourceCulture);
            }
        }

        internal static string EditStyles
        {
            get
            {
                return ResourceManager.GetString("EditStyles", resourceCulture);
            }
        }

        internal static string Elevation
        {
            get
            {
                return ResourceManager.GetString("Elevation", resourceCulture);
            }
        }

        internal static string ExceptionInvalidFile
        {
            get
            {
                return ResourceManager.GetString("ExceptionInvalidFile", resourceCulture);
            }
        }

        internal static string ExceptionInvalidFileType
        {
            get
            {
                return ResourceManager.GetString("ExceptionInvalidFileType", resourceCulture);
            }
        }

        internal static string Fill
        {
            get
            {
                return ResourceManager.GetString("Fill", resourceCulture);
            }
        }

        internal static string FormatAxis
        {
            get
            {
                return ResourceManager.GetString("FormatAxis", resourceCulture);
            }
        }

        internal static string FormatChartArea
        {
            get
            {
                return ResourceManager.GetString("FormatChartArea", resourceCulture);
            }
        }

        internal static string FormatDataLabels
        {
            get
            {
                return ResourceManager.GetString("FormatDataLabels", resourceCulture);
            }
        }

        internal static string FormatDataPoint
        {
            get
            {
                return ResourceManager.GetString("FormatDataPoint", resourceCulture);
            }
        }

        internal static string FormatLabelArea
        {
            get
            {
                return ResourceManager.GetString("FormatLabelArea", resourceCulture);
            }
        }

        internal static string FormatLegendArea
        {
            get
            {
                return ResourceManager.GetString("FormatLegendArea", resourceCulture);
            }
        }

        internal static string FormatObjectNotSupported
        {
            get
            {
                return ResourceManager.GetString("FormatObjectNotSupported", resourceCulture);
            }
        }

        internal static string FormatPlotArea
        {
            get
            {
                return ResourceManager.GetString("FormatPlotArea", resourceCulture);
            }
        }

        internal static string FormatSeries
        {
            get
            {
                return ResourceManager.GetString("FormatSeries", resourceCulture);
            }
        }

        internal static string GenRandomData
        {
            get
            {
                return ResourceManager.GetString("GenRandomData", resourceCulture);
            }
        }

        internal static string GenRandomDataOff
        {
            get
            {
                return ResourceManager.GetString("GenRandomDataOff", resourceCulture);
            }
        }

        internal static string GenRandomDataOn
        {
            get
            {
                return ResourceManager.GetString("GenRandomDataOn", resourceCulture);
            }
        }

        internal static string Group0
        {
            get
            {
                return ResourceManager.GetString("Group0", resourceCulture);
            }
        }

        internal static string HighLowAreaChart
        {
            get
            {
                return ResourceManager.GetString("HighLowAreaChart", resourceCulture);
            }
        }

        internal static string BoxWhiskerChart
        {
            get
            {
                return ResourceManager.GetString("BoxWhiskerChart", resourceCulture);
            }
        }

        internal static string ClusterdBoxWhiskerChart
        {
            get
            {
                return ResourceManager.GetString("ClusterdBoxWhiskerChart", resourceCulture);
            }
        }

        internal static string BoxWhiskerSeries
        {
            get
            {
                return ResourceManager.GetString("BoxWhiskerSeries", resourceCulture);
            }
        }

        internal static string ClusteredBoxWhiskerSeries
        {
            get
            {
                return ResourceManager.GetString("ClusteredBoxWhiskerSeries", resourceCulture);
            }
        }

        internal static string HighLowAreaSeries
        {
            get
            {
                return ResourceManager.GetString("HighLowAreaSeries", resourceCulture);
            }
        }

        internal static string HighLowBarChart
        {
            get
            {
                return ResourceManager.GetString("HighLowBarChart", resourceCulture);
            }
        }

        internal static string HighLowBarSeries
        {
            get
            {
                return ResourceManager.GetString("HighLowBarSeries", resourceCulture);
            }
        }

        internal static string HighLowCloseChart
        {
            get
            {
                return ResourceManager.GetString("HighLowCloseChart", resourceCulture);
            }
        }

        internal static string HighLowCloseSeries
        {
            get
            {
                return ResourceManager.GetString("HighLowCloseSeries", resourceCulture);
            }
        }

        internal static string IndexX
        {
            get
            {
                return ResourceManager.GetString("IndexX", resourceCulture);
            }
        }

        internal static string IndexZ
        {
            get
            {
                return ResourceManager.GetString("IndexZ", resourceCulture);
            }
        }

        internal static string InserRow
        {
            get
            {
                return ResourceManager.GetString("InserRow", resourceCulture);
            }
        }

        internal static string InsertColumn
        {
            get
            {
                return ResourceManager.GetString("InsertColumn", resourceCulture);
            }
        }

        internal static string LabelAreaChart
        {
            get
            {
                return ResourceManager.GetString("LabelAreaChart", resourceCulture);
            }
        }

        internal static string LabelBarChart
        {
            get
            {
                return ResourceManager.GetString("LabelBarChart", resourceCulture);
            }
        }

        internal static string LabelBubbleChart
        {
            get
            {
                return ResourceManager.GetString("LabelBubbleChart", resourceCulture);
            }
        }

        internal static string LabelCandlestickChart
        {
            get
            {
                return ResourceManager.GetString("LabelCandlestickChart", resourceCulture);
            }
        }

        internal static string LabelClusteredBarChart
        {
            get
            {
                return ResourceManager.GetString("LabelClusteredBarChart", resourceCulture);
            }
        }

        internal static string LabelHighLowAreaChart
        {
            get
            {
                return ResourceManager.GetString("LabelHighLowAreaChart", resourceCulture);
            }
        }

        internal static string LabelHighLowBarChart
        {
            get
            {
                return ResourceManager.GetString("LabelHighLowBarChart", resourceCulture);
            }
        }

        internal static string LabelHighLowCloseChart
        {
            get
            {
                return ResourceManager.GetString("LabelHighLowCloseChart", resourceCulture);
            }
        }

        internal static string LabelLineChart
        {
            get
            {
                return ResourceManager.GetString("LabelLineChart", resourceCulture);
            }
        }

        internal static string LabelOpenHighLowCloseChart
        {
            get
            {
                return ResourceManager.GetString("LabelOpenHighLowCloseChart", resourceCulture);
            }
        }

        internal static string LabelPieChart
        {
            get
            {
                return ResourceManager.GetString("LabelPieChart", resourceCulture);
            }
        }

        internal static string LabelPointChart
        {
            get
            {
                return ResourceManager.GetString("LabelPointChart", resourceCulture);
            }
        }

        internal static string LabelPolarAreaChart
        {
            get
            {
                return ResourceManager.GetString("LabelPolarAreaChart", resourceCulture);
            }
        }

        internal static string LabelPolarLineChart
        {
            get
            {
                return ResourceManager.GetString("LabelPolarLineChart", resourceCulture);
            }
        }

        internal static string LabelPolarPointChart
        {
            get
            {
                return ResourceManager.GetString("LabelPolarPointChart", resourceCulture);
            }
        }

        internal static string LabelRadarAreaChart
        {
            get
            {
                return ResourceManager.GetString("LabelRadarAreaChart", resourceCulture);
            }
        }

        internal static string LabelRadarLineChart
        {
            get
            {
                return ResourceManager.GetString("LabelRadarLineChart", resourceCulture);
            }
        }

        internal static string LabelRadarPointChart
        {
            get
            {
                return ResourceManager.GetString("LabelRadarPointChart", resourceCulture);
            }
        }

        internal static string LabelStackedAreaChart
        {
            get
            {
                return ResourceManager.GetString("LabelStackedAreaChart", resourceCulture);
            }
        }

        internal static string LabelStackedBarChart
        {
            get
            {
                return ResourceManager.GetString("LabelStackedBarChart", resourceCulture);
            }
        }

        internal static string LabelStackedLineChart
        {
            get
            {
                return ResourceManager.GetString("LabelStackedLineChart", resourceCulture);
            }
        }

        internal static string LabelStackedPointChart
        {
            get
            {
                return ResourceManager.GetString("LabelStackedPointChart", resourceCulture);
            }
        }

        internal static string LabelXYLineChart
        {
            get
            {
                return ResourceManager.GetString("LabelXYLineChart", resourceCulture);
            }
        }

        internal static string LabelXYPointChart
        {
            get
            {
                return ResourceManager.GetString("LabelXYPointChart", resourceCulture);
            }
        }

        internal static string LabelXYZLineChart
        {
            get
            {
                return ResourceManager.GetString("LabelXYZLineChart", resourceCulture);
            }
        }

        internal static string LabelXYZPointChart
        {
            get
            {
                return ResourceManager.GetString("LabelXYZPointChart", resourceCulture);
            }
        }

        internal static string LabelXYZSurfaceChart
        {
            get
            {
                return ResourceManager.GetString("LabelXYZSurfaceChart", resourceCulture);
            }
        }

        internal static string LblPointText
        {
            get
            {
                return ResourceManager.GetString("lblPointText", resourceCulture);
            }
        }

        internal static string Lights
        {
            get
            {
                return ResourceManager.GetString("Lights", resourceCulture);
            }
        }

        internal static string Line
        {
            get
            {
                return ResourceManager.GetString("Line", resourceCulture);
            }
        }

        internal static string LineChart
        {
            get
            {
                return ResourceManager.GetString("LineChart", resourceCulture);
            }
        }

        internal static string LineSeries
        {
            get
            {
                return ResourceManager.GetString("LineSeries", resourceCulture);
            }
        }

        internal static string Marker
        {
            get
            {
                return ResourceManager.GetString("Marker", resourceCulture);
            }
        }

        internal static string MenuTextNewAxis
        {
            get
            {
                return ResourceManager.GetString("MenuTextNewAxis", resourceCulture);
            }
        }

        internal static string MenuTextNewStripe
        {
            get
            {
                return ResourceManager.GetString("MenuTextNewStripe", resourceCulture);
            }
        }

        internal static string MenuTextRemove
        {
            get
            {
                return ResourceManager.GetString("MenuTextRemove", resourceCulture);
            }
        }

        internal static string NegativeBorder
        {
            get
            {
                return ResourceManager.GetString("NegativeBorder", resourceCulture);
            }
        }

        internal static string NegativeFill
        {
            get
            {
                return ResourceManager.GetString("NegativeFill", resourceCulture);
            }
        }

        internal static string NewLabelAreaText
        {
            get
            {
                return ResourceManager.GetString("NewLabelAreaText", resourceCulture);
            }
        }

        internal static string OpenFileErrorMessage
        {
            get
            {
                return ResourceManager.GetString("OpenFileErrorMessage", resourceCulture);
            }
        }

        internal static string OpenFileTitle
        {
            get
            {
                return ResourceManager.GetString("OpenFileTitle", resourceCulture);
            }
        }

        internal static string OpenHighLowCloseChart
        {
            get
            {
                return ResourceManager.GetString("OpenHighLowCloseChart", resourceCulture);
            }
        }

        internal static string OpenHighLowCloseSeries
        {
            get
            {
                return ResourceManager.GetString("OpenHighLowCloseSeries", resourceCulture);
            }
        }

        internal static string PieChart
        {
            get
            {
                return ResourceManager.GetString("PieChart", resourceCulture);
            }
        }

        internal static string PiePlotArea
        {
            get
            {
                return ResourceManager.GetString("PiePlotArea", resourceCulture);
            }
        }

        internal static string PieSeries
        {
            get
            {
                return ResourceManager.GetString("PieSeries", resourceCulture);
            }
        }

        internal static string SunburstChart
        {
            get
            {
                return ResourceManager.GetString("SunburstChart", resourceCulture);
            }
        }

        internal static string SunburstPlotArea
        {
            get
            {
                return ResourceManager.GetString("SunburstPlotArea", resourceCulture);
            }
        }

        internal static string SunburstSeries
        {
            get
            {
                return ResourceManager.GetString("SunburstSeries", resourceCulture);
            }
        }

        internal static string TreeMapPlotArea
        {
            get
            {
                return ResourceManager.GetString("TreeMapPlotArea", resourceCulture);
            }
        }

        internal static string TreeMapChart
        {
            get
            {
                return ResourceManager.GetString("TreeMapChart", resourceCulture);
            }
        }

        internal static string TreeMapSeries
        {
            get
            {
                return ResourceManager.GetString("TreeMapSeries", resourceCulture);
            }
        }

        internal static string FunnelChart
        {
            get
            {
                return ResourceManager.GetString("FunnelChart", resourceCulture);
            }
        }

        internal static string FunnelSeries
        {
            get
            {
                return ResourceManager.GetString("FunnelSeries", resourceCulture);
            }
        }

        internal static string ParetoChart
        {
            get
            {
                return ResourceManager.GetString("ParetoChart", resourceCulture);
            }
        }

        internal static string ParetoSeries
        {
            get
            {
                return ResourceManager.GetString("ParetoSeries", resourceCulture);
            }
        }

        internal static string HistogramBarSeries
        {
            get
            {
                return ResourceManager.GetString("HistogramBarSeries", resourceCulture);
            }
        }

        internal static string HistogramLineSeries
        {
            get
            {
                return ResourceManager.GetString("HistogramLineSeries", resourceCulture);
            }
        }

        internal static string HistogramChart
        {
            get
            {
                return ResourceManager.GetString("HistogramChart", resourceCulture);
            }
        }

        internal static string HistogramSeries
        {
            get
            {
                return ResourceManager.GetString("HistogramSeries", resourceCulture);
            }
        }

        internal static string WaterfallChart
        {
            get
            {
                return ResourceManager.GetString("WaterfallChart", resourceCulture);
            }
        }

        internal static string WaterfallSeries
        {
            get
            {
                return ResourceManager.GetString("WaterfallSeries", resourceCulture);
            }
        }

        internal static string PointBorder
        {
            get
            {
                return ResourceManager.GetString("PointBorder", resourceCulture);
            }
        }

        internal static string PointChart
        {
            get
            {
                return ResourceManager.GetString("PointChart", resourceCulture);
            }
        }

        internal static string PointDataEditorText
        {
            get
            {
                return ResourceManager.GetString("PointDataEditorText", resourceCulture);
            }
        }

        internal static string PointFill
        {
            get
            {
                return ResourceManager.GetString("PointFill", resourceCulture);
            }
        }

        internal static string PointMarker
        {
            get
            {
                return ResourceManager.GetString("PointMarker", resourceCulture);
            }
        }

        internal static string PointSeries
        {
            get
            {
                return ResourceManager.GetString("PointSeries", resourceCulture);
            }
        }

        internal static string PolarAreaSeries
        {
            get
            {
                return ResourceManager.GetString("PolarAreaSeries", resourceCulture);
            }
        }

        internal static string PolarLineSeries
        {
            get
            {
                return ResourceManager.GetString("PolarLineSeries", resourceCulture);
            }
        }

        internal static string PolarPlotArea
        {
            get
            {
                return ResourceManager.GetString("PolarPlotArea", resourceCulture);
            }
        }

        internal static string PolarPointSeries
        {
            get
            {
                return ResourceManager.GetString("PolarPointSeries", resourceCulture);
            }
        }

        internal static string PositionalLight
        {
            get
            {
                return ResourceManager.GetString("PositionalLight", resourceCulture);
            }
        }

        internal static string PositiveBorder
        {
            get
            {
                return ResourceManager.GetString("PositiveBorder", resourceCulture);
            }
        }

        internal static string PositiveFill
        {
            get
            {
                return ResourceManager.GetString("PositiveFill", resourceCulture);
            }
        }

        internal static string RadarAreaSeries
        {
            get
            {
                return ResourceManager.GetString("RadarAreaSeries", resourceCulture);
            }
        }

        internal static string RadarLineSeries
        {
            get
            {
                return ResourceManager.GetString("RadarLineSeries", resourceCulture);
            }
        }

        internal static string RadarPlotArea
        {
            get
            {
                return ResourceManager.GetString("RadarPlotArea", resourceCulture);
            }
        }

        internal static string RadarPointSeries
        {
            get
            {
                return ResourceManager.GetString("RadarPointSeries", resourceCulture);
            }
        }

        internal static string Rotation
        {
            get
            {
                return ResourceManager.GetString("Rotation", resourceCulture);
            }
        }

        internal static string SaveFileErrorMessage
        {
            get
            {
                return ResourceManager.GetString("SaveFileErrorMessage", resourceCulture);
            }
        }

        internal static string SaveFileTitle
        {
            get
            {
                return ResourceManager.GetString("SaveFileTitle", resourceCulture);
            }
        }

        internal static string SaveSettingsMsgBoxCaption
        {
            get
            {
                return ResourceManager.GetString("SaveSettingsMsgBoxCaption", resourceCulture);
            }
        }

        internal static string SaveSettingsMsgBoxText
        {
            get
            {
                return ResourceManager.GetString("SaveSettingsMsgBoxText", resourceCulture);
            }
        }

        internal static string Series0
        {
            get
            {
                return ResourceManager.GetString("Series0", resourceCulture);
            }
        }

        internal static string Series1
        {
            get
            {
                return ResourceManager.GetString("Series1", resourceCulture);
            }
        }

        internal static string Series2
        {
            get
            {
                return ResourceManager.GetString("Series2", resourceCulture);
            }
        }

        internal static string SeriesName
        {
            get
            {
                return ResourceManager.GetString("SeriesName", resourceCulture);
            }
        }

        internal static string StackedAreaChart
        {
            get
            {
                return ResourceManager.GetString("StackedAreaChart", resourceCulture);
            }
        }

        internal static string StackedAreaSeries
        {
            get
            {
                return ResourceManager.GetString("StackedAreaSeries", resourceCulture);
            }
        }

        internal static string StackedBarChart
        {
            get
            {
                return ResourceManager.GetString("StackedBarChart", resourceCulture);
            }
        }

        internal static string StackedBarSeries
        {
            get
            {
                return ResourceManager.GetString("StackedBarSeries", resourceCulture);
            }
        }

        internal static string StackedLineChart
        {
            get
            {
                return ResourceManager.GetString("StackedLineChart", resourceCulture);
            }
        }

        internal static string StackedLineSeries
        {
            get
            {
                return ResourceManager.GetString("StackedLineSeries", resourceCulture);
            }
        }

        internal static string StackedPointChart
        {
            get
            {
                return ResourceManager.GetString("StackedPointChart", resourceCulture);
            }
        }

        internal static string StackedPointSeries
        {
            get
            {
                return ResourceManager.GetString("StackedPointSeries", resourceCulture);
            }
        }

        internal static string SurfaceChart
        {
            get
            {
                return ResourceManager.GetString("SurfaceChart", resourceCulture);
            }
        }

        internal static string TextLabelArea
        {
            get
            {
                return ResourceManager.GetString("TextLabelArea", resourceCulture);
            }
        }

        internal static string TextLegendArea
        {
            get
            {
                return ResourceManager.GetString("TextLegendArea", resourceCulture);
            }
        }

        internal static string TlStrBtnDeleteText
        {
            get
            {
                return ResourceManager.GetString("tlStrBtnDeleteText", resourceCulture);
            }
        }

        internal static string TlStrBtnMoveDownText
        {
            get
            {
                return ResourceManager.GetString("tlStrBtnMoveDownText", resourceCulture);
            }
        }

        internal static string TlStrBtnMoveUpText
        {
            get
            {
                return ResourceManager.GetString("tlStrBtnMoveUpText", resourceCulture);
            }
        }

        internal static string TlStrBtnOpenText
        {
            get
            {
                return ResourceManager.GetString("tlStrBtnOpenText", resourceCulture);
            }
        }

        internal static string TlStrBtnSaveText
        {
            get
            {
                return ResourceManager.GetString("tlStrBtnSaveText", resourceCulture);
            }
        }

        internal static string TlStrBtnChartView
        {
            get
            {
                return ResourceManager.GetString("tlStrBtnChartView", resourceCulture);
            }
        }

        internal static string TlStrBtnAdd
        {
            get
            {
                return ResourceManager.GetString("tlStrBtnAdd", resourceCulture);
            }
        }

        internal static string TopBevel
        {
            get
            {
                return ResourceManager.GetString("TopBevel", resourceCulture);
            }
        }

        internal static string TreeNodeAxis
        {
            get
            {
                return ResourceManager.GetString("TreeNodeAxis", resourceCulture);
            }
        }

        internal static string TreeNodeChartModel
        {
            get
            {
                return ResourceManager.GetString("TreeNodeChartModel", resourceCulture);
            }
        }

        internal static string TreeNodeLabelAreas
        {
            get
            {
                return ResourceManager.GetString("TreeNodeLabelAreas", resourceCulture);
            }
        }

        internal static string TreeNodeLegendAreas
        {
            get
            {
                return ResourceManager.GetString("TreeNodeLegendAreas", resourceCulture);
            }
        }

        internal static string TreeNodePlotAreas
        {
            get
            {
                return ResourceManager.GetString("TreeNodePlotAreas", resourceCulture);
            }
        }

        internal static string TreeNodePolarAngleAxis
        {
            get
            {
                return ResourceManager.GetString("TreeNodePolarAngleAxis", resourceCulture);
            }
        }

        internal static string TreeNodePolarRadiusAxis
        {
            get
            {
                return ResourceManager.GetString("TreeNodePolarRadiusAxis", resourceCulture);
            }
        }

        internal static string TreeNodeRadarIndexAxis
        {
            get
            {
                return ResourceManager.GetString("TreeNodeRadarIndexAxis", resourceCulture);
            }
        }

        internal static string TreeNodeErrorBar
        {
            get
            {
                return ResourceManager.GetString("TreeNodeErrorBar", resourceCulture);
            }
        }

        internal static string TreeNodeOpenErrorBar
        {
            get
            {
                return ResourceManager.GetString("TreeNodeOpenErrorBar", resourceCulture);
            }
        }

        internal static string TreeNodeHighErrorBar
        {
            get
            {
                return ResourceManager.GetString("TreeNodeHighErrorBar", resourceCulture);
            }
        }

        internal static string TreeNodeLowErrorBar
        {
            get
            {
                return ResourceManager.GetString("TreeNodeLowErrorBar", resourceCulture);
            }
        }

        internal static string TreeNodeCloseErrorBar
        {
            get
            {
                return ResourceManager.GetString("TreeNodeCloseErrorBar", resourceCulture);
            }
        }

        internal static string TreeNodeVerticalErrorBar
        {
            get
            {
                return ResourceManager.GetString("TreeNodeVerticalErrorBar", resourceCulture);
            }
        }

        internal static string TreeNodeHorizontalErrorBar
        {
            get
            {
                return ResourceManager.GetString("TreeNodeHorizontalErrorBar", resourceCulture);
            }
        }

        internal static string TreeNodeRadarValueAxis
        {
            get
            {
                return ResourceManager.GetString("TreeNodeRadarValueAxis", resourceCulture);
            }
        }

        internal static string TreeNodeXIndexAxis
        {
            get
            {
                return ResourceManager.GetString("TreeNodeXIndexAxis", resourceCulture);
            }
        }

        internal static string TreeNodeXValueAxis
        {
            get
            {
                return ResourceManager.GetString("TreeNodeXValueAxis", resourceCulture);
            }
        }

        internal static string TreeNodeYValueAxis
        {
            get
            {
                return ResourceManager.GetString("TreeNodeYValueAxis", resourceCulture);
            }
        }

        internal static string TreeNodeZIndexAxis
        {
            get
            {
                return ResourceManager.GetString("TreeNodeZIndexAxis", resourceCulture);
            }
        }

        internal static string TreeNodeZValueAxis
        {
            get
            {
                return ResourceManager.GetString("TreeNodeZValueAxis", resourceCulture);
            }
        }

        internal static string UpBorder
        {
            get
            {
                return ResourceManager.GetString("UpBorder", resourceCulture);
            }
        }

        internal static string UpFill
        {
            get
            {
                return ResourceManager.GetString("UpFill", resourceCulture);
            }
        }

        internal static string UpLine
        {
            get
            {
                return ResourceManager.GetString("UpLine", resourceCulture);
            }
        }

        internal static string Value
        {
            get
            {
                return ResourceManager.GetString("Value", resourceCulture);
            }
        }

        internal static string ValueClose
        {
            get
            {
                return ResourceManager.GetString("ValueClose", resourceCulture);
            }
        }

        internal static string ValueHigh
        {
            get
            {
                return ResourceManager.GetString("ValueHigh", resourceCulture);
            }
        }

        internal static string ValueLow
        {
            get
            {
                return ResourceManager.GetString("ValueLow", resourceCulture);
            }
        }

        internal static string ValueOpen
        {
            get
            {
                return ResourceManager.GetString("ValueOpen", resourceCulture);
            }
        }

        internal static string ValueSize
        {
            get
            {
                return ResourceManager.GetString("ValueSize", resourceCulture);
            }
        }

        internal static string ValueX
        {
            get
            {
                return ResourceManager.GetString("ValueX", resourceCulture);
            }
        }

        internal static string ValueY
        {
            get
            {
                return ResourceManager.GetString("ValueY", resourceCulture);
            }
        }

        internal static string ValueZ
        {
            get
            {
                return ResourceManager.GetString("ValueZ", resourceCulture);
            }
        }

        internal static string XAxisAngle
        {
            get
            {
                return ResourceManager.GetString("XAxisAngle", resourceCulture);
            }
        }

        internal static string XAxisIndex
        {
            get
            {
                return ResourceManager.GetString("XAxisIndex", resourceCulture);
            }
        }

        internal static string XAxisRadarIndex
        {
            get
            {
                return ResourceManager.GetString("XAxisRadarIndex", resourceCulture);
            }
        }

        internal static string XAxisValue
        {
            get
            {
                return ResourceManager.GetString("XAxisValue", resourceCulture);
            }
        }

        internal static string XYBubbleSeries
        {
            get
            {
                return ResourceManager.GetString("XYBubbleSeries", resourceCulture);
            }
        }

        internal static string XYLineSeries
        {
            get
            {
                return ResourceManager.GetString("XYLineSeries", resourceCulture);
            }
        }

        internal static string XYPlotArea
        {
            get
            {
                return ResourceManager.GetString("XYPlotArea", resourceCulture);
            }
        }

        internal static string XYPointSeries
        {
            get
            {
                return ResourceManager.GetString("XYPointSeries", resourceCulture);
            }
        }

        internal static string XYZLineSeries
        {
            get
            {
                return ResourceManager.GetString("XYZLineSeries", resourceCulture);
            }
        }

        internal static string XYZPlotArea
        {
            get
            {
                return ResourceManager.GetString("XYZPlotArea", resourceCulture);
            }
        }

        internal static string XYZPointSeries
        {
            get
            {
                return ResourceManager.GetString("XYZPointSeries", resourceCulture);
            }
        }

        internal static string XYZSurfaceSeries
        {
            get
            {
                return ResourceManager.GetString("XYZSurfaceSeries", resourceCulture);
            }
        }

        internal static string YAxisIndex
        {
            get
            {
                return ResourceManager.GetString("YAxisIndex", resourceCulture);
            }
        }

        internal static string YAxisRadarValue
        {
            get
            {
                return ResourceManager.GetString("YAxisRadarValue", resourceCulture);
            }
        }

        internal static string YAxisRadius
        {
            get
            {
                return ResourceManager.GetString("YAxisRadius", resourceCulture);
            }
        }

        internal static string YAxisValue
        {
            get
            {
                return ResourceManager.GetString("YAxisValue", resourceCulture);
            }
        }

        internal static string YPlotArea
        {
            get
            {
                return ResourceManager.GetString("YPlotArea", resourceCulture);
            }
        }

        internal static string ZAxisIndex
        {
            get
            {
                return ResourceManager.GetString("ZAxisIndex", resourceCulture);
            }
        }

        internal static string ZAxisValue
        {
            get
            {
                return ResourceManager.GetString("ZAxisValue", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DesignerIcon2D
        {
            get
            {
                object obj = ResourceManager.GetObject("DesignerIcon2D", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DesignerIcon3D
        {
            get
            {
                object obj = ResourceManager.GetObject("DesignerIcon3D", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DesignerIconAdd
        {
            get
            {
                object obj = ResourceManager.GetObject("DesignerIconAdd", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DesignerIconChartView
        {
            get
            {
                object obj = ResourceManager.GetObject("DesignerIconChartView", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DesignerIconDelete
        {
            get
            {
                object obj = ResourceManager.GetObject("DesignerIconDelete", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DesignerIconMoveDown
        {
            get
            {
                object obj = ResourceManager.GetObject("DesignerIconMoveDown", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DesignerIconMoveUp
        {
            get
            {
                object obj = ResourceManager.GetObject("DesignerIconMoveUp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DesignerIconOpen
        {
            get
            {
                object obj = ResourceManager.GetObject("DesignerIconOpen", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DesignerIconSave
        {
            get
            {
                object obj = ResourceManager.GetObject("DesignerIconSave", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Windows.Forms.ImageListStreamer.
        /// </summary>
        internal static System.Windows.Forms.ImageListStreamer DesignerImageList1ImageStream
        {
            get
            {
                object obj = ResourceManager.GetObject("DesignerImageList1ImageStream", resourceCulture);
                return ((System.Windows.Forms.ImageListStreamer)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Point.
        /// </summary>
        internal static System.Drawing.Point DesignerImageList1TrayLocation
        {
            get
            {
                object obj = ResourceManager.GetObject("DesignerImageList1TrayLocation", resourceCulture);
                return ((System.Drawing.Point)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Windows.Forms.ImageListStreamer.
        /// </summary>
        internal static System.Windows.Forms.ImageListStreamer DesignerImageListImageStream
        {
            get
            {
                object obj = ResourceManager.GetObject("DesignerImageListImageStream", resourceCulture);
                return ((System.Windows.Forms.ImageListStreamer)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Point.
        /// </summary>
        internal static System.Drawing.Point DesignerImageListTrayLocation
        {
            get
            {
                object obj = ResourceManager.GetObject("DesignerImageListTrayLocation", resourceCulture);
                return ((System.Drawing.Point)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Windows.Forms.ImageListStreamer.
        /// </summary>
        internal static System.Windows.Forms.ImageListStreamer DesignerToolBarImagesListImageStream
        {
            get
            {
                object obj = ResourceManager.GetObject("DesignerToolBarImagesListImageStream", resourceCulture);
                return ((System.Windows.Forms.ImageListStreamer)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Point.
        /// </summary>
        internal static System.Drawing.Point DesignerToolBarImagesListTrayLocation
        {
            get
            {
                object obj = ResourceManager.GetObject("DesignerToolBarImagesListTrayLocation", resourceCulture);
                return ((System.Drawing.Point)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Point.
        /// </summary>
        internal static System.Drawing.Point DesignerToolStripTrayLocation
        {
            get
            {
                object obj = ResourceManager.GetObject("DesignerToolStripTrayLocation", resourceCulture);
                return ((System.Drawing.Point)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon DesignerFormIcon
        {
            get
            {
                object obj = ResourceManager.GetObject("DesignerFormIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
    }
}
