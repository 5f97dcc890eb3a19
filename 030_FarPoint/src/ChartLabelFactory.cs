/*
 * Builds the text of data-point labels for chart series. The static factory methods choose a
 * creator class from the runtime types of the plot area and the series. Each creator is bound to
 * one series and one point index, and its GetLabelText gathers the enabled parts (series name,
 * category, one or more values, percentage) and joins them with the series' LabelSeparator. Label
 * switches come from the series, mostly copied once in the constructor, and numbers go through
 * LabelFormatHelper, which prefers an ILabelFormatter over a number-format string. Subclasses
 * redeclare Series and Index with other types, so the casts to SeriesLabelBase are how the series
 * and point index are reached.
 */
using FarPoint.Win;
using FarPoint.Win.Chart;
using System;
using System.Collections.Generic;

internal static class ChartLabelFactory
{
	/// <summary>
	/// Tells CreateFormatter which value is being formatted. The base class ignores it. The pie,
	/// sunburst and treemap overrides return an empty helper for XValue and throw for ZValue and
	/// SizeValue.
	/// </summary>
	internal enum LabelValueKind
	{
		XValue,
		YValue,
		ZValue,
		SizeValue
	}

	/// <summary>
	/// Contract shared by every creator: GetLabelText returns the joined label. It sets isNegative
	/// to true only when a shown value is below zero and the series' LabelNegativeRed is on.
	/// </summary>
	internal interface ILabelCreator
	{
		string GetLabelText(out bool isNegative);
	}

	/// <summary>
	/// Parts offered by creators whose points have one category and one value: the Y, pie, sunburst
	/// and treemap creators.
	/// </summary>
	internal interface ICategoryValueLabels
	{
		string GetCategoryText();

		string GetValueText(out bool isNegative);
	}

	/// <summary>
	/// Separate X and Y value parts for creators that place points by coordinates; each getter sets
	/// its own negative flag.
	/// </summary>
	internal interface IXYLabelParts : ILabelCreator
	{
		string GetXValueText(out bool isNegative);

		string GetYValueText(out bool isNegative);
	}

	internal interface IRadarLabelParts : ILabelCreator
	{
		string GetValueText(out bool isNegative);

		string GetCategoryText();
	}

	/// <summary>
	/// Adds a Z value part, which never reports a negative flag.
	/// </summary>
	internal interface IXYZLabelParts : IXYLabelParts, ILabelCreator
	{
		string GetZValueText();
	}

	/// <summary>
	/// Base of every creator. It holds the series and the zero-based point index that all value
	/// lookups use, and it supplies the joining and formatting helpers. Its own label is empty.
	/// </summary>
	internal class SeriesLabelBase : ILabelCreator
	{
		private Series series;

		private int index;

		public Series Series
		{
			get
			{
				return series;
			}
			set
			{
				series = value;
			}
		}

		public int Index
		{
			get
			{
				return index;
			}
			set
			{
				index = value;
			}
		}

		/// <summary>
		/// The index is not checked here; each getter uses it directly as a position in the series'
		/// value collections.
		/// </summary>
		public SeriesLabelBase(Series series, int index)
		{
			Series = series;
			Index = index;
		}

		/// <summary>
		/// Returns an empty label with isNegative false; a subclass must override this to produce
		/// any text.
		/// </summary>
		public virtual string GetLabelText(out bool isNegative)
		{
			isNegative = false;
			return string.Empty;
		}

		/// <summary>
		/// Returns string.Empty when there are no parts instead of calling Join. Otherwise the
		/// parts are joined in the order they were added, e.g. ["Sales", "12"] with separator " | "
		/// gives "Sales | 12".
		/// </summary>
		protected string JoinLabelParts(List<string> parts)
		{
			string result = string.Empty;
			if (parts.Count > 0)
			{
				result = string.Join(Series.LabelSeparator, parts.ToArray());
			}
			return result;
		}

		/// <summary>
		/// Reads the name from the series held by SeriesLabelBase. The XY, XYZ and polar creators
		/// declare their own GetSeriesName that returns an axis number format, so their label
		/// methods call base.GetSeriesName to reach this one.
		/// </summary>
		protected string GetSeriesName()
		{
			return Series.SeriesName;
		}

		/// <summary>
		/// Ignores kind and builds the helper from the series' LabelFormatter and
		/// LabelNumberFormat. As a result X, Y, Z and size values share one format unless an
		/// override splits them.
		/// </summary>
		protected virtual LabelFormatHelper CreateFormatter(LabelValueKind kind)
		{
			return new LabelFormatHelper(Series.LabelFormatter, Series.LabelNumberFormat);
		}

		/// <summary>
		/// Builds a new helper on each call, so a change to the series' formatter or number format
		/// shows on the next label without rebuilding the creator.
		/// </summary>
		protected virtual string FormatValue(double value, LabelValueKind kind)
		{
			LabelFormatHelper formatHelper = CreateFormatter(kind);
			return formatHelper.FormatDouble(value);
		}
	}

	/// <summary>
	/// Labels the points of XY line, point and bubble series. Series holds the plot area and Index
	/// holds the typed XY series, alongside the base's series and point index.
	/// </summary>
	internal class XYLabelCreator : SeriesLabelBase, IXYLabelParts, ILabelCreator
	{
		private XYPlotArea plotArea;

		private XYSeries xySeries;

		private DoubleCollection xValues;

		private DoubleCollection yValues;

		private bool showXValue;

		private bool showYValue;

		/// <summary>
		/// Hides SeriesLabelBase.Series: in this class and its subclasses, Series is the plot area,
		/// and base.Series reaches the series itself.
		/// </summary>
		public XYPlotArea Series
		{
			get
			{
				return plotArea;
			}
			set
			{
				plotArea = value;
			}
		}

		/// <summary>
		/// Hides the int Index: here Index is the XY series, and base.Index is the point position.
		/// </summary>
		public XYSeries Index
		{
			get
			{
				return xySeries;
			}
			set
			{
				xySeries = value;
			}
		}

		public DoubleCollection XValues
		{
			get
			{
				return xValues;
			}
			set
			{
				xValues = value;
			}
		}

		public DoubleCollection YValues
		{
			get
			{
				return yValues;
			}
			set
			{
				yValues = value;
			}
		}

		public bool ShowXValue
		{
			get
			{
				return showXValue;
			}
			set
			{
				showXValue = value;
			}
		}

		public bool ShowYValue
		{
			get
			{
				return showYValue;
			}
			set
			{
				showYValue = value;
			}
		}

		/// <summary>
		/// Copies the value collections and the X/Y label switches from whichever of the three XY
		/// series types is given. The bool switches are read once, so a later change to
		/// LabelContainsXValue does not affect this creator. Any other XYSeries type throws
		/// ArgumentException, but CreateLabelCreator only routes the three handled types here.
		/// </summary>
		public XYLabelCreator(XYPlotArea plotArea, XYSeries series, int index)
			: base(series, index)
		{
			Series = plotArea;
			Index = series;
			if (series is XYPointSeries)
			{
				XYPointSeries xYPointSeries = series as XYPointSeries;
				XValues = xYPointSeries.XValues;
				YValues = xYPointSeries.YValues;
				ShowXValue = xYPointSeries.LabelContainsXValue;
				ShowYValue = xYPointSeries.LabelContainsYValue;
			}
			else if (series is XYLineSeries)
			{
				XYLineSeries xYLineSeries = series as XYLineSeries;
				XValues = xYLineSeries.XValues;
				YValues = xYLineSeries.YValues;
				ShowXValue = xYLineSeries.LabelContainsXValue;
				ShowYValue = xYLineSeries.LabelContainsYValue;
			}
			else
			{
				if (!(series is XYBubbleSeries))
				{
					throw new ArgumentException("Unrecognized XYZSeries type");
				}
				XYBubbleSeries xYBubbleSeries = series as XYBubbleSeries;
				XValues = xYBubbleSeries.XValues;
				YValues = xYBubbleSeries.YValues;
				ShowXValue = xYBubbleSeries.LabelContainsXValue;
				ShowYValue = xYBubbleSeries.LabelContainsYValue;
			}
		}

		public string GetXValueText(out bool isNegative)
		{
			isNegative = false;
			// With no X values, the point index is used as the X coordinate, e.g. index 3 gives
			// 3.0 formatted as an X value. A positional X is never flagged as negative.
			double value = ((XValues.Count <= 0) ? base.Index : XValues[base.Index]);
			if (base.Series.LabelNegativeRed && XValues.Count > 0 && value < 0.0)
			{
				isNegative = true;
			}
			return FormatValue(value, LabelValueKind.XValue);
		}

