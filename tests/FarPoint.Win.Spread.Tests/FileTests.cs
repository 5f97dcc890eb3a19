/*
 * Round-trips sheets and their parts through the grid's own XML save and open, through single
 * objects written with an XmlTextWriter, through a binary formatter, and through a tab-delimited
 * file on disk, then checks that the data comes back as set. Most tests start from FilledSheet and
 * save into a MemoryStream. Each stream is rewound to position 0 before it is opened, because
 * otherwise reading would begin after the bytes just written. Values that may come back boxed as
 * another numeric type are compared through Convert, and colours are compared through ToArgb.
 */
using System.IO;
using FarPoint.Win.Spread;
using Xunit;

public class FileTests
{
    /// <summary>
    /// Returns a new 2 by 2 sheet on each call, so tests share no state: text "north" at row 0,
    /// column 0, the number 42 at row 1, column 1, and the other two cells empty.
    /// </summary>
    private static SheetView FilledSheet()
    {
        var sheet = new SheetView();
        sheet.RowCount = 2;
        sheet.ColumnCount = 2;
        sheet.SetText(0, 0, "north");
        sheet.SetValue(1, 1, 42);
        return sheet;
    }

    [Fact]
    public void SheetXmlSavesAndOpens()
    {
        var stream = new MemoryStream();
        Assert.True(FilledSheet().Save(stream, false));
        stream.Position = 0;

        var opened = new SheetView();
        Assert.True(opened.Open(stream));
        Assert.Equal("north", opened.GetText(0, 0));
        // Converting to double lets the check pass whether the loaded value comes back as the int
        // that was set or as a double.
        Assert.Equal(42.0, System.Convert.ToDouble(opened.GetValue(1, 1)));
    }

    [Fact]
    public void ValidatorsSaveToXmlAndLoad()
    {
        var sheet = FilledSheet();
        // CellRange(0, 0, 2, 1) covers rows 0 and 1 of column 0; the second range covers only the
        // single cell at row 0, column 1.
        sheet.AddValidators(new FarPoint.Win.Spread.Model.CellRange(0, 0, 2, 1), new IncludeListValidator { Candidates = new[] { "north", "south" } });
        sheet.AddValidators(new FarPoint.Win.Spread.Model.CellRange(0, 1, 1, 1), new RangeValidator { MinValue = 1, MaxValue = 10 });
        var stream = new MemoryStream();
        Assert.True(sheet.Save(stream, false));
        stream.Position = 0;

        var opened = new SheetView();
        Assert.True(opened.Open(stream));
        // Row 1, column 0 lies inside the first range only, so exactly one validator, the list
        // one, must come back for it, with both candidates in their saved order.
        var list = Assert.IsType<IncludeListValidator>(Assert.Single(opened.GetValidators(1, 0, 1, 1)));
        Assert.Equal(new[] { "north", "south" }, list.Candidates);
        var range = Assert.IsType<RangeValidator>(Assert.Single(opened.GetValidators(0, 1, 1, 1)));
        Assert.Equal(1, System.Convert.ToInt32(range.MinValue));
        Assert.Equal(10, System.Convert.ToInt32(range.MaxValue));
        // Row 1, column 1 lies outside both ranges, and the loaded sheet reports null there rather
        // than an empty set.
        Assert.Null(opened.GetValidators(1, 1, 1, 1));
    }

    [Fact]
    public void ASheetWithoutAPdfFileNameSavesToXml()
    {
        var sheet = FilledSheet();
        // Clearing the PDF file name must not stop the XML save, and what is written must still
        // open.
        sheet.PrintInfo.PdfFileName = null;
        var stream = new MemoryStream();
        Assert.True(sheet.Save(stream, false));
        stream.Position = 0;
        Assert.True(new SheetView().Open(stream));
    }

    [Fact]
    public void PrintHeaderFooterImagesAndPageColorsSaveToXmlAndLoad()
    {
        var sheet = FilledSheet();
        var info = sheet.PrintInfo;
        // Each image list gets a bitmap of a different size (2x3, 4x5, 6x7), so after loading, a
        // size shows which list it was saved from.
        info.Images = new System.Drawing.Image[] { new System.Drawing.Bitmap(2, 3) };
        info.FirstImages = new System.Drawing.Image[] { new System.Drawing.Bitmap(4, 5) };
        info.EvenImages = new System.Drawing.Image[] { new System.Drawing.Bitmap(6, 7) };
        info.FirstColors = new[] { System.Drawing.Color.Red };
        info.EvenColors = new[] { System.Drawing.Color.FromArgb(255, 1, 2, 3) };
        // The edited settings are assigned back to the sheet, so the test works whether or not
        // PrintInfo hands out a live object.
        sheet.PrintInfo = info;
        var stream = new MemoryStream();
        Assert.True(sheet.Save(stream, false));
        stream.Position = 0;

        var opened = new SheetView();
        Assert.True(opened.Open(stream));
        Assert.Equal(new System.Drawing.Size(2, 3), Assert.Single(opened.PrintInfo.Images).Size);
        Assert.Equal(new System.Drawing.Size(4, 5), Assert.Single(opened.PrintInfo.FirstImages).Size);
        Assert.Equal(new System.Drawing.Size(6, 7), Assert.Single(opened.PrintInfo.EvenImages).Size);
        // Colours are compared by ARGB value because Color equality also compares whether a colour
        // is named, and a loaded colour may not be.
        Assert.Equal(System.Drawing.Color.Red.ToArgb(), Assert.Single(opened.PrintInfo.FirstColors).ToArgb());
        Assert.Equal(System.Drawing.Color.FromArgb(255, 1, 2, 3).ToArgb(), Assert.Single(opened.PrintInfo.EvenColors).ToArgb());
    }

