/*
 * Fills quarter labels 1 to 4 by formatting a zero-based cycle position through a pattern. The
 * constructor turns numeric quarter seeds into an offset and a step.
 */
using FarPoint.Win.Spread;
using System;
using System.Collections.Generic;
using System.Drawing;

internal class QuarterSeries : FillSeriesBase
{
	string _pat = string.Empty;
	int _offset = -1;
	int _direction = -1;

	public QuarterSeries(SheetView sheet, List<Object> seedqtr, List<Point> selReg, SeriesOptions opt, string pat, bool isForm) : base(sheet, selReg, isForm, opt)
	{
		options = opt;
		_pat = pat;

		int direction = opt.IsForward ? 1 : -1;

		if (seedqtr.Count == 1)
		{
			// One seed steps by one. Seed 4 forward gives offset 0, so position 0 shows quarter 1.
			// Seed 1 backward gives offset -1, which GetCellValue wraps to quarter 4.
			int qtr = ((int)(double)seedqtr[0]) - 1;
			_offset = (qtr + direction) % 4;
			_direction = direction;
		}
		else if (seedqtr.Count > 1)
		{
			int qtr1 = ((int)(double)seedqtr[0]) - 1;
			int qtr2 = ((int)(double)seedqtr[1]) - 1;
			// A second seed lower than the first counts as the next year, so seeds 4 and 1 give a
			// step of 1.
			qtr2 = qtr2 < qtr1 ? qtr2 + 4 : qtr2;

			_direction = options.IsForward ? (qtr2 - qtr1) : -(qtr2 - qtr1);

			int last = -1;
			if (opt.IsForward)
				last = ((int)(double)seedqtr[seedqtr.Count - 1]) - 1 + _direction;
			else
				last = ((int)(double)seedqtr[0]) - 1 + _direction;

			last = last < 0 ? 4 + last : last;
			_offset = last % 4;
		}
	}

	public static string ExtractQuarterPrefix(string cellText, string pattern, out int qtr)
	{
		string[] collection = new string[] { "quarter", "qtr", "q" };
		string checktext = cellText.ToLower();
		// Longer prefixes are tried first because q also begins qtr and quarter. The returned
		// prefix keeps the cell's own casing.
		for (int i = 0; i < collection.Length; i++)
		{
			if (CheckPattern(checktext, pattern, collection[i], out qtr))
				return cellText.Substring(0, collection[i].Length);
		}
		qtr = -1;
		return string.Empty;
	}

	static bool CheckPattern(string cellText, string pattern, string p, out int qtr)
	{
		if (pattern.Contains(p) && cellText.StartsWith(p) && cellText.Length > p.Length)
		{
			string t = cellText.Substring(p.Length);
			int temp;
			if (int.TryParse(t, out temp) && (temp < 5) && (temp > 0))
			{
				qtr = temp;
				return true;
			}
		}
		qtr = -1;
		return false;
	}

	public override object GetCellValue(int index)
	{
		int iQtr = ((index * _direction) + _offset) % 4;
		if (options.IsForward == false && iQtr < 0)
			iQtr = 4 + iQtr;
		iQtr++;
		return string.Format(_pat, iQtr);
	}
}
