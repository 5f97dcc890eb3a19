/*
 * Reads and writes the fill of a chart shape held in BIFF8 chart records. On read, ShapeFill joins
 * a run of GELFRAME records and their CONTINUE records into one buffer and parses it as a
 * GelFrame. It also parses a BEGIN/PICF/END group that may follow, using ShapeGroup2. ReadChart
 * then turns the parsed OfficeArt property table into fore and back colours, alpha and a
 * ShadingStyle, using a palette borrowed from the nearest ChartRootContext. On write, a GelFrame
 * with two property tables is built from the current colours and shading style.
 * ShapePropertiesBlock collects a SHAPEPROPSSTREAM record and the CONTINUEFRT12 records after it
 * as wrapped children.
 */
using System;

using FarPoint.Excel;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

/// <summary>
/// Holds one shape fill. Parsing happens in the record-list constructor, which stores in
/// consumedCount how many records it took. Children holds a wrapped GelFrame, plus a ShapeGroup2
/// when a PICF group follows, and ReadChart reads the colour state from those children.
/// </summary>
internal class ShapeFill : ChartRecordBase
    {
        /// <summary>
        /// Set to true only by SetFillFlags, when a parsed table carries a FILL_TYPE property that
        /// is solid. It is not cleared anywhere in this class.
        /// </summary>
        private bool hasSolidFill;
        /// <summary>
        /// Set to true by SetFillFlags for any fill type other than solid, pattern, texture or
        /// picture. GetShadingStyle returns None unless this is true.
        /// </summary>
        private bool hasGradientFill;
        /// <summary>
        /// Color.Empty until a FILL_COLOR property is read. ToBackColor darkens or lightens this
        /// value, so it must be set before the back colour is worked out.
        /// </summary>
        private Color foreColor = Color.Empty;
        private Color backColor = Color.Empty;
        private ShadingStyle shadingStyle = ShadingStyle.None;
        private Image picture;
        /// <summary>
        /// Colour table used for palette-index colours. It stays null until LoadPalette finds a
        /// ChartRootContext above this node.
        /// </summary>
        private byte[,] palette;

        /// <summary>
        /// Passed to ContainsRecord as the look-ahead window when checking whether a PICF record
        /// follows the GELFRAME run.
        /// </summary>
        private const int PicfLookAhead = 2;
        /// <summary>
        /// The top byte of a colour value selects its kind. It is a uint so that the mask keeps all
        /// eight high bits when combined with an int.
        /// </summary>
        private const uint ColorTypeMask = 0xFF000000;
        private const int ColorTypeShift = 24;
        /// <summary>
        /// The low 24 bits of a colour value, read as a palette index or as a system colour index.
        /// </summary>
        private const int ColorIndexMask = 0xFFFFFF;
        /// <summary>
        /// Bit 8 of a system-kind back colour; when set, the back colour is a darkened copy of the
        /// fore colour.
        /// </summary>
        private const int DarkenFlag = 256;
        /// <summary>
        /// Bit 9 of a system-kind back colour; when set and the darken bit is clear, the back
        /// colour is a lightened copy of the fore colour.
        /// </summary>
        private const int LightenFlag = 512;
        /// <summary>
        /// Extracts the third byte. ToColor uses it as the blue channel and ToBackColor uses it as
        /// the shade amount.
        /// </summary>
        private const int BlueMask = 0xFF0000;
        private const int BlueShift = 16;

        public bool HasSolidFill
        {
            get { return hasSolidFill; }
        }

        public bool HasGradientFill
        {
            get { return hasGradientFill; }
        }

        public Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; }
        }

        public Color BackColor
        {
            get { return backColor; }
            set { backColor = value; }
        }

        public ShadingStyle ShadingStyle
        {
            get { return shadingStyle; }
            set { shadingStyle = value; }
        }

        public Image Picture
        {
            get { return picture; }
            set { picture = value; }
        }

        /// <summary>
        /// Parses immediately. The caller uses consumedCount to step past the GELFRAME, CONTINUE
        /// and PICF-group records taken here.
        /// </summary>
        public ShapeFill(ChartContainer parent, List<IBiff8Structure> records, int startIndex) : base(parent, records, startIndex)
        {
            consumedCount = ReadRecords(records, startIndex);
        }

        /// <summary>
        /// Empty fill for building output; its colours and shading style are set through the
        /// properties before WriteRecords.
        /// </summary>
        public ShapeFill(ChartContainer parent) : base(parent)
        {
        }

        #region Excel composition methods

        /// <summary>
        /// Returns how many records were consumed from startIndex on. Returns 0 when startIndex is
        /// past the end of the list.
        /// </summary>
        protected override int ReadRecords(List<IBiff8Structure> records, int startIndex)
        {
            int count = 0;
            if (startIndex >= records.Count)
            {
                return count;
            }
            // now read shape frt
            bool isFPData = false;
            BinaryReader reader = null;
            List<byte[]> rgbDataList = null;
            int totalByteCount = 0;

            // Only the first record decides whether the data is kept. It must be a GELFRAME whose
            // first OfficeArt header has type ShapeProperties.
            UndefinedBiff8Structure ubstr = (UndefinedBiff8Structure)records[startIndex + count];
            if (ubstr.Type == BiffRec.GELFRAME)
            {
                rgbDataList = new List<byte[]>();

                OfficeArtRecordHeader rh = new OfficeArtRecordHeader();
                reader = new BinaryReader(new MemoryStream(ubstr.Bytes));
                rh.Read(reader);
                if (rh.recType == OfficeArtRecordType.ShapeProperties)
                {
                    isFPData = true;
                }
            }
            ubstr = (UndefinedBiff8Structure)records[startIndex + count];
            // Each GELFRAME and the CONTINUE records after it are consumed and counted even when
            // isFPData is false. In that case the bytes are skipped and no GelFrame child is made.
            // For example, GELFRAME (100 bytes), CONTINUE (50), GELFRAME (20) gives count 3 and a
            // 170-byte total.
            while (ubstr.Type == BiffRec.GELFRAME)
            {
                if (isFPData)
                {
                    rgbDataList.Add(ubstr.Bytes);
                    totalByteCount += ubstr.Bytes.Length;
                }

                count++;
                ubstr = (UndefinedBiff8Structure)records[startIndex + count];
                // CONTINUE records carry the overflow of the GELFRAME before them, so they are
                // appended in order to keep one contiguous byte stream.
                while (ubstr.Type == BiffRec.CONTINUE)
                {
                    if (isFPData)
                    {
                        rgbDataList.Add(ubstr.Bytes);
                        totalByteCount += ubstr.Bytes.Length;
                    }

                    count++;
                    ubstr = (UndefinedBiff8Structure)records[startIndex + count];
                }
            }

            // rgbDataList is null when the first record was not a GELFRAME, and empty when it was
            // not ShapeProperties data. In both cases no GelFrame child is added.
            if (rgbDataList != null && rgbDataList.Count > 0)
            {
                byte[] rgbData = new byte[totalByteCount];
                // totalByteCount is reused as the write offset. The chunks are copied back to back
                // in the order they were read.
                totalByteCount = 0;
                foreach (byte[] arrayData in rgbDataList)
                {
                    Array.Copy(arrayData, 0, rgbData, totalByteCount, arrayData.Length);
                    totalByteCount += arrayData.Length;
                }

                reader = new BinaryReader(new MemoryStream(rgbData));
                // GelFrame is given the full joined length, so it can parse the property tables
                // across the original record boundaries.
                GelFrame frt = new GelFrame(rgbData.Length);
                frt.Read(reader);
                Children.Add(WrapRecord(frt));
            }

            // A BEGIN/PICF/END group may follow the GELFRAME run. Its records are added to count
            // only when ShapeGroup2 actually consumed some.
            if (ContainsRecord(records, startIndex + count, PicfLookAhead, BiffRec.PICF))
            {
                ShapeGroup2 ad = new ShapeGroup2(this, records, startIndex + count);
                if (ad.RecordCount > 0)
                {
                    count += ad.RecordCount;
                    Children.Add(ad);
                }
            }
            if (reader != null)
            {
                reader.Close();
            }
            return count;
        }

        /// <summary>
        /// Walks the children built by ReadRecords. Only GELFRAME children change the colour
        /// fields; a ShapeGroup2 child gets the reader passed on to its own ReadChart.
        /// </summary>
        public override void ReadChart(JalneFenChartReader reader)
        {
            foreach (ChartItem u in Children)
            {
                if (u is ChartRecordItem)
                {
                    ChartRecordItem v = u as ChartRecordItem;
                    IBiff8Structure str = v.Structure;
                    switch (str.Type)
                    {
                        case BiffRec.GELFRAME:
                            GelFrame frt = str as GelFrame;
                            // Only the first property table (OPT1) is applied. With no OPT1 or no
                            // table in it, the colours and shading keep their current values.
                            if (frt.OPT1 != null && frt.OPT1.PropertyTable != null)
                            {
                                OfficeArtRGFOPTE fopt = frt.OPT1.PropertyTable;
                                ApplyFillProperties(fopt);
                            }
                            break;
                        default:
                            break;
                    }
                }
                if (u is ChartContainer && u is ShapeGroup2)
                {
                    ShapeGroup2 ad = u as ShapeGroup2;
                    ad.ReadChart(reader);
                }
            }
        }

        /// <summary>
        /// Applies the properties in a fixed order. Type comes first, then fore colour and its
        /// opacity, then back colour (worked out from the fore colour) and its opacity, then the
        /// gradient geometry. Any property that is missing leaves its field as it was, except
        /// shadingStyle, which is always recomputed.
        /// </summary>
        private void ApplyFillProperties(OfficeArtRGFOPTE properties)
        {
            if (palette == null)
            {
                LoadPalette();
            }

            // Solid is assumed when FILL_TYPE is absent. In that case SetFillFlags is not called,
            // so the flags keep whatever values they already had.
            MsoFillType fillType = MsoFillType.MSO_FILL_SOLID;
            OfficeArtRGFOPTE.Property p = properties.GetProperty(OfficeArtFOPTEOPID.FILL_TYPE);
            if (p != null)
            {
                fillType = (MsoFillType)p.Value;
                SetFillFlags(fillType);
            }

            OfficeArtRGFOPTE.Property p1 = properties.GetProperty(OfficeArtFOPTEOPID.FILL_COLOR);
            if (p1 != null)
            {
                foreColor = ToColor(p1.Value, palette);
            }

            OfficeArtRGFOPTE.Property p2 = properties.GetProperty(OfficeArtFOPTEOPID.FILL_OPACITY);
            if (p2 != null)
            {
                float f = FixedPointConverter.FromFixedPoint(p2.Value);
                // The fixed-point fraction is scaled to a byte and truncated. For example, if
                // FromFixedPoint gives 0.5, then 0.5 * 255 = 127.5, which becomes alpha 127.
                int iOpacity = (int)(f * 255);
                // With hasDrawingRecords set, every value from 0 to 255 is applied, including fully transparent
                // and fully opaque. Otherwise only values strictly between those apply, and the
                // colour keeps the alpha it was built with.
                if (this.hasDrawingRecords && iOpacity >= 0 && iOpacity <= 255)
                {
                    foreColor = WithAlpha(foreColor, iOpacity);
                }
                else if (iOpacity > 0 && iOpacity < 255)
                {
                    foreColor = WithAlpha(foreColor, iOpacity);
                }
            }

            OfficeArtRGFOPTE.Property p3 = properties.GetProperty(OfficeArtFOPTEOPID.FILL_BACK_COLOR);
            if (p3 != null)
            {
                // Done after the fore colour and its opacity, because a darken or lighten back
                // colour is computed from the final foreColor, alpha included.
                backColor = ToBackColor(p3.Value, foreColor, palette);
            }

            OfficeArtRGFOPTE.Property p4 = properties.GetProperty(OfficeArtFOPTEOPID.FILL_BACK_OPACITY);
            if (p4 != null)
            {
                float f = FixedPointConverter.FromFixedPoint(p4.Value);
                int iOpacity = (int)(f * 255);
                // Unlike the fore opacity, fully transparent (0) and fully opaque (255) values are
                // ignored here whatever hasDrawingRecords says.
                if (iOpacity > 0 && iOpacity < 255)
                {
                    backColor = WithAlpha(backColor, iOpacity);
                }
            }

            // The four fill-to offsets, the angle and the focus default to 0 when absent. They are
            // passed to GetShadingStyle as raw integers, not converted from fixed point.
            int fillToLeft = 0;
            OfficeArtRGFOPTE.Property pm = properties.GetProperty(OfficeArtFOPTEOPID.FILL_TO_LEFT);
            if (pm != null)
            {
                fillToLeft = pm.Value;
            }
            int fillToRight = 0;
            OfficeArtRGFOPTE.Property p9 = properties.GetProperty(OfficeArtFOPTEOPID.FILL_TO_RIGHT);
            if (p9 != null)
            {
                fillToRight = p9.Value;
            }
            int fillToTop = 0;
            OfficeArtRGFOPTE.Property p10 = properties.GetProperty(OfficeArtFOPTEOPID.FILL_TO_TOP);
            if (p10 != null)
            {
                fillToTop = p10.Value;
            }
            int fillToBottom = 0;
            OfficeArtRGFOPTE.Property p11 = properties.GetProperty(OfficeArtFOPTEOPID.FILL_TO_BOTTOM);
            if (p11 != null)
            {
                fillToBottom = p11.Value;
            }
            int IPFillAngle = 0;
            OfficeArtRGFOPTE.Property p5 = properties.GetProperty(OfficeArtFOPTEOPID.FILL_ANGLE);
            if (p5 != null)
            {
                IPFillAngle = p5.Value;
            }
            int IPFillFocus = 0;
            OfficeArtRGFOPTE.Property p6 = properties.GetProperty(OfficeArtFOPTEOPID.FILL_FOCUS);
            if (p6 != null)
            {
                IPFillFocus = p6.Value;
            }
            shadingStyle = GetShadingStyle(fillType, IPFillAngle, IPFillFocus, fillToLeft, fillToTop, fillToRight, fillToBottom);
        }

        /// <summary>
        /// Walks up the parent chain to the nearest ChartRootContext and borrows its palette. If there is
        /// none, the palette stays null, and the lookup is retried on the next call.
        /// </summary>
        private void LoadPalette()
        {
            ChartContainer parent = base.ParentContainer;
            for (; parent != null && !(parent is ChartRootContext); parent = parent.ParentContainer)
            { }
            ChartRootContext da = parent as ChartRootContext;
            if (da != null)
            {
                palette = da.Palette;
            }
        }

        /// <summary>
        /// Sets at most one flag. Pattern, texture and picture fills set neither flag, so no
        /// shading style is derived for them.
        /// </summary>
        private void SetFillFlags(MsoFillType fillType)
        {
            switch (fillType)
            {
                case MsoFillType.MSO_FILL_SOLID:
                {
                    hasSolidFill = true;
                    break;
                }
                case MsoFillType.MSO_FILL_PATTERN:
                case MsoFillType.MSO_FILL_TEXTURE:
                case MsoFillType.MSO_FILL_PICTURE:
                {
                    break;
                }
                default:
                {
                    hasGradientFill = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Decodes a 32-bit colour value by the kind in its top byte. Any kind not handled below,
        /// and system indexes other than 1 and 17, give Color.Empty.
        /// </summary>
        private Color ToColor(int colorValue, byte[,] colorTable)
        {
            Color ret = Color.Empty;
            int ColorType = (int)((colorValue & ColorTypeMask) >> ColorTypeShift);
            ColorKind ct = (ColorKind)ColorType;
            if (ct == ColorKind._a || ct == ColorKind._c)
            {
                // RGB kinds store red in the low byte. For example, 0x00336699 gives r=0x99,
                // g=0x66 and b=0x33.
                int r = (colorValue & 0xFF);
                int g = (colorValue & 0xFF00) >> 8;
                int bl = (colorValue & BlueMask) >> BlueShift;
                ret = Color.FromArgb(r, g, bl);
            }
            else if (ct == ColorKind._e)
            {
                int index = (ColorIndexMask & colorValue);
                // Palette colours are built fully opaque (alpha 255) from the table found by
                // LoadPalette.
                ret = Utilities.ColorFromIndex(index, 255, colorTable);
            }
            else if (ct == ColorKind._f)
            {
                int sysColorIndex = (ColorIndexMask & colorValue);
                if (sysColorIndex == 1)
                {
                    ret = Color.Black;
                }
                else if (sysColorIndex == 17)
                {
                    ret = Color.White;
                }

            }

            return ret;
        }

        /// <summary>
        /// A system-kind back colour is taken as a shade of the fore colour, never as a system
        /// colour. With neither the darken bit nor the lighten bit set, it comes out as
        /// Color.Empty.
        /// </summary>
        private Color ToBackColor(int colorValue, Color foreColor, byte[,] colorTable)
        {
            Color ret = Color.Empty;
            int ColorType = (int)((colorValue & ColorTypeMask) >> ColorTypeShift);
            ColorKind ct = (ColorKind)ColorType;
            if (ColorKind._f == ct)
            {
                int sd = (BlueMask & colorValue) >> BlueShift;
                if (DarkenFlag == (DarkenFlag & colorValue))
                {
                    // The shade byte sd maps linearly to ControlPaint.Dark's percentage. sd=255
                    // gives 0 and sd=0 gives 1.
                    ret = ControlPaint.Dark(foreColor, 1 - sd / 255.0F);
                }
                else if (LightenFlag == (LightenFlag & colorValue))
                {
                    // The shade byte maps to ControlPaint.Light's percentage on a 0 to 2 scale.
                    // sd=255 gives 0, sd=0 gives 2, and sd=128 gives about 0.996.
                    ret = ControlPaint.Light(foreColor, 2 - 2 * (sd / 255.0F));
                }
            }
            else
            {
                ret = ToColor(colorValue, colorTable);
            }

            return ret;
        }

        /// <summary>
        /// Keeps the red, green and blue of color and replaces only its alpha.
        /// </summary>
        private Color WithAlpha(Color color, int alpha)
        {
            return Color.FromArgb(alpha, color);
        }

        /// <summary>
        /// Returns None unless hasGradientFill is set. Linear shade types are mapped by exact angle
        /// first. Shape and centre shade types are mapped by their four fill-to offsets. Anything
        /// unmatched falls back to ShadingFromAngle.
        /// </summary>
        private ShadingStyle GetShadingStyle(MsoFillType fillType, int fillAngle, int fillFocus, int fillToLeft, int fillToTop, int fillToRight, int fillToBottom)
        {
            ShadingStyle ret = ShadingStyle.None;
            if (hasGradientFill)
            {
                float fAngle = FixedPointConverter.FromFixedPoint(fillAngle);
                if (fillType == MsoFillType.MSO_FILL_SHADE_SCALE || fillType == MsoFillType.MSO_FILL_SHADE)
                {
                    // Exact float comparisons: an angle such as 0.01 misses every branch and is
                    // left to ShadingFromAngle.
                    if (fAngle == 0 || fAngle == 180 || fAngle == -180)
                    {
                        ret = ShadingStyle.Vertical;
                    }
                    else if (fAngle == -90 || fAngle == 90 || fAngle == 270)
                    {
                        ret = ShadingStyle.Horizontal;
                    }
                    else if (fAngle == -45 || fAngle == 135 || fAngle == 315)
                    {
                        ret = ShadingStyle.DiagonalDown;
                    }
                    else if (fAngle == -135 || fAngle == 45 || fAngle == 225)
                    {
                        ret = ShadingStyle.DiagonalUp;
                    }
                    else
                    {
                        ret = ShadingFromAngle(fAngle);
                    }
                }
                else if (fillType == MsoFillType.MSO_FILL_SHADE_SHAPE || fillType == MsoFillType.MSO_FILL_SHADE_CENTER)
                {
                    // When all four offsets are 32768, only a focus of 100 or 0 gives a style. Any
                    // other focus leaves the result as None, with no angle fallback.
                    if (fillToLeft == 32768 && fillToTop == 32768 && fillToRight == 32768 && fillToBottom == 32768)
                    {
                        if (fillFocus == 100)
                        {
                            ret = ShadingStyle.FromCenter;
                        }
                        else if (fillFocus == 0)
                        {
                            ret = ShadingStyle.FromCorner;
                        }
                    }
                    else if (fillToLeft == 0 && fillToTop == 0 && fillToRight == 0 && fillToBottom == 0)
                    {
                        ret = ShadingStyle.DiagonalUp;
                    }
                    else if (fillToLeft == 65536 && fillToTop == 0 && fillToRight == 65536 && fillToBottom == 0)
                    {
                        ret = ShadingStyle.DiagonalDown;
                    }
                    else if (fillToLeft == 0 && fillToTop == 65536 && fillToRight == 0 && fillToBottom == 65536)
                    {
                        ret = ShadingStyle.DiagonalDown;
                    }
                    else if (fillToLeft == 65536 && fillToTop == 65536 && fillToRight == 65536 && fillToBottom == 65536)
                    {
                        ret = ShadingStyle.DiagonalUp;
                    }
                    else
                    {
                        ret = ShadingFromAngle(fAngle);
                    }
                }
                else
                {
                    ret = ShadingFromAngle(fAngle);
                }
            }
            return ret;
        }

        /// <summary>
        /// Uses the remainder after dividing by 180, which keeps the sign of the angle. For
        /// example, 180 gives Vertical; 270 gives Horizontal; 120 and -120 give DiagonalUp
        /// (remainder magnitude 120); 30 gives DiagonalDown. Magnitudes of exactly 90 never reach
        /// the last two tests, because the 90 test catches them first.
        /// </summary>
        private ShadingStyle ShadingFromAngle(float angle)
        {
            ShadingStyle ret = ShadingStyle.None;
            if (angle % 180 == 0)
            {
                ret = ShadingStyle.Vertical;
            }
            else if (angle % 90 == 0)
            {
                ret = ShadingStyle.Horizontal;
            }
            else if (Math.Abs(angle % 180) > 90)
            {
                ret = ShadingStyle.DiagonalUp;
            }
            else if (Math.Abs(angle % 180) < 90)
            {
                ret = ShadingStyle.DiagonalDown;
            }
            return ret;
        }
        #endregion // Excel composition methods
        #region Excel write, read out methods

        /// <summary>
        /// The writer argument is not used. Each call appends another GelFrame child built from the
        /// current colour and shading fields.
        /// </summary>
        public override void WriteRecords(JalneFenChartWriter writer)
        {
            BuildGelFrame();
        }

        private void BuildGelFrame()
        {
            // The record size is the sum of the two property-table sizes given to the builders
            // below.
            GelFrame frt = new GelFrame();
            // 30 entries at 6 bytes each is 180 bytes, matching the 30 entries that
            // CreatePrimaryProperties appends.
            frt.OPT1 = CreatePrimaryOptions(30, 180);
            // 11 entries at 6 bytes each is 66 bytes, matching the 11 entries that
            // CreateTertiaryProperties appends.
            frt.OPT2 = CreateTertiaryOptions(11, 66);

            frt.Size = frt.OPT1.Size + frt.OPT2.Size;

            Children.Add(WrapRecord(frt));
        }

        /// <summary>
        /// count is the entry count and size is the table size in bytes. Each entry takes 6 bytes, so 30
        /// entries give 180 bytes. These must agree with what CreatePrimaryProperties returns,
        /// which is 30 entries.
        /// </summary>
        private OfficeArtFOPT CreatePrimaryOptions(int count, int size)
        {
            OfficeArtFOPT ret = new OfficeArtFOPT();
            OfficeArtRecordHeader rh = new OfficeArtRecordHeader();
            ret.Header = rh;

            rh.recVer = 3; // must
            // The header instance field carries the property count, so it must equal the number of
            // entries in the table.
            rh.recInstance = (ushort)count;
            rh.recType = OfficeArtRecordType.ShapeProperties;
            rh.recLen = (uint)size; // same as below segment value

            OfficeArtRGFOPTE fopt = new OfficeArtRGFOPTE();
            ret.PropertyTable = fopt;
            fopt.PropertyCount = (uint)count;
            fopt.PropertyTableSize = (uint)size;
            fopt.rgfopte = CreatePrimaryProperties();

            return ret;
        }

        /// <summary>
        /// Same layout as CreatePrimaryOptions. The header's recInstance and recLen, and the
        /// table's count and size, must agree with the 11 entries that CreateTertiaryProperties
        /// returns.
        /// </summary>
        private OfficeArtTertiaryFOPT CreateTertiaryOptions(int count, int size)
        {
            OfficeArtTertiaryFOPT ret = new OfficeArtTertiaryFOPT();
            OfficeArtRecordHeader rh = new OfficeArtRecordHeader();
            ret.rh = rh;

            rh.recVer = 3; // must
            rh.recInstance = (ushort)count;
            rh.recType = OfficeArtRecordType.ShapeProperties;
            rh.recLen = (uint)size;

            OfficeArtRGFOPTE fopt = new OfficeArtRGFOPTE();
            ret.fopt = fopt;
            fopt.PropertyCount = (uint)count;
            fopt.PropertyTableSize = (uint)size;
            fopt.rgfopte = CreateTertiaryProperties();

            return ret;
        }

        /// <summary>
        /// Builds 30 entries. Fill type, fore and back colour, both opacities and the angle come
        /// from the current fields; every other entry gets a fixed value or none.
        /// </summary>
        private OfficeArtFOPTE[] CreatePrimaryProperties()
        {
            List<OfficeArtFOPTE> opids = new List<OfficeArtFOPTE>();

            OfficeArtFOPTE opi1 = new OfficeArtFOPTE();
            opi1.OptionId = (ushort)OfficeArtFOPTEOPID.FILL_TYPE;
            // 0 is written when there is no shading style and 7 otherwise. When read back, this
            // value goes through SetFillFlags.
            opi1.OperandValue = (shadingStyle == ShadingStyle.None ? 0 : 7);
            opids.Add(opi1);

            OfficeArtFOPTE opi2 = new OfficeArtFOPTE();
            opi2.OptionId = (ushort)OfficeArtFOPTEOPID.FILL_COLOR;
            // Fore colour alpha is dropped here and written separately as FILL_OPACITY in the next
            // entry.
            opi2.OperandValue = ToColorValue(foreColor);
            opids.Add(opi2);

            OfficeArtFOPTE opi3 = new OfficeArtFOPTE();
            opi3.OptionId = (ushort)OfficeArtFOPTEOPID.FILL_OPACITY;
            // Alpha is written as a fraction of 255. For example, A=255 gives 1.0, and Color.Empty
            // (A=0) gives 0.
            opi3.OperandValue = FixedPointConverter.ToFixedPoint(foreColor.A / (float)255);
            opids.Add(opi3);

            OfficeArtFOPTE opi4 = new OfficeArtFOPTE();
            opi4.OptionId = (ushort)OfficeArtFOPTEOPID.FILL_BACK_COLOR;
            opi4.OperandValue = ToColorValue(backColor);
            opids.Add(opi4);

            OfficeArtFOPTE opi5 = new OfficeArtFOPTE();
            opi5.OptionId = (ushort)(OfficeArtFOPTEOPID)388;
            // Back-colour alpha as a fraction of 255, written under option id 388.
            opi5.OperandValue = FixedPointConverter.ToFixedPoint(backColor.A / (float)255); //OfficeArtFOPTEOPID.FILL_BACK_OPACITY
            opids.Add(opi5);

            OfficeArtFOPTE opia = new OfficeArtFOPTE();
            opia.OptionId = (ushort)(OfficeArtFOPTEOPID)389;
            opia.OperandValue = 268435700;
            opids.Add(opia);

            OfficeArtFOPTE opib = new OfficeArtFOPTE();
            opib.OptionId = (ushort)(OfficeArtFOPTEOPID)390; //fillBlip
            // Entries flagged as blip and complex take their slot in the 30-entry table like any
            // other.
            opib.IsBlip = (true);
            opib.fComplex = (true);
            opids.Add(opib);

            OfficeArtFOPTE opic = new OfficeArtFOPTE();
            opic.OptionId = (ushort)(OfficeArtFOPTEOPID)391;
            opic.IsBlip = (true);
            opic.fComplex = (true);
            opids.Add(opic);

            OfficeArtFOPTE opi6 = new OfficeArtFOPTE();
            opi6.OptionId = (ushort)(OfficeArtFOPTEOPID)392;
            opids.Add(opi6);

            OfficeArtFOPTE opi14 = new OfficeArtFOPTE();
            opi14.OptionId = (ushort)(OfficeArtFOPTEOPID)393;
            opids.Add(opi14);

            OfficeArtFOPTE opi13 = new OfficeArtFOPTE();
            opi13.OptionId = (ushort)(OfficeArtFOPTEOPID)394;
            opids.Add(opi13);

            OfficeArtFOPTE opi7 = new OfficeArtFOPTE();
            opi7.OptionId = (ushort)(OfficeArtFOPTEOPID)395; //fillAngle
            // The angle comes from the shading style, so a style written here maps back to the
            // same linear style when read with a linear shade type.
            float fAngle = GetFillAngle(shadingStyle);
            opi7.OperandValue = FixedPointConverter.ToFixedPoint((float)fAngle);
            opids.Add(opi7);

            OfficeArtFOPTE opi8 = new OfficeArtFOPTE();
            opi8.OptionId = (ushort)(OfficeArtFOPTEOPID)396; //fillFocus
            // Focus is always written as 100 for every style.
            opi8.OperandValue = 100;
            opids.Add(opi8);

            OfficeArtFOPTE opi15 = new OfficeArtFOPTE();
            opi15.OptionId = (ushort)(OfficeArtFOPTEOPID)397; //fillToLeft
            opids.Add(opi15);

            OfficeArtFOPTE opi16 = new OfficeArtFOPTE();
            opi16.OptionId = (ushort)(OfficeArtFOPTEOPID)398; //fillToTop
            opids.Add(opi16);

            OfficeArtFOPTE opi17 = new OfficeArtFOPTE();
            opi17.OptionId = (ushort)(OfficeArtFOPTEOPID)399; //fillToRight
            opids.Add(opi17);

            OfficeArtFOPTE opi18 = new OfficeArtFOPTE();
            opi18.OptionId = (ushort)(OfficeArtFOPTEOPID)400; //fillToBottom
            opids.Add(opi18);

            OfficeArtFOPTE opi19 = new OfficeArtFOPTE();
            opi19.OptionId = (ushort)(OfficeArtFOPTEOPID)401; //fillRectLeft
            opids.Add(opi19);

            OfficeArtFOPTE opi1a = new OfficeArtFOPTE();
            opi1a.OptionId = (ushort)(OfficeArtFOPTEOPID)402; //fillRectTop
            opids.Add(opi1a);

            OfficeArtFOPTE opi1b = new OfficeArtFOPTE();
            opi1b.OptionId = (ushort)(OfficeArtFOPTEOPID)403; //fillRectRight
            opids.Add(opi1b);

            OfficeArtFOPTE opi1c = new OfficeArtFOPTE();
            opi1c.OptionId = (ushort)(OfficeArtFOPTEOPID)404; //fillRectBottom
            opids.Add(opi1c);

            OfficeArtFOPTE opi1d = new OfficeArtFOPTE();
            opi1d.OptionId = (ushort)(OfficeArtFOPTEOPID)405; //fillDztype
            opids.Add(opi1d);

            OfficeArtFOPTE opi1e = new OfficeArtFOPTE();
            opi1e.OptionId = (ushort)(OfficeArtFOPTEOPID)406; //fillShadePreset
            opids.Add(opi1e);

            OfficeArtFOPTE opi9 = new OfficeArtFOPTE();
            opi9.OptionId = (ushort)(OfficeArtFOPTEOPID)407; //fillShadeColors
            opi9.IsBlip = (true);
            opi9.fComplex = (true);
            opids.Add(opi9);

            OfficeArtFOPTE opi1f = new OfficeArtFOPTE();
            opi1f.OptionId = (ushort)(OfficeArtFOPTEOPID)408; //fillOriginX
            opids.Add(opi1f);

            OfficeArtFOPTE opi20 = new OfficeArtFOPTE();
            opi20.OptionId = (ushort)(OfficeArtFOPTEOPID)409; //fillOriginY
            opids.Add(opi20);

            OfficeArtFOPTE opia1 = new OfficeArtFOPTE();
            opia1.OptionId = (ushort)(OfficeArtFOPTEOPID)410; //fillShapeOriginX
            opids.Add(opia1);

            OfficeArtFOPTE opia2 = new OfficeArtFOPTE();
            opia2.OptionId = (ushort)(OfficeArtFOPTEOPID)411; //fillShapeOriginY
            opids.Add(opia2);

            OfficeArtFOPTE opib5 = new OfficeArtFOPTE();
            opib5.OptionId = (ushort)(OfficeArtFOPTEOPID)412; //fillShadeType
            opib5.OperandValue = 1073741827;
            opids.Add(opib5);

            OfficeArtFOPTE opib6 = new OfficeArtFOPTE();
            opib6.OptionId = (ushort)(OfficeArtFOPTEOPID)447;
            opib6.OperandValue = 2031644;
            opids.Add(opib6);

            return opids.ToArray();
        }

        /// <summary>
        /// Returns 11 fixed entries whose values do not depend on any field of this fill.
        /// </summary>
        private OfficeArtFOPTE[] CreateTertiaryProperties()
        {
            List<OfficeArtFOPTE> opids = new List<OfficeArtFOPTE>();

            OfficeArtFOPTE opi2 = new OfficeArtFOPTE();
            opi2.OptionId = (ushort)(OfficeArtFOPTEOPID)414;
            opi2.OperandValue = -1;
            opids.Add(opi2);

            OfficeArtFOPTE opi3 = new OfficeArtFOPTE();
            opi3.OptionId = (ushort)(OfficeArtFOPTEOPID)415;
            opi3.OperandValue = -1;
            opids.Add(opi3);

            OfficeArtFOPTE opib = new OfficeArtFOPTE();
            opib.OptionId = (ushort)(OfficeArtFOPTEOPID)416;
            opib.OperandValue = 536870912;
            opids.Add(opib);

            OfficeArtFOPTE opi4 = new OfficeArtFOPTE();
            opi4.OptionId = (ushort)(OfficeArtFOPTEOPID)417;
            opids.Add(opi4);

            OfficeArtFOPTE opi5 = new OfficeArtFOPTE();
            opi5.OptionId = (ushort)(OfficeArtFOPTEOPID)418;
            opi5.OperandValue = -1;
            opids.Add(opi5);

            OfficeArtFOPTE opi6 = new OfficeArtFOPTE();
            opi6.OptionId = (ushort)(OfficeArtFOPTEOPID)419;
            opi6.OperandValue = -1;
            opids.Add(opi6);

            OfficeArtFOPTE opic = new OfficeArtFOPTE();
            opic.OptionId = (ushort)(OfficeArtFOPTEOPID)420;
            opic.OperandValue = 536870912;
            opids.Add(opic);

            OfficeArtFOPTE opi7 = new OfficeArtFOPTE();
            opi7.OptionId = (ushort)(OfficeArtFOPTEOPID)421;
            opi7.OperandValue = -1;
            opids.Add(opi7);

            OfficeArtFOPTE opi8 = new OfficeArtFOPTE();
            opi8.OptionId = (ushort)(OfficeArtFOPTEOPID)422;
            opi8.OperandValue = -1;
            opids.Add(opi8);

            OfficeArtFOPTE opi1 = new OfficeArtFOPTE();
            opi1.OptionId = (ushort)(OfficeArtFOPTEOPID)423;
            opi1.OperandValue = -1;
            opids.Add(opi1);

            OfficeArtFOPTE opib2 = new OfficeArtFOPTE();
            opib2.OptionId = (ushort)(OfficeArtFOPTEOPID)447;
            opib2.OperandValue = 6291456;
            opids.Add(opib2);

            return opids.ToArray();
        }

        /// <summary>
        /// Maps each style to the angle GetShadingStyle accepts for it. For example, Horizontal is
        /// -90 and DiagonalUp is -135. FromCorner and FromCenter share -45 with DiagonalDown, and
        /// None or any other style gives 0.
        /// </summary>
        private float GetFillAngle(ShadingStyle style)
        {
            float ret = 0;
            switch (style)
            {
                case ShadingStyle.Vertical:
                    ret = 0;
                    break;
                case ShadingStyle.Horizontal:
                    ret = -90;
                    break;
                case ShadingStyle.DiagonalUp:
                    ret = -135;
                    break;
                case ShadingStyle.DiagonalDown:
                case ShadingStyle.FromCorner:
                case ShadingStyle.FromCenter:
                    ret = -45;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Packs red into the low byte, green into the next and blue into the third, then adds
        /// 0x02000000 in the top byte. For example, R=0x11, G=0x22, B=0x33 gives 0x02332211. Alpha
        /// is not included.
        /// </summary>
        private int ToColorValue(Color color)
        {
            int ret = 0x02000000;
            byte bR = color.R;
            byte bG = color.G;
            byte bB = color.B;
            int iVal = bR + (bG << 8) + (bB << BlueShift);
            return ret + iVal;
        }
        #endregion // Excel write, read out methods
    }

/// <summary>
/// Parses an optional BEGIN, PICF, END sequence. Each record is taken only if it has the expected
/// type at the current position.
/// </summary>
internal class ShapeGroup2 : ChartRecordBase
    {
        public ShapeGroup2(ChartContainer parent, List<IBiff8Structure> records, int startIndex) : base(parent, records, startIndex)
        {
            consumedCount = ReadRecords(records, startIndex);
        }

        public ShapeGroup2(ChartContainer parent) : base(parent)
        {
        }

        #region Excel composition methods

        /// <summary>
        /// Count is the number of the three records that matched. When BEGIN is absent, PICF is
        /// still checked at the same index, and END likewise.
        /// </summary>
        protected override int ReadRecords(List<IBiff8Structure> records, int startIndex)
        {
            int count = 0;
            if (startIndex >= records.Count)
            {
                return count;
            }
            BinaryReader reader = null;
            UndefinedBiff8Structure ubstr = (UndefinedBiff8Structure)records[startIndex + count];
            if (ubstr.Type == BiffRec.BEGIN)
            {
                Begin frt = new Begin();
                reader = new BinaryReader(new MemoryStream(ubstr.Bytes));
                frt.Read(reader);
                Children.Add(WrapRecord(frt));
                count++;
            }

            ubstr = (UndefinedBiff8Structure)records[startIndex + count];
            if (ubstr.Type == BiffRec.PICF)
            {
                Picf frt = new Picf();
                reader = new BinaryReader(new MemoryStream(ubstr.Bytes));
                frt.Read(reader);
                Children.Add(WrapRecord(frt));
                count++;
            }

            ubstr = (UndefinedBiff8Structure)records[startIndex + count];
            if (ubstr.Type == BiffRec.END)
            {
                End frt = new End();
                reader = new BinaryReader(new MemoryStream(ubstr.Bytes));
                frt.Read(reader);
                Children.Add(WrapRecord(frt));
                count++;
            }

            if (reader != null)
            {
                reader.Close();
            }
            return count;
        }

        /// <summary>
        /// Intentionally empty; the parsed BEGIN, PICF and END children add nothing to the fill
        /// state.
        /// </summary>
        public override void ReadChart(JalneFenChartReader reader)
        {
        }
        #endregion // Excel composition methods
        #region Excel write, read out methods

        /// <summary>
        /// Throws with a localized not-implemented message, so a ShapeGroup2 must not be passed to
        /// a write path.
        /// </summary>
        public override void WriteRecords(JalneFenChartWriter writer)
        {
            throw new Exception(PriraLioResource.resourceManager.GetString("PriraLio.MethodNotImplemented"));
        }
        #endregion // Excel write, read out methods
    }

/// <summary>
/// Holds a SHAPEPROPSSTREAM record and its continuation records, parsed in the record-list
/// constructor.
/// </summary>
internal class ShapePropertiesBlock : ChartRecordBase
    {
        public ShapePropertiesBlock(ChartContainer parent, List<IBiff8Structure> records, int startIndex) : base(parent, records, startIndex)
        {
            consumedCount = ReadRecords(records, startIndex);
        }

        public ShapePropertiesBlock(ChartContainer parent) : base(parent)
        {
        }

        #region Excel composition methods

        /// <summary>
        /// Returns 0 when the first record is not a SHAPEPROPSSTREAM. Otherwise it returns 1 plus
        /// the number of CONTINUEFRT12 records that directly follow it.
        /// </summary>
        protected override int ReadRecords(List<IBiff8Structure> records, int startIndex)
        {
            int count = 0;
            if (startIndex >= records.Count)
            {
                return count;
            }
            BinaryReader reader = null;
            UndefinedBiff8Structure ubstr = (UndefinedBiff8Structure)records[startIndex + count];
            if (ubstr.Type == BiffRec.SHAPEPROPSSTREAM)
            {
                ShapePropsStream frt = new ShapePropsStream();
                reader = new BinaryReader(new MemoryStream(ubstr.Bytes));
                frt.Read(reader);
                Children.Add(WrapRecord(frt));
                count++;
                ubstr = (UndefinedBiff8Structure)records[startIndex + count];
                while (ubstr.Type == BiffRec.CONTINUEFRT12)
                {
                    // Each continuation is parsed on its own and becomes a separate child; the
                    // parts are not joined into one buffer here.
                    ContinueFrt12 cont = new ContinueFrt12(ubstr.Size);
                    reader = new BinaryReader(new MemoryStream(ubstr.Bytes));
                    cont.Read(reader);
                    Children.Add(WrapRecord(cont));
                    count++;
                    ubstr = (UndefinedBiff8Structure)records[startIndex + count];
                }
            }

            if (reader != null)
            {
                reader.Close();
            }
            return count;
        }

        /// <summary>
        /// Throws with a localized not-implemented message; this block's records are only held,
        /// never turned into chart state.
        /// </summary>
        public override void ReadChart(JalneFenChartReader reader)
        {
            throw new Exception(PriraLioResource.resourceManager.GetString("PriraLio.MethodNotImplemented"));
        }
        #endregion // Excel composition methods

        #region Excel write, read out methods

        /// <summary>
        /// Throws the same not-implemented message as ReadChart, so this block cannot be written
        /// back out.
        /// </summary>
        public override void WriteRecords(JalneFenChartWriter writer)
        {
            throw new Exception(PriraLioResource.resourceManager.GetString("PriraLio.MethodNotImplemented"));
        }
        #endregion // Excel write, read out methods
    }
