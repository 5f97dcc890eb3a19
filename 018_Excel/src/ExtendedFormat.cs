using System;
using System.IO;
using System.Collections;
using System.Drawing;
using FarPoint.Excel;

class ExtendedFormat : ExcelXFormat
{
    public ExtendedFormat()
    {
    }

    /// <summary>
    /// BIFF8 Constructor
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="version"></param>
    /// <param name="formatTable"></param>
    /// <param name="defaultColorPalette"></param>
    public ExtendedFormat(BiffReader reader, short version, Hashtable formatTable, byte[,] defaultColorPalette)
    {
        BinaryReader b = reader.reader;
        ushort ushort1;
        bool locked;
        short f4;
        bool hidden;
        bool L123Prefix;
        bool isXFType;
        byte alignmentHoriz, alignmentVert, indentLvl;
        bool justifyLast, shrinkToFit, mergeCell;
        int[] lineBorderColor = new int[5];
        Color[] borderColor = new Color[5];

        //First Format Struct
        //Read in the font
        short xfFontidx = b.ReadInt16();
        //Read in the number format string index
        //IndexToFormat //2 bytes
        //The Format That Should Be Applied To This Cell
        FormatID = b.ReadInt16();
        // Unknown format ids leave Format null rather than throwing.
        if (formatTable.ContainsKey(FormatID))
        {
            this.Format = (string)formatTable[FormatID];
        }
        else
            this.Format = null;

        //Locked
        //A bit that indicates whether or not the cell is locked.
        //0x0001
        ushort1 = b.ReadUInt16();
        locked = (ushort1 & 0x0001) == 0x0001;
        this.Locked = locked;

        //Hidden
        //A bit that indicates if the formula is hidden, but only if this record is a cell XF
        //0x0002
        hidden = (ushort1 & 0x0002) == 0x0002;
        this.Hidden = hidden;

        //Is XF Type
        //If 0x0004, then it is a Cell XF, otherwise it is a style XF.
        //0x0004
        isXFType = (ushort1 & 0x0004) == 0x0004;

        //L123 Prefix
        //Marks this XF as referencing a 1-2-3 formula.
        L123Prefix = (ushort1 & 0x0008) == 0x0008;
        this.L123Prefix = L123Prefix;

        //Style XF
        //This is the style XF that was used verbatim.  0xfff means it was general, 0xffe means it was in a cell XF
        f4 = (short)((ushort1 & 0xFFF0) >> 4);

        //Read in the alignment information
        ushort1 = b.ReadUInt16();
        //On the Horiz Alignment byte
        alignmentHoriz = (byte)(ushort1 & 0x0007);
        this.AlignHorz = alignmentHoriz;

        //Wrap Text
        //This flag indicates if the text wraps.
        bool WrapText = (ushort1 & 0x0008) == 0x0008;
        this.Wrap = WrapText;

        //On the vert alignment byte
        alignmentVert = (byte)((ushort1 & 0x70) >> 4);
        this.AlignVert = alignmentVert;

        //Should be last line
        justifyLast = (ushort1 & 0x80) == 0x80;
        this.JustLast = justifyLast;

        //Rotation of text, in degrees, or vertical text
        byte rotationangle = (byte)((ushort1 & 0xFF00) >> 8);
        this.Rotation = rotationangle;

        //Indent Level
        ushort1 = b.ReadUInt16();
        indentLvl = (byte)(ushort1 & 0x000F);
        this.Indent = indentLvl;

        //Shrink to fit
        shrinkToFit = (ushort1 & 0x0010) == 0x0010;
        this.ShrinkToFit = shrinkToFit;

        //Merge Cell
        mergeCell = (byte)(ushort1 & 0x0020) == 0x0020;
        this.MergeCell = mergeCell;

        //Reading order
        this.ReadingOrder = (byte)((ushort1 & 0x00C0) >> 6);


        //Used attribute group (All 6 bits)
        //Used to indicate if the format has been specifically set for each cell.  

        bool useBorderSet;
        //The Number flag
        useBorderSet = (ushort1 & 0x0400) == 0x0400;
        //Used Font Flag
        bool useFontSet = (ushort1 & 0x0800) == 0x0800;
        this.IsFontSet = useFontSet;

        //Alignment Set
        bool useAlignmentSet = (ushort1 & 0x1000) == 0x1000;

        //Border Set
        useBorderSet = (ushort1 & 0x2000) == 0x2000;
        this.BorderSet = useBorderSet;

        //Background Set
        bool useBackgroundSet = (ushort1 & 0x4000) == 0x4000;
        this.IsBackSet = useBackgroundSet;

        //Protect Set
        bool useProtectSet = (ushort1 & 0x8000) == 0x8000;
        this.IsLockedOrHiddenSet = useProtectSet;

        //Border
        ushort1 = b.ReadUInt16();

        // The nibbles are taken out of order: the left style is bits 0-3, the right is bits 8-11,
        // the top is bits 4-7, and the bottom is bits 12-15.
        lineBorderColor[0] = (byte)(ushort1 & 0x000F);
        lineBorderColor[1] = (byte)((ushort1 & 0x0F00) >> 8);
        lineBorderColor[2] = (byte)((ushort1 & 0x00F0) >> 4);
        lineBorderColor[3] = (byte)((ushort1 & 0xF000) >> 12);

        // A nonzero line style on any side turns on BorderSet even if the file's flag was clear.
        if (!BorderSet)
        {
            foreach (int lineColor in lineBorderColor)
            {
                if (lineColor > 0)
                {
                    BorderSet = true;
                    break;
                }

            }
        }

        //border and back stuff
        //The border that is set for each side
        ushort1 = b.ReadUInt16();
        byte l = (byte)(ushort1 & 0x007F);
        byte r = (byte)((ushort1 & 0x3F80) >> 7);
        this.DiagonalStyle = (byte)((ushort1 & 0xC000) >> 14);

        uint dword1 = b.ReadUInt32();
        byte b2 = (byte)(dword1 & 0x0000007F);
        byte t = (byte)((dword1 & 0x00003F80) >> 7);

        byte unusedline = (byte)((dword1 & 0x001FC000) >> 14);
        // The diagonal style comes from bits 21-24 of the second border word.
        lineBorderColor[4] = (byte)((dword1 & 0x01E00000) >> 21);

        // The top 6 bits hold the fill pattern, which drives the background handling below.
        byte diagonalCellLine = (byte)((dword1 & 0xFC000000) >> 26);
        FillPattern = (FillPattern)diagonalCellLine;

        SetBorderStyle(lineBorderColor);

        //The background pattern and colors
        ushort1 = b.ReadUInt16();
        byte backgroundBoundaryLine = (byte)(ushort1 & 0x007F);
        byte backgroundColorLine = (byte)((ushort1 & 0x3F80) >> 7);
        bool useColorPattern = (byte)(ushort1 & 0x4000) == 0x4000;

        // The palette colors are looked up with full density 255.
        borderColor[0] = Utilities.ColorFromIndex(l, 255, defaultColorPalette);
        borderColor[1] = Utilities.ColorFromIndex(b2, 255, defaultColorPalette);
        borderColor[2] = Utilities.ColorFromIndex(r, 255, defaultColorPalette);
        borderColor[3] = Utilities.ColorFromIndex(t, 255, defaultColorPalette);
        borderColor[4] = Utilities.ColorFromIndex(unusedline, 255, defaultColorPalette);

        SetBorderColor(borderColor);

        // Pattern 1 is handled even when the background flag is clear.
        if (IsBackSet || diagonalCellLine == 0x01)
        {
            // Spread has 0 mapped to EReformat.EXLCONW
            // but Excel 0 means no background.
            // So we need an else statement here to set the backcolor to empty for
            // backeground solid colors.

            BackBackColor = Utilities.ColorFromIndex(backgroundColorLine, 255, defaultColorPalette);


            // Pattern 0 means no fill, so the back color is cleared below.
            if (diagonalCellLine != 0)
            {
                byte fillColorU = backgroundBoundaryLine; // lgrey 
                // if some other background then the colour is backColor
                if (diagonalCellLine != 0x01)
                {
                    fillColorU = backgroundColorLine;
                }

                int density = 255;

                switch (diagonalCellLine)
                {
                    case 0x01:
                        density = 255;
                        break; // No fill
                    case 0x03:
                        density = 160;
                        break; // lgrey 
                    case 0x02:
                        density = 140;
                        break; // dgrey
                    case 0x04:
                        density = 50;
                        break; // Dark
                    case 0x11: // Hatch
                        density = 20;
                        break;
                    case 0x12: // Light Hatch
                        density = 10;
                        break;
                    // Unknown patterns fall back to the dark-grey density, 140.
                    default:
                        density = 140;
                        break; // dgrey
                }

                BackForeColor = Utilities.ColorFromIndex(fillColorU, density, defaultColorPalette);
            }
            else
            {
                BackBackColor = Color.Empty;//This way Excel doesn't make it white.
            }
        }


        // Version 15 always resolves the font, even with the flag clear and index 0.
        if (useFontSet || version == 15 || xfFontidx != 0)
        {
            // Indexes above 4 are shifted down by one because index 4 has no entry; for example,
            // index 6 reads Fonts[5]. An index beyond the list falls back to font 0.
            if (reader.fontList.Count > ((xfFontidx > 4) ? xfFontidx - 1 : xfFontidx)) //Regular Format Given
                Font = (Font)reader.fontList[(xfFontidx > 4) ? xfFontidx - 1 : xfFontidx];
            else //Bogus Format Given
                Font = (Font)reader.fontList[0];

            // The font color uses the same index mapping and fallback as the font, so the two stay
            // paired.
            if (reader.fontList.Count > ((xfFontidx > 4) ? xfFontidx - 1 : xfFontidx))//Regular font colors
                ForeColor = Utilities.ColorFromIndex((short)reader.fontColorList[(xfFontidx > 4) ? xfFontidx - 1 : xfFontidx], 255, defaultColorPalette);
            else //Deviation from specified font colors
                ForeColor = Utilities.ColorFromIndex((short)reader.fontColorList[0], 255, defaultColorPalette);
        }
    }
}
