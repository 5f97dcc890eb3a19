/*
 * Writes one worksheet's cell area as BIFF records, writes its SELECTION records, and holds two
 * helpers that reshape parallel block arrays. WriteCells takes cell coordinates from Host. Outside
 * the SpreadWin product it also takes parallel value, formula and style lists. It merges and
 * gap-fills column blocks into COLINFO records and grows the sorted row list so every cell's row
 * has a block. It then emits the autofilter, DIMENSIONS, ROW and one record per cell. Host style
 * indexes are remapped the same way wherever they are remapped: -1 becomes 15 and any other value
 * gains 21. In MergeIdenticalBlocks and ExpandRangeBlocks, rw and cl hold two entries per block
 * and the four list arrays hold one entry each; both helpers replace all six arrays through ref.
 */
using System;
using GrapeCity.Spreadsheet;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using System.Globalization;

namespace FarPoint.Excel
{
    partial class BiffWriter
    {
        #region WriteCells
        /// <summary>
        /// Emits COLINFO, the autofilter, DIMENSIONS, ROW and per-cell records for sheet nPage into ms, in that
        /// order. rgwrData must be sorted by row (_first), because the lookup below only walks
        /// forward. Both lists are cleared before returning, so callers can't reuse them.
        /// </summary>
        internal bool WriteCells(short nPage, MemoryStream ms, ArrayList rgwrData, ArrayList rgwcData, ExcelSaveFlags SaveFlags)
        {
            // coords, celldata, formdata and extdata are parallel lists: entry i of each describes
            // the same cell, so they must stay aligned by index.
            ArrayList coords = new ArrayList();
            ArrayList celldata = new ArrayList();
            ArrayList formdata = new ArrayList();
            ArrayList extdata = new ArrayList();

            // A single header object is reused for every record; RecordType and Length are
            // overwritten before each WriteRecordTo call.
            BiffRecordHeader cv = new BiffRecordHeader();
            int numRows = 0;
            short colOptions = 0;
            RowBlock rowdata = null;
            RowBlock wrdataCur;

            int cwrdata = rgwrData.Count;
            short cwcdata = (short)rgwcData.Count;

            int windex;
            short currentIndex = 0;
            RowBlock currentcol;
            RowBlock nextcol;
            RowBlock defaultcol = null;
            short newHeight;
            short errCode = 0;
            int maxCol = 0;
            int i;

            // In native mode values, formulas and style indexes travel inside TriCoordCellData
            // items in coords, so only coords is requested from Host.
            bool isNativeSupport = (Host is ISupportedProduct && ((ISupportedProduct)Host).Product == SupportedProduct.SpreadWin);

            // セルの情報を取得
            if (isNativeSupport)
            {
                Host.ExcelGetCellInfo(nPage, coords, null, null, null);
            }
            else
            {
                // In this mode Host fills all four lists, and the cell loop below reads celldata,
                // formdata and extdata by the same index i as coords.
                Host.ExcelGetCellInfo(nPage, coords, celldata, formdata, extdata);
            }


            // numRows counts cell coordinates, not rows; both later loops use it as the number of
            // cells.
            numRows = coords.Count;
                        
            // Finds the highest column used by any cell, including coordinates with a negative
            // row, which the record loops skip.
            for (i = 0; i < coords.Count; i++)
            {
                TriCoord c = (TriCoord)coords[i];
                if (c.Col > maxCol)
                    maxCol = c.Col;
            }

            // _last on a row block is one past its last column, so every existing row is widened
            // to maxCol + 1; for example maxCol 7 gives _last 8.
            for (i = 0; i < rgwrData.Count; i++)
            {
                RowBlock r = (RowBlock)rgwrData[i];
                if (r._last < maxCol + 1)
                {
                    r._last = (ushort)(maxCol + 1);
                }
            }


            // Column blocks, the autofilter, outline bits and host style indexes are only written
            // when SkipDefinedNames is false.
            if (!SkipDefinedNames)
            {

                //Aggregate col info
                //take default width col out of the list
                if (cwcdata > 0 && ((RowBlock)rgwcData[0]).IsDefaultWidthCol)
                {
                    defaultcol = (RowBlock)rgwcData[0];
                    rgwcData.RemoveAt(0);
                    cwcdata--;
                }

                // Merges runs of adjacent column blocks with equal attributes. currentIndex is the
                // block being grown and windex the candidate after it; removals step windex back
                // so the next block is not skipped.
                for (windex = 1; windex < cwcdata; windex++)
                {
                    currentcol = (RowBlock)rgwcData[currentIndex];
                    nextcol = (RowBlock)rgwcData[windex];
                    // A default-width block found later in the list replaces any earlier one, and
                    // is removed so it never reaches COLINFO.
                    if (nextcol.IsDefaultWidthCol)
                    {
                        defaultcol = (RowBlock)rgwcData[windex];
                        rgwcData.RemoveAt(windex);
                        cwcdata--;
                        windex--;

                    }
                    else if (currentcol._last + 1 == nextcol._first //are adjacent
                         && currentcol._isZeroSize == nextcol._isZeroSize
                         && currentcol.StyleIndex == nextcol.StyleIndex
                         && currentcol._size == nextcol._size
                         && currentcol._level == nextcol._level
                         && currentcol._isHidden == nextcol._isHidden)
                    {

                        currentcol._last = nextcol._last;

                        // Once a merged block ends at column 255 it is extended to 256 and every
                        // later block is dropped, so one block covers the rest of the columns and
                        // the loop stops.
                        if (currentcol._last == 255) //there can't be e.g. cols 255-255 & 256-256
                        {
                            currentcol._last++;
                            rgwcData.RemoveRange(windex, rgwcData.Count - windex);
                            cwcdata = (short)rgwcData.Count;
                            break;
                        }
                        else
                        {
                            rgwcData.RemoveAt(windex);
                            windex--;
                            cwcdata--;
                        }
                    }
                    else //not equal
                    {
                        // Attributes differ, so the candidate becomes the new block to grow.
                        currentIndex = (short)windex;
                    }
                }

                // Fill the gaps between cols with the default width col
                if (defaultcol != null)
                {
                    int nextFirst = 0;
                    for (windex = 0; windex < cwcdata; windex++)
                    {
                        RowBlock col = (RowBlock)rgwcData[windex];
                        // After an Insert the current block shifts to windex + 1, which the loop
                        // visits next; by then nextFirst is past it, so it adds no second gap.
                        if (col._first > nextFirst)
                        {
                            RowBlock gap = new RowBlock();
                            gap._first = (ushort)nextFirst;
                            gap._last = (ushort)(col._first - 1);
                            gap._isZeroSize = defaultcol._isZeroSize;
                            gap._size = defaultcol._size;
                            gap.StyleIndex = defaultcol.StyleIndex;
                            gap._level = defaultcol._level;
                            gap._isCollapsed = defaultcol._isCollapsed;
                            rgwcData.Insert(windex, gap);
                            cwcdata++;
                        }
                        // nextFirst tracks the first column not yet covered by any block.
                        nextFirst = col._last + 1;
                    }
                    // The tail block is skipped only when coverage stops exactly at 255; it spans
                    // to ColumnLimit.
                    if (nextFirst != 255)
                    {
                        RowBlock tail = new RowBlock();
                        tail._first = (ushort)nextFirst;
                        tail._last = ColumnLimit;
                        tail._isZeroSize = defaultcol._isZeroSize;
                        tail._size = defaultcol._size;
                        tail.StyleIndex = defaultcol.StyleIndex;
                        tail._level = defaultcol._level;
                        tail._isCollapsed = defaultcol._isCollapsed;
                        rgwcData.Add(tail);
                        cwcdata++;
                    }
                }

                // Set style index of each col
                short colIndex = 0;
                // The remap runs after merging and gap filling, so the gap blocks copied from
                // defaultcol are remapped too. Example: StyleIndex 3 becomes 24.
                for (colIndex = 0; colIndex < cwcdata; colIndex++)
                {
                    if (((RowBlock)rgwcData[colIndex]).StyleIndex == -1)
                    {
                        ((RowBlock)rgwcData[colIndex]).StyleIndex = 15;
                    }
                    else
                    {
                        ((RowBlock)rgwcData[colIndex]).StyleIndex += 21;
                    }
                }

                // Emits one COLINFO record per remaining block; the list is sorted by column, as
                // merging and gap filling need it to be.
                for (windex = 0; windex < cwcdata; windex++)
                {
                    currentcol = (RowBlock)rgwcData[windex];
                    short attr;


                    // Bit 0 of attr is set for a block that is either zero-sized or hidden.
                    if (!currentcol._isZeroSize && !currentcol._isHidden)
                    {
                        attr = 0;
                    }
                    else
                    {
                        attr = 1;
                    }


                    // newHeight holds the block width in columnWidthUnit steps. Bit 1 is set
                    // whenever it differs from defaultColumnWidth; the outline level goes in the
                    // high byte, and collapsed adds 0x1000.
                    newHeight = (short)(currentcol._size / columnWidthUnit);

                    if (newHeight != defaultColumnWidth)
                    {
                        attr |= 2;
                    }

                    //Outline column flag
                    attr |= (short)(currentcol._level << 8);

                    //Outline column is collapsed flag
                    attr |= (short)((currentcol._isCollapsed ? 0x10 : 0) << 8);

                    // The 12-byte body is six 16-bit fields: first column, last column, width,
                    // style index, options and a final constant 2.
                    cv.RecordType = BiffRec.COLINFO;
                    cv.Length = 12;
                    BiffWriter2.WriteRecordTo(cv, ms);

                    BiffWriter2.WriteUInt16To(currentcol._first, ms);
                    BiffWriter2.WriteUInt16To(currentcol._last, ms);
                    // The width is scaled by 256 per columnWidthUnit; for example _size 64 with
                    // columnWidthUnit 8 writes 2048.
                    BiffWriter2.WriteUInt16To((ushort)(currentcol._size * 256 / columnWidthUnit), ms);
                    BiffWriter2.WriteInt16To(currentcol.StyleIndex, ms);
                    BiffWriter2.WriteInt16To(attr, ms);
                    BiffWriter2.WriteInt16To(2, ms);
                }

            }


            // Remaps row style indexes before new blocks are added below, so only blocks that came
            // from the caller are shifted. With SkipDefinedNames every row is forced to style 15
            // and not zero-size.
            for (windex = 0; windex < cwrdata; windex++)
            {
                wrdataCur = (RowBlock)rgwrData[windex];

                if (!SkipDefinedNames)
                {
                    if (wrdataCur.StyleIndex == -1)
                    {
                        wrdataCur.StyleIndex = 15;
                    }
                    else
                    {
                        wrdataCur.StyleIndex += 21;
                    }
                }
                else
                {
                    wrdataCur.StyleIndex = 15;
                    wrdataCur._isZeroSize = false;
                }
            }

            //get row information
            int ind = 0;
            bool Find;

            // Makes sure each cell's row has a row block, keeping rgwrData sorted by _first. ind
            // is carried over between cells, so forward-sorted coordinates need no rescan.
            for (int cell = 0; cell < numRows; cell++)
            {
                TriCoord coord = (TriCoord)coords[cell];

                Find = true;
                int num = -1;
                if (coord.Col >= 0 && coord.Row >= 0)
                {
                    // The count is reread for each cell because earlier cells may have inserted
                    // blocks.
                    cwrdata = rgwrData.Count;

                    if (cwrdata == 0)
                    {
                        Find = false;
                    }
                    else
                        if (coord.Row != ((RowBlock)rgwrData[ind])._first)
                        {
                            // The walk only moves forward, so a cell above the current block sends
                            // it back to the start of the list.
                            if (coord.Row < ((RowBlock)rgwrData[ind])._first)
                            {
                                ind = 0;
                            }
                            // Stops at the first block whose row is not below the cell's row.
                            while (ind < cwrdata && coord.Row > ((RowBlock)rgwrData[ind])._first)
                            {
                                ind++;
                            }

                            // Walking off the end means the row is past every block, so a new
                            // block is appended (num stays -1).
                            if (ind == cwrdata)
                            {
                                Find = false;
                            }
                            else if (coord.Row < ((RowBlock)rgwrData[ind])._first)
                            {
                                // The walk stopped on a later row, so a new block is inserted at
                                // ind to keep the order. Example: blocks for rows 2, 5, 9 and a
                                // cell in row 7 insert at index 2.
                                Find = false;
                                num = ind;
                            }
                        }

                    if (Find)
                    {
                        // An existing row block grows to take in the cell. It either lowers its
                        // first column or raises _last to the cell's column + 1, whichever applies
                        // first.
                        if (((RowBlock)(rgwrData[ind]))._colFirst > coord.Col)
                        {
                            //change it to the lowest col
                            ((RowBlock)(rgwrData[ind]))._colFirst = (ushort)coord.Col;
                        }
                        else if (((RowBlock)rgwrData[ind])._last < coord.Col + 1)
                        {
                            ((RowBlock)(rgwrData[ind]))._last = (ushort)(coord.Col + 1);
                        }
                    }
                    else
                    {
                        // New row blocks span just this cell, from coord.Col to coord.Col + 1.
                        // They take defaultColumnFormat as their height and are flagged
                        // default-style with the non-default bit.
                        rowdata = new RowBlock();
                        rowdata._first = (ushort)coord.Row;
                        rowdata._colFirst = (ushort)coord.Col;
                        rowdata._last = (ushort)(coord.Col + 1);
                        rowdata._size = (ushort)this.defaultColumnFormat;
                        rowdata._isDefaultStyle = true;
                        rowdata._isNonDefaultDyZero = true;

                        if (num == -1)
                        {
                            rgwrData.Add(rowdata);
                        }
                        else
                        {
                            rgwrData.Insert(num, rowdata);
                        }
                    }
                }
            }

            // The autofilter of the sheet stands between its columns and its dimensions.
            if (!SkipDefinedNames)
                WriteAutoFilter(nPage, ms);

            // Writes dimension record.
            cv.RecordType = BiffRec.DIMENSIONS;
            cv.Length = 14;

            // Because rgwrData is sorted, the last block has the highest row; for example a last
            // row of 41 gives lastRow 42, and no rows gives 0.
            int lastRow = 0;
            if (rgwrData.Count > 0)
            {
                lastRow = ((RowBlock)(rgwrData[rgwrData.Count - 1]))._first + 1;
            }
            WriteDimensionRecord(cv, ms, nPage, lastRow);

            cwrdata = rgwrData.Count;


            // Writes one 16-byte ROW record per block. The body is row, first column,
            // one-past-last column, height, two zero words, options and style index.
            for (windex = 0; windex < cwrdata; windex++)
            {
                wrdataCur = (RowBlock)rgwrData[windex];
                cv.RecordType = BiffRec.ROW;
                cv.Length = 16;
                BiffWriter2.WriteRecordTo(cv, ms);

                // A zero-size row's options are built in layers: the height bit from SaveFlags
                // (0x40 only when AutoRowHeight is absent), then 0x120 outside native mode, then
                // outline, collapsed and hidden bits.
                if (wrdataCur._isZeroSize)
                {
                    if (!SkipDefinedNames || isNativeSupport)
                    {
                        if ((SaveFlags & ExcelSaveFlags.AutoRowHeight) == ExcelSaveFlags.AutoRowHeight)
                        {
                            colOptions = 0x0;
                        }
                        else
                        {
                            colOptions = 0x40;
                        }
                    }

                    if (!isNativeSupport)
                    {
                        colOptions |= 0x120;

                    }

                    if (!SkipDefinedNames)
                    {
                        colOptions |= wrdataCur._level; //set outline level
                        colOptions |= (wrdataCur._isCollapsed ? (short)0x10 : (short)0x0); // set collapsed bit
                        colOptions |= (wrdataCur._isHidden || wrdataCur._isZeroSize ? (short)0x20 : (short)0x0);  //set hidden bit

                        // Bit 8 (0x100) is set on every row written through this branch or the
                        // next one.
                        colOptions |= (1 << 8);
                    }

                    BiffWriter2.WriteUInt16To(wrdataCur._first, ms);
                    BiffWriter2.WriteUInt16To(wrdataCur._colFirst, ms);
                    BiffWriter2.WriteUInt16To(wrdataCur._last, ms);
                    BiffWriter2.WriteUInt16To(wrdataCur._size, ms);
                    BiffWriter2.WriteInt16To(0, ms);
                    BiffWriter2.WriteInt16To(0, ms);

                    // Bit 0x80 is added only for a row whose style was remapped away from 15 and
                    // that is not marked default-style; for example StyleIndex 24 with
                    // _isDefaultStyle false.
                    if (wrdataCur.StyleIndex != 15 && !wrdataCur._isDefaultStyle)
                    {
                        colOptions |= 0x80; //EF2 bit
                    }
                    if (wrdataCur._isNonDefaultDyZero)
                    {
                        colOptions |= (1 << 8);
                    }

                }
                else if (!SkipDefinedNames)
                {
                    // Visible rows outside SkipDefinedNames follow the same bit layout, but only
                    // the hidden flag sets 0x20.
                    if ((SaveFlags & ExcelSaveFlags.AutoRowHeight) != ExcelSaveFlags.AutoRowHeight)
                    {
                        colOptions = 0x40;  
                    }
                    else
                    {
                        colOptions = 0x0;
                    }
                    colOptions |= wrdataCur._level;
                    colOptions |= wrdataCur._isCollapsed ? (short)0x10 : (short)0x0;
                    colOptions |= (wrdataCur._isHidden ? (short)0x20 : (short)0x0);
                    colOptions |= 1 << 8;

                    BiffWriter2.WriteUInt16To(wrdataCur._first, ms);
                    BiffWriter2.WriteUInt16To(wrdataCur._colFirst, ms);
                    BiffWriter2.WriteUInt16To(wrdataCur._last, ms);
                    BiffWriter2.WriteUInt16To(wrdataCur._size, ms);
                    BiffWriter2.WriteInt16To(0, ms);
                    BiffWriter2.WriteInt16To(0, ms);

                    if (wrdataCur.StyleIndex != 15 && !wrdataCur._isDefaultStyle)
                    {
                        colOptions |= 0x80; //EF2 bit
                    }
                    if (wrdataCur._isNonDefaultDyZero)
                    {
                        colOptions |= 1 << 8;
                    }
                } 
                else
                {
                    // With SkipDefinedNames, rows are written with defaultColumnFormat as height,
                    // no options and style 15, dropping any host formatting.
                    BiffWriter2.WriteUInt16To(wrdataCur._first, ms);
                    BiffWriter2.WriteUInt16To(wrdataCur._colFirst, ms);
                    BiffWriter2.WriteUInt16To(wrdataCur._last, ms);
                    BiffWriter2.WriteInt16To(defaultColumnFormat, ms);
                    BiffWriter2.WriteInt16To(0, ms);
                    BiffWriter2.WriteInt16To(0, ms);
                    colOptions = 0x0;
                    wrdataCur.StyleIndex = 15;
                }
                // The options and style index close every ROW record, whichever branch built it.
                BiffWriter2.WriteInt16To(colOptions, ms);
                BiffWriter2.WriteInt16To(wrdataCur.StyleIndex, ms);

            }


            // Unless NoFormulas is set, a cell with a formula is written as FORMULA with a cached
            // value; otherwise only its value is written.
            bool isFormula = !((SaveFlags & ExcelSaveFlags.NoFormulas) == ExcelSaveFlags.NoFormulas);


            //write out cell itbl and fval
            for (i = 0; i < numRows; i++)
            {

                // Cells with a negative row or column were given no row block and are skipped here
                // too.
                if (!(((TriCoord)coords[i]).Row < 0 || ((TriCoord)coords[i]).Col < 0))
                {
                    TriCoordCellData nativeCellData = coords[i] as TriCoordCellData;
                    bool isNativeData = isNativeSupport && nativeCellData != null;
                    object value = isNativeData ? nativeCellData.Value : celldata[i];
                    // The style index comes from TriCoordCellData in native mode, otherwise from
                    // extdata; a null entry counts as -1 and so becomes 15.
                    short itbl = isNativeData ? nativeCellData.StyleIndex : (extdata[i] != null ? (short)extdata[i] : (short)-1);
                    object form = isNativeData ? nativeCellData.Formula : formdata[i];

                    if (itbl == -1)
                    {
                        itbl = 15;
                    }
                    else
                    {
                        itbl += 21;
                    }


                    try
                    {
                        if (isFormula && form != null)
                        {
                            bool isBlank = false;
                            // Host returns the parsed token bytes in result[0] and, optionally,
                            // extra bytes in result[1].
                            ArrayList result = Host.ExcelGetCellFormula(nPage, ((TriCoord)coords[i]).Row, ((TriCoord)coords[i]).Col, form);

                            cv.RecordType = BiffRec.FORMULA;
                            // 22 bytes of fixed fields: row 2, column 2, style 2, cached value 8,
                            // flags 2, a 4-byte zero field and token length 2. The token and extra
                            // bytes are added after them.
                            cv.Length = (ushort)(22 + ((byte[])result[0]).Length);
                            if (result.Count > 1)
                            {
                                cv.Length += (ushort)((byte[])result[1]).Length;
                            }
                            BiffWriter2.WriteRecordTo(cv, ms);

                            BiffWriter2.WriteUInt16To((ushort)((TriCoord)coords[i]).Row, ms);
                            BiffWriter2.WriteInt16To((short)((TriCoord)coords[i]).Col, ms);
                            // Formula cells fall back to style 15 under SkipDefinedNames, unlike
                            // the other cell records, which always write itbl.
                            if (!SkipDefinedNames)
                            {
                                BiffWriter2.WriteInt16To(itbl, ms);
                            }
                            else
                            {
                                BiffWriter2.WriteInt16To(15, ms);
                            }


                            // The 8-byte cached value is either a double or a tagged form: a type
                            // byte, a data byte, four zero bytes, then 0xFFFF in the top 16 bits.
                            // Type 1 is boolean, 2 error, 3 empty string, 0 string.
                            if (value != null)
                            {
                                if (value is bool)
                                {
                                    BiffWriter2.WriteByteTo(0x01, ms);
                                    BiffWriter2.WriteByteTo(0x00, ms);
                                    BiffWriter2.WriteByteTo((bool)value ? (byte)0x01 : (byte)0x00, ms);
                                    BiffWriter2.WriteByteTo(0x00, ms);
                                    BiffWriter2.WriteByteTo(0x00, ms);
                                    BiffWriter2.WriteByteTo(0x00, ms);
                                    BiffWriter2.WriteUInt16To(0xFFFF, ms);
                                }
                                else if (value is string)
                                {
                                    // A non-empty string result sets isBlank, which makes a STRING
                                    // record holding the text follow this FORMULA record. An empty
                                    // string uses type 3 and writes no STRING record.
                                    if (((string)value).Length > 0)
                                    {
                                        isBlank = true;
                                        BiffWriter2.WriteByteTo(0x00, ms);
                                        BiffWriter2.WriteByteTo(0x00, ms);
                                        BiffWriter2.WriteByteTo(0x00, ms);
                                        BiffWriter2.WriteByteTo(0x00, ms);
                                        BiffWriter2.WriteByteTo(0x00, ms);
                                        BiffWriter2.WriteByteTo(0x00, ms);
                                        BiffWriter2.WriteUInt16To(0xFFFF, ms);
                                    }
                                    else
                                    {
                                        BiffWriter2.WriteByteTo(0x03, ms);
                                        BiffWriter2.WriteByteTo(0x00, ms);
                                        BiffWriter2.WriteByteTo(0x00, ms);
                                        BiffWriter2.WriteByteTo(0x00, ms);
                                        BiffWriter2.WriteByteTo(0x00, ms);
                                        BiffWriter2.WriteByteTo(0x00, ms);
                                        BiffWriter2.WriteUInt16To(0xFFFF, ms);
                                    }
                                }
                                // get the calculation exception
                                else if (Host.ExcelIsCalcError(value, ref errCode))
                                {
                                    // The error code 0xFF is written as an empty string result,
                                    // followed by an empty STRING record.
                                    if (errCode != 0xFF)
                                    {
                                        BiffWriter2.WriteByteTo(0x02, ms);
                                        BiffWriter2.WriteByteTo(0x00, ms);
                                        BiffWriter2.WriteByteTo((byte)errCode, ms);
                                        BiffWriter2.WriteByteTo(0x00, ms);
                                        BiffWriter2.WriteByteTo(0x00, ms);
                                        BiffWriter2.WriteByteTo(0x00, ms);
                                        BiffWriter2.WriteUInt16To(0xFFFF, ms);
                                    }
                                    else
                                    {//empty CellValue in NCalc
                                        value = string.Empty;
                                        isBlank = true;
                                        BiffWriter2.WriteByteTo(0x00, ms);
                                        BiffWriter2.WriteByteTo(0x00, ms);
                                        BiffWriter2.WriteByteTo(0x00, ms);
                                        BiffWriter2.WriteByteTo(0x00, ms);
                                        BiffWriter2.WriteByteTo(0x00, ms);
                                        BiffWriter2.WriteByteTo(0x00, ms);
                                        BiffWriter2.WriteUInt16To(0xFFFF, ms);
                                    }
                                }
                                else if (value is DateTime)
                                {
                                    // A date outside the range ToOADate accepts is cached as 0
                                    // rather than failing the cell.
                                    DateTime current = (DateTime)value;
                                    double oaDate = 0;
                                    try
                                    {
                                        oaDate = current.ToOADate();
                                    }
                                    catch { }

                                    BiffWriter2.WriteDoubleTo(oaDate, ms);
                                }
                                else if (value is TimeSpan)
                                {
                                    // 1899-12-30 is OLE Automation date 0, so adding the span
                                    // gives its day count; for example 1 day 12 hours gives 1.5.
                                    // Negative spans cache 0.
                                    DateTime dtDefaultTime = new DateTime(1899, 12, 30);
                                    TimeSpan ts = (TimeSpan)value;
                                    double oaDate = 0;
                                    if (ts.Ticks >= 0)
                                    {
                                        dtDefaultTime = dtDefaultTime.Add((TimeSpan)value);
                                        oaDate = dtDefaultTime.ToOADate();
                                    }
                                    BiffWriter2.WriteDoubleTo(oaDate, ms);
                                }
                                else
                                {
                                    // Other value types are converted with the invariant culture;
                                    // a value that cannot convert aborts the save with
                                    // ExcelException.
                                    double si = 0;
                                    if (value is Double)
                                    {
                                        si = (double)value;
                                    }
                                    else
                                    {
                                        try
                                        {
                                            si = (double)Convert.ToDouble(value, CultureInfo.InvariantCulture);
                                        }
                                        catch (Exception e)
                                        {
                                            throw new ExcelException("BiffWriter.ProcessCells", e);
                                        }
                                    }

                                    BiffWriter2.WriteDoubleTo(si, ms);
                                }
                            }
                            else
                            
                            {
                                // A null cached value is also written as a string result, so a
                                // STRING record follows.
                                isBlank = true;
                                BiffWriter2.WriteByteTo(0x00, ms);
                                BiffWriter2.WriteByteTo(0x00, ms);
                                BiffWriter2.WriteByteTo(0x00, ms);
                                BiffWriter2.WriteByteTo(0x00, ms);
                                BiffWriter2.WriteByteTo(0x00, ms);
                                BiffWriter2.WriteByteTo(0x00, ms);
                                BiffWriter2.WriteUInt16To(0xFFFF, ms);
                            }


                            // The flags word and the 4-byte field after it are always zero.
                            colOptions = 0;
                            BiffWriter2.WriteInt16To(colOptions, ms);
                            BiffWriter2.WriteUInt32To(0, ms);

                            // The length field counts only the tokens in result[0]; the result[1]
                            // bytes come after them and are counted only in the record length.
                            BiffWriter2.WriteInt16To((short)((byte[])result[0]).Length, ms);
                            BiffWriter2.WriteBytesTo((byte[])result[0], ms);

                            if (result.Count > 1 && ((byte[])result[1]).Length != 0)
                            {
                                BiffWriter2.WriteBytesTo((byte[])result[1], ms);
                            }

                            if (isBlank)
                            {
                                // The string is written into a scratch stream first, so the STRING
                                // header can carry its exact length.
                                MemoryStream strBuf = new MemoryStream();
                                bool frt = false;

                                cv.RecordType = BiffRec.STRING;

                                WriteXLUnicodeString((string)value, false, frt, false, false, strBuf, 2);
                                cv.Length = (ushort)strBuf.Length;
                                BiffWriter2.WriteRecordTo(cv, ms);
                                BiffWriter2.AppendStreamTo(strBuf, ms);
                                strBuf.Close();
                            }

                        }
                        else if (value == null)
                        {
                            // A cell with no value and no written formula becomes a BLANK record,
                            // which keeps only its style.
                            cv.RecordType = BiffRec.BLANK;
                            cv.Length = 6;
                            BiffWriter2.WriteRecordTo(cv, ms);
                            BiffWriter2.WriteUInt16To((ushort)((TriCoord)coords[i]).Row, ms);
                            BiffWriter2.WriteInt16To((short)((TriCoord)coords[i]).Col, ms);
                            BiffWriter2.WriteInt16To(itbl, ms);
                        }
                        else
                        {

                            if (value is string)
                            {
                                // Strings go into the shared string table; the record holds the
                                // index that AddSharedString returns.
                                cv.RecordType = BiffRec.LABELSST;
                                cv.Length = 10;
                                BiffWriter2.WriteRecordTo(cv, ms);
                                BiffWriter2.WriteUInt16To((ushort)((TriCoord)coords[i]).Row, ms);
                                BiffWriter2.WriteInt16To((short)((TriCoord)coords[i]).Col, ms);
                                BiffWriter2.WriteInt16To(itbl, ms);
                                BiffWriter2.WriteInt32To(AddSharedString((string)value), ms);
                                continue;
                            }
                            else if (value is byte || value is double || value is float || value is int || value is long || value is short || value is decimal || value is DateTime || value is TimeSpan)
                            {
                                // Dates and time spans are turned into OA day numbers and then go
                                // through the same NUMBER path as the numeric types.
                                if (value is DateTime)
                                {
                                    DateTime dt = (DateTime)value;
                                    try
                                    {
                                        value = dt.ToOADate();
                                    }
                                    catch
                                    { // if Excel min or max exceeded, store as labelsst
                                        // A date that ToOADate rejects is stored as text, using
                                        // the short date string of the current culture.
                                        value = dt.ToShortDateString();
                                        cv.RecordType = BiffRec.LABELSST;
                                        cv.Length = 10;
                                        BiffWriter2.WriteRecordTo(cv, ms);
                                        BiffWriter2.WriteUInt16To((ushort)((TriCoord)coords[i]).Row, ms);
                                        BiffWriter2.WriteInt16To((short)((TriCoord)coords[i]).Col, ms);
                                        BiffWriter2.WriteInt16To(itbl, ms);
                                        BiffWriter2.WriteInt32To(AddSharedString((string)value), ms);
                                        continue;
                                    }
                                }
                                else if (value is TimeSpan)
                                {
                                    DateTime dt = new DateTime(1899, 12, 30);
                                    if (((TimeSpan)value).Ticks >= 0)
                                    {
                                        dt = dt.Add((TimeSpan)value);
                                        value = dt.ToOADate();
                                    }
                                    else
                                    {
                                        value = 0d;
                                    }
                                }

                                // By here value is a numeric type or a double produced above, so
                                // the invariant-culture conversion gives the cell's number.
                                double val = (double)Convert.ToDouble(value, CultureInfo.InvariantCulture);
                                cv.RecordType = BiffRec.NUMBER;
                                cv.Length = 14;
                                BiffWriter2.WriteRecordTo(cv, ms);
                                BiffWriter2.WriteUInt16To((ushort)((TriCoord)coords[i]).Row, ms);
                                BiffWriter2.WriteInt16To((short)((TriCoord)coords[i]).Col, ms);
                                BiffWriter2.WriteInt16To(itbl, ms);
                                BiffWriter2.WriteDoubleTo(val, ms);
                            }
                            else if (value is bool)
                            {
                                // BOOLERR with second byte 0 holds a boolean; the error branch
                                // below writes the same record with second byte 1.
                                byte val = (byte)((bool)value != false ? 1 : 0);
                                cv.RecordType = BiffRec.BOOLERR;
                                cv.Length = 8;
                                BiffWriter2.WriteRecordTo(cv, ms);
                                BiffWriter2.WriteUInt16To((ushort)((TriCoord)coords[i]).Row, ms);
                                BiffWriter2.WriteInt16To((short)((TriCoord)coords[i]).Col, ms);
                                BiffWriter2.WriteInt16To(itbl, ms);
                                BiffWriter2.WriteByteTo(val, ms);
                                BiffWriter2.WriteByteTo(0x00, ms);
                            }
                            // get the calculation exception
                            else if (Host.ExcelIsCalcError(value, ref errCode))
                            {
                                cv.RecordType = BiffRec.BOOLERR;
                                cv.Length = 8;
                                BiffWriter2.WriteRecordTo(cv, ms);
                                BiffWriter2.WriteUInt16To((ushort)((TriCoord)coords[i]).Row, ms);
                                BiffWriter2.WriteInt16To((short)((TriCoord)coords[i]).Col, ms);
                                BiffWriter2.WriteInt16To(itbl, ms);
                                BiffWriter2.WriteByteTo((byte)errCode, ms);
                                BiffWriter2.WriteByteTo(0x01, ms);
                            }
                            else
                            {
                                // Values of any other type that Host does not report as an error
                                // are written as BLANK, and their content is lost.
                                cv.RecordType = BiffRec.BLANK;
                                cv.Length = 6;
                                BiffWriter2.WriteRecordTo(cv, ms);
                                BiffWriter2.WriteUInt16To((ushort)((TriCoord)coords[i]).Row, ms);
                                BiffWriter2.WriteInt16To((short)((TriCoord)coords[i]).Col, ms);
                                BiffWriter2.WriteInt16To(itbl, ms);
                            }
                        }
                    }
                    catch (SystemException e)
                    {
                        // SystemExceptions raised while writing a cell are wrapped as
                        // ExcelException, so the save stops at the first failing cell.
                        throw new ExcelException("BiffWriter.ProcessCells", e);
                    }
                }
            }
            // The local lists are emptied too. The method either returns true or throws, and has
            // no path that returns false.
            coords.Clear();
            celldata.Clear();
            extdata.Clear();
            rgwrData.Clear();
            rgwcData.Clear();
            return true;
        }
        #endregion

