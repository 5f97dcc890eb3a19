/*
 * Places an axis across the plot area as a fraction from 0 to 1, and gives a sign of +1 or -1 that
 * the axis painters multiply into their label and title offsets. GetIndexAxisPlacement and
 * GetValueAxisPlacement both go through GetPlacement. GetPlacement uses fixed ends for Far,
 * Maximum and Minimum. For Origin and Value it scales a value against the axis range, or against
 * the category count when the source has no IndexAxisData. A reversed axis is mirrored by Flip.
 * The three wall-layout methods call a placement method first, then GetWallOffsets to add wall
 * thickness and a depth position for 3D walls.
 */
using System;
using System.Collections.Generic;
using FarPoint.Win.Chart;

internal static class AxisGeometry
{
	/// <summary>
	/// Maps a category number to a fraction of the category count. The number is floored and made
	/// zero-based, then clamped to [0, count]. For example, 3.7 with 5 categories becomes 3, then
	/// 2, giving 0.4. An empty count gives 0.
	/// </summary>
	private static double GetCategoryPosition(ValueSource source, AxisPosition position, double value)
	{
		value = Math.Floor(value);
		value -= 1.0;
		// The count comes from source.uh (_v or _ac) when pl is set. Otherwise it is the width of
		// the _x to _y range, truncated to an int.
		int count = (source.pl ? (source.uh._t ? source.uh._v.Count : source._ac.Count) : ((int)(source._x - source._y)));
		if (source.pl && source.uh._a && ((ScaleSourceBase)source.uh)._b)
		{
			count--;
		}
		// The request is kept before clamping so the between-ticks branch can tell when it was
		// past the last category.
		double requested = value;
		value = Math.Min(Math.Max(value, 0.0), count);
		double result = ((count == 0) ? 0.0 : (value / (double)count));
		// In the between-ticks case the position moves back half a category. With count 4 and
		// value 2: 0.5 - 0.125 = 0.375. A request beyond the count pins to 1, and a negative
		// result stops at 0.
		if (source.pl && source.uh._a && ((ScaleSourceBase)source.uh)._b && position == AxisPosition.BetweenTicks)
		{
			if (requested > (double)count)
			{
				result = 1.0;
			}
			else
			{
				result -= 0.5 / (double)count;
				if (result < 0.0)
				{
					result = 0.0;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Normalises a value into the axis range and returns a fraction. The range comes from
	/// source._z for X (_h as maximum, _a as minimum), from _aa for other axes, or from the first
	/// and last entries of values. With null or empty values, the starting result (customValue or
	/// 0) is returned as is.
	/// </summary>
	private static double GetValuePosition(List<double> values, AxisInfo.AxisType type, AxisLocation location, double customValue, ValueSource source)
	{
		double result = ((location == AxisLocation.Value) ? customValue : 0.0);
		if (values != null && values.Count > 0)
		{
			double maximum = 0.0;
			double minimum = 0.0;
			if (type == AxisInfo.AxisType.X)
			{
				maximum = ((source._z != null) ? source._z._h : values[0]);
				minimum = ((source._z != null) ? source._z._a : values[values.Count - 1]);
			}
			else
			{
				int count = source._aa.Count;
				maximum = ((count > 0) ? source._aa[count - 1] : values[0]);
				minimum = ((count > 0) ? source._aa[0] : values[values.Count - 1]);
			}
			// The two ends are swapped when needed, so the clamp below always sees minimum <=
			// maximum.
			if (maximum < minimum)
			{
				double swap = maximum;
				maximum = minimum;
				minimum = swap;
			}
			// Origin sits at zero when the range spans zero, and otherwise at the minimum. With a
			// range of 5..20 it lands at 5, giving 0.
			if (location == AxisLocation.Origin)
			{
				if (minimum <= 0.0 && 0.0 <= maximum)
				{
					result = 0.0;
				}
				else
				{
					result = minimum;
				}
			}
			// Clamps the value, then shifts it to start at 0. For a range of -10..30 and the value
			// 0, the result is 10/40 = 0.25. A value of 50 clamps to 30 and gives 1.
			result = Math.Max(Math.Min(result, maximum), minimum) - minimum;
			// A range with equal maximum and minimum leaves the result at 0.
			result = ((maximum == minimum) ? 0.0 : (result / (maximum - minimum)));
		}
		return result;
	}

	public static void GetIndexAxisPlacement(IndexAxis axis, ValueSource source, out double location, out float direction)
	{
		GetPlacement(axis, axis.AxisInfoType, axis.Location, AxisPosition.OnTicks, axis.LocationCustomValue, source, out location, out direction);
	}

	public static void GetValueAxisPlacement(ValueAxis axis, ValueSource source, out double location, out float direction)
	{
		GetPlacement(axis, axis.AxisInfoType, axis.Location, axis.Position, axis.LocationCustomValue, source, out location, out direction);
	}

	/// <summary>
	/// Chooses the fraction and the sign from the location. Only Origin/Value, Maximum and Minimum
	/// are mirrored when the axis is reversed. Far always gives 1 and +1.
	/// </summary>
	private static void GetPlacement(Axis axis, AxisInfo.AxisType type, AxisLocation location, AxisPosition position, double customValue, ValueSource source, out double result, out float direction)
	{
		bool reversed = IsReversed(type, source);
		switch (location)
		{
		case AxisLocation.Far:
			result = 1.0;
			direction = 1f;
			break;
		case AxisLocation.Origin:
		case AxisLocation.Value:
		{
			if (type == AxisInfo.AxisType.X)
			{
				result = GetValuePosition(source._ab, type, location, customValue, source);
			}
			else
			{
				// A non-X axis whose source carries IndexAxisData is scaled by value through _aa.
				// Any other non-X axis is placed by category number.
				object indexData = GetIndexData(source);
				if (indexData != null && indexData is IndexAxisData)
				{
					result = GetValuePosition(source._aa, type, location, customValue, source);
				}
				else
				{
					result = GetCategoryPosition(source, position, customValue);
				}
			}
			direction = -1f;
			if (reversed)
			{
				Flip(ref result, ref direction);
			}
			break;
		}
		case AxisLocation.Maximum:
			result = 1.0;
			direction = 1f;
			if (reversed)
			{
				Flip(ref result, ref direction);
			}
			break;
		case AxisLocation.Minimum:
			result = 0.0;
			direction = -1f;
			if (reversed)
			{
				Flip(ref result, ref direction);
			}
			break;
		default:
			result = 0.0;
			direction = -1f;
			break;
		}
	}

	/// <summary>
	/// With index past the end of sizes, the last entry's two items are summed, which needs at
	/// least one entry. Otherwise the first item at index is used. Enum values 0, 2, 3 and 4 step
	/// the offset one way; every other value steps it the opposite way.
	/// </summary>
	internal static float GetOffset(AxisLocation location, Tuple<float, float>[] sizes, float start, bool forward, int index)
	{
		float sign = (forward ? 1 : (-1));
		float size = ((index >= sizes.Length) ? (sizes[index - 1].Item1 + sizes[index - 1].Item2) : sizes[index].Item1);
		int locationValue = (int)location;
		if (locationValue == 0 || (uint)(locationValue - 2) <= 2u)
		{
			return start + sign * size;
		}
		return start - sign * size;
	}

	/// <summary>
	/// X reads _z._i. Y reads uh._o when pl is set, and otherwise the flag on the source's
	/// IndexAxisData. Any other axis type is not reversed.
	/// </summary>
	private static bool IsReversed(AxisInfo.AxisType type, ValueSource source)
	{
		bool result = false;
		switch (type)
		{
		case AxisInfo.AxisType.X:
			result = source._z != null && source._z._i;
			break;
		case AxisInfo.AxisType.Y:
			if (source.pl)
			{
				result = source.uh._o;
			}
			else
			{
				object indexData = GetIndexData(source);
				if (indexData is IndexAxisData)
				{
					result = (indexData as IndexAxisData)._i;
				}
			}
			break;
		}
		return result;
	}

	/// <summary>
	/// Reads the index-data field from each of the four known source types. Any other source type
	/// gives null.
	/// </summary>
	private static object GetIndexData(ValueSource source)
	{
		object result = null;
		if (source is PrimarySource)
		{
			result = ((PrimarySource)source)._f;
		}
		else if (source is SecondarySource)
		{
			result = ((SecondarySource)source)._h;
		}
		else if (source is TertiarySource)
		{
			result = ((TertiarySource)source)._f;
		}
		else if (source is QuaternarySource)
		{
			result = ((QuaternarySource)source)._h;
		}
		return result;
	}

	/// <summary>
	/// Mirrors the fraction and inverts the sign. For example, 0.3 with -1 becomes 0.7 with +1.
	/// </summary>
	private static void Flip(ref double location, ref float direction)
	{
		location = 1.0 - location;
		direction = 0f - direction;
	}

	/// <summary>
	/// Pairs a value axis with the side wall and the _fb flag. GetValueWallLayout instead uses the
	/// bottom wall and _fd.
	/// </summary>
	internal static void GetWallLayout(IChartWalls walls, ValueSource source, ValueAxis axis, out double location, out float direction, out float wallOffset, out double depthLocation, out float depthOffset)
	{
		GetValueAxisPlacement(axis, source, out location, out direction);
		Wall sideWall = walls.SideWall;
		Wall backWall = walls.BackWall;
		bool forward = PlotAreaFlags._fb(walls as PlotArea);
		bool swapped = PlotAreaFlags._fa(walls as PlotArea);
		GetWallOffsets(sideWall, backWall, forward, swapped, location, direction, out wallOffset, out depthLocation, out depthOffset);
	}

	/// <summary>
	/// Only an axis at exactly 0 or 1 picks up wall thickness. Whether that goes into wallOffset or
	/// depthOffset depends on swapped and on the direction sign. Any position in between gets no
	/// offset and a depth of 1.
	/// </summary>
	private static void GetWallOffsets(Wall wall, Wall backWall, bool forward, bool swapped, double location, float direction, out float wallOffset, out double depthLocation, out float depthOffset)
	{
		if (location == 0.0)
		{
			if (swapped)
			{
				wallOffset = ((direction < 0f) ? (0f - GetWallWidth(wall)) : 0f);
				depthLocation = 1.0;
				depthOffset = 0f;
			}
			else
			{
				wallOffset = 0f;
				// For example, at location 0, not swapped and with direction -1, the depth is 0
				// and depthOffset is minus the back wall width.
				if (direction < 0f)
				{
					depthLocation = 0.0;
					depthOffset = 0f - GetWallWidth(backWall);
				}
				else
				{
					depthLocation = 1.0;
					depthOffset = 0f;
				}
			}
		}
		else if (location == 1.0)
		{
			if (swapped)
			{
				wallOffset = 0f;
				if (direction < 0f)
				{
					depthLocation = 1.0;
					depthOffset = 0f;
				}
				else
				{
					depthLocation = 0.0;
					depthOffset = 0f - GetWallWidth(backWall);
				}
			}
			else
			{
				wallOffset = ((direction > 0f) ? GetWallWidth(wall) : 0f);
				depthLocation = 1.0;
				depthOffset = 0f;
			}
		}
		else
		{
			wallOffset = 0f;
			depthOffset = 0f;
			depthLocation = 1.0;
		}
		// When forward is false the depth side mirrors. The example above becomes depth 1 with
		// depthOffset plus the back wall width.
		if (!forward)
		{
			depthLocation = 1.0 - depthLocation;
			depthOffset = 0f - depthOffset;
		}
	}

	/// <summary>
	/// A hidden wall adds no thickness.
	/// </summary>
	private static float GetWallWidth(Wall wall)
	{
		if (!wall.Visible)
		{
			return 0f;
		}
		return wall.Width;
	}

	internal static void GetIndexWallLayout(IChartWalls walls, ValueSource source, IndexAxis axis, out double location, out float direction, out float wallOffset, out double depthLocation, out float depthOffset)
	{
		GetIndexAxisPlacement(axis, source, out location, out direction);
		Wall bottomWall = walls.BottomWall;
		Wall backWall = walls.BackWall;
		bool forward = PlotAreaFlags._fd(walls as PlotArea);
		bool swapped = PlotAreaFlags._fa(walls as PlotArea);
		GetWallOffsets(bottomWall, backWall, forward, swapped, location, direction, out wallOffset, out depthLocation, out depthOffset);
	}

	internal static void GetValueWallLayout(IChartWalls walls, ValueSource source, ValueAxis axis, out double location, out float direction, out float wallOffset, out double depthLocation, out float depthOffset)
	{
		GetValueAxisPlacement(axis, source, out location, out direction);
		Wall bottomWall = walls.BottomWall;
		Wall backWall = walls.BackWall;
		bool forward = PlotAreaFlags._fd(walls as PlotArea);
		bool swapped = PlotAreaFlags._fa(walls as PlotArea);
		GetWallOffsets(bottomWall, backWall, forward, swapped, location, direction, out wallOffset, out depthLocation, out depthOffset);
	}
}