    [Fact]
    public void ATabDelimitedFileLongerThanOneBlockOpensWhole()
    {
        var text = new System.Text.StringBuilder();
        // Writes 1000 lines of 8 characters each ("r000\tx\r\n" up to "r999\tx\r\n"), 8000
        // characters in all; the first and the last row are then checked, so no part of the file
        // may be dropped while it is read.
        for (int i = 0; i < 1000; i++)
            text.Append("r" + i.ToString("000") + "\tx\r\n");
        string path = Path.GetTempFileName();
        try
        {
            File.WriteAllText(path, text.ToString());
            var sheet = new SheetView();
            Assert.True(sheet.OpenSpreadFile(path));
            Assert.Equal("r000", sheet.GetText(0, 0));
            Assert.Equal("r999", sheet.GetText(999, 0));
        }
        finally
        {
            // Runs even when an assertion fails, so the temporary file is always removed.
            File.Delete(path);
        }
    }

    [Fact]
    public void XmlDataSavesWithTwoEqualColumnHeaders()
    {
        var sheet = FilledSheet();
        // Both column headers get the same label; the XML data export must still succeed and
        // contain the cell text.
        sheet.ColumnHeader.Cells[0, 0].Text = "Sale";
        sheet.ColumnHeader.Cells[0, 1].Text = "Sale";
        var xml = new MemoryStream();
        Assert.True(sheet.SaveXml(xml, null));
        Assert.Contains("north", System.Text.Encoding.UTF8.GetString(xml.ToArray()));
    }

    [Fact]
    public void ScrollBarThumbXmlKeepsBaseValues()
    {
        var thumb = new FpScrollBarThumb { ChangeType = ChangeType.LargeChange, ChangeValue = 3, Visible = false };
        var text = new StringWriter();
        var w = new System.Xml.XmlTextWriter(text);
        w.WriteStartElement("Thumb");
        // Serialize writes into a Thumb element that the test opens and closes itself; Deserialize
        // is then given a reader placed on that element.
        thumb.Serialize(w);
        w.WriteEndElement();
        var doc = new System.Xml.XmlDocument();
        doc.LoadXml(text.ToString());

        var loaded = new FpScrollBarThumb();
        loaded.Deserialize(new System.Xml.XmlNodeReader(doc.DocumentElement));
        Assert.Equal(ChangeType.LargeChange, loaded.ChangeType);
        Assert.Equal(3, loaded.ChangeValue);
        Assert.False(loaded.Visible);
        // Loading must also leave the gripper object in place, not only the three saved values.
        Assert.NotNull(loaded.ScrollGripper);
    }

    [Fact]
    public void AModelScopeNameWithoutCommentSavesToXmlAndLoads()
    {
        var model = new FarPoint.Win.Spread.Model.DefaultSheetDataModel(2, 2);
        // The last argument is the name's comment, left null here; the name "Two" stands for 1+1
        // at row 0, column 0.
        model.AddModelScopeCustomName("Two", "1+1", 0, 0, null);
        var text = new StringWriter();
        var w = new System.Xml.XmlTextWriter(text);
        w.WriteStartElement("Model");
        Assert.True(model.Serialize(w));
        w.WriteEndElement();
        w.Flush();

        var doc = new System.Xml.XmlDocument();
        doc.LoadXml(text.ToString());
        var r = new System.Xml.XmlNodeReader(doc.DocumentElement);
        // Moves the reader from its initial state onto the Model element before Deserialize reads
        // it.
        r.Read();
        var loaded = new FarPoint.Win.Spread.Model.DefaultSheetDataModel(2, 2);
        Assert.True(loaded.Deserialize(r));
        // Formulas read from XML are loaded in this separate step; the name's text is asked for
        // only after it.
        loaded.LoadFormulas(true);
        Assert.Equal("1+1", loaded.GetModelScopeCustomName("Two", 0, 0));
    }

    // A sparse store whose dense part ends at 16384, as the grid's row nodes do, keeps a value stored above that limit
    // when it is saved and read back: the scan from the dense part goes on into the sparse entries.
    [Fact]
    public void AValueAboveARaisedDenseLimitSurvivesSavingAndLoading()
    {
        var type = typeof(SheetView).Assembly.GetType("SparseArray2");
        var array = System.Activator.CreateInstance(type, 20000);
        // The array is 20000 long, with a dense part ending at 16384, so index 0 is stored densely
        // and index 17000 sparsely.
        type.GetProperty("UnpackedLength").SetValue(array, 16384);
        var item = type.GetProperty("Item");
        item.SetValue(array, "first", new object[] { 0 });
        item.SetValue(array, "far", new object[] { 17000 });

        var stream = new MemoryStream();
        var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        formatter.Serialize(stream, array);
        stream.Position = 0;
        var loaded = formatter.Deserialize(stream);

        Assert.Equal("far", item.GetValue(loaded, new object[] { 17000 }));
        // The search starts after index 0, which holds "first", and must reach 17000, the first
        // stored index past the dense part.
        Assert.Equal(17000, type.GetMethod("NextNonNullIndexOf").Invoke(loaded, new object[] { 0 }));
    }
}
