/*
 * Event data that carries a single series, read-only after construction.
 */
using System;
using FarPoint.Win.Chart;

#nullable disable

#pragma warning disable 0168, 0219, 0414, 0693

class SeriesEventArgs : EventArgs {
	private Series series;

	public SeriesEventArgs(Series series) {
		this.series = series;
	}

	public Series Series {
		get {
			return this.series;
		}
	}
}
