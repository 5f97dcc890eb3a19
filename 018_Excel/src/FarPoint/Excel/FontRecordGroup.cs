/*
 * Parses the font list block of a chart substream from BIFF8 records that are already split apart,
 * and turns its font records into System.Drawing fonts. The reading constructor walks the records
 * from a start position, wraps each recognized one as a child and stores how many it used.
 * ReadChart then picks the font records out of those children in order, and GetFonts converts
 * them. The calls must run in that order, since GetFonts only sees fonts that ReadChart has
 * collected.
 */
using System;
using System.Collections.Generic;
using System.Text;
using FarPoint.Excel;
using System.IO;
using System.Drawing;
using System.Globalization;

namespace FarPoint.Excel
{
    internal class FontRecordGroup : ChartRecordBase
    {

        /// <summary>
        /// Font records gathered by ReadChart in the order they appear among the children. Only the
        /// reading constructor creates the list; after the parent-only constructor it stays null,
        /// which GetFonts treats like an empty list.
        /// </summary>
        private List<ExcelFont> fonts;

        public FontRecordGroup(ChartContainer parent, List<IBiff8Structure> structures, int pos) : base(parent, structures, pos)
        {
            fonts = new List<ExcelFont>();
            // consumedCount holds how many records from pos on belong to this group, including the
            // wrapper records that are skipped rather than kept.
            this.consumedCount = ReadRecords(structures, pos);
        }

        public FontRecordGroup(ChartContainer parent) : base(parent)
        {
        }

        /// <summary>
        /// Consumes records from pos in a fixed order: an optional font list header, an optional
        /// start-object record, a run of font records each optionally followed by its base-info
        /// record, any wrapper records, and an optional end-object record. Each step runs only if
        /// the current record has the expected type, so absent parts are skipped. For example,
        /// header, start, two fonts each with info, and end returns 7.
        /// </summary>
        protected override int ReadRecords(List<IBiff8Structure> structures, int pos)
        {
            int index = 0;
            if (pos >= structures.Count)
            {
                return index;
            }
            BinaryReader reader = null;
            // Every entry is cast to a raw record holding its type and bytes, and each recognized
            // one is parsed from those bytes into a typed structure.
            UndefinedBiff8Structure record = (UndefinedBiff8Structure)structures[pos];

            if (record.Type == BiffRec.FRTFONTLIST)
            {
                FrtFontList fontList = new FrtFontList();
                reader = new BinaryReader(new MemoryStream(record.Bytes));
                fontList.Read(reader);
                Children.Add(WrapRecord(fontList));
                index++;
                record = (UndefinedBiff8Structure)structures[pos + index];
            }

            if (record.Type == BiffRec.STARTOBJECT)
            {
                StartObject startObject = new StartObject();

                reader = new BinaryReader(new MemoryStream(record.Bytes));
                startObject.Read(reader);
                Children.Add(WrapRecord(startObject));

                index++;
                record = (UndefinedBiff8Structure)structures[pos + index];
            }

            // The loop ends as soon as the record after a font, or after its info record, is not
            // another font record.
            while(record.Type == BiffRec.FONT)
            {
                if(record.Type == BiffRec.FONT)
                {
                    ExcelFont font = new ExcelFont();
                    reader = new BinaryReader(new MemoryStream(record.Bytes));
                    ((IBiff8Structure)font).Read(reader);
                    Children.Add(WrapRecord(font));
                    index++;
                    record = (UndefinedBiff8Structure)structures[pos + index];
                }

                if(record.Type == BiffRec.FBI)
                {
                    FontBaseInfo fontBaseInfo = new FontBaseInfo();
                    reader = new BinaryReader(new MemoryStream(record.Bytes));
                    fontBaseInfo.Read(reader);
                    Children.Add(WrapRecord(fontBaseInfo));
                    index++;
                    record = (UndefinedBiff8Structure)structures[pos + index];
                }
            }

            // Wrapper records count toward the consumed total but are not kept in Children.
            while (record.Type == BiffRec.FRTWRAPPER)
            {
                index++;
                record = (UndefinedBiff8Structure)structures[pos + index];
            }

            if (record.Type == BiffRec.ENDOBJECT)
            {
                EndObject endObject = new EndObject(record.Size);
                reader = new BinaryReader(new MemoryStream(record.Bytes));

                endObject.Read(reader);
                Children.Add(WrapRecord(endObject));
                index++;
                record = (UndefinedBiff8Structure)structures[pos + index];
            }

            if (reader != null)
            {
                reader.Close();
            }

            return index;
        }

