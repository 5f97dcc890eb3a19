/*
 * Reads and rebuilds one chart series as a nested group of records kept in Children. ReadRecords
 * walks a flat record list in a fixed order: series header, Begin, value references, data formats,
 * series-to-chart link, parent, trend and error-bar markers, legend exceptions, then End. It
 * returns how many records the group used. ReadChart then copies the parsed counts, references and
 * formats into a new SeriesCache, and takes literal value, category and bubble lists from the
 * parent ChartBlock by series index. WriteRecords does the reverse, appending records built from
 * the cache, with one Series-to-End run per stock sub-series for stock chart types.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using FarPoint.Excel;

internal class SeriesChartGroup : ChartRecordBase
{
	/// <summary>
	/// Set by ReadRecords when a series-to-chart record is present; ReadChart reads format blocks
	/// and literal lists only while it is true.
	/// </summary>
	public bool HasSeriesHeader
	{
		get
		{
			return this.hasSeriesHeader;
		}
		set
		{
			this.hasSeriesHeader = value;
		}
	}

	/// <summary>
	/// Set by ReadRecords when any value reference reports a custom series; a later reference does
	/// not reset it.
	/// </summary>
	public bool HasCustomSeries
	{
		get
		{
			return this.hasCustomSeries;
		}
		set
		{
			this.hasCustomSeries = value;
		}
	}

	/// <summary>
	/// Replaced with a new instance on every ReadChart call; WriteRecords writes nothing while it
	/// is null.
	/// </summary>
	public SeriesCache Cache
	{
		get
		{
			return this.cache;
		}
		set
		{
			this.cache = value;
		}
	}

	/// <summary>
	/// These four lists are not stored here: each read casts the parent container to ChartBlock, so
	/// any other parent type throws InvalidCastException. All four are keyed by series index.
	/// </summary>
	public Dictionary<int, List<double>> ValueLists
	{
		get
		{
			return ((ChartBlock)base.ParentContainer).valueLists;
		}
	}

	public Dictionary<int, List<double>> BubbleLists
	{
		get
		{
			return ((ChartBlock)base.ParentContainer).bubbleLists;
		}
	}

	public Dictionary<int, List<string>> CategoryValueLists
	{
		get
		{
			return ((ChartBlock)base.ParentContainer).categoryLabels;
		}
	}

	public Dictionary<int, List<double>> CategoryDoubleLists
	{
		get
		{
			return ((ChartBlock)base.ParentContainer).categoryValues;
		}
	}

	public SeriesChartGroup(ChartContainer parent, List<IBiff8Structure> records, int index) : base(parent, records, index)
	{
		// consumedCount holds how many records of the list belong to this group.
		this.consumedCount = ReadRecords(records, index);
	}

	/// <summary>
	/// Builds an empty group; Children is filled later by WriteRecords.
	/// </summary>
	public SeriesChartGroup(ChartContainer parent) : base(parent)
	{
	}

	/// <summary>
	/// Each optional record is matched by type in the order below, and the position advances only
	/// on a match, so a record out of that order ends the walk. Every match reads the next element,
	/// so the list must hold at least one record past the group. Each element must be an
	/// UndefinedBiff8Structure, or the cast throws.
	/// </summary>
	protected override int ReadRecords(List<IBiff8Structure> records, int index)
	{
		int consumed = 0;
		// An index past the end gives zero consumed records and leaves Children empty.
		if (index >= records.Count)
		{
			return consumed;
		}
		UndefinedBiff8Structure undefinedBiff8Structure = (UndefinedBiff8Structure)records[index + consumed];
		if (undefinedBiff8Structure.Type == BiffRec.SERIES)
		{
			Series series = new Series();
			series.Read(undefinedBiff8Structure.Bytes, 0);
			base.Children.Add(this.WrapRecord(series));
			consumed++;
			undefinedBiff8Structure = (UndefinedBiff8Structure)records[index + consumed];
		}
		if (undefinedBiff8Structure.Type == BiffRec.BEGIN)
		{
			Begin begin = new Begin();
			base.Children.Add(this.WrapRecord(begin));
			consumed++;
			undefinedBiff8Structure = (UndefinedBiff8Structure)records[index + consumed];
		}
		// A reference with a zero count is not added. The loop then skips that record and moves on
		// to the next one.
		while (undefinedBiff8Structure.Type == BiffRec.BRAI)
		{
			// A reference that spans a BRAI and a SeriesText advances consumed by its full
			// RecordCount.
			SeriesValueRecord reference = new SeriesValueRecord(this, records, index + consumed);
			if (reference.RecordCount > 0)
			{
				consumed += reference.RecordCount;
				base.Children.Add(reference);
				if (reference.IsCustomSeries)
				{
					this.hasCustomSeries = true;
				}
			}
			else
			{
				consumed++;
			}
			undefinedBiff8Structure = (UndefinedBiff8Structure)records[index + consumed];
		}
		// A data format that parses to nothing is skipped the same way as a failed reference above.
		while (undefinedBiff8Structure.Type == BiffRec.DATAFORMAT)
		{
			SeriesFormatBlock format = new SeriesFormatBlock(this, records, index + consumed);
			if (format.RecordCount > 0)
			{
				consumed += format.RecordCount;
				base.Children.Add(format);
			}
			else
			{
				consumed++;
			}
			undefinedBiff8Structure = (UndefinedBiff8Structure)records[index + consumed];
		}
		// Only this link record marks the group as having a series header, and ReadChart needs
		// that flag to read the format blocks.
		if (undefinedBiff8Structure.Type == BiffRec.SERTOCRT)
		{
			SerToCrt serToCrt = new SerToCrt();
			this.hasSeriesHeader = true;
			serToCrt.Read(undefinedBiff8Structure.Bytes, 0);
			base.Children.Add(this.WrapRecord(serToCrt));
			consumed++;
			undefinedBiff8Structure = (UndefinedBiff8Structure)records[index + consumed];
		}
		// Parent, trend-line and error-bar records are stepped over without being added to
		// Children, so WriteRecords never writes them again.
		if (undefinedBiff8Structure.Type == BiffRec.SERPARENT)
		{
			consumed++;
			undefinedBiff8Structure = (UndefinedBiff8Structure)records[index + consumed];
		}
		if (undefinedBiff8Structure.Type == BiffRec.SERAUXTREND)
		{
			consumed++;
			undefinedBiff8Structure = (UndefinedBiff8Structure)records[index + consumed];
		}
		if (undefinedBiff8Structure.Type == BiffRec.SERAUXERRBAR)
		{
			consumed++;
			undefinedBiff8Structure = (UndefinedBiff8Structure)records[index + consumed];
		}
		// The legend exception record itself is dropped. The Text, rich-text and End records
		// inside its block are kept as children, but the Begin is not.
		while (undefinedBiff8Structure.Type == BiffRec.LEGENDEXCEPTION)
		{
			consumed++;
			undefinedBiff8Structure = (UndefinedBiff8Structure)records[index + consumed];
			if (undefinedBiff8Structure.Type == BiffRec.BEGIN)
			{
				consumed++;
				undefinedBiff8Structure = (UndefinedBiff8Structure)records[index + consumed];
			}
			if (undefinedBiff8Structure.Type == BiffRec.TEXT)
			{
				TextRecord text = new TextRecord(this, records, index + consumed);
				// A text that consumes nothing does not advance consumed, so the next checks look
				// at the same record.
				if (text.RecordCount > 0)
				{
					consumed += text.RecordCount;
					base.Children.Add(text);
				}
				undefinedBiff8Structure = (UndefinedBiff8Structure)records[index + consumed];
			}
			if (undefinedBiff8Structure.Type == BiffRec.RICHTEXTSTREAM || undefinedBiff8Structure.Type == BiffRec.TEXTPROPSSTREAM)
			{
				RichTextGroup richText = new RichTextGroup(this, records, index + consumed);
				if (richText.RecordCount > 0)
				{
					consumed += richText.RecordCount;
					base.Children.Add(richText);
				}
				undefinedBiff8Structure = (UndefinedBiff8Structure)records[index + consumed];
			}
			if (undefinedBiff8Structure.Type == BiffRec.END)
			{
				End end = new End();
				base.Children.Add(this.WrapRecord(end));
				consumed++;
				undefinedBiff8Structure = (UndefinedBiff8Structure)records[index + consumed];
			}
		}
		if (undefinedBiff8Structure.Type == BiffRec.END)
		{
			End end2 = new End();
			base.Children.Add(this.WrapRecord(end2));
			consumed++;
			undefinedBiff8Structure = (UndefinedBiff8Structure)records[index + consumed];
		}
		return consumed;
	}

	/// <summary>
	/// Children are read in order, so the header counts and the series link are in the cache before
	/// the format blocks that follow them. The three local flags carry the literal state from the
	/// reference records to the later format records.
	/// </summary>
	public override void ReadChart(JalneFenChartReader reader)
	{
		this.cache = new SeriesCache();
		bool hasCustomValues = false;
		bool hasCategoryLiteral = false;
		bool hasBubbleLiteral = false;
		foreach (ChartItem item in base.Children)
		{
			if (item is ChartRecordItem)
			{
				ChartRecordItem recordItem = item as ChartRecordItem;
				IBiff8Structure record = recordItem.Structure;
				BiffRec type = record.Type;
				if (type == BiffRec.SERIES)
				{
					Series series = record as Series;
					// Takes the value, category and bubble-size counts straight from the header.
					this.cache.ValueCount = series.cValy;
					this.cache.CategoryCount = series.cValx;
					this.cache.BubbleCount = series.cValBSize;
				}
				else
				{
					if (type != BiffRec.SERTOCRT)
					{
						// Any other plain record, such as Begin or End, is ignored.
						continue;
					}
					SerToCrt serToCrt = record as SerToCrt;
					this.cache.ChartSeries = true;
					this.cache.SeriesTypeIndex = (short)serToCrt.id;
				}
			}
			else if (item is ChartContainer)
			{
				if (item is SeriesValueRecord)
				{
					SeriesValueRecord reference = item as SeriesValueRecord;
					// The reference must read itself first, so that ReferenceKind and ValueReader
					// are set before the switch.
					reference.ReadChart(reader);
					if (this.cache != null)
					{
						// Kind 0 is the name, 1 the values, 2 the categories and 3 the bubble
						// sizes; any other kind is ignored.
						switch (reference.ReferenceKind)
						{
						case 0:
							this.cache.SeriesName = reference.SeriesName;
							this.cache.SeiresNameReader = reference.ValueReader;
							break;
						case 1:
							// Copies the custom flag into the cache and keeps it locally for the
							// format step below.
							hasCustomValues = (this.cache.CustomSeries = reference.IsCustomSeries);
							this.cache.ValueReader = reference.ValueReader;
							break;
						case 2:
							hasCategoryLiteral = reference.IsCategoryLiteral;
							this.cache.CategoryReader = reference.ValueReader;
							break;
						case 3:
							hasBubbleLiteral = reference.IsBubbleLiteral;
							this.cache.BubbleReader = reference.ValueReader;
							break;
						}
					}
				}
				if (item is SeriesFormatBlock)
				{
					SeriesFormatBlock format = item as SeriesFormatBlock;
					// Without a series link record, the format block is neither given the cache
					// nor read.
					if (this.hasSeriesHeader)
					{
						format.Cache = this.cache;
						format.ReadChart(reader);
						List<double> values;
						// The cache's SeriesIndex is read only after the format block has read
						// with that cache, and it keys the parent's lists. Literal values are
						// looked up only when the value reference had an empty formula.
						if (hasCustomValues && this.ValueLists != null && this.ValueLists.TryGetValue(this.cache.SeriesIndex, out values))
						{
							this.cache.ValueList = values;
						}
						List<string> categoryLabels;
						if (hasCategoryLiteral)
						{
							// Both the text and the numeric category lists are tried, and either
							// may be missing for this index.
							if (this.CategoryValueLists != null && this.CategoryValueLists.TryGetValue(this.cache.SeriesIndex, out categoryLabels))
							{
								this.cache.CategoryValueList = categoryLabels;
							}
							List<double> categoryValues;
							if (this.CategoryDoubleLists != null && this.CategoryDoubleLists.TryGetValue(this.cache.SeriesIndex, out categoryValues))
							{
								this.cache.CategoryDoubleList = categoryValues;
							}
						}
						List<double> bubbleSizes;
						if (hasBubbleLiteral && this.BubbleLists != null && this.BubbleLists.TryGetValue(this.cache.SeriesIndex, out bubbleSizes))
						{
							this.cache.BubbleList = bubbleSizes;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Records are appended to Children and existing children are kept. The order Series, Begin,
	/// references, formats, link, End matches the order ReadRecords expects.
	/// </summary>
	public override void WriteRecords(JalneFenChartWriter writer)
	{
		if (this.cache != null)
		{
			// The three stock types take a separate path that writes several series runs instead
			// of one.
			if (this.cache.SeriesType == SeriesType.HLCStock || this.cache.SeriesType == SeriesType.OHLCStock || this.cache.SeriesType == SeriesType.VOHLCStock)
			{
				this.WriteStockSeries(writer);
				return;
			}
			this.WriteSeriesRecord();
			base.Children.Add(this.WrapRecord(new Begin()));
			this.WriteReferences(writer);
			this.WriteFormats(writer);
			this.WriteSerToCrt();
			base.Children.Add(this.WrapRecord(new End()));
		}
	}

	private void WriteStockSeries(JalneFenChartWriter writer)
	{
		// For example, 3 value lists and 4 readers give 4 runs.
		int seriesCount = this.GetStockSeriesCount(this.cache.StockValueList, this.cache.StockValueReader);
		for (int i = 0; i < seriesCount; i++)
		{
			Series series = new Series();
			// Category type 3 is chosen when there is a category reader or a non-empty label list,
			// otherwise 1; a null label list counts as empty here.
			if (this.cache.CategoryReader != null || (this.cache.CategoryValueList != null && this.cache.CategoryValueList.Count > 0))
			{
				series.sdtX = 3;
			}
			else
			{
				series.sdtX = 1;
			}
			series.sdtY = 1;
			series.cValx = (ushort)this.cache.CategoryCount;
			int cValy;
			// Each run's value count comes from StockValueCountList by run index, and a missing
			// entry gives zero. The cast to ushort wraps large counts, so 70000 becomes 4464.
			if (this.cache.StockValueCountList.TryGetValue(i, out cValy))
			{
				series.cValy = (ushort)cValy;
			}
			else
			{
				series.cValy = 0;
			}
			series.sdtBSize = 1;
			series.cValBSize = (ushort)this.cache.BubbleCount;
			base.Children.Add(this.WrapRecord(series));
			base.Children.Add(this.WrapRecord(new Begin()));
			this.WriteStockReferences(writer, i);
			this.WriteStockFormat(writer, i);
			this.WriteSerToCrt();
			base.Children.Add(this.WrapRecord(new End()));
		}
	}

	/// <summary>
	/// Returns the larger of the two dictionary counts, counting null as zero; for example 2 lists
	/// and a null reader map give 2.
	/// </summary>
	private int GetStockSeriesCount(Dictionary<int, List<double>> valueLists, Dictionary<int, BinaryReader> valueReaders)
	{
		int listCount = (valueLists != null) ? valueLists.Count : 0;
		int readerCount = (valueReaders != null) ? valueReaders.Count : 0;
		if (listCount == readerCount)
		{
			return readerCount;
		}
		return Math.Max(listCount, readerCount);
	}

	/// <summary>
	/// Writes references of kinds 0 to 3 for one run; only the value reference changes from run to
	/// run.
	/// </summary>
	private void WriteStockReferences(JalneFenChartWriter writer, int stockIndex)
	{
		SeriesValueRecord reference = null;
		for (short kind = 0; kind < 4; kind += 1)
		{
			reference = new SeriesValueRecord(this);
			reference.ReferenceKind = (byte)kind;
			switch (kind)
			{
			case 0:
				reference.ValueReader = this.cache.SeiresNameReader;
				reference.SeriesName = this.cache.SeriesName;
				break;
			case 1:
			{
				BinaryReader binaryReader;
				// When the run has no reader, TryGetValue leaves binaryReader null. The run is
				// then flagged custom and its BRAI gets rt 1 instead of 2.
				this.cache.StockValueReader.TryGetValue(stockIndex, out binaryReader);
				reference.ValueReader = binaryReader;
				reference.IsCustomSeries = (binaryReader == null);
				break;
			}
			case 2:
				reference.ValueReader = this.cache.CategoryReader;
				if (this.cache.CategoryValueList != null && this.cache.CategoryValueList.Count > 0)
				{
					reference.IsCategoryLiteral = true;
				}
				break;
			case 3:
				reference.ValueReader = this.cache.BubbleReader;
				// The bubble reference is always flagged literal here, so with no reader it gets
				// rt 1 rather than 0.
				reference.IsBubbleLiteral = true;
				break;
			}
			reference.WriteRecords(writer);
			base.Children.Add(reference);
		}
	}

	private void WriteStockFormat(JalneFenChartWriter writer, int stockIndex)
	{
		SeriesFormatBlock format = new SeriesFormatBlock(this);
		format.UseSeriesIndex = true;
		format.Cache = this.cache;
		// The ordinal is offset by the run index: run 2 of a series at index 5 uses ordinal 7.
		format.SeriesOrdinalValue = this.cache.SeriesIndex + stockIndex;
		format.Pattern = new Pattern();
		// Both stock styles hide the border and use a new fill. HLC adds short bar markers of size
		// 3, while OHLC and VOHLC draw no markers.
		if (this.cache.SeriesType == SeriesType.HLCStock)
		{
			format.Pattern.Border = new BorderLine(Color.Empty, -1f);
			format.Pattern.Border.Style = LineStyle.None;
			format.Pattern.Fill = new FillInfo();
			format.Pattern.LineMarker = MarkerType.ShortBar;
			format.Pattern.MarkSize = 3;
		}
		else if (this.cache.SeriesType == SeriesType.OHLCStock || this.cache.SeriesType == SeriesType.VOHLCStock)
		{
			format.Pattern.Border = new BorderLine(Color.Empty, -1f);
			format.Pattern.Border.Style = LineStyle.None;
			format.Pattern.Fill = new FillInfo();
			format.Pattern.LineMarker = MarkerType.None;
		}
		format.WriteRecords(writer);
		base.Children.Add(format);
	}

	/// <summary>
	/// With category text (a reader or labels), cValx is CategoryCount. Otherwise it is the numeric
	/// category list length, or the value count if that list is empty; for example no labels, no
	/// doubles and 12 values give cValx 12. Both category lists must be non-null here.
	/// </summary>
	private void WriteSeriesRecord()
	{
		Series series = new Series();
		ushort categoryCount = (ushort)this.cache.CategoryCount;
		if (this.cache.CategoryReader != null || this.cache.CategoryValueList.Count > 0)
		{
			series.sdtX = 3;
		}
		else
		{
			series.sdtX = 1;
			if (this.cache.CategoryDoubleList.Count > 0)
			{
				categoryCount = (ushort)this.cache.CategoryDoubleList.Count;
			}
			else
			{
				categoryCount = (ushort)this.cache.ValueCount;
			}
		}
		series.sdtY = 1;
		series.cValx = categoryCount;
		series.cValy = (ushort)this.cache.ValueCount;
		series.sdtBSize = 1;
		series.cValBSize = (ushort)this.cache.BubbleCount;
		base.Children.Add(this.WrapRecord(series));
	}

	private void WriteReferences(JalneFenChartWriter writer)
	{
		SeriesValueRecord reference = null;
		// All four kinds are written in order even when one has no data; WriteBraiRecord then
		// gives the empty ones rt 0.
		for (short kind = 0; kind < 4; kind += 1)
		{
			reference = new SeriesValueRecord(this);
			reference.ReferenceKind = (byte)kind;
			switch (kind)
			{
			case 0:
				reference.ValueReader = this.cache.SeiresNameReader;
				reference.SeriesName = this.cache.SeriesName;
				break;
			case 1:
				reference.ValueReader = this.cache.ValueReader;
				reference.IsCustomSeries = this.cache.CustomSeries;
				break;
			case 2:
				reference.ValueReader = this.cache.CategoryReader;
				// The reference is marked literal when either category list is non-empty.
				if (this.cache.CategoryValueList.Count > 0 || this.cache.CategoryDoubleList.Count > 0)
				{
					reference.IsCategoryLiteral = true;
				}
				break;
			case 3:
				reference.ValueReader = this.cache.BubbleReader;
				if (this.cache.BubbleList != null && this.cache.BubbleList.Count > 0)
				{
					reference.IsBubbleLiteral = true;
				}
				break;
			}
			reference.WriteRecords(writer);
			base.Children.Add(reference);
		}
	}

	/// <summary>
	/// One series-wide format block is written first, then one block for each DataPointPattern
	/// entry, keyed by point index.
	/// </summary>
	private void WriteFormats(JalneFenChartWriter writer)
	{
		SeriesFormatBlock format = new SeriesFormatBlock(this);
		format.UseSeriesIndex = true;
		format.Cache = this.cache;
		format.SeriesOrdinalValue = this.cache.SeriesIndex;
		format.Pattern = this.cache.SeriesPattern;
		format.WriteRecords(writer);
		base.Children.Add(format);
		if (this.cache.DataPointPattern != null)
		{
			foreach (KeyValuePair<int, Pattern> keyValuePair in this.cache.DataPointPattern)
			{
				SeriesFormatBlock pointFormat = new SeriesFormatBlock(this);
				// Point blocks set PointIndex and do not set UseSeriesIndex.
				pointFormat.PointIndex = keyValuePair.Key;
				pointFormat.Cache = this.cache;
				pointFormat.SeriesOrdinalValue = this.cache.SeriesIndex;
				pointFormat.Pattern = keyValuePair.Value;
				pointFormat.WriteRecords(writer);
				base.Children.Add(pointFormat);
			}
		}
	}

	private void WriteSerToCrt()
	{
		SerToCrt serToCrt = new SerToCrt();
		// Links the series to its chart group through the index kept in the cache.
		serToCrt.id = (ushort)this.cache.SeriesTypeIndex;
		base.Children.Add(this.WrapRecord(serToCrt));
	}

	private bool hasSeriesHeader;

	private bool hasCustomSeries;

	private SeriesCache cache;
}
