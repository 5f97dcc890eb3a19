/*
 * Holds one reference inside a series: a BRAI record, which may be followed by a SeriesText that
 * names the series. ReadRecords takes those records from the flat list and sets the literal flags
 * from the BRAI kind and formula length. ReadChart then extracts the kind, formula bytes, number
 * format and name. WriteRecords rebuilds the BRAI from the same properties, choosing its rt value
 * from whether a formula reader, a name or a literal flag is present, and adds a SeriesText only
 * for a non-empty name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FarPoint.Excel;

internal class SeriesValueRecord : ChartRecordBase
{
	public string NumberFormat
	{
		get
		{
			return this.numberFormat;
		}
		set
		{
			this.numberFormat = value;
		}
	}

	public int FormatIndex
	{
		get
		{
			return this.formatIndex;
		}
		set
		{
			this.formatIndex = value;
		}
	}

	public string SeriesName
	{
		get
		{
			return this.seriesName;
		}
		set
		{
			this.seriesName = value;
		}
	}

	public BinaryReader ValueReader
	{
		get
		{
			return this.valueReader;
		}
		set
		{
			this.valueReader = value;
		}
	}

	public byte ReferenceKind
	{
		get
		{
			return this.referenceKind;
		}
		set
		{
			this.referenceKind = value;
		}
	}

	public bool IsCustomSeries
	{
		get
		{
			return this.isCustomSeries;
		}
		set
		{
			this.isCustomSeries = value;
		}
	}

	public bool IsCategoryLiteral
	{
		get
		{
			return this.isCategoryLiteral;
		}
		set
		{
			this.isCategoryLiteral = value;
		}
	}

	public bool IsBubbleLiteral
	{
		get
		{
			return this.isBubbleLiteral;
		}
		set
		{
			this.isBubbleLiteral = value;
		}
	}

	/// <summary>
	/// Write-only. When set, a name reference with no name and no reader is written with rt 1
	/// instead of 0.
	/// </summary>
	public bool KeepUnlinked
	{
		set
		{
			this.keepUnlinked = value;
		}
	}

	public SeriesValueRecord(ChartContainer parent, List<IBiff8Structure> records, int index) : base(parent, records, index)
	{
		this.consumedCount = ReadRecords(records, index);
	}

	public SeriesValueRecord(ChartContainer parent) : base(parent)
	{
	}

	/// <summary>
	/// Uses at most two records, the BRAI and a following SeriesText; a SeriesText with no BRAI
	/// before it is also taken. A formula length (cce) of zero on kinds 1, 2 or 3 marks that data
	/// as literal.
	/// </summary>
	protected override int ReadRecords(List<IBiff8Structure> records, int index)
	{
		int consumed = 0;
		if (index >= records.Count)
		{
			return consumed;
		}
		BinaryReader binaryReader = null;
		UndefinedBiff8Structure undefinedBiff8Structure = (UndefinedBiff8Structure)records[index + consumed];
		if (undefinedBiff8Structure.Type == BiffRec.BRAI)
		{
			BRAI brai = new BRAI();
			binaryReader = new BinaryReader(new MemoryStream(undefinedBiff8Structure.Bytes));
			brai.Read(binaryReader);
			base.Children.Add(this.WrapRecord(brai));
			consumed++;
			undefinedBiff8Structure = (UndefinedBiff8Structure)records[index + consumed];
			if (brai.id == 1 && brai.Formula.cce == 0)
			{
				this.isCustomSeries = true;
			}
			if (brai.id == 2 && brai.Formula.cce == 0)
			{
				this.isCategoryLiteral = true;
			}
			if (brai.id == 3 && brai.Formula.cce == 0)
			{
				this.isBubbleLiteral = true;
			}
		}
		if (undefinedBiff8Structure.Type == BiffRec.SERIESTEXT)
		{
			SeriesText seriesText = new SeriesText();
			binaryReader = new BinaryReader(new MemoryStream(undefinedBiff8Structure.Bytes));
			seriesText.Read(binaryReader);
			base.Children.Add(this.WrapRecord(seriesText));
			consumed++;
		}
		if (binaryReader != null)
		{
			binaryReader.Close();
		}
		return consumed;
	}

	public override void ReadChart(JalneFenChartReader reader)
	{
		foreach (ChartItem item in base.Children)
		{
			if (item is ChartRecordItem)
			{
				ChartRecordItem recordItem = item as ChartRecordItem;
				IBiff8Structure record = recordItem.Structure;
				BiffRec type = record.Type;
				if (type != BiffRec.SERIESTEXT)
				{
					if (type != BiffRec.BRAI)
					{
						continue;
					}
					BRAI brai = record as BRAI;
					this.referenceKind = brai.id;
					// A formula reader is kept only for rt 2 with a non-empty formula. It wraps
					// the token bytes, which WriteBraiRecord copies back.
					if (brai.rt == 2 && brai.Formula.cce != 0)
					{
						this.valueReader = new BinaryReader(new MemoryStream(brai.Formula.rgce));
					}
					this.formatIndex = brai.ifmt;
					this.numberFormat = ChartFormat2.ToFormatCode(this.formatIndex);
				}
				else
				{
					SeriesText seriesText = record as SeriesText;
					this.seriesName = seriesText.stText.Text;
				}
			}
		}
	}

	public override void WriteRecords(JalneFenChartWriter writer)
	{
		this.WriteBraiRecord();
		if (!string.IsNullOrEmpty(this.seriesName))
		{
			this.WriteSeriesText();
		}
	}

	/// <summary>
	/// rt is 2 when a reader exists. It is 0 for an unnamed name reference without KeepUnlinked, or
	/// for non-literal categories or bubbles, and 1 otherwise; a values reference (kind 1) with no
	/// reader gets rt 1.
	/// </summary>
	private void WriteBraiRecord()
	{
		BRAI brai = new BRAI();
		brai.id = this.referenceKind;
		brai.Formula = new ChartParsedFormula();
		if (this.valueReader != null)
		{
			brai.rt = 2;
			// The length is cast to short, so cce matches the stream only below 32768 bytes.
			short length = (short)this.valueReader.BaseStream.Length;
			brai.Formula.cce = length;
			// Rewinds the stream, since ReadBytes starts at the current position and a reader that
			// was already consumed would give too few bytes.
			if (this.valueReader.BaseStream.Position > 0L)
			{
				this.valueReader.BaseStream.Position = 0L;
			}
			brai.Formula.rgce = this.valueReader.ReadBytes(length);
		}
		else if ((string.IsNullOrEmpty(this.seriesName) && this.referenceKind == 0 && !this.keepUnlinked) || (!this.IsCategoryLiteral && this.referenceKind == 2) || (!this.IsBubbleLiteral && this.referenceKind == 3))
		{
			brai.rt = 0;
		}
		else
		{
			brai.rt = 1;
		}
		// A format index is stored only when it is non-negative and a format code is present.
		if (this.formatIndex < 0 || string.IsNullOrEmpty(this.numberFormat))
		{
			brai.fUnlinkedIfmt = 0;
		}
		else
		{
			brai.fUnlinkedIfmt = 1;
			brai.ifmt = (ushort)this.formatIndex;
		}
		base.Children.Add(this.WrapRecord(brai));
	}

	private void WriteSeriesText()
	{
		SeriesText seriesText = new SeriesText();
		seriesText.stText = new ShortXLUnicodeString();
		seriesText.stText.fHighByte = this.NeedsHighByte(this.seriesName);
		seriesText.stText.Text = this.seriesName;
		base.Children.Add(this.WrapRecord(seriesText));
	}

	/// <summary>
	/// Returns true at the first character above 0x7F, which sets the high-byte flag on the stored
	/// name; an empty or all-ASCII name gives false.
	/// </summary>
	private bool NeedsHighByte(string text)
	{
		bool result = false;
		if (!string.IsNullOrEmpty(text))
		{
			for (int i = 0; i < text.Length; i++)
			{
				char ch = text[i];
				if (ch < '\0' || ch > '\u007f')
				{
					result = true;
					break;
				}
			}
		}
		return result;
	}

	private string numberFormat = string.Empty;

	private int formatIndex;

	private string seriesName;

	private BinaryReader valueReader;

	private byte referenceKind;

	private bool isCustomSeries;

	private bool isCategoryLiteral;

	private bool isBubbleLiteral;

	private bool keepUnlinked;
}