        public override void ReadChart(JalneFenChartReader chartReader)
        {
            // Only wrapped font records are collected; the header, start, end and base-info
            // records stay in Children but are ignored here. Each call appends, so calling it
            // twice lists every font twice.
            foreach (ChartItem struc in Children)
            {
                if (struc is ChartRecordItem)
                {
                    ChartRecordItem tmpStruc = struc as ChartRecordItem;
                    IBiff8Structure structure = tmpStruc.Structure;
                    switch (structure.Type)
                    {
                        case BiffRec.FONT:
                            ExcelFont font = structure as ExcelFont;
                            fonts.Add(font);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns null, not an empty list, when no fonts were collected; otherwise each font
        /// record becomes one Font in the same order.
        /// </summary>
        public List<Font> GetFonts()
        {
            if (fonts == null || fonts.Count == 0)
            {
                return null;
            }
            List<Font> result = new List<Font>();

            foreach (ExcelFont excelFont in fonts)
            {
                string fontName = excelFont.fontName.Text;
                // An empty name falls back to a fixed face chosen by the low byte of the current
                // culture's LCID. Only the value 0x11 gives a different name; 0x9 and every other
                // value give the same one.
                if (fontName.Length == 0)
                {
                    int lcid = System.Globalization.CultureInfo.CurrentCulture.LCID;
                    if ((lcid & 0xff) == 0x9)
                    {
                        fontName = "MS Sans Serif";
                    }
                    else if ((lcid & 0xff) == 0x11)
                    {
                        fontName = "‚l‚oSVbN";
                    }
                    else
                    {
                        fontName = "MS Sans Serif";
                    }
                }

                FontStyle style = FontStyle.Regular;

                // This face always comes out plain italic; the record's own italic, underline,
                // strikeout and weight flags are not applied.
                if (fontName.Equals("Monotype Corsiva"))
                {
                    style = FontStyle.Italic;
                }
                else
                {
                    // Weights above 400 count as bold, so 700 is bold and 400 stays regular. The
                    // flags are combined with OR over Regular, which has the value zero.
                    style = ( excelFont.Italic ? FontStyle.Italic : FontStyle.Regular)
                        | (excelFont.Strikeout ? FontStyle.Strikeout : FontStyle.Regular)
                        | (excelFont.Underline ? FontStyle.Underline : FontStyle.Regular)
                        | (excelFont.bls > 400 ? FontStyle.Bold : FontStyle.Regular);
                }
                // Clamps the height in the font record itself, so a height of 0 or less becomes 1
                // and stays changed after this call.
                if (excelFont.dyHeight < 1)
                {
                    excelFont.dyHeight = 1;
                }
                // The height is in twentieths of a point: 200 gives 10 points and a clamped 1
                // gives 0.05. The record's character set byte is passed as the GDI character set.
                Font font = new Font(fontName, excelFont.dyHeight / 20f, style, GraphicsUnit.Point, excelFont.bCharSet);

                result.Add(font);
            }
            return result;
        }

        public override void WriteRecords(JalneFenChartWriter chartWriter)
        {
            throw new Exception(PriraLioResource.resourceManager.GetString("PriraLio.MethodNotImplemented"));
        }
    }
}
