/*
 * Static helpers for chart rendering, axis scaling, labels, bound data, clipboard copy, image
 * loading and XML persistence. The axis helpers take and return plain doubles and treat
 * double.MaxValue as an unset axis bound and double.MinValue as "no data", so the minimum,
 * maximum, bound, rounding, unit and tick steps can be chained one after another. The label
 * helpers turn tick values or category indexes into text and return an empty string when a format
 * string or formatter throws a FormatException. Bound data sources are reached through AsList and
 * read or written element by element, either directly or through a named property found with type
 * descriptors or reflection. The Save region writes a collection either as indexed attributes or
 * as an embedded XML-serializable data source tagged with its assembly-qualified type name, which
 * the read side uses to find and rebuild that type. The spline helpers turn a value sequence into
 * cubic segments for smooth lines.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using System.Reflection;
using System.Data;
using System.ComponentModel;
using System.Collections.Generic;
using FarPoint.Win;
using FarPoint.Win.Chart;
using FarPoint.Win.Chart.Design;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;

/// <summary>
/// No static fields are kept; every member works only on its arguments, plus the clipboard, screen
/// and file system where a method touches them.
/// </summary>
internal static class ChartHelpers
{

	internal static GdiNative.PixelStage ReadDeviceContextObject(Graphics g)
	{
		// GetDeviceCaps needs a native device context, so the Graphics handle is borrowed here and
		// the capability index passed below is read from it and cast to PixelStage.
		IntPtr hdc = g.GetHdc();
		try
		{
			return (GdiNative.PixelStage)GdiNative.GetDeviceCaps(hdc, 2);
		}
		finally
		{
			// The handle is released in finally so the Graphics object is usable again even if the
			// native call throws; a Graphics cannot be drawn on while its HDC is out.
			g.ReleaseHdc(hdc);
		}
	}

	internal static bool IsSpecialPlotModel(ChartModel model)
	{
		// Only the first plot area is examined: true when it is a treemap or sunburst plot area or
		// when its IsFirstSeriesOfKind check passes; a null model or one with no plot areas gives
		// false.
		return (model != null) && (model.PlotAreas.Count > 0) && (model.PlotAreas[0].IsFirstSeriesOfKind() || (model.PlotAreas[0] is TreemapPlotArea) || (model.PlotAreas[0] is SunburstPlotArea));
	}

	internal static List<float> CopyFloatList(List<float> list)
	{
		// A null list stays null so callers can copy optional settings without a null check.
		if (list == null)
		{
			return null;
		}
		return new List<float>(list);
	}

	internal static List<double> CopyDoubleList(List<double> list)
	{
		if (list == null)
		{
			return null;
		}
		return new List<double>(list);
	}

	internal static List<List<double>> CopyNestedDoubleLists(List<List<double>> lists)
	{
		// The outer list and each inner list are copied, so changes to the copy do not reach the
		// source lists; null inner lists stay null and an empty outer list gives an empty result.
		List<List<double>> res = null;
		if (lists != null)
		{
			res = new List<List<double>>();
			for (int i = 0; i < lists.Count; i++)
			{
				res.Add(CopyDoubleList(lists[i]));
			}
		}
		return res;
	}

	internal static void GetCategoryValues(out List<double> values, YSeries series)
	{
		ICompositeSeries composite;
		// A composite series takes its category values from its first child only; an empty
		// composite yields null rather than an empty list.
		if (series is ICompositeSeries)
		{
			composite = (ICompositeSeries)series;
			if (composite.Series.Count == 0)
			{
				values = null;
				return;
			}
			GetCategoryValues(out values, (YSeries)composite.Series[0]);
		}
		else
		{
			// Each category contributes exactly one entry, so index i in values lines up with
			// category i; unusable categories become NaN instead of being dropped.
			values = new List<double>();
			object dataSource = series.CategoryNames.DataSource;
			if (dataSource is IChartSupportDataSource)
			{
				// A bound source supplies doubles itself; infinities are turned into NaN so later
				// code only has to test for NaN.
				foreach (double value in((IChartSupportDataSource)dataSource).GetDoubleEnumerable())
				{
					if (IsFiniteValue(value))
					{
						values.Add(value);
					}
					else
					{
						values.Add(double.NaN);
					}
				}
			}
			else
			{
				DateTime date;
				double number;
				// When the series says its categories are numeric, date parsing is skipped
				// entirely and each name is read only as a number.
				bool numericOnly = series.IsCategoryNumeric();
				for (int i = 0, count = series.CategoryNames.Count; i < count; i++)
				{
					string text = series.CategoryNames[i];
					if (numericOnly == false)
					{
						// Dates are tried before numbers, so a name that parses as both gets its
						// OLE Automation day number, with the time of day as the fraction; a plain
						// number such as "3.5" becomes 3.5 and text like "abc" becomes NaN.
						if (DateTime.TryParse(text, CultureInfo.CurrentCulture.DateTimeFormat, DateTimeStyles.None, out date))
						{
							number = date.ToOADate();
						}
						else if (double.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture.NumberFormat, out number) == false)
						{
							number = double.NaN;
						}
					}
					else if (double.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture.NumberFormat, out number) == false)
					{
						number = double.NaN;
					}
					values.Add(number);
				}
			}
		}
	}

	internal static List<string> CopyStringList(List<string> list)
	{
		if (list == null)
		{
			return null;
		}
		return new List<string>(list);
	}

	/// <summary>
	/// The copy shares the same Line objects as the source; only the list itself is new, so editing
	/// an element is seen through both lists.
	/// </summary>
	internal static List<Line> CopyLineList(List<Line> list)
	{
		if (list == null)
		{
			return null;
		}
		return new List<Line>(list);
	}

	internal static List<Fill> CopyFillList(List<Fill> list)
	{
		if (list == null)
		{
			return null;
		}
		return new List<Fill>(list);
	}

	internal static List<Bevel> CopyBevelList(List<Bevel> list)
	{
		if (list == null)
		{
			return null;
		}
		return new List<Bevel>(list);
	}

	internal static List<Marker> CopyMarkerList(List<Marker> list)
	{
		if (list == null)
		{
			return null;
		}
		return new List<Marker>(list);
	}

	internal static float GetMarkerSize(Marker marker)
	{
		// A built-in marker reports its own size; any other marker, including null, falls back to
		// 7.
		if (marker is FarPoint.Win.Chart.BuiltinMarker)
		{
			return ((FarPoint.Win.Chart.BuiltinMarker)marker).Size;
		}
		return 7f;
	}

	internal static float GetFallbackMarkerSize()
	{
		return 5f;
	}

	internal static double AdjustAxisMinimum(double minimum, double dataMinimum, bool logScale, double logBase, bool adjust, bool preserve)
	{
		// minimum == double.MaxValue means the axis minimum is unset and dataMinimum ==
		// double.MinValue means there is no data; a log axis needs a positive minimum, so unset or
		// non-positive minimums are replaced first.
		if (logScale)
		{
			if (minimum == double.MaxValue || minimum <= 0f)
			{
				// With no data or non-positive data the log axis starts at 1; data between 0 and 1
				// drops one step of logBase below it, e.g. base 10 and data 0.05 give 0.005; data
				// of exactly 1 gives 1 / logBase, e.g. 0.1.
				if (dataMinimum == double.MinValue || dataMinimum <= 0f)
				{
					minimum = 1f;
				}
				else if (dataMinimum < 1f)
				{
					minimum = dataMinimum / logBase;
				}
				else if (dataMinimum == 1f)
				{
					minimum = 1f / logBase;
				}
				else if (1f < dataMinimum)
				{
					minimum = 1f;
				}
			}
			else if (dataMinimum <= minimum && dataMinimum != double.MinValue && dataMinimum > 0f)
			{
				// A set minimum is only moved when the data reaches down to it; the below-1 and
				// equal-1 cases need adjust true and preserve false, while the above-1 case snaps
				// to 1 when either adjust is true or preserve is false.
				if (dataMinimum < 1f && adjust != false && (!preserve))
				{
					minimum = dataMinimum / logBase;
				}
				else if (dataMinimum == 1f && adjust != false && (!preserve))
				{
					minimum = 1f / logBase;
				}
				else if (1f < dataMinimum && (adjust || (!preserve)))
				{
					minimum = 1f;
				}
			}
		}
		else if (minimum == double.MaxValue)
		{
			// Linear axis with unset minimum: no data gives 0, negative data doubles away from
			// zero, e.g. -3 gives -6, zero data gives -1 so the range is not empty, and positive
			// data anchors the axis at 0.
			if (dataMinimum == double.MinValue)
			{
				minimum = 0f;
			}
			else if (dataMinimum < 0f)
			{
				minimum = 2f * dataMinimum;
			}
			else if (dataMinimum == 0f)
			{
				minimum = -1f;
			}
			else if (0f < dataMinimum)
			{
				minimum = 0f;
			}
		}
		else if (dataMinimum <= minimum && dataMinimum != double.MinValue)
		{
			// Same mapping for a set minimum that the data reaches; the negative and zero cases
			// need adjust and not preserve, the positive case needs adjust or not preserve, and
			// data above the minimum leaves it untouched.
			if (dataMinimum < 0f && adjust != false && (!preserve))
			{
				minimum = 2f * dataMinimum;
			}
			else if (dataMinimum == 0f && adjust != false && (!preserve))
			{
				minimum = -1f;
			}
			else if (0f < dataMinimum)
			{
				if (adjust || (!preserve))
				{
					minimum = 0f;
				}
			}
		}
		return minimum;
	}

	internal static double AdjustAxisMaximum(double minimum, double maximum, bool logScale, double logBase)
	{
		// The maximum is only replaced when it does not exceed the minimum; a valid range is
		// returned unchanged.
		if (logScale)
		{
			if (maximum <= minimum)
			{
				// Log axis: a minimum below 1 gives 1, exactly 1 gives logBase, and above 1 moves
				// up one step, e.g. minimum 20 with base 10 gives 200.
				if (minimum < 1f)
				{
					maximum = 1f;
				}
				else if (minimum == 1f)
				{
					maximum = logBase;
				}
				else if (1f < minimum)
				{
					maximum = minimum * logBase;
				}
			}
		}
		else if (maximum <= minimum)
		{
			// Linear axis: a negative minimum gives 0, zero gives 1, and a positive minimum
			// doubles, e.g. 5 gives 10.
			if (minimum < 0f)
			{
				maximum = 0f;
			}
			else if (minimum == 0f)
			{
				maximum = 1f;
			}
			else if (0f < minimum)
			{
				maximum = 2f * minimum;
			}
		}
		return maximum;
	}

	internal static double ResolveUnsetMaximum(double value, double dataValue, bool noOffset)
	{
		// An unset value (double.MaxValue) takes the data value, 0 when there is no data, less
		// half a unit unless noOffset is set, e.g. data 4 gives 3.5.
		if (value == double.MaxValue)
		{
			if (dataValue == double.MinValue)
			{
				value = 0f;
			}
			else
			{
				value = dataValue - (noOffset ? 0f : 0.5f);
			}
		}
		return value;
	}

	internal static double EnsureMaximumAboveMinimum(double minimum, double maximum, bool noOffset)
	{
		// A maximum at or below the minimum is moved to minimum plus half a unit, e.g. minimum 3
		// gives 3.5; with noOffset it becomes the minimum itself.
		if (maximum <= minimum)
		{
			maximum = minimum + (noOffset ? 0f : 0.5f);
		}
		return maximum;
	}

	/// <summary>
	/// 最大値と最小値による自動スケールの調整処理
	/// （片持ち）
	/// </summary>
	internal static double AdjustLowerBound(double minimum, double maximum, bool logScale, double logBase)
	{
		// The lower bound is only moved when the whole range lies on one side of the origin (above
		// 1 for log scales); logBase is not read.
		if (logScale)
		{
			if (1f < minimum && 1f < maximum)
			{
				minimum = 1f;
			}
		}
		else if (0f < minimum && 0f < maximum)
		{
			// If the span is small relative to the values (maximum within 20% of minimum), the
			// minimum drops by half the span, e.g. 100..110 gives 95; otherwise the axis is
			// anchored at 0, e.g. 10..50 gives 0.
			if (maximum <= 1.2 * minimum)
			{
				minimum -= 0.5f * (maximum - minimum);
			}
			else
			{
				minimum = 0f;
			}
		}
		return minimum;
	}

	internal static double AdjustUpperBound(double minimum, double maximum, bool logScale, double logBase)
	{
		// Mirror of AdjustLowerBound for ranges lying wholly below the origin (below 1 for log
		// scales), moving the upper bound toward it.
		if (logScale)
		{
			if (minimum < 1f && maximum < 1f)
			{
				maximum = 1f;
			}
		}
		else if (minimum < 0f && maximum < 0f)
		{
			// For negative values 1.2 * maximum <= minimum means the span is small: -110..-100
			// gives -100 + 5 = -95; a wide span such as -50..-10 snaps the maximum to 0.
			if (1.2 * maximum <= minimum)
			{
				maximum += 0.5f * (maximum - minimum);
			}
			else
			{
				maximum = 0f;
			}
		}
		return maximum;
	}

	/// <summary>
	/// 目盛の下限値の調整。
	/// </summary>
	internal static double FloorToInterval(double minimum, double maximum, double interval, bool logScale, double logBase)
	{
		// Log scale rounds down to a whole power of logBase, e.g. 350 with base 10 gives 100;
		// linear rounds down to a multiple of interval, e.g. 17 step 5 gives 15 and -3 step 5
		// gives -5.
		if (logScale)
		{
			minimum = Math.Pow(logBase, Math.Floor(Math.Log(minimum, logBase)));
		}
		else
		{
			minimum = Math.Floor(minimum / interval) * interval;
		}
		return minimum;
	}

	internal static double CeilToInterval(double minimum, double maximum, double interval, bool logScale, double logBase)
	{
		// Same rounding with no extra unit added afterwards.
		return CeilToIntervalWithOffset(minimum, maximum, interval, logScale, logBase, false);
	}

	internal static double CeilToIntervalWithOffset(double minimum, double maximum, double interval, bool logScale, double logBase, bool addOne)
	{
		// On a log scale the power is taken of interval, not logBase, so with interval 10 a
		// maximum of 350 becomes 1000; linear rounds up to a multiple, e.g. 17 step 5 gives 20, or
		// 21 when addOne is set.
		if (logScale)
		{
			maximum = Math.Pow(interval, Math.Ceiling(Math.Log(maximum, interval)));
		}
		else
		{
			maximum = Math.Ceiling(maximum / interval) * interval;
		}
		if (addOne != false)
		{
			maximum++;
		}
		return maximum;
	}

	internal static double SubtractHalfOffset(double value, bool apply)
	{
		// Shifts by half a unit only when apply is set; paired with AddHalfOffset for the opposite
		// direction.
		if (apply)
		{
			value -= 0.5f;
		}
		return value;
	}

	internal static double AddHalfOffset(double value, bool apply)
	{
		if (apply)
		{
			value += 0.5f;
		}
		return value;
	}

	/// <summary>
	/// 最小値の調整。
	/// </summary>
	internal static double ClampToMinimum(double value, bool apply, double minimum)
	{
		// Raises value to at least minimum only when apply is set; otherwise value passes through
		// even if below minimum.
		if (apply)
		{
			value = Math.Max(value, minimum);
		}
		return value;
	}

	internal static double ClampToMinimumForBar(double value, bool apply, double minimum)
	{
		// Computes exactly the same result as ClampToMinimum.
		if (apply)
		{
			value = Math.Max(value, minimum);
		}
		return value;
	}

	internal static double ClampToMinimumForLine(double value, bool apply, double minimum)
	{
		// Computes exactly the same result as ClampToMinimum.
		if (apply)
		{
			value = Math.Max(value, minimum);
		}
		return value;
	}

	/// <summary>
	/// 目盛間隔の自動設定処理
	/// </summary>
	internal static double ComputeMajorUnit(double minimum, double maximum, bool allowSmallUnit, double minimumUnit, bool isFixed, double fixedUnit)
	{
		// The automatic unit starts from the largest power of ten not above the range and is then
		// scaled so the range holds a moderate number of steps.
		double range = Math.Abs(maximum - minimum);
		double unit;
		if (isFixed)
		{
			unit = fixedUnit;
		}
		else
		{
			// A zero range gives Log = -Infinity and a unit of 0, which only the minimumUnit clamp
			// below can raise.
			unit = Math.Pow(10.0, Math.Floor(Math.Log(range, 10.0)));
			// Examples: range 15 gives base 10 and ratio 1.5, so unit 2; range 35 gives ratio 3.5,
			// so 5; range 60 keeps 10; range 90 gives ratio 9, so 20.
			if (range / unit <= 1.6)
			{
				unit /= 5f;
			}
			else if (range / unit <= 4)
			{
				unit /= 2f;
			}
			else if (range / unit > 8)
			{
				unit *= 2f;
			}
			// Unless small units are allowed, the unit never goes below minimumUnit, e.g. a unit
			// of 0.2 with minimumUnit 1 becomes 1.
			if (allowSmallUnit == false)
			{
				unit = Math.Max(unit, minimumUnit);
			}
		}
		return unit;
	}

	/// <summary>
	/// 目盛間隔の自動設定処理
	/// </summary>
	internal static double ComputeMinorUnit(double minimum, double maximum, double majorUnit, bool isFixed)
	{
		// A fixed unit is used as-is for minor ticks; otherwise minor ticks are a fifth of the
		// major unit, e.g. 5 gives 1.
		double unit;
		if (isFixed)
		{
			unit = majorUnit;
		}
		else
		{
			unit = majorUnit / 5f;
		}
		return unit;
	}

	/// <summary>
	/// 目盛間隔の自動設定処理
	/// </summary>
	internal static double GetFixedUnit(double minimum, double maximum, double unit)
	{
		// Returns the given unit unchanged; the range arguments are not read.
		return unit;
	}

	internal static List<double> GetTickValues(double minimum, double maximum, double interval, bool halfShift)
	{
		// Same as GetTickValuesTruncated with truncation turned off.
		return GetTickValuesTruncated(minimum, maximum, interval, halfShift, false);
	}

	internal static List<double> GetTickValuesTruncated(double minimum, double maximum, double interval, bool halfShift, bool truncate)
	{
		List<double> ticks = new List<double>();
		/// thinning out
		interval = Math.Max(interval, Math.Floor((maximum - minimum) / (1000.0 * interval)) * interval);
		// The first tick is the first multiple of interval at or above minimum, moved back half a
		// unit when halfShift is set, e.g. minimum 2.3 step 1 gives 2.5.
		double start = Math.Ceiling(minimum / interval) * interval - (halfShift ? 0.5 : 0F);
		// Each tick is computed as start + i * interval rather than by repeated addition, so
		// rounding error does not build up along the axis.
		for (int i = 0; start + i * interval <= maximum; i++)
		{
			// Only the half-shifted start can fall below minimum, e.g. minimum 2.7 gives start
			// 2.5, which is skipped, and the first tick is 3.5.
			if (minimum <= start + i * interval)
			{
				if (truncate != false && interval < 0f)
				{
					ticks.Add((int)interval);
				}
				else
				{
					ticks.Add(start + i * interval);
				}
			}
		}
		return ticks;
	}

	internal static List<double> GetTickValuesWithHalfShift(double minimum, double maximum, double interval, bool halfShift)
	{
		List<double> ticks = new List<double>();
		/// thinning out
		interval = Math.Max(interval, Math.Floor((maximum - minimum) / (1000.0 * interval)) * interval);
		// Same start and filtering as GetTickValuesTruncated, without the truncation option.
		double start = Math.Ceiling(minimum / interval) * interval - (halfShift ? 0.5 : 0F);
		for (int i = 0; start + i * interval <= maximum; i++)
		{
			if (minimum <= start + i * interval)
			{
				ticks.Add(start + i * interval);
			}
		}
		return ticks;
	}

	internal static List<double> GetLinearTickValues(double minimum, double maximum, double interval)
	{
		// Same as GetLinearTickValuesInt with truncation turned off.
		return GetLinearTickValuesInt(minimum, maximum, interval, false);
	}

	internal static List<double> GetLinearTickValuesInt(double minimum, double maximum, double interval, bool truncate)
	{
		List<double> ticks = new List<double>();
		/// thinning out
		interval = Math.Max(interval, Math.Floor((maximum - minimum) / (1000.0 * interval)) * interval);
		// Without a half shift the ceiling start is never below minimum, so no lower filter is
		// needed; 0..10 step 2.5 gives 0, 2.5, 5, 7.5 and 10.
		double start = Math.Ceiling(minimum / interval) * interval;
		for (int i = 0; start + i * interval <= maximum; i++)
		{
			if (truncate != false && interval < 0f)
			{
				ticks.Add((int)interval);
			}
			else
			{
				ticks.Add(start + i * interval);
			}
		}
		return ticks;
	}

	internal static List<double> GetLogTickValues(double minimum, double maximum, double interval, bool logScale, double logBase)
	{
		List<double> ticks = new List<double>();
		if (logScale)
		{
			/// log range
			double start = Math.Ceiling(Math.Log(minimum, logBase) / Math.Log(interval, logBase));
			for (double j = start; Math.Pow(logBase, j * Math.Log(interval, logBase)) <= maximum; j++)
			{
				ticks.Add(Math.Pow(logBase, j * Math.Log(interval, logBase)));
			}
		}
		else
		{
			/// thinning out
			interval = Math.Max(interval, Math.Floor((maximum - minimum) / (1000.0 * interval)) * interval);
			// The linear branch steps from minimum itself rather than from a multiple of interval,
			// so ticks sit at minimum, minimum + interval and so on.
			double current = 0;
			// If adding interval does not change minimum (zero or too small a step), no ticks are
			// made, which keeps the loop below from running forever.
			if (minimum != minimum + interval)
			{
				current = minimum;
				while (current <= maximum)
				{
					ticks.Add(current);
					current += interval;
				}
			}
			double overshoot = current - maximum;
			// Repeated addition can step just past maximum, e.g. 0..0.3 by 0.1 ends at
			// 0.30000000000000004; an overshoot within a thousandth of the interval still adds
			// maximum as the last tick.
			if (0 < overshoot && overshoot <= interval / 1000.0)
			{
				ticks.Add(maximum);
			}
		}
		return ticks;
	}

	internal static List<double> GetLogSubTickValues(double minimum, double maximum, double interval, bool logScale, double logBase)
	{
		List<double> ticks = new List<double>();
		if (logScale)
		{
			/// log range
			double start = Math.Ceiling(Math.Log(minimum, logBase) / Math.Log(interval, logBase));
			for (double j = start; Math.Pow(logBase, j * Math.Log(interval, logBase)) / logBase <= maximum; j++)
			{
				for (double k = 1; k <= logBase; k++)
				{
					double l = k * Math.Pow(logBase, j * Math.Log(interval, logBase)) / logBase;
					// Candidates outside minimum..maximum are dropped, because the first and last
					// decades only partly overlap the range.
					if (minimum <= l && l <= maximum)
					{
						ticks.Add(l);
					}
				}
			}
		}
		else
		{
			/// thinning out
			interval = Math.Max(interval, Math.Floor((maximum - minimum) / (1000.0 * interval)) * interval);
			double current = 0;
			if (minimum != minimum + interval)
			{
				current = minimum;
				while (current <= maximum)
				{
					ticks.Add(current);
					current += interval;
				}
			}
			double overshoot = current - maximum;
			if (0 < overshoot && overshoot <= interval / 1000.0)
			{
				ticks.Add(maximum);
			}
		}
		return ticks;
	}

	internal static List<double> GetLogTickValuesRounded(double minimum, double maximum, double interval, bool logScale, double logBase)
	{
		List<double> ticks = new List<double>();
		if (logScale)
		{
			/// log range
			double start = Math.Ceiling(Math.Log(minimum, logBase) / Math.Log(interval, logBase));
			for (double j = start; Math.Pow(logBase, j * Math.Log(interval, logBase)) <= maximum; j++)
			{
				ticks.Add(Math.Pow(logBase, j * Math.Log(interval, logBase)));
			}
		}
		else
		{
			/// thinning out
			interval = Math.Max(interval, Math.Floor((maximum - minimum) / (1000.0 * interval)) * interval);
			double current = 0;
			if (minimum != minimum + interval)
			{
				// Each linear tick is rounded to the most decimal places used by interval, minimum
				// or maximum, so 0.1 + 0.2 is stored as 0.3 instead of 0.30000000000000004.
				int decimals = Math.Max(GetDecimalPlaces(interval), GetDecimalPlaces(minimum));
				decimals = Math.Max(GetDecimalPlaces(maximum), decimals);
				current = minimum;
				// The loop test uses the unrounded running value, so the overshoot check below
				// still sees the raw drift.
				while (current <= maximum)
				{
					ticks.Add(Math.Round(current, decimals, MidpointRounding.AwayFromZero));
					current += interval;
				}
			}
			double overshoot = current - maximum;
			if (0 < overshoot && overshoot <= interval / 1000.0)
			{
				ticks.Add(maximum);
			}
		}
		return ticks;
	}

	private static int GetDecimalPlaces(double value)
	{
		// Finds the fewest decimals at which rounding leaves the value unchanged, e.g. 0.25 gives
		// 2 and 3 gives 0; Math.Round accepts at most 15 digits, so values that never round
		// exactly stop at 15.
		int decimals = 0;
		while (decimals < 15 && Math.Round(value, decimals) != value)
		{
			decimals++;
		}
		return decimals;
	}

	internal static bool GetVaryColors(Series series)
	{
		// The type checks run in order and the first match wins; sunburst and treemap series
		// always vary colors, and types not listed give false.
		if (series is BarSeries)
		{
			return ((FarPoint.Win.Chart.BarSeries)series).VaryColors;
		}
		else if (series is FarPoint.Win.Chart.PointSeries)
		{
			return ((FarPoint.Win.Chart.PointSeries)series).VaryColors;
		}
		else if (series is FarPoint.Win.Chart.LineSeries)
		{
			return ((FarPoint.Win.Chart.LineSeries)series).VaryColors;
		}
		else if (series is FarPoint.Win.Chart.HighLowBarSeries)
		{
			return ((FarPoint.Win.Chart.HighLowBarSeries)series).VaryColors;
		}
		else if (series is FarPoint.Win.Chart.XYPointSeries)
		{
			return ((FarPoint.Win.Chart.XYPointSeries)series).VaryColors;
		}
		else if (series is FarPoint.Win.Chart.XYLineSeries)
		{
			return ((FarPoint.Win.Chart.XYLineSeries)series).VaryColors;
		}
		else if (series is FarPoint.Win.Chart.XYBubbleSeries)
		{
			return ((FarPoint.Win.Chart.XYBubbleSeries)series).VaryColors;
		}
		else if (series is FarPoint.Win.Chart.XYZPointSeries)
		{
			return ((FarPoint.Win.Chart.XYZPointSeries)series).VaryColors;
		}
		else if (series is FarPoint.Win.Chart.XYZLineSeries)
		{
			return ((FarPoint.Win.Chart.XYZLineSeries)series).VaryColors;
		}
		else if (series is FarPoint.Win.Chart.PieSeries)
		{
			return ((FarPoint.Win.Chart.PieSeries)series).VaryColors;
		}
		else if (series is FarPoint.Win.Chart.SunburstSeries)
		{
			return true;
		}
		else if (series is FarPoint.Win.Chart.TreemapSeries)
		{
			return true;
		}
		else if (series is FarPoint.Win.Chart.PolarPointSeries)
		{
			return ((FarPoint.Win.Chart.PolarPointSeries)series).VaryColors;
		}
		else if (series is FarPoint.Win.Chart.PolarLineSeries)
		{
			return ((FarPoint.Win.Chart.PolarLineSeries)series).VaryColors;
		}
		else if (series is FarPoint.Win.Chart.RadarPointSeries)
		{
			return ((FarPoint.Win.Chart.RadarPointSeries)series).VaryColors;
		}
		else if (series is FarPoint.Win.Chart.RadarLineSeries)
		{
			return ((FarPoint.Win.Chart.RadarLineSeries)series).VaryColors;
		}
		else if (series is FarPoint.Win.Chart.StackedLineSeries)
		{
			// A stacked line series only reports a setting when it holds exactly one child and
			// that child is a LineSeries; with more children or another kind it falls through to
			// false.
			if (series is ICompositeSeries)
			{
				if (((ICompositeSeries)series).Series.Count == 1)
				{
					LineSeries child = ((ICompositeSeries)series).Series[0] as LineSeries;
					if (child != null)
					{
						return child.VaryColors;
					}
				}
			}
		}
		else if (series is ClusteredBarSeries || series is StackedBarSeries)
		{
			// Clustered and stacked bar groups follow the same one-child rule with a BarSeries
			// child.
			if (series is ICompositeSeries)
			{
				if (((ICompositeSeries)series).Series.Count == 1)
				{
					BarSeries child = ((ICompositeSeries)series).Series[0] as BarSeries;
					if (child != null)
					{
						return child.VaryColors;
					}
				}
			}
		}
		return false;
	}

	internal static string GetWaterfallLegendText(Series series, int direction)
	{
		// Non-waterfall series get an empty string; for waterfalls the sign of direction picks the
		// increase, decrease or total resource text, with 0 meaning total.
		string text = string.Empty;
		if (series is FarPoint.Win.Chart.WaterfallSeries)
		{
			if (direction > 0)
			{
				text = FarPoint.Win.Chart.DefaultResources.ResourceManager.GetString("Waterfall.Increase");
			}
			else if (direction < 0)
			{
				text = FarPoint.Win.Chart.DefaultResources.ResourceManager.GetString("Waterfall.Decrease");
			}
			else
			{
				text = FarPoint.Win.Chart.DefaultResources.ResourceManager.GetString("Waterfall.Total");
			}
		}
		return text;
	}

	internal static string GetLegendItemText(Series series, int index)
	{
		string text = string.Empty;
		// Index -1 asks for the series itself, so the series name is returned; any other index
		// names one data point.
		if (index == -1)
		{
			text = series.SeriesName;
		}
		else if (series is FarPoint.Win.Chart.YSeries)
		{
			// Box-whisker series are checked before the general YSeries path because their names
			// come from SeriesData as an array rather than from CategoryNames.
			if (series is FarPoint.Win.Chart.BoxWhiskerSeries)
			{
				FarPoint.Win.Chart.BoxWhiskerSeries boxWhisker = series as FarPoint.Win.Chart.BoxWhiskerSeries;
				string[] names = boxWhisker.SeriesData.CategoryNames;
				// With no category names the 1-based position is used, e.g. index 0 gives "1"; an
				// index outside a non-empty name list gives an empty string, and null names become
				// empty.
				if (names.Length == 0)
				{
					text = (index + 1).ToString();
				}
				else if (0 <= index && index < names.Length)
				{
					text = names[index] ?? string.Empty;
				}
			}
			else
			{
				FarPoint.Win.Chart.YSeries ySeries = (FarPoint.Win.Chart.YSeries)series;
				if (ySeries.CategoryNames.Count == 0)
				{
					text = (index + 1).ToString();
				}
				else if (0 <= index && index < ySeries.CategoryNames.Count)
				{
					text = ySeries.CategoryNames[index] ?? string.Empty;
				}
			}
		}
		else if (series is FarPoint.Win.Chart.PieSeries)
		{
			FarPoint.Win.Chart.PieSeries pie = (FarPoint.Win.Chart.PieSeries)series;
			if (pie.CategoryNames.Count == 0)
			{
				text = (index + 1).ToString();
			}
			else if (0 <= index && index < pie.CategoryNames.Count)
			{
				text = pie.CategoryNames[index] ?? string.Empty;
			}
		}
		else if (series is FarPoint.Win.Chart.SunburstSeries)
		{
			FarPoint.Win.Chart.SunburstSeries sunburst = (FarPoint.Win.Chart.SunburstSeries)series;
			if (sunburst.Count == 0)
			{
				text = string.Empty;
			}
			else if (0 <= index && index < sunburst.Count)
			{
				// Sunburst and treemap points without names get the default legend text followed
				// by the 1-based position, e.g. index 2 gives that text plus "3"; an empty series
				// gives an empty string.
				if (sunburst.CategoryNames == null || sunburst.CategoryNames.Count == 0)
				{
					text = FarPoint.Win.Chart.DefaultResources.LegendDefaultText + (index + 1).ToString();
				}
				else
				{
					text = sunburst.GetCateGoryNames(index) ?? string.Empty;
				}
			}
		}
		else if (series is FarPoint.Win.Chart.TreemapSeries)
		{
			FarPoint.Win.Chart.TreemapSeries treemap = (FarPoint.Win.Chart.TreemapSeries)series;
			if (treemap.Count == 0)
			{
				text = string.Empty;
			}
			else if (0 <= index && index < treemap.Count)
			{
				if (treemap.CategoryNames == null || treemap.CategoryNames.Count == 0)
				{
					text = FarPoint.Win.Chart.DefaultResources.LegendDefaultText + (index + 1).ToString();
				}
				else
				{
					text = treemap.GetCategoryNames(index) ?? string.Empty;
				}
			}
		}
		else if (series is FarPoint.Win.Chart.RadarSeries)
		{
			FarPoint.Win.Chart.RadarSeries radar = (FarPoint.Win.Chart.RadarSeries)series;
			if (radar.CategoryNames.Count == 0)
			{
				text = (index + 1).ToString();
			}
			else if (0 <= index && index < radar.CategoryNames.Count)
			{
				text = radar.CategoryNames[index] ?? string.Empty;
			}
		}
		else
		{
			// Any other series type is labeled by its 1-based position.
			text = (index + 1).ToString();
		}
		return text;
	}

	internal static string FormatIntegerSafe(int value, string format)
	{
		// Only FormatException is caught, so a bad format string yields an empty label while other
		// exceptions still propagate.
		try
		{
			return value.ToString(format);
		}
		catch (FormatException)
		{
			return string.Empty;
		}
	}

	internal static string FormatWithLabelFormatter(double value, ILabelFormatter formatter)
	{
		try
		{
			// The formatter must not be null; only FormatException from Format is turned into an
			// empty string.
			return formatter.Format(value);
		}
		catch (FormatException)
		{
			return string.Empty;
		}
	}

	internal static string FormatNumberSafe(double value, string format)
	{
		try
		{
			return value.ToString(format);
		}
		catch (FormatException)
		{
			return string.Empty;
		}
	}

	internal static DateTime ToDateTimeValue(object value)
	{
		try
		{
			// Null maps to day 0 and every numeric type is read as an OLE Automation day number,
			// so 1.5 means one and a half days after the base date.
			if (value == null)
			{
				return DateTime.FromOADate(0);
			}
			else if (value is double)
			{
				return DateTime.FromOADate((double)value);
			}
			else if (value is float)
			{
				return DateTime.FromOADate((float)value);
			}
			else if (value is decimal)
			{
				return DateTime.FromOADate((double)(decimal)value);
			}
			else if (value is long)
			{
				return DateTime.FromOADate((long)value);
			}
			else if (value is int)
			{
				return DateTime.FromOADate((int)value);
			}
			else if (value is short)
			{
				return DateTime.FromOADate((short)value);
			}
			else if (value is sbyte)
			{
				return DateTime.FromOADate((sbyte)value);
			}
			else if (value is ulong)
			{
				return DateTime.FromOADate((ulong)value);
			}
			else if (value is uint)
			{
				return DateTime.FromOADate((uint)value);
			}
			else if (value is ushort)
			{
				return DateTime.FromOADate((ushort)value);
			}
			else if (value is byte)
			{
				return DateTime.FromOADate((byte)value);
			}
			else if (value is bool)
			{
				// true counts as day 1 and false as day 0.
				return DateTime.FromOADate(((bool)value) ? 1 : 0);
			}
			else if (value is string)
			{
				// Strings are parsed with the current culture, so the same text can give different
				// dates under different settings.
				return DateTime.Parse((string)value, CultureInfo.CurrentCulture);
			}
			else if (value is DateTime)
			{
				return (DateTime)value;
			}
			else if (value is TimeSpan)
			{
				// A TimeSpan is read as a day count from the base date, not added to today.
				return DateTime.FromOADate(((TimeSpan)value).TotalDays);
			}
			else
			{
				return Convert.ToDateTime(value, CultureInfo.CurrentCulture);
			}
		}
		catch
		{
			// Every failure, including an out-of-range day number or an unparsable string,
			// surfaces as a bare InvalidCastException with no inner exception.
			throw new InvalidCastException();
		}
	}

	internal static string GetSeriesNameForAxis(IndexAxis axis, YSeries series)
	{
		// A null series name becomes an empty string; the axis is not read.
		return series.SeriesName ?? string.Empty;
	}

	internal static string GetXYSeriesNameForAxis(IndexAxis axis, XYSeries series)
	{
		return series.SeriesName ?? string.Empty;
	}

	internal static bool IsDateTimeCategoryData(YPlotArea plotArea, bool dateTimeOnly)
	{
		// Only the first series decides; a composite is replaced by its first child, and an empty
		// composite gives false.
		if (plotArea.Series.Count > 0)
		{
			YSeries series = plotArea.Series[0] as YSeries;
			if (series is ICompositeSeries)
			{
				ICompositeSeries composite = (ICompositeSeries)series;
				if (composite.Series.Count == 0)
				{
					return false;
				}
				series = composite.Series[0] as YSeries;
			}
			if (series != null)
			{
				object dataSource = series.CategoryNames.DataSource;
				if ((dataSource != null) && (dataSource is IChartSupportDataSource))
				{
					IChartSupportDataSource supportSource = (IChartSupportDataSource)dataSource;
					// Bound sources answer for themselves: dateTimeOnly asks whether they hold
					// only dates, otherwise whether their values can be turned into dates.
					if (dateTimeOnly == false)
					{
						return supportSource.CanConvertToDateTime();
					}
					else
					{
						return supportSource.ContainsDateTimeOnly();
					}
				}
				else
				{
					DateTime date;
					double number;
					for (int i = 0, count = series.CategoryNames.Count; i < count; i++)
					{
						string text = series.CategoryNames[i];
						// Unbound names are checked one by one: with dateTimeOnly every name must
						// parse as a date; otherwise each must parse as a date or a number, and
						// the first failure returns false.
						if (DateTime.TryParse(text, CultureInfo.CurrentCulture.DateTimeFormat, DateTimeStyles.None, out date) == false)
						{
							if (dateTimeOnly)
							{
								return false;
							}
							if (double.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture.NumberFormat, out number) == false)
							{
								return false;
							}
						}
					}
					// An empty name list passes the loop but still returns false.
					return series.CategoryNames.Count > 0;
				}
			}
		}
		return false;
	}

	internal static bool IsFullWidthPunctuation(char value)
	{
		// The mark list is built on every call; besides it, any character whose Unicode category
		// is opening or closing punctuation counts.
		char[] marks = { '。', '、', '・', '～', 'ー', '‥', '〓', '―', '＿', '￣', '‐', '｜', '＝', 'ｰ', '…' };
		if (char.GetUnicodeCategory(value) == UnicodeCategory.OpenPunctuation || char.GetUnicodeCategory(value) == UnicodeCategory.ClosePunctuation)
		{
			return true;
		}
		else
		{
			for (int i = 0; i < marks.Length; i++)
			{
				if (marks[i] == value)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// カテゴリ軸のラベルを出力する際の処理
	/// カテゴリー軸の目盛（ラベル）を出力する。
	/// </summary>
	/// <param name="axis">カテゴリ軸</param>
	/// <param name="index">カテゴリ軸の目盛</param>
	/// <returns></returns>
	internal static string FormatIndexLabel(IndexAxis axis, int index)
	{
		// The axis and its format settings are ignored; the label is the plain index, e.g. 4 gives
		// "4".
		return (index).ToString();
	}

	internal static bool TryGetMultiLevelCategories(IndexAxis axis, int count, YSeries series, List<int> levels, out StringCollection categories)
	{
		// categories is assigned before the level count is known, so it can be set even when the
		// method returns false.
		categories = null;
		// Multi-level labels apply only when the axis asks for them and the series is not an
		// ICategorySeriesData; a composite series uses its first child.
		if (axis.MultiLevel && !(series is ICategorySeriesData))
		{
			if (series is ICompositeSeries)
			{
				IList<Series> children = ((ICompositeSeries)series).Series;
				if (children.Count > 0)
				{
					series = children[0] as YSeries;
				}
				else
				{
					series = null;
				}
			}
			if (series != null)
			{
				IMultiLevelData multiLevel;
				if ((multiLevel = series.CategoryNames.DataSource as IMultiLevelData) != null)
				{
					categories = series.CategoryNames;
					int columnCount = multiLevel.ColumnCount;
					if (1 < columnCount)
					{
						// Columns are scanned from last to first, so levels receives indexes in
						// descending order; the caller's list is appended to, not cleared.
						for (int i = columnCount - 1; i >= 0; i--)
						{
							bool empty = true;
							// A column counts as a level if any of the first count rows has
							// non-empty text there; rows whose text cannot be read count as empty.
							for (int j = 0; j < count; j++)
							{
								string text;
								if (categories.TryGetBoundText(j, i, out text))
								{
									if (string.IsNullOrEmpty(text) == false)
									{
										empty = false;
										break;
									}
								}
							}
							if (!empty)
							{
								levels.Add(i);
							}
						}
						// True only with at least two non-empty levels, e.g. three columns with
						// column 1 all blank give levels 2 and 0 and return true.
						return 1 < levels.Count;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// 多段階ラベルを作成する際に使用する処理
	/// </summary>
	internal static int FindLevelSpanEnd(StringCollection categories, int level, int start, int end, out string text)
	{
		// text receives the label at start; the loop then looks for the next row that starts a new
		// label at this level.
		categories.TryGetBoundText(start, level, out text);
		for (int i = start + 1; i <= end; i++)
		{
			string next;
			if (categories.TryGetBoundText(i, level, out next))
			{
				if (string.IsNullOrEmpty(next) == false)
				{
					// The span ends one row before the next non-empty label, e.g. labels "A", "",
					// "", "B" from row 0 give 2; with no later label the span runs to end.
					return i - 1;
				}
			}
		}
		return end;
	}

	internal static string GetCategoryLabel(IndexAxis axis, double value, YSeries series, int level = -1)
	{
		// The axis value is truncated to an integer category index, e.g. 2.9 gives 2.
		int index = (int)value;
		if (series is ICompositeSeries || series is IMixSeries)
		{
			IList<Series> children = new SeriesCollection();
			if (series is IMixSeries)
			{
				IMixSeries mix = (IMixSeries)series;
				// For a mix series whose first child has no category names, no label is shown at
				// all, unlike other series that fall back to the index.
				if (mix.Series.Count > 0 && ((YSeries)mix.Series[0]).CategoryNames.Count == 0)
				{
					return string.Empty;
				}
				children = mix.Series;
			}
			else if (series is ICompositeSeries)
			{
				children = ((ICompositeSeries)series).Series;
			}
			if (children.Count > 0)
			{
				// Composite and mix series are labeled from their first child; with no children
				// the index fallback below is used.
				series = (YSeries)children[0];
			}
			else
			{
				series = null;
			}
		}
		if (series is BoxWhiskerSeries)
		{
			IStringArrayProvider provider = (IStringArrayProvider)series;
			// A box-whisker series without category data shows the formatted 0-based index; with
			// data, the name array is used and an out-of-range index gives an empty string.
			if (series.categoryData.Count == 0)
			{
				if (axis.LabelFormatter != null)
				{
					return FormatWithLabelFormatter(index, axis.LabelFormatter);
				}
				return FormatIntegerSafe(index, axis.LabelNumberFormat);
			}
			else
			{
				if (0 <= index && index < provider.GetNames().Length)
				{
					return provider.GetNames()[index];
				}
				return string.Empty;
			}
		}
		else if (series == null || series.CategoryNames.Count == 0)
		{
			// No names: the axis formatter wins over the number format, and the index stays
			// 0-based here, unlike the radar index labels.
			if (axis.LabelFormatter != null)
			{
				return FormatWithLabelFormatter(index, axis.LabelFormatter);
			}
			return FormatIntegerSafe(index, axis.LabelNumberFormat);
		}
		else
		{
			if (0 <= index && index < series.CategoryNames.Count)
			{
				object dataSource = series.CategoryNames.DataSource;
				ILabelFormatter formatter = null;
				// Any exception while finding a data-source formatter just leaves formatter null,
				// so the raw category name is used instead.
				try
				{
					if (series is HistogramBar)
					{
						HistogramBar histogram = series as HistogramBar;
						if (histogram.CategoryNames.DataSource is List<BinApperance>)
						{
							List<BinApperance> bins = (series as BarSeries).CategoryNames.DataSource as List<BinApperance>;
							// The first bin decides for the whole histogram whether labels show
							// bin ranges or category names.
							if (bins[0].UseBin)
							{
								if (histogram.OrgValueSource is IChartSupportDataSourceFormater)
								{
									formatter = (histogram.OrgValueSource as IChartSupportDataSourceFormater).GetFormatter(0);
								}
							}
							else if (!bins[0].UseBin)
							{
								if (dataSource is IChartSupportDataSourceFormater)
								{
									formatter = (histogram.OrgCategorySource as IChartSupportDataSourceFormater).GetFormatter(0);
								}
							}
						}
					}
					else if (series is ICategorySeriesData)
					{
						if (dataSource is IChartSupportDataSourceFormater)
						{
							formatter = (dataSource as IChartSupportDataSourceFormater).GetFormatter(0);
						}
					}
				}
				catch
				{
					formatter = null;
				}
				// A formatter is only applied when the axis supplies one or the data source's
				// formatter has a non-empty format string; the axis formatter takes precedence.
				if ((axis.LabelFormatter != null) || ((formatter != null) && (!string.IsNullOrEmpty(formatter.FormatString))))
				{
					if (axis.LabelFormatter != null)
					{
						formatter = axis.LabelFormatter;
					}
					if (dataSource is IChartSupportDataSource)
					{
						IChartSupportDataSource supportSource = (IChartSupportDataSource)dataSource;
						// Only bound sources that can yield dates are formatted from their numeric
						// values; NaN or infinite values give an empty label, and other bound
						// sources fall through to the plain name.
						if (supportSource.CanConvertToDateTime())
						{
							double number = supportSource.GetDoubleValue(index);
							if (double.IsNaN(number) || double.IsInfinity(number))
							{
								return string.Empty;
							}
							return FormatWithLabelFormatter(number, formatter);
						}
					}
					else if (dataSource is List<BinApperance>)
					{
						List<BinApperance> bins = (series as BarSeries).CategoryNames.DataSource as List<BinApperance>;
						if (bins[0].UseBin)
						{
							string pattern = "";
							// Both brackets present gives a comma-separated range, e.g. "(" and
							// "]" with 1 and 2 give "(1,2]"; otherwise the parts are joined
							// without a comma, e.g. ">" and 5 with no maximum give ">5".
							if ((!string.IsNullOrEmpty(bins[index].StartBraket)) && (!string.IsNullOrEmpty(bins[index].EndBracket)))
							{
								pattern = bins[index].StartBraket + "{0},{1}" + bins[index].EndBracket;
							}
							else
							{
								pattern = bins[index].StartBraket + "{0}{1}" + bins[index].EndBracket;
							}
							return string.Format(pattern, ((bins[index].MinValue != null) ? FormatWithLabelFormatter(Convert.ToDouble(bins[index].MinValue.ToString()), formatter) : ""), ((bins[index].MaxValue != null) ? FormatWithLabelFormatter(Convert.ToDouble(bins[index].MaxValue.ToString()), formatter) : ""));
						}
						else if (!bins[0].UseBin)
						{
							// Without bin ranges a numeric category name is formatted; any other
							// name is shown with ToString.
							if (bins[index].CategoryName is double)
							{
								return FormatWithLabelFormatter(Convert.ToDouble(bins[index].CategoryName.ToString()), formatter);
							}
							else
							{
								return bins[index].CategoryName.ToString();
							}
						}
					}
				}
				string label = string.Empty;
				// A level other than -1 reads that column of multi-level data; a failed read
				// leaves the label null.
				if (level != -1)
				{
					series.categoryData.TryGetBoundText(index, level, out label);
				}
				else
				{
					label = series.CategoryNames[index];
				}
				return label;
			}
		}
		return string.Empty;
	}

	internal static string GetValueAxisLabel(ValueAxis axis, double value)
	{
		// Values are shown in display units, e.g. 25000 with DisplayUnits 1000 is labeled 25.
		value /= axis.DisplayUnits;
		if (axis.LabelFormatter != null)
		{
			return FormatWithLabelFormatter(value, axis.LabelFormatter);
		}
		else if (axis.DisplayUnits == 0.01 && string.IsNullOrEmpty(axis.LabelNumberFormat))
		{
			return FormatNumberSafe(value * axis.DisplayUnits, "0%");
		}
		return FormatNumberSafe(value, axis.LabelNumberFormat);
	}

	internal static string GetPolarAngleLabel(PolarAngleAxis axis, double value)
	{
		// Angles are formatted as given, with no display-unit scaling.
		if (axis.LabelFormatter != null)
		{
			return FormatWithLabelFormatter(value, axis.LabelFormatter);
		}
		return FormatNumberSafe(value, axis.LabelNumberFormat);
	}

	internal static string GetPolarRadiusLabel(PolarRadiusAxis axis, double value)
	{
		// Radius values are divided by the axis display units before formatting, as on the value
		// axis.
		value /= (double)axis.DisplayUnits;
		if (axis.LabelFormatter != null)
		{
			return FormatWithLabelFormatter(value, axis.LabelFormatter);
		}
		return FormatNumberSafe(value, axis.LabelNumberFormat);
	}

	internal static string GetRadarIndexLabel(RadarIndexAxis axis, double value, RadarSeries series)
	{
		int index = (int)value;
		if (series == null || series.CategoryNames.Count == 0)
		{
			// Without names, radar spokes are numbered from 1, e.g. value 0 gives "1".
			index += 1;
			if (axis.LabelFormatter != null)
			{
				return FormatWithLabelFormatter(index, axis.LabelFormatter);
			}
			return FormatIntegerSafe(index, axis.LabelNumberFormat);
		}
		if (0 <= index && index < series.CategoryNames.Count)
		{
			return series.CategoryNames[index] ?? string.Empty;
		}
		return string.Empty;
	}

	internal static string GetRadarValueLabel(RadarValueAxis axis, double value)
	{
		// Radar values are divided by the axis display units before formatting.
		value /= (double)axis.DisplayUnits;
		if (axis.LabelFormatter != null)
		{
			return FormatWithLabelFormatter(value, axis.LabelFormatter);
		}
		return FormatNumberSafe(value, axis.LabelNumberFormat);
	}

	internal static List<float> CreateFloatList(int count)
	{
		// Builds count zeros so the list can be indexed directly; zero or a negative count gives
		// an empty list.
		List<float> list = new List<float>();
		for (int i = 0; i < count; i++)
		{
			list.Add(0.0F);
		}
		return list;
	}

	internal static List<double> CreateDoubleList(int count)
	{
		List<double> list = new List<double>();
		for (int i = 0; i < count; i++)
		{
			list.Add(0.0F);
		}
		return list;
	}

	internal static List<string> CreateStringList(int count)
	{
		// The Create*List methods for reference types fill every slot with null as a placeholder
		// to be assigned later.
		List<string> list = new List<string>();
		for (int i = 0; i < count; i++)
		{
			list.Add(null);
		}
		return list;
	}

	internal static List<Line> CreateLineList(int count)
	{
		List<Line> list = new List<Line>();
		for (int i = 0; i < count; i++)
		{
			list.Add(null);
		}
		return list;
	}

	internal static List<Fill> CreateFillList(int count)
	{
		List<Fill> list = new List<Fill>();
		for (int i = 0; i < count; i++)
		{
			list.Add(null);
		}
		return list;
	}

	internal static List<Bevel> CreateBevelList(int count)
	{
		List<Bevel> list = new List<Bevel>();
		for (int i = 0; i < count; i++)
		{
			list.Add(null);
		}
		return list;
	}

	internal static List<Marker> CreateMarkerList(int count)
	{
		List<Marker> list = new List<Marker>();
		for (int i = 0; i < count; i++)
		{
			list.Add(null);
		}
		return list;
	}

	internal static IList AsList(object source)
	{
		// Lists are used directly; an IListSource such as a DataTable supplies its list view;
		// anything else, including null, gives null.
		if (source is IList)
		{
			return (IList)source;
		}
		else if (source is IListSource)
		{
			return ((IListSource)source).GetList();
		}
		return null;
	}

	internal static IBindingList AsBindingList(object source)
	{
		// Null when the source is not list-like or its list does not support binding
		// notifications.
		IList list = AsList(source);
		return list as IBindingList;
	}

	internal static int GetListCount(object source)
	{
		// A source that cannot be seen as a list counts as empty.
		IList list = AsList(source);
		if (list == null)
		{
			return 0;
		}
		return list.Count;
	}

	internal static double GetDoubleValueByProperty(object source, int index, string propertyName)
	{
		// The source must be list-like and index in range; the lookups here sit outside the try,
		// so those failures throw.
		IList list = AsList(source);
		object item = list[index];
		object value = null;
		// An empty property name means the element itself is the value; otherwise the named
		// property is found case-sensitively through the type descriptor, or by public reflection
		// for plain objects.
		if (string.IsNullOrEmpty(propertyName))
		{
			value = item;
		}
		else if (item is ICustomTypeDescriptor)
		{
			PropertyDescriptor descriptor = ((ICustomTypeDescriptor)item).GetProperties().Find(propertyName, false);
			if (descriptor != null)
			{
				value = descriptor.GetValue(item);
			}
		}
		else
		{
			PropertyInfo property = item.GetType().GetProperty(propertyName);
			if (property != null)
			{
				value = property.GetValue(item, null);
			}
		}
		// A missing property, a null value or any conversion failure gives 0, so bad data plots as
		// zero; conversion uses the invariant culture.
		try
		{
			double number = 0;
			if (value != null)
			{
				number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
			}
			return number;
		}
		catch (FormatException)
		{
			return 0;
		}
		catch (InvalidCastException)
		{
			return 0;
		}
		catch (OverflowException)
		{
			return 0;
		}
		catch
		{
			return 0;
		}
	}

	internal static void SetDoubleValueByProperty(object source, int index, string propertyName, double value)
	{
		IList list = AsList(source);
		object item = list[index];
		if (string.IsNullOrEmpty(propertyName))
		{
			// With no property name the element itself is replaced by the boxed double.
			list[index] = value;
		}
		else
		{
			if (item is ICustomTypeDescriptor)
			{
				// A property that cannot be found is skipped silently; no conversion is done, so
				// the property must accept a double.
				PropertyDescriptor descriptor = ((ICustomTypeDescriptor)item).GetProperties().Find(propertyName, false);
				if (descriptor != null)
				{
					descriptor.SetValue(item, value);
				}
			}
			else
			{
				PropertyInfo property = item.GetType().GetProperty(propertyName);
				if (property != null)
				{
					property.SetValue(item, value, null);
				}
			}
		}
	}

	private static string GetStringFromItem(object item, string propertyName)
	{
		string text = null;
		// Without a property name, only string elements give text; any other element yields null.
		if (string.IsNullOrEmpty(propertyName))
		{
			if (item is string)
			{
				text = (string)item;
			}
			else
			{
				text = null;
			}
		}
		else
		{
			if (item is ICustomTypeDescriptor)
			{
				PropertyDescriptor descriptor = ((ICustomTypeDescriptor)item).GetProperties().Find(propertyName, false);
				if (descriptor != null)
				{
					object value = descriptor.GetValue(item);
					// Property values are turned into text with ToString, and a null value stays
					// null.
					text = (value != null) ? value.ToString() : null;
				}
			}
			else
			{
				PropertyInfo property = item.GetType().GetProperty(propertyName);
				if (property != null)
				{
					object value = property.GetValue(item, null);
					text = (value != null) ? value.ToString() : null;
				}
			}
		}
		return text;
	}

	internal static string GetStringFromListItem(object source, int index, string propertyName)
	{
		IList list = AsList(source);
		object item = list[index];
		// The source must be list-like and index in range, or the lookup throws.
		return GetStringFromItem(item, propertyName);
	}

	internal static bool TryGetMultiLevelText(object source, int row, int column, string propertyName, out string text)
	{
		text = string.Empty;
		IMultiLevelData multiLevel;
		object value;
		// Non-multi-level sources and missing cells return false with an empty string rather than
		// null.
		if ((multiLevel = source as IMultiLevelData) != null && multiLevel.GetValue(row, column, out value))
		{
			text = GetStringFromItem(value, propertyName);
			return true;
		}
		return false;
	}
		
	internal static void SetStringByProperty(object source, int index, string propertyName, string value)
	{
		IList list = AsList(source);
		object item = list[index];
		if (string.IsNullOrEmpty(propertyName))
		{
			// With no property name the element itself is replaced by the string.
			list[index] = value;
		}
		else
		{
			if (item is ICustomTypeDescriptor)
			{
				PropertyDescriptor descriptor = ((ICustomTypeDescriptor)item).GetProperties().Find(propertyName, false);
				if (descriptor != null)
				{
					descriptor.SetValue(item, value);
				}
			}
			else
			{
				PropertyInfo property = item.GetType().GetProperty(propertyName);
				if (property != null)
				{
					property.SetValue(item, value, null);
				}
			}
		}
	}

	internal static void ClearList(object source)
	{
		IList list = AsList(source);
		// The source must be list-like; AsList gives null otherwise and Clear then throws.
		list.Clear();
	}

	internal static void SetUnsupportedValue(object source, string field1, double value1)
	{
		// This and the following SetUnsupported methods throw NotSupportedException whatever their
		// arguments, so these write paths always end in that exception.
		throw new NotSupportedException();
	}

	internal static void SetUnsupportedValuePair(object source, string field1, double value1, string field2, double value2)
	{
		throw new NotSupportedException();
	}

	internal static void SetUnsupportedValueText(object source, string field1, double value1, string field2, string text2)
	{
		throw new NotSupportedException();
	}

	internal static void SetUnsupportedValueTriple(object source, string field1, double value1, string field2, double value2, string field3, double value3)
	{
		throw new NotSupportedException();
	}

	internal static void SetUnsupportedValueTextPair(object source, string field1, double value1, string field2, double value2, string field3, string text3)
	{
		throw new NotSupportedException();
	}

	internal static void SetUnsupportedValueQuad(object source, string field1, double value1, string field2, double value2, string field3, double value3, string field4, double value4)
	{
		throw new NotSupportedException();
	}

	internal static void SetUnsupportedValueQuadText(object source, string field1, double value1, string field2, double value2, string field3, double value3, string field4, string text4)
	{
		throw new NotSupportedException();
	}

	internal static void SetUnsupportedValueFive(object source, string field1, double value1, string field2, double value2, string field3, double value3, string field4, double value4, string field5, string text5)
	{
		throw new NotSupportedException();
	}

	internal static void SetUnsupportedTextPair(object source, string field1, string text1)
	{
		throw new NotSupportedException();
	}

	internal static void SetUnsupportedIndexValue(object source, int index, string field1, double value1)
	{
		throw new NotSupportedException();
	}

	internal static void SetUnsupportedIndexValuePair(object source, int index, string field1, double value1, string field2, double value2)
	{
		throw new NotSupportedException();
	}
		
	internal static void SetUnsupportedIndexValueText(object source, int index, string field1, double value1, string field2, string text2)
	{
		throw new NotSupportedException();
	}

	internal static void SetUnsupportedIndexValueQuad(object source, int index, string field1, double value1, string field2, double value2, string field3, double value3)
	{
		throw new NotSupportedException();
	}

	internal static void SetUnsupportedIndexValueQuadText(object source, int index, string field1, double value1, string field2, double value2, string field3, string text3)
	{
		throw new NotSupportedException();
	}

	internal static void SetUnsupportedIndexValueFive(object source, int index, string field1, double value1, string field2, double value2, string field3, double value3, string field4, double value4)
	{
		throw new NotSupportedException();
	}
		
	internal static void SetUnsupportedIndexValueFiveText(object source, int index, string field1, double value1, string field2, double value2, string field3, double value3, string field4, string text4)
	{
		throw new NotSupportedException();
	}

	internal static void SetUnsupportedIndexValueSix(object source, int index, string field1, double value1, string field2, double value2, string field3, double value3, string field4, double value4, string field5, string text5)
	{
		throw new NotSupportedException();
	}

	internal static void SetUnsupportedIndexTextPair(object source, int index, string field1, string text1)
	{
		throw new NotSupportedException();
	}

	internal static void RemoveListItemAt(object source, int index)
	{
		IList list = AsList(source);
		// The source must be list-like and index in range, or the call throws.
		list.RemoveAt(index);
	}

	internal static string GetPlotPointText(PlotArea plotArea, Series series, int index, out bool handled)
	{
		// The label factory picks a label creator for the series type; handled reports whether
		// that creator produced the text.
		ChartLabelFactory.SeriesLabelBase creator = ChartLabelFactory.CreateLabelCreator(plotArea, series, index);
		return creator.GetLabelText(out handled);
	}

	public static string GetPlotPointTextAt(PlotArea plotArea, Series series, int index, int subIndex, out bool handled)
	{
		// Box-whisker labels need a second index for the part of the box inside one data point.
		ChartLabelFactory.SeriesLabelBase creator = ChartLabelFactory.CreateBoxWhiskerCreator(plotArea, series, index, subIndex);
		return creator.GetLabelText(out handled);
	}

	public static bool IsFiniteValue(double value)
	{
		// False for NaN and both infinities; every other double, including the MaxValue and
		// MinValue markers, counts as finite.
		return !(double.IsNegativeInfinity(value) || double.IsPositiveInfinity(value) || double.IsNaN(value));
	}

	internal static bool HasDataPoint(Series series, int index)
	{
		// Surface series report no individual points and sunburst or treemap series accept any
		// index; other series have a point when index is below Count.
		if (series is FarPoint.Win.Chart.XYZSurfaceSeries)
		{
			return false;
		}
		else if (series is FarPoint.Win.Chart.SunburstSeries)
		{
			return true;
		}
		else if (series is FarPoint.Win.Chart.TreemapSeries)
		{
			return true;
		}

		return series.Count > index;
	}

	internal static object PasteObjectFromClipboard()
	{
		object result = null;
		DataObject dataObject = (DataObject)Clipboard.GetDataObject();
		// Only a byte array on the clipboard is read; other clipboard formats leave result null.
		byte[] data = dataObject.GetData(typeof(byte[])) as byte[];
		if (data != null)
		{
			using (MemoryStream stream = new MemoryStream(data))
			{
				try
				{
					var serializer = new DataContractSerializer(typeof(Object),
						new DataContractSerializerSettings
						{
							DataContractResolver = GrapeCity.Spreadsheet.SpreadSerializerHelper.DataContractResolver
						});
					// Any deserialization failure is swallowed and gives null.
					result = serializer.ReadObject(stream);
				}
				catch
				{
				}
				finally
				{
					stream.Close();
				}
			}
		}

		if (result != null && result is ICloneable)
		{
			// A deserialized object that supports cloning is returned as a clone of itself.
			result = ((ICloneable)result).Clone();
		}
		return result;
	}

	internal static bool CopyObjectToClipboard(object value)
	{
		DataObject dataObject = new DataObject();
		using (MemoryStream stream = new MemoryStream())
		{
			try
			{
				var serializer = new DataContractSerializer(typeof(Object),
					new DataContractSerializerSettings
					{
						DataContractResolver = GrapeCity.Spreadsheet.SpreadSerializerHelper.DataContractResolver
					});
				// The value is written with the same serializer setup that
				// PasteObjectFromClipboard reads back.
				serializer.WriteObject(stream, value);
				byte[] buffer = stream.GetBuffer();
				dataObject.SetData(typeof(byte[]), buffer);
				Clipboard.SetDataObject(dataObject);
				// True only after the clipboard accepted the data; any exception is swallowed and
				// false is returned.
				return true;
			}
			catch
			{
			}
			finally
			{
				stream.Close();
			}
		}
		return false;
	}
		
	internal static bool IsSeriesCompatibleWithPlotArea(PlotArea plotArea, object series)
	{
		// Each plot area accepts only its own series family, e.g. an XY plot area takes XYSeries;
		// && binds tighter than ||, so the last pair groups like the others.
		if ((plotArea is YPlotArea && series is YSeries) || (plotArea is XYPlotArea && series is XYSeries) || (plotArea is XYZPlotArea && series is XYZSeries) ||
			(plotArea is PiePlotArea && series is PieSeries) || (plotArea is PolarPlotArea && series is PolarSeries) || plotArea is RadarPlotArea && series is RadarSeries)
		{
			return true;
		}
		return false;
	}

	internal static bool IsSeriesCompatibleWithGroup(ICompositeSeries group, object series)
	{
		// Groups accept only their matching child kind: clustered and stacked bar groups take
		// BarSeries, stacked point, line and area groups take point, line and area series.
		if ((group is ClusteredBarSeries && series is BarSeries) || (group is StackedBarSeries && series is BarSeries) || (group is StackedPointSeries && series is PointSeries) ||
			(group is StackedLineSeries && series is LineSeries) || (group is StackedAreaSeries && series is AreaSeries))
		{
			return true;
		}
		return false;
	}

	public static Image LoadImageFromFile(string fileName)
	{
		Image image = null;
		try
		{
			string extension = Path.GetExtension(fileName);
			// Any extension containing ".ico", in any case, is first tried as an icon; if that
			// fails, loading falls through to normal image decoding.
			if (extension.IndexOf(".ico", 0, StringComparison.OrdinalIgnoreCase) != -1)
			{
				try
				{
					image = System.Drawing.Icon.ExtractAssociatedIcon(fileName).ToBitmap();
				}
				catch { }
				if (image != null)
				{
					return image;
				}
			}

			using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
			{
				// The decoded image is redrawn into a new image before the stream closes, so the
				// result does not depend on the stream.
				using (Image source = Image.FromStream(stream))
				{
					image = ConvertImageForDisplay(source);
				}
				stream.Close();
			}
		}
		catch
		{
			// Any failure shows an error message box and returns null, so callers must handle a
			// null image.
			MessageBox.Show(FarPoint.Win.Chart.DefaultResources.OpenFileErrorMessage, FarPoint.Win.Chart.DefaultResources.OpenFileTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
		return image;
	}

	internal static Image ConvertImageForDisplay(Image source)
	{
		Image result = null;
		// WMF and EMF metafiles are rendered to PNG in memory and redrawn at their own size; if no
		// PNG encoder is found the result is null.
		if (source.RawFormat.Guid == ImageFormat.Wmf.Guid || source.RawFormat.Guid == ImageFormat.Emf.Guid)
		{
			ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
			foreach (ImageCodecInfo codecInfo in encoders)
			{
				if (codecInfo.FormatID == ImageFormat.Png.Guid)
				{
					using (MemoryStream ms = new MemoryStream())
					{
						source.Save(ms, codecInfo, null);	// saving to memory stream and reopening seems to flush the
						ms.Seek(0, SeekOrigin.Begin);	// rendering surface.  Otherwise the 24 bits/pix images come
						using (Image img = Image.FromStream(ms))	// out bogus some of the time
						{
							result = ResizeImage(img, img.Width, img.Height);
							break;
						}
					}
				}
			}
		}
		else
		{
			int width, height;
			// Raster images larger than the working area of the screen at point (0, 0) are scaled
			// down to fit it.
			Rectangle wa = Screen.GetWorkingArea(new Point(0, 0));
			if (wa.Width < source.Width || wa.Height < source.Height)
			{
				float rhx = source.Width / (float)wa.Width;
				float rhy = source.Height / (float)wa.Height;
				// The larger ratio is used so both sides fit and the aspect ratio is kept, e.g.
				// 4000x1000 on a 2000x1000 area gives ratio 2 and 2000x500.
				float rh = Math.Max(rhx, rhy);
				width = (int)(source.Width / rh);
				height = (int)(source.Height / rh);
			}
			else
			{
				width = source.Width;
				height = source.Height;
			}
			result = ResizeImage(source, width, height);
		}
		return result;
	}

	internal static Image ResizeImage(Image source, int width, int height)
	{
		// A new bitmap is always returned and the caller owns it; the source image is not
		// disposed.
		Bitmap bitmap = new Bitmap(width, height);
		using (Graphics g = Graphics.FromImage(bitmap))
		{
			g.InterpolationMode = InterpolationMode.HighQualityBicubic;
			g.SmoothingMode = SmoothingMode.HighQuality;
			g.PixelOffsetMode = PixelOffsetMode.HighQuality;
			g.CompositingQuality = CompositingQuality.HighQuality;
			g.DrawImage(source, 0, 0, width, height);
		}
		return bitmap;
	}

	internal static Font ParseFontString(string text, CultureInfo culture)
	{
		Font font = null;
		TypeConverter converter = new FontConverter();
		if (culture == null)
		{
			culture = CultureInfo.CurrentCulture;
		}
		// Font text is split on the culture's list separator, with the name first and the size
		// with unit second.
		char separator = culture.TextInfo.ListSeparator[0];
		string[] parts = text.Split(new char[] { separator });
		string defaultSize = "8.25";
		try
		{
			// The real size is split off and replaced with 8.25 plus the unit for the converter,
			// then applied with float.Parse when the font is rebuilt; e.g. "Arial, 12pt" is parsed
			// as "Arial,8.25pt" and gets size 12.
			string[] sizeAndUnit = SplitSizeAndUnit(parts[1], separator);
			parts[1] = defaultSize + sizeAndUnit[1];
			text = string.Join(separator.ToString(), parts);
			using (Font baseFont = (Font)converter.ConvertFromString(text))
			{
				font = new Font(baseFont.FontFamily, float.Parse(sizeAndUnit[0]), baseFont.Style, baseFont.Unit, baseFont.GdiCharSet, baseFont.GdiVerticalFont);
			}
		}
		catch
		{
			// If the text has no size part or anything fails, the font family named by the first
			// part is used at 8.25.
			font = new Font(new FontFamily(parts[0]), 8.25F);
		}
		return font;
	}

	private static string[] SplitSizeAndUnit(string text, char separator)
	{
		string size = null, unit = null;
		text = text.Trim();
		int length = text.Length;
		if (0 < length)
		{
			int position = 0;
			while (position < length)
			{
				// The number ends at the first letter other than E or e, so exponent forms like
				// "1.2E1" stay whole; "12pt" gives "12" and "pt".
				if (char.IsLetter(text[position]) && !(text[position] == 'E' || text[position] == 'e'))
				{
					break;
				}
				position++;
			}
			char[] trimChars = { separator, ' ' };
			if (0 < position)
			{
				size = text.Substring(0, position).Trim(trimChars);
			}
			if (position < length)
			{
				unit = text.Substring(position).TrimEnd(trimChars);
			}
		}
		// Empty text gives two nulls and text without a unit gives a null unit, so the caller then
		// passes just "8.25".
		return new string[] { size, unit };
	}

	#region Save

	internal static void WriteDoubleCollectionXml(XmlWriter writer, DoubleCollection collection, string prefix)
	{
		// Unbound collections store their values as attributes; bound ones store the source, and
		// only then is the DataField element added.
		bool bound = WriteListXml(writer, collection, collection.DataSource, prefix);

		if (bound)
		{
			writer.WriteStartElement("DataField");
			writer.WriteAttributeString("value", collection.DataField);
			writer.WriteEndElement();
		}
	}

	internal static void ReadDoubleCollectionXml(XmlReader reader, DoubleCollection collection)
	{
		// The reader must sit on the collection element; the value attributes or the embedded data
		// source are read from there.
		if (reader.HasAttributes && reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			collection.DataSource = ReadListXml(reader, collection, collection.DataSource);
			// After an embedded data source, its end tag is skipped so a following DataField
			// element can be read.
			if (reader.Name == "DataSource" && reader.NodeType == System.Xml.XmlNodeType.EndElement)
			{
				reader.Read();
			}
			if (reader.Name == "DataField")
			{
				string field = reader.GetAttribute("value");
				if (field != null)
				{
					collection.DataField = field;
				}
			}
		}
	}

	internal static void WriteStringCollectionXml(XmlWriter writer, StringCollection collection, string prefix)
	{
		bool bound = WriteListXml(writer, collection, collection.DataSource, prefix);

		if (bound)
		{
			writer.WriteStartElement("DataField");
			writer.WriteAttributeString("value", collection.DataField);
			writer.WriteEndElement();
		}
	}

	internal static void WriteStringCollectionCollectionXml(XmlWriter writer, StringCollectionCollection collection, string prefix)
	{
		// Lists of string lists have no DataField, so only the values or source are written.
		WriteListListXml(writer, collection, collection.DataSource, prefix);
	}

	internal static void ReadStringCollectionXml(XmlReader reader, StringCollection collection)
	{
		if (reader.HasAttributes && reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			collection.DataSource = ReadListXml(reader, collection, collection.DataSource);
			if (reader.Name == "DataSource" && reader.NodeType == System.Xml.XmlNodeType.EndElement)
			{
				reader.Read();
			}
			if (reader.Name == "DataField")
			{
				string field = reader.GetAttribute("value");
				if (field != null)
				{
					collection.DataField = field;
				}
			}
		}
	}

	internal static void ReadStringCollectionItemXml(XmlReader reader, StringCollectionItem item)
	{
		if (reader.HasAttributes && reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			// The item is filled from the element's value attributes.
			ReadListXml(reader, item, null);
		}
	}

	internal static void ReadStringCollectionCollectionXml(XmlReader reader, StringCollectionCollection collection)
	{
		if (reader.HasAttributes && reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			// The DataSource end tag is skipped after reading so the reader is past this part.
			collection.DataSource = ReadListListXml(reader, collection, collection.DataSource);
			if (reader.Name == "DataSource" && reader.NodeType == XmlNodeType.EndElement)
			{
				reader.Read();
			}
		}
	}

	internal static void WriteObjectXml(XmlWriter writer, object value, string text, string attributeName)
	{
		// Null writes an empty type name plus the given text under attributeName; other values
		// that are not IXmlSerializable write nothing.
		if (value == null)
		{
			writer.WriteAttributeString("AssemblyQualifiedName", string.Empty);
			writer.WriteAttributeString(attributeName, text);
			return;
		}
		else if (value is IXmlSerializable)
		{
			string typeName = value.GetType().AssemblyQualifiedName;
			writer.WriteAttributeString("AssemblyQualifiedName", typeName);
			writer.WriteStartElement("DataSource");
			if (value is DataTable)
			{
				DataTable table = value as DataTable;
				// An unnamed DataTable cannot be written as XML, so it is given the name
				// "default"; this renames the caller's table.
				if (string.IsNullOrEmpty(table.TableName))
				{
					table.TableName = "default";
				}
				// The schema is written before the rows so reading can rebuild the columns first.
				table.WriteXmlSchema(writer);
				table.WriteXml(writer);
			}
			else
			{
				((IXmlSerializable)value).WriteXml(writer);
			}
			writer.WriteEndElement();
		}
	}

	private static bool WriteListXml(XmlWriter writer, IList list, object dataSource, string prefix)
	{
		if (dataSource == null)
		{
			// Attributes must be written while the element is still open, before any child
			// element, so the type attribute comes first.
			writer.WriteAttributeString("AssemblyQualifiedName", string.Empty);
			if (0 < list.Count)
			{
				IValueConverter converter = null;
				for (int i = 0; i < list.Count; i++)
				{
					// The converter is chosen from the first non-null element and reused for the
					// rest; null elements are written as "NULL".
					if (converter == null && list[i] != null)
					{
						converter = ValueConverters.CreateValueConverter(list[i].GetType());
					}
					// Attribute names are the prefix plus the element index, e.g. prefix "v" gives
					// v0, v1 and so on.
					writer.WriteAttributeString(prefix + i.ToString(), list[i] == null ? "NULL" : converter.ToInvariantString(list[i]));
				}
			}
			// False means values were written inline; true means a bound source was handled, even
			// one that wrote nothing.
			return false;
		}
		else if (dataSource is IXmlSerializable)
		{
			string typeName = dataSource.GetType().AssemblyQualifiedName;
			writer.WriteAttributeString("AssemblyQualifiedName", typeName);
			writer.WriteStartElement("DataSource");
			if (dataSource is DataTable)
			{
				DataTable table = dataSource as DataTable;
				if (string.IsNullOrEmpty(table.TableName))
				{
					table.TableName = "default";
				}
				table.WriteXmlSchema(writer);
				table.WriteXml(writer);
			}
			else
			{
				((IXmlSerializable)dataSource).WriteXml(writer);
			}
			writer.WriteEndElement();
		}
		return true;
	}

	private static bool WriteListListXml(XmlWriter writer, IList lists, object dataSource, string prefix)
	{
		if (dataSource == null)
		{
			writer.WriteAttributeString("AssemblyQualifiedName", string.Empty);
			// Inline lists are written as List0, List1 and so on under ValueLists, each with
			// prefix plus list index, so element 2 of list 1 with prefix "v" is "v12".
			writer.WriteStartElement("ValueLists");
			if (0 < lists.Count)
			{
				for (int i = 0; i < lists.Count; i++)
				{
					// Null inner lists are skipped, so the numbers of the List elements can have
					// gaps.
					if (lists[i] != null)
					{
						writer.WriteStartElement("List" + i.ToString());
						WriteListXml(writer, lists[i] as IList, null, prefix + i.ToString());
						writer.WriteEndElement();
					}
				}
			}
			writer.WriteEndElement();
			return false;
		}
		else if (dataSource is IXmlSerializable)
		{
			string typeName = dataSource.GetType().AssemblyQualifiedName;
			writer.WriteAttributeString("AssemblyQualifiedName", typeName);
			writer.WriteStartElement("DataSource");
			if (dataSource is DataTable)
			{
				DataTable table = dataSource as DataTable;
				if (string.IsNullOrEmpty(table.TableName))
				{
					table.TableName = "default";
				}
				table.WriteXmlSchema(writer);
				table.WriteXml(writer);
			}
			else
			{
				((IXmlSerializable)dataSource).WriteXml(writer);
			}
			writer.WriteEndElement();
		}
		return true;
	}

	private static object ReadListXml(XmlReader reader, IList list, object dataSource)
	{
		// The first attribute tells the cases apart: a non-empty assembly-qualified name means a
		// bound source, otherwise the attributes are the values.
		reader.MoveToNextAttribute();
		string typeName = string.Empty;
		if (reader.Name.Contains("AssemblyQualifiedName") == true && reader.ReadAttributeValue())
		{
			typeName = reader.Value;
		}
		else
		{
			// Moving back to the element lets the attribute loop below start again from the first
			// attribute.
			reader.MoveToElement();
		}
		if (!string.IsNullOrEmpty(typeName))
		{
			// The reader advances to the DataSource element, rebuilds the object inside it, and
			// stops at its end tag.
			while (reader.Read())
			{
				if (reader.Name == "DataSource")
				{
					if (reader.NodeType != XmlNodeType.EndElement)
					{
						reader.Read();
						/// DataTable、Listの場合
						ReadDataSourceObject(reader, typeName, ref dataSource);
					}
					if (reader.NodeType == XmlNodeType.EndElement)
					{
						break;
					}
				}
			}
			return dataSource;
		}
		else
		{
			// Inline values replace the list contents; doubles are parsed with the invariant
			// culture and the string "NULL" becomes null for string lists.
			list.Clear();
			IValueConverter converter = ValueConverters.CreateValueConverter(typeof(double));
			while (reader.MoveToNextAttribute())
			{
				if (list is DoubleCollection)
				{
					list.Add(converter.FromInvariantString(reader.ReadContentAsString()));
				}
				else if (list is StringCollection || list is StringCollectionItem)
				{
					string text = reader.ReadContentAsString();
					if (text == "NULL")
					{
						text = null;
					}
					list.Add(text);
				}
			}
			return null;
		}
	}

	private static object ReadListListXml(XmlReader reader, IList lists, object dataSource)
	{
		reader.MoveToNextAttribute();
		string typeName = string.Empty;
		// Same type-name test as ReadListXml, but the attribute name must match exactly.
		if (reader.Name == "AssemblyQualifiedName" && reader.ReadAttributeValue())
		{
			typeName = reader.Value;
		}
		else
		{
			reader.MoveToElement();
		}
		if (!string.IsNullOrEmpty(typeName))
		{
			while (reader.Read())
			{
				if (reader.Name == "DataSource")
				{
					if (reader.NodeType != XmlNodeType.EndElement)
					{
						reader.Read();
						ReadDataSourceObject(reader, typeName, ref dataSource);
					}
					if (reader.NodeType == XmlNodeType.EndElement)
					{
						break;
					}
				}
			}
			return dataSource;
		}
		else
		{
			lists.Clear();
			while (reader.Read())
			{
				// Each List element with attributes becomes one new StringCollectionItem; reading
				// stops at the end of ValueLists or when it is empty.
				if (reader.Name.Contains("List") == true && reader.HasAttributes && reader.NodeType != XmlNodeType.EndElement)
				{
					if (lists is StringCollectionCollection)
					{
						StringCollectionItem item = new StringCollectionItem();
						ReadStringCollectionItemXml(reader, item);
						lists.Add(item);
					}
				}
				else if (reader.Name == "ValueLists" && (reader.NodeType == System.Xml.XmlNodeType.EndElement || reader.IsEmptyElement == true))
				{
					break;
				}
			}
			return null;
		}
	}

	internal static object ReadObjectFromXml(XmlReader reader, string typeName)
	{
		object result;
		// An XmlNodeReader can be deserialized directly; other readers are first copied into an
		// XmlDocument.
		if (reader is XmlNodeReader)
		{
			result = Serializer.CreateObjectInstanceAndDeserialize((XmlNodeReader)reader, Type.GetType(typeName));
		}
		else
		{
			XmlDocument document = new XmlDocument();
			// With no resolver, loading the copied subtree does not fetch external resources.
			document.XmlResolver = null;
			XmlReader subtree = reader.ReadSubtree();
			subtree.Read();
			string xml = subtree.ReadOuterXml();
			document.LoadXml(xml);
			XmlNodeReader nodeReader = new XmlNodeReader(document);
			// The node reader is moved onto the root element before it is deserialized.
			nodeReader.Read();
			result = Serializer.CreateObjectInstanceAndDeserialize(nodeReader, Type.GetType(typeName));
			subtree.Close();
			nodeReader.Close();
		}
		return result;
	}

	internal static object ReadDataSourceXml(XmlReader reader)
	{
		object dataSource = null;
		string typeName = reader.GetAttribute("AssemblyQualifiedName");
		// Without a type name there is no source to read and null is returned.
		if (!string.IsNullOrEmpty(typeName))
		{
			while (reader.Read())
			{
				if (reader.Name == "DataSource")
				{
					if (reader.NodeType != XmlNodeType.EndElement)
					{
						reader.Read();
						ReadDataSourceObject(reader, typeName, ref dataSource);
					}
					if (reader.NodeType == XmlNodeType.EndElement)
					{
						break;
					}
				}
			}
		}
		return dataSource;
	}

	private static object ReadDataSourceObject(XmlReader reader, string typeName, ref object dataSource)
	{
		bool loaded = false;
		StringPair names = ParseTypeName(typeName);
		if (names == null)
		{
			return false;
		}
		Assembly assembly = null;
		Type type = null;
		// Lookup order: the calling assembly, then loading by name or Type.GetType, then a search
		// of already loaded assemblies; each step runs only if the previous one failed.
		assembly = Assembly.GetCallingAssembly();
		loaded = TryReadFromAssembly(reader, assembly, names, ref dataSource);
		if (loaded == false)
		{
			try
			{
				// Assembly names containing this text are loaded by name; other types are resolved
				// from the full assembly-qualified name.
				if (names.Second.IndexOf("FarPoint") != -1)
				{
					assembly = Assembly.Load(names.Second);
					type = assembly.GetType(names.First, false);
				}
				else
				{
					type = Type.GetType(typeName);
				}
				if (type != null)
				{
					loaded = TryReadXmlSerializable(reader, type, ref dataSource);
				}
			}
			catch
			{
				assembly = null;
			}
		}
		if (loaded == false)
		{
			try
			{
				assembly = FindLoadedAssembly(names.Second);
			}
			catch
			{
				assembly = null;
			}
			loaded = TryReadFromAssembly(reader, assembly, names, ref dataSource);
		}
		return loaded;
	}

	private static bool TryReadFromAssembly(XmlReader reader, Assembly assembly, StringPair names, ref object dataSource)
	{
		// A null assembly or an unknown type name gives false.
		if (assembly != null)
		{
			Type type = assembly.GetType(names.First, false);
			if (type != null)
			{
				return TryReadXmlSerializable(reader, type, ref dataSource);
			}
		}
		return false;
	}

	private static Assembly FindLoadedAssembly(string assemblyName)
	{
		Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
		foreach (Assembly assembly in assemblies)
		{
			// Matches the simple assembly name exactly and returns the first match.
			if (assembly.GetName().Name == assemblyName)
			{
				return assembly;
			}
		}
		return null;
	}

	private static StringPair ParseTypeName(string typeName)
	{
		StringPair names = null;
		// Only the first two comma parts are used, the full type name and the simple assembly
		// name, e.g. "My.Ns.Table, MyAssembly, Version=..." gives "My.Ns.Table" and "MyAssembly";
		// fewer parts give null.
		string[] parts = typeName.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
		if (2 <= parts.Length)
		{
			names = new StringPair(parts[0].Trim(), parts[1].Trim());
		}
		return names;
	}

	private static bool TryReadXmlSerializable(XmlReader reader, Type type, ref object dataSource)
	{
		// Only concrete types implementing IXmlSerializable are accepted.
		if (type == null || type.IsAbstract || !typeof(IXmlSerializable).IsAssignableFrom(type))
		{
			return false;
		}
		IXmlSerializable serializable = Activator.CreateInstance(type) as IXmlSerializable;
		if (serializable != null)
		{
			if (serializable is DataTable)
			{
				DataTable table = serializable as DataTable;
				// The schema is read before the rows, matching the write order.
				table.ReadXmlSchema(reader);
				table.ReadXml(reader);
			}
			else
			{
				serializable.ReadXml(reader);
			}
			// The caller's reference receives the new instance only on success.
			dataSource = serializable;
			return true;
		}
		return false;
	}

	#endregion

	internal static void RemoveChartArea(ChartModel model, object area)
	{
		// The object's type picks the collection it is removed from; types not listed are ignored.
		if (area is LabelArea)
		{
			model.LabelAreas.Remove((LabelArea)area);
		}
		else if (area is LegendArea)
		{
			model.LegendAreas.Remove((LegendArea)area);
		}
		else if (area is PlotArea)
		{
			model.PlotAreas.Remove((PlotArea)area);
		}
		else if (area is SeriesInfo)
		{
			SeriesInfo info = area as SeriesInfo;
			// A series outside a group is removed from its plot area; one inside a composite group
			// is removed from that group.
			if (info.SeriesGroup == null)
			{
				PlotArea plotArea = info.PlotArea;
				plotArea.Series.Remove(info.Series);
			}
			else
			{
				ICompositeSeries group;
				if ((group = info.SeriesGroup as ICompositeSeries) != null)
				{
					group.Series.Remove(info.Series);
				}
			}
		}
	}

	public static SplineSegment[] BuildSplineSegmentsFiltered(DoubleCollection values, AxisScale scale, int count, out int[] indexMap)
	{
		indexMap = null;
		// indexMap stays null unless date values are in use.
		if (scale.UseDateValues)
		{
			DoubleCollection filtered = new DoubleCollection();
			indexMap = new int[values.Count];
			// With date values the series is reordered by the scale's index list; -1 entries and
			// indexes at or past count are skipped.
			for (int i = (scale.UseDateValues) ? scale.Indexes.Count : count, j = 0; j < i; j++)
			{
				int index = (scale.UseDateValues) ? scale.Indexes[j] : j;
				if (index != -1 && index < count)
				{
					double value = values[index];
					filtered.Add(value);
					// indexMap maps an original index to its position in the filtered list, e.g.
					// Indexes 2, -1, 0 give filtered values v2, v0 with indexMap[2] = 0 and
					// indexMap[0] = 1; unlisted indexes stay 0.
					indexMap[index] = filtered.Count - 1;
				}
			}
			return BuildSplineSegments(filtered);
		}
		return BuildSplineSegments(values);
	}

	/// <summary>
	/// 自然スプラインを引くアルゴリズム
	/// </summary>
	public static SplineSegment[] BuildSplineSegments(DoubleCollection values)
	{
		// Fewer than two values give null; segment k covers x from k to k + 1, so there are Count
		// - 1 slots.
		if (1 < values.Count)
		{
			SplineSegment[] segments = new SplineSegment[values.Count - 1];
			for (int i = 0; i < values.Count; i++)
			{
				// Non-finite values split the data into runs; each run of two or more finite
				// values is fitted on its own with x equal to the index.
				while (i < values.Count && IsFiniteValue(values[i]) == false)
				{
					i++;
				}
				int runLength = 0;
				for (; i + runLength < values.Count && IsFiniteValue(values[i + runLength]) != false; runLength++) ;
				if (1 < runLength)
				{
					double[] xs = new double[runLength], ys = new double[runLength];
					for (int j = 0; j < runLength; j++)
					{
						xs[j] = i + j;
						ys[j] = values[i + j];
					}
					SplineSegment[] run = ComputeNaturalSpline(xs, ys);
					for (int j = 0; j < runLength - 1; j++)
					{
						// Segments next to a non-finite value stay null, e.g. 1, 2, NaN, 4, 5, 6
						// fills segments 0, 3 and 4 and leaves 1 and 2 null.
						segments[i + j] = run[j];
					}
				}
				// The loop's own increment then steps over the non-finite value that ended the
				// run.
				i += runLength;
			}
			return segments;
		}
		return null;
	}

	/// <summary>
	/// Natural spline(自然スプライン)
	/// </summary>
	private static SplineSegment[] ComputeNaturalSpline(double[] xs, double[] ys)
	{
		// n + 1 points give n cubic pieces; a natural spline has zero curvature at both ends.
		int n = xs.Length - 1;
		double[] a = new double[n + 1], b = new double[n], d = new double[n], h = new double[n], alpha = new double[n];
		double[] c = new double[n + 1], l = new double[n + 1], mu = new double[n + 1], z = new double[n + 1];
		SplineSegment[] segments = new SplineSegment[n];

		for (int i = 0; i <= n; i++)
		{
			a[i] = ys[i];
		}
		// h holds the width of each interval; here it is 1 because x values are consecutive
		// indexes.
		for (int i = 0; i <= n - 1; i++)
		{
			h[i] = xs[i + 1] - xs[i];
		}
		// alpha is the right-hand side of the tridiagonal system for the curvature terms c.
		for (int i = 1; i <= n - 1; i++)
		{
			alpha[i] = (3.0 / h[i]) * (a[i + 1] - a[i]) - (3.0 / h[i - 1]) * (a[i] - a[i - 1]);
		}
		// Forward sweep of the tridiagonal solve; l, mu and z hold the eliminated rows, starting
		// from the natural end condition.
		l[0] = 1;
		mu[0] = 0;
		z[0] = 0;
		for (int i = 1; i <= n - 1; i++)
		{
			l[i] = 2.0 * (xs[i + 1] - xs[i - 1]) - h[i - 1] * mu[i - 1];
			mu[i] = h[i] / l[i];
			z[i] = (alpha[i] - h[i - 1] * z[i - 1]) / l[i];
		}
		// The natural end condition sets c[n] = 0, which starts the back substitution.
		l[n] = 1;
		z[n] = 0;
		c[n] = 0;
		// Back substitution gives c, then b and d; e.g. y = 0, 1, 0 at x = 0, 1, 2 gives c[1] =
		// -1.5, a first piece 1.5t - 0.5t³ and b[1] = 0, a peak at the middle point.
		for (int i = n - 1; 0 <= i; i--)
		{
			c[i] = z[i] - mu[i] * c[i + 1];
			b[i] = (a[i + 1] - a[i]) / h[i] - h[i] * (c[i + 1] + 2 * c[i]) / 3.0;
			d[i] = (c[i + 1] - c[i]) / (3 * h[i]);
		}
		// Each segment stores its left x so Evaluate can measure from it.
		for (int i = 0; i <= n - 1; i++)
		{
			segments[i] = new SplineSegment(a[i], b[i], c[i], d[i], xs[i]);
		}
		return segments;
	}

	internal static void GetMinMaxValues(float[] values, ref float minimum, ref float maximum)
	{
		if (values.Length != 0)
		{
			// The caller's array is sorted in place; an empty array leaves minimum and maximum
			// unchanged.
			Array.Sort(values);
			minimum = values[0];
			maximum = values[values.Length - 1];
		}
	}

	internal static int GetSeriesStartIndex(AxisScale scale, YSeries series)
	{
		int start = 0;
		// Outside date mode the start is 0; in date mode it is the series minimum truncated to
		// int, or the scale minimum when the series has no finite minimum.
		if (scale.UseDateValues)
		{
			double value = series.GetMinimum();
			if (value != double.MaxValue && IsFiniteValue(value))
			{
				start = (int)value;
			}
			else
			{
				start = (int)scale.Minimum;
			}
		}
		return start;
	}

	internal class ValueConverters
	{
		/// <summary>
		/// Returns a converter for a fixed set of types; any other type gives null.
		/// </summary>
		internal static IValueConverter CreateValueConverter(Type type)
		{
			if (type == typeof(float))
			{
				return new FloatConverter();
			}
			else if (type == typeof(double))
			{
				return new DoubleConverter();
			}
			else if (type == typeof(Font))
			{
				return new FontConverter2();
			}
			else if (type == typeof(PointF))
			{
				return new PointFConverter2();
			}
			else if (type == typeof(SizeF))
			{
				return new SizeFConverter2();
			}
			else if (type == typeof(PaddingF))
			{
				return new PaddingFConverter2();
			}
			else if (type == typeof(Bevel))
			{
				return new BevelConverter2();
			}
			else if (type == typeof(Marker))
			{
				return new MarkerConverter2();
			}
			else if (type == typeof(Color))
			{
				return new ColorConverter2();
			}
			else if (type == typeof(Fill))
			{
				return new FillConverter2();
			}
			else if (type == typeof(Line))
			{
				return new LineConverter2();
			}
			else if (type == typeof(Projection))
			{
				return new ProjectionConverter2();
			}
			else if (type == typeof(string))
			{
				return new StringConverter();
			}
			else if (type == typeof(bool))
			{
				return new BoolConverter();
			}
			return null;
		}

		internal class StringConverter : IValueConverter
		{
			string IValueConverter.ToInvariantString(object value)
			{
				// Strings are stored as their own text and read back unchanged.
				return value.ToString();
			}

			object IValueConverter.FromInvariantString(string text)
			{
				return text;
			}
		}

		internal class FloatConverter : IValueConverter
		{
			string IValueConverter.ToInvariantString(object value)
			{
				// The invariant culture keeps saved numbers readable under any culture, e.g. 1.5
				// is written "1.5" and never "1,5".
				return ((float)value).ToString(CultureInfo.InvariantCulture);
			}

			object IValueConverter.FromInvariantString(string text)
			{
				return float.Parse(text, CultureInfo.InvariantCulture);
			}
		}

		internal class BoolConverter : IValueConverter
		{
			string IValueConverter.ToInvariantString(object value)
			{
				// Writes "True" or "False"; bool.Parse reads them back ignoring case.
				return ((bool)value).ToString(CultureInfo.InvariantCulture);
			}

			object IValueConverter.FromInvariantString(string text)
			{
				return bool.Parse(text);
			}
		}

		internal class IntConverter : IValueConverter
		{
			string IValueConverter.ToInvariantString(object value)
			{
				return ((int)value).ToString(CultureInfo.InvariantCulture);
			}

			object IValueConverter.FromInvariantString(string text)
			{
				return int.Parse(text, CultureInfo.InvariantCulture);
			}
		}

		internal class DoubleConverter : IValueConverter
		{
			string IValueConverter.ToInvariantString(object value)
			{
				return ((double)value).ToString(CultureInfo.InvariantCulture);
			}

			object IValueConverter.FromInvariantString(string text)
			{
				return double.Parse(text, CultureInfo.InvariantCulture);
			}

		}

		internal class FontConverter2 : IValueConverter
		{
			/// <summary>
			/// The Converter2 classes adapt a type converter to IValueConverter through its
			/// invariant-culture methods; each wrapper holds its own converter instance.
			/// </summary>
			FontConverter converter = new FontConverter();
			string IValueConverter.ToInvariantString(object value)
			{
				return this.converter.ConvertToInvariantString(value);
			}

			object IValueConverter.FromInvariantString(string text)
			{
				return this.converter.ConvertFromInvariantString(text.ToString());
			}
		}

		internal class PointFConverter2 : IValueConverter
		{
			PointFConverter converter = new FarPoint.Win.Chart.Design.PointFConverter();
			string IValueConverter.ToInvariantString(object value)
			{
				return this.converter.ConvertToInvariantString(value);
			}

			object IValueConverter.FromInvariantString(string text)
			{
				return this.converter.ConvertFromInvariantString(text);
			}
		}

		internal class SizeFConverter2 : IValueConverter
		{
			SizeFConverter converter = new SizeFConverter();
			string IValueConverter.ToInvariantString(object value)
			{
				return this.converter.ConvertToInvariantString(value);
			}

			object IValueConverter.FromInvariantString(string text)
			{
				return this.converter.ConvertFromInvariantString(text);
			}
		}

		internal class PaddingFConverter2 : IValueConverter
		{
			PaddingFConverter converter = new FarPoint.Win.Chart.Design.PaddingFConverter();
			string IValueConverter.ToInvariantString(object value)
			{
				return this.converter.ConvertToInvariantString(value);
			}

			object IValueConverter.FromInvariantString(string text)
			{
				return this.converter.ConvertFromInvariantString(text);
			}
		}

		internal class BevelConverter2 : IValueConverter
		{
			BevelConverter converter = new FarPoint.Win.Chart.Design.BevelConverter();
			string IValueConverter.ToInvariantString(object value)
			{
				return this.converter.ConvertToInvariantString(value);
			}

			object IValueConverter.FromInvariantString(string text)
			{
				return this.converter.ConvertFromInvariantString(text);
			}
		}

		internal class MarkerConverter2 : IValueConverter
		{
			MarkerConverter converter = new FarPoint.Win.Chart.Design.MarkerConverter();
			string IValueConverter.ToInvariantString(object value)
			{
				return this.converter.ConvertToInvariantString(value);
			}

			object IValueConverter.FromInvariantString(string text)
			{
				return this.converter.ConvertFromInvariantString(text);
			}
		}

		internal class ColorConverter2 : IValueConverter
		{
			ColorConverter converter = new ColorConverter();
			string IValueConverter.ToInvariantString(object value)
			{
				return this.converter.ConvertToInvariantString(value);
			}

			object IValueConverter.FromInvariantString(string text)
			{
				return this.converter.ConvertFromInvariantString(text);
			}
		}

		internal class LineConverter2 : IValueConverter
		{
			LineConverter converter = new FarPoint.Win.Chart.Design.LineConverter();
			string IValueConverter.ToInvariantString(object value)
			{
				return this.converter.ConvertToInvariantString(value);
			}

			object IValueConverter.FromInvariantString(string text)
			{
				return this.converter.ConvertFromInvariantString(text);
			}
		}

		internal class FillConverter2 : IValueConverter
		{
			FillConverter converter = new FarPoint.Win.Chart.Design.FillConverter();
			string IValueConverter.ToInvariantString(object value)
			{
				return this.converter.ConvertToInvariantString(value);
			}

			object IValueConverter.FromInvariantString(string text)
			{
				return this.converter.ConvertFromInvariantString(text);
			}
		}

		internal class ProjectionConverter2 : IValueConverter
		{
			ProjectionConverter converter = new FarPoint.Win.Chart.Design.ProjectionConverter();
			string IValueConverter.ToInvariantString(object value)
			{
				return this.converter.ConvertToInvariantString(value);
			}

			object IValueConverter.FromInvariantString(string text)
			{
				return this.converter.ConvertFromInvariantString(text);
			}
		}
	}

	/// <summary>
	/// 自然スプラインを打つアルゴリズム
	/// </summary>
	public class SplineSegment
	{
		/// <summary>
		/// Coefficients of one cubic piece, measured from origin, the left x of its interval.
		/// </summary>
		private double constant, linear, quadratic, cubic, origin;
		public SplineSegment(double constant, double linear, double quadratic, double cubic, double origin)
		{
			this.constant = constant;
			this.linear = linear;
			this.quadratic = quadratic;
			this.cubic = cubic;
			this.origin = origin;
		}

		public double Evaluate(double x)
		{
			// x is an absolute position, e.g. the piece 1.5t - 0.5t³ with origin 0 gives 0.6875 at
			// x = 0.5.
			double offset = x - origin;
			return constant + linear * offset + quadratic * offset * offset + cubic * offset * offset * offset;
		}
	}

	/// <summary>
	/// Converts values to and from culture-independent text for the attribute form of saved
	/// collections.
	/// </summary>
	internal interface IValueConverter
	{
		string ToInvariantString(object value);

		object FromInvariantString(string text);
	}
}
