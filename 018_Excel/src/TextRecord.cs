/*
 * Converts between a chart text label's BIFF records and a CellTextFormat. ReadRecords walks the
 * record list up to END, wrapping simple records and handing multi-record runs to nested group
 * readers. ReadChart then folds those children into a new Format, reading nested groups and
 * applying position and text flags last. Write rebuilds the records from Format in a fixed order,
 * optionally driven by a SeriesCache for data labels. Several format properties carry label flags,
 * so reading and writing must keep the same mapping.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FarPoint.Excel;

/// <summary>
/// Owns one text-label block of a chart: the records from TEXT through the matching END are kept in
/// order in Children so they can be read back into a CellTextFormat or rebuilt from one.
/// </summary>
internal class TextRecord : ChartRecordBase
{
	/// <summary>
	/// These write-only switches are set by owners before writing. Either one makes Write emit a
	/// block even without formula text, keeps the series value unlinked and suppresses the layout
	/// records.
	/// </summary>
	bool isDefaultText, useFixedOffset;
	/// <summary>
	/// Null until ReadChart builds it or an owner assigns it. Write emits nothing while it is null
	/// unless a switch is set.
	/// </summary>
	CellTextFormat format;

	public bool IsDefaultText
	{
		set
		{
			isDefaultText = value;
		}
	}
	public bool UseFixedOffset
	{
		set
		{
			useFixedOffset = value;
		}
	}
	public CellTextFormat Format
	{
		get { return this.format; }
		set { this.format = value; }
	}

	public TextRecord(ChartContainer chartSheet, List<IBiff8Structure> recs, int idx)
		: base(chartSheet, recs, idx)
	{
		this.consumedCount = this.ReadRecords(recs, idx);
	}

	public TextRecord(ChartContainer chartSheet)
		: base(chartSheet)
	{
	}

	protected override int ReadRecords(List<IBiff8Structure> recs, int idx)
	{
		// size counts every record consumed, including skipped ones and the closing END; the
		// loop's own increment adds one per iteration.
		int size = 0;
		if (idx >= recs.Count)
			return size;

		BinaryReader br = null;
		UndefinedBiff8Structure usr = (UndefinedBiff8Structure)recs[idx + size];
		// Each record must be an UndefinedBiff8Structure, and the loop stops at the first END
		// reached.
		for (; usr.Type != BiffRec.END; size++, usr = (UndefinedBiff8Structure)recs[idx + size])
		{
			switch (usr.Type)
			{
				// continue still runs the loop increment, so chart FRT info records and, through
				// default, any unlisted type are skipped but still counted.
				case BiffRec.CHARTFRTINFO: continue;
				case BiffRec.TEXT:
					Text text = new Text();
					br = new BinaryReader(new MemoryStream(usr.Bytes));
					text.Read(br);

					Children.Add(WrapRecord(text));
					break;
				case BiffRec.BEGIN:
					Begin begin = new Begin();
					br = new BinaryReader(new MemoryStream(usr.Bytes));
					begin.Read(br);

					Children.Add(WrapRecord(begin));
					break;
				case BiffRec.POS:
					Pos pos = new Pos();
					br = new BinaryReader(new MemoryStream(usr.Bytes));
					pos.Read(br);

					Children.Add(WrapRecord(pos));
					break;
				case BiffRec.FONTX:
					FontX fontx = new FontX();
					br = new BinaryReader(new MemoryStream(usr.Bytes));
					fontx.Read(br);

					Children.Add(WrapRecord(fontx));
					break;
				case BiffRec.ALRUNS:
					AlRuns alruns = new AlRuns();
					br = new BinaryReader(new MemoryStream(usr.Bytes));
					alruns.Read(br);

					Children.Add(WrapRecord(alruns));
					break;
				case BiffRec.BRAI:
					// A nested group consumes RecordCount records starting at the current one.
					// size advances by that count and then steps back one, so the loop increment
					// lands just after the group. Example: a BRAI group of 3 at size 5 gives 8,
					// then 7, then 8 after the increment.
					SeriesValueRecord brai = new SeriesValueRecord(this, recs, idx + size);
					if (brai.RecordCount > 0)
					{
						size += brai.RecordCount;
						Children.Add(brai);
					}
					size--;
					break;
				case BiffRec.FRAME:
					FrameFormatGroup frame = new FrameFormatGroup(this, recs, idx + size);
					if (frame.RecordCount > 0)
					{
						size += frame.RecordCount;
						Children.Add(frame);
					}
					size--;
					break;

				case BiffRec.OBJECTLINK:
					ObjectLink objectLink = new ObjectLink();
					br = new BinaryReader(new MemoryStream(usr.Bytes));
					objectLink.Read(br);
					Children.Add(WrapRecord(objectLink));
					break;

				case BiffRec.DATALABEXTCONTENTS:
					DataLabExtContents dataLabExtContents = new DataLabExtContents();
					br = new BinaryReader(new MemoryStream(usr.Bytes));
					dataLabExtContents.Read(br);
					Children.Add(WrapRecord(dataLabExtContents));
					break;

				case BiffRec.CRTLAYOUT12:
					CrtLayout12 crtLayout = new CrtLayout12();
					br = new BinaryReader(new MemoryStream(usr.Bytes));
					crtLayout.Read(br);

					Children.Add(WrapRecord(crtLayout));
					break;

				case BiffRec.TEXTPROPSSTREAM:
				case BiffRec.RICHTEXTSTREAM:
					// A group starting with either stream type is parsed as one RichTextGroup,
					// which also takes its continuation records.
					RichTextGroup richText = new RichTextGroup(this, recs, idx + size);
					if (richText.RecordCount > 0)
					{
						size += richText.RecordCount;
						Children.Add(richText);
					}
					size--;
					break;

				case BiffRec.CRTMLFRT:
					CrtMlFrtBlock crtMlFrtBlock = new CrtMlFrtBlock(this, recs, idx + size);
					if (crtMlFrtBlock.RecordCount > 0)
					{
						size += crtMlFrtBlock.RecordCount;
						Children.Add(crtMlFrtBlock);
					}
					size--;
					break;

				default: continue;
			}

		}

		// The closing END is kept in Children and counted, so the caller skips past it.
		if (usr.Type == BiffRec.END)
		{
			End endText = new End();
			br = new BinaryReader(new MemoryStream(usr.Bytes));
			endText.Read(br);

			Children.Add(WrapRecord(endText));
			size++;
		}

		if (br != null)
			br.Close();

		return size;
	}

	public override void ReadChart(JalneFenChartReader chartReader)
	{
		// A fresh format is built on each call. Text, Pos and DataLabExtContents are only
		// collected during the loop and applied at the end, so their position among the children
		// does not matter.
		this.format = new CellTextFormat();

		Pos pos = null;
		Text text = null;
		DataLabExtContents dataLabExtContents = null;

		// For JalneFenChartReader8 the label starts hidden, and only a CRTLAYOUT12 with automatic
		// X and Y modes shows it again.
		if (chartReader is JalneFenChartReader8)
		{
			format.IsHidden = true;
		}

		foreach (ChartItem item in Children)
		{
			if (item is ChartRecordItem)
			{
				ChartRecordItem ci = item as ChartRecordItem;
				IBiff8Structure ibs = ci.Structure;
				switch (ibs.Type)
				{
					case BiffRec.TEXT:
						text = ibs as Text;
						break;

					case BiffRec.POS:
						pos = ibs as Pos;
						break;

					case BiffRec.FONTX:
						FontX fontX = ibs as FontX;
						// FONTX and ALRUNS both set DefaultIndex, and whichever comes later in
						// Children wins.
						this.format.DefaultIndex = (short)fontX.iFont;
						break;

					case BiffRec.ALRUNS:
						AlRuns alruns = ibs as AlRuns;
						// Only the first run's font is used, and only when the run array, the run
						// and its font are all present.
						if (alruns.rgRuns != null && alruns.rgRuns.Length > 0 && alruns.rgRuns[0] != null && alruns.rgRuns[0].Font != null)
							this.format.DefaultIndex = (short)alruns.rgRuns[0].Font.ifnt;
						break;

					case BiffRec.OBJECTLINK:
						ObjectLink objectLink = ibs as ObjectLink;
						// The span values are read for every link kind, but WriteObjectLink writes
						// them back only for SeriesOrDataPoints.
						this.format.Link = (LinkObject)objectLink.wLinkObj;
						this.format.ColumnSpan = objectLink.wLinkVar1;
						this.format.RowSpan = objectLink.wLinkVar2;
						break;

					case BiffRec.DATALABEXTCONTENTS:
						dataLabExtContents = ibs as DataLabExtContents;
						break;

					case BiffRec.CRTLAYOUT12:
						CrtLayout12 crtLayout = ibs as CrtLayout12;
						if (chartReader is JalneFenChartReader8)
						{
							if (crtLayout.wXMode == CrtLayout12Mode.L12MAUTO && crtLayout.wYMode == CrtLayout12Mode.L12MAUTO)
							{
								this.format.IsHidden = false;
							}
							else
							{
								this.format.IsHidden = true;
							}
						}
						break;
				}
			}

			if (item is ChartContainer)
			{
				if (item is SeriesValueRecord)
				{
					SeriesValueRecord brai = item as SeriesValueRecord;
					brai.ReadChart(chartReader);

					// The series-value group supplies the formula, value reader, format index and
					// number format; WriteBrai copies the same four properties back.
					format.FormulaText = brai.SeriesName;
					format.Reader = brai.ValueReader;
					format.IndentLevel = brai.FormatIndex;
					format.Caption = brai.NumberFormat;
				}
				if (item is FrameFormatGroup)
				{
					FrameFormatGroup frame = item as FrameFormatGroup;
					frame.ReadChart(chartReader);

					format.Pattern = frame.Pattern;
				}
				if (item is RichTextGroup)
				{
					RichTextGroup richText = item as RichTextGroup;
				}
				if (item is CrtMlFrtBlock)
				{
					CrtMlFrtBlock crtMlFrtBlock = item as CrtMlFrtBlock;
					// The multi-line FRT block is read only by JalneFenChartReader7. The IsLocked
					// value taken from it later decides whether WriteCrtMlFrt runs.
					if (chartReader is JalneFenChartReader7)
					{
						crtMlFrtBlock.ReadChart(chartReader);
						format.IsLocked = crtMlFrtBlock.XmlTkEnabled;
					}
				}
			}
		}

		if (this.format.Link == LinkObject.SeriesOrDataPoints)
		{
			if (text != null)
			{
				// The TEXT record's bubble-size flag becomes IsShrinkToFit only for series or
				// data-point links.
				this.format.IsShrinkToFit = text.fShowBubbleSizes != 0;
			}
		}

		// Without a POS record ReadPos is skipped, so the TEXT record's color, rotation and label
		// flags are not applied either.
		if (pos != null)
		{
			ReadPos(pos, text, dataLabExtContents);
		}
	}

	private void ReadPos(Pos pos, Text text, DataLabExtContents dataLabExtContents)
	{
		if (format == null)
			return;

		// Pos fields map one to one: x1, y1, x2 and y2 go to Left, Top, Column and Row, and the
		// two modes go to HorizontalMode and VerticalMode. WritePos uses the same mapping in
		// reverse.
		PositionInfo layBrtrs = new PositionInfo();
		layBrtrs.HorizontalMode = pos.mdTopLt;
		layBrtrs.VerticalMode = pos.mdBotRt;
		layBrtrs.Left = pos.x1;
		layBrtrs.Top = pos.y1;
		layBrtrs.Column = pos.x2;
		layBrtrs.Row = pos.y2;

		format.Position = layBrtrs;

		if (text != null)
		{
			// The auto-text or generated flag marks the label read-only; WriteText sets both when
			// there is no formula text.
			format.IsReadOnly = text.fAutoText == 1 || text.fGenerated == 1;
			format.ForeColor = text.rgbText.color;
			format.IsAutoSized = text.fDelete == 1;

			// A trot of 255 is read as word-art vertical text with no rotation, matching what
			// WriteText emits for the word-art vertical types. Any other value is read as
			// horizontal text with the converted angle.
			if (text.trot == 255)
			{
				format.VerticalText = TextVerticalType.wordArtVert;
				format.TextRotation = 0;
			}
			else
			{
				format.VerticalText = TextVerticalType.horz;
				format.TextRotation = OfficeArtRecordProbe.ConvertRotationAngle(text.trot);
			}

			// The label-content flags reuse font style properties: show label becomes IsBold, show
			// value IsMerged, and show percent IsItalic. The write methods read them back through
			// the same properties.
			format.IsBold = text.fShowLabel == 1;
			format.IsMerged = text.fShowValue == 1;
			format.IsItalic = text.fShowPercent == 1;

			if (dataLabExtContents != null)
			{
				// The extension record can only add flags, never clear ones set by the TEXT
				// record, and it is the only source of IsStrikethrough, which holds the
				// series-name flag.
				format.IsBold |= dataLabExtContents.fCatName == 1;
				format.IsMerged |= dataLabExtContents.fValue == 1;
				format.IsItalic |= dataLabExtContents.fPercent == 1;
				format.IsStrikethrough = dataLabExtContents.fSerName == 1;
			}
		}
	}

	public override void WriteRecords(JalneFenChartWriter chartWriter)
	{
		this.Write(chartWriter, null);
	}

	public void Write(JalneFenChartWriter chartWriter, SeriesCache seriesCache)
	{
		// A block is written when a format exists and either a series cache or formula text is
		// given, or when either switch is set. Otherwise Children is left unchanged.
		if ((this.format != null && (seriesCache != null || !string.IsNullOrEmpty(format.FormulaText))) ||
			(isDefaultText || useFixedOffset))
		{
			if (seriesCache != null)
			{
				WriteText(seriesCache);
			}
			else
			{
				WriteText();
			}
			// Records are appended between a BEGIN and an END in an order ReadRecords accepts.
			Children.Add(WrapRecord(new Begin()));
			WritePos();
			WriteFontx();
			WriteBrai(chartWriter);
			WriteFrame(chartWriter);
			WriteObjectLink(chartWriter);

			if (seriesCache != null)
			{
				// The extension record is added when series names or percentages are shown, or
				// when category names and values are both shown.
				if (seriesCache.ShowSeriesNameOnLabels ||
					(seriesCache.ShowCatogryNameOnLabels
					&& seriesCache.ShowValuesOnLabels) ||
					seriesCache.ShowPercentageOnLabels)
				{
					WriteDataLabExtContents();
				}
			}

			// Layout records are written only for JalneFenChartWriter5, with no series cache and
			// with neither switch set.
			if (chartWriter is JalneFenChartWriter5 && seriesCache == null &&
				!isDefaultText && !useFixedOffset)
			{
				WriteCrtLayout();

				if (format.IsLocked)
				{
					WriteCrtMlFrt();
				}
			}
			Children.Add(WrapRecord(new End()));
		}
	}

	private void WriteCrtLayout()
	{
		CrtLayout12 crtLayout12 = new CrtLayout12();
		crtLayout12.frtHeader = new FrtHeader();
		crtLayout12.frtHeader.rt = (ushort)BiffRec.CRTLAYOUT12;
		crtLayout12.frtHeader.grbitFrt = new FrtFlags();
		// All four layout modes are automatic, and a JalneFenChartReader8 read treats automatic X
		// and Y modes as visible.
		crtLayout12.wWidthMode = CrtLayout12Mode.L12MAUTO;
		crtLayout12.wHeightMode = CrtLayout12Mode.L12MAUTO;
		crtLayout12.wXMode = CrtLayout12Mode.L12MAUTO;
		crtLayout12.wYMode = CrtLayout12Mode.L12MAUTO;

		Children.Add(WrapRecord(crtLayout12));
	}

	private void WriteCrtMlFrt()
	{
		CrtMlFrt crtMlFrt = new CrtMlFrt(0);
		FrtHeader frtHeader = new FrtHeader();
		FrtFlags grbitFrt = new FrtFlags();
		frtHeader.grbitFrt = grbitFrt;
		frtHeader.rt = (ushort)BiffRec.CRTMLFRT;
		crtMlFrt.frtHeader = frtHeader;

		XmlTkOverlay xmlTkOverlay = new XmlTkOverlay();
		xmlTkOverlay.XMLTkBool = new XmlTkBool();
		xmlTkOverlay.XMLTkBool.xtHeader = new XmlTkHeader();
		xmlTkOverlay.XMLTkBool.xtHeader.drType = 2;
		xmlTkOverlay.XMLTkBool.xtHeader.xmlTkTag = 47;
		xmlTkOverlay.XMLTkBool.DValue = 1;

		// The chain holds a single boolean token set to 1. cb is taken from the chain's size after
		// the token is added, so the token must be added first.
		crtMlFrt.xmltkChain = new XmlTkChain(0);
		crtMlFrt.xmltkChain.xmltkParent = 25;
		crtMlFrt.xmltkChain.ChainStructureRecords.Add(xmlTkOverlay);
		crtMlFrt.cb = crtMlFrt.xmltkChain.Size;

		Children.Add(WrapRecord(crtMlFrt));
	}

	private void WriteDataLabExtContents()
	{
		DataLabExtContents dataLabExtContents = new DataLabExtContents();
		// Each flag mirrors the property ReadChart and ReadPos fill from it, so a written label
		// reads back with the same settings.
		dataLabExtContents.fBubSize = (byte)(this.format.IsShrinkToFit ? 1 : 0);
		dataLabExtContents.fCatName = (byte)(this.format.IsBold ? 1 : 0);
		dataLabExtContents.fSerName = (byte)(this.format.IsStrikethrough ? 1 : 0);
		dataLabExtContents.fValue = (byte)(this.format.IsMerged ? 1 : 0);
		dataLabExtContents.fPercent = (byte)(this.format.IsItalic ? 1 : 0);

		FrtHeader frtHeader = new FrtHeader();

		FrtFlags grbitFrt = new FrtFlags();
		grbitFrt.fFrtAlert = false;
		grbitFrt.fFrtRef = false;
		frtHeader.grbitFrt = grbitFrt;

		frtHeader.rt = (ushort)BiffRec.DATALABEXTCONTENTS;
		dataLabExtContents.frtHeader = frtHeader;

		XLUnicodeStringMin2 xLUnicodeStringMin2 = new XLUnicodeStringMin2();
		// The separator string is written empty, with zero characters.
		xLUnicodeStringMin2.CharCount = 0;
		xLUnicodeStringMin2.Strings = new XLUnicodeStringNoCch[xLUnicodeStringMin2.CharCount];
		dataLabExtContents.rgchSep = xLUnicodeStringMin2;

		Children.Add(WrapRecord(dataLabExtContents));
	}

	private void WriteText()
	{
		WriteText(null);
	}

	private void WriteText(SeriesCache seriesCache)
	{
		Text text = new Text();
		// Without an Anchor, alignment uses fixed values and rotation depends on VerticalText. A
		// VerticalText value not listed below leaves trot at its default.
		if (this.format.Anchor == null)
		{
			text.at = 2;
			text.vat = 2;

			if (format.VerticalText == TextVerticalType.wordArtVert || format.VerticalText == TextVerticalType.wordArtVertRtl)
			{
				text.trot = 255;
			}
			else if (this.format.VerticalText == TextVerticalType.horz)
			{
				text.trot = OfficeArtRecordProbe.ConvertRotationToAngle(this.format.TextRotation);
			}
			else if (this.format.VerticalText == TextVerticalType.vert270)
			{
				text.trot = OfficeArtRecordProbe.ConvertRotationToAngle(-90);
			}
			else if (this.format.VerticalText == TextVerticalType.eaVert || this.format.VerticalText == TextVerticalType.mongolianVert
				|| this.format.VerticalText == TextVerticalType.vert)
			{
				text.trot = OfficeArtRecordProbe.ConvertRotationToAngle(90);
			}
		}
		else
		{
			// With an Anchor, its alignment, rotation and indent are copied directly, and the
			// indent goes into iReadingOrder.
			text.at = (byte)this.format.Anchor.HorizontalCellAlign;
			text.vat = (byte)this.format.Anchor.VerticalCellAlign;
			text.trot = (ushort)this.format.Anchor.TextRotationAngle;
			text.iReadingOrder = (byte)this.format.Anchor.TextIndent;
		}

		if (seriesCache != null)
		{
			text.fShowBubbleSizes = (byte)(seriesCache.ShowBubbleSize ? 1 : 0);
			// When values are shown, fShowLabel stays at its default whatever the category setting
			// is.
			if (!seriesCache.ShowValuesOnLabels)
			{
				text.fShowLabel = (byte)(seriesCache.ShowCatogryNameOnLabels ? 1 : 0);
			}
			text.fShowValue = (byte)(seriesCache.ShowValuesOnLabels ? 1 : 0);
			text.fShowPercent = (byte)(seriesCache.ShowPercentageOnLabels ? 1 : 0);
		}

		text.wBkgMode = 1;
		text.rgbText = new LongRGB();
		text.rgbText.color = this.format.ForeColor;
		text.icvTextColor = this.format.ForeColor;

		// An empty ForeColor is flagged as automatic color.
		if (this.format.ForeColor.IsEmpty)
		{
			text.fAutoColor = 1;
		}

		// No formula text means generated text, and ReadPos reads these flags back as IsReadOnly.
		if (string.IsNullOrEmpty(format.FormulaText))
		{
			text.fAutoText = 1;
			text.fGenerated = 1;
		}

		if (this.format.IsAutoSized)
		{
			text.fDelete = 1;
		}

		// The fixed offset pins x, y and dlp to constant values; otherwise only dlp is set.
		if (useFixedOffset)
		{
			text.x = -3;
			text.y = -52;
			text.dlp = 0;
		}
		else
		{
			text.dlp = 5;
		}
		text.fAutoMode = 1;

		Children.Add(WrapRecord(text));
	}

	private void WritePos()
	{
		Pos pos = new Pos();
		// Without a Position, both modes default to MDPARENT and the coordinates keep their
		// defaults.
		if (this.format.Position != null)
		{
			pos.mdTopLt = this.format.Position.HorizontalMode;
			pos.mdBotRt = this.format.Position.VerticalMode;
			pos.x1 = this.format.Position.Left;
			pos.y1 = this.format.Position.Top;
			pos.x2 = this.format.Position.Column;
			pos.y2 = this.format.Position.Row;
		}
		else
		{
			pos.mdTopLt = PositionMode.MDPARENT;
			pos.mdBotRt = PositionMode.MDPARENT;
		}

		Children.Add(WrapRecord(pos));
	}

	private void WriteFontx()
	{
		// A negative DefaultIndex writes no FONTX record: -1 omits it, while 0 writes iFont 0.
		if (this.format.DefaultIndex >= 0)
		{
			FontX fontX = new FontX();
			fontX.iFont = (ushort)this.format.DefaultIndex;
			Children.Add(WrapRecord(fontX));
		}
	}

	private void WriteBrai(JalneFenChartWriter chartWriter)
	{
		// A series-value group is always written, even when FormulaText is empty.
		SeriesValueRecord brai = new SeriesValueRecord(this);
		brai.SeriesName = this.format.FormulaText;
		brai.ValueReader = this.format.Reader;
		brai.IsCustomSeries = true;

		brai.NumberFormat = this.format.Caption;
		brai.FormatIndex = this.format.IndentLevel;

		if (useFixedOffset || isDefaultText)
		{
			brai.KeepUnlinked = true;
		}

		brai.WriteRecords(chartWriter);
		Children.Add(brai);
	}

	private void WriteFrame(JalneFenChartWriter chartWriter)
	{
		// Frame records are written only when a pattern exists, and ReadChart sets Pattern only
		// from a frame group.
		if (this.format.Pattern != null)
		{
			FrameFormatGroup frame = new FrameFormatGroup(this);
			frame.Pattern = this.format.Pattern;
			frame.WriteRecords(chartWriter);
			Children.Add(frame);
		}
	}

	private void WriteObjectLink(JalneFenChartWriter chartWriter)
	{
		if (this.format.Link != LinkObject.None)
		{
			ObjectLink objectLink = new ObjectLink();
			objectLink.wLinkObj = (ushort)this.format.Link;
			// Spans are written only for SeriesOrDataPoints links, although ReadChart reads them
			// for every link kind.
			if (this.format.Link == LinkObject.SeriesOrDataPoints)
			{
				objectLink.wLinkVar1 = this.format.ColumnSpan;
				objectLink.wLinkVar2 = this.format.RowSpan;
			}
			Children.Add(WrapRecord(objectLink));
		}
	}
}