        #region  WriteSelections
        /// <summary>
        /// Asks Host for the selection of panes 3 down to 0 and writes one SELECTION record for
        /// each pane Host reports. pt is the active cell, X for column and Y for row. Always
        /// returns true.
        /// </summary>
        internal bool WriteSelections(short nPage, MemoryStream ms)
        {
            BiffRecordHeader v = new BiffRecordHeader();
            ArrayList pac = new ArrayList();

            Point pt = new Point(0, 0);
            // ActivePane
            byte bp = 3;
            short cArningCurrent = 0;
            short rwCur = 0;
            short cArningNum = 1;
            bool isOver = false;

            // bp is reset for each pane before the call, because Host receives it by ref and may
            // change it; the byte finally written is whatever Host left.
            for (int i = 3; i >= 0; i--)
            {
                bp = (byte)i;
                pac.Clear();

                if (Host.ExcelGetSelectionList(nPage, pac, ref pt, ref bp))
                {

                    // An active cell outside 255 columns or 65535 rows is still used to pick the
                    // current range, and is then written as 0,0.
                    if (pt.X > byte.MaxValue || pt.Y > ushort.MaxValue)
                    {
                        isOver = true;
                    }

                    pt.X = Math.Max(0, pt.X);
                    pt.Y = Math.Max(0, pt.Y);

                    v.RecordType = BiffRec.SELECTION;
                    // 9 bytes of fixed fields (pane 1, row 2, column 2, current index 2, count 2)
                    // plus 6 bytes per range, with at least one range. Example: three ranges give
                    // 27 bytes.
                    v.Length = (ushort)(9 + 6 * Math.Max(1, pac.Count));
                    BiffWriter2.WriteRecordTo(v, ms);
                    BiffWriter2.WriteByteTo(bp, ms);

                    // With no ranges, a 1x1 range at the active cell is added so the record always
                    // lists one.
                    cArningNum = (short)pac.Count;
                    if (cArningNum == 0)
                    {
                        Rectangle rect = new Rectangle(pt.X, pt.Y, 1, 1);
                        pac.Add(rect);
                        cArningNum = 1;
                        cArningCurrent = 0;
                    }
                    else
                    {
                        // Finds the range holding the active cell. If none holds it,
                        // cArningCurrent keeps its earlier value, which is 0 for the first pane
                        // reported.
                        rwCur = 0;
                        for (; rwCur < cArningNum; rwCur++)
                        {
                            // Rectangle is a struct, so widening a -1 side to all columns (0,
                            // width 256) or all rows (0, height 65536) changes only this copy, not
                            // pac.
                            Rectangle sel = (Rectangle)pac[rwCur];
                            if (sel.X == -1 || sel.Width == -1)
                            {
                                sel.X = 0;
                                sel.Width = 256;
                            }
                            if (sel.Y == -1 || sel.Height == -1)
                            {
                                sel.Y = 0;
                                sel.Height = 65536;
                            }
                            if ((pt.X >= sel.X) && (pt.X <= ((sel.X + sel.Width) - 1)) && (pt.Y >= sel.Y) && (pt.Y <= ((sel.Y + sel.Height) - 1)))
                            {
                                cArningCurrent = rwCur;
                                break;
                            }
                        }
                    }

                    if (isOver)
                    {
                        pt.X = pt.Y = 0;
                    }

                    BiffWriter2.WriteUInt16To((ushort)pt.Y, ms);
                    BiffWriter2.WriteInt16To((short)pt.X, ms);
                    BiffWriter2.WriteInt16To(cArningCurrent, ms);
                    BiffWriter2.WriteInt16To(cArningNum, ms);

                    rwCur = 0;

                    // Writes each range as first row, last row (16-bit) and first column, last
                    // column (8-bit).
                    for (; rwCur < cArningNum; rwCur++)
                    {
                        Rectangle rect = (Rectangle)pac[rwCur];
                        // A -1 in either the position or the size of an axis marks the whole axis
                        // as unbounded.
                        if (rect.X == -1 || rect.Width == -1)
                        {
                            rect.X = -1;
                            rect.Width = -1;
                        }
                        if (rect.Y == -1 || rect.Height == -1)
                        {
                            rect.Y = -1;
                            rect.Height = -1;
                        }

                        // Unbounded or out-of-range rows are written as 0 to 0x3fff; otherwise the
                        // last row is Y + Height - 1, so Y 4 with Height 3 gives rows 4-6.
                        if (rect.Y == -1 || rect.Y > 65535 || rect.Height == -1 || rect.Y + rect.Height - 1 > 65535)
                        {
                            BiffWriter2.WriteInt16To(0, ms);
                            BiffWriter2.WriteInt16To(0x3fff, ms);
                        }
                        else
                        {
                            BiffWriter2.WriteUInt16To((ushort)rect.Y, ms);
                            BiffWriter2.WriteUInt16To((ushort)(rect.Y + rect.Height - 1), ms);
                        }

                        // Columns follow the same rule against 255, and fall back to 0-0xff.
                        if (rect.X == -1 || rect.X > 255 || rect.Width == -1 || rect.X + rect.Width - 1 > 255)
                        {
                            BiffWriter2.WriteByteTo(0x00, ms);
                            BiffWriter2.WriteByteTo(0xff, ms);
                        }
                        else
                        {
                            BiffWriter2.WriteByteTo((byte)rect.X, ms);
                            BiffWriter2.WriteByteTo((byte)(rect.X + rect.Width - 1), ms);
                        }
                    }
                }

            }
            return true;
        }
        #endregion

