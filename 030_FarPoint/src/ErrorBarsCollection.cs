/*
 * Holds the error bars of one series in a fixed array whose length comes from the owner's p_e.
 * Each non-null slot is linked back to the series through _g, and SetSeries, the int indexer's
 * setter and CloneFor keep that link in step. The series field is excluded from serialization, and
 * SetSeries reassigns it together with every entry's link. Index -1 on the int indexer means the
 * last non-null slot.
 */
using System;
using System.Collections.Generic;
using FarPoint.Win.Chart;

#nullable disable

#pragma warning disable 0168, 0219, 0414, 0693

[Serializable()]
class ErrorBarsCollection {
	[NonSerialized()]
	internal Series series;
	private ErrorBars[] errorBars;

	internal void SetSeries(Series newSeries) {
		this.series = newSeries;
		for (int i = 0; i < this.errorBars.Length; i++) {
			if (this.errorBars[i] != null) {
				this.errorBars[i]._g = newSeries;
			}
		}
	}

	internal int Count {
		get {
			return this.errorBars.Length;
		}
	}

	public ErrorBarsCollection(Series owner) {
		this.series = owner;
		if (this.series != null) {
			// With a null owner the array is not created.
			this.errorBars = new ErrorBars[owner.p_e];
		}
	}

	public System.Collections.IEnumerator GetItems() {
		return this.errorBars.GetEnumerator();
	}

	/// <summary>
	/// Builds bars with the StandardError value type and replaces whatever is stored at index. The
	/// owner's m_h is then called when an owner exists.
	/// </summary>
	public ErrorBars CreateErrorBars(ErrorBarType type, ErrorBarDirection direction, int index) {
		ErrorBars bars = new ErrorBars(this.series, direction, type, ErrorBarValueType.StandardError, false);
		this[index] = bars;
		this.series?.m_h();
		return bars;
	}

	/// <summary>
	/// Returns the first stored bars with the given direction, or null when none match.
	/// </summary>
	internal ErrorBars this[ErrorBarDirection errorBarDirection] {
		get {
			foreach (ErrorBars d in this.errorBars) {
				if (d != null && d.Direction == errorBarDirection)
					return d;
			}
			return null;
		}
	}

	internal ErrorBars this[int index] {
		get {
			if (index == -1) {
				for (int i = this.errorBars.Length - 1; i >= 0; i--) {
					if (this.errorBars[i] != null)
						return this.errorBars[i];
				}
			} else {
				return this.errorBars[index];
			}
			return null;
		}
		set {
			this.errorBars[index] = value;
			if (value != null) {
				value._g = this.series;
			}
		}
	}

	public bool IsEmpty {
		get {
			for (int i = 0; i < this.errorBars.Length; i++) {
				if (this.errorBars[i] != null)
					return false;
			}
			return true;
		}
	}

	public int IndexOf(ErrorBars bars) {
		for (int i = 0; i < this.errorBars.Length; i++) {
			// The object casts force a reference comparison, so any overloaded equality on
			// ErrorBars is not used.
			if ((object)this.errorBars[i] == (object)bars)
				return i;
		}
		return -1;
	}

	/// <summary>
	/// m_h is called on the bars' own series before the link is cleared and the slot is nulled.
	/// Returns false, with no change, when the bars are not stored here.
	/// </summary>
	public bool Remove(ErrorBars bars) {
		int index = IndexOf(bars);
		if (index >= 0) {
			bars._g?.m_h();
			bars._g = null;
			this.errorBars[index] = null;
		}
		return index >= 0;
	}

	public void RemoveAt(int index) {
		this.errorBars[index] = null;
	}

	/// <summary>
	/// The copy has its own array sized from newSeries, and each non-null entry is copied through
	/// m_a into the same slot.
	/// </summary>
	internal ErrorBarsCollection CloneFor(Series newSeries) {
		ErrorBarsCollection errorBarList = new ErrorBarsCollection(newSeries);
		for (int i = 0; i < this.errorBars.Length; i++) {
			if (this.errorBars[i] != null) {
				errorBarList.errorBars[i] = this.errorBars[i].m_a(newSeries);
			}
		}
		return errorBarList;
	}
}
