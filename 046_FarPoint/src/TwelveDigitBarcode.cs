/*
 * Paints a twelve-digit numeric symbol in which every digit, the first and last included, has its
 * own seven-module block. All left blocks use the first LeftPatterns set and the right blocks use
 * RightPatterns, 95 modules in total. NumericBarcodeBase supplies the encoding, check digit and
 * sizing. In the per-digit text layout, the first and last digits are written outside the bars, in
 * the margins. Their blocks are drawn as tall as the guard bars.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using FarPoint.Win.Spread.CellType.BarCode;

class TwelveDigitBarcode : NumericBarcodeBase
{
    public TwelveDigitBarcode()
    {
        // SymbolLength 12 equals the 12 drawn blocks. QuietZoneDigits 7 gives 7-module margins on
        // both sides, which hold the outer digits' text.
        this.SymbolLength = 12;	// 12pattern
        this.DataDigitCount = 12;	// the number of pattern
        this.QuietZoneDigits = 7;
    }
    protected override void OnAfterPaint()
    {
        int barHeight = this.ContentSize.Height;
        int iLen = encodedBytes.Length;
        int barXLeft, i, j, k, barSubHeight;
        int code = 0;
        bool doubleHeight = false;
        int columnHeight;
        if (this.ShowSample) 
        {
            barHeight = barHeight - (MeasureMessage().Height + this.extraSpace);
            if(this.Caption != "" || this.MessageAlignment != MessagePosition.Default) 
            {
                DrawMessageWithDefaults(this.BarWidth, barHeight, this.MessageAlignment);
            } 
            else 
            {
                int chNo = 0;
                int messageSize = GetMessageGap();
                int messageYTop = barHeight + this.ModuleWidth;
                doubleHeight = true;
                // The first digit is right-aligned at BarWidth. The step of 10 modules skips the
                // 3-module start guard and the first 7-module block, so the centred text starts at
                // the second digit.
                barXLeft = this.BarWidth;
                DrawMessageChar(barXLeft, messageYTop, messageSize, this.messageText[chNo], this.MessageFont, MessagePosition.Right);
                chNo++;
                barXLeft = barXLeft + (this.ModuleWidth*10);
                // Five digits per side, because the outer digits were placed separately; the extra
                // 5 between the loops skips the centre guard.
                for (i = 0; i < iLen / 2 - 1; i++) 
                {
                    // message before the center
                    DrawMessageChar(barXLeft, messageYTop, messageSize, this.messageText[chNo], this.MessageFont, MessagePosition.Center);
                    barXLeft = barXLeft + (this.ModuleWidth*7);
                    chNo++;
                }
                barXLeft = barXLeft + (this.ModuleWidth*5);
                for (i = 0; i < iLen / 2 - 1; i++) 
                {
                    // message after the center
                    DrawMessageChar(barXLeft, messageYTop, messageSize, this.messageText[chNo], this.MessageFont, MessagePosition.Center);
                    barXLeft = barXLeft + (this.ModuleWidth*7);
                    chNo++;
                }
                // The 10 modules skip the last block and the end guard. The last digit is then
                // left-aligned one module beyond, in the right margin.
                barXLeft = barXLeft + (this.ModuleWidth*10);
                DrawMessageChar(barXLeft+this.ModuleWidth, messageYTop, messageSize, this.messageText[chNo], this.MessageFont, MessagePosition.Left);
            }
        }
        columnHeight = barHeight;
        if (doubleHeight) 
        {
            columnHeight = columnHeight + MeasureMessage().Height / 2;
        }

        // "Guard bars" start Left side
        barXLeft = this.BarWidth;
        FillBar(barXLeft, 0, barXLeft + ApplyScale(this.ModuleWidth), columnHeight);
        barXLeft = barXLeft + (this.ModuleWidth*2);
        FillBar(barXLeft, 0, barXLeft + ApplyScale(this.ModuleWidth), columnHeight);
        // Left side
        barXLeft = barXLeft + this.ModuleWidth;
        for (j = 0; j < iLen / 2; j++) 
        {
            NumericBarcodeBase.SevenModulePattern left = NumericBarcodeBase.SevenModulePattern.LeftPatterns[0][encodedBytes[code]];
            // The first left block is drawn at guard height, since its digit's text sits outside
            // the bars.
            barSubHeight = (j == 0) ? columnHeight : barHeight;
            for(k=0; k<7; k++)
            {
                if (left.Modules[k] == 1)
                {
                    FillBar(barXLeft, 0, barXLeft + ApplyScale(this.ModuleWidth), barSubHeight);
                }
                barXLeft = barXLeft + this.ModuleWidth;
            }
            code++;
        }

        // "Guard bars" center
        barXLeft = barXLeft + this.ModuleWidth;
        FillBar(barXLeft, 0, barXLeft + ApplyScale(this.ModuleWidth), columnHeight);
        barXLeft = barXLeft + (this.ModuleWidth*2);
        FillBar(barXLeft, 0, barXLeft + ApplyScale(this.ModuleWidth), columnHeight);
        // Right side
        barXLeft = barXLeft + (this.ModuleWidth*2);
        for (j = 0; j < iLen / 2; j++) 
        {
            NumericBarcodeBase.SevenModulePattern right = NumericBarcodeBase.SevenModulePattern.RightPatterns[encodedBytes[code]];
            // j == 5 is the last right block (iLen/2 is 6), also drawn at guard height.
            barSubHeight = (j == 5) ? columnHeight : barHeight;
            for(k=0; k<7; k++){
                if (right.Modules[k] == 1)
                {
                    FillBar(barXLeft, 0, barXLeft + ApplyScale(this.ModuleWidth), barSubHeight);
                }
                barXLeft = barXLeft + this.ModuleWidth;
            }
            code++;
        }
        // "Guard bars" end Right side
        FillBar(barXLeft, 0, barXLeft + ApplyScale(this.ModuleWidth), columnHeight);
        barXLeft = barXLeft + (this.ModuleWidth*2);
        FillBar(barXLeft, 0, barXLeft + ApplyScale(this.ModuleWidth), columnHeight);
    }
    public bool IsValidData(object source) 
    {
        // Accepts up to 12 digits, or 11 when ShowMessage reserves the check slot.
        return IsValidDigits(source, this.SymbolLength);
    }
}
