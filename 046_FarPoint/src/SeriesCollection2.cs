/*
 * Keeps fill series in the order added and returns them by index. GetSeries throws
 * ArgumentOutOfRangeException outside 0 to Count - 1.
 */
using System.Collections.Generic;

internal class SeriesCollection2
{
	public ICellGridAccessor GetSeries(int index)
	{
		return _fillCollection[index];
	}

	public void AddSeries(ICellGridAccessor elt)
	{
		_fillCollection.Add(elt);
	}

	public void ClearSeries()
	{
		_fillCollection.Clear();
	}

	public int Count
	{
		get { return this._fillCollection.Count; }
	}

	List<ICellGridAccessor> _fillCollection = new List<ICellGridAccessor>();
}