		public string GetYValueText(out bool isNegative)
		{
			isNegative = false;
			// YValues is indexed without a count check, so it must hold an entry at the point
			// index.
			double value = YValues[base.Index];
			if (base.Series.LabelNegativeRed && value < 0.0)
			{
				isNegative = true;
			}
			return FormatValue(value, LabelValueKind.YValue);
		}

		public override string GetLabelText(out bool isNegative)
		{
			List<string> list = new List<string>();
			isNegative = false;
			// The series-name switch is read live from the XY series, while the X and Y switches
			// are the copies taken in the constructor.
			if (Index.LabelContainsSeriesName)
			{
				list.Add(base.GetSeriesName());
			}
			if (ShowXValue)
			{
				// The X part's negative flag is discarded, so only the Y value can set isNegative
				// in this method.
				list.Add(GetXValueText(out var _));
			}
			if (ShowYValue)
			{
				list.Add(GetYValueText(out isNegative));
			}
			return JoinLabelParts(list);
		}

		/// <summary>
		/// Returns the formatter of the first X axis whose AxisId equals the series' XAxisId, or
		/// null when no axis matches.
		/// </summary>
		protected ILabelFormatter GetXAxisFormatter()
		{
			foreach (ValueAxis xAxis in Series.XAxes)
			{
				if (xAxis.AxisId == Index.XAxisId)
				{
					return xAxis.LabelFormatter;
				}
			}
			return null;
		}

