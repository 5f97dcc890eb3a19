using FarPoint.Win.Spread;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;

/// <summary>
/// Reads the source block of a fill series and splits each line of it (a column when filling up or
/// down, a row when filling left or right) into runs of cells that continue alike: numbers, dates,
/// times, entries of a custom list, quarters, ordinals, text around a number; any other cell is
/// repeated as it is. Each run becomes one series of the line's <see cref="SeriesCollection2"/>,
/// in the order of the cells.
/// </summary>
internal class FillSeriesGenerator
{
	private enum SeedKind
	{
		Copy,
		Number,
		Date,
		Time,
		TextList,
		Quarter,
		Ordinal,
		Pattern
	}

	private static readonly Regex OrdinalText = new Regex(@"^(\d+)(st|nd|rd|th)$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
	private static readonly Regex TrailingNumber = new Regex(@"^(.*\D)(\d+)$", RegexOptions.CultureInvariant);
	private static readonly Regex LeadingNumber = new Regex(@"^(\d+)(\D.*)$", RegexOptions.CultureInvariant);

	private readonly List<SeriesCollection2> lines = new List<SeriesCollection2>();

	/// <param name="sheet">The sheet holding the source block.</param>
	/// <param name="sourceRange">The source block in view indexes; -1 as row or column means all.</param>
	/// <param name="direction">The direction of the fill.</param>
	/// <param name="customList">The custom lists text entries are looked up in (may be null).</param>
	/// <param name="isForm">Passed on to the series: values only, no format adjustments.</param>
	public FillSeriesGenerator(SheetView sheet, FarPoint.Win.Spread.Model.CellRange sourceRange, FillDirection direction, CustomFillSeriesList customList, bool isForm)
	{
		int row = sourceRange.Row;
		int column = sourceRange.Column;
		int rowCount = sourceRange.RowCount;
		int columnCount = sourceRange.ColumnCount;
		if (row < 0)
		{
			row = 0;
			rowCount = sheet.RowCount;
		}
		if (column < 0)
		{
			column = 0;
			columnCount = sheet.ColumnCount;
		}
		bool vertical = direction == FillDirection.Up || direction == FillDirection.Down;
		bool forward = direction == FillDirection.Down || direction == FillDirection.Right;
		List<List<string>> lists = ReadCustomLists(customList);
		int lineCount = vertical ? columnCount : rowCount;
		int cellCount = vertical ? rowCount : columnCount;
		for (int line = 0; line < lineCount; line++)
		{
			List<Point> cells = new List<Point>();
			for (int i = 0; i < cellCount; i++)
			{
				cells.Add(vertical ? new Point(row + i, column + line) : new Point(row + line, column + i));
			}
			this.lines.Add(BuildLine(sheet, cells, lists, forward, isForm));
		}
	}

	/// <summary>
	/// The series of one line of the source block (0: the first row or column of it).
	/// </summary>
	public SeriesCollection2 GetSeriesCollection(int index)
	{
		return this.lines[index];
	}

	private static List<List<string>> ReadCustomLists(CustomFillSeriesList customList)
	{
		List<List<string>> lists = new List<List<string>>();
		if (customList != null)
		{
			for (int i = 0; i < customList.Count; i++)
			{
				List<string> list = customList.GetCustomList(i);
				if (list != null && list.Count > 0)
				{
					lists.Add(list);
				}
			}
		}
		return lists;
	}

	/// <summary>
	/// Groups the cells of a line into runs of one kind (and one text pattern or list) and makes a
	/// series of each run.
	/// </summary>
	private static SeriesCollection2 BuildLine(SheetView sheet, List<Point> cells, List<List<string>> lists, bool forward, bool isForm)
	{
		SeriesCollection2 collection = new SeriesCollection2();
		SeedKind runKind = SeedKind.Copy;
		string runKey = null;
		List<object> seeds = new List<object>();
		List<Point> points = new List<Point>();
		foreach (Point cell in cells)
		{
			object value = sheet.GetValue(cell.X, cell.Y);
			string key;
			object seed;
			SeedKind kind = Classify(value, lists, out key, out seed);
			if (points.Count > 0 && (kind != runKind || key != runKey))
			{
				collection.AddSeries(CreateSeries(sheet, runKind, runKey, seeds, points, lists, forward, isForm));
				seeds = new List<object>();
				points = new List<Point>();
			}
			runKind = kind;
			runKey = key;
			seeds.Add(seed);
			points.Add(cell);
		}
		if (points.Count > 0)
		{
			collection.AddSeries(CreateSeries(sheet, runKind, runKey, seeds, points, lists, forward, isForm));
		}
		return collection;
	}

	/// <summary>
	/// The kind of a cell value, the key a run of that kind must share (the text pattern, the list)
	/// and the seed the series reads (a double for numbers, quarters and ordinals).
	/// </summary>
	private static SeedKind Classify(object value, List<List<string>> lists, out string key, out object seed)
	{
		key = null;
		seed = value;
		if (value is DateTime)
		{
			return SeedKind.Date;
		}
		if (value is TimeSpan)
		{
			return SeedKind.Time;
		}
		if (value is double || value is float || value is decimal || value is int || value is long || value is short || value is byte)
		{
			seed = Convert.ToDouble(value, CultureInfo.InvariantCulture);
			return SeedKind.Number;
		}
		string text = value as string;
		if (string.IsNullOrEmpty(text))
		{
			return SeedKind.Copy;
		}
		string trimmed = text.Trim();
		for (int i = 0; i < lists.Count; i++)
		{
			foreach (string entry in lists[i])
			{
				if (string.Compare(entry, trimmed, true, CultureInfo.CurrentCulture) == 0)
				{
					key = i.ToString(CultureInfo.InvariantCulture);
					return SeedKind.TextList;
				}
			}
		}
		int quarter;
		string prefix = QuarterSeries.ExtractQuarterPrefix(trimmed, "quarter qtr q", out quarter);
		if (quarter > 0)
		{
			key = prefix + "{0}";
			seed = (double)quarter;
			return SeedKind.Quarter;
		}
		Match match = OrdinalText.Match(trimmed);
		if (match.Success)
		{
			key = string.Empty;
			seed = double.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
			return SeedKind.Ordinal;
		}
		match = TrailingNumber.Match(text);
		if (match.Success)
		{
			key = match.Groups[1].Value.Replace("{", "{{").Replace("}", "}}") + "{0}";
			seed = double.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture);
			return SeedKind.Pattern;
		}
		match = LeadingNumber.Match(text);
		if (match.Success)
		{
			key = "{0}" + match.Groups[2].Value.Replace("{", "{{").Replace("}", "}}");
			seed = double.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
			return SeedKind.Pattern;
		}
		return SeedKind.Copy;
	}