        #region MergeIdenticalBlocks
        /// <summary>
        /// Folds blocks that cover the same row and column range into the first of them. Their txt,
        /// fmt, form and ext lists are appended together, and the later block is removed from all
        /// six lists.
        /// </summary>
        private void MergeIdenticalBlocks(ref int[] rw, ref int[] cl, ref ArrayList[] txt, ref ArrayList[] fmt, ref ArrayList[] form, ref ArrayList[] ext)
        {
            List<int> lstRw = new List<int>(rw);
            List<int> lstCl = new List<int>(cl);
            List<ArrayList> lstTxt = new List<ArrayList>(txt);
            List<ArrayList> lstFmt = new List<ArrayList>(fmt);
            List<ArrayList> lstForm = new List<ArrayList>(form);
            List<ArrayList> lstExt = new List<ArrayList>(ext);

            int count = txt.Length;
            // count shrinks as blocks are removed, so the outer loop never reaches an index that
            // is gone.
            for (int a = 0; a < count; a++)
            {
                // Scanning b downward means removing b shifts only blocks already visited, so no
                // candidate is skipped.
                for (int b = count - 1; b > a; b--)
                {
                    // If both blocks cover the same range
                    if ((lstRw[2 * a] == lstRw[2 * b]) && (lstRw[2 * a + 1] == lstRw[2 * b + 1])
                        && (lstCl[2 * a] == lstCl[2 * b]) && (lstCl[2 * a + 1] == lstCl[2 * b + 1]))
                    {
                        // The size limit is checked before each append, so a block stops taking
                        // partners once its txt holds 3 or more items. Example: three identical
                        // blocks with one item each merge into one with 3.
                        if (lstTxt[a].Count >= 3)
                        {
                            break;
                        }

                        // Append b to a
                        lstTxt[a].AddRange(lstTxt[b]);
                        lstTxt.RemoveAt(b);
                        lstFmt[a].AddRange(lstFmt[b]);
                        lstFmt.RemoveAt(b);
                        lstForm[a].AddRange(lstForm[b]);
                        lstForm.RemoveAt(b);
                        lstExt[a].AddRange(lstExt[b]);
                        lstExt.RemoveAt(b);

                        // Remove b
                        lstRw.RemoveAt(2 * b);
                        // Each block owns two consecutive entries in lstRw and lstCl, so the same
                        // index is removed twice.
                        lstRw.RemoveAt(2 * b);
                        lstCl.RemoveAt(2 * b);
                        lstCl.RemoveAt(2 * b);

                        count--;
                    }
                }
            }

            // The rebuilt lists replace the caller's arrays, which now may be shorter than before.
            rw = lstRw.ToArray();
            cl = lstCl.ToArray();
            txt = lstTxt.ToArray();
            fmt= lstFmt.ToArray();
            form = lstForm.ToArray();
            ext = lstExt.ToArray();
        }
        #endregion

