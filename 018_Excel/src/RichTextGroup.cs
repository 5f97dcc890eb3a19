/*
 * Parses a rich-text group from the flat BIFF record list into Children, in file order. The group
 * is an optional RICHTEXTSTREAM record followed by any number of CONTINUEFRT12 continuations, then
 * an optional TEXTPROPSSTREAM record with its own continuations. The constructor that takes the
 * record list parses at once and stores how many records were taken, and TextRecord uses that
 * count to skip past the group.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using FarPoint.Excel;

internal class RichTextGroup : ChartRecordBase
{
	public RichTextGroup(ChartContainer chartSheet, List<IBiff8Structure> recs, int idx)
		: base(chartSheet, recs, idx)
	{
		this.consumedCount = this.ReadRecords(recs, idx);
	}

	protected override int ReadRecords(List<IBiff8Structure> recs, int idx)
	{
		// The return value is the count consumed: for example, RICHTEXTSTREAM, two CONTINUEFRT12,
		// then TEXTPROPSSTREAM with none gives 4. If neither stream type is at idx, nothing is
		// consumed.
		int size = 0;
		if (idx >= recs.Count)
			return size;

		BinaryReader br = null;
		UndefinedBiff8Structure usr = (UndefinedBiff8Structure)recs[idx];

		if (usr.Type == BiffRec.RICHTEXTSTREAM)
		{
			RichTextStream richTextStream = new RichTextStream();
			br = new BinaryReader(new MemoryStream(usr.Bytes));
			richTextStream.Read(br);

			Children.Add(WrapRecord(richTextStream));
			size++;

			usr = (UndefinedBiff8Structure)recs[idx + size];
			// Continuations attach to the stream just read. The loop stops at the first record of
			// another type, and that record is then tested as TEXTPROPSSTREAM.
			while (usr.Type == BiffRec.CONTINUEFRT12)
			{
				ContinueFrt12 continueFrt12 = new ContinueFrt12(usr.Size);
				br = new BinaryReader(new MemoryStream(usr.Bytes));
				continueFrt12.Read(br);

				Children.Add(WrapRecord(continueFrt12));
				size++;
				usr = (UndefinedBiff8Structure)recs[idx + size];
			}
		}

		if (usr.Type == BiffRec.TEXTPROPSSTREAM)
		{
			TextPropsStream textPropsStream = new TextPropsStream();
			br = new BinaryReader(new MemoryStream(usr.Bytes));
			textPropsStream.Read(br);

			Children.Add(WrapRecord(textPropsStream));
			size++;

			usr = (UndefinedBiff8Structure)recs[idx + size];
			while (usr.Type == BiffRec.CONTINUEFRT12)
			{
				ContinueFrt12 continueFrt12 = new ContinueFrt12(usr.Size);
				br = new BinaryReader(new MemoryStream(usr.Bytes));
				continueFrt12.Read(br);

				Children.Add(WrapRecord(continueFrt12));
				size++;
				usr = (UndefinedBiff8Structure)recs[idx + size];
			}
		}

		if (br != null)
			br.Close();

		return size;
	}

	public override void ReadChart(JalneFenChartReader chartReader)
	{
		throw new Exception(PriraLioResource.resourceManager.GetString("PriraLio.MethodNotImplemented"));
	}

	public override void WriteRecords(JalneFenChartWriter chartWriter)
	{
		throw new Exception(PriraLioResource.resourceManager.GetString("PriraLio.MethodNotImplemented"));
	}
}
