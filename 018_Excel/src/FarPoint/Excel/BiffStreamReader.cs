using System;
using System.IO;

namespace FarPoint.Excel
{
    /// <summary>
    /// Reads a workbook stream as BiffReader does and keeps the records it reads in a BiffWorkbook:
    /// the workbook globals, and for each sheet its kind and records (NAME, EXTERNSHEET, SUPBOOK and
    /// OBJ records as their structures, the others as they stand), together with the control
    /// streams of the file. A save with document caching writes from them what the host does not
    /// give again.
    /// </summary>
    internal class BiffStreamReader : BiffReader
    {
        /// <summary>The substream depth of the record being kept (an embedded chart nests in its sheet).</summary>
        private int depth;

        public BiffStreamReader(JalneFenBiffRead biffRead, Stream stream)
            : base(biffRead, stream)
        {
            Workbook = new BiffWorkbook();
        }

        /// <summary>The records read.</summary>
        internal BiffWorkbook Workbook { get; private set; }

        /// <summary>
        /// Keeps a record of a substream (what stands outside one, before the first BOF or after an
        /// EOF, is not a record of the workbook): a BOF at the top level after the globals opens the
        /// block of the next sheet, of the kind its BOF names.
        /// </summary>
        protected override void KeepRecord(Biff biff, byte[] data)
        {
            if (depth == 0 && biff.recType != BiffRec.BOF)
                return;
            if (biff.recType == BiffRec.BOF && depth++ == 0 && Workbook.Records.Count > 0)
            {
                Workbook.SheetBlocks.Add(new BiffSheetRecords());
                ushort kind = BitConverter.ToUInt16(data, 2);
                Workbook.SheetKinds.Add(kind == 0x0020 ? SheetKind.Chart : kind == 0x0040 ? SheetKind.MacroSheet : SheetKind.Worksheet);
            }
            else if (biff.recType == BiffRec.EOF)
                depth--;
            byte[] bytes = new byte[biff.dataLen];
            Array.Copy(data, bytes, biff.dataLen);
            IBiff8Structure record;
            switch (biff.recType)
            {
                case BiffRec.NAME:
                    record = new Lbl();
                    break;
                case BiffRec.EXTERNSHEET:
                    record = new ExternSheet();
                    break;
                case BiffRec.SUPBOOK:
                    record = new SupBookBiff8Structure();
                    break;
                case BiffRec.OBJ:
                    record = new OBJ(biff.dataLen);
                    break;
                default:
                    record = new UndefinedBiff8Structure(biff.dataLen, biff.recType);
                    break;
            }
            using (BinaryReader reader = new BinaryReader(new MemoryStream(bytes)))
                record.Read(reader);
            if (Workbook.SheetBlocks.Count == 0)
                Workbook.Records.Add(record);
            else
                Workbook.SheetBlocks[Workbook.SheetBlocks.Count - 1].Structures.Add(record);
        }

        /// <summary>
        /// Reads the ActiveX controls stream and the control data stream of the file into the
        /// records, for a save to write them again.
        /// </summary>
        internal void ReadControlStreams(Stream activeX, Stream controlData)
        {
            Workbook.ActiveXStream = ReadAll(activeX);
            Workbook.ControlDataStream = ReadAll(controlData);
        }

        private static byte[] ReadAll(Stream stream)
        {
            MemoryStream copy = new MemoryStream();
            stream.Position = 0;
            stream.CopyTo(copy);
            return copy.ToArray();
        }
    }
}
