/*
 * Holds a fixed pairing of a chart Series and an integer index; when built from a series alone,
 * the index is -1.
 */
using System;
using FarPoint.Win.Chart;

internal class SeriesSelection
{
	private Series series;

	private int index;

	public Series Series => series;

	public int Index => index;

	public SeriesSelection(Series series)
	{
		this.series = series;
		index = -1;
	}

	public SeriesSelection(Series series, int index)
	{
		this.series = series;
		this.index = index;
	}
}
