/*
 * Fills numbers from numeric seeds. The constructor reduces the seeds to a start value and a step,
 * and GetCellValue returns start plus index times step. Stage3 and Stage4 take the step from
 * neighbouring seeds and format the absolute value through the pattern, Stage4 as an ordinal.
 * Other units fit the seeds through TrendFunctionInfo. SetCellStyle writes through the base class
 * and, for Stage2, can widen an "n" parse format so the fractional digits stay visible.
 */
using FarPoint.CalcEngine;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using System;
using System.Collections.Generic;
using System.Drawing;

internal class NumberSeries : FillSeriesBase
{
	int _seedCount = -1;
	double _init = double.NaN;
	double _diff = double.NaN;
	string _pat = string.Empty;

	public NumberSeries(SheetView sheet, List<Object> seed, List<Point> selReg, SeriesOptions opt, string pattern, bool isForm) 
		: base(sheet, selReg, isForm,opt)
	{
		_seedCount = seed.Count;
		_pat = pattern;
		this.options = opt;
		int direction = options.IsForward ? 1 : -1;

		// A single seed steps by one: seed 5 gives start 6 and step 1 forward, or start 4 and step
		// -1 backward.
		if (seed.Count == 1)
		{
			this._init = (double)seed[0] + direction;
			this._diff = direction;
		}
		else if (seed.Count > 1)
		{
			double diff, diff1, diff2;
			if (this.options.Unit == Stage.Stage3 || opt.Unit == Stage.Stage4)
			{
				diff = (double)seed[seed.Count - 1] - (double)seed[seed.Count - 2];
				diff1 = (double)seed[0] - (double)seed[1];
				// When the spacing at the two ends differs in size, the sum of the last two seeds
				// replaces both candidate steps.
				if (Math.Abs(diff) != Math.Abs(diff1))
				{
					double d = (double)seed[seed.Count - 1] + (double)seed[seed.Count - 2];
					diff = d;
					diff1 = d;
				}

				this._diff = options.IsForward ? diff : diff1;
				_init = options.IsForward ? (double)seed[seed.Count - 1] : (double)seed[0];
				_init += this._diff;
			}
			else
			{
				ValueListCalcArray xx = new ValueListCalcArray();
				ValueListCalcArray yy = new ValueListCalcArray();
				ValueListCalcArray xNew = new ValueListCalcArray();
				// The trend is evaluated at positions n and n+1 for n seeds, with the seeds listed
				// last-first for a backward fill. The first result becomes the start, and the
				// difference between the two results becomes the step.
				xNew.AddValue(seed.Count);
				xNew.AddValue(seed.Count + 1);
				if (options.IsForward)
				{
					for (int i = 0; i < seed.Count; i++)
					{
						xx.AddValue((double)seed[i]);
						yy.AddValue(i);
					}
				}
				else
				{
					int jj = seed.Count - 1;
					int k = 0;
					while (jj > -1)
					{
						xx.AddValue((double)seed[jj]);
						yy.AddValue(k);
						jj--;
						k++;
					}
				}
				TrendFunctionInfo info = new TrendFunctionInfo();
				object ret = info.Evaluate(new object[] { xx, yy, xNew });
				CalcArray den = (CalcArray)ret;
				double temp = (double)den.GetValue(0, 0);
				double newVal = (double)den.GetValue(1, 0);
				// Formatting to 15 decimals and parsing back rounds the trend results before the
				// step is taken.
				newVal = Convert.ToDouble(string.Format("{0:F15}", newVal));
				temp = Convert.ToDouble(string.Format("{0:F15}", temp));
				this._diff = newVal - temp;
				_init = temp;
			}
		}
	}

	public double StartValue
	{
		get { return _init; }
	}

	private bool CheckInidex(int index, out double outPut)
	{
		outPut = double.NaN;
		if (options.Unit == Stage.Stage2)
		{
			outPut = (double)GetCellValue(index);
			// True only for a positive value with a fraction, because the int cast truncates
			// toward zero: 2.5 gives true, while -2.5 and 3.0 give false.
			if (((int)outPut) < outPut)
				return true;
		}
		return false;
	}


	public override void SetCellStyle(int row, int column, int pos, ModifierFlags flag)
	{
		base.SetCellStyle(row, column, pos, flag);
		double origVal;
		if (false == isSuppressed && options.Unit == Stage.Stage2 && CheckInidex(pos, out origVal) && this.Sheet.StyleModel is IParseFormatSupport)	
		{
			IParseFormatSupport formatSupporter = (IParseFormatSupport)Sheet.StyleModel;
			string fmtInfo = string.Empty;
			IFormatProvider fmt = null;
			formatSupporter.GetParseFormat(row, column, ref fmtInfo, ref fmt);
			
			System.Globalization.NumberFormatInfo nfInfo = fmt as System.Globalization.NumberFormatInfo;
			if (fmtInfo.ToLower() == "n" && nfInfo != null)
			{
				System.Globalization.NumberFormatInfo newNfInfo = (System.Globalization.NumberFormatInfo)nfInfo.Clone();
				string toStringN = origVal.ToString(fmtInfo, nfInfo);

				// Example: with 2 decimal digits and a value of 1.1234, toStringN is 1.12 and the
				// 13-digit form trimmed of zeros is 1.1234. The digit count therefore becomes 6 -
				// 4 + 2 = 4, capped at 13.
				int checkDec = 13;
				newNfInfo.NumberDecimalDigits = checkDec;
				string changedNum = origVal.ToString(fmtInfo, newNfInfo).TrimEnd('0');

				double convertedNum = double.Parse(toStringN, nfInfo);
				if (changedNum.Length > toStringN.Length)
				{
					newNfInfo.NumberDecimalDigits = Math.Min(changedNum.Length - toStringN.Length + nfInfo.NumberDecimalDigits, 13);
					formatSupporter.SetParseFormat(row, column, fmtInfo, newNfInfo);
				}
			}
		}
	}

	public override object GetCellValue(int index)
	{
		double newValue = (index * this._diff) + this._init;

		Stage t = options.Unit;
		switch (t)
		{
			case Stage.Stage4 :
				newValue = Math.Abs(newValue);
				if (string.IsNullOrEmpty(_pat))
					return FormatOrdinal((int)newValue);
				return string.Format(_pat, FormatOrdinal((int)newValue));

			case Stage.Stage3:
				return string.Format(_pat, Math.Abs(newValue));

			default:
				return newValue;
		}
	}

	#region static Methods
	public static string GetOrdinalSuffix(int number)
	{
		// Numbers ending in 11 to 13 take th, so 112 gives th while 22 gives nd.
		int tenth = number % 100;
		if (tenth >= 11 && tenth <= 13)
			return "th";

		switch (number % 10)
		{
			case 1:
				return "st";
			case 2:
				return "nd";
			case 3:
				return "rd";
			default:
				return "th";
		}
	}

	public static string FormatOrdinal(int number)
	{
		if (number < 0)
			return string.Empty;
		return number.ToString() + GetOrdinalSuffix(number);
	}
	#endregion
}
