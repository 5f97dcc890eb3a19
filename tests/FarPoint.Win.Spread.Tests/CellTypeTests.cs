using System;
using System.Drawing;
using System.Linq;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.CellType.BarCode;
using Xunit;

public class CellTypeTests
{
    [Fact]
    public void CheckBoxShowsNumbersAsTrueOrFalse()
    {
        var check = new CheckBoxCellType();
        Assert.Equal("False", check.Format(0));
        Assert.Equal("True", check.Format(1));
        Assert.Equal(true, check.Parse("True"));
    }

    [Fact]
    public void ComboMapsItemTextToItsValue()
    {
        var combo = new ComboBoxCellType();
        combo.Items = new[] { "Low", "High" };
        combo.EditorValue = EditorValue.Index;
        Assert.Equal(1, combo.Parse("High"));
        Assert.Equal("Low", combo.Format(0));
    }

    [Fact]
    public void ButtonParsesItsStateAsInteger()
    {
        var button = new ButtonCellType();
        Assert.Equal(1, button.Parse("1"));
        Assert.Null(button.Parse(""));
    }

    [Fact]
    public void NumberFormatsWithItsDecimalPlaces()
    {
        var number = new NumberCellType();
        number.DecimalPlaces = 2;
        number.DecimalSeparator = ".";
        number.ShowSeparator = false;
        Assert.Equal("1234.50", number.Format(1234.5));
        Assert.Equal(1234.5, Convert.ToDouble(number.Parse("1234.5")));
    }

    [Fact]
    public void DateFormatsAndParsesWithItsPattern()
    {
        var date = new DateTimeCellType();
        date.DateTimeFormat = DateTimeFormat.UserDefined;
        date.UserDefinedFormat = "yyyy-MM-dd";
        Assert.Equal("2024-03-05", date.Format(new DateTime(2024, 3, 5)));
        Assert.Equal(new DateTime(2024, 3, 5), Convert.ToDateTime(date.Parse("2024-03-05")).Date);
    }

    [Fact]
    public void Code49DrawsItsRowsForAText()
    {
        var cell = new BarCodeCellType { Type = new Code49() };
        var bitmap = (Bitmap)cell.CreateBitmap(96, "A");
        // One module a pixel at 96 dpi: ten quiet modules, then separator, row 1 (eight high), separator, row 2,
        // separator. The rows are those of the published symbology for "A" (data row, then check row).
        Assert.Equal(2 * 8 + 3, bitmap.Height);
        Func<int, string> modules = y => new string(Enumerable.Range(10, 70).Select(x => bitmap.GetPixel(x, y).GetBrightness() < 0.5f ? '1' : '0').ToArray());
        Assert.Equal(new string('1', 70), modules(0));
        Assert.Equal("1011100011001001001100111100101110110011110010111011101011000011101111", modules(1));
        Assert.Equal("1011001111001011101101111110101110111010011110011010011111011001101111", modules(10));
    }

    // A UPC-E code of number system 1: "1234567" stands for UPC-A 1 23456 00007, whose check digit counts the
    // number system digit too (3 * (1+3+5+0+0+7) + (2+4+6+0+0) = 60, so 0). The editor shows the code with it.
    [Fact]
    public void UpcECheckDigitCountsTheNumberSystem()
    {
        var cell = new BarCodeCellType { Type = new UPC { Type = UPC.UPCType.UPC_E } };
        var editor = cell.GetEditorControl(new FarPoint.Win.Spread.Appearance(), 1f);
        cell.SetEditorValue("1234567");
        Assert.Equal("12345670", editor.Text);
    }

    [Fact]
    public void Code128KeepsAControlCharacterOfItsText()
    {
        // In code set A a tab is a symbol of its own, so "A\tB" is as wide as "A!B" (three data symbols each).
        var cell = new BarCodeCellType { Type = new Code128() };
        var withTab = (Bitmap)cell.CreateBitmap(96, "A\tB");
        var plain = (Bitmap)cell.CreateBitmap(96, "A!B");
        Assert.Equal(plain.Width, withTab.Width);
    }

    [Fact]
    public void Code128TakesAFunctionCodeAtTheEndOfItsText()
    {
        // U+2001 stands for FNC2; as the last character, with no code set chosen yet, there is no byte after it to look at.
        var cell = new BarCodeCellType { Type = new Code128() };
        var bitmap = (Bitmap)cell.CreateBitmap(96, "\u2001");
        Assert.True(bitmap.Width > 0);
    }

