/*
 * Event data that carries a series index, which handlers may change.
 */
using System;

#nullable disable

#pragma warning disable 0168, 0219, 0414, 0693

class SeriesIndexEventArgs : EventArgs {
	private int index = 0;
	public int Index {
		get {
			return this.index;
		}
		set {
			this.index = value;
		}
	}
	public SeriesIndexEventArgs(int index) {
		this.index = index;
	}
}
