/*
 * Draws a two-digit and a five-digit numeric add-on symbol as subclasses of TwelveDigitBarcode. In
 * each class, Validate turns Number into a fixed-length digit string. GetBaseSize then fixes
 * ModuleWidth, BarWidth, BarSpacing, MessageFont, messageWidth and extraSpace and returns the
 * total size. OnAfterPaint draws bars from those values, so it depends on both having run first.
 * The add-on starts past BarWidth plus 103 modules and fills the lower half of the bar area, with
 * its digits printed above it. A small table per class picks, for each digit, which set of
 * seven-module left patterns encodes it.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel.Design;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.CellType.BarCode;
using BarCode = FarPoint.Win.Spread.CellType.BarCode;

/// <summary>
/// The add-on is 20 modules wide: a 4-module start, two 7-module digits and a 2-module separator
/// between them. The pattern set for each digit comes from the two-digit value modulo 4.
/// </summary>
internal class TwoDigitAddOn : TwelveDigitBarcode
{
    /// <summary>
    /// Value to encode; only the first two characters of its formatted text are used.
    /// </summary>
    public int Number;
    /// <summary>
    /// Digit text set by Validate; OnAfterPaint reads it both to pick patterns and as the printed
    /// message.
    /// </summary>
    string sNumerBarcode;

    protected override void Validate()
    {
        // Pads to two digits and keeps the first two characters: 7 gives "07", 42 gives "42" and
        // 123 gives "12".
        sNumerBarcode = Number.ToString("00").Substring(0, 2);
        base.Validate();
    }

    /// <summary>
    /// Returns width = messageWidth + BarWidth + BarSpacing and height = bar height, plus the
    /// message line when ShowSample is set. It writes back ModuleWidth, BarWidth, BarSpacing,
    /// NarrowBar and MessageFont, so a later call finds them already set.
    /// </summary>
    protected override Size GetBaseSize()
    {
        Size size = new Size(0, 0);

        int iDefautUnitWidth, iUnitWidth;
        int iBarcodeLenght = encodedBytes.Length;

        // 1230 is ten times the 123 modules that messageWidth sums below. The 140 added when
        // BarWidth is unset is ten times the two 7-module margins, so the fit against CodeSize
        // works in tenths of a module.
        iDefautUnitWidth = 1230;
        if (BarWidth == -1)
            iDefautUnitWidth += 140;
        if (ModuleWidth == -1)
            ModuleWidth = (CodeSize.Width != -1) ? 264 : 330;
        if (ResolutionX != -1)
            ScaleSizes();

        int iBarcodeWidth = CodeSize.Width;
        if (BarWidth != -1)
            iBarcodeWidth -= BarWidth + BarSpacing;
        if (iBarcodeWidth < 0)
            iBarcodeWidth = 0;

        // Fits the module to the requested width but never goes below ModuleWidth. Example:
        // CodeSize.Width 50000 with no BarWidth gives 50000*10/1370 = 364, while a width of 3000
        // gives 21, which is raised back to 264.
        iUnitWidth = (CodeSize.Width != -1) ? iBarcodeWidth * 10 / iDefautUnitWidth : ModuleWidth;
        if (iUnitWidth < ModuleWidth)
            iUnitWidth = ModuleWidth;
        ModuleWidth = iUnitWidth;

        if (BarWidth == -1)
            BarWidth = BarSpacing = ModuleWidth * 7;

        if (MessageFont == null)
        {
            // Without a resolution the font size is ModuleWidth/100 millimetres, so 330 gives 3.3
            // mm; with one it is ModuleWidth*10 pixels.
            if (ResolutionX == -1)
                MessageFont = new Font("MS UI GOTHIC", ModuleWidth * 10 / 1000F, GraphicsUnit.Millimeter);
            else
                MessageFont = new Font("MS UI GOTHIC", ModuleWidth * 10, GraphicsUnit.Pixel);
        }

        // 103 modules lie before the add-on and 20 make up the add-on itself (4 start, 7+7 digits,
        // 2 separator), matching what OnAfterPaint advances.
        messageWidth = 11 * ModuleWidth + 84 * ModuleWidth + 8 * ModuleWidth + 6 * ModuleWidth + 14 * ModuleWidth;
        size.Width = messageWidth + BarWidth + BarSpacing;

        // The gap between bars and message is one module, rescaled to the vertical resolution and
        // kept at least 1.
        extraSpace = ModuleWidth;
        if (ResolutionX != -1)
            extraSpace = extraSpace * ResolutionY / ResolutionX;
        if (extraSpace < 1)
            extraSpace = 1;

        size.Height = 0;
        // Default bar height: with ModuleWidth 330 and no resolution it is 8000*330/264 = 10000.
        // With a resolution, the module is first converted at 25400 per ResolutionX and the result
        // converted back with ResolutionY.
        if (NarrowBar == -1)
        {
            int i = ModuleWidth;
            if (ResolutionX != -1)
                i = 25400 * i / ResolutionX + 1;
            NarrowBar = 8000 * i / 264;
            if (ResolutionX != -1)
                NarrowBar = NarrowBar * ResolutionY / 25400;
        }
        if (size.Height < NarrowBar)
            size.Height = NarrowBar;
        if (ShowSample)
        {
            ValidateSample();
            size.Height = size.Height + (MeasureMessage().Height + extraSpace);
        }

        // A requested CodeSize can make the height taller but never shorter.
        if (CodeSize.Width != -1)
            if (size.Height < CodeSize.Height)
                size.Height = CodeSize.Height;

        return size;
    }

    protected override void OnAfterPaint()
    {
        base.OnAfterPaint();

        int iBarHeight = ContentSize.Height;
        int iBarcodeLenght = encodedBytes.Length;
        int iBarcodeX, iBarcodeY, iPos, iCount, iDescent;

        int iBars = 0;
        bool bMessageIsRight = false;

        if (ShowSample)
        {
            // The bars get the height left after the message line and its gap.
            iBarHeight -= MeasureMessage().Height + extraSpace;
            // With no Caption and default alignment, the bars are lengthened downward by half a
            // message height.
            if (Caption == "" && MessageAlignment == BarCode.MessagePosition.Default)
                bMessageIsRight = true;
        }

        // Bars fill the lower half. With iBarHeight 101, iDescent is 50 and iBarcodeY is 51, so
        // bars run from 51 to 101 and the odd pixel goes to the upper half.
        iDescent = iBarHeight / 2;
        iBarcodeY = iDescent + iBarHeight % 2;
        if (bMessageIsRight)
            iDescent += MeasureMessage().Height / 2;

        // Picks the parity pair from the value modulo 4: "37" gives 1, so the first digit uses
        // pattern set 0 and the second uses set 1.
        AddOnPair cd = AddOnPair.Pairs[int.Parse(sNumerBarcode) % 4];

        // Skips BarWidth plus 103 modules; this override draws only past that point.
        iBarcodeX = BarWidth + 11 * ModuleWidth + 84 * ModuleWidth + 8 * ModuleWidth;

        //message show
        if (ShowSample)
        {
            int iWidth = 6 * ModuleWidth + 14 * ModuleWidth;
            // The digits are centred over the 20-module add-on, one message height plus extraSpace
            // above the top of the bars.
            DrawMessage(iBarcodeX, iBarcodeY - MeasureMessage().Height - extraSpace, iWidth, sNumerBarcode, BarCode.MessagePosition.Center);
        }

        // Start pattern: bar, space, bar, bar, four modules in all.
        FillBar(iBarcodeX, iBarcodeY, iBarcodeX + ApplyScale(ModuleWidth), iBarcodeY + iDescent);
        iBarcodeX += ModuleWidth * 2;
        FillBar(iBarcodeX, iBarcodeY, iBarcodeX + ApplyScale(ModuleWidth), iBarcodeY + iDescent);
        iBarcodeX += ModuleWidth;
        FillBar(iBarcodeX, iBarcodeY, iBarcodeX + ApplyScale(ModuleWidth), iBarcodeY + iDescent);
        iBarcodeX += ModuleWidth;

        for (iCount = 0; iCount < 2; iCount++)
        {
            NumericBarcodeBase.SevenModulePattern bt = NumericBarcodeBase.SevenModulePattern.LeftPatterns[cd.Bits[iCount]][sNumerBarcode[iBars] - '0'];

            // Every digit after the first is preceded by a one-module space and a one-module bar.
            if (iCount != 0)
            {
                iBarcodeX += ModuleWidth;

                FillBar(iBarcodeX, iBarcodeY, iBarcodeX + ApplyScale(ModuleWidth), iBarcodeY + iDescent);
                iBarcodeX += ModuleWidth;
            }

            for (iPos = 0; iPos < 7; iPos++)
            {
                // Each module set to 1 becomes a one-module bar; a 0 leaves a space.
                if (bt.Modules[iPos] == 1)
                    FillBar(iBarcodeX, iBarcodeY, iBarcodeX + ApplyScale(ModuleWidth), iBarcodeY + iDescent);
                iBarcodeX += ModuleWidth;
            }
            iBars++;
        }
    }

    /// <summary>
    /// Holds the pattern set index for each of the two digits. Pairs is indexed by the value modulo
    /// 4, so it needs four entries.
    /// </summary>
    private struct AddOnPair
    {
        public byte[] Bits;
        public AddOnPair(byte b, byte c)
        {
            Bits = new byte[2];
            Bits[0] = b;
            Bits[1] = c;
        }

        public static AddOnPair[] Pairs =
        {
            new AddOnPair (0,0),
            new AddOnPair (0,1),
            new AddOnPair (1,0),
            new AddOnPair (1,1)
        };
    }
}

/// <summary>
/// Same sizing and drawing as TwoDigitAddOn, but with five digits: 4 start modules, 5×7 digit
/// modules and four 2-module separators, 47 modules in all. The parity comes from a weighted digit
/// sum.
/// </summary>
internal class FiveDigitAddOn : TwelveDigitBarcode
{
    public int Number;
    string sNumerBarcode;

    protected override void Validate()
    {
        // Pads to five digits, so 42 gives "00042"; longer values keep their first five
        // characters.
        sNumerBarcode = Number.ToString("00000").Substring(0, 5);
        base.Validate();
    }

    protected override Size GetBaseSize()
    {
        Size size = new Size(0, 0);

        int iDefautUnitWidth, iUnitWidth;
        int iBarcodeLenght = encodedBytes.Length;

        // 1500 is ten times the 150 modules in messageWidth: 103 before the add-on and 47 in it.
        iDefautUnitWidth = 1500;

        if (BarWidth == -1)
            iDefautUnitWidth += 140;
        if (ModuleWidth == -1)
            ModuleWidth = (CodeSize.Width != -1) ? 264 : 330;
        if (ResolutionX != -1)
            ScaleSizes();

        int iBarcodeWidth = CodeSize.Width;
        if (BarWidth != -1)
            iBarcodeWidth -= BarWidth + BarSpacing;
        if (iBarcodeWidth < 0)
            iBarcodeWidth = 0;

        iUnitWidth = (CodeSize.Width != -1) ? iBarcodeWidth * 10 / iDefautUnitWidth : ModuleWidth;
        if (iUnitWidth < ModuleWidth)
            iUnitWidth = ModuleWidth;
        ModuleWidth = iUnitWidth;

        if (BarWidth == -1)
            BarWidth = BarSpacing = ModuleWidth * 7;

        if (MessageFont == null)
        {
            if (ResolutionX == -1)
                MessageFont = new Font("MS UI GOTHIC", ModuleWidth * 10 / 1000F, GraphicsUnit.Millimeter);
            else
                MessageFont = new Font("MS UI GOTHIC", ModuleWidth * 10, GraphicsUnit.Pixel);
        }

        messageWidth = 11 * ModuleWidth + 84 * ModuleWidth + 8 * ModuleWidth + 12 * ModuleWidth + 35 * ModuleWidth;
        size.Width = messageWidth + BarWidth + BarSpacing;

        extraSpace = ModuleWidth;
        if (ResolutionX != -1)
            extraSpace = extraSpace * ResolutionY / ResolutionX;
        if (extraSpace < 1)
            extraSpace = 1;

        size.Height = 0;
        if (NarrowBar == -1)
        {
            int i = ModuleWidth;
            if (ResolutionX != -1)
                i = 25400 * i / ResolutionX + 1;
            NarrowBar = 8000 * i / 264;
            if (ResolutionX != -1)
                NarrowBar = NarrowBar * ResolutionY / 25400;
        }
        if (size.Height < NarrowBar)
            size.Height = NarrowBar;
        if (ShowSample)
        {
            ValidateSample();
            size.Height = size.Height + (MeasureMessage().Height + extraSpace);
        }

        if (CodeSize.Width != -1)
            if (size.Height < CodeSize.Height)
                size.Height = CodeSize.Height;

        return size;
    }

    protected override void OnAfterPaint()
    {
        base.OnAfterPaint();

        int iBarHeight = ContentSize.Height;
        int iBarcodeLenght = encodedBytes.Length;
        int iBarcodeX, iBarcodeY, iPos, iCount, iDescent;

        int iBars = 0;
        bool bMessageIsRight = false;

        if (ShowSample)
        {
            iBarHeight -= MeasureMessage().Height + extraSpace;
            if (Caption == "" && MessageAlignment == BarCode.MessagePosition.Default)
                bMessageIsRight = true;
        }

        iDescent = iBarHeight / 2;
        iBarcodeY = iDescent + iBarHeight % 2;
        if (bMessageIsRight)
            iDescent += MeasureMessage().Height / 2;

        // Digits at positions 0, 2 and 4 count three times, and positions 1 and 3 count nine
        // times. For "24863", (2+8+3)*3 = 39 plus (4+6)*9 = 90 gives 129, so Parities[9] =
        // (0,0,1,0,1) sets each digit's pattern set.
        int iBlock = 0;
        for (iCount = 0; iCount < 5; iCount += 2)
        {
            iBlock += (sNumerBarcode[iBars + iCount] - '0') * 3;
        }
        for (iCount = 1; iCount < 5; iCount += 2)
        {
            iBlock += (sNumerBarcode[iBars + iCount] - '0') * 9;
        }

        AddOnParity cd = AddOnParity.Parities[iBlock % 10];

        iBarcodeX = BarWidth + 11 * ModuleWidth + 84 * ModuleWidth + 8 * ModuleWidth;

        //message show
        if (ShowSample)
        {
            int iWidth = 12 * ModuleWidth + 35 * ModuleWidth;
            DrawMessage(iBarcodeX, iBarcodeY - MeasureMessage().Height - extraSpace, iWidth, sNumerBarcode, BarCode.MessagePosition.Center);
        }

        FillBar(iBarcodeX, iBarcodeY, iBarcodeX + ApplyScale(ModuleWidth), iBarcodeY + iDescent);
        iBarcodeX += ModuleWidth * 2;
        FillBar(iBarcodeX, iBarcodeY, iBarcodeX + ApplyScale(ModuleWidth), iBarcodeY + iDescent);
        iBarcodeX += ModuleWidth;
        FillBar(iBarcodeX, iBarcodeY, iBarcodeX + ApplyScale(ModuleWidth), iBarcodeY + iDescent);
        iBarcodeX += ModuleWidth;

        // iBars walks sNumerBarcode in step with iCount, starting from 0.
        for (iCount = 0; iCount < 5; iCount++)
        {
            NumericBarcodeBase.SevenModulePattern bt = NumericBarcodeBase.SevenModulePattern.LeftPatterns[cd.Bits[iCount]][sNumerBarcode[iBars] - '0'];

            if (iCount != 0)
            {
                iBarcodeX += ModuleWidth;

                FillBar(iBarcodeX, iBarcodeY, iBarcodeX + ApplyScale(ModuleWidth), iBarcodeY + iDescent);
                iBarcodeX += ModuleWidth;
            }

            for (iPos = 0; iPos < 7; iPos++)
            {
                if (bt.Modules[iPos] == 1)
                    FillBar(iBarcodeX, iBarcodeY, iBarcodeX + ApplyScale(ModuleWidth), iBarcodeY + iDescent);
                iBarcodeX += ModuleWidth;
            }
            iBars++;
        }
    }

    /// <summary>
    /// Holds the pattern set index for each of the five digits. Parities is indexed by the weighted
    /// sum modulo 10, so it needs ten entries.
    /// </summary>
    private struct AddOnParity
    {
        public byte[] Bits;
        public AddOnParity(byte b, byte c, byte d, byte e, byte f)
        {
            Bits = new byte[5];
            Bits[0] = b;
            Bits[1] = c;
            Bits[2] = d;
            Bits[3] = e;
            Bits[4] = f;
        }

        public static AddOnParity[] Parities =
        {
            new AddOnParity (1,1,0,0,0),
            new AddOnParity (1,0,1,0,0),
            new AddOnParity (1,0,0,1,0),
            new AddOnParity (1,0,0,0,1),
            new AddOnParity (0,1,1,0,0),
            new AddOnParity (0,0,1,1,0),
            new AddOnParity (0,0,0,1,1),
            new AddOnParity (0,1,0,1,0),
            new AddOnParity (0,1,0,0,1),
            new AddOnParity (0,0,1,0,1)
        };
    }
}