    [Fact]
    public void QrModel1DrawsASymbolForAText()
    {
        // A short text takes version 1 (21 modules); 200 characters take version 8 (49 modules), past version 7's 168.
        string longText = string.Concat(Enumerable.Repeat("Hello, World! ", 15)).Substring(0, 200);
        foreach (var (text, size) in new[] { ("Hello, World!", 21), (longText, 49) })
        {
            var qr = new QRCode();
            qr.Model = QRCode.QRCodeModel.Model1;
            var cell = new BarCodeCellType { Type = qr };
            var bitmap = (Bitmap)cell.CreateBitmap(96, text);
            // The modules and a quiet zone of four on each side, one module a pixel at 96 dpi.
            Assert.Equal(size + 8, bitmap.Width);
            Func<int, int, bool> dark = (x, y) => bitmap.GetPixel(4 + x, 4 + y).GetBrightness() < 0.5f;
            int last = size - 1;
            Assert.True(dark(0, 0) && !dark(1, 1) && dark(3, 3) && dark(last, 0) && dark(last - 3, 3) && dark(0, last) && dark(3, last - 3));
            // The format bits beside the top left finder, XORed with model 1's pattern: level L (01), and a valid BCH code.
            int format = 0;
            for (int i = 0; i < 15; i++)
            {
                int x = i < 6 ? 8 : i == 6 ? 8 : i == 7 ? 8 : i == 8 ? 7 : 14 - i;
                int y = i < 6 ? i : i == 6 ? 7 : 8;
                format |= (dark(x, y) ? 1 : 0) << i;
            }
            format ^= 0x2825;
            Assert.Equal(1, format >> 13);
            int remainder = format >> 10;
            for (int i = 0; i < 10; i++)
                remainder = (remainder << 1) ^ ((remainder >> 9) * 0x537);
            Assert.Equal(format & 0x3FF, remainder & 0x3FF);
        }
    }

    // Cell types copied, saved and loaded again keep their own settings.
    [Fact]
    public void AClonedCellTypeKeepsItsOwnLinksAndPictures()
    {
        var link = new HyperLinkCellType();
        link.Link = "http://a.example/";
        var linkCopy = (HyperLinkCellType)link.Clone();
        linkCopy.Link = "http://b.example/";
        Assert.Equal("http://a.example/", link.Link);

        var check = new CheckBoxCellType();
        var image = new Bitmap(4, 4);
        check.Picture.True = image;
        var checkCopy = (CheckBoxCellType)check.Clone();
        checkCopy.Picture.True = new Bitmap(2, 2);
        Assert.Same(image, check.Picture.True);
    }

    [Fact]
    public void APercentCopyShowsItsCustomSign()
    {
        var percent = new PercentCellType();
        percent.PercentSign = "pct";
        Assert.Contains("pct", new PercentCellType(percent).Format(0.5));
    }

    [Fact]
    public void ADateCellReadsTheSettingsSavedAfterItsMonthNames()
    {
        var date = new DateTimeCellType();
        date.MonthNames = new[] { "M1", "M2", "M3", "M4", "M5", "M6", "M7", "M8", "M9", "M10", "M11", "M12", "" };
        date.SimpleEdit = true;
        string xml = Serializer.GetObjectXml(date, "CellType");

        var loaded = new DateTimeCellType();
        Assert.True(Serializer.SetObjectXml(loaded, xml, "CellType"));
        Assert.Equal("M12", loaded.MonthNames[11]);
        Assert.True(loaded.SimpleEdit);
    }

    [Fact]
    public void AHyperLinkWithoutLinkAreasIsSaved()
    {
        var link = new HyperLinkCellType();
        link.LinkAreas = null;
        Assert.Contains("HyperLink", Serializer.GetObjectXml(link, "HyperLink"));
    }

    [Fact]
    public void APercentWithItsOwnDecimalSeparatorParsesThatSeparator()
    {
        var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
        try
        {
            var percent = new PercentCellType();
            percent.DecimalSeparator = ",";
            Assert.Equal(0.125, Convert.ToDouble(percent.Parse("12,5%")), 10);
        }
        finally
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = culture;
        }
    }
}
