/*
 * Reads the page-setup block of a chart sheet into child items: header, footer, centering, four
 * margins, printer settings and setup. ReadChart later pushes their values to the workbook reader
 * for the sheet at SheetIndex, except on embedded chart sheets. WriteRecords appends a fixed
 * default set instead of reading any sheet values. The list constructor parses at once and keeps
 * the count consumed; the other constructor starts empty for writing.
 */
using FarPoint.Excel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

internal class PageSetupRecords : ChartRecordBase
{
    public PageSetupRecords(ChartContainer rec, List<IBiff8Structure> rst, int index)
        : base(rec, rst, index)
    {
        this.consumedCount = ReadRecords(rst, index);
    }

    public PageSetupRecords(ChartContainer rec)
        : base(rec)
    {
    }

    /// <summary>
    /// Each record type is optional but is matched only in this fixed order: HEADER, FOOTER,
    /// HCENTER, VCENTER, LEFTMARGIN, RIGHTMARGIN, TOPMARGIN, BOTTOMMARGIN, PLS, SETUP. Matching
    /// never goes back, so an entry out of this order ends the block. For example, HEADER, FOOTER,
    /// SETUP returns 3. HEADER, VCENTER, HCENTER returns 2 and leaves HCENTER unconsumed.
    /// </summary>
    protected override int ReadRecords(List<IBiff8Structure> rst, int index)
    {
        int num = 0;
        if (index >= rst.Count)
        {
            return num;
        }
        BinaryReader getReader = null;
        UndefinedBiff8Structure structure = (UndefinedBiff8Structure) rst[index];
        // Every entry checked here is cast to UndefinedBiff8Structure, and each record's Read
        // parses its Bytes.
        if (structure.Type == BiffRec.HEADER)
        {
            // A zero-length HEADER is counted but gets no child, so ReadChart sets no header
            // string for the sheet.
            if (structure.Size > 0)
            {
                Header s = new Header();
                getReader = new BinaryReader(new MemoryStream(structure.Bytes));
                s.Read(getReader);
                this.Children.Add(this.WrapRecord(s));
            }
            num++;
            structure = (UndefinedBiff8Structure) rst[index + num];
        }
        if (structure.Type == BiffRec.FOOTER)
        {
            // As with HEADER, an empty FOOTER is stepped over without adding a child.
            if (structure.Size > 0)
            {
                Footer footer = new Footer();
                getReader = new BinaryReader(new MemoryStream(structure.Bytes));
                footer.Read(getReader);
                this.Children.Add(this.WrapRecord(footer));
            }
            num++;
            structure = (UndefinedBiff8Structure) rst[index + num];
        }
        if (structure.Type == BiffRec.HCENTER)
        {
            HCenter center = new HCenter();
            getReader = new BinaryReader(new MemoryStream(structure.Bytes));
            center.Read(getReader);
            this.Children.Add(this.WrapRecord(center));
            num++;
            structure = (UndefinedBiff8Structure) rst[index + num];
        }
        if (structure.Type == BiffRec.VCENTER)
        {
            VCenter s = new VCenter();
            getReader = new BinaryReader(new MemoryStream(structure.Bytes));
            s.Read(getReader);
            this.Children.Add(this.WrapRecord(s));
            num++;
            structure = (UndefinedBiff8Structure) rst[index + num];
        }
        if (structure.Type == BiffRec.LEFTMARGIN)
        {
            LeftMargin margin = new LeftMargin();
            getReader = new BinaryReader(new MemoryStream(structure.Bytes));
            margin.Read(getReader);
            this.Children.Add(this.WrapRecord(margin));
            num++;
            structure = (UndefinedBiff8Structure) rst[index + num];
        }
        if (structure.Type == BiffRec.RIGHTMARGIN)
        {
            RightMargin margin2 = new RightMargin();
            getReader = new BinaryReader(new MemoryStream(structure.Bytes));
            margin2.Read(getReader);
            this.Children.Add(this.WrapRecord(margin2));
            num++;
            structure = (UndefinedBiff8Structure) rst[index + num];
        }
        if (structure.Type == BiffRec.TOPMARGIN)
        {
            TopMargin margin3 = new TopMargin();
            getReader = new BinaryReader(new MemoryStream(structure.Bytes));
            margin3.Read(getReader);
            this.Children.Add(this.WrapRecord(margin3));
            num++;
            structure = (UndefinedBiff8Structure) rst[index + num];
        }
        if (structure.Type == BiffRec.BOTTOMMARGIN)
        {
            BottomMargin margin4 = new BottomMargin();
            getReader = new BinaryReader(new MemoryStream(structure.Bytes));
            margin4.Read(getReader);
            this.Children.Add(this.WrapRecord(margin4));
            num++;
            structure = (UndefinedBiff8Structure) rst[index + num];
        }
        // The count steps over PLS and every CONTINUE entry directly after it, so the SETUP check
        // sees the entry that follows them.
        if (structure.Type == BiffRec.PLS)
        {
            Pls s = new Pls(structure.Size);
            getReader = new BinaryReader(new MemoryStream(structure.Bytes));
            s.Read(getReader);
            num++;
            structure = (UndefinedBiff8Structure) rst[index + num];
            while (structure.Type == BiffRec.CONTINUE)
            {
                num++;
                structure = (UndefinedBiff8Structure) rst[index + num];
            }
        }
        // SETUP is the last record taken, and the entry after it is not examined.
        if (structure.Type == BiffRec.SETUP)
        {
            Setup setup = new Setup();
            getReader = new BinaryReader(new MemoryStream(structure.Bytes));
            setup.Read(getReader);
            this.Children.Add(this.WrapRecord(setup));
            num++;
        }
        if (getReader != null)
        {
            getReader.Close();
        }
        return num;
    }

