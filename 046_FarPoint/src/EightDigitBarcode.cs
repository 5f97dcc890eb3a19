/*
 * Paints an eight-digit numeric symbol; NumericBarcodeBase supplies the encoded digits, module
 * width and margins. With the default caption and alignment, each digit's text is drawn centred
 * under its own seven-module block and the guard bars are lengthened by half the text height.
 * Otherwise the text is drawn as one block and all bars have the same height. Four left digits use
 * the first LeftPatterns set and four right digits use RightPatterns. They sit between 3-module
 * start and end guards and a 5-module centre guard, 67 modules in all.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using FarPoint.Win.Spread.CellType.BarCode;

class EightDigitBarcode : NumericBarcodeBase
{
    // Constructor
    public EightDigitBarcode()
    {
        // SymbolLength 8 includes the check digit slot when ShowMessage is set. DataDigitCount 8
        // sets the width to 11+7*8 = 67 modules. QuietZoneDigits 7 makes the automatic left margin
        // 7 modules.
        this.SymbolLength = 8;
        this.DataDigitCount = 8;
        this.QuietZoneDigits = 7;
    }
    protected override void OnAfterPaint()
    {
        int barHeight = this.ContentSize.Height;
        int iLen = encodedBytes.Length;
        int barXLeft, i, j, k;
        int code = 0;
        bool doubleHeight = false;
        int columnHeight;

        if (this.ShowSample) 
        {
            barHeight = barHeight - (MeasureMessage().Height + this.extraSpace);
            // A custom caption or an explicit alignment draws the text as one block; otherwise
            // each digit is placed individually.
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
                // The first digit is centred on the block that follows the 3-module start guard.
                // Each digit steps 7 modules, and the extra 5 after four digits skips the centre
                // guard.
                barXLeft = this.BarWidth + (this.ModuleWidth * 3);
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
        // Only in the per-digit layout do guard bars reach half the text height into the text
        // band; data bars always stop at barHeight.
        columnHeight = barHeight;
        if (doubleHeight)
        {
            columnHeight = columnHeight + MeasureMessage().Height / 2;
        }

        // "Guard bars" start Left side
        barXLeft = this.BarWidth;
        // Start guard: one-module bars at modules 0 and 2, after which x moves to module 3.
        FillBar(barXLeft, 0, barXLeft + ApplyScale(this.ModuleWidth), columnHeight);
        barXLeft = barXLeft + (this.ModuleWidth*2);
        FillBar(barXLeft, 0, barXLeft + ApplyScale(this.ModuleWidth), columnHeight);

        // Left side
        barXLeft = barXLeft + this.ModuleWidth;
        for (j = 0; j < iLen / 2; j++)
        {
            // code runs across both halves: entries 0..3 on the left, 4..7 on the right. Each
            // module set to 1 draws a one-module bar, so neighbouring 1s form one wider bar.
            NumericBarcodeBase.SevenModulePattern left = NumericBarcodeBase.SevenModulePattern.LeftPatterns[0][encodedBytes[code]];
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
        barXLeft = barXLeft + this.ModuleWidth;
        // x first moves one module, so the centre guard bars fall at modules 32 and 34 and the
        // right digits start at 36.
        FillBar(barXLeft, 0, barXLeft + ApplyScale(this.ModuleWidth), columnHeight);
        barXLeft = barXLeft + (this.ModuleWidth * 2);
        FillBar(barXLeft, 0, barXLeft + ApplyScale(this.ModuleWidth), columnHeight);

        // Right side
        barXLeft = barXLeft + (this.ModuleWidth * 2);
        for (j = 0; j < iLen / 2; j++)
        {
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
        barXLeft = barXLeft + (this.ModuleWidth*2);
        FillBar(barXLeft, 0, barXLeft + ApplyScale(this.ModuleWidth), columnHeight);
    }

    /// <summary>
    /// Returns True if the value have byte data and it can be coded to symbol data.<br />
    /// Return False if the value is invalid. 
    /// </summary>
    /// <param name="source">source data</param>
    /// <returns>Yes/No</returns>
    public bool IsValidData(object source) 
    {
        // Accepts non-empty, all-digit input of up to 8 digits, or 7 when ShowMessage reserves the
        // check digit slot.
        return IsValidDigits(source, this.SymbolLength);
    }
}
