/*
 * Fills text by stepping through a custom list. Seeds are matched to entries case-insensitively
 * after trimming, and each result gets the options' casing and left padding.
 */
using FarPoint.Win.Spread;
using System;
using System.Collections.Generic;
using System.Drawing;

internal class TextListSeries : FillSeriesBase
{
	int _offset;
	int _direction;
	List<string> _list;

	int CheckExist(string check)
	{
		check = check.Trim();
		for (int k = 0; k < _list.Count; k++)
		{
			if (string.Compare(_list[k], check,true) == 0)
				return k;
		}
		return -1;
	}

	public TextListSeries(SheetView sheet, List<Object> seed, List<Point> selReg, List<string> custom, SeriesOptions opt, bool isForm) : base(sheet, selReg, isForm, opt)
	{
		options = opt;
		_list = custom;

		int direction = options.IsForward ? 1 : -1;
		// If a seed is not found, offset and step stay 0 and every position returns the first
		// entry.
		if (seed.Count == 1)
		{
			int index = CheckExist((string)seed[0]);
			if (index > -1)
			{
				_offset = (index + direction) % custom.Count;
				_direction = direction;
			}
		}
		else if (seed.Count > 1)
		{
			int index1 = CheckExist((string)seed[0]);
			int index2 = CheckExist((string)seed[1]);
			if (index1 > -1 && index2 > -1)
			{
				// Example with a 7-entry list and seeds at indexes 5 and 0: index 0 becomes 7 and
				// the step is 2. A forward fill starts at the last seed's index plus 2, which
				// gives offset 2.
				index2 = index2 < index1 ? index2 + custom.Count : index2;

				_direction = options.IsForward ? (index2 - index1) : -(index2 - index1);
				
				int last = 0;
				if (options.IsForward)
					last = seed.Count - 1;
				else
					last = 0; //first

				last = CheckExist((string)seed[last]) + _direction;
				
				if (last < 0)
				{
					last = custom.Count + last;
				}
					
				_offset = last % custom.Count;
			}
		}
	}
	public override object GetCellValue(int position)
	{			
		int lv = (position * _direction + _offset) % _list.Count;
		if (options.IsForward == false && lv < 0)
			lv = _list.Count + lv;
		// Padding adds that many spaces to the left of the entry.
		int length = _list[lv].Length + options.Padding;
		if (options.TextCase == Level.Critical)
		{
			return _list[lv].ToUpper().PadLeft(length);
		}
		else if (options.TextCase == Level.High)
		{
			return _list[lv].ToLower().PadLeft(length);
		}
		else if (options.TextCase == Level.Medium)
		{
			string data = _list[lv];
			if (!string.IsNullOrEmpty(data))
			{
				char c = Char.ToUpper(data[0]);
				data = c + data.Substring(1).ToLower();
			}
			return data.PadLeft(length);
		}
		return _list[lv].PadLeft(length);
	}
}