        #region ExpandRangeBlocks
        /// <summary>
        /// Splits each bounded multi-cell block into one single-cell block per cell. Single cells,
        /// and ranges with a -1 end, stay as one block each.
        /// </summary>
        private void ExpandRangeBlocks(ref int[] rw, ref int[] cl, ref ArrayList[] txt, ref ArrayList[] fmt, ref ArrayList[] form, ref ArrayList[] ext)
        {
            List<int> lstRw = new List<int>();
            List<int> lstCl = new List<int>();
            List<ArrayList> lstTxt = new List<ArrayList>();
            List<ArrayList> lstFmt = new List<ArrayList>();
            List<ArrayList> lstForm = new List<ArrayList>();
            List<ArrayList> lstExt = new List<ArrayList>();

            //  Replace spanning ranges with multiple single cell ranges
            int count = txt.Length;
            for (int a = 0; a < count; a++)
            {
                // The second entry of each pair is used as an inclusive end index, as the loops
                // below show.
                int startRw = rw[2 * a];
                int numSpannedRows = rw[2 * a + 1];
                int startCl = cl[2 * a];
                int numSpannedCols = cl[2 * a + 1];

                //  Only need to do this for spanned ranges
                if ((startRw == numSpannedRows) && (startCl == numSpannedCols))
                {
                    // Start equal to end on both axes is a single cell and passes through with its
                    // lists unchanged.
                    lstRw.Add(startRw);
                    lstRw.Add(numSpannedRows);
                    lstCl.Add(startCl);
                    lstCl.Add(numSpannedCols);
                    lstTxt.Add(txt[a]);
                    lstFmt.Add(fmt[a]);
                    lstForm.Add(form[a]);
                    lstExt.Add(ext[a]);
                }
                else
                {
                    var itemValue = txt[a];
                    var itemFormat = fmt[a];
                    var itemFormula = form[a];
                    var itemExtra = ext[a];

                    // Only fully bounded ranges are split, row by row and then column by column.
                    // Example: rows 1-2 and columns 3-4 give blocks (1,3), (1,4), (2,3), (2,4).
                    if (!((startRw == -1) || (numSpannedRows == -1) || (startCl == -1) || (numSpannedCols == -1)))   // the span is not unbounded at one end
                    {
                        for (int i = startRw; i <= numSpannedRows; ++i)
                        {
                            for (int j = startCl; j <= numSpannedCols; ++j)
                            {
                                lstRw.Add(i);
                                lstRw.Add(i);
                                lstCl.Add(j);
                                lstCl.Add(j);
                                // Each new block gets its own ArrayList copy. ArrayList.Clone is
                                // shallow, so the items themselves are still shared.
                                lstTxt.Add((ArrayList)itemValue.Clone());
                                lstFmt.Add((ArrayList)itemFormat.Clone());
                                lstForm.Add((ArrayList)itemFormula.Clone());
                                lstExt.Add((ArrayList)itemExtra.Clone());
                            }
                        }
                    }
                    else
                    {
                        // An unbounded side is closed with 0 at the start, or with 65535 for rows
                        // and 255 for columns at the end, and the block keeps its original lists.
                        lstRw.Add((startRw == -1) ? 0 : startRw);
                        lstRw.Add((numSpannedRows == -1) ? 65535 : numSpannedRows);
                        lstCl.Add((startCl == -1) ? 0 : startCl);
                        lstCl.Add((numSpannedCols == -1) ? 255 : numSpannedCols);
                        lstTxt.Add(txt[a]);
                        lstFmt.Add(fmt[a]);
                        lstForm.Add(form[a]);
                        lstExt.Add(ext[a]);
                    }
                }
            }
            // The caller's arrays are replaced, and grow by one block per split cell.
            rw = lstRw.ToArray();
            cl = lstCl.ToArray();
            txt = lstTxt.ToArray();
            fmt = lstFmt.ToArray();
            form = lstForm.ToArray();
            ext = lstExt.ToArray();
        }
        #endregion
    }
}
