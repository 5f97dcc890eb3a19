/*
 * Lets a typed enumerator of a Series subtype be walked as plain Series: each member forwards to
 * the wrapped enumerator, and Dispose also disposes that wrapped enumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace FarPoint.Win.Chart
{
internal class SeriesEnumerator<T>
        : IEnumerator<Series>, IEnumerator where T : FarPoint.Win.Chart.Series
{
        private IEnumerator<T> inner;
public SeriesEnumerator(System.Collections.Generic.IEnumerator<T>  enumerator)
{
        this.inner = enumerator;
}
    public FarPoint.Win.Chart.Series Current
	{
		get
		{
			// The cast cannot fail, because T is constrained to Series; a null item stays null.
			return  (FarPoint.Win.Chart.Series) this.inner.Current;
		}
	}
	object IEnumerator.Current
	{
		get
		{
			return this.inner.Current;
		}
	}
	public bool MoveNext()
	{
		return ((IEnumerator) this.inner).MoveNext();
	}
	public void Reset()
	{
		((IEnumerator) this.inner).Reset();
	}
	void IDisposable.Dispose()
	{
		((IDisposable) this.inner).Dispose();
	}
}
}
