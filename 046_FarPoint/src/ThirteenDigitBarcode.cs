/*
 * Paints a thirteen-digit numeric symbol whose first digit has no bars of its own. Through
 * ParityTable, that digit selects the LeftPatterns set used by each of the six left digits. The
 * remaining twelve digits fill 95 modules between guard bars. NumericBarcodeBase provides the
 * encoding, check digit and sizing, and the 11-module left margin leaves room for the leading
 * digit's text. Guard bars are lengthened into the text band only when the text is drawn digit by
 * digit.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using FarPoint.Win.Spread.CellType.BarCode;

class ThirteenDigitBarcode : NumericBarcodeBase
{
    public ThirteenDigitBarcode()
    {
        this.SymbolLength = 13;	// 12pattern + Check digit
        this.DataDigitCount = 12;	// the number of pattern
        // A wider left margin than the other numeric symbols, so the leading digit's text,
        // right-aligned at BarWidth, falls inside it.
        this.QuietZoneDigits = 11;	// usually Codeing of 11letter
    }
    protected override void OnAfterPaint()
    {
        int barHeight = this.ContentSize.Height;
        int iLen = encodedBytes.Length;
        int barXLeft;
        int i;
        int j;
        int k;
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
                // The leading digit is drawn right-aligned at BarWidth, outside the bars. The rest
                // are centred on their blocks, 6 per side, since 13/2 is 6 in integer division.
                barXLeft = this.BarWidth;
                DrawMessageChar(barXLeft, messageYTop, messageSize, this.messageText[chNo], this.MessageFont, MessagePosition.Right);
                chNo++;
                barXLeft = barXLeft + (this.ModuleWidth*3);
                for (i = 0; i < iLen / 2; i++)
                {
                    // message before the center
                    DrawMessageChar(barXLeft, messageYTop, messageSize, this.messageText[chNo], this.MessageFont, MessagePosition.Center);
                    barXLeft = barXLeft + (this.ModuleWidth*7);
                    chNo++;
                }
                barXLeft = barXLeft + (this.ModuleWidth*5);
                for (i = 0; i < iLen / 2; i++) 
                {
                    // message after the center
                    DrawMessageChar(barXLeft, messageYTop, messageSize, this.messageText[chNo], this.MessageFont, MessagePosition.Center);
                    barXLeft = barXLeft + (this.ModuleWidth*7);
                    chNo++;
                }
            }
        }
        columnHeight = barHeight;
        if (doubleHeight) 
        {
            // Only guard bars use columnHeight; data bars stop at barHeight.
            columnHeight = columnHeight + MeasureMessage().Height / 2;
        }

        // code++ consumes digit 0, so the left digits are encodedBytes[1..6]. Example: a leading 1
        // gives parity (0,0,1,0,1,1), so left digits 1, 2 and 4 use set 0 and digits 3, 5 and 6
        // use set 1.
        NumericBarcodeBase.ParityPattern parity = NumericBarcodeBase.ParityPattern.ParityTable[encodedBytes[code++]];

        // "Guard bars" start Left side
        barXLeft = this.BarWidth;
        FillBar(barXLeft, 0, barXLeft + ApplyScale(this.ModuleWidth), columnHeight);
        barXLeft = barXLeft + (this.ModuleWidth*2);
        FillBar(barXLeft, 0, barXLeft + ApplyScale(this.ModuleWidth), columnHeight);

        // Left side
        barXLeft = barXLeft + this.ModuleWidth;
        // Six left digits, starting at module 3 after the start guard.
        for (j = 0; j < iLen / 2; j++) {
            NumericBarcodeBase.SevenModulePattern left = NumericBarcodeBase.SevenModulePattern.LeftPatterns[parity.Parity[j]][encodedBytes[code]];
            for(k=0; k<7; k++){
                if (left.Modules[k] == 1)
                {
                    FillBar(barXLeft, 0, barXLeft + ApplyScale(this.ModuleWidth), barHeight);
                }
                barXLeft = barXLeft + this.ModuleWidth;
            }
            code++;
        }

        // "Guard bars" center
        barXLeft = barXLeft + (this.ModuleWidth);
        // Centre guard bars sit two modules apart, after one blank module.
        FillBar(barXLeft, 0, barXLeft + ApplyScale(this.ModuleWidth), columnHeight);
        barXLeft = barXLeft + (this.ModuleWidth*2);
        FillBar(barXLeft, 0, barXLeft + ApplyScale(this.ModuleWidth), columnHeight);
        // Right side
        barXLeft = barXLeft + this.ModuleWidth*2;
        // The right digits are encodedBytes[7..12]; the last one is the check digit when
        // ShowMessage is set.
        for (j = 0; j < iLen / 2; j++) {
            NumericBarcodeBase.SevenModulePattern right = NumericBarcodeBase.SevenModulePattern.RightPatterns[encodedBytes[code]];
            for(k=0; k<7; k++){
                if (right.Modules[k] == 1)
                {
                    FillBar(barXLeft, 0, barXLeft + ApplyScale(this.ModuleWidth), barHeight);
                }
                barXLeft = barXLeft + this.ModuleWidth;
            }
            code++;
        }

        // "Guard bars" end Right side
        FillBar(barXLeft, 0, barXLeft + ApplyScale(this.ModuleWidth), columnHeight);
        // The end guard finishes at module 95, matching messageWidth.
        barXLeft = barXLeft + (this.ModuleWidth*2);
        FillBar(barXLeft, 0, barXLeft + ApplyScale(this.ModuleWidth), columnHeight);
    }
    public bool IsValidData(object source) 
    {
        // Accepts up to 13 digits, or 12 when ShowMessage reserves the check slot.
        return IsValidDigits(source, this.SymbolLength);
    }
}
