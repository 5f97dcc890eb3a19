/*
 * Pairs a series with an index. The one-argument constructor sets the index to -1, and neither
 * value can be changed afterwards.
 */
using System;
using FarPoint.Win.Chart;

#nullable disable

#pragma warning disable 0168, 0219, 0414, 0693

class SeriesPosition {
	private Series series;
	private int index;
	public SeriesPosition(Series series) {
		this.series = series;
		this.index = -1;
	}
	public SeriesPosition(Series series, int index) {
		this.series = series;
		this.index = index;
	}
	public Series Series {
		get {
			return this.series;
		}
	}
	public int Index {
		get {
			return this.index;
		}
	}
}
