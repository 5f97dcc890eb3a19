using System;
using System.IO;
using System.ComponentModel;

namespace FarPoint.Excel
{
    /// <summary>
    /// Represents the worksheet properties
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class WsBool : IBiff8Structure
    {
        private bool showAutoBreaks;
        /// <summary>
        /// Whether page breaks are visible and adjustable in Page Break Preview.
        /// </summary>
        public bool fShowAutoBreaks
        {
            get { return showAutoBreaks; }
            set { showAutoBreaks = value; }
        }

        private bool dialog;
        /// <summary>
        /// Whether worksheet is a dialog sheet.
        /// </summary>
        public bool fDialog
        {
            get { return dialog; }
            set { dialog = value; }
        }

        private bool applyStyles;
        /// <summary>
        /// Whether outline styles are applied automatically when outlines are created.
        /// </summary>
        public bool fApplyStyles
        {
            get { return applyStyles; }
            set { applyStyles = value; }
        }


        private bool rowSumsBelow;
        /// <summary>
        /// Whether rows of outline summary data are to be displayed below detail data.
        /// </summary>
        public bool fRowSumsBelow
        {
            get { return rowSumsBelow; }
            set { rowSumsBelow = value; }
        }
        private bool colSumsRight;
        /// <summary>
        /// Whether columns of outline summary data are to be displayed to the right of detail data.
        /// </summary>
        public bool fColSumsRight
        {
            get { return colSumsRight; }
            set { colSumsRight = value; }
        }
        private bool fitToPage;
        /// <summary>
        /// Whether printer scales sheet by storing percentage scaling factor in the workbook Wsb.wScalePLV.
        /// </summary>
        public bool fFitToPage
        {
            get { return fitToPage; }
            set { fitToPage = value; }
        }
        private bool syncHoriz;
        /// <summary>
        /// Whether horizontal scrolling is synchronized.
        /// </summary>
        public bool fSyncHoriz
        {
            get { return syncHoriz; }
            set { syncHoriz = value; }
        }
        private bool syncVert;
        /// <summary>
        /// Whether vertical scrolling is synchronized.
        /// </summary>
        public bool fSyncVert
        {
            get { return syncVert; }
            set { syncVert = value; }
        }
        private bool altExprEval;
        /// <summary>
        /// Whether transition formula evaluation (2.2.3) is enabled.
        /// </summary>
        public bool fAltExprEval
        {
            get { return altExprEval; }
            set { altExprEval = value; }
        }
        private bool altFormulaEntry;
        /// <summary>
        /// Whether transition formula entry (2.2.3) is enabled.
        /// </summary>
        public bool fAltFormulaEntry
        {
            get { return altFormulaEntry; }
            set { altFormulaEntry = value; }
        }
        /// <summary>
        /// Reads worksheet properties data from the Excel file stream.
        /// </summary>
        /// <param name="reader">Binary reader to read worksheet properties data</param>
        public void Read(BinaryReader reader)
        {
            ushort value =reader.ReadUInt16();

            // Bits 0x0002, 0x0004, 0x0008, 0x0200, 0x0400 and 0x0800 have no property, so a read
            // followed by a write clears them. For example, 0x00C1 sets fShowAutoBreaks,
            // fRowSumsBelow and fColSumsRight.
            fShowAutoBreaks = ((value & 0x0001) == 0x0001);
            fDialog = ((value & 0x0010) == 0x0010);
            fApplyStyles = ((value & 0x0020) == 0x0020);
            fRowSumsBelow = ((value & 0x0040) == 0x0040);
            fColSumsRight = ((value & 0x0080) == 0x0080);
            fFitToPage = ((value & 0x0100) == 0x0100);
            fSyncHoriz = ((value & 0x1000) == 0x1000);
            fSyncVert = ((value & 0x2000) == 0x2000);
            fAltExprEval = ((value & 0x4000) == 0x4000);
            fAltFormulaEntry = ((value & 0x8000) == 0x8000);

        }
        /// <summary>
        /// Writes worksheet properties data to the Excel file stream.
        /// </summary>
        /// <param name="writer">Binary writer to writer worksheet properties data</param>
        public void Write(BinaryWriter writer)
        {
            // Each mask must match the one Read uses, or the flag moves to a different bit on the
            // next read.
            ushort value = 0;
            if (fShowAutoBreaks)
            {
                value |= 0x0001;
            }
            if (fDialog)
            {
                value |= 0x0010;
            }
            if (fApplyStyles)
            {
                value |= 0x0020;
            }
            if (fRowSumsBelow)
            {
                value |= 0x0040;
            }
            if (fColSumsRight)
            {
                value |= 0x0080;
            }
            if (fFitToPage)
            {
                value |= 0x0100;
            }
            if (fSyncHoriz)
            {
                value |= 0x1000;
            }
            if (fSyncVert)
            {
                value |= 0x2000;
            }
            if (fAltExprEval)
            {
                value |= 0x4000;
            }
            if (fAltFormulaEntry)
            {
                value |= 0x8000;
            }
            writer.Write(value);
        }
        /// <summary>
        /// Gets the record type of BOOL.
        /// </summary>
        public BiffRec Type
        {
            get { return BiffRec.WSBOOL; }
        }
        /// <summary>
        /// Gets the size of BOOL in Excel file.
        /// </summary>
        public int Size
        {
            get
            {
                // The whole record is one 16-bit flag word.
                return 2;
            }
        }
    }


