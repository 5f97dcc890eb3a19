/*
 * Wraps an enumerator of a specific series subtype so that callers see each item as a plain
 * Series. Every call is forwarded to the inner enumerator, including Reset and Dispose.
 */
using System;
using System.Collections.Generic;
using FarPoint.Win.Chart;

#nullable disable

#pragma warning disable 0168, 0219, 0414, 0693

class SeriesEnumerator<TSeries> : IEnumerator<Series> where TSeries : Series {
	private IEnumerator<TSeries> inner;

	public SeriesEnumerator(IEnumerator<TSeries> value) {
		this.inner = value;
	}

	public Series Current {
		get {
			return this.inner.Current;
		}
	}

	object System.Collections.IEnumerator.Current {
		get {
			return this.inner.Current;
		}
	}

	public bool MoveNext() {
		return ((System.Collections.IEnumerator)this.inner).MoveNext();
	}

	public void Reset() {
		((System.Collections.IEnumerator)this.inner).Reset();
	}

	void System.IDisposable.Dispose() {
		((IDisposable)this.inner).Dispose();
	}
}