    /// <summary>
    /// Pushes each child's value to rec.BiffRead for this sheet, chosen by record type. Any other
    /// type is ignored. Margins are passed as their Inches value.
    /// </summary>
    public override void ReadChart(JalneFenChartReader rec)
    {
        if (this.ChartSheetKind == ChartSheetType.EmbeddedChartSheet)
        {
            return;
        }
        // Only ChartRecordItem children carry a structure, so other child kinds are passed over.
        foreach (ChartItem child in this.Children)
        {
            if (child is ChartRecordItem)
            {
                ChartRecordItem childRecord = child as ChartRecordItem;
                IBiff8Structure record = childRecord.Structure;
                switch (record.Type)
                {
                    case BiffRec.HEADER:
                        {
                            Header header = record as Header;
                            // Header and footer text reach the workbook as strings, keyed by this
                            // container's SheetIndex.
                            rec.BiffRead.ExcelSetHeader(this.SheetIndex, header.HeaderString);
                        }
                        break;
                    case BiffRec.FOOTER:
                        {
                            Footer footer = record as Footer;
                            rec.BiffRead.ExcelSetFooter(this.SheetIndex, footer.FooterString);
                        }
                        break;
                    case BiffRec.HCENTER:
                        {
                            HCenter center = record as HCenter;
                            rec.BiffRead.ExcelSetHCenter(this.SheetIndex, center.hcenter);
                        }
                        break;
                    case BiffRec.VCENTER:
                        {
                            VCenter center2 = record as VCenter;
                            rec.BiffRead.ExcelSetVCenter(this.SheetIndex, center2.vcenter);
                        }
                        break;
                    case BiffRec.LEFTMARGIN:
                        {
                            LeftMargin margin = record as LeftMargin;
                            rec.BiffRead.ExcelSetLeftMargin(this.SheetIndex, margin.Inches);
                        }
                        break;
                    case BiffRec.RIGHTMARGIN:
                        {
                            RightMargin margin2 = record as RightMargin;
                            rec.BiffRead.ExcelSetRightMargin(this.SheetIndex, margin2.Inches);
                        }
                        break;
                    case BiffRec.TOPMARGIN:
                        {
                            TopMargin margin3 = record as TopMargin;
                            rec.BiffRead.ExcelSetTopMargin(this.SheetIndex, margin3.Inches);
                        }
                        break;
                    case BiffRec.BOTTOMMARGIN:
                        {
                            BottomMargin margin4 = record as BottomMargin;
                            rec.BiffRead.ExcelSetBottomMargin(this.SheetIndex, margin4.Inches);
                        }
                        break;
                    case BiffRec.SETUP:
                        {
                            Setup setup = record as Setup;
                            // Passes the Setup fields through in one call, and the final argument
                            // is always false here.
                            rec.BiffRead.ExcelSetPageSetup(this.SheetIndex, setup.paperSize, setup.scale, setup.pageStart, setup.fitWidth, setup.fitHeight, setup.leftToRight, setup.isPortrait, setup.noPls, setup.noColor, setup.draft, setup.notes, setup.noOrient, setup.usePage, setup.endNote, setup.iRes, setup.iVRes, setup.numHdr, setup.numFtr, setup.copies, false);
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Builds the block for writing by appending default Header, Footer, HCenter and VCenter
    /// records and then a Setup, in that order. No margin records are added, and rec is only passed
    /// on.
    /// </summary>
    public override void WriteRecords(JalneFenChartWriter rec)
    {
        Header header = new Header();
        this.Children.Add(this.WrapRecord(header));
        Footer footer = new Footer();
        this.Children.Add(this.WrapRecord(footer));
        HCenter s = new HCenter();
        this.Children.Add(this.WrapRecord(s));
        VCenter center2 = new VCenter();
        this.Children.Add(this.WrapRecord(center2));
        this.AddDefaultSetup(rec);
    }

    /// <summary>
    /// Only scale, pageStart, fitWidth, fitHeight and noPls are set. Every other Setup field keeps
    /// whatever value the Setup constructor gives it.
    /// </summary>
    private void AddDefaultSetup(JalneFenChartWriter rec)
    {
        Setup s = new Setup();
        s.scale = 18;
        s.pageStart = 1;
        s.fitWidth = 1;
        s.fitHeight = 1;
        s.noPls = true;
        this.Children.Add(this.WrapRecord(s));
    }
}
