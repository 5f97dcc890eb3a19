/*
 * Describes what a selection or hit refers to: AxisInfo pairs a plot area with an axis and the
 * axis kind, and SeriesInfo locates one data point by plot area, optional series group, series and
 * point index. SeriesInfo works out its index fields once, in the constructor, and
 * IndexedSeriesInfo adds one more index taken from an element hit test.
 */
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel.Design;
using System;
using FarPoint.Win.Chart;

namespace FarPoint.Win.Chart
{
	public class AxisInfo
	{
		private PlotArea plotArea;
		private AxisInfo.AxisType type;
		private Axis axis;

		public PlotArea PlotArea
		{
			get
			{
				return this.plotArea;
			}
			set
			{
				this.plotArea = value;
			}
		}

		public AxisInfo.AxisType Type
		{
			get
			{
				return this.type;
			}
			set
			{
				this.type = value;
			}
		}

		public Axis Axis
		{
			get
			{
				return this.axis;
			}
			set
			{
				this.axis = value;
			}
		}

		public AxisInfo(PlotArea plotArea, AxisInfo.AxisType type, Axis axis)
		{
			this.PlotArea = plotArea;
			this.Type = type;
			this.Axis = axis;
		}

		public enum AxisType
		{
			X,
			Y,
			Z,
			/// <summary>An axis of a series that lays out its own data (box and whisker, histogram...).</summary>
			ChartEx
		}
	}

	public class SeriesInfo
	{
		private Series series;
		private PlotArea plotArea;
		private Series seriesGroup;
		private Series targetObject;
		private int pointIndex = -1;
		private int seriesIndex = -1;
		private int seriesGroupIndex = -1;

		public SeriesInfo(PlotArea plotArea, Series seriesGroup, Series series, int pointIndex)
		{
			this.plotArea = plotArea;
			this.seriesGroup = seriesGroup;
			this.series = series;
			this.pointIndex = pointIndex;
			this.targetObject = series;
			// seriesIndex depends on the case. With no group, or with a group that is neither
			// composite nor mix, it is the series' position in plotArea.Series. Inside a composite
			// or mix group it is the position within that group, and seriesGroupIndex is the
			// group's position in the plot area. IndexOf gives -1 when the item is not found.
			if (seriesGroup == null)
			{
				this.seriesIndex = plotArea.Series.IndexOf(series);
			}
			else if ((seriesGroup is ICompositeSeries) || (seriesGroup is IMixSeries))
			{
				IList<Series> groupSeries = (seriesGroup is ICompositeSeries) ? ((seriesGroup as ICompositeSeries).Series) : ((seriesGroup as IMixSeries).Series);
				this.seriesIndex = groupSeries.IndexOf(series);
				this.seriesGroupIndex = plotArea.Series.IndexOf(seriesGroup);
				// A group that holds only this series is treated as the selectable object, so
				// TargetObject returns the group instead of the series.
				if ((groupSeries.Count == 1) && groupSeries.Contains(series))
				{
					this.targetObject = seriesGroup;
				}
			}
			else
			{
				this.seriesIndex = plotArea.Series.IndexOf(series);
			}
		}

		internal SeriesInfo(SeriesHitTest hitTest) : this(hitTest.PlotArea, hitTest.Group, hitTest.Series, hitTest.PointIndex)
		{
		}

		public Series Series
		{
			get
			{
				return this.series;
			}
		}

		public PlotArea PlotArea
		{
			get
			{
				return this.plotArea;
			}
		}

		public Series SeriesGroup
		{
			get
			{
				return this.seriesGroup;
			}
		}

		public int PointIndex
		{
			get
			{
				return this.pointIndex;
			}
			internal set
			{
				this.pointIndex = value;
			}
		}

		public int SeriesIndex
		{
			get
			{
				return this.seriesIndex;
			}
			internal set
			{
				this.seriesIndex = value;
			}
		}

		public int SeriesGroupIndex
		{
			get
			{
				return this.seriesGroupIndex;
			}
			internal set
			{
				this.seriesGroupIndex = value;
			}
		}

		public Series TargetObject
		{
			get
			{
				return this.targetObject;
			}
		}

		/// <summary>
		/// Two SeriesInfo objects are equal when plot area, point index, group and series match
		/// under ==. The derived index fields and TargetObject are not compared, and any other
		/// object falls back to base.Equals.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is SeriesInfo)
			{
				SeriesInfo info = obj as SeriesInfo;
				return ((((info.PlotArea == this.PlotArea) && (info.PointIndex == this.PointIndex)) && (info.SeriesGroup == this.SeriesGroup)) && (info.Series == this.Series));
			}
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			// The hash is built from the same members that Equals compares.
			int hash = this.PointIndex;
			hash = (hash * 31) + ((this.PlotArea != null) ? this.PlotArea.GetHashCode() : 0);
			hash = (hash * 31) + ((this.SeriesGroup != null) ? this.SeriesGroup.GetHashCode() : 0);
			hash = (hash * 31) + ((this.Series != null) ? this.Series.GetHashCode() : 0);
			return hash;
		}

	}
}

/// <summary>
/// Equals and GetHashCode are inherited, so two instances that differ only in ExtraIndex compare
/// equal and share a hash code.
/// </summary>
internal class IndexedSeriesInfo : SeriesInfo
{

	private int extraIndex;

	public int ExtraIndex
	{
		get
		{
			return this.extraIndex;
		}
		set
		{
			if (this.extraIndex != value)
			{
				this.extraIndex = value;
			}
		}
	}

	public IndexedSeriesInfo(PlotArea plotArea, Series seriesGroup, Series series, int pointIndex, int extraIndex) : base(plotArea, seriesGroup, series, pointIndex)
	{
		this.extraIndex = extraIndex;
	}

	internal IndexedSeriesInfo(SeriesElementIndexHitTest hitTest) : this(hitTest.PlotArea, hitTest.Group, hitTest.Series, hitTest.PointIndex, hitTest.ElementIndex)
	{
	}

}