    /// <summary>
    /// Represents the record that stores a BIFF8 sheet substream, chart, or macro.
    /// </summary>
    [System.CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class BoundSheet8:IBiff8Structure,ICloneable
    {
        private uint plyPosition;
        /// <summary>
        /// Stream postion of the BOF record.
        /// </summary>
        public uint lbPlyPos
        {
            get { return plyPosition; }
            set { plyPosition = value; }
        }
        private byte hiddenState;
        /// <summary>
        /// Sheet visibility state(BundleSheetState).
        /// </summary>
        public byte hsState
        {
            get { return hiddenState; }
            set { hiddenState = value; }
        }
        private byte sheetType;
        /// <summary>
        /// Type of sheet(BundleSheetType).
        /// </summary>
        public byte SheetType
        {
            get { return sheetType; }
            set { sheetType = value; }
        }
        private ShortXLUnicodeString sheetName;
        /// <summary>
        /// Sheet name.
        /// </summary>
        public ShortXLUnicodeString stName
        {
            get { return sheetName; }
            set { sheetName = value; }
        }
        /// <summary>
        /// Reads BoundSheet data from the Excel file stream.
        /// </summary>
        /// <param name="reader">Binary reader to read data</param>
        public void Read(BinaryReader reader)
        {
            lbPlyPos = reader.ReadUInt32();
            // Only the low two bits hold the visibility. The upper six are cleared here and so are
            // written back as zero.
            hsState = (byte)(reader.ReadByte() & 0x03);
            // The type byte is kept whole, unlike the visibility byte.
            SheetType = reader.ReadByte();
            stName=new ShortXLUnicodeString();
            stName.Read(reader);
        }

        /// <summary>
        /// Writes BoundSheet data to the Excel file stream.
        /// </summary>
        /// <param name="writer">Binary writer to write BoundSheet data</param>
        public void Write(BinaryWriter writer)
        {
            // Written as stored, since nothing here recomputes the offset. It must already point
            // at the sheet's BOF record when this record is written.
            writer.Write(lbPlyPos);
            writer.Write(hsState);
            writer.Write(SheetType);
            stName.Write(writer);
        }
        /// <summary>
        /// Gets the record type of BOUNDSHEET.
        /// </summary>
        public BiffRec Type
        {
            get { return BiffRec.BUNDLESHEET; }
        }
        /// <summary>
        /// Gets the size of BOUNDSHEET in Excel file.
        /// </summary>
        public int Size
        {
            // 4 bytes for lbPlyPos and one each for hsState and SheetType, followed by the name.
            get { return 6+stName.Size; }
        }
        /// <summary>
        /// Clones BoundSheets.
        /// </summary>
        /// <returns>A BoundSheet object that is a clone of this BoundSheet object.</returns>
        public object Clone()
        {
            // MemberwiseClone copies the value fields but shares the name reference, so the copy's
            // name is replaced with the result of stName.Clone(). A null stName throws
            // NullReferenceException here, as it does in Write and Size.
            BoundSheet8 sheet = (BoundSheet8)MemberwiseClone();
            sheet.stName = (ShortXLUnicodeString)stName.Clone();
            return sheet;
        }
    }
}