	private static FillSeriesBase CreateSeries(SheetView sheet, SeedKind kind, string key, List<object> seeds, List<Point> points, List<List<string>> lists, bool forward, bool isForm)
	{
		switch (kind)
		{
			case SeedKind.Number:
				return new NumberSeries(sheet, seeds, points, new SeriesOptions(forward, Stage.Stage2, Level.Low), string.Empty, isForm);
			case SeedKind.Pattern:
				return new NumberSeries(sheet, seeds, points, new SeriesOptions(forward, Stage.Stage3, Level.Low), key, isForm);
			case SeedKind.Ordinal:
				return new NumberSeries(sheet, seeds, points, new SeriesOptions(forward, Stage.Stage4, Level.Low), key, isForm);
			case SeedKind.Quarter:
				return new QuarterSeries(sheet, seeds, points, new SeriesOptions(forward), key, isForm);
			case SeedKind.Date:
				return new DateSeries(sheet, seeds.ConvertAll(s => (DateTime)s), points, new SeriesOptions(forward, Stage.Stage6, Level.Low), true, isForm);
			case SeedKind.Time:
				return new DateSeries(sheet, seeds.ConvertAll(s => (TimeSpan)s), points, new SeriesOptions(forward, Stage.Stage11, Level.Low), isForm);
			case SeedKind.TextList:
				string first = (string)seeds[0];
				List<string> list = lists[int.Parse(key, CultureInfo.InvariantCulture)];
				return new TextListSeries(sheet, seeds, points, list, new SeriesOptions(forward, Stage.Stage0, GetTextCase(first.Trim()), first.Length - first.TrimStart().Length), isForm);
			default:
				return new ListSeries(sheet, seeds, points, isForm, new SeriesOptions(forward));
		}
	}

	/// <summary>
	/// The case the entries of a list are written in, taken from the first seed: Critical all upper,
	/// High all lower, Medium a capital first letter, Low as the list has them.
	/// </summary>
	private static Level GetTextCase(string text)
	{
		if (text.Length > 1)
		{
			if (text == text.ToUpper())
			{
				return Level.Critical;
			}
			if (text == text.ToLower())
			{
				return Level.High;
			}
			if (char.IsUpper(text[0]) && text.Substring(1) == text.Substring(1).ToLower())
			{
				return Level.Medium;
			}
		}
		return Level.Low;
	}
}
