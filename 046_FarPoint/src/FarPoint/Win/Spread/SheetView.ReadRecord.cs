/*
 * Decodes one record of a binary sheet stream and applies it to this SheetView. ReadRecord
 * receives a record type and length from its caller, reads that record's fields from the
 * BinaryReader in a fixed order, and stores the result in the sheet's axis, style, span, data and
 * print settings or in cell types. File coordinates count header rows and columns as well, so most
 * cases first decide from LoadedRowHeaderColumnCount and LoadedColumnHeaderRowCount (set by record
 * 92) whether a coordinate falls in the corner, the row header, the column header or the data
 * area, and shift it to match. Other state shared across calls is saveVersion (record 50), the
 * font table (record 63) and the paired cachedSpans/cachedSpanOwners lists that let cell types
 * with identical settings share one instance. Records whose fields are not applied are still read
 * field by field, so the stream stays positioned at the start of the next record.
 */
namespace FarPoint.Win.Spread
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Text;
    using FarPoint.CalcEngine;
    using FarPoint.Win.Spread.CellType;
    using FarPoint.Win.Spread.Model;
    using DateTimeFormat = FarPoint.Win.Spread.CellType.DateTimeFormat;

    /// <summary>
    /// Stores information describing a specific sheet, including data, column/row information, and messages.
    /// </summary>
    public partial class SheetView : System.ComponentModel.Component,
        ISerializeSupport, ISerializeSettings, ISerializeStyles,
        ISerializeData, ISerializePresentation2, ISerializePresentation, ISerializable, IDeserializationCallback,
        System.ComponentModel.ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2
    {
        /// <summary>
        /// Reads the payload of one record whose type the caller has already read, leaving the
        /// stream at the record's end for the known layouts. The length arithmetic used below (for
        /// example recordLength - 6 when the whole payload is one string, recordLength - 14 after
        /// two Int32 coordinates) treats recordLength as six bytes longer than what this method
        /// reads. Every path that finishes returns true; exceptions from the reader or from
        /// property setters leave the method unless a case catches them. textFormat is handed to
        /// each SpreadBinaryHelper.ReadString call, and Sheets is only passed on to
        /// ParseBiffFormula.
        /// </summary>
        internal bool ReadRecord(BinaryReader binaryReader, int recordType, int recordLength, byte textFormat, SheetViewCollection Sheets)
        {
            // Null when the data model is not a WorksheetDataModel; the value records (54, 55, 56)
            // then fall back to the plain DataModel.SetValue overloads instead of the
            // five-argument WorksheetDataModel call.
            WorksheetDataModel worksheetModel = this.DataModel as WorksheetDataModel;
            // The two lists are created together and are filled together further down, so an entry
            // in cachedSpans always has its serialized XML at the same index in cachedSpanOwners;
            // the cell-type records depend on that alignment when they look up an earlier instance
            // by index.
            if (this.cachedSpans == null)
            {
                this.cachedSpans = new ArrayList();
                this.cachedSpanOwners = new ArrayList();
            }
            // Each case must read exactly the fields its record holds; reading one byte too many
            // or too few would make the caller start the next record in the wrong place, so even
            // ignored fields are read and dropped.
            switch (recordType)
            {
                case 1:
                    {
                        // Record 1 holds a byte and two Int32 values, nine bytes in all, that are
                        // read only to move past them.
                        binaryReader.ReadByte();
                        binaryReader.ReadInt32();
                        binaryReader.ReadInt32();
                        return true;
                    }
                case 2:
                    {
                        // Coordinates arrive in file space, where header columns and header rows
                        // are counted before data columns and rows, and -1 stands for a whole row,
                        // a whole column or the whole sheet.
                        int column = binaryReader.ReadInt32();
                        int row = binaryReader.ReadInt32();
                        int sides = binaryReader.ReadInt32();
                        int lineStyle = binaryReader.ReadInt32();
                        // Each colour is three bytes in red, green, blue order followed by a
                        // fourth byte that this record reads and ignores.
                        int red = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        int green = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        int blue = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        binaryReader.ReadByte();
                        // The four parallel arrays are indexed 0 left, 1 top, 2 right, 3 bottom,
                        // the order the ComplexBorder constructor takes further down. Each side
                        // starts visible, drawn in SystemColors.WindowFrame, one pixel wide and
                        // with the zero DashStyle value, which is Solid.
                        bool[] sideVisible = new bool[] { true, true, true, true };
                        Color[] sideColors = new Color[] { SystemColors.WindowFrame, SystemColors.WindowFrame, SystemColors.WindowFrame, SystemColors.WindowFrame };
                        System.Drawing.Drawing2D.DashStyle[] dashStyles = new System.Drawing.Drawing2D.DashStyle[4];
                        float[][] dashPatterns = new float[4][];
                        int[] sideWidths = new int[] { 1, 1, 1, 1 };
                        // This record carries one colour, so all four sides get it, replacing the
                        // WindowFrame defaults.
                        sideColors[0] = Color.FromArgb(red, green, blue);
                        sideColors[1] = Color.FromArgb(red, green, blue);
                        sideColors[2] = Color.FromArgb(red, green, blue);
                        sideColors[3] = Color.FromArgb(red, green, blue);
                        // Side bits are not in array order: bit 1 is left, bit 4 top, bit 2 right
                        // and bit 8 bottom. For example sides = 5 (1 + 4) shows the left and top
                        // edges and hides right and bottom.
                        sideVisible[0] = (sides & 1) != 0;
                        sideVisible[1] = (sides & 4) != 0;
                        sideVisible[2] = (sides & 2) != 0;
                        sideVisible[3] = (sides & 8) != 0;
                        // The line style picks a dash pattern shared by every side; values not
                        // listed below fall to the default branch and keep the solid one-pixel
                        // line set up above.
                        switch (lineStyle)
                        {
                            // Style 0 hides every side and zeroes its width whatever the side bits
                            // said, so the resulting ComplexBorder has four null sides.
                            case 0:
                                {
                                    sideVisible[0] = false;
                                    sideWidths[0] = 0;
                                    sideVisible[1] = false;
                                    sideWidths[1] = 0;
                                    sideVisible[2] = false;
                                    sideWidths[2] = 0;
                                    sideVisible[3] = false;
                                    sideWidths[3] = 0;
                                    break;
                                }
                            // Style 2 uses a custom pattern of 7 units drawn then 3 units blank;
                            // in GDI+ the numbers of a custom dash pattern are multiples of the
                            // pen width, which is 1 here.
                            case 2:
                                {
                                    dashStyles[0] = System.Drawing.Drawing2D.DashStyle.Custom;
                                    dashPatterns[0] = new float[] { 7f, 3f };
                                    dashStyles[1] = System.Drawing.Drawing2D.DashStyle.Custom;
                                    dashPatterns[1] = new float[] { 7f, 3f };
                                    dashStyles[2] = System.Drawing.Drawing2D.DashStyle.Custom;
                                    dashPatterns[2] = new float[] { 7f, 3f };
                                    dashStyles[3] = System.Drawing.Drawing2D.DashStyle.Custom;
                                    dashPatterns[3] = new float[] { 7f, 3f };
                                    break;
                                }
                            // Style 3 is an even 3-on 3-off pattern.
                            case 3:
                                {
                                    dashStyles[0] = System.Drawing.Drawing2D.DashStyle.Custom;
                                    dashPatterns[0] = new float[] { 3f, 3f };
                                    dashStyles[1] = System.Drawing.Drawing2D.DashStyle.Custom;
                                    dashPatterns[1] = new float[] { 3f, 3f };
                                    dashStyles[2] = System.Drawing.Drawing2D.DashStyle.Custom;
                                    dashPatterns[2] = new float[] { 3f, 3f };
                                    dashStyles[3] = System.Drawing.Drawing2D.DashStyle.Custom;
                                    dashPatterns[3] = new float[] { 3f, 3f };
                                    break;
                                }
                            // Style 4 repeats a long dash and a short dash: 7 on, 3 off, 3 on, 3
                            // off.
                            case 4:
                                {
                                    dashStyles[0] = System.Drawing.Drawing2D.DashStyle.Custom;
                                    dashPatterns[0] = new float[] { 7f, 3f, 3f, 3f };
                                    dashStyles[1] = System.Drawing.Drawing2D.DashStyle.Custom;
                                    dashPatterns[1] = new float[] { 7f, 3f, 3f, 3f };
                                    dashStyles[2] = System.Drawing.Drawing2D.DashStyle.Custom;
                                    dashPatterns[2] = new float[] { 7f, 3f, 3f, 3f };
                                    dashStyles[3] = System.Drawing.Drawing2D.DashStyle.Custom;
                                    dashPatterns[3] = new float[] { 7f, 3f, 3f, 3f };
                                    break;
                                }
                            // Style 5 adds a second short dash: 7 on, 3 off, then two 3-on 3-off
                            // pairs.
                            case 5:
                                {
                                    dashStyles[0] = System.Drawing.Drawing2D.DashStyle.Custom;
                                    dashPatterns[0] = new float[] { 7f, 3f, 3f, 3f, 3f, 3f };
                                    dashStyles[1] = System.Drawing.Drawing2D.DashStyle.Custom;
                                    dashPatterns[1] = new float[] { 7f, 3f, 3f, 3f, 3f, 3f };
                                    dashStyles[2] = System.Drawing.Drawing2D.DashStyle.Custom;
                                    dashPatterns[2] = new float[] { 7f, 3f, 3f, 3f, 3f, 3f };
                                    dashStyles[3] = System.Drawing.Drawing2D.DashStyle.Custom;
                                    dashPatterns[3] = new float[] { 7f, 3f, 3f, 3f, 3f, 3f };
                                    break;
                                }
                            // Style 6 is treated exactly like style 0: no visible side and zero
                            // widths.
                            case 6:
                                {
                                    sideVisible[0] = false;
                                    sideWidths[0] = 0;
                                    sideVisible[1] = false;
                                    sideWidths[1] = 0;
                                    sideVisible[2] = false;
                                    sideWidths[2] = 0;
                                    sideVisible[3] = false;
                                    sideWidths[3] = 0;
                                    break;
                                }
                            // Style 11 alternates single units on and off, the finest custom
                            // pattern in this table.
                            case 11:
                                {
                                    dashStyles[0] = System.Drawing.Drawing2D.DashStyle.Custom;
                                    dashPatterns[0] = new float[] { 1f, 1f };
                                    dashStyles[1] = System.Drawing.Drawing2D.DashStyle.Custom;
                                    dashPatterns[1] = new float[] { 1f, 1f };
                                    dashStyles[2] = System.Drawing.Drawing2D.DashStyle.Custom;
                                    dashPatterns[2] = new float[] { 1f, 1f };
                                    dashStyles[3] = System.Drawing.Drawing2D.DashStyle.Custom;
                                    dashPatterns[3] = new float[] { 1f, 1f };
                                    break;
                                }
                            // Styles 12 through 15 use the built-in GDI+ dash styles rather than
                            // custom arrays, so dashPatterns stays null for them.
                            case 12:
                                {
                                    dashStyles[0] = System.Drawing.Drawing2D.DashStyle.Dash;
                                    dashStyles[1] = System.Drawing.Drawing2D.DashStyle.Dash;
                                    dashStyles[2] = System.Drawing.Drawing2D.DashStyle.Dash;
                                    dashStyles[3] = System.Drawing.Drawing2D.DashStyle.Dash;
                                    break;
                                }
                            case 13:
                                {
                                    dashStyles[0] = System.Drawing.Drawing2D.DashStyle.Dot;
                                    dashStyles[1] = System.Drawing.Drawing2D.DashStyle.Dot;
                                    dashStyles[2] = System.Drawing.Drawing2D.DashStyle.Dot;
                                    dashStyles[3] = System.Drawing.Drawing2D.DashStyle.Dot;
                                    break;
                                }
                            case 14:
                                {
                                    dashStyles[0] = System.Drawing.Drawing2D.DashStyle.DashDot;
                                    dashStyles[1] = System.Drawing.Drawing2D.DashStyle.DashDot;
                                    dashStyles[2] = System.Drawing.Drawing2D.DashStyle.DashDot;
                                    dashStyles[3] = System.Drawing.Drawing2D.DashStyle.DashDot;
                                    break;
                                }
                            case 15:
                                {
                                    dashStyles[0] = System.Drawing.Drawing2D.DashStyle.DashDotDot;
                                    dashStyles[1] = System.Drawing.Drawing2D.DashStyle.DashDotDot;
                                    dashStyles[2] = System.Drawing.Drawing2D.DashStyle.DashDotDot;
                                    dashStyles[3] = System.Drawing.Drawing2D.DashStyle.DashDotDot;
                                    break;
                                }
                            // Any other style number, including 1, leaves each side solid, one
                            // pixel wide and visible as the side bits decided.
                            default:
                                {
                                    break;
                                }
                        }
                        // The name joins a prefix, the current stream position and the clock
                        // ticks; the position differs for every record in one stream and the ticks
                        // differ between loads, so names generated here do not collide with each
                        // other.
                        NamedStyle style = new NamedStyle
                        {
                            Name = "border " + binaryReader.BaseStream.Position.ToString() + DateTime.Now.Ticks.ToString()
                        };
                        // A side left null has no border line; only sides still marked visible
                        // after the style switch get a ComplexBorderSide.
                        ComplexBorderSide left = null;
                        ComplexBorderSide top = null;
                        ComplexBorderSide right = null;
                        ComplexBorderSide bottom = null;
                        if (sideVisible[0])
                        {
                            left = new ComplexBorderSide(true, sideColors[0], sideWidths[0], dashStyles[0], dashPatterns[0], (float[])null);
                        }
                        if (sideVisible[1])
                        {
                            top = new ComplexBorderSide(true, sideColors[1], sideWidths[1], dashStyles[1], dashPatterns[1], (float[])null);
                        }
                        if (sideVisible[2])
                        {
                            right = new ComplexBorderSide(true, sideColors[2], sideWidths[2], dashStyles[2], dashPatterns[2], (float[])null);
                        }
                        if (sideVisible[3])
                        {
                            bottom = new ComplexBorderSide(true, sideColors[3], sideWidths[3], dashStyles[3], dashPatterns[3], (float[])null);
                        }
                        // Arguments go in left, top, right, bottom order, matching array indices 0
                        // to 3.
                        ComplexBorder border = new ComplexBorder(left, top, right, bottom);
                        // A coordinate inside both the header columns and the header rows is the
                        // sheet corner, which this record does not style. With one header column
                        // and one header row, column 0 row 0 is dropped here.
                        if ((column < this.LoadedRowHeaderColumnCount) && (column != -1) && (row < this.LoadedColumnHeaderRowCount) && (row != -1))
                        {
                            return true;
                        }
                        // Row header area: the column is already a row-header column index, and
                        // only the row is shifted past the column header rows. With counts of 1
                        // and 1, file column 0 row 5 becomes row-header row 4, column 0; a row of
                        // -1 stays -1 so the whole header column is styled.
                        if ((column < this.LoadedRowHeaderColumnCount) && (column != -1))
                        {
                            // The existing direct settings are copied into the new named style
                            // first, so setting Border afterwards changes only the border and
                            // keeps anything else already stored for that header cell.
                            this.RowHeaderStyleModel.GetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, style);
                            style.Border = border;
                            // The style is passed through GetOrAddNamedStyle before being stored,
                            // and whatever that call returns is what the header style model keeps.
                            this.RowHeaderStyleModel.SetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, this.GetOrAddNamedStyle(style));
                            return true;
                        }
                        // Column header area: the row is a column-header row index as it stands,
                        // and the column is shifted past the row header columns unless it is -1.
                        if ((row < this.LoadedColumnHeaderRowCount) && (row != -1))
                        {
                            this.ColumnHeaderStyleModel.GetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, style);
                            style.Border = border;
                            this.ColumnHeaderStyleModel.SetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, this.GetOrAddNamedStyle(style));
                            return true;
                        }
                        // Data area: both coordinates are shifted into data space, with -1 kept.
                        // With one header column and one header row, file column 3 row 2 becomes
                        // data column 2 row 1.
                        if (column != -1)
                        {
                            column -= this.LoadedRowHeaderColumnCount;
                        }
                        if ((row != -1))
                        {
                            row -= this.LoadedColumnHeaderRowCount;
                        }
                        // A single data cell takes the border directly through the Cells indexer
                        // without a named style.
                        if ((row >= 0) && (column >= 0))
                        {
                            this.Cells[row, column].Border = border;
                            return true;
                        }
                        // Reached only when a coordinate is -1, so the border goes on a whole data
                        // row, a whole data column, or the sheet default when both are -1.
                        this.StyleModel.GetDirectInfo(row, column, style);
                        style.Border = border;
                        this.StyleModel.SetDirectInfo(row, column, this.GetOrAddNamedStyle(style));
                        return true;
                    }
                case 3:
                    {
                        // Record 3: the first byte is skipped and the second, any non-zero value
                        // meaning true, becomes AllowSelection.
                        binaryReader.ReadByte();
                        byte allowSelection = binaryReader.ReadByte();
                        this.AllowSelection = Convert.ToBoolean(allowSelection, CultureInfo.InvariantCulture);
                        return true;
                    }
                case 4:
                    {
                        // Record 4 is a single byte that is consumed and ignored.
                        binaryReader.ReadByte();
                        return true;
                    }
                case 5:
                    {
                        // Record 5 sets back and fore colours; each colour is three RGB bytes
                        // followed by a flag byte that decides whether the colour is used.
                        int column = binaryReader.ReadInt32();
                        int row = binaryReader.ReadInt32();
                        int backRed = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        int backGreen = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        int backBlue = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        // A flag of 0 means the RGB bytes are the colour. In the data area a flag
                        // of 0x80 instead makes the red byte an index passed to
                        // SpreadBinaryHelper.GetColorFromIndex; any other flag leaves that colour
                        // untouched.
                        int backFlag = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        int foreRed = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        int foreGreen = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        int foreBlue = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        int foreFlag = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        // Both colours are built before routing even though a flag may later say
                        // not to use them; building a Color from bytes cannot fail, so this costs
                        // nothing.
                        Color backColor = Color.FromArgb(backRed, backGreen, backBlue);
                        Color foreColor = Color.FromArgb(foreRed, foreGreen, foreBlue);
                        // The "Color" prefix keeps these generated names apart from border and
                        // font styles made from the same stream position.
                        NamedStyle style2 = new NamedStyle
                        {
                            Name = "Color" + binaryReader.BaseStream.Position.ToString() + DateTime.Now.Ticks.ToString()
                        };
                        // The corner cell is skipped for colours too.
                        if ((column < this.LoadedRowHeaderColumnCount) && (column != -1) && (row < this.LoadedColumnHeaderRowCount) && (row != -1))
                        {
                            return true;
                        }
                        if ((column < this.LoadedRowHeaderColumnCount) && (column != -1))
                        {
                            this.RowHeaderStyleModel.GetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, style2);
                            // Header cells accept only flag 0; a 0x80 palette flag is ignored in
                            // the row header, unlike in the data area below.
                            if (backFlag == 0)
                            {
                                style2.BackColor = backColor;
                            }
                            if (foreFlag == 0)
                            {
                                style2.ForeColor = foreColor;
                            }
                            // Row -1 keeps its value, so a colour record for a whole row-header
                            // column lands on that column's default style.
                            this.RowHeaderStyleModel.SetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, this.GetOrAddNamedStyle(style2));
                            return true;
                        }
                        if ((row < this.LoadedColumnHeaderRowCount) && (row != -1))
                        {
                            // For the column header the column is shifted by the row-header column
                            // count; with two header columns, file column 5 becomes column-header
                            // column 3.
                            this.ColumnHeaderStyleModel.GetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, style2);
                            if (backFlag == 0)
                            {
                                style2.BackColor = backColor;
                            }
                            if (foreFlag == 0)
                            {
                                style2.ForeColor = foreColor;
                            }
                            // GetOrAddNamedStyle is applied to the merged style before storing, as
                            // in the row header branch.
                            this.ColumnHeaderStyleModel.SetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, this.GetOrAddNamedStyle(style2));
                            return true;
                        }
                        // From here on both coordinates are in data space.
                        if (column != -1)
                        {
                            column -= this.LoadedRowHeaderColumnCount;
                        }
                        if ((row != -1))
                        {
                            row -= this.LoadedColumnHeaderRowCount;
                        }
                        if ((row >= 0) && (column >= 0))
                        {
                            // Single data cells take colours directly; a flag of 0 uses RGB and
                            // 0x80 looks the colour up by the red byte, so a record with back flag
                            // 0x80 and red byte 3 passes 3 to GetColorFromIndex.
                            if (backFlag == 0)
                            {
                                this.Cells[row, column].BackColor = backColor;
                            }
                            else if (backFlag == 0x80)
                            {
                                this.Cells[row, column].BackColor = SpreadBinaryHelper.GetColorFromIndex(backRed);
                            }
                            // Fore colour follows the same two-way rule independently of the back
                            // colour, so one can be set while the other is left alone.
                            if (foreFlag == 0)
                            {
                                this.Cells[row, column].ForeColor = foreColor;
                            }
                            else if (foreFlag == 0x80)
                            {
                                this.Cells[row, column].ForeColor = SpreadBinaryHelper.GetColorFromIndex(foreRed);
                            }
                            return true;
                        }
                        // Whole data rows, columns or the sheet default get the colours through a
                        // named style, again honouring both the 0 and 0x80 flags.
                        this.StyleModel.GetDirectInfo(row, column, style2);
                        if (backFlag == 0)
                        {
                            style2.BackColor = backColor;
                        }
                        else if (backFlag == 0x80)
                        {
                            style2.BackColor = SpreadBinaryHelper.GetColorFromIndex(backRed);
                        }
                        if (foreFlag == 0)
                        {
                            style2.ForeColor = foreColor;
                        }
                        else if (foreFlag == 0x80)
                        {
                            style2.ForeColor = SpreadBinaryHelper.GetColorFromIndex(foreRed);
                        }
                        this.StyleModel.SetDirectInfo(row, column, this.GetOrAddNamedStyle(style2));
                        return true;
                    }
                case 6:
                    {
                        // Record 6: a column index and a width whose unit depends on saveVersion,
                        // so a saveVersion record (50) must precede width records for the intended
                        // conversion to apply.
                        int column = binaryReader.ReadInt32();
                        // Width -1 means a default width and values below -1 are divisors of that
                        // default, as the version switch below shows; other values are multiples
                        // of the version's unit.
                        double width = binaryReader.ReadDouble();
                        Graphics graphics = null;
                        // A Graphics for the desktop window supplies the screen DPI and a text
                        // measurement; it is disposed inside the try once those two numbers are
                        // taken.
                        graphics = Graphics.FromHwnd(IntPtr.Zero);
                        // Any exception while measuring or setting the size is swallowed; the
                        // column and width were read before this block, so the stream stays
                        // aligned either way.
                        try
                        {
                            // The font belongs to the header style or the control, so it is only
                            // measured here, never disposed.
                            Font font = this.ColumnHeaderStyleModel.GetCompositeInfo(0, 0, -1, null).Font;
                            // Font fallback order: the column header's composite font, then the
                            // font of the first SpreadView's owner control, then the Windows Forms
                            // default font.
                            if (font == null)
                            {
                                if (this.spreadViews.Count > 0)
                                {
                                    font = ((SpreadView)this.spreadViews[0]).Owner.Font;
                                }
                                else
                                {
                                    font = System.Windows.Forms.Control.DefaultFont;
                                }
                            }
                            // The measured width of the digit "1" is the unit used by save version
                            // 1.
                            SizeF charSize = graphics.MeasureString("1", font);
                            float dpiX = graphics.DpiX;
                            // Disposed here because only charSize and dpiX are needed afterwards.
                            graphics.Dispose();
                            // A saveVersion other than 0, 1 or 2 leaves the stored width untouched
                            // and it is used directly as a pixel count.
                            switch (this.saveVersion)
                            {
                                // Version 1 counts widths in measured "1" widths: -1 gives 8
                                // characters and -n gives 8 / n characters. With a 7-pixel "1", -1
                                // gives 56, -2 gives 28 and a stored 10 gives 70 pixels.
                                case 1:
                                    if (width == -1d)
                                    {
                                        width = Convert.ToDouble(charSize.Width * 8f);
                                    }
                                    else if (width < -1d)
                                    {
                                        width = Convert.ToDouble(charSize.Width * 8f) / -width;
                                    }
                                    else
                                    {
                                        width = Convert.ToDouble(charSize.Width) * width;
                                    }
                                    break;
                                // Version 0 counts units of 8 pixels at 96 DPI, scaled to the
                                // screen DPI. At 96 DPI, -1 becomes 8 then 8 * 8 = 64 pixels, -4
                                // becomes 2 then 16 pixels, and at 120 DPI -1 gives 80 pixels.
                                case 0:
                                    if (width == -1d)
                                    {
                                        width = 8d;
                                    }
                                    else if (width < -1d)
                                    {
                                        width = 8d / (-1d * width);
                                    }
                                    // Unlike version 1, the default and divisor results here still
                                    // pass through this scaling line, since the if branches only
                                    // replace width.
                                    width = 8d * width * Convert.ToDouble(dpiX) / 96d;
                                    break;
                                // Version 2 stores twips (1440 per inch): -1 means 950 twips, so
                                // at 96 DPI the width is 950 * 96 / 1440, about 63.3, and -2 gives
                                // about 31.7 before rounding.
                                case 2:
                                    if (width == -1d)
                                    {
                                        width = 950d;
                                    }
                                    else if (width < -1d)
                                    {
                                        width = 950d / (-1d * width);
                                    }
                                    width = width * dpiX / 1440d;
                                    break;
                            }
                            // Row header columns are sized in their own axis model with the file
                            // index as it stands; everything else is shifted into data space,
                            // where -1 sizes the default for all data columns.
                            if (column < this.LoadedRowHeaderColumnCount && column != -1)
                            {
                                // Convert.ToInt32 on a double rounds to the nearest integer with
                                // ties going to the even value, so 63.33 becomes 63 and 31.5
                                // becomes 32.
                                this.RowHeaderColumnAxisModel.SetSize(column, Convert.ToInt32(width));
                            }
                            else
                            {
                                if (column != -1)
                                {
                                    column -= this.LoadedRowHeaderColumnCount;
                                }
                                this.ColumnAxisModel.SetSize(column, Convert.ToInt32(width));
                            }
                        }
                        catch
                        {
                        }
                        return true;
                    }
                case 7:
                    {
                        // Record 7: three boolean bytes, each followed by a byte that is skipped.
                        byte autoCellTypes = binaryReader.ReadByte();
                        binaryReader.ReadByte();
                        byte autoHeadings = binaryReader.ReadByte();
                        binaryReader.ReadByte();
                        byte autoSizeColumns = binaryReader.ReadByte();
                        binaryReader.ReadByte();
                        // Each byte counts as true when it is non-zero.
                        this.DataAutoCellTypes = Convert.ToBoolean(autoCellTypes, CultureInfo.InvariantCulture);
                        this.DataAutoHeadings = Convert.ToBoolean(autoHeadings, CultureInfo.InvariantCulture);
                        this.DataAutoSizeColumns = Convert.ToBoolean(autoSizeColumns, CultureInfo.InvariantCulture);
                        return true;
                    }
                case 8:
                    {
                        // Record 8: an Int32 and a byte, then a count of characters read one at a
                        // time and dropped; ReadChar consumes as many bytes per character as the
                        // reader's encoding needs.
                        binaryReader.ReadInt32();
                        binaryReader.ReadByte();
                        int length = binaryReader.ReadInt32();
                        for (int i = 0; i < length; i++)
                        {
                            binaryReader.ReadChar();
                        }
                        return true;
                    }
                case 9:
                    {
                        // Record 9 holds two character strings whose lengths come first; both are
                        // read and discarded.
                        int firstLength = binaryReader.ReadInt32();
                        int secondLength = binaryReader.ReadInt32();
                        for (int i = 0; i < firstLength; i++)
                        {
                            binaryReader.ReadChar();
                        }
                        for (int i = 0; i < secondLength; i++)
                        {
                            binaryReader.ReadChar();
                        }
                        return true;
                    }
                case 10:
                    {
                        // Record 10: three Int16 fields, six bytes, skipped.
                        binaryReader.ReadInt16();
                        binaryReader.ReadInt16();
                        binaryReader.ReadInt16();
                        return true;
                    }
                case 11:
                    {
                        // Record 11: a byte, an Int16 and three more bytes, skipped.
                        binaryReader.ReadByte();
                        binaryReader.ReadInt16();
                        binaryReader.ReadByte();
                        binaryReader.ReadByte();
                        binaryReader.ReadByte();
                        return true;
                    }
                case 12:
                    {
                        // Record 12: only the second byte is used; the other eight fields, nine
                        // bytes in all, are read to stay aligned.
                        binaryReader.ReadByte();
                        byte multiSelect = binaryReader.ReadByte();
                        binaryReader.ReadByte();
                        binaryReader.ReadByte();
                        binaryReader.ReadInt16();
                        binaryReader.ReadByte();
                        binaryReader.ReadByte();
                        binaryReader.ReadByte();
                        binaryReader.ReadByte();
                        binaryReader.ReadByte();
                        // A non-zero byte switches selection to MultiRange; a zero byte leaves
                        // whatever policy the sheet already has.
                        if (Convert.ToBoolean(multiSelect, CultureInfo.InvariantCulture))
                        {
                            this.SelectionModel.SelectionPolicy = FarPoint.Win.Spread.Model.SelectionPolicy.MultiRange;
                        }
                        return true;
                    }
                case 13:
                    {
                        // Record 13 assigns a font by index into the table read by record 63.
                        int column = binaryReader.ReadInt32();
                        int row = binaryReader.ReadInt32();
                        short fontIndex = binaryReader.ReadInt16();
                        // Without a font table, or with an index outside it, the record is
                        // ignored; so font assignments only take effect after record 63 has run.
                        // The three fields were read first, so skipping here keeps the stream
                        // aligned.
                        if (this.cachedFonts == null || fontIndex < 0 || fontIndex >= this.cachedFonts.Length)
                        {
                            return true;
                        }
                        // The "Font" prefix plus position and ticks names this style; the name is
                        // only used on the header and whole-row/column paths, since single cells
                        // take the font directly.
                        NamedStyle style = new NamedStyle
                        {
                            Name = "Font" + binaryReader.BaseStream.Position.ToString() + DateTime.Now.Ticks.ToString()
                        };
                        // Corner fonts are dropped.
                        if (column < this.LoadedRowHeaderColumnCount && column != -1 && row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            return true;
                        }
                        if (column < this.LoadedRowHeaderColumnCount && column != -1)
                        {
                            this.RowHeaderStyleModel.GetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, style);
                            // Header cells also bump a per-index counter in cachedFontHeights, so
                            // after loading it holds how many header cells used each font index.
                            style.Font = this.cachedFonts[fontIndex];
                            // The bounds test on cachedFontHeights is separate from the one on
                            // cachedFonts, since the two arrays are only guaranteed the same
                            // length when both come from record 63.
                            if (this.cachedFontHeights != null && fontIndex < this.cachedFontHeights.Length)
                            {
                                this.cachedFontHeights[fontIndex]++;
                            }
                            this.RowHeaderStyleModel.SetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, this.GetOrAddNamedStyle(style));
                            return true;
                        }
                        if (row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            // Column header rows take the file row as it stands; the column is
                            // shifted, so with one header column, file column 1 is column-header
                            // column 0.
                            this.ColumnHeaderStyleModel.GetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, style);
                            style.Font = this.cachedFonts[fontIndex];
                            if (this.cachedFontHeights != null && fontIndex < this.cachedFontHeights.Length)
                            {
                                this.cachedFontHeights[fontIndex]++;
                            }
                            this.ColumnHeaderStyleModel.SetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, this.GetOrAddNamedStyle(style));
                            return true;
                        }
                        if (column != -1)
                        {
                            column -= this.LoadedRowHeaderColumnCount;
                        }
                        if (row != -1)
                        {
                            row -= this.LoadedColumnHeaderRowCount;
                        }
                        // A single data cell gets the cached Font object itself through the Cells
                        // indexer.
                        if (row >= 0 && column >= 0)
                        {
                            this.Cells[row, column].Font = this.cachedFonts[fontIndex];
                            return true;
                        }
                        // Reached only when a coordinate is -1; the font goes on a whole row, a
                        // whole column or the sheet default.
                        this.StyleModel.GetDirectInfo(row, column, style);
                        style.Font = this.cachedFonts[fontIndex];
                        this.StyleModel.SetDirectInfo(row, column, this.GetOrAddNamedStyle(style));
                        return true;
                    }
                case 14:
                    {
                        // Record 14: a count of entries, each four Int32 values, eight single
                        // bytes and a length-prefixed string, all skipped.
                        short count = binaryReader.ReadInt16();
                        for (int i = 0; i < count; i++)
                        {
                            binaryReader.ReadInt32();
                            binaryReader.ReadInt32();
                            binaryReader.ReadInt32();
                            binaryReader.ReadInt32();
                            for (int j = 0; j < 8; j++)
                            {
                                binaryReader.ReadByte();
                            }
                            int length = binaryReader.ReadInt32();
                            SpreadBinaryHelper.ReadString(binaryReader, length, textFormat);
                        }
                        return true;
                    }
                case 15:
                    {
                        // Record 15: the formula text fills the rest of the record, recordLength -
                        // 14, which subtracts the six counted header bytes and the eight bytes of
                        // the two coordinates.
                        int column = binaryReader.ReadInt32();
                        int row = binaryReader.ReadInt32();
                        string formula = SpreadBinaryHelper.ReadString(binaryReader, recordLength - 14, textFormat);
                        // Unlike the style records this test uses OR, so a formula in any header
                        // cell, row or column is dropped. With one header column, file column 0
                        // row 7 is skipped.
                        if (column < this.LoadedRowHeaderColumnCount && column != -1 || row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            return true;
                        }
                        if (column != -1)
                        {
                            column -= this.LoadedRowHeaderColumnCount;
                        }
                        if (row != -1)
                        {
                            row -= this.LoadedColumnHeaderRowCount;
                        }
                        // SetFormula gets data-space coordinates, with -1 left as read.
                        this.SetFormula(row, column, formula);
                        return true;
                    }
                case 16:
                    {
                        // Record 16: coordinates, two skipped bytes and the byte length of a
                        // parsed formula.
                        int column = binaryReader.ReadInt32();
                        int row = binaryReader.ReadInt32();
                        binaryReader.ReadByte();
                        binaryReader.ReadByte();
                        int length = binaryReader.ReadInt32();
                        // The formula is parsed before the header test, so its bytes are always
                        // consumed even when the result is thrown away.
                        Expression expression = this.ParseBiffFormula(binaryReader, length, textFormat, Sheets);
                        if (column < this.LoadedRowHeaderColumnCount && column != -1 || row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            return true;
                        }
                        if (column != -1)
                        {
                            column -= this.LoadedRowHeaderColumnCount;
                        }
                        if (row != -1)
                        {
                            row -= this.LoadedColumnHeaderRowCount;
                        }
                        // SetExpression stores the parsed Expression object rather than formula
                        // text.
                        this.SetExpression(row, column, expression);
                        return true;
                    }
                case 17:
                    {
                        // Record 17: frozen column count comes before frozen row count in the
                        // file.
                        int frozenColumns = binaryReader.ReadInt32();
                        int frozenRows = binaryReader.ReadInt32();
                        this.FrozenColumnCount = frozenColumns;
                        this.FrozenRowCount = frozenRows;
                        return true;
                    }
                case 18:
                    {
                        // Record 18: one colour with a flag byte, then four bytes that are
                        // skipped.
                        int red = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        int green = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        int blue = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        int flag = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        binaryReader.ReadByte();
                        binaryReader.ReadByte();
                        binaryReader.ReadByte();
                        binaryReader.ReadByte();
                        // Only flag 0 applies the colour; any other flag keeps the current gray
                        // area colour.
                        if (flag == 0)
                        {
                            this.GrayAreaBackColor = Color.FromArgb(red, green, blue);
                        }
                        return true;
                    }
                case 19:
                    {
                        // Record 19: bit 1 of lines turns on flat horizontal grid lines and bit 2
                        // flat vertical ones, both in the same colour; a clear bit sets
                        // GridLineType.None. For example lines = 2 gives vertical lines only.
                        short lines = binaryReader.ReadInt16();
                        int red = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        int green = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        int blue = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        // The byte after the RGB bytes is not used for grid lines.
                        binaryReader.ReadByte();
                        Color gridColor = Color.FromArgb(red, green, blue);
                        if ((lines & 1) != 0)
                        {
                            this.HorizontalGridLine = new GridLine(GridLineType.Flat, gridColor);
                        }
                        else
                        {
                            this.HorizontalGridLine = new GridLine(GridLineType.None);
                        }
                        if ((lines & 2) != 0)
                        {
                            this.VerticalGridLine = new GridLine(GridLineType.Flat, gridColor);
                        }
                        else
                        {
                            this.VerticalGridLine = new GridLine(GridLineType.None);
                        }
                        return true;
                    }
                case 20:
                    {
                        // Record 20: header auto text modes and starting numbers for the header
                        // labels.
                        short columnAutoText = binaryReader.ReadInt16();
                        short rowAutoText = binaryReader.ReadInt16();
                        int startingColumn = binaryReader.ReadInt32();
                        int startingRow = binaryReader.ReadInt32();
                        // A stored -1 becomes 0 before the cast; other values are cast to
                        // HeaderAutoText unchecked.
                        this.ColumnHeaderAutoText = (HeaderAutoText)(columnAutoText != -1 ? columnAutoText : 0);
                        this.RowHeaderAutoText = (HeaderAutoText)(rowAutoText != -1 ? rowAutoText : 0);
                        this.StartingColumnNumber = startingColumn;
                        this.StartingRowNumber = startingRow;
                        return true;
                    }
                case 21:
                    {
                        // Record 21: an integer tag for a cell, whole row or whole column.
                        int column = binaryReader.ReadInt32();
                        int row = binaryReader.ReadInt32();
                        int tag = binaryReader.ReadInt32();
                        if (column < this.LoadedRowHeaderColumnCount && column != -1 && row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            return true;
                        }
                        if (column < this.LoadedRowHeaderColumnCount && column != -1)
                        {
                            // Row header tag: the file row is shifted past the column header rows,
                            // and -1 stays -1.
                            this.RowHeaderDataModel.SetTag(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, tag);
                            return true;
                        }
                        if (row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            // Column header tag: the file column is shifted past the row header
                            // columns.
                            this.ColumnHeaderDataModel.SetTag(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, tag);
                            return true;
                        }
                        if (column != -1)
                        {
                            column -= this.LoadedRowHeaderColumnCount;
                        }
                        if (row != -1)
                        {
                            row -= this.LoadedColumnHeaderRowCount;
                        }
                        // Data tags go straight to the data model with shifted coordinates, -1
                        // included.
                        this.DataModel.SetTag(row, column, tag);
                        return true;
                    }
                case 22:
                    {
                        // Record 22: iterative calculation settings; a non-zero byte enables
                        // iteration.
                        byte iteration = binaryReader.ReadByte();
                        short maximumIterations = binaryReader.ReadInt16();
                        double maximumChange = binaryReader.ReadDouble();
                        this.Iteration = iteration != 0;
                        this.MaximumIterations = maximumIterations;
                        this.MaximumChange = maximumChange;
                        return true;
                    }
                case 23:
                    {
                        // Record 23: the locked state for a cell, whole row or column.
                        int column = binaryReader.ReadInt32();
                        int row = binaryReader.ReadInt32();
                        byte locked = binaryReader.ReadByte();
                        // This style gets no generated name, unlike the border, colour and font
                        // records.
                        NamedStyle style = new NamedStyle();
                        if (column < this.LoadedRowHeaderColumnCount && column != -1 && row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            return true;
                        }
                        if (column < this.LoadedRowHeaderColumnCount && column != -1)
                        {
                            this.RowHeaderStyleModel.GetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, style);
                            // Header lock uses Convert.ToBoolean, so any non-zero byte locks.
                            style.Locked = Convert.ToBoolean(locked, CultureInfo.InvariantCulture);
                            this.RowHeaderStyleModel.SetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, this.GetOrAddNamedStyle(style));
                            return true;
                        }
                        if (row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            this.ColumnHeaderStyleModel.GetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, style);
                            style.Locked = Convert.ToBoolean(locked, CultureInfo.InvariantCulture);
                            this.ColumnHeaderStyleModel.SetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, this.GetOrAddNamedStyle(style));
                            return true;
                        }
                        if (column != -1)
                        {
                            column -= this.LoadedRowHeaderColumnCount;
                        }
                        if (row != -1)
                        {
                            row -= this.LoadedColumnHeaderRowCount;
                        }
                        if (row >= 0 && column >= 0)
                        {
                            // Data cells and data rows or columns compare the byte with 1 exactly,
                            // so a byte of 2 locks a header cell but leaves a data cell unlocked.
                            this.Cells[row, column].Locked = Convert.ToInt32(locked, CultureInfo.InvariantCulture) == 1;
                            return true;
                        }
                        this.StyleModel.GetDirectInfo(row, column, style);
                        style.Locked = Convert.ToInt32(locked, CultureInfo.InvariantCulture) == 1;
                        this.StyleModel.SetDirectInfo(row, column, this.GetOrAddNamedStyle(style));
                        return true;
                    }
                case 24:
                    {
                        // Record 24: locked-cell back and fore colours, each applied only when its
                        // flag byte is 0.
                        int backRed = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        int backGreen = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        int backBlue = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        int backFlag = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        int foreRed = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        int foreGreen = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        int foreBlue = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        int foreFlag = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        if (backFlag == 0)
                        {
                            this.LockBackColor = Color.FromArgb(backRed, backGreen, backBlue);
                        }
                        if (foreFlag == 0)
                        {
                            this.LockForeColor = Color.FromArgb(foreRed, foreGreen, foreBlue);
                        }
                        return true;
                    }
                case 25:
                    {
                        // Record 25: column count is read before row count, and both are applied
                        // as data counts.
                        int columnCount = binaryReader.ReadInt32();
                        int rowCount = binaryReader.ReadInt32();
                        this.ColumnCount = columnCount;
                        this.RowCount = rowCount;
                        return true;
                    }
                case 28:
                    {
                        // Record 28: custom names; the Int32 after the count is skipped, and
                        // nameTable is replaced with a fresh array sized by the count.
                        short count = binaryReader.ReadInt16();
                        binaryReader.ReadInt32();
                        this.nameTable = new string[count];
                        for (int i = 0; i < count; i++)
                        {
                            // Each entry gives both lengths first, then the name string, then the
                            // formula bytes for that name.
                            int nameLength = binaryReader.ReadInt32();
                            int expressionLength = binaryReader.ReadInt32();
                            string name = SpreadBinaryHelper.ReadString(binaryReader, nameLength, textFormat);
                            // The expression is parsed with the same parser as record 16, given
                            // the sheet collection to resolve references.
                            Expression expression = this.ParseBiffFormula(binaryReader, expressionLength, textFormat, Sheets);
                            this.AddCustomName(name, expression);
                            // nameTable keeps the names in file order, so index i in the array
                            // matches the i-th entry of this record.
                            this.nameTable[i] = name;
                        }
                        return true;
                    }
                case 29:
                    {
                        // Record 29: the Int16 is cast straight to OperationMode without range
                        // checking.
                        short mode = binaryReader.ReadInt16();
                        this.OperationMode = (OperationMode)mode;
                        return true;
                    }
                case 31:
                    {
                        byte protect = binaryReader.ReadByte();
                        this.Protect = Convert.ToBoolean(protect, CultureInfo.InvariantCulture);
                        return true;
                    }
                case 32:
                    {
                        // Record 32: values 0 and 1 both select A1 and value 2 selects R1C1; any
                        // other value leaves the reference style unchanged.
                        short referenceStyle = binaryReader.ReadInt16();
                        switch (referenceStyle)
                        {
                            case 0:
                                this.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                                break;
                            case 1:
                                this.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                                break;
                            case 2:
                                this.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
                                break;
                        }
                        return true;
                    }
                case 33:
                    {
                        // Record 33: two booleans, columns before rows.
                        byte restrictColumns = binaryReader.ReadByte();
                        byte restrictRows = binaryReader.ReadByte();
                        this.RestrictColumns = Convert.ToBoolean(restrictColumns, CultureInfo.InvariantCulture);
                        this.RestrictRows = Convert.ToBoolean(restrictRows, CultureInfo.InvariantCulture);
                        return true;
                    }
                case 34:
                    {
                        // Record 34: a row index and a height whose unit depends on saveVersion,
                        // so this record relies on record 50 having come first.
                        int row = binaryReader.ReadInt32();
                        double height = binaryReader.ReadDouble();
                        int twips = 0;
                        Graphics graphics = null;
                        // A desktop Graphics is used only for its vertical DPI and is disposed at
                        // once.
                        graphics = Graphics.FromHwnd(IntPtr.Zero);
                        double dpiY = Convert.ToDouble(graphics.DpiY);
                        graphics.Dispose();
                        // Heights of zero or below leave twips at 0, so the row ends up 0 pixels
                        // high; a saveVersion other than 0, 1 or 2 also leaves 0.
                        if (height > 0d)
                        {
                            switch (this.saveVersion)
                            {
                                // Versions 0 and 1 store points; times 20 gives twips. For example
                                // 12.75 points is 255 twips, which at 96 DPI is 255 * 96 / 1440 =
                                // 17 pixels.
                                case 0:
                                case 1:
                                    twips = Convert.ToInt32(height * 20d);
                                    break;
                                // Version 2 already stores twips, so 300 becomes 20 pixels at 96
                                // DPI.
                                case 2:
                                    twips = Convert.ToInt32(height);
                                    break;
                            }
                        }
                        double pixels = twips * dpiY / 1440d;
                        // Column header rows are sized in their own axis model; heights have no
                        // row-header-column case because only the row index matters.
                        if (row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            this.ColumnHeaderRowAxisModel.SetSize(row, Convert.ToInt32(pixels));
                            return true;
                        }
                        if (row != -1)
                        {
                            row -= this.LoadedColumnHeaderRowCount;
                        }
                        // A row of -1 sets the default height of all data rows.
                        this.RowAxisModel.SetSize(row, Convert.ToInt32(pixels));
                        return true;
                    }
                case 35:
                    {
                        // Record 35: five bytes skipped.
                        binaryReader.ReadByte();
                        binaryReader.ReadByte();
                        binaryReader.ReadByte();
                        binaryReader.ReadByte();
                        binaryReader.ReadByte();
                        return true;
                    }
                case 36:
                    {
                        // Record 36: one Int16 skipped.
                        binaryReader.ReadInt16();
                        return true;
                    }
                case 37:
                    {
                        // Record 37: sixteen bytes read as four groups of red, green, blue and a
                        // flag, for horizontal, vertical, header-horizontal and header-vertical
                        // grid colours.
                        int[] parts = new int[16];
                        for (int i = 0; i < 16; i++)
                        {
                            parts[i] = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        }
                        // Groups one to three apply only when their flag byte is 0; these private
                        // fields are also used later by record 48 for bevel border colours.
                        if (parts[3] == 0)
                        {
                            this.horizontalGridLineColor = Color.FromArgb(parts[0], parts[1], parts[2]);
                        }
                        if (parts[7] == 0)
                        {
                            this.verticalGridLineColor = Color.FromArgb(parts[4], parts[5], parts[6]);
                        }
                        if (parts[11] == 0)
                        {
                            this.headerHorizontalGridLineColor = Color.FromArgb(parts[8], parts[9], parts[10]);
                        }
                        // The fourth group has no flag test: a first byte of 20 selects
                        // SystemColors.ControlLightLight, and any other value uses the three bytes
                        // as RGB, so a colour always gets stored here.
                        if (parts[12] == 20)
                        {
                            this.headerVerticalGridLineColor = SystemColors.ControlLightLight;
                        }
                        else
                        {
                            this.headerVerticalGridLineColor = Color.FromArgb(parts[12], parts[13], parts[14]);
                        }
                        // The horizontal grid colour is reused as the back colour of the corner
                        // and both header defaults.
                        if (parts[3] == 0)
                        {
                            this.SheetCornerStyle.BackColor = this.horizontalGridLineColor;
                            this.ColumnHeader.DefaultStyle.BackColor = this.horizontalGridLineColor;
                            this.RowHeader.DefaultStyle.BackColor = this.horizontalGridLineColor;
                        }
                        // The vertical grid colour likewise becomes their fore colour, again only
                        // when its flag was 0.
                        if (parts[7] == 0)
                        {
                            this.ColumnHeader.DefaultStyle.ForeColor = this.verticalGridLineColor;
                            this.RowHeader.DefaultStyle.ForeColor = this.verticalGridLineColor;
                            this.SheetCornerStyle.ForeColor = this.verticalGridLineColor;
                        }
                        return true;
                    }
                case 38:
                    {
                        // Record 38: a button cell type with colours, text, optional up and down
                        // pictures and alignment flags.
                        Bitmap upPicture = null;
                        Bitmap downPicture = null;
                        int column = binaryReader.ReadInt32();
                        int row = binaryReader.ReadInt32();
                        int flags = binaryReader.ReadInt32();
                        short upPictureFlags = binaryReader.ReadInt16();
                        short downPictureFlags = binaryReader.ReadInt16();
                        short twoState = binaryReader.ReadInt16();
                        short shadowSize = binaryReader.ReadInt16();
                        // The cell type is built before routing, so it is also built, and cached
                        // below, for corner coordinates that are then dropped.
                        ButtonCellType buttonType = new ButtonCellType();
                        int red = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        int green = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        int blue = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        binaryReader.ReadByte();
                        // Pure white (255, 255, 255) is treated as "not set" and leaves the
                        // ButtonCellType default colour, so a deliberately white button colour
                        // cannot be stored through this record.
                        if (red != 255 || green != 255 || blue != 255)
                        {
                            buttonType.ButtonColor = Color.FromArgb(red, green, blue);
                        }
                        red = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        green = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        blue = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        binaryReader.ReadByte();
                        if (red != 255 || green != 255 || blue != 255)
                        {
                            buttonType.TextColor = Color.FromArgb(red, green, blue);
                        }
                        red = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        green = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        blue = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        binaryReader.ReadByte();
                        if (red != 255 || green != 255 || blue != 255)
                        {
                            buttonType.LightColor = Color.FromArgb(red, green, blue);
                        }
                        // Four bytes between the light and dark colours are skipped.
                        binaryReader.ReadByte();
                        binaryReader.ReadByte();
                        binaryReader.ReadByte();
                        binaryReader.ReadByte();
                        red = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        green = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        blue = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        binaryReader.ReadByte();
                        if (red != 255 || green != 255 || blue != 255)
                        {
                            buttonType.DarkColor = Color.FromArgb(red, green, blue);
                        }
                        // Eight more bytes are skipped before the three lengths.
                        binaryReader.ReadByte();
                        binaryReader.ReadByte();
                        binaryReader.ReadByte();
                        binaryReader.ReadByte();
                        binaryReader.ReadByte();
                        binaryReader.ReadByte();
                        binaryReader.ReadByte();
                        binaryReader.ReadByte();
                        int textLength = binaryReader.ReadInt32();
                        int upLength = binaryReader.ReadInt32();
                        int downLength = binaryReader.ReadInt32();
                        // The text is read before any picture bytes because the file stores it
                        // first.
                        string text = SpreadBinaryHelper.ReadString(binaryReader, textLength, textFormat);
                        // Picture data is decoded only when bit 4 of its flags is set: bit 2 then
                        // means a bitmap and bit 1 a DIB, and the helpers are given no length, so
                        // they consume the picture bytes themselves. With bit 4 clear the upLength
                        // bytes are skipped raw.
                        if (upLength != 0)
                        {
                            if ((upPictureFlags & 4) != 0)
                            {
                                if ((upPictureFlags & 2) != 0)
                                {
                                    upPicture = SpreadBinaryHelper.ReadBitmap(binaryReader);
                                }
                                else if ((upPictureFlags & 1) != 0)
                                {
                                    upPicture = SpreadBinaryHelper.ReadDib(binaryReader);
                                }
                            }
                            else
                            {
                                binaryReader.ReadBytes(upLength);
                            }
                        }
                        // The down picture follows the same rules with its own flags and length.
                        if (downLength != 0)
                        {
                            if ((downPictureFlags & 4) != 0)
                            {
                                if ((downPictureFlags & 2) != 0)
                                {
                                    downPicture = SpreadBinaryHelper.ReadBitmap(binaryReader);
                                }
                                else if ((downPictureFlags & 1) != 0)
                                {
                                    downPicture = SpreadBinaryHelper.ReadDib(binaryReader);
                                }
                            }
                            else
                            {
                                binaryReader.ReadBytes(downLength);
                            }
                        }
                        buttonType.Text = text;
                        // ShadowSize takes the stored Int16 as it is.
                        buttonType.ShadowSize = shadowSize;
                        // Text placement tests run in order and a later match overwrites an
                        // earlier one; flags 10 (2 + 8) end as TextLeftPictRight.
                        if ((flags & 2) != 0)
                        {
                            buttonType.TextAlign = ButtonTextAlign.TextTopPictBottom;
                        }
                        if ((flags & 4) != 0)
                        {
                            buttonType.TextAlign = ButtonTextAlign.TextBottomPictTop;
                        }
                        if ((flags & 8) != 0)
                        {
                            buttonType.TextAlign = ButtonTextAlign.TextLeftPictRight;
                        }
                        if ((flags & 16) != 0)
                        {
                            buttonType.TextAlign = ButtonTextAlign.TextRightPictLeft;
                        }
                        // Only exactly 1 means two-state.
                        buttonType.TwoState = twoState == 1;
                        if (upPicture != null)
                        {
                            buttonType.Picture = upPicture;
                        }
                        if (downPicture != null)
                        {
                            buttonType.PictureDown = downPicture;
                        }
                        // This StyleInfo carries only the alignment and cell type that will be
                        // composed onto the target style.
                        StyleInfo style = new StyleInfo();
                        // Serializing the cell type gives a text key for its settings; two buttons
                        // with identical settings produce identical XML, so the later one can
                        // reuse the first instance instead of keeping a second.
                        string typeXml = Serializer.GetObjectXml((ISerializeSupport)buttonType, "root");
                        bool typeFound = false;
                        int typeIndex = -1;
                        // The type test keeps a different cell type whose XML happens to match
                        // from being reused as a button; the first match wins.
                        for (int i = 0; i < this.cachedSpans.Count; i++)
                        {
                            if (this.cachedSpans[i] is ButtonCellType && string.Compare(typeXml, this.cachedSpanOwners[i].ToString()) == 0)
                            {
                                typeFound = true;
                                typeIndex = i;
                                break;
                            }
                        }
                        // A new type is appended to both lists in the same step, keeping the index
                        // pairing intact.
                        if (!typeFound)
                        {
                            this.cachedSpans.Add(buttonType);
                            this.cachedSpanOwners.Add(typeXml);
                        }
                        // Vertical alignment: top is tested before center and center before
                        // bottom, so the first set bit wins; with none of them set the alignment
                        // stays unset.
                        if ((flags & 65536) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Top;
                        }
                        else if ((flags & 131072) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Center;
                        }
                        else if ((flags & 262144) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Bottom;
                        }
                        // Horizontal alignment also accepts the low bits 1 (center) and 2 (right);
                        // flags = 2 therefore gives right alignment as well as TextTopPictBottom
                        // above.
                        if ((flags & 1048576) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Left;
                        }
                        else if ((flags & 2097152) != 0 || (flags & 1) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Center;
                        }
                        else if ((flags & 4194304) != 0 || (flags & 2) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Right;
                        }
                        // Caching above has already happened, so a corner record can leave a type
                        // in the cache that no cell uses.
                        if (column < this.LoadedRowHeaderColumnCount && column != -1 && row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            return true;
                        }
                        if (column < this.LoadedRowHeaderColumnCount && column != -1)
                        {
                            // Header cells need a NamedStyle for GetOrAddNamedStyle, so the
                            // current direct style is copied into a fresh one before the button
                            // style is composed onto it.
                            NamedStyle headerStyle = new NamedStyle();
                            this.RowHeaderStyleModel.GetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, headerStyle);
                            // When an identical button was already cached, the cached instance is
                            // assigned and the new one is discarded.
                            style.CellType = typeFound ? (ButtonCellType)this.cachedSpans[typeIndex] : buttonType;
                            headerStyle.Compose(style, true);
                            // The generated name is set after Compose, so the "Button" prefix is
                            // what the stored style carries.
                            headerStyle.Name = "Button" + binaryReader.BaseStream.Position.ToString() + DateTime.Now.Ticks.ToString();
                            this.RowHeaderStyleModel.SetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, this.GetOrAddNamedStyle(headerStyle));
                            return true;
                        }
                        if (row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            NamedStyle headerStyle = new NamedStyle();
                            this.ColumnHeaderStyleModel.GetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, headerStyle);
                            style.CellType = typeFound ? (ButtonCellType)this.cachedSpans[typeIndex] : buttonType;
                            headerStyle.Compose(style, true);
                            headerStyle.Name = "Button" + binaryReader.BaseStream.Position.ToString() + DateTime.Now.Ticks.ToString();
                            this.ColumnHeaderStyleModel.SetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, this.GetOrAddNamedStyle(headerStyle));
                            return true;
                        }
                        // Data cells use a plain StyleInfo stored directly, without a generated
                        // name or GetOrAddNamedStyle.
                        StyleInfo cellStyle = new StyleInfo();
                        if (column != -1)
                        {
                            column -= this.LoadedRowHeaderColumnCount;
                        }
                        if (row != -1)
                        {
                            row -= this.LoadedColumnHeaderRowCount;
                        }
                        // Existing direct settings for the cell, row, column or sheet default are
                        // read first so composing keeps them.
                        this.StyleModel.GetDirectInfo(row, column, cellStyle);
                        style.CellType = typeFound ? (ButtonCellType)this.cachedSpans[typeIndex] : buttonType;
                        cellStyle.Compose(style, true);
                        this.StyleModel.SetDirectInfo(row, column, cellStyle);
                        return true;
                    }
                case 39:
                    {
                        // Record 39: a check box cell type with nine picture slots, a caption and
                        // flags.
                        int column = binaryReader.ReadInt32();
                        int row = binaryReader.ReadInt32();
                        int flags = binaryReader.ReadInt32();
                        // All nine picture flags come first, then the caption length and nine
                        // picture lengths, then the caption, then the pictures in slot order.
                        short[] pictureFlags = new short[9];
                        for (int i = 0; i < 9; i++)
                        {
                            pictureFlags[i] = binaryReader.ReadInt16();
                        }
                        int captionLength = binaryReader.ReadInt32();
                        int[] pictureLengths = new int[9];
                        for (int i = 0; i < 9; i++)
                        {
                            pictureLengths[i] = binaryReader.ReadInt32();
                        }
                        string caption = SpreadBinaryHelper.ReadString(binaryReader, captionLength, textFormat);
                        Bitmap[] pictures = new Bitmap[9];
                        for (int i = 0; i < 9; i++)
                        {
                            // A slot is decoded only when it has a non-zero length and bit 4 set;
                            // bit 2 then selects a bitmap and bit 1 a DIB.
                            if (pictureLengths[i] != 0 && (pictureFlags[i] & 4) != 0)
                            {
                                if ((pictureFlags[i] & 2) != 0)
                                {
                                    pictures[i] = SpreadBinaryHelper.ReadBitmap(binaryReader);
                                }
                                else if ((pictureFlags[i] & 1) != 0)
                                {
                                    pictures[i] = SpreadBinaryHelper.ReadDib(binaryReader);
                                }
                            }
                        }
                        StyleInfo style = new StyleInfo();
                        CheckBoxCellType checkType = new CheckBoxCellType();
                        // File slots map to Picture indices unchanged except for three: slot 3
                        // goes to index 2, slot 4 to index 3 and slot 2 to index 4.
                        if (pictures[0] != null)
                        {
                            checkType.Picture[0] = pictures[0];
                        }
                        if (pictures[1] != null)
                        {
                            checkType.Picture[1] = pictures[1];
                        }
                        if (pictures[3] != null)
                        {
                            checkType.Picture[2] = pictures[3];
                        }
                        if (pictures[4] != null)
                        {
                            checkType.Picture[3] = pictures[4];
                        }
                        if (pictures[2] != null)
                        {
                            checkType.Picture[4] = pictures[2];
                        }
                        if (pictures[5] != null)
                        {
                            checkType.Picture[5] = pictures[5];
                        }
                        if (pictures[6] != null)
                        {
                            checkType.Picture[6] = pictures[6];
                        }
                        if (pictures[7] != null)
                        {
                            checkType.Picture[7] = pictures[7];
                        }
                        if (pictures[8] != null)
                        {
                            checkType.Picture[8] = pictures[8];
                        }
                        checkType.Caption = caption;
                        // Three-state needs both bits 2 and 4 (mask 6); flags 2 alone does not
                        // enable it but does right-align below.
                        if ((flags & 6) == 6)
                        {
                            checkType.ThreeState = true;
                        }
                        // Bit 32 puts the caption left of the picture.
                        if ((flags & 32) == 32)
                        {
                            checkType.TextAlign = ButtonTextAlign.TextLeftPictRight;
                        }
                        // Mask 768 needs both bits 256 and 512 to center; the later left, center
                        // and right tests can still overwrite this.
                        if ((flags & 768) == 768)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Center;
                        }
                        if ((flags & 65536) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Top;
                        }
                        else if ((flags & 131072) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Center;
                        }
                        else if ((flags & 262144) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Bottom;
                        }
                        if ((flags & 1048576) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Left;
                        }
                        else if ((flags & 2097152) != 0 || (flags & 1) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Center;
                        }
                        else if ((flags & 4194304) != 0 || (flags & 2) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Right;
                        }
                        // Check boxes are deduplicated by XML like buttons, and only against
                        // earlier CheckBoxCellType entries.
                        string typeXml = Serializer.GetObjectXml((ISerializeSupport)checkType, "root");
                        bool typeFound = false;
                        int typeIndex = -1;
                        for (int i = 0; i < this.cachedSpans.Count; i++)
                        {
                            if (this.cachedSpans[i] is CheckBoxCellType && string.Compare(typeXml, this.cachedSpanOwners[i].ToString()) == 0)
                            {
                                typeFound = true;
                                typeIndex = i;
                                break;
                            }
                        }
                        if (!typeFound)
                        {
                            this.cachedSpans.Add(checkType);
                            this.cachedSpanOwners.Add(typeXml);
                        }
                        // Corner check boxes are dropped after caching.
                        if (column < this.LoadedRowHeaderColumnCount && column != -1 && row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            return true;
                        }
                        if (column < this.LoadedRowHeaderColumnCount && column != -1)
                        {
                            // Row header: existing settings are merged with the check box style
                            // into a named style prefixed "CheckBox".
                            NamedStyle headerStyle = new NamedStyle();
                            this.RowHeaderStyleModel.GetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, headerStyle);
                            style.CellType = typeFound ? (CheckBoxCellType)this.cachedSpans[typeIndex] : checkType;
                            headerStyle.Compose(style, true);
                            headerStyle.Name = "CheckBox" + binaryReader.BaseStream.Position.ToString() + DateTime.Now.Ticks.ToString();
                            this.RowHeaderStyleModel.SetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, this.GetOrAddNamedStyle(headerStyle));
                            return true;
                        }
                        if (row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            NamedStyle headerStyle = new NamedStyle();
                            this.ColumnHeaderStyleModel.GetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, headerStyle);
                            style.CellType = typeFound ? (CheckBoxCellType)this.cachedSpans[typeIndex] : checkType;
                            headerStyle.Compose(style, true);
                            headerStyle.Name = "CheckBox" + binaryReader.BaseStream.Position.ToString() + DateTime.Now.Ticks.ToString();
                            this.ColumnHeaderStyleModel.SetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, this.GetOrAddNamedStyle(headerStyle));
                            return true;
                        }
                        // Data area: composed into a plain StyleInfo and stored without naming.
                        StyleInfo cellStyle = new StyleInfo();
                        if (column != -1)
                        {
                            column -= this.LoadedRowHeaderColumnCount;
                        }
                        if (row != -1)
                        {
                            row -= this.LoadedColumnHeaderRowCount;
                        }
                        this.StyleModel.GetDirectInfo(row, column, cellStyle);
                        style.CellType = typeFound ? (CheckBoxCellType)this.cachedSpans[typeIndex] : checkType;
                        cellStyle.Compose(style, true);
                        this.StyleModel.SetDirectInfo(row, column, cellStyle);
                        return true;
                    }
                case 40:
                    {
                        // Record 40: a combo box whose items follow the three Int32 fields as a
                        // list of characters.
                        int column = binaryReader.ReadInt32();
                        int row = binaryReader.ReadInt32();
                        int flags = binaryReader.ReadInt32();
                        ArrayList items = new ArrayList();
                        // position counts characters taken, terminators included, and the loop
                        // stops once it reaches recordLength - 25; each pass reads one item ended
                        // by a tab or NUL character.
                        int position = 0;
                        while (position < recordLength - 25)
                        {
                            StringBuilder item = new StringBuilder();
                            // The first character is read before the inner test, so an empty item
                            // (two terminators in a row) is still added as an empty string.
                            char ch = binaryReader.ReadChar();
                            while (ch != '\t' && ch != 0)
                            {
                                item.Append(ch);
                                ch = binaryReader.ReadChar();
                                position++;
                            }
                            items.Add(item.ToString());
                            position++;
                        }
                        StyleInfo style = new StyleInfo();
                        ComboBoxCellType comboType = new ComboBoxCellType();
                        // The ArrayList is copied into a string array because Items takes
                        // string[].
                        string[] itemTexts = new string[items.Count];
                        for (int i = 0; i < items.Count; i++)
                        {
                            itemTexts[i] = items[i].ToString();
                        }
                        comboType.Items = itemTexts;
                        // The alignment tests here follow the same order as the button record, so
                        // with no alignment bits the style keeps unset alignments.
                        if ((flags & 65536) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Top;
                        }
                        else if ((flags & 131072) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Center;
                        }
                        else if ((flags & 262144) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Bottom;
                        }
                        if ((flags & 1048576) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Left;
                        }
                        else if ((flags & 2097152) != 0 || (flags & 1) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Center;
                        }
                        else if ((flags & 4194304) != 0 || (flags & 2) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Right;
                        }
                        // Combo boxes with the same item list and settings share one cached
                        // instance.
                        string typeXml = Serializer.GetObjectXml((ISerializeSupport)comboType, "root");
                        bool typeFound = false;
                        int typeIndex = -1;
                        for (int i = 0; i < this.cachedSpans.Count; i++)
                        {
                            if (this.cachedSpans[i] is ComboBoxCellType && string.Compare(typeXml, this.cachedSpanOwners[i].ToString()) == 0)
                            {
                                typeFound = true;
                                typeIndex = i;
                                break;
                            }
                        }
                        if (!typeFound)
                        {
                            this.cachedSpans.Add(comboType);
                            this.cachedSpanOwners.Add(typeXml);
                        }
                        // Corner combo boxes are dropped.
                        if (column < this.LoadedRowHeaderColumnCount && column != -1 && row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            return true;
                        }
                        if (column < this.LoadedRowHeaderColumnCount && column != -1)
                        {
                            NamedStyle headerStyle = new NamedStyle();
                            this.RowHeaderStyleModel.GetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, headerStyle);
                            style.CellType = typeFound ? (ComboBoxCellType)this.cachedSpans[typeIndex] : comboType;
                            headerStyle.Compose(style, true);
                            // The "ComboBox" prefix is used for header styles from this record;
                            // record 77 uses "ComboEx".
                            headerStyle.Name = "ComboBox" + binaryReader.BaseStream.Position.ToString() + DateTime.Now.Ticks.ToString();
                            this.RowHeaderStyleModel.SetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, this.GetOrAddNamedStyle(headerStyle));
                            return true;
                        }
                        if (row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            NamedStyle headerStyle = new NamedStyle();
                            this.ColumnHeaderStyleModel.GetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, headerStyle);
                            style.CellType = typeFound ? (ComboBoxCellType)this.cachedSpans[typeIndex] : comboType;
                            headerStyle.Compose(style, true);
                            headerStyle.Name = "ComboBox" + binaryReader.BaseStream.Position.ToString() + DateTime.Now.Ticks.ToString();
                            this.ColumnHeaderStyleModel.SetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, this.GetOrAddNamedStyle(headerStyle));
                            return true;
                        }
                        // Data cells and whole data rows or columns get the composed StyleInfo
                        // directly.
                        StyleInfo cellStyle = new StyleInfo();
                        if (column != -1)
                        {
                            column -= this.LoadedRowHeaderColumnCount;
                        }
                        if (row != -1)
                        {
                            row -= this.LoadedColumnHeaderRowCount;
                        }
                        this.StyleModel.GetDirectInfo(row, column, cellStyle);
                        style.CellType = typeFound ? (ComboBoxCellType)this.cachedSpans[typeIndex] : comboType;
                        cellStyle.Compose(style, true);
                        this.StyleModel.SetDirectInfo(row, column, cellStyle);
                        return true;
                    }
                case 41:
                    {
                        // Record 41: a date cell type with optional format, separator, century
                        // flag, spin buttons and a date range.
                        int column = binaryReader.ReadInt32();
                        int row = binaryReader.ReadInt32();
                        int flags = binaryReader.ReadInt32();
                        byte useFormat = binaryReader.ReadByte();
                        byte useRange = binaryReader.ReadByte();
                        short dateFormat = binaryReader.ReadInt16();
                        short separator = binaryReader.ReadInt16();
                        byte century = binaryReader.ReadByte();
                        byte spin = binaryReader.ReadByte();
                        short minYear = binaryReader.ReadInt16();
                        short minMonth = binaryReader.ReadInt16();
                        short minDay = binaryReader.ReadInt16();
                        short maxYear = binaryReader.ReadInt16();
                        short maxMonth = binaryReader.ReadInt16();
                        short maxDay = binaryReader.ReadInt16();
                        StyleInfo style = new StyleInfo();
                        DateTimeCellType dateType = new DateTimeCellType();
                        // Spin buttons follow the spin byte, any non-zero value meaning on.
                        dateType.SpinButton = Convert.ToBoolean(spin, CultureInfo.InvariantCulture);
                        // The range is applied only when useRange is non-zero; the stored dates
                        // are otherwise ignored.
                        if (Convert.ToBoolean(useRange, CultureInfo.InvariantCulture))
                        {
                            // Out-of-range months become January and out-of-range days become the
                            // 1st, so 2023-02-30 is stored as 2023-02-01 and month 13 as January.
                            // The year is not checked, and DateTime.DaysInMonth and the DateTime
                            // constructor throw for a year outside 1 to 9999.
                            if (minMonth < 1 || minMonth > 12)
                            {
                                minMonth = 1;
                            }
                            if (minDay < 1 || minDay > DateTime.DaysInMonth(minYear, minMonth))
                            {
                                minDay = 1;
                            }
                            if (maxMonth < 1 || maxMonth > 12)
                            {
                                maxMonth = 1;
                            }
                            if (maxDay < 1 || maxDay > DateTime.DaysInMonth(maxYear, maxMonth))
                            {
                                maxDay = 1;
                            }
                            DateTime minimumDate = new DateTime(minYear, minMonth, minDay);
                            DateTime maximumDate = new DateTime(maxYear, maxMonth, maxDay);
                            // Maximum is assigned before minimum.
                            dateType.MaximumDate = maximumDate;
                            dateType.MinimumDate = minimumDate;
                        }
                        // ShortDate is the format when useFormat is zero or when dateFormat
                        // matches none of the cases below.
                        dateType.DateTimeFormat = DateTimeFormat.ShortDate;
                        int lcid = CultureInfo.CurrentCulture.LCID;
                        // The low byte of the current culture's LCID is compared with 17; the
                        // result, named japanese here, controls the calendar, the pattern choice
                        // and the separator handling below.
                        bool japanese = (lcid & 255) == 17;
                        if (Convert.ToBoolean(useFormat, CultureInfo.InvariantCulture))
                        {
                            // A non-zero century byte selects four-digit years in the patterns
                            // below.
                            bool fourDigitYear = Convert.ToBoolean(century, CultureInfo.InvariantCulture);
                            string formatKey = null;
                            string japaneseFormat = null;
                            // Codes 99 to 108 pick a format; each user-defined code sets both a
                            // resource key and a fixed pattern for the japanese branch.
                            switch (dateFormat)
                            {
                                case 99:
                                    dateType.DateTimeFormat = DateTimeFormat.ShortDate;
                                    break;
                                case 100:
                                    dateType.DateTimeFormat = DateTimeFormat.UserDefined;
                                    // DateTimeFormatInfo month name arrays hold thirteen entries,
                                    // so the list ends with an empty thirteenth name.
                                    dateType.ShortMonthNames = new string[] { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec", "" };
                                    // Code 100 with a four-digit year uses key DDMONYYYY and
                                    // pattern dd/MMM/yyyy; a two-digit year gives DDMONYY and
                                    // dd/MMM/yy.
                                    formatKey = fourDigitYear ? "DDMONYYYY" : "DDMONYY";
                                    japaneseFormat = fourDigitYear ? "dd/MMM/yyyy" : "dd/MMM/yy";
                                    break;
                                case 101:
                                    dateType.DateTimeFormat = DateTimeFormat.UserDefined;
                                    formatKey = fourDigitYear ? "DDMMYYYY" : "DDMMYY";
                                    japaneseFormat = fourDigitYear ? "dd/MM/yyyy" : "dd/MM/yy";
                                    break;
                                case 102:
                                    dateType.DateTimeFormat = DateTimeFormat.UserDefined;
                                    formatKey = fourDigitYear ? "MMDDYYYY" : "MMDDYY";
                                    japaneseFormat = fourDigitYear ? "MM/dd/yyyy" : "MM/dd/yy";
                                    break;
                                case 103:
                                    dateType.DateTimeFormat = DateTimeFormat.UserDefined;
                                    formatKey = fourDigitYear ? "YYYYMMDD" : "YYMMDD";
                                    japaneseFormat = fourDigitYear ? "yyyy/MM/dd" : "yy/MM/dd";
                                    break;
                                case 104:
                                    dateType.DateTimeFormat = DateTimeFormat.UserDefined;
                                    formatKey = fourDigitYear ? "YYYYMM" : "YYMM";
                                    japaneseFormat = fourDigitYear ? "yyyy/MM" : "yy/MM";
                                    break;
                                case 105:
                                    dateType.DateTimeFormat = DateTimeFormat.UserDefined;
                                    formatKey = "MMDD";
                                    japaneseFormat = "MM/dd";
                                    break;
                                // Codes 106 to 108 share one era-based pattern, and only the
                                // japanese branch also switches the calendar to JapaneseCalendar.
                                case 106:
                                case 107:
                                case 108:
                                    dateType.DateTimeFormat = DateTimeFormat.UserDefined;
                                    formatKey = "GGYYMMDD";
                                    japaneseFormat = "ggyy/MM/dd";
                                    if (japanese)
                                    {
                                        dateType.Calendar = new JapaneseCalendar();
                                    }
                                    break;
                            }
                            // Only codes 100 to 108 set formatKey; code 99 and unknown codes leave
                            // UserDefinedFormat unset.
                            if (formatKey != null)
                            {
                                FpDescriptionAttribute description = new FpDescriptionAttribute(formatKey);
                                // Under the japanese culture with a separator other than 63 (the
                                // character '?') the fixed pattern is used; otherwise the pattern
                                // comes from the Description of an FpDescriptionAttribute built
                                // from the key.
                                if (japanese && separator != 63)
                                {
                                    dateType.UserDefinedFormat = japaneseFormat;
                                }
                                else
                                {
                                    dateType.UserDefinedFormat = description.Description;
                                }
                            }
                        }
                        // The stored separator becomes DateSeparator except under the japanese
                        // culture with separator 63, which keeps the cell type's default
                        // separator.
                        if (!japanese || separator != 63)
                        {
                            dateType.DateSeparator = ((char)separator).ToString(CultureInfo.InvariantCulture);
                        }
                        // Bit 8388608 (0x800000) turns on ellipsis trimming.
                        if ((flags & 8388608) != 0)
                        {
                            dateType.StringTrim = StringTrimming.EllipsisCharacter;
                        }
                        if ((flags & 65536) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Top;
                        }
                        else if ((flags & 131072) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Center;
                        }
                        else if ((flags & 262144) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Bottom;
                        }
                        if ((flags & 1048576) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Left;
                        }
                        else if ((flags & 2097152) != 0 || (flags & 1) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Center;
                        }
                        else if ((flags & 4194304) != 0 || (flags & 2) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Right;
                        }
                        // Bits 24 to 27 hold a text orientation: the mask 251658240 is 0x0F000000,
                        // and values 1 to 5 in those bits (16777216 to 83886080) select top-down,
                        // vertical, vertical flipped, horizontal flipped and top-down
                        // right-to-left; both top-down variants also turn on word wrap.
                        if ((flags & 251658240) == 16777216)
                        {
                            dateType.TextOrientation = TextOrientation.TextTopDown;
                            dateType.WordWrap = true;
                        }
                        else if ((flags & 251658240) == 33554432)
                        {
                            dateType.TextOrientation = TextOrientation.TextVertical;
                        }
                        else if ((flags & 251658240) == 50331648)
                        {
                            dateType.TextOrientation = TextOrientation.TextVerticalFlipped;
                        }
                        else if ((flags & 251658240) == 67108864)
                        {
                            dateType.TextOrientation = TextOrientation.TextHorizontalFlipped;
                        }
                        else if ((flags & 251658240) == 83886080)
                        {
                            dateType.TextOrientation = TextOrientation.TextTopDownRTL;
                            dateType.WordWrap = true;
                        }
                        // Date cell types are cached by their XML, so cells with identical format,
                        // range and orientation share one instance; record 49 searches the same
                        // DateTimeCellType entries.
                        string typeXml = Serializer.GetObjectXml((ISerializeSupport)dateType, "root");
                        bool typeFound = false;
                        int typeIndex = -1;
                        for (int i = 0; i < this.cachedSpans.Count; i++)
                        {
                            if (this.cachedSpans[i] is DateTimeCellType && string.Compare(typeXml, this.cachedSpanOwners[i].ToString()) == 0)
                            {
                                typeFound = true;
                                typeIndex = i;
                                break;
                            }
                        }
                        if (!typeFound)
                        {
                            this.cachedSpans.Add(dateType);
                            this.cachedSpanOwners.Add(typeXml);
                        }
                        // Corner dates are dropped after caching.
                        if (column < this.LoadedRowHeaderColumnCount && column != -1 && row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            return true;
                        }
                        if (column < this.LoadedRowHeaderColumnCount && column != -1)
                        {
                            NamedStyle headerStyle = new NamedStyle();
                            this.RowHeaderStyleModel.GetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, headerStyle);
                            style.CellType = typeFound ? (DateTimeCellType)this.cachedSpans[typeIndex] : dateType;
                            headerStyle.Compose(style, true);
                            // The row-header style is named with the "DateTime" prefix.
                            headerStyle.Name = "DateTime" + binaryReader.BaseStream.Position.ToString() + DateTime.Now.Ticks.ToString();
                            this.RowHeaderStyleModel.SetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, this.GetOrAddNamedStyle(headerStyle));
                            return true;
                        }
                        if (row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            NamedStyle headerStyle = new NamedStyle();
                            this.ColumnHeaderStyleModel.GetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, headerStyle);
                            style.CellType = typeFound ? (DateTimeCellType)this.cachedSpans[typeIndex] : dateType;
                            headerStyle.Compose(style, true);
                            headerStyle.Name = "DateTime" + binaryReader.BaseStream.Position.ToString() + DateTime.Now.Ticks.ToString();
                            this.ColumnHeaderStyleModel.SetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, this.GetOrAddNamedStyle(headerStyle));
                            return true;
                        }
                        // Data area dates use an unnamed composed StyleInfo.
                        StyleInfo cellStyle = new StyleInfo();
                        if (column != -1)
                        {
                            column -= this.LoadedRowHeaderColumnCount;
                        }
                        if (row != -1)
                        {
                            row -= this.LoadedColumnHeaderRowCount;
                        }
                        this.StyleModel.GetDirectInfo(row, column, cellStyle);
                        style.CellType = typeFound ? (DateTimeCellType)this.cachedSpans[typeIndex] : dateType;
                        cellStyle.Compose(style, true);
                        this.StyleModel.SetDirectInfo(row, column, cellStyle);
                        return true;
                    }
                case 42:
                    {
                        // Record 42: a text cell type with maximum length, character set and
                        // casing.
                        int column = binaryReader.ReadInt32();
                        int row = binaryReader.ReadInt32();
                        int flags = binaryReader.ReadInt32();
                        int maxLength = binaryReader.ReadInt32();
                        short characterSet = binaryReader.ReadInt16();
                        short casing = binaryReader.ReadInt16();
                        StyleInfo style = new StyleInfo();
                        TextCellType textType = new TextCellType();
                        textType.MaxLength = maxLength;
                        // Bit 4 makes the cell multiline and bit 32 masks input with '*'.
                        if ((flags & 4) != 0)
                        {
                            textType.Multiline = true;
                        }
                        if ((flags & 32) != 0)
                        {
                            textType.PasswordChar = '*';
                        }
                        // Character set codes 0 to 3 map to Ascii, Alpha, AlphaNumeric and
                        // Numeric; other codes keep the default.
                        switch (characterSet)
                        {
                            case 0:
                                textType.CharacterSet = CharacterSet.Ascii;
                                break;
                            case 1:
                                textType.CharacterSet = CharacterSet.Alpha;
                                break;
                            case 2:
                                textType.CharacterSet = CharacterSet.AlphaNumeric;
                                break;
                            case 3:
                                textType.CharacterSet = CharacterSet.Numeric;
                                break;
                        }
                        // Casing codes are 0 lower, 1 normal, 2 upper; other codes keep the
                        // default.
                        switch (casing)
                        {
                            case 0:
                                textType.CharacterCasing = System.Windows.Forms.CharacterCasing.Lower;
                                break;
                            case 1:
                                textType.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
                                break;
                            case 2:
                                textType.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
                                break;
                        }
                        // Ellipsis trimming uses the same bit as the other cell-type records.
                        if ((flags & 8388608) != 0)
                        {
                            textType.StringTrim = StringTrimming.EllipsisCharacter;
                        }
                        if ((flags & 65536) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Top;
                        }
                        else if ((flags & 131072) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Center;
                        }
                        else if ((flags & 262144) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Bottom;
                        }
                        if ((flags & 1048576) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Left;
                        }
                        else if ((flags & 2097152) != 0 || (flags & 1) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Center;
                        }
                        else if ((flags & 4194304) != 0 || (flags & 2) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Right;
                        }
                        if ((flags & 251658240) == 16777216)
                        {
                            textType.TextOrientation = TextOrientation.TextTopDown;
                            textType.WordWrap = true;
                        }
                        else if ((flags & 251658240) == 33554432)
                        {
                            textType.TextOrientation = TextOrientation.TextVertical;
                        }
                        else if ((flags & 251658240) == 50331648)
                        {
                            textType.TextOrientation = TextOrientation.TextVerticalFlipped;
                        }
                        else if ((flags & 251658240) == 67108864)
                        {
                            textType.TextOrientation = TextOrientation.TextHorizontalFlipped;
                        }
                        else if ((flags & 251658240) == 83886080)
                        {
                            textType.TextOrientation = TextOrientation.TextTopDownRTL;
                            textType.WordWrap = true;
                        }
                        // Text cell types are cached by XML; record 48 also reuses these
                        // TextCellType entries, so static and editable text types stay distinct
                        // only while their XML differs.
                        string typeXml = Serializer.GetObjectXml((ISerializeSupport)textType, "root");
                        bool typeFound = false;
                        int typeIndex = -1;
                        for (int i = 0; i < this.cachedSpans.Count; i++)
                        {
                            if (this.cachedSpans[i] is TextCellType && string.Compare(typeXml, this.cachedSpanOwners[i].ToString()) == 0)
                            {
                                typeFound = true;
                                typeIndex = i;
                                break;
                            }
                        }
                        if (!typeFound)
                        {
                            this.cachedSpans.Add(textType);
                            this.cachedSpanOwners.Add(typeXml);
                        }
                        if (column < this.LoadedRowHeaderColumnCount && column != -1 && row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            return true;
                        }
                        if (column < this.LoadedRowHeaderColumnCount && column != -1)
                        {
                            NamedStyle headerStyle = new NamedStyle();
                            this.RowHeaderStyleModel.GetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, headerStyle);
                            style.CellType = typeFound ? (TextCellType)this.cachedSpans[typeIndex] : textType;
                            headerStyle.Compose(style, true);
                            // Row-header text styles get the "Text" prefix.
                            headerStyle.Name = "Text" + binaryReader.BaseStream.Position.ToString() + DateTime.Now.Ticks.ToString();
                            this.RowHeaderStyleModel.SetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, this.GetOrAddNamedStyle(headerStyle));
                            return true;
                        }
                        if (row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            NamedStyle headerStyle = new NamedStyle();
                            this.ColumnHeaderStyleModel.GetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, headerStyle);
                            style.CellType = typeFound ? (TextCellType)this.cachedSpans[typeIndex] : textType;
                            headerStyle.Compose(style, true);
                            headerStyle.Name = "Text" + binaryReader.BaseStream.Position.ToString() + DateTime.Now.Ticks.ToString();
                            this.ColumnHeaderStyleModel.SetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, this.GetOrAddNamedStyle(headerStyle));
                            return true;
                        }
                        StyleInfo cellStyle = new StyleInfo();
                        if (column != -1)
                        {
                            column -= this.LoadedRowHeaderColumnCount;
                        }
                        if (row != -1)
                        {
                            row -= this.LoadedColumnHeaderRowCount;
                        }
                        this.StyleModel.GetDirectInfo(row, column, cellStyle);
                        style.CellType = typeFound ? (TextCellType)this.cachedSpans[typeIndex] : textType;
                        cellStyle.Compose(style, true);
                        this.StyleModel.SetDirectInfo(row, column, cellStyle);
                        return true;
                    }
                case 43:
                    {
                        // Record 43: a currency cell type with decimal places, range and optional
                        // custom symbol and separator characters.
                        int column = binaryReader.ReadInt32();
                        int row = binaryReader.ReadInt32();
                        int flags = binaryReader.ReadInt32();
                        // The Int16 after the flags is skipped.
                        binaryReader.ReadInt16();
                        short decimalPlaces = binaryReader.ReadInt16();
                        double minimum = binaryReader.ReadDouble();
                        double maximum = binaryReader.ReadDouble();
                        byte useCharacters = binaryReader.ReadByte();
                        short currencySymbol = binaryReader.ReadInt16();
                        short separator = binaryReader.ReadInt16();
                        short decimalSeparator = binaryReader.ReadInt16();
                        StyleInfo style = new StyleInfo();
                        CurrencyCellType currencyType = new CurrencyCellType();
                        currencyType.DecimalPlaces = decimalPlaces;
                        // FixedPoint is always on for this record.
                        currencyType.FixedPoint = true;
                        // Custom characters apply only when useCharacters is non-zero, and then
                        // only those stored as non-zero; a zero keeps the cell type's default for
                        // that character.
                        if (Convert.ToBoolean(useCharacters, CultureInfo.InvariantCulture))
                        {
                            if (decimalSeparator != 0)
                            {
                                currencyType.DecimalSeparator = ((char)decimalSeparator).ToString(CultureInfo.InvariantCulture);
                            }
                            if (separator != 0)
                            {
                                currencyType.Separator = ((char)separator).ToString(CultureInfo.InvariantCulture);
                            }
                            if (currencySymbol != 0)
                            {
                                currencyType.CurrencySymbol = ((char)currencySymbol).ToString(CultureInfo.InvariantCulture);
                            }
                        }
                        // Convert.ToDecimal throws OverflowException for doubles outside the
                        // decimal range and nothing here catches it, unlike record 97, which wraps
                        // the same conversions.
                        currencyType.MaximumValue = Convert.ToDecimal(maximum, CultureInfo.InvariantCulture);
                        currencyType.MinimumValue = Convert.ToDecimal(minimum, CultureInfo.InvariantCulture);
                        // Bit 4096 shows the currency symbol and bit 8192 the thousands separator;
                        // both are set false when their bits are clear.
                        currencyType.ShowCurrencySymbol = (flags & 4096) != 0;
                        currencyType.ShowSeparator = (flags & 8192) != 0;
                        if ((flags & 8388608) != 0)
                        {
                            currencyType.StringTrim = StringTrimming.EllipsisCharacter;
                        }
                        // Unlike most records here, vertical alignment defaults to Top when
                        // neither the center nor the bottom bit is set; the top bit itself is not
                        // tested.
                        if ((flags & 131072) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Center;
                        }
                        else if ((flags & 262144) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Bottom;
                        }
                        else
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Top;
                        }
                        if ((flags & 1048576) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Left;
                        }
                        else if ((flags & 2097152) != 0 || (flags & 1) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Center;
                        }
                        else if ((flags & 4194304) != 0 || (flags & 2) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Right;
                        }
                        if ((flags & 251658240) == 16777216)
                        {
                            currencyType.TextOrientation = TextOrientation.TextTopDown;
                            currencyType.WordWrap = true;
                        }
                        else if ((flags & 251658240) == 33554432)
                        {
                            currencyType.TextOrientation = TextOrientation.TextVertical;
                        }
                        else if ((flags & 251658240) == 50331648)
                        {
                            currencyType.TextOrientation = TextOrientation.TextVerticalFlipped;
                        }
                        else if ((flags & 251658240) == 67108864)
                        {
                            currencyType.TextOrientation = TextOrientation.TextHorizontalFlipped;
                        }
                        else if ((flags & 251658240) == 83886080)
                        {
                            currencyType.TextOrientation = TextOrientation.TextTopDownRTL;
                            currencyType.WordWrap = true;
                        }
                        // Currency types from this record and from record 97 share one cache,
                        // matched by XML.
                        string typeXml = Serializer.GetObjectXml((ISerializeSupport)currencyType, "root");
                        bool typeFound = false;
                        int typeIndex = -1;
                        for (int i = 0; i < this.cachedSpans.Count; i++)
                        {
                            if (this.cachedSpans[i] is CurrencyCellType && string.Compare(typeXml, this.cachedSpanOwners[i].ToString()) == 0)
                            {
                                typeFound = true;
                                typeIndex = i;
                                break;
                            }
                        }
                        if (!typeFound)
                        {
                            this.cachedSpans.Add(currencyType);
                            this.cachedSpanOwners.Add(typeXml);
                        }
                        // Corner currency types are dropped.
                        if (column < this.LoadedRowHeaderColumnCount && column != -1 && row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            return true;
                        }
                        if (column < this.LoadedRowHeaderColumnCount && column != -1)
                        {
                            NamedStyle headerStyle = new NamedStyle();
                            this.RowHeaderStyleModel.GetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, headerStyle);
                            style.CellType = typeFound ? (CurrencyCellType)this.cachedSpans[typeIndex] : currencyType;
                            headerStyle.Compose(style, true);
                            headerStyle.Name = "Currency" + binaryReader.BaseStream.Position.ToString() + DateTime.Now.Ticks.ToString();
                            this.RowHeaderStyleModel.SetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, this.GetOrAddNamedStyle(headerStyle));
                            return true;
                        }
                        if (row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            NamedStyle headerStyle = new NamedStyle();
                            this.ColumnHeaderStyleModel.GetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, headerStyle);
                            style.CellType = typeFound ? (CurrencyCellType)this.cachedSpans[typeIndex] : currencyType;
                            headerStyle.Compose(style, true);
                            headerStyle.Name = "Currency" + binaryReader.BaseStream.Position.ToString() + DateTime.Now.Ticks.ToString();
                            this.ColumnHeaderStyleModel.SetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, this.GetOrAddNamedStyle(headerStyle));
                            return true;
                        }
                        // Data area: composed style stored without a name.
                        StyleInfo cellStyle = new StyleInfo();
                        if (column != -1)
                        {
                            column -= this.LoadedRowHeaderColumnCount;
                        }
                        if (row != -1)
                        {
                            row -= this.LoadedColumnHeaderRowCount;
                        }
                        this.StyleModel.GetDirectInfo(row, column, cellStyle);
                        style.CellType = typeFound ? (CurrencyCellType)this.cachedSpans[typeIndex] : currencyType;
                        cellStyle.Compose(style, true);
                        this.StyleModel.SetDirectInfo(row, column, cellStyle);
                        return true;
                    }
                case 44:
                    {
                        // Record 44: an integer number cell type with minimum, maximum, spin
                        // increment and spin wrap.
                        int column = binaryReader.ReadInt32();
                        int row = binaryReader.ReadInt32();
                        int flags = binaryReader.ReadInt32();
                        int minimum = binaryReader.ReadInt32();
                        int maximum = binaryReader.ReadInt32();
                        int increment = binaryReader.ReadInt32();
                        byte spinWrap = binaryReader.ReadByte();
                        StyleInfo style = new StyleInfo();
                        NumberCellType numberType = new NumberCellType();
                        // The Int32 values are applied as they are; the range is not checked for
                        // minimum above maximum.
                        numberType.MaximumValue = maximum;
                        numberType.MinimumValue = minimum;
                        numberType.SpinIntegerIncrement = increment;
                        numberType.SpinWrap = Convert.ToBoolean(spinWrap, CultureInfo.InvariantCulture);
                        // Bit 4096 turns spin buttons on; a clear bit leaves the default rather
                        // than forcing them off.
                        if ((flags & 4096) != 0)
                        {
                            numberType.SpinButton = true;
                        }
                        if ((flags & 8388608) != 0)
                        {
                            numberType.StringTrim = StringTrimming.EllipsisCharacter;
                        }
                        if ((flags & 65536) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Top;
                        }
                        else if ((flags & 131072) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Center;
                        }
                        else if ((flags & 262144) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Bottom;
                        }
                        if ((flags & 1048576) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Left;
                        }
                        else if ((flags & 2097152) != 0 || (flags & 1) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Center;
                        }
                        else if ((flags & 4194304) != 0 || (flags & 2) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Right;
                        }
                        // Number types from this record and record 98 share one cache by XML.
                        string typeXml = Serializer.GetObjectXml((ISerializeSupport)numberType, "root");
                        bool typeFound = false;
                        int typeIndex = -1;
                        for (int i = 0; i < this.cachedSpans.Count; i++)
                        {
                            if (this.cachedSpans[i] is NumberCellType && string.Compare(typeXml, this.cachedSpanOwners[i].ToString()) == 0)
                            {
                                typeFound = true;
                                typeIndex = i;
                                break;
                            }
                        }
                        if (!typeFound)
                        {
                            this.cachedSpans.Add(numberType);
                            this.cachedSpanOwners.Add(typeXml);
                        }
                        // Corner number types are dropped.
                        if (column < this.LoadedRowHeaderColumnCount && column != -1 && row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            return true;
                        }
                        if (column < this.LoadedRowHeaderColumnCount && column != -1)
                        {
                            NamedStyle headerStyle = new NamedStyle();
                            this.RowHeaderStyleModel.GetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, headerStyle);
                            style.CellType = typeFound ? (NumberCellType)this.cachedSpans[typeIndex] : numberType;
                            headerStyle.Compose(style, true);
                            // Row-header number styles are named with the "Number" prefix.
                            headerStyle.Name = "Number" + binaryReader.BaseStream.Position.ToString() + DateTime.Now.Ticks.ToString();
                            this.RowHeaderStyleModel.SetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, this.GetOrAddNamedStyle(headerStyle));
                            return true;
                        }
                        if (row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            NamedStyle headerStyle = new NamedStyle();
                            this.ColumnHeaderStyleModel.GetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, headerStyle);
                            style.CellType = typeFound ? (NumberCellType)this.cachedSpans[typeIndex] : numberType;
                            headerStyle.Compose(style, true);
                            headerStyle.Name = "Number" + binaryReader.BaseStream.Position.ToString() + DateTime.Now.Ticks.ToString();
                            this.ColumnHeaderStyleModel.SetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, this.GetOrAddNamedStyle(headerStyle));
                            return true;
                        }
                        StyleInfo cellStyle = new StyleInfo();
                        if (column != -1)
                        {
                            column -= this.LoadedRowHeaderColumnCount;
                        }
                        if (row != -1)
                        {
                            row -= this.LoadedColumnHeaderRowCount;
                        }
                        this.StyleModel.GetDirectInfo(row, column, cellStyle);
                        style.CellType = typeFound ? (NumberCellType)this.cachedSpans[typeIndex] : numberType;
                        cellStyle.Compose(style, true);
                        this.StyleModel.SetDirectInfo(row, column, cellStyle);
                        return true;
                    }
                case 45:
                    {
                        // Record 45: a mask cell type whose stored mask is translated into
                        // MaskCellType syntax.
                        int column = binaryReader.ReadInt32();
                        int row = binaryReader.ReadInt32();
                        int flags = binaryReader.ReadInt32();
                        int maskLength = binaryReader.ReadInt32();
                        // The mask string length comes from the Int32 just read.
                        string sourceMask = SpreadBinaryHelper.ReadString(binaryReader, maskLength, textFormat);
                        StringBuilder mask = new StringBuilder();
                        // Each source character is translated: '9' becomes '#', a '/' before '9'
                        // or one of the letters A, H, L, N, U, X (either case) is replaced by a
                        // backslash, and NUL characters are dropped. For example "99/9A" becomes
                        // "##\9A": two '#', then the '/' appended by the default branch is removed
                        // and "\9" added, then 'A' copied as is.
                        for (int i = 0; i < sourceMask.Length; i++)
                        {
                            switch (sourceMask[i])
                            {
                                case '9':
                                    // The check looks at the source character before this one, and
                                    // the '/' was already appended to mask by the default branch,
                                    // so removing the last output character removes exactly that
                                    // '/'.
                                    if (i - 1 >= 0 && sourceMask[i - 1] == '/')
                                    {
                                        mask.Remove(mask.Length - 1, 1);
                                        mask.Append("\\9");
                                    }
                                    else
                                    {
                                        mask.Append('#');
                                    }
                                    break;
                                case 'A':
                                case 'H':
                                case 'L':
                                case 'N':
                                case 'U':
                                case 'X':
                                case 'a':
                                case 'h':
                                case 'l':
                                case 'n':
                                case 'u':
                                case 'x':
                                    if (i - 1 >= 0 && sourceMask[i - 1] == '/')
                                    {
                                        mask.Remove(mask.Length - 1, 1);
                                        mask.Append("\\");
                                    }
                                    mask.Append(sourceMask[i]);
                                    break;
                                // Every other non-NUL character, '/' included, is copied
                                // unchanged.
                                default:
                                    if (sourceMask[i] != 0)
                                    {
                                        mask.Append(sourceMask[i]);
                                    }
                                    break;
                            }
                        }
                        StyleInfo style = new StyleInfo();
                        MaskCellType maskType = new MaskCellType();
                        // The translated text becomes the cell type's mask.
                        maskType.Mask = mask.ToString();
                        if ((flags & 8388608) != 0)
                        {
                            maskType.StringTrim = StringTrimming.EllipsisCharacter;
                        }
                        if ((flags & 65536) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Top;
                        }
                        else if ((flags & 131072) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Center;
                        }
                        else if ((flags & 262144) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Bottom;
                        }
                        if ((flags & 1048576) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Left;
                        }
                        else if ((flags & 2097152) != 0 || (flags & 1) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Center;
                        }
                        else if ((flags & 4194304) != 0 || (flags & 2) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Right;
                        }
                        if ((flags & 251658240) == 16777216)
                        {
                            maskType.TextOrientation = TextOrientation.TextTopDown;
                            maskType.WordWrap = true;
                        }
                        else if ((flags & 251658240) == 33554432)
                        {
                            maskType.TextOrientation = TextOrientation.TextVertical;
                        }
                        else if ((flags & 251658240) == 50331648)
                        {
                            maskType.TextOrientation = TextOrientation.TextVerticalFlipped;
                        }
                        else if ((flags & 251658240) == 67108864)
                        {
                            maskType.TextOrientation = TextOrientation.TextHorizontalFlipped;
                        }
                        else if ((flags & 251658240) == 83886080)
                        {
                            maskType.TextOrientation = TextOrientation.TextTopDownRTL;
                            maskType.WordWrap = true;
                        }
                        // Mask types are cached by XML, so cells whose translated masks and
                        // options match share one instance.
                        string typeXml = Serializer.GetObjectXml((ISerializeSupport)maskType, "root");
                        bool typeFound = false;
                        int typeIndex = -1;
                        for (int i = 0; i < this.cachedSpans.Count; i++)
                        {
                            if (this.cachedSpans[i] is MaskCellType && string.Compare(typeXml, this.cachedSpanOwners[i].ToString()) == 0)
                            {
                                typeFound = true;
                                typeIndex = i;
                                break;
                            }
                        }
                        if (!typeFound)
                        {
                            this.cachedSpans.Add(maskType);
                            this.cachedSpanOwners.Add(typeXml);
                        }
                        // Corner masks are dropped.
                        if (column < this.LoadedRowHeaderColumnCount && column != -1 && row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            return true;
                        }
                        if (column < this.LoadedRowHeaderColumnCount && column != -1)
                        {
                            NamedStyle headerStyle = new NamedStyle();
                            this.RowHeaderStyleModel.GetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, headerStyle);
                            style.CellType = typeFound ? (MaskCellType)this.cachedSpans[typeIndex] : maskType;
                            headerStyle.Compose(style, true);
                            headerStyle.Name = "Mask" + binaryReader.BaseStream.Position.ToString() + DateTime.Now.Ticks.ToString();
                            this.RowHeaderStyleModel.SetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, this.GetOrAddNamedStyle(headerStyle));
                            return true;
                        }
                        if (row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            NamedStyle headerStyle = new NamedStyle();
                            this.ColumnHeaderStyleModel.GetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, headerStyle);
                            style.CellType = typeFound ? (MaskCellType)this.cachedSpans[typeIndex] : maskType;
                            headerStyle.Compose(style, true);
                            headerStyle.Name = "Mask" + binaryReader.BaseStream.Position.ToString() + DateTime.Now.Ticks.ToString();
                            this.ColumnHeaderStyleModel.SetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, this.GetOrAddNamedStyle(headerStyle));
                            return true;
                        }
                        // Data area: composed style stored without naming.
                        StyleInfo cellStyle = new StyleInfo();
                        if (column != -1)
                        {
                            column -= this.LoadedRowHeaderColumnCount;
                        }
                        if (row != -1)
                        {
                            row -= this.LoadedColumnHeaderRowCount;
                        }
                        this.StyleModel.GetDirectInfo(row, column, cellStyle);
                        style.CellType = typeFound ? (MaskCellType)this.cachedSpans[typeIndex] : maskType;
                        cellStyle.Compose(style, true);
                        this.StyleModel.SetDirectInfo(row, column, cellStyle);
                        return true;
                    }
                case 46:
                    {
                        // Record 46: an empty cell type that may carry a background picture, with
                        // dataLength bytes of data after the flags.
                        int column = binaryReader.ReadInt32();
                        int row = binaryReader.ReadInt32();
                        int flags = binaryReader.ReadInt32();
                        int dataLength = binaryReader.ReadInt32();
                        Bitmap picture = null;
                        // Bit 2 stretches and bit 4 tiles; when both are set, tile wins because it
                        // is tested last.
                        RenderStyle renderStyle = RenderStyle.Normal;
                        if ((flags & 2) != 0)
                        {
                            renderStyle = RenderStyle.Stretch;
                        }
                        if ((flags & 4) != 0)
                        {
                            renderStyle = RenderStyle.Tile;
                        }
                        // Bit 2048 marks the data as a picture: bit 32 decodes a bitmap (only when
                        // dataLength is non-zero), bit 4096 decodes a DIB, and anything else skips
                        // the data raw.
                        if ((flags & 2048) != 0)
                        {
                            if ((flags & 32) != 0)
                            {
                                if (dataLength != 0)
                                {
                                    picture = SpreadBinaryHelper.ReadBitmap(binaryReader);
                                }
                            }
                            else if ((flags & 4096) != 0)
                            {
                                // The position is saved so that, when DIB decoding throws, the
                                // stream can be rewound and the full dataLength skipped instead,
                                // leaving the stream aligned and the picture null.
                                long position = binaryReader.BaseStream.Position;
                                try
                                {
                                    picture = SpreadBinaryHelper.ReadDib(binaryReader);
                                }
                                catch
                                {
                                    binaryReader.BaseStream.Position = position;
                                    binaryReader.ReadBytes(dataLength);
                                }
                            }
                            else
                            {
                                binaryReader.ReadBytes(dataLength);
                            }
                        }
                        else
                        {
                            // Without bit 2048 the data is read as a string and discarded.
                            SpreadBinaryHelper.ReadString(binaryReader, dataLength, textFormat);
                        }
                        StyleInfo style = new StyleInfo();
                        EmptyCellType emptyType = new EmptyCellType();
                        // Picture alignment starts at left and top and follows the cell alignment
                        // bits below.
                        FarPoint.Win.HorizontalAlignment pictureAlignH = FarPoint.Win.HorizontalAlignment.Left;
                        FarPoint.Win.VerticalAlignment pictureAlignV = FarPoint.Win.VerticalAlignment.Top;
                        // Each alignment bit sets both the cell alignment and the matching picture
                        // alignment.
                        if ((flags & 65536) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Top;
                            pictureAlignV = FarPoint.Win.VerticalAlignment.Top;
                        }
                        else if ((flags & 131072) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Center;
                            pictureAlignV = FarPoint.Win.VerticalAlignment.Center;
                        }
                        else if ((flags & 262144) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Bottom;
                            pictureAlignV = FarPoint.Win.VerticalAlignment.Bottom;
                        }
                        if ((flags & 1048576) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Left;
                            pictureAlignH = FarPoint.Win.HorizontalAlignment.Left;
                        }
                        else if ((flags & 2097152) != 0 || (flags & 1) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Center;
                            pictureAlignH = FarPoint.Win.HorizontalAlignment.Center;
                        }
                        else if ((flags & 4194304) != 0 || (flags & 2) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Right;
                            pictureAlignH = FarPoint.Win.HorizontalAlignment.Right;
                        }
                        // 2228224 is 2097152 + 131072, the horizontal-center and vertical-center
                        // bits; either one alone centers the picture and the cell both ways,
                        // overriding the choices above.
                        if ((flags & 2228224) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Center;
                            style.HorizontalAlignment = CellHorizontalAlignment.Center;
                            pictureAlignH = FarPoint.Win.HorizontalAlignment.Center;
                            pictureAlignV = FarPoint.Win.VerticalAlignment.Center;
                        }
                        // Only a decoded picture becomes a background image, with no back colour;
                        // otherwise the empty cell type has none.
                        if (picture != null)
                        {
                            emptyType.BackgroundImage = new Picture(picture, renderStyle, Color.Empty, pictureAlignH, pictureAlignV);
                        }
                        // Corner records are dropped; empty cell types are not cached, so each
                        // record gets its own instance.
                        if (column < this.LoadedRowHeaderColumnCount && column != -1 && row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            return true;
                        }
                        if (column < this.LoadedRowHeaderColumnCount && column != -1)
                        {
                            NamedStyle headerStyle = new NamedStyle();
                            this.RowHeaderStyleModel.GetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, headerStyle);
                            style.CellType = emptyType;
                            headerStyle.Compose(style, true);
                            // Row-header styles from this record get the "Empty" prefix.
                            headerStyle.Name = "Empty" + binaryReader.BaseStream.Position.ToString() + DateTime.Now.Ticks.ToString();
                            this.RowHeaderStyleModel.SetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, this.GetOrAddNamedStyle(headerStyle));
                            return true;
                        }
                        if (row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            NamedStyle headerStyle = new NamedStyle();
                            this.ColumnHeaderStyleModel.GetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, headerStyle);
                            style.CellType = emptyType;
                            headerStyle.Compose(style, true);
                            headerStyle.Name = "Empty" + binaryReader.BaseStream.Position.ToString() + DateTime.Now.Ticks.ToString();
                            this.ColumnHeaderStyleModel.SetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, this.GetOrAddNamedStyle(headerStyle));
                            return true;
                        }
                        // Data area: composed style stored directly.
                        StyleInfo cellStyle = new StyleInfo();
                        if (column != -1)
                        {
                            column -= this.LoadedRowHeaderColumnCount;
                        }
                        if (row != -1)
                        {
                            row -= this.LoadedColumnHeaderRowCount;
                        }
                        this.StyleModel.GetDirectInfo(row, column, cellStyle);
                        style.CellType = emptyType;
                        cellStyle.Compose(style, true);
                        this.StyleModel.SetDirectInfo(row, column, cellStyle);
                        return true;
                    }
                case 47:
                    {
                        // Record 47: three Int32 values skipped.
                        binaryReader.ReadInt32();
                        binaryReader.ReadInt32();
                        binaryReader.ReadInt32();
                        return true;
                    }
                case 48:
                    {
                        // Record 48: a static (non-editing) text cell type whose flags use a
                        // different bit layout from the other cell-type records.
                        int column = binaryReader.ReadInt32();
                        int row = binaryReader.ReadInt32();
                        int flags = binaryReader.ReadInt32();
                        StyleInfo style = new StyleInfo();
                        TextCellType textType = new TextCellType();
                        textType.Static = true;
                        // Bit 256 shows hotkey prefixes and bit 64 turns on word wrap.
                        if ((flags & 256) != 0)
                        {
                            textType.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
                        }
                        if ((flags & 64) != 0)
                        {
                            textType.WordWrap = true;
                        }
                        if ((flags & 8388608) != 0)
                        {
                            textType.StringTrim = StringTrimming.EllipsisCharacter;
                        }
                        // Bit 128 gives a lowered bevel and bit 512 a raised one, raised winning
                        // when both are set; the colours come from the header grid colours that
                        // record 37 stores, so their values depend on whether that record came
                        // first.
                        if ((flags & 128) != 0)
                        {
                            style.Border = new BevelBorder(BevelBorderType.Lowered, this.headerVerticalGridLineColor, this.headerHorizontalGridLineColor, 1, true, true, true, true);
                        }
                        if ((flags & 512) != 0)
                        {
                            style.Border = new BevelBorder(BevelBorderType.Raised, this.headerVerticalGridLineColor, this.headerHorizontalGridLineColor, 1, true, true, true, true);
                        }
                        // Vertical alignment here uses 16 top, 8 center and 32 bottom, tested in
                        // that order.
                        if ((flags & 16) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Top;
                        }
                        else if ((flags & 8) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Center;
                        }
                        else if ((flags & 32) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Bottom;
                        }
                        // Horizontal alignment uses 1 left, 4 center and 2 right; flags 6 (2 + 4)
                        // therefore centers.
                        if ((flags & 1) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Left;
                        }
                        else if ((flags & 4) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Center;
                        }
                        else if ((flags & 2) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Right;
                        }
                        // Orientation uses the same high four bits as the other cell-type records.
                        if ((flags & 251658240) == 16777216)
                        {
                            textType.TextOrientation = TextOrientation.TextTopDown;
                            textType.WordWrap = true;
                        }
                        else if ((flags & 251658240) == 33554432)
                        {
                            textType.TextOrientation = TextOrientation.TextVertical;
                        }
                        else if ((flags & 251658240) == 50331648)
                        {
                            textType.TextOrientation = TextOrientation.TextVerticalFlipped;
                        }
                        else if ((flags & 251658240) == 67108864)
                        {
                            textType.TextOrientation = TextOrientation.TextHorizontalFlipped;
                        }
                        else if ((flags & 251658240) == 83886080)
                        {
                            textType.TextOrientation = TextOrientation.TextTopDownRTL;
                            textType.WordWrap = true;
                        }
                        // Static text types share the TextCellType cache with record 42; the
                        // Static setting is part of the XML, so a static type only matches another
                        // static type.
                        string typeXml = Serializer.GetObjectXml((ISerializeSupport)textType, "root");
                        bool typeFound = false;
                        int typeIndex = -1;
                        for (int i = 0; i < this.cachedSpans.Count; i++)
                        {
                            if (this.cachedSpans[i] is TextCellType && string.Compare(typeXml, this.cachedSpanOwners[i].ToString()) == 0)
                            {
                                typeFound = true;
                                typeIndex = i;
                                break;
                            }
                        }
                        if (!typeFound)
                        {
                            this.cachedSpans.Add(textType);
                            this.cachedSpanOwners.Add(typeXml);
                        }
                        // Static text in any header cell, row or column is dropped, and the border
                        // set above is not applied there either.
                        if (column < this.LoadedRowHeaderColumnCount && column != -1 || row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            return true;
                        }
                        if (column != -1)
                        {
                            column -= this.LoadedRowHeaderColumnCount;
                        }
                        if (row != -1)
                        {
                            row -= this.LoadedColumnHeaderRowCount;
                        }
                        // Data area: existing direct settings are merged with the static text
                        // style and stored.
                        StyleInfo cellStyle = new StyleInfo();
                        this.StyleModel.GetDirectInfo(row, column, cellStyle);
                        style.CellType = typeFound ? (TextCellType)this.cachedSpans[typeIndex] : textType;
                        cellStyle.Compose(style, true);
                        this.StyleModel.SetDirectInfo(row, column, cellStyle);
                        return true;
                    }
                case 49:
                    {
                        // Record 49: a time cell type with format options, separator, spin button
                        // and a time range.
                        int column = binaryReader.ReadInt32();
                        int row = binaryReader.ReadInt32();
                        int flags = binaryReader.ReadInt32();
                        byte useFormat = binaryReader.ReadByte();
                        byte useRange = binaryReader.ReadByte();
                        byte hourMode = binaryReader.ReadByte();
                        byte showSecondsFlag = binaryReader.ReadByte();
                        short separator = binaryReader.ReadInt16();
                        byte spin = binaryReader.ReadByte();
                        short minHour = binaryReader.ReadInt16();
                        short minMinute = binaryReader.ReadInt16();
                        short minSecond = binaryReader.ReadInt16();
                        short maxHour = binaryReader.ReadInt16();
                        short maxMinute = binaryReader.ReadInt16();
                        short maxSecond = binaryReader.ReadInt16();
                        // The hour mode byte is widened to an int so it can be changed by the flag
                        // tests below.
                        int clockMode = Convert.ToInt16(hourMode);
                        bool showSeconds = Convert.ToBoolean(showSecondsFlag, CultureInfo.InvariantCulture);
                        StyleInfo style = new StyleInfo();
                        DateTimeCellType timeType = new DateTimeCellType();
                        // The range is applied only when useRange is non-zero; TimeSpan(hours,
                        // minutes, seconds) accepts out-of-range parts, so 25 hours gives one day
                        // and one hour.
                        if (Convert.ToBoolean(useRange, CultureInfo.InvariantCulture))
                        {
                            timeType.MinimumTime = new TimeSpan(minHour, minMinute, minSecond);
                            timeType.MaximumTime = new TimeSpan(maxHour, maxMinute, maxSecond);
                        }
                        // The separator is applied whatever its value, unlike the date record's
                        // japanese exception.
                        timeType.TimeSeparator = ((char)separator).ToString(CultureInfo.InvariantCulture);
                        // TimeOnly stays the format unless useFormat is non-zero.
                        timeType.DateTimeFormat = DateTimeFormat.TimeOnly;
                        timeType.SpinButton = Convert.ToBoolean(spin);
                        if (Convert.ToBoolean(useFormat, CultureInfo.InvariantCulture))
                        {
                            timeType.DateTimeFormat = DateTimeFormat.UserDefined;
                            // With a format, flag 8192 forces mode 1 when the stored mode is 0,
                            // and flag 16384 forces seconds on.
                            if ((flags & 8192) != 0 && clockMode == 0)
                            {
                                clockMode = 1;
                            }
                            if ((flags & 16384) != 0 && !showSeconds)
                            {
                                showSeconds = true;
                            }
                            // Mode 0 uses a 12-hour pattern with "am"/"pm", mode 1 a 24-hour
                            // pattern, mode 2 the 12-hour pattern with resource AM/PM strings, and
                            // mode 3 puts the AM/PM marker first; other modes leave
                            // UserDefinedFormat unset.
                            switch (clockMode)
                            {
                                case 0:
                                    timeType.UserDefinedFormat = new FpDescriptionAttribute(showSeconds ? "hhmmsstt" : "hhmmtt").Description;
                                    timeType.AMString = "am";
                                    timeType.PMString = "pm";
                                    break;
                                case 1:
                                    timeType.UserDefinedFormat = new FpDescriptionAttribute(showSeconds ? "HHmmss" : "HHmm").Description;
                                    break;
                                case 2:
                                    timeType.UserDefinedFormat = new FpDescriptionAttribute(showSeconds ? "hhmmsstt" : "hhmmtt").Description;
                                    timeType.AMString = new FpDescriptionAttribute("AMString").Description;
                                    timeType.PMString = new FpDescriptionAttribute("PMString").Description;
                                    break;
                                case 3:
                                    timeType.UserDefinedFormat = new FpDescriptionAttribute(showSeconds ? "tthhmmss" : "tthhmm").Description;
                                    timeType.AMString = new FpDescriptionAttribute("AMString").Description;
                                    timeType.PMString = new FpDescriptionAttribute("PMString").Description;
                                    break;
                            }
                        }
                        if ((flags & 8388608) != 0)
                        {
                            timeType.StringTrim = StringTrimming.EllipsisCharacter;
                        }
                        if ((flags & 65536) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Top;
                        }
                        else if ((flags & 131072) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Center;
                        }
                        else if ((flags & 262144) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Bottom;
                        }
                        if ((flags & 1048576) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Left;
                        }
                        else if ((flags & 2097152) != 0 || (flags & 1) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Center;
                        }
                        else if ((flags & 4194304) != 0 || (flags & 2) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Right;
                        }
                        if ((flags & 251658240) == 16777216)
                        {
                            timeType.TextOrientation = TextOrientation.TextTopDown;
                            timeType.WordWrap = true;
                        }
                        else if ((flags & 251658240) == 33554432)
                        {
                            timeType.TextOrientation = TextOrientation.TextVertical;
                        }
                        else if ((flags & 251658240) == 50331648)
                        {
                            timeType.TextOrientation = TextOrientation.TextVerticalFlipped;
                        }
                        else if ((flags & 251658240) == 67108864)
                        {
                            timeType.TextOrientation = TextOrientation.TextHorizontalFlipped;
                        }
                        else if ((flags & 251658240) == 83886080)
                        {
                            timeType.TextOrientation = TextOrientation.TextTopDownRTL;
                            timeType.WordWrap = true;
                        }
                        // Time types are searched among the same DateTimeCellType entries as
                        // record 41, so a time type only reuses an entry whose XML matches
                        // exactly.
                        string typeXml = Serializer.GetObjectXml((ISerializeSupport)timeType, "root");
                        bool typeFound = false;
                        int typeIndex = -1;
                        for (int i = 0; i < this.cachedSpans.Count; i++)
                        {
                            if (this.cachedSpans[i] is DateTimeCellType && string.Compare(typeXml, this.cachedSpanOwners[i].ToString()) == 0)
                            {
                                typeFound = true;
                                typeIndex = i;
                                break;
                            }
                        }
                        if (!typeFound)
                        {
                            this.cachedSpans.Add(timeType);
                            this.cachedSpanOwners.Add(typeXml);
                        }
                        // Corner time cells are dropped.
                        if (column < this.LoadedRowHeaderColumnCount && column != -1 && row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            return true;
                        }
                        if (column < this.LoadedRowHeaderColumnCount && column != -1)
                        {
                            NamedStyle headerStyle = new NamedStyle();
                            this.RowHeaderStyleModel.GetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, headerStyle);
                            style.CellType = typeFound ? (DateTimeCellType)this.cachedSpans[typeIndex] : timeType;
                            headerStyle.Compose(style, true);
                            // Row-header time styles are named with the "Time" prefix.
                            headerStyle.Name = "Time" + binaryReader.BaseStream.Position.ToString() + DateTime.Now.Ticks.ToString();
                            this.RowHeaderStyleModel.SetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, this.GetOrAddNamedStyle(headerStyle));
                            return true;
                        }
                        if (row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            NamedStyle headerStyle = new NamedStyle();
                            this.ColumnHeaderStyleModel.GetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, headerStyle);
                            style.CellType = typeFound ? (DateTimeCellType)this.cachedSpans[typeIndex] : timeType;
                            headerStyle.Compose(style, true);
                            headerStyle.Name = "Time" + binaryReader.BaseStream.Position.ToString() + DateTime.Now.Ticks.ToString();
                            this.ColumnHeaderStyleModel.SetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, this.GetOrAddNamedStyle(headerStyle));
                            return true;
                        }
                        // Data area: composed style stored directly.
                        StyleInfo cellStyle = new StyleInfo();
                        if (column != -1)
                        {
                            column -= this.LoadedRowHeaderColumnCount;
                        }
                        if (row != -1)
                        {
                            row -= this.LoadedColumnHeaderRowCount;
                        }
                        this.StyleModel.GetDirectInfo(row, column, cellStyle);
                        style.CellType = typeFound ? (DateTimeCellType)this.cachedSpans[typeIndex] : timeType;
                        cellStyle.Compose(style, true);
                        this.StyleModel.SetDirectInfo(row, column, cellStyle);
                        return true;
                    }
                case 50:
                    {
                        // Record 50: the save version that records 6 and 34 read when converting
                        // widths and heights; it must come before them to affect them.
                        this.saveVersion = binaryReader.ReadInt16();
                        return true;
                    }
                case 51:
                    {
                        // Record 51: mode 0 locks both axes, 1 lets only columns resize, 2 only
                        // rows, 3 both; it sets the -1 defaults for all data columns and rows, and
                        // any other mode changes nothing.
                        short resizeMode = binaryReader.ReadInt16();
                        switch (resizeMode)
                        {
                            case 0:
                                this.ColumnAxisModel.SetResizable(-1, false);
                                this.RowAxisModel.SetResizable(-1, false);
                                break;
                            case 1:
                                this.ColumnAxisModel.SetResizable(-1, true);
                                this.RowAxisModel.SetResizable(-1, false);
                                break;
                            case 2:
                                this.ColumnAxisModel.SetResizable(-1, false);
                                this.RowAxisModel.SetResizable(-1, true);
                                break;
                            case 3:
                                this.ColumnAxisModel.SetResizable(-1, true);
                                this.RowAxisModel.SetResizable(-1, true);
                                break;
                        }
                        return true;
                    }
                case 52:
                    {
                        int column = binaryReader.ReadInt32();
                        // Record 52: per-column resizing, 1 allows and 2 forbids; other values are
                        // ignored.
                        short resizable = binaryReader.ReadInt16();
                        // Row header columns are not affected by this record.
                        if (column < this.LoadedRowHeaderColumnCount && column != -1)
                        {
                            return true;
                        }
                        if (column != -1)
                        {
                            column -= this.LoadedRowHeaderColumnCount;
                        }
                        switch (resizable)
                        {
                            case 1:
                                this.ColumnAxisModel.SetResizable(column, true);
                                break;
                            case 2:
                                this.ColumnAxisModel.SetResizable(column, false);
                                break;
                        }
                        return true;
                    }
                case 53:
                    {
                        // Record 53: per-row resizing with the same 1 and 2 codes; column header
                        // rows are skipped.
                        int row = binaryReader.ReadInt32();
                        short resizable = binaryReader.ReadInt16();
                        if (row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            return true;
                        }
                        if (row != -1)
                        {
                            row -= this.LoadedColumnHeaderRowCount;
                        }
                        switch (resizable)
                        {
                            case 1:
                                this.RowAxisModel.SetResizable(row, true);
                                break;
                            case 2:
                                this.RowAxisModel.SetResizable(row, false);
                                break;
                        }
                        return true;
                    }
                case 54:
                    {
                        // Record 54: an integer cell value.
                        int column = binaryReader.ReadInt32();
                        int row = binaryReader.ReadInt32();
                        int value = binaryReader.ReadInt32();
                        if (column < this.LoadedRowHeaderColumnCount && column != -1 && row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            return true;
                        }
                        if (column < this.LoadedRowHeaderColumnCount && column != -1)
                        {
                            // Row header value: the file row is shifted past the column header
                            // rows.
                            this.RowHeaderDataModel.SetValue(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, value);
                            return true;
                        }
                        if (row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            this.ColumnHeaderDataModel.SetValue(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, value);
                            return true;
                        }
                        if (column != -1)
                        {
                            column -= this.LoadedRowHeaderColumnCount;
                        }
                        if (row != -1)
                        {
                            row -= this.LoadedColumnHeaderRowCount;
                        }
                        // A WorksheetDataModel takes the value through its five-argument SetValue;
                        // other models use the three-argument call below.
                        if (worksheetModel != null)
                        {
                            worksheetModel.SetValue(row, column, value, true, true);
                            return true;
                        }
                        this.DataModel.SetValue(row, column, value);
                        return true;
                    }
                case 55:
                    {
                        // Record 55: a double cell value routed exactly like the integer record
                        // 54.
                        int column = binaryReader.ReadInt32();
                        int row = binaryReader.ReadInt32();
                        double value = binaryReader.ReadDouble();
                        if (column < this.LoadedRowHeaderColumnCount && column != -1 && row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            return true;
                        }
                        if (column < this.LoadedRowHeaderColumnCount && column != -1)
                        {
                            this.RowHeaderDataModel.SetValue(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, value);
                            return true;
                        }
                        if (row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            this.ColumnHeaderDataModel.SetValue(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, value);
                            return true;
                        }
                        if (column != -1)
                        {
                            column -= this.LoadedRowHeaderColumnCount;
                        }
                        if (row != -1)
                        {
                            row -= this.LoadedColumnHeaderRowCount;
                        }
                        if (worksheetModel != null)
                        {
                            worksheetModel.SetValue(row, column, value, true, true);
                            return true;
                        }
                        this.DataModel.SetValue(row, column, value);
                        return true;
                    }
                case 56:
                    {
                        // Record 56: a cell value stored as text and converted according to the
                        // cell's type.
                        int column = binaryReader.ReadInt32();
                        int row = binaryReader.ReadInt32();
                        string text = SpreadBinaryHelper.ReadString(binaryReader, recordLength - 14, textFormat);
                        if (column < this.LoadedRowHeaderColumnCount && column != -1 && row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            return true;
                        }
                        if (column < this.LoadedRowHeaderColumnCount && column != -1)
                        {
                            // Any row below LoadedColumnHeaderRowCount, -1 included, ends the
                            // record here, so the row header only takes text for rows past the
                            // column header rows.
                            if (row < this.LoadedColumnHeaderRowCount)
                            {
                                return true;
                            }
                            // If the header cell already has a date cell type, the text is parsed
                            // with DateTime.Parse in the invariant culture, which throws on text
                            // it cannot parse; other header cells keep the text.
                            ICellType headerCellType = this.RowHeader.Cells[row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column].CellType;
                            if (headerCellType is DateTimeCellType)
                            {
                                this.RowHeaderDataModel.SetValue(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, DateTime.Parse(text, CultureInfo.InvariantCulture));
                                return true;
                            }
                            this.RowHeaderDataModel.SetValue(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, text);
                            return true;
                        }
                        if (row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            // The mirror case: any column below LoadedRowHeaderColumnCount, -1
                            // included, is dropped from the column header.
                            if (column < this.LoadedRowHeaderColumnCount)
                            {
                                return true;
                            }
                            ICellType headerCellType = this.ColumnHeader.Cells[row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount].CellType;
                            if (headerCellType is DateTimeCellType)
                            {
                                this.ColumnHeaderDataModel.SetValue(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, DateTime.Parse(text, CultureInfo.InvariantCulture));
                                return true;
                            }
                            this.ColumnHeaderDataModel.SetValue(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, text);
                            return true;
                        }
                        if (column != -1)
                        {
                            column -= this.LoadedRowHeaderColumnCount;
                        }
                        if (row != -1)
                        {
                            row -= this.LoadedColumnHeaderRowCount;
                        }
                        // The composite style is used, so a cell type set on the row, column or
                        // sheet default decides the conversion even when the cell itself has none,
                        // which is why cell-type records need to come before value records.
                        StyleInfo info = new StyleInfo();
                        this.StyleModel.GetCompositeInfo(row, column, -1, info);
                        ICellType cellType = info.CellType;
                        if (cellType is DateTimeCellType)
                        {
                            DateTime dateValue;
                            DateTimeCellType dateType = (DateTimeCellType)cellType;
                            // For a user-defined date format starting with the era specifier 'g',
                            // text whose first two characters differ, ignoring case, from the
                            // ERAPREFIX resource description has its first character replaced by
                            // that prefix.
                            if (dateType.DateTimeFormat == DateTimeFormat.UserDefined && dateType.UserDefinedFormat != null && dateType.UserDefinedFormat[0] == 'g')
                            {
                                FpDescriptionAttribute eraPrefix = new FpDescriptionAttribute("ERAPREFIX");
                                string prefix = eraPrefix.Description;
                                if (string.Compare(text, 0, prefix, 0, 2, true) != 0)
                                {
                                    text = text.Remove(0, 1);
                                    text = text.Insert(0, prefix);
                                }
                            }
                            try
                            {
                                // The cell type's formatter parses the text; when that throws, the
                                // current date and time are stored instead, so an unparsable date
                                // never leaves the cell empty.
                                dateValue = (DateTime)((FarPoint.Win.SuperEdit.MaskFormatter)dateType.formatter).FromFormattedString(text);
                            }
                            catch
                            {
                                dateValue = DateTime.Now;
                            }
                            if (worksheetModel != null)
                            {
                                worksheetModel.SetValue(row, column, dateValue, true, true);
                                return true;
                            }
                            this.DataModel.SetValue(row, column, dateValue);
                            return true;
                        }
                        if (cellType is ButtonCellType)
                        {
                            double number = 0d;
                            // Button cells accept only whole-number text in the invariant culture;
                            // "12" stores "12" and "1.5" or "abc" store nothing. The parsed number
                            // is stored back as a string through ToString in the current culture.
                            if (!double.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                            {
                                return true;
                            }
                            if (worksheetModel != null)
                            {
                                worksheetModel.SetValue(row, column, number.ToString(), true, true);
                                return true;
                            }
                            this.DataModel.SetValue(row, column, number.ToString());
                            return true;
                        }
                        if (cellType is MaskCellType)
                        {
                            // Mask cells store the formatter's unformatted result as a string.
                            object maskValue = ((FarPoint.Win.SuperEdit.MaskFormatter)((MaskCellType)cellType).formatter).FromFormattedString(text);
                            if (worksheetModel != null)
                            {
                                worksheetModel.SetValue(row, column, maskValue.ToString(), true, true);
                                return true;
                            }
                            this.DataModel.SetValue(row, column, maskValue.ToString());
                            return true;
                        }
                        if (cellType is CheckBoxCellType)
                        {
                            int checkValue = 0;
                            try
                            {
                                // Check box text is parsed as an integer, and -1 becomes 1; parse
                                // failures are swallowed and store nothing.
                                checkValue = int.Parse(text, NumberStyles.Any, CultureInfo.InvariantCulture);
                                if (checkValue == -1)
                                {
                                    checkValue = 1;
                                }
                                if (worksheetModel != null)
                                {
                                    worksheetModel.SetValue(row, column, checkValue, true, true);
                                }
                                else
                                {
                                    this.DataModel.SetValue(row, column, checkValue);
                                }
                            }
                            catch
                            {
                            }
                            return true;
                        }
                        // Any other cell type stores the raw text.
                        if (worksheetModel != null)
                        {
                            worksheetModel.SetValue(row, column, text, true, true);
                            return true;
                        }
                        this.DataModel.SetValue(row, column, text);
                        return true;
                    }
                case 57:
                    {
                        // Record 57: two bytes, an Int16 and six Int32 values skipped.
                        binaryReader.ReadByte();
                        binaryReader.ReadByte();
                        binaryReader.ReadInt16();
                        binaryReader.ReadInt32();
                        binaryReader.ReadInt32();
                        binaryReader.ReadInt32();
                        binaryReader.ReadInt32();
                        binaryReader.ReadInt32();
                        binaryReader.ReadInt32();
                        return true;
                    }
                case 58:
                    {
                        // Record 58: a table of function names; the Int32 after the count is
                        // skipped and functionNames is replaced with an array of that size.
                        short count = binaryReader.ReadInt16();
                        binaryReader.ReadInt32();
                        this.functionNames = new string[count];
                        for (int i = 0; i < count; i++)
                        {
                            // Each entry has two Int16 fields and an Int32 that are skipped before
                            // the name length.
                            binaryReader.ReadInt16();
                            binaryReader.ReadInt16();
                            binaryReader.ReadInt32();
                            int nameLength = binaryReader.ReadInt32();
                            this.functionNames[i] = SpreadBinaryHelper.ReadString(binaryReader, nameLength, textFormat);
                        }
                        return true;
                    }
                case 59:
                    {
                        int column = binaryReader.ReadInt32();
                        // Record 59: a column page break; row header columns are skipped and -1
                        // sets the default for all data columns.
                        byte pageBreak = binaryReader.ReadByte();
                        if (column < this.LoadedRowHeaderColumnCount && column != -1)
                        {
                            return true;
                        }
                        if (column != -1)
                        {
                            column -= this.LoadedRowHeaderColumnCount;
                        }
                        this.ColumnAxisModel.SetPageBreak(column, Convert.ToBoolean(pageBreak, CultureInfo.InvariantCulture));
                        return true;
                    }
                case 60:
                    {
                        // Record 60: a row page break with the same rules for column header rows.
                        int row = binaryReader.ReadInt32();
                        byte pageBreak = binaryReader.ReadByte();
                        if (row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            return true;
                        }
                        if (row != -1)
                        {
                            row -= this.LoadedColumnHeaderRowCount;
                        }
                        this.RowAxisModel.SetPageBreak(row, Convert.ToBoolean(pageBreak, CultureInfo.InvariantCulture));
                        return true;
                    }
                case 61:
                    {
                        // Record 61 has two layouts: a ten-byte record holds two Int16 values, any
                        // other length an Int16, four Int32 values and two bitmaps, all discarded.
                        if (recordLength == 10)
                        {
                            binaryReader.ReadInt16();
                            binaryReader.ReadInt16();
                            return true;
                        }
                        binaryReader.ReadInt16();
                        binaryReader.ReadInt32();
                        binaryReader.ReadInt32();
                        binaryReader.ReadInt32();
                        binaryReader.ReadInt32();
                        SpreadBinaryHelper.ReadBitmap(binaryReader);
                        SpreadBinaryHelper.ReadBitmap(binaryReader);
                        return true;
                    }
                case 62:
                    {
                        // Record 62: the longer layout of record 61, discarded the same way.
                        binaryReader.ReadInt16();
                        binaryReader.ReadInt32();
                        binaryReader.ReadInt32();
                        binaryReader.ReadInt32();
                        binaryReader.ReadInt32();
                        SpreadBinaryHelper.ReadBitmap(binaryReader);
                        SpreadBinaryHelper.ReadBitmap(binaryReader);
                        return true;
                    }
                case 63:
                    {
                        // Record 63: the font table used by record 13; a negative count is treated
                        // as 0, and both arrays are replaced so earlier fonts are forgotten.
                        short count = binaryReader.ReadInt16();
                        if (count < 0)
                        {
                            count = 0;
                        }
                        this.cachedFonts = new Font[count];
                        this.cachedFontHeights = new int[count];
                        for (int i = 0; i < count; i++)
                        {
                            // Each entry holds height, two skipped Int32 values, weight, three
                            // style bytes, five skipped bytes and a length-prefixed face name.
                            int height = binaryReader.ReadInt32();
                            binaryReader.ReadInt32();
                            binaryReader.ReadInt32();
                            int weight = binaryReader.ReadInt32();
                            byte italic = binaryReader.ReadByte();
                            byte underline = binaryReader.ReadByte();
                            byte strikeout = binaryReader.ReadByte();
                            binaryReader.ReadByte();
                            binaryReader.ReadByte();
                            binaryReader.ReadByte();
                            binaryReader.ReadByte();
                            binaryReader.ReadByte();
                            int nameLength = binaryReader.ReadInt32();
                            string faceName = SpreadBinaryHelper.ReadString(binaryReader, nameLength, textFormat);
                            // Only a weight of exactly 700 gives bold; 600 or 800 stay regular.
                            FontStyle fontStyle = weight == 700 ? FontStyle.Bold : FontStyle.Regular;
                            fontStyle |= Convert.ToBoolean(italic, CultureInfo.InvariantCulture) ? FontStyle.Italic : FontStyle.Regular;
                            fontStyle |= Convert.ToBoolean(underline, CultureInfo.InvariantCulture) ? FontStyle.Underline : FontStyle.Regular;
                            fontStyle |= Convert.ToBoolean(strikeout, CultureInfo.InvariantCulture) ? FontStyle.Strikeout : FontStyle.Regular;
                            // height / 100 is integer division before Math.Abs, so 1200 gives 12,
                            // 1250 gives 12 and -950 gives 9 points.
                            float size = Math.Abs(height / 100);
                            // Heights between -99 and 99 give size 0, leaving that slot null;
                            // record 13 still accepts such an index because it checks only the
                            // array bounds.
                            if (size > 0d)
                            {
                                this.cachedFonts[i] = new Font(faceName, size, fontStyle);
                            }
                        }
                        return true;
                    }
                case 64:
                    {
                        // Record 64: like record 3 with one more trailing byte that is skipped.
                        binaryReader.ReadByte();
                        byte allowSelection = binaryReader.ReadByte();
                        this.AllowSelection = Convert.ToBoolean(allowSelection, CultureInfo.InvariantCulture);
                        binaryReader.ReadByte();
                        return true;
                    }
                case 65:
                    {
                        // Record 65: print settings with integer margins and four strings whose
                        // lengths all come before the strings.
                        byte showBorder = binaryReader.ReadByte();
                        byte showColor = binaryReader.ReadByte();
                        byte showShadows = binaryReader.ReadByte();
                        byte showGrid = binaryReader.ReadByte();
                        byte showColumnHeaders = binaryReader.ReadByte();
                        byte showRowHeaders = binaryReader.ReadByte();
                        byte useMax = binaryReader.ReadByte();
                        short printType = binaryReader.ReadInt16();
                        short pageEnd = binaryReader.ReadInt16();
                        short pageStart = binaryReader.ReadInt16();
                        int marginLeft = binaryReader.ReadInt32();
                        int marginTop = binaryReader.ReadInt32();
                        int marginBottom = binaryReader.ReadInt32();
                        int marginRight = binaryReader.ReadInt32();
                        int orientation = binaryReader.ReadInt16();
                        int abortLength = binaryReader.ReadInt32();
                        int footerLength = binaryReader.ReadInt32();
                        int headerLength = binaryReader.ReadInt32();
                        int jobNameLength = binaryReader.ReadInt32();
                        string abortMessage = SpreadBinaryHelper.ReadString(binaryReader, abortLength, textFormat);
                        string footer = SpreadBinaryHelper.ReadString(binaryReader, footerLength, textFormat);
                        string header = SpreadBinaryHelper.ReadString(binaryReader, headerLength, textFormat);
                        string jobName = SpreadBinaryHelper.ReadString(binaryReader, jobNameLength, textFormat);
                        // The header and footer tokens /time and /date are rewritten as /ts and
                        // /ds; for example "Page /p /date" becomes "Page /p /ds".
                        if (footer != null)
                        {
                            footer = footer.Replace("/time", "/ts");
                            footer = footer.Replace("/date", "/ds");
                        }
                        if (header != null)
                        {
                            header = header.Replace("/time", "/ts");
                            header = header.Replace("/date", "/ds");
                        }
                        this.PrintInfo.Header = header;
                        this.PrintInfo.Footer = footer;
                        this.PrintInfo.AbortMessage = abortMessage;
                        this.PrintInfo.JobName = jobName;
                        this.PrintInfo.ShowBorder = Convert.ToBoolean(showBorder, CultureInfo.InvariantCulture);
                        this.PrintInfo.ShowColor = Convert.ToBoolean(showColor, CultureInfo.InvariantCulture);
                        this.PrintInfo.ShowShadows = Convert.ToBoolean(showShadows, CultureInfo.InvariantCulture);
                        this.PrintInfo.ShowGrid = Convert.ToBoolean(showGrid, CultureInfo.InvariantCulture);
                        this.PrintInfo.SetColumnHeaderVisible(Convert.ToBoolean(showColumnHeaders, CultureInfo.InvariantCulture));
                        this.PrintInfo.SetRowHeaderVisible(Convert.ToBoolean(showRowHeaders, CultureInfo.InvariantCulture));
                        this.PrintInfo.UseMax = Convert.ToBoolean(useMax, CultureInfo.InvariantCulture);
                        // PrintType, PrintOrientation and the page numbers are taken from the
                        // stored values without range checks.
                        this.PrintInfo.PrintType = (PrintType)printType;
                        this.PrintInfo.PageEnd = pageEnd;
                        this.PrintInfo.PageStart = pageStart;
                        // Margins are read left, top, bottom, right but the constructor is given
                        // left, top, right, bottom, so bottom and right are reordered here; the
                        // last two constructor values are 0.
                        this.PrintInfo.Margin = new PrintMargin(marginLeft, marginTop, marginRight, marginBottom, 0, 0);
                        this.PrintInfo.Orientation = (PrintOrientation)orientation;
                        return true;
                    }
                case 66:
                    {
                        // Record 66: one Int16 skipped.
                        binaryReader.ReadInt16();
                        return true;
                    }
                case 67:
                    {
                        // Record 67: a count (plus a skipped Int32) of entries, each with five
                        // string lengths and an Int16, then the five strings read a character at a
                        // time and dropped.
                        short count = binaryReader.ReadInt16();
                        binaryReader.ReadInt32();
                        for (int i = 0; i < count; i++)
                        {
                            int[] lengths = new int[5];
                            for (int j = 0; j < 5; j++)
                            {
                                lengths[j] = binaryReader.ReadInt32();
                            }
                            binaryReader.ReadInt16();
                            for (int j = 0; j < 5; j++)
                            {
                                for (int k = 0; k < lengths[j]; k++)
                                {
                                    binaryReader.ReadChar();
                                }
                            }
                        }
                        return true;
                    }
                case 68:
                    {
                        // Record 68: a border with a separate style and colour for each side, in
                        // the same left, top, right, bottom order as record 2.
                        int column = binaryReader.ReadInt32();
                        int row = binaryReader.ReadInt32();
                        short[] sideStyles = new short[4];
                        sideStyles[0] = binaryReader.ReadInt16();
                        sideStyles[1] = binaryReader.ReadInt16();
                        sideStyles[2] = binaryReader.ReadInt16();
                        sideStyles[3] = binaryReader.ReadInt16();
                        bool[] sideVisible = new bool[] { true, true, true, true };
                        Color[] sideColors = new Color[] { SystemColors.WindowFrame, SystemColors.WindowFrame, SystemColors.WindowFrame, SystemColors.WindowFrame };
                        System.Drawing.Drawing2D.DashStyle[] dashStyles = new System.Drawing.Drawing2D.DashStyle[4];
                        float[][] dashPatterns = new float[4][];
                        int[] sideWidths = new int[] { 1, 1, 1, 1 };
                        // All four colour groups follow the four style codes; a side whose flag
                        // byte is non-zero keeps WindowFrame.
                        for (int side = 0; side < 4; side++)
                        {
                            int red = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                            int green = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                            int blue = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                            int flag = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                            if (flag == 0)
                            {
                                sideColors[side] = Color.FromArgb(red, green, blue);
                            }
                        }
                        for (int side = 0; side < 4; side++)
                        {
                            // Each side uses the same style table as record 2, but for one side at
                            // a time, so, for example, a dashed top can sit next to a hidden left.
                            switch (sideStyles[side])
                            {
                                case 0:
                                case 6:
                                    sideVisible[side] = false;
                                    sideWidths[side] = 0;
                                    break;
                                case 2:
                                    dashStyles[side] = System.Drawing.Drawing2D.DashStyle.Custom;
                                    dashPatterns[side] = new float[] { 7f, 3f };
                                    break;
                                case 3:
                                    dashStyles[side] = System.Drawing.Drawing2D.DashStyle.Custom;
                                    dashPatterns[side] = new float[] { 3f, 3f };
                                    break;
                                case 4:
                                    dashStyles[side] = System.Drawing.Drawing2D.DashStyle.Custom;
                                    dashPatterns[side] = new float[] { 7f, 3f, 3f, 3f };
                                    break;
                                case 5:
                                    dashStyles[side] = System.Drawing.Drawing2D.DashStyle.Custom;
                                    dashPatterns[side] = new float[] { 7f, 3f, 3f, 3f, 3f, 3f };
                                    break;
                                case 11:
                                    dashStyles[side] = System.Drawing.Drawing2D.DashStyle.Custom;
                                    dashPatterns[side] = new float[] { 1f, 1f };
                                    break;
                                case 12:
                                    dashStyles[side] = System.Drawing.Drawing2D.DashStyle.Dash;
                                    break;
                                case 13:
                                    dashStyles[side] = System.Drawing.Drawing2D.DashStyle.Dot;
                                    break;
                                case 14:
                                    dashStyles[side] = System.Drawing.Drawing2D.DashStyle.DashDot;
                                    break;
                                case 15:
                                    dashStyles[side] = System.Drawing.Drawing2D.DashStyle.DashDotDot;
                                    break;
                            }
                        }
                        // Named with the "BorderEx" prefix to keep it apart from record 2 styles.
                        NamedStyle style = new NamedStyle
                        {
                            Name = "BorderEx" + binaryReader.BaseStream.Position.ToString() + DateTime.Now.Ticks.ToString()
                        };
                        ComplexBorderSide left = null;
                        ComplexBorderSide top = null;
                        ComplexBorderSide right = null;
                        ComplexBorderSide bottom = null;
                        if (sideVisible[0])
                        {
                            left = new ComplexBorderSide(true, sideColors[0], sideWidths[0], dashStyles[0], dashPatterns[0], (float[])null);
                        }
                        if (sideVisible[1])
                        {
                            top = new ComplexBorderSide(true, sideColors[1], sideWidths[1], dashStyles[1], dashPatterns[1], (float[])null);
                        }
                        if (sideVisible[2])
                        {
                            right = new ComplexBorderSide(true, sideColors[2], sideWidths[2], dashStyles[2], dashPatterns[2], (float[])null);
                        }
                        if (sideVisible[3])
                        {
                            bottom = new ComplexBorderSide(true, sideColors[3], sideWidths[3], dashStyles[3], dashPatterns[3], (float[])null);
                        }
                        ComplexBorder border = new ComplexBorder(left, top, right, bottom);
                        // Corner borders are dropped; the routing below matches record 2.
                        if (column < this.LoadedRowHeaderColumnCount && column != -1 && row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            return true;
                        }
                        if (column < this.LoadedRowHeaderColumnCount && column != -1)
                        {
                            this.RowHeaderStyleModel.GetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, style);
                            style.Border = border;
                            this.RowHeaderStyleModel.SetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, this.GetOrAddNamedStyle(style));
                            return true;
                        }
                        if (row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            this.ColumnHeaderStyleModel.GetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, style);
                            style.Border = border;
                            this.ColumnHeaderStyleModel.SetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, this.GetOrAddNamedStyle(style));
                            return true;
                        }
                        if (column != -1)
                        {
                            column -= this.LoadedRowHeaderColumnCount;
                        }
                        if (row != -1)
                        {
                            row -= this.LoadedColumnHeaderRowCount;
                        }
                        // Single data cells take the border directly; -1 coordinates go through
                        // the style model.
                        if (row >= 0 && column >= 0)
                        {
                            this.Cells[row, column].Border = border;
                            return true;
                        }
                        this.StyleModel.GetDirectInfo(row, column, style);
                        style.Border = border;
                        this.StyleModel.SetDirectInfo(row, column, this.GetOrAddNamedStyle(style));
                        return true;
                    }
                case 69:
                    {
                        // Record 69: three Int32 values skipped.
                        binaryReader.ReadInt32();
                        binaryReader.ReadInt32();
                        binaryReader.ReadInt32();
                        return true;
                    }
                case 70:
                    {
                        // Record 70: colours for the two alternating row styles, as four
                        // RGB-plus-flag groups in the order first back, first fore, second back,
                        // second fore.
                        int[] parts = new int[16];
                        for (int i = 0; i < 16; i++)
                        {
                            parts[i] = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        }
                        Color firstBackColor = Color.FromArgb(parts[0], parts[1], parts[2]);
                        Color firstForeColor = Color.FromArgb(parts[4], parts[5], parts[6]);
                        Color secondBackColor = Color.FromArgb(parts[8], parts[9], parts[10]);
                        Color secondForeColor = Color.FromArgb(parts[12], parts[13], parts[14]);
                        // Each colour is applied only when its own flag byte (bytes 3, 7, 11, 15)
                        // is 0; the order of the assignments does not matter because they touch
                        // different properties.
                        if (parts[11] == 0)
                        {
                            this.AlternatingRows[1].BackColor = secondBackColor;
                        }
                        if (parts[3] == 0)
                        {
                            this.AlternatingRows[0].BackColor = firstBackColor;
                        }
                        if (parts[15] == 0)
                        {
                            this.AlternatingRows[1].ForeColor = secondForeColor;
                        }
                        if (parts[7] == 0)
                        {
                            this.AlternatingRows[0].ForeColor = firstForeColor;
                        }
                        return true;
                    }
                case 71:
                    {
                        // Record 71: one byte skipped.
                        binaryReader.ReadByte();
                        return true;
                    }
                case 72:
                    {
                        // Record 72: the whole payload, recordLength - 6 bytes, is skipped.
                        binaryReader.ReadBytes(recordLength - 6);
                        return true;
                    }
                case 73:
                    {
                        // Record 73: two bytes skipped.
                        binaryReader.ReadByte();
                        binaryReader.ReadByte();
                        return true;
                    }
                case 74:
                    {
                        // Record 74: one byte skipped.
                        binaryReader.ReadByte();
                        return true;
                    }
                case 75:
                    {
                        // Record 75: column visibility, where a non-zero byte means hidden.
                        int column = binaryReader.ReadInt32();
                        byte hidden = binaryReader.ReadByte();
                        if (column < this.LoadedRowHeaderColumnCount && column != -1)
                        {
                            // Any row-header column index shows or hides the whole row header, not
                            // just one of its columns.
                            this.RowHeader.Visible = !Convert.ToBoolean(hidden);
                            return true;
                        }
                        if (column != -1)
                        {
                            column -= this.LoadedRowHeaderColumnCount;
                        }
                        bool visible = !Convert.ToBoolean(hidden, CultureInfo.InvariantCulture);
                        // When the requested visibility equals the default of all data columns,
                        // nothing is stored; only columns that differ from the default are set.
                        if (visible == this.ColumnAxisModel.GetVisible(-1))
                        {
                            return true;
                        }
                        this.ColumnAxisModel.SetVisible(column, visible);
                        return true;
                    }
                case 76:
                    {
                        // Record 76: row visibility; any column-header row index shows or hides
                        // the whole column header, and data rows follow the same
                        // compare-with-default rule.
                        int row = binaryReader.ReadInt32();
                        byte hidden = binaryReader.ReadByte();
                        if (row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            this.ColumnHeader.Visible = !Convert.ToBoolean(hidden);
                            return true;
                        }
                        if (row != -1)
                        {
                            row -= this.LoadedColumnHeaderRowCount;
                        }
                        bool visible = !Convert.ToBoolean(hidden, CultureInfo.InvariantCulture);
                        if (visible == this.RowAxisModel.GetVisible(-1))
                        {
                            return true;
                        }
                        this.RowAxisModel.SetVisible(row, visible);
                        return true;
                    }
                case 77:
                    {
                        // Record 77: a combo box with maximum drop count, maximum length, list
                        // width and tab-separated items filling the rest of the record.
                        int column = binaryReader.ReadInt32();
                        int row = binaryReader.ReadInt32();
                        int flags = binaryReader.ReadInt32();
                        short maxDrop = binaryReader.ReadInt16();
                        short maxLength = binaryReader.ReadInt16();
                        short listWidth = binaryReader.ReadInt16();
                        // The item text length is recordLength - 24: six counted bytes plus the
                        // eighteen bytes of the fields read above.
                        string itemText = SpreadBinaryHelper.ReadString(binaryReader, recordLength - 24, textFormat);
                        char[] separators = new char[] { '\t' };
                        string[] items = null;
                        if (itemText != null && itemText.Length != 0)
                        {
                            // Items split on tabs into at most 10000 pieces; empty text leaves
                            // Items null rather than an empty array.
                            items = itemText.Split(separators, 10000);
                        }
                        StyleInfo style = new StyleInfo();
                        ComboBoxCellType comboType = new ComboBoxCellType();
                        comboType.Items = items;
                        comboType.MaxDrop = maxDrop;
                        comboType.MaxLength = maxLength;
                        // List width 0 becomes -1 and 1 becomes 0; other widths pass through, so
                        // 150 stays 150.
                        if (listWidth == 0)
                        {
                            listWidth = -1;
                        }
                        else if (listWidth == 1)
                        {
                            listWidth = 0;
                        }
                        comboType.ListWidth = listWidth;
                        // Bit 2 makes the combo editable and, through the alignment tests below,
                        // also right-aligns it unless a higher alignment bit is set.
                        if ((flags & 2) != 0)
                        {
                            comboType.Editable = true;
                        }
                        if ((flags & 65536) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Top;
                        }
                        else if ((flags & 131072) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Center;
                        }
                        else if ((flags & 262144) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Bottom;
                        }
                        if ((flags & 1048576) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Left;
                        }
                        else if ((flags & 2097152) != 0 || (flags & 1) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Center;
                        }
                        else if ((flags & 4194304) != 0 || (flags & 2) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Right;
                        }
                        // Combo types from this record share the cache with record 40.
                        string typeXml = Serializer.GetObjectXml((ISerializeSupport)comboType, "root");
                        bool typeFound = false;
                        int typeIndex = -1;
                        for (int i = 0; i < this.cachedSpans.Count; i++)
                        {
                            if (this.cachedSpans[i] is ComboBoxCellType && string.Compare(typeXml, this.cachedSpanOwners[i].ToString()) == 0)
                            {
                                typeFound = true;
                                typeIndex = i;
                                break;
                            }
                        }
                        if (!typeFound)
                        {
                            this.cachedSpans.Add(comboType);
                            this.cachedSpanOwners.Add(typeXml);
                        }
                        // Corner combos are dropped.
                        if (column < this.LoadedRowHeaderColumnCount && column != -1 && row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            return true;
                        }
                        if (column < this.LoadedRowHeaderColumnCount && column != -1)
                        {
                            NamedStyle headerStyle = new NamedStyle();
                            this.RowHeaderStyleModel.GetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, headerStyle);
                            style.CellType = typeFound ? (ComboBoxCellType)this.cachedSpans[typeIndex] : comboType;
                            headerStyle.Compose(style, true);
                            // Row-header styles from this record get the "ComboEx" prefix.
                            headerStyle.Name = "ComboEx" + binaryReader.BaseStream.Position.ToString() + DateTime.Now.Ticks.ToString();
                            this.RowHeaderStyleModel.SetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, this.GetOrAddNamedStyle(headerStyle));
                            return true;
                        }
                        if (row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            NamedStyle headerStyle = new NamedStyle();
                            this.ColumnHeaderStyleModel.GetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, headerStyle);
                            style.CellType = typeFound ? (ComboBoxCellType)this.cachedSpans[typeIndex] : comboType;
                            headerStyle.Compose(style, true);
                            headerStyle.Name = "ComboEx" + binaryReader.BaseStream.Position.ToString() + DateTime.Now.Ticks.ToString();
                            this.ColumnHeaderStyleModel.SetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, this.GetOrAddNamedStyle(headerStyle));
                            return true;
                        }
                        // Data area: composed style stored directly.
                        StyleInfo cellStyle = new StyleInfo();
                        if (column != -1)
                        {
                            column -= this.LoadedRowHeaderColumnCount;
                        }
                        if (row != -1)
                        {
                            row -= this.LoadedColumnHeaderRowCount;
                        }
                        this.StyleModel.GetDirectInfo(row, column, cellStyle);
                        style.CellType = typeFound ? (ComboBoxCellType)this.cachedSpans[typeIndex] : comboType;
                        cellStyle.Compose(style, true);
                        this.StyleModel.SetDirectInfo(row, column, cellStyle);
                        return true;
                    }
                case 78:
                    {
                        // Record 78: smart print flag, page order and first page number.
                        byte useSmartPrint = binaryReader.ReadByte();
                        short pageOrder = binaryReader.ReadInt16();
                        // The Int32 is held in a long and converted back, so any stored Int32
                        // fits.
                        long firstPageNumber = binaryReader.ReadInt32();
                        this.PrintInfo.UseSmartPrint = Convert.ToBoolean(useSmartPrint, CultureInfo.InvariantCulture);
                        this.PrintInfo.PageOrder = (PrintPageOrder)pageOrder;
                        this.PrintInfo.FirstPageNumber = Convert.ToInt32(firstPageNumber, CultureInfo.InvariantCulture);
                        return true;
                    }
                case 79:
                    {
                        // Record 79: selection back and fore colours, each applied only when its
                        // flag byte is 0.
                        int backRed = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        int backGreen = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        int backBlue = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        int backFlag = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        int foreRed = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        int foreGreen = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        int foreBlue = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        int foreFlag = Convert.ToInt32(binaryReader.ReadByte(), CultureInfo.InvariantCulture);
                        if (backFlag == 0)
                        {
                            this.SelectionBackColor = Color.FromArgb(backRed, backGreen, backBlue);
                        }
                        if (foreFlag == 0)
                        {
                            this.SelectionForeColor = Color.FromArgb(foreRed, foreGreen, foreBlue);
                        }
                        return true;
                    }
                case 80:
                    {
                        // Record 80: one Int16 skipped.
                        binaryReader.ReadInt16();
                        return true;
                    }
                case 82:
                    {
                        // Record 82: a cell note filling the rest of the record after the two
                        // coordinates.
                        int column = binaryReader.ReadInt32();
                        int row = binaryReader.ReadInt32();
                        string note = SpreadBinaryHelper.ReadString(binaryReader, recordLength - 14, textFormat);
                        if (column < this.LoadedRowHeaderColumnCount && column != -1 && row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            return true;
                        }
                        if (column < this.LoadedRowHeaderColumnCount && column != -1)
                        {
                            // Row header notes: the file row is shifted, -1 kept.
                            this.RowHeaderDataModel.SetNote(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, note);
                            return true;
                        }
                        if (row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            this.ColumnHeaderDataModel.SetNote(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, note);
                            return true;
                        }
                        if (column != -1)
                        {
                            column -= this.LoadedRowHeaderColumnCount;
                        }
                        if (row != -1)
                        {
                            row -= this.LoadedColumnHeaderRowCount;
                        }
                        // Data notes accept -1 coordinates and are passed to the data model as
                        // they are.
                        this.DataModel.SetNote(row, column, note);
                        return true;
                    }
                case 83:
                    {
                        // Record 83: one Int16 skipped.
                        binaryReader.ReadInt16();
                        return true;
                    }
                case 84:
                    {
                        // Record 84: one Int16 skipped.
                        binaryReader.ReadInt16();
                        return true;
                    }
                case 85:
                    {
                        // Record 85: 1 turns on auto sort with the sort indicator, 2 auto sort
                        // without it; other values leave the column defaults unchanged.
                        short autoSort = binaryReader.ReadInt16();
                        if (autoSort == 1)
                        {
                            this.Columns.Default.AllowAutoSort = true;
                            this.Columns.Default.ShowSortIndicator = true;
                        }
                        else if (autoSort == 2)
                        {
                            this.Columns.Default.AllowAutoSort = true;
                            this.Columns.Default.ShowSortIndicator = false;
                        }
                        return true;
                    }
                case 86:
                    {
                        // Record 86: sort indicator for one data column, 0 none, 1 ascending, 2
                        // descending; row header columns are skipped.
                        int column = binaryReader.ReadInt32();
                        short indicator = binaryReader.ReadInt16();
                        if (column < this.LoadedRowHeaderColumnCount && column != -1)
                        {
                            return true;
                        }
                        if (column != -1)
                        {
                            column -= this.LoadedRowHeaderColumnCount;
                        }
                        switch (indicator)
                        {
                            case 0:
                                this.ColumnAxisModel.SetSortIndicator(column, SortIndicator.None);
                                break;
                            case 1:
                                this.ColumnAxisModel.SetSortIndicator(column, SortIndicator.Ascending);
                                break;
                            case 2:
                                this.ColumnAxisModel.SetSortIndicator(column, SortIndicator.Descending);
                                break;
                        }
                        return true;
                    }
                case 87:
                    {
                        // Record 87: one Int32 skipped.
                        binaryReader.ReadInt32();
                        return true;
                    }
                case 89:
                    {
                        // Record 89: a list of cell spans, each given as column, row, column count
                        // and row count.
                        short count = binaryReader.ReadInt16();
                        for (int i = 0; i < count; i++)
                        {
                            int column = binaryReader.ReadInt32();
                            int row = binaryReader.ReadInt32();
                            int columnCount = binaryReader.ReadInt32();
                            int rowCount = binaryReader.ReadInt32();
                            // The test is the negation of the corner test, so spans anchored in
                            // the corner are dropped while the rest of the list is still read.
                            if (column >= this.LoadedRowHeaderColumnCount || column == -1 || row >= this.LoadedColumnHeaderRowCount || row == -1)
                            {
                                if (column < this.LoadedRowHeaderColumnCount && column != -1)
                                {
                                    // Add takes row and column first and the row count before the
                                    // column count, the reverse of the stored order.
                                    this.RowHeaderSpanModel.Add(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, rowCount, columnCount);
                                }
                                else if (row < this.LoadedColumnHeaderRowCount && row != -1)
                                {
                                    this.ColumnHeaderSpanModel.Add(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, rowCount, columnCount);
                                }
                                else
                                {
                                    if (column != -1)
                                    {
                                        column -= this.LoadedRowHeaderColumnCount;
                                    }
                                    if (row != -1)
                                    {
                                        row -= this.LoadedColumnHeaderRowCount;
                                    }
                                    // Data spans are shifted into data space; a span anchored at
                                    // file column 2 row 3 with one header column and one header
                                    // row starts at data column 1 row 2.
                                    this.SpanModel.Add(row, column, rowCount, columnCount);
                                }
                            }
                        }
                        return true;
                    }
                case 90:
                    {
                        // Record 90: column merge policy 0 none, 1 always, 2 restricted; row
                        // header columns are skipped and other values are ignored.
                        int column = binaryReader.ReadInt32();
                        byte merge = binaryReader.ReadByte();
                        if (column < this.LoadedRowHeaderColumnCount && column != -1)
                        {
                            return true;
                        }
                        if (column != -1)
                        {
                            column -= this.LoadedRowHeaderColumnCount;
                        }
                        switch (merge)
                        {
                            case 0:
                                this.SetColumnMerge(column, MergePolicy.None);
                                break;
                            case 1:
                                this.SetColumnMerge(column, MergePolicy.Always);
                                break;
                            case 2:
                                this.SetColumnMerge(column, MergePolicy.Restricted);
                                break;
                        }
                        return true;
                    }
                case 91:
                    {
                        // Record 91: an Int32 and a string filling the rest of the record, both
                        // discarded.
                        binaryReader.ReadInt32();
                        SpreadBinaryHelper.ReadString(binaryReader, recordLength - 10, textFormat);
                        return true;
                    }
                case 92:
                    {
                        // Record 92 sets the header counts that every coordinate record routes by,
                        // so it has to come before them; coordinates read earlier are mapped with
                        // whatever counts the sheet held at that time.
                        this.LoadedRowHeaderColumnCount = binaryReader.ReadInt32();
                        int rowHeaderAutoTextIndex = binaryReader.ReadInt32();
                        this.LoadedColumnHeaderRowCount = binaryReader.ReadInt32();
                        int columnHeaderAutoTextIndex = binaryReader.ReadInt32();
                        int columnHeaderAutoSortIndex = binaryReader.ReadInt32();
                        // The loaded counts also become the sheet's actual header sizes, so header
                        // coordinates in later records fit inside them.
                        this.RowHeaderColumnCount = this.LoadedRowHeaderColumnCount;
                        this.RowHeader.AutoTextIndex = rowHeaderAutoTextIndex;
                        this.ColumnHeaderRowCount = this.LoadedColumnHeaderRowCount;
                        this.ColumnHeader.AutoTextIndex = columnHeaderAutoTextIndex;
                        this.ColumnHeader.AutoSortIndex = columnHeaderAutoSortIndex;
                        return true;
                    }
                case 93:
                    {
                        // Record 93: row merge policy with the same codes as record 90; column
                        // header rows are skipped.
                        int row = binaryReader.ReadInt32();
                        byte merge = binaryReader.ReadByte();
                        if (row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            return true;
                        }
                        if (row != -1)
                        {
                            row -= this.LoadedColumnHeaderRowCount;
                        }
                        switch (merge)
                        {
                            case 0:
                                this.SetRowMerge(row, MergePolicy.None);
                                break;
                            case 1:
                                this.SetRowMerge(row, MergePolicy.Always);
                                break;
                            case 2:
                                this.SetRowMerge(row, MergePolicy.Restricted);
                                break;
                        }
                        return true;
                    }
                case 94:
                    {
                        // Record 94: the auto search mode of a combo box cell.
                        int column = binaryReader.ReadInt32();
                        int row = binaryReader.ReadInt32();
                        byte autoSearch = binaryReader.ReadByte();
                        StyleInfo style = new StyleInfo();
                        ComboBoxCellType comboType = new ComboBoxCellType();
                        if (column < this.LoadedRowHeaderColumnCount && column != -1 && row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            return true;
                        }
                        if (column < this.LoadedRowHeaderColumnCount && column != -1)
                        {
                            this.RowHeaderStyleModel.GetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, style);
                            // When the cell already has a combo cell type its AutoSearch is
                            // changed in place; otherwise a new combo type with only AutoSearch
                            // set becomes the cell type.
                            if (style.CellType is ComboBoxCellType)
                            {
                                ((ComboBoxCellType)style.CellType).AutoSearch = (AutoSearch)autoSearch;
                            }
                            else
                            {
                                comboType.AutoSearch = (AutoSearch)autoSearch;
                                style.CellType = comboType;
                            }
                            // The header style is stored as read and changed, without a generated
                            // name or GetOrAddNamedStyle.
                            this.RowHeaderStyleModel.SetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, style);
                            return true;
                        }
                        if (row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            this.ColumnHeaderStyleModel.GetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, style);
                            if (style.CellType is ComboBoxCellType)
                            {
                                ((ComboBoxCellType)style.CellType).AutoSearch = (AutoSearch)autoSearch;
                            }
                            else
                            {
                                comboType.AutoSearch = (AutoSearch)autoSearch;
                                style.CellType = comboType;
                            }
                            this.ColumnHeaderStyleModel.SetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, style);
                            return true;
                        }
                        if (column != -1)
                        {
                            column -= this.LoadedRowHeaderColumnCount;
                        }
                        if (row != -1)
                        {
                            row -= this.LoadedColumnHeaderRowCount;
                        }
                        // Data cells, rows and columns follow the same rule, so an auto search
                        // record before the combo record gives a plain combo that the later record
                        // then composes over.
                        this.StyleModel.GetDirectInfo(row, column, style);
                        if (style.CellType is ComboBoxCellType)
                        {
                            ((ComboBoxCellType)style.CellType).AutoSearch = (AutoSearch)autoSearch;
                        }
                        else
                        {
                            comboType.AutoSearch = (AutoSearch)autoSearch;
                            style.CellType = comboType;
                        }
                        this.StyleModel.SetDirectInfo(row, column, style);
                        return true;
                    }
                case 95:
                    {
                        // Record 95: one byte skipped.
                        binaryReader.ReadByte();
                        return true;
                    }
                case 96:
                    {
                        // Record 96: a string tag filling the rest of the record.
                        int column = binaryReader.ReadInt32();
                        int row = binaryReader.ReadInt32();
                        string tag = SpreadBinaryHelper.ReadString(binaryReader, recordLength - 14, textFormat);
                        if (column < this.LoadedRowHeaderColumnCount && column != -1 && row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            return true;
                        }
                        if (column < this.LoadedRowHeaderColumnCount && column != -1)
                        {
                            this.RowHeaderDataModel.SetTag(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, tag);
                            return true;
                        }
                        if (row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            this.ColumnHeaderDataModel.SetTag(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, tag);
                            return true;
                        }
                        if (column != -1)
                        {
                            column -= this.LoadedRowHeaderColumnCount;
                        }
                        if (row != -1)
                        {
                            row -= this.LoadedColumnHeaderRowCount;
                        }
                        // After shifting, -1 for both sets the sheet's own Tag, -1 for the row
                        // tags a data column, -1 for the column tags a data row, and anything else
                        // tags one cell.
                        if (row == -1 && column == -1)
                        {
                            this.Tag = tag;
                            return true;
                        }
                        if (row == -1)
                        {
                            this.ColumnAxisModel.SetTag(column, tag);
                            return true;
                        }
                        if (column == -1)
                        {
                            this.RowAxisModel.SetTag(row, tag);
                            return true;
                        }
                        this.DataModel.SetTag(row, column, tag);
                        return true;
                    }
                case 97:
                    {
                        // Record 97: a currency cell type with range, formats, spin settings and
                        // optional separator and symbol strings.
                        int column = binaryReader.ReadInt32();
                        int row = binaryReader.ReadInt32();
                        int flags = binaryReader.ReadInt32();
                        double minimum = binaryReader.ReadDouble();
                        double maximum = binaryReader.ReadDouble();
                        byte decimalPlaces = binaryReader.ReadByte();
                        byte leadingZero = binaryReader.ReadByte();
                        byte negativeFormat = binaryReader.ReadByte();
                        byte positiveFormat = binaryReader.ReadByte();
                        byte showSeparator = binaryReader.ReadByte();
                        byte showSymbol = binaryReader.ReadByte();
                        byte spinButton = binaryReader.ReadByte();
                        byte spinWrap = binaryReader.ReadByte();
                        double increment = binaryReader.ReadDouble();
                        // The three string lengths come after the fixed fields and each string
                        // follows in that order; a length of 0 leaves the property null.
                        byte decimalSeparatorLength = binaryReader.ReadByte();
                        byte separatorLength = binaryReader.ReadByte();
                        byte symbolLength = binaryReader.ReadByte();
                        string decimalSeparator = null;
                        string symbol = null;
                        string separator = null;
                        if (decimalSeparatorLength > 0)
                        {
                            decimalSeparator = SpreadBinaryHelper.ReadString(binaryReader, decimalSeparatorLength, textFormat);
                            // Trailing NUL characters from fixed-size storage are trimmed, so "."
                            // followed by NULs becomes ".".
                            decimalSeparator = decimalSeparator.TrimEnd(new char[] { '\0' });
                        }
                        if (separatorLength > 0)
                        {
                            separator = SpreadBinaryHelper.ReadString(binaryReader, separatorLength, textFormat);
                            separator = separator.TrimEnd(new char[] { '\0' });
                        }
                        if (symbolLength > 0)
                        {
                            symbol = SpreadBinaryHelper.ReadString(binaryReader, symbolLength, textFormat);
                            symbol = symbol.TrimEnd(new char[] { '\0' });
                        }
                        StyleInfo style = new StyleInfo();
                        CurrencyCellType currencyType = new CurrencyCellType();
                        currencyType.DecimalSeparator = decimalSeparator;
                        currencyType.Separator = separator;
                        currencyType.CurrencySymbol = symbol;
                        // A maximum outside the decimal range makes Convert.ToDecimal throw, and
                        // the maximum then falls back to 99999999999999; a failing minimum keeps
                        // the cell type's default.
                        try
                        {
                            currencyType.MaximumValue = Convert.ToDecimal(maximum, CultureInfo.InvariantCulture);
                        }
                        catch
                        {
                            currencyType.MaximumValue = 99999999999999.0m;
                        }
                        try
                        {
                            currencyType.MinimumValue = Convert.ToDecimal(minimum, CultureInfo.InvariantCulture);
                        }
                        catch
                        {
                        }
                        // Decimal places come from a byte, so they range from 0 to 255 before the
                        // cell type sees them.
                        currencyType.DecimalPlaces = Convert.ToInt32(decimalPlaces, CultureInfo.InvariantCulture);
                        // Bit 268435456 (0x10000000) shows negative values in red.
                        if ((flags & 268435456) != 0)
                        {
                            currencyType.NegativeRed = true;
                        }
                        currencyType.FixedPoint = true;
                        currencyType.ShowSeparator = Convert.ToBoolean(showSeparator, CultureInfo.InvariantCulture);
                        currencyType.SpinButton = Convert.ToBoolean(spinButton, CultureInfo.InvariantCulture);
                        currencyType.ShowCurrencySymbol = Convert.ToBoolean(showSymbol);
                        currencyType.SpinWrap = Convert.ToBoolean(spinWrap, CultureInfo.InvariantCulture);
                        // The increment is split into a rounded integer part and the remainder;
                        // Math.Round rounds ties to even, so 2.5 gives 2 and 0.5, while 2.75 gives
                        // 3 and -0.25.
                        currencyType.SpinIntegerIncrement = Convert.ToSingle(Math.Round(increment, 0));
                        currencyType.SpinDecimalIncrement = Convert.ToSingle(increment - Math.Round(increment, 0));
                        // The leading zero byte is cast to LeadingZero without range checks.
                        currencyType.LeadingZero = (LeadingZero)leadingZero;
                        // Positive format codes 0 to 4 map to regional, symbol before, symbol
                        // after, and the two spaced variants; other codes keep the default.
                        switch (positiveFormat)
                        {
                            case 0:
                                currencyType.PositiveFormat = CurrencyPositiveFormat.UseRegional;
                                break;
                            case 1:
                                currencyType.PositiveFormat = CurrencyPositiveFormat.CurrencySymbolBefore;
                                break;
                            case 2:
                                currencyType.PositiveFormat = CurrencyPositiveFormat.CurrencySymbolAfter;
                                break;
                            case 3:
                                currencyType.PositiveFormat = CurrencyPositiveFormat.CurrencySymbolBeforeWithSpace;
                                break;
                            case 4:
                                currencyType.PositiveFormat = CurrencyPositiveFormat.CurrencySymbolAfterWithSpace;
                                break;
                        }
                        // Negative format codes 0 to 16 each select one CurrencyNegativeFormat;
                        // codes above 16 keep the default.
                        switch (negativeFormat)
                        {
                            case 0:
                                currencyType.NegativeFormat = CurrencyNegativeFormat.UseRegional;
                                break;
                            case 1:
                                currencyType.NegativeFormat = CurrencyNegativeFormat.ParenthesesSymbolBefore;
                                break;
                            case 2:
                                currencyType.NegativeFormat = CurrencyNegativeFormat.SignSymbolBefore;
                                break;
                            case 3:
                                currencyType.NegativeFormat = CurrencyNegativeFormat.SymbolSignBefore;
                                break;
                            case 4:
                                currencyType.NegativeFormat = CurrencyNegativeFormat.SymbolBeforeSignAfter;
                                break;
                            case 5:
                                currencyType.NegativeFormat = CurrencyNegativeFormat.ParenthesesSymbolAfter;
                                break;
                            case 6:
                                currencyType.NegativeFormat = CurrencyNegativeFormat.SignBeforeSymbolAfter;
                                break;
                            case 7:
                                currencyType.NegativeFormat = CurrencyNegativeFormat.SignSymbolAfter;
                                break;
                            case 8:
                                currencyType.NegativeFormat = CurrencyNegativeFormat.SymbolSignAfter;
                                break;
                            case 9:
                                currencyType.NegativeFormat = CurrencyNegativeFormat.SignBeforeSpaceSymbolAfter;
                                break;
                            case 10:
                                currencyType.NegativeFormat = CurrencyNegativeFormat.SignSymbolSpaceBefore;
                                break;
                            case 11:
                                currencyType.NegativeFormat = CurrencyNegativeFormat.SpaceSymbolSignAfter;
                                break;
                            case 12:
                                currencyType.NegativeFormat = CurrencyNegativeFormat.SymbolSpaceBeforeSignAfter;
                                break;
                            case 13:
                                currencyType.NegativeFormat = CurrencyNegativeFormat.SymbolSpaceSignBefore;
                                break;
                            case 14:
                                currencyType.NegativeFormat = CurrencyNegativeFormat.SignSpaceSymbolAfter;
                                break;
                            case 15:
                                currencyType.NegativeFormat = CurrencyNegativeFormat.ParenthesesSymbolSpaceBefore;
                                break;
                            case 16:
                                currencyType.NegativeFormat = CurrencyNegativeFormat.ParenthesesSpaceSymbolAfter;
                                break;
                        }
                        if ((flags & 8388608) != 0)
                        {
                            currencyType.StringTrim = StringTrimming.EllipsisCharacter;
                        }
                        // As in record 43, vertical alignment is Top unless the center or bottom
                        // bit is set.
                        if ((flags & 131072) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Center;
                        }
                        else if ((flags & 262144) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Bottom;
                        }
                        else
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Top;
                        }
                        if ((flags & 1048576) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Left;
                        }
                        else if ((flags & 2097152) != 0 || (flags & 1) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Center;
                        }
                        else if ((flags & 4194304) != 0 || (flags & 2) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Right;
                        }
                        if ((flags & 251658240) == 16777216)
                        {
                            currencyType.TextOrientation = TextOrientation.TextTopDown;
                            currencyType.WordWrap = true;
                        }
                        else if ((flags & 251658240) == 33554432)
                        {
                            currencyType.TextOrientation = TextOrientation.TextVertical;
                        }
                        else if ((flags & 251658240) == 50331648)
                        {
                            currencyType.TextOrientation = TextOrientation.TextVerticalFlipped;
                        }
                        else if ((flags & 251658240) == 67108864)
                        {
                            currencyType.TextOrientation = TextOrientation.TextHorizontalFlipped;
                        }
                        else if ((flags & 251658240) == 83886080)
                        {
                            currencyType.TextOrientation = TextOrientation.TextTopDownRTL;
                            currencyType.WordWrap = true;
                        }
                        // Currency types from this record share the cache with record 43.
                        string typeXml = Serializer.GetObjectXml((ISerializeSupport)currencyType, "root");
                        bool typeFound = false;
                        int typeIndex = -1;
                        for (int i = 0; i < this.cachedSpans.Count; i++)
                        {
                            if (this.cachedSpans[i] is CurrencyCellType && string.Compare(typeXml, this.cachedSpanOwners[i].ToString()) == 0)
                            {
                                typeFound = true;
                                typeIndex = i;
                                break;
                            }
                        }
                        if (!typeFound)
                        {
                            this.cachedSpans.Add(currencyType);
                            this.cachedSpanOwners.Add(typeXml);
                        }
                        // Corner currency cells are dropped.
                        if (column < this.LoadedRowHeaderColumnCount && column != -1 && row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            return true;
                        }
                        if (column < this.LoadedRowHeaderColumnCount && column != -1)
                        {
                            NamedStyle headerStyle = new NamedStyle();
                            this.RowHeaderStyleModel.GetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, headerStyle);
                            style.CellType = typeFound ? (CurrencyCellType)this.cachedSpans[typeIndex] : currencyType;
                            headerStyle.Compose(style, true);
                            headerStyle.Name = "Currency" + binaryReader.BaseStream.Position.ToString() + DateTime.Now.Ticks.ToString();
                            this.RowHeaderStyleModel.SetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, this.GetOrAddNamedStyle(headerStyle));
                            return true;
                        }
                        if (row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            NamedStyle headerStyle = new NamedStyle();
                            this.ColumnHeaderStyleModel.GetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, headerStyle);
                            style.CellType = typeFound ? (CurrencyCellType)this.cachedSpans[typeIndex] : currencyType;
                            headerStyle.Compose(style, true);
                            headerStyle.Name = "Currency" + binaryReader.BaseStream.Position.ToString() + DateTime.Now.Ticks.ToString();
                            this.ColumnHeaderStyleModel.SetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, this.GetOrAddNamedStyle(headerStyle));
                            return true;
                        }
                        // Data area: composed style stored directly.
                        StyleInfo cellStyle = new StyleInfo();
                        if (column != -1)
                        {
                            column -= this.LoadedRowHeaderColumnCount;
                        }
                        if (row != -1)
                        {
                            row -= this.LoadedColumnHeaderRowCount;
                        }
                        this.StyleModel.GetDirectInfo(row, column, cellStyle);
                        style.CellType = typeFound ? (CurrencyCellType)this.cachedSpans[typeIndex] : currencyType;
                        cellStyle.Compose(style, true);
                        this.StyleModel.SetDirectInfo(row, column, cellStyle);
                        return true;
                    }
                case 98:
                    {
                        // Record 98: a decimal number cell type with range, formats, spin settings
                        // and optional separator strings.
                        int column = binaryReader.ReadInt32();
                        int row = binaryReader.ReadInt32();
                        int flags = binaryReader.ReadInt32();
                        double minimum = binaryReader.ReadDouble();
                        // A minimum beyond ±9.9999999999999e13 becomes 0, and a maximum beyond
                        // that range becomes 9.9999999999999e13; the minimum is checked before the
                        // maximum is read.
                        if (minimum > 9.9999999999999e+13 || minimum < -9.9999999999999e+13)
                        {
                            minimum = 0d;
                        }
                        double maximum = binaryReader.ReadDouble();
                        if (maximum > 9.9999999999999e+13 || maximum < -9.9999999999999e+13)
                        {
                            maximum = 9.9999999999999e+13;
                        }
                        byte decimalPlaces = binaryReader.ReadByte();
                        byte leadingZero = binaryReader.ReadByte();
                        byte negativeFormat = binaryReader.ReadByte();
                        byte showSeparator = binaryReader.ReadByte();
                        byte spinButton = binaryReader.ReadByte();
                        byte spinWrap = binaryReader.ReadByte();
                        double increment = binaryReader.ReadDouble();
                        // Two string lengths follow the increment; a zero length leaves that
                        // separator null.
                        byte decimalSeparatorLength = binaryReader.ReadByte();
                        byte separatorLength = binaryReader.ReadByte();
                        string decimalSeparator = null;
                        string separator = null;
                        if (decimalSeparatorLength > 0)
                        {
                            decimalSeparator = SpreadBinaryHelper.ReadString(binaryReader, decimalSeparatorLength, textFormat);
                            decimalSeparator = decimalSeparator.TrimEnd(new char[] { '\0' });
                        }
                        if (separatorLength > 0)
                        {
                            separator = SpreadBinaryHelper.ReadString(binaryReader, separatorLength, textFormat);
                            separator = separator.TrimEnd(new char[] { '\0' });
                        }
                        StyleInfo style = new StyleInfo();
                        NumberCellType numberType = new NumberCellType();
                        numberType.DecimalSeparator = decimalSeparator;
                        numberType.DecimalPlaces = Convert.ToInt32(decimalPlaces, CultureInfo.InvariantCulture);
                        numberType.Separator = separator;
                        numberType.MaximumValue = maximum;
                        numberType.MinimumValue = minimum;
                        // FixedPoint is always on for this record.
                        numberType.FixedPoint = true;
                        if ((flags & 268435456) != 0)
                        {
                            numberType.NegativeRed = true;
                        }
                        numberType.ShowSeparator = Convert.ToBoolean(showSeparator, CultureInfo.InvariantCulture);
                        numberType.SpinButton = Convert.ToBoolean(spinButton, CultureInfo.InvariantCulture);
                        numberType.SpinWrap = Convert.ToBoolean(spinWrap, CultureInfo.InvariantCulture);
                        // The increment split matches record 97: 1.5 gives an integer step of 2
                        // and a decimal step of -0.5.
                        numberType.SpinIntegerIncrement = Convert.ToSingle(Math.Round(increment, 0));
                        numberType.SpinDecimalIncrement = Convert.ToSingle(increment - Math.Round(increment, 0));
                        numberType.LeadingZero = (LeadingZero)leadingZero;
                        // Negative format codes 0 to 5 map to regional, parentheses and the four
                        // sign placements; other codes keep the default.
                        switch (negativeFormat)
                        {
                            case 0:
                                numberType.NegativeFormat = NegativeFormat.UseRegional;
                                break;
                            case 1:
                                numberType.NegativeFormat = NegativeFormat.Parentheses;
                                break;
                            case 2:
                                numberType.NegativeFormat = NegativeFormat.NegativeSignBefore;
                                break;
                            case 3:
                                numberType.NegativeFormat = NegativeFormat.NegativeSignBeforeWithSpace;
                                break;
                            case 4:
                                numberType.NegativeFormat = NegativeFormat.NegativeSignAfter;
                                break;
                            case 5:
                                numberType.NegativeFormat = NegativeFormat.NegativeSignAfterWithSpace;
                                break;
                        }
                        if ((flags & 8388608) != 0)
                        {
                            numberType.StringTrim = StringTrimming.EllipsisCharacter;
                        }
                        // Vertical alignment defaults to Top, as in the currency records.
                        if ((flags & 131072) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Center;
                        }
                        else if ((flags & 262144) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Bottom;
                        }
                        else
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Top;
                        }
                        if ((flags & 1048576) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Left;
                        }
                        else if ((flags & 2097152) != 0 || (flags & 1) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Center;
                        }
                        else if ((flags & 4194304) != 0 || (flags & 2) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Right;
                        }
                        if ((flags & 251658240) == 16777216)
                        {
                            numberType.TextOrientation = TextOrientation.TextTopDown;
                            numberType.WordWrap = true;
                        }
                        else if ((flags & 251658240) == 33554432)
                        {
                            numberType.TextOrientation = TextOrientation.TextVertical;
                        }
                        else if ((flags & 251658240) == 50331648)
                        {
                            numberType.TextOrientation = TextOrientation.TextVerticalFlipped;
                        }
                        else if ((flags & 251658240) == 67108864)
                        {
                            numberType.TextOrientation = TextOrientation.TextHorizontalFlipped;
                        }
                        else if ((flags & 251658240) == 83886080)
                        {
                            numberType.TextOrientation = TextOrientation.TextTopDownRTL;
                            numberType.WordWrap = true;
                        }
                        // Number types from this record share the cache with record 44.
                        string typeXml = Serializer.GetObjectXml((ISerializeSupport)numberType, "root");
                        bool typeFound = false;
                        int typeIndex = -1;
                        for (int i = 0; i < this.cachedSpans.Count; i++)
                        {
                            if (this.cachedSpans[i] is NumberCellType && string.Compare(typeXml, this.cachedSpanOwners[i].ToString()) == 0)
                            {
                                typeFound = true;
                                typeIndex = i;
                                break;
                            }
                        }
                        if (!typeFound)
                        {
                            this.cachedSpans.Add(numberType);
                            this.cachedSpanOwners.Add(typeXml);
                        }
                        // Corner number cells are dropped.
                        if (column < this.LoadedRowHeaderColumnCount && column != -1 && row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            return true;
                        }
                        if (column < this.LoadedRowHeaderColumnCount && column != -1)
                        {
                            NamedStyle headerStyle = new NamedStyle();
                            this.RowHeaderStyleModel.GetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, headerStyle);
                            style.CellType = typeFound ? (NumberCellType)this.cachedSpans[typeIndex] : numberType;
                            headerStyle.Compose(style, true);
                            headerStyle.Name = "Number" + binaryReader.BaseStream.Position.ToString() + DateTime.Now.Ticks.ToString();
                            this.RowHeaderStyleModel.SetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, this.GetOrAddNamedStyle(headerStyle));
                            return true;
                        }
                        if (row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            NamedStyle headerStyle = new NamedStyle();
                            this.ColumnHeaderStyleModel.GetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, headerStyle);
                            style.CellType = typeFound ? (NumberCellType)this.cachedSpans[typeIndex] : numberType;
                            headerStyle.Compose(style, true);
                            headerStyle.Name = "Number" + binaryReader.BaseStream.Position.ToString() + DateTime.Now.Ticks.ToString();
                            this.ColumnHeaderStyleModel.SetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, this.GetOrAddNamedStyle(headerStyle));
                            return true;
                        }
                        // Data area: composed style stored directly.
                        StyleInfo cellStyle = new StyleInfo();
                        if (column != -1)
                        {
                            column -= this.LoadedRowHeaderColumnCount;
                        }
                        if (row != -1)
                        {
                            row -= this.LoadedColumnHeaderRowCount;
                        }
                        this.StyleModel.GetDirectInfo(row, column, cellStyle);
                        style.CellType = typeFound ? (NumberCellType)this.cachedSpans[typeIndex] : numberType;
                        cellStyle.Compose(style, true);
                        this.StyleModel.SetDirectInfo(row, column, cellStyle);
                        return true;
                    }
                case 99:
                    {
                        // Record 99: a percent cell type; both limits are read before either is
                        // clamped.
                        int column = binaryReader.ReadInt32();
                        int row = binaryReader.ReadInt32();
                        int flags = binaryReader.ReadInt32();
                        double minimum = binaryReader.ReadDouble();
                        double maximum = binaryReader.ReadDouble();
                        // The same ±9.9999999999999e13 limits as record 98: an out-of-range
                        // minimum becomes 0 and an out-of-range maximum the upper limit.
                        if (minimum > 9.9999999999999e+13 || minimum < -9.9999999999999e+13)
                        {
                            minimum = 0d;
                        }
                        if (maximum > 9.9999999999999e+13 || maximum < -9.9999999999999e+13)
                        {
                            maximum = 9.9999999999999e+13;
                        }
                        byte decimalPlaces = binaryReader.ReadByte();
                        byte percentFormat = binaryReader.ReadByte();
                        byte spinButton = binaryReader.ReadByte();
                        byte spinWrap = binaryReader.ReadByte();
                        double increment = binaryReader.ReadDouble();
                        byte leadingZero = binaryReader.ReadByte();
                        // Four bytes after the leading zero byte are skipped before the separator
                        // length.
                        binaryReader.ReadByte();
                        binaryReader.ReadByte();
                        binaryReader.ReadByte();
                        binaryReader.ReadByte();
                        byte decimalSeparatorLength = binaryReader.ReadByte();
                        string decimalSeparator = null;
                        if (decimalSeparatorLength > 0)
                        {
                            decimalSeparator = SpreadBinaryHelper.ReadString(binaryReader, decimalSeparatorLength, textFormat);
                            decimalSeparator = decimalSeparator.TrimEnd(new char[] { '\0' });
                        }
                        StyleInfo style = new StyleInfo();
                        PercentCellType percentType = new PercentCellType();
                        percentType.DecimalSeparator = decimalSeparator;
                        percentType.DecimalPlaces = Convert.ToInt32(decimalPlaces);
                        percentType.MaximumValue = maximum;
                        percentType.MinimumValue = minimum;
                        if ((flags & 268435456) != 0)
                        {
                            percentType.NegativeRed = true;
                        }
                        percentType.SpinButton = Convert.ToBoolean(spinButton, CultureInfo.InvariantCulture);
                        percentType.SpinWrap = Convert.ToBoolean(spinWrap, CultureInfo.InvariantCulture);
                        percentType.SpinIntegerIncrement = Convert.ToSingle(Math.Round(increment, 0));
                        percentType.SpinDecimalIncrement = Convert.ToSingle(increment - Math.Round(increment, 0));
                        percentType.FixedPoint = true;
                        percentType.LeadingZero = (LeadingZero)leadingZero;
                        // Percent format codes: 0 sets only a regional negative format, 1, 3 and 4
                        // add a percent sign after positives, 2 sets only the positive format, 5
                        // puts a space before the sign, and 6 to 8 combine that with the regional
                        // negative format; other codes keep the defaults.
                        switch (percentFormat)
                        {
                            case 0:
                                percentType.NegativeFormat = PercentNegativeFormat.UseRegional;
                                break;
                            case 1:
                                percentType.NegativeFormat = PercentNegativeFormat.UseRegional;
                                percentType.PositiveFormat = PercentPositiveFormat.PercentAfter;
                                break;
                            case 2:
                                percentType.PositiveFormat = PercentPositiveFormat.PercentAfter;
                                break;
                            case 3:
                                percentType.PositiveFormat = PercentPositiveFormat.PercentAfter;
                                percentType.NegativeFormat = PercentNegativeFormat.UseRegional;
                                break;
                            case 4:
                                percentType.PositiveFormat = PercentPositiveFormat.PercentAfter;
                                percentType.NegativeFormat = PercentNegativeFormat.UseRegional;
                                break;
                            case 5:
                                percentType.PositiveFormat = PercentPositiveFormat.PercentAfterWithSpace;
                                break;
                            case 6:
                                percentType.NegativeFormat = PercentNegativeFormat.UseRegional;
                                percentType.PositiveFormat = PercentPositiveFormat.PercentAfterWithSpace;
                                break;
                            case 7:
                                percentType.NegativeFormat = PercentNegativeFormat.UseRegional;
                                percentType.PositiveFormat = PercentPositiveFormat.PercentAfterWithSpace;
                                break;
                            case 8:
                                percentType.NegativeFormat = PercentNegativeFormat.UseRegional;
                                percentType.PositiveFormat = PercentPositiveFormat.PercentAfterWithSpace;
                                break;
                        }
                        if ((flags & 8388608) != 0)
                        {
                            percentType.StringTrim = StringTrimming.EllipsisCharacter;
                        }
                        // Unlike the currency and number records, vertical alignment stays unset
                        // here when no vertical bit is present.
                        if ((flags & 65536) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Top;
                        }
                        else if ((flags & 131072) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Center;
                        }
                        else if ((flags & 262144) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Bottom;
                        }
                        if ((flags & 1048576) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Left;
                        }
                        else if ((flags & 2097152) != 0 || (flags & 1) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Center;
                        }
                        else if ((flags & 4194304) != 0 || (flags & 2) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Right;
                        }
                        if ((flags & 251658240) == 16777216)
                        {
                            percentType.TextOrientation = TextOrientation.TextTopDown;
                            percentType.WordWrap = true;
                        }
                        else if ((flags & 251658240) == 33554432)
                        {
                            percentType.TextOrientation = TextOrientation.TextVertical;
                        }
                        else if ((flags & 251658240) == 50331648)
                        {
                            percentType.TextOrientation = TextOrientation.TextVerticalFlipped;
                        }
                        else if ((flags & 251658240) == 67108864)
                        {
                            percentType.TextOrientation = TextOrientation.TextHorizontalFlipped;
                        }
                        else if ((flags & 251658240) == 83886080)
                        {
                            percentType.TextOrientation = TextOrientation.TextTopDownRTL;
                            percentType.WordWrap = true;
                        }
                        // Percent types are cached by XML like the other numeric types.
                        string typeXml = Serializer.GetObjectXml((ISerializeSupport)percentType, "root");
                        bool typeFound = false;
                        int typeIndex = -1;
                        for (int i = 0; i < this.cachedSpans.Count; i++)
                        {
                            if (this.cachedSpans[i] is PercentCellType && string.Compare(typeXml, this.cachedSpanOwners[i].ToString()) == 0)
                            {
                                typeFound = true;
                                typeIndex = i;
                                break;
                            }
                        }
                        if (!typeFound)
                        {
                            this.cachedSpans.Add(percentType);
                            this.cachedSpanOwners.Add(typeXml);
                        }
                        // Corner percent cells are dropped.
                        if (column < this.LoadedRowHeaderColumnCount && column != -1 && row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            return true;
                        }
                        if (column < this.LoadedRowHeaderColumnCount && column != -1)
                        {
                            NamedStyle headerStyle = new NamedStyle();
                            this.RowHeaderStyleModel.GetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, headerStyle);
                            style.CellType = typeFound ? (PercentCellType)this.cachedSpans[typeIndex] : percentType;
                            headerStyle.Compose(style, true);
                            headerStyle.Name = "Percent" + binaryReader.BaseStream.Position.ToString() + DateTime.Now.Ticks.ToString();
                            this.RowHeaderStyleModel.SetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, this.GetOrAddNamedStyle(headerStyle));
                            return true;
                        }
                        if (row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            NamedStyle headerStyle = new NamedStyle();
                            this.ColumnHeaderStyleModel.GetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, headerStyle);
                            style.CellType = typeFound ? (PercentCellType)this.cachedSpans[typeIndex] : percentType;
                            headerStyle.Compose(style, true);
                            headerStyle.Name = "Percent" + binaryReader.BaseStream.Position.ToString() + DateTime.Now.Ticks.ToString();
                            this.ColumnHeaderStyleModel.SetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, this.GetOrAddNamedStyle(headerStyle));
                            return true;
                        }
                        // Data area: composed style stored directly.
                        StyleInfo cellStyle = new StyleInfo();
                        if (column != -1)
                        {
                            column -= this.LoadedRowHeaderColumnCount;
                        }
                        if (row != -1)
                        {
                            row -= this.LoadedColumnHeaderRowCount;
                        }
                        this.StyleModel.GetDirectInfo(row, column, cellStyle);
                        style.CellType = typeFound ? (PercentCellType)this.cachedSpans[typeIndex] : percentType;
                        cellStyle.Compose(style, true);
                        this.StyleModel.SetDirectInfo(row, column, cellStyle);
                        return true;
                    }
                case 105:
                    {
                        // Record 105: a scientific display built on GeneralCellType; the two
                        // doubles after the flags are read and ignored.
                        int column = binaryReader.ReadInt32();
                        int row = binaryReader.ReadInt32();
                        int flags = binaryReader.ReadInt32();
                        binaryReader.ReadDouble();
                        binaryReader.ReadDouble();
                        byte decimalPlaces = binaryReader.ReadByte();
                        byte decimalSeparatorLength = binaryReader.ReadByte();
                        string decimalSeparator = null;
                        if (decimalSeparatorLength > 0)
                        {
                            decimalSeparator = SpreadBinaryHelper.ReadString(binaryReader, decimalSeparatorLength, textFormat);
                            decimalSeparator = decimalSeparator.TrimEnd(new char[] { '\0' });
                        }
                        StyleInfo style = new StyleInfo();
                        GeneralCellType generalType = new GeneralCellType();
                        // A fresh NumberFormatInfo supplies the decimal digits and separator; a
                        // decimal separator length of 0 passes null as the separator.
                        generalType.NumberFormat = new NumberFormatInfo();
                        generalType.NumberFormat.NumberDecimalDigits = Convert.ToInt32(decimalPlaces, CultureInfo.InvariantCulture);
                        generalType.NumberFormat.NumberDecimalSeparator = decimalSeparator;
                        // Every cell from this record uses the fixed pattern "0.00E+00", whatever
                        // the stored decimal places.
                        generalType.FormatString = "0.00E+00";
                        if ((flags & 268435456) != 0)
                        {
                            generalType.NegativeRed = true;
                        }
                        if ((flags & 8388608) != 0)
                        {
                            generalType.StringTrim = StringTrimming.EllipsisCharacter;
                        }
                        // Vertical alignment defaults to Top when neither center nor bottom is
                        // set.
                        if ((flags & 131072) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Center;
                        }
                        else if ((flags & 262144) != 0)
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Bottom;
                        }
                        else
                        {
                            style.VerticalAlignment = CellVerticalAlignment.Top;
                        }
                        if ((flags & 1048576) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Left;
                        }
                        else if ((flags & 2097152) != 0 || (flags & 1) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Center;
                        }
                        else if ((flags & 4194304) != 0 || (flags & 2) != 0)
                        {
                            style.HorizontalAlignment = CellHorizontalAlignment.Right;
                        }
                        if ((flags & 251658240) == 16777216)
                        {
                            generalType.TextOrientation = TextOrientation.TextTopDown;
                            generalType.WordWrap = true;
                        }
                        else if ((flags & 251658240) == 33554432)
                        {
                            generalType.TextOrientation = TextOrientation.TextVertical;
                        }
                        else if ((flags & 251658240) == 50331648)
                        {
                            generalType.TextOrientation = TextOrientation.TextVerticalFlipped;
                        }
                        else if ((flags & 251658240) == 67108864)
                        {
                            generalType.TextOrientation = TextOrientation.TextHorizontalFlipped;
                        }
                        else if ((flags & 251658240) == 83886080)
                        {
                            generalType.TextOrientation = TextOrientation.TextTopDownRTL;
                            generalType.WordWrap = true;
                        }
                        // General types are cached by XML, so identical scientific settings share
                        // one instance.
                        string typeXml = Serializer.GetObjectXml((ISerializeSupport)generalType, "root");
                        bool typeFound = false;
                        int typeIndex = -1;
                        for (int i = 0; i < this.cachedSpans.Count; i++)
                        {
                            if (this.cachedSpans[i] is GeneralCellType && string.Compare(typeXml, this.cachedSpanOwners[i].ToString()) == 0)
                            {
                                typeFound = true;
                                typeIndex = i;
                                break;
                            }
                        }
                        if (!typeFound)
                        {
                            this.cachedSpans.Add(generalType);
                            this.cachedSpanOwners.Add(typeXml);
                        }
                        // Corner cells are dropped.
                        if (column < this.LoadedRowHeaderColumnCount && column != -1 && row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            return true;
                        }
                        if (column < this.LoadedRowHeaderColumnCount && column != -1)
                        {
                            NamedStyle headerStyle = new NamedStyle();
                            this.RowHeaderStyleModel.GetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, headerStyle);
                            style.CellType = typeFound ? (GeneralCellType)this.cachedSpans[typeIndex] : generalType;
                            headerStyle.Compose(style, true);
                            headerStyle.Name = "Scientific" + binaryReader.BaseStream.Position.ToString() + DateTime.Now.Ticks.ToString();
                            this.RowHeaderStyleModel.SetDirectInfo(row == -1 ? row : row - this.LoadedColumnHeaderRowCount, column, this.GetOrAddNamedStyle(headerStyle));
                            return true;
                        }
                        if (row < this.LoadedColumnHeaderRowCount && row != -1)
                        {
                            NamedStyle headerStyle = new NamedStyle();
                            this.ColumnHeaderStyleModel.GetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, headerStyle);
                            style.CellType = typeFound ? (GeneralCellType)this.cachedSpans[typeIndex] : generalType;
                            headerStyle.Compose(style, true);
                            headerStyle.Name = "Scientific" + binaryReader.BaseStream.Position.ToString() + DateTime.Now.Ticks.ToString();
                            this.ColumnHeaderStyleModel.SetDirectInfo(row, column == -1 ? column : column - this.LoadedRowHeaderColumnCount, this.GetOrAddNamedStyle(headerStyle));
                            return true;
                        }
                        // Data area: composed style stored directly.
                        StyleInfo cellStyle = new StyleInfo();
                        if (column != -1)
                        {
                            column -= this.LoadedRowHeaderColumnCount;
                        }
                        if (row != -1)
                        {
                            row -= this.LoadedColumnHeaderRowCount;
                        }
                        this.StyleModel.GetDirectInfo(row, column, cellStyle);
                        style.CellType = typeFound ? (GeneralCellType)this.cachedSpans[typeIndex] : generalType;
                        cellStyle.Compose(style, true);
                        this.StyleModel.SetDirectInfo(row, column, cellStyle);
                        return true;
                    }
                case 100:
                    {
                        // Records 100, 101 and 102 each hold one Int16 that is skipped.
                        binaryReader.ReadInt16();
                        return true;
                    }
                case 101:
                    {
                        binaryReader.ReadInt16();
                        return true;
                    }
                case 102:
                    {
                        binaryReader.ReadInt16();
                        return true;
                    }
                case 103:
                    {
                        // Record 103: the whole payload is the sheet name.
                        string sheetName = SpreadBinaryHelper.ReadString(binaryReader, recordLength - 6, textFormat);
                        this.SheetName = sheetName;
                        return true;
                    }
                case 104:
                    {
                        // Record 104: an Int16, a double and an Int16 skipped.
                        binaryReader.ReadInt16();
                        binaryReader.ReadDouble();
                        binaryReader.ReadInt16();
                        return true;
                    }
                case 106:
                    {
                        // Record 106: two Int16 values and eight bytes skipped.
                        binaryReader.ReadInt16();
                        binaryReader.ReadInt16();
                        for (int i = 0; i < 8; i++)
                        {
                            binaryReader.ReadByte();
                        }
                        return true;
                    }
                case 109:
                    {
                        // Record 109: the abort message and job name lengths come first, then the
                        // two strings in that order.
                        long abortLength = binaryReader.ReadInt32();
                        long jobNameLength = binaryReader.ReadInt32();
                        string abortMessage = SpreadBinaryHelper.ReadString(binaryReader, (int)abortLength, textFormat);
                        string jobName = SpreadBinaryHelper.ReadString(binaryReader, (int)jobNameLength, textFormat);
                        this.PrintInfo.JobName = jobName;
                        this.PrintInfo.AbortMessage = abortMessage;
                        return true;
                    }
                case 107:
                    {
                        // Record 107: only the fourth byte is used, and any non-zero value makes
                        // the sheet visible.
                        binaryReader.ReadByte();
                        binaryReader.ReadByte();
                        binaryReader.ReadByte();
                        byte visible = binaryReader.ReadByte();
                        this.Visible = Convert.ToBoolean(visible);
                        return true;
                    }
                case 108:
                    {
                        // Record 108: extended print settings with float margins, print range,
                        // smart print options, zoom and centering.
                        byte showBorder = binaryReader.ReadByte();
                        byte showColor = binaryReader.ReadByte();
                        byte showShadows = binaryReader.ReadByte();
                        byte showGrid = binaryReader.ReadByte();
                        byte showColumnHeaders = binaryReader.ReadByte();
                        byte showRowHeaders = binaryReader.ReadByte();
                        byte useMax = binaryReader.ReadByte();
                        short printType = binaryReader.ReadInt16();
                        short pageEnd = binaryReader.ReadInt16();
                        short pageStart = binaryReader.ReadInt16();
                        float marginLeft = binaryReader.ReadSingle();
                        float marginTop = binaryReader.ReadSingle();
                        float marginBottom = binaryReader.ReadSingle();
                        float marginRight = binaryReader.ReadSingle();
                        short orientation = binaryReader.ReadInt16();
                        int rowStart = binaryReader.ReadInt32();
                        int columnStart = binaryReader.ReadInt32();
                        int rowEnd = binaryReader.ReadInt32();
                        int columnEnd = binaryReader.ReadInt32();
                        long footerLength = binaryReader.ReadInt32();
                        long headerLength = binaryReader.ReadInt32();
                        byte useSmartPrint = binaryReader.ReadByte();
                        short pageOrder = binaryReader.ReadInt16();
                        int firstPageNumber = binaryReader.ReadInt32();
                        // An Int16 between the first page number and the zoom factor is skipped.
                        binaryReader.ReadInt16();
                        double zoomFactor = binaryReader.ReadDouble();
                        short pagesWide = binaryReader.ReadInt16();
                        short pagesTall = binaryReader.ReadInt16();
                        // Each centering flag is stored as an Int32, any non-zero value meaning
                        // true.
                        bool centerHorizontally = Convert.ToBoolean(binaryReader.ReadInt32());
                        bool centerVertically = Convert.ToBoolean(binaryReader.ReadInt32());
                        string footer = SpreadBinaryHelper.ReadString(binaryReader, (int)footerLength, textFormat);
                        string header = SpreadBinaryHelper.ReadString(binaryReader, (int)headerLength, textFormat);
                        // Only non-empty header and footer strings get the /time to /ts and /date
                        // to /ds rewrite.
                        if (footer != null && footer.Length > 0)
                        {
                            footer = footer.Replace("/time", "/ts");
                            footer = footer.Replace("/date", "/ds");
                        }
                        if (header != null && header.Length > 0)
                        {
                            header = header.Replace("/time", "/ts");
                            header = header.Replace("/date", "/ds");
                        }
                        this.PrintInfo.ShowBorder = Convert.ToBoolean(showBorder);
                        this.PrintInfo.ShowColor = Convert.ToBoolean(showColor);
                        this.PrintInfo.ShowShadows = Convert.ToBoolean(showShadows);
                        this.PrintInfo.ShowGrid = Convert.ToBoolean(showGrid);
                        this.PrintInfo.SetColumnHeaderVisible(Convert.ToBoolean(showColumnHeaders));
                        this.PrintInfo.SetRowHeaderVisible(Convert.ToBoolean(showRowHeaders));
                        this.PrintInfo.UseMax = Convert.ToBoolean(useMax);
                        // Margins are divided by 1440 and rounded with ties to even, so 1440 gives
                        // 1, 2160 gives 2 and 720 gives 0.
                        this.PrintInfo.Margin.Left = Convert.ToInt32(marginLeft / 1440f);
                        this.PrintInfo.Margin.Right = Convert.ToInt32(marginRight / 1440f);
                        this.PrintInfo.Margin.Bottom = Convert.ToInt32(marginBottom / 1440f);
                        this.PrintInfo.Margin.Top = Convert.ToInt32(marginTop / 1440f);
                        this.PrintInfo.Header = header;
                        this.PrintInfo.Footer = footer;
                        this.PrintInfo.UseSmartPrint = Convert.ToBoolean(useSmartPrint);
                        this.PrintInfo.ZoomFactor = Convert.ToSingle(zoomFactor);
                        this.PrintInfo.Orientation = (PrintOrientation)orientation;
                        this.PrintInfo.PageOrder = (PrintPageOrder)pageOrder;
                        this.PrintInfo.PrintType = (PrintType)printType;
                        this.PrintInfo.PageStart = pageStart;
                        this.PrintInfo.PageEnd = pageEnd;
                        this.PrintInfo.FirstPageNumber = firstPageNumber;
                        this.PrintInfo.ColStart = columnStart;
                        this.PrintInfo.ColEnd = columnEnd;
                        this.PrintInfo.RowStart = rowStart;
                        this.PrintInfo.RowEnd = rowEnd;
                        this.PrintInfo.SmartPrintPagesTall = pagesTall;
                        this.PrintInfo.SmartPrintPagesWide = pagesWide;
                        // Both flags give Both, one flag gives Horizontal or Vertical, and neither
                        // gives None, so every record sets Centering.
                        if (centerHorizontally & centerVertically)
                        {
                            this.PrintInfo.Centering = Centering.Both;
                        }
                        else if (centerHorizontally)
                        {
                            this.PrintInfo.Centering = Centering.Horizontal;
                        }
                        else if (centerVertically)
                        {
                            this.PrintInfo.Centering = Centering.Vertical;
                        }
                        else
                        {
                            this.PrintInfo.Centering = Centering.None;
                        }
                        return true;
                    }
                // Records 26, 27 and 30 carry no payload that this method reads.
                case 26:
                case 27:
                case 30:
                    {
                        return true;
                    }
                default:
                    {
                        // Any other record type is skipped as a block of recordLength - 6 bytes.
                        binaryReader.ReadBytes(recordLength - 6);
                        return true;
                    }
            }
        }
    }
}