		/// <summary>
		/// Hides the base GetSeriesName and returns the matched X axis's LabelNumberFormat, or an
		/// empty string when no axis matches. GetLabelText calls base.GetSeriesName to get the
		/// series name instead.
		/// </summary>
		protected string GetSeriesName()
		{
			foreach (ValueAxis xAxis in Series.XAxes)
			{
				if (xAxis.AxisId == Index.XAxisId)
				{
					return xAxis.LabelNumberFormat;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Same lookup as for the X axis, but over YAxes by the series' YAxisId; returns null when
		/// no axis matches.
		/// </summary>
		protected ILabelFormatter GetYAxisFormatter()
		{
			foreach (ValueAxis yAxis in Series.YAxes)
			{
				if (yAxis.AxisId == Index.YAxisId)
				{
					return yAxis.LabelFormatter;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the matched Y axis's number format, or an empty string when no axis matches.
		/// </summary>
		protected string GetYAxisNumberFormat()
		{
			foreach (ValueAxis yAxis in Series.YAxes)
			{
				if (yAxis.AxisId == Index.YAxisId)
				{
					return yAxis.LabelNumberFormat;
				}
			}
			return string.Empty;
		}
	}

	/// <summary>
	/// Adds the bubble size as a fourth value part after the XY name, X and Y parts.
	/// </summary>
	internal class XYBubbleLabelCreator : XYLabelCreator
	{
		private XYBubbleSeries bubbleSeries;

		private DoubleCollection sizeValues;

		private bool showSeriesName;

		/// <summary>
		/// Series is now the bubble series, Index holds its size values and XValues holds its
		/// series-name switch. Each hides the XYLabelCreator member of the same name.
		/// </summary>
		public XYBubbleSeries Series
		{
			get
			{
				return bubbleSeries;
			}
			set
			{
				bubbleSeries = value;
			}
		}

		public DoubleCollection Index
		{
			get
			{
				return sizeValues;
			}
			set
			{
				sizeValues = value;
			}
		}

		public bool XValues
		{
			get
			{
				return showSeriesName;
			}
			set
			{
				showSeriesName = value;
			}
		}

		/// <summary>
		/// The base constructor has already filled the X/Y collections and switches from the same
		/// series; this constructor only adds the bubble-specific members.
		/// </summary>
		public XYBubbleLabelCreator(XYPlotArea plotArea, XYBubbleSeries series, int index)
			: base(plotArea, series, index)
		{
			Series = series;
			Index = series.SizeValues;
			XValues = series.LabelContainsSeriesName;
		}

		private string GetSizeValueText()
		{
			// With no size values, every point's size part shows 1.0. Otherwise the size at the
			// point index is used.
			double value = ((Series.SizeValues.Count <= 0) ? 1.0 : Series.SizeValues[((SeriesLabelBase)this).Index]);
			return FormatSizeValue(value);
		}

		/// <summary>
		/// Formats with the series' LabelFormatter when one is set, or else with its number format.
		/// It does not go through CreateFormatter, so an override of that method leaves the size
		/// text unchanged.
		/// </summary>
		private string FormatSizeValue(double value)
		{
			if (((SeriesLabelBase)this).Series.LabelFormatter != null)
			{
				return ChartHelpers.FormatWithLabelFormatter(value, ((SeriesLabelBase)this).Series.LabelFormatter);
			}
			return ChartHelpers.FormatNumberSafe(value, ((SeriesLabelBase)this).Series.LabelNumberFormat);
		}

		public override string GetLabelText(out bool isNegative)
		{
			List<string> list = new List<string>();
			isNegative = false;
			// base.Index is the XYSeries held by XYLabelCreator. Unlike the parent, the X, Y and
			// size switches here are read live from the bubble series rather than from the
			// constructor copies.
			if (base.Index.LabelContainsSeriesName)
			{
				list.Add(((SeriesLabelBase)this).Series.SeriesName);
			}
			if (Series.LabelContainsXValue)
			{
				// Both the X and Y getters write isNegative, so when both are shown the Y value
				// decides the flag.
				list.Add(GetXValueText(out isNegative));
			}
			if (Series.LabelContainsYValue)
			{
				list.Add(GetYValueText(out isNegative));
			}
			if (Series.LabelContainsSizeValue)
			{
				list.Add(GetSizeValueText());
			}
			return JoinLabelParts(list);
		}
	}

	/// <summary>
	/// Labels XYZ point and line series with up to three value parts. As in XYLabelCreator, Series
	/// holds the plot area and Index holds the typed series.
	/// </summary>
	internal class XYZLabelCreator : SeriesLabelBase, IXYZLabelParts, IXYLabelParts, ILabelCreator
	{
		private XYZPlotArea plotArea;

		private XYZSeries xyzSeries;

		private DoubleCollection xValues;

		private DoubleCollection yValues;

		private DoubleCollection zValues;

		private bool showXValue;

		private bool showYValue;

		private bool showZValue;

		public XYZPlotArea Series
		{
			get
			{
				return plotArea;
			}
			set
			{
				plotArea = value;
			}
		}

		public XYZSeries Index
		{
			get
			{
				return xyzSeries;
			}
			set
			{
				xyzSeries = value;
			}
		}

		public DoubleCollection XValues
		{
			get
			{
				return xValues;
			}
			set
			{
				xValues = value;
			}
		}

		public DoubleCollection YValues
		{
			get
			{
				return yValues;
			}
			set
			{
				yValues = value;
			}
		}

		public DoubleCollection ZValues
		{
			get
			{
				return zValues;
			}
			set
			{
				zValues = value;
			}
		}

		public bool ShowXValue
		{
			get
			{
				return showXValue;
			}
			set
			{
				showXValue = value;
			}
		}

		public bool ShowYValue
		{
			get
			{
				return showYValue;
			}
			set
			{
				showYValue = value;
			}
		}

		public bool ShowZValue
		{
			get
			{
				return showZValue;
			}
			set
			{
				showZValue = value;
			}
		}

		/// <summary>
		/// Copies the collections and the three switches once, from the point or line subtype. Any
		/// other XYZSeries type throws ArgumentException.
		/// </summary>
		public XYZLabelCreator(XYZPlotArea plotArea, XYZSeries series, int index)
			: base(series, index)
		{
			Series = plotArea;
			Index = series;
			if (series is XYZPointSeries)
			{
				XYZPointSeries xYZPointSeries = series as XYZPointSeries;
				XValues = xYZPointSeries.XValues;
				YValues = xYZPointSeries.YValues;
				ZValues = xYZPointSeries.ZValues;
				ShowXValue = xYZPointSeries.LabelContainsXValue;
				ShowYValue = xYZPointSeries.LabelContainsYValue;
				ShowZValue = xYZPointSeries.LabelContainsZValue;
			}
			else
			{
				if (!(series is XYZLineSeries))
				{
					throw new ArgumentException("Unrecognized XYZSeries type");
				}
				XYZLineSeries xYZLineSeries = series as XYZLineSeries;
				XValues = xYZLineSeries.XValues;
				YValues = xYZLineSeries.YValues;
				ZValues = xYZLineSeries.ZValues;
				ShowXValue = xYZLineSeries.LabelContainsXValue;
				ShowYValue = xYZLineSeries.LabelContainsYValue;
				ShowZValue = xYZLineSeries.LabelContainsZValue;
			}
		}

		/// <summary>
		/// Returns the formatter of the first X axis whose AxisId matches the series' XAxisId, or
		/// null when none matches. The Y and Z lookups below follow the same pattern.
		/// </summary>
		protected ILabelFormatter GetXAxisFormatter()
		{
			foreach (ValueAxis xAxis in Series.XAxes)
			{
				if (xAxis.AxisId == Index.XAxisId)
				{
					return xAxis.LabelFormatter;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the matched X axis's number format rather than a name. GetLabelText reaches the
		/// series name through base.GetSeriesName.
		/// </summary>
		protected string GetSeriesName()
		{
			foreach (ValueAxis xAxis in Series.XAxes)
			{
				if (xAxis.AxisId == Index.XAxisId)
				{
					return xAxis.LabelNumberFormat;
				}
			}
			return string.Empty;
		}

		protected ILabelFormatter GetYAxisFormatter()
		{
			foreach (ValueAxis yAxis in Series.YAxes)
			{
				if (yAxis.AxisId == Index.YAxisId)
				{
					return yAxis.LabelFormatter;
				}
			}
			return null;
		}

		protected string GetYAxisNumberFormat()
		{
			foreach (ValueAxis yAxis in Series.YAxes)
			{
				if (yAxis.AxisId == Index.YAxisId)
				{
					return yAxis.LabelNumberFormat;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Searches the plot area's ZAxes by the series' ZAxisId; returns null when nothing
		/// matches.
		/// </summary>
		protected ILabelFormatter GetZAxisFormatter()
		{
			foreach (ValueAxis zAxis in Series.ZAxes)
			{
				if (zAxis.AxisId == Index.ZAxisId)
				{
					return zAxis.LabelFormatter;
				}
			}
			return null;
		}

		protected string GetZAxisNumberFormat()
		{
			foreach (ValueAxis zAxis in Series.ZAxes)
			{
				if (zAxis.AxisId == Index.ZAxisId)
				{
					return zAxis.LabelNumberFormat;
				}
			}
			return string.Empty;
		}

		public string GetXValueText(out bool isNegative)
		{
			// Unlike XYLabelCreator, there is no fallback to the point index when XValues is
			// empty.
			double value = XValues[base.Index];
			isNegative = false;
			if (base.Series.LabelNegativeRed && value < 0.0)
			{
				isNegative = true;
			}
			return FormatValue(value, LabelValueKind.XValue);
		}

		public string GetYValueText(out bool isNegative)
		{
			isNegative = false;
			double value = YValues[base.Index];
			if (base.Series.LabelNegativeRed && value < 0.0)
			{
				isNegative = true;
			}
			return FormatValue(value, LabelValueKind.YValue);
		}

		/// <summary>
		/// The Z part never sets isNegative, so a negative Z is not flagged.
		/// </summary>
		public string GetZValueText()
		{
			double value = ZValues[base.Index];
			return FormatValue(value, LabelValueKind.ZValue);
		}

		public override string GetLabelText(out bool isNegative)
		{
			List<string> list = new List<string>();
			isNegative = false;
			// base.Series is the series, so the name switch is read live, while the X, Y and Z
			// switches come from the constructor copies.
			if (base.Series.LabelContainsSeriesName)
			{
				list.Add(base.GetSeriesName());
			}
			if (ShowXValue)
			{
				// Y is requested after X, so a shown Y overwrites the flag set by X.
				list.Add(GetXValueText(out isNegative));
			}
			if (ShowYValue)
			{
				list.Add(GetYValueText(out isNegative));
			}
			if (ShowZValue)
			{
				list.Add(GetZValueText());
			}
			return JoinLabelParts(list);
		}
	}

	/// <summary>
	/// Labels polar line, area and point series. Its X and Y parts follow the XYLabelCreator rules,
	/// including the positional X when XValues is empty.
	/// </summary>
	internal class PolarLabelCreator : SeriesLabelBase, IXYLabelParts, ILabelCreator
	{
		private PolarPlotArea plotArea;

		private PolarSeries polarSeries;

		private DoubleCollection xValues;

		private DoubleCollection yValues;

		private bool showXValue;

		private bool showYValue;

		public PolarPlotArea Series
		{
			get
			{
				return plotArea;
			}
			set
			{
				plotArea = value;
			}
		}

		public PolarSeries Index
		{
			get
			{
				return polarSeries;
			}
			set
			{
				polarSeries = value;
			}
		}

		public DoubleCollection XValues
		{
			get
			{
				return xValues;
			}
			set
			{
				xValues = value;
			}
		}

		public DoubleCollection YValues
		{
			get
			{
				return yValues;
			}
			set
			{
				yValues = value;
			}
		}

		public bool ShowXValue
		{
			get
			{
				return showXValue;
			}
			set
			{
				showXValue = value;
			}
		}

		public bool ShowYValue
		{
			get
			{
				return showYValue;
			}
			set
			{
				showYValue = value;
			}
		}

		/// <summary>
		/// Only the line, area and point subtypes are handled. CreateLabelCreator passes any
		/// PolarSeries, so any other subtype ends in this ArgumentException.
		/// </summary>
		public PolarLabelCreator(PolarPlotArea plotArea, PolarSeries series, int index)
			: base(series, index)
		{
			Series = plotArea;
			Index = series;
			if (series is PolarLineSeries)
			{
				PolarLineSeries polarLineSeries = series as PolarLineSeries;
				XValues = polarLineSeries.XValues;
				YValues = polarLineSeries.YValues;
				ShowXValue = polarLineSeries.LabelContainsXValue;
				ShowYValue = polarLineSeries.LabelContainsYValue;
			}
			else if (series is PolarAreaSeries)
			{
				PolarAreaSeries polarAreaSeries = series as PolarAreaSeries;
				XValues = polarAreaSeries.XValues;
				YValues = polarAreaSeries.YValues;
				ShowXValue = polarAreaSeries.LabelContainsXValue;
				ShowYValue = polarAreaSeries.LabelContainsYValue;
			}
			else
			{
				if (!(series is PolarPointSeries))
				{
					throw new ArgumentException("Unrecognized PolarSeries type");
				}
				PolarPointSeries polarPointSeries = series as PolarPointSeries;
				XValues = polarPointSeries.XValues;
				YValues = polarPointSeries.YValues;
				ShowXValue = polarPointSeries.LabelContainsXValue;
				ShowYValue = polarPointSeries.LabelContainsYValue;
			}
		}

		/// <summary>
		/// The name switch is read live from base.Series; X then Y each write isNegative, so the
		/// last shown value decides.
		/// </summary>
		public override string GetLabelText(out bool isNegative)
		{
			List<string> list = new List<string>();
			isNegative = false;
			if (base.Series.LabelContainsSeriesName)
			{
				list.Add(base.GetSeriesName());
			}
			if (ShowXValue)
			{
				list.Add(GetXValueText(out isNegative));
			}
			if (ShowYValue)
			{
				list.Add(GetYValueText(out isNegative));
			}
			return JoinLabelParts(list);
		}

		public string GetYValueText(out bool isNegative)
		{
			isNegative = false;
			double value = YValues[base.Index];
			if (base.Series.LabelNegativeRed && value < 0.0)
			{
				isNegative = true;
			}
			return FormatValue(value, LabelValueKind.YValue);
		}

		public string GetXValueText(out bool isNegative)
		{
			isNegative = false;
			// With no X values the point index is shown as X, e.g. index 2 gives 2.0, and that
			// value is never flagged as negative.
			double value = ((XValues.Count <= 0) ? base.Index : XValues[base.Index]);
			if (base.Series.LabelNegativeRed && XValues.Count > 0 && value < 0.0)
			{
				isNegative = true;
			}
			return FormatValue(value, LabelValueKind.XValue);
		}

		/// <summary>
		/// Searches the plot area's YAxes as radius axes for the one matching the series' YAxisId;
		/// returns null when none matches.
		/// </summary>
		protected ILabelFormatter GetRadiusAxisFormatter()
		{
			foreach (PolarRadiusAxis yAxis in Series.YAxes)
			{
				if (yAxis.AxisId == Index.YAxisId)
				{
					return yAxis.LabelFormatter;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the matched radius axis's number format, or an empty string. GetLabelText uses
		/// base.GetSeriesName for the name.
		/// </summary>
		protected string GetSeriesName()
		{
			foreach (PolarRadiusAxis yAxis in Series.YAxes)
			{
				if (yAxis.AxisId == Index.YAxisId)
				{
					return yAxis.LabelNumberFormat;
				}
			}
			return string.Empty;
		}
	}

	/// <summary>
	/// Turns a point index into category text, falling back to a 1-based ordinal. The radar, Y,
	/// pie, sunburst and treemap creators each build one with their XValue formatter.
	/// </summary>
	internal class CategoryLabelResolver
	{
		private LabelFormatHelper formatter;

		public LabelFormatHelper Formatter
		{
			get
			{
				return formatter;
			}
			set
			{
				formatter = value;
			}
		}

		public CategoryLabelResolver(LabelFormatHelper formatter)
		{
			Formatter = formatter;
		}

		/// <summary>
		/// No names at all gives index+1 formatted, e.g. index 0 gives "1". An index outside the
		/// names gives an empty string. Otherwise the result is the name at that index, or an empty
		/// string if that entry is null.
		/// </summary>
		public string GetCategory(StringCollection categoryNames, int index)
		{
			if (categoryNames.Count == 0)
			{
				return Formatter.FormatInteger(index + 1);
			}
			if (0 <= index && index < categoryNames.Count)
			{
				// The numeric value at the index replaces the stored text only when the helper has
				// a formatter or a number format and the names come from a data source that
				// reports it can convert to DateTime.
				if (Formatter.HasFormat() && categoryNames.DataSource is IChartSupportDataSource)
				{
					IChartSupportDataSource iChartSupportDataSource = (IChartSupportDataSource)categoryNames.DataSource;
					if (iChartSupportDataSource.CanConvertToDateTime())
					{
						double doubleValue = iChartSupportDataSource.GetDoubleValue(index);
						return Formatter.FormatDouble(doubleValue);
					}
				}
				return categoryNames[index] ?? string.Empty;
			}
			return string.Empty;
		}

		/// <summary>
		/// Same rules as GetCategory, but it counts tree nodes rather than category names. In
		/// addition, a node whose category is null or empty also falls back to the ordinal.
		/// </summary>
		public string GetTreeNodeCategory(ChartTreeData treeData, int index)
		{
			if (treeData.Nodes.Count == 0)
			{
				return Formatter.FormatInteger(index + 1);
			}
			if (0 <= index && index < treeData.Nodes.Count)
			{
				// The parsing path runs only when the helper has a format and the categories' data
				// source is an IChartSupportDataSource that can convert to DateTime.
				if (Formatter.HasFormat() && treeData.Categories.DataSource is IChartSupportDataSource)
				{
					IChartSupportDataSource iChartSupportDataSource = (IChartSupportDataSource)treeData.Categories.DataSource;
					if (iChartSupportDataSource.CanConvertToDateTime())
					{
						// Here the category text is parsed as a double using the current culture,
						// or else as a date. Text that is neither is shown as it is.
						double value;
						if (double.TryParse(treeData.Nodes[index].Category, out value))
						{
							return Formatter.FormatDouble(value);
						}
						DateTime dateValue;
						if (DateTime.TryParse(treeData.Nodes[index].Category, out dateValue))
						{
							// The parsed date is turned into its OLE Automation date number so
							// that FormatDouble can format it like any other double.
							return Formatter.FormatDouble(dateValue.ToOADate());
						}
					}
				}
				if (string.IsNullOrEmpty(treeData.Nodes[index].Category))
				{
					return Formatter.FormatInteger(index + 1);
				}
				return treeData.Nodes[index].Category;
			}
			return string.Empty;
		}
	}

	/// <summary>
	/// Labels radar line, area and point series with a series name, a category and one value.
	/// </summary>
	internal class RadarLabelCreator : SeriesLabelBase, IRadarLabelParts, ILabelCreator
	{
		private RadarPlotArea plotArea;

		private RadarSeries radarSeries;

		private StringCollection categoryNames;

		private DoubleCollection values;

		private bool showCategoryName;

		private bool showValue;

		public RadarPlotArea Series
		{
			get
			{
				return plotArea;
			}
			set
			{
				plotArea = value;
			}
		}

		public RadarSeries Index
		{
			get
			{
				return radarSeries;
			}
			set
			{
				radarSeries = value;
			}
		}

		public StringCollection CategoryNames
		{
			get
			{
				return categoryNames;
			}
			set
			{
				categoryNames = value;
			}
		}

		public DoubleCollection Values
		{
			get
			{
				return values;
			}
			set
			{
				values = value;
			}
		}

		public bool ShowCategoryName
		{
			get
			{
				return showCategoryName;
			}
			set
			{
				showCategoryName = value;
			}
		}

		public bool ShowValue
		{
			get
			{
				return showValue;
			}
			set
			{
				showValue = value;
			}
		}

		/// <summary>
		/// Category names and the category switch are shared by every RadarSeries, so they are read
		/// before the type checks. The value collection and value switch come from the subtype, and
		/// any other subtype throws.
		/// </summary>
		public RadarLabelCreator(RadarPlotArea plotArea, RadarSeries series, int index)
			: base(series, index)
		{
			Series = plotArea;
			Index = series;
			CategoryNames = series.CategoryNames;
			ShowCategoryName = series.LabelContainsCategoryName;
			if (series is RadarLineSeries)
			{
				RadarLineSeries radarLineSeries = series as RadarLineSeries;
				Values = radarLineSeries.Values;
				ShowValue = radarLineSeries.LabelContainsValue;
			}
			else if (series is RadarAreaSeries)
			{
				RadarAreaSeries radarAreaSeries = series as RadarAreaSeries;
				Values = radarAreaSeries.Values;
				ShowValue = radarAreaSeries.LabelContainsValue;
			}
			else
			{
				if (!(series is RadarPointSeries))
				{
					throw new ArgumentException("Unrecognized RadarSeries type");
				}
				RadarPointSeries radarPointSeries = series as RadarPointSeries;
				Values = radarPointSeries.Values;
				ShowValue = radarPointSeries.LabelContainsValue;
			}
		}

		public virtual string GetValueText(out bool isNegative)
		{
			// Uses the YValue kind; the base CreateFormatter gives the series' own format for
			// every kind.
			double value = Values[base.Index];
			isNegative = false;
			if (base.Series.LabelNegativeRed && value < 0.0)
			{
				isNegative = true;
			}
			return FormatValue(value, LabelValueKind.YValue);
		}

		public virtual string GetCategoryText()
		{
			// The XValue helper carries the series' formatter, so categories from a date-capable
			// data source are formatted with it.
			LabelFormatHelper formatHelper = CreateFormatter(LabelValueKind.XValue);
			return new CategoryLabelResolver(formatHelper).GetCategory(CategoryNames, base.Index);
		}

		public override string GetLabelText(out bool isNegative)
		{
			List<string> list = new List<string>();
			isNegative = false;
			// Parts are added in a fixed order: series name, category, value. Only the value part
			// can set isNegative.
			if (base.Series.LabelContainsSeriesName)
			{
				list.Add(GetSeriesName());
			}
			if (ShowCategoryName)
			{
				list.Add(GetCategoryText());
			}
			if (ShowValue)
			{
				list.Add(GetValueText(out isNegative));
			}
			return JoinLabelParts(list);
		}

		/// <summary>
		/// Returns the number format of the radar value axis that matches the series' YAxisId, or
		/// an empty string when none matches.
		/// </summary>
		private string GetYAxisNumberFormat()
		{
			foreach (RadarValueAxis yAxis in Series.YAxes)
			{
				if (yAxis.AxisId == Index.YAxisId)
				{
					return yAxis.LabelNumberFormat;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Returns that axis's formatter, or null when none matches.
		/// </summary>
		private ILabelFormatter GetYAxisFormatter()
		{
			foreach (RadarValueAxis yAxis in Series.YAxes)
			{
				if (yAxis.AxisId == Index.YAxisId)
				{
					return yAxis.LabelFormatter;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Labels category-based Y series and is the base of the box-whisker, high-low and pie
	/// creators. It adds an optional percentage part to the name, category and value parts.
	/// </summary>
	internal class YLabelCreator : SeriesLabelBase, ICategoryValueLabels
	{
		private YPlotArea plotArea;

		private YSeries ySeries;

		private StringCollection categoryNames;

		private DoubleCollection values;

		private bool showCategoryName;

		private bool showValue;

		private bool showPercentage;

		public YPlotArea Series
		{
			get
			{
				return plotArea;
			}
			set
			{
				plotArea = value;
			}
		}

		public YSeries Index
		{
			get
			{
				return ySeries;
			}
			set
			{
				ySeries = value;
			}
		}

		public StringCollection CategoryNames
		{
			get
			{
				return categoryNames;
			}
			set
			{
				categoryNames = value;
			}
		}

		public DoubleCollection Values
		{
			get
			{
				return values;
			}
			set
			{
				values = value;
			}
		}

		public bool ShowCategoryName
		{
			get
			{
				return showCategoryName;
			}
			set
			{
				showCategoryName = value;
			}
		}

		public bool ShowValue
		{
			get
			{
				return showValue;
			}
			set
			{
				showValue = value;
			}
		}

		public bool ShowPercentage
		{
			get
			{
				return showPercentage;
			}
			set
			{
				showPercentage = value;
			}
		}

		/// <summary>
		/// For the high-low, high-low-close, open-high-low-close and candlestick types, neither
		/// Values nor ShowValue is set, so they stay null and false; those subclasses keep their
		/// own collections. Box-whisker sets only ShowValue, and any other type throws.
		/// </summary>
		public YLabelCreator(YPlotArea plotArea, YSeries series, int index)
			: base(series, index)
		{
			Series = plotArea;
			Index = series;
			CategoryNames = series.CategoryNames;
			ShowCategoryName = series.LabelContainsCategoryName;
			if (series is BarSeries)
			{
				BarSeries barSeries = series as BarSeries;
				Values = barSeries.Values;
				ShowValue = barSeries.LabelContainsValue;
			}
			else if (series is AreaSeries)
			{
				AreaSeries areaSeries = series as AreaSeries;
				Values = areaSeries.Values;
				ShowValue = areaSeries.LabelContainsValue;
			}
			else if (series is PointSeries)
			{
				PointSeries pointSeries = series as PointSeries;
				Values = pointSeries.Values;
				ShowValue = pointSeries.LabelContainsValue;
			}
			else if (series is LineSeries)
			{
				LineSeries lineSeries = series as LineSeries;
				Values = lineSeries.Values;
				ShowValue = lineSeries.LabelContainsValue;
			}
			else if (!(series is HighLowAreaSeries) && !(series is HighLowBarSeries) && !(series is HighLowCloseSeries) && !(series is OpenHighLowCloseSeries) && !(series is CandlestickSeries))
			{
				// Reached only for types outside bar, area, point, line and the five high-low and
				// candlestick types.
				if (series is WaterfallSeries)
				{
					WaterfallSeries waterfallSeries = series as WaterfallSeries;
					Values = waterfallSeries.Values;
					ShowValue = waterfallSeries.LabelContainsValue;
				}
				else
				{
					if (!(series is BoxWhiskerSeries))
					{
						throw new ArgumentException("Unrecognized YSeries type");
					}
					BoxWhiskerSeries boxWhiskerSeries = series as BoxWhiskerSeries;
					ShowValue = boxWhiskerSeries.LabelContainsValue;
				}
			}
		}

		/// <summary>
		/// Takes the data and switches directly and leaves this class's plot area and typed series
		/// unset. PieLabelCreator builds on this constructor.
		/// </summary>
		public YLabelCreator(Series series, int index, StringCollection categoryNames, DoubleCollection values, bool showCategoryName, bool showValue)
			: base(series, index)
		{
			CategoryNames = categoryNames;
			Values = values;
			ShowCategoryName = showCategoryName;
			ShowValue = showValue;
		}

		/// <summary>
		/// Gives this point's share of the absolute finite values, rounded to whole percents and
		/// corrected so the shares shown add up to 100. A non-finite point gives an empty string,
		/// and a zero total gives 0 formatted as a percentage.
		/// </summary>
		public virtual string GetPercentageText()
		{
			if (!ChartHelpers.IsFiniteValue(Values[base.Index]))
			{
				return string.Empty;
			}
			double percentage = 0.0;
			int count = Values.Count;
			double total = 0.0;
			// The total adds absolute values and skips non-finite ones, e.g. values 3, -1 and NaN
			// give a total of 4.
			for (int i = 0; i < count; i++)
			{
				if (ChartHelpers.IsFiniteValue(Values[i]))
				{
					total += Math.Abs(Values[i]);
				}
			}
			if (total != 0.0)
			{
				double share = 0.0;
				double otherSum = 0.0;
				int largestRemainderIndex = 0;
				double largestRemainder = 0.0;
				// Finds the point whose exact share lies farthest from its nearest whole number.
				// The strict comparison keeps the first such point on ties, and index 0 stays
				// chosen when every share is whole.
				for (int j = 0; j < count; j++)
				{
					if (ChartHelpers.IsFiniteValue(Values[j]))
					{
						share = Math.Abs(Values[j] * 100.0 / total);
						share = Math.Abs(share - Math.Round(share, MidpointRounding.AwayFromZero));
						if (share > largestRemainder)
						{
							largestRemainderIndex = j;
							largestRemainder = share;
						}
					}
				}
				// Adds the rounded absolute shares of every other finite point.
				for (int k = 0; k < count; k++)
				{
					if (ChartHelpers.IsFiniteValue(Values[k]) && k != largestRemainderIndex)
					{
						otherSum += Math.Round(Math.Abs(Values[k]) * 100.0 / total, MidpointRounding.AwayFromZero);
					}
				}
				// This point's rounded share keeps its sign. Example with values 1, 1, 1: each
				// share is 33.33, index 0 wins the tie, and the others sum to 66, so point 0 shows
				// 34 while points 1 and 2 show 33.
				share = Math.Round(Values[base.Index] * 100.0 / total, MidpointRounding.AwayFromZero);
				// Only the largest-remainder point takes up the rounding gap, and the result keeps
				// that point's sign.
				if (largestRemainderIndex == base.Index && otherSum + share != 100.0)
				{
					percentage = (100.0 - otherSum) / 100.0;
					if (share < 0.0)
					{
						percentage *= -1.0;
					}
				}
				else
				{
					percentage = share / 100.0;
				}
			}
			// The "p0" format multiplies by 100 and applies the current culture's percent pattern
			// with no decimals, so 0.34 is shown as 34 with the culture's percent sign.
			return percentage.ToString("p0");
		}

		public virtual string GetValueText(out bool isNegative)
		{
			isNegative = false;
			// Values is indexed directly. For box-whisker series it is never set, and
			// BoxWhiskerLabelCreator overrides GetLabelText without calling this.
			double value = Values[base.Index];
			if (base.Series.LabelNegativeRed && value < 0.0)
			{
				isNegative = true;
			}
			return FormatValue(value, LabelValueKind.YValue);
		}

		public virtual string GetCategoryText()
		{
			LabelFormatHelper formatHelper = CreateFormatter(LabelValueKind.XValue);
			return new CategoryLabelResolver(formatHelper).GetCategory(CategoryNames, base.Index);
		}

		/// <summary>
		/// Parts are added in order: name, category, value, percentage. Among the shown creators,
		/// only PieLabelCreator sets ShowPercentage, so the other Y creators never add a
		/// percentage.
		/// </summary>
		public override string GetLabelText(out bool isNegative)
		{
			List<string> list = new List<string>();
			isNegative = false;
			if (base.Series.LabelContainsSeriesName)
			{
				list.Add(GetSeriesName());
			}
			if (ShowCategoryName)
			{
				list.Add(GetCategoryText());
			}
			if (ShowValue)
			{
				list.Add(GetValueText(out isNegative));
			}
			if (ShowPercentage)
			{
				list.Add(GetPercentageText());
			}
			return JoinLabelParts(list);
		}

		/// <summary>
		/// Returns the number format of the value axis matching the series' YAxisId, or an empty
		/// string when none matches.
		/// </summary>
		private string GetYAxisNumberFormat()
		{
			foreach (ValueAxis yAxis in Series.YAxes)
			{
				if (yAxis.AxisId == Index.YAxisId)
				{
					return yAxis.LabelNumberFormat;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Same lookup, returning the axis formatter or null.
		/// </summary>
		private ILabelFormatter GetYAxisFormatter()
		{
			foreach (ValueAxis yAxis in Series.YAxes)
			{
				if (yAxis.AxisId == Index.YAxisId)
				{
					return yAxis.LabelFormatter;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Labels one calculated value of a box-whisker point. valueIndex is passed along with the
	/// point index to the series' GetCalculatedValue.
	/// </summary>
	internal class BoxWhiskerLabelCreator : YLabelCreator
	{
		private int valueIndex;

		private bool flag;

		public bool Series
		{
			get
			{
				return flag;
			}
			set
			{
				flag = value;
			}
		}

		public BoxWhiskerLabelCreator(YPlotArea plotArea, BoxWhiskerSeries series, int index, int valueIndex)
			: base(plotArea, series, index)
		{
			this.valueIndex = valueIndex;
		}

		private string GetCalculatedValueText()
		{
			// Casts through SeriesLabelBase to reach the series and point index, then formats the
			// result as a Y value.
			double calculatedValue = ((BoxWhiskerSeries)((SeriesLabelBase)this).Series).GetCalculatedValue(((SeriesLabelBase)this).Index, valueIndex);
			return FormatValue(calculatedValue, LabelValueKind.YValue);
		}

		/// <summary>
		/// isNegative always stays false here, and no percentage part is added.
		/// </summary>
		public override string GetLabelText(out bool isNegative)
		{
			isNegative = false;
			List<string> list = new List<string>();
			if (((SeriesLabelBase)this).Series.LabelContainsSeriesName)
			{
				list.Add(GetSeriesName());
			}
			if (ShowCategoryName)
			{
				list.Add(GetCategoryText());
			}
			if (ShowValue)
			{
				list.Add(GetCalculatedValueText());
			}
			return JoinLabelParts(list);
		}
	}

	/// <summary>
	/// Labels high-low area and bar series and is the base of the close and open creators. In this
	/// class, Series holds the high values, Index the low values, CategoryNames the high switch and
	/// Values the low switch.
	/// </summary>
	internal class HighLowLabelCreator : YLabelCreator
	{
		private DoubleCollection highValues;

		private DoubleCollection lowValues;

		private bool showHighValue;

		private bool showLowValue;

		public DoubleCollection Series
		{
			get
			{
				return highValues;
			}
			set
			{
				highValues = value;
			}
		}

		public DoubleCollection Index
		{
			get
			{
				return lowValues;
			}
			set
			{
				lowValues = value;
			}
		}

		public bool CategoryNames
		{
			get
			{
				return showHighValue;
			}
			set
			{
				showHighValue = value;
			}
		}

		public bool Values
		{
			get
			{
				return showLowValue;
			}
			set
			{
				showLowValue = value;
			}
		}

		/// <summary>
		/// Both typed constructors forward to the general one. The YLabelCreator base leaves Values
		/// and ShowValue unset for these series types.
		/// </summary>
		public HighLowLabelCreator(YPlotArea plotArea, HighLowAreaSeries series, int index)
			: this(plotArea, series, index, series.HighValues, series.LowValues, series.LabelContainsHighValue, series.LabelContainsLowValue)
		{
		}

		public HighLowLabelCreator(YPlotArea plotArea, HighLowBarSeries series, int index)
			: this(plotArea, series, index, series.HighValues, series.LowValues, series.LabelContainsHighValue, series.LabelContainsLowValue)
		{
		}

		/// <summary>
		/// Lets subclasses pass their own high and low collections and switches.
		/// </summary>
		public HighLowLabelCreator(YPlotArea plotArea, YSeries series, int index, DoubleCollection highValues, DoubleCollection lowValues, bool showHighValue, bool showLowValue)
			: base(plotArea, series, index)
		{
			Series = highValues;
			Index = lowValues;
			CategoryNames = showHighValue;
			Values = showLowValue;
		}

		public override string GetLabelText(out bool isNegative)
		{
			List<string> list = new List<string>();
			isNegative = false;
			if (((SeriesLabelBase)this).Series.LabelContainsSeriesName)
			{
				list.Add(GetSeriesName());
			}
			if (ShowCategoryName)
			{
				list.Add(GetCategoryText());
			}
			// High is added before low, so when both are shown the low value decides isNegative.
			if (CategoryNames)
			{
				list.Add(GetHighValueText(out isNegative));
			}
			if (Values)
			{
				list.Add(GetLowValueText(out isNegative));
			}
			return JoinLabelParts(list);
		}

		/// <summary>
		/// Here Series means this class's high collection. A subclass that redeclares Series does
		/// not change which collection this method reads.
		/// </summary>
		protected internal string GetHighValueText(out bool isNegative)
		{
			double value = Series[((SeriesLabelBase)this).Index];
			isNegative = false;
			if (((SeriesLabelBase)this).Series.LabelNegativeRed && value < 0.0)
			{
				isNegative = true;
			}
			return FormatValue(value, LabelValueKind.YValue);
		}

		/// <summary>
		/// Reads the low values, held in this class's Index, at the point position.
		/// </summary>
		protected string GetLowValueText(out bool isNegative)
		{
			double value = Index[((SeriesLabelBase)this).Index];
			isNegative = false;
			if (((SeriesLabelBase)this).Series.LabelNegativeRed && value < 0.0)
			{
				isNegative = true;
			}
			return FormatValue(value, LabelValueKind.YValue);
		}
	}

	/// <summary>
	/// Adds a close value part. In this class, Series holds the close values and Index holds the
	/// close switch.
	/// </summary>
	internal class HighLowCloseLabelCreator : HighLowLabelCreator
	{
		private DoubleCollection closeValues;

		private bool showCloseValue;

		public DoubleCollection Series
		{
			get
			{
				return closeValues;
			}
			set
			{
				closeValues = value;
			}
		}

		public bool Index
		{
			get
			{
				return showCloseValue;
			}
			set
			{
				showCloseValue = value;
			}
		}

		public HighLowCloseLabelCreator(YPlotArea plotArea, HighLowCloseSeries series, int index)
			: this(plotArea, series, index, series.HighValues, series.LowValues, series.CloseValues, series.LabelContainsHighValue, series.LabelContainsLowValue, series.LabelContainsCloseValue)
		{
		}

		public HighLowCloseLabelCreator(YPlotArea plotArea, YSeries series, int index, DoubleCollection highValues, DoubleCollection lowValues, DoubleCollection closeValues, bool showHighValue, bool showLowValue, bool showCloseValue)
			: base(plotArea, series, index, highValues, lowValues, showHighValue, showLowValue)
		{
			Series = closeValues;
			Index = showCloseValue;
		}

		public override string GetLabelText(out bool isNegative)
		{
			List<string> list = new List<string>();
			isNegative = false;
			if (((SeriesLabelBase)this).Series.LabelContainsSeriesName)
			{
				list.Add(GetSeriesName());
			}
			if (ShowCategoryName)
			{
				list.Add(GetCategoryText());
			}
			if (CategoryNames)
			{
				// base.GetHighValueText reads the high collection, while the unqualified call
				// below resolves to this class's own method, which reads the close values.
				list.Add(base.GetHighValueText(out isNegative));
			}
			if (Values)
			{
				list.Add(GetLowValueText(out isNegative));
			}
			if (Index)
			{
				list.Add(GetHighValueText(out isNegative));
			}
			return JoinLabelParts(list);
		}

		/// <summary>
		/// Hides the high getter of HighLowLabelCreator and reads this class's Series, which holds
		/// the close values.
		/// </summary>
		protected string GetHighValueText(out bool isNegative)
		{
			double value = Series[((SeriesLabelBase)this).Index];
			isNegative = false;
			if (((SeriesLabelBase)this).Series.LabelNegativeRed && value < 0.0)
			{
				isNegative = true;
			}
			return FormatValue(value, LabelValueKind.YValue);
		}
	}

	/// <summary>
	/// Adds an open value part ahead of the others. Series holds the open values, Index the open
	/// switch, and base.Index the close switch.
	/// </summary>
	internal class OpenHighLowCloseLabelCreator : HighLowCloseLabelCreator
	{
		private DoubleCollection openValues;

		private bool showOpenValue;

		public DoubleCollection Series
		{
			get
			{
				return openValues;
			}
			set
			{
				openValues = value;
			}
		}

		public bool Index
		{
			get
			{
				return showOpenValue;
			}
			set
			{
				showOpenValue = value;
			}
		}

		/// <summary>
		/// The open-high-low-close and candlestick constructors fill the same members from their
		/// own series type.
		/// </summary>
		public OpenHighLowCloseLabelCreator(YPlotArea plotArea, OpenHighLowCloseSeries series, int index)
			: base(plotArea, series, index, series.HighValues, series.LowValues, series.CloseValues, series.LabelContainsHighValue, series.LabelContainsLowValue, series.LabelContainsCloseValue)
		{
			Series = series.OpenValues;
			Index = series.LabelContainsOpenValue;
		}

		public OpenHighLowCloseLabelCreator(YPlotArea plotArea, CandlestickSeries series, int index)
			: base(plotArea, series, index, series.HighValues, series.LowValues, series.CloseValues, series.LabelContainsHighValue, series.LabelContainsLowValue, series.LabelContainsCloseValue)
		{
			Series = series.OpenValues;
			Index = series.LabelContainsOpenValue;
		}

		/// <summary>
		/// Parts are added in order: name, category, open, high, low, close. Each value getter
		/// overwrites isNegative, so the last value shown decides.
		/// </summary>
		public override string GetLabelText(out bool isNegative)
		{
			List<string> list = new List<string>();
			isNegative = false;
			if (((SeriesLabelBase)this).Series.LabelContainsSeriesName)
			{
				list.Add(GetSeriesName());
			}
			if (ShowCategoryName)
			{
				list.Add(GetCategoryText());
			}
			if (Index)
			{
				list.Add(GetOpenValueText(out isNegative));
			}
			if (CategoryNames)
			{
				// The cast selects HighLowLabelCreator's getter, which reads the high values. The
				// base.GetHighValueText call below is HighLowCloseLabelCreator's, which reads the
				// close values.
				list.Add(((HighLowLabelCreator)this).GetHighValueText(out isNegative));
			}
			if (Values)
			{
				list.Add(GetLowValueText(out isNegative));
			}
			if (base.Index)
			{
				list.Add(base.GetHighValueText(out isNegative));
			}
			return JoinLabelParts(list);
		}

		private string GetOpenValueText(out bool isNegative)
		{
			double value = Series[((SeriesLabelBase)this).Index];
			isNegative = false;
			if (((SeriesLabelBase)this).Series.LabelNegativeRed && value < 0.0)
			{
				isNegative = true;
			}
			return FormatValue(value, LabelValueKind.YValue);
		}
	}

	/// <summary>
	/// Pie labels reuse YLabelCreator's category, value and percentage parts, and take the
	/// percentage switch from the pie series.
	/// </summary>
	internal class PieLabelCreator : YLabelCreator, ICategoryValueLabels
	{
		private PiePlotArea plotArea;

		private PieSeries pieSeries;

		public PiePlotArea Series
		{
			get
			{
				return plotArea;
			}
			set
			{
				plotArea = value;
			}
		}

		public PieSeries Index
		{
			get
			{
				return pieSeries;
			}
			set
			{
				pieSeries = value;
			}
		}

		/// <summary>
		/// Uses the data-only base constructor, so YLabelCreator's plot area and typed series stay
		/// unset.
		/// </summary>
		public PieLabelCreator(PiePlotArea plotArea, PieSeries series, int index)
			: base(series, index, series.CategoryNames, series.Values, series.LabelContainsCategoryName, series.LabelContainsValue)
		{
			Series = plotArea;
			Index = series;
			ShowPercentage = series.LabelContainsPercentage;
		}

		/// <summary>
		/// YValue gets the series' format. XValue gets an empty helper whose HasFormat is false, so
		/// category text never takes the date-conversion path. Any other kind throws.
		/// </summary>
		protected override LabelFormatHelper CreateFormatter(LabelValueKind kind)
		{
			LabelFormatHelper result = new LabelFormatHelper();
			switch (kind)
			{
			case LabelValueKind.YValue:
				result = new LabelFormatHelper(((SeriesLabelBase)this).Series.LabelFormatter, ((SeriesLabelBase)this).Series.LabelNumberFormat);
				break;
			default:
				throw new ArgumentException("Z axis type is not supported by YSeries.");
			case LabelValueKind.XValue:
				break;
			}
			return result;
		}
	}

	/// <summary>
	/// Labels sunburst nodes from the series' tree data. The category and value switches are copied
	/// once in the constructor.
	/// </summary>
	internal class SunburstLabelCreator : SeriesLabelBase, ICategoryValueLabels
	{
		private SunburstPlotArea plotArea;

		private SunburstSeries sunburstSeries;

		private bool showCategoryName;

		private bool showValue;

		public SunburstPlotArea Series
		{
			get
			{
				return plotArea;
			}
			set
			{
				plotArea = value;
			}
		}

		public SunburstSeries Index
		{
			get
			{
				return sunburstSeries;
			}
			set
			{
				sunburstSeries = value;
			}
		}

		public bool ShowCategoryName
		{
			get
			{
				return showCategoryName;
			}
			set
			{
				showCategoryName = value;
			}
		}

		public bool ShowValue
		{
			get
			{
				return showValue;
			}
			set
			{
				showValue = value;
			}
		}

		public SunburstLabelCreator(SunburstPlotArea plotArea, SunburstSeries series, int index)
			: base(series, index)
		{
			Series = plotArea;
			Index = series;
			ShowCategoryName = series.LabelContainsCategoryName;
			ShowValue = series.LabelContainsValue;
		}

		/// <summary>
		/// Same split as the pie creator: YValue uses the series' format, XValue gets an empty
		/// helper, and any other kind throws.
		/// </summary>
		protected override LabelFormatHelper CreateFormatter(LabelValueKind kind)
		{
			LabelFormatHelper result = new LabelFormatHelper();
			switch (kind)
			{
			case LabelValueKind.YValue:
				result = new LabelFormatHelper(base.Series.LabelFormatter, base.Series.LabelNumberFormat);
				break;
			default:
				throw new ArgumentException("Z axis type is not supported by SunburstSeries.");
			case LabelValueKind.XValue:
				break;
			}
			return result;
		}

		public virtual string GetValueText(out bool isNegative)
		{
			// Reads the value through the series' GetValue at the point index. A zero value
			// returns null, so GetLabelText drops the value part.
			double value = Index.GetValue(base.Index);
			isNegative = false;
			if (value == 0.0)
			{
				return null;
			}
			if (base.Series.LabelNegativeRed && value < 0.0)
			{
				isNegative = true;
			}
			return FormatValue(value, LabelValueKind.YValue);
		}

		public virtual string GetCategoryText()
		{
			LabelFormatHelper formatHelper = CreateFormatter(LabelValueKind.XValue);
			// Resolves the category from the tree nodes at the point index, using an XValue helper
			// that has no format.
			return new CategoryLabelResolver(formatHelper).GetTreeNodeCategory(Index.TreeData, base.Index);
		}

		/// <summary>
		/// The value part is omitted when it is null or empty, but isNegative is still taken from
		/// GetValueText.
		/// </summary>
		public override string GetLabelText(out bool isNegative)
		{
			List<string> list = new List<string>();
			isNegative = false;
			if (base.Series.LabelContainsSeriesName)
			{
				list.Add(GetSeriesName());
			}
			if (ShowCategoryName)
			{
				list.Add(GetCategoryText());
			}
			if (ShowValue)
			{
				string text = GetValueText(out isNegative);
				if (!string.IsNullOrEmpty(text))
				{
					list.Add(text);
				}
			}
			return JoinLabelParts(list);
		}
	}

	/// <summary>
	/// Labels treemap nodes. Unlike the sunburst creator, it reads the formatter, the negative
	/// switch and all label switches from the TreemapSeries in Index at each call.
	/// </summary>
	internal class TreemapLabelCreator : SeriesLabelBase, ICategoryValueLabels
	{
		private TreemapPlotArea plotArea;

		private TreemapSeries treemapSeries;

		private bool showCategoryName;

		private bool showValue;

		public TreemapPlotArea Series
		{
			get
			{
				return plotArea;
			}
			set
			{
				plotArea = value;
			}
		}

		public TreemapSeries Index
		{
			get
			{
				return treemapSeries;
			}
			set
			{
				treemapSeries = value;
			}
		}

		public bool ShowCategoryName
		{
			get
			{
				return showCategoryName;
			}
			set
			{
				showCategoryName = value;
			}
		}

		public bool ShowValue
		{
			get
			{
				return showValue;
			}
			set
			{
				showValue = value;
			}
		}

		public TreemapLabelCreator(TreemapPlotArea plotArea, TreemapSeries series, int index)
			: base(series, index)
		{
			Series = plotArea;
			Index = series;
			ShowCategoryName = series.LabelContainsCategoryName;
			ShowValue = series.LabelContainsValue;
		}

		/// <summary>
		/// YValue uses the formatter and number format of the TreemapSeries held in Index.
		/// </summary>
		protected override LabelFormatHelper CreateFormatter(LabelValueKind kind)
		{
			LabelFormatHelper result = new LabelFormatHelper();
			switch (kind)
			{
			case LabelValueKind.YValue:
				result = new LabelFormatHelper(Index.LabelFormatter, Index.LabelNumberFormat);
				break;
			default:
				throw new ArgumentException("Z axis type is not supported by TreemapSeries.");
			case LabelValueKind.XValue:
				break;
			}
			return result;
		}

		/// <summary>
		/// A zero value returns null, so the label leaves out the value part.
		/// </summary>
		public virtual string GetValueText(out bool isNegative)
		{
			double value = Index.GetValue(base.Index);
			isNegative = false;
			if (value == 0.0)
			{
				return null;
			}
			if (Index.LabelNegativeRed && value < 0.0)
			{
				isNegative = true;
			}
			return FormatValue(value, LabelValueKind.YValue);
		}

		public virtual string GetCategoryText()
		{
			LabelFormatHelper formatHelper = CreateFormatter(LabelValueKind.XValue);
			return new CategoryLabelResolver(formatHelper).GetTreeNodeCategory(Index.TreeData, base.Index);
		}

		/// <summary>
		/// The switches come live from the series, so the copied ShowCategoryName and ShowValue are
		/// not consulted here.
		/// </summary>
		public override string GetLabelText(out bool isNegative)
		{
			List<string> list = new List<string>();
			isNegative = false;
			if (Index.LabelContainsSeriesName)
			{
				list.Add(GetSeriesName());
			}
			if (Index.LabelContainsCategoryName)
			{
				list.Add(GetCategoryText());
			}
			if (Index.LabelContainsValue)
			{
				string text = GetValueText(out isNegative);
				if (!string.IsNullOrEmpty(text))
				{
					list.Add(text);
				}
			}
			return JoinLabelParts(list);
		}
	}

	/// <summary>
	/// Pairs an optional ILabelFormatter with a number-format string. When a formatter is set, it
	/// always takes precedence over the format string.
	/// </summary>
	internal class LabelFormatHelper
	{
		private ILabelFormatter formatter;

		private string numberFormat;

		public ILabelFormatter Formatter
		{
			get
			{
				return formatter;
			}
			set
			{
				formatter = value;
			}
		}

		public string NumberFormat
		{
			get
			{
				return numberFormat;
			}
			set
			{
				numberFormat = value;
			}
		}

		/// <summary>
		/// Leaves both members null, so HasFormat is false.
		/// </summary>
		public LabelFormatHelper()
		{
		}

		public LabelFormatHelper(ILabelFormatter formatter, string numberFormat)
		{
			Formatter = formatter;
			NumberFormat = numberFormat;
		}

		/// <summary>
		/// Uses the formatter when one is set, or else ChartHelpers.FormatIntegerSafe with the
		/// number format.
		/// </summary>
		public string FormatInteger(int value)
		{
			if (Formatter != null)
			{
				return Formatter.Format(value);
			}
			return ChartHelpers.FormatIntegerSafe(value, NumberFormat);
		}

		/// <summary>
		/// A value rejected by ChartHelpers.IsFiniteValue gives an empty string before any
		/// formatter runs.
		/// </summary>
		public string FormatDouble(double value)
		{
			if (!ChartHelpers.IsFiniteValue(value))
			{
				return string.Empty;
			}
			if (Formatter != null)
			{
				return Formatter.Format(value);
			}
			return ChartHelpers.FormatNumberSafe(value, NumberFormat);
		}

		/// <summary>
		/// True when a formatter exists or the number format is non-empty. CategoryLabelResolver
		/// uses it to decide whether to format category data.
		/// </summary>
		internal bool HasFormat()
		{
			if (Formatter == null)
			{
				return !string.IsNullOrEmpty(NumberFormat);
			}
			return true;
		}
	}

	/// <summary>
	/// Separate entry point for box-whisker points, because they need valueIndex. Any other
	/// combination of plot area and series throws NotImplementedException.
	/// </summary>
	public static SeriesLabelBase CreateBoxWhiskerCreator(PlotArea plotArea, Series series, int index, int valueIndex)
	{
		if (plotArea is YPlotArea && series is BoxWhiskerSeries)
		{
			return new BoxWhiskerLabelCreator(plotArea as YPlotArea, (BoxWhiskerSeries)series, index, valueIndex);
		}
		throw new NotImplementedException("No label creator found");
	}

	/// <summary>
	/// Chooses a creator by plot area type first, then by series type. An unhandled series on a
	/// known plot area, or any other plot area, throws NotImplementedException. Box-whisker series
	/// fall through to that exception here and go through CreateBoxWhiskerCreator instead.
	/// </summary>
	public static SeriesLabelBase CreateLabelCreator(PlotArea plotArea, Series series, int index)
	{
		if (plotArea is XYPlotArea)
		{
			if (series is XYLineSeries || series is XYPointSeries)
			{
				return new XYLabelCreator(plotArea as XYPlotArea, series as XYSeries, index);
			}
			if (series is XYBubbleSeries)
			{
				return new XYBubbleLabelCreator(plotArea as XYPlotArea, series as XYBubbleSeries, index);
			}
		}
		else if (plotArea is XYZPlotArea)
		{
			XYZPlotArea xYZPlotArea = plotArea as XYZPlotArea;
			if (series is XYZPointSeries || series is XYZLineSeries)
			{
				return new XYZLabelCreator(xYZPlotArea, series as XYZSeries, index);
			}
		}
		else if (plotArea is PolarPlotArea)
		{
			PolarPlotArea polarPlotArea = plotArea as PolarPlotArea;
			// Accepts any PolarSeries; the constructor throws ArgumentException for subtypes other
			// than line, area and point.
			if (series is PolarSeries)
			{
				return new PolarLabelCreator(polarPlotArea, series as PolarSeries, index);
			}
		}
		else if (plotArea is RadarPlotArea)
		{
			RadarPlotArea radarPlotArea = plotArea as RadarPlotArea;
			if (series is RadarSeries)
			{
				return new RadarLabelCreator(radarPlotArea, series as RadarSeries, index);
			}
		}
		else if (plotArea is YPlotArea)
		{
			YPlotArea yPlotArea = plotArea as YPlotArea;
			// These five series types share YLabelCreator, and its constructor reads their single
			// Values collection.
			if (series is BarSeries || series is LineSeries || series is AreaSeries || series is PointSeries || series is WaterfallSeries)
			{
				return new YLabelCreator(yPlotArea, series as YSeries, index);
			}
			if (series is HighLowAreaSeries)
			{
				return new HighLowLabelCreator(yPlotArea, series as HighLowAreaSeries, index);
			}
			if (series is HighLowBarSeries)
			{
				return new HighLowLabelCreator(yPlotArea, series as HighLowBarSeries, index);
			}
			if (series is HighLowCloseSeries)
			{
				// The close and open variants are checked separately, each with its own typed
				// constructor.
				return new HighLowCloseLabelCreator(yPlotArea, series as HighLowCloseSeries, index);
			}
			if (series is OpenHighLowCloseSeries)
			{
				return new OpenHighLowCloseLabelCreator(yPlotArea, series as OpenHighLowCloseSeries, index);
			}
			if (series is CandlestickSeries)
			{
				return new OpenHighLowCloseLabelCreator(yPlotArea, series as CandlestickSeries, index);
			}
		}
		else if (plotArea is PiePlotArea)
		{
			if (series is PieSeries)
			{
				return new PieLabelCreator(plotArea as PiePlotArea, series as PieSeries, index);
			}
		}
		else if (plotArea is SunburstPlotArea)
		{
			if (series is SunburstSeries)
			{
				return new SunburstLabelCreator(plotArea as SunburstPlotArea, series as SunburstSeries, index);
			}
		}
		else if (plotArea is TreemapPlotArea && series is TreemapSeries)
		{
			return new TreemapLabelCreator(plotArea as TreemapPlotArea, series as TreemapSeries, index);
		}
		throw new NotImplementedException("No label creator found");
	}
}
